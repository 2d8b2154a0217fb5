/*
 * Turns a query result into an Xceed data grid. The constructor wraps each result row in a
 * QueryResultGridRow and builds a DataGridCollectionView with one "value[n]" item property per
 * shown column. It registers sum, average or count stat functions for totalled columns and binds
 * the view to the grid. A second pass over the same columns, after columns are auto-created, looks
 * each column up by that path and attaches number, date, link, HTML or icon cell template
 * selectors. On request, a XAML resource dictionary is assembled as text, loaded and merged into
 * the application resources; the group footer configuration and a fixed grand-total footer are
 * then pulled from there onto the grid. Every column walk must use the same indexing and filters,
 * because the names "value[n]", "group_n" and "total_n" are what tie the passes together.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using galrarix.Wpf.Windows.Library;
using galrarix.Wpf.Windows.Library.XceedDataGrid;
using galrarix.Query.Data;
using galrarix.Query.Command;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Stats;
using Xceed.Wpf.DataGrid.Views;
using galrarix.Schema.Field;


namespace galrarix.Wpf.Windows.QueryReport
{
    /// <summary>
    /// Builds the Xceed view for one query result: one item property per visible column, optional
    /// sum, average or count functions, per-type cell templates, and, on request, group and
    /// grand-total stat rows.
    /// </summary>
    public class QueryResultGrid
    {
        /// <summary>
        /// The collection view built by the constructor over the wrapped rows. Its item properties
        /// decide which columns the grid can create, and its stat functions hold the group and
        /// grand totals that the footer cells read by result name.
        /// </summary>
        public DataGridCollectionView view;
        // Define the result set
        public galrarix.Query.Data.Results _rs;
        public galrarix.Query.Command.Item _queryItem;
        /// <summary>
        /// The grid passed to the constructor, kept so the stat-row builder can attach footers and
        /// the group configuration to it.
        /// </summary>
        DataGridControl dg;
        /// <summary>
        /// Holds one wrapper per result row, in the same order as the result set; the view is built
        /// over this collection.
        /// </summary>
        ObservableCollection<QueryResultGridRow> _observeCollection = new ObservableCollection<QueryResultGridRow>();

        public System.Windows.Application _applicationCurrent;
        // The stat dictionary last merged into the application resources, taken out when the next grid merges its own.
        static ResourceDictionary _resDictionaryMerged;

        /// <summary>
        /// Every step runs inside one try block, so a failure part way leaves the grid half
        /// configured and only logs the message.
        /// </summary>
        public QueryResultGrid(galrarix.Query.Command.Item queryItem, galrarix.Query.Data.Results rs, DataGridControl dg, Boolean createStatRows)
        {
            try
            {
                // The fields are set first because the stat-row builder, called at the end, reads
                // the result columns from _rs and attaches its footers through dg.
                _rs = rs;
                this.dg = dg;
                _queryItem = queryItem;

                // Only one row can be selected at a time, and keyboard navigation moves between
                // whole items rather than single cells.
                dg.SelectionMode = System.Windows.Controls.SelectionMode.Single;
                dg.NavigationBehavior = Xceed.Wpf.DataGrid.NavigationBehavior.CurrentItem;
                // Load the table with raw data only               

                for (int indexRow = 0; indexRow < _rs.row.items.Count; indexRow++)
                {
                    // Each result row is wrapped in turn; the "value[n]" property paths built
                    // below are read against these wrapper objects. With no rows the view is
                    // simply empty, but properties, stat functions and footers are still set up
                    // from the columns.
                    QueryResultGridRow resRow = new QueryResultGridRow(_rs.row.items[indexRow]);
                    _observeCollection.Add(resRow);
                }

                // Associate it to a View
                view = new DataGridCollectionView(_observeCollection);
                // Cleared so only the properties added below exist; the view would otherwise infer
                // properties from the row type.
                view.ItemProperties.Clear();

                // Used only for its type, so the properties below start as typeof(string).
                string dummyString = "";
                Int32 indexCol = 0;
                Xceed.Wpf.DataGrid.DataGridItemProperty item;
                // Walks every result column once, hidden ones included. An empty column list
                // yields no item properties, so the grid auto-creates no columns.
                foreach (galrarix.Query.Data.ColumnItem col in _rs.column.items)
                {
                    // The property name indexes the row's value array by the column's position
                    // among all result columns, hidden ones included, so it must be built before
                    // the hidden check.
                    string definition = "value[" + indexCol.ToString() + "]";
                    // Incremented before the stat names are built, so stat result names are
                    // one-based: column 0 gives "value[0]" with "total_1" and "group_1". The
                    // stat-row builder increments the same way and must keep matching.
                    indexCol++;
                    // A hidden column gets no property and no stat function, but indexCol has
                    // already advanced. For example, with columns A, B (hidden) and C, column C
                    // becomes "value[2]" with "total_3" and "group_3".
                    if (!col.hidden)
                    {
                        // A Drilldown column captioned "Drilldown" in any letter case gets no grid
                        // property, so it is never shown.
                        if (!(col.dataType == galrarix.Schema.Field.CalDataType.Drilldown && col.caption.Equals("Drilldown", StringComparison.OrdinalIgnoreCase)))
                        {
                            // Defaults to string; types not listed in the switch keep it.
                            item = new Xceed.Wpf.DataGrid.DataGridItemProperty(definition, dummyString.GetType());
                            // Sets the property type the grid uses for the column. The five
                            // binary-like types map to a byte array, Date and DateTime both map to
                            // DateTime, the three money-like types map to decimal, and Integer
                            // maps to int.
                            switch (col.dataType)
                            {
                                case galrarix.Schema.Field.CalDataType.BINARY:
                                case galrarix.Schema.Field.CalDataType.IMAGE:
                                case galrarix.Schema.Field.CalDataType.BLOB:
                                case galrarix.Schema.Field.CalDataType.PICTURE:
                                case galrarix.Schema.Field.CalDataType.GRAPHIC:
                                    item.DataType = typeof(Byte[]);
                                    break;
                                case galrarix.Schema.Field.CalDataType.Date:
                                    // DateTime.Now.GetType() is typeof(DateTime); the current time
                                    // itself is not used.
                                    item.DataType = DateTime.Now.GetType();
                                    break;
                                case galrarix.Schema.Field.CalDataType.DateTime:
                                    item.DataType = DateTime.Now.GetType();
                                    break;
                                case galrarix.Schema.Field.CalDataType.Currency:
                                    // Only the type of the default value is used, which is
                                    // typeof(decimal); the same holds for the two decimal cases
                                    // and the int case below.
                                    decimal tt = new decimal();
                                    item.DataType = tt.GetType();
                                    break;
                                case galrarix.Schema.Field.CalDataType.Decimal:
                                    decimal dok = new decimal();
                                    item.DataType = dok.GetType();
                                    break;
                                case galrarix.Schema.Field.CalDataType.Percentage:
                                    decimal per = new decimal();
                                    item.DataType = per.GetType();
                                    break;
                                case galrarix.Schema.Field.CalDataType.Integer:
                                    int i = new int();
                                    item.DataType = i.GetType();
                                    break;
                                // Char falls through to the string type set at construction, as
                                // does every data type with no case here.
                                case galrarix.Schema.Field.CalDataType.Char:                                    
                                    break;
                                default:
                                    break;
                            }

                            // The caption becomes the column header text of the auto-created
                            // column.
                            item.Title = col.caption;
                            // The property is added before the stat functions for it are
                            // registered.
                            view.ItemProperties.Add(item);

                            StatFunction fn;
                            // Each stat is registered twice under separate names, one read by the
                            // grand-total footer and one by the group footers.
                            switch (col.showTotal)
                            {
                                // Only Total, Average and All register functions; any other
                                // showTotal value leaves the column without totals. The stat-row
                                // builder lists the same three values, so it adds footer cells for
                                // exactly these columns.
                                case OutputShowTotal.Total:                                    
                                    // A second SumFunction instance is created below, rather than
                                    // reusing this one, so each result name has its own function
                                    // object.
                                    fn = new SumFunction();
                                    fn.SourcePropertyName = definition;
                                    fn.ResultPropertyName = "total_" + indexCol.ToString();
                                    view.StatFunctions.Add(fn);
                                    fn = new SumFunction();
                                    fn.SourcePropertyName = definition;
                                    fn.ResultPropertyName = "group_" + indexCol.ToString();
                                    view.StatFunctions.Add(fn);
                                    break;
                                case OutputShowTotal.Average:
                                    AverageFunction avg;
                                    avg = new AverageFunction();
                                    avg.SourcePropertyName = definition;
                                    avg.ResultPropertyName = "total_" + indexCol.ToString();
                                    view.StatFunctions.Add(avg);
                                    avg = new AverageFunction();
                                    avg.SourcePropertyName = definition;
                                    avg.ResultPropertyName = "group_" + indexCol.ToString();
                                    view.StatFunctions.Add(avg);
                                    break;
                                // "All" registers a count, not a sum or average.
                                case OutputShowTotal.All:
                                    CountFunction cou = new CountFunction();
                                    cou.SourcePropertyName = definition;
                                    cou.ResultPropertyName = "total_" + indexCol.ToString();
                                    view.StatFunctions.Add(cou);
                                    cou = new CountFunction();
                                    cou.SourcePropertyName = definition;
                                    cou.ResultPropertyName = "group_" + indexCol.ToString();
                                    view.StatFunctions.Add(cou);
                                    break;
                            }
                        }
                    }

                }

                // Columns are auto-created from the item properties, so the dg.Columns lookups
                // below only find columns for properties added above.
                dg.AutoCreateColumns = true;
                // Binding the view makes the grid auto-create one column per item property, named
                // by its "value[n]" path. The template lookups below expect those columns to exist
                // right after this assignment.
                dg.ItemsSource = view;

                // Starts at -1 so the first column gets index 0 after the increment at the top of
                // the loop.
                int index = -1;
                // Must walk the columns in the same order and apply the same hidden and Drilldown
                // filters as the first loop, or the "value[n]" keys would not match an existing
                // column.
                foreach (galrarix.Query.Data.ColumnItem col in _rs.column.items)
                {
                    // Incremented before the hidden check, just as indexCol is in the first loop,
                    // so hidden columns still use up an index.
                    index++;
                    // Zero-based like the first loop, because index starts at -1 and is
                    // incremented first.
                    string target = "value[" + index.ToString() + "]";
                    if (!col.hidden)
                    {
                        if (!(col.dataType == galrarix.Schema.Field.CalDataType.Drilldown && col.caption.Equals("Drilldown", StringComparison.OrdinalIgnoreCase)))
                        {
                            // BINARY and Char keep the grid's default cell templates, as do IMAGE,
                            // BLOB, PICTURE, GRAPHIC and every other type with no case here.
                            switch (col.dataType)
                            {
                                case galrarix.Schema.Field.CalDataType.BINARY:
                                    // Graphics column type
                                    break;
                                case galrarix.Schema.Field.CalDataType.Char:
                                    break;
                                case galrarix.Schema.Field.CalDataType.Currency:
                                    // The number selector is created with the currency category
                                    // whether or not a format exists. The nested checks below
                                    // guard each null before fNumber is read, and they apply a
                                    // custom mask only when that format reports itself active.
                                    dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber(galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber.Category.NumCurrency);
                                    if (col.format != null)
                                        if (col.format.fNumber != null)
                                            if (col.format.fNumber.Active())
                                            {
                                                // The selector assigned just above is read back
                                                // through the column and cast, so the settings below
                                                // go onto that same instance.
                                                galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber t = (dg.Columns[target].CellContentTemplateSelector as galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber);
                                                // "€ #,##0.00;€(#,##0.00)"
                                                t.formatMask = col.format.fNumber.GetFormatBuffer(true);
                                                // The negative-in-red flag is copied from the
                                                // column's number format onto the selector.
                                                t.showNegAsRed = col.format.fNumber.showNegAsRed;
                                                // A "." decimal separator with a thousands separator
                                                // ending in "." sets the reversed-separator flag on
                                                // the template selector.
                                                if (col.format.fNumber.decSep.Equals(".") && col.format.fNumber.thoSep.EndsWith("."))
                                                    t.numberSepDecReversed = true;
                                            }
                                    break;
                                case galrarix.Schema.Field.CalDataType.Decimal:
                                    // The same pattern as the currency case, with the decimal
                                    // category; the format settings apply only when an active
                                    // number format is present.
                                    dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber(galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber.Category.NumDecimal);
                                    if (col.format != null)
                                        if (col.format.fNumber != null)
                                            if (col.format.fNumber.Active())
                                            {
                                                galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber t = (dg.Columns[target].CellContentTemplateSelector as galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber);
                                                // "€ #,##0.00;€(#,##0.00)"
                                                t.formatMask = col.format.fNumber.GetFormatBuffer(true);
                                                t.showNegAsRed = col.format.fNumber.showNegAsRed;
                                                if (col.format.fNumber.decSep.Equals(".") && col.format.fNumber.thoSep.EndsWith("."))
                                                    t.numberSepDecReversed = true;
                                            }
                                    break;
                                case galrarix.Schema.Field.CalDataType.Integer:
                                    // The same pattern, with the integer category.
                                    dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber(galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber.Category.NumInteger);
                                    if (col.format != null)
                                        if (col.format.fNumber != null)
                                            if (col.format.fNumber.Active())
                                            {
                                                galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber t = (dg.Columns[target].CellContentTemplateSelector as galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber);
                                                // "€ #,##0.00;€(#,##0.00)"
                                                t.formatMask = col.format.fNumber.GetFormatBuffer(true);
                                                t.showNegAsRed = col.format.fNumber.showNegAsRed;
                                                if (col.format.fNumber.decSep.Equals(".") && col.format.fNumber.thoSep.EndsWith("."))
                                                    t.numberSepDecReversed = true;
                                            }
                                    break;
                                case galrarix.Schema.Field.CalDataType.Percentage:
                                    // The same pattern, with the percent category.
                                    dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber(galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber.Category.NumPercent);
                                    if (col.format != null)
                                        if (col.format.fNumber != null)
                                            if (col.format.fNumber.Active())
                                            {
                                                galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber t = (dg.Columns[target].CellContentTemplateSelector as galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorNumber);
                                                // "€ #,##0.00;€(#,##0.00)"
                                                t.formatMask = col.format.fNumber.GetFormatBuffer(true);
                                                t.showNegAsRed = col.format.fNumber.showNegAsRed;
                                                if (col.format.fNumber.decSep.Equals(".") && col.format.fNumber.thoSep.EndsWith("."))
                                                    t.numberSepDecReversed = true;
                                            }
                                    break;
                                // Date and DateTime columns get a date selector only when an
                                // active date format exists; otherwise they keep the grid's
                                // default template.
                                case galrarix.Schema.Field.CalDataType.Date:
                                    if (col.format != null)
                                        if (col.format.fDate != null)
                                            if (col.format.fDate.Active())
                                            {
                                                // The date format is wrapped as a composite format
                                                // string, for example "dd/MM/yyyy" becomes
                                                // "{0:dd/MM/yyyy}". Without an active date format
                                                // the column keeps the default template.
                                                dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorDate("{0:" + col.format.fDate.format + "}");
                                            }
                                    break;
                                case galrarix.Schema.Field.CalDataType.DateTime:
                                    if (col.format != null)
                                        if (col.format.fDate != null)
                                            if (col.format.fDate.Active())
                                            {
                                                // The same composite format wrapping as the Date
                                                // case.
                                                dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorDate("{0:" + col.format.fDate.format + "}");
                                            }
                                    break;
                                case galrarix.Schema.Field.CalDataType.Drilldown:
                                    // This is reached only for Drilldown columns whose caption is
                                    // not "Drilldown", because columns with that caption were
                                    // never given a grid column.
                                    dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorUrlLink();
                                    break;
                                case galrarix.Schema.Field.CalDataType.HTML:
                                    // HTML columns render through the HTML template selector, and
                                    // their property type stays string.
                                    dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorHtml();
                                    break;
                                case galrarix.Schema.Field.CalDataType.Icon:
                                    // Icon columns render through the icon template selector, and
                                    // their property type stays string.
                                    dg.Columns[target].CellContentTemplateSelector = new galrarix.Wpf.Windows.Library.XceedDataGrid.TemplateSelectorIcon();
                                    break;
                            }
                        }
                    }

                }

                // Stat functions were registered above whether or not this is true; this only
                // controls whether footer rows display them.
                if (createStatRows)
                {
                    // Runs last because it attaches footers to dg.View and reads the same result
                    // columns; any exception before this point skips it.
                    Create_ResourceDictionary_For_Stat_Functions_TableView();
                }
            }
            catch (Exception e)
            {
                // Logs the full type name and method name together with the exception message
                // only. In the constructor the method name is ".ctor", which gives
                // "galrarix.Wpf.Windows.QueryReport.QueryResultGrid..ctor".
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Builds XAML text for the stat cell style, a group footer configuration and a fixed
        /// grand-total footer, loads it, and attaches the parts to the grid.
        /// </summary>
        private void Create_ResourceDictionary_For_Stat_Functions_TableView()
        {
            // An exception while building or loading the XAML ends up in the outer catch below and
            // is logged. Only the merge and attach steps are guarded separately.
            try
            {
                // The dictionary declares the WPF presentation and XAML namespaces, plus the Xceed
                // grid namespace under the prefix xcdg that every element below uses.
                string xaml = "<ResourceDictionary" +
                   " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"" +
                   " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"" +
                   " xmlns:xcdg=\"http://schemas.xceed.com/wpf/xaml/datagrid\">";
                // The keyed cell style comes first in the dictionary, because the StaticResource
                // references to it further down resolve only when it is defined earlier in the
                // same XAML.
                xaml += "<Style x:Key=\"tableViewTotalStatCellStyle\" TargetType=\"xcdg:StatCell\">";
                // Borders take their brush from the grid's horizontal grid line brush, read
                // through the attached DataGridContext.
                xaml += "<Setter Property=\"BorderBrush\" Value=\"{Binding RelativeSource={RelativeSource Self}, Path=(xcdg:DataGridControl.DataGridContext).HorizontalGridLineBrush}\"/>";
                xaml += "<Setter Property=\"Template\">";
                xaml += "<Setter.Value>";
                xaml += "<ControlTemplate TargetType=\"xcdg:StatCell\">";
                xaml += "<Border Background=\"{TemplateBinding Background}\" BorderBrush=\"{TemplateBinding BorderBrush}\" BorderThickness=\"{TemplateBinding BorderThickness}\" Padding=\"{TemplateBinding Padding}\">";
                xaml += "<StackPanel>";
                // This inner border draws a one-pixel rule above the stat value; the triggers
                // below change it by name.
                xaml += "<Border x:Name=\"totalBorder\" BorderBrush=\"{TemplateBinding BorderBrush}\" BorderThickness=\"0,1,0,0\"/>";
                // Stat values are right-aligned inside the cell regardless of the alignment
                // attribute set on each cell.
                xaml += "<ContentPresenter Content=\"{xcdg:CellContentBinding}\" ContentTemplate=\"{TemplateBinding ContentTemplate}\" ContentTemplateSelector=\"{TemplateBinding ContentTemplateSelector}\" HorizontalAlignment=\"Right\" VerticalAlignment=\"{TemplateBinding VerticalContentAlignment}\" />";
                xaml += "</StackPanel>";
                xaml += "</Border>";
                xaml += "<ControlTemplate.Triggers>";
                // Hides a stat cell whose column is not visible.
                xaml += "<DataTrigger Binding=\"{Binding RelativeSource={RelativeSource Self}, Path=ParentColumn.Visible}\" Value=\"False\">";
                xaml += "<Setter Property=\"Visibility\" Value=\"Collapsed\"/>";
                xaml += "</DataTrigger>";
                // Group level -1 marks the grand-total footer, which gets a bottom rule as well as
                // the top one.
                xaml += "<Trigger Property=\"xcdg:GroupLevelIndicatorPane.GroupLevel\" Value=\"-1\">";
                xaml += "<Setter TargetName=\"totalBorder\" Property=\"BorderThickness\" Value=\"0,1,0,1\"/>";
                xaml += "<Setter TargetName=\"totalBorder\" Property=\"Padding\" Value=\"0,2,0,0\"/>";
                xaml += "</Trigger>";
                // A stat cell with no content loses its rule entirely, so empty footer cells show
                // no line.
                xaml += "<Trigger Property=\"HasContent\" Value=\"False\">";
                xaml += "<Setter TargetName=\"totalBorder\" Property=\"BorderThickness\" Value=\"0\"/>";
                xaml += "</Trigger>";
                xaml += "</ControlTemplate.Triggers>";
                xaml += "</ControlTemplate>";
                xaml += "</Setter.Value>";
                xaml += "</Setter>";
                xaml += "</Style>";

                // Keyed group configuration whose single footer template is a stat row showing the
                // "group_n" results for each group.
                xaml += "<xcdg:GroupConfiguration x:Key=\"tableViewGroupConfiguration1\">";
                xaml += "<xcdg:GroupConfiguration.Footers>";
                // The footer stays visible even when its group is collapsed.
                xaml += "<xcdg:GroupHeaderFooterItemTemplate VisibleWhenCollapsed=\"True\">";
                xaml += "<DataTemplate>";
                // The loop below fills this stat row with one cell per shown totalled column.
                xaml += "<xcdg:StatRow>";

                // Starts at 0 and increments before use, so the names give "group_1" for column 0,
                // matching the one-based names registered in the constructor.
                int index = 0;
                // The group footer cells are built by a walk over the same result columns as the
                // constructor.
                foreach (galrarix.Query.Data.ColumnItem col in _rs.column.items)
                {
                    string definition = "value[" + index.ToString() + "]";
                    index++;
                    // Unlike the constructor, this does not skip the Drilldown column; a shown
                    // Drilldown column with a total still gets a stat cell here.
                    if (!col.hidden)
                    {
                        // Only the three showTotal values that registered stat functions produce a
                        // cell; other columns get no footer cell.
                        switch (col.showTotal)
                        {
                            case OutputShowTotal.Total:
                            case OutputShowTotal.Average:
                            case OutputShowTotal.All:

                                // Stays empty for non-numeric types, so their cells carry only the
                                // field name, the result name and the style.
                                string expression = "";
                                switch (col.dataType)
                                {
                                    case galrarix.Schema.Field.CalDataType.Currency:
                                        if (col.format != null && col.format.fNumber != null && col.format.fNumber.Active())
                                        {
                                            // "€ #,##0.00;€(#,##0.00)"
                                            expression = " ResultConverterParameter = \"[" + col.format.fNumber.GetFormatBuffer(false) + "]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        else
                                        {
                                            // The default for currency group totals, set together
                                            // with right alignment.
                                            expression = " ResultConverterParameter = \"[n2]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Decimal:
                                        if (col.format != null && col.format.fNumber != null && col.format.fNumber.Active())
                                        {
                                            expression = " ResultConverterParameter = \"[" + col.format.fNumber.GetFormatBuffer(false) + "]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        else
                                        {
                                            // With no active format, decimal and integer cells
                                            // omit the alignment attribute and rely on the
                                            // right-aligned presenter in the shared style.
                                            expression = " ResultConverterParameter = \"[#,##0.00]\"";
                                        }
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Integer:
                                        if (col.format != null && col.format.fNumber != null && col.format.fNumber.Active())
                                        {
                                            expression = " ResultConverterParameter = \"[" + col.format.fNumber.GetFormatBuffer(false) + "]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        else
                                        {
                                            expression = " ResultConverterParameter = \"[#,##0]\"";
                                        }
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Percentage:
                                        if (col.format != null && col.format.fNumber != null && col.format.fNumber.Active())
                                        {
                                            expression = " ResultConverterParameter = \"[" + col.format.fNumber.GetFormatBuffer(false) + "]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        else
                                        {
                                            // With no active format, a percentage total shows with
                                            // an "(avg)" label even when it is a sum or a count.
                                            expression = " ResultConverterParameter = \"(avg) [0.0%]\"";
                                        }
                                        
                                        break;
                                    case galrarix.Schema.Field.CalDataType.BINARY:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Char:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Date:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.DateTime:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Drilldown:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.HTML:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Icon:
                                        break;
                                    default:
                                        break;
                                }

                                // The CRLF only affects the XAML text.
                                xaml +=
                                    "<xcdg:StatCell FieldName=\"" + definition + "\" ResultPropertyName=\"group_" + index.ToString() + "\" " + expression + " Style=\"{StaticResource tableViewTotalStatCellStyle}\"/>\r\n";
                                break;
                        }
                    }
                }

                // These closing tags must mirror the opens from the GroupConfiguration down to the
                // StatRow, or the load below throws.
                xaml += "</xcdg:StatRow>";
                xaml += "</DataTemplate>";
                xaml += "</xcdg:GroupHeaderFooterItemTemplate>";
                xaml += "</xcdg:GroupConfiguration.Footers>";
                xaml += "</xcdg:GroupConfiguration>";

                // Keyed template for the grand-total row, which is attached to the grid as a fixed
                // footer.
                xaml += "<DataTemplate x:Key=\"tableViewFixedFooter1\">";
                xaml += "<xcdg:StatRow>";
                xaml += "<xcdg:StatRow.Resources>";
                // An implicit style for all stat cells in the fixed footer, based on the shared
                // total style.
                xaml += "<Style TargetType=\"xcdg:StatCell\" BasedOn=\"{StaticResource tableViewTotalStatCellStyle}\"/>";
                xaml += "</xcdg:StatRow.Resources>";

                // Reset so the second walk produces the same one-based names as the first, here
                // with the "total_" prefix.
                index = 0;
                foreach (galrarix.Query.Data.ColumnItem col in _rs.column.items)
                {
                    string definition = "value[" + index.ToString() + "]";
                    index++;
                    // The same filter as the group loop: hidden columns are skipped and Drilldown
                    // columns are not.
                    if (!col.hidden)
                    {
                        // The same three showTotal values as the group footer select which columns
                        // get a grand-total cell.
                        switch (col.showTotal)
                        {
                            case OutputShowTotal.Total:
                            case OutputShowTotal.Average:
                            case OutputShowTotal.All:
                                string expression = "";

                                // The per-type choices match the group footer except for the
                                // currency default, so number formats look the same in group and
                                // grand-total rows.
                                switch (col.dataType)
                                {
                                    case galrarix.Schema.Field.CalDataType.Currency:
                                        if (col.format != null && col.format.fNumber != null && col.format.fNumber.Active())
                                        {
                                            // "€ #,##0.00;€(#,##0.00)"
                                            expression = " ResultConverterParameter = \"[" + col.format.fNumber.GetFormatBuffer(false) + "]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        else
                                        {
                                            // With no active format the grand total uses "N2", and
                                            // unlike the group footer the cell is not
                                            // right-aligned.
                                            expression = " ResultConverterParameter = \"[N2]\"";
                                        }
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Decimal:
                                        if (col.format != null && col.format.fNumber != null && col.format.fNumber.Active())
                                        {
                                            expression = " ResultConverterParameter = \"[" + col.format.fNumber.GetFormatBuffer(false) + "]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        else
                                        {
                                            expression = " ResultConverterParameter = \"[#,##0.00]\"";
                                        }                                        
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Integer:
                                        if (col.format != null && col.format.fNumber != null && col.format.fNumber.Active())
                                        {
                                            expression = " ResultConverterParameter = \"[" + col.format.fNumber.GetFormatBuffer(false) + "]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        else
                                        {
                                            expression = " ResultConverterParameter = \"[#,##0]\"";
                                        }
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Percentage:
                                        if (col.format != null && col.format.fNumber != null && col.format.fNumber.Active())
                                        {
                                            expression = " ResultConverterParameter = \"[" + col.format.fNumber.GetFormatBuffer(false) + "]\"  HorizontalAlignment=\"Right\"";
                                        }
                                        else
                                        {
                                            expression = " ResultConverterParameter = \"(avg) [0.0%]\"";
                                        }                                            
                                        break;
                                    case galrarix.Schema.Field.CalDataType.BINARY:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Char:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Date:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.DateTime:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Drilldown:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.HTML:
                                        break;
                                    case galrarix.Schema.Field.CalDataType.Icon:
                                        break;
                                    default:
                                        break;
                                }

                                // The cell reads "total_n", the grand-total result registered in
                                // the constructor, and names the shared style explicitly as well
                                // as getting it through the implicit row style.
                                xaml +=
                                    "<xcdg:StatCell FieldName=\"" + definition + "\" ResultPropertyName=\"total_" + index.ToString() + "\" " + expression + " Style=\"{StaticResource tableViewTotalStatCellStyle}\"/>\r\n";
                                break;
                        }
                    }
                }

                xaml += "</xcdg:StatRow>";
                xaml += "</DataTemplate>";
                xaml += "</ResourceDictionary>";

                // The text is encoded as UTF-8 and parsed by XamlReader. Malformed XAML or an
                // unknown element throws and is logged by the outer catch.
                MemoryStream stream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(xaml));
                ResourceDictionary resDictionary = (ResourceDictionary)System.Windows.Markup.XamlReader.Load(stream);

                // Checks the library's application object before the dictionary is merged into its Resources below.
                galrarix.Wpf.Windows.Library.Application.Check();
                try
                {
                    // Merged into the application resources, keeping resources already there; the
                    // previous grid's dictionary is taken out, so the last grid built wins.
                    galrarix.Wpf.Windows.Library.Application._current.Resources.MergedDictionaries.Remove(_resDictionaryMerged);
                    // The static field is updated before the add, so the next grid that builds
                    // stat rows removes this dictionary.
                    _resDictionaryMerged = resDictionary;
                    // A merged dictionary added last is searched first, so this grid's keys take
                    // precedence over same-named keys in earlier merged dictionaries.
                    galrarix.Wpf.Windows.Library.Application._current.Resources.MergedDictionaries.Add(resDictionary);
                    // Fetched through the application resources, so the lookup finds the template
                    // merged just above. The footer is appended to any fixed footers already on
                    // the view.
                    dg.View.FixedFooters.Add((DataTemplate)galrarix.Wpf.Windows.Library.Application._current.FindResource("tableViewFixedFooter1"));
                    // Becomes the configuration used for every group level that has none of its
                    // own, which is what puts the group stat rows under each group.
                    dg.DefaultGroupConfiguration = (GroupConfiguration)galrarix.Wpf.Windows.Library.Application._current.FindResource("tableViewGroupConfiguration1");
                }
                catch
                { }
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
    }
}
