/*
 * Command-line handlers that change stored settings. Two of them add, update or delete one
 * remote-server or service connection entry picked by its Code; the third writes named values into
 * one product's settings through the gateway's site-setup service. All three read every argument
 * after the first as a name:value or name=value pair and check the required parameters. They then
 * start the client or gateway, apply only the options that were actually given, and save at the
 * end. Each reports through CmdLineLog and returns true with Environment.ExitCode 0 on success, or
 * false with a negative exit code on any failure, including an exception.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Principal;

#endregion

namespace galrarix.Applications
{
    public partial class Main
    {
        /// <summary>
        /// Severity passed to CmdLineLog by the handlers below; only Error and Info are used in
        /// this file, and the explicit numbers fix each member's integer value.
        /// </summary>
        public enum LogLevel
        {
            Error = 0,
            Info = 1,
            Warning = 2,
            None = 3
        }

        /// <summary>
        /// Adds, updates or deletes one remote-server entry chosen by Code. Mode Delete removes it,
        /// Mode Update requires it to exist, and any other Mode, or none, updates the entry if
        /// found and adds it if not. Returns true with exit code 0 on success and false with -1 on
        /// every failure.
        /// </summary>
        public bool RemoteConnectionSet(string[] args)
        {
            var methodName = "RemoteConnectionSet";

            // Everything, argument parsing included, runs inside this try, so any exception is
            // logged by its message and turned into exit code -1 and false instead of reaching the
            // caller.
            try
            {
                // Every option starts as this sentinel so that an option left off the command line
                // can be told apart from one given with an empty value. Later steps change a
                // setting only when its variable no longer equals the sentinel, so a supplied
                // empty value is written through while an omitted option keeps the stored value.
                const string unusedParm = "#^^!";
                var pCode = unusedParm;
                var pEnabled = unusedParm;
                var pDescription = unusedParm;
                var pServerName = unusedParm;
                var pServiceCode = unusedParm;
                var pProtocol = unusedParm;
                var pPort = unusedParm;
                var pConnTimeout = unusedParm;
                var pPassword = unusedParm;
                var pMode = unusedParm;
                var pAlias = unusedParm;

                // args[0] is never read as a parameter; scanning starts at index 1 and blank
                // arguments are skipped. When a name appears twice, the later value wins because
                // each match overwrites the same variable.
                for (var argCount = 1; argCount < args.Length; argCount++)
                {
                    var argValue = args[argCount].Trim();
                    if (argValue.Length == 0) continue;
                    // The separator must sit at index 2 or later, so a name needs at least two
                    // characters. ':' is tried first and '=' only when ':' is missing or too
                    // early. Example: "Port=4001" has no ':' (IndexOf gives -1), so the '=' at
                    // index 4 is used, while "Timeout:30" uses the ':' at index 7.
                    var colonPos = argValue.IndexOf(":", StringComparison.Ordinal);
                    if (colonPos <= 1)
                    {
                        colonPos = argValue.IndexOf("=", StringComparison.Ordinal);
                        if (colonPos <= 1)
                        {
                            // A single malformed argument stops the whole command before any
                            // settings are loaded, so nothing is changed.
                            CmdLineLog(LogLevel.Error, methodName,
                                "Invalid  syntax near " + argValue + "\r\nThe correct syntax is parm:value");
                            Environment.ExitCode = -1;
                            return false;
                        }
                    }

                    // The name is passed through CodeGroomForInvalidChars and has all spaces
                    // removed before quote grooming, and it is compared in that cleaned form; the
                    // value is only trimmed and quote-groomed, so spaces inside it survive.
                    var parmName = galrarix.Library.Strings.CodeGroomQuotesOut(galrarix.Library
                        .Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(argValue, 0, colonPos))
                        .Replace(" ", ""));
                    var parmValue = galrarix.Library.Strings.CodeGroomQuotesOut(galrarix.Library
                        .Strings.MidZ(argValue, colonPos + 1, argValue.Length).Trim());
                    // Names match case-insensitively, and several have short aliases (Server,
                    // Service, Timeout). Alias matches by prefix, so any name starting with
                    // "Alias" sets the alias codes. A name that matches nothing falls through the
                    // chain and is ignored without an error.
                    if (parmName.Equals("Mode", StringComparison.OrdinalIgnoreCase))
                        pMode = parmValue;
                    else if (parmName.Equals("Code", StringComparison.OrdinalIgnoreCase))
                        pCode = parmValue;
                    else if (parmName.Equals("Enabled", StringComparison.OrdinalIgnoreCase))
                        pEnabled = parmValue;
                    else if (parmName.Equals("Description", StringComparison.OrdinalIgnoreCase))
                        pDescription = parmValue;
                    else if (parmName.Equals("ServerName", StringComparison.OrdinalIgnoreCase) ||
                             parmName.Equals("Server", StringComparison.OrdinalIgnoreCase))
                        pServerName = parmValue;
                    else if (parmName.Equals("ServiceCode", StringComparison.OrdinalIgnoreCase) ||
                             parmName.Equals("Service", StringComparison.OrdinalIgnoreCase))
                        pServiceCode = parmValue;
                    else if (parmName.Equals("Protocol", StringComparison.OrdinalIgnoreCase))
                        pProtocol = parmValue;
                    else if (parmName.Equals("Port", StringComparison.OrdinalIgnoreCase))
                        pPort = parmValue;
                    else if (parmName.Equals("ConnectionTimeout", StringComparison.OrdinalIgnoreCase) ||
                             parmName.Equals("Timeout", StringComparison.OrdinalIgnoreCase))
                        pConnTimeout = parmValue;
                    else if (parmName.Equals("Password", StringComparison.OrdinalIgnoreCase))
                        pPassword = parmValue;
                    else if (parmName.StartsWith("Alias", StringComparison.OrdinalIgnoreCase))
                        pAlias = parmValue;
                }

                // Code is the key used to find the entry, so it must be supplied and non-empty;
                // this check runs before Core is created, so a missing code fails without any
                // startup.
                if (pCode == unusedParm || pCode.Length == 0)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Missing code parameter!  \"Code:<codeGoesHere>\"");
                    Environment.ExitCode = -1;
                    return false;
                }

                // silentRunning is set on the server before client startup. Startup must succeed
                // before client.settings is read below, and its error text is appended to the
                // failure message.
                var core = new Core();
                core.server.silentRunning = true;

                var errMsg = "";
                if (core.client.Startup(out errMsg) == false)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Failed to get client details\r\n" + errMsg);
                    Environment.ExitCode = -1;
                    return false;
                }

                Client.Settings.RemoteServers.Item sConnect = null;
                // One pass both finds the target entry and, when Enabled was not supplied and the
                // mode is not Delete, switches every entry off. The later default of enabled =
                // true then turns the chosen entry back on, so "Code:A" alone leaves A as the only
                // enabled remote server.
                foreach (var i in core.client.settings.remoteServers.items)
                {
                    if (pEnabled.Equals(unusedParm) !=
                        false && pMode.Equals("Delete", StringComparison.OrdinalIgnoreCase) == false)
                        i.enabled = false;

                    // Matching uses OrdinalIgnoreCase, so "Code:abc" finds an entry stored as
                    // "ABC". There is no break, so every entry is still visited for the disable
                    // step, and if several entries share the code the last one found is used.
                    if (i.code.Equals(pCode, StringComparison.OrdinalIgnoreCase))
                        sConnect = i;
                }

                // No entry matched. Delete of a missing code counts as success with exit 0, Update
                // of a missing code is an error, and any other mode goes on to add a new entry.
                if (sConnect == null)
                {
                    if (pMode.Equals("Delete", StringComparison.OrdinalIgnoreCase))
                    {
                        CmdLineLog(LogLevel.Info, methodName,
                            "Mode:" + pMode + " Cannot find Code: " + pCode);
                        Environment.ExitCode = 0;
                        return true;
                    }
                    else if (pMode.Equals("Update", StringComparison.OrdinalIgnoreCase))
                    {
                        CmdLineLog(LogLevel.Error, methodName,
                            "Mode:" + pMode + " Cannot find Code: " + pCode);
                        Environment.ExitCode = -1;
                        return false;
                    }

                    // A new entry needs both ServerName and ServiceCode to have been supplied;
                    // only the sentinel is tested, so supplied empty values pass.
                    if (pServerName.Equals(unusedParm) ||
                        pServiceCode.Equals(unusedParm))
                    {
                        CmdLineLog(LogLevel.Error, methodName,
                            "Cannot add Remote Connection when ServerName and ServiceCode params are blank! " +
                            pCode);
                        Environment.ExitCode = -1;
                        return false;
                    }

                    // The new entry is added to the list straight away and is then filled by the
                    // same option steps as an existing one. Its default port depends on Protocol:
                    // https gives 443, anything else gives 4001, and an explicit Port later
                    // replaces it.
                    sConnect = new Client.Settings.RemoteServers.Item();
                    sConnect.code = pCode;
                    sConnect.enabled = true;
                    sConnect.parent = core.client.settings.remoteServers;

                    if (pProtocol.Equals("https", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.port = "443";
                    else
                        sConnect.channel.port = "4001";
                    core.client.settings.remoteServers.Add(sConnect);
                }

                // Enabled is read with IsYes when given; otherwise the entry is forced on, which
                // completes the single-active behaviour set up in the first loop.
                if (pEnabled.Equals(unusedParm) == false)
                    sConnect.enabled = galrarix.Library.Data.IsYes(pEnabled);
                else
                    sConnect.enabled = true;
                // Each remaining option is copied only when supplied, so an update keeps any
                // stored value that was not named on the command line.
                if (pDescription.Equals(unusedParm) == false)
                    sConnect.description = pDescription;
                if (pServerName.Equals(unusedParm) == false)
                    sConnect.channel.serverName = pServerName;
                if (pServiceCode.Equals(unusedParm) == false)
                    sConnect.channel.serviceCode = pServiceCode;
                // Protocol accepts http or https exactly, or anything starting with tcp, all
                // case-insensitive. Any other text fails the command, possibly after a new entry
                // was added to the list in memory, but before the SerializeWrite calls at the end.
                if (!pProtocol.Equals(unusedParm))
                    if (pProtocol.Equals("http", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.protocol = Types.Channel.Protocol.Http;
                    else if (pProtocol.Equals("https", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.protocol = Types.Channel.Protocol.Https;
                    else if (pProtocol.StartsWith("tcp", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.protocol = Types.Channel.Protocol.Tcp;
                    else
                    {
                        CmdLineLog(LogLevel.Error, methodName,
                            "Invalid Protcol [http,https or tcp]  " + pProtocol);
                        Environment.ExitCode = -1;
                        return false;
                    }

                if (pPort.Equals(unusedParm) == false)
                    sConnect.channel.port = pPort;
                // The timeout text is converted with ValInt and stored as that number; no other
                // check is made here.
                if (pConnTimeout.Equals(unusedParm) == false)
                    sConnect.channel.timeOutSeconds = galrarix.Library.Data.ValInt(pConnTimeout);
                if (pPassword.Equals(unusedParm) == false)
                    sConnect.channel.password = pPassword;
                if (pAlias.Equals(unusedParm) == false)
                    sConnect.aliasCodes = pAlias;
                // Delete still runs the option steps on the found entry before removing it.
                // Resetting pEnabled makes the next block treat Enabled as not supplied.
                if (pMode.Equals("Delete", StringComparison.OrdinalIgnoreCase))
                {
                    core.client.settings.remoteServers.items.Remove(sConnect);
                    pEnabled = unusedParm;
                }

                // The product flag and the list-level flag are set from whether any remote server
                // is still enabled. Example: deleting the last enabled entry leaves none, so
                // product.enabled becomes true and remoteServers.enabled false. With at least one
                // enabled entry, remote servers are turned on, and product.enabled is switched off
                // only when Enabled was omitted or the mode was Delete; an explicit Enabled value
                // leaves product.enabled unchanged.
                var anyEnabled = false;
                foreach (var i in core.client.settings.remoteServers.items)
                    if (i.enabled)
                    {
                        anyEnabled = true;
                        break;
                    }

                if (anyEnabled)
                {
                    if (pEnabled.Equals(unusedParm))
                        core.client.settings.metadata.product.enabled = false;
                    core.client.settings.remoteServers.enabled = true;
                }
                else
                {
                    core.client.settings.metadata.product.enabled = true;
                    core.client.settings.remoteServers.enabled = false;
                }

                // Logs the final code, server and service code, then writes the metadata and the
                // remote-server list. These writes are reached only after every earlier check has
                // passed.
                CmdLineLog(LogLevel.Info, methodName, "Mode:" + pMode + " Code: " + sConnect.code +
                                                      " Server:" + sConnect.channel.serverName +
                                                      " Service Code: " + sConnect.channel.serviceCode);
                core.client.settings.metadata.SerializeWrite();
                core.client.settings.remoteServers.SerializeWrite();

                Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                CmdLineLog(LogLevel.Error, methodName, ex.Message);
                Environment.ExitCode = -1;
                return false;
            }
        }

        /// <summary>
        /// Adds, updates or deletes one service connection, chosen by Code. Argument parsing, the
        /// Mode rules and the exit codes follow RemoteConnectionSet. Some options (the
        /// sellarenlised-database settings and the email copies) are written to product-level
        /// metadata rather than only to the service entry.
        /// </summary>
        public bool ServiceConnectionSet(string[] args)
        {
            var methodName = "ServiceConnectionSet";

            try
            {
                // Same sentinel scheme as RemoteConnectionSet: an option is applied only when its
                // variable has been set from the command line.
                const string unusedParm = "#^^!";
                var pCode = unusedParm;
                var pEnabled = unusedParm;
                var pDescription = unusedParm;
                var pPassword = unusedParm;
                var pServiceAppURL = unusedParm;
                var pServerName = unusedParm;
                var pProxyName = unusedParm;
                var pServiceCode = unusedParm;
                var pProtocol = unusedParm;
                var pPort1 = unusedParm;
                var pTimeOutSecs = unusedParm;
                var pPort2 = unusedParm;
                var pAuth = unusedParm;
                var pWebSecity = unusedParm;
                var pMqAllow = unusedParm;
                var pMqAllowList = unusedParm;
                var pAllowRmSetup = unusedParm;
                var pAllowRmSetupSettings = unusedParm;
                var pRmSetupProtectUsers = unusedParm;
                var pTwoFactorAuth = unusedParm;
                var pPwdChangeAllow = unusedParm;
                var pPwdResetAllow = unusedParm;
                var pUserAllow = unusedParm;
                var pUserAllowAnyone = unusedParm;
                var pUserDelete = unusedParm;
                var pBrandImage = unusedParm;
                var pBrandImageHeight = unusedParm;
                var pBrandImageBcolor = unusedParm;
                var pBrandImageFcolor = unusedParm;
                var pEmailsvr = unusedParm;
                var pEmailport = unusedParm;
                var pEmailuser = unusedParm;
                var pEmailpass = unusedParm;
                var pEmailssl = unusedParm;
                var pEmailfrom = unusedParm;
                var pEmailasync = unusedParm;
                var pMode = unusedParm;
                var pActiveDirectoryDomainDefault = unusedParm;
                var pActiveDirectoryAliasDefaults = unusedParm;
                var pWebAccessControlAllowOrigin = unusedParm;
                
                // Arguments are parsed exactly as in RemoteConnectionSet: scanning starts at
                // args[1], blank ones are skipped, the separator is ':' or '=' at index 2 or
                // later, and a repeated name keeps its last value.
                for (var argCount = 1; argCount < args.Length; argCount++)
                {
                    var argValue = args[argCount].Trim();
                    if (argValue.Length == 0) continue;

                    var colonPos = argValue.IndexOf(":", StringComparison.Ordinal);
                    if (colonPos <= 1)
                    {
                        colonPos = argValue.IndexOf("=", StringComparison.Ordinal);
                        if (colonPos <= 1)
                        {
                            CmdLineLog(LogLevel.Error, methodName,
                                "Invalid  syntax near " + argValue + "\r\nThe correct syntax is parm:value");
                            Environment.ExitCode = -1;
                            return false;
                        }
                    }

                    var parmName = galrarix.Library.Strings.CodeGroomQuotesOut(galrarix.Library
                        .Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(argValue, 0, colonPos))
                        .Replace(" ", ""));
                    var parmValue = galrarix.Library.Strings.CodeGroomQuotesOut(galrarix.Library
                        .Strings.MidZ(argValue, colonPos + 1, argValue.Length).Trim());

                    // Several settings accept two names: ExternalBaseAddressUrl or ServerName both
                    // fill the base address, and PortNumber or Port fill the first port, while
                    // WebChannelPortNo fills port2. Names that match nothing are ignored without
                    // an error.
                    if (parmName.Equals("Mode", StringComparison.OrdinalIgnoreCase))
                        pMode = parmValue;
                    else if (parmName.Equals("Code", StringComparison.OrdinalIgnoreCase))
                        pCode = parmValue;
                    else if (parmName.Equals("Enabled", StringComparison.OrdinalIgnoreCase))
                        pEnabled = parmValue;
                    else if (parmName.Equals("Description", StringComparison.OrdinalIgnoreCase))
                        pDescription = parmValue;
                    else if (parmName.Equals("Password", StringComparison.OrdinalIgnoreCase))
                        pPassword = parmValue;
                    else if (parmName.Equals("ApplicationServiceUrl", StringComparison.OrdinalIgnoreCase))
                        pServiceAppURL = parmValue;
                    else if (parmName.Equals("ExternalBaseAddressUrl", StringComparison.OrdinalIgnoreCase) ||
                             parmName.Equals("ServerName", StringComparison.OrdinalIgnoreCase))
                        pServerName = parmValue;
                    else if (parmName.Equals("ExternalProxyAddressUrl", StringComparison.OrdinalIgnoreCase) ||
                             parmName.Equals("Proxy", StringComparison.OrdinalIgnoreCase))
                        pProxyName = parmValue;
                    else if (parmName.Equals("ServiceCode", StringComparison.OrdinalIgnoreCase) ||
                             parmName.Equals("Service", StringComparison.OrdinalIgnoreCase))
                        pServiceCode = parmValue;
                    else if (parmName.Equals("Protocol", StringComparison.OrdinalIgnoreCase))
                        pProtocol = parmValue;
                    else if (parmName.Equals("PortNumber", StringComparison.OrdinalIgnoreCase) ||
                             parmName.Equals("Port", StringComparison.OrdinalIgnoreCase))
                        pPort1 = parmValue;
                    else if (parmName.Equals("ConnectionTimeout", StringComparison.OrdinalIgnoreCase) ||
                             parmName.Equals("Timeout", StringComparison.OrdinalIgnoreCase))
                        pTimeOutSecs = parmValue;
                    else if (parmName.Equals("WebChannelPortNo", StringComparison.OrdinalIgnoreCase))
                        pPort2 = parmValue;
                    else if (parmName.Equals("Authentication", StringComparison.OrdinalIgnoreCase))
                        pAuth = parmValue;
                    else if (parmName.Equals("SecurityLevel", StringComparison.OrdinalIgnoreCase))
                        pWebSecity = parmValue;
                    else if (parmName.Equals("ActiveDirectoryDomainDefault", StringComparison.OrdinalIgnoreCase))
                        pActiveDirectoryDomainDefault = parmValue;
                    else if (parmName.Equals("ActiveDirectoryAliasDefaults", StringComparison.OrdinalIgnoreCase))
                        pActiveDirectoryAliasDefaults = parmValue;
                    else if (parmName.Equals("WebAccessControlAllowOrigin", StringComparison.OrdinalIgnoreCase))
                        pWebAccessControlAllowOrigin = parmValue;
                    else if (parmName.Equals("AllowSellarenlisedDatabase", StringComparison.OrdinalIgnoreCase))
                        pMqAllow = parmValue;
                    else if (parmName.Equals("AllowSellarenlisedDatabaseList", StringComparison.OrdinalIgnoreCase))
                        pMqAllowList = parmValue;
                    else if (parmName.Equals("AllowRemoteSiteSetup", StringComparison.OrdinalIgnoreCase))
                        pAllowRmSetup = parmValue;
                    else if (parmName.Equals("AllowRemoteSiteSetupSettings", StringComparison.OrdinalIgnoreCase))
                        pAllowRmSetupSettings = parmValue;
                    else if (parmName.Equals("SiteSetupProtectUsers", StringComparison.OrdinalIgnoreCase))
                        pRmSetupProtectUsers = parmValue;
                    else if (parmName.Equals("AllowTwoFactorAuthentication", StringComparison.OrdinalIgnoreCase))
                        pTwoFactorAuth = parmValue;
                    else if (parmName.Equals("AllowUserPasswordChange", StringComparison.OrdinalIgnoreCase))
                        pPwdChangeAllow = parmValue;
                    else if (parmName.Equals("AllowUserPasswordReset", StringComparison.OrdinalIgnoreCase))
                        pPwdResetAllow = parmValue;
                    else if (parmName.Equals("AllowUserCreation", StringComparison.OrdinalIgnoreCase))
                        pUserAllow = parmValue;
                    else if (parmName.Equals("AllowUserMaintenanceByOwner", StringComparison.OrdinalIgnoreCase))
                        pUserAllowAnyone = parmValue;
                    else if (parmName.Equals("AllowUserDeletion", StringComparison.OrdinalIgnoreCase))
                        pUserDelete = parmValue;
                    else if (parmName.Equals("LogoImage", StringComparison.OrdinalIgnoreCase))
                        pBrandImage = parmValue;
                    else if (parmName.Equals("LogoImageHeight", StringComparison.OrdinalIgnoreCase))
                        pBrandImageHeight = parmValue;
                    else if (parmName.Equals("TitleBackgroundColor", StringComparison.OrdinalIgnoreCase))
                        pBrandImageBcolor = parmValue;
                    else if (parmName.Equals("TitleFontColor", StringComparison.OrdinalIgnoreCase))
                        pBrandImageFcolor = parmValue;
                    else if (parmName.Equals("EmailOutgoingServer", StringComparison.OrdinalIgnoreCase))
                        pEmailsvr = parmValue;
                    else if (parmName.Equals("EmailPortNumber", StringComparison.OrdinalIgnoreCase))
                        pEmailport = parmValue;
                    else if (parmName.Equals("EmailUserName", StringComparison.OrdinalIgnoreCase))
                        pEmailuser = parmValue;
                    else if (parmName.Equals("EmailPassword", StringComparison.OrdinalIgnoreCase))
                        pEmailpass = parmValue;
                    else if (parmName.Equals("EmailUsesSsl", StringComparison.OrdinalIgnoreCase))
                        pEmailssl = parmValue;
                    else if (parmName.Equals("EmailFromAddress", StringComparison.OrdinalIgnoreCase))
                        pEmailfrom = parmValue;
                }

                // A non-empty Code is required before any startup, as in RemoteConnectionSet.
                if (pCode == unusedParm || pCode.Length == 0)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Missing code parameter!  \"Code:<codeGoesHere>\"");
                    Environment.ExitCode = -1;
                    return false;
                }

                var core = new Core();
                core.server.silentRunning = true;

                var errMsg = "";
                if (core.client.Startup(out errMsg) == false)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Failed to get client details\r\n" + errMsg);
                    Environment.ExitCode = -1;
                    return false;
                }

                Client.Settings.Service.Item sConnect = null;
                // Same single-active pass as in RemoteConnectionSet. Without Enabled, and outside
                // Delete mode, every service entry is switched off here, and only the chosen one
                // is switched back on below.
                foreach (var i in core.client.settings.services.items)
                {
                    if (pEnabled.Equals(unusedParm) != false &&
                        !pMode.Equals("Delete", StringComparison.OrdinalIgnoreCase))
                        i.enabled = false;

                    if (i.code.Equals(pCode, StringComparison.OrdinalIgnoreCase))
                        sConnect = i;
                }
                
                // No entry matched. Delete succeeds with exit 0 and Update fails; otherwise a new
                // entry is added. Unlike a remote server, it needs ServiceCode supplied but no
                // server name.
                if (sConnect == null)
                {
                    if (pMode.Equals("Delete", StringComparison.OrdinalIgnoreCase))
                    {
                        CmdLineLog(LogLevel.Info, methodName,
                            "Mode:" + pMode + " Cannot find Code: " + pCode);
                        Environment.ExitCode = 0;
                        return true;
                    }
                    else if (pMode.Equals("Update", StringComparison.OrdinalIgnoreCase))
                    {
                        CmdLineLog(LogLevel.Error, methodName,
                            "Mode:" + pMode + " Cannot find Code: " + pCode);
                        Environment.ExitCode = -1;
                        return false;
                    }

                    if (pServiceCode.Equals(unusedParm))
                    {
                        CmdLineLog(LogLevel.Error, methodName,
                            "Cannot add Service Connection when ServiceCode param is blank! " + pCode);
                        Environment.ExitCode = -1;
                        return false;
                    }

                    // New entries start enabled with a fixed service code, which the required
                    // ServiceCode replaces further down. https sets both port and port2 to 443;
                    // other protocols set only port to 4001 and leave port2 as the new Item holds
                    // it.
                    sConnect = new Client.Settings.Service.Item();
                    sConnect.code = pCode;
                    sConnect.enabled = true;
                    sConnect.channel.serviceCode = "mdService1";
                    if (pProtocol.Equals("https", StringComparison.OrdinalIgnoreCase))
                    {
                        sConnect.channel.port = "443";
                        sConnect.channel.port2 = "443";
                    }
                    else
                        sConnect.channel.port = "4001";

                    core.client.settings.services.Add(sConnect);
                }

                // Enabled is read with IsYes when given; otherwise the entry is switched on.
                if (pEnabled.Equals(unusedParm) == false)
                    sConnect.enabled = galrarix.Library.Data.IsYes(pEnabled);
                else
                    sConnect.enabled = true;

                if (pDescription.Equals(unusedParm) == false)
                    sConnect.description = pDescription;
                // ServerName (or ExternalBaseAddressUrl) sets the base address URL, Proxy sets the
                // proxy URL and ApplicationServiceUrl sets the service URL, each copied as given
                // without checks.
                if (pServerName.Equals(unusedParm) == false)
                    sConnect.addressBaseURL = pServerName;
                if (pProxyName.Equals(unusedParm) == false)
                    sConnect.addressProxyURL = pProxyName;
                if (pServiceAppURL.Equals(unusedParm) == false)
                    sConnect.applicationServiceURL = pServiceAppURL;
                if (pServiceCode.Equals(unusedParm) == false)
                    sConnect.channel.serviceCode = pServiceCode;
                // Protocol is mapped as in RemoteConnectionSet; an invalid value ends the command
                // before anything is saved.
                if (pProtocol.Equals(unusedParm) == false)
                    if (pProtocol.Equals("http", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.protocol = Types.Channel.Protocol.Http;
                    else if (pProtocol.Equals("https", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.protocol = Types.Channel.Protocol.Https;
                    else if (pProtocol.StartsWith("tcp", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.protocol = Types.Channel.Protocol.Tcp;
                    else
                    {
                        CmdLineLog(LogLevel.Error, methodName,
                            "Invalid Protcol [http,https or tcp]  " + pProtocol);
                        Environment.ExitCode = -1;
                        return false;
                    }

                if (pPort1.Equals(unusedParm) == false)
                    sConnect.channel.port = pPort1;
                if (pTimeOutSecs.Equals(unusedParm) == false)
                    sConnect.channel.timeOutSeconds = galrarix.Library.Data.ValInt(pTimeOutSecs);
                if (pPassword.Equals(unusedParm) == false)
                    sConnect.channel.password = pPassword;
                if (pPort2.Equals(unusedParm) == false)
                    sConnect.channel.port2 = pPort2;
                if (pActiveDirectoryDomainDefault.Equals(unusedParm) == false)
                    sConnect.activeDirectoryDomainDefault = pActiveDirectoryDomainDefault;
                if (pActiveDirectoryAliasDefaults.Equals(unusedParm) == false)
                    sConnect.activeDirectoryAliasDefaults = pActiveDirectoryAliasDefaults;
                if (pWebAccessControlAllowOrigin.Equals(unusedParm) == false)
                    sConnect.webAccessControlAllowOrigin = pWebAccessControlAllowOrigin;
                // An empty value or Default gives Default, and Basic, Kerberos, NTLM or Windows
                // pick their own mode, all compared case-insensitively. Any other text is an error
                // and ends the command before saving.
                if (pAuth.Equals(unusedParm) == false)
                {
                    sConnect.channel.authentication = Types.Channel.Item.Authentication.Default;
                    if (pAuth.Length == 0 || pAuth.Equals("Default", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.authentication = Types.Channel.Item.Authentication.Default;
                    else if (pAuth.Equals("Basic", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.authentication = Types.Channel.Item.Authentication.Basic;
                    else if (pAuth.Equals("Kerberos", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.authentication = Types.Channel.Item.Authentication.Kerberos;
                    else if (pAuth.Equals("NTLM", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.authentication = Types.Channel.Item.Authentication.NTLM;
                    else if (pAuth.Equals("Windows", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.authentication = Types.Channel.Item.Authentication.Windows;
                    else
                    {
                        CmdLineLog(LogLevel.Error, methodName,
                            "Invalid Authentication [Default, Basic, Kerberos, NTLM and Windows]  " + pAuth);
                        Environment.ExitCode = -1;
                        return false;
                    }
                }

                // The security level text becomes a number: empty, Normal or Low give 0, anything
                // starting with Med gives 1, anything starting with High gives 2, and anything
                // starting with Very or containing "strict" gives 3. The checks run in that order,
                // so "Medium" gives 1 and "Strict" gives 3, while "HighStrict" stops at 2.
                if (pWebSecity.Equals(unusedParm) == false)
                {
                    sConnect.channel.webSecurityLevel = 0;
                    if (pWebSecity.Length == 0 || pWebSecity.Equals("Normal", StringComparison.OrdinalIgnoreCase) ||
                        pWebSecity.Equals("Low", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.webSecurityLevel = 0;
                    else if (pWebSecity.StartsWith("Med", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.webSecurityLevel = 1;
                    else if (pWebSecity.StartsWith("High", StringComparison.OrdinalIgnoreCase))
                        sConnect.channel.webSecurityLevel = 2;
                    else if (pWebSecity.StartsWith("Very", StringComparison.OrdinalIgnoreCase) ||
                             pWebSecity.ToLower().Contains("strict"))
                        sConnect.channel.webSecurityLevel = 3;
                    else
                    {
                        CmdLineLog(LogLevel.Error, methodName,
                            "Invalid Security Level [Normal, Medium, Hight and VeryStrict]  " + pWebSecity);
                        Environment.ExitCode = -1;
                        return false;
                    }
                }


                // The sellarenlised-database options are product-wide and go to metadata, not to
                // this service entry.
                if (pMqAllow.Equals(unusedParm) == false)
                    core.client.settings.metadata.product.mqDatabaseAllow = galrarix.Library.Data.IsYes(pMqAllow);

                if (pMqAllowList.Equals(unusedParm) == false)
                    core.client.settings.metadata.product.mqDatabaseRestrictList = pMqAllowList;


                // The remote-site-setup flags are yes/no values read with IsYes; the protect-users
                // value is kept as trimmed text.
                if (pAllowRmSetup.Equals(unusedParm) == false)
                    sConnect.allowRemoteSiteSetup = galrarix.Library.Data.IsYes(pAllowRmSetup);

                if (pAllowRmSetupSettings.Equals(unusedParm) == false)
                    sConnect.allowRemoteSiteSetupSettings = galrarix.Library.Data.IsYes(pAllowRmSetupSettings);

                if (pRmSetupProtectUsers.Equals(unusedParm) == false)
                    sConnect.allowRemoteSiteSetupProtectUsers = pRmSetupProtectUsers.Trim();

                if (pTwoFactorAuth.Equals(unusedParm) == false)
                    sConnect.allowTwoFactorAuth = galrarix.Library.Data.IsYes(pTwoFactorAuth);

                // These user-management flags are stored on the entry's channel rather than on the
                // entry itself, each read with IsYes.
                if (pPwdChangeAllow.Equals(unusedParm) == false)
                    sConnect.channel.allowUserPasswordChange = galrarix.Library.Data.IsYes(pPwdChangeAllow);

                if (pPwdResetAllow.Equals(unusedParm) == false)
                    sConnect.channel.allowUserPasswordReset = galrarix.Library.Data.IsYes(pPwdResetAllow);

                if (pUserAllow.Equals(unusedParm) == false)
                    sConnect.channel.allowUserCreation = galrarix.Library.Data.IsYes(pUserAllow);

                if (pUserAllowAnyone.Equals(unusedParm) == false)
                    sConnect.channel.allowUserCreationAnyone = galrarix.Library.Data.IsYes(pUserAllowAnyone);

                if (pUserDelete.Equals(unusedParm) == false)
                    sConnect.channel.allowUserDelete = galrarix.Library.Data.IsYes(pUserDelete);

                // The logo path is stored before it is checked. An empty value clears it without a
                // check, while a non-empty path that is not an existing file fails the command
                // before anything is saved.
                if (pBrandImage.Equals(unusedParm) == false)
                {
                    sConnect.brandLogoPath = pBrandImage;
                    if (pBrandImage.Length > 0)
                        if (System.IO.File.Exists(pBrandImage) == false)
                        {
                            CmdLineLog(LogLevel.Error, methodName,
                                "Invalid Logo Image file path " + pBrandImage);
                            Environment.ExitCode = -1;
                            return false;
                        }
                }

                // The height goes through ValInt and both title colours go through HtmlColor
                // before they are stored.
                if (pBrandImageHeight.Equals(unusedParm) == false)
                    sConnect.brandLogoHeight = galrarix.Library.Data.ValInt(pBrandImageHeight);

                if (pBrandImageBcolor.Equals(unusedParm) == false)
                    sConnect.brandTitleBcolor = galrarix.Library.Data.HtmlColor(pBrandImageBcolor);
                if (pBrandImageFcolor.Equals(unusedParm) == false)
                    sConnect.brandTitleFcolor = galrarix.Library.Data.HtmlColor(pBrandImageFcolor);


                // Each email setting is copied both to this service entry and to the product email
                // in metadata, so running this for any service also replaces the product-wide
                // value.
                if (pEmailsvr.Equals(unusedParm) == false)
                {
                    sConnect.email.host = pEmailsvr;
                    core.client.settings.metadata.product.email.host = pEmailsvr;
                }

                if (pEmailport.Equals(unusedParm) == false)
                {
                    sConnect.email.port = pEmailport;
                    core.client.settings.metadata.product.email.port = pEmailport;
                }

                if (pEmailuser.Equals(unusedParm) == false)
                {
                    sConnect.email.userName = pEmailuser;
                    core.client.settings.metadata.product.email.userName = pEmailuser;
                }

                if (pEmailpass.Equals(unusedParm) == false)
                {
                    sConnect.email.password = pEmailpass;
                    core.client.settings.metadata.product.email.password = pEmailpass;
                }

                if (pEmailssl.Equals(unusedParm) == false)
                {
                    sConnect.email.useSSL = galrarix.Library.Data.IsYes(pEmailssl);
                    core.client.settings.metadata.product.email.useSSL = galrarix.Library.Data.IsYes(pEmailssl);
                }

                if (pEmailfrom.Equals(unusedParm) == false)
                {
                    sConnect.email.fromAddress = pEmailfrom;
                    core.client.settings.metadata.product.email.fromAddress = pEmailfrom;
                }

                if (pEmailasync.Equals(unusedParm) == false)
                {
                    sConnect.email.sendAsync = galrarix.Library.Data.IsYes(pEmailasync);
                    core.client.settings.metadata.product.email.sendAsync = galrarix.Library.Data.IsYes(pEmailasync);
                }

                // In Delete mode, all supplied options are applied to the found entry and then it
                // is removed from the list.
                if (pMode.Equals("Delete", StringComparison.OrdinalIgnoreCase))
                {
                    core.client.settings.services.items.Remove(sConnect);
                    pEnabled = unusedParm;
                }

                CmdLineLog(LogLevel.Info, methodName, "Mode:" + pMode + " Code: " + sConnect.code +
                                                      " Base Address:" + sConnect.addressBaseURL +
                                                      " Service Code: " + sConnect.channel.serviceCode);
                // Metadata is written because the sellarenlised-database and email settings live
                // there.
                core.client.settings.metadata.SerializeWrite();
                // The service list is written after the metadata; both writes happen only after
                // every check above has passed.
                core.client.settings.services.SerializeWrite();

                Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged by its message only and becomes exit code -1 and false.
                CmdLineLog(LogLevel.Error, methodName, ex.Message);
                Environment.ExitCode = -1;
                return false;
            }
        }

        /// <summary>
        /// Writes named values into the stored settings of one product through the gateway's
        /// site-setup service. AdminUser (or AdminUserName), AdminPassword, Product and ServiceCode
        /// are reserved names, and every other name:value pair becomes a requested setting. Exit
        /// codes show the stage that failed: -1 for bad syntax or an exception, -2 when the service
        /// fails to start, and -3 for logon, read, commit or unmatched names.
        /// </summary>
        public bool SiteSetupProductSettingsSet(string[] args)
        {
            var methodName = "SiteSetupProductSettingsSet";
            // Collects the unreserved pairs as string-typed property items; their names are later
            // matched against the product's property list.
            var parms = new List<galrarix.Schema.Property.Item>();

            try
            {
                // Unlike the sentinel scheme of the other handlers, these start as empty strings,
                // so an omitted value and an empty one are treated alike.
                var pAdmin = "";
                var pAdminPwd = "";
                var pErrMsg = "";
                var pProductCode = "";
                var pServiceCode = "";
                // Parsing matches the other handlers: scanning starts at args[1], blank arguments
                // are skipped, and the separator is ':' or '=' at index 2 or later.
                for (var argCount = 1; argCount < args.Length; argCount++)
                {
                    var argValue = args[argCount].Trim();
                    if (argValue.Length == 0) continue;

                    var colonPos = argValue.IndexOf(":", StringComparison.Ordinal);
                    if (colonPos <= 1)
                    {
                        colonPos = argValue.IndexOf("=", StringComparison.Ordinal);
                        if (colonPos <= 1)
                        {
                            CmdLineLog(LogLevel.Error, methodName,
                                "Invalid  syntax near " + argValue + "\r\nThe correct syntax is parm:value");
                            Environment.ExitCode = -1;
                            return false;
                        }
                    }

                    var parmName = galrarix.Library.Strings.CodeGroomQuotesOut(galrarix.Library
                        .Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.MidZ(argValue, 0, colonPos))
                        .Replace(" ", ""));
                    var parmValue = galrarix.Library.Strings.CodeGroomQuotesOut(galrarix.Library
                        .Strings.MidZ(argValue, colonPos + 1, argValue.Length).Trim());

                    // Names that are empty after grooming are dropped. Reserved values are
                    // trimmed, and each other pair is appended even when repeated, so a later
                    // duplicate is applied after the earlier one and its value is the one that
                    // stays.
                    if (parmName.Length > 0)
                        if (parmName.Equals("AdminUser", StringComparison.OrdinalIgnoreCase) ||
                            parmName.Equals("AdminUserName", StringComparison.OrdinalIgnoreCase))
                            pAdmin = parmValue.Trim();
                        else if (parmName.Equals("AdminPassword", StringComparison.OrdinalIgnoreCase))
                            pAdminPwd = parmValue.Trim();
                        else if (parmName.Equals("Product", StringComparison.OrdinalIgnoreCase))
                            pProductCode = parmValue.Trim();
                        else if (parmName.Equals("ServiceCode", StringComparison.OrdinalIgnoreCase))
                            pServiceCode = parmValue.Trim();
                        else
                        {
                            var item = new galrarix.Schema.Property.Item(parmName, "",
                                parmValue, "", false, false,
                                galrarix.Schema.Property.DataType.String);
                            parms.Add(item);
                        }
                }

                // At least one setting and a Product code are both required; ServiceCode may stay
                // empty and is passed on as given.
                if (parms.Count == 0)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Invalid syntax requires parms  Product:Code Parm1:value Parm2:value");
                    Environment.ExitCode = -1;
                    return false;
                }

                if (pProductCode.Length == 0)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Product param is missing  Product:Code e.g. Product:System");
                    Environment.ExitCode = -1;
                    return false;
                }

                // Sets the application identity to DataProvider and creates a fresh gateway in
                // silent mode. Its server must start before logon or any settings call, and a
                // start failure gives exit code -2.
                App.ID = App.AppID.DataProvider;
                _gateway = new Gateway.Main();
                _gateway.silentRunning = true;


                if (_gateway.server.Startup(out pErrMsg) == false)
                {
                    CmdLineLog(LogLevel.Error, methodName, "Service Startup Failed " + pErrMsg);
                    Environment.ExitCode = -2;
                    return false;
                }

                // With AdminUser given, logs on with that name and password; without it, the other
                // Logon overload is used, and its failure is reported as an AD account logon
                // failure. Either failure gives exit code -3.
                if (pAdmin.Trim().Length > 0)
                {
                    if (Logon(true, pAdmin.Trim(), pAdminPwd) == false)
                    {
                        CmdLineLog(LogLevel.Error, methodName, "Admin Logon Failed: " + pAdmin + pErrMsg);
                        Environment.ExitCode = -3;
                        return false;
                    }
                }
                else
                {
                    if (Logon(true, true) == false)
                    {
                        CmdLineLog(LogLevel.Error, methodName, "AD account Admin Logon Failed " + pErrMsg);
                        Environment.ExitCode = -3;
                        return false;
                    }
                }

                Server.ProductSettings.Item product;
                // Reads the product's current settings for this session and service code. The
                // requested values are applied to this object, and the whole object is then sent
                // back by ProductSettingsSet.
                if (_gateway.server.siteSetup.ProductSettingsGet(_userSessionID, pServiceCode,
                        out product, pProductCode, "global+cli", "") == false)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Failed to get Product Settings " + pProductCode);
                    Environment.ExitCode = -3;
                    return false;
                }

                var notExisting = "";
                // Each requested name is compared, ignoring case, with the groomed code, the
                // property-grid description and the description text of every property of the
                // product.
                foreach (var i in parms)
                {
                    var valueFound = false;
                    foreach (var j in product.property.items)
                        if (galrarix.Library.Strings.CodeGroomForInvalidChars(j.code).Equals(i.code,
                                StringComparison.OrdinalIgnoreCase)
                            || galrarix.Library.Strings.CodeGroomForInvalidChars(j.descriptionPropertyGrid).Equals(i.code,
                                StringComparison.OrdinalIgnoreCase)
                            || galrarix.Library.Strings.CodeGroomForInvalidChars(j.description.xntext).Equals(i.code,
                                StringComparison.OrdinalIgnoreCase))
                        {
                            valueFound = true;
                            // The text is converted by the matched property's data type. Example:
                            // "25" for an Integer property goes through ValInt, "yes" for a
                            // Boolean through IsYes, and any type not listed through FormatObject.
                            if (j.dataType == galrarix.Schema.Property.DataType.Boolean)
                                j.value = galrarix.Library.Data.IsYes(i.value);
                            else if (j.dataType == galrarix.Schema.Property.DataType.DateTime)
                                j.value = galrarix.Library.Data.ValDateTime(i.value);
                            else if (j.dataType == galrarix.Schema.Property.DataType.Date)
                                j.value = galrarix.Library.Data.ValDate(i.value);
                            else if (j.dataType == galrarix.Schema.Property.DataType.Integer)
                                j.value = galrarix.Library.Data.ValInt(i.value);
                            else if (j.dataType == galrarix.Schema.Property.DataType.Decimal)
                                j.value = galrarix.Library.Data.ValDecimal(i.value);
                            else
                                j.value = galrarix.Library.Strings.FormatObject(i.value);
                            // Stops at the first matching property, so when two properties share a
                            // groomed code or description, only the earlier one in
                            // product.property.items is set.
                            break;
                        }

                    // Requested names that match no property are gathered into a comma-separated
                    // list, for example "Foo, Bar".
                    if (!valueFound)
                    {
                        if (notExisting.Length > 0)
                            notExisting += ", ";
                        notExisting += i.code;
                    }
                }

                // The commit happens before unmatched names are reported, so matched values are
                // saved even when the command then fails with exit code -3 for the names it could
                // not find.
                if (_gateway.server.siteSetup.ProductSettingsSet(_userSessionID, pServiceCode, product,
                        pProductCode, "", "") == false)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Failed to commit Product Settings");
                    Environment.ExitCode = -3;
                    return false;
                }

                if (notExisting.Length > 0)
                {
                    CmdLineLog(LogLevel.Error, methodName,
                        "Did not find the following parameters " + notExisting);
                    Environment.ExitCode = -3;
                    return false;
                }

                CmdLineLog(LogLevel.Info, methodName,
                    "Product:" + pProductCode + " Service Code: " + pServiceCode + " Updated");

                Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from startup, logon or the settings calls, is
                // logged by its message and gives exit code -1.
                CmdLineLog(LogLevel.Error, methodName, ex.Message);
                Environment.ExitCode = -1;
                return false;
            }
        }
    }
}
