using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.ServiceModel.Web;
using System.Text;

namespace galrarix.Service.Contract
{
	/// <summary>The REST service's own control and sign-in pages.</summary>
	public partial class HostRest
	{
		/// <summary>Starts the engine now (System Database, products) so the first user does not wait; 014/020 call it after start.</summary>
		public Stream ServiceWakeUp()
		{
			string errorMessage;
			bool started = Library.Startup(_core, out errorMessage);
			WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain";
			return WebPageConvertToStream(started ? "Started " + _serviceStartTime.ToString("s") + " products " + _core.product.items.Count : "Failed " + errorMessage);
		}

		/// <summary>Stops the engine's threads (task polling, product shutdown events) before the host program ends (014/020 Stop).</summary>
		public Stream ServiceThreadShutdown()
		{
			bool stopped = !_core.server.alreadyStarted || _core.server.Shutdown();
			WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain";
			return WebPageConvertToStream(stopped ? "Stopped" : "Failed");
		}

		/// <summary>
		/// The sign-in page: asks for user and password, signs in with the engine and goes back to the page that sent
		/// the user here (redirect) with the new session (usid).
		/// </summary>
		public Stream UserLogon()
		{
			string user = Library.UrlParamValueGet("user", ""), password = Library.UrlParamValueGet("password", "");
			string redirect = RedirectUrlGet(), errorMessage = "";
			if (user.Length > 0)
			{
				if (!Library.Startup(_core, out errorMessage)) return MessageError("Failed to Connect", errorMessage);
				galrarix.Types.User.Details details;
				string addressIP = Library.AdddressIpGet();
				if (_core.server.user.SessionCreate(user, password, "", "", Library._sessionTimeOutMinutes.secureAccess, App.AppID.Rest, "", addressIP, "", out details))
				{
					SessionItem item = new SessionItem(details, "", addressIP, "");
					item.deadWood = false;
					_sessionList.Add(item);
					if (redirect.Length == 0) redirect = Library.UrlRootGet();
					WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Redirect;
					WebOperationContext.Current.OutgoingResponse.Location = redirect + (redirect.Contains("?") ? "&" : "?") + "usid=" + EncUrl(item.id);
					return MessageInfo("Signed in", user, "");
				}
				errorMessage = "The user or password is not valid";
			}
			string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Sign In</title></head><body><h2>" + EncHtml(GetServiceDesc()) + "</h2>"
				+ (errorMessage.Length > 0 ? "<p style=\"color:#b00\">" + EncHtml(errorMessage) + "</p>" : "")
				+ "<form method=\"get\"><input type=\"hidden\" name=\"redirect\" value=\"" + EncHtml(redirect) + "\">"
				+ "<p><label>User <input name=\"user\" value=\"" + EncHtml(user) + "\" autofocus></label></p>"
				+ "<p><label>Password <input type=\"password\" name=\"password\"></label></p>"
				+ "<p><input type=\"submit\" value=\"Sign In\"></p></form></body></html>";
			return WebPageConvertToStream(html);
		}

		/// <summary>The lists the status page links to (published reports, dashboard pages, entry forms): the report pages with the list as their query.</summary>
		private Stream _List(string listCode)
		{
			string query = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Query.TrimStart('?');
			WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Redirect;
			WebOperationContext.Current.OutgoingResponse.Location = Library.UrlRootGet() + "Report/?query=" + listCode + (query.Length > 0 ? "&" + query : "");
			return MessageInfo(listCode, "", "");
		}

		public Stream List() { return _List("publishlist"); }
		public Stream ListDashPage() { return _List("dashpagelist"); }
		public Stream ListEntryForms() { return _List("entrylist"); }

