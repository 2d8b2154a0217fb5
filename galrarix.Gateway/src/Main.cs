/*
 * Central gateway object: it owns the local core, the list of remote servers and the subsystem
 * objects, each built with a back-reference to this instance. Most of the code decides where a
 * request should run. The getTarget overloads map a service code, optionally with a product code
 * and a query filter, to TargetIsLocal, to an index into coreRemote.items, or to TargetIsError.
 * They read localIsActive and remoteIsActive, both false by default, together with each remote's
 * code, comma-wrapped aliasCodes and productManifest. Service start-up, session creation, the
 * silent-running switch and REST URL lookup use the same routing.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace galrarix.Gateway
{
    public class Main
    {
        /// <summary>
        /// The constructor replaces this initial instance with coreLocal.client, so both fields
        /// then refer to the local core's client.
        /// </summary>
        public galrarix.Client.Main client = new galrarix.Client.Main();
        public galrarix.Gateway.Server.Main server;
        public galrarix.Gateway.Query.Main query;
        public galrarix.Gateway.Schema.Main schema;
        public galrarix.Gateway.Process.Main process;
        public galrarix.Gateway.Writeback.Main writeback;
        public galrarix.Gateway.SellarenlisedQuery.Main sellarenlisedQuery;
        public galrarix.Gateway.FormDesigner.Main formDesigner;
        public bool remoteIsActive = false;
        public bool localIsActive = false;
        public Core coreLocal = new Core();
        public CoreListRemote coreRemote = new CoreListRemote();
        /// <summary>
        /// getTarget results are this value, TargetIsError, or a zero-based index into
        /// coreRemote.items.
        /// </summary>
        public const int TargetIsLocal = -1;
        public const int TargetIsError = -99;
        private bool _silentRunning = false;

        public Main()
        {
            this.server = new galrarix.Gateway.Server.Main(this);
            this.query = new galrarix.Gateway.Query.Main(this);
            this.formDesigner = new galrarix.Gateway.FormDesigner.Main(this);
            this.schema = new galrarix.Gateway.Schema.Main(this);
            this.process = new galrarix.Gateway.Process.Main(this);
            this.writeback = new Writeback.Main(this);
            this.sellarenlisedQuery = new SellarenlisedQuery.Main(this);
            // Field initializers have already run, so coreLocal exists at this point.
            this.client = this.coreLocal.client;
        }
        public bool GatewayAsServiceStartUp()
        {
            // Sets the backing field rather than the property, so coreLocal.silentRunning is not
            // changed here; the log mode is set on the next line instead.
            this._silentRunning = true;
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.SilentLog;
            // The server is opened to remote connections before Startup runs.
            this.server.allowRemoteConnectionsWhenService = true;
            this.server._localConnectionsOnly = false;
            string errMsg;
            // On failure the error text from Startup goes to the event log, prefixed with this
            // type and method name, and the method returns false.
            if (this.server.Startup(false, "", "", out errMsg) == false)
            {
                galrarix.Debug.Log.EventLog(
                        EventLogEntryType.Error
                    , GetType().FullName + "."
                        + MethodInfo.GetCurrentMethod().Name + "\r\n"
                       + "Gateway start failed Service\r\n" + errMsg);                
                return false;
            }
            return true;
        }
        public System.Guid GatewayAsServiceUserSessionCheck(
            string userCode, string password, string languageCode, string userDesc, System.Guid userSessionID)
        {
            // ENTERPRISE check user session 
            System.Guid newUserSessionID;
            // The token combines user code, description and password; 9999999 is passed through as
            // given.
            string token = this.server.user.UserTokenCreate(userCode,userDesc,9999999, password);
            // If session creation fails, the caller gets back the same session id it passed in,
            // not an error value.
            if (this.server.user.SessionCreate(
                    token
                , "" //connectionString
                , languageCode
                , 120
                , App.AppID.Service
                , System.Environment.UserName
                , System.Environment.UserDomainName
                , System.Environment.MachineName
                , userSessionID
                , out newUserSessionID) == false)
            {
                return userSessionID;
            }
            return newUserSessionID;
        }
        public bool silentRunning
        {
            get { return this._silentRunning; }
            set
            {
                this._silentRunning = value;
                // Propagation to the local core and the switch to SilentLog happen only when
                // coreLocal is non-null; setting false does not change Log.mode back.
                if (this.coreLocal != null)
                {
                    this.coreLocal.silentRunning = value;
                    if (value == true)
                    {
                        galrarix.Debug.Log.mode = galrarix.Debug.Mode.SilentLog;
                    }
                }
            }
        }
        /// <summary>
        /// Local only gives false, and local plus remote gives true. Remote only, or neither
        /// active, depends on the remote count.
        /// </summary>
        public bool MultipleSourcesActive()
        {
            if (this.remoteIsActive == false 
                && this.localIsActive == true)
            {
                return false;
            }
            if (this.remoteIsActive == true
                && this.localIsActive == true)
            {
                return true;
            }
            // For example, remote only with two servers gives true, and with one server gives
            // false.
            if (this.coreRemote.items.Count > 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// serviceCode must be non-null. The order is: a local alias, then an exact code, then an
        /// alias, then local, then the first remote as the fallback.
        /// </summary>
        public int getTarget(
            string               serviceCode)
        {
            // "." and "localhost" are treated like an empty code. If neither source is active, the
            // method falls through to the searches below.
            if (serviceCode.Length == 0
                || serviceCode.Equals(".")
                || serviceCode.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            {
                if (this.localIsActive == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    return 0;
                }
            }
            // Find code
            for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
            {
                // Case-insensitive code match; the first matching server wins.
                if (this.coreRemote.items[iL1].code.Equals(
                        serviceCode, StringComparison.OrdinalIgnoreCase))
                {
                    return iL1;
                }
            }
            // Find alias
            for (int iL1=0; iL1 < this.coreRemote.items.Count;iL1++)
            {
                // Looks for ",code," in the lowercased alias list, so "y" matches the aliases
                // ",X,Y,".
                if (this.coreRemote.items[iL1].aliasCodes.ToLower().Contains("," + serviceCode.ToLower() + ","))
                {
                    return iL1;
                }
            }
            // Local default
            if (this.localIsActive == true)
            {
                return Main.TargetIsLocal;
            }
            // First remote default
            if (this.remoteIsActive == true)
            {
                return 0;
            }
            return TargetIsError;
        }
        /// <summary>
        /// Same order as getTarget(string) but without the final fallback, so an unknown code
        /// yields TargetIsError even when sources are active.
        /// </summary>
        public int getTargetStrict(
              string serviceCode)
        {
            if (serviceCode.Length == 0)
            {
                if (this.localIsActive == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    return 0;
                }
            }
            if (serviceCode.Equals(".")
                || serviceCode.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            {
                if (this.localIsActive == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    return 0;
                }
            }            
            // Find code
            for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
            {
                if (this.coreRemote.items[iL1].code.Equals(
                        serviceCode, StringComparison.OrdinalIgnoreCase))
                {
                    return iL1;
                }
            }
            // Find alias
            for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
            {
                if (this.coreRemote.items[iL1].aliasCodes.ToLower().Contains("," + serviceCode.ToLower() + ","))
                {
                    return iL1;
                }
            }
            return TargetIsError;
        }        
        /// <summary>
        /// A "/__sysFldService" filter in the query overrides serviceCode. Without such a filter,
        /// routing also requires the chosen source to list productUniqueCode.
        /// </summary>
        public int getTarget(
            string              serviceCode
        ,   string              productUniqueCode
        ,   galrarix.Query.Command.Item qi)
        {
            if (qi != null)
            {
                // Filter for ServiceCode
                if (qi.filter != null && qi.filter.items != null)
                {
                    for (int fl = 0; fl < qi.filter.items.Count; fl++)
                    {
                        if (qi.filter.items[fl].codePath.Equals("/__sysFldService")
                            && qi.filter.items[fl].items != null
                            && qi.filter.items[fl].items.Count > 0)
                        {
                            // Only the first value of the filter item is used.
                            string fSrvCode = qi.filter.items[fl].items[0].value.Trim();
                            // An empty value or "<ALL>" is ignored, and the loop moves on to later
                            // filter items and then to the normal search.
                            if (fSrvCode.Length > 0 && fSrvCode.Equals("<ALL>")==false)
                            {
                                // A local filter value routes to local or to TargetIsError, never
                                // to a remote.
                                if (fSrvCode.Equals(".")
                                    || fSrvCode.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (this.localIsActive == true)
                                    {
                                        return Main.TargetIsLocal;
                                    }
                                    else
                                    {
                                        return TargetIsError;
                                    }
                                }
                                else
                                {
                                    // This overload tries aliases before codes. If remote is
                                    // inactive or nothing matches, the result is TargetIsError.
                                    if (this.remoteIsActive == true)
                                    {
                                        for (int iServ = 0; iServ < this.coreRemote.items.Count; iServ++)
                                        {
                                            if (this.coreRemote.items[iServ].aliasCodes.Length > 0 
                                                && this.coreRemote.items[iServ].aliasCodes.ToLower().Contains("," + fSrvCode.ToLower() + ","))
                                            {
                                                return iServ;
                                            }
                                        }
                                        for (int iServ = 0; iServ < this.coreRemote.items.Count; iServ++)
                                        {
                                            if (this.coreRemote.items[iServ].code.Equals(fSrvCode, StringComparison.OrdinalIgnoreCase))
                                            {
                                                return iServ;
                                            }
                                        }
                                    }
                                    return TargetIsError;
                                }
                            }
                        }
                    }
                }
            }
            // no filter so just do regular search
            if (serviceCode.Length == 0
                || serviceCode.Equals(".")
                || serviceCode.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            {
                // The local core is chosen here only if FindCodeUnique finds the product in it.
                if (this.localIsActive == true
                    && this.coreLocal.product.FindCodeUnique(productUniqueCode) == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    // A single remote without a manifest is taken as is, with no product check.
                    if (this.coreRemote.items.Count == 1 
                        && this.coreRemote.items[0].productManifest == null)
                    {
                        return 0;
                    }

                    // Otherwise the first remote whose manifest lists the product wins.
                    for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
                    {
                        if (this.coreRemote.items[iL1].productManifest.FindCodeUnique(productUniqueCode) == true)
                        {
                            return iL1;
                        }
                    }
                }
                // If no source lists the product, it goes to local if active, else to the first
                // remote. For example, with only remote active and no manifest match, the result
                // is 0.
                if (this.localIsActive == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    return 0;
                }
            }
            // For a named service, the order is: alias with product, code with product, any remote
            // with product, then local, then 0. With remote active, this branch therefore never
            // yields TargetIsError.
            if (this.remoteIsActive == true)
            {
                // Find alias
                for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
                {
                    if (this.coreRemote.items[iL1].aliasCodes.Length > 0 
                        && this.coreRemote.items[iL1].aliasCodes.ToLower().Contains("," + serviceCode.ToLower() + ",")
                        && this.coreRemote.items[iL1].productManifest.FindCodeUnique(productUniqueCode) == true)
                    {
                        return iL1;
                    }
                }
                // Find code
                for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
                {
                    if (this.coreRemote.items[iL1].code.Equals(serviceCode, StringComparison.OrdinalIgnoreCase) 
                        && this.coreRemote.items[iL1].productManifest.FindCodeUnique(productUniqueCode) == true)
                    {
                        return iL1;
                    }
                }
                // Find in remotes
                for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
                {
                    if (this.coreRemote.items[iL1].productManifest.FindCodeUnique(productUniqueCode) == true)
                    {
                        return iL1;
                    }
                }
                if (this.localIsActive == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    return 0;
                }
            }
            // Local default
            if (serviceCode.Length > 0 && this.localIsActive == true)
            {
                if (this.coreLocal.product.FindCodeUnique(productUniqueCode) == true)
                {
                    return Main.TargetIsLocal;
                }
            }
            return TargetIsError;
        }
        /// <summary>
        /// Same cascade as the three-argument overload without the filter step; the code match here
        /// compares ToLower forms.
        /// </summary>
        public int getTarget(
            string          serviceCode
        ,   string          productUniqueCode)
        {
            if (serviceCode.Length == 0
                || serviceCode.Equals(".")
                || serviceCode.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            {
                if (this.localIsActive == true
                    && this.coreLocal.product.FindCodeUnique(productUniqueCode) == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    if (this.coreRemote.items.Count == 1
                            && this.coreRemote.items[0].productManifest == null)
                    {
                        return 0;
                    }

                    for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
                    {
                        if (this.coreRemote.items[iL1].productManifest.FindCodeUnique(productUniqueCode) == true)
                        {
                            return iL1;
                        }
                    }
                }
                if (this.localIsActive == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    return 0;
                }
            }
            if (this.remoteIsActive == true)
            {
                // Find alias
                for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
                {
                    if (this.coreRemote.items[iL1].aliasCodes.Length > 0
                        && this.coreRemote.items[iL1].aliasCodes.ToLower().Contains("," + serviceCode.ToLower() + ",")
                        && this.coreRemote.items[iL1].productManifest.FindCodeUnique(productUniqueCode) == true)
                    {
                        return iL1;
                    }
                }
                // Find code
                for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
                {
                    if (this.coreRemote.items[iL1].code.ToLower().Equals(serviceCode.ToLower())  
                        && this.coreRemote.items[iL1].productManifest.FindCodeUnique(productUniqueCode) == true)
                    {
                        return iL1;
                    }
                }
                // Find in remotes
                for (int iL1 = 0; iL1 < this.coreRemote.items.Count; iL1++)
                {
                    if (this.coreRemote.items[iL1].productManifest.FindCodeUnique(productUniqueCode) == true)
                    {
                        return iL1;
                    }
                }
                if (this.localIsActive == true)
                {
                    return Main.TargetIsLocal;
                }
                if (this.remoteIsActive == true)
                {
                    return 0;
                }
            }
            // Local default
            if (serviceCode.Length > 0 && this.localIsActive == true) 
            {
                if (this.coreLocal.product.FindCodeUnique(productUniqueCode) == true)
                {
                    return Main.TargetIsLocal;
                }
            }
            return TargetIsError;
        }
        /// <summary>
        /// A remote target gives that server's externalRestUrl. Local, unresolved or null input
        /// gives the base from Publish.UrlBase("").
        /// </summary>
        public string GetServiceRestUrlBase (galrarix.Query.Command.Item queryItem)
        {
            if (queryItem != null)
            {
                int target = this.getTarget(queryItem.serviceCode);
                if (target != Main.TargetIsLocal 
                        && target != Main.TargetIsError)
                {
                    return this.coreRemote.items[target].externalRestUrl;
                }
            }
            return galrarix.Query.Library.Publish.UrlBase("");
        }
        /// <summary>
        /// Unlike the query overload, this one returns "" for null, local or unresolved codes
        /// instead of the published base.
        /// </summary>
        public string GetServiceRestUrlBase(string serviceCode)
        {
            if (serviceCode != null)
            {
                int target = this.getTarget(serviceCode);
                if (target != Main.TargetIsLocal 
                    && target != Main.TargetIsError)
                {
                    return this.coreRemote.items[target].externalRestUrl;
                }
            }
            return "";
        }
    }
}
