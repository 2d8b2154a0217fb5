/*
 * Turns one filter of a drill-through query into a set of tabs: one query per distinct value of
 * that filter, plus an optional total tab. GetList first builds a distinct lookup query from the
 * drill-through query, dropping filters that feed outputs and outputting only the split filter. It
 * then gets the split values in one of three ways: from a sub-query, from the filter's own value
 * list, or by running the lookup query. Each value becomes a clone of the full query with the
 * split filter narrowed to that value. Failures are reported through result.errorMessage instead
 * of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using galrarix.Query;

namespace galrarix.Query.Split
{
    /// <summary>
    /// Stateless holder. GetList takes everything it needs as arguments and returns a new List each
    /// call.
    /// </summary>
    public static class Process
    {
        /////////////////////////////////////////////////////////////////////////////////////
        // METHODS ---------------------------------------------------------------------Start
        public static galrarix.Query.Split.List GetList(galrarix.Core core, Guid userSessionID, galrarix.Query.Command.Item parentQueryItem, galrarix.Query.Command.DrillItem drillItem, string resolvedTitle, string options)
        {
            // Collects the title, the split filter name and caption, the lookup query, the
            // per-value tab items and any errorMessage, and is returned on every path, including
            // the early error returns.
            galrarix.Query.Split.List result = new galrarix.Query.Split.List();
            galrarix.Query.Data.Results results;

            // One builder serves both the Validate and the Execute calls below. Its splitMode flag
            // is set only on the branch that executes the lookup query.
            galrarix.Query.Process qbuilder = new galrarix.Query.Process(core);
            // Becomes true when the options string holds a <BasedOnLookup> tag. It then switches
            // the lookup query to a single-column summary.
            bool validLookupFilter = false;

            // Clean - remove filter entries that result in error when creating split query sql

            galrarix.Query.Command.Item queryItem = galrarix.Query.Library.Filter.PrepareForDrillThrough(parentQueryItem, drillItem);

            if (options != null && options.Length > 0 && options.Contains("<BasedOnLookup>"))
            {
                validLookupFilter = true;
            }


            string splitOnFilterName = drillItem.SplitOnFilterNameGet();
            bool splitOnFilterTotal = drillItem.SplitOnFilterNameTotalsRequiredGet();
            // Any "[" in the raw split filter name marks it as a hierarchy. This only decides
            // whether the total tab goes first or last.
            bool splitOnIsAHierarchy = drillItem._splitOnFilterName.Contains("[");

            result.title = resolvedTitle;
            result.splitOnFilterName = splitOnFilterName;   // Filter Name user wants to split
            result.splitOnFilterTitle = result.splitOnFilterName; // Will attempt to recover the Column Caption into variable
            result.parentQueryItem = parentQueryItem;

            // The lookup query is a clone, so changes to mode, top and outputs here leave
            // queryItem intact for the per-tab clones built later.
            result.splitQueryItem = queryItem.Clone();
            result.splitQueryItem.mode = galrarix.Query.QueryMode.Lookup;
            result.splitQueryItem.filter.distinct = true;
            // A nonzero row limit is widened to 1001 absolute rows, so the lookup is not cut down
            // to the parent's top N or top percent. A limit of 0 stays unlimited.
            if (result.splitQueryItem.filter.top != 0)
            {
                result.splitQueryItem.filter.top = 1001;
                result.splitQueryItem.filter.topPercent = false;
            }
            // Outputs are replaced by the split column alone (added when the split filter is found
            // below), so distinct rows are distinct split values.
            result.splitQueryItem.output.Clear();

            // fIDX is the split filter's index in the trimmed lookup filter list. fIDXWillBeMoved
            // counts removed filters that sat before it, so that fIDX + fIDXWillBeMoved indexes
            // the untrimmed list in queryItem.
            int fIDX = 0;
            int fIDXWillBeMoved = 0;
            galrarix.Query.Command.FilterItem filter = null;

            // remove sub-filters that relates to the splitOn field
            try
            {
                // The loop runs from the end, so RemoveAt(i) never shifts an index not yet
                // visited. splitIsFound therefore turns true only after every filter positioned
                // after the split filter has been checked.
                bool splitIsFound = false;

                for (int i = result.splitQueryItem.filter.items.Count - 1; i >= 0; i--)
                {
                    galrarix.Query.Command.FilterItem f = result.splitQueryItem.filter.items[i];

                    if (f.name.Equals(splitOnFilterName, StringComparison.OrdinalIgnoreCase))
                    {
                        splitIsFound = true;
                    }

                    // Blank-named filters and the split filter itself are never removed. Any other
                    // filter is dropped when some output of the original query links to it.
                    if (f.name.Trim().Length > 0 && !f.name.Equals(splitOnFilterName, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (galrarix.Query.Command.OutputItem o in queryItem.output.items)
                        {
                            // A link matches in three ways: exact name, membership in a comma
                            // list, or "(name)" inside the link. Example: link "Region,Country"
                            // and filter "country" gives ",region,country," containing
                            // ",country,".
                            if (o.attributes.filterLink.Length != 0)
                            {
                                if (o.attributes.filterLink.Equals(f.name, StringComparison.OrdinalIgnoreCase)
                                    || ("," + o.attributes.filterLink + ",").ToLower().Contains("," + f.name.ToLower() + ","))
                                {
                                    result.splitQueryItem.filter.items.RemoveAt(i);
                                    // If the split filter has not been reached yet, the removed
                                    // filter sat after it, so its index does not move and the
                                    // counter is not increased.
                                    if (!splitIsFound) break;
                                    fIDXWillBeMoved++;
                                    // Breaking after the first matching output keeps a filter from
                                    // being removed twice when several outputs link to it.
                                    break;
                                }
                                else if (o.attributes.filterLink.ToLower().Contains("(" + f.name.ToLower() + ")"))
                                {
                                    result.splitQueryItem.filter.items.RemoveAt(i);
                                    if (!splitIsFound) break;
                                    fIDXWillBeMoved++;
                                    break;
                                }
                            }

                        }
                    }
                }
            }
            catch { }



            // Find the SplitOn filter, add it as output and get its position - aka fIDX
            foreach (galrarix.Query.Command.FilterItem f in result.splitQueryItem.filter.items)
            {
                if (f.name.Equals(splitOnFilterName, StringComparison.OrdinalIgnoreCase))
                {
                    filter = f; // Save filter
                    galrarix.Query.Command.OutputItem o = new galrarix.Query.Command.OutputItem(f.codePath);
                    // The output admits nulls so that null split values come back as rows too.
                    o.attributes.nulls = true; // Even works in groups
                    // The filter's calculation function is carried over to the output by a
                    // case-insensitive name match between the two enums. A filter function with no
                    // same-named output function is dropped silently.
                    if (f.attributes.GetCalFunction() != galrarix.Query.Command.FilterCalcFunc.None)
                    {
                        galrarix.Query.Command.FilterCalcFunc func = f.attributes.GetCalFunction();

                        // Turn the filter function into a output function
                        foreach (string  name in System.Enum.GetNames(typeof(galrarix.Query.Command.OutputCalcFunc)))
                        {
                            if (func.ToString().ToLower().Equals(name.ToLower()))
                            {
                                galrarix.Query.Command.OutputCalcFunc fn = (galrarix.Query.Command.OutputCalcFunc)System.Enum.Parse(typeof(galrarix.Query.Command.OutputCalcFunc), name);

                                // SubString is the one function that needs parameters, so its two
                                // values are copied from the filter before breaking out.
                                if (fn == galrarix.Query.Command.OutputCalcFunc.SubString)
                                {
                                    int par1;
                                    int par2;
                                    f.attributes.GetCalFuncSubStringParms(out par1, out par2);
                                    o.attributes.SetCalFunction(galrarix.Query.Command.OutputCalcFunc.SubString, par1, par2);
                                    break;
                                }

                                o.attributes.SetCalFunction(fn);
                                break;
                            }
                        }
                    }

                    // A custom period format on the filter becomes a period output format with the
                    // same format and financial-year start, so split values display as the filter
                    // shows them.
                    if (f.attributes.PeriodCustomFormatActive())
                    {
                        galrarix.Query.Command.OutputFormat e4f = new galrarix.Query.Command.OutputFormat();
                        e4f.fNumber = null;
                        e4f.fDate = null;
                        e4f.fPeriod = new galrarix.Query.Command.OutputFormatPeriod();
                        e4f.fPeriod.format = f.attributes.PeriodCustomFormatGet();
                        e4f.fPeriod.yearStart = f.attributes.PeriodCustomFormatFinYearStartGet();

                        o.attributes.SetFormat(e4f, 0, "", false, "", "");

                    }
                    result.splitQueryItem.output.Add(o);
                    break;
                }
                fIDX++; // aka position in the filter.items
            }

            // If the query contains union they need to be removed as output is altered
            if (result.splitQueryItem.union != null && result.splitQueryItem.union.Active())
                result.splitQueryItem.union = null;

            // This branch covers a split filter whose values come from a query. Lookup-style
            // sub-queries are excluded and take the execute branch instead.
            if (filter != null && filter.attributes != null && filter.attributes.SubQueryActive() && !filter.attributes.SubQueryIsForLookup())
                // Filter on lookup is called a sub-query as well 
            {
                bool subQuery = false;

                // Re-cloning from queryItem restores every filter the trimming removed, so from
                // here on indexes refer to the full list.
                result.splitQueryItem = queryItem.Clone();

                foreach (galrarix.Query.Command.FilterItem fi in result.splitQueryItem.filter.items)
                {
                    if (fi.name.Length > 0 && fi.name.Equals(splitOnFilterName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (fi.attributes != null)
                            fi.attributes.options = ""; // Reset any drill through hints on filter

                        // A code path with "/" leaves subQuery false, so the filter's own value
                        // list is used instead of running its sub-query.
                        if (fi.codePath.Contains("/"))
                            break;
                        subQuery = true;
                        break;
                    }
                }

                // Moves fIDX to the full list now. The counter is zeroed so the adjustment before
                // the tab loop adds nothing on this path.
                fIDX += fIDXWillBeMoved;
                fIDXWillBeMoved = 0; // fIDX already points into the full list

                if (result.splitQueryItem.options == null)
                    result.splitQueryItem.options = new galrarix.Query.Command.Options();

                result.splitQueryItem.options.hints += "<SplitMode/>";

                // Validation at Resolve level is given the split filter's index. Its failure
                // message is passed on in errorMessage.
                if (!qbuilder.Validate(userSessionID, result.splitQueryItem, galrarix.Query.ValidLevel.Resolve, fIDX, true, galrarix.Query.ValidDetails.None))
                {
                    result.errorMessage = "Split failed on getting sub-filter values \r\n" + result.splitQueryItem.status.message;
                    return result;
                }

                // filter is reassigned to the validated copy, whose items and op feed both the
                // value rows and the total tab.
                filter = result.splitQueryItem.filter.items[fIDX];
                results = new galrarix.Query.Data.Results();
                results.row = new galrarix.Query.Data.RowList();

                if (subQuery)
                {
                    galrarix.Query.Command.Item queryItemsubQueryItem = filter.attributes.subQuery.queryItem.Clone();
                    // The sub-query is wrapped as a drill-through of the split query, so the split
                    // query's context applies when its values are fetched.
                    galrarix.Query.Command.Item outqueryItem = galrarix.Query.Library.Filter.PrepareForDrillThrough(result.splitQueryItem, new galrarix.Query.Command.DrillItem(queryItemsubQueryItem,
                        galrarix.Query.Command.DrillItem.Category.None,
                        galrarix.Query.Command.DrillItem.ContentType.Query, "", ""));

                    if (!qbuilder.Execute(userSessionID, outqueryItem, true, out results))
                    {
                        result.errorMessage = "Split failed on getting values \r\n" + queryItemsubQueryItem.status.message;
                        return result;
                    }

                    if (results == null || results.row == null)
                    {
                        result.errorMessage = "No Split values found";
                        return result;
                    }
                }
                else
                {   // Normal filter
                    // Each literal filter value becomes a one-cell row, so the tab loop can treat
                    // these values the same as executed results.
                    foreach (galrarix.Query.Command.FilterValue v in filter.items)
                    {
                        galrarix.Query.Data.RowItem row = new galrarix.Query.Data.RowItem();
                        row.cell.Add(new galrarix.Query.Data.CellItem(v.value));
                        results.row.Add(row);
                    }
                }
            }
            else
            {
                qbuilder.splitMode = true;
                if (validLookupFilter)
                {
                    // With the lookup option, the query becomes a summary returning the maximum of
                    // the split column instead of a distinct list.
                    result.splitQueryItem.mode = galrarix.Query.QueryMode.Summary;
                    result.splitQueryItem.output.Clear();

                    result.splitQueryItem.output.Add(new galrarix.Query.Command.OutputItem(filter.codePath, galrarix.Query.Command.OutputFunction.Maximum));

                }
                if (result.splitQueryItem.options == null)
                    result.splitQueryItem.options = new galrarix.Query.Command.Options();
                result.splitQueryItem.options.hints += "<SplitMode/>";
                // Execution uses a copy, so dropping the cascade for validation leaves
                // result.splitQueryItem with its cascade.
                galrarix.Query.Command.Item splitQueryItem = result.splitQueryItem.Clone();
                if (splitQueryItem.cascade != null)
                {
                    splitQueryItem.cascade = null; // avoid validation error
                }

                if (!qbuilder.Execute(userSessionID, splitQueryItem, true, out results))
                {
                    result.errorMessage = "Split failed on getting values \r\n" + result.splitQueryItem.status.message;
                    return result;
                }

                if (results == null || results.row == null)
                {
                    result.errorMessage = "No Split values found";
                    return result;
                }
            }

            // The caption comes from the split filter's description. Text holding both "{" and "}"
            // is resolved against the split query, and any resolver error keeps the unresolved
            // caption.
            result.splitOnFilterTitle = galrarix.Query.Library.Filter.GetDescription(result.splitQueryItem.filter.items[fIDX]);
            try
            {
                if (result.splitOnFilterTitle.Contains("{") && result.splitOnFilterTitle.Contains("}"))
                {
                    galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(result.splitQueryItem);
                    resolver.Parse(ref result.splitOnFilterTitle);
                }
            }
            catch { }

            // Tab and total queries are cloned from the full queryItem, so fIDX must index that list.
            fIDX += fIDXWillBeMoved;

            int rIDX = 0;

            string first = "";
            string last = "";

            // rIDX is 1-based. first and last record the first and last rows' values and stay
            // empty when those rows are blank.
            foreach (galrarix.Query.Data.RowItem ri in results.row.items)
            {
                rIDX++;
                // Each tab clones the full drill-through query, so fIDX must index the untrimmed
                // filter list, and every other filter stays in place.
                galrarix.Query.Command.Item newQueryItem = queryItem.Clone();
                galrarix.Query.Command.FilterItem newFilter = newQueryItem.filter.items[fIDX];
                newFilter.op = galrarix.Query.Command.FilterOperator.Equal;
                newFilter.items.Clear();
                string header = galrarix.Library.Strings.FormatObject(ri.cell[0].value);
                // An empty formatted value is filtered as the literal "<blank>", and the tab
                // header shows that too.
                if (header.Length == 0)
                {
                    newFilter.items.Add(new galrarix.Query.Command.FilterValue("<blank>"));
                    newFilter.op = galrarix.Query.Command.FilterOperator.Equal;
                    header = "<blank>";
                }

                else if (header.Equals("<null>"))
                {
                    newFilter.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                    newFilter.op = galrarix.Query.Command.FilterOperator.Equal;

                    if (rIDX == 1) first = header;
                    if (rIDX == results.row.items.Count) last = header;

                }
                else
                {
                    newFilter.items.Add(new galrarix.Query.Command.FilterValue(header));

                    if (rIDX == 1) first = header;
                    if (rIDX == results.row.items.Count) last = header;

                }
                // The sub-query is cleared so the tab filters on its single value instead of
                // re-running the sub-query.
                newFilter.attributes.subQuery = null;

                Item aiSplit = new Item();
                aiSplit.header = header;
                aiSplit.value = header;

                aiSplit.description = "";
                aiSplit.tabHeader = drillItem.titleReport;

                aiSplit.queryItem = newQueryItem;
                // The report title is resolved against the tab's own query first, then against the
                // parent query for placeholders still left.
                if (aiSplit.tabHeader.Length > 0)
                {
                    string txt = drillItem.titleReport;
                    txt = galrarix.Query.Library.Filter.DrillThroughResolve(txt, aiSplit.queryItem, drillItem, "", false);
                    if (parentQueryItem != null)
                    {
                        txt = galrarix.Query.Library.Filter.DrillThroughResolve(txt, parentQueryItem, drillItem, "", false);
                    }

                    aiSplit.tabHeader = txt;
                }

                // Once more than 405 values exist, row 400 becomes a final range tab and the loop
                // stops. Example: 500 rows gives 399 single-value tabs, then one Between tab from
                // value 400 to value 500 with header "v400..v500" and value "<<v400..v500".
                if (rIDX >= 400 && results.row.items.Count > 405)
                {
                    newFilter.op = galrarix.Query.Command.FilterOperator.Between;
                    string endF = galrarix.Library.Strings.FormatObject(results.row.items[results.row.items.Count - 1].cell[0].value);
                    newFilter.items.Add(new galrarix.Query.Command.FilterValue(endF));

                    aiSplit.header = header + ".." + endF;
                    aiSplit.value = "<<" + header + ".." + endF;

                    result.items.Add(aiSplit);

                    break;
                }

                result.items.Add(aiSplit);


            }

            // A total tab is built only when totals are requested and at least one of first or
            // last is non-empty, so all-blank results produce none.
            if (splitOnFilterTotal)
            {
                if (first.Length > 0 || last.Length > 0)
                {
                    galrarix.Query.Command.Item newQueryItem = queryItem.Clone();

                    Item ai = new Item();
                    ai.header = first + ".." + last;
                    // Type "all" makes the total an "<ALL>" tab. It is checked again below, where
                    // the filter value and header are set to "<ALL>".
                    if (drillItem.SplitOnFilterNameType().Equals("all"))
                    {
                        ai.value = "<ALL>";
                    }
                    else if (filter.op == galrarix.Query.Command.FilterOperator.In && filter.items.Count > 1)
                    {
                        System.Text.StringBuilder sb = new StringBuilder(1000);
                        for (int i = 0; i < filter.items.Count; i++)
                        {
                            if (i < filter.items.Count - 1)
                            {
                                sb.Append(filter.items[i].value + "|");
                            }
                            else
                            {
                                sb.Append(filter.items[i].value);
                            }
                        }
                        string actualListValue = sb.ToString();

                        if (actualListValue.Contains("|") || actualListValue.Contains(".."))
                        {
                            actualListValue = "<<" + actualListValue;
                        }
                        if (!actualListValue.Contains(","))
                        {
                            actualListValue = actualListValue.Replace("|", ",");
                        }
                        ai.value = actualListValue;
                        first = actualListValue;
                        // A "<<" list leaves last empty, and the filter below switches to In so
                        // the list acts as a set rather than a range.
                        if (first.StartsWith("<<"))
                        {
                            last = "";
                        }
                        else
                        {
                            last = actualListValue;
                        }

                    }
                    else
                    {
                        // Otherwise the total covers the span from the first to the last value
                        // shown, marked with "<<" as a range.
                        ai.value = "<<" + first + ".." + last;
                    }
                    ai.description = "";
                    ai.tabHeader = drillItem.titleReport;

                    ai.queryItem = newQueryItem;
                    if (ai.tabHeader.Length > 0)
                    {
                        string txt = drillItem.titleReport;

                        txt = galrarix.Query.Library.Filter.DrillThroughResolve(txt, ai.queryItem, drillItem, "", false);
                        if (parentQueryItem != null)
                        {
                            txt = galrarix.Query.Library.Filter.DrillThroughResolve(txt, parentQueryItem, drillItem, "", false);
                        }

                        ai.tabHeader = txt;
                    }

                    // The total clones the full query too and replaces the split filter's values.
                    // By default it becomes Between first and last.
                    galrarix.Query.Command.FilterItem newFilter = newQueryItem.filter.items[fIDX];
                    newFilter.attributes.subQuery = null;

                    newFilter.op = galrarix.Query.Command.FilterOperator.Between;
                    newFilter.items.Clear();

                    if (drillItem.SplitOnFilterNameType().Equals("all"))
                    {
                        newFilter.items.Add(new galrarix.Query.Command.FilterValue("<ALL>"));
                        ai.value = "<ALL>";
                        ai.header = "<ALL>";

                    }
                    else
                    {
                        newFilter.items.Add(new galrarix.Query.Command.FilterValue(first));
                        newFilter.items.Add(new galrarix.Query.Command.FilterValue(last));
                        if (first.StartsWith("<<"))
                        {
                            newFilter.op = galrarix.Query.Command.FilterOperator.In;
                        }
                        string totalName = "Total";
                        // The localized "TableTotal" text names the tab, and "Total" is used when
                        // the lookup throws.
                        try
                        {
                            totalName = core.localization.GetText("TableTotal");
                        }
                        catch { totalName = "Total"; }
                        ai.header = totalName;
                    }
                    // Hierarchies get the total as the first tab. All other splits get it after
                    // the value tabs.
                    if (splitOnIsAHierarchy)
                    {
                        result.items.Insert(0, ai);
                    }
                    else
                    {
                        result.items.Add(ai);
                    }
                }
            }


            // On success errorMessage is left unset. Callers get the tabs in result.items in the
            // order built above.
            return result;
        }
        // METHODS -----------------------------------------------------------------------End

    }




}
