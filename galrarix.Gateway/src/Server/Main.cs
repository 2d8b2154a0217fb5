using System;

namespace galrarix.Gateway.Server
{
   public class Main
   {
      // Reference to the Gateway
      private galrarix.Gateway.Main        _gateway;
      // Objects in the Server namespace
      public galrarix.Gateway.Server.User.Main         user;
      public galrarix.Gateway.Server.UserGroups.Main   userGroups;
      public galrarix.Gateway.Server.Resources.Main    resources;
      public galrarix.Gateway.Server.Settings.Main     settings;
      public galrarix.Gateway.Server.Languages.Main    languages;
      public galrarix.Gateway.Server.SiteSetup.Main    siteSetup;
      public galrarix.Gateway.Scheduler.Main           scheduler;
      public galrarix.Gateway.Server.Webhook.Main      webhook;
      // Local variables
      public bool compileCheckMode = false;
      public bool allowRemoteConnectionsWhenService;
      private bool _runAsService;
      // Flags
      public bool _localConnectionsOnly = false;
      private string _serviceConnectString = "";
      private string _servicePassword = "";
      public string _userProfileInstanceOverride = "";

      
      public Main(galrarix.Gateway.Main gateway)
      {
         // Store the gateway reference
         _gateway           = gateway; 
         // Create LIBRARY Objects
         user               = new galrarix.Gateway.Server.User.Main(gateway);
         userGroups         = new galrarix.Gateway.Server.UserGroups.Main(gateway);
         resources          = new galrarix.Gateway.Server.Resources.Main(gateway);
         settings           = new galrarix.Gateway.Server.Settings.Main(gateway);
         languages          = new galrarix.Gateway.Server.Languages.Main(gateway);
         siteSetup          = new galrarix.Gateway.Server.SiteSetup.Main(gateway);
         scheduler          = new galrarix.Gateway.Scheduler.Main(gateway);
         webhook            = new galrarix.Gateway.Server.Webhook.Main(gateway);
      }


      // property
      public bool runAsService
      {
         get {return _runAsService;}
         set 
         {
            _runAsService = value;
            if (_gateway.coreLocal != null) _gateway.coreLocal.server.runAsService = value;
         }
      }


      // <summary>
      // Check to see if this Site is running in Client Side Sandbox mode.
      // </summary>
      public bool isSandbox()
      {
         // Check if it is a sandbox
         if (Core.environment.IsSandBox()) return true;
         //  Not a sandbox
         return false;           
      }     


      // <summary>
      // Upload datamodel (SOLUTION) files to the service so the it can be
      // commissioned. This is typically used if the datamodel components are been worked on totall
      // server side (using Site Setup).  We do not auto push the datamodel to service after each
      // service job is performed on it, as this would take too long, but require this call to
      // perform the upload as needed.
      // </summary>
      public bool ServiceDataModelUpload(Guid userSessionID, string serviceCode, string fullPath, out string errorMessage)
      {
         try
         {
            // Get the service index
            int serviceIndex = _gateway.getTarget(serviceCode, "System");
            if (serviceIndex == -99 || serviceIndex == -1) 
            {
               errorMessage = "Invalid Service";
               return false;
            }
            // Convert and compress the file to send as a byte array
            byte[] 
            fileResults = galrarix.Library.Zip.CompressMemory(galrarix.Library.Serialize.BinaryFileReadAsByteArray(fullPath));
            // Refresh connection
            _gateway.coreRemote.items[serviceIndex].ProxyAliveCheck();
            // Get the file name
            string 
            fileNameResults = System.IO.Path.GetFileName(fullPath);
            // Upload
            return _gateway.coreRemote.items[serviceIndex].proxy.ServiceDataModelUpload(out errorMessage, userSessionID, fileNameResults, fileResults);
         }
         catch(System.Exception e)
         {
            errorMessage = e.Message;
            return false;
         }
      }


      // <summary>
      // Perform a check to see if the Service is running OK.
      // If response is NOT "" is is not healthy and the details are returned in the "response" string.
      // </summary>
      public string ServiceHealthCheck(string serviceCode)
      {
         return "";
      }


      // <summary>
      // Restart the service.  The task will do a soft exit to close down any active processes, then
      // restart the Service task .exe process. If the the new process is not detected after
      // a time then the old process will be forced closed and restarted.
      // If command mode is specified the service will be closed and the restart
      // must be performed by Windows Task manager. 
      // The Service task  can be restarted by running the .exe which is located in the zRestart dir.
      // This only works if the Service is running on the same machine (Site Setup connection).
      // For cross machine connections the service must already be running and the macro will use
      // the Resart WCF END-POINT eg. http://<servername>:71/Restart (also check if the service is alive.
      // </summary>
      public bool ServiceRestart(Guid userSessionID, string serviceCode, bool commandModeRestart, out string errorMessage)
      {
         try
         {
            // Get the service index
            int serviceIndex = _gateway.getTarget(serviceCode, "System");
            if (serviceIndex == -99 || serviceIndex == -1) 
            {
               errorMessage = "Invalid Service";
               return false;
            }
            // Refresh connection
            _gateway.coreRemote.items[serviceIndex].ProxyAliveCheck();
            // Restart service
            bool resultResults = _gateway.coreRemote.items[serviceIndex].proxy.ServiceRestart(out errorMessage, userSessionID, commandModeRestart);

            // Call the External Restart
            if (!commandModeRestart && galrarix.Library.Misc.WebPageGet(_gateway.coreRemote.items[serviceIndex].externalRestUrl + "Restart/?accessCode=ACCESS_CODE_PLACEHOLDER" + String.Format("{0:dd}", DateTime.Now)).Contains("ERROR"))
            {
               // add details to error message
               if (errorMessage.Length > 0) errorMessage = errorMessage + "\r\n";
               errorMessage = errorMessage + "REST Service restart error occurred";
               resultResults = false;
            }
                           
            // Return the results
            return resultResults;
         }
         catch(System.Exception e)
         {
            errorMessage = e.Message;
            return false;
         }
      }


