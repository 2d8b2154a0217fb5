/*
 * Builds the Studio window in code and, on Load, shows the product it was given or opens the one
 * named in _openFile. Each menu item forwards to one of two helpers: Menu.Process for product jobs
 * and MainTree.Process for the tree views. Both helpers are built with the form itself and work
 * through its public fields. The menu lambdas read _studioMenu and _studioMainTree only when
 * clicked, so the helpers may be created after InitializeComponent has wired the menus. Closing
 * the form, by Exit or by any other route, goes through ProductClose, which can cancel the close.
 */
#nullable disable
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// The Studio window: the product tree (MainTree.Process) on the left with its find results, the content tabs
    /// and the property panel on the right, and the product menu (Menu.Process). It holds the product being edited,
    /// its primary connection and the copied table or field.
    /// </summary>
    public class StudioMain : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Kept for the life of the window; the product opened on Load is also added to its product
        /// collection.
        /// </summary>
        public galrarix.Core _core;
        /// <summary>
        /// Null while no product is open; Load, FormClosing and the window title all check it.
        /// </summary>
        public galrarix.Schema.Product.Item _productItem;
        public galrarix.Connection.ItemDetails _connDetails;
        /// <summary>
        /// Only one copied field and one copied table are held at a time. The search list's apply
        /// commands read these through the main window.
        /// </summary>
        public galrarix.Schema.Field.Item _fieldCopy;
        public galrarix.Schema.Table.Item _tableCopy;
        /// <summary>
        /// Empty means there is no file to open. Load reads it only when no product was passed in,
        /// so it must be set before the window is shown.
        /// </summary>
        public string _openFile = "";
        public MainTree.Process _studioMainTree;
        public Menu.Process _studioMenu;
        public StudioLibrary _studioLibrary;

        public System.Windows.Forms.TreeView tvMainTree;
        public System.Windows.Forms.TreeView tvFind;
        public TabControl tbContentList;
        public UserControls.PropertyGrid propertySettings;
        public OpenFileDialog openFileDialog;
        public SaveFileDialog saveFileDialog;
        public FolderBrowserDialog folderBrowserDialog;
        public System.Windows.Forms.ImageList imageListMain;
        private MenuStrip msMain;
        private ToolStripMenuItem tsFile;
        private SplitContainer splitMain;
        private SplitContainer splitTree;
        private SplitContainer splitContent;

        #endregion Fields

        #region Constructors

        public StudioMain(galrarix.Core core, galrarix.Schema.Product.Item productItem, galrarix.Connection.ItemDetails connDetails)
        {
            // The controls must exist before the helpers below, which are given this form and use
            // its public controls.
            InitializeComponent();
            _core = core;
            _productItem = productItem;
            _connDetails = connDetails;
            // The helpers are built last; the only calls they get come from events, which cannot
            // fire during the constructor.
            _studioMainTree = new MainTree.Process(this);
            _studioMenu = new Menu.Process(this);
            _studioLibrary = new StudioLibrary(this);
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.tvMainTree = new System.Windows.Forms.TreeView();
            this.tvFind = new System.Windows.Forms.TreeView();
            this.tbContentList = new TabControl();
            this.propertySettings = new UserControls.PropertyGrid();
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.imageListMain = new System.Windows.Forms.ImageList();
            this.msMain = new MenuStrip();
            this.tsFile = new ToolStripMenuItem();
            this.splitMain = new SplitContainer();
            this.splitTree = new SplitContainer();
            this.splitContent = new SplitContainer();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.SuspendLayout();

            this.tsFile.Text = "File";
            this.tsFile.DropDownItems.Add("Open", null, new EventHandler(this.tsOpen_Click));
            this.tsFile.DropDownItems.Add("Close", null, new EventHandler(this.tsClose_Click));
            this.tsFile.DropDownItems.Add("New", null, (s, e) => { if (_studioMenu.ProductNew()) _studioMainTree.ProductDisplayNodes(); });
            this.tsFile.DropDownItems.Add("Save", null, (s, e) => _studioMenu.ProductSave());
            this.tsFile.DropDownItems.Add("Save As", null, (s, e) => _studioMenu.ProductSaveAs(false));
            this.tsFile.DropDownItems.Add("Save a Copy", null, (s, e) => _studioMenu.ProductSaveAs(true));
            this.tsFile.DropDownItems.Add("Connection", null, (s, e) => _studioMenu.ProductConnection());
            this.tsFile.DropDownItems.Add("Exit", null, new EventHandler(this.tsExit_Click));
            this.msMain.Items.Add(this.tsFile);
            // The product's views, and the product menu's jobs (Menu.Process).
            ToolStripMenuItem tsView = new ToolStripMenuItem("View");
            tsView.DropDownItems.Add("Product", null, (s, e) => _studioMainTree.ProductDisplayNodes());
            tsView.DropDownItems.Add("Tables", null, (s, e) => _studioMainTree.TableDisplayNodes());
            tsView.DropDownItems.Add("Processes", null, (s, e) => _studioMainTree.ProcessDisplayNodes());
            tsView.DropDownItems.Add("Solution", null, (s, e) => _studioMainTree.SolutionDisplayNodes(Guid.Empty));
            tsView.DropDownItems.Add("Include Files", null, (s, e) => _studioMainTree.IncludeFilesDisplayNodes());
            this.msMain.Items.Add(tsView);
            ToolStripMenuItem tsProduct = new ToolStripMenuItem("Product");
            tsProduct.DropDownItems.Add("Search", null, (s, e) => _studioMenu.ProductSearch());
            tsProduct.DropDownItems.Add("Import Tables", null, (s, e) => _studioMenu.TableImport());
            tsProduct.DropDownItems.Add("Create Virtual Table", null, (s, e) => _studioMenu.TableCreateVirtual());
            tsProduct.DropDownItems.Add("Detect Joins", null, (s, e) => _studioMenu.TableJoinDetect());
            tsProduct.DropDownItems.Add("Import Joins", null, (s, e) => _studioMenu.ImportJoins());
            tsProduct.DropDownItems.Add("Import Table Dictionary", null, (s, e) => _studioMenu.ImportTableDictionary());
            tsProduct.DropDownItems.Add("Import Field Dictionary", null, (s, e) => _studioMenu.ImportFieldDictionary(false));
            tsProduct.DropDownItems.Add("Import Field Comments", null, (s, e) => _studioMenu.ImportFieldDictionary(true));
            tsProduct.DropDownItems.Add("Import Value Lists", null, (s, e) => _studioMenu.ImportValueLists());
            tsProduct.DropDownItems.Add("Import Field Remove List", null, (s, e) => _studioMenu.ImportFieldRemoveList());
            tsProduct.DropDownItems.Add("Import Table API URLs", null, (s, e) => _studioMenu.ImportTableApiUrl());
            tsProduct.DropDownItems.Add("Export Table Folders", null, (s, e) => _studioMenu.TableFolderExport());
            tsProduct.DropDownItems.Add("Import Table Folders", null, (s, e) => _studioMenu.TableFolderImport());
            tsProduct.DropDownItems.Add("Export Code Mapping", null, (s, e) => _studioMenu.TableCodeMappingExport());
            tsProduct.DropDownItems.Add("Import Code Mapping", null, (s, e) => _studioMenu.TableCodeMappingImport());
            tsProduct.DropDownItems.Add("Create Schema", null, (s, e) => _studioMenu.ProductCreateSchema());
            tsProduct.DropDownItems.Add("Create SQL Script from CSV Files", null, (s, e) => _studioMenu.ProductCreateSqlScriptBasedOnCsvFiles());
            tsProduct.DropDownItems.Add("Database Documentation", null, (s, e) => _studioMenu.DocSchemaDatabaseSchema());
            tsProduct.DropDownItems.Add("Publisher Report Pack", null, (s, e) => _studioMenu.ProductPublisherReportPack());
            tsProduct.DropDownItems.Add("Compare", null, (s, e) => _studioMenu.ProductCompare());
            tsProduct.DropDownItems.Add("Foundry", null, (s, e) => _studioMenu.ProductFoundry());
            tsProduct.DropDownItems.Add("Help", null, (s, e) => _studioMenu.ProductHelp());
            this.msMain.Items.Add(tsProduct);

            this.tvMainTree.Dock = DockStyle.Fill;
            this.tvMainTree.HideSelection = false;
            this.tvMainTree.ImageList = this.imageListMain;
            this.tvMainTree.MouseDoubleClick += new MouseEventHandler(this.tvMainTree_MouseDoubleClick);
            this.tvMainTree.MouseUp += new MouseEventHandler(this.tvMainTree_MouseUp);
            this.tvMainTree.AfterExpand += new TreeViewEventHandler(galrarix.Windows.Library.TreeView._AfterExpand);
            this.tvMainTree.AfterCollapse += new TreeViewEventHandler(galrarix.Windows.Library.TreeView._AfterCollapse);
            this.tvFind.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.tvFind_NodeMouseDoubleClick);
            this.tvFind.Dock = DockStyle.Fill;
            this.tvFind.HideSelection = false;
            this.splitTree.Dock = DockStyle.Fill;
            this.splitTree.Orientation = Orientation.Horizontal;
            this.splitTree.Panel1.Controls.Add(this.tvMainTree);
            this.splitTree.Panel2.Controls.Add(this.tvFind);
            this.splitTree.Panel2Collapsed = true;

            this.tbContentList.Dock = DockStyle.Fill;
            this.propertySettings.Dock = DockStyle.Fill;
            this.splitContent.Dock = DockStyle.Fill;
            this.splitContent.Panel1.Controls.Add(this.tbContentList);
            this.splitContent.Panel2.Controls.Add(this.propertySettings);

            this.splitMain.Dock = DockStyle.Fill;
            this.splitMain.Panel1.Controls.Add(this.splitTree);
            this.splitMain.Panel2.Controls.Add(this.splitContent);

            this.ClientSize = new Size(1000, 680);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.msMain);
            this.MainMenuStrip = this.msMain;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Studio";
            this.Load += new EventHandler(this.StudioMain_Load);
            this.FormClosing += new FormClosingEventHandler(this.StudioMain_FormClosing);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void StudioMain_Load(object sender, EventArgs e)
        {
            try
            {
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                // The content tabs take the room between the tree and the property panel.
                splitContent.SplitterDistance = Math.Max(splitContent.Panel1MinSize, splitContent.Width - 340);
                this.Icon = galrarix.Library.Icons.GetIcon("Studio");
                // Only a file that opens with status OK becomes the current product. Any other
                // status leaves _productItem null, and the tree below is still displayed.
                if (_productItem == null && _openFile.Length > 0)
                {
                    galrarix.Schema.Product.Item workingProductItem;
                    if (new galrarix.Schema.Product.Item().Open(_openFile, "", true, out workingProductItem) == galrarix.Schema.Product.Item.LoadStatus.OK)
                    {
                        _core.product.Add(workingProductItem);
                        _productItem = workingProductItem;
                        // The connection used is the product's primary one, picked using its
                        // connection template.
                        _connDetails = workingProductItem.connection.GetPrimaryConnection(workingProductItem.connectionTemplate);
                    }
                }
                if (_productItem != null) this.Text = "Studio: " + _productItem.code;
                // This runs with or without a product, so an empty Studio still gets its tree
                // drawn.
                _studioMainTree.ProductDisplayNodes();
            }
            catch (Exception ex)
            {
                // Errors are shown with the form's type and method name rather than thrown, so a
                // failed open leaves the window usable.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>Leaving Studio closes the product, offering to save it; cancelling keeps the window open.</summary>
        private void StudioMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_productItem != null && !_studioMenu.ProductClose()) e.Cancel = true;
        }

        private void tvMainTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            _studioMainTree.MainTree_MouseDoubleClick(sender, e);
        }

        /// <summary>A right click selects the node under the mouse and fills the tree's context menu, which the tree then shows.</summary>
        private void tvMainTree_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            TreeNode node = tvMainTree.GetNodeAt(e.X, e.Y);
            if (node != null) tvMainTree.SelectedNode = node;
            // Called even when the click hit empty space, in which case node is null and the
            // selection is unchanged.
            _studioMainTree.ContextMenuTreeNodeOpen(tvMainTree, node);
        }

        /// <summary>A found node selects its source node in the tree.</summary>
        private void tvFind_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Each found node's Tag holds its source node. The source node's TreeView is null once
            // the node has been removed from the tree, for example after the tree is redrawn, so
            // such results are ignored.
            TreeNode source = e.Node.Tag as TreeNode;
            if (source == null || source.TreeView != tvMainTree) return;
            tvMainTree.SelectedNode = source;
            source.EnsureVisible();
        }

        /// <summary>Shows the find results below the tree.</summary>
        public void FindShow()
        {
            // Only uncovers the panel; whatever is in tvFind stays as it is.
            splitTree.Panel2Collapsed = false;
        }

        private void tsOpen_Click(object sender, EventArgs e)
        {
            _studioMenu.ProductOpen("");
        }

        private void tsClose_Click(object sender, EventArgs e)
        {
            // The tree is redrawn only when the close went ahead; a cancelled save prompt leaves
            // everything as it was.
            if (_studioMenu.ProductClose()) _studioMainTree.ProductDisplayNodes();
        }

        private void tsExit_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so Exit offers the same save prompt and can be cancelled.
            this.Close();
        }

        /// <summary>Hides the find results below the tree.</summary>
        public void tsFindClose_Click(object sender, EventArgs e)
        {
            // The results are cleared before the panel is hidden, so reopening it never shows
            // links from an earlier search.
            tvFind.Nodes.Clear();
            splitTree.Panel2Collapsed = true;
        }

        #endregion Methods
    }
}
