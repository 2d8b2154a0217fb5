/*
 * Fetches the product list for one user session on a separate thread and publishes the outcome
 * through a response item that the core tracks by id.
 */
using System;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Debug;
using Microsoft.VisualBasic;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace galrarix.Schema.Product
{
    public class ListAsync
    {
        public galrarix.Core _core;
        public galrarix.Types.Product.List _productTypeList;
        public Guid _userSessionID;
        public galrarix.Schema.Response.Item _response;
        public bool _connectedOnly;
        public Guid id = Guid.NewGuid();

        /// <summary>
        /// The response is added to _core._threadResponse before Start is handed to ThreadStart, so
        /// it is already listed under this id when the work begins.
        /// </summary>
        public ListAsync(galrarix.Core core, Guid userSessionID, bool connectedOnly)
        {
            _core = core;
            _userSessionID = userSessionID;
            _connectedOnly = connectedOnly;
            _response = new galrarix.Schema.Response.Item(id, galrarix.Schema.Response.Item.Category.ProductList);
            _core._threadResponse.Add(_response);
            _response.ThreadStart(new System.Threading.ThreadStart(Start));
        }

        /// <summary>
        /// Transfer fills _productTypeList through its out parameter. result is stored first, and
        /// then StateCompleted receives the list.
        /// </summary>
        public void Start()
        {
            _response.result = _core.product.Transfer(_userSessionID, out _productTypeList, _connectedOnly);
            _response.StateCompleted(_productTypeList ,"");
        }
    }
}
