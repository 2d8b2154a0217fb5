using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

namespace galrarix.AR.Library {
	// **********************************************************************
	/// <summary>
	/// Page-report layout (RDLX) helpers for a published query: a new layout over the query's
	/// outputs, the subreports a layout names, and the display details of its fields.
	/// </summary>
	public class Rdlx {
		public Guid _userSessionId;
		public galrarix.Query.Publish.Item _publishItem;
		public galrarix.Query.Command.Item _queryItem;
		public string _format = "";
		public string _backgroundColor = "";
		public string _foregroundColor = "";
		public string _totalCaption = "";

		public Rdlx(Guid userSessionId, galrarix.Query.Publish.Item publishItem, galrarix.Query.Command.Item queryItem, string format, string backgroundColor, string foregroundColor, string totalCaption) {
			_userSessionId = userSessionId;
			_publishItem = publishItem;
			_queryItem = queryItem;
			_format = format ?? "";
			_backgroundColor = backgroundColor ?? "";
			_foregroundColor = foregroundColor ?? "";
			_totalCaption = totalCaption ?? "";
		}

		private static System.Collections.Generic.IEnumerable<XElement> All(XContainer parent, string name) {
			return parent.Descendants().Where(e => e.Name.LocalName == name);
		}

		// ******************************************************************
		/// <summary>
		/// The subreports of a layout: code is the subreport's name, description the report it
		/// shows (a published query as "group.code").
		/// </summary>
		public galrarix.Schema.GeneralList.List SubReportsGet(string rdlx) {
			galrarix.Schema.GeneralList.List list = new galrarix.Schema.GeneralList.List();
			foreach (XElement subreport in All(XDocument.Parse(rdlx), "Subreport")) {
				XElement reportName = All(subreport, "ReportName").FirstOrDefault();
				list.items.Add(new galrarix.Schema.GeneralList.Item((string)subreport.Attribute("Name") ?? "", reportName == null ? "" : reportName.Value.Trim(), null));
			}
			return list;
		}

		/// <summary>
		/// Points each subreport whose list item has a tag (the file its layout was written to) at
		/// that file.
		/// </summary>
		public string SubReportsUpdate(string rdlx, galrarix.Schema.GeneralList.List subreports) {
			XDocument doc = XDocument.Parse(rdlx);
			foreach (XElement subreport in All(doc, "Subreport")) {
				galrarix.Schema.GeneralList.Item item = subreports.items.FirstOrDefault(i => i.code == ((string)subreport.Attribute("Name") ?? ""));
				XElement reportName = All(subreport, "ReportName").FirstOrDefault();
				if (item != null && item.tag is string && reportName != null) {
					reportName.Value = (string)item.tag;
				}
			}
			return doc.Declaration + doc.ToString();
		}

		// ******************************************************************
		/// <summary>The RDL field name of an output: its reader column name as an identifier.</summary>
		private string FieldName(galrarix.Query.Command.OutputItem output) {
			return "F_" + Regex.Replace(ColumnName(output), @"\W", "_");
		}

		/// <summary>The column name the engine's data reader gives an output.</summary>
		private string ColumnName(galrarix.Query.Command.OutputItem output) {
			string name = output.name.Length > 0 ? output.name : galrarix.Query.Library.Output.GetDescription(_queryItem, output);
			name = name.Replace(":", "").Replace("/", "");
			return name.Contains("#") ? name.Substring(0, name.IndexOf("#")) : name;
		}

