/*
 * Carries the inputs of one lookup run from ProcessLookupAsync to its thread-pool callback. Its
 * constructor also creates a QueryAggr response keyed by a new id and adds it to the core's shared
 * response list, so the response is registered before the work is queued.
 */
using System;
using Client = galrarix.Client;
using galrarix.Schema.Response;

namespace galrarix.Query
{
    public class ProcessLookupAsyncState
    {
        public Guid id = Guid.NewGuid();

        public Command.Item queryItem;

        public Guid userSessionID;

        public Schema.Response.Item response;

        public Core core;

        public int filterIndex;

        public bool userRefreshMode;

        public ProcessLookupAsyncState(Guid userSessionID, Core core, Command.Item queryItem, int filterIndex,
            bool userRefreshMode)
        {
            this.userSessionID = userSessionID;
            this.core = core;
            this.queryItem = queryItem;
            this.filterIndex = filterIndex;
            this.userRefreshMode = userRefreshMode;
            response = new Schema.Response.Item(id, Schema.Response.Item.Category.QueryAggr);
            this.core._threadResponse.Add(response);
        }
    }
}
