/*
 * Keeps the list of remote servers the gateway talks to and, for each one, builds the WCF client
 * that reaches it. A CoreItemRemote is filled from a remote-server settings item, and Open turns
 * its channel (protocol, URL, timeout) into a TCP, HTTP or HTTPS binding wrapped in a HostClient.
 * ProxyAliveCheck calls Open again when the current proxy is not in the Opened state.
 * TwoFactorSupported asks the server once and caches the answer, and
 * TwoFactorNotSupportPasswordGroom uses it to trim passwords for servers without that support.
 * Items are appended to CoreListRemote.items, and the index into that list is what Main's
 * getTarget methods return.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using galrarix.Types;
using galrarix.Debug;
using galrarix.Library;

namespace galrarix.Gateway
{
    /// <summary>
    /// A collection of all active servers the galrarix Gateway is connected to.
    /// </summary>
    public class CoreListRemote
    {
        /// <summary>
        /// Adds Added CoreItemRemote object to list
        /// </summary>
        /// <param name="xItem"></param>
        public void Add(CoreItemRemote xItem)
        {
            items.Add(xItem);
        }

        /// <summary>
        /// List of remote server items
        /// </summary>
        public List<CoreItemRemote> items = new List<CoreItemRemote>();

        /// <summary>
        /// Constructor
        /// </summary>
        public CoreListRemote()
        {
        }
    }
    /// <summary>
    /// Each of the four flags starts true; nothing in this class changes them.
    /// </summary>
    public class CoreItemRemoteEndpointCheck
    {
        public bool queryLookupExecuteAsyncOk = true;
        public bool queryExecutAsyncOk = true;
        public bool queryExecutSingleRowAsyncOk = true;
        public bool writebackAyncOk = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public CoreItemRemoteEndpointCheck()
        {

        }
    }
    /// <summary>
    /// Remote server connection wrapper.
    /// </summary>
    public class CoreItemRemote
    {
        /// <summary>
        /// CODES and ALIAS CODES for servers.
        /// </summary>
        public string code = "";
        /// <summary>
        /// CODES and ALIAS CODES for servers.
        /// </summary>
        public string aliasCodes = "";

        /// <summary>
        /// INTERNAL USE ONLY - if user logon attempt to the server failed.
        /// </summary>
        public bool userLogonFailed = false;

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string description = "";
        /// <summary>
        /// ACTIVE flag.
        /// </summary>
        public bool active = true;
        /// <summary>
        /// The WCF connection trip.
        /// </summary>
        public galrarix.Gateway.HostClient.HostClient proxy;
        /// <summary>
        /// The WCF connection trip.
        /// </summary>
        public galrarix.Types.Channel.Item channel = new Types.Channel.Item();
        /// <summary>
        /// INTERNAL USE ONLY
        /// </summary>
        public CoreItemRemoteEndpointCheck endpointCheck = new CoreItemRemoteEndpointCheck();
        /// <summary>
        /// The manifest of the product set running on the server.
        /// </summary>
        public galrarix.Schema.Manifest.ProductList productManifest;
        /// <summary>
        /// The settings item this object was built from, kept as given to the constructor.
        /// </summary>
        public galrarix.Client.Settings.RemoteServers.Item settings;
        public string version = "";
        public string versionBuild = "";
        public string externalServiceUrl = "";
        public string externalApplicationUrl = "";
        /// <summary>
        /// Main.GetServiceRestUrlBase returns this value when a service code resolves to this
        /// remote server.
        /// </summary>
        public string externalRestUrl = "";


        /// <summary>
        /// Two-factor support is assumed until TwoFactorSupported has asked the server; the second
        /// flag makes that query happen at most once per object.
        /// </summary>
        private bool _twoFactorSupport = true;
        private bool _twoFactorSupportCheckDone = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="remoteServerItem">Remote Server item.</param>
        public CoreItemRemote(galrarix.Client.Settings.RemoteServers.Item remoteServerItem)
        {
            this.code = remoteServerItem.code;
            this.description = remoteServerItem.description;
            // remoteServerItem and its aliasCodes must be non-null; aliasCodes is the only value
            // normalised here.
            if (remoteServerItem.aliasCodes.Length > 0)
            {
                // Wrapping in commas lets lookups search for ",code," and so match whole entries
                // only: "A,B" becomes ",A,B,", and Main's search for "b" looks for ",b," in the
                // lowercased list and finds it. An empty alias list stays "", which no
                // comma-wrapped search can match.
                this.aliasCodes =
                        ("," + remoteServerItem.aliasCodes.Trim() + ",");
            }
            // Replaces the Channel.Item created by the field initializer.
            this.channel = remoteServerItem.channel;
            this.settings = remoteServerItem;
        }

        /// <summary>
        /// Opens distributed managed connection to the server.
        /// </summary>
        public  void ProxyAliveCheck()
        {
            // Requires proxy to be set already; in any other state a new client comes from Open,
            // which is null when the channel protocol is not TCP, HTTP or HTTPS.
            if (this.proxy.State == System.ServiceModel.CommunicationState.Opened)
            {
                return;
            }
            this.proxy = this.Open();
        }

        public bool TwoFactorSupported()
        {
            if (this._twoFactorSupportCheckDone)
            {
                return this._twoFactorSupport;
            }
            // Marked done before the call, so a false answer or an exception is cached as
            // unsupported and never retried for this object.
            this._twoFactorSupportCheckDone = true;
            try
            {
                string mode;
                // The mode output is discarded; only the boolean result and whether the call
                // throws decide the answer.
                if (this.proxy.UserTwoFactorMeta( out mode, "" )==false)
                {
                    this._twoFactorSupport = false;
                }
            }
            catch
            {
                this._twoFactorSupport = false;
            }
            return this._twoFactorSupport;
        }
        public string TwoFactorNotSupportPasswordGroom(string pwd)
        {
            // Null or empty input is returned at once, without asking the server.
            if (pwd == null || pwd.Length == 0)
            {
                return pwd;
            }
            // Servers with two-factor support get the password unchanged. Otherwise, a password
            // containing ":>>" is reduced through MidZ with start 0 and the index of the first
            // ":>>", and one without the marker comes back as is.
            if (this.TwoFactorSupported() == false)
            {
                if (pwd.Contains(":>>"))
                {
                    pwd = pwd.MidZ(0, pwd.IndexOf(":>>"));
                }
                return pwd;
            }
            return pwd;
        }
        /// <summary>
        /// Opens distributed managed connection to the server.
        /// </summary>
        /// <returns></returns>
        public galrarix.Gateway.HostClient.HostClient Open()
        {
            // TCP uses this URL as is, while the HTTP and HTTPS bindings append "/MetadataService"
            // to it.
            string url = this.channel.url("Api");
            // Negative settings are taken by magnitude, and 0 means 1800 seconds: -45 gives 45 and
            // 0 gives 1800. Which of these values is applied is decided by the checks on the raw
            // setting in each branch.
            int timeOutSeconds = System.Math.Abs(channel.timeOutSeconds);
            if (timeOutSeconds == 0)
            {
                timeOutSeconds = 1800;
            }
            Security.ProtocolTypeSet();
            // An unsecured TCP binding; every size and reader quota is raised to Int32.MaxValue so
            // large messages are not refused by the default limits.
            if (this.channel.protocol == galrarix.Types.Channel.Protocol.Tcp)
            {
                NetTcpBinding binding = new NetTcpBinding(
                            System.ServiceModel.SecurityMode.None);
                binding.MaxReceivedMessageSize = Int32.MaxValue;
                binding.MaxBufferSize = Int32.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                binding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                // -1 is the one value that leaves all four timeouts at the binding defaults. A
                // setting of 0 or more sets only send and receive, while -2 or below also sets
                // open and close. For example, 45 gives 45 s for send and receive, -45 gives 45 s
                // for all four, and 0 gives 1800 s for send and receive.
                if (this.channel.timeOutSeconds>=0 
                    || this.channel.timeOutSeconds<=-2)
                {
                    binding.SendTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    binding.ReceiveTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    if (this.channel.timeOutSeconds < 0)
                    {
                        binding.OpenTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                        binding.CloseTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    }
                }
                // introduced for child app pool mure with wrong process id chatter
                binding.PortSharingEnabled = true;
                // Doubles whatever backlog the binding starts with.
                binding.ListenBacklog = binding.ListenBacklog * 2;
                galrarix.Gateway.HostClient.HostClient proxy = new galrarix.Gateway.HostClient.HostClient(
                        binding
                    , new EndpointAddress(url));
                // ServicePointManager holds this callback for the whole process, so it applies to
                // every server certificate checked through it, not just this endpoint.
                ServicePointManager.ServerCertificateValidationCallback +=
                        new System.Net.Security.RemoteCertificateValidationCallback(ValidateCertificate);
                return proxy;
            }
            // Plain HTTP: the same quotas and timeouts as TCP, without transport security and
            // without registering a certificate callback.
            if (this.channel.protocol == galrarix.Types.Channel.Protocol.Http)
            {
                BasicHttpBinding binding = new BasicHttpBinding();
                binding.MaxReceivedMessageSize = Int32.MaxValue;
                binding.MaxBufferSize = Int32.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                binding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                if (this.channel.timeOutSeconds >= 0
                    || this.channel.timeOutSeconds <= -2)
                {
                    binding.SendTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    binding.ReceiveTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    if (this.channel.timeOutSeconds < 0)
                    {
                        binding.OpenTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                        binding.CloseTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    }
                }
                return new galrarix.Gateway.HostClient.HostClient(
                            binding
                        , new EndpointAddress(url + "/MetadataService"));
            }
            if (this.channel.protocol == galrarix.Types.Channel.Protocol.Https)
            {
                BasicHttpBinding binding = new BasicHttpBinding();
                binding.MaxReceivedMessageSize = Int32.MaxValue;
                binding.MaxBufferSize = Int32.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                binding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                // Transport mode sends the traffic over HTTPS, and the registered
                // ValidateCertificate callback then accepts only certificates without policy
                // errors.
                binding.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                if (this.channel.timeOutSeconds >= 0
                    || this.channel.timeOutSeconds <= -2)
                {
                    binding.SendTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    binding.ReceiveTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    if (this.channel.timeOutSeconds < 0)
                    {
                        binding.OpenTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                        binding.CloseTimeout = new System.TimeSpan(0, 0, timeOutSeconds);
                    }
                }
                System.Net.ServicePointManager.ServerCertificateValidationCallback +=
                    new System.Net.Security.RemoteCertificateValidationCallback(ValidateCertificate);
                return new galrarix.Gateway.HostClient.HostClient(
                           binding
                       , new EndpointAddress(url + "/MetadataService"));

            }
            // Reached for any other protocol; callers and ProxyAliveCheck receive null.
            return null;
        }
        /// <summary>
        /// Accepts a server certificate only when it validates without policy errors.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        public static bool ValidateCertificate(
            Object sender
        ,   System.Security.Cryptography.X509Certificates.X509Certificate cert
        ,   System.Security.Cryptography.X509Certificates.X509Chain chain
        ,   System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }    
}
