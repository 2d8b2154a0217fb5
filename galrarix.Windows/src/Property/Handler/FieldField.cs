/*
 * Exposes a data model field in the grid as rows built from getter and setter lambdas on the
 * field. The owning product, found three parents up, is handed to the description rows and the SQL
 * name editor as context. ID and category are shown without setters, the code is groomed on entry,
 * and the SQL column details are edited under their own group. NodeSet passes the tree node to the
 * field so it can update itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a data model field: ID, code, category, data type, descriptions, comments, visibility and its SQL column, type, length and scale.
    /// </summary>
    public class FieldField : Rows
    {
        private galrarix.Schema.Field.Item _item;

        public FieldField(galrarix.Schema.Field.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // Walks field, parent, parent, parent to reach the product; if the first or second
            // parent is null, productItem is null and the rows get no product context.
            galrarix.Schema.Product.Item productItem = item.parent != null && item.parent.parent != null ? item.parent.parent.parent : null;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            Row("Attributes", "Code", typeof(string), "Unique short code of the field", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            // No setter: whether this item is a field or a join is shown here but not changed.
            Row("Attributes", "Category", typeof(galrarix.Schema.Field.Category), "Field or join", () => _item.category, null);
            Row("Attributes", "DataType", _item.dataType.GetType(), "Data type of the field's values", () => _item.dataType, v => _item.dataType = (galrarix.Schema.Field.CalDataType)v);
            RowDescription("Attributes", "Description", "Description", productItem, () => _item.description, d => _item.description = d);
            RowDescription("Attributes", "DescriptionExtended", "Longer description", productItem, () => _item.descriptionExt, d => _item.descriptionExt = d);
            Row("Attributes", "Comments", typeof(string), "Comments", () => _item.comment, v => _item.comment = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            Row("Behaviour", "Visible", typeof(bool), "A hidden field is not shown to users.", () => _item.visible, v => _item.visible = (bool)v);
            // The SQL editor is given the column name or expression, the product and true; the
            // setter keeps only the edited sqlCommand.
            Row("SQL", "Name", typeof(galrarix.Windows.Property.Grid.TypeEditorSqlParms), "Column name or SQL expression of the field", () => new galrarix.Windows.Property.Grid.TypeEditorSqlParms(_item.sql.name, productItem, true), v => _item.sql.name = ((galrarix.Windows.Property.Grid.TypeEditorSqlParms)v).sqlCommand, typeof(galrarix.Windows.Property.Grid.TypeEditorSql));
            Row("SQL", "SqlDataType", _item.sql.dataType.GetType(), "Data type of the database column", () => _item.sql.dataType, v => _item.sql.dataType = (galrarix.Schema.Field.SqlDataType)v);
            // Length and scale are cast straight to int, matching the typeof(int) these rows
            // declare.
            Row("SQL", "Length", typeof(int), "Column length", () => _item.sql.length, v => _item.sql.length = (int)v);
            Row("SQL", "Scale", typeof(int), "Column scale", () => _item.sql.scale, v => _item.sql.scale = (int)v);
            Row("SQL", "Nullable", typeof(bool), "The column accepts nulls", () => _item.sql.isNullable, v => _item.sql.isNullable = (bool)v);
        }

        /// <summary>
        /// Lets the field update its own tree node through TreeNodeSet.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
