/*
 * Runs the program's WCF endpoints as a Windows service, or from a console through Debug.Main.
 * OnStart hands the command-line arguments to a new thread, which calls StartService. StartService
 * picks an optional instance from a "/instance:" argument or from the service's display name, and
 * reads the saved service settings. It then chooses one entry by "/code=" or as the first enabled
 * one. It opens an API host over TCP, HTTP or HTTPS, a REST host and a webhook host, and copies
 * the channel options into static App fields. Only the API host is kept in a field, and OnStop
 * closes it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Reflection;
using System.Threading;
using System.ServiceProcess;
using System.Management;
using System.Net;
using System.Reflection.Emit;

using galrarix.Service.Contract;
using galrarix.Types;
using galrarix.Client.Settings;
using galrarix.Library;
using galrarix.Debug;
using galrarix.Client;
using galrarix.Server.Instance;

namespace galrarix.WS.Service
{
    /// <summary>
    /// The ServiceName set in InitializeComponent is only a default. The installed name can differ,
    /// and StartService finds its own through the display name rather than through this property.
    /// </summary>
    [ServiceProcessDescription("Jalranex Service Process.")]
    public class Service : ServiceBase
    {
        #region variables
        /// <summary>
        /// Holds the API host built by the Tcp, Http or Https branch of StartService. If the
        /// protocol is none of these three, it is never assigned.
        /// </summary>
        ServiceHost host;
        private System.ComponentModel.IContainer components;
        #endregion

        #region constructors, destructors, strings
        public Service()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "galrarix.WS.Service";
        }
        #endregion

        #region windows service control
        /// <summary>
        /// RequestAdditionalTime asks the service controller for two minutes (120000 ms). Any
        /// failure is ignored, as it is when run outside the controller.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            try
            {
				RequestAdditionalTime(120000);
			}
            catch
            {
            }
            
			try
			{
				// We must start the service thread because Windows allows 30secs or the whole system bombs out.
				// this means it is better to return with some kind of service state in the hope that we recover to a valid service 
				Thread thread = new Thread(new ParameterizedThreadStart(ThreadedSystemStart));
				// The new thread runs all of StartService. OnStart therefore returns at once and
				// the service reports as started, even if hosting later fails. A thread created
				// this way is a foreground thread, so it keeps the process alive until
				// StartService returns.
				thread.Start(args);
			}
			catch
			{
			}
		}

		protected void ThreadedSystemStart(object args)
		{
			try
			{
				// The thread start argument arrives as object and is cast back to the string[]
				// that OnStart passed. StartService already logs its own failures, so the catch
				// here only keeps the thread from dying with an unhandled exception.
				StartService((string[])args);
			}
			catch
			{
			}
        }

        protected override void OnStop()
        {
            try
            {
                // Closes only the API host. The REST and webhook hosts are locals in StartService
                // and are not reached from here.
                host.Close();
            }
            catch
            { }
        }
        #endregion

        #region process and OS support
        private uint ServiceProcessIDByServiceName(string serviceName)
        {
            uint processId = 0;
            // Backslashes are doubled and single quotes escaped so the name fits inside the quoted
            // WQL literal. For example, a'b becomes a\'b. A null name is treated as empty.
            string escapedName = (serviceName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
            ManagementObjectSearcher wmiObj = new ManagementObjectSearcher ("SELECT PROCESSID FROM WIN32_SERVICE WHERE NAME = '" + escapedName + "'");
            // No matching row leaves the result at 0, which is never the current process id. If
            // several rows came back, the last one would win.
            foreach ( ManagementObject service in wmiObj.Get())
            {
                processId = (UInt32)(service["PROCESSID"]);
            }
            return processId;
        }
        #endregion

        /// <summary>
        /// Returns the display name of the service running in this process, checking only names
        /// that start with "jalranex" in any case. Returns "" if none matches or every check
        /// fails.
        /// </summary>
        public string ServiceFindDisplayName()
        {
            // Walks every service on this machine, looking for the one whose process is this
            // process.
            ServiceController[] services = ServiceController.GetServices(System.Environment.MachineName);
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            foreach (ServiceController sc in services)
                // Note; this ADMIN permissions and will fail nicely if not on windows
                try
                {
                    // Lower-casing the display name makes the prefix test case-insensitive.
                    // Services without the prefix are skipped before the more costly WMI query.
                    if (!sc.DisplayName.ToLower().StartsWith("jalranex"))
                        continue;
                    // make sure i am a JalraNex Service
 
                    // check if our process id is that of the windows service we are iterating
                    System.Runtime.InteropServices.SafeHandle ptr = sc.ServiceHandle;
                    // A service that is not running reports process id 0, so it cannot match. Any
                    // exception, such as missing rights to query a service, only skips that
                    // service.
                    if (ServiceProcessIDByServiceName(sc.ServiceName) == currentProcess.Id)
                        return sc.DisplayName; 
                }
                catch
                {
                    // ignore failures
                }
            return "";
        }

        public static bool ValidateCertificate(
            object sender,
            System.Security.Cryptography.X509Certificates.X509Certificate cert,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when the TLS check found no policy errors at all.
            // It is attached to ServicePointManager, which governs outgoing HTTPS calls made by
            // this process.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Negotiate sign-in on the REST host. Kept in its own method: Mono has no ServiceAuthenticationBehavior, and a
        /// method that names it fails to load as a whole.
        /// </summary>
        private static void AuthenticationNegotiateSet(ServiceHost restHost)
        {
            // Applied only when the REST host uses Kerberos. The binding there asks for Windows
            // credentials, and setting Negotiate on the host lets those be satisfied by Kerberos.
            restHost.Description.Behaviors.Find<ServiceAuthenticationBehavior>().AuthenticationSchemes = System.Net.AuthenticationSchemes.Negotiate;
        }

        /// <summary>
        /// Debug.Main calls this directly and ThreadedSystemStart calls it under the service
        /// controller. Every early return logs a reason and leaves the hosts not yet opened, while
        /// any exception ends in the message-matching catch at the bottom. The order of the steps
        /// matters: the instance is chosen before any host checks App.instance.Active(), and the
        /// App settings are copied before the REST host opens.
        /// </summary>
        public void StartService(string[] args)
        {
            galrarix.Client.Settings.Service.Item service = null;
            string code;
            galrarix.Client.Settings.Service.List list;
            Type t;
            int timeoutSeconds;
            string restServiceEndpointURL;
            WebHttpBinding binding;
            Type t2;
            ServiceHost restHost;
            object regValue = null;

            try
            {
                // Marks the process as running as the service before any other library call reads
                // these static values.
                App.ID = App.AppID.Service;
                App.windowsService = true;
                DomainAssembly.EventHandlerAdd();

                // "/instance:" is honoured only as the first argument, in any case. After a match
                // it is removed from args, so "/instance:002 /code=001" leaves just "/code=001"
                // for the code scan below.
                if (args.Length != 0)
                {
                    string codeRaw = args[0].Trim();
                    if (codeRaw.StartsWith("/instance:", StringComparison.OrdinalIgnoreCase))
                    {

                        // The added "<" gives FindBlock a closing marker, so the text between the
                        // first ":" and the end of the argument is taken as the instance.
                        codeRaw += "<";
                        if (galrarix.Library.Strings.FindBlock(":", "<", ref codeRaw, out string pre, out string between))
                        {
                            string instance = between.Trim();

                            galrarix.Server.Instance.List l = new galrarix.Server.Instance.List();
                            // The instance list is loaded before SetInstance picks from it.
                            // Whether the pick succeeds is not checked on this path.
                            l.Load();
                            l.SetInstance(instance);
                        }

                        // Truncate the INSTANCE param
                        if (args.Length == 1)
                        {
                            args = new string[0];
                        }
                        else
                        {
                            string[] newargs = new string[args.Length - 1];
                            for (int i = 0; i < newargs.Length; i++)
                                newargs[i] = args[i + 1];
                            args = newargs;
                        }
                    }
                }

                // Special case of selecting a code as a startup param
            
                code = "";
                // Arguments are lowered before matching, so the code is lowercase. If "/code="
                // appears more than once, the last one wins.
                for (int i = 0; i < args.Length; i++)
                {
                    string a = args[i].Trim().ToLower();

                    if (a.StartsWith("/code="))
                    {
                        // Appending "\r" gives FindBlock an end marker, so "/code=001" yields
                        // "001".
                        a = a + "\r";
                        galrarix.Library.Strings.FindBlock("/code=", "\r", ref a, out string pre, out string code0);
                        code = code0;
                    }
                }
                System.Runtime.Remoting.RemotingConfiguration.CustomErrorsMode = System.Runtime.Remoting.CustomErrorsModes.Off;   // For bubbling exceptions over the net.tcp wire;

                // An instance set from the command line takes priority. Only without one is the
                // display name of the running service used to choose it.
                if (App.instance.Active())
                {
                    galrarix.Debug.Log.Information("Starting Jalranex Service Instance\r\nId:" + App.instance.idNo + "\r\nCode: " + App.instance.code + "\r\nDescription: " + App.instance.description + "\r\nAPI:" + App.instance.webChannelEnableApiService.ToString() + "\r\nREST:" + App.instance.webChannelEnableRestService.ToString());
                }
                else
                {
                    try
                    {
                        string displayName = ServiceFindDisplayName();

                        // One retry after a second covers a display-name lookup that comes back
                        // empty.
                        if (displayName != null && displayName.Length == 0)
                        {
                            System.Threading.Thread.Sleep(1000);

                            displayName = ServiceFindDisplayName();
                        }

                        // A display name containing "instance:" selects an instance from the text
                        // after its first colon, trimmed, e.g. "Jalranex Instance: 002" gives
                        // "002".
                        if (displayName.ToLower().Contains("instance:"))
                        {
                            // Takes up to 100 characters after the first colon in the display
                            // name, not necessarily the one in "instance:".
                            string token = galrarix.Library.Strings.MidZ(displayName, displayName.IndexOf(":") + 1, 100).Trim();
                            {
                                galrarix.Server.Instance.List l = new galrarix.Server.Instance.List();
                                l.Load();

                                // An instance named in the display name that cannot be found stops
                                // startup with no hosts opened. It does not fall back to the
                                // default settings.
                                if (! l.SetInstance(token, true))
                                {
                                    galrarix.Debug.Log.Error("StartService", "Jalranex Instance Service Name or IdNo not found!!\r\n\r\nCount:" + l.items.Count + "\r\nId:" + token + "\r\nService Name: " + displayName) ;
                                    return;
                                }

                                galrarix.Debug.Log.Information("Starting Jalranex Service Instance\r\nId:" + App.instance.idNo + "\r\nCode: " + App.instance.code + "\r\nDescription: " + App.instance.description + "\r\nService Name:" + displayName + "\r\nAPI:" + App.instance.webChannelEnableApiService.ToString() + "\r\nREST:" + App.instance.webChannelEnableRestService.ToString());
                            }
                        }
                        else
                        {
                            // Reached when the display name has no "instance:". Only an empty name
                            // is logged, and startup continues without an instance.
                            if (displayName != null && displayName.Length == 0)
                                galrarix.Debug.Log.Error("StartService", "Service Display name is blank! for instance logic. check permissions\r\nThis will mean we default to the master\r\n");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the display-name lookup is logged, and startup goes on as
                        // if no instance was chosen.
                        galrarix.Debug.Log.Error("StartService", "Failed to get Service Display name for instance logic. check permissions\r\nThis will mean we default to the master\r\n" + ex.Message);
                    }
                }

                list = new galrarix.Client.Settings.Service.List();

                // SerializeRead replaces the empty list made just above. The loop that follows
                // still checks enabled, so this list can hold disabled entries.
                list = galrarix.Client.Settings.Service.List.SerializeRead(false);

                // An empty settings list ends startup here, before any host is created.
                if (list.items.Count < 1)
                {
                    galrarix.Debug.Log.Information("No enabled Service details were found.\r\nUse Client Setup to configure and enable Service details.\r\n");
                    return;
                }
                if (code.Length == 0)
                {

                    // Picks the first enabled entry. If none is enabled, items[0] is used anyway.
                    service = list.items[0];  // Start the 1st valid one in the list.
                    for (int i = 0; i < list.items.Count; i++)
                    {
                        if (list.items[i].enabled)
                        {
                            service = list.items[i];
                            break;
                        }
                    }

                }
                else if (!list.FindCode(code, out service))
                {
                    galrarix.Debug.Log.Information("Invalid Service code '" + code + "'.\r\n Use Client Setup to view the valid code list eg. 001");
                    return;
                }

                // Codes of zero or one character after trimming, such as "A", are rejected.
                if (service.channel.serviceCode.Trim().Length <= 1)
                {
                    galrarix.Debug.Log.Information("The Service name can not be blank or very short: " + service.channel.serviceCode);
                    return;
                }

                service.Resolve();

                galrarix.Library.Security.ProtocolTypeSet();              // Need to manually set the protocol or you will get TrustFailure errors.

                t = typeof(Host);
                // The absolute value lets a negative setting give the same duration. Zero becomes
                // 1800 seconds. For example, -90 gives 90 and 0 gives 1800.
                timeoutSeconds = Math.Abs(service.channel.timeOutSeconds);
                
                if (timeoutSeconds == 0) timeoutSeconds = 1800;  // 30mins is the WCF default.  Only set non-zero values.

                // Exactly one of the three branches builds the API host. Any other protocol leaves
                // host unset and goes straight on to the REST host.
                if (service.channel.protocol == Types.Channel.Protocol.Tcp)
                {
                    // A trimmed port of zero or one character, such as "8", is rejected as too
                    // short.
                    if (service.channel.port.Trim().Length <= 1)
                    {
                        galrarix.Debug.Log.Information("The Service requires a valid TCP port number");
                        return;
                    }

                    host = new ServiceHost(typeof(Host));

                    // SecurityMode.None: the TCP channel has no transport or message security.
                    NetTcpBinding netTcpBinding = new NetTcpBinding(SecurityMode.None);

                    // The setting -1 is the one value that leaves the binding's timeouts alone.
                    // Zero or a positive value sets send and receive, and -2 or below also sets
                    // open and close. For example, 60 sets two timeouts to 60 s, 0 sets two to
                    // 1800 s, and -90 sets all four to 90 s.
                    if (service.channel.timeOutSeconds >= 0 || service.channel.timeOutSeconds <= -2)
                    {
                        netTcpBinding.SendTimeout = new TimeSpan(0, 0, timeoutSeconds);
                        netTcpBinding.ReceiveTimeout = new TimeSpan(0, 0, timeoutSeconds);

                        if (service.channel.timeOutSeconds < 0)
                        {
                            netTcpBinding.OpenTimeout = new TimeSpan(0, 0, timeoutSeconds);
                            netTcpBinding.CloseTimeout = new TimeSpan(0, 0, timeoutSeconds);
                        }
                    }

                    // Raises the message, buffer, array and string limits to int.MaxValue, so
                    // large payloads are not cut off by the binding defaults.
                    netTcpBinding.MaxReceivedMessageSize = int.MaxValue;
                    netTcpBinding.MaxBufferSize = int.MaxValue;
                    netTcpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    netTcpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    // Port sharing lets several hosts listen on one TCP port through the Windows
                    // port-sharing service. The startup error text at the bottom points users to
                    // that service.
                    netTcpBinding.PortSharingEnabled = true;
                    netTcpBinding.ListenBacklog = netTcpBinding.ListenBacklog * 2;
                    
					// Validation callback method 
					System.Net.ServicePointManager.ServerCertificateValidationCallback += ValidateCertificate;

					string netTCPEndpointURL = service.apiServiceURL.Replace("https://", "net.tcp://").Replace("http://", "net.tcp://");

                    host.AddServiceEndpoint(typeof(Host), netTcpBinding, netTCPEndpointURL);
                    // The host opens unless an active instance has its API channel turned off.
                    // Without an active instance it always opens.
                    if (!(App.instance.Active() && !App.instance.webChannelEnableApiService))
                        host.Open();
                }
                else if (service.channel.protocol == Types.Channel.Protocol.Http)
                {
                    // Here apiServiceURL is the base address, so relative endpoint addresses below
                    // resolve against it. HttpGetEnabled publishes the service metadata over plain
                    // GET.
                    host = new ServiceHost(t, new Uri(service.apiServiceURL));

                    ServiceMetadataBehavior mySmb = new ServiceMetadataBehavior();
                    mySmb.HttpGetEnabled = true;
                    host.Description.Behaviors.Add(mySmb);

                    BasicHttpBinding basicBinding = new BasicHttpBinding();

                    basicBinding.MaxReceivedMessageSize = int.MaxValue;
                    basicBinding.MaxBufferSize = int.MaxValue;
                    basicBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    basicBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

                    if (service.channel.timeOutSeconds >= 0 || service.channel.timeOutSeconds <= -2)
                    {
                        basicBinding.SendTimeout = new TimeSpan(0, 0, timeoutSeconds);
                        basicBinding.ReceiveTimeout = new TimeSpan(0, 0, timeoutSeconds);

                        if (service.channel.timeOutSeconds < 0)
                        {
                            basicBinding.OpenTimeout = new TimeSpan(0, 0, timeoutSeconds);
                            basicBinding.CloseTimeout = new TimeSpan(0, 0, timeoutSeconds);
                        }
                    }

                    // "MetadataService" is relative to the base address, so the contract is served
                    // at apiServiceURL followed by "MetadataService".
                    host.AddServiceEndpoint(t, basicBinding, "MetadataService");

                    // The metadata-exchange endpoint uses a default BasicHttpBinding at the
                    // channel's "MEX" URL.
                    host.AddServiceEndpoint(
                        typeof(IMetadataExchange),
                        new BasicHttpBinding(),
                        service.channel.url(true, "MEX"));

                    if (!(App.instance.Active() && !App.instance.webChannelEnableApiService))
                        host.Open();
                }
                else if (service.channel.protocol == Types.Channel.Protocol.Https)
                {
                    // Same layout as the Http branch, but metadata is published over HTTPS GET and
                    // the binding uses transport security.
                    host = new ServiceHost(t, new Uri(service.apiServiceURL));

                    ServiceMetadataBehavior mySmb = new ServiceMetadataBehavior();
                    mySmb.HttpsGetEnabled = true;
                    host.Description.Behaviors.Add(mySmb);

                    BasicHttpBinding basicBinding = new BasicHttpBinding();
                    basicBinding.MaxReceivedMessageSize = int.MaxValue;
                    basicBinding.MaxBufferSize = int.MaxValue;
                    basicBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    basicBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    basicBinding.Security.Mode = BasicHttpSecurityMode.Transport;


                    if (service.channel.timeOutSeconds >= 0 || service.channel.timeOutSeconds <= -2)
                    {
                        basicBinding.SendTimeout = new TimeSpan(0, 0, timeoutSeconds);
                        basicBinding.ReceiveTimeout = new TimeSpan(0, 0, timeoutSeconds);

                        if (service.channel.timeOutSeconds < 0)
                        {
                            basicBinding.OpenTimeout = new TimeSpan(0, 0, timeoutSeconds);
                            basicBinding.CloseTimeout = new TimeSpan(0, 0, timeoutSeconds);
                        }
                    }

                    // Unlike the Http branch, this endpoint address is absolute, built by adding
                    // "/MetadataService" to the base URL.
                    string endPointService = service.apiServiceURL + "/MetadataService";
                    
                    string mexServerURL = service.channel.url(true, "MEX");


                    host.AddServiceEndpoint(t, basicBinding, endPointService);

                    BasicHttpBinding mexBinding = new BasicHttpBinding();
                    // The MEX binding needs its own transport security, because it is a separate
                    // binding from basicBinding.
                    mexBinding.Security.Mode = BasicHttpSecurityMode.Transport;

                    // set certificate based on last part of WebChannelSecurityCertificateSubject
                    string certName = galrarix.Library.Misc.CertificateNameGet();

                    // With a certificate name, both the service and MEX bindings require client
                    // certificates, and the host gets that certificate as its server certificate.
                    // With an empty name, neither change is made.
                    if (certName.Length > 0)
                    {
                        basicBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                        basicBinding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.Certificate;

                        mexBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                        mexBinding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.Certificate;

                        galrarix.Library.Misc.CertificateServerSet(host.Credentials.ServiceCertificate, certName);
                    }

                    host.AddServiceEndpoint(
                        typeof(IMetadataExchange),
                        mexBinding,
                        mexServerURL);

                    if (!(App.instance.Active() && !App.instance.webChannelEnableApiService))
                        host.Open();
                }

                restServiceEndpointURL = service.restServiceURL;
                // The REST binding is built for every protocol, including when the API host was
                // not created.
                binding = new WebHttpBinding();
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.MaxBufferSize = int.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                // RawContentTypeMapper treats every incoming body as raw, whatever its content
                // type.
                binding.ContentTypeMapper = new RawContentTypeMapper();

                // The timeout block after this follows the same rule as the API bindings: -1
                // changes nothing, and -2 or below also sets open and close.
                if (service.channel.protocol == Types.Channel.Protocol.Https)
                    binding.Security.Mode = WebHttpSecurityMode.Transport;


                // Set timeout's only if not zero
                // I have negative and > 0 timeouts.
                // only set no-zero values so we can override the webconfig/appconfig settings for various webserver configurations
                if (service.channel.timeOutSeconds >= 0 || service.channel.timeOutSeconds <= -2)
                {
                    binding.SendTimeout = new TimeSpan(0, 0, timeoutSeconds);
                    binding.ReceiveTimeout = new TimeSpan(0, 0, timeoutSeconds);

                    if (service.channel.timeOutSeconds < 0)
                    {
                        binding.OpenTimeout = new TimeSpan(0, 0, timeoutSeconds);
                        binding.CloseTimeout = new TimeSpan(0, 0, timeoutSeconds);
                    }

                }

                // Reset first, so only the four named schemes below turn it on again.
                App.windowsAuth = false;
                switch (service.channel.authentication)
                {
                    case Types.Channel.Item.Authentication.Basic:
                        // Off HTTPS, TransportCredentialOnly sends the credentials over plain
                        // HTTP. On HTTPS, the Transport mode set above is kept.
                        if (service.channel.protocol != Types.Channel.Protocol.Https)
                            binding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                        App.windowsAuth = true;
                        break;

                    case Types.Channel.Item.Authentication.NTLM:
                        if (service.channel.protocol != Types.Channel.Protocol.Https)
                            binding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;
                        App.windowsAuth = true;
                        break;

                    case Types.Channel.Item.Authentication.Windows:
                        if (service.channel.protocol != Types.Channel.Protocol.Https)
                            binding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly;

                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                        App.windowsAuth = true;
                        break;

                    // Kerberos uses the Windows credential type like the case above. The Negotiate
                    // scheme is added to the REST host further down.
                    case Types.Channel.Item.Authentication.Kerberos:
                        if (service.channel.protocol != Types.Channel.Protocol.Https)
                            binding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                        App.windowsAuth = true;
                        break;

                    // Default and any unlisted value leave the binding security as set above and
                    // App.windowsAuth false.
                    case Types.Channel.Item.Authentication.Default:
                        break;

                    default:
                        break;
                }

                // Copies the chosen entry's options into static App fields. This happens before
                // the REST host opens, so requests never see values from an earlier state.
                App.allowUserPasswordChange = service.channel.allowUserPasswordChange;
                App.allowUserPasswordReset = service.channel.allowUserPasswordReset;
                App.allowUserCreation = service.channel.allowUserCreation;
                App.allowUserCreationAnyone = service.channel.allowUserCreationAnyone;
                App.allowUserDelete = service.channel.allowUserDelete;
                App.allowTwoFactorAuth = service.allowTwoFactorAuth;
                App.serviceCode = service.channel.serviceCode;
				App.webSecurityLevel = service.channel.webSecurityLevel;
                App.activeDirectoryDomainDefault = service.activeDirectoryDomainDefault;
                App.activeDirectoryAliasDefaults = service.activeDirectoryAliasDefaults;

                // Allow default security to be overridden
                try
                {
                    // A registry minimum can raise the security level but never lower it, and the
                    // result is capped at 3. For example, a level of 1 with a registry value of 2
                    // becomes 2, and a registry value of 5 gives 3. Registry errors are ignored.
                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.HKEY_LOCAL_MACHINE, @"Software\" + Core.environment.projectName, "ServiceWebChannelSecurityLevelMin", out regValue, 0))
                    {
                        if (Data.ValInt(regValue) > App.webSecurityLevel) App.webSecurityLevel = Data.ValInt(regValue);
                        if (App.webSecurityLevel > 3) App.webSecurityLevel = 3;
                    }

                }
                catch { }

                // Create host for REST API
                t2 = typeof(HostRest);
                // The REST host lives only in this local and is not closed by OnStop.
                restHost = new ServiceHost(t2, new Uri(restServiceEndpointURL));

                // Kerberos also turns on metadata over HTTP GET for the REST host.
                if (service.channel.authentication == Types.Channel.Item.Authentication.Kerberos)
                {
                    AuthenticationNegotiateSet(restHost);
                    ServiceMetadataBehavior mySmb = new ServiceMetadataBehavior();
                    mySmb.HttpGetEnabled = true;
                    restHost.Description.Behaviors.Add(mySmb);
                }

                // On HTTPS the endpoint gets the full URL. Otherwise "" places it at the host's
                // base address.
                if (service.channel.protocol == Types.Channel.Protocol.Https)
                    restHost.AddServiceEndpoint(typeof(IHostRest), binding, restServiceEndpointURL).Behaviors.Add(new WebHttpBehavior());
                else
                    restHost.AddServiceEndpoint(typeof(IHostRest), binding, "").Behaviors.Add(new WebHttpBehavior());

                // Opens unless an active instance has REST turned off. A proxy URL is stored on
                // the instance only when the host opens.
                if (!(App.instance.Active() && !App.instance.webChannelEnableRestService))
                {
                    restHost.Open();
                    // If we are using a proxy then this will setup or override the WebConfig.

                    if (service.addressProxyURL.Length > 0)
                        App.instance.webChannelProxy = service.addressProxyURL;
                }

                string webhookServiceEndpointURL = "";
                // The webhook host follows the same REST switch. Its failure is only logged and
                // does not stop the rest of startup.
                if (!(App.instance.Active() && !App.instance.webChannelEnableRestService))
                {
                    try
                    {
                        webhookServiceEndpointURL = restServiceEndpointURL.Replace("Rest/", "Webhook/");

                        ServiceHost host2 = new ServiceHost(typeof(HostRestWebhook), new Uri(webhookServiceEndpointURL));

                        WebHttpBinding binding2 = new WebHttpBinding();
                        binding2.MaxReceivedMessageSize = int.MaxValue;
                        binding2.MaxBufferSize = int.MaxValue;
                        binding2.ReaderQuotas.MaxArrayLength = int.MaxValue;
                        binding2.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                        // Unlike the REST binding, this one also lifts the bytes-per-read and
                        // name-table quotas.
                        binding2.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                        binding2.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                        binding2.ContentTypeMapper = new RawContentTypeMapper();

                        if (service.channel.protocol == Types.Channel.Protocol.Https)
                            binding2.Security.Mode = WebHttpSecurityMode.Transport;

                        // Set timeout's only if not zero
                        // I have negative and > 0 timeouts.
                        // only set no-zero values so we can override the webconfig/appconfig settings for various webserver configurations
                        if (service.channel.timeOutSeconds >= 0 || service.channel.timeOutSeconds <= -2)
                        {
                            binding2.SendTimeout = new TimeSpan(0, 0, timeoutSeconds);
                            binding2.ReceiveTimeout = new TimeSpan(0, 0, timeoutSeconds);

                            if (service.channel.timeOutSeconds < 0)
                            {
                                binding2.OpenTimeout = new TimeSpan(0, 0, timeoutSeconds);
                                binding2.CloseTimeout = new TimeSpan(0, 0, timeoutSeconds);
                            }

                        }
                        if (service.channel.protocol == Types.Channel.Protocol.Https)
                            host2.AddServiceEndpoint(typeof(IHostRestWebhook), binding2, webhookServiceEndpointURL).Behaviors.Add(new WebHttpBehavior());
                        else
                            host2.AddServiceEndpoint(typeof(IHostRestWebhook), binding2, "").Behaviors.Add(new WebHttpBehavior());

                        // host2 is a local like restHost, and nothing here keeps or closes it.
                        host2.Open();
                    }
                    catch (Exception ex)
                    {
                        galrarix.Debug.Log.Error("Jalranex Webhook", webhookServiceEndpointURL + "\r\n" + ex.Message);
                    }
                }

                // Set only after all hosts were set up without an exception. Paths that return
                // early leave active unchanged.
                EnvironmentService.serviceItem = service;
                EnvironmentService.active = true;


                // Later log entries carry the entry assembly's name as their source.
                galrarix.Debug.Log.sourceApplication = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
                galrarix.Debug.Log.Information("Starting Jalranex Service\r\n" + service.channel.url(true, "Api") + "\r\n" + service.restServiceURL + "Index\r\n" + webhookServiceEndpointURL);

                // Wake up IIS *******************************************************
                // The solution is to silently touch the Api once after starup. ( its linked into the Rest Library for all API calls )  IF IIS
                galrarix.Service.Contract.Library.ServiceApiWakeupByTouching(service);
            }
            catch (Exception ex)
            {
                // Failures are sorted by message text, and the first match wins. "443" is searched
                // in the combined text, so any mention of that port in the exception message adds
                // the certificate hint.
                if (ex.Message.ToLower().Contains("another application"))
                {
                    string tmp = "There is already a Jalranex Service running on this computer or another application is using the same Port.\r\nYou can try starting the Net.Tcp Port Sharing Service Windows Service\r\n\r\n" + ex.Message + "\r\n";
                    if (tmp.Contains("443"))
                        tmp += "\r\nAlso check that IIS has a https Binding to a valid SSL Certificate on Port 443\r\n";
                    galrarix.Debug.Log.Information(tmp);
                }
                else if (ex.Message.ToLower().Contains("Could not register URL".ToLower()))
                {
                    galrarix.Debug.Log.Information("The Service failed to start due to permission issues on the URL namespace.\r\nYou can either run this Service as Administrator or register the namespace using HttpCfg.exe (XP,2000) or Netsh.exe (Vista,2008)\r\n\r\nfor example:\r\nNETSH http add urlacl url=http://+:4001/ServiceNameSpaceGoesHere user=DOMAIN\\username\r\n\r\n");

                }
                else if (ex.Message.ToLower().Contains("access rights"))
                {
                    galrarix.Debug.Log.Information("The Service failed to start due to permission issues.  You may have to run this Service as Administrator.\r\n\r\n" + ex.Message);
                }
                else if (service != null && service.channel != null && service.channel.port.Trim().Equals(service.channel.port2))
                {
                    // Checked only when no earlier message matched. service is null if the failure
                    // came before an entry was chosen, and that case falls through to the generic
                    // message.
                    galrarix.Debug.Log.Information("The Service failed. This may be because the Port numbers are the same for the main Service and REST Service. Change the Service Ports in Client Setup\r\n\r\n" + ex.Message);
                }
                else
                {
                    galrarix.Debug.Log.Information("The Service failed to start due to an error.\r\n\r\n" + ex.Message);
                }
            }
        }
    }
}
