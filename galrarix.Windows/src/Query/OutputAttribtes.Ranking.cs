/*
 * Builds the ranking tab and the sort list of the output attributes form. DisplayRanking rebuilds
 * lvRanking and removes the ranking tab unless the output item is a Rank calculation or a numeric
 * expression; otherwise it lists each ranking location with its filter name and filter text. Each
 * sort list row keeps its OutputItem in Tag. SortItemAdd appends a row, SortResync renumbers every
 * item's sort from its row position, and SortItemDisplay redraws one row. The ranking and sort
 * methods log exceptions through Log.ShowError instead of throwing.
 */
using galrarix.Windows.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Eval;
using galrarix.Debug;
using galrarix.Schema;
using galrarix.Types;
using static galrarix.Query.Command.OutputItem;

namespace galrarix.Windows.Query
{
  public partial class OutputAttribtes : Form
  {
    #region Ranking Tab

    /// <summary>
    /// Ranking for the output column
    /// </summary>
    private void DisplayRanking()
    {
      try
      {
        // Items and columns are cleared first, so calling the method again rebuilds the list from
        // _outputItem rather than appending to it.
        lvRanking.Items.Clear();
        lvRanking.View = View.Details;
        lvRanking.FullRowSelect = true;
        lvRanking.HideSelection = false;
        lvRanking.Sorting = SortOrder.None;
        lvRanking.Columns.Clear();

        lvRanking.Columns.Add(LanguageTextGet("Location"), 60);
        lvRanking.Columns.Add(LanguageTextGet("FilterName"), 100);
        lvRanking.Columns.Add(LanguageTextGet("Description"), 300);

        lvRanking.MultiSelect = false;

        galrarix.Library.DpiScaling.ResizeListViewColumns(this, lvRanking);
        lvRanking.Enabled = true;
        btRankingNew.Enabled = true;
        btRankingDelete.Enabled = true;

        // Either condition is enough on its own: the calculation function is Rank, or the output
        // is an expression whose base data type is Number.
        bool isOk = false;
        if (_outputItem.attributes.GetCalFunction() == galrarix.Query.Command.OutputCalcFunc.Rank) isOk = true;
        if (galrarix.Query.Library.Output.GetDataTypeBase(_outputItem, true) == galrarix.Schema.Field.CalDataTypeBase.Number 
          && _outputItem.function == galrarix.Query.Command.OutputFunction.Expression) isOk = true;
        if (!isOk)
        {
          lvRanking.Enabled = false;
          btRankingNew.Enabled = false;
          btRankingDelete.Enabled = false;
          // The controls are disabled and the tab page is removed, so nothing is listed for
          // outputs that cannot be ranked.
          tabControl1.TabPages.Remove(tabControl1.TabPages["tabRanking"]);
          return;
        }
        // The locations and filters are read as parallel arrays indexed by i, with the loop
        // bounded by the filter count. Nothing is listed when the call returns false.
        if (_outputItem.attributes.GetCalFuncRankParms(out galrarix.Query.Command.OutputRankLocation[] rankingLocations, out string[] rankingFilters))
        {
          for (int i = 0; i < rankingFilters.Length; i++)
          {
            // Any location other than Top or Bottom is shown as the localized "Default" text.
            string location = LanguageTextGet("Default");
            if (rankingLocations[i] == galrarix.Query.Command.OutputRankLocation.Bottom) location = LanguageTextGet("LocationBottom");
            else if (rankingLocations[i] == galrarix.Query.Command.OutputRankLocation.Top) location = LanguageTextGet("LocationTop");

            ListViewItem item = lvRanking.Items.Add(location);
            // Tag keeps the raw location value next to the localized display text.
            item.Tag = rankingLocations[i];

            galrarix.Query.Command.Objects.ItemDetailsOutputFilter itemFilter = new galrarix.Query.Command.Objects.ItemDetailsOutputFilter(true);
            // The output filters do not depend on i, yet they are fetched again for every row;
            // only the index passed to GetRankingFilterName changes. Each failure branch still
            // adds a subitem, so every row keeps all three columns.
            if (!galrarix.Query.Library.Output.GetOutputFilters(_queryItem, galrarix.Query.Library.Output.GetDescription(_queryItem, _outputItem), _outputItem.attributes.filterLink, false, out itemFilter, out string errMsg))
              item.SubItems.Add(LanguageTextGet("Error") + ": " + errMsg);
            else if (!galrarix.Query.Library.Output.GetRankingFilterName(_queryItem, itemFilter, i, out string filterName))
              item.SubItems.Add(LanguageTextGet("Error"));
            else
              item.SubItems.Add(filterName);

            item.SubItems.Add(rankingFilters[i]);

          }
        }
      }

      catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
    }

