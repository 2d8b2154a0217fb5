// Stand-in for the ActiveReports WinForms controls that galrarix.AR.Library's ReportViewer and DesignerForm place:
// the report viewer, the end-user designer, its toolbox and report explorer. They are plain Controls with the members
// those forms call: the viewer shows the loaded document's rows as text, the designer edits the report definition
// (RDLX XML) as text and loads/saves it. No report layout or design surface is rebuilt.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GrapeCity.ActiveReports.Document;

namespace GrapeCity.ActiveReports.Viewer.Win
{
	public class ViewerSidebar : Control
	{
		public Control ParametersPanel { get; } = new Control();
		public Control SearchPanel { get; } = new Control();
		public Control ThumbnailsPanel { get; } = new Control();
		public Control TocPanel { get; } = new Control();
	}

	public class Viewer : Control
	{
		private readonly TextBox _pages = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };

		public Viewer()
		{
			Controls.Add(_pages);
		}

		public int CurrentPage { get; set; }
		public int PreviewPages { get; set; }
		public ViewerSidebar Sidebar { get; } = new ViewerSidebar();

		public event LocateDataSourceEventHandler LocateDataSource;

		/// <summary>Runs the document's data sets and shows their rows.</summary>
		public void LoadDocument(PageDocument document)
		{
			StringWriter writer = new StringWriter();
			document.Write(writer, "", false);
			_pages.Text = writer.ToString();
		}
	}
}

namespace GrapeCity.ActiveReports.Design
{
	public enum DesignerReportType { Page }

	public enum DesignerAction { Open, Save }

	public class Designer : Control
	{
		private const string NewPageReport = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">\r\n<Body>\r\n<ReportItems />\r\n</Body>\r\n</Report>";
		private readonly TextBox _editor = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
		private PageReport _report;

		public Designer()
		{
			Controls.Add(_editor);
			NewReport(DesignerReportType.Page);
			_editor.TextChanged += (s, e) => IsDirty = true;
		}

		/// <summary>The report being designed, as last loaded.</summary>
		public PageReport Report { get { return _report; } }

		public bool IsDirty { get; set; }
		public bool LockControls { get; set; }
		public int PreviewPages { get; set; }
		public bool PromptUser { get; set; }
		public PropertyGrid PropertyGrid { get; set; }
		public string ReportPartsDirectory { get; set; }
		public bool ReportTabsVisible { get; set; }
		public bool ShowDataSourceIcon { get; set; }
		public GrapeCity.ActiveReports.Design.Toolbox.Toolbox Toolbox { get; set; }
		public object ToolBoxItem { get; set; }

		public event LocateDataSourceEventHandler LocateDataSource;

		private void Load(string definition)
		{
			PageReport report = new PageReport(new StringReader(definition));
			if (_report != null) report.ConfigurationProvider = _report.ConfigurationProvider;
			_report = report;
			_editor.Text = definition;
			IsDirty = false;
		}

		public void NewReport(DesignerReportType type)
		{
			Load(NewPageReport);
		}

		public void LoadReport(Stream stream)
		{
			Load(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
		}

		public void SaveReport(Stream stream)
		{
			byte[] bytes = new UTF8Encoding(false).GetBytes(_editor.Text);
			stream.Write(bytes, 0, bytes.Length);
		}

		public void SaveReport(FileInfo file)
		{
			File.WriteAllText(file.FullName, _editor.Text);
			IsDirty = false;
		}

		public void ExecuteAction(DesignerAction action)
		{
			if (action == DesignerAction.Open)
			{
				using (OpenFileDialog dialog = new OpenFileDialog { Filter = "rdlx files|*.rdlx" })
				{
					if (dialog.ShowDialog() == DialogResult.OK) Load(File.ReadAllText(dialog.FileName));
				}
			}
			else
			{
				using (SaveFileDialog dialog = new SaveFileDialog { Filter = "rdlx files|*.rdlx", DefaultExt = ".rdlx" })
				{
					if (dialog.ShowDialog() == DialogResult.OK) SaveReport(new FileInfo(dialog.FileName));
				}
			}
		}
	}
}

namespace GrapeCity.ActiveReports.Design.Toolbox
{
	public class ToolClickEventArgs : EventArgs { }

	public class Toolbox : Control, ISupportInitialize
	{
		public IDesignerHost DesignerHost { get; set; }

		public event EventHandler<ToolClickEventArgs> ToolClick;

		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace GrapeCity.ActiveReports.Design.ReportExplorer
{
	public class ReportExplorer : Control
	{
		public GrapeCity.ActiveReports.Design.Designer ReportDesigner { get; set; }
	}
}