		/// <summary>
		/// A dashboard page (DashPage/?query=group.code, the address the page editor gives): signed in as the page's
		/// security asks (the dashboard loader of QueryDetailsGet), then its title and each tile's title and content in a
		/// frame at the tile's position and size.
		/// </summary>
		public Stream DashPage()
		{
			RestQueryDetails d = new RestQueryDetails(_sessionList);
			string errorMessage;
			if (!Library.Startup(_core, out errorMessage)) return MessageError("Failed to Connect", errorMessage);
			switch (Library.QueryDetailsGet(_core, d, true, true))
			{
				case Library.QueryDetailsStatus.Ok:
					break;
				case Library.QueryDetailsStatus.SignInRequired:
					return UserSessionCheck(_core, d.baseURL, d.security);
				default:
					return MessageError(d.errorMessage, "");
			}
			string root = Library.UrlRootGet();
			galrarix.Schema.Dash.PageItemJson page = new galrarix.Schema.Dash.PageItemJson();
			page.TransferImport(root, d.dashPageItem);
			StringBuilder sb = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + EncHtml(page.title) + "</title></head><body style=\"margin:0\"><h2>" + EncHtml(page.title) + "</h2><div style=\"position:relative\">");
			foreach (galrarix.Schema.Dash.TileItemJson tile in page.tileList)
			{
				// Links into this service are kept relative to its root ("/Report/?query=..."): made whole and given the session.
				string url = tile.contentUrl ?? "";
				if (url.Length > 0 && !url.Contains("://")) url = root + (url.StartsWith("/") ? url.Substring(1) : url);
				if (url.StartsWith(root, StringComparison.OrdinalIgnoreCase)) url = Library.ResolveSystemRestUsid(url, d.security);
				sb.Append("<div style=\"position:absolute;top:" + tile.initTop + "px;left:" + tile.initLeft + "px;width:" + tile.initWidth + "px;height:" + tile.initHeight + "px;display:flex;flex-direction:column\">");
				if (!tile.titleHide) sb.Append("<div>" + EncHtml(tile.title) + "</div>");
				sb.Append("<iframe src=\"" + EncHtml(url) + "\" style=\"flex:1;border:1px solid #ccc\"></iframe></div>");
			}
			return WebPageConvertToStream(sb.Append("</div></body></html>").ToString());
		}

