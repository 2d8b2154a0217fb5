/*
 * Exposes the remote servers list in the grid: an editable enabled flag and the number of servers,
 * read from the list on each read with no setter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of the remote servers list: enabled and the number of servers.
    /// </summary>
    public class RemoteServiceList : Rows
    {
        private galrarix.Client.Settings.RemoteServers.List _item;

        public RemoteServiceList(galrarix.Client.Settings.RemoteServers.List item, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "Enabled", typeof(bool), "Remote servers are connected.", () => _item.enabled, v => _item.enabled = (bool)v);
            Row("Attributes", "Servers", typeof(int), "Number of remote servers", () => _item.items.Count, null);
        }
    }
}
