/*
 * Builds and matches a per-session local query cache kept in a SQLite file. RegisteredQueryItem
 * derives from a query and its table schema a super field, a table modifier, a list of visible
 * output paths and a short code. RegisteredQueryList.Find compares an incoming query against those
 * registrations to pick one whose cached data can answer it. Item.Setup works out the cache file
 * path, starts a Core in local cache mode that keeps only the System product, and then calls
 * ProductAdd. ProductAdd downloads a product schema, rewrites its tables and fields to point at
 * local cache tables, registers it with the Core and opens an admin session. TableSyncData records
 * when a cached table was filled and by which query.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

using JintEngine = global::Jint.Engine;

using galrarix;
using galrarix.Types;
using galrarix.Query;

namespace galrarix.Gateway.Query.LocalCache
{
    /// <summary>
    /// Sync record for one cached table: when it was refreshed, its sellarenlised query refresh
    /// time, its batch, and the hash of the query that filled it.
    /// </summary>
    public class TableSyncData
    {
        public bool isMq;
        public string queryHash;
        public TimeSpan timeTaken;
        /// <summary>
        /// The constructor does not set this, so it starts false on every new record.
        /// </summary>
        public bool forceRefresh;
        /// <summary>
        /// Both initialisers are overwritten by the constructor: refreshedOn gets a fresh UtcNow
        /// and mqRefreshedOn gets the caller's value.
        /// </summary>
        public DateTime refreshedOn = DateTime.UtcNow;
        public DateTime mqRefreshedOn = DateTime.UtcNow;
        public string batchCode = "";

        /// <summary>
        /// refreshedOn is stamped here, so it marks when the record was created, while
        /// mqRefreshedOn and timeTaken are taken as given.
        /// </summary>
        public TableSyncData(bool isMq, DateTime mqRefreshedOn, string batchCode, string queryHash, TimeSpan timeTaken)
        {
            this.refreshedOn = DateTime.UtcNow;
            this.isMq = isMq;
            this.mqRefreshedOn = mqRefreshedOn;
            this.batchCode = batchCode;
            this.queryHash = queryHash;
            this.timeTaken = timeTaken;
        }
    }
    /// <summary>
    /// Registration of one query whose results are cached. Find compares incoming queries against
    /// the derived fields, so SyncQuery must run again whenever queryItem is replaced.
    /// </summary>
    public class RegisteredQueryItem
    {
        public string code;
        public string name;
        public string serviceCode;
        public string productCode;
        /// <summary>
        /// Code path and value of the first filter whose code path has no slash; both stay empty
        /// when there is no such filter.
        /// </summary>
        public string superFieldCode;
        public string superFieldValue;
        public string tableCode;
        /// <summary>
        /// Slash-prefixed code of the first visible field whose filter is always mandatory, and the
        /// value the query gives for it; empty when the table has no such field.
        /// </summary>
        public string tableModifierCode;
        public string tableModifierValue;
        /// <summary>
        /// Visible output paths joined as [path][path], so membership is tested with Contains on a
        /// bracketed path; for example, visible /A and /B give [/A][/B].
        /// </summary>
        public string outputCodePathList;
        public galrarix.Query.Command.Item queryItem;
        public galrarix.Schema.Table.Item tableItem;

        /// <summary>
        /// The derived fields are filled at once through SyncQuery, so queryItem and tableItem must
        /// already be set and non-null.
        /// </summary>
        public RegisteredQueryItem(string serviceCode, galrarix.Query.Command.Item queryItem, galrarix.Schema.Table.Item tableItem)
        {
            this.serviceCode = serviceCode;
            this.queryItem = queryItem;
            this.tableItem = tableItem;
            SyncQuery();
        }
        /// <summary>
        /// Every derived field is reset first, so values from a previous query cannot survive a
        /// resync, and then each is refilled from queryItem and tableItem.
        /// </summary>
        public void SyncQuery()
        {
            this.productCode = queryItem.productCode;
            this.tableCode = queryItem.tableCode;

            this.superFieldCode = "";
            this.superFieldValue = "";
            this.tableModifierCode = "";
            this.tableModifierValue = "";
            this.outputCodePathList = "";

            this.code = "";
            this.name = "";

            // Only the first filter with a bare code path counts as the super field; the break
            // ignores any later ones.
            foreach (galrarix.Query.Command.FilterItem fi in queryItem.filter.items)
            {
                if (!fi.codePath.Contains("/"))
                {
                    this.superFieldCode = fi.codePath;
                    this.superFieldValue = galrarix.Query.Library.Filter.GetFilterValue(fi, true);
                    break;
                }
            }
            foreach (galrarix.Schema.Field.Item fi in tableItem.field.items)
            {
                // Only the first visible field that is a plain Field with an always-mandatory
                // filter becomes the table modifier.
                if (fi.visible && fi.category == galrarix.Schema.Field.Category.Field && fi.behaviour.filter.mandatory == galrarix.Schema.Field.FilterMandatory.Always)
                {
                    this.tableModifierCode = "/" + fi.code;
                    galrarix.Query.Command.FilterItem rtnFilter;
                    // When the query has no filter on that field, the modifier code is still set
                    // but its value is empty, so the code built below still gets a modifier
                    // segment.
                    if (queryItem.filter.FindCodePath(this.tableModifierCode, out rtnFilter))
                    {
                        this.tableModifierValue = galrarix.Query.Library.Filter.GetFilterValue(rtnFilter, true);
                    }
                    else
                    {
                        this.tableModifierValue = "";
                    }
                    break;
                }
            }
            foreach (galrarix.Query.Command.OutputItem oi in queryItem.output.items)
            {
                if (!(oi.hidden))
                {
                    this.outputCodePathList = this.outputCodePathList + "[" + oi.codePath + "]";
                }
            }

            // Query Desc
            {
                string b, a;
                // The name comes from a <LqDsName: ... /> block in the hints. Without that block
                // the name stays empty and the code is built from an empty name plus its hash
                // fragment.
                if (queryItem.options != null && queryItem.options.hints.Contains("<LqDsName:"))
                {
                    if (galrarix.Library.Strings.FindBlock("<LqDsName:", "/>", ref queryItem.options.hints, out a, out b))
                        this.name = b.Trim();
                }
                // A groomed name longer than 20 characters is passed through MidZ(…, 0, 8). In
                // both branches an underscore and an upper-cased MidZ(…, 0, 4) slice of the
                // groomed SHA-256 hash of the name follow, so names that share a prefix are still
                // told apart.
                this.code = galrarix.Library.Strings.CodeGroomForInvalidChars(name);
                if (this.code.Length > 20)
                    this.code = galrarix.Library.Strings.MidZ(this.code, 0, 8) + "_" + galrarix.Library.Strings.MidZ(galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Data.HashSHA256(name)), 0, 4).ToUpper();
                else
                    this.code = this.code + "_" + galrarix.Library.Strings.MidZ(galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Data.HashSHA256(name)), 0, 4).ToUpper();

                // With a table modifier, the code gets an underscore and then the modifier value:
                // sliced when it is over 25 characters, whole otherwise. A hash slice of the value
                // follows in both cases.
                if (tableModifierCode.Length > 0)
                {
                    if (this.code.Length > 0) this.code += "_";
                    if (this.tableModifierValue.Length > 25)
                        this.code = this.code + galrarix.Library.Strings.MidZ(galrarix.Library.Strings.CodeGroomForInvalidChars(this.tableModifierValue), 0, 8) + "_" + galrarix.Library.Strings.MidZ(galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Data.HashSHA256(this.tableModifierValue)), 0, 4).ToUpper();
                    else
                        this.code = this.code + galrarix.Library.Strings.CodeGroomForInvalidChars(this.tableModifierValue) + "_" + galrarix.Library.Strings.MidZ(galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Data.HashSHA256(this.tableModifierValue)), 0, 4).ToUpper();
                }

            }

        }
    }
    /// <summary>
    /// List of registered cache queries. Find scans it in order and returns the first entry that
    /// passes every check.
    /// </summary>
    public class RegisteredQueryList
    {
        public List<RegisteredQueryItem> items = new List<RegisteredQueryItem>();

        /// <summary>
        /// Returns true with regQi set to the first entry for the same service, product and table
        /// that no filter or output check rules out; regQi stays null when it returns false. In
        /// refresh mode a matching dataset name returns the entry at once, after its queryItem is
        /// replaced and resynced, so that mode changes the stored entry.
        /// </summary>
        public bool Find(galrarix.Query.Command.Item queryItem, bool tableRefreshDataMode, out RegisteredQueryItem regQi)
        {
            regQi = null;
            string tableRefreshDataName = "";
            string inputDatasetName = "";

            // Find dataset name
            // ==============================
            if (queryItem.options != null)
            {
                // In refresh mode the LqDsName block names the wanted dataset; otherwise the
                // LqDsAffinity block does. An empty name puts no limit on which entry matches.
                if (queryItem.options.hints.Length > 0 && queryItem.options.hints.Contains("<LqDs"))
                {
                    string b, a;
                    if (tableRefreshDataMode)
                    {
                        // Refresh from Cache
                        if (galrarix.Library.Strings.FindBlock("<LqDsName:", "/>", ref queryItem.options.hints, out a, out b))
                            tableRefreshDataName = b.Trim();
                    }
                    else
                    {
                        // New Import from Core
                        if (galrarix.Library.Strings.FindBlock("<LqDsAffinity:", "/>", ref queryItem.options.hints, out a, out b))
                            inputDatasetName = b.Trim();
                    }
                }
            }

            foreach (RegisteredQueryItem i in this.items)
            {
                if (i.serviceCode.Equals(queryItem.serviceCode) && i.productCode.Equals(queryItem.productCode) && i.tableCode.Equals(queryItem.tableCode))
                {
                    // Despite its name, true means this entry is rejected, and the scan moves on
                    // to the next registration.
                    Boolean isResultOk = false;

                    // Check Standard Filters
                    // ==============================
                    if (isResultOk == false)
                    {
                        foreach (galrarix.Query.Command.FilterItem tfi in queryItem.filter.items)
                        {
                            // Filters with operator None skip every check below, including the
                            // dataset-name checks, so a query made only of such filters goes
                            // straight to the output checks.
                            if (tfi.op != galrarix.Query.Command.FilterOperator.None)
                            {
                                // Check Super Field
                                // ==============================
                                if (i.superFieldCode.Length > 0 && tfi.codePath.Equals(i.superFieldCode))
                                {
                                    // The super field value is compared after any << markers are
                                    // removed. A mismatch rejects the entry unless the value is a
                                    // list in which every part is the super field value of some
                                    // registration for the same table.
                                    string tfiValue = galrarix.Query.Library.Filter.GetFilterValue(tfi, true).Replace("<<", "");
                                    if (!tfiValue.Equals(i.superFieldValue))
                                    {
                                        // Check for composite values and compare against Cache entries
                                        // ====
                                        if (tfiValue.Contains("|") || tfiValue.Contains(","))
                                        {
                                            // A pipe takes precedence over a comma as the
                                            // separator. For example, A|B with registrations for A
                                            // and for B gives z = 2, which equals x.Length, so
                                            // this entry is kept even though its own value
                                            // differs.
                                            Char se = ',';
                                            if (tfiValue.Contains("|"))
                                                se = '|';

                                            string[] x = tfiValue.Split(se);
                                            int z = 0;
                                            foreach (string s in x)
                                            {
                                                // The break stops after the first matching
                                                // registration, so z counts list parts, not
                                                // registrations, and duplicate registrations of one
                                                // value count once.
                                                foreach (RegisteredQueryItem fi in this.items)
                                                {
                                                    if (fi.serviceCode.Equals(queryItem.serviceCode) && fi.productCode.Equals(queryItem.productCode) && fi.tableCode.Equals(queryItem.tableCode) && fi.superFieldValue.Equals(s.Trim(), StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        z = z + 1;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (x.Length != z)
                                            {
                                                isResultOk = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            isResultOk = true;
                                            break;
                                        }
                                    }
                                }

                                // Check Table Modifier
                                // ==============================
                                if (i.tableModifierCode.Length > 0 && tfi.codePath.Equals(i.tableModifierCode))
                                {
                                    string tfiValue = galrarix.Query.Library.Filter.GetFilterValue(tfi, true);
                                    // The query's value is accepted if it equals the registered
                                    // value or is one element of it read as a pipe-separated list;
                                    // for example, a registered X|Y accepts Y but rejects Z.
                                    if (!tfiValue.Equals(i.tableModifierValue) && !("|" + i.tableModifierValue + "|").Contains("|" + tfiValue + "|"))
                                    {
                                        isResultOk = true;
                                        break;
                                    }
                                }

                                // Check de-facto explicit Dataset Name
                                // ==================================
                                if(tableRefreshDataMode)
                                {
                                    // The continue moves to the next filter of the same query, so
                                    // in refresh mode the output-path and sub-query checks never
                                    // run. A matching name returns at once, before the output
                                    // checks.
                                    if (!tableRefreshDataName.Equals(i.name, StringComparison.CurrentCulture))
                                        continue;
                                    else
                                    {
                                        regQi = i;
                                        regQi.queryItem = queryItem;
                                        regQi.SyncQuery();
                                        return true;
                                    }
                                }
                                // When an affinity name is given and differs from this entry's
                                // name, the rest of this filter's checks are skipped, and the
                                // final name test at the end then rejects the entry.
                                if (inputDatasetName.Length > 0 && !inputDatasetName.Equals(i.name, StringComparison.CurrentCulture))
                                    continue;

                                // Check Filter CodePath against Outputs
                                // ==============================
                                if (tfi.codePath.StartsWith("/") && !i.outputCodePathList.Contains("[" + tfi.codePath + "]") && !tfi.codePath.StartsWith("/__sys") && !tfi.codePath.Equals(i.tableModifierCode))
                                {
                                    // Check for ability to back drill by basing off past filter only query
                                    bool srcOk = false;
                                    // This point is reached for a slash filter path that the entry
                                    // does not output and that is neither a /__sys path nor the
                                    // modifier. It is still acceptable if the registered query had
                                    // the same filter: both without an operator, the same operator
                                    // with equal values from FindCodePathValue, or a filter whose
                                    // output is suppressed.
                                    galrarix.Query.Command.FilterItem chkFilterItem;
                                    if (i.queryItem.filter.FindCodePath(tfi.codePath, 0, out chkFilterItem))
                                    {
                                        if (tfi.op == galrarix.Query.Command.FilterOperator.None && chkFilterItem.op == galrarix.Query.Command.FilterOperator.None)
                                            srcOk = true;
                                        else if (tfi.op == chkFilterItem.op && queryItem.filter.FindCodePathValue(tfi.codePath, 0, 0, "").Equals(i.queryItem.filter.FindCodePathValue(tfi.codePath, 0, 0, "")))
                                            srcOk = true;
                                        else if (galrarix.Query.Library.Output.GetOutputRestrictions(chkFilterItem) == galrarix.Schema.Field.OutputRestrictions.Suppress)
                                            srcOk = true;
                                    }
                                    if (!srcOk)
                                    {
                                        isResultOk = true;
                                        break;
                                    }
                                }

                                // Exclude Sub-Queries
                                // ==============================
                                if (tfi.attributes.SubQueryActive())
                                {
                                    // Any filter with an active sub-query rejects the entry.
                                    isResultOk = true;
                                    break;
                                }


                            }
                        }
                    }

                    // Check Outputs
                    // ==============================
                    if(!isResultOk)
                    {
                        // Every visible output whose path starts with a slash must be in the
                        // entry's output list; outputs without a leading slash pass this test.
                        foreach (galrarix.Query.Command.OutputItem oi in queryItem.output.items)
                        {
                            if (!(oi.hidden))
                            {
                                // Exclude External Fields from Categories - no code path support yet
                                // ==============================
                                if (!i.outputCodePathList.Contains("[" + oi.codePath + "]") && (oi.codePath.StartsWith("/")))
                                {
                                    isResultOk = true;
                                    break;
                                }

                                // Exclude Complex Outputs Expression - no query support yet
                                // ==============================
                                if (oi.function != galrarix.Query.Command.OutputFunction.None)
                                {

                                    // Exclude User Property Sets and Gets which are no-cache friendly
                                    // ==============================
                                    if (oi.function == galrarix.Query.Command.OutputFunction.Expression && oi.expression != null && oi.expression.buffer.Length > 0 )
                                    {
                                        // The expression is lowercased so systempropertyget and
                                        // systempropertyset are found in any letter case, and
                                        // either one rejects the entry.
                                        string x = oi.expression.buffer.ToLower();
                                        if (x.Contains("systemproperty"))
                                        {
                                            if (x.Contains("systempropertyget") || x.Contains("systempropertyset"))
                                            {
                                                isResultOk = true;
                                                break;
                                            }
                                        }
                                    }

                                    // Exclude External Queries - no query support yet
                                    // ==============================
                                    if (oi.function == galrarix.Query.Command.OutputFunction.SubQuery)
                                    {
                                        isResultOk = true;
                                        break;
                                    }

                                }

                            }
                        }
                    }

                    // Check Success - Found non de-facto dataset
                    // ==============================
                    if (!isResultOk)
                    {
                        // An entry that passes every check is returned only when each requested
                        // name is empty or equals its name, ignoring case; otherwise the scan
                        // continues.
                        if ((tableRefreshDataName.Length == 0 || tableRefreshDataName.Equals(i.name, StringComparison.OrdinalIgnoreCase)) && (inputDatasetName.Length == 0 || inputDatasetName.Equals(i.name, StringComparison.OrdinalIgnoreCase)))
                        {
                            regQi = i;
                            return true;
                        }
                    }


                }
            }

            // Reached when no entry passes, with regQi still null.
            return false;
        }
    }

    /// <summary>
    /// One local cache session for a service. It owns its Core, query Process, user details and
    /// SQLite file path. Setup must run before use, and startUpFailed records a failed start.
    /// </summary>
    public class Item
    {
        public string serviceCode;
        public string userName = "";
        public string languageCode;

        public bool doneSetup;

        public Guid userSessionID;
        public galrarix.Gateway.Main _gateway;
        public Core _core;
        public galrarix.Query.Process _proc;
        public galrarix.Types.User.Details _userDetails;

        public galrarix.SellarenlisedQuery.Database.List _mqDbList;

	public string errorMessage;
        public string connectionString;

	public Boolean startUpFailed;

        /// <summary>
        /// Taken from the constructor's workFolder; Setup places the database file inside it.
        /// </summary>
        public string localQueryCacheTempFolder = "";
        public string localQueryCacheDbPath = "";

        /// <summary>
        /// Only stores values; no file, Core or session exists until Setup runs.
        /// </summary>
        public Item(string serviceCode, Guid userSessionID, string userName, string languageCode, galrarix.Gateway.Main gateway, string workFolder)
        {
            this.serviceCode = serviceCode;
            this.userSessionID = userSessionID;
            this.userName = userName;
            this.languageCode = languageCode;
            this._gateway = gateway;
            this.localQueryCacheTempFolder = workFolder;
        }

        /// <summary>
        /// Returns false and sets startUpFailed when client or server startup fails or when
        /// anything throws; on a startup failure, errorMessage holds the reason.
        /// </summary>
        public Boolean Setup(string productCode)
        {
            // Create Memory Engine
            // ================================================
            try
            {
                // The file is named SL_<session id>_<groomed service code>.db, so each session and
                // service pair gets its own cache file.
                this.localQueryCacheDbPath = this.localQueryCacheTempFolder + @"\SL_" + this.userSessionID.ToString() + "_" + galrarix.Library.Strings.CodeGroomForInvalidChars(this.serviceCode) + ".db";

                // The folder is ensured only when the file is missing, since an existing file
                // means its folder is already there.
                if (!File.Exists(this.localQueryCacheDbPath))
                    galrarix.Library.Files.FolderEnsureExists(this.localQueryCacheTempFolder);

                // SQLite connection string for that file, with format version 3 and pooling of up
                // to 100 connections.
                this.connectionString = "Data Source=" + this.localQueryCacheDbPath + ";Version=3;Pooling=True;Max Pool Size=100;";

                // The silent, local cache mode and file path flags are set before client startup,
                // so the startup below runs with them.
                this._core = new Core();
                this._core.silentRunning = true;
                this._core.localCacheMode = true;
                this._core.localCacheDbPath = this.localQueryCacheDbPath;
                if (!this._core.client.Startup(out this.errorMessage))
                {
                    startUpFailed = true;
                    return false;
                }
                // Walks backwards so RemoveAt does not shift indices not yet visited. Every
                // product except System is removed from the client metadata before server startup.
                for (int product_size = _core.client.settings.metadata.product.items.Count - 1; product_size >= 0; product_size--)
                {
                    if (!_core.client.settings.metadata.product.items[product_size].product.code.Equals("System", StringComparison.OrdinalIgnoreCase))
                        _core.client.settings.metadata.product.items.RemoveAt(product_size);
                }
                if (!this._core.server.Startup(out this.errorMessage))
                {
                    startUpFailed = true;
                    return false;
                }

                // ProductAdd's result becomes Setup's result; a failed session creation there also
                // sets startUpFailed.
                return this.ProductAdd(productCode);

            }
            catch (Exception e)
            {
                startUpFailed = true;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }
        /// <summary>
        /// Downloads the product schema, saves it to a temporary .meta file with the password
        /// cleared and opens it again as p2. p2 is then rewritten for the cache and added to the
        /// Core. Returns false when the download fails, when no admin session is created, or when
        /// anything throws.
        /// </summary>
        public Boolean ProductAdd(string productCode)
        {
            galrarix.Schema.Product.Item p, p2;
            string tempProduct;
            galrarix.Schema.Product.Item schemaProductConfig;

            try
            {
                p2 = null;
                // Download Product Schema
                // ================================================
                if (this._gateway.schema.customTable.ProductImageGet(this.userSessionID, this.serviceCode, productCode, out p, out this.errorMessage) != galrarix.Schema.CustomTable.Status.None)
                {
                    return false;
                }
                // The temporary path joins the groomed product code with a generated .meta file
                // name; the file is deleted straight after, and delete errors are ignored.
                tempProduct = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "") + @"\" + galrarix.Library.Strings.CodeGroomForInvalidChars(productCode) + @"_" + galrarix.Library.Files.TempFileNameGet(".meta");
                // Save and open errors are swallowed; if p2 is not produced, the Sync call below
                // throws and the outer catch returns false.
                try { p.password = ""; p.Save(tempProduct); p.Open(tempProduct, out p2); }
                catch { }
                try { System.IO.File.Delete(tempProduct); }
                catch { }
                p2.table.Sync(p2, true);

                // Connection String & Processes
                // ================================================
                schemaProductConfig = this._core.product.GetSystem();
                new galrarix.Connection.Template.Item().SetItem(galrarix.Connection.Platform.Other, true, "SQLite");
                // Connection, connection template and licence are copied from the Core's System
                // product, so this product's tables are reached through the same local cache
                // connection.
                p2.connectionTemplate = schemaProductConfig.connectionTemplate;
                p2.connection = schemaProductConfig.connection;
                p2.core = this._core;
                // Process events are replaced with empty ones and the licence type is set to
                // Custom, so no events from the downloaded schema are carried over.
                p2.processEvents = new galrarix.Schema.Product.ProcessEvents();
                p2.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Custom;
                p2.licence = schemaProductConfig.licence;
                p2.core = this._core;
                // Tables, hierarchy, server-side processes and dictionary are synced again after
                // core, connection and licence are changed.
                p2.table.Sync(p2, true);
                p2.table.hierarchy.Sync(p2);
                p2.processServerSide.Sync(p2);
                p2.dictionary.Sync(p2);

                // Check Core Sellarenlised Query DB
                // ==================================
                galrarix.SellarenlisedQuery.Database.List mqDbList;
                galrarix.SellarenlisedQuery.Database.Item mqDbItem;
                // MQ products without a sellarenlised query database have their database and table
                // list fetched from the gateway.
                if (p2.code.StartsWith("MQ") && p2.SellarenlisedQueryDbGet() == null)
                {
                    // If either gateway call fails, p2 keeps no database and errorMessage holds
                    // the gateway's message, but the method carries on.
                    if (this._gateway.sellarenlisedQuery.DatabaseListGet(this.userSessionID, this.serviceCode, out mqDbList, out this.errorMessage) && mqDbList.Find(productCode, out mqDbItem))
                    {
                        if (this._gateway.sellarenlisedQuery.TableListGet(this.userSessionID, this.serviceCode, mqDbItem.ID, out mqDbItem, out this.errorMessage))
                            p2.SellarenlisedQueryDbSet(mqDbItem);
                    }
                }

                // Super Field Default
                // ==================================================
                // Due to the Lookup Trigger mode we really need the super field to hyratch down without requiring that they all have
                // a default value, as this could slow down the lookup - allow generic filter trigger behaviour
                if (p2.superField != null && p2.superField.active)
                {
                    // Only an active super field is changed: its default is cleared and validation
                    // is set to Auto, while its other filter settings stay as they are.
                    p2.superField.item.behaviour.filter.defaultValue1 = @"";
                    p2.superField.item.behaviour.filter.validationMethod = galrarix.Schema.Field.FilterValidationMethod.Auto;
                }

                // Character Table Prefix on External Tables for MQ duplicates
                // ==================================================
                Boolean mqDatasetMode = p2.IsSellarenlisedQueryDB();
                // In dataset mode mqDatasetName becomes the prefix [name].[dbo]. used to find
                // cross references in field joins; it stays empty when there is no name.
                String mqDatasetName = p2.SellarenlisedQueryDbNameGet();
                if (mqDatasetName.Length > 0)
                    mqDatasetName = "[" + mqDatasetName + "].[dbo].";
                String superFieldCode = "";
                if (p2.superField != null && p2.superField.active)
                    superFieldCode = p2.superField.item.code;
                // Each table's SQL name is rewritten. In dataset mode every bracket and
                // dot-bracket becomes an underscore; for example, [db].[dbo].[T] becomes
                // _db__dbo__T_, followed by the marker comment.
                foreach (galrarix.Schema.Table.Item t in p2.table.items)
                {
                    // Table Mask
                    if (mqDatasetMode)
                    {
                        // Sellarenlised DB Dataset
                        t.sql.name = t.sql.name.Replace(".[", "_").Replace("[", "_").Replace("].", "_").Replace("]", "_") + " /*SL-LocalCacheDataset*/";
                    }
                    else
                    {
                        // Normal Mode
                        t.sql.name = "[_" + galrarix.Library.Strings.CodeGroomForInvalidChars(p.code) + "_" + galrarix.Library.Strings.CodeGroomForInvalidChars(t.code);
                        // In normal mode the name is [_<downloaded product code>_<table code>,
                        // with a super field hash placeholder added when a super field is active.
                        if (superFieldCode.Length > 0)
                            t.sql.name += "_{?Filter[1]." + superFieldCode + ".HashCode}";
                        // The dataset-code placeholder and the closing _] end the name, so the
                        // resolved name depends on the filter values that the placeholders refer
                        // to.
                        t.sql.name += "_{?Filter[1]./__sysFldRegQueryDatasetCode!}_]" + " /*SL-LocalCacheDataset*/";
                    }
                    // Where clauses, joins, comment, process events, suppress condition and
                    // write-back are all cleared, so none of the source table's logic is applied
                    // to the cache table.
                    t.sql.where = "";
                    t.sql.whereGlobal = "";
                    t.sql.join = "";
                    t.comment = "";

                    // Table Behaviour Reset
                    t.processEvents = new galrarix.Schema.Table.ProcessEvents();
                    t.behaviour.suppressCondition = "";
                    t.behaviour.allowWriteBack = false;
                    foreach (galrarix.Schema.Field.Item i in t.field.items)
                    {
                        // Minimum Field Line Masking
                        if (i.behaviour != null && i.behaviour.dynamic != null && i.behaviour.dynamic.Length > 0)
                            i.behaviour.dynamic = "";
                        if (i.comment.Length > 0)
                            i.comment = "";
                        if (i.category == galrarix.Schema.Field.Category.Field)
                        {
                            // Field Mask
                            if (mqDatasetMode)
                            {
                                // In dataset mode only computed-looking names, those containing +
                                // or { or both ( and ), are replaced by [code]; plain column names
                                // are kept.
                                if (i.sql.name.Contains("+") || (i.sql.name.Contains("{") || (i.sql.name.Contains("(") && i.sql.name.Contains(")"))))
                                    i.sql.name = "[" + i.code + "]";
                            }
                            else
                            {
                                // normal mode
                                i.sql.name = "[" + i.code + "]";
                            }

                            // Reset Standard Fields logic
                            i.sql.join = "";
                            i.behaviour.suppressCondition = "";
                            // The test is on CalDataType.String alone, so every string field in
                            // this category is switched to a Date SQL type with length 7.
                            if (i.dataType == galrarix.Schema.Field.CalDataType.String)
                            {
                                // Timecodes are not supported in the SQLite, so reset them to Date data
                                i.sql.length = 7;
                                i.sql.dataType = galrarix.Schema.Field.SqlDataType.Date;
                            }
                        }
                        else if (i.category == galrarix.Schema.Field.Category.Join)
                        {
                            // Reset Foreign and possibly invalid External Fields logic
                            i.behaviour.suppressCondition = "";
                            // Only join fields in dataset mode whose join text mentions [dbo] are
                            // rewritten.
                            if (mqDatasetMode && i.sql.join.Contains("[dbo]"))
                            {
                                // Cross reference table conversion back to local dataset
                                string lt, lr;
                                // Each block found between mqDatasetName and ] is replaced by its
                                // flattened form, in the same way as table names. At most 50
                                // blocks are handled, and the loop ends at the first search that
                                // finds none.
                                for (int l = 0; l < 50; l++)
                                {
                                    if (!galrarix.Library.Strings.FindBlock(mqDatasetName, "]", ref i.sql.join, out lt, out lr))
                                        break;
                                    i.sql.join = i.sql.join.Replace(lt, lt.Replace(".[", "_").Replace("[", "_").Replace("].", "_").Replace("]", "_"));
                                }
                            }
                        }
                    }
                }

                // ================================================
                this._core.product.Add(p2);
                // The Process is created over the same Core after the rewritten product has been
                // added.
                this._proc = new galrarix.Query.Process(this._core);

                // Connect User
                // ================================================
                this._core.server.user.SessionCreate("admin", "", 9999, App.AppID.Service, "", "", this.languageCode, out this._userDetails);
                // An admin session is created on the local server for the Service app; a null
                // userDetails is treated as failure and sets startUpFailed.
                if (this._userDetails == null)
                {
                    this.startUpFailed = true;
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }

    }
}
