using System;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
    public partial class QueryDefine : System.Windows.Forms.UserControl
    {
        #region Query tools

        /// <summary>
        /// Publishes the current query: the publisher's editor opens on a new report holding it.
        /// </summary>
        private void QueryPublish()
        {
            galrarix.Query.Command.Item queryItem;
            if (!QueryItemGet(out queryItem)) return;
            galrarix.Query.Publish.Item publishItem = new galrarix.Query.Publish.Item();
            publishItem.queryItem = queryItem;
            using (galrarix.Windows.Query.QueryPublish publish = new galrarix.Windows.Query.QueryPublish(_gateway, _userSessionID, queryItem.serviceCode, publishItem, new System.Collections.Generic.List<string>(), true))
            {
                publish.ShowDialog(this);
            }
        }

        /// <summary>
        /// The query's drill-throughs; the window edits them in the query directly.
        /// </summary>
        private void QueryDrillThrough()
        {
            using (galrarix.Windows.Query.QueryDrillThrough drillThrough = new galrarix.Windows.Query.QueryDrillThrough(_gateway, _userSessionID, _queryItem))
            {
                drillThrough.ShowDialog(this);
            }
        }

        /// <summary>
        /// The cascade query (run on this query's outputs) in its own query builder; the button shows while one is set.
        /// </summary>
        private void QueryCascade()
        {
            galrarix.Query.Command.Item queryItem;
            if (!QueryItemGet(out queryItem)) return;
            QueryDefineAdditionalModes modes = _modes.Clone();
            modes.isCascadeQuery = true;
            modes.parentQueryItem = queryItem;
            modes.title = LanguageTextGet("CascadeQuery");
            galrarix.Query.Command.Item cascadeItem = _queryItem.cascade != null ? _queryItem.cascade.Clone() : new galrarix.Query.Command.Item(queryItem.mode, queryItem.serviceCode, queryItem.productCode, queryItem.tableCode);
            using (galrarix.Windows.Query.QueryMain cascade = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, cascadeItem, modes))
            {
                if (cascade.ShowDialog(this) != DialogResult.OK) return;
                _queryItem.cascade = cascade._queryItem;
            }
            btQueryCascade.Visible = _queryItem.cascade != null;
            QueryDefine_Resize(null, null);
        }

        /// <summary>
        /// The service's filter mappings.
        /// </summary>
        private void QueryFilterMap()
        {
            using (galrarix.Windows.Query.QueryFilterMapping filterMapping = new galrarix.Windows.Query.QueryFilterMapping(_userSessionID, _queryItem.serviceCode, _gateway, _localization))
            {
                filterMapping.ShowDialog(this);
            }
        }

        /// <summary>
        /// The query's annotation settings.
        /// </summary>
        private void QueryAnnotations()
        {
            galrarix.Query.Command.Item queryItem;
            if (!QueryItemGet(out queryItem)) return;
            using (galrarix.Windows.Query.Annotations annotations = new galrarix.Windows.Query.Annotations(_gateway, _userSessionID, queryItem.serviceCode, queryItem, _modes.annotaionsUniqueCode, _localization))
            {
                if (annotations.ShowDialog(this) == DialogResult.OK) _queryItem.annotate = queryItem.annotate;
            }
        }

        #endregion Query tools
    }
}
