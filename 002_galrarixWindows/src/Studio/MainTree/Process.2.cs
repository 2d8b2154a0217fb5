#nullable disable
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio.MainTree
{
    /// <summary>
    /// Core of the Studio main-tree process: the hosting StudioMain, the category shown and the saved
    /// expand state of the process tree. The product is the studio's own (_mainWin._productItem).
    /// </summary>
    public partial class Process
    {
        public StudioMain _mainWin;
        public Category _category = Category.None;
        private string _processExpandState = "";

        public Process(StudioMain mainWin)
        {
            _mainWin = mainWin;
        }

        public galrarix.Schema.Product.Item _productItem
        {
            get { return _mainWin._productItem; }
            set { _mainWin._productItem = value; }
        }

        /// <summary>Redraws the tree of the category shown, selecting the node of hID when that category shows it.</summary>
        public void DisplayGeneric(string hID)
        {
            DisplayGeneric();
            TreeNode[] found = _mainWin.tvMainTree.Nodes.Find(hID, true);
            if (found.Length > 0) { _mainWin.tvMainTree.SelectedNode = found[0]; found[0].EnsureVisible(); }
        }

        /// <summary>Redraws the tree of the category shown.</summary>
        public void DisplayGeneric()
        {
            switch (_category)
            {
                case Category.Table: TableDisplayNodes(); break;
                case Category.Process: ProcessDisplayNodes(); break;
                default: ProductDisplayNodes(); break;
            }
        }

        /// <summary>
        /// The product root with one node per category; opening a category node shows that category's tree.
        /// </summary>
        public void ProductDisplayNodes()
        {
            try
            {
                _category = Category.Product;
                _mainWin.tvMainTree.Nodes.Clear();
                _mainWin.tvMainTree.ImageList = _mainWin.imageListMain;
                if (_mainWin._productItem == null) { return; }

                TreeNode nodeRoot = _mainWin.tvMainTree.Nodes.Add(_mainWin._productItem.code);
                nodeRoot.Name = "_product";
                nodeRoot.Tag = _mainWin._productItem;
                galrarix.Windows.Library.TreeView.NodeIconSet(nodeRoot, "Product");
                foreach (Category category in new Category[] { Category.Table, Category.Process })
                {
                    TreeNode node = nodeRoot.Nodes.Add(category.ToString());
                    node.Name = "_" + category.ToString();
                    node.Tag = category;
                    galrarix.Windows.Library.TreeView.NodeIconSet(node, "FolderOpen");
                }
                nodeRoot.Expand();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>The product's tables, selecting the table of hID.</summary>
        public void TableDisplayNodes(Guid hID)
        {
            TableDisplayNodes(hID.ToString());
        }

        public void TableDisplayNodes(string hID)
        {
            TableDisplayNodes();
            TreeNode[] found = _mainWin.tvMainTree.Nodes.Find(hID, true);
            if (found.Length > 0) { _mainWin.tvMainTree.SelectedNode = found[0]; found[0].EnsureVisible(); }
        }

        /// <summary>The product's tables, each node carrying its table.</summary>
        public void TableDisplayNodes()
        {
            try
            {
                _category = Category.Table;
                _mainWin.tvMainTree.Nodes.Clear();
                _mainWin.tvMainTree.ImageList = _mainWin.imageListMain;
                if (_mainWin._productItem == null) { return; }

                TreeNode nodeRoot = _mainWin.tvMainTree.Nodes.Add("Tables");
                nodeRoot.Name = "_tables";
                nodeRoot.Tag = Category.Product;
                galrarix.Windows.Library.TreeView.NodeIconSet(nodeRoot, "FolderOpen");
                foreach (galrarix.Schema.Table.Item item in _mainWin._productItem.table.items)
                {
                    TreeNode node = nodeRoot.Nodes.Add(item.code);
                    node.Name = item.ID.ToString();
                    node.Tag = item;
                    galrarix.Windows.Library.TreeView.NodeIconSet(node, "Table");
                }
                nodeRoot.Expand();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the selected node: a category node shows that category, any other node shows its object in
        /// the property panel.
        /// </summary>
        public void MainTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeNode node = _mainWin.tvMainTree.SelectedNode;
            if (node == null || node.Tag == null) { return; }
            if (node.Tag is Category)
            {
                _category = (Category)node.Tag;
                DisplayGeneric();
                return;
            }
            object item = node.Tag;
            _mainWin.propertySettings.Show(UserControls.PropertyGrid.Category.Auto, ref item, node);
        }
    }
}
