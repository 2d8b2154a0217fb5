/*
 * Exposes a join of the data model in the grid, with the same getter and setter rows as a field
 * plus the joined table and the join clause. The product three parents up and the ID of the table
 * that owns the join give both join editors their context. The JoinTable row stores linkID, and
 * the SqlJoin getter reads linkID each time, so after a new table is chosen the clause editor
 * starts from that table. NodeSet passes the tree node to the join so it can update itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a data model join: ID, code, descriptions, comments, visibility, the table it joins to and its SQL join clause.
    /// </summary>
    public class FieldJoin : Rows
    {
        private galrarix.Schema.Field.Item _item;

        public FieldJoin(galrarix.Schema.Field.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            galrarix.Schema.Product.Item productItem = item.parent != null && item.parent.parent != null ? item.parent.parent.parent : null;
            // The owning table's ID is the side the join starts from; Guid.Empty is used when the
            // join has no parent.
            Guid rootTableID = item.parent != null ? item.parent.ID : Guid.Empty;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            Row("Attributes", "Code", typeof(string), "Unique short code of the join", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            RowDescription("Attributes", "Description", "Description", productItem, () => _item.description, d => _item.description = d);
            RowDescription("Attributes", "DescriptionExtended", "Longer description", productItem, () => _item.descriptionExt, d => _item.descriptionExt = d);
            Row("Attributes", "Comments", typeof(string), "Comments", () => _item.comment, v => _item.comment = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            Row("Behaviour", "Visible", typeof(bool), "A hidden join is not shown to users.", () => _item.visible, v => _item.visible = (bool)v);
            // Wraps the product and the current linkID for the table picker; only linkID is
            // written back.
            Row("Join", "JoinTable", typeof(galrarix.Schema.Field.DetailsEditJoinTableID), "The table this join leads to", () => new galrarix.Schema.Field.DetailsEditJoinTableID(productItem, _item.linkID), v => _item.linkID = ((galrarix.Schema.Field.DetailsEditJoinTableID)v).linkID, typeof(galrarix.Windows.Property.Grid.TypeEditorJoinTableID));
            // Built anew on each read from the product, the root table, the linked table and the
            // current clause; the setter keeps only sqlJoin.
            Row("Join", "SqlJoin", typeof(galrarix.Schema.Field.DetailsEditSqlJoin), "SQL clause joining the two tables", () => new galrarix.Schema.Field.DetailsEditSqlJoin(productItem, rootTableID, _item.linkID, _item.sql.join, true), v => _item.sql.join = ((galrarix.Schema.Field.DetailsEditSqlJoin)v).sqlJoin, typeof(galrarix.Windows.Property.Grid.TypeEditorSqlJoin));
        }

        /// <summary>
        /// Hands the tree node to the join's TreeNodeSet.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
