/*
 * Implements the list menu's apply commands. Each handler passes a title, a phrase for the prompt
 * and an assignment lambda to one of two shared loops. Each loop checks that the current search
 * list and the main window's copy slot are filled, asks once, then walks _list.items. For each
 * entry it takes the item's parent as the target, skips the copied item itself, applies the lambda
 * and counts the result. Behaviour, SQL and event details are copied with Clone or an XML round
 * trip, so each target gets its own object; strings such as comments and where clauses are simply
 * assigned. Deleting tables removes them from their parent's items and leaves the list for the
 * user to refresh.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    // List menu: apply the details of the copied field or table to every field or table in the list.
    public partial class StudioSearch : Form
    {
        /// <summary>
        /// Applies a change of the copied field to every other datum field in the list, after a
        /// confirmation; reports how many fields took it.
        /// </summary>
        private void ApplyToFieldsInList(string title, string what, Action<Schema.Field.Item, Schema.Field.Item> apply)
        {
            try
            {
                // A missing or empty list returns without any message.
                if (_list == null || _list.items.Count == 0) return;
                // The main window's copy is also stored in this form's own _fieldCopy field.
                _fieldCopy = _mainWin._fieldCopy;
                // Only a copy whose category is Field can be applied; any other copy returns
                // silently.
                if (_fieldCopy == null || _fieldCopy.category != Schema.Field.Category.Field) return;
                // Both No and Cancel abort before anything changes.
                if (MessageBox.Show("Apply the Field " + what + " that were copied to the clipboard to every Field in the List?", title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
                int count = 0;
                foreach (Schema.Search.Item it in _list.items)
                {
                    Schema.Field.Item fi = it.parent as Schema.Field.Item;
                    // Skips entries that are not datum fields, the copied field itself (matched by
                    // ID) and fields with no parent. For example, a list of a table, the copied
                    // field and three other fields updates three fields.
                    if (fi == null || fi.category != Schema.Field.Category.Field || fi.ID.Equals(_fieldCopy.ID) || fi.parent == null) continue;
                    apply(_fieldCopy, fi);
                    // This counts applications, so a field listed twice is changed and counted
                    // twice.
                    count++;
                }
                if (count == 0) MessageBox.Show("No Field locations were found", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else MessageBox.Show(count.ToString() + " Field locations now have these details.  Please refresh all lists and Table contents to reflect the changes", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>The same for the copied table and the tables in the list.</summary>
        private void ApplyToTablesInList(string title, string what, Action<Schema.Table.Item, Schema.Table.Item> apply)
        {
            try
            {
                if (_list == null || _list.items.Count == 0) return;
                Schema.Table.Item copy = _mainWin._tableCopy;
                if (copy == null) return;
                if (MessageBox.Show("Apply the Table " + what + " that was copied to the clipboard to every Table in the List?", title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
                int count = 0;
                foreach (Schema.Search.Item it in _list.items)
                {
                    Schema.Table.Item ti = it.parent as Schema.Table.Item;
                    // Unlike fields, tables are not filtered by category or by having a parent;
                    // only the copy itself is skipped.
                    if (ti == null || ti.ID.Equals(copy.ID)) continue;
                    apply(copy, ti);
                    count++;
                }
                if (count == 0) MessageBox.Show("No Table locations were found", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else MessageBox.Show(count.ToString() + " Table locations now have these details.  Please refresh all lists and Table contents to reflect the changes", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void applyFieldFilterDetailsToFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The filter is taken from a fresh Clone of the copied behaviour rather than from the
            // copied field's own filter object.
            ApplyToFieldsInList("Apply Filter Details", "Filter details", (from, to) => to.behaviour.filter = from.behaviour.Clone().filter);
        }

        private void applyFieldOutputDetailsToFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplyToFieldsInList("Apply Output Details", "Output details", (from, to) => to.behaviour.output = from.behaviour.Clone().output);
        }

        private void applyBehaviourToAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplyToFieldsInList("Apply Behaviour", "Behaviour details", (from, to) => to.behaviour = from.behaviour.Clone());
        }

        private void applyFieldCommentsReplace_Click(object sender, EventArgs e)
        {
            ApplyToFieldsInList("Replace Comments", "Comments", (from, to) => to.comment = from.comment);
        }

        private void applyFieldCommentsAppend_Click(object sender, EventArgs e)
        {
            // The text is appended directly, with no separator. It is skipped when already
            // present, so running it again does nothing. For example, "A" plus "B" gives "AB", and
            // a second run leaves "AB".
            ApplyToFieldsInList("Append Comments", "Comments", (from, to) => { if (!to.comment.Contains(from.comment)) to.comment += from.comment; });
        }

        /// <summary>Each listed field gets a copy of the copied field's SQL details; its own SQL name and original column stay.</summary>
        private void applySQLDetailsToAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplyToFieldsInList("Apply SQL Details", "SQL details", (from, to) =>
            {
                // Writing the copied SQL to XML and reading it back is done per target, so no two
                // fields share an ItemSql.
                Schema.Field.ItemSql sql = (Schema.Field.ItemSql)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Serialize.XmlStringWrite(from.sql), typeof(Schema.Field.ItemSql));
                sql.name = to.sql.name;
                sql.orginal = to.sql.orginal;
                to.sql = sql;
            });
        }

        private void applySQLWhereDetailsToAllTablesInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The where clause is assigned as is; nothing else in the target's SQL changes.
            ApplyToTablesInList("Apply SQL Where", "SQL Where clause", (from, to) => to.sql.where = from.sql.where);
        }

        private void applySQLJoinDetailsToAllTablesInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplyToTablesInList("Apply SQL Join", "SQL Join", (from, to) => to.sql.join = from.sql.join);
        }

        /// <summary>Each listed table gets its own copy of the copied table's behaviour (an XML round trip).</summary>
        private void applyBehaviourDetailsToAllTablesInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplyToTablesInList("Apply Behaviour", "Behaviour details", (from, to) =>
                to.behaviour = (Schema.Table.ItemBehaviour)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Serialize.XmlStringWrite(from.behaviour), typeof(Schema.Table.ItemBehaviour)));
        }

        /// <summary>Each listed table gets its own copy of the copied table's process events.</summary>
        private void applyEventDetailsToAllTablesInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplyToTablesInList("Apply Events", "Event details", (from, to) =>
                to.processEvents = (Schema.Table.ProcessEvents)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Serialize.XmlStringWrite(from.processEvents), typeof(Schema.Table.ProcessEvents)));
        }

        /// <summary>Deletes every table in the list from its product, after two confirmations.</summary>
        private void deleteAllTablesInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null || _list.items.Count == 0) return;
                int count = 0;
                // The count shown in the prompt covers every table entry in the list, including
                // any that have no parent and so are not removed below.
                foreach (Schema.Search.Item it in _list.items) if (it.parent is Schema.Table.Item) count++;
                if (MessageBox.Show("This will delete a total of " + count.ToString() + " Tables based on the current list.  Do you wish to continue?", "Delete Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
                // Both prompts must be answered Yes.
                if (MessageBox.Show("Are you sure you want to delete these Tables?", "Delete Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
                foreach (Schema.Search.Item it in _list.items)
                {
                    Schema.Table.Item ti = it.parent as Schema.Table.Item;
                    // Removes the table from its parent's items only; the entry stays in _list,
                    // which is why the message asks for a refresh.
                    if (ti != null && ti.parent != null) ti.parent.items.Remove(ti);
                }
                MessageBox.Show("Deleted Tables.  Please refresh all lists and Table contents to reflect the changes", "Deleted Tables", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
