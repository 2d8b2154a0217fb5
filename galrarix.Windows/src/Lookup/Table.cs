using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Table picker. Through the gateway it shows the product's folder and table hierarchy of a query
    /// (tableTypeItem is the table chosen); over a data model (Schema.Product.Item) it lists the product's
    /// tables (tableItem, or tableItemList when several may be ticked). With _allowMultipleSelect the tables
    /// are ticked and _allowMultipleSelectList holds their codes as a comma list (preset ticks them). In
    /// _adminSettingsMode OK opens the writeback settings of the table chosen.
    /// </summary>
    public class Table : System.Windows.Forms.Form
    {
        #region Fields

        public galrarix.Types.Table.Item tableTypeItem = new galrarix.Types.Table.Item();
        public galrarix.Schema.Table.Item tableItem;
        public List<galrarix.Schema.Table.Item> tableItemList = new List<galrarix.Schema.Table.Item>();
        public bool _allowMultipleSelect;
        public string _allowMultipleSelectList = "";
        public bool _adminSettingsMode;

        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        private Localization _localization;
        private galrarix.Query.Command.Item _queryItem;
        private galrarix.Schema.Product.Item _productItem;

        private TreeView tvTables;
        private ImageList imageListMain;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public Table(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem)
            : this(gateway, userSessionID, null, queryItem)
        {
        }

        public Table(galrarix.Gateway.Main gateway, Guid userSessionID, Localization localization, galrarix.Query.Command.Item queryItem)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _localization = localization;
            _queryItem = queryItem;
            if (queryItem != null) tableTypeItem.code = queryItem.tableCode;
        }

        public Table(galrarix.Gateway.Main gateway, Guid userSessionID, Localization localization, string serviceCode, string productCode, string tableCode)
            : this(gateway, userSessionID, localization, new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, serviceCode, productCode, tableCode))
        {
        }

        /// <summary>
        /// Over a data model: tableItem is the current table; multiSelect ticks tables into tableItemList.
        /// </summary>
        public Table(galrarix.Schema.Product.Item productItem, galrarix.Schema.Table.Item tableItem, bool multiSelect)
        {
            InitializeComponent();
            _productItem = productItem;
            this.tableItem = tableItem;
            _allowMultipleSelect = multiSelect;
        }

        #endregion Constructors

        #region Methods

        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        private void InitializeComponent()
        {
            this.tvTables = new TreeView();
            this.imageListMain = new ImageList();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(420, 40);
            this.SuspendLayout();

            this.tvTables.Dock = DockStyle.Fill;
            this.tvTables.HideSelection = false;
            this.tvTables.ImageList = this.imageListMain;
            this.tvTables.Name = "tvTables";
            this.tvTables.DoubleClick += new EventHandler(this.tvTables_DoubleClick);

            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(256, 8);
            this.btOK.Name = "btOK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(336, 8);
            this.btCancel.Name = "btCancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(420, 500);
            this.Controls.Add(this.tvTables);
            this.Controls.Add(this.pnBottom);
            this.Name = "Table";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Table";
            this.Load += new EventHandler(this.Table_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void Table_Load(object sender, EventArgs e)
        {
            try
            {
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                this.Icon = galrarix.Library.Icons.GetIcon("Table");
                if (_localization == null && _gateway != null) _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                if (this.Text == "Select Table") this.Text = LanguageTextGet("TableSelect");
                btOK.Text = LanguageTextGet("OK");
                btCancel.Text = LanguageTextGet("Cancel");
                tvTables.CheckBoxes = _allowMultipleSelect;
                string ticked = "," + _allowMultipleSelectList.Replace(" ", "") + ",";

                tvTables.BeginUpdate();
                if (_productItem != null)
                {
                    foreach (galrarix.Schema.Table.Item item in _productItem.table.items)
                    {
                        TreeNode node = tvTables.Nodes.Add(item.code, item.code + " - " + item.description.getText(), item.GetIconKey(), item.GetIconKey());
                        node.Tag = item;
                        if (tableItem != null && item.ID.Equals(tableItem.ID)) tvTables.SelectedNode = node;
                    }
                }
                else
                {
                    galrarix.Types.Table.Hierarchy hierarchy;
                    if (!_gateway.schema.table.GetHierarchy(_userSessionID, _queryItem, out hierarchy, false))
                    {
                        MessageBox.Show(LanguageTextGet("TableListNotFound"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    NodesAdd(tvTables.Nodes, hierarchy.nodes, ticked);
                }
                tvTables.EndUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void NodesAdd(TreeNodeCollection nodes, List<galrarix.Types.Table.HierarchyNode> hierarchyNodes, string ticked)
        {
            foreach (galrarix.Types.Table.HierarchyNode item in hierarchyNodes)
            {
                if (!item.visible || item.accessDenied) continue;
                string iconKey = item.iconKey.Length > 0 ? item.iconKey : (item.category == galrarix.Types.Table.HierarchyCategory.Folder ? "FolderClosed" : "Table");
                TreeNode node = nodes.Add(item.code, item.description, iconKey, iconKey);
                node.Tag = item;
                if (item.category == galrarix.Types.Table.HierarchyCategory.Table)
                {
                    node.Checked = ticked.Contains("," + item.code + ",");
                    if (item.code.Equals(tableTypeItem.code)) tvTables.SelectedNode = node;
                }
                NodesAdd(node.Nodes, item.nodes, ticked);
                if (node.Checked) node.EnsureVisible();
            }
        }

        private void TickedGet(TreeNodeCollection nodes, List<string> codes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Checked)
                {
                    if (node.Tag is galrarix.Schema.Table.Item) tableItemList.Add((galrarix.Schema.Table.Item)node.Tag);
                    galrarix.Types.Table.HierarchyNode item = node.Tag as galrarix.Types.Table.HierarchyNode;
                    if (item != null && item.category == galrarix.Types.Table.HierarchyCategory.Table) codes.Add(item.code);
                }
                TickedGet(node.Nodes, codes);
            }
        }

        private void tvTables_DoubleClick(object sender, EventArgs e)
        {
            if (!_allowMultipleSelect) btOK_Click(sender, e);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (_allowMultipleSelect)
                {
                    List<string> codes = new List<string>();
                    tableItemList.Clear();
                    TickedGet(tvTables.Nodes, codes);
                    _allowMultipleSelectList = string.Join(",", codes.ToArray());
                }
                else
                {
                    TreeNode node = tvTables.SelectedNode;
                    if (node == null) return;
                    if (node.Tag is galrarix.Schema.Table.Item)
                    {
                        tableItem = (galrarix.Schema.Table.Item)node.Tag;
                        tableItemList = new List<galrarix.Schema.Table.Item> { tableItem };
                    }
                    else
                    {
                        galrarix.Types.Table.HierarchyNode item = node.Tag as galrarix.Types.Table.HierarchyNode;
                        if (item == null || item.category != galrarix.Types.Table.HierarchyCategory.Table) return;
                        // The table's own item, with its behaviour (writeback allowed) that callers read.
                        galrarix.Query.Command.Item tableQuery = _queryItem.Clone();
                        tableQuery.tableCode = item.code;
                        if (!_gateway.schema.table.GetItem(_userSessionID, tableQuery, out tableTypeItem)) return;
                        if (_adminSettingsMode && !AdminSettingsEdit()) return;
                    }
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The writeback settings of the chosen table (title, commit message, security) in their own window.
        /// </summary>
        private bool AdminSettingsEdit()
        {
            galrarix.Types.Writeback.Settings settings;
            if (!_gateway.writeback.SettingsFind(_userSessionID, _queryItem.serviceCode, _queryItem.productCode, tableTypeItem.code, out settings) || settings == null)
            {
                settings = new galrarix.Types.Writeback.Settings();
                settings.serviceCode = _queryItem.serviceCode;
                settings.productCode = _queryItem.productCode;
                settings.tableCode = tableTypeItem.code;
            }
            using (galrarix.Windows.Writeback.TableSettings window = new galrarix.Windows.Writeback.TableSettings(_gateway, _queryItem.serviceCode, _userSessionID, tableTypeItem, settings, _localization))
            {
                return window.ShowDialog(this) == DialogResult.OK;
            }
        }

        #endregion Methods
    }
}
