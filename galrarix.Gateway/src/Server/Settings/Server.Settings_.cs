/*
 * Routes reads and writes of named settings either to the local core's settings store or, through
 * a proxy, to a remote service. The target comes from _gateway.getTarget: -1 means local, -99
 * means no target and yields the default or false, and any other value indexes coreRemote.items.
 * Product settings are keyed with the prefix from GetCode, and global settings with "Def.Global.".
 * Remote calls exchange settings as XML bytes, each after ProxyAliveCheck. Exceptions are never
 * rethrown: each method shows an error dialog, worded by whether the message looks like a remoting
 * error while remote is active, and returns a default.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

using galrarix.Library;
using galrarix.Server;

namespace galrarix.Gateway.Server.Settings
{
    public class Main
    { 
        /// <summary>
        /// Gateway that supplies getTarget, the local core and the remote service list.
        /// </summary>
        Gateway.Main _gateway;

        public Main(Gateway.Main gateway)
        {
            _gateway = gateway;
        }
        /// <summary>
        /// Builds the product namespace prefix from the trimmed code; for example, "Sales" gives
        /// "galrarix.Sales.", and an empty product code gives no prefix.
        /// </summary>
        public string GetCodePrefix(string productCode)
        {
            if(productCode.Length>0)
            {
                return "galrarix." + productCode.Trim() + ".";
            }

            return "";

        }
        /// <summary>
        /// For example, ("Sales", "Theme") gives "galrarix.Sales.Theme", while ("", "Theme") gives
        /// "Theme" unchanged, which is how callers address unprefixed keys.
        /// </summary>
        public string GetCode(string productCode, string code)
        {
            string codePrefix = GetCodePrefix(productCode);

            if (codePrefix.Length > 0)
            {
                return codePrefix  + code;
            }

            return code;
        }
        /// <summary>
        /// companyItem starts as an empty item, so an unknown service (-99) or a remote call that
        /// returns false leaves that empty item. The local branch hands out the local store's own
        /// item object.
        /// </summary>
        public void CompanyDetailsGet(Guid userSessionID, string serviceCode, out galrarix.Schema.Company.Item companyItem)
        {
            companyItem = new galrarix.Schema.Company.Item();

            try
            {
                int iService = _gateway.getTarget(serviceCode);

                if (iService == -1)
                { 
                    if (_gateway.coreLocal.server.company.item == null)
                    {
                        // The local company record is loaded only when it is first needed.
                        _gateway.coreLocal.server.company.Load();
                    }
                    
                    companyItem  = _gateway.coreLocal.server.company.item;
                   
                }
                else
                {
                    if (iService == -99)
                    {
                        return;
                    }

                    byte[] retVal;

                    _gateway.coreRemote.items[iService].ProxyAliveCheck();

                    if (_gateway.coreRemote.items[iService].proxy.ServerSettingsCompanyGet(out retVal, userSessionID) == true)
                    {
                        companyItem = (galrarix.Schema.Company.Item)galrarix.Library.Serialize.XmlBinaryRead(retVal, typeof(galrarix.Schema.Company.Item), true);
                    }
                }
            }
            catch (System.Exception error)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, error.Message);

                // Keeps the out value non-null after a failure.
                if (companyItem == null)
                {
                    companyItem = new galrarix.Schema.Company.Item();
                }       
            }
        }
        /// <summary>
        /// Returns all global settings with "Def.Global." removed from each code; for example,
        /// "Def.Global.Theme" becomes "Theme", the short form that GlobalValueFind and
        /// GlobalValueUpdate take. An unknown service or a failed remote lookup yields an empty
        /// list.
        /// </summary>
        public galrarix.Server.Settings.List GlobalValueList(Guid userSessionID, string serviceCode)
        {
            try
            {
                int iService = _gateway.getTarget(serviceCode);

                if (iService == -1)
                {
                    galrarix.Server.Settings.List serverResp = _gateway.coreLocal.server.settings.FindLike("Def.Global.%");

                    foreach (galrarix.Server.Settings.Item sItem in serverResp.items)
                    {
                        if (sItem.encrypt == true)
                        {
                            try
                            {
                                sItem.code = sItem.code.Replace("Def.Global.", "");
                            }
                            catch { }
                        }
                        else
                        {
                            sItem.code = sItem.code.Replace("Def.Global.", "");
                        }
                    }

                    return serverResp;
                }

                else if(iService == -99)
                {
                    // No target gives an empty list rather than null.
                    return new galrarix.Server.Settings.List();
                }
                else
                {                   
                    byte[] retVal;

                    _gateway.coreRemote.items[iService].ProxyAliveCheck();

                    // "Def.Global.%" is a wildcard pattern that matches every key in the global
                    // namespace.
                    if (_gateway.coreRemote.items[iService].proxy.ServerSettingsFindLike(out retVal, userSessionID, "Def.Global.%") == true)
                    {
                        galrarix.Server.Settings.List serverResp = (galrarix.Server.Settings.List)galrarix.Library.Serialize.XmlBinaryRead(retVal, typeof(galrarix.Server.Settings.List), true);
                        
                        foreach (galrarix.Server.Settings.Item sItem in serverResp.items)
                        {
                            sItem.code = sItem.code.Replace("Def.Global.", "");
                        }

                        return serverResp;
                    }

                    return new galrarix.Server.Settings.List();
                }
            }
            catch (System.Exception error)
            {
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }
                
                return new galrarix.Server.Settings.List();
            }
        }
        /// <summary>
        /// Stores a user name and password for a mode as encrypted, unprefixed settings. The mode
        /// loses its dots and gains a leading dot: "Mail.Out" gives
        /// "System.Settings.OfficeAsService.MailOut.User" and ".Pwd", and an empty mode gives
        /// "System.Settings.OfficeAsService.User".
        /// </summary>
        public void OfficeAsServiceSet(Guid userSessionID, string serviceCode, string mode, string userName, string userPwd)
        {
            if (mode.Length > 0)
            {
                mode = "." + mode.Replace(".", "");
            }

            // An empty productCode keeps the key unprefixed, matching what OfficeAsServiceGet
            // reads through Find.
            Update(userSessionID, serviceCode, "", "System.Settings.OfficeAsService" + mode + ".User", true, userName);
            Update(userSessionID, serviceCode, "", "System.Settings.OfficeAsService" + mode + ".Pwd", true, userPwd);
        }
        /// <summary>
        /// Builds the mode part as OfficeAsServiceSet does, and returns true only when both the
        /// name and the password are non-blank.
        /// </summary>
        public bool OfficeAsServiceGet(Guid userSessionID, string serviceCode, string mode, out string userName, out string userPwd)
        {
            userName = "";
            userPwd = "";

            if (mode.Length > 0)
            {
                mode = "." + mode.Replace(".", "");
            }

            // A name found in the global namespace is moved: both values are rewritten as
            // encrypted unprefixed settings and the global copies are removed, so later calls read
            // them through Find in the else branch.
            userName = GlobalValueFind(userSessionID, serviceCode, "System.Settings.OfficeAsService" + mode + ".User", "").ToString();
            if (userName.Length > 0)
            {
                userPwd = GlobalValueFind(userSessionID, serviceCode, "System.Settings.OfficeAsService" + mode + ".Pwd", "").ToString();

                Update(userSessionID, serviceCode, "", "System.Settings.OfficeAsService" + mode + ".User", true, userName);
                Update(userSessionID, serviceCode, "", "System.Settings.OfficeAsService" + mode + ".Pwd", true, userPwd);

                GlobalValueRemove(userSessionID, serviceCode, "System.Settings.OfficeAsService" + mode + ".User");
                GlobalValueRemove(userSessionID, serviceCode, "System.Settings.OfficeAsService" + mode + ".Pwd");
            }
            else
            {
                // Without a global name, the unprefixed key is read, and the password is read only
                // when a name exists.
                userName = Find(userSessionID, serviceCode, "", "System.Settings.OfficeAsService" + mode + ".User", "").ToString();
                if (userName.Length > 0)
                {
                    userPwd = Find(userSessionID, serviceCode, "", "System.Settings.OfficeAsService" + mode + ".Pwd", "").ToString();
                }               
            }


            // Values made only of whitespace count as missing.
            if (userName.Trim().Length == 0 || userPwd.Trim().Length == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Looks up one global setting by its short code and adds "Def.Global." itself. A null or
        /// blank code, an unknown service, a missing remote value or any exception returns
        /// defaultValue. The local store is given defaultValue for its own handling of a miss.
        /// </summary>
        public object GlobalValueFind(Guid userSessionID, string serviceCode, string code, object defaultValue)
        {
            try
            {

                if (code == null || code.Trim().Length == 0)
                {
                    return defaultValue;
                }

                int iService = _gateway.getTarget(serviceCode);

                if (iService == -1)
                {
                    return _gateway.coreLocal.server.settings.Find("Def.Global." + code, defaultValue);
                }
                else if (iService == -99)
                {
                    return defaultValue;
                }
                else
                {
                    _gateway.coreRemote.items[iService].ProxyAliveCheck();

                    byte[] retVal;
                    // The remote service returns the whole settings item as XML bytes; only its
                    // value is handed back.
                    if (_gateway.coreRemote.items[iService].proxy.ServerSettingsFind(out retVal, userSessionID, "Def.Global." + code) == true)
                    {
                        galrarix.Server.Settings.Item settingItem = (galrarix.Server.Settings.Item)Serialize.XmlBinaryRead(retVal, typeof(galrarix.Server.Settings.Item), true);
                        return settingItem.value;
                    }
                    return defaultValue;
                }
            }
            catch (System.Exception error)
            {
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }
               
            }
            return defaultValue;
        }
        /// <summary>
        /// Same lookup as GlobalValueFind, but in the product namespace built by GetCode, so an
        /// empty productCode reads the code as given.
        /// </summary>
        public object Find(Guid userSessionID, string serviceCode, string productCode, string code, object defaultValue)
        {
            try
            {
                int iService = _gateway.getTarget(serviceCode);

                if (code.Trim().Length == 0)
                {
                    return defaultValue;
                }

                if (iService == -1)
                {
                    return _gateway.coreLocal.server.settings.Find(GetCode(productCode, code), defaultValue);
                }
                else if (iService == -99)
                {
                    return defaultValue;
                }
                else
                {
                    _gateway.coreRemote.items[iService].ProxyAliveCheck();

                    byte[] retVal;
                    if (_gateway.coreRemote.items[iService].proxy.ServerSettingsFind(out retVal, userSessionID, GetCode(productCode, code)) == true)
                    {
                        galrarix.Server.Settings.Item settingItem = (galrarix.Server.Settings.Item)Serialize.XmlBinaryRead(retVal, typeof(galrarix.Server.Settings.Item), true);
                        return settingItem.value;
                    }
                    return defaultValue;
                }
            }
            catch (System.Exception error)
            {
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }
            }

            return defaultValue;
        }
        /// <summary>
        /// Returns the settings whose keys match a pattern. A pattern without "%" gets one
        /// appended, so "Sales.Theme" becomes "Sales.Theme%" and acts as a prefix match. An unknown
        /// service, a failed remote lookup or an exception gives an empty list.
        /// </summary>
        public galrarix.Server.Settings.List FindLike(Guid userSessionID, string serviceCode, string targetCode)
        {
            try
            {
                int iService = _gateway.getTarget(serviceCode);
                if (targetCode.Contains("%") == false)
                {
                    targetCode += "%";
                }

                if (iService == -1)
                {
                    return _gateway.coreLocal.server.settings.FindLike(targetCode);
                }
                else if (iService == -99)
                {
                    return new galrarix.Server.Settings.List();
                }
                else
                {
                    _gateway.coreRemote.items[iService].ProxyAliveCheck();

                    byte[] retVal;
                    if (_gateway.coreRemote.items[iService].proxy.ServerSettingsFindLike(out retVal, userSessionID, targetCode) == true)
                    {
                        return (galrarix.Server.Settings.List)Serialize.XmlBinaryRead(retVal, typeof(galrarix.Server.Settings.List), true);
                    }
                    return new galrarix.Server.Settings.List();
                }
            }
            catch (System.Exception error)
            {
                
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }
            }

            return new galrarix.Server.Settings.List();
        }
        /// <summary>
        /// Builds the pattern with GetCode first; for example, ("Sales", "Ui.") searches
        /// "galrarix.Sales.Ui.%".
        /// </summary>
        public galrarix.Server.Settings.List FindLike(Guid userSessionID, string serviceCode, string productCode, string code)
        {
            return FindLike(userSessionID, serviceCode, GetCode(productCode, code));
        }
        /// <summary>
        /// Deletes a global setting, or several when the code holds "%". A blank code or a lone "%"
        /// is refused with false, so a single call cannot match the whole global namespace.
        /// </summary>
        public bool GlobalValueRemove(Guid userSessionID, string serviceCode, string code)
        {
            try
            {
                if (code == null || code.Trim().Length == 0 || code.Trim().Equals("%") == true)
                {
                    return false;
                }

                int iService = _gateway.getTarget(serviceCode);
                string oCode = "Def.Global." + code;
                if (iService == -1)
                {
                    // The second argument tells the local store whether the key holds a "%"
                    // wildcard; the remote call receives only the key.
                    return _gateway.coreLocal.server.settings.Remove(oCode, oCode.Contains("%")); 
                }
                else if (iService == -99)
                {
                    return false;
                }
                else
                {
                    _gateway.coreRemote.items[iService].ProxyAliveCheck();
                    return _gateway.coreRemote.items[iService].proxy.ServerSettingsRemove(userSessionID,oCode);
                }
            }
            catch (System.Exception error)
            {
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }

         
            }
            return false;
        }
        /// <summary>
        /// Removes a product-namespace setting. The blank and lone "%" check runs on the built key,
        /// so it only stops such codes when productCode is empty; for example, ("Sales", "")
        /// becomes "galrarix.Sales." and passes.
        /// </summary>
        public bool Remove(Guid userSessionID, string serviceCode, string productCode, string code)
        {
            try
            {
                int iService = _gateway.getTarget(serviceCode);
                string oCode = GetCode(productCode, code);

                if (oCode.Trim().Length == 0 || oCode.Trim().Equals("%") == true)
                {
                    return false;
                }
                
                if (iService == -1)
                {
                    return _gateway.coreLocal.server.settings.Remove(oCode, oCode.Contains("%"));
                }
                else if (iService == -99)
                {
                    return false;
                }
                else
                {
                    _gateway.coreRemote.items[iService].ProxyAliveCheck();
                    return _gateway.coreRemote.items[iService].proxy.ServerSettingsRemove(userSessionID, oCode);
                }
            }
            catch (System.Exception error)
            {
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }
            }
            return false;
        }
        /// <summary>
        /// Overload that stores the value unencrypted.
        /// </summary>
        public bool Update(Guid userSessionID, string serviceCode, string productCode, string code, object value)
        {
            return Update(userSessionID, serviceCode, productCode, code, false, value);
        }
        /// <summary>
        /// Writes one setting under the key from GetCode. It returns false for a blank or lone "%"
        /// key, an unknown service or any exception; otherwise it returns the result of the local
        /// store or the remote service.
        /// </summary>
        public bool Update(Guid userSessionID, string serviceCode, string productCode, string code, bool encrypt, object value)
        {
            
            try
            {
                int iService = _gateway.getTarget(serviceCode);
                string oCode = GetCode(productCode, code);

                if (oCode.Trim().Length == 0 || oCode.Trim().Equals("%") == true)
                {
                    return false;
                }

                if (iService == -1)
                {
                    return _gateway.coreLocal.server.settings.Update(oCode, value, encrypt, true);
                }
                else if (iService == -99)
                {
                    return false;
                }
                else
                {
                    _gateway.coreRemote.items[iService].ProxyAliveCheck();

                    // The remote side receives the key and the encrypt flag as arguments, and the
                    // value inside a serialized settings item.
                    byte[] byteArray = galrarix.Library.Serialize.XmlBinaryWrite(new galrarix.Server.Settings.Item(code, value), true);
                    return _gateway.coreRemote.items[iService].proxy.ServerSettingsUpdate(userSessionID, oCode, encrypt, byteArray);
                }
            }
            catch (System.Exception error)
            {
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }

                return false;
            }
        }
        /// <summary>
        /// Global counterpart of Update: the blank and lone "%" check runs on the short code, and
        /// "Def.Global." is prepended only afterwards.
        /// </summary>
        public bool GlobalValueUpdate(Guid userSessionID, string serviceCode, string code, bool encrypt, object value)
        {
            try
            {
                int iService = _gateway.getTarget(serviceCode);

                if (code.Trim().Length == 0 || code.Trim().Equals("%") == true)
                {
                    return false;
                }
                string oCode = "Def.Global." + code;

                if (iService == -1)
                {
                    return _gateway.coreLocal.server.settings.Update(oCode, value, encrypt, true);
                }
                else if (iService == -99)
                {
                    return false;
                }
                else
                {
                    _gateway.coreRemote.items[iService].ProxyAliveCheck();

                    byte[] byteArray = galrarix.Library.Serialize.XmlBinaryWrite(new galrarix.Server.Settings.Item(code, value, false), true);
                    return _gateway.coreRemote.items[iService].proxy.ServerSettingsUpdate(userSessionID, oCode, encrypt, byteArray);
                }
            }
            catch (System.Exception error)
            {
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }

                return false;
            }
        }
    }
}
