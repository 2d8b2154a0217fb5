/*
 * Exposes a SQL lookup in the grid: its ID, the statement that lists its values through the SQL
 * editor, and a count of its fixed rows. NodeSet passes the tree node to the lookup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a SQL lookup: ID, its SQL statement and the number of fixed rows.
    /// </summary>
    public class LookupGeneral : Rows
    {
        private galrarix.Schema.Lookup.TypeGeneral _item;

        public LookupGeneral(galrarix.Schema.Lookup.TypeGeneral item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            // The statement is wrapped for the SQL editor on each read; only sqlCommand is written
            // back.
            Row("SQL", "SqlStatement", typeof(galrarix.Windows.Property.Grid.TypeEditorSqlParms), "SQL statement that lists the lookup values", () => new galrarix.Windows.Property.Grid.TypeEditorSqlParms(_item.sqlStatement), v => _item.sqlStatement = ((galrarix.Windows.Property.Grid.TypeEditorSqlParms)v).sqlCommand, typeof(galrarix.Windows.Property.Grid.TypeEditorSql));
            // Read from rows.items.Count on each read and given no setter; it shows zero when
            // there are no fixed rows.
            Row("SQL", "Rows", typeof(int), "Number of fixed rows", () => _item.rows.items.Count, null);
        }

        /// <summary>
        /// Hands the tree node to the lookup's TreeNodeSet.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
