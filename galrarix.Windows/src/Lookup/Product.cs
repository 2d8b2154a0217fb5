using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Product picker: the products of every connected service the user may open, grouped by service;
    /// productTypeItem is the product chosen.
    /// </summary>
    public class Product : System.Windows.Forms.Form
    {
        public galrarix.Types.Product.Item productTypeItem;

        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        private Localization _localization;

        private TreeView tvProducts;
        private ImageList imageListMain;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;

        public Product(galrarix.Gateway.Main gateway, Guid userSessionID)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
        }

        private void InitializeComponent()
        {
            this.tvProducts = new TreeView();
            this.imageListMain = new ImageList();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(420, 40);
            this.SuspendLayout();

            this.tvProducts.Dock = DockStyle.Fill;
            this.tvProducts.HideSelection = false;
            this.tvProducts.ImageList = this.imageListMain;
            this.tvProducts.Name = "tvProducts";
            this.tvProducts.DoubleClick += new EventHandler(this.btOK_Click);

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
            this.ClientSize = new Size(420, 420);
            this.Controls.Add(this.tvProducts);
            this.Controls.Add(this.pnBottom);
            this.Name = "Product";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Product";
            this.Load += new EventHandler(this.Product_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void Product_Load(object sender, EventArgs e)
        {
            try
            {
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                this.Icon = galrarix.Library.Icons.GetIcon("Product");
                this.Text = _localization.GetText("ProductSelect");
                btOK.Text = _localization.GetText("OK");
                btCancel.Text = _localization.GetText("Cancel");

                galrarix.Types.Service.List serviceList;
                if (!_gateway.schema.product.GetList(_userSessionID, out serviceList, true)) return;
                tvProducts.BeginUpdate();
                foreach (galrarix.Types.Service.Item serviceItem in serviceList.items)
                {
                    TreeNode serviceNode = tvProducts.Nodes.Add(serviceItem.code, serviceItem.description ?? serviceItem.code, "Service", "Service");
                    foreach (galrarix.Types.Product.Item productItem in serviceItem.product.items)
                    {
                        if (!productItem.accessGranted) continue;
                        TreeNode node = serviceNode.Nodes.Add(productItem.codeUnique, productItem.description, "Product", "Product");
                        node.Tag = productItem;
                    }
                    serviceNode.Expand();
                }
                tvProducts.EndUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (tvProducts.SelectedNode == null || !(tvProducts.SelectedNode.Tag is galrarix.Types.Product.Item)) return;
            productTypeItem = (galrarix.Types.Product.Item)tvProducts.SelectedNode.Tag;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
