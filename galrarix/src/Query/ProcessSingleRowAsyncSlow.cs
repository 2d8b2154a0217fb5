/*
 * Runs the same single-row query as ProcessSingleRowAsync, reporting the first row as a QueryAggr
 * response. It keeps its inputs in its own fields rather than a state object. It also hands Start
 * to the response's ThreadStart instead of queueing it on the thread pool. The response is added
 * to the core list before Start is handed over.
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
    public class ProcessSingleRowAsyncSlow
    {
        public Guid id = Guid.NewGuid();

        public Command.Item _queryItem;

        public Guid _userSessionID;

        public Schema.Response.Item _response;

        public Process _process;

        public ProcessSingleRowAsyncSlow(Guid userSessionID, Process process, Command.Item queryItem)
        {
            _userSessionID = userSessionID;
            _process = process;
            _queryItem = queryItem;
            _response = new Schema.Response.Item(id,
                Schema.Response.Item.Category.QueryAggr);
            _process._core._threadResponse.Add(_response);
            _response.ThreadStart(Start);
            return;
        }

        public void Start()
        {
            PacketSingleRow result = new PacketSingleRow();
            try
            {
                // Execute runs with preload set to true, and its boolean becomes the response
                // result.
                _response.result = _process.Execute(_userSessionID, _queryItem, true, out Results results);
                if (_response.result == false)
                {
                    if (_queryItem.status == null) _queryItem.status = new Status.Item();
                    if (_queryItem.status.category == Status.Category.OK)
                    {
                        _queryItem.status.category = Status.Category.Error;
                        _queryItem.status.message = "unknown";
                    }

                    result.queryStatus = _queryItem.status;
                    result.rowResults = new RowItem();
                }
                else
                {
                    if (_queryItem.status == null) _queryItem.status = new Status.Item();
                    // An OK status is not attached to the result; only a non-OK status travels
                    // with a successful row.
                    if (_queryItem.status.category != Status.Category.OK)
                        result.queryStatus = _queryItem.status;
                    // A missing or empty row list gives an empty row item rather than null;
                    // otherwise only the first row is kept.
                    if (results.row == null || results.row.items == null || results.row.items.Count == 0)
                        result.rowResults = new RowItem();
                    else
                        result.rowResults = results.row.items[0];
                    _response.result = true;
                }

                _response.StateCompleted(result);
            }
            catch (Exception e)
            {
                // The query is closed on any exception once a query item exists, and StateError
                // always receives a non-null row item.
                if (_queryItem != null) _process.Close(_queryItem);
                _response.result = false;
                if (result.rowResults == null) result.rowResults = new RowItem();
                _response.StateError(result, e.Message);
            }
        }
    }
}
