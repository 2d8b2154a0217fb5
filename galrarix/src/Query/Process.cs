/*
 * Holds the per-query state and mode flags that a query run shares, and sets up an expression
 * evaluator tied to the core and to a shared-objects holder. ValidateSellarenlisedQuery checks
 * whether the table behind a query needs a refresh, either because the user asked for one through
 * a filter or because its schedule is due, and starts that refresh under a lock.
 * ValidateLookupDescriptionGet rewrites the values of a system lookup filter in place into display
 * text. Periods and dates are formatted by resolvers; codes are turned into descriptions through a
 * timed cache or, failing that, a Lookup query. The Validate overloads fill in defaults and hand a
 * ValidateOptions object to the options-based overload.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml.Serialization;
using System.Globalization;
using galrarix;
using galrarix.Library;
using galrarix.Eval;
using galrarix.Schema;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.SellarenlisedQuery;
using Newtonsoft.Json;
using galrarix.Query.Library;
namespace galrarix.Query
{
    public partial class Process
    {
        /// <summary>
        /// Set by the constructor and also handed to _evalSharedObjects and the evaluator. The
        /// methods below use it for gateway settings, product search and the lookup description
        /// cache.
        /// </summary>
        public Core _core = null;
        public galrarix.Library.Resolver _resolver = null;
        /// <summary>
        /// Each Calculate call on this resolver leaves its output in result, which
        /// ValidateLookupDescriptionGet reads straight after the call, so a call and its read must
        /// not be split.
        /// </summary>
        public galrarix.Library.ResolverDates _resolverDates = new galrarix.Library.ResolverDates();
        public galrarix.Library.ResolverPeriods _resolverPeriods = new galrarix.Library.ResolverPeriods();
        public bool _userSync = false;
        public opCode _evalResult = opCode.none;
        public bool lookupMode = false;
        public bool splitMode = false;
        public bool testMode = false;
        /// <summary>
        /// ValidateLookupDescriptionGet sets this to true as soon as a filter's code path starts
        /// with /__sysFldLookup, before any of its early returns.
        /// </summary>
        public bool _lookupCodeToDescActive = false;
        public bool _isSuperFieldLookup = false;
        public bool editQueryMode = false;
        public string _restUsid = "";
        public bool _ignorMandatoryFilters = false;
        public bool writebackMode = false;
        public bool _localCacheDatasetMode = false;
        public bool _sellarenlisedQueryUpdateMode = false;
        public ProcessReportRows _reportRows = null;
        public bool _isDataProvider = false;

        private bool _hasExpressionSort = false;
        private bool _requiresDataPreload = false;
        private bool _hasSortGroupingPresent = false;
        private bool _includeRowCatInOutput = false;

        /// <summary>
        /// While this is false, ValidateSellarenlisedQuery returns true at once and performs none
        /// of its refresh checks.
        /// </summary>
        private bool _executeValidation = false;

        public bool _isUnionValidation = false;

        public ProcessQuota _quota = null;

        public bool _suppressAllErrorLogic = false;

        /// <summary>
        /// The constructor registers the core and _evalSharedObjects with this evaluator. Replacing
        /// the instance later would lose those registrations.
        /// </summary>
        public Evaluator _evaluator = new Evaluator(eParserSyntax.dragonfly, false);
        public ProcessEvalSharedObjects _evalSharedObjects = new ProcessEvalSharedObjects();

        // Cache sub query
        private DateTime _cacheSubQueryLastUpdated;

        private Command.Item _cacheSubQueryItem = null;
        private Data.Results _subQueryDataResutls = null;
        private Guid _subQuerySessionId = Guid.Empty;
        private String _cacheSubQuerySqlCmd = "";

        private List<Data.Results> _subDataResultsCacheList = new List<Data.Results>();
        /// <summary>
        /// Starts at -1, a value that is not a valid position in _subDataResultsCacheList.
        /// </summary>
        private Int32 _subDataResultsCacheIndex = -1;

        private Command.OutputFormatPeriod _fPeriod = null;
        public String _lookupParmList = "";
        public String _lookupCodePath = "";

        /// <summary>
        /// The core is assigned to _evalSharedObjects before that object is passed to
        /// AddEnvironmentFunctions, so the registered object already holds it.
        /// </summary>
        public Process(Core core)
        {

            _core = core;
            _evalSharedObjects.core = core;
            _evaluator.AddEnvironmentFunctions(core);
            _evaluator.AddEnvironmentFunctions(_evalSharedObjects);
        }

        /// <summary>
        /// Returns false only when the refresh trigger fails or an exception occurs, with
        /// errorMessage set. Any path that skips or starts a refresh returns true. isInMemoryTable
        /// reports whether the table's refresh settings use in-memory storage, but it is only set
        /// once the early checks before it pass.
        /// </summary>
        public bool ValidateSellarenlisedQuery(Command.Item queryItem, Command.Objects.MainDetails queryMainDetails, out Boolean isInMemoryTable, out String errorMessage)
        {
            errorMessage = "";
            isInMemoryTable = false;
            try
            {
                // Each early return gives true with an empty errorMessage, which means there is
                // nothing to refresh and nothing blocks the query.
                if (!_executeValidation)
                    return true;

                if (testMode)
                    return true;

                // Only products whose code starts with "MQ" go on to the table checks.
                if (!queryMainDetails.product.code.StartsWith("MQ"))                
                    return true;

                // The "as" cast returns null when the table object is of another type. That case
                // is treated the same as having no such table.
                SellarenlisedQuery.Table.Item sellarenlisedQryTable = queryMainDetails.table.SellarenlisedTableGet() as SellarenlisedQuery.Table.Item;
                if (sellarenlisedQryTable == null)
                    return true;

                // This is set before the refresh-enabled checks, so callers learn about in-memory
                // storage even when refresh is turned off.
                if (sellarenlisedQryTable.refresh.useInMemory)
                    isInMemoryTable = true;

                // The no-lock hint is cleared for every in-memory table that reaches this point,
                // whatever the caller set.
                if (queryMainDetails.sqlWithNoLock && isInMemoryTable) //We recalculate this base on sellarenlised flag
                    queryMainDetails.sqlWithNoLock = false;

                if (!sellarenlisedQryTable.refresh.enabled)
                    return true;

                if (!sellarenlisedQryTable.enabled) //Table was disabled                
                {
                    return true;
                }

                // When the seed query names a service and this core has no gateway or gateway
                // codes, the seed product must be found locally by a fuzzy code search. If it is
                // not found, the refresh is skipped. The product found is not used afterwards.
                if (sellarenlisedQryTable.seed.queryItem.serviceCode.Length > 0)
                {
                    if (_core._gateway == null || _core._gatewayCodeList == null || _core._gatewayCodeList.Length == 0)
                    {
                        Schema.Product.Item productItemTEMP;
                        if (!_core.product.FindCodeFuzzy(sellarenlisedQryTable.seed.queryItem.productCode, out productItemTEMP))
                        {
                            return true;
                        }
                    }
                }

                SellarenlisedQuery.Database.Item databaseItem = queryMainDetails.product.SellarenlisedQueryDbGet() as SellarenlisedQuery.Database.Item;

                // Only the first filter with code path /slmqv_refresh is examined. The loop stops
                // there whether or not its first value reads "refresh" (compared
                // case-insensitively after formatting).
                Boolean userHasRequestedRefresh = false;
                foreach (FilterItem fi in queryItem.filter.items)
                {
                    if (fi.codePath.Equals("/slmqv_refresh"))
                    {
                        if (fi.items.Count < 1)
                            break;
                        if (!Strings.FormatObject(fi.items[0].value).Equals("refresh", StringComparison.OrdinalIgnoreCase))
                            break;

                        userHasRequestedRefresh = true;
                        break;
                    }

                }
                // This first, unlocked test of the schedule uses the finish time of the last
                // refresh. It only feeds the modification check below; the decision is made again
                // inside the lock.
                Boolean neededRefresh = false;
                if (sellarenlisedQryTable.refresh.RefreshActive() &&  sellarenlisedQryTable.refresh.RefreshRequired(sellarenlisedQryTable.refresh.timeFinished))
                {
                    neededRefresh = true;
                }
                // If the database reports a change, missing tables are reloaded under a lock on
                // the database item. When a load happens, the table is looked up again by ID so
                // later steps work on the reloaded instance. Any exception here is swallowed and
                // the previous table object is kept.
                if (databaseItem != null && databaseItem.DatabaseModifiedDetected(neededRefresh))
                {
                    try
                    {
                        lock (databaseItem)
                        {
                            databaseItem._core = this._core;
                            if(databaseItem.TableLoadMissing(queryMainDetails.product, queryItem, queryMainDetails))
                            {
                                Guid tableIDTemp = sellarenlisedQryTable.ID;
                                for (int x = 0; x < databaseItem.tables.items.Count; x++)
                                {
                                    if (databaseItem.tables.items[x].ID == tableIDTemp)
                                    {
                                        sellarenlisedQryTable = databaseItem.tables.items[x];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // The wait for the table lock is timed. If acquiring it took more than 3 seconds,
                // another caller held the table, and true is returned without a refresh.
                DateTime checkStarted = DateTime.Now;
                lock (queryMainDetails.table)
                {
                    if ((DateTime.Now - checkStarted).TotalSeconds > 3)
                    {
                        return true;
                    }
                    if (userHasRequestedRefresh)
                    {
                        // A user-requested refresh is ignored when another one started within the
                        // last 30 seconds, or 60 seconds when the app is the Cache app. Example:
                        // the limit is -30 and timeStarted is 15 seconds ago, so now minus 30
                        // seconds is earlier than timeStarted and the method returns true.
                        int lastRefreshSeconds = -30;
                        if(galrarix.App.ID== galrarix.App.AppID.Cache)
                        {
                            lastRefreshSeconds = -60;
                        }
                        if (DateTime.UtcNow.AddSeconds(lastRefreshSeconds) < sellarenlisedQryTable.refresh.timeStarted)
                            return true; // Already started a refresh from someone else, so lets not make it happen again

                        // timeStarted is stamped while the lock is still held, so a caller that
                        // arrives next sees a refresh already in progress.
                        sellarenlisedQryTable.refresh.timeStarted = DateTime.UtcNow;
                    }
                    else
                    {
                        // The schedule is checked again inside the lock because the unlocked check
                        // above may be stale. A refresh also counts as started when the schedule
                        // is no longer due measured from timeStarted.
                        if (sellarenlisedQryTable.refresh.RefreshActive() == false)
                        {
                            return true; // Auto refresh has now turned off while we werent looking, so just ignore the refresh need
                        }
                        if (sellarenlisedQryTable.refresh.RefreshRequired(sellarenlisedQryTable.refresh.timeFinished) == false)
                        {
                            return true; // Not refresh needed, while we werent looking, so dont refresh
                        }
                        if (sellarenlisedQryTable.refresh.RefreshRequired(sellarenlisedQryTable.refresh.timeStarted) == false)
                        {
                            return true; // Already started refreshing from someone else, so no point doing it again
                        }

                        sellarenlisedQryTable.refresh.timeStarted = DateTime.UtcNow;
                    }

                    // The refresh is only triggered here; the method does not wait for it to
                    // finish. On success the database is flagged as modified. On failure false is
                    // returned with the errorMessage filled in by TableUpdate.
                    if (databaseItem.TableUpdate(queryMainDetails.userSession.ID, sellarenlisedQryTable, null, true, out errorMessage))
                    {//Triggered refresh, but not going to wait for it to finish
                        databaseItem.DatabaseModfiedSet();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions anywhere in the method become a false result, with the query's table
                // code and the exception message on separate lines.
                errorMessage = "MQ Refresh Trigger Error on Table " + queryItem.tableCode + "\r\n" + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changes filterItem.items in place into display text. It first finds the source filter:
        /// by default the one just before filterIndexNo, or an earlier filter whose name matches
        /// once a _Desc or _CodeDesc suffix is removed. It copies that filter's operator and
        /// values, then formats them as periods, as dates, or as code-to-description results. Every
        /// exception is swallowed, so a failure can leave the filter partly rewritten.
        /// </summary>
        public void ValidateLookupDescriptionGet(Guid userSessionID, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails, ValidateOptions options, FilterItem filterItem, Int32 filterIndexNo)
        {

            if (!filterItem.codePath.StartsWith("/__sysFldLookup")) return;
            _lookupCodeToDescActive = true;
            try
            {

                // Nothing is rewritten unless validation is at the Outputs level.
                if (options.level != ValidLevel.Outputs) return;

                // Returns unless options.details is None.
                if (options.details != ValidDetails.None && options.details != ValidDetails.None) return; //Works for simple field lookups too, not only lookupDesc

                // The CodeDescGet variant adds the weekday to dates and gives "code - description"
                // for looked-up codes.
                Boolean showDay = false;
                if (filterItem.codePath.Equals("/__sysFldLookupCodeDescGet"))
                {
                    showDay = true;
                }

                String userCultureCode = "";
                if (queryMainDetails.userSession != null)
                {
                    userCultureCode = queryMainDetails.userSession.cultureCode;
                }
                // The comments text is used either as a custom date format or as a template with
                // %code% and %description% placeholders, depending on the branch taken.
                String comments = filterItem.CommentsGet();
                Boolean needSearchValues = true;
                String whereValue;

                // Default source is the filter directly before this one. j2 becomes -1 when
                // filterIndexNo is 0.
                Int32 j2 = filterIndexNo - 1;
                // Example: a filter named "Region_CodeDesc" gives matchingFieldName "Region". The
                // first earlier filter named "Region" (ignoring case) that is not itself a system
                // lookup becomes the source. The search stops once the index reaches
                // filterIndexNo, so only earlier filters can match, because this filter has the
                // /__sysFldLookup prefix.
                if (filterItem.name.EndsWith("_Desc", StringComparison.OrdinalIgnoreCase) || filterItem.name.EndsWith("_CodeDesc", StringComparison.OrdinalIgnoreCase))
                {
                    String seachingText = "_Desc";
                    if (filterItem.name.EndsWith("_CodeDesc", StringComparison.OrdinalIgnoreCase))
                    {
                        seachingText = "_CodeDesc";
                    }
                    //Looking for a join to the original item
                    String matchingFieldName = Strings.MidZ(filterItem.name, 0, filterItem.name.Length - seachingText.Length);
                    Int32 j3 = -1;
                    foreach (Command.FilterItem fi2 in queryItem.filter.items)
                    {
                        j3++;
                        if (fi2.name.Equals(matchingFieldName, StringComparison.OrdinalIgnoreCase) && !fi2.codePath.StartsWith("/__sysFldLookup"))
                        {
                            j2 = j3;
                            break;
                        }
                        if (j3 >= filterIndexNo)
                        {
                            break;
                        }
                    }
                }

                //Attempt to configure the search item
                try
                {
                    // The source's values replace this filter's values before any formatting, so
                    // the later branches work on copies of the source values.
                    Command.FilterItem sourceFilterItem = queryItem.filter.items[j2];
                    filterItem.op = sourceFilterItem.op;
                    filterItem.items.Clear();
                    foreach (Command.FilterValue md2 in sourceFilterItem.items)
                    {
                        filterItem.items.Add(new Command.FilterValue(md2.value));
                    }
                    // The first two values are joined only to decide whether a lookup is worth
                    // doing. "<ALL>", blank text or text containing "{@" leaves the copied values
                    // unchanged.
                    whereValue = filterItem.items[0].value;
                    if (whereValue.Equals("<ALL>"))
                    {//No point trying to do a lookup here
                        return;
                    }
                    if (filterItem.items.Count > 1)
                    {
                        whereValue += filterItem.items[1].value;
                    }
                    if (whereValue.Trim().Length == 0)
                    {//Nothing to search 
                        return;
                    }
                    if (whereValue.Contains("{@"))
                    {
                        return;
                    }
                    Schema.Field.CalDataTypeBase dataTypeBase = Filter.GetDataTypeBase(sourceFilterItem);
                    Schema.Field.CalDataType searchDataType = Filter.GetDataType(sourceFilterItem);
                    // Each period is rebuilt from the source values. A resolved result is
                    // formatted as its first 4 characters, a slash, then the next 3 characters,
                    // with "/00" reduced to "/0". Example: "1234005" becomes "1234/005" and then
                    // "1234/05". Values that fail to resolve are added as they are.
                    if (searchDataType == Schema.Field.CalDataType.Period)
                    {
                        needSearchValues = false;
                        filterItem.Clear();
                        foreach (FilterValue fi2 in sourceFilterItem.items)
                        {
                            if (_resolverPeriods.Calculate(fi2.value, userCultureCode))
                            {
                                String outStr = Strings.FormatObject(_resolverPeriods.result);

                                outStr = Strings.MidZ(outStr.ToString(), 0, 4) + "/" + Strings.MidZ(outStr.ToString(), 4, 3);
                                if (outStr.Contains("/00"))
                                {
                                    outStr = outStr.Replace("/00", "/0");
                                }
                                filterItem.Add(new FilterValue(outStr, outStr));
                            }
                            else
                            {
                                filterItem.Add(new FilterValue(fi2.value, fi2.value));
                            }
                        }
                        return;
                    }
                    // Comments holding a code/description placeholder are not a date format, so
                    // they are cleared and the default formats apply.
                    if (dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                    {
                        needSearchValues = false;
                        if (comments.Length > 0)
                        {
                            if (comments.Contains("%code%") || comments.Contains("%description%"))
                            {
                                comments = "";
                            }
                        }

                        foreach (FilterValue fv2 in filterItem.items)
                        {
                            // Values that do not resolve as dates keep the copied source text.
                            if (_resolverDates.Calculate(fv2.value, false, userCultureCode, false))
                            {//We want the universal date style


                                // With a user culture, comments are used as the format when
                                // present. Otherwise Japanese cultures get the ja-JP long date
                                // pattern "D", with " HH:mm" appended, and other cultures get "d
                                // MMMM yyyy" with optional " HH:mm". The weekday is appended after
                                // the date for Japanese cultures and placed before it for all
                                // others.
                                if (userCultureCode.Length > 0)
                                {
                                    if (comments.Trim().Length > 0)
                                    {
                                        fv2.value = _resolverDates.result.ToString(comments, new CultureInfo(userCultureCode));
                                    }
                                    else
                                    {
                                        if (searchDataType == Schema.Field.CalDataType.DateTime || searchDataType == Schema.Field.CalDataType.DateTime)
                                        {
                                            // The time is shown when any of the hour, the minute
                                            // or the second is non-zero. Only a value at exactly
                                            // midnight is displayed as a date only.
                                            if (_resolverDates.result.Hour != 0 || _resolverDates.result.Minute != 0 || _resolverDates.result.Second != 0)
                                            {
                                                if (userCultureCode.StartsWith("ja"))
                                                {
                                                    fv2.value = _resolverDates.result.ToString("D", new CultureInfo("ja-JP")) + " " + _resolverDates.result.ToString("HH:mm", new CultureInfo("ja-JP"));
                                                }
                                                else
                                                {
                                                    fv2.value = _resolverDates.result.ToString("d MMMM yyyy HH:mm", new CultureInfo(userCultureCode));
                                                }
                                            }
                                            else
                                            {
                                                if (userCultureCode.StartsWith("ja"))
                                                {
                                                    fv2.value = _resolverDates.result.ToString("D", new CultureInfo("ja-JP"));
                                                }
                                                else
                                                {
                                                    fv2.value = _resolverDates.result.ToString("d MMMM yyyy", new CultureInfo(userCultureCode));
                                                }
                                            }
                                            if (showDay == true)
                                            {
                                                if (userCultureCode.StartsWith("ja"))
                                                {
                                                    fv2.value = fv2.value + " " + _resolverDates.result.ToString("dddd", new CultureInfo("ja-JP"));
                                                }
                                                else
                                                {
                                                    fv2.value = _resolverDates.result.ToString("dddd", new CultureInfo(userCultureCode)) + " " + fv2.value;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (userCultureCode.StartsWith("ja"))
                                            {
                                                fv2.value = _resolverDates.result.ToString("D", new CultureInfo("ja-JP"));
                                            }
                                            else
                                            {
                                                fv2.value = _resolverDates.result.ToString("d MMMM yyyy", new CultureInfo(userCultureCode));
                                            }
                                            if (showDay == true)
                                            {
                                                if (userCultureCode.StartsWith("ja"))
                                                {
                                                    fv2.value = fv2.value + " " + _resolverDates.result.ToString("dddd", new CultureInfo("ja-JP"));
                                                }
                                                else
                                                {
                                                    fv2.value = _resolverDates.result.ToString("dddd", new CultureInfo(userCultureCode)) + " " + fv2.value;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a user culture, the fixed patterns are formatted
                                    // with no provider, while a custom format and the weekday use
                                    // a CultureInfo built from the user culture code.
                                    if (comments.Trim().Length > 0)
                                    {
                                        fv2.value = _resolverDates.result.ToString(comments, new CultureInfo(userCultureCode));
                                    }
                                    else
                                    {
                                        if (searchDataType == Schema.Field.CalDataType.DateTime || searchDataType == Schema.Field.CalDataType.DateTime)
                                        {
                                            if (_resolverDates.result.Hour != 0 || _resolverDates.result.Minute != 0 || _resolverDates.result.Second != 0)
                                            {
                                                fv2.value = _resolverDates.result.ToString("d MMMM yyyy HH:mm");
                                            }
                                            else
                                            {
                                                fv2.value = _resolverDates.result.ToString("d MMMM yyyy");
                                            }
                                            if (showDay == true) fv2.value = _resolverDates.result.ToString("dddd", new CultureInfo(userCultureCode)) + " " + fv2.value;

                                        }
                                        else
                                        {
                                            fv2.value = _resolverDates.result.ToString("d MMMM yyyy");

                                            if (showDay == true) fv2.value = _resolverDates.result.ToString("dddd", new CultureInfo(userCultureCode)) + " " + fv2.value;
                                        }
                                    }
                                }

                                // unresolvedValue is set to the display text so the two stay the
                                // same.
                                fv2.unresolvedValue = fv2.value;
                            }
                        }
                        return;
                    }

                }
                catch
                {
                }

                // This step is reached for values that are neither periods nor dates, and also
                // when the block above threw before returning.
                if (needSearchValues)
                {
                    // Comments are kept here only as a template containing %code% or
                    // %description%. When one is kept, setCodeDesript switches the output to the
                    // template form.
                    if (comments.Length > 0 && !comments.Contains("%code%") && !comments.Contains("%description%"))
                    {
                        comments = "";
                    }
                    Boolean setCodeDesript = (comments.Length > 0 ? true : false);
                    FilterItem foundFilterItem = null;
                    Boolean addedItem = false;
                    String itemKey = "";
                    String itemKeyList = "";
                    // Cache lifetime in seconds. Property filters get 300 unless their values
                    // contain "#[", which keeps 60. Column filters keep 60.
                    Int32 secondsToCache = 60;
                    try
                    {
                        //Can we find it in the tables model?
                        String searchText = "";

                        foundFilterItem = queryItem.filter.items[j2];

                        // The cache key is built from labelled segments joined by ↈ, starting with
                        // the product code and, if set, the culture. Example: product "P1" and
                        // culture "en" give "P1ↈClt:en" before the table and filter segments are
                        // added.
                        String lookupKeyText = queryItem.productCode;
                        if (userCultureCode.Length > 0)
                        {
                            lookupKeyText += "ↈClt:" + userCultureCode;
                        }
                        // A code path with no "/" is treated as a property. Only its own values go
                        // into the key.
                        if (!foundFilterItem.codePath.Contains("/"))
                        {//This is a property that cant be changed
                            foreach (Command.FilterValue fv in foundFilterItem.items)
                            {
                                searchText += "ↈ" + Strings.FormatObject(fv.value);
                            }
                            if (searchText.Contains("#["))
                            {
                                secondsToCache = 60;
                            }
                            else
                            {
                                secondsToCache = 300;
                            }
                        }
                        else
                        {

                            // For a column, the key also includes the table and the values of the
                            // filters the lookup depends on.
                            lookupKeyText += "ↈTab:" + queryItem.tableCode;
                            //This is a column
                            ItemDetails fd2 = null;
                            // fd2 is declared outside the loop and replaced only when a filter
                            // carries ItemDetails. A filter without details is therefore tested
                            // against the last field settings seen.
                            foreach (FilterItem fi in queryItem.filter.items)
                            {
                                if (!fi.codePath.Contains("/"))
                                {//SuperFilter
                                    lookupKeyText += "ↈSup:" + fi.codePath;
                                    foreach (Command.FilterValue fv in fi.items)
                                    {
                                        lookupKeyText += "ↈ" + Strings.FormatObject(fv.value);
                                    }
                                }
                                else if (fi.details is Command.Objects.ItemDetails)
                                {
                                    fd2 = (fi.details as Command.Objects.ItemDetails);
                                }

                                if (fd2 != null && fd2.field != null)
                                {
                                    // Fields that are always mandatory add their own values.
                                    // Fields with no lookup mode add the values of every filter
                                    // before them. Query-based lookups add the values of earlier
                                    // filters that are mandatory or can be mandatory.
                                    if (fd2.field.behaviour.filter.mandatory == Schema.Field.FilterMandatory.Always)
                                    {
                                        lookupKeyText += "ↈMod:" + fi.codePath;
                                        foreach (Command.FilterValue fv in fi.items)
                                        {
                                            lookupKeyText += "ↈ" + Strings.FormatObject(fv.value);
                                        }
                                    }
                                    else if (fd2.field.lookup.mode == Schema.Field.ItemLookupMode.None)
                                    {
                                        lookupKeyText += "ↈFup:" + fi.codePath;
                                        //Need to use all of the values for the preceeding filters
                                        foreach (Command.FilterItem fi2 in queryItem.filter.items)
                                        {
                                            if (fi2.codePath.Equals(fi.codePath)) break; // Dont want to retrieve one since it cant have come from a lookup, proabally a calculation
                                            foreach (Command.FilterValue fv in fi2.items)
                                            {
                                                lookupKeyText += "ↈ" + Strings.FormatObject(fv.value);
                                            }
                                        }
                                    }
                                    else if (fd2.field.lookup.mode == Schema.Field.ItemLookupMode.BasedOnQuery)
                                    {
                                        lookupKeyText += "ↈMan:" + fi.codePath;
                                        foreach (Command.FilterItem fi2 in queryItem.filter.items)
                                        {
                                            if (fi2.codePath.Equals(fi.codePath)) break; // Dont want to retrieve one since it cant have come from a lookup, proabally a calculation
                                            ItemDetails fi3 = fi2.details as ItemDetails;
                                            if (fi3 != null && fi3.field != null)
                                            {
                                                if (fi2.IsMandatory() || fi3.field.behaviour.filter.mandatory != Schema.Field.FilterMandatory.Never)
                                                {//Only include if its available
                                                    foreach (Command.FilterValue fv in fi2.items)
                                                    {
                                                        lookupKeyText += "ↈ" + Strings.FormatObject(fv.value);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            lookupKeyText += "ↈFld:" + foundFilterItem.codePath;
                            foreach (Command.FilterValue fv in foundFilterItem.items)
                            {
                                searchText += "ↈ" + Strings.FormatObject(fv.value);
                            }
                        }

                        lookupKeyText += "ↈFlt:" + searchText;
                        // Keys longer than 70 characters are replaced by their SHA-1 hash, which
                        // limits the key length. Shorter keys are stored as they are.
                        if (lookupKeyText.Length > 70)
                        {
                            itemKey = galrarix.Library.Data.HashSHA1(lookupKeyText);
                        }
                        else
                        {
                            itemKey = lookupKeyText;
                        }

                        // Expired entries are removed before the search, so a stale description
                        // cannot be returned.
                        _core._lookupDescGet.CleanExpired(true);

                        Schema.Cache.Item cacheItem;
                        if (_core._lookupDescGet.FindCode(itemKey, out cacheItem))
                        {
                            // The cached buffer holds entries of the form code⇛description, each
                            // ending with ↈ, as written further below. Empty pieces from the
                            // trailing separator are skipped.
                            String[] descList = cacheItem.buffer.Split('ↈ');

                            int keysFound = 0;
                            foreach (FilterValue filterValue in filterItem.items)
                            {
                                foreach (String descVal in descList)
                                {
                                    if (descVal.Length == 0) continue;
                                    // Testing StartsWith with the value plus "⇛" requires the
                                    // whole code before the separator to match. For example, "A1"
                                    // does not match an entry for "A10".
                                    if (descVal.StartsWith(filterValue.value) && descVal.StartsWith(filterValue.value + "⇛"))
                                    {
                                        keysFound++;
                                    }
                                }
                            }
                            // The cache is used only when every value finds an entry. Otherwise
                            // the method falls through to a live Lookup query.
                            if (keysFound == filterItem.items.Count)
                            {
                                int keys = 0;
                                //We have all those keys in the file, so just need to get them
                                foreach (FilterValue filterValue in filterItem.items)
                                {
                                    foreach (String descVal in descList)
                                    {
                                        if (descVal.Length == 0) continue;
                                        if (descVal.StartsWith(filterValue.value) && descVal.StartsWith(filterValue.value + "⇛"))
                                        {
                                            String descVal2;
                                            keys = descVal.IndexOf("⇛");
                                            descVal2 = Strings.MidZ(descVal, 0, keys);
                                            whereValue = Strings.MidZ(descVal, keys + 1, descVal.Length);
                                            // Example with code "A1" and description "Alpha": the
                                            // template "%code% (%description%)" gives "A1
                                            // (Alpha)", showDay gives "A1 - Alpha", and otherwise
                                            // the result is "Alpha".
                                            if (setCodeDesript == true)
                                            {
                                                filterValue.value = comments.Replace("%code%", descVal2).Replace("%description%", whereValue);
                                            }
                                            else if (showDay == true)
                                            {
                                                filterValue.value = descVal2 + " - " + whereValue;
                                            }
                                            else
                                            {
                                                filterValue.value = whereValue;
                                            }

                                            filterValue.unresolvedValue = filterValue.value;
                                            break;
                                        }
                                    }
                                }
                                return ;
                            }
                        }
                        // Only set once the key was built and the cache checked without an
                        // exception, so results are cached only under a valid key.
                        addedItem = true;
                    }
                    catch
                    {
                    }

                    {
                        //Create a command item
                        Lookup lookupProcess = new Lookup(_core)
                        {
                            _filterCodeToDescGetMode = true
                        };

                        // The Lookup runs on a clone of the query with the source filter index j2,
                        // and its result comes back in outQueryItem.
                        Command.Item queryItemClone = queryItem.Clone();
                        Command.Item outQueryItem;

                        if (lookupProcess.Execute(userSessionID, queryItemClone, j2, true, out outQueryItem))
                        {
                            Command.Objects.MainDetails queryResMainDetails = outQueryItem.details as Command.Objects.MainDetails;

                            int dataIndex = 0;
                            // Column 0 holds the code. The description comes from column 1 when
                            // the result has more than one column, otherwise from column 0 itself.
                            if (queryResMainDetails.dataResults.column.items.Count > 1)
                            {
                                dataIndex = 1;
                            }

                            String queryResValue = "";
                            // Code cells are formatted to strings first so that the ToString
                            // comparison below matches the text of the filter values.
                            foreach (RowItem ri in queryResMainDetails.dataResults.row.items)
                            {
                                if (!(ri.cell[0].value is string))
                                {
                                    ri.cell[0].value = Strings.FormatObject(ri.cell[0].value);
                                }
                            }
                            int used = 0;
                            foreach (Command.FilterValue filterValue in filterItem.items)
                            {
                                foreach (RowItem ri in queryResMainDetails.dataResults.row.items)
                                {
                                    // A null code cell is compared as "<null>".
                                    if (ri.cell[0].value == null)
                                    {
                                        queryResValue = "<null>";
                                    }
                                    else
                                    {
                                        queryResValue = ri.cell[0].value.ToString();
                                    }
                                    // Codes match ignoring case, and only the first matching row
                                    // is used. An empty description leaves the value unchanged and
                                    // is neither counted nor cached.
                                    if (queryResValue.Equals(filterValue.value, StringComparison.OrdinalIgnoreCase))
                                    {
                                        whereValue = Strings.FormatObject(ri.cell[dataIndex].value);
                                        if (whereValue.Length > 0)
                                        {
                                            if (setCodeDesript == true)
                                            {
                                                filterValue.value = comments.Replace("%code%", queryResValue).Replace("%description%", whereValue);
                                                filterValue.unresolvedValue = filterValue.value;
                                            }
                                            else if (showDay == true)
                                            {
                                                filterValue.value = queryResValue + " - " + whereValue;
                                                filterValue.unresolvedValue = filterValue.value;
                                            }
                                            else
                                            {
                                                filterValue.value = whereValue;
                                                filterValue.unresolvedValue = filterValue.value;
                                            }
                                            used++;
                                            //Try appending the keys to the file
                                            if (addedItem)
                                            {
                                                // Each resolved pair is added in the
                                                // code⇛descriptionↈ form that the cache read above
                                                // parses.
                                                itemKeyList = itemKeyList + queryResValue + "⇛" + whereValue + "ↈ";
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                            // The pairs are cached only when at least one value was resolved, with
                            // the lifetime chosen above. A partly resolved list is still stored,
                            // but a later read uses it only when all of that request's values are
                            // present.
                            if (used != 0)
                            {
                                if (addedItem)
                                {
                                    _core._lookupDescGet.Add(new Schema.Cache.Item(itemKey, itemKeyList, "", "", secondsToCache));
                                }
                            }
                        }
                    }
                }


            }
            catch
            {
            }
        }

        /// <summary>
        /// The short overloads pass -99 as upToIndex and false for useFilterDefaultsIfInvalid.
        /// Unless given, details is ValidDetails.None.
        /// </summary>
        public Boolean Validate(Guid userSessionID, Command.Item queryItem, ValidLevel validLevel)
        {
            return Validate(userSessionID, queryItem, validLevel, -99, false, ValidDetails.None);
        }

        public Boolean Validate(Guid userSessionID, Command.Item queryItem, ValidLevel validLevel, ValidDetails validDetails)
        {
            return Validate(userSessionID, queryItem, validLevel, -99, false, validDetails);
        }

        public Boolean Validate(Guid userSessionID, Command.Item queryItem, ValidLevel validLevel, Int32 upToIndex, ValidDetails validDetails)
        {
            return Validate(userSessionID, queryItem, validLevel, upToIndex, false, validDetails);
        }

        /// <summary>
        /// Builds the options with dynamic outputs turned off and forwards them to the
        /// options-based Validate, whose result it returns.
        /// </summary>
        public Boolean Validate(Guid userSessionID, Command.Item queryItem, ValidLevel validLevel, Int32 upToIndex, Boolean useFilterDefaultsIfInvalid, ValidDetails validDetails)
        {
            ValidateOptions options = new ValidateOptions();
            options.setDynamicOutputs = false;
            options.level = validLevel;
            options.upToIndex = upToIndex;
            options.useFilterDefaultsIfInvalid = useFilterDefaultsIfInvalid;
            options.details = validDetails;
            return Validate(userSessionID, queryItem, options);
        }
    }
}
