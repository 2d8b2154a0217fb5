/*
 * Shows and edits a field's join to another table, its value list, its valid range and its index
 * and report-filter flags. DisplayFieldJoin fills the controls from a field, and each change
 * handler writes one control back into _fieldItem and then refreshes the field's list row through
 * DisplayFieldRow. Every handler returns early while _displayField is set or no list row is
 * selected, so filling the controls never writes anything back. Picking a join table resets the
 * column pairs, while a change in any other join box rereads all pairs at once through
 * FieldJoinColumnsRead.
 */
using System;
using System.Windows.Forms;
using galrarix.Schema.Foundry;
using FilterOperator = galrarix.Query.Command.FilterOperator;

namespace galrarix.Windows
{
    // Fields tab, second part: the join to another table (up to seven column pairs), the value list,
    // the valid range and the index and report-filter flags.
    public partial class Foundry : Form
    {
        /// <summary>
        /// Operator choices for every join pair, in the order the operator boxes list them. Index
        /// 0, "=", is the fallback when a stored operator's symbol is not in this list.
        /// </summary>
        private static readonly string[] _joinOperators = { "=", "<>", ">", ">=", "<", "<=" };

        /// <summary>
        /// Boxes for the extra pairs 2 to 7, so index 0 holds pair 2 and index 5 holds pair 7; the
        /// first pair has boxes of its own. The three arrays keep the same order, which
        /// DisplayFieldJoinColumns and FieldJoinColumnsRead rely on to line up the from, to and
        /// operator boxes.
        /// </summary>
        private ComboBox[] JoinFromBoxes() { return new[] { cbFieldJoinFrom2, cbFieldJoinFrom3, cbFieldJoinFrom4, cbFieldJoinFrom5, cbFieldJoinFrom6, cbFieldJoinFrom7 }; }
        private ComboBox[] JoinToBoxes() { return new[] { cbFieldJoinTo2, cbFieldJoinTo3, cbFieldJoinTo4, cbFieldJoinTo5, cbFieldJoinTo6, cbFieldJoinTo7 }; }
        private ComboBox[] JoinOpBoxes() { return new[] { cbFieldJoinOp2, cbFieldJoinOp3, cbFieldJoinOp4, cbFieldJoinOp5, cbFieldJoinOp6, cbFieldJoinOp7 }; }

        /// <summary>Shows the join, value list, valid range and flags of a field (called by DisplayFieldItem).</summary>
        private void DisplayFieldJoin(Field fi)
        {
            ckFieldIndex.Checked = fi.sql.doIndex;
            ckFieldFiltersReport.Checked = fi.filter.isReportFilter;
            txFieldValidFrom.Text = fi.filter.validValueFrom;
            txFieldValidTo.Text = fi.filter.validValueTo;

            // The value list box starts with a blank entry that means no value list. When the
            // stored ID finds no list, that blank entry is selected.
            cbFieldValueList.Items.Clear();
            cbFieldValueList.Items.Add("");
            foreach (ValueListItem vl in _foundryItem.valueLists.items) cbFieldValueList.Items.Add(vl);
            ValueListItem valueList = _foundryItem.valueLists.FindId(fi.filter.valueListID);
            if (valueList != null) cbFieldValueList.SelectedItem = valueList; else cbFieldValueList.SelectedIndex = 0;

            // The current table is left out of the join targets, and the blank first entry means
            // no join. An empty TableID skips the lookup and shows the blank entry.
            cbFieldJoinTable.Items.Clear();
            cbFieldJoinTable.Items.Add("");
            foreach (Table t in _foundryItem.tables) if (t != _tableItem) cbFieldJoinTable.Items.Add(t);
            Table target = fi.join.TableID == Guid.Empty ? null : _foundryItem.TableFindId(fi.join.TableID);
            if (target != null) cbFieldJoinTable.SelectedItem = target; else cbFieldJoinTable.SelectedIndex = 0;
            ckFieldJoinConstraints.Checked = fi.join.sqlConstraints;
            ckFieldJoinShowDescription.Checked = fi.join.showDescription;
            ckFieldJoinShowInGridEdit.Checked = fi.join.showDetailsInEdit;
            DisplayFieldJoinColumns(fi, target);
        }

