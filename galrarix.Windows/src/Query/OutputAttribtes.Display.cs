/*
 * Fills a Windows Forms dialog from one output item of a query, lets the user edit it across the
 * General, Functions, Expression, Sorting, Formatting and Ranking tabs, and writes the values back
 * into that item. Display fills every tab once while _displayActive is set, so the change handlers
 * that this filling raises do not write anything back. The CheckedChanged and click handlers then
 * keep enable states, previews and side lists in step with the user's edits. The sorting,
 * grouping, ranking and total-row colour handlers change the output items or the shared
 * _totalRowList as soon as the user acts. SaveData first checks the name and the scaling factor
 * and only then copies the remaining controls into the item; btOK closes the dialog only when
 * SaveData returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using galrarix.Debug;
using galrarix.Query.Command;
using galrarix.Windows.UserControls;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Display, OK and the designer-wired handlers of the output attributes dialog. The controls
    /// show the output item's attributes as 013 stores them (calc, format, group, filterLink,
    /// scale, function) and btOK writes them back into the same output item.
    /// </summary>
    public partial class OutputAttribtes : Form
    {
        /// <summary>
        /// The level whose colours the two total-row combo boxes currently show and edit.
        /// TotalRowLevelDisplay sets it and TotalRowColorSet reads it. It starts at Data to match
        /// DisplayFormatting, which checks opTotalLevelData first.
        /// </summary>
        private OutputFormatTotalRowItem.Level _totalRowLevel = OutputFormatTotalRowItem.Level.Data;
        /// <summary>
        /// True while controls are being filled by code, in Display and in
        /// lvRanking_SelectedIndexChanged. Handlers such as opAggregation_Changed,
        /// Grouping_Changed, the date options and the ranking editors return early while it is set,
        /// so programmatic checks do not change the output item.
        /// </summary>
        private bool _displayActive;

        /// <summary>
        /// Filter map types in combo order. The array index is the combo's SelectedIndex, and
        /// SaveData saves the SelectedItem string. For example, a stored category "group" matches
        /// index 1 case-insensitively and is saved back as "Group".
        /// </summary>
        private static readonly string[] _filterMapTypes = { "UniqueCode", "Group", "Category" };
        /// <summary>
        /// Filter map return values in combo order. Index 0 is selected when the stored return mode
        /// matches none of them, so "UniqueCodeBrackets" is the fallback both on display and,
        /// through the null-coalescing in SaveData, on save.
        /// </summary>
        private static readonly string[] _filterMapReturns = { "UniqueCodeBrackets", "UniqueCode", "Group", "Code", "Category", "Desc" };
        /// <summary>
        /// Alignment values as stored in the attributes; the empty entry means default. cbAlign
        /// shows translated text, so both display and save go through the index into this array and
        /// never through the combo text. For example, a stored "Right" is lowered to "right" and
        /// selects index 3.
        /// </summary>
        private static readonly string[] _alignments = { "", "left", "center", "right" };

        /// <summary>
        /// Builds a new radio-to-function map on every call. Lookups by sender still work because
        /// the keys are the same control instances each time. Lookup, expression, drill-link and
        /// subquery functions have no radio here, so for those columns no aggregation radio ends up
        /// checked.
        /// </summary>
        private Dictionary<RadioButton, OutputFunction> AggregationRadios()
        {
            return new Dictionary<RadioButton, OutputFunction> {
                { opAggregationNone, OutputFunction.None }, { opAggregationSum, OutputFunction.Sum }, { opAggregationCount, OutputFunction.Count },
                { opAggregationAverage, OutputFunction.Average }, { opAggregationMin, OutputFunction.Minimum }, { opAggregationMax, OutputFunction.Maximum },
                { opAggregationDistinctSum, OutputFunction.SumDistinct }, { opAggregationDistinctCount, OutputFunction.CountDistinct },
                { opAggregationDistinctAverage, OutputFunction.AverageDistinct } };
        }

        /// <summary>
        /// Maps each date radio to its calc function. DisplayFunctions checks the radio whose value
        /// equals the stored function, and SaveData reads the checked one back. A function missing
        /// from this map is shown as no date option.
        /// </summary>
        private Dictionary<RadioButton, OutputCalcFunc> DateRadios()
        {
            return new Dictionary<RadioButton, OutputCalcFunc> {
                { opDateNone, OutputCalcFunc.None }, { opDateYear, OutputCalcFunc.DateYear }, { opDateYearQuarter, OutputCalcFunc.DateYearQuarter },
                { opDateYearMonth, OutputCalcFunc.DateYearMonth }, { opDateQuarter, OutputCalcFunc.DateQuarter }, { opDateMonth, OutputCalcFunc.DateMonth },
                { opDateWeek, OutputCalcFunc.DateWeek }, { opDateWeekSunday, OutputCalcFunc.DateWeekSunday }, { opDateWeekMonday, OutputCalcFunc.DateWeekMonday },
                { opDateWeekDay, OutputCalcFunc.DateWeekDay }, { opDateDay, OutputCalcFunc.DateDay }, { opDateDayOfYear, OutputCalcFunc.DateDayOfYear },
                { opDateTime, OutputCalcFunc.DateTime }, { opDateTimeUtc, OutputCalcFunc.DateTimeUtc }, { opDatePart, OutputCalcFunc.DatePart },
                { opTimePart, OutputCalcFunc.TimePart }, { opHourPart, OutputCalcFunc.HourPart } };
        }

        /// <summary>
        /// Maps each total-level radio to the level whose row colours it selects.
        /// TotalLevel_Changed ignores any sender that is not in this map.
        /// </summary>
        private Dictionary<RadioButton, OutputFormatTotalRowItem.Level> TotalLevelRadios()
        {
            return new Dictionary<RadioButton, OutputFormatTotalRowItem.Level> {
                { opTotalLevelData, OutputFormatTotalRowItem.Level.Data }, { opTotalLevelTotal, OutputFormatTotalRowItem.Level.Total },
                { opTotalLevelTotalGrand, OutputFormatTotalRowItem.Level.TotalGrand }, { opTotalLevelTotal1, OutputFormatTotalRowItem.Level.SubTotal1 },
                { opTotalLevelTotal2, OutputFormatTotalRowItem.Level.SubTotal2 }, { opTotalLevelTotal3, OutputFormatTotalRowItem.Level.SubTotal3 },
                { opTotalLevelTotal4, OutputFormatTotalRowItem.Level.SubTotal4 } };
        }

        /// <summary>
        /// A failure to load the icon is swallowed, so the dialog still opens without it.
        /// </summary>
        private void OutputAttribtes_Load(object sender, EventArgs e)
        {
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("Output");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills every tab from the output item, then opens the tab the caller asked for.
        /// </summary>
        private void Display()
        {
            // The flag is cleared in finally, so the handlers become live again even when filling
            // a tab throws and the error is only logged.
            _displayActive = true;
            try
            {
                galrarix.Query.Command.OutputAttributes attributes = _outputItem.attributes;
                // The title pairs the translated dialog name with the column's description as the
                // query library computes it.
                Text = LanguageTextGet("OutputAttributes") + " - " + galrarix.Query.Library.Output.GetDescription(_queryItem, _outputItem);

                // General
                txName.Text = _outputItem.name;
                // The custom caption and header are saved and blanked for a moment, so that
                // GetDescription and GetHeader return the generated text rather than the
                // customised one. They are put back right after, because the output item must keep
                // its stored values.
                string caption = attributes.caption;
                string header = attributes.header;
                attributes.caption = "";
                attributes.header = "";
                lbCaptionOrginal.Text = galrarix.Query.Library.Output.GetDescription(_queryItem, _outputItem);
                lbHeaderOrginal.Text = galrarix.Query.Library.Output.GetHeader(_queryItem, _outputItem);
                attributes.caption = caption;
                attributes.header = header;
                // An empty stored caption means not customised. The text box still shows the
                // generated caption, so checking the box starts from that text. For example, with
                // caption "" the box is unchecked and the text equals lbCaptionOrginal.
                ckCustomiseCaption.Checked = caption.Length > 0;
                txCaption.Text = caption.Length > 0 ? caption : lbCaptionOrginal.Text;
                txCaption.Enabled = ckCustomiseCaption.Checked;
                btCaptionExpressionLookup.Enabled = ckCustomiseCaption.Checked;
                ckCustomiseHeader.Checked = header.Length > 0;
                txHeader.Text = header.Length > 0 ? header : lbHeaderOrginal.Text;
                txHeader.Enabled = ckCustomiseHeader.Checked;
                btHeaderExpressionLookup.Enabled = ckCustomiseHeader.Checked;

                // Hidden takes precedence over obscured, so exactly one visibility radio is
                // checked. SaveData stores only the hidden flag directly; the obscured choice
                // reaches the item through FormatSave.
                if (_outputItem.hidden) opVisibleHidden.Checked = true;
                else if (_outputItem.IsObscured()) opVisibleObscured.Checked = true;
                else opVisible.Checked = true;
                ckAllowNullValues.Checked = attributes.nulls;

                // The items are the enum values themselves. This lets SelectedItem be assigned
                // from _outputItem.showTotal and read back in SaveData with a type pattern.
                cbShowTotal.Items.Clear();
                foreach (galrarix.Schema.Field.OutputShowTotal v in Enum.GetValues(typeof(galrarix.Schema.Field.OutputShowTotal)))
                    cbShowTotal.Items.Add(v);
                cbShowTotal.SelectedItem = _outputItem.showTotal;
                // The subquery editor button is shown only for columns whose function is SubQuery.
                btSubQueryEdit.Visible = _outputItem.function == OutputFunction.SubQuery;

                // Functions
                DisplayFunctions();

                // Expression
                DisplayExpression();

                // Sorting & Grouping
                DisplaySorting();

                // Formatting
                DisplayFormatting();

                // Ranking (removes its page when the column cannot rank)
                DisplayRanking();

                // _category picks the first page to show. Any category not listed here opens the
                // General tab.
                switch (_category)
                {
                    case Category.Sorting: tabControl1.SelectedTab = tabSorting; break;
                    case Category.Functions: tabControl1.SelectedTab = tabFunctions; break;
                    case Category.ExpressionList: tabControl1.SelectedTab = tabEvalExpression; break;
                    case Category.Formatting: tabControl1.SelectedTab = tabFormatting; break;
                    default: tabControl1.SelectedTab = tabGeneral; break;
                }
                // The expression page exists only for expression columns. SaveData likewise writes
                // the data type and expression buffer only when the function is Expression.
                if (_outputItem.function != OutputFunction.Expression)
                    tabControl1.TabPages.Remove(tabEvalExpression);
            }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
            finally { _displayActive = false; }
        }

        private void DisplayFunctions()
        {
            galrarix.Query.Command.OutputAttributes attributes = _outputItem.attributes;
            // The column's base data type decides which of the number, date and string option
            // groups are enabled. SaveData reads each group only when it is enabled.
            galrarix.Schema.Field.CalDataTypeBase typeBase = galrarix.Query.Library.Output.GetDataTypeBase(_outputItem, true);
            OutputFunction function = _outputItem.function;

            // Lookup columns get the code/description choice instead of aggregations. Exactly one
            // of the two lookup radios is checked when the function is a lookup, and neither is
            // checked otherwise.
            bool isLookup = function == OutputFunction.LookupCode || function == OutputFunction.LookupDesc;
            gpLookupColumns.Visible = isLookup;
            opLookupCode.Checked = function == OutputFunction.LookupCode;
            opLookupDescription.Checked = function == OutputFunction.LookupDesc;

            // Aggregations do not apply to lookup, expression, drill-link or subquery columns.
            // While this group is disabled, SaveData leaves _outputItem.function as it is.
            bool aggregatable = !isLookup && function != OutputFunction.Expression && function != OutputFunction.DrillLink && function != OutputFunction.SubQuery;
            gpAggregations.Enabled = aggregatable;
            foreach (KeyValuePair<RadioButton, OutputFunction> p in AggregationRadios())
            {
                p.Key.Checked = p.Value == function;
                // Sum-like radios depend on IsSumPossible; the other non-None radios depend on
                // ProductSupports being given the function's name. The radio for the current
                // function always stays enabled, so a stored value remains visible. The None radio
                // is never disabled here.
                if (p.Value == OutputFunction.Sum || p.Value == OutputFunction.Average || p.Value == OutputFunction.SumDistinct || p.Value == OutputFunction.AverageDistinct)
                    p.Key.Enabled = galrarix.Query.Library.Output.IsSumPossible(_outputItem, true) || p.Value == function;
                else if (p.Value != OutputFunction.None)
                    p.Key.Enabled = ProductSupports(p.Value.ToString()) || p.Value == function;
            }

            gpNumberOptions.Enabled = typeBase == galrarix.Schema.Field.CalDataTypeBase.Number;
            // Scale encoding: 0 is none, -1 reverses the sign, 1 is absolute, and any other value
            // is a factor. For example, a scale of 1000 checks opScaleScale and shows "1000". A
            // factor of exactly 1 or -1 cannot be expressed, because those values mean the other
            // options.
            opScaleNone.Checked = attributes.scale == 0;
            opScaleReverseSign.Checked = attributes.scale == -1;
            opScaleAbsolute.Checked = attributes.scale == 1;
            opScaleScale.Checked = attributes.scale != 0 && attributes.scale != -1 && attributes.scale != 1;
            txNumberScalingFactor.Text = opScaleScale.Checked ? galrarix.Library.Strings.FormatObject(attributes.scale) : "";
            txNumberScalingFactor.Enabled = opScaleScale.Checked;

            OutputCalcFunc calcFunc = attributes.GetCalFunction();
            gpDateOptions.Enabled = typeBase == galrarix.Schema.Field.CalDataTypeBase.Date;
            foreach (KeyValuePair<RadioButton, OutputCalcFunc> p in DateRadios())
                p.Key.Checked = p.Value == calcFunc;
            // Any stored calc function outside the date map, such as SubString or Rank, is shown
            // as no date option.
            if (!DateRadios().ContainsValue(calcFunc) || calcFunc == OutputCalcFunc.SubString || calcFunc == OutputCalcFunc.Rank) opDateNone.Checked = true;

            gpStringOptions.Enabled = typeBase == galrarix.Schema.Field.CalDataTypeBase.String;
            // The substring start and length are filled even when SubString is not the active
            // function, so the boxes always show whatever parameters the attributes return.
            attributes.GetCalFuncSubStringParms(out int start, out int length);
            opStringSubString.Checked = calcFunc == OutputCalcFunc.SubString;
            opStringNone.Checked = !opStringSubString.Checked;
            txStringSubstringPosition.Text = start.ToString();
            txStringSubStringLength.Text = length.ToString();
            gpStringSegment.Enabled = opStringSubString.Checked;

            // The mapping controls are reset to their defaults first. An output without filter
            // mapping therefore shows the first type, the first return value, empty lists and the
            // None option.
            cbMappingFilterMapType.Items.Clear();
            cbMappingFilterMapType.Items.AddRange(_filterMapTypes);
            cbMappingFilterMapReturnValue.Items.Clear();
            cbMappingFilterMapReturnValue.Items.AddRange(_filterMapReturns);
            cbMappingFilterMapType.SelectedIndex = 0;
            cbMappingFilterMapReturnValue.SelectedIndex = 0;
            txMappingFilterMapList.Text = "";
            txMappingCustomList.Text = "";
            opMappingNone.Checked = true;
            // An option of "FM" is a filter map with a type, return mode and list. Any other
            // option is shown as a custom list. A category or return mode that matches no array
            // entry leaves the combo at index 0.
            if (attributes.FilterMappingActive() && attributes.FilterMappingGet(out string option, out string cat, out string retMode, out string list))
            {
                if (option.Equals("FM"))
                {
                    opMappingFilterMap.Checked = true;
                    int i = Array.FindIndex(_filterMapTypes, s => s.Equals(cat, StringComparison.OrdinalIgnoreCase));
                    if (i >= 0) cbMappingFilterMapType.SelectedIndex = i;
                    i = Array.FindIndex(_filterMapReturns, s => s.Equals(retMode, StringComparison.OrdinalIgnoreCase));
                    if (i >= 0) cbMappingFilterMapReturnValue.SelectedIndex = i;
                    txMappingFilterMapList.Text = list;
                }
                else
                {
                    opMappingCustom.Checked = true;
                    txMappingCustomList.Text = list;
                }
            }
            // Called directly so the enable states match the checked radio even when no
            // CheckedChanged event fired during filling.
            MappingEnable();

            DisplayOutputFilters();
        }

        /// <summary>
        /// Only the controls of the chosen mapping kind are editable. With the None option checked,
        /// every mapping control is disabled.
        /// </summary>
        private void MappingEnable()
        {
            txMappingFilterMapList.Enabled = opMappingFilterMap.Checked;
            cbMappingFilterMapType.Enabled = opMappingFilterMap.Checked;
            cbMappingFilterMapReturnValue.Enabled = opMappingFilterMap.Checked;
            btMappingFilterMapList.Enabled = opMappingFilterMap.Checked;
            txMappingCustomList.Enabled = opMappingCustom.Checked;
        }

        /// <summary>
        /// One row per named filter of the query; checked rows are in filterLink, and a row in
        /// brackets "(name)" drives the dynamic output.
        /// </summary>
        private void DisplayOutputFilters()
        {
            // Keeps lvOutputFilters_ItemCheck from reacting to the checks that are set while the
            // rows are rebuilt. The flag is cleared in finally.
            _outputFiltersItemCheckedActive = true;
            try
            {
                lvOutputFilters.Items.Clear();
                lvOutputFilters.CheckBoxes = true;
                lvOutputFilters.View = View.Details;
                lvOutputFilters.FullRowSelect = true;
                // Columns are added only when the list has none, so repeated calls do not stack
                // columns.
                if (lvOutputFilters.Columns.Count == 0)
                {
                    lvOutputFilters.Columns.Add(LanguageTextGet("Filter"), 200);
                    lvOutputFilters.Columns.Add(LanguageTextGet("Attributes"), 150);
                }
                // filterLink is a comma-separated list; entries are trimmed and empty ones
                // dropped. For example, " A, (B),," becomes ["A", "(B)"].
                List<string> links = _outputItem.attributes.filterLink.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
                List<string> used = new List<string>();
                foreach (FilterItem filterItem in _queryItem.filter.items)
                {
                    // Unnamed filters are skipped, and names are de-duplicated case-insensitively.
                    // For example, filters "Region" and "region" give a single row for the first
                    // one.
                    if (filterItem.name.Length == 0 || used.Contains(filterItem.name.ToLower())) continue;
                    used.Add(filterItem.name.ToLower());
                    ListViewItem item = lvOutputFilters.Items.Add(filterItem.name);
                    item.Tag = filterItem.name;
                    // A bracketed link entry marks this filter as the dynamic driver. The row is
                    // checked when either the bracketed or the plain name appears, and the second
                    // column holds the translated dynamic marker.
                    bool dynamic = links.Any(s => s.Equals("(" + filterItem.name + ")", StringComparison.OrdinalIgnoreCase));
                    item.Checked = dynamic || links.Any(s => s.Equals(filterItem.name, StringComparison.OrdinalIgnoreCase));
                    item.SubItems.Add(dynamic ? LanguageTextGet("DynamicOutput") : "");
                }
                // With no named filters, the whole filter group is disabled.
                grOutputFilters.Enabled = lvOutputFilters.Items.Count > 0;
            }
            finally { _outputFiltersItemCheckedActive = false; }
        }

        /// <summary>
        /// Rebuilds filterLink from the checked rows in list order, taking each name from Tag
        /// rather than from the shown text. A non-empty second column writes the name in brackets.
        /// For example, rows A (checked), B (checked, dynamic) and C (unchecked) give "A,(B)".
        /// Unchecked rows are left out even when marked dynamic.
        /// </summary>
        private string OutputFiltersGet()
        {
            string link = "";
            foreach (ListViewItem item in lvOutputFilters.Items)
            {
                if (!item.Checked) continue;
                if (link.Length > 0) link += ",";
                link += item.SubItems.Count > 1 && item.SubItems[1].Text.Length > 0 ? "(" + (string)item.Tag + ")" : (string)item.Tag;
            }
            return link;
        }

        private void DisplayExpression()
        {
            // The items are the CalDataType values themselves, so SaveData can read the selection
            // back with a type pattern.
            cbExpressionDataType.Items.Clear();
            foreach (galrarix.Schema.Field.CalDataType v in Enum.GetValues(typeof(galrarix.Schema.Field.CalDataType)))
                cbExpressionDataType.Items.Add(v);
            cbExpressionDataType.SelectedItem = _outputItem.dataType;
            txExpressionCode.Text = _outputItem.codePath;
            // An output without an expression object shows an empty buffer. SaveData creates the
            // object on demand.
            txExpressionBuffer.buffer = _outputItem.expression != null ? _outputItem.expression.buffer : "";

            tvExpressionList.Nodes.Clear();
            tvExpressionList.ImageList = imageListMain;
            TreeNode outputs = tvExpressionList.Nodes.Add(LanguageTextGet("Outputs"));
            galrarix.Windows.Library.TreeView.NodeIconSet(outputs, "Folder");
            // Other named outputs are offered as "{%name}" and named filters as "{@name}". The
            // current output is left out of its own list. ExpressionInsert later appends a node's
            // string Tag to the buffer.
            foreach (OutputItem item in _queryItem.output.items)
            {
                if (item == _outputItem || item.name.Length == 0) continue;
                ExpressionNodeAdd(outputs, galrarix.Query.Library.Output.GetDescription(_queryItem, item), "{%" + item.name + "}");
            }
            TreeNode filters = tvExpressionList.Nodes.Add(LanguageTextGet("Filters"));
            galrarix.Windows.Library.TreeView.NodeIconSet(filters, "Folder");
            foreach (FilterItem item in _queryItem.filter.items)
            {
                if (item.name.Length == 0) continue;
                ExpressionNodeAdd(filters, item.name, "{@" + item.name + "}");
            }
            outputs.Expand();
        }

        private void DisplaySorting()
        {
            lvSorted.Items.Clear();
            lvUnsorted.Items.Clear();
            // Both lists get the same detail view and image list. Only lvSorted gets the second
            // column, which SortItemDisplay fills.
            foreach (ListView lv in new[] { lvSorted, lvUnsorted })
            {
                lv.View = View.Details;
                lv.FullRowSelect = true;
                lv.HideSelection = false;
                lv.SmallImageList = imageListMain;
                if (lv.Columns.Count == 0)
                {
                    lv.Columns.Add(LanguageTextGet("Output"), 250);
                    if (lv == lvSorted) lv.Columns.Add(LanguageTextGet("Sort"), 100);
                }
            }
            // A sort value's sign is the direction and its magnitude is the position. The sorted
            // list orders by magnitude, so sorts 2, -1 and 3 are listed in the order -1, 2, 3.
            foreach (OutputItem item in _queryItem.output.items.Where(o => o.sort != 0).OrderBy(o => Math.Abs(o.sort)))
            {
                ListViewItem lvItem = lvSorted.Items.Add("");
                lvItem.Tag = item;
                SortItemDisplay(lvItem);
            }
            // Unsorted outputs are listed only when the query library reports them as sortable.
            foreach (OutputItem item in _queryItem.output.items.Where(o => o.sort == 0))
            {
                if (!galrarix.Query.Library.Output.GetIsSortable(item)) continue;
                lvUnsorted.Items.Add(GetOutputSortDescription(_queryItem, item)).Tag = item;
            }
            // Grouping options depend on whether this output is sorted, so they are refreshed
            // after the lists.
            DisplayGrouping();
        }

        /// <summary>
        /// Shows the grouping radios from the marker string. "[_On]" turns grouping on, "[_Expd]"
        /// wins over "[_Coll]", and anything else that has "[_On]" is basic. For example,
        /// "[_On][_Coll]" checks the collapsed radio. The options are enabled only while this
        /// output has a non-zero sort. Outside Display the checks here raise Grouping_Changed,
        /// which writes the string for the checked radio back into the attributes.
        /// </summary>
        private void DisplayGrouping()
        {
            string group = _outputItem.attributes.group;
            gpGroupingOptions.Enabled = _outputItem.sort != 0;
            ckGroupingNone.Checked = !group.Contains("[_On]");
            ckGroupingExpand.Checked = group.Contains("[_On]") && group.Contains("[_Expd]");
            ckGroupingCollapsed.Checked = group.Contains("[_On]") && !ckGroupingExpand.Checked && group.Contains("[_Coll]");
            ckGroupingBasic.Checked = group.Contains("[_On]") && !ckGroupingExpand.Checked && !ckGroupingCollapsed.Checked;
        }

        private void DisplayFormatting()
        {
            galrarix.Query.Command.OutputAttributes attributes = _outputItem.attributes;
            // The number, date and period sections are all read from the one OutputFormat that
            // GetFormat returns.
            OutputFormat format = attributes.GetFormat();

            ckFormatNumber.Checked = format.fNumber.active;
            cbFormatCurrency.Text = format.fNumber.currency;
            cbFormatNumberSuffix.Text = format.fNumber.suffix;
            // The stored value is clamped into the control's range, because NumericUpDown.Value
            // throws for values outside Minimum and Maximum. The same clamping is applied to the
            // period start month and to the width.
            spFormatNumberDecimalPlaces.Value = Math.Max(spFormatNumberDecimalPlaces.Minimum, Math.Min(spFormatNumberDecimalPlaces.Maximum, format.fNumber.decPlaces));
            cbFormatNumberSep.Text = format.fNumber.decSep;
            cbFormatNumber1000Sep.Text = format.fNumber.thoSep;
            ckFormatNumberShowZeros.Checked = format.fNumber.showZeros;
            ckFormatNumberShowNegInBrackets.Checked = format.fNumber.showNegBracket;
            ckFormatNumberShowNegInRed.Checked = format.fNumber.showNegAsRed;
            grFormatNumber.Enabled = ckFormatNumber.Checked;

            ckFormatDate.Checked = format.fDate.Active();
            cbFormatDate.Text = format.fDate.format;
            grFormatDate.Enabled = ckFormatDate.Checked;

            ckFormatPeriods.Checked = format.fPeriod.Active();
            cbFormatPeriods.Text = format.fPeriod.format;
            spFormatPeriodsFinStartMonth.Value = Math.Max(spFormatPeriodsFinStartMonth.Minimum, Math.Min(spFormatPeriodsFinStartMonth.Maximum, format.fPeriod.yearStart));
            grFormatPeriods.Enabled = ckFormatPeriods.Checked;

            // All four colour combos hold the same _colorList entries. ColorSelect and ColorGet
            // match entries by their ToString text.
            foreach (ComboBox cb in new[] { cbCustomizeBackColor, cbCustomizeFontColor, cbTotalBackColor, cbTotalFontColor })
            {
                cb.Items.Clear();
                foreach (object color in _colorList) cb.Items.Add(color);
            }
            cbAlign.Items.Clear();
            // The entries shown are translated, which is why the saved alignment is taken by index
            // from _alignments.
            foreach (string a in _alignments) cbAlign.Items.Add(a.Length == 0 ? LanguageTextGet("Default") : LanguageTextGet(a));

            int width = attributes.GetFormatWidth();
            string halign = attributes.GetFormatColumnHeaderAlign();
            string bcolor = attributes.GetFormatBackColor();
            string fcolor = attributes.GetFormatForeColor();
            // The width/alignment/colour section counts as customised when any of its four stored
            // values is set.
            ckWidthCustomize.Checked = width != 0 || halign.Length > 0 || bcolor.Length > 0 || fcolor.Length > 0;
            spWidth.Value = Math.Max(spWidth.Minimum, Math.Min(spWidth.Maximum, width));
            // An unknown alignment gives IndexOf -1, which Math.Max turns into index 0, the
            // default entry.
            cbAlign.SelectedIndex = Math.Max(0, Array.IndexOf(_alignments, halign.ToLower()));
            ColorSelect(cbCustomizeBackColor, bcolor);
            ColorSelect(cbCustomizeFontColor, fcolor);
            grWidth.Enabled = ckWidthCustomize.Checked;

            // _totalRowList holds the total-row colours that the level radios and colour combos
            // edit. FormatSave serialises it with MetaGet when the total-row box is checked.
            _totalRowList = attributes.GetTotalRow(OutputFormatTotalRowItem.Level.None, false);
            ckTotalRowCustomize.Checked = attributes.GetTotalRowAsText().Length > 0;
            grTotalRow.Enabled = ckTotalRowCustomize.Checked;
            // TotalRowLevelDisplay is called directly because checking an already-checked radio
            // raises no CheckedChanged.
            opTotalLevelData.Checked = true;
            TotalRowLevelDisplay(OutputFormatTotalRowItem.Level.Data);

            FormatDatePreview();
            FormatPeriodPreview();
        }

        /// <summary>
        /// Matches a combo item by its text, ignoring case. When nothing matches, which includes an
        /// empty colour, the first item is selected instead. Each assignment raises
        /// SelectedIndexChanged, which is why TotalRowLevelDisplay suppresses TotalRowColorSet.
        /// </summary>
        private void ColorSelect(ComboBox cb, string color)
        {
            cb.SelectedIndex = -1;
            for (int i = 0; i < cb.Items.Count; i++)
            {
                if (cb.Items[i].ToString().Equals(color, StringComparison.OrdinalIgnoreCase)) { cb.SelectedIndex = i; return; }
            }
            if (cb.Items.Count > 0) cb.SelectedIndex = 0;
        }

        /// <summary>
        /// The Default colour is stored as an empty string, so choosing Default and choosing
        /// nothing save the same value. ColorSelect turns "" back into the first item.
        /// </summary>
        private string ColorGet(ComboBox cb)
        {
            if (cb.SelectedItem == null) return "";
            if (cb.SelectedItem.Equals(galrarix.Query.Publish.Color.Default)) return "";
            return cb.SelectedItem.ToString();
        }

        /// <summary>
        /// The level is recorded before the combos change, so later colour edits are applied to
        /// this level. A level that has no entry shows the first colour item in both combos.
        /// </summary>
        private void TotalRowLevelDisplay(OutputFormatTotalRowItem.Level level)
        {
            _totalRowLevel = level;
            _totalRowColorSetSuppress = true;
            try
            {
                OutputFormatTotalRowItem item = _totalRowList.Find(level);
                ColorSelect(cbTotalBackColor, item == null ? "" : item.bColor.ToString());
                ColorSelect(cbTotalFontColor, item == null ? "" : item.fColor.ToString());
            }
            finally { _totalRowColorSetSuppress = false; }
        }

        /// <summary>
        /// The first colour change at a level adds an entry for that level. Both colours are then
        /// taken from the current combos, and a selection that is not a Color is stored as Default.
        /// </summary>
        private void TotalRowColorSet()
        {
            if (_totalRowColorSetSuppress || _totalRowList == null) return;
            OutputFormatTotalRowItem item = _totalRowList.Find(_totalRowLevel);
            if (item == null)
            {
                item = new OutputFormatTotalRowItem(_totalRowLevel);
                _totalRowList.items.Add(item);
            }
            item.bColor = cbTotalBackColor.SelectedItem is galrarix.Query.Publish.Color b ? b : galrarix.Query.Publish.Color.Default;
            item.fColor = cbTotalFontColor.SelectedItem is galrarix.Query.Publish.Color f ? f : galrarix.Query.Publish.Color.Default;
        }

        /// <summary>
        /// The date preview formats the current time with the typed format. An inactive format or
        /// one that throws shows dashes, so typing a partial format never raises an error.
        /// </summary>
        private void FormatDatePreview()
        {
            try
            {
                OutputFormatDate f = new OutputFormatDate();
                f.format = cbFormatDate.Text;
                lbFormatDatePreview.Text = f.Active() ? f.GetText(DateTime.Now) : "----";
            }
            catch { lbFormatDatePreview.Text = "----"; }
        }

        private void FormatPeriodPreview()
        {
            try
            {
                OutputFormatPeriod f = new OutputFormatPeriod();
                f.format = cbFormatPeriods.Text;
                f.yearStart = (int)spFormatPeriodsFinStartMonth.Value;
                // The period is passed as year times 100 plus month. For example, month 3 of year
                // Y is Y*100+3, so the preview follows the chosen financial start month.
                lbFormatPeriodPreview.Text = f.Active() ? f.GetText(DateTime.Now.Year * 100 + DateTime.Now.Month) : "---";
            }
            catch { lbFormatPeriodPreview.Text = "---"; }
        }

        /// <summary>
        /// Builds a new format from the controls only, ignoring what the item stored. An unchecked
        /// number section sets fNumber to null, while unchecked date and period sections leave
        /// those parts as the new object holds them.
        /// </summary>
        private OutputFormat FormatGet()
        {
            OutputFormat format = new OutputFormat();
            if (ckFormatNumber.Checked)
            {
                format.fNumber.currency = cbFormatCurrency.Text;
                format.fNumber.suffix = cbFormatNumberSuffix.Text;
                // The decimal-places spinner value is cast to short to fit the decPlaces field.
                format.fNumber.decPlaces = (short)spFormatNumberDecimalPlaces.Value;
                format.fNumber.decSep = cbFormatNumberSep.Text;
                format.fNumber.thoSep = cbFormatNumber1000Sep.Text;
                format.fNumber.showZeros = ckFormatNumberShowZeros.Checked;
                format.fNumber.showNegBracket = ckFormatNumberShowNegInBrackets.Checked;
                format.fNumber.showNegAsRed = ckFormatNumberShowNegInRed.Checked;
            }
            else format.fNumber = null;
            if (ckFormatDate.Checked) format.fDate.format = cbFormatDate.Text;
            if (ckFormatPeriods.Checked)
            {
                format.fPeriod.format = cbFormatPeriods.Text;
                format.fPeriod.yearStart = (int)spFormatPeriodsFinStartMonth.Value;
            }
            return format;
        }

        private void FormatSave(OutputItem outputItem)
        {
            OutputFormat format = FormatGet();
            bool custom = ckWidthCustomize.Checked;
            // Width, alignment and colours are written only when the customise box is checked;
            // otherwise they are saved as 0 and empty strings. The obscured visibility choice is
            // passed here. Total-row data is saved only when that section is customised and a list
            // exists.
            outputItem.attributes.SetFormat(format, custom ? (int)spWidth.Value : 0, custom ? _alignments[Math.Max(0, cbAlign.SelectedIndex)] : "",
                opVisibleObscured.Checked, custom ? ColorGet(cbCustomizeBackColor) : "", custom ? ColorGet(cbCustomizeFontColor) : "",
                ckTotalRowCustomize.Checked && _totalRowList != null ? _totalRowList.MetaGet() : "");
        }

        /// <summary>
        /// Writes the controls back into the output item; false (with a message) when a value is
        /// not valid, so the dialog stays open.
        /// </summary>
        private bool SaveData()
        {
            // Every check that can fail comes before the first assignment, so returning false
            // leaves this method's writes undone.
            galrarix.Query.Command.OutputAttributes attributes = _outputItem.attributes;
            // The name is trimmed and cleaned of invalid characters, then compared
            // case-insensitively with the other outputs. An empty name is accepted and never
            // counts as a duplicate.
            string name = galrarix.Library.Strings.CodeGroomForInvalidChars(txName.Text.Trim());
            if (name.Length > 0 && _queryItem.output.items.Any(o => o != _outputItem && o.name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                MessageBox.Show(LanguageTextGet("OutputNameAlreadyUsed", name), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tabControl1.SelectedTab = tabGeneral;
                return false;
            }
            double scale = 0;
            if (opScaleScale.Checked)
            {
                // The factor is parsed with the current culture. Zero is rejected, because a scale
                // of 0 means no scaling.
                if (!double.TryParse(txNumberScalingFactor.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out scale) || scale == 0)
                {
                    MessageBox.Show(LanguageTextGet("InvalidScalingFactor"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tabControl1.SelectedTab = tabFunctions;
                    return false;
                }
            }
            else if (opScaleReverseSign.Checked) scale = -1;
            else if (opScaleAbsolute.Checked) scale = 1;

            _outputItem.name = name;
            attributes.caption = ckCustomiseCaption.Checked ? txCaption.Text : "";
            attributes.header = ckCustomiseHeader.Checked ? txHeader.Text : "";
            _outputItem.hidden = opVisibleHidden.Checked;
            attributes.nulls = ckAllowNullValues.Checked;
            if (cbShowTotal.SelectedItem is galrarix.Schema.Field.OutputShowTotal showTotal) _outputItem.showTotal = showTotal;

            // The function is set from the lookup choice for lookup columns, from the checked
            // aggregation radio when aggregations apply, and left unchanged otherwise.
            if (gpLookupColumns.Visible)
                _outputItem.function = opLookupDescription.Checked ? OutputFunction.LookupDesc : OutputFunction.LookupCode;
            else if (gpAggregations.Enabled)
            {
                foreach (KeyValuePair<RadioButton, OutputFunction> p in AggregationRadios())
                    if (p.Key.Checked) _outputItem.function = p.Value;
            }
            // A non-number column always saves scale 0, whatever scale radio was left checked.
            attributes.scale = gpNumberOptions.Enabled ? scale : 0;

            // Calc: a rank function is kept as the ranking tab edits it; otherwise the date or
            // text option chosen, then the filter mapping appended.
            if (attributes.GetCalFunction() != OutputCalcFunc.Rank)
            {
                // The date choice counts only while the date group is enabled. A substring choice
                // in an enabled string group takes precedence over any date choice.
                OutputCalcFunc calcFunc = OutputCalcFunc.None;
                if (gpDateOptions.Enabled)
                    foreach (KeyValuePair<RadioButton, OutputCalcFunc> p in DateRadios())
                        if (p.Key.Checked) calcFunc = p.Value;
                if (gpStringOptions.Enabled && opStringSubString.Checked)
                    attributes.SetCalFunction(OutputCalcFunc.SubString, galrarix.Library.Data.ValInt(txStringSubstringPosition.Text), galrarix.Library.Data.ValInt(txStringSubStringLength.Text));
                else
                {
                    // With no date option, calc is cleared before SetCalFunction(None) is called.
                    if (calcFunc == OutputCalcFunc.None) attributes.calc = "";
                    attributes.SetCalFunction(calcFunc);
                }
            }
            // A mapping is written only when its list has non-blank text, with whitespace groomed.
            // The combo values fall back to the first type and return value. When neither branch
            // applies, this step writes no mapping.
            if (opMappingFilterMap.Checked && txMappingFilterMapList.Text.Trim().Length > 0)
                attributes.FilterMappingSet("FM", (string)cbMappingFilterMapType.SelectedItem ?? "UniqueCode", (string)cbMappingFilterMapReturnValue.SelectedItem ?? "UniqueCodeBrackets", galrarix.Library.Strings.GroomWhiteSpace(txMappingFilterMapList.Text));
            else if (opMappingCustom.Checked && txMappingCustomList.Text.Trim().Length > 0)
                attributes.FilterMappingSet("CM", "", "", galrarix.Library.Strings.GroomWhiteSpace(txMappingCustomList.Text));

            attributes.filterLink = OutputFiltersGet();

            // The data type and expression buffer are saved only for expression columns, and the
            // Expression object is created if the item has none.
            if (_outputItem.function == OutputFunction.Expression)
            {
                if (cbExpressionDataType.SelectedItem is galrarix.Schema.Field.CalDataType dataType) _outputItem.dataType = dataType;
                if (_outputItem.expression == null) _outputItem.expression = new Expression();
                _outputItem.expression.buffer = txExpressionBuffer.buffer;
            }

            // The group string is rebuilt from the radios and stays empty for an unsorted output,
            // whatever radio is checked.
            attributes.group = "";
            if (_outputItem.sort != 0)
            {
                if (ckGroupingBasic.Checked) attributes.group = "[_On]";
                else if (ckGroupingCollapsed.Checked) attributes.group = "[_On][_Coll]";
                else if (ckGroupingExpand.Checked) attributes.group = "[_On][_Expd]";
            }

            FormatSave(_outputItem);

            // The apply-to-all values are refreshed from the final controls, so they match what
            // was just saved even if an apply button was pressed before later edits.
            _applyToAllOutputFormat = FormatGet();
            _applyToAllOutputRowList = _totalRowList;
            return true;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // When SaveData refuses, the dialog stays open on the tab it switched to. An
                // exception is logged and also leaves the dialog open.
                if (!SaveData()) return;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryBuilderOutputs, "querybuilderoutputattributes");
        }

        private void btSystemProperties_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the global properties window modally for the query's service code. Nothing
                // is read back from it here.
                galrarix.Windows.Misc.GlobalProperties window = new galrarix.Windows.Misc.GlobalProperties(_gateway, _userSessionID, _queryItem.serviceCode, _localization, true);
                window.ShowDialog(this);
            }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void OutputAttribtes_Resize(object sender, EventArgs e)
        {
            // _resizingActive prevents a nested Resize from re-entering while the list columns are
            // adjusted, and is cleared in finally. Errors during resizing are ignored.
            if (_resizingActive) return;
            _resizingActive = true;
            try
            {
                galrarix.Library.DpiScaling.ResizeListViewColumns(this, lvSorted);
                galrarix.Library.DpiScaling.ResizeListViewColumns(this, lvUnsorted);
                _resizingDone = true;
            }
            catch { }
            finally { _resizingActive = false; }
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Grouping is redrawn whenever the Sorting tab is shown, so its enabled state follows
            // the current sort of this output.
            if (tabControl1.SelectedTab == tabSorting) DisplayGrouping();
        }

        private void splitContainerExpression_Panel2_SizeChanged(object sender, EventArgs e)
        {
            // The find box fills Panel2 minus the close button and a 4-pixel margin, but is never
            // narrower than 20 pixels. The close button then sits 2 pixels to its right.
            txFind.Width = Math.Max(20, splitContainerExpression.Panel2.Width - txFind.Left - btFindClose.Width - 4);
            btFindClose.Left = txFind.Right + 2;
        }

        #region General

        /// <summary>
        /// Unchecking puts the generated caption back into the box. SaveData then stores an empty
        /// caption, because the box is unchecked.
        /// </summary>
        private void ckCustomiseCaption_CheckedChanged(object sender, EventArgs e)
        {
            txCaption.Enabled = ckCustomiseCaption.Checked;
            btCaptionExpressionLookup.Enabled = ckCustomiseCaption.Checked;
            if (!ckCustomiseCaption.Checked) txCaption.Text = lbCaptionOrginal.Text;
        }

        private void ckCustomiseHeader_CheckedChanged(object sender, EventArgs e)
        {
            txHeader.Enabled = ckCustomiseHeader.Checked;
            btHeaderExpressionLookup.Enabled = ckCustomiseHeader.Checked;
            if (!ckCustomiseHeader.Checked) txHeader.Text = lbHeaderOrginal.Text;
        }

        /// <summary>
        /// The expression picker starts from the current text. The target text is replaced only
        /// when the picker closes with OK.
        /// </summary>
        private void ExpressionLookup(TextBox target)
        {
            galrarix.Windows.Lookup.ExpressionFunctions window = new galrarix.Windows.Lookup.ExpressionFunctions(LanguageTextGet("Expression"), target.Text, _queryItem, _outputItem, _localization);
            if (window.ShowDialog(this) == DialogResult.OK) target.Text = window._result;
        }

        private void btCaptionExpressionLookup_Click(object sender, EventArgs e)
        {
            try { ExpressionLookup(txCaption); }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btHeaderExpressionLookup_Click(object sender, EventArgs e)
        {
            try { ExpressionLookup(txHeader); }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btSubQueryEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The subquery object is created before the editor opens, so the editor always
                // receives a query holder. The edited query is stored only when the editor returns
                // OK.
                if (_outputItem.attributes.subQuery == null) _outputItem.attributes.subQuery = new OutputSubQuery();
                galrarix.Windows.Query.QueryMain window = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, _outputItem.attributes.subQuery.queryItem, _modes);
                if (window.ShowDialog(this) == DialogResult.OK) _outputItem.attributes.subQuery.queryItem = window._queryItem;
            }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        #endregion

        #region Functions

        private void opAggregation_Changed(object sender)
        {
            // CheckedChanged fires both for the radio being unchecked and for the one being
            // checked, so only the newly checked radio is handled. Fills by Display are ignored.
            if (_displayActive || !(sender is RadioButton rb) || !rb.Checked) return;
            // Distinct and plain aggregations of one column exclude the grouping and the
            // totals of the same column.
            if (AggregationRadios()[rb] != OutputFunction.None && _outputItem.showTotal == galrarix.Schema.Field.OutputShowTotal.None)
                cbShowTotal.SelectedItem = galrarix.Schema.Field.OutputShowTotal.Auto;
        }

        private void opAggregationNone_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }
        private void opAggregationSum_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }
        private void opAggregationCount_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }
        private void opAggregationAverage_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }
        private void opAggregationMin_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }
        private void opAggregationMax_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }
        private void opAggregationDistinctSum_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }
        private void opAggregationDistinctCount_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }
        private void opAggregationDistinctAverage_CheckedChanged(object sender, EventArgs e) { opAggregation_Changed(sender); }

        private void opScaleScale_CheckedChanged(object sender, EventArgs e)
        {
            txNumberScalingFactor.Enabled = opScaleScale.Checked;
            // Choosing a factor with an empty box pre-fills "1000", which SaveData then parses
            // like typed text.
            if (opScaleScale.Checked && txNumberScalingFactor.Text.Length == 0) txNumberScalingFactor.Text = "1000";
        }

        private void opStringSubString_CheckedChanged(object sender, EventArgs e)
        {
            gpStringSegment.Enabled = opStringSubString.Checked;
        }

        // Date-time and date part both change the column's type; the date format applies to them.
        private void opDateTime_CheckedChanged(object sender, EventArgs e)
        {
            // During user edits, choosing date-time while date formatting is off clears the date
            // format text. The date-part handler below does the same.
            if (!_displayActive && opDateTime.Checked && !ckFormatDate.Checked) cbFormatDate.Text = "";
        }

        private void opDatePart_CheckedChanged(object sender, EventArgs e)
        {
            if (!_displayActive && opDatePart.Checked && !ckFormatDate.Checked) cbFormatDate.Text = "";
        }

        private void opMappingNone_CheckedChanged(object sender, EventArgs e) { MappingEnable(); }
        private void opMappingFilterMap_CheckedChanged(object sender, EventArgs e) { MappingEnable(); }
        private void opMappingCustom_CheckedChanged(object sender, EventArgs e) { MappingEnable(); }

        private void opMappingCustom_MouseEnter(object sender, EventArgs e)
        {
            // The tooltip text is set when the mouse enters, so it always uses the current
            // translated hint.
            toolTip1.SetToolTip(opMappingCustom, LanguageTextGet("OutputMappingCustomHint"));
        }

        private void lbFilterMapFilterMapList_MouseEnter(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(lbFilterMapFilterMapList, LanguageTextGet("OutputMappingFilterMapHint"));
        }

        private void btMappingFilterMapList_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the filter mapping maintenance window for the query's service code. The
                // list text in this dialog is not changed by it.
                QueryFilterMapping window = new QueryFilterMapping(_userSessionID, _queryItem.serviceCode, _gateway, _localization);
                window.ShowDialog(this);
            }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void lvOutputFilters_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the check state changes, so e.NewValue is the state about to
            // be applied. Events raised by code are skipped while the flag is set.
            if (_outputFiltersItemCheckedActive) return;
            // Unchecking a filter also drops its dynamic-output mark.
            if (e.NewValue == CheckState.Unchecked && lvOutputFilters.Items[e.Index].SubItems.Count > 1)
                lvOutputFilters.Items[e.Index].SubItems[1].Text = "";
        }

        private void btFiltedOutputsSetDynamicDriver_Click(object sender, EventArgs e)
        {
            // Without a selected row, nothing changes.
            if (lvOutputFilters.SelectedItems.Count == 0) return;
            // One dynamic driver per output.
            foreach (ListViewItem item in lvOutputFilters.Items) if (item.SubItems.Count > 1) item.SubItems[1].Text = "";
            // The selected row is checked under suppression, so lvOutputFilters_ItemCheck does not
            // react. The marker is then set, so OutputFiltersGet writes this row in brackets.
            ListViewItem selected = lvOutputFilters.SelectedItems[0];
            _outputFiltersItemCheckedActive = true;
            selected.Checked = true;
            _outputFiltersItemCheckedActive = false;
            selected.SubItems[1].Text = LanguageTextGet("DynamicOutput");
        }

        private void btFiltedOutputsClearDynamicDriver_Click(object sender, EventArgs e)
        {
            // Clears every dynamic marker but leaves the check boxes as they are. The filters stay
            // linked, just without a driver.
            foreach (ListViewItem item in lvOutputFilters.Items) if (item.SubItems.Count > 1) item.SubItems[1].Text = "";
        }

        #endregion

        #region Expression

        private void ExpressionInsert(TreeNode node)
        {
            // Folder nodes and other nodes without a non-empty string Tag insert nothing.
            if (node == null || !(node.Tag is string syntax) || syntax.Length == 0) return;
            // The syntax is appended at the end of the buffer, whatever the cursor position.
            txExpressionBuffer.buffer = txExpressionBuffer.buffer + syntax;
        }

        private void tvExpressionList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The tooltip shows the syntax that a double-click would insert.
            toolTip1.SetToolTip(tvExpressionList, e.Node != null && e.Node.Tag is string s ? s : "");
        }

        private void tvExpressionList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e) { ExpressionInsert(e.Node); }

        private void tvFind_AfterSelect(object sender, TreeViewEventArgs e)
        {
            toolTip1.SetToolTip(tvFind, e.Node != null && e.Node.Tag is string s ? s : "");
        }

        private void tvFind_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e) { ExpressionInsert(e.Node); }

        private void txFind_TextChanged(object sender, EventArgs e)
        {
            // Searching starts at two characters. A shorter text closes the find view and shows
            // the full tree again.
            if (txFind.Text.Length > 1)
            {
                _findDisplayMode = true;
                btFindClose.Visible = true;
                galrarix.Windows.Library.TreeView.FindExecute(tvExpressionList, tvFind, txFind.Text, true);
            }
            else btFindClose_Click(sender, null);
        }

        private void btFindClose_Click(object sender, EventArgs e)
        {
            _findDisplayMode = false;
            tvFind.Visible = false;
            tvExpressionList.Visible = true;
            btFindClose.Visible = false;
            // The text is cleared only when it is longer than one character. Clearing it raises
            // TextChanged, which calls this method again with length 0, so there is no further
            // recursion.
            if (txFind.Text.Length > 1) txFind.Text = "";
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Moves the first selected row by delta places and ignores moves past either end.
        /// SortResync runs after the move, and every row is redrawn so the shown positions follow
        /// the new order.
        /// </summary>
        private void SortMove(int delta)
        {
            if (lvSorted.SelectedItems.Count == 0) return;
            ListViewItem item = lvSorted.SelectedItems[0];
            int index = item.Index + delta;
            if (index < 0 || index >= lvSorted.Items.Count) return;
            lvSorted.Items.Remove(item);
            lvSorted.Items.Insert(index, item);
            SortResync();
            foreach (ListViewItem i in lvSorted.Items) SortItemDisplay(i);
            item.Selected = true;
        }

        private void cmSortAdd_Click(object sender, EventArgs e)
        {
            // The selection is copied with ToList because items are removed while looping. Each
            // output gets the next position in ascending order; for example, with 2 sorted rows,
            // adding two more gives them 3 and 4.
            foreach (ListViewItem item in lvUnsorted.SelectedItems.Cast<ListViewItem>().ToList())
            {
                OutputItem outputItem = (OutputItem)item.Tag;
                outputItem.sort = lvSorted.Items.Count + 1;
                lvUnsorted.Items.Remove(item);
                SortItemAdd(outputItem);
            }
            // Grouping is redrawn because this output may now be sorted.
            DisplayGrouping();
        }

        private void cmSortRemove_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvSorted.SelectedItems.Cast<ListViewItem>().ToList())
            {
                OutputItem outputItem = (OutputItem)item.Tag;
                // Removing an output from the sort also clears its grouping, since grouping needs
                // a non-zero sort.
                outputItem.sort = 0;
                outputItem.attributes.group = "";
                lvSorted.Items.Remove(item);
                lvUnsorted.Items.Add(GetOutputSortDescription(_queryItem, outputItem)).Tag = outputItem;
            }
            SortResync();
            foreach (ListViewItem i in lvSorted.Items) SortItemDisplay(i);
            DisplayGrouping();
        }

        private void cmSortMoveUp_Click(object sender, EventArgs e) { SortMove(-1); }
        private void cmSortMoveDown_Click(object sender, EventArgs e) { SortMove(1); }

        /// <summary>
        /// Keeps each selected output's magnitude and applies dir as the sign. A zero sort falls
        /// back to the row's position plus one. For example, a sort of 3 with dir -1 becomes -3.
        /// </summary>
        private void SortDirection(int dir)
        {
            foreach (ListViewItem item in lvSorted.SelectedItems)
            {
                OutputItem outputItem = (OutputItem)item.Tag;
                outputItem.sort = dir * Math.Abs(outputItem.sort == 0 ? item.Index + 1 : outputItem.sort);
                SortItemDisplay(item);
            }
        }

        private void cmSortAscending_Click(object sender, EventArgs e) { SortDirection(1); }
        private void cmSortDescending_Click(object sender, EventArgs e) { SortDirection(-1); }

        private void lvSorted_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool any = lvSorted.SelectedItems.Count > 0;
            cmSortRemove.Enabled = any;
            cmSortMoveUp.Enabled = any;
            cmSortMoveDown.Enabled = any;
            cmSortAscending.Enabled = any;
            cmSortDescending.Enabled = any;
        }

        private void lvUnsorted_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmSortAdd.Enabled = lvUnsorted.SelectedItems.Count > 0;
        }

        private void lvSorted_DoubleClick(object sender, EventArgs e) { cmSortRemove_Click(sender, e); }
        private void lvUnsorted_DoubleClick(object sender, EventArgs e) { cmSortAdd_Click(sender, e); }

        private void lvSorted_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || lvSorted.SelectedItems.Count == 0) return;
            // A right-click flips the direction of the whole selection based on the first selected
            // row. For example, if that row's sort is -2, all selected rows become ascending.
            SortDirection(((OutputItem)lvSorted.SelectedItems[0].Tag).sort < 0 ? 1 : -1);
        }

        private void lvUnsorted_MouseUp(object sender, MouseEventArgs e)
        {
            // A right-click in the unsorted list adds the selected outputs, the same as a
            // double-click.
            if (e.Button == MouseButtons.Right) cmSortAdd_Click(sender, e);
        }

        private void Grouping_Changed(object sender)
        {
            // Only the newly checked radio is handled, and fills by Display are ignored.
            if (_displayActive || !(sender is RadioButton rb) || !rb.Checked) return;
            // The grouping string is written into the attributes at once, and the None radio
            // stores "". SaveData rebuilds the string from the radios again when OK is pressed.
            _outputItem.attributes.group = rb == ckGroupingBasic ? "[_On]" : rb == ckGroupingCollapsed ? "[_On][_Coll]" : rb == ckGroupingExpand ? "[_On][_Expd]" : "";
            // Only this output's row in the sorted list is redrawn, so its shown grouping follows
            // the change.
            foreach (ListViewItem item in lvSorted.Items) if (item.Tag == _outputItem) SortItemDisplay(item);
        }

        private void ckGroupingNone_CheckedChanged(object sender, EventArgs e) { Grouping_Changed(sender); }
        private void ckGroupingBasic_CheckedChanged(object sender, EventArgs e) { Grouping_Changed(sender); }
        private void ckGroupingCollapsed_CheckedChanged(object sender, EventArgs e) { Grouping_Changed(sender); }
        private void ckGroupingExpand_CheckedChanged(object sender, EventArgs e) { Grouping_Changed(sender); }

        #endregion

        #region Formatting

        /// <summary>
        /// Each section's group box is enabled only while its check box is on. The date and period
        /// toggles also refresh their previews.
        /// </summary>
        private void ckFormatNumber_CheckedChanged(object sender, EventArgs e) { grFormatNumber.Enabled = ckFormatNumber.Checked; }
        private void ckFormatDate_CheckedChanged(object sender, EventArgs e) { grFormatDate.Enabled = ckFormatDate.Checked; FormatDatePreview(); }
        private void ckFormatPeriods_CheckedChanged(object sender, EventArgs e) { grFormatPeriods.Enabled = ckFormatPeriods.Checked; FormatPeriodPreview(); }
        private void ckWidthCustomize_CheckedChanged(object sender, EventArgs e) { grWidth.Enabled = ckWidthCustomize.Checked; }
        private void ckTotalRowCustomize_CheckedChanged(object sender, EventArgs e) { grTotalRow.Enabled = ckTotalRowCustomize.Checked; }
        /// <summary>
        /// The period preview follows typing, list selection and the start month, because each of
        /// these changes its input.
        /// </summary>
        private void cbFormatDate_TextChanged(object sender, EventArgs e) { FormatDatePreview(); }
        private void cbFormatPeriods_TextChanged(object sender, EventArgs e) { FormatPeriodPreview(); }
        private void cbFormatPeriods_SelectedIndexChanged(object sender, EventArgs e) { FormatPeriodPreview(); }
        private void spFormatPeriodsFinStartMonth_ValueChanged(object sender, EventArgs e) { FormatPeriodPreview(); }

        private void TotalLevel_Changed(object sender)
        {
            // Only a checked radio found in TotalLevelRadios changes the level being edited.
            if (sender is RadioButton rb && rb.Checked && TotalLevelRadios().TryGetValue(rb, out OutputFormatTotalRowItem.Level level))
                TotalRowLevelDisplay(level);
        }

        private void opTotalLevelData_CheckedChanged(object sender, EventArgs e) { TotalLevel_Changed(sender); }
        private void opTotalLevelTotal_CheckedChanged(object sender, EventArgs e) { TotalLevel_Changed(sender); }
        private void opTotalLevelTotalGrand_CheckedChanged(object sender, EventArgs e) { TotalLevel_Changed(sender); }
        private void opTotalLevelTotal1_CheckedChanged(object sender, EventArgs e) { TotalLevel_Changed(sender); }
        private void opTotalLevelTotal2_CheckedChanged(object sender, EventArgs e) { TotalLevel_Changed(sender); }
        private void opTotalLevelTotal3_CheckedChanged(object sender, EventArgs e) { TotalLevel_Changed(sender); }
        private void opTotalLevelTotal4_CheckedChanged(object sender, EventArgs e) { TotalLevel_Changed(sender); }
        /// <summary>
        /// A change in either colour combo saves both colours for the current level, unless
        /// TotalRowLevelDisplay is filling them.
        /// </summary>
        private void cbTotalBackColor_SelectedIndexChanged(object sender, EventArgs e) { TotalRowColorSet(); }
        private void cbTotalFontColor_SelectedIndexChanged(object sender, EventArgs e) { TotalRowColorSet(); }

        /// <summary>
        /// Marks one formatting section for every output; the caller (QueryDefine) copies
        /// _applyToAllOutputFormat / _applyToAllOutputRowList to the other outputs after OK.
        /// </summary>
        private void btApplyToAllOutputsNums_Click(object sender, EventArgs e) { _applyToAllOutputsNum = true; ApplyToAllConfirm(); }
        private void btApplyToAllOutputsDates_Click(object sender, EventArgs e) { _applyToAllOutputsDate = true; ApplyToAllConfirm(); }
        private void btApplyToAllOutputsPeriods_Click(object sender, EventArgs e) { _applyToAllOutputsPeriod = true; ApplyToAllConfirm(); }
        private void btApplyToAllOutputsMisc_Click(object sender, EventArgs e) { _applyToAllOutputsHeader = true; ApplyToAllConfirm(); }
        private void btApplyToAllOutputsTotal_Click(object sender, EventArgs e) { _applyToAllOutputsTotalRows = true; ApplyToAllConfirm(); }

        private void ApplyToAllConfirm()
        {
            // Records the format and total-row list as they are when the button is pressed.
            // SaveData records them again at OK with the final values.
            _applyToAllOutputFormat = FormatGet();
            _applyToAllOutputRowList = _totalRowList;
            MessageBox.Show(LanguageTextGet("ApplyToAllOutputsOnOK"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Ranking

        /// <summary>
        /// Turns each ranking row into a location prefix plus its description. For example, rows
        /// Top "Best" and Default "Rank 2" give "top=Best" and "default=Rank 2". The first part and
        /// the rest, joined with "|", are passed to SetCalFunction as Rank.
        /// </summary>
        private void RankingSave()
        {
            List<string> parts = new List<string>();
            foreach (ListViewItem item in lvRanking.Items)
            {
                OutputRankLocation location = item.Tag is OutputRankLocation l ? l : OutputRankLocation.Default;
                string prefix = location == OutputRankLocation.Top ? "top=" : location == OutputRankLocation.Bottom ? "bottom=" : "default=";
                parts.Add(prefix + (item.SubItems.Count > 2 ? item.SubItems[2].Text : ""));
            }
            // With no rows, the calc text is cleared.
            if (parts.Count == 0) { _outputItem.attributes.calc = ""; return; }
            _outputItem.attributes.SetCalFunction(OutputCalcFunc.Rank, parts[0], string.Join("|", parts.Skip(1)), "");
            // With a single row the joined rest is empty, and any "|)" in the resulting calc text
            // is collapsed to ")".
            if (parts.Count == 1) _outputItem.attributes.calc = _outputItem.attributes.calc.Replace("|)", ")");
        }

        private void lvRanking_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The detail and location groups are enabled only while a row is selected.
            bool any = lvRanking.SelectedItems.Count > 0;
            grRankingDetails.Enabled = any;
            grRankingLocation.Enabled = any;
            if (!any) return;
            ListViewItem item = lvRanking.SelectedItems[0];
            // The detail controls are filled with _displayActive set, so the location, description
            // and filter handlers do not write back into the row.
            _displayActive = true;
            try
            {
                OutputRankLocation location = item.Tag is OutputRankLocation l ? l : OutputRankLocation.Default;
                opRankingLocationTop.Checked = location == OutputRankLocation.Top;
                opRankingLocationBottom.Checked = location == OutputRankLocation.Bottom;
                opRankingLocationDefault.Checked = location == OutputRankLocation.Default;
                txRankingDescription.Text = item.SubItems.Count > 2 ? item.SubItems[2].Text : "";
                cbRankingFilterName.Items.Clear();
                // Filter names are listed once each; duplicates are found with a case-sensitive
                // Items.Contains.
                foreach (FilterItem filterItem in _queryItem.filter.items)
                    if (filterItem.name.Length > 0 && !cbRankingFilterName.Items.Contains(filterItem.name)) cbRankingFilterName.Items.Add(filterItem.name);
                cbRankingFilterName.Text = item.SubItems.Count > 1 ? item.SubItems[1].Text : "";
            }
            finally { _displayActive = false; }
        }

        /// <summary>
        /// A mouse-up refreshes the detail controls even when the selection itself did not change.
        /// </summary>
        private void lvRanking_MouseUp(object sender, MouseEventArgs e) { lvRanking_SelectedIndexChanged(sender, e); }

        private void RankingLocation_Changed(object sender, OutputRankLocation location)
        {
            // Acts only on user changes, only with a selected row, and only for the radio becoming
            // checked.
            if (_displayActive || lvRanking.SelectedItems.Count == 0 || !((RadioButton)sender).Checked) return;
            ListViewItem item = lvRanking.SelectedItems[0];
            item.Tag = location;
            // The row's Tag holds the location and its text shows the translated location name.
            // RankingSave then rewrites the calc text from all rows.
            item.Text = location == OutputRankLocation.Top ? LanguageTextGet("LocationTop") : location == OutputRankLocation.Bottom ? LanguageTextGet("LocationBottom") : LanguageTextGet("Default");
            RankingSave();
        }

        private void opRankingLocationTop_CheckedChanged(object sender, EventArgs e) { RankingLocation_Changed(sender, OutputRankLocation.Top); }
        private void opRankingLocationBottom_CheckedChanged(object sender, EventArgs e) { RankingLocation_Changed(sender, OutputRankLocation.Bottom); }
        private void opRankingLocationDefault_CheckedChanged(object sender, EventArgs e) { RankingLocation_Changed(sender, OutputRankLocation.Default); }

        private void txRankingDescription_TextChanged(object sender, EventArgs e)
        {
            if (_displayActive || lvRanking.SelectedItems.Count == 0) return;
            ListViewItem item = lvRanking.SelectedItems[0];
            while (item.SubItems.Count < 3) item.SubItems.Add("");
            item.SubItems[2].Text = txRankingDescription.Text;
            RankingSave();
        }

        private void cbRankingFilterName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayActive || lvRanking.SelectedItems.Count == 0) return;
            ListViewItem item = lvRanking.SelectedItems[0];
            while (item.SubItems.Count < 3) item.SubItems.Add("");
            // The filter name is kept in column 1 of the row. RankingSave is not called here.
            item.SubItems[1].Text = cbRankingFilterName.Text;
        }

        private void btRankingNew_Click(object sender, EventArgs e)
        {
            // A new row starts at the Default location with an empty filter and the description
            // "Rank n", where n is the new row count. For example, the third row gets "Rank 3".
            ListViewItem item = lvRanking.Items.Add(LanguageTextGet("Default"));
            item.Tag = OutputRankLocation.Default;
            item.SubItems.Add("");
            item.SubItems.Add(LanguageTextGet("Rank") + " " + lvRanking.Items.Count);
            RankingSave();
            // Selecting the new row raises SelectedIndexChanged, which fills the detail controls
            // from it.
            item.Selected = true;
        }

        private void btRankingDelete_Click(object sender, EventArgs e)
        {
            if (lvRanking.SelectedItems.Count == 0) return;
            // Only the first selected row is removed. Removing the last row leaves RankingSave to
            // clear the calc text.
            lvRanking.Items.Remove(lvRanking.SelectedItems[0]);
            RankingSave();
        }

        #endregion
    }
}
