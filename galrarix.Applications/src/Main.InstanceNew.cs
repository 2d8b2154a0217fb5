/*
 * Creates and configures a new server instance from command-line options and a key=value parameter
 * file. The command line gives credentials, an optional instance ID, the parameter file path and
 * an optional status file. The method starts up, logs on and checks the instance code against the
 * saved instance list. It then installs the Windows service, saves the instance entry and rewrites
 * the client service and connection settings files. Next it restarts against the new instance,
 * logs on again, and pushes site settings, product settings, licences, user groups and users
 * through the gateway. Each failure goes through InstanceNewError with its own negative code, and
 * the status file is written only after the last step.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Forms;
using files = galrarix.Library.Files;
using stringsClass = galrarix.Library.Strings;
using galrarix.Types;
using galrarix.Library;
using galrarix.Debug;

namespace galrarix.Applications
{
    public partial class Main
    {
        /// <summary>
        /// Entry point for creating an instance. It returns true only when every step has finished.
        /// Each check that fails returns whatever InstanceNewError gives back for its code and
        /// message. An unexpected exception is caught at the bottom, reported with code -99, and
        /// makes the method return false.
        /// </summary>
        public Boolean InstanceNew(string[] args)
        {
            // These four values come only from the command-line loop below and stay empty when
            // their option is absent. An empty userName switches logon to the Windows account
            // path, and an empty instanceID creates an item without assigning IdNo.
            var userName = "";
            var pwd = "";
            var parmFile = "";
            var instanceID = "";

            // The application identity is set to Service before the first StartUp. It is set again
            // before the second StartUp, after the switch to the new instance.
            App.ID = App.AppID.Service;
            // Clears the shared status-file path so a value left from an earlier call is neither
            // deleted nor written by this run. It is refilled only when a statusfile: option is
            // given.
            _instanceStatusFile = "";

            try
            {
                // A failed administrator check is reported with code -77, but the result is not
                // returned, so processing carries on to argument parsing.
                try {
                    AssetAdmin();
                } catch {
                    InstanceNewError(instanceID, -77, "Permissions Failed as need to run as admin");
                }

                // Index 0 is skipped; only arguments from position 1 on are read as name:value
                // options. Matching ignores case, and any argument that matches none of the
                // prefixes is ignored without an error.
                for (var i = 1; i < args.Length; i++)
                {
                    // Quotes are groomed out after trimming, so a quoted option such as
                    // "file:C:\My Dir\new.txt" is matched by its prefix the same way as an
                    // unquoted one.
                    var arg = stringsClass.CodeGroomQuotesOut(args[i].Trim());

                    // The value is taken from one character past the first colon and trimmed, so
                    // colons later in the value are kept. For example "pwd:a:b" yields a password
                    // starting at "a:b", and "user: bob " yields "bob".
                    if (arg.ToLower().StartsWith("user:") || arg.ToLower().StartsWith("username:"))
                        userName = stringsClass.MidZ(arg, arg.IndexOf(":") + 1, arg.Length).Trim();
                    else if (arg.ToLower().StartsWith("password:") || arg.ToLower().StartsWith("pwd:"))
                        pwd = stringsClass.MidZ(arg, arg.IndexOf(":") + 1, arg.Length).Trim();
                    else if (arg.ToLower().StartsWith("instanceid:"))
                        instanceID = stringsClass.MidZ(arg, arg.IndexOf(":") + 1, arg.Length).Trim();
                    else if (arg.ToLower().StartsWith("file:"))
                        parmFile = stringsClass.MidZ(arg, arg.IndexOf(":") + 1, arg.Length).Trim();
                    else if (arg.ToLower().StartsWith("statusfile:"))
                    {
                        // The status file named on the command line is deleted as soon as it is
                        // parsed. It is rewritten only after every step has finished, so a file
                        // left over from an earlier run cannot be mistaken for this run's
                        // completion. A failed delete is ignored.
                        _instanceStatusFile = stringsClass.MidZ(arg, arg.IndexOf(":") + 1, arg.Length).Trim();
                        try {
                            // Delete errors, such as a locked file or a bad path, are swallowed
                            // here on purpose.
                            System.IO.File.Delete(_instanceStatusFile);
                        } catch { }
                    }

                }
                // The parameter file must be named and must exist before anything starts. Nothing
                // has been changed at this point, so failing here has no side effects.
                if (parmFile.Length == 0 || !System.IO.File.Exists(parmFile))
                    return InstanceNewError(instanceID, -805, "Missing parameter file or file does not exist file:" + parmFile);

                // The first start-up runs under the current instance, which is needed so the logon
                // and the instance list below can be reached. Failure returns code -2, as opposed
                // to -22 for the second start-up later.
                if (!StartUp(false, true, true))
                    return InstanceNewError(instanceID, -2, "Startup Failed");


                // Logon order: the given user and password first, otherwise the Windows account.
                // In either case the method falls back to "admin" with an empty password before
                // failing with code -3.
                if (userName.Length > 0)
                {
                    // Tried only when a user: or username: option was given. The password may be
                    // empty if no pwd: option was supplied.
                    if (!Logon(true, userName, pwd))
                    {
                        // Fallback attempt made after the named logon fails.
                        if (!Logon(true, "admin", ""))
                            return InstanceNewError(instanceID, -3, "Logon failed (use a windows account or set the user:xxx password:xxx - The account needs to be trusted in Site Setup and have admin permissions");
                    }
                }
                else
                {
                    // With no user name on the command line, logon is tried with the Windows
                    // account.
                    if (!Logon(true, true))
                    {
                        // Same "admin" fallback as the named-user branch, so both paths fail with
                        // the same code.
                        if (!Logon(true, "admin", ""))
                            return InstanceNewError(instanceID, -3, "Logon failed (use a windows account or set the user:xxx password:xxx - The account needs to be trusted in Site Setup and have admin permissions");
                    }
                }

                //work out ProgramData folder and if need to create an ID seperate folder
                var fileInstList = new galrarix.Server.Instance.List();
                // The item stays local until it is added to fileInstList.items after the service
                // is installed. All Instance.* settings are applied to it before that happens.
                galrarix.Server.Instance.Item newInstItem = null;
                // The saved instance list is loaded so both the ID check and the code check below
                // compare against every existing entry.
                fileInstList.Load();
                // When no instanceID option is given, the new item keeps whatever IdNo its
                // constructor assigns. No duplicate-ID check is made in that case.
                if (instanceID.Length == 0)
                    newInstItem = new galrarix.Server.Instance.Item();
                else
                {
                    // A duplicate ID is compared without regard to case, so "Inst1" clashes with
                    // "INST1". It fails with code -800 before any service or file has been
                    // touched.
                    foreach (var item in fileInstList.items)
                    {
                        if (instanceID.Equals(item.IdNo, StringComparison.InvariantCultureIgnoreCase))
                            return InstanceNewError(instanceID, -800, "Failed as instance ID " + instanceID + " already exists.  Delete it first");
                    }
                    // The ID from the command line is stored exactly as typed, after the trim done
                    // during parsing.
                    newInstItem = new galrarix.Server.Instance.Item();
                    newInstItem.IdNo = instanceID;
                }

                // Start marker for the log, event 981; completion is logged as 982 near the end. A
                // run that logs 981 without 982 stopped somewhere in between.
                Log.Information("InstanceNew", "Create new Jalranex instance : " + instanceID, 981);
                // Makes the same call, with the same arguments, that the end of this method makes
                // when Jalranex.Windows.Start is not yes. It is made for the new instance ID
                // before any of its settings are written.
                this.InstanceWindowsServiceStartStopIdNo(instanceID, false, false, true);

                // Each line is left-trimmed first, so indented lines and indented # comments are
                // handled like unindented ones. Blank lines and comment lines are skipped.
                var parmFileStrings = System.IO.File.ReadAllLines(parmFile);
                // Parameters are kept in file order, and each item's second constructor argument
                // is the zero-based line index. Duplicate keys are all added; which one a lookup
                // returns depends on FindCodeAndOtherDefault.
                var parms = new galrarix.Schema.GeneralList.List();
                for (var i = 0; i < parmFileStrings.Length; i++)
                {
                    parmFileStrings[i] = parmFileStrings[i].TrimStart();
                    if (!parmFileStrings[i].StartsWith("#") && parmFileStrings[i].Length != 0)
                    {
                        // Lines that have no "=" are dropped without an error after the
                        // placeholder step.
                        var item = parmFileStrings[i];

                        // Placeholders are replaced only when the line contains both "{_" and "}".
                        // Each token is replaced wherever it appears, in keys as well as values,
                        // and every line that holds {_GUID} gets its own new GUID.
                        if (item.Contains("{_") && item.Contains("}"))
                        {
                            item = item.Replace("{_WindowsUserCurrent}", System.Environment.UserDomainName + "\\" + System.Environment.UserName);
                            item = item.Replace("{_WindowsMachineName}", System.Environment.MachineName);
                            item = item.Replace("{_GUID}", System.Guid.NewGuid().ToString());
                            // {_Date} and {_DateTime} use local time through the library's
                            // formatting helpers, so their text follows whatever format those
                            // helpers produce.
                            item = item.Replace("{_Date}", stringsClass.FormatObjectDate(System.DateTime.Now));
                            item = item.Replace("{_DateTime}", stringsClass.FormatObject(System.DateTime.Now));
                        }
                        // The split is at the first "=", so values may themselves contain "=".
                        // Example: " Service.Password = a=b " gives the key "Service.Password" and
                        // the value "a=b", both trimmed.
                        if (item.Contains("="))
                        {
                            var k = stringsClass.MidZ(item, 0, item.IndexOf("=")).Trim();
                            // A length of 100000 is passed so the whole rest of the line is taken
                            // as the value.
                            var v = stringsClass.MidZ(item, item.IndexOf("=") + 1, 100000).Trim();

                            galrarix.Schema.GeneralList.Item i2 = new galrarix.Schema.GeneralList.Item(k, i, null);
                            i2.other = v;
                            parms.Add(i2);
                        }
                    }
                }

                //instance
                var parmFileError = "Error in Parm File: ";
                // The code has its whitespace groomed and invalid characters removed before the
                // length checks. So the 40-character limit and the duplicate test apply to the
                // cleaned code, not to the raw text.
                var s = stringsClass.CodeGroomForInvalidChars(stringsClass.GroomWhiteSpace(parms.FindCodeAndOtherDefault("Instance.Code", ""))).Trim();
                // An empty code, including one made empty by grooming, fails with -901. Nothing
                // has been installed or saved yet.
                if (s.Length == 0)
                    return InstanceNewError(instanceID, -901, parmFileError + "missing Instance.Code");
                // Example: a 41-character code fails here with -901 even though it passed
                // grooming.
                if (s.Length > 40)
                    return InstanceNewError(instanceID, -901, parmFileError + "Instance.Code is too long max is 40 chars " + s);
                // The cleaned code is stored before the uniqueness loop, which then compares this
                // stored value.
                newInstItem.code = s;
                // Every existing entry is compared, without regard to case. The new ID has already
                // been checked as unique, so any match belongs to another instance and fails with
                // -877.
                foreach (var item in fileInstList.items)
                {
                    if (newInstItem.code.Equals(item.code, StringComparison.InvariantCultureIgnoreCase))
                        return InstanceNewError(instanceID, -877, "Failed as Instance.Code " + newInstItem.code + " already exists under a differnt instance ID " + item.IdNo + ".  Delete it first or change the code");
                }

                


                //Instance.Description
                s = parms.FindCodeAndOtherDefault("Instance.Description", "!!!").Trim();
                // "!!!" is the absence marker. A key present with an empty value sets an empty
                // description, while a missing key leaves the item's default.
                if (!s.Equals("!!!"))
                    newInstItem.description = stringsClass.MidZ(s, 0, 100);

                //Instance.API.Enable
                s = parms.FindCodeAndOtherDefault("Instance.API.Enable", "").Trim();
                // For these yes/no keys the default is "", so a key with an empty value counts the
                // same as a missing key. Only non-empty values are passed to Data.IsYes.
                if (s.Length > 0)
                    newInstItem.webChannelEnableApiService = Data.IsYes(s);

                //Instance.Web.Channel.Enable
                s = parms.FindCodeAndOtherDefault("Instance.Web.Channel.Enable", "").Trim();
                // Same pattern as above: an empty value leaves the flag at its default.
                if (s.Length > 0)
                    newInstItem.webChannelEnableRestService = Data.IsYes(s);

                //Instance.Sync.With.Master.DataModels
                s = parms.FindCodeAndOtherDefault("Instance.Sync.With.Master.DataModels", "").Trim();
                // Same empty-means-unset rule, applied to master data-model sync.
                if (s.Length > 0)
                    newInstItem.metaDataSyncBasedOnMaster = Data.IsYes(s);

                //Instance.Use.Instance.Code.As.Service.Code
                s = parms.FindCodeAndOtherDefault("Instance.Use.Instance.Code.As.Service.Code", "").Trim();
                // Same empty-means-unset rule.
                if (s.Length > 0)
                    newInstItem.webChannelUseInstanceCode = Data.IsYes(s);

                //Instance.Use.Instance.Description.As.Service.Description
                s = parms.FindCodeAndOtherDefault("Instance.Use.Instance.Description.As.Service.Description", "").Trim();
                // Same empty-means-unset rule.
                if (s.Length > 0)
                    newInstItem.webChannelUseInstanceDesc = Data.IsYes(s);
                
                //Instance.Client.Settings.Folder.Override
                var serviceFileFolder = parms.FindCodeAndOtherDefault("Instance.Client.Settings.Folder.Override", "").Trim();
                // An override folder must already exist, otherwise the method fails with -912
                // before the service is installed. A valid override is stored on the item and also
                // becomes the folder read and written below.
                if (serviceFileFolder.Length > 0)
                {
                    if (files.FolderExists(serviceFileFolder))
                    {
                        newInstItem.clientSettingsDirectoryOverride = true;
                        newInstItem.clientSettingsDirectory = serviceFileFolder;
                    }
                    else
                        return InstanceNewError(instanceID, -912, parmFileError + "Instance.Client.Settings.Folder.Override= folder does not exit " + serviceFileFolder);
                }
                else
                    serviceFileFolder = fileInstList.GetInstanceProgramDataIdFolder(newInstItem.IdNo) + "ClientSettings";

                //install service
                Install.JalranexServiceInstaller(newInstItem.IdNo, Install.JalranexInstallerMode.Install, false);

                //save in file may need to delete it first
                try {
                    // Removes any existing entry for this item first so the Add below does not
                    // create a second one. Errors from Delete, such as an entry that is not there,
                    // are ignored.
                    fileInstList.Delete(newInstItem);
                } catch { }

                // The item is added and then persisted by IdNo. The later SetInstance call relies
                // on this entry existing.
                fileInstList.items.Add(newInstItem);
                fileInstList.Update(newInstItem.IdNo);
                        

                //services file
                var fileList = new galrarix.Client.Settings.Metadata.ProductList();
                // Both files are read from the chosen client-settings folder, which is either the
                // override or the per-instance folder. The product list supplies the connection
                // templates, and the service list supplies the services that Service.* keys edit.
                fileList = fileList.SerializeRead(serviceFileFolder);
                var svcList = galrarix.Client.Settings.Service.List.SerializeRead(false, serviceFileFolder);

                //copy Images if exist
                try { 
                    // Copies the application's ServiceResources\Images folder into the new
                    // instance folder. Any error, such as the source folder not existing, is
                    // swallowed, so the copy is optional.
                    var folderNewInstance = fileInstList.GetInstanceProgramDataIdFolder(newInstItem.IdNo) + @"ServiceResources\Images";
                    files.FolderEnsureExists(folderNewInstance);
                    files.FolderCopy(galrarix.Core.environment.directory.applicationData + @"ServiceResources\Images", folderNewInstance);
                } catch { }
                //Service.Code
                var servCode = parms.FindCodeAndOtherDefault("Service.Code", "!!!").Trim();
                // svcOverWrite stays null unless Service.Code is given and found. Every later
                // Service.* key checks it and fails with -915 "Service.Code not set", so
                // Service.Code is required whenever any other Service.* key is used.
                galrarix.Client.Settings.Service.Item svcOverWrite = null;
                if (!servCode.Equals("!!!"))
                {
                    // All services are disabled first, so after a successful lookup exactly the
                    // named service is enabled. The disabling happens before the lookup, so an
                    // unknown code still leaves all of them disabled in memory, although the
                    // method returns -915 before writing the file.
                    for (var i = 0; i < svcList.items.Count; i++)
                        svcList.items[i].enabled = false;
                        
                    if (svcList.FindCode(servCode, out svcOverWrite))
                        svcOverWrite.enabled = true;
                    else
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not found " + servCode);
                }

                //Service.Description
                var servDesc = parms.FindCodeAndOtherDefault("Service.Description", "!!!").Trim();
                // Service.* keys that default to "!!!" treat an empty value as a real setting. For
                // example "Service.Description=" clears the description, while a missing key
                // leaves it unchanged.
                if (!servDesc.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.description = servDesc;
                }

                //Service.Password
                var servPassword = parms.FindCodeAndOtherDefault("Service.Password", "!!!").Trim();
                // The password is stored on the service channel as the literal trimmed text from
                // the parameter file.
                if (!servPassword.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.password = servPassword;
                }

                //Service.Allow.Remote.Setup
                var servRemoteSiteSetup = parms.FindCodeAndOtherDefault("Service.Allow.Remote.Setup", "").Trim();
                // Yes/no Service.* keys default to "", so an empty value leaves the service's
                // current setting untouched.
                if (servRemoteSiteSetup.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.allowRemoteSiteSetup = Data.IsYes(servRemoteSiteSetup);
                }

                //Service.Allow.Remote.Setup.Settings
                var servRemoteSiteSetupSettings = parms.FindCodeAndOtherDefault("Service.Allow.Remote.Setup.Settings", "").Trim();
                // Same rule as the remote-setup flag above.
                if (servRemoteSiteSetupSettings.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.allowRemoteSiteSetupSettings = Data.IsYes(servRemoteSiteSetupSettings);
                }

                //Service.Allow.Remote.Setup.Protect.Users
                var servRemoteSiteSetupProtectUsers = parms.FindCodeAndOtherDefault("Service.Allow.Remote.Setup.Protect.Users", "").Trim();
                // This value is stored as text, not converted through Data.IsYes.
                if (servRemoteSiteSetupProtectUsers.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.allowRemoteSiteSetupProtectUsers = servRemoteSiteSetupProtectUsers.Trim();
                }

                //Service.Allow.Two.Factor.Authentiation
                var servAllowTwoFactorAuth = parms.FindCodeAndOtherDefault("Service.Allow.Two.Factor.Authentiation", "").Trim();
                // Same yes/no rule. The key is matched by its exact spelling, so the parameter
                // file must use the same spelling.
                if (servAllowTwoFactorAuth.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.allowTwoFactorAuth = Data.IsYes(servAllowTwoFactorAuth);
                }
                
                //Service.Connect.Service.Code
                var servConnectServiceCode = stringsClass.CodeGroomForInvalidChars(stringsClass.GroomWhiteSpace(parms.FindCodeAndOtherDefault("Service.Connect.Service.Code", "!!!").Trim()));
                // The connect code gets the same whitespace and invalid-character grooming as
                // Instance.Code. It is assigned before the 40-character check, and a longer code
                // returns -977.
                if (!servConnectServiceCode.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.serviceCode = servConnectServiceCode;
                    if (servConnectServiceCode.Length > 40)
                        return InstanceNewError(instanceID, -977, parmFileError + "Service.Connect.Service.Code is too long max is 40 chars " + servConnectServiceCode);
                }

                //Service.Connect.External.Base.Address
                var servConnectExternalBaseAddress = parms.FindCodeAndOtherDefault("Service.Connect.External.Base.Address", "!!!").Trim();
                // Stored unvalidated as the base address text.
                if (!servConnectExternalBaseAddress.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.addressBaseURL = servConnectExternalBaseAddress;
                }

                //Service.Connect.App.Service.Address
                var servConnectAppServiceAddress = parms.FindCodeAndOtherDefault("Service.Connect.App.Service.Address", "!!!").Trim();
                // Stored unvalidated as the application service address text.
                if (!servConnectAppServiceAddress.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.applicationServiceURL = servConnectAppServiceAddress;
                }

                //Service.Connect.Protocol
                var servConnectProtocol = parms.FindCodeAndOtherDefault("Service.Connect.Protocol", "").Trim().ToLower();
                // The protocol is lowercased first, so "HTTPS" and "https" both match. Only http,
                // https and tcp are accepted; anything else fails with -915.
                if (servConnectProtocol.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    if (servConnectProtocol.Equals("http"))
                        svcOverWrite.channel.protocol = galrarix.Types.Channel.Protocol.Http;
                    else if (servConnectProtocol.Equals("https"))
                        svcOverWrite.channel.protocol = galrarix.Types.Channel.Protocol.Https;
                    else if (servConnectProtocol.Equals("tcp"))
                        svcOverWrite.channel.protocol = galrarix.Types.Channel.Protocol.Tcp;
                    else
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Connect.Protocol invalid " + servConnectProtocol);
                }

                //Service.Connect.Port
                var servConnectPort = parms.FindCodeAndOtherDefault("Service.Connect.Port", "!").Trim();
                // This key uses "!" as its absence marker, so an empty value sets an empty port.
                // The port is kept as text.
                if (!servConnectPort.Equals("!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.port = servConnectPort;
                }
                
                //Service.Connect.Timeout
                var servConnectTimeout = parms.FindCodeAndOtherDefault("Service.Connect.Timeout", "").Trim();
                // The timeout goes through Data.ValInt. An empty value is treated as not set.
                if (servConnectTimeout.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.timeOutSeconds = Data.ValInt(servConnectTimeout);
                }
                
                //Service.Email.Server
                var servEmailServer = parms.FindCodeAndOtherDefault("Service.Email.Server", "!!!").Trim();
                // The email keys from here down follow the "!!!" rule: a present but empty value
                // clears the field, and a missing key leaves it alone.
                if (!servEmailServer.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.email.host = servEmailServer;
                }
                
                //Service.Email.Port
                var servEmailPort = parms.FindCodeAndOtherDefault("Service.Email.Port", "!!!").Trim();
                if (!servEmailPort.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.email.port = servEmailPort;
                }
                
                //Service.Email.User.Name
                var servEmailUserName = parms.FindCodeAndOtherDefault("Service.Email.User.Name", "!!!").Trim();
                if (!servEmailUserName.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.email.userName = servEmailUserName;
                }
                
                //Service.Email.Password
                var servEmailPassword = parms.FindCodeAndOtherDefault("Service.Email.Password", "!!!").Trim();
                if (!servEmailPassword.Equals("!!!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.email.password = servEmailPassword;
                }
                
                //Service.Email.Use.SSL
                var servEmailUseSSL = parms.FindCodeAndOtherDefault("Service.Email.Use.SSL", "").Trim();
                // SSL and asynchronous sending are yes/no keys, so an empty value leaves the
                // current setting.
                if (servEmailUseSSL.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.email.useSSL = Data.IsYes(servEmailUseSSL);
                }
                                    
                //Service.Email.Use.Asynchronous
                var servEmailUseAsync = parms.FindCodeAndOtherDefault("Service.Email.Use.Asynchronous", "").Trim();
                if (servEmailUseAsync.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.email.sendAsync = Data.IsYes(servEmailUseAsync);
                }
                                        
                //Service.Web.Channel.Port
                var servWebChannelPort = parms.FindCodeAndOtherDefault("Service.Web.Channel.Port", "!").Trim();
                // This sets channel.port2, which is separate from the Service.Connect.Port value
                // stored in channel.port. "!" marks it absent.
                if (!servWebChannelPort.Equals("!"))
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.port2 = servWebChannelPort;
                }

                //Service.Web.Channel.Authentication
                var servWebChannelAuth = parms.FindCodeAndOtherDefault("Service.Web.Channel.Authentication", "").Trim().ToLower();
                // The value is lowercased and must be exactly one of the five listed names. Any
                // other non-empty value fails with -915.
                if (servWebChannelAuth.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    if (servWebChannelAuth.Equals("default"))
                        svcOverWrite.channel.authentication = galrarix.Types.Channel.Item.Authentication.Default;
                    else if (servWebChannelAuth.Equals("ntlm"))
                        svcOverWrite.channel.authentication = galrarix.Types.Channel.Item.Authentication.NTLM;
                    else if (servWebChannelAuth.Equals("windows"))
                        svcOverWrite.channel.authentication = galrarix.Types.Channel.Item.Authentication.Windows;
                    else if (servWebChannelAuth.Equals("basic"))
                        svcOverWrite.channel.authentication = galrarix.Types.Channel.Item.Authentication.Basic;
                    else if (servWebChannelAuth.Equals("kerberos"))
                        svcOverWrite.channel.authentication = galrarix.Types.Channel.Item.Authentication.Kerberos;
                    else
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Web.Channel.Authentication invalid " + servWebChannelAuth);
                }
                
                //Service.Web.Channel.Security.Level
                var servWebSecLevel = parms.FindCodeAndOtherDefault("Service.Web.Channel.Security.Level", "").Trim();
                // Levels are matched without regard to case. Only VeryStrict has its spaces
                // removed first, so "Very Strict" gives 3, while "Med ium" is not recognised. Any
                // unrecognised non-empty value sets 0 rather than failing.
                if (servWebSecLevel.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    if (servWebSecLevel.Replace(" ", "").Equals("VeryStrict", StringComparison.OrdinalIgnoreCase))
                        svcOverWrite.channel.webSecurityLevel = 3;
                    else if (servWebSecLevel.Equals("High", StringComparison.OrdinalIgnoreCase))
                        svcOverWrite.channel.webSecurityLevel = 2;
                    else if (servWebSecLevel.Equals("Medium", StringComparison.OrdinalIgnoreCase))
                        svcOverWrite.channel.webSecurityLevel = 1;
                    else
                        svcOverWrite.channel.webSecurityLevel = 0;
                }
                
                //Service.Web.Channel.Allow.Password.Change
                var servWebChannelChangePassword = parms.FindCodeAndOtherDefault("Service.Web.Channel.Allow.Password.Change", "").Trim();
                // The web-channel user options below are all yes/no keys that only change the
                // service when their value is non-empty.
                if (servWebChannelChangePassword.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.allowUserPasswordChange = Data.IsYes(servWebChannelChangePassword);
                }
                
                //Service.Web.Channel.Allow.Password.Reset
                var servWebChannelPasswordReset = parms.FindCodeAndOtherDefault("Service.Web.Channel.Allow.Password.Reset", "").Trim();
                if (servWebChannelPasswordReset.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.allowUserPasswordReset = Data.IsYes(servWebChannelPasswordReset);
                }
                
                //Service.Web.Channel.Allow.User.Create
                var servWebChannelUserCreate = parms.FindCodeAndOtherDefault("Service.Web.Channel.Allow.User.Create", "").Trim();
                // User creation and creation by anyone are separate flags and each is set on its
                // own.
                if (servWebChannelUserCreate.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.allowUserCreation = Data.IsYes(servWebChannelUserCreate);
                }
                
                //Service.Web.Channel.Allow.User.Create.Anyone
                var servWebChannelUserCreateAnyone = parms.FindCodeAndOtherDefault("Service.Web.Channel.Allow.User.Create.Anyone", "").Trim();
                if (servWebChannelUserCreateAnyone.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.allowUserCreationAnyone = Data.IsYes(servWebChannelUserCreateAnyone);
                }
                
                //Service.Web.Channel.Allow.User.Delete
                var servWebChannelUserDelete = parms.FindCodeAndOtherDefault("Service.Web.Channel.Allow.User.Delete", "").Trim();
                if (servWebChannelUserDelete.Length > 0)
                {
                    if (svcOverWrite == null)
                        return InstanceNewError(instanceID, -915, parmFileError + "Service.Code not set");
                    svcOverWrite.channel.allowUserDelete = Data.IsYes(servWebChannelUserDelete);
                }
                
                //save new service file
                svcList.SerializeWrite(serviceFileFolder);


                //connections
                var firstDatabaseCode = "";
                // Each product definition in the client settings gets its own key prefix, for
                // example "Client.Setup.Connect.System.". A product whose Enable key is missing or
                // empty is left untouched.
                for (var i = 0; i < fileList.items.Count; i++)
                {
                    var metaDataDef = fileList.items[i];


                    var varPrefix = "Client.Setup.Connect." + metaDataDef.product.code + ".";
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Enable", "").Trim();

                    if (s.Length > 0)
                    {
                        metaDataDef.connectionTemplate.enabled = Data.IsYes(s);
                        // Index is one-based in the file. The default "-7" becomes -8, and Index=0
                        // becomes -1, so in both cases no template is selected and only the
                        // overall enabled flag changes. Example: Index=2 selects template item 1.
                        var idxAskingForZeroBase = (Data.ValInt(parms.FindCodeAndOtherDefault(varPrefix + "Index", "-7").Trim()) - 1);
                        // An index past the last template fails with -915. With 3 templates,
                        // Index=4 gives 3, which is greater than 2.
                        if (idxAskingForZeroBase > metaDataDef.connectionTemplate.items.Count - 1)
                            return InstanceNewError(instanceID, -915, parmFileError + varPrefix + "Index is out of bounds");

                        galrarix.Connection.Template.Item i2 = null;
                        if (idxAskingForZeroBase >= 0)
                        {
                            // The chosen template becomes the only enabled one.
                            for (var ii = 0; ii < metaDataDef.connectionTemplate.items.Count; ii++)
                                metaDataDef.connectionTemplate.items[ii].enabled = false;
                            metaDataDef.connectionTemplate.items[idxAskingForZeroBase].enabled = true;
                            i2 = metaDataDef.connectionTemplate.items[idxAskingForZeroBase];


                            // Each property is looked up by the product prefix plus its trimmed
                            // description text, for example "Client.Setup.Connect.System.Initial
                            // Catalog". Values here are not trimmed after lookup.
                            for (var attribute = 0; attribute < i2.property.items.Count; attribute++)
                            {
                                var attValue = varPrefix + i2.property.items[attribute].description.getText().Trim();
                                s = parms.FindCodeAndOtherDefault(attValue, "!!!");
                                if (s.Equals("!!!"))
                                {
                                    // When a timeout property is missing, the lookup is tried once
                                    // more with "Connect " changed to "Connection ". The prefix
                                    // contains "Connect." without a space, so it is unchanged.
                                    // Example: "...System.Connect Timeout" is retried as
                                    // "...System.Connection Timeout".
                                    if (attValue.Contains("Timeout"))
                                    {
                                        attValue = attValue.Replace("Connect ", "Connection ");
                                        s = parms.FindCodeAndOtherDefault(attValue, "!!!");
                                    }
                                    // A property with no matching key keeps its template value.
                                    if (s.Equals("!!!"))
                                        continue;
                                }
                                // The System product's Initial Catalog value is remembered only to
                                // name the database in the error message if the second start-up
                                // fails.
                                if ((varPrefix + i2.property.items[attribute].description.getText()).Trim().Equals("Client.Setup.Connect.System.Initial Catalog"))
                                    firstDatabaseCode = s;
                                // The text is converted according to the property's declared data
                                // type, with Data.IsYes for Boolean and the Val* helpers for
                                // numbers and dates. Any other type stores the raw text.
                                if (i2.property.items[attribute].dataType == galrarix.Schema.Property.DataType.Boolean)
                                    i2.property.items[attribute].value = Data.IsYes(s);
                                else if (i2.property.items[attribute].dataType == galrarix.Schema.Property.DataType.Integer)
                                    i2.property.items[attribute].value = Data.ValInt(s);
                                else if (i2.property.items[attribute].dataType == galrarix.Schema.Property.DataType.Decimal)
                                    i2.property.items[attribute].value = Data.ValDecimal(s);
                                else if (i2.property.items[attribute].dataType == galrarix.Schema.Property.DataType.Date)
                                    i2.property.items[attribute].value = Data.ValDate(s);
                                else if (i2.property.items[attribute].dataType == galrarix.Schema.Property.DataType.DateTime)
                                    i2.property.items[attribute].value = Data.ValDateTime(s);
                                else
                                    i2.property.items[attribute].value = s;
                            }
                        }
                    }
                }

                // The product list is written after all products are processed. An out-of-range
                // index returns earlier, so this file is written only when every Index key was
                // valid.
                fileList.SerializeWrite(serviceFileFolder);



                // now can set it up in the service to work with

                App.ID = App.AppID.Service;

                // The current session is closed and the active instance is switched to the new ID.
                // The next StartUp then runs against the new instance and the settings files just
                // written.
                ShutdownSilent();
                fileInstList.SetInstance(instanceID);

                // Failure here returns -22. It usually means the new instance's system database
                // cannot be reached with the connection details from the parameter file, so the
                // captured Initial Catalog is included in the message.
                if (!StartUp(false, true, true))
                    return InstanceNewError(instanceID, -22, "Startup Failed on Instance " + instanceID + " Check you have created the System Database " + firstDatabaseCode + " and set the correct connection details");


                // Same logon sequence as before, now against the new instance, with code -33 so a
                // failure can be told apart from the first logon's -3.
                if (userName.Length > 0)
                {
                    if (!Logon(true, userName, pwd))
                    {
                        if (!Logon(true, "admin", ""))
                            return InstanceNewError(instanceID, -33, "Logon failed for new Instance " + instanceID + " (use a windows account or set the user:xxx password:xxx - The account needs to be trusted in Site Setup and have admin permissions");
                    }
                }
                else
                {
                    if (!Logon(true, true))
                    {
                        if (!Logon(true, "admin", ""))
                            return InstanceNewError(instanceID, -33, "Logon failed for new Instance " + instanceID + " (use a windows account or set the user:xxx password:xxx - The account needs to be trusted in Site Setup and have admin permissions");
                    }
                }


                //Site.Setup.Whilelist.IP.Address
                s = parms.FindCodeAndOtherDefault("Site.Setup.Whilelist.IP.Address", "!").Trim();
                if (!s.Equals("!"))
                {
                    if (s.Contains(","))
                    {
                        var parts = s.Split(new Char[] { ',' });
                        s = "";
                        for (var i = 0; i < parts.Length; i++)
                        {
                            if (parts[i].Trim().Length > 0)
                                s += parts[i].Trim() + "\r\n";
                        }
                    }
                    // Only a failed whitelist update stops the method, with -1201. The
                    // last-modified stamp is then written in UTC, and its own result is not
                    // checked.
                    if (!_gateway.coreLocal.server.settings.Update("System.Settings.Whitelist.IP", s, true))
                        return InstanceNewError(instanceID, -1201, "Site Setup - Failed to update whitelist " + s);
                    _gateway.coreLocal.server.settings.Update("System.Settings.LastModified.Whitelist", DateTime.UtcNow);
                }

                //Site.Setup.Company.Name
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.Name", "!").Trim();
                if (!s.Equals("!"))
                {
                    // The company name is the only company field whose update result is checked. A
                    // failure returns -1221.
                    if (!_gateway.coreLocal.server.settings.Update("System.Company.Name", s, true))
                        return InstanceNewError(instanceID, -1221, "Site Setup - Failed to update company name " + s);
                }
                //Site.Setup.Company.Phone
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.Phone", "!").Trim();
                // The remaining company fields are written with their update results ignored, so a
                // failed write does not stop instance creation.
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.Phone", s, true);
                //Site.Setup.Company.Email
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.Email", "!").Trim();
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.Email", s, true);
                //Site.Setup.Company.Web.Site
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.Web.Site", "!").Trim();
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.WebSite", s, true);
                //Site.Setup.Company.Fax
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.Fax", "!").Trim();
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.Fax", s, true);
                //Site.Setup.Company.Address1
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.Address1", "!").Trim();
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.Address1", s, true);
                //Site.Setup.Company.Address2
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.Address2", "!").Trim();
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.Address2", s, true);
                //Site.Setup.Company.City
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.City", "!").Trim();
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.City", s, true);
                //Site.Setup.Company.State
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.State", "!").Trim();
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.State", s, true);
                //Site.Setup.Company.Country
                s = parms.FindCodeAndOtherDefault("Site.Setup.Company.Country", "!").Trim();
                if (!s.Equals("!"))
                    _gateway.coreLocal.server.settings.Update("System.Company.Country", s, true);


                //Settings

                var appList = new Types.Product.List();
                // Product settings are read per product through the site-setup gateway under the
                // session from the second logon.
                this._gateway.server.siteSetup.ProductListGet(_userSessionID, "", out appList);
                for (var n = 0; n < appList.items.Count; n++)
                {
                    var saveAgain = false;
                    // A product whose settings cannot be read is skipped, and saveAgain stays
                    // false for it.
                    if (this._gateway.server.siteSetup.ProductSettingsGet(_userSessionID, "", out var appSettings, appList[n].code, "", ""))
                    {
                        // The System product has one extra key that sets accessGranted directly.
                        // On its own that change does not set saveAgain; it is saved only if some
                        // property key for System is also given.
                        if (appList[n].code.Equals("System", StringComparison.OrdinalIgnoreCase))
                        {
                            //Site.Setup.Settings.System.Allow Sellarenlised Query Access
                            s = parms.FindCodeAndOtherDefault("Site.Setup.Settings.System.Allow Sellarenlised Query Access", "!!!").Trim();
                            if (!s.Equals("!!!"))
                                appSettings.accessGranted = Data.IsYes(s);
                        }

                        // Property keys are "Site.Setup.Settings.<product code>.<property
                        // description>", for example "Site.Setup.Settings.System.<description>".
                        var prefixVarName = "Site.Setup.Settings." + appList[n].code + ".";

                        //update any other properties just in case added
                        if (this._gateway.coreLocal.product.FindCode(appList[n].code, out var found))
                            appSettings.property.Sync(found);

                        for (var i = 0; i < appSettings.property.items.Count; i++)
                        {
                            s = parms.FindCodeAndOtherDefault(prefixVarName + appSettings.property.items[i].description.getText().Trim(), "!!!").Trim();
                            // Any matching key sets saveAgain, and the value is converted by the
                            // property's data type the same way as the connection properties.
                            if (!s.Equals("!!!"))
                            {
                                saveAgain = true;
                                if (appSettings.property.items[i].dataType == galrarix.Schema.Property.DataType.Boolean)
                                    appSettings.property.items[i].value = Data.IsYes(s);
                                else if (appSettings.property.items[i].dataType == galrarix.Schema.Property.DataType.Integer)
                                    appSettings.property.items[i].value = Data.ValInt(s);
                                else if (appSettings.property.items[i].dataType == galrarix.Schema.Property.DataType.Decimal)
                                    appSettings.property.items[i].value = Data.ValDecimal(s);
                                else if (appSettings.property.items[i].dataType == galrarix.Schema.Property.DataType.Date)
                                    appSettings.property.items[i].value = Data.ValDate(s);
                                else if (appSettings.property.items[i].dataType == galrarix.Schema.Property.DataType.DateTime)
                                    appSettings.property.items[i].value = Data.ValDateTime(s);
                                else
                                    appSettings.property.items[i].value = s;
 
                            }
                        }
                    }
                    if (saveAgain)
                    {
                        // Settings are written back only for products where at least one property
                        // key matched.
                        this._gateway.server.siteSetup.ProductSettingsSet(_userSessionID, "", appSettings, appList[n].code, "", "");
                    }
                }

                //Site.Setup.License.File.App
                s = parms.FindCodeAndOtherDefault("Site.Setup.License.File.App", "").Trim();
                // Each licence key names a file that must exist, deserialize and transfer into a
                // licence object, and then be accepted by LicenseSet. The three failures return
                // distinct codes, -1281 to -1283 for the App file.
                if (s.Length > 0)
                {
                    if (!System.IO.File.Exists(s))
                        return InstanceNewError(instanceID, -1281, "Site Setup - Site.Setup.License.File.App file does not exist " + s);

                    galrarix.Schema.Product.Licence loadFile = new galrarix.Schema.Product.Licence();
                    galrarix.Types.Product.Licence lic = new Types.Product.Licence();
                    try
                    {
                        // Reading and transferring share one try block, so any exception from
                        // either step is reported as an invalid file.
                        loadFile = loadFile.SerializeFileRead(s);
                        loadFile.Transfer(lic);
                    }
                    catch
                    {
                        return InstanceNewError(instanceID, -1282, "Site Setup - Site.Setup.License.File.App file is invalid " + s);
                    }
                    if (!this._gateway.server.siteSetup.LicenseSet(_userSessionID, "", lic, ""))
                        return InstanceNewError(instanceID, -1283, "Site Setup - Site.Setup.License.File.App failed or is invalid " + s);
                }

                //Site.Setup.License.File.Custom
                s = parms.FindCodeAndOtherDefault("Site.Setup.License.File.Custom", "").Trim();
                // Same three-step check for the custom licence, with codes -1291 to -1293.
                if (s.Length > 0)
                {
                    if (!System.IO.File.Exists(s))
                        return InstanceNewError(instanceID, -1291, "Site Setup - Site.Setup.License.File.Custom file does not exist " + s);

                    galrarix.Schema.Product.Licence loadFile = new Schema.Product.Licence();
                    galrarix.Types.Product.Licence lic = new Types.Product.Licence();
                    try
                    {
                        loadFile = loadFile.SerializeFileRead(s);
                        loadFile.Transfer(lic);
                    }
                    catch
                    {
                        return InstanceNewError(instanceID, -1292, "Site Setup - Site.Setup.License.File.Custom file is invalid " + s);
                    }
                    if (!this._gateway.server.siteSetup.LicenseSet(_userSessionID, "", lic, ""))
                        return InstanceNewError(instanceID, -1293, "Site Setup - Site.Setup.License.File.Custom failed or is invalid " + s);
                }

                //Site.Setup.License.File.Other1
                for (var i = 1; i <= 5; i++)
                {
                    // Keys Other1 to Other5 are checked in order. They reuse the custom licence's
                    // error codes and are told apart only by the key name in the message.
                    s = parms.FindCodeAndOtherDefault("Site.Setup.License.File.Other" + i.ToString(), "").Trim();
                    if (s.Length > 0)
                    {
                        if (!System.IO.File.Exists(s))
                            return InstanceNewError(instanceID, -1291, "Site Setup - Site.Setup.License.File.Other" + i.ToString() + " file does not exist " + s);

                        galrarix.Schema.Product.Licence loadFile = new Schema.Product.Licence();
                        galrarix.Types.Product.Licence lic = new Types.Product.Licence();
                        try
                        {
                            loadFile = loadFile.SerializeFileRead(s);
                            loadFile.Transfer(lic);
                        }
                        catch
                        {
                            return InstanceNewError(instanceID, -1292, "Site Setup - Site.Setup.License.File.Other" + i.ToString() + " file is invalid " + s);
                        }
                        if (!this._gateway.server.siteSetup.LicenseSet(_userSessionID, "", lic, ""))
                            return InstanceNewError(instanceID, -1293, "Site Setup - Site.Setup.License.File.Other" + i.ToString() + "  failed or is invalid " + s);
                    }
                }

                // ** DO THIS AFTER ALL THE ABOVE - THIS IS USER STUFF
                //Site.Setup.Group
                Types.UserGroup.List groupList = null;
                // First pass: creates every group named by a Site.Setup.Group.<code>::<field> key.
                // The server's group list is fetched only once, when the first such key is seen.
                // Keys for groups that already exist create nothing.
                for (var i = 0; i < parms.items.Count; i++)
                {
                    if (parms[i].code.StartsWith("Site.Setup.Group.", StringComparison.CurrentCulture))
                    {
                        if (groupList == null)
                        {
                            if (!this._gateway.server.userGroups.GetList(_userSessionID, "", out groupList))
                                return InstanceNewError(instanceID, -1530, "Site Setup - Failed to get User Group list");
                        }
                        // Every group key must contain "::", otherwise the method fails with
                        // -1295. For example "Site.Setup.Group.sales::Description=Sales" names the
                        // group "sales".
                        if (parms[i].code.Contains(@"::") == false)
                            return InstanceNewError(instanceID, -1295, "Site Setup - " + parms[i].code + " missing ::  e.g. Site.Setup.Group.group1::Description=Group 1");
                        // The code is the text between the prefix and the first "::", trimmed. It
                        // must be 1 to 60 characters, otherwise -1530 is returned.
                        var code = stringsClass.MidZ(stringsClass.MidZ(parms[i].code, 0, parms[i].code.IndexOf("::")).Trim(), "Site.Setup.Group.".Length, 1000).Trim();
                        if (code.Length == 0 || code.Length > 60)
                            return InstanceNewError(instanceID, -1530, "Site Setup - User Group Code is blank or too long (60) " + code);
                        if (groupList.FindCode(code) == false)
                        {
                            var newID = Guid.NewGuid();
                            // New groups get a fresh GUID and the default application permissions
                            // taken from a new server-side group item.
                            var newItem = new Types.UserGroup.Item(newID, code, "", false);
                            var svrItem = new Server.UserGroup.Item();
                            svrItem._AppPermissionCreateDefaults();
                            newItem.appPermissionsRaw = svrItem.appPermissionsRaw;
                            // Adding to the local list as well makes later keys for the same group
                            // find it, so it is created only once.
                            groupList.Add(newItem);
                            this._gateway.server.siteSetup.UserGroupAdd(_userSessionID, "", newItem);
                        }
                    }
                }
                // The list is fetched again from the server so the second pass edits the stored
                // groups, including those just added.
                if (!this._gateway.server.userGroups.GetList(_userSessionID, "", out groupList))
                    return InstanceNewError(instanceID, -1530, "Site Setup - Failed to get User Group list 2");
                for (var i = 0; i < groupList.items.Count; i++)
                {
                    var item = groupList.items[i];
                    // Second pass: every group on the server is checked for
                    // "<prefix><code>::<field>" keys, so groups not named in the file are
                    // unchanged.
                    var varPrefix = "Site.Setup.Group." + item.code + "::";
                    var saveAgain = false;
                    // Description and Email use the "!!!" rule, so an empty value clears the
                    // field.
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Description", "!!!").Trim();
                    if (!s.Equals("!!!"))
                    {
                        saveAgain = true;
                        item.description = s;
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Email", "!!!").Trim();
                    if (!s.Equals("!!!"))
                    {
                        saveAgain = true;
                        item.email = s;
                    }
                    // The permission keys below are yes/no keys that ignore empty values. Several
                    // of them map to the same permission category, for example both Query Builder
                    // keys. When more than one is given for a category, they are applied in the
                    // order written here.
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Query Builder", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.QueryBuilder, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Query Builder in Web", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.QueryBuilder, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher in Web", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Security Roles", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Solutions, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Form Designer", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.WriteBack, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Feed Key", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Writeback", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.WriteBack, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Solutions", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Solutions, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Web Channel Access", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Browser, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Custom Tables", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.QueryBuilder, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Custom Fields And Joins", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.QueryBuilder, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Debug Information", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.QueryBuilder, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Scheduler", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Solutions, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Filter Mapping", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.QueryBuilder, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Table", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Grid", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Page", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Chart", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Pivot", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Silverlight", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Feed", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Excel", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Publisher - Spreadsheet", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.AppPermissions(Types.Product.PermissionsCat.Publish, Data.IsYes(s));
                    }

                    //save the item
                    if (saveAgain)
                        this._gateway.server.siteSetup.UserGroupSet(_userSessionID, "", item, out _);
                }

                //Site.Setup.User
                Types.User.List userList = null;
                // First pass for users, the same as for groups: each
                // Site.Setup.User.<code>::<field> key names a user, the user list is fetched on
                // first use, and missing users are created with a new GUID.
                for (var i = 0; i < parms.items.Count; i++)
                {
                    if (parms[i].code.StartsWith("Site.Setup.User.", StringComparison.CurrentCulture))
                    {
                        if (userList == null)
                        {
                            if (!_gateway.server.user.GetList(_userSessionID, "", out userList))
                                return InstanceNewError(instanceID, -1530, "Site Setup - Failed to get User list");
                        }
                        if (parms[i].code.Contains(@"::") == false)
                            return InstanceNewError(instanceID, -1295, "Site Setup - " + parms[i].code + " missing ::  e.g. Site.Setup.User.user1::Description=User 1");
                        var code = stringsClass.MidZ(stringsClass.MidZ(parms[i].code, 0, parms[i].code.IndexOf("::")).Trim(), "Site.Setup.User.".Length, 1000).Trim();
                        // User codes are allowed up to 160 characters, against 60 for group codes.
                        if (code.Length == 0 || code.Length > 160)
                            return InstanceNewError(instanceID, -1530, "Site Setup - User Code is blank or too long (160) " + code);
                        if (userList.FindCode(code) == false)
                        {
                            // A new user is created with Guid.Empty in the fourth constructor
                            // position. A Group key below can then set groupID.
                            var userNew = new Types.User.Item(Guid.NewGuid(), code, "", Guid.Empty, false);
                            userList.Add(userNew);
                            this._gateway.server.siteSetup.UserAdd(_userSessionID, "", userNew);
                        }
                    }
                }
                // The users are read again through the site-setup call before the second pass, so
                // the created users are included.
                if (!this._gateway.server.siteSetup.UserListGet(_userSessionID, "", out userList))
                    return InstanceNewError(instanceID, -1530, "Site Setup - Failed to get User list 2");
                // The Group key is matched against groupList from the group pass. That is why
                // groups must be processed before users.
                Types.UserGroup.Item foundGroup = null;
                for (var i = 0; i < userList.items.Count; i++)
                {
                    var item = userList.items[i];
                    var varPrefix = "Site.Setup.User." + item.code + "::";
                    var saveAgain = false;
                    // Yes/no and number keys ignore empty values. Text keys using "!!!" accept an
                    // empty value as a real setting.
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Disable", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.disabled = Data.IsYes(s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Administrator", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.adminRights = Data.IsYes(s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Change password on next logon", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.pwdDetails.changeNextLogon = Data.IsYes(s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Password Complexity", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.pwdDetails.complexity = Data.IsYes(s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Minimum Length", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.pwdDetails.miniumLength = Data.ValInt(s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Expires after (n) days", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.pwdDetails.miniumAgeInDays = Data.ValInt(s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "User Account expires on", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        item.dateExpires = Data.ValDateTime(s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Group", "!!!").Trim();
                    if (!s.Equals("!!!"))
                    {
                        saveAgain = true;
                        // An unknown group code fails the run with -1537, and any changes already
                        // made to this user are not saved.
                        if (groupList.FindCode(s, out foundGroup))
                            item.groupID = foundGroup.ID;
                        else
                            return InstanceNewError(instanceID, -1537, "Site Setup - User Group not found " + varPrefix + "Group=" + s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Description", "!!!").Trim();
                    if (!s.Equals("!!!"))
                    {
                        saveAgain = true;
                        item.description = s;
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Email", "!!!").Trim();
                    if (!s.Equals("!!!"))
                    {
                        saveAgain = true;
                        item.email = s;
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Language", "!!!").Trim();
                    if (!s.Equals("!!!"))
                    {
                        saveAgain = true;
                        item.languageCode = s;
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "Password", "!!!").Trim();
                    if (!s.Equals("!!!"))
                    {
                        saveAgain = true;
                        // The password is not stored as given. It is encrypted with
                        // Data.EncryptTripleDES, with the user's ID text passed as the first
                        // argument.
                        item.pwdDetails.bufferRaw = Data.EncryptTripleDES(item.ID.ToString(), s);
                    }
                    s = parms.FindCodeAndOtherDefault(varPrefix + "2FA Secret Key", "!!!").Trim();
                    if (!s.Equals("!!!"))
                    {
                        saveAgain = true;
                        // The secret key is passed to the 2FA helper together with fixed
                        // arguments, and the result is stored in twoFABuf.
                        item.twoFABuf = galrarix.Library.Security2FA.Util.TwoFABufGet("SL_2FA_@", s, "", false);
                    }

                    s = parms.FindCodeAndOtherDefault(varPrefix + "Allow Web Channel Dashboard", "").Trim();
                    if (s.Length > 0)
                    {
                        saveAgain = true;
                        // Any existing "<!DB>" marker is removed first and then added back only
                        // when the value is not yes, so repeated runs never stack markers.
                        // Example: "x<!DB>" with yes becomes "x", and with no it stays "x<!DB>".
                        item.windowsUser = item.windowsUser.Replace("<!DB>", "");
                        if (!Data.IsYes(s))
                            item.windowsUser += "<!DB>";
                    }

                    //save the item
                    if (saveAgain)
                        this._gateway.server.siteSetup.UserSet(_userSessionID, "", item, out _);
                    
                }


                // The session on the new instance is closed after all site setup is done, before
                // the Windows service is started or stopped.
                ShutdownSilent();



                //Jalranex.Windows.Start
                s = parms.FindCodeAndOtherDefault("Jalranex.Windows.Start", "").Trim();
                // Yes makes the start call with the new ID. Any other non-empty value repeats the
                // call made near the top of the method. An empty or missing key leaves the service
                // in the state it was left in earlier.
                if (s.Length > 0)
                {
                    if (Data.IsYes(s))
                        InstanceWindowsServiceStartStopIdNo(instanceID, true, true, false);
                    else
                        InstanceWindowsServiceStartStopIdNo(instanceID, false, false, true);
                }

                Log.Information("InstanceNew", "Completed new Jalranex instance : " + instanceID, 982);

                // The status file is written only on this success path. It is deleted first and
                // then rewritten with the completion line, and errors from either step are
                // ignored.
                if (_instanceStatusFile.Length > 0)
                {
                    try
                    {
                        System.IO.File.Delete(_instanceStatusFile);
                    } catch { }
                    try
                    {
                        System.IO.File.WriteAllText(_instanceStatusFile, "InstanceNew Complete Instance: " + instanceID + "\r\n");
                    } catch { }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception not handled above is reported with -99 and its message. Unlike the
                // checked failures, this path returns false directly.
                InstanceNewError(instanceID, -99, ex.Message);
                return false;
            }
        }
    }
}