        /// <summary>Fills the column pairs: "from" lists this table's fields, "to" the target table's.</summary>
        private void DisplayFieldJoinColumns(Field fi, Table target)
        {
            ComboBox[] from = JoinFromBoxes(), to = JoinToBoxes(), ops = JoinOpBoxes();
            Guid[] fromIDs = { fi.join.FromFieldID2, fi.join.FromFieldID3, fi.join.FromFieldID4, fi.join.FromFieldID5, fi.join.FromFieldID6, fi.join.FromFieldID7 };
            Guid[] toIDs = { fi.join.FieldID2, fi.join.FieldID3, fi.join.FieldID4, fi.join.FieldID5, fi.join.FieldID6, fi.join.FieldID7 };
            FilterOperator[] opValues = { fi.join.compareOp2, fi.join.compareOp3, fi.join.compareOp4, fi.join.compareOp5, fi.join.compareOp6, fi.join.compareOp7 };

            // The first pair is fixed on the "from" side, since its box only ever holds this
            // field. Its "to" box lists the target's fields with the stored FieldID selected.
            FieldJoinBoxFill(cbFieldJoinField, target, fi.join.FieldID);
            cbFieldJoinFieldFrom.Items.Clear();
            cbFieldJoinFieldFrom.Items.Add(fi);
            cbFieldJoinFieldFrom.SelectedIndex = 0;
            FieldJoinOpFill(cbFieldJoinOp, fi.join.OperaterSymbolGet(fi.join.compareOp));
            // Pairs 2 to 7 use the parallel arrays, so fromIDs[i], toIDs[i] and opValues[i] belong
            // to the boxes at the same index. The "from" boxes list fields of the current table
            // and the "to" boxes list fields of the target, which hold only the blank entry when
            // there is no target.
            for (int i = 0; i < 6; i++)
            {
                FieldJoinBoxFill(from[i], _tableItem, fromIDs[i]);
                FieldJoinBoxFill(to[i], target, toIDs[i]);
                FieldJoinOpFill(ops[i], fi.join.OperaterSymbolGet(opValues[i]));
            }
            // Only the first pair's target box is disabled when there is no target table.
            cbFieldJoinField.Enabled = target != null;
        }

        /// <summary>
        /// Refills a field box with a blank entry followed by the table's fields and selects the
        /// field whose ID equals selectID. With no table or no match, the blank entry stays
        /// selected. Changing the selection here raises the box's SelectedIndexChanged, so callers
        /// keep _displayField set while filling.
        /// </summary>
        private static void FieldJoinBoxFill(ComboBox box, Table table, Guid selectID)
        {
            box.Items.Clear();
            box.Items.Add("");
            box.SelectedIndex = 0;
            if (table == null) return;
            foreach (Field f in table.fields)
            {
                box.Items.Add(f);
                if (f.ID == selectID) box.SelectedItem = f;
            }
        }

        /// <summary>
        /// Fills the operator list only the first time, then selects the given symbol. A symbol the
        /// list lacks leaves SelectedIndex at -1, which is then set to 0, so the box always shows
        /// an operator.
        /// </summary>
        private static void FieldJoinOpFill(ComboBox box, string symbol)
        {
            if (box.Items.Count == 0) box.Items.AddRange(_joinOperators);
            box.SelectedItem = symbol;
            if (box.SelectedIndex < 0) box.SelectedIndex = 0;
        }

        /// <summary>
        /// The blank entry is a string, not a Field, so it maps to Guid.Empty, the same value a
        /// cleared pair stores.
        /// </summary>
        private static Guid FieldJoinBoxID(ComboBox box)
        {
            Field f = box.SelectedItem as Field;
            return f == null ? Guid.Empty : f.ID;
        }

