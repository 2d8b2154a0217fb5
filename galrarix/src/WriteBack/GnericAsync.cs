/*
 * Runs a generic writeback in the background. The constructor creates a writeback response item
 * keyed by a new id, registers it in the Core's thread response list, and hands Start to that
 * response to run. Start executes the writeback, then stores the result and the status list on the
 * response.
 */
using System;
using galrarix.Types.Writeback;
using System.Threading;
using galrarix.Schema.Response;
using galrarix.Schema;

namespace galrarix.WriteBack
{
    public class GnericAsync
    {

        public Core _core;
        public DataList _dataList;
        public Guid _userSessionID;
        public Guid id = Guid.NewGuid();
        private StatusList _statusList;
        public Item _response;

        /// <summary>
        /// Fields are assigned before ThreadStart because Start reads them. The response is added
        /// to the list before the work starts, so callers can find it by id right away.
        /// </summary>
        public GnericAsync(galrarix.Core core, DataList dataList, Guid userSessionID)
        {
            _core = core;
            _dataList = dataList;
            _userSessionID = userSessionID;
            this._response = new Item(this.id, Schema.Response.Item.Category.Writeback);
            _core._threadResponse.Add(this._response);
            this._response.ThreadStart(new ThreadStart(this.Start));
        }

        public void Start()
        {
            galrarix.WriteBack.Generic gnericWriteback = new galrarix.WriteBack.Generic(this._core);
            // The result and statuses come from Generic.Execute; StateCompleted is passed the
            // status list once execution returns.
            this._response.result = gnericWriteback.Execute(this._userSessionID, _dataList, out this._statusList);
            this._response.StateCompleted((object)this._statusList);
        }
    }
}
