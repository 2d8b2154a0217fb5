/*
 * Applies bulk edits to the schema items reached through the current search result list `_list`.
 * Each handler returns at once when `_list` is null or empty, asks for confirmation with
 * `MessageBox`, then walks `_list.items` and acts on each search item's `parent` according to its
 * runtime type: field, folder or table. The handlers that paste settings first read the copied
 * field from `_mainWin._fieldCopy` into `_fieldCopy` and require it to be of category `Field`.
 * Exceptions are reported through `Debug.Log.ShowError` with the qualified method name. Edits made
 * before an exception stay applied, and the list views are not refreshed here, which is why
 * several handlers ask the user to refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using galrarix.Schema.Field;

namespace galrarix.Windows.Studio
{
    public partial class StudioSearch : Form
    {
        /// <summary>
        /// Adds a clone of the copied field, which carries a SQL join, to the table of every field
        /// hit in the list. Tables that already hold the same join are either skipped or given a
        /// copy under a new numeric code. Tables can optionally be rejected when they lack any
        /// column the join refers to through the table-alias marker. Tables that get a clone are
        /// counted, and when verification is on, rejected tables are counted too.
        /// </summary>
        private void addJoinToAllTableContainingTheseFieldsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                // The copied field is re-read on every click, so the handler always uses whatever
                // was copied last in the main window.
                _fieldCopy = _mainWin._fieldCopy;
                if (_fieldCopy == null) { return; }
                if (_fieldCopy.category != Category.Field) { return; }

                // Any answer other than Yes, including Cancel or closing the box, abandons the
                // operation before anything is changed.
                if (MessageBox.Show("Add the Join details that were copied to the clipboard after every Field in the List?", "Add Join to Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                // Only Yes sets `skipExisting`. No and Cancel both mean an existing equal join
                // gets a renumbered duplicate rather than being skipped.
                bool skipExisting = MessageBox.Show("If the Join already exists do you want to skip it?", "Add Join to Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes;
                // `newJoinFields` collects one column name per line for each alias-qualified
                // column in the join text. It is shown to the user and later split for
                // verification.
                string newJoinFields = "";
                string tempJoin = _fieldCopy.sql.join;
                string s = "{_Table.Alias}.";
                // Counts the markers by how much the text shrinks when they are removed. The
                // marker is 15 characters, so a join containing it twice shrinks by 30, and 30 /
                // 15 gives `c` = 2.
                int c = (tempJoin.Length - tempJoin.Replace(s, "").Length) / s.Length;
                if (c > 0)
                {
                    for (int i = 1; i <= c; i++)
                    {
                        // `x` is taken from just past the first remaining marker, with a length
                        // argument of 100, so column name extraction works on that window of text.
                        string x = global::galrarix.Library.Strings.MidZ(tempJoin, tempJoin.IndexOf(s) + s.Length, 100);
                        int i2 = 9999;
                        // A bracketed name ends just after its closing bracket. For `x` =
                        // "[CustID] = c.ID", `i2` becomes 8 and `y` is "[CustID]" with the
                        // brackets kept.
                        if (x.StartsWith("["))
                        {
                            i2 = x.IndexOf("]") + 1;
                        }
                        else if (x.StartsWith("\""))
                        {
                            // A quoted name ends after the closing quote. Searching from index 1
                            // skips the opening quote, so "\"Cust ID\" = c.ID" gives `i2` = 9.
                            i2 = x.IndexOf("\"", 1) + 1;
                        }
                        else
                        {
                            // A bare name ends at the earliest space, tab, newline or carriage
                            // return. For "Region\n= c.Region" the newline at 6 wins, so `y` is
                            // "Region".
                            i2 = x.IndexOf(" ");
                            if (x.IndexOf("\t") != -1 && x.IndexOf("\t") < i2) { i2 = x.IndexOf("\t"); }
                            if (x.IndexOf("\n") != -1 && x.IndexOf("\n") < i2) { i2 = x.IndexOf("\n"); }
                            if (x.IndexOf("\r") != -1 && x.IndexOf("\r") < i2) { i2 = x.IndexOf("\r"); }
                        }
                        string y = global::galrarix.Library.Strings.MidZ(x, 0, i2);
                        // Overwriting every occurrence of marker plus name stops the next
                        // `IndexOf(s)` from finding the same column again.
                        tempJoin = tempJoin.Replace(s + y, "<done>");
                        // Whitespace and line breaks are stripped so each name sits on its own
                        // line in `newJoinFields` and can be compared with the fields' SQL names.
                        y = y.Trim().Replace("\n", "").Replace("\r", "").Replace("\t", "");
                        if (newJoinFields.Length > 0) { newJoinFields += "\n"; }
                        newJoinFields += y;
                    }
                }
                string[] foundFields = newJoinFields.Split('\n');
                if (c > 0)
                {
                    // Verification is offered only when the join names at least one
                    // alias-qualified column. Cancel stops before any table is touched.
                    DialogResult v = MessageBox.Show("Do you want to verify the columns match in both tables?\r\n\r\n" + newJoinFields, "Apply SQL Join with Verify", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (v == DialogResult.Cancel) { return; }
                    // Setting `c` to 0 turns off the column check below and also selects the
                    // shorter summary message at the end.
                    if (v == DialogResult.No) { c = 0; }

                }
                int joinsAdded = 0;
                int tablesMissingColumns = 0;

                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item j = l1.parent as Schema.Field.Item;

                        if (j != null)
                        {
                            if (j.category == Category.Field)
                            {
                                // `t` is the table that owns the field found by the search. The
                                // clone is added to this table, not to the search hit itself.
                                Schema.Table.Item t = j.parent;
                                if (t != null)
                                {
                                    // A table whose ID equals the copied field's `linkID` is left
                                    // alone.
                                    if (!t.ID.Equals(_fieldCopy.linkID))
                                    {
                                        // `foundMatch` marks a table to skip. `codeMatch` holds a
                                        // free numeric code for the duplicate, and 0 means keep
                                        // the copied code.
                                        bool foundMatch = false;
                                        int codeMatch = 0;
                                        foreach (Schema.Field.Item l2 in t.field.items)
                                        {
                                            if (l2.category == Category.Field)
                                            {
                                                // A field in `t` counts as the same join when it
                                                // shares the copied field's ID or its `linkID`. It
                                                // must also have the same code.
                                                if (_fieldCopy.ID.Equals(l2.ID) || _fieldCopy.linkID.Equals(l2.linkID))
                                                {
                                                    if (_fieldCopy.code.Equals(l2.code))
                                                    {
                                                        // With `skipExisting`, one equal join is enough to
                                                        // skip the whole table. The break leaves only the
                                                        // field scan.
                                                        if (skipExisting)
                                                        {
                                                            foundMatch = true;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            //find a unique code so both can exist
                                                            for (int i = 2; i < 100; i++)
                                                            {
                                                                // Tries the codes "2" to "99" in order, checked
                                                                // against fields that match the copy by ID or
                                                                // `linkID`. If "2" is taken, "3" is chosen. If all
                                                                // are taken, `codeMatch` stays 0 and the clone keeps
                                                                // the original code.
                                                                bool codeUsed = false;
                                                                foreach (Schema.Field.Item l3 in t.field.items)
                                                                {
                                                                    if (l3.category == Category.Field)
                                                                    {
                                                                        if (_fieldCopy.ID.Equals(l3.ID) || _fieldCopy.linkID.Equals(l3.linkID))
                                                                        {
                                                                            if (i.ToString().Equals(l3.code))
                                                                            {
                                                                                codeUsed = true;
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                if (!codeUsed)
                                                                {
                                                                    codeMatch = i;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Tables skipped through `skipExisting` are not counted
                                        // anywhere in the summary.
                                        if (!foundMatch)
                                        {
                                            if (c > 0)
                                            {
                                                // Counts how many fields in `t` have a SQL name
                                                // equal to one of the join's column names, so
                                                // `correctColumn` can be compared with the marker
                                                // count `c`.
                                                int correctColumn = 0;
                                                foreach (string s2 in foundFields)
                                                {
                                                    if (s2.Trim().Length > 0)
                                                    {
                                                        foreach (Schema.Field.Item l2 in t.field.items)
                                                        {
                                                            if (l2.category == Category.Field)
                                                            {
                                                                // A quoted name must match the field's SQL name
                                                                // exactly, case included, after line breaks and tabs
                                                                // are removed from the field's name.
                                                                if (s2.StartsWith("\""))
                                                                {
                                                                    if (l2.sql.name.Replace("\n", "").Replace("\r", "").Replace("\t", "").Equals(s2))
                                                                    {
                                                                        correctColumn++;
                                                                    }
                                                                }
                                                                else if (l2.sql.name.Replace("\n", "").Replace("\r", "").Replace("\t", "").Replace("[", "").Replace("]", "").Equals(s2.Replace("[", "").Replace("]", ""), StringComparison.OrdinalIgnoreCase))
                                                                {
                                                                    correctColumn++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // The table passes only when the count equals `c`
                                                // exactly. With `c` = 2 and columns "[CustID]" and
                                                // "Region", fields named "CustID" and "region" give
                                                // 2, because brackets are dropped and case is
                                                // ignored.
                                                if (correctColumn != c)
                                                {
                                                    // tablesMissingColumns counts tables rejected for missing columns and
                                                    // is reported in the summary. The continue moves on
                                                    // to the next search item.
                                                    tablesMissingColumns++;
                                                    continue;
                                                }
                                            }

                                            //OK to create Field
                                            joinsAdded++;
                                            // A `codeMatch` of 0 means no renumbering was needed
                                            // or none was found, so the clone keeps the code it
                                            // was copied with.
                                            Schema.Field.Item field = _fieldCopy.Clone(true);
                                            if (codeMatch > 0)
                                            {
                                                field.code = codeMatch.ToString();
                                            }
                                            // The parent is set to `t` before adding, so the clone
                                            // belongs to the table it is placed in rather than to
                                            // the table it was copied from.
                                            field.parent = t;
                                            t.field.Add(field);
                                            // The new node is placed relative to the node of the
                                            // search hit `j`. `t.Sync` runs only when that node is
                                            // found.
                                            if (t.field.hierarchy.FindAnyObjectID(j.ID, out Schema.Hierarchy.Node foundNode, out Schema.Hierarchy.Node parentNode))
                                            {
                                                Schema.Hierarchy.Node n = new Schema.Hierarchy.Node(field, t);
                                                t.field.hierarchy.Insert(foundNode.ID, n, true);
                                                t.Sync(t.parent);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // When nothing was added, every table was skipped, rejected or not reached. Only
                // the verified path also reports how many tables lacked columns.
                if (joinsAdded == 0)
                {
                    MessageBox.Show("No Join locations were found", "Add Joins", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (c > 0)
                {
                    MessageBox.Show(joinsAdded.ToString() + " Join locations were found while " + tablesMissingColumns.ToString() + " Tables did not have matching columns\r\n\r\n" + newJoinFields + "\r\n\r\nPlease refresh all lists and Table contents to reflect the changes", "Joins Added", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(joinsAdded.ToString() + " Join locations were found.  Please refresh all lists and Table contents to reflect the changes", "Joins Added", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop part way through. Tables already changed keep their
                // new fields, and the error is shown with this method's qualified name.
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Removes every field hit from its parent table's field collection, after a count and two
        /// confirmations.
        /// </summary>
        private void deleteAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                // The count covers every field hit, including hits whose field has no parent
                // table. The removal loop below leaves those fields in place.
                int i = 0;
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        if (l1.parent is Schema.Field.Item)
                        {
                                i++;
                        }
                    }
                }
                // Two separate Yes answers are needed. Any other answer to either box cancels
                // before anything is removed.
                if (MessageBox.Show("This will delete a total of " + i.ToString() + " Fields based on the current list.  Do you wish to continue?", "Delete Fields", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                if (MessageBox.Show("Are you sure you want to delete these Fields?", "Delete Fields", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }


                // Each field is removed through its own parent table, so hits spread across many
                // tables are each deleted from the right collection.
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item f = l1.parent as Schema.Field.Item;

                        if (f != null)
                        {
                            if (f.parent != null)
                            {
                                f.parent.field.Remove(f);
                            }
                        }
                    }
                }
                // The confirmation does not report how many fields were actually removed.
                MessageBox.Show("Deleted Fields.  Please refresh all lists and Table contents to reflect the changes", "Deleted Fields", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Sets `visible` to false on every field hit and folder hit in the list.
        /// </summary>
        private void hideAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                // Only fields and folders that are currently visible are counted, so the prompt
                // reports how many will actually change state.
                int i = 0;
                int foldersToHide = 0;
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item f = l1.parent as Schema.Field.Item;
                        if (f != null)
                        {
                            if (f.visible)
                            {
                                i++;
                            }
                        }
                    }
                    if (l1.parent is Schema.Folder.Item)
                    {
                        Schema.Folder.Item f1 = l1.parent as Schema.Folder.Item;
                        if (f1 != null)
                        {
                            if (f1.visible)
                            {
                                foldersToHide++;
                            }
                        }
                    }
                }
                // Folders are mentioned in the prompt only when at least one visible folder hit
                // exists.
                if (foldersToHide > 0)
                {
                    if (MessageBox.Show("This will hide a total of " + i.ToString() + " Fields and " + foldersToHide.ToString() + " Folders based on the current list.  Do you wish to continue?", "Hide Fields", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                }
                else
                {
                    if (MessageBox.Show("This will hide a total of " + i.ToString() + " Fields based on the current list.  Do you wish to continue?", "Hide Fields", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                }

                // Every field and folder hit is set hidden, whatever its current state. Any other
                // item type in the list is ignored.
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item l2 = l1.parent as Schema.Field.Item;
                        l2.visible = false;
                    }
                    if (l1.parent is Schema.Folder.Item)
                    {
                        Schema.Folder.Item l2 = l1.parent as Schema.Folder.Item;
                        l2.visible = false;
                    }
                }
                MessageBox.Show("The Fields are now hidden.  Please refresh all lists and Table contents to reflect the changes", "Hidden Fields", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Trims surrounding whitespace from both description texts of each field hit. It also
        /// trims the dictionary text of a description that has one.
        /// </summary>
        private void fieldsTrimDescriptions_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                if (MessageBox.Show("Trim descriptions", "Fields", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                foreach (Schema.Search.Item o in _list.items)
                {
                    if (o.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item d = o.parent as Schema.Field.Item;
                        if (d != null)
                        {
                            // Both `description` and `descriptionExt` are trimmed, and so are
                            // their dictionary texts, so every stored form of a description loses
                            // its surrounding whitespace.
                            d.description.xntext = d.description.xntext.Trim();
                            d.descriptionExt.xntext = d.descriptionExt.xntext.Trim();
                            // A description without a dictionary entry has only its `xntext`
                            // trimmed.
                            if (d.description.dictionary != null)
                            {
                                d.description.dictionary.text = d.description.dictionary.text.Trim();
                            }
                            if (d.descriptionExt.dictionary != null)
                            {
                                d.descriptionExt.dictionary.text = d.descriptionExt.dictionary.text.Trim();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Mirrors the hide handler: it counts hidden fields and folders, then sets every field and
        /// folder hit visible.
        /// </summary>
        private void unhideAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                int i = 0;
                int foldersToShow = 0;
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item f = l1.parent as Schema.Field.Item;
                        if (f != null)
                        {
                            // Only hidden fields are counted here, since visible ones do not
                            // change.
                            if (!f.visible)
                            {
                                i++;
                            }
                        }
                    }
                    if (l1.parent is Schema.Folder.Item)
                    {
                        Schema.Folder.Item f1 = l1.parent as Schema.Folder.Item;
                        if (f1 != null)
                        {
                            if (!f1.visible)
                            {
                                foldersToShow++;
                            }
                        }
                    }
                }
                if (foldersToShow > 0)
                {
                    if (MessageBox.Show("This will unhide a total of " + i.ToString() + " Fields and " + foldersToShow.ToString() + " Folders based on the current list.  Do you wish to continue?", "Hide Fields", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                }
                else
                {
                    if (MessageBox.Show("This will unhide a total of " + i.ToString() + " Fields based on the current list.  Do you wish to continue?", "Hide Fields", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                }
                // Hits that are already visible are set again, which leaves them unchanged.
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item l2 = l1.parent as Schema.Field.Item;
                        l2.visible = true;
                    }
                    if (l1.parent is Schema.Folder.Item)
                    {
                        Schema.Folder.Item l2 = l1.parent as Schema.Folder.Item;
                        l2.visible = true;
                    }
                }
                MessageBox.Show("The Fields are now visible.  Please refresh all lists and Table contents to reflect the changes", "Fields set to visible", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Makes every table hit visible, after showing how many hidden tables there are.
        /// </summary>
        private void unhideAllTablesInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                int i = 0;
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Table.Item)
                    {
                        Schema.Table.Item f = l1.parent as Schema.Table.Item;
                        if (f != null)
                        {
                            if (!f.visible)
                            {
                                i++;
                            }
                        }
                    }
                }
                if (MessageBox.Show("This will unhide a total of " + i.ToString() + " Tables based on the current list.  Do you wish to continue?", "Hide Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }

                // Only hidden tables are written. Other item types in the list are ignored.
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Table.Item)
                    {
                        Schema.Table.Item l2 = l1.parent as Schema.Table.Item;
                        if (l2 != null)
                        {
                            if (!l2.visible)
                            {
                                l2.visible = true;
                            }
                        }
                    }
                }
                MessageBox.Show("The Tables are now visible.  Please refresh all lists and Table contents to reflect the changes", "Hidden Tables", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Trims the description texts of each table hit in the same way the field trim handler
        /// does. Unlike most handlers here, it shows no message when it finishes.
        /// </summary>
        private void trimTablesInList_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                if (MessageBox.Show("Trim Table Descriptions?", "Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Table.Item)
                    {
                        Schema.Table.Item l2 = l1.parent as Schema.Table.Item;
                        if (l2 != null)
                        {
                            l2.description.xntext = l2.description.xntext.Trim();
                            l2.descriptionExt.xntext = l2.descriptionExt.xntext.Trim();
                            if (l2.description.dictionary != null)
                            {
                                l2.description.dictionary.text = l2.description.dictionary.text.Trim();
                            }
                            if (l2.descriptionExt.dictionary != null)
                            {
                                l2.descriptionExt.dictionary.text = l2.descriptionExt.dictionary.text.Trim();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Appends the text from `txReplaceWith` to the `where` SQL property of each table hit,
        /// skipping tables whose clause already contains it.
        /// </summary>
        private void tableAppendWhereClauseRoot_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }
                // The same text box supplies the value to append. Blank or whitespace-only input
                // stops the handler with a message.
                var replaceWith = txReplaceWith.Text;
                if (replaceWith.Trim().Length == 0)
                {
                    MessageBox.Show("Need the Replace With section to be set");
                    return;
                }
                if (MessageBox.Show("Append the (Replace With) text to the Table Where Clause ROOT Property if the not already present?", "Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                int count = 0;
                // Asked once, before the loop, so the answer applies to every table. It is a
                // Yes/No box, so closing it counts as No.
                DialogResult resultAdd1Equal1 = MessageBox.Show("Add 1=1 to front of the Where Clause ROOT when blank to avoid AND syntax error", "Table", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Table.Item)
                    {
                        Schema.Table.Item l2 = l1.parent as Schema.Table.Item;
                        if (l2 != null)
                        {
                            // The presence check ignores spaces and case. If the clause holds "a =
                            // 1" and the input is "A=1", both become "a=1", so that table is
                            // skipped and not counted.
                            if (!l2.sql.where.Replace(" ", "").ToLower().Contains(replaceWith.Replace(" ", "").ToLower()))
                            {
                                count++;
                                if (resultAdd1Equal1 == DialogResult.Yes)
                                {
                                    // When the clause is empty after `GroomWhiteSpace`, "1=1 "
                                    // goes in front so a leading AND stays valid. For example, an
                                    // empty clause and " AND x = 1" give "1=1 AND x = 1".
                                    if (global::galrarix.Library.Strings.GroomWhiteSpace(l2.sql.where).Length == 0)
                                    {
                                        l2.sql.where += "1=1 " + replaceWith.TrimStart();
                                    }
                                    else
                                    {
                                        // A non-empty clause gets a space and then the text
                                        // unchanged, so " AND x = 1" after "y = 2" gives "y = 2
                                        // AND x = 1".
                                        l2.sql.where += " " + replaceWith;
                                    }
                                }
                                else
                                {
                                    l2.sql.where += " " + replaceWith;
                                }
                            }
                        }
                    }
                }
                // The count covers the tables that were changed. Tables that already had the text
                // are not included.
                MessageBox.Show("Append " + count.ToString() + " locations");
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Does the same as the root variant but writes to `sql.whereGlobal` instead of
        /// `sql.where`. It asks its own 1=1 question for blank clauses.
        /// </summary>
        private void tableAppendWhereClause_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }
                var replaceWith = txReplaceWith.Text;
                if (replaceWith.Trim().Length == 0)
                {
                    MessageBox.Show("Need the Replace With section to be set");
                    return;
                }
                if (MessageBox.Show("Append the (Replace With) text to the Table Where Clause Property if the not already present?", "Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                int count = 0;
                DialogResult resultAdd1Equal1 = MessageBox.Show("Add 1=1 to front of the Where Clause when blank to avoid AND syntax error", "Table", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Table.Item)
                    {
                        Schema.Table.Item l2 = l1.parent as Schema.Table.Item;
                        if (l2 != null)
                        {
                            // The space-free, case-insensitive presence check here runs against
                            // `whereGlobal`, so text already found in `where` does not stop it
                            // being appended.
                            if (!l2.sql.whereGlobal.Replace(" ", "").ToLower().Contains(replaceWith.Replace(" ", "").ToLower()))
                            {
                                count++;
                                if (resultAdd1Equal1 == DialogResult.Yes)
                                {
                                    // The "1=1 " prefix is added only when the user agreed and
                                    // `whereGlobal` is blank after `GroomWhiteSpace`.
                                    if (global::galrarix.Library.Strings.GroomWhiteSpace(l2.sql.whereGlobal).Length == 0)
                                    {
                                        l2.sql.whereGlobal += "1=1 " + replaceWith.TrimStart();
                                    }
                                    else
                                    {
                                        l2.sql.whereGlobal += " " + replaceWith;
                                    }
                                }
                                else
                                {
                                    l2.sql.whereGlobal += " " + replaceWith;
                                }
                            }
                        }
                    }
                }
                MessageBox.Show("Append " + count.ToString() + " locations");
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Hides every visible table hit. The count of currently visible tables is shown first.
        /// </summary>
        private void hideAllTablesInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                int i = 0;
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Table.Item)
                    {
                        Schema.Table.Item f = l1.parent as Schema.Table.Item;
                        if (f != null)
                        {
                            if (f.visible)
                            {
                                i++;
                            }
                        }
                    }
                }
                if (MessageBox.Show("This will hide a total of " + i.ToString() + " Tables based on the current list.  Do you wish to continue?", "Hide Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }

                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Table.Item)
                    {
                        Schema.Table.Item l2 = l1.parent as Schema.Table.Item;
                        if (l2 != null)
                        {
                            if (l2.visible)
                            {
                                l2.visible = false;
                            }
                        }
                    }
                }
                MessageBox.Show("The Tables are now hidden.  Please refresh all lists and Table contents to reflect the changes", "Hidden Tables", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Copies the lookup settings of the field on the clipboard to every other field hit of
        /// category `Field`.
        /// </summary>
        private void applyFieldLookupDetailsToFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                _fieldCopy = _mainWin._fieldCopy;
                if (_fieldCopy == null) { return; }
                if (_fieldCopy.category != Category.Field) { return; }
                // A lookup of category `Lookup` is refused outright, with a message, before any
                // confirmation is asked.
                if (_fieldCopy.lookup.category == ItemLookupCategory.Lookup)
                {
                    MessageBox.Show("Sorry but a Field Lookup List can not be applied to other Tables as their Fields are unique and different.  Only Lookup Inheritance is supported", "Apply Lookup Details", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (MessageBox.Show("Apply the Field Lookup details that were copied to the clipboard to every Field in the List?", "Apply Lookup Details", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                int i = 0;
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item l2 = l1.parent as Schema.Field.Item;

                        if (l2 != null)
                        {
                            if (l2.category == Category.Field)
                            {
                                // The source field itself is skipped, so it is never counted or
                                // given a clone of its own lookup.
                                if (!l2.ID.Equals(_fieldCopy.ID))
                                {
                                    // For a `FieldList` lookup, fields whose own table ID equals
                                    // the lookup's `linkID` are skipped. Every other lookup
                                    // category is applied regardless of table.
                                    if (_fieldCopy.lookup.category != ItemLookupCategory.FieldList || !l2.parent.ID.Equals(_fieldCopy.lookup.linkID))
                                    {
                                        if (l2.parent != null)
                                        {
                                            i++;
                                            // Each field gets its own `Clone` of the lookup, so
                                            // later edits to one field's lookup are not made
                                            // through an object shared with the source.
                                            l2.lookup = _fieldCopy.lookup.Clone();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (i == 0)
                {
                    MessageBox.Show("No Field locations were found", "Apply Lookup", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(i.ToString() + " Field Lookup locations now have these details.  Please refresh all lists and Table contents to reflect the changes", "Apply Lookup", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Copies the display data type of the field on the clipboard to every other field hit of
        /// category `Field` that has a parent table.
        /// </summary>
        private void applyFieldDataTypeToFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) { return; }
                if (_list.items.Count == 0) { return; }

                _fieldCopy = _mainWin._fieldCopy;
                if (_fieldCopy == null) { return; }
                if (_fieldCopy.category != Category.Field) { return; }

                if (MessageBox.Show("Apply the Field Display Data Type " + _fieldCopy.dataType.ToString() + " that was copied to the clipboard to every Field in the List?", "Apply Display Data Type", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                int i = 0;
                foreach (Schema.Search.Item l1 in _list.items)
                {
                    if (l1.parent is Schema.Field.Item)
                    {
                        Schema.Field.Item l2 = l1.parent as Schema.Field.Item;

                        if (l2 != null)
                        {
                            if (l2.category == Category.Field)
                            {
                                // The source field is excluded. Fields without a parent table are
                                // neither changed nor counted.
                                if (!l2.ID.Equals(_fieldCopy.ID))
                                {
                                    if (l2.parent != null)
                                    {
                                        i++;
                                        // Only `dataType` is assigned. The field's other settings
                                        // are left as they were.
                                        l2.dataType = _fieldCopy.dataType;
                                    }
                                }
                            }
                        }
                    }
                }
                if (i == 0)
                {
                    MessageBox.Show("No Field locations were found", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(i.ToString() + " Field locations now have these details.  Please refresh all lists and Table contents to reflect the changes", "Apply Display Data Type", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
