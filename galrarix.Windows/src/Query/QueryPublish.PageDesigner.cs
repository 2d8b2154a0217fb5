/*
 * Keeps the page designer's template and sub-query lists, its media tags and the pivot defaults
 * list in step with the data held on _publishItem. Each list row's Tag is the same object that
 * sits in the backing list, so editing a tag edits the stored item, and the page designer's add,
 * delete and move handlers change the list view and the backing list together. Media tags and the
 * PDF-merge bookmark belong to the selected template, or to the main design when no template is
 * selected, and PageMediaDisplay reloads the check boxes from whichever applies after a selection
 * change. Refills run with _displayMode set, so the check box and radio handlers do not write back
 * while controls are being set.
 */
using galrarix.Library;
using System;
using System.Linq;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Handlers wired by InitializeComponentPart5 (QueryPublish.Designer.PagePivot.cs): the page designer's template and
    /// sub-query lists with their media tags, and the pivot defaults list.
    /// </summary>
    public partial class QueryPublish : Form
    {
        #region Page designer

        private galrarix.Query.Publish.PageDesignerDetails PageDesignerDetailsGet()
        {
            // The details object is created on first use, including after a clear sets it to null,
            // so callers can always add to its lists.
            if (_publishItem.pageDesigner.details == null)
                _publishItem.pageDesigner.details = new galrarix.Query.Publish.PageDesignerDetails();
            return _publishItem.pageDesigner.details;
        }

        /// <summary>
        /// The media tags of the selected template, or of the main design when no template is
        /// selected.
        /// </summary>
        private string PageMediaGet()
        {
            // A selected row whose tag is not a template falls through to the main design; null
            // media reads as an empty string.
            if (lvPageDesignTemplates.SelectedItems.Count > 0 && lvPageDesignTemplates.SelectedItems[0].Tag is galrarix.Query.Publish.PageDesignerTemplateItem item)
                return item.media ?? "";
            return _publishItem.pageDesigner.media ?? "";
        }

        private void PageMediaSet(string tag, bool on)
        {
            if (_displayMode) return;
            // Every occurrence of the tag is removed before it is appended again, so the text
            // holds it at most once: with "[pdf][word]", turning Word off gives "[pdf]", and
            // turning Excel on then gives "[pdf][excel]".
            string media = PageMediaGet().Replace(tag, "");
            if (on) media += tag;
            if (lvPageDesignTemplates.SelectedItems.Count > 0 && lvPageDesignTemplates.SelectedItems[0].Tag is galrarix.Query.Publish.PageDesignerTemplateItem item)
            {
                item.media = media;
                // The second column mirrors the template's media text, so it is updated along with
                // the item.
                if (lvPageDesignTemplates.SelectedItems[0].SubItems.Count > 1) lvPageDesignTemplates.SelectedItems[0].SubItems[1].Text = media;
            }
            else _publishItem.pageDesigner.media = media;
            // The bookmark only matters when PDF merging is on.
            txPageMediaPDFMergeBookmark.Enabled = ckPageMediaPDFMerge.Checked;
        }

        private void PageMediaDisplay()
        {
            bool displayMode = _displayMode;
            _displayMode = true;
            try
            {
                string media = PageMediaGet();
                // These are case-sensitive substring tests and must use the same spellings as the
                // handlers below, including "[PDFMerge]".
                ckPageMediaPDF.Checked = media.Contains("[pdf]");
                ckPageMediaWord.Checked = media.Contains("[word]");
                ckPageMediaExcel.Checked = media.Contains("[excel]");
                ckPageMediaHTML.Checked = media.Contains("[html]");
                ckPageMediaImage.Checked = media.Contains("[image]");
                ckPageMediaPDFMerge.Checked = media.Contains("[PDFMerge]");
                // The bookmark, like the media, comes from the selected template when there is
                // one.
                if (lvPageDesignTemplates.SelectedItems.Count > 0 && lvPageDesignTemplates.SelectedItems[0].Tag is galrarix.Query.Publish.PageDesignerTemplateItem item)
                    txPageMediaPDFMergeBookmark.Text = item.bookmark ?? "";
                else txPageMediaPDFMergeBookmark.Text = _publishItem.pageDesigner.bookmark ?? "";
                txPageMediaPDFMergeBookmark.Enabled = ckPageMediaPDFMerge.Checked;
            }
            finally { _displayMode = displayMode; }
        }

        private void ckPageMediaPDF_CheckedChanged(object sender, EventArgs e) { PageMediaSet("[pdf]", ckPageMediaPDF.Checked); }
        private void ckPageMediaWord_CheckedChanged(object sender, EventArgs e) { PageMediaSet("[word]", ckPageMediaWord.Checked); }
        private void ckPageMediaExcel_CheckedChanged(object sender, EventArgs e) { PageMediaSet("[excel]", ckPageMediaExcel.Checked); }
        private void ckPageMediaHTML_CheckedChanged(object sender, EventArgs e) { PageMediaSet("[html]", ckPageMediaHTML.Checked); }
        private void ckPageMediaImage_CheckedChanged(object sender, EventArgs e) { PageMediaSet("[image]", ckPageMediaImage.Checked); }
        private void ckPageMediaPDFMerge_CheckedChanged(object sender, EventArgs e) { PageMediaSet("[PDFMerge]", ckPageMediaPDFMerge.Checked); }

        private void txPageMediaPDFMergeBookmark_TextChanged(object sender, EventArgs e)
        {
            // Writes go to the same target PageMediaGet reads: the selected template, or else the
            // main design.
            if (_displayMode) return;
            if (lvPageDesignTemplates.SelectedItems.Count > 0 && lvPageDesignTemplates.SelectedItems[0].Tag is galrarix.Query.Publish.PageDesignerTemplateItem item)
                item.bookmark = txPageMediaPDFMergeBookmark.Text;
            else _publishItem.pageDesigner.bookmark = txPageMediaPDFMergeBookmark.Text;
        }

        private void spPageDesignPreviewRowLimit_ValueChanged(object sender, EventArgs e)
        {
            if (_displayMode) return;
            // Values set while controls are being filled are not stored.
            _publishItem.pageDesigner.previewRowLimit = Data.ValInt(spPageDesignPreviewRowLimit.Value);
        }

        private void tabPage_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking the page tab opens the same advanced designer as its button.
            btPageDesignAdvanced_Click(sender, e);
        }

        private void btPageDesignAdvanced_Click(object sender, EventArgs e)
        {
            try
            {
                // The advanced designer is given the whole publish item and its dialog result is
                // ignored, so only the changes it makes to that object remain.
                PublishPageDesignAdvanced window = new PublishPageDesignAdvanced(_localization, _publishItem);
                window.ShowDialog(this);
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btPageDesignerEdit_Click_1(object sender, EventArgs e)
        {
            btPageDesignAdvanced_Click(sender, e);
        }

        private void btPageDesignerClear_Click_1(object sender, EventArgs e)
        {
            // Only a Yes answer continues; it drops the stored design, its details with all
            // templates and sub-queries, and the main media and bookmark.
            if (MessageBox.Show(LanguageTextGet("PageDesignerClearConfirm"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            _publishItem.pageDesigner.buffer = null;
            _publishItem.pageDesigner.details = null;
            _publishItem.pageDesigner.media = "";
            _publishItem.pageDesigner.bookmark = "";
            lvPageDesignTemplates.Items.Clear();
            lvPageDesignerQueryList.Items.Clear();
            // With both lists empty no template is selected, so the media boxes show the cleared
            // main design, all unchecked.
            PageMediaDisplay();
        }

        private static void ListMove<T>(ListView lv, System.Collections.Generic.List<T> list, int delta)
        {
            // Only the first selected row moves.
            if (lv.SelectedItems.Count == 0) return;
            ListViewItem item = lv.SelectedItems[0];
            int from = item.Index;
            int to = from + delta;
            // Moves past either end are ignored, such as up from index 0 or down from the last
            // row.
            if (to < 0 || to >= lv.Items.Count) return;
            lv.Items.RemoveAt(from);
            lv.Items.Insert(to, item);
            // The backing list follows the view: the tagged item is removed and reinserted at the
            // new index, capped at the list's length; if it is not found there, only the view
            // changes. With A, B, C and C selected, a move up gives A, C, B in both.
            if (item.Tag is T t && list.Remove(t)) list.Insert(Math.Min(to, list.Count), t);
            // Reselecting keeps the moved row highlighted, so repeated clicks keep moving it.
            item.Selected = true;
        }

        private void btPageDesignerTemplateSideNew_Click(object sender, EventArgs e)
        {
            string code = "";
            InputPrompt prompt = new InputPrompt(_localization);
            // A cancelled prompt or an all-blank code adds nothing.
            if (!prompt.Display(LanguageTextGet("PageDesignerTemplate"), LanguageTextGet("Code"), ref code) || code.Trim().Length == 0) return;
            galrarix.Query.Publish.PageDesignerTemplateItem item = new galrarix.Query.Publish.PageDesignerTemplateItem();
            // The code is passed through Strings.CodeGroomForInvalidChars, while the description
            // keeps the trimmed text as typed.
            item.code = Strings.CodeGroomForInvalidChars(code.Trim());
            item.description = code.Trim();
            // The template goes into the stored details and the list together, and selecting it
            // switches the media boxes to its media.
            PageDesignerDetailsGet().templateItems.Add(item);
            ListViewItem lvItem = lvPageDesignTemplates.Items.Add(item.description);
            lvItem.SubItems.Add(item.media);
            lvItem.Tag = item;
            lvItem.Selected = true;
        }

        private void btPageDesignerTemplateDelete_Click(object sender, EventArgs e)
        {
            if (lvPageDesignTemplates.SelectedItems.Count == 0) return;
            ListViewItem lvItem = lvPageDesignTemplates.SelectedItems[0];
            // The item leaves the stored details before its row goes; with nothing selected, the
            // media boxes then fall back to the main design.
            if (lvItem.Tag is galrarix.Query.Publish.PageDesignerTemplateItem item) PageDesignerDetailsGet().templateItems.Remove(item);
            lvPageDesignTemplates.Items.Remove(lvItem);
            PageMediaDisplay();
        }

        private void btPageDesignerTemplateMoveUp_Click(object sender, EventArgs e) { ListMove(lvPageDesignTemplates, PageDesignerDetailsGet().templateItems, -1); }
        private void btPageDesignerTemplateDown_Click(object sender, EventArgs e) { ListMove(lvPageDesignTemplates, PageDesignerDetailsGet().templateItems, 1); }

        private void lvPageDesignTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool any = lvPageDesignTemplates.SelectedItems.Count > 0;
            btPageDesignerTemplateDelete.Enabled = any;
            btPageDesignerTemplateMoveUp.Enabled = any;
            btPageDesignerTemplateDown.Enabled = any;
            // The media boxes always show the selected template's media, or the main design's when
            // the selection is cleared.
            PageMediaDisplay();
        }

        /// <summary>
        /// Refreshing again on mouse-up covers clicks that leave the selection unchanged.
        /// </summary>
        private void lvPageDesignTemplates_MouseUp(object sender, MouseEventArgs e) { PageMediaDisplay(); }

        private void lvPageDesignTemplates_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (lvPageDesignTemplates.SelectedItems.Count == 0 || !(lvPageDesignTemplates.SelectedItems[0].Tag is galrarix.Query.Publish.PageDesignerTemplateItem item)) return;
            string description = item.description;
            InputPrompt prompt = new InputPrompt(_localization);
            // Only the description changes, and the code stays as created; a cancelled prompt
            // changes nothing, while an empty description is accepted.
            if (!prompt.Display(LanguageTextGet("PageDesignerTemplate"), LanguageTextGet("Description"), ref description)) return;
            item.description = description;
            lvPageDesignTemplates.SelectedItems[0].Text = description;
        }

        private void PageDesignerQueryEdit(galrarix.Query.Publish.PageDesignerQueryItem item, ListViewItem lvItem)
        {
            // A sub-query without a query gets a new one with the main query's mode, service code
            // and product code.
            if (item.queryItem == null)
                item.queryItem = new galrarix.Query.Command.Item(_publishItem.queryItem.mode, _publishItem.queryItem.serviceCode, _publishItem.queryItem.productCode, "");
            QueryMain window = new QueryMain(_gateway, _userSessionID, item.queryItem);
            // On cancel the sub-query keeps the query item it had, including one just created
            // above.
            if (window.ShowDialog(this) != DialogResult.OK) return;
            item.queryItem = window._queryItem;
            // After an edit the row caption is reset to the item's description.
            if (lvItem != null) lvItem.Text = item.description;
        }

        private void btPageDesignerQuerySideNew_Click(object sender, EventArgs e)
        {
            try
            {
                string code = "";
                InputPrompt prompt = new InputPrompt(_localization);
                if (!prompt.Display(LanguageTextGet("PageDesignerSubQuery"), LanguageTextGet("Code"), ref code) || code.Trim().Length == 0) return;
                galrarix.Query.Publish.PageDesignerQueryItem item = new galrarix.Query.Publish.PageDesignerQueryItem();
                item.code = Strings.CodeGroomForInvalidChars(code.Trim());
                item.description = code.Trim();
                // The row and the stored item are added before the query editor opens, so
                // cancelling the editor still keeps the new sub-query.
                ListViewItem lvItem = lvPageDesignerQueryList.Items.Add(item.description);
                lvItem.Tag = item;
                PageDesignerDetailsGet().queryItems.Add(item);
                PageDesignerQueryEdit(item, lvItem);
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btPageDesignerQuerySideEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // A selected row tagged with a sub-query is required; otherwise nothing happens.
                if (lvPageDesignerQueryList.SelectedItems.Count == 0 || !(lvPageDesignerQueryList.SelectedItems[0].Tag is galrarix.Query.Publish.PageDesignerQueryItem item)) return;
                PageDesignerQueryEdit(item, lvPageDesignerQueryList.SelectedItems[0]);
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btPageDesignerQuerySideDelete_Click(object sender, EventArgs e)
        {
            if (lvPageDesignerQueryList.SelectedItems.Count == 0) return;
            ListViewItem lvItem = lvPageDesignerQueryList.SelectedItems[0];
            // As with templates, the item leaves the stored details before its row is removed.
            if (lvItem.Tag is galrarix.Query.Publish.PageDesignerQueryItem item) PageDesignerDetailsGet().queryItems.Remove(item);
            lvPageDesignerQueryList.Items.Remove(lvItem);
        }

        private void btPageDesignerQuerySideMoveUp_Click(object sender, EventArgs e) { ListMove(lvPageDesignerQueryList, PageDesignerDetailsGet().queryItems, -1); }
        private void btPageDesignerQuerySideMoveDown_Click(object sender, EventArgs e) { ListMove(lvPageDesignerQueryList, PageDesignerDetailsGet().queryItems, 1); }

        private void lvPageDesignerQueryList_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool any = lvPageDesignerQueryList.SelectedItems.Count > 0;
            btPageDesignerQuerySideEdit.Enabled = any;
            btPageDesignerQuerySideDelete.Enabled = any;
            btPageDesignerQuerySideMoveUp.Enabled = any;
            btPageDesignerQuerySideMoveDown.Enabled = any;
        }

        /// <summary>
        /// Mouse-up re-runs the button enabling so it matches the selection after any click.
        /// </summary>
        private void lvPageDesignerQueryList_MouseUp(object sender, MouseEventArgs e) { lvPageDesignerQueryList_SelectedIndexChanged(sender, e); }
        private void lvPageDesignerQueryList_MouseDoubleClick(object sender, MouseEventArgs e) { btPageDesignerQuerySideEdit_Click(sender, e); }

        #endregion

        #region Pivot defaults

        /// <summary>
        /// One row per visible output, tagged with its mapping under the code SaveData matches: the one the list or the
        /// report holds (in their order), else a new one on Slicer, which the pivot page leaves off its axes.
        /// </summary>
        private void DisplayPivotDefaults()
        {
            // Mappings already in the list are reused first, so categories and order chosen since
            // the form opened survive a query edit; only an empty list starts from the stored
            // pivot items.
            System.Collections.Generic.List<galrarix.Query.Publish.PivotMapItem> known = new System.Collections.Generic.List<galrarix.Query.Publish.PivotMapItem>();
            foreach (ListViewItem lvItem in lvPivotDefaults.Items)
                if (lvItem.Tag is galrarix.Query.Publish.PivotMapItem item) known.Add(item);
            if (known.Count == 0) known.AddRange(_publishItem.pivot.items);
            System.Collections.Generic.List<ListViewItem> rows = new System.Collections.Generic.List<ListViewItem>();
            foreach (galrarix.Query.Command.OutputItem outputItem in _publishItem.queryItem.output.items)
            {
                // Hidden outputs get no row, so a stored mapping for them is not shown.
                if (outputItem.hidden) continue;
                string codePath = galrarix.Query.Library.Output.GetUniqueCode(outputItem, _publishItem.queryItem.output, true);
                // A mapping matches on the output's unique code or on its plain codePath; an
                // output matching neither gets a new Slicer mapping under the unique code.
                galrarix.Query.Publish.PivotMapItem item = known.Find(i => i.codePath.Equals(codePath) || i.codePath.Equals(outputItem.codePath))
                    ?? new galrarix.Query.Publish.PivotMapItem(galrarix.Query.Publish.PivotMapItem.PivotMapCat.Slicer, codePath);
                rows.Add(new ListViewItem(new[] { galrarix.Query.Library.Output.GetCaption(_publishItem.queryItem, outputItem), LanguageTextGet(item.category.ToString()) }) { Tag = item });
            }
            lvPivotDefaults.Items.Clear();
            // Rows are ordered by their mapping's place in the known list, with new mappings at
            // int.MaxValue; OrderBy is stable, so new rows keep output order at the end. Known B,
            // A with outputs A, B, C gives B, A, C.
            lvPivotDefaults.Items.AddRange(rows.OrderBy(row => { int at = known.IndexOf((galrarix.Query.Publish.PivotMapItem)row.Tag); return at < 0 ? int.MaxValue : at; }).ToArray());
        }

        private void lvPivotDefaults_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Only the selecting event counts; deselection events, which also fire when moving
            // between rows, are ignored.
            if (!e.IsSelected || !(e.Item.Tag is galrarix.Query.Publish.PivotMapItem item)) return;
            bool displayMode = _displayMode;
            _displayMode = true;
            // Display mode keeps the radio handlers from writing this row's category back to every
            // selected row while the radios are set.
            try
            {
                opPivotLocationSlicer.Checked = item.category == galrarix.Query.Publish.PivotMapItem.PivotMapCat.Slicer;
                opPivotLocationColumn.Checked = item.category == galrarix.Query.Publish.PivotMapItem.PivotMapCat.Columns;
                opPivotLocationRow.Checked = item.category == galrarix.Query.Publish.PivotMapItem.PivotMapCat.Rows;
                opPivotLocationMeasure.Checked = item.category == galrarix.Query.Publish.PivotMapItem.PivotMapCat.Measure;
            }
            finally { _displayMode = displayMode; }
        }

        private void PivotLocationSet(object sender, galrarix.Query.Publish.PivotMapItem.PivotMapCat category)
        {
            // Both the radio being cleared and the one being checked raise events; only the
            // checked one acts, and nothing happens during refills.
            if (_displayMode || !((RadioButton)sender).Checked) return;
            // Every selected row takes the category and has its second column relabelled.
            foreach (ListViewItem lvItem in lvPivotDefaults.SelectedItems)
            {
                if (!(lvItem.Tag is galrarix.Query.Publish.PivotMapItem item)) continue;
                item.category = category;
                if (lvItem.SubItems.Count > 1) lvItem.SubItems[1].Text = LanguageTextGet(category.ToString());
            }
        }

        private void opPivotLocationSlicer_CheckedChanged(object sender, EventArgs e) { PivotLocationSet(sender, galrarix.Query.Publish.PivotMapItem.PivotMapCat.Slicer); }
        private void opPivotLocationColumn_CheckedChanged(object sender, EventArgs e) { PivotLocationSet(sender, galrarix.Query.Publish.PivotMapItem.PivotMapCat.Columns); }
        private void opPivotLocationRow_CheckedChanged(object sender, EventArgs e) { PivotLocationSet(sender, galrarix.Query.Publish.PivotMapItem.PivotMapCat.Rows); }
        private void opPivotLocationMeasure_CheckedChanged(object sender, EventArgs e) { PivotLocationSet(sender, galrarix.Query.Publish.PivotMapItem.PivotMapCat.Measure); }

        private void PivotMove(int delta)
        {
            if (lvPivotDefaults.SelectedItems.Count == 0) return;
            ListViewItem item = lvPivotDefaults.SelectedItems[0];
            int to = item.Index + delta;
            if (to < 0 || to >= lvPivotDefaults.Items.Count) return;
            // Only the row order changes here; the mapping items are untouched, so the row order
            // is the only place the pivot order is held in this form.
            lvPivotDefaults.Items.Remove(item);
            lvPivotDefaults.Items.Insert(to, item);
            item.Selected = true;
        }

        private void cmPivotMoveUp_Click(object sender, EventArgs e) { PivotMove(-1); }
        private void cmPivotMoveDown_Click(object sender, EventArgs e) { PivotMove(1); }

        private void ckPivotSubTotalsShow_CheckedChanged(object sender, EventArgs e)
        {
            // The subtotal depth box only applies when subtotals are shown.
            gpPivotShowRowSubTotalUpTo.Enabled = ckPivotSubTotalsShow.Checked;
        }

        #endregion
    }
}
