using System.ComponentModel;
using System.Windows.Forms;
using galrarix.Library;

// ReSharper disable InconsistentNaming
namespace galrarix.Windows.Query
{
    public partial class FieldInfo : Form
    {
        private IContainer              components = null;
        private Button                  btOK;
        private TabControl              tabControl1;
        private TabPage                 tabPage1;
        private TabPage                 tabPage2;
        private GroupBox                grField;
        private Label                   lbFieldCodePath;
        private TextBox                 txFieldDescriptionExt;
        private Label                   lbFieldDescriptionExt;
        private TextBox                 txFieldDescription;
        private Label                   lbDescription;
        private GroupBox                grTable;
        private TextBox                 txTableCode;
        private Label                   lbTableCode;
        private TextBox                 txTableDescriptionExt;
        private Label                   lbTableDescExt;
        private TextBox                 txTableDescription;
        private Label                   lbTableDesc;
        private TextBox                 txFieldCodePath;
        private GroupBox grFieldTech;
        private TextBox txFieldSqlName;
        private Label lbFieldSqlName;
        private GroupBox grJoinTech;
        private TextBox txJoinSql;
        private Label lbJoinSql;
        private GroupBox grTableTech;
        private TextBox txTableSqlName;
        private Label lbTableSqlName;
        private GroupBox gpSecurityRoles;
        private TextBox txSecurityRoleCodePath;
        private Label label1;
        private Button btSecurityRolesEdit;
        private Button btSecurityRolesCopyToClipboard;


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
            this.btOK = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.gpSecurityRoles = new System.Windows.Forms.GroupBox();
            this.btSecurityRolesCopyToClipboard = new System.Windows.Forms.Button();
            this.btSecurityRolesEdit = new System.Windows.Forms.Button();
            this.txSecurityRoleCodePath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.grTable = new System.Windows.Forms.GroupBox();
            this.txTableCode = new System.Windows.Forms.TextBox();
            this.lbTableCode = new System.Windows.Forms.Label();
            this.txTableDescriptionExt = new System.Windows.Forms.TextBox();
            this.lbTableDescExt = new System.Windows.Forms.Label();
            this.txTableDescription = new System.Windows.Forms.TextBox();
            this.lbTableDesc = new System.Windows.Forms.Label();
            this.grField = new System.Windows.Forms.GroupBox();
            this.txFieldCodePath = new System.Windows.Forms.TextBox();
            this.lbFieldCodePath = new System.Windows.Forms.Label();
            this.txFieldDescriptionExt = new System.Windows.Forms.TextBox();
            this.lbFieldDescriptionExt = new System.Windows.Forms.Label();
            this.txFieldDescription = new System.Windows.Forms.TextBox();
            this.lbDescription = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.grJoinTech = new System.Windows.Forms.GroupBox();
            this.txJoinSql = new System.Windows.Forms.TextBox();
            this.lbJoinSql = new System.Windows.Forms.Label();
            this.grTableTech = new System.Windows.Forms.GroupBox();
            this.txTableSqlName = new System.Windows.Forms.TextBox();
            this.lbTableSqlName = new System.Windows.Forms.Label();
            this.grFieldTech = new System.Windows.Forms.GroupBox();
            this.txFieldSqlName = new System.Windows.Forms.TextBox();
            this.lbFieldSqlName = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.gpSecurityRoles.SuspendLayout();
            this.grTable.SuspendLayout();
            this.grField.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.grJoinTech.SuspendLayout();
            this.grTableTech.SuspendLayout();
            this.grFieldTech.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(583, 589);
            this.btOK.Margin = new System.Windows.Forms.Padding(4);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(111, 34);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(2, 4);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(707, 578);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.AccessibleDescription = "DetailsInformation";
            this.tabPage1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPage1.Controls.Add(this.gpSecurityRoles);
            this.tabPage1.Controls.Add(this.grTable);
            this.tabPage1.Controls.Add(this.grField);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(4);
            this.tabPage1.Size = new System.Drawing.Size(699, 549);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Details";
            // 
            // gpSecurityRoles
            // 
            this.gpSecurityRoles.AccessibleDescription = "SecurityRoles";
            this.gpSecurityRoles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpSecurityRoles.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.gpSecurityRoles.Controls.Add(this.btSecurityRolesCopyToClipboard);
            this.gpSecurityRoles.Controls.Add(this.btSecurityRolesEdit);
            this.gpSecurityRoles.Controls.Add(this.txSecurityRoleCodePath);
            this.gpSecurityRoles.Controls.Add(this.label1);
            this.gpSecurityRoles.Location = new System.Drawing.Point(13, 437);
            this.gpSecurityRoles.Margin = new System.Windows.Forms.Padding(4);
            this.gpSecurityRoles.Name = "gpSecurityRoles";
            this.gpSecurityRoles.Padding = new System.Windows.Forms.Padding(4);
            this.gpSecurityRoles.Size = new System.Drawing.Size(675, 104);
            this.gpSecurityRoles.TabIndex = 6;
            this.gpSecurityRoles.TabStop = false;
            this.gpSecurityRoles.Text = "Security Roles";
            // 
            // btSecurityRolesCopyToClipboard
            // 
            this.btSecurityRolesCopyToClipboard.AccessibleDescription = "ClipboardCopyTo";
            this.btSecurityRolesCopyToClipboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSecurityRolesCopyToClipboard.Location = new System.Drawing.Point(502, 11);
            this.btSecurityRolesCopyToClipboard.Name = "btSecurityRolesCopyToClipboard";
            this.btSecurityRolesCopyToClipboard.Size = new System.Drawing.Size(161, 27);
            this.btSecurityRolesCopyToClipboard.TabIndex = 11;
            this.btSecurityRolesCopyToClipboard.Text = "Copy to Clipboard";
            this.btSecurityRolesCopyToClipboard.UseVisualStyleBackColor = true;
            this.btSecurityRolesCopyToClipboard.Click += new System.EventHandler(this.btSecurityRolesCopyToClipboard_Click);
            // 
            // btSecurityRolesEdit
            // 
            this.btSecurityRolesEdit.AccessibleDescription = "Edit";
            this.btSecurityRolesEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSecurityRolesEdit.Location = new System.Drawing.Point(325, 11);
            this.btSecurityRolesEdit.Name = "btSecurityRolesEdit";
            this.btSecurityRolesEdit.Size = new System.Drawing.Size(162, 27);
            this.btSecurityRolesEdit.TabIndex = 10;
            this.btSecurityRolesEdit.Text = "Edit";
            this.btSecurityRolesEdit.UseVisualStyleBackColor = true;
            this.btSecurityRolesEdit.Click += new System.EventHandler(this.btSecurityRolesEdit_Click);
            // 
            // txSecurityRoleCodePath
            // 
            this.txSecurityRoleCodePath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txSecurityRoleCodePath.Location = new System.Drawing.Point(18, 43);
            this.txSecurityRoleCodePath.Margin = new System.Windows.Forms.Padding(4);
            this.txSecurityRoleCodePath.Multiline = true;
            this.txSecurityRoleCodePath.Name = "txSecurityRoleCodePath";
            this.txSecurityRoleCodePath.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txSecurityRoleCodePath.Size = new System.Drawing.Size(645, 53);
            this.txSecurityRoleCodePath.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "QueryCodePath";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 23);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 17);
            this.label1.TabIndex = 8;
            this.label1.Text = "Code Path";
            // 
            // grTable
            // 
            this.grTable.AccessibleDescription = "DataModelTable";
            this.grTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grTable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.grTable.Controls.Add(this.txTableCode);
            this.grTable.Controls.Add(this.lbTableCode);
            this.grTable.Controls.Add(this.txTableDescriptionExt);
            this.grTable.Controls.Add(this.lbTableDescExt);
            this.grTable.Controls.Add(this.txTableDescription);
            this.grTable.Controls.Add(this.lbTableDesc);
            this.grTable.Location = new System.Drawing.Point(10, 225);
            this.grTable.Margin = new System.Windows.Forms.Padding(4);
            this.grTable.Name = "grTable";
            this.grTable.Padding = new System.Windows.Forms.Padding(4);
            this.grTable.Size = new System.Drawing.Size(675, 204);
            this.grTable.TabIndex = 5;
            this.grTable.TabStop = false;
            this.grTable.Text = "Table";
            // 
            // txTableCode
            // 
            this.txTableCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTableCode.Location = new System.Drawing.Point(20, 174);
            this.txTableCode.Margin = new System.Windows.Forms.Padding(4);
            this.txTableCode.Name = "txTableCode";
            this.txTableCode.Size = new System.Drawing.Size(443, 22);
            this.txTableCode.TabIndex = 9;
            // 
            // lbTableCode
            // 
            this.lbTableCode.AccessibleDescription = "Code";
            this.lbTableCode.AutoSize = true;
            this.lbTableCode.Location = new System.Drawing.Point(16, 154);
            this.lbTableCode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbTableCode.Name = "lbTableCode";
            this.lbTableCode.Size = new System.Drawing.Size(41, 17);
            this.lbTableCode.TabIndex = 8;
            this.lbTableCode.Text = "Code";
            // 
            // txTableDescriptionExt
            // 
            this.txTableDescriptionExt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTableDescriptionExt.Location = new System.Drawing.Point(20, 89);
            this.txTableDescriptionExt.Margin = new System.Windows.Forms.Padding(4);
            this.txTableDescriptionExt.Multiline = true;
            this.txTableDescriptionExt.Name = "txTableDescriptionExt";
            this.txTableDescriptionExt.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txTableDescriptionExt.Size = new System.Drawing.Size(647, 61);
            this.txTableDescriptionExt.TabIndex = 7;
            // 
            // lbTableDescExt
            // 
            this.lbTableDescExt.AccessibleDescription = "DescriptionExtended";
            this.lbTableDescExt.AutoSize = true;
            this.lbTableDescExt.Location = new System.Drawing.Point(16, 69);
            this.lbTableDescExt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbTableDescExt.Name = "lbTableDescExt";
            this.lbTableDescExt.Size = new System.Drawing.Size(142, 17);
            this.lbTableDescExt.TabIndex = 6;
            this.lbTableDescExt.Text = "Extended Description";
            // 
            // txTableDescription
            // 
            this.txTableDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTableDescription.Location = new System.Drawing.Point(19, 42);
            this.txTableDescription.Margin = new System.Windows.Forms.Padding(4);
            this.txTableDescription.Name = "txTableDescription";
            this.txTableDescription.Size = new System.Drawing.Size(647, 22);
            this.txTableDescription.TabIndex = 5;
            // 
            // lbTableDesc
            // 
            this.lbTableDesc.AccessibleDescription = "Description";
            this.lbTableDesc.AutoSize = true;
            this.lbTableDesc.Location = new System.Drawing.Point(15, 22);
            this.lbTableDesc.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbTableDesc.Name = "lbTableDesc";
            this.lbTableDesc.Size = new System.Drawing.Size(79, 17);
            this.lbTableDesc.TabIndex = 4;
            this.lbTableDesc.Text = "Description";
            // 
            // grField
            // 
            this.grField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grField.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.grField.Controls.Add(this.txFieldCodePath);
            this.grField.Controls.Add(this.lbFieldCodePath);
            this.grField.Controls.Add(this.txFieldDescriptionExt);
            this.grField.Controls.Add(this.lbFieldDescriptionExt);
            this.grField.Controls.Add(this.txFieldDescription);
            this.grField.Controls.Add(this.lbDescription);
            this.grField.Location = new System.Drawing.Point(10, 8);
            this.grField.Margin = new System.Windows.Forms.Padding(4);
            this.grField.Name = "grField";
            this.grField.Padding = new System.Windows.Forms.Padding(4);
            this.grField.Size = new System.Drawing.Size(675, 209);
            this.grField.TabIndex = 4;
            this.grField.TabStop = false;
            this.grField.Text = "Field";
            // 
            // txFieldCodePath
            // 
            this.txFieldCodePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFieldCodePath.Location = new System.Drawing.Point(20, 175);
            this.txFieldCodePath.Margin = new System.Windows.Forms.Padding(4);
            this.txFieldCodePath.Name = "txFieldCodePath";
            this.txFieldCodePath.Size = new System.Drawing.Size(443, 22);
            this.txFieldCodePath.TabIndex = 9;
            // 
            // lbFieldCodePath
            // 
            this.lbFieldCodePath.AccessibleDescription = "QueryCodePath";
            this.lbFieldCodePath.AutoSize = true;
            this.lbFieldCodePath.Location = new System.Drawing.Point(16, 155);
            this.lbFieldCodePath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFieldCodePath.Name = "lbFieldCodePath";
            this.lbFieldCodePath.Size = new System.Drawing.Size(74, 17);
            this.lbFieldCodePath.TabIndex = 8;
            this.lbFieldCodePath.Text = "Code Path";
            // 
            // txFieldDescriptionExt
            // 
            this.txFieldDescriptionExt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFieldDescriptionExt.Location = new System.Drawing.Point(20, 89);
            this.txFieldDescriptionExt.Margin = new System.Windows.Forms.Padding(4);
            this.txFieldDescriptionExt.Multiline = true;
            this.txFieldDescriptionExt.Name = "txFieldDescriptionExt";
            this.txFieldDescriptionExt.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txFieldDescriptionExt.Size = new System.Drawing.Size(647, 60);
            this.txFieldDescriptionExt.TabIndex = 7;
            // 
            // lbFieldDescriptionExt
            // 
            this.lbFieldDescriptionExt.AccessibleDescription = "DescriptionExtended";
            this.lbFieldDescriptionExt.AutoSize = true;
            this.lbFieldDescriptionExt.Location = new System.Drawing.Point(16, 69);
            this.lbFieldDescriptionExt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFieldDescriptionExt.Name = "lbFieldDescriptionExt";
            this.lbFieldDescriptionExt.Size = new System.Drawing.Size(142, 17);
            this.lbFieldDescriptionExt.TabIndex = 6;
            this.lbFieldDescriptionExt.Text = "Extended Description";
            // 
            // txFieldDescription
            // 
            this.txFieldDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFieldDescription.Location = new System.Drawing.Point(19, 42);
            this.txFieldDescription.Margin = new System.Windows.Forms.Padding(4);
            this.txFieldDescription.Name = "txFieldDescription";
            this.txFieldDescription.Size = new System.Drawing.Size(647, 22);
            this.txFieldDescription.TabIndex = 5;
            // 
            // lbDescription
            // 
            this.lbDescription.AccessibleDescription = "Description";
            this.lbDescription.AutoSize = true;
            this.lbDescription.Location = new System.Drawing.Point(15, 22);
            this.lbDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(79, 17);
            this.lbDescription.TabIndex = 4;
            this.lbDescription.Text = "Description";
            // 
            // tabPage2
            // 
            this.tabPage2.AccessibleDescription = "TechnicalInfo";
            this.tabPage2.Controls.Add(this.grJoinTech);
            this.tabPage2.Controls.Add(this.grTableTech);
            this.tabPage2.Controls.Add(this.grFieldTech);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(4);
            this.tabPage2.Size = new System.Drawing.Size(699, 549);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Technical";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // grJoinTech
            // 
            this.grJoinTech.AccessibleDescription = "DataModelJoin";
            this.grJoinTech.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grJoinTech.Controls.Add(this.txJoinSql);
            this.grJoinTech.Controls.Add(this.lbJoinSql);
            this.grJoinTech.Location = new System.Drawing.Point(8, 349);
            this.grJoinTech.Margin = new System.Windows.Forms.Padding(4);
            this.grJoinTech.Name = "grJoinTech";
            this.grJoinTech.Padding = new System.Windows.Forms.Padding(4);
            this.grJoinTech.Size = new System.Drawing.Size(629, 179);
            this.grJoinTech.TabIndex = 2;
            this.grJoinTech.TabStop = false;
            this.grJoinTech.Text = "Join";
            // 
            // txJoinSql
            // 
            this.txJoinSql.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txJoinSql.Location = new System.Drawing.Point(19, 41);
            this.txJoinSql.Margin = new System.Windows.Forms.Padding(4);
            this.txJoinSql.Multiline = true;
            this.txJoinSql.Name = "txJoinSql";
            this.txJoinSql.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txJoinSql.Size = new System.Drawing.Size(592, 114);
            this.txJoinSql.TabIndex = 9;
            // 
            // lbJoinSql
            // 
            this.lbJoinSql.AutoSize = true;
            this.lbJoinSql.Location = new System.Drawing.Point(15, 21);
            this.lbJoinSql.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbJoinSql.Name = "lbJoinSql";
            this.lbJoinSql.Size = new System.Drawing.Size(36, 17);
            this.lbJoinSql.TabIndex = 8;
            this.lbJoinSql.Text = "SQL";
            // 
            // grTableTech
            // 
            this.grTableTech.AccessibleDescription = "DataModelTable";
            this.grTableTech.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grTableTech.Controls.Add(this.txTableSqlName);
            this.grTableTech.Controls.Add(this.lbTableSqlName);
            this.grTableTech.Location = new System.Drawing.Point(8, 180);
            this.grTableTech.Margin = new System.Windows.Forms.Padding(4);
            this.grTableTech.Name = "grTableTech";
            this.grTableTech.Padding = new System.Windows.Forms.Padding(4);
            this.grTableTech.Size = new System.Drawing.Size(629, 158);
            this.grTableTech.TabIndex = 1;
            this.grTableTech.TabStop = false;
            this.grTableTech.Text = "Table";
            // 
            // txTableSqlName
            // 
            this.txTableSqlName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTableSqlName.Location = new System.Drawing.Point(19, 41);
            this.txTableSqlName.Margin = new System.Windows.Forms.Padding(4);
            this.txTableSqlName.Multiline = true;
            this.txTableSqlName.Name = "txTableSqlName";
            this.txTableSqlName.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txTableSqlName.Size = new System.Drawing.Size(592, 92);
            this.txTableSqlName.TabIndex = 9;
            // 
            // lbTableSqlName
            // 
            this.lbTableSqlName.AutoSize = true;
            this.lbTableSqlName.Location = new System.Drawing.Point(15, 21);
            this.lbTableSqlName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbTableSqlName.Name = "lbTableSqlName";
            this.lbTableSqlName.Size = new System.Drawing.Size(36, 17);
            this.lbTableSqlName.TabIndex = 8;
            this.lbTableSqlName.Text = "SQL";
            // 
            // grFieldTech
            // 
            this.grFieldTech.AccessibleDescription = "DataModelField";
            this.grFieldTech.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grFieldTech.Controls.Add(this.txFieldSqlName);
            this.grFieldTech.Controls.Add(this.lbFieldSqlName);
            this.grFieldTech.Location = new System.Drawing.Point(8, 20);
            this.grFieldTech.Margin = new System.Windows.Forms.Padding(4);
            this.grFieldTech.Name = "grFieldTech";
            this.grFieldTech.Padding = new System.Windows.Forms.Padding(4);
            this.grFieldTech.Size = new System.Drawing.Size(629, 152);
            this.grFieldTech.TabIndex = 0;
            this.grFieldTech.TabStop = false;
            this.grFieldTech.Text = "Field";
            // 
            // txFieldSqlName
            // 
            this.txFieldSqlName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFieldSqlName.Location = new System.Drawing.Point(19, 41);
            this.txFieldSqlName.Margin = new System.Windows.Forms.Padding(4);
            this.txFieldSqlName.Multiline = true;
            this.txFieldSqlName.Name = "txFieldSqlName";
            this.txFieldSqlName.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txFieldSqlName.Size = new System.Drawing.Size(592, 94);
            this.txFieldSqlName.TabIndex = 9;
            // 
            // lbFieldSqlName
            // 
            this.lbFieldSqlName.AutoSize = true;
            this.lbFieldSqlName.Location = new System.Drawing.Point(15, 21);
            this.lbFieldSqlName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFieldSqlName.Name = "lbFieldSqlName";
            this.lbFieldSqlName.Size = new System.Drawing.Size(36, 17);
            this.lbFieldSqlName.TabIndex = 8;
            this.lbFieldSqlName.Text = "SQL";
            // 
            // FieldInfo
            // 
            this.AccessibleDescription = "Information";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(709, 625);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btOK);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FieldInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Information";
            this.Load += new System.EventHandler(this.QueryFieldInfo_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.gpSecurityRoles.ResumeLayout(false);
            this.gpSecurityRoles.PerformLayout();
            this.grTable.ResumeLayout(false);
            this.grTable.PerformLayout();
            this.grField.ResumeLayout(false);
            this.grField.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.grJoinTech.ResumeLayout(false);
            this.grJoinTech.PerformLayout();
            this.grTableTech.ResumeLayout(false);
            this.grTableTech.PerformLayout();
            this.grFieldTech.ResumeLayout(false);
            this.grFieldTech.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
