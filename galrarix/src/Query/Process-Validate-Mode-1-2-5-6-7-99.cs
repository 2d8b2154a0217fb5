/*
 * Checks a query command against the engine core, the user's session and the product schema, in
 * stages gated by options.level: session and product, super field, table, filters, outputs, then
 * optional test execution, unions and execute-based checks. Most stages return early once the
 * requested level is below them. It fills a new MainDetails as it goes and also rewrites the query
 * itself, adding filters, outputs and hints and reshaping outputs from system filters. One-time
 * product, table, super field and user events run under locks, guarded by flags or marker strings.
 * Fatal errors return false at once; other failures clear result and append to queryItem.status.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

using galrarix.Server;
using galrarix.Schema;
using galrarix.Query.Command;
using galrarix.Query.Data;

using System.IO;
using System.Security.Policy;
using static System.Net.Mime.MediaTypeNames;

using galrarix.Query.Command.Objects;
using ItemDetailsOutputFilter = galrarix.Query.Command.Objects.ItemDetailsOutputFilter;
using galrarix.Query.Library;
using System.CodeDom;
using static galrarix.Query.Command.FilterList;
using static galrarix.Schema.Field.Item;

namespace galrarix.Query {
    public partial class Process {

        #region ValidateDataQuery

        /// <summary>
        /// Returns true when the query passes every stage up to options.level. Returns false at the
        /// first fatal error, or when any collected check has failed. The query is changed in
        /// place: its status, details, filter values and operators, outputs and option hints. A
        /// Guid.Empty session ID skips the session lookup, so the session must already be on the
        /// new queryDetails or validation stops. The finally block runs after every return,
        /// including the early ones, so options.details always decides what happens to the details
        /// gathered.
        /// </summary>
        public bool Validate(System.Guid userSessionID, galrarix.Query.Command.Item queryItem, ValidateOptions options) {
            // Created outside the try so the catch and finally blocks can use it. Lookups fill it
            // through out parameters (the user session, product and table), and later stages and
            // the finally block read them from here.
            Command.Objects.MainDetails queryDetails = new Command.Objects.MainDetails();
            // Becomes true once the first /__sysFldTableRedirect filter is handled and is never
            // reset. On the pass after a redirect, the redirect filter is therefore not applied
            // again, which lets the table loop end. Filters whose code paths are not found on the
            // new table are skipped instead of failing.
            bool isOutputFilter = false;
            try {
                // resultsMessage is reused as the out value of many checks and as a message
                // buffer. Several append steps test the status message against its current content
                // before adding to it.
                string resultsMessage = string.Empty;
                // Collects non-fatal failures. Checks that set it to false still let validation go
                // on, so more messages can be appended to the status, and later stages return it.
                bool result = true;
                Command.FilterItem filterItem = null;
                // The replacement item only lives inside this call; the caller gets false and
                // keeps its own null reference.
                if (queryItem == null) {
                    queryItem = new galrarix.Query.Command.Item();
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Query object null!", "");
                    return false;
                }
                // Status is reset to OK here because later error handling tests for OK to choose
                // between creating a new status for the first error and appending to the existing
                // message.
                queryItem.details = queryDetails;
                queryItem.status = new Status.Item(Status.Category.OK, "", "", "");
                // writebackMode is a Process member, so it is cleared on every call and only
                // switched on by the <WritebackContext/> hint. The <SetDynamicOutputs/> hint turns
                // on options.setDynamicOutputs, which every output-shaping system filter below
                // requires.
                writebackMode = false;
                if (queryItem.OptionsActive()) {
                    if (queryItem.options.hints.Contains("<WritebackContext/>")) { writebackMode = true; }
                    if (queryItem.options.hints.Contains("<SetDynamicOutputs/>")) { options.setDynamicOutputs = true; }
                }
                // When _includeRowCatInOutput is set, a hidden string output named _DataRowCat is
                // added once. The exact-name search keeps repeated validations of the same query
                // from adding a second copy.
                if (_includeRowCatInOutput) {
                    bool result1 = false;
                    foreach (Command.OutputItem item in queryItem.output.items) {
                        if (item.name.Equals("_DataRowCat")) { result1 = true; break; }
                    }
                    if (!result1) {
                        Command.OutputItem outputItemHide = new Command.OutputItem("_DataRowCat");
                        outputItemHide.name = "_DataRowCat";
                        outputItemHide.attributes.caption = "Row Category";
                        outputItemHide.function = OutputFunction.Expression;
                        outputItemHide.expression = new Command.Expression();
                        // The expression text is a quoted empty string, so the column evaluates to
                        // an empty string.
                        outputItemHide.expression.buffer = "\"\"";
                        outputItemHide.hidden = true;
                        outputItemHide.dataType = Schema.Field.CalDataType.String;
                        outputItemHide.showTotal = Schema.Field.OutputShowTotal.None;
                        queryItem.output.Add(outputItemHide);
                    }
                }
                // A non-empty session ID must resolve through the server's session list, which
                // needs _core. The session found is written straight into
                // queryDetails.userSession.
                if (!userSessionID.Equals(System.Guid.Empty)) {
                    if (_core == null) {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "No engine core set during query validation", "");
                        return false;
                    }
                    if (!_core.server.userSession.FindID(userSessionID, out queryDetails.userSession)) {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "User Session has expired, try refreshing\r\n" + userSessionID.ToString(), "");
                        return false;
                    }
                }
                else if (queryDetails.userSession == null) {
                    // Without a session ID, the session has to be on queryDetails already. The
                    // message gets extra guidance when the app is App.AppID.QueryPublisher.
                    resultsMessage = "The query user session details have not been set";
                    if (galrarix.App.ID == App.AppID.QueryPublisher) { resultsMessage += "\r\nThis can occur if the User Account that Published this report is not longer valid and it is set as Public\r\nPlease try opening and closing the Published Report in Publisher so that a valid user can be associated with it"; }
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", resultsMessage, "");
                    return false;
                }
                // A blank product code is filled from queryDetails.product when one is set.
                // Otherwise the error uses the DataValueCannotBeLeftBlank language text, whose
                // default is %%1is blank, with %%1 replaced by the ProductCode text.
                if (queryItem.productCode.Length == 0) {
                    if (queryDetails.product != null) { queryItem.productCode = queryDetails.product.code; }
                    else {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", _core.LanguageGet("DataValueCannotBeLeftBlank", queryDetails.LanguageCode(), "%%1is blank").Replace("%%1", _core.LanguageGet("ProductCode", queryDetails.LanguageCode(), "")), "");
                        return false;
                    }
                }
                // FindCodeUnique both tests the code and sets queryDetails.product. On a miss, the
                // System product is loaded into queryDetails.product first, so queryDetails holds
                // a product while ValidateFilterError and LanguageTextGet build the message.
                if (!_core.product.FindCodeUnique(queryItem.productCode, out queryDetails.product)) {
                    _core.product.FindCodeUnique("System", out queryDetails.product);
                    queryItem.status = new Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", ValidateFilterError(queryDetails, queryItem.productCode, queryDetails.LanguageTextGet("FilterValueInvalidProductCode", queryItem.productCode), false), "");
                    return false;
                }
                // The product's NOLOCK setting is only the starting value; a /__sysFldSqlNoLock
                // filter in the filter loop can override it.
                queryDetails.sqlWithNoLock = queryDetails.product._withNoLock;
                // Licence checks are skipped during user sync. A limited licence that is due for
                // renewal triggers a server renewal check first. System products mark the query
                // Unlicenced only for their limited tables, while any other product with a limited
                // licence is always marked. Only the constraint changes and the category stays OK,
                // so validation carries on.
                if (queryDetails.product.licence != null && queryDetails.product.licence.isLimited && !_userSync) {
                    if (queryDetails.product.licence.isRenewDue) {
                        _core.server.LicenseRenewalCheck(true);
                    }
                    if (queryDetails.product.IsSystem()) {
                        if (queryDetails.product.IsSystemTableLimited(queryItem.tableCode)) {
                            queryItem.status.constraint = Status.Constraint.Unlicenced;
                        }
                    }
                    else {
                        queryItem.status.constraint = Status.Constraint.Unlicenced;
                    }
                }
                // Double-checked lock. The unlocked test avoids taking the monitor once startup
                // has run, and the repeat test inside the lock stops a thread that was waiting
                // from running the startup event a second time. The resolver is pointed at this
                // product and query before the event runs. queryDetails.table is not looked up
                // until the table stage, so the resolver gets whatever that field holds at this
                // point.
                if (!queryDetails.product.processEvents.onStartUp.initializeDone) {
                    lock (queryDetails.product.processEvents.onStartUp) {
                        if (!queryDetails.product.processEvents.onStartUp.initializeDone) {
                            if (_resolver != null) {
                                _resolver._productItem = queryDetails.product;
                                _resolver._queryItem = queryItem;
                                _resolver._tableItem = queryDetails.table;
                            }
                            else {
                                _resolver = new galrarix.Library.Resolver();
                                _resolver._productItem = queryDetails.product;
                                _resolver._queryItem = queryItem;
                            }
                            queryDetails.product.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, queryDetails.product.processEvents.onStartUp, queryItem, _resolver);
                        }
                    }
                }
                // Same double-checked pattern, reusing the onStartUp monitor. The done flag is set
                // before the custom field source is queried, so other threads skip this block even
                // while the check is still running or if it throws.
                if (!queryDetails.product.CustomFieldCheckDone()) {
                    lock (queryDetails.product.processEvents.onStartUp) {
                        if (!queryDetails.product.CustomFieldCheckDone()) { // Double Check Lock
                            queryDetails.product.CustomFieldCheckDone(true);
                            Schema.CustomField.Main source = new Schema.CustomField.Main(_core);
                            queryDetails.product.CustomFieldActive(source.ProductIsActive(queryDetails.product.code));
                        }
                    }
                }
                // Runs the refresh event at most once per interval. Example: with
                // _refreshIntervalSec 300 and a last run at 10:00:00, the first validation after
                // 10:05:00 runs it. The timestamp is written before the event executes, so a
                // failing event is not retried until the next interval has passed.
                if (queryDetails.product._refreshIntervalSec > 0) {
                    if (queryDetails.product._refreshIntervalLastDone.AddSeconds(queryDetails.product._refreshIntervalSec) < System.DateTime.Now) {
                        if (queryDetails.product.processEvents.onRefresh.Active()) {
                            queryDetails.product._refreshIntervalLastDone = DateTime.Now;
                            ValidateExecuteProcessEvent(galrarix.Schema.Process.Module.ModCategory.SystemOnRefresh, queryDetails.product.processEvents.onRefresh, queryItem, queryDetails, true);
                        }
                    }
                }
                // Finds the session's entry for this product by mount ID. pi and
                // userSessionProductItem are set from it, and the break means only the first match
                // is used.
                galrarix.Server.UserSession.ProductItem pi = null;
                foreach (galrarix.Server.UserSession.ProductItem item in queryDetails.userSession.product.items) {
                    if (queryDetails.product.mountID.Equals(item.mountID)) {
                        pi = item;
                        queryDetails.userSessionProductItem = item;
                        // User validation and logon events run once per session product entry,
                        // each guarded by its own initialized flag.
                        if (item.processEvents.onUserValidation.active) {
                            if (!item.processEvents.onUserValidation.initialized) {
                                // The empty lock blocks until any thread running this event
                                // releases the monitor, so the flag is read again only after that
                                // run has finished.
                                lock (item.processEvents.onUserValidation) { }
                            }
                            if (!item.processEvents.onUserValidation.initialized) {
                                // The event executes while holding the event's monitor, so two
                                // validations in the same session do not run it side by side.
                                lock (item.processEvents.onUserValidation) {
                                    queryDetails.product.ProcessEventExecuteUserSession(item.processEvents.onUserValidation, queryDetails.userSession, queryItem, _resolver);
                                }
                            }
                        }
                        if (item.processEvents.onUserLogon.active) {
                            if (!item.processEvents.onUserLogon.initialized) {
                                lock (item.processEvents.onUserLogon) { }
                            }
                            if (!item.processEvents.onUserLogon.initialized) {
                                lock (item.processEvents.onUserLogon) {
                                    // The logon event also holds item.stateValues, which keeps out
                                    // other code that locks the state values while logon runs.
                                    lock (item.stateValues) {
                                        queryDetails.product.ProcessEventExecuteUserSession(item.processEvents.onUserLogon, queryDetails.userSession, queryItem, _resolver);
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
                // A session without an entry for this product's mount ID cannot be validated
                // further. This check runs at every level, including the Product level that ends
                // just below.
                if (pi == null) {
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "The user session product details are out of sync for " + queryItem.productCode, "");
                    return false;
                }
                // The Product level ends here, after the session, product and user events.
                if (options.level < ValidLevel.Product) { return true; }
                // A new resolver is built for this query on each call. A seed query held by the
                // previous resolver is carried over; nothing else from the old resolver is kept.
                if (_resolver != null && _resolver._seedQueryItem != null) {
                    Command.Item _seedQueryItemOriginal = _resolver._seedQueryItem;
                    _resolver = new galrarix.Library.Resolver(queryItem);
                    _resolver._seedQueryItem = _seedQueryItemOriginal;// Retains details even if a child item is being saved
                }
                else { _resolver = new galrarix.Library.Resolver(queryItem); }
                // These MainDetails flags are worked out for this query below: post-processing by
                // output expressions, whether options are active, and whether the super field has
                // several values.
                queryDetails.expressionPostProcessActive = false;
                queryDetails.optionsActive = false;
                queryDetails.superFieldMuliplePresent = false;
                // Totals are only calculated for Detail and Aggregation modes. rowTotals is
                // cleared so no earlier totals object is kept.
                if (queryItem.OptionsActive()) {
                    queryDetails.optionsActive = true;
                    if (queryItem.options.calcTotals) {
                        if (queryItem.mode == QueryMode.Detail || queryItem.mode == QueryMode.Aggregation) {
                            queryDetails.calTotalsActive = true;
                            queryDetails.rowTotals = null;
                        }
                    }
                }
                // When any enabled child union item has a [_ShowTotalInclude] or
                // [_HideTotalInclude] total mode, totals are forced on for the whole query.
                // Options are created if the query has none.
                if (App.ID == galrarix.App.AppID.WebApp) { // mobiledocs specific
                    if (queryItem.mode == galrarix.Query.QueryMode.Aggregation || queryItem.mode == galrarix.Query.QueryMode.Detail) {
                        if (queryItem.union != null && queryItem.union.Active()) {
                            bool IncludesTotalOn = false;
                            foreach (Command.UnionItem item in queryItem.union.items) {
                                if (item.enabled && !item.IsParent()) {
                                    if (item.totalMode.Contains("[_ShowTotalInclude]") || item.totalMode.Contains("[_HideTotalInclude]")) {
                                        IncludesTotalOn = true;
                                        break;
                                    }
                                }
                            }
                            if (IncludesTotalOn) {
                                if (queryItem.options == null) { queryItem.options = new galrarix.Query.Command.Options(); }
                                queryItem.options.calcTotals = true;
                                queryDetails.optionsActive = true;
                                queryDetails.calTotalsActive = true;
                                queryDetails.rowTotals = null;
                            }
                        }
                    }
                }
                // The super field is a product-level filter field that every query on the product
                // gets. The loop looks for a filter on its code path. If none exists, it appends
                // one set to Equal the default value and scans again, so the next pass can find
                // it. Only the first filter on that path is processed here, and the main filter
                // loop skips it.
                if (queryDetails.product.superField.active) { // Check Super Field Not First #################################################################
                    while (true) {
                        bool superFieldCheckDone = false;
                        string superFieldValueLast = string.Empty;
                        // filterItensIndex always equals index. It is used later to pick the super
                        // field filter out of cloned queries by position.
                        int filterItensIndex = -1;
                        for (int index = 0; index < queryItem.filter.items.Count; index++) {
                            filterItensIndex++;
                            if (queryItem.filter.items[index].codePath.Equals(queryDetails.product.superField.item.code)) {
                                filterItem = queryItem.filter.items[index];
                                // The details are built directly from the super field item, with
                                // no code path lookup.
                                filterItem.details = new Command.Objects.ItemDetails(1, queryDetails.table);
                                ((Command.Objects.ItemDetails)filterItem.details).field = queryDetails.product.superField.item;
                                superFieldCheckDone = true;
                                // An upToIndex of -1 stops as soon as the super field filter is
                                // found and linked, before its values are checked.
                                if (options.upToIndex == -1) { return true; }
                                filterItem._dataType = Library.Filter.GetDataType(filterItem);
                                // Only plain sub query filters are checked here. Lookup sub
                                // queries, and sub queries that restrict lookup values, are left
                                // alone.
                                if (filterItem.attributes.SubQueryActive() && !filterItem.attributes.SubQueryIsForLookup() && !filterItem.attributes.SubQueryIsRestrictsLookupValues()) {
                                    if (!ValidateFilterSubQueryValues(queryItem, queryDetails, filterItem)) {
                                        if (queryItem.status.category == Status.Category.OK) { queryItem.status = new Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, queryDetails.LanguageTextGet("SubQueryInvalid") + " - " + queryDetails.LanguageTextGet("Filter"), "Filter Field '" + filterItem.codePath + "' on Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                        else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + queryDetails.LanguageTextGet("SubQueryInvalid") + " - " + queryDetails.LanguageTextGet("Filter"); }
                                        result = false;
                                    }
                                }
                                // The operator is set from the values before they are checked.
                                // More than one value marks the super field as multi-valued for
                                // the rest of the query.
                                galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(filterItem, queryItem.mode);
                                queryDetails.superFieldMuliplePresent = filterItem.items.Count > 1;
                                for (int nValue = 0; nValue < filterItem.items.Count; nValue++) { // Filter Values
                                    // A value wrapped in {= and } is an expression, resolved in
                                    // place by the resolver.
                                    if (filterItem.items[nValue].value.StartsWith("{=") && filterItem.items[nValue].value.EndsWith("}")) {
                                        _resolver.Parse(ref filterItem.items[nValue].value);
                                    }
                                    // Values containing #[ are filter mappings. FilterResolve can
                                    // replace the value list, so the operator and the multi-value
                                    // flag are worked out again afterwards.
                                    if (filterItem.items[nValue].value.Contains("#[")) { // Filter Mapping
                                        if (!galrarix.Query.Library.FilterMap.FilterResolve(_core, queryItem, filterItem, out resultsMessage)) {
                                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, resultsMessage, "");
                                            return false;
                                        }
                                        galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(filterItem, queryItem.mode);
                                        queryDetails.superFieldMuliplePresent = filterItem.items.Count > 1;
                                    }
                                    // An invalid value can fall back to the super field's defaults
                                    // when the options ask for it, or at Lookup level when
                                    // upToIndex is 0 or -99. Value 0 takes defaultValue1, value 1
                                    // takes defaultValue2, and any later value becomes empty; both
                                    // value and unresolvedValue are overwritten. Example: with
                                    // values X and Y and X invalid, X is replaced by the resolved
                                    // defaultValue1 and checked again. If the default also fails,
                                    // the error reports the first message, not the one for the
                                    // default.
                                    if (!ValidateFilterValue(userSessionID, queryItem, queryDetails, options, filterItem, nValue, filterItem.items[nValue].value, out resultsMessage)) {
                                        if (options.useFilterDefaultsIfInvalid || (options.level == ValidLevel.Lookup && (options.upToIndex == 0 || options.upToIndex == -99))) {
                                            string filter1 = queryDetails.product.superField.item.behaviour.filter.defaultValue1;
                                            string filter2 = queryDetails.product.superField.item.behaviour.filter.defaultValue2;
                                            string superFieldValueAfter = string.Empty;
                                            _resolver.Parse(ref filter1); _resolver.Parse(ref filter2);
                                            if (nValue == 0) { superFieldValueAfter = filter1; }
                                            if (nValue == 1) { superFieldValueAfter = filter2; }
                                            filterItem.items[nValue].value = superFieldValueAfter;
                                            filterItem.items[nValue].unresolvedValue = superFieldValueAfter;
                                            if (!ValidateFilterValue(userSessionID, queryItem, queryDetails, options, filterItem, nValue, superFieldValueAfter, out string resultsMessageDefault)) {
                                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, resultsMessage, "Field code path " + filterItem.codePath + " in Product " + queryDetails.product.description.getText());
                                                return false;
                                            }
                                        }
                                        else {
                                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, resultsMessage, "Field code path " + filterItem.codePath + " in Product " + queryDetails.product.description.getText());
                                            return false;
                                        }
                                    }
                                    // Each value becomes a marker such as [ABC\t] in the event's
                                    // values string, so the product super field event runs once
                                    // per distinct value for the product. The closing tab and
                                    // bracket stop prefix matches: a string holding [AB\t] does
                                    // not contain [A\t]. An empty value gives [\t] and never fires
                                    // the event.
                                    superFieldValueLast = "[" + filterItem.items[nValue].value + "\t]";
                                    if (queryDetails.product.processEvents.onSuperField.Active() && !superFieldValueLast.Equals("[\t]") && !queryDetails.product.processEvents.onSuperField.values.Contains(superFieldValueLast)) {
                                        // The repeat test inside the lock keeps two threads with
                                        // the same value from both running the event.
                                        lock (queryDetails.product.processEvents.onSuperField) {
                                            if (!queryDetails.product.processEvents.onSuperField.values.Contains(superFieldValueLast)) {
                                                bool executeEvent = true;
                                                // For one product code, the value <DEFAULT> is
                                                // resolved to a company name. If that name's marker
                                                // is already recorded, the event is skipped and the
                                                // <DEFAULT> marker is added. Otherwise the name's
                                                // marker is added and the event still runs. If
                                                // resolution leaves a { in the name, or throws into
                                                // the empty catch, nothing is recorded for the name
                                                // and the event runs.
                                                if (superFieldValueLast.Equals("[<DEFAULT>\t]")) {
                                                    try {
                                                        if (queryDetails.product.code.Equals("SAPBusOne")) {
                                                            string cmpName = "{=cmp_<DEFAULT>::CompanyName}";
                                                            _resolver.Parse(ref cmpName, false);
                                                            if (!cmpName.Contains("{")) {
                                                                if (queryDetails.product.processEvents.onSuperField.values.Contains("[" + cmpName + "\t]")) {
                                                                    executeEvent = false;
                                                                    queryDetails.product.processEvents.onSuperField.values += superFieldValueLast;
                                                                }
                                                                else { queryDetails.product.processEvents.onSuperField.values += "[" + cmpName + "\t]"; }
                                                            }
                                                        }
                                                    } catch { }
                                                }
                                                if (executeEvent) {
                                                    // The event runs on a copy made with Clone(true). In
                                                    // that copy, the super field filter at the same
                                                    // position is narrowed to Equal the single current
                                                    // value, so the event sees one value at a time. The
                                                    // resolver points at the copy during the call and
                                                    // back at the real query after it. The marker is
                                                    // added before the event runs, so a failing event is
                                                    // not retried for that value.
                                                    Command.Item queryItemCloned = queryItem.Clone(true);
                                                    queryItemCloned.filter.items[filterItensIndex].items.Clear();
                                                    queryItemCloned.filter.items[filterItensIndex].op = FilterOperator.Equal;
                                                    queryItemCloned.filter.items[filterItensIndex].items.Add(new Command.FilterValue(filterItem.items[nValue].value));
                                                    _resolver._queryItem = queryItemCloned;
                                                    queryDetails.product.processEvents.onSuperField.values += superFieldValueLast;
                                                    queryDetails.product.ProcessEventExecute(Schema.Process.Module.ModCategory.SystemOnSuperField, queryDetails.product.processEvents.onSuperField, queryItemCloned, _resolver, true, true);
                                                    _resolver._queryItem = queryItem;
                                                }
                                            }
                                        }
                                    }
                                    // The user-level super field event uses the same marker
                                    // scheme, but the markers live on the session's product entry,
                                    // so the event runs once per value per session. The empty lock
                                    // waits for any product-level super field event still running
                                    // for this product before the user event is considered.
                                    if (queryDetails.product.processEvents.onUserSuperField.Active() && !superFieldValueLast.Equals("[\t]") && !queryDetails.userSessionProductItem.processEvents.onUserSuperField.values.Contains(superFieldValueLast)) {
                                        lock (queryDetails.product.processEvents.onSuperField) { }
                                        if (!queryDetails.userSessionProductItem.processEvents.onUserSuperField.values.Contains(superFieldValueLast)) {
                                            lock (queryDetails.userSessionProductItem.processEvents.onUserSuperField) {
                                                if (!queryDetails.userSessionProductItem.processEvents.onUserSuperField.values.Contains(superFieldValueLast)) {
                                                    Command.Item queryItemCloned = queryItem.Clone(true);
                                                    queryItemCloned.filter.items[filterItensIndex].items.Clear();
                                                    queryItemCloned.filter.items[filterItensIndex].op = FilterOperator.Equal;
                                                    queryItemCloned.filter.items[filterItensIndex].items.Add(new Command.FilterValue(filterItem.items[nValue].value));
                                                    _resolver._queryItem = queryItemCloned;
                                                    queryDetails.userSessionProductItem.processEvents.onUserSuperField.values += superFieldValueLast;
                                                    queryDetails.product.ProcessEventExecuteUserSession(queryDetails.userSessionProductItem.processEvents.onUserSuperField, queryDetails.userSession, queryItemCloned, _resolver, true);
                                                    _resolver._queryItem = queryItem;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Only the first filter on the super field path is processed; the
                                // scan ends after it.
                                break;
                            }
                        }
                        if (superFieldCheckDone) { break; }
                        string defaultValue1 = queryDetails.product.superField.item.behaviour.filter.defaultValue1;
                        if (defaultValue1.Contains("{")) { _resolver.Parse(ref defaultValue1); }
                        galrarix.Query.Command.FilterItem filterItemAdd = new Command.FilterItem(queryDetails.product.superField.item.code, FilterOperator.Equal, defaultValue1);
                        queryItem.filter.items.Add(filterItemAdd);
                    }
                    // At Lookup level with upToIndex 0, validation stops after the super field.
                    if (options.level == ValidLevel.Lookup && options.upToIndex == 0) { return true; }
                } // Super Field Check #################################################################
                // This loop runs the table and filter stages once. It repeats them only when a
                // /__sysFldTableRedirect filter changes queryItem.tableCode; every other path
                // leaves through break or return.
                while (true) {
                    // The access flags are cleared on each pass, because a redirect changes the
                    // table being checked.
                    queryDetails.tableAccessDenied = false;
                    queryDetails.tableAccessDeniedList = string.Empty;
                    // Table restrictions apply to users without admin rights, outside user sync,
                    // and only while this product's [codeUnique] marker is absent from the user's
                    // productRestrictTablesInactive string. A _restrictTables value is a comma
                    // list that needs a comma on both sides of each code. With ,T1,T2, a query on
                    // T1 goes to ValidateTableAccessCheck, while a query on T3 only records the
                    // list in tableAccessDeniedList, which does not fail validation here.
                    // [_ApplySuper] always sends the value to the check.
                    if (!queryDetails.userSession.user.adminRights && !_userSync && !queryDetails.userSession.user.productRestrictTablesInactive.Contains("[" + pi.codeUnique + "]")) { // Table Restriction Check
                        galrarix.Server.ProductSettings.Item psRestrictTables = queryDetails.userSession.user.productSettings.runtime.Find(pi);
                        // When the runtime settings have no properties or no _restrictTables
                        // entry, the product's marker is appended, so later validations for this
                        // user skip the lookup.
                        if (psRestrictTables != null && psRestrictTables.property.items.Count > 0) {
                            if (psRestrictTables.property.FindCode("_restrictTables", out Schema.Property.Item item)) {
                                if (item.value != null) {
                                    if (item.value.ToString().Contains("," + queryItem.tableCode + "," ) || item.value.ToString().Contains("[_ApplySuper]")) { // Allowed Table
                                        ValidateTableAccessCheck(queryItem, queryDetails, item.value.ToString());
                                    }
                                    else { // Not Allow Table
                                        queryDetails.tableAccessDeniedList = item.value.ToString();
                                    }
                                }
                            }
                            else { queryDetails.userSession.user.productRestrictTablesInactive += "[" + pi.codeUnique + "]"; } // Optimise as  custom  code is not used
                        }
                        else { queryDetails.userSession.user.productRestrictTablesInactive += "[" + pi.codeUnique + "]"; } // Optimise as  custom  code is not used
                    }
                    // The Table level ends here, after the restriction check but before the table
                    // code is resolved.
                    if (options.level < ValidLevel.Table) {
                        return true;
                    }
                    // A blank table code is filled from queryDetails.table if one is set;
                    // otherwise validation fails.
                    if (queryItem.tableCode.Length == 0) {
                        if (queryDetails.table != null) {
                            queryItem.tableCode = queryDetails.table.code;
                        }
                        else {
                            queryItem.status = new Status.Item(Status.Category.InvalidTable, "", "Table Code is blank!", "");
                            return false;
                        }
                    }
                    // When the table code is not found, each source gets one chance to load the
                    // table before the query fails. "MQ" products load missing sellarenlised
                    // tables, System tables starting with "FM" sync the Form Designer data model,
                    // and anything else tries an on-the-fly custom table sync.
                    if (!queryDetails.product.table.FindCode(queryItem.tableCode, out queryDetails.table)) {
                        if (queryItem.productCode.StartsWith("MQ")) {
                            // The as cast gives null when the product holds no database of that
                            // type. In that case nothing is loaded and the search below simply
                            // runs again. _core is handed to the database before it loads missing
                            // tables.
                            SellarenlisedQuery.Database.Item db = queryDetails.product.SellarenlisedQueryDbGet() as SellarenlisedQuery.Database.Item;
                            if (db != null) { db._core = _core; db.TableLoadMissing(queryDetails.product, queryItem, queryDetails); }
                            string sellarenlisedQueryMissingMessage = string.Empty;
                            if (!queryDetails.product.table.FindCode(queryItem.tableCode, out queryDetails.table)) {
                                // The restart hint differs by app ID: service wording for
                                // App.AppID.QueryPublisher, session wording otherwise.
                                if (App.ID == App.AppID.QueryPublisher || App.ID == App.AppID.QueryPublisher) {
                                    sellarenlisedQueryMissingMessage = "\r\nThe missing table may have been created outside the Service on a local connection or it may have been delete. Restarting the Service will pick up the new Tables";
                                }
                                else {
                                    sellarenlisedQueryMissingMessage = "\r\nThe missing table may have been created outside this session. Restarting the session will pick up the new Tables";
                                }
                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidTable, "", "Invalid Sellarenlized Query Table Code " + queryItem.tableCode + " in Product " + queryDetails.product.description.getText() + sellarenlisedQueryMissingMessage, "");
                                return false;
                            }
                        }
                        else if (queryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) && queryItem.tableCode.StartsWith("FM")) {
                            // The form ID is the table code with FM removed, so FM12 looks for
                            // form 12. When the form exists, the data model sync is forced and the
                            // table is searched again. A form that is not found fails straight
                            // away.
                            if (galrarix.FormDesigner.Library.Find(_core, queryItem.tableCode.Replace("FM", ""), true, false, false, out galrarix.FormDesigner.FormItem formItemOut, out string handle)) {
                                galrarix.FormDesigner.Library.DatamodelSyncCheck(_core, true);
                                if (!queryDetails.product.table.FindCode(queryItem.tableCode, out queryDetails.table)) {
                                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidTable, "", "Form Designer failed to initialise correctly on Table Code " + queryItem.tableCode + ". The Windows Service will have to be restarted to fix this rare issue and if it persists then the Form Designer data may be corrupt.", "");
                                    return false;
                                }
                            }
                            else {
                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidTable, "", "Invalid Form Designer Table Code " + queryItem.tableCode + ". This can happen if the ID has changed or the Form Design has not been imported", "");
                                return false;
                            }
                        }
                        else {
                            // Any other product tries an on-the-fly custom table sync with an
                            // empty code path, then searches once more before failing.
                            Schema.CustomTable.Main customTableMain = new Schema.CustomTable.Main(_core);
                            customTableMain.RuntimeTableOnTheFlySyncWhenTableOrCodePathMissing(queryItem, queryDetails, string.Empty);
                            if (!queryDetails.product.table.FindCode(queryItem.tableCode, out queryDetails.table)) {
                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidTable, "", "Invalid Table Code " + queryItem.tableCode + " in Product " + queryDetails.product.description.getText(), "");
                                return false;
                            }
                        }
                    }
                    // System FM tables get a non-forced data model sync check on every validation,
                    // even when the table was found at once.
                    if (queryDetails.product.IsSystem() && queryItem.tableCode.StartsWith("FM")) {
                        galrarix.FormDesigner.Library.DatamodelSyncCheck(_core, false);
                    }
                    // The resolver gets the resolved table before any table events run.
                    _resolver._tableItem = queryDetails.table;
                    // Global table initialisation runs once per table under a double-checked lock
                    // on the event. The resolver carries the current test mode into it, and custom
                    // fields are checked afterwards.
                    if (!queryDetails.table.processEvents.onInitialiseGlobal.initializeDone) {
                        lock (queryDetails.table.processEvents.onInitialiseGlobal) {
                            if (!queryDetails.table.processEvents.onInitialiseGlobal.initializeDone) {
                                if (_resolver != null) { _resolver.processTestMode = testMode; }
                                ValidateExecuteProcessEvent(Schema.Process.Module.ModCategory.Custom, queryDetails.table.processEvents.onInitialiseGlobal, queryItem, queryDetails, false);
                                queryDetails.table.CustomFieldsCheck();
                            }
                        }
                    }
                    // Per-user table initialisation runs once per session and table. The key joins
                    // the product's unique code and the table code, for example [P1:T1]. It is
                    // appended to the session's tableEventsProcessedCache before the event runs,
                    // so a failing event is not retried in that session. The session object itself
                    // is the lock.
                    if (queryDetails.table.processEvents.onInitialiseUser.Active()) {
                        string tableEventID = "[" + queryDetails.product.codeUnique + ":" + queryDetails.table.code + "]";
                        if (!queryDetails.userSession.tableEventsProcessedCache.Contains(tableEventID)) {
                            lock (queryDetails.userSession) {
                                if (!queryDetails.userSession.tableEventsProcessedCache.Contains(tableEventID)) {
                                    queryDetails.userSession.tableEventsProcessedCache += tableEventID;
                                    if (_resolver != null) { _resolver.processTestMode = testMode; }
                                    queryDetails.product.ProcessEventExecuteUserSession(queryDetails.table.processEvents.onInitialiseUser, queryDetails.userSession, queryItem, _resolver, true);
                                }
                            }
                        }
                    }
                    // The FiltersManditory level, or an upToIndex of -1, ends here with the table
                    // resolved and initialised.
                    if (options.level < ValidLevel.FiltersManditory || options.upToIndex == -1) {
                        return true;
                    }
                    // A query with no mode cannot be validated beyond the table.
                    if (queryItem.mode == galrarix.Query.QueryMode.None) {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidMode, "", "Invalid Query Mode for table code " + queryItem.tableCode + " in Product " + queryDetails.product.description.getText(), "");
                        return false;
                    }
                    bool _tableSellarenlisedIsInvalid = false;
                    if (queryItem.productCode.StartsWith("MQ")) {
                        // Sellarenlised query products are refreshed or checked here.
                        // _tableSellarenlisedIsInvalid is used later to turn off NOLOCK for those
                        // tables.
                        if (!ValidateSellarenlisedQuery(queryItem, queryDetails, out _tableSellarenlisedIsInvalid, out resultsMessage)) {
                            // A failed sellarenlised refresh is fatal; its message is followed by
                            // the table and product.
                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidMode, "", resultsMessage + "\r\nError on Refreshing Sellarenlised Query code:" + queryItem.tableCode + " in Product " + queryDetails.product.description.getText(), "");
                            return false;
                        }
                    }
                    // eCount counts the non-super-field filters that reach the end of their checks
                    // and is compared with options.upToIndex at Lookup level. filterItemIndex
                    // counts every filter in the list. filterBracketCountTotal adds opening
                    // brackets and subtracts closing ones.
                    int eCount = 0;
                    int filterItemIndex = -1;
                    int filterBracketCountTotal = 0;
                    queryDetails.filterHavingPresent = false;
                    queryDetails.subQueryFiltersActive = false;
                    bool filterTopSet = false;
                    bool tableRedirectRestart = false;
                    for (int index = 0; index < queryItem.filter.items.Count; index++) {
                        filterItem = queryItem.filter.items[index];
                        filterItemIndex++;
                        // The super field filter was handled in its own section above and is
                        // skipped here.
                        if (!queryDetails.product.superField.active || !filterItem.codePath.Equals(queryDetails.product.superField.item.code)) {
                            // A code path that cannot be found is retried after each possible
                            // reload: sellarenlised tables, custom fields (for "/CusF_" or
                            // multi-level paths such as "/A/B"), then custom table sync. The
                            // filter fails only when every retry misses.
                            if (!queryDetails.FindCodePath(filterItem.codePath, out Command.Objects.ItemDetails details, queryItem, queryDetails, queryItem.status, _resolver)) {
                                // After a table redirect, unknown code paths are skipped without
                                // error or retries.
                                if (isOutputFilter) { continue; } /* Cannot exit as it contains the output filters */
                                bool fieldFound = false;
                                if (queryItem.productCode.StartsWith("MQ")) {
                                    SellarenlisedQuery.Database.Item db = queryDetails.product.SellarenlisedQueryDbGet() as SellarenlisedQuery.Database.Item;
                                    if (db != null) { db._core = _core; db.TableLoadMissing(queryDetails.product, queryItem, queryDetails); }
                                    if (queryDetails.FindCodePath(filterItem.codePath, out details, queryItem, queryDetails, queryItem.status, _resolver)) { fieldFound = true; }
                                }
                                if (!fieldFound) {
                                    // When it is still not found, this system code path is skipped
                                    // without error or details.
                                    if (filterItem.codePath.Equals("/__sysFldRegQueryDatasetCode")) { continue; }
                                    // Custom field paths are those containing /CusF_ or more than
                                    // one slash, such as /A/B, where the first and last slash
                                    // positions differ. CustomFieldsCheck reloads the fields
                                    // before one more search.
                                    if (filterItem.codePath.Contains("/CusF_") || filterItem.codePath.IndexOf("/") != filterItem.codePath.LastIndexOf("/")) {
                                        queryDetails.table.CustomFieldsCheck();
                                        if (queryDetails.FindCodePath(filterItem.codePath, out details, queryItem, queryDetails, queryItem.status, _resolver)) { fieldFound = true; }
                                    }
                                }
                                if (!fieldFound) {
                                    // Only tables whose comment starts with _customTable get an
                                    // on-the-fly sync for the missing path.
                                    if (queryDetails.table.comment.StartsWith("_customTable")) {
                                        Schema.CustomTable.Main customTableMain = new Schema.CustomTable.Main(_core);
                                        customTableMain.RuntimeTableOnTheFlySyncWhenTableOrCodePathMissing(queryItem, queryDetails, filterItem.codePath);
                                        if (queryDetails.FindCodePath(filterItem.codePath, out details, queryItem, queryDetails, queryItem.status, _resolver)) { fieldFound = true; }
                                    }
                                }
                                if (!fieldFound) {
                                    // In a writeback lookup, the unknown path is swapped for
                                    // /__sysFldString and the loop moves on, so the filter no
                                    // longer stops the lookup.
                                    if (options.level == ValidLevel.Lookup && queryItem.mode == QueryMode.Lookup && queryItem.options != null && queryItem.options.hints.Contains("<WritebackContext/>")) { filterItem.codePath = "/__sysFldString"; continue; }
                                    // The error replaces any earlier status. At All level the loop
                                    // moves on to the next filter instead of returning.
                                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidCodePath, filterItem.codePath, "Invalid Filter Code Path '" + filterItem.codePath + "' under Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in Product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText(), "");
                                    // The custom table hint is added only once, with wording that
                                    // depends on the app ID.
                                    if (queryDetails.table.comment.StartsWith("_customTable") && !queryItem.status.message.Contains("Custom Table may have been modified")) {
                                        if (galrarix.App.ID == galrarix.App.AppID.QueryPublisher || galrarix.App.ID == galrarix.App.AppID.QueryPublisher) { queryItem.status.message += "\r\nThe Custom Table may have been modified outside the Service. Try restarting the Service to pick up any changes to Custom Tables."; }
                                        else { queryItem.status.message += "\r\nThe Custom Table may have been modified outside this session. Try restarting the session to pick up any changes to Custom Tables."; }
                                    }
                                    if (options.level == ValidLevel.All) { continue; }
                                    return false;
                                }
                            }
                            // System filters work from their first value, and an empty value is
                            // added when there is none so items[0] can be read. A value starting
                            // with _Expression( is resolved first, and a failed resolution ends
                            // validation.
                            if (filterItem.codePath.StartsWith("/__sysFld")) {
                                if (filterItem.items.Count == 0) { filterItem.items.Add(new Command.FilterValue("")); }
                                string sysFieldValue = filterItem.items[0].value;
                                if (sysFieldValue.Length > 0 && sysFieldValue.StartsWith("_Expression(")) {
                                    if (!FilterExpressionResolve(queryItem, queryDetails, sysFieldValue, out string newFilterResolved, out resultsMessage)) {
                                        return false;
                                    }
                                    else { sysFieldValue = newFilterResolved; }
                                }
                                if (filterItem.codePath.Equals("/__sysFldSqlNoLock")) {
                                    // An empty value or "<ALL>" leaves the product's NOLOCK
                                    // default in place. NOLOCK is never used on a sellarenlised
                                    // table flagged invalid.
                                    if (sysFieldValue.Length > 0 && !sysFieldValue.Trim().Equals("<ALL>")) {
                                        // Example: a yes value turns NOLOCK on, unless the
                                        // sellarenlised check flagged this table invalid, in which
                                        // case it stays off.
                                        queryDetails.sqlWithNoLock = galrarix.Library.Data.IsYes(sysFieldValue);
                                        if (queryDetails.sqlWithNoLock && _tableSellarenlisedIsInvalid) { queryDetails.sqlWithNoLock = false; }
                                    }
                                }
                                else if (filterItem.codePath.Equals("/__sysFldSubQuerySuppress")) {
                                    // This flag, and the query suppress flag below, are reset to
                                    // false for each such filter and become true only for a yes
                                    // value other than <ALL>.
                                    queryDetails.subQuerySuppress = false;
                                    if (sysFieldValue.Length > 0 && !sysFieldValue.Trim().Equals("<ALL>")) {
                                        queryDetails.subQuerySuppress = galrarix.Library.Data.IsYes(sysFieldValue);
                                    }
                                }
                                else if (filterItem.codePath.Equals("/__sysFldQuerySuppress")) {
                                    queryDetails.querySuppress = false;
                                    if (sysFieldValue.Length > 0 && !sysFieldValue.Trim().Equals("<ALL>")) {
                                        queryDetails.querySuppress = galrarix.Library.Data.IsYes(sysFieldValue);
                                    }
                                }
                                else if (filterItem.codePath.Equals("/__sysFldOutputShowObscured")) {
                                    // The four output-shaping system filters (shown, hide,
                                    // selected and sort) share this gate. Each needs a real value
                                    // other than <ALL>, no edit mode, the All level,
                                    // setDynamicOutputs on, and details kept as internal or type
                                    // details. Errors inside are swallowed, and the outputs stay
                                    // as changed up to that point.
                                    if (sysFieldValue.Length > 0 && !sysFieldValue.Equals("<ALL>") && !editQueryMode && options.level == ValidLevel.All && options.setDynamicOutputs && (options.details == ValidDetails.SetInternalDetails || options.details == ValidDetails.SetTypeDetails)) {
                                        try {
                                            char split = ',';
                                            // Several filter values are joined with |, and blank
                                            // ones are dropped. A single value is split on | when
                                            // it contains one, otherwise on commas. Example: the
                                            // values Qty and Price become Qty|Price, then qty and
                                            // price after lower-casing and grooming.
                                            if (filterItem.items.Count > 1) {
                                                string valuesSet = string.Empty;
                                                foreach (FilterValue item in filterItem.items) {
                                                    if (item.value.Trim().Length > 0) {
                                                        if (valuesSet.Length > 0) { valuesSet += "|"; }
                                                        valuesSet += item.value;
                                                    }
                                                }
                                                sysFieldValue = valuesSet;
                                            }
                                            if (sysFieldValue.Contains("|")) { split = '|'; }
                                            // Line break tags become spaces, and then every double
                                            // space is deleted. So A<br>B becomes A B, while A<br>
                                            // B becomes AB.
                                            if (sysFieldValue.Contains("<br")) {
                                                sysFieldValue = sysFieldValue.Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("  ", "");
                                            }
                                            string[] crf = sysFieldValue.Split(split);
                                            galrarix.Query.Command.OutputItem outputItemSet;
                                            foreach (string source in crf) {
                                                // Names are matched first against output names, then
                                                // against each output's groomed caption, both
                                                // ignoring case. Names that match nothing are
                                                // ignored.
                                                string outputName = galrarix.Library.Strings.CodeGroomForInvalidChars(source.ToLower()).Trim();
                                                if (outputName.Length > 0) {
                                                    outputItemSet = null;
                                                    foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                        if (item.name.Equals(outputName, StringComparison.OrdinalIgnoreCase)) { outputItemSet = item; break; }
                                                    }
                                                    if (outputItemSet == null) {
                                                        foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                            if (galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, item, false), false, false, true)).Equals(outputName, StringComparison.OrdinalIgnoreCase)) { outputItemSet = item; break; }
                                                        }
                                                    }
                                                    if (outputItemSet != null) {
                                                        // Outputs that already carry an obscured or shown
                                                        // format flag have obscured=1 switched to shown=1.
                                                        // Any other output gets |shown=1 added once and is
                                                        // unhidden.
                                                        if (outputItemSet.IsObscured() || outputItemSet.IsOutputShown()) {
                                                            outputItemSet.attributes.format = outputItemSet.attributes.format.Replace("obscured=1", "shown=1");
                                                        }
                                                        else {
                                                            if (outputItemSet.attributes == null) { outputItemSet.attributes = new Command.OutputAttributes(); }
                                                            if (!outputItemSet.attributes.format.Contains("shown=1")) { outputItemSet.attributes.format += "|shown=1"; }
                                                            outputItemSet.hidden = false;
                                                        }
                                                    }
                                                }
                                            }
                                        } catch { }
                                    }
                                }
                                else if (filterItem.codePath.Equals("/__sysFldOutputHide")) {
                                    if (sysFieldValue.Length > 0 && !sysFieldValue.Equals("<ALL>") && !editQueryMode && options.level == ValidLevel.All && options.setDynamicOutputs && (options.details == ValidDetails.SetInternalDetails || options.details == ValidDetails.SetTypeDetails)) {
                                        try {
                                            char split = ',';
                                            if (filterItem.items.Count > 1) {
                                                string valuesSet = string.Empty;
                                                foreach (FilterValue item in filterItem.items) {
                                                    if (item.value.Trim().Length > 0) {
                                                        if (valuesSet.Length > 0) { valuesSet += "|"; }
                                                        valuesSet += item.value;
                                                    }
                                                }
                                                sysFieldValue = valuesSet;
                                            }
                                            if (sysFieldValue.Contains("|")) { split = '|'; }
                                            if (sysFieldValue.Contains("<br")) {
                                                sysFieldValue = sysFieldValue.Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("  ", "");
                                            }
                                            string[] crf = sysFieldValue.Split(split);
                                            galrarix.Query.Command.OutputItem outputItemSet;
                                            foreach (string source in crf) {
                                                string outputName = galrarix.Library.Strings.CodeGroomForInvalidChars(source.ToLower()).Trim();
                                                if (outputName.Length > 0) {
                                                    outputItemSet = null;
                                                    foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                        if (item.name.Equals(outputName, StringComparison.OrdinalIgnoreCase)) { outputItemSet = item; break; }
                                                    }
                                                    if (outputItemSet == null) {
                                                        foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                            if (galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, item, false), false, false, true)).Equals(outputName, StringComparison.OrdinalIgnoreCase)) { outputItemSet = item; break; }
                                                        }
                                                    }
                                                    if (outputItemSet != null) {
                                                        // This is the reverse of the shown filter: a flagged
                                                        // output has shown=1 switched to obscured=1, and any
                                                        // other output is just hidden.
                                                        if (outputItemSet.IsObscured() || outputItemSet.IsOutputShown()) {
                                                            outputItemSet.attributes.format = outputItemSet.attributes.format.Replace("shown=1", "obscured=1");
                                                        }
                                                        else {
                                                            if (outputItemSet.attributes == null) { outputItemSet.attributes = new Command.OutputAttributes(); }
                                                            outputItemSet.hidden = true;
                                                        }
                                                    }
                                                }
                                            }
                                        } catch { }
                                    }
                                }
                                else if (filterItem.codePath.Equals("/__sysFldOutputSelected")) {
                                    if (sysFieldValue.Length > 0 && !sysFieldValue.Equals("<ALL>") && !editQueryMode && options.level == ValidLevel.All && options.setDynamicOutputs && (options.details == ValidDetails.SetInternalDetails || options.details == ValidDetails.SetTypeDetails)) {
                                        try {
                                            char split = ',';
                                            if (filterItem.items.Count > 1) {
                                                string valuesSet = string.Empty;
                                                foreach (FilterValue item in filterItem.items) {
                                                    if (item.value.Trim().Length > 0) {
                                                        if (valuesSet.Length > 0) { valuesSet += "|"; }
                                                        valuesSet += item.value;
                                                    }
                                                }
                                                sysFieldValue = valuesSet;
                                            }
                                            if (sysFieldValue.Contains("|")) { split = '|'; }
                                            if (sysFieldValue.Contains("<br")) {
                                                sysFieldValue = sysFieldValue.Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("  ", "");
                                            }
                                            string[] crf = sysFieldValue.Split(split);
                                            galrarix.Query.Command.OutputItem outputItemSet;
                                            // The selected outputs are collected in the order
                                            // named, and each is unobscured and unhidden. If no
                                            // name matches, the query's outputs are left as they
                                            // are.
                                            galrarix.Query.Command.OutputList outputItemList = new Command.OutputList();
                                            foreach (string source in crf) {
                                                string outputName = galrarix.Library.Strings.CodeGroomForInvalidChars(source.ToLower()).Trim();
                                                if (outputName.Length > 0) {
                                                    outputItemSet = null;
                                                    foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                        if (item.name.Equals(outputName, StringComparison.OrdinalIgnoreCase)) { outputItemSet = item; break; }
                                                    }
                                                    if (outputItemSet == null) {
                                                        foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                            if (galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, item, false), false, false, true)).Equals(outputName, StringComparison.OrdinalIgnoreCase)) { outputItemSet = item; break; }
                                                        }
                                                    }
                                                    if (outputItemSet != null) {
                                                        if (outputItemSet.IsObscured()) { outputItemSet.attributes.format = outputItemSet.attributes.format.Replace("|obscured=1", "").Replace("obscured=1", ""); }
                                                        if (outputItemSet.hidden) { outputItemSet.hidden = false; }
                                                        outputItemList.Add(outputItemSet);
                                                    }
                                                }
                                            }
                                            // Outputs other than plain and lookup columns are appended after the
                                            // selection, except for expressions that are not
                                            // images. They stay because other columns and filters
                                            // may depend on them.
                                            if (outputItemList.items.Count > 0) {
                                                foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                    if (item.function != OutputFunction.None && item.function != OutputFunction.LookupCode && item.function != OutputFunction.LookupDesc) {
                                                        if (item.function != OutputFunction.Expression || item.dataType == galrarix.Schema.Field.CalDataType.BinaryPicture || item.dataType == galrarix.Schema.Field.CalDataType.BinaryPicture) { outputItemList.items.Add(item); }
                                                    }
                                                }
                                                // Outputs that refer to another output through a
                                                // {%name} block are removed when that output is
                                                // missing from the new list. The scan runs backwards
                                                // so RemoveAt keeps earlier indexes valid, and three
                                                // passes let removals cascade. Example: X uses {%B}
                                                // and Y uses {%X}, and B was not selected. X goes in
                                                // the first pass, and Y goes in the same pass or the
                                                // next, depending on their order.
                                                for (int i = 1; i <= 3; i++) { // Sort out NamedOutputResolver which requires preprocessing of the outputs
                                                    for (int j = outputItemList.items.Count - 1; j >= 0; j--) {
                                                        galrarix.Query.Command.OutputItem outputItem = outputItemList.items[j];
                                                        string outputItemNameDependanciesCheckSource = "";
                                                        // Expressions are scanned through their buffer. Sub
                                                        // queries are scanned through the text of a cloned
                                                        // filter list in which nested sub queries are
                                                        // cleared.
                                                        if (outputItem.function == OutputFunction.Expression && outputItem.expression != null) { outputItemNameDependanciesCheckSource = outputItem.expression.buffer; }
                                                        if (outputItem.function == OutputFunction.SubQuery && outputItem.attributes.subQuery != null) {
                                                            Command.FilterList subQueryFilters = outputItem.attributes.subQuery.queryItem.filter.Clone();
                                                            foreach (galrarix.Query.Command.FilterItem item in subQueryFilters.items) { // Best Effort block any further attempts if there are SubQueries on SubQueries
                                                                if (item.attributes.SubQueryActive()) { item.attributes.subQuery = null; }
                                                            }
                                                            outputItemNameDependanciesCheckSource = subQueryFilters.ToString();
                                                        }
                                                        bool _outputLinkRemove = false;
                                                        for (int iT = 1; iT <= 100; iT++) { // Exit just in case of an infinite loop
                                                            // Each found block is replaced by <DONE> in the
                                                            // working copy, so the next search moves on to the
                                                            // following block. The inner name is compared with
                                                            // the list's output names, and the scan gives up
                                                            // after 100 blocks.
                                                            if (!galrarix.Library.Strings.FindBlock("{%", "}", ref outputItemNameDependanciesCheckSource, out string blockHit, out string tableName)) { break; }
                                                            outputItemNameDependanciesCheckSource = outputItemNameDependanciesCheckSource.Replace(blockHit, "<DONE>");
                                                            bool outputFound = false;
                                                            foreach (galrarix.Query.Command.OutputItem itemList in outputItemList.items) { if (itemList.name.Equals(tableName, StringComparison.OrdinalIgnoreCase)) { outputFound = true; break; } }
                                                            if (!outputFound) { _outputLinkRemove = true; break; }
                                                        }
                                                        if (_outputLinkRemove) { outputItemList.items.RemoveAt(j); }
                                                    }
                                                }
                                                // The query's outputs are replaced by the new list,
                                                // which drops every output that was neither named
                                                // nor kept as a computed output.
                                                if (outputItemList.items.Count > 0) { queryItem.output.items = outputItemList.items; }
                                            }
                                        } catch { }
                                    }
                                }
                                else if (filterItem.codePath.Equals("/__sysFldOutputSort")) {
                                    if (sysFieldValue.Length > 0 && !sysFieldValue.Equals("<ALL>") && !editQueryMode && options.level == ValidLevel.All && options.setDynamicOutputs && (options.details == ValidDetails.SetInternalDetails || options.details == ValidDetails.SetTypeDetails)) {
                                        try {
                                            char split = ',';
                                            if (filterItem.items.Count > 1) {
                                                string valuesSet = string.Empty;
                                                foreach (FilterValue item in filterItem.items) {
                                                    if (item.value.Trim().Length > 0) {
                                                        if (valuesSet.Length > 0) { valuesSet += "|"; }
                                                        valuesSet += item.value;
                                                    }
                                                }
                                                sysFieldValue = valuesSet;
                                            }
                                            if (sysFieldValue.Contains("|")) { split = '|'; }
                                            if (sysFieldValue.Contains("<br")) {
                                                sysFieldValue = sysFieldValue.Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("  ", "");
                                            }
                                            string[] crf = sysFieldValue.Split(split);
                                            // Names may carry ▲ for ascending, ▼ for descending
                                            // and ∑ for grouping; these markers are stripped
                                            // before matching. Example: Qty▼|Name gives Qty a sort
                                            // of -1 and Name a sort of 2. The sign marks
                                            // descending and the size gives the order.
                                            int sortIndex = 0;
                                            galrarix.Query.Command.OutputItem outputItemSet;
                                            foreach (string source in crf) {
                                                string outputName = galrarix.Library.Strings.CodeGroomForInvalidChars(source.ToLower()).Replace("▲", "").Replace("▼","").Replace("∑", "").Trim();
                                                if (outputName.Length > 0) {
                                                    bool sortDesc = source.ToLower().Contains("▼");
                                                    bool sortGrouping = source.ToLower().Contains("∑");
                                                    outputItemSet = null;
                                                    foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                        if (item.name.Equals(outputName, StringComparison.OrdinalIgnoreCase)) { outputItemSet = item; break; }
                                                    }
                                                    if (outputItemSet == null) {
                                                        foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                            if (galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, item, false), false, false, true)).Equals(outputName, StringComparison.OrdinalIgnoreCase)) { outputItemSet = item; break; }
                                                        }
                                                    }
                                                    if (outputItemSet != null) {
                                                        if (sortIndex == 0) {
                                                            foreach (galrarix.Query.Command.OutputItem item in queryItem.output.items) {
                                                                item.sort = 0; item.attributes.group = string.Empty;// Reset here as we have at least one valid sort field
                                                            }
                                                        }
                                                        sortIndex++;
                                                        if (sortDesc) { outputItemSet.sort = 0 - sortIndex; }
                                                        else { outputItemSet.sort = sortIndex; }
                                                        // A ∑ marker sets the output's group attribute to
                                                        // [_On].
                                                        if (sortGrouping) { outputItemSet.attributes.group = "[_On]"; }
                                                    }
                                                }
                                            }
                                        } catch { }
                                    }
                                }
                                else if (filterItem.codePath.Equals("/__sysFldTableRedirect")) {
                                    if (!isOutputFilter) {
                                        isOutputFilter = true;
                                        try {
                                            // Only the first redirect filter is acted on. A
                                            // non-empty value other than <ALL> or DEFAULT, with an
                                            // operator set, replaces the table code and breaks out
                                            // of the filter loop, and the table loop then
                                            // restarts. Formatting errors are swallowed and leave
                                            // the table unchanged.
                                            string redirectSysTable = galrarix.Library.Strings.FormatObject(sysFieldValue).Trim();
                                            if (filterItem.op != FilterOperator.None && redirectSysTable.Length > 0 && !redirectSysTable.Equals("<ALL>") && !redirectSysTable.Equals("DEFAULT", StringComparison.OrdinalIgnoreCase)) {
                                                queryItem.tableCode = redirectSysTable; // Restart to solve issue of filters being lost due to redirect edit types
                                                tableRedirectRestart = true;
                                                break;
                                            }
                                        } catch { }
                                    }
                                }
                                else if (filterItem.codePath.Equals("/__sysFldPassword")) {
                                    // A value with the _@sltdp: prefix is passed without the
                                    // prefix to ProtectedContentDecode. The result replaces both
                                    // the value and the unresolved value of the first filter
                                    // value.
                                    if (sysFieldValue.StartsWith("_@sltdp:")) {
                                        sysFieldValue = galrarix.Library.Misc.ProtectedContentDecode(sysFieldValue.Replace("_@sltdp:", ""));
                                        filterItem.items[0].value = sysFieldValue;
                                        filterItem.items[0].unresolvedValue = sysFieldValue;
                                    }
                                }
                            } // __sys fields
                            // A field whose dynamic behaviour has not been applied yet has it
                            // applied once. The flag then takes the value DynamicSet reports, and
                            // the code path is looked up again so the filter gets the changed
                            // field details.
                            if (details.field != null && details.field.behaviour.dynamic.Length > 0 && !details.field.behaviour.dynamicDone && _resolver !=null) {
                                details.field.behaviour.dynamicDone = true; // Due to loop when using FindCodePath again
                                string behaviourDynimaic = details.field.behaviour.dynamic;
                                // When the behaviour uses {_Field.SQL.Name}, the resolver gets the
                                // field's SQL name, prefixed with {_Table.Alias}. unless it
                                // already has an alias or a dot. So Code becomes
                                // {_Table.Alias}.Code, and T0.Code stays as it is. The name is
                                // cleared again after DynamicSet.
                                if (behaviourDynimaic.Contains("{_Field.SQL.Name}")) {
                                    _resolver._fieldSQLName = details.field.sql.name;
                                    if (!_resolver._fieldSQLName.Contains("{_Table.Alias}") && !_resolver._fieldSQLName.Contains(".")) { _resolver._fieldSQLName = "{_Table.Alias}." + _resolver._fieldSQLName; }
                                }
                                details.field.DynamicSet(_resolver, behaviourDynimaic, out bool dynamicDone);
                                _resolver._fieldSQLName = "";
                                details.field.behaviour.dynamicDone = dynamicDone;
                                // A path that no longer resolves after the dynamic change fails
                                // like any unknown path.
                                if (!queryDetails.FindCodePath(filterItem.codePath, out details, queryItem, queryDetails, queryItem.status, _resolver)) {
                                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidCodePath, filterItem.codePath, "Invalid Filter Code Path '" + filterItem.codePath + "' under Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in Product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText(), "");
                                    if (options.level == ValidLevel.All) {  continue; }
                                    return false;
                                }
                            }
                            // The resolved details are kept on the filter, and the resolver's
                            // current field follows the filter being checked.
                            filterItem.details = details;
                            if (filterItem.attributes.having != FilterHaving.None) { queryDetails.filterHavingPresent = true; }
                            _resolver._fieldItem = details.field;
                            // Bracket balance over the whole filter list. Example: one filter
                            // opening two brackets and a later one closing one leaves +1, which
                            // fails after the loop with the not-enough-closing message.
                            if (filterItem.attributes.bracketOpen > 0) { filterBracketCountTotal += filterItem.attributes.bracketOpen; }
                            if (filterItem.attributes.bracketClose > 0) { filterBracketCountTotal += 0 - filterItem.attributes.bracketClose; }
                            // A filter with no operator but a real first value (non-empty and not
                            // <ALL>) is treated as Equal when its behaviour is None.
                            if (filterItem.op == FilterOperator.None && filterItem.attributes != null) {
                                if (filterItem.attributes.behaviour == FilterBehaviour.None) {
                                    if (filterItem.items.Count >= 1 && filterItem.items[0].value != null && filterItem.items[0].value.Length > 0 && !filterItem.items[0].value.Trim().Equals("<ALL>")) {
                                        filterItem.op = FilterOperator.Equal;
                                    }
                                }
                                else if (filterItem.attributes.behaviour == FilterBehaviour.None) {
                                    if (filterItem.items.Count == 1 && filterItem.items[0].value != null && filterItem.items[0].value.Length > 0 && !filterItem.items[0].value.Trim().Equals("<ALL>")) {
                                        filterItem.op = FilterOperator.Equal;
                                    }
                                }
                            }
                            // Tables joined along the code path get the same initialisation as the
                            // main table. Global initialisation runs unless the table's done flag
                            // is set, and user initialisation runs once per session through
                            // tableEventsProcessedCache.
                            if (details.tableJoinPath.items.Count > 0) {
                                foreach (Command.Objects.ItemDetailsTableJoinPathItem source in details.tableJoinPath.items) {
                                    if (source.tableItem != null) {
                                        // Global initialisation of a joined table takes no lock
                                        // here and runs under the SystemOnRefresh category; its
                                        // custom fields are checked afterwards.
                                        if (!source.tableItem.processEvents.onInitialiseGlobal.initializeDone) {
                                            if (_resolver != null) { _resolver.processTestMode = testMode; }
                                            queryDetails.product.ProcessEventExecute(Schema.Process.Module.ModCategory.SystemOnRefresh, source.tableItem.processEvents.onInitialiseGlobal, queryItem, _resolver);
                                            source.tableItem.CustomFieldsCheck();
                                        }
                                        if (source.tableItem.processEvents.onInitialiseUser.Active()) {
                                            string tableEventID = "[" + queryDetails.product.codeUnique + ":" + source.tableItem.code + "]";
                                            if (!queryDetails.userSession.tableEventsProcessedCache.Contains(tableEventID)) {
                                                lock (queryDetails.userSession) {
                                                    if (!queryDetails.userSession.tableEventsProcessedCache.Contains(tableEventID)) {
                                                        queryDetails.userSession.tableEventsProcessedCache += tableEventID;
                                                        if (_resolver != null) { _resolver.processTestMode = testMode; }
                                                        queryDetails.product.ProcessEventExecuteUserSession(source.tableItem.processEvents.onInitialiseUser, queryDetails.userSession, queryItem, _resolver, true);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The data type is derived only now, after the details and operator
                            // are set.
                            filterItem._dataType = galrarix.Query.Library.Filter.GetDataType(filterItem);
                            // Sub queries that restrict lookup values are checked only outside
                            // lookup mode and when errors are not suppressed. No operator passes.
                            // Equal, IsLike, Between and Greater pass when the first value is
                            // <ALL> or ValidateFilterSubQueryValues accepts the values. Any other
                            // operator fails, since lookup values cannot be combined with it.
                            if (filterItem.attributes.SubQueryActive() && !filterItem.attributes.SubQueryIsForLookup()) { // Check SubQueries - split needed for a better fix of not hard copying lookup for the default value
                                if (filterItem.attributes.SubQueryIsRestrictsLookupValues()) {
                                    if (!lookupMode && !_suppressAllErrorLogic) {
                                        switch (filterItem.op) {
                                            case FilterOperator.None: break;
                                            case FilterOperator.IsLike: case FilterOperator.Equal: case FilterOperator.Between: case FilterOperator.Greater:
                                                if (filterItem.items != null && filterItem.items.Count >= 1 && filterItem.items[0].value.Equals("<ALL>") || ValidateFilterSubQueryValues(queryItem, queryDetails, filterItem, true)) { break; }
                                                if (queryItem.status.category == Status.Category.OK) { queryItem.status = new Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, "Filter Sub Query is invalid", "Filter Field '" + filterItem.codePath + "' on Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                                else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\nFilter Sub Query is invalid"; }
                                                result = false;
                                                break;
                                            default:
                                                if (queryItem.status.category == Status.Category.OK) { queryItem.status = new Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, galrarix.Query.Library.Filter.GetDescription(filterItem) + " " + queryDetails.LanguageTextDefaultGet("FilterValidValuesInLookupAndNoOp", "Filter values must be values as listed in the Lookup and cannot contain operators"), "Filter Field '" + filterItem.codePath + "' on Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                                else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + galrarix.Query.Library.Filter.GetDescription(filterItem) + " " + queryDetails.LanguageTextDefaultGet("FilterValidValuesInLookupAndNoOp", "Filter values must be values as listed in the Lookup and cannot contain operators"); }
                                                result = false;
                                                break;
                                        }
                                    }
                                }
                                else {
                                    // Other non-lookup sub query filters must pass the plain sub
                                    // query value check.
                                    if (!ValidateFilterSubQueryValues(queryItem, queryDetails, filterItem)) {
                                        if (queryItem.status.category == Status.Category.OK) { queryItem.status = new Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, queryDetails.LanguageTextGet("SubQueryInvalid") + " - " + queryDetails.LanguageTextGet("Filter"), "Filter Field '" + filterItem.codePath + "' on Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                        else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + queryDetails.LanguageTextGet("SubQueryInvalid") + " - " + queryDetails.LanguageTextGet("Filter"); }
                                        result = false;
                                    }
                                }
                            }
                            // The operator is set from the current values before each value is
                            // checked.
                            galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(filterItem, queryItem.mode);
                            string filterNA = string.Empty; bool filterValueAutoAdjusted = false;
                            for (int nv = 0; nv < filterItem.items.Count; nv++) { // Filter Value(s)
                                filterNA = filterItem.items[nv].value; bool filterValueChanged2 = false;
                                // A value starting with <~ is validated from a copy taken with
                                // MidZ from position 2 and is not mapped. The stored value keeps
                                // its marker unless a named resolver below changes the copy.
                                if (filterNA.StartsWith("<~")) { filterNA = galrarix.Library.Strings.MidZ(filterNA, 2, filterNA.Length); /* for non valid yellow checking but exclude from processing */ }
                                else if (filterItem.items[nv].value.Contains("#[")) { // Filter Mapping
                                    // In split mode mapping is left unresolved. "<<" list values
                                    // under NotEqual with a single value, or under NotIn, are changed to
                                    // "<<!" before the operator is recomputed.
                                    if (queryItem.options == null || !queryItem.options.hints.Contains("<SplitMode/>")) {
                                        // A mapping failure is collected rather than fatal.
                                        if (!galrarix.Query.Library.FilterMap.FilterResolve(_core, queryItem, filterItem, out resultsMessage)) {
                                            if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                            result = false;
                                        }
                                        // Example: NotEqual with the single value <<X becomes
                                        // <<!X, while under NotIn every << value gets the !
                                        // whatever the count.
                                        if (filterItem.op == FilterOperator.NotEqual && filterItem.items.Count == 1 && filterItem.items[nv].value.StartsWith("<<") && !filterItem.items[nv].value.StartsWith("<<!")) {
                                            filterItem.items[nv].value = galrarix.Library.Strings.ReplaceFirst(filterItem.items[nv].value, "<<", "<<!");
                                        }
                                        else if (filterItem.op == FilterOperator.NotIn && filterItem.items[nv].value.StartsWith("<<") && !filterItem.items[nv].value.StartsWith("<<!")) {
                                            filterItem.items[nv].value = galrarix.Library.Strings.ReplaceFirst(filterItem.items[nv].value, "<<", "<<!");
                                        }
                                        if (filterItem.items[nv].value.StartsWith("<<")) {
                                            galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(filterItem, queryItem.mode);
                                        }
                                    }
                                }
                                if (filterNA.Contains("{")) {
                                    // {@@ values are resolved by NamedFilterResolver, and the loop
                                    // then continues, so the local copy is neither written back
                                    // nor checked by ValidateFilterValue; a failure only clears
                                    // result. Single {@ values are written back and checked when
                                    // resolved, and skipped with result false when not.
                                    if (filterNA.Contains("{@")) {
                                        if (filterNA.Contains("{@@")) {
                                            if (!galrarix.Query.Library.Filter.NamedFilterResolver(queryItem, filterItem, ref filterNA, true, false, false)) {
                                                result = false;
                                            }
                                            continue;
                                        }
                                        else {
                                            if (galrarix.Query.Library.Filter.NamedFilterResolver(queryItem, filterItem, ref filterNA, true, false, false)) {
                                                filterValueAutoAdjusted = true;
                                                filterValueChanged2 = true;
                                            }
                                            else {
                                                result = false;
                                                continue;
                                            }
                                        }
                                    }
                                    // {% references to other outputs are replaced through
                                    // NamedOutputResolver, which has no failure path here.
                                    if (filterNA.Contains("{%")) {
                                        galrarix.Query.Library.Filter.NamedOutputResolver(queryItem, ref filterNA, null, false, false);
                                        filterValueAutoAdjusted = true;
                                        filterValueChanged2 = true ;
                                    }
                                }

                                // Only a resolved copy replaces the stored value; the mapping and
                                // operator steps above already wrote to the item directly.
                                if (filterValueChanged2) {
                                    filterItem.items[nv].value = filterNA;
                                }
                                // At Lookup level, or in lookup mode, a bad value fails only when
                                // the field is always mandatory and the filter sits before
                                // options.upToIndex; otherwise its message is cleared. Everywhere
                                // else, every bad value is collected.
                                if (!ValidateFilterValue(userSessionID, queryItem, queryDetails, options, filterItem, nv, filterNA, out resultsMessage)) {
                                    if (lookupMode || options.level == ValidLevel.Lookup) { // Lookup may not have required filter values configured so only "stop" on the last filter value processing
                                        if (details.field.behaviour.filter.mandatory == Schema.Field.FilterMandatory.Always && queryItem.filter.items.IndexOf(filterItem) < options.upToIndex) {
                                            if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, resultsMessage, "Filter Field '" + filterItem.codePath + "' on Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                            else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                            result = false;
                                        }
                                        else { resultsMessage = ""; }
                                    }
                                    else {
                                        if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, resultsMessage, "Filter Field '" + filterItem.codePath + "' on Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                        else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                        result = false;
                                    }
                                }
                            }
                            // Resolved values can change the number or kind of values, so the
                            // operator is worked out again.
                            if (filterValueAutoAdjusted) { galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(filterItem, queryItem.mode); }
                            // A single empty value with no operator means the filter has not been
                            // filled in yet. Outside lookup and edit modes this fails when the
                            // field is mandatory for the query mode, or the filter itself is
                            // mandatory. The exceptions are _ignorMandatoryFilters being set or
                            // the filter's hints including <FilterAllowBlank>.
                            if (filterItem.op == FilterOperator.None && filterItem.items.Count == 1 && options.level != ValidLevel.Lookup && !lookupMode && !editQueryMode && filterItem.items[0].value.Length == 0) {
                                if (details.field.behaviour.filter.IsMandatory(queryItem.mode) || filterItem.IsMandatory()) { // Value not specified yet
                                    if (details.field.behaviour.filter.validationBuffer.Length > 0 && !filterItem.IsMandatory()) { } // Has Validation buffer reseult screen shown already, this occurs on selecting Filter and options form af a field with no value specified
                                    else if (_ignorMandatoryFilters) { }
                                    else { // Ensure there is a value in parent filters
                                        // For a field-level mandatory filter, an earlier filter on
                                        // the same code path that already has details counts as
                                        // supplying the value.
                                        bool filterValueUsed = false;
                                        if (!filterItem.IsMandatory()) {
                                            for (int nvx = 0; nvx < queryItem.filter.items.Count; nvx++) {
                                                Command.FilterItem filterParent = queryItem.filter.items[nvx];
                                                if ((filterParent.details is galrarix.Query.Command.Objects.ItemDetails) && filterParent.codePath.Equals(filterItem.codePath) && nvx < filterItemIndex) { filterValueUsed = true; break; }
                                            }
                                        }
                                        if (!filterValueUsed && !galrarix.Query.Library.Filter.GetHints(filterItem).Contains("<FilterAllowBlank>")) {
                                            // The message names the filter by its description in
                                            // the user's language, with line break tags turned
                                            // into spaces.
                                            string preFilterName = galrarix.Query.Library.Filter.GetDescription(filterItem, queryDetails.userSession.language.code);
                                            resultsMessage = queryDetails.LanguageTextGet("FilterValuesAreMandatoryFor", preFilterName.Replace("<br>", " ").Replace("</br>", " ").Trim());
                                            if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, resultsMessage, "Filter Field '" + filterItem.codePath + "' on Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                            else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                            result = false;
                                        }
                                    }
                                }
                            }
                            // Filters on /__sysFldLookup paths get their lookup description
                            // fetched, using their position in the list.
                            if (filterItem.codePath.StartsWith("/__sysFldLookup")) { ValidateLookupDescriptionGet(userSessionID, queryItem, queryDetails, options, filterItem, filterItemIndex); }
                            // Field filter restrictions. Suppress sets an error status naming the
                            // field. SingleValues and AllowRange accept only no operator, Equal,
                            // IsLike or Between.
                            switch (details.field.behaviour.filter.restrict) { /* Field Behaviour when changing Filter settings*/
                                case Schema.Field.FilterRestrictions.Suppress: queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, queryDetails.LanguageTextGet("FilterRestrictionOnField", details.field.description.getText(_resolver)), "Product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); break;
                                case Schema.Field.FilterRestrictions.SingleValues: case Schema.Field.FilterRestrictions.AllowRange:
                                    switch (filterItem.op) {
                                        case FilterOperator.None: case FilterOperator.Equal: case FilterOperator.IsLike: case FilterOperator.Between: break; /*OK*/
                                        default: resultsMessage = queryDetails.LanguageTextGet("FilterRestrictionOperators", details.field.description.getText(_resolver));
                                            if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, resultsMessage, "Product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                            else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                            result = false; break;
                                    }
                                    break;
                                case galrarix.Schema.Field.FilterRestrictions.None: // no ui restrictions
                                default:
                                    break;
                            }
                            if (galrarix.Query.Library.Filter.IsSpecialSysFilterCodePath(filterItem.codePath)) { // These fields "steer" or alter the query and are flexible for reports to function with and without them
                                if (filterItem.codePath.Equals("/__sysTopNo") || filterItem.codePath.Equals("/__sysTopPerc")) { // Jump to last as now filters are StartsWith and Remove would break StartsWith
                                    // The first top filter clears top and topPercent so an old
                                    // setting does not survive. A later top filter with no usable
                                    // value keeps the earlier setting. % signs are removed before
                                    // the number is read. /__sysTopPerc with 25 gives top 25 and
                                    // topPercent true; with 150 it gives top 0, with topPercent
                                    // still true.
                                    if (!filterTopSet) { queryItem.filter.top = 0; queryItem.filter.topPercent = false; }
                                    if (filterItem.op != FilterOperator.None && filterItem.items.Count > 0 && filterItem.items[0].value != null && filterItem.items[0].value.Trim().Length > 0 && galrarix.Library.Data.ValInt(filterItem.items[0].value) >= 0) {
                                        queryItem.filter.top = galrarix.Library.Data.ValInt(filterItem.items[0].value.Replace("%", "").Trim());
                                        if (filterItem.codePath.Equals("/__sysTopPerc")) {
                                            if (queryItem.filter.top < 0 || queryItem.filter.top > 100) { queryItem.filter.top = 0; }
                                            queryItem.filter.topPercent = true;
                                        }
                                    }
                                    filterTopSet = true;
                                }
                                else if (filterItem.codePath.Equals("/__sysSupZeroRows")) { if (queryItem.options == null) { queryItem.options = new galrarix.Query.Command.Options(); }
                                    queryItem.options.hints = queryItem.options.hints.Replace("<SupZeroRows>", "") ?? "";
                                    if (filterItem.op != FilterOperator.None && filterItem.items.Count > 0 && filterItem.items[0].value != null && filterItem.items[0].value.Trim().Length > 0 && galrarix.Library.Data.IsYes(filterItem.items[0].value)) { queryItem.options.hints = queryItem.options.hints.Replace("<SupZeroRows>", "") + "<SupZeroRows>"; }
                                }
                                else if (filterItem.codePath.Equals("/__sysSecRolesApply")) { if (queryItem.options == null) { queryItem.options = new galrarix.Query.Command.Options(); }
                                    // Any existing opt-in or opt-out hint is removed. A value that
                                    // is not yes adds <SecurityRolesOptOut>, and a yes value or no
                                    // value adds <SecurityRolesOptIn>.
                                    if (queryItem.options.hints.Contains("<SecurityRoles")) { queryItem.options.hints = queryItem.options.hints.Replace("<SecurityRolesOptOut>", "").Replace("<SecurityRolesOptIn>", ""); }
                                    if (filterItem.op != FilterOperator.None && filterItem.items.Count > 0 && filterItem.items[0].value != null && filterItem.items[0].value.Trim().Length > 0) { if (!galrarix.Library.Data.IsYes(filterItem.items[0].value)) { queryItem.options.hints += "<SecurityRolesOptOut>"; } else { queryItem.options.hints += "<SecurityRolesOptIn>"; } }
                                    else { queryItem.options.hints += "<SecurityRolesOptIn>"; }
                                }
                                else if (filterItem.codePath.Equals("/__sysSecRolesCat")) { if (queryItem.options == null) { queryItem.options = new galrarix.Query.Command.Options(); }
                                    // The category, group and unique code filters each remove an
                                    // existing tag of their kind and, when a value is given,
                                    // append a new tag from GetFilterValue. A value read as Sales
                                    // gives <SecurityRolesCat:Sales/>.
                                    if (galrarix.Library.Strings.FindBlock("<SecurityRolesCat:", "/>", ref queryItem.options.hints, out string Dummy, out string hits)) { queryItem.options.hints = queryItem.options.hints.Replace(Dummy, ""); }
                                    if (filterItem.op != FilterOperator.None && filterItem.items.Count > 0 && filterItem.items[0].value != null && filterItem.items[0].value.Trim().Length > 0 && filterItem.items[0].value.Trim().Length > 0) { queryItem.options.hints += "<SecurityRolesCat:" + galrarix.Query.Library.Filter.GetFilterValue(filterItem, false).Trim() + "/>"; }
                                }
                                else if (filterItem.codePath.Equals("/__sysSecRolesGroup")) { if (queryItem.options == null) { queryItem.options = new galrarix.Query.Command.Options(); }
                                    if (galrarix.Library.Strings.FindBlock("<SecurityRolesGroup:", "/>", ref queryItem.options.hints, out string Dummy, out string hits)) { queryItem.options.hints = queryItem.options.hints.Replace(Dummy, ""); }
                                    if (filterItem.op != FilterOperator.None && filterItem.items.Count > 0 && filterItem.items[0].value != null && filterItem.items[0].value.Trim().Length > 0) { queryItem.options.hints += "<SecurityRolesGroup:" + galrarix.Query.Library.Filter.GetFilterValue(filterItem, false).Trim() + "/>"; }
                                }
                                else if (filterItem.codePath.Equals("/__sysSecRolesUniqueCode")) { if (queryItem.options == null) { queryItem.options = new galrarix.Query.Command.Options(); }
                                    if (galrarix.Library.Strings.FindBlock("<SecurityRolesUniqueCode:", "/>", ref queryItem.options.hints, out string Dummy, out string hits)) { queryItem.options.hints = queryItem.options.hints.Replace(Dummy, ""); }
                                    if (filterItem.op != FilterOperator.None && filterItem.items.Count > 0 && filterItem.items[0].value != null && filterItem.items[0].value.Trim().Length > 0) { queryItem.options.hints += "<SecurityRolesUniqueCode:" + galrarix.Query.Library.Filter.GetFilterValue(filterItem, false).Trim() + "/>"; }
                                }
                                else if (filterItem.codePath.Equals("/__sysSupRepCols")) { if (queryItem.options == null) { queryItem.options = new galrarix.Query.Command.Options(); }
                                    // clearRepeatingUpTo goes back to 0 unless a non-negative
                                    // value is given.
                                    queryItem.options.clearRepeatingUpTo = 0;
                                    if (filterItem.op != FilterOperator.None && filterItem.items.Count > 0 && filterItem.items[0].value != null && filterItem.items[0].value.Trim().Length > 0 && galrarix.Library.Data.ValInt(filterItem.items[0].value) >=0) { queryItem.options.clearRepeatingUpTo = galrarix.Library.Data.ValInt(filterItem.items[0].value); }
                                }
                            }
                            // A filter with no operator for which IsRemoveAll is true is reported
                            // as a missing mandatory value. This is skipped when mandatory checks
                            // are ignored, in lookup or edit mode, or when errors are suppressed.
                            if (filterItem.op == FilterOperator.None && filterItem.IsRemoveAll() && !_ignorMandatoryFilters && !lookupMode && !editQueryMode && !_suppressAllErrorLogic) {
                                string preFilterName = galrarix.Query.Library.Filter.GetDescription(filterItem, queryDetails.userSession.language.code);
                                resultsMessage = queryDetails.LanguageTextGet("FilterValuesAreMandatoryFor", preFilterName);
                                if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, filterItem.codePath, resultsMessage, "Filter Field '" + filterItem.codePath + "' on Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                                else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                result = false;
                            }
                            // At Lookup level, validation stops after the filter at
                            // options.upToIndex, counting only the filters that reached this
                            // point. Example: upToIndex 1 returns after the second such filter,
                            // carrying result from all checks so far.
                            if (options.level == ValidLevel.Lookup && options.upToIndex == eCount) { return result; }
                            eCount += 1;
                        }
                    }
                    // A redirect jumps back to the top of the table loop with the new table code.
                    if (tableRedirectRestart) { continue; }
                    if (filterBracketCountTotal != 0) {
                        // A positive total means brackets were left open and a negative one means
                        // too many closes; either case is collected.
                        if (filterBracketCountTotal > 0) { resultsMessage = queryDetails.LanguageTextGet("FilterBracketsClosingNotEnoughError"); }
                        else { resultsMessage = queryDetails.LanguageTextGet("FilterBracketClosingTooManyError"); }
                        if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, "", resultsMessage, "Product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText()); }
                        else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                        result = false;
                    }
                    // Normal exit from the table loop, after a single pass or after a redirect
                    // pass.
                    break;
                }
                // Levels below Lookup stop after the filters.
                if (options.level < ValidLevel.Lookup) { return result; }
                if (options.level < ValidLevel.Lookup) { return result; }
                // Outputs get 1-based positions in _index, counted over every output including
                // hidden ones.
                int eCountOutput = 0;
                galrarix.Query.Command.Objects.OutputListDetails outputListDetails = new Command.Objects.OutputListDetails();
                queryItem.output.details = outputListDetails;
                queryDetails.dynamicOutputsActive = false;
                queryDetails.customTotalRowFormattingActive = false;
                // These process-level flags are cleared and then set again from the outputs:
                // expression sorts, sort grouping and data preload.
                _hasExpressionSort = false;
                _hasSortGroupingPresent = false;
                _requiresDataPreload = false;
                foreach (galrarix.Query.Command.OutputItem outputItem in queryItem.output.items) {
                    eCountOutput += 1;
                    outputItem._index = eCountOutput;
                    // A sorted output with a non-empty group value turns on sort grouping.
                    if (outputItem.sort != 0 && outputItem.attributes.group != null && outputItem.attributes.group.Length > 0) {
                        _hasSortGroupingPresent = true;
                    }
                    switch (outputItem.function) {
                        case OutputFunction.Expression:
                            if (outputItem.sort != 0) { _hasExpressionSort = true; }
                            // The expression is reset and marked for evaluation only when internal
                            // details are kept. rowskipexceptfortotals( needs totals, so in Detail
                            // and Aggregation modes it switches totals on, creating Options if
                            // needed.
                            if (options.details == ValidDetails.SetInternalDetails) {
                                outputListDetails.evalExpressionPresent = true;
                                outputItem.expression.Reset();
                                if (!queryDetails.calTotalsActive && (outputItem.expression.ContainsPhrase("rowskipexceptfortotals("))) {
                                    if (queryItem.mode == QueryMode.Detail || queryItem.mode == QueryMode.Aggregation) {
                                        queryDetails.optionsActive = true;
                                        queryDetails.calTotalsActive = true;
                                        queryDetails.rowTotals = null; ;
                                        if (queryItem.options == null) { queryItem.options = new galrarix.Query.Command.Options(); }
                                        queryItem.options.calcTotals = true;
                                    }
                                }
                            }
                            if (outputItem.expression.ContainsPhraseTopic("report", "emailreport(", "[attachreport:true]")) { // Expression depends only on the resolved query data set
                                queryDetails.expressionPostProcessActive = true;
                            }
                            else if (outputItem.expression.ContainsPhrase("hierarchynodesremoveblanks")) { // Expression depends only on the queried data values
                                queryDetails.expressionPostProcessActive = true;
                                // This expression also needs the data loaded before it is
                                // evaluated.
                                _requiresDataPreload = true;
                            }
                            else if (outputItem.expression.ContainsPhraseTopic("get(", "tablehtmlget(", "tablejsonget(", "tablejsoncolumnsget(", "tablecsvget(")) { // Expression depends only on the resolved query data set
                                queryDetails.expressionPostProcessActive = true;
                            }
                            // A filter link is parsed into an output filter, and a parse failure
                            // is collected. The parsed filter is stored on the output's details,
                            // which are created if missing.
                            if (outputItem.attributes.filterLink.Length > 0) {
                                resultsMessage = string.Empty;
                                if (!galrarix.Query.Library.Output.GetOutputFilters(queryItem, outputItem.attributes.caption, outputItem.attributes.filterLink, true, out ItemDetailsOutputFilter outputFilter, out resultsMessage)) {
                                    result = false;
                                    if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, outputItem.codePath, resultsMessage, ""); }
                                    else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                }
                                if (outputItem.details == null) { outputItem.details = new Command.Objects.ItemDetails(); }
                                if (((Command.Objects.ItemDetails)outputItem.details).outputFilter == null) { ((Command.Objects.ItemDetails)outputItem.details).outputFilter = new ItemDetailsOutputFilter(true); }
                                ((Command.Objects.ItemDetails)outputItem.details).outputFilter = outputFilter;
                            }
                            break;
                        case OutputFunction.DrillLink:
                            // Drill links have no field details and are always typed as URLs.
                            outputItem.details = null;
                            outputItem.dataType = galrarix.Schema.Field.CalDataType.URL;
                            if (options.details == ValidDetails.SetInternalDetails) { outputListDetails.drillLinkPresent = true; }
                            break;
                        case OutputFunction.SubQuery:
                            // Sub query outputs drop any earlier details and default to string.
                            // Only a filter link containing ( is parsed; on success the output
                            // gets details holding the filter, with empty field and table items.
                            outputItem.details = null; outputItem.attributes.subQuery.details = null;
                            if (outputItem.dataType == Schema.Field.CalDataType.None) { outputItem.dataType = Schema.Field.CalDataType.String; }
                            if (options.details == ValidDetails.SetInternalDetails) { outputListDetails.subQueryPresent = true; }
                            if (outputItem.attributes != null && outputItem.attributes.filterLink.Length > 0 && outputItem.attributes.filterLink.Contains("(")) {
                                resultsMessage = string.Empty;
                                if (!galrarix.Query.Library.Output.GetOutputFilters(queryItem, outputItem.attributes.caption, outputItem.attributes.filterLink, true, out ItemDetailsOutputFilter outputFilter, out resultsMessage)) {
                                    result = false;
                                    if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, outputItem.codePath, resultsMessage, ""); }
                                    else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                }
                                else {
                                    Command.Objects.ItemDetails subQueryDetails = new Command.Objects.ItemDetails();
                                    subQueryDetails.outputFilter = outputFilter;
                                    subQueryDetails.field = new Schema.Field.Item();
                                    subQueryDetails.table = new Schema.Table.Item();
                                    outputItem.details = subQueryDetails;
                                }
                            }
                            break;
                        default:
                            // Plain and lookup outputs are looked up by code path. A miss on the
                            // super field path gets details built from the super field and the
                            // main table. Other misses retry after a sellarenlised reload, then a
                            // custom table sync, then a custom field check, which is the reverse
                            // of the filter loop's last two steps.
                            if (!queryDetails.FindCodePath(outputItem.codePath, out Command.Objects.ItemDetails details, queryItem, queryDetails, queryItem.status, _resolver)) {
                                if (queryDetails.product.superField.active && queryDetails.product.superField.item.code.Equals(outputItem.codePath)) {
                                    details = new Command.Objects.ItemDetails();
                                    details.field = queryDetails.product.superField.item;
                                    details.table = queryDetails.table;
                                }
                                else {
                                    bool fieldFound = false;
                                    if (queryItem.productCode.StartsWith("MQ")) {
                                        SellarenlisedQuery.Database.Item db = queryDetails.product.SellarenlisedQueryDbGet() as SellarenlisedQuery.Database.Item;
                                        if (db != null) { db._core = _core; db.TableLoadMissing(queryDetails.product, queryItem, queryDetails); }
                                        if (queryDetails.FindCodePath(outputItem.codePath, out details, queryItem, queryDetails, queryItem.status, _resolver)) { fieldFound = true; }
                                    }
                                    if (!fieldFound && queryDetails.table.comment.StartsWith("_customTable")) {
                                        Schema.CustomTable.Main customTableMain = new Schema.CustomTable.Main(_core);
                                        customTableMain.RuntimeTableOnTheFlySyncWhenTableOrCodePathMissing(queryItem, queryDetails, outputItem.codePath);
                                        if (queryDetails.FindCodePath(outputItem.codePath, out details, queryItem, queryDetails, queryItem.status, _resolver)) { fieldFound = true; }
                                    }
                                    if (!fieldFound) {
                                        if (outputItem.codePath.Contains("/CusF_") || outputItem.codePath.IndexOf("/") != outputItem.codePath.LastIndexOf("/")) {
                                            queryDetails.table.CustomFieldsCheck();
                                            if (queryDetails.FindCodePath(outputItem.codePath, out details, queryItem, queryDetails, queryItem.status, _resolver)) { fieldFound = true; }
                                        }
                                    }
                                    if (!fieldFound) {
                                        // The error joins the language text with the table and
                                        // product, plus custom table and writeback hints when they
                                        // apply.
                                        resultsMessage = queryDetails.LanguageTextGet("QueryCodePathOutputInvalid", outputItem.codePath) + "\r\n Table " + queryItem.tableCode + " /  in Product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText(); ;
                                        if (queryDetails.table.comment.StartsWith("_customTable") && !queryItem.status.message.Contains("Custom Table may have been modified")) {
                                            if (galrarix.App.ID == galrarix.App.AppID.QueryPublisher  || galrarix.App.ID == galrarix.App.AppID.QueryPublisher) { queryItem.status.message += "\r\nThe Custom Table may have been modified outside the Service. Please restart the Service to pick up any changes to Custom Tables."; }
                                            else { queryItem.status.message += "\r\nThe Custom Table may have been modified outside this session. Please restart the session to pick up any changes to Custom Tables."; }
                                        }
                                        try { if (queryItem.OptionsActive() && queryItem.options.hints.Contains("<WritebackContext/>") && !queryItem.status.message.Contains("may not support grid")) { queryItem.status.message += "\r\nThis writeback table may not support grid entry\r\n"; } }
                                        catch { }
                                        if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidCodePath, outputItem.codePath, resultsMessage, ""); }
                                        else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                        // At All level, break leaves the switch, so this output
                                        // keeps no details and the next output is checked.
                                        if (options.level == ValidLevel.All) { break; }
                                        return false;
                                    }
                                }
                            }
                            // Dynamic behaviour is applied once, as for filters but without the
                            // SQL name, and the path is then looked up again.
                            if (details.field != null && details.field.behaviour.dynamic.Length > 0 && !details.field.behaviour.dynamicDone && _resolver !=null) {
                                details.field.behaviour.dynamicDone = true; // Due to reloading the item and bypass of dynamic behaviour code - this indicate allows for multiple passes of the FindCodePath function
                                string behaviourDynimaic = details.field.behaviour.dynamic;
                                details.field.DynamicSet(_resolver, behaviourDynimaic, out bool dynamicDone);
                                details.field.behaviour.dynamicDone = dynamicDone;
                                // As for filters, a failed lookup replaces the status and, at All
                                // level, leaves the switch.
                                if (!queryDetails.FindCodePath(outputItem.codePath, out details, queryItem, queryDetails, queryItem.status, _resolver)) {
                                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidCodePath, outputItem.codePath, "Invalid Output Code Path '" + outputItem.codePath + "' under Table " + queryItem.tableCode + " / " + ((Command.Objects.MainDetails)queryItem.details).table.description.getText() + " in Product " + ((Command.Objects.MainDetails)queryItem.details).product.description.getText(), "");
                                    if (options.level == ValidLevel.All) { break; }
                                    return false;
                                }
                            }
                            outputItem.details = details;
                            _resolver._fieldItem = details.field;
                            // Tables on the output's join path get the same global and per-user
                            // initialisation as in the filter loop.
                            if (details.tableJoinPath.items.Count > 0) {
                                foreach (Command.Objects.ItemDetailsTableJoinPathItem item in details.tableJoinPath.items) {
                                    if (item.tableItem != null) {
                                        if (!item.tableItem.processEvents.onInitialiseGlobal.initializeDone) {
                                            if (_resolver != null) { _resolver.processTestMode = testMode; }
                                            queryDetails.product.ProcessEventExecute(Schema.Process.Module.ModCategory.SystemOnRefresh, item.tableItem.processEvents.onInitialiseGlobal, queryItem, _resolver);
                                            item.tableItem.CustomFieldsCheck();
                                        }
                                        if (item.tableItem.processEvents.onInitialiseUser.Active()) {
                                            string tableEventID = "[" + queryDetails.product.codeUnique + ":" + item.tableItem.code + "]";
                                            if (!queryDetails.userSession.tableEventsProcessedCache.Contains(tableEventID)) {
                                                lock (queryDetails.userSession) {
                                                    if (!queryDetails.userSession.tableEventsProcessedCache.Contains(tableEventID)) {
                                                        queryDetails.userSession.tableEventsProcessedCache += tableEventID;
                                                        if (_resolver != null) { _resolver.processTestMode = testMode; }
                                                        queryDetails.product.ProcessEventExecuteUserSession(item.tableItem.processEvents.onInitialiseUser, queryDetails.userSession, queryItem, _resolver, true);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // A filter link on a field output is parsed with the field description
                            // as its caption. In Detail mode, a plain output that is not a rank
                            // needs an aggregation to take a filter link, so it fails with a
                            // message chosen by data type; binary outputs get only the opening
                            // words. Example: the link (Sales) appears as @Sales.
                            if (outputItem.attributes.filterLink.Length > 0) {
                                resultsMessage = string.Empty;
                                if (!galrarix.Query.Library.Output.GetOutputFilters(queryItem, details.field.description.getText(), outputItem.attributes.filterLink, true, out ItemDetailsOutputFilter outputFilter, out resultsMessage)) {
                                    result = false;
                                    if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, outputItem.codePath, resultsMessage, ""); }
                                    else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                }
                                details.outputFilter = outputFilter;
                                if (queryItem.mode == QueryMode.Detail && outputItem.function == OutputFunction.None && outputItem.attributes.GetCalFunction() != OutputCalcFunc.Rank) {
                                    result = false;
                                    string outputLinkName = outputItem.attributes.filterLink.Replace("(", "@").Replace(")", "");
                                    resultsMessage = "When applying Filters '" + outputLinkName + "' to ";
                                    switch (galrarix.Query.Library.Output.GetDataTypeBase(outputItem)) {
                                        case Schema.Field.CalDataTypeBase.String: resultsMessage += "a text output ensure it also has an Aggregation applied, such as Count, Min or Max etc"; break;
                                        case Schema.Field.CalDataTypeBase.Number: resultsMessage += "a numeric output ensure it also has an Aggregation applied, such as Sum, Count, Average etc"; break;
                                        case Schema.Field.CalDataTypeBase.Date: resultsMessage += "a date output ensure it also has an Aggregation applied, such as Count, Min or Max etc"; break;
                                        case Schema.Field.CalDataTypeBase.Binary: break;
                                        default: resultsMessage += "an output ensure it also has an Aggregation applied, such as Sum, Count, Average etc"; break;
                                    }
                                    if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, outputItem.codePath, resultsMessage, ""); }
                                    else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                }
                            }
                            // A rank calculation must parse and must have an active linked filter.
                            // A failure on either collects an error and leaves the switch without
                            // attaching the rank.
                            if (outputItem.attributes.calc.Length > 0 && outputItem.attributes.GetCalFunction() == OutputCalcFunc.Rank) {
                                Command.Objects.ItemDetailsRank rank = new Command.Objects.ItemDetailsRank(true);
                                if (!rank.SetDetails(outputItem)) {
                                    result = false; resultsMessage = "Ranking Output Field '" + details.field.description + "' has invalid syntax.  Try rebuilding the ranking.\r\n" + outputItem.attributes.calc;
                                    if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, outputItem.codePath, resultsMessage, ""); }
                                    else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                    break;
                                }
                                else if (!details.outputFilter.active) {
                                    result = false; resultsMessage = "Ranking Output Field '" + details.field.description + "' has has not filter linked to it!.  Try rebuilding the ranking and link a named filter to it.";
                                    if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, outputItem.codePath, resultsMessage, ""); }
                                    else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                    break;
                                }
                                else { details.rank = rank; outputListDetails.rankPresent = true; }
                            }
                            // Output filter mapping is parsed only to check it. FM mode uses a
                            // clone of the configured mappings with the based-on and return modes.
                            // CM mode wraps the stored CSV in a one-item list under code CM123 and
                            // parses it by unique code. A parse error sets the status but leaves
                            // result unchanged.
                            if (outputItem.attributes.FilterMappingActive()) {
                                outputItem.attributes.FilterMappingGet(out string FilterModeCode, out string BasedOnModeLabel, out string returnModeLabel, out string FilterMapCSV);
                                string ColumnValues = string.Empty;
                                if (FilterMapCSV.Contains("{@") && FilterMapCSV.Contains("}")) { // Double Mode Refer to FilterMappingResolveInline for further details
                                    galrarix.Query.Library.Filter.NamedFilterResolver(queryItem, ref FilterMapCSV, true, false, false);
                                }
                                if (FilterModeCode.Equals("FM")) {
                                    FilterMap.List fmList = galrarix.Query.Library.FilterMap.Clone(_core);
                                    galrarix.Query.Library.FilterMap.BasedOnType basedOnType = galrarix.Query.Library.FilterMap.BasedOnTypeGet(BasedOnModeLabel);
                                    galrarix.Query.Library.FilterMap.ReturnMode returnMode = galrarix.Query.Library.FilterMap.ReturnModeGet(returnModeLabel);
                                    if (!galrarix.Query.Library.FilterMap.ParseCodeList(_core, fmList, FilterMapCSV, basedOnType, queryItem, false, out ColumnValues, out string Message)) {
                                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, outputItem.codePath, Message, galrarix.Query.Library.Output.GetCaption(queryItem, outputItem));
                                    }
                                }
                                else if (FilterModeCode.Equals("CM")) { // Custom Mapping directly stored in the MappingDetails of the FilterItem (Ignore Mapping setup Records)
                                    FilterMap.List fmList = new galrarix.Query.FilterMap.List();
                                    FilterMap.Item fmItem = new galrarix.Query.FilterMap.Item();
                                    fmItem.code = "CM123"; fmItem.mapping = FilterMapCSV; fmList.Add(fmItem);
                                    if (!galrarix.Query.Library.FilterMap.ParseCodeList(_core, fmList, "CM123", galrarix.Query.Library.FilterMap.BasedOnType.UniqueCode, queryItem, false, out ColumnValues, out string Message)) {
                                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, outputItem.codePath, Message, galrarix.Query.Library.Output.GetCaption(queryItem, outputItem));
                                    }
                                }
                            }
                            break;
                    }
                }
                // Dynamic outputs are checked only when something has set dynamicOutputsActive,
                // which is cleared before the output loop.
                if (queryDetails.dynamicOutputsActive) { if (!ValidateDynamicOutputs(queryDetails, queryItem, options.setDynamicOutputs)) { result = false; } }
                // Lookup queries must have at most 20 outputs, at least one filter, all lookup
                // code and description outputs on one code path, and a filter on that path.
                // Example: LookupCode and LookupDesc outputs on /A with a filter on /A pass, while
                // adding a LookupDesc on /B fails.
                if (queryItem.mode == QueryMode.Lookup) { // Verify Syntax and convert Code to Desc as needed
                    string pass1Field = "";
                    // The limit counts every output, hidden ones included, such as a _DataRowCat
                    // output added earlier.
                    if (queryItem.output.items.Count > 20) {
                        result = false; resultsMessage = "Lookups can only have up to 20 Outputs, Code and Description to Description (n). Please remove some of the Output Fields so there is no more than two outputs";
                        if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, "", resultsMessage, ""); }
                        else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                    }
                    // A lookup with no filters fails here and also fails the matching-filter check
                    // below.
                    if (queryItem.filter.items.Count == 0) {
                        result = false; resultsMessage = "Lookups use a matching Field Filter and Outputs on the target Field to define the dataset.  Please add a Filter on the target Field";
                        if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, "", resultsMessage, ""); }
                        else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                    }
                    foreach (galrarix.Query.Command.OutputItem outputItem in queryItem.output.items) {
                        if (outputItem.codePath.Length > 0) {
                            // Every code or description output in a lookup must share one code path, and a
                            // filter on that same path must exist. Without such outputs
                            // pass1Field stays empty, and the check then needs a filter with an
                            // empty code path.
                            if (outputItem.function == OutputFunction.LookupCode || outputItem.function == OutputFunction.LookupDesc) { // Table.Type Lookup Syntax
                                if (pass1Field.Length > 0 && !pass1Field.Equals(outputItem.codePath)) {
                                    result = false; resultsMessage = "Lookups can only have up to 20 Outputs, Code and Description and these must to be on the same Field. Remove the Fields that are different.";
                                    if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, "", resultsMessage, ""); }
                                    else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                                }
                                pass1Field = outputItem.codePath;
                            }
                        }
                    }
                    {
                        bool filterFoundForMatchingCodePath = false;
                        foreach (galrarix.Query.Command.FilterItem filterItem2 in queryItem.filter.items) {
                            // The code path comparison is exact and case-sensitive.
                            if (filterItem2.codePath.Equals(pass1Field)) { filterFoundForMatchingCodePath = true; break; }
                        }
                        if (!filterFoundForMatchingCodePath) {
                            result = false; resultsMessage = "Lookups use a matching Field Filter and Outputs on the target Field to define the dataset.  Currenty there is no matching Filter for the Ouputs. Please add a Filter on the same target Output Field";
                            if (queryItem.status.category == Status.Category.OK) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidOutput, "", resultsMessage, ""); }
                            else if (!queryItem.status.message.Contains(resultsMessage)) { queryItem.status.message += "\r\n\r\n" + resultsMessage; }
                        }
                    }
                }
                // Invalid code paths collected at All level still make the call fail here,
                // whatever result says.
                if (queryItem.status != null && queryItem.status.category == Status.Category.InvalidCodePath) { return false; }
                // The Outputs level ends here.
                if (options.level <= Query.ValidLevel.Outputs) { return result; }
                if (options.level == Query.ValidLevel.Resolve) { // SQL Execution - Harder and deeper checks on OutputField(s) and Definition but doesn't fetch any data for overhead reasons
                    // Resolve runs a clone of the query in test mode and copies the headers and
                    // captions of the result columns back onto the outputs by position. The
                    // original test mode is restored even after failures, which are swallowed.
                    bool orignalTestMode = testMode;
                    testMode = true;
                    try {
                        Results results;
                        galrarix.Query.Command.Item queryItemTested = queryItem.Clone();
                        queryItemTested.cascade = null; // Prevent code queue locks - Execute() will also ignore if not in Normal Type
                        try {
                            if (Execute(userSessionID, queryItemTested, true, out results)) {
                                for (int i = 0; i < results.column.items.Count; i++) {
                                    queryItem.output.items[i].attributes.header = results.column.items[i].header;
                                    queryItem.output.items[i].attributes.caption = results.column.items[i].caption;
                                }
                                Close(queryItemTested);
                                // With lookup code-to-description active, each /__sysFldLookup
                                // filter value list on the executed clone replaces the list of the
                                // original filter with the same path and name.
                                if (_lookupCodeToDescActive) {
                                    foreach (Command.FilterItem fi in queryItemTested.filter.items) {
                                        if (fi.codePath.StartsWith("/__sysFldLookup")) {
                                            foreach (Command.FilterItem fiCheck in queryItem.filter.items) {
                                                if (fiCheck.codePath.Equals(fi.codePath) && fiCheck.name.Equals(fi.name)) { fiCheck.items = fi.items; break; }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { Close(queryItemTested); }
                    }
                    catch { }
                    testMode = orignalTestMode;
                }
                // A failed union check that has a message is recast as InvalidProduct with Union
                // error details; result is left as it is.
                if (queryItem.union != null && queryItem.union.Active()) {
                    if (!ValidateUnions(userSessionID, queryItem, queryDetails, options)) {
                        if (queryItem.status.message.Length > 0) { queryItem.status.category = Status.Category.InvalidProduct; queryItem.status.details = "Union error"; }
                    }
                }
                // Tables flagged <ValidationRequiresExecute> are checked by executing a clone. The
                // hint is added to the clone, and a clone of that clone carries it too, so the
                // nested validation skips this block.
                if (!lookupMode && queryDetails.table.comment.Length > 0 && queryDetails.table.comment.Contains("<ValidationRequiresExecute>")) { // Checks on 'real' data and EXISTS on Unions effecting SQL (e.g. SAP Batches in GEN Alt Code - Field[119] is mandatory in table OIBT for key values ItemCode	T0.ItemCode	item_code NvarChar31M)
                    galrarix.Query.Command.Item queryItemValidationRequires = queryItem.Clone();
                    if (queryItemValidationRequires.options == null) { queryItemValidationRequires.options = new galrarix.Query.Command.Options(); }
                    if (!queryItemValidationRequires.options.hints.Contains("<ValidationRequiresExecute>")) {
                        queryItemValidationRequires.options.hints += "<ValidationRequiresExecute>";
                        galrarix.Query.Data.Results resultsValidationRequiresExecute;
                        Execute(userSessionID, queryItemValidationRequires, true, out resultsValidationRequiresExecute); /* Recursion */
                        if (queryItemValidationRequires.options != null) {
                            // Outputs are copied back only when the nested run marks them with
                            // <OutputsAdjusted>.
                            if (queryItemValidationRequires.options.hints.Contains("<OutputsAdjusted>")) { queryItem.output = queryItemValidationRequires.output; } // Copy Adjust outputs
                        }
                        // Only Error statuses are copied back; other categories from the nested
                        // run leave the original status alone.
                        if (queryItemValidationRequires.status.category == Status.Category.Error) { queryItem.status = queryItemValidationRequires.status; } // Copy Errors
                    }
                }
                if (queryItem.mode == QueryMode.Detail || queryItem.mode == QueryMode.Aggregation) {
                    // Detail and Aggregation queries record whether custom total row formatting is
                    // active and, if so, read the grand total formatting data into
                    // customTotalRowFormattingData.
                    queryDetails.customTotalRowFormattingActive = queryItem.output.CustomTotalRowFormattingActive();
                    queryDetails.customTotalRowFormattingData = string.Empty;
                    if (queryDetails.customTotalRowFormattingActive) { queryItem.output.CustomTotalRowFormattingCatMetaSet(galrarix.Query.Command.OutputFormatTotalRowItem.Level.TotalGrand, ref queryDetails.customTotalRowFormattingData); }
                }
                return result;
            }
            catch (Exception e) {
                // An exception is appended to an existing message, or becomes an Error status
                // naming this type and method.
                if (queryItem != null && queryItem.status != null && queryItem.status.message != null && queryItem.status.message.Length > 0) { queryItem.status.message += "\r\n" + e.Message; }
                else { queryItem.status = new Query.Status.Item(Status.Category.Error, string.Empty, e.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name); }
                return false;
            }
            finally {
                // SetTypeDetails sets up types from the details gathered, SetInternalDetails keeps the
                // details on the query for execution, and None discards them.
                switch (options.details) {
                    case ValidDetails.SetTypeDetails: ValidateSetTypes(userSessionID, queryItem, queryDetails); break;
                    // SetInternalDetails attaches queryDetails even after a failure or an early
                    // return, so callers get whatever had been gathered up to that point.
                    case ValidDetails.SetInternalDetails: queryItem.details = queryDetails; break;
                    case ValidDetails.None: break;
                }
            }
        }
        #endregion

    }
}
