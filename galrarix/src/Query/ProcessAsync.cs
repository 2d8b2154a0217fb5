/*
 * Runs one query command in the background and reports its outcome through a response item kept in
 * the core's shared response list. The constructor picks the response category from the query
 * mode, registers the response, then hands Start to the response's ThreadStart. Start executes the
 * query through Process and marks failures with an Error status. Otherwise it reads a first block
 * of rows sized from the packet matrix setting; when the row list reports blocking, a Transfer on
 * its own thread carries on with the block. Each path through Start ends in StateCompleted or
 * StateError.
 */
using System;
using System.Reflection;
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
    public class ProcessAsync
    {
        /// <summary>
        /// Key of the response item created in the constructor; each instance gets a new value.
        /// </summary>
        public Guid id = Guid.NewGuid();

        public Command.Item _queryItem;

        public Guid _userSessionID;

        public Schema.Response.Item _response;

        public Process _process;

        public bool _preloadResults;

        public bool _unionIsPresent; // means do not use buffering

        public ProcessAsync(Guid userSessionID, Process process, Command.Item queryItem, bool preloadResults,
            bool unionIsPresent)
        {
            _userSessionID = userSessionID;
            _process = process;
            _queryItem = queryItem;
            _preloadResults = preloadResults;
            _unionIsPresent = unionIsPresent;

            // Starts as QueryTable, so any mode not named in the switch is reported as a table
            // query.
            Schema.Response.Item.Category responseCategory = Schema.Response.Item.Category.QueryTable;
            switch (queryItem.mode)
            {
                case QueryMode.Task:
                case QueryMode.Summary:
                    responseCategory = Schema.Response.Item.Category.QueryAggr;
                    break;
                case QueryMode.Detail:
                case QueryMode.Reference:
                    responseCategory = Schema.Response.Item.Category.QueryTable;
                    break;
                case QueryMode.Writeback:
                    responseCategory = Schema.Response.Item.Category.Writeback;
                    break;
            }


            _response = new Schema.Response.Item(id, responseCategory);
            // The response is added to the core list before Start is handed over, so it is listed
            // before any state change made by Start.
            _process._core._threadResponse.Add(_response);
            _response.ThreadStart(Start);
            return;
        }

        public void Start()
        {
            Command.Packet packet = null;
            Data.Packet result = new Data.Packet();
            try
            {
                // Execute fills result.dataResults through its out parameter, and its boolean
                // becomes the response result.
                _response.result = _process.Execute(_userSessionID, _queryItem, _preloadResults, out result.dataResults);
                packet = new Command.Packet(_userSessionID, _queryItem);
                if (_response.result == false)
                {
                    // A false result is always reported as an error: a missing or OK status
                    // becomes Error with the message unknown, while an existing error status is
                    // kept.
                    if (packet.queryItem.status == null) packet.queryItem.status = new Status.Item();
                    if (packet.queryItem.status.category == Status.Category.OK)
                    {
                        packet.queryItem.status.category = Status.Category.Error;
                        packet.queryItem.status.message = "unknown";
                    }

                    result.queryStatus = packet.queryItem.status;
                }
                else
                {
                    // rows starts as the list Execute returned; ReadRowsBlockGet may replace it
                    // through ref, which is why it is written back into the results below.
                    RowList rows = result.dataResults.row;

                    // if line size is too small, then it should be some mechanism to prevent this, for testing purpose overwrite this with bigger size
                    if (Client.Settings.EnvironmentService.packetMatrixSize < 100)
                        Client.Settings.EnvironmentService.packetMatrixSize = 3000;

                    // Worked numbers: a matrix size of 3000 with 12 columns gives 250 rows per
                    // block, and with 2000 columns gives 1, which is raised to 10. With no columns
                    // the limit stays 100. The size raised to 3000 above is written to the shared
                    // setting, so later queries see it too.
                    int rowLimit = 100; // just some default value
                    // make sure it is not zero column, cause I am dividing
                    if (result.dataResults.column.items.Count > 0)
                        rowLimit = Client.Settings.EnvironmentService.packetMatrixSize /
                                   result.dataResults.column.items.Count;

                    // if theoratically computed limit (row limite) is too small, it then the default value is applied
                    if (rowLimit <= 2) rowLimit = 10;

                    // Block reading is skipped only when a union is present and results were
                    // preloaded; then the rows from Execute are returned as they are.
                    if (_unionIsPresent == false || _preloadResults == false)
                        if (_process.ReadRowsBlockGet(packet.queryItem, rowLimit, true, out _, ref rows) == false)
                        {
                            // On a failed block read the response completes with result false, and
                            // Start returns without writing rows back.
                            if (packet.queryItem.status.category == Status.Category.OK)
                            {
                                packet.queryItem.status.category = Status.Category.Error;
                                packet.queryItem.status.message = "unknown";
                            }

                            result.queryStatus = packet.queryItem.status;
                            _response.result = false;
                            _response.StateCompleted(result);
                            return;
                        }
                        else
                        {
                            // The block item is created with the same row limit, and its ID is
                            // stamped on the row list. The transfer thread is named after that ID
                            // and runs below normal priority, so this response completes without
                            // waiting for it.
                            if (rows.BlockingIsActive())
                            {
                                Block.Item blockItem = _process._core.server.queryBlock.Create(rowLimit);
                                rows.block.ID = blockItem.ID;
                                Transfer transfer = new Transfer(_process._core, blockItem, packet.queryItem, _process);
                                Thread thread = new Thread(transfer.Execute)
                                {
                                    Name = blockItem.ID.ToString(), Priority = ThreadPriority.BelowNormal
                                };
                                thread.Start();
                            }
                        }

                    // Writes back any list that ReadRowsBlockGet substituted through ref.
                    result.dataResults.row = rows;
                }

                _response.StateCompleted(result);
            }
            catch (Exception e)
            {
                // packet is only set once Execute has returned without throwing, so Close runs
                // only for a query that was executed.
                if (packet != null) _process.Close(_queryItem);
                _response.result = false;
                // StateError always receives non-null data results, even when Execute threw before
                // filling them.
                if (result.dataResults == null) result.dataResults = new Results();
                _response.StateError(result, e.Message);
                Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
            }
        }
    }
}
