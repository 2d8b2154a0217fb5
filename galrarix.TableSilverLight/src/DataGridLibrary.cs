/*
 * Builds and styles a Silverlight DataGrid for one query result held in a QueryDataList. Display
 * clears the grid, applies the colour and layout settings read by Settings from the list's init
 * parameters, then adds one column per query column and binds the rows. LoadingRow styles each row
 * as the grid loads it: it resets the row, applies per-column rules, then any "_format:" commands
 * in the row's category, then total and subtotal colours. CurrentCellChanged, while displayLoading
 * is set, replays LoadingRow over the rows recorded in displayRows and can collapse every row
 * group. The brush fields and these flags are the state the three methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using System.Windows.Data;
namespace galrarix.TableSilverLight
{
/// <summary>
/// One instance serves one grid. Display stores the instance in the grid's Tag, so handlers holding
/// only the grid can reach it.
/// </summary>
public class DataGridLibrary
    {
        /// <summary>
        /// Total and subtotal brushes start with these defaults. Settings replaces every back
        /// colour from its own defaults, and replaces a fore colour only when the matching back
        /// colour parameter is set.
        /// </summary>
        public Brush totalRowBackColor = new SolidColorBrush(Colors.LightGray);
        public Brush totalRowForeColor = new SolidColorBrush(Colors.Black);

        /// <summary>
        /// Subtotal brushes 1 to 5 match the levels 1 to 5 that LoadingRow reads from
        /// QueryDataRowItem.TotalLevel; deeper levels get no subtotal colour.
        /// </summary>
        public Brush subTotalRowBackColor1 = new SolidColorBrush(Colors.Cyan);
        public Brush subTotalRowForeColor1 = new SolidColorBrush(Colors.Black);

        public Brush subTotalRowBackColor2 = new SolidColorBrush(Colors.Yellow);
        public Brush subTotalRowForeColor2 = new SolidColorBrush(Colors.Black);

        public Brush subTotalRowBackColor3 = new SolidColorBrush(Colors.Orange);
        public Brush subTotalRowForeColor3 = new SolidColorBrush(Colors.Black);

        public Brush subTotalRowBackColor4 = new SolidColorBrush(Colors.Orange);
        public Brush subTotalRowForeColor4 = new SolidColorBrush(Colors.Black);

        public Brush subTotalRowBackColor5 = new SolidColorBrush(Colors.Orange);
        public Brush subTotalRowForeColor5 = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// The query result being shown. Its columns give the column definitions and its rows give
        /// the grid items. Column j of the grid is read against columns[j] and value[j] of this
        /// list.
        /// </summary>
        private QueryDataList queryDataList;
        /// <summary>
        /// Holds link columns that Display has turned into Icon columns. Their dataType is no
        /// longer HTML after the first Display, so a later Display finds them only through this
        /// list and still builds icon link columns for them.
        /// </summary>
        private List<QueryDataColumnItem> iconLinkColumns = new List<QueryDataColumnItem>();
        DataGrid dg;
        /// <summary>
        /// Set by LoadingRow when any row carries "_format:" commands. CurrentCellChanged uses it
        /// to decide whether the recorded rows must be styled again.
        /// </summary>
        public bool displayCustomFormattingPresent;
        /// <summary>
        /// Rows passed to LoadingRow while displayLoading is true, kept so that CurrentCellChanged
        /// can run LoadingRow on them again.
        /// </summary>
        public List<DataGridRow> displayRows = new List<DataGridRow>();
        /// <summary>
        /// While true, LoadingRow records rows in displayRows. CurrentCellChanged acts only while
        /// it is true and clears it first.
        /// </summary>
        public bool displayLoading;
        /// <summary>
        /// Cell fore colours set by Settings from SettingsTableColor. LoadingRow applies
        /// rowCellForeColor to every cell when it is not null.
        /// </summary>
        public Brush rowCellForeColorAlt;
        public Brush rowCellForeColor;
        public Brush headerRowBackColor;
        public Brush headerRowForeColor;
        /// <summary>
        /// When true, CurrentCellChanged collapses every group of the grid's PagedCollectionView
        /// once loading ends.
        /// </summary>
        public bool _collapseAllRequired;
        /// <summary>
        /// Only stores the two references. Display must be called to build the columns and bind the
        /// rows.
        /// </summary>
        public DataGridLibrary(QueryDataList queryDataList, DataGrid dg)
        {
            this.queryDataList = queryDataList;
            this.dg = dg;
        }
        /// <summary>
        /// Builds XAML for a cell template that shows the bound value as an image. propertyName is
        /// placed as a binding path, so "[v2]" gives "{Binding [v2]}" against the row's indexer.
        /// </summary>
        private string CreateColumnTemplateImage(string propertyName)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append("<DataTemplate ");
            s.Append("xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>");
            s.Append(" <Image Source='{Binding " + propertyName + "}' />");
            s.Append("</DataTemplate>");
            return s.ToString();
        }
        /// <summary>
        /// Builds a 16x16 image template whose source is a fixed drill-through icon under
        /// queryDataList.iconUrl. The cell's own value goes only into the image's Tag, where a
        /// click handler can read it.
        /// </summary>
        private string CreateColumnTemplateAdhocDrill(string propertyName)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append("<DataTemplate ");
            s.Append("xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>");
            // The source is plain text, not a binding, so every row of the column shows the same
            // icon.
            s.Append(" <Image  Height='16' Width='16' Source='" + queryDataList.iconUrl + "DrillThrough' Tag='{Binding " + propertyName + "}' />");
            s.Append("</DataTemplate>");
            return s.ToString();
        }
        /// <summary>
        /// Builds a 16x16 icon template that takes its image from iconPropertyName and keeps the
        /// link value in Tag. Display passes "[v3]" and "[i3]" for column 3.
        /// </summary>
        private string CreateColumnTemplateIconLink(string propertyName, string iconPropertyName)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append("<DataTemplate ");
            s.Append("xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>");
            s.Append(" <Image  Height='16' Width='16' Source='{Binding " + iconPropertyName + "}' Tag='{Binding " + propertyName + "}' />");
            s.Append("</DataTemplate>");
            return s.ToString();
        }
        /// <summary>
        /// Builds a 16x16 image template bound to the column's own value. Display uses it for
        /// binary columns of type Icon.
        /// </summary>
        private string CreateColumnTemplateIcon(string propertyName)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append("<DataTemplate ");
            s.Append("xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>");
            s.Append(" <Image Height='16' Width='16' Source='{Binding " + propertyName + "}' />");
            s.Append("</DataTemplate>");
            return s.ToString();
        }

        /// <summary>
        /// Builds a plain TextBlock template bound to propertyName.
        /// </summary>
        private string CreateColumnTemplate(int index, string propertyName, string format)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append("<DataTemplate ");
            s.Append("xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>");
            format = format.Replace("{", "\\{").Replace("}", "\\}").Replace(",", "\\,");
            s.Append("<TextBlock Text='{Binding " + propertyName + "}' />");
            s.Append("</DataTemplate>");
            return s.ToString();
        }
        /// <summary>
        /// Builds a Style string for DataGridRowHeader with a light grey background and visible
        /// light blue separators.
        /// </summary>
        private string CreateRowHeaderTemplate()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append("<Style  ");
            s.Append("xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' \r\n");
            s.Append("xmlns:sdk='http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk' > \r\n");
            s.Append("TargetType=\"sdk:DataGridRowHeader\" >\r\n");
            s.Append("<Setter Property=\"Background\" Value=\"LightGray\" />");
            s.Append("<Setter Property=\"SeparatorVisibility\" Value=\"Visible\" />");
            s.Append("<Setter Property=\"SeparatorBrush\" Value=\"LightBlue\" />");
            s.Append("</Style>\r\n");
            return s.ToString();
        }

        /// <summary>
        /// Resolves one back and fore brush pair. The back brush always takes the default colour
        /// first. Only when backKey is set, and is not "Default", are the back brush and the fore
        /// brush replaced. The fore colour can then be overridden by foreKey, which is read only in
        /// that case.
        /// </summary>
        public void SettingsBackAndForeColor(ref Brush rowBackColor, ref Brush rowForeColor, string backKey, string foreKey, string defaultBackColor)
        {
            string s;
            string b;
            string f;
            // defaultBackColor goes through the same colour parsing as the setting; only its back
            // part is used, so rowForeColor keeps its value when no setting applies.
            Library.GetColours(defaultBackColor, out b, out f);
            rowBackColor = Library.ValColorBrush(b);
            // The back colour setting, with an empty string as its fallback.
            s = Library.GetParamString(queryDataList.initParameters, backKey, "");
            // An empty setting and the word "Default", in any case, both keep the default back
            // colour and the existing fore colour.
            if (s.Length > 0 && s.Equals("Default", StringComparison.CurrentCultureIgnoreCase) == false)
            {
                Library.GetColours(s, out b, out f);
                rowBackColor = Library.ValColorBrush(b);
                // A setting that gives no fore part resets the fore colour to black rather than
                // keeping the old one.
                if (f.Length == 0)
                {
                    rowForeColor = Library.ValColorBrush("#000000");
                }
                else
                {
                    rowForeColor = Library.ValColorBrush(f);
                }
                // foreKey wins over the fore part of the back colour setting, for example a back
                // setting giving red on white combined with a foreKey of black gives black text.
                s = Library.GetParamString(queryDataList.initParameters, foreKey, "");
                if (s.Length > 0)
                {
                    rowForeColor = Library.ValColorBrush(s);
                }
            }
        }
        /// <summary>
        /// Reads every grid display option from queryDataList.initParameters. It must run before
        /// rows load, because LoadingRow reads the brushes it sets. Display calls it after clearing
        /// the columns.
        /// </summary>
        public void Settings()
        {
            // Every failure is swallowed. A bad value stops the remaining settings from being
            // applied, and the grid keeps what was already set.
            try
            {
                // Cleared first so that a repeated call does not keep cell colours from an earlier
                // configuration when SettingsTableColor is now absent.
                this.rowCellForeColorAlt = null;
                this.rowCellForeColor = null;
                this.headerRowBackColor = null;
                this.headerRowForeColor = null;
                // A header colour pair is worked out here, but this method does not apply it to
                // the grid.
                SettingsBackAndForeColor(ref headerRowBackColor, ref headerRowForeColor, "SettingsHeaderRowBackcolor", "SettingsHeaderRowForecolor", "Grey");

                // SettingsTableColor gives the alternating row background. Normal rows become
                // white and cell text black, unless the setting is empty or "Default".
                string s = Library.GetParamString(queryDataList.initParameters, "SettingsTableColor", "");
                string rowBackColor;
                string rowForeColor;
                if (s.Length > 0 && s.Equals("Default", StringComparison.CurrentCultureIgnoreCase) == false)
                {
                    Library.GetColours(s, out rowBackColor, out rowForeColor);
                    // The parsed back colour goes only to alternating rows. Whether rows really
                    // alternate depends on SettingsAltRow further down.
                    dg.AlternatingRowBackground = Library.ValColorBrush(rowBackColor);
                    dg.RowBackground = Library.ValColorBrush("White");
                    // Once a table colour is set, every cell gets black text in LoadingRow through
                    // rowCellForeColor.
                    rowCellForeColor = new SolidColorBrush(Colors.Black);
                    if (rowForeColor.Length > 0)
                    {
                        // The alternate cell fore colour comes from the fore part of the table
                        // colour. SettingsTableForecolor then overrides it when present.
                        rowCellForeColorAlt = Library.ValColorBrush(rowForeColor);

                    }
                    s = Library.GetParamString(queryDataList.initParameters, "SettingsTableForecolor", "");
                    if (s.Length > 0)
                    {
                        rowCellForeColorAlt = Library.ValColorBrush(s);
                    }
                }



                // Each total level has its own parameter pair and default back colour. Level 0 is
                // the grand total and levels 1 to 5 are nested subtotals.
                SettingsBackAndForeColor(ref totalRowBackColor, ref totalRowForeColor, "SettingsTotalRowBackcolor", "SettingsTotalRowForecolor", "Blue");
                SettingsBackAndForeColor(ref subTotalRowBackColor1, ref subTotalRowForeColor1, "SettingsSubTotalRowBackcolor1", "SettingsSubTotalRowForecolor1", "#FBEBDA");
                SettingsBackAndForeColor(ref subTotalRowBackColor2, ref subTotalRowForeColor2, "SettingsSubTotalRowBackcolor2", "SettingsSubTotalRowForecolor2", "#FFFFC4");
                SettingsBackAndForeColor(ref subTotalRowBackColor3, ref subTotalRowForeColor3, "SettingsSubTotalRowBackcolor3", "SettingsSubTotalRowForecolor3", "#C4FFFF");
                SettingsBackAndForeColor(ref subTotalRowBackColor4, ref subTotalRowForeColor4, "SettingsSubTotalRowBackcolor4", "SettingsSubTotalRowForecolor4", "#AFFCCB");
                SettingsBackAndForeColor(ref subTotalRowBackColor5, ref subTotalRowForeColor5, "SettingsSubTotalRowBackcolor5", "SettingsSubTotalRowForecolor5", "#EFD7FD");


                bool showTableRowSelect = true;
                s = Library.GetParamString(queryDataList.initParameters, "SettingsShowTableRowSelect", "true");
                if (s.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                {
                    showTableRowSelect = false;
                }

                // Each switch below changes the grid only for the exact text "false" (or "true"
                // for padding), in any case. Any other value keeps the grid's current setting.
                s = Library.GetParamString(queryDataList.initParameters, "SettingsShowHeaderRow", "true");
                if (s.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                {
                    dg.HeadersVisibility = DataGridHeadersVisibility.None;
                }
                s = Library.GetParamString(queryDataList.initParameters, "SettingsShowTableBorder", "true");
                if (s.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                {
                    dg.BorderThickness = new Thickness(0);
                }

                s = Library.GetParamString(queryDataList.initParameters, "SettingsShowTableColumnBorder", "true");
                if (s.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                {
                    dg.GridLinesVisibility = DataGridGridLinesVisibility.None;
                }

                s = Library.GetParamString(queryDataList.initParameters, "SettingsRemovePadding", "false");
                if (s.Equals("true", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Removes the left, right and bottom margin and keeps the top margin.
                    dg.Margin = new Thickness(0, dg.Margin.Top, 0, 0);
                }

                // A missing setting reads as -1, and any value up to 0 turns alternation off by
                // giving both row kinds the same background.
                int altRow = Library.GetParamInt(queryDataList.initParameters, "SettingsAltRow",-1);
                if (altRow<=0)
                {
                    // With no table colour, alternating rows copy the normal background. With a
                    // table colour, normal rows take that colour, so every row shows it instead of
                    // white.
                    if (dg.AlternatingRowBackground == null)
                    {
                        dg.AlternatingRowBackground = dg.RowBackground;
                    }
                    else
                    {
                        // Example: SettingsTableColor set and SettingsAltRow absent gives altRow
                        // -1, so RowBackground becomes the table colour and every row looks the
                        // same.
                        dg.RowBackground = dg.AlternatingRowBackground;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Rebuilds the grid from queryDataList. The columns are cleared, Settings runs, then each
        /// query column adds exactly one grid column in the same order, which keeps grid column j
        /// matched to columns[j] and value[j] in LoadingRow.
        /// </summary>
        public void Display()
        {

            // Clearing first lets Display be called again without adding a second set of columns.
            dg.Columns.Clear();
            dg.CanUserSortColumns = true;
            dg.CanUserResizeColumns = true;
            dg.CanUserReorderColumns = true;

            Settings();

            int i = 0;
            foreach (QueryDataColumnItem n in queryDataList.columns)
            {
                // Cells bind through the row's string indexer. Column 0 reads "[v0]", and the same
                // index with "i" or "s" selects the icon and the sort value.
                string field = "[v" + i.ToString() + "]";
                // URL columns become a drill-through icon and cannot be sorted.
                if (n.dataType == QueryDataColumnItem.CalDataType.URL)
                {
                    DataGridTemplateColumn dt = new DataGridTemplateColumn();
                    dt.Header = n;
                    dt.CellTemplate = (System.Windows.DataTemplate)System.Windows.Markup.XamlReader.Load(this.CreateColumnTemplateAdhocDrill(field));

                    dt.CanUserSort = false;
                    dg.Columns.Add(dt);
                }
                else if (n.dataType == QueryDataColumnItem.CalDataType.HTML || iconLinkColumns.Contains(n))
                {
                    // HTML columns and earlier icon link columns split three ways. Icon links
                    // become an icon template column. Other links become a text column through the
                    // generic converter. Non-links show their value as an image.
                    if (n.isLink == true)
                    {
                        if (n.isIcon == true)
                        {
                            // Changing dataType marks the column as done. Adding it to
                            // iconLinkColumns keeps it on this branch on the next Display, since
                            // it is no longer HTML.
                            n.dataType = QueryDataColumnItem.CalDataType.Icon;
                            if (iconLinkColumns.Contains(n) == false)
                            {
                                iconLinkColumns.Add(n);
                            }
                            DataGridTemplateColumn dt = new DataGridTemplateColumn();
                            dt.Header = n;
                            // Replace turns "[v4]" into "[i4]", which binds the icon image, while
                            // the link value stays in Tag. Every "v" in the field is replaced, and
                            // the field has only one.
                            dt.CellTemplate = (System.Windows.DataTemplate)System.Windows.Markup.XamlReader.Load(this.CreateColumnTemplateIconLink(field, field.Replace("v", "i")));

                            dt.CanUserSort = false;
                            dg.Columns.Add(dt);
                        }
                        else
                        {
                            // A text link column goes through DataGridConverterGeneric and is
                            // capped at 500 wide. Sorting ends up off, because the later
                            // CanUserSort assignment wins.
                            DataGridTextColumn dt = new DataGridTextColumn();

                            dt.Binding = new Binding(field);


                            dt.Header = n;
                            dt.CanUserSort = true;
                            dt.Binding.Converter = new DataGridConverterGeneric(n);

                            dt.MaxWidth = 500;
                            dt.SortMemberPath = field;
                            dt.CanUserSort = false;

                            dg.Columns.Add(dt);
                        }
                    }
                    else
                    {
                        // A non-link HTML column shows its value as an image and cannot be sorted.
                        DataGridTemplateColumn dt = new DataGridTemplateColumn();
                        dt.Header = n;
                        dt.CellTemplate = (System.Windows.DataTemplate)System.Windows.Markup.XamlReader.Load(this.CreateColumnTemplateImage(field));

                        dt.CanUserSort = false;
                        dg.Columns.Add(dt);
                    }
                }
                else
                {
                    // Binary columns are shown as images. Only Icon columns can be sorted, and
                    // they sort on the separate "[s…]" value because an image cannot be compared.
                    if (n.dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Binary)
                    {
                        DataGridTemplateColumn dt = new DataGridTemplateColumn();
                        dt.Header = n;
                        if (n.dataType == QueryDataColumnItem.CalDataType.Icon)
                        {
                            dt.CellTemplate = (System.Windows.DataTemplate)System.Windows.Markup.XamlReader.Load(this.CreateColumnTemplateIcon(field));

                            dt.CanUserSort = true;
                            // Column 2 sorts on "[s2]", which lets icon columns be ordered by a
                            // value other than the image source.
                            dt.SortMemberPath = "[s" + i.ToString() + "]";
                        }
                        else
                        {
                            dt.CellTemplate = (System.Windows.DataTemplate)System.Windows.Markup.XamlReader.Load(this.CreateColumnTemplateImage(field));
                            dt.CanUserSort = false;
                        }
                        dg.Columns.Add(dt);
                    }
                    else
                    {
                        // Every other column is a sortable text column. Its value is formatted
                        // through DataGridConverterGeneric for that column and sorted on the raw
                        // "[v…]" value.
                        DataGridTextColumn dt = new DataGridTextColumn();

                        dt.Binding = new Binding(field);


                        dt.Header = n;
                        dt.CanUserSort = true;
                        dt.Binding.Converter = new DataGridConverterGeneric(n);

                        dt.SortMemberPath = field;
                        // Numbers are right-aligned through a TextBlock element style and capped
                        // at 500 wide. Other text may grow to 1500.
                        if (n.dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Number)
                        {
                            dt.MaxWidth = 500;
                            if (dt.ElementStyle == null)
                            {
                                dt.ElementStyle = new Style();
                            }
                            dt.ElementStyle.TargetType = typeof(TextBlock);
                            dt.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                        }
                        else
                        {
                            dt.MaxWidth = 1500;
                        }

                        dg.Columns.Add(dt);
                    }
                }
                // The index must advance for every column, whatever its kind, or the "[v…]" paths
                // would drift from the query column positions.
                i++;
            }

            // Lets code holding only the grid find this instance, for example through a handler's
            // sender.
            dg.Tag = this;
            // Binding rows last means every column exists before the first LoadingRow call.
            dg.ItemsSource = queryDataList.rows;
        }

        /// <summary>
        /// Copies the rows into a new ObservableCollection in the same order. QueryDataRowItem is a
        /// reference type here, so the new collection holds the same row objects as
        /// queryDataList.rows.
        /// </summary>
        public ObservableCollection<QueryDataRowItem> GetProvidersDetails()
        {
            ObservableCollection<QueryDataRowItem> JobHistory = new ObservableCollection<QueryDataRowItem>();
            foreach (QueryDataRowItem n in queryDataList.rows)
            {
                JobHistory.Add(n);
            }

            return JobHistory;
        }


        /// <summary>
        /// Does its work once per load. With displayLoading true it clears the flag, replays
        /// LoadingRow over the recorded rows when custom formatting was seen, and collapses row
        /// groups when _collapseAllRequired is set.
        /// </summary>
        public void CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {

                if (displayLoading == true)
                {
                    // Clearing the flag before the replay matters. LoadingRow adds rows to
                    // displayRows while the flag is true, and the loop below reads Count each
                    // time, so it would keep growing the list it walks.
                    displayLoading = false;
                    // Only "_format:" rows need the replay. Cleared first so that a second replay
                    // runs only if LoadingRow sees such a row again.
                    if (displayCustomFormattingPresent == true)
                    {
                        displayCustomFormattingPresent = false;
                        for (int i = 0; i < displayRows.Count; i++)
                        {
                            DataGridRowEventArgs ea = new DataGridRowEventArgs(displayRows[i]);
                            this.LoadingRow(dg, ea);
                        }
                    }

                    if (_collapseAllRequired == true)
                    {
                        try
                        {
                            // Collapsing works only when ItemsSource is a PagedCollectionView. For
                            // any other source the cast throws, and the empty catch skips the
                            // collapse.
                            PagedCollectionView view = (PagedCollectionView)this.dg.ItemsSource;
                            foreach (CollectionViewGroup g in view.Groups)
                            {
                                this.dg.CollapseRowGroup(g, true);
                            }
                        }
                        catch
                        {
                        }
                    }

                }
            }
            catch (Exception s)
            {

                // Errors are reported with this class and method name rather than left to reach
                // the caller.
                MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + s.Message, "Error", MessageBoxButton.OK);
            }

        }
        /// <summary>
        /// Styles one row each time the grid loads it, including the replays from
        /// CurrentCellChanged. Every visual property it may change is reset first, because the same
        /// DataGridRow can be reused for another item. Later steps override earlier ones: column
        /// rules, then "_format:" commands, then total row colours.
        /// </summary>
        public void LoadingRow(object sender, DataGridRowEventArgs e)
        {

            try
            {


                QueryDataList qdl = this.queryDataList;
                int row = e.Row.GetIndex();
                bool bCellBack = false;
                bool fWeight = false;
                // Records the row for a later replay in CurrentCellChanged while the first load is
                // in progress.
                if (this.displayLoading == true)
                {
                    this.displayRows.Add(e.Row);
                }

                // These resets undo styling left from an item this row object showed earlier, such
                // as a collapsed row or a total row colour.
                e.Row.Visibility = Visibility.Visible;
                e.Row.Background = null;
                e.Row.Foreground = new SolidColorBrush(Colors.Black);
                e.Row.HorizontalAlignment = HorizontalAlignment.Left;
                e.Row.FontWeight = FontWeights.Normal;

             


                // Items that are not query rows get only the reset and no further styling.
                if ((e.Row.DataContext is QueryDataRowItem) == false)
                {
                    return;
                }
                QueryDataRowItem x = e.Row.DataContext as QueryDataRowItem;


                // handle column coloring
                for (int j = 0; j < dg.Columns.Count; j++)
                {
                    // Column rules. Each realised cell loses its old background and weight, and
                    // takes the table fore colour. It then gets the per-column negative, zero,
                    // alignment and collapse rules.
                    FrameworkElement t = dg.Columns[j].GetCellContent(e.Row);

                    // A realised cell's content sits inside a DataGridCell. When the parent is
                    // something else, the cell-level rules in the block below are skipped.
                    DependencyObject d = t.Parent;
                    DataGridCell dc = d as DataGridCell;
                    if (dc != null)
                    {
                        dc.Background = null;

                        if (this.rowCellForeColor != null)
                        {
                            dc.Foreground = this.rowCellForeColor;
                        }

                        if (dc.FontWeight != FontWeights.Normal)
                        {
                            dc.FontWeight = FontWeights.Normal;
                        }
                        // NEG - showas RED
                        if (qdl.columns[j].showAsNegAsRed == true)
                        {
                            // A value is negative here only when its text starts with "-". For
                            // example -5 turns red, while 0 and 5 keep the table colour.
                            if (x.value[j] != null)
                            {
                                if (x.value[j].ToString().StartsWith("-"))
                                {
                                    dc.Foreground = new SolidColorBrush(Colors.Red);
                                }
                            }
                        }

                        // hide zeros
                        if (qdl.columns[j].hideZeros == true)
                        {
                            // Only a null value or the exact text "0" is blanked. Values such as
                            // "0.00" stay visible. Content that is not a TextBlock throws inside
                            // the try and is left as it is.
                            if (x.value[j] == null || x.value[j].ToString().Equals("0"))
                            {
                                try
                                {
                                    TextBlock d1 = t as TextBlock;
                                    d1.Text = "";
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    // An override containing "right", in any case, right-aligns the cell. Other
                    // values leave its alignment unchanged.
                    if (qdl.columns[j].columnAlignOveride.Length > 0)
                    {
                        string v = qdl.columns[j].columnAlignOveride;
                        if (v.ToLower().Contains("right") == true)
                        {
                            dc.HorizontalAlignment = HorizontalAlignment.Right;
                        }
                    }
                    // Collapsing is applied to the column as a whole, so loading any row hides it
                    // for every row.
                    if (qdl.columns[j].columnCollapse == true)
                    {
                        dg.Columns[j].Visibility = Visibility.Collapsed;
                    }
                }


                // Row category text can carry formatting commands. Each one follows a "_format:"
                // marker and has the form name[first,last]=value, with first and last as 1-based
                // inclusive column numbers.
                if (x.category.Length > 0)
                {
                    #region cells
                    if (x.category.Contains("_format:"))
                    {
                        this.displayCustomFormattingPresent = true;
                        // Example: "a_format:bcolor[1,2]=Red_format:fweight[0,0]=bold" becomes the
                        // segments "a", "bcolor[1,2]=Red" and "fweight[0,0]=bold". The leading "a"
                        // has no column block and no effect.
                        string formatting = x.category.Replace("_format:", "|");
                        foreach (string fmtSegment in formatting.Split('|'))
                        {
                            string f = fmtSegment.Trim();
                            if (f.Length > 0)
                            {
                                // -1 means the segment had no valid [first,last] block, which
                                // limits it to the rowvisible= command.
                                int colStart = -1;
                                int colFinish = -1;
                                string prefix;
                                string value;
                                if (Library.FindBlock("[", "]", ref f, out prefix, out value) == true)
                                {
                                    // The block must hold exactly two numbers. Any other count
                                    // skips the whole segment.
                                    string[] ss = value.Split(',');
                                    if (ss.Length != 2)
                                    {
                                        // ignore due to wrongly defined formatting options
                                        continue;
                                    }
                                    colStart = Library.ValInt(ss[0]);
                                    colFinish = Library.ValInt(ss[1]);
                                    // 0 or less for first means column 1. For last, 0, less, or a
                                    // value beyond the column count means the last column. With 5
                                    // columns, [0,0] becomes 1 to 5, the whole row.
                                    if (colStart <= 0)
                                    {
                                        colStart = 1;
                                    }
                                    if (colFinish <= 0 || colFinish > dg.Columns.Count)
                                    {
                                        colFinish = dg.Columns.Count;
                                    }
                                }

                                // "rowvisible=false", in any case, hides the row, and any other
                                // rowvisible= value shows it. This runs whether or not a column
                                // block was found.
                                if (f.StartsWith("rowvisible="))
                                {
                                    if (f.Equals("rowvisible=false", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        e.Row.Visibility = Visibility.Collapsed;
                                    }
                                    else
                                    {
                                        e.Row.Visibility = Visibility.Visible;
                                    }

                                }
                                else
                                {
                                    // Colour commands take the brush from the text after "=";
                                    // yellow stays as the brush if that colour text does not
                                    // change it. A colour command with no "=" is skipped.
                                    Brush bKolor = new SolidColorBrush(Colors.Yellow);
                                    if (f.StartsWith("fcolor[") == true || f.StartsWith("bcolor[") == true)
                                    {
                                        int start = f.IndexOf("=");
                                        if (start <= 0)
                                        {
                                            continue; // ignore due to wrongly defined formatting options
                                        }
                                        bKolor = Library.ValColorBrush(Library.MidZ(f, start + 1, 100));
                                    }
                                    // Commands covering every column are applied to the row. Any
                                    // narrower span is applied cell by cell in the loop below.
                                    if (colStart != -1)
                                    {
                                        bool full = false;
                                        // Only a span of exactly 1 to the column count counts as
                                        // the whole row. Here fcolor, bcolor, fweight and
                                        // rowvisible change the row itself, and colalign is passed
                                        // to the per-cell loop. Other commands leave full set, so
                                        // the per-cell loop is skipped for them.
                                        if (colStart == 1 && colFinish == dg.Columns.Count)
                                        {
                                            full = true;
                                            if (f.StartsWith("fcolor[") == true)
                                            {
                                                e.Row.Foreground = bKolor;
                                            }
                                            else if (f.StartsWith("bcolor[") == true)
                                            {
                                                e.Row.Background = bKolor;
                                                // bCellBack stops the total row colours further down
                                                // from replacing a background set by a command.
                                                bCellBack = true;
                                            }
                                            else if (f.StartsWith("fweight[") == true)
                                            {
                                                fWeight = true;
                                                if (f.ToLower().Contains("extrabold") == true)
                                                {
                                                    e.Row.FontWeight = FontWeights.ExtraBold;
                                                }
                                                else if (f.ToLower().Contains("bold") == true)
                                                {
                                                    e.Row.FontWeight = FontWeights.Bold;
                                                }
                                                else if (f.ToLower().Contains("normal") == true)
                                                {
                                                    e.Row.FontWeight = FontWeights.Normal;
                                                }

                                            }

                                            else if (f.StartsWith("colalign[") == true)
                                            {
                                                // Alignment has no row-level form, so clearing full
                                                // sends colalign through the per-cell loop over all
                                                // columns.
                                                full = false; // just get out
                                            }
                                            else if (f.StartsWith("rowvisible") == true)
                                            {
                                                if (f.ToLower().Contains("false") == true)
                                                {
                                                    e.Row.Visibility = Visibility.Collapsed;
                                                }
                                                else
                                                {
                                                    e.Row.Visibility = Visibility.Visible;
                                                }

                                            }
                                        }

                                        if (full == false)
                                        {
                                            // Column numbers are 1-based and inclusive, so [2,3]
                                            // visits indexes 1 and 2. Each continue in the loop
                                            // moves to the next column of the same segment, not to
                                            // the next segment.
                                            for (int i = colStart - 1; i < colFinish; i++)
                                            {
                                                // colvisible hides or shows whole grid columns for
                                                // every row, even though it is read from one row's
                                                // category.
                                                if (f.StartsWith("colvisible") == true)
                                                {
                                                    if (f.ToLower().Contains("false") == true)
                                                    {
                                                        dg.Columns[i].Visibility = Visibility.Collapsed;
                                                    }
                                                    else
                                                    {
                                                        dg.Columns[i].Visibility = Visibility.Visible;
                                                    }

                                                }
                                                else
                                                {
                                                    // Cell-level commands need the realised
                                                    // DataGridCell. A command handled there ends with
                                                    // continue, and the rest go on to the TextBlock
                                                    // commands.
                                                    FrameworkElement ele = dg.Columns[i].GetCellContent(e.Row);

                                                    DependencyObject d = ele.Parent;
                                                    DataGridCell dc = d as DataGridCell;
                                                    if (dc != null)
                                                    {
                                                        if (f.StartsWith("bcolor[") == true)
                                                        {
                                                            dc.Background = bKolor;
                                                            bCellBack = true;
                                                            // Background and fore colour use the brush parsed
                                                            // earlier. fweight checks "extrabold" before "bold",
                                                            // because "extrabold" also contains "bold".
                                                            continue;
                                                        }
                                                        if (f.StartsWith("fcolor[") == true)
                                                        {
                                                            dc.Foreground = bKolor;
                                                            continue;
                                                        }
                                                        if (f.StartsWith("fweight[") == true)
                                                        {
                                                            fWeight = true;
                                                            if (f.ToLower().Contains("extrabold") == true)
                                                            {
                                                                dc.FontWeight = FontWeights.ExtraBold;
                                                                continue;
                                                            }
                                                            if (f.ToLower().Contains("bold") == true)
                                                            {
                                                                dc.FontWeight = FontWeights.Bold;
                                                                continue;
                                                            }
                                                            if (f.ToLower().Contains("normal") == true)
                                                            {
                                                                dc.FontWeight = FontWeights.Normal;
                                                                continue;
                                                            }
                                                            continue;
                                                        }
                                                        if (f.StartsWith("colalign[") == true)
                                                        {
                                                            if (f.ToLower().Contains("right") == true)
                                                            {
                                                                dc.HorizontalAlignment = HorizontalAlignment.Right;
                                                                continue;
                                                            }
                                                            if (f.ToLower().Contains("left") == true)
                                                            {
                                                                dc.HorizontalAlignment = HorizontalAlignment.Left;
                                                                continue;
                                                            }
                                                            if (f.ToLower().Contains("center") == true)
                                                            {
                                                                dc.HorizontalAlignment = HorizontalAlignment.Center;
                                                                continue;
                                                            }
                                                            continue;
                                                        }
                                                        // "fsize[1,1]=10pt" loses "pt", leaving "=10", and
                                                        // the cell size becomes 10 * 1.3 = 13. A parse
                                                        // failure or a missing "=" skips that column.
                                                        if (f.StartsWith("fsize") == true)
                                                        {
                                                            try
                                                            {
                                                                // f is reassigned here, so later columns of the same
                                                                // segment read the already stripped text.
                                                                f = f.Replace("pt", "").Replace("px", "");
                                                                int start = f.IndexOf("=");
                                                                if (start <= 0)
                                                                {
                                                                    continue; // ignore due to wrongly defined formatting options
                                                                }
                                                                double z = Library.ValDouble(Library.MidZ(f, start + 1, 100));
                                                                dc.FontSize = z * 1.3;
                                                                continue;
                                                            }
                                                            catch
                                                            {
                                                                continue;
                                                            }
                                                        }
                                                        // lstyle commands are accepted and have no effect.
                                                        if (f.StartsWith("lstyle") == true)
                                                        {
                                                            continue;

                                                        }

                                                    }

                                                    // clear and coltext change only text cells. coltext
                                                    // shows the text after "=", so "coltext[2,2]=n/a"
                                                    // puts "n/a" in column 2.
                                                    if (ele is TextBlock)
                                                    {
                                                        TextBlock ele1 = ele as TextBlock;
                                                        if (f.StartsWith("clear[") == true)
                                                        {
                                                            ele1.Text = "";
                                                        }
                                                        else if (f.StartsWith("coltext[") == true)
                                                        {
                                                            int start = f.IndexOf("=");
                                                            ele1.Text = Library.MidZ(f, start + 1, 1000);
                                                        }


                                                    }

                                                }
                                            }
                                        }
                                    }


                                }
                            }
                        }



                    }
                    #endregion
                }
                #region "total rows"
                // Total rows take the colour of their level unless a "_format:" command has
                // already set a background. Their cells also become extra bold and lose "<null>"
                // text.
                if (x.IsTotalRow() == true)
                {
                    if (bCellBack == false)
                    {
                        // Level 0 or less is the grand total, and 1 to 5 pick a subtotal pair. A
                        // level above 5 keeps whatever colours the earlier steps left.
                        int level = x.TotalLevel();
                        if (level <= 0)
                        {
                            e.Row.Background = this.totalRowBackColor;
                            e.Row.Foreground = this.totalRowForeColor;


                        }
                        else
                        {
                            if (level == 1)
                            {
                                e.Row.Background = this.subTotalRowBackColor1;
                                e.Row.Foreground = this.subTotalRowForeColor1;
                            }
                            else if (level == 2)
                            {
                                e.Row.Background = this.subTotalRowBackColor2;
                                e.Row.Foreground = this.subTotalRowForeColor2;
                            }
                            else if (level == 3)
                            {
                                e.Row.Background = this.subTotalRowBackColor3;
                                e.Row.Foreground = this.subTotalRowForeColor3;
                            }
                            else if (level == 4)
                            {
                                e.Row.Background = this.subTotalRowBackColor4;
                                e.Row.Foreground = this.subTotalRowForeColor4;
                            }
                            else if (level == 5)
                            {
                                e.Row.Background = this.subTotalRowBackColor5;
                                e.Row.Foreground = this.subTotalRowForeColor5;
                            }
                        }
                    }

                    for (int j = 0; j < dg.Columns.Count; j++)
                    {
                        FrameworkElement t = dg.Columns[j].GetCellContent(e.Row);

                        DependencyObject d = t.Parent;
                        DataGridCell dc = d as DataGridCell;
                        if (dc != null)
                        {
                            // Cells become extra bold unless an fweight command has already set a
                            // weight for this row.
                            if (fWeight == false)
                            {
                                dc.FontWeight = FontWeights.ExtraBold;
                            }
                        }

                        if (t is TextBlock)
                        {
                            TextBlock txt = t as TextBlock;
                            // Text cells that show the literal "<null>" are emptied, so total rows
                            // show a blank instead of that marker.
                            if (txt.Text.Equals("<null>") == true)
                            {
                                txt.Text = "";
                            }


                        }

                    }
                }
                #endregion



            }
            catch (Exception s)
            {

                // Any failure while styling a row stops the remaining steps for that row and is
                // shown to the user with the class and method name.
                MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + s.Message, "Error", MessageBoxButton.OK);
            }
        }


    }
}
