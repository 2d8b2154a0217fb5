/*
 * Works out a filter item's operator from the values typed into it and rewrites its value list to
 * match. The same file maps operators to and from their text codes, reads formatted values and
 * descriptions, evaluates "_Expression(" descriptions, and prepares drill-through query copies.
 * AutoAdjustOperatorBasedOnValues edits filterItem.op and filterItem.items in place, in stages. It
 * first patches empty or "<same_as>" lists, then picks an operator by mode. Next it rewrites
 * inline operator codes in items[0], trims the items to what the operator uses, and finally splits
 * comma or pipe lists. GetFilterValue(index) decides whether unresolvedValue is an operator code
 * by comparing it with GetOperatorCode.
 */
using galrarix;
using galrarix.Debug;
using galrarix.Eval;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Schema;
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using Field = galrarix.Schema.Field;

namespace galrarix.Query.Library
{
    public static partial class Filter
    {
        // Filter value codes: "<<" + code marks a shevron value, "!" negates.
        public const string ALL = "<ALL>";
        /// <summary>
        /// These codes also serve as operator text codes. GetOperator maps each one to a
        /// FilterOperator and GetOperatorCode maps back to it, and the "!" forms belong to the
        /// negated operators.
        /// </summary>
        public const string cIN = "<in>";
        public const string cLIKE = "<like>";
        public const string cNULL = "<null>";
        public const string NOT_in = "!<in>";
        public const string NOT_like = "!<like>";
        public const string NOT_null = "!<null>";

