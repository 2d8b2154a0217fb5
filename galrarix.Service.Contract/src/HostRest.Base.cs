using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// The REST host's state and the helpers its pages share: the engine core, the REST sign-ins, messages, encoding
	/// and stream conversion.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public partial class HostRest : IHostRest, IDisposable
	{
		private Core _core;
		private SessionList _sessionList = new SessionList();
		private DateTime _serviceStartTime = DateTime.Now;
		private bool _indexCheckDone, _indexCheckFailed;
		private Dictionary<string, byte[]> _resourceCacheList = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		private bool _resourceGetFaviconOverrideCheckDone;
		private string _resourceGetFaviconOverridePath = "";

		public HostRest()
		{
			this._core = new Core();
			this._core.silentRunning = true;  // no message boxes in a service
			if (galrarix.Debug.Log.sourceApplication.Length == 0)
				galrarix.Debug.Log.sourceApplication = "galrarix.Service REST";
		}

		~HostRest()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			try
			{
				if (this._core != null && this._core.server.alreadyStarted)
					this._core.server.Shutdown();
			}
			catch { }
			this._core = null;
		}

		#region Page helpers

		private static string EncUrl(string value) { return Library.EncUrl(value); }
		private static string EncJS(string buffer) { return Library.EncJS(buffer ?? ""); }
		private static string EncHtml(string buffer) { return Library.EncHtml(buffer ?? ""); }
		private static string EncHtml(string buffer, bool doHtmlEncode) { return Library.EncHtml(buffer ?? "", doHtmlEncode); }
		private static string EncHtmlSub(string buffer, string tagKey, string value) { return Library.EncHtmlSub(buffer, tagKey, value ?? ""); }

		/// <summary>Escapes a value for use inside a JSON string literal.</summary>
		private static string EncJSON(string value)
		{
			if (string.IsNullOrEmpty(value)) return "";
			return Newtonsoft.Json.JsonConvert.ToString(value).Trim('"');
		}

		private static string FormatObject(object value) { return galrarix.Library.Strings.FormatObject(value); }

		/// <summary>An html page as the response stream.</summary>
		private Stream WebPageConvertToStream(string html)
		{
			if (WebOperationContext.Current != null && string.IsNullOrEmpty(WebOperationContext.Current.OutgoingResponse.ContentType))
				WebOperationContext.Current.OutgoingResponse.ContentType = "text/html; charset=utf-8";
			return new MemoryStream(Encoding.UTF8.GetBytes(html ?? ""));
		}

		/// <summary>
		/// A file as the response stream (content type already set by the caller). Binary files go out as they are,
		/// text files as UTF-8; cached files are kept in memory and let the browser cache them.
		/// </summary>
		private Stream WebPageConvertToStreamFile(string path, Dictionary<string, byte[]> cacheList, bool isBinary, bool cache)
		{
			byte[] data = null;
			lock (cacheList)
				if (cache && cacheList.TryGetValue(path, out data))
					return new MemoryStream(data);
			string fullPath = path.Replace('\\', Path.DirectorySeparatorChar);
			if (!File.Exists(fullPath))
			{
				if (WebOperationContext.Current != null) WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotFound;
				return new MemoryStream(new byte[0]);
			}
			data = isBinary ? File.ReadAllBytes(fullPath) : Encoding.UTF8.GetBytes(File.ReadAllText(fullPath));
			if (cache)
			{
				lock (cacheList) cacheList[path] = data;
				if (WebOperationContext.Current != null) WebOperationContext.Current.OutgoingResponse.Headers.Add("Cache-Control", "public, max-age=86400");
			}
			return new MemoryStream(data);
		}

		private Stream MessagePage(string title, string message, string detail, bool isError)
		{
			string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + EncHtml(title) + "</title></head><body>"
				+ "<h2" + (isError ? " style=\"color:#b00\"" : "") + ">" + EncHtml(title) + "</h2>"
				+ (string.IsNullOrEmpty(message) ? "" : "<p>" + EncHtml(message) + "</p>")
				+ (string.IsNullOrEmpty(detail) ? "" : "<p><small>" + EncHtml(detail) + "</small></p>")
				+ "</body></html>";
			if (WebOperationContext.Current != null) WebOperationContext.Current.OutgoingResponse.ContentType = "text/html; charset=utf-8";
			return WebPageConvertToStream(html);
		}

		/// <summary>An error page (the request failed).</summary>
		private Stream MessageError(string title, string message)
		{
			return MessagePage(title, message, "", true);
		}

		private Stream MessageError(string title, string message, string detail)
		{
			return MessagePage(title, message, detail, true);
		}

		/// <summary>An information page.</summary>
		private Stream MessageInfo(string title, string message, string detail)
		{
			return MessagePage(title, message, detail, false);
		}

		/// <summary>Sends the browser to the sign-in page, which comes back to the requested page once signed in.</summary>
		private Stream UserSessionCheck(Core core, string baseURL, RestSecurityDetails security)
		{
			string logonUrl = Library.RedirectBaseURL(baseURL, "UserLogon", "redirect=" + Library.EncRedirectUrl(baseURL), true);
			WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Redirect;
			WebOperationContext.Current.OutgoingResponse.Location = logonUrl;
			return MessageInfo("Sign In", "Sign in to continue", logonUrl);
		}

		/// <summary>The page that asks for the access code (or the two-factor code) the report requires.</summary>
		private Stream _UserAccessCode(string languageCode, bool loginTwoFactor, string errorMessage)
		{
			string field = loginTwoFactor ? "twofactorcode" : "accesscode";
			string label = _core.localization.GetTextLang(loginTwoFactor ? "TwoFactorCode" : "AccessCode", languageCode);
			string action = Library.UrlBaseAddressGet();
			string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + EncHtml(label) + "</title></head><body>"
				+ (string.IsNullOrEmpty(errorMessage) ? "" : "<h3>" + EncHtml(errorMessage) + "</h3>")
				+ "<form method=\"get\" action=\"" + EncHtml(action) + "\"><label>" + EncHtml(label) + " <input type=\"password\" name=\"" + field + "\" autofocus></label>"
				+ " <input type=\"submit\" value=\"OK\"></form></body></html>";
			return WebPageConvertToStream(html);
		}

		private static string UserAgentGet()
		{
			try { return (WebOperationContext.Current.IncomingRequest.UserAgent ?? "").ToLower(); }
			catch { return ""; }
		}

		/// <summary>The browser family the page is laid out for: "safari", "chrome", "firefox", "ie", "edge" or "".</summary>
		private string DeviceTypeGet()
		{
			string ua = UserAgentGet();
			if (ua.Contains("edge/") || ua.Contains("edg/")) return "edge";
			if (ua.Contains("chrome/") || ua.Contains("crios/")) return "chrome";
			if (ua.Contains("firefox/")) return "firefox";
			if (ua.Contains("msie") || ua.Contains("trident/")) return "ie";
			if (ua.Contains("safari/")) return "safari";
			return "";
		}

		private bool DeviceIsApple()
		{
			string ua = UserAgentGet();
			return ua.Contains("iphone") || ua.Contains("ipad") || ua.Contains("ipod");
		}

		private bool DeviceIsTouch()
		{
			string ua = UserAgentGet();
			return DeviceIsApple() || ua.Contains("android") || ua.Contains("mobile") || ua.Contains("touch");
		}

		/// <summary>Adds the page's auto refresh (the URL's refresh seconds win over the report's).</summary>
		private string RefreshPageRateSet(RestQueryDetails d, string page, int refreshSeconds)
		{
			int seconds = d.overrideRefreshSeconds > 0 ? d.overrideRefreshSeconds : refreshSeconds;
			if (seconds <= 0 || page.Contains("http-equiv=\"refresh\"")) return page;
			string meta = "<meta http-equiv=\"refresh\" content=\"" + seconds + "\">";
			int i = page.IndexOf("<head>", StringComparison.OrdinalIgnoreCase);
			return i >= 0 ? page.Insert(i + 6, meta) : meta + page;
		}

		#endregion
	}
}
