/*
 * Imports definition files into a server, runs command-line writeback from a CSV file, and opens
 * the interactive tool windows, all as members of the partial Main class. ImportFileSingle chooses
 * a branch by file extension. It reads a serialized list, fetches the matching list from the
 * server once, and commits each item that is new, forced by "replace" mode or picked by a version
 * comparison. License files are first checked against machine, domain, user and version tokens.
 * WritebackExecute builds its own gateway, logs on, maps CSV rows onto the visible columns of a
 * writeback table and writes "OK" or the error text to a status file. The Window methods share one
 * sequence: set App.ID, StartUp, Logon, show a dialog, then Shutdown in a finally block.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

// Framework
using galrarix.Gateway;
using galrarix.Gateway.Server.SiteSetup;
using galrarix.Windows;
using galrarix.Library;
using Microsoft.VisualBasic.FileIO;

namespace galrarix.Applications
{
    public partial class Main
    {
        /// <summary>
        /// Imports one file using the gateway and session already held in _gateway and
        /// _userSessionID, so a caller must have started up and logged on first. It returns true
        /// when every selected item was committed, or when the extension is unknown and
        /// ignoreUnknownFileTypes is set. On the first failure it logs, sets Environment.ExitCode
        /// to -5 and returns false straight away. Items committed earlier from the same file stay
        /// committed.
        /// </summary>
        public bool ImportFileSingle(string func, string inputFile, string serviceCode, string mode,
                                    string userName, string password, bool isAdmin, bool ignoreUnknownFileTypes)
        {
            // Added to the end of most error messages, for example " File: jobs.tasklist / Mode:
            // replace".
            string information = " File: " + inputFile + " / Mode: " + mode;

            // Filled by the out parameters of the server calls and added to the logged text when a
            // call fails.
            string errorMessage = "";

            // Extensions are matched case-insensitively, so "Jobs.TaskList" takes this branch too.
            if (inputFile.EndsWith(".tasklist", StringComparison.OrdinalIgnoreCase))
            {
                Types.Scheduler.List items = new Types.Scheduler.List();
                // SerializeFileRead returns the list read from disk. The instance created on the
                // line above is only used to make this call.
                items = items.SerializeFileRead(inputFile);

                galrarix.Types.Scheduler.List taskList;
                // The server list is fetched once before the loop, so every item in the file is
                // compared with the server's state from before the import, not with items
                // committed earlier in the same run.
                if (!_gateway.server.scheduler.ListGet(_userSessionID, serviceCode, true, "", out taskList, out errorMessage))
                {
                    Environment.ExitCode = -5;
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to get task list from server " + errorMessage + information);
                    return false;
                }

                foreach (Types.Scheduler.TaskItem item in items.tasks)
                {
                    galrarix.Types.Scheduler.TaskItem existingItem;
                    // An item is committed when its codeUnique is not on the server, when mode is
                    // exactly "replace" (case-sensitive), or when CompareTo with true returns a
                    // negative value. Short-circuiting means existingItem's version is read only
                    // after a successful Find. With any other mode, an existing item that fails
                    // the comparison is skipped without a log entry.
                    if (!taskList.Find(item.codeUnique, out existingItem) || mode.Equals("replace") || (item.version.CompareTo(existingItem.version, true) < 0))
                    {
                        Types.Scheduler.TaskItem taskToSave = item;

                        //reset the lock flag
                        taskToSave.ownerLocked = "";

                        // The run location is always forced to "[Server]", whatever the file
                        // holds. The comparison ignores case, so "[server]" is left as it is.
                        if (!taskToSave.runLocation.Equals("[Server]", StringComparison.OrdinalIgnoreCase))
                        {
                            taskToSave.runLocation = "[Server]";
                        }

                        // The edit user becomes the code of the current session's user. The
                        // branches below use this value as the fallback run-as identity.
                        taskToSave.security.editUserName = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                        //refresh only 
                        if (taskToSave.security.refreshUserMode.Equals("[RunAs]"))
                        {
                            bool onFind = false;
                            galrarix.Library.AuthenticationTypes authenticationType = default(galrarix.Library.AuthenticationTypes);
                            string authenticationRef = null;
                            // A run-as name beginning with "AuthRef:" is looked up on this
                            // service. If the lookup succeeds, the task keeps its imported run-as
                            // settings unchanged.
                            if(taskToSave.security.runAsUserName.StartsWith("AuthRef:") && _gateway.query.AuthenticationParseGet(_userSessionID, serviceCode, taskToSave.security.runAsUserName, out authenticationType, out authenticationRef))
                            {
                                onFind = true;
                            }
                            
                            // Without a resolved reference, the stored run-as token is validated.
                            // Only when validation fails does the task drop to the current user
                            // with its refresh mode cleared. A valid token keeps the [RunAs]
                            // settings from the file.
                            if(!onFind)
                            { 
                                string token = taskToSave.security.runAsToken;
                                if (!_gateway.server.user.ValidateUser(token, "", out errorMessage, out bool adminUser))
                                {
                                    taskToSave.security.refreshUserMode = "";
                                    taskToSave.security.runAsUserName = taskToSave.security.editUserName;
                                    taskToSave.security.runAsToken = _gateway.server.user.GetCurrentUserToken(_userSessionID, 99999999);
                                }
                            }
                        }
                        else if (taskToSave.security.refreshUserMode.Equals("[Editor]"))
                        {
                            taskToSave.security.refreshUserMode = "[Editor]";
                            taskToSave.security.runAsUserName = taskToSave.security.editUserName;
                            taskToSave.security.runAsToken = _gateway.server.user.GetCurrentUserToken(_userSessionID, 99999999);
                        }
                        else //no user just move with the current user
                        {
                            // Any other mode, including an empty one, ends up with the refresh
                            // mode cleared and the same current-user identity as the fallback
                            // above.
                            taskToSave.security.refreshUserMode = "";
                            taskToSave.security.runAsUserName = taskToSave.security.editUserName;
                            taskToSave.security.runAsToken = _gateway.server.user.GetCurrentUserToken(_userSessionID, 99999999);
                        }

                        AuthenticationTypes winTaskAuthenticationType = default(AuthenticationTypes);
                        string winTaskAuthenticationRef = null;
                        // A Windows task user given as an "AuthRef:" reference must resolve on
                        // this service, or the whole import stops with -5. Names without the
                        // prefix are not checked here.
                        if (taskToSave.security.runWinTaskUser.StartsWith("AuthRef:") && !_gateway.query.AuthenticationParseGet(_userSessionID, serviceCode, taskToSave.security.runWinTaskUser, out winTaskAuthenticationType, out winTaskAuthenticationRef))
                        {
                            Environment.ExitCode = -5;
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Invalid Sharred Authentication: " + taskToSave.security.runWinTaskUser + information);
                            return false;
                        }
                       
                        // Each task is committed on its own. A failure here ends the method, while
                        // tasks saved earlier in the loop remain on the server.
                        if (!_gateway.server.scheduler.TaskCommit(_userSessionID, serviceCode, taskToSave, "", out errorMessage))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to save import task: " + item.codeUnique + ". May require run with Windows admin permissions. " + errorMessage + information);
                            Environment.ExitCode = -5;
                            return false;
                        }
                    }
                }
            }
            else if (inputFile.EndsWith(".pbqlist", StringComparison.OrdinalIgnoreCase))
            {
                Query.Publish.List items = new Query.Publish.List();
                items = items.SerializeFileRead(inputFile);

                Query.Publish.List publishList;
                if (!_gateway.query.PublishListGet(_userSessionID, serviceCode, out publishList, out errorMessage))
                {
                    Environment.ExitCode = -5;
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to get publisher list from server " + errorMessage + information);
                    return false;
                }

                foreach (Query.Publish.Item item in items.items)
                {
                    Query.Publish.Item existingItem;
                    // The rule is the same as for tasks: missing on the server, exact "replace"
                    // mode, or a negative CompareTo result against the existing version.
                    if (!publishList.Find(item.codeUnique, out existingItem) || mode.Equals("replace") || (item.version.CompareTo(existingItem.version, true) < 0))
                    {
                        Query.Publish.Item toSave = item;

                        // The importing user becomes the recorded owner name, replacing the one in
                        // the file.
                        toSave.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                        galrarix.Gateway.Server.User.SessionItem sessionItem;

                        // A new user token is made only when the session is found and has user
                        // details. Otherwise the token read from the file is kept. The last
                        // argument evaluates to 9999 * 24 * 60 = 14,398,560.
                        if (_gateway.server.user.sessions.FindID(_userSessionID, out sessionItem))
                        {
                            if (sessionItem != null && sessionItem.userDetails != null)
                            {
                                toSave.security.userToken = Server.User.List.UserTokenCreate(sessionItem.userDetails, "!!!", ((9999 * 24) * 60));
                            }
                        }

                        // A non-admin import is refused when the server copy is owner-locked by a
                        // user other than the importer. The names are compared case-insensitively,
                        // so owner "userA" and importer "USERA" pass, but "userB" is refused. When
                        // the item is new, existingItem is null and no check takes place.
                        if (!isAdmin && existingItem != null && existingItem.security != null && existingItem.security.ownerLocked &&
                            !existingItem.security.userName.Equals(toSave.security.userName, StringComparison.OrdinalIgnoreCase))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Can't commit because the owner has locked the publisher report:" + toSave.codeUnique + " (Run with admin account) / " + information);
                            Environment.ExitCode = -5;
                            return false;
                        }

                        //force the service redirection to be the set engine service code coming into this function call
                        //that way if the service gets redirected to another active one then it doesn't matter if it was different in the import file
                        if (toSave.queryItem != null) //can only do this if there is an actual query item
                        {
                            toSave.queryItem.ServiceRedirect(serviceCode);
                        }

                        // A failed commit stops the import. Reports committed before it stay in
                        // place.
                        if (!_gateway.query.PublishCommit(_userSessionID, serviceCode, toSave, out errorMessage))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to commit publisher report:" + toSave.codeUnique + " / " + errorMessage + information);
                            Environment.ExitCode = -5;
                            return false;
                        }
                    }
                }
            }
            else if (inputFile.EndsWith(".dbplist", StringComparison.OrdinalIgnoreCase))
            {
                Schema.Dash.PageList items = new Schema.Dash.PageList();
                items = items.SerializeFileRead(inputFile);

                Schema.Dash.PageList existingList;
                if (!_gateway.query.DashPageListGet(_userSessionID, serviceCode, out existingList, out errorMessage))
                {
                    Environment.ExitCode = -5;
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to get DashPage list from server " + errorMessage + information);
                    return false;
                }

                foreach (Schema.Dash.PageItem item in items.items)
                {
                    Schema.Dash.PageItem existingItem;
                    // The rule is the same: missing, exact "replace", or a negative CompareTo
                    // result, keyed on codeUnique.
                    if (!existingList.Find(item.codeUnique, out existingItem) || mode.Equals("replace") || (item.version.CompareTo(existingItem.version, true) < 0))
                    {
                        Schema.Dash.PageItem toSave = item;

                        // The owner name is rewritten to the importing user so that the lock
                        // comparison below sees the importer.
                        toSave.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                        galrarix.Gateway.Server.User.SessionItem sessionItem;

                        // The token is refreshed only when the session and its user details are
                        // found, and is otherwise kept from the file.
                        if (_gateway.server.user.sessions.FindID(_userSessionID, out sessionItem))
                        {
                            if (sessionItem != null && sessionItem.userDetails != null)
                            {
                                toSave.security.userToken = Server.User.List.UserTokenCreate(sessionItem.userDetails, "!!!", ((9999 * 24) * 60));
                            }
                        }

                        // This is the same owner-lock rule as for publisher reports: only admins
                        // may overwrite a page locked by a different user.
                        if (!isAdmin && existingItem != null && existingItem.security != null && existingItem.security.ownerLocked &&
                            !existingItem.security.userName.Equals(toSave.security.userName, StringComparison.OrdinalIgnoreCase))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Can't commit because the owner has locked the DashPage:" + toSave.codeUnique + " (Run with admin account) / " + information);
                            Environment.ExitCode = -5;
                            return false;
                        }

                        if (!_gateway.query.DashPageCommit(_userSessionID, serviceCode, toSave, out errorMessage))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to commit DashPage report:" + toSave.codeUnique + " / " + errorMessage + information);
                            Environment.ExitCode = -5;
                            return false;
                        }
                    }
                }
            }
            else if (inputFile.EndsWith(".rprlist", StringComparison.OrdinalIgnoreCase))
            {
                Query.ReportRows.List items = new Query.ReportRows.List();
                items = items.SerializeFileRead(inputFile);

                Query.ReportRows.List existingList;
                if (!_gateway.query.ReportRowsListGet(_userSessionID, serviceCode, true, out existingList, out errorMessage))
                {
                    Environment.ExitCode = -5;
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to get Reporting Rows list from server " + errorMessage + information);
                    return false;
                }

                foreach (Query.ReportRows.HeaderItem item in items.items)
                {
                    Query.ReportRows.HeaderItem existingItem;
                    // Selection uses Find on item.code with the same replace and version rule as
                    // the other lists.
                    if (!existingList.Find(item.code, out existingItem) || mode.Equals("replace") || (item.version.CompareTo(existingItem.version, true) < 0))
                    {
                        Query.ReportRows.HeaderItem toSave = item;

                        if (!_gateway.query.ReportRowsCommit(_userSessionID, serviceCode, toSave, out errorMessage))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to commit Reporting Rows:" + toSave.code + " / " + errorMessage + information);
                            Environment.ExitCode = -5;
                            return false;
                        }
                    }
                }
            }
            else if (inputFile.EndsWith(".fdslist", StringComparison.OrdinalIgnoreCase))
            {
                FormDesigner.List items = new FormDesigner.List();
                items = items.SerializeFileRead(inputFile);

                FormDesigner.List existingList = null;
                if (!_gateway.formDesigner.ListGet(_userSessionID, serviceCode, false, false, false, out existingList, out errorMessage))
                {
                    Environment.ExitCode = -5;
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to get Form Designer list from server " + errorMessage + information);
                    return false;
                }

                foreach (FormDesigner.FormItem item in items.items)
                {
                    FormDesigner.FormItem existingItem = null;
                    // Same selection rule as the other lists, with the lookup done by item.id.
                    if (!existingList.Find(item.id, out existingItem) || mode.Equals("replace") || (item.version.CompareTo(existingItem.version, true) < 0))
                    {
                        FormDesigner.FormItem toSave = item;

                        if (!_gateway.formDesigner.Commit(_userSessionID, serviceCode, toSave, "", out errorMessage))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to commit Form Designer:" + toSave.id + " / " + errorMessage + information);
                            Environment.ExitCode = -5;
                            return false;
                        }
                    }
                }
            }
            else if (inputFile.EndsWith(".lic", StringComparison.OrdinalIgnoreCase))
            {
                // The admin check runs before the file is read, so a non-admin call fails without
                // touching the license.
                if(!isAdmin)
                {
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Importing license files requires an admin user account");
                    Environment.ExitCode = -5;
                    return false;
                }

                Schema.Product.Licence licence = new Schema.Product.Licence();

                // Replaces the instance created on the line above with the one read from the file.
                licence = new Schema.Product.Licence().SerializeFileRead(inputFile);
                // The licence is given a parent product named "System" whose ID comes from the
                // licence itself via LicAppIdGet.
                licence.parent = new Schema.Product.Item("System", "");
                licence.parent.ID = licence.LicAppIdGet();

                //make sure the decryption was valid
                if (!licence.isValid)
                {
                    string errorMsg = null;
                    // When the licence is not valid, a failed RestrictionsAreVaild check supplies
                    // the specific message. Otherwise a general message about modified or
                    // corrupted content is logged. Both paths end with -5.
                    if (!licence.RestrictionsAreVaild(out errorMsg))
                    {
                        CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, errorMsg);                        
                    }
                    else
                    {
                        CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "The license key and details are invalid, this may happen if the contents have been modified or corrupted during emailing");                        
                    }
                    Environment.ExitCode = -5;
                    return false;
                }

                // The binding checks and the commit run only when the features key is non-empty.
                // With an empty key nothing is sent to the server and the method returns true.
                // Each check below runs only when its token prefix appears anywhere in the key.
                if (licence.isValid && licence.featuresKey.Length > 0)
                {
                    //check if critria for the lic file is meet

                    if (licence.featuresKey.ToLower().Contains("[Server=".ToLower()))
                    {
                        // Both sides are lower-cased. For example, key "[Server=HOST1]" passes on
                        // a machine named "host1" and fails on "host2".
                        string machineName = Environment.MachineName;

                        if (!licence.featuresKey.ToLower().Contains(("[Server=" + machineName + "]").ToLower()))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "This license key is linked to a Server machine name and this one is different " + licence.featuresKey);                        
                            Environment.ExitCode = -5;
                            return false;
                        }
                    }

                    if (licence.featuresKey.ToLower().Contains("[Domain=".ToLower()))
                    {
                        // Environment.UserDomainName is matched the same way, case-insensitively,
                        // inside a "[Domain=...]" token.
                        string currentDomain = Environment.UserDomainName;

                        if (!licence.featuresKey.ToLower().Contains(("[Domain=" + currentDomain + "]").ToLower()))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "This license key is linked to a Domain name and it does not match the current one '" + currentDomain + "' " + licence.featuresKey);
                            Environment.ExitCode = -5;
                            return false;
                        }
                    }

                    if (licence.featuresKey.ToLower().Contains("[User=".ToLower()))
                    {
                        //get current user from environment and pass on to the lic file
                        //problem is the lic file may or may not have the user name in it
                        string currentUserName = Environment.UserName;
                        // Either form of the user name is accepted. For user "svc" in domain
                        // "CORP", "[User=svc]" and "[User=CORP\svc]" both pass.
                        string currentFullUserName = Environment.UserDomainName + "\\" + currentUserName;

                        if (!licence.featuresKey.ToLower().Contains(("[User=" + currentUserName + "]").ToLower()) && 
                            !licence.featuresKey.ToLower().Contains(("[User=" + currentFullUserName + "]").ToLower()))
                        {
                            CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "This license key is linked to a User name and your current one is different " + licence.featuresKey);
                            Environment.ExitCode = -5;
                            return false;
                        }
                    }

                    if (licence.featuresKey.ToLower().Contains("[Version=".ToLower()))
                    {
                        try
                        {
                            string value;
                            // FindBlock pulls the text between "[Version=" and the next "]". That
                            // text is parsed as a Schema.Version and compared with the running
                            // application's version. The licence is refused when CompareTo returns
                            // a positive value.
                            if (Strings.FindBlock("[Version=", "]", ref licence.featuresKey, out _, out value))
                            {
                                Schema.Version licVersion = new Schema.Version(value);
                                if (licVersion.CompareTo(_gateway.client.app.version) > 0)
                                {
                                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "This license key is locked down to only versions up to " + licVersion.ToString()+ " and the current version " + _gateway.client.app.version.ToString() + " is higher.");
                                    Environment.ExitCode = -5;
                                    return false;
                                }
                            }
                        }
                        catch { }
                    }

                    Types.Product.Licence fromLic = new Types.Product.Licence();
                    // Copies the checked licence into the Types.Product.Licence form that
                    // LicenseSet takes.
                    licence.Transfer(fromLic);

                    // LicenseSet returns only a bool, so the log entry holds no server error
                    // detail.
                    if (!_gateway.server.siteSetup.LicenseSet(_userSessionID, serviceCode, fromLic, ""))
                    {
                        CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "Failed to commit license");
                        Environment.ExitCode = -5;
                        return false;
                    }
                }
            }
            else 
            { 
                // Unknown extensions count as success when ignoreUnknownFileTypes is set. This
                // lets a caller pass a whole folder without failing on unrelated files.
                if(!ignoreUnknownFileTypes)
                {
                    Environment.ExitCode = -5;
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, func, "This file extension is not support. Supported file extensions are tasklist, pbqlist, dbplist, rprlist and lic. " + information);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the contents of outputFile with buffer, since new StreamWriter(path) creates or
        /// truncates the file. Any exception is discarded, so WritebackExecute can call this from
        /// its catch block without raising a second error. The using block flushes and closes the
        /// file before returning.
        /// </summary>
        public void WritebackStatusFile(string outputFile, string buffer)
        {
            try
            {
                // Write the string to a file
                using (StreamWriter writer = new StreamWriter(outputFile))
                {
                    writer.Write(buffer);
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs a complete writeback as a standalone process. It creates the gateway, logs on,
        /// resolves the product, loads the CSV, executes, and always shuts down in finally. Every
        /// result is reported through both Environment.ExitCode and outputFile: -2 startup, -3
        /// logon, -4 product or table details, -5 rejected rows, -99 an exception, and 0 with "OK"
        /// on success.
        /// </summary>
        public bool WritebackExecute(string inputFile, string outputFile, string serviceCode, string productCode, string tableCode, string superFieldValue, string mode,
                                     string header, List<string> filterList, string userName, string password)
        {
            // Paths are resolved before the information text is built, so logs and the status file
            // show the resolved names.
            inputFile = FileNameResolve(inputFile);
            outputFile = FileNameResolve(outputFile);

            string information = "Input: " + inputFile + " Product: " + productCode + " Table: " + tableCode;
            // The super field value is added to the context text only when one was supplied.
            if (superFieldValue.Length > 0)
            {
                information = information + " Super: " + superFieldValue;
            }

            Query.Command.Item queryItem = new Query.Command.Item();

            try
            {
                // App.ID is set first, then a new gateway replaces whatever _gateway held.
                // silentRunning is set before Startup is called.
                App.ID = App.AppID.Process;
                _gateway = new galrarix.Gateway.Main();
                _gateway.silentRunning = true;

                string errorMessage;

                if (!_gateway.server.Startup(out errorMessage))
                {
                    information = information + "\r\nStartup Failed";
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, "WritebackExecute", information);
                    Environment.ExitCode = -2;
                    WritebackStatusFile(outputFile, information);
                    return false;
                }

                //to logon as another user
                if (userName.Trim().Length > 0)
                {
                    if (!Logon(false, userName.Trim(), password))
                    {
                        information = information + "\r\nLogon Failed";
                        CmdLineLog(galrarix.Applications.Main.LogLevel.Error, "WritebackExecute", information);
                        Environment.ExitCode = -3;
                        WritebackStatusFile(outputFile, information);
                        return false;
                    }
                }
                else //or use windows logon
                {
                    if (!Logon(false, true))
                    {
                        information = information + "\r\nLogon Failed";
                        CmdLineLog(galrarix.Applications.Main.LogLevel.Error, "WritebackExecute", information);
                        Environment.ExitCode = -3;
                        WritebackStatusFile(outputFile, information);
                        return false;
                    }
                }

                bool foundProduct = false;

                // When getTarget returns -99 for the given code, productCode is treated as a
                // product description instead. The loop searches the local products, ignoring
                // spaces and case, and takes the code of the first match. For example, "Human Res"
                // matches the description "humanres". Without an active local connection no search
                // is made and the product is rejected with -4.
                if (_gateway.getTarget(serviceCode, productCode) == -99)
                {
                    if (_gateway.localIsActive)
                    {
                        foreach (Schema.Product.Item item in _gateway.coreLocal.product.items)
                        {
                            if (productCode.Replace(" ", "").ToLower().Equals(item.description.getText().Replace(" ", "").ToLower()))
                            {
                                productCode = item.code;
                                foundProduct = true;
                                break;
                            }
                        }
                    }

                    if (!foundProduct)
                    {                        
                        information = information + "\r\nInvalid Product:" + productCode;
                        CmdLineLog(galrarix.Applications.Main.LogLevel.Error, "WritebackExecute", information);
                        Environment.ExitCode = -4;
                        WritebackStatusFile(outputFile, information);
                        return false;
                    }
                }

                // The writeback query is built with the product code resolved above, which may be
                // a description swapped for its code.
                queryItem = new Query.Command.Item(Query.QueryMode.Writeback, serviceCode, productCode, tableCode);

                // A super field value becomes an equality filter on the product's super field, but
                // only when that field is active. Otherwise the value is ignored.
                if (superFieldValue.Length > 0)
                {
                    galrarix.Types.Product.Item fromProduct;
                    _gateway.schema.product.GetItem(_userSessionID, serviceCode, productCode, out fromProduct);

                    if (fromProduct.superField.active)
                    {
                        queryItem.filter.Add(new Query.Command.FilterItem(fromProduct.superField.field.code, Query.Command.FilterOperator.Equal, superFieldValue));
                    }
                }

                Types.Writeback.DisplayList displayList = null;
                // The display list defines the table's columns and their order, hidden ones
                // included. The CSV mapping below depends on it.
                if (!_gateway.writeback.GetDisplayList(_userSessionID, queryItem, out displayList))
                {
                    information = information + "\r\nInvalid Details:" + tableCode;
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, "WritebackExecute", information);
                    Environment.ExitCode = -4;
                    WritebackStatusFile(outputFile, information);
                    return false;
                }

                int dataColumnCnt = 0;
                foreach (Types.Writeback.DisplayItem item in displayList.items)
                {
                    if (!item.isHidden && item.visible)
                    {
                        dataColumnCnt++;
                    }
                }

                bool fail = false;

                Types.Writeback.DataList dataList = new Types.Writeback.DataList(displayList);
                Types.Writeback.DataRecordItem record = null;

                bool hasHeader = true;

                // Without a header argument the first CSV line is treated as a header. When the
                // argument is given, IsYes decides.
                if (header.Length > 0)
                {
                    hasHeader = Library.Data.IsYes(header);
                }

                int line = 0;           //importin line number
                string delimiter = ",";

                object objNull = null;

                using (TextFieldParser parser = new TextFieldParser(inputFile))
                {
                    // Comma-delimited parsing with whitespace kept, so spaces around values reach
                    // the writeback unchanged.
                    parser.TextFieldType = FieldType.Delimited;
                    parser.SetDelimiters(new string[] { delimiter });
                    parser.TrimWhiteSpace = false;

                    while (!parser.EndOfData)
                    {
                        //Processing row
                        string[] fields = parser.ReadFields();
                        line++;

                        // Only the first record is skipped, and only when a header is expected.
                        if (hasHeader && line == 1)
                        {
                            continue;
                        }

                        // Each row gets one slot per display item, hidden columns included. Slots
                        // are preloaded with the item's default value where one is defined, so
                        // columns missing from the CSV keep their defaults.
                        record = new Types.Writeback.DataRecordItem();

                        for (int i = 0; i < dataList.displayList.items.Count; i++)
                        {
                            record.Add(objNull);

                            if (dataList.displayList.items[i].defaultValue.Length > 0)
                            {
                                record[i].value = dataList.displayList.items[i].defaultValue;
                            }
                        }

                        // CSV field i goes to the i-th display item that is visible and not
                        // hidden. For items [A visible, B hidden, C visible], field 0 maps to A
                        // and field 1 skips B and maps to C. Fields beyond the number of visible
                        // columns match nothing and are dropped.
                        for (int i = 0; i < fields.Length; i++)
                        {
                            int pos = -1;

                            for (int j = 0; j < dataList.displayList.items.Count; j++)
                            {
                                if (!dataList.displayList.items[j].isHidden && dataList.displayList.items[j].visible)
                                {
                                    pos++;
                                }

                                if (pos >= i)
                                {
                                    record[j].value = fields[i];
                                    break;
                                }
                            }
                        }

                        // Every row is collected in memory first, so Execute receives the whole
                        // file in one call.
                        dataList.records.Add(record);
                    }
                }

                if (fail)
                {                    
                    return false;
                }

                //dataList settings
                dataList.options.validateOnly = false;

                // Mode words are matched as case-insensitive substrings and combine freely. For
                // example, "Delete+Break" turns on deleteMode and breakOnFirstRowError together.
                // validateOnly was reset just above, so only "validate" in mode turns it on.
                if (mode.ToLower().Contains("delete"))
                {
                    dataList.options.deleteMode = true;
                }
                if (mode.ToLower().Contains("validate"))
                {
                    dataList.options.validateOnly = true;
                }
                if (mode.ToLower().Contains("break"))
                {
                    dataList.options.breakOnFirstRowError = true;
                }
                if (mode.ToLower().Contains("uniquekey"))
                {
                    dataList.options.deleteBasedUniqueKeysOnly = true;
                }
                if (mode.ToLower().Contains("identity"))
                {
                    dataList.options.deleteBasedIdentityOnly = true;
                }

                Types.Writeback.StatusList status;
                // When Execute reports failure, the error count is logged. Each status item
                // becomes one "Row: r Col: c Error: text" line in the output file, which replaces
                // the context text written on the other failure paths.
                if (!_gateway.writeback.Execute(_userSessionID, dataList, out status))
                {
                    CmdLineLog(galrarix.Applications.Main.LogLevel.Error, "WritebackExecute", information + "\r\nError Count: " + status.items.Count.ToString());

                    StringBuilder buffer = new StringBuilder(10000);

                    foreach (Types.Writeback.StatusItem item in status.items)
                    {
                        buffer.Append("Row: " + item.rowIndex.ToString() + " Col: " + item.colIndex.ToString() + " Error: " + item.description + "\r\n");
                    }

                    WritebackStatusFile(outputFile, buffer.ToString());

                    Environment.ExitCode = -5;
                    return false;
                }

                // Success writes exactly "OK" to the status file. The records-affected count goes
                // only to the debug log.
                WritebackStatusFile(outputFile, "OK");
                galrarix.Debug.Log.Information("WritebackExecute OK\r\n" + information + "\r\nRecords Affected: " + status.recordsAffected.ToString());

                Environment.ExitCode = 0;
                return true;
            }
            catch (Exception exception)
            {
                // Any exception inside the try block gives -99, and its message is added to the
                // context text in both the log and the status file.
                Environment.ExitCode = -99;

                information = information + "\r\n" + exception.Message;
                CmdLineLog(galrarix.Applications.Main.LogLevel.Error, "WritebackExecute", information);
                WritebackStatusFile(outputFile, information);

                return false;
            }
            finally
            {
                // Shutdown runs on every path, including the early returns from failed startup,
                // logon and product lookups.
                Shutdown();
            }
        }

        /// <summary>
        /// Builds a detail query on "ADVW"/"HumResShi" with an Equal filter and an In filter on
        /// "/StaTim", both using 37051. It runs the query with debug enabled and reads back the
        /// generated SQL text. It uses _gateway and _userSessionID without starting up or logging
        /// on, so both must already be set.
        /// </summary>
        public void QueryTest()
        {
            galrarix.Query.Command.Item item = new galrarix.Query.Command.Item();
            item = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "ADVW", "HumResShi");

            item.output.items.Add(new galrarix.Query.Command.OutputItem("/StaTim"));
            item.filter.items.Add(new galrarix.Query.Command.FilterItem("/StaTim", galrarix.Query.Command.FilterOperator.Equal, "37051"));

            galrarix.Query.Command.FilterItem item1 = new galrarix.Query.Command.FilterItem("/StaTim", galrarix.Query.Command.FilterOperator.In, (double)1);
            item1.items.Add(new galrarix.Query.Command.FilterValue((double)37051));

            item.filter.Add(item1);

            item.debug = true;

            galrarix.Query.Data.Results results;
            _gateway.query.Execute(_userSessionID, item, out results);

            String buffer = results.debug.sqlCommand;
        }

        /// <summary>
        /// Passes a null query so the ref overload loads the starting query from _openFile or from
        /// the saved last query.
        /// </summary>
        public bool WindowQuery()
        {
            galrarix.Query.Command.Item item = null;
            return (WindowQuery(ref item));
        }

        /// <summary>
        /// Opens the query builder dialog and returns true only when the user confirms with OK. On
        /// that path queryItem holds the confirmed query. The last confirmed query with at least
        /// one output is saved to a temp file and reloaded on the next call.
        /// </summary>
        public bool WindowQuery(ref galrarix.Query.Command.Item queryItem)
        {
            try
            {
                // App.ID is set before StartUp and Logon, as in the other Window methods.
                App.ID = App.AppID.QueryBuilder;

                if (!StartUp()) return false;

                if (Logon())
                {
                    Types.Query.Resolver.Delegate resolveDelegate = new Types.Query.Resolver.Delegate(galrarix.Applications.Main.ResolveValues, "=", "'=", "{=");
                    galrarix.Windows.UserControls.QueryDefineAdditionalModes obTruthConditions = new galrarix.Windows.UserControls.QueryDefineAdditionalModes(resolveDelegate);

                    obTruthConditions.showOnlyCloseButton = true;

                    // md_lastQuery.xml sits in the temp folder for this instance's idNo. It is
                    // read below when no file was given and written when the dialog is confirmed.
                    String tempFullPath = Files.TempFolderGet(App.instance.idNo, true, @"") + @"md_lastQuery.xml";
                    // A non-empty _openFile takes priority over the saved last query, even when
                    // that file does not exist. In that case queryItem stays null. A query passed
                    // in by the caller is never replaced.
                    if (_openFile.Length > 0)
                    {
                        try
                        {
                            if (queryItem == null)
                            {
                                if (System.IO.File.Exists(_openFile))
                                {
                                    galrarix.Query.Command.Item fromItem = new galrarix.Query.Command.Item();
                                    fromItem = fromItem.SerializeFileRead(_openFile);
                                    queryItem = fromItem;
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            if (queryItem == null)
                            {
                                if (System.IO.File.Exists(tempFullPath))
                                {
                                    galrarix.Query.Command.Item fromItem = new galrarix.Query.Command.Item();
                                    fromItem = fromItem.SerializeFileRead(tempFullPath);
                                    queryItem = fromItem;

                                    // A reloaded last query is validated at product level. If it
                                    // no longer fits the current data model, it is replaced by a
                                    // detail query on "System"/"Company".
                                    if(!_gateway.query.Validate(_userSessionID, ref queryItem, galrarix.Query.ValidLevel.Product))
                                    {                                     
                                        queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "Company");
                                    }
                                }
                            }
                        }
                        catch { }
                    }

                    galrarix.Windows.Query.QueryMain displayQuery = new Windows.Query.QueryMain(_gateway, _userSessionID, queryItem, obTruthConditions);

                    // The loop lets the dialog be shown again after an exception without leaving
                    // the method.
                    while (true)
                    {
                        try
                        {
                            if (displayQuery.ShowDialog() == DialogResult.OK)
                            {
                                queryItem = displayQuery._queryItem;

                                // When an extension compile product code is set, confirming the
                                // dialog does not save the query. Instead the matching local
                                // product is written next to its metadata image file, with
                                // "Image.bin" in the name replaced by "Image.ext"; for example
                                // "SalesImage.bin" becomes "SalesImage.ext". This needs an active
                                // local connection.
                                if (galrarix.App.extensionCompileProductCode.Length > 0)
                                {
                                    if (!_gateway.localIsActive)
                                    {
                                        MessageBox.Show("Please setup an local Client Setup connection", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    else
                                    {
                                        galrarix.Schema.Product.Item findProduct;
                                        if (!_gateway.coreLocal.product.FindCodeFuzzy(galrarix.App.extensionCompileProductCode, out findProduct))
                                        {
                                            MessageBox.Show("Can not find Product " + findProduct + "!!", "Please use Datamodel Installer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        }
                                        else
                                        {
                                            Serialize.BinaryFileWrite(findProduct.fileNameMetaDataBinaryImage.Replace("Image.bin", "Image.ext"), findProduct, true);
                                        }
                                    }
                                }
                                else
                                {
                                    // Only a query with at least one output item is saved, so an
                                    // empty query does not overwrite the previous last query.
                                    // Write errors are ignored.
                                    if (queryItem != null && queryItem.output != null && queryItem.output.items != null && queryItem.output.items.Count > 0)
                                    {
                                        try
                                        {
                                            queryItem.SerializeFileWrite(tempFullPath);
                                        }
                                        catch { }
                                    }
                                }

                                // This is the only path that returns true.
                                return true;
                            }
                            else
                            {
                                // Any dialog result other than OK leaves the loop and falls
                                // through to return false.
                                break;
                            }
                        }
                        catch (Exception exception)
                        {
                            Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);

                            // The dialog's current query is copied out before asking. Answering
                            // Yes shows the same dialog instance again, and No or Cancel returns
                            // false.
                            queryItem = displayQuery._queryItem;

                            if (MessageBox.Show("Sorry about the error that occurred in the Query Builder. Do you want to reload it?", "Sorry", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                continue;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception exception)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Opens the dashboard page lookup with _openFile passed on to it. The method returns false
        /// on every path, so only the dialog's own effects matter.
        /// </summary>
        public bool WindowDashboardPages()
        {
            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (!StartUp()) return false;

                if (Logon())
                {
                    galrarix.Windows.Lookup.DashPage displayQuery = new galrarix.Windows.Lookup.DashPage(_gateway, _userSessionID, "");
                    displayQuery._openFile = _openFile;

                    displayQuery.ShowDialog();
                }

                return false;
            }
            catch (Exception exception)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Splits uniqueCode into a group and a code and looks up that published report with an
        /// empty service code. It is displayed only when found. Otherwise nothing is shown. The
        /// result is false on every path.
        /// </summary>
        public bool WindowQueryPublisher(string uniqueCode)
        {
            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (!StartUp()) return false;

                string serviceCode = "";
                if (Logon())
                {
                    galrarix.Windows.Localization localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    PageReportViewer displayQuery = new PageReportViewer(_gateway, _userSessionID, serviceCode, localization);

                    Query.Publish.Item queryPublishItem = new Query.Publish.Item();
                    if (_gateway.query.PublishFind(_userSessionID, serviceCode, Query.Library.Publish.GetGroup(uniqueCode), Query.Library.Publish.GetCode(uniqueCode), out queryPublishItem))
                    {
                        displayQuery.Display(queryPublishItem);
                    }
                }

                return false;
            }
            catch (Exception exception)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Opens the publisher lookup with _openFile passed on to it. Like the other window
        /// launchers it always returns false and shuts down in finally.
        /// </summary>
        public bool WindowQueryPublisher()
        {
            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (!StartUp()) return false;

                if (Logon())
                {
                    galrarix.Windows.Lookup.QueryPublish displayQuery = new galrarix.Windows.Lookup.QueryPublish(_gateway, _userSessionID, null);
                    displayQuery._openFile = _openFile;
                    displayQuery.ShowDialog();
                }

                return false;
            }
            catch (Exception exception)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Uses the Studio application ID, unlike the query builder windows. The open file is
        /// passed to the constructor rather than set as a field afterwards.
        /// </summary>
        public bool WindowStudioFoundry()
        {
            try
            {
                App.ID = App.AppID.Studio;

                if (!StartUp()) return false;

                if (Logon())
                {
                    galrarix.Windows.Foundry displayQuery = new Windows.Foundry(_gateway, _userSessionID, _openFile);
                    displayQuery.ShowDialog();
                }

                return false;
            }
            catch (Exception exception)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// When several sources are active, the user first picks a service connection, and
        /// cancelling that choice returns false before any lookup opens. With a single source the
        /// empty service code is passed on.
        /// </summary>
        public bool WindowQueryReportRows()
        {
            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (!StartUp()) return false;

                if (Logon())
                {
                    string serviceCode = "";
                    if (_gateway.MultipleSourcesActive())
                    {
                        galrarix.Windows.Lookup.Service serviceRequest = new galrarix.Windows.Lookup.Service(_gateway, _userSessionID, serviceCode, _localization);
                        galrarix.Windows.Localization localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                        serviceRequest.Text = localization.GetText("ServiceConnectionSelect");

                        if (serviceRequest.ShowDialog() != DialogResult.OK)
                        {
                            return false;
                        }

                        serviceCode = serviceRequest.serviceCode;
                    }

                    galrarix.Windows.Lookup.ReportRows displayQuery = new galrarix.Windows.Lookup.ReportRows(_gateway, _userSessionID, null, serviceCode);
                    displayQuery._openFile = _openFile;
                    displayQuery.ShowDialog();
                }

                return false;
            }
            catch (Exception exception)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Follows the same service selection step as WindowQueryReportRows, then opens the global
        /// properties dialog for the chosen or empty service code. It returns false on every path.
        /// </summary>
        public bool WindowSystemProperties()
        {
            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (!StartUp()) return false;

                if (Logon())
                {
                    string serviceCode = "";
                    if (_gateway.MultipleSourcesActive())
                    {
                        galrarix.Windows.Lookup.Service serviceRequest = new galrarix.Windows.Lookup.Service(_gateway, _userSessionID, serviceCode, _localization);
                        galrarix.Windows.Localization localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                        serviceRequest.Text = localization.GetText("ServiceConnectionSelect");

                        if (serviceRequest.ShowDialog() != DialogResult.OK)
                        {
                            return false;
                        }

                        serviceCode = serviceRequest.serviceCode;
                    }

                    galrarix.Windows.Misc.GlobalProperties displayQuery = new galrarix.Windows.Misc.GlobalProperties(_gateway, _userSessionID, serviceCode, _localization);
                    displayQuery.ShowDialog();
                }

                return false;
            }
            catch (Exception exception)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }
    }
}
