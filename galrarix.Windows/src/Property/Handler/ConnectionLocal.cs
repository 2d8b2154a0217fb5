/*
 * Presents the local product list's connection settings as grid rows, each a getter and setter on
 * the held list object. The service address and the cached-query database list are trimmed on
 * edit, and the product count is read from the list's current size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of the local metadata connection: enabled, application service URL, the cached-query database options and the number of products.
    /// </summary>
    public class ConnectionLocal : Rows
    {
        private galrarix.Client.Settings.Metadata.ProductList _item;

        public ConnectionLocal(galrarix.Client.Settings.Metadata.ProductList item, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "Enabled", typeof(bool), "The local products are served.", () => _item.enabled, v => _item.enabled = (bool)v);
            Row("Attributes", "ApplicationServiceURL", typeof(string), "Address of the application service", () => _item.applicationServiceURL, v => _item.applicationServiceURL = v.ToString().Trim());
            Row("Attributes", "MqDatabaseAllow", typeof(bool), "Cached-query databases may be used.", () => _item.mqDatabaseAllow, v => _item.mqDatabaseAllow = (bool)v);
            // Kept as one trimmed string; an empty value means every cached-query database is
            // allowed, as the row text says.
            Row("Attributes", "MqDatabaseRestrictList", typeof(string), "Cached-query databases allowed (empty for all)", () => _item.mqDatabaseRestrictList, v => _item.mqDatabaseRestrictList = v.ToString().Trim());
            // No setter is passed, so the count cannot be edited here; the getter reads
            // items.Count on each read, so it follows products added or removed.
            Row("Attributes", "Products", typeof(int), "Number of products", () => _item.items.Count, null);
        }
    }
}
