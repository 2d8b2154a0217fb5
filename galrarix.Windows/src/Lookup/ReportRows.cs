using System;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// The service's report-row layouts, each opened in the Query.QueryReportRows editor. Opened from a query,
    /// it lists the layouts of that query's service.
    /// </summary>
    public class ReportRows : ListWindow
    {
        public ReportRows(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem, string serviceCode)
            : base(gateway, userSessionID, serviceCode)
        {
        }

        protected override string TitleCode { get { return "Row"; } }
        protected override string IconKey { get { return "Row"; } }

        protected override bool ItemsDisplay(out string errorMessage)
        {
            galrarix.Query.ReportRows.List reportRowsList;
            if (!_gateway.query.ReportRowsListGet(_userSessionID, _serviceCode, false, out reportRowsList, out errorMessage)) return false;
            foreach (galrarix.Query.ReportRows.HeaderItem item in reportRowsList.items)
            {
                RowAdd(item, item.code, item.description, "");
            }
            return true;
        }

        protected override bool ItemEdit(object item)
        {
            galrarix.Query.ReportRows.HeaderItem headerItem = item as galrarix.Query.ReportRows.HeaderItem;
            bool newMode = headerItem == null;
            if (newMode)
            {
                headerItem = new galrarix.Query.ReportRows.HeaderItem();
            }
            else
            {
                galrarix.Query.ReportRows.HeaderItem fullItem;
                if (_gateway.query.ReportRowsFind(_userSessionID, _serviceCode, headerItem.code, out fullItem) && fullItem != null) headerItem = fullItem;
            }
            using (galrarix.Windows.Query.QueryReportRows editor = new galrarix.Windows.Query.QueryReportRows(_gateway, _userSessionID, _serviceCode, headerItem, newMode))
            {
                return editor.ShowDialog(this) == DialogResult.OK;
            }
        }

        protected override bool ItemDelete(object item, out string errorMessage)
        {
            return _gateway.query.ReportRowsDelete(_userSessionID, _serviceCode, ((galrarix.Query.ReportRows.HeaderItem)item).code, out errorMessage);
        }
    }
}
