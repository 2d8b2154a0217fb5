/*
 * Shows a tree of solutions. For each local product, it asks the gateway's schema for that
 * product's solution hierarchy for the user session. It then adds a product node and the
 * hierarchy's visible nodes below it, recursively. Every node's Tag may hold a Process. Opening a
 * node, by the Open button or a double-click, reads the selected node's Process and passes its
 * serviceCode and productCode to the options' xlDelegate. Products whose hierarchy is not returned
 * get no node at all.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// The solutions of the local products as a tree (the gateway's solution hierarchy of each product).
    /// Opening a node hands its service and product to the host's xlDelegate.
    /// </summary>
    public class Solutions : System.Windows.Forms.Form
    {
        #region Fields

        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        /// <summary>
        /// Never null after construction, because the constructor replaces a null argument with a
        /// default SolutionOptions.
        /// </summary>
        private SolutionOptions _options;

        private TreeView tvSolutions;
        private ImageList imageListMain;
        private Panel pnBottom;
        private Button btOpen;
        private Button btClose;

        #endregion Fields

        #region Constructors

        public Solutions(galrarix.Gateway.Main gateway, Guid userSessionID) : this(gateway, userSessionID, new SolutionOptions()) { }

        public Solutions(galrarix.Gateway.Main gateway, Guid userSessionID, SolutionOptions options)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            // The substitution means btOpen_Click only has to check xlDelegate, never _options
            // itself.
            _options = options ?? new SolutionOptions();
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.tvSolutions = new TreeView();
            this.imageListMain = new ImageList();
            this.pnBottom = new Panel();
            this.btOpen = new Button();
            this.btClose = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(360, 40);
            this.SuspendLayout();

            this.tvSolutions.Dock = DockStyle.Fill;
            this.tvSolutions.HideSelection = false;
            this.tvSolutions.ImageList = this.imageListMain;
            this.tvSolutions.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.tvSolutions_NodeMouseDoubleClick);
            this.btOpen.Text = "Open";
            this.btOpen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOpen.Location = new Point(196, 8);
            this.btOpen.Click += new EventHandler(this.btOpen_Click);
            this.btClose.Text = "Close";
            this.btClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btClose.Location = new Point(277, 8);
            this.btClose.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btOpen);
            this.pnBottom.Controls.Add(this.btClose);

            this.CancelButton = this.btClose;
            this.ClientSize = new Size(360, 420);
            this.Controls.Add(this.tvSolutions);
            this.Controls.Add(this.pnBottom);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Solutions";
            this.Load += new EventHandler(this.Solutions_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void Solutions_Load(object sender, EventArgs e)
        {
            try
            {
                // Fills the image list before nodes are added, since nodes refer to its images by
                // iconKey.
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                // Clearing first keeps a repeated Load from duplicating product nodes.
                tvSolutions.Nodes.Clear();
                foreach (galrarix.Schema.Product.Item product in _gateway.coreLocal.product.items)
                {
                    galrarix.Types.Solution.Hierarchy hierarchy;
                    // A false return skips the product entirely, so it gets no node.
                    if (!_gateway.schema.solution.GetHierarchy(_userSessionID, "", product.codeUnique, "", out hierarchy, false)) continue;
                    TreeNode productNode = tvSolutions.Nodes.Add(product.codeUnique, product.description.getText());
                    // The product node's Process carries only productCode, so opening a product
                    // node passes serviceCode unset.
                    productNode.Tag = new galrarix.Types.Solution.Process() { productCode = product.codeUnique };
                    foreach (galrarix.Types.Solution.HierarchyNode node in hierarchy.nodes) NodeAdd(productNode.Nodes, node);
                }
                tvSolutions.ExpandAll();
            }
            catch (Exception ex)
            {
                // A failure part way leaves the nodes added so far in the tree, not expanded.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void NodeAdd(TreeNodeCollection nodes, galrarix.Types.Solution.HierarchyNode item)
        {
            // Returning here also drops the hidden item's whole subtree, since the recursion below
            // never runs for it.
            if (item.visible == false) return;
            // The code serves as the node key and as the fallback text, e.g. a null description
            // shows the code. iconKey is used for both the normal and the selected image.
            TreeNode node = nodes.Add(item.code, item.description ?? item.code, item.iconKey, item.iconKey);
            // item.process may be null, and then opening this node does nothing.
            node.Tag = item.process;
            foreach (galrarix.Types.Solution.HierarchyNode child in item.nodes) NodeAdd(node.Nodes, child);
        }

        private void tvSolutions_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            btOpen_Click(sender, e);
        }

        private void btOpen_Click(object sender, EventArgs e)
        {
            // The as cast gives null for a Tag that is not a Process, such as a null Tag.
            galrarix.Types.Solution.Process process = tvSolutions.SelectedNode == null ? null : tvSolutions.SelectedNode.Tag as galrarix.Types.Solution.Process;
            // With no selection, no Process or no delegate, nothing happens and the form stays
            // open.
            if (process == null || _options.xlDelegate == null) return;
            _options.xlDelegate(process.serviceCode, process.productCode);
        }

        #endregion Methods
    }
}
