/*
 * Runs a list of query commands one after another and reports them together as a single QueryBatch
 * response. Each entry adds exactly one BatchItem in list order, pairing its results with its
 * status, so one failed command does not stop the rest. An exception ends the batch through
 * StateError, carrying the items gathered so far.
 */
using System;
using System.Reflection;
using System.Threading;
using galrarix.Query.Block;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Query.Status;
using galrarix.Schema.Response;
using Client = galrarix.Client;
using Debug = galrarix.Debug;

namespace galrarix.Query
{
    public class ProcessBlockAsync
    {
        public Guid id = Guid.NewGuid();

        public Command.List _queryList;

        public Guid _userSessionID;

        public Schema.Response.Item _response;

        public Process _process;

        public ProcessBlockAsync(Guid userSessionID, Process process, Command.List queryList)
        {
            _userSessionID = userSessionID;
            _process = process;
            _queryList = queryList;
            _response = new Schema.Response.Item(id, Schema.Response.Item.Category.QueryBatch);
            _process._core._threadResponse.Add(_response);
            _response.ThreadStart(Start);
        }

        public void Start()
        {
            BatchList batchList = new BatchList();
            Results results = null;
            Query.Command.Item queryItem = null;
            try
            {
                // A null entry becomes an error item with empty results, so item positions stay
                // aligned with the query list.
                for (int i = 0; i < _queryList.items.Count; i++)
                {
                    queryItem = _queryList.items[i];
                    if (queryItem == null)
                    {
                        results = new Results();
                        batchList.items.Add(
                            new BatchItem(results,
                                new Status.Item(Status.Category.Error, "", "Query is null", "")));
                        continue;
                    }

                    // Every query runs with preload set to true. On failure, missing results
                    // become an empty Results, and a missing status becomes Error with the message
                    // Unknown.
                    if (!_process.Execute(_userSessionID, queryItem, true, out results))
                    {
                        if (results == null) results = new Results();
                        if (queryItem.status == null)
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Unknown", "");
                        batchList.items.Add(new BatchItem(results, queryItem.status));
                        continue;
                    }

                    batchList.items.Add(new BatchItem(results, queryItem.status));
                }

                _response.StateCompleted(batchList);
            }
            catch (Exception e)
            {
                // queryItem holds the entry most recently taken from the list, which may be null
                // if the exception came before the first entry.
                _process.Close(queryItem);
                _response.result = false;
                _response.StateError(batchList, e.Message);
                Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
            }
        }
    }
}
