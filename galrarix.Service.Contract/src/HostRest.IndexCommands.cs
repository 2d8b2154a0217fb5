using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Cache;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.ServiceModel.Syndication;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using galrarix.Cube;
using galrarix.Eval;
using galrarix.Library;
using galrarix.Types;
using galrarix.Types.Table;

namespace galrarix.Service.Contract
{
	using User = galrarix.Types.User;
    public partial class HostRest : IDisposable
    {
        #region Stream _IndexOld(string errorMessage)
        public Stream _IndexOld(string errorMessage)
        {
            #if (!DEBUG)
                try
                {
            #endif
                    string urlRoot = Library.UrlRootGet();

                    WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

                    if (App.webSecurityLevel >= 2)
                    {
                        return MessageError("Access Denied", "This page has been locked down in Client Setup / Services / Web Channel / Security Level");
                    }

                    string versString = "??";
                    string roleString = "??";
                    string titleString = Client.Settings.EnvironmentService.serviceItem.description;

                    if (errorMessage == null)
                    {
                        if (!_core.client.initialized)
                        {
                            if (!_core.client.Startup(out errorMessage))
                            {
                                titleString = " (Error: " + errorMessage + ")";
                            }
                        }
                    }
                    else
                    {
                        if (errorMessage.Length > 0)
                        {
                            titleString = " (Error: " + errorMessage + ")";
                        }
                    }

                    try
                    {
                        versString = _core.client.app.version.ToString();
                        roleString = _core.client.app.versionBuild.ToString();
                    }
                    catch
                    {
                    }

                    string html = Library.ResourceGetText("ServiceMain.htm");

                    html = EncHtmlSub(html, "{_serviceTitle}", titleString);
                    html = EncHtmlSub(html, "{_serviceVersion}", versString);
                    html = EncHtmlSub(html, "{_serviceBuild}", roleString);
                    html = EncHtmlSub(html, "{_serviceStartDateTime}", _serviceStartTime.ToString());
                    html = EncHtmlSub(html, "{_serviceNowDateTime}", DateTime.Now.ToString());

                    // Load the dashboard URLs
                    string dashUrlList = Library.RedirectBaseURL(urlRoot, "List", "", true);
                    string dashUrlListGroups = Library.RedirectBaseURL(urlRoot, "ListDashPage", "", true);
                    string dashUrlListEntryScreen = Library.RedirectBaseURL(urlRoot, "ListEntryForms", "", true);

                    html = EncHtmlSub(html, "{_listQueries}", dashUrlList);
                    html = EncHtmlSub(html, "{_listDashPages}", dashUrlListGroups);
                    html = EncHtmlSub(html, "{_listEntryForms}", dashUrlListEntryScreen);

                    html = EncHtmlSub(html, "{_installClient}", urlRoot + "InstallClient/");
                    html = EncHtmlSub(html, "{_restHelp}", urlRoot + "Help");
                    html = EncHtmlSub(html, "{_userLogon}", urlRoot + "UserLogon/");
                    html = EncHtmlSub(html, "{_userLogoff}", urlRoot + "UserLogoff/");

                    string serviceStatus = "Connections were OK on startup";
                    string serviceStatusImg = "<img src='{_imageUrl}ConnEnabled' />";
                    string serviceStatusMsg = "";
                    bool serviceFailedStart = false;

                    if (!Library.Startup(_core, out serviceStatusMsg))
                    {
                        serviceStatusImg = "<img src='{_imageUrl}ConnDisabled' />";
                        serviceStatus = "Please check the connection details in Client Setup on the Application Server";
                        serviceFailedStart = true;
                    }

                    html = html.Replace("{_systemStatus0}", serviceStatusImg);
                    html = EncHtmlSub(html, "{_systemStatus1}", serviceStatus);
                    html = EncHtmlSub(html, "{_systemStatus2}", serviceStatusMsg);

                    html = html.Replace("{_imageUrl}", Library.RedirectBaseURL(urlRoot, "Image", "icode=", true));

                    Library.ResourceRedirect(ref html);

                    // Check if we need to redirect to the login page
                    if (!App.windowsAuth && !serviceFailedStart && Library.UrlBaseAddressGet().StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        RestEntryDetails entryDetails = new RestEntryDetails(this._sessionList);
                        Library.QueryDetailsStatus entryDetailsStatus = Library.EntryDetailsGet(_core, entryDetails, false, false, false, true);
                        switch (entryDetailsStatus)
                        {
                            case Library.QueryDetailsStatus.SignInRequired: return UserSessionCheck(this._core, Library.UrlBaseAddressGet(), entryDetails.security);
                            default: break;
                        }
                    }

                    #region return

                    return WebPageConvertToStream(html);

                    #endregion

            #if (!DEBUG)
                }
                catch (Exception e)
                {
                    return MessageError("Error occurred in Service " + e.Message, "");
                }
            #endif
        }
        #endregion

