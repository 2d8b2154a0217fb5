/*
 * Looks up a webhook item for a service code and returns null whenever nothing usable comes back.
 * The local route sends an HTTP GET to a webhook endpoint. The remote route asks a proxy and reads
 * its bytes as XML binary.
 */
namespace galrarix.Gateway.Server.Webhook;
public class Main 
{   
  Gateway.Main _gateway;
  Core _core;
  public Main(Gateway.Main gateway)
  { 
    _gateway = gateway;
    _core = gateway.coreLocal;
  }

  public galrarix.Types.Webhook.Item Find(System.Guid userSessionID, string serviceCode, galrarix.Types.Webhook.FindMode mode, string findThis)
  {
    try
    {  
      const string FUNCTION = nameof(Find); 
      int indx = _gateway.getTarget(serviceCode); 

      if (indx == -1) //local 
      {
        // The URL is built by swapping "Rest/" for "Webhook/" in the base URL, then appending the
        // function name. The pass value is the SHA-256 hash of the current UTC time to the minute,
        // so it changes every minute.
        string url = $"{galrarix.Query.Library.Publish.UrlBase("").Replace("Rest/", "Webhook/")}{FUNCTION}" + 
          $"?mode={mode.ToString()}&pass={galrarix.Library.Data.UrlEncode(galrarix.Library.Data.HashSHA256(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm")))}" +
          $"&code={galrarix.Library.Data.UrlEncode(findThis)}"; 
        string json = galrarix.Library.Misc.WebPageGet(url, "Windows", "", "application/json", false); 
        // A response with no '<' counts as no result, even though the variable is named json.
        if (json == null || json.Length == 0 || !json.Contains("<")) return null; 
        // The inner catch turns a parse failure into null without logging it.
        try { return new galrarix.Types.Webhook.Item().SerializeStringRead(json); }
        catch { return null; }
      }

      if (indx == -99) //Not found
        return null;

      _gateway.coreRemote.items[indx].ProxyAliveCheck();
      if (_gateway.coreRemote.items[indx].proxy.ServerWebhookFind(out var bytex, userSessionID, findThis, mode.ToString(), ""))
        return (galrarix.Types.Webhook.Item) galrarix.Library.Serialize.XmlBinaryRead(bytex, typeof(galrarix.Types.Webhook.Item), false);
      return null;
    }
    catch (System.Exception ex)
    {
      // Returning null here means callers cannot tell a failure apart from an item that was not
      // found.
      galrarix.Debug.Log.ShowError($"{GetType().FullName}.{System.Reflection.MethodBase.GetCurrentMethod().Name}", ex.Message);
      return null;
    }
  }
}