        /// <summary>
        /// Returns true once the item is adjusted, and false if details is null or any step throws.
        /// resetOpsMode re-derives the operator even when one is already set, and otherwise only an
        /// operator of None is re-derived. preserveShevrons keeps a "&lt;&lt;" list value whole
        /// instead of splitting it into a code item and a text item.
        /// </summary>
        public static bool AutoAdjustOperatorBasedOnValues(FilterItem filterItem, QueryMode queryMode, bool resetOpsMode, bool preserveShevrons)
        {

            try
            {

                // The check comes before any change, so a failure here leaves op and items as they
                // were.
                if (filterItem.details == null) { Log.ShowError(MethodBase.GetCurrentMethod().Name, "filterItem.details == null"); return false; }

                // This flag picks which of the two branches below runs. It is used again later for
                // the IsNull handling and for splitting comma or pipe lists.
                bool singleValsOnly = SingleValuesOnly(filterItem, queryMode);

                //--The following lines will normally not apply--//
                if (filterItem.items.Count == 0)
                {
                    // This ensures items[0] exists, because nearly every later step reads it
                    // without a count check.
                    filterItem.items.Add(new FilterValue("<ALL>"));
                }
                // A second value of "<same_as>" takes the first value. For example, ["5",
                // "<same_as>"] becomes ["5", "5"], and in the list mode that stays a Between range
                // of 5 to 5.
                if (filterItem.items.Count == 2 && filterItem.items[1].value != null && filterItem.items[1].value.Equals("<same_as>"))
                {
                    filterItem.items[1].value = filterItem.items[0].value;
                }
                //--//

                if (singleValsOnly)
                { //single values only
                    // When an operator is already set and resetOpsMode is false, this branch keeps
                    // that operator, though the inline and trimming stages after EndProc can still
                    // change it.
                    if (resetOpsMode || filterItem.op == FilterOperator.None)
                    { //auto adjust operator
                        // Equal stays unless the first value is blank, ALL or a "<<" list.
                        filterItem.op = FilterOperator.Equal; //'=' as default
                        if (filterItem.items.Count >= 1)
                        {
                            // A null first value makes the Length call throw, so the catch block
                            // returns false.
                            if (filterItem.items[0].value.Length == 0 || filterItem.items[0].value.Equals(ALL))
                            {
                                filterItem.op = FilterOperator.All;
                            }
                            else if (filterItem.items[0].value.StartsWith("<<"))
                            {
                                // A bare "<<" or "<<!" names a list with no entries, so it means
                                // no constraint at all.
                                if (filterItem.items[0].value.Equals("<<") || filterItem.items[0].value.Equals("<<!"))
                                {
                                    filterItem.op = FilterOperator.All;
                                }
                                else if (filterItem.items[0].value.StartsWith("<~"))
                                {
                                    filterItem.op = FilterOperator.Equal; //temporarily invalid (future use)
                                }
                                else
                                {
                                    string firstValue = filterItem.items[0].value;
                                    string secondValue = "";
                                    if (filterItem.items.Count > 1)
                                    {
                                        secondValue = filterItem.items[1].value;
                                    }

                                    // A shevron that wraps ALL, such as "<<<ALL>", collapses to
                                    // the All operator, and the value is rewritten to plain
                                    // "<ALL>".
                                    if (firstValue.Equals("<<<ALL>") || firstValue.Equals("<<") || firstValue.Equals("<<!"))
                                    {

                                        filterItem.op = FilterOperator.All;
                                        filterItem.items[0].value = "<ALL>";
                                    }
                                    else
                                    {

                                        // The "<<!" prefix marks a negated list, and any other
                                        // "<<" prefix marks a plain list.
                                        if (firstValue.StartsWith("<<!"))
                                        {
                                            filterItem.op = FilterOperator.NotIn;
                                            // Clearing the items drops any second value, so the
                                            // list lives only in the rebuilt items.
                                            filterItem.items.Clear();
                                            // This code runs only when singleValsOnly is true, so
                                            // both of the next two branches keep firstValue as one
                                            // whole item. For example, "<<!a,b" stays the single
                                            // item "<<!a,b".
                                            if (preserveShevrons)
                                            {
                                                filterItem.items.Add(new FilterValue(firstValue));
                                            }
                                            else if (singleValsOnly)
                                            {
                                                filterItem.items.Add(new FilterValue(firstValue));
                                            }
                                            else
                                            { //actual edits to remove shevron
                                                filterItem.items.Add(new FilterValue(NOT_in));
                                                filterItem.items.Add(new FilterValue(Strings.MidZ(firstValue, 3, firstValue.Length)));
                                            }
                                        }
                                        else
                                        {
                                            // Any other "<<" value becomes an In list and follows
                                            // the same keep-or-split rules as the NotIn case
                                            // above.
                                            filterItem.op = FilterOperator.In;
                                            filterItem.items.Clear();
                                            if (preserveShevrons)
                                            {
                                                filterItem.items.Add(new FilterValue(firstValue));
                                            }
                                            else if (singleValsOnly)
                                            {
                                                filterItem.items.Add(new FilterValue(firstValue));
                                            }
                                            else
                                            { //actual edits to remove shevron
                                                filterItem.items.Add(new FilterValue(cIN));
                                                filterItem.items.Add(new FilterValue(Strings.MidZ(firstValue, 2, firstValue.Length)));
                                            }
                                        }

                                        // firstValue always starts with "<<" at this point, so
                                        // InOperatorDisplayToArray runs only when preserveShevrons
                                        // is false.
                                        if (!preserveShevrons || !firstValue.StartsWith("<<"))
                                        {
                                            InOperatorDisplayToArray(filterItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                { //single values and lists
                    // arrayFlag marks values that need the list or range handling after the
                    // switch. It is set for shevron lists, ranges, and blank or ALL values.
                    bool arrayFlag = false;
                    if (resetOpsMode || filterItem.op == FilterOperator.None)
                    {
                        // A value starting with "<<" is a list; any other value in this mode
                        // starts out as a range (Between) and is then refined by the switch below.
                        if (filterItem.items[0].value != null && filterItem.items[0].value.StartsWith("<<"))
                        {
                            // Shevron values always go through the list handling below, whatever
                            // operator the switch leaves in place.
                            arrayFlag = true;
                            if (filterItem.items[0].value.StartsWith("<<!"))
                            {
                                filterItem.op = FilterOperator.NotIn;
                            }
                            else
                            {
                                filterItem.op = FilterOperator.In;
                            }
                        }
                        else
                        {
                            // A typed value that is not a list starts as Between. The arrayFlag
                            // block then narrows it to All, LessEqual or GreaterEqual depending on
                            // which ends are blank.
                            filterItem.op = FilterOperator.Between;
                        }
                    }
                    // The switch also sees operators kept from earlier calls when resetOpsMode is
                    // false. It decides for each one whether the values still fit it.
                    switch (filterItem.op)
                    {
                        case FilterOperator.Equal:
                            // An Equal whose value is blank, ALL or a shevron list no longer fits
                            // Equal, so the list handling recomputes the operator.
                            if (filterItem.items[0].value.Length == 0 || filterItem.items[0].value.Equals(ALL) || filterItem.items[0].value.StartsWith("<<"))
                            {
                                arrayFlag = true;
                            }
                            break;
                        case FilterOperator.Between:
                        case FilterOperator.NotBetween:
                            // Range operators always go through the blank-end checks below. For
                            // example, a Between with an empty upper bound becomes GreaterEqual.
                            arrayFlag = true;
                            break;
                        case FilterOperator.All:
                            // A leftover ALL whose value is no longer ALL means the user typed
                            // something: two values become a Between range on the first drill down, a
                            // single value becomes EQ, NULL or NULL_not.
                            if (!filterItem.items[0].value.Equals(ALL))
                            {
                                if (filterItem.items.Count > 1)
                                {
                                    // At least one of the two bounds must hold text; when both are
                                    // blank the operator stays All.
                                    if (filterItem.items[0].value.Length > 0 || filterItem.items[1].value.Length > 0)
                                    { //remove ALL operator upon first drill down
                                        filterItem.op = FilterOperator.Between;
                                        arrayFlag = true;
                                    }
                                }
                                else if (filterItem.items[0].value.Length > 0)
                                {
                                    // A single value carrying both "{" and "}" is a tag to resolve
                                    // later, so it becomes Between with the value duplicated as the
                                    // second item instead of an EQ match.
                                    if (!singleValsOnly && filterItem.items.Count == 1 && filterItem.items[0].value.Contains("{") && filterItem.items[0].value.Contains("}"))
                                    { //allow for templateUI drills and server table join tags
                                        filterItem.op = FilterOperator.Between;
                                        filterItem.items.Add(new FilterValue(filterItem.items[0].value));
                                    }
                                    else
                                    {
                                        filterItem.op = FilterOperator.Equal;
                                        // The "<null>" and "!<null>" codes override the Equal set
                                        // just above, and they leave the value text unchanged.
                                        if (filterItem.items[0].value.Equals("<null>"))
                                        {
                                            filterItem.op = FilterOperator.IsNull;
                                        }
                                        if (filterItem.items[0].value.Equals("!<null>"))
                                        {
                                            filterItem.op = FilterOperator.NotIsNull;
                                        }
                                    }
                                }
                            }
                            break;
                        case FilterOperator.IsNull:
                            // An IsNull whose value is now blank or ALL goes to the list handling,
                            // which turns it into All.
                            if (filterItem.items[0].value.Length == 0 || filterItem.items[0].value.Equals(ALL))
                            {
                                arrayFlag = true;
                            }
                            break;
                        case FilterOperator.None:
                            if (filterItem.items[0].value.Length >= 2 || filterItem.items[0].value.StartsWith("<<"))
                            {
                                if (!filterItem.items[0].value.Contains("{") && !filterItem.items[0].value.Contains("}"))
                                { //allow for templateUI drills and server table join tags
                                    arrayFlag = true;
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    if (arrayFlag)
                    {
                        // Shevron values are rebuilt into a code item plus a list item. Plain
                        // values only have their operator chosen from the blank and ALL pattern of
                        // the two bounds.
                        if (filterItem.items[0].value.StartsWith("<<"))
                        {

                            string firstValue = filterItem.items[0].value;
                            string secondValue = "";
                            if (filterItem.items.Count > 1)
                            {
                                secondValue = filterItem.items[1].value;
                            }

                            // An empty list, a shevron ALL, or an empty "<<<like>" code paired
                            // with a blank or ALL second value means no constraint. The goto skips
                            // the rest of the list handling. For example, ["<<<like>", ""] becomes
                            // All with items ["<ALL>", ""], and the trim stage later drops the
                            // second item.
                            if (firstValue.Equals("<<<ALL>") || firstValue.Equals("<<") || firstValue.Equals("<<!") || firstValue.Equals("<<<like>"))
                            {
                                if (secondValue.Length == 0 || secondValue.Equals(ALL) || secondValue.Equals("<<<ALL>"))
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                    goto EndProc;
                                }
                            }

                            // A "<<!" list becomes NotIn. With preserveShevrons it is kept as the
                            // whole value plus an empty second item; otherwise it is split into
                            // the "!<in>" code and the text after its three-character prefix.
                            if (firstValue.StartsWith("<<!"))
                            {
                                filterItem.op = FilterOperator.NotIn;
                                filterItem.items.Clear();
                                if (preserveShevrons)
                                {
                                    filterItem.items.Add(new FilterValue(firstValue));
                                    filterItem.items.Add(new FilterValue(""));
                                }
                                else
                                { //actual edits to remove shevron
                                    // MidZ starts at offset 3, the length of "<<!", and the In
                                    // case below uses 2, the length of "<<".
                                    filterItem.items.Add(new FilterValue(NOT_in));
                                    filterItem.items.Add(new FilterValue(Strings.MidZ(firstValue, 3, firstValue.Length)));
                                }
                            }
                            else
                            {
                                // This is the In counterpart of the NotIn case above, with extra
                                // handling when the list text arrives in the second value.
                                filterItem.op = FilterOperator.In;
                                filterItem.items.Clear();
                                if (preserveShevrons)
                                {
                                    filterItem.items.Add(new FilterValue(firstValue));
                                    filterItem.items.Add(new FilterValue(""));
                                }
                                else
                                { //actual edits to remove shevron
                                    filterItem.items.Add(new FilterValue(cIN));
                                    // "<<<like>" in the first item means the second item holds the
                                    // pattern or list text. That text is unwrapped from its own
                                    // "<<" and "<like>" prefixes before use.
                                    if (firstValue.Equals("<<<like>") && secondValue.Length > 0)
                                    {
                                        // Any ALL form in the second value cancels the filter, and
                                        // the items are replaced by a single ALL.
                                        if (secondValue.Equals(ALL) || secondValue.Equals("<<<ALL>") || secondValue.Equals("<<<like><ALL>"))
                                        {
                                            filterItem.items.Clear();
                                            filterItem.op = FilterOperator.All;
                                            filterItem.items.Add(new FilterValue(ALL));
                                        }
                                        else if (secondValue.StartsWith("<<"))
                                        {
                                            // Only the first "<<" and then the first "<like>" code
                                            // are removed. For example, "<<<like>ab%" becomes
                                            // "ab%".
                                            secondValue = Strings.ReplaceFirst(secondValue, "<<", "");
                                            if (secondValue.StartsWith(cLIKE))
                                            {
                                                secondValue = Strings.ReplaceFirst(secondValue, cLIKE, "");
                                            }

                                            // StartsWith is used here, so text that merely begins
                                            // with "<ALL>" also cancels the filter.
                                            if (secondValue.StartsWith(ALL) || secondValue.Length == 0)
                                            {
                                                filterItem.op = FilterOperator.All;
                                                filterItem.items.Clear();
                                                filterItem.items.Add(new FilterValue(ALL));
                                            }
                                            else if (secondValue.Contains("..") && !secondValue.Contains("%") && !secondValue.Contains(","))
                                            {
                                                filterItem.items.Add(new FilterValue(secondValue));
                                            }
                                            else
                                            {
                                                filterItem.items.Add(new FilterValue(cLIKE + secondValue));
                                            }
                                        }
                                        else if (secondValue.Contains("..") && !secondValue.Contains("%") && !secondValue.Contains(","))
                                        {
                                            filterItem.items.Add(new FilterValue(secondValue));
                                        }
                                        else
                                        {
                                            filterItem.items.Add(new FilterValue(cLIKE + secondValue));
                                        }
                                    }
                                    else if (firstValue.Equals("<<") && secondValue.Length > 0)
                                    {
                                        if (secondValue.Equals(ALL) || secondValue.Equals("<<<ALL>"))
                                        {
                                            filterItem.items.Clear();
                                            filterItem.op = FilterOperator.All;
                                            filterItem.items.Add(new FilterValue(ALL));
                                        }
                                        else if (secondValue.StartsWith("<<"))
                                        {
                                            secondValue = Strings.ReplaceFirst(secondValue, "<<", "");
                                            if (secondValue.StartsWith(cLIKE))
                                            {
                                                secondValue = Strings.ReplaceFirst(secondValue, cLIKE, "");
                                            }

                                            if (secondValue.StartsWith(ALL) || secondValue.Length == 0)
                                            {
                                                filterItem.items.Clear();
                                                filterItem.op = FilterOperator.All;
                                                filterItem.items.Add(new FilterValue(ALL));
                                            }
                                            else
                                            {
                                                filterItem.items.Add(new FilterValue(secondValue));
                                            }
                                        }
                                        else
                                        {
                                            filterItem.items.Add(new FilterValue(secondValue));
                                        }
                                    }
                                    else
                                    {
                                        // For any other shevron value, the list text is whatever
                                        // follows the two-character "<<" prefix.
                                        filterItem.items.Add(new FilterValue(Strings.MidZ(firstValue, 2, firstValue.Length)));
                                    }
                                }
                            }

                            // firstValue starts with "<<" here, so this call is skipped only when
                            // preserveShevrons is true.
                            if (!preserveShevrons || !firstValue.StartsWith("<<"))
                            {
                                InOperatorDisplayToArray(filterItem);
                            }

                        }
                        else if (filterItem.items[0].value.Length == 0 || filterItem.items[0].value.Equals("<ALL>"))
                        {

                            // With two items, the first being blank or ALL means there is no lower
                            // bound.
                            if (filterItem.items.Count > 1)
                            {
                                if (filterItem.items[1].value.Length == 0)
                                { //-blank- for no constraint on field
                                    filterItem.op = FilterOperator.All; //is ALL
                                }
                                else if (filterItem.items[0].value.Equals("<ALL>"))
                                { //-blank- to <ALL>
                                    filterItem.op = FilterOperator.All; //is ALL
                                }
                                else
                                { //-blank- to value: up to the second value
                                    // A blank lower bound with a set upper bound becomes "up to"
                                    // the upper value. For example, ["", "10"] becomes LessEqual
                                    // with items ["10", "10"], and trimming then leaves ["10"].
                                    filterItem.op = FilterOperator.LessEqual;
                                    filterItem.items[0].value = filterItem.items[1].value;
                                }
                            }
                            else
                            {
                                // A single blank or ALL value has no bound at all.
                                filterItem.op = FilterOperator.All;
                            }
                        }
                        else if (filterItem.items.Count == 1)
                        {
                            // A single typed value in range mode means "from this value up". For
                            // example, ["5"] after a reset becomes GreaterEqual 5.
                            filterItem.op = FilterOperator.GreaterEqual; //single value GTE
                        }
                        else if (filterItem.items[1].value.Length == 0 || filterItem.items[1].value.Equals("<ALL>"))
                        {
                            // A set lower bound with a blank or ALL upper bound is also
                            // GreaterEqual. When both bounds hold text, the operator stays as it
                            // was, normally Between.
                            filterItem.op = FilterOperator.GreaterEqual; //single value GTE
                        }
                    }
                }
// Both the goto above and the normal flow reach this label, so the inline and trimming stages
// always run.
EndProc:

                if (filterItem.items.Count == 0)
                {
                    // This keeps items[0] readable for the inline and trimming stages when an
                    // earlier branch left the list empty.
                    filterItem.items.Add(new FilterValue(""));
                }
                //--INLINE OPERATORS/attributes in values-//

                //'inline' text operators
                if (filterItem.items[0].value.Length > 0)
                {
                    string inlineText = filterItem.items[0].value;
                    // A first value that starts with "!", "<", ">" or "=" may be an inline
                    // operator code, with items[1] as its operand. Shevron values also start with
                    // "<" and are handled in the default case.
                    if ("!<>=".Contains(inlineText.Substring(0, 1)))
                    {
                        string secondText = "";
                        if (filterItem.items.Count > 1)
                        {
                            secondText = filterItem.items[1].value;
                        }
                        // The switch matches the whole string, so a value such as ">5" matches no
                        // case. It is left unchanged, because it does not start with "<<" either.
                        switch (inlineText)
                        {
                            case "=":
                                // For example, ["=", "7"] becomes Equal with "7" in items[0], and
                                // the trim stage below removes the second item.
                                filterItem.op = FilterOperator.Equal;
                                if (secondText.Equals(ALL))
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                }
                                else
                                {
                                    filterItem.items[0].value = secondText;
                                }
                                break;

                            case "<":
                                if (secondText.Equals(ALL))
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                }
                                else
                                {
                                    filterItem.op = FilterOperator.Less;
                                    filterItem.items[0].value = secondText;
                                }
                                break;

                            case "<=":
                                if (secondText.Equals(ALL))
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                }
                                else
                                {
                                    filterItem.op = FilterOperator.LessEqual;
                                    filterItem.items[0].value = secondText;
                                }
                                break;

                            case ">":
                                if (secondText.Equals(ALL))
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                }
                                else
                                {
                                    filterItem.op = FilterOperator.Greater;
                                    filterItem.items[0].value = secondText;
                                }
                                break;

                            case ">=":
                                if (secondText.Equals(ALL))
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                }
                                else
                                {
                                    filterItem.op = FilterOperator.GreaterEqual;
                                    filterItem.items[0].value = secondText;
                                }
                                break;

                            // A non-blank list keeps both items, the "<in>" code and the list
                            // text, for InOperatorDisplayToArray to turn into entries.
                            case cIN:
                                if (secondText.Equals(ALL) || secondText.Equals(""))
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                }
                                else
                                {
                                    filterItem.op = FilterOperator.In;
                                    InOperatorDisplayToArray(filterItem);
                                }
                                break;

                            // A blank or ALL pattern means no constraint; otherwise the pattern
                            // moves into items[0] for IsLike.
                            case cLIKE:
                                if (secondText.Equals(ALL) || secondText.Length == 0)
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                }
                                else
                                {
                                    filterItem.op = FilterOperator.IsLike;
                                    filterItem.items[0].value = secondText;
                                }
                                break;

                            case cNULL:
                                // && binds tighter than ||, so the "proceed" case is either an In
                                // or NotIn item with more than one value, or a NotIsNull with a
                                // blank operand. Those items are left as they are.
                                if (secondText.Equals(ALL))
                                {
                                    filterItem.op = FilterOperator.All;
                                    filterItem.items[0].value = "<ALL>";
                                }
                                else if ((filterItem.op == FilterOperator.In || filterItem.op == FilterOperator.NotIn) && filterItem.items.Count > 1 || filterItem.op == FilterOperator.NotIsNull && secondText.Length == 0)
                                {
                                    //proceed..
                                }
                                else if (filterItem.op == FilterOperator.NotIn && secondText.Length == 0 && filterItem.items.Count == 1)
                                {
                                    // With only one item, secondText is always empty, so this case
                                    // covers a single-item NotIn. It turns into NotIsNull, and
                                    // both the value and unresolvedValue are set to the "!<null>"
                                    // code.
                                    filterItem.op = FilterOperator.NotIsNull;
                                    filterItem.items[0].value = NOT_null;
                                    filterItem.items[0].unresolvedValue = NOT_null;
                                }
                                else
                                {
                                    // Setting unresolvedValue to the code as well lets
                                    // GetFilterValue(index) recognise it as the operator code and
                                    // not as typed input.
                                    filterItem.op = FilterOperator.IsNull;
                                    filterItem.items[0].value = cNULL;
                                    filterItem.items[0].unresolvedValue = cNULL;
                                }
                                break;

                            case "<>":
                            case "!=":
                                // A "<null>" operand after "<>" or "!=" is read as "is not null"
                                // instead of comparing with the literal text.
                                if (secondText.Equals(cNULL))
                                {
                                    filterItem.op = FilterOperator.NotIsNull;
                                    filterItem.items[0].value = cNULL;
                                }
                                else
                                {
                                    filterItem.op = FilterOperator.NotEqual;
                                    filterItem.items[0].value = secondText;
                                }
                                break;

                            case "!<":
                                // The negated comparisons move the operand into items[0] directly,
                                // without the ALL check used by the positive forms.
                                filterItem.op = FilterOperator.NotLess;
                                filterItem.items[0].value = secondText;
                                break;

                            case "!<=":
                                filterItem.op = FilterOperator.NotLessEqual;
                                filterItem.items[0].value = secondText;
                                break;

                            case "!>":
                                filterItem.op = FilterOperator.NotGreater;
                                filterItem.items[0].value = secondText;
                                break;

                            case "!>=":
                                filterItem.op = FilterOperator.NotGreaterEqual;
                                filterItem.items[0].value = secondText;
                                break;

                            case NOT_in:
                                filterItem.op = FilterOperator.NotIn;
                                // Both extra flags are passed as true here. The "<in>" case above
                                // calls the one-argument form instead.
                                InOperatorDisplayToArray(filterItem, true, true);
                                break;

                            case NOT_like:
                                filterItem.op = FilterOperator.NotIsLike;
                                filterItem.items[0].value = secondText;
                                break;

                            case NOT_null:
                                filterItem.op = FilterOperator.NotIsNull;
                                // The code text stays in items[0], so the IsNull handling below
                                // can find it as a value.
                                filterItem.items[0].value = NOT_null;
                                break;

                            case ALL:
                                filterItem.op = FilterOperator.All;
                                break;

                            default:
                                // Shevron values that reached this point, including ones preserved
                                // by the earlier stages, are rebuilt with the same NotIn or In
                                // rules. Any other text is left unchanged.
                                if (inlineText.StartsWith("<<"))
                                {
                                    if (inlineText.StartsWith("<<!"))
                                    {
                                        filterItem.op = FilterOperator.NotIn;
                                        filterItem.items.Clear();
                                        if (preserveShevrons)
                                        {
                                            filterItem.items.Add(new FilterValue(inlineText));
                                            filterItem.items.Add(new FilterValue(""));
                                        }
                                        else
                                        {
                                            filterItem.items.Add(new FilterValue(NOT_in));
                                            filterItem.items.Add(new FilterValue(Strings.MidZ(inlineText, 3, inlineText.Length)));
                                        }
                                    }
                                    else
                                    {
                                        filterItem.op = FilterOperator.In;
                                        filterItem.items.Clear();
                                        if (preserveShevrons)
                                        {
                                            filterItem.items.Add(new FilterValue(inlineText));
                                            filterItem.items.Add(new FilterValue(""));
                                        }
                                        else
                                        {
                                            filterItem.items.Add(new FilterValue(cIN));
                                            filterItem.items.Add(new FilterValue(Strings.MidZ(inlineText, 2, inlineText.Length)));
                                        }
                                    }

                                    if (!preserveShevrons)
                                    {
                                        InOperatorDisplayToArray(filterItem);
                                    }
                                }
                                break;
                        }
                    }
                }

                // Only the list-style operators (Between, IN and their negations) keep more than one
                // item; every other operator is cut down to items[0], so a second value that was
                // copied into items[0] above is the only one that survives.
                switch (filterItem.op)
                {
                    // Ranges and lists need every item, so they skip the trimming below.
                    case FilterOperator.Between:
                    case FilterOperator.NotBetween:
                    case FilterOperator.In:
                    case FilterOperator.NotIn:
                        break;

                    case FilterOperator.IsNull:
                        // In single-value mode, a value holding a "{%" or "{@" tag is compared
                        // with Equal instead of being tested for null. The code stays in this
                        // case, so the steps below still run on the new operator.
                        if (filterItem.items.Count >= 1 && singleValsOnly)
                        {
                            if (filterItem.items[0].value.Contains("{%") || filterItem.items[0].value.Contains("{@"))
                            {
                                filterItem.op = FilterOperator.Equal;
                            }
                        }

                        // A NULL operator whose value does not contain the null code was set from
                        // something else, so it becomes EQ for a single value or Between for several.
                        if (filterItem.items.Count >= 1 && !filterItem.items[0].value.Contains(cNULL))
                        {
                            if (filterItem.items.Count == 1)
                            {
                                filterItem.op = FilterOperator.Equal;
                            }
                            else
                            {
                                filterItem.op = FilterOperator.Between;
                            }
                        }

                        // A NULL filter that became EQ keeps just its first value, while one that
                        // became Between keeps the whole list.
                        if (filterItem.items.Count > 1 && filterItem.op != FilterOperator.Between)
                        {
                            // Items are removed from the end back to index 1, so the indexes still
                            // to be visited do not shift and only items[0] remains.
                            for (int i = filterItem.items.Count - 1; i > 0; i--)
                            {
                                filterItem.items.RemoveAt(i);
                            }
                        }
                        break;

                    default:
                        // Every other operator compares against one value, so only items[0] is
                        // kept.
                        if (filterItem.items.Count > 1)
                        {
                            for (int i = filterItem.items.Count - 1; i > 0; i--)
                            {
                                filterItem.items.RemoveAt(i);
                            }
                        }
                        break;
                }

                //list handling tweaks
                if (singleValsOnly && filterItem.items.Count == 1
                    && filterItem.op == FilterOperator.Equal && !filterItem.codePath.Contains("/"))
                {
                    // Commas and pipes both act as separators. For example, "a,b|c" becomes an In
                    // list of "a", "b" and "c". Empty parts such as the end of "a," are kept as
                    // empty items, because Split keeps them.
                    string value = filterItem.items[0].value;
                    if (value.Contains(",") || value.Contains("|"))
                    {
                        value = value.Replace(",", "|");
                        string[] ar = value.Split('|');
                        filterItem.op = FilterOperator.In;
                        filterItem.items.Clear();
                        for (int i = 0; i < ar.Length; i++)
                        {
                            filterItem.items.Add(new FilterValue(ar[i]));
                        }
                    }
                }

                return true;

            }
            catch (System.Exception e)
            {
                // The error is logged with the item's type name and the method name. Any changes
                // made before the exception stay on filterItem.
                galrarix.Debug.Log.ShowError(filterItem.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message); return false;
            }

        }

        /// <summary>
        /// Several values are joined with "|". The pipes then become commas unless useOnlyPipes is
        /// set or some value already contains a comma. For example, ["a", "b"] gives "a,b", while
        /// ["a,b", "c"] gives "a,b|c". One item gives its value alone, and none gives "".
        /// </summary>
        [Obsolete]
        public static string GetFilterValue(galrarix.Query.Command.FilterItem filterItem, bool useOnlyPipes = false)
        {
            if (filterItem.items.Count > 1)
            {
                string v = "";
                foreach (galrarix.Query.Command.FilterValue item in filterItem.items)
                {
                    if (v.Length > 0)
                    {
                        v += "|";
                    }
                    v += item.value;
                }
                if (!useOnlyPipes && !v.Contains(","))
                {
                    v = v.Replace("|", ",");
                }
                return v;
            }
            else if (filterItem.items.Count == 1)
            {
                return filterItem.items[0].value;
            }
            return "";
        }

        public static string GetFilterValue(FilterItem filterItem, int index)
        {
            // Formats with the local format by default.
            return GetFilterValue(filterItem, index, true);
        }

        /// <summary>
        /// Returns the value at index as display text, or "" when the index is past the end.
        /// unresolvedValue, the text as entered, is preferred unless it is just the operator code.
        /// </summary>
        public static string GetFilterValue(FilterItem filterItem, int index, bool useLocalFormat)
        {
            if (index < filterItem.items.Count)
            {
                string unresolvedValue = filterItem.items[index].unresolvedValue;
                if (unresolvedValue == null)
                {
                    unresolvedValue = "";
                }
                // The longest code is seven characters, so text shorter than 9 characters that
                // equals the operator's code is the code and not input. The "<>" to "!="
                // replacement matters because GetOperatorCode(NotEqual) returns "!=". For example,
                // NotEqual with unresolved "<>" formats items[index].value instead.
                if (unresolvedValue.Length > 0 && unresolvedValue.Length < 9 && unresolvedValue.Replace("<>", "!=").Equals(GetOperatorCode(filterItem.op)))
                {
                    return Strings.FormatObject(filterItem.items[index].value, useLocalFormat);
                }
                else if (unresolvedValue.Length > 0)
                {
                    // For date fields, unresolved text that parses as a date is formatted as a
                    // DateTime. Other text, and other field types, are formatted as typed.
                    switch (GetDataTypeBase(filterItem))
                    {
                        case Field.CalDataTypeBase.Date:
                            if (galrarix.Library.Data.IsDate(unresolvedValue, false))
                            {
                                return Strings.FormatObject(galrarix.Library.Data.ValDateTime(unresolvedValue, false), useLocalFormat);
                            }
                            break;
                    }
                    return Strings.FormatObject(unresolvedValue, useLocalFormat);
                }
                else
                {
                    // When no unresolved text is present, the stored value is formatted instead.
                    return Strings.FormatObject(filterItem.items[index].value, useLocalFormat);
                }
            }
            return "";
        }

        /// <summary>
        /// Maps a text code to its operator, and returns None for null, empty or unknown text. The
        /// longest code has seven characters, so anything over 8 can be rejected before the switch.
        /// </summary>
        public static FilterOperator GetOperator(string opCommand)
        {
            if (opCommand == null || opCommand.Length == 0 || opCommand.Length > 8)
            {
                return FilterOperator.None;
            }

            switch (opCommand)
            {
                case "=":
                    return FilterOperator.Equal;
                case "<":
                    return FilterOperator.Less;
                case "<=":
                    return FilterOperator.LessEqual;
                case ">":
                    return FilterOperator.Greater;
                case ">=":
                    return FilterOperator.GreaterEqual;
                case cIN:
                    return FilterOperator.In;
                case cLIKE:
                    return FilterOperator.IsLike;
                case cNULL:
                    return FilterOperator.IsNull;
                // "<>" and "!=" both map to NotEqual, but GetOperatorCode(NotEqual) returns only
                // "!=".
                case "<>":
                    return FilterOperator.NotEqual;
                case "!=":
                    return FilterOperator.NotEqual;
                case "!<":
                    return FilterOperator.NotLess;
                case "!<=":
                    return FilterOperator.NotLessEqual;
                case "!>":
                    return FilterOperator.NotGreater;
                case "!>=":
                    return FilterOperator.NotGreaterEqual;
                case NOT_in:
                    return FilterOperator.NotIn;
                case NOT_like:
                    return FilterOperator.NotIsLike;
                case NOT_null:
                    return FilterOperator.NotIsNull;
                case ALL:
                    return FilterOperator.All;
                default:
                    return FilterOperator.None;
            }
        }

        /// <summary>
        /// This is the reverse of GetOperator. It yields "" for None, All and any operator not
        /// listed.
        /// </summary>
        public static string GetOperatorCode(FilterOperator op)
        {
            switch (op)
            {
                // All has no text code and returns "" like None, so GetOperator cannot map it
                // back from this output.
                case FilterOperator.None:
                    return "";
                case FilterOperator.All:
                    return "";
                case FilterOperator.Equal:
                    return "=";
                case FilterOperator.NotEqual:
                    return "!=";
                case FilterOperator.In:
                    return cIN;
                case FilterOperator.NotIn:
                    return NOT_in;
                case FilterOperator.Greater:
                    return ">";
                case FilterOperator.NotGreater:
                    return "!>";
                case FilterOperator.GreaterEqual:
                    return ">=";
                case FilterOperator.NotGreaterEqual:
                    return "!>=";
                case FilterOperator.Less:
                    return "<";
                case FilterOperator.NotLess:
                    return "!<";
                case FilterOperator.LessEqual:
                    return "<=";
                case FilterOperator.NotLessEqual:
                    return "!<=";
                case FilterOperator.IsLike:
                    return "<like>";
                case FilterOperator.NotIsLike:
                    return "!<like>";
                case FilterOperator.IsNull:
                    return cNULL;
                case FilterOperator.NotIsNull:
                    return NOT_null;
                default:
                    return "";
            }

        }

        /// <summary>
        /// Only descriptions starting with "_Expression(" are evaluated; any other description is
        /// returned unchanged. The expression inside is evaluated with functions bound to the query
        /// item, and its result replaces the expression text in the description.
        /// </summary>
        public static string GetDescriptionResolveExpressions(Core core, Item queryItem, Guid userSessionId, string filterDescription)
        {
            if (!filterDescription.StartsWith("_Expression("))
            {
                return filterDescription;
            }

            try
            {
                string m = filterDescription;
                Evaluator eval = new Evaluator(eParserSyntax.tildeGT_s, false);
                ProcessEvalSharedObjects evalMethods = new ProcessEvalSharedObjects();
                // For the state and language functions, the evaluator needs an item with resolved
                // details. When queryItem's details are not MainDetails, a clone is validated at
                // Resolve level and the evaluator uses that clone.
                if (filterDescription.Contains("StateValue")
                    || filterDescription.Contains("LanguageInline")
                    || filterDescription.Contains("LanguageAppDict")
                    || filterDescription.Contains("LanguageProduct"))
                {
                    if (!(queryItem.details is MainDetails))
                    {
                        Item cloneItem = queryItem.Clone();
                        Process process = new Process(core);
                        process.Validate(userSessionId, cloneItem, ValidLevel.Resolve);
                        evalMethods.queryItem = cloneItem;
                    }
                    else
                    {
                        evalMethods.queryItem = queryItem;
                    }
                }
                else
                {
                    evalMethods.queryItem = queryItem;
                }
                eval.AddEnvironmentFunctions(evalMethods);
                // The StartsWith check above means startIndex is always 0, so wholeFunc is the
                // whole trimmed description.
                int startIndex = m.IndexOf("_Expression(");
                string wholeFunc = Strings.MidZ(m, startIndex, m.Length).Trim();
                string func = Strings.MidZ(m, startIndex + "_Expression(".Length, m.Length).Trim();
                string after = "";
                // When the text after the opening parenthesis ends with ")", only that parenthesis
                // is dropped. Otherwise, text after the last ")" is kept in after and appended to
                // the result. For example, an expression followed by " kg" yields the evaluated
                // value followed by " kg".
                if (func.EndsWith(")"))
                {
                    func = Strings.MidZ(func, 0, func.Length - 1);
                }
                else
                {
                    int endlmfao = func.LastIndexOf(")");
                    // When ")" is missing or is the first character, func is used as it stands and
                    // nothing is appended.
                    if (endlmfao > 0)
                    {
                        after = Strings.MidZ(func, endlmfao + 1, func.Length);
                        func = Strings.MidZ(func, 0, endlmfao);
                    }
                }
                // Special tags are resolved before the access check, so the check sees the final
                // expression text.
                if (func.Contains("{_"))
                { //allow for special tags {_} / {``}  
                    func = Expression.ResolveSpecialTags(func, null, queryItem, userSessionId);
                }
                // When ExpressionAccessIsSafe returns false, an error string is returned and the
                // expression is not parsed.
                if (!Filter.ExpressionAccessIsSafe(func))
                {
                    return "!ERROR: Access denied to these functions";
                }
                // The result is formatted with the local format and then put in place of the
                // expression text.
                string evalResult = Strings.FormatObject(eval.Parse(func).value, true) + after;
                m = m.Replace(wholeFunc, evalResult);
                return m;
            }
            catch
            {
            }

            // Any exception during evaluation is swallowed, and the description is returned
            // unchanged.
            return filterDescription;
        }


        /// <summary>
        /// Uses an empty language code and the short caption.
        /// </summary>
        public static string GetDescription(FilterItem filterItem)
        {
            return GetDescription(filterItem, false);
        }

        public static string GetDescription(FilterItem filterItem, string languageCode)
        {
            return GetDescription(filterItem, languageCode, false);
        }

        public static string GetDescription(FilterItem filterItem, bool fullPath)
        {
            return GetDescription(filterItem, "", fullPath);
        }

        /// <summary>
        /// A non-empty description in attributes takes precedence over the field's own caption.
        /// Otherwise the caption comes from the field on the details, and an unknown details type
        /// gives codePath followed by "???".
        /// </summary>
        public static string GetDescription(FilterItem filterItem, string languageCode, bool fullPath)
        {
            if (filterItem.attributes != null && filterItem.attributes.description.Length > 0)
            {
                return filterItem.attributes.description;
            }
            else
            {
                if (filterItem.details is ItemDetails)
                {
                    if (fullPath)
                    {
                        // The full-path caption is built from codePath. The short caption uses the
                        // text for languageCode.
                        return ((ItemDetails)filterItem.details).field.GetFullPathCaption(filterItem.codePath);
                    }
                    else
                    {
                        return ((ItemDetails)filterItem.details).field.description.getText(languageCode);
                    }
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    if (fullPath)
                    {
                        // The editor details hold plain strings, so languageCode has no effect on
                        // this path.
                        return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.descriptionFullPath;
                    }
                    else
                    {
                        return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.description;
                    }
                }
                else
                {
                    return filterItem.codePath + "???";
                }
            }
        }

        /// <summary>
        /// Returns the field's extended description. The result is "" for any other details type or
        /// when reading it throws.
        /// </summary>
        public static string GetDescriptionExt(FilterItem filterItem, string languageCode)
        {
            try
            {
                if (filterItem.details is ItemDetails)
                {
                    return ((ItemDetails)filterItem.details).field.descriptionExt.getText(languageCode);
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.descriptionExt;
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns a clone of the drill item's query. Each filter value is resolved against the
        /// parent query, first through named filters and then through named outputs, and the result
        /// is written back in place.
        /// </summary>
        public static Item PrepareForDrillThrough(galrarix.Query.Command.Item parentQueryItem, DrillItem drillItem)
        {
            Item queryItem = drillItem.queryItem.Clone();

            foreach (FilterItem filterItem in queryItem.filter.items)
            {
                for (int i = 0; i < filterItem.items.Count; i++)
                {
                    string localValueStr = filterItem.items[i].value;
                    // localValueStr passes through both resolvers by reference, so the output
                    // resolver works on what the filter resolver produced. The index i is passed
                    // along with it.
                    Filter.NamedFilterResolver(parentQueryItem, filterItem, ref localValueStr, true, false, false, false, i);
                    Filter.NamedOutputResolver(parentQueryItem, ref localValueStr, null, false, true);
                    filterItem.items[i].value = localValueStr;
                }

                // An IsNull filter whose single value no longer equals "<null>" after resolving,
                // ignoring case, becomes an Equal match on that value.
                if (filterItem.op == FilterOperator.IsNull && filterItem.items.Count == 1 && !filterItem.items[0].value.Equals(cNULL, StringComparison.OrdinalIgnoreCase))
                {
                    filterItem.op = FilterOperator.Equal;
                }
            }

            return queryItem;
        }

        /// <summary>
        /// Resolves the drillfield tags into their actual values
        /// </summary>
        /// <param name="parentQueryItem">parent queryItem this belongs to</param>
        public static string DrillThroughResolve(string buffer, Item parentQueryItem, DrillItem drillItem, string serviceBaseURL, bool browserMode)
        {
            // Passes false for the sixth parameter of the longer overload.
            return DrillThroughResolve(buffer, parentQueryItem, drillItem, serviceBaseURL, browserMode, false);
        }
    }

}
