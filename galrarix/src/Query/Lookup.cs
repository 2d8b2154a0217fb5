/*
 * Builds the list of candidate values offered for one filter of a query, and returns it as a
 * lookup query item whose results are filled either by running a derived query or by generating
 * rows in memory. Execute resets per-call state and calls ExecuteRecursive. That method clones the
 * query, reads option hints, resolves parameter placeholders and validates through one shared
 * Process instance. It then picks one source for the rows: a system pseudo-field that lists the
 * query's outputs, a custom pick list, an attached sub-query, generated period/date/time values
 * (ExuecuteFunction), a fixed value list, or a new query built from the field's lookup category.
 * Inheritance lookups call ExecuteRecursive again with a depth counter shared by ref and capped at
 * five levels. State persists on the instance between calls, notably _orginalQueryItem, which only
 * the first call sets, and the result flags such as filterWasFixedLookup; ReadRowStream and Close
 * then forward to the same Process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace galrarix.Query
{
    /// <summary>
    /// Public fields form two groups: switches that callers set before Execute and that are read
    /// during ExecuteRecursive and PrepareTargetFilter (clear mode, split mode, strict options, row
    /// limits), and outputs written during a run that callers read afterwards
    /// (filterWasFixedLookup, filterWasFunctionSet, lookupCategoryWas, hierarchy column positions,
    /// lookupOptionsBuffer).
    /// </summary>
    public class Lookup
    {
        /// <summary>
        /// Core handed to every Process built here, and used for form-designer model sync,
        /// security-role and filter-map cache loading, and global setting lookups.
        /// </summary>
        galrarix.Core _core;
        /// <summary>
        /// One Process reused for every validation and execution this instance performs. Its
        /// lookupMode, resolver, parameter list, code path and super-field flag are set from this
        /// class before it validates or executes, so those values carry over from one call to the
        /// next on the same instance.
        /// </summary>
        Process _queryProcess;
        /// <summary>
        /// Read only in PrepareTargetFilter: when set, and the super-field refresh case does not
        /// apply, the target filter appended to the lookup query is rewritten to All with a single
        /// &lt;ALL&gt; value, so the full list comes back.
        /// </summary>
        public bool _lookupClearMode = false;
        /// <summary>
        /// When true, the step just before execution (unless filter maps are skipped) blanks the
        /// first value of the lookup query's second filter when its first filter is not an In
        /// filter; with an In filter it turns off filter-map rows instead.
        /// </summary>
        public bool _lookupSuperFieldValuesGet = false;
        /// <summary>
        /// The query the lookup was first requested for. Every entry point assigns it only while it
        /// is still null, so the first call fixes it for the life of the instance. It seeds the
        /// resolver, supplies values for {/...} parameters and hint options, and gives the culture
        /// for custom period formats.
        /// </summary>
        public Query.Command.Item _orginalQueryItem = null;
        /// <summary>
        /// Start position for a substring lookup, recorded by ExuecuteFunction when the target
        /// filter's calc function is SubString and reset to -1 by Execute. A value of 0 or more
        /// makes the FieldList branch put a SubString calc on the first output instead of reading
        /// the filter attributes.
        /// </summary>
        public int _substringStart = -1;
        /// <summary>
        /// Length partner of _substringStart, set and reset together with it; -1 means no substring
        /// is pending.
        /// </summary>
        public int _substringLength = -1;

        /// <summary>
        /// Clone of the target filter taken at call depth 1, so nested inheritance calls keep
        /// working against the outermost filter the user edited. Later steps read its operator,
        /// values and attributes for like-mode, trimming, filter-map skipping and
        /// code-to-description rewriting.
        /// </summary>
        public Query.Command.FilterItem _lookupTargetFilterItem = null;
        public bool _filterToMode = false;
        /// <summary>
        /// When true, the matching filter of the lookup query is replaced by the values of
        /// _lookupTargetFilterItem just before execution, with the operator mapped to In, NotIn,
        /// IsLike or Equal, so the query returns the rows for the chosen codes rather than a browse
        /// list.
        /// </summary>
        public bool _filterCodeToDescGetMode = false;
        /// <summary>
        /// Split mode, also switched on by a &lt;LookupFilterSplit&gt; hint. It widens generated
        /// year and period ranges, adds quarter-hour rows to time lists, skips most strict value
        /// comparisons, and turns an Equal target into All when building sub-query filters.
        /// </summary>
        public bool filterSplitMode = false;
        /// <summary>
        /// Strict mode, also switched on by a &lt;LookupFilterStrict&gt; hint. Generated lists and
        /// value lists then keep only entries that pass the target filter's operator and values,
        /// and date and period filters go through the generated-list path even without a calc
        /// function.
        /// </summary>
        public bool filterOptionsEnforce = false;
        /// <summary>
        /// Reset at the start of every ExecuteRecursive call and set when rows were built in memory
        /// from a fixed source (pick list, value list, output-list pseudo-fields) rather than by
        /// running a query.
        /// </summary>
        public bool filterWasFixedLookup = false;
        /// <summary>
        /// Reset at the start of every ExecuteRecursive call and set by ExuecuteFunction once it
        /// has generated period, date or time rows.
        /// </summary>
        public bool filterWasFunctionSet = false;
        /// <summary>
        /// When true, PrepareTargetFilter copies filterUseTop and filterUseTopPercent onto the
        /// lookup query and ignores the top value of the field's lookup definition.
        /// </summary>
        public bool filterUseTopAsDefined = false;
        /// <summary>
        /// In the period branch, a true value keeps a single period when start equals end instead
        /// of widening the range backwards.
        /// </summary>
        public bool dynamicColumnsMode = false;
        /// <summary>
        /// Row cap applied by PrepareTargetFilter only while filterUseTopAsDefined is true.
        /// </summary>
        public int filterUseTop = 0;
        /// <summary>
        /// Percent flag paired with filterUseTop under the same condition.
        /// </summary>
        public bool filterUseTopPercent = false;

        /// <summary>
        /// Set by a &lt;WritebackContext/&gt; hint on the incoming query and not cleared by this
        /// class, so once set it stays true for later calls on the instance. It makes {/...}
        /// parameters take the raw filter value whatever the operator, and it is stamped on the
        /// lookup query's hints.
        /// </summary>
        bool writebackMode = false;
        /// <summary>
        /// Row limit from a &lt;LookupRowLimit:n/&gt; hint on the original query. Values below 10
        /// are stored as -1, and only values of 10 or more are applied as the lookup query's top,
        /// with percent turned off.
        /// </summary>
        public int _rowLimitOverride = -1;
        /// <summary>
        /// True when the target filter's code path has no '/', which marks a super-field lookup.
        /// Execute resets it; it is also copied to the Process, and PrepareTargetFilter and the
        /// filter-map step read it.
        /// </summary>
        public bool _isSuperFieldLookup = false;

        /// <summary>
        /// Number of hierarchy level columns, counted in the Hierarchy branch as the link items
        /// after the first three.
        /// </summary>
        public int hierarchyColumnCount = 0;
        /// <summary>
        /// Output index of the first hierarchy level column, which is 3 whenever any are counted,
        /// and 0 when there are none.
        /// </summary>
        public int hierarchyColumnsStartAtIndex = 0;
        /// <summary>
        /// Caller-supplied URL text. It is searched for "&amp;flt&lt;code&gt;=" parameters when a
        /// {/code} placeholder has no matching filter in the original query.
        /// </summary>
        public string _lookupUrl = "";
        /// <summary>
        /// Reports which lookup source produced the rows. It is reset to Auto on each
        /// ExecuteRecursive call, and the fixed-list branches set it to FieldList.
        /// </summary>
        public galrarix.Schema.Field.ItemLookupCategory lookupCategoryWas = galrarix.Schema.Field.ItemLookupCategory.Auto;
        /// <summary>
        /// Extra option text for the caller. It is reset on each call and set to a LazyLoadNodes
        /// marker by lazy-loading hierarchy lookups.
        /// </summary>
        public string lookupOptionsBuffer = "";
        /// <summary>
        /// Parameter text for the lookup, taken from a &lt;LookupParams&gt; hint or from the
        /// field's lookup parmList. Its {=...} and {/...} placeholders are resolved in
        /// ExecuteRecursive before it is handed to the Process. Execute clears it, but deeper
        /// recursive calls keep the outer value because they only fill it when it is empty.
        /// </summary>
        string lookupParmList = "";
        /// <summary>
        /// Code path of the target filter at call depth 1, cleared by Execute. It selects the
        /// system pseudo-field branches (/__sysFldOutput..., /__sysFldTableRedirect) and is passed
        /// to the Process for the lookup run.
        /// </summary>
        string _lookupCodePath = "";

        public Lookup(galrarix.Core core, bool testMode)
        {
            // Process gets the same core. testMode is only forwarded to it.
            _core = core;
            _queryProcess = new Process(_core);
            _queryProcess.testMode = testMode;
        }

        public Lookup(galrarix.Core core)
        {
            // Same as the other constructor, but the Process keeps its own default testMode.
            _core = core;
            _queryProcess = new Process(_core);
        }


        public Query.Command.FilterItem GetFilterItemFromIndex(Query.Command.Item queryItem, int filterIndex)
        {
            // Any entry point may be the first call on the instance, so each one records the query
            // as the original if none has been kept yet.
            if (_orginalQueryItem == null)
            {
                _orginalQueryItem = queryItem;
            }
            // An index at or past the end fails. For example, with 3 filter items, filterIndex 3
            // gives 3 < 4, so the query gets an Error status and null is returned; callers treat
            // null as failure.
            if (queryItem.filter.items.Count < filterIndex + 1)
            {
                queryItem.status = new Status.Item(Status.Category.Error,
                              "", "Invalid filterIndex"
                             + "\r\n" + queryItem.productCode,
                              GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                return null;
            }
            // Returns the filter item inside queryItem itself, so changes the caller makes to it
            // also change that query.
            return queryItem.filter.items[filterIndex];
        }



        ///<summary>
        ///Return true if query and filter was ok. Its just a filter check.
        ///</summary> 
        public bool Validate(Guid userSessionID, Query.Command.Item queryItem, int filterIndex
                                , out galrarix.Query.Command.Item lookupQueryItem)
        {
            // The out item is created first so it is non-null on every early return; a successful
            // run replaces it with the lookup query that ExecuteRecursive builds.
            lookupQueryItem = new Query.Command.Item();
            // Lookup-level validation and later execution run with the Process in lookup mode.
            _queryProcess.lookupMode = true;
            if (_orginalQueryItem == null)
            {
                _orginalQueryItem = queryItem;
            }

            // The resolver is created once, from the first query seen, and then reused. Its seed
            // is pointed back at the original query on every call, so placeholders resolve against
            // the outer query even when queryItem is a derived one.
            if (_queryProcess._resolver == null)
            {
                _queryProcess._resolver = new galrarix.Library.Resolver(queryItem);
            }
            _queryProcess._resolver._seedQueryItem = _orginalQueryItem;


            // Process validation at Lookup level comes first. When it fails, false is returned
            // straight away and queryItem.status is left as the Process set it.
            if (!_queryProcess.Validate(userSessionID, queryItem, ValidLevel.Lookup, filterIndex, ValidDetails.None))
            {
                return false;
            }
            // A query without a filter collection cannot have a target filter, so it is reported
            // as an invalid index.
            if (queryItem.filter.items == null)
            {
                queryItem.status = new Status.Item(Status.Category.Error,
                              "", "no filter values so invaid filterIndex"
                             + "\r\n" + queryItem.productCode,
                             GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                return false;
            }
            // Accepted range is -1 to Count-1. Any other value sets an Error status naming the
            // product code.
            if (filterIndex < -1 || filterIndex > queryItem.filter.items.Count - 1)
            {
                queryItem.status = new Status.Item(Status.Category.Error,
                              "", "Invalid filterIndex"
                             + "\r\n" + queryItem.productCode,
                              GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                return false;
            }
            // -1 asks only for the query-level check, so no lookup query is built and
            // lookupQueryItem stays empty.
            if (filterIndex == -1)
            {
                return true;
            }
            // A fresh counter is used because this is a top-level call. Unlike Execute, this path
            // does not reset lookupParmList, _lookupCodePath or the substring fields first.
            int callDepth = 0;
            // suppressExecute is true, so the lookup query is built and validated as far as
            // ExecuteRecursive goes, but the query-running branches return before executing. The
            // result says only whether the filter can be looked up.
            return ExecuteRecursive(userSessionID, queryItem, filterIndex, false, false, ref callDepth, out lookupQueryItem, true);
        }





        ///<summary>
        ///Return true if query and filter was ok. Its just a filter check.
        ///</summary> 
        public bool Validate(Guid userSessionID, Query.Command.Item queryItem, int filterIndex
                                , out Query.Command.FilterItem filterItem)
        {
            // The out filter stays null on every failure path and for index -1.
            filterItem = null;
            if (_orginalQueryItem == null)
            {
                _orginalQueryItem = queryItem;
            }
            // Same lookup-mode, resolver and seed set-up as the other Validate overload, so both
            // leave the Process in the same state.
            _queryProcess.lookupMode = true;

            if (_queryProcess._resolver == null)
            {
                _queryProcess._resolver = new galrarix.Library.Resolver(queryItem);
            }
            _queryProcess._resolver._seedQueryItem = _orginalQueryItem;
            // ExecuteRecursive calls this after cloning or re-targeting a query, so that its local
            // target filter points at the item inside the freshly validated clone.
            if (!_queryProcess.Validate(userSessionID, queryItem, ValidLevel.Lookup, filterIndex, ValidDetails.None))
            {
                return false;
            }
            if (queryItem.filter.items == null)
            {
                queryItem.status = new Status.Item(Status.Category.Error,
                              "", "no filter values so invaid filterIndex"
                             + "\r\n" + queryItem.productCode,
                             GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                return false;
            }
            // Same -1 to Count-1 range rule as the other overload.
            if (filterIndex < -1 || filterIndex > queryItem.filter.items.Count - 1)
            {
                queryItem.status = new Status.Item(Status.Category.Error,
                              "", "Invalid filterIndex"
                             + "\r\n" + queryItem.productCode,
                              GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                return false;
            }
            if (filterIndex == -1)
            {
                return true;
            }
            // Returns the live item of queryItem, not a copy. Callers then modify it and add it to
            // lookup queries.
            filterItem = queryItem.filter.items[filterIndex];
            return true;
        }



        /// <summary>
        /// Builds the candidate rows in memory for filters with a date-part calc function, and for
        /// date and period filters in strict mode, instead of querying the data. It returns false,
        /// meaning the caller should carry on with a normal lookup, for a SubString function (whose
        /// parameters it records) and for functions it does not handle. On success lookupQueryItem
        /// holds one output for the target code path and a MainDetails carrying the generated
        /// results.
        /// </summary>
        private bool ExuecuteFunction(Query.Command.Objects.MainDetails lookupQueryItemMainDetails
                                        , Query.Command.Item lookupQueryItem
                                        , Query.Command.FilterItem lookupTargetFilterItem)
        {
            Query.Command.OutputItem outputItem;
            // Loop bounds for the date-part cases. Despite the names, iEnd holds the first or
            // upper value and iStart the lower bound or stop value, and iStep gives the direction
            // used by the quarter and month loops.
            int iStart = 0;
            int iEnd = 0;
            int iStep = 1;
            // Caption of the single result column; each calc-function case replaces it with
            // localised text.
            string newColumnHeading = "?";
            string valueStart = "";
            string valueEnd = "";
            // A single value serves as both start and end, so later range logic always has both
            // bounds.
            if (lookupTargetFilterItem.items.Count >= 1)
            {
                valueStart = lookupTargetFilterItem.items[0].value.ToString();
                valueEnd = valueStart;
            }
            // With two or more values, the second is the end. For In, the last value is used if it
            // is non-empty. For example, In ["2012/001","","2012/006"] gives start 2012/001 and
            // end 2012/006. A blank end still falls back to the start.
            if (lookupTargetFilterItem.items.Count > 1)
            {
                valueEnd = lookupTargetFilterItem.items[1].value.ToString();
                if (lookupTargetFilterItem.op == Command.FilterOperator.In)
                {
                    string s = lookupTargetFilterItem.items[lookupTargetFilterItem.items.Count - 1].value.ToString();
                    if (s.Length > 0)
                    {
                        valueEnd = s;
                    }
                }
                if (valueEnd.Trim().Length == 0 && valueStart.Length > 0)
                {
                    valueEnd = valueStart;
                }
            }

            // Range text "a..b" in one value is split here. For a single value "2010..2012", start
            // becomes "2010" and end (a copy of start) becomes the up to 100 characters after
            // "..", which is "2012".
            if (valueStart.Contains(".."))
            {
                valueStart = galrarix.Library.Strings.MidZ(valueStart, 0, valueStart.IndexOf(".."));
            }
            if (valueEnd.Contains(".."))
            {
                valueEnd = galrarix.Library.Strings.MidZ(valueEnd, valueEnd.IndexOf("..") + 2, 100);
            }

            // Period branch. Values are handled as seven-digit integers, four digits of year
            // followed by three of period, walked one period at a time.
            if (lookupTargetFilterItem != null && lookupTargetFilterItem._dataType == Schema.Field.CalDataType.Period)
            {
                galrarix.Library.ResolverPeriods periods = new galrarix.Library.ResolverPeriods(lookupQueryItemMainDetails.LocalizationGet()
                                                                        , lookupQueryItemMainDetails.LanguageCode());
                // Product-specific period settings from the query and the target filter's details
                // are applied before any value is resolved.
                periods.ProductOverridesSet(lookupQueryItem, lookupQueryItemMainDetails.product, null, lookupTargetFilterItem.details);
                // A custom period format supplies its own financial-year start month. Otherwise
                // the override is 0, and the next-year rule for a missing end does not apply.
                if (lookupTargetFilterItem.attributes.PeriodCustomFormatActive())
                {
                    periods._overridePeriodStartMonthFilterDefault = lookupTargetFilterItem.attributes.PeriodCustomFormatFinYearStartGet();
                }
                else
                {
                    periods._overridePeriodStartMonthFilterDefault = 0;
                }

                // ResolverPeriods turns the start text into an integer result, which is padded to
                // seven digits and split 4+3. A result of 2012003 becomes "2012/003", and
                // ValPeriod then turns that text back into an integer.
                periods.Calculate(valueStart, lookupQueryItemMainDetails.userSession.cultureCode);
                valueStart = String.Format("{0:0000000}", periods.result);
                valueStart = galrarix.Library.Strings.MidZ(valueStart.ToString(), 0, 4) + "/" +
                            galrarix.Library.Strings.MidZ(valueStart.ToString(), 4, 3);


                // The end value goes through the same resolve, pad and split steps. A zero from
                // ValPeriod counts as missing below.
                periods.Calculate(valueEnd, lookupQueryItemMainDetails.userSession.cultureCode);
                valueEnd = String.Format("{0:0000000}", periods.result);
                valueEnd = galrarix.Library.Strings.MidZ(valueEnd.ToString(), 0, 4) + "/" +
                           galrarix.Library.Strings.MidZ(valueEnd.ToString(), 4, 3);
                int pStart = galrarix.Library.Data.ValPeriod(valueStart);
                int pEnd = galrarix.Library.Data.ValPeriod(valueEnd);

                // A new result set with one string column replaces any earlier results on the
                // details object; rows are appended by the loop below.
                lookupQueryItemMainDetails.dataResults = new Query.Data.Results();
                lookupQueryItemMainDetails.dataResults.column.Add(new Query.Data.ColumnItem("", newColumnHeading, Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "code"));
                lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Period");

                bool pMissingStartWasSet = false;
                // Missing end: the last period of the current year, or of next year when the
                // financial year starts after month 1. The number is built as year + "0" +
                // periodMax, so periodMax 12 gives yyyy012.
                if (pEnd == 0)
                {
                    if (periods._overridePeriodStartMonthFilterDefault > 1)
                    {// Next year
                        pEnd = galrarix.Library.Data.ValInt((DateTime.Now.Year + 1) + "0" + periods.periodMax.ToString().Trim());
                    }
                    else
                    {// Current year
                        pEnd = galrarix.Library.Data.ValInt((DateTime.Now.Year + "0" + periods.periodMax.ToString().Trim()));
                    }
                }
                // For > and >= the end is pushed five years later (adding 5000 to yyyyPPP adds 5
                // to the year part), so the list stays open past the entered value.
                if (lookupTargetFilterItem.op == Query.Command.FilterOperator.GreaterEqual || lookupTargetFilterItem.op == Query.Command.FilterOperator.Greater)
                {// Open end to be sure
                    pEnd = pEnd + 5000;

                }
                // Missing start: five years before the end. The flag makes the finished list come
                // out newest first.
                if (pStart == 0)
                {//Missing start, go back from the end
                    pStart = pEnd - 5000;
                    pMissingStartWasSet = true;
                }
                // Equal start and end would give one row, so the range is widened backwards: five
                // years in split mode, otherwise two years with newest-first ordering. In
                // dynamic-columns mode the single period is kept.
                if (pStart == pEnd && dynamicColumnsMode == false)
                {// Same period? Add a dynmic year of possibilites. Dynamic columns, only use 1 period in this case.
                    if (filterSplitMode)
                    {
                        pStart = pEnd - 5000;
                    }
                    else
                    {
                        pStart = pEnd - 2000;
                        pMissingStartWasSet = true;
                    }
                }
                // Split mode, except with < and <=, extends the end to the last period of its
                // year. pEnd 2012003 with periodMax 12 has period part 3 < 12, so it becomes
                // "2012"+"0"+"12" = 2012012.
                if (lookupTargetFilterItem.op != Query.Command.FilterOperator.Less
                    && lookupTargetFilterItem.op != Query.Command.FilterOperator.LessEqual
                    && galrarix.Library.Data.ValInt(galrarix.Library.Strings.Right(pEnd.ToString(), 3)) < periods.periodMax
                    && filterSplitMode)
                {
                    pEnd = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(pEnd.ToString(), 0, 4) + "0" + periods.periodMax.ToString().Trim());
                }

                // Display width comes from the SQL length of the field behind the target filter: 9
                // keeps the three-digit period part, any other value shows two digits.
                int formatLength = 6;
                if (lookupTargetFilterItem.details != null
                    && lookupTargetFilterItem.details is Query.Command.Objects.ItemDetails)
                {
                    formatLength = ((Query.Command.Objects.ItemDetails)lookupTargetFilterItem.details).field.sql.length;

                }

                // Floor for the start, which keeps the walk from starting at year 0 after the
                // five-year subtractions.
                if (pStart < 1940001)
                {
                    pStart = 1940001;
                }

                // Highest period number allowed in a year before the walk rolls over: the larger
                // of the start's and end's period parts, raised to periodMax. Start 2010001, end
                // 2012012, periodMax 12 gives 12.
                int pRangeStartMonth = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(String.Format("{0:0000000}", pStart), 4, 3));
                int pRangeEndMonth = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(String.Format("{0:0000000}", pEnd), 4, 3));
                if (pRangeEndMonth > pRangeStartMonth)
                {
                    pRangeStartMonth = pRangeEndMonth;
                }
                if (pRangeStartMonth < periods.periodMax)
                {
                    pRangeStartMonth = periods.periodMax;
                }
                int pStartYear = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(pStart.ToString(), 0, 4));
                int pEndYear = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(pEnd.ToString(), 0, 4));
                // Bounds for the strict-mode comparison in the loop, in unformatted integer text.
                string fltStart = pStart.ToString();
                string fltEnd = pEnd.ToString();


                // For < and <= both bounds are the end value, so CompareValues tests each period
                // against that single value.
                if (lookupTargetFilterItem.op == Query.Command.FilterOperator.Less
                    || lookupTargetFilterItem.op == Query.Command.FilterOperator.LessEqual)
                {
                    {
                        fltStart = fltEnd;

                    }

                }

                // A custom period format is only built when the filter attributes ask for one.
                // Culture comes from the original query's details, whichever of the two details
                // types it carries, and any failure leaves the formatter without a culture.
                Query.Command.OutputFormatPeriod doFmt = null;
                if (lookupTargetFilterItem.attributes.PeriodCustomFormatActive())
                {
                    doFmt = new Query.Command.OutputFormatPeriod();
                    doFmt.format = lookupTargetFilterItem.attributes.PeriodCustomFormatGet();
                    doFmt.yearStart = lookupTargetFilterItem.attributes.PeriodCustomFormatFinYearStartGet();
                    try
                    {
                        if (_orginalQueryItem.details is Query.Editor.MainDetails)
                        {
                            Query.Editor.MainDetails dts = _orginalQueryItem.details as Query.Editor.MainDetails;
                            doFmt.culture = dts.languageCode;
                        }
                        else
                        if (_orginalQueryItem.details is Query.Command.Objects.MainDetails)
                        {
                            Query.Command.Objects.MainDetails dts = _orginalQueryItem.details as Query.Command.Objects.MainDetails;
                            doFmt.culture = dts.LanguageCode();
                        }
                    }
                    catch
                    { }
                }




                // Walks every integer from start to end. When the period part passes the yearly
                // maximum, p jumps to the first period of the next year, /001 or /000 when periods
                // start at zero. With a limit of 12, p = 2010013 becomes 2011001, and the loop's
                // p++ continues from there.
                for (int p = pStart; p <= pEnd; p++)
                {
                    string sP = String.Format("{0:0000000}", p);
                    if (galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(sP.ToString(), 4, 3)) > pRangeStartMonth)
                    {
                        string adj = "/001";
                        if (periods.overridePeriodStartIsZero)
                        {
                            adj = "/000";
                        }
                        p = galrarix.Library.Data.ValPeriod((galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(sP.ToString(), 0, 4)) + 1) + adj);
                        sP = String.Format("{0:0000000}", p);
                    }

                    // Width 9 renders 2012003 as "2012/003". Otherwise characters 5 and 6 are
                    // used, giving "2012/03".
                    if (formatLength == 9)
                    {
                        sP = galrarix.Library.Strings.MidZ(sP.ToString(), 0, 4) + "/" +
                                      galrarix.Library.Strings.MidZ(sP.ToString(), 4, 3);
                    }
                    else
                    {
                        sP = galrarix.Library.Strings.MidZ(sP.ToString(), 0, 4) + "/" +
                             galrarix.Library.Strings.MidZ(sP.ToString(), 5, 2);

                    }

                    // A period is added when strict mode is off, when split mode is paired with an
                    // Equal filter, or when CompareValues accepts it between fltStart and fltEnd.
                    if (filterOptionsEnforce == false
                            || (filterSplitMode == true && lookupTargetFilterItem.op == Query.Command.FilterOperator.Equal)
                        || galrarix.Query.Library.Filter.CompareValues(lookupTargetFilterItem.op, fltStart, fltEnd, p.ToString(), true))
                    {
                        Query.Data.RowItem rowItem = new Query.Data.RowItem();
                        // The custom formatter only changes the displayed text; the comparison
                        // above has already used the raw integer.
                        if (doFmt != null)
                        {
                            sP = doFmt.GetText(sP);
                        }
                        rowItem.Add(sP);
                        lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                    }
                }
                filterWasFunctionSet = true;
                // When the start was synthesised, the ascending list is copied in reverse so the
                // newest period is shown first.
                if (pMissingStartWasSet)
                {//Reverse and display from earliest date to oldest
                    Query.Data.RowList rowList = new galrarix.Query.Data.RowList();
                    for (int r = lookupQueryItemMainDetails.dataResults.row.items.Count - 1; r >= 0; r--)
                    {
                        rowList.Add(lookupQueryItemMainDetails.dataResults.row.items[r]);
                    }
                    lookupQueryItemMainDetails.dataResults.row = rowList;
                }
            }
            else
            {
                // Date branch. A session without culture information leaves the culture code empty
                // instead of failing the lookup.
                string cultureCode = "";
                try
                {
                    cultureCode = lookupQueryItemMainDetails.userSession.cultureCode;
                }
                catch
                {
                }

                // Values beginning with DATE are date expressions. ResolverDates evaluates them
                // and the result is rewritten as "yyyy-MM-dd HH:mm:ss" text for the steps below.
                if (valueStart.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                {
                    galrarix.Library.ResolverDates resolverDates = new galrarix.Library.ResolverDates();
                    resolverDates.Calculate(valueStart, true, cultureCode, false);
                    valueStart = String.Format("{0:yyyy-MM-dd HH:mm:ss}", resolverDates.result);
                }
                if (valueEnd.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                {
                    galrarix.Library.ResolverDates resolverDates = new galrarix.Library.ResolverDates();
                    resolverDates.Calculate(valueEnd, true, cultureCode, false);
                    valueEnd = String.Format("{0:yyyy-MM-dd HH:mm:ss}", resolverDates.result);
                }

                if (lookupTargetFilterItem != null)
                {
                    // Plain whole numbers from 1 to 119999 with no slash or backslash are read as
                    // serial dates when IsDate accepts them, and are rewritten as yyyy-MM-dd.
                    // Other text is left for the calc-function handling below.
                    if (lookupTargetFilterItem._dataType == galrarix.Schema.Field.CalDataType.Date)
                    {
                        if (valueStart.Length > 0 && valueStart.Contains("/") == false && valueStart.Contains("\\") == false)
                        {
                            if (galrarix.Library.Data.ValInt(valueStart) > 0 && galrarix.Library.Data.ValInt(valueStart) < 120000)
                            {//1900-2000 serial date
                                if (galrarix.Library.Data.IsDate(valueStart, true, cultureCode))
                                {
                                    valueStart = String.Format("{0:yyyy-MM-dd}", galrarix.Library.Data.ValDate(valueStart, true, cultureCode));
                                }
                            }
                        }
                        if (valueEnd.Length > 0 && valueEnd.Contains("/") == false && valueEnd.Contains("\\") == false)
                        {
                            if (galrarix.Library.Data.ValInt(valueEnd) > 0 && galrarix.Library.Data.ValInt(valueEnd) < 120000)
                            {//1900-2000 serial date
                                if (galrarix.Library.Data.IsDate(valueEnd, true, cultureCode))
                                {
                                    valueEnd = String.Format("{0:yyyy-MM-dd}", galrarix.Library.Data.ValDate(valueEnd, true, cultureCode));
                                }
                            }
                        }
                    }
                    else
                    if (lookupTargetFilterItem._dataType == galrarix.Schema.Field.CalDataType.DateTime
                    || lookupTargetFilterItem._dataType == galrarix.Schema.Field.CalDataType.DateTime)
                    {
                        if (valueStart.Length > 0 && valueStart.Contains("/") == false && valueStart.Contains("\\") == false)
                        {
                            if (galrarix.Library.Data.ValInt(valueStart) > 0 && galrarix.Library.Data.ValInt(valueStart) < 120000)
                            {//1900-2000 serial date
                                if (galrarix.Library.Data.IsDate(valueStart, true, cultureCode))
                                {
                                    valueStart = String.Format("{0:yyyy-MM-dd HH:mm:ss}", galrarix.Library.Data.ValDateTime(valueStart, true, cultureCode));
                                }
                            }
                        }
                        if (valueEnd.Length > 0 && valueEnd.Contains("/") == false && valueEnd.Contains("\\") == false)
                        {
                            if (galrarix.Library.Data.ValInt(valueEnd) > 0 && galrarix.Library.Data.ValInt(valueEnd) < 120000)
                            {//1900-2000 serial date
                                if (galrarix.Library.Data.IsDate(valueEnd, true, cultureCode))
                                {
                                    valueEnd = String.Format("{0:yyyy-MM-dd HH:mm:ss}", galrarix.Library.Data.ValDateTime(valueEnd, true, cultureCode));
                                }
                            }
                        }
                    }
                }



                // The first switch sets the loop bounds and normalises the values for the calc
                // function; the second switch below generates the rows.
                galrarix.Query.Command.FilterCalcFunc fcFunc = lookupTargetFilterItem.attributes.GetCalFunction();
                switch (fcFunc)
                {
                    // SubString generates nothing here. The start and length are stored on the
                    // instance and false is returned, so the caller builds an ordinary lookup
                    // whose first output carries the substring calc.
                    case Command.FilterCalcFunc.SubString:
                        valueStart = "";
                        valueEnd = "";
                        int substringStart, substringLength;
                        if (lookupTargetFilterItem.attributes.GetCalFuncSubStringParms(out substringStart, out substringLength))
                        {
                            _substringStart = substringStart;
                            _substringLength = substringLength;
                        }
                        return false;

                    case Command.FilterCalcFunc.None:
                    case Command.FilterCalcFunc.DatePart:
                    case Command.FilterCalcFunc.DateYear:
                    case Command.FilterCalcFunc.DateYearQuarter:
                    case Command.FilterCalcFunc.DateYearMonth:
                    case Command.FilterCalcFunc.DateTime:
                        // Default year window is twelve years ago up to two years ahead, with iEnd
                        // as the upper year and iStart as the lower one.
                        iEnd = System.DateTime.Now.Year + 2;
                        iStart = System.DateTime.Now.Year - 10;
                        iStep = -1;
                        // Two five-character serial numbers are converted to formatted dates
                        // before the strict-mode year logic reads them.
                        if (valueStart.Length == 5 && valueEnd.Length == 5
                            && galrarix.Library.Data.IsDate(valueStart, true, cultureCode)
                            && galrarix.Library.Data.IsDate(valueEnd, true, cultureCode))
                        {//Serial numbers
                            object oStart = galrarix.Library.Data.ValDate(valueStart, true, cultureCode);
                            object oEnd = galrarix.Library.Data.ValDate(valueEnd, true, cultureCode);
                            valueStart = galrarix.Library.Strings.FormatObject(oStart);
                            valueEnd = galrarix.Library.Strings.FormatObject(oEnd);
                        }
                        // Strict mode starts from last year and this year, then narrows or moves
                        // the window using the filter values.
                        if (filterOptionsEnforce == true)
                        {
                            iEnd = System.DateTime.Now.Year;
                            iStart = System.DateTime.Now.Year - 1;

                            // An In filter holding two different valid dates sets the window to
                            // the years of those dates.
                            if (lookupTargetFilterItem.op == Query.Command.FilterOperator.In
                                && galrarix.Library.Data.IsDate(valueStart, false, cultureCode)
                                && galrarix.Library.Data.IsDate(valueEnd, false, cultureCode))
                            {
                                DateTime dtStart = galrarix.Library.Data.ValDate(valueStart, false, cultureCode);
                                DateTime dtEnd = galrarix.Library.Data.ValDate(valueEnd, false, cultureCode);
                                if (dtStart != dtEnd)
                                {//Between runing date
                                    iEnd = dtEnd.Year;
                                    iStart = dtStart.Year;
                                }
                            }




                            // Year-quarter text is normalised first, so the four-digit year tests
                            // below see the same form that the generated rows use.
                            if (lookupTargetFilterItem.attributes.GetCalFunction() == Command.FilterCalcFunc.DateYearQuarter)
                            {
                                if (galrarix.Library.Data.IsYearQuarter(valueStart, cultureCode))
                                {
                                    valueStart = galrarix.Library.Data.ValYearQuarter(valueStart, cultureCode);
                                }
                                if (galrarix.Library.Data.IsYearQuarter(valueEnd, cultureCode))
                                {
                                    valueEnd = galrarix.Library.Data.ValYearQuarter(valueEnd, cultureCode);
                                }
                            }
                            // A four-digit year of 1900 or later in the start value sets the upper
                            // bound, and one in the end value sets the lower bound. The swap
                            // matches the naming used throughout this method.
                            if (valueStart.Length == 4 && galrarix.Library.Data.IsInteger(valueStart) && galrarix.Library.Data.ValInt(valueStart) >= 1900)
                            {
                                iEnd = galrarix.Library.Data.ValInt(valueStart);
                            }
                            if (valueEnd.Length == 4 && galrarix.Library.Data.IsInteger(valueEnd) && galrarix.Library.Data.ValInt(valueEnd) >= 1900)
                            {
                                iStart = galrarix.Library.Data.ValInt(valueEnd);
                            }
                            // These two copies hold the years from the filter values, but in
                            // swapped roles: iEndInFilterValue is taken from the start value and
                            // iStartInFilterValue from the end value.
                            int iEndInFilterValue = iEnd;
                            int iStartInFilterValue = iStart;
                            if (galrarix.Library.Data.IsDate(valueStart, false, cultureCode)) { iEndInFilterValue = galrarix.Library.Data.ValDate(valueStart, false, cultureCode).Year; }
                            if (galrarix.Library.Data.IsDate(valueEnd, false, cultureCode)) { iStartInFilterValue = galrarix.Library.Data.ValDate(valueEnd, false, cultureCode).Year; }
                            // In split mode, values at most two years apart are ordered and then
                            // widened. DateYear goes from 20 years before to 3 after, and quarters
                            // and months from 5 before to 1 after, so a single 2012 under DateYear
                            // yields 1992 to 2015.
                            if (filterSplitMode)
                            {
                                if (iEndInFilterValue == iStartInFilterValue || Math.Abs(iStartInFilterValue - iEndInFilterValue) <= 2)
                                {//Only one filter value set like 2012, or date like, 15-JAN-2012 then expand on both sides
                                    if (iEndInFilterValue > iStartInFilterValue)
                                    {
                                        int tmp = iEndInFilterValue;
                                        iEndInFilterValue = iStartInFilterValue;
                                        iStartInFilterValue = tmp;
                                    }

                                    switch (lookupTargetFilterItem.attributes.GetCalFunction())
                                    {
                                        case Command.FilterCalcFunc.DateYear:
                                            iEndInFilterValue = iStartInFilterValue - 20;
                                            iStartInFilterValue = iStartInFilterValue + 3;
                                            break;
                                        case Command.FilterCalcFunc.DateYearQuarter:
                                        case Command.FilterCalcFunc.DateYearMonth:
                                            iEndInFilterValue = iStartInFilterValue - 5;
                                            iStartInFilterValue = iStartInFilterValue + 1;
                                            break;
                                    }
                                }

                            }

                            // The filter operator fixes the final window. Equal and Between use
                            // both filter years. > and >= take the lower year from the filter and,
                            // if that passes the upper bound, extend the upper bound by 1 year for
                            // plain dates or 5 for other functions. < and <= work the same way
                            // from the top.
                            switch (lookupTargetFilterItem.op)
                            {
                                case Command.FilterOperator.Equal:
                                case Command.FilterOperator.Between:
                                    iEnd = iStartInFilterValue;
                                    iStart = iEndInFilterValue;
                                    break;
                                case Command.FilterOperator.Greater:
                                case Command.FilterOperator.GreaterEqual:
                                    iStart = iEndInFilterValue;
                                    if (iStart > iEnd)
                                    {
                                        switch (lookupTargetFilterItem.attributes.GetCalFunction())
                                        {
                                            case Command.FilterCalcFunc.DatePart:
                                            case Command.FilterCalcFunc.DateTime:
                                            case Command.FilterCalcFunc.DateYear:
                                                iEnd = iStart + 1;
                                                break;
                                            default:
                                                iEnd = iStart + 5;
                                                break;
                                        }
                                    }
                                    break;
                                case Command.FilterOperator.Less:
                                case Command.FilterOperator.LessEqual:
                                    iEnd = iStartInFilterValue;
                                    if (iStart > iEnd)
                                    {
                                        switch (lookupTargetFilterItem.attributes.GetCalFunction())
                                        {
                                            case Command.FilterCalcFunc.DatePart:
                                            case Command.FilterCalcFunc.DateTime:
                                            case Command.FilterCalcFunc.DateYear:
                                                iStart = iEnd - 1;
                                                break;
                                            default:
                                                iStart = iEnd - 5;
                                                break;
                                        }
                                    }
                                    break;


                            }

                        }
                        break;

                    // The date-part cases below set a fixed counting range for the default loop,
                    // which runs from iEnd while i differs from iStart. iStart is therefore a stop
                    // value that is never emitted: months use iEnd 1 and iStart 13 to produce 1 to
                    // 12.
                    case Command.FilterCalcFunc.DateQuarter:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("DateQuarter");
                        iEnd = 1;
                        iStart = 5;
                        iStep = 1;
                        // Each value is reduced to the same part number so the strict comparison
                        // in the default loop compares like with like.
                        valueStart = galrarix.Library.Data.ValQuarter(valueStart, cultureCode).ToString();
                        valueEnd = galrarix.Library.Data.ValQuarter(valueEnd, cultureCode).ToString();
                        break;
                    case Command.FilterCalcFunc.DateMonth:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Month");
                        iEnd = 1;
                        iStart = 13;
                        iStep = 1;
                        valueStart = galrarix.Library.Data.ValMonth(valueStart, cultureCode).ToString();
                        valueEnd = galrarix.Library.Data.ValMonth(valueEnd, cultureCode).ToString();
                        break;

                    case Command.FilterCalcFunc.DateWeek:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Week");
                        // up to 53 weeks
                        iEnd = 1;
                        iStart = 53;
                        iStep = 1;
                        valueStart = galrarix.Library.Data.ValWeek(valueStart, cultureCode).ToString();
                        valueEnd = galrarix.Library.Data.ValWeek(valueEnd, cultureCode).ToString();
                        break;
                    case Command.FilterCalcFunc.DateWeekDay:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Weekday");
                        iEnd = 1;
                        iStart = 8;
                        iStep = 1;
                        valueStart = galrarix.Library.Data.ValDayOfWeek(valueStart, cultureCode).ToString();
                        valueEnd = galrarix.Library.Data.ValDayOfWeek(valueEnd, cultureCode).ToString();
                        break;
                    case Command.FilterCalcFunc.DateDay:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Day");
                        iEnd = 1;
                        iStart = 32;
                        iStep = 1;
                        valueStart = galrarix.Library.Data.ValDayOfMonth(valueStart, cultureCode).ToString();
                        valueEnd = galrarix.Library.Data.ValDayOfMonth(valueEnd, cultureCode).ToString();
                        break;
                    case Command.FilterCalcFunc.DateDayOfYear:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("DayOfYear");
                        iEnd = 1;
                        iStart = 366;
                        iStep = 1;
                        valueStart = galrarix.Library.Data.ValDayOfYear(valueStart, cultureCode).ToString();
                        valueEnd = galrarix.Library.Data.ValDayOfYear(valueEnd, cultureCode).ToString();
                        break;
                    case Command.FilterCalcFunc.TimePart:

                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Time");
                        valueStart = galrarix.Library.Data.ValTime(valueStart, false, cultureCode);
                        valueEnd = galrarix.Library.Data.ValTime(valueEnd, false, cultureCode);
                        // A time range that ends at midnight is read as open-ended. Both values at
                        // 00:00, or only the end at 00:00, make the end 24:00, so strict
                        // comparison keeps the later hours.
                        if ((valueStart.Equals("00:00") && valueEnd.Equals("00:00"))
                            || (valueStart.Equals("00:00") == false && valueEnd.Equals("00:00")))
                        {//Add missing end time
                            valueEnd = "24:00";
                        }
                        break;
                    // Hour values are reduced to two-digit hours. Replacing ':' with '.' lets
                    // ValInt read "14:30" as 14.
                    case Command.FilterCalcFunc.HourPart:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Hour");
                        iEnd = 0;
                        iStart = 23;
                        iStep = 1;
                        valueStart = String.Format("{0:00}", galrarix.Library.Data.ValInt(valueStart.Replace(":", ".")));
                        valueEnd = String.Format("{0:00}", galrarix.Library.Data.ValInt(valueEnd.Replace(":", ".")));
                        break;

                    // Any other calc function returns false, which sends the caller to the normal
                    // lookup paths.
                    default:
                        return false;
                }

                // From here rows are generated. The flag is set before generation starts, and the
                // column created here gets its caption replaced in the cases below.
                filterWasFunctionSet = true;
                lookupQueryItemMainDetails.dataResults = new Query.Data.Results();
                lookupQueryItemMainDetails.dataResults.column.Add(new Query.Data.ColumnItem("", newColumnHeading, Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "code"));
                lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();

                fcFunc = lookupTargetFilterItem.attributes.GetCalFunction();
                switch (fcFunc)
                {
                    case Command.FilterCalcFunc.DateYear:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Year");
                        lookupQueryItemMainDetails.dataResults.column.items[0].caption = newColumnHeading;
                        valueStart = galrarix.Library.Data.ValYear(valueStart, cultureCode).ToString();
                        valueEnd = galrarix.Library.Data.ValYear(valueEnd, cultureCode).ToString();

                        // Strict mode without split keeps only years that pass the filter,
                        // counting up. An In filter is first turned into Between on the live
                        // target filter, so two years are compared as a range.
                        if (filterOptionsEnforce == true && filterSplitMode == false)
                        {//In filter mode
                            if (lookupTargetFilterItem.op == Query.Command.FilterOperator.In)
                            {
                                lookupTargetFilterItem.op = Query.Command.FilterOperator.Between;
                            }

                            for (int i = iStart; i <= iEnd; i++)
                            {
                                String valNext = i.ToString();
                                if (galrarix.Query.Library.Filter.CompareValues(lookupTargetFilterItem.op, valueStart, valueEnd, valNext, true))
                                {
                                    Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                    rowItem.Add(valNext);
                                    lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                }
                            }
                        }
                        else
                        {
                            // Without strict filtering every year in the window is listed, newest
                            // first.
                            for (int i = iEnd; i >= iStart; i--)
                            {
                                Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                rowItem.Add(i.ToString());
                                lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                            }
                        }

                        break;
                    case Command.FilterCalcFunc.DateYearQuarter:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("YearQuarter");
                        lookupQueryItemMainDetails.dataResults.column.items[0].caption = newColumnHeading;
                        valueStart = galrarix.Library.Data.ValYearQuarter(valueStart, cultureCode);
                        valueEnd = galrarix.Library.Data.ValYearQuarter(valueEnd, cultureCode);

                        if (filterOptionsEnforce == true && filterSplitMode == false)
                        {//In filter mode
                            if (lookupTargetFilterItem.op == Query.Command.FilterOperator.In)
                            {
                                lookupTargetFilterItem.op = Query.Command.FilterOperator.Between;
                            }
                            // Strict quarter rows are built as "yyyy/q" for each year and quarter
                            // and kept when CompareValues accepts them.
                            for (int i = iStart; i <= iEnd; i++)
                            {
                                for (int quarter = 1; quarter <= 4; quarter++)
                                {
                                    String valNext = i.ToString() + "/" + quarter.ToString();
                                    if (galrarix.Query.Library.Filter.CompareValues(lookupTargetFilterItem.op, valueStart, valueEnd, valNext, false))
                                    {
                                        Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                        rowItem.Add(valNext);
                                        lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                    }
                                }
                            }
                        }
                        else

                        for (int i = iEnd; i >= iStart; i = i + iStep)
                        {
                            for (int quarter = 1; quarter <= 4; quarter++)
                            {
                                Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                rowItem.Add(i.ToString() + "/" + quarter.ToString());
                                lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                            }
                        }
                        break;

                    case Command.FilterCalcFunc.DateYearMonth:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("YearMonth");
                        lookupQueryItemMainDetails.dataResults.column.items[0].caption = newColumnHeading;
                        valueStart = galrarix.Library.Data.ValYearMonth(valueStart, cultureCode);
                        valueEnd = galrarix.Library.Data.ValYearMonth(valueEnd, cultureCode);


                        if (filterOptionsEnforce == true && filterSplitMode == false)
                        {//In filter mode
                            if (lookupTargetFilterItem.op == Query.Command.FilterOperator.In)
                            {
                                lookupTargetFilterItem.op = Query.Command.FilterOperator.Between;
                            }
                            for (int i = iStart; i <= iEnd; i++)
                            {
                                for (int month = 1; month <= 12; month++)
                                {

                                    // Months are zero-padded to two digits ("2012/03"), so the
                                    // text comparison orders them correctly.
                                    String valNext = i.ToString() + "/" + galrarix.Library.Strings.Right("0" + month.ToString(), 2);
                                    if (galrarix.Query.Library.Filter.CompareValues(lookupTargetFilterItem.op, valueStart, valueEnd, valNext, false))
                                    {
                                        Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                        rowItem.Add(valNext);
                                        lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                    }
                                }
                            }
                        }
                        else
                        for (int i = iEnd; i >= iStart; i = i + iStep)
                        {
                            for (int month = 1; month <= 12; month++)
                            {
                                String val = i.ToString() + "/" + galrarix.Library.Strings.Right("0" + month.ToString(), 2);
                                Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                rowItem.Add(val);
                                lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                            }
                        }
                        break;

                    case Command.FilterCalcFunc.None:
                    case Command.FilterCalcFunc.DatePart:
                    case Command.FilterCalcFunc.DateTime:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Dates");
                        lookupQueryItemMainDetails.dataResults.column.items[0].caption = newColumnHeading;
                        valueStart = galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDate(valueStart, false, cultureCode));
                        valueEnd = galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDate(valueEnd, false, cultureCode));

                        String tmpVal = "";
                        // Every calendar day from 1 January of the lower year through the upper
                        // year. In a non-leap year d = 366 produces 1 January of the next year,
                        // which equals that year's first value; tmpVal skips this consecutive
                        // repeat.
                        for (int i = iStart; i <= iEnd; i++)
                        {
                            for (int d = 1; d <= 366; d++)
                            {
                                string val = String.Format("{0:yyyy-MM-dd}", new DateTime(i, 1, 1).AddDays(d - 1));
                                if (val.Equals(tmpVal) == false)
                                {
                                    tmpVal = val;
                                    if (filterSplitMode || filterOptionsEnforce == false
                                            || galrarix.Query.Library.Filter.CompareValues(lookupTargetFilterItem.op, valueStart, valueEnd, val, false))
                                    {
                                        Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                        rowItem.Add(val);
                                        lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                    }
                                }
                            }
                        }
                        break;
                    case Command.FilterCalcFunc.HourPart:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Hour");
                        lookupQueryItemMainDetails.dataResults.column.items[0].caption = newColumnHeading;
                        // Hours 00 to 23 as two-digit text, filtered only in strict mode without
                        // split.
                        for (int i = 0; i <= 23; i++)
                        {
                            String val = String.Format("{0:00}", i);
                            if (filterSplitMode || filterOptionsEnforce == false
                                    || galrarix.Query.Library.Filter.CompareValues(lookupTargetFilterItem.op, valueStart, valueEnd, val, false))
                            {
                                Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                rowItem.Add(val);
                                lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                            }


                        }
                        break;

                    case Command.FilterCalcFunc.TimePart:
                        newColumnHeading = lookupQueryItemMainDetails.LanguageTextGet("Time");
                        lookupQueryItemMainDetails.dataResults.column.items[0].caption = newColumnHeading;
                        for (int i = 0; i <= 23; i++)
                        {
                            String val = String.Format("{0:00}", i) + ":00";
                            if (filterSplitMode || filterOptionsEnforce == false
                                    || galrarix.Query.Library.Filter.CompareValues(lookupTargetFilterItem.op, valueStart, valueEnd, val, false))
                            {
                                Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                rowItem.Add(val);
                                lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                // Split mode adds quarter-hour rows after each whole hour, so
                                // 09:00 is followed by 09:15, 09:30 and 09:45.
                                if (filterSplitMode)
                                {
                                    rowItem = new Query.Data.RowItem();
                                    rowItem.Add(String.Format("{0:00}", i) + ":15");
                                    lookupQueryItemMainDetails.dataResults.row.Add(rowItem);

                                    rowItem = new Query.Data.RowItem();
                                    rowItem.Add(String.Format("{0:00}", i) + ":30");
                                    lookupQueryItemMainDetails.dataResults.row.Add(rowItem);

                                    rowItem = new Query.Data.RowItem();
                                    rowItem.Add(String.Format("{0:00}", i) + ":45");
                                    lookupQueryItemMainDetails.dataResults.row.Add(rowItem);

                                }

                            }

                        }
                        break;

                    default:
                        // Counting loop for quarter, month, week, weekday, day and day-of-year
                        // numbers. It stops as soon as i equals iStart, so that bound is excluded.
                        for (int i = iEnd; i != iStart; i = i + iStep)
                        {
                            if (filterOptionsEnforce == false
                                || filterSplitMode == true
                                || galrarix.Query.Library.Filter.CompareValues(lookupTargetFilterItem.op, valueStart, valueEnd, i.ToString(), true))
                            {
                                Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                rowItem.Add(i.ToString());
                                lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                            }
                        }

                        break;
                }
            }

            //Passback function yield derived filter in output fomrat
            lookupQueryItem.output.Clear();
            // The generated rows are passed back as if they were a query result: one output on the
            // target code path, captioned with the filter description, and a new details object
            // that shares the generated results.
            outputItem = new galrarix.Query.Command.OutputItem(lookupTargetFilterItem.codePath,
                                                        galrarix.Query.Command.OutputFunction.None);
            outputItem.attributes.caption = galrarix.Query.Library.Filter.GetDescription(lookupTargetFilterItem);
            lookupQueryItem.output.Add(outputItem);
            lookupQueryItem.details = new galrarix.Query.Command.Objects.MainDetails();
            ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults = lookupQueryItemMainDetails.dataResults;
            return true;
        }


        public bool Execute(Guid userSessionID, Query.Command.Item queryItem, int filterIndex
                                            , out Query.Command.Item lookupQueryItem)
        {
            // Convenience overload with user refresh mode off.
            return Execute(userSessionID, queryItem, filterIndex, false, out lookupQueryItem);
        }


        /// <summary>
        /// Top-level entry. The parameter list, target code path, super-field flag and substring
        /// parameters are cleared, so nothing carries over from a previous lookup except the fields
        /// this method leaves alone (_orginalQueryItem, the mode switches and writebackMode).
        /// </summary>
        public bool Execute(Guid userSessionID, Query.Command.Item queryItem, int filterIndex,
                                    bool userRefreshMode,
                                    out Query.Command.Item lookupQueryItem)
        {
            lookupParmList = "";
            _lookupCodePath = "";
            int callDepth = 0;
            _isSuperFieldLookup = false;
            _substringLength = -1;
            _substringStart = -1;
            // A fresh depth counter starts at 0, and passFiltersMode and suppressExecute are both
            // false, so the lookup is fully executed.
            return ExecuteRecursive(userSessionID, queryItem, filterIndex, userRefreshMode, false, ref callDepth, out lookupQueryItem, false);
        }




        public bool ExecuteRecursive(Guid userSessionID, Query.Command.Item queryItem, int filterIndex,
                                            bool userRefreshMode,
                                            ref Int32 callDepth,
                                            out Query.Command.Item lookupQueryItem)
        {
            // Public overload for callers that already hold a depth counter; it does not reset the
            // per-call fields as Execute does.
            return ExecuteRecursive(userSessionID, queryItem, filterIndex, userRefreshMode, false, ref callDepth, out lookupQueryItem, false);
        }




        /// <summary>
        /// Resets a lookup query's filters to at most one, the super-field filter, so the lookup
        /// stays within the same super-field value. Callers then append the target filter through
        /// PrepareTargetFilter or add their own.
        /// </summary>
        void QueryFilterPrepareAndAddSuperField(Query.Command.Item lookupQueryItem, Query.Command.FilterItem lookupSuperFieldFilterItem)
        {
            lookupQueryItem.filter.Clear();
            // Distinct is switched off here; the pre-execution steps in ExecuteRecursive switch it
            // back on for summary queries.
            lookupQueryItem.filter.distinct = false;
            if (lookupSuperFieldFilterItem != null)
            {
                lookupQueryItem.filter.Add(lookupSuperFieldFilterItem);
            }


        }



        public bool ExecuteRecursive(Guid userSessionID, Query.Command.Item queryItem, int filterIndex,
                                            bool userRefreshMode, bool passFiltersMode,
                                            ref Int32 callDepth,
                                            out Query.Command.Item lookupQueryItem
                                            , bool suppressExecute)
        {
            // Core lookup builder. It resolves parameters, handles the pseudo-field and pick-list
            // shortcuts, and then chooses between the sub-query path, generated lists and the
            // field's lookup category. On the query paths it finishes with hint, security,
            // row-limit and filter-map handling around the Process run. It returns false with a
            // status on queryItem or lookupQueryItem when validation or links fail, and with
            // suppressExecute it returns after building the query without running it.
            Query.Command.FilterItem lookupTargetFilterItem = null;
            Schema.Field.Item lookupMainQueryField = null;

            // A new lookup item is created on every call, so each early return hands back
            // something non-null. Most branches later replace it with a new or cloned query.
            lookupQueryItem = new Query.Command.Item();
            Query.Command.OutputItem outputItem;
            Query.Command.Objects.MainDetails lookupQueryItemMainDetails = null;
            Query.Command.FilterItem superFieldFilterItem = null;
            bool lookupTargetFieldIsYesNo = false;
            // Result flags and hierarchy fields are reset per call. This includes recursive calls,
            // so after an inheritance chain they describe the innermost lookup that produced the
            // rows.
            filterWasFixedLookup = false;
            filterWasFunctionSet = false;
            hierarchyColumnCount = 0;
            hierarchyColumnsStartAtIndex = 0;
            lookupOptionsBuffer = "";
            lookupCategoryWas = Schema.Field.ItemLookupCategory.Auto;
            string statusContext = "";
            try
            {
                // The counter is raised inside the try and lowered in finally, so every return
                // path, including the depth error, restores it. Inheritance recursion passes it by
                // ref, and a sixth nested level fails with an error.
                callDepth += 1;
                if (callDepth > 5)
                {
                    lookupQueryItem.status = new Status.Item(Status.Category.Error,
                             "", "Lookups are in a recursive lookup due to inheritance of lookups\r\n",
                              GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                    queryItem.status = lookupQueryItem.status;
                    return false;
                }
                // Hint parsing, parameter resolution and validation work on the clone q. Its
                // target filter item is edited later (prompt type, operator tidy-up, attached
                // sub-query), while queryItem only receives status on failure.
                Query.Command.Item q = queryItem.Clone();

                if (q.OptionsActive())
                {
                    if (q.options.hints.Contains("<WritebackContext/>"))
                    {
                        writebackMode = true;
                    }
                    // The <LookupParams> block is read only when no parameter list is set yet, so
                    // an outer call's list wins in recursive calls. [HintDescForWriteBack] markers
                    // are removed from it.
                    if (lookupParmList.Length == 0 && q.options.hints.Contains("<LookupParams>"))
                    {
                        string parmBuffer, resultBuffer;
                        string notInBuffer = q.options.hints;

                        if (galrarix.Library.Strings.FindBlock("<LookupParams>", "</LookupParams>", ref notInBuffer, out parmBuffer, out resultBuffer))
                        {
                            if (resultBuffer.Contains("["))
                            {
                                resultBuffer = resultBuffer.Replace("[HintDescForWriteBack]", "").Replace("|[HintDescForWriteBack]", "");
                            }
                            lookupParmList = resultBuffer;
                        }

                    }
                    // Strict and split flags are switched on by hints but never switched off here,
                    // so they persist on the instance.
                    if (q.options.hints.Contains("<LookupFilterStrict>"))
                    {
                        filterOptionsEnforce = true;
                    }
                    if (q.options.hints.Contains("<LookupFilterSplit>"))
                    {
                        filterSplitMode = true;
                    }
                }

               

                {//must be before filter is filtered below incase it start with a funciton e.g. <ALL> year.
                    try
                    {
                        // {=...} expressions are resolved first, through the shared resolver. A
                        // failure is ignored and leaves the text as it was.
                        if (lookupParmList.Length > 0 && lookupParmList.Contains("{="))
                        {
                            try
                            {
                                _queryProcess._resolver.Parse(ref lookupParmList);
                            }
                            catch
                            {
                            }
                        }

                        // Each {/code} block is replaced by the matching filter of the original
                        // query, or of queryItem when no original is kept, so the lookup's
                        // parameters follow the outer query's current selections. At most 19
                        // blocks are processed.
                        if (lookupParmList.Length > 0 && lookupParmList.Contains("{/") && lookupParmList.Contains("}") )
                        {//Resolve lookupParms from supplied filters
                            string parmBuffer, resultBuffer;
                            string notInBuffer = lookupParmList;
                            for (int i = 1; i < 20; i++)
                            {
                                if (galrarix.Library.Strings.FindBlock("{/", "}", ref notInBuffer, out parmBuffer, out resultBuffer))
                                {
                                    // The found block is removed from the search copy so the next
                                    // FindBlock moves on to the following block instead of
                                    // matching the same one again.
                                    notInBuffer = notInBuffer.Replace(parmBuffer, "");  //Prevents "/" to "/" being matched in next find                                 
                                    Query.Command.FilterItem matchingFilterItem;
                                    Query.Command.Item qLookup = _orginalQueryItem;
                                    if(qLookup == null)
                                    {
                                        qLookup =  queryItem;
                                    }
                                    // The block text may list several code paths joined by '+'. A
                                    // '/' is restored on the first one only. Empty parts are
                                    // skipped, and the first part that matches a filter decides
                                    // the replacement.
                                    foreach (string cp in ("/" + resultBuffer).Split('+'))
                                    {
                                        if (cp.Trim().Length == 0)
                                        {
                                            continue;
                                        }
                                        if (qLookup.filter.FindCodePath(cp.Trim(), out matchingFilterItem))
                                        {
                                            // Writeback mode and Equal filters substitute the bare
                                            // value. Other operators substitute an operator token
                                            // followed by the value, so the consumer of the
                                            // parameter list knows how to apply it.
                                            if ((writebackMode || matchingFilterItem.op == galrarix.Query.Command.FilterOperator.Equal))
                                            {
                                                lookupParmList = lookupParmList.Replace(parmBuffer, qLookup.filter.FindCodePathValue(cp.Trim(),0,0,""));
                                            }
                                            else
                                            if (matchingFilterItem.op == Command.FilterOperator.In ||
                                                matchingFilterItem.op == Command.FilterOperator.NotIn)
                                            {
                                                // In and NotIn become "(_op_ IN_)" or "(_op_ NOT
                                                // IN_)" plus the values with '|' turned into '^'. If
                                                // GetFilterValue returns "DE|FR" for an In filter,
                                                // the block becomes "(_op_ IN_)DE^FR".
                                                string opIn = "(_op_ IN_)";
                                                if (matchingFilterItem.op == Command.FilterOperator.NotIn)
                                                {
                                                    opIn = "(_op_ NOT IN_)";
                                                }
                                                string fltVal = galrarix.Query.Library.Filter.GetFilterValue(matchingFilterItem,true);
                                                if (fltVal.Contains("|"))
                                                {//List
                                                    lookupParmList = lookupParmList.Replace(parmBuffer, opIn + fltVal.Replace("|", "^"));
                                                }
                                                else
                                                {
                                                    lookupParmList = lookupParmList.Replace(parmBuffer, opIn + fltVal);
                                                }
                                                
                                            }
                                            else
                                            { 
                                                //In list of operators replace parm block
                                                string fltValue = galrarix.Query.Library.Filter.GetFilterValue(matchingFilterItem, true);
                                                // An All operator or an <ALL> value passes <ALL> on
                                                // unchanged, so the parameter does not restrict
                                                // anything.
                                                if (matchingFilterItem.op == Query.Command.FilterOperator.All
                                                    || fltValue.Equals("<ALL>"))
                                                {
                                                    fltValue = "<ALL>";
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.Equal)
                                                {
                                                    fltValue = "(_op_ =_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.IsLike)
                                                {
                                                    fltValue = "(_op_ LIKE_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.NotIsLike)
                                                {
                                                    fltValue = "(_op_ NOT LIKE_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.IsNull)
                                                {
                                                    fltValue = "(_op_ IS NULL_)";
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.NotIsNull)
                                                {
                                                    fltValue = "(_op_ IS NOT NULL_)";
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.Less)
                                                {
                                                    fltValue = "(_op_ <_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.LessEqual)
                                                {
                                                    fltValue = "(_op_ <=_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.Less)
                                                {
                                                    fltValue = "(_op_ <_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.Greater)
                                                {
                                                    fltValue = "(_op_ >_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.GreaterEqual)
                                                {
                                                    fltValue = "(_op_ >=_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.GreaterEqual)
                                                {
                                                    fltValue = "(_op_ >=_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.GreaterEqual)
                                                {
                                                    fltValue = "(_op_ >_)" + fltValue;
                                                }

                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.LessEqual)
                                                {
                                                    fltValue = "(_op_ <=_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.LessEqual)
                                                {
                                                    fltValue = "(_op_ <_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.NotEqual)
                                                {
                                                    fltValue = "(_op_ <>_)" + fltValue;
                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.Between)
                                                {
                                                    fltValue = galrarix.Query.Library.Filter.GetFilterValue(matchingFilterItem,true);
                                                    lookupParmList = lookupParmList.Replace(parmBuffer, "(_op_ BETWEEN_)" + fltValue.Replace("|", ".."));
                                                    

                                                }
                                                else if (matchingFilterItem.op == Query.Command.FilterOperator.NotBetween)
                                                {
                                                    fltValue = galrarix.Query.Library.Filter.GetFilterValue(matchingFilterItem, true);
                                                    lookupParmList = lookupParmList.Replace(parmBuffer, "(_op_ NOT BETWEEN_)" + fltValue.Replace("|", ".."));
                                                    
                                                }
                                                else
                                                {
                                                    // Operators without a token map to "(_op_ IS NOT
                                                    // NULL_)", which keeps the parameter present without
                                                    // restricting values.
                                                    fltValue = "(_op_ IS NOT NULL_)"; // not predicted gives a NULL							
                                                }
                                                lookupParmList = lookupParmList.Replace(parmBuffer, fltValue);

                                            }
                                            // More {/ blocks remaining lets the loop try the next
                                            // '+' candidate; otherwise the candidate loop ends
                                            // here.
                                            if (lookupParmList.Contains("{/"))
                                            {//In case parm variable has more values, like AND block multiple parms
                                                continue;
                                            }
                                            break;
                                        }
                                        else
                                        {//Use url pass back parms instead.
                                            // With no matching filter, the parameter is looked for
                                            // in the caller's URL as "&flt" plus the code without
                                            // slashes. "/Country" is searched as "&fltCountry=",
                                            // and its value up to the next '&' is URL-decoded into
                                            // the block.
                                            string srchUrl = "&flt" + cp.Replace("/", "") + "=";
                                            if (_lookupUrl.Contains(srchUrl))
                                            {
                                                string srch = _lookupUrl + "&";
                                                string paramValue, paramBlock;
                                                if (galrarix.Library.Strings.FindBlock(srchUrl, "&", ref srch, out paramBlock, out paramValue))
                                                {
                                                    lookupParmList = lookupParmList.Replace(parmBuffer, galrarix.Library.Data.UrlDecode(paramValue));
                                                }

                                            }
                                        }
                                    }
                                    // A block that nothing could fill is removed, so no literal
                                    // {/...} text reaches the lookup query.
                                    if (lookupParmList.Contains(parmBuffer))
                                    {//Remove param block for non existent prefilter 
                                        lookupParmList = lookupParmList.Replace(parmBuffer, "");
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }


                }





                //-----------------------------------------
                Query.Command.FilterItem lookupTargetFilterItemFromOriginalQuery = GetFilterItemFromIndex(q, filterIndex);
                // An invalid index has already set an Error status on q, the clone, and the caller
                // only sees false.
                if (lookupTargetFilterItemFromOriginalQuery == null)
                {
                    return false;
                }
                // /__sysFldLookup pseudo-fields return an empty result at once; they only use the
                // lookup mechanism for their parameter dialog.
                if (lookupTargetFilterItemFromOriginalQuery.codePath.StartsWith("/__sysFldLookup"))
                {//Speical system field that uses its parms dialog for filter UI
                    //but no lookup actually executes as its called in validate step, directly.
                    Query.Data.Results r = new Query.Data.Results();
                    r.row = new Query.Data.RowList();
                    Query.Command.Objects.MainDetails mainDetails = new Command.Objects.MainDetails();
                    mainDetails.dataResults = r;
                    lookupQueryItem.details = mainDetails;
                    return true;
                }




                // A prompt filter would otherwise ask for a value; the targeted lookup query
                // applies the filter itself, so the type is cleared.
                if (lookupTargetFilterItemFromOriginalQuery.type == Query.Command.FilterType.Prompt)
                {//lookup will be filtered in targeted lookup query
                    lookupTargetFilterItemFromOriginalQuery.type = Query.Command.FilterType.None;
                }

                //Tidy up errant lookup attributes.
                if (lookupTargetFilterItemFromOriginalQuery.op == Query.Command.FilterOperator.GreaterEqual
                    && lookupTargetFilterItemFromOriginalQuery.items.Count == 1
                    && lookupTargetFilterItemFromOriginalQuery.items[0].value.ToString().Length > 1
                    && lookupTargetFilterItemFromOriginalQuery.items[0].value.ToString().Contains("%"))
                {
                    // A single >= value with a '%' that is longer than one character is treated as
                    // a pattern: ">= ab%" becomes "LIKE ab%".
                    lookupTargetFilterItemFromOriginalQuery.op = Query.Command.FilterOperator.IsLike;
                }


                // Only the outermost call records the target filter and its code path, so
                // recursive inheritance calls keep the user's original filter for pseudo-field
                // checks, trimming and filter maps.
                if (callDepth == 1)
                {
                    _lookupTargetFilterItem = lookupTargetFilterItemFromOriginalQuery.Clone(true);
                    _lookupCodePath = _lookupTargetFilterItem.codePath;
                }

                // A code path without '/' marks a super-field filter, and the Process is told as
                // well, because its validation treats such paths differently.
                if (lookupTargetFilterItemFromOriginalQuery.codePath.Contains("/") == false)
                {
                    _isSuperFieldLookup = true;
                    _queryProcess._isSuperFieldLookup = true;
                }


                //May be a linked lookup in query itself pointing to some table that has its own lookups 
                _queryProcess._suppressAllErrorLogic = true;

                // On failure, a second pass is allowed only when the error is InvalidCodePath on
                // the target path itself and the product has an active super field. That pass uses
                // the overload with the extra true argument, and if it also fails, q's status is
                // copied to both items.
                if (_queryProcess.Validate(userSessionID, q, ValidLevel.Lookup, filterIndex, ValidDetails.None) == false)
                {//so we suppress some error checks so it will ok
                    bool superFieldLinkCheckWorkedOnSecondPass = false;
                    if (q.status.category == galrarix.Query.Status.Category.InvalidCodePath &&
                       q.status.code.Equals(lookupTargetFilterItemFromOriginalQuery.codePath) == true)
                    {
                        lookupQueryItemMainDetails = (galrarix.Query.Command.Objects.MainDetails)q.details;
                        if (lookupQueryItemMainDetails.product.superField.active)
                        {
                            if (_queryProcess.Validate(userSessionID, q, ValidLevel.Lookup, filterIndex, true, ValidDetails.None))
                            {
                                superFieldLinkCheckWorkedOnSecondPass = true;
                            }

                        }
                    }

                    if (superFieldLinkCheckWorkedOnSecondPass == false)
                    {
                        lookupQueryItem.status = q.status;
                        queryItem.status = q.status;
                        return false;
                    }
                }

                // Output-list pseudo-field used to choose outputs to reveal. Shown outputs are
                // counted first. If any are shown they are listed; if none are, the hidden ones
                // are listed instead.
                if (_lookupCodePath.Equals("/__sysFldOutputShowObscured"))
                {
                    int obscuredVisibleCount = 0;
                    lookupQueryItemMainDetails = (galrarix.Query.Command.Objects.MainDetails)q.details;
                    lookupQueryItemMainDetails.dataResults = new galrarix.Query.Data.Results();
                    // Caption comes from the original target filter's description. A description
                    // still in raw "/__sysFld...?" form is replaced by localised text.
                    string lookupTargetDescriptionWas = galrarix.Query.Library.Filter.GetDescription(_lookupTargetFilterItem);
                    if (lookupTargetDescriptionWas.StartsWith("/__sysFldOutputShowObscured?") && lookupQueryItemMainDetails != null)
                    {
                        lookupTargetDescriptionWas = lookupQueryItemMainDetails.LanguageTextGet("ShowOutputs");
                    }
                    lookupQueryItemMainDetails.dataResults.column.Add(new galrarix.Query.Data.ColumnItem("", lookupTargetDescriptionWas, galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.CalDataTypeBase.String, "code"));
                    lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                    lookupQueryItem.details = new Query.Command.Objects.MainDetails();
                    filterWasFixedLookup = true;
                    foreach (var v in queryItem.output.items)
                    {
                        if (v.IsOutputShown())
                        {
                            obscuredVisibleCount++;
                        }
                    }
                    // Validation at the Lookup level is needed so the output items carry the details that
                    // the caption and type helpers below read.
                    _queryProcess.Validate(userSessionID, queryItem, ValidLevel.Lookup, filterIndex, ValidDetails.None);



                    foreach (var v in queryItem.output.items)
                    {
                        if(obscuredVisibleCount > 0)
                        {
                            if (v.IsOutputShown() == false)
                            {
                                continue;
                            }
                        }
                        else if(v.hidden == false)
                        {
                            continue;
                        }

                     
                        // Captions are groomed and flattened to one line, with every <br> variant
                        // and line break turned into a space and double spaces collapsed. An empty
                        // caption falls back to the output name, and outputs with neither are
                        // skipped.
                        string hdr = galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, v, false), true, false, true)
                                            .Trim().Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("  ", " ");
                        if(hdr.Length == 0)
                        {
                            hdr = v.name;
                        }
                        if (hdr.Length != 0)
                        {
                                Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                rowItem.Add(hdr.Trim());
                                lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                        }
                    }
                    // The rows were built in memory, so the category is reported as FieldList and
                    // the details object wrapping the shared results is returned.
                    lookupCategoryWas = Schema.Field.ItemLookupCategory.FieldList;
                    ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults = lookupQueryItemMainDetails.dataResults;
                    return true; ;
                }




                // Pseudo-field for choosing outputs to hide: lists outputs that are currently
                // visible and not obscured.
                if (_lookupCodePath.Equals("/__sysFldOutputHide"))
                {
                    lookupQueryItemMainDetails = (galrarix.Query.Command.Objects.MainDetails)q.details;
                    lookupQueryItemMainDetails.dataResults = new galrarix.Query.Data.Results();
                    string lookupTargetDescriptionWas = galrarix.Query.Library.Filter.GetDescription(_lookupTargetFilterItem);
                    if (lookupTargetDescriptionWas.StartsWith("/__sysFldOutputHide?") && lookupQueryItemMainDetails != null)
                    {
                        lookupTargetDescriptionWas = lookupQueryItemMainDetails.LanguageTextGet("HideOutputs");
                    }
                    lookupQueryItemMainDetails.dataResults.column.Add(new galrarix.Query.Data.ColumnItem("", lookupTargetDescriptionWas, galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.CalDataTypeBase.String, "code"));
                    lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                    lookupQueryItem.details = new Query.Command.Objects.MainDetails();
                    filterWasFixedLookup = true;
               
                    _queryProcess.Validate(userSessionID, queryItem, ValidLevel.Lookup, filterIndex, ValidDetails.None);
                    foreach (var v in queryItem.output.items)
                    {
                        if (v.hidden == false)
                        {
                            if (v.IsObscured() == false)
                            {
                                string hdr = galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, v, false), true, false, true)
                                                    .Trim().Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("  ", " ");
                                if (hdr.Length == 0)
                                {
                                    hdr = v.name;
                                }
                                if (hdr.Length != 0)
                                {
                                    Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                    rowItem.Add(hdr.Trim());
                                    lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                }
                            }
                        }
                    }
                    lookupCategoryWas = Schema.Field.ItemLookupCategory.FieldList;
                    ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults = lookupQueryItemMainDetails.dataResults;
                    return true; ;
                }




                // Pseudo-field for choosing a sort: two rows per visible output, suffixed ▲ and ▼.
                // Picture columns and binary-based outputs are left out because they cannot be
                // sorted.
                if (_lookupCodePath.Equals("/__sysFldOutputSort"))
                {
                    lookupQueryItemMainDetails = (galrarix.Query.Command.Objects.MainDetails)q.details;
                    lookupQueryItemMainDetails.dataResults = new galrarix.Query.Data.Results();
                    string lookupTargetDescriptionWas = galrarix.Query.Library.Filter.GetDescription(_lookupTargetFilterItem);
                    if (lookupTargetDescriptionWas.StartsWith("/__sysFldOutputSort?") && lookupQueryItemMainDetails != null)
                    {
                        lookupTargetDescriptionWas = lookupQueryItemMainDetails.LanguageTextGet("OutputsSort");
                    }
                    lookupQueryItemMainDetails.dataResults.column.Add(new galrarix.Query.Data.ColumnItem("", lookupTargetDescriptionWas, galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.CalDataTypeBase.String, "code"));
                    lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                    lookupQueryItem.details = new Query.Command.Objects.MainDetails();
                    filterWasFixedLookup = true;


                
                    _queryProcess.Validate(userSessionID, queryItem, ValidLevel.Lookup, filterIndex, ValidDetails.None);


                    foreach (var v in queryItem.output.items)
                    {
                        if (v.hidden == false)
                        {
                            if (v.function == Command.OutputFunction.Sum && (v.dataType == galrarix.Schema.Field.CalDataType.BinaryPicture || v.dataType == galrarix.Schema.Field.CalDataType.BinaryPicture))
                            {
                                continue;
                            }
                            galrarix.Schema.Field.CalDataType dt = galrarix.Query.Library.Output.GetDataType(v);
                            if (galrarix.Query.Library.Output.GetDataTypeBase(v) != galrarix.Schema.Field.CalDataTypeBase.Binary &&
                                dt != galrarix.Schema.Field.CalDataType.BinaryPicture && dt != galrarix.Schema.Field.CalDataType.BinaryPicture)
                            {
                                string hdr = galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, v, false), true, false, true)
                                                    .Trim().Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("  ", " ");
                                if (hdr.Length == 0)
                                {
                                    hdr = v.name;
                                }
                                if (hdr.Length != 0)
                                {
                                    Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                    rowItem.Add(hdr.Trim() + " ▲");
                                    lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                    rowItem = new Query.Data.RowItem();
                                    rowItem.Add(hdr.Trim() + " ▼");
                                    lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                }
                            }
                        }
                    }

                    // Detail queries also offer the same outputs with ▲ ∑ and ▼ ∑, a second set of
                    // sort choices for detail mode.
                    if (queryItem.mode == Query.QueryMode.Detail)
                    {
                        foreach (var v in queryItem.output.items)
                        {
                            if (v.hidden == false)
                            {
                                if (v.function == Command.OutputFunction.Sum && (v.dataType == galrarix.Schema.Field.CalDataType.BinaryPicture || v.dataType == galrarix.Schema.Field.CalDataType.BinaryPicture))
                                {
                                    continue;
                                }
                                galrarix.Schema.Field.CalDataType dt = galrarix.Query.Library.Output.GetDataType(v);
                                if (galrarix.Query.Library.Output.GetDataTypeBase(v) != galrarix.Schema.Field.CalDataTypeBase.Binary &&
                                    dt != galrarix.Schema.Field.CalDataType.BinaryPicture && dt != galrarix.Schema.Field.CalDataType.BinaryPicture)
                                {
                                    string hdr = galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, v, false), true, false, true)
                                                        .Trim().Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("  ", " ");
                                    if (hdr.Length == 0)
                                    {
                                        hdr = v.name;
                                    }
                                    if (hdr.Length != 0)
                                    {
                                        Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                        rowItem.Add(hdr.Trim() + " ▲ ∑");
                                        lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                        rowItem = new Query.Data.RowItem();
                                        rowItem.Add(hdr.Trim() + " ▼ ∑");
                                        lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                    }
                                }
                            }
                        }
                    }
                    lookupCategoryWas = Schema.Field.ItemLookupCategory.FieldList;
                   ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults= lookupQueryItemMainDetails.dataResults;
                    return true; ;
                }


                // Pseudo-field listing the currently selected visible outputs.
                if (_lookupCodePath.Equals("/__sysFldOutputSelected"))
                {
                    lookupQueryItemMainDetails = (galrarix.Query.Command.Objects.MainDetails)q.details;
                    lookupQueryItemMainDetails.dataResults = new galrarix.Query.Data.Results();
                    string lookupTargetDescriptionWas = galrarix.Query.Library.Filter.GetDescription(_lookupTargetFilterItem);
                    if (lookupTargetDescriptionWas.StartsWith("/__sysFldOutputSelected?") && lookupQueryItemMainDetails != null)
                    {
                        lookupTargetDescriptionWas = lookupQueryItemMainDetails.LanguageTextGet("OutputsSelected");
                    }
                    lookupQueryItemMainDetails.dataResults.column.Add(new galrarix.Query.Data.ColumnItem("", lookupTargetDescriptionWas, galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.CalDataTypeBase.String, "code"));
                    lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                    lookupQueryItem.details = new Query.Command.Objects.MainDetails();
                    filterWasFixedLookup = true;
                
                    _queryProcess.Validate(userSessionID, queryItem, ValidLevel.Lookup, filterIndex, ValidDetails.None);


                    foreach (var v in queryItem.output.items)
                    {
                        if (v.hidden == false)
                        {
                            {
                                string hdr = galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(queryItem, v, false), true, false, true)
                                                 .Trim().Replace("<br>", " ").Replace("<br/>", " ").Replace("<br />", " ").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("  ", " ");
                                if (hdr.Length == 0)
                                {
                                    hdr = v.name;
                                }
                                if (hdr.Length != 0)
                                {
                                    // In detail mode, Sum outputs over Boolean or String fields
                                    // are left out, as are outputs whose function is neither
                                    // Expression nor None.
                                    if (queryItem.mode == Query.QueryMode.Detail)
                                    {
                                        if (v.function == Command.OutputFunction.Sum)
                                        {
                                            if (v.dataType == galrarix.Schema.Field.CalDataType.Boolean 
                                                || v.dataType == galrarix.Schema.Field.CalDataType.String)
                                            {
                                                continue;
                                            }
                                            
                                        }
                                        else if(v.function != Command.OutputFunction.Expression
                                                && v.function != Command.OutputFunction.None
                                                && v.function != Command.OutputFunction.None)
                                        {
                                            continue;
                                        }
                                    }

                                    Query.Data.RowItem rowItem = new Query.Data.RowItem();
                                    rowItem.Add(hdr.Trim());
                                    lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                                }
                            }
                        }
                    }
                    lookupCategoryWas = Schema.Field.ItemLookupCategory.FieldList;
                    ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults = lookupQueryItemMainDetails.dataResults;
                    return true; ;
                }






                if (lookupQueryItem != null)
                {
                    // Writeback, like-lookup and cascade hints are copied to the new lookup item.
                    // Many later branches replace lookupQueryItem, so the writeback hint is added
                    // again just before execution.
                    if (writebackMode)
                    {
                        if (lookupQueryItem.options == null)
                        {
                            lookupQueryItem.options = new Query.Command.Options();                           
                        }
                        if (lookupQueryItem.options.hints.Contains("<WritebackContext/>") == false)
                        {
                            lookupQueryItem.options.hints += "<WritebackContext/>";
                        }
                    }
                    if (q != null && q.OptionsActive())
                    {
                        if (q.options.hints.Contains("<LikeLookupMode/>"))
                        {
                            if (lookupQueryItem.options == null)
                            {
                                lookupQueryItem.options = new Query.Command.Options();
                            }
                            if (lookupQueryItem.options.hints.Contains("<LikeLookupMode/>") == false)
                            {
                                lookupQueryItem.options.hints += "<LikeLookupMode/>";
                            }
                        }
                        if (q.options.hints.Contains("<QueryCascade"))
                        {
                            if (lookupQueryItem.options == null)
                            {
                                lookupQueryItem.options = new Query.Command.Options();
                            }
                            if (lookupQueryItem.options.hints.Contains("<QueryCascade") == false)
                            {
                                // When the lookup has no cascade hint yet, the whole hint string
                                // of q is appended, not only the cascade part.
                                lookupQueryItem.options.hints += q.options.hints;
                            }
                        }


                    }
                }



                if(callDepth == 1)
                {//Get sub filters from the form field's lookup query directly rather than moving queries around internally.
                    // At depth 1, for form tables (code starting FM) of a System product, the form
                    // field's comment may hold a <LookupQuery:_base64:...> block. That block
                    // becomes the target filter's sub-query when none is attached, so form fields
                    // use their own lookup query.
                    if (q.productCode.EndsWith("System", StringComparison.OrdinalIgnoreCase) && q.tableCode.StartsWith("FM"))
                    {
                        galrarix.Schema.Product.Item productSystem = _core.product.GetSystem();
                        galrarix.Schema.Table.Item table = null;
                        galrarix.Schema.Field.Item formField = null;
                        galrarix.Query.Command.Item subQueryFromFilter = null;
                        // The form model is synchronised first. If the table is still unknown, the
                        // sync is repeated with its second argument true before the table is
                        // looked up again.
                        galrarix.FormDesigner.Library.DatamodelSyncCheck(_core, false);
                        if (productSystem.table.FindCode(q.tableCode, out table) == false)
                        {
                            galrarix.FormDesigner.Library.DatamodelSyncCheck(_core, true); ;
                        }
                        if (productSystem.table.FindCode(q.tableCode, out table) && table.field.FindCode(lookupTargetFilterItemFromOriginalQuery.codePath.Replace("/",""), out formField))
                        {
                            string subQueryBlock, subQuery;
                            if (galrarix.Library.Strings.FindBlock("<LookupQuery:_base64:", "/>", ref formField.comment, out subQueryBlock, out subQuery))
                            {
                                try
                                {
                                    // The block text goes through DecryptBase64 and is then
                                    // deserialised as a query item. Any exception discards it, and
                                    // the lookup continues without a sub-query.
                                    subQueryFromFilter = new Query.Command.Item().SerializeStringRead(galrarix.Library.Data.DecryptBase64(subQuery));
                                    if (subQueryFromFilter.filter.SerializeStringWrite().Contains("{%"))
                                    {
                                        foreach (galrarix.Query.Command.FilterItem fi in subQueryFromFilter.filter.items)
                                        {
                                            foreach (galrarix.Query.Command.FilterValue fv in fi.items)
                                            {
                                                if (fv.value.Contains("{%"))
                                                {
                                                    foreach (galrarix.Query.Command.FilterItem fliUnResolved in q.filter.items)
                                                    {
                                                        // {%code} and {%name} placeholders in the
                                                        // sub-query's filter values take the first value of
                                                        // the outer filter with that code path (without its
                                                        // leading '/') or that name.
                                                        if (fv.value.Contains("{%" + galrarix.Library.Strings.ReplaceFirst(fliUnResolved.codePath, "/","") + "}"))
                                                        {
                                                            fv.value = fv.value.Replace("{%" + galrarix.Library.Strings.ReplaceFirst(fliUnResolved.codePath, "/", "") + "}", fliUnResolved.items[0].value);
                                                        }
                                                        if (fv.value.Contains("{%" + fliUnResolved.name + "}"))
                                                        {
                                                            fv.value = fv.value.Replace("{%" + fliUnResolved.name + "}", fliUnResolved.items[0].value);
                                                        }
                                                    }
                                                }
                                            }
                                            // Any {% placeholder still left after substitution
                                            // makes the whole value <ALL>, so an unfilled outer
                                            // filter does not restrict the sub-query.
                                            foreach (galrarix.Query.Command.FilterValue fv in fi.items)
                                            {
                                                if (fv.value.Contains("{%"))
                                                {
                                                    foreach (galrarix.Query.Command.FilterItem fliUnResolved in q.filter.items)
                                                    {
                                                        if (fv.value.Contains("{%"))
                                                        {
                                                            fv.value = "<ALL>";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        
                                    }
                                }
                                catch
                                {
                                    subQueryFromFilter = null;
                                }
                            }

                            // An existing sub-query on the filter is kept. The attached one is
                            // marked with the [_SubQueryLookup] option.
                            if (subQueryFromFilter != null && lookupTargetFilterItemFromOriginalQuery.attributes.SubQueryActive() == false)
                            {
                                lookupTargetFilterItemFromOriginalQuery.attributes.subQuery = new galrarix.Query.Command.FilterSubQuery();
                                lookupTargetFilterItemFromOriginalQuery.attributes.subQuery.queryItem = subQueryFromFilter;
                                lookupTargetFilterItemFromOriginalQuery.attributes.options += "[_SubQueryLookup]";

                            }

                        }
                    }
                }




                //-----------------------------------------
                lookupTargetFilterItem = lookupTargetFilterItemFromOriginalQuery;

                // The field's lookup definition and the field itself come from the filter's
                // validated details, which must be ItemDetails here.
                Schema.Field.ItemLookup lookupTargetField = ((galrarix.Query.Command.Objects.ItemDetails)lookupTargetFilterItem.details).field.lookup;

                lookupMainQueryField = ((galrarix.Query.Command.Objects.ItemDetails)lookupTargetFilterItem.details).field;

                // The target filter is cloned again at depth 1, after a form sub-query may have
                // been attached, so the later like-mode and pick-list checks see the sub-query.
                if (callDepth == 1)
                {
                    _lookupTargetFilterItem = lookupTargetFilterItem.Clone(true);
                }



                lookupQueryItemMainDetails = (galrarix.Query.Command.Objects.MainDetails)q.details;



                // With an active super field, the first filter whose field ID matches it is kept,
                // so every lookup query built below can be limited to the same super-field value.
                if (lookupQueryItemMainDetails.product.superField.active)
                {//Super fields filter items handled seperately
                    for (int i = 0; i < q.filter.items.Count; i++)
                    {
                        if (((galrarix.Query.Command.Objects.ItemDetails)q.filter.items[i].details).field.ID.Equals(lookupQueryItemMainDetails.product.superField.item.ID))
                        {
                            superFieldFilterItem = q.filter.items[i];
                            break;
                        }
                    }
                }



                // At depth 1, outside the web app, a pick-list filter with a custom list returns
                // that list directly without querying.
                if (callDepth == 1 && _lookupTargetFilterItem.attributes.Active() && _lookupTargetFilterItem.IsPickList() && galrarix.App.ID != galrarix.App.AppID.WebApp)
                {
                    string pickListCustomList = _lookupTargetFilterItem.PickListCustomListGet();
                    if (pickListCustomList.Trim().Length > 0)
                    {
                        lookupQueryItemMainDetails.dataResults = new Query.Data.Results();
                        lookupQueryItemMainDetails.dataResults.column.Add(new galrarix.Query.Data.ColumnItem("", galrarix.Query.Library.Filter.GetDescription(_lookupTargetFilterItem), galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.CalDataTypeBase.String, "code"));
                        lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                        lookupQueryItem.details = new Query.Command.Objects.MainDetails();
                        filterWasFixedLookup = true;
                        // Placeholders in braces are resolved through the shared resolver; errors
                        // leave the list unchanged.
                        if (pickListCustomList.Contains("{") && pickListCustomList.Contains("}") )
                        {
                            try
                            {
                                _queryProcess._resolver.Parse(ref pickListCustomList);
                            }
                            catch
                            {
                            }
                        }
                        // When the list has a <from> block, only that block's contents are used.
                        if (pickListCustomList.Contains("<from>") || pickListCustomList.Contains("<to>"))
                        {
                            string d, r;
                            if (galrarix.Library.Strings.FindBlock("<from>", "</from>", ref pickListCustomList, out r, out d))
                            {
                                pickListCustomList = d;
                            }

                        }
                        // '|' separates entries when present, otherwise ','. An entry "code:=text"
                        // keeps only the code, so "A:=Alpha|B:=Beta" gives rows A and B.
                        char s = '|';
                        if (pickListCustomList.Contains("|") == false)
                        {
                            s = ',';
                        }


                        foreach (string i in pickListCustomList.Split(s))
                        {
                            Query.Data.RowItem rowItem = new Query.Data.RowItem();
                            string value = i.Trim();
                            if(value.Contains(":="))
                            {
                                value = galrarix.Library.Strings.MidZ(value, 0, value.IndexOf(":="));
                            }
                            rowItem.Add(value.Trim());
                            lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                        }

                        lookupCategoryWas = Schema.Field.ItemLookupCategory.FieldList;
                        ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults = lookupQueryItemMainDetails.dataResults;
                        return true;

                    }
                }



                // Sub-query path: the filter carries its own lookup query, which is adjusted to
                // the current selection, validated and executed in place of a query derived from
                // the field.
                if (lookupTargetFilterItem.attributes != null && lookupTargetFilterItem.attributes.SubQueryActive())
                {//Dynamic lookup from any query on any lookup
                    if (lookupTargetFilterItem.attributes.SubQueryIsForLookup() || lookupTargetFilterItem.attributes.SubQueryIsRestrictsLookupValues())
                    {
                        // Parameter text and target code path are handed to the Process before the
                        // sub-query runs.
                        _queryProcess._lookupParmList = lookupParmList;
                        _queryProcess._lookupCodePath = _lookupCodePath;
                        // The sub-query item stored on the filter is used itself, not a copy, so
                        // filters added below remain on that stored query.
                        lookupQueryItem = q.filter.items[filterIndex].attributes.subQuery.queryItem;
                        Query.Command.Objects.MainDetails sub = (Query.Command.Objects.MainDetails)q.details;
                        bool foundInSubQuery = false;
                        bool addedSuperField = false;

                        bool addedFilterFromTargetFilter = false;
                        int addFilterFromTargetFilterIndex = -1;
                        // A sub-query without filters is treated as belonging to the target's own
                        // product and table.
                        if (lookupQueryItem.filter.items.Count == 0)
                        {
                            foundInSubQuery = true;
                        }
                        else
                        {
                            try
                            {
                                // Sub-query filters are scanned for two things. One is a filter on
                                // the same code path, table and product as the target: with All,
                                // Between or Equal its index is kept so the user's value can be
                                // copied in, and any other operator blocks the copy. The other is
                                // a value that references the target filter by name as {@name} or
                                // {@name2}.
                                if (lookupTargetFilterItem.name.Length > 0)
                                {//Find user prefiltered from item in subquery if any i.e {@CountryCode}
                                    bool found = false;
                                    int foundSubQueryFilterItemIndex = 0;
                                    foreach (var v in lookupQueryItem.filter.items)
                                    {
                                        if (addFilterFromTargetFilterIndex == -1 &&
                                            v.codePath.Equals(_lookupCodePath)
                                            && sub.table != null && sub.table.code.Equals(lookupQueryItem.tableCode)
                                            && sub.product.codeUnique.Equals(lookupQueryItem.productCode)
                                            )
                                        {//referenced resolved field
                                            if (v.op == Command.FilterOperator.All ||
                                                v.op == Command.FilterOperator.Between ||
                                                v.op == Command.FilterOperator.Equal)
                                            {
                                                addFilterFromTargetFilterIndex = foundSubQueryFilterItemIndex;
                                                addedFilterFromTargetFilter = false;
                                                break;
                                            }
                                            else
                                            {
                                                addedFilterFromTargetFilter = true;
                                            }
                                        }
                                        foreach (var v2 in v.items)
                                        {
                                            if (v2.value != null && v2.value.Length != 0)
                                            {
                                                if (                                                       
                                                       v2.value.Contains("{@" + lookupTargetFilterItem.name + "}")
                                                       || v2.value.Contains("{@" + lookupTargetFilterItem.name + "2}")
                                                   )
                                                {

                                                    found = true;
                                                    break;
                                                }
                                            }
                                        }
                                        // foundInSubQuery becomes true as soon as a filter is
                                        // checked while no {@name} reference has been seen yet.
                                        if (found == false)
                                        {
                                            foundInSubQuery = true;
                                        }
                                        foundSubQueryFilterItemIndex++;
                                    }

                                }

                            }
                            catch
                            {
                            }
                        }


                        // Filters are added only when the sub-query belongs to the target and no
                        // conflicting operator was found. Failures while adding are ignored, and
                        // the sub-query then runs as it is.
                        if (foundInSubQuery && addedFilterFromTargetFilter == false)
                        {//If here the lookups belongs to the target queries product/table
                            try
                            {
                                if (addFilterFromTargetFilterIndex >= 0)
                                {//Set filter value to single value

                                    galrarix.Query.Command.FilterItem f = lookupQueryItem.filter.items[addFilterFromTargetFilterIndex];
                                    galrarix.Schema.Field.CalDataType dt = galrarix.Query.Library.Filter.GetDataType(lookupTargetFilterItem);
                                    // The target's operator and values are copied into the matched
                                    // sub-query filter, except for date, datetime and period
                                    // types. Equal counts are copied value by value; otherwise the
                                    // value list is replaced by a clone of the target's values.
                                    if (dt != Schema.Field.CalDataType.Date
                                        && dt != Schema.Field.CalDataType.DateTime
                                        && dt != Schema.Field.CalDataType.DateTime
                                        && dt != Schema.Field.CalDataType.Period)
                                    {
                                        addedSuperField = true;
                                        if (f.items.Count == lookupTargetFilterItem.items.Count)
                                        {
                                            f.op = lookupTargetFilterItem.op;
                                            for (int i = 0; i < lookupTargetFilterItem.items.Count; i++)
                                            {
                                                f.items[i].value = lookupTargetFilterItem.items[i].value;
                                            }
                                        }
                                        else
                                        {
                                            f.items = lookupTargetFilterItem.CloneItems();                                             
                                            f.op = lookupTargetFilterItem.op;
                                        }
                                    }
                                }
                                else
                                {//Get standard filter in subquery based on formfield/target filter match

                                    // Like mode: not the web app, an IsLike target whose first
                                    // value starts with '%' and is longer than one character, and
                                    // an active sub-query. The typed text is then searched in
                                    // every eligible string output.
                                    bool likeLookupMode = galrarix.App.ID != galrarix.App.AppID.WebApp
                                        && _lookupTargetFilterItem.op == galrarix.Query.Command.FilterOperator.IsLike
                                        && _lookupTargetFilterItem.items[0].value.Length > 1
                                        && _lookupTargetFilterItem.items[0].value.StartsWith("%")
                                        && _lookupTargetFilterItem.attributes.SubQueryActive();
                                    if (_lookupTargetFilterItem.attributes.Active() == false
                                        || _lookupTargetFilterItem.IsPickList() == false
                                        || galrarix.App.ID == galrarix.App.AppID.WebApp
                                        || likeLookupMode)
                                    {
                                        if (likeLookupMode)
                                        {
                                            _queryProcess.ValidateFilterResolveSubQueryValues(q, sub, lookupQueryItem);

                                            // The sub-query is resolved and validated first, so
                                            // its outputs have details and data types for the
                                            // checks below.
                                            _queryProcess.Validate(userSessionID, lookupQueryItem, ValidLevel.All, ValidDetails.None);

                                            bool firstDone = true;


                                            foreach (var v in lookupQueryItem.output.items)
                                            {
                                                if (v.expression == null || v.expression.buffer == null || v.expression.buffer.Length <= 0)
                                                {
                                                    if (v.function == Command.OutputFunction.None
                                                        || v.function == Command.OutputFunction.LookupCode
                                                        || v.function == Command.OutputFunction.None
                                                        || v.function == Command.OutputFunction.Expression
                                                        || v.function == Command.OutputFunction.None)
                                                    {
                                                        if (v.details != null && galrarix.Query.Library.Output.GetDataType(v) == galrarix.Schema.Field.CalDataType.String)
                                                        {
                                                            galrarix.Query.Command.FilterItem nf;
                                                            if (v.details is galrarix.Query.Command.Objects.ItemDetails)
                                                            {                                                            
                                                                galrarix.Query.Command.Objects.ItemDetails output = v.details as galrarix.Query.Command.Objects.ItemDetails;
                                                                // An output whose field has no filter restriction,
                                                                // or whose validation method is not Auto, is
                                                                // skipped.
                                                                if(output == null || output.field == null 
                                                                    || output.field.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None
                                                                    || output.field.behaviour.filter.validationMethod != galrarix.Schema.Field.FilterValidationMethod.Auto)
                                                                {
                                                                    continue;
                                                                }

                                                            }
                                                            nf = new galrarix.Query.Command.FilterItem(v.codePath, lookupTargetFilterItem.op);
                                                            nf.attributes.ignorCase = true;
                                                            nf.items = lookupTargetFilterItem.CloneItems();
                                                            // A trailing '%' is added when missing, so "%ab"
                                                            // searches as "%ab%", and matching ignores case.
                                                            if(nf.items.Count > 0 && nf.items[0].value.EndsWith("%") == false)
                                                            {
                                                                nf.items[0].value += "%";
                                                            }
                                                            addedSuperField = true;
                                                            // The added filters form one bracketed group: the
                                                            // first opens the bracket with And and the rest join
                                                            // with Or, giving "AND (a LIKE x OR b LIKE x ...)".
                                                            // The last added filter then closes the bracket.
                                                            if (firstDone == true)
                                                            {

                                                                nf.attributes.bracketOpen = 1;
                                                                firstDone = false;
                                                                nf.attributes.logic = Command.Logic.And;

                                                            }
                                                            else
                                                            {
                                                                nf.attributes.logic = Command.Logic.Or;
                                                            }

                                                            lookupQueryItem.filter.Add(nf);
                                                        }
                                                    }
                                                }                                            
                                            }                                        
                                            if (firstDone == false)
                                            {
                                                lookupQueryItem.filter.items[lookupQueryItem.filter.items.Count - 1].attributes.bracketClose = 1;
                                            }
                                       
                                        }
                                        else
                                        {
                                            // Otherwise the first visible output with no
                                            // expression and a plain function receives a copy of
                                            // the target filter, and the loop then stops.
                                            foreach (var v in lookupQueryItem.output.items)
                                            {
                                                if(v.hidden)
                                                {
                                                    continue;
                                                }
                                                if (v.expression == null|| v.expression.buffer == null || v.expression.buffer.Length <= 0)
                                                {
                                                    if (v.function == Command.OutputFunction.None
                                                        || v.function == Command.OutputFunction.LookupCode
                                                        || v.function == Command.OutputFunction.None
                                                        || v.function == Command.OutputFunction.Expression
                                                        || v.function == Command.OutputFunction.None)
                                                    {
                                                        galrarix.Query.Command.FilterItem nf = new galrarix.Query.Command.FilterItem(v.codePath, lookupTargetFilterItem.op);
                                                        nf.items = lookupTargetFilterItem.CloneItems();
                                                        // In split mode an Equal target turns into All with
                                                        // <ALL>, so the list is not narrowed to the single
                                                        // selected value.
                                                        if (filterSplitMode && nf.op == galrarix.Query.Command.FilterOperator.Equal)
                                                        {
                                                            nf.op = galrarix.Query.Command.FilterOperator.All;
                                                            if (nf.items.Count >= 1)
                                                            {
                                                                nf.items[0].value = "<ALL>";
                                                            }

                                                        }
                                                        addedSuperField = true;
                                                        // For /__sys targets the loop stops before anything
                                                        // is added, although addedSuperField is already set.
                                                        if(lookupTargetFilterItem.codePath.StartsWith("/__sys"))
                                                        {//Renintegrated ISuperfield for lookups on __sys filters
                                                            break;
                                                        }
                                                        nf.attributes.logic = Command.Logic.And;
                                                        // Outside split mode, Equal and Between become >=,
                                                        // so the list starts at the current selection
                                                        // instead of containing only it. Form tables of the
                                                        // System product keep Equal.
                                                        if (filterSplitMode == false)
                                                        {
                                                            if (nf.op == galrarix.Query.Command.FilterOperator.Equal)
                                                            {
                                                                if (queryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) == false
                                                                    || queryItem.tableCode.StartsWith("FM") == false)
                                                                {
                                                                    nf.op = galrarix.Query.Command.FilterOperator.GreaterEqual;

                                                                }
                                                            }
                                                            else if (nf.op == galrarix.Query.Command.FilterOperator.Between)
                                                            {
                                                                nf.op = galrarix.Query.Command.FilterOperator.GreaterEqual;
                                                            
                                                            }
                                                        }

                                                        lookupQueryItem.filter.Add(nf);                                                    
                                                        break;// first output only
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
                        // Values in the sub-query that refer to the outer query are resolved
                        // against q, whatever happened above.
                        _queryProcess.ValidateFilterResolveSubQueryValues(q, sub,lookupQueryItem);
                        // For a super-field target (no '/', not __sys), a matching sub-query
                        // filter left as All, <ALL>, an unresolved {@ reference or empty is forced
                        // to Equal <DEFAULT>. The outer query's own value replaces it when that
                        // value is usable.
                        if(_lookupCodePath.Contains("/") == false && _lookupCodePath.Contains("__sys") == false)
                        {
                            try
                            {
                                galrarix.Query.Command.FilterItem matchingFilterItem;
                                if(lookupQueryItem.filter.FindCodePath(_lookupCodePath, out matchingFilterItem))
                                {
                                    if (matchingFilterItem.op == Query.Command.FilterOperator.All
                                            || matchingFilterItem.items[0].value.Equals("<ALL>")
                                            || matchingFilterItem.items[0].value.Contains("{@") 
                                            || matchingFilterItem.items[0].value.Length == 0)
                                    {
                                        matchingFilterItem.op = Query.Command.FilterOperator.Equal;
                                        matchingFilterItem.items[0].value = "<DEFAULT>";
                                        galrarix.Query.Command.FilterItem originalFilterItem;
                                        if (q.filter.FindCodePath(_lookupCodePath, out originalFilterItem))
                                        {
                                            if (originalFilterItem.items[0].value.Equals("<ALL>") == false
                                                && originalFilterItem.items[0].value.Contains("{@") == false
                                                && matchingFilterItem.items[0].value.Length > 0)
                                            {
                                                matchingFilterItem.items[0].value = originalFilterItem.items[0].value;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                           
                        }


                        lookupQueryItem.debug = q.debug;

                        // Full validation of the adjusted sub-query. With suppressExecute the
                        // caller only wanted it built and validated, so the method returns here.
                        _queryProcess.Validate(userSessionID, lookupQueryItem, ValidLevel.All, ValidDetails.None);
                        if (suppressExecute)
                        {
                            return true;
                        }
                        // Summary sub-queries are made distinct so repeated values appear once in
                        // the list; detail and aggregation queries keep their rows.
                        if (lookupQueryItem.filter != null && lookupQueryItem.filter.distinct == false
                                && lookupQueryItem.mode != galrarix.Query.QueryMode.Detail
                                && lookupQueryItem.mode != galrarix.Query.QueryMode.Aggregation
                           )
                        {
                            lookupQueryItem.filter.distinct = true;
                        }

                        {
                            // The sub-query results go into the details of q, which the caller
                            // reads through lookupQueryItemMainDetails.
                            bool returnResult = _queryProcess.Execute(userSessionID, lookupQueryItem,true, out lookupQueryItemMainDetails.dataResults);
                            if(foundInSubQuery && addedFilterFromTargetFilter == false && addedSuperField == false && lookupQueryItemMainDetails.dataResults != null)
                            {
                                try
                                {
                                    galrarix.Query.Data.Results lookupQi = lookupQueryItemMainDetails.dataResults;
                                    // A single >= value that was not copied into any filter is
                                    // applied after the run: leading rows whose first cell sorts
                                    // before the value are marked "<D>".
                                    if (_lookupTargetFilterItem.op == Query.Command.FilterOperator.GreaterEqual
                                        && _lookupTargetFilterItem.items.Count == 1)
                                    {
                                        string filterValue = _lookupTargetFilterItem.items[0].value;
                                        if (filterValue.Length > 0 && filterValue.Equals("<ALL>", StringComparison.OrdinalIgnoreCase) == false)
                                        {
                                            int rowsDropped = 0;
                                            string columnValue = "";
                                            foreach (var v in lookupQi.row.items)
                                            {
                                               columnValue = galrarix.Library.Strings.FormatObject(v.cell[0].value);
                                                if (columnValue.Length != 0)
                                                {                                                    
                                                    // Rows come back in order, so the first row at or
                                                    // after the typed value ends the scan.
                                                    if (columnValue.CompareTo(filterValue) >= 0)
                                                    {//has >= in order like provides selected value and preceding one below the fold 
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        rowsDropped++;
                                                        v.cat = "<D>";
                                                    }
                                                }
                                            }
                                            // Marked rows are removed only when more than 5 rows
                                            // were marked and the list has more than 10 rows. With
                                            // 40 rows and 12 below "M", all 12 are removed; with
                                            // only 4 below, the rows stay, still carrying the
                                            // marker.
                                            const int aboveTheFoldOffset = 5;
                                            if (rowsDropped > aboveTheFoldOffset && lookupQi.row.items.Count > aboveTheFoldOffset * 2)
                                            {
                                                

                                                for (int i = lookupQi.row.items.Count -1; i >= 0;i--)
                                                {
                                                    if (lookupQi.row.items[i].cat != null && lookupQi.row.items[i].cat == "<D>")
                                                    {
                                                        lookupQi.row.items.RemoveAt(i);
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

                            return returnResult;
                        }
                    }
                }
                // A calc function sends the filter to the generated-list path. When that returns
                // false (SubString or an unhandled function), the lookup continues with the
                // category-based query.
                if (lookupTargetFilterItem.attributes.GetCalFunction() != Command.FilterCalcFunc.None)
                {
                    //If FORMAT(),CONVERT() included then navigate seperate path.
                    if (ExuecuteFunction(lookupQueryItemMainDetails, lookupQueryItem, lookupTargetFilterItem))
                    {
                        return true;
                    }
                }
                else if (filterOptionsEnforce && galrarix.Query.Library.Filter.GetDataTypeBase(lookupTargetFilterItem) == galrarix.Schema.Field.CalDataTypeBase.Date
                                                || galrarix.Query.Library.Filter.GetDataType(lookupTargetFilterItem) == galrarix.Schema.Field.CalDataType.Period)
                {
                    if (lookupTargetFilterItem.op != galrarix.Query.Command.FilterOperator.In || lookupTargetFilterItem._dataType == Schema.Field.CalDataType.Period ||
                        lookupTargetFilterItem._dataType == Schema.Field.CalDataType.Date ||
                        lookupTargetFilterItem._dataType == Schema.Field.CalDataType.DateTime ||
                        lookupTargetFilterItem._dataType == Schema.Field.CalDataType.DateTime
                        )
                    {
                        // The lookup item's filters are reduced to the super-field filter before
                        // the generated list replaces its outputs.
                        QueryFilterPrepareAndAddSuperField(lookupQueryItem, superFieldFilterItem);
                        //If filter operator is a date operator based then navigate a seperate path
                        if (ExuecuteFunction(lookupQueryItemMainDetails, lookupQueryItem, lookupTargetFilterItem))
                        {
                            return true;
                        }
                    }
                }





                // Link IDs of the lookup definition. The None branch may point them at a join
                // table and then jump into the Inheritance case.
                Guid lookupTargetLinkID = lookupTargetField.linkID;
                Guid lookupTargetLink2ID = lookupTargetField.link2ID;





                // The category of the field's lookup definition decides how the lookup query is
                // built.
                switch (lookupTargetField.category)
                {
                    case Schema.Field.ItemLookupCategory.None:

                        lookupCategoryWas = Schema.Field.ItemLookupCategory.None;
                        // Boolean fields without a lookup get the fixed Yes/No list after this
                        // switch.
                        if (lookupMainQueryField.dataType == Schema.Field.CalDataType.Boolean)
                        {
                            lookupTargetFieldIsYesNo = true;
                        }


                        // Start from a copy of q without outputs, unions or cascades; both
                        // sub-branches below replace it again.
                        lookupQueryItem = q.Clone();
                        lookupQueryItem.output.Clear();
                        if (lookupQueryItem.union != null)
                        {
                            lookupQueryItem.union = null;
                        }
                        if(lookupQueryItem.cascade != null)
                        {
                            lookupQueryItem.cascade = null;
                        }


                        // Mode None: a fresh summary query on the table behind the target field,
                        // limited only by the super-field filter and the target filter, and
                        // returning that field's distinct values.
                        if (lookupTargetField.mode == Schema.Field.ItemLookupMode.None)
                        {
                            lookupQueryItem = new Query.Command.Item(Query.QueryMode.Summary, "",
                                q.productCode, ((galrarix.Query.Command.Objects.ItemDetails)lookupTargetFilterItem.details).table.code);
                            lookupQueryItem.debug = q.debug;
                            lookupQueryItemMainDetails.table = ((galrarix.Query.Command.Objects.ItemDetails)lookupTargetFilterItem.details).table;
                            lookupQueryItem.details = lookupQueryItemMainDetails;
                            QueryFilterPrepareAndAddSuperField(lookupQueryItem, superFieldFilterItem);
                            // Cascade hints of the outer query are kept on the new lookup query.
                            if (q.options != null && q.options.hints.Contains("<QueryCascade:"))
                            {
                                lookupQueryItem.options = new galrarix.Query.Command.Options();
                                lookupQueryItem.options.hints = q.options.hints;
                            }
                            Query.Command.FilterItem saveFilterForRestore = null;
                            // PrepareTargetFilter appends this same filter object to the lookup
                            // query and may rewrite its operator and values to <ALL>. In strict
                            // mode the saved copy puts the user's operator and values back
                            // afterwards, on the lookup query as well, so the list is filtered by
                            // them. The groomed code path is not restored.
                            if (filterOptionsEnforce)
                            {
                                saveFilterForRestore = lookupTargetFilterItem.Clone(true);
                            }
                            PrepareTargetFilter(lookupTargetField, lookupQueryItem, lookupTargetFilterItem, userRefreshMode, true);
                            if (filterOptionsEnforce)
                            {
                                lookupTargetFilterItem.op = saveFilterForRestore.op;
                                lookupTargetFilterItem.items = saveFilterForRestore.items;
                            }

                         
                            // Output is the field itself, sorted ascending, with the filter's
                            // caption or the field's localised description.
                            outputItem = new Query.Command.OutputItem("/" + lookupMainQueryField.code,
                                                                       galrarix.Query.Command.OutputFunction.None);
                            outputItem.sort = 1;
                            outputItem.attributes.caption = lookupTargetFilterItem.attributes.description;

                            // Multi-checkbox writeback fields get a ValueListCode calc so the list
                            // returns codes.
                            if(lookupMainQueryField.comment.Contains("<WritebackMultiCheckbox>"))
                            {//Multi-checkbox expects codes
                                outputItem.attributes.calc = "ValueListCode";
                            }

                            if (outputItem.attributes.caption.Length == 0)
                            {
                                outputItem.attributes.caption = lookupMainQueryField.description.getText(lookupQueryItemMainDetails.userSession.language);
                            }
                            // A SubString calc on the filter becomes a SubString calc on the
                            // output, so the list shows the same fragment that the filter
                            // compares.
                            if (lookupTargetFilterItem.attributes.GetCalFunction() == Command.FilterCalcFunc.SubString)
                            {
                                int start, length;
                                lookupTargetFilterItem.attributes.GetCalFuncSubStringParms(out start, out length);
                                outputItem.attributes.SetCalFunction(Command.OutputCalcFunc.SubString, start, length);
                            }

                            outputItem.attributes.nulls = true;
                            lookupQueryItem.output.Add(outputItem);
                            // The new query is validated with the last filter, the target just
                            // appended, as the filter under check.
                            if (_queryProcess.Validate(userSessionID, lookupQueryItem,
                                                     ValidLevel.Lookup,
                                                     lookupQueryItem.filter.items.Count - 1, ValidDetails.None) == false)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Restricting modes start from a copy of the outer query, so its other
                            // filters can limit the list, with distinct rows, no top and no
                            // outputs.
                            lookupQueryItem = q.Clone();
                            lookupQueryItem.mode = galrarix.Query.QueryMode.Summary;
                            lookupQueryItem.filter.distinct = true;
                            lookupQueryItem.filter.top = 0;
                            lookupQueryItem.filter.topPercent = false;

                            lookupQueryItem.output.Clear();


                            // The clone is validated so that lookupTargetFilterItem now points at
                            // the clone's own copy of the target filter.
                            Validate(userSessionID, lookupQueryItem, filterIndex, out lookupTargetFilterItem);

                            try
                            {
                                switch (lookupTargetField.mode)
                                {
                                    case Schema.Field.ItemLookupMode.RestrictByMandatoryFilters:
                                        // Filters are removed from the end until only filterIndex
                                        // items remain, which drops the target and everything
                                        // after it; PrepareTargetFilter appends the target again.
                                        // With 5 filters and filterIndex 2, filters 0 and 1 stay.
                                        for (int i = lookupQueryItem.filter.items.Count - 1; i >= 0; i--)
                                        {//Keep everything up to this index
                                            if (lookupQueryItem.filter.items.Count <= filterIndex)
                                            {
                                                break;
                                            }
                                            lookupQueryItem.filter.Remove(lookupQueryItem.filter.items[lookupQueryItem.filter.items.Count - 1]);
                                        }
                                        // Mandatory mode then also drops the remaining filters
                                        // that IsMandatory does not flag for the query mode.
                                        for (int i = lookupQueryItem.filter.items.Count - 1; i >= 0; i--)
                                        {//Remove any other filters that are not mandatory
                                            if (galrarix.Query.Library.Filter.IsMandatory(lookupQueryItem.mode, lookupQueryItem.filter.items[i]) == false)
                                            {
                                                lookupQueryItem.filter.Remove(lookupQueryItem.filter.items[i]);
                                            }

                                        }
                                        break;
                                    case Schema.Field.ItemLookupMode.RestrictByAllFilters:
                                        // All-filters mode keeps every filter before the target.
                                        for (int i = lookupQueryItem.filter.items.Count - 1; i >= 0; i--)
                                        {
                                            if (lookupQueryItem.filter.items.Count <= filterIndex)
                                            {
                                                break;
                                            }
                                            lookupQueryItem.filter.Remove(lookupQueryItem.filter.items[lookupQueryItem.filter.items.Count - 1]);
                                        }
                                        break;
                                    case Schema.Field.ItemLookupMode.None:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                            }




                            // The target is appended without code path grooming, because the clone
                            // already works on the original table, and it becomes the only output
                            // with a blank caption.
                            PrepareTargetFilter(lookupTargetField, lookupQueryItem, lookupTargetFilterItem, userRefreshMode, false);
                            lookupQueryItem.output.Clear();
                            outputItem = new Query.Command.OutputItem(lookupTargetFilterItem.codePath,
                                                                       galrarix.Query.Command.OutputFunction.None);
                            outputItem.sort = 1;
                            outputItem.attributes.nulls = true;
                            outputItem.attributes.caption = " "; 

                            lookupQueryItem.output.Add(outputItem);
                        }

                        //Target a column in the lookups field primary table if its not a listOfCodes type query
                        if (lookupMainQueryField.behaviour.filter.validationMethod != galrarix.Schema.Field.FilterValidationMethod.ValueList)
                        {
                            // A unique field gets a description column from its table: the first
                            // visible string field, not a measure and not suppressed, within the
                            // five fields after it. A field at index 3 checks indexes 4 to 8.
                            if (lookupMainQueryField.isUnique)
                            {
                                int searchCounter = -1;
                                galrarix.Schema.Field.Item sField = null;
                                for (int n = 0; n < lookupMainQueryField.parent.field.items.Count; n++)
                                {
                                    sField = lookupMainQueryField.parent.field.items[n];
                                    if (lookupMainQueryField.ID.Equals(sField.ID))
                                    {
                                        searchCounter = n;
                                        continue;
                                    }
                                    if (searchCounter != -1)
                                    {
                                        if (n - searchCounter > 5)
                                        {
                                            break;
                                        }
                                        if (sField.attributes.isMeasure == false && sField.behaviour.output.restrict != galrarix.Schema.Field.OutputRestrictions.Suppress
                                            && sField.visible == true
                                            && sField.dataType == galrarix.Schema.Field.CalDataType.String)
                                        {
                                            outputItem = new Query.Command.OutputItem("/" + sField.code,
                                                                                    galrarix.Query.Command.OutputFunction.None);
                                            outputItem.attributes.caption = sField.description.getText(lookupQueryItemMainDetails.userSession.language);
                                            lookupQueryItem.output.Add(outputItem);
                                            break;// first output only
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For a non-unique field, the hierarchy node straight after it
                                // must be a visible field whose SQL join mentions this field's SQL
                                // name. A match means the field is a key into another table, and
                                // the lookup is redirected there.
                                bool targetFieldFound = false;
                                Schema.Hierarchy.Node node;
                                Schema.Hierarchy.Node nodeParent;
                                galrarix.Schema.Field.Item foundField = null;
                                galrarix.Schema.Hierarchy.Node fieldNode = null;
                                if (lookupMainQueryField.parent.field.hierarchy.FindAnyObjectID(lookupMainQueryField.ID, out node, out nodeParent))
                                {
                                    Schema.Field.Item fieldDesc = null;
                                    if (nodeParent == null)
                                    {//Top level node, search the nodes of the field hierarchy
                                        // At top level, a following node that is not a plain field
                                        // ends the search. A join back to the table of the
                                        // filter's field is rejected. Only the first node after
                                        // the field is examined.
                                        for (int n = 0; n < lookupMainQueryField.parent.field.hierarchy.nodes.Count; n++)
                                        {
                                            fieldNode = lookupMainQueryField.parent.field.hierarchy.nodes[n];
                                            if (fieldNode.ID.Equals(node.ID))
                                            {
                                                targetFieldFound = true;
                                                continue;
                                            }
                                            if (targetFieldFound)
                                            {
                                                if (fieldNode.field == null || fieldNode.field.item.category != Schema.Field.Category.Field)
                                                {
                                                    break;
                                                }
                                                foundField = fieldNode.field.item;
                                                if (foundField.visible == false)
                                                {
                                                    foundField = null;
                                                    break;
                                                }
                                                if (foundField.sql.join.ToLower().Contains(lookupMainQueryField.sql.name.ToLower()) == false)
                                                {//Not joined to this field
                                                    foundField = null;
                                                    break;
                                                }
                                                try
                                                {
                                                    //Joined back to the same table, skip
                                                    if (foundField.linkID.Equals(((galrarix.Query.Command.Objects.ItemDetails)lookupTargetFilterItem.details).table.ID))
                                                    {
                                                        foundField = null;
                                                    }
                                                    break;
                                                }
                                                catch
                                                {
                                                    break;
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // Inside a parent node, only the sibling straight after
                                        // the field is tried, and it is kept only if its join
                                        // mentions the field.
                                        for (int n = 0; n < nodeParent.nodes.Count; n++)
                                        {
                                            fieldNode = nodeParent.nodes[n];
                                            if (fieldNode.ID.Equals(node.ID))
                                            {
                                                targetFieldFound = true;
                                                continue;
                                            }
                                            if (targetFieldFound)
                                            {
                                                if (fieldNode.field == null || fieldNode.field.item.category != Schema.Field.Category.Field)
                                                {
                                                    break;
                                                }
                                                foundField = fieldNode.field.item;
                                                if (foundField.visible == false)
                                                {
                                                    foundField = null;
                                                    break;
                                                }
                                                if (foundField.sql.join.ToLower().Contains(lookupMainQueryField.sql.name.ToLower()))
                                                {
                                                    break;
                                                }
                                                foundField = null;
                                                break;
                                            }
                                        }
                                    }
                                    fieldDesc = foundField;
                                    if (foundField != null)
                                    {//Lookup the join field and find the relevant key and look now for description in its join table
                                        // The joined table is looked up by the found field's link
                                        // ID, and a column inside it is chosen as link2, so the
                                        // lookup runs as Inheritance against that table.
                                        lookupTargetLinkID = foundField.linkID;

                                        Schema.Table.Item joinTable;
                                        if (foundField.parent.parent.FindID(lookupTargetLinkID, out joinTable))
                                        {
                                            for (int n = 0; n < joinTable.field.items.Count; n++)
                                            {
                                                foundField = joinTable.field.items[n];
                                                if (foundField.visible)
                                                {
                                                    // First choice: a visible column whose SQL name
                                                    // contains this field's SQL name.
                                                    if (foundField.sql.name.ToLower().Contains(lookupMainQueryField.sql.name.ToLower().Trim()))
                                                    {
                                                        lookupTargetLink2ID = foundField.ID;
                                                        goto case Schema.Field.ItemLookupCategory.Inheritance;
                                                    }
                                                }
                                            }

                                            try
                                            {
                                                if (lookupMainQueryField.sql.name.Contains("(") == false && fieldDesc != null)
                                                {
                                                    string join = fieldDesc.sql.join;
                                                    string itemName, sqlName;
                                                    // Second choice, for self-joins: the join text
                                                    // contains "{_Table.Alias}.<field>" and exactly two
                                                    // "{_Join.Alias}" markers. The column name between
                                                    // "{_Join.Alias}." and "=" is then matched by SQL
                                                    // name.
                                                    if (join.ToLower().Contains(("{_Table.Alias}." + lookupMainQueryField.sql.name.Trim()).ToLower()) && ((join.Length - join.Replace("{_Join.Alias}", "").Length) / "{_Join.Alias}".Length) == 2 &&
                                                        galrarix.Library.Strings.FindBlock("{_Join.Alias}." , "=", ref join, out sqlName, out itemName))

                                                    {//Self joining, match on the joined column name
                                                        itemName = itemName.Trim();
                                                        for (int n = 0; n < joinTable.field.items.Count; n++)
                                                        {
                                                            foundField = joinTable.field.items[n];
                                                            if (foundField.category == Schema.Field.Category.Field && foundField.visible
                                                                && foundField.sql.name.Trim().Equals(itemName, StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                lookupTargetLink2ID = foundField.ID;
                                                                goto case Schema.Field.ItemLookupCategory.Inheritance;
                                                            }                                                           
                                                        }
                                                    }
                                                }

                                            }
                                            catch
                                            {
                                            }

                                            //Look for first visible table column in join table
                                            for (int n = 0; n < joinTable.field.items.Count; n++)
                                            {
                                                foundField = joinTable.field.items[n];
                                                if (foundField.visible && foundField.isUnique)
                                                {
                                                    lookupTargetLink2ID = foundField.ID;
                                                    goto case Schema.Field.ItemLookupCategory.Inheritance;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Reached when no redirect happened. The lookup query built above runs
                        // after the switch.
                        break;



                    // FieldList: the lookup shows the columns listed in the definition's link
                    // list, the first being the searched one.
                    case Schema.Field.ItemLookupCategory.FieldList:
                        {
                            lookupCategoryWas = Schema.Field.ItemLookupCategory.FieldList;



                            string targetType, adm;
                            // Parameter text comes from a <LookupParams> hint when none is set
                            // yet, with writeback markers removed.
                            if (q.OptionsActive() && lookupParmList.Length == 0 && q.options.hints.Contains("<LookupParams>"))
                            {
                                
                                string notInBuffer = q.options.hints;

                                if (galrarix.Library.Strings.FindBlock("<LookupParams>", "</LookupParams>", ref notInBuffer, out targetType,  out adm))
                                {
                                    lookupParmList = adm.Replace("[HintDescForWriteBack]", "").Replace("|[HintDescForWriteBack]", "");
                                }

                            }


                            // An inheritance call that added mapped super filters keeps all
                            // filters of its incoming query, so those filters stay on the lookup.
                            if (passFiltersMode)
                            {
                                lookupQueryItem = q.Clone();
                                lookupQueryItem.mode = galrarix.Query.QueryMode.Summary;
                                lookupQueryItem.filter.distinct = true;
                                lookupQueryItem.filter.top = 0;
                                lookupQueryItem.filter.topPercent = false;
                                lookupQueryItem.output.Clear();
                                Validate(userSessionID, lookupQueryItem, filterIndex, out lookupTargetFilterItem);
                            }
                            else
                            {

                                // Mode None builds a new summary query on the target field's
                                // table; the other modes clone the incoming query and trim filters
                                // as in the None category.
                                if (lookupTargetField.mode == Schema.Field.ItemLookupMode.None)
                                {
                                    lookupQueryItem = new Query.Command.Item(Query.QueryMode.Summary, "",
                                        q.productCode, ((galrarix.Query.Command.Objects.ItemDetails)lookupTargetFilterItem.details).table.code);
                                    lookupQueryItem.debug = q.debug;
                                    QueryFilterPrepareAndAddSuperField(lookupQueryItem, superFieldFilterItem);
                                }
                                else
                                {
                                    lookupQueryItem = q.Clone();
                                    lookupQueryItem.mode = galrarix.Query.QueryMode.Summary;
                                    lookupQueryItem.filter.distinct = true;
                                    lookupQueryItem.filter.top = 0;
                                    lookupQueryItem.filter.topPercent = false;
                                    lookupQueryItem.output.Clear();
                                    Validate(userSessionID, lookupQueryItem, filterIndex, out lookupTargetFilterItem);
                                    try
                                    {
                                        switch (lookupTargetField.mode)
                                        {

                                            case Schema.Field.ItemLookupMode.RestrictByMandatoryFilters:

                                                for (int i = lookupQueryItem.filter.items.Count - 1; i >= 0; i--)
                                                {//Keep everything up to this index
                                                    if (lookupQueryItem.filter.items.Count <= filterIndex)
                                                    {
                                                        break;
                                                    }
                                                    lookupQueryItem.filter.Remove(lookupQueryItem.filter.items[lookupQueryItem.filter.items.Count - 1]);
                                                }
                                                for (int i = lookupQueryItem.filter.items.Count - 1; i >= 0; i--)
                                                {//Remove any other filters that are not mandatory
                                                    if (galrarix.Query.Library.Filter.IsMandatory(lookupQueryItem.mode, lookupQueryItem.filter.items[i]) == false)
                                                    {
                                                        lookupQueryItem.filter.Remove(lookupQueryItem.filter.items[i]);
                                                    }

                                                }
                                                break;
                                            case Schema.Field.ItemLookupMode.RestrictByAllFilters:
                                                for (int i = lookupQueryItem.filter.items.Count - 1; i >= 0; i--)
                                                {
                                                    if (lookupQueryItem.filter.items.Count <= filterIndex)
                                                    {
                                                        break;
                                                    }
                                                    lookupQueryItem.filter.Remove(lookupQueryItem.filter.items[lookupQueryItem.filter.items.Count - 1]);
                                                }
                                                break;
                                            case Schema.Field.ItemLookupMode.None:
                                                break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                                    }
                                }

                                // When the target code path names a parent table, the lookup moves
                                // to that table. "/A/B*x/Field" is cut to "/A/B*x", then to "B*x",
                                // then to "B". A path like "/Field" has its only '/' at index 0
                                // and is skipped.
                                int slashIndex = lookupTargetFilterItem.codePath.LastIndexOf("/");
                                if (slashIndex > 0)
                                {//Target table is the parent of the field in the code path
                                    string tableCodeFromPath = galrarix.Library.Strings.MidZ(lookupTargetFilterItem.codePath, 0, slashIndex);
                                    slashIndex = tableCodeFromPath.LastIndexOf("/");
                                    if (slashIndex >= 0)
                                    {
                                        tableCodeFromPath = galrarix.Library.Strings.MidZ(tableCodeFromPath, slashIndex + 1, 1000);
                                    }
                                    slashIndex = tableCodeFromPath.IndexOf("*");
                                    if (slashIndex > 0)
                                    {
                                        tableCodeFromPath = galrarix.Library.Strings.MidZ(tableCodeFromPath, 0, slashIndex);
                                    }
                                    // Moving to another table also resets the filters to the
                                    // super-field filter, because filters of the old table would
                                    // not apply.
                                    if (tableCodeFromPath.Equals(lookupQueryItemMainDetails.table.code) == false)
                                    {
                                        lookupQueryItem.tableCode = tableCodeFromPath;
                                        lookupQueryItemMainDetails.product.table.FindCode(tableCodeFromPath, out lookupQueryItemMainDetails.table);
                                        QueryFilterPrepareAndAddSuperField(lookupQueryItem, superFieldFilterItem);
                                    }
                                }

                                // Same strict-mode save and restore around PrepareTargetFilter as
                                // in the None category.
                                Query.Command.FilterItem saveFilterForRestore = null;
                                if (filterOptionsEnforce)
                                {
                                    saveFilterForRestore = lookupTargetFilterItem.Clone(true);
                                }
                                PrepareTargetFilter(lookupTargetField, lookupQueryItem, lookupTargetFilterItem, userRefreshMode, true);
                                if (filterOptionsEnforce)
                                {
                                    lookupTargetFilterItem.op = saveFilterForRestore.op;
                                    lookupTargetFilterItem.items = saveFilterForRestore.items;
                                }

                            }

                            bool targetFieldFilterAdded = false;

                            // Link items whose field is not in the lookup table are skipped, so
                            // output positions follow the fields that exist.
                            for (int i = 0; i < lookupTargetField.linkList.items.Count; i++)
                            {

                                if (lookupQueryItemMainDetails.table.field.FindID(lookupTargetField.linkList.items[i].ID, out lookupMainQueryField) == false)
                                {

                                    continue;
                                }
                                outputItem = new Query.Command.OutputItem("/" + lookupMainQueryField.code,
                                                                           galrarix.Query.Command.OutputFunction.None);
                                if(lookupMainQueryField.comment.Contains("<WritebackMultiCheckbox>"))
                                {
                                    outputItem.attributes.calc = "ValueListCode";
                                }

                                outputItem.attributes.caption = lookupTargetFilterItem.attributes.description;
                                // Only the first output may use the filter's caption; later
                                // outputs and empty captions use the field's localised
                                // description.
                                if (outputItem.attributes.caption.Length == 0 || i > 0)
                                {//Honor field supplied alternate caption than to lookups own caption
                                    outputItem.attributes.caption = lookupMainQueryField.description.getText(lookupQueryItemMainDetails.userSession.language);
                                }
                                outputItem.sort = i + 1;//Make sure there is an order for output selection in lookup options
                                if (i == 0)
                                {//Dont allow overriding the first item, as its the one to search in the lookup query                           
                                    // A SubString on the first output comes from _substringStart
                                    // and _substringLength when ExuecuteFunction recorded them,
                                    // otherwise from the filter attributes. targetFieldFilterAdded
                                    // then stops every later link output from being added, so the
                                    // substring column is listed alone.
                                    if (lookupTargetFilterItem.attributes.GetCalFunction() == Command.FilterCalcFunc.SubString || _substringStart != -1)
                                    {
                                        int start, length;
                                        if(_substringStart >= 0)
                                        {
                                            start = _substringStart;
                                            length = _substringLength;

                                        }
                                        else
                                        {
                                            lookupTargetFilterItem.attributes.GetCalFuncSubStringParms(out start, out length);
                                        }
                                        outputItem.attributes.SetCalFunction(Command.OutputCalcFunc.SubString, start, length);
                                        outputItem.attributes.nulls = true;
                                        lookupQueryItem.output.Add(outputItem);
                                        targetFieldFilterAdded = true;
                                        continue;

                                    }
                                }

                                outputItem.attributes.nulls = true;
                                if (targetFieldFilterAdded == false)
                                {
                                    lookupQueryItem.output.Add(outputItem);
                                }
                            }

                            string sortBlock, pSort;
                            // A "Sort[n]" entry in the definition's parmList replaces the default
                            // sort. "Sort[2]" sorts output 2 first and output 1 second. "Sort[-1]"
                            // sorts output 1 descending and output 2 second.
                            if (lookupTargetField.parmList.Contains("Sort[") && galrarix.Library.Strings.FindBlock("Sort[", "]", ref lookupTargetField.parmList, out sortBlock, out pSort))
                            {
                                int i = galrarix.Library.Data.ValInt(pSort);
                                if (Math.Abs(i) <= lookupQueryItem.output.items.Count)
                                {
                                    foreach (galrarix.Query.Command.OutputItem v in lookupQueryItem.output.items)
                                    {
                                        v.sort = 0;
                                    }

                                    int s = 1;
                                    if (i < 0)
                                    {
                                        s = -1;
                                    }
                                    lookupQueryItem.output.items[Math.Abs(i) - 1].sort = s;
                                    if (Math.Abs(i) > 1)
                                    {
                                        lookupQueryItem.output.items[0].sort = 2;
                                    }
                                    else
                                    if (Math.Abs(i) == 1 && lookupQueryItem.output.items.Count >= 2)
                                    {
                                        lookupQueryItem.output.items[1].sort = 2;
                                    }
                                }
                            }

                            // Validation at Lookup level. On success the details are taken from
                            // the validated query, whose table may differ from q.
                            if (_queryProcess.Validate(userSessionID, lookupQueryItem,
                                                     ValidLevel.Lookup,
                                                     lookupQueryItem.filter.items.Count - 1, ValidDetails.None) == false)
                            {
                                return false;
                            }
                            else
                            {
                                lookupQueryItemMainDetails = (galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details;
                            }

                            break;
                        }

                    case Schema.Field.ItemLookupCategory.Hierarchy:
                        // Hierarchy: a summary query on the linked table with one output per link
                        // item. The first output is sorted, and the code later addresses the third
                        // output (index 2) for the level filters.
                        lookupCategoryWas = Schema.Field.ItemLookupCategory.Hierarchy;



                        Schema.Table.Item hTable = null;
                        // A broken table link returns false with InvalidTable status on the lookup
                        // item.
                        if (lookupQueryItemMainDetails.product.table.FindID(lookupTargetLinkID, out hTable) == false)
                        {

                            lookupQueryItem.status = new Status.Item(Status.Category.InvalidTable,
                                                  lookupTargetField.linkID.ToString(), "Broken lookup table link id "
                                                 + lookupTargetField.linkID.ToString(), "");

                            return false;
                        }
                        lookupQueryItem = new Query.Command.Item(Query.QueryMode.Summary, "",
                            q.productCode, hTable.code);
                        lookupQueryItem.debug = q.debug;
                        QueryFilterPrepareAndAddSuperField(lookupQueryItem, superFieldFilterItem);
                        lookupQueryItem.output.Clear();


                        int ic = 0;
                        foreach (galrarix.Schema.Field.ItemLookupLinkItem i in lookupTargetField.linkList.items)
                        {

                            Schema.Field.Item hField;
                            if (hTable.field.FindID(i.ID, out hField) == false)
                            {

                                lookupQueryItem.status = new Status.Item(Status.Category.InvalidTable,
                                                      lookupTargetField.linkID.ToString(), "Broken hierarchy lookup on table " + hTable.code + " field ID not found " + i.ID.ToString(), "");
                                return false;
                            }
                            Query.Command.OutputItem hOutputItem = new Query.Command.OutputItem("/" + hField.code, galrarix.Query.Command.OutputFunction.None);
                            if (ic == 0)
                            {
                                hOutputItem.sort = 1;
                            }

                            lookupQueryItem.output.Add(hOutputItem);

                            // Link items after the third are level columns. With 6 link items, the
                            // start index is 3 and the count is 3.
                            if (ic > 2)
                            {

                                if (hierarchyColumnsStartAtIndex == 0)
                                {
                                    hierarchyColumnsStartAtIndex = ic;
                                }
                                hierarchyColumnCount++;
                            }
                            ic++;
                        }

                        

                        if (lookupTargetField.mode == Schema.Field.ItemLookupMode.LazyLoadNodes)
                        {
                            lookupOptionsBuffer = "<LazyLoadNodes>true</LazyLoadNodes>";
                        }
                        try
                        {
                            // The field's own parameter list is used when no list came from hints.
                            if (lookupMainQueryField.lookup.parmList != null && lookupParmList.Length == 0)
                            {
                                lookupParmList = lookupMainQueryField.lookup.parmList;
                            }
                        }
                        catch
                        {
                        }

                        if (lookupTargetField.mode == Schema.Field.ItemLookupMode.LazyLoadNodes && q.options != null)
                        {
                            // Loading a selected node path: a LIKE filter on the first output with
                            // path+"%" (handed to the hierarchy validation, not added to the
                            // query) and an Equal filter on the level of that path, added to the
                            // lookup query.
                            if (q.options.hints.Contains("<LookupLoadSelectedNodePath>"))
                            {
                                string nNotInBuffer, nResultBuffer;
                                galrarix.Library.Strings.FindBlock("<LookupLoadSelectedNodePath>", "</LookupLoadSelectedNodePath>", ref q.options.hints, out nNotInBuffer, out nResultBuffer);
                                galrarix.Query.Command.FilterItem fi = new galrarix.Query.Command.FilterItem();
                                fi.codePath = lookupQueryItem.output.items[0].codePath;
                                fi.op = galrarix.Query.Command.FilterOperator.IsLike;
                                fi.items.Add(new galrarix.Query.Command.FilterValue(nResultBuffer + "%"));
                                galrarix.Query.Command.FilterItem levelFilter = new galrarix.Query.Command.FilterItem();
                                levelFilter.codePath = lookupQueryItem.output.items[2].codePath;
                                levelFilter.op = galrarix.Query.Command.FilterOperator.Equal;
                                levelFilter.items.Add(new galrarix.Query.Command.FilterValue((object)galrarix.Query.Library.Hierarchy.GetLevel(nResultBuffer)));
                                lookupQueryItem.filter.Add(levelFilter);
                                Query.Process fr = new Process(_core);
                                string filterResults;
                                fr.ValidateFilterValueHierarchy(userSessionID, lookupQueryItem, hierarchyColumnsStartAtIndex, hierarchyColumnCount, fi, "", true, out filterResults);
                            }
                            // Lazy root loading keeps only level 1 nodes.
                            if (q.options.hints.Contains("<LookupLazyLoadRootNodes>true"))
                            {

                                galrarix.Query.Command.FilterItem levelFilter = new galrarix.Query.Command.FilterItem();
                                levelFilter.codePath = lookupQueryItem.output.items[2].codePath;
                                levelFilter.op = galrarix.Query.Command.FilterOperator.Equal;
                                levelFilter.items.Add(new galrarix.Query.Command.FilterValue("1"));
                                lookupQueryItem.filter.Add(levelFilter);

                            }
                        }

                        break;


                    // Inheritance: the lookup is delegated to the field that this field links to
                    // in another table, by running ExecuteRecursive on a query against that table.
                    case Schema.Field.ItemLookupCategory.Inheritance:

                        Schema.Table.Item table = null;
                        Schema.Field.Item fLink = null;
                        if (lookupParmList.Length == 0)
                        {//Here if deeper level link are an issues.
                            if (lookupMainQueryField != null && lookupMainQueryField.lookup.parmList.Length > 0)
                            {
                                lookupParmList = lookupMainQueryField.lookup.parmList.Replace("[HintDescForWriteBack]", "").Replace("|[HintDescForWriteBack]", "");
                            }
                        }

                        // Either link ID failing to resolve returns false with a status naming the
                        // broken ID.
                        if (lookupQueryItemMainDetails.product.table.FindID(lookupTargetLinkID, out table) == false)
                        {

                            lookupQueryItem.status = new Status.Item(Status.Category.InvalidTable,
                                                  lookupTargetField.linkID.ToString(), "Broken lookup table link id "
                                                 + lookupTargetField.linkID.ToString(), "");

                            return false;
                        }
                        if (table.field.FindID(lookupTargetLink2ID, out fLink) == false)
                        {


                            lookupQueryItem.status = new Status.Item(Status.Category.InvalidCodePath,
                                                  lookupTargetField.link2ID.ToString(), "Broken lookup field link id "
                                                 + lookupTargetField.link2ID.ToString(), "");
                            return false;
                        }
                        // The recursive query is a copy of q moved to the linked table, without
                        // outputs and with only the super-field filter.
                        Query.Command.Item lookupQueryItemRecursive = q.Clone();
                        lookupQueryItemRecursive.tableCode = table.code;

                        lookupQueryItemRecursive.output.Clear();

                        QueryFilterPrepareAndAddSuperField(lookupQueryItemRecursive, superFieldFilterItem);

                        bool recursiveSuperFieldsAdded = false;

                        // When the linked field is itself a FieldList lookup, the outer filters on
                        // the main field's link items are mapped by position. A filter on the i-th
                        // link item of the main field becomes a filter on the i-th link item of
                        // the linked field, excluding the linked field itself, with the same
                        // operator and value list object.
                        if (fLink.lookup.category == Schema.Field.ItemLookupCategory.FieldList
                            && fLink.lookup.linkList != null
                            && lookupMainQueryField.lookup.linkList != null
                            && fLink.lookup.linkList.items != null)
                        {
                            int i = -1;

                            foreach (Schema.Field.ItemLookupLinkItem linkItem in lookupMainQueryField.lookup.linkList.items)
                            {
                                i++;
                                if (linkItem.ID.Equals(System.Guid.Empty) == false)
                                {
                                    foreach (Query.Command.FilterItem superFilter in q.filter.items)
                                    {
                                        if (superFilter.details is Query.Command.Objects.ItemDetails)
                                        {
                                            if (((Query.Command.Objects.ItemDetails)superFilter.details).field.ID.Equals(linkItem.ID))
                                            {
                                                int n = -1;
                                                foreach (Schema.Field.ItemLookupLinkItem linkItemForSuper in fLink.lookup.linkList.items)
                                                {
                                                    n++;
                                                    if (n == i)
                                                    {
                                                        Schema.Field.Item iField;
                                                        if (table.field.FindID(linkItemForSuper.ID, out iField) && iField.ID.Equals(fLink.ID) == false)
                                                        {
                                                            recursiveSuperFieldsAdded = true;
                                                            Query.Command.FilterItem nf = new galrarix.Query.Command.FilterItem("/" + iField.code, superFilter.op, "");
                                                            nf.items = superFilter.items;
                                                            lookupQueryItemRecursive.filter.Add(nf);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The target filter moves to the linked field with the same operator and
                        // the same value list object. Case-insensitive matching is kept for string
                        // filters.
                        Query.Command.FilterItem fltItem = new Query.Command.FilterItem("/" + fLink.code, lookupTargetFilterItem.op, "");
                        fltItem.items = lookupTargetFilterItem.items;

                        if (lookupTargetFilterItem.attributes.ignorCase && galrarix.Query.Library.Filter.GetDataTypeBase(lookupTargetFilterItem) == Schema.Field.CalDataTypeBase.String)
                        {
                            fltItem.attributes.ignorCase = true;
                        }
                        lookupQueryItemRecursive.filter.Add(fltItem);
                        Int32 filterIndex2 = lookupQueryItemRecursive.filter.items.Count - 1;

                        Command.FilterItem targetFilter;
                        // The recursive query is validated to give the new filter its details
                        // before recursion, and a failure copies its status to the lookup item.
                        if (Validate(userSessionID, lookupQueryItemRecursive, filterIndex2,
                                        out targetFilter) == false)
                        {
                            lookupQueryItem.status = lookupQueryItemRecursive.status;
                            return false;
                        }

                        // Recursion shares callDepth, so loops of inheritance links end with the
                        // depth error. passFiltersMode is true only when mapped super filters were
                        // added, so the next level keeps them.
                        return ExecuteRecursive(userSessionID, lookupQueryItemRecursive,
                                                     filterIndex2, userRefreshMode,recursiveSuperFieldsAdded,
                                                     ref callDepth,
                                                     out lookupQueryItem,false);

                    case Schema.Field.ItemLookupCategory.Auto:
                        {
                            // Auto returns an empty result by default. The results object is
                            // shared between q's details and a new details object on the lookup
                            // item.
                            lookupQueryItemMainDetails.dataResults = new galrarix.Query.Data.Results();
                            lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                            lookupQueryItem.details = new Query.Command.Objects.MainDetails();
                            ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults = lookupQueryItemMainDetails.dataResults;
                            // The table-redirect pseudo-field lists tables whose visible field
                            // codes, in order, match the current table's. The signature is the
                            // codes joined as "[Code][Name]".
                            if (_lookupCodePath.Equals("/__sysFldTableRedirect"))
                            {//List tables having the same visible fields as the current table
                                try
                                {
                                    galrarix.Query.Data.ColumnList columns = lookupQueryItemMainDetails.dataResults.column;
                                    columns.Add(new galrarix.Query.Data.ColumnItem(lookupQueryItemMainDetails.LanguageTextGet("Code"), "code"));
                                    columns.Add(new galrarix.Query.Data.ColumnItem(lookupQueryItemMainDetails.LanguageTextGet("Description"), "description"));
                                    galrarix.Query.Data.RowList rows = lookupQueryItemMainDetails.dataResults.row;
                                    try
                                    {
                                        galrarix.Schema.Table.Item currentTable = lookupQueryItemMainDetails.table;
                                        string currentTableFields = "";
                                        foreach (galrarix.Schema.Field.Item field in currentTable.field.items)
                                        {
                                            if (field.visible)
                                            {
                                                currentTableFields = currentTableFields + "[" + field.code.ToString() + "]";
                                            }
                                        }
                                        foreach (galrarix.Schema.Table.Item otherTable in lookupMainQueryField.parent.parent.items)
                                        {
                                            if (otherTable.visible)
                                            {
                                                try
                                                {
                                                    string otherTableFields = "";
                                                    foreach (galrarix.Schema.Field.Item field in otherTable.field.items)
                                                    {
                                                        if (field.visible)
                                                        {
                                                            otherTableFields = otherTableFields + "[" + field.code.ToString() + "]";
                                                        }
                                                    }
                                                    if (currentTableFields.Equals(otherTableFields) == false)
                                                    {
                                                        continue;
                                                    }
                                                    galrarix.Query.Data.RowItem rowItem = new galrarix.Query.Data.RowItem();
                                                    rowItem.cell.Add(new galrarix.Query.Data.CellItem(otherTable.code));
                                                    rowItem.cell.Add(new galrarix.Query.Data.CellItem(otherTable.description.getText()));
                                                    rows.Add(rowItem);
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
                                    // One match or none (the current table usually matches itself)
                                    // falls back to listing every visible table.
                                    if (rows.items.Count <= 1)
                                    {//No matching tables, list all visible tables
                                        rows.items.Clear();
                                        foreach (galrarix.Schema.Table.Item otherTable in lookupMainQueryField.parent.parent.items)
                                        {
                                            if (otherTable.visible)
                                            {
                                                try
                                                {
                                                    galrarix.Query.Data.RowItem rowItem = new galrarix.Query.Data.RowItem();
                                                    rowItem.cell.Add(new galrarix.Query.Data.CellItem(otherTable.code));
                                                    rowItem.cell.Add(new galrarix.Query.Data.CellItem(otherTable.description.getText()));
                                                    rows.Add(rowItem);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                    lookupQueryItem.output.Clear();
                                    outputItem = new galrarix.Query.Command.OutputItem(lookupTargetFilterItem.codePath, galrarix.Query.Command.OutputFunction.None);
                                    outputItem.attributes.caption = galrarix.Query.Library.Filter.GetDescription(lookupTargetFilterItem);
                                    lookupQueryItem.output.Add(outputItem);
                                    outputItem = new galrarix.Query.Command.OutputItem(lookupTargetFilterItem.codePath, galrarix.Query.Command.OutputFunction.None);
                                    outputItem.attributes.caption = lookupQueryItemMainDetails.LanguageTextGet("Description");
                                    lookupQueryItem.output.Add(outputItem);
                                }
                                catch
                                {
                                }
                            }
                            return true;
                        }
                }

                // The user's operator is kept before AutoAdjustOperatorBasedOnValues may change
                // it, because strict value-list filtering uses the original.
                Query.Command.FilterOperator originalOperator = lookupTargetFilterItem.op;
                galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(lookupTargetFilterItem, lookupQueryItem.mode);
                if (lookupMainQueryField != null && lookupTargetField.category == Schema.Field.ItemLookupCategory.None)
                {
                    string valueListBuffer = "";
                    // Value-list fields and Boolean fields with no lookup get a fixed three-entry
                    // list: All, Y (non-zero) and N (zero).
                    if (lookupMainQueryField.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.ValueList || lookupTargetFieldIsYesNo)
                    {//Fixed Yes/No list
                        valueListBuffer = "<item>\r\n<code><ALL></code><description>All</description></item>\r\n<item>\r\n<code>Y</code><description>Yes</description><where>{_Field.SQL.Name}<>0</where><value>1,-1</value></item>\r\n<item>\r\n<code>N</code><description>No</description><where>{_Field.SQL.Name}=0</where><value>0</value></item>\r\n";
                        // With a language set, descriptions are localised and the Y code changes
                        // by the first two letters of the language code: S for es and pt, O for
                        // fr, J for de and dl.
                        if (lookupQueryItemMainDetails != null && lookupQueryItemMainDetails.LanguageCode().Length > 0)
                        {
                            valueListBuffer = valueListBuffer.Replace("<description>All</description>", "<description>" + lookupQueryItemMainDetails.LanguageTextGet("FilterValuesAll") + "</description>");
                            valueListBuffer = valueListBuffer.Replace("<description>Yes</description>", "<description>" + lookupQueryItemMainDetails.LanguageTextGet("ConfirmYes") + "</description>");
                            valueListBuffer = valueListBuffer.Replace("<description>No</description>", "<description>" + lookupQueryItemMainDetails.LanguageTextGet("ConfirmNo") + "</description>");
                            switch (galrarix.Library.Strings.MidZ(lookupQueryItemMainDetails.LanguageCode(), 0, 2).ToLower())
                            {
                                case "es":
                                case "pt":
                                    valueListBuffer = valueListBuffer.Replace("<code>Y</code>", "<code>S</code>");
                                    break;
                                case "fr":
                                    valueListBuffer = valueListBuffer.Replace("<code>Y</code>", "<code>O</code>");
                                    break;
                                case "de":
                                case "dl":
                                    valueListBuffer = valueListBuffer.Replace("<code>Y</code>", "<code>J</code>");
                                    break;
                            }
                        }
                    }
                    if (lookupMainQueryField.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.ValueList || valueListBuffer.Length > 0)
                    {
                        // A value-list field without the built-in Yes/No text uses the list stored
                        // in its validation buffer.
                        if (valueListBuffer.Length == 0)
                        {
                            valueListBuffer = lookupMainQueryField.behaviour.filter.validationBuffer;
                        }
                        string loadError;
                        galrarix.Schema.Field.ValueList.List valueList = new galrarix.Schema.Field.ValueList.List();
                        bool resolverLookupModeWas = false;
                        bool resolverWritebackModeWas = false;
                        bool resolverLookupModeWritebackWas = false;
                        // Resolver modes are saved and lookup mode switched on while the list
                        // loads. Writeback queries also switch on the writeback flags, and
                        // {?Filter.Mode} is replaced with "Writeback".
                        if (_queryProcess._resolver != null)
                        {
                            resolverLookupModeWas = _queryProcess._resolver._lookupMode;
                            resolverWritebackModeWas = _queryProcess._resolver._writebackMode;
                            _queryProcess._resolver._lookupMode = true;
                        }
                        if (queryItem.mode == Query.QueryMode.Writeback)
                        {
                            _queryProcess._resolver._writebackMode = true;
                            _queryProcess._resolver._lookupModeWriteback = true;
                        }
                        if (valueListBuffer.Contains("{?Filter.Mode}") && queryItem.mode == Query.QueryMode.Writeback)
                        {
                            valueListBuffer = valueListBuffer.Replace("{?Filter.Mode}", "\"Writeback\"");
                        }
                        // A list that fails to load puts the resolver's lookup flag back and
                        // returns false with the loader's message as an Error status on queryItem.
                        if (valueList.Load(valueListBuffer, _queryProcess._resolver, queryItem.mode == Query.QueryMode.Writeback, out loadError) == false)
                        {
                            if (_queryProcess._resolver != null)
                            {
                                _queryProcess._resolver._lookupMode = resolverLookupModeWas;
                            }
                            if (queryItem.status == null)
                            {
                                queryItem.status = new Status.Item();
                            }
                            queryItem.status.category = Status.Category.Error;
                            queryItem.status.message = loadError;
                            return false;
                        }
                        // Resolver modes are put back after a successful load so later parsing is
                        // not affected.
                        if (_queryProcess._resolver != null)
                        {
                            _queryProcess._resolver._lookupMode = resolverLookupModeWas;
                            _queryProcess._resolver._writebackMode = resolverWritebackModeWas;
                            _queryProcess._resolver._lookupModeWriteback = resolverLookupModeWritebackWas;
                        }
                        lookupQueryItemMainDetails.dataResults = new galrarix.Query.Data.Results();
                        lookupQueryItemMainDetails.dataResults.column.Add(new galrarix.Query.Data.ColumnItem("", "Code", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.CalDataTypeBase.String, "code"));
                        lookupQueryItemMainDetails.dataResults.column.Add(new galrarix.Query.Data.ColumnItem("", "Description", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.CalDataTypeBase.String, "description"));
                        lookupQueryItemMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                        filterWasFixedLookup = true;
                        // The parsed value list is stored as the debug SQL text marked
                        // "<ValueList/>", with blank lines collapsed; parsing errors leave it
                        // unset.
                        lookupQueryItemMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
                        try
                        {
                            string parsedValueList = valueListBuffer;
                            _queryProcess._resolver.ParseLookupMode(ref parsedValueList);
                            lookupQueryItemMainDetails.dataResults.debug.sqlCommand = "<ValueList/>\r\n" + parsedValueList.Replace("\r\n\r\n", "\r\n").Replace("\n\n", "\n");
                        }
                        catch
                        {
                        }
                        bool removeAll = lookupTargetFilterItem.IsRemoveAll();
                        for (int i = 0; i < valueList.items.Count; i++)
                        {
                            // Strict mode, unless the target is now All, keeps only entries that
                            // match the original operator using string CompareTo. Equal matches
                            // code or description, Between tests the code range, and In matches
                            // any value. Between "A".."C" keeps code "B" and drops "D", whose
                            // CompareTo against "C" is 1.
                            if (filterOptionsEnforce && lookupTargetFilterItem.op != galrarix.Query.Command.FilterOperator.All)
                            {
                                string code = valueList.items[i].code;
                                string description = valueList.items[i].description;
                                bool include = true;
                                switch (originalOperator)
                                {
                                    case galrarix.Query.Command.FilterOperator.Equal:
                                        include = lookupTargetFilterItem.items.Count < 1 || filterSplitMode
                                            || lookupTargetFilterItem.items[0].value.ToString().Equals("<ALL>")
                                            || code.CompareTo(lookupTargetFilterItem.items[0].value.ToString()) == 0
                                            || description.CompareTo(lookupTargetFilterItem.items[0].value.ToString()) == 0;
                                        break;
                                    case galrarix.Query.Command.FilterOperator.Between:
                                        if (lookupTargetFilterItem.items.Count >= 1)
                                        {
                                            if (code.CompareTo(lookupTargetFilterItem.items[0].value.ToString()) == -1)
                                            {
                                                include = false;
                                            }
                                            else if (lookupTargetFilterItem.items.Count >= 2 && code.CompareTo(lookupTargetFilterItem.items[1].value.ToString()) == 1)
                                            {
                                                include = false;
                                            }
                                        }
                                        break;
                                    case galrarix.Query.Command.FilterOperator.In:
                                        include = false;
                                        foreach (galrarix.Query.Command.FilterValue fv in lookupTargetFilterItem.items)
                                        {
                                            if (fv.value.ToString().Equals(code) || fv.value.ToString().Equals(description))
                                            {
                                                include = true;
                                                break;
                                            }
                                        }
                                        break;
                                    case galrarix.Query.Command.FilterOperator.Greater:
                                        include = lookupTargetFilterItem.items.Count < 1 || code.CompareTo(lookupTargetFilterItem.items[0].value.ToString()) == 1;
                                        break;
                                    case galrarix.Query.Command.FilterOperator.GreaterEqual:
                                        include = lookupTargetFilterItem.items.Count < 1 || code.CompareTo(lookupTargetFilterItem.items[0].value.ToString()) >= 0;
                                        break;
                                    case galrarix.Query.Command.FilterOperator.Less:
                                        include = lookupTargetFilterItem.items.Count < 1 || code.CompareTo(lookupTargetFilterItem.items[0].value.ToString()) == -1;
                                        break;
                                    case galrarix.Query.Command.FilterOperator.LessEqual:
                                        include = lookupTargetFilterItem.items.Count < 1 || code.CompareTo(lookupTargetFilterItem.items[0].value.ToString()) <= 0;
                                        break;
                                }
                                if (include == false)
                                {
                                    continue;
                                }
                            }
                            // The <ALL> entry is dropped when the target filter asks for it to be
                            // removed.
                            if (removeAll == false || valueList.items[i].code.Equals("<ALL>") == false)
                            {
                                galrarix.Query.Data.RowItem rowItem = new galrarix.Query.Data.RowItem();
                                rowItem.Add(valueList.items[i].code);
                                rowItem.Add(valueList.items[i].description);
                                lookupQueryItemMainDetails.dataResults.row.Add(rowItem);
                            }
                        }
                        // Two outputs on the target code path, code and description, describe the
                        // two generated columns.
                        lookupQueryItem.output.Clear();
                        outputItem = new galrarix.Query.Command.OutputItem(lookupTargetFilterItem.codePath, galrarix.Query.Command.OutputFunction.None);
                        outputItem.attributes.caption = galrarix.Query.Library.Filter.GetDescription(lookupTargetFilterItem);
                        lookupQueryItem.output.Add(outputItem);
                        outputItem = new galrarix.Query.Command.OutputItem(lookupTargetFilterItem.codePath, galrarix.Query.Command.OutputFunction.None);
                        outputItem.attributes.caption = "Description";
                        lookupQueryItem.output.Add(outputItem);
                        // With security roles active, a value list on a secured product and code
                        // path, for a session that needs security, is cut to the codes allowed by
                        // the user's roles.
                        if (galrarix.Query.Library.SecurityRole._cache.active)
                        {//Restrict value list to the codes mapped in the users security roles
                            try
                            {
                                galrarix.Query.Library.SecurityRole.LoadCheck(_core);
                                if (galrarix.Query.Library.SecurityRole._cache.matchProductList.Contains("[" + lookupQueryItem.productCode + "]")
                                    && galrarix.Query.Library.SecurityRole._cache.matchCodePathList.Contains("[" + lookupQueryItem.productCode + "," + lookupQueryItem.tableCode + "," + lookupTargetFilterItem.codePath.Replace("/", "") + "]")
                                    && galrarix.Query.Library.SecurityRole.UserSessionRequiresSecurity(_core, lookupQueryItemMainDetails.userSession))
                                {
                                    try
                                    {
                                        // The key has the form "[product,table,field]", and only
                                        // valid roles listing that key contribute their mapping.
                                        string codePathKey = "[" + lookupQueryItem.productCode + "," + lookupQueryItem.tableCode + "," + lookupTargetFilterItem.codePath.Replace("/", "") + "]";
                                        string allowedCodes = "";
                                        for (int i = 0; i < galrarix.Query.Library.SecurityRole._cache.list.items.Count; i++)
                                        {
                                            galrarix.Query.SecurityRole.Item role = galrarix.Query.Library.SecurityRole._cache.list.items[i];
                                            if (role.isValid && role.codePaths.Contains(codePathKey))
                                            {
                                                string mapping = role.mapping;
                                                // {_SysProp:name} markers in a mapping take the
                                                // global setting of that name. Unknown or empty
                                                // names become "!!name!!", which cannot match a
                                                // code. At most 200 markers are handled.
                                                if (mapping.Contains("{_SysProp:"))
                                                {
                                                    try
                                                    {
                                                        string propBlock, propName;
                                                        for (int n = 0; n < 200; n++)
                                                        {
                                                            if (galrarix.Library.Strings.FindBlock("{_SysProp:", "}", ref mapping, out propBlock, out propName) == false)
                                                            {
                                                                break;
                                                            }
                                                            propName = galrarix.Library.Strings.GroomWhiteSpace(propName);
                                                            if (propName.Length == 0)
                                                            {
                                                                mapping = mapping.Replace(propBlock, "!!" + propName + "!!");
                                                            }
                                                            else
                                                            {
                                                                string propValue = galrarix.Library.Strings.FormatObject(_core.server.settings.GlobalValueFind(propName, "!!!"));
                                                                if (propValue.Equals("!!!"))
                                                                {
                                                                    mapping = mapping.Replace(propBlock, "!!" + propName + "!!");
                                                                }
                                                                else
                                                                {
                                                                    mapping = mapping.Replace(propBlock, propValue);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                // Mappings are joined as a '|' delimited list, with
                                                // commas turned into '|'. Mapping "A,B" adds
                                                // "|A|B|".
                                                allowedCodes = allowedCodes + "|" + mapping.Trim().Replace(",", "|") + "|";
                                            }
                                        }
                                        if (allowedCodes.Length > 0)
                                        {
                                            // The test ignores case. A row stays if it is <ALL>,
                                            // or if its code or description appears between pipes:
                                            // code "B" is found in "|a|b|".
                                            allowedCodes = allowedCodes.ToLower();
                                            for (int i = lookupQueryItemMainDetails.dataResults.row.items.Count - 1; i >= 0; i--)
                                            {
                                                galrarix.Query.Data.RowItem rowItem = lookupQueryItemMainDetails.dataResults.row.items[i];
                                                if ("<ALL>".Equals(rowItem.cell[0].value) == false && allowedCodes.Contains("|" + rowItem.cell[0].value.ToString().ToLower() + "|") == false)
                                                {
                                                    if (rowItem.cell.Count <= 1 || allowedCodes.Contains("|" + rowItem.cell[1].value.ToString().ToLower() + "|") == false)
                                                    {
                                                        lookupQueryItemMainDetails.dataResults.row.items.RemoveAt(i);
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
                            catch
                            {
                            }
                        }
                        ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults = lookupQueryItemMainDetails.dataResults;
                        return true;
                    }
                }

                // Lookup mode is set again because the Validate calls made in the branches above
                // may run before it is needed here.
                _queryProcess.lookupMode = true;

                try
                {
                    foreach (var v in lookupQueryItem.output.items)
                    {
                        // Output captions holding placeholders are resolved with a resolver for
                        // the lookup query, with the parent table set to the original query's
                        // table.
                        if (v.attributes.caption.Contains("{") && v.attributes.caption.Contains("}"))
                        {
                            galrarix.Library.Resolver res = new galrarix.Library.Resolver(lookupQueryItem);
                            res._tableParentCode = _orginalQueryItem.tableCode;
                            // Target paths with three or more '/' use the segment two levels above
                            // the field. "/T1/T2/Field" gives "T1", and "/T1*x/T2/Field" gives
                            // "T1" once the '*' suffix is removed.
                            if (_lookupCodePath.Length - _lookupCodePath.Replace("/", "").Length >= 3)
                            {//Resolve captions against the target table of the code path
                                string tmpStr = galrarix.Library.Strings.MidZ(_lookupCodePath, 0, _lookupCodePath.LastIndexOf("/"));
                                tmpStr = galrarix.Library.Strings.MidZ(tmpStr, 0, tmpStr.LastIndexOf("/"));
                                tmpStr = galrarix.Library.Strings.MidZ(tmpStr, tmpStr.LastIndexOf("/") + 1, 100);  //target table
                                if (tmpStr.Contains("*"))
                                {
                                    tmpStr = galrarix.Library.Strings.MidZ(tmpStr, 0, tmpStr.LastIndexOf("*"));
                                }
                                res._tableParentCode = tmpStr;

                            }
                            res._lookupFieldCode = v.codePath.Replace("/", "");
                            if (v.attributes.caption.Contains("{_Field.Code}"))
                            {
                                v.attributes.caption = v.attributes.caption.Replace("{_Field.Code}", v.codePath.Replace("/", ""));
                            }
                            res.Parse(ref v.attributes.caption);
                        }
                    }

                    // Outputs that start with UniqueCode, UniqueId and NodeDepth come from a
                    // hierarchy structure. The code column is captioned "Code", the ID and depth
                    // columns are hidden, and "/Level3" is captioned "Level 3".
                    if (lookupQueryItem.output != null && lookupQueryItem.output.items.Count > 2
                        && lookupQueryItem.output.items[0].codePath.Equals("/UniqueCode")
                        && lookupQueryItem.output.items[1].codePath.Equals("/UniqueId")
                        && lookupQueryItem.output.items[2].codePath.Equals("/NodeDepth"))
                    {
                       foreach (var v in lookupQueryItem.output.items)
                       {
                            if (v.codePath.Equals("/UniqueCode"))
                            {
                                v.attributes.caption = "Code";
                            }
                            if (v.codePath.Equals("/UniqueId"))
                            {
                                v.hidden = true;
                            }
                            if (v.codePath.Equals("/NodeDepth"))
                            {
                                v.hidden = true;
                            }
                            if (v.codePath.StartsWith("/Level"))
                            {
                                v.attributes.caption = v.codePath.Replace("/Level", "Level ");
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message + "\r\n" + "Lookup output description resolve");
                }

                // Validation-only callers stop here, after the lookup query is fully built.
                if (suppressExecute)
                {
                    return true; 
                }

                bool skipFilterMap = false;
                string likeValue = null;
                try
                {
                    // Filter-map rows are skipped when the target has the [_ExFilterMap] option,
                    // or when a > or >= value starts with a character above '#' in character
                    // order. An IsLike value is kept so filter maps can be matched against it.
                    if (_lookupTargetFilterItem.attributes.options.Contains("[_ExFilterMap]"))
                    {
                        skipFilterMap = true;
                    }
                    if (_lookupTargetFilterItem.items.Count >= 0 && _lookupTargetFilterItem.items[0].value.Length > 0)
                    {
                        if (_lookupTargetFilterItem.op == galrarix.Query.Command.FilterOperator.IsLike)
                        {
                            likeValue = _lookupTargetFilterItem.items[0].value;
                        }
                        else if (_lookupTargetFilterItem.op == galrarix.Query.Command.FilterOperator.GreaterEqual || _lookupTargetFilterItem.op == galrarix.Query.Command.FilterOperator.Greater)
                        {
                            if (_lookupTargetFilterItem.items[0].value[0] > '#')
                            {
                                skipFilterMap = true;
                            }
                        }
                    }
                }
                catch
                {
                }
                if (skipFilterMap == false)
                {
                    // Because && binds tighter than ||, the blanking applies when super-field
                    // values are requested, or for a super-field lookup in split mode. An In first
                    // filter instead turns off filter maps.
                    if (_lookupSuperFieldValuesGet || _isSuperFieldLookup && filterSplitMode)
                    {
                        if (lookupQueryItem.filter.items != null && lookupQueryItem.filter.items.Count >= 2)
                        {
                            if (lookupQueryItem.filter.items[0].op != galrarix.Query.Command.FilterOperator.In)
                            {
                                lookupQueryItem.filter.items[1].items[0].value = "";
                                lookupQueryItem.debug = true;
                            }
                            else
                            {
                                skipFilterMap = true;
                            }
                        }
                    }
                }
                // Remaining placeholders in the parameter list are resolved against the original
                // query, with a new resolver, before the text goes to the Process.
                if (lookupParmList.Contains("{") && lookupParmList.Contains("}"))
                {
                    galrarix.Library.Resolver parmResolver = new galrarix.Library.Resolver(_orginalQueryItem);
                    string parmListResolved = lookupParmList;
                    parmResolver.Parse(ref parmListResolved);
                    _queryProcess._lookupParmList = parmListResolved;
                }
                else
                {
                    _queryProcess._lookupParmList = lookupParmList;
                }
                _queryProcess._lookupCodePath = _lookupCodePath;
                // The writeback hint is added again here because most branches replaced the lookup
                // item after the first copy.
                if (lookupQueryItem != null && writebackMode)
                {
                    if (lookupQueryItem.options == null)
                    {
                        lookupQueryItem.options = new Query.Command.Options();
                    }
                    if (lookupQueryItem.options.hints.Contains("<WritebackContext/>") == false)
                    {
                        lookupQueryItem.options.hints += "<WritebackContext/>";
                    }
                }
                // The shared resolver's seed is pointed back at the original query, because
                // recursive calls and value-list loading may have used it.
                if (_queryProcess._resolver != null)
                {
                    _queryProcess._resolver._seedQueryItem = _orginalQueryItem;
                }
                if (lookupQueryItem != null && lookupQueryItem.filter != null && lookupQueryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase))
                {
                    // Publisher and DashPage lookups of the System product have no row cap.
                    if (lookupQueryItem.tableCode.Equals("Publisher") || lookupQueryItem.tableCode.Equals("DashPage"))
                    {
                        lookupQueryItem.filter.top = 0;
                    }
                }
                if (_orginalQueryItem != null)
                {
                    if (_orginalQueryItem.OptionsActive())
                    {
                        if (lookupQueryItem.options == null)
                        {
                            lookupQueryItem.options = new Query.Command.Options();
                        }
                        // Any original query with active options marks the lookup with
                        // <PublisherAppList>, and like mode and security opt-in or opt-out are
                        // carried over.
                        lookupQueryItem.options.hints += "<PublisherAppList>";
                        if (_orginalQueryItem.options.hints.Contains("<LikeLookupMode/>"))
                        {
                            lookupQueryItem.options.hints += "<LikeLookupMode/>";
                        }
                        string rowLimitBlock, rowLimit;
                        if (_orginalQueryItem.options.hints.Contains("<LookupRowLimit:")
                            && galrarix.Library.Strings.FindBlock("<LookupRowLimit:", "/>", ref _orginalQueryItem.options.hints, out rowLimitBlock, out rowLimit))
                        {
                            // "<LookupRowLimit:50/>" sets the override to 50; a value under 10 is
                            // stored as -1 and not applied.
                            _rowLimitOverride = galrarix.Library.Data.ValInt(rowLimit);
                            if (_rowLimitOverride < 10)
                            {
                                _rowLimitOverride = -1;
                            }
                        }
                        if (_orginalQueryItem.options.hints.Contains("<SecurityRolesOptIn>"))
                        {
                            lookupQueryItem.options.hints += "<SecurityRolesOptIn>";
                        }
                        else if (_orginalQueryItem.options.hints.Contains("<SecurityRolesOptOut>"))
                        {
                            lookupQueryItem.options.hints += "<SecurityRolesOptOut>";
                        }
                    }
                    // A /__sysSecRolesApply filter on the original query decides the security hint
                    // for the lookup, replacing any hint copied above. The value is read with "y"
                    // passed as its default, and a yes value gives OptIn, anything else OptOut.
                    if (_orginalQueryItem.filter.FindCodePath("/__sysSecRolesApply"))
                    {
                        bool securityRolesApply = galrarix.Library.Data.IsYes(_orginalQueryItem.filter.FindCodePathValue("/__sysSecRolesApply", 0, 0, "y"));
                        if (lookupQueryItem.options == null)
                        {
                            lookupQueryItem.options = new Query.Command.Options();
                        }
                        lookupQueryItem.options.hints = lookupQueryItem.options.hints.Replace("<SecurityRolesOptIn>", "").Replace("<SecurityRolesOptOut>", "");
                        if (securityRolesApply)
                        {
                            lookupQueryItem.options.hints += "<SecurityRolesOptIn>";
                        }
                        else
                        {
                            lookupQueryItem.options.hints += "<SecurityRolesOptOut>";
                        }
                    }
                }
                // Summary lookups are always distinct, so each value is listed once.
                if (lookupQueryItem.filter != null && lookupQueryItem.filter.distinct == false
                        && lookupQueryItem.mode != galrarix.Query.QueryMode.Detail
                        && lookupQueryItem.mode != galrarix.Query.QueryMode.Aggregation)
                {
                    lookupQueryItem.filter.distinct = true;
                }
                if (lookupQueryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase))
                {
                    // Connector-style System tables need the original query's connection and
                    // parsing filters (credentials, token, start position, type and field
                    // settings). Each one is copied when present and not already on the lookup.
                    if (lookupQueryItem.tableCode.Equals("WebPageTable") || lookupQueryItem.tableCode.Equals("ExcelWorkbook")
                        || lookupQueryItem.tableCode.Equals("CsvSet") || lookupQueryItem.tableCode.Equals("MsTeams"))
                    {//Pass the connection filters of the original query on to the lookup
                        foreach (string connectionCodePath in new string[] { "/UserNameDESenc", "/PasswordDESenc", "/AuthToken", "/StartPosition",
                                                                             "/SetDataTypeIsNum", "/SetDataTypeIsDate", "/FieldSelectionList", "/JsonFieldExpand" })
                        {
                            galrarix.Query.Command.FilterItem connectionFilterItem;
                            if (_orginalQueryItem.filter.FindCodePath(connectionCodePath, out connectionFilterItem)
                                && lookupQueryItem.filter.FindCodePathIndex(connectionFilterItem.codePath) < 0)
                            {
                                lookupQueryItem.filter.Add(connectionFilterItem);
                            }
                        }
                    }
                }
                // Debug is switched on whenever security roles are active; the filter-map step
                // below reads the security-roles section of the results' debug SQL text.
                if (lookupQueryItem.debug == false && galrarix.Query.Library.SecurityRole._cache.active)
                {
                    lookupQueryItem.debug = true;
                }
                // The hint row limit overrides any top set earlier, and percent is turned off.
                if (_rowLimitOverride >= 10)
                {
                    lookupQueryItem.filter.top = _rowLimitOverride;
                    lookupQueryItem.filter.topPercent = false;
                }
                if (_filterCodeToDescGetMode)
                {
                    foreach (galrarix.Query.Command.FilterItem fi in lookupQueryItem.filter.items)
                    {
                        // Only the first filter with the target's code path is rewritten. Between
                        // and In both become In over the chosen values, like operators become
                        // IsLike, comparison operators become Equal, and any other operator uses
                        // the first value only.
                        if (fi.codePath.Equals(_lookupTargetFilterItem.codePath))
                        {
                            switch (_lookupTargetFilterItem.op)
                            {
                                case galrarix.Query.Command.FilterOperator.Between:
                                case galrarix.Query.Command.FilterOperator.In:
                                    fi.op = galrarix.Query.Command.FilterOperator.In;
                                    fi.items.Clear();
                                    fi.items = _lookupTargetFilterItem.items;
                                    break;
                                case galrarix.Query.Command.FilterOperator.NotIn:
                                    fi.op = galrarix.Query.Command.FilterOperator.NotIn;
                                    fi.items.Clear();
                                    fi.items = _lookupTargetFilterItem.items;
                                    break;
                                case galrarix.Query.Command.FilterOperator.IsLike:
                                case galrarix.Query.Command.FilterOperator.NotIsLike:
                                    fi.op = galrarix.Query.Command.FilterOperator.IsLike;
                                    fi.items.Clear();
                                    fi.items = _lookupTargetFilterItem.items;
                                    break;
                                case galrarix.Query.Command.FilterOperator.Equal:
                                case galrarix.Query.Command.FilterOperator.NotEqual:
                                case galrarix.Query.Command.FilterOperator.GreaterEqual:
                                case galrarix.Query.Command.FilterOperator.Greater:
                                case galrarix.Query.Command.FilterOperator.LessEqual:
                                case galrarix.Query.Command.FilterOperator.Less:
                                    fi.op = galrarix.Query.Command.FilterOperator.Equal;
                                    fi.items.Clear();
                                    fi.items = _lookupTargetFilterItem.items;
                                    break;
                                default:
                                    fi.op = galrarix.Query.Command.FilterOperator.Equal;
                                    fi.items.Clear();
                                    fi.items.Add(new galrarix.Query.Command.FilterValue(_lookupTargetFilterItem.items[0].value));
                                    break;
                            }
                            break;
                        }
                    }
                }
                // The lookup query is run and its results go into the details object that earlier
                // branches set up. The result of this run is what the method returns.
                bool executeResult = _queryProcess.Execute(userSessionID, lookupQueryItem, true, out lookupQueryItemMainDetails.dataResults);
                try
                {//Add mapped filter groups on top of the lookup values
                    // Filter maps whose code paths include this lookup's match key add group rows
                    // on top of the list. Any failure here is ignored and leaves the queried rows
                    // as they are.
                    galrarix.Query.Library.SecurityRole.LoadCheck(_core);
                    galrarix.Query.Library.FilterMap.LoadCheck(_core);
                    galrarix.Query.FilterMap.List filterMaps = galrarix.Query.Library.FilterMap._cacheList;
                    if (skipFilterMap == false)
                    {
                        string codePathMatch = galrarix.Query.Library.FilterMap.CodePathMatchBuild(lookupQueryItem);
                        galrarix.Query.Data.Results results = lookupQueryItemMainDetails.dataResults;
                        if (results == null)
                        {
                            results = new galrarix.Query.Data.Results();
                        }
                        if (results.row == null)
                        {
                            results.row = new galrarix.Query.Data.RowList();
                        }
                        string securityRolesSql = "";
                        if (results.debug != null && results.debug.sqlCommand.Contains("/*Security Roles:"))
                        {
                            securityRolesSql = galrarix.Library.Strings.MidZ(results.debug.sqlCommand, results.debug.sqlCommand.IndexOf("/*Security Roles:"), 200000);
                            securityRolesSql = galrarix.Library.Strings.RemoveComments(securityRolesSql);
                        }
                        // Maps are walked backwards and each row is inserted at the top, so the
                        // maps end up in list order above the data. For maps [M1, M2], M2 is
                        // inserted first and M1 ends up above it.
                        for (int i = filterMaps.items.Count - 1; i >= 0; i--)
                        {
                            galrarix.Query.FilterMap.Item filterMap = filterMaps.items[i];
                            if (filterMap.enabled && filterMap.codePaths.Length > 0 && filterMap.mapping.Length > 0 && filterMap.codePaths.Contains(codePathMatch))
                            {
                                galrarix.Query.Data.RowItem rowItem = new galrarix.Query.Data.RowItem();
                                // A mapping with "[", "]" and "::" expands into one row per code
                                // from ParseCodeList. Each line reads "code<TAB>...", and a line
                                // that is only "code<TAB>" is skipped.
                                if (filterMap.mapping.Contains("[") && filterMap.mapping.Contains("]") && filterMap.mapping.Contains("::"))
                                {
                                    string codeList, parseError;
                                    if (galrarix.Query.Library.FilterMap.ParseCodeList(_core, filterMaps, filterMap.codeUniqueRef, galrarix.Query.Library.FilterMap.BasedOnType.UniqueCode, lookupQueryItem, true, out codeList, out parseError))
                                    {
                                        foreach (string line in codeList.Split('\n'))
                                        {
                                            if (line.Length != 0 && line.Contains("\t"))
                                            {
                                                string code = galrarix.Library.Strings.MidZ(line, 0, line.IndexOf("\t"));
                                                if ((code + "\t").Equals(line) == false)
                                                {
                                                    // The code is inserted before the closing bracket of
                                                    // the map's reference: "[Region]" with code "North"
                                                    // becomes "[Region::North]".
                                                    string mappedCode = filterMap.codeUniqueRef.Replace("]", "::" + code + "]");
                                                    rowItem = new galrarix.Query.Data.RowItem();
                                                    rowItem.Add(mappedCode);
                                                    // Mapped rows fill the second column with
                                                    // "description / code" and leave any further columns
                                                    // blank, so they line up with the queried columns.
                                                    if (results.column.items.Count > 1)
                                                    {
                                                        for (int c = 1; c < results.column.items.Count; c++)
                                                        {
                                                            if (c == 1)
                                                            {
                                                                rowItem.Add(filterMap.description + " / " + code);
                                                            }
                                                            else
                                                            {
                                                                rowItem.Add("");
                                                            }
                                                        }
                                                    }
                                                    if (securityRolesSql.Length <= 0 || securityRolesSql.Contains("'" + mappedCode + "'"))
                                                    {
                                                        results.row.items.Insert(0, rowItem);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (securityRolesSql.Length <= 0 || securityRolesSql.Contains("'" + filterMap.codeUniqueRef + "'"))
                                {
                                    // A plain map becomes one row when it passes the security
                                    // check and, for IsLike targets, when the typed pattern
                                    // matches its reference or description.
                                    if (likeValue == null || galrarix.Library.Data.SqlLike(likeValue, filterMap.codeUniqueRef) || galrarix.Library.Data.SqlLike(likeValue, filterMap.description))
                                    {
                                        rowItem.Add(filterMap.codeUniqueRef);
                                        if (results.column.items.Count > 1)
                                        {
                                            for (int c = 1; c < results.column.items.Count; c++)
                                            {
                                                if (c == 1)
                                                {
                                                    rowItem.Add(filterMap.description);
                                                }
                                                else
                                                {
                                                    rowItem.Add("");
                                                }
                                            }
                                        }
                                        results.row.items.Insert(0, rowItem);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                return executeResult;

            }
            catch (Exception ex)
            {
                // Errors are reported on both items, with the product and table of the lookup item
                // when its details are available.
                string r = "";
                if (lookupQueryItem != null && lookupQueryItem.details != null && ((Query.Command.Objects.MainDetails)lookupQueryItem.details).product != null)
                {
                    r = "Product=" + lookupQueryItem.productCode + " / " + ((Query.Command.Objects.MainDetails)lookupQueryItem.details).product.description.xntext;
                    if (lookupQueryItem.tableCode.Length != 0)
                    {
                        r += " Table=" + lookupQueryItem.tableCode;
                    }
                }
                lookupQueryItem.status = new Status.Item(Status.Category.Error,
                              "", ex.Message + "\r\n" + r + "\r\n\r\n" + statusContext,
                              GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
                queryItem.status = lookupQueryItem.status;
                return false;
            }
            finally
            {
                // Runs on every exit, so the shared counter returns to its value from before this
                // call.
                callDepth -= 1;
            }
        }

        /// <summary>
        /// See ListOfCodes
        /// </summary>
        /// <param name="fieldLookup"></param>
        /// <param name="queryItem"></param>
        /// <param name="lookupTargetFilterItem"></param>
        void PrepareTargetFilter(Schema.Field.ItemLookup fieldLookup, Query.Command.Item queryItem,
                                 Query.Command.FilterItem lookupTargetFilterItem, bool userRefreshMode, bool groomTargetAsRootTable)
        {
            // With grooming on, the filter's code path is cut to its last segment, so
            // "/Table/Field" becomes "/Field", which is valid against a query on that table. This
            // changes the caller's filter object.
            if (groomTargetAsRootTable)
            {
                string cp = lookupTargetFilterItem.codePath;
                if (cp.StartsWith("/") && cp.Length > 1)
                {//Filter code paths must be groomed to query itself e.g. /Table/Field => /Field.
                    int p = cp.LastIndexOf("/");
                    lookupTargetFilterItem.codePath = galrarix.Library.Strings.MidZ(cp, p, 1000);
                }


            }
            // The same filter object is appended, so every change below also changes the caller's
            // lookupTargetFilterItem. Bracket settings are cleared so the filter stands alone in
            // its new query.
            queryItem.filter.Add(lookupTargetFilterItem);

            lookupTargetFilterItem.attributes.bracketClose = 0;
            lookupTargetFilterItem.attributes.bracketOpen = 0;

            // A user refresh on a super-field lookup lists all values.
            if (userRefreshMode && _isSuperFieldLookup)
            {//clear all user selected values if field has user refresh mode and this is a super field lookup
                Int32 foff = queryItem.filter.items.Count - 1;
                queryItem.filter.items[foff].op = Query.Command.FilterOperator.All;
                queryItem.filter.items[foff].items.Clear();
                queryItem.filter.items[foff].items.Add(new Query.Command.FilterValue("<ALL>"));
            }
            else if (_lookupClearMode)
            {//No values send from controller. Replace last value with ALL(list of codes)
                Int32 foff = queryItem.filter.items.Count - 1;

                queryItem.filter.items[foff].op = Query.Command.FilterOperator.All;
                queryItem.filter.items[foff].items.Clear();
                queryItem.filter.items[foff].items.Add(new Query.Command.FilterValue("<ALL>"));
            }
            else if (fieldLookup.showSelectedRange == false && userRefreshMode == false)
            {
                Int32 foff = queryItem.filter.items.Count - 1;
                queryItem.filter.items[foff].op = Query.Command.FilterOperator.All;
                queryItem.filter.items[foff].items.Clear();
                queryItem.filter.items[foff].items.Add(new Query.Command.FilterValue("<ALL>"));
            }
            else if (userRefreshMode == false && fieldLookup.showSelectedRange)
            {
                Int32 foff = queryItem.filter.items.Count - 1;
                queryItem.filter.items[foff].op = Query.Command.FilterOperator.All;
                if (queryItem.filter.items[foff].items.Count >= 1
                    && queryItem.filter.items[foff].items[0].value.Trim().Length > 0)
                {
                    queryItem.filter.items[foff].op = Query.Command.FilterOperator.GreaterEqual;
                }
                else
                {
                    queryItem.filter.items[foff].items.Clear();
                    queryItem.filter.items[foff].items.Add(new Query.Command.FilterValue("<ALL>"));
                }
            }

       
            // An explicit top set by the caller wins. Otherwise a definition top of 0 caps the
            // list at 1000 rows, a positive top is used as is, and a negative top leaves the
            // query's own top unchanged.
            if (filterUseTopAsDefined)
            {
                queryItem.filter.top = filterUseTop;
                queryItem.filter.topPercent = filterUseTopPercent;
            }
            else
            if (fieldLookup.top >= 0)
            {
                if (fieldLookup.top == 0)
                {
                    queryItem.filter.top = 1000;

                }
                else
                {
                    queryItem.filter.top = fieldLookup.top;
                }
            }
        }

        public bool ReadRowStream(Query.Command.Item lookupQueryItem, Query.Data.RowList rowList, out Query.Data.RowItem rowItem)
        {
            // Rows of an executed lookup are read through the same Process that ran it, so this
            // must be called on the instance that executed the lookup.
            return _queryProcess.ReadRowStream(lookupQueryItem, rowList, out rowItem);
        }

        public void Close(Query.Command.Item lookupQueryItem)
        {
            // Ends the row stream of the lookup query on the Process that executed it.
            _queryProcess.Close(lookupQueryItem);
        }

    }
}
