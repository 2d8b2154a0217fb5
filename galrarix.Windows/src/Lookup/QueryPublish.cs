using System;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// The Publisher: the service's publisher reports, each opened in the Query.QueryPublish editor.
    /// </summary>
    public class QueryPublish : ListWindow
    {
        public QueryPublish(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode)
            : base(gateway, userSessionID, serviceCode)
        {
        }

        protected override string TitleCode { get { return "Global"; } }
        protected override string IconKey { get { return "Global"; } }

        protected override bool ItemsDisplay(out string errorMessage)
        {
            galrarix.Query.Publish.List publishList;
            if (!_gateway.query.PublishListGet(_userSessionID, _serviceCode, out publishList, out errorMessage)) return false;
            foreach (galrarix.Query.Publish.Item item in publishList.items)
            {
                RowAdd(item, item.codeUnique, item.title, item.description);
            }
            return true;
        }

        protected override bool ItemEdit(object item)
        {
            galrarix.Query.Publish.Item publishItem = item as galrarix.Query.Publish.Item;
            bool newMode = publishItem == null;
            if (newMode)
            {
                // A new report starts from an empty query of this service (the editor reads its query on load).
                publishItem = new galrarix.Query.Publish.Item();
                publishItem.queryItem = new galrarix.Query.Command.Item();
                publishItem.queryItem.serviceCode = _serviceCode;
            }
            using (galrarix.Windows.Query.QueryPublish editor = new galrarix.Windows.Query.QueryPublish(_gateway, _userSessionID, _serviceCode, publishItem, Groups(), newMode))
            {
                return editor.ShowDialog(this) == DialogResult.OK;
            }
        }

        protected override bool ItemDelete(object item, out string errorMessage)
        {
            galrarix.Query.Publish.Item publishItem = (galrarix.Query.Publish.Item)item;
            return _gateway.query.PublishDelete(_userSessionID, _serviceCode, publishItem.group, publishItem.code, out errorMessage);
        }
    }
}
