/*
 * Lays out the Fields tab's controls, preset dropdown choices and event-handler wiring.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    public partial class FormDesigner : Form
    {
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDesigner));

            this.tabFields.Controls.Add(this.gpFieldDetails);
            this.tabFields.Controls.Add(this.lvFields);
            this.tabFields.Location = new System.Drawing.Point(4, 25);
            this.tabFields.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tabFields.Name = "tabFields";
            this.tabFields.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tabFields.Size = new System.Drawing.Size(994, 739);
            this.tabFields.TabIndex = 1;
            this.tabFields.Text = "Fields";
            this.tabFields.UseVisualStyleBackColor = true;

            // 
            // btSideJoinAdd
            // 
            this.btSideJoinAdd.AccessibleDescription = "|DataModelJoinAdd";
            this.btSideJoinAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideJoinAdd.BackgroundImageLayout = ImageLayout.Center;
            this.btSideJoinAdd.ImageList = this.imageListMain;
            this.btSideJoinAdd.Location = new System.Drawing.Point(955, 81);
            this.btSideJoinAdd.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btSideJoinAdd.Name = "btSideJoinAdd";
            this.btSideJoinAdd.Size = new System.Drawing.Size(30, 32);
            this.btSideJoinAdd.TabIndex = 40;
            this.btSideJoinAdd.UseVisualStyleBackColor = true;
            this.btSideJoinAdd.Click += new System.EventHandler(this.btSideJoinAdd_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;

            // 
            // btSideMoveUp
            // 
            this.btSideMoveUp.AccessibleDescription = "|ItemMoveUp";
            this.btSideMoveUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideMoveUp.BackgroundImageLayout = ImageLayout.Center;
            this.btSideMoveUp.ImageList = this.imageListMain;
            this.btSideMoveUp.Location = new System.Drawing.Point(955, 152);
            this.btSideMoveUp.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btSideMoveUp.Name = "btSideMoveUp";
            this.btSideMoveUp.Size = new System.Drawing.Size(30, 32);
            this.btSideMoveUp.TabIndex = 39;
            this.btSideMoveUp.UseVisualStyleBackColor = true;
            this.btSideMoveUp.Click += new System.EventHandler(this.btSideMoveUp_Click);
            // 
            // btSideMoveDown
            // 
            this.btSideMoveDown.AccessibleDescription = "|ItemMoveDown";
            this.btSideMoveDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideMoveDown.BackgroundImageLayout = ImageLayout.Center;
            this.btSideMoveDown.ImageList = this.imageListMain;
            this.btSideMoveDown.Location = new System.Drawing.Point(955, 188);
            this.btSideMoveDown.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btSideMoveDown.Name = "btSideMoveDown";
            this.btSideMoveDown.Size = new System.Drawing.Size(30, 32);
            this.btSideMoveDown.TabIndex = 38;
            this.btSideMoveDown.UseVisualStyleBackColor = true;
            this.btSideMoveDown.Click += new System.EventHandler(this.btSideMoveDown_Click);
            // 
            // btSideCopy
            // 
            this.btSideCopy.AccessibleDescription = "|RowDataCopy";
            this.btSideCopy.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideCopy.BackgroundImageLayout = ImageLayout.Center;
            this.btSideCopy.ImageList = this.imageListMain;
            this.btSideCopy.Location = new System.Drawing.Point(955, 44);
            this.btSideCopy.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btSideCopy.Name = "btSideCopy";
            this.btSideCopy.Size = new System.Drawing.Size(30, 32);
            this.btSideCopy.TabIndex = 37;
            this.btSideCopy.UseVisualStyleBackColor = true;
            this.btSideCopy.Click += new System.EventHandler(this.btSideCopy_Click);
            // 
            // btSideRefresh
            // 
            this.btSideRefresh.AccessibleDescription = "|RefreshDisplay";
            this.btSideRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideRefresh.BackgroundImageLayout = ImageLayout.Center;
            this.btSideRefresh.ImageList = this.imageListMain;
            this.btSideRefresh.Location = new System.Drawing.Point(955, 225);
            this.btSideRefresh.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btSideRefresh.Name = "btSideRefresh";
            this.btSideRefresh.Size = new System.Drawing.Size(30, 32);
            this.btSideRefresh.TabIndex = 34;
            this.btSideRefresh.UseVisualStyleBackColor = true;
            this.btSideRefresh.Click += new System.EventHandler(this.btSideRefresh_Click);
            // 
            // btSideDelete
            // 
            this.btSideDelete.AccessibleDescription = "|Delete";
            this.btSideDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideDelete.BackgroundImageLayout = ImageLayout.Center;
            this.btSideDelete.ImageList = this.imageListMain;
            this.btSideDelete.Location = new System.Drawing.Point(955, 278);
            this.btSideDelete.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btSideDelete.Name = "btSideDelete";
            this.btSideDelete.Size = new System.Drawing.Size(30, 32);
            this.btSideDelete.TabIndex = 33;
            this.btSideDelete.UseVisualStyleBackColor = true;
            this.btSideDelete.Click += new System.EventHandler(this.btSideDelete_Click);
            // 
            // btSideNew
            // 
            this.btSideNew.AccessibleDescription = "|ItemNew";
            this.btSideNew.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideNew.BackgroundImageLayout = ImageLayout.Center;
            this.btSideNew.ImageList = this.imageListMain;
            this.btSideNew.Location = new System.Drawing.Point(955, 8);
            this.btSideNew.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btSideNew.Name = "btSideNew";
            this.btSideNew.Size = new System.Drawing.Size(30, 32);
            this.btSideNew.TabIndex = 32;
            this.btSideNew.UseVisualStyleBackColor = true;
            this.btSideNew.Click += new System.EventHandler(this.btSideNew_Click);
            // 
            // gpFieldDetails
            // 
            this.gpFieldDetails.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            this.gpFieldDetails.Controls.Add(this.btFieldCommentsButton);
            this.gpFieldDetails.Controls.Add(this.btFieldDescriptionLookup);
            this.gpFieldDetails.Controls.Add(this.gpFieldJoin);
            this.gpFieldDetails.Controls.Add(this.cbFieldFlagged);
            this.gpFieldDetails.Controls.Add(this.lbFieldCheckFlagged);
            this.gpFieldDetails.Controls.Add(this.cbFieldIncomplete);
            this.gpFieldDetails.Controls.Add(this.lbFieldIncomplete);
            this.gpFieldDetails.Controls.Add(this.ckFieldIsUnique);
            this.gpFieldDetails.Controls.Add(this.txFieldIdEdit);
            this.gpFieldDetails.Controls.Add(this.txFieldId);
            this.gpFieldDetails.Controls.Add(this.lbFieldID);
            this.gpFieldDetails.Controls.Add(this.cbFieldLookupMode);
            this.gpFieldDetails.Controls.Add(this.lbFieldLookupMode);
            this.gpFieldDetails.Controls.Add(this.txFieldReference2);
            this.gpFieldDetails.Controls.Add(this.lbFieldReference2);
            this.gpFieldDetails.Controls.Add(this.lbFieldComponent);
            this.gpFieldDetails.Controls.Add(this.cbFieldComponent);
            this.gpFieldDetails.Controls.Add(this.ckFieldIsNullable);
            this.gpFieldDetails.Controls.Add(this.btFieldAdvanced);
            this.gpFieldDetails.Controls.Add(this.cbFieldErrorMessage);
            this.gpFieldDetails.Controls.Add(this.lbFieldErrorMessage);
            this.gpFieldDetails.Controls.Add(this.cbFieldValidation);
            this.gpFieldDetails.Controls.Add(this.lbFieldValidation);
            this.gpFieldDetails.Controls.Add(this.lbFieldReference);
            this.gpFieldDetails.Controls.Add(this.cbFieldDefaultValue);
            this.gpFieldDetails.Controls.Add(this.txFieldReference);
            this.gpFieldDetails.Controls.Add(this.lbFieldDefaultValue);
            this.gpFieldDetails.Controls.Add(this.ckFieldMandatory);
            this.gpFieldDetails.Controls.Add(this.cbFieldFormat);
            this.gpFieldDetails.Controls.Add(this.lbFieldFormat);
            this.gpFieldDetails.Controls.Add(this.cbFieldPlaceholder);
            this.gpFieldDetails.Controls.Add(this.lbFieldPlaceholder);
            this.gpFieldDetails.Controls.Add(this.txFieldMaxLength);
            this.gpFieldDetails.Controls.Add(this.lbFieldMaxLength);
            this.gpFieldDetails.Controls.Add(this.cbFieldDataType);
            this.gpFieldDetails.Controls.Add(this.lbFieldDataType);
            this.gpFieldDetails.Controls.Add(this.txFieldComments);
            this.gpFieldDetails.Controls.Add(this.lbFieldComments);
            this.gpFieldDetails.Controls.Add(this.ckFieldEnabled);
            this.gpFieldDetails.Controls.Add(this.lbFieldICollection);
            this.gpFieldDetails.Controls.Add(this.cbFieldCollection);
            this.gpFieldDetails.Controls.Add(this.txFieldDescription);
            this.gpFieldDetails.Controls.Add(this.txFieldCaption);
            this.gpFieldDetails.Controls.Add(this.lbFieldCaption);
            this.gpFieldDetails.Controls.Add(this.lbDescription);
            this.gpFieldDetails.Controls.Add(this.txFieldCodeUser);
            this.gpFieldDetails.Controls.Add(this.lbFieldCodeUser);
            this.gpFieldDetails.Location = new System.Drawing.Point(-5, 318);
            this.gpFieldDetails.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gpFieldDetails.Name = "gpFieldDetails";
            this.gpFieldDetails.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gpFieldDetails.Size = new System.Drawing.Size(992, 418);
            this.gpFieldDetails.TabIndex = 4;
            this.gpFieldDetails.TabStop = false;
            // 
            // btFieldCommentsButton
            // 
            this.btFieldCommentsButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.btFieldCommentsButton.Location = new System.Drawing.Point(626, 152);
            this.btFieldCommentsButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btFieldCommentsButton.Name = "btFieldCommentsButton";
            this.btFieldCommentsButton.Size = new System.Drawing.Size(32, 22);
            this.btFieldCommentsButton.TabIndex = 106;
            this.btFieldCommentsButton.Text = "...";
            this.btFieldCommentsButton.UseVisualStyleBackColor = true;
            this.btFieldCommentsButton.Click += new System.EventHandler(this.btFieldCommentsButton_Click);
            // 
            // btFieldDescriptionLookup
            // 
            this.btFieldDescriptionLookup.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.btFieldDescriptionLookup.Location = new System.Drawing.Point(626, 83);
            this.btFieldDescriptionLookup.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btFieldDescriptionLookup.Name = "btFieldDescriptionLookup";
            this.btFieldDescriptionLookup.Size = new System.Drawing.Size(32, 22);
            this.btFieldDescriptionLookup.TabIndex = 105;
            this.btFieldDescriptionLookup.Text = "...";
            this.btFieldDescriptionLookup.UseVisualStyleBackColor = true;
            this.btFieldDescriptionLookup.Click += new System.EventHandler(this.btFieldDescriptionLookup_Click);
            // 
            // gpFieldJoin
            // 
            this.gpFieldJoin.AccessibleDescription = "DataModelJoin";
            this.gpFieldJoin.Controls.Add(this.ckFieldLookupUseJoin);
            this.gpFieldJoin.Controls.Add(this.cbFieldJoinSqlType);
            this.gpFieldJoin.Controls.Add(this.label41);
            this.gpFieldJoin.Controls.Add(this.ckFieldLookupWritebackValidation);
            this.gpFieldJoin.Controls.Add(this.lbFieldJoinTableError);
            this.gpFieldJoin.Controls.Add(this.lbFieldJoinTableInfo);
            this.gpFieldJoin.Controls.Add(this.btFieldJoinTableSelect);
            this.gpFieldJoin.Controls.Add(this.gpFieldJoinAdditional);
            this.gpFieldJoin.Location = new System.Drawing.Point(946, 155);
            this.gpFieldJoin.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gpFieldJoin.Name = "gpFieldJoin";
            this.gpFieldJoin.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gpFieldJoin.Size = new System.Drawing.Size(851, 251);
            this.gpFieldJoin.TabIndex = 85;
            this.gpFieldJoin.TabStop = false;
            this.gpFieldJoin.Text = "Join";
            this.gpFieldJoin.Visible = false;
            // 
            // ckFieldLookupUseJoin
            // 
            this.ckFieldLookupUseJoin.AccessibleDescription = "LookupDriver";
            this.ckFieldLookupUseJoin.AutoSize = true;
            this.ckFieldLookupUseJoin.Location = new System.Drawing.Point(17, 193);
            this.ckFieldLookupUseJoin.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ckFieldLookupUseJoin.Name = "ckFieldLookupUseJoin";
            this.ckFieldLookupUseJoin.Size = new System.Drawing.Size(119, 21);
            this.ckFieldLookupUseJoin.TabIndex = 116;
            this.ckFieldLookupUseJoin.Text = "Lookup Driver";
            this.toolTip1.SetToolTip(this.ckFieldLookupUseJoin, resources.GetString("ckFieldLookupUseJoin.ToolTip"));
            this.ckFieldLookupUseJoin.UseVisualStyleBackColor = true;
            this.ckFieldLookupUseJoin.CheckedChanged += new System.EventHandler(this.ckFieldLookupUseJoin_CheckedChanged);
            // 
            // cbFieldJoinSqlType
            // 
            this.cbFieldJoinSqlType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinSqlType.FormattingEnabled = true;
            this.cbFieldJoinSqlType.Items.AddRange(new object[]
            {
                "INNER JOIN",
                "LEFT OUTER JOIN",
                "RIGHT OUTER JOIN",
                "FULL OUTER JOIN"});
            this.cbFieldJoinSqlType.Location = new System.Drawing.Point(17, 139);
            this.cbFieldJoinSqlType.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinSqlType.Name = "cbFieldJoinSqlType";
            this.cbFieldJoinSqlType.Size = new System.Drawing.Size(285, 24);
            this.cbFieldJoinSqlType.TabIndex = 115;
            this.cbFieldJoinSqlType.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinSqlType_SelectedIndexChanged);
            // 
            // label41
            // 
            this.label41.AccessibleDescription = "SQLJoin";
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(14, 120);
            this.label41.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(66, 17);
            this.label41.TabIndex = 114;
            this.label41.Text = "SQL Join";
            this.toolTip1.SetToolTip(this.label41,
                "Select the SQL join type to use.\r\n\r\nRecommend INNER JOIN as this will remove duplicate rows from the dataset but it implies the values will always exist in the target table.\r\n");
            // 
            // ckFieldLookupWritebackValidation
            // 
            this.ckFieldLookupWritebackValidation.AccessibleDescription = "WritebackValidation";
            this.ckFieldLookupWritebackValidation.AutoSize = true;
            this.ckFieldLookupWritebackValidation.Location = new System.Drawing.Point(17, 169);
            this.ckFieldLookupWritebackValidation.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ckFieldLookupWritebackValidation.Name = "ckFieldLookupWritebackValidation";
            this.ckFieldLookupWritebackValidation.Size = new System.Drawing.Size(157, 21);
            this.ckFieldLookupWritebackValidation.TabIndex = 113;
            this.ckFieldLookupWritebackValidation.Text = "Writeback validation";
            this.toolTip1.SetToolTip(this.ckFieldLookupWritebackValidation, resources.GetString("ckFieldLookupWritebackValidation.ToolTip"));
            this.ckFieldLookupWritebackValidation.UseVisualStyleBackColor = true;
            this.ckFieldLookupWritebackValidation.CheckedChanged += new System.EventHandler(this.ckFieldLookupWritebackValidation_CheckedChanged);

            // 
            // lbFieldJoinTableError
            // 
            this.lbFieldJoinTableError.AccessibleDescription = "";
            this.lbFieldJoinTableError.BackColor = System.Drawing.Color.DarkRed;
            this.lbFieldJoinTableError.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F,
                System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lbFieldJoinTableError.ForeColor = System.Drawing.Color.White;
            this.lbFieldJoinTableError.Location = new System.Drawing.Point(7, 214);
            this.lbFieldJoinTableError.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldJoinTableError.Name = "lbFieldJoinTableError";
            this.lbFieldJoinTableError.Size = new System.Drawing.Size(298, 32);
            this.lbFieldJoinTableError.TabIndex = 45;
            this.lbFieldJoinTableError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbFieldJoinTableError.Visible = false;
            // 
            // lbFieldJoinTableInfo
            // 
            this.lbFieldJoinTableInfo.ForeColor = System.Drawing.Color.Blue;
            this.lbFieldJoinTableInfo.Location = new System.Drawing.Point(16, 71);
            this.lbFieldJoinTableInfo.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldJoinTableInfo.Name = "lbFieldJoinTableInfo";
            this.lbFieldJoinTableInfo.Size = new System.Drawing.Size(250, 49);
            this.lbFieldJoinTableInfo.TabIndex = 44;
            this.lbFieldJoinTableInfo.Text = "....";
            // 
            // btFieldJoinTableSelect
            // 
            this.btFieldJoinTableSelect.AccessibleDescription = "TableSet";
            this.btFieldJoinTableSelect.Location = new System.Drawing.Point(19, 28);
            this.btFieldJoinTableSelect.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btFieldJoinTableSelect.Name = "btFieldJoinTableSelect";
            this.btFieldJoinTableSelect.Size = new System.Drawing.Size(195, 32);
            this.btFieldJoinTableSelect.TabIndex = 43;
            this.btFieldJoinTableSelect.Text = "Set Table";
            this.btFieldJoinTableSelect.UseVisualStyleBackColor = true;
            this.btFieldJoinTableSelect.Click += new System.EventHandler(this.btFieldJoinTableSelect_Click);
            // 
            // gpFieldJoinAdditional
            // 
            this.gpFieldJoinAdditional.AccessibleDescription = "FilterCriteria";
            this.gpFieldJoinAdditional.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinTo7);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinOp7);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinFrom7);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinOp6);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinTo6);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinFrom6);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinOp5);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinTo5);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinFrom5);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinOp4);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinOp3);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinOp2);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinTo4);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinFrom4);
            this.gpFieldJoinAdditional.Controls.Add(this.label30);
            this.gpFieldJoinAdditional.Controls.Add(this.label31);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinTo2);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinFrom3);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinFrom2);
            this.gpFieldJoinAdditional.Controls.Add(this.cbFieldJoinTo3);
            this.gpFieldJoinAdditional.Location = new System.Drawing.Point(309, 21);
            this.gpFieldJoinAdditional.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gpFieldJoinAdditional.Name = "gpFieldJoinAdditional";
            this.gpFieldJoinAdditional.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gpFieldJoinAdditional.Size = new System.Drawing.Size(536, 225);
            this.gpFieldJoinAdditional.TabIndex = 42;
            this.gpFieldJoinAdditional.TabStop = false;
            this.gpFieldJoinAdditional.Text = "Filter Criteria";
            // 
            // cbFieldJoinTo7
            // 
            this.cbFieldJoinTo7.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinTo7.FormattingEnabled = true;
            this.cbFieldJoinTo7.Location = new System.Drawing.Point(299, 184);
            this.cbFieldJoinTo7.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinTo7.Name = "cbFieldJoinTo7";
            this.cbFieldJoinTo7.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinTo7.TabIndex = 55;
            this.cbFieldJoinTo7.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinTo7_SelectedIndexChanged);
            // 
            // cbFieldJoinOp7
            // 
            this.cbFieldJoinOp7.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinOp7.FormattingEnabled = true;
            this.cbFieldJoinOp7.Location = new System.Drawing.Point(247, 184);
            this.cbFieldJoinOp7.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinOp7.Name = "cbFieldJoinOp7";
            this.cbFieldJoinOp7.Size = new System.Drawing.Size(42, 24);
            this.cbFieldJoinOp7.TabIndex = 54;
            this.toolTip1.SetToolTip(this.cbFieldJoinOp7, "The default operator is Equal");
            this.cbFieldJoinOp7.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinOp7_SelectedIndexChanged);
            // 
            // cbFieldJoinFrom7
            // 
            this.cbFieldJoinFrom7.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinFrom7.FormattingEnabled = true;
            this.cbFieldJoinFrom7.Location = new System.Drawing.Point(13, 184);
            this.cbFieldJoinFrom7.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinFrom7.Name = "cbFieldJoinFrom7";
            this.cbFieldJoinFrom7.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinFrom7.TabIndex = 52;
            this.cbFieldJoinFrom7.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinFrom7_SelectedIndexChanged);
            // 
            // cbFieldJoinOp6
            // 
            this.cbFieldJoinOp6.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinOp6.FormattingEnabled = true;
            this.cbFieldJoinOp6.Location = new System.Drawing.Point(247, 156);
            this.cbFieldJoinOp6.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinOp6.Name = "cbFieldJoinOp6";
            this.cbFieldJoinOp6.Size = new System.Drawing.Size(42, 24);
            this.cbFieldJoinOp6.TabIndex = 53;
            this.toolTip1.SetToolTip(this.cbFieldJoinOp6, "The default operator is Equal");
            this.cbFieldJoinOp6.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinOp6_SelectedIndexChanged);
            // 
            // cbFieldJoinTo6
            // 
            this.cbFieldJoinTo6.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinTo6.FormattingEnabled = true;
            this.cbFieldJoinTo6.Location = new System.Drawing.Point(299, 156);
            this.cbFieldJoinTo6.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinTo6.Name = "cbFieldJoinTo6";
            this.cbFieldJoinTo6.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinTo6.TabIndex = 52;
            this.cbFieldJoinTo6.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinTo6_SelectedIndexChanged);
            // 
            // cbFieldJoinFrom6
            // 
            this.cbFieldJoinFrom6.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinFrom6.FormattingEnabled = true;
            this.cbFieldJoinFrom6.Location = new System.Drawing.Point(13, 156);
            this.cbFieldJoinFrom6.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinFrom6.Name = "cbFieldJoinFrom6";
            this.cbFieldJoinFrom6.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinFrom6.TabIndex = 51;
            this.cbFieldJoinFrom6.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinFrom6_SelectedIndexChanged);
            // 
            // cbFieldJoinOp5
            // 
            this.cbFieldJoinOp5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinOp5.FormattingEnabled = true;
            this.cbFieldJoinOp5.Location = new System.Drawing.Point(246, 128);
            this.cbFieldJoinOp5.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinOp5.Name = "cbFieldJoinOp5";
            this.cbFieldJoinOp5.Size = new System.Drawing.Size(42, 24);
            this.cbFieldJoinOp5.TabIndex = 50;
            this.toolTip1.SetToolTip(this.cbFieldJoinOp5, "The default operator is Equal");
            this.cbFieldJoinOp5.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinOp5_SelectedIndexChanged);
            // 
            // cbFieldJoinTo5
            // 
            this.cbFieldJoinTo5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinTo5.FormattingEnabled = true;
            this.cbFieldJoinTo5.Location = new System.Drawing.Point(298, 128);
            this.cbFieldJoinTo5.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinTo5.Name = "cbFieldJoinTo5";
            this.cbFieldJoinTo5.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinTo5.TabIndex = 49;
            this.cbFieldJoinTo5.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinTo5_SelectedIndexChanged);
            // 
            // cbFieldJoinFrom5
            // 
            this.cbFieldJoinFrom5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinFrom5.FormattingEnabled = true;
            this.cbFieldJoinFrom5.Location = new System.Drawing.Point(12, 128);
            this.cbFieldJoinFrom5.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinFrom5.Name = "cbFieldJoinFrom5";
            this.cbFieldJoinFrom5.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinFrom5.TabIndex = 48;
            this.cbFieldJoinFrom5.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinFrom5_SelectedIndexChanged);
            // 
            // cbFieldJoinOp4
            // 
            this.cbFieldJoinOp4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinOp4.FormattingEnabled = true;
            this.cbFieldJoinOp4.Location = new System.Drawing.Point(246, 98);
            this.cbFieldJoinOp4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinOp4.Name = "cbFieldJoinOp4";
            this.cbFieldJoinOp4.Size = new System.Drawing.Size(42, 24);
            this.cbFieldJoinOp4.TabIndex = 47;
            this.toolTip1.SetToolTip(this.cbFieldJoinOp4, "The default operator is Equal");
            this.cbFieldJoinOp4.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinOp4_SelectedIndexChanged);
            // 
            // cbFieldJoinOp3
            // 
            this.cbFieldJoinOp3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinOp3.FormattingEnabled = true;
            this.cbFieldJoinOp3.Location = new System.Drawing.Point(246, 70);
            this.cbFieldJoinOp3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinOp3.Name = "cbFieldJoinOp3";
            this.cbFieldJoinOp3.Size = new System.Drawing.Size(42, 24);
            this.cbFieldJoinOp3.TabIndex = 46;
            this.toolTip1.SetToolTip(this.cbFieldJoinOp3, "The default operator is Equal");
            this.cbFieldJoinOp3.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinOp3_SelectedIndexChanged);
            // 
            // cbFieldJoinOp2
            // 
            this.cbFieldJoinOp2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinOp2.FormattingEnabled = true;
            this.cbFieldJoinOp2.Location = new System.Drawing.Point(246, 42);
            this.cbFieldJoinOp2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinOp2.Name = "cbFieldJoinOp2";
            this.cbFieldJoinOp2.Size = new System.Drawing.Size(42, 24);
            this.cbFieldJoinOp2.TabIndex = 45;
            this.toolTip1.SetToolTip(this.cbFieldJoinOp2, "The default operator is Equal");
            this.cbFieldJoinOp2.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinOp2_SelectedIndexChanged);
            // 
            // cbFieldJoinTo4
            // 
            this.cbFieldJoinTo4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinTo4.FormattingEnabled = true;
            this.cbFieldJoinTo4.Location = new System.Drawing.Point(298, 98);
            this.cbFieldJoinTo4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinTo4.Name = "cbFieldJoinTo4";
            this.cbFieldJoinTo4.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinTo4.TabIndex = 44;
            this.cbFieldJoinTo4.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinTo4_SelectedIndexChanged);
            // 
            // cbFieldJoinFrom4
            // 
            this.cbFieldJoinFrom4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinFrom4.FormattingEnabled = true;
            this.cbFieldJoinFrom4.Location = new System.Drawing.Point(12, 98);
            this.cbFieldJoinFrom4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinFrom4.Name = "cbFieldJoinFrom4";
            this.cbFieldJoinFrom4.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinFrom4.TabIndex = 43;
            this.cbFieldJoinFrom4.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinFrom4_SelectedIndexChanged);
            // 
            // label30
            // 
            this.label30.AccessibleDescription = "FieldFrom";
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(12, 22);
            this.label30.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(74, 17);
            this.label30.TabIndex = 42;
            this.label30.Text = "From Field";
            this.toolTip1.SetToolTip(this.label30, resources.GetString("label30.ToolTip"));
            // 
            // label31
            // 
            this.label31.AccessibleDescription = "FieldTo";
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(245, 18);
            this.label31.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(59, 17);
            this.label31.TabIndex = 41;
            this.label31.Text = "To Field";
            // 
            // cbFieldJoinTo2
            // 
            this.cbFieldJoinTo2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinTo2.FormattingEnabled = true;
            this.cbFieldJoinTo2.Location = new System.Drawing.Point(298, 42);
            this.cbFieldJoinTo2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinTo2.Name = "cbFieldJoinTo2";
            this.cbFieldJoinTo2.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinTo2.TabIndex = 37;
            this.cbFieldJoinTo2.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinTo2_SelectedIndexChanged);
            // 
            // cbFieldJoinFrom3
            // 
            this.cbFieldJoinFrom3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinFrom3.FormattingEnabled = true;
            this.cbFieldJoinFrom3.Location = new System.Drawing.Point(12, 70);
            this.cbFieldJoinFrom3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinFrom3.Name = "cbFieldJoinFrom3";
            this.cbFieldJoinFrom3.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinFrom3.TabIndex = 40;
            this.cbFieldJoinFrom3.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinFrom3_SelectedIndexChanged);
            // 
            // cbFieldJoinFrom2
            // 
            this.cbFieldJoinFrom2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinFrom2.FormattingEnabled = true;
            this.cbFieldJoinFrom2.Location = new System.Drawing.Point(12, 42);
            this.cbFieldJoinFrom2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinFrom2.Name = "cbFieldJoinFrom2";
            this.cbFieldJoinFrom2.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinFrom2.TabIndex = 39;
            this.cbFieldJoinFrom2.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinFrom2_SelectedIndexChanged);
            // 
            // cbFieldJoinTo3
            // 
            this.cbFieldJoinTo3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldJoinTo3.FormattingEnabled = true;
            this.cbFieldJoinTo3.Location = new System.Drawing.Point(298, 70);
            this.cbFieldJoinTo3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldJoinTo3.Name = "cbFieldJoinTo3";
            this.cbFieldJoinTo3.Size = new System.Drawing.Size(224, 24);
            this.cbFieldJoinTo3.TabIndex = 38;
            this.cbFieldJoinTo3.SelectedIndexChanged += new System.EventHandler(this.cbFieldJoinTo3_SelectedIndexChanged);

            // 
            // cbFieldFlagged
            // 
            this.cbFieldFlagged.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.cbFieldFlagged.FormattingEnabled = true;
            this.cbFieldFlagged.Items.AddRange(new object[]
            {
                "",
                "<ignore>",
                "<null>",
                "<blank>",
                "!<blank>",
                "<null_or_blank>",
                "<null_or_zero>",
                "0",
                "U",
                "<in>1,2,3",
                "<in>NA,U",
                "<<NA,U",
                "!<in>1,2,3",
                "<=0",
                ">=1000",
                "<>5",
                "<>Y",
                "00:00:00",
                "<between>1..100",
                "<between>A..B999",
                "!<between>1..100",
                "!<between>A..B999",
                "<like>%AB%",
                "<like>%AB",
                "<like>AB%",
                "!<like>AB",
                "<pattern>%[^ 0-9A-Za-z]%",
                "!<pattern>%[^ 0-9A-Za-z]%"});
            this.cbFieldFlagged.Location = new System.Drawing.Point(672, 282);
            this.cbFieldFlagged.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldFlagged.MaxLength = 500;
            this.cbFieldFlagged.Name = "cbFieldFlagged";
            this.cbFieldFlagged.Size = new System.Drawing.Size(299, 24);
            this.cbFieldFlagged.TabIndex = 84;
            this.cbFieldFlagged.SelectedIndexChanged += new System.EventHandler(this.cbFieldFlagged_SelectedIndexChanged);
            this.cbFieldFlagged.TextChanged += new System.EventHandler(this.cbFieldFlagged_TextChanged);
            // 
            // lbFieldCheckFlagged
            // 
            this.lbFieldCheckFlagged.AccessibleDescription = "Flagged";
            this.lbFieldCheckFlagged.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lbFieldCheckFlagged.AutoSize = true;
            this.lbFieldCheckFlagged.Location = new System.Drawing.Point(672, 260);
            this.lbFieldCheckFlagged.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldCheckFlagged.Name = "lbFieldCheckFlagged";
            this.lbFieldCheckFlagged.Size = new System.Drawing.Size(59, 17);
            this.lbFieldCheckFlagged.TabIndex = 83;
            this.lbFieldCheckFlagged.Text = "Flagged";
            this.toolTip1.SetToolTip(this.lbFieldCheckFlagged, resources.GetString("lbFieldCheckFlagged.ToolTip"));
            // 
            // cbFieldIncomplete
            // 
            this.cbFieldIncomplete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.cbFieldIncomplete.FormattingEnabled = true;
            this.cbFieldIncomplete.Items.AddRange(new object[]
            {
                "",
                "<ignore>",
                "<null>",
                "<blank>",
                "!<blank>",
                "<null_or_blank>",
                "<null_or_zero>",
                "0",
                "U",
                "<in>1,2,3",
                "<in>NA,U",
                "<<NA,U",
                "!<in>1,2,3",
                "<=0",
                ">=1000",
                "<>5",
                "<>Y",
                "00:00:00",
                "<between>1..100",
                "<between>A..B999",
                "!<between>1..100",
                "!<between>A..B999",
                "<like>%AB%",
                "<like>%AB",
                "<like>AB%",
                "!<like>AB",
                "<pattern>%[^ 0-9A-Za-z]%",
                "!<pattern>%[^ 0-9A-Za-z]%"});
            this.cbFieldIncomplete.Location = new System.Drawing.Point(672, 232);
            this.cbFieldIncomplete.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbFieldIncomplete.MaxLength = 500;
            this.cbFieldIncomplete.Name = "cbFieldIncomplete";
            this.cbFieldIncomplete.Size = new System.Drawing.Size(299, 24);
            this.cbFieldIncomplete.TabIndex = 82;
            this.cbFieldIncomplete.SelectedIndexChanged += new System.EventHandler(this.cbFieldIncomplete_SelectedIndexChanged);
            this.cbFieldIncomplete.TextChanged += new System.EventHandler(this.cbFieldIncomplete_TextChanged);
            // 
            // lbFieldIncomplete
            // 
            this.lbFieldIncomplete.AccessibleDescription = "Incomplete";
            this.lbFieldIncomplete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lbFieldIncomplete.AutoSize = true;
            this.lbFieldIncomplete.Location = new System.Drawing.Point(672, 209);
            this.lbFieldIncomplete.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldIncomplete.Name = "lbFieldIncomplete";
            this.lbFieldIncomplete.Size = new System.Drawing.Size(76, 17);
            this.lbFieldIncomplete.TabIndex = 81;
            this.lbFieldIncomplete.Text = "Incomplete";
            this.toolTip1.SetToolTip(this.lbFieldIncomplete, resources.GetString("lbFieldIncomplete.ToolTip"));
            // 
            // ckFieldIsUnique
            // 
            this.ckFieldIsUnique.AccessibleDescription = "IsUnique";
            this.ckFieldIsUnique.AutoSize = true;
            this.ckFieldIsUnique.Location = new System.Drawing.Point(506, 205);
            this.ckFieldIsUnique.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ckFieldIsUnique.Name = "ckFieldIsUnique";
            this.ckFieldIsUnique.Size = new System.Drawing.Size(89, 21);
            this.ckFieldIsUnique.TabIndex = 80;
            this.ckFieldIsUnique.Text = "Is Unique";
            this.toolTip1.SetToolTip(this.ckFieldIsUnique, resources.GetString("ckFieldIsUnique.ToolTip"));
            this.ckFieldIsUnique.UseVisualStyleBackColor = true;
            this.ckFieldIsUnique.CheckedChanged += new System.EventHandler(this.ckFieldIsUnique_CheckedChanged);
            // 
            // txFieldIdEdit
            // 
            this.txFieldIdEdit.AccessibleDescription = "Edit";
            this.txFieldIdEdit.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.txFieldIdEdit.Location = new System.Drawing.Point(872, 35);
            this.txFieldIdEdit.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txFieldIdEdit.Name = "txFieldIdEdit";
            this.txFieldIdEdit.Size = new System.Drawing.Size(98, 26);
            this.txFieldIdEdit.TabIndex = 79;
            this.txFieldIdEdit.Text = "Edit";
            this.txFieldIdEdit.UseVisualStyleBackColor = true;
            this.txFieldIdEdit.Click += new System.EventHandler(this.txFieldIdEdit_Click);
            // 
            // txFieldId
            // 
            this.txFieldId.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.txFieldId.Enabled = false;
            this.txFieldId.Location = new System.Drawing.Point(672, 35);
            this.txFieldId.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txFieldId.MaxLength = 36;
            this.txFieldId.Name = "txFieldId";
            this.txFieldId.Size = new System.Drawing.Size(194, 22);
            this.txFieldId.TabIndex = 78;
            // 
            // lbFieldID
            // 
            this.lbFieldID.AccessibleDescription = "Id";
            this.lbFieldID.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.lbFieldID.AutoSize = true;
            this.lbFieldID.Location = new System.Drawing.Point(672, 18);
            this.lbFieldID.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldID.Name = "lbFieldID";
            this.lbFieldID.Size = new System.Drawing.Size(21, 17);
            this.lbFieldID.TabIndex = 77;
            this.lbFieldID.Text = "ID";
            this.toolTip1.SetToolTip(this.lbFieldID, resources.GetString("lbFieldID.ToolTip"));
            // 
            // cbFieldLookupMode
            // 
            this.cbFieldLookupMode.AccessibleDescription = "";
            this.cbFieldLookupMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldLookupMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cbFieldLookupMode.FormattingEnabled = true;
            this.cbFieldLookupMode.Items.AddRange(new object[]
            {
                "",
                "Show",
                "Hide",
                "Hide_Writeback"});
            this.cbFieldLookupMode.Location = new System.Drawing.Point(245, 280);
            this.cbFieldLookupMode.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFieldLookupMode.MaxLength = 15;
            this.cbFieldLookupMode.Name = "cbFieldLookupMode";
            this.cbFieldLookupMode.Size = new System.Drawing.Size(204, 26);
            this.cbFieldLookupMode.TabIndex = 76;
            this.cbFieldLookupMode.SelectedIndexChanged += new System.EventHandler(this.cbFieldLookupMode_SelectedIndexChanged);
            this.cbFieldLookupMode.TextChanged += new System.EventHandler(this.cbFieldLookupMode_TextChanged);
            // 
            // lbFieldLookupMode
            // 
            this.lbFieldLookupMode.AccessibleDescription = "QueryModeLookup";
            this.lbFieldLookupMode.Anchor = AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Left;
            this.lbFieldLookupMode.AutoSize = true;
            this.lbFieldLookupMode.Location = new System.Drawing.Point(245, 260);
            this.lbFieldLookupMode.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldLookupMode.Name = "lbFieldLookupMode";
            this.lbFieldLookupMode.Size = new System.Drawing.Size(55, 17);
            this.lbFieldLookupMode.TabIndex = 75;
            this.lbFieldLookupMode.Text = "Lookup";
            this.toolTip1.SetToolTip(this.lbFieldLookupMode, resources.GetString("lbFieldLookupMode.ToolTip"));
            // 
            // txFieldReference2
            // 
            this.txFieldReference2.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.txFieldReference2.Location = new System.Drawing.Point(672, 174);
            this.txFieldReference2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txFieldReference2.MaxLength = 200;
            this.txFieldReference2.Name = "txFieldReference2";
            this.txFieldReference2.Size = new System.Drawing.Size(298, 22);
            this.txFieldReference2.TabIndex = 74;
            this.txFieldReference2.TextChanged += new System.EventHandler(this.txFieldReference2_TextChanged);
            // 
            // lbFieldReference2
            // 
            this.lbFieldReference2.AccessibleDescription = "DataReference";
            this.lbFieldReference2.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.lbFieldReference2.AutoSize = true;
            this.lbFieldReference2.Location = new System.Drawing.Point(672, 154);
            this.lbFieldReference2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldReference2.Name = "lbFieldReference2";
            this.lbFieldReference2.Size = new System.Drawing.Size(86, 17);
            this.lbFieldReference2.TabIndex = 73;
            this.lbFieldReference2.Text = "Reference 2";
            this.toolTip1.SetToolTip(this.lbFieldReference2, "General purpose field reference\r\nThis can be used to link the field to a external system.\r\n\r\nFor example a section code of an audit report or legal document.\r\n\r\ne.g.  TAX04430\r\n\r\n\r\n\r\n");
            // 
            // lbFieldComponent
            // 
            this.lbFieldComponent.AccessibleDescription = "Component";
            this.lbFieldComponent.Anchor = AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Left;
            this.lbFieldComponent.AutoSize = true;
            this.lbFieldComponent.Location = new System.Drawing.Point(245, 309);
            this.lbFieldComponent.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldComponent.Name = "lbFieldComponent";
            this.lbFieldComponent.Size = new System.Drawing.Size(80, 17);
            this.lbFieldComponent.TabIndex = 72;
            this.lbFieldComponent.Text = "Component";
            this.toolTip1.SetToolTip(this.lbFieldComponent, resources.GetString("lbFieldComponent.ToolTip"));
            // 
            // cbFieldComponent
            // 
            this.cbFieldComponent.AccessibleDescription = "";
            this.cbFieldComponent.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldComponent.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cbFieldComponent.FormattingEnabled = true;
            this.cbFieldComponent.Items.AddRange(new object[]
                {
                    "",
                    "Dropdown",
                    "Dropdown-Search",
                    "Dropdown-Search-Show-Description",
                    "Option",
                    "Option-Vertical",
                    "Option-Horizontal",
                    "Code & Description",
                    "Checkbox",
                    "Checkbox-Vertical",
                    "Checkbox-Horizontal",
                    "Checkbox-Code",
                    "Checkbox-Code-Vertical",
                    "Checkbox-Code-Horizontal",
                    "Number-Spinner",
                    "Number-Slider"
                }
            );
            this.cbFieldComponent.Location = new System.Drawing.Point(245, 329);
            this.cbFieldComponent.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFieldComponent.MaxLength = 15;
            this.cbFieldComponent.Name = "cbFieldComponent";
            this.cbFieldComponent.Size = new System.Drawing.Size(204, 24);
            this.cbFieldComponent.TabIndex = 71;
            this.cbFieldComponent.SelectedIndexChanged += new System.EventHandler(this.cbFieldComponent_SelectedIndexChanged);
            this.cbFieldComponent.TextChanged += new System.EventHandler(this.cbFieldComponent_TextChanged);
            // 
            // ckFieldIsNullable
            // 
            this.ckFieldIsNullable.AccessibleDescription = "IsNullable";
            this.ckFieldIsNullable.AutoSize = true;
            this.ckFieldIsNullable.Location = new System.Drawing.Point(379, 232);
            this.ckFieldIsNullable.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ckFieldIsNullable.Name = "ckFieldIsNullable";
            this.ckFieldIsNullable.Size = new System.Drawing.Size(95, 21);
            this.ckFieldIsNullable.TabIndex = 69;
            this.ckFieldIsNullable.Text = "Is Nullable";
            this.toolTip1.SetToolTip(this.ckFieldIsNullable, resources.GetString("ckFieldIsNullable.ToolTip"));
            this.ckFieldIsNullable.UseVisualStyleBackColor = true;
            this.ckFieldIsNullable.CheckedChanged += new System.EventHandler(this.ckFieldIsNullable_CheckedChanged);
            // 
            // btFieldAdvanced
            // 
            this.btFieldAdvanced.AccessibleDescription = "SettingsAdvanced";
            this.btFieldAdvanced.Location = new System.Drawing.Point(245, 379);
            this.btFieldAdvanced.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btFieldAdvanced.Name = "btFieldAdvanced";
            this.btFieldAdvanced.Size = new System.Drawing.Size(204, 27);
            this.btFieldAdvanced.TabIndex = 66;
            this.btFieldAdvanced.Text = "Advanced";
            this.btFieldAdvanced.UseVisualStyleBackColor = true;
            this.btFieldAdvanced.Click += new System.EventHandler(this.btFieldAdvanced_Click);
            // 
            // cbFieldErrorMessage
            // 
            this.cbFieldErrorMessage.AccessibleDescription = "";
            this.cbFieldErrorMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbFieldErrorMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cbFieldErrorMessage.FormattingEnabled = true;
            this.cbFieldErrorMessage.Items.AddRange(new object[]
            {
                "Invalid value",
                "Invalid code",
                "Invalid email address format",
                "Enter a number between 1 and 100",
                "Code not found"});
            this.cbFieldErrorMessage.Location = new System.Drawing.Point(481, 380);
            this.cbFieldErrorMessage.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFieldErrorMessage.MaxLength = 32000;
            this.cbFieldErrorMessage.Name = "cbFieldErrorMessage";
            this.cbFieldErrorMessage.Size = new System.Drawing.Size(489, 25);
            this.cbFieldErrorMessage.TabIndex = 64;
            this.cbFieldErrorMessage.SelectedIndexChanged += new System.EventHandler(this.cbFieldErrorMessage_SelectedIndexChanged);
            this.cbFieldErrorMessage.TextChanged += new System.EventHandler(this.cbFieldErrorMessage_TextChanged);
            // 
            // lbFieldErrorMessage
            // 
            this.lbFieldErrorMessage.AccessibleDescription = "ErrorMessage";
            this.lbFieldErrorMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbFieldErrorMessage.AutoSize = true;
            this.lbFieldErrorMessage.Location = new System.Drawing.Point(481, 360);
            this.lbFieldErrorMessage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldErrorMessage.Name = "lbFieldErrorMessage";
            this.lbFieldErrorMessage.Size = new System.Drawing.Size(101, 17);
            this.lbFieldErrorMessage.TabIndex = 63;
            this.lbFieldErrorMessage.Text = "Error Message";
            // 
            // cbFieldValidation
            // 
            this.cbFieldValidation.AccessibleDescription = "";
            this.cbFieldValidation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbFieldValidation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cbFieldValidation.FormattingEnabled = true;
            this.cbFieldValidation.Items.AddRange(new object[]
            {
                "<CODE>",
                "<CODE_MINUS>",
                "<CODE_MINUS_UNDER>",
                "<NUMBERS>",
                "<ALPHA>",
                "<ALPHANUMERIC>",
                "<EMAIL>",
                "<PHONE>",
                "<REG=^[a-zA-Z]+$>",
                "<REG=^[a-zA-Z0-9]+$>",
                "<REG=^\\d+$\";>",
                "Val(\"{Value}\")>=0 and Val(\"{Value}\") <= 100",
                "Date(\"{Value}\")>=DateAddDays(Now(),-7) and Date(\"{Value}\")<=DateAddDays(Now(),7)",
                "Left(\"{Value}\",1) = \"X\" or  Left(\"{Value}\",1) = \"Y\"",
                "Instr(\"{Value}\",\"@\") and Instr(\"{Value}\",\".\")"
            });
            this.cbFieldValidation.Location = new System.Drawing.Point(481, 328);
            this.cbFieldValidation.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFieldValidation.MaxLength = 32000;
            this.cbFieldValidation.Name = "cbFieldValidation";
            this.cbFieldValidation.Size = new System.Drawing.Size(489, 25);
            this.cbFieldValidation.TabIndex = 62;
            this.cbFieldValidation.SelectedIndexChanged += new System.EventHandler(this.cbFieldValidation_SelectedIndexChanged);
            this.cbFieldValidation.TextChanged += new System.EventHandler(this.cbFieldValidation_TextChanged);
            // 
            // lbFieldValidation
            // 
            this.lbFieldValidation.AccessibleDescription = "Validation";
            this.lbFieldValidation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbFieldValidation.AutoSize = true;
            this.lbFieldValidation.Location = new System.Drawing.Point(481, 306);
            this.lbFieldValidation.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldValidation.Name = "lbFieldValidation";
            this.lbFieldValidation.Size = new System.Drawing.Size(70, 17);
            this.lbFieldValidation.TabIndex = 61;
            this.lbFieldValidation.Text = "Validation";
            this.toolTip1.SetToolTip(this.lbFieldValidation, resources.GetString("lbFieldValidation.ToolTip"));
            // 
            // lbFieldReference
            // 
            this.lbFieldReference.AccessibleDescription = "DataReference";
            this.lbFieldReference.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.lbFieldReference.AutoSize = true;
            this.lbFieldReference.Location = new System.Drawing.Point(672, 109);
            this.lbFieldReference.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldReference.Name = "lbFieldReference";
            this.lbFieldReference.Size = new System.Drawing.Size(86, 17);
            this.lbFieldReference.TabIndex = 52;
            this.lbFieldReference.Text = "Reference 1";
            this.toolTip1.SetToolTip(this.lbFieldReference, "General purpose field reference\r\nThis can be used to link the field to a external system.\r\n\r\nFor example a section code of an audit report or legal document.\r\n\r\ne.g.  TAX04430\r\n\r\n\r\n");
            // 
            // cbFieldDefaultValue
            // 
            this.cbFieldDefaultValue.AccessibleDescription = "";
            this.cbFieldDefaultValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cbFieldDefaultValue.FormattingEnabled = true;
            this.cbFieldDefaultValue.Items.AddRange(new object[]
            {
                "DATE", "DATE -1d", "DATE now", "DATE oms", "DATE oys", "PERIOD", "PERIOD -1p",
                "_Expression( \"T\"+Format( \"yyMMdd-HHmmss\",Now()))", "_Expression( Guid() )",
                "_Expression( UserName() )", "_Expression( UserEmail() )",
                "{_User.Code}", "{_User.Email}"
            });
            this.cbFieldDefaultValue.Location = new System.Drawing.Point(14, 278);
            this.cbFieldDefaultValue.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFieldDefaultValue.MaxLength = 200;
            this.cbFieldDefaultValue.Name = "cbFieldDefaultValue";
            this.cbFieldDefaultValue.Size = new System.Drawing.Size(213, 25);
            this.cbFieldDefaultValue.TabIndex = 60;
            this.cbFieldDefaultValue.SelectedIndexChanged += new System.EventHandler(this.cbFieldDefaultValue_SelectedIndexChanged);
            this.cbFieldDefaultValue.TextChanged += new System.EventHandler(this.cbFieldDefaultValue_TextChanged);
            // 
            // txFieldReference
            // 
            this.txFieldReference.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.txFieldReference.Location = new System.Drawing.Point(672, 129);
            this.txFieldReference.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txFieldReference.MaxLength = 200;
            this.txFieldReference.Name = "txFieldReference";
            this.txFieldReference.Size = new System.Drawing.Size(296, 22);
            this.txFieldReference.TabIndex = 53;
            this.txFieldReference.TextChanged += new System.EventHandler(this.txFieldReference_TextChanged);
            // 
            // lbFieldDefaultValue
            // 
            this.lbFieldDefaultValue.AccessibleDescription = "DefaultValue";
            this.lbFieldDefaultValue.AutoSize = true;
            this.lbFieldDefaultValue.Location = new System.Drawing.Point(14, 258);
            this.lbFieldDefaultValue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldDefaultValue.Name = "lbFieldDefaultValue";
            this.lbFieldDefaultValue.Size = new System.Drawing.Size(93, 17);
            this.lbFieldDefaultValue.TabIndex = 59;
            this.lbFieldDefaultValue.Text = "Default Value";
            // 
            // ckFieldMandatory
            // 
            this.ckFieldMandatory.AccessibleDescription = "Mandatory";
            this.ckFieldMandatory.AutoSize = true;
            this.ckFieldMandatory.Location = new System.Drawing.Point(379, 205);
            this.ckFieldMandatory.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ckFieldMandatory.Name = "ckFieldMandatory";
            this.ckFieldMandatory.Size = new System.Drawing.Size(97, 21);
            this.ckFieldMandatory.TabIndex = 58;
            this.ckFieldMandatory.Text = "Mandatory";
            this.ckFieldMandatory.UseVisualStyleBackColor = true;
            this.ckFieldMandatory.CheckedChanged += new System.EventHandler(this.ckFieldMandatory_CheckedChanged);
            // 
            // cbFieldFormat
            // 
            this.cbFieldFormat.AccessibleDescription = "";
            this.cbFieldFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cbFieldFormat.FormattingEnabled = true;
            this.cbFieldFormat.Items.AddRange(new object[]
            {
                "n", "n0", "n2", "c2", "p", "p2",
                "####",
                "#,##0",
                "#,##0.0",
                "#,##0.00",
                "#,##0.00;-#,##0.00[red]",
                "#,##0.00;(#,##0.00)",
                "#,##0.00;(#,##0.00)[red][nozero]",
                "$#,##0.00",
                "£#,##0.00",
                "EUR #,##0.00",
                "EUR #,##0;EUR (#,##0)[red][nozero]",
                "#,##0.0 kg",
                "yyyy/MM/dd",
                "yyyy-MM-dd",
                "yy/MMM/dd",
                "yy MMM dd",
                "yyyy MMMM dd",
                "MMM/dd",
                "MMM dd ddd",
                "dd/MM/yyyy",
                "dddd, MMMM d",
                "MM/dd/yy",
                "MMM/dd/yy",
                "MMM/dd/yyyy",
                "d/M/yyyy HH:mm:ss",
                "dd/M/yyyy h:mm tt",
                "HH:mm:ss",
                "h:mm tt"
            });
            this.cbFieldFormat.Location = new System.Drawing.Point(14, 380);
            this.cbFieldFormat.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFieldFormat.MaxLength = 200;
            this.cbFieldFormat.Name = "cbFieldFormat";
            this.cbFieldFormat.Size = new System.Drawing.Size(213, 25);
            this.cbFieldFormat.TabIndex = 57;
            this.cbFieldFormat.SelectedIndexChanged += new System.EventHandler(this.cbFieldFormat_SelectedIndexChanged);
            this.cbFieldFormat.TextChanged += new System.EventHandler(this.cbFieldFormat_TextChanged);
            // 
            // lbFieldFormat
            // 
            this.lbFieldFormat.AccessibleDescription = "FormatDisplay";
            this.lbFieldFormat.AutoSize = true;
            this.lbFieldFormat.Location = new System.Drawing.Point(14, 360);
            this.lbFieldFormat.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldFormat.Name = "lbFieldFormat";
            this.lbFieldFormat.Size = new System.Drawing.Size(102, 17);
            this.lbFieldFormat.TabIndex = 56;
            this.lbFieldFormat.Text = "Display Format";
            this.toolTip1.SetToolTip(this.lbFieldFormat, "Define a custom display format to apply to the value after data entry\r\nin the Web Channel Data Entry Form or Grid.\r\n\r\ne.g.  #,##0  or  yyyy-MM-dd");
            // 
            // cbFieldPlaceholder
            // 
            this.cbFieldPlaceholder.AccessibleDescription = "";
            this.cbFieldPlaceholder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cbFieldPlaceholder.FormattingEnabled = true;
            this.cbFieldPlaceholder.Items.AddRange(new object[]
            {
                "Enter your name",
                "Enter your address",
                "Employee code",
                "Date of birth",
                "Enter your email address",
                "e.g. email@address.com",
                "Enter your phone number",
                "Enter your mobile number",
                "e.g. +# ###-###-####",
                "Enter the time HH:MM",
                "Enter the date"
            });
            this.cbFieldPlaceholder.Location = new System.Drawing.Point(14, 326);
            this.cbFieldPlaceholder.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFieldPlaceholder.MaxLength = 200;
            this.cbFieldPlaceholder.Name = "cbFieldPlaceholder";
            this.cbFieldPlaceholder.Size = new System.Drawing.Size(213, 25);
            this.cbFieldPlaceholder.TabIndex = 55;
            this.cbFieldPlaceholder.SelectedIndexChanged += new System.EventHandler(this.cbFieldPlaceholder_SelectedIndexChanged);
            this.cbFieldPlaceholder.TextChanged += new System.EventHandler(this.cbFieldPlaceholder_TextChanged);
            // 
            // lbFieldPlaceholder
            // 
            this.lbFieldPlaceholder.AccessibleDescription = "InputPlaceHolder";
            this.lbFieldPlaceholder.AutoSize = true;
            this.lbFieldPlaceholder.Location = new System.Drawing.Point(14, 306);
            this.lbFieldPlaceholder.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldPlaceholder.Name = "lbFieldPlaceholder";
            this.lbFieldPlaceholder.Size = new System.Drawing.Size(118, 17);
            this.lbFieldPlaceholder.TabIndex = 54;
            this.lbFieldPlaceholder.Text = "Input Placeholder";
            this.toolTip1.SetToolTip(this.lbFieldPlaceholder, resources.GetString("lbFieldPlaceholder.ToolTip"));
            // 
            // txFieldMaxLength
            // 
            this.txFieldMaxLength.Location = new System.Drawing.Point(245, 223);
            this.txFieldMaxLength.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txFieldMaxLength.MaxLength = 5;
            this.txFieldMaxLength.Name = "txFieldMaxLength";
            this.txFieldMaxLength.Size = new System.Drawing.Size(60, 22);
            this.txFieldMaxLength.TabIndex = 51;
            this.txFieldMaxLength.TextChanged += new System.EventHandler(this.txFieldMaxLength_TextChanged);
            // 
            // lbFieldMaxLength
            // 
            this.lbFieldMaxLength.AccessibleDescription = "DataLength";
            this.lbFieldMaxLength.AutoSize = true;
            this.lbFieldMaxLength.Location = new System.Drawing.Point(245, 202);
            this.lbFieldMaxLength.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldMaxLength.Name = "lbFieldMaxLength";
            this.lbFieldMaxLength.Size = new System.Drawing.Size(86, 17);
            this.lbFieldMaxLength.TabIndex = 50;
            this.lbFieldMaxLength.Text = "Data Length";
            this.toolTip1.SetToolTip(this.lbFieldMaxLength, resources.GetString("lbFieldMaxLength.ToolTip"));
            // 
            // cbFieldDataType
            // 
            this.cbFieldDataType.AccessibleDescription = "";
            this.cbFieldDataType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFieldDataType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cbFieldDataType.FormattingEnabled = true;
            this.cbFieldDataType.Items.AddRange(new object[]
            {
                "String",
                "Code",
                "Text",
                "Integer",
                "Decimal",
                "Currency",
                "Percentage",
                "Date",
                "DateTime",
                "DateTimeUTC",
                "Time",
                "TimeSec",
                "Period",
                "GUID",
                "Boolean",
                "YesNo",
                "YesNoNa",
                "YesNoNaUnanswered",
                "YesNoUnanswered",
                "YesNoNaUnsure",
                "YesNoUnsure",
                "Encrypt",
                "Password",
                "PasswordSHA256",
                "PasswordSHA256Optional",
                "PasswordEncrypt",
                "PasswordEncryptOptional",
                "HTML",
                "ColorBasic",
                "Color",
                "URL",
                "XML",
                "File",
                "Picture",
                "Submit_Comment",
                "Submit_NextTime",
                "Submit_DueDate",
                "Submit_ScheduledDate",
                "Submit_Reference1",
                "Submit_Reference2",
                "Submit_Status",
                "Submit_Category",
                "Submit_Category_Color",
                "List_Bad_Good",
                "List_1_5_Star",
                "List_Low_High",
                "List_Normal_Critical",
                "List_Infrequently_Frequently",
                "List_Disagree_Agree",
                "List_Dissatisfied_Satisfied",
                "List_Unlikely_Likely",
                "List_Late_Early",
                "List_Short_Long",
                "List_Small_Large"
            });
            this.cbFieldDataType.Location = new System.Drawing.Point(14, 221);
            this.cbFieldDataType.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFieldDataType.MaxLength = 15;
            this.cbFieldDataType.Name = "cbFieldDataType";
            this.cbFieldDataType.Size = new System.Drawing.Size(213, 26);
            this.cbFieldDataType.TabIndex = 45;
            this.toolTip1.SetToolTip(this.cbFieldDataType, resources.GetString("cbFieldDataType.ToolTip"));
            this.cbFieldDataType.SelectedIndexChanged += new System.EventHandler(this.cbFieldDataType_SelectedIndexChanged);
            this.cbFieldDataType.TextChanged += new System.EventHandler(this.cbFieldDataType_TextChanged);
            // 
            // lbFieldDataType
            // 
            this.lbFieldDataType.AccessibleDescription = "DataType";
            this.lbFieldDataType.AutoSize = true;
            this.lbFieldDataType.Location = new System.Drawing.Point(14, 201);
            this.lbFieldDataType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFieldDataType.Name = "lbFieldDataType";
            this.lbFieldDataType.Size = new System.Drawing.Size(74, 17);
            this.lbFieldDataType.TabIndex = 5;
            this.lbFieldDataType.Text = "Data Type";
        }
    }
}
