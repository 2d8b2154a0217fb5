/*
 * Holds the inputs of one single-row query for ProcessSingleRowAsync. Construction creates a
 * QueryAggr response keyed by a new id and adds it to the process core's shared response list. It
 * starts no work; its owner queues Start with this object afterwards.
 */
using System;
using galrarix.Debug;
using galrarix.Query.Block;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Query.Status;
using galrarix.Schema.Response;


namespace galrarix.Query
{
    public class ProcessSingleRowAsyncState
    {
        public Guid id = Guid.NewGuid();

        public Command.Item _queryItem;

        public Guid _userSessionID;

        public Schema.Response.Item _response;

        public Process _process;

        public ProcessSingleRowAsyncState(Guid userSessionID, Process process, Command.Item queryItem)
        {
            _userSessionID = userSessionID;
            _process = process;
            _queryItem = queryItem;
            _response = new Schema.Response.Item(id,
                Schema.Response.Item.Category.QueryAggr);
            _process._core._threadResponse.Add(_response);
            return;
        }
    }
}