        // Index pages
        /// <summary>
        /// Index pages
        /// </summary>
        #region Stream Index()
        public Stream Index()
        {
            #if (!DEBUG)
                try
                {
            #endif

                    string urlRoot = Library.UrlRootGet();

                    WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

                    if (Library.UrlBaseAddressGet().Contains("/DataSource"))
                    {
                        // Pass it to the DataSource service
                        return _DataSource(null);
                    }

                    // Only attempt to connect if Core is not pre-initialised
                    if (!_core.client.initialized)
                    {
                        string errorMessage = "";

                        if (!_core.client.Startup(out errorMessage))
                        {
                            return _IndexOld(errorMessage);
                        }

                        if (!Library.Startup(_core, out errorMessage))
                        {
                            return _IndexOld(errorMessage);
                        }
                    }

                    // Check that the server is operational  
                    if (!_indexCheckDone)
                    {
                        _indexCheckDone = true;

                        string errorMessage = "";
                        if (!_core.server.alreadyStarted)
                        {
                            if (!Library.Startup(_core, out errorMessage))
                            {
                                return _IndexOld(errorMessage);
                            }
                        }

                        try
                        {
                            Query.Publish.Item pubItem;
                            if (!(Query.Library.Publish.Find(core: this._core, group: "_SLSYS", code: "Home", publishItem: out pubItem, errorMessage: out errorMessage)))
                            {
                                this._indexCheckFailed = true;
                            }
                        }
                        catch
                        {
                            this._indexCheckFailed = true;
                        }
                    }

                    if (this._indexCheckFailed)
                    {
                        return this._IndexOld(errorMessage: "");
                    }

                    Library.ConvertStringToURLParms(_core, "&query=_SLSYS.Home");


                    #region return

                    return this.Report();

                    #endregion
            #if (!DEBUG)
                }
                catch (Exception e)
                {
                    return MessageError("Error occurred in Service " + e.Message, "");
                }
            #endif
        }
        #endregion

        // Test
        /// <summary>
        /// Test
        /// </summary>
        #region string Test()
        public string Test()
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
            return DateTime.Now.ToString();
        }
        #endregion

        // Ping
        /// <summary>
        /// Ping
        /// </summary>
        #region string Ping()
        public Stream Ping()
        {
            return MessageInfo("Ping", Library.UrlParamValueGet("buffer", DateTime.Now.ToString()), "");
        }
        #endregion

