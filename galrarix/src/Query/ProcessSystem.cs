/*
 * Runs a query item whose filter carries a URL link, optionally once per value of a repeater
 * filter, and gathers the returned rows into the query's main details. The constructor takes its
 * collaborators from a Process, and the main method clones the query item, rewrites the clone's
 * URL and repeater for each value, and runs it through a new Process. Queries without an active
 * repeater go to _SystemExcelWorkbookExecute2.
 */
using galrarix.Eval;
using galrarix.Library;
using galrarix.Types;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Net.NetworkInformation;
using System.Security.Principal;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        public Core _core;
        public Process _process;
        public galrarix.Library.ResolverDates _resolverDates;
        public galrarix.Library.ResolverPeriods _resolverPeriods;
        public galrarix.Library.Resolver _resolver;
        public ProcessEvalSharedObjects _evalSharedObjects;
        public galrarix.Eval.Evaluator _evaluator;
        public Eval.opCode _evalResult;
        string _metaPublisherDashDependenciesInsertSql = "";
        string _metaPublisherDashDependenciesHash = "";
        DateTime _metaPublisherDashDependenciesValidUntil;

        ///
        /// Constructor
        /// 
        public ProcessSystem(Process process)
        {
            // References are copied from the owning process once, so later reassignment of those
            // fields on the process is not seen here.
            _process = process;
            _core = process._core;
            _resolver = process._resolver;
            _evalSharedObjects = process._evalSharedObjects;
            _evaluator = process._evaluator;
            _evalResult = process._evalResult;
        }

        /// <summary>
        /// Convenience overload for callers that do not need to know whether the repeater path
        /// handled the data set.
        /// </summary>
        public bool _SystemExcelWorkbookExecute(Guid userSessionID, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails)
        {
            bool in_repeater_done;
            return _SystemExcelWorkbookExecute(userSessionID, queryItem, queryMainDetails, out in_repeater_done);
        }
        public bool _SystemExcelWorkbookExecute(Guid userSessionID, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails,out bool repeatSoDataSetDone)
        {
            
            Command.FilterItem RepeaterFi;
            Command.FilterItem UrlLinkFi;
            // Set before any return so every path leaves the out value defined; only the
            // active-repeater path turns it true.
            repeatSoDataSetDone=false;

            // A query without a /UrlLink filter entry is rejected with an InvalidMode status
            // before anything runs.
            if (!queryItem.filter.FindCodePath("/UrlLink", out UrlLinkFi))
            {
                queryItem.status = new Status.Item(Status.Category.InvalidMode, "", "Missing URL", "");
                return false;
            }
            if (queryItem.filter.FindCodePath("/Repeater", out RepeaterFi))
            {
                // Only an active sub-query on the repeater triggers the per-value loop; otherwise
                // control falls through to the second method.
                if(RepeaterFi.attributes.SubQueryActive())
                {
                    repeatSoDataSetDone=true;
                    Command.Item new_queryItem = queryItem.Clone(false);
                   
                    // Re-pointing UrlLinkFi at the clone's entry means the URL written inside the
                    // loop changes the clone, leaving the caller's query item untouched.
                    new_queryItem.filter.FindCodePath("/UrlLink", out UrlLinkFi);
                    string urlLink = UrlLinkFi.items[0].value.ToString();
                    string RepeaterValue = RepeaterFi.items[0].value.ToString();
                    string repeat_in = "{@" + RepeaterFi.name + "}";
                    if(!urlLink.Contains(repeat_in))
                    {
                        if (urlLink.Contains("<in>"))
                        {
                            urlLink = urlLink.Replace("<in>", repeat_in);
                        }
                        if(RepeaterValue.Length > 2)
                        {
                            if (urlLink.Contains(RepeaterValue))
                            {
                                urlLink = urlLink.Replace(RepeaterValue, repeat_in);
                            }
                        }
                    }
                    Command.FilterItem new_RepaterFi;
                    new_queryItem.filter.FindCodePath("/Repeater", out new_RepaterFi);
                    // The clone's repeater is reduced to one plain value with no sub-query, so
                    // each run filters on a single value.
                    new_RepaterFi.attributes.subQuery = null;
                    new_RepaterFi.items.Clear();
                    new_RepaterFi.items.Add(new Command.FilterValue(""));
                    Process p = new Process(_core);
                    galrarix.Query.Data.Results results = null;
                    // The loop walks the original repeater's values, not the cleared copy.
                    foreach (Command.FilterValue fv in RepeaterFi.items)
                    {
                        string replaced_url = urlLink;
                        if (replaced_url.Contains(repeat_in))
                        {
                            replaced_url = urlLink.Replace(repeat_in, galrarix.Library.Strings.UrlEncode(fv.value.ToString()));
                        }
                        else
                        {
                            replaced_url = replaced_url + galrarix.Library.Strings.UrlEncode(fv.value.ToString());
                        }
                        UrlLinkFi.items[0].value = replaced_url;
                        galrarix.Query.Data.Results be_results;
                        new_RepaterFi.items[0].value = fv.value;
                        new_RepaterFi.op = Command.FilterOperator.Equal;
                        // A failed run stops the loop, its status is passed to the caller and
                        // the method returns false.
                        if (!p.Execute(userSessionID, new_queryItem, true, out be_results))
                        {
                            queryItem.status = new_queryItem.status;
                            return false;
                        }
                        // The first run that returns rows supplies the result object. Rows from
                        // later runs are appended to it.
                        if (results == null)
                        {
                            if (be_results != null && be_results.row != null && be_results.row.items.Count > 0)
                            {
                                results = be_results;
                            }
                            // A validation run stops after its first execution, whether or not
                            // rows came back, and does not store results in queryMainDetails.
                            if (queryItem.options != null && queryItem.options.hints.Contains("<ValidationRequiresExecute>"))
                            {
                                return true; // return early on a validation run
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (be_results != null && be_results.row != null && be_results.row.items.Count > 0)
                            {
                                foreach (galrarix.Query.Data.RowItem row_item in be_results.row.items)
                                {
                                    results.row.Add(row_item);
                                }
                            }
                        }
                    }
                    // If no run returned rows, dataResults keeps whatever value it already had.
                    if(results != null)
                    {
                        queryMainDetails.dataResults = results;
                    }
                    return true;
                }

            }
            return _SystemExcelWorkbookExecute2(userSessionID, queryItem, queryMainDetails);
            
           
        }
    }
}
