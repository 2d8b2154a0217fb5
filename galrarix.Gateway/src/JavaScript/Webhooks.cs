/*
 * Lets scripts look up one webhook by id, full URL, part of a URL, header or category. Each call
 * passes the matching FindMode and value to the server's webhook Find for the current session. The
 * one-argument overloads pass an empty service code, not the one in the context, and Get performs
 * the same lookup as FindId.
 */
using System;

using galrarix.Library;
using galrarix.Types;

namespace galrarix.Gateway.JavaScript
{
  using Webhook = galrarix.Types.Webhook;
  public class Webhooks
  {
    /// <summary>
    /// Supplies the gateway and session id for every lookup; it is set once by the constructor.
    /// </summary>
    AppContext context;

    public Webhooks(AppContext context)
    {
      this.context = context;
    }


    //------------------------------------------------------------------------------------------------------------------
    public Webhook.Item Get(string id)
    {
      // Goes through FindId with an empty service code, so Get and FindId return the same item for
      // the same id.
      return this.FindId("", id); // same as find
    }

    public Webhook.Item Get(string serviceCode, string id)
    {
      return this.context.gateway.server.webhook.Find(context.userSessionID, serviceCode, Webhook.FindMode.Id, id); // same as find
    }

    public Webhook.Item FindId(string id)
    {
      return this.FindId("", id);
    }

    public Webhook.Item FindId(string serviceCode, string id)
    {
      // Whatever the server's Find returns, including null, is handed to the script unchanged.
      return this.context.gateway.server.webhook.Find(context.userSessionID, serviceCode, Webhook.FindMode.Id, id);
    }

    public Webhook.Item FindUrl(string url)
    {
      return this.FindUrl("", url);
    }

    public Webhook.Item FindUrl(string serviceCode, string url)
    {
      return this.context.gateway.server.webhook.Find(context.userSessionID, serviceCode, Webhook.FindMode.Url, url);
    }

    public Webhook.Item FindUrlPartMatch(string urlPart)
    {
      return this.FindUrlPartMatch("", urlPart);
    }

    public Webhook.Item FindUrlPartMatch(string serviceCode, string urlPart)
    {
      // UrlPart mode is used here for partial matches, whereas FindUrl uses Url for the full
      // address.
      return this.context.gateway.server.webhook.Find(context.userSessionID, serviceCode, Webhook.FindMode.UrlPart, urlPart);
    }

    public Webhook.Item FindHeader(string header)
    {
      return this.FindHeader("", header);
    }

    public Webhook.Item FindHeader(string serviceCode, string header)
    {
      return this.context.gateway.server.webhook.Find(context.userSessionID, serviceCode, Webhook.FindMode.Header, header);
    }

    public Webhook.Item FindCategory(string category)
    {
      return this.FindCategory("", category);
    }

    public Webhook.Item FindCategory(string serviceCode, string category)
    {
      return this.context.gateway.server.webhook.Find(context.userSessionID, serviceCode, Webhook.FindMode.Category, category);
    }






  }
}
