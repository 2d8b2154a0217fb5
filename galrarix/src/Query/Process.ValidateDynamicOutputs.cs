/*
 * Validates a query's unions, runs superfield process events and expands dynamic output columns,
 * and also applies superfield table-access rules. For unions, each enabled child query is
 * validated by a second Process flagged for union validation. Each union's conditional expression
 * is evaluated first, and the union is disabled when the expression is not yes. For dynamic
 * outputs, each output linked to a driving filter gets one column per distinct value of that
 * filter. The filter is rewritten to an In list taken from a lookup, and cloned output columns
 * tagged "<dynamic>index=N|group=P|value=V" are inserted. The access helpers read
 * "<Super_X>…</Super>" sections from the denied list to set tableAccessDenied or to drop hidden
 * superfield rows, sharing state through fields such as _resolver, _evaluator, _isUnionValidation
 * and _isSuperFieldLookup.
 */
using System;
using galrarix.Query.Command;
using galrarix.Query.Library;
using galrarix.Query.Status;
using galrarix.Library;
using galrarix.Schema.Field;
using System.Security;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Eval;
using System.Transactions;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using galrarix.Server;

namespace galrarix.Query
{
    public partial class Process
    {

        /// <summary>
        /// Returns true when details is None or when every enabled, non-parent union with a query
        /// passes; the first failure returns false at once and leaves later unions unchecked. It
        /// also sets un.enabled to false on any union whose conditional is not yes. That change
        /// stays on the union item, so the union is skipped in the loop filter on later validations
        /// too.
        /// </summary>
        public bool ValidateUnions(Guid userSessionID, galrarix.Query.Command.Item parentQueryItem, MainDetails queryMainDetails, ValidateOptions options)
        {

            // One child Process is reused for every union. It copies the writeback, row-category
            // and test flags, and _isUnionValidation makes ValidateDynamicOutputs skip the {@…}
            // substitution inside sub-query filters of union queries.
            Process subProc = new Process(_core);
            subProc.writebackMode = writebackMode;
            subProc._includeRowCatInOutput = _includeRowCatInOutput;
            subProc.testMode = testMode;
            subProc._isUnionValidation = true;
 
            // Filled only when a union fails, to name that union under the localized "QueryUnion"
            // label.
            string moreMessage = "";

            // Returns before any union is looked at, so no conditional is evaluated and no union
            // is disabled.
            if (options.details == ValidDetails.None)
            {
                return true;
            }

            // For the two VELRELIA application IDs, sub-query filter values are resolved only when
            // forced, resolveAll is set or full format is requested.
            bool skipConditional = ((galrarix.App.ID == galrarix.App.AppID.Explorer || galrarix.App.ID == galrarix.App.AppID.Explorer));

            // Unions are handled in list order, so an earlier failure hides errors in later
            // unions.
            foreach (galrarix.Query.Command.UnionItem un in parentQueryItem.union.items)
            {
                // The parent entry, disabled unions and unions without a query item are not
                // evaluated or validated.
                if (!un.IsParent() && un.enabled && un.queryItem != null)
                {
                    // A blank conditional means the union is always included and goes straight to
                    // resolution and validation.
                    if (un.conditional.Trim().Length > 0)
                    {
                        // Expressions that use functions the filter library rejects stop the whole
                        // validation. The message joins the union query's own status text with the
                        // union code.
                        if (!galrarix.Query.Library.Filter.ExpressionAccessIsSafe(un.conditional))
                        {
                            parentQueryItem.status.message += un.queryItem.status.message + " Union:" + un.code + " Access denied to these functions in Conditional";
                            return false;
                        }
                        else
                        {
                            try
                            {
                                // The evaluator reads the parent query through the shared objects.
                                // The previous result is cleared so a value from another union
                                // cannot leak into this evaluation.
                                _evalSharedObjects.queryItem = parentQueryItem;
                                _evalSharedObjects.result = null;

                                // The trimmed copy is edited in place by the resolver, and the
                                // union's stored conditional keeps its original text.
                                string evalStmt = un.conditional.Trim();
                                if (evalStmt.Contains("{@"))
                                {
                                    // Named-filter references {@…} are replaced with the parent
                                    // query's filter values before parsing, so the expression can
                                    // be evaluated against the current parent filters.
                                    galrarix.Query.Library.Filter.NamedFilterResolver(parentQueryItem, ref evalStmt, true, true);
                                }

                                // Output references are rejected only when both "{%" and a closing
                                // brace remain after the named filters are resolved.
                                if (evalStmt.Contains("{%") && evalStmt.Contains("}"))
                                {
                                    parentQueryItem.status.message += un.queryItem.status.message + " Union:" + un.code + " Output references {%name} are not supported in Conditional Expressions";
                                    return false;
                                }

                                // Any value IsYes does not accept disables the union and moves to
                                // the next one, skipping resolution and validation for it.
                                _evalResult = _evaluator.Parse(evalStmt);
                                if (!galrarix.Library.Data.IsYes(_evalResult.value))
                                {
                                    un.enabled = false;
                                    continue;
                                }
                            }
                            catch (Exception eX)
                            {
                                // Errors thrown during resolution or parsing are turned into a
                                // failed validation with the exception text appended to the parent
                                // status.
                                parentQueryItem.status.message += un.queryItem.status.message + " Union:" + un.code + " Conditional Expression error: " + eX.Message;
                                return false;
                            }
                        }
                    }

                    // Outside the Explorer application ID the union's sub-query filter values are
                    // always resolved. Under Explorer they are resolved only when the level is All
                    // or resolveAll is set.
                    if (options.level == ValidLevel.All || options.resolveAll || (options.details == ValidDetails.None && skipConditional) || (!skipConditional))
                    {
                        // Fills the union query's sub-query filter values from the parent query
                        // before the union is validated.
                        ValidateFilterResolveSubQueryValues(parentQueryItem, queryMainDetails, un.queryItem);
                    }

                    // A failing union ends validation. The message added to the parent has the
                    // form "\r\n<QueryUnion text>: code / description\r\n".
                    if (!subProc.Validate(userSessionID, un.queryItem, options))
                    {
                        moreMessage = "\r\n" + queryMainDetails.LanguageTextGet("QueryUnion") + ": " + un.code + " / " + un.description + "\r\n";

                        // Makes sure a status object exists before its category is read below.
                        if (parentQueryItem.status == null)
                        {
                            parentQueryItem.status = new galrarix.Query.Status.Item();
                        }

                        // When the parent still reports OK, it takes over the union's status so
                        // the union's category and message become the parent's. Otherwise the
                        // union's message is appended to the parent's existing problem.
                        if (parentQueryItem.status.category == galrarix.Query.Status.Category.OK)
                        {
                            parentQueryItem.status = un.queryItem.status;
                            parentQueryItem.status.message += moreMessage;
                        }
                        else
                        {
                            parentQueryItem.status.message += un.queryItem.status.message + moreMessage;
                        }

                        return false;
                    }
                }
            }

            // Reached only when every examined union passed or was disabled by its conditional.
            return true;
        }