    #endregion

    private string GetOutputSortDescription(galrarix.Query.Command.Item queryItem,  galrarix.Query.Command.OutputItem outputItem)
    {
      // The attributes text is appended only when it is non-empty after trimming. For example,
      // "Price" with "Sum" gives "Price  /  Sum", and "Price" with an empty attributes text stays
      // "Price".
      string attribDescription = galrarix.Query.Library.Output.GetDisplayAttributes(outputItem, _queryItem.mode, _localization._localization, true).Trim();

      string d = galrarix.Query.Library.Output.GetDescription(queryItem, outputItem);
      if (attribDescription.Length > 0) d = d + "  /  " + attribDescription;

      return d;
    }

    #region Tree &  List View

    private TreeNode ExpressionNodeAdd(TreeNode parentNode, string caption, string syntax)
    {

      // The node's Tag carries the syntax text, while the node shows only the caption.
      TreeNode n = parentNode.Nodes.Add(caption);
      n.Tag = syntax;
      galrarix.Windows.Library.TreeView.NodeIconSet(n, "Attribute");
      return n;
    }


    private void SortItemAdd(galrarix.Query.Command.OutputItem outputItem)
    {
      try
      {
        // "Add" is only placeholder text. SortResync runs first so that the new item has a nonzero
        // position before SortItemDisplay overwrites the row.
        ListViewItem lvNewItem = lvSorted.Items.Add("Add");
        lvNewItem.Tag = outputItem;
        SortResync();
        SortItemDisplay(lvNewItem);
      }
      catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }

    }

    private void SortResync()
    {
      try
      {
        for (int i = 0; i < lvSorted.Items.Count; i++)
        {
          galrarix.Query.Command.OutputItem outputItem = (galrarix.Query.Command.OutputItem)lvSorted.Items[i].Tag;

          // The absolute value becomes the 1-based row position and the sign keeps the direction,
          // with zero treated as ascending. For example, rows with sort 3, -1 and 0 become 1, -2
          // and 3.
          if (outputItem.sort == 0 || outputItem.sort > 0) outputItem.sort = i + 1;
          else outputItem.sort = -1 * (i + 1);

        }
      }
      catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
    }

    private void SortItemDisplay(ListViewItem lvItem)
    {
      try
      {
        galrarix.Query.Command.OutputItem outputItem = (galrarix.Query.Command.OutputItem)lvItem.Tag;

        int dir = 0;
        string imageKey = "";
        string text = "";
        // A zero sort is renumbered first, so the item then takes the ascending branch below.
        if (outputItem.sort == 0) SortResync();

        if (outputItem.sort > 0)
        {
          // Ascending
          imageKey = "SortAscending";
          text = LanguageTextGet("DataSortAscending");
          dir = 1;
        }
        else
        {
          // Decending
          imageKey = "SortDescending";
          text = LanguageTextGet("DataSortDescending");
          dir = -1;
        }

        lvItem.SubItems.Clear();

        lvItem.Text = GetOutputSortDescription( _queryItem, outputItem);
        // An output is shown as a group only when it has the "[_On]" marker. "[_Expd]" is checked
        // before "[_Coll]", and all group rows are green while other rows are black.
        if (outputItem.attributes.group.Contains("[_On]"))
        {
          if (outputItem.attributes.group.Contains("[_Expd]"))
          {
            lvItem.Text = lvItem.Text + " (" + LanguageTextGet("DisplayTreeExpand") + ")"; // Expanded
            lvItem.ForeColor = System.Drawing.Color.Green;
          }
          else if (outputItem.attributes.group.Contains("[_Coll]"))
          {
            lvItem.Text = lvItem.Text + " (" + LanguageTextGet("DisplayTreeCollaseButton") + ")"; // Button
            lvItem.ForeColor = System.Drawing.Color.Green;
          }
          else
          {
            lvItem.Text = lvItem.Text + " (" + LanguageTextGet("Group") + ")";
            lvItem.ForeColor = System.Drawing.Color.Green;
          }
        }
        else lvItem.ForeColor = System.Drawing.Color.Black;

        lvItem.ImageKey = imageKey;
        // The direction subitem's Tag holds 1 for ascending or -1 for descending.
        lvItem.SubItems.Add(text).Tag = dir;

        lvItem.Tag = outputItem;
      }
      catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
    }

    #endregion

  }
}
