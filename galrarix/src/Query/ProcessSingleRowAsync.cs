/*
 * Runs a query on a thread-pool thread and reports only its first row as a QueryAggr response. The
 * state object is built first, which registers the response, and is then passed to Start through
 * the pool.
 */
using System;
using System.Threading;
using galrarix.Debug;
using galrarix.Query.Block;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Query.Status;
using galrarix.Schema.Response;
using Client = galrarix.Client;

namespace galrarix.Query
{
    public class ProcessSingleRowAsync
    {
        public ProcessSingleRowAsyncState state;

        public ProcessSingleRowAsync(Guid userSessionID, Process process, Command.Item queryItem)
        {
            state = new ProcessSingleRowAsyncState(userSessionID, process, queryItem);
            ThreadPool.QueueUserWorkItem(Start, state);
            return;
        }

        public static void Start(object stateObj)
        {
            ProcessSingleRowAsyncState state = stateObj as ProcessSingleRowAsyncState;

            PacketSingleRow result = new PacketSingleRow();
            try
            {
                // Execute runs with preload set to true, and its boolean becomes the response
                // result.
                state._response.result =
                    state._process.Execute(state._userSessionID, state._queryItem, true, out Results results);
                if (state._response.result == false)
                {
                    if (state._queryItem.status == null) state._queryItem.status = new Status.Item();
                    if (state._queryItem.status.category == Status.Category.OK)
                    {
                        state._queryItem.status.category = Status.Category.Error;
                        state._queryItem.status.message = "unknown";
                    }

                    result.queryStatus = state._queryItem.status;
                    result.rowResults = new RowItem();
                }
                else
                {
                    if (state._queryItem.status == null) state._queryItem.status = new Status.Item();
                    // On success the status is attached only when it is not OK, so an OK status
                    // leaves queryStatus unset.
                    if (state._queryItem.status.category != Status.Category.OK)
                        result.queryStatus = state._queryItem.status;
                    // A missing or empty row list gives an empty row item rather than null;
                    // otherwise only the first row is returned and any others are dropped.
                    if (results.row == null || results.row.items == null || results.row.items.Count == 0)
                        result.rowResults = new RowItem();
                    else
                        result.rowResults = results.row.items[0];
                    state._response.result = true;
                }

                state._response.StateCompleted(result);
            }
            catch (Exception e)
            {
                // Close runs whenever a query item exists, whether or not Execute had finished.
                if (state._queryItem != null) state._process.Close(state._queryItem);
                state._response.result = false;
                if (result.rowResults == null) result.rowResults = new RowItem();
                state._response.StateError(result, e.Message);
            }
        }
    }
}