        /// <summary>
        /// Runs a superfield process event either once for the whole query or once per value of a
        /// consolidated superfield filter. It always returns true, and any failure can only surface
        /// through what ProcessEventExecute itself does.
        /// </summary>
        public bool ValidateExecuteProcessEvent(galrarix.Schema.Process.Module.ModCategory category, Schema.Process.Event onEvent, galrarix.Query.Command.Item queryItem, MainDetails queryMainDetails, bool ignorIntitize)
        {

            // Set by ValidateSuperFieldHasConsolidation to the position of the superfield filter.
            int sfFilter = -1;

            // The resolver is created once, bound to the first query item passed in, and reused on
            // later calls. Its test mode is refreshed on every call.
            if (_resolver == null)
            {
                _resolver = new galrarix.Library.Resolver(queryItem);
            }

            if (_resolver != null)
            {
                _resolver.processTestMode = this.testMode;
            }

            // The consolidation check is called only when the superfield is active, and sfFilter
            // keeps -1 otherwise.
            if ((queryMainDetails.product.superField.active && ValidateSuperFieldHasConsolidation(queryItem, queryMainDetails, out sfFilter)) == true)
            {

                //  Get SuperField Consolidation Children 
                //  For Each Consolidation Item do SuperField Process Events
                galrarix.Query.Command.Item subQueryItem = queryItem.Clone();

                // Reads the original query's values, because the clone's superfield filter list is
                // overwritten before each event run.
                foreach (galrarix.Query.Command.FilterValue fv in queryItem.filter.items[sfFilter].items)
                {

                    // The unresolved text as entered is preferred over the resolved value whenever
                    // it is non-empty.
                    string v = galrarix.Library.Strings.FormatObject(fv.value);

                    if (fv.unresolvedValue != null && fv.unresolvedValue.Length > 0)
                    {
                        v = galrarix.Library.Strings.FormatObject(fv.unresolvedValue);
                    }

                    // A pipe splits the value when present, and a comma is used otherwise. For
                    // example "A|B,C" yields "A" and "B,C", while "A,B" yields "A" and "B".
                    char d = '|';

                    if (!v.Contains("|"))
                    {
                        d = ',';
                    }

                    foreach (string v1 in v.Split(d))
                    {
                        // Empty pieces such as the one after a trailing delimiter do not trigger
                        // an event run.
                        if (v1.Trim().Length > 0)
                        {
                            // The same clone is reused and its superfield filter is reset to
                            // exactly one value, so each event run sees only that piece.
                            subQueryItem.filter.items[sfFilter].items.Clear();
                            subQueryItem.filter.items[sfFilter].items.Add(new galrarix.Query.Command.FilterValue(v1.Trim()));

                            // One event execution per non-empty piece, in the order the values
                            // appear.
                            queryMainDetails.product.ProcessEventExecute(category, onEvent, subQueryItem, _resolver, ignorIntitize, true);
                        }
                    }
                }
            }
            else
            {
                //  Execute SuperField Process Events
                queryMainDetails.product.ProcessEventExecute(category, onEvent, queryItem, _resolver, ignorIntitize, true);
            }

            // Always true, in both branches.
            return true;
        }

        /// <summary>
        /// Reports whether the query's superfield filter holds more than one value. filterIndex is
        /// set to the position of the first filter whose codePath equals the superfield item code,
        /// even when the result is false. For example, with filters [Region, SF] and SF holding the
        /// single value "A,B", filterIndex is 1 and the result is true.
        /// </summary>
        public bool ValidateSuperFieldHasConsolidation(galrarix.Query.Command.Item queryItem, MainDetails queryMainDetails, out int filterIndex)
        {

            // Stays -1 when the superfield is inactive or when no filter matches.
            filterIndex = -1;

            if (queryMainDetails.product.superField.active == false)
            {
                return false;
            }

            foreach (galrarix.Query.Command.FilterItem fi in queryItem.filter.items)
            {
                // Incremented before the test, so filterIndex is zero-based and points at the
                // filter being examined.
                filterIndex++;
                // An empty codePath never matches, and only the first matching filter decides the
                // result.
                if (fi.codePath.Length > 0 && fi.codePath.Equals(queryMainDetails.product.superField.item.code))
                {
                    // Two or more separate filter values are a consolidation.
                    if (fi.items.Count > 1)
                    {
                        return true;
                    }
                    else if (fi.items.Count == 1)
                    {
                        // A single value counts only when its text, with the unresolved form
                        // preferred, holds a comma or a pipe. These are the delimiters
                        // ValidateExecuteProcessEvent splits on.
                        string v = galrarix.Library.Strings.FormatObject(fi.items[0].value);
                        if (fi.items[0].unresolvedValue != null && fi.items[0].unresolvedValue.Length > 0)
                        {
                            v = galrarix.Library.Strings.FormatObject(fi.items[0].unresolvedValue);
                        }
                        if (v.Contains(",") || v.Contains("|"))
                        {
                            return true;
                        }
                    }

                    // A single plain value or an empty value list returns false while filterIndex
                    // still points at the matched filter.
                    return false;
                }
            }

            // No filter matched the superfield code.
            filterIndex = -1;
            return false;
        }

