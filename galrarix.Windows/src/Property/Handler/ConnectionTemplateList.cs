/*
 * Wraps one template list as property rows; each row's getter and setter lambdas read and write
 * the wrapped list directly, so edits change it in place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a product's connection templates: enabled, the product whose connections are used instead, and the number of templates.
    /// </summary>
    public class ConnectionTemplateList : Rows
    {
        private galrarix.Connection.Template.List _item;

        public ConnectionTemplateList(galrarix.Connection.Template.List item, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // The setter unboxes v, so the value must arrive as a bool.
            Row("Attributes", "Enabled", typeof(bool), "The product's own connections are used.", () => _item.enabled, v => _item.enabled = (bool)v);
            Row("Attributes", "RedirectProductCode", typeof(string), "Product whose connections are used instead", () => _item.redirectProductCode, v => _item.redirectProductCode = v.ToString().Trim());
            Row("Attributes", "Other", typeof(string), "Other attributes", () => _item.other, v => _item.other = v.ToString());
            // With no setter this row cannot be written; the getter reads items.Count each time it
            // is called, not once here.
            Row("Attributes", "Templates", typeof(int), "Number of connection templates", () => _item.items.Count, null);
        }
    }
}
