/*
 * Runs searches and keeps the result list that the list menu commands act on. Find first copies
 * the typed text and the option boxes into _search, then runs ExecuteFind. A non-empty result
 * replaces _list and fills the preview grid. The option handlers keep the "All" boxes and the
 * specific options from both being on. Copy writes out the grid as it is shown.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    // Find, the search options and the copy of the result list.
    public partial class StudioSearch : Form
    {
        /// <summary>Runs a new search with the typed text and options and shows the found items.</summary>
        private void btFind_Click(object sender, EventArgs e)
        {
            try
            {
                // Every exit path below, the catch included, restores the default cursor.
                Cursor = Cursors.WaitCursor;
                _searchValue = txFindWhat.Text;
                // Must come before ExecuteFind so the search uses the current text and options.
                TransferSearchValues();
                Schema.Search.List result = _search.ExecuteFind();
                // The grid is cleared even when nothing is found; in that case _list still holds
                // the previous result, so list commands act on that result.
                PreviewGridClear();
                if (result == null || result.items.Count == 0)
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("No items found", "Search Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                _list = result;
                // The text searched for is kept at the top of the drop-down for the next search.
                if (txFindWhat.Text.Length > 0 && !txFindWhat.Items.Contains(txFindWhat.Text)) txFindWhat.Items.Insert(0, txFindWhat.Text);
                PreviewDisplay();
                // The sub-search button becomes usable only once there is a non-empty result to
                // search within.
                btFindSub.Enabled = true;
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void StudioSearch_Shown(object sender, EventArgs e)
        {
            txFindWhat.Focus();
        }

        private void gpFind_Enter(object sender, EventArgs e)
        {
            // While focus is inside the find group, pressing Enter runs Find.
            AcceptButton = btFind;
        }

        private void txFindWhat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking an earlier search from the drop-down makes it the current search value
            // without running it.
            _searchValue = txFindWhat.Text;
        }

        /// <summary>A language code to search in turns the language search on.</summary>
        private void txSearchLanguage_TextChanged(object sender, EventArgs e)
        {
            // Text that is only whitespace counts as empty, so it turns the option off.
            ckLanguage.Checked = txSearchLanguage.Text.Trim().Length > 0;
        }

        /// <summary>Copies the result grid (headers and rows, tab separated) to the clipboard.</summary>
        private void btCopy_Click(object sender, EventArgs e)
        {
            try
            {
                var sb = new System.Text.StringBuilder();
                // Every header and cell is followed by a tab, so each line ends with a tab. For
                // example, columns Name and Table give "Name\tTable\t" and then a line break.
                foreach (DataGridViewColumn c in gridPreview.Columns) sb.Append(c.HeaderText).Append('\t');
                sb.AppendLine();
                foreach (DataGridViewRow r in gridPreview.Rows)
                {
                    // The grid's placeholder row for new entries is not copied.
                    if (r.IsNewRow) continue;
                    foreach (DataGridViewCell c in r.Cells) sb.Append(Convert.ToString(c.Value)).Append('\t');
                    sb.AppendLine();
                }
                if (sb.Length > 0) Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckGroupJoins_CheckedChanged(object sender, EventArgs e)
        {
            // Choosing a specific grouping turns "All" off; unchecking it leaves "All" as it is.
            if (ckGroupJoins.Checked) ckGroupAll.Checked = false;
        }

        private void ckPropertiesDataTypeSql_CheckedChanged(object sender, EventArgs e)
        {
            // Each specific property option below clears "All" in the same way.
            if (ckPropertiesDataTypeSql.Checked) ckPropertiesAll.Checked = false;
        }

        private void ckPropertiesDataTypeSqlOriginal_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesDataTypeSqlOriginal.Checked) ckPropertiesAll.Checked = false;
        }

        private void ckPropertiesSqlOriginalTableSchema_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesSqlOriginalTableSchema.Checked) ckPropertiesAll.Checked = false;
        }

        private void ckPropertiesSqlOriginalTableName_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesSqlOriginalTableName.Checked) ckPropertiesAll.Checked = false;
        }

        private void ckPropertiesSqlOriginalColumn_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesSqlOriginalColumn.Checked) ckPropertiesAll.Checked = false;
        }
    }
}
