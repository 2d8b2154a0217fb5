using System;
using System.Windows.Forms;
using galrarix.Schema.Foundry;

namespace galrarix.Windows
{
    // Relationships tab: each table with the joins of its fields to other tables.
    public partial class Foundry : Form
    {
        private void DisplayRelationships()
        {
            tvRelationships.BeginUpdate();
            tvRelationships.Nodes.Clear();
            foreach (Table ti in _foundryItem.tables)
            {
                TreeNode tableNode = tvRelationships.Nodes.Add(ti.ID.ToString(), ti.code + (ti.description.Length > 0 ? " - " + ti.description : ""), "Table", "Table");
                tableNode.Tag = ti;
                foreach (Field fi in ti.fields)
                {
                    if (fi.join.TableID == Guid.Empty) continue;
                    Table target = _foundryItem.TableFindId(fi.join.TableID);
                    TreeNode joinNode = tableNode.Nodes.Add(fi.ID.ToString(), fi.code + " -> " + (target == null ? "?" : target.code), "Join", "Join");
                    joinNode.Tag = fi;
                }
            }
            tvRelationships.ExpandAll();
            tvRelationships.EndUpdate();
        }

        /// <summary>The selected table (or the table of the selected join) becomes the current table.</summary>
        private void tvRelationships_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null) return;
            Table ti = (e.Node.Tag as Table) ?? (e.Node.Parent == null ? null : e.Node.Parent.Tag as Table);
            if (ti == null) return;
            _tableItem = ti;
            _fieldItem = e.Node.Tag as Field;
        }

        /// <summary>A double click opens the table, or the joining field, on its tab.</summary>
        private void tvRelationships_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node == null) return;
            tvRelationships_AfterSelect(sender, new TreeViewEventArgs(e.Node));
            if (e.Node.Tag is Field) tcMain.SelectedTab = tabFields;
            else
            {
                tcMain.SelectedTab = tabTables;
                btSideRefresh_Click(sender, e);
            }
        }
    }
}
