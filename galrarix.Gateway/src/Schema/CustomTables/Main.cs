/*
 * Routes custom-table and custom-field requests either to the in-process core or to a remote core
 * through a proxy. The route is chosen on every call from the index the gateway returns for the
 * service code. An index of -1 builds a galrarix.Schema.CustomTable.Main or CustomField.Main over
 * the gateway's coreLocal and delegates the call to it. Any other index selects an entry of
 * coreRemote.items: its proxy is checked first, inputs are serialized with
 * Serialize.XmlBinaryWrite and results are read back with XmlBinaryRead. Each public method
 * catches exceptions and turns them into a false or Status.Error result with a message naming the
 * class and method. Fetching a product image is the most involved path: locally it copies the
 * product and resolves description placeholders, and remotely it polls an async job before falling
 * back to a synchronous call.
 */
using System;
using System.IO;
using galrarix.Library;

namespace galrarix.Gateway
{
    namespace Schema.CustomTables
    {
        /// <summary>
        /// Gateway facade for custom tables. It keeps no state of its own beyond the gateway
        /// reference, so each call makes a fresh local CustomTable or CustomField object, or uses
        /// the remote entry chosen for that call.
        /// </summary>
        public class Main
        {
            /// <summary>
            /// Shared by every method and set only by the constructor. It supplies getTarget,
            /// coreLocal and coreRemote. If it is null, the first getTarget call throws inside each
            /// method's try, and the method reports the failure through errorMessage.
            /// </summary>
            Gateway.Main _gateway = null;
            public Main(galrarix.Gateway.Main gateway)
            {
                _gateway = gateway;

            }
            /// <summary>
            /// Returns the custom table list. customTableList is set to an empty list before the
            /// try, so a remote false or a caught exception still leaves the caller with a
            /// non-null, empty list.
            /// </summary>
            public bool ListGet(Guid userSessionID, string serviceCode, out galrarix.Schema.CustomTable.List customTableList, out string errorMessage)
            {
                errorMessage = "";
                customTableList = new galrarix.Schema.CustomTable.List();
                try
                {
                    // A value of -1 selects the local core. Any other value is used directly as an
                    // index into coreRemote.items.
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomTable.Main customTable = new galrarix.Schema.CustomTable.Main(_gateway.coreLocal);

                        return customTable.ListGet(out customTableList, out errorMessage);
                    }

                    // Runs before every use of the proxy in this class, so each remote call starts
                    // with the alive check on the same items[target] entry.
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    byte[] customTableStream = null;
                    if (_gateway.coreRemote.items[target].proxy.CustomTableListGet(out customTableStream, out errorMessage, userSessionID))
                    {

                        // The proxy returns the list as a byte buffer, which is read back into a
                        // CustomTable.List. A buffer that fails to deserialize throws and ends in
                        // the catch below.
                        customTableList = (galrarix.Schema.CustomTable.List)Serialize.XmlBinaryRead(customTableStream, typeof(galrarix.Schema.CustomTable.List), true);
                        return true;
                    }

                    // On a remote false, errorMessage keeps whatever text the proxy put into it.
                    return false;
                }
                catch (Exception ex)
                {
                    // The message is the runtime type's full name, a dot, the method name, CRLF,
                    // then the exception text, for example
                    // "galrarix.Gateway.Schema.CustomTables.Main.ListGet" followed by a new line
                    // and the message.
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// Same routing as ListGet, but it returns the custom fields of one product table.
            /// productCode and tableCode are passed unchanged to the local CustomField.ListGet or
            /// to the proxy's CustomFieldListGet.
            /// </summary>
            public bool ListGetFields(Guid userSessionID, string serviceCode, string productCode, string tableCode, out galrarix.Schema.CustomField.List customFieldList, out string errorMessage)
            {
                errorMessage = "";
                customFieldList = new galrarix.Schema.CustomField.List();
                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomField.Main customField = new galrarix.Schema.CustomField.Main(_gateway.coreLocal);

                        return customField.ListGet(productCode, tableCode, out customFieldList, out errorMessage);
                    }

                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    byte[] customTableStream = null;
                    if (_gateway.coreRemote.items[target].proxy.CustomFieldListGet(out customTableStream, out errorMessage, userSessionID, productCode, tableCode))
                    {

                        // The buffer is named customTableStream here too, but it holds a
                        // serialized CustomField.List.
                        customFieldList = (galrarix.Schema.CustomField.List)Serialize.XmlBinaryRead(customTableStream, typeof(galrarix.Schema.CustomField.List), true);
                        return true;
                    }

                    return false;
                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// Returns the validation Status directly from the local core or the proxy, with no
            /// buffer to deserialize. Any exception gives Status.Error.
            /// </summary>
            public galrarix.Schema.CustomTable.Status Validate(Guid userSessionID, string serviceCode, string productCode, string tableCode, out string errorMessage)
            {
                errorMessage = "";
                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomTable.Main customTable = new galrarix.Schema.CustomTable.Main(_gateway.coreLocal);

                        return customTable.Validate(productCode, tableCode, out errorMessage);
                    }

                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.CustomTableValidate(out errorMessage, userSessionID, productCode, tableCode);

                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return galrarix.Schema.CustomTable.Status.Error;
                }
            }
            /// <summary>
            /// Public entry point for fetching a product. It calls the worker with retryMode false,
            /// so the worker may retry once after an out-of-memory failure. productItem stays null
            /// unless the worker sets it.
            /// </summary>
            public galrarix.Schema.CustomTable.Status ProductImageGet(Guid userSessionID, string serviceCode, string productCode, out galrarix.Schema.Product.Item productItem, out string errorMessage)
            {
                errorMessage = "";
                productItem = null;

                try
                {
                    return _ProductImageGet(userSessionID, serviceCode, productCode, out productItem, false, out errorMessage);
                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return galrarix.Schema.CustomTable.Status.Error;
                }

            }
            /// <summary>
            /// Returns the product with resolved descriptions. Locally it builds a copy of the
            /// cached product and writes resolved table and field descriptions into that copy.
            /// Remotely it fetches the product from the server, first by polling an async job and
            /// otherwise by a direct call. retryMode is true only on the single recursive retry
            /// made from the catch block.
            /// </summary>
            galrarix.Schema.CustomTable.Status _ProductImageGet(Guid userSessionID, string serviceCode, string productCode, out galrarix.Schema.Product.Item productItem, bool retryMode, out string errorMessage)
            {
                errorMessage = "";
                productItem = null;

                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        // The product is looked up by code with FindCodeFuzzy. If no match is
                        // found, control falls through to the "Invalid Product" error.
                        if (_gateway.coreLocal.product.FindCodeFuzzy(productCode, out productItem))
                        {
                            // One resolver serves the whole call. Its query, table and field
                            // members are reassigned below as each description is parsed.
                            Library.Resolver resolver = new Resolver(userSessionID, productItem);
                            // Double-checked locking around the startup event. The unlocked check
                            // skips the lock once initialization is done. The check inside the
                            // lock stops a thread that waited on the lock from running the event a
                            // second time, provided initializeDone is true once the event has run.
                            if (!productItem.processEvents.onStartUp.initializeDone)
                            {
                                lock (productItem.processEvents.onStartUp)
                                {
                                    if (!productItem.processEvents.onStartUp.initializeDone)
                                    {
                                        productItem.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, productItem.processEvents.onStartUp, null, resolver);
                                    }
                                }
                            }


                            galrarix.Schema.Product.Item fishyProduct = null;

                            // Temp file path: the temp folder for this app instance, then the
                            // product code with invalid characters groomed, an underscore, and a
                            // temp file name ending in ".meta".
                            string metaPath = galrarix.Library.Files.TempFolderGet(App.instance.idNo) + "\\" + galrarix.Library.Strings.CodeGroomForInvalidChars(productCode) + "_" + galrarix.Library.Files.TempFileNameGet(".meta");
                            // Saving to disk and opening the file again gives fishyProduct, an
                            // object separate from the cached productItem. Later edits to
                            // descriptions and the password therefore land on the copy only.
                            // Errors in this block are swallowed.
                            try
                            {
                                productItem.Save(metaPath);
                                productItem.Open(metaPath, out fishyProduct);
                                // The password is blanked on the copy only, and the copy is what
                                // the caller receives.
                                fishyProduct.password = "";
                            }
                            catch { }

                            // The temp file is deleted whether or not the save and open worked. A
                            // failed delete is ignored.
                            try { File.Delete(metaPath); } catch { }
                            
                            // Runs on the copy before any descriptions are patched into it.
                            fishyProduct.table.Sync(fishyProduct, true);


                            string parsedDescription = "";
                            // Detail-mode query for the product's code. The table code is filled
                            // in for each table in the loop below.
                            resolver._queryItem = new galrarix.Query.Command.Item((galrarix.Query.QueryMode.Detail), fishyProduct.code, "");

                            // When the product has an active super field, an Equal filter on that
                            // field's code is added once. It stays on the query for every table
                            // parsed afterwards. The filter value is the field's defaultValue1,
                            // resolved only if it contains "{"; a plain value such as "ABC" is
                            // used as it stands.
                            if (productItem.superField != null && productItem.superField.active)
                            {
                                string parsedSuperValue = productItem.superField.item.behaviour.filter.defaultValue1;
                                if (parsedSuperValue.Contains("{"))
                                {
                                    resolver.Parse(ref parsedSuperValue);
                                }
                                galrarix.Query.Command.FilterItem filterItem = new galrarix.Query.Command.FilterItem(productItem.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, parsedSuperValue);
                                resolver._queryItem.filter.Add(filterItem);
                            }


                            // Templates are read from the cached product and resolved text is
                            // written into the copy, matched by ID. The cached product keeps its
                            // placeholders, so every call resolves them again from the original
                            // text.
                            foreach (galrarix.Schema.Table.Item tableItem in productItem.table.items)
                            {
                                resolver._tableItem = tableItem;
                                resolver._queryItem.tableCode = tableItem.code;
                                galrarix.Schema.Table.Item fishyTableItem;

                                // A table that has no match by ID in the copy is skipped, together
                                // with all its fields.
                                if (fishyProduct.table.FindID(tableItem.ID, out fishyTableItem))
                                {

                                    if (tableItem.description.xntext != null)
                                    {
                                        if (tableItem.description.xntext.Contains("{"))
                                        {

                                            parsedDescription = tableItem.description.xntext;
                                            resolver.Parse(ref parsedDescription, false);
                                            // An empty result is not written back, so the copy
                                            // keeps the unresolved text it got from the original.
                                            if (parsedDescription.Length > 0)
                                            {
                                                if (fishyProduct.table.FindID(tableItem.ID, out fishyTableItem))
                                                {
                                                    fishyTableItem.description.xntext = parsedDescription;
                                                }
                                            }

                                        }
                                    }

                                    // Field descriptions are resolved the same way as the table's.
                                    // resolver._fieldItem is set before each Parse so the resolver
                                    // can refer to the current field.
                                    foreach (galrarix.Schema.Field.Item fieldItem in tableItem.field.items)
                                    {
                                        if (fieldItem.description.xntext != null)
                                        {
                                            if (fieldItem.description.xntext.Contains("{"))
                                            {
                                                // Descriptions containing
                                                // "{_Join.Table.Description}" are not parsed here,
                                                // so that placeholder stays unresolved in the copy.
                                                if (!fieldItem.description.xntext.Contains("{_Join.Table.Description}"))
                                                {

                                                    resolver._fieldItem = fieldItem;
                                                    parsedDescription = fieldItem.description.xntext;
                                                    resolver.Parse(ref parsedDescription, false);
                                                    if (parsedDescription.Length > 0)
                                                    {
                                                        galrarix.Schema.Field.Item fishyFieldItem;

                                                        // fishyTableItem is the copy's table found above for
                                                        // the same table ID, and the field is looked up
                                                        // inside it by ID.
                                                        if (fishyTableItem.field.FindID(fieldItem.ID, out fishyFieldItem))
                                                        {
                                                            fishyFieldItem.description.xntext = parsedDescription;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }


                            }

                            // The caller receives the resolved copy, not the cached product.
                            productItem = fishyProduct;

                            return galrarix.Schema.CustomTable.Status.None;

                        }
                        errorMessage = "Invalid Product " + productCode;
                        return galrarix.Schema.CustomTable.Status.Error;
                    }
                    else
                    {

                        // Remote path: all server calls go through the same items[target] entry.
                        _gateway.coreRemote.items[target].ProxyAliveCheck();
                        byte[] customTableStream = null;

                        // status starts as Error. It is replaced either by the async package's
                        // status or by the result of the synchronous call.
                        galrarix.Schema.CustomTable.Status status = galrarix.Schema.CustomTable.Status.Error;

                        // Async polling is used unless the channel's keep-alive level is High.
                        // With High, customTableStream is still null below, so the synchronous
                        // CustomTableProductImageGet call handles the request.
                        if (_gateway.coreRemote.items[target].channel.keepAliveLevel != galrarix.Types.Channel.KeepAliveLevel.High)
                        {
                            Guid gwJobID = Guid.Empty;
                            try
                            {
                                // Starts a server job and passes the client's build version as a
                                // string. Guid.Empty is treated as a terminated server session.
                                gwJobID = _gateway.coreRemote.items[target].proxy.CustomTableProductImageGetAsync(userSessionID, productCode, _gateway.coreLocal.client.app.versionBuild.ToString());
                                if (gwJobID == Guid.Empty)
                                {
                                    errorMessage = "Server session id has been terminated. Try signing on again";
                                    return galrarix.Schema.CustomTable.Status.Error;
                                }

                                // Polls until a stream arrives, the state expires, or the counter
                                // reaches App.threadPoolWaitMaxShortSeconds. The proxy alive check
                                // is repeated before each poll.
                                for (int asyncPole = 1; asyncPole < App.threadPoolWaitMaxShortSeconds; asyncPole++)
                                {
                                    _gateway.coreRemote.items[target].ProxyAliveCheck();

                                    bool cancel;
                                    bool responseValid = _gateway.coreRemote.items[target].proxy.ResponsePole(out cancel, out customTableStream, gwJobID);

                                    // A non-null stream is zipped XML of a CustomTable.Package. It
                                    // is unzipped and read, and the package's productItemStream,
                                    // errorMessage and status replace the local values before the
                                    // loop exits.
                                    if (customTableStream != null)
                                    {
                                        try
                                        {
                                            galrarix.Schema.CustomTable.Package package = (galrarix.Schema.CustomTable.Package)Library.Serialize.XmlStringRead(galrarix.Library.Zip.NetUnzip(customTableStream), typeof(galrarix.Schema.CustomTable.Package));
                                            customTableStream = package.productItemStream;
                                            errorMessage = package.errorMessage;
                                            status = package.status;
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            // A package that cannot be read ends the call with
                                            // Error at once.
                                            errorMessage = "package struct error " + ex.Message;
                                            return galrarix.Schema.CustomTable.Status.Error;
                                        }
                                    }

                                    // Validity is checked after the stream, so a response that
                                    // carries a stream is used even if it also reports invalid.
                                    if (!responseValid)
                                    {
                                        errorMessage = "state expired";
                                        return galrarix.Schema.CustomTable.Status.Error;
                                    }

                                    // Back-off between polls: polls 1–5 wait 0.5 s, 6–10 wait 1 s,
                                    // 11–30 wait 2 s, 31–60 wait 3 s, 61–300 wait 10 s, 301–500
                                    // wait 5 s (the else branch), and above 500 wait 20 s.
                                    // Example: the first 60 polls sleep 2.5 + 5 + 40 + 90 = 137.5
                                    // s in total.
                                    if (asyncPole <= 5)
                                    {
                                        System.Threading.Thread.Sleep(500);
                                    }
                                    else if (asyncPole <= 10)
                                    {
                                        System.Threading.Thread.Sleep(1000);
                                    }
                                    else if (asyncPole <= 30)
                                    {
                                        System.Threading.Thread.Sleep(2000);
                                    }
                                    else if (asyncPole <= 60)
                                    {
                                        System.Threading.Thread.Sleep(3000);
                                    }
                                    else if (asyncPole <= 300)
                                    {
                                        System.Threading.Thread.Sleep(10000);
                                    }
                                    else if (asyncPole > 500)
                                    {
                                        System.Threading.Thread.Sleep(20000);
                                    }
                                    else
                                    {
                                        System.Threading.Thread.Sleep(5000);
                                    }
                                }
                                // The loop ran out without a stream, so the server job is killed
                                // and Error is returned.
                                if (customTableStream == null)
                                {
                                    errorMessage = "pole timeout";
                                    _gateway.coreRemote.items[target].proxy.ResponseKillJob(gwJobID);
                                    return galrarix.Schema.CustomTable.Status.Error;
                                }
                            }
                            catch
                            {
                                // A failure anywhere in the async phase kills the job on a
                                // best-effort basis and is swallowed. If no stream was received,
                                // execution then goes on to the synchronous call.
                                try { _gateway.coreRemote.items[target].proxy.ResponseKillJob(gwJobID); } catch { }
                            }

                        }

                        // Synchronous fallback, used when keep-alive is High or when the async
                        // phase threw before a stream arrived. It overwrites status,
                        // customTableStream and errorMessage.
                        if (customTableStream == null)
                        {
                            status = _gateway.coreRemote.items[target].proxy.CustomTableProductImageGet(out customTableStream, out errorMessage, userSessionID, productCode, _gateway.coreLocal.client.app.versionBuild.ToString());
                        }

                        switch (status)
                        {
                            case galrarix.Schema.CustomTable.Status.None:
                                try
                                {
                                    // The data-model format is tried first. If it fails, the
                                    // buffer is read as a binary-serialized Product.Item instead.
                                    galrarix.Schema.CustomTable.ProductDataModelItem productDataModelItem = (galrarix.Schema.CustomTable.ProductDataModelItem)Serialize.XmlBinaryRead(customTableStream, typeof(galrarix.Schema.CustomTable.ProductDataModelItem), true);
                                    productItem = productDataModelItem.GetProductObject();
                                }
                                catch
                                {
                                    productItem = (galrarix.Schema.Product.Item)Serialize.BinaryArrayRead(customTableStream, true, true);
                                }

                                try
                                {
                                    // Links inside the deserialized product are rebuilt in this
                                    // order: tables, dictionary, server-side process, client-side
                                    // process. Any failure here is ignored and the product is
                                    // still returned.
                                    productItem.table.Sync(productItem, true);
                                    productItem.dictionary.Sync(productItem);
                                    productItem.processServerSide.Sync(productItem);
                                    productItem.processClientSide.Sync(productItem);
                                }
                                catch { }
                                return galrarix.Schema.CustomTable.Status.None;

                            // A build-version mismatch is read only in the data-model format, with
                            // no binary fallback, and is reported to the caller as None.
                            case galrarix.Schema.CustomTable.Status.IsDifferentVersionBuild:

                                galrarix.Schema.CustomTable.ProductDataModelItem proxiedProductDataModelItem = (galrarix.Schema.CustomTable.ProductDataModelItem)Serialize.XmlBinaryRead(customTableStream, typeof(galrarix.Schema.CustomTable.ProductDataModelItem), true);
                                productItem = proxiedProductDataModelItem.GetProductObject();


                                try
                                {
                                    productItem.table.Sync(productItem, true);
                                    productItem.dictionary.Sync(productItem);
                                    productItem.processServerSide.Sync(productItem);
                                    productItem.processClientSide.Sync(productItem);
                                }
                                catch { }
                                return galrarix.Schema.CustomTable.Status.None;

                            // These statuses are passed through with productItem left null.
                            case galrarix.Schema.CustomTable.Status.InvalidProduct:
                                return galrarix.Schema.CustomTable.Status.InvalidProduct;
                            case galrarix.Schema.CustomTable.Status.Error:
                                return galrarix.Schema.CustomTable.Status.Error;
                            case galrarix.Schema.CustomTable.Status.InvalidSessionID:
                                return galrarix.Schema.CustomTable.Status.InvalidSessionID;
                            // Any other status is returned as None, while productItem is still
                            // null.
                            default:
                                return galrarix.Schema.CustomTable.Status.None;
                        }
                    }
                }catch(Exception ex)
                {
                    // A single retry is made when this is not already the retry and the inner
                    // exception's message mentions "system.outofmemoryexception" (compared in
                    // lower case). The retry forces a garbage collection and calls the method
                    // again with retryMode true, so a second failure falls through to the error
                    // message.
                    if(!retryMode && ex.InnerException != null && ex.InnerException.Message.ToLower().Contains(typeof(OutOfMemoryException).ToString().ToLower())){
                         System.GC.Collect();
                        return _ProductImageGet(userSessionID, serviceCode, productCode, out productItem, true, out errorMessage);
                     }
                        // The error message adds guidance about 32-bit versus 64-bit Excel before
                        // the exception text.
                        errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + "This can happen when using 32bit Excel to Remote Connect to a 64bit Application Server\r\nPlease try creating Custom Tables, Fields and Join using Query Builder directly outside of Excel or install 64bit Excel.\r\n\r\n" + ex.Message; 
                        return galrarix.Schema.CustomTable.Status.Error;
                }
            }
            /// <summary>
            /// Adds or removes a runtime table according to removeMode. Locally it delegates to
            /// CustomTable.Main. Remotely it serializes customTableItem and returns the Status
            /// reported by the proxy.
            /// </summary>
            public galrarix.Schema.CustomTable.Status RuntimeTableUpdate(Guid userSessionID, string serviceCode, galrarix.Schema.CustomTable.Item customTableItem, bool removeMode, out string errorMessage)
            {
                errorMessage = "";
                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomTable.Main main = new galrarix.Schema.CustomTable.Main(_gateway.coreLocal);

                        return main.RuntimeTableUpdate(customTableItem, removeMode, out errorMessage);

                    }

                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    byte[] customTableStream = Serialize.XmlBinaryWrite(customTableItem, true);
                    return _gateway.coreRemote.items[target].proxy.CustomTableRuntimeTableUpdate(out errorMessage, userSessionID, customTableStream, removeMode);


                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return galrarix.Schema.CustomTable.Status.Error;
                }





            }

            /// <summary>
            /// Creates the base table described by parms. The remote path serializes parms and
            /// deserializes the returned table buffer. tableItem stays null on failure or
            /// exception.
            /// </summary>
            public bool CreateBase(Guid userSessionID, string serviceCode, galrarix.Schema.CustomTable.CreateTableItem parms, out galrarix.Schema.Table.Item tableItem, out string errorMessage)
            {
                errorMessage = "";
                tableItem = null;
                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomTable.Main customTable = new galrarix.Schema.CustomTable.Main(_gateway.coreLocal);

                        return customTable.CreateBase(parms, out tableItem, out errorMessage);
                    }

                    _gateway.coreRemote.items[target].ProxyAliveCheck();

                    byte[] parmsBuffer = Serialize.XmlBinaryWrite(parms, true);
                    byte[] tableItemBuffer = null;
                    if (_gateway.coreRemote.items[target].proxy.CustomTableCreateBase(out tableItemBuffer, out errorMessage, userSessionID, parmsBuffer))
                    {
                        tableItem = (galrarix.Schema.Table.Item)Serialize.XmlBinaryRead(tableItemBuffer, typeof(galrarix.Schema.Table.Item), true);
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// Saves one custom field. Locally the result of Update is returned and errorMessage
            /// stays empty even when it is false. Remotely the proxy returns only a bool, so a
            /// false gets the fixed text "failed to commit".
            /// </summary>
            public bool CommitField(Guid userSessionID, string serviceCode, galrarix.Schema.CustomField.Item customFieldItem, out string errorMessage)
            {
                errorMessage = "";

                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomField.Main customField = new galrarix.Schema.CustomField.Main(_gateway.coreLocal);

                        return customField.Update(customFieldItem);
                    }
                    else
                    {
                        _gateway.coreRemote.items[target].ProxyAliveCheck();
                        byte[] customFieldStream = Serialize.XmlBinaryWrite(customFieldItem, true);
                        if (_gateway.coreRemote.items[target].proxy.CustomFieldCommit(userSessionID, customFieldStream))
                        {

                            return true;
                        }
                        else
                        {
                            errorMessage = "failed to commit";
                            return false;
                        }
                    }


                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// Same pattern as CommitField, applied to a whole custom table through Update locally
            /// or CustomTableCommit remotely.
            /// </summary>
            public bool Commit(Guid userSessionID, string serviceCode, galrarix.Schema.CustomTable.Item customTableItem, out string errorMessage)
            {
                errorMessage = "";

                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomTable.Main customTable = new galrarix.Schema.CustomTable.Main(_gateway.coreLocal);

                        return customTable.Update(customTableItem);
                    }
                    else
                    {
                        _gateway.coreRemote.items[target].ProxyAliveCheck();
                        byte[] customTableStream = Serialize.XmlBinaryWrite(customTableItem, true);
                        if (_gateway.coreRemote.items[target].proxy.CustomTableCommit(userSessionID, customTableStream))
                        {

                            return true;
                        }
                        else
                        {
                            errorMessage = "failed to commit";
                            return false;
                        }
                    }


                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return false;
                }
            }
            /// <summary>
            /// Removes one custom field. Locally it uses CustomField.Remove with an empty
            /// errorMessage. Remotely it sends the serialized field, and a false gets "failed to
            /// delete".
            /// </summary>
            public bool DeleteField(Guid userSessionID, string serviceCode, galrarix.Schema.CustomField.Item customFieldItem, out string errorMessage)
            {
                errorMessage = "";

                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomField.Main customField = new galrarix.Schema.CustomField.Main(_gateway.coreLocal);

                        return customField.Remove(customFieldItem);
                    }
                    else
                    {
                        _gateway.coreRemote.items[target].ProxyAliveCheck();
                        byte[] customFieldStream = Serialize.XmlBinaryWrite(customFieldItem, true);
                        if (_gateway.coreRemote.items[target].proxy.CustomFieldDelete(userSessionID, customFieldStream))
                        {

                            return true;
                        }
                        else
                        {
                            errorMessage = "failed to delete";
                            return false;
                        }
                    }


                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return false;
                }
            }

            /// <summary>
            /// Removes a custom table in the same way as DeleteField, through CustomTable.Remove
            /// locally or CustomTableDelete remotely.
            /// </summary>
            public bool Delete(Guid userSessionID, string serviceCode, galrarix.Schema.CustomTable.Item customTableItem, out string errorMessage)
            {
                errorMessage = "";

                try
                {
                    int target = _gateway.getTarget(serviceCode);

                    if (target == -1)
                    {
                        galrarix.Schema.CustomTable.Main customTable = new galrarix.Schema.CustomTable.Main(_gateway.coreLocal);

                        return customTable.Remove(customTableItem);
                    }
                    else
                    {
                        _gateway.coreRemote.items[target].ProxyAliveCheck();
                        byte[] customTableStream = Serialize.XmlBinaryWrite(customTableItem, true);
                        if (_gateway.coreRemote.items[target].proxy.CustomTableDelete(userSessionID, customTableStream))
                        {

                            return true;
                        }
                        else
                        {
                            errorMessage = "failed to delete";
                            return false;
                        }
                    }


                }
                catch (Exception ex)
                {
                    errorMessage = GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                    return false;
                }
            }
        }
    }
}