        /// <summary>Writes the join column pairs and operators back into the field.</summary>
        private void FieldJoinColumnsRead()
        {
            // Rereads every pair on each change rather than only the changed box, so the join
            // always matches what all the boxes show. Operators go back into the join through
            // OperaterSymbolReverseGet on the box text.
            ComboBox[] from = JoinFromBoxes(), to = JoinToBoxes(), ops = JoinOpBoxes();
            FieldJoin j = _fieldItem.join;
            j.FieldID = FieldJoinBoxID(cbFieldJoinField);
            j.compareOp = j.OperaterSymbolReverseGet(cbFieldJoinOp.Text);
            j.FromFieldID2 = FieldJoinBoxID(from[0]); j.FieldID2 = FieldJoinBoxID(to[0]); j.compareOp2 = j.OperaterSymbolReverseGet(ops[0].Text);
            j.FromFieldID3 = FieldJoinBoxID(from[1]); j.FieldID3 = FieldJoinBoxID(to[1]); j.compareOp3 = j.OperaterSymbolReverseGet(ops[1].Text);
            j.FromFieldID4 = FieldJoinBoxID(from[2]); j.FieldID4 = FieldJoinBoxID(to[2]); j.compareOp4 = j.OperaterSymbolReverseGet(ops[2].Text);
            j.FromFieldID5 = FieldJoinBoxID(from[3]); j.FieldID5 = FieldJoinBoxID(to[3]); j.compareOp5 = j.OperaterSymbolReverseGet(ops[3].Text);
            j.FromFieldID6 = FieldJoinBoxID(from[4]); j.FieldID6 = FieldJoinBoxID(to[4]); j.compareOp6 = j.OperaterSymbolReverseGet(ops[4].Text);
            j.FromFieldID7 = FieldJoinBoxID(from[5]); j.FieldID7 = FieldJoinBoxID(to[5]); j.compareOp7 = j.OperaterSymbolReverseGet(ops[5].Text);
            // The join flag depends only on a target table being set, not on any column pair being
            // filled.
            _fieldItem.sql.isJoin = j.TableID != Guid.Empty;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        /// <summary>A new target table: the pairs are cleared and the first pair joins on the target's Row_ID.</summary>
        private void cbFieldJoinTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while the tab is being filled or when no field row is selected, so showing a
            // field never resets its join.
            if (_displayField || _fieldViewItem == null) return;
            Table target = cbFieldJoinTable.SelectedItem as Table;
            FieldJoin j = _fieldItem.join;
            j.TableID = target == null ? Guid.Empty : target.ID;
            j.FieldID = Guid.Empty;
            if (target != null)
            {
                // Example: picking a table that has a Row_ID field makes the first pair join this
                // field to it. Without such a field, FieldID stays empty and the first pair's
                // target is blank.
                Field rowID = target.FindFieldCode("Row_ID");
                if (rowID != null) j.FieldID = rowID.ID;
            }
            // Pairs 2 to 7 referred to the old table's fields, so both of their sides are cleared;
            // their operators are kept.
            j.FieldID2 = j.FieldID3 = j.FieldID4 = j.FieldID5 = j.FieldID6 = j.FieldID7 = Guid.Empty;
            j.FromFieldID2 = j.FromFieldID3 = j.FromFieldID4 = j.FromFieldID5 = j.FromFieldID6 = j.FromFieldID7 = Guid.Empty;
            _fieldItem.sql.isJoin = target != null;
            // Refilling the boxes changes their selections, which would call FieldJoinChanged and
            // write half-filled boxes back. The flag holds those handlers off, and the finally
            // block clears it even when filling throws.
            _displayField = true;
            try { DisplayFieldJoinColumns(_fieldItem, target); }
            finally { _displayField = false; }
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void FieldJoinChanged()
        {
            if (_displayField || _fieldViewItem == null) return;
            FieldJoinColumnsRead();
        }

        /// <summary>
        /// Every from, to and operator box of the pairs only forwards to FieldJoinChanged.
        /// </summary>
        private void cbFieldJoinField_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinOp_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinFrom2_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinFrom3_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinFrom4_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinFrom5_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinFrom6_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinFrom7_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinTo2_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinTo3_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinTo4_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinTo5_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinTo6_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinTo7_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinOp2_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinOp3_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinOp4_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinOp5_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinOp6_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }
        private void cbFieldJoinOp7_SelectedIndexChanged(object sender, EventArgs e) { FieldJoinChanged(); }

        private void cbFieldJoinConstraints_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.join.sqlConstraints = ckFieldJoinConstraints.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void cbFieldValueList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            ValueListItem vl = cbFieldValueList.SelectedItem as ValueListItem;
            // Selecting the blank entry stores Guid.Empty, which DisplayFieldJoin shows as no
            // value list.
            _fieldItem.filter.valueListID = vl == null ? Guid.Empty : vl.ID;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldIndex_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.sql.doIndex = ckFieldIndex.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldFiltersReport_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.filter.isReportFilter = ckFieldFiltersReport.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void txFieldValidFrom_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            // Valid range bounds are stored trimmed, while the box keeps the text as typed.
            _fieldItem.filter.validValueFrom = txFieldValidFrom.Text.Trim();
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void txFieldValidTo_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.filter.validValueTo = txFieldValidTo.Text.Trim();
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }
    }
}
