/*
 * Starts a Windows Forms process that hosts WCF endpoints built from the saved service settings.
 * Main reads the optional /instance, /silent and /code arguments, loads the service list, then
 * picks and checks one service item. It builds an API host over TCP, HTTP or HTTPS, then a REST
 * host and a webhook host, opening each only when the current instance allows it. Settings from
 * the chosen item are copied into static App fields and into EnvironmentService, and the hosts
 * stay open while Application.Run blocks. Most setup failures reach one catch that matches the
 * exception text to a hint, and the header variable names the host that was being built.
 */
using System;
using System.Net;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Description;

using galrarix;
using galrarix.Debug;
using galrarix.Types;
using galrarix.Client.Settings;
using galrarix.Library;
using galrarix.Service.Contract;

namespace galrarix.Service
{
    /// <summary>
    /// Has no fields of its own; Main writes all shared state into static App, EnvironmentService
    /// and Log members.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Returns early without opening any host in five cases: the instance is not found, no
        /// service item exists, the code is unknown, the service name is shorter than two
        /// characters, or a TCP item has no usable port. In these cases silent mode logs the text,
        /// otherwise a message box shows it.
        /// </summary>
        static void Main(string[] args)
        {
            // Holds the name of the host being built at the moment, and the outer catch appends it
            // to its message so the user can tell which stage failed.
            string header = "";
            // Becomes true only when /silent is the second argument after a leading /instance
            // argument.
            bool silent = false;
            string message = "";
            // Starts as null so the outer catch can test it before it reads the channel's ports.
            galrarix.Client.Settings.Service.Item serviceItem = null;
            string serverCode;
            galrarix.Client.Settings.Service.List serviceList;
            ServiceHost srv;
            Type type;
            string hostDescription;

            try
            {
                // Marks the process as the service before any instance or settings are loaded.
                App.ID = App.AppID.Service;

                //check for command line '/instance:zzz /silent' parameter
                if (args.Length != 0)
                {
                    string code = args[0].Trim();
                    if (code.StartsWith("/instance:", StringComparison.OrdinalIgnoreCase))
                    {
                        int remove = 0;
                        string value;
                        string remainder;
                        // Appends '<' so it can serve as the end delimiter given to FindBlock,
                        // which bounds the instance name between ':' and the end of the argument.
                        code = code + "<";
                        if(Strings.FindBlock(":", "<", ref code, out remainder, out value) == true) {
                            string instance = value.Trim();
                            // The instance list must be loaded before SetInstance can select an
                            // instance. An unknown name is logged as an error and ends the
                            // process, and no message box appears even without /silent.
                            galrarix.Server.Instance.List list = new galrarix.Server.Instance.List();
                            list.Load();
                            if (list.SetInstance(instance) == false)
                            {
                                galrarix.Debug.Log.Error("galrarix.Service.Start","Did not find instance "+instance);
                                return;
                            }
                        }
                        // /silent is only checked at args[1]. Setting the log mode here means that
                        // later errors are written to the log instead of being shown in dialogs.
                        if ((args.Length >= 2) && (args[1].Trim().Equals("/silent", StringComparison.OrdinalIgnoreCase)))
                        {
                            remove = 1;
                            silent = true;
                            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Silent;
                        }
                        code = "";
                        // Drops the consumed arguments. For example, ["/instance:a", "/silent",
                        // "/code=002"] gives remaining length 3 - 1 - 1 = 1, so args becomes
                        // ["/code=002"]. With ["/instance:a", "/code=002"], remove stays 0, so
                        // only the first argument is dropped.
                        if (args.Length == 1 || ((args.Length == 2) && silent == true))
                        {
                            args = new string[0];
                        }
                        else
                        {
                            string[] remaining = new String[args.Length - 1 - remove];
                            for (int i = 0; i < remaining.Length; i++)
                            {
                                remaining[i] = args[i + 1 + remove];
                            }
                            args = remaining;
                            code = args[0].Trim();
                        }
                    }
                }



                serverCode = "";
                //check for command line '/code=123' parameter for parent/child instalations
                for (int i = 0; i < args.Length; i = i + 1)
                {
                    // The argument is lowercased before matching, so serverCode is lowercase. When
                    // several /code= arguments are given, the last one wins. The "\r" appended
                    // below marks where the value ends.
                    string arg = args[i].Trim().ToLower();
                    if (arg.StartsWith("/code="))
                    {
                        string value;
                        string remainder;
                        arg = arg + "\r";

                        Strings.FindBlock("/code=", "\r", ref arg, out remainder, out value);
                        serverCode = value;
                    }
                }

                // CustomErrorsModes.Off makes .NET Remoting return full exception details to
                // remote callers as well as to local ones.
                System.Runtime.Remoting.RemotingConfiguration.CustomErrorsMode = System.Runtime.Remoting.CustomErrorsModes.Off;

                serviceList = new galrarix.Client.Settings.Service.List();
                serviceList = galrarix.Client.Settings.Service.List.SerializeRead(false);
                // The settings file may hold no items at all. In that case nothing can be hosted,
                // so the process reports this and exits.
                if (serviceList.items.Count < 1)
                {
                    message = "No enabled Service details were found.\r\nUse Client Setup to configure and enable Service details.\r\n";
                    if (silent == true)
                        galrarix.Debug.Log.Error("galrarix.Service.Start", "Instance:" + App.instance.code + "\r\n" + message);
                    else
                        MessageBox.Show(message, "Service requires setting up", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (serverCode.Length == 0) // first server item
                {
                    // Item 0 is the fallback. The loop replaces it with the first enabled item,
                    // and if no item is enabled, item 0 is still used.
                    serviceItem = serviceList.items[0];

                    for (int i = 0; i < serviceList.items.Count; i++)
                    {
                        if (serviceList.items[i].enabled == true)
                        {
                            serviceItem = serviceList.items[i];
                            break;
                        }

                    }
                }
                else
                {
                    // specific server item
                    if (serviceList.FindCode(serverCode, out serviceItem) == false)
                    {
                        // Runs when FindCode reports no match for the requested code, for example
                        // a typo in /code=.
                        message = "Invalid Service code '" + serverCode + "'.\r\n Use Client Setup to view the valid code list eg. 001\r\n";
                        if (silent == true)
                            galrarix.Debug.Log.Error("galrarix.Service.Start", "Instance:" + App.instance.code + "\r\n" + message);
                        else
                            MessageBox.Show(message, "Invalid Service Code", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // A length of one or less after trimming is rejected, so "", "   " and " A " all
                // stop the service.
                if (serviceItem.channel.serviceCode.Trim().Length <= 1)
                {
                    message = "The Service name can not be blank or very short: " + serviceItem.channel.serviceCode + "\r\n";
                    if (silent == true)
                        galrarix.Debug.Log.Error("galrarix.Service.Start", "Instance:" + App.instance.code + "\r\n" + message);
                    else
                        MessageBox.Show(message, "Invalid Service Code", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The API contract host type is shared by the HTTP and HTTPS branches, and is
                // replaced later by the REST host type.
                type = typeof(galrarix.Service.Contract.Host);
                
                int timeoutSecs;

                header = "API Service";
                //following code specifically for WCF TCP/IP
                timeoutSecs = Math.Abs(serviceItem.channel.timeOutSeconds);
                if (timeoutSecs == 0) { timeoutSecs = 60 * 30; }

                // Both calls run before any binding reads the item's URLs, ports or protocol.
                serviceItem.Resolve();
                galrarix.Library.Security.ProtocolTypeSet();

                // Only Tcp, Http and Https build an API host. With any other protocol value, setup
                // skips straight to the REST host.
                if (serviceItem.channel.protocol == Types.Channel.Protocol.Tcp)
                {
                    header = "API Service TCP";
                    // A port of one character or less after trimming is refused, so a single-digit
                    // port such as "8" stops the service.
                    if (serviceItem.channel.port.Trim().Length <= 1)
                    {
                        message = "The Service requires a valid TCP port number";
                        if (silent == true)
                            galrarix.Debug.Log.Error("galrarix.Service.Start", "Instance:" + App.instance.code + "\r\n" + message);
                        else
                            MessageBox.Show(message, "Invalid Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }


                    srv = new ServiceHost(typeof(galrarix.Service.Contract.Host));

                    // SecurityMode.None turns off both transport and message security on this TCP
                    // binding.
                    NetTcpBinding tcpb = new NetTcpBinding(SecurityMode.None);
                    // The setting -1 leaves every timeout at the binding's defaults. Values of 0
                    // or more set only the send and receive timeouts. Values of -2 or less also
                    // set open and close. For example, 45 sets send/receive to 45 s, while -300
                    // sets all four to 300 s.
                    if ((serviceItem.channel.timeOutSeconds >= 0) || (serviceItem.channel.timeOutSeconds <= -2))
                    {
                        tcpb.SendTimeout = new TimeSpan(0, 0, timeoutSecs);
                        tcpb.ReceiveTimeout = new TimeSpan(0, 0, timeoutSecs);
                        if (serviceItem.channel.timeOutSeconds < 0)
                        {
                            tcpb.OpenTimeout = new TimeSpan(0, 0, timeoutSecs);
                            tcpb.CloseTimeout = new TimeSpan(0, 0, timeoutSecs);
                        }
                    }
                    // Every size and reader quota is raised to int.MaxValue (2147483647), so large
                    // messages are not rejected by the default limits.
                    tcpb.MaxReceivedMessageSize = 2147483647;
                    tcpb.MaxBufferSize = int.MaxValue;
                    tcpb.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    tcpb.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    tcpb.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    tcpb.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                    // Port sharing lets several hosts use one TCP port through the Net.Tcp Port
                    // Sharing Service, which the "another application" hint in the catch refers
                    // to.
                    tcpb.PortSharingEnabled = true;
                    // Doubles whatever backlog the binding starts with.
                    tcpb.ListenBacklog = tcpb.ListenBacklog * 2;

                    srv.AddServiceEndpoint(typeof(galrarix.Service.Contract.Host), tcpb, serviceItem.apiServiceURL);
                    // The endpoint is configured in all cases. It is opened only when no instance
                    // is active, or when the active instance enables the API service.
                    if ((App.instance.Active() == false) || (App.instance.webChannelEnableApiService==true)) { srv.Open(); }
                }
                else if (serviceItem.channel.protocol == Types.Channel.Protocol.Http)
                {
                    header = "API Service HTTP";
                    // apiServiceURL becomes the base address, and relative endpoint addresses
                    // below resolve against it.
                    srv = new ServiceHost(type, new Uri(serviceItem.apiServiceURL));

                    ServiceMetadataBehavior smd = new ServiceMetadataBehavior();
                    // Publishes the service metadata over plain HTTP GET at the base address.
                    smd.HttpGetEnabled = true;
                    srv.Description.Behaviors.Add(smd);

                    var basicBindings = new BasicHttpBinding();
                    basicBindings.MaxReceivedMessageSize = 2147483647;
                    basicBindings.MaxBufferSize = int.MaxValue;
                    basicBindings.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    basicBindings.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    basicBindings.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    basicBindings.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                    if ((serviceItem.channel.timeOutSeconds >= 0) || (serviceItem.channel.timeOutSeconds <= -2))
                    {
                        basicBindings.SendTimeout = new TimeSpan(0, 0, timeoutSecs);
                        basicBindings.ReceiveTimeout = new TimeSpan(0, 0, timeoutSecs);
                        if (serviceItem.channel.timeOutSeconds < 0)
                        {
                            basicBindings.OpenTimeout = new TimeSpan(0, 0, timeoutSecs);
                            basicBindings.CloseTimeout = new TimeSpan(0, 0, timeoutSecs);
                        }
                    }

                    // "MetadataService" is relative, so the contract endpoint sits under
                    // apiServiceURL. The MEX endpoint uses its own address from channel.url with
                    // "MEX".
                    srv.AddServiceEndpoint(type, basicBindings, "MetadataService");
                    BasicHttpBinding httpB = new BasicHttpBinding();
                    ServiceEndpoint ep = srv.AddServiceEndpoint(typeof(IMetadataExchange), httpB, serviceItem.channel.url(true, "MEX"));
                    if ((App.instance.Active() == false) || (App.instance.webChannelEnableApiService == true)) { srv.Open(); }
                }
                else if (serviceItem.channel.protocol == Types.Channel.Protocol.Https)
                {
                    header = "API Service HTTPS using SSL Certificate";
                    srv = new ServiceHost(type, new Uri(serviceItem.apiServiceURL));

                    ServiceMetadataBehavior smd = new ServiceMetadataBehavior();
                    // HttpsGetEnabled is used here because metadata over plain HTTP GET would not
                    // match this HTTPS base address.
                    smd.HttpsGetEnabled = true;
                    srv.Description.Behaviors.Add(smd);

                    var basicBindings = new BasicHttpBinding();
                    basicBindings.MaxReceivedMessageSize = 2147483647;
                    basicBindings.MaxBufferSize = int.MaxValue;
                    basicBindings.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    basicBindings.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    basicBindings.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    basicBindings.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                    // Transport security means the HTTPS port needs a bound SSL certificate, which
                    // the catch's port 443 hint refers to.
                    basicBindings.Security.Mode = BasicHttpSecurityMode.Transport;
                    if ((serviceItem.channel.timeOutSeconds >= 0) || (serviceItem.channel.timeOutSeconds <= -2))
                    {
                        basicBindings.SendTimeout = new TimeSpan(0, 0, timeoutSecs);
                        basicBindings.ReceiveTimeout = new TimeSpan(0, 0, timeoutSecs);
                        if (serviceItem.channel.timeOutSeconds < 0)
                        {
                            basicBindings.OpenTimeout = new TimeSpan(0, 0, timeoutSecs);
                            basicBindings.CloseTimeout = new TimeSpan(0, 0, timeoutSecs);
                        }
                    }

                    // Here the contract address is built as an absolute URL, whereas the HTTP
                    // branch passes it as a relative name.
                    string address1 = serviceItem.apiServiceURL + "/MetadataService";
                    string address2 = serviceItem.channel.url(true, "MEX");
                    ServiceEndpoint se = srv.AddServiceEndpoint(type, basicBindings, address1);

                    // The MEX binding gets transport security but keeps the default size quotas.
                    var basicBinding2 = new BasicHttpBinding();
                    basicBinding2.Security.Mode = BasicHttpSecurityMode.Transport;
                    ServiceEndpoint ep = srv.AddServiceEndpoint(typeof(IMetadataExchange), basicBinding2, address2);

                    if ((App.instance.Active() == false) || (App.instance.webChannelEnableApiService == true)) { srv.Open(); }
                }

                // The REST stage runs whatever protocol the API stage used, and the header change
                // makes any later failure report "REST Service".
                header = "REST Service";
                hostDescription = serviceItem.restServiceURL;
                var restBinding = new WebHttpBinding();
                
                        restBinding.MaxReceivedMessageSize = 2147483647;
                        restBinding.MaxBufferSize = int.MaxValue;
                        restBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                        restBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                        restBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                        restBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                        // The same content type mapper is set on the webhook binding below.
                        restBinding.ContentTypeMapper = new galrarix.Service.Contract.RawContentTypeMapper();
                        // Under HTTPS the REST binding starts with Transport mode. The credential
                        // cases below keep it, and only switch plain HTTP to
                        // TransportCredentialOnly.
                        if (serviceItem.channel.protocol == Types.Channel.Protocol.Https)
                        {
                            restBinding.Security.Mode = WebHttpSecurityMode.Transport;
                        }

                        if ((serviceItem.channel.timeOutSeconds >= 0) || (serviceItem.channel.timeOutSeconds <= -2))
                        {
                            restBinding.SendTimeout = new TimeSpan(0, 0, timeoutSecs);
                            restBinding.ReceiveTimeout = new TimeSpan(0, 0, timeoutSecs);
                            if (serviceItem.channel.timeOutSeconds < 0)
                            {
                                restBinding.OpenTimeout = new TimeSpan(0, 0, timeoutSecs);
                                restBinding.CloseTimeout = new TimeSpan(0, 0, timeoutSecs);
                            }
                        }

                        // Reset first so that only the four credential schemes set it, and Basic
                        // counts among them. Default leaves it false and keeps anonymous access.
                        App.windowsAuth = false;
                        switch (serviceItem.channel.authentication)
                        {
                            case Types.Channel.Item.Authentication.Basic:
                                // based on Credentials with Users
                                if (serviceItem.channel.protocol != Types.Channel.Protocol.Https) {restBinding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly; }
                                restBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                                App.windowsAuth = true;
                                break;
                            case Types.Channel.Item.Authentication.NTLM:
                                // based on Windows User
                                if (serviceItem.channel.protocol != Types.Channel.Protocol.Https) { restBinding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly; }
                                restBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;
                                App.windowsAuth = true;
                                break;
                            case Types.Channel.Item.Authentication.Windows:
                                // based on Windows User
                                if (serviceItem.channel.protocol != Types.Channel.Protocol.Https) { restBinding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly; }
                                restBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                                App.windowsAuth = true;
                                break;
                            // Kerberos uses the Windows credential type here too. What sets it
                            // apart is the Negotiate scheme applied to the host after the host is
                            // created.
                            case Types.Channel.Item.Authentication.Kerberos:
                                // based on Windows User
                                if (serviceItem.channel.protocol != Types.Channel.Protocol.Https) { restBinding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly; }
                                restBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                                App.windowsAuth = true;
                                break;
                            case Types.Channel.Item.Authentication.Default:
                                // no Credentials
                                break;
                        }

                // These values come from the chosen item and are copied before the REST and
                // webhook hosts are opened below.
                App.allowUserPasswordChange = serviceItem.channel.allowUserPasswordChange;
                App.allowUserPasswordReset = serviceItem.channel.allowUserPasswordReset;
                App.allowUserCreation = serviceItem.channel.allowUserCreation;
                App.allowUserCreationAnyone = serviceItem.channel.allowUserCreationAnyone;
                App.allowUserDelete = serviceItem.channel.allowUserDelete;
                App.allowTwoFactorAuth = serviceItem.allowTwoFactorAuth;
                App.serviceCode = serviceItem.channel.serviceCode;
                App.webSecurityLevel = serviceItem.channel.webSecurityLevel;
                App.activeDirectoryDomainDefault = serviceItem.activeDirectoryDomainDefault;
                App.activeDirectoryAliasDefaults = serviceItem.activeDirectoryAliasDefaults;
                App.webAccessControlAllowOrigin = serviceItem.webAccessControlAllowOrigin;
                try
                {
                    object value = null;
                    // A registry value can only raise the security level, and then caps it at 3.
                    // For example, a configured level of 1 with a registry value of 2 gives 2, and
                    // a registry value of 5 gives 3. The cap applies only when the value is found.
                    // Any exception leaves the configured level unchanged.
                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.CurrentUser, @"Software\" + galrarix.Core.environment.projectName, "ServiceWebChannelSecurityLevelMin", out value, 0) == true)
                    {
                        if (Data.ValInt(value) > App.webSecurityLevel) { App.webSecurityLevel = Data.ValInt(value); }
                        if(App.webSecurityLevel > 3) {App.webSecurityLevel =3;}
                    }
                }
                catch {
                }


                type = typeof(galrarix.Service.Contract.HostRest);
                // A new host is created for the REST contract with restServiceURL as its base
                // address, and it reuses the restBinding built above.
                srv = new ServiceHost(type, new Uri(hostDescription));
                // Negotiate must be set on the host before it is opened. Metadata over HTTP GET is
                // enabled only in this Kerberos case.
                if (serviceItem.channel.authentication == Types.Channel.Item.Authentication.Kerberos)
                {
                    AuthenticationNegotiateSet(srv);

                    ServiceMetadataBehavior smd = new ServiceMetadataBehavior();
                    smd.HttpGetEnabled = true;
                    srv.Description.Behaviors.Add(smd);
                }
                // HTTPS passes the full address, while HTTP passes "" to place the endpoint at the
                // base address itself.
                if (serviceItem.channel.protocol == Types.Channel.Protocol.Https)
                {
                    srv.AddServiceEndpoint(typeof(galrarix.Service.Contract.IHostRest), restBinding, hostDescription).Behaviors.Add(new WebHttpBehavior());
                }
                else
                {
                    srv.AddServiceEndpoint(typeof(galrarix.Service.Contract.IHostRest), restBinding, "").Behaviors.Add(new WebHttpBehavior());
                }
                // Uses the same gate as the API host, but with the REST flag. The proxy URL is
                // recorded only when the host is actually opened and a proxy is configured.
                if ((App.instance.Active() == false) || (App.instance.webChannelEnableRestService == true))
                {
                    srv.Open();
                    if (serviceItem.addressProxyURL.Length > 0)
                    {
                        App.instance.webChannelProxy = serviceItem.addressProxyURL;
                    }
                }


                string addressWebhook = "";
                if ((App.instance.Active() == false) || (App.instance.webChannelEnableRestService == true))
                {
                    try
                    {
                        // Swaps the first "Rest/" segment for "Webhook/". For example,
                        // ".../App/Rest/" becomes ".../App/Webhook/". If the REST URL has no
                        // "Rest/", the webhook host is given the same address as the REST host.
                        addressWebhook = hostDescription.Replace("Rest/", "Webhook/");
                        ServiceHost srvWebhook = new ServiceHost(typeof(galrarix.Service.Contract.HostRestWebhook), new Uri(addressWebhook));

                        var restBindingWebhook = new WebHttpBinding();
                        // The webhook binding repeats the REST quotas, mapper, transport mode and
                        // timeouts, but sets no client credentials.
                        restBindingWebhook.MaxReceivedMessageSize = 2147483647;
                        restBindingWebhook.MaxBufferSize = int.MaxValue;
                        restBindingWebhook.ReaderQuotas.MaxArrayLength = int.MaxValue;
                        restBindingWebhook.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                        restBindingWebhook.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                        restBindingWebhook.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                        restBindingWebhook.ContentTypeMapper = new galrarix.Service.Contract.RawContentTypeMapper();
                        if (serviceItem.channel.protocol == Types.Channel.Protocol.Https)
                        {
                            restBindingWebhook.Security.Mode = WebHttpSecurityMode.Transport;
                        }
                        if ((serviceItem.channel.timeOutSeconds >= 0) || (serviceItem.channel.timeOutSeconds <= -2))
                        {
                            restBindingWebhook.SendTimeout = new TimeSpan(0, 0, timeoutSecs);
                            restBindingWebhook.ReceiveTimeout = new TimeSpan(0, 0, timeoutSecs);
                            if (serviceItem.channel.timeOutSeconds < 0)
                            {
                                restBindingWebhook.OpenTimeout = new TimeSpan(0, 0, timeoutSecs);
                                restBindingWebhook.CloseTimeout = new TimeSpan(0, 0, timeoutSecs);
                            }
                        }


                        if (serviceItem.channel.protocol == Types.Channel.Protocol.Https)
                        {
                            srvWebhook.AddServiceEndpoint(typeof(galrarix.Service.Contract.IHostRestWebhook), restBindingWebhook, addressWebhook).Behaviors.Add(new WebHttpBehavior());
                        }
                        else
                        {
                            srvWebhook.AddServiceEndpoint(typeof(galrarix.Service.Contract.IHostRestWebhook), restBindingWebhook, "").Behaviors.Add(new WebHttpBehavior());
                        }
                        // A failure to build or open the webhook host is logged and swallowed.
                        // Startup then continues, unlike a REST failure, which reaches the outer
                        // catch.
                        srvWebhook.Open();
                    }
                    catch (Exception ex)
                    {
                        galrarix.Debug.Log.Error("Jalranex Webhook", addressWebhook + "\r\n" + ex.Message);
                    }
                }

                
                // Published only after the hosts are open, so EnvironmentService is marked active
                // only when setup got this far.
                galrarix.Client.Settings.EnvironmentService.serviceItem = serviceItem;
                galrarix.Client.Settings.EnvironmentService.active = true;

                // Log entries from now on carry the entry assembly's name as their source.
                galrarix.Debug.Log.sourceApplication = Assembly.GetEntryAssembly().GetName().Name;
                Log.Information("Starting Jalranex Service\r\n" + serviceItem.channel.url(true, "Api") + "\r\n" + serviceItem.restServiceURL + "Index\r\n"+Strings.ReplaceLast(addressWebhook,"/",""));
                Application.EnableVisualStyles();
                // Blocks until the Main form closes. The opened hosts keep serving during this
                // time, and the stopping entry is logged afterwards.
                Application.Run(new Main(silent));
                Log.Information("Stopping Service\r\n" + serviceItem.channel.url(true, "Api") + "\r\n" + serviceItem.restServiceURL);

            }
            catch (Exception ex)
            {

                // The checks run in order and the first match wins. Each one looks for a fragment
                // of text in the lowercased exception message.
                if (ex.Message.ToLower().Contains("another application"))
                {

                    message = "The Jalranex Service failed to start because something else is already using these details. In most cases this is because this Service is already running, if so stop the service and try again.\r\n\r\nPlease check the following\r\n\r\n1) Check if there is Jalranex Windows Service already running on this computer and stop it and try again\r\n2) If another Application is using the same Port Number then start the Windows Net.Tcp Port Sharing Service.\r\n3) Try turning on the Net.Tcp Port Sharing Service in Windows Services\r\n4) If the steps above still don't work look at changing the Port number of this Service in Client Setup\r\n\r\n" + ex.Message + "\r\n" + header;
                    // The test covers the whole built text, which includes ex.Message and header.
                    // So "443" anywhere in them adds the certificate hint.
                    if (message.Contains("443"))
                    {
                        message = message + "\r\nAlso check that IIS has a https Binding to a valid SSL Certificate on Port 443\r\n";
                    }
                    if ((ex.InnerException != null) && (ex.InnerException.Message != null))
                    {
                        message = message + "\r\n" + ex.InnerException.Message + "\r\n";
                    }
                        if (silent == true)
                        galrarix.Debug.Log.Error("galrarix.Service.Start", "Instance:" + App.instance.code + "\r\n" + message);
                    else
                    MessageBox.Show(message, "Service Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (ex.Message.ToLower().Contains("could not register URL".ToLower()))
                {

                    // Raised when the process lacks rights to reserve the HTTP URL, which is why
                    // running as administrator or adding a netsh urlacl is suggested.
                    message = "The Service failed to start due to permission issues on the URL namespace.  Either start this Service as an Administrator rights or use an account with equivalent permissions.\r\n\r\nAlternatively netsh can be used to set permissions but this is quite rare to use this.  NETSH http add urlacl url=http://+:4001/ServiceNameSpaceGoesHere user=DOMAIN\\username\r\n\r\n" + ex.Message + "\r\n" + header;
                        if (silent == true)
                        galrarix.Debug.Log.Error("galrarix.Service.Start", "Instance:" + App.instance.code + "\r\n" + message);
                    else
                    MessageBox.Show(message, "Namespace Permission Issues", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (serviceItem != null && serviceItem.channel != null && serviceItem.channel.port.Trim().Equals(serviceItem.channel.port2))
                {
                    // Reached only when serviceItem and its channel exist and the trimmed port
                    // equals port2 as stored. This case shows a message box whether or not silent
                    // is set.
                    MessageBox.Show("The Service failed. This may be because the Port numbers are the same for the main Service and REST Service. Change the Service Ports in Client Setup\r\n\r\n" + ex.Message + "\r\n\r\n" + header, "Invalid Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
                else if (ex.Message.ToLower().Contains("access rights"))
                {

                    // Matches exception messages that mention access rights, which points to the
                    // process lacking permission.
                    message = "The Service failed to start due to permission issues.  You may have to run this Service as Administrator.\r\n\r\n" + ex.Message + "\r\n\r\n" + header;
                        if (silent == true)
                        galrarix.Debug.Log.Error("galrarix.Service.Start", "Instance:" + App.instance.code + "\r\n" + message);
                    else
                    MessageBox.Show(message, "Permission Issues", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // Any other exception gets the generic text with the exception message and
                    // header attached.
                    message = "The Service failed to start due to an error.\r\n\r\n" + ex.Message + "\r\n\r\n" + header;
                        if (silent == true)
                        galrarix.Debug.Log.Error("galrarix.Service.Start", "Instance:" + App.instance.code + "\r\n" + message);
                    else
                    MessageBox.Show(message, "Permission Issues or Invalid Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }

        }

        /// <summary>
        /// Negotiate sign-in on the REST host. Kept in its own method: Mono has no ServiceAuthenticationBehavior, and a
        /// method that names it fails to load as a whole.
        /// </summary>
        static void AuthenticationNegotiateSet(ServiceHost srv)
        {
            // Find returns the ServiceAuthenticationBehavior already in the host's description.
            // Setting Negotiate lets HTTP clients and the server agree on Kerberos, or fall back
            // to NTLM.
            ServiceAuthenticationBehavior serviceBehavior = srv.Description.Behaviors.Find<ServiceAuthenticationBehavior>();
            serviceBehavior.AuthenticationSchemes = AuthenticationSchemes.Negotiate;
        }
    }
}
