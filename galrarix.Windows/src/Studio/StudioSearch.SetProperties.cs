/*
 * Handles the search studio's compare pane and its bulk-edit menu commands. Clicking a preview row
 * renders the two objects of the selected search result (item and item2) as text in boxes A and B,
 * then reports whether they match or where they first differ, with nearby lines in a tooltip;
 * resizing splits the form width between the two boxes. The menu handlers walk the current result
 * list _list, pick entries whose parent is a table or a field, ask for confirmation, and then
 * change those parent objects in place. Their source is either the text in txReplaceWith or the
 * field held in _mainWin._fieldCopy. Two checkbox handlers clear other grouping options, and
 * Dispose releases designer components.
 */
using galrarix.Library;
using galrarix.Schema;
using galrarix.Schema.Search;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using galrarix.Schema.Table;
using System.Linq;
using galrarix.Types;
using galrarix.Engine;

namespace galrarix.Windows.Studio
{
    public partial class StudioSearch : Form
    {
        /// <summary>
        /// Fills the A/B compare boxes from the clicked preview row and marks the first line where
        /// A and B differ. Any exception, including a row Tag that is not a Search.Item and so
        /// fails the cast, is caught by the outer catch and ends the handler without a message.
        /// </summary>
        private void gridPreview_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The compare pane is only filled while it is shown, so clicks on a hidden pane do
                // no rendering work.
                if (!gpCompareAB.Visible) return;

                galrarix.Schema.Search.Item di = null;
                // Takes the first selected row that carries a Tag; rows without a Tag are skipped,
                // and if none has one the boxes keep their previous contents.
                for (int i = 0; i < this.gridPreview.SelectedRows.Count; ++i)
                    if (this.gridPreview.SelectedRows[i].Tag != null)
                    {
                        di = (galrarix.Schema.Search.Item)this.gridPreview.SelectedRows[i].Tag;
                        break;
                    }
                if (di == null) return;

                // Both boxes are cleared first so that a side with no object, or one whose
                // rendering throws, shows empty rather than the previous row's text.
                txCompareA.Text = "";
                txCompareB.Text = "";
                

                //Fill the text boxes with the structures
                try
                {
                    // Field and Hierarchy.Node objects are rendered with ToString, Table and
                    // Dictionary objects with XmlStringWrite, and Process objects with
                    // ToStringXML; any other type leaves box A empty.
                    if (di.item != null)
                    {
                        if (di.item is Schema.Field.Item) txCompareA.Text = ((Schema.Field.Item)di.item).ToString();
                        else if (di.item is Schema.Table.Item) txCompareA.Text = galrarix.Library.Serialize.XmlStringWrite((galrarix.Schema.Table.Item)di.item);
                        else if (di.item is Schema.Process.Item) txCompareA.Text = ((Schema.Process.Item)di.item).ToStringXML();
                        else if (di.item is Schema.Hierarchy.Node) txCompareA.Text = ((Schema.Hierarchy.Node)di.item).ToString();
                        else if (di.item is Schema.Dictionary.Item) txCompareA.Text = galrarix.Library.Serialize.XmlStringWrite((galrarix.Schema.Dictionary.Item)di.item);
                    }
                }
                catch (Exception ex) {; }
                // B has its own try block, so a failure while rendering A still lets B be filled
                // and compared.
                try
                {
                    // Uses the same type dispatch as side A, applied to item2.
                    if (di.item2 != null)
                    {
                        if (di.item2 is Schema.Field.Item) txCompareB.Text = ((Schema.Field.Item)di.item2).ToString();
                        else if (di.item2 is Schema.Table.Item) txCompareB.Text = galrarix.Library.Serialize.XmlStringWrite((galrarix.Schema.Table.Item)di.item2);
                        else if (di.item2 is Schema.Process.Item) txCompareB.Text = ((Schema.Process.Item)di.item2).ToStringXML();
                        else if (di.item2 is Schema.Hierarchy.Node) txCompareB.Text = ((Schema.Hierarchy.Node)di.item2).ToString();
                        else if (di.item2 is Schema.Dictionary.Item) txCompareB.Text = galrarix.Library.Serialize.XmlStringWrite((galrarix.Schema.Dictionary.Item)di.item2);
                    }
                }
                catch (Exception ex) {; }

