/*
 * Runs a publish-list query on a background thread and reports the result through a shared
 * response item. The constructor registers a new Response.Item, keyed by this object's freshly
 * generated id, in the core's thread-response list, then starts Start on a thread. Start loads the
 * list, stores the query result on the item and marks it completed with the list and any error
 * text.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using galrarix;
using galrarix.Query.Publish;
using galrarix.Schema.Response;
using List = galrarix.Query.Publish.List;

namespace galrarix.Library
{
    public class PublisherListAsync
    {

        public Core _core;
        public List _publishList;
        public Guid id = Guid.NewGuid();
        public Guid _userSessionID;
        public string options = "";
        public galrarix.Schema.Response.Item _response;
        public bool showHidden;

        public PublisherListAsync(Core core, Guid userSessionID, bool showHidden, string options)
        {
            this._core = core;
            this._userSessionID = userSessionID;
            this.showHidden = showHidden;
            this._response = new galrarix.Schema.Response.Item(this.id, galrarix.Schema.Response.Item.Category.Publisher);
            _core._threadResponse.Add(this._response);
            _response.ThreadStart(new ThreadStart(this.Start));

        }

        public void Start()
        {
            string error;
            // When showHidden is set, the longer ListGet overload is called with an extra true
            // argument; otherwise the short overload is used.
            if (showHidden)
            {
                _response.result = galrarix.Query.Library.Publish.ListGet(this._core, out this._publishList, showHidden, true, out error);
            }
            else
            {
                _response.result = galrarix.Query.Library.Publish.ListGet(this._core, out this._publishList, out error);
            }
            _response.StateCompleted(this._publishList, error);
        }
    }
}
