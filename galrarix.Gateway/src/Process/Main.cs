/*
 * Runs a named process for a product, either inside this client or through a remote service, and
 * reports the result as a Status packet. Execute asks the gateway for a target index. -99 is
 * rejected, -1 takes the local path through the local core's product, and any other value indexes
 * _gateway.coreRemote.items. On both paths the module code picks one of three routes. Include
 * files are copied or downloaded to a temp folder, then shown as an RDL report or opened by the
 * shell. URLs are expanded, checked as http or https and opened. Scripted process items run server
 * side or through client-side compiled script objects called by reflection. Most failures are
 * logged through Debug.Log.ShowError and returned in the status rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace galrarix.Gateway.Process
{
    /// <summary>
    /// Holds one gateway reference and two host-window objects, and runs processes on request; it
    /// keeps no other state between calls.
    /// </summary>
    public class Main
    {
        /// <summary>
        /// The owning gateway, used for service target lookup, for the local and remote cores, and
        /// as the first argument passed to script objects' SetMainObjects.
        /// </summary>
        private galrarix.Gateway.Main _gateway;

        /// <summary>
        /// Copied into the local client-side process context. The eval contexts and the remote
        /// client path read the same-named fields through _gateway.process instead. Nothing in this
        /// class assigns it.
        /// </summary>
        public object applicationObject;
        /// <summary>
        /// Handled like applicationObject: the local client-side context takes this field, and the
        /// eval contexts take the one on _gateway.process.
        /// </summary>
        public object applicationParentWin;

        /// <summary>
        /// Only stores the gateway; Execute can be called right after construction.
        /// </summary>
        public Main(galrarix.Gateway.Main gateway)
        {
            _gateway = gateway;
        }

        /// <summary>
        /// Rewrites the Service attribute in a text file so it carries serviceCode. It acts only
        /// when one of the five listed forms is present, each with a space on both sides of the
        /// attribute. The whole file is read into memory and written back in one go. Any read or
        /// write exception is swallowed, so the caller cannot tell whether the file changed.
        /// </summary>
        private void ExecuteAdjustServiceCodeFirst(String destinationFileName, string serviceCode)
        {
            try
            {
                String fileBuffer = "";

                String sService1 = " Service=\"\" ";
                String sService2 = " Service=\"localhost\" ";
                String sService3 = " Service=\"001\" ";
                String sService4 = " Service=\"002\" ";
                String sService5 = " Service=\"003\" ";
                using (StreamReader sr = File.OpenText(destinationFileName)) { fileBuffer = sr.ReadToEnd(); }
                // Files that contain none of the forms are not rewritten at all.
                if (fileBuffer.Contains(sService1) || fileBuffer.Contains(sService2) || fileBuffer.Contains(sService3) || fileBuffer.Contains(sService4) || fileBuffer.Contains(sService5))
                {
                    String sService6 = " Service=\"" + serviceCode + "\" ";
                    // Replacement is done in two steps. First, the four non-empty forms become the
                    // empty form; then every empty form becomes the target. For example, `
                    // Service="localhost" ` turns into ` Service="" ` and then into `
                    // Service="ABC" ` when serviceCode is ABC.
                    fileBuffer = fileBuffer.Replace(sService2, sService1);
                    fileBuffer = fileBuffer.Replace(sService3, sService1);
                    fileBuffer = fileBuffer.Replace(sService4, sService1);
                    fileBuffer = fileBuffer.Replace(sService5, sService1);
                    // This has to run last. If it ran before the four lines above, the forms they
                    // produce would stay empty.
                    fileBuffer = fileBuffer.Replace(sService1, sService6);
                    using (StreamWriter dstFile = new StreamWriter(destinationFileName)) { dstFile.Write(fileBuffer); }
                }
            }
            catch { }
        }

        /// <summary>
        /// Unpacks an RDL zip next to itself and opens its report in the viewer. The zip comment
        /// must hold the report's file name inside the archive. The folder name is the path with
        /// every ".zip" removed, plus "_RDL". For example, C:\t\SL_P_ab.zip unpacks to
        /// C:\t\SL_P_ab_RDL.
        /// </summary>
        private void ExecuteRdlFile(galrarix.Types.Scripting.Packet.CallProcess callProcess, String destinationFileName)
        {
            String folder = destinationFileName.Replace(".zip", "") + "_RDL";
            String zipComment = Library.Zip.GetComment(destinationFileName);
            // If the first decompression throws, it is retried once with different flag arguments.
            // A failure of the retry is not caught here and goes to the caller.
            try { Library.Zip.DecompressFolder(destinationFileName, folder, "", true); }
            catch { Library.Zip.DecompressFolder(destinationFileName, folder, "", false, true); }

            // The comment is joined to the folder with a backslash, so it is treated as a path
            // relative to the unpack folder.
            String rdlFileName = folder + @"\" + zipComment;
            // Each file the library lists for the folder goes through the service-code rewrite
            // before the viewer opens. This way the report definitions refer to the caller's
            // service.
            foreach (Object o in Library.Files.FolderGetFiles(folder, false)) { this.ExecuteAdjustServiceCodeFirst(o.ToString(), callProcess.serviceCode); }
            // The viewer gets designer mode only when the running application is the Solutions
            // app.
            Boolean isDesigner = (App.ID == App.AppID.Solutions);
            new galrarix.Eval.Library().RdlReportViewerWindow(_gateway, callProcess.userSessionID, rdlFileName, "", isDesigner);
        }

        /// <summary>
        /// Both include-file methods call this for .xrp files and then set the status to true once
        /// it returns.
        /// </summary>
        private void ExecuteExplorerFile(galrarix.Types.Scripting.Packet.CallProcess callProcess, String destinationFileName)
        {
        }

        private static Boolean IsWebAddress(String url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
        /// <summary>
        /// Finds one include file in the local product and opens it. The hierarchy is flattened and
        /// searched in order, and the first IncludeFile node that matches wins. With [FileID],
        /// processItemCode is matched as a Guid against the item ID; with [FileCode], it is matched
        /// case-insensitively against the item code. The file is copied to a temp path, then sent
        /// to the explorer handler, the RDL viewer or the shell. The caller's status object is
        /// filled in and returned.
        /// </summary>
        private galrarix.Types.Scripting.Packet.Status ExecuteIncludeFileFromLocalClient(galrarix.Types.Scripting.Packet.CallProcess callProcess, galrarix.Schema.Product.Item productItem, galrarix.Types.Scripting.Packet.Status processStatus)
        {
            List<galrarix.Schema.Hierarchy.Node> nodes = productItem.includeFiles.hierarchy.GetFlatList();
            // The parsed Guid is used only for the [FileID] comparison.
            Guid iid = Library.Data.ValGuid(callProcess.processItemCode);
            foreach (galrarix.Schema.Hierarchy.Node n in nodes)
            {
                if (n.category == galrarix.Schema.Hierarchy.Category.IncludeFile)
                {
                    if ((callProcess.processModuleCode.Equals("[FileID]", StringComparison.OrdinalIgnoreCase) && n.includeFile.item != null && n.includeFile.item.ID.Equals(iid)) || (callProcess.processModuleCode.Equals("[FileCode]", StringComparison.OrdinalIgnoreCase) && n.includeFile.item.code.Equals(callProcess.processItemCode, StringComparison.OrdinalIgnoreCase)))
                    {
                        galrarix.Schema.IncludeFile.Item f = n.includeFile.item;
                        // The temp name comes from the file's ID, not its name, so repeated runs
                        // overwrite the same copy. For example, product P1 and ID 1a2b… give
                        // "SL_P1_" plus the groomed ID with all dots removed.
                        String destinationFileName = Library.Files.TempFolderGet(App.instance.idNo, true, "JalraNex") + "SL_" + callProcess.productCode + "_" + Library.Strings.CodeGroomForInvalidChars(f.ID.ToString()).Replace(".", "");
                        String sourceFileName = productItem.includeFiles.GetInternalFilePath(f, false);
                        // Path.GetExtension returns only the last extension. A stored file
                        // "rep.rdl.zip" therefore gives a copy ending in ".zip", which
                        // ExecuteRdlFile strips again when it builds its folder name.
                        String sfExtension = Path.GetExtension(sourceFileName);
                        if (sfExtension.Length > 0) { destinationFileName += sfExtension; }
                        try
                        {
                            // The old copy is deleted first because File.Copy without the
                            // overwrite flag throws when the target exists. A copy still open in
                            // another program makes the delete fail here.
                            if (File.Exists(destinationFileName)) { File.Delete(destinationFileName); }
                            File.Copy(sourceFileName, destinationFileName);
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the delete or the copy lands here, and its own
                            // message is appended. The status keeps its status flag unchanged and
                            // only gains this error message.
                            processStatus.errorMessage = "Looks like the file is already open and locked\r\n\r\n" + ex.Message;
                            Debug.Log.ShowError("File Access Error", processStatus.errorMessage);
                            return processStatus;
                        }
                        // The file type is decided from the include file's stored name, not from
                        // the temp copy.
                        if (f.fileName.EndsWith(".xrp", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ExecuteExplorerFile(callProcess, destinationFileName);
                            processStatus.errorMessage = "";
                            processStatus.status = true;
                            return processStatus;
                        }
                        else if (f.fileName.EndsWith(".rdl.zip", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ExecuteRdlFile(callProcess, destinationFileName);
                            processStatus.errorMessage = "";
                            processStatus.status = true;
                            return processStatus;
                        }
                        // Every other file type goes to the operating system shell, which opens it
                        // with the program associated with its extension. The status becomes true
                        // as soon as the start returns; nothing waits for that program. If the
                        // start throws, the exception reaches the catch in Execute.
                        System.Diagnostics.ProcessStartInfo pi = new ProcessStartInfo(destinationFileName);
                        pi.UseShellExecute = true;
                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                        System.Diagnostics.Process.Start(pi);
                        processStatus.status = true;
                        return processStatus;
                    }
                }
            }
            // Reached only when no node matched. The status's status flag is left unchanged here
            // and only the error message is set.
            Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Can not find process include file '" + callProcess.processItemCode + "' in Product " + productItem.descriptionUnique);
            processStatus.errorMessage = "Invalid Client Side Process File ID or Code '" + callProcess.processItemCode + "' in Product " + callProcess.productCode;
            return processStatus;
        }
        /// <summary>
        /// Opens an include file held by the remote service at index. It first scans a temp folder
        /// for a file named "SL_&lt;product&gt;_&lt;groomed code&gt;" with any extension and
        /// created within the last hour. If it finds one, that copy is reused. Otherwise the file
        /// is requested through the remote proxy and written to disk. The file is then routed by
        /// its local name, just as in the local method.
        /// </summary>
        private galrarix.Types.Scripting.Packet.Status ExecuteIncludeFileFromRemoteService(galrarix.Types.Scripting.Packet.CallProcess callProcess, Int32 index, galrarix.Types.Scripting.Packet.Status processStatus)
        {

            // The base name is built from processItemCode, which holds the file ID or code, with
            // invalid characters groomed away and dots removed.
            String destinationFileName = "SL_" + callProcess.productCode + "_" + Library.Strings.CodeGroomForInvalidChars(callProcess.processItemCode).Replace(".", "");
            Boolean loadFromResource = true;
            // The cache scan and the download below call TempFolderGet with different last
            // arguments.
            String temp = Library.Files.TempFolderGet(App.instance.idNo, true, "");
            foreach (Object o in Library.Files.FolderGetFiles(temp, destinationFileName + ".*"))
            {
                // Creation time must fall inside the last hour. For example, a copy created at
                // 10:15 is reused at 11:00 but not at 11:20, when a fresh download happens
                // instead.
                if (File.GetCreationTime(o.ToString()) >= System.DateTime.Now.AddHours(-1))
                {
                    // A recent .xrp copy stops the scan but leaves loadFromResource true, so .xrp
                    // files are downloaded again every time. Either way, the first recent match
                    // ends the loop.
                    if (o.ToString().EndsWith(".xrp", StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                    else
                    {
                        loadFromResource = false;
                        destinationFileName = o.ToString();
                        break;
                    }
                }
            }
            if (loadFromResource)
            {
                destinationFileName = Library.Files.TempFolderGet(App.instance.idNo, true, "JalraNex") + destinationFileName;
                // The request always carries "FileID:" plus the item code as its key. For
                // [FileCode] calls, the code is also set in req.code, so the service can look the
                // file up by code.
                galrarix.Schema.Resource.ResourceRequest req = new galrarix.Schema.Resource.ResourceRequest(galrarix.Schema.Resource.Category.File, "FileID:" + callProcess.processItemCode);
                req.productCode = callProcess.productCode;
                if (callProcess.processModuleCode.Equals("[FileCode]", StringComparison.OrdinalIgnoreCase))
                {
                    req.code = callProcess.processItemCode;
                }
                // Checks that the proxy is alive before the call on the next line uses it.
                _gateway.coreRemote.items[index].ProxyAliveCheck();
                // The reply is a byte array, deserialized with the request's own compressData flag
                // so both sides agree on compression.
                galrarix.Schema.Resource.Item response = (galrarix.Schema.Resource.Item)Library.Serialize.BinaryArrayRead(_gateway.coreRemote.items[index].proxy.IncludeFileGet(req), req.compressData);
                if (response.result.status != galrarix.Schema.Resource.Status.OK)
                {
                    processStatus.errorMessage = "Error on getting include file " + callProcess.processItemCode + " in Product " + callProcess.productCode + "\r\n" + response.result.message;
                    Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, processStatus.errorMessage);
                    return processStatus;
                }
                // On success, the reply's message text supplies the file extension. For example,
                // the message "rep.rdl.zip" appends ".zip".
                String sfExtension = Path.GetExtension(response.result.message);
                if (sfExtension.Length > 0) { destinationFileName += sfExtension; }
                try
                {
                    // A write failure gets the same "locked" message as the local path, whatever
                    // the actual cause.
                    Library.Serialize.BinaryFileWriteAsByteArray(destinationFileName, response.result.buffer);
                }
                catch (Exception ex)
                {
                    processStatus.errorMessage = "Looks like the file is already open and locked\r\n\r\n" + ex.Message;
                    Debug.Log.ShowError("File Access Error", processStatus.errorMessage);
                    return processStatus;
                }
            }
            // The name tested here is either the reused cached path or the fresh download path.
            if (destinationFileName.EndsWith(".xrp", StringComparison.OrdinalIgnoreCase))
            {
                this.ExecuteExplorerFile(callProcess, destinationFileName);
                processStatus.status = true;
                return processStatus;
            }
            else if (destinationFileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                // A zip counts as an RDL package only when its comment ends in ".rdl", and that
                // test is case-sensitive. Other zips fall through to the shell.
                String zipComment = Library.Zip.GetComment(destinationFileName);
                if (zipComment.EndsWith(".rdl"))
                {
                    this.ExecuteRdlFile(callProcess, destinationFileName);
                    processStatus.errorMessage = "";
                    processStatus.status = true;
                    return processStatus;
                }
            }
            // Files that are neither .xrp nor RDL zips are opened by the shell, and success is
            // reported as soon as the start returns.
            System.Diagnostics.ProcessStartInfo pi2 = new ProcessStartInfo(destinationFileName);
            pi2.UseShellExecute = true;
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            System.Diagnostics.Process.Start(pi2);
            processStatus.status = true;
            return processStatus;

        }

        /// <summary>
        /// Convenience overload that packs the separate arguments into a CallProcess packet and
        /// runs it through the main Execute.
        /// </summary>
        public galrarix.Types.Scripting.Packet.Status Execute(System.Guid userSessionID, String serviceCode, String productCode, String processModuleCode, String processItemCode, Boolean serverSide, System.Collections.ArrayList args)
        {
            galrarix.Types.Scripting.Packet.CallProcess p = new galrarix.Types.Scripting.Packet.CallProcess(userSessionID, serviceCode, productCode, processModuleCode, processItemCode, serverSide, args);
            return this.Execute(p);
        }

        /// <summary>
        /// Runs a process and returns a Status describing the outcome. Remote server-side calls
        /// return the status the service sends back; the local path and remote client-side scripts
        /// return the status held in the context packet afterwards. Include-file and URL calls
        /// return the status object made below. Exceptions from any branch are caught and turned
        /// into an error status.
        /// </summary>
        public galrarix.Types.Scripting.Packet.Status Execute(galrarix.Types.Scripting.Packet.CallProcess callProcess)
        {
            galrarix.Types.Scripting.Packet.Status processStatus = new galrarix.Types.Scripting.Packet.Status();
            try
            {
                // -99 means the service code is rejected, -1 selects the local core, and any other
                // value indexes _gateway.coreRemote.items.
                Int32 cSharpRuntimeIndex = _gateway.getTarget(callProcess.serviceCode, callProcess.productCode);
                if (cSharpRuntimeIndex == -99)
                {
                    processStatus.errorCode = "" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                    processStatus.errorMessage = "Invalid Service Code " + callProcess.serviceCode;
                    processStatus.status = false;
                    return processStatus;
                }
                Boolean serverSide = callProcess.serverSide;
                if (cSharpRuntimeIndex == -1)
                {
                    galrarix.Schema.Product.Item productItem;
                    // Local path: the product must exist in the local core under its unique code.
                    if (!_gateway.coreLocal.product.FindCodeUnique(callProcess.productCode, out productItem))
                    {
                        Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Product code '" + callProcess.productCode + "' is invalid");
                        processStatus.errorMessage = "Invalid Product Code " + callProcess.productCode;
                        return processStatus;
                    }
                    galrarix.Schema.Process.Module processModule;
                    galrarix.Schema.Process.Item processItem;
                    if (serverSide)
                    {
                        // On the server side, the module code is looked up directly. [FileID],
                        // [FileCode] and [URL] get no special handling there.
                        if (!productItem.processServerSide.FindCode(callProcess.processModuleCode, out processModule))
                        {
                            Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Can not find process module " + callProcess.processModuleCode + " in Product " + productItem.descriptionUnique);
                            processStatus.errorMessage = "Invalid Server Side Process Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode;
                            return processStatus;
                        }
                    }
                    else
                    {
                        // These module codes are checked before the product's own client modules,
                        // so a client module with one of these names is never reached.
                        if (callProcess.processModuleCode.Equals("[FileID]", StringComparison.OrdinalIgnoreCase) || callProcess.processModuleCode.Equals("[FileCode]", StringComparison.OrdinalIgnoreCase))
                        {
                            // ################################################################################
                            // ################################################################################
                            // ######## LOCAL INCLUDE FILE CODES STARTS #######################################
                            // ################################################################################      
                            // ################################################################################      
                            return this.ExecuteIncludeFileFromLocalClient(callProcess, productItem, processStatus);
                            // ################################################################################      
                            // ################################################################################      
                            // ######## LOCAL INCLUDE FILE CODES ENDS #########################################
                            // ################################################################################      
                            // ################################################################################
                        }
                        else if (callProcess.processModuleCode.Equals("[URL]", StringComparison.OrdinalIgnoreCase))
                        {
                            // For [URL] calls, processItemCode holds the URL itself, which may
                            // contain placeholders in braces.
                            String restUrl = callProcess.processItemCode;
                            if (restUrl.Contains("{"))
                            {
                                if (restUrl.Contains("{_System.Rest.URL}"))
                                {
                                    String thisRestURL = "";
                                    if (Client.Settings.EnvironmentService.active && Client.Settings.EnvironmentService.serviceItem != null)
                                    {
                                        thisRestURL = Client.Settings.EnvironmentService.serviceItem.restServiceExternalURL;
                                    }
                                    if (thisRestURL.Length == 0)
                                    {
                                        thisRestURL = galrarix.Query.Library.Publish.UrlBase("");
                                    }
                                    restUrl = restUrl.Replace("{_System.Rest.URL}", thisRestURL);
                                }
                                // Any other brace placeholders are resolved in place against the
                                // product, through the ref parameter.
                                Library.Resolver resolver = new Library.Resolver(productItem);
                                resolver.Parse(ref restUrl);
                            }
                            // The check runs on the expanded URL, so a placeholder that is left
                            // unresolved or resolves to a non-http value is rejected here.
                            if (!IsWebAddress(restUrl))
                            {
                                Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Invalid web address '" + restUrl + "' in Product " + productItem.descriptionUnique);
                                processStatus.errorMessage = "Invalid web address '" + restUrl + "' in Product " + callProcess.productCode;
                                return processStatus;
                            }
                            // The URL is used as the process file name. The status turns true once
                            // the start returns.
                            System.Diagnostics.Process p = new System.Diagnostics.Process();
                            p.StartInfo.FileName = restUrl;
                            p.Start();
                            processStatus.status = true;
                            return processStatus;
                        }
                        else if (productItem.processClientSide.FindCode(callProcess.processModuleCode, out processModule))
                        {

                        }
                        else
                        {
                            Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Can not find process module " + callProcess.processModuleCode + " in Product " + productItem.descriptionUnique);
                            processStatus.errorMessage = "Invalid Client Side Process Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode;
                            return processStatus;
                        }
                    }
                    // Server-side and ordinary client-side modules both reach this lookup of the
                    // item inside the module.
                    if (!processModule.FindCode(callProcess.processItemCode, out processItem))
                    {
                        Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Can not find process code '" + callProcess.processItemCode + "' in Product '" + productItem.descriptionUnique + "' module '" + processModule.code + "'");
                        processStatus.errorMessage = "Invalid Process Code '" + callProcess.processItemCode + "' in Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode;
                        return processStatus;
                    }
                    galrarix.Schema.Process.Event processEvent = new galrarix.Schema.Process.Event();
                    processEvent.ID = processItem.ID;
                    processEvent.processItem = processItem;
                    processEvent.module = processModule;

                    // The context carries the product, the caller's data and session, and a
                    // resolver bound to both. Process code reads its arguments through that
                    // resolver.
                    galrarix.Schema.Process.Context context = new galrarix.Schema.Process.Context(galrarix.Schema.Process.Category.Other);
                    context.productItem = productItem;

                    context.packet.data = callProcess.data;
                    context.packet.userSessionID = callProcess.userSessionID;
                    context.userSessionID = callProcess.userSessionID;
                    context.resolver = new Library.Resolver(callProcess.userSessionID, productItem);
                    // Resolver arguments are set only when the call carries data; otherwise the
                    // resolver keeps whatever it was built with.
                    if (callProcess.data != null)
                    {
                        context.resolver._args = callProcess.data.args;
                    }
                    Boolean itemProcessStatus=false;
                    if (serverSide)
                    {
                        itemProcessStatus = productItem.processServerSide.Execute(processEvent, productItem, null, context);
                    }
                    else
                    {
                        // The process context takes this instance's host fields, while the eval
                        // context below takes those on _gateway.process.
                        context.applicationObject = applicationObject;
                        context.applicationParentWin = applicationParentWin;

                        Context evalContext = new Context(callProcess.serviceCode, productItem.code, productItem.codeSub);
                        evalContext.applicationObject = _gateway.process.applicationObject;
                        evalContext.applicationParentWin = _gateway.process.applicationParentWin;
                        evalContext.userSessionID = callProcess.userSessionID;
                        evalContext.packet.userSessionID = callProcess.userSessionID;
                        // Each compiled script object that exists (C# and VB) first receives the
                        // gateway and the eval context through its SetMainObjects. Only then is
                        // the item executed, so script code can see both. SetMainObjects is found
                        // by name through reflection; if it is missing, the call throws and the
                        // outer catch reports it.
                        object[] objArrayParams = new object[] { _gateway, evalContext };
                        if (productItem.processClientSide.scripting.cSharp.dllObject != null)
                        {
                            productItem.processClientSide.scripting.cSharp.dllObject.GetType().GetMethod("SetMainObjects").Invoke(productItem.processClientSide.scripting.cSharp.dllObject, objArrayParams);
                        }
                        if (productItem.processClientSide.scripting.vBasic.dllObject != null)
                        {
                            productItem.processClientSide.scripting.vBasic.dllObject.GetType().GetMethod("SetMainObjects").Invoke(productItem.processClientSide.scripting.vBasic.dllObject, objArrayParams);
                        }
                        itemProcessStatus = productItem.processClientSide.Execute(processEvent, productItem, null, context);
                    }
                    // The returned status is the one in the context packet, which the process
                    // itself may have set, not the object created at the start.
                    processStatus = context.packet.status;
                    // The executor's false result is taken over the packet's success flag. A
                    // default message is added only when the process left none. For example,
                    // executor false with packet true and no message gives false plus the generic
                    // message; executor false with packet already false is returned unchanged.
                    if (!itemProcessStatus && processStatus.status)
                    {
                        processStatus.status = false;
                        if (processStatus.errorMessage.Length == 0)
                        {
                            processStatus.errorCode = "" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                            processStatus.errorMessage = "Process execution error occurred in Process Code '" + callProcess.processItemCode + "' in Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode + "\r\n";
                            processStatus.status = false;
                        }
                    }
                    return processStatus;
                }
                else
                {

                    if (serverSide)
                    {
                        // Remote server side: the whole CallProcess packet is serialized with
                        // compression and sent to the service, which runs the process there.
                        Byte[] arrayParam1 = galrarix.Library.Serialize.BinaryArrayWrite(callProcess, true);
                        _gateway.coreRemote.items[cSharpRuntimeIndex].ProxyAliveCheck();
                        Boolean itemProcessStatus = _gateway.coreRemote.items[cSharpRuntimeIndex].proxy.ProcessExecute(out Byte[] arrayParam2, arrayParam1);
                        // The status is replaced only when the service returns bytes; otherwise
                        // the status created at the start is checked and returned.
                        if (arrayParam2 != null)
                        {
                            processStatus = (galrarix.Types.Scripting.Packet.Status)Library.Serialize.BinaryArrayRead(arrayParam2, true);
                        }

                        // Same rule as the local path: the call's false result overrides a
                        // successful reply status, and a message is added only if the reply has
                        // none.
                        if (!itemProcessStatus && processStatus.status)
                        {
                            processStatus.status = false;
                            if (processStatus.errorMessage.Length == 0)
                            {
                                processStatus.errorCode = "" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                                processStatus.errorMessage = "Process execution error occurred in Process Code '" + callProcess.processItemCode + "' in Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode + "\r\n";
                                processStatus.status = false;
                            }
                        }
                        return processStatus;
                    }
                    else
                    {
                        galrarix.Types.Process.Module processModule;
                        galrarix.Schema.Manifest.ProductItem productManifestItem;
                        // Remote client side: the product comes from the remote entry's manifest,
                        // because there is no local product item for it.
                        if (!_gateway.coreRemote.items[cSharpRuntimeIndex].productManifest.FindCodeUnique(callProcess.productCode, out productManifestItem))
                        {
                            Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Product code '" + callProcess.productCode + "' is invalid");
                            processStatus.errorMessage = "Invalid Product Code " + callProcess.productCode;
                            return processStatus;
                        }
                        if (callProcess.processModuleCode.Equals("[FileID]", StringComparison.OrdinalIgnoreCase) || callProcess.processModuleCode.Equals("[FileCode]", StringComparison.OrdinalIgnoreCase))
                        {
                            // ################################################################################
                            // ################################################################################
                            // ######## REMOTE INCLUDE FILE CODES STARTS ######################################
                            // ################################################################################      
                            // ################################################################################   
                            return this.ExecuteIncludeFileFromRemoteService(callProcess, cSharpRuntimeIndex, processStatus);
                            // ################################################################################      
                            // ################################################################################   
                            // ######## REMOTE INCLUDE FILE CODES ENDS ########################################
                            // ################################################################################      
                            // ################################################################################
                        }
                        else if (callProcess.processModuleCode.Equals("[URL]", StringComparison.OrdinalIgnoreCase))
                        {
                            String restUrl = callProcess.processItemCode;
                            // Only the system REST placeholder is replaced, with the remote
                            // entry's external URL. No resolver runs on this path, so other braces
                            // stay in the text.
                            if (restUrl.Contains("{") && restUrl.Contains("{_System.Rest.URL}"))
                            {
                                restUrl = restUrl.Replace("{_System.Rest.URL}", _gateway.coreRemote.items[cSharpRuntimeIndex].externalRestUrl);
                            }
                            if (!IsWebAddress(restUrl))
                            {
                                Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Invalid web address '" + restUrl + "' in Product " + callProcess.productCode);
                                processStatus.errorMessage = "Invalid web address '" + restUrl + "' in Product " + callProcess.productCode;
                                return processStatus;
                            }
                            System.Diagnostics.Process p = new System.Diagnostics.Process();
                            p.StartInfo.FileName = restUrl;
                            p.Start();
                            processStatus.status = true;
                            return processStatus;
                        }
                        else if (productManifestItem.clientSide.process.FindCode(callProcess.processModuleCode, out processModule))
                        {

                        }
                        else
                        {
                            Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Can not find process module " + callProcess.processModuleCode + " in Product " + callProcess.productCode);
                            processStatus.errorMessage = "Invalid Client Side Process Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode;
                            return processStatus;
                        }
                        if (!processModule.FindCode(callProcess.processItemCode, out galrarix.Types.Process.Item processItem))
                        {
                            Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Can not find process code '" + callProcess.processItemCode + "' in Product '" + callProcess.productCode + "' module '" + processModule.code + "'");
                            processStatus.errorMessage = "Invalid Process Code '" + callProcess.processItemCode + "' in Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode;
                            return processStatus;
                        }
                        // A minimal product item (code, description, ID, codeSub) is built from
                        // the manifest so the context can describe the product.
                        galrarix.Schema.Process.Context context = new galrarix.Schema.Process.Context(galrarix.Schema.Process.Category.Other);
                        context.productItem = new galrarix.Schema.Product.Item(productManifestItem.code, productManifestItem.description);
                        context.productItem.ID = productManifestItem.ID;
                        context.productItem.codeSub = productManifestItem.codeSub;
                        context.packet.data = callProcess.data;
                        context.packet.userSessionID = callProcess.userSessionID;
                        context.userSessionID = callProcess.userSessionID;

                        context.applicationObject = _gateway.process.applicationObject;
                        context.applicationParentWin = _gateway.process.applicationParentWin;

                        Context evalContext = new Context(callProcess.serviceCode, productManifestItem.code, productManifestItem.codeSub);
                        evalContext.applicationObject = _gateway.process.applicationObject;
                        evalContext.applicationParentWin = _gateway.process.applicationParentWin;
                        evalContext.userSessionID = callProcess.userSessionID;
                        evalContext.packet.userSessionID = callProcess.userSessionID;
                        // The script runs in the manifest's client-side DLL objects rather than in
                        // a local product's script objects.
                        Boolean itemProcessStatus = this._ExecuteClientSideRemotingMode(cSharpRuntimeIndex, productManifestItem, processItem, context, evalContext);

                        processStatus = context.packet.status;
                        if (!itemProcessStatus && processStatus.status)
                        {
                            processStatus.status = false;
                            if (processStatus.errorMessage.Length == 0)
                            {
                                processStatus.errorCode = "" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                                // This message uses the codes of the resolved item and module
                                // instead of the codes passed in the call.
                                processStatus.errorMessage = "Process execution error occurred in Process Code '" + processItem.code + "' in Module '" + processModule.code + "' in Product " + callProcess.productCode + "\r\n";
                                processStatus.status = false;
                            }
                        }
                        return processStatus;
                    }
                }
            }
            catch (Exception e)
            {
                // A message already present in the status is kept. Otherwise one is built from the
                // call's codes and the exception text. Either way, the message is logged.
                if (processStatus == null) { processStatus = new galrarix.Types.Scripting.Packet.Status(); }
                if (processStatus.errorMessage.Length == 0)
                {
                    processStatus.errorCode = "" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                    processStatus.errorMessage = "Error occurred in Process Code '" + callProcess.processItemCode + "' in Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode + "\r\n";
                    processStatus.errorMessage += e.Message;
                    processStatus.status = false;
                }
                Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, processStatus.errorMessage);
                return processStatus;
            }
        }
        //
        // PRIVATE METHODS *******************************************
        //
        private Boolean _ExecuteClientSideRemotingMode(Int32 index, galrarix.Schema.Manifest.ProductItem productManifestItem, galrarix.Types.Process.Item processItem, galrarix.Schema.Process.Context context, Context evalContext)
        {
            // Runs one manifest process item in the product's VB or C# client DLL object, chosen
            // by the item's category. Each branch first calls SetMainObjects with the gateway and
            // eval context. It then finds the public method named by getMethodName and calls it
            // with a single new packet. The packet is built from the context's session, data and
            // host objects. Returns false for a missing DLL, an unknown category or any exception,
            // and true once the call returns.
            try
            {
                switch (processItem.category)
                {
                    case galrarix.Types.Process.Item.Category.VBasic:
                        try
                        {
                            // A missing VB DLL object is logged and the item is not run.
                            if (productManifestItem.clientSide.vBasicDll == null)
                            {
                                Debug.Log.ShowError("The Visual Basic Runtime DLL for Product '" + productManifestItem.codeUnique + "' could not be intiaised" + "\r\n" + "so process " + processItem.code + " can not be executed", "Please check that the product was installed correctly and that all application process were closed at the time.");
                                return false;
                            }
                            object[] objArrayParams = new object[] { _gateway, evalContext };
                            productManifestItem.clientSide.vBasicDll.GetType().GetMethod("SetMainObjects").Invoke(productManifestItem.clientSide.vBasicDll, objArrayParams);
                            // GetMethod returns null when no public method has this name, and
                            // invoking null throws. That exception lands in the catch below.
                            System.Reflection.MethodInfo method = productManifestItem.clientSide.vBasicDll.GetType().GetMethod(processItem.getMethodName());
                            object[] objArrayParams1 = new object[] { new galrarix.Types.Scripting.Packet.Main(context.userSessionID, context.packet.data, context.applicationObject, context.applicationParentWin) };
                            method.Invoke(productManifestItem.clientSide.vBasicDll, objArrayParams1);
                            // MethodInfo.Invoke copies ref and out arguments back into the array.
                            // Reading element 0 therefore picks up a packet the script replaced,
                            // and otherwise the same packet object.
                            context.packet = (galrarix.Types.Scripting.Packet.Main)objArrayParams1[0];
                            return true;
                        }
                        catch (Exception e)
                        {
                            String stackTrace = "";
                            // Exceptions thrown inside the script come wrapped by reflection, so
                            // the inner exception's message and stack trace are appended to the
                            // log.
                            if (e.InnerException != null) { stackTrace = e.InnerException.Message + "\r\n" + "\r\n" + e.InnerException.StackTrace; }
                            Debug.Log.ShowError("Visual Basic Runtime error in Product '" + productManifestItem.codeUnique + "' Script Process " + processItem.code, e.Message + "\r\n" + stackTrace);
                            return false;
                        }
                    case galrarix.Types.Process.Item.Category.CSharp:
                        try
                        {
                            // Same checks and steps as the VB branch, using the C# DLL object.
                            if (productManifestItem.clientSide.cSharpDll == null)
                            {
                                Debug.Log.ShowError("The CSharp Runtime DLL for Product '" + productManifestItem.codeUnique + "' could not be intiaised" + "\r\n" + "so process " + processItem.code + " can not be executed", "Please check that the product was installed correctly and that all application process were closed at the time.");
                                return false;
                            }
                            object[] objArrayParams = new object[] { _gateway, evalContext };
                            productManifestItem.clientSide.cSharpDll.GetType().GetMethod("SetMainObjects").Invoke(productManifestItem.clientSide.cSharpDll, objArrayParams);

                            System.Reflection.MethodInfo method = productManifestItem.clientSide.cSharpDll.GetType().GetMethod(processItem.getMethodName());
                            object[] objArrayParams1 = new object[] { new galrarix.Types.Scripting.Packet.Main(context.userSessionID, context.packet.data, context.applicationObject, context.applicationParentWin) };
                            method.Invoke(productManifestItem.clientSide.cSharpDll, objArrayParams1);
                            context.packet = (galrarix.Types.Scripting.Packet.Main)objArrayParams1[0];
                            return true;
                        }
                        catch (Exception e)
                        {
                            String stackTrace = "";
                            // The inner exception holds the script's own error; the outer message
                            // alone would only report the reflection wrapper.
                            if (e.InnerException != null) { stackTrace = e.InnerException.Message + "\r\n" + "\r\n" + e.InnerException.StackTrace; }
                            Debug.Log.ShowError("CSharp Runtime error in Product '" + productManifestItem.codeUnique + "' Script Process " + processItem.code, e.Message + "\r\n" + stackTrace);
                            return false;
                        }
                }
                // Categories other than VBasic and CSharp are not executed and count as a failure.
                return false;
            }
            catch (Exception e)
            {
                // Catches anything thrown outside the two inner try blocks, logs it under this
                // method's name and reports failure.
                Debug.Log.ShowError("" + System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message + "\r\n");
                return false;
            }
        }
    }
}
