/*
 * Turns the column descriptions of a QueryDataList into Silverlight DataGrid columns, styles the
 * grid from the list's init parameters, then binds the grid to the list's rows. Most cell
 * templates are XAML strings built here and parsed at run time with XamlReader.Load. Display is
 * the entry point: it clears the grid, calls Settings, adds one column per column item and sets
 * ItemsSource last. LoadingRow takes the grid's row-loading event arguments and restyles each row
 * from per-column flags, the row's "_format:" directives and its total level; CurrentCellChanged
 * replays it for rows saved while displayLoading was true. RowRefresh makes the selected row's
 * visible cells rebuild by cycling edit mode, and raises _rowRefreshActive while it runs.
 */
namespace galrarix.WritebackGridSilverLight
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Holds one grid and its source list for its whole life. Grid column i is read together with
    /// queryDataList.columns[i] and each row's value[i], so LoadingRow and RowRefresh give correct
    /// results only after Display has built the columns.
    /// </summary>
    public class DataGridLibrary
    {
        private QueryDataList queryDataList;
        private DataGrid dg;
        /// <summary>
        /// Set by LoadingRow when any row carries a "_format:" directive, and cleared by
        /// CurrentCellChanged once it has replayed the saved rows.
        /// </summary>
        public bool displayCustomFormattingPresent = false;
        /// <summary>
        /// While true, LoadingRow appends each loaded row to displayRows. CurrentCellChanged reads
        /// it once and resets it; nothing in this class sets it to true.
        /// </summary>
        public bool displayLoading = false;
        /// <summary>
        /// Rows recorded during a displayLoading pass, so their formatting can be applied again
        /// once their cells exist.
        /// </summary>
        public List<DataGridRow> displayRows = new List<DataGridRow>();
        /// <summary>
        /// Null unless SettingsTableColor names a colour; it then takes the colour's fore part or
        /// an explicit SettingsTableForecolor.
        /// </summary>
        public Brush rowCellForeColorAlt;
        /// <summary>
        /// Black when SettingsTableColor is set, otherwise null. LoadingRow applies it to every
        /// cell only when it is non-null.
        /// </summary>
        public Brush rowCellForeColor;

        /// <summary>
        /// Start as null on each Settings call and are filled through SettingsBackAndForeColor,
        /// with "Grey" as the default back colour.
        /// </summary>
        public Brush headerRowBackColor;
        public Brush headerRowForeColor;

        // Total row
        public Brush totalRowBackColor = new SolidColorBrush(Colors.LightGray);
        /// <summary>
        /// The back colour is always replaced once Settings runs, either from
        /// SettingsTotalRowBackcolor or from the "Blue" default. The initial fore colour survives
        /// unless a fore colour arrives from the settings.
        /// </summary>
        public Brush totalRowForeColor =  new SolidColorBrush(Colors.Black);
        // Sub Total row
        public Brush subTotalRowBackColor1 = new SolidColorBrush(Colors.Cyan);
        public Brush subTotalRowForeColor1 = new SolidColorBrush(Colors.Black);
            
        /// <summary>
        /// Sub-total pairs 1 to 5 follow the same rule as the total pair. LoadingRow picks a pair
        /// by the row's TotalLevel.
        /// </summary>
        public Brush subTotalRowBackColor2 = new SolidColorBrush(Colors.Yellow);
        public Brush subTotalRowForeColor2 = new SolidColorBrush(Colors.Black);
            
        public Brush subTotalRowBackColor3 = new SolidColorBrush(Colors.Orange);
        public Brush subTotalRowForeColor3 = new SolidColorBrush(Colors.Black);

        public Brush subTotalRowBackColor4 = new SolidColorBrush(Colors.Orange);
        public Brush subTotalRowForeColor4 = new SolidColorBrush(Colors.Black);

        public Brush subTotalRowBackColor5 = new SolidColorBrush(Colors.Orange);
        public Brush subTotalRowForeColor5 = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// True only while RowRefresh is cycling edit mode; the finally block resets it even on
        /// early return or an exception.
        /// </summary>
        public bool _rowRefreshActive = false;
            
        /// <summary>
        /// Only stores the references; the grid gets no columns and no styling until Display runs.
        /// </summary>
        public DataGridLibrary(QueryDataList queryDataList, DataGrid dg)
        {
            this.queryDataList = queryDataList;
            this.dg = dg;
        }

        /// <summary>
        /// Shows the bound value as an image source at natural size. An argument such as "[v2]"
        /// makes the binding path an indexer on the row item.
        /// </summary>
        private string CreateColumnTemplateImage(string propertyName)
        {
            string template =
                 "<DataTemplate " +
                "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
                "<Image Source='{Binding " + propertyName + "}' />" +
                "</DataTemplate>";
            return (template);
        }
        /// <summary>
        /// Every row shows the same 16x16 image, formed by appending "DrillThrough" to
        /// queryDataList.iconUrl. Only Tag carries the row's own value, bound through the indexer
        /// path.
        /// </summary>
        private string CreateColumnTemplateAdhocDrill(string propertyName)
        {
            string template =
                 "<DataTemplate " +
                "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
                "<Image  Height='16' Width='16' " +
                "Source='" + queryDataList.iconUrl + "DrillThrough' " +
                "Tag='{Binding " + propertyName + "}' " +
                "/>" +
                "</DataTemplate>";
            return (template);
        }
        /// <summary>
        /// Image Source binds to the icon path (Display passes "[i3]" for column 3) and Tag binds
        /// to the value path ("[v3]"). Anything reading the Tag therefore gets the cell value
        /// rather than the icon.
        /// </summary>
        private string CreateColumnTemplateIconLink(string propertyName, string iconPropertyName)
        {
            string template =
                 "<DataTemplate " +
                "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
                "<Image  Height='16' Width='16' " +
                "Source='{Binding " + iconPropertyName + "}' " +
                "Tag='{Binding " + propertyName + "}' " +
                "/>" +
                "</DataTemplate>";
            return (template);
        }
        /// <summary>
        /// Same as the image template but fixed to 16x16. Display uses it for Icon columns, which
        /// are the only image columns it makes sortable.
        /// </summary>
        private string CreateColumnTemplateIcon(string propertyName)
        {
            string template =
                 "<DataTemplate " +
                 "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                 "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
                 "<Image Height='16' Width='16' " +
                 "Source='{Binding " + propertyName + "}' />" +
                 "</DataTemplate>";
            return (template);
        }
        /// <summary>
        /// Read-only cell template. It binds one-way through the dataGridConverterGeneric static
        /// resource, passing the column index as the converter parameter. That resource must be
        /// resolvable where the grid applies the template.
        /// </summary>
        private string CreateColumnTemplateText(string propertyName, bool alignRight, int colIndex)
        {
            // Every "v" becomes "o", so "[v12]" reads the row's "o" indexer instead. The edit
            // template keeps "[v12]" for its two-way binding.
            propertyName = propertyName.Replace("v","o");

            string template = "";
            // For numbers, a Grid overlays a stretched DockPanel holding a blank TextBlock with a
            // right-aligned value TextBlock. Otherwise a single stretched TextBlock is used.
            if (alignRight)
            {
                template = "<DataTemplate " +
                     "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                     "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' " +
                     "xmlns:sdk='http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk' " +
                     "xmlns:toolkit='http://schemas.microsoft.com/winfx/2006/xaml/presentation/toolkit' " +
                     ">" +
                     "<Grid x:Name='DispCell' >\r\n" +
                    "<toolkit:DockPanel Name='dockEdit' HorizontalAlignment='Stretch' VerticalAlignment='Stretch' Margin='0' >" +
                    "<TextBlock HorizontalAlignment='Stretch' " +
                         "VerticalAlignment='Center' " +
                         "Text=' ' >" +
                    "</TextBlock>" +
                    "</toolkit:DockPanel>" +
                    "<TextBlock Text='{Binding " + propertyName + " , Mode=OneWay , Converter={StaticResource dataGridConverterGeneric}, ConverterParameter=" + colIndex.ToString() + " }' " +
                    "HorizontalAlignment='Right' " +
                    "VerticalAlignment='Center' " +
                    "Padding='3,3,3,3' " +
                    "MinHeight='15' />" +
                    "</Grid>" +
                    "</DataTemplate>";
            }
            else
            {
                template = "<DataTemplate " +
                     "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                     "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
                     "<TextBlock Text='{Binding " + propertyName + " , Mode=OneWay , Converter={StaticResource dataGridConverterGeneric}, ConverterParameter=" + colIndex.ToString() + " }' " +
                     "HorizontalAlignment='Stretch' " +
                     "VerticalAlignment='Center' " +
                     "Padding='3,3,3,3' " +
                     "MinHeight='15' />" +
                     "</DataTemplate>";
            }
            return (template);
        }

        /// <summary>
        /// Editing template. TextBoxEditSelectAll from this assembly binds two-way to the "v" path
        /// through the same converter and column index. A 10-wide lookupAssist button, docked right
        /// over the 10-unit right margin, sends the "o" path value to the cellLookupCommand static
        /// resource.
        /// </summary>
        private string CreateColumnTemplateTextEdit(string propertyName, int colIndex, bool acceptsReturn)
        {
            string template = "<DataTemplate " +
            "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
            "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' " +
            "xmlns:sdk='http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk' " +
            "xmlns:toolkit='http://schemas.microsoft.com/winfx/2006/xaml/presentation/toolkit' " +
            "xmlns:local='clr-namespace:galrarix.WritebackGridSilverLight;assembly=galrarix.WritebackGridSilverLight'" +
            ">" +
            "<Grid x:Name='EditCell' >\r\n" +

                    "<toolkit:DockPanel Name='dockEdit' HorizontalAlignment='Stretch' VerticalAlignment='Stretch' Margin='0' >" +
                    "<local:TextBoxEditSelectAll ";

            // The attribute is added only on request. Without it the TextBox keeps its default
            // single-line behaviour.
            if (acceptsReturn)
            {
                template += "AcceptsReturn='True' ";
            }
            template = template + "Text='{Binding "+ propertyName + ", Mode=TwoWay " +
                " ,Converter={StaticResource dataGridConverterGeneric} " +
                " ,ConverterParameter=" + colIndex.ToString() + " " +
                " }' " +
                " HorizontalAlignment='Stretch' VerticalAlignment='Stretch' " +
                " HorizontalContentAlignment='Stretch' VerticalContentAlignment='Stretch' " +
                " Margin='0,0,10,0' " +
                " Name='outputString' " +
                " Padding='1,1,1,1' " +
                "  />" +
                    "</toolkit:DockPanel>" +
                // The custom lookup link button - only visible when text left over for it
                    "<Button Name='lookupAssist' Width='10' " +
                    "Content='' " +
                    " Command='{StaticResource cellLookupCommand}' " +
                    " CommandParameter='{Binding " + propertyName.Replace("v", "o") + "}' " +
                    " HorizontalAlignment='Right' " +
                    " ClickMode='Press' Padding='2,0,0,0' Margin='0' " +
                    "  />" +
                    "</Grid>" +
            "</DataTemplate>";
            return (template);
        }

        /// <summary>
        /// A centred CheckBox bound to the cell value. It is used only outside lookup mode, for
        /// Boolean columns.
        /// </summary>
        private string CreateColumnTemplateCheckBox(string propertyName, bool readOnly)
        {
            string template = "<DataTemplate " +
                 "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                 "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
                 "<CheckBox " +
                     " IsChecked=\"{Binding " + propertyName + ", Mode=TwoWay }\" " +
                     " HorizontalAlignment='Center' " +
                     " VerticalAlignment='Center' />" +
                "</DataTemplate>";

            string template2 = template;

            // Read-only is done by rewriting the binding text to OneWay. The box can still be
            // clicked, but the change is never written back to the row.
            if (readOnly)
            {
                template2 = template2.Replace("Mode=TwoWay", "Mode=OneWay");
            }
            return (template2);
        }
        /// <summary>
        /// The display path is rewritten from "v" to "o" as in the text template. The converter
        /// gets no column index here.
        /// </summary>
        private string CreateColumnTemplateDate(string propertyName)
        {
            propertyName = propertyName.Replace("v", "o");

            string template = "<DataTemplate " +
            "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
            "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' " +
            "xmlns:local='clr-namespace:galrarix.WritebackGridSilverLight'" +
            ">" +
              "<TextBlock Text='{Binding " + propertyName + "," +
              "Converter={StaticResource dataGridConverterGeneric} }' " +
                " HorizontalAlignment='Left' " +
                " VerticalAlignment='Center' />" +
            "</DataTemplate>";

            return (template);
        }
        /// <summary>
        /// A DatePicker whose SelectedDate binds two-way to the unmodified "v" path, so a picked
        /// date is written back to the row.
        /// </summary>
        private string CreateColumnTemplateDateEdit(string propertyName)
        {
            string template = "<DataTemplate " +
                "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' " +
            "xmlns:sdk='http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk'" +
            ">" +
             "<sdk:DatePicker  " +
             "SelectedDate='{Binding " + propertyName + ",Mode=TwoWay}'  " +
             "Padding='1,1,1,1'   " +
             "/> " +
            "</DataTemplate>";
            return (template);
        }

        /// <summary>
        /// Fills one back/fore brush pair from two init-parameter keys. When the back key is
        /// missing or "Default", only the back brush changes (to the default colour) and the fore
        /// brush keeps what the caller passed in. For example, "SettingsTotalRowBackcolor" unset
        /// gives the "Blue" back colour and keeps the field's initial black fore colour.
        /// </summary>
        public void SettingsBackAndForeColor(ref Brush rowBackColor, ref Brush rowForeColor, string backKey, string foreKey, string defaultBackColor)
        {
            string val;
            string rowBackColorVal;
            string rowForeColorVal;

            // Set to default just in case some error happens.
            Library.GetColours(defaultBackColor, out rowBackColorVal, out rowForeColorVal);
            // Only the back part of the default is used; the fore part GetColours returned for it
            // is dropped.
            rowBackColor = Library.ValColorBrush(rowBackColorVal);


            // A missing key yields "", which takes the same path as "Default".
            val = Library.GetParamString(queryDataList.initParameters, backKey, "");

            // "Default" is matched ignoring case, so "default" or "DEFAULT" also keep the
            // defaults.
            if ((val.Length > 0) &&
                (!val.Equals("Default", StringComparison.CurrentCultureIgnoreCase)))
            {
                Library.GetColours(val, out rowBackColorVal, out rowForeColorVal);
                rowBackColor = Library.ValColorBrush(rowBackColorVal);

                // If no forecolor set, set to black
                if (rowForeColorVal.Length == 0)
                {
                    rowForeColor = Library.ValColorBrush("#000000");
                }
                else
                {
                    rowForeColor = Library.ValColorBrush(rowForeColorVal);
                }
                // Also get any explicit forecolors
                val = Library.GetParamString(queryDataList.initParameters, foreKey, "");
                // The explicit fore key is read after the colour's own fore part, so it wins when
                // both are given.
                if (val.Length > 0)
                {
                    rowForeColor = Library.ValColorBrush(val);
                }
            }
        }
        /// <summary>
        /// Applies all look-and-feel init parameters to the grid and the brush fields. Any
        /// exception is swallowed, which leaves every setting made before the failure in place and
        /// skips the rest.
        /// </summary>
        public void Settings()
        {
            try
            {
                // Reset on every call so a second Display does not keep cell colours from an
                // earlier settings pass.
                rowCellForeColorAlt = null; // Will just use Standard
                rowCellForeColor = null; // Will just use Standard
                headerRowBackColor = null;
                headerRowForeColor = null;

                SettingsBackAndForeColor(ref headerRowBackColor, ref headerRowForeColor, "SettingsHeaderRowBackcolor", "SettingsHeaderRowForecolor","Grey");

                // Alternating row colors
                string val;
                // SettingsTableColor drives the alternating rows: its back part becomes
                // AlternatingRowBackground and ordinary rows are set to white.
                val = Library.GetParamString(queryDataList.initParameters, "SettingsTableColor", "");
                string rowBackColor;
                string rowForeColor;
 
                if ((val.Length > 0) &&
                    (!val.Equals("Default", StringComparison.CurrentCultureIgnoreCase)))
                {
                    Library.GetColours(val, out rowBackColor, out rowForeColor);
                    dg.AlternatingRowBackground = Library.ValColorBrush(rowBackColor);
                    dg.RowBackground = Library.ValColorBrush("White");
                    rowCellForeColor = new SolidColorBrush(Colors.Black);
                    if (rowForeColor.Length > 0)
                    {
                        // The fore part goes only to the alternate-row brush; ordinary cells keep
                        // the black set just above.
                        rowCellForeColorAlt = Library.ValColorBrush(rowForeColor);
                    } 
                    // Also get any explicit forecolors
                    val = Library.GetParamString(queryDataList.initParameters, "SettingsTableForecolor", "");
                    if (val.Length > 0)
                    {
                        rowCellForeColorAlt = Library.ValColorBrush(val);
                    }
                }
                // Format Total and sub total rows
                SettingsBackAndForeColor(ref totalRowBackColor, ref totalRowForeColor, "SettingsTotalRowBackcolor", "SettingsTotalRowForecolor","Blue");
                // Each sub-total level has its own default back colour, used when its key is unset
                // or "Default".
                SettingsBackAndForeColor(ref subTotalRowBackColor1, ref subTotalRowForeColor1, "SettingsSubTotalRowBackcolor1", "SettingsSubTotalRowForecolor1","#FBEBDA");
                SettingsBackAndForeColor(ref subTotalRowBackColor2, ref subTotalRowForeColor2, "SettingsSubTotalRowBackcolor2", "SettingsSubTotalRowForecolor2","#FFFFC4");
                SettingsBackAndForeColor(ref subTotalRowBackColor3, ref subTotalRowForeColor3, "SettingsSubTotalRowBackcolor3", "SettingsSubTotalRowForecolor3", "#C4FFFF");
                SettingsBackAndForeColor(ref subTotalRowBackColor4, ref subTotalRowForeColor4, "SettingsSubTotalRowBackcolor4", "SettingsSubTotalRowForecolor4", "#AFFCCB");
                SettingsBackAndForeColor(ref subTotalRowBackColor5, ref subTotalRowForeColor5, "SettingsSubTotalRowBackcolor5", "SettingsSubTotalRowForecolor5", "#EFD7FD");

                // Show header row
                if (Library.GetParamString(queryDataList.initParameters, "SettingsShowHeaderRow", "true").Equals("false", StringComparison.CurrentCultureIgnoreCase))
                {
                    // This runs after Display has chosen the headers for lookup or edit mode, so
                    // "false" hides them in both.
                    dg.HeadersVisibility = DataGridHeadersVisibility.None;
                }
                
                // Show border
                if (Library.GetParamString(queryDataList.initParameters, "SettingsShowTableBorder", "true").Equals("false", StringComparison.CurrentCultureIgnoreCase))
                {
                    dg.BorderThickness = new Thickness(0);
                }

                // Show column boundaries
                if (Library.GetParamString(queryDataList.initParameters, "SettingsShowTableColumnBorder", "true").Equals("false", StringComparison.CurrentCultureIgnoreCase))
                {
                    dg.GridLinesVisibility = DataGridGridLinesVisibility.None;
                }

                // Remove Padding
                if (Library.GetParamString(queryDataList.initParameters, "SettingsRemovePadding", "false").Equals("true", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Keeps the top margin and zeroes left, right and bottom.
                    dg.Margin = new Thickness(0, dg.Margin.Top, 0, 0);
                }
            
                // Forces alt row color off and sets default backcolor
                int altIdx = Library.GetParamInt(queryDataList.initParameters, "SettingsAltRow", -1);
                // SettingsAltRow missing (-1) or zero turns alternation off by making both
                // backgrounds equal. With a table colour set, every row takes that colour; without
                // one, the row background is copied over the null alternate brush.
                if (altIdx <= 0)
                {
                    if (dg.AlternatingRowBackground == null)
                    {
                        dg.AlternatingRowBackground = dg.RowBackground;
                    }
                    else
                    {
                        dg.RowBackground = dg.AlternatingRowBackground;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Rebuilds every column from queryDataList.columns and rebinds the rows. Lookup mode makes
        /// the grid read-only and shows only column headers; edit mode also shows row headers.
        /// </summary>
        public void Display(bool isLookup)
        {
            // Add columns
            dg.Columns.Clear();
            // Grid-wide defaults; each column below still sets its own CanUserSort.
            dg.CanUserSortColumns = true;
            dg.CanUserResizeColumns = true;
            dg.CanUserReorderColumns = false;
            if (isLookup)
            {
                dg.IsReadOnly = true;
                dg.HeadersVisibility = DataGridHeadersVisibility.Column;
            }
            else
            {
                dg.IsReadOnly = false;
                dg.HeadersVisibility = (DataGridHeadersVisibility.Column | DataGridHeadersVisibility.Row);
            }

            // Settings runs after the mode choices, so its header, border and background settings
            // override them.
            this.Settings();

            int vColIndex = 0;
            string cellParam;
            // Each column item adds exactly one grid column in every branch. That keeps grid
            // column i aligned with columns[i] and with each row's value[i], which LoadingRow
            // relies on.
            foreach (QueryDataColumnItem cArr in queryDataList.columns)
            {
                // The indexer path for this column, e.g. the fourth column gives "[v3]".
                cellParam = "[v" + vColIndex.ToString() + "]";
                // Branch order matters: URL first, then HTML or linked Icon, then any Binary base
                // type. Boolean, Date and DateTime get special editors only outside lookup mode;
                // in lookup mode they fall through to the plain text column.
                if (cArr.dataType == QueryDataColumnItem.CalDataType.URL)
                {
                    var drillColumn = new DataGridTemplateColumn();
                    drillColumn.Header = cArr;
                    drillColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateAdhocDrill(cellParam));
                    drillColumn.CanUserSort = false;
                    drillColumn.IsReadOnly = cArr.isReadyOnly;
                    dg.Columns.Add(drillColumn);
                }
                else if (cArr.dataType == QueryDataColumnItem.CalDataType.HTML || (cArr.dataType == QueryDataColumnItem.CalDataType.Icon && cArr.isLink))
                {
                    // A non-link HTML column shows its value as an image.
                    if (cArr.isLink)
                    {
                        if (cArr.isIcon)
                        {
                            var linkColumn = new DataGridTemplateColumn();
                            // The column item itself is rewritten to Icon, so anything reading
                            // cArr.dataType later sees Icon for this column.
                            cArr.dataType = QueryDataColumnItem.CalDataType.Icon;
                            linkColumn.Header = cArr;
                            // For column 3 the image comes from "[i3]" and the Tag from "[v3]".
                            linkColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateIconLink(cellParam, cellParam.Replace("v", "i")));
                            linkColumn.CanUserSort = false;
                            if (cArr.isHidden)
                            {
                                linkColumn.Visibility = Visibility.Collapsed;
                            }
                            dg.Columns.Add(linkColumn);
                        }
                        else
                        {
                            var linkColumn = new DataGridTemplateColumn();
                            linkColumn.Header = cArr;
                            linkColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateText(cellParam, cArr.dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Number, vColIndex));
                            // Link text columns always allow multi-line editing, unlike plain
                            // strings, which depend on maxLength.
                            linkColumn.CellEditingTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateTextEdit(cellParam, vColIndex, true));
                            linkColumn.CanUserSort = true;
                            linkColumn.SortMemberPath = cellParam;
                            linkColumn.IsReadOnly = cArr.isReadyOnly;
                            if (cArr.isHidden)
                            {
                                linkColumn.Visibility = Visibility.Collapsed;
                            }
                            dg.Columns.Add(linkColumn);
                        }
                    }
                    else
                    {
                        var htmlColumn = new DataGridTemplateColumn();
                        htmlColumn.Header = cArr;
                        htmlColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateImage(cellParam));
                        htmlColumn.CanUserSort = false;
                        if (cArr.isHidden)
                        {
                            htmlColumn.Visibility = Visibility.Collapsed;
                        }
                        dg.Columns.Add(htmlColumn);
                    }
                }
                else if (cArr.dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Binary)
                {
                    var imageColumn = new DataGridTemplateColumn();
                    imageColumn.Header = cArr;
                    if (cArr.dataType == QueryDataColumnItem.CalDataType.Icon)
                    {
                        imageColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateIcon(cellParam));
                        // We allow sorting on Icons, seems logical
                        imageColumn.CanUserSort = true;
                        // Icons sort on the "s" indexer, e.g. "[s3]", not on the image value they
                        // display.
                        imageColumn.SortMemberPath = "[s" + vColIndex.ToString() + "]";
                    }
                    else
                    {
                        imageColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateImage(cellParam));
                        imageColumn.CanUserSort = false;
                    }
                    // Image columns are always read-only, whatever the column item says.
                    imageColumn.IsReadOnly = true;
                    if (cArr.isHidden)
                    {
                        imageColumn.Visibility = Visibility.Collapsed;
                    }
                    dg.Columns.Add(imageColumn);
                }

                else if (!isLookup && cArr.dataType == QueryDataColumnItem.CalDataType.Boolean)
                {
                    var checkColumn = new DataGridTemplateColumn();
                    checkColumn.Header = cArr;
                    // The template's binding mode follows isReadyOnly as well as the column's own
                    // IsReadOnly flag.
                    checkColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateCheckBox(cellParam, cArr.isReadyOnly));
                    checkColumn.CanUserSort = true;
                    checkColumn.SortMemberPath = cellParam;
                    checkColumn.IsReadOnly = cArr.isReadyOnly;
                    if (cArr.isHidden)
                    {
                        checkColumn.Visibility = Visibility.Collapsed;
                    }
                    dg.Columns.Add(checkColumn);
                }
                else if (!isLookup && cArr.dataType == QueryDataColumnItem.CalDataType.Date)
                {
                    var dateColumn = new DataGridTemplateColumn();
                    dateColumn.Header = cArr;
                    dateColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateDate(cellParam));
                    dateColumn.CellEditingTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateDateEdit(cellParam));
                    dateColumn.CanUserSort = true;
                    dateColumn.SortMemberPath = cellParam;
                    dateColumn.IsReadOnly = cArr.isReadyOnly;
                    if (cArr.isHidden)
                    {
                        dateColumn.Visibility = Visibility.Collapsed;
                    }
                    dg.Columns.Add(dateColumn);
                }
                else if (!isLookup && cArr.dataType == QueryDataColumnItem.CalDataType.DateTime)
                {
                    // DateTime uses a built-in text column whose converter is a new
                    // DataGridConverterGeneric made from the column item, not the shared static
                    // resource. Width is capped at 500.
                    var textColumn = new DataGridTextColumn();
                    textColumn.Binding = new Binding(cellParam);
             
                    textColumn.Header = cArr;
                    textColumn.CanUserSort = true;
                    textColumn.Binding.Converter = new DataGridConverterGeneric(cArr);
                    textColumn.MaxWidth = 500;
                    textColumn.SortMemberPath = cellParam;
                    textColumn.IsReadOnly = cArr.isReadyOnly;

                    if (cArr.isHidden)
                    {
                        textColumn.Visibility = Visibility.Collapsed;
                    }
                    dg.Columns.Add(textColumn);
                }
                else if (isLookup)
                {
                    // Lookup text columns are always read-only. Numbers are capped at 500 wide and
                    // right-aligned through an ElementStyle; other values may grow to 1500.
                    var textColumn = new DataGridTextColumn();
                    textColumn.Binding = new Binding(cellParam);
                    textColumn.Header = cArr;
                    textColumn.CanUserSort = true;
                    textColumn.Binding.Converter = new DataGridConverterGeneric(cArr);
                    textColumn.SortMemberPath = cellParam;
                    textColumn.IsReadOnly = true;
                    if (cArr.dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Number)
                    {
                        textColumn.MaxWidth = 500;
                        if (textColumn.ElementStyle == null)
                        {
                            // A fresh Style is created only when the column has none yet, and it
                            // is then targeted at TextBlock.
                            textColumn.ElementStyle = new Style();
                        }
                        textColumn.ElementStyle.TargetType = typeof(TextBlock);
                        textColumn.ElementStyle.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                    }
                    else
                    {
                        textColumn.MaxWidth = 1500;
                    }

                    dg.Columns.Add(textColumn);
                }
 
                else
                {
                    // Default editable text column: the display template reads "o", the editing
                    // template writes "v".
                    var textColumn = new DataGridTemplateColumn();
                    textColumn.Header = cArr;
                    bool acceptsReturn = false;
                    if (cArr.dataType == QueryDataColumnItem.CalDataType.String) 
                    {
                        // Multi-line input is allowed for strings with maxLength 0, -1 or at least
                        // 50. For example, maxLength 40 gives a single-line box and 50 a
                        // multi-line one.
                        if ((cArr.maxLength == 0) || ((cArr.maxLength == -1) || (cArr.maxLength >= 50)))
                        {
                            acceptsReturn = true;
                        }
                    }
                    
                    textColumn.CellTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateText(cellParam, cArr.dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Number, vColIndex));
                    textColumn.CellEditingTemplate = (DataTemplate)XamlReader.Load(CreateColumnTemplateTextEdit(cellParam, vColIndex, acceptsReturn));
                    textColumn.CanUserSort = true;
                    textColumn.SortMemberPath = cellParam;
                    textColumn.IsReadOnly = cArr.isReadyOnly;
                    if (cArr.isHidden)
                    {
                        textColumn.Visibility = Visibility.Collapsed;
                    }
                    dg.Columns.Add(textColumn);
                }
                // Incremented once per column item, including hidden ones, so indexes stay
                // aligned.
                vColIndex++;
            }

            // The grid carries this instance in its Tag, so code that only has the grid can reach
            // it.
            dg.Tag = this;
            // Set after the columns exist, so rows are generated against the finished column set.
            dg.ItemsSource = queryDataList.rows;  
        }

        private void Test_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            MessageBox.Show("clicked");
            return;
        }

        /// <summary>
        /// Copies the row references into a new ObservableCollection. The row objects are shared
        /// with queryDataList.rows; only the collection is new.
        /// </summary>
        public ObservableCollection<QueryDataRowItem> GetProvidersDetails()
        {
            ObservableCollection<QueryDataRowItem> re = new ObservableCollection<QueryDataRowItem>();
            foreach (QueryDataRowItem rows in queryDataList.rows)
            {
                re.Add(rows);
            }
            return re;
        }
        /// <summary>
        /// On the first cell change after a loading pass, this replays LoadingRow for every row
        /// saved in displayRows, but only when some row carried "_format:" directives. Errors are
        /// shown in a message box naming the type and method.
        /// </summary>
        public void CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                if (displayLoading)
                {
                    // Cleared before the replay so the replayed LoadingRow calls do not append the
                    // same rows to displayRows again.
                    displayLoading = false;
                    if (displayCustomFormattingPresent)
                    {
                        displayCustomFormattingPresent = false;
                        for (int i = 0;i < displayRows.Count;i++)
                        {
                            var gridRowEventArgs = new DataGridRowEventArgs(displayRows[i]);
                            this.LoadingRow(dg, gridRowEventArgs);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", System.Windows.MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Redraws cells of the selected row. Pass -1 or less for all columns or a grid column
        /// index for one column. Each visible target column is briefly made writable and made
        /// current, then edit mode is cancelled, begun and cancelled again, which makes the grid
        /// rebuild that cell's content. If nothing is selected, it returns at once.
        /// </summary>
        public void RowRefresh(int targetColumnIndex)
        {

            _rowRefreshActive = true;

            try
            {
                QueryDataRowItem curItem = dg.SelectedItem as QueryDataRowItem;
                if (curItem == null)
                {
                    // This return still runs the finally block, so _rowRefreshActive is reset.
                    return;
                }

                var curColumn = dg.CurrentColumn;
                {
                    for (int i = 0; i < dg.Columns.Count; i++)
                    {
                        if ((targetColumnIndex <= -1) || (i == targetColumnIndex))
                        {
                            // Collapsed columns are skipped. An index that matches no column
                            // simply makes the loop do nothing.
                            if (dg.Columns[i].Visibility != Visibility.Collapsed)
                            {
                                // Forcing Blink 
                                var curReadOnly = dg.Columns[i].IsReadOnly;
                                // BeginEdit needs a writable column, so read-only columns are
                                // unlocked here and their flag is restored right after.
                                dg.Columns[i].IsReadOnly = false;
                                dg.CurrentColumn = dg.Columns[i];
                                // The first CancelEdit drops any edit already in progress, so
                                // BeginEdit opens a fresh one on this column.
                                dg.CancelEdit();
                                dg.BeginEdit();
                                dg.CancelEdit();
                                dg.Columns[i].IsReadOnly = curReadOnly;
                            }
                        }
                    }
                }
                // Puts the user's current column back after the loop has moved it across the
                // targets.
                dg.CurrentColumn = curColumn;
                
            }
            catch
            {
            }
            finally
            {
                _rowRefreshActive = false;
            }

            return;
        }
        /// <summary>
        /// Styles one row as it loads. It first resets the row and its cells, then applies
        /// negative-in-red, then the row's "_format:" directives, then total-row colours and bold
        /// text. A failure shows a message box and leaves the row partly styled.
        /// </summary>
        public void LoadingRow(object sender, DataGridRowEventArgs e)
        {
            try
            {
                // Loading rows - there are a few special situationso
                var queryDataList = this.queryDataList;
                int rowIndex = e.Row.GetIndex();

                // Format Rows
                
                bool backColorSet = false;
                bool boldSet = false;

                // Save load rows
                if (displayLoading)
                {
                     // Recorded so CurrentCellChanged can run this again for the same row later.
                     displayRows.Add(e.Row);
                }
   
                // Always do default at start
                e.Row.Visibility = Visibility.Visible;
                // A row container can be reused for a different item, so visibility, colours,
                // alignment and weight are reset before anything is applied.
                e.Row.Background = null;
                e.Row.Foreground = new SolidColorBrush(Colors.Black);
                e.Row.HorizontalAlignment = HorizontalAlignment.Left;
                e.Row.FontWeight = System.Windows.FontWeights.Normal;

                // Reset default column colors
                if (!(e.Row.DataContext is QueryDataRowItem))
                {
                    // Rows not bound to a QueryDataRowItem keep only the reset look.
                    return;
                }
                var dRow = e.Row.DataContext as QueryDataRowItem;
                // Cells are reached through the parent of each column's content element; an
                // element whose parent is not a DataGridCell is left alone.
                for (int i = 0; i < dg.Columns.Count; i++)
                {
                    FrameworkElement parent = dg.Columns[i].GetCellContent(e.Row);
                    DependencyObject cellDo = parent.Parent;
                    DataGridCell cell = cellDo as DataGridCell;
                    if (cell != null)
                    {
                        cell.Background = null;
                        if (rowCellForeColor != null)
                        {
                            cell.Foreground = rowCellForeColor;
                        }
                        if (cell.FontWeight != System.Windows.FontWeights.Normal)
                        {
                            cell.FontWeight = System.Windows.FontWeights.Normal;
                        }
                        // Show negative values in red
                        if ((queryDataList.columns[i].showAsNegAsRed) &&
                            (dRow.value[i] != null) &&
                            (dRow.value[i].ToString().StartsWith("-")))
                        {
                            // A column flagged showAsNegAsRed colours any value whose text starts
                            // with "-", e.g. "-12.5", while "(12.5)" stays unchanged.
                            cell.Foreground = new SolidColorBrush(Colors.Red);
                        }

                    }
                }
                // Format blocks of any text specifically
                if ((dRow.category.Length > 0) && (dRow.category.Contains("_format:")))
                {
                    // Directives live in the category text. For example, "_format:bcolor[1,3]=Red
                    // _format:fweight[2,2]=bold" becomes "|bcolor[1,3]=Red |fweight[2,2]=bold" and
                    // splits into "", "bcolor[1,3]=Red " and "fweight[2,2]=bold". Any text before
                    // the first marker also becomes a piece.
                    displayCustomFormattingPresent = true;
                    var cats = dRow.category.Replace("_format:", "|");
                    foreach (string cat in cats.Split('|'))
                    {
                        // Pieces are trimmed, and empty ones, such as the one before the leading
                        // bar, are skipped.
                        var cat2 = cat.Trim();
                        string colConstraint;
                        string valConstraint;
                        int rowCol1 = -1;
                        int rowCol2 = -1;
                        string[] rowCols;

                        if (cat2.Length == 0)
                        {
                            continue;
                        }

                        // When no bracket block is found, rowCol1 stays -1. Only "rowvisible=" can
                        // then take effect, because every other directive requires a range.
                        if (Library.FindBlock("[", "]", ref cat2, out colConstraint, out valConstraint))
                        {
                            rowCols = valConstraint.Split(new[] { ',' });
                            // The bracket value must split on commas into exactly two parts;
                            // anything else drops the directive.
                            if (rowCols.Length != 2)
                            {
                                continue;
                            }
                            rowCol1 = Library.ValInt(rowCols[0]);
                            rowCol2 = Library.ValInt(rowCols[1]);
                            // The range is 1-based and inclusive. With 6 columns, "0,0" becomes
                            // 1..6 and "2,9" becomes 2..6. A start past the end leaves the cell
                            // loop empty.
                            if (rowCol1 <= 0)
                            {
                                rowCol1 = 1;
                            }
                            if ((rowCol2 <= 0) || (rowCol2 > dg.Columns.Count))
                            {
                                rowCol2 = dg.Columns.Count;
                            }
                        }
                        // Matched only in lower case; any value other than "rowvisible=false"
                        // (case ignored) makes the row visible.
                        if (cat2.StartsWith("rowvisible="))
                        {
                            if (cat2.Equals("rowvisible=false", StringComparison.CurrentCultureIgnoreCase))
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
                            // One brush serves both fcolor and bcolor; yellow is used only if no
                            // colour text follows. Other directives ignore it.
                            var backgroundColor = new SolidColorBrush(Colors.Yellow);
                            if (cat2.StartsWith("fcolor[") || cat2.StartsWith("bcolor["))
                            {
                                // A colour directive with no "=", or with "=" at the start, is
                                // dropped.
                                var colorPos = cat2.IndexOf("=");
                                if (colorPos <= 0)
                                {
                                    continue;
                                }
                                // The colour is the text after the first "=", e.g. "Red" from
                                // "bcolor[1,3]=Red".
                                backgroundColor = Library.ValColorBrush(Library.MidZ(cat2, colorPos + 1, 100));

                            }
                            if (rowCol1 != -1)
                            {
                                // Default colour is yellow - otherwise explicit as set.
                                bool directRowColumn = false;

                                // Everything on Row
                                if ((rowCol1 == 1) && (rowCol2 == dg.Columns.Count))
                                {
                                    // A range covering every column styles the row itself instead
                                    // of each cell. Only colalign falls through to the cell loop
                                    // from here, so clear and coltext take effect only on a
                                    // partial range.
                                    directRowColumn = true;
                                    if (cat2.StartsWith("fcolor["))
                                    {
                                        e.Row.Foreground = backgroundColor;
                                    }
                                    else if (cat2.StartsWith("bcolor["))
                                    {
                                        e.Row.Background = backgroundColor;
                                        backColorSet = true;
                                    }
                                    else if (cat2.StartsWith("fweight["))
                                    {
                                        boldSet = true;
                                        if (cat2.ToLower().Contains("extrabold"))
                                        {
                                            e.Row.FontWeight = System.Windows.FontWeights.ExtraBold;
                                        }
                                        else if (cat2.ToLower().Contains("bold"))
                                        {
                                            e.Row.FontWeight = System.Windows.FontWeights.Bold;
                                        }
                                        else if (cat2.ToLower().Contains("normal"))
                                        {
                                            e.Row.FontWeight = System.Windows.FontWeights.Normal;
                                        }
                                    }
                                    else if (cat2.StartsWith("colalign["))
                                    {
                                        // Alignment belongs to cells, so it is routed to the
                                        // per-cell loop even for a full-row range.
                                        directRowColumn = false;
                                    }
                                    else if (cat2.StartsWith("colvisible"))
                                    {
                                        if (cat2.ToLower().Contains("false"))
                                        {
                                            e.Row.Visibility = Visibility.Collapsed;
                                        }
                                        else
                                        {
                                         e.Row.Visibility = Visibility.Visible;
                                        }
                                    }
                                }


                                // Targetted cells
                                if (!directRowColumn)
                                {
                                    // Converts the 1-based inclusive range to 0-based column
                                    // indexes, e.g. 2..4 visits columns 1, 2 and 3.
                                    for (int i = rowCol1 - 1; i < rowCol2; i++)
                                    {
                                        // Column visibility is a grid-wide property, so one row's
                                        // directive hides or shows that column for all rows.
                                        if (cat2.StartsWith("colvisible"))
                                        {
                                            if (cat2.ToLower().Contains("false"))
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
                                            // Cell content exists only for generated cells;
                                            // CurrentCellChanged replays this method later for
                                            // that reason.
                                            FrameworkElement parent = dg.Columns[i].GetCellContent(e.Row);
                                            DependencyObject cellDo = parent.Parent;
                                            DataGridCell cell = cellDo as DataGridCell;
                                            if (cell != null)
                                            {
                                                // Sets backColorSet so the total-row colours further
                                                // down do not overwrite this background.
                                                if (cat2.StartsWith("bcolor["))
                                                {
                                                    cell.Background = backgroundColor;
                                                    backColorSet = true;
                                                }
                                                else if (cat2.StartsWith("fcolor["))
                                                {
                                                    cell.Foreground = backgroundColor;
                                                }
                                                else if (cat2.StartsWith("fweight["))
                                                {
                                                    boldSet = true;
                                                    if (cat2.ToLower().Contains("extrabold"))
                                                    {
                                                        cell.FontWeight = System.Windows.FontWeights.ExtraBold;
                                                    }
                                                    else if (cat2.ToLower().Contains("bold"))
                                                    {
                                                        cell.FontWeight = System.Windows.FontWeights.Bold;
                                                    }
                                                    else if (cat2.ToLower().Contains("normal"))
                                                    {
                                                        cell.FontWeight = System.Windows.FontWeights.Normal;
                                                    }
                                                    // Weight and alignment end the work for this cell;
                                                    // colour directives go on to the TextBlock check,
                                                    // which acts only on clear and coltext.
                                                    continue;
                                                }
                                                else if (cat2.StartsWith("colalign["))
                                                {
                                                    if (cat2.ToLower().Contains("right"))
                                                    {
                                                        cell.HorizontalAlignment = HorizontalAlignment.Right;
                                                    }
                                                    else if (cat2.ToLower().Contains("left"))
                                                    {
                                                        cell.HorizontalAlignment = HorizontalAlignment.Left;
                                                    }
                                                    else if (cat2.ToLower().Contains("center"))
                                                    {
                                                        cell.HorizontalAlignment = HorizontalAlignment.Center;
                                                    }
                                                    continue;
                                                }

                                            }
                                            // clear and coltext work only when the cell content is
                                            // itself a TextBlock, and even when no DataGridCell
                                            // was found.
                                            if (parent is TextBlock)
                                            {
                                                var textBox = parent as TextBlock;
                                                if (cat2.StartsWith("clear["))
                                                {
                                                    textBox.Text = "";

                                                    continue;
                                                }
                                                else if (cat2.StartsWith("coltext["))
                                                {
                                                    var equalPos = cat2.IndexOf("=");
                                                    // Replaces the shown text with whatever follows the
                                                    // first "=", e.g. "coltext[2,2]=n/a" shows "n/a".
                                                    // The bound value is not changed.
                                                    textBox.Text = Library.MidZ(cat2, equalPos + 1, 1000);
                                                }
                                            }


                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                {
                    //TOTAL - do this last so that it overrides everything if set.
                    if (dRow.IsTotalRow())
                    {
                        // Skip if defined via formatting
                        if (!backColorSet)
                        {
                            // Level 0 or below uses the total colours and levels 1 to 5 their
                            // sub-total pairs. Higher levels keep whatever colours were already
                            // set.
                            int level = dRow.TotalLevel();
                            if (level <= 0)
                            {
                                e.Row.Background = totalRowBackColor;
                                e.Row.Foreground = totalRowForeColor;
                            }
                            else if (level == 1)
                            {
                                e.Row.Background = subTotalRowBackColor1;
                                e.Row.Foreground = subTotalRowForeColor1;
                            }
                            else if (level == 2)
                            {
                                e.Row.Background = subTotalRowBackColor2;
                                e.Row.Foreground = subTotalRowForeColor2;
                            }
                            else if (level == 3)
                            {
                                e.Row.Background = subTotalRowBackColor3;
                                e.Row.Foreground = subTotalRowForeColor3;
                            }
                            else if (level == 4)
                            {
                                e.Row.Background = subTotalRowBackColor4;
                                e.Row.Foreground = subTotalRowForeColor4;
                            }
                            else if (level == 5)
                            {
                                e.Row.Background = subTotalRowBackColor5;
                                e.Row.Foreground = subTotalRowForeColor5;
                            }
                        }
                        // Total rows get ExtraBold in every cell unless a fweight directive
                        // already set the weight.
                        for (int i = 0; i < dg.Columns.Count; i++)
                        {
                            FrameworkElement parent = dg.Columns[i].GetCellContent(e.Row);
                            DependencyObject cellDo = parent.Parent;
                            DataGridCell cell = cellDo as DataGridCell;
                            if (cell != null)
                            {
                                if (!boldSet)
                                {
                                    cell.FontWeight = System.Windows.FontWeights.ExtraBold;
                                }
                            }
                            if (parent is TextBlock)
                            {
                                var textBox = parent as TextBlock;
                                // Literal "<null>" text in a total row is blanked; other rows keep
                                // it.
                                if (textBox.Text.Equals("<null>"))
                                {
                                    textBox.Text = "";

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports the exception with the type and method name and does not rethrow, so
                // loading carries on with the next row.
                System.Windows.MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", System.Windows.MessageBoxButton.OK);
            }

            return;
        }
    }
}
