using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Service picker shown when several sources are active: the local connection ("localhost", when active)
    /// and each active remote service. OK leaves the chosen code in serviceCode.
    /// </summary>
    public class Service : System.Windows.Forms.Form
    {
        #region Fields

        public string serviceCode = "";
        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        private Localization _localization;

        private ListView lvServices;
        private ImageList imageListMain;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public Service(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            this.serviceCode = serviceCode ?? "";
            _localization = localization;
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.lvServices = new ListView();
            this.imageListMain = new ImageList();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(440, 40);
            this.SuspendLayout();

            this.lvServices.Dock = DockStyle.Fill;
            this.lvServices.View = View.Details;
            this.lvServices.FullRowSelect = true;
            this.lvServices.HideSelection = false;
            this.lvServices.MultiSelect = false;
            this.lvServices.Columns.Add("Code", 140);
            this.lvServices.Columns.Add("Description", 280);
            this.lvServices.SmallImageList = this.imageListMain;
            this.lvServices.DoubleClick += new EventHandler(this.btOK_Click);

            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(276, 8);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(356, 8);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(440, 260);
            this.Controls.Add(this.lvServices);
            this.Controls.Add(this.pnBottom);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Service";
            this.Load += new EventHandler(this.Service_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void Service_Load(object sender, EventArgs e)
        {
            try
            {
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                if (_localization != null)
                {
                    btOK.Text = _localization.GetText("OK");
                    btCancel.Text = _localization.GetText("Cancel");
                    lvServices.Columns[0].Text = _localization.GetText("Code");
                    lvServices.Columns[1].Text = _localization.GetText("Description");
                }
                lvServices.Items.Clear();
                if (_gateway.localIsActive)
                {
                    ServiceAdd("localhost", _localization != null ? _localization.GetText("Local") : "Local");
                }
                foreach (galrarix.Gateway.CoreItemRemote item in _gateway.coreRemote.items)
                {
                    if (item.active) ServiceAdd(item.code, item.description);
                }
                if (lvServices.SelectedItems.Count == 0 && lvServices.Items.Count > 0) lvServices.Items[0].Selected = true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ServiceAdd(string code, string description)
        {
            ListViewItem row = lvServices.Items.Add(code, "Service");
            row.SubItems.Add(description);
            if (code.Equals(serviceCode, StringComparison.OrdinalIgnoreCase)) row.Selected = true;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (lvServices.SelectedItems.Count == 0) return;
            serviceCode = lvServices.SelectedItems[0].Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion Methods
    }
}
