/*
 * Turns the query designer's state into a query command, and drives the actions that open or
 * change queries. QueryItemGet does the core work: it copies the product, options, cascade, drill
 * and union settings from the control's _queryItem, then walks the filter grid rows, optionally
 * resolving marker values through ResolveValue. In preview it also prompts the user for '{%' and
 * '{@' references, and it finishes by walking the output grid. QueryOpenItemCheck,
 * QueryOpenPublisher and CustomFieldAddEdit each call QueryItemGet first, to learn the current
 * service and product, before a redirect offer, a publish load or the custom field editor. All of
 * them share _gateway, _userSessionID, _modes and the two grids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
    public partial class QueryDefine : UserControl
    {
        /// <summary>
        /// Returns true with queryItem filled when the control holds a query with details and a
        /// product. resolvedFilterValues chooses between resolving stored filter values in place
        /// and rebuilding them from the grid's display text. resolveOutputValues resolves embedded
        /// tags in output expressions, headers and captions. previewMode turns on the reference
        /// prompt in sub-query and drill-through modes. Early failures return false with an empty
        /// new Item, while an exception returns false with queryItem set to null, so a null check
        /// alone does not show that the call succeeded.
        /// </summary>
        public bool QueryItemGet(out galrarix.Query.Command.Item queryItem, bool resolvedFilterValues, bool resolveOutputValues, bool previewMode)
        {
            try
            {
                // tagPos counts grid rows from zero and is passed to each Resolver.Sender as the
                // row position; it is reset to -1 before every pass over a grid.
                int tagPos = -1;
                // queryItem is assigned before any return, so on the early false returns the out
                // parameter holds an empty item rather than null.
                queryItem = new galrarix.Query.Command.Item();
                if (_queryItem == null)
                {
                    return (false);
                }
                if (_queryItem.details == null)
                {
                    return (false);
                }
                galrarix.Query.Command.FilterItem queryFilterItem;
                galrarix.Schema.GeneralList.Item resolveItem;

                // The details object is cast to MainDetails; details of another type throw here,
                // and the call ends in the catch block with false and a null queryItem.
                galrarix.Query.Editor.MainDetails queryMainDetails = (galrarix.Query.Editor.MainDetails)_queryItem.details;
                // When no product is cached yet, it is looked up by service and product code and
                // stored in queryMainDetails.product; an empty product code or a failed lookup
                // ends the call with false.
                if (queryMainDetails.product == null)
                {
                    if (_queryItem.productCode.Length == 0)
                    {
                        return (false);
                    }
                    if (!_gateway.schema.product.GetItem(_userSessionID, _queryItem.serviceCode, _queryItem.productCode, out queryMainDetails.product))
                    {
                        return (false);
                    }
                }
                queryItem.mode = _queryItem.mode;
                queryItem.productCode = queryMainDetails.product.codeUnique;
                // The service code starts as the product's own and is replaced by the control's
                // service code whenever that is non-empty, e.g. product service "A" with
                // _queryItem.serviceCode "B" gives "B".
                queryItem.serviceCode = queryMainDetails.product.serviceCode;
                if (_queryItem.serviceCode.Length > 0)
                {
                    queryItem.serviceCode = _queryItem.serviceCode;
                }
                // A query without a table is accepted only when the product's super field is
                // active; otherwise the call fails before any filter or output is read.
                if (queryMainDetails.table == null)
                {
                    if (queryMainDetails.product.superField.active == false)
                    {
                        return (false);
                    }
                }
                else
                {
                    queryItem.tableCode = queryMainDetails.table.code;
                }
                queryItem.details = _queryItem.details;

                queryItem.options = _queryItem.options;
                // The <TableCodesHide> hint follows _tableCodesHidden: Replace then append leaves
                // exactly one copy at the end, e.g. "A<TableCodesHide>B" becomes
                // "AB<TableCodesHide>". The else branch strips every copy when the flag is off.
                if (_tableCodesHidden)
                {
                    if (queryItem.options == null)
                    {
                        queryItem.options = new galrarix.Query.Command.Options();
                    }
                    queryItem.options.hints = queryItem.options.hints.Replace("<TableCodesHide>", "") + "<TableCodesHide>";
                }
                else if (queryItem.options != null && queryItem.options.hints.Contains("<TableCodesHide>"))
                {
                    queryItem.options.hints = queryItem.options.hints.Replace("<TableCodesHide>", "");
                }
                // Options with nothing active are dropped, so the returned item carries null
                // instead of an inactive options object.
                if (!queryItem.OptionsActive())
                {
                    queryItem.options = null;
                }


                // A null annotation is normalised to an empty string on the control's own item, so
                // later reads of _queryItem.annotate also see a string.
                if (_queryItem.annotate == null)
                {
                    _queryItem.annotate = "";
                }
                queryItem.annotate = _queryItem.annotate;

                // The prompt pass runs only in preview, and only in sub-query output, sub-query
                // filter or drill-through mode. It gathers every '{%' and '{@' reference from the
                // filter rows, lets the user supply values, and writes those values back into the
                // filter items.
                if (previewMode)
                {
                    if (_modes.subQueryOutput || _modes.drillThroughMode || _modes.subQueryFilter)
                    {
                        // Every existing reference is first marked disabled; the scan below
                        // re-enables the ones still in use, and the removal loop then drops the
                        // rest, so entries left from earlier calls do not reach the prompt.
                        foreach (galrarix.Schema.GeneralList.Item item in _resolveList.items)
                        {
                            item.enabled = false;
                        }

                        FilterCategory targetCategory = FilterCategory.Others;
                        tagPos = -1;
                        // Only rows tagged as super field, custom field or custom calculation are
                        // scanned, and only when the query has a table.
                        for (int filterRow = 0; filterRow < gridFilter.RowCount; filterRow++)
                        {
                            targetCategory = FilterTagGet(gridFilter, filterRow, out queryFilterItem);
                            tagPos++;
                            if (queryMainDetails.table != null)
                            {
                                if (targetCategory == FilterCategory.SuperField ||
                                    targetCategory == FilterCategory.CustomField ||
                                    targetCategory == FilterCategory.CustomCalculation)
                                {
                                    FilterDisplayValueGet(gridFilter, filterRow, out string fieldValue, out string filterValueLookupReference);
                                    // Display value and lookup reference are searched as one
                                    // string, so a code that appears in either is collected once.
                                    string haystack = fieldValue + filterValueLookupReference;
                                    // Each pass takes at most one '{%' block and one '{@' block
                                    // and removes that code from haystack, so the next pass finds
                                    // the next code. The 100-pass cap ends the loop even if a
                                    // marker remains that FindBlock does not report as a block.
                                    for (int xx = 0; xx < 100; xx++)
                                    {
                                        if (haystack.Contains("{%") == false && haystack.Contains("{@") == false)
                                        {
                                            break;
                                        }
                                        if (galrarix.Library.Strings.FindBlock("{%", "}", ref haystack, out string code, out string description))
                                        {

                                            // A code not yet in the list is added with a default
                                            // value; a code already listed is only re-enabled, so
                                            // it survives the removal loop.
                                            if (!_resolveList.FindCode(code, out resolveItem))
                                            {
                                                string defaultValue = "";
                                                // Any exception while reading the parent query
                                                // leaves the default empty instead of stopping the
                                                // scan.
                                                try
                                                {
                                                    // For a super field filter inside a parent query,
                                                    // the default comes from the parent's filter row
                                                    // with the same code path. It takes that row's first
                                                    // value, or its unresolved value when the first
                                                    // value is empty or still holds '{%', cut at the
                                                    // first comma, e.g. "North,South" gives "North".
                                                    if (targetCategory == FilterCategory.SuperField && code.Contains("{%") && _modes != null && _modes.parentQueryItem != null)
                                                    {
                                                        foreach (galrarix.Query.Command.FilterItem parentQueryFilterItem in _modes.parentQueryItem.filter.items)
                                                        {
                                                            if (parentQueryFilterItem.codePath.Equals(queryFilterItem.codePath))
                                                            {
                                                                string value = parentQueryFilterItem.items[0].value;
                                                                if (value == null || value.Length == 0 || value.Contains("{%"))
                                                                {
                                                                    value = parentQueryFilterItem.items[0].unresolvedValue;
                                                                }
                                                                if (value != null)
                                                                {
                                                                    if (value.Contains(","))
                                                                    {
                                                                        value = galrarix.Library.Strings.MidZ(value, 0, value.IndexOf(","));
                                                                    }
                                                                    defaultValue = value;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                _resolveList.Add(new galrarix.Schema.GeneralList.Item(code, description, defaultValue));
                                            }
                                            else
                                            {
                                                resolveItem.enabled = true;
                                            }
                                            // Replace removes every occurrence of the code from
                                            // haystack, so a code repeated in the same row is
                                            // collected once, and the next pass moves on to
                                            // another code.
                                            haystack = haystack.Replace(code, "");
                                        }
                                        if (galrarix.Library.Strings.FindBlock("{@", "}", ref haystack, out code, out description))
                                        {
                                            if (!_resolveList.FindCode(code, out resolveItem))
                                            {
                                                // A '{@' reference starts with its own code as the
                                                // value and is passed through ResolveValue, with the
                                                // loop counter xx in the value-position slot of the
                                                // Sender. If the result still contains '{@', for
                                                // instance because the resolver threw and the
                                                // exception was ignored, the default becomes empty.
                                                string value = code;
                                                try
                                                {
                                                    galrarix.Types.Query.Resolver.Sender sender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.Filter, queryFilterItem.codePath, tagPos, xx, 0);
                                                    ResolveValue(sender, ref value);
                                                }
                                                catch
                                                {
                                                }
                                                if (value.Contains("{@"))
                                                {
                                                    value = "";
                                                }
                                                _resolveList.Add(new galrarix.Schema.GeneralList.Item(code, description, value));
                                            }
                                            else
                                            {
                                                resolveItem.enabled = true;
                                            }
                                            haystack = haystack.Replace(code, "");
                                        }

                                    }
                                }
                            }
                        }

                        // Disabled references are removed one per pass and the scan restarts each
                        // time, because Remove changes the list being indexed. The loop ends when
                        // no disabled item remains, allowing at most 1000 removals.
                        for (int xx = 0; xx < 1000; xx++)
                        {
                            bool errorsPresent = false;
                            for (int i = 0; i < _resolveList.items.Count; i++)
                            {
                                if (!_resolveList.items[i].enabled)
                                {
                                    errorsPresent = true;
                                    _resolveList.Remove(_resolveList.items[i].ID);
                                    break;
                                }
                            }
                            if (errorsPresent == false)
                            {
                                break;
                            }
                        }

                        // The dialog is shown only when at least one reference is still needed;
                        // afterwards the filter rows are scanned again to substitute the values
                        // the dialog left in each item's tag.
                        if (_resolveList.items.Count > 0)
                        {
                            galrarix.Windows.Query.PromptReference windowsPromptReference = new galrarix.Windows.Query.PromptReference(_resolveList);
                            windowsPromptReference.ShowDialog();

                            targetCategory = FilterCategory.Others;
                            tagPos = -1;
                            for (int filterRow = 0; filterRow < gridFilter.RowCount; filterRow++)
                            {
                                targetCategory = FilterTagGet(gridFilter, filterRow, out queryFilterItem);
                                tagPos++;
                                if (queryMainDetails.table != null)
                                {
                                    if (targetCategory == FilterCategory.SuperField ||
                                        targetCategory == FilterCategory.CustomField ||
                                        targetCategory == FilterCategory.CustomCalculation)
                                    {
                                        FilterDisplayValueGet(gridFilter, filterRow, out string fieldValue, out string filterValueLookupReference);
                                        if (fieldValue.Contains("{%") || fieldValue.Contains("{@"))
                                        {
                                            {
                                                string code;
                                                string description;
                                                // Codes found in the list are replaced by their tag
                                                // text, or removed when the tag is null. A code with
                                                // no list entry has its marker masked as '~[OP]' or
                                                // '~[FP]', so FindBlock skips it on later passes.
                                                // This loop has no early exit and always runs all
                                                // 100 passes.
                                                for (int xx = 0; xx < 100; xx++)
                                                {
                                                    if (galrarix.Library.Strings.FindBlock("{%", "}", ref fieldValue, out code, out description))
                                                    {
                                                        if (_resolveList.FindCode(code, out resolveItem))
                                                        {
                                                            if (resolveItem.tag == null)
                                                            {
                                                                fieldValue = fieldValue.Replace(code, "");
                                                            }
                                                            else
                                                            {
                                                                // For example, a display value holding a listed code
                                                                // whose tag is "East" gets "East" in place of that
                                                                // code.
                                                                fieldValue = fieldValue.Replace(code, resolveItem.tag.ToString());
                                                            }
                                                        }
                                                        else
                                                        {
                                                            fieldValue = fieldValue.Replace(code, code.Replace("{%", "~[OP]"));
                                                        }
                                                    }
                                                    if (galrarix.Library.Strings.FindBlock("{@", "}", ref fieldValue, out code, out description))
                                                    {
                                                        if (_resolveList.FindCode(code, out resolveItem))
                                                        {
                                                            if (resolveItem.tag == null)
                                                            {
                                                                fieldValue = fieldValue.Replace(code, "");
                                                            }
                                                            else
                                                            {
                                                                fieldValue = fieldValue.Replace(code, resolveItem.tag.ToString());
                                                            }
                                                        }
                                                        else
                                                        {
                                                            fieldValue = fieldValue.Replace(code, code.Replace("{@", "~[FP]"));
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The masks are turned back into markers, so codes without
                                        // a list entry keep their original '{%' or '{@' form.
                                        fieldValue = fieldValue.Replace("~[OP]", "{%");
                                        fieldValue = fieldValue.Replace("~[FP]", "{@");

                                        // The lookup reference goes through the same substitution,
                                        // masking and unmasking as the display value.
                                        if (filterValueLookupReference.Contains("{%") || filterValueLookupReference.Contains("{@"))
                                        {
                                            string code;
                                            string description;
                                            for (int xx = 0; xx < 100; xx++)
                                            {
                                                if (galrarix.Library.Strings.FindBlock("{%", "}", ref filterValueLookupReference, out code, out description))
                                                {
                                                    if (_resolveList.FindCode(code, out resolveItem))
                                                    {
                                                        if (resolveItem.tag == null)
                                                        {
                                                            filterValueLookupReference = filterValueLookupReference.Replace(code, "");
                                                        }
                                                        else
                                                        {
                                                            filterValueLookupReference = filterValueLookupReference.Replace(code, resolveItem.tag.ToString());
                                                        }
                                                    }
                                                    else
                                                    {
                                                        filterValueLookupReference = filterValueLookupReference.Replace(code, code.Replace("{%", "~[OP]"));
                                                    }
                                                }
                                                if (galrarix.Library.Strings.FindBlock("{@", "}", ref filterValueLookupReference, out code, out description))
                                                {
                                                    if (_resolveList.FindCode(code, out resolveItem))
                                                    {
                                                        if (resolveItem.tag == null)
                                                        {
                                                            filterValueLookupReference = filterValueLookupReference.Replace(code, "");
                                                        }
                                                        else
                                                        {
                                                            filterValueLookupReference = filterValueLookupReference.Replace(code, resolveItem.tag.ToString());
                                                        }
                                                    }
                                                    else
                                                    {
                                                        filterValueLookupReference = filterValueLookupReference.Replace(code, code.Replace("{@", "~[FP]"));
                                                    }
                                                }
                                            }
                                        }
                                        filterValueLookupReference = filterValueLookupReference.Replace("~[OP]", "{%");
                                        filterValueLookupReference = filterValueLookupReference.Replace("~[FP]", "{@");

                                        // The filter item is rebuilt as Equal with two values, the
                                        // substituted display value first and the substituted
                                        // lookup reference second. It is then handed to
                                        // AutoAdjustOperatorBasedOnValues with an extra true
                                        // argument that the later calls omit.
                                        queryFilterItem.items.Clear();
                                        queryFilterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                        queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(fieldValue));
                                        queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(filterValueLookupReference));

                                        galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(queryFilterItem, queryItem.mode, true);
                                    }
                                }
                            }
                        }
                    }
                }

                // In a cascade query the control's own cascade is cleared, not just the returned
                // copy of the reference, so it also stays null on later calls.
                if (_modes.isCascadeQuery)
                {
                    _queryItem.cascade = null;
                }

                // Cascade, drill and union sections are passed on only when they hold something. A
                // cascade whose output list is empty, a drill with no items, or a union with no
                // unions present becomes null; a cascade whose output is null is kept.
                queryItem.cascade = _queryItem.cascade;
                if (queryItem.cascade != null)
                {
                    if (queryItem.cascade.output != null)
                    {
                        if (queryItem.cascade.output.items.Count == 0)
                        {
                            queryItem.cascade = null;
                        }
                    }
                }
                queryItem.drill = _queryItem.drill;
                if (queryItem.drill != null)
                {
                    if (queryItem.drill.items.Count == 0)
                    {
                        queryItem.drill = null;
                    }
                }
                queryItem.union = _queryItem.union;
                if (queryItem.union != null)
                {
                    if (queryItem.union.UnionsPresent() == false)
                    {
                        queryItem.union = null;
                    }
                }


                // Top, top percent and distinct come from the control's filter, while the filter
                // items themselves are rebuilt from the grid below.
                queryItem.annotate = _queryItem.annotate;
                queryItem.filter.top = _queryItem.filter.top;
                queryItem.filter.topPercent = _queryItem.filter.topPercent;
                queryItem.filter.distinct = _queryItem.filter.distinct;


                FilterCategory filterTarget = FilterCategory.Others;
                tagPos = -1;
                // Each filter grid row yields its filter item from the row tag. Rows of any
                // category other than super field, custom field or custom calculation are not
                // added to the query.
                for (int filterRow = 0; filterRow < gridFilter.RowCount; filterRow++)
                {
                    filterTarget = FilterTagGet(gridFilter, filterRow, out queryFilterItem);
                    tagPos++;
                    // With resolvedFilterValues the stored values are resolved in place through
                    // ResolveValue. Without it, the values are rebuilt from the grid's display
                    // text and lookup reference, and the resolver only records resolved text
                    // beside the originals.
                    if (resolvedFilterValues)
                    {
                        if (filterTarget == FilterCategory.SuperField ||
                            filterTarget == FilterCategory.CustomField ||
                            filterTarget == FilterCategory.CustomCalculation)
                        {
                            // Without a resolver the values pass through unchanged, but the item
                            // is still operator-adjusted and added.
                            if (_modes.resolverPresent)
                            {
                                for (int valuePos = 0; valuePos < queryFilterItem.items.Count; valuePos++)
                                {
                                    galrarix.Types.Query.Resolver.Sender sender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.Filter, queryFilterItem.codePath, tagPos, valuePos, 0);
                                    // Values of the form "{Field.Amount}", starting with "{Field."
                                    // and ending with "}", are left as they are. Every other value
                                    // is resolved with its own row and value position in the
                                    // Sender.
                                    if (!queryFilterItem.items[valuePos].value.StartsWith("{Field.") || !queryFilterItem.items[valuePos].value.EndsWith("}"))
                                    {
                                        bool needsToResolveValue = true;

                                        try
                                        {
                                            // For a super field holding '{%' inside a parent
                                            // query, the parent's matching value is copied into
                                            // both value and unresolvedValue instead of calling
                                            // the resolver. It uses the same first-value, fallback
                                            // and first-comma rules as the prompt pass; an
                                            // exception here leaves the value to the resolver.
                                            if (filterTarget == FilterCategory.SuperField && queryFilterItem.items[valuePos].value.Contains("{%") && _modes != null && _modes.parentQueryItem != null)
                                            {
                                                foreach (galrarix.Query.Command.FilterItem parentQueryFilterItem in _modes.parentQueryItem.filter.items)
                                                {
                                                    if (parentQueryFilterItem.codePath.Equals(queryFilterItem.codePath))
                                                    {
                                                        string value = parentQueryFilterItem.items[0].value;
                                                        if (value == null || value.Length == 0 || value.Contains("{%"))
                                                        {
                                                            value = parentQueryFilterItem.items[0].unresolvedValue;
                                                        }
                                                        if (value != null)
                                                        {
                                                            if (value.Contains(","))
                                                            {
                                                                value = galrarix.Library.Strings.MidZ(value, 0, value.IndexOf(","));
                                                            }
                                                            queryFilterItem.items[valuePos].value = value;
                                                            queryFilterItem.items[valuePos].unresolvedValue = value;
                                                            needsToResolveValue = false;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        if (needsToResolveValue)
                                        {
                                            ResolveValue(sender, ref queryFilterItem.items[valuePos].value);
                                        }
                                    }
                                }
                            }

                            // The item is adjusted and added before the table check, so a super
                            // field on a query without a table ends the call with false even
                            // though the item is already in queryItem.filter.
                            galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(queryFilterItem, queryItem.mode);
                            queryItem.filter.Add(queryFilterItem);
                            if (filterTarget == FilterCategory.SuperField)
                            {
                                if (queryMainDetails.table == null)
                                {
                                    return (false);
                                }
                            }
                            if (queryFilterItem != null)
                            {
                                // An item whose code path has no '/' and whose operator is not
                                // None is collapsed to operator None, with its values joined by
                                // commas, e.g. "10" and "20" become the single value "10,20".
                                if (!queryFilterItem.codePath.Contains("/"))
                                {
                                    if (queryFilterItem.op != galrarix.Query.Command.FilterOperator.None) //PreFormatted may no longer be used so this is just as a precaution
                                    {
                                        queryFilterItem.op = galrarix.Query.Command.FilterOperator.None;
                                        string value = "";
                                        foreach (galrarix.Query.Command.FilterValue item in queryFilterItem.items)
                                        {
                                            if (value.Length > 0)
                                            {
                                                value = value + "," + item.value;
                                            }
                                            else
                                            {
                                                value = item.value;
                                            }
                                        }
                                        queryFilterItem.items.Clear();
                                        queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (filterTarget == FilterCategory.SuperField ||
                            filterTarget == FilterCategory.CustomField ||
                            filterTarget == FilterCategory.CustomCalculation)
                        {
                            // Display text and lookup reference come from the grid cells; both
                            // must be non-empty, ignoring surrounding spaces, before the resolver
                            // step runs.
                            FilterDisplayValueGet(gridFilter, filterRow, out string fieldValue, out string lookupReference);
                            if (fieldValue.Trim().Length > 0 && lookupReference.Trim().Length > 0)
                            {
                                if (!resolvedFilterValues)
                                {
                                    if (_modes.resolverPresent)
                                    {
                                        try
                                        {
                                            // Copies are resolved so the originals stay available.
                                            // When either copy changes, the item becomes In, or
                                            // stays NotIn, with two values that each pair the
                                            // original text with its resolved text.
                                            string valueText = fieldValue;
                                            string referenceText = lookupReference;
                                            galrarix.Types.Query.Resolver.Sender sender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.Filter, queryFilterItem.codePath, tagPos, 0, 0);
                                            ResolveValue(sender, ref valueText);
                                            ResolveValue(sender, ref referenceText);
                                            if (!fieldValue.Equals(valueText) || !lookupReference.Equals(referenceText))
                                            {
                                                if (queryFilterItem.op != galrarix.Query.Command.FilterOperator.NotIn)
                                                {
                                                    queryFilterItem.op = galrarix.Query.Command.FilterOperator.In;
                                                }
                                                queryFilterItem.items.Clear();
                                                queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(fieldValue, valueText));
                                                queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(lookupReference, referenceText));
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A resolver exception is reported through the error
                                            // log, and the row continues with its unresolved
                                            // values.
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message +
                                                "\r\nThis error occurred in the filter resolver delegate function.\r\n");

                                        }
                                    }
                                }
                            }
                            // The operator decides how display text and lookup reference are
                            // mapped onto the item's values.
                            switch (queryFilterItem.op)
                            {
                                case galrarix.Query.Command.FilterOperator.In:
                                case galrarix.Query.Command.FilterOperator.NotIn:
                                    // Only the fourth output of GetDisplayWindowValues is used
                                    // here, to compare the item's current display value with the
                                    // grid's lookup reference.
                                    galrarix.Query.Library.Filter.GetDisplayWindowValues(queryFilterItem, _queryItem.mode,
                                        out _, out _, out _, out string maxDisplay);
                                    // Display text that looks like a reference is kept instead of
                                    // the lookup reference: text starting with '<<', text holding
                                    // a '{@' or '{%' marker plus a closing brace, or text wrapped
                                    // as '#[...]'.
                                    if (fieldValue.StartsWith("<<") ||
                                        ((fieldValue.Contains("{@") || fieldValue.Contains("{%")) && fieldValue.Contains("}")) ||
                                        (fieldValue.StartsWith("#[") && fieldValue.EndsWith("]")))
                                    {
                                        // On a field that allows more than single values, '<<'
                                        // text becomes In, or NotIn for '<<!', with the text plus
                                        // an empty second value, e.g. "<<!List" gives NotIn with
                                        // "<<!List" and "".
                                        if (fieldValue.StartsWith("<<") && !galrarix.Query.Library.Filter.SingleValuesOnly(queryFilterItem, _queryItem.mode))
                                        {
                                            queryFilterItem.op = galrarix.Query.Command.FilterOperator.In;
                                            if (fieldValue.StartsWith("<<!"))
                                            {
                                                queryFilterItem.op = galrarix.Query.Command.FilterOperator.NotIn;
                                            }
                                            queryFilterItem.items.Clear();
                                            queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(fieldValue));
                                            queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(""));
                                        }
                                        else
                                        {
                                            // Other reference text becomes Equal. On a
                                            // single-value field the item is cut down to the
                                            // display text with operator None when it has more
                                            // than one value, or exactly one value and '<<' text.
                                            queryFilterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                            if (galrarix.Query.Library.Filter.SingleValuesOnly(queryFilterItem, _queryItem.mode))
                                            {
                                                if (queryFilterItem.items.Count > 1)
                                                {
                                                    queryFilterItem.items.Clear();
                                                    queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(fieldValue));
                                                    queryFilterItem.op = galrarix.Query.Command.FilterOperator.None;
                                                }
                                                else if (queryFilterItem.items.Count == 1 && fieldValue.StartsWith("<<"))
                                                {
                                                    queryFilterItem.items.Clear();
                                                    queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(fieldValue));
                                                    queryFilterItem.op = galrarix.Query.Command.FilterOperator.None;
                                                }
                                            }
                                        }
                                    }
                                    else if (!maxDisplay.Equals(lookupReference))
                                    {
                                        // When the lookup reference differs from that display
                                        // value, the item becomes Equal with the display text,
                                        // plus the lookup reference unless the field takes single
                                        // values only.
                                        queryFilterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                        queryFilterItem.items.Clear();
                                        queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(fieldValue));
                                        if (!galrarix.Query.Library.Filter.SingleValuesOnly(queryFilterItem, _queryItem.mode))
                                        {
                                            queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(lookupReference));
                                        }
                                    }
                                    else if (_modes.resolverDelegate != null &&
                                        _modes.resolverDelegate.tagfilterPrefix.Length > 0 &&
                                        fieldValue.StartsWith(_modes.resolverDelegate.tagfilterPrefix))
                                    {
                                        // Display text that begins with the resolver's non-empty
                                        // tag-filter prefix is treated the same way, even when the
                                        // lookup reference matches the display value.
                                        queryFilterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                        queryFilterItem.items.Clear();
                                        queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(fieldValue));
                                        if (!galrarix.Query.Library.Filter.SingleValuesOnly(queryFilterItem, _queryItem.mode))
                                        {
                                            queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(lookupReference));
                                        }
                                    }
                                    // Every In or NotIn row is added, whether or not one of the
                                    // branches above rewrote it; with no branch taken, its values
                                    // stay as they were.
                                    queryItem.filter.Add(queryFilterItem);
                                    break;
                                case galrarix.Query.Command.FilterOperator.None:
                                case galrarix.Query.Command.FilterOperator.Equal:
                                case galrarix.Query.Command.FilterOperator.NotEqual:
                                    // For None, Equal and NotEqual the first value is the display
                                    // text only when there is no lookup reference; otherwise it is
                                    // the lookup reference, e.g. display "Red" with reference "R"
                                    // stores "R". This case and the default case need at least one
                                    // existing value.
                                    if (lookupReference.Length == 0 && fieldValue.Length > 0)
                                    {
                                        queryFilterItem.items[0].value = fieldValue;
                                    }
                                    else
                                    {
                                        queryFilterItem.items[0].value = lookupReference;
                                    }
                                    queryItem.filter.Add(queryFilterItem);
                                    break;
                                default:
                                    // Other operators put the display text in the first value and
                                    // the lookup reference in the second, when a second value
                                    // exists.
                                    queryFilterItem.items[0].value = fieldValue;
                                    if (queryFilterItem.items.Count > 1)
                                    {
                                        queryFilterItem.items[1].value = lookupReference;
                                    }
                                    queryItem.filter.Add(queryFilterItem);
                                    break;
                            }
                            // The same no-'/' collapse to a single comma-joined value applies
                            // here, after the switch has set the values.
                            if (queryFilterItem != null)
                            {
                                if (!queryFilterItem.codePath.Contains("/"))
                                {
                                    if (queryFilterItem.op != galrarix.Query.Command.FilterOperator.None) //PreFormatted may no longer be used so this is just as a precaution
                                    {
                                        queryFilterItem.op = galrarix.Query.Command.FilterOperator.None;
                                        string value = "";
                                        foreach (galrarix.Query.Command.FilterValue item in queryFilterItem.items)
                                        {
                                            if (value.Length > 0)
                                            {
                                                value = value + "," + item.value;
                                            }
                                            else
                                            {
                                                value = item.value;
                                            }
                                        }
                                        queryFilterItem.items.Clear();
                                        queryFilterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                                    }
                                }
                            }
                        }
                    }
                }

                // Output rows are read from the output grid in order, with tagPos as the row
                // position passed to the resolver.
                tagPos = -1;
                for (int outputRow = 0; outputRow < gridOutput.RowCount; outputRow++)
                {
                    tagPos++;
                    galrarix.Query.Command.OutputItem outputFilter = OutputTagGet(gridOutput, outputRow);
                    // In fixed-description mode, outputs with no function are left out of the
                    // query, and empty captions are filled from Output.GetDescription using the
                    // query built so far.
                    if (fixedDescriptionsMode)
                    {
                        galrarix.Query.Command.OutputFunction outputFunction = outputFilter.function;
                        if (outputFunction == galrarix.Query.Command.OutputFunction.None || outputFunction == galrarix.Query.Command.OutputFunction.None)
                        {
                            continue;
                        }
                        if (outputFilter.attributes.caption.Length == 0)
                        {
                            outputFilter.attributes.caption = galrarix.Query.Library.Output.GetDescription(queryItem, outputFilter, true);
                        }
                    }

                    if (resolveOutputValues)
                    {
                        if (_modes.resolverPresent)
                        {
                            // Resolution works on the item returned by Clone(true), and that item
                            // is the one added to the query.
                            outputFilter = outputFilter.Clone(true);

                            // Embedded tags are resolved only when the resolver has a non-empty
                            // embedded-tag prefix and fixed-description mode is off, and only in
                            // text that contains that prefix.
                            if (_modes.resolverDelegate.tagEmbededPrefix.Length > 0 && !fixedDescriptionsMode)
                            {
                                galrarix.Types.Query.Resolver.Sender sender;
                                if (outputFilter.function == galrarix.Query.Command.OutputFunction.Expression)
                                {
                                    if (outputFilter.expression.buffer.Contains(_modes.resolverDelegate.tagEmbededPrefix))
                                    {
                                        sender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.OutputExpression, outputFilter.codePath, tagPos, 0, 0);
                                        bool delayResolution = false;
                                        // In sub-query, union or drill-through mode, '{%' in the
                                        // expression is swapped for '[_OPDelay' before resolving
                                        // and swapped back afterwards. This keeps those markers
                                        // out of ResolveValue's sight while they still appear in
                                        // the returned expression.
                                        if (_modes.subQueryOutput || _modes.subQueryFilter || _modes.unionQuery || _modes.drillThroughMode)
                                        {
                                            if (outputFilter.expression.buffer.Contains("{%"))
                                            {
                                                delayResolution = true;
                                                outputFilter.expression.buffer = outputFilter.expression.buffer.Replace("{%", "[_OPDelay");
                                            }
                                        }
                                        ResolveValue(sender, ref outputFilter.expression.buffer);
                                        if (delayResolution)
                                        {
                                            outputFilter.expression.buffer = outputFilter.expression.buffer.Replace("[_OPDelay", "{%");
                                        }
                                    }
                                }

                                // Header and caption are resolved separately, each with its own
                                // Sender category and only when non-empty and holding the prefix.
                                if (outputFilter.attributes.header.Length > 0 && outputFilter.attributes.header.Contains(_modes.resolverDelegate.tagEmbededPrefix))
                                {
                                    sender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.OutputHeader, outputFilter.codePath, tagPos, 0, 0);
                                    ResolveValue(sender, ref outputFilter.attributes.header);
                                }
                                if (outputFilter.attributes.caption.Length > 0 && outputFilter.attributes.caption.Contains(_modes.resolverDelegate.tagEmbededPrefix))
                                {
                                    sender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.OutputCaption, outputFilter.codePath, tagPos, 0, 0);
                                    ResolveValue(sender, ref outputFilter.attributes.caption);
                                }
                            }
                        }
                    }
                    // Every output row is added, except those skipped in fixed-description mode.
                    queryItem.output.Add(outputFilter);
                }

                return (true);

            }
            catch (Exception ex)
            {
                // Any exception is logged with the type and method name, and queryItem becomes
                // null.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                queryItem = null;
                return (false);
            }
        }
        /// <summary>
        /// Offers to redirect a query being opened when several sources are active and its service
        /// differs from the current one, ignoring case. A redirect is offered only if the product
        /// exists at the current target: in the local product list when the current service maps to
        /// -1 and the new one does not, or otherwise in the active remote entry's product manifest.
        /// A Yes answer calls ServiceRedirect with the current service code.
        /// </summary>
        public void QueryOpenItemCheck(ref galrarix.Query.Command.Item newQueryItem)
        {
            if (newQueryItem != null)
            {
                if (_gateway.MultipleSourcesActive())
                {
                    galrarix.Query.Command.Item queryItem;
                    // The current query is built only to learn its service code; its result flag
                    // is not checked, only whether queryItem is null.
                    QueryItemGet(out queryItem, true, false);
                    if (queryItem != null)
                    {
                        if (!queryItem.serviceCode.Equals(newQueryItem.serviceCode, StringComparison.OrdinalIgnoreCase))
                        {
                            // getTarget results of -1 and -99 are handled as separate cases; any
                            // other current target is used as an index into coreRemote.items.
                            int currentTarget = _gateway.getTarget(queryItem.serviceCode);
                            int newTarget = _gateway.getTarget(newQueryItem.serviceCode);
                            if (currentTarget == -1)
                            {
                                if (newTarget != -1)
                                {
                                    if (_gateway.coreLocal.product.FindCode(newQueryItem.productCode))
                                    {
                                        if (MessageBox.Show("This Query was created against a different Service. Do you want to redirect this Query to the Local Service?", "Redirect to Local Server", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                        {
                                            newQueryItem.ServiceRedirect(queryItem.serviceCode);
                                        }
                                    }
                                }
                            }
                            else if (currentTarget != -99)
                            {
                                if (_gateway.coreRemote.items[currentTarget].active)
                                {
                                    if (_gateway.coreRemote.items[currentTarget].productManifest.FindCodeUnique(newQueryItem.productCode))
                                    {
                                        if (MessageBox.Show("This Query was created against a different Service. Do you want to redirect this Query to the current Service?", "Redirect to (" + _gateway.coreRemote.items[currentTarget].code + ")  " + _gateway.coreRemote.items[currentTarget].description, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                        {
                                            newQueryItem.ServiceRedirect(queryItem.serviceCode);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Lets the user pick a published query from a lookup of the System Publisher product,
        /// restricted to entries whose /UniqueCode is not empty, and loads it into this control.
        /// The chosen value is split into folder and item name, found through PublishFind, checked
        /// for a service redirect and displayed through _DisplayStart. It returns true even when
        /// the lookup is cancelled or the publish entry is not found; it returns false only when
        /// nothing was selected or an exception occurred.
        /// </summary>
        public bool QueryOpenPublisher()
        {
            try
            {
                galrarix.Query.Command.Item queryItem;
                // The current query supplies the service code used for both the lookup and the
                // publish search.
                QueryItemGet(out queryItem, true, false);

                galrarix.Query.Command.Item lookupQueryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.None, queryItem.serviceCode, "System", "Publisher");
                lookupQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.NotEqual));
                lookupQueryItem.filter.items[0].items.Add(new galrarix.Query.Command.FilterValue(""));
                // The lookup query is validated at product level before it is displayed.
                _gateway.query.Validate(_userSessionID, ref lookupQueryItem, galrarix.Query.ValidLevel.Product, galrarix.Query.ValidDetails.None);
                galrarix.Windows.Lookup.Generic lookup = new galrarix.Windows.Lookup.Generic(_gateway);
                if (lookup.Display(_userSessionID, lookupQueryItem, 0, galrarix.Windows.Lookup.Generic.DisplayMode.Auto))
                {
                    // The selected entry comes back as the minimum display value of the lookup's
                    // only filter item.
                    galrarix.Query.Library.Filter.GetDisplayWindowValues(lookupQueryItem.filter.items[0], lookupQueryItem.mode,
                        out string minimumValue, out _, out _, out _);
                    string value = minimumValue;

                    string folderName = "";
                    // A dot after the first character splits the value, e.g. "Finance.Budget"
                    // gives folder "Finance" and name "Budget". With no dot, or a dot in first
                    // place, the folder stays empty and the whole value is the name.
                    int pos = value.IndexOf(".");
                    if (pos > 0)
                    {
                        folderName = galrarix.Library.Strings.MidZ(value, 0, pos);
                        value = galrarix.Library.Strings.MidZ(value, pos + 1, 1000).Trim();
                    }

                    // An empty name after the split means nothing was chosen, so the user is asked
                    // to double-click an item and the call returns false.
                    if (value.Length == 0)
                    {
                        MessageBox.Show("No item seletected!\r\nPlease double click the Item you wish to select in the lookup", LanguageTextGet("DataImport"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return (false);
                    }
                    if (_gateway.query.PublishFind(_userSessionID, queryItem.serviceCode, folderName, value, out galrarix.Query.Publish.Item libraryItem))
                    {
                        galrarix.Query.Command.Item openQueryItem = libraryItem.queryItem;
                        this.QueryOpenItemCheck(ref openQueryItem);
                        // The control is disabled and pending messages are processed while the
                        // grids are refilled; the finally block re-enables it even if
                        // _DisplayStart throws.
                        Enabled = false;
                        Application.DoEvents();
                        _DisplayStart(_gateway, _userSessionID, openQueryItem, _modes, gridFilter, gridOutput);
                        Enabled = true;
                    }
                    else
                    {
                        MessageBox.Show("Failed to import Publisher Query " + minimumValue, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return (true);
                }
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
            finally
            {
                Enabled = true;
            }
        }
        /// <summary>
        /// Returns whether the user may edit custom fields of a product. Administrators always
        /// pass, and a product that cannot be found produces a warning but still passes. Otherwise
        /// the product's Permissions(22) check and its accessGranted flag must both hold; a failure
        /// of either shows the same access message and returns false.
        /// </summary>
        private bool CustomFieldSecurityCheck(string serviceCode, string productCode)
        {
            if (_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID))
            {
                return true;
            }


            galrarix.Types.Product.Item productItemManifest;
            if (!_gateway.schema.product.GetItem(_userSessionID, serviceCode, productCode, out productItemManifest))
            {
                MessageBox.Show("Failed to find Product " + productCode + ".\r\nThis may happen if the Product is not installed or enabled", "Invalid Product", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            string securityMessage = LanguageTextGet("SecurityPermissionsUserCannotAccessProd");
            if (!productItemManifest.Permissions(22))
            {
                MessageBox.Show(securityMessage, LanguageTextGet("DataModelCustomField") + ":  " + productItemManifest.descriptionUnique, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            if (!productItemManifest.accessGranted)
            {
                MessageBox.Show(securityMessage, LanguageTextGet("DataModelCustomField") + ":  " + productItemManifest.descriptionUnique, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the custom field editor for a selected field, either to create a custom field or
        /// join based on that field, or to edit an existing custom field. Nothing happens without a
        /// selection, a field or permission. When the editor closes with OK, the selection tree is
        /// rebuilt from its table root nodes and the user is told to reload the query. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        public void CustomFieldAddEdit(SelectionItem selectItem, bool isNew, bool isJoin)
        {
            try
            {
                if (selectItem == null)
                {
                    return;
                }
                if (selectItem.field == null)
                {
                    return;
                }
                galrarix.Query.Command.Item queryItem;
                QueryItemGet(out queryItem, true, false);

                string fieldCode = "";
                Guid fieldID = Guid.Empty;
                if (!CustomFieldSecurityCheck(queryItem.serviceCode, queryItem.productCode))
                {
                    return;
                }
                // The custom field starts with the query's product and the selected field's table.
                galrarix.Schema.CustomField.Item customFieldItem = new galrarix.Schema.CustomField.Item(queryItem.productCode, selectItem.field.tableCode, "", "");
                if (isNew)
                {
                    // For a new item, the selected field's code and ID are passed to the editor,
                    // and isJoin chooses the Join or Field category.
                    fieldCode = selectItem.field.code;
                    fieldID = selectItem.field.ID;
                    if (isJoin)
                    {
                        customFieldItem.fieldItem.category = galrarix.Schema.Field.Category.Join;

                    }
                    else
                    {
                        customFieldItem.fieldItem.category = galrarix.Schema.Field.Category.Field;
                    }
                }
                else
                {
                    // For an edit, the field item is rebuilt from the selection's category, code,
                    // description and ID, with Decimal data types and zero passed to the
                    // constructor.
                    string code = selectItem.field.code;
                    customFieldItem.fieldItem = new galrarix.Schema.Field.Item(selectItem.field.category, code, selectItem.field.description, "", galrarix.Schema.Field.CalDataType.Decimal, galrarix.Schema.Field.SqlDataType.Decimal, 0);
                    customFieldItem.fieldItem.ID = selectItem.field.ID;
                }

                // A warning is shown first when only the local source is active, or when the local
                // source is active and the query's service maps to target -1.
                bool importantWarning = false;
                if (_gateway.localIsActive && _gateway.remoteIsActive == false)
                {
                    importantWarning = true;
                }
                else if (_gateway.localIsActive && _gateway.getTarget(queryItem.serviceCode) == -1)
                {
                    importantWarning = true;
                }
                if (importantWarning)
                {
                    MessageBox.Show(LanguageTextGet("CustomChangeWarning"), LanguageTextGet("DataModelCustomField"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                galrarix.Windows.CustomField.Edit windowsCustomFieldEdit = new galrarix.Windows.CustomField.Edit(_gateway, _userSessionID, queryItem.serviceCode, queryItem.productCode, selectItem.field.tableCode, customFieldItem, fieldCode, fieldID, isNew);
                if (windowsCustomFieldEdit.ShowDialog() == DialogResult.OK)
                {
                    SelectionTreeClear(tvSelection);
                    SelectionTreeDisplayTableRootNodes();
                    MessageBox.Show(LanguageTextGet("QueryReloadRequired"), LanguageTextGet("RefreshDisplay"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }
    }
}
