using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel.Web;
using System.Text;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// The report pages that the report dispatcher (Report/) and the split and media-type options send a request to,
	/// and the pieces the other pages share (titles, tags, redirects). Pages whose renderer cannot be had (Kendo,
	/// the page-report engine) show the report's rows in a plain HTML table.
	/// </summary>
	public partial class HostRest
	{
		private Stream MessageError(string title, string message, bool detail)
		{
			return MessagePage(title, message, "", true);
		}

		/// <summary>The service's description from its settings entry.</summary>
		private string GetServiceDesc()
		{
			galrarix.Client.Settings.Service.Item serviceItem = galrarix.Client.Settings.EnvironmentService.serviceItem;
			return serviceItem == null || string.IsNullOrEmpty(serviceItem.description) ? "JalraNex Service" : serviceItem.description;
		}

		/// <summary>The page to go to after a post: the redirect parameter, plain or as made by Library.EncRedirectUrl.</summary>
		private string RedirectUrlGet()
		{
			return RedirectUrlGet("redirect");
		}

		private string RedirectUrlGet(string parmName)
		{
			// Read from the request's own query: Mono's UriTemplate match gives an empty value when it holds an escaped "=".
			string value = System.Web.HttpUtility.ParseQueryString(WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Query)[parmName] ?? "";
			if (value.Length == 0 || value.Contains("/")) return value;
			try
			{
				return Encoding.UTF8.GetString(galrarix.Library.Zip.DecompressMemory(Convert.FromBase64String(value)));
			}
			catch
			{
				return value;
			}
		}

		/// <summary>
		/// Runs the query of the request and hands the details (with the data) to the page builder; sign-in, access
		/// code and error answers as the other report pages give them.
		/// </summary>
		private Stream _QueryPage(Func<RestQueryDetails, Stream> page, Stream postData = null)
		{
			RestQueryDetails d = new RestQueryDetails(_sessionList);
			d.postData = postData;
			try
			{
				string errorMessage;
				if (!Library.Startup(_core, out errorMessage)) return MessageError("Failed to Connect", errorMessage);
				switch (Library.QueryDetailsGet(_core, d, true, true))
				{
					case Library.QueryDetailsStatus.SignInRequired:
						return UserSessionCheck(_core, d.baseURL, d.security);
					case Library.QueryDetailsStatus.AccessCodeRequired:
						return _UserAccessCode(d.languageCode, false, d.publishItem.title);
					case Library.QueryDetailsStatus.TwoFactorCodeRequired:
						return _UserAccessCode(d.languageCode, true, d.publishItem.title);
					case Library.QueryDetailsStatus.Ok:
						break;
					default:
						return MessageError(d.errorMessage, "");
				}
				if (!Library.QueryDataGet(_core, d)) return MessageError(d.errorMessage, "");
				return page(d);
			}
			catch (Exception ex)
			{
				return MessageError("Report failed", ex.Message);
			}
		}

		/// <summary>The report's rows as an HTML table (visible columns, captions as headers).</summary>
		private static string _DataTableHtml(galrarix.Query.Data.Results data)
		{
			StringBuilder sb = new StringBuilder("<table class=\"report\"><thead><tr>");
			List<int> cols = new List<int>();
			for (int c = 0; c < data.column.items.Count; c++)
			{
				if (data.column.items[c].hidden) continue;
				cols.Add(c);
				sb.Append("<th>").Append(Library.EncHtml(data.column.items[c].caption)).Append("</th>");
			}
			sb.Append("</tr></thead><tbody>");
			foreach (galrarix.Query.Data.RowItem row in data.row.items)
			{
				sb.Append("<tr>");
				foreach (int c in cols)
					sb.Append("<td>").Append(c < row.cell.Count ? Library.EncHtml(galrarix.Library.Strings.FormatObject(row.cell[c].value)) : "").Append("</td>");
				sb.Append("</tr>");
			}
			return sb.Append("</tbody></table>").ToString();
		}

		private Stream _TablePage(RestQueryDetails d, string contentType)
		{
			_ReportTagsTitlesSet(d);
			string title = d.overrideTitle.Length > 0 ? d.overrideTitle : d.publishItem.title;
			string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + EncHtml(title) + "</title></head><body><h2>" + EncHtml(title) + "</h2>"
				+ _DataTableHtml(d.dataResults) + "</body></html>";
			html = RefreshPageRateSet(d, html, d.publishItem.table.refreshSeconds);
			WebOperationContext.Current.OutgoingResponse.ContentType = contentType;
			return new MemoryStream(Encoding.UTF8.GetBytes(html));
		}

		/// <summary>The report as a plain HTML table (also the page a PDF is made from).</summary>
		public Stream TableBasic()
		{
			return _QueryPage(d => _TablePage(d, "text/html; charset=utf-8"));
		}

		/// <summary>A report with its own HTML: that HTML (report tags filled) above the report's table.</summary>
		public Stream TableCustom()
		{
			return _QueryPage(d =>
			{
				if (d.publishItem.customHtml.Trim().Length == 0) return _TablePage(d, "text/html; charset=utf-8");
				string html = d.publishItem.customHtml;
				_ReportTagsReplaceResolve(d, ref html);
				return WebPageConvertToStream(html + _DataTableHtml(d.dataResults));
			});
		}

		/// <summary>The chart page: Google Charts over the report's rows.</summary>
		public Stream Chart()
		{
			return _QueryPage(d => ChartGoogleMotion(d, Library.ResourceGetText("ReportChartGoogle.htm")));
		}

		public Stream FilterPane()
		{
			return _FilterPane(false);
		}

		public Stream FilterPaneRight()
		{
			return _FilterPane(true);
		}

		// Page reports: the page-report renderer is not rebuilt; each format carries the report's table.
		public Stream Page() { return TableBasic(); }
		public Stream PageHtml() { return TableBasic(); }
		public Stream PageImage() { return TableBasic(); }
		public Stream PageExcel() { return TableExcel(); }
		public Stream PageWord()
		{
			return _QueryPage(d =>
			{
				WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=\"" + d.queryCode + ".doc\"");
				return _TablePage(d, "application/msword");
			});
		}

		/// <summary>The PDF of the report: the basic table page through ConvertToPDF.</summary>
		public Stream PagePdf()
		{
			string source = Library.UrlBaseAddressGet().Replace("/Report/", "/TableBasic/").Replace("/PagePdf/", "/TableBasic/");
			WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Redirect;
			WebOperationContext.Current.OutgoingResponse.Location = Library.UrlRootGet() + "ConvertToPDF/?sourceUrl=" + EncUrl(source);
			return new MemoryStream(new byte[0]);
		}

		/// <summary>
		/// A menu report: each row is an entry, its first column the caption and the first column holding a link (or a
		/// published report code) where it goes. The style names the layout the page's stylesheet gives the list.
		/// </summary>
		private Stream _Menu(string style)
		{
			return _QueryPage(d =>
			{
				StringBuilder sb = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + EncHtml(d.publishItem.title) + "</title></head><body><nav class=\"menu " + style + "\"><ul>");
				foreach (galrarix.Query.Data.RowItem row in d.dataResults.row.items)
				{
					if (row.cell.Count == 0) continue;
					string caption = galrarix.Library.Strings.FormatObject(row.cell[0].value), link = "";
					for (int c = 1; c < row.cell.Count && link.Length == 0; c++)
					{
						string v = galrarix.Library.Strings.FormatObject(row.cell[c].value);
						if (v.Contains("://") || v.StartsWith("/")) link = v;
						else if (v.Contains(".") && !v.Contains(" ")) link = Library.UrlRootGet() + "Report/?query=" + EncUrl(v);
					}
					sb.Append("<li>").Append(link.Length > 0 ? "<a href=\"" + EncHtml(link) + "\">" + EncHtml(caption) + "</a>" : EncHtml(caption)).Append("</li>");
				}
				return WebPageConvertToStream(sb.Append("</ul></nav></body></html>").ToString());
			});
		}

		public Stream MenuTree() { return _Menu("tree"); }
		public Stream MenuHorizontal() { return _Menu("horizontal"); }
		public Stream MenuVertical() { return _Menu("vertical"); }
		public Stream MenuPanel() { return _Menu("panel"); }
		public Stream MenuTreeSlide() { return _Menu("tree slide"); }
		public Stream MenuHorizontalSlide() { return _Menu("horizontal slide"); }
		public Stream MenuVerticalSlide() { return _Menu("vertical slide"); }
		public Stream MenuPanelSlide() { return _Menu("panel slide"); }
		public Stream MenuScrollView() { return _Menu("scrollview"); }
		public Stream MenuTabTop() { return _Menu("tab top"); }
		public Stream MenuTabLeft() { return _Menu("tab left"); }
		public Stream MenuTabRight() { return _Menu("tab right"); }
		public Stream MenuTabBottom() { return _Menu("tab bottom"); }

		/// <summary>The page the filter's media-type option (fltMediaType) asks for instead of the current one.</summary>
		private Stream _ReportMediaTypeOverrideSteam(RestQueryDetails d, string currentLocation)
		{
			switch (Library.FilterMediaTypeOverrideGet(d, currentLocation))
			{
				case "tablebasic": return TableBasic();
				case "tablegrid": return TableGrid();
				case "menutree": return MenuTree();
				case "filterpaneright": return FilterPaneRight();
				case "filterpaneleft":
				case "filterpane": return FilterPane();
				case "chart": return Chart();
				case "pivot": return Pivot();
				default: return Table();
			}
		}

		/// <summary>
		/// Splits the report on a filter: one section per value of the filter, each the same report with only that
		/// value (splitMn=1 stops the sections splitting again). False when the filter has fewer than two values.
		/// </summary>
		private bool TableSplit(RestQueryDetails d, string filterName, string location, bool basedOnLookup, out Stream content)
		{
			content = null;
			galrarix.Query.Command.FilterItem filter = d.publishItem.queryItem.filter.items.Find(f => f.name.Equals(filterName, StringComparison.OrdinalIgnoreCase));
			if (filter == null) return false;
			List<string> values = new List<string>();
			foreach (galrarix.Query.Command.FilterValue v in filter.items)
				foreach (string s in (v.value ?? "").Split(','))
					if (s.Trim().Length > 0 && !values.Contains(s.Trim())) values.Add(s.Trim());
			if (values.Count < 2) return false;
			StringBuilder sb = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + EncHtml(d.publishItem.title) + "</title></head><body>");
			string url = Library.UrlParamRemove(d.baseURL, filterName);
			foreach (string value in values)
				sb.Append("<h3>").Append(EncHtml(value)).Append("</h3><iframe style=\"width:100%;height:400px;border:0\" src=\"")
					.Append(EncHtml(url + (url.Contains("?") ? "&" : "?") + EncUrl(filterName) + "=" + EncUrl(value) + "&splitMn=1")).Append("\"></iframe>");
			content = WebPageConvertToStream(sb.Append("</body></html>").ToString());
			return true;
		}

		/// <summary>Applies the title and description given on the URL to the report.</summary>
		private void _ReportTagsTitlesSet(RestQueryDetails d)
		{
			if (d.overrideTitle.Length > 0) d.publishItem.title = d.overrideTitle;
			if (d.overrideDescription.Length > 0) d.publishItem.description = d.overrideDescription;
		}

		/// <summary>Replaces a tag in the page with the value (html encoded when asked), its special tags resolved.</summary>
		private void _ReportTagsReplace(ref string buffer, RestQueryDetails d, string tag, bool encode, string value)
		{
			if (buffer == null || !buffer.Contains(tag)) return;
			value = Library.ReportTitleSpecialTags(_core, d, value ?? "", false);
			buffer = buffer.Replace(tag, encode ? EncHtml(value) : value);
		}

		/// <summary>Resolves the report tags in a custom header, footer or style.</summary>
		private void _ReportTagsReplaceResolve(RestQueryDetails d, ref string buffer)
		{
			if (string.IsNullOrEmpty(buffer)) return;
			_ReportTagsReplace(ref buffer, d, "{_reportTitle}", true, d.publishItem.title);
			_ReportTagsReplace(ref buffer, d, "{_reportDesc}", true, d.publishItem.description);
			buffer = Library.ReportTitleSpecialTags(_core, d, buffer, false);
		}

		/// <summary>Keeps a page's navigation menu above the report content (the given stacking level).</summary>
		private void MenuNavigationStyling(RestQueryDetails d, ref string page, int zIndex)
		{
			string style = "<style>nav.menu,.k-menu{position:relative;z-index:" + zIndex + "}</style>";
			int i = page.IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
			page = i >= 0 ? page.Insert(i, style) : style + page;
		}

		/// <summary>An action link given on the URL (actionLink) replaces where the prompt page submits to.</summary>
		private void _ReportActionLink(RestQueryDetails d, ref string reconnectURL, ref string promptSchema)
		{
			string actionLink = Library.UrlParamValueGet("actionLink", d.postCollection, "", true);
			if (actionLink.Length > 0) reconnectURL = actionLink;
		}

		/// <summary>Fills the {*Url.Include.File:PRODUCT>>FILE} tags with the product's browser content file.</summary>
		private string _ResourceIncludeFileGet(string buffer, string contentType)
		{
			const string tag = "{*Url.Include.File:";
			int start;
			while ((start = buffer.IndexOf(tag, StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				int end = buffer.IndexOf('}', start);
				if (end < 0) break;
				string spec = buffer.Substring(start + tag.Length, end - start - tag.Length);
				string productCode = "", file = spec, content = "";
				if (spec.Contains(">>"))
				{
					productCode = spec.Substring(0, spec.IndexOf(">>")).Trim();
					file = spec.Substring(spec.IndexOf(">>") + 2).Trim();
				}
				_ResourceGet(ResourceCategory.ProductBrowserContentFileRaw, file, productCode, out content);
				buffer = buffer.Substring(0, start) + (content ?? "") + buffer.Substring(end + 1);
			}
			if (WebOperationContext.Current != null) WebOperationContext.Current.OutgoingResponse.ContentType = contentType;
			return buffer;
		}

		/// <summary>The report for Excel: its table as an .xls download (Excel opens HTML tables).</summary>
		private Stream _TableExcelLegacy(RestQueryDetails d)
		{
			if (!Library.QueryDataGet(_core, d)) return MessageError(d.errorMessage, "");
			string html = "<html><head><meta charset=\"utf-8\"></head><body>" + _DataTableHtml(d.dataResults) + "</body></html>";
			Library.TableExeclGroom(ref html, d.dataShowTitleInExport == RestQueryDetails.DataShowHeader.Yes);
			WebOperationContext.Current.OutgoingResponse.ContentType = "application/vnd.ms-excel";
			WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=\"" + (d.queryCode.Length > 0 ? d.queryCode : "report") + ".xls\"");
			return new MemoryStream(Encoding.UTF8.GetBytes(html));
		}

		/// <summary>The spreadsheet view: the page the workbook's web view makes from the item's stored workbook (or its linked file).</summary>
		private Stream _TableSpreadsheet(RestQueryDetails d)
		{
			string fileName = d.publishItem.excel.importFileName;
			if (d.publishItem.excel.buffer != null)
			{
				fileName = galrarix.Library.Files.TempPathGet(App.instance.idNo, true, "", ".xlsx");
				File.WriteAllBytes(fileName, d.publishItem.excel.buffer);
			}
			galrarix.Library.KendoExcelLib kendo = new galrarix.Library.KendoExcelLib();
			string html = kendo.ProcessWebPage(d.security.userDetails.userSessionID, d.security.userSessionId, _core, d.baseURL, fileName, kendo.ProcessHtmlMainGet(), d.publishItem.codeUnique, d.publishItem.title, d.publishItem.excel.options);
			if (d.publishItem.excel.buffer != null) File.Delete(fileName);
			return WebPageConvertToStream(html);
		}

		/// <summary>Signs the REST session out (engine session and sign-in) and goes to the sign-in page, which leads back to the page of the redirect.</summary>
		public Stream UserLogoff()
		{
			string usid = Library.UrlParamValueGet("usid", "");
			SessionItem item;
			if (usid.Length > 0 && _sessionList.FindId(usid, out item))
			{
				_sessionList.Remove(item);
				Guid id;
				if (Guid.TryParse(usid, out id)) _core.server.user.SessionClose(id);
			}
			WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Redirect;
			string redirect = RedirectUrlGet();
			WebOperationContext.Current.OutgoingResponse.Location = Library.UrlRootGet() + "UserLogon/" + (redirect.Length > 0 ? "?redirect=" + EncUrl(redirect) : "");
			return MessageInfo("Signed out", "", "");
		}

		/// <summary>The "process report": the query run with the posted parameters, shown as a plain table.</summary>
		private Stream _Process(Stream postData)
		{
			return _QueryPage(d => _TablePage(d, "text/html; charset=utf-8"), postData);
		}

		/// <summary>The data feed: the report's rows in the format the dfmt parameter names (XML by default).</summary>
		private Stream _DataSource(Stream postData)
		{
			return _QueryPage(d =>
			{
				galrarix.Query.Data.Results data = d.dataResults;
				List<int> cols = new List<int>();
				for (int c = 0; c < data.column.items.Count; c++)
					if (!data.column.items[c].hidden) cols.Add(c);
				Func<galrarix.Query.Data.RowItem, int, object> cell = (r, c) => c < r.cell.Count ? r.cell[c].value : null;
				string body, contentType = "application/json";
				Encoding encoding = new UTF8Encoding(false);
				switch (d.dataFormat)
				{
					case RestQueryDetails.DataFormat.JSON:
					case RestQueryDetails.DataFormat.JSONP:
					case RestQueryDetails.DataFormat.JSON_HIERARCHY:
						var objects = new List<Dictionary<string, object>>();
						foreach (galrarix.Query.Data.RowItem r in data.row.items)
						{
							var o = new Dictionary<string, object>();
							foreach (int c in cols) o[data.column.items[c].caption] = cell(r, c);
							objects.Add(o);
						}
						body = Newtonsoft.Json.JsonConvert.SerializeObject(objects);
						if (d.dataFormat == RestQueryDetails.DataFormat.JSONP)
						{
							body = Library.UrlParamValueGet("callback", d.postCollection, "callback", true) + "(" + body + ");";
							contentType = "application/javascript";
						}
						break;
					case RestQueryDetails.DataFormat.JSON_ARRAY:
					case RestQueryDetails.DataFormat.JSON_COLUMNS:
						var rows = new List<object[]>();
						foreach (galrarix.Query.Data.RowItem r in data.row.items) rows.Add(cols.ConvertAll(c => cell(r, c)).ToArray());
						var captions = cols.ConvertAll(c => data.column.items[c].caption);
						if (d.dataFormat == RestQueryDetails.DataFormat.JSON_COLUMNS)
							body = Newtonsoft.Json.JsonConvert.SerializeObject(new { columns = captions, rows = rows });
						else
						{
							rows.Insert(0, captions.ToArray());
							body = Newtonsoft.Json.JsonConvert.SerializeObject(rows);
						}
						break;
					case RestQueryDetails.DataFormat.CSV:
					case RestQueryDetails.DataFormat.CSV_ANSI:
					case RestQueryDetails.DataFormat.CSV_BOM:
					case RestQueryDetails.DataFormat.TEXT:
					case RestQueryDetails.DataFormat.TEXT2:
						bool csv = d.dataFormat.ToString().StartsWith("CSV");
						string sep = csv ? "," : "\t";
						Func<object, string> field = v =>
						{
							string t = galrarix.Library.Strings.FormatObject(v);
							return csv && (t.Contains(",") || t.Contains("\"") || t.Contains("\n")) ? "\"" + t.Replace("\"", "\"\"") + "\"" : t;
						};
						StringBuilder sb = new StringBuilder();
						if (d.dataShowHeader == RestQueryDetails.DataShowHeader.Yes)
							sb.Append(string.Join(sep, cols.ConvertAll(c => field(data.column.items[c].caption)))).Append("\r\n");
						foreach (galrarix.Query.Data.RowItem r in data.row.items)
							sb.Append(string.Join(sep, cols.ConvertAll(c => field(cell(r, c))))).Append("\r\n");
						body = sb.ToString();
						contentType = csv ? "text/csv" : "text/plain";
						if (d.dataFormat == RestQueryDetails.DataFormat.CSV_ANSI) encoding = Encoding.Default;
						if (d.dataFormat == RestQueryDetails.DataFormat.CSV_BOM) encoding = new UTF8Encoding(true);
						break;
					default:
						body = galrarix.Library.Serialize.XmlStringWrite(data);
						contentType = "text/xml";
						break;
				}
				WebOperationContext.Current.OutgoingResponse.ContentType = contentType + "; charset=" + encoding.WebName;
				byte[] preamble = encoding.GetPreamble(), bytes = encoding.GetBytes(body);
				MemoryStream ms = new MemoryStream();
				ms.Write(preamble, 0, preamble.Length);
				ms.Write(bytes, 0, bytes.Length);
				ms.Position = 0;
				return ms;
			}, postData);
		}
	}
}
