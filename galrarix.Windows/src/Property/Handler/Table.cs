using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a data model table: ID, code, description, comments, visibility and the SQL name, where and join clauses.
    /// </summary>
    public class Table : Rows
    {
        private galrarix.Schema.Table.Item _item;

        public Table(galrarix.Schema.Table.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            galrarix.Schema.Product.Item productItem = item.parent != null ? item.parent.parent : null;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            Row("Attributes", "Code", typeof(string), "Unique short code of the table", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            Row("Attributes", "CodeDisplay", typeof(string), "Code shown to users", () => _item.codeDisplay, v => _item.codeDisplay = v.ToString().Trim());
            Row("Attributes", "Category", typeof(galrarix.Schema.Table.Category), "Kind of table", () => _item.category, v => _item.category = (galrarix.Schema.Table.Category)v);
            RowDescription("Attributes", "Description", "Description", productItem, () => _item.description, d => _item.description = d);
            RowDescription("Attributes", "DescriptionExtended", "Longer description", productItem, () => _item.descriptionExt, d => _item.descriptionExt = d);
            Row("Attributes", "Comments", typeof(string), "Comments", () => _item.comment, v => _item.comment = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            Row("Behaviour", "Visible", typeof(bool), "A hidden table is not shown to users.", () => _item.visible, v => _item.visible = (bool)v);
            Row("SQL", "Name", typeof(galrarix.Windows.Property.Grid.TypeEditorSqlParms), "Table name or SQL statement the table reads", () => new galrarix.Windows.Property.Grid.TypeEditorSqlParms(_item.sql.name, productItem, true), v => _item.sql.name = ((galrarix.Windows.Property.Grid.TypeEditorSqlParms)v).sqlCommand, typeof(galrarix.Windows.Property.Grid.TypeEditorSql));
            Row("SQL", "Where", typeof(galrarix.Windows.Property.Grid.TypeEditorSqlParms), "Where clause added to every query of the table", () => new galrarix.Windows.Property.Grid.TypeEditorSqlParms(_item.sql.where, productItem, true), v => _item.sql.where = ((galrarix.Windows.Property.Grid.TypeEditorSqlParms)v).sqlCommand, typeof(galrarix.Windows.Property.Grid.TypeEditorSql));
            Row("SQL", "WhereGlobal", typeof(galrarix.Windows.Property.Grid.TypeEditorSqlParms), "Where clause added wherever the table is joined", () => new galrarix.Windows.Property.Grid.TypeEditorSqlParms(_item.sql.whereGlobal, productItem, true), v => _item.sql.whereGlobal = ((galrarix.Windows.Property.Grid.TypeEditorSqlParms)v).sqlCommand, typeof(galrarix.Windows.Property.Grid.TypeEditorSql));
            Row("SQL", "Join", typeof(galrarix.Windows.Property.Grid.TypeEditorSqlParms), "Join clause of the table", () => new galrarix.Windows.Property.Grid.TypeEditorSqlParms(_item.sql.join, productItem, true), v => _item.sql.join = ((galrarix.Windows.Property.Grid.TypeEditorSqlParms)v).sqlCommand, typeof(galrarix.Windows.Property.Grid.TypeEditorSql));
        }

        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node, true);
        }
    }
}
