// Stand-in for the ActiveReports page report and page document that galrarix.AR.Library creates. A page report
// loads its RDLX definition (report definition XML); its document pulls each data set (DataSets/DataSet: Query
// DataSourceName and CommandText, Fields) through the data provider that the report's configuration provider registers
// for the data source's DataProvider name, and keeps the rows of the fields the report body shows (=Fields!X.Value).
// The content is not laid out: exports write those rows as a table (see Export.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using GrapeCity.ActiveReports.Configuration;
using GrapeCity.ActiveReports.Extensibility.Data;

namespace GrapeCity.ActiveReports
{
	public class PageReport
	{
		internal readonly XDocument Definition;
		private GrapeCity.ActiveReports.Document.PageDocument _document;

		public PageReport(TextReader reader)
		{
			Definition = XDocument.Load(reader);
		}

		/// <summary>Names the data providers of the report's data sources.</summary>
		public IConfigurationProvider ConfigurationProvider { get; set; }

		public GrapeCity.ActiveReports.Document.PageDocument Document
		{
			get { return _document ?? (_document = new GrapeCity.ActiveReports.Document.PageDocument(this)); }
		}
	}

	public class LocateDataSourceEventArgs : EventArgs { }

	public delegate void LocateDataSourceEventHandler(object sender, LocateDataSourceEventArgs args);
}

namespace GrapeCity.ActiveReports.Document
{
	public class PageDocument
	{
		/// <summary>The rows of one data set, in the columns the report shows.</summary>
		internal class Table
		{
			public string Name;
			public List<string> Columns = new List<string>();
			public List<object[]> Rows = new List<object[]>();
		}

		private readonly PageReport _report;
		private List<Table> _tables;

		public PageDocument(PageReport report)
		{
			_report = report;
		}

		public void Render(GrapeCity.ActiveReports.Extensibility.Rendering.IRenderingExtension renderer, GrapeCity.ActiveReports.Rendering.IO.StreamProvider streamProvider, System.Collections.Specialized.NameValueCollection settings)
		{
			renderer.Render(this, streamProvider, settings);
		}

		public void Render(GrapeCity.ActiveReports.Extensibility.Rendering.IRenderingExtension renderer, GrapeCity.ActiveReports.Rendering.IO.StreamProvider streamProvider, GrapeCity.ActiveReports.Extensibility.Rendering.ISettings settings)
		{
			renderer.Render(this, streamProvider, settings.GetSettings());
		}

		private static IEnumerable<XElement> All(XContainer parent, string name)
		{
			return parent.Descendants().Where(e => e.Name.LocalName == name);
		}

		private static string Value(XElement parent, string name)
		{
			XElement e = parent == null ? null : All(parent, name).FirstOrDefault();
			return e == null ? "" : e.Value.Trim();
		}

		/// <summary>Runs every data set of the report once and keeps its rows.</summary>
		internal List<Table> Tables
		{
			get
			{
				if (_tables != null) return _tables;
				List<Table> tables = new List<Table>();
				XElement root = _report.Definition.Root;
				XElement body = All(root, "Body").FirstOrDefault();
				List<string> shown = body == null ? new List<string>() : Regex.Matches(body.ToString(), @"Fields!(\w+)\.Value").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList();
				foreach (XElement dataSet in All(root, "DataSet"))
				{
					Table table = new Table { Name = (string)dataSet.Attribute("Name") ?? "" };
					string sourceName = Value(dataSet, "DataSourceName");
					XElement source = All(root, "DataSource").FirstOrDefault(s => string.Equals((string)s.Attribute("Name"), sourceName, StringComparison.OrdinalIgnoreCase));
					if (source == null) throw new InvalidOperationException("Data set " + table.Name + ": no data source '" + sourceName + "'");
					// Field name -> column of the query result
					Dictionary<string, string> fields = All(dataSet, "Field").ToDictionary(f => (string)f.Attribute("Name") ?? "", f => Value(f, "DataField"));
					Run(table, Factory(Value(source, "DataProvider")), Value(source, "ConnectString"), Value(dataSet, "CommandText"), fields, shown);
					tables.Add(table);
				}
				return _tables = tables;
			}
		}

