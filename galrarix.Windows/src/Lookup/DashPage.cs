using System;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// The service's dashboard pages, each opened in the Query.QueryDashboard editor.
    /// </summary>
    public class DashPage : ListWindow
    {
        public DashPage(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode)
            : base(gateway, userSessionID, serviceCode)
        {
        }

        protected override string TitleCode { get { return "DashboardPages"; } }
        protected override string IconKey { get { return "Gauge"; } }

        protected override bool ItemsDisplay(out string errorMessage)
        {
            galrarix.Schema.Dash.PageList pageList;
            if (!_gateway.query.DashPageListGet(_userSessionID, _serviceCode, out pageList, out errorMessage)) return false;
            foreach (galrarix.Schema.Dash.PageItem item in pageList.items)
            {
                RowAdd(item, (item.group.Length > 0 ? item.group + "." : "") + item.code, item.title, item.description);
            }
            return true;
        }

        protected override bool ItemEdit(object item)
        {
            galrarix.Schema.Dash.PageItem pageItem = item as galrarix.Schema.Dash.PageItem;
            bool newMode = pageItem == null;
            if (newMode) pageItem = new galrarix.Schema.Dash.PageItem();
            using (galrarix.Windows.Query.QueryDashboard editor = new galrarix.Windows.Query.QueryDashboard(_gateway, _userSessionID, _serviceCode, pageItem, Groups(), newMode))
            {
                return editor.ShowDialog(this) == DialogResult.OK;
            }
        }

        protected override bool ItemDelete(object item, out string errorMessage)
        {
            galrarix.Schema.Dash.PageItem pageItem = (galrarix.Schema.Dash.PageItem)item;
            return _gateway.query.DashPageDelete(_userSessionID, _serviceCode, pageItem.group, pageItem.code, out errorMessage);
        }
    }
}