                // Both texts pass through GroomCrLfForTextBox before the lengths and comparison
                // below, so the reported lengths count the text as the boxes show it.
                txCompareA.Text = galrarix.Library.Strings.GroomCrLfForTextBox(txCompareA.Text);
                txCompareB.Text = galrarix.Library.Strings.GroomCrLfForTextBox(txCompareB.Text);
               

                lbCompareA.Text = "Length: " + txCompareA.Text.Length.ToString();
                lbCompareB.Text = "Length: " + txCompareB.Text.Length.ToString();
                // Clears any difference tooltip left from a previous row; a new one is set only
                // when a differing line is found below.
                toolTip1.SetToolTip(lbCompareA, "");

                //Compare
                if (txCompareA.Text.Length > 0 && txCompareB.Text.Length > 0)
                {
                    // An exact whole-text match is reported on label A. The line-by-line scan runs
                    // only when both sides are non-empty and not equal; if either side is empty,
                    // only the lengths are shown.
                    if (txCompareA.Text.Equals(txCompareB.Text))
                    {
                        lbCompareA.Text += "  /  A and B are the SAME";
                    }
                    else
                    {
                        //compare line by line
                        string textA = txCompareA.Text.Replace("\r\n", "\n").Replace("\r", "\n");
                        // CRLF is turned into LF before lone CR is replaced; doing it the other
                        // way round would make each CRLF two line breaks and shift every line
                        // number.
                        string textB = txCompareB.Text.Replace("\r\n", "\n").Replace("\r", "\n");

                        // Split always returns at least one element, even for text with no line
                        // breaks, so lineB[lineB.Length - 1] below has an element to read.
                        string[] lineA = textA.Split('\n');
                        string[] lineB = textB.Split('\n');
                        string tip = "";
                        string tipA = "";
                        string tipB = "";
                        try
                        {
                            // The loop walks the lines of A only and stops at the first
                            // difference. If B is longer but A is an exact prefix of it, no line
                            // is found and the label shows only the lengths.
                            for (int i = 0; i < lineA.Length; ++i)
                            {
                                // A has more lines than B and all shared lines matched. The
                                // tooltip shows A's first extra line next to B's last line.
                                if (i >= lineB.Length)
                                {
                                    lbCompareA.Text += "  /  Different from line: " + (i + 1).ToString();
                                    try
                                    {
                                        tipA = lineA[i];
                                        tipB = lineB[lineB.Length - 1];
                                        tip = "Datamodel A:\r\n" + tipA + "\r\n\r\nDatamodel B:\r\n" + tipB;
                                        toolTip1.SetToolTip(lbCompareA, tip);
                                    }
                                    catch { ;}
                                    // Only the first difference is reported, so the loop exits
                                    // here.
                                    break;
                                }
                                
                                if (!lineA[i].Equals(lineB[i])) 
                                {
                                    lbCompareA.Text += "  /  Different from line: " + (i + 1).ToString();
                                    // The differing line is marked with "==> " and then given up
                                    // to three lines of context on each side.
                                    tipA = "==> " + lineA[i];
                                    tipB = "==> " + lineB[i];
                                    try
                                    {
                                        tipA += "\r\n" + lineA[i + 1];
                                        tipA += "\r\n" + lineA[i + 2];
                                        tipA += "\r\n" + lineA[i + 3];
                                    }
                                    catch { ;}
                                    // Each preceding line is prepended in its own try block,
                                    // nearest first, so the final order reads top to bottom. At i
                                    // = 1 only lineA[0] is added; the reads at index -1 and -2
                                    // throw and are skipped.
                                    try
                                    {
                                        tipA = lineA[i - 1] + "\r\n" + tipA;
                                    }
                                    catch { ;}
                                    try
                                    {
                                        tipA = lineA[i - 2] + "\r\n" + tipA;
                                    }
                                    catch { ;}
                                    try
                                    {
                                        tipA = lineA[i - 3] + "\r\n" + tipA;
                                    }
                                    catch { ;}

                                    // Builds B's context in the same way as A's, around the same
                                    // index i.
                                    try
                                    {
                                        tipB += "\r\n" + lineB[i + 1];
                                        tipB += "\r\n" + lineB[i + 2];
                                        tipB += "\r\n" + lineB[i + 3];
                                    }
                                    catch { ;}
                                    try
                                    {
                                        tipB = lineB[i - 1] + "\r\n" + tipB;
                                    }
                                    catch { ;}
                                    try
                                    {
                                        tipB = lineB[i - 2] + "\r\n" + tipB;
                                    }
                                    catch { ;}
                                    try
                                    {
                                        tipB = lineB[i - 3] + "\r\n" + tipB;
                                    }
                                    catch { ;}

                                    // Both context blocks go into a single tooltip on label A,
                                    // with A's lines above B's.
                                    tip = "Datamodel A:\r\n" + tipA + "\r\n\r\nDatamodel B:\r\n" + tipB;
                                    toolTip1.SetToolTip(lbCompareA, tip);
                                    break;
                                }
                            }
                        }
                        catch { ;}
                    }
                }
            }
            catch { ;}
        }



        /// <summary>
        /// Lays out the two compare boxes side by side across the form, but only while the compare
        /// pane is visible. With a form width of 1000 and txCompareA.Left of 10, box A gets 500 -
        /// 30 = 470; label and box B start at 470 + 20 = 490 with the same width of 470.
        /// </summary>
        private void StudioSearch_Resize(object sender, EventArgs e)
        {
            try
            {
                if (this.gpCompareAB.Visible)
                {
                    // Label A is aligned with its box. The left margin is reused as the gap
                    // between the boxes, so B starts one margin after A ends.
                    lbCompareA.Left = txCompareA.Left;
                    txCompareA.Width = (this.Width / 2) - (txCompareA.Left * 3);

                    lbCompareB.Left = txCompareA.Width + txCompareA.Left * 2;
                    txCompareB.Left = lbCompareB.Left;
                    txCompareB.Width = txCompareA.Width;
                }
            }
            catch { ;}
        }

        #region Set table property methods
        //PROPERTY: AUTO SET TABLE WRITEBACK TO ENABLED
        private void setTablesToWritebackEnabledToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is done for a missing or empty result list, and no message is shown in
                // that case.
                if (_list == null) return;
                if (_list.items.Count == 0) return;

                int noOfRecords = 0;

                // Counts result entries whose parent is a table. Several entries can share one
                // parent table, so the count is of entries, and the same table may be counted more
                // than once.
                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Table.Item) noOfRecords++;
                }

                if (noOfRecords == 0)
                {
                    MessageBox.Show("No Table locations were found", "Table Writeback Set", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                DialogResult dlg = MessageBox.Show("Found " + noOfRecords.ToString() + " Tables in List. Do you want to set them all to writeback enabled?", "Writeback Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Only an explicit Yes continues; No and Cancel both leave every table unchanged.
                if (dlg != DialogResult.Yes) return;

                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Table.Item)
                    {
                        galrarix.Schema.Table.Item ti = it.parent as galrarix.Schema.Table.Item;
                        if (ti != null)
                        {
                            // Writeback is forced on, not toggled, so running the command again
                            // leaves already-enabled tables as they are.
                            ti.behaviour.allowWriteBack = true; //SET WRITEBACK
                        }
                    }
                }
                // The count shown is the earlier entry count. Other views do not update on their
                // own, so the message asks the user to refresh.
                MessageBox.Show(noOfRecords.ToString() + " Tables were set to writeback enabled.  Please refresh all lists and Table contents to reflect the changes", "Apply Event Details", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch { ;}
        }


        //AUTO SET ALL TABLES TO SCHEMA SYNC
        private void setAllTableToAutoSchemaSyncToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Adds the two sync markers to each table's comment text. An exception, such as a
            // table with a null comment, is caught silently; by then the tables processed before
            // it have already been changed.
            try
            {
                if (_list == null) return;
                if (_list.items.Count == 0) return;

                int noOfRecords = 0;

                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Table.Item) noOfRecords++;
                }

                if (noOfRecords == 0)
                {
                    MessageBox.Show("No Table locations were found", "Schema Auto Sync", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                DialogResult dlg = MessageBox.Show("Found " + noOfRecords.ToString() + " Tables in List. Do you want to set them all to auto sync to the database schema?", "Schema Auto Sync", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Only an explicit Yes continues; No and Cancel both leave every table unchanged.
                if (dlg != DialogResult.Yes) return;

                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Table.Item)
                    {
                        galrarix.Schema.Table.Item ti = it.parent as galrarix.Schema.Table.Item;
                        if (ti != null)
                        {
                            // Each marker is appended only when it is not already present, so
                            // repeated runs do not duplicate them. A table that already has one
                            // marker receives only the other.
                            if (!ti.comment.Contains("<SQL.Sync.Schema>")) ti.comment += "<SQL.Sync.Schema>";
                            if (!ti.comment.Contains("<SQL.Sync.ExtProp>")) ti.comment += "<SQL.Sync.ExtProp>";
                        }
                    }
                }
                MessageBox.Show(noOfRecords.ToString() + " Tables were set to auto schema sync.  Please refresh all lists and Table contents to reflect the changes", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch { ;}
        }

        //APPEND TEXT TO TABLE DESCRIPTIONS
        private void appendToTableDescriptionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) return;
                if (_list.items.Count == 0) return;
                // txReplaceWith is the shared input text; an empty box cancels the command before
                // any prompt.
                if (txReplaceWith.Text.Length == 0) return;

                DialogResult dlg = MessageBox.Show("Append '" + txReplaceWith.Text + "' to Table Descriptions?", "Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlg != DialogResult.Yes) return;

                // No count or completion message is shown afterwards; tables are updated in place.
                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Table.Item)
                    {
                        galrarix.Schema.Table.Item ti = it.parent as galrarix.Schema.Table.Item;
                        // Skips descriptions linked to a dictionary entry, and those already
                        // ending with the text, so running it twice does not append twice. The
                        // check is made on the untrimmed text, but the append trims first: "Orders
                        // " with suffix " v2" becomes "Orders v2".
                        if (ti != null && ti.description.dictionary == null && ti.description.xntext.EndsWith(txReplaceWith.Text) == false)
                        {
                            ti.description.xntext = ti.description.xntext.Trim() + txReplaceWith.Text;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the two table handlers above, failures are reported to the user through
                // the error log dialog with the form and method name.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        //REPLACE MODULE NAME FOR THE SCHEMA AUTO SYNC PROCESS
        private void setTableSyncModuleNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Requires a non-empty list and non-empty input text; otherwise it returns without
                // a prompt.
                if (_list == null) return;
                if (_list.items.Count == 0 || txReplaceWith.Text.Length == 0) return;

                DialogResult dlg = MessageBox.Show("Set the Table Module name to  '" + txReplaceWith.Text + "'?", "Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlg != DialogResult.Yes) return;

                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Table.Item)
                    {
                        galrarix.Schema.Table.Item ti = it.parent as galrarix.Schema.Table.Item;
                        if (ti != null)
                        {
                            string blockToken = ""; string blockText = "";
                            // FindBlock receives the comment by reference and reports the module
                            // block found between "<SQL.Sync.Module[" and "]>". That token is
                            // removed, so the table keeps a single module tag after the new one is
                            // added.
                            if (galrarix.Library.Strings.FindBlock("<SQL.Sync.Module[", "]>", ref ti.comment, out blockToken, out blockText) == true)
                            {
                                // Replace removes every occurrence of that exact token, not only
                                // the first.
                                ti.comment = ti.comment.Replace(blockToken, "");
                            }
                            // The new tag is appended at the end of the comment, with surrounding
                            // spaces trimmed from the input. It is added even when no earlier tag
                            // was found.
                            ti.comment += "<SQL.Sync.Module[" + txReplaceWith.Text.Trim() + "]>";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        //END TABLE PROPERTY METHODS
        #endregion

        #region Set field property methods
        //COPY FIELD OBJECT FROM THE CLIPBOARD AND APPLY TO ALL FIELDS IN LIST

        /// <summary>
        /// Apply Description To Fields In List
        /// </summary>
        private void applyDescriptionToFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) return;
                if (_list.items.Count == 0) return;
                // The source field is reloaded from the main window on every click, so the field
                // copied most recently is used. Sources that are not of category Field are
                // ignored.
                _fieldCopy = _mainWin._fieldCopy;
                if (_fieldCopy == null) return;
                if (_fieldCopy.category != galrarix.Schema.Field.Category.Field) return;

                DialogResult dlg = MessageBox.Show("Apply the Field Description '" + _fieldCopy.description.getText() + " that was copied to the clipboard to every Field in the List?", "Apply Description", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlg != DialogResult.Yes) return;

                int noOfRecords = 0;
                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Field.Item)
                    {
                        galrarix.Schema.Field.Item fi = it.parent as galrarix.Schema.Field.Item;
                        // Targets are only Field-category fields, other than the source itself
                        // (matched by ID), that belong to a parent. Each qualifying entry is
                        // counted, even if the same field appears more than once.
                        if (fi != null && fi.category == galrarix.Schema.Field.Category.Field && !fi.ID.Equals(_fieldCopy.ID) && fi.parent != null)
                        {
                            noOfRecords++;

                            // A fresh Description replaces the old one, so no old text or
                            // dictionary link is kept alongside the new value.
                            fi.description = new galrarix.Schema.Description();
                            // Literal text takes priority. When the source has text, only the text
                            // and parent are set; otherwise the dictionary ID and dictionary are
                            // taken from the source, so the description follows the same
                            // dictionary entry.
                            if (_fieldCopy.description.xntext != null && _fieldCopy.description.xntext.Length > 0)
                            {
                                fi.description.xntext = _fieldCopy.description.xntext; 
                                fi.description.parent = _fieldCopy.description.parent;
                            }
                            else
                            {
                                fi.description.dictionaryID = _fieldCopy.description.dictionaryID;
                                fi.description.dictionary = _fieldCopy.description.dictionary;
                                fi.description.parent = _fieldCopy.description.parent;
                            }

                            // The extended description uses the same rule: text if present,
                            // otherwise the dictionary link.
                            fi.descriptionExt = new galrarix.Schema.Description();
                            if (_fieldCopy.descriptionExt.xntext != null && _fieldCopy.descriptionExt.xntext.Length > 0)
                            {
                                fi.descriptionExt.xntext = _fieldCopy.descriptionExt.xntext; 
                                fi.descriptionExt.parent = _fieldCopy.description.parent;
                            }
                            else
                            {
                                fi.descriptionExt.dictionaryID = _fieldCopy.descriptionExt.dictionaryID;
                                fi.descriptionExt.dictionary = _fieldCopy.descriptionExt.dictionary;
                                fi.descriptionExt.parent = _fieldCopy.descriptionExt.parent;
                            }
                        }
                    }                   
                }
                // A count of zero means no entry passed the filter above, for example when the
                // list holds only the source field itself.
                if (noOfRecords == 0)
                {
                    MessageBox.Show("No Field locations were found", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(noOfRecords.ToString() + " Field locations now have these details.  Please refresh all lists and Table contents to reflect the changes", "Apply Description", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }



        /// <summary>
        ///Apply SQL Data Length To All Fields In List
        /// </summary>
        private void applySQLFieldLengthToAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) return;
                if (_list.items.Count == 0) return;
                // Same source rules as the description command: the most recently copied field,
                // and only of category Field.
                _fieldCopy = _mainWin._fieldCopy;
                if (_fieldCopy == null) return;
                if (_fieldCopy.category != galrarix.Schema.Field.Category.Field) return;

                DialogResult dlg = MessageBox.Show("Apply the Field SQL Data Length " + _fieldCopy.sql.length.ToString() + " that was copied to the clipboard to every Field in the List of the same Data Type " + _fieldCopy.sql.dataType.ToString() + "?", "Apply SQL Data Length", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlg != DialogResult.Yes) return;

                int noOfRecords = 0;
                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Field.Item)
                    {
                        galrarix.Schema.Field.Item fi = it.parent as galrarix.Schema.Field.Item;
                        // Length is applied only to fields with the same SQL data type as the
                        // source, so a length copied from one type never lands on a field of
                        // another type.
                        if (fi != null && fi.category == galrarix.Schema.Field.Category.Field && !fi.ID.Equals(_fieldCopy.ID) && fi.parent != null && fi.sql.dataType == _fieldCopy.sql.dataType)
                        {
                            noOfRecords++;
                            // Only the length changes; the target's data type and other SQL
                            // settings are left as they were.
                            fi.sql.length = _fieldCopy.sql.length;
                        }
                    }
                }
                if (noOfRecords == 0)
                {
                    MessageBox.Show("No Field locations were found", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(noOfRecords.ToString() + " Field locations now have these details.  Please refresh all lists and Table contents to reflect the changes", "Apply SQL Data Length", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        ///Apply SQL Data Type To All Fields In List
        /// </summary>
        private void applySQLDataTypeToAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) return;
                if (_list.items.Count == 0) return;
                // Same source rules as above.
                _fieldCopy = _mainWin._fieldCopy;
                if (_fieldCopy == null) return;
                if (_fieldCopy.category != galrarix.Schema.Field.Category.Field) return;

                DialogResult dlg = MessageBox.Show("Apply the Field SQL Data Type " + _fieldCopy.sql.dataType.ToString() + " that was copied to the clipboard to every Field in the List?", "Apply SQL Data Type", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlg != DialogResult.Yes) return;

                int noOfRecords = 0;
                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Field.Item)
                    {
                        galrarix.Schema.Field.Item fi = it.parent as galrarix.Schema.Field.Item;
                        // Unlike the length command, the data type is applied to every qualifying
                        // field whatever its current type. The target's existing length is left as
                        // it was.
                        if (fi != null && fi.category == galrarix.Schema.Field.Category.Field && !fi.ID.Equals(_fieldCopy.ID) && fi.parent != null)
                        {
                            noOfRecords++;
                            fi.sql.dataType = _fieldCopy.sql.dataType;
                        }
                    }
                }
                if (noOfRecords == 0)
                {
                    MessageBox.Show("No Field locations were found", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(noOfRecords.ToString() + " Field locations now have these details.  Please refresh all lists and Table contents to reflect the changes", "Apply SQL Data Type", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        ///Apply Writeback To All Fields In List
        /// </summary>
        private void applyWritebackEnabledToAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) return;
                if (_list.items.Count == 0) return;
                // Same source rules as above.
                _fieldCopy = _mainWin._fieldCopy;
                if (_fieldCopy == null) return;
                if (_fieldCopy.category != galrarix.Schema.Field.Category.Field) return;

                // The prompt shows the source's current writeback value, True or False. That value
                // is copied, so this command can turn writeback off as well as on.
                DialogResult dlg = MessageBox.Show("Apply the Writeback Enabled " + _fieldCopy.behaviour.allowWriteBack.ToString() + " that was copied to the clipboard to every Field in the List?", "Apply Writeback Enabled", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlg != DialogResult.Yes) return;

                int noOfRecords = 0;
                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Field.Item)
                    {
                        galrarix.Schema.Field.Item fi = it.parent as galrarix.Schema.Field.Item;
                        if (fi != null && fi.category == galrarix.Schema.Field.Category.Field && !fi.ID.Equals(_fieldCopy.ID) && fi.parent != null)
                        {
                            noOfRecords++;
                            // Fields are filtered by the same rules as the other field commands;
                            // only the writeback flag is copied.
                            fi.behaviour.allowWriteBack = _fieldCopy.behaviour.allowWriteBack;
                        }
                    }
                }
                if (noOfRecords == 0)
                {
                    MessageBox.Show("No Field locations were found", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(noOfRecords.ToString() + " Field locations now have these details.  Please refresh all lists and Table contents to reflect the changes", "Apply Writeback Enabled", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        ///Apply Hide Condition To All Fields In List
        /// </summary>
        private void applyHideConditionToAllFieldsInListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null) return;
                if (_list.items.Count == 0) return;
                // Same source rules as above.
                _fieldCopy = _mainWin._fieldCopy;
                if (_fieldCopy == null) return;
                if (_fieldCopy.category != galrarix.Schema.Field.Category.Field) return;

                // The source's hide condition text is shown in the prompt as it is. An empty
                // condition is copied like any other value.
                DialogResult dlg = MessageBox.Show("Apply the Hide Condition " + _fieldCopy.behaviour.suppressCondition + " that was copied to the clipboard to every Field in the List?", "Apply Hide Condition", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlg != DialogResult.Yes) return;

                int noOfRecords = 0;
                foreach (galrarix.Schema.Search.Item it in _list.items)
                {
                    if (it.parent is galrarix.Schema.Field.Item)
                    {
                        galrarix.Schema.Field.Item fi = it.parent as galrarix.Schema.Field.Item;
                        if (fi != null && fi.category == galrarix.Schema.Field.Category.Field && !fi.ID.Equals(_fieldCopy.ID) && fi.parent != null)
                        {
                            noOfRecords++;
                            // Fields are filtered by the same rules as the other field commands;
                            // only the suppress condition is copied.
                            fi.behaviour.suppressCondition = _fieldCopy.behaviour.suppressCondition;
                        }
                    }
                }
                if (noOfRecords == 0)
                {
                    MessageBox.Show("No Field locations were found", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(noOfRecords.ToString() + " Field locations now have these details.  Please refresh all lists and Table contents to reflect the changes", "Apply Hide Condition", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }






        //END OF CLIPBOARD APPLY PROCESSING
        #endregion


        private void ckGroupSqlTables_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the SQL tables option unchecks the All and Tables-and-Views options.
            // Unchecking it changes nothing else.
            if (ckGroupSqlTables.Checked)
            {
                ckGroupAll.Checked = false;
                ckGroupTablesAndViews.Checked = false;
            }
        }

        /// <summary>
        /// Same rule for the SQL views option: checking it unchecks All and Tables-and-Views, and
        /// unchecking it leaves the others as they are.
        /// </summary>
        private void ckGroupSqlViews_CheckedChanged(object sender, EventArgs e)
        {
            if (ckGroupSqlViews.Checked)
            {
                ckGroupAll.Checked = false;
                ckGroupTablesAndViews.Checked = false;
            }
        }

        /// <summary>
        /// Releases designer-created components only when disposing is true, then lets the base
        /// form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