        // Dummy
        /// <summary>
        /// Dummy
        /// </summary>
        #region string Dummy()
        public string Dummy()
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
            return "";
        }
        #endregion

        // PageEcho
        /// <summary>
        /// PageEcho
        /// </summary>
        #region Stream PageEcho()
        public Stream PageEcho()
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
            string html = Library.ResourceGetText("HtmlPageBasic.htm");

            string backColour = Library.UrlParamValueGet("backcolor", null, "");
            if (backColour.Length > 0)
            {
                html = html.Replace("/*_bodyBackgroundColor*/", "background-color:" + EncHtml(backColour) + ";");
            }

            html = html.Replace("{_refreshSeconds}", "");
            html = html.Replace("{_reportTitle}", "");

            Library.ResourceRedirect(ref html);

            return galrarix.Library.Strings.ConvertToStream(html);
        }
        #endregion

        // Client Install page
        /// <summary>
        /// Client Install page
        /// </summary>
        #region Stream InstallClient2()
        // Client Install page v2
        public Stream InstallClient2()
        {
            return InstallClient();
        }
        #endregion

        // InstallClient v2
        /// <summary>
        /// InstallClient v2
        /// </summary>
        #region Stream InstallClient()
        public Stream InstallClient()
        {
            #if (!DEBUG)
                try
                {
            #endif
                    WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

                    string versString = "??";
                    string titleString = Client.Settings.EnvironmentService.serviceItem.description;

                    // Only attempt to connect if Core is not pre-initialised
                    if (!this._core.client.initialized)
                    {
                        string errorMessage;

                        if (!this._core.client.Startup(out errorMessage))
                        {
                            titleString = " (Error: " + errorMessage + ")";
                        }
                    }

                    try
                    {
                        versString = this._core.client.app.version.ToString();
                        this._core.client.app.versionBuild.ToString();
                    }
                    catch
                    {
                    }

                    string html = Library.ResourceGetText("XbapInstall.htm");

                    html = EncHtmlSub(html, "{_serviceTitle}", titleString);
                    html = EncHtmlSub(html, "{_serviceVersion}", versString);
                    html = EncHtmlSub(html, "{_productName}", this._core.client.app.branding.name);

                    string getCert = Library.UrlRootGet() + "CertificateGet/";

                    html = html.Replace("{_getCert}", getCert);

                    // Install Client url
                    string appServURL = Client.Settings.EnvironmentService.serviceItem.applicationServiceExternalURL;
                    string installUrl = "";

                    if (appServURL.Length > 0)
                    {
                        if (!appServURL.ToLower().Contains(".xbap") && !appServURL.EndsWith("/"))
                        {
                            appServURL = appServURL + "/";
                        }

                        if (!appServURL.ToLower().EndsWith("galrarix.Wpf.Applications.xbap".ToLower()))
                        {
                            appServURL = appServURL + "galrarix.Wpf.Applications.xbap";
                        }

                        // Install Url
                        installUrl = appServURL;

                        // Parameters
                        installUrl = installUrl + "?installmode=true&webservice=" + galrarix.Library.Strings.UrlEncode(Client.Settings.EnvironmentService.serviceItem.apiServiceExternalURL);

                        html = EncHtmlSub(html, "{_installClient}", installUrl);
                    }
                    else
                    {
                        html = EncHtmlSub(html, "{_installClient}", "javascript:window.alert(\"The Client Install can not be started because the Application Service has not been setup in Client Setup\");");
                    }

                    Library.ResourceRedirect(ref html);

                    #region return

                    return WebPageConvertToStream(html);

                    #endregion

            #if (!DEBUG)
                }
                catch (Exception e)
                {
                    return MessageError("Error occurred in Service " + e.Message, "");
                }
            #endif
        }
        #endregion

        // This handles command packets
        /// <summary>
        /// This handles command packets
        /// </summary>
        #region Stream CommandPacket(Stream postData)
        public Stream CommandPacket(Stream postData)
        {
            #region variables

            string errorMessage = "";

            #endregion

            #if (!DEBUG)
                try
                {
            #endif
                    // No xml content to be returned
                    WebOperationContext.Current.OutgoingResponse.ContentType = null;

                    // Ensure the service is connected
                    if (!Library.Startup(_core, out errorMessage))
                    {
                        return MessageError("Failed to Connect", errorMessage);
                    }

                    galrarix.Schema.CommandPacket.Item cmdPacket = (galrarix.Schema.CommandPacket.Item)galrarix.Library.Serialize.XmlBinaryRead(((MemoryStream)CopyStream(postData)).ToArray(), typeof(galrarix.Schema.CommandPacket.Item), true);

                    if (cmdPacket.code.Equals("CustomTableRuntimeTableUpdate"))
                    {
                        bool moveData = galrarix.Library.Data.ValBool(cmdPacket.paramData);
                        galrarix.Schema.CustomTable.Item cTable = (galrarix.Schema.CustomTable.Item)galrarix.Library.Serialize.XmlBinaryRead(cmdPacket.data, typeof(galrarix.Schema.CustomTable.Item), true);


                        galrarix.Schema.CustomTable.Main customTableMain = new galrarix.Schema.CustomTable.Main(this._core);

                        customTableMain.RuntimeTableUpdate(cTable, moveData, out errorMessage);
                    }
                    else if (cmdPacket.code.Equals("CustomTableCommit"))
                    {
                        galrarix.Schema.CustomTable.Item cTable = (galrarix.Schema.CustomTable.Item)galrarix.Library.Serialize.XmlBinaryRead(cmdPacket.data, typeof(galrarix.Schema.CustomTable.Item), true);

                        galrarix.Schema.CustomTable.Main customTableMain = new galrarix.Schema.CustomTable.Main(this._core);

                        customTableMain.Update(cTable);
                    }
                    else if (cmdPacket.code.Equals("CustomTableDelete"))
                    {
                        galrarix.Schema.CustomTable.Item cTable = (galrarix.Schema.CustomTable.Item)galrarix.Library.Serialize.XmlBinaryRead(cmdPacket.data, typeof(galrarix.Schema.CustomTable.Item), true);

                        galrarix.Schema.CustomTable.Main customTableMain = new galrarix.Schema.CustomTable.Main(this._core);

                        customTableMain.Remove(cTable);
                    }
                    else if (cmdPacket.code.Equals("CustomFieldCommit"))
                    {
                        galrarix.Schema.CustomField.Item cTable = (galrarix.Schema.CustomField.Item)galrarix.Library.Serialize.XmlBinaryRead(cmdPacket.data, typeof(galrarix.Schema.CustomField.Item), true);

                        galrarix.Schema.CustomField.Main customTableMain = new galrarix.Schema.CustomField.Main(this._core);

                        customTableMain.Update(cTable);
                    }
                    else if (cmdPacket.code.Equals("CustomFieldDelete"))
                    {
                        galrarix.Schema.CustomField.Item cTable = (galrarix.Schema.CustomField.Item)galrarix.Library.Serialize.XmlBinaryRead(cmdPacket.data, typeof(galrarix.Schema.CustomField.Item), true);

                        galrarix.Schema.CustomField.Main customTableMain = new galrarix.Schema.CustomField.Main(this._core);

                        customTableMain.Remove(cTable);
                    }
                    else if (cmdPacket.code.Equals("MqTableUpdate") || cmdPacket.code.Equals("MqTableDelete"))
                    {
                        galrarix.SellarenlisedQuery.Table.SyncPacket syncPacket = (galrarix.SellarenlisedQuery.Table.SyncPacket)galrarix.Library.Serialize.XmlBinaryRead(cmdPacket.data, typeof(galrarix.SellarenlisedQuery.Table.SyncPacket), true);

                        galrarix.SellarenlisedQuery.Database.List mqdList = new galrarix.SellarenlisedQuery.Database.List(this._core);

                        if (!mqdList.SqlDatabaseListLoad(out errorMessage))
                        {
                            return MessageError(errorMessage, "");
                        }

                        syncPacket.newMode = false;
                        syncPacket.forceDataRefresh = false;
                        syncPacket.newSeedQueryItem = null;

                        galrarix.SellarenlisedQuery.Database.Item mqDatabaseItem;

                        if (mqdList.Find(syncPacket.mqDatabaseId, out mqDatabaseItem))
                        {
                            mqDatabaseItem.Sync(this._core, false);

                            if (cmdPacket.code.Equals("MqTableDelete"))
                            {
                                galrarix.Schema.Product.Item product;
                                Schema.Table.Item tableItem;

                                if (this._core.product.FindCode(mqDatabaseItem.DatabaseDataModelCodeGet(), out product) && product.table.FindID(syncPacket.mqTableId, out tableItem))
                                {
                                    galrarix.SellarenlisedQuery.Table.Item fullTable = tableItem.SellarenlisedTableGet() as galrarix.SellarenlisedQuery.Table.Item;

                                    if (!mqDatabaseItem.TableResyncCoreMemory(fullTable, true, out errorMessage))
                                    {
                                        return MessageError(errorMessage, "");
                                    }
                                }
                            }
                            else
                            {
                                if (!mqDatabaseItem.TableResyncCoreMemory(syncPacket.mqTableItem, false, out errorMessage))
                                {
                                    return MessageError(errorMessage, "");
                                }
                            }
                        }
                        else
                        {
                            return MessageError("Cannot update Sellarenlised Query Table as Db as Id \r\nID: " + syncPacket.mqDatabaseId.ToString(), "");
                        }
                    }
                    else if (cmdPacket.code.Equals("MqDatabaseUpdate") || cmdPacket.code.Equals("MqDatabaseDelete") || cmdPacket.code.Equals("MqDatabaseCreate"))
                    {
                        galrarix.SellarenlisedQuery.Database.Item mqDictionaryItem = (galrarix.SellarenlisedQuery.Database.Item)galrarix.Library.Serialize.XmlBinaryRead(cmdPacket.data, typeof(galrarix.SellarenlisedQuery.Database.Item), true);

                        mqDictionaryItem.DatabaseNameSet(mqDictionaryItem.DatabaseNameGet());

                        bool Create = cmdPacket.code.Equals("MqDatabaseCreate");
                        bool dbDelete = cmdPacket.code.Equals("MqDatabaseDelete");

                        mqDictionaryItem.Sync(this._core, Create);

                        // Session needs to be AppID.ConnCloud_SellarenlisedQuery

                        // Create valid user account and session so we can load the data model and perform a login
                        User.Details userAccount;
                        Guid userSessionId;

                        string userCode = "";
                        string userPassword = "";

                        foreach (galrarix.Server.User.Item serverUser in this._core.server.user.items)
                        {
                            if (!serverUser.disabled)
                            {
                                if (serverUser.adminRights)
                                {
                                    userCode = serverUser.code;
                                    userPassword = serverUser.password;
                                    break;
                                }
                                else
                                {
                                    if (userCode.Length == 0)
                                    {
                                        userCode = serverUser.code;
                                        userPassword = serverUser.password;
                                    }
                                }
                            }
                        }

                        if (userCode.Contains(@"\"))
                        {
                            userPassword = "";
                        }

                        if (this._core.server.user.SessionCreate(userCode, userPassword, 15, App.AppID.CacheDataProvider, "", "", "", out userAccount))
                        {
                            userSessionId = userAccount.userSessionID;
                        }
                        else
                        {
                            return MessageError("Cannot run MQ Db '" + mqDictionaryItem.code + "' with Invalid user account ", "");
                        }

                        bool changesToTables = false;

                        try
                        {
                            if (!Create && !dbDelete)
                            {
                                // Determine if the replacement MqDictionaryItem has table changes
                                galrarix.SellarenlisedQuery.Database.List mqDictionaryList = new galrarix.SellarenlisedQuery.Database.List(this._core);

                                if (!mqDictionaryList.SqlDatabaseListLoad(out errorMessage))
                                {
                                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
                                }

                                galrarix.SellarenlisedQuery.Database.Item oldMqDictionaryItem;

                                if (mqDictionaryList.Find(mqDictionaryItem.ID, out oldMqDictionaryItem))
                                {
                                    string newItemString = galrarix.Library.Serialize.XmlStringWrite(mqDictionaryItem.tableFolders);
                                    string oldItemString = galrarix.Library.Serialize.XmlStringWrite(oldMqDictionaryItem.tableFolders);

                                    if (!newItemString.Equals(oldItemString))
                                    {
                                        changesToTables = true;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }

                        if (!mqDictionaryItem.DatabaseResyncCoreMemory(userSessionId, Create, dbDelete, changesToTables, out errorMessage))
                        {
                            return MessageError(errorMessage, "");
                        }

                        // Close the session
                        this._core.server.user.SessionClose(userSessionId);
                    }

                    return null;
            #if (!DEBUG)
                }
                catch (Exception e)
                {
                    return MessageError("Error occurred in Service " + e.Message, "");
                }
            #endif
        }
        #endregion

        // Convert to PDF
        /// <summary>
        /// Convert to PDF
        /// </summary>
        #region Stream ConvertToPDF2()
        // Prince v2
        public Stream ConvertToPDF2()
        {
            return ConvertToPDF();
        }
        #endregion

        #region Stream ConvertToPDF()
        public Stream ConvertToPDF()
        {
            #region variables

            WebOperationContext.Current.OutgoingResponse.ContentType = "application/pdf";
            string tempPdfFileName = "";

            #endregion

            #if (!DEBUG)
                try
                {
            #endif
                    // Prepare the report source Url
                    string sourceUrl = System.Web.HttpUtility.ParseQueryString(WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Query)["sourceUrl"] ?? "";   // the raw query: Mono gives an empty value when it holds an escaped "="
                    string profile = Library.UrlParamValueGet("options", "");
                    int timeout = galrarix.Library.Data.ValInt(Library.UrlParamValueGet("timeout", "-1"));

                    // Prepare the Prince.Exe Switches
                    string princeParms = "";

                    // Prepare the report source Url
                    sourceUrl = sourceUrl.Replace("&promptSuppress=0", "&promptSuppress=1").Replace("&promptSuppress=N", "&promptSuppress=1");

                    if (sourceUrl.Contains("Rest/Report") && !sourceUrl.Contains("&promptSuppress=1"))
                    {
                        sourceUrl = sourceUrl + "&promptSuppress=1";
                    }

                    // Ensure the service is connected
                    string errorMessage;

                    if (!Library.Startup(_core, out errorMessage))
                    {
                        return MessageError("Failed to Connect", errorMessage);
                    }

                    if (sourceUrl.Length == 0)
                    {
                        return MessageError("ConvertToPDF", "Missing sourceUrl param");
                    }

                    // Check Prince is active
                    if (!Library._princeXmlActive)
                    {
                        Library.PrinceXmlActiveCheck();
                        if (!Library._princeXmlActive)
                        {
                            return MessageError("ConvertToPDF", "PrintXML must be installed to the default location for PDF to work");
                        }
                    }

                    // Extract the Prince.exe app and path
                    string pPath = System.IO.Path.GetDirectoryName(Library._princeXmlAppPath);
                    string pApp = System.IO.Path.GetFileName(Library._princeXmlAppPath);

                    // Add PDF type to sourceUrl
                    if (!sourceUrl.Contains("&prepareAs=PDF"))
                    {
                        sourceUrl = sourceUrl + "&prepareAs=PDF";
                    }

                    princeParms = princeParms + "\"" + QuotedArgumentEscape(sourceUrl) + "\"";

                    // Prepare the output temp file
                    tempPdfFileName = tempPdfFileName + Library.PrinceXmlTempFileName();

                    princeParms = princeParms + " -o \"" + tempPdfFileName + "\"";

                    if (profile.Length > 0)
                    {
                        // Only the style sheets (-s) the options name go on to Prince, each as one argument
                        foreach (Match style in Regex.Matches(" " + profile, " -s +(\"[^\"]*\"|\\S+)"))
                            princeParms = princeParms + " -s \"" + QuotedArgumentEscape(style.Groups[1].Value.Trim('"')) + "\"";
                    }

                    // Add the default --style to the parameters
                    if (Library._princeXmlDefaultProfile.Length > 0 && !(" " + profile).Contains(" -s "))
                    {
                        princeParms = princeParms + " -s \"" + Library._princeXmlDefaultProfile + "\"";
                    }

                    // Add the custom parameters
                    if (Library._princeXmlDefaultOptions.Length > 0)
                    {
                        princeParms = princeParms + " " + Library._princeXmlDefaultOptions;
                    }

                    princeParms = princeParms + " --log=\"C:\\temp\\log.txt\"";

                    // Read the authentication header, passed on only to this service's own pages
                    if (Client.Settings.EnvironmentService.serviceItem.channel.authentication == galrarix.Types.Channel.Item.Authentication.Basic
                        && sourceUrl.StartsWith(Library.UrlRootGet(), StringComparison.OrdinalIgnoreCase))
                    {
                        WebHeaderCollection myWebHeaderCollection = WebOperationContext.Current.IncomingRequest.Headers;

                        if (myWebHeaderCollection != null)
                        {
                            string authHeader = myWebHeaderCollection.Get("Authorization");

                            if (authHeader != null)
                            {
                                authHeader = authHeader.Trim();

                                if (authHeader.StartsWith("JalraNex:"))
                                {
                                    authHeader = authHeader.Replace("JalraNex:", "").Trim();
                                }
                                else
                                {
                                    if (authHeader.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                                    {
                                        byte[] tempConvert = Convert.FromBase64String(authHeader.Replace("Basic ", ""));
                                        string userNameAndPassword = System.Text.Encoding.UTF8.GetString(tempConvert);
                                        int myCharPos = userNameAndPassword.IndexOf(":");
                                        string username = galrarix.Library.Strings.MidZ(userNameAndPassword, 0, myCharPos);
                                        string password = galrarix.Library.Strings.MidZ(userNameAndPassword, (myCharPos + 1), 1000);

                                        princeParms = princeParms + " --http-user=\"" + QuotedArgumentEscape(username) + "\"";
                                        princeParms = princeParms + " --http-password=\"" + QuotedArgumentEscape(password) + "\"";
                                    }
                                }
                            }
                        }
                    }

                    if (timeout == -1)
                    {
                        timeout = 300; // five mins
                    }

                    // Execute Prince to create the PDF output
                    galrarix.Library.Misc.Shell(pApp, pPath, princeParms, true, timeout);

                    // Rerturn the PDF
                    if (System.IO.File.Exists(tempPdfFileName))
                    {
                        byte[] answer = System.IO.File.ReadAllBytes(tempPdfFileName);
                        try
                        {
                            System.IO.File.Delete(tempPdfFileName);
                        }
                        catch
                        {
                            // try again
                            System.Threading.Thread.Sleep(500);
                            System.IO.File.Delete(tempPdfFileName);
                        }

                        return new MemoryStream(answer);
                    }

                    #region return

                    // Remove the output
                    try
                    {
                        System.IO.File.Delete(tempPdfFileName);
                    }
                    catch
                    {
                    }

                    if ((Client.Settings.EnvironmentService.serviceItem.channel.authentication == galrarix.Types.Channel.Item.Authentication.Kerberos) || (Client.Settings.EnvironmentService.serviceItem.channel.authentication == galrarix.Types.Channel.Item.Authentication.NTLM) || (Client.Settings.EnvironmentService.serviceItem.channel.authentication == galrarix.Types.Channel.Item.Authentication.Windows))
                    {
                        return MessageError("ConvertToPDF", "The PDF output can not be used with NTLM, Kerberos or Windows authentication, change to Default or Basic in Client Setup");
                    }
                    else
                    {
                        return MessageError("ConvertToPDF", "The PDF file failed to render");
                    }

                    #endregion
            #if (!DEBUG)
                }
                catch (Exception e)
                {
                    try
                    {
                        if (tempPdfFileName.Length > 0)
                        {
                            System.IO.File.Delete(tempPdfFileName);
                        }
                    }
                    catch
                    {
                    }

                    return MessageError("Error in ConvertToPDF", e.Message);
                }
            #endif
        }
        #endregion

        // Escapes a value for use inside a double-quoted command line argument
        private static string QuotedArgumentEscape(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            string escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
            return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
        }

        // PageClose
        /// <summary>
        /// PageClose
        /// </summary>
        #region Stream PageClose()
        [WebGet(UriTemplate = "/PageClose", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        public Stream PageClose()
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
            string html = Library.ResourceGetText("AzureRedirectClosePage.htm");

            Library.LogonCustomBranding(ref html);

            html = html.Replace("{_title}", EncHtml(this.GetServiceDesc()));
            if (Data.IsYes(Library.UrlParamValueGet("close", null, "N", true)))
            {
                html = EncHtmlSub(html, "{_close}", "true");
            }
            else
            {
                html = EncHtmlSub(html, "{_close}", "false");
            }

            html = EncHtmlSub(html, "{_description}", "⏹");
            html = EncHtmlSub(html, "{_details}", "");

            Library.ResourceRedirect(ref html);

            return WebPageConvertToStream(html);
        }
        #endregion

        // FeedKey
        /// <summary>
        /// FeedKey
        /// </summary>
        #region Stream FeedKey()
        [WebGet(UriTemplate = "/FeedKey#", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        public Stream FeedKey()
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

            // Ensure the service is connected
            string connectionError;

            if (!Library.Startup(_core, out connectionError))
            {
                return MessageError("FeedKey - Service error", connectionError);
            }

            // Retrieve the html
            string html = Library.ResourceGetText("FeedKey.htm");
            Library.LogonCustomBranding(ref html);

            // Parameters
            bool showExpireDate = Data.IsYes(Library.UrlParamValueGet("showExpire", null, "Y", true).Trim());
            string descriptionParm = Library.UrlParamValueGet("Description", null, "", true).Trim();
            string messageText = Library.UrlParamValueGet("message", null, "", true).Trim();
            string parmKey = Library.UrlParamValueGet("key", null, "", true).Trim();
            int days = Data.ValInt(Library.UrlParamValueGet("days", null, "0", true));

            // The feed key
            galrarix.Types.Security.FeedKey foundkey = null;
            galrarix.Types.Security.FeedKeyList feedKeyList = new galrarix.Types.Security.FeedKeyList();

            // Prepare the HTML
            html = html.Replace("{_title}", EncHtml(this.GetServiceDesc()));
            html = EncHtmlSub(html, "{_details}", EncHtml(messageText));
            html = EncHtmlSub(html, "{_description}", EncHtml(descriptionParm));

            // Validate
            RestEntryDetails entryDetails = new RestEntryDetails(this._sessionList);
            var queryDetailsStatus = Library.EntryDetailsGet(this._core, entryDetails, false, false, false, true);
            switch (queryDetailsStatus)
            {
                case Library.QueryDetailsStatus.SignInRequired: return UserSessionCheck(this._core, entryDetails.baseURL, entryDetails.security);
                case Library.QueryDetailsStatus.AccessCodeRequired: return _UserAccessCode(languageCode: entryDetails.languageCode, loginTwoFactor: false, errorMessage: "");
                case Library.QueryDetailsStatus.TwoFactorCodeRequired: return _UserAccessCode(languageCode: entryDetails.languageCode, loginTwoFactor: true, errorMessage: "");
                case Library.QueryDetailsStatus.Ok: break;
                case Library.QueryDetailsStatus.Error:
                default: return MessageError(entryDetails.errorMessage, "");
            }

            string lang = entryDetails.security.userLanguageCode;

            this._core.server.userGroup.Load();
            galrarix.Server.UserGroup.Item userGroupItem;
            if ((this._core.server.userGroup.FindID(entryDetails.security.userDetails.groupID, out userGroupItem)) && (!userGroupItem.AppPermissions(42)))
            {
                return MessageError(this._core.LanguageGet("AuthenticationFeedKey", lang, "Feed Key"), this._core.LanguageGet("SecurityAccessDeniedToData", lang, "Access Denied") + "\r\n\r\n" + this._core.LanguageGet("UserPermissionChangeInSiteSetup", lang, ""));
            }

            string key_description = "USER_REQUEST";

            string keyName = feedKeyList.SettingsKeyIdGet(entryDetails.security.userDetails.userID);

            if (this._core != null)
            {
                string jsonBuffer = this._core.server.settings.Find(keyName, "");
                if (jsonBuffer != null && jsonBuffer.Length > 0)
                {
                    try
                    {
                        feedKeyList = new galrarix.Types.Security.FeedKeyList().BufferDecrypt(jsonBuffer);
                    }
                    catch
                    {
                        feedKeyList = null;
                    }
                }
            }

            if ((feedKeyList != null) && (feedKeyList.items.Count > 0))
            {
                foreach (galrarix.Types.Security.FeedKey key in feedKeyList.items)
                {
                    if (key.enabled)
                    {
                        if (((descriptionParm.Length == 0) && (key.description.Equals(key_description))) || ((descriptionParm.Length > 0) && (galrarix.Library.Strings.CodeGroomForInvalidChars(key.description).ToLower().Contains(galrarix.Library.Strings.CodeGroomForInvalidChars(descriptionParm).ToLower()))))
                        {
                            if (galrarix.Library.Data.ValDate(key.expiresOnUtc) <= galrarix.Library.Data.ValDate(DateTime.UtcNow))
                                {
                                // The token has expired
                                continue;
                            }

                            foundkey = key;
                            break;
                        }
                    }
                }
            }

            if (feedKeyList == null)
            {
                feedKeyList = new galrarix.Types.Security.FeedKeyList();
            }

            bool isNewTemp = false;
            if (foundkey == null)
            {
                foundkey = new galrarix.Types.Security.FeedKey();

                // The token is blank so we need to create it and record it in the Settings
                if (foundkey.description.Length == 0)
                {
                    foundkey.description = key_description;
                }

                if (days <= 0)
                {
                    days = 60;
                }

                foundkey.expiresOnUtc = DateTime.UtcNow.AddDays(days);
                foundkey.userId = entryDetails.security.userDetails.userID;

                feedKeyList.items.Add(foundkey);
                isNewTemp = true;
            }

            string tokenValue = foundkey.TokenGet();

            if ((parmKey.Length > 0) && (!parmKey.Equals("base64", StringComparison.OrdinalIgnoreCase)))
            {
                try
                {
                    parmKey = Data.DecryptBase64(parmKey);
                }
                catch
                {
                    // ignore errors because it might not be an encrytped key
                }
            }

            if (parmKey.Equals("base64", StringComparison.OrdinalIgnoreCase))
            {
                tokenValue = Data.EncryptBase64(tokenValue);
            }
            else
            {
                if (parmKey.Length > 0)
                {
                    tokenValue = Data.EncryptTripleDES(parmKey, tokenValue);
                }
            }

            html = html.Replace("{_expireDate}", this._core.LanguageGet("ExpiresOn", lang, "Expires On") + ": " + foundkey.expiresOnUtc.ToLocalTime().ToString("yyyy MMM dd"));
            html = html.Replace("{_showExpire}", showExpireDate.ToString().ToLower());
            html = html.Replace("{_token}", tokenValue);
            html = html.Replace("{_existingRecord}", (!isNewTemp).ToString().ToLower());

            // Save the token changes
            if (isNewTemp)
            {
                this._core.server.settings.Update(keyName, feedKeyList.BufferEncrypt(), true, true);
            }

            Library.ResourceRedirect(ref html);

            #region return

            return WebPageConvertToStream(html);

            #endregion
        }
        #endregion

        // Azure-login logoff
        /// <summary>
        /// Azure-login logoff
        /// </summary>
        #region Stream AzureLogoff()
        [WebGet(UriTemplate = "/AzureLogoff#", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        public Stream AzureLogoff()
        {
            // Ensure the service is connected
            string connectionError;

            if (!Library.Startup(_core, out connectionError))
            {
                return MessageError("AzureLogoff redirect - Service error", connectionError);
            }

            // Redirect to standard logon
            return UserLogoff();
        }
        #endregion

        // Azure-login logon
        /// <summary>
        /// Azure-login logon
        /// </summary>
        #region Stream AzureLogon()
        [WebGet(UriTemplate = "/AzureLogon#", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        public Stream AzureLogon()
        {
            // Ensure the service is connected
            string connectionError;

            if (!Library.Startup(_core, out connectionError))
            {
                return MessageError("AzureLogon redirect - Service error", connectionError);
            }

            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
            string html = Library.ResourceGetText("AzureRedirect.htm");

            Library.LogonCustomBranding(ref html);

            string baseUrl = Library.UrlBaseAddressGet();

            html = html.Replace("{_title}", EncHtml(this.GetServiceDesc()));
            html = EncHtmlSub(html, "{_description}", "⮌");
            html = EncHtmlSub(html, "{_details}", "");

            Library.ResourceRedirect(ref html);

            return WebPageConvertToStream(html);
        }
        #endregion
    }
}
