using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    /// <summary>
    /// Viewer of a published page report: Display runs the report's query and shows its rows (UserControls.QueryPreview).
    /// Execute runs the query without a window and hands back the report's page definition (the page designer's
    /// rdl), which the caller renders into its export format; on failure report holds the query's message.
    /// </summary>
    public class PageReportViewer : System.Windows.Forms.Form
    {
        #region Fields

        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        private string _serviceCode = "";
        private Localization _localization;
        private galrarix.Query.Publish.Item _publishItem;

        private UserControls.QueryPreview queryPreview;

        #endregion Fields

        #region Constructors

        public PageReportViewer(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode ?? "";
            _localization = localization;
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.queryPreview = new UserControls.QueryPreview();
            this.SuspendLayout();
            this.queryPreview.Dock = DockStyle.Fill;
            this.ClientSize = new Size(800, 560);
            this.Controls.Add(this.queryPreview);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Report";
            this.Shown += new EventHandler(this.PageReportViewer_Shown);
            this.ResumeLayout(false);
        }

        public void Display(galrarix.Query.Publish.Item publishItem)
        {
            _publishItem = publishItem;
            this.Text = publishItem.titleReport.Length > 0 ? publishItem.titleReport : publishItem.code;
            this.ShowDialog();
        }

        private void PageReportViewer_Shown(object sender, EventArgs e)
        {
            if (_publishItem == null) return;
            if (_publishItem.queryItem != null && _publishItem.queryItem.serviceCode.Length == 0) _publishItem.queryItem.serviceCode = _serviceCode;
            queryPreview.DisplayStart(_gateway, _userSessionID, _publishItem.queryItem);
        }

        public bool Execute(galrarix.Query.Publish.Item publishItem, string exportFormat, bool silentMode, out string report)
        {
            report = "";
            try
            {
                galrarix.Query.Command.Item queryItem = publishItem.queryItem;
                if (queryItem == null) { report = "No query"; return false; }
                if (queryItem.serviceCode.Length == 0) queryItem.serviceCode = _serviceCode;
                galrarix.Query.Data.Results results;
                if (!_gateway.query.Execute(_userSessionID, queryItem, true, out results))
                {
                    report = queryItem.status != null ? queryItem.status.message : exportFormat + " report failed";
                    if (!silentMode) MessageBox.Show(report, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                report = publishItem.pageDesigner.details.rdlBuffer;
                return true;
            }
            catch (Exception ex)
            {
                report = ex.Message;
                if (!silentMode) galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        #endregion Methods
    }
}
