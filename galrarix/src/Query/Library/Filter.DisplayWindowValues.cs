/*
 * Converts a filter item's stored values into the two value slots of a display window and back,
 * and tests one operator against one target value. GetDisplayWindowValues reads items[0] and
 * items[1], puts an operator marker such as ">" or "<in>" in slot 1 and moves the operand to slot
 * 2, with resolved and unresolved text returned separately. AutoAdjustOperatorBasedOnValues takes
 * edited slots, writes them back into filterItem.items and then calls its boolean overload. Both
 * paths branch on SingleValuesOnly: a single-value item keeps list operators folded into one "<<"
 * or "<<!" string in items[0]. CompareValues, IsSpecialSysFilterCodePath and ConvertCalFunction
 * are standalone helpers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using galrarix.Query.Command;
using galrarix.Query.Editor;
using galrarix.Library;
using galrarix.Debug;

namespace galrarix.Query.Library
{
    using Data = global::galrarix.Library.Data;
    public static partial class Filter 
    {
        /// <summary>
        /// Fills the four display strings from filterItem and may also change filterItem itself: it
        /// can add an empty first value and can rewrite op to All or Equal. Slot 1 normally ends up
        /// holding an operator marker and slot 2 the operand, so the window shows the operator and
        /// value side by side. AutoAdjustOperatorBasedOnValues does the reverse mapping.
        /// </summary>
        public static void GetDisplayWindowValues(FilterItem filterItem, QueryMode queryMode, out string unresolvedValue1, out string unresolvedValue2, out string resolvedValue1, out string resolvedValue2)
        {
            // All four outputs start empty, so the early return on missing details and any
            // exception caught below still leave the caller with non-null strings.
            resolvedValue1 = "";
            resolvedValue2 = "";
            unresolvedValue1 = "";
            unresolvedValue2 = "";
            try
            {
                // Without details the item cannot be displayed; the error is shown and every
                // output stays "".
                if (filterItem.details == null)
                {
                    galrarix.Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, "filterItem.details == null");
                    return;
                }

                // Computed once and used both to decide whether items[1] is read at all and in
                // several operator cases below.
                bool singleValuesOnly = SingleValuesOnly(filterItem,queryMode);

                // Adds an empty value to the caller's item so that items[0] can be read
                // unconditionally; an empty filter therefore gains one entry as a side effect of
                // being displayed.
                if (filterItem.items.Count == 0)
                {
                    filterItem.items.Add(new FilterValue (""));
                }

                resolvedValue1 = filterItem.items[0].value;
                unresolvedValue1 = filterItem.items[0].unresolvedValue;

                // In single-value mode items[1] is never read, so slot 2 starts empty and only
                // receives what the switch below moves into it.
                if (singleValuesOnly == false)
                {
                    if (filterItem.items.Count > 1)
                    {
                        resolvedValue2 = filterItem.items[1].value;
                        unresolvedValue2 = filterItem.items[1].unresolvedValue;
                    }
                }
                // Item values may be null; turning them into "" lets the StartsWith, Equals and
                // Length calls below run without null checks.
                if (resolvedValue1 == null) resolvedValue1 = "";
                if (resolvedValue2 == null) resolvedValue2 = "";
                if (unresolvedValue1 == null) unresolvedValue1 = "";
                if (unresolvedValue2 == null) unresolvedValue2 = "";

                // A value written as a field reference, e.g. "{Field.Price}", is handled before
                // the operator switch and returns early, so neither the "<ALL>" rule nor the final
                // back-fill runs for it.
                if (resolvedValue1.StartsWith("{Field.") && resolvedValue1.EndsWith("}"))
                {
                    // 引用字段值的特征时，直接运算符为特征，显示解析没值
                    resolvedValue2 = resolvedValue1;
                    // Slot 1 shows the operator code and slot 2 the reference; unresolved and
                    // resolved texts become identical.
                    resolvedValue1 = GetOperatorCode(filterItem.op);
                    unresolvedValue1 = resolvedValue1;
                    unresolvedValue2 = resolvedValue2;
                    return;
                }

                // An unresolved "<ALL>" overrides whatever operator the item had; All reaches the
                // default case of the switch, so the values stay as read.
                if (unresolvedValue1.Equals("<ALL>")) // Value1 
                {
                    if (filterItem.op != FilterOperator.All)
                    {
                        filterItem.op = FilterOperator.All;
                    }
                }

                switch (filterItem.op)
                {
                    // Unlike the other comparison operators, Equal never puts a "=" marker into
                    // slot 1 unless one is already stored there. Multi-value with items ["=", "5"]
                    // gives ("=", "5"); with items ["5"] it gives ("5", "5"); single-value with
                    // ["5"] gives ("5", "").
                    case FilterOperator.Equal:
                        if (singleValuesOnly == false)
                        {
                            // Two items whose first value already is the marker means the item was
                            // saved in display form, so slot 2 already holds the operand read from
                            // items[1].
                            if (filterItem.items.Count == 2 && resolvedValue1.Equals("="))
                            { // operator return restored 
                                resolvedValue1 = "=";
                                unresolvedValue1 = resolvedValue1;
                            }
                            else
                            {
                                resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            }
                        }
                        else
                        {
                            // Single-value Equal shows only the value itself in slot 1.
                            resolvedValue2 = "";
                        }
                        break;

                    case FilterOperator.NotEqual:
                        // In single-value mode NotEqual leaves both slots exactly as read, with no
                        // "!=" marker.
                        if (singleValuesOnly == false)
                        {
                            if (filterItem.items.Count == 2 && resolvedValue1.Equals("!="))
                            { // operator return restored
                                resolvedValue1 = "!=";
                                unresolvedValue1 = resolvedValue1;
                            }
                            else
                            {
                                resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                                resolvedValue1 = "!=";
                                unresolvedValue1 = resolvedValue1;
                            }
                        }
                        break;

                    // Greater and the comparison cases after it do not check singleValuesOnly.
                    // Items [">", "10"] keep (">", "10"); items ["10"] become (">", "10") by
                    // moving the value into slot 2 and writing the marker into slot 1.
                    case FilterOperator.Greater:
                        if (filterItem.items.Count == 2 && resolvedValue1.Equals(">"))
                        { // operator return restored
                            // Reassigns the same marker; the effect that matters is copying it
                            // into unresolvedValue1 so both texts agree.
                            resolvedValue1 = ">";
                            unresolvedValue1 = resolvedValue1;
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = ">";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    // Same pattern as Greater with the "!>" marker; only the marker text differs.
                    case FilterOperator.NotGreater:
                        if (filterItem.items.Count == 2 && resolvedValue1.Equals("!>"))
                        { // operator return restored
                            resolvedValue1 = "!>";
                            unresolvedValue1 = resolvedValue1;
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = "!>";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    // Same pattern with ">=": an item already holding the marker plus a second
                    // value is kept, otherwise the value shifts to slot 2.
                    case FilterOperator.GreaterEqual:
                        if (filterItem.items.Count == 2 && resolvedValue1.Equals(">="))
                        { // operator return restored
                            resolvedValue1 = ">=";
                            unresolvedValue1 = resolvedValue1;
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = ">=";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    // Same pattern with "!>=".
                    case FilterOperator.NotGreaterEqual:
                        if (filterItem.items.Count == 2 && resolvedValue1.Equals("!>="))
                        { // operator return restored
                            resolvedValue1 = "!>=";
                            unresolvedValue1 = resolvedValue1;
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = "!>=";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    // Same pattern with "<".
                    case FilterOperator.Less:
                        if (filterItem.items.Count == 2 && resolvedValue1.Equals("<"))
                        { // operator return restored
                            resolvedValue1 = "<";
                            unresolvedValue1 = resolvedValue1;
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = "<";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    // Same pattern with "!<".
                    case FilterOperator.NotLess:
                        if (filterItem.items.Count == 2 && resolvedValue1.Equals("!<"))
                        { // operator return restored
                            resolvedValue1 = "!<";
                            unresolvedValue1 = resolvedValue1;
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = "!<";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    // Same pattern with "<=".
                    case FilterOperator.LessEqual:
                        if (filterItem.items.Count == 2 && resolvedValue1.Equals("<="))
                        { // operator return restored
                            resolvedValue1 = "<=";
                            unresolvedValue1 = resolvedValue1;
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = "<=";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    // Same pattern with "!<=".
                    case FilterOperator.NotLessEqual:
                        if (filterItem.items.Count == 2 && resolvedValue1.Equals("!<="))
                        { // operator return restored
                            resolvedValue1 = "!<=";
                            unresolvedValue1 = resolvedValue1;
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = "!<=";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    // IsNull shows "<null>" in slot 1 with any stored value moved to slot 2,
                    // except in single-value mode when the value contains a "{%" or "{@"
                    // placeholder.
                    case FilterOperator.IsNull:
                        if (singleValuesOnly == true)
                        {
                            if (resolvedValue1.Contains("{%") || resolvedValue1.Contains("{@"))
                            {
                                // The operator on the item itself is changed to Equal and the
                                // slots keep the placeholder text as read, so the item is shown
                                // and later treated as an equality test.
                                filterItem.op = FilterOperator.Equal;
                            }
                            else
                            {
                                resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                                resolvedValue1 = "<null>";
                                unresolvedValue1 = resolvedValue1;
                            }
                        }
                        else
                        {
                            resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                            resolvedValue1 = "<null>";
                            unresolvedValue1 = resolvedValue1;
                        }
                        break;

                    case FilterOperator.NotIsNull:
                        // NotIsNull always uses the "!<null>" marker, whatever the value mode.
                        resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                        resolvedValue1 = "!<null>";
                        unresolvedValue1 = resolvedValue1;
                        break;

                    // For In, slot 2 gets the list text from _InOperatorDisplay instead of
                    // items[1], and slot 1 gets the "<in>" marker.
                    case FilterOperator.In:
                        resolvedValue2 = _InOperatorDisplay(filterItem);
                        resolvedValue1 = "<in>";
                        // Unresolved text containing "{" is a placeholder and is kept for display;
                        // otherwise it mirrors the resolved marker and list.
                        if (unresolvedValue1.Contains("{") == false)
                        {
                            unresolvedValue1 = resolvedValue1;
                        }
                        if (unresolvedValue2.Contains("{") == false)
                        {
                            unresolvedValue2 = resolvedValue2;
                        }

                        // For a code path without "/", slot 1 shows the list text instead of the
                        // marker when the field belongs to the "_global" table or when details are
                        // not ItemDetails.
                        if (filterItem.codePath.Contains("/") == false)
                        {
                            if (filterItem.details is ItemDetails)
                            {
                                ItemDetails id = filterItem.details as ItemDetails;
                                galrarix.Types.Field.Item field = id.field;

                                // With no field attached the marker stays in slot 1.
                                if (field != null)
                                {
                                    if (field.tableCode.Equals("_global"))
                                    {
                                        resolvedValue1 = resolvedValue2;
                                    }
                                }
                            }
                            else
                            {
                                resolvedValue1 = resolvedValue2;
                            }
                        }

                        // In single-value mode an "<in>" still in unresolved slot 1 is folded into
                        // one string. Example: unresolvedValue2 "A,B" gives "<<A,B" in both slot 1
                        // texts and empty slot 2s; text already starting with "<<" is used
                        // unchanged.
                        if (unresolvedValue1.Equals("<in>") & singleValuesOnly == true)
                        {
                            if (unresolvedValue2.StartsWith("<<"))
                            {
                                unresolvedValue1 = unresolvedValue2;
                                unresolvedValue2 = "";
                                resolvedValue1 = unresolvedValue1;
                                resolvedValue2 = "";
                            }
                            else
                            {
                                unresolvedValue1 = "<<" + unresolvedValue2;
                                unresolvedValue2 = "";
                                resolvedValue1 = unresolvedValue1;
                                resolvedValue2 = "";
                            }
                        }
                        // A list that already carries the "<<" prefix replaces the marker in slot
                        // 1 and slot 2 is cleared; resolved and unresolved pairs are checked
                        // independently, so either pair may be collapsed alone.
                        if (unresolvedValue1.Equals("<in>") && unresolvedValue2.StartsWith("<<"))
                        {
                            unresolvedValue1 = unresolvedValue2;
                            unresolvedValue2 = "";
                        }
                        if (resolvedValue1.Equals("<in>") && resolvedValue2.StartsWith("<<"))
                        {
                            resolvedValue1 = resolvedValue2;
                            resolvedValue2 = "";
                        }
                        break;

                    case FilterOperator.NotIn:
                        // NotIn follows the In steps with "!<in>" and the "<<!" prefix, but has no
                        // code path or "_global" step, so slot 1 keeps the marker in multi-value
                        // mode.
                        resolvedValue2 = _InOperatorDisplay(filterItem);
                        resolvedValue1 = "!<in>";
                        if (unresolvedValue1.Contains("{") == false)
                        {
                            unresolvedValue1 = resolvedValue1;
                        }
                        if (unresolvedValue2.Contains("{") == false)
                        {
                            unresolvedValue2 = resolvedValue2;
                        }
                        // Single-value fold, e.g. unresolvedValue2 "A,B" becomes "<<!A,B". A list
                        // starting with "<<" (which includes "<<!") is taken as is.
                        if (unresolvedValue1.Equals("!<in>") & singleValuesOnly == true)
                        {
                            if (unresolvedValue2.StartsWith("<<"))
                            {
                                unresolvedValue1 = unresolvedValue2;
                                unresolvedValue2 = "";
                                resolvedValue1 = unresolvedValue1;
                                resolvedValue2 = "";
                            }
                            else
                            {
                                unresolvedValue1 = "<<!" + unresolvedValue2;
                                unresolvedValue2 = "";
                                resolvedValue1 = unresolvedValue1;
                                resolvedValue2 = "";
                            }
                        }
                        // Only a "<<!" prefix collapses here; a plain "<<" list stays in slot 2
                        // next to the "!<in>" marker.
                        if (unresolvedValue1.Equals("!<in>") && unresolvedValue2.StartsWith("<<!"))
                        {
                            unresolvedValue1 = unresolvedValue2;
                            unresolvedValue2 = "";
                        }
                        if (resolvedValue1.Equals("!<in>") && resolvedValue2.StartsWith("<<!"))
                        {
                            resolvedValue1 = resolvedValue2;
                            resolvedValue2 = "";
                        }
                        break;

                    case FilterOperator.IsLike:
                        // IsLike and NotIsLike show the "<like>" or "!<like>" marker and move the
                        // pattern to slot 2, in either value mode.
                        resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                        resolvedValue1 = "<like>";
                        unresolvedValue1 = resolvedValue1;
                        break;

                    case FilterOperator.NotIsLike:
                        resolvedValue2 = resolvedValue1; // resolved value1 move to value2
                        resolvedValue1 = "!<like>";
                        unresolvedValue1 = resolvedValue1;
                        break;

                    // Operators not listed, such as All, None, Between and NotBetween, leave the
                    // slots as read from the items.
                    default:
                        break;
                }

                if (unresolvedValue1 == null) unresolvedValue1 = "";
                if (unresolvedValue2 == null) unresolvedValue2 = "";
                // Any slot whose unresolved text ended up empty but has resolved text shows the
                // resolved text, so the window never shows a blank unresolved slot beside a filled
                // resolved one.
                if (resolvedValue1.Length > 0 && unresolvedValue1.Length == 0)
                {
                    unresolvedValue1 = resolvedValue1;
                }
                if (resolvedValue2.Length > 0 && unresolvedValue2.Length == 0)
                {
                    unresolvedValue2 = resolvedValue2;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported with the item's type name; the outputs keep whatever had
                // been assigned before the failure.
                galrarix.Debug.Log.ShowError(filterItem.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// True only for code paths under "/__sys" that are not one of the four listed prefixes.
        /// "/__sysFoo" gives true, "/__sysRowId" gives false and "Name" gives false. codePath must
        /// not be null, as StartsWith is called on it directly.
        /// </summary>
        public static bool IsSpecialSysFilterCodePath(string codePath)
        {
            if (codePath.StartsWith("/__sys") == false) return false;
            if (codePath.StartsWith("/__sysRow")
            || codePath.StartsWith("/__sysSync")
            || codePath.StartsWith("/__sysMeta")
            || codePath.StartsWith("/__sysInstance"))
            { return false; }
            return true;
        }

        /// <summary>
        /// 将输出列的计算函数转换为过滤器的计算函数
        /// </summary>
        public static FilterCalcFunc ConvertCalFunction(OutputCalcFunc outputCalFunc)
        {
            // None maps straight to None without scanning the enum.
            if (outputCalFunc == OutputCalcFunc.None)
            {
                return FilterCalcFunc.None;
            }
            // Matches by member name, ignoring case, and returns the first FilterCalcFunc whose
            // name equals the output function's name; a member spelled SUM in one enum and Sum in
            // the other would match. A name with no counterpart falls back to None.
            foreach (FilterCalcFunc fCalFunc in Enum.GetValues(typeof(FilterCalcFunc)))
            {
                if (fCalFunc.ToString().Equals(outputCalFunc.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return fCalFunc;
                }
            }
            return FilterCalcFunc.None;
        }

        /// <summary>
        /// Tests targetValue against value1, and for range operators value2, returning true when
        /// the target passes. With isNumeric all three are converted by Data.ValInt and compared as
        /// ints; otherwise text is compared. Operators with no case here, such as IsNull, return
        /// true.
        /// </summary>
        public static bool CompareValues(FilterOperator op, string value1, string value2, string targetValue, bool isNumeric)
        {
            int iValue1 = 0, iValue2 = 0, iTargetValue = 0;

            // In Expression filter use INRANGE INSTEAD OF IN
            if (op == FilterOperator.In) op = FilterOperator.Between;

            // An empty upper bound takes the lower one, so In or Between with only value1 becomes
            // an equality test: value1 "10", value2 "" makes the range 10..10, where target "10"
            // passes and "11" fails.
            if (value2.Length == 0 && value1.Length > 0)
            {
                value2 = value1;
            }
            if (isNumeric)
            {
                // "%" is stripped from the two bounds before conversion, but not from targetValue.
                iValue1 = Data.ValInt(value1.Replace("%", ""));
                iValue2 = Data.ValInt(value2.Replace("%", ""));
                iTargetValue = Data.ValInt(targetValue);
            }

            switch (op)
            {
                case FilterOperator.None:
                    return true;

                case FilterOperator.All:
                    return true;

                case FilterOperator.Equal:
                    if (isNumeric)
                    {
                        // The int comparisons mirror the text ones: each Not operator returns
                        // exactly the opposite of its positive form.
                        if (iTargetValue == iValue1)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        // Text equality ignores case using ordinal comparison, so "abc" equals
                        // "ABC".
                        if (targetValue.Equals(value1, StringComparison.OrdinalIgnoreCase))
                            return true;
                        else
                            return false;
                    }

                case FilterOperator.NotEqual:
                    if (isNumeric)
                    {
                        if (iTargetValue != iValue1)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        if (!targetValue.Equals(value1, StringComparison.OrdinalIgnoreCase))
                            return true;
                        else
                            return false;
                    }

                case FilterOperator.Between:
                    if (isNumeric)
                    {
                        // Both bounds are inclusive. Nothing swaps them, so value1 greater than
                        // value2 makes every target fail Between and pass NotBetween.
                        if (iTargetValue >= iValue1 && iTargetValue <= iValue2)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        // string.CompareTo uses the current culture's ordering, unlike the ordinal
                        // case-insensitive check used for Equal and NotEqual.
                        if (targetValue.CompareTo(value1) >= 0 && targetValue.CompareTo(value2) <= 0)
                            return true;
                        else
                            return false;
                    }

                case FilterOperator.NotBetween:
                    if (isNumeric)
                    {
                        if (iTargetValue >= iValue1 && iTargetValue <= iValue2)
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        if (targetValue.CompareTo(value1) >= 0 && targetValue.CompareTo(value2) <= 0)
                            return false;
                        else
                            return true;
                    }

                case FilterOperator.Greater:
                    if (isNumeric)
                    {
                        if (iTargetValue > iValue1)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        // Text ordering compares strings, not numbers, so without isNumeric "9" is
                        // greater than "10".
                        if (targetValue.CompareTo(value1) > 0)
                            return true;
                        else
                            return false;
                    }

                case FilterOperator.NotGreater:
                    if (isNumeric)
                    {
                        if (iTargetValue > iValue1)
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        if (targetValue.CompareTo(value1) > 0)
                            return false;
                        else
                            return true;
                    }

                case FilterOperator.GreaterEqual:
                    if (isNumeric)
                    {
                        if (iTargetValue >= iValue1)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        if (targetValue.CompareTo(value1) >= 0)
                            return true;
                        else
                            return false;
                    }

                case FilterOperator.NotGreaterEqual:
                    if (isNumeric)
                    {
                        if (iTargetValue >= iValue1)
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        if (targetValue.CompareTo(value1) >= 0)
                            return false;
                        else
                            return true;
                    }

                case FilterOperator.Less:
                    if (isNumeric)
                    {
                        if (iTargetValue < iValue1)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        if (targetValue.CompareTo(value1) < 0)
                            return true;
                        else
                            return false;
                    }

                case FilterOperator.NotLess:
                    if (isNumeric)
                    {
                        if (iTargetValue < iValue1)
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        if (targetValue.CompareTo(value1) < 0)
                            return false;
                        else
                            return true;
                    }

                case FilterOperator.LessEqual:
                    if (isNumeric)
                    {
                        if (iTargetValue <= iValue1)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        if (targetValue.CompareTo(value1) <= 0)
                            return true;
                        else
                            return false;
                    }

                case FilterOperator.NotLessEqual:
                    if (isNumeric)
                    {
                        if (iTargetValue <= iValue1)
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        if (targetValue.CompareTo(value1) <= 0)
                            return false;
                        else
                            return true;
                    }

                case FilterOperator.IsLike:
                    if (isNumeric)
                    {
                        // Numeric Like is a substring test on the decimal digits: iValue1 12 and
                        // iTargetValue 3120 match because "3120" contains "12".
                        if (iTargetValue.ToString().Contains(iValue1.ToString()))
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        // Text Like removes every "%" from the pattern and tests lower-cased
                        // containment: pattern "%ab%" matches "CAB".
                        if (targetValue.ToLower().Contains(value1.Replace("%", "").ToLower()))
                            return true;
                        else
                            return false;
                    }

                case FilterOperator.NotIsLike:
                    if (isNumeric)
                    {
                        if (iTargetValue.ToString().Contains(iValue1.ToString()))
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        if (targetValue.ToLower().Contains(value1.Replace("%", "").ToLower()))
                            return false;
                        else
                            return true;
                    }

                default:
                    // None, All and any operator without its own case, such as IsNull or NotIn,
                    // let every target pass.
                    return true;
            }
        }

        /// <summary>
        /// Convenience overload for callers with only resolved text: the resolved values double as
        /// the unresolved ones.
        /// </summary>
        public static bool AutoAdjustOperatorBasedOnValues(FilterItem filterItem, QueryMode queryMode, string resolvedValue1, string resolvedValue2)
        {
            return AutoAdjustOperatorBasedOnValues(filterItem, queryMode, resolvedValue1, resolvedValue2, resolvedValue1, resolvedValue2);
        }
        
        /// <summary>
        /// Writes the edited display slots back into filterItem.items, undoing the mapping of
        /// GetDisplayWindowValues, then returns the result of the boolean overload called with
        /// resetOpsMode true. Returns false when details are missing or any step throws.
        /// </summary>
        public static bool AutoAdjustOperatorBasedOnValues(FilterItem filterItem, QueryMode queryMode, string unresolvedValue1, string unresolvedValue2, string resolvedValue1, string resolvedValue2)
        {
            try
            {
                if (filterItem.details == null)
                {
                    // Unlike GetDisplayWindowValues, a missing details object is only written to
                    // the event log as a warning, not shown to the user.
                    Log.EventLog(System.Diagnostics.EventLogEntryType.Warning, MethodBase.GetCurrentMethod().Name + " filterItem.details == null", 7777);
                    return false;
                }

                bool singleValuesOnly = SingleValuesOnly(filterItem,queryMode);
                if (singleValuesOnly == true)
                {
                    // Single-value items always take slot 1 into items[0]; items[0] must already
                    // exist here.
                    filterItem.items[0].value = resolvedValue1;
                    filterItem.items[0].unresolvedValue = unresolvedValue1;

                    // A code path without "/" keeps In in two-value form, matching the display
                    // case where slot 1 may carry the list, so a second item is added if needed
                    // and slot 2 is stored there.
                    if (filterItem.codePath.Contains("/") == false && resolvedValue1.Equals("<in>"))
                    {
                        if (filterItem.items.Count == 1)
                        {
                            filterItem.items.Add(new FilterValue(unresolvedValue2, resolvedValue2));
                        }
                        filterItem.items[1].value = resolvedValue2;
                        filterItem.items[1].unresolvedValue = unresolvedValue2;
                    }
                    else
                    {
                        if (resolvedValue1.Equals("<in>"))
                        {
                            // Items with more than one value are cleared and one empty value is
                            // added, so exactly one item remains to hold the folded list; a single
                            // existing item is reused.
                            if (filterItem.items.Count > 1) filterItem.items.Clear();
                            if (filterItem.items.Count == 0) filterItem.items.Add(new FilterValue(""));
                            // Stores the list as one string with the "<<" prefix, the single-value
                            // form GetDisplayWindowValues unfolds again, and mirrors it into the
                            // unresolved text.
                            filterItem.items[0].value = "<<" + Strings.ReplaceFirst(resolvedValue2, "<<", "");
                            filterItem.items[0].unresolvedValue = filterItem.items[0].value;
                        }
                        else
                        {
                            if (resolvedValue1.Equals("!<in>"))
                            {
                                if (filterItem.items.Count > 1) filterItem.items.Clear();
                                if (filterItem.items.Count == 0) filterItem.items.Add(new FilterValue(""));
                                // Same fold for NotIn using the "<<!" prefix.
                                filterItem.items[0].value = "<<!" + Strings.ReplaceFirst(resolvedValue2, "<<", "");
                                filterItem.items[0].unresolvedValue = filterItem.items[0].value;
                            }
                        }
                    }
                }
                else
                {
                    // Multi-value items keep slot 1 in items[0] and slot 2 in items[1]; a second
                    // item is created from slot 2 when only one exists.
                    filterItem.items[0].value = resolvedValue1;
                    filterItem.items[0].unresolvedValue = unresolvedValue1;
                    if (filterItem.items.Count == 1)
                    {
                        filterItem.items.Add(new FilterValue(unresolvedValue2, resolvedValue2));
                    }

                    // For NotIn the list in slot 2 is de-duplicated before it is stored.
                    if (resolvedValue1.Equals("!<in>"))
                    {
                        // '!' means no separator was found; comma is checked before '|', and
                        // output is always joined with ",".
                        char c = '!';
                        string c2 = "";
                        if (resolvedValue2.Contains(","))
                        {
                            c = ',';
                            c2 = ",";
                        }
                        else if (resolvedValue2.Contains("|"))
                        {
                            c = '|';
                            c2 = ",";
                        }
                        if (c != '!')
                        {
                            // Each part is recorded in dis wrapped in tabs, so a part is skipped
                            // when the same exact text was seen before; "A|B|A" becomes "A,B".
                            // Comparison is case-sensitive and parts are not trimmed.
                            string[] strs = resolvedValue2.Split(c);
                            string resolvedStr = "", dis = "";
                            for (int i = 0; i < strs.Length; i++)
                            {
                                if (!dis.Contains("\t" + strs[i] + "\t"))
                                {
                                    dis = dis + "\t" + strs[i] + "\t";
                                    if (resolvedStr.Length == 0)
                                    {
                                        resolvedStr = strs[i];
                                    }
                                    else
                                    {
                                        resolvedStr = resolvedStr + c2 + strs[i];
                                    }
                                }
                            }
                            // The unresolved list is replaced by the de-duplicated resolved list,
                            // so any differing unresolved text is lost for NotIn.
                            resolvedValue2 = resolvedStr;
                            unresolvedValue2 = resolvedStr;
                        }
                    }

                    filterItem.items[1].value = resolvedValue2;
                    filterItem.items[1].unresolvedValue = unresolvedValue2;


                }

                // Values are stored before this call, so the boolean overload works on the updated
                // items.
                return AutoAdjustOperatorBasedOnValues(filterItem, queryMode, true);


            }
            catch (Exception ex)
            {
                // Failures are shown with the method name only and reported as false.
                galrarix.Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        } // public bool AutoAdjustOperatorBasedOnValues()


        /// <summary>
        /// Both flags default to false: operators are adjusted from the current item values without
        /// reset mode.
        /// </summary>
        public static bool AutoAdjustOperatorBasedOnValues(FilterItem filterItem, QueryMode queryMode)
        {
            return AutoAdjustOperatorBasedOnValues(filterItem, queryMode, false, false);
        }

        /// <summary>
        /// Same as the two-argument form but lets the caller choose resetOpsMode; the second flag
        /// stays false.
        /// </summary>
        public static bool AutoAdjustOperatorBasedOnValues(FilterItem filterItem, QueryMode queryMode, bool resetOpsMode)
        {
            return AutoAdjustOperatorBasedOnValues(filterItem, queryMode, resetOpsMode, false);
        }

    } // public static partial class Filter
} // namespace galrarix.Query.Library
