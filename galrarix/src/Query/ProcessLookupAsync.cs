/*
 * Validates and runs a lookup for one filter of a query on a thread-pool thread, reporting through
 * the response held in its state object. Validate is called first; only when it passes is Execute
 * called, which yields a separate lookup query item whose details carry the data. Failures
 * complete the response with an Error status and empty results, and exceptions go to StateError.
 */
using System;
using System.Threading;
using Client = galrarix.Client;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Query.Status;
using galrarix.Schema.Response;
using galrarix.Query.Command.Objects;

namespace galrarix.Query
{
    public class ProcessLookupAsync
    {
        /// <summary>
        /// Carries the inputs and the response registered in the core list; the constructor queues
        /// Start with it.
        /// </summary>
        public ProcessLookupAsyncState state;

        public ProcessLookupAsync(Guid userSessionID, Core core, Command.Item queryItem, int filterIndex,
            bool userRefreshMode)
        {
            state = new ProcessLookupAsyncState(userSessionID, core, queryItem, filterIndex, userRefreshMode);
            ThreadPool.QueueUserWorkItem(Start, state);
            return;
        }

        public static void Start(object stateObj)
        {
            ProcessLookupAsyncState state = stateObj as ProcessLookupAsyncState;

            PacketLookup result = new PacketLookup();
            try
            {
                Lookup lookup = new Lookup(state.core);
                // Validate gets the filter index less one, while Execute below gets it as passed;
                // for filterIndex 3, Validate sees 2 and Execute sees 3.
                state.response.result =
                    lookup.Validate(state.userSessionID, state.queryItem, state.filterIndex - 1,
                        out FilterItem filterItem);
                if (state.queryItem.status == null) state.queryItem.status = new Status.Item();
                if (!state.response.result)
                {
                    if (state.queryItem.status == null) state.queryItem.status = new Status.Item();
                    if (state.queryItem.status.category == Status.Category.OK)
                    {
                        state.queryItem.status.category = Status.Category.Error;
                        state.queryItem.status.message = "unknown";
                    }

                    result.queryStatus = state.queryItem.status;
                    result.dataResults = new Results();
                    state.response.StateCompleted(result);
                    return;
                }

                state.response.result = lookup.Execute(state.userSessionID, state.queryItem, state.filterIndex,
                    state.userRefreshMode, out Command.Item lookupQueryItem);
                // A null lookup query item counts as failure even when Execute returned true; a
                // new OK status is then turned into Error with the message unknown.
                if (state.response.result == false || lookupQueryItem == null)
                {
                    if (lookupQueryItem != null && lookupQueryItem.status == null)
                        lookupQueryItem.status = new Status.Item();
                    Status.Item lookupStatus = lookupQueryItem != null ? lookupQueryItem.status : new Status.Item();
                    if (lookupStatus.category == Status.Category.OK)
                    {
                        lookupStatus.category = Status.Category.Error;
                        lookupStatus.message = "unknown";
                    }

                    result.queryStatus = lookupStatus;
                    // The lookup query item is returned on failure too, possibly null, so its
                    // status travels with it.
                    result.lookupQueryItem = lookupQueryItem;
                    result.dataResults = new Results();
                    state.response.StateCompleted(result);
                    return;
                }

                result.lookupQueryItem = lookupQueryItem;
                result.queryStatus = lookupQueryItem.status;
                // The data comes from the lookup item's details, which must be MainDetails; any
                // other type throws inside the try and ends in StateError.
                result.dataResults = ((MainDetails)lookupQueryItem.details).dataResults;

                state.response.StateCompleted(result);
            }
            catch (Exception e)
            {
                state.response.result = false;
                // StateError always receives non-null data results.
                if (result.dataResults == null) result.dataResults = new Results();
                state.response.StateError(result, e.Message);
            }
        }
    }
}
