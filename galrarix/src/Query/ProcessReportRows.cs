/*
 * Sets up and applies report-row logic for a query whose outputs include a "/ReportLogic" column
 * and at least one sub-query output. StartUp must run first: it stores the process, main details
 * and query item, finds the logic column and the filter-criteria outputs, and works out whether
 * EXPAND lines can be generated. When they can, it reads the report's EXPAND line definitions and
 * calls ExpandLookupGetValues once per line; that method runs the lookup and bulk-inserts one
 * generated row per looked-up value into dbo.mdReportRows under a negative session category id.
 * SubQueryInititalize then takes a result row; on its first call only, it classifies the row from
 * its logic-cell tokens, computes amount and label column ranges, and appends style directives to
 * the row's cat string through StyleApplyToRow. The expand object carries the state shared between
 * StartUp and ExpandLookupGetValues: the sub-query to look up, its filter index, the session id
 * and the EXPAND line being processed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using galrarix.Library;

namespace galrarix.Query
{
    /// <summary>
    /// Holds per-query state for report-row processing. StartUp must be called before any other
    /// member, because every other method reads the references it stores (_core, _queryItem,
    /// _queryMainDetails, _process).
    /// </summary>
    public class ProcessReportRows
    {
        /// <summary>
        /// True only when StartUp found both a "/ReportLogic" output and at least one sub-query
        /// output. GetCellLogicBuffer returns an empty logic string while this is false.
        /// </summary>
        public bool active;
        /// <summary>
        /// Position in queryItem.output.items, and so in each row's cells, of the "/ReportLogic"
        /// output. If several outputs match, the last one wins. It stays -1 when there is no match,
        /// and active then stays false.
        /// </summary>
        public int colIndex = -1;
        public bool subQueriesPresent;
        /// <summary>
        /// Hidden-adjusted column ranges of numeric amount columns, written as bracket pairs such
        /// as "[2,5][7,99]". The value 99 closes a range that runs to the last column.
        /// StyleApplyToRow turns each bracket into a directive.
        /// </summary>
        public string amountRanges = "";
        /// <summary>
        /// Label (non-numeric, visible) column ranges, in the same bracket format as amountRanges.
        /// </summary>
        public string labelRanges = "";
        /// <summary>
        /// Set by SubQueryInititalize when the logic cell holds a TOTAL, TOT or SUBTOTAL line-type
        /// token.
        /// </summary>
        public bool isTotalRow;
        public bool isHideRow;
        public bool isHiddenRow;
        public bool hiddenRowsPresent;
        /// <summary>
        /// Raw text of the row's "/ReportLogic" cell. Its tokens take the form &lt;CT:..._&gt;,
        /// &lt;RS:..._&gt;, &lt;SD:..._&gt;, &lt;SA:..._&gt; and &lt;LF:.
        /// </summary>
        public string logicCell = "";
        /// <summary>
        /// One of "detail", "total" or "text", chosen from the &lt;CT:...&gt; token in logicCell.
        /// </summary>
        public string logicLineType = "";
        /// <summary>
        /// Hidden-adjusted start column of the last amount range opened during the column scan.
        /// </summary>
        public int amountRangeStart;
        /// <summary>
        /// Raw (not hidden-adjusted) column indexes where the first amount range starts and the
        /// last one ends.
        /// </summary>
        public int amountIndexStart;
        public int amountIndexEnd;
        public bool reverseSign;
        public int lineDescriptionOutputIndex = -1;
        public string lineDescription = "";
        /// <summary>
        /// Output name of the filter-criteria column whose "{%name}" token was found inside a
        /// sub-query filter value. ExpandLookupGetValues uses it to detect a nested refining
        /// sub-query.
        /// </summary>
        public string filterCriteriaOutputName = "";
        /// <summary>
        /// Output names captured from the first output with each matching codePath; the X slot
        /// holds the "/Other" output. The matching *OutputIndex fields below hold each output's
        /// position.
        /// </summary>
        public string filterCriteriaAOutputName = "";
        public string filterCriteriaBOutputName = "";
        public string filterCriteriaCOutputName = "";
        public string filterCriteriaDOutputName = "";
        public string filterCriteriaEOutputName = "";
        public string filterCriteriaFOutputName = "";
        public string filterCriteriaGOutputName = "";
        public string filterCriteriaHOutputName = "";
        public string filterCriteriaXOutputName = "";
        /// <summary>
        /// References stored by StartUp and read by every later method.
        /// </summary>
        public Command.Item _queryItem;
        public Command.Objects.MainDetails _queryMainDetails;
        public Core _core;
        public Process _process;
        /// <summary>
        /// Makes SubQueryInititalize run its body only once per instance. The flag is set before
        /// the work starts, so a failed run is not retried.
        /// </summary>
        public bool logicInitDone;
        public int filterCriteriaOutputIndex;
        public int filterCriteriaAOutputIndex;
        public int filterCriteriaBOutputIndex;
        public int filterCriteriaCOutputIndex;
        public int filterCriteriaDOutputIndex;
        public int filterCriteriaEOutputIndex;
        public int filterCriteriaFOutputIndex;
        public int filterCriteriaGOutputIndex;
        public int filterCriteriaHOutputIndex;
        public int filterCriteriaXOutputIndex;
        /// <summary>
        /// Trimmed first value of the main query's "/ReportCode" filter. Empty means no EXPAND
        /// processing.
        /// </summary>
        public string reportCode = "";
        /// <summary>
        /// Shared with ExpandLookupGetValues: it carries the sub-query to look up, its filter
        /// index, the session category id, the possible/active flags and the EXPAND line currently
        /// being processed.
        /// </summary>
        public ProcessReportRowsExpand expand = new ProcessReportRowsExpand();

        /// <summary>
        /// Runs in three phases: a scan of outputs and filters, a search of sub-query filters for a
        /// "{%name}" reference to a filter-criteria output, and, if that search succeeds, a read of
        /// the report's EXPAND lines, each of which is passed to ExpandLookupGetValues. Any
        /// exception is logged and not rethrown, which leaves the fields as far as they got.
        /// </summary>
        public void StartUp(Process process, Command.Objects.MainDetails queryMainDetails, Command.Item queryItem)
        {
            try
            {
                _core = process._core;
                _queryItem = queryItem;
                _queryMainDetails = queryMainDetails;
                _process = process;

                // Reset on each call so a reused instance does not keep an earlier query's
                // activation or expand state.
                active = false;
                colIndex = -1;
                expand = new ProcessReportRowsExpand();

                foreach (Command.OutputItem b in queryItem.output.items)
                {
                    // IndexOf gives the position of b in the output list. These positions index
                    // the row cells later, so outputs and cells must stay aligned.
                    if (b.codePath.Equals("/ReportLogic")) colIndex = queryItem.output.items.IndexOf(b);
                    // The Length == 0 guard records only the first output with each codePath, so a
                    // later duplicate cannot replace it.
                    if (b.codePath.Equals("/FilterCritA") && filterCriteriaAOutputName.Length == 0) { filterCriteriaAOutputName = b.name; filterCriteriaAOutputIndex = queryItem.output.items.IndexOf(b); }
                    if (b.codePath.Equals("/FilterCritB") && filterCriteriaBOutputName.Length == 0) { filterCriteriaBOutputName = b.name; filterCriteriaBOutputIndex = queryItem.output.items.IndexOf(b); }
                    if (b.codePath.Equals("/FilterCritC") && filterCriteriaCOutputName.Length == 0) { filterCriteriaCOutputName = b.name; filterCriteriaCOutputIndex = queryItem.output.items.IndexOf(b); }
                    if (b.codePath.Equals("/FilterCritD") && filterCriteriaDOutputName.Length == 0) { filterCriteriaDOutputName = b.name; filterCriteriaDOutputIndex = queryItem.output.items.IndexOf(b); }
                    if (b.codePath.Equals("/FilterCritE") && filterCriteriaEOutputName.Length == 0) { filterCriteriaEOutputName = b.name; filterCriteriaEOutputIndex = queryItem.output.items.IndexOf(b); }
                    if (b.codePath.Equals("/FilterCritF") && filterCriteriaFOutputName.Length == 0) { filterCriteriaFOutputName = b.name; filterCriteriaFOutputIndex = queryItem.output.items.IndexOf(b); }
                    if (b.codePath.Equals("/FilterCritG") && filterCriteriaGOutputName.Length == 0) { filterCriteriaGOutputName = b.name; filterCriteriaGOutputIndex = queryItem.output.items.IndexOf(b); }
                    if (b.codePath.Equals("/FilterCritH") && filterCriteriaHOutputName.Length == 0) { filterCriteriaHOutputName = b.name; filterCriteriaHOutputIndex = queryItem.output.items.IndexOf(b); }
                    if (b.codePath.Equals("/Other") && filterCriteriaXOutputName.Length == 0) { filterCriteriaXOutputName = b.name; filterCriteriaXOutputIndex = queryItem.output.items.IndexOf(b); }

                    // Cleared on every pass so that only the sub-query search below can set it.
                    filterCriteriaOutputName = "";

                    if (b.function == Command.OutputFunction.SubQuery) subQueriesPresent = true;
                    // Checked on every iteration, so it does not matter whether the logic column
                    // or the sub-query output comes first. Once both have been seen, active stays
                    // true.
                    if (colIndex >= 0 && subQueriesPresent) active = true;
                }


                foreach (Command.FilterItem g in queryItem.filter.items)
                {
                    // Only the first "/ReportCode" filter is read, and only its first value,
                    // because of the break.
                    if (g.codePath.Equals("/ReportCode"))
                    {
                        reportCode = Strings.FormatObject(g.items[0].value).Trim();
                        break;
                    }
                }

                // EXPAND handling needs both an active logic setup and a report code. Without
                // either, StartUp stops after the scan.
                if (active && reportCode.Length > 0)
                {
                    foreach (Command.OutputItem h in queryItem.output.items)
                    {
                        // Only sub-query outputs that carry an inner query item are searched,
                        // which keeps the attribute chain below from being dereferenced on null.
                        if (h.function == Command.OutputFunction.SubQuery && h.attributes.subQuery != null && h.attributes.subQuery.queryItem != null)
                        {
                            foreach (Command.FilterItem i in h.attributes.subQuery.queryItem.filter.items)
                            {
                                foreach (Command.FilterValue j in i.items)
                                {
                                    // Tests the filter value for a "{%name}" placeholder naming
                                    // each criteria output in turn, A through H and then X. Within
                                    // one value the first letter that matches is the one used. For
                                    // example, a value "{%Region}" matches when
                                    // filterCriteriaBOutputName is "Region" and A did not match.
                                    if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaAOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaAOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaAOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        // Leaves the value loop. The check at the next level down
                                        // then leaves the filter loop, so the first referencing
                                        // filter item of this sub-query is kept.
                                        break;
                                    }
                                    else if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaBOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaBOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaBOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        break;
                                    }
                                    else if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaCOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaCOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaCOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        break;
                                    }
                                    else if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaDOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaDOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaDOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        break;
                                    }
                                    else if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaEOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaEOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaEOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        break;
                                    }
                                    else if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaFOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaFOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaFOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        break;
                                    }
                                    else if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaGOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaGOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaGOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        break;
                                    }
                                    else if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaHOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaHOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaHOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        break;
                                    }
                                    else if (Strings.FormatObject(j.value).Contains("{%" + filterCriteriaXOutputName + "}"))
                                    {
                                        filterCriteriaOutputName = filterCriteriaXOutputName;
                                        filterCriteriaOutputIndex = filterCriteriaXOutputIndex;
                                        expand.subQueryItemWithLookup = h.attributes.subQuery.queryItem;
                                        expand.subQueryItemFilterIndex = h.attributes.subQuery.queryItem.filter.items.IndexOf(i);
                                        break;
                                    }
                                }
                                if (expand.subQueryItemWithLookup != null) break;
                            }
                            // Generation of expand rows is switched off in test mode. In that case
                            // the search moves on to the next sub-query output instead of setting
                            // possible.
                            if (expand.subQueryItemWithLookup != null && filterCriteriaOutputName.Length > 0 && _process.testMode == false)
                            {
                                // Builds a negative session category id. It is the sequence number
                                // times 100000000 plus a random number from 1 to 999998; for
                                // example, sequence 3 with random 12345 gives 300012345, which is
                                // then negated to -300012345. If SequenceGet throws, or the result
                                // is 0, a random number from 9000000 to 9999998 is used instead
                                // and is also negated.
                                int rand = 0;
                                Random randomizer = new Random();
                                try
                                {
                                    rand = _core.SequenceGet() * 100000000;
                                    int rand2 = randomizer.Next(1, 999999);
                                    rand = rand + rand2;
                                }
                                catch
                                {
                                    rand = randomizer.Next(9000000, 9999999);
                                }
                                if (rand == 0) rand = randomizer.Next(9000000, 9999999);
                                if (rand > 0) rand = rand * -1;

                                expand.sessionCatId = rand;
                                expand.possible = true;
                                // Stops the output scan at the first sub-query that qualifies.
                                break;
                            }
                        }
                    }

                    if (expand.possible)
                    {
                        // Selects this report's ReportRow definitions whose LineCategory is
                        // EXPAND. The order of the outputs added below must match the order in
                        // which the cells are read back in the loop.
                        Command.Item queryItemTable = new Command.Item(QueryMode.Detail, "System", "ReportRow");
                        queryItemTable.filter.items.Add(new Command.FilterItem("/ReportCode", Command.FilterOperator.Equal, reportCode));
                        queryItemTable.filter.items.Add(new Command.FilterItem("/LineCategory", Command.FilterOperator.Equal, "EXPAND"));

                        queryItemTable.output.Add(new Command.OutputItem("/LineNo"));
                        queryItemTable.output.Add(new Command.OutputItem("/LineName"));
                        queryItemTable.output.Add(new Command.OutputItem("/LineFormula"));
                        queryItemTable.output.Add(new Command.OutputItem("/Description"));
                        queryItemTable.output.Add(new Command.OutputItem("/FilterCritA"));
                        queryItemTable.output.Add(new Command.OutputItem("/FilterCritB"));
                        queryItemTable.output.Add(new Command.OutputItem("/FilterCritC"));
                        queryItemTable.output.Add(new Command.OutputItem("/FilterCritD"));
                        queryItemTable.output.Add(new Command.OutputItem("/FilterCritE"));
                        queryItemTable.output.Add(new Command.OutputItem("/FilterCritF"));
                        queryItemTable.output.Add(new Command.OutputItem("/FilterCritG"));
                        queryItemTable.output.Add(new Command.OutputItem("/FilterCritH"));
                        queryItemTable.output.Add(new Command.OutputItem("/ReverseSign"));
                        queryItemTable.output.Add(new Command.OutputItem("/StyleDesc"));
                        queryItemTable.output.Add(new Command.OutputItem("/StyleAmounts"));
                        queryItemTable.output.Add(new Command.OutputItem("/Disable"));
                        queryItemTable.output.Add(new Command.OutputItem("/Other"));

                        queryItemTable.debug = true;

                        Process queryProcess = new Process(_core);
                        Data.Results querySelectResults;
                        // Runs under the main query's user session. When Execute returns false, no
                        // rows are read and expand.active stays false.
                        if (queryProcess.Execute(_queryMainDetails.userSession.ID, queryItemTable, true, out querySelectResults))
                        {
                            if (querySelectResults.row.items.Count > 0) expand.active = true;

                            // Each result row overwrites the single expand.item, so
                            // ExpandLookupGetValues must be called inside this loop, while that
                            // item still describes the current EXPAND line.
                            foreach (Data.RowItem f in querySelectResults.row.items)
                            {
                                // The cursor advances once per cell, in the same order as the
                                // outputs added above: LineNo, LineName, LineFormula, Description,
                                // FilterCritA through H, ReverseSign, StyleDesc, StyleAmounts,
                                // Disable and Other.
                                int queryRowIndex = 0;
                                expand.item.lineNo = galrarix.Library.Data.ValInt(f.cell[queryRowIndex++].value);
                                expand.item.lineNoOffset = expand.item.lineNo * 10000;
                                expand.item.lineName = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.lineFormula = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.description = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.filterCriteriaA = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.filterCriteriaB = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.filterCriteriaC = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.filterCriteriaD = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.filterCriteriaE = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.filterCriteriaF = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.filterCriteriaG = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.filterCriteriaH = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                // Yes/no cells are stored as integers through IsYes and ValInt.
                                expand.item.reverseSign = galrarix.Library.Data.ValInt(galrarix.Library.Data.IsYes(f.cell[queryRowIndex++].value));
                                expand.item.styleDescription = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.styleAmounts = Strings.FormatObject(f.cell[queryRowIndex++].value);
                                expand.item.disable = galrarix.Library.Data.ValInt(galrarix.Library.Data.IsYes(f.cell[queryRowIndex++].value));
                                expand.item.other = Strings.FormatObject(f.cell[queryRowIndex++].value);

                                // A line is expanded only if at least one of its filter criteria A
                                // through H is non-blank after trimming.
                                if (expand.item.filterCriteriaA.Trim().Length != 0 ||
                                    expand.item.filterCriteriaB.Trim().Length != 0 ||
                                    expand.item.filterCriteriaC.Trim().Length != 0 ||
                                    expand.item.filterCriteriaD.Trim().Length != 0 ||
                                    expand.item.filterCriteriaE.Trim().Length != 0 ||
                                    expand.item.filterCriteriaF.Trim().Length != 0 ||
                                    expand.item.filterCriteriaG.Trim().Length != 0 ||
                                    expand.item.filterCriteriaH.Trim().Length != 0)
                                {
                                    ExpandLookupGetValues();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure under this class and method name. It is not rethrown, so
                // callers carry on with whatever state was set.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Runs the stored sub-query for the current expand.item and writes one dbo.mdReportRows
        /// row per returned lookup value. The steps are: resolve the cloned sub-query against the
        /// main query; optionally switch to a nested sub-query that refines the results; substitute
        /// "{%name}" placeholders from a synthetic row built from expand.item; run either a select
        /// or a lookup; then bulk-copy the generated rows. It needs StartUp to have set
        /// expand.subQueryItemWithLookup and expand.subQueryItemFilterIndex.
        /// </summary>
        public void ExpandLookupGetValues()
        {
            Process queryProcess = new Process(_core);

            Command.Item selectItem;
            // The stored sub-query is cloned, so the substitutions made here do not change the
            // template reused for the next EXPAND line.
            Command.Item subQueryItem = expand.subQueryItemWithLookup.Clone();
            Command.Item backupSubQueryItem;

            bool refinedResults = false;

            queryProcess.ValidateFilterResolveSubQueryValues(_queryItem, _queryMainDetails, subQueryItem);

            // Looks only at the first filter item whose codePath is non-empty, has no leading "/"
            // and holds at most one value; the break at the end of this block ends the loop after
            // that item. If its value is "<in>", the "{@name}" reference in the original
            // unresolved filter text names a main-query filter, and that filter's first value is
            // copied in. Names are compared case-insensitively.
            foreach (Command.FilterItem d in subQueryItem.filter.items)
            {
                if (d.codePath.StartsWith("/") == false && d.codePath.Length > 0 && d.items.Count <= 1)
                {
                    if (Strings.FormatObject(d.items[0].value).Equals("<in>"))
                    {
                        string temp = "" + expand.subQueryItemWithLookup.filter.items[subQueryItem.filter.items.IndexOf(d)];
                        string temp1, temp2;
                        if (Strings.FindBlock("{@", "}", ref temp, out temp1, out temp2))
                        {
                            foreach (Command.FilterItem q in _queryItem.filter.items)
                            {
                                if (q.name.Equals(temp2, StringComparison.OrdinalIgnoreCase))
                                {
                                    d.items[0].value = q.items[0].value;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                }
            }

            // Keeps a copy of the sub-query from before the refinement attempt, so that any
            // exception during that attempt falls back to it.
            selectItem = subQueryItem.Clone();

            try
            {
                // If the recorded filter has its own active sub-query that mentions the chosen
                // "{%name}" token, that nested query is resolved against the outer one and
                // replaces it. It is then run as a direct select (refinedResults) rather than as a
                // lookup.
                if (subQueryItem.filter.items[expand.subQueryItemFilterIndex].attributes.SubQueryActive())
                {
                    backupSubQueryItem = subQueryItem.filter.items[expand.subQueryItemFilterIndex].attributes.subQuery.queryItem.Clone();
                    if (("" + backupSubQueryItem).Contains("{%" + filterCriteriaOutputName + "}"))
                    {
                        refinedResults = true;
                        queryProcess.ValidateFilterResolveSubQueryValues(subQueryItem, _queryMainDetails, backupSubQueryItem);
                        subQueryItem = backupSubQueryItem;
                    }
                }
            }
            catch
            {
                subQueryItem = selectItem;
            }

            var rowItem = new Data.RowItem();
            foreach (Command.OutputItem b in _queryItem.output.items)
            {
                if (b.codePath.Equals("/Category")) rowItem.Add(expand.sessionCatId);
                else if (b.codePath.Equals("/Description")) rowItem.Add(expand.item.description);
                else if (b.codePath.Equals("/LineNo")) rowItem.Add(expand.item.lineNo);
                else if (b.codePath.Equals("/LineCategory")) rowItem.Add("EXPAND");
                else if (b.codePath.Equals("/LineName")) rowItem.Add(expand.item.lineName);
                else if (b.codePath.Equals("/LineFormula")) rowItem.Add(expand.item.lineFormula);
                else if (b.codePath.Equals("/FilterCritA")) rowItem.Add(expand.item.filterCriteriaA);
                else if (b.codePath.Equals("/FilterCritB")) rowItem.Add(expand.item.filterCriteriaB);
                else if (b.codePath.Equals("/FilterCritC")) rowItem.Add(expand.item.filterCriteriaC);
                else if (b.codePath.Equals("/FilterCritD")) rowItem.Add(expand.item.filterCriteriaD);
                else if (b.codePath.Equals("/FilterCritE")) rowItem.Add(expand.item.filterCriteriaE);
                else if (b.codePath.Equals("/FilterCritF")) rowItem.Add(expand.item.filterCriteriaF);
                else if (b.codePath.Equals("/FilterCritG")) rowItem.Add(expand.item.filterCriteriaG);
                else if (b.codePath.Equals("/FilterCritH")) rowItem.Add(expand.item.filterCriteriaH);
                else if (b.codePath.Equals("/ReverseSign")) rowItem.Add(expand.item.reverseSign);
                else if (b.codePath.Equals("/StyleDesc")) rowItem.Add(expand.item.styleDescription);
                else if (b.codePath.Equals("/StyleAmounts")) rowItem.Add(expand.item.styleAmounts);
                else if (b.codePath.Equals("/Disable")) rowItem.Add(expand.item.disable);
                else if (b.codePath.Equals("/Other")) rowItem.Add(expand.item.other);
                else rowItem.Add("<ALL>");
            }

            foreach (Command.FilterItem d in subQueryItem.filter.items)
            {
                foreach (Command.FilterValue fv in d.items)
                {
                    string value = fv.value;
                    if (value.Contains("{%"))
                    {
                        galrarix.Query.Library.Filter.NamedOutputResolver(_queryItem, ref value, rowItem, false, false);
                        fv.value = value;
                        if (value.StartsWith("<<") && d.items.IndexOf(fv) == 1)
                        {
                            d.items[0].value = value;
                        }
                    }
                }
            }

            subQueryItem.debug = true;

            Data.Results lookupResults;

            bool fixedLookupResults = false;
            string fixedLookupList = "";

            lookupResults = new Data.Results();
            // A refined query runs as a plain select capped at 9999 rows. If it fails, the result
            // gets an empty row list, so the count check below skips the insert.
            if (refinedResults)
            {
                Process selectProcess = new Process(_core); 
                subQueryItem.filter.top = 9999;
                subQueryItem.debug = true;
                if (!selectProcess.Execute(_queryMainDetails.userSession.ID, subQueryItem, true, out lookupResults))
                {
                    lookupResults.row = new Query.Data.RowList();
                }
            }
            else
            {
                // The lookup path also uses a 9999 cap, applied as defined. It returns its data
                // inside queryResults.details rather than directly.
                Query.Lookup lookupProcess = new Query.Lookup(_core);
                lookupProcess.filterUseTop = 9999;
                lookupProcess.filterUseTopAsDefined = true;
                Command.Item queryResults;
                if (!lookupProcess.Execute(_queryMainDetails.userSession.ID, subQueryItem, expand.subQueryItemFilterIndex, true, out queryResults))
                {
                    lookupResults.row = new Query.Data.RowList();
                }

                // fixed lookup values to consider when applying to results
                if (lookupProcess.filterWasFixedLookup)
                {
                    try
                    {
                        fixedLookupResults = true;
                        fixedLookupList = "," + Strings.FormatObject(subQueryItem.filter.items[expand.subQueryItemFilterIndex].items[0].value).Replace("<<", "") + ",";
                        fixedLookupList = fixedLookupList.ToUpper();
                    }
                    catch { }
                }
                if (queryResults.details != null)
                {
                    lookupResults = ((Command.Objects.MainDetails)queryResults.details).dataResults;
                    if (lookupResults.row == null) lookupResults.row = new Query.Data.RowList();
                }
            }

            if (lookupResults != null && lookupResults.row.items.Count > 0)
            {
                // Column order must match dbo.mdReportRows position for position, because the bulk
                // copy below maps column i to column i. The 21 entries in rowValues follow the
                // same order.
                DataTable dataTable = new DataTable();
                SqlBulkCopyOptions dataTableSqlCopyOptions = SqlBulkCopyOptions.Default;

                dataTable.Rows.Clear();
                dataTable.Columns.Add("ID", typeof(Int32));
                dataTable.Columns.Add("Category", typeof(Int32));
                dataTable.Columns.Add("ReportCode", typeof(string));
                dataTable.Columns.Add("LineNo", typeof(Int32));
                dataTable.Columns.Add("Description", typeof(string));
                dataTable.Columns.Add("LineCategory", typeof(string));
                dataTable.Columns.Add("LineName", typeof(string));
                dataTable.Columns.Add("LineFormula", typeof(string));
                dataTable.Columns.Add("FilterCriteriaA", typeof(string));
                dataTable.Columns.Add("FilterCriteriaB", typeof(string));
                dataTable.Columns.Add("FilterCriteriaC", typeof(string));
                dataTable.Columns.Add("ReverseSign", typeof(Int32));
                dataTable.Columns.Add("StyleDescription", typeof(string));
                dataTable.Columns.Add("StyleAmounts", typeof(string));
                dataTable.Columns.Add("Disable", typeof(Int32));
                dataTable.Columns.Add("FutureChar1", typeof(string));
                dataTable.Columns.Add("FutureChar2", typeof(string));
                dataTable.Columns.Add("FutureDate1", typeof(DateTime));
                dataTable.Columns.Add("FutureDate2", typeof(DateTime));
                dataTable.Columns.Add("FutureNum1", typeof(decimal));
                dataTable.Columns.Add("FutureNum2", typeof(decimal));


                // One value buffer is reused for every row. Assigning ItemArray copies the values
                // into the new row, so a later row does not change an earlier one.
                object[] rowValues = new object[dataTable.Columns.Count];
                // Counts only the rows actually added. It drives the line-number suffix and the
                // name suffix.
                int lineNo = 0;

                foreach (Data.RowItem d in lookupResults.row.items)
                {
                    // A leading "<ALL>" result is skipped, but only while no row has been added
                    // yet. Later "<ALL>" rows are kept.
                    if (lineNo != 0 || d.cell[0].value == null || !d.cell[0].value.ToString().Equals("<ALL>"))
                    {
                        int columnIndex = 0;
                        string lookupValue = Strings.FormatObject(d.cell[0].value);
                        string lookupDescription = "";
                        // The second cell, if present and non-empty, is the description. Otherwise
                        // the code stands in for it.
                        if (d.cell.Count > 1) lookupDescription = Strings.FormatObject(d.cell[1].value);
                        if (lookupDescription.Length == 0) lookupDescription = lookupValue;

                        if (fixedLookupResults == false || fixedLookupList.Contains("," + lookupValue.ToUpper() + ",") || fixedLookupList.Contains("," + lookupDescription.ToUpper() + ","))
                        {
                            DataRow dataRow = dataTable.NewRow();

                            lineNo++;

                            // A description containing braces is used as a template: {Description}
                            // and {Code} are replaced by the looked-up pair, and {Indent} becomes
                            // padding, chosen by App.ID.
                            if (expand.item.description.Contains("{"))
                            {
                                lookupDescription = expand.item.description.Replace("{Description}", lookupDescription).Replace("{Code}", lookupValue);
                                if (lookupDescription.Contains("{Indent}"))
                                {
                                    if (App.ID == App.AppID.Cache)
                                    {
                                        lookupDescription = lookupDescription.Replace("{Indent}", "　"); // double-width space for Chinese
                                    }
                                    else
                                    {
                                        lookupDescription = lookupDescription.Replace("{Indent}", "   ");
                                    }
                                }
                            }

                            // ID is left null for the database to fill in. Category holds the
                            // negative session id, which keeps this batch's rows apart from
                            // others.
                            rowValues.SetValue(null, columnIndex++);
                            rowValues.SetValue(expand.sessionCatId, columnIndex++);
                            rowValues.SetValue(reportCode, columnIndex++);
                            rowValues.SetValue(expand.item.lineNoOffset + lineNo, columnIndex++);
                            rowValues.SetValue(lookupDescription, columnIndex++);
                            rowValues.SetValue("", columnIndex++);

                            // The first generated row keeps the line name unchanged. Later rows
                            // get a suffix with their count; for example, "Sales" becomes
                            // "Sales_2" and then "Sales_3". An empty name stays empty.
                            if (expand.item.lineName.Length == 0)
                            {
                                rowValues.SetValue("", columnIndex++);
                            }
                            else if (lineNo == 1)
                            {
                                rowValues.SetValue(expand.item.lineName, columnIndex++);
                            }
                            else
                            {
                                rowValues.SetValue(expand.item.lineName + "_" + lineNo.ToString(), columnIndex++);
                            }

                            rowValues.SetValue("", columnIndex++);
                            // FilterCriteriaA receives the looked-up code. B and C keep the EXPAND
                            // line's own values.
                            rowValues.SetValue(lookupValue, columnIndex++);
                            rowValues.SetValue(expand.item.filterCriteriaB, columnIndex++);
                            rowValues.SetValue(expand.item.filterCriteriaC, columnIndex++);
                            rowValues.SetValue(expand.item.reverseSign, columnIndex++);
                            rowValues.SetValue(expand.item.styleDescription, columnIndex++);
                            rowValues.SetValue(expand.item.styleAmounts, columnIndex++);
                            rowValues.SetValue(expand.item.disable, columnIndex++);

                            // FutureChar1 holds the line's Other value, or the looked-up code when
                            // Other is empty.
                            if (expand.item.other.Length > 0)
                            {
                                rowValues.SetValue(expand.item.other, columnIndex++);
                            }
                            else
                            {
                                rowValues.SetValue(lookupValue, columnIndex++);
                            }

                            string favilterCriteriaExt = expand.item.FilterCrieriaExtGet();
                            rowValues.SetValue(favilterCriteriaExt, columnIndex++);

                            rowValues.SetValue(null, columnIndex++);
                            // FutureDate2 is stamped with the current local time. The other future
                            // columns are left null.
                            rowValues.SetValue(DateTime.Now, columnIndex++);
                            rowValues.SetValue(null, columnIndex++);
                            rowValues.SetValue(null, columnIndex++);

                            dataRow.ItemArray = rowValues;
                            dataTable.Rows.Add(dataRow);
                        }
                    }
                }

                // Writes all generated rows in one bulk copy on the main query's connection
                // string. BulkCopyTimeout is in seconds.
                using (SqlBulkCopy bulkCopy1 = new SqlBulkCopy(_queryMainDetails.connDetails.connectionString, dataTableSqlCopyOptions))
                {
                    bulkCopy1.BulkCopyTimeout = 9000;
                    for (int i = 0; i < dataTable.Columns.Count; i++) bulkCopy1.ColumnMappings.Add(i, i);
                    bulkCopy1.DestinationTableName = "dbo.mdReportRows";
                    bulkCopy1.WriteToServer(dataTable);
                }
            }
        }

        /// <summary>
        /// Classifies the given row from its logic cell, computes the amount and label ranges from
        /// the result columns, and appends formatting to rowItem.cat. Because of logicInitDone, the
        /// first row passed in decides the ranges and line type for every later call. Exceptions
        /// are logged and swallowed.
        /// </summary>
        public void SubQueryInititalize(Query.Data.RowItem rowItem)
        {
            if (logicInitDone) return;

            try
            {
                logicInitDone = true;

                isTotalRow = false;
                reverseSign = false;
                isHideRow = false;
                isHiddenRow = false;
                logicCell = GetCellLogicBuffer(rowItem);
                // The <CT:...> tokens are tested in this order, and the first match decides the
                // type. HIDE marks a total row that is hidden. HIDDEN is a total when a <LF:
                // formula token is present and a detail otherwise. No CT token at all means
                // "text".
                if (logicCell.Contains("<CT:_>") || logicCell.Contains("<CT:DETAIL_>"))
                {
                    logicLineType = "detail";
                }
                else if (logicCell.Contains("<CT:TOTAL_>") || logicCell.Contains("<CT:TOT_>") || logicCell.Contains("<CT:SUBTOTAL_>"))
                {
                    logicLineType = "total";
                    isTotalRow = true;
                }
                else if (logicCell.Contains("<CT:HIDE_>"))
                {
                    isHideRow = true;
                    logicLineType = "total";
                }
                else if (logicCell.Contains("<CT:HIDDEN_>"))
                {
                    isHiddenRow = true;
                    if (logicCell.Contains("<LF:"))
                    {
                        logicLineType = "total";
                    }
                    else
                    {
                        logicLineType = "detail";
                    }
                }
                else
                {
                    logicLineType = "text";
                }

                if (logicCell.Contains("<RS:1_>"))
                {
                    reverseSign = true;
                }

                string cAmountRanges = "";
                int cAmountIndexStart = 0;
                int cAmountIndexEnd = 0;
                int cAmountRangeCol = 0;

                string cLabelRanges = "";

                int cOffSet = 0;

                // Counts leading columns that are hidden or marked <cObscured:1/>. The scan stops
                // at the first column that is both visible and not obscured.
                for (int t = 0; t < _queryMainDetails.dataResults.column.items.Count; t++)
                {
                    if (_queryMainDetails.dataResults.column.items[t].hidden == false
                        && (_queryMainDetails.dataResults.column.items[t].attr == null || _queryMainDetails.dataResults.column.items[t].attr.Contains("<cObscured:1/>") == false)) break;
                    cOffSet += 1;
                }

                // Walks the remaining columns. Numeric columns (other than /LineNo) open an amount
                // range and close any open label range; other columns close any open amount range
                // and open a label range if visible. For example, with adjusted columns 0–1 text
                // and 2–4 numbers: t=0 opens label "[0", t=2 opens amount "[2" and closes label
                // "[0,1]", and the end closes amount as "[2,99]".
                for (int t = cOffSet; t < _queryMainDetails.dataResults.column.items.Count; t++)
                {
                    // The output list is indexed with the same t as the result columns, so the two
                    // lists are expected to line up one to one.
                    if (_queryMainDetails.dataResults.column.items[t].dataTypeBase == Schema.Field.CalDataTypeBase.Number && _queryItem.output.items[t].codePath.Equals("/LineNo") == false)
                    {
                        if (cAmountRanges.Length == 0 || cAmountRanges.EndsWith("]"))
                        {
                            if (cAmountRanges.Length == 0) cAmountIndexStart = t;
                            cAmountRangeCol = galrarix.Query.Library.Output.GetHiddenAdjustedIndexReportingRows(_queryItem.output, t);
                            cAmountRanges = cAmountRanges + "[" + cAmountRangeCol.ToString();
                        }
                        if (cLabelRanges.Length > 0 && cLabelRanges.EndsWith("]") == false)
                        {
                            int ta = galrarix.Query.Library.Output.GetHiddenAdjustedIndexReportingRows(_queryItem.output, t - 1);
                            // Stops a label range from ending on the column where an amount range
                            // just started.
                            if (ta == cAmountRangeCol) ta--;
                            cLabelRanges = cLabelRanges + "," + ta.ToString() + "]";
                        }
                    }
                    else
                    {
                        if (cAmountRanges.Length > 0 && cAmountRanges.EndsWith("]") == false)
                        {
                            cAmountIndexEnd = t;
                            cAmountRanges = cAmountRanges + "," + galrarix.Query.Library.Output.GetHiddenAdjustedIndexReportingRows(_queryItem.output, t - 1).ToString() + "]";
                        }

                        if (cLabelRanges.Length == 0 || cLabelRanges.EndsWith("]"))
                        {
                            if (_queryMainDetails.dataResults.column.items[t].hidden == false)
                            {
                                if (_queryMainDetails.dataResults.column.items[t].attr == null || _queryMainDetails.dataResults.column.items[t].attr.Contains("<cObscured:1/>") == false)
                                {
                                    int tb = galrarix.Query.Library.Output.GetHiddenAdjustedIndexReportingRows(_queryItem.output, t);
                                    cLabelRanges = cLabelRanges + "[" + tb.ToString();
                                }
                            }
                        }
                    }
                }

                if (cAmountRanges.Length > 0)
                {
                    if (cAmountRanges.EndsWith("]") == false)
                    {
                        // An amount range still open at the last column is closed with 99, and the
                        // raw end index becomes the last column.
                        cAmountRanges = cAmountRanges + ",99]";
                        cAmountIndexEnd = _queryMainDetails.dataResults.column.items.Count - 1;
                    }
                    amountRangeStart = cAmountRangeCol;
                    amountIndexStart = cAmountIndexStart;
                    amountIndexEnd = cAmountIndexEnd;
                    amountRanges = cAmountRanges;
                }

                if (cLabelRanges.Length > 0)
                {
                    if (cLabelRanges.EndsWith("]") == false)
                    {
                        cLabelRanges = cLabelRanges + ",99]";
                    }
                    labelRanges = cLabelRanges;
                }

                string styleBlock;
                string styleDefinition;

                if (logicLineType.Equals("text"))
                {
                    if (amountRanges.Length > 0)
                    {
                        // Text rows clear every amount range: "[2,3][5,99]" becomes
                        // "clear[2,3]|clear[5,99]" after the leading "|" is removed. This is
                        // appended after "_format:" or after "|" if a format section already
                        // exists, unless the same text is already present.
                        string textRowRanges = amountRanges.Replace("[", "|clear[");
                        if (textRowRanges.StartsWith("|")) textRowRanges = Strings.MidZ(textRowRanges, 1, textRowRanges.Length);
                        if (rowItem.cat.Contains(textRowRanges) == false)
                        {
                            if (rowItem.cat.Contains("_format:") == false)
                            {
                                rowItem.cat = rowItem.cat + "_format:" + textRowRanges;
                            }
                            else
                            {
                                rowItem.cat = rowItem.cat + "|" + textRowRanges;
                            }
                        }
                    }

                    // FindBlock pulls the definition out of the <SD:..._> token. SD styles the
                    // label ranges and SA styles the amount ranges.
                    if (Strings.FindBlock("<SD:", "_>", ref logicCell, out styleBlock, out styleDefinition))
                    {
                        StyleApplyToRow(labelRanges, styleDefinition, ref rowItem.cat);
                    }
                    if (Strings.FindBlock("<SA:", "_>", ref logicCell, out styleBlock, out styleDefinition))
                    {
                        // On text rows, each BACK_ colour is also applied as the matching FONT_
                        // colour. For example, "BACK_RED" becomes "BACK_RED,FONT_RED".
                        if (styleDefinition.Contains("BACK_")) styleDefinition = styleDefinition + "," + styleDefinition.Replace("BACK_", "FONT_");
                        StyleApplyToRow(amountRanges, styleDefinition, ref rowItem.cat);
                    }
                }
                else
                {
                    if (Strings.FindBlock("<SA:", "_>", ref logicCell, out styleBlock, out styleDefinition))
                    {
                        StyleApplyToRow(amountRanges, styleDefinition, ref rowItem.cat);
                    }
                    if (Strings.FindBlock("<SD:", "_>", ref logicCell, out styleBlock, out styleDefinition))
                    {
                        StyleApplyToRow(labelRanges, styleDefinition, ref rowItem.cat);
                    }
                }

                // Header lines get bold medium labels unless the logic cell gives its own <SD:
                // style.
                if (logicCell.Contains("<CT:HEADER_>") && logicCell.Contains("<SD:") == false) // bold headings
                {
                    StyleApplyToRow(labelRanges, "BOLD,MEDIUM", ref rowItem.cat);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns the logic cell text only when processing is active and the cell at colIndex
        /// holds a string. In every other case, including an exception such as an out-of-range
        /// index, it returns "".
        /// </summary>
        private string GetCellLogicBuffer(Query.Data.RowItem rowItem)
        {
            try
            {
                if (active && rowItem.cell[colIndex].value != null && rowItem.cell[colIndex].value is string)
                {
                    return rowItem.cell[colIndex].value.ToString();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Turns a style list such as "BOLD LARGE" into range directives appended to rowCat. Only
        /// tokens in the allowed list are used, and any other word is ignored. Does nothing when
        /// either the ranges or the list is empty.
        /// </summary>
        private void StyleApplyToRow(string rangeCodes, string formatList, ref string rowCat)
        {
            try
            {
                if (rangeCodes.Length == 0 || formatList.Trim().Length == 0) return;

                string stlyeList = "BOLD,ITALIC,LINE,LINE1,LINE2,LINE_T1,LINE_T2,LINE_B1,LINE_B2,LINE_TB1,LINE_TB2";
                // The size names are upper-cased so they can be compared with the upper-cased
                // format list.
                stlyeList = stlyeList + ",xx-small,x-small,small,medium,xxx-large,xx-large,x-large,large".ToUpper();

                if (formatList.Contains("BACK"))
                {
                    // Colour tokens are added only when the list mentions BACK or FONT. DARK and
                    // LIGHT variants join the name with no underscore, as in BACK_DARKRED. GREY is
                    // changed to GRAY before matching.
                    string styleBackColors = ",BLACK,WHITE,RED,BLUE,PURPLE,YELLOW,CYAN,GREEN,PINK,GRAY,ORANGE,BROWN";
                    stlyeList = stlyeList + styleBackColors.Replace(",", ",BACK_");
                    if (formatList.Contains("BACK_DARK")) stlyeList = stlyeList + styleBackColors.Replace(",", ",BACK_DARK");
                    if (formatList.Contains("BACK_LIGHT")) stlyeList = stlyeList + styleBackColors.Replace(",", ",BACK_LIGHT");
                    if (formatList.Contains("GREY")) formatList = formatList.Replace("GREY", "GRAY");
                }
                if (formatList.Contains("FONT"))
                {
                    string styleFontColors = ",BLACK,WHITE,RED,BLUE,PURPLE,YELLOW,CYAN,GREEN,PINK,GRAY,ORANGE,BROWN";
                    stlyeList = stlyeList + styleFontColors.Replace(",", ",FONT_");
                    if (formatList.Contains("FONT_DARK")) stlyeList = stlyeList + styleFontColors.Replace(",", ",FONT_DARK");
                    if (formatList.Contains("FONT_LIGHT")) stlyeList = stlyeList + styleFontColors.Replace(",", ",FONT_LIGHT");
                    if (formatList.Contains("GREY")) formatList = formatList.Replace("GREY", "GRAY");
                }
                // COLLAPSE and EXPAND accept plain, UP, DOWN and STOP forms, each optionally with
                // a level from 1 to 5, such as COLLAPSE_UP_3.
                if (formatList.Contains("COLLAPSE"))
                {
                    stlyeList += ",COLLAPSE,COLLAPSE_UP,COLLAPSE_DOWN,COLLAPSE_STOP";
                    for (int i = 1; i <= 5; i++)
                    {
                        stlyeList += ",COLLAPSE_#,COLLAPSE_UP_#,COLLAPSE_DOWN_#,COLLAPSE_STOP_#".Replace("#", i.ToString());
                    }

                }
                if (formatList.Contains("EXPAND"))
                {
                    stlyeList += ",EXPAND,EXPAND_UP,EXPAND_DOWN,EXPAND_STOP";
                    for (int i = 1; i <= 5; i++)
                    {
                        stlyeList += ",EXPAND_#,EXPAND_UP_#,EXPAND_DOWN_#,EXPAND_STOP_#".Replace("#", i.ToString());
                    }
                }

                // Normalises the list to upper case with commas around every token. For example,
                // "bold + italic" becomes ",BOLD,,,ITALIC,", so ",BOLD," and ",ITALIC," both
                // match.
                formatList = "," + formatList.ToUpper().Replace("  ", " ").Replace(" ", ",").Replace("+", ",") + ",";
                foreach (string value in stlyeList.Split(new char[] { ',' }))
                {
                    if (formatList.Contains("," + value + ","))
                    {
                        string applyFormatToRow = "";

                        if (value.Equals("BOLD"))
                        {
                            // Each bracket pair in rangeCodes becomes one directive. For example,
                            // "[0,1][3,4]" with BOLD gives "fweight[0,1]=bold|fweight[3,4]=bold"
                            // once the leading "|" is dropped.
                            applyFormatToRow = rangeCodes.Replace("[", "|fweight[").Replace("]", "]=bold");
                        }
                        else if (value.Equals("ITALIC"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fstyle[").Replace("]", "]=italic");
                        }
                        else if (value.StartsWith("LINE"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|lstyle[").Replace("]", "]=" + value.ToLower());
                        }
                        else if (value.Equals("XX-SMALL"))
                        {
                            // Named sizes map to points: XX-SMALL 5, X-SMALL 7, SMALL 8, MEDIUM 9,
                            // LARGE 10, X-LARGE 12, XX-LARGE 14, XXX-LARGE 18.
                            applyFormatToRow = rangeCodes.Replace("[", "|fsize[").Replace("]", "]=5pt");
                        }
                        else if (value.Equals("X-SMALL"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fsize[").Replace("]", "]=7pt");
                        }
                        else if (value.Equals("SMALL"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fsize[").Replace("]", "]=8pt");
                        }
                        else if (value.Equals("MEDIUM"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fsize[").Replace("]", "]=9pt");
                        }
                        else if (value.Equals("XXX-LARGE"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fsize[").Replace("]", "]=18pt");
                        }
                        else if (value.Equals("XX-LARGE"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fsize[").Replace("]", "]=14pt");
                        }
                        else if (value.Equals("X-LARGE"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fsize[").Replace("]", "]=12pt");
                        }
                        else if (value.Equals("LARGE"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fsize[").Replace("]", "]=10pt");
                        }
                        else if (value.StartsWith("BACK_"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|bcolor[").Replace("]", "]=" + value.Replace("BACK_", "").ToLower());
                        }
                        else if (value.StartsWith("FONT_"))
                        {
                            applyFormatToRow = rangeCodes.Replace("[", "|fcolor[").Replace("]", "]=" + value.Replace("FONT_", "").ToLower());
                        }
                        else if (value.StartsWith("EXPAND"))
                        {
                            // EXPAND and COLLAPSE directives apply to the whole row, not to
                            // ranges. The direction defaults to Up, and the first digit 1–5 in the
                            // token sets the level, which defaults to 1. For example,
                            // "EXPAND_DOWN_3" gives "expandDown=3" and "EXPAND" gives
                            // "expandUp=1".
                            if (value.Contains("STOP")) applyFormatToRow = "expandStop";
                            else if (value.Contains("UP")) applyFormatToRow = "expandUp";
                            else if (value.Contains("DOWN")) applyFormatToRow = "expandDown";
                            else applyFormatToRow = "expandUp";
                            for (int i = 1; i <= 5; i++)
                            {
                                if (value.Contains(i.ToString()))
                                {
                                    applyFormatToRow = applyFormatToRow + "=" + i.ToString();
                                    break;
                                }
                            }

                            if (!applyFormatToRow.Contains("=")) applyFormatToRow += "=1";
                        }
                        else if (value.StartsWith("COLLAPSE"))
                        {
                            if (value.Contains("STOP")) applyFormatToRow = "collapseStop";
                            else if (value.Contains("UP")) applyFormatToRow = "collapseUp";
                            else if (value.Contains("DOWN")) applyFormatToRow = "collapseDown";
                            else applyFormatToRow = "collapseUp";
                            for (int i = 1; i <= 5; i++)
                            {
                                if (value.Contains(i.ToString()))
                                {
                                    applyFormatToRow = applyFormatToRow + "=" + i.ToString();
                                    break;
                                }
                            }

                            if (!applyFormatToRow.Contains("=")) applyFormatToRow += "=1";
                        }

                        if (applyFormatToRow.Length > 0)
                        {
                            // Under App.AppID.Cache every size goes up by 2pt. The replacements
                            // run from largest to smallest, so a value already raised is not
                            // raised again; for example, 12pt becomes 14pt only after the
                            // 14pt-to-16pt step has already run.
                            if (App.ID == App.AppID.Cache)
                            {
                                if (applyFormatToRow.Contains("pt"))
                                {
                                    applyFormatToRow = applyFormatToRow.Replace("18pt", "20pt").Replace("14pt", "16pt").Replace("12pt", "14pt").Replace("10pt", "12pt").Replace("9pt", "11pt").Replace("8pt", "10pt").Replace("7pt", "9pt").Replace("5pt", "7pt");
                                }
                            }
                            if (applyFormatToRow.StartsWith("|")) applyFormatToRow = Strings.MidZ(applyFormatToRow, 1, applyFormatToRow.Length);

                            // Skips a directive whose text is already in rowCat, which keeps
                            // repeated calls from adding duplicates. The first directive opens a
                            // "_format:" section and each later one is joined with "|".
                            if (rowCat.Contains(applyFormatToRow) == false)
                            {
                                if (rowCat.Contains("_format:") == false)
                                {
                                    rowCat = rowCat + "_format:" + applyFormatToRow;
                                }
                                else
                                {
                                    rowCat = rowCat + "|" + applyFormatToRow;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
