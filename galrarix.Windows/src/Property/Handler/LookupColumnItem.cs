/*
 * Exposes one column of a lookup in the grid as getter and setter rows on the column item. The
 * field it shows is fixed, the heading is edited with no product context, and the sort order and
 * width are editable. NodeSet passes the tree node to the column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a column of a lookup: ID, description, field, sort order and width.
    /// </summary>
    public class LookupColumnItem : Rows
    {
        private galrarix.Schema.Lookup.ColumnItem _item;

        public LookupColumnItem(galrarix.Schema.Lookup.ColumnItem item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            // Null is passed where other handlers pass a product or parent, so the heading editor
            // gets no such context.
            RowDescription("Attributes", "Description", "Column heading", null, () => _item.description, d => _item.description = d);
            // Given no setter, so the column cannot be pointed at another field here.
            Row("Attributes", "FieldID", typeof(Guid), "Field the column shows", () => _item.fieldID, null);
            // Typed by the value's enum type and cast back to ColumnSort on edit.
            Row("Attributes", "SortOrder", _item.sortOrder.GetType(), "Sort order", () => _item.sortOrder, v => _item.sortOrder = (galrarix.Schema.Lookup.ColumnSort)v);
            Row("Attributes", "Width", typeof(int), "Column width", () => _item.width, v => _item.width = (int)v);
        }

        /// <summary>
        /// Hands the tree node to the column's TreeNodeSet.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