        /// <summary>
        /// Tests whether filter value fIndex equals the first cell of result row rIndex, ignoring
        /// case under the current culture. DateTime filters get one more try on a reformatted
        /// value.
        /// </summary>
        public bool ValidateDynamicOutputsCompareFilters(galrarix.Query.Command.FilterItem fi, int fIndex, galrarix.Query.Data.Results rs, int rIndex)
        {
            if (fi.items[fIndex].value.Equals(galrarix.Library.Strings.FormatObject(rs.row.items[rIndex].cell[0].value), StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            //  Check Calendar value against a FilterValue that looks like YYYY|0N
            if (fi._dataType == galrarix.Schema.Field.CalDataType.DateTime)
            {
                // Only values exactly as long as "2012/10" (7 characters) get the second
                // comparison. Each "/" is replaced by "/0", so "2012/10" is compared as
                // "2012/010".
                if (fi.items[fIndex].value.Length == "2012/10".Length)
                {
                    if (fi.items[fIndex].value.Replace("/", "/0").Equals(galrarix.Library.Strings.FormatObject(rs.row.items[rIndex].cell[0].value), StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Expands dynamic output columns in place on queryItem. First it deletes copies left by an
        /// earlier expansion and restores the original captions. Then, once per counted dynamic
        /// output, it turns the driving filter into an In list and inserts one cloned output per
        /// distinct value. Finally it removes columns whose value is "!!!". It returns false only
        /// when a driving filter ends up with more than 1000 values, and by then the filter has
        /// already been rewritten.
        /// </summary>
        public bool ValidateDynamicOutputs(MainDetails queryMainDetails, galrarix.Query.Command.Item queryItem, bool setDynamicOutputs)
        {
            //  Search Outputs for OutputName = dynamics
            if (queryMainDetails.dynamicOutputsActive == false)
            {
                // With dynamic outputs inactive the query is left untouched.
                return true;
            }

            // dynamicOutputCount sets how many expansion passes run below, and dynamicOutputDelete
            // counts copies marked for removal.
            int dynamicOutputCount = 0;
            int dynamicOutputDelete = 0;

            ItemDetails itemDetails;

            OutputItem subOutput = null;

            // Returning here skips all counting and expansion, so nothing in the query changes.
            if (setDynamicOutputs == false)
            {
                return true;
            }

            foreach (galrarix.Query.Command.OutputItem o in queryItem.output.items)
            {
                // Only outputs linked to a filter can be dynamic.
                if (o.attributes.filterLink.Length > 0)
                {
                    itemDetails = o.details as ItemDetails;
                    // A sub-query output without details gets a fresh ItemDetails, which is stored
                    // on the output so the filter checks below can run.
                    if (o.function == OutputFunction.SubQuery)
                    {
                        if (o.details == null)
                        {
                            o.details = new galrarix.Query.Command.Objects.ItemDetails();
                            itemDetails = o.details as ItemDetails;
                        }
                    }

                    if (itemDetails != null)
                    {
                        if (itemDetails.IsOutputFilter())
                        {
                            // A "<dynamic>index" tag shows the output came from an earlier
                            // expansion. index=0 is the original column and is counted again. Any
                            // other index is a generated copy, which is marked by overwriting
                            // attributes.other with "_DynamicDelete".
                            if (o.attributes.other.Contains("<dynamic>index"))
                            {
                                if (o.attributes.other.Contains("<dynamic>index=0"))
                                {
                                    dynamicOutputCount++;
                                }
                                else
                                {
                                    o.attributes.other = "_DynamicDelete";
                                    dynamicOutputDelete++;
                                }
                            }
                            else
                            {
                                // An untagged output is counted when its output filter names a
                                // driving filter.
                                if (itemDetails.outputFilter.dynamicColumnDriverFilterIndex > -1)
                                {
                                    dynamicOutputCount++;
                                }
                            }
                        }
                    }
                }
            }

            // Deletion runs backwards so removing an entry does not shift the ones still to be
            // checked.
            if (dynamicOutputDelete > 0)
            {
                for (int i = queryItem.output.items.Count - 1; i >= 0; i--)
                {
                    if (queryItem.output.items[i].attributes.other.Contains("_DynamicDelete"))
                    {
                        queryItem.output.items.RemoveAt(i);
                    }
                }

                //  Fix the Headers - Caption for the columns are going to be removed
                foreach (galrarix.Query.Command.OutputItem o in queryItem.output.items)
                {
                    string junk;
                    string caption;

                    // For each original column, the caption saved between "|cap=" and "</dynamic>"
                    // is put back. For example
                    // "<dynamic>index=0|group=0|value=East|cap=Sales</dynamic>" restores "Sales".
                    if (o.attributes.filterLink.Length > 0 && o.attributes.other.Contains("<dynamic>index=0") && galrarix.Library.Strings.FindBlock("|cap=", "</dynamic>", ref o.attributes.other, out junk, out caption))
                    {
                        o.attributes.caption = caption;
                    }
                }
            }

            //  Add Subsequent Dynamic Output Columns
            string saveCodePath = "";
            // Set when a "!!!" filter value is met; it triggers the removal loop at the end.
            bool supressTotals = false;
            // Each pass expands one output, because the scan breaks right after an expansion and
            // expanded outputs get a negative _index.
            for (int outputPass = 0; outputPass < dynamicOutputCount; outputPass++)
            {
                // index mirrors the position of o in the output list and is bumped by hand when a
                // column is inserted after it.
                int index = -1;
                foreach (galrarix.Query.Command.OutputItem o in queryItem.output.items)
                {
                    index++;
                    if (o.attributes.filterLink.Length > 0)
                    {
                        // Outputs already expanded carry _index -(10000+n), so this skips them in
                        // later passes.
                        if (o._index > 0)
                        {
                            if (o.details == null)
                            {
                                // index has already been advanced, so skipping here keeps it in
                                // step with the list.
                                continue;
                            }

                            itemDetails = o.details as ItemDetails;
                            if (itemDetails != null)
                            {
                                if (itemDetails.IsOutputFilter())
                                {
                                    if (itemDetails.outputFilter.dynamicColumnDriverFilterIndex > -1)
                                    {
                                        // Maps the driving filter's position in the output
                                        // filter's link table to the filter's position in
                                        // queryItem.filter.
                                        int linkIndex = itemDetails.outputFilter.linkIndex[itemDetails.outputFilter.dynamicColumnDriverFilterIndex];
                                        galrarix.Query.Command.FilterItem fi = queryItem.filter.items[linkIndex];

                                        // This lookup object is used for the first value fetch and
                                        // again for the check below, so filterWasFixedLookup
                                        // reflects its latest run.
                                        Lookup lookup = new Lookup(_core);
                                        lookup.filterOptionsEnforce = true;
                                        //  Prevent Lookup to Standard TagField
                                        lookup.dynamicColumnsMode = true;
                                        // fi is the live filter in queryItem, so every change
                                        // below alters the query itself. The lookup runs against
                                        // the clone.
                                        galrarix.Query.Command.Item iCloned = queryItem.Clone();
                                        galrarix.Query.Command.Item iLookup = null;

                                        //  Set Cloned Item's Filter's DynamicColumn OUtput Values
                                        if (fi.op != FilterOperator.In)
                                        {
                                            // True when fi is a top-level filter (no "/") on the
                                            // active superfield code. Lookup values beginning with
                                            // "#[" are then dropped.
                                            bool isSuperFootPrint = (!(fi.codePath.Contains("/")) && queryMainDetails.product.superField != null && queryMainDetails.product.superField.active && queryMainDetails.product.superField.item.code.Equals(fi.codePath));
                                            // A first value of "!!!" hides this output and marks
                                            // its header. The filter stays non-In, so no expansion
                                            // happens and the scan moves on.
                                            if (fi.items.Count >= 1 && fi.items[0].value != null && fi.items[0].value.Equals("!!!"))
                                            {
                                                supressTotals = true;
                                                queryItem.output.items[index].hidden = true;
                                                queryItem.output.items[index].attributes.header = "<DC_SupressTotal>";
                                            }
                                            else if (lookup.Execute(queryMainDetails.userSession.ID, iCloned, linkIndex, out iLookup))
                                            {
                                                // The lookup's rows are read from the MainDetails
                                                // attached to the returned query item.
                                                galrarix.Query.Data.Results results = ((MainDetails)iLookup.details).dataResults;

                                                // When the lookup returned no rows, its query is run
                                                // again through a new Process. Exceptions are
                                                // ignored, results is forced to a non-null row list,
                                                // and the column is hidden whatever the rerun
                                                // returns.
                                                if (results.row.items.Count == 0)
                                                {
                                                    try
                                                    {
                                                        Process proc = new Process(_core);
                                                        proc.Execute(queryMainDetails.userSession.ID, iLookup, true, out results);
                                                    }
                                                    catch
                                                    {
                                                    }

                                                    if (results == null)
                                                    {
                                                        results = new galrarix.Query.Data.Results();
                                                    }

                                                    if (results.row == null)
                                                    {
                                                        results.row = new galrarix.Query.Data.RowList();
                                                    }

                                                    queryItem.output.items[index].hidden = true;
                                                    queryItem.output.items[index].attributes.header = "<DC_SupressTotal>";
                                                }

                                                // From here the filter is an In list built from the
                                                // lookup rows, replacing whatever values it had.
                                                fi.op = FilterOperator.In;
                                                fi.items.Clear();

                                                if (results.row.items.Count == 0)
                                                {
                                                    // Without rows, the single value "<null>" keeps the
                                                    // filter from being empty.
                                                    fi.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                                                }

                                                foreach (galrarix.Query.Data.RowItem r in results.row.items)
                                                {
                                                    string v = galrarix.Library.Strings.FormatObject(r.cell[0].value);

                                                    // "<ALL>" rows are skipped, and for the superfield
                                                    // filter so are "#[" values. A fixed lookup takes
                                                    // its text from the second cell, an empty value
                                                    // becomes "<blank>", and "<ALL>" is checked again
                                                    // after that swap.
                                                    if (!(v.Equals("<ALL>")))
                                                    {
                                                        if ((!isSuperFootPrint) || !(v.StartsWith("#[")))
                                                        {
                                                            if (lookup.filterWasFixedLookup && r.cell.Count > 1)
                                                            {
                                                                v = galrarix.Library.Strings.FormatObject(r.cell[1].value);
                                                            }

                                                            if (v.Length == 0)
                                                            {
                                                                v = "<blank>";
                                                            }

                                                            if (!(v.Equals("<ALL>")))
                                                            {
                                                                fi.items.Add(new galrarix.Query.Command.FilterValue(v));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // More than 1000 values fails validation. The localized
                                        // message gets the count, the filter description and the
                                        // limit "1000".
                                        if (fi.items.Count > 1000)
                                        {
                                            string dMessage = queryMainDetails.LanguageTextGet("FilterValueInvalidDynamicColumnsTooMany", fi.items.Count.ToString(), galrarix.Query.Library.Filter.GetDescription(fi), "1000");

                                            // An OK status is replaced by an error status tied to
                                            // the filter's codePath. Otherwise the message is
                                            // appended only if it is not already there, so
                                            // repeated validation does not duplicate it.
                                            if (queryItem.status.category == galrarix.Query.Status.Category.OK)
                                            {
                                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, fi.codePath, dMessage, "");
                                            }
                                            else
                                            {
                                                if (!(queryItem.status.message.Contains(dMessage)))
                                                {
                                                    queryItem.status.message += "\r\n\r\n" + dMessage;
                                                }
                                            }

                                            return false;
                                        }

                                        // Also covers filters that were already In before this
                                        // pass, whose values are kept unless the lookup check
                                        // below replaces them.
                                        if (fi.op == FilterOperator.In)
                                        {
                                            bool isSubQueryOutput = false;
                                            // ".." never equals a real value, so the first value
                                            // always starts a column. actualColumnCount starts at
                                            // -1 so that first column is numbered 0.
                                            string lastValue = "..";
                                            string currentLink = "";
                                            int actualColumnCount = -1;
                                            bool isSuperFieldFilter;
                                            try
                                            {
                                                //  Dynamic Column has Sub Query and is a Date value - if so only allow 1 DynamicColumn
                                                if (fi.attributes.SubQueryActive())
                                                {
                                                    // A sub-query filter of a date type marks the output
                                                    // as a sub-query output, which skips the second
                                                    // lookup and keeps the current values.
                                                    if (galrarix.Query.Library.Filter.GetDataType(fi) == galrarix.Schema.Field.CalDataType.DateTime || galrarix.Query.Library.Filter.GetDataTypeBase(fi) == galrarix.Schema.Field.CalDataTypeBase.Date || galrarix.Query.Library.Filter.GetDataTypeBase(fi) == galrarix.Schema.Field.CalDataTypeBase.Date)
                                                    {
                                                        isSubQueryOutput = true;
                                                    }
                                                    else
                                                    {
                                                        //  If Output has Sorts - then only first value is output  (i.e.  Order Number like L% sort((Order Date All) Desc))))
                                                        try
                                                        {
                                                            // For other sub-query filters, the second lookup is
                                                            // also skipped when any sub-query output is sorted.
                                                            // Errors reading the sub-query are ignored and leave
                                                            // the flag false.
                                                            for (int subFilerOutputCheck = 0; subFilerOutputCheck < fi.attributes.subQuery.queryItem.output.items.Count; subFilerOutputCheck++)
                                                            {
                                                                if (fi.attributes.subQuery.queryItem.output.items[subFilerOutputCheck].sort != 0)
                                                                {
                                                                    isSubQueryOutput = true;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }

                                            // Same test as isSuperFootPrint, now used to drop "#["
                                            // values from the list as it stands.
                                            isSuperFieldFilter = (!(fi.codePath.Contains("/")) && queryMainDetails.product.superField != null && queryMainDetails.product.superField.active && queryMainDetails.product.superField.item.code.Equals(fi.codePath));
                                            if (isSuperFieldFilter == true)
                                            {
                                                for (int c = fi.items.Count - 1; c >= 0; c--)
                                                {
                                                    if (fi.items[c].value.StartsWith("#["))
                                                    {
                                                        fi.items.RemoveAt(c);
                                                    }
                                                }
                                            }

                                            if (!(isSubQueryOutput))
                                            {
                                                // A superfield filter with more than one In value
                                                // keeps its values. Every other filter is checked
                                                // against a fresh lookup.
                                                if (!(isSuperFieldFilter) || fi.op != FilterOperator.In || fi.items.Count <= 1)
                                                {
                                                    if (lookup.Execute(queryMainDetails.userSession.ID, iCloned, linkIndex, out iLookup))
                                                    {
                                                        galrarix.Query.Data.Results results = ((MainDetails)iLookup.details).dataResults;
                                                        // An empty lookup leaves the filter values as they
                                                        // are.
                                                        if (results.row.items.Count > 0)
                                                        {
                                                            bool fiChanged = false;

                                                            // When the filter's first value matches the last row
                                                            // and its last value matches the first row, the rows
                                                            // come back in reverse of the filter order. The list
                                                            // is then rebuilt from the rows read bottom to top.
                                                            // For example, filter [2010, 2011, 2012] with rows
                                                            // [2012, 2011, 2010] becomes 2010, 2011, 2012 using
                                                            // the rows' own text.
                                                            if (results.row.items.Count > 1 && fi.items.Count > 1)
                                                            {
                                                                if (ValidateDynamicOutputsCompareFilters(fi, 0, results, results.row.items.Count - 1) && ValidateDynamicOutputsCompareFilters(fi, fi.items.Count - 1, results, 0))
                                                                {
                                                                    fiChanged = true;
                                                                    //  DynamicColumn is sorted in descending order
                                                                    fi.op = FilterOperator.In;
                                                                    fi.items.Clear();

                                                                    for (int row = results.row.items.Count - 1; row >= 0; row--)
                                                                    {
                                                                        galrarix.Query.Data.RowItem r = results.row.items[row];
                                                                        currentLink = galrarix.Library.Strings.FormatObject(r.cell[0].value);

                                                                        if (!(currentLink.Equals("<ALL>")))
                                                                        {
                                                                            if (lookup.filterWasFixedLookup && r.cell.Count > 1)
                                                                            {
                                                                                currentLink = galrarix.Library.Strings.FormatObject(r.cell[1].value);
                                                                            }

                                                                            fi.items.Add(new galrarix.Query.Command.FilterValue(currentLink));
                                                                        }
                                                                    }
                                                                }
                                                                else if (ValidateDynamicOutputsCompareFilters(fi, 0, results, 0) && ValidateDynamicOutputsCompareFilters(fi, fi.items.Count - 1, results, results.row.items.Count - 1))
                                                                {
                                                                    int itemsMatches = 0;
                                                                    foreach (galrarix.Query.Command.FilterValue filterV in fi.items)
                                                                    {
                                                                        for (int i = 0; i < results.row.items.Count; i++)
                                                                        {
                                                                            // For 7-character DateTime values, each "/0" in the
                                                                            // row text becomes "/" before an ordinal,
                                                                            // case-insensitive comparison. If that fails, the
                                                                            // plain comparison below is tried.
                                                                            if (fi._dataType == galrarix.Schema.Field.CalDataType.DateTime)
                                                                            {
                                                                                if (filterV.value.Length == "2012/10".Length)
                                                                                {
                                                                                    if (filterV.value.Equals(galrarix.Library.Strings.FormatObject(results.row.items[i].cell[0].value).Replace("/0", "/"), StringComparison.OrdinalIgnoreCase))
                                                                                    {
                                                                                        itemsMatches++;
                                                                                        break;
                                                                                    }
                                                                                }
                                                                            }

                                                                            if (filterV.value.Equals(galrarix.Library.Strings.FormatObject(results.row.items[i].cell[0].value), StringComparison.OrdinalIgnoreCase))
                                                                            {
                                                                                itemsMatches++;
                                                                                break;
                                                                            }
                                                                        }
                                                                    }

                                                                    // A single unmatched value leaves fiChanged false,
                                                                    // which lets the full row list replace the filter
                                                                    // below.
                                                                    if (itemsMatches == fi.items.Count)
                                                                    {
                                                                        fi.op = FilterOperator.In;
                                                                        fiChanged = true;
                                                                    }
                                                                }
                                                            }

                                                            // saveCodePath holds the filterLink of the latest
                                                            // output scanned that had one. When it equals this
                                                            // output's link, the current values are kept instead
                                                            // of being replaced by every lookup row.
                                                            if (fiChanged == false && (!(saveCodePath.Equals(o.attributes.filterLink))))
                                                            {
                                                                fi.op = FilterOperator.In;
                                                                fi.items.Clear();

                                                                foreach (galrarix.Query.Data.RowItem r in results.row.items)
                                                                {
                                                                    currentLink = galrarix.Library.Strings.FormatObject(r.cell[0].value);

                                                                    if (!(currentLink.Equals("<ALL>")))
                                                                    {
                                                                        // Same filtering as the first fetch, "<ALL>" and
                                                                        // superfield "#[" values, except that empty values
                                                                        // are added as empty text rather than "<blank>".
                                                                        if ((!isSuperFieldFilter) || !(currentLink.StartsWith("#[")))
                                                                        {
                                                                            if (lookup.filterWasFixedLookup && r.cell.Count > 1)
                                                                            {
                                                                                currentLink = galrarix.Library.Strings.FormatObject(r.cell[1].value);
                                                                            }

                                                                            fi.items.Add(new galrarix.Query.Command.FilterValue(currentLink));
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The reversed rebuild and the full replacement can
                                            // bring "#[" values back, so they are stripped again
                                            // before columns are made.
                                            if (isSuperFieldFilter == true)
                                            {
                                                try
                                                {
                                                    for (int c = fi.items.Count - 1; c >= 0; c--)
                                                    {
                                                        if (fi.items[c].value.StartsWith("#["))
                                                        {
                                                            fi.items.RemoveAt(c);
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }

                                            // One column is made per value. Only a value equal to
                                            // the one just before it is skipped, so duplicates
                                            // that are not adjacent make separate columns.
                                            foreach (galrarix.Query.Command.FilterValue filterV in fi.items)
                                            {
                                                currentLink = filterV.value.ToString();

                                                // "!!!" triggers the final removal only when exactly
                                                // one dynamic output exists.
                                                if (dynamicOutputCount == 1 && currentLink.Equals("!!!"))
                                                {
                                                    supressTotals = true;
                                                }

                                                if (!(currentLink.Equals(lastValue)))
                                                {
                                                    // Values that trim to "<ALL>" make no column and do
                                                    // not update lastValue.
                                                    if (!(currentLink.Trim().Equals("<ALL>")))
                                                    {
                                                        lastValue = currentLink;
                                                        actualColumnCount++;
                                                        try
                                                        {
                                                            // The original output is hidden whenever the most
                                                            // recent lookup found no rows. This is re-evaluated
                                                            // for every value.
                                                            if (iLookup != null)
                                                            {
                                                                galrarix.Query.Data.Results results = ((MainDetails)iLookup.details).dataResults;
                                                                o.hidden = (results == null || results.row == null || results.row.items.Count == 0);
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        // The first value keeps the original output. It is
                                                        // renumbered -10000, and the value and caption are
                                                        // stored in the tag that the caption restore reads
                                                        // on the next run. For example, pass 0, value "East"
                                                        // and caption "Sales" give
                                                        // "<dynamic>index=0|group=0|value=East|cap=Sales</dynamic>".
                                                        if (actualColumnCount == 0)
                                                        {
                                                            o._index = -(10000 + actualColumnCount);
                                                            o.tag = filterV.value;
                                                            //  pass in the parent FilterItem's codePath
                                                            o.attributes.other = "<dynamic>index=0|group=" + outputPass.ToString() + "|value=" + currentLink + "|cap=" + o.attributes.caption + "</dynamic>";
                                                            subOutput = null;
                                                        }
                                                        else
                                                        {
                                                            // Later values get a clone. The clone inherits
                                                            // sub-query filter values that were already
                                                            // substituted for the original, so any value whose
                                                            // unresolved text holds "{@" is reset to that text,
                                                            // letting the clone's own value be substituted
                                                            // below.
                                                            subOutput = o.Clone(true);
                                                            if (subOutput.function == OutputFunction.SubQuery)
                                                            {
                                                                try
                                                                {
                                                                    for (int qF = 0; qF < o.attributes.subQuery.queryItem.filter.items.Count; qF++)
                                                                    {
                                                                        for (int fV = 0; fV < o.attributes.subQuery.queryItem.filter.items[qF].items.Count; fV++)
                                                                        {
                                                                            galrarix.Query.Command.FilterValue subFV = o.attributes.subQuery.queryItem.filter.items[qF].items[fV];
                                                                            if (subFV.unresolvedValue != null && subFV.unresolvedValue.Contains("{@"))
                                                                            {
                                                                                subOutput.attributes.subQuery.queryItem.filter.items[qF].items[fV].unresolvedValue = subFV.unresolvedValue;
                                                                                subOutput.attributes.subQuery.queryItem.filter.items[qF].items[fV].value = subFV.unresolvedValue;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }


                                                            // For the third value (n=2) the clone gets _index
                                                            // -10002, tag
                                                            // "<dynamic>index=2|group=P|value=V</dynamic>" with
                                                            // no caption, and a name ending in "_DC3".
                                                            subOutput._index = -(10000 + actualColumnCount);
                                                            subOutput.attributes.other = "<dynamic>index=" + actualColumnCount.ToString() + "|group=" + outputPass.ToString() + "|value=" + currentLink + "</dynamic>";
                                                            subOutput.tag = currentLink;

                                                            string dcSuffix = "_DC" + (actualColumnCount + 1).ToString();
                                                            // The suffix is added only once. An unnamed clone is
                                                            // first named from its codePath with invalid
                                                            // characters groomed out.
                                                            if (!(subOutput.name.EndsWith(dcSuffix)))
                                                            {
                                                                if (subOutput.name.Length == 0)
                                                                {
                                                                    subOutput.name = galrarix.Library.Strings.CodeGroomForInvalidChars(subOutput.codePath);
                                                                }

                                                                subOutput.name += dcSuffix;
                                                            }

                                                            // With one dynamic output, each clone goes right
                                                            // after the previous column, so the values appear in
                                                            // order beside the original.
                                                            if (dynamicOutputCount == 1)
                                                            {
                                                                index++;
                                                                queryItem.output.items.Insert(index, subOutput);
                                                            }
                                                            else
                                                            {
                                                                //  Insert after the last link index is less than the link index for row (Lik = Total2,Inv2,Total1,Inv1)
                                                                //  Tracks index of Dynamic Output for the driverFilterColumn
                                                                //  Finds the next dynamicFilter that has the same driverFilterColumn Index
                                                                int lastOutputAddedIndex = -1;
                                                                // With several dynamic outputs, the new column goes
                                                                // after the last output that shares this driving
                                                                // filter, whose dynamic index does not exceed n and
                                                                // whose filterLink names this filter in parentheses.
                                                                // This interleaves the groups. When none qualifies,
                                                                // the clone goes right after the previous column.
                                                                int indexInsertNewAt = -1;
                                                                foreach (galrarix.Query.Command.OutputItem checkO in queryItem.output.items)
                                                                {
                                                                    lastOutputAddedIndex++;
                                                                    if (checkO.details != null)
                                                                    {
                                                                        galrarix.Query.Command.Objects.ItemDetails checkIDetails = checkO.details as ItemDetails;
                                                                        if (checkIDetails != null)
                                                                        {
                                                                            if (checkIDetails.IsOutputFilter() && itemDetails.outputFilter.dynamicColumnDriverFilterIndex == checkIDetails.outputFilter.dynamicColumnDriverFilterIndex)
                                                                            {
                                                                                if (actualColumnCount >= checkO.attributes.GetDynamicIndex() && checkO.attributes.filterLink.Contains("(" + fi.name.Trim() + ")"))
                                                                                {
                                                                                    indexInsertNewAt = lastOutputAddedIndex + 1;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                if (indexInsertNewAt > -1)
                                                                {
                                                                    queryItem.output.items.Insert(indexInsertNewAt, subOutput);
                                                                }
                                                                else
                                                                {
                                                                    index++;
                                                                    queryItem.output.items.Insert(index, subOutput);
                                                                }
                                                            }
                                                        }


                                                        //  Process for Sub-Query Column Referenced Filter ID
                                                        //EXAMPLE:    IL(Total) sum(Invoice)))), L%))
                                                        try
                                                        {
                                                            // For sub-query outputs, placeholders naming the
                                                            // parent filter in the column's own sub-query are
                                                            // replaced by this column's value. The column is the
                                                            // original (isParentColumn) when no clone was made.
                                                            if (o.function == OutputFunction.SubQuery)
                                                            {
                                                                bool isParentColumn = false;

                                                                OutputItem parentOutputItem = subOutput;

                                                                if (parentOutputItem == null)
                                                                {
                                                                    parentOutputItem = o;
                                                                    isParentColumn = true;
                                                                }
                                                                else
                                                                {
                                                                    // The clone's codePath is set to its suffixed name,
                                                                    // so each generated column has its own path.
                                                                    parentOutputItem.codePath = parentOutputItem.name;
                                                                }

                                                                //  Referenced Filter refers to Parent Filter  (i.e.   |fid={@(Invoice)}| ) instead of Columns' Datatype name(i.e. |fid={@(Total)@})|  found in sub-query of dynamic Column
                                                                string parentReferencedFilter = o.attributes.filterLink.Replace("(", "{@").Replace(")", "}").Trim();
                                                                string parentReferencedFilter2 = parentReferencedFilter.Replace("}", "2}");

                                                                galrarix.Query.Command.Item newQuery = parentOutputItem.attributes.subQuery.queryItem;

                                                                //  Search all Filter for FilterValues that reference {@(Invoice)} and {@(Invoice)2} 
                                                                //  Substitute Dynamic Column's Unqiue Instance Value  (i.e.  |fid={@(Total)}|)
                                                                //  Only parse and replace codeReference entires for non-Unions

                                                                if (!(this._isUnionValidation))
                                                                {
                                                                    foreach (FilterItem subFilter in newQuery.filter.items)
                                                                    {
                                                                        foreach (FilterValue subFilterValue in subFilter.items)
                                                                        {
                                                                            // In the original column, a value that still holds a
                                                                            // placeholder is copied to unresolvedValue and left
                                                                            // unchanged. Only a value whose unresolvedValue
                                                                            // holds a placeholder is rebuilt from that text with
                                                                            // currentLink.
                                                                            if (isParentColumn == true)
                                                                            {
                                                                                if (subFilterValue.value != null)
                                                                                {
                                                                                    if (subFilterValue.value.Contains(parentReferencedFilter) || subFilterValue.value.Contains(parentReferencedFilter2))
                                                                                    {
                                                                                        subFilterValue.unresolvedValue = subFilterValue.value;
                                                                                        //  Do not permanently record substitution
                                                                                        continue;
                                                                                    }
                                                                                }

                                                                                if (subFilterValue.unresolvedValue != null && (subFilterValue.unresolvedValue.Contains(parentReferencedFilter) || subFilterValue.unresolvedValue.Contains(parentReferencedFilter2)))
                                                                                {
                                                                                    subFilterValue.value = subFilterValue.unresolvedValue.Replace(parentReferencedFilter, currentLink);
                                                                                    subFilterValue.value = subFilterValue.value.Replace(parentReferencedFilter2, currentLink);
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                // In a clone, placeholders are replaced directly in
                                                                                // the value, and unresolvedValue is left alone.
                                                                                if (subFilterValue.value != null)
                                                                                {
                                                                                    if (subFilterValue.value.Contains(parentReferencedFilter) || subFilterValue.value.Contains(parentReferencedFilter2))
                                                                                    {
                                                                                        subFilterValue.value = subFilterValue.value.Replace(parentReferencedFilter, currentLink);
                                                                                        subFilterValue.value = subFilterValue.value.Replace(parentReferencedFilter2, currentLink);
                                                                                    }
                                                                                }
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
                                                }
                                            }
                                            // Outputs were inserted into the list being scanned,
                                            // so the scan stops here and the next pass starts a
                                            // fresh one.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Records the link of each output visited; the keep-existing-values check
                    // above compares against it.
                    if (o != null)
                    {
                        if (o.attributes != null)
                        {
                            if (o.attributes.filterLink != null)
                            {
                                if (o.attributes.filterLink.Length > 0)
                                {
                                    saveCodePath = o.attributes.filterLink;
                                }
                            }
                        }
                    }
                }
            }

            //  remove all dynamics ouput columns that contain !!!  this indicates ALL parent filterValues are dynamic
            if (supressTotals == true)
            {
                try
                {
                    // Walks backwards so removals do not skip entries. Any error stops the cleanup
                    // quietly.
                    for (int i = queryItem.output.items.Count - 1; i >= 0; i--)
                    {
                        OutputItem holdOutput = queryItem.output.items[i];

                        if (holdOutput.attributes.other.Contains("<dynamic>") && holdOutput.attributes.other.Contains("|value=!!!"))
                        {
                            queryItem.output.items.RemoveAt(i);
                        }
                    }
                }
                catch
                {
                }
            }

            // Reached on every path except the too-many-values failure.
            return true;
        }

        /// <summary>
        /// Runs only for superfield lookups with rows, when the denied list holds "[_ApplySuper]",
        /// and not under the Explorer application ID. It reads the section for each row's
        /// first-cell id. Rows whose section has "[_ApplySuper]" and "[_Hide]" or
        /// "[_RestrictWithHide]" are removed, and a "[_RestrictWithLock]" section appends "
        /// (Locked)" to the second cell. Any exception ends the work quietly, possibly after only
        /// some rows were changed.
        /// </summary>
        private void SuperFieldValueRemoveHiddenValues(galrarix.Query.Command.Item queryItem, MainDetails queryMainDetails)
        {
            try
            {
                if (!(this._isSuperFieldLookup))
                {
                    return;
                }

                if (queryMainDetails.dataResults == null)
                {
                    return;
                }

                if (queryMainDetails.dataResults.row == null)
                {
                    return;
                }

                if (queryMainDetails.dataResults.row.items.Count == 0)
                {
                    return;
                }


                // Without "[_ApplySuper]" anywhere in the list no superfield value is restricted.
                if (!(queryMainDetails.tableAccessDeniedList.Contains("[_ApplySuper]")))
                {
                    return;
                }

                //  EXCLUDE ORV SUPERFIELD VALUES - SUPERFILED VALUE RESTRICIONS SHOULD NOT BE APPLY TO ORVS
                if ((galrarix.App.ID == galrarix.App.AppID.Explorer))
                {
                    return;
                }

                // Rows are only marked in this loop and are deleted afterwards, so the list is not
                // changed while foreach walks it.
                bool removeRows = false;

                foreach (galrarix.Query.Data.RowItem r in queryMainDetails.dataResults.row.items)
                {
                    string id = galrarix.Library.Strings.FormatObject(r.cell[0].value);
                    // Rows with an empty id keep their cells and stay in the results.
                    if (id.Length > 0)
                    {
                        // Each row id picks its own section, falling back to "<Super_DEFAULTS>".
                        // For example id "A" with "<Super_A>[_ApplySuper][_Hide]</Super>" turns
                        // the cell into "[_Hidden]A", and that row is then removed.
                        string checkSection = ValidateTableAccessGetCurrentSection(queryItem, id, queryMainDetails.tableAccessDeniedList);
                        if (checkSection.Contains("[_ApplySuper]"))
                        {
                            if (checkSection.Contains("[_Hide]") || checkSection.Contains("[_RestrictWithHide]"))
                            {
                                r.cell[0].value = "[_Hidden]" + id;
                                removeRows = true;
                            }

                            // The lock marker needs a second cell. Rows with one cell are left as
                            // they are.
                            if (checkSection.Contains("[_RestrictWithLock]") && r.cell.Count >= 2)
                            {
                                r.cell[1].value = galrarix.Library.Strings.FormatObject(r.cell[1].value) + " (Locked)";
                            }
                        }
                    }
                }

                if (removeRows == true)
                {
                    // Removes backwards every row whose first cell now starts with "[_Hidden]".
                    for (int i = queryMainDetails.dataResults.row.items.Count - 1; i >= 0; i--)
                    {
                        if (galrarix.Library.Strings.FormatObject(queryMainDetails.dataResults.row.items[i].cell[0].value).StartsWith("[_Hidden]"))
                        {
                            queryMainDetails.dataResults.row.items.RemoveAt(i);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the text between "&lt;Super_v&gt;" and "&lt;/Super&gt;" in the denied list. v is
        /// useThisValue when it is non-empty; otherwise it is the first value of the first
        /// top-level filter, preferring the unresolved text, or "DEFAULTS". When the list has no
        /// section for v, the "&lt;Super_DEFAULTS&gt;" section is returned. For example, v "VIN1"
        /// with "&lt;Super_VIN1&gt;[_ApplySuper][_Hide]&lt;/Super&gt;" gives
        /// "[_ApplySuper][_Hide]".
        /// </summary>
        private string ValidateTableAccessGetCurrentSection(galrarix.Query.Command.Item queryItem, string useThisValue, string tableAccessDeniedList)
        {
            string v = "DEFAULTS";
            string junk;

            if (useThisValue.Length == 0)
            {
                try
                {
                    foreach (galrarix.Query.Command.FilterItem fi in queryItem.filter.items)
                    {
                        //  1'ST ARG IS NON-BINDING OR PARENT OF UNIONS - ITS FIRST VALUE IS USED FOR RESTRICTION (i.e. <Super_VIN>, not <Super_DESTINATION> IN,A,B,C)
                        if (fi.codePath != null && !fi.codePath.Contains("/") && fi.codePath.Length > 0)
                        {
                            // A top-level filter with no values throws here, and the catch leaves
                            // v at "DEFAULTS".
                            if (fi.items[0].unresolvedValue != null && fi.items[0].unresolvedValue.Length > 0)
                            {
                                v = fi.items[0].unresolvedValue;
                            }
                            else
                            {
                                v = fi.items[0].value;
                            }

                            break;
                        }
                    }

                    // A null value falls back to the default section name.
                    if (v == null)
                    {
                        v = "DEFAULTS";
                    }
                }
                catch
                {
                }
            }
            else
            {
                v = useThisValue;
            }

            string checkSection;
            // Both lookups write into checkSection. The callers treat an empty section as no
            // restriction.
            if (!(galrarix.Library.Strings.FindBlock("<Super_" + v + ">", "</Super>", ref tableAccessDeniedList, out junk, out checkSection)))
            {
                galrarix.Library.Strings.FindBlock("<Super_DEFAULTS>", "</Super>", ref tableAccessDeniedList, out junk, out checkSection);
            }

            return checkSection;
        }

        /// <summary>
        /// Sets queryMainDetails.tableAccessDenied for this query from the denied list, and stores
        /// the list for SuperFieldValueRemoveHiddenValues. Both fields are reset first, so an empty
        /// list means no restriction.
        /// </summary>
        private void ValidateTableAccessCheck(galrarix.Query.Command.Item queryItem, MainDetails queryMainDetails, string tableAccessDeniedList)
        {

            queryMainDetails.tableAccessDenied = false;
            queryMainDetails.tableAccessDeniedList = "";

            if (tableAccessDeniedList.Length == 0)
            {
                return;
            }

            queryMainDetails.tableAccessDeniedList = tableAccessDeniedList;

            // Without "<Super_" sections the list is a comma-delimited set of table codes. A table
            // code "Orders" matches only as ",Orders,", and "[_Hide]" anywhere in the list leaves
            // access allowed.
            if (!(tableAccessDeniedList.Contains("<Super_")))
            {
                if (tableAccessDeniedList.Contains("," + queryItem.tableCode + ","))
                {
                    if (tableAccessDeniedList.Contains("[_Hide]"))
                    {
                        return;
                    }
                    else
                    {
                        queryMainDetails.tableAccessDenied = true;
                        return;
                    }
                }

                return;
            }

            //  Get Current Section based on FilterItem.FilterValue or 
            string checkSection = ValidateTableAccessGetCurrentSection(queryItem, "", tableAccessDeniedList);

            // A superfield lookup keeps the stored list and is never denied here. Its rows are
            // filtered by SuperFieldValueRemoveHiddenValues instead.
            if (this._isSuperFieldLookup)
            {
                return;
            }

            // An empty section clears the stored list, so no superfield restriction applies to
            // this query.
            if (checkSection.Length == 0)
            {
                queryMainDetails.tableAccessDeniedList = "";
                queryMainDetails.tableAccessDenied = false;
                return;
            }

            // A section with "[_ApplySuper]" denies the table unless it also holds "[_Hide]".
            if (checkSection.Contains("[_ApplySuper]"))
            {
                if (checkSection.Contains("[_Hide]"))
                {
                    return;
                }
                else
                {
                    queryMainDetails.tableAccessDenied = true;
                    return;
                }
            }

            // Otherwise the section is treated like the plain list: the table code is matched
            // between commas, and "[_Hide]" leaves access allowed.
            if (checkSection.Contains("," + queryItem.tableCode + ","))
            {
                if (checkSection.Contains("[_Hide]"))
                {
                    return;
                }
                else
                {
                    queryMainDetails.tableAccessDenied = true;
                    return;
                }
            }
        }
    }
}
