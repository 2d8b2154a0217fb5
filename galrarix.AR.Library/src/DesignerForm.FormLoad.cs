using System;
using System.IO;
using System.Windows.Forms;
using galrarix.Debug;
using GrapeCity.ActiveReports;

namespace galrarix.AR.Library
{
    public partial class DesignerForm
    {
        /// <summary>
        /// Joins the explorer and toolbox to the designer, builds the File menu and the toolbar,
        /// and loads the layout the caller put in _rdlx (or the new-report template), pointed at
        /// the default data source when the caller gave one.
        /// </summary>
        private void UnifiedDesignerForm_Load(object sender, EventArgs e)
        {
            try
            {
                reportExplorer.ReportDesigner = reportdesigner;
                reportdesigner.Toolbox = reporttoolbox;
                reportdesigner.LocateDataSource += new LocateDataSourceEventHandler(this.reportdesigner_LocateDataSource);

                ToolStripMenuItem fileMenu = new ToolStripMenuItem();
                CreateFileMenu(fileMenu);
                MenuStrip menuStrip = new MenuStrip();
                menuStrip.Items.Add(fileMenu);
                menuStrip.Items.Add(new ToolStripMenuItem(LanguageTextGet("Help"), null, OnHelp));
                AppendToolStrips(0, new ToolStrip[] { menuStrip });
                AppendToolStrips(1, new ToolStrip[] { CreateReportToolbar() });

                if (_titleCode.Length > 0) this.Text = _titleCode;

                string rdlx = _rdlx.Length > 0 ? _rdlx : _rdlxNewTemplate;
                if (rdlx.Length > 0)
                {
                    reportdesigner.LoadReport(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(rdlx)));
                    if (_dataSourceDefault.Length > 0) DataSourceInsert();
                }
                ((PageReport)reportdesigner.Report).ConfigurationProvider = new PrivateConfig();
                reportdesigner.IsDirty = false;

                if (_localization != null) _localization.TranslateWinForm(this, null);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void reportdesigner_LocateDataSource(object sender, LocateDataSourceEventArgs args)
        {
        }
    }
}
