/*
 * Turns a published query into SQL insert rows that describe its filters and outputs, then splices
 * them into the pending command at the "[_sqlInsertBlock]" marker. _MetaPublisherQueryFields works
 * out the publisher group, code and unique code from the request filter and looks up the published
 * record. It validates that record's stored query, then writes one row for each filter and then
 * one for each output. Each row carries titles, data types, flags, default values, JSON value
 * lists and lookup URLs. The SQL text differs for PostgreSQL and other databases.
 * _MetaPublisherRelatedExecute loads the publisher list, reads the parent unique code filter and
 * marks the query OK, and it closes the data reader whatever the outcome.
 */
using System;
using System.Data;
using System.Data.Common;
using galrarix.Library;
using galrarix.Types;
using galrarix.Query.Command;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        /// <summary>
        /// Returns true once the insert block has replaced the marker. Returns false, with
        /// queryItem.status set, when the publisher cannot be found or any step throws. Errors
        /// inside title, value-list, lookup and hint resolution are swallowed one by one, so a bad
        /// item only loses that detail and never fails the whole call.
        /// </summary>
        public bool _MetaPublisherQueryFields(Guid userSessionID, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails)
        {
            // These "<ALL>" defaults are overwritten by the first lines of the try block.
            // uniqueCode keeps "<ALL>" for the catch message only if reading the filter throws.
            string reportCode = "<ALL>";
            string reportGroup = "<ALL>";
            string uniqueCode = "<ALL>";
            string message = "";
            Command.Item queryItemSource = new Command.Item();
            queryItemSource.mode = QueryMode.None;
            galrarix.Query.Publish.Item recordFound = new galrarix.Query.Publish.Item();

            try
            {
                // "<ALL>" is stripped so that a wildcard selection counts as empty: a filter value
                // of "<ALL>" becomes "", and " Sales " becomes "Sales".
                reportGroup = queryItem.filter.FindCodePathValue("/ReportGroup", 0, 0, "").Replace("<ALL>", "").Trim();
                reportCode = queryItem.filter.FindCodePathValue("/ReportCode", 0, 0, "").Replace("<ALL>", "").Trim();
                uniqueCode = queryItem.filter.FindCodePathValue("/UniqueCode", 0, 0, "").Replace("<ALL>", "").Trim();

                // Group and code are set on the fresh record so that its codeUnique can be read
                // back when no unique code was supplied. The Find call below then replaces
                // recordFound entirely through its out parameter.
                recordFound.group = reportGroup;
                recordFound.code = reportCode;

                // There are three cases. An empty unique code is taken from the group and code
                // filters. A dotted code is split around its first dot, so "Sales.Monthly" gives
                // group "Sales" and code "Monthly". Any other code is used as the report code with
                // an empty group.
                if (uniqueCode.Length == 0)
                {
                    uniqueCode = recordFound.codeUnique;
                }
                else if (uniqueCode.Contains("."))
                {
                    reportGroup = galrarix.Library.Strings.MidZ(uniqueCode, 0, uniqueCode.IndexOf("."));
                    reportCode = galrarix.Library.Strings.MidZ(uniqueCode, uniqueCode.IndexOf(".") + 1, 100);
                }
                else
                {
                    reportGroup = "";
                    reportCode = uniqueCode;
                }

                // A failed lookup stops before any SQL is built. The command text keeps its
                // marker, and Find's message is appended to the status text.
                if (!galrarix.Query.Library.Publish.Find(_core, reportGroup, reportCode, out recordFound, out message))
                {
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", "Invalid Publisher Group and Code " + uniqueCode + "\r\n" + message, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                // The published query serves as context for validation, the resolver, expression
                // descriptions and hint values. The loops below read recordFound.queryItem
                // directly.
                queryItemSource = recordFound.queryItem;
                _process.Validate(queryMainDetails.userSession.ID, queryItemSource, (ValidLevel.Product | ValidLevel.Product | ValidLevel.Table | ValidLevel.SuperFields | ValidLevel.FiltersManditory | ValidLevel.Outputs | ValidLevel.Outputs), ValidDetails.None);

                // This resolver parses the "{=" and "{*" tokens in titles, default values and
                // custom pick lists for every row.
                galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(queryItemSource);

                // Any language code starting with "en" (for example "en-GB") is reduced to empty,
                // so descriptions use their default text and the resolver's language override is
                // cleared. A code such as "fr" is passed through to the description lookups
                // unchanged.
                string langCode = queryMainDetails.LanguageCode();
                if (langCode.Length > 0 && queryMainDetails.LanguageCode().StartsWith("en", StringComparison.OrdinalIgnoreCase))
                {
                    langCode = "";
                    resolver._languageCodeOverride = langCode;
                }

                System.Text.StringBuilder queryResults = new System.Text.StringBuilder(5000);
                // i is the zero-based position of a row within its section. It is reset to -1
                // before the outputs, so filters and outputs are both numbered from 0.
                int i = -1;
                string descriptionExt = "";
                // For PostgreSQL, literals get no prefix, the target is Twt and each insert ends
                // in ";". Otherwise literals are prefixed with N for Unicode text, and the target
                // is the variable @Twt with no terminator.
                bool isPostgreSQL = queryMainDetails.product.IsPostgreSQL;
                string quoteN = isPostgreSQL ? "" : "N";
                string tmpSQL = isPostgreSQL ? "Twt" : "@Twt";
                string delimEndSQL = isPostgreSQL ? ";" : "";


                // filters

                foreach (Command.FilterItem db in recordFound.queryItem.filter.items)
                {
                    // No column list is given, so every value lands in the target by position.
                    // Adding, removing or reordering any append shifts all later columns. Filter
                    // and output rows share their first ten columns: group, code, unique code,
                    // title, product, table, kind, index, code path and name.
                    i++;
                    queryResults.Append("insert into " + tmpSQL + " values(");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.group, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.code, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.codeUnique, "'") + ",");
                    try
                    {
                        // The resolved title is written back into recordFound.title. Later filters
                        // and every output row therefore see the resolved text, provided there is
                        // at least one filter. If resolution throws, the raw title is kept.
                        if (recordFound.title.Contains("{")) recordFound.title = resolver.UserTitleResolved(queryMainDetails.userSession.ID, _core, recordFound.title);
                    }
                    catch { }
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.title, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.queryItem.productCode, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.queryItem.tableCode, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect("Filter", "'") + ",");
                    queryResults.Append(i.ToString() + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(db.codePath, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(db.name, "'") + ",");
                    // Filter titles go through three passes in a fixed order: "_Expression("
                    // descriptions, then "{=" tokens, then "{*" user titles. If one pass throws,
                    // the title keeps whatever the earlier passes produced.
                    string title = galrarix.Query.Library.Filter.GetDescription(db, langCode);
                    try
                    {
                        if (title.StartsWith("_Expression(")) title = galrarix.Query.Library.Filter.GetDescriptionResolveExpressions(_core, queryItemSource, queryMainDetails.userSession.ID, title);
                        if (title.Contains("{=")) resolver.Parse(ref title);
                        if (title.Contains("{*")) title = resolver.UserTitleResolved(queryMainDetails.userSession.ID, _core, title);
                    }
                    catch { }

                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(title, "'") + ",");
                    // A filter's own comments take precedence over the language-specific extended
                    // description.
                    descriptionExt = db.CommentsGet();
                    if (descriptionExt.Length == 0) descriptionExt = galrarix.Query.Library.Filter.GetDescriptionExt(db, langCode);
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(descriptionExt, "'") + ",");
                    galrarix.Schema.Field.CalDataTypeBase dataTypeBase = galrarix.Query.Library.Filter.GetDataTypeBase(db);
                    galrarix.Schema.Field.CalDataType dataType = galrarix.Query.Library.Filter.GetDataType(db);
                    // A base type of 0 means the filter carries no type of its own. Special system
                    // code paths are then given fixed types. Exact matches are checked first, and
                    // "/__sysFldYearMonth" must be tested before "/__sysFldYear", otherwise a
                    // YearMonth path would be typed Integer instead of Date. An unrecognised
                    // special path becomes String, and ordinary paths keep 0.
                    if (dataTypeBase == 0)
                    {
                        // check specific filter codepaths
                        if (galrarix.Query.Library.Filter.IsSpecialSysFilterCodePath(db.codePath))
                        {
                            if (db.codePath.Equals("/__sysFldNumber")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number; dataType = galrarix.Schema.Field.CalDataType.Integer; }
                            else if (db.codePath.Equals("/__sysFldDate")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Date; dataType = galrarix.Schema.Field.CalDataType.Date; }
                            else if (db.codePath.Equals("/__sysFldDateTime")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Date; dataType = galrarix.Schema.Field.CalDataType.DateTime; }
                            else if (db.codePath.Equals("/__sysFldDateTimeUTC")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Date; dataType = galrarix.Schema.Field.CalDataType.DateTimeUtc; }
                            else if (db.codePath.Equals("/__sysFldPeriod")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.String; dataType = galrarix.Schema.Field.CalDataType.Period; }
                            else if (db.codePath.StartsWith("/__sysFldYearMonth")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Date; dataType = galrarix.Schema.Field.CalDataType.Date; }
                            else if (db.codePath.StartsWith("/__sysFldYear")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number; dataType = galrarix.Schema.Field.CalDataType.Integer; }
                            else if (db.codePath.StartsWith("/__sysFldMonth")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number; dataType = galrarix.Schema.Field.CalDataType.Integer; }
                            else if (db.codePath.StartsWith("/__sysFldDay")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number; dataType = galrarix.Schema.Field.CalDataType.Integer; }
                            else if (db.codePath.StartsWith("/__sysFldWeek")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number; dataType = galrarix.Schema.Field.CalDataType.Integer; }
                            else if (db.codePath.StartsWith("/__sysFldTime")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Time; dataType = galrarix.Schema.Field.CalDataType.Time; }
                            else if (db.codePath.StartsWith("/__sysFldYesNo")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number; dataType = galrarix.Schema.Field.CalDataType.Boolean; }
                            else if (db.codePath.StartsWith("/__sysSecRolesApply")) { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number; dataType = galrarix.Schema.Field.CalDataType.Boolean; }
                            else { dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.String; dataType = galrarix.Schema.Field.CalDataType.String; }

                        }
                    }
                    // Enum values are written as their names through ToString.
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(dataTypeBase.ToString(), "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(dataType.ToString(), "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(db.attributes.GetCalFunction().ToString(), "'") + ",");
                    // 1 when the filter's behaviour is Single, otherwise 0.
                    if (db.attributes.behaviour == galrarix.Query.Command.FilterBehaviour.Single){ queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    queryResults.Append("0,");      // protected - as system does not currently have a means for a user designed filters to stop changing

                    // The visibility link and command link pairs are always 0 with an empty
                    // string. They use an unprefixed '' literal.
                    queryResults.Append("0,");      // filter Visibility Link
                    queryResults.Append("'',");
                    queryResults.Append("0,");      // filter Command Link
                    queryResults.Append("'',");
                    if (galrarix.Query.Library.Filter.SingleValuesOnly(db, recordFound.queryItem.mode)) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    if (db.IsMandatory()) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    // The password flag is a name heuristic. It is set by a code path starting
                    // with "/Pwd" or "/Password" in any case, by a name equal to "Password", or by
                    // a resolved title that starts or ends with "password", so "User Password"
                    // gives 1. Output rows apply the same rule.
                    if (db.codePath.StartsWith("/Pwd", StringComparison.OrdinalIgnoreCase) || db.codePath.StartsWith("/Password", StringComparison.OrdinalIgnoreCase) || db.name.Equals("Password", StringComparison.OrdinalIgnoreCase) || title.ToLower().StartsWith("password") || title.ToLower().EndsWith("password")) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }

                    // Two defaults are written: GetDefaultValue with false, then with true. Each
                    // is token-parsed only when it contains "{", and a parse failure leaves the
                    // raw text in place.
                    string value = galrarix.Query.Library.Filter.GetDefaultValue(db, false);
                    if (value.Contains("{")) { try { resolver.Parse(ref value); } catch { } }
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(value, "'") + ",");
                    value = galrarix.Query.Library.Filter.GetDefaultValue(db, true);
                    if (value.Contains("{")) { try { resolver.Parse(ref value); } catch { } }
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(value, "'") + ",");
                    if (db.IsPickList()) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    queryResults.Append("0,");      // name resolution activesource - possibly deprecated
                    queryResults.Append("0,");      // valuelistname
                    // Despite its name, this holds a JSON array of code and description objects,
                    // or "". A ValueList validation or a Yes/No validation fills it first. A
                    // custom pick list below overrides either one, but only if it produces text.
                    string valueListcsv = "";
                    if (db.details != null)
                    {
                        try
                        {
                            Command.Objects.ItemDetails dbdetails = db.details as Command.Objects.ItemDetails;
                            if (dbdetails != null && dbdetails.field != null && dbdetails.field.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.ValueList)
                            {
                                string resolvedValues = dbdetails.field.behaviour.filter.validationBuffer;
                                galrarix.Schema.Field.ValueList.List list = new galrarix.Schema.Field.ValueList.List();
                                _resolver._fieldSQLName = dbdetails.field.sql.name;

                                // Items with an empty code are skipped, so codes "A", "" and "B"
                                // yield two entries. If every code is empty, or the load fails,
                                // the column stays "".
                                if (list.Load(resolvedValues, resolver, false, out message))
                                {
                                    string listStr = "";
                                    for (int ii = 0; ii < list.items.Count; ii++)
                                    {
                                        galrarix.Schema.Field.ValueList.Item item = list.items[ii];
                                        if (item.code.Length > 0)
                                        {
                                            if (listStr.Length > 0) listStr += ", ";
                                            listStr += "{\"code\":\"" + galrarix.Library.Strings.JavaScriptEncode(item.code, false) + "\", \"description\":\"" + galrarix.Library.Strings.JavaScriptEncode(item.description, false) + "\"}";
                                        }
                                    }
                                    if (listStr.Length > 0) valueListcsv = "[" + listStr + "]";
                                }
                            }
                            else if (dbdetails != null && dbdetails.field != null && dbdetails.field.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.BooleanYesNo)
                            {
                                // The Yes/No list always has three entries, led by "<ALL>". For a
                                // non-English language code, the letters and words come from the
                                // language texts with English fallbacks. An empty or "en" code
                                // keeps the fixed English list.
                                valueListcsv = "[{\"code\":\"<ALL>\", \"description\":\"All\"},{\"code\":\"Y\", \"description\":\"Yes\"},{\"code\":\"N\", \"description\":\"No\"}]";
                                if (queryMainDetails.LanguageCode().Length > 0)
                                {
                                    if (!queryMainDetails.LanguageCode().ToLower().StartsWith("en"))
                                    {
                                        valueListcsv = "[{\"code\":\"<ALL>\", \"description\":\"" + galrarix.Library.Strings.JavaScriptEncode(queryMainDetails.LanguageTextDefaultGet("FilterValuesAll", "All"), false) + "\"},{\"code\":\"" + galrarix.Library.Strings.JavaScriptEncode(queryMainDetails.LanguageTextDefaultGet("ConfirmYesLetter", "Y"), false) + "\", \"description\":\"" + galrarix.Library.Strings.JavaScriptEncode(queryMainDetails.LanguageTextDefaultGet("ConfirmYes", "Yes"), false) + "\"},{\"code\":\"" + galrarix.Library.Strings.JavaScriptEncode(queryMainDetails.LanguageTextDefaultGet("ConfirmNoLetter", "N"), false) + "\", \"description\":\"" + galrarix.Library.Strings.JavaScriptEncode(queryMainDetails.LanguageTextDefaultGet("ConfirmNo", "No"), false) + "\"}]";
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    if (db.IsPickList())
                    {
                        try
                        {
                            // A custom list is used only when the options carry "[_PickList_Y:"
                            // followed by something other than "_".
                            if (db.attributes.options.Contains("[_PickList_Y:") && !db.attributes.options.Contains("[_PickList_Y:_]"))
                            {
                                string pickList = db.PickListCustomListGet();
                                if (pickList.Contains("{")) { try { resolver.Parse(ref pickList); } catch { } }
                                string seg1, seg2;
                                // When FindBlock finds a <from>…</from> block, its second output
                                // replaces the list text before it is split.
                                if (galrarix.Library.Strings.FindBlock("<from>", "</from>", ref pickList, out seg1, out seg2)) pickList = seg2;
                                // Commas split the list unless a pipe is present, and then pipes
                                // alone are used, so commas inside items survive. Unlike value
                                // lists, empty items are kept as entries.
                                string[] stringToProcess = pickList.Split(',');
                                if (pickList.Contains("|")) stringToProcess = pickList.Split('|');
                                string list = "";
                                foreach (string item in stringToProcess)
                                {
                                    if (list.Length > 0) list += ",";
                                    string code = item;
                                    string description = "";
                                    // An item containing the separator is split around its first
                                    // occurrence; with ":" as separator, "A:Alpha" gives code "A"
                                    // and description "Alpha". An item without the separator
                                    // becomes the code, with an empty description.
                                    if (item.Contains(db.IsPickListShowDescriptionSep()))
                                    {
                                        string sep = db.IsPickListShowDescriptionSep();
                                        code = galrarix.Library.Strings.MidZ(item, 0, item.IndexOf(db.IsPickListShowDescriptionSep()));
                                        description = galrarix.Library.Strings.MidZ(item, item.IndexOf(sep) + sep.Length, 1000);
                                    }
                                    list += "{ \"code\":\"" + galrarix.Library.Strings.JavaScriptEncode(code, false) + "\", \"description\":\"" + galrarix.Library.Strings.JavaScriptEncode(description, false) + "\" }";
                                }
                                if (list.Length > 0) valueListcsv = "[" + list + "]";
                            }
                        }
                        catch { }
                    }
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(valueListcsv, "'") + ",");
                    // A lookup URL is produced by default. There is none for Date-based filters.
                    // With an active sub-query, there is one only when the sub-query is for lookup
                    // or restricts lookup values. Field details with a SingleValues restriction or
                    // an Auto lookup category also remove it.
                    string lookupUrl = "";
                    try
                    {
                        bool isLookUp = true;
                        if (galrarix.Query.Library.Filter.GetDataTypeBase(db) == galrarix.Schema.Field.CalDataTypeBase.Date)
                        {
                            isLookUp = false;
                        }
                        else if (db.attributes.SubQueryActive())
                        {
                            if (db.attributes.SubQueryIsForLookup() || db.attributes.SubQueryIsRestrictsLookupValues())
                            {
                                isLookUp = true;
                            }
                            else
                            {
                                isLookUp = false;
                            }
                        }
                        else if (db.details != null && db.details is Command.Objects.ItemDetails)
                        {
                            Command.Objects.ItemDetails detail = db.details as Command.Objects.ItemDetails;
                            if (detail.field.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.SingleValues || detail.field.lookup.category == galrarix.Schema.Field.ItemLookupCategory.Auto)
                            {
                                isLookUp = false;
                            }
                        }

                        // The URL uses the unique code worked out earlier (for example
                        // recordFound.codeUnique when none was given). lookupindex is the filter's
                        // position i, and the URL ends with an empty lookupvalue parameter.
                        if (isLookUp) lookupUrl = galrarix.Query.Library.Publish.UrlBase("") + "DataSource/?query=" + galrarix.Library.Strings.UrlEncode(uniqueCode) + "&dfmt=jsonarray&dcat=UseNames&qmode=lookup&lookuplimit=0&lookupcode=" + galrarix.Library.Strings.UrlEncode(db.name) + "&lookupindex=" + i.ToString() + "&lookuprefresh=1&lookupvalue=";
                    }
                    catch { }

                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(lookupUrl, "'") + ",");
                    // The hint column is the last filter value and has no trailing comma. Filters
                    // without details get an empty literal.
                    if (db.details != null)
                    {
                        string hintvalues = "";
                        try
                        {
                            hintvalues = galrarix.Query.Library.Filter.GetDisplayWindowResolvedValues(queryItemSource, null, db, queryItemSource.mode, false, null);
                        }
                        catch { }
                        queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(hintvalues, "'"));
                    }
                    else
                    {
                        queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect("", "'"));
                    }
                    // Each row closes with ")", then ";" for PostgreSQL, then a CRLF.
                    queryResults.Append(")" + delimEndSQL + "\r\n");
                }

                // outputs

                i = -1;
                string fieldDataType = "";
                string displayBuffer = "";
                foreach (Command.OutputItem ob in recordFound.queryItem.output.items)
                {
                    i++;
                    queryResults.Append("insert into " + tmpSQL + " values(");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.group, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.code, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.codeUnique, "'") + ",");
                    // This is recordFound.title as the filter loop left it, so the title is
                    // unresolved when the query has no filters.
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.title, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.queryItem.productCode, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(recordFound.queryItem.tableCode, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect("Output", "'") + ",");
                    queryResults.Append(i.ToString() + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(ob.codePath, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(ob.name, "'") + ",");
                    // The output description is built with the resolver and also returns the field
                    // data type. It then goes through the same three resolution passes as filter
                    // titles.
                    string outTitle = galrarix.Query.Library.Output.GetDescription(queryItemSource, ob, true, resolver, out fieldDataType, out displayBuffer);
                    try
                    {
                        if (outTitle.StartsWith("_Expression(")) outTitle = galrarix.Query.Library.Filter.GetDescriptionResolveExpressions(_core, queryItemSource, queryMainDetails.userSession.ID, outTitle);
                        if (outTitle.Contains("{=")) resolver.Parse(ref outTitle);
                        if (outTitle.Contains("{*")) outTitle = resolver.UserTitleResolved(queryMainDetails.userSession.ID, _core, outTitle);
                    }
                    catch { }

                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(outTitle, "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(fieldDataType, "'") + ",");
                    galrarix.Schema.Field.CalDataTypeBase dataTypeBase = galrarix.Query.Library.Output.GetDataTypeBase(ob);
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(dataTypeBase.ToString(), "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(galrarix.Query.Library.Output.GetDataType(ob).ToString(), "'") + ",");
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(ob.function.ToString(), "'") + ",");
                    if (ob.hidden) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    if (ob.IsObscured()) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    bool displayGroup = false;
                    string displayShowTotal = "";
                    // If reading the group attribute or the show-total setting throws, the group
                    // flag stays 0 and show total stays "".
                    try
                    {
                        displayGroup = ob.attributes.group.Contains("[_On]");
                        displayShowTotal = ob.showTotal.ToString();
                    }
                    catch { }
                    if (displayGroup) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(displayShowTotal, "'") + ",");
                    // The width is written as a bare number.
                    queryResults.Append(ob.attributes.GetFormatWidth().ToString() + ",");      // Display Width

                    // The format column holds the number format buffer for Number outputs or the
                    // date format string for Date outputs, in each case only when that format is
                    // active. Every other case writes ''.
                    if (dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                    {
                        Command.OutputFormat format = ob.attributes.GetFormat();
                        if (format.fNumber.active)
                        {
                            queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(format.fNumber.GetFormatBuffer(false, false), "'") + ",");
                        }
                        else
                        {
                            queryResults.Append("'',");
                        }
                    }
                    else if (dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                    {
                        Command.OutputFormat format = ob.attributes.GetFormat();
                        if (format.fDate.Active())
                        {
                            queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(format.fDate.format, "'") + ",");
                        }
                        else
                        {
                            queryResults.Append("'',");
                        }

                    }
                    else
                    {
                        queryResults.Append("'',");
                    }

                    queryResults.Append("0,");
                    queryResults.Append("0,");
                    if (ob.codePath.StartsWith("/Pwd", StringComparison.OrdinalIgnoreCase) || ob.codePath.StartsWith("/Password", StringComparison.OrdinalIgnoreCase) || ob.name.Equals("Password", StringComparison.OrdinalIgnoreCase) || outTitle.ToLower().StartsWith("password") || outTitle.ToLower().EndsWith("password")) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    queryResults.Append("'',");     // characterMaskName
                    queryResults.Append("'',");     // characterMask
                    queryResults.Append("0,");      // name resolution activesource - possibly deprecated
                    queryResults.Append("0,");
                    // The filter-link flag is 1 only when the attributes are active and filterLink
                    // contains "(".
                    if (ob.attributes.Active() && ob.attributes.filterLink.Contains("(")) { queryResults.Append("1,"); } else { queryResults.Append("0,"); }
                    queryResults.Append("'',");

                    string lookupUrl = "";
                    try
                    {
                        // An output gets no lookup URL when it is Date-based, a Count or Sum, or
                        // backed by a field with a SingleValues restriction or an Auto lookup
                        // category.
                        bool isLookUp = true;
                        if (galrarix.Query.Library.Output.GetDataTypeBase(ob) == galrarix.Schema.Field.CalDataTypeBase.Date)
                        {
                            isLookUp = false;
                        }
                        else if (ob.function == Command.OutputFunction.Count || ob.function == Command.OutputFunction.Sum)
                        {
                            isLookUp = false;
                        }
                        else if (ob.details != null && ob.details is Command.Objects.ItemDetails)
                        {
                            Command.Objects.ItemDetails detail = ob.details as Command.Objects.ItemDetails;
                            if (detail.field.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.SingleValues || detail.field.lookup.category == galrarix.Schema.Field.ItemLookupCategory.Auto)
                            {
                                isLookUp = false;
                            }
                        }

                        // Output URLs use lookupindex=-2 rather than a position, unlike filter
                        // rows.
                        if (isLookUp) lookupUrl = galrarix.Query.Library.Publish.UrlBase("") + "DataSource/?query=" + galrarix.Library.Strings.UrlEncode(uniqueCode) + "&dfmt=jsonarray&dcat=UseNames&qmode=lookup&lookuplimit=0&lookupcode=" + galrarix.Library.Strings.UrlEncode(ob.name) + "&lookupindex=-2&lookuprefresh=1&lookupvalue=";
                    }
                    catch { }
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(lookupUrl, "'") + ",");
                    // The display attributes for the source query's mode form the last output
                    // column, with no trailing comma.
                    queryResults.Append(quoteN + galrarix.Library.Data.QuoteProtect(ob.GetDisplayAttributes(queryItemSource.mode), "'"));

                    queryResults.Append(")" + delimEndSQL + "\r\n");
                }

                // Every occurrence of the marker is replaced. A query with no filters or outputs
                // replaces it with "". A command without the marker is left unchanged, and the
                // method still returns true.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", queryResults.ToString());
                // In debug mode, the final command text is copied into the debug results, creating
                // the debug object if needed.
                if (queryItem.debug)
                {
                    if (queryMainDetails.dataResults.debug == null) queryMainDetails.dataResults.debug = new Data.Debug();
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception records a query statistic, resets the system field description
                // state for "DataSet", and reports the message together with the unique code
                // reached so far.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                _SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, "");
                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message + "\r\nPublisher Unique Code:" + uniqueCode, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }

        }

        /// <summary>
        /// Returns false if the publisher list cannot be loaded or if anything throws. Otherwise it
        /// sets the status category to OK and returns true. A null status object therefore ends in
        /// the catch and returns false.
        /// </summary>
        public bool _MetaPublisherRelatedExecute(Guid userSessionID, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails)
        {
            try
            {
                // get publisher list

                galrarix.Query.Publish.List listPublished;
                string errorDetails;
                if (!galrarix.Query.Library.Publish.ListGet(_core, out listPublished, out errorDetails))
                {
                    return false;
                }

                // find parent unique code

                galrarix.Query.Command.FilterItem filterParentUniqueCode;
                queryItem.filter.FindCodePath("/ParentUniqueCode", out filterParentUniqueCode);

                queryItem.status.category = galrarix.Query.Status.Category.OK;
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // The reader is closed in finally, so it also closes on the early false return and
                // after exceptions. Errors from closing are swallowed.
                try { galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr); }
                catch { }
            }
        }
    }
}