      // <summary>
      // Get any user instance setting for this client PC. If this is empty "" the the instance will
      // be the Windows login user instances default.
      // </summary>
      public void UserProfileInstanceOverridesCheck()
      {
         try
         {
            _userProfileInstanceOverride = "";
            // like HKEY_CURRENT_USER\Software\JalraNex
            string regKey = "Software\\" + galrarix.Core.environment.projectName + "\\UserSettings";
            object regTemp;
            // Check the registry
            if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.USER, regKey, "InstanceCode", out regTemp, ""))
            {
               // Get value
               string instanceCodeOverride = galrarix.Library.Strings.FormatObject(regTemp).Trim();
               // Get database connections
               galrarix.Server.Instance.List instanceList = new galrarix.Server.Instance.List();
               instanceList.Load();
               // Check if instance code exists
               if (!instanceList.SetInstance(instanceCodeOverride)) 
               {

                  _userProfileInstanceOverride = "";
               }
               else
               {
                  _userProfileInstanceOverride = instanceCodeOverride;
               }
            }
         }
         catch {}
      }



      // <summary>
      // Starts the Client Side (Local Connection) version of the Gateway
      // </summary>
      public galrarix.Gateway.Main ShareStartupLocalCore(galrarix.Core core)
      {
         // Create a gateway
         galrarix.Gateway.Main g = new galrarix.Gateway.Main();
         // We will only allow local connections on service based Datamodel
         g.server._localConnectionsOnly = true;
         // No UI
         g.silentRunning = true;
         // Share the core
         g.coreLocal = core;
         g.localIsActive = true;
         galrarix.DataProvider.Core.Factory.context = core;
         g.remoteIsActive = false;
         // Startup (pass in the service object)
         string errorMessage;
         g.client.Startup(out errorMessage);
         // Return the working shared gateway
         return g;
      }


      // <summary>
      // Startup the Client Side Connections
      // </summary>
      public bool Startup(out string errorMessage)
      {
         return Startup(true, "", "", out errorMessage);
      }


      // <summary>
      // Startup the Client Side Connections
      // </summary>
      public bool Startup(bool showLoading, out string errorMessage)
      {
         return Startup(showLoading, "", "", out errorMessage);
      }

      public bool Startup(bool showLoading, string serviceConnectString, string servicePassword, out string errorMessage)
      {
         errorMessage = "";
         try
         {
            // Get the User's instance override
            UserProfileInstanceOverridesCheck();
            // <System Name>.exe /S:<service URL>  
            if (serviceConnectString.Length > 0) _serviceConnectString = serviceConnectString.Trim();
            if (_serviceConnectString.Length > 0)
            {
               // Cleanup the string so we don't allow localhost
               if (_serviceConnectString.Equals(".") || _serviceConnectString.ToLower().Equals("localhost") || _serviceConnectString.ToLower().Contains("//localhost:"))
               {
                  _serviceConnectString = "";
               }
               _servicePassword = servicePassword;
            }
            // Dll compile check mode
            if (_gateway.server.compileCheckMode)
            {
               _gateway.coreLocal.client.settings.metadata.VersionCheckBinaryFolder(false, true);
            }
            // Check to see if this should include loading UI
            if (!_gateway.silentRunning && showLoading == true)
            {
               // Get the display message
               string displayMessage;
               // Sandbox Used
               if (_serviceConnectString.Length > 0 || galrarix.Core.environment.IsSandBox())
               {
                  // Setup the client directory sub directory structure
                  Core.environment.SetBaseDirectories(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                  // Create default branding (no location)
                  _gateway.coreLocal.client.app.branding = new galrarix.Client.Settings.App.Branding();
                  _gateway.coreLocal.client.app.branding.CreateDefaults(true);
                  // Set as initialised already so core client's startup is not called again
                  _gateway.coreLocal.client.initialized = true;
                  // Disable any Product loading - we don't want to load the product on the client
                  _gateway.coreLocal.client.settings.metadata.product.enabled = false;
                  // Set the branding and defaults
                  string brandingFile = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "") + "JalraNexXbapSandBoxBranding.xml";
                  if (System.IO.File.Exists(brandingFile))
                  {
                     try
                     {
                        // Get the branding
                        _gateway.coreLocal.client.app.branding = _gateway.coreLocal.client.app.branding.SerializeRead(brandingFile);
                     }
                     catch 
                     {
                        // Use the defaults and create the new branding file
                        _gateway.coreLocal.client.app.branding.CreateDefaults(true);
                        // Delete the old branding file
                        try 
                        {
                           System.IO.File.Delete(brandingFile);
                        }
                        catch {}
                     }
                  }
               }
               else // Client Project Based (non sandbox)
               {
                  // Startup teh client
                  if (!_gateway.coreLocal.client.initialized && !_gateway.coreLocal.client.Startup(true, out errorMessage))
                  {
                     errorMessage = "Failed to start Application.\r\n" + errorMessage; 
                     return false;
                  }
                  // Store the ID, version, and build so if an error is logged we have the product setting against it
                  galrarix.Debug.Log.appID = galrarix.App.ID.ToString();
                  galrarix.Debug.Log.appVersion = _gateway.coreLocal.client.app.version.ToString();
                  galrarix.Debug.Log.appBuild = _gateway.coreLocal.client.app.versionBuild.ToString();
               }
               // Setup the loading screen
               galrarix.Library.Loading l = new galrarix.Library.Loading();
               // Get the display
               displayMessage = _gateway.coreLocal.client.app.branding.name;
               if (displayMessage.Length == 0) displayMessage = "Please wait";
               string displayMessageCompany = _gateway.coreLocal.client.app.branding.company;
               // Start the loading, passing in a method delegate pointer
               return l.Show(displayMessage, displayMessageCompany, true, new galrarix.Library.Loading.RunWhileDisplaying(_StartupLoading), out errorMessage);
            }
            else
            {
               return _Startup(out errorMessage);
            }
         }
         catch (System.Exception e)
         {
            if (errorMessage.Length == 0)
            {
               errorMessage = e.Message;
            }
            else
            {
               errorMessage = errorMessage + "\r\n" + e.Message;
            }
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message + "\r\n");
            return false;
         }
      }


      // <summary>
      // Startup part called during NEWT loading splash screen
      // </summary>
      private bool _StartupLoading(out string errorMessage)
      {
         return _Startup(out errorMessage);
      }

      private bool _Startup(out string errorMessage)
      {
         errorMessage = "";
         try
         {
            bool startupFinished = false;
            // Clean up the local cache if necessary
            galrarix.Gateway.Query.LocalCache.List.CleanUpOnStart();

            // Running as a service for Datamodel it the Site Setup connection for this machine
            // Service client connection strings might override this *(see below)

            // Startup the client side of the Core (needs to be done before metadata is read).
            // A service only connection without a client settings file is needed
            // galrarix.Gateway.Main.exe /S:<service URL>        <- conect up a NEW service client
            if (_serviceConnectString.Length > 0)
            {
               // If client has not been setup already
               if (!_gateway.coreLocal.client.initialized)
               {
                  // Setup the client directory sub directory structure
                  Core.environment.SetBaseDirectories(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                  // Create default branding (no location)
                  _gateway.coreLocal.client.app.branding = new galrarix.Client.Settings.App.Branding();
                  _gateway.coreLocal.client.app.branding.CreateDefaults(true);
                  // Set as initialised already so core client's startup is not called again
                  _gateway.coreLocal.client.initialized = true;
                  // Disable any Product loading - we don't want to load the product on the client
                  _gateway.coreLocal.client.settings.metadata.product.enabled = false;
               }
            }
            else
            {   
               // A metadata connection string was not sepcified
               // If sandbox - no client side datamodel runtime is expected - load the remote connection (from the web page link)
               if (galrarix.Core.environment.IsSandBox())
               {
                  errorMessage = "Failed to start Application in \"No Client Install Mode\" because no Service Connection String was specified.\r\nCheck that the URL has valid Service details.\r\n"; 
                  return false;
               }  
               // Client Project Settings connection - start normally
               if (!_gateway.coreLocal.client.initialized && !_gateway.coreLocal.client.Startup(out errorMessage))
               {
                  errorMessage = "Failed to start Application because Client Settings can not be read.\r\n" + errorMessage; 
                  return false;
               }
            }
            // Customize Run settings
            if (galrarix.Client.Settings.EnvironmentService.active)
            {
               runAsService = true;
            }

            
            // Get the connection strings from the overall project file
            galrarix.Client.Settings.RemoteServers.List remoteServerDetailsList = null;
            if (_serviceConnectString.Length > 0)
            {
               // Only the NEW /S: service
               remoteServerDetailsList = new galrarix.Client.Settings.RemoteServers.List();
               remoteServerDetailsList.enabled = true;
               // Add new list
               galrarix.Client.Settings.RemoteServers.Item remoteServerDetailsItem = new galrarix.Client.Settings.RemoteServers.Item();
               remoteServerDetailsItem.description = "Direct Connection";
               remoteServerDetailsItem.channel.urlParse(_serviceConnectString);
               // The connect string may have secret
               remoteServerDetailsItem.channel.password = remoteServerDetailsItem.channel.HashP(_servicePassword);
               remoteServerDetailsItem.enabled = true;
               remoteServerDetailsList.Add(remoteServerDetailsItem);
            }
            else
            {
               // Read file
               remoteServerDetailsList = galrarix.Client.Settings.RemoteServers.List.SerializeRead(false);
            }
            // No connections to the remote services have been started yet
            _gateway.remoteIsActive = false;
            _gateway.localIsActive = false;
            // Startup the remote connections to the Service (if enabled)
            if (!_localConnectionsOnly)
            {
               if (!galrarix.Client.Settings.EnvironmentService.active || allowRemoteConnectionsWhenService)
               {
                  if (!compileCheckMode && remoteServerDetailsList.enabled) // Not for compile check mode settings override
                  {
                     foreach (galrarix.Client.Settings.RemoteServers.Item remoteServerDetailsItem in remoteServerDetailsList.items)
                     {
                        // Check for overide 
                        if (galrarix.Client.Settings.EnvironmentService.overrideConnections.Length > 0)
                        {
                           if (("," + galrarix.Client.Settings.EnvironmentService.overrideConnections.ToLower() + ",").Contains("," + remoteServerDetailsItem.code.ToLower() + ","))
                           {
                              remoteServerDetailsItem.enabled = true;
                           }
                           else
                           {
                              remoteServerDetailsItem.enabled = false;
                           }
                        }
                        // Startup service and get connection details
                        if (remoteServerDetailsItem.enabled)
                        {
                           CoreItemRemote coreItemRemote = new CoreItemRemote(remoteServerDetailsItem);
                           // Unknown until connected
                           coreItemRemote.versionBuild = "<unknown>";
                           string resultResults = "";
                           string codeCurrent = remoteServerDetailsItem.code; // used on exception message
                           try
                           {
                              // Create the proxy
                              coreItemRemote.proxy = coreItemRemote.Open();
                              // Try to get details
                              resultResults = coreItemRemote.proxy.ServiceDetailsGet(out coreItemRemote.version, out coreItemRemote.versionBuild);
                              // Store the service description
                              if (resultResults.Length > 0)
                              {
                                 coreItemRemote.description = resultResults;
                              }
                              // Service Authentication
                              byte[] connectionAuthenticationString = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.Security.RemoteServiceAuthentication(remoteServerDetailsItem.channel.password));
                              errorMessage = coreItemRemote.proxy.ServiceAuthentication(connectionAuthenticationString);
                              if (errorMessage.Length > 0)
                              {
                                 return false;
                              }
                              if (coreItemRemote.proxy.ServiceStartup(out errorMessage, out coreItemRemote.externalServiceUrl, out coreItemRemote.externalApplicationUrl, out coreItemRemote.externalRestUrl))
                              {
                                 if (coreItemRemote.externalRestUrl == null) coreItemRemote.externalRestUrl = "";
                                 // Remote connection now active
                                 _gateway.remoteIsActive = true;
                                 // Get the client side application version and build if running as the Client Side Sandbox, because version is not read locally
                                 if (galrarix.Core.environment.IsSandBox())
                                 {
                                    // Store the build and verison in the gateway
                                    _gateway.coreLocal.client.app.version = new galrarix.Schema.Version(coreItemRemote.version);
                                    _gateway.coreLocal.client.app.versionBuild = new galrarix.Schema.Version(coreItemRemote.versionBuild);
                                 }
                                 else
                                 {
                                    // Check proxy
                                    coreItemRemote.ProxyAliveCheck();
                                    // Read the manifest for the product
                                    byte[] manifestBinary;
                                    coreItemRemote.proxy.ServiceManifestGet(out manifestBinary);
                                    coreItemRemote.productManifest = (galrarix.Schema.Manifest.ProductList)galrarix.Library.Serialize.XmlBinaryRead(manifestBinary, typeof(galrarix.Schema.Manifest.ProductList), true);
                                 }
                                 // Add to the object list
                                 _gateway.coreRemote.Add(coreItemRemote);
                              }
                              else
                              {
                                 errorMessage = "Error on connecting to Remote Service '" + remoteServerDetailsItem.code + "'\r\n" + errorMessage + "\r\nService Build is " + coreItemRemote.versionBuild;
                                 return false;
                              }
                              // Flag found
                              startupFinished = true;
                           }
                           catch (System.Exception e)
                           {
                              if (e.Message.Contains("Object type cannot be converted to target type"))
                              {
                                 errorMessage = "It appears that the Remote Service " + codeCurrent + " is a different version to the Client\r\nPlease ensure that Client and Service are of the same version.\r\nCurrently the Client Build Version you are using is " + _gateway.coreLocal.client.app.versionBuild.ToString() + " while the Service is Build Version is " + coreItemRemote.versionBuild + "\r\n\r\n" + remoteServerDetailsItem.channel.url("Api") + "\r\n" + e.Message;
                              }
                              else
                              {
                                 errorMessage = "Failed to connect to Remote Service " + codeCurrent + "\r\nCheck that the Service is running, connection details are correct, ports are open on the firewall and the Server reachable from the client on the network.\r\n\r\n" + remoteServerDetailsItem.channel.url("Api") + "\r\n" + e.Message;
                              }
                              return false;
                           }
                        }
                     }
                  }
               }
            }

            // Check project settings for local connections
            if (galrarix.Client.Settings.EnvironmentService.overrideConnections.Length > 0)
            {
               try
               {
                  string overrideCode = "," + galrarix.Client.Settings.EnvironmentService.overrideConnections.ToLower() + ",";
                  if (overrideCode.Contains(",local,") || overrideCode.Contains(",localhost,") || overrideCode.Contains(",.,") || overrideCode.Contains(",local connections,"))
                  {
                     _gateway.coreLocal.client.settings.metadata.product.enabled = true;
                  }
                  else
                  {
                     _gateway.coreLocal.client.settings.metadata.product.enabled = false;
                  }
               }
               catch {}
            }

            // Checkc to start local connection
            if (_localConnectionsOnly 
                || _gateway.coreLocal.client.settings.metadata.product.enabled
                || galrarix.Client.Settings.EnvironmentService.active
                || compileCheckMode 
                )
            {
               // Not for client or remote service connection 
               if (_serviceConnectString.Length == 0)
               {
                  startupFinished = true;
                  // Start the Server (local connection)
                  _gateway.coreLocal.server.runAsService = runAsService;
                  _gateway.coreLocal.server.compileCheckMode = compileCheckMode;
                  if (_gateway.coreLocal.server.Startup(out errorMessage))
                  {
                     _gateway.localIsActive = true;
                     // in-process reports (012) read from this engine
                     galrarix.DataProvider.Core.Factory.context = _gateway.coreLocal;
                     // Startup scripting
                     if (!StartUpClientSideScripting(ref errorMessage))
                     {
                        return false;
                     }
                  }
                  else
                  {
                     _gateway.localIsActive = false;
                     return false;
                  }
               }
            }
            else
            {
               // No local connection existss
               if (galrarix.App.ID == galrarix.App.AppID.SiteSetup && !galrarix.App.siteSetupAllowRemote) 
               {
                  errorMessage = "Site Setup requires a Local Connection be enabled to System.\r\nPlease use Client Setup to configure a Local Connection.";
                  return false;
               }
            }
            // Store the ID, version and build so if an error is logged we have the product setting against it
            try
            {
               galrarix.Debug.Log.appID = galrarix.App.ID.ToString();
               galrarix.Debug.Log.appVersion = _gateway.coreLocal.client.app.version.ToString();
               galrarix.Debug.Log.appBuild = _gateway.coreLocal.client.app.versionBuild.ToString();
            }
            catch {}
            // See if a connection was even found
            if (!startupFinished)
            {
               errorMessage = "No Local or Remote Connections are enabled.\r\nPlease ensure that as least one Local or Remote Connection is enabled in Client Setup.\r\n";
               return false;
            }


            // Look for any service which points back to this machine (used for Resource Manager)
            _gateway.coreLocal._gatewayCodeList = "";
            _gateway.coreLocal._gatewayCodeIsSelf = "";
            if (_gateway.remoteIsActive)
            {
               string buildServiceList = "";
               for (int cnt = 0; cnt < _gateway.coreRemote.items.Count; cnt++)
               {
                  // Get the item
                  galrarix.Gateway.CoreItemRemote cItem = _gateway.coreRemote.items[cnt];
                  if (buildServiceList.Length > 0)
                  {
                     buildServiceList = buildServiceList + "," + cItem.code;
                  }
                  else
                  {
                     buildServiceList = buildServiceList + cItem.code;
                  }
                  // Check if connection is to this machine
                  if (_gateway.coreLocal._gatewayCodeIsSelf.Length == 0)
                  {
                     if (cItem.externalRestUrl.ToUpper().Contains("//" + Environment.MachineName.ToUpper() + "/") || cItem.externalRestUrl.ToUpper().Contains("//LOCALHOST/"))
                     {
                        _gateway.coreLocal._gatewayCodeIsSelf = cItem.code;
                     }
                  }
               }
               _gateway.coreLocal._gateway = _gateway;
               if (buildServiceList.Length > 0)
               {
                  buildServiceList = "," + buildServiceList + ",";
               }
               _gateway.coreLocal._gatewayCodeList = buildServiceList;
            }

            // Check client - server manifest if not running as a service
            if (!galrarix.Client.Settings.EnvironmentService.active && !galrarix.Core.environment.IsSandBox())
            {
               // Manifest check
               this._ManifestCheck();
            }

            // If branding is blderdash then check for web download branding
            if (galrarix.Core.environment.IsSandBox() && _serviceConnectString.Length > 0 && _gateway.coreLocal.client.app.branding.name.Length == 0)
            {
               try
               {
                  // Check proxy
                  _gateway.coreRemote.items[0].ProxyAliveCheck();
                  // Get bytes
                  byte[] brandingFilebytes =_gateway.coreRemote.items[0].proxy.ServiceBrandingGet();
                  galrarix.Client.Settings.App.Branding brandingRemote = (galrarix.Client.Settings.App.Branding)Library.Serialize.XmlBinaryRead(brandingFilebytes, typeof(galrarix.Client.Settings.App.Branding), true);
                  // Store values
                  _gateway.coreLocal.client.app.branding = brandingRemote;
                  string brandingFile = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "") + "JalraNexXbapSandBoxBranding.xml";
                  // Write for next time
                  brandingRemote.SerializeWrite(brandingFile);
               }
               catch {}
            }
            return true;
         }
         catch (System.Exception e)
         {
            if (errorMessage.Length == 0)
            {
               errorMessage = e.Message;
            }
            else
            {
               errorMessage = errorMessage + "\r\n" + e.Message;
            }
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, errorMessage);
            return false;
         }
      }


      // <summary>
      // Sync and load client side manifested DLLs
      // </summary>
      private bool _ManifestCheck()
      {
         // Used to detect where the exception occurred
         string stage = "";
         // Do exception handling here
         try
         {
            // Read the manifest for the local
            galrarix.Schema.Manifest.Main mm = new galrarix.Schema.Manifest.Main(_gateway.coreLocal);
            // Create a list object to hold manifests
            galrarix.Schema.Manifest.ProductList clientProductList = new galrarix.Schema.Manifest.ProductList();
            // Build local service metadata manifest list
            galrarix.Schema.Manifest.ServerList serviceDetailsList = new galrarix.Schema.Manifest.ServerList();
            // Started loaders (used for shared Solutions)
            bool dllLoaderStarted = false;
            // Read the manifest for the product since not doing result via remote service
            if (_gateway.coreLocal.client.settings.metadata.product.enabled)
            {
               mm.GetManifest(out clientProductList);
               serviceDetailsList.Add(new galrarix.Schema.Manifest.ServiceItem("localhost", "", _gateway.coreLocal.client.app.versionBuild.ToString(), clientProductList));
            }
            // Read from the remote services
            foreach (CoreItemRemote coreItemRemote in _gateway.coreRemote.items)
            {
               serviceDetailsList.Add(new galrarix.Schema.Manifest.ServiceItem(coreItemRemote.code, coreItemRemote.description, coreItemRemote.versionBuild, coreItemRemote.productManifest));
            }

            // Mark the old versions
            stage = "mark old versions";
            for (int s1 = 0; s1 < serviceDetailsList.items.Count; s1++)
            {
               galrarix.Schema.Manifest.ServiceItem serviceDetails1 = (galrarix.Schema.Manifest.ServiceItem)serviceDetailsList.items[s1];
               for (int p1 = 0; p1 < serviceDetails1.productList.items.Count; p1++)
               {
                  galrarix.Schema.Manifest.ProductItem productDetails1 = (galrarix.Schema.Manifest.ProductItem)serviceDetails1.productList.items[p1];
                  // Check for older version
                  for (int s2 = 0; s2 < serviceDetailsList.items.Count; s2++)
                  {
                     if (s1 != s2)
                     {
                        galrarix.Schema.Manifest.ServiceItem serviceDetails2 = (galrarix.Schema.Manifest.ServiceItem)serviceDetailsList.items[s2];
                        // See if a higher version exists
                        for (int p2 = 0; p2 < serviceDetails2.productList.items.Count; p2++)
                        {
                           galrarix.Schema.Manifest.ProductItem productDetails2 = (galrarix.Schema.Manifest.ProductItem)serviceDetails2.productList.items[p2];
                           if (productDetails1.ID.Equals(productDetails2.ID) && productDetails1.code.Equals(productDetails2.code))
                           {
                              // An older (previous) version was found in the other service/client, ignore later (this one)
                              if (productDetails1.version.CompareTo(productDetails2.version) > 0)
                              {
                                 productDetails1.versionIsOld = true;
                              }
                           }
                        }
                     }
                  }
               }
            }

            // Mark the service that should be used
            stage = "select template";
            string productsDoneList = "";
            foreach (galrarix.Schema.Manifest.ServiceItem serviceDetails in serviceDetailsList.items)
            {
               foreach(galrarix.Schema.Manifest.ProductItem productDetails in serviceDetails.productList.items)
               {
                  if (!productDetails.versionIsOld)
                  {
                     string productNameDone = "[" + productDetails.ID.ToString() + "_" + productDetails.code + "]";
                     if (!productsDoneList.Contains(productNameDone))
                     {
                        productDetails.versionUsed = true;
                        productsDoneList = productsDoneList + productNameDone;
                     }
                  }
               }
            }
            stage = "compare with cached manifest";
            // Compare the two manifests to see if a product DLL within a service has been updated
            string fullPathLocal = Core.environment.directory.metaDataBinaryImageRemoteClient + @"\_manifest.xml";
            bool firstNoted = false;
            // Read Cached Multi Manifest
            galrarix.Schema.Manifest.ServerList cachedServiceDetailsList = null;
            bool singleLocal = true;
            if (System.IO.File.Exists(fullPathLocal) && mm.SerializeRead(fullPathLocal, out cachedServiceDetailsList) && cachedServiceDetailsList.items.Count == serviceDetailsList.items.Count && cachedServiceDetailsList.items.Count > 0)
            {
               if (cachedServiceDetailsList.items.Count == 1 && cachedServiceDetailsList.items[0].isLocal != serviceDetailsList.items[0].isLocal)
               {
                  singleLocal = true;
               }
               else
               {
                  singleLocal = false;
               }
            }
            if (singleLocal) // If there is just a single lcoal product 
            {
               // Note versions which don't exist
               foreach (galrarix.Schema.Manifest.ServiceItem serviceDetails in serviceDetailsList.items)
               {
                  if (!serviceDetails.isLocal)
                  {
                     foreach(galrarix.Schema.Manifest.ProductItem productDetails in serviceDetails.productList.items)
                     {
                        if (productDetails.versionUsed)
                        {
                           productDetails.versionUpdateRequired = true;
                           firstNoted = true;
                        }
                     }
                  }
               }
            }
            else // if (singleLocal)
            {
               foreach (galrarix.Schema.Manifest.ServiceItem serviceDetailsCurrent in serviceDetailsList.items)
               {
                  // look for versions used only
                  foreach(galrarix.Schema.Manifest.ProductItem productDetailsCurrent in serviceDetailsCurrent.productList.items)
                  {
                     if (productDetailsCurrent.versionUsed)
                     {
                        // Find the corresponding product in the cached list
                        bool found = false;
                        foreach (galrarix.Schema.Manifest.ServiceItem serviceDetailsCached in cachedServiceDetailsList.items)
                        {
                           foreach(galrarix.Schema.Manifest.ProductItem productDetailsCached in serviceDetailsCached.productList.items)
                           {
                              if (productDetailsCached.versionUsed && productDetailsCurrent.ID.Equals(productDetailsCached.ID) && productDetailsCurrent.code.Equals(productDetailsCached.code))
                              {
                                 // Flag result found
                                 found = true;
                                 // If versions different update required
                                 if (productDetailsCurrent.version.CompareTo(productDetailsCached.version) == 0)
                                 {
                                    // No updates required break out
                                    break;
                                 }
                                 // Product version changed update required
                                 productDetailsCurrent.versionUpdateRequired = true;
                                 firstNoted = true;
                                 break;
                              }
                           }
                        }
                        // Product was not found in cache flag for update
                        if (!found)
                        {
                           productDetailsCurrent.versionUpdateRequired = true;
                           firstNoted = true;
                        }
                     }
                  }
               }
            } // if not simple local machine
            
            // Get the files if required
            bool manifestWriteError = false;
            if (firstNoted | singleLocal) // Check changes
            {
               // The status of any updates required might have changed when compared with a cached manifest. So resave the new one
               stage = "write new manifest file";
               mm.SerializeWrite(fullPathLocal, serviceDetailsList);
               // Get the local client DLLS from the service
               stage = "get dlls if required";
               foreach (galrarix.Schema.Manifest.ServiceItem serviceDetails in serviceDetailsList.items)
               {
                  if (!serviceDetails.isLocal)
                  {
                     // Find out if the are any updates to the DLLs required
                     bool dllsRequired = false;
                     foreach(galrarix.Schema.Manifest.ProductItem productDetails in serviceDetails.productList.items)
                     {
                        if (productDetails.versionUpdateRequired)
                        {
                           dllsRequired = true;
                           break;
                        }
                     }
                     if (dllsRequired)
                     {
                        // Get service side dlls
                        int serviceIndex = _gateway.getTarget(serviceDetails.code);
                        // Serialize to minimise the amount of data which needs to transfer - otherwise binary files are sent for products not even used
                        byte[] productListBinary = galrarix.Library.Serialize.XmlBinaryWrite(serviceDetails.productList, true);
                        // Check proxy
                        _gateway.coreRemote.items[serviceIndex].ProxyAliveCheck();
                        // Get manifest files
                        if (!_gateway.coreRemote.items[serviceIndex].proxy.ServiceManifestFilesGet(ref productListBinary))
                        {
                           galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "Failed to get Service '" + serviceDetails.code + "' manifest files");
                        }
                        else
                        {
                           // Deserialize
                           galrarix.Schema.Manifest.ProductList productList = (galrarix.Schema.Manifest.ProductList)galrarix.Library.Serialize.XmlBinaryRead(productListBinary, typeof(galrarix.Schema.Manifest.ProductList), false);
                           // Write the files to the client side debug dir
                           foreach (galrarix.Schema.Manifest.ProductItem p in productList.items)
                           {
                              bool versionMismatchNotedAlready = false;
                              foreach(galrarix.Schema.Manifest.FileItem fileDetails in p.clientSide.fileList.items)
                              {
                                 if (fileDetails.fileStream != null && fileDetails.fileStream.Length > 0)
                                 {
                                    string fullPathRemote = Core.environment.directory.metaDataBinaryImageRemoteClient + fileDetails.fileName;
                                    try
                                    {
                                       // The file must stay inside the client binary image folder
                                       if (!_PathIsInsideFolder(Core.environment.directory.metaDataBinaryImageRemoteClient, fullPathRemote))
                                       {
                                          throw new System.IO.IOException("Invalid application file name '" + fileDetails.fileName + "'");
                                       }
                                       // Warn about mismatched product builds between client and service
                                       try
                                       {  
                                          if (_gateway != null && _gateway.coreLocal != null && _gateway.coreLocal.client != null && serviceDetails.versionBuild.Trim().Equals(_gateway.coreLocal.client.app.versionBuild.ToString(), StringComparison.OrdinalIgnoreCase) == false)
                                          {
                                             if (!_gateway.silentRunning && versionMismatchNotedAlready == false) // Only show first occurance
                                             {
                                                versionMismatchNotedAlready = true;
                                                galrarix.Debug.Log.ShowError("The Service version does not match the Client version", "When the Service version does not match the Client version the Product and it's Solutions may\r\nno work correctly. Please install the same versions for both Client and Service\r\n\r\n\r\nProduct: " + p.description + "\r\nService " + serviceDetails.code + " version: " + serviceDetails.versionBuild + "\r\nClient version: " + _gateway.coreLocal.client.app.versionBuild.ToString());
                                             }
                                             else // silenet
                                             {
                                                galrarix.Debug.Log.Error("_ManifestCheck", "The Service version does not match the Client version\r\nProduct: " + p.description + "\r\nService " + serviceDetails.code + " version: " + serviceDetails.versionBuild + "\r\nClient version: " + _gateway.coreLocal.client.app.versionBuild.ToString() + "\r\nFilename: " + fullPathRemote);
                                             }
                                          }
                                       }
                                       catch {}

                                       // Write the file
                                       galrarix.Library.Serialize.BinaryFileWriteAsByteArray(fullPathRemote, galrarix.Library.Zip.DecompressMemory(fileDetails.fileStream));
                                       fileDetails.fileStream = null;
                                    }
                                    catch(System.Exception e)
                                    {
                                          galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message + "\r\nFailed to sync application file for Product " + p.code + " / " + p.description + "\r\nThis may be because the file was locked by another instance of this product\r\nPlease ensure that all other applications are closed first.\r\n" + fullPathRemote);
                                          // Set error flag so it's not resaved
                                          manifestWriteError = true;
                                          System.IO.File.Delete(fullPathLocal);
                                          break;
                                    }
                                 }
                              }
                           }
                           // Store updated Service side product list (filenames changed to local, and dll's removed)
                           serviceDetails.productList = productList;
                        }
                     }
                  }
               }
            }

            // Load the DLLs if
            stage = "Load Client Side Dlls";
            // about Soltuions - currently DLLs are shared for Products, if this changes whe would need to load the DLLS agn for each Product
            foreach (galrarix.Schema.Manifest.ServiceItem serviceDetails in serviceDetailsList.items)
            {
               if (!serviceDetails.isLocal)
               {
                  foreach(galrarix.Schema.Manifest.ProductItem productDetails in serviceDetails.productList.items)
                  {
                     if (productDetails.clientSide.fileList.items.Count > 0 && productDetails.versionUsed)
                     {
                        foreach(galrarix.Schema.Manifest.FileItem fileDetails in productDetails.clientSide.fileList.items)
                        {
                           string fullPathRemote = Core.environment.directory.metaDataBinaryImageRemoteClient + fileDetails.fileName;
                           // Load dlls
                           try
                           {
                              // The file must stay inside the client binary image folder
                              if (!_PathIsInsideFolder(Core.environment.directory.metaDataBinaryImageRemoteClient, fullPathRemote))
                              {
                                 throw new System.IO.IOException("Invalid application file name '" + fileDetails.fileName + "'");
                              }
                              // Products and Solutions share the same dll as the computer "knows" the product
                              // Solutions (dlls) uses ClientObject which is linked to the IMAGEREMOTE metadata version
                              galrarix.Client.Dlls.Main.serverList.Add(new galrarix.Library.Scripting.DllResolverDetailsItem(fullPathRemote, fullPathRemote));
                              // Attatch events (1 time only)
                              if (!dllLoaderStarted)
                              {
                                 dllLoaderStarted = true;
                                 galrarix.Library.DomainAssembly.EventHandlerAdd();
                              }
                              // Load into the ASSMEBLY ,load also byte array to get trace logs to actually work!!!!!!!!!!!!!!!!!!!!!!! FOR EXCEPTION
                              if (!runAsService)
                              {
                                 System.Reflection.Assembly loadedResult = galrarix.Library.Scripting.Main.LoadDLL(fullPathRemote, fullPathRemote, true);
                                 // Register? COM registration
                                 if (fileDetails.registrationRequired && firstNoted | singleLocal)
                                 {
                                    try
                                    {
                                       System.Runtime.InteropServices.RegistrationServices registration = new System.Runtime.InteropServices.RegistrationServices();
                                       registration.RegisterAssembly(loadedResult, System.Runtime.InteropServices.AssemblyRegistrationFlags.None);
                                    }
                                    catch {}
                                 }
                                 // Test the result
                                 object dllObject = loadedResult.CreateInstance("galrarix.Library.ScriptHostClientSide.MainClass");
                                 if (dllObject != null)
                                 {
                                    // Test the dll
                                    object[] proxyAuthenticationString1 = new Object[]{"IVON"};
                                    dllObject.GetType().GetMethod("Test").Invoke(dllObject, proxyAuthenticationString1);
                                    // Setup the runtime client context
                                    galrarix.Gateway.Context gatewayContext = new galrarix.Gateway.Context(serviceDetails.code, productDetails.code, productDetails.codeSub);
                                    // Create the input variables
                                    object[] proxyAuthenticationString2 = new Object[]{_gateway, gatewayContext};
                                    // Store the object for later
                                    if (fullPathRemote.ToLower().Contains("ClientSide_CSharp.dll".ToLower()))
                                    {
                                       productDetails.clientSide.cSharpDll = dllObject;
                                    }
                                    else
                                    {
                                       productDetails.clientSide.vBasicDll = dllObject;
                                    }
                                    dllObject.GetType().GetMethod("SetMainObjects").Invoke(dllObject, proxyAuthenticationString2);
                                    dllObject.GetType().GetMethod("TestGateway").Invoke(dllObject, null);
                                 }
                              }
                           }
                           catch(System.Exception e)
                           {
                              galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message + "\r\nFailed to load application dll for Product " + productDetails.code + " / " + productDetails.description + "\r\n" + fullPathRemote);
                              // Set error flag so it is not resaved
                              manifestWriteError = true;
                              System.IO.File.Delete(fullPathLocal);
                              break;
                           }
                        }
                     }
                  }
               }
            }

            // Resave the manifest with the shared dlls etc
            if (firstNoted | singleLocal) // Check changes
            {
               if (!manifestWriteError)
               {
                  stage = "resave manifest with new details";
                  mm.SerializeWrite(fullPathLocal, serviceDetailsList);
               }
               cachedServiceDetailsList = serviceDetailsList;
            }
            stage = "Share dlls across same products";
            // Load in any DLL references to service dlls if they occur locally in the client connection
            // Remote connections (and the local branding is loaded which contains the dlls for the same product) could effect this product list)
            // code required against Solutions use the local product dll record
            foreach (galrarix.Gateway.CoreItemRemote coreItemRemote in _gateway.coreRemote.items)
            {
               foreach (galrarix.Schema.Manifest.ProductItem productDetails1 in coreItemRemote.productManifest.items)
               {
                  // Cross join fields from the client product (across services)
                  foreach (galrarix.Schema.Manifest.ServiceItem serviceDetails in serviceDetailsList.items)
                  {
                     if (!serviceDetails.isLocal)
                     {
                        foreach(galrarix.Schema.Manifest.ProductItem productDetails2 in serviceDetails.productList.items)
                        {
                           if (productDetails1.ID.Equals(productDetails2.ID) && productDetails2.versionUsed)
                           {
                              productDetails1.clientSide.cSharpDll = productDetails2.clientSide.cSharpDll;
                              productDetails1.clientSide.vBasicDll = productDetails2.clientSide.vBasicDll;
                              break;
                           }
                        }
                     }
                  }
               }
            }
            // Branding product list to service manifest refernece objects (for local connections)
            if (_gateway.localIsActive)
            {
               foreach (galrarix.Schema.Product.Item productItem in _gateway.coreLocal.product.items)
               {
                  foreach (galrarix.Gateway.CoreItemRemote coreItemRemote in _gateway.coreRemote.items)
                  {
                     // Cross join fields from the client product (across services)
                     foreach (galrarix.Schema.Manifest.ProductItem productDetails1 in coreItemRemote.productManifest.items)
                     {
                        if (productDetails1.ID.Equals(productItem.ID))
                        {
                           if (productItem.processClientSide.scripting.cSharp.dllObject != null && productDetails1.clientSide.cSharpDll == null)
                           {
                              productDetails1.clientSide.cSharpDll = productItem.processClientSide.scripting.cSharp.dllObject;
                           }
                           if (productItem.processClientSide.scripting.vBasic.dllObject != null && productDetails1.clientSide.vBasicDll == null)
                           {
                              productDetails1.clientSide.vBasicDll = productItem.processClientSide.scripting.vBasic.dllObject;
                           }
                        }
                     }
                  }
               }
            }
            return true;
         }
         catch(System.Exception e)
         {
            // Catch all

            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message + "\r\n" + stage);
            return false;
         }
      }



      // <summary>
      // Check that a full path resolves to a location inside the given folder.
      // </summary>
      private static bool _PathIsInsideFolder(string baseFolder, string fullPath)
      {
         string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
         string target = System.IO.Path.GetFullPath(fullPath);
         return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
      }


      // <summary>
      // Testing the client side scripting.
      // </summary>
      public bool StartUpClientSideScripting(ref string errorMessage)
      {
         string specifics = "";
         try
         {
            if (runAsService)
            {
               // Don't need to execute on service!
               return true;
            }
            // Client does not need most processes to startup
            foreach (galrarix.Schema.Product.Item product in _gateway.coreLocal.product.items)
            {
               try
               {
                  specifics = product.descriptionUnique;
                  galrarix.Schema.Process.Scripting processSettings = product.processClientSide.scripting;
                  if (processSettings.present)
                  {
                     // Get the types object
                     galrarix.Types.Product.Item typeProduct;
                     product.Transfer(System.Guid.Empty, null, false, out typeProduct);
                     // Setup the runtime client context
                     galrarix.Gateway.Context gatewayContext = new galrarix.Gateway.Context(typeProduct);
                     // Create the input variables
                     object[] proxyAuthenticationString = new Object[]{_gateway, gatewayContext};
                     if (processSettings.cSharp.present)
                     {
                        specifics = product.descriptionUnique + " Testing C# DLL";
                        processSettings.cSharp.dllObject.GetType().GetMethod("SetMainObjects").Invoke(processSettings.cSharp.dllObject, proxyAuthenticationString);
                        processSettings.cSharp.dllObject.GetType().GetMethod("TestGateway").Invoke(processSettings.cSharp.dllObject, null);
                     }
                     if (processSettings.vBasic.present)
                     {
                        specifics = product.descriptionUnique + " Testing VB.NET DLL";
                        processSettings.vBasic.dllObject.GetType().GetMethod("SetMainObjects").Invoke(processSettings.vBasic.dllObject, proxyAuthenticationString);
                        processSettings.vBasic.dllObject.GetType().GetMethod("TestGateway").Invoke(processSettings.vBasic.dllObject, null);
                     }
                  }
               }
               catch (System.Exception e)
               {
                  string tempError = specifics + "\r\n" + e.Message + "\r\n" + "This error was most likely caused by a product DLL failing to compile.\r\n" + "Try reinstalling the Datamodel using Datamodel Installer\r\n";
                  if (errorMessage.Length == 0)
                  {
                     errorMessage = tempError;
                  }
                  else
                  {
                     errorMessage = errorMessage + "\r\n" + tempError;
                  }
                  galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, tempError);
                  // If servicecs fails to compile it is very serious 
                  if (!galrarix.App.extensionCompileProductCode.Equals(product.code, StringComparison.OrdinalIgnoreCase))
                  {
                     return false;
                  }
               }
            }
            return true;
         }
         catch (System.Exception e)
         {
            string tempError = specifics + "\r\n" + e.Message + "\r\n";
            if (errorMessage.Length == 0)
            {
               errorMessage = tempError;
            }
            else
            {
               errorMessage = errorMessage + "\r\n" + tempError;
            }
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, tempError);
            return false;
         }
      }


      // <summary>
      // Shutdown the gateway. All open connections must be shutdown nicely, as
      // well as all sessions
      // </summary>
      public bool Shutdown()
      {
         try
         {
            bool results = true;
            // Clear any instance overrides set on client side
            _userProfileInstanceOverride = "";

            // Close local
            if (_gateway.localIsActive && _gateway.coreLocal.server.alreadyStarted)
            {
               // Close all user sessions
               try 
               {
                  foreach (Server.User.SessionItem sessItem in _gateway.server.user.sessions.items)
                  {
                     // Close all sessions for all users
                     _gateway.coreLocal.server.user.SessionClose(sessItem.ID);
                  }
                  results = _gateway.coreLocal.server.Shutdown();
               }
               catch (System.Exception e)
               {
                  galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name + ".UserSessionClose", e.Message);
               }
            }

            // Close remote
            if (_gateway.remoteIsActive)
            {
               // Close all user sessions
               for (int cnt = 0; cnt < _gateway.coreRemote.items.Count; cnt++)
               {
                  foreach (Server.User.SessionItem sessItem in _gateway.server.user.sessions.items)
                  {
                     try 
                     {
                        // Close all sessions for all users
                        _gateway.coreRemote.items[cnt].ProxyAliveCheck(); // No exception required
                        _gateway.coreRemote.items[cnt].proxy.UserSessionClose(sessItem.ID);
                     }
                     catch (System.Exception e)
                     {
                        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name + ".UserSessionClose", e.Message);
                     }
                  }
               }
            }
            // Cleanup the LOCAL cache if created
            if (_gateway.query._localCache != null)
            {
               _gateway.query._localCache.CleanUp();
               _gateway.query._localCache = null;
            }
            // Close all sessions in client
            _gateway.server.user.sessions.items.Clear();
            _gateway.coreLocal.client.initialized = false;
            // Return any message
            return results;
         }
         catch (System.Exception e)
         {
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
            return false;
         }
      }
   }
}