		private DataProviderFactory Factory(string provider)
		{
			DataProviderInfo info = _report.ConfigurationProvider == null ? null :
				_report.ConfigurationProvider.GetDataProviders().FirstOrDefault(p => string.Equals(p.InvariantName, provider, StringComparison.OrdinalIgnoreCase));
			if (info == null) throw new InvalidOperationException("No data provider is registered for '" + provider + "'");
			return (DataProviderFactory)Activator.CreateInstance(Type.GetType(info.FactoryTypeName, true));
		}

		private static void Run(Table table, DataProviderFactory factory, string connectString, string commandText, Dictionary<string, string> fields, List<string> shown)
		{
			IDbConnection connection = factory.CreateConnection();
			connection.ConnectionString = connectString;
			connection.Open();
			try
			{
				IDbCommand command = connection.CreateCommand();
				command.CommandText = commandText;
				using (IDataReader reader = command.ExecuteReader())
				{
					List<string> names = fields.Count > 0 ? fields.Keys.ToList() : Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
					if (shown.Any(names.Contains)) names = shown.Where(names.Contains).ToList();
					int[] ordinals = names.Select(n => reader.GetOrdinal(fields.ContainsKey(n) && fields[n].Length > 0 ? fields[n] : n)).ToArray();
					table.Columns.AddRange(names);
					while (reader.Read())
					{
						table.Rows.Add(ordinals.Select(reader.GetValue).ToArray());
					}
				}
				(command as IDisposable)?.Dispose();
			}
			finally
			{
				connection.Close();
			}
		}

		/// <summary>Writes the rows of every data set as an HTML table, or as tab-separated text.</summary>
		internal void Write(TextWriter writer, string title, bool html)
		{
			Func<object, string> text = v => html ? WebUtility.HtmlEncode(Convert.ToString(v)) : Convert.ToString(v);
			if (html) writer.WriteLine("<html>\r\n<head><title>" + text(title) + "</title></head>\r\n<body style=\"margin:0\">");
			if (!string.IsNullOrEmpty(title)) writer.WriteLine(html ? "<h1>" + text(title) + "</h1>" : title);
			foreach (Table table in Tables)
			{
				if (html) writer.WriteLine("<table border=\"1\">");
				writer.WriteLine(html ? "<tr><th>" + string.Join("</th><th>", table.Columns.Select(text)) + "</th></tr>" : string.Join("\t", table.Columns));
				foreach (object[] row in table.Rows)
				{
					writer.WriteLine(html ? "<tr><td>" + string.Join("</td><td>", row.Select(text)) + "</td></tr>" : string.Join("\t", row.Select(text)));
				}
				if (html) writer.WriteLine("</table>");
			}
			if (html) writer.WriteLine("</body>\r\n</html>");
		}

		internal void Write(string fileName, string title)
		{
			using (StreamWriter writer = new StreamWriter(fileName))
			{
				Write(writer, title, true);
			}
		}
	}
}

namespace GrapeCity.ActiveReports.Configuration
{
	/// <summary>Which data provider factory (assembly-qualified type name) serves a data source's DataProvider name.</summary>
	public class DataProviderInfo
	{
		public DataProviderInfo(string invariantName, string factoryTypeName)
		{
			InvariantName = invariantName;
			FactoryTypeName = factoryTypeName;
		}

		public string InvariantName { get; private set; }
		public string FactoryTypeName { get; private set; }
	}

	/// <summary>The configuration a page report reads its data providers from.</summary>
	public interface IConfigurationProvider
	{
		DataProviderInfo[] GetDataProviders();
	}
}