		/// <summary>
		/// A new layout over the query: the Jalranex data source signed in as the user's session,
		/// data set Q001 reading the query, and a table with a caption row and a detail row of its
		/// shown outputs.
		/// </summary>
		public string ReportNewGet() {
			galrarix.Query.Command.OutputItem[] outputs = _queryItem.output.items.Where(o => !o.hidden).ToArray();
			string commandText = _queryItem.SerializeStringWrite();
			string connectString = "User ID=" + galrarix.Library.Data.EncryptCustomUS(_userSessionId, 1) + ";Password=" + galrarix.Library.Data.EncryptCustomUS(_userSessionId, 2);
			string style = (_backgroundColor.Length > 0 ? "<BackgroundColor>" + _backgroundColor + "</BackgroundColor>" : "") + (_foregroundColor.Length > 0 ? "<Color>" + _foregroundColor + "</Color>" : "");
			StringBuilder fields = new StringBuilder(), header = new StringBuilder(), detail = new StringBuilder(), columns = new StringBuilder();
			foreach (galrarix.Query.Command.OutputItem output in outputs) {
				string field = FieldName(output);
				fields.Append("<Field Name=\"" + field + "\"><DataField>" + HttpUtility.HtmlEncode(ColumnName(output)) + "</DataField></Field>\r\n");
				columns.Append("<TableColumn><Width>1.5in</Width></TableColumn>");
				header.Append("<TableCell><ReportItems><Textbox Name=\"H" + field + "\"><Value>" + HttpUtility.HtmlEncode(galrarix.Query.Library.Output.GetDescription(_queryItem, output)) + "</Value><Style>" + style + "</Style></Textbox></ReportItems></TableCell>");
				detail.Append("<TableCell><ReportItems><Textbox Name=\"" + field + "\"><Value>=Fields!" + field + ".Value</Value></Textbox></ReportItems></TableCell>");
			}
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">\r\n"
				+ "<Body>\r\n<ReportItems>\r\n<Table Name=\"Table1\"><DataSetName>Q001</DataSetName><TableColumns>" + columns + "</TableColumns>\r\n"
				+ "<Header><TableRows><TableRow><Height>0.25in</Height><TableCells>" + header + "</TableCells></TableRow></TableRows></Header>\r\n"
				+ "<Details><TableRows><TableRow><Height>0.25in</Height><TableCells>" + detail + "</TableCells></TableRow></TableRows></Details>\r\n"
				+ "</Table>\r\n</ReportItems>\r\n</Body>\r\n"
				+ "<DataSources>\r\n<DataSource Name=\"Jalranex\"><ConnectionProperties><DataProvider>Jalranex</DataProvider><ConnectString>" + connectString + "</ConnectString></ConnectionProperties></DataSource>\r\n</DataSources>\r\n"
				+ "<DataSets>\r\n<DataSet Name=\"Q001\"><Query><DataSourceName>Jalranex</DataSourceName><CommandText>" + HttpUtility.HtmlEncode(commandText) + "</CommandText></Query>\r\n<Fields>\r\n" + fields + "</Fields></DataSet>\r\n</DataSets>\r\n"
				+ "</Report>";
		}

		/// <summary>
		/// Gives each textbox that shows a number output of the query and has no format of its own
		/// the number format _format.
		/// </summary>
		public string UpdateVariousDetails(string rdlx) {
			if (_format.Length == 0) {
				return rdlx;
			}
			XDocument doc = XDocument.Parse(rdlx);
			XNamespace ns = doc.Root.Name.Namespace;
			foreach (galrarix.Query.Command.OutputItem output in _queryItem.output.items) {
				if (galrarix.Query.Library.Output.GetDataType(output) != galrarix.Schema.Field.CalDataType.Integer && galrarix.Query.Library.Output.GetDataType(output) != galrarix.Schema.Field.CalDataType.Decimal
					&& galrarix.Query.Library.Output.GetDataType(output) != galrarix.Schema.Field.CalDataType.Currency) {
					continue;
				}
				string value = "=Fields!" + FieldName(output) + ".Value";
				foreach (XElement textbox in All(doc, "Textbox").Where(t => All(t, "Value").Any(v => v.Value.Trim() == value))) {
					XElement style = textbox.Elements().FirstOrDefault(e => e.Name.LocalName == "Style");
					if (style == null) {
						textbox.Add(style = new XElement(ns + "Style"));
					}
					if (!style.Elements().Any(e => e.Name.LocalName == "Format")) {
						style.Add(new XElement(ns + "Format", _format));
					}
				}
			}
			return doc.Declaration + doc.ToString();
		}
	}
}
