/*
 * Runs the filter attributes dialog, which has two modes chosen by whether a filter item was
 * given. Display removes the tabs of the other mode, then fills the controls from the query
 * options or from the filter item; while it runs, _displayActive is true. The CheckedChanged and
 * SelectedIndexChanged handlers only enable, disable or preview controls. OK writes everything
 * back in one pass through SaveQuerySettings or SaveFilter. Most filter flags live as tags inside
 * the single attributes.options string, added and removed through OptionSet and
 * FilterAttributes_Options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Query.Command;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Display, OK and the designer-wired handlers of the filter attributes dialog. Without a
    /// filter item it edits the query settings (options, hints, the top-rows system filters);
    /// with one it edits the filter's attributes, whose flags are the "[_X]" option tags that
    /// 013's FilterItem reads.
    /// </summary>
    public partial class FilterAttributes : Form
    {
        /// <summary>
        /// Set true at the start of Display and cleared in its finally block, so it is false again
        /// even after Display fails.
        /// </summary>
        private bool _displayActive;

        /// <summary>
        /// One table used by both DisplayFunctions and SaveFilter, so display and save cannot
        /// disagree about which radio means which function. A new dictionary is built on each call.
        /// </summary>
        private Dictionary<RadioButton, FilterCalcFunc> DateRadios()
        {
            return new Dictionary<RadioButton, FilterCalcFunc> {
                { opDateNone, FilterCalcFunc.None }, { opDateYear, FilterCalcFunc.DateYear }, { opDateYearQuarter, FilterCalcFunc.DateYearQuarter },
                { opDateYearMonth, FilterCalcFunc.DateYearMonth }, { opDateQuarter, FilterCalcFunc.DateQuarter }, { opDateMonth, FilterCalcFunc.DateMonth },
                { opDateWeek, FilterCalcFunc.DateWeek }, { opDateWeekMonday, FilterCalcFunc.DateWeekMonday }, { opDateWeekSunday, FilterCalcFunc.DateWeekSunday },
                { opDateWeekDay, FilterCalcFunc.DateWeekDay }, { opDateDay, FilterCalcFunc.DateDay }, { opDateDayOfYear, FilterCalcFunc.DateDayOfYear },
                { opDateTime, FilterCalcFunc.DateTime }, { opDateTimeUtc, FilterCalcFunc.DateTimeUtc }, { opDatePart, FilterCalcFunc.DatePart },
                { opTimePart, FilterCalcFunc.TimePart }, { opHourPart, FilterCalcFunc.HourPart } };
        }

        /// <summary>
        /// The same radio-to-value table for the having aggregate, shared by display and save.
        /// </summary>
        private Dictionary<RadioButton, FilterHaving> HavingRadios()
        {
            return new Dictionary<RadioButton, FilterHaving> {
                { opHavingNone, FilterHaving.None }, { opHavingSum, FilterHaving.Sum }, { opHavingCount, FilterHaving.Count },
                { opHavingMin, FilterHaving.Min }, { opHavingMax, FilterHaving.Max }, { opHavingAverage, FilterHaving.Average },
                { opHavingSumDistinct, FilterHaving.SumDistinct }, { opHavingCountDistinct, FilterHaving.CountDistinct },
                { opHavingAverageDistinct, FilterHaving.AverageDistinct } };
        }

        /// <summary>
        /// A failure to load the icon is swallowed, so the form still opens without it.
        /// </summary>
        private void FilterAttributes_Load(object sender, EventArgs e)
        {
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("Filter");
            }
            catch
            {
            }
        }

        private void Display()
        {
            _displayActive = true;
            try
            {
                // Ensures options exists before either mode reads options.hints, totalCaption or
                // clearRepeatingUpTo.
                if (_queryItem.options == null) _queryItem.options = new Options();
                // With no filter item, the two filter tabs are removed, so only the query settings
                // tab can be seen or saved.
                if (_filterItem == null)
                {
                    Text = LanguageTextGet("QuerySettings");
                    tabAttributes.TabPages.Remove(tbFilterAtttributes);
                    tabAttributes.TabPages.Remove(tbFilterFunctions);
                    DisplayQuerySettings();
                }
                else
                {
                    // The title uses the description when it is non-empty, otherwise the code
                    // path; an empty description with code path "/Region" gives the
                    // FilterAttributes text followed by " - /Region".
                    Text = LanguageTextGet("FilterAttributes") + " - " + (_filterItem.attributes.description.Length > 0 ? _filterItem.attributes.description : _filterItem.codePath);
                    tabAttributes.TabPages.Remove(tbQuerySettings);
                    DisplayFilter();
                    DisplayFunctions();
                }
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
            finally { _displayActive = false; }
        }

        #region Query settings

        /// <summary>
        /// Returns the first top-level filter item whose code path matches, ignoring case, or null.
        /// Nested filter items are not searched.
        /// </summary>
        private FilterItem SystemFilterFind(string codePath)
        {
            return _queryItem.filter.items.FirstOrDefault(f => f.codePath.Equals(codePath, StringComparison.OrdinalIgnoreCase));
        }

        private void DisplayQuerySettings()
        {
            Options options = _queryItem.options;
            // Hints are one string of tags; a box is checked when its tag appears anywhere in it.
            ckSuppressZeroRows.Checked = options.hints.Contains("<SupZeroRows>");
            ckSuppressTotalRow.Checked = options.hints.Contains("<SupTotalRow>");
            cbTotalCaption.Items.Clear();
            cbTotalCaption.Items.Add(_totalDefault);
            cbTotalCaption.Items.Add(_totalBlank);
            // An empty caption is shown as the _totalDefault entry, and SaveQuerySettings maps
            // _totalDefault back to empty.
            cbTotalCaption.Text = options.totalCaption.Length == 0 ? _totalDefault : options.totalCaption;
            ckSuppressReportingColumns.Checked = options.clearRepeatingUpTo > 0;
            // NumericUpDown.Value throws outside Minimum..Maximum, so the stored count is clamped
            // first; a stored 0 with Minimum 1 shows 1, while the box stays unchecked.
            spSuppressReportingColumnsUpTo.Value = Math.Max(spSuppressReportingColumnsUpTo.Minimum, Math.Min(spSuppressReportingColumnsUpTo.Maximum, options.clearRepeatingUpTo));
            spSuppressReportingColumnsUpTo.Enabled = ckSuppressReportingColumns.Checked;
            // ckCacheResults is not set here, so the refresh group only follows the box's current
            // state.
            grCacheRefresh.Enabled = ckCacheResults.Checked;

            // The top-N limits are stored as special filter items under these code paths, not in
            // options.
            FilterItem topRows = SystemFilterFind("/__sysTopNo");
            FilterItem topPercent = SystemFilterFind("/__sysTopPerc");
            // Defaults to no limit; when both system filters hold values, the rows limit wins
            // because it is tested first.
            opTopNone.Checked = true;
            if (topRows != null && topRows.items.Count > 0)
            {
                opTopRows.Checked = true;
                // The first stored value is parsed with ValInt and clamped into the spinner range.
                upTopRows.Value = Math.Max(upTopRows.Minimum, Math.Min(upTopRows.Maximum, galrarix.Library.Data.ValInt(topRows.items[0].value)));
            }
            else if (topPercent != null && topPercent.items.Count > 0)
            {
                opTopPercent.Checked = true;
                upTopPercentage.Value = Math.Max(upTopPercentage.Minimum, Math.Min(upTopPercentage.Maximum, galrarix.Library.Data.ValInt(topPercent.items[0].value)));
            }
            // Called explicitly, so the spinners match the radios even if no CheckedChanged fired.
            TopEnable();
        }

        private void TopEnable()
        {
            upTopRows.Enabled = opTopRows.Checked;
            upTopPercentage.Enabled = opTopPercent.Checked;
        }

        /// <summary>
        /// Removes every copy of the tag, then appends it once when on.
        /// "&lt;SupZeroRows&gt;&lt;X&gt;" with on true becomes "&lt;X&gt;&lt;SupZeroRows&gt;", so
        /// the tag never repeats.
        /// </summary>
        private static string HintSet(string hints, string tag, bool on)
        {
            hints = hints.Replace(tag, "");
            return on ? hints + tag : hints;
        }

        /// <summary>
        /// Off removes the system filter item. On creates it if it is missing, with Equal and
        /// Single behaviour, then replaces its values with one value: the integer part of the
        /// spinner value, so 12.7 is stored as "12".
        /// </summary>
        private void SystemFilterSet(string codePath, bool on, decimal value)
        {
            FilterItem filterItem = SystemFilterFind(codePath);
            if (!on)
            {
                if (filterItem != null) _queryItem.filter.items.Remove(filterItem);
                return;
            }
            if (filterItem == null)
            {
                filterItem = new FilterItem(codePath, FilterOperator.Equal);
                filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                _queryItem.filter.items.Add(filterItem);
            }
            filterItem.items.Clear();
            filterItem.items.Add(new FilterValue(((int)value).ToString()));
        }

        private void SaveQuerySettings()
        {
            Options options = _queryItem.options;
            options.hints = HintSet(options.hints, "<SupZeroRows>", ckSuppressZeroRows.Checked);
            options.hints = HintSet(options.hints, "<SupTotalRow>", ckSuppressTotalRow.Checked);
            // Choosing the default entry stores an empty caption. Any other text, including
            // _totalBlank, is stored as shown.
            options.totalCaption = cbTotalCaption.Text.Equals(_totalDefault) ? "" : cbTotalCaption.Text;
            // Zero stands for unchecked, which matches the display rule that only a count above
            // zero checks the box.
            options.clearRepeatingUpTo = ckSuppressReportingColumns.Checked ? (int)spSuppressReportingColumnsUpTo.Value : 0;
            // Both top-N limits are always passed. Since at most one radio is checked, the other
            // system filter item is removed.
            SystemFilterSet("/__sysTopNo", opTopRows.Checked, upTopRows.Value);
            SystemFilterSet("/__sysTopPerc", opTopPercent.Checked, upTopPercentage.Value);
        }

        private void tbQuerySettings_Click(object sender, EventArgs e) { }
        /// <summary>
        /// Keeps the refresh group usable only while result caching is ticked.
        /// </summary>
        private void ckCacheResults_CheckedChanged(object sender, EventArgs e) { grCacheRefresh.Enabled = ckCacheResults.Checked; }
        private void ckSuppressReportingColumns_CheckedChanged(object sender, EventArgs e) { spSuppressReportingColumnsUpTo.Enabled = ckSuppressReportingColumns.Checked; }
        /// <summary>
        /// All three top-N radios share TopEnable, so each spinner is enabled only under its own
        /// radio.
        /// </summary>
        private void opTopNone_CheckedChanged(object sender, EventArgs e) { TopEnable(); }
        private void opTopPercent_CheckedChanged(object sender, EventArgs e) { TopEnable(); }
        private void opTopRows_CheckedChanged(object sender, EventArgs e) { TopEnable(); }

        #endregion

        #region Filter

        /// <summary>
        /// A plain substring test on the options string, so a tag counts wherever it appears.
        /// </summary>
        private bool OptionHas(string tag) { return _filterItem.attributes.options.Contains(tag); }

        /// <summary>
        /// Adds or removes one option tag; a block tag ("[_Width:" ... "]") is removed with its
        /// value and written again with the new one.
        /// </summary>
        private void OptionSet(string tagStart, string tagEnd, string value, bool on)
        {
            // Always removes the old tag first. With on false the call only clears; with on true
            // the tag is replaced, never duplicated. "[_Width:120]" with value "90" becomes
            // "[_Width:90]".
            FilterAttributes_Options(tagStart, tagEnd);
            if (on) _filterItem.attributes.options += tagStart + value + tagEnd;
        }

        private void FilterAttributes_Options(string tagStart, string tagEnd)
        {
            // A tag with no end marker is removed in every occurrence by a plain Replace.
            if (tagEnd.Length == 0)
            {
                _filterItem.attributes.options = _filterItem.attributes.options.Replace(tagStart, "");
                return;
            }
            // For a block tag, each pass asks FindBlock for one block and removes every occurrence
            // of its outer text. It stops when none is found or after ten passes.
            for (int i = 0; i < 10; i++)
            {
                if (!galrarix.Library.Strings.FindBlock(tagStart, tagEnd, ref _filterItem.attributes.options, out string outer, out string result)) break;
                _filterItem.attributes.options = _filterItem.attributes.options.Replace(outer, "");
            }
        }

        private void DisplayFilter()
        {
            galrarix.Query.Command.FilterAttributes attributes = _filterItem.attributes;
            txName.Text = _filterItem.name;
            txDescription.Text = attributes.description;
            txComments.Text = _filterItem.CommentsGet();
            ckCaseInsensitive.Checked = attributes.ignorCase;
            opLogicOpAnd.Checked = attributes.logic == Logic.And;
            opLogicOpOr.Checked = attributes.logic == Logic.Or;
            opLogicOpAuto.Checked = attributes.logic == Logic.None;
            // The bracket counts are clamped into the spinner range, because setting Value out of
            // range throws.
            upGroupingBracketsOpen.Value = Math.Max(upGroupingBracketsOpen.Minimum, Math.Min(upGroupingBracketsOpen.Maximum, attributes.bracketOpen));
            upGroupingBracketsClose.Value = Math.Max(upGroupingBracketsClose.Minimum, Math.Min(upGroupingBracketsClose.Maximum, attributes.bracketClose));

            cbOperators.Items.Clear();
            // The list is refilled with every FilterOperator value before the stored operator is
            // selected, so SelectedItem can match it.
            foreach (FilterOperator op in Enum.GetValues(typeof(FilterOperator))) cbOperators.Items.Add(op);
            cbOperators.SelectedItem = _filterItem.op;
            // A missing or null value shows as an empty box.
            txValue1.Text = _filterItem.items.Count > 0 ? _filterItem.items[0].value ?? "" : "";
            txValue2.Text = _filterItem.items.Count > 1 ? _filterItem.items[1].value ?? "" : "";
            // Runs after the operator is selected, so the value boxes enabled match that operator.
            OperatorEnable();

            // Prompt-only is shown from the filter type, not from an option tag.
            ckPromptOnly.Checked = _filterItem.type == FilterType.Prompt;
            ckMandatory.Checked = _filterItem.IsMandatory();
            ckFilterLock.Checked = _filterItem.IsLocked();
            ckRemoveAllFromLookups.Checked = _filterItem.IsRemoveAll();
            ckApplyToSqlJoin.Checked = _filterItem.IsApplyToJoinOnly();
            ckFilterMappingExclude.Checked = _filterItem.IsExFilterMapping();
            ckFilterValueListBasedOnDescription.Checked = _filterItem.IsValueListBasedOnDescription();
            ckSeriesUseLookup.Checked = _filterItem.IsSeries();
            // A width of zero or less is shown as empty; SaveFilter then stores no width tag.
            txFilterWidth.Text = _filterItem.IsWidth() > 0 ? _filterItem.IsWidth().ToString() : "";
            ckFilterWhenBlankUseDefault.Checked = _filterItem.IsWhenBlankUseDefault();
            txFilterWhenBlankUseDefault.Text = _filterItem.IsWhenBlankUseDefaultGet();
            // The default text box is usable only while its checkbox is ticked, as
            // ckFilterWhenBlankUseDefault_CheckedChanged also enforces.
            txFilterWhenBlankUseDefault.Enabled = ckFilterWhenBlankUseDefault.Checked;

            // The hidden-single option shows as both hidden and single checked; this is the
            // combination SaveFilter turns back into Hide plus [_HideSingle].
            ckBehaviourHidden.Checked = attributes.behaviour == galrarix.Query.Command.FilterBehaviour.Hide || _filterItem.IsHiddenSingle();
            opBehaviourSingle.Checked = attributes.behaviour == galrarix.Query.Command.FilterBehaviour.Single || _filterItem.IsHiddenSingle();
            opBehaviourDefault.Checked = !opBehaviourSingle.Checked;

            opPromptsAutoComplete.Checked = _filterItem.IsAutoComplete();
            opPromptCheckbox.Checked = _filterItem.IsCheckbox();
            // Auto-complete comes before checkbox, then pick list, then default, so exactly one
            // prompt radio ends up checked.
            opPromptShowInPicklist.Checked = !opPromptsAutoComplete.Checked && !opPromptCheckbox.Checked && _filterItem.IsPickList();
            opPromptsDefault.Checked = !opPromptsAutoComplete.Checked && !opPromptCheckbox.Checked && !opPromptShowInPicklist.Checked;
            txCheckBoxYes.Text = _filterItem.IsCheckboxYes("1");
            txCheckBoxNo.Text = _filterItem.IsCheckboxNo("0");
            ckShowInPicklistShowDescription.Checked = _filterItem.IsPickListShowDescription();
            ckShowInPicklistStatic.Checked = _filterItem.IsPickListStatic();
            ckShowInPicklistMultiSelect.Checked = _filterItem.IsPickListMultiSelect();
            ckShowInPicklistAllowAnyValues.Checked = _filterItem.IsPickListAllowAnyValues();
            ckWildCardSearch.Checked = _filterItem.IsWildCardSearch();
            txPickListCustom.Text = _filterItem.PickListCustomListGet();
            // Enables the pick-list and checkbox sub-controls to match the prompt radio just
            // chosen.
            PromptEnable();

            opSubQueryForLookup.Checked = attributes.SubQueryIsForLookup();
            opSubQueryLookupRestricts.Checked = attributes.SubQueryIsRestrictsLookupValues();
            // Default is checked only when neither sub-query mode is stored.
            opSubQueryDefault.Checked = !opSubQueryForLookup.Checked && !opSubQueryLookupRestricts.Checked;
            ckSubQueryLookupUseFirstValue.Checked = attributes.SubQueryUseFirstValueAsDefault();
            SubQueryEnable();
        }

        /// <summary>
        /// An empty or non-enum selection is treated as Equal. Between and NotBetween enable both
        /// values; All, IsNull and NotIsNull disable both; every other operator enables only the
        /// first.
        /// </summary>
        private void OperatorEnable()
        {
            FilterOperator op = cbOperators.SelectedItem is FilterOperator o ? o : FilterOperator.Equal;
            bool two = op == FilterOperator.Between || op == FilterOperator.NotBetween;
            bool none = op == FilterOperator.All || op == FilterOperator.IsNull || op == FilterOperator.NotIsNull;
            txValue1.Enabled = !none;
            btValue1ExpressionLookup.Enabled = !none;
            txValue2.Enabled = two;
            lbValue2.Enabled = two;
            btValue2ExpressionLookup.Enabled = two;
        }

        /// <summary>
        /// The pick-list sub-options need the pick-list radio, and the yes and no texts need the
        /// checkbox radio.
        /// </summary>
        private void PromptEnable()
        {
            bool pickList = opPromptShowInPicklist.Checked;
            ckShowInPicklistShowDescription.Enabled = pickList;
            ckShowInPicklistStatic.Enabled = pickList;
            ckShowInPicklistMultiSelect.Enabled = pickList;
            ckShowInPicklistAllowAnyValues.Enabled = pickList;
            ckWildCardSearch.Enabled = pickList;
            gpPickListCustom.Enabled = pickList;
            txCheckBoxYes.Enabled = opPromptCheckbox.Checked;
            txCheckBoxNo.Enabled = opPromptCheckbox.Checked;
        }

        /// <summary>
        /// The group stays enabled so the edit button can always be reached. The delete button and
        /// the mode radios need an active sub-query, and use-first also needs a mode other than
        /// default.
        /// </summary>
        private void SubQueryEnable()
        {
            bool active = _filterItem.attributes.SubQueryActive();
            gpSubQueries.Enabled = true;
            btSubQueryDelete.Enabled = active;
            opSubQueryForLookup.Enabled = active;
            opSubQueryLookupRestricts.Enabled = active;
            opSubQueryDefault.Enabled = active;
            ckSubQueryLookupUseFirstValue.Enabled = active && !opSubQueryDefault.Checked;
        }

        private void DisplayFunctions()
        {
            galrarix.Query.Command.FilterAttributes attributes = _filterItem.attributes;
            FilterCalcFunc calcFunc = attributes.GetCalFunction();
            // Sets every date radio, checking only the one whose function matches the stored one.
            foreach (KeyValuePair<RadioButton, FilterCalcFunc> p in DateRadios()) p.Key.Checked = p.Value == calcFunc;
            // SubString has no date radio, so the date group falls back to None.
            if (calcFunc == FilterCalcFunc.SubString) opDateNone.Checked = true;
            // The start and length are shown even when SubString is not the stored function.
            attributes.GetCalFuncSubStringParms(out int start, out int length);
            opStringSubString.Checked = calcFunc == FilterCalcFunc.SubString;
            opStringNone.Checked = !opStringSubString.Checked;
            txStringSubstringPosition.Text = start.ToString();
            txStringSubStringLength.Text = length.ToString();
            gpStringSegment.Enabled = opStringSubString.Checked;
            // Checks the radio of the stored having aggregate and clears the rest.
            foreach (KeyValuePair<RadioButton, FilterHaving> p in HavingRadios()) p.Key.Checked = p.Value == attributes.having;

            opPeriodOptionsCustom.Checked = attributes.PeriodCustomFormatActive();
            opPeriodOptionsDefault.Checked = !opPeriodOptionsCustom.Checked;
            cbPeriodOptionsFormat.Text = attributes.PeriodCustomFormatGet();
            // Math.Max(1, …) turns a stored 0 into month 1, and the result is then clamped into
            // the spinner range.
            spPeriodOptionsFinStartMonth.Value = Math.Max(spPeriodOptionsFinStartMonth.Minimum, Math.Min(spPeriodOptionsFinStartMonth.Maximum, Math.Max(1, attributes.PeriodCustomFormatFinYearStartGet())));
            // Also refreshes the preview label through PeriodEnable.
            PeriodEnable();

            txFormatCustom.Text = _filterItem.CustomFormatGet();
            cbFilterPanelComponent.Text = _filterItem.FilterPaneComponent();
            cbFilterPaneState.Text = _filterItem.FilterPaneExpandCollapse();
        }

        /// <summary>
        /// Enables the period format controls only in custom mode, then refreshes the preview to
        /// match.
        /// </summary>
        private void PeriodEnable()
        {
            cbPeriodOptionsFormat.Enabled = opPeriodOptionsCustom.Checked;
            spPeriodOptionsFinStartMonth.Enabled = opPeriodOptionsCustom.Checked;
            PeriodPreview();
        }

        /// <summary>
        /// Previews the current period, year times 100 plus month, using the typed format. It shows
        /// "---" in default mode, when the format is inactive, or when formatting throws.
        /// </summary>
        private void PeriodPreview()
        {
            try
            {
                OutputFormatPeriod f = new OutputFormatPeriod();
                f.format = cbPeriodOptionsFormat.Text;
                f.yearStart = (int)spPeriodOptionsFinStartMonth.Value;
                lbFormatPeriodPreview.Text = opPeriodOptionsCustom.Checked && f.Active() ? f.GetText(DateTime.Now.Year * 100 + DateTime.Now.Month) : "---";
            }
            catch { lbFormatPeriodPreview.Text = "---"; }
        }

        /// <summary>
        /// Checks the width before writing anything, so a bad width changes nothing. Returning
        /// false makes btOK_Click keep the dialog open.
        /// </summary>
        private bool SaveFilter()
        {
            galrarix.Query.Command.FilterAttributes attributes = _filterItem.attributes;
            if (txFilterWidth.Text.Trim().Length > 0 && !galrarix.Library.Data.IsInteger(txFilterWidth.Text.Trim()))
            {
                MessageBox.Show(LanguageTextGet("InvalidWidth"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // The name is trimmed and groomed for invalid characters, the same way codes are in
            // the grid handlers.
            _filterItem.name = galrarix.Library.Strings.CodeGroomForInvalidChars(txName.Text.Trim());
            attributes.description = txDescription.Text;
            _filterItem.CommentsSet(txComments.Text);
            attributes.ignorCase = ckCaseInsensitive.Checked;
            // Neither And nor Or checked means None, the auto logic radio.
            attributes.logic = opLogicOpAnd.Checked ? Logic.And : opLogicOpOr.Checked ? Logic.Or : Logic.None;
            attributes.bracketOpen = (int)upGroupingBracketsOpen.Value;
            attributes.bracketClose = (int)upGroupingBracketsClose.Value;

            // The operator changes only when the selection really is a FilterOperator; the value
            // list is then padded to two entries so both indexes can be written.
            if (cbOperators.SelectedItem is FilterOperator op) _filterItem.op = op;
            while (_filterItem.items.Count < 2) _filterItem.items.Add(new FilterValue(""));
            // An operator without a value (its box is disabled) stores the code the engine reads for it.
            _filterItem.items[0].value = _filterItem.op == FilterOperator.All ? galrarix.Query.Library.Filter.ALL : _filterItem.op == FilterOperator.IsNull || _filterItem.op == FilterOperator.NotIsNull ? galrarix.Query.Library.Filter.GetOperatorCode(_filterItem.op) : txValue1.Text;
            // The second value is written even for one-value operators and is removed below only
            // when its box is empty. Equal with leftover text in the disabled second box keeps two
            // values.
            _filterItem.items[1].value = txValue2.Text;
            if (!(_filterItem.op == FilterOperator.Between || _filterItem.op == FilterOperator.NotBetween) && txValue2.Text.Length == 0)
                _filterItem.items.RemoveAt(1);

            // Unticking prompt-only resets the type only when it was Prompt; other filter types
            // are left as they are.
            if (ckPromptOnly.Checked) _filterItem.type = FilterType.Prompt;
            else if (_filterItem.type == FilterType.Prompt) _filterItem.type = FilterType.None;

            bool hidden = ckBehaviourHidden.Checked;
            bool single = opBehaviourSingle.Checked;
            // Hidden alone gives Hide, single alone gives Single, both give Hide, and neither
            // gives None. The both case is also marked by the [_HideSingle] tag on the next line.
            attributes.behaviour = hidden && !single ? galrarix.Query.Command.FilterBehaviour.Hide : single && !hidden ? galrarix.Query.Command.FilterBehaviour.Single : hidden ? galrarix.Query.Command.FilterBehaviour.Hide : galrarix.Query.Command.FilterBehaviour.None;
            OptionSet("[_HideSingle]", "", "", hidden && single);
            OptionSet("[_Mandatory]", "", "", ckMandatory.Checked);
            OptionSet("[_Locked]", "", "", ckFilterLock.Checked);
            OptionSet("[_RemoveAll]", "", "", ckRemoveAllFromLookups.Checked);
            OptionSet("[_SqlJoin]", "", "", ckApplyToSqlJoin.Checked);
            OptionSet("[_ExFilterMap]", "", "", ckFilterMappingExclude.Checked);
            OptionSet("[_VListBaseOnDesc]", "", "", ckFilterValueListBasedOnDescription.Checked);
            // The Series tag is stored as one fixed tag with no value, though it ends with a
            // colon.
            OptionSet("[_Series:]", "", "", ckSeriesUseLookup.Checked);
            // A width of 120 is stored as "[_Width:120]". FilterAttributes_Options finds it again
            // by the "[_Width:" start and "]" end.
            OptionSet("[_Width:", "]", txFilterWidth.Text.Trim(), txFilterWidth.Text.Trim().Length > 0);
            // This block ends with "_]" and its text is stored untrimmed.
            OptionSet("[_BlankUseDef:", "_]", txFilterWhenBlankUseDefault.Text, ckFilterWhenBlankUseDefault.Checked);

            // Auto-complete is cleared first, so in checkbox mode it never survives. The else
            // branch re-adds it only when its radio is checked.
            OptionSet("[_AutoC]", "", "", false);
            if (opPromptCheckbox.Checked) _filterItem.CheckBoxSet(true, txCheckBoxYes.Text, txCheckBoxNo.Text);
            else
            {
                // Outside checkbox mode the checkbox settings are cleared with empty texts before
                // the pick-list settings are written.
                _filterItem.CheckBoxSet(false, "", "");
                _filterItem.PickListBufferSet(opPromptShowInPicklist.Checked, txPickListCustom.Text, ckShowInPicklistShowDescription.Checked,
                    ckShowInPicklistMultiSelect.Checked, ckShowInPicklistAllowAnyValues.Checked, ckShowInPicklistStatic.Checked, ckWildCardSearch.Checked);
                OptionSet("[_AutoC]", "", "", opPromptsAutoComplete.Checked);
            }

            // The sub-query tags are kept only while a sub-query is active; otherwise all three
            // are removed whatever the radios show.
            OptionSet("[_SubQueryLookup]", "", "", attributes.SubQueryActive() && opSubQueryForLookup.Checked);
            OptionSet("[_SubQueryRestrict]", "", "", attributes.SubQueryActive() && opSubQueryLookupRestricts.Checked);
            OptionSet("[_SubQueryUseFirst]", "", "", attributes.SubQueryActive() && !opSubQueryDefault.Checked && ckSubQueryLookupUseFirstValue.Checked);

            FilterCalcFunc calcFunc = FilterCalcFunc.None;
            // The last checked date radio wins; if none is checked, None is kept.
            foreach (KeyValuePair<RadioButton, FilterCalcFunc> p in DateRadios()) if (p.Key.Checked) calcFunc = p.Value;
            // SubString overrides any date function; position and length are parsed with ValInt.
            if (opStringSubString.Checked)
                attributes.SetCalFunction(FilterCalcFunc.SubString, galrarix.Library.Data.ValInt(txStringSubstringPosition.Text), galrarix.Library.Data.ValInt(txStringSubStringLength.Text));
            else attributes.SetCalFunction(calcFunc);
            // Having changes only if one of its radios is checked; otherwise the stored value
            // stays.
            foreach (KeyValuePair<RadioButton, FilterHaving> p in HavingRadios()) if (p.Key.Checked) attributes.having = p.Value;

            // Both period blocks are always removed. They are written back together, for example
            // "[_PrdF:" + format + "_][_PrdS:4_]", only in custom mode with a non-empty format.
            FilterAttributes_Options("[_PrdF:", "_]");
            FilterAttributes_Options("[_PrdS:", "_]");
            if (opPeriodOptionsCustom.Checked && cbPeriodOptionsFormat.Text.Length > 0)
                attributes.options += "[_PrdF:" + cbPeriodOptionsFormat.Text + "_][_PrdS:" + ((int)spPeriodOptionsFinStartMonth.Value).ToString() + "_]";

            // Custom format and filter-pane settings are written last, through the filter item's
            // own setters.
            _filterItem.CustomFormatSet(txFormatCustom.Text);
            _filterItem.FilterPaneComponentSet(cbFilterPanelComponent.Text);
            _filterItem.FilterPaneExpandCollapseSet(cbFilterPaneState.Text);
            return true;
        }

        /// <summary>
        /// Saves according to the dialog's mode. A failed filter validation returns with the dialog
        /// still open, and an exception is logged without closing it.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (_filterItem == null) SaveQuerySettings();
                else if (!SaveFilter()) return;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        /// <summary>
        /// Nothing is written back from the controls here. Sub-query edits and deletes were already
        /// applied to the filter item by their own buttons.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryBuilderFilters, "querybuilderfilterattributes");
        }

        private void ckBehaviourHidden_CheckedChanged(object sender, EventArgs e) { }
        private void opBehaviourSingle_CheckedChanged(object sender, EventArgs e) { }
        private void opBehaviourDefault_CheckedChanged(object sender, EventArgs e) { }
        /// <summary>
        /// Keeps the default-value text box usable only while its checkbox is ticked.
        /// </summary>
        private void ckFilterWhenBlankUseDefault_CheckedChanged(object sender, EventArgs e) { txFilterWhenBlankUseDefault.Enabled = ckFilterWhenBlankUseDefault.Checked; }
        private void ckFilterMappingExclude_CheckedChanged(object sender, EventArgs e) { }
        private void gpFilterOptions_Enter(object sender, EventArgs e) { }
        /// <summary>
        /// Each prompt radio reapplies PromptEnable, so the sub-options follow the radio that is
        /// checked.
        /// </summary>
        private void opPromptsDefault_CheckedChanged(object sender, EventArgs e) { PromptEnable(); }
        private void opPromptShowInPicklist_CheckedChanged(object sender, EventArgs e) { PromptEnable(); }
        private void opPromptsAutoComplete_CheckedChanged(object sender, EventArgs e) { PromptEnable(); }

        private void ckShowInPicklistAllowAnyValues_CheckedChanged(object sender, EventArgs e)
        {
            // Any value may be typed only into a list that is not static.
            if (ckShowInPicklistAllowAnyValues.Checked) ckShowInPicklistStatic.Checked = false;
        }

        /// <summary>
        /// Edits the custom pick-list text in an InputContent window; the box changes only when
        /// that window returns OK.
        /// </summary>
        private void btPicklistCustomEdit_Click(object sender, EventArgs e)
        {
            try
            {
                InputContent window = new InputContent(LanguageTextGet("FilterPickListCustomList"), txPickListCustom.Text, false, _localization);
                if (window.ShowDialog(this) == DialogResult.OK) txPickListCustom.Text = window._content;
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void txValue1_TextChanged(object sender, EventArgs e) { }
        private void txValue2_TextChanged(object sender, EventArgs e) { }
        /// <summary>
        /// Changing the operator re-enables or disables the value boxes through OperatorEnable.
        /// </summary>
        private void cbOperators_SelectedIndexChanged(object sender, EventArgs e) { OperatorEnable(); }

        /// <summary>
        /// Shared by both value buttons: opens the expression window on the box's text in the
        /// context of the query, and replaces the text only on OK.
        /// </summary>
        private void ValueExpressionLookup(TextBox target)
        {
            galrarix.Windows.Lookup.ExpressionFunctions window = new galrarix.Windows.Lookup.ExpressionFunctions(LanguageTextGet("Expression"), target.Text, _queryItem, null, _localization);
            if (window.ShowDialog(this) == DialogResult.OK) target.Text = window._result;
        }

        private void btValue1ExpressionLookup_Click(object sender, EventArgs e)
        {
            try { ValueExpressionLookup(txValue1); }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void btValue2ExpressionLookup_Click(object sender, EventArgs e)
        {
            try { ValueExpressionLookup(txValue2); }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        /// <summary>
        /// Each sub-query radio refreshes the use-first checkbox, which needs a mode other than
        /// default.
        /// </summary>
        private void opSubQueryDefault_CheckedChanged(object sender, EventArgs e) { SubQueryEnable(); }
        private void opSubQueryForLookup_CheckedChanged(object sender, EventArgs e) { SubQueryEnable(); }
        private void opSubQueryLookupRestricts_CheckedChanged(object sender, EventArgs e) { SubQueryEnable(); }

        /// <summary>
        /// A missing sub-query is created before the query window opens, so the window always has a
        /// query item. The new sub-query stays even if the window is cancelled, and SubQueryEnable
        /// then reflects its state.
        /// </summary>
        private void btSubQueryEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (_filterItem.attributes.subQuery == null) _filterItem.attributes.subQuery = new FilterSubQuery();
                galrarix.Windows.Query.QueryMain window = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, _filterItem.attributes.subQuery.queryItem, _modes);
                if (window.ShowDialog(this) == DialogResult.OK) _filterItem.attributes.subQuery.queryItem = window._queryItem;
                SubQueryEnable();
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        /// <summary>
        /// Drops the sub-query at once, returns the mode to default and disables the sub-query
        /// controls.
        /// </summary>
        private void btSubQueryDelete_Click(object sender, EventArgs e)
        {
            _filterItem.attributes.subQuery = null;
            opSubQueryDefault.Checked = true;
            SubQueryEnable();
        }

        /// <summary>
        /// Switching the period mode or editing the format or month redraws the preview label.
        /// </summary>
        private void opPeriodOptionsCustom_CheckedChanged(object sender, EventArgs e) { PeriodEnable(); }
        private void opPeriodOptionsDefault_CheckedChanged(object sender, EventArgs e) { PeriodEnable(); }
        private void spPeriodOptionsFinStartMonth_ValueChanged(object sender, EventArgs e) { PeriodPreview(); }
        private void cbPeriodOptionsFormat_SelectedIndexChanged(object sender, EventArgs e) { PeriodPreview(); }
        private void cbPeriodOptionsFormat_TextChanged(object sender, EventArgs e) { PeriodPreview(); }
        /// <summary>
        /// The segment position and length can be edited only while SubString is chosen.
        /// </summary>
        private void opStringSubString_CheckedChanged(object sender, EventArgs e) { gpStringSegment.Enabled = opStringSubString.Checked; }

        #endregion
    }
}
