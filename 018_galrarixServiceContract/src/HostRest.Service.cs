using System;
using System.IO;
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
			string query = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.ToString();
			WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Redirect;
			WebOperationContext.Current.OutgoingResponse.Location = Library.UrlRootGet() + "Report/?query=" + listCode + (query.Length > 0 ? "&" + query : "");
			return MessageInfo(listCode, "", "");
		}

		public Stream List() { return _List("publishlist"); }
		public Stream ListDashPage() { return _List("dashpagelist"); }
		public Stream ListEntryForms() { return _List("entrylist"); }

		/// <summary>
		/// The entry form of a product table (productcode, tablecode, editid/editkey for a record): the table's
		/// writeback fields as inputs (ipf0, ipf1, ... as EntryFormPost reads them), posted to EntryFormPost.
		/// </summary>
		public Stream EntryForm()
		{
			RestEntryDetails edt = new RestEntryDetails(_sessionList);
			NameValueCollection query = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters;
			edt.postData = galrarix.Library.Strings.ConvertToStream(query.ToString());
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
			sb.Append("<form method=\"post\" action=\"" + EncHtml(Library.UrlRootGet() + "EntryFormPost/?" + query.ToString()) + "\">");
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
