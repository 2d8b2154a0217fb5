/*
 * Lays out the Security, Administration and Other tabs, setting control positions, limits, preset
 * choices and event handlers.
 */
using System;
using System.Data;
using galrarix.Library;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Collections.Generic;
using galrarix.Eval;

namespace galrarix.Windows {
public partial class FormDesigner : Form {
	/// <summary>
	/// In a decimal int array, -2147483648 as the last element sets the sign bit, so
	/// {30000,0,0,-2147483648} gives a Minimum of -30000.
	/// </summary>
	void InitializeComponentPart6() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDesigner));

		spFormWorkflowFinalOverdue.Value = new Decimal(new Int32[] {1,0,0,0});
		//
		// spFormWorkflowFinalDue
		// 
		this.spFormWorkflowFinalDue.Location = new System.Drawing.Point(131, 50);
		this.spFormWorkflowFinalDue.Margin = new System.Windows.Forms.Padding(2);
		this.spFormWorkflowFinalDue.Maximum = new decimal(new int[] {
		32000,
		0,
		0,
		0});
		this.spFormWorkflowFinalDue.Minimum = new decimal(new int[] {
		30000,
		0,
		0,
		-2147483648});
		this.spFormWorkflowFinalDue.Name = "spFormWorkflowFinalDue";
		this.spFormWorkflowFinalDue.Size = new System.Drawing.Size(58, 22);
		this.spFormWorkflowFinalDue.TabIndex = 92;
		// 
		// spFormWorkflowFinalSoon
		// 
		this.spFormWorkflowFinalSoon.Location = new System.Drawing.Point(31, 50);
		this.spFormWorkflowFinalSoon.Margin = new System.Windows.Forms.Padding(2);
		this.spFormWorkflowFinalSoon.Maximum = new decimal(new int[] {
		32000,
		0,
		0,
		0});
		this.spFormWorkflowFinalSoon.Minimum = new decimal(new int[] {
		30000,
		0,
		0,
		-2147483648});
		this.spFormWorkflowFinalSoon.Name = "spFormWorkflowFinalSoon";
		this.spFormWorkflowFinalSoon.Size = new System.Drawing.Size(58, 22);
		this.spFormWorkflowFinalSoon.TabIndex = 91;
		this.spFormWorkflowFinalSoon.Value = new System.Decimal(new int[] {
		1,
		0,
		0,
		-2147483648});
		// 
		// label14
		// 
		this.label14.AccessibleDescription = "PendingLate";
		this.label14.AutoSize = true;
		this.label14.Location = new System.Drawing.Point(335, 30);
		this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label14.Name = "label14";
		this.label14.Size = new System.Drawing.Size(36, 17);
		this.label14.TabIndex = 85;
		this.label14.Text = "Late";
		// 
		// label15
		// 
		this.label15.AccessibleDescription = "PendingOverdue";
		this.label15.AutoSize = true;
		this.label15.Location = new System.Drawing.Point(231, 30);
		this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label15.Name = "label15";
		this.label15.Size = new System.Drawing.Size(63, 17);
		this.label15.TabIndex = 84;
		this.label15.Text = "Overdue";
		// 
		// label16
		// 
		this.label16.AccessibleDescription = "PendingDue";
		this.label16.AutoSize = true;
		this.label16.Location = new System.Drawing.Point(129, 30);
		this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label16.Name = "label16";
		this.label16.Size = new System.Drawing.Size(34, 17);
		this.label16.TabIndex = 83;
		this.label16.Text = "Due";
		// 
		// label17
		// 
		this.label17.AccessibleDescription = "PendingSoon";
		this.label17.AutoSize = true;
		this.label17.Location = new System.Drawing.Point(29, 30);
		this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label17.Name = "label17";
		this.label17.Size = new System.Drawing.Size(41, 17);
		this.label17.TabIndex = 82;
		this.label17.Text = "Soon";

		// 
		// tabSecurity
		// 
		this.tabSecurity.Controls.Add(this.txFormSecurityReadOnlyCondition);
		this.tabSecurity.Controls.Add(this.ckFormSecurityReadOnlyCondition);
		this.tabSecurity.Controls.Add(this.ckFormSecurityAllowPublicSubmissions);
		this.tabSecurity.Controls.Add(this.opFormSecurityStageApproval3);
		this.tabSecurity.Controls.Add(this.opFormSecurityStageApproval2);
		this.tabSecurity.Controls.Add(this.opFormSecurityStageApproval1);
		this.tabSecurity.Controls.Add(this.opFormSecurityStageReview);
		this.tabSecurity.Controls.Add(this.opFormSecurityStageCreate);
		this.tabSecurity.Controls.Add(this.grSecurityRestrict);
		this.tabSecurity.Controls.Add(this.ckFormOwnerLock);
		this.tabSecurity.Controls.Add(this.ckFormSecurityAllowEdit);
		this.tabSecurity.Location = new System.Drawing.Point(4, 25);
		this.tabSecurity.Margin = new System.Windows.Forms.Padding(2);
		this.tabSecurity.Name = "tabSecurity";
		this.tabSecurity.Size = new System.Drawing.Size(994, 739);
		this.tabSecurity.TabIndex = 2;
		this.tabSecurity.Text = "Security";
		this.tabSecurity.UseVisualStyleBackColor = true;
		this.tabSecurity.Click += new System.EventHandler(this.tabSecurity_Click);
		// 
		// txFormSecurityReadOnlyCondition
		// 
		this.txFormSecurityReadOnlyCondition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.txFormSecurityReadOnlyCondition.FormattingEnabled = true;
		this.txFormSecurityReadOnlyCondition.Items.AddRange(new object[] {
		"UserIsAdmin()=False",
		"IsYes(\"{/Lock}\") AND UserIsAdmin()=False",
		"IsYes(\"{/Approved}\") AND UserIsAdmin()=False",
		"IsYes(\"{/Reviewed}\") AND UserIsAdmin()=False",
		"UserIsPublic()",
		"( Lower(UserGroup())=\"admin\" or Lower(UserGroup())=\"accounts\" ) = False or UserIsPublic()",
		"( Lower(UserName())=\"abc\\john\" or  UserIsAdmin() ) = False or UserIsPublic()",
		"UserInList(\"Admin+Domain\\Accounts+Domain\\Administrators+Domain\\HrGroup\") = False or UserIsPublic()",
		"UserInList( SystemPropertyGet(\"AccessList01\") )=False or UserIsPublic()"});
		this.txFormSecurityReadOnlyCondition.Location = new System.Drawing.Point(268, 94);
		this.txFormSecurityReadOnlyCondition.Name = "txFormSecurityReadOnlyCondition";
		this.txFormSecurityReadOnlyCondition.Size = new System.Drawing.Size(694, 24);
		this.txFormSecurityReadOnlyCondition.TabIndex = 113;
		// 
		// ckFormSecurityReadOnlyCondition
		// 
		this.ckFormSecurityReadOnlyCondition.AccessibleDescription = "ReadonlyCondition";
		this.ckFormSecurityReadOnlyCondition.AutoSize = true;
		this.ckFormSecurityReadOnlyCondition.Location = new System.Drawing.Point(34, 94);
		this.ckFormSecurityReadOnlyCondition.Name = "ckFormSecurityReadOnlyCondition";
		this.ckFormSecurityReadOnlyCondition.Size = new System.Drawing.Size(153, 21);
		this.ckFormSecurityReadOnlyCondition.TabIndex = 112;
		this.ckFormSecurityReadOnlyCondition.Text = "Readonly Condition";
		this.toolTip1.SetToolTip(this.ckFormSecurityReadOnlyCondition, resources.GetString("ckFormSecurityReadOnlyCondition.ToolTip"));
		this.ckFormSecurityReadOnlyCondition.UseVisualStyleBackColor = true;
		this.ckFormSecurityReadOnlyCondition.CheckedChanged += new System.EventHandler(this.ckFormSecurityReadOnlyCondition_CheckedChanged);
		// 
		// ckFormSecurityAllowPublicSubmissions
		// 
		this.ckFormSecurityAllowPublicSubmissions.AccessibleDescription = "AllowPublicSubmissions";
		this.ckFormSecurityAllowPublicSubmissions.AutoSize = true;
		this.ckFormSecurityAllowPublicSubmissions.Location = new System.Drawing.Point(34, 43);
		this.ckFormSecurityAllowPublicSubmissions.Margin = new System.Windows.Forms.Padding(2);
		this.ckFormSecurityAllowPublicSubmissions.Name = "ckFormSecurityAllowPublicSubmissions";
		this.ckFormSecurityAllowPublicSubmissions.Size = new System.Drawing.Size(184, 21);
		this.ckFormSecurityAllowPublicSubmissions.TabIndex = 54;
		this.ckFormSecurityAllowPublicSubmissions.Text = "Allow public submissions";
		this.toolTip1.SetToolTip(this.ckFormSecurityAllowPublicSubmissions, resources.GetString("ckFormSecurityAllowPublicSubmissions.ToolTip"));
		this.ckFormSecurityAllowPublicSubmissions.UseVisualStyleBackColor = true;
		// 
		// opFormSecurityStageApproval3
		// 
		this.opFormSecurityStageApproval3.AccessibleDescription = "ApprovalThirdLevel";
		this.opFormSecurityStageApproval3.BackColor = System.Drawing.SystemColors.ControlLight;
		this.opFormSecurityStageApproval3.Location = new System.Drawing.Point(782, 181);
		this.opFormSecurityStageApproval3.Margin = new System.Windows.Forms.Padding(2);
		this.opFormSecurityStageApproval3.Name = "opFormSecurityStageApproval3";
		this.opFormSecurityStageApproval3.Size = new System.Drawing.Size(180, 40);
		this.opFormSecurityStageApproval3.TabIndex = 53;
		this.opFormSecurityStageApproval3.Text = "Third Level Approval";
		this.opFormSecurityStageApproval3.UseVisualStyleBackColor = false;
		this.opFormSecurityStageApproval3.CheckedChanged += new System.EventHandler(this.opFormSecurityStageApproval3_CheckedChanged);
		// 
		// opFormSecurityStageApproval2
		// 
		this.opFormSecurityStageApproval2.AccessibleDescription = "ApprovalSecondLevel";
		this.opFormSecurityStageApproval2.BackColor = System.Drawing.SystemColors.ControlLight;
		this.opFormSecurityStageApproval2.Location = new System.Drawing.Point(595, 181);
		this.opFormSecurityStageApproval2.Margin = new System.Windows.Forms.Padding(2);
		this.opFormSecurityStageApproval2.Name = "opFormSecurityStageApproval2";
		this.opFormSecurityStageApproval2.Size = new System.Drawing.Size(180, 40);
		this.opFormSecurityStageApproval2.TabIndex = 52;
		this.opFormSecurityStageApproval2.Text = "Second Level Approval";
		this.opFormSecurityStageApproval2.UseVisualStyleBackColor = false;
		this.opFormSecurityStageApproval2.CheckedChanged += new System.EventHandler(this.opFormSecurityStageApproval2_CheckedChanged);
		// 
		// opFormSecurityStageApproval1
		// 
		this.opFormSecurityStageApproval1.AccessibleDescription = "ApprovalFirstLevel";
		this.opFormSecurityStageApproval1.BackColor = System.Drawing.SystemColors.ControlLight;
		this.opFormSecurityStageApproval1.Location = new System.Drawing.Point(408, 181);
		this.opFormSecurityStageApproval1.Margin = new System.Windows.Forms.Padding(2);
		this.opFormSecurityStageApproval1.Name = "opFormSecurityStageApproval1";
		this.opFormSecurityStageApproval1.Size = new System.Drawing.Size(180, 40);
		this.opFormSecurityStageApproval1.TabIndex = 51;
		this.opFormSecurityStageApproval1.Text = "First Level Approval";
		this.opFormSecurityStageApproval1.UseVisualStyleBackColor = false;
		this.opFormSecurityStageApproval1.CheckedChanged += new System.EventHandler(this.opFormSecurityStageApproval1_CheckedChanged);
		// 
		// opFormSecurityStageReview
		// 
		this.opFormSecurityStageReview.AccessibleDescription = "Review";
		this.opFormSecurityStageReview.BackColor = System.Drawing.SystemColors.ControlLight;
		this.opFormSecurityStageReview.Location = new System.Drawing.Point(221, 181);
		this.opFormSecurityStageReview.Margin = new System.Windows.Forms.Padding(2);
		this.opFormSecurityStageReview.Name = "opFormSecurityStageReview";
		this.opFormSecurityStageReview.Size = new System.Drawing.Size(180, 40);
		this.opFormSecurityStageReview.TabIndex = 50;
		this.opFormSecurityStageReview.Text = "Review";
		this.opFormSecurityStageReview.UseVisualStyleBackColor = false;
		this.opFormSecurityStageReview.CheckedChanged += new System.EventHandler(this.opFormSecurityStageReview_CheckedChanged);
		// 
		// opFormSecurityStageCreate
		// 
		this.opFormSecurityStageCreate.AccessibleDescription = "CreateOrEdit";
		this.opFormSecurityStageCreate.BackColor = System.Drawing.SystemColors.ControlLight;
		this.opFormSecurityStageCreate.Checked = true;
		this.opFormSecurityStageCreate.Location = new System.Drawing.Point(34, 181);
		this.opFormSecurityStageCreate.Margin = new System.Windows.Forms.Padding(2);
		this.opFormSecurityStageCreate.Name = "opFormSecurityStageCreate";
		this.opFormSecurityStageCreate.Size = new System.Drawing.Size(180, 40);
		this.opFormSecurityStageCreate.TabIndex = 48;
		this.opFormSecurityStageCreate.TabStop = true;
		this.opFormSecurityStageCreate.Text = "Create or Edit";
		this.opFormSecurityStageCreate.UseVisualStyleBackColor = false;
		this.opFormSecurityStageCreate.CheckedChanged += new System.EventHandler(this.opFormSecurityStageCreate_CheckedChanged);
		// 
		// grSecurityRestrict
		// 
		this.grSecurityRestrict.AccessibleDescription = "ApplyToUsersAndGroups";
		this.grSecurityRestrict.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.grSecurityRestrict.Controls.Add(this.tvFind);
		this.grSecurityRestrict.Controls.Add( this.btFindUserOrGroupClear);
		this.grSecurityRestrict.Controls.Add( this.label22);
		this.grSecurityRestrict.Controls.Add( this.txFindUserOrGroup);
		this.grSecurityRestrict.Controls.Add(this.btUserGroupListPaste);
		this.grSecurityRestrict.Controls.Add(this.btUserGroupListCopy);
		this.grSecurityRestrict.Controls.Add(this.ckSecurityAdminExclude);
		this.grSecurityRestrict.Controls.Add(this.btSecurityRestrictClearAll);
		this.grSecurityRestrict.Controls.Add(this.btSecurityRestrictRemove);
		this.grSecurityRestrict.Controls.Add(this.btSecurityRestrictAdd);
		this.grSecurityRestrict.Controls.Add(this.tvSecurityList);
		this.grSecurityRestrict.Controls.Add(this.lvSecurityRestrict);
		this.grSecurityRestrict.Location = new System.Drawing.Point(34, 241);
		this.grSecurityRestrict.Margin = new System.Windows.Forms.Padding(2);
		this.grSecurityRestrict.Name = "grSecurityRestrict";
		this.grSecurityRestrict.Padding = new System.Windows.Forms.Padding(2);
		this.grSecurityRestrict.Size = new System.Drawing.Size(930, 468);
		this.grSecurityRestrict.TabIndex = 47;
		this.grSecurityRestrict.TabStop = false;
		this.grSecurityRestrict.Text = "Apply to these Users and Groups";
		// 
		// tvFind
		// 
		this.tvFind.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
		| System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.tvFind.Location = new System.Drawing.Point(61, 91);
		this.tvFind.Margin = new System.Windows.Forms.Padding(2);
		this.tvFind.Name = "tvFind";
		this.tvFind.Size = new System.Drawing.Size(246, 315);
		this.tvFind.TabIndex = 104;
		this.tvFind.Visible = false;
		this.tvFind.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvFind_AfterSelect);
		this.tvFind.DoubleClick += new System.EventHandler( this.tvFind_DoubleClick);
		// 
		// btFindUserOrGroupClear
		// 
		this.btFindUserOrGroupClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.btFindUserOrGroupClear.Location = new System.Drawing.Point(315, 441);
		this.btFindUserOrGroupClear.Margin = new System.Windows.Forms.Padding(4);
		this.btFindUserOrGroupClear.Name = "btFindUserOrGroupClear";
		this.btFindUserOrGroupClear.Size = new System.Drawing.Size(40, 22);
		this.btFindUserOrGroupClear.TabIndex = 103;
		this.btFindUserOrGroupClear.Text = "&X";
		this.btFindUserOrGroupClear.UseVisualStyleBackColor = true;
		this.btFindUserOrGroupClear.Click += new System.EventHandler(this.btFindUserOrGroupClear_Click);
		// 
		// label22
		// 
		this.label22.AccessibleDescription = "Find";
		this.label22.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.label22.Location = new System.Drawing.Point(12, 442);
		this.label22.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		this.label22.Name = "label22";
		this.label22.Size = new System.Drawing.Size(82, 16);
		this.label22.TabIndex = 102;
		this.label22.Text = "Find";
		this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// txFindUserOrGroup
		// 
		this.txFindUserOrGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.txFindUserOrGroup.Location = new System.Drawing.Point(102, 441);
		this.txFindUserOrGroup.Margin = new System.Windows.Forms.Padding(4);
		this.txFindUserOrGroup.Name = "txFindUserOrGroup";
		this.txFindUserOrGroup.Size = new System.Drawing.Size(204, 22);
		this.txFindUserOrGroup.TabIndex = 101;
		this.txFindUserOrGroup.TextChanged += new System.EventHandler(this.txFindUserOrGroup_TextChanged);
		// 
		// btUserGroupListPaste
		// 
		this.btUserGroupListPaste.AccessibleDescription = "DataPaste";
		this.btUserGroupListPaste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btUserGroupListPaste.Location = new System.Drawing.Point(801, 20);
		this.btUserGroupListPaste.Margin = new System.Windows.Forms.Padding(2);
		this.btUserGroupListPaste.Name = "btUserGroupListPaste";
		this.btUserGroupListPaste.Size = new System.Drawing.Size(109, 25);
		this.btUserGroupListPaste.TabIndex = 100;
		this.btUserGroupListPaste.Text = "Paste";
		this.btUserGroupListPaste.UseVisualStyleBackColor = true;
		this.btUserGroupListPaste.Visible = false;
		this.btUserGroupListPaste.Click += new System.EventHandler(this.btUserGroupListPaste_Click);
		// 
		// btUserGroupListCopy
		// 
		this.btUserGroupListCopy.AccessibleDescription = "DataCopy";
		this.btUserGroupListCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btUserGroupListCopy.Location = new System.Drawing.Point(669, 20);
		this.btUserGroupListCopy.Margin = new System.Windows.Forms.Padding(2);
		this.btUserGroupListCopy.Name = "btUserGroupListCopy";
		this.btUserGroupListCopy.Size = new System.Drawing.Size(109, 25);
		this.btUserGroupListCopy.TabIndex = 99;
		this.btUserGroupListCopy.Text = "Copy";
		this.btUserGroupListCopy.UseVisualStyleBackColor = true;
		this.btUserGroupListCopy.Click += new System.EventHandler(this.btUserGroupListCopy_Click);
		// 
		// ckSecurityAdminExclude
		// 
		this.ckSecurityAdminExclude.AccessibleDescription = "AdministratorsExclude";
		this.ckSecurityAdminExclude.AutoSize = true;
		this.ckSecurityAdminExclude.Location = new System.Drawing.Point(22, 28);
		this.ckSecurityAdminExclude.Margin = new System.Windows.Forms.Padding(2);
		this.ckSecurityAdminExclude.Name = "ckSecurityAdminExclude";
		this.ckSecurityAdminExclude.Size = new System.Drawing.Size(173, 21);
		this.ckSecurityAdminExclude.TabIndex = 32;
		this.ckSecurityAdminExclude.Text = "Exclude Administrators";
		this.toolTip1.SetToolTip(this.ckSecurityAdminExclude, resources.GetString("ckSecurityAdminExclude.ToolTip"));
		this.ckSecurityAdminExclude.UseVisualStyleBackColor = true;
		this.ckSecurityAdminExclude.CheckedChanged += new System.EventHandler(this.ckSecurityAdminExclude_CheckedChanged);
		// 
		// btSecurityRestrictClearAll
		// 
		this.btSecurityRestrictClearAll.AccessibleDescription = "|DataClear";
		this.btSecurityRestrictClearAll.Location = new System.Drawing.Point(359, 138);
		this.btSecurityRestrictClearAll.Margin = new System.Windows.Forms.Padding(2);
		this.btSecurityRestrictClearAll.Name = "btSecurityRestrictClearAll";
		this.btSecurityRestrictClearAll.Size = new System.Drawing.Size(30, 28);
		this.btSecurityRestrictClearAll.TabIndex = 29;
		this.btSecurityRestrictClearAll.UseVisualStyleBackColor = true;
		this.btSecurityRestrictClearAll.Click += new System.EventHandler(this.btSecurityRestrictClearAll_Click);
		// 
		// btSecurityRestrictRemove
		// 
		this.btSecurityRestrictRemove.AccessibleDescription = "|ButtomRemoveItem";
		this.btSecurityRestrictRemove.Location = new System.Drawing.Point(359, 91);
		this.btSecurityRestrictRemove.Margin = new System.Windows.Forms.Padding(2);
		this.btSecurityRestrictRemove.Name = "btSecurityRestrictRemove";
		this.btSecurityRestrictRemove.Size = new System.Drawing.Size(30, 28);
		this.btSecurityRestrictRemove.TabIndex = 6;
		this.btSecurityRestrictRemove.UseVisualStyleBackColor = true;
		this.btSecurityRestrictRemove.Click += new System.EventHandler(this.btSecurityRestrictRemove_Click);
		// 
		// btSecurityRestrictAdd
		// 
		this.btSecurityRestrictAdd.AccessibleDescription = "|ButtonAddItem";
		this.btSecurityRestrictAdd.Location = new System.Drawing.Point(359, 55);
		this.btSecurityRestrictAdd.Margin = new System.Windows.Forms.Padding(2);
		this.btSecurityRestrictAdd.Name = "btSecurityRestrictAdd";
		this.btSecurityRestrictAdd.Size = new System.Drawing.Size(30, 28);
		this.btSecurityRestrictAdd.TabIndex = 5;
		this.btSecurityRestrictAdd.UseVisualStyleBackColor = true;
		this.btSecurityRestrictAdd.Click += new System.EventHandler(this.btSecurityRestrictAdd_Click);
		// 
		// tvSecurityList
		// 
		this.tvSecurityList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
		| System.Windows.Forms.AnchorStyles.Left)));
		this.tvSecurityList.Location = new System.Drawing.Point(11, 55);
		this.tvSecurityList.Margin = new System.Windows.Forms.Padding(2);
		this.tvSecurityList.Name = "tvSecurityList";
		this.tvSecurityList.Size = new System.Drawing.Size(344, 382);
		this.tvSecurityList.TabIndex = 4;
		this.tvSecurityList.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvSecurityList_NodeMouseDoubleClick);
		// 
		// lvSecurityRestrict
		// 
		this.lvSecurityRestrict.AccessibleDescription = "UsersAndUserGroups";
		this.lvSecurityRestrict.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
		| System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.lvSecurityRestrict.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
		this.coItem});
		this.lvSecurityRestrict.FullRowSelect = true;
		this.lvSecurityRestrict.GridLines = true;
		this.lvSecurityRestrict.HideSelection = false;
		this.lvSecurityRestrict.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
		new System.Windows.Forms.ListViewItem(new string[] {
		"test",
		"Automatic"}, -1)});
		this.lvSecurityRestrict.Location = new System.Drawing.Point(392, 55);
		this.lvSecurityRestrict.Margin = new System.Windows.Forms.Padding(2);
		this.lvSecurityRestrict.MultiSelect = false;
		this.lvSecurityRestrict.Name = "lvSecurityRestrict";
		this.lvSecurityRestrict.Size = new System.Drawing.Size(528, 406);
		this.lvSecurityRestrict.TabIndex = 3;
		this.lvSecurityRestrict.UseCompatibleStateImageBehavior = false;
		this.lvSecurityRestrict.View = System.Windows.Forms.View.Details;
		this.lvSecurityRestrict.DoubleClick += new System.EventHandler(this.lvSecurityRestrict_DoubleClick);
		// 
		// coItem
		// 
		this.coItem.Text = "Users and User Groups";
		this.coItem.Width = 500;
		// 
		// ckFormOwnerLock
		// 
		this.ckFormOwnerLock.AccessibleDescription = "SecurityRestrictToThisAccOrAdmin";
		this.ckFormOwnerLock.AutoSize = true;
		this.ckFormOwnerLock.Location = new System.Drawing.Point(34, 18);
		this.ckFormOwnerLock.Margin = new System.Windows.Forms.Padding(2);
		this.ckFormOwnerLock.Name = "ckFormOwnerLock";
		this.ckFormOwnerLock.Size = new System.Drawing.Size(379, 21);
		this.ckFormOwnerLock.TabIndex = 26;
		this.ckFormOwnerLock.Text = "Restrict editing to this User Account or an Administrator";
		this.ckFormOwnerLock.UseVisualStyleBackColor = true;
		// 
		// ckFormSecurityAllowEdit
		// 
		this.ckFormSecurityAllowEdit.AccessibleDescription = "AllowEditAfterSubmit";
		this.ckFormSecurityAllowEdit.AutoSize = true;
		this.ckFormSecurityAllowEdit.Location = new System.Drawing.Point(34, 68);
		this.ckFormSecurityAllowEdit.Margin = new System.Windows.Forms.Padding(2);
		this.ckFormSecurityAllowEdit.Name = "ckFormSecurityAllowEdit";
		this.ckFormSecurityAllowEdit.Size = new System.Drawing.Size(215, 21);
		this.ckFormSecurityAllowEdit.TabIndex = 7;
		this.ckFormSecurityAllowEdit.Text = "Allow editing after submission";
		this.ckFormSecurityAllowEdit.UseVisualStyleBackColor = true;

		// 
		// tabAdmin
		// 
		this.tabAdmin.Controls.Add(this.groupBox2);
		this.tabAdmin.Controls.Add(this.btCleardownAllData);
		this.tabAdmin.Location = new System.Drawing.Point(4, 25);
		this.tabAdmin.Margin = new System.Windows.Forms.Padding(2);
		this.tabAdmin.Name = "tabAdmin";
		this.tabAdmin.Size = new System.Drawing.Size(994, 739);
		this.tabAdmin.TabIndex = 3;
		this.tabAdmin.Text = "Administration";
		this.tabAdmin.UseVisualStyleBackColor = true;
		// 
		// groupBox2
		// 
		this.groupBox2.AccessibleDescription = "DataDeleteConditional";
		this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.groupBox2.Controls.Add(this.btDeleteDataConditional);
		this.groupBox2.Controls.Add(this.label3);
		this.groupBox2.Controls.Add(this.dtDeleteDataFrom);
		this.groupBox2.Controls.Add(this.txDeleteDataSubmissionCode);
		this.groupBox2.Controls.Add(this.dtDeleteDataTo);
		this.groupBox2.Controls.Add(this.lbDeleteDataDateTo);
		this.groupBox2.Controls.Add(this.txDeleteDataUserCreator);
		this.groupBox2.Controls.Add(this.lbDeleteDataDateFrom);
		this.groupBox2.Controls.Add(this.lbDeletaDataCreatedBy);
		this.groupBox2.Location = new System.Drawing.Point(16, 14);
		this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
		this.groupBox2.Name = "groupBox2";
		this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
		this.groupBox2.Size = new System.Drawing.Size(971, 166);
		this.groupBox2.TabIndex = 57;
		this.groupBox2.TabStop = false;
		this.groupBox2.Text = "Conditional Data Delete";
		// 
		// btDeleteDataConditional
		// 
		this.btDeleteDataConditional.AccessibleDescription = "DataDeleteConditional";
		this.btDeleteDataConditional.BackColor = System.Drawing.Color.FromArgb(192, 64, 0);
		this.btDeleteDataConditional.ForeColor = System.Drawing.Color.White;
		this.btDeleteDataConditional.Location = new System.Drawing.Point(772, 108);
		this.btDeleteDataConditional.Margin = new System.Windows.Forms.Padding(2);
		this.btDeleteDataConditional.Name = "btDeleteDataConditional";
		this.btDeleteDataConditional.Size = new System.Drawing.Size(169, 32);
		this.btDeleteDataConditional.TabIndex = 48;
		this.btDeleteDataConditional.Text = "Delete";
		this.btDeleteDataConditional.UseVisualStyleBackColor = false;
		this.btDeleteDataConditional.Click += new System.EventHandler(this.btDeleteDataConditional_Click);
		// 
		// label3
		// 
		this.label3.AccessibleDescription = "SubmissionCode";
		this.label3.AutoSize = true;
		this.label3.Location = new System.Drawing.Point(276, 92);
		this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(117, 17);
		this.label3.TabIndex = 56;
		this.label3.Text = "Submission Code";
		// 
		// dtDeleteDataFrom
		// 
		this.dtDeleteDataFrom.CustomFormat = "d MMM yyyy HH:mm:ss";
		this.dtDeleteDataFrom.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
		this.dtDeleteDataFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
		this.dtDeleteDataFrom.Location = new System.Drawing.Point(31, 59);
		this.dtDeleteDataFrom.Margin = new System.Windows.Forms.Padding(2);
		this.dtDeleteDataFrom.MaxDate = new System.DateTime(2100, 12, 31, 0, 0, 0, 0);
		this.dtDeleteDataFrom.MinDate = new System.DateTime(1901, 1, 1, 0, 0, 0, 0);
		this.dtDeleteDataFrom.Name = "dtDeleteDataFrom";
		this.dtDeleteDataFrom.Size = new System.Drawing.Size(213, 22);
		this.dtDeleteDataFrom.TabIndex = 49;
		this.dtDeleteDataFrom.Value = new System.DateTime(1901, 1, 1, 0, 0, 0, 0);
		// 
		// txDeleteDataSubmissionCode
		// 
		this.txDeleteDataSubmissionCode.Location = new System.Drawing.Point(279, 112);
		this.txDeleteDataSubmissionCode.Margin = new System.Windows.Forms.Padding(2);
		this.txDeleteDataSubmissionCode.MaxLength = 50;
		this.txDeleteDataSubmissionCode.Name = "txDeleteDataSubmissionCode";
		this.txDeleteDataSubmissionCode.Size = new System.Drawing.Size(472, 22);
		this.txDeleteDataSubmissionCode.TabIndex = 55;
		// 
		// dtDeleteDataTo
		// 
		this.dtDeleteDataTo.CustomFormat = "d MMM yyyy HH:mm:ss";
		this.dtDeleteDataTo.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
		this.dtDeleteDataTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
		this.dtDeleteDataTo.Location = new System.Drawing.Point(31, 112);
		this.dtDeleteDataTo.Margin = new System.Windows.Forms.Padding(2);
		this.dtDeleteDataTo.MaxDate = new System.DateTime(2101, 12, 31, 0, 0, 0, 0);
		this.dtDeleteDataTo.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
		this.dtDeleteDataTo.Name = "dtDeleteDataTo";
		this.dtDeleteDataTo.Size = new System.Drawing.Size(213, 22);
		this.dtDeleteDataTo.TabIndex = 50;
		this.dtDeleteDataTo.Value = new System.DateTime(2100, 1, 1, 23, 59, 59, 0);
		// 
		// lbDeleteDataDateTo
		// 
		this.lbDeleteDataDateTo.AccessibleDescription = "DateTo";
		this.lbDeleteDataDateTo.AutoSize = true;
		this.lbDeleteDataDateTo.Location = new System.Drawing.Point(28, 92);
		this.lbDeleteDataDateTo.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.lbDeleteDataDateTo.Name = "lbDeleteDataDateTo";
		this.lbDeleteDataDateTo.Size = new System.Drawing.Size(59, 17);
		this.lbDeleteDataDateTo.TabIndex = 54;
		this.lbDeleteDataDateTo.Text = "To Date";
		// 
		// txDeleteDataUserCreator
		// 
		this.txDeleteDataUserCreator.Location = new System.Drawing.Point(279, 61);
		this.txDeleteDataUserCreator.Margin = new System.Windows.Forms.Padding(2);
		this.txDeleteDataUserCreator.MaxLength = 50;
		this.txDeleteDataUserCreator.Name = "txDeleteDataUserCreator";
		this.txDeleteDataUserCreator.Size = new System.Drawing.Size(472, 22);
		this.txDeleteDataUserCreator.TabIndex = 51;
		// 
		// lbDeleteDataDateFrom
		// 
		this.lbDeleteDataDateFrom.AccessibleDescription = "DateFrom";
		this.lbDeleteDataDateFrom.AutoSize = true;
		this.lbDeleteDataDateFrom.Location = new System.Drawing.Point(28, 39);
		this.lbDeleteDataDateFrom.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.lbDeleteDataDateFrom.Name = "lbDeleteDataDateFrom";
		this.lbDeleteDataDateFrom.Size = new System.Drawing.Size(74, 17);
		this.lbDeleteDataDateFrom.TabIndex = 53;
		this.lbDeleteDataDateFrom.Text = "From Date";
		// 
		// lbDeletaDataCreatedBy
		// 
		this.lbDeletaDataCreatedBy.AccessibleDescription = "CreatedBy";
		this.lbDeletaDataCreatedBy.AutoSize = true;
		this.lbDeletaDataCreatedBy.Location = new System.Drawing.Point(276, 41);
		this.lbDeletaDataCreatedBy.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.lbDeletaDataCreatedBy.Name = "lbDeletaDataCreatedBy";
		this.lbDeletaDataCreatedBy.Size = new System.Drawing.Size(78, 17);
		this.lbDeletaDataCreatedBy.TabIndex = 52;
		this.lbDeletaDataCreatedBy.Text = "Created By";
		// 
		// btCleardownAllData
		// 
		this.btCleardownAllData.AccessibleDescription = "DataCleardownAll";
		this.btCleardownAllData.BackColor = System.Drawing.Color.DarkRed;
		this.btCleardownAllData.ForeColor = System.Drawing.Color.White;
		this.btCleardownAllData.Location = new System.Drawing.Point(16, 205);
		this.btCleardownAllData.Margin = new System.Windows.Forms.Padding(2);
		this.btCleardownAllData.Name = "btCleardownAllData";
		this.btCleardownAllData.Size = new System.Drawing.Size(244, 41);
		this.btCleardownAllData.TabIndex = 47;
		this.btCleardownAllData.Text = "Cleardown all Data";
		this.btCleardownAllData.UseVisualStyleBackColor = false;
		this.btCleardownAllData.Click += new System.EventHandler(this.btCleardownAllData_Click);

		//
		// tabOther
		//
		this.tabOther.Controls.Add(gpReportPack);
		this.tabOther.Controls.Add(this.gpUrlLinks);
		this.tabOther.Controls.Add(this.gpFormCustomReport3);
		this.tabOther.Controls.Add(this.gpFormCustomReport2);
		this.tabOther.Controls.Add(this.gpFormCustomReport1);
		this.tabOther.Location = new System.Drawing.Point(4, 25);
		this.tabOther.Name = "tabOther";
		this.tabOther.Size = new System.Drawing.Size(994, 739);
		this.tabOther.TabIndex = 7;
		this.tabOther.Text = "Other";
		this.tabOther.UseVisualStyleBackColor = true;
		// 
		// gpReportPack
		// 
		this.gpReportPack.AccessibleDescription = "ReportPack";
		this.gpReportPack.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
		this.gpReportPack.Controls.Add(this.btReportPackReportRowsExport);
		this.gpReportPack.Controls.Add(this.btReportPackReportRowsClear);
		this.gpReportPack.Controls.Add(this.btReportPackReportRowsImport);
		this.gpReportPack.Controls.Add(this.txReportPackReportRows);
		this.gpReportPack.Controls.Add(this.lbReportPackReportRows);
		this.gpReportPack.Controls.Add(this.btReportPackSchedulerExport);
		this.gpReportPack.Controls.Add(this.btReportPackDashPageExport);
		this.gpReportPack.Controls.Add(this.btReportPackPublisherExport);
		this.gpReportPack.Controls.Add(this.btReportPackSchedulerClear);
		this.gpReportPack.Controls.Add(this.btReportPackDashPageClear);
		this.gpReportPack.Controls.Add(this.btReportPackPublisherClear);
		this.gpReportPack.Controls.Add(this.btReportPackSchedulerImport);
		this.gpReportPack.Controls.Add(this.btReportPackDashPageImport);
		this.gpReportPack.Controls.Add(this.btReportPackPublisherImport);
		this.gpReportPack.Controls.Add(this.txReportPackScheduler);
		this.gpReportPack.Controls.Add(this.txReportPackDashPage);
		this.gpReportPack.Controls.Add(this.txReportPackPublisher);
		this.gpReportPack.Controls.Add(this.lbReportPackScheduler);
		this.gpReportPack.Controls.Add(this.lbReportPackDashPage);
		this.gpReportPack.Controls.Add(this.lbReportPackPublisherImport);
		this.gpReportPack.Location = new System.Drawing.Point(16, 585);
		this.gpReportPack.Name = "gpReportPack";
		this.gpReportPack.Size = new System.Drawing.Size(944, 151);
		this.gpReportPack.TabIndex = 4;
		this.gpReportPack.TabStop = false;
		this.gpReportPack.Text = "Report Pack";
		// 
		// btReportPackReportRowsExport
		// 
		this.btReportPackReportRowsExport.AccessibleDescription = "DataExport";
		this.btReportPackReportRowsExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackReportRowsExport.Location = new System.Drawing.Point(671, 84);
		this.btReportPackReportRowsExport.Name = "btReportPackReportRowsExport";
		this.btReportPackReportRowsExport.Size = new System.Drawing.Size(100, 25);
		this.btReportPackReportRowsExport.TabIndex = 96;
		this.btReportPackReportRowsExport.Text = "Export";
		this.btReportPackReportRowsExport.UseVisualStyleBackColor = true;
		this.btReportPackReportRowsExport.Click += new System.EventHandler(btReportPackReportRowsExport_Click);
		// 
		// btReportPackReportRowsClear
		// 
		this.btReportPackReportRowsClear.AccessibleDescription = "DataClear";
		this.btReportPackReportRowsClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackReportRowsClear.Location = new System.Drawing.Point(565, 84);
		this.btReportPackReportRowsClear.Name = "btReportPackReportRowsClear";
		this.btReportPackReportRowsClear.Size = new System.Drawing.Size(100, 25);
		this.btReportPackReportRowsClear.TabIndex = 95;
		this.btReportPackReportRowsClear.Text = "Clear";
		this.btReportPackReportRowsClear.UseVisualStyleBackColor = true;
		this.btReportPackReportRowsClear.Click += new System.EventHandler(btReportPackReportRowsClear_Click);
		// 
		// btReportPackReportRowsImport
		// 
		this.btReportPackReportRowsImport.AccessibleDescription = "DataImport";
		this.btReportPackReportRowsImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackReportRowsImport.Location = new System.Drawing.Point(459, 84);
		this.btReportPackReportRowsImport.Name = "btReportPackReportRowsImport";
		this.btReportPackReportRowsImport.Size = new System.Drawing.Size(100, 25);
		this.btReportPackReportRowsImport.TabIndex = 94;
		this.btReportPackReportRowsImport.Text = "Import";
		this.toolTip1.SetToolTip(this.btReportPackReportRowsImport, "Automatically deploy Report Rows whenever this Form is Imported\r\n\r\nUse Report Row" +
			"s to export a list to a file first then import that file here.\r\n");
		this.btReportPackReportRowsImport.UseVisualStyleBackColor = true;
		this.btReportPackReportRowsImport.Click += new System.EventHandler(btReportPackReportRowsImport_Click);
		// 
		// txReportPackReportRows
		// 
		this.txReportPackReportRows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txReportPackReportRows.Location = new System.Drawing.Point(165, 85);
		this.txReportPackReportRows.Margin = new System.Windows.Forms.Padding(2);
		this.txReportPackReportRows.MaxLength = 200;
		this.txReportPackReportRows.Name = "txReportPackReportRows";
		this.txReportPackReportRows.ReadOnly = true;
		this.txReportPackReportRows.Size = new System.Drawing.Size(289, 22);
		this.txReportPackReportRows.TabIndex = 93;
		// 
		// lbReportPackReportRows
		// 
		this.lbReportPackReportRows.AccessibleDescription = "ReportRows";
		this.lbReportPackReportRows.AutoSize = true;
		this.lbReportPackReportRows.Location = new System.Drawing.Point(14, 88);
		this.lbReportPackReportRows.Name = "lbReportPackReportRows";
		this.lbReportPackReportRows.Size = new System.Drawing.Size(89, 17);
		this.lbReportPackReportRows.TabIndex = 92;
		this.lbReportPackReportRows.Text = "Report Rows";
		// 
		// btReportPackSchedulerExport
		// 
		this.btReportPackSchedulerExport.AccessibleDescription = "DataExport";
		this.btReportPackSchedulerExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackSchedulerExport.Location = new System.Drawing.Point(671, 114);
		this.btReportPackSchedulerExport.Name = "btReportPackSchedulerExport";
		this.btReportPackSchedulerExport.Size = new System.Drawing.Size(100, 25);
		this.btReportPackSchedulerExport.TabIndex = 91;
		this.btReportPackSchedulerExport.Text = "Export";
		this.btReportPackSchedulerExport.UseVisualStyleBackColor = true;
		this.btReportPackSchedulerExport.Click += new System.EventHandler(btReportPackSchedulerExport_Click);
		// 
		// btReportPackDashPageExport
		// 
		this.btReportPackDashPageExport.AccessibleDescription = "DataExport";
		this.btReportPackDashPageExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackDashPageExport.Location = new System.Drawing.Point(671, 54);
		this.btReportPackDashPageExport.Name = "btReportPackDashPageExport";
		this.btReportPackDashPageExport.Size = new System.Drawing.Size(100, 25);
		this.btReportPackDashPageExport.TabIndex = 90;
		this.btReportPackDashPageExport.Text = "Export";
		this.btReportPackDashPageExport.UseVisualStyleBackColor = true;
		this.btReportPackDashPageExport.Click += new System.EventHandler(btReportPackDashPageExport_Click);
		// 
		// btReportPackPublisherExport
		// 
		this.btReportPackPublisherExport.AccessibleDescription = "DataExport";
		this.btReportPackPublisherExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackPublisherExport.Location = new System.Drawing.Point(671, 25);
		this.btReportPackPublisherExport.Name = "btReportPackPublisherExport";
		this.btReportPackPublisherExport.Size = new System.Drawing.Size(100, 25);
		this.btReportPackPublisherExport.TabIndex = 89;
		this.btReportPackPublisherExport.Text = "Export";
		this.btReportPackPublisherExport.UseVisualStyleBackColor = true;
		this.btReportPackPublisherExport.Click += new System.EventHandler(btReportPackPublisherExport_Click);
		// 
		// btReportPackSchedulerClear
		// 
		this.btReportPackSchedulerClear.AccessibleDescription = "DataClear";
		this.btReportPackSchedulerClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackSchedulerClear.Location = new System.Drawing.Point(565, 114);
		this.btReportPackSchedulerClear.Name = "btReportPackSchedulerClear";
		this.btReportPackSchedulerClear.Size = new System.Drawing.Size(100, 25);
		this.btReportPackSchedulerClear.TabIndex = 88;
		this.btReportPackSchedulerClear.Text = "Clear";
		this.btReportPackSchedulerClear.UseVisualStyleBackColor = true;
		this.btReportPackSchedulerClear.Click += new System.EventHandler(btReportPackSchedulerClear_Click);
		// 
		// btReportPackDashPageClear
		// 
		this.btReportPackDashPageClear.AccessibleDescription = "DataClear";
		this.btReportPackDashPageClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackDashPageClear.Location = new System.Drawing.Point(565, 54);
		this.btReportPackDashPageClear.Name = "btReportPackDashPageClear";
		this.btReportPackDashPageClear.Size = new System.Drawing.Size(100, 25);
		this.btReportPackDashPageClear.TabIndex = 87;
		this.btReportPackDashPageClear.Text = "Clear";
		this.btReportPackDashPageClear.UseVisualStyleBackColor = true;
		this.btReportPackDashPageClear.Click += new System.EventHandler(btReportPackDashPageClear_Click);
		// 
		// btReportPackPublisherClear
		// 
		this.btReportPackPublisherClear.AccessibleDescription = "DataClear";
		this.btReportPackPublisherClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackPublisherClear.Location = new System.Drawing.Point(565, 25);
		this.btReportPackPublisherClear.Name = "btReportPackPublisherClear";
		this.btReportPackPublisherClear.Size = new System.Drawing.Size(100, 25);
		this.btReportPackPublisherClear.TabIndex = 86;
		this.btReportPackPublisherClear.Text = "Clear";
		this.btReportPackPublisherClear.UseVisualStyleBackColor = true;
		this.btReportPackPublisherClear.Click += new System.EventHandler(btReportPackPublisherClear_Click);
		// 
		// btReportPackSchedulerImport
		// 
		this.btReportPackSchedulerImport.AccessibleDescription = "DataImport";
		this.btReportPackSchedulerImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackSchedulerImport.Location = new System.Drawing.Point(459, 114);
		this.btReportPackSchedulerImport.Name = "btReportPackSchedulerImport";
		this.btReportPackSchedulerImport.Size = new System.Drawing.Size(100, 25);
		this.btReportPackSchedulerImport.TabIndex = 85;
		this.btReportPackSchedulerImport.Text = "Import";
		this.toolTip1.SetToolTip(this.btReportPackSchedulerImport, "Automatically deploy Scheduler Tasks whenever this Form is Imported\r\n\r\nUse Schedule" +
			"r to export a list of tasks to a file first then import that file here.\r\n");
		this.btReportPackSchedulerImport.UseVisualStyleBackColor = true;
		this.btReportPackSchedulerImport.Click += new System.EventHandler(btReportPackSchedulerImport_Click);
		// 
		// btReportPackDashPageImport
		// 
		this.btReportPackDashPageImport.AccessibleDescription = "DataImport";
		this.btReportPackDashPageImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackDashPageImport.Location = new System.Drawing.Point(459, 54);
		this.btReportPackDashPageImport.Name = "btReportPackDashPageImport";
		this.btReportPackDashPageImport.Size = new System.Drawing.Size(100, 25);
		this.btReportPackDashPageImport.TabIndex = 84;
		this.btReportPackDashPageImport.Text = "Import";
		this.toolTip1.SetToolTip(this.btReportPackDashPageImport, "Automatically deploy Dashboard Pages whenever this Form is Imported\r\n\r\nUse Dashbo" +
			"ard Pages to export a list of pages to a file first then import that file here.\r" +
			"\n\r\n");
		this.btReportPackDashPageImport.UseVisualStyleBackColor = true;
		this.btReportPackDashPageImport.Click += new System.EventHandler(btReportPackDashPageImport_Click);
		// 
		// btReportPackPublisherImport
		// 
		this.btReportPackPublisherImport.AccessibleDescription = "DataImport";
		this.btReportPackPublisherImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btReportPackPublisherImport.Location = new System.Drawing.Point(459, 25);
		this.btReportPackPublisherImport.Name = "btReportPackPublisherImport";
		this.btReportPackPublisherImport.Size = new System.Drawing.Size(100, 25);
		this.btReportPackPublisherImport.TabIndex = 83;
		this.btReportPackPublisherImport.Text = "Import";
		this.toolTip1.SetToolTip(this.btReportPackPublisherImport, "Automatically deploy Publisher reports whenever this Form is Imported\r\n\r\nUse Publ" +
			"isher to export a list of reports to a file first then import that file here.\r\n");
		this.btReportPackPublisherImport.UseVisualStyleBackColor = true;
		this.btReportPackPublisherImport.Click += new System.EventHandler(btReportPackPublisherImport_Click);
		// 
		// txReportPackScheduler
		// 
		this.txReportPackScheduler.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txReportPackScheduler.Location = new System.Drawing.Point(165, 115);
		this.txReportPackScheduler.Margin = new System.Windows.Forms.Padding(2);
		this.txReportPackScheduler.MaxLength = 200;
		this.txReportPackScheduler.Name = "txReportPackScheduler";
		this.txReportPackScheduler.ReadOnly = true;
		this.txReportPackScheduler.Size = new System.Drawing.Size(289, 22);
		this.txReportPackScheduler.TabIndex = 67;
		// 
		// txReportPackDashPage
		// 
		this.txReportPackDashPage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txReportPackDashPage.Location = new System.Drawing.Point(165, 55);
		this.txReportPackDashPage.Margin = new System.Windows.Forms.Padding(2);
		this.txReportPackDashPage.MaxLength = 200;
		this.txReportPackDashPage.Name = "txReportPackDashPage";
		this.txReportPackDashPage.ReadOnly = true;
		this.txReportPackDashPage.Size = new System.Drawing.Size(289, 22);
		this.txReportPackDashPage.TabIndex = 66;
		// 
		// txReportPackPublisher
		// 
		this.txReportPackPublisher.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txReportPackPublisher.Location = new System.Drawing.Point(165, 26);
		this.txReportPackPublisher.Margin = new System.Windows.Forms.Padding(2);
		this.txReportPackPublisher.MaxLength = 200;
		this.txReportPackPublisher.Name = "txReportPackPublisher";
		this.txReportPackPublisher.ReadOnly = true;
		this.txReportPackPublisher.Size = new System.Drawing.Size(289, 22);
		this.txReportPackPublisher.TabIndex = 65;
		// 
		// lbReportPackScheduler
		// 
		this.lbReportPackScheduler.AccessibleDescription = "Scheduler";
		this.lbReportPackScheduler.AutoSize = true;
		this.lbReportPackScheduler.Location = new System.Drawing.Point(14, 118);
		this.lbReportPackScheduler.Name = "lbReportPackScheduler";
		this.lbReportPackScheduler.Size = new System.Drawing.Size(72, 17);
		this.lbReportPackScheduler.TabIndex = 2;
		this.lbReportPackScheduler.Text = "Scheduler";
		// 
		// lbReportPackDashPage
		// 
		this.lbReportPackDashPage.AccessibleDescription = "DashboardPage";
		this.lbReportPackDashPage.AutoSize = true;
		this.lbReportPackDashPage.Location = new System.Drawing.Point(14, 58);
		this.lbReportPackDashPage.Name = "lbReportPackDashPage";
		this.lbReportPackDashPage.Size = new System.Drawing.Size(115, 17);
		this.lbReportPackDashPage.TabIndex = 1;
		this.lbReportPackDashPage.Text = "Dashboard Page";
		// 
		// lbReportPackPublisherImport
		// 
		this.lbReportPackPublisherImport.AccessibleDescription = "Publisher";
		this.lbReportPackPublisherImport.AutoSize = true;
		this.lbReportPackPublisherImport.Location = new System.Drawing.Point(14, 29);
		this.lbReportPackPublisherImport.Name = "lbReportPackPublisherImport";
		this.lbReportPackPublisherImport.Size = new System.Drawing.Size(67, 17);
		this.lbReportPackPublisherImport.TabIndex = 0;
		this.lbReportPackPublisherImport.Text = "Publisher";

		// 
		// gpUrlLinks
		// 
		this.gpUrlLinks.AccessibleDescription = "WebChannel";
		this.gpUrlLinks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
		this.gpUrlLinks.Controls.Add(this.btWebChannelUrlDashPage);
		this.gpUrlLinks.Controls.Add(this.txWebChannelUrlDashPage);
		this.gpUrlLinks.Controls.Add(this.label49);
		this.gpUrlLinks.Controls.Add(this.btWebChannelUrlGrid);
		this.gpUrlLinks.Controls.Add(this.btWebChannelUrlEntryForm);
		this.gpUrlLinks.Controls.Add(this.txWebChannelUrlGrid);
		this.gpUrlLinks.Controls.Add(this.label48);
		this.gpUrlLinks.Controls.Add(this.txWebChannelUrlEntryForm);
		this.gpUrlLinks.Controls.Add(this.label47);
		this.gpUrlLinks.Location = new System.Drawing.Point(16, 400);
		this.gpUrlLinks.Name = "gpUrlLinks";
		this.gpUrlLinks.Size = new System.Drawing.Size(945, 179);
		this.gpUrlLinks.TabIndex = 3;
		this.gpUrlLinks.TabStop = false;
		this.gpUrlLinks.Text = "Web Channel";
		// 
		// btWebChannelUrlDashPage
		// 
		this.btWebChannelUrlDashPage.AccessibleDescription = "DataCopy";
		this.btWebChannelUrlDashPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btWebChannelUrlDashPage.Location = new System.Drawing.Point(839, 143);
		this.btWebChannelUrlDashPage.Name = "btWebChannelUrlDashPage";
		this.btWebChannelUrlDashPage.Size = new System.Drawing.Size(100, 25);
		this.btWebChannelUrlDashPage.TabIndex = 86;
		this.btWebChannelUrlDashPage.Text = "Copy";
		this.btWebChannelUrlDashPage.UseVisualStyleBackColor = true;
		this.btWebChannelUrlDashPage.Click += new System.EventHandler(this.btWebChannelUrlDashPage_Click);
		// 
		// txWebChannelUrlDashPage
		// 
		this.txWebChannelUrlDashPage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txWebChannelUrlDashPage.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.txWebChannelUrlDashPage.ForeColor = System.Drawing.Color.RoyalBlue;
		this.txWebChannelUrlDashPage.Location = new System.Drawing.Point(25, 143);
		this.txWebChannelUrlDashPage.Name = "txWebChannelUrlDashPage";
		this.txWebChannelUrlDashPage.Size = new System.Drawing.Size(808, 22);
		this.txWebChannelUrlDashPage.TabIndex = 85;
		// 
		// label49
		// 
		this.label49.AccessibleDescription = "DashboardPage";
		this.label49.AutoSize = true;
		this.label49.Location = new System.Drawing.Point(22, 123);
		this.label49.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label49.Name = "label49";
		this.label49.Size = new System.Drawing.Size(115, 17);
		this.label49.TabIndex = 84;
		this.label49.Text = "Dashboard Page";
		this.toolTip1.SetToolTip(this.label49, resources.GetString("label49.ToolTip"));
		// 
		// btWebChannelUrlGrid
		// 
		this.btWebChannelUrlGrid.AccessibleDescription = "DataCopy";
		this.btWebChannelUrlGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btWebChannelUrlGrid.Location = new System.Drawing.Point(839, 93);
		this.btWebChannelUrlGrid.Name = "btWebChannelUrlGrid";
		this.btWebChannelUrlGrid.Size = new System.Drawing.Size(100, 25);
		this.btWebChannelUrlGrid.TabIndex = 83;
		this.btWebChannelUrlGrid.Text = "Copy";
		this.btWebChannelUrlGrid.UseVisualStyleBackColor = true;
		this.btWebChannelUrlGrid.Click += new System.EventHandler(this.btWebChannelUrlGrid_Click);
		// 
		// btWebChannelUrlEntryForm
		// 
		this.btWebChannelUrlEntryForm.AccessibleDescription = "DataCopy";
		this.btWebChannelUrlEntryForm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btWebChannelUrlEntryForm.Location = new System.Drawing.Point(839, 45);
		this.btWebChannelUrlEntryForm.Name = "btWebChannelUrlEntryForm";
		this.btWebChannelUrlEntryForm.Size = new System.Drawing.Size(100, 25);
		this.btWebChannelUrlEntryForm.TabIndex = 82;
		this.btWebChannelUrlEntryForm.Text = "Copy";
		this.btWebChannelUrlEntryForm.UseVisualStyleBackColor = true;
		this.btWebChannelUrlEntryForm.Click += new System.EventHandler(this.btWebChannelUrlEntryForm_Click);
		// 
		// txWebChannelUrlGrid
		// 
		this.txWebChannelUrlGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txWebChannelUrlGrid.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.txWebChannelUrlGrid.ForeColor = System.Drawing.Color.RoyalBlue;
		this.txWebChannelUrlGrid.Location = new System.Drawing.Point(25, 93);
		this.txWebChannelUrlGrid.Name = "txWebChannelUrlGrid";
		this.txWebChannelUrlGrid.Size = new System.Drawing.Size(808, 22);
		this.txWebChannelUrlGrid.TabIndex = 81;
		// 
		// label48
		// 
		this.label48.AccessibleDescription = "EntryGridEdit";
		this.label48.AutoSize = true;
		this.label48.Location = new System.Drawing.Point(22, 73);
		this.label48.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label48.Name = "label48";
		this.label48.Size = new System.Drawing.Size(63, 17);
		this.label48.TabIndex = 80;
		this.label48.Text = "Grid Edit";
		this.toolTip1.SetToolTip(this.label48, "The Web Channel Data URL link to the Grid data entry for this Form where\r\nrecords " +
			"can be created, edited or deleted\r\n\r\n");
		// 
		// txWebChannelUrlEntryForm
		// 
		this.txWebChannelUrlEntryForm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txWebChannelUrlEntryForm.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.txWebChannelUrlEntryForm.ForeColor = System.Drawing.Color.RoyalBlue;
		this.txWebChannelUrlEntryForm.Location = new System.Drawing.Point(25, 45);
		this.txWebChannelUrlEntryForm.Name = "txWebChannelUrlEntryForm";
		this.txWebChannelUrlEntryForm.Size = new System.Drawing.Size(808, 22);
		this.txWebChannelUrlEntryForm.TabIndex = 79;
		// 
		// label47
		// 
		this.label47.AccessibleDescription = "EntryForms";
		this.label47.AutoSize = true;
		this.label47.Location = new System.Drawing.Point(22, 25);
		this.label47.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label47.Name = "label47";
		this.label47.Size = new System.Drawing.Size(84, 17);
		this.label47.TabIndex = 78;
		this.label47.Text = "Entry Forms";
		this.toolTip1.SetToolTip(this.label47, resources.GetString("label47.ToolTip"));
		// 
		// gpFormCustomReport3
		// 
		this.gpFormCustomReport3.AccessibleDescription = "ReportCustom";
		this.gpFormCustomReport3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
		this.gpFormCustomReport3.Controls.Add(this.label38);
		this.gpFormCustomReport3.Controls.Add(this.label39);
		this.gpFormCustomReport3.Controls.Add(this.txFormCustomReportTitle3);
		this.gpFormCustomReport3.Controls.Add(this.cbFormCustomReportUrl3);
		this.gpFormCustomReport3.Location = new System.Drawing.Point(16, 270);
		this.gpFormCustomReport3.Name = "gpFormCustomReport3";
		this.gpFormCustomReport3.Size = new System.Drawing.Size(945, 124);
		this.gpFormCustomReport3.TabIndex = 2;
		this.gpFormCustomReport3.TabStop = false;
		this.gpFormCustomReport3.Text = "Custom Reports 3";
		// 
		// label38
		// 
		this.label38.AccessibleDescription = "UrlLink";
		this.label38.AutoSize = true;
		this.label38.Location = new System.Drawing.Point(22, 64);
		this.label38.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label38.Name = "label38";
		this.label38.Size = new System.Drawing.Size(66, 17);
		this.label38.TabIndex = 76;
		this.label38.Text = "URL Link";
		this.toolTip1.SetToolTip(this.label38, resources.GetString("label38.ToolTip"));
		// 
		// label39
		// 
		this.label39.AccessibleDescription = "Title";
		this.label39.AutoSize = true;
		this.label39.Location = new System.Drawing.Point(22, 20);
		this.label39.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label39.Name = "label39";
		this.label39.Size = new System.Drawing.Size(35, 17);
		this.label39.TabIndex = 65;
		this.label39.Text = "Title";
		this.toolTip1.SetToolTip(this.label39, "The title to show on the custom drilldown icon when the mouse is hovering over it." +
			"");
		// 
		// txFormCustomReportTitle3
		// 
		this.txFormCustomReportTitle3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txFormCustomReportTitle3.Location = new System.Drawing.Point(25, 39);
		this.txFormCustomReportTitle3.Margin = new System.Windows.Forms.Padding(2);
		this.txFormCustomReportTitle3.MaxLength = 200;
		this.txFormCustomReportTitle3.Name = "txFormCustomReportTitle3";
		this.txFormCustomReportTitle3.Size = new System.Drawing.Size(880, 22);
		this.txFormCustomReportTitle3.TabIndex = 64;
		// 
		// cbFormCustomReportUrl3
		// 
		this.cbFormCustomReportUrl3.AccessibleDescription = "";
		this.cbFormCustomReportUrl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.cbFormCustomReportUrl3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.cbFormCustomReportUrl3.FormattingEnabled = true;
		this.cbFormCustomReportUrl3.Items.AddRange(new object[] {
				"/Report/?query=ReportGroup.Code&fltFormID={%FormID}"});
		this.cbFormCustomReportUrl3.Location = new System.Drawing.Point(25, 83);
		this.cbFormCustomReportUrl3.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
		this.cbFormCustomReportUrl3.MaxLength = 32000;
		this.cbFormCustomReportUrl3.Name = "cbFormCustomReportUrl3";
		this.cbFormCustomReportUrl3.Size = new System.Drawing.Size(880, 25);
		this.cbFormCustomReportUrl3.TabIndex = 63;
		// 
		// gpFormCustomReport2
		// 
		this.gpFormCustomReport2.AccessibleDescription = "ReportCustom";
		this.gpFormCustomReport2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
		this.gpFormCustomReport2.Controls.Add(this.label36);
		this.gpFormCustomReport2.Controls.Add(this.label37);
		this.gpFormCustomReport2.Controls.Add(this.txFormCustomReportTitle2);
		this.gpFormCustomReport2.Controls.Add(this.cbFormCustomReportUrl2);
		this.gpFormCustomReport2.Location = new System.Drawing.Point(16, 142);
		this.gpFormCustomReport2.Name = "gpFormCustomReport2";
		this.gpFormCustomReport2.Size = new System.Drawing.Size(945, 122);
		this.gpFormCustomReport2.TabIndex = 1;
		this.gpFormCustomReport2.TabStop = false;
		this.gpFormCustomReport2.Text = "Custom Reports 2";
		// 
		// label36
		// 
		this.label36.AccessibleDescription = "UrlLink";
		this.label36.AutoSize = true;
		this.label36.Location = new System.Drawing.Point(22, 63);
		this.label36.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label36.Name = "label36";
		this.label36.Size = new System.Drawing.Size(66, 17);
		this.label36.TabIndex = 76;
		this.label36.Text = "URL Link";
		this.toolTip1.SetToolTip(this.label36, resources.GetString("label36.ToolTip"));
		// 
		// label37
		// 
		this.label37.AccessibleDescription = "Title";
		this.label37.AutoSize = true;
		this.label37.Location = new System.Drawing.Point(22, 20);
		this.label37.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
		this.label37.Name = "label37";
		this.label37.Size = new System.Drawing.Size(35, 17);
		this.label37.TabIndex = 65;
		this.label37.Text = "Title";
		this.toolTip1.SetToolTip(this.label37, "The title to show on the custom drilldown icon when the mouse is hovering over it." +
			"");
		// 
		// txFormCustomReportTitle2
		// 
		this.txFormCustomReportTitle2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
		this.txFormCustomReportTitle2.Location = new System.Drawing.Point(25, 39);
		this.txFormCustomReportTitle2.Margin = new System.Windows.Forms.Padding(2);
		this.txFormCustomReportTitle2.MaxLength = 200;
		this.txFormCustomReportTitle2.Name = "txFormCustomReportTitle2";
		this.txFormCustomReportTitle2.Size = new System.Drawing.Size(880, 22);
		this.txFormCustomReportTitle2.TabIndex = 64;

	}
}
}
