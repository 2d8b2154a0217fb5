using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    public partial class TableImport : Form
    {
        /// <summary>
        /// Lists a table's fields under its node (joins only when includeJoins), each checked as the
        /// table is and holding its field item.
        /// </summary>
        private void SchemaFieldsDisplay(TreeNode tableNode, galrarix.Schema.Table.Item tableItem, bool includeJoins)
        {
            tableNode.Nodes.Clear();
            if (tableItem == null || tableItem.field == null) return;
            foreach (galrarix.Schema.Field.Item fi in tableItem.field.items)
            {
                bool isJoin = fi.category == galrarix.Schema.Field.Category.Join;
                if (isJoin && !includeJoins) continue;
                TreeNode fieldNode = tableNode.Nodes.Add(fi.code + (fi.sql.name.Length > 0 ? "  " + fi.sql.name : "") + "  " + fi.dataType.ToString());
                galrarix.Windows.Library.TreeView.NodeIconSet(fieldNode, isJoin ? "Join" : "Field");
                fieldNode.Checked = tableNode.Checked;
                fieldNode.ForeColor = tableNode.ForeColor;
                fieldNode.Tag = fi;
            }
        }
    }
}
