/*
 * For each output of the parent query whose function is SubQuery, this method rewrites a
 * per-output template copy of the sub query's filters using values from the current parent row. It
 * then runs that template in a new Process, or reuses a matching Results from a small ring-buffer
 * cache, and writes the first cell of the first result row into the parent row. Each sub query
 * output claims a fixed slot, evalRowIndex, in the CurrentRowSubQuery and PreviousRowSubQuery
 * lists of _evalSharedObjects, and fills it with the first result row or with null defaults. When
 * report rows are active it also resolves {@filter} and {%output} placeholders in a line
 * description, may skip outputs or stop early for total or text lines, and can negate numeric
 * results. Count and time quotas apply only to executed sub queries, and errors are rethrown with
 * a prefix.
 */
using System;

using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Library;
using galrarix.Query.Library;
using galrarix.Query.Command.Objects;

namespace galrarix.Query
{
    public partial class Process
    {
        /// <summary>
        /// Takes the parent query, its main details and the row being built. rowItem.cell must be
        /// indexed in step with queryItem.output.items, because the result for output o is written
        /// into rowItem.cell[o], and {%name} placeholders in sub query filters are resolved against
        /// this same row. Outputs are handled in output order, so NamedOutputResolver sees the
        /// cells of sub query outputs already written earlier in this call.
        /// </summary>
        private void _ReadRowsSubQuery(Command.Item queryItem, MainDetails queryMainDetails, RowItem rowItem)
        {
            OutputItem outputItem;
            int o, f;
            int fpos;
            string filterValue;
            bool templateCreated = false;
            Results rowResults = null;
            object subResult = null;
            Command.Item subQueryItem;
            Process subQueryProcess;
            ItemDetailsSubQuery details = null;
            Guid userSessionID;
            string subQueryCacheRef;
            bool cachedResult;
            string dynamicOutputRef;

            try
            {
                // Reset at the start of every call, whether or not any sub query output is then
                // handled.
                if (_reportRows != null)
                {
                    _reportRows.logicInitDone = false;
                }

                // Both branches point the main details at the same shared lists held in
                // _evalSharedObjects, so slots that this method adds later through evalRowIndex
                // are also reachable through queryMainDetails. Only the first call creates the
                // SubQueriesDetails object.
                if (queryMainDetails.subQueries == null)
                {
                    queryMainDetails.subQueries = new SubQueriesDetails();
                    queryMainDetails.subQueries.CurrentRowSubQuery = _evalSharedObjects.CurrentRowSubQuery;
                    queryMainDetails.subQueries.PreviousRowSubQuery = _evalSharedObjects.PreviousRowSubQuery;
                }
                else
                {
                    queryMainDetails.subQueries.CurrentRowSubQuery = _evalSharedObjects.CurrentRowSubQuery;
                    queryMainDetails.subQueries.PreviousRowSubQuery = _evalSharedObjects.PreviousRowSubQuery;
                }
                
                // The loop index o addresses both the output list and rowItem.cell. A continue
                // inside the report block moves straight to the next output without writing this
                // output's cell.
                for (o = 0; o < queryItem.output.items.Count; o++)
                {
                    // Outputs with any other function are skipped and their cells are left as they
                    // are.
                    if (queryItem.output.items[o].function == OutputFunction.SubQuery)
                    {
                        outputItem = queryItem.output.items[o];

                        // Every error in this report block is swallowed by the catch that closes
                        // it. A broken description or logic setting therefore never stops the sub
                        // query from running; it can only skip it through the continue or return
                        // below.
                        if (_reportRows != null && _reportRows.active)
                        {
                            try
                            {
                                // Called with the current row before each sub query output is
                                // handled while report rows are active.
                                _reportRows.SubQueryInititalize(rowItem);
                                try
                                {
                                    _reportRows.lineDescription = "";

                                    // An index of -1 means no description cell has been found yet.
                                    // The scan picks the first cell whose string value contains
                                    // "{%" or "{@" and keeps its position for all later outputs
                                    // and rows. If nothing matches, the index stays -1 and the
                                    // scan runs again next time.
                                    if (_reportRows.lineDescriptionOutputIndex == -1)
                                    {
                                        // check for line description in outputs
                                        int oi = 0;
                                        foreach (CellItem c in rowItem.cell)
                                        {
                                            if (c.value != null && c.value is string && c.value.ToString().Contains("{"))
                                            {
                                                if (c.value.ToString().Contains("{%") || c.value.ToString().Contains("{@"))
                                                {
                                                    _reportRows.lineDescriptionOutputIndex = oi;
                                                    break;
                                                }
                                            }
                                            oi++;
                                        }
                                    }

                                    if (_reportRows.lineDescriptionOutputIndex >= 0)
                                    {
                                        try
                                        {
                                            // The text is read again from the cell for every sub
                                            // query output, so substitutions written back by
                                            // earlier outputs of this row carry forward. A null
                                            // cell value throws here, and the catch leaves
                                            // lineDescription empty.
                                            _reportRows.lineDescription = rowItem.cell[_reportRows.lineDescriptionOutputIndex].value.ToString();

                                            if (_reportRows.lineDescription.Contains("{@"))
                                            {
                                                string fn;
                                                string blockRef;
                                                // Each pass asks FindBlock for one {@name} block,
                                                // which gives the block text in blockRef and the
                                                // name in fn. A parent filter with that name,
                                                // compared without case, supplies the replacement.
                                                // The limit of 20 passes keeps the loop finite even
                                                // when a block names no filter and is never
                                                // replaced.
                                                for (int b = 0; b < 20; b++)
                                                {
                                                    if (!galrarix.Library.Strings.FindBlock("{@", "}", ref _reportRows.lineDescription, out blockRef, out fn))
                                                    {
                                                        break;
                                                    }

                                                    foreach (FilterItem fi in queryItem.filter.items)
                                                    {
                                                        if (fi.name.Equals(fn, StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            string v = Filter.GetFilterValue(fi, false);
                                                            _reportRows.lineDescription = _reportRows.lineDescription.Replace(blockRef, v);
                                                            // The resolved text is written back into the
                                                            // description cell, so the row itself shows the
                                                            // filter values.
                                                            rowItem.cell[_reportRows.lineDescriptionOutputIndex].value = _reportRows.lineDescription;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }

                                            // With no placeholder left, the description is
                                            // emptied. This turns off the {%name} substitution
                                            // done after each sub query runs, because that step
                                            // requires a non-empty description.
                                            if (!_reportRows.lineDescription.Contains("{%") && !_reportRows.lineDescription.Contains("{@"))
                                            {
                                                _reportRows.lineDescription = "";
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                // A logicCell containing "_>" marks an expression-driven line.
                                // Total lines flag the output list as holding an evaluated
                                // expression and skip this output unless the description still
                                // waits for a {%} value. Text lines without {%} end the whole
                                // method.
                                if (_reportRows.logicCell.Length > 0)
                                {
                                    if (_reportRows.logicCell.Contains("_>"))
                                    {
                                        // Only a logicLineType of "total" passes this test.
                                        if (!_reportRows.logicLineType.Equals("detail") && _reportRows.logicLineType.Equals("total"))
                                        {
                                            // The cast throws if the output details are of another
                                            // type. The catch closing the report block then
                                            // swallows it, and the sub query runs as normal.
                                            OutputListDetails d = (OutputListDetails)queryItem.output.details;
                                            if (d != null)
                                            {
                                                d.evalExpressionPresent = true;
                                            }

                                            // Moves to the next output, so this output's cell
                                            // keeps whatever value it already had.
                                            if (!_reportRows.lineDescription.Contains("{%"))
                                            {
                                                continue;
                                            }
                                        }
                                        else if (_reportRows.logicLineType.Equals("text"))
                                        {
                                            // Unlike the total case, this returns, so every
                                            // remaining sub query output of the row is left
                                            // unprocessed as well.
                                            if (!_reportRows.lineDescription.Contains("{%"))
                                            {
                                                // don't bother processing this sub query it will be skipped due to expression output
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }

                        // subQueryItem is never changed here; it keeps the unresolved filter text
                        // that is read again for every row. All rewriting goes into
                        // details.templateSubQueryItem, a clone made the first time this output is
                        // handled. That clone stays on the output's attributes across rows,
                        // together with evalRowIndex and rowItemDefaults.
                        subQueryItem = outputItem.attributes.subQuery.queryItem;
                        details = outputItem.attributes.subQuery.details as ItemDetailsSubQuery;

                        if (details == null)
                        {
                            // Once set, this stays true for the rest of the call and controls the
                            // debug flag and the debug text written below.
                            templateCreated = true;
                            details = new ItemDetailsSubQuery();

                            details.templateSubQueryItem = subQueryItem.Clone();

                            outputItem.attributes.subQuery.details = details;
                        }

                        fpos = -1;
                        dynamicOutputRef = "";
                        // For outputs with "<dynamic>" in their other attributes and "_DC" in the
                        // name, MidZ is given the name, the position of the last "_DC" and a
                        // length of 10. The result is passed to NamedOutputResolver as
                        // dynamicOutputRef; otherwise it stays empty.
                        if (outputItem.attributes != null && outputItem.attributes.other != null && outputItem.attributes.other.Length>0 && outputItem.attributes.other.Contains("<dynamic>") && outputItem.name.Contains("_DC"))
                        {
                            dynamicOutputRef = galrarix.Library.Strings.MidZ(outputItem.name, outputItem.name.LastIndexOf("_DC"), 10);
                        }

                        // fpos counts filters so the same position in the template can be
                        // rewritten. The template is a clone, and the code below only changes each
                        // filter's items and operator, never the number of filters, so the
                        // positions stay aligned.
                        foreach (FilterItem ft in subQueryItem.filter.items)
                        {
                            fpos++;
                            filterValue = "";
                            // Each value slot of the source filter is resolved in turn. f == 0 is
                            // the first value, which also decides the operator, and f == 1 is the
                            // second, as in a range.
                            for (f = 0; f < ft.items.Count; f++)
                            {
                                // Starting from the source value on every row means that
                                // substitutions made for earlier rows never leak into this one.
                                filterValue = ft.items[f].value;
                                if (filterValue.Contains("{"))
                                {
                                    // {@name} is resolved first. An output whose name lacks "_DC",
                                    // carries a tag, is marked "<dynamic>" and has a matching
                                    // filter link takes the tag's formatted value. Otherwise the
                                    // parent query's named filters are tried, and only when that
                                    // fails those of the template.
                                    if (filterValue.Contains("{@"))
                                    {
                                        if (outputItem.tag != null && !outputItem.name.Contains("_DC") && outputItem.attributes.other != null && outputItem.attributes.other.Contains("<dynamic>") && ft.IsLinkedToDynamicOutput(outputItem.attributes.filterLink))
                                        {
                                            // dynamic outputs can always only link to one row set so take the only matching row set already loaded
                                            filterValue = galrarix.Library.Strings.FormatObject(outputItem.tag);
                                        }
                                        else if (!Filter.NamedFilterResolver(queryItem, ft, ref filterValue, true, false, false, false, f))
                                        {
                                            Filter.NamedFilterResolver(details.templateSubQueryItem, ft, ref filterValue, true, false, false);
                                        }
                                    }

                                    // {%name} placeholders take their values from the current
                                    // parent row, after any {@name} substitution, so one filter
                                    // value can combine both kinds.
                                    if (filterValue.Contains("{%"))
                                    {
                                        Filter.NamedOutputResolver(queryItem, ref filterValue, rowItem, false, true, dynamicOutputRef);
                                    }
                                }

                                // ftd is the template filter at the same position. Every change
                                // below applies to it, and the next row rewrites it again from the
                                // source values.
                                galrarix.Query.Command.FilterItem ftd = details.templateSubQueryItem.filter.items[fpos];

                                // When the second value resolves empty and the template's first
                                // value is also empty, the filter becomes Equal with the single
                                // "<ALL>" item. This is the same form used after the loop for
                                // empty values.
                                if (f == 1 && ftd.items[0].value.Length == 0 && filterValue.Length == 0)
                                {
                                    ftd.op = FilterOperator.Equal;
                                    ftd.items.Clear();
                                    ftd.items.Add(new FilterValue("<ALL>"));
                                }
                                else if (f == 0)
                                {
                                    // For the first value, the operator comes from the value
                                    // itself when GetOperator finds one. Otherwise the special
                                    // tokens and the template's current operator decide.
                                    FilterOperator fo = Library.Filter.GetOperator(filterValue);

                                    if (fo != FilterOperator.None)
                                    {
                                        ftd.op = fo;

                                        switch (ftd.op)
                                        {
                                            // Equal, IsNull and NotIsNull replace all items with
                                            // one fixed token, so a later value slot cannot add to
                                            // them.
                                            case galrarix.Query.Command.FilterOperator.Equal:
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue("<ALL>"));
                                                break;
                                            case galrarix.Query.Command.FilterOperator.IsNull:
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue("<null>"));
                                                break;
                                            case galrarix.Query.Command.FilterOperator.NotIsNull:
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue("!<null>"));
                                                break;
                                            default:
                                                // Any other operator keeps the value. A one-item
                                                // filter becomes two items, the value plus an empty
                                                // second value for f == 1 to fill; a longer filter
                                                // just has its first value replaced.
                                                if (ftd.items.Count == 1)
                                                {
                                                    ftd.items.Clear();
                                                    ftd.items.Add(new FilterValue(filterValue));
                                                    ftd.items.Add(new FilterValue(""));
                                                }
                                                else
                                                {
                                                    ftd.items[0].value = filterValue;
                                                    ftd.items[0].unresolvedValue = filterValue;
                                                }
                                                break;
                                        }
                                    }
                                    else if (filterValue.StartsWith("<<!"))
                                    {
                                        // "<<!" is tested before "<<" because it also begins with
                                        // "<<". In either case the value is kept whole as the only
                                        // item.
                                        ftd.op = galrarix.Query.Command.FilterOperator.NotIsLike;
                                        ftd.items.Clear();
                                        ftd.items.Add(new FilterValue(filterValue));
                                    }
                                    else if (filterValue.StartsWith("<<"))
                                    {
                                        ftd.op = galrarix.Query.Command.FilterOperator.IsLike;
                                        ftd.items.Clear();
                                        ftd.items.Add(new FilterValue(filterValue));
                                    }
                                    else if (filterValue.Equals("<blank>"))
                                    {
                                        // For a "<blank>" value with Less, NotIsLike, None,
                                        // GreaterEqual, NotIn or LessEqual, the operator becomes
                                        // NotEqual only when SingleValuesOnly allows it for the
                                        // template's mode. Any other operator always becomes
                                        // NotEqual. The token is then kept as the only item.
                                        if (ftd.op == galrarix.Query.Command.FilterOperator.Less || ftd.op == galrarix.Query.Command.FilterOperator.NotIsLike || ftd.op == galrarix.Query.Command.FilterOperator.None || ftd.op == galrarix.Query.Command.FilterOperator.GreaterEqual || ftd.op == galrarix.Query.Command.FilterOperator.NotIn || ftd.op == galrarix.Query.Command.FilterOperator.LessEqual)
                                        {
                                            if (Library.Filter.SingleValuesOnly(ftd, details.templateSubQueryItem.mode))
                                            {
                                                ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                            }
                                        }
                                        else
                                        {
                                            ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                        }

                                        ftd.items.Clear();
                                        ftd.items.Add(new FilterValue(filterValue));
                                    }
                                    else if (filterValue.Equals("<null_or_blank>") || filterValue.Equals("<null_or_zero>"))
                                    {
                                        // Same rule as "<blank>", except that only Less and
                                        // NotIsLike depend on SingleValuesOnly.
                                        if (ftd.op == galrarix.Query.Command.FilterOperator.Less || ftd.op == galrarix.Query.Command.FilterOperator.NotIsLike)
                                        {
                                            if (Library.Filter.SingleValuesOnly(ftd, details.templateSubQueryItem.mode))
                                            {
                                                ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                            }
                                        }
                                        else
                                        {
                                            ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                        }

                                        ftd.items.Clear();
                                        ftd.items.Add(new FilterValue(filterValue));
                                    }
                                    else if (filterValue.Equals("!<blank>") || filterValue.Equals("!<null_or_blank>") || filterValue.Equals("!<null_or_zero>"))
                                    {
                                        // Negated tokens always become NotEqual, with the token as
                                        // the only item.
                                        ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                        ftd.items.Clear();
                                        ftd.items.Add(new FilterValue(filterValue));
                                    }
                                    else
                                    {
                                        // A plain value. For IsLike or NotIsLike, a value holding
                                        // "..", ",", "|" or "<like>" is kept as the only item, and
                                        // the continue moves to the next value slot. The
                                        // normalisation after the loop still runs.
                                        if (ftd.op == galrarix.Query.Command.FilterOperator.IsLike || ftd.op == galrarix.Query.Command.FilterOperator.NotIsLike)
                                        {
                                            if (filterValue.Contains("..") || filterValue.Contains(",") || filterValue.Contains("|") || filterValue.Contains("<like>"))
                                            {
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue(filterValue));
                                                continue;
                                            }
                                        }


                                        // When SingleValuesOnly holds, the filter becomes NotEqual
                                        // with the value as its first item. A template with
                                        // several items is cut down to just the value.
                                        if (Library.Filter.SingleValuesOnly(ftd, details.templateSubQueryItem.mode))
                                        {
                                            ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                            if (ftd.items.Count == 1)
                                            {
                                                ftd.items[0].value = filterValue;
                                                ftd.items[0].unresolvedValue = filterValue;
                                            }
                                            else
                                            {
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue(filterValue));
                                            }
                                        }
                                        else
                                        {
                                            // A two-item IsLike or NotIsLike only has its first
                                            // value replaced, so the second slot is left for f ==
                                            // 1.
                                            if ((ftd.op == galrarix.Query.Command.FilterOperator.IsLike || ftd.op == galrarix.Query.Command.FilterOperator.NotIsLike) && ftd.items.Count == 2)
                                            {
                                                ftd.items[0].value = filterValue;
                                                ftd.items[0].unresolvedValue = filterValue;
                                            }
                                            else if (ftd.items.Count == 2)
                                            {
                                                // Any other two-item filter becomes Between with
                                                // both bounds equal to the value; for example, "7"
                                                // gives 7..7. f == 1 may then replace the upper
                                                // bound. If codePath has no "/", the step after the
                                                // loop turns an unchanged 7..7 into Equal 7.
                                                ftd.op = FilterOperator.Between;
                                                ftd.items[0].value = filterValue;
                                                ftd.items[0].unresolvedValue = filterValue;
                                                ftd.items[1].value = filterValue;
                                                ftd.items[1].unresolvedValue = filterValue;
                                            }
                                            else if (ftd.op != galrarix.Query.Command.FilterOperator.NotEqual && ftd.op != galrarix.Query.Command.FilterOperator.Between)
                                            {
                                                // Single-item filters with other operators get the
                                                // value in place.
                                                ftd.items[0].value = filterValue;
                                                ftd.items[0].unresolvedValue = filterValue;
                                            }
                                            else
                                            {
                                                // NotEqual and Between with a single item are
                                                // rebuilt as a Between of two copies of the value.
                                                ftd.op = FilterOperator.Between;
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue(filterValue));
                                                ftd.items.Add(new FilterValue(filterValue));
                                            }
                                        }
                                    }
                                }
                                else if (ftd.op != galrarix.Query.Command.FilterOperator.Equal || !ftd.items[0].value.Equals("<ALL>"))
                                {
                                    // This branch handles second and later values, and is skipped
                                    // when the filter has already become Equal "<ALL>". An IsNull
                                    // template given a plain, non-empty value that carries no
                                    // operator becomes LessEqual with the items "<=" and the
                                    // value.
                                    if (ftd.op == galrarix.Query.Command.FilterOperator.IsNull && !filterValue.Equals("<null>") && filterValue.Length > 0 && Library.Filter.GetOperator(filterValue) == galrarix.Query.Command.FilterOperator.None)
                                    {
                                        // override for < char at the start .ie < -1     // 19y
                                        ftd.op = galrarix.Query.Command.FilterOperator.LessEqual;
                                        ftd.items.Clear();
                                        ftd.items.Add(new FilterValue("<="));
                                        ftd.items.Add(new FilterValue(filterValue));
                                    }
                                    else
                                    {
                                        // add or replace the second item
                                        if (ftd.items.Count - 1 < f)
                                        {
                                            // The slot is missing when the first value left fewer
                                            // items, so the value is appended.
                                            ftd.items.Add(new FilterValue(filterValue));
                                        }
                                        else
                                        {
                                            ftd.items[f].value = filterValue;
                                            ftd.items[f].unresolvedValue = filterValue;

                                            // This applies to IsLike at any f and to NotIsLike
                                            // only at f == 1. Equal first and second values turn
                                            // the filter into NotEqual.
                                            if (ftd.op == FilterOperator.IsLike || ftd.op == FilterOperator.NotIsLike && f == 1)
                                            {
                                                if (ftd.items[0].value.Equals(ftd.items[1].value))
                                                {
                                                    ftd.op = FilterOperator.NotEqual;
                                                }
                                            }
                                        }

                                        // A Between is adjusted according to the resolved upper
                                        // value.
                                        if (ftd.op == galrarix.Query.Command.FilterOperator.Between)
                                        {
                                            // An empty upper bound with a lower bound of "10"
                                            // gives GreaterEqual with the items ">=" and "10".
                                            // With both bounds empty, nothing changes here, and
                                            // the step after the loop collapses the filter to
                                            // "<ALL>".
                                            if (filterValue.Length == 0)
                                            {
                                                string v0 = ftd.items[0].value;

                                                if (Library.Filter.GetOperator(filterValue) == galrarix.Query.Command.FilterOperator.None && v0.Length > 0)
                                                {
                                                    ftd.op = galrarix.Query.Command.FilterOperator.GreaterEqual;
                                                    ftd.items.Clear();
                                                    ftd.items.Add(new FilterValue(">="));
                                                    ftd.items.Add(new FilterValue(v0));
                                                }
                                            }
                                            else if (filterValue.Equals("<null>"))
                                            {
                                                // A "<null>" upper bound gives NotEqual
                                                // "<null_or_blank>" when the lower bound is empty;
                                                // otherwise it gives GreaterEqual from the lower
                                                // value.
                                                string v0 = ftd.items[0].value;
                                                if (v0.Length == 0)
                                                {
                                                    ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                                    ftd.items.Clear();
                                                    ftd.items.Add(new FilterValue("<null_or_blank>"));
                                                }
                                                else
                                                {
                                                    ftd.op = galrarix.Query.Command.FilterOperator.GreaterEqual;
                                                    ftd.items.Clear();
                                                    ftd.items.Add(new FilterValue(">="));
                                                    ftd.items.Add(new FilterValue(v0));
                                                }
                                            }
                                            else if (filterValue.Length >= 3 && filterValue.StartsWith("<<") && f == 1 && ftd.items[0].value.Length == 0)
                                            {
                                                // override for   << =@Json.Principal.MaxRowLimit     // 19y
                                                // handle cases like     << @Json.Principal_Config.MaxRowLimit
                                                ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                                // A value of at least three characters starting with
                                                // "<<" at f == 1, with an empty lower bound, is kept
                                                // alone under NotEqual.
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue(filterValue));
                                            }
                                            else if (filterValue.Length > 0 && ftd.items[0].value.Length == 0 && Library.Filter.GetOperator(filterValue) == galrarix.Query.Command.FilterOperator.None)
                                            {
                                                // override for < char at the start .ie < -1     // 19y
                                                ftd.op = galrarix.Query.Command.FilterOperator.LessEqual;
                                                // A plain upper value with an empty lower bound
                                                // becomes LessEqual: for example, "" and "50" give
                                                // the items "<=" and "50".
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue("<="));
                                                ftd.items.Add(new FilterValue(filterValue));
                                            }
                                        }
                                        else if (ftd.op == galrarix.Query.Command.FilterOperator.NotEqual)
                                        {
                                            // For NotEqual whose first item is "<blank>": an empty
                                            // second value gives GreaterEqual with ">=" and
                                            // "<blank>". A plain second value gives Between from
                                            // "<blank>" to that value.
                                            if (filterValue.Length == 0)
                                            {
                                                string v0 = ftd.items[0].value;

                                                if (v0.Equals("<blank>"))
                                                {
                                                    ftd.op = galrarix.Query.Command.FilterOperator.GreaterEqual;
                                                    ftd.items.Clear();
                                                    ftd.items.Add(new FilterValue(">="));
                                                    ftd.items.Add(new FilterValue("<blank>"));
                                                }
                                            }
                                            else
                                            {
                                                if (Library.Filter.GetOperator(filterValue) == galrarix.Query.Command.FilterOperator.None && ftd.items[0].value.Equals("<blank>"))
                                                {
                                                    ftd.op = galrarix.Query.Command.FilterOperator.Between;
                                                    ftd.items.Clear();
                                                    ftd.items.Add(new FilterValue("<blank>"));
                                                    ftd.items.Add(new FilterValue(filterValue));
                                                }
                                            }
                                        }
                                        else if (ftd.op == galrarix.Query.Command.FilterOperator.IsLike || ftd.op == galrarix.Query.Command.FilterOperator.NotIsLike)
                                        {
                                            // An IsLike or NotIsLike with an empty first value,
                                            // and a second value starting with "<<" at f == 1,
                                            // becomes NotEqual holding just that value.
                                            if (filterValue.StartsWith("<<") && f == 1 && ftd.items[0].value.Length == 0)
                                            {
                                                // override for  << =@Json.Principal.MaxRowLimit     // 19y
                                                ftd.op = galrarix.Query.Command.FilterOperator.NotEqual;
                                                ftd.items.Clear();
                                                ftd.items.Add(new FilterValue(filterValue));
                                            }
                                        }
                                    }
                                }
                            }

                            // After every slot is resolved, an empty first value with an empty
                            // second value, or with no second item, collapses to Equal "<ALL>".
                            // For example, a one-item filter whose placeholder cell was empty ends
                            // this way.
                            if (details.templateSubQueryItem.filter.items[fpos].items[0].value.Length == 0)
                            {
                                if (details.templateSubQueryItem.filter.items[fpos].items.Count > 1 && details.templateSubQueryItem.filter.items[fpos].items[1].value.Length == 0)
                                {
                                    galrarix.Query.Command.FilterItem fo = details.templateSubQueryItem.filter.items[fpos];
                                    fo.op = FilterOperator.Equal;
                                    fo.items.Clear();
                                    fo.items.Add(new FilterValue("<ALL>"));
                                }
                                else if (details.templateSubQueryItem.filter.items[fpos].items.Count == 1)
                                {
                                    galrarix.Query.Command.FilterItem fo = details.templateSubQueryItem.filter.items[fpos];
                                    fo.op = FilterOperator.Equal;
                                    fo.items.Clear();
                                    fo.items.Add(new FilterValue("<ALL>"));
                                }
                            }

                            // Filters whose codePath has no "/" get a final rewrite inside a try
                            // that swallows errors. A Between of equal bounds becomes Equal with
                            // one item. Other multi-item filters split a first value holding "|",
                            // or else ",", into trimmed, non-empty, de-duplicated items, and end
                            // as IsLike when more than one item remains, otherwise as NotEqual.
                            if (!details.templateSubQueryItem.filter.items[fpos].codePath.Contains("/"))
                            {
                                try
                                {
                                    // A filter that still has only one item always ends as
                                    // NotEqual here.
                                    galrarix.Query.Command.FilterItem fo = details.templateSubQueryItem.filter.items[fpos];

                                    if (fo.items.Count > 1)
                                    {
                                        if (fo.items.Count == 2 && fo.op == galrarix.Query.Command.FilterOperator.Between && fo.items[0].value.Equals(fo.items[1].value))
                                        {
                                            fo.op = galrarix.Query.Command.FilterOperator.Equal;
                                            fo.items.RemoveAt(1);
                                        }
                                        else
                                        {
                                            string dupCheck = "";

                                            // do 'A' or 'B' as 'A' in 'B'
                                            if (fo.items[0].value.Contains("|"))
                                            {
                                                // For example, "A| B |A" gives the items A and B;
                                                // the third part is dropped because "[A]" is already
                                                // in dupCheck. The Clear discards the filter's other
                                                // items, and parts that are all blank leave the list
                                                // empty.
                                                string[] m = fo.items[0].value.Split('|');
                                                fo.items.Clear();

                                                foreach (string n in m)
                                                {
                                                    if (n.Trim().Length > 0)
                                                    {
                                                        if (dupCheck.Length == 0 || !dupCheck.Contains("[" + n.Trim() + "]"))
                                                        {
                                                            dupCheck += "[" + n.Trim() + "]";
                                                            fo.items.Add(new FilterValue(n.Trim()));
                                                        }
                                                    }
                                                }
                                            }
                                            else if (fo.items[0].value.Contains(","))
                                            {
                                                // Commas are only split when the first value
                                                // contains no "|".
                                                string[] m = fo.items[0].value.Split(',');
                                                fo.items.Clear();

                                                foreach (string n in m)
                                                {
                                                    if (n.Trim().Length > 0)
                                                    {
                                                        if (dupCheck.Length == 0 || !dupCheck.Contains("[" + n.Trim() + "]"))
                                                        {
                                                            dupCheck += "[" + n.Trim() + "]";
                                                            fo.items.Add(new FilterValue(n.Trim()));
                                                        }
                                                    }
                                                }
                                            }

                                            // A filter that had two different values and no
                                            // separator keeps both items and so ends as IsLike.
                                            if (fo.items.Count > 1)
                                            {
                                                fo.op = FilterOperator.IsLike;
                                            }
                                            else
                                            {
                                                fo.op = FilterOperator.NotEqual;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        fo.op = FilterOperator.NotEqual;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        // A new Process runs every sub query that is not served from the cache. It
                        // shares the core, the writeback mode and _restUsid with this one.
                        subQueryProcess = new Process(_core);
                        subQueryProcess.writebackMode = writebackMode;
                        subQueryProcess._restUsid = _restUsid;

                        rowResults = null;
                        subResult = 0;
                        // The session comes from the parent's main details. The cast throws if the
                        // details are of another type, and the outer catch then reports that with
                        // the method prefix.
                        userSessionID = ((MainDetails)queryItem.details).userSession.ID;

                        // Debug is turned on only in the call that created the details, and only
                        // when the parent is debugging; every other call turns it off. Sub query
                        // debug text is therefore gathered at most during that first call.
                        if (templateCreated && queryItem.debug)
                        {
                            details.templateSubQueryItem.debug = true;
                        }
                        else
                        {
                            details.templateSubQueryItem.debug = false;
                        }

                        // The rewritten template's text is the cache key, so rows whose filters
                        // resolve to the same values produce the same text and reuse one result. A
                        // cached entry must also carry this output's name in debug.sqlUnresolved.
                        // Both fields are set on results as they are stored further down.
                        subQueryCacheRef = details.templateSubQueryItem.ToString();
                        cachedResult = false;

                        if (_subDataResultsCacheList != null && _subDataResultsCacheList.Count > 0)
                        {
                            try
                            {
                                foreach (Results r in _subDataResultsCacheList)
                                {
                                    if (outputItem.name.Equals(r.debug.sqlUnresolved) && subQueryCacheRef.Equals(r.debug.queryBuffer))
                                    {
                                        cachedResult = true;
                                        rowResults = r;
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }

                        // Timing starts after the cache lookup. It covers execution and the
                        // handling of the result up to the quota check.
                        System.Diagnostics.Stopwatch stopwatchSubQuery = new System.Diagnostics.Stopwatch();
                        stopwatchSubQuery.Start();

                        // A cached result skips Execute and goes straight to the success branch,
                        // reusing the same Results object that earlier rows used.
                        if (!cachedResult && !subQueryProcess.Execute(userSessionID, details.templateSubQueryItem, true, out rowResults))
                        {
                            // Error path: the output's value falls back to defaults.
                            subResult = 0;
                            // use defaults in case of errors
                            if (details.rowItemDefaults == null)
                            {
                                details.rowItemDefaults = new RowItem();

                                // One default value per sub query output is built once and reused
                                // on later failures. Every entry takes its type from the parent's
                                // output item, not from the sub query's own outputs, and falls
                                // back to String when no type is known.
                                for (f = 0; f < subQueryItem.output.items.Count; f++)
                                {
                                    CalDataType cdt = outputItem.dataType;

                                    if (outputItem.details != null)
                                    {
                                        cdt = galrarix.Query.Library.Output.GetDataType(outputItem);
                                    }

                                    if (cdt == CalDataType.None)
                                    {
                                        cdt = CalDataType.String;
                                    }

                                    details.rowItemDefaults.Add(galrarix.Library.Types.GetNullDefaultValue(cdt));
                                }
                            }

                            // The error message is appended to the parent's debug SQL. If the
                            // parent has no debug object, the catch drops it.
                            if (templateCreated && details.templateSubQueryItem.debug)
                            {
                                try
                                {
                                    Data.Debug d = queryMainDetails.dataResults.debug;
                                    d.sqlCommand += "\r\n\r\n/* Sub Query: '" + outputItem.name + "' Error\r\n" + details.templateSubQueryItem.status.message + "\r\n*/\r\n";
                                }
                                catch
                                { }
                            }

                            // The current-row copy holds default values, and the first default
                            // becomes the output's value. The previous-row copy is filled only
                            // when this output has no slot yet.
                            RowItem rowItemSubQueryCurrent = new RowItem();
                            RowItem rowItemSubQueryPrevious = new RowItem();

                            for (int cpos = 0; cpos < details.rowItemDefaults.cell.Count; cpos++)
                            {
                                if (cpos == 0)
                                {
                                    subResult = details.rowItemDefaults.cell[cpos].value;
                                }

                                rowItemSubQueryCurrent.Add(details.rowItemDefaults.cell[cpos].value);
                                
                                if (details.evalRowIndex == -1)
                                {
                                    rowItemSubQueryPrevious.Add(details.rowItemDefaults.cell[cpos]);
                                }
                            }

                            // The first time through, the output claims the next index in the
                            // shared current and previous row lists. That index stays fixed for
                            // all later rows, so other code can read this sub query's row by it.
                            if (details.evalRowIndex == -1)
                            {
                                details.evalRowIndex = _evalSharedObjects.CurrentRowSubQuery.Count;
                                _evalSharedObjects.CurrentRowSubQuery.Add(rowItemSubQueryCurrent);
                                _evalSharedObjects.PreviousRowSubQuery.Add(rowItemSubQueryPrevious);
                            }

                            // A non-OK status stops here after the slot is prepared. The exception
                            // reaches the outer catch, this output's cell is not written and later
                            // outputs are not handled. A failed Execute with an OK or missing
                            // status just continues with the defaults.
                            if (details.templateSubQueryItem.status != null && details.templateSubQueryItem.status.category != Status.Category.OK)
                            {
                                throw new Exception("Sub Query Error " + details.templateSubQueryItem.status.message);
                            }
                        }
                        else
                        {
                            // setup defaults
                            if (details.evalRowIndex == -1)
                            {
                                // Success path, first time only: defaults are built from the
                                // result's column types, with one set each for the stored defaults
                                // and for the new current and previous slots. If an earlier row
                                // failed, the slot already exists, and the output keeps the
                                // defaults typed from the parent output.
                                details.rowItemDefaults = new RowItem();
                                RowItem rowItemDefaults2 = new RowItem();
                                RowItem rowItemDefaults3 = new RowItem();

                                foreach (ColumnItem c in rowResults.column.items)
                                {
                                    details.rowItemDefaults.Add(galrarix.Library.Types.GetNullDefaultValue(c.dataType));
                                    rowItemDefaults3.Add(galrarix.Library.Types.GetNullDefaultValue(c.dataType));
                                    rowItemDefaults2.Add(galrarix.Library.Types.GetNullDefaultValue(c.dataType));
                                }

                                // The slot index is taken before the Add, so it equals the
                                // position of the added row.
                                details.evalRowIndex = _evalSharedObjects.CurrentRowSubQuery.Count;
                                _evalSharedObjects.CurrentRowSubQuery.Add(rowItemDefaults3);
                                _evalSharedObjects.PreviousRowSubQuery.Add(rowItemDefaults2);
                            }

                            // The sub query's own SQL text is read here, before it is overwritten
                            // just below with the parent row count.
                            if (templateCreated && details.templateSubQueryItem.debug)
                            {
                                if (queryMainDetails.dataResults.debug == null)
                                {
                                    queryMainDetails.dataResults.debug = new Data.Debug();
                                }

                                Data.Debug dbg = queryMainDetails.dataResults.debug;
                                dbg.sqlCommand += "\r\n\r\n/* Sub Query: '" + outputItem.name + "' First Row */\r\n" + rowResults.debug.sqlCommand;
                            }

                            if (rowResults.debug == null)
                            {
                                rowResults.debug = new Data.Debug();
                            }

                            // Tags the result with this output's name, which is half of the cache
                            // match, and stores the parent row count in sqlCommand. For a cached
                            // result these fields are simply set again.
                            rowResults.debug.sqlUnresolved = outputItem.name;
                            rowResults.debug.sqlCommand = _evalSharedObjects._dataRowCount.ToString();
                            
                            if (rowResults.row.items.Count > 0)
                            {
                                // Reverse sign negates the numeric cells of the first row in
                                // place. It is skipped for cached results: the cached object is
                                // the same one negated when it was first run, and negating again
                                // would flip it back.
                                if (_reportRows != null && _reportRows.active && _reportRows.reverseSign)
                                {
                                    try
                                    {
                                        if (!cachedResult)
                                        {
                                            for (int cpos = 0; cpos < rowResults.row.items[0].cell.Count; cpos++)
                                            {
                                                // Decimals are handled first and strings are left
                                                // alone. Float, double, long, int and short are
                                                // negated, and any other type is left unchanged.
                                                if (rowResults.row.items[0].cell[cpos].value is decimal)
                                                {
                                                    rowResults.row.items[0].cell[cpos].value = -(decimal)rowResults.row.items[0].cell[cpos].value;
                                                }
                                                else if (!(rowResults.row.items[0].cell[cpos].value is string))
                                                {
                                                    if (rowResults.row.items[0].cell[cpos].value is float)
                                                    {
                                                        rowResults.row.items[0].cell[cpos].value = -(float)rowResults.row.items[0].cell[cpos].value;
                                                    }
                                                    else if (rowResults.row.items[0].cell[cpos].value is double)
                                                    {
                                                        rowResults.row.items[0].cell[cpos].value = -(double)rowResults.row.items[0].cell[cpos].value;
                                                    }
                                                    else if (rowResults.row.items[0].cell[cpos].value is float)
                                                    {
                                                        rowResults.row.items[0].cell[cpos].value = -(float)rowResults.row.items[0].cell[cpos].value;
                                                    }
                                                    else if (rowResults.row.items[0].cell[cpos].value is long)
                                                    {
                                                        rowResults.row.items[0].cell[cpos].value = -(long)rowResults.row.items[0].cell[cpos].value;
                                                    }
                                                    else if (rowResults.row.items[0].cell[cpos].value is int)
                                                    {
                                                        rowResults.row.items[0].cell[cpos].value = -(int)rowResults.row.items[0].cell[cpos].value;
                                                    }
                                                    else if (rowResults.row.items[0].cell[cpos].value is short)
                                                    {
                                                        rowResults.row.items[0].cell[cpos].value = -(short)rowResults.row.items[0].cell[cpos].value;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // The first column of the first row is the output's value. The
                                // whole first row goes into the shared slot so evaluations can
                                // read its other columns; further rows are not used.
                                subResult = rowResults.row.items[0].cell[0].value;
                                _evalSharedObjects.CurrentRowSubQuery[details.evalRowIndex] = rowResults.row.items[0];

                                // Outputs whose name contains "_JsonRaw" return the whole result
                                // as JSON instead, and the output is switched to Binary.
                                if (outputItem.name.Contains("_JsonRaw"))
                                {
                                    subResult = Render.ConvertDataSourceToJson(rowResults, true, Render.ColumnCodeMode.UseCodes, false, "ISO8601", true);
                                    if (outputItem.dataType != CalDataType.Binary)
                                    {
                                        outputItem.dataType = CalDataType.Binary;
                                    }
                                }
                            }
                            else
                            {
                                // use defaults
                                RowItem rowItemSubQuery = new RowItem();

                                // No rows: the slot gets a fresh row of defaults and the first
                                // default is the value. With no defaults at all, the value stays
                                // 0, as set before execution.
                                for (int cpos = 0; cpos < details.rowItemDefaults.cell.Count; cpos++)
                                {
                                    if (cpos == 0)
                                    {
                                        subResult = details.rowItemDefaults.cell[cpos].value;
                                    }

                                    rowItemSubQuery.Add(details.rowItemDefaults.cell[cpos].value);
                                }

                                // An empty result for a "_JsonRaw" output becomes the text "[]",
                                // and the output is switched to Binary as in the case with rows.
                                if (outputItem.name.Contains("_JsonRaw"))
                                {
                                        subResult = "[]";
                                        if (outputItem.dataType != CalDataType.Binary)
                                        {
                                            outputItem.dataType = CalDataType.Binary;
                                        }
                                }

                                // Replacing the slot stops the row stored by an earlier parent row
                                // from showing through when this row finds nothing.
                                _evalSharedObjects.CurrentRowSubQuery[details.evalRowIndex] = rowItemSubQuery;
                            }
                        }

                        // Quotas and cache storage apply only to executed sub queries, so a cache
                        // hit never counts against the limits.
                        if (!cachedResult)
                        {
                            
                            // update quota
                            if (_quota != null && _quota.active)
                            {
                                // The count grows by one per executed sub query. Once it passes
                                // quotaSubQueryMaxNum, system products reset the counter to 0 and
                                // carry on. Others fail with a message containing "quota ", which
                                // the outer catch rethrows with its text unchanged.
                                if (_quota.quotaSubQueryMaxNum > 0)
                                {
                                    _quota.currentSubQueryMaxNum += 1;
                                    if (_quota.currentSubQueryMaxNum > _quota.quotaSubQueryMaxNum)
                                    {
                                        if (queryMainDetails.product.IsSystem())
                                        {
                                            _quota.currentSubQueryMaxNum = 0;
                                        }
                                        else
                                        {
                                            throw new Exception("The Sub Query quota limit of " + _quota.quotaSubQueryMaxNum.ToString() + " has been exceeded. \r\nThese limits have been assigned to your account by the administrator to better manage server resources.");
                                        }
                                    }
                                }
                                // Elapsed milliseconds accumulate and are compared in whole
                                // seconds. With a limit of 2, a total of 2999 ms counts as 2 and
                                // passes, while 3000 ms counts as 3 and fails, unless the product
                                // is a system one, which resets the total instead.
                                if (_quota.quotaSubQueryMaxSec > 0)
                                {
                                    stopwatchSubQuery.Stop();
                                    long t = stopwatchSubQuery.ElapsedMilliseconds;

                                    _quota.currentSubQueryMaxMillSec += t;
                                    if ((int)(_quota.currentSubQueryMaxMillSec / 1000) > _quota.quotaSubQueryMaxSec)
                                    {
                                        if (queryMainDetails.product.IsSystem())
                                        {
                                            _quota.currentSubQueryMaxMillSec = 0;
                                        }
                                        else
                                        {
                                            throw new Exception("The Sub Query quota time limit of " + _quota.quotaSubQueryMaxSec.ToString() + " seconds has been exceeded. \r\nThese limits have been assigned to your account by the administrator to better manage server resources.");
                                        }
                                    }
                                }
                            }

                            if (rowResults.debug == null)
                            {
                                rowResults.debug = new Data.Debug();
                            }

                            // queryBuffer holds the template text used as the cache key, and it is
                            // set only while it is empty.
                            if (rowResults.debug.queryBuffer.Length == 0)
                            {
                                rowResults.debug.queryBuffer = subQueryCacheRef;
                            }

                            // The cache works as a ring: the index moves forward before each store
                            // and wraps to 0 once it passes 50, so at most 51 slots are used and
                            // the oldest slot is overwritten. While the list is still shorter, the
                            // result is appended instead.
                            _subDataResultsCacheIndex += 1;
                            if (_subDataResultsCacheIndex > 50)
                            {
                                _subDataResultsCacheIndex = 0;
                            }

                            if (_subDataResultsCacheIndex < _subDataResultsCacheList.Count)
                            {
                                _subDataResultsCacheList[_subDataResultsCacheIndex] = rowResults;
                            }
                            else
                            {
                                _subDataResultsCacheList.Add(rowResults);
                            }
                        }

                        // save for reference from elsewhere ie. master evaluations engine
                        rowItem.cell[o].value = subResult;

                        // Once the value is known, its {%name} placeholder in the report
                        // description is replaced by the formatted value and written back into the
                        // description cell. Each sub query output fills only its own placeholder.
                        if (_reportRows != null && _reportRows.active && _reportRows.lineDescriptionOutputIndex >= 0 && _reportRows.lineDescription.Length > 0 && _reportRows.lineDescription.Contains("{%" + outputItem.name + "}"))
                        {
                            string vt = galrarix.Library.Strings.FormatObject(subResult);
                            _reportRows.lineDescription = _reportRows.lineDescription.Replace("{%" + outputItem.name + "}", vt);

                            try
                            {
                                rowItem.cell[_reportRows.lineDescriptionOutputIndex].value = _reportRows.lineDescription;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                
                // The cache list is handed to the shared objects once, by reference, so other code
                // using _evalSharedObjects sees the same entries as they change.
                if (_evalSharedObjects._subDataResultsCacheList == null)
                {
                    _evalSharedObjects._subDataResultsCacheList = _subDataResultsCacheList;
                }
            }
            catch (Exception e)
            {
                // Messages containing "quota " are rethrown with the same text. When report rows
                // exist but are inactive, a hint about the 'Report Logic' field is added. Any
                // other error gets the method name as a prefix, and each path throws a new
                // exception carrying only the message.
                if (e.Message.Contains("quota "))
                {
                    throw new Exception(e.Message);
                }
                else if (_reportRows != null && !_reportRows.active)
                {
                    throw new Exception("_ReadRowsSubQuery Please ensure the 'Report Logic' field is in the outputs\r\nOtherwise the Sub Queries will fail.\r\n\r\n" + e.Message);
                }
                else
                {
                    throw new Exception("_ReadRowsSubQuery " + e.Message);
                }
            }
        }
    }
}
