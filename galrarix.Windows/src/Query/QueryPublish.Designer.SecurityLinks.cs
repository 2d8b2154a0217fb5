/*
 * Lays out the Silverlight, Security, Caching and Links tab controls and wires their event
 * handlers.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query;

partial class QueryPublish
{
    /// <summary>
    /// Long hint and tooltip texts are read from the form's resources.
    /// </summary>
    void InitializeComponentPart7()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(QueryPublish));
        ListViewItem listViewItem2 = new ListViewItem(["test", "Automatic"], -1);

        // gpSilverLightApplication

        gpSilverLightApplication.Controls.Add(cbSilverLightMinVer);
        gpSilverLightApplication.Controls.Add(lbSilverLightMinVer);
        gpSilverLightApplication.Controls.Add(lbSilverLightAppSizeIs);
        gpSilverLightApplication.Controls.Add(lbSilverLightAppSize);
        gpSilverLightApplication.Controls.Add(btSilverLightAppClear);
        gpSilverLightApplication.Controls.Add(lbSilverLightHint);
        gpSilverLightApplication.Controls.Add(btSilverLightImport);
        gpSilverLightApplication.Location = new Point(22, 275);
        gpSilverLightApplication.Name = "gpSilverLightApplication";
        gpSilverLightApplication.Size = new Size(912, 183);
        gpSilverLightApplication.TabIndex = 72;
        gpSilverLightApplication.TabStop = false;
        gpSilverLightApplication.Text = "Custom Silverlight Application";
        // 
        // ckSilverLightIsWindowLess
        // 
        ckSilverLightIsWindowLess.AccessibleDescription = "SilverlightIsWindowless";
        ckSilverLightIsWindowLess.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        ckSilverLightIsWindowLess.AutoSize = true;
        ckSilverLightIsWindowLess.Location = new Point(257, 151);
        ckSilverLightIsWindowLess.Name = "ckSilverLightIsWindowLess";
        ckSilverLightIsWindowLess.Size = new Size(118, 21);
        ckSilverLightIsWindowLess.TabIndex = 2;
        ckSilverLightIsWindowLess.Text = "Is Windowless";
        ckSilverLightIsWindowLess.UseVisualStyleBackColor = true;
        // 
        // btSilverLightAppExport
        // 
        btSilverLightAppExport.AccessibleDescription = "DataExport";
        btSilverLightAppExport.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btSilverLightAppExport.Location = new Point(790, 60);
        btSilverLightAppExport.Name = "btSilverLightAppExport";
        btSilverLightAppExport.Size = new Size(100, 28);
        btSilverLightAppExport.TabIndex = 75;
        btSilverLightAppExport.Text = "Export";
        btSilverLightAppExport.UseVisualStyleBackColor = true;
        btSilverLightAppExport.Click += btSilverLightAppExport_Click;
        // 
        // cbSilverLightMinVer
        // 
        cbSilverLightMinVer.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        cbSilverLightMinVer.FormattingEnabled = true;
        cbSilverLightMinVer.Location = new Point(25, 147);
        cbSilverLightMinVer.Name = "cbSilverLightMinVer";
        cbSilverLightMinVer.Size = new Size(197, 25);
        cbSilverLightMinVer.TabIndex = 1;
        // 
        // lbSilverLightMinVer
        // 
        lbSilverLightMinVer.AccessibleDescription = "VersionMinRuntime";
        lbSilverLightMinVer.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        lbSilverLightMinVer.AutoSize = true;
        lbSilverLightMinVer.Location = new Point(22, 127);
        lbSilverLightMinVer.Name = "lbSilverLightMinVer";
        lbSilverLightMinVer.Size = new Size(171, 17);
        lbSilverLightMinVer.TabIndex = 0;
        lbSilverLightMinVer.Text = "Minimum Runtime Version";
        // 
        // lbSilverLightAppSizeIs
        // 
        lbSilverLightAppSizeIs.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        lbSilverLightAppSizeIs.AutoSize = true;
        lbSilverLightAppSizeIs.Location = new Point(593, 152);
        lbSilverLightAppSizeIs.Name = "lbSilverLightAppSizeIs";
        lbSilverLightAppSizeIs.Size = new Size(18, 17);
        lbSilverLightAppSizeIs.TabIndex = 74;
        lbSilverLightAppSizeIs.Text = "--";
        // 
        // lbSilverLightAppSize
        // 
        lbSilverLightAppSize.AccessibleDescription = "FileSize";
        lbSilverLightAppSize.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        lbSilverLightAppSize.Location = new Point(453, 152);
        lbSilverLightAppSize.Name = "lbSilverLightAppSize";
        lbSilverLightAppSize.Size = new Size(132, 17);
        lbSilverLightAppSize.TabIndex = 73;
        lbSilverLightAppSize.Text = "File Size";
        lbSilverLightAppSize.TextAlign = ContentAlignment.MiddleRight;
        // 
        // btSilverLightAppClear
        // 
        btSilverLightAppClear.AccessibleDescription = "DataClear";
        btSilverLightAppClear.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btSilverLightAppClear.Location = new Point(790, 97);
        btSilverLightAppClear.Name = "btSilverLightAppClear";
        btSilverLightAppClear.Size = new Size(100, 28);
        btSilverLightAppClear.TabIndex = 72;
        btSilverLightAppClear.Text = "Clear";
        btSilverLightAppClear.UseVisualStyleBackColor = true;
        btSilverLightAppClear.Click += btSilverLightAppClear_Click;
        // 
        // lbSilverLightHint
        // 
        lbSilverLightHint.AccessibleDescription = "PublisherSilverlightCustomAppHint";
        lbSilverLightHint.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
            | AnchorStyles.Right)));
        lbSilverLightHint.ForeColor = Color.Gray;
        lbSilverLightHint.Location = new Point(25, 27);
        lbSilverLightHint.Name = "lbSilverLightHint";
        lbSilverLightHint.Size = new Size(757, 100);
        lbSilverLightHint.TabIndex = 71;
        lbSilverLightHint.Text = resources.GetString("lbSilverLightHint.Text");
        // 
        // btSilverLightImport
        // 
        btSilverLightImport.AccessibleDescription = "DataImport";
        btSilverLightImport.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btSilverLightImport.Location = new Point(790, 27);
        btSilverLightImport.Name = "btSilverLightImport";
        btSilverLightImport.Size = new Size(100, 28);
        btSilverLightImport.TabIndex = 70;
        btSilverLightImport.Text = "Import";
        btSilverLightImport.UseVisualStyleBackColor = true;
        btSilverLightImport.Click += btSilverLightImport_Click;
        // 
        // tabSecurity
        // 
        tabSecurity.AccessibleDescription = "Security";
        tabSecurity.Controls.Add(groupBox3);
        tabSecurity.Controls.Add(gpSecurityTwoFactor);
        tabSecurity.Controls.Add(grSecurityRestrict);
        tabSecurity.Controls.Add(ckSecurityUserAuthenticationRequired);
        tabSecurity.Controls.Add(dtExpiriesOn);
        tabSecurity.Controls.Add(lbExpiresOn);
        tabSecurity.Controls.Add(gpAccessCode);
        tabSecurity.Controls.Add(ckShowInListings);
        tabSecurity.Controls.Add(ckOwnerLock);
        tabSecurity.Location = new Point(4, 26);
        tabSecurity.Name = "tabSecurity";
        tabSecurity.Padding = new Padding(3);
        tabSecurity.Size = new Size(964, 685);
        tabSecurity.TabIndex = 2;
        tabSecurity.Text = "Security";
        tabSecurity.UseVisualStyleBackColor = true;
        // 
        // groupBox3
        // 
        groupBox3.AccessibleDescription = "UserAllowWebChannelAccess";
        groupBox3.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        groupBox3.Controls.Add(label33);
        groupBox3.Controls.Add(cbSecruityAllowQueryBuilder);
        groupBox3.Controls.Add(label32);
        groupBox3.Controls.Add(cbSecruityAllowPublisher);
        groupBox3.Location = new Point(538, 18);
        groupBox3.Name = "groupBox3";
        groupBox3.Size = new Size(400, 139);
        groupBox3.TabIndex = 34;
        groupBox3.TabStop = false;
        groupBox3.Text = "Allow Web Channel Access";
        // 
        // label33
        // 
        label33.AccessibleDescription = "UserAllowQueryBuilder";
        label33.AutoSize = true;
        label33.Location = new Point(232, 29);
        label33.Name = "label33";
        label33.Size = new Size(131, 17);
        label33.TabIndex = 32;
        label33.Text = "Allow Query Builder";
        // 
        // cbSecruityAllowQueryBuilder
        // 
        cbSecruityAllowQueryBuilder.DropDownStyle = ComboBoxStyle.DropDownList;
        cbSecruityAllowQueryBuilder.FormattingEnabled = true;
        cbSecruityAllowQueryBuilder.Location = new Point(235, 53);
        cbSecruityAllowQueryBuilder.Name = "cbSecruityAllowQueryBuilder";
        cbSecruityAllowQueryBuilder.Size = new Size(146, 25);
        cbSecruityAllowQueryBuilder.TabIndex = 31;
        toolTip1.SetToolTip(cbSecruityAllowQueryBuilder, resources.GetString("cbSecruityAllowQueryBuilder.ToolTip"));
        // 
        // label32
        // 
        label32.AccessibleDescription = "UserAllowPublisher";
        label32.AutoSize = true;
        label32.Location = new Point(28, 29);
        label32.Name = "label32";
        label32.Size = new Size(103, 17);
        label32.TabIndex = 30;
        label32.Text = "Allow Publisher";
        label32.Visible = false;
        // 
        // cbSecruityAllowPublisher
        // 
        cbSecruityAllowPublisher.DropDownStyle = ComboBoxStyle.DropDownList;
        cbSecruityAllowPublisher.FormattingEnabled = true;
        cbSecruityAllowPublisher.Location = new Point(31, 53);
        cbSecruityAllowPublisher.Name = "cbSecruityAllowPublisher";
        cbSecruityAllowPublisher.Size = new Size(146, 25);
        cbSecruityAllowPublisher.TabIndex = 0;
        toolTip1.SetToolTip(cbSecruityAllowPublisher, resources.GetString("cbSecruityAllowPublisher.ToolTip"));
        cbSecruityAllowPublisher.Visible = false;
        // 
        // gpSecurityTwoFactor
        // 
        gpSecurityTwoFactor.AccessibleDescription = "TwoFactorAuthentication";
        gpSecurityTwoFactor.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
        gpSecurityTwoFactor.Controls.Add(btTwoFactorRestore);
        gpSecurityTwoFactor.Controls.Add(lbSecurityPeriodOfTimeSeconds);
        gpSecurityTwoFactor.Controls.Add(spSecurityPeriodOfTimeSecs);
        gpSecurityTwoFactor.Controls.Add(ckSecurityPeriodOfTime);
        gpSecurityTwoFactor.Controls.Add(btSecurityTwoFactorDeactivate);
        gpSecurityTwoFactor.Controls.Add(btSecurityTwoFactorActivate);
        gpSecurityTwoFactor.Location = new Point(539, 502);
        gpSecurityTwoFactor.Name = "gpSecurityTwoFactor";
        gpSecurityTwoFactor.Size = new Size(401, 177);
        gpSecurityTwoFactor.TabIndex = 33;
        gpSecurityTwoFactor.TabStop = false;
        gpSecurityTwoFactor.Text = "Two Factor Authentication";
        // 
        // btTwoFactorRestore
        // 
        btTwoFactorRestore.AccessibleDescription = "DataRestore";
        btTwoFactorRestore.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btTwoFactorRestore.Location = new Point(236, 30);
        btTwoFactorRestore.Name = "btTwoFactorRestore";
        btTwoFactorRestore.Size = new Size(147, 28);
        btTwoFactorRestore.TabIndex = 62;
        btTwoFactorRestore.Text = "Restore";
        btTwoFactorRestore.UseVisualStyleBackColor = true;
        btTwoFactorRestore.Click += btTwoFactorRestore_Click;
        // 
        // lbSecurityPeriodOfTimeSeconds
        // 
        lbSecurityPeriodOfTimeSeconds.AccessibleDescription = "TimeIntervalSeconds";
        lbSecurityPeriodOfTimeSeconds.AutoSize = true;
        lbSecurityPeriodOfTimeSeconds.Enabled = false;
        lbSecurityPeriodOfTimeSeconds.Location = new Point(213, 97);
        lbSecurityPeriodOfTimeSeconds.Name = "lbSecurityPeriodOfTimeSeconds";
        lbSecurityPeriodOfTimeSeconds.Size = new Size(61, 17);
        lbSecurityPeriodOfTimeSeconds.TabIndex = 61;
        lbSecurityPeriodOfTimeSeconds.Text = "seconds";
        // 
        // spSecurityPeriodOfTimeSecs
        // 
        spSecurityPeriodOfTimeSecs.Enabled = false;
        spSecurityPeriodOfTimeSecs.Location = new Point(97, 92);
        spSecurityPeriodOfTimeSecs.Maximum = new decimal(new int[] { 999999, 0, 0, 0 });
        spSecurityPeriodOfTimeSecs.Name = "spSecurityPeriodOfTimeSecs";
        spSecurityPeriodOfTimeSecs.Size = new Size(108, 23);
        spSecurityPeriodOfTimeSecs.TabIndex = 54;
        spSecurityPeriodOfTimeSecs.ValueChanged += spSecurityPeriodOfTimeSecs_ValueChanged;
        // 
        // ckSecurityPeriodOfTime
        // 
        ckSecurityPeriodOfTime.AccessibleDescription = "PeriodOfTimeValidFor";
        ckSecurityPeriodOfTime.AutoSize = true;
        ckSecurityPeriodOfTime.Location = new Point(73, 67);
        ckSecurityPeriodOfTime.Name = "ckSecurityPeriodOfTime";
        ckSecurityPeriodOfTime.Size = new Size(171, 21);
        ckSecurityPeriodOfTime.TabIndex = 2;
        ckSecurityPeriodOfTime.Text = "Period of time valid for";
        toolTip1.SetToolTip(ckSecurityPeriodOfTime, "Default is 600 seconds (10 minutes) when zero");
        ckSecurityPeriodOfTime.UseVisualStyleBackColor = true;
        ckSecurityPeriodOfTime.CheckedChanged += ckSecurityPeriodOfTime_CheckedChanged;
        // 
        // btSecurityTwoFactorDeactivate
        // 
        btSecurityTwoFactorDeactivate.AccessibleDescription = "Deactivate";
        btSecurityTwoFactorDeactivate.Location = new Point(30, 133);
        btSecurityTwoFactorDeactivate.Name = "btSecurityTwoFactorDeactivate";
        btSecurityTwoFactorDeactivate.Size = new Size(158, 28);
        btSecurityTwoFactorDeactivate.TabIndex = 1;
        btSecurityTwoFactorDeactivate.Text = "Deactivate";
        btSecurityTwoFactorDeactivate.UseVisualStyleBackColor = true;
        btSecurityTwoFactorDeactivate.Click += btSecurityTwoFactorDeactivate_Click;
        // 
        // btSecurityTwoFactorActivate
        // 
        btSecurityTwoFactorActivate.AccessibleDescription = "Activate";
        btSecurityTwoFactorActivate.Location = new Point(30, 30);
        btSecurityTwoFactorActivate.Name = "btSecurityTwoFactorActivate";
        btSecurityTwoFactorActivate.Size = new Size(158, 28);
        btSecurityTwoFactorActivate.TabIndex = 0;
        btSecurityTwoFactorActivate.Text = "Activate";
        btSecurityTwoFactorActivate.UseVisualStyleBackColor = true;
        btSecurityTwoFactorActivate.Click += btSecurityTwoFactorActivate_Click;
        // 
        // grSecurityRestrict
        // 
        grSecurityRestrict.AccessibleDescription = "SecurityRestrictAccessUserGroups";
        grSecurityRestrict.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        grSecurityRestrict.Controls.Add(ckSecurityAdminAccessOnly);
        grSecurityRestrict.Controls.Add(ckSecurityShowInListWhenMember);
        grSecurityRestrict.Controls.Add(btSecurityRestrictClearAll);
        grSecurityRestrict.Controls.Add(btSecurityRestrictRemove);
        grSecurityRestrict.Controls.Add(btSecurityRestrictAdd);
        grSecurityRestrict.Controls.Add(tvSecurityList);
        grSecurityRestrict.Controls.Add(lvSecurityRestrict);
        grSecurityRestrict.Location = new Point(21, 163);
        grSecurityRestrict.Name = "grSecurityRestrict";
        grSecurityRestrict.Size = new Size(917, 333);
        grSecurityRestrict.TabIndex = 32;
        grSecurityRestrict.TabStop = false;
        grSecurityRestrict.Text = "Restrict access to these User Groups";
        // 
        // ckSecurityAdminAccessOnly
        // 
        ckSecurityAdminAccessOnly.AccessibleDescription = "UserAccessToAdminOnly";
        ckSecurityAdminAccessOnly.AutoSize = true;
        ckSecurityAdminAccessOnly.Location = new Point(22, 28);
        ckSecurityAdminAccessOnly.Name = "ckSecurityAdminAccessOnly";
        ckSecurityAdminAccessOnly.Size = new Size(227, 21);
        ckSecurityAdminAccessOnly.TabIndex = 32;
        ckSecurityAdminAccessOnly.Text = "Only administrators can access";
        ckSecurityAdminAccessOnly.UseVisualStyleBackColor = true;
        ckSecurityAdminAccessOnly.CheckedChanged += ckSecurityAdminAccessOnly_CheckedChanged;
        // 
        // ckSecurityShowInListWhenMember
        // 
        ckSecurityShowInListWhenMember.AccessibleDescription = "SecurityOnyShowPubListWhenUserMemberOf";
        ckSecurityShowInListWhenMember.AutoSize = true;
        ckSecurityShowInListWhenMember.Checked = true;
        ckSecurityShowInListWhenMember.CheckState = CheckState.Checked;
        ckSecurityShowInListWhenMember.Location = new Point(22, 305);
        ckSecurityShowInListWhenMember.Name = "ckSecurityShowInListWhenMember";
        ckSecurityShowInListWhenMember.Size = new Size(408, 21);
        ckSecurityShowInListWhenMember.TabIndex = 26;
        ckSecurityShowInListWhenMember.Text = "Only show in Public Listing when User Account is member of";
        ckSecurityShowInListWhenMember.UseVisualStyleBackColor = true;
        ckSecurityShowInListWhenMember.CheckedChanged += ckSecurityShowInListWhenMember_CheckedChanged;
        // 
        // btSecurityRestrictClearAll
        // 
        btSecurityRestrictClearAll.AccessibleDescription = "DataClear";
        btSecurityRestrictClearAll.Location = new Point(380, 138);
        btSecurityRestrictClearAll.Name = "btSecurityRestrictClearAll";
        btSecurityRestrictClearAll.Size = new Size(112, 28);
        btSecurityRestrictClearAll.TabIndex = 29;
        btSecurityRestrictClearAll.Text = "Clear";
        btSecurityRestrictClearAll.UseVisualStyleBackColor = true;
        btSecurityRestrictClearAll.Click += btSecurityRestrictClearAll_Click;
        // 
        // btSecurityRestrictRemove
        // 
        btSecurityRestrictRemove.AccessibleDescription = "ButtomRemoveItem";
        btSecurityRestrictRemove.Location = new Point(380, 91);
        btSecurityRestrictRemove.Name = "btSecurityRestrictRemove";
        btSecurityRestrictRemove.Size = new Size(112, 28);
        btSecurityRestrictRemove.TabIndex = 6;
        btSecurityRestrictRemove.Text = "<< Remove";
        btSecurityRestrictRemove.UseVisualStyleBackColor = true;
        btSecurityRestrictRemove.Click += btSecurityRestrictRemove_Click;
        // 
        // btSecurityRestrictAdd
        // 
        btSecurityRestrictAdd.AccessibleDescription = "ButtonAddItem";
        btSecurityRestrictAdd.Location = new Point(380, 55);
        btSecurityRestrictAdd.Name = "btSecurityRestrictAdd";
        btSecurityRestrictAdd.Size = new Size(112, 28);
        btSecurityRestrictAdd.TabIndex = 5;
        btSecurityRestrictAdd.Text = "Add >>";
        btSecurityRestrictAdd.UseVisualStyleBackColor = true;
        btSecurityRestrictAdd.Click += btSecurityRestrictAdd_Click;
        // 
        // tvSecurityList
        // 
        tvSecurityList.Location = new Point(22, 55);
        tvSecurityList.Name = "tvSecurityList";
        tvSecurityList.Size = new Size(344, 244);
        tvSecurityList.TabIndex = 4;
        tvSecurityList.AfterSelect += tvSecurityList_AfterSelect;
        tvSecurityList.NodeMouseDoubleClick += tvSecurityList_NodeMouseDoubleClick;
        // 
        // lvSecurityRestrict
        // 
        lvSecurityRestrict.AccessibleDescription = "AccessGranted";
        lvSecurityRestrict.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        lvSecurityRestrict.Columns.AddRange(new ColumnHeader[] { coItem });
        lvSecurityRestrict.FullRowSelect = true;
        lvSecurityRestrict.GridLines = true;
        lvSecurityRestrict.HideSelection = false;
        lvSecurityRestrict.Items.AddRange(new ListViewItem[] { listViewItem2 });
        lvSecurityRestrict.Location = new Point(517, 55);
        lvSecurityRestrict.MultiSelect = false;
        lvSecurityRestrict.Name = "lvSecurityRestrict";
        lvSecurityRestrict.Size = new Size(381, 244);
        lvSecurityRestrict.TabIndex = 3;
        lvSecurityRestrict.UseCompatibleStateImageBehavior = false;
        lvSecurityRestrict.View = View.Details;
        lvSecurityRestrict.DoubleClick += lvSecurityRestrict_DoubleClick;
        // 
        // coItem
        // 
        coItem.Text = "Access Granted";
        coItem.Width = 500;
        // 
        // ckSecurityUserAuthenticationRequired
        // 
        ckSecurityUserAuthenticationRequired.AccessibleDescription = "SecurityUserAuthenticationReq";
        ckSecurityUserAuthenticationRequired.AutoSize = true;
        ckSecurityUserAuthenticationRequired.Location = new Point(21, 136);
        ckSecurityUserAuthenticationRequired.Name = "ckSecurityUserAuthenticationRequired";
        ckSecurityUserAuthenticationRequired.Size = new Size(220, 21);
        ckSecurityUserAuthenticationRequired.TabIndex = 31;
        ckSecurityUserAuthenticationRequired.Text = "User Authentication  Required";
        ckSecurityUserAuthenticationRequired.UseVisualStyleBackColor = true;
        ckSecurityUserAuthenticationRequired.CheckedChanged += ckSecurityUserAuthenticationRequired_CheckedChanged;
        // 
        // dtExpiriesOn
        // 
        dtExpiriesOn.Checked = false;
        dtExpiriesOn.CustomFormat = "dd-MMM-yyyy   HH:mm:ss";
        dtExpiriesOn.Format = DateTimePickerFormat.Custom;
        dtExpiriesOn.Location = new Point(179, 74);
        dtExpiriesOn.Name = "dtExpiriesOn";
        dtExpiriesOn.ShowCheckBox = true;
        dtExpiriesOn.ShowUpDown = true;
        dtExpiriesOn.Size = new Size(251, 23);
        dtExpiriesOn.TabIndex = 30;
        // 
        // lbExpiresOn
        // 
        lbExpiresOn.AccessibleDescription = "ExpiresOn";
        lbExpiresOn.AutoSize = true;
        lbExpiresOn.Location = new Point(23, 79);
        lbExpiresOn.Name = "lbExpiresOn";
        lbExpiresOn.Size = new Size(77, 17);
        lbExpiresOn.TabIndex = 29;
        lbExpiresOn.Text = "Expires On";
        // 
        // gpAccessCode
        // 
        gpAccessCode.AccessibleDescription = "SecurityAccessCode";
        gpAccessCode.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
            | AnchorStyles.Right)));
        gpAccessCode.Controls.Add(lbAccessCodeSeed);
        gpAccessCode.Controls.Add(lbAccessCodeHash);
        gpAccessCode.Controls.Add(txAccessCode);
        gpAccessCode.Controls.Add(txAccessKeyHash);
        gpAccessCode.Controls.Add(lbKeyWord);
        gpAccessCode.Location = new Point(18, 502);
        gpAccessCode.Name = "gpAccessCode";
        gpAccessCode.Size = new Size(498, 180);
        gpAccessCode.TabIndex = 28;
        gpAccessCode.TabStop = false;
        gpAccessCode.Text = "Access Code";
        // 
        // lbAccessCodeSeed
        // 
        lbAccessCodeSeed.AccessibleDescription = "SecurityAccessCodeSeedKeyword";
        lbAccessCodeSeed.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        lbAccessCodeSeed.AutoSize = true;
        lbAccessCodeSeed.Location = new Point(18, 130);
        lbAccessCodeSeed.Name = "lbAccessCodeSeed";
        lbAccessCodeSeed.Size = new Size(99, 17);
        lbAccessCodeSeed.TabIndex = 28;
        lbAccessCodeSeed.Text = "Seed Keyword";
        // 
        // lbAccessCodeHash
        // 
        lbAccessCodeHash.AccessibleDescription = "SecurityAccessCodeHash";
        lbAccessCodeHash.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        lbAccessCodeHash.AutoSize = true;
        lbAccessCodeHash.Location = new Point(211, 130);
        lbAccessCodeHash.Name = "lbAccessCodeHash";
        lbAccessCodeHash.Size = new Size(127, 17);
        lbAccessCodeHash.TabIndex = 29;
        lbAccessCodeHash.Text = "Access Code Hash";
        // 
        // txAccessCode
        // 
        txAccessCode.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        txAccessCode.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        txAccessCode.Location = new Point(20, 150);
        txAccessCode.MaxLength = 20;
        txAccessCode.Name = "txAccessCode";
        txAccessCode.PasswordChar = '*';
        txAccessCode.Size = new Size(134, 24);
        txAccessCode.TabIndex = 27;
        txAccessCode.TextChanged += txAccessCode_TextChanged;
        // 
        // txAccessKeyHash
        // 
        txAccessKeyHash.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        txAccessKeyHash.ForeColor = Color.FromArgb(0, 0, 192);
        txAccessKeyHash.Location = new Point(215, 150);
        txAccessKeyHash.MaxLength = 20;
        txAccessKeyHash.Name = "txAccessKeyHash";
        txAccessKeyHash.Size = new Size(151, 23);
        txAccessKeyHash.TabIndex = 30;
        // 
        // lbKeyWord
        // 
        lbKeyWord.AccessibleDescription = "SecurityAccessAccessCodeHint";
        lbKeyWord.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        lbKeyWord.ForeColor = SystemColors.ControlDarkDark;
        lbKeyWord.Location = new Point(17, 19);
        lbKeyWord.Name = "lbKeyWord";
        lbKeyWord.Size = new Size(473, 94);
        lbKeyWord.TabIndex = 26;
        lbKeyWord.Text = "Enter a Seed Keyword to generate an  Access Code Hash.  Use it to limit access to only the users who receive the Link with the correct Access Code Hash.\r\n";
        // 
        // ckShowInListings
        // 
        ckShowInListings.AccessibleDescription = "SecurityShowInPublicServiceListing|SecurityShowInPublicServiceListHint";
        ckShowInListings.AutoSize = true;
        ckShowInListings.Checked = true;
        ckShowInListings.CheckState = CheckState.Checked;
        ckShowInListings.Location = new Point(22, 47);
        ckShowInListings.Name = "ckShowInListings";
        ckShowInListings.Size = new Size(217, 21);
        ckShowInListings.TabIndex = 25;
        ckShowInListings.Text = "Show in Public Service Listing";
        toolTip1.SetToolTip(ckShowInListings, "This setting is handy when you want to hide a Report from the main Listing.  For example a sub-Report or one that is not for public eyes.");
        ckShowInListings.UseVisualStyleBackColor = true;
        // 
        // ckOwnerLock
        // 
        ckOwnerLock.AccessibleDescription = "SecurityRestrictToThisAccOrAdmin";
        ckOwnerLock.AutoSize = true;
        ckOwnerLock.Location = new Point(22, 18);
        ckOwnerLock.Name = "ckOwnerLock";
        ckOwnerLock.Size = new Size(379, 21);
        ckOwnerLock.TabIndex = 24;
        ckOwnerLock.Text = "Restrict editing to this User Account or an Administrator";
        ckOwnerLock.UseVisualStyleBackColor = true;
        // 
        // tabCache
        // 
        tabCache.AccessibleDescription = "Caching";
        tabCache.Controls.Add(gpScheduler);
        tabCache.Controls.Add(gpCacheSecurityOptions);
        tabCache.Controls.Add(grCachingWinScheduler);
        tabCache.Controls.Add(grCacheRefresh);
        tabCache.Controls.Add(lbCacheHint);
        tabCache.Controls.Add(ckCacheResults);
        tabCache.Location = new Point(4, 26);
        tabCache.Name = "tabCache";
        tabCache.Size = new Size(964, 685);
        tabCache.TabIndex = 3;
        tabCache.Text = "Caching";
        tabCache.UseVisualStyleBackColor = true;
        // 
        // gpScheduler
        // 
        gpScheduler.AccessibleDescription = "Scheduler";
        gpScheduler.Controls.Add(btSchedulerEdit);
        gpScheduler.Controls.Add(btSchedulerNew);
        gpScheduler.Location = new Point(22, 455);
        gpScheduler.Name = "gpScheduler";
        gpScheduler.Size = new Size(302, 137);
        gpScheduler.TabIndex = 79;
        gpScheduler.TabStop = false;
        gpScheduler.Text = "Scheduler";
        // 
        // btSchedulerEdit
        // 
        btSchedulerEdit.AccessibleDescription = "Edit";
        btSchedulerEdit.Location = new Point(30, 62);
        btSchedulerEdit.Name = "btSchedulerEdit";
        btSchedulerEdit.Size = new Size(188, 30);
        btSchedulerEdit.TabIndex = 75;
        btSchedulerEdit.Text = "Edit";
        btSchedulerEdit.UseVisualStyleBackColor = true;
        btSchedulerEdit.Click += btSchedulerEdit_Click;
        // 
        // btSchedulerNew
        // 
        btSchedulerNew.AccessibleDescription = "ItemNew";
        btSchedulerNew.Location = new Point(28, 23);
        btSchedulerNew.Name = "btSchedulerNew";
        btSchedulerNew.Size = new Size(188, 30);
        btSchedulerNew.TabIndex = 74;
        btSchedulerNew.Text = "New";
        btSchedulerNew.UseVisualStyleBackColor = true;
        btSchedulerNew.Click += btSchedulerNew_Click;
        // 
        // gpCacheSecurityOptions
        // 
        gpCacheSecurityOptions.AccessibleDescription = "SecurityOptions";
        gpCacheSecurityOptions.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        gpCacheSecurityOptions.Controls.Add(lbCachLevelUser);
        gpCacheSecurityOptions.Controls.Add(lbCachLevelGroup);
        gpCacheSecurityOptions.Controls.Add(lbCachLevelDefault);
        gpCacheSecurityOptions.Controls.Add(opCacheSecurityLevelUser);
        gpCacheSecurityOptions.Controls.Add(opCacheSecurityLevelGroup);
        gpCacheSecurityOptions.Controls.Add(opCacheSecurityLevelDefault);
        gpCacheSecurityOptions.Location = new Point(355, 170);
        gpCacheSecurityOptions.Name = "gpCacheSecurityOptions";
        gpCacheSecurityOptions.Size = new Size(580, 263);
        gpCacheSecurityOptions.TabIndex = 76;
        gpCacheSecurityOptions.TabStop = false;
        gpCacheSecurityOptions.Text = "Security Options";
        // 
        // lbCachLevelUser
        // 
        lbCachLevelUser.AccessibleDescription = "SecurityCacheUserLevelHint";
        lbCachLevelUser.AutoSize = true;
        lbCachLevelUser.ForeColor = Color.Gray;
        lbCachLevelUser.Location = new Point(57, 185);
        lbCachLevelUser.Name = "lbCachLevelUser";
        lbCachLevelUser.Size = new Size(389, 51);
        lbCachLevelUser.TabIndex = 5;
        lbCachLevelUser.Text = "Each User Account has their own cached version of the data\r\nThis option is used when Users have different Data Access \r\nPermissions and therefore can not share a global cache";
        // 
        // lbCachLevelGroup
        // 
        lbCachLevelGroup.AccessibleDescription = "SecurityCacheGroupLevelHint";
        lbCachLevelGroup.AutoSize = true;
        lbCachLevelGroup.ForeColor = Color.Gray;
        lbCachLevelGroup.Location = new Point(57, 122);
        lbCachLevelGroup.Name = "lbCachLevelGroup";
        lbCachLevelGroup.Size = new Size(363, 17);
        lbCachLevelGroup.TabIndex = 4;
        lbCachLevelGroup.Text = "Users with the same Group share the same cached data";
        // 
        // lbCachLevelDefault
        // 
        lbCachLevelDefault.AccessibleDescription = "SecurityCacheDefaultHint";
        lbCachLevelDefault.AutoSize = true;
        lbCachLevelDefault.ForeColor = Color.Gray;
        lbCachLevelDefault.Location = new Point(57, 67);
        lbCachLevelDefault.Name = "lbCachLevelDefault";
        lbCachLevelDefault.Size = new Size(248, 17);
        lbCachLevelDefault.TabIndex = 3;
        lbCachLevelDefault.Text = "All Users share the same cached data";
        // 
        // opCacheSecurityLevelUser
        // 
        opCacheSecurityLevelUser.AccessibleDescription = "SecurityUserLevel";
        opCacheSecurityLevelUser.AutoSize = true;
        opCacheSecurityLevelUser.Location = new Point(27, 155);
        opCacheSecurityLevelUser.Name = "opCacheSecurityLevelUser";
        opCacheSecurityLevelUser.Size = new Size(97, 21);
        opCacheSecurityLevelUser.TabIndex = 2;
        opCacheSecurityLevelUser.TabStop = true;
        opCacheSecurityLevelUser.Text = "User Level";
        opCacheSecurityLevelUser.UseVisualStyleBackColor = true;
        // 
        // opCacheSecurityLevelGroup
        // 
        opCacheSecurityLevelGroup.AccessibleDescription = "SecurityGroupLevel";
        opCacheSecurityLevelGroup.AutoSize = true;
        opCacheSecurityLevelGroup.Location = new Point(27, 97);
        opCacheSecurityLevelGroup.Name = "opCacheSecurityLevelGroup";
        opCacheSecurityLevelGroup.Size = new Size(111, 21);
        opCacheSecurityLevelGroup.TabIndex = 1;
        opCacheSecurityLevelGroup.TabStop = true;
        opCacheSecurityLevelGroup.Text = "Group Level ";
        opCacheSecurityLevelGroup.UseVisualStyleBackColor = true;
        // 
        // opCacheSecurityLevelDefault
        // 
        opCacheSecurityLevelDefault.AccessibleDescription = "Default";
        opCacheSecurityLevelDefault.AutoSize = true;
        opCacheSecurityLevelDefault.Location = new Point(27, 42);
        opCacheSecurityLevelDefault.Name = "opCacheSecurityLevelDefault";
        opCacheSecurityLevelDefault.Size = new Size(74, 21);
        opCacheSecurityLevelDefault.TabIndex = 0;
        opCacheSecurityLevelDefault.TabStop = true;
        opCacheSecurityLevelDefault.Text = "Default";
        opCacheSecurityLevelDefault.UseVisualStyleBackColor = true;
        // 
        // grCachingWinScheduler
        // 
        grCachingWinScheduler.AccessibleDescription = "WindowsScheduler";
        grCachingWinScheduler.Controls.Add(btCacheCommandLine);
        grCachingWinScheduler.Controls.Add(btCacheStartWinTaskSched);
        grCachingWinScheduler.Location = new Point(355, 455);
        grCachingWinScheduler.Name = "grCachingWinScheduler";
        grCachingWinScheduler.Size = new Size(580, 137);
        grCachingWinScheduler.TabIndex = 75;
        grCachingWinScheduler.TabStop = false;
        grCachingWinScheduler.Text = "Windows Scheduler";
        grCachingWinScheduler.Enter += grCachingWinScheduler_Enter;
        // 
        // btCacheCommandLine
        // 
        btCacheCommandLine.AccessibleDescription = "WindowsTaskSchedulerComLine";
        btCacheCommandLine.Location = new Point(28, 37);
        btCacheCommandLine.Name = "btCacheCommandLine";
        btCacheCommandLine.Size = new Size(473, 37);
        btCacheCommandLine.TabIndex = 73;
        btCacheCommandLine.Text = "Get Windows Task Scheduler Command Line";
        btCacheCommandLine.UseVisualStyleBackColor = true;
        btCacheCommandLine.Click += btCacheCommandLine_Click;
        // 
        // btCacheStartWinTaskSched
        // 
        btCacheStartWinTaskSched.AccessibleDescription = "WindowsTaskSchedulerStart";
        btCacheStartWinTaskSched.Location = new Point(28, 82);
        btCacheStartWinTaskSched.Name = "btCacheStartWinTaskSched";
        btCacheStartWinTaskSched.Size = new Size(473, 37);
        btCacheStartWinTaskSched.TabIndex = 74;
        btCacheStartWinTaskSched.Text = "Start Windows Task Scheduler";
        btCacheStartWinTaskSched.UseVisualStyleBackColor = true;
        btCacheStartWinTaskSched.Click += btCacheStartWinTaskSched_Click;
        // 
        // grCacheRefresh
        // 
        grCacheRefresh.AccessibleDescription = "CacheDataRefreshWhenOlderThan";
        grCacheRefresh.Controls.Add(spRefreshSeconds);
        grCacheRefresh.Controls.Add(lbRefreshSeconds);
        grCacheRefresh.Controls.Add(spRefreshMinutes);
        grCacheRefresh.Controls.Add(lbRefreshMinutes);
        grCacheRefresh.Controls.Add(spRefreshHours);
        grCacheRefresh.Controls.Add(lbRefreshHours);
        grCacheRefresh.Controls.Add(spRefreshDays);
        grCacheRefresh.Controls.Add(lbRefreshDays);
        grCacheRefresh.Location = new Point(22, 170);
        grCacheRefresh.Name = "grCacheRefresh";
        grCacheRefresh.Size = new Size(302, 263);
        grCacheRefresh.TabIndex = 20;
        grCacheRefresh.TabStop = false;
        grCacheRefresh.Text = "Refresh Cache when older than";
        grCacheRefresh.Enter += grCacheRefresh_Enter;
        // 
        // spRefreshSeconds
        // 
        spRefreshSeconds.Location = new Point(107, 182);
        spRefreshSeconds.Name = "spRefreshSeconds";
        spRefreshSeconds.Size = new Size(52, 23);
        spRefreshSeconds.TabIndex = 12;
        // 
        // lbRefreshSeconds
        // 
        lbRefreshSeconds.AccessibleDescription = "TimeIntervalSeconds";
        lbRefreshSeconds.AutoSize = true;
        lbRefreshSeconds.Location = new Point(25, 185);
        lbRefreshSeconds.Name = "lbRefreshSeconds";
        lbRefreshSeconds.Size = new Size(63, 17);
        lbRefreshSeconds.TabIndex = 24;
        lbRefreshSeconds.Text = "Seconds";
        // 
        // spRefreshMinutes
        // 
        spRefreshMinutes.Location = new Point(107, 137);
        spRefreshMinutes.Name = "spRefreshMinutes";
        spRefreshMinutes.Size = new Size(52, 23);
        spRefreshMinutes.TabIndex = 11;
        // 
        // lbRefreshMinutes
        // 
        lbRefreshMinutes.AccessibleDescription = "TimeIntervalMinutes";
        lbRefreshMinutes.AutoSize = true;
        lbRefreshMinutes.Location = new Point(25, 138);
        lbRefreshMinutes.Name = "lbRefreshMinutes";
        lbRefreshMinutes.Size = new Size(57, 17);
        lbRefreshMinutes.TabIndex = 22;
        lbRefreshMinutes.Text = "Minutes";
        // 
        // spRefreshHours
        // 
        spRefreshHours.Location = new Point(107, 90);
        spRefreshHours.Name = "spRefreshHours";
        spRefreshHours.Size = new Size(52, 23);
        spRefreshHours.TabIndex = 10;
        spRefreshHours.ValueChanged += spRefreshHours_ValueChanged;
        // 
        // lbRefreshHours
        // 
        lbRefreshHours.AccessibleDescription = "TimeIntervalHours";
        lbRefreshHours.AutoSize = true;
        lbRefreshHours.Location = new Point(27, 92);
        lbRefreshHours.Name = "lbRefreshHours";
        lbRefreshHours.Size = new Size(46, 17);
        lbRefreshHours.TabIndex = 20;
        lbRefreshHours.Text = "Hours";
        // 
        // spRefreshDays
        // 
        spRefreshDays.Location = new Point(107, 43);
        spRefreshDays.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
        spRefreshDays.Name = "spRefreshDays";
        spRefreshDays.Size = new Size(52, 23);
        spRefreshDays.TabIndex = 9;
        // 
        // lbRefreshDays
        // 
        lbRefreshDays.AccessibleDescription = "TimeIntervalDays";
        lbRefreshDays.AutoSize = true;
        lbRefreshDays.Location = new Point(25, 47);
        lbRefreshDays.Name = "lbRefreshDays";
        lbRefreshDays.Size = new Size(40, 17);
        lbRefreshDays.TabIndex = 18;
        lbRefreshDays.Text = "Days";
        // 
        // lbCacheHint
        // 
        lbCacheHint.AccessibleDescription = "PublisherCacheHint";
        lbCacheHint.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
            | AnchorStyles.Right)));
        lbCacheHint.ForeColor = Color.Gray;
        lbCacheHint.Location = new Point(17, 65);
        lbCacheHint.Name = "lbCacheHint";
        lbCacheHint.Size = new Size(807, 103);
        lbCacheHint.TabIndex = 72;
        lbCacheHint.Text = resources.GetString("lbCacheHint.Text");
        // 
        // ckCacheResults
        // 
        ckCacheResults.AccessibleDescription = "CacheDataEnable";
        ckCacheResults.AutoSize = true;
        ckCacheResults.Location = new Point(22, 27);
        ckCacheResults.Name = "ckCacheResults";
        ckCacheResults.Size = new Size(221, 21);
        ckCacheResults.TabIndex = 19;
        ckCacheResults.Text = "Enable caching of data results";
        ckCacheResults.UseVisualStyleBackColor = true;
        ckCacheResults.CheckedChanged += ckCacheResults_CheckedChanged;
        // 
        // tabLinks
        // 
        tabLinks.AccessibleDescription = "Links";
        tabLinks.Controls.Add(cmAuthHeaderLink);
        tabLinks.Controls.Add(txRestApiAuthHeaderLink);
        tabLinks.Controls.Add(lbRestApiAuthHeader);
        tabLinks.Controls.Add(txListAllLink);
        tabLinks.Controls.Add(txTableGridLink);
        tabLinks.Controls.Add(txTableBasicLink);
        tabLinks.Controls.Add(txChartLink);
        tabLinks.Controls.Add(txPivotLink);
        tabLinks.Controls.Add(txPageHtmlLink);
        tabLinks.Controls.Add(txPagePDFLink);
        tabLinks.Controls.Add(btRestApiClientSecret);
        tabLinks.Controls.Add(btTableBasicHtmlLink);
        tabLinks.Controls.Add(label31);
        tabLinks.Controls.Add(txJsonLink);
        tabLinks.Controls.Add(cmLinkJSON);
        tabLinks.Controls.Add(label21);
        tabLinks.Controls.Add(btPagePDFLink);
        tabLinks.Controls.Add(label19);
        tabLinks.Controls.Add(btPageHtmlLink);
        tabLinks.Controls.Add(label18);
        tabLinks.Controls.Add(btTableGridLink);
        tabLinks.Controls.Add(lbLinkTableGrid);
        tabLinks.Controls.Add(txReportLink);
        tabLinks.Controls.Add(txTableLink);
        tabLinks.Controls.Add(txPowerBiLink);
        tabLinks.Controls.Add(txCSVLink);
        tabLinks.Controls.Add(btPivotLink);
        tabLinks.Controls.Add(lbPivotLink);
        tabLinks.Controls.Add(btListAllLink);
        tabLinks.Controls.Add(lbListAllLink);
        tabLinks.Controls.Add(btChartLink);
        tabLinks.Controls.Add(lbChartLink);
        tabLinks.Controls.Add(btTableLink);
        tabLinks.Controls.Add(label3);
        tabLinks.Controls.Add(cmPowerBiLink);
        tabLinks.Controls.Add(cmLinkAtom);
        tabLinks.Controls.Add(cmLinkRss);
        tabLinks.Controls.Add(label2);
        tabLinks.Controls.Add(lbFeedAtomLink);
        tabLinks.Controls.Add(txFeedRssLink);
        tabLinks.Controls.Add(lbFeedRssLink);
        tabLinks.Controls.Add(btReportLink);
        tabLinks.Controls.Add(lbReportLink);
        tabLinks.Controls.Add(pcReportQR);
        tabLinks.Location = new Point(4, 26);
        tabLinks.Name = "tabLinks";
        tabLinks.Size = new Size(964, 685);
        tabLinks.TabIndex = 6;
        tabLinks.Text = "Links";
        tabLinks.UseVisualStyleBackColor = true;
        // 
        // cmAuthHeaderLink
        // 
        cmAuthHeaderLink.AccessibleDescription = "DataCopy";
        cmAuthHeaderLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        cmAuthHeaderLink.Location = new Point(528, 602);
        cmAuthHeaderLink.Name = "cmAuthHeaderLink";
        cmAuthHeaderLink.Size = new Size(100, 25);
        cmAuthHeaderLink.TabIndex = 93;
        cmAuthHeaderLink.Text = "Copy";
        cmAuthHeaderLink.UseVisualStyleBackColor = true;
        cmAuthHeaderLink.Click += cmAuthHeaderLink_Click;
        // 
        // txRestApiAuthHeaderLink
        // 
        txRestApiAuthHeaderLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txRestApiAuthHeaderLink.Font = new Font("Courier New", 7.8F);
        txRestApiAuthHeaderLink.ForeColor = Color.Blue;
        txRestApiAuthHeaderLink.Location = new Point(22, 602);
        txRestApiAuthHeaderLink.Multiline = true;
        txRestApiAuthHeaderLink.Name = "txRestApiAuthHeaderLink";
        txRestApiAuthHeaderLink.ScrollBars = ScrollBars.Both;
        txRestApiAuthHeaderLink.Size = new Size(500, 51);
        txRestApiAuthHeaderLink.TabIndex = 91;
        // 
        // lbRestApiAuthHeader
        // 
        lbRestApiAuthHeader.AccessibleDescription = "AuthorizationHeaders";
        lbRestApiAuthHeader.AutoSize = true;
        lbRestApiAuthHeader.Location = new Point(19, 582);
        lbRestApiAuthHeader.Name = "lbRestApiAuthHeader";
        lbRestApiAuthHeader.Size = new Size(149, 17);
        lbRestApiAuthHeader.TabIndex = 92;
        lbRestApiAuthHeader.Text = "Authorization Headers";
        toolTip1.SetToolTip(lbRestApiAuthHeader, resources.GetString("lbRestApiAuthHeader.ToolTip"));
        // 
        // txListAllLink
        // 
        txListAllLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txListAllLink.Font = new Font("Courier New", 7.8F);
        txListAllLink.ForeColor = Color.FromArgb(0, 0, 192);
        txListAllLink.Location = new Point(22, 512);
        txListAllLink.Name = "txListAllLink";
        txListAllLink.Size = new Size(500, 22);
        txListAllLink.TabIndex = 69;
        // 
        // txTableGridLink
        // 
        txTableGridLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txTableGridLink.Font = new Font("Courier New", 7.8F);
        txTableGridLink.ForeColor = Color.FromArgb(0, 0, 192);
        txTableGridLink.Location = new Point(22, 119);
        txTableGridLink.Name = "txTableGridLink";
        txTableGridLink.Size = new Size(500, 22);
        txTableGridLink.TabIndex = 75;
        // 
        // txTableBasicLink
        // 
        txTableBasicLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txTableBasicLink.Font = new Font("Courier New", 7.8F);
        txTableBasicLink.ForeColor = Color.FromArgb(0, 0, 192);
        txTableBasicLink.Location = new Point(22, 164);
        txTableBasicLink.Name = "txTableBasicLink";
        txTableBasicLink.Size = new Size(500, 22);
        txTableBasicLink.TabIndex = 88;
        // 
        // txChartLink
        // 
        txChartLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txChartLink.Font = new Font("Courier New", 7.8F);
        txChartLink.ForeColor = Color.FromArgb(0, 0, 192);
        txChartLink.Location = new Point(22, 206);
        txChartLink.Name = "txChartLink";
        txChartLink.Size = new Size(500, 22);
        txChartLink.TabIndex = 66;
        // 
        // txPivotLink
        // 
        txPivotLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txPivotLink.Font = new Font("Courier New", 7.8F);
        txPivotLink.ForeColor = Color.FromArgb(0, 0, 192);
        txPivotLink.Location = new Point(22, 249);
        txPivotLink.Name = "txPivotLink";
        txPivotLink.Size = new Size(500, 22);
        txPivotLink.TabIndex = 72;
        // 
        // txPageHtmlLink
        // 
        txPageHtmlLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txPageHtmlLink.Font = new Font("Courier New", 7.8F);
        txPageHtmlLink.ForeColor = Color.FromArgb(0, 0, 192);
        txPageHtmlLink.Location = new Point(22, 292);
        txPageHtmlLink.Name = "txPageHtmlLink";
        txPageHtmlLink.Size = new Size(500, 22);
        txPageHtmlLink.TabIndex = 78;
        // 
        // txPagePDFLink
        // 
        txPagePDFLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txPagePDFLink.Font = new Font("Courier New", 7.8F);
        txPagePDFLink.ForeColor = Color.FromArgb(0, 0, 192);
        txPagePDFLink.Location = new Point(22, 336);
        txPagePDFLink.Name = "txPagePDFLink";
        txPagePDFLink.Size = new Size(500, 22);
        txPagePDFLink.TabIndex = 81;
        // 
        // btRestApiClientSecret
        // 
        btRestApiClientSecret.AccessibleDescription = "ClientSecret";
        btRestApiClientSecret.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btRestApiClientSecret.Location = new Point(748, 25);
        btRestApiClientSecret.Name = "btRestApiClientSecret";
        btRestApiClientSecret.Size = new Size(204, 45);
        btRestApiClientSecret.TabIndex = 90;
        btRestApiClientSecret.Text = "Client Secret";
        toolTip1.SetToolTip(btRestApiClientSecret, resources.GetString("btRestApiClientSecret.ToolTip"));
        btRestApiClientSecret.UseVisualStyleBackColor = true;
        btRestApiClientSecret.Click += btRestApiClientSecret_Click;
        // 
        // btTableBasicHtmlLink
        // 
        btTableBasicHtmlLink.AccessibleDescription = "DataCopy";
        btTableBasicHtmlLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btTableBasicHtmlLink.Location = new Point(528, 163);
        btTableBasicHtmlLink.Name = "btTableBasicHtmlLink";
        btTableBasicHtmlLink.Size = new Size(100, 25);
        btTableBasicHtmlLink.TabIndex = 89;
        btTableBasicHtmlLink.Text = "Copy";
        btTableBasicHtmlLink.UseVisualStyleBackColor = true;
        btTableBasicHtmlLink.Click += btTableBasicHtmlLink_Click;
        // 
        // label31
        // 
        label31.AccessibleDescription = "TableBasicHtml";
        label31.AutoSize = true;
        label31.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        label31.Location = new Point(22, 144);
        label31.Name = "label31";
        label31.Size = new Size(124, 17);
        label31.TabIndex = 87;
        label31.Text = "Table Basic HTML";
        // 
        // txJsonLink
        // 
        txJsonLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txJsonLink.Font = new Font("Courier New", 7.8F);
        txJsonLink.ForeColor = Color.FromArgb(0, 0, 192);
        txJsonLink.Location = new Point(22, 467);
        txJsonLink.Name = "txJsonLink";
        txJsonLink.Size = new Size(500, 22);
        txJsonLink.TabIndex = 84;
        // 
        // cmLinkJSON
        // 
        cmLinkJSON.AccessibleDescription = "DataCopy";
        cmLinkJSON.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        cmLinkJSON.Location = new Point(528, 466);
        cmLinkJSON.Name = "cmLinkJSON";
        cmLinkJSON.Size = new Size(100, 25);
        cmLinkJSON.TabIndex = 85;
        cmLinkJSON.Text = "Copy";
        cmLinkJSON.UseVisualStyleBackColor = true;
        cmLinkJSON.Click += cmLinkJSON_Click;
        // 
        // label21
        // 
        label21.AccessibleDescription = "";
        label21.AutoSize = true;
        label21.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        label21.Location = new Point(22, 447);
        label21.Name = "label21";
        label21.Size = new Size(45, 17);
        label21.TabIndex = 83;
        label21.Text = "JSON";
        // 
        // btPagePDFLink
        // 
        btPagePDFLink.AccessibleDescription = "DataCopy";
        btPagePDFLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btPagePDFLink.Location = new Point(528, 334);
        btPagePDFLink.Name = "btPagePDFLink";
        btPagePDFLink.Size = new Size(100, 25);
        btPagePDFLink.TabIndex = 82;
        btPagePDFLink.Text = "Copy";
        btPagePDFLink.UseVisualStyleBackColor = true;
        btPagePDFLink.Click += btPagePDFLink_Click;
        // 
        // label19
        // 
        label19.AccessibleDescription = "FormatPDF";
        label19.AutoSize = true;
        label19.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        label19.Location = new Point(22, 316);
        label19.Name = "label19";
        label19.Size = new Size(35, 17);
        label19.TabIndex = 80;
        label19.Text = "PDF";
        // 
        // btPageHtmlLink
        // 
        btPageHtmlLink.AccessibleDescription = "DataCopy";
        btPageHtmlLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btPageHtmlLink.Location = new Point(528, 291);
        btPageHtmlLink.Name = "btPageHtmlLink";
        btPageHtmlLink.Size = new Size(100, 25);
        btPageHtmlLink.TabIndex = 79;
        btPageHtmlLink.Text = "Copy";
        btPageHtmlLink.UseVisualStyleBackColor = true;
        btPageHtmlLink.Click += btPageHtmlLink_Click;
        // 
        // label18
        // 
        label18.AccessibleDescription = "Page";
        label18.AutoSize = true;
        label18.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        label18.Location = new Point(22, 272);
        label18.Name = "label18";
        label18.Size = new Size(41, 17);
        label18.TabIndex = 77;
        label18.Text = "Page";
        // 
        // btTableGridLink
        // 
        btTableGridLink.AccessibleDescription = "DataCopy";
        btTableGridLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btTableGridLink.Location = new Point(528, 118);
        btTableGridLink.Name = "btTableGridLink";
        btTableGridLink.Size = new Size(100, 25);
        btTableGridLink.TabIndex = 76;
        btTableGridLink.Text = "Copy";
        btTableGridLink.UseVisualStyleBackColor = true;
        btTableGridLink.Click += btTableSilverlightLink_Click;
        // 
        // lbLinkTableGrid
        // 
        lbLinkTableGrid.AccessibleDescription = "TableGrid";
        lbLinkTableGrid.AutoSize = true;
        lbLinkTableGrid.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        lbLinkTableGrid.Location = new Point(22, 99);
        lbLinkTableGrid.Name = "lbLinkTableGrid";
        lbLinkTableGrid.Size = new Size(75, 17);
        lbLinkTableGrid.TabIndex = 74;
        lbLinkTableGrid.Text = "Table Grid";
        // 
        // txReportLink
        // 
        txReportLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txReportLink.Font = new Font("Courier New", 7.8F);
        txReportLink.ForeColor = Color.FromArgb(0, 0, 192);
        txReportLink.Location = new Point(22, 28);
        txReportLink.Name = "txReportLink";
        txReportLink.Size = new Size(500, 22);
        txReportLink.TabIndex = 48;
        // 
        // txTableLink
        // 
        txTableLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txTableLink.Font = new Font("Courier New", 7.8F);
        txTableLink.ForeColor = Color.FromArgb(0, 0, 192);
        txTableLink.Location = new Point(22, 73);
        txTableLink.Name = "txTableLink";
        txTableLink.Size = new Size(500, 22);
        txTableLink.TabIndex = 63;
        // 
        // txPowerBiLink
        // 
        txPowerBiLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txPowerBiLink.Font = new Font("Courier New", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 0);
        txPowerBiLink.ForeColor = Color.FromArgb(0, 0, 192);
        txPowerBiLink.Location = new Point(22, 555);
        txPowerBiLink.Name = "txPowerBiLink";
        txPowerBiLink.Size = new Size(500, 22);
        txPowerBiLink.TabIndex = 58;
        // 
        // txCSVLink
        // 
        txCSVLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        txCSVLink.Font = new Font("Courier New", 7.8F);
        txCSVLink.ForeColor = Color.FromArgb(0, 0, 192);
        txCSVLink.Location = new Point(22, 422);
        txCSVLink.Name = "txCSVLink";
        txCSVLink.Size = new Size(500, 22);
        txCSVLink.TabIndex = 56;
        txCSVLink.TextChanged += txCSVLink_TextChanged;
        // 
        // btPivotLink
        // 
        btPivotLink.AccessibleDescription = "DataCopy";
        btPivotLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        btPivotLink.Location = new Point(528, 248);
        btPivotLink.Name = "btPivotLink";
        btPivotLink.Size = new Size(100, 25);
        btPivotLink.TabIndex = 73;
        btPivotLink.Text = "Copy";
        btPivotLink.UseVisualStyleBackColor = true;
    }
}