		/// <summary>
		/// The entry form of a product table (productcode, tablecode, editid/editkey for a record): the table's
		/// writeback fields as inputs (ipf0, ipf1, ... as EntryFormPost reads them), posted to EntryFormPost.
		/// </summary>
		public Stream EntryForm()
		{
			RestEntryDetails edt = new RestEntryDetails(_sessionList);
			// The request's own query (Mono's QueryParameters.ToString() gives the collection's type name).
			string query = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Query.TrimStart('?');
			edt.postData = galrarix.Library.Strings.ConvertToStream(query);
			string errorMessage;
			if (!Library.Startup(_core, out errorMessage)) return MessageError("Failed to Connect", errorMessage);
			switch (Library.EntryDetailsGet(_core, edt, false))
			{
				case Library.QueryDetailsStatus.Ok:
					break;
				case Library.QueryDetailsStatus.SignInRequired:
					return UserSessionCheck(_core, edt.baseURL, edt.security);
				default:
					return MessageError(edt.errorMessage, "");
			}
			string title = edt.tableItem == null ? edt.tableCode : edt.tableItem.description.getText();
			StringBuilder sb = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + EncHtml(title) + "</title></head><body><h2>" + EncHtml(title) + "</h2>");
			sb.Append("<form method=\"post\" action=\"" + EncHtml(Library.UrlRootGet() + "EntryFormPost/?" + query) + "\">");
			for (int z = 0; z < edt.displayList.items.Count; z++)
			{
				galrarix.Types.Writeback.DisplayItem item = edt.displayList.items[z];
				string value = galrarix.Library.Strings.FormatObject(item.value ?? item.defaultValue);
				if (item.isHidden || !item.visible)
				{
					sb.Append("<input type=\"hidden\" name=\"ipf" + z + "\" value=\"" + EncHtml(value) + "\">");
					continue;
				}
				sb.Append("<p><label>" + EncHtml(item.description) + (item.isMandatory ? " *" : "") + " <input name=\"ipf" + z + "\" value=\"" + EncHtml(value) + "\"" + (item.isReadyOnly || item.isLocked || item.isIdentity ? " readonly" : "") + "></label></p>");
			}
			sb.Append("<p><input type=\"submit\" value=\"Save\"></p></form></body></html>");
			return WebPageConvertToStream(sb.ToString());
		}

		/// <summary>The status page's Help link: the online help of the service, the topic the Service Manager's Help button opens (Help.Category.Service).</summary>
		public Stream Help()
		{
			WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Redirect;
			WebOperationContext.Current.OutgoingResponse.Location = galrarix.Library.Help.urlOnline + "service.htm";
			return new MemoryStream(new byte[0]);
		}

		/// <summary>A date filter's lookup (the prompt's calendar button): the same lookup of the filter's values as the Table page gives.</summary>
		public Stream LookupDate()
		{
			return Table();
		}

		/// <summary>The report's rows as an RSS 2.0 feed.</summary>
		public Stream Rss()
		{
			return _QueryPage(d => _Feed(d, new System.ServiceModel.Syndication.Rss20FeedFormatter(_FeedGet(d)), "application/rss+xml"));
		}

		/// <summary>The report's rows as an Atom 1.0 feed.</summary>
		public Stream Atom()
		{
			return _QueryPage(d => _Feed(d, new System.ServiceModel.Syndication.Atom10FeedFormatter(_FeedGet(d)), "application/atom+xml"));
		}

		/// <summary>A feed of the report: one item a row, its title the first visible column, its content the row's columns.</summary>
		private System.ServiceModel.Syndication.SyndicationFeed _FeedGet(RestQueryDetails d)
		{
			_ReportTagsTitlesSet(d);
			string title = d.overrideTitle.Length > 0 ? d.overrideTitle : d.publishItem.title;
			Uri link = new Uri(Library.RedirectBaseURL(d.baseURL, "Report", "query=" + EncUrl(d.queryCode), true));
			List<System.ServiceModel.Syndication.SyndicationItem> items = new List<System.ServiceModel.Syndication.SyndicationItem>();
			galrarix.Query.Data.Results data = d.dataResults;
			for (int r = 0; r < data.row.items.Count; r++)
			{
				StringBuilder content = new StringBuilder();
				string itemTitle = null;
				for (int c = 0; c < data.column.items.Count && c < data.row.items[r].cell.Count; c++)
				{
					if (data.column.items[c].hidden) continue;
					string value = galrarix.Library.Strings.FormatObject(data.row.items[r].cell[c].value);
					if (itemTitle == null) itemTitle = value;
					content.Append(data.column.items[c].caption.Length > 0 ? EncHtml(data.column.items[c].caption) + ": " : "").Append(EncHtml(value)).Append("<br/>");
				}
				items.Add(new System.ServiceModel.Syndication.SyndicationItem(itemTitle ?? "", content.ToString(), link, d.queryCode + "/" + r, DateTimeOffset.Now));
			}
			return new System.ServiceModel.Syndication.SyndicationFeed(title, GetServiceDesc(), link, items);
		}

		private Stream _Feed(RestQueryDetails d, System.ServiceModel.Syndication.SyndicationFeedFormatter formatter, string contentType)
		{
			MemoryStream stream = new MemoryStream();
			using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, new System.Xml.XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
				formatter.WriteTo(writer);
			stream.Position = 0;
			WebOperationContext.Current.OutgoingResponse.ContentType = contentType + "; charset=utf-8";
			return stream;
		}

		/// <summary>An application icon by its key (icode), as PNG: the status and report pages' images.</summary>
		public Stream Image()
		{
			System.Drawing.Image image = galrarix.Library.Icons.GetImage(Library.UrlParamValueGet("icode", ""));
			if (image == null)
			{
				WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotFound;
				return new MemoryStream(new byte[0]);
			}
			MemoryStream png = new MemoryStream();
			image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
			png.Position = 0;
			WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
			return png;
		}
	}
}
