using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    /// <summary>
    /// Viewer of a published page report: Display runs the report's query and shows its rows (UserControls.QueryPreview).
    /// Execute runs the query without a window and hands back the report's page definition (the page designer's
    /// rdl, or a new page over the query where there is none), which the caller renders into its export format;
    /// on failure report holds the query's message. The
    /// subreports the page names are written to _subReportTempDir (the caller deletes it) and the page points at them.
    /// </summary>
    public class PageReportViewer : System.Windows.Forms.Form
    {
        #region Fields

        public string _subReportTempDir = "";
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
                publishItem.pageDesigner.BufferGet();
                if (publishItem.pageDesigner.details.rdlBuffer.Length == 0)
                {
                    // no page design (e.g. a query file's Temp record): a new page over the query
                    var rdlxLib = new galrarix.AR.Library.Rdlx(_userSessionID, publishItem, queryItem, "", "", "", "");
                    publishItem.pageDesigner.details.rdlBuffer = rdlxLib.UpdateVariousDetails(rdlxLib.ReportNewGet());
                }
                SubReportsPrepare(publishItem, 0);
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

        /// <summary>
        /// Each subreport of the page (a published query, "group.code") is written as its own page, its
        /// subreports first (four levels at most), and the page is pointed at those files.
        /// </summary>
        private void SubReportsPrepare(galrarix.Query.Publish.Item publishItem, int level)
        {
            string rdlx = publishItem.pageDesigner.details.rdlBuffer;
            if (rdlx.Length == 0 || level > 4) return;
            var rdlxLib = new galrarix.AR.Library.Rdlx(_userSessionID, publishItem, publishItem.queryItem, "", "", "", "");
            galrarix.Schema.GeneralList.List subreports = rdlxLib.SubReportsGet(rdlx);
            if (subreports.items.Count == 0) return;
            if (_subReportTempDir.Length == 0) _subReportTempDir = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "SubReports" + Guid.NewGuid().ToString("N"));
            galrarix.Library.Files.FolderGroomWithSlash(ref _subReportTempDir);
            foreach (galrarix.Schema.GeneralList.Item subreport in subreports.items)
            {
                if (subreport.description.Length == 0) continue;
                if (!_gateway.query.PublishFind(_userSessionID, _serviceCode, galrarix.Query.Library.Publish.GetGroup(subreport.description), galrarix.Query.Library.Publish.GetCode(subreport.description), out galrarix.Query.Publish.Item subItem)) continue;
                subItem.pageDesigner.BufferGet();
                SubReportsPrepare(subItem, level + 1);
                string subRdlx = subItem.pageDesigner.details.rdlBuffer;
                if (subRdlx.Length == 0) subRdlx = new galrarix.AR.Library.Rdlx(_userSessionID, subItem, subItem.queryItem, "", "", "", "").ReportNewGet();
                string fileName = _subReportTempDir + subItem.codeUnique + ".rdlx";
                System.IO.File.WriteAllText(fileName, subRdlx);
                subreport.tag = fileName;
            }
            publishItem.pageDesigner.details.rdlBuffer = rdlxLib.SubReportsUpdate(rdlx, subreports);
        }

        #endregion Methods
    }
}
