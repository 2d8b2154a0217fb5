using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a product's process list (server or client side): its tier and the number of process modules.
    /// </summary>
    public class ProcessList : Rows
    {
        private galrarix.Schema.Process.List _item;

        public ProcessList(galrarix.Schema.Process.List item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            Row("Attributes", "Tier", _item.tier.GetType(), "Where the processes run", () => _item.tier, null);
            Row("Attributes", "Modules", typeof(int), "Number of process modules", () => _item.modules.Count, null);
        }
    }
}
