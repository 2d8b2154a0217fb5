/*
 * Gathers what a process step works with: the product, the user session, the query command, a
 * resolver, connection and writeback objects, and a plugin packet. It also offers helpers over
 * that state. ExpressionEval builds an evaluator on first use and then reuses it. The SQL helpers
 * run against connectionInstance through Access. Resolve expands placeholders, and the state-value
 * methods read and write values on the product or on the session's mounted copy of it.
 * ResourceImport reads include documents, and DataResultsValue reads or writes cells of the
 * query's results. ContextServerSettings maps product-scoped codes onto server setting keys.
 * Constructors fill different subsets of fields; all of them create a QueryData bound to this
 * Context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Schema.Product;
using galrarix.Server.UserSession;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Schema.IncludeFile;

namespace galrarix.Schema.Process
{
    /// <summary>
    /// Maps product-scoped setting codes onto server setting keys by adding a
    /// "galrarix.&lt;product&gt;." prefix.
    /// </summary>
    public class ContextServerSettings
    {
        /// <summary>
        /// All lookups, updates and removals go to this core's server.settings.
        /// </summary>
        Core _core;

        public ContextServerSettings(Core core)
        {
            _core = core;
        }

        /// <summary>
        /// Length is tested before Trim, so a code of only spaces still yields a prefix, e.g. "  "
        /// gives "galrarix..". A null code throws.
        /// </summary>
        public String GetCodePrefix(String productCode)
        {
            // For example, "Sales" gives "galrarix.Sales.", while an empty code gives "" and
            // therefore no prefix.
            if (productCode.Length > 0)
                return "galrarix." + productCode.Trim() + ".";

            // Default is not to use prefix
            return "";
        }

        /// <summary>
        /// Prefixes the code when a product is given, so ("Sales", "timeout") becomes
        /// "galrarix.Sales.timeout". An empty product code returns the code unchanged.
        /// </summary>
        public String GetCode(String productCode, String code)
        {
            String prefix;

            prefix = GetCodePrefix(productCode);
            if (prefix.Length > 0)
                return prefix + code;

            return code;
        }

        public object Find(String productCode, String code, Object defaultValue)
        {
            // A blank code returns the default without consulting the server; a null code throws
            // on Trim.
            if (code.Trim().Length == 0)
                return defaultValue;

            return _core.server.settings.Find(GetCode(productCode, code), defaultValue);
        }

        public Server.Settings.List FindLike(String productCode, String code)
        {
            String value;

            value = GetCode(productCode, code);
            // Without a wildcard the pattern becomes a prefix match, e.g. product "A", code "x"
            // becomes "galrarix.A.x%".
            if (!value.Contains("%"))
                value = value + "%";

            return _core.server.settings.FindLike(value);
        }

        /// <summary>
        /// Applies the same trailing-% pattern that FindLike builds and passes it to the server's
        /// Remove.
        /// </summary>
        public Boolean Remove(String productCode, String code)
        {
            String value;

            value = GetCode(productCode, code);
            if (!value.Contains("%"))
                value = value + "%";

            return _core.server.settings.Remove(value);
        }


        /// <summary>
        /// Stores the value unencrypted.
        /// </summary>
        public Boolean Update(String productCode, String code, Object value)
        {
            return Update(productCode, code, false, value);


        }

        /// <summary>
        /// Refuses, returning false, when the final key is blank or only "%". For example, an empty
        /// product code with code "%" is rejected before reaching the server.
        /// </summary>
        public Boolean Update(String productCode, String code, Boolean encrypt, Object value)
        {
            String entitled;

            entitled = GetCode(productCode, code);
            if (entitled.Trim().Length == 0 || entitled.Trim().Equals("%"))
                return false;

            return _core.server.settings.Update(entitled, value, encrypt, true);
        }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.Process", TypeName = "ProcessContext")]
    public class Context
    {
        public Category category;
        public Product.Item productItem;
        public Server.UserSession.Item userSession;
        public Guid userSessionID;

        // External Data Objects
        public Object applicationObject;
        public Object applicationParentWin;

        // Query Data Objects
        public Query.Command.Item queryItem;
        /// <summary>
        /// Only the four-argument constructor sets this field. Resolve ignores it and builds its
        /// own Resolver on each call.
        /// </summary>
        public Library.Resolver resolver;

        // Connection Objects
        public Connection.Template.Item connectionTemplate;
        public Connection.ItemInstance connectionInstance;
        public Connection.ItemDetails connectionDetails;

        // Writeback Objects
        public Types.Writeback.DataList writebackDataList;
        public Types.Writeback.StatusList writebackStatusList;

        // ApiSetup
        public ApiSetupInstanceItem apiInstance;

        // Packet Send / Recv with Plugins
        public Types.Scripting.Packet.Main packet = new Types.Scripting.Packet.Main();

        // Script Evaluator
        [XmlIgnore]
        public Object _expressionEvaluator;

        // Extended Data Objects
        public QueryData queryData;
        public String includeFolder = "";

        [XmlIgnore]
        public ContextServerSettings serverSettings;

        /// <summary>
        /// Leaves productItem and serverSettings null. Members that read productItem, such as the
        /// state-value and resource methods, need those fields set some other way first.
        /// </summary>
        public Context(Category category)
        {
            this.category = category;
            this.queryData = new QueryData(this);
        }

        public Context(Category category, Product.Item productItem, Connection.Template.Item connectionTemplate)
        {
            this.category = category;
            this.productItem = productItem;

            // productItem must be non-null here, because its core backs serverSettings.
            this.serverSettings = new ContextServerSettings(this.productItem.core);

            this.connectionTemplate = connectionTemplate;
            this.queryData = new QueryData(this);
        }

        public Context(Category category, Server.UserSession.Item userSession, Product.Item productItem, Query.Command.Item queryItem)
        {
            this.category = category;
            this.userSession = userSession;
            this.productItem = productItem;

            this.serverSettings = new ContextServerSettings(this.productItem.core);

            this.queryItem = queryItem;
            this.queryData = new QueryData(this);
        }

        /// <summary>
        /// Takes the product and session from queryItem.details. The cast throws if details is not
        /// MainDetails, and a null userSession throws when its ID is read.
        /// </summary>
        public Context(Category category, Query.Command.Item queryItem)
        {
            this.category = category;
            this.queryItem = queryItem;

            if (queryItem != null && queryItem.details != null)
            {
                this.productItem = ((MainDetails)queryItem.details).product;
                this.serverSettings = new ContextServerSettings(this.productItem.core);
                this.userSession = ((MainDetails)queryItem.details).userSession;
                this.userSessionID = this.userSession.ID;
            }

            this.queryData = new QueryData(this);
        }

        /// <summary>
        /// Fills the product and session from MainDetails details first, then lets a non-null
        /// productItem argument replace the product. It then decides whether the supplied resolver
        /// can be kept for this queryItem.
        /// </summary>
        public Context(Category category, Product.Item productItem, Query.Command.Item queryItem, Library.Resolver resolver)
        {
            this.category = category;
            this.queryItem = queryItem;
            this.resolver = resolver;

            if (queryItem != null && queryItem.details != null)
            {
                if (queryItem.details is MainDetails)
                {
                    this.productItem = ((MainDetails)queryItem.details).product;
                    this.serverSettings = new ContextServerSettings(this.productItem.core);
                    this.userSession = ((MainDetails)queryItem.details).userSession;
                    if (this.userSession != null)
                        this.userSessionID = this.userSession.ID;
                }
            }

            // This replaces only productItem. serverSettings, if it was set above, still uses the
            // core of the product taken from details.
            if (productItem != null)
                this.productItem = productItem;

            // Without a resolver, it builds one tied to the query if there is one, otherwise to
            // the product alone.
            if (this.resolver == null)
            {
                if (this.queryItem != null)
                    this.resolver = new Library.Resolver(this.userSession, this.productItem, queryItem);
                else
                    this.resolver = new Library.Resolver(this.productItem);
            }
            else
            {
                if (this.resolver != null && queryItem != null)
                {
                    // A resolver that carries no query is replaced by one built for this query.
                    if (this.resolver._queryItem == null)
                    {
                        // Missing
                        this.resolver = new Library.Resolver(this.userSession, this.productItem, queryItem);
                    }
                    else
                    {
                        // A resolver for product A, table T1 is rebuilt when the new query is for
                        // A/T2. Both codes must match for the resolver to be kept.
                        if (!this.resolver._queryItem.productCode.Equals(queryItem.productCode)
                               || !this.resolver._queryItem.tableCode.Equals(queryItem.tableCode)
                            )
                        {
                            this.resolver = new Library.Resolver(this.userSession, this.productItem, queryItem);
                        }
                    }
                }

            }
        }






        // ========================================================================================
        // ========================================================================================

        public object ExpressionEval(string buffer)
        {
            // A null or blank buffer returns null without building the evaluator.
            if (buffer == null || buffer.Trim().Length == 0)
                return null;

            // Build if needed
            if (_expressionEvaluator == null)
            {
                // Setup context before eval
                Query.ProcessEvalSharedObjects QESO = new Query.ProcessEvalSharedObjects();
                // Without productItem, the shared objects get neither a core nor a queryItem, and
                // the evaluator is still built.
                if (productItem != null)
                {
                    QESO.core = productItem.core;

                    try
                    {
                        // With no query, a Detail-mode query is created on the product's first
                        // table. An empty table list throws here, and the catch below absorbs it.
                        if (queryItem == null)
                        {
                            queryItem = new Query.Command.Item(galrarix.Query.QueryMode.Detail, productItem.code, productItem.table.items[0].code);
                        }

                        // Builds MainDetails from this context's fields. userSession.product is
                        // read, so a null session throws and ends up in the catch, leaving
                        // QESO.queryItem unset.
                        if (queryItem.details == null)
                        {
                            Query.Command.Objects.MainDetails mainDetails = new MainDetails();
                            mainDetails.product = productItem;
                            mainDetails.connDetails = connectionDetails;
                            mainDetails.userSession = userSession;

                            Server.UserSession.ProductItem userSessionProductItem;
                            if (userSession.product.FindMountID(productItem.mountID, out userSessionProductItem))
                                mainDetails.userSessionProductItem = userSessionProductItem;

                            productItem.table.FindCode(queryItem.tableCode, out mainDetails.table);
                            queryItem.details = mainDetails;

                        }
                        else
                        {
                            // Fills only the parts that are missing and keeps any session, product
                            // item or table already on the details.
                            Query.Command.Objects.MainDetails mainDetails = queryItem.details as MainDetails;
                            if (mainDetails != null)
                            {
                                if (mainDetails.userSession == null)
                                    mainDetails.userSession = userSession;

                                Server.UserSession.ProductItem userSessionProductItem;
                                if (mainDetails.userSessionProductItem == null &&
                                        userSession.product.FindMountID(productItem.mountID, out userSessionProductItem))
                                    mainDetails.userSessionProductItem = userSessionProductItem;

                                if (mainDetails.table == null)
                                    productItem.table.FindCode(queryItem.tableCode, out mainDetails.table);

                                queryItem.details = mainDetails;
                            }
                        }

                        // Reached only if everything above succeeded; any failure leaves the
                        // evaluator without a query item.
                        QESO.queryItem = queryItem;
                    }
                    catch
                    {
                        // Results not displyed for command line call
                    }

                }

                // Do not force change to eval, instead use element test function
                // standard eval with no if checking syntax and types
                _expressionEvaluator = new Eval.Evaluator(Eval.eParserSyntax.StandardEval, false);

                // Add CustomFunctions
                ((Eval.Evaluator)_expressionEvaluator).AddEnvironmentFunctions(QESO);
            }

            // Later calls reuse this instance even if productItem or queryItem has changed since
            // it was built.
            Eval.Evaluator eval = (Eval.Evaluator)_expressionEvaluator;

            // Returns only the value of the parse result.
            return eval.Parse(buffer).value;
        }

        // SQL CALLS
        //    connectionInstance
        // Access object alternative to using connectionInstance
        public void ExecuteSQL(string sqlCmd)
        {
            // A null or blank command does nothing.
            if (sqlCmd == null || sqlCmd.Trim().Length == 0)
                return;

            Access.ExecuteCommand(connectionInstance, sqlCmd);
        }

        /// <summary>
        /// Passes -1 as the timeout override.
        /// </summary>
        public void ExecuteSQLASync(string sqlCmd)
        {
            if (sqlCmd == null || sqlCmd.Trim().Length == 0)
                return;

            ExecuteSQLASync(sqlCmd, -1);
        }

        public void ExecuteSQLASync(string sqlCmd, int timeoutOverrid)
        {
            if (sqlCmd == null || sqlCmd.Trim().Length == 0)
                return;

            // Creates a new AccessAsync for each call.
            AccessAsync accessAsync = new AccessAsync();
            accessAsync.ExecuteCommandAsync(connectionInstance, sqlCmd, timeoutOverrid);
        }

        /// <summary>
        /// The caller owns the returned reader and should dispose of it, as ExecuteSQLToArray does
        /// with using.
        /// </summary>
        public System.Data.IDataReader ExecuteSQLDataReader(string sqlCmd)
        {
            if (sqlCmd == null || sqlCmd.Trim().Length == 0)
                return null;

            return Access.DataReaderOpen(connectionInstance, sqlCmd);
        }

        /// <summary>
        /// Each row becomes an object[] with one entry per column. For example, two rows of three
        /// columns give an array holding two object[3]. A blank command gives an empty array.
        /// </summary>
        public object[] ExecuteSQLToArray(string sqlCmd)
        {
            ArrayList resultsList = new ArrayList();

            if (sqlCmd == null || sqlCmd.Trim().Length == 0)
                return resultsList.ToArray();

            ArrayList rowList = null;
            using (System.Data.IDataReader dr = Access.DataReaderOpen(connectionInstance, sqlCmd))
            {
                while (dr.Read())
                {
                    rowList = new ArrayList();
                    for (int col = 0; col < dr.FieldCount; col++)
                    {
                        // DBNull is turned into a plain null, so callers test for null only.
                        if (dr.GetValue(col) == null || dr.GetValue(col) == System.DBNull.Value)
                        {
                            rowList.Add(null);
                        }
                        else
                        {
                            rowList.Add(dr.GetValue(col));
                        }
                    }
                    resultsList.Add(rowList.ToArray());
                }
            }

            return resultsList.ToArray();
        }

        //   End Sql Calls

        public String Resolve(String buffer)
        {
            if (buffer == null || buffer.Length == 0)
                return "";

            // Text with no "{" and no "##" is returned as-is, without building a Resolver.
            if (!buffer.Contains("{") && !buffer.Contains("##"))
                return buffer;

            Library.Resolver resolver = new Library.Resolver(this.userSession, this.productItem, this.queryItem);
            resolver.Parse(ref buffer);
            return buffer;
        }

        // Server State Value
        public Object StateValueExists(String code)
        {
            // a token !!!! does not exist
            return !StateValueFind(code, "_!!!!_").Equals("_!!!!_");
        }


        /// <summary>
        /// Same lookup, returning null when the code is not found.
        /// </summary>
        public Object StateValueFind(String code)
        {
            return StateValueFind(code, null);
        }

        /// <summary>
        /// The session's mounted product item is searched first and the product second. A code set
        /// in both places returns the session's value.
        /// </summary>
        public Object StateValueFind(String code, Object defaultIfNotFound)
        {
            object value = null;

            if (code == null || code.Trim().Length == 0)
                return defaultIfNotFound;

            // Check for overide Mount UserSession.ProductItem
            Server.UserSession.ProductItem userSessionProductItem;
            // productItem must be set even when userSession is null, because the product lookup
            // below reads it.
            if (userSession != null && userSession.product.FindMountID(productItem.mountID, out userSessionProductItem)
                    && userSessionProductItem.stateValues.FindCode(code, out value))
                return value;

            if (productItem.stateValues.FindCode(code, out value))
                return value;

            return defaultIfNotFound;
        }

        public void StateValueAdd(String code, Object value)
        {
            StateValueAdd(code, "", value);
        }

        /// <summary>
        /// The code prefix picks the behavior. "@" stores on the session's mounted product item
        /// instead of the product. A following or leading "!" updates the matching item's subCode
        /// column, or adds a column to it, rather than appending. With no prefix, a new item is
        /// always appended, even when the code already exists.
        /// </summary>
        public void StateValueAdd(String code, String subCode, Object value)
        {
            Schema.State.Item stateValue;
            Schema.State.List stateValues;
            Server.UserSession.ProductItem userSessionProductItem;
            Boolean found;

            if (code == null || code.Trim().Length == 0)
                return;

            stateValue = new Schema.State.Item(code);
            if (subCode == null)
                subCode = "";

            stateValue.itemColumn.Add(new Schema.State.ItemColumn(subCode, value));

            stateValues = productItem.stateValues;

            // Strips the "@" with Library.Strings.MidZ. userSession must be non-null here.
            if (stateValue.code.StartsWith("@"))
            {
                // @ indicated use session MountID stateValues
                stateValue.code = Library.Strings.MidZ(stateValue.code, 1, stateValue.code.Length);
                // When no session product item matches the mount ID, nothing is stored and the
                // method ends.
                if (userSession.product.FindMountID(this.productItem.mountID, out userSessionProductItem))
                {
                    stateValues = userSessionProductItem.stateValues;
                    // Check for update or overwrite
                    if (stateValue.code.StartsWith("!"))
                    {
                        // Look to push value item / columnItem

                        found = false;
                        Boolean subCodeChange = false;

                        // Removes every "!" in the code, not only the leading one.
                        stateValue.code = stateValue.code.Replace("!", "");

                        // Check for connection overide, used in QuerySessionCreate
                        if (stateValue.code.StartsWith("&connectProp_"))
                            stateValues.connectionOverridePresent = true;

                        // Stops at the first item with this code. Codes match case-sensitively,
                        // subCodes case-insensitively.
                        for (int a1 = 0; a1 < stateValues.items.Count; a1++)
                        {
                            if (stateValues.items[a1].code.Equals(stateValue.code))
                            {
                                found = true;

                                for (int a2 = 0; a2 < stateValues.items[a1].itemColumn.Count; a2++)
                                {

                                    if (stateValues.items[a1].itemColumn[a2].subCode.Equals(subCode, StringComparison.OrdinalIgnoreCase))
                                    {
                                        subCodeChange = true;
                                        stateValues.items[a1].itemColumn[a2].value = value;
                                        break;
                                    }
                                }

                                if (subCodeChange)
                                    break;

                                // The item exists but lacks this subCode, so the value is added as
                                // a new column.
                                stateValues.items[a1].Add(subCode, value);
                                break;
                            }
                        }

                        // No item has this code, so the new single-column item is appended.
                        if (!found)
                            stateValues.Add(stateValue);
                    }
                    else
                    {
                        // Without "!", the session path always appends, but it still flags a
                        // connection override for "&connectProp_" codes.
                        if (stateValue.code.StartsWith("&connectProp_"))
                            stateValues.connectionOverridePresent = true;
                        stateValues.Add(stateValue);
                    }
                    return;
                }
            }
            else if (stateValue.code.StartsWith("!"))
            {
                // Look to push value item / columnItem

                found = false;
                Boolean subCodeChange = false;

                // The product-level "!" path runs the same update-or-add search but does not check
                // for "&connectProp_".
                stateValue.code = stateValue.code.Replace("!", "");

                for (int a1 = 0; a1 < stateValues.items.Count; a1++)
                {
                    if (stateValues.items[a1].code.Equals(stateValue.code))
                    {
                        found = true;

                        for (int a2 = 0; a2 < stateValues.items[a1].itemColumn.Count; a2++)
                        {

                            if (stateValues.items[a1].itemColumn[a2].subCode.Equals(subCode, StringComparison.OrdinalIgnoreCase))
                            {
                                subCodeChange = true;
                                stateValues.items[a1].itemColumn[a2].value = value;
                                break;
                            }
                        }

                        if (subCodeChange)
                            break;

                        stateValues.items[a1].Add(subCode, value);
                        break;
                    }
                }

                if (!found)
                    stateValues.Add(stateValue);
            }
            else
                stateValues.Add(stateValue);
        }



        // External system call functions

        // External Connection
        public Connection.ItemInstance ProductConnectionCreate()
        {
            // Returns a new instance from the server's own connection details.
            return productItem.core.server.connDetails.CreateInstance();
        }

        /// <summary>
        /// A blank productCode or "system" in any case uses the server connection. Otherwise a
        /// fuzzy code lookup picks the product, throws if none is found, and uses that product's
        /// primary connection for its template.
        /// </summary>
        public Connection.ItemInstance ProductConnectionCreate(string productCode)
        {
            Product.Item itemOverrided;

            // Add to support Wrapper
            if ((productCode.Trim().Length == 0) || productCode.Equals("system", StringComparison.InvariantCultureIgnoreCase))
                return productItem.core.server.connDetails.CreateInstance();

            if (!productItem.core.product.FindCodeFuzzy(productCode, out itemOverrided))
                throw new Exception("Could not create connection to Product Code '" + productCode +
                                         "' as this code is invalid or not installed");

            return itemOverrided.connection.GetPrimaryConnection(itemOverrided.connectionTemplate).CreateInstance();


        }

        /// <summary>
        /// queryItem.details must be MainDetails, or this cast throws.
        /// </summary>
        public void ProductConnectionIsQuerySource()
        {
            // Redirect data request to external comms,
            // Must support in code
            ((Query.Command.Objects.MainDetails)queryItem.details).productConnnectionRedirectTo = "System";
        }

        public void ProductConnectionIsQuerySource(String productCode)
        {
            // Redirect data request to another Query Request / Query SQLFunction()
            ((Query.Command.Objects.MainDetails)queryItem.details).productConnnectionRedirectTo = productCode;
        }

        // Data Model Resource Include Files (example import xml source files)
        public String ResourceImport(String code)
        {
            // The default result is an error text naming the code and this product's code.
            return ResourceImport(code, "ERROR: ResourceImport=" + code + " not found in Datamodel " + productItem.code + " include Documents folder");
        }

        /// <summary>
        /// A null code throws on Trim. It searches the product's System_Documents include files,
        /// first by code and then by file name, and reads the first match. The path comes from the
        /// file's internal folder with "\Publish\" replaced by "\Temp\".
        /// </summary>
        public String ResourceImport(String code, String defaultIfNotFound)
        {
            String folder;
            List<IncludeFile.Item> includeFiles;

            code = code.Trim();

            if (code.Length == 0)
                return defaultIfNotFound;

            includeFiles = productItem.includeFiles.GetFileByCategory(Schema.IncludeFile.FolderCategory.System_Documents, false, true);

            // Search asc order, return first found
            foreach (Schema.IncludeFile.Item fileItem in includeFiles)
            {
                if (fileItem.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    // Folder name ends in backslash
                    folder = productItem.includeFiles.GetInternalFileFolder(fileItem).Replace("\\Publish\\", "\\Temp\\");
                    if (!System.IO.File.Exists(folder + fileItem.fileName))
                    {
                        // Check if wrapper
                        String wrapperCode = productItem.WrapperToProductGet();
                        // The file is missing locally, so for a wrapper product the same file is
                        // looked for under the wrapped product's folder.
                        if (!String.IsNullOrEmpty(wrapperCode))
                        {
                            // Search Product Code objects to find matching wrapper includes
                            foreach (Schema.Product.Item itm in productItem.core.product.items)
                            {
                                // The product code match is case-sensitive. If the wrapped product
                                // lacks the file, the loop continues and then falls through to the
                                // local read below.
                                if (itm.code.Equals(wrapperCode))
                                {
                                    // Check if itm has this fileItem
                                    String Missingfolder2 = itm.includeFiles.GetInternalFileFolder(fileItem).Replace("\\Publish\\", "\\Temp\\");
                                    if (System.IO.File.Exists(Missingfolder2 + fileItem.fileName))
                                        return System.IO.File.ReadAllText(Missingfolder2 + fileItem.fileName);
                                }
                            }
                        }

                    }

                    // Could still throw error, because broken c# color display, so treat as error
                    try
                    {
                        // A failed read triggers ResourceRepairTempFolder and one retry. A second
                        // failure propagates to the caller.
                        return System.IO.File.ReadAllText(folder + fileItem.fileName);
                    }
                    catch
                    {
                        // Attempt temp fix, repair Temp Folder, attempt read again
                        productItem.ResourceRepairTempFolder(true, folder + fileItem.fileName);
                        return System.IO.File.ReadAllText(folder + fileItem.fileName);
                    }
                }
            }

            // If not found as special code, try filename code
            // Search asc order, return first found
            foreach (Schema.IncludeFile.Item fileItem in includeFiles)
            {
                // The second pass matches on file name, for example "data.xml", for callers that
                // pass a name instead of a code.
                if (fileItem.fileName.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    folder = productItem.includeFiles.GetInternalFileFolder(fileItem).Replace("\\Publish\\", "\\Temp\\");
                    if (!System.IO.File.Exists(folder + fileItem.fileName))
                    {
                        // Check if wrapper
                        String wrapperCode = productItem.WrapperToProductGet();
                        if (!String.IsNullOrEmpty(wrapperCode))
                        {
                            // Search Product Code objects to find matching wrapper includes
                            foreach (Schema.Product.Item itm in productItem.core.product.items)
                            {
                                if (itm.code.Equals(wrapperCode))
                                {
                                    // Check if itm has this fileItem
                                    String Missingfolder2 = itm.includeFiles.GetInternalFileFolder(fileItem).Replace("\\Publish\\", "\\Temp\\");
                                    if (System.IO.File.Exists(Missingfolder2 + fileItem.fileName))
                                        return System.IO.File.ReadAllText(Missingfolder2 + fileItem.fileName);
                                }
                            }
                        }

                    }

                    // Could still throw error, because broken c# color display, so treat as error
                    try
                    {
                        return System.IO.File.ReadAllText(folder + fileItem.fileName);
                    }
                    catch
                    {
                        // Attempt temp fix, repair Temp Folder, attempt read again
                        productItem.ResourceRepairTempFolder(true, folder + fileItem.fileName);
                        return System.IO.File.ReadAllText(folder + fileItem.fileName);
                    }
                }
            }

            // Not found
            return defaultIfNotFound;
        }

        // Data Results

        // =============================================
        // SPECIFICED ROW/COL VALUE PICK / REPLACE
        // =============================================
        public Object DataResultsValueGet(Object rowIndex, Object colIndex)
        {
            // With no MainDetails on the query, the result is null.
            if (queryItem == null || queryItem.details == null)
                return null;

            Query.Command.Objects.MainDetails details;
            details = queryItem.details as Query.Command.Objects.MainDetails;
            if (details == null)
                return null;

            try
            {
                // Indexes go through Library.Data.ValInt. Any failure, such as an out-of-range
                // row, returns null.
                return details.dataResults.row.items[Library.Data.ValInt(rowIndex)].cell[Library.Data.ValInt(colIndex)].value;
            }
            catch { return null; }
        }

        /// <summary>
        /// Changes only the in-memory results and is silently skipped on any failure.
        /// </summary>
        public void DataResultsValueSet(Object rowIndex, Object colIndex, Object value)
        {
            if (queryItem == null || queryItem.details == null)
                return;

            Query.Command.Objects.MainDetails details;
            details = queryItem.details as Query.Command.Objects.MainDetails;
            if (details == null)
                return;

            try
            {
                // Only sets table, not db value, but useful for views
                details.dataResults.row.items[Library.Data.ValInt(rowIndex)].cell[Library.Data.ValInt(colIndex)].value = value;
            }
            catch { }
        }

    }
}
