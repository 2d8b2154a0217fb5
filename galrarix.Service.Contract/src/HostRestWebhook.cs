using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;

namespace galrarix.Service.Contract
{
	/// <summary>The webhook host's contract (webHttp, at ...Webhook/).</summary>
	[ServiceContract]
	public interface IHostRestWebhook
	{
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = "/Add", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Add(Stream postData);

		[OperationContract]
		[WebGet(UriTemplate = "/Find", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Find();
	}

	/// <summary>
	/// Incoming webhooks: a third party posts to Webhook/Add (?id=&amp;category=), the call is kept with its URL,
	/// headers and body, and product scripts look it up again (Gateway Webhook.Find locally through Webhook/Find,
	/// remotely through Host.ServerWebhookFind).
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class HostRestWebhook : IHostRestWebhook
	{
		/// <summary>How long a received webhook is kept.</summary>
		private static readonly TimeSpan _keep = TimeSpan.FromHours(24);
		private static readonly List<galrarix.Types.Webhook.Item> _items = new List<galrarix.Types.Webhook.Item>();

		public Stream Add(Stream postData)
		{
			IncomingWebRequestContext request = WebOperationContext.Current.IncomingRequest;
			var query = request.UriTemplateMatch.QueryParameters;
			byte[] body = null;
			if (postData != null)
				using (MemoryStream ms = new MemoryStream()) { postData.CopyTo(ms); body = ms.ToArray(); }
			StringBuilder header = new StringBuilder();
			foreach (string key in request.Headers.AllKeys)
				header.Append(key).Append(": ").Append(request.Headers[key]).Append("\r\n");
			string id = string.IsNullOrEmpty(query["id"]) ? Guid.NewGuid().ToString() : query["id"];
			galrarix.Types.Webhook.Item item = new galrarix.Types.Webhook.Item(id, query["category"] ?? "", request.UriTemplateMatch.RequestUri.ToString(), header.ToString(), body, DateTime.UtcNow);
			lock (_items)
			{
				_items.RemoveAll(i => i.id == id || DateTime.UtcNow - i.createdUtc > _keep);
				_items.Add(item);
			}
			WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
			return new MemoryStream(Encoding.UTF8.GetBytes("{\"id\":" + Newtonsoft.Json.JsonConvert.ToString(id) + "}"));
		}

		/// <summary>The stored webhook as XML; the caller proves itself with the SHA-256 of the current UTC minute.</summary>
		public Stream Find()
		{
			// Read from the request's own query: Mono's UriTemplate match empties a value holding an escaped "=" (the pass ends in one).
			var query = System.Web.HttpUtility.ParseQueryString(WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Query);
			string pass = query["pass"] ?? "";
			DateTime now = DateTime.UtcNow;
			if (pass != galrarix.Library.Data.HashSHA256(now.ToString("yyyy-MM-dd HH:mm")) && pass != galrarix.Library.Data.HashSHA256(now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm")))
			{
				WebOperationContext.Current.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.Forbidden;
				return new MemoryStream(new byte[0]);
			}
			galrarix.Types.Webhook.Item item = FindItem(query["mode"] ?? "", query["code"] ?? "");
			WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml";
			return new MemoryStream(Encoding.UTF8.GetBytes(item == null ? "" : item.SerializeStringWrite()));
		}

		/// <summary>The newest stored webhook that matches (mode: a Types.Webhook.FindMode name).</summary>
		public static galrarix.Types.Webhook.Item FindItem(string mode, string findThis)
		{
			galrarix.Types.Webhook.FindMode findMode;
			if (!Enum.TryParse(mode, true, out findMode)) findMode = galrarix.Types.Webhook.FindMode.Id;
			Func<galrarix.Types.Webhook.Item, bool> match;
			switch (findMode)
			{
				case galrarix.Types.Webhook.FindMode.Url: match = i => i.url.Equals(findThis, StringComparison.OrdinalIgnoreCase); break;
				case galrarix.Types.Webhook.FindMode.UrlPart: match = i => i.url.IndexOf(findThis, StringComparison.OrdinalIgnoreCase) >= 0; break;
				case galrarix.Types.Webhook.FindMode.Header: match = i => i.header.IndexOf(findThis, StringComparison.OrdinalIgnoreCase) >= 0; break;
				case galrarix.Types.Webhook.FindMode.Category: match = i => i.category.Equals(findThis, StringComparison.OrdinalIgnoreCase); break;
				default: match = i => i.id.Equals(findThis, StringComparison.OrdinalIgnoreCase); break;
			}
			lock (_items)
				return _items.Where(match).OrderByDescending(i => i.createdUtc).FirstOrDefault();
		}
	}
}
