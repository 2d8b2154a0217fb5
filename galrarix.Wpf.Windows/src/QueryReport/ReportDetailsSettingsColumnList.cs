/*
 * Records and reapplies a data grid's column widths and frozen column count, matched by column
 * position. SaveSettings copies each column's current width into items and reads the fixed count
 * from a table view. SetSettings writes them back, skipping entries with no stored width or no
 * matching column. Both set each column's minimum width from mode and log errors instead of
 * throwing.
 */
namespace galrarix.Wpf.Windows.QueryReport;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;

[Serializable]
[XmlType(Namespace = "QueryReport.Details", TypeName = "SettingsColumnItem")]
public class ReportDetailsSettingsColumnItem
{
    /// <summary>
    /// -1 marks a width that was never stored; SetSettings applies only values of 0 or more.
    /// </summary>
    public double width = -1;

    public ReportDetailsSettingsColumnItem() { }

    public ReportDetailsSettingsColumnItem(double width)
    {
        this.width = width;
    }
}

[Serializable]
[XmlType(Namespace = "QueryReport.Details", TypeName = "SettingsColumnList")]
public class ReportDetailsSettingsColumnList
{
    public enum ColumnResizeMode
    {
        Auto,
        Manual
    }

    /// <summary>
    /// Number of leading columns frozen in a table view; 0 when the view was not a TableView at
    /// save time.
    /// </summary>
    [XmlAttribute] public int fixedColumn;

    [XmlAttribute] public ColumnResizeMode mode = ColumnResizeMode.Manual;

    [XmlElement("Items")] public List<ReportDetailsSettingsColumnItem> items = new();

    public ReportDetailsSettingsColumnList() { }

    public void SaveSettings(DataGridControl? dgx)
    {
        try
        {
            if (dgx is null)
            {
                return;
            }

            // A grid with no columns leaves the stored items and fixed count untouched instead of
            // clearing them.
            if (dgx.Columns.Count > 0)
            {
                TableView? v = dgx.View as TableView;
                this.fixedColumn = 0;
                if (v is not null)
                {
                    this.fixedColumn = v.FixedColumnCount;
                }

                this.items.Clear();
                for (var i = 0; i < dgx.Columns.Count; i++)
                {
                    // Widths are stored by index, so reordering columns between save and restore
                    // moves widths onto different columns.
                    this.items.Add(new ReportDetailsSettingsColumnItem((double)dgx.Columns[i].Width));
                    if (this.mode == ColumnResizeMode.Manual)
                    {
                        dgx.Columns[i].MinWidth = 1;
                    }
                    else
                    {
                        dgx.Columns[i].MinWidth = 0;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
        }
    }

    public void SetSettings(DataGridControl? dgx)
    {
        try
        {
            if (dgx is null)
            {
                return;
            }

            if (dgx.Columns.Count <= 0)
            {
                return;
            }

            for (var i = 0; i < dgx.Columns.Count; i++)
            {
                if (this.mode == ColumnResizeMode.Manual)
                {
                    dgx.Columns[i].MinWidth = 1;
                }
                else
                {
                    dgx.Columns[i].MinWidth = 0;
                }
            }

            if (this.mode == ColumnResizeMode.Manual)
            {
                for (var i = 0; i < this.items.Count; i++)
                {
                    // Extra stored entries are skipped: with 5 items and 3 columns, only the first
                    // three widths are applied.
                    if (i < dgx.Columns.Count && this.items[i].width >= 0)
                    {
                        dgx.Columns[i].Width = new(this.items[i].width);
                    }
                }
            }

            TableView? v = dgx.View as TableView;
            // The stored count must leave at least one column unfrozen: with 4 columns, values 1
            // to 3 apply, while 0 or 4 leave the view's current count.
            if (v is not null && this.fixedColumn > 0 && this.fixedColumn < dgx.Columns.Count)
            {
                v.FixedColumnCount = this.fixedColumn;
            }
        }
        catch (Exception ex)
        {
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
        }
    }
}
