using System;
using System.IO;

namespace galrarix.ReportViewer
{
    /// <summary>
    /// The report viewer window that galrarix.Eval.Library.RdlReportViewerWindow loads by name: the
    /// page report viewer over a report file, with the caller's gateway and session handed to the
    /// data provider that the report's data source reads through.
    /// </summary>
    public class Viewer : galrarix.AR.Library.ReportViewer
    {
        /// <summary>A caption the caller sets before the window shows is kept as the report title.</summary>
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; _title = value; }
        }

        public void ViewerSetup(string fileName, object gateway, Guid userSessionID)
        {
            _rdlx = File.ReadAllText(fileName);
            _uniqueCode = Path.GetFileNameWithoutExtension(fileName);
            _title = _uniqueCode;
            _saveAsFileName = _uniqueCode;
            new galrarix.DataProvider.Connection().setGateway((galrarix.Gateway.Main)gateway, userSessionID);
        }

        /// <summary>
        /// Reads the report definition without showing the window; a definition that is not valid
        /// throws here.
        /// </summary>
        public void Load(bool silent)
        {
            new GrapeCity.ActiveReports.PageReport(new StringReader(_rdlx));
        }

        public void RendertoPDF(string pdfFilename)
        {
            new galrarix.AR.Library.Render().ConvertToPdfAsFile(_rdlx, _title, _author, "", "", pdfFilename);
        }
    }
}
