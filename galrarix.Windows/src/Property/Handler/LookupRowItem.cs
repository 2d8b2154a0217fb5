/*
 * Exposes one fixed row of a lookup in the grid as getter and setter rows: its code, heading, the
 * where clause it stands for and a condition. NodeSet passes the tree node to the row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a row of a fixed lookup: ID, code, description, where clause and condition.
    /// </summary>
    public class LookupRowItem : Rows
    {
        private galrarix.Schema.Lookup.RowItem _item;

        public LookupRowItem(galrarix.Schema.Lookup.RowItem item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            // Only trimmed, not passed through CodeGroomForInvalidChars as the other codes are, so
            // any characters typed are kept.
            Row("Attributes", "Code", typeof(string), "Code of the row", () => _item.code, v => _item.code = v.ToString().Trim());
            RowDescription("Attributes", "Description", "Description", null, () => _item.description, d => _item.description = d);
            // Wrapped for the SQL editor on each read; only sqlCommand is written back.
            Row("SQL", "WhereClause", typeof(galrarix.Windows.Property.Grid.TypeEditorSqlParms), "Where clause the row stands for", () => new galrarix.Windows.Property.Grid.TypeEditorSqlParms(_item.whereClause), v => _item.whereClause = ((galrarix.Windows.Property.Grid.TypeEditorSqlParms)v).sqlCommand, typeof(galrarix.Windows.Property.Grid.TypeEditorSql));
            // The condition is stored untrimmed, as text.
            Row("SQL", "Condition", typeof(string), "Condition", () => _item.condition, v => _item.condition = v.ToString());
        }

        /// <summary>
        /// Hands the tree node to the row's TreeNodeSet.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
