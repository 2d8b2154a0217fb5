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

        /// <summary>Redraws the tree of the category shown, selecting the node of hID (a node or object ID).</summary>
        public void DisplayGeneric(string hID)
        {
            DisplayGeneric();
            _NodeSelect(hID);
        }

        /// <summary>Redraws the tree of the category shown.</summary>
        public void DisplayGeneric()
        {
            switch (_category)
            {
                case Category.Table: TableDisplayNodes(); break;
                case Category.Process: ProcessDisplayNodes(); break;
                case Category.IncludeFiles: IncludeFilesDisplayNodes(); break;
                case Category.Solution: SolutionDisplayNodes(Guid.Empty); break;
                default: ProductDisplayNodes(); break;
            }
        }

        /// <summary>
        /// The product root with its connection templates (and their properties), its global and user settings,
        /// and one node per category; opening a category node shows that category's tree.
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

                TreeNode group = _GroupNodeAdd(nodeRoot, "_connectionTemplates", "Connections", _mainWin._productItem.connectionTemplate);
                foreach (galrarix.Connection.Template.Item template in _mainWin._productItem.connectionTemplate.items)
                {
                    TreeNode node = group.Nodes.Add("");
                    template.TreeNodeSet(node, false);
                    node.Name = template.ID.ToString();
                    node.Tag = template;
                    foreach (galrarix.Schema.Property.Item property in template.property.items) _PropertyNodeAdd(node, property);
                }
                group = _GroupNodeAdd(nodeRoot, "_settingsGlobal", "Global Settings", _mainWin._productItem.properties.global);
                foreach (galrarix.Schema.Property.Item property in _mainWin._productItem.properties.global.items) _PropertyNodeAdd(group, property);
                group = _GroupNodeAdd(nodeRoot, "_settingsUser", "User Settings", _mainWin._productItem.properties.user);
                foreach (galrarix.Schema.Property.Item property in _mainWin._productItem.properties.user.items) _PropertyNodeAdd(group, property);

                foreach (Category category in new Category[] { Category.Table, Category.Process, Category.Solution, Category.IncludeFiles })
                {
                    _GroupNodeAdd(nodeRoot, "_" + category.ToString(), category.ToString(), category);
                }
                nodeRoot.Expand();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private TreeNode _GroupNodeAdd(TreeNode parent, string name, string text, object tag)
        {
            TreeNode node = parent.Nodes.Add(text);
            node.Name = name;
            node.Tag = tag;
            galrarix.Windows.Library.TreeView.NodeIconSet(node, "FolderOpen");
            return node;
        }

        private void _PropertyNodeAdd(TreeNode parent, galrarix.Schema.Property.Item property)
        {
            TreeNode node = parent.Nodes.Add("");
            property.TreeNodeSet(node);
            node.Name = property.ID.ToString();
        }

        /// <summary>The product's table folders and tables, selecting the node of hID (a hierarchy node or table ID).</summary>
        public void TableDisplayNodes(Guid hID)
        {
            TableDisplayNodes(hID.ToString());
        }

        public void TableDisplayNodes(string hID)
        {
            TableDisplayNodes();
            _NodeSelect(hID);
        }

        /// <summary>The product's table hierarchy: folders and tables, each node named after its hierarchy node and carrying its folder or table.</summary>
        public void TableDisplayNodes()
        {
            try
            {
                _category = Category.Table;
                _mainWin.tvMainTree.BeginUpdate();
                _mainWin.tvMainTree.Nodes.Clear();
                _mainWin.tvMainTree.ImageList = _mainWin.imageListMain;
                if (_mainWin._productItem == null) { return; }

                // Opening the root goes back to the product view.
                TreeNode nodeRoot = _mainWin.tvMainTree.Nodes.Add("Tables");
                nodeRoot.Name = "_tables";
                nodeRoot.Tag = Category.Product;
                galrarix.Windows.Library.TreeView.NodeIconSet(nodeRoot, "FolderOpen");
                foreach (galrarix.Schema.Hierarchy.Node hn in _mainWin._productItem.table.hierarchy.nodes) _HierarchyNodeAdd(nodeRoot.Nodes, hn);
                nodeRoot.Expand();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _mainWin.tvMainTree.EndUpdate();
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
