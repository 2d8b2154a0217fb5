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

        public galrarix.Core _core;
        public galrarix.Schema.Product.Item _productItem;
        public galrarix.Connection.ItemDetails _connDetails;
        public galrarix.Schema.Field.Item _fieldCopy;
        public galrarix.Schema.Table.Item _tableCopy;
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
            InitializeComponent();
            _core = core;
            _productItem = productItem;
            _connDetails = connDetails;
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
            this.tsFile.DropDownItems.Add("Exit", null, new EventHandler(this.tsExit_Click));
            this.msMain.Items.Add(this.tsFile);

            this.tvMainTree.Dock = DockStyle.Fill;
            this.tvMainTree.HideSelection = false;
            this.tvMainTree.ImageList = this.imageListMain;
            this.tvMainTree.MouseDoubleClick += new MouseEventHandler(this.tvMainTree_MouseDoubleClick);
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
                this.Icon = galrarix.Library.Icons.GetIcon("Studio");
                if (_productItem == null && _openFile.Length > 0)
                {
                    galrarix.Schema.Product.Item workingProductItem;
                    if (new galrarix.Schema.Product.Item().Open(_openFile, "", true, out workingProductItem) == galrarix.Schema.Product.Item.LoadStatus.OK)
                    {
                        _core.product.Add(workingProductItem);
                        _productItem = workingProductItem;
                        _connDetails = workingProductItem.connection.GetPrimaryConnection(workingProductItem.connectionTemplate);
                    }
                }
                if (_productItem != null) this.Text = "Studio: " + _productItem.code;
                _studioMainTree.ProductDisplayNodes();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void tvMainTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            _studioMainTree.MainTree_MouseDoubleClick(sender, e);
        }

        private void tsOpen_Click(object sender, EventArgs e)
        {
            _studioMenu.ProductOpen("");
        }

        private void tsClose_Click(object sender, EventArgs e)
        {
            if (_studioMenu.ProductClose()) _studioMainTree.ProductDisplayNodes();
        }

        private void tsExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>Hides the find results below the tree.</summary>
        public void tsFindClose_Click(object sender, EventArgs e)
        {
            tvFind.Nodes.Clear();
            splitTree.Panel2Collapsed = true;
        }

        #endregion Methods
    }
}
