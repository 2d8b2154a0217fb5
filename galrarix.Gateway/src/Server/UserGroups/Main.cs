/*
 * Fetches the user-group list for a service code. The index returned by getTarget picks the route:
 * the list is built from the gateway's local core, or it is requested from a remote proxy as bytes
 * and read back as XML binary. Any exception is shown to the user, and the method then returns an
 * empty list with false.
 */
namespace galrarix.Gateway.Server.UserGroups;
public class Main
{   
  Gateway.Main _gateway;

  public Main(Gateway.Main gateway)
  {
    _gateway = gateway;
  }
 
  public bool GetList(System.Guid userSessionID, string serviceCode, out galrarix.Types.UserGroup.List userGroupList)
  {
    try
    {  
      // Starting with an empty list means every false return also hands back an empty list, never
      // an unset one.
      userGroupList = new galrarix.Types.UserGroup.List();
      
      int indx = _gateway.getTarget(serviceCode); 
      if (indx == -1) //local
      { 
        galrarix.Server.UserGroup.List list = new galrarix.Server.UserGroup.List(_gateway.coreLocal);
        userGroupList = list.Transfer();
        return true;
      }

      // Any other index is treated as a position in coreRemote.items.
      if (indx == -99) return false; //Not found 

      // ProxyAliveCheck runs before every use of the remote proxy.
      _gateway.coreRemote.items[indx].ProxyAliveCheck();
      if (_gateway.coreRemote.items[indx].proxy.UserGroupListGet(out var bytex, userSessionID))
      {
        userGroupList = (galrarix.Types.UserGroup.List) galrarix.Library.Serialize.XmlBinaryRead(bytex, typeof(galrarix.Types.UserGroup.List), true);
        return true; 
      }

      return false;
    }
    catch (System.Exception ex)
    {
      // Which message is shown depends on two things: whether the exception text looks like a
      // remoting error, and whether the remote service was active.
      if (galrarix.Debug.Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
        galrarix.Debug.Log.ShowError($"{GetType().FullName}.{System.Reflection.MethodBase.GetCurrentMethod().Name}", $"The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n{ex.Message}");
      else
        galrarix.Debug.Log.ShowError($"{GetType().FullName}.{System.Reflection.MethodBase.GetCurrentMethod().Name}", $"Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n{ex.Message}");
      userGroupList = new galrarix.Types.UserGroup.List();
      return false;
    }
  }
}
