/*
 * Checks one filter value against the field's lookup codes, the filter's count aggregate or
 * calculated date part, the filter's data type and the field's validation method, and writes
 * resolved, decrypted or culture-neutral forms back into the filter item along the way.
 * ValidateFilterValue runs a fixed pipeline. It first resolves placeholders and conditional blocks
 * through _resolver, then decrypts marked values and substitutes "_Expression(" results. Next
 * comes a lookup-code check, then either the count or calculated-function branch, each of which
 * returns by itself, or the data-type switch followed by the validation-method switch. The
 * resolvers _resolver, _resolverDates and _resolverPeriods, and the evaluator, are fields shared
 * across calls, so their settings and last results carry over. Writes to
 * filterItem.items[valueIndex] are side effects the caller keeps even when a later step rejects
 * the value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using galrarix.Library;
using galrarix.Schema.Field;

using galrarix.Query.Command;
using static galrarix.Library.Data;
using static galrarix.Library.Strings;
using static galrarix.Query.Library.Filter;

namespace galrarix.Query
{
    public partial class Process
    {
        /// <summary>
        /// Validates one filter value and may rewrite it. It resolves placeholders, decrypts it,
        /// checks it against the field's data type and validation method, and writes resolved forms
        /// back into filterItem.items[valueIndex]. Returns false with a readable errorMessage on
        /// rejection. Any unexpected exception is caught and returned as false, never thrown.
        /// </summary>
        public bool ValidateFilterValue(Guid userSessionId, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails, ValidateOptions options, FilterItem filterItem, int valueIndex, string value, out string errorMessage)
        {
            // Any exception thrown anywhere below lands in the outer catch at the end of the
            // method. That includes a bad cast, a null field chain, an out-of-range item index or
            // an invalid regular expression. The catch turns it into a false return whose message
            // ends with the value as it stood when the exception happened, which may already be
            // resolved or decrypted.
            try
            {
                // The out parameter must be assigned before any return, and the empty string is
                // the neutral start. Some paths return true or fall through to true with
                // errorMessage already set, such as the day-of-week case or a failed CheckCode
                // followed by "<ALL>". Callers therefore decide success from the bool only.
                errorMessage = "";

                // A direct cast is used, so a details object of another type throws
                // InvalidCastException into the outer catch. A null details object casts to null.
                // The first later access to filterItemDetails.field then throws, and the outer
                // catch returns false. Only the text-field branch checks it for null.
                Command.Objects.ItemDetails filterItemDetails = (Command.Objects.ItemDetails)filterItem.details;

                // This inner try limits failures to resolution itself. Whatever _resolver.Parse
                // throws, validation continues with the value as it was before the failing call.
                try
                {
                    // Placeholder resolution failures are swallowed. The value then goes on to
                    // validation unresolved, so a bad placeholder shows up later as an invalid
                    // value, not as an exception.
                    if (value.Contains("{") && value.Contains("}"))
                    {
                        // Only brace text that begins with "{=", "{?" or "{_" is handed to the
                        // resolver. A value such as "{abc}" contains braces but matches none of
                        // these prefixes, so it reaches validation unchanged.
                        if (value.Contains("{=") || value.Contains("{?") | value.Contains("{_"))
                        {
                            // Parse rewrites the local value through ref. Nothing is written back
                            // to filterItem.items here, so the stored item keeps the placeholder
                            // text unless a later step stores a resolved form.
                            _resolver.Parse(ref value);
                            // A placeholder that resolves to whitespace only becomes an empty
                            // value, so later emptiness checks treat it as "no value".
                            if (value.Trim().Length == 0)
                            {
                                value = "";
                            }
                        }
                    }

                    // Conditional blocks need both "##IF(" and "##END" to be present. A value that
                    // contains placeholders and a conditional block goes through Parse twice, once
                    // in each branch, with the second call working on the output of the first.
                    if (value.Contains("##IF(") && value.Contains("##END"))
                    {
                        _resolver.Parse(ref value);
                        // This is the same whitespace-to-empty rule as for placeholders. An
                        // "##IF(" block whose condition yields nothing becomes "", and the
                        // empty-value checks further down then accept it in most branches.
                        if (value.Trim().Length == 0)
                        {
                            value = "";
                        }
                    }
                }
                catch { }

                // The length and marker test decides when a value is treated as encrypted. The
                // decrypted text is written back to both value and unresolvedValue so later steps
                // and the query use plain text.
                if (value.Length > 9 && value.Contains("_@x"))
                {
                    try
                    {
                        // The decryption call receives galrarix.App.processID alongside the value.
                        // Any exception it throws is mapped by the catch below to the same
                        // corrupted-encryption message as a value that still holds the marker.
                        value = galrarix.Library.Data.DecryptPrivate_xAll(value, galrarix.App.processID);
                        // If the marker is still present after decryption, the value was not fully
                        // decrypted and is rejected.
                        if (value.Contains("_@x"))
                        {
                            // The message includes the value as returned by decryption, not the
                            // original encrypted text, so the caller sees how far decryption got.
                            errorMessage = "ERROR: Corrupted encryption: " + value;
                            return false;
                        }

                        // Both the display value and the unresolved value are replaced with the
                        // decrypted text. Later writes to unresolvedValue in the data-type
                        // branches may overwrite the second one again with a normalised form.
                        filterItem.items[valueIndex].value = value;
                        filterItem.items[valueIndex].unresolvedValue = value;
                    }
                    catch
                    {
                        errorMessage = "ERROR: Corrupted encryption: " + value;
                        return false;
                    }
                }

                // An expression value is replaced by its result. The result is stored in the item
                // before the operator is adjusted, because AutoAdjustOperatorBasedOnValues reads
                // the items.
                if (value.StartsWith("_Expression("))
                {
                    string expression;
                    // FilterExpressionResolve sets errorMessage itself on failure, and that
                    // message is returned unchanged. On success the local value becomes the
                    // expression's result, and every later check runs on that result instead of
                    // the "_Expression(" text.
                    if (!FilterExpressionResolve(queryItem, queryMainDetails, value, out expression, out errorMessage))
                        return false;
                    else
                        value = expression;

                    // The item list can be shorter than valueIndex. The index is pulled back to
                    // the last item, or to 0 when only one item exists, so the write below stays
                    // in range.
                    if (valueIndex > filterItem.items.Count - 1)
                    {
                        // Worked cases: with two items and valueIndex 2, 2 > 1 and 1 <= 1, so the
                        // index drops to 1. With one item and valueIndex 1, 0 <= 0, so it drops to
                        // 0. With one item and valueIndex 3, 2 <= 0 fails and Count == 1 resets
                        // the index to 0.
                        if ((valueIndex - 1) <= filterItem.items.Count - 1)
                            valueIndex--;
                        else if (filterItem.items.Count == 1)
                            valueIndex = 0;

                        // Here valueIndex is the clamped index, so the expression result lands in
                        // the last item rather than past the end of the list.
                        filterItem.items[valueIndex].value = value;
                        filterItem.items[valueIndex].unresolvedValue = value;
                    }
                    else
                    {
                        // This is the in-range case: the index already points at an existing item,
                        // so the result is stored there without adjustment.
                        filterItem.items[valueIndex].value = value;
                        filterItem.items[valueIndex].unresolvedValue = value;
                    }

                    // Adjusting the operator can change the item count, so the index is clamped
                    // again afterwards.
                    AutoAdjustOperatorBasedOnValues(filterItem, queryItem.mode);

                    // This second clamp writes nothing. It only repairs valueIndex, so that later
                    // writes to unresolvedValue or value in the date, number and period branches
                    // address an item that still exists after the operator adjustment. It uses the
                    // same decrement-or-reset steps as the first clamp.
                    if (valueIndex > filterItem.items.Count - 1)
                    {
                        if ((valueIndex - 1) <= filterItem.items.Count - 1)
                            valueIndex--;
                        else if (filterItem.items.Count == 1)
                            valueIndex = 0;
                    }
                }

                // ************* check on valid LOOKUP CODE **********

                if (filterItemDetails.field.behaviour.filter.validationMethod == FilterValidationMethod.Contains)
                {
                    // A nullable lookup field accepts "<null>" without checking the code list.
                    if (filterItemDetails.field.sql.isNullable && value.Equals("<null>"))
                    {
                        return true;
                    }

                    // The full lookup check is skipped only when the buffer is static (no "##" or
                    // "{=") and already contains the value as a <code> or <description> entry.
                    // Otherwise the lookup list is consulted.
                    if ((filterItemDetails.field.behaviour.filter.validationBuffer.Contains("##")) || (filterItemDetails.field.behaviour.filter.validationBuffer.Contains("{=")) || (!filterItemDetails.field.behaviour.filter.validationBuffer.Contains("<code>" + value + "</code>") && !filterItemDetails.field.behaviour.filter.validationBuffer.Contains("<description>" + value + "</description>")))
                    {
                        // A fresh value list is used only for its CheckCode calls against
                        // validationBuffer. Each call overwrites errorMessage through its out
                        // parameter, so the message left behind is the one from the last check
                        // that ran.
                        Schema.Field.ValueList.List lookupList = new Schema.Field.ValueList.List();

                        // A "code - description" display value is reduced to the code before
                        // checking. For example, "A1 - North" becomes "A1" if "A1" is a valid
                        // code.
                        if (value.Contains(" - "))
                        {
                            // MidZ from position 0 for IndexOf(" - ") characters keeps the text
                            // before the first " - ", trimmed. If that code is not valid, value
                            // keeps the full display text, and the errorMessage from this call is
                            // replaced by the next CheckCode call.
                            string codeOnly = Strings.MidZ(value, 0, value.IndexOf(" - ")).Trim();
                            if (lookupList.CheckCode(filterItemDetails.field.behaviour.filter.validationBuffer, codeOnly, _resolver, out errorMessage))
                                value = codeOnly;
                        }


                        // The reduced code is kept only in the local value. filterItem.items is
                        // not updated here, so the stored item still shows the "code -
                        // description" form while the later checks use the code.
                        if (!lookupList.CheckCode(filterItemDetails.field.behaviour.filter.validationBuffer, value, _resolver, out errorMessage))
                        {
                            // Returning true here ends the whole method. The "<ALL>" and "!!!"
                            // markers on a lookup field therefore skip the count, date-part,
                            // data-type and validation-method checks entirely.
                            if (value.Equals("<ALL>"))
                                return true;
                            if (value.Equals("!!!"))
                                return true;

                            // In lookup mode any value is accepted once the single-code check
                            // fails.
                            if (lookupMode)
                                return true;

                            // multiple lookup codes
                            char splitter = '|';
                            // Multiple codes are split on '|' when present, otherwise on ','. A
                            // leading "<>" or "!=" is removed first, so "!=A,B" checks "A" and
                            // "B".
                            if (!value.Contains("|"))
                                splitter = ',';

                            // The first split runs before the prefix test and is replaced when a
                            // "<>" or "!=" prefix is removed. Example: "!=A|B,C" contains '|', so
                            // the splitter is '|'. After the prefix is dropped, the parts are "A"
                            // and "B,C", and "B,C" is then checked as one code.
                            string[] codes2 = value.Split(splitter);
                            if (value.StartsWith("<>") || value.StartsWith("!="))
                            {
                                value = Strings.MidZ(value, 2, value.Length);
                                codes2 = value.Split(splitter);
                            }

                            // If every part passes CheckCode, the loop ends without returning. The
                            // method then continues into the count, date-part, data-type and
                            // validation-method checks with value already stripped of any "<>" or
                            // "!=" prefix.
                            for (int i = 0; i < codes2.Length; i++)
                            {
                                // Each part is trimmed before checking, so "A, B" checks "A" and
                                // "B". An empty trailing part from "A,B," is checked as "" and
                                // fails unless the writeback exception below applies.
                                string v = codes2[i].Trim();
                                if (!lookupList.CheckCode(filterItemDetails.field.behaviour.filter.validationBuffer, v, _resolver, out errorMessage))
                                {
                                    // When saving as, empty entries such as the trailing part of
                                    // "A,B," are skipped instead of rejected.
                                    if (queryItem.mode == QueryMode.Writeback && v.Length == 0)
                                        continue;
                                    else
                                    {
                                        // Only a "..., expecting X" message from the code list is
                                        // rewritten into the localized "any value in X" text.
                                        // Other messages are returned as they are.
                                        if (errorMessage.Contains(", expecting"))
                                        {
                                            // Worked rewrite: a message "X is invalid, expecting
                                            // A,B,C" is cut from the index of "expecting" using
                                            // MidZ with length 1000, which gives "expecting
                                            // A,B,C". Removing the word and trimming leaves
                                            // "A,B,C". That list goes into the
                                            // "FilterValueInvalidAnyValueIn" language text, which
                                            // is then passed to ValidateFilterError.
                                            int i2 = errorMessage.IndexOf("expecting");
                                            errorMessage = Strings.MidZ(errorMessage, i2, 1000).Replace("expecting", "").Trim();

                                            errorMessage = ValidateFilterError(queryMainDetails, value, queryMainDetails.LanguageTextGet("FilterValueInvalidAnyValueIn", errorMessage));
                                        }

                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }

                // Count and count-distinct filters compare against a number, so only integers,
                // empty, "<ALL>" or "!!!" pass. This branch always returns, so none of the later
                // checks run.
                switch (filterItem.attributes.having)
                {
                    // Both count aggregates share one rule because the filter compares against a
                    // row count, not against the field's own data type. Other having kinds fall
                    // through to the calculated-function switch.
                    case Command.FilterHaving.Count:
                    case Command.FilterHaving.CountDistinct:
                        // Worked cases: "12" passes the IsInteger test, and "", "<ALL>" and "!!!"
                        // pass without it. "1.5" or "abc" is rejected with the
                        // "FilterValueInvalidHavingCount" text.
                        if ((value.Length > 0) && (!value.Equals("<ALL>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsInteger(value)))
                        {
                            errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidHavingCount", true);
                            return false;
                        }
                        // The early true means count filters never reach the field's validation
                        // method. A lookup or regular-expression rule on the field does not apply
                        // to the count value.
                        return true;

                }


                // Each calculated-function case validates the value for its date part and always
                // returns. The data-type and validation-method checks below never run for these
                // filters.
                switch (filterItem.attributes.GetCalFunction())
                {
                    // Substring filters are accepted as they are. No format or validation-method
                    // check runs, because this case returns immediately.
                    case Command.FilterCalcFunc.SubString:
                        return true;

                    case Command.FilterCalcFunc.DateYear:
                        // Any value that starts with "<ALL>", such as "<ALL>,X", collapses to
                        // "<ALL>" in the local value only. It then passes the non-empty test below
                        // unchecked. The same collapse opens every date-part case.
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            // Values starting with "DATE" are relative date expressions. They are
                            // validated by evaluating them, not by format.
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                // Only the success of Calculate matters for the year part. The
                                // computed result in _resolverDates is not stored into the filter
                                // item here, so the stored value keeps the DATE text.
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsYear(value, true, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)))
                            {
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidYear", true);
                                return false;
                            }
                        }
                        return true;
                    // The year-quarter case follows the year pattern, with IsYearQuarter given the
                    // user's culture code. The field-comparison test sits inside the failure
                    // branch instead of in the condition.
                    case Command.FilterCalcFunc.DateYearQuarter:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsYearQuarter(value, queryMainDetails.userSession.cultureCode)))
                            {
                                // A field-comparison value fails here without a message.
                                if (!Library.Filter.IsFilterFieldComparison(value))
                                    errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidYearQuarter", true);

                                // The false return here leaves errorMessage as it was. That is
                                // empty unless an earlier step such as CheckCode set it, in which
                                // case the earlier text is what the caller receives.
                                return false;
                            }
                        }
                        return true;
                    case Command.FilterCalcFunc.DateYearMonth:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        // Unlike the other parts, year-month tests StartsWith("<ALL>"). A valid
                        // year-month is normalised into unresolvedValue.
                        if ((value.Trim().Length > 0) && (!value.StartsWith("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                // Year-month relative dates are evaluated with the time flag true,
                                // while the other date parts use false.
                                if (!_resolverDates.Calculate(value, true, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")))
                            {
                                // The unresolvedValue holds the normalised year-month that the
                                // query will use.
                                if (galrarix.Library.Data.IsYearMonth(value, true, queryMainDetails.userSession.cultureCode))
                                {
                                    // Only unresolvedValue receives the normalised form from
                                    // ValYearMonth. The item's value keeps the user's original
                                    // text, so the display and the query form can differ.
                                    filterItem.items[valueIndex].unresolvedValue = galrarix.Library.Data.ValYearMonth(value, true, queryMainDetails.userSession.cultureCode);
                                }
                                else
                                {
                                    // A value that is neither a year-month nor a field comparison
                                    // fails. A field comparison passes with no change to
                                    // unresolvedValue.
                                    if (!Library.Filter.IsFilterFieldComparison(value))
                                    {
                                        errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidYearMonth", true);
                                        return false;
                                    }
                                }
                            }
                        }
                        return true;
                    // The quarter case has the same shape as the year case: "DATE" values are
                    // evaluated, the null markers and "!!!" pass, and anything else must satisfy
                    // IsQuarter for the user's culture or be a field comparison.
                    case Command.FilterCalcFunc.DateQuarter:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsQuarter(value, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)))
                            {
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidQuarter", true);
                                return false;
                            }
                        }
                        return true;
                    // Month values are checked by IsMonth with the user's culture code. A failure
                    // reports "FilterValueInvalidMonth", and nothing is written back to the item
                    // on success.
                    case Command.FilterCalcFunc.DateMonth:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsMonth(value, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)))
                            {
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidMonth", true);
                                return false;
                            }
                        }
                        return true;
                    // Week-of-year values go through IsWeek with the culture code. As in the other
                    // simple date parts, success only returns true and leaves both value and
                    // unresolvedValue as they were.
                    case Command.FilterCalcFunc.DateWeek:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsWeek(value, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)))
                            {
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidWeekOfYear", true);
                                return false;
                            }
                        }
                        return true;
                    // The day-of-week case follows the same pattern, with IsDayOfWeek as its
                    // format test.
                    case Command.FilterCalcFunc.DateWeekDay:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsDayOfWeek(value, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)))
                            {
                                // An invalid day of week sets errorMessage but still returns true.
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidDayOfWeek", true);
                            }
                        }
                        return true;
                    // Day-of-month values use IsDayOfMonth and report
                    // "FilterValueInvalidDayOfMonth" on failure.
                    case Command.FilterCalcFunc.DateDay:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsDayOfMonth(value, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)))
                            {
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidDayOfMonth", true);
                                return false;
                            }
                        }
                        return true;
                    // Day-of-year values use IsDayOfYear with the culture code, and a failure
                    // reports "FilterValueInvalidDayOfYear".
                    case Command.FilterCalcFunc.DateDayOfYear:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsDayOfYear(value, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)))
                            {
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidDayOfYear", true);
                                return false;
                            }
                        }
                        return true;
                    // The date-part case validates a full date: IsDate is called with its flag set
                    // to true and the culture code, and a failure reports
                    // "FilterValueInvalidDate".
                    case Command.FilterCalcFunc.DatePart:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                // For priorWorkday the last argument is true. For date and
                                // nearestWorkday it is false.
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, filterItem.attributes.GetCalFunction() == Command.FilterCalcFunc.DateDay))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsDate(value, true, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)))
                            {
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidDate", true);
                                return false;
                            }
                        }
                        return true;
                    // Hour and time parts share one check, IsTime with the user's culture code.
                    // Each date-part case returns, so neither reaches the data-type switch.
                    case Command.FilterCalcFunc.HourPart:
                    case Command.FilterCalcFunc.TimePart:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")))
                        {
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else if ((!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && (!galrarix.Library.Data.IsTime(value, queryMainDetails.userSession.cultureCode)) && (!Library.Filter.IsFilterFieldComparison(value)) && (value.Length > 0))
                            {
                                errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidTime", true);
                                return false;
                            }
                        }
                        return true;
                }

                // Data-type checks run only when no calculated function matched. A 'break' here
                // moves on to the validation-method checks below.
                switch (filterItem._dataType)
                {
                    // The text case is the only data-type branch that checks filterItemDetails and
                    // its field for null. The validation-method switch after this switch reads
                    // filterItemDetails.field without a check, so a null there still ends in the
                    // outer catch.
                    case CalDataType.String:
                        // A text-or-number field is checked as a number only when it has no
                        // validation method of its own and its SQL type is int or decimal.
                        if (filterItemDetails != null && filterItemDetails.field != null && filterItemDetails.field.behaviour.filter.validationMethod == FilterValidationMethod.Auto)
                        {
                            if (filterItemDetails.field.sql.dataType == SqlDataType.Integer)
                            {
                                if (value.StartsWith("<ALL>"))
                                {
                                    value = "<ALL>";
                                }
                                // These markers are accepted for every numeric branch without a
                                // number check: "<ALL>", "!!!", "<null>", "!<null>",
                                // "<null_or_zero>" and "!<null_or_zero>", as well as empty or
                                // whitespace-only text.
                                if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && (!value.Equals("!!!")) && (!value.Equals("<null_or_zero>")) && (!value.Equals("!<null_or_zero>")) && (!value.Equals("<null>")) && (!value.Equals("!<null>")))
                                {
                                    if (!galrarix.Library.Data.IsInteger(value))
                                    {
                                        // For list operators a value that is not a single number
                                        // is split on '|' or ','. Each part may be a range "a..b"
                                        // with both ends checked. For example, "1..5|9" checks 1,
                                        // 5 and 9.
                                        if ((filterItem.op == FilterOperator.In) || (filterItem.op == FilterOperator.NotIn))
                                        {
                                            // multiple values
                                            char splitter = ',';
                                            if (value.Contains("|"))
                                                splitter = '|';

                                            string[] values = value.Split(splitter);
                                            // Worked failure: for an in-list value "3,x" there is
                                            // no '|', so it splits on ',' into "3" and "x". "3"
                                            // passes and "x" fails. The message is the
                                            // ValidateFilterError text for "x" followed by a line
                                            // break and "3,x".
                                            foreach (string v in values)
                                            {
                                                if (v.Contains(".."))
                                                {
                                                    // MidZ from 0 for IndexOf("..") characters gives the
                                                    // lower end, and the next MidZ from IndexOf("..") +
                                                    // 2 gives the upper end. Example: "10..20" yields
                                                    // "10" and "20", and both must pass IsInteger.
                                                    string v1 = Strings.MidZ(v, 0, v.IndexOf(".."));
                                                    if (!galrarix.Library.Data.IsInteger(v1))
                                                    {
                                                        // The whole original value is added after the
                                                        // message so the user can see which list the bad
                                                        // part came from.
                                                        errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidInteger", true) + "\r\n" + value;
                                                        return false;
                                                    }
                                                    v1 = Strings.MidZ(v, v.IndexOf("..") + 2, v.Length);
                                                    if (!galrarix.Library.Data.IsInteger(v1))
                                                    {
                                                        errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidInteger", true) + "\r\n" + value;
                                                        return false;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!galrarix.Library.Data.IsInteger(v))
                                                    {
                                                        errorMessage = ValidateFilterError(queryMainDetails, v, "FilterValueInvalidInteger", true) + "\r\n" + value;
                                                        return false;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Operators other than in and not in delegate to
                                            // ValidateFilterValueNumber with the field's
                                            // validation method and the integer message key. It
                                            // may set errorMessage through ref, and a false result
                                            // is passed straight back.
                                            if (!ValidateFilterValueNumber(queryMainDetails, filterItem, valueIndex, value, filterItemDetails.field.behaviour.filter.validationMethod, "FilterValueInvalidInteger", ref errorMessage))
                                                return false;
                                        }
                                    }
                                }
                                // The int branch breaks here, so the decimal check below runs only
                                // for decimal fields.
                                break;
                            }
                            // Because the integer branch always breaks, this test is reached only
                            // when the SQL type is not Integer. Text fields with any other SQL
                            // type skip number checks entirely.
                            if (filterItemDetails.field.sql.dataType == SqlDataType.Decimal)
                            {
                                if (value.StartsWith("<ALL>"))
                                {
                                    value = "<ALL>";
                                }
                                if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && (!value.Equals("!!!")) && (!value.Equals("<null_or_zero>")) && (!value.Equals("!<null_or_zero>")) && (!value.Equals("<null>")) && (!value.Equals("!<null>")))
                                {
                                    // This IsDecimal call is the one imported by the static using
                                    // of galrarix.Library.Data. It is the same routine the list
                                    // parts call with the full name, and it receives the user's
                                    // culture code so culture-specific separators can be checked.
                                    if (!IsDecimal(value, queryMainDetails.userSession.cultureCode))
                                    {
                                        if ((filterItem.op == FilterOperator.In) || (filterItem.op == FilterOperator.NotIn))
                                        {
                                            // multiple values
                                            char splitter = ',';
                                            if (value.Contains("|"))
                                                splitter = '|';

                                            string[] values = value.Split(splitter);
                                            foreach (string v in values)
                                            {
                                                if (v.Contains(".."))
                                                {
                                                    string v1 = Strings.MidZ(v, 0, v.IndexOf(".."));
                                                    if (!galrarix.Library.Data.IsDecimal(v1, queryMainDetails.userSession.cultureCode))
                                                    {
                                                        errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidDecimal", true) + "\r\n" + value;
                                                        return false;
                                                    }
                                                    v1 = Strings.MidZ(v, v.IndexOf("..") + 2, v.Length);
                                                    if (!galrarix.Library.Data.IsDecimal(v1, queryMainDetails.userSession.cultureCode))
                                                    {
                                                        errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidDecimal", true) + "\r\n" + value;
                                                        return false;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!galrarix.Library.Data.IsDecimal(v, queryMainDetails.userSession.cultureCode))
                                                    {
                                                        errorMessage = ValidateFilterError(queryMainDetails, v, "FilterValueInvalidDecimal", true) + "\r\n" + value;
                                                        return false;
                                                    }
                                                }
                                            }
                                            // A valid decimal list skips the culture normalisation
                                            // below.
                                            break;
                                        }
                                        else
                                        {
                                            if (!ValidateFilterValueNumber(queryMainDetails, filterItem, valueIndex, value, filterItemDetails.field.behaviour.filter.validationMethod, "FilterValueInvalidDecimal", ref errorMessage))
                                                return false;
                                        }
                                    }
                                    // For non-English cultures the value is parsed with the user's
                                    // culture and formatted again into unresolvedValue, so the
                                    // query gets a culture-neutral number. For example, "1,5" in a
                                    // German culture becomes the decimal 1.5.
                                    if ((queryMainDetails.userSession.cultureCode != null) && (queryMainDetails.userSession.cultureCode.Length > 0) && (!queryMainDetails.userSession.cultureCode.ToLower().Contains("en")))
                                    {
                                        // Culture examples: "de-DE" contains no "en", so the value
                                        // is parsed with that culture and reformatted into
                                        // unresolvedValue. "en-GB" contains "en", so
                                        // unresolvedValue is left as it was. The item's value
                                        // keeps the user's text in both cases.
                                        filterItem.items[valueIndex].unresolvedValue = Strings.FormatObject((object)galrarix.Library.Data.ValDecimal(value, queryMainDetails.userSession.cultureCode));
                                    }
                                }
                            }
                        }
                        break;

                    // The integer case applies the same marker, list and range rules as the
                    // integer text branch, but without requiring the Auto validation method or
                    // checking filterItemDetails for null.
                    case CalDataType.Integer:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && (!value.Equals("!!!")) && (!value.Equals("<null_or_zero>")) && (!value.Equals("!<null_or_zero>")) && (!value.Equals("<null>")) && (!value.Equals("!<null>")))
                        {
                            if (!galrarix.Library.Data.IsInteger(value))
                            {
                                if ((filterItem.op == FilterOperator.In) || (filterItem.op == FilterOperator.NotIn))
                                {
                                    // multiple values
                                    char splitter = ',';
                                    if (value.Contains("|"))
                                        splitter = '|';

                                    string[] values = value.Split(splitter);
                                    foreach (string v in values)
                                    {
                                        if (v.Contains(".."))
                                        {
                                            string v1 = Strings.MidZ(v, 0, v.IndexOf(".."));
                                            if (!galrarix.Library.Data.IsInteger(v1))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidInteger", true) + "\r\n" + value;
                                                return false;
                                            }
                                            v1 = Strings.MidZ(v, v.IndexOf("..") + 2, v.Length);
                                            if (!galrarix.Library.Data.IsInteger(v1))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidInteger", true) + "\r\n" + value;
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            if (!galrarix.Library.Data.IsInteger(v))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v, "FilterValueInvalidInteger", true) + "\r\n" + value;
                                                return false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Reading filterItemDetails.field here throws if the details
                                    // are null. The exception is caught by the outer catch and
                                    // reported as a false result with the method name.
                                    if (!ValidateFilterValueNumber(queryMainDetails, filterItem, valueIndex, value, filterItemDetails.field.behaviour.filter.validationMethod, "FilterValueInvalidInteger", ref errorMessage))
                                        return false;
                                }
                            }
                        }
                        break;

                    // For decimals the culture normalisation below runs when the value passed
                    // IsDecimal or ValidateFilterValueNumber. The list branch leaves through its
                    // break and stores no normalised form.
                    case CalDataType.Decimal:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && (!value.Equals("!!!")) && (!value.Equals("<null_or_zero>")) && (!value.Equals("!<null_or_zero>")) && (!value.Equals("<null>")) && (!value.Equals("!<null>")))
                        {
                            if (!IsDecimal(value, queryMainDetails.userSession.cultureCode))
                            {
                                if ((filterItem.op == FilterOperator.In) || (filterItem.op == FilterOperator.NotIn))
                                {
                                    // multiple values
                                    char splitter = ',';
                                    if (value.Contains("|"))
                                        splitter = '|';

                                    string[] values = value.Split(splitter);
                                    foreach (string v in values)
                                    {
                                        if (v.Contains(".."))
                                        {
                                            string v1 = Strings.MidZ(v, 0, v.IndexOf(".."));
                                            if (!galrarix.Library.Data.IsDecimal(v1, queryMainDetails.userSession.cultureCode))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidDecimal", true) + "\r\n" + value;
                                                return false;
                                            }
                                            v1 = Strings.MidZ(v, v.IndexOf("..") + 2, v.Length);
                                            if (!galrarix.Library.Data.IsDecimal(v1, queryMainDetails.userSession.cultureCode))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidDecimal", true) + "\r\n" + value;
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            if (!galrarix.Library.Data.IsDecimal(v, queryMainDetails.userSession.cultureCode))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v, "FilterValueInvalidDecimal", true) + "\r\n" + value;
                                                return false;
                                            }
                                        }
                                    }
                                    // This break leaves the data-type switch, not just the if. The
                                    // field's validation method still runs afterwards on the
                                    // unchanged list text.
                                    break;
                                }
                                else
                                {
                                    if (!ValidateFilterValueNumber(queryMainDetails, filterItem, valueIndex, value, filterItemDetails.field.behaviour.filter.validationMethod, "FilterValueInvalidDecimal", ref errorMessage))
                                        return false;
                                }
                            }
                            // The same "en" culture test as for text fields decides whether the
                            // decimal is re-parsed and stored in unresolvedValue in a
                            // culture-neutral form.
                            if ((queryMainDetails.userSession.cultureCode != null) && (queryMainDetails.userSession.cultureCode.Length > 0) && (!queryMainDetails.userSession.cultureCode.ToLower().Contains("en")))
                            {
                                filterItem.items[valueIndex].unresolvedValue = Strings.FormatObject((object)galrarix.Library.Data.ValDecimal(value, queryMainDetails.userSession.cultureCode));
                            }
                        }
                        break;

                    // Currency is validated as a decimal. Only the message key
                    // "FilterValueInvalidCurrency" differs from the decimal case, so a currency
                    // symbol in the value fails unless IsDecimal or ValidateFilterValueNumber
                    // accepts it.
                    case CalDataType.Currency:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && (!value.Equals("!!!")) && (!value.Equals("<null_or_zero>")) && (!value.Equals("!<null_or_zero>")) && (!value.Equals("<null>")) && (!value.Equals("!<null>")))
                        {
                            if (!IsDecimal(value, queryMainDetails.userSession.cultureCode))
                            {
                                if ((filterItem.op == FilterOperator.In) || (filterItem.op == FilterOperator.NotIn))
                                {
                                    // multiple values
                                    char splitter = ',';
                                    if (value.Contains("|"))
                                        splitter = '|';

                                    string[] values = value.Split(splitter);
                                    foreach (string v in values)
                                    {
                                        if (v.Contains(".."))
                                        {
                                            string v1 = Strings.MidZ(v, 0, v.IndexOf(".."));
                                            if (!galrarix.Library.Data.IsDecimal(v1, queryMainDetails.userSession.cultureCode))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidCurrency", true) + "\r\n" + value;
                                                return false;
                                            }
                                            v1 = Strings.MidZ(v, v.IndexOf("..") + 2, v.Length);
                                            if (!galrarix.Library.Data.IsDecimal(v1, queryMainDetails.userSession.cultureCode))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v1, "FilterValueInvalidCurrency", true) + "\r\n" + value;
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            if (!galrarix.Library.Data.IsDecimal(v, queryMainDetails.userSession.cultureCode))
                                            {
                                                errorMessage = ValidateFilterError(queryMainDetails, v, "FilterValueInvalidCurrency", true) + "\r\n" + value;
                                                return false;
                                            }
                                        }
                                    }
                                    break;
                                }
                                else
                                {
                                    if (!ValidateFilterValueNumber(queryMainDetails, filterItem, valueIndex, value, filterItemDetails.field.behaviour.filter.validationMethod, "FilterValueInvalidCurrency", ref errorMessage))
                                        return false;
                                }
                            }
                            if ((queryMainDetails.userSession.cultureCode != null) && (queryMainDetails.userSession.cultureCode.Length > 0) && (!queryMainDetails.userSession.cultureCode.ToLower().Contains("en")))
                            {
                                // Currency values are normalised with ValDecimal exactly like
                                // decimals, so unresolvedValue holds a plain formatted number for
                                // non-English cultures.
                                filterItem.items[valueIndex].unresolvedValue = Strings.FormatObject((object)galrarix.Library.Data.ValDecimal(value, queryMainDetails.userSession.cultureCode));
                            }
                        }
                        break;

                    // Percentages accept the same markers as the other numeric kinds. A value that
                    // IsDecimal rejects must still pass ValidateFilterValueNumber with the
                    // percentage message key.
                    case CalDataType.Percentage:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && (!value.Equals("!!!")) && (!value.Equals("<null_or_zero>")) && (!value.Equals("!<null_or_zero>")) && (!value.Equals("<null>")) && (!value.Equals("!<null>")))
                        {
                            if (!IsDecimal(value, queryMainDetails.userSession.cultureCode))
                            {
                                // Percentages have no list handling. Every non-decimal value goes
                                // through ValidateFilterValueNumber.
                                if (!ValidateFilterValueNumber(queryMainDetails, filterItem, valueIndex, value, filterItemDetails.field.behaviour.filter.validationMethod, "FilterValueInvalidPercentage", ref errorMessage))
                                    return false;
                            }
                            if ((queryMainDetails.userSession.cultureCode != null) && (queryMainDetails.userSession.cultureCode.Length > 0) && (!queryMainDetails.userSession.cultureCode.ToLower().Contains("en")))
                            {
                                // The normalised form comes from ValDecimal on the raw value, so a
                                // value that passed only through ValidateFilterValueNumber is
                                // still re-parsed here for non-English cultures.
                                filterItem.items[valueIndex].unresolvedValue = Strings.FormatObject((object)galrarix.Library.Data.ValDecimal(value, queryMainDetails.userSession.cultureCode));
                            }
                        }
                        break;

                    // The date case, when it does not leave early, ends by running the text
                    // through _resolverDates.Calculate. Its success result becomes
                    // unresolvedValue, and for prompt filters with an empty value it also fills
                    // the value.
                    case CalDataType.Date:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        // At index 0 a value that starts with an operator is not validated as a
                        // date. Empty values, null/blank markers, "!!!" and field comparisons are
                        // also left unvalidated.
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && ((valueIndex != 0) || (GetOperator(value) == FilterOperator.None)) && (!value.Equals("<null_or_blank>")) && (!value.Equals("!<null_or_blank>")) && (!value.Equals("!!!")) && (!IsFilterFieldComparison(value)))
                        {
                            // The date resolver is shared state. Localization and language are set
                            // on every call so relative names resolve in the user's language.
                            _resolverDates._localization = _core.localization;
                            _resolverDates._languageCode = queryMainDetails.LanguageCode();

                            // For after/afterOrAt with several '|' dates, the earliest valid date
                            // is used. Invalid parts are ignored, and 3000-01-01 means none was
                            // valid. For example, "2020-05-01|2019-01-01" becomes 2019-01-01.
                            if ((filterItem.op == FilterOperator.Greater) || (filterItem.op == FilterOperator.GreaterEqual))
                            {
                                if (value.Contains("|"))
                                {
                                    string[] values = value.Split('|');
                                    // Worked reduction: for "x|d1" where only d1 passes IsDate, o
                                    // starts at the sentinel and drops to d1, so value becomes d1.
                                    // For "x|y", o stays at the sentinel and the
                                    // "DataInvalidOrRelativeSyntax" error is returned.
                                    DateTime o = new DateTime(3000, 1, 1);
                                    foreach (string dv in values)
                                    {
                                        if ((galrarix.Library.Data.IsDate(dv, false)) && (galrarix.Library.Data.ValDate(dv) < o))
                                        {
                                            o = galrarix.Library.Data.ValDate(dv);
                                        }
                                    }
                                    if (o != new DateTime(3000, 1, 1))
                                    {
                                        // The reduced date is stored only in the local value.
                                        // Because the break skips the resolver, unresolvedValue is
                                        // not written on this path, and the item keeps its earlier
                                        // forms.
                                        value = Strings.FormatObject(o);
                                        // This break leaves the switch with the reduced date and
                                        // skips evaluating it with the resolver.
                                        break;
                                    }
                                    else
                                    { 
                                        errorMessage = ValidateFilterError(queryMainDetails, value, "DataInvalidOrRelativeSyntax", true);
                                        return false; 
                                    }
                                }
                            }
                            // For before/beforeOrAt the latest valid date is used, with 1000-01-01
                            // meaning none was valid.
                            if ((filterItem.op == FilterOperator.Less) || (filterItem.op == FilterOperator.LessEqual))
                            {
                                if (value.Contains("|"))
                                {
                                    string[] values = value.Split('|');
                                    // The sentinel starts below any realistic date and only rises
                                    // when a part is both a valid date and later than the current
                                    // best.
                                    DateTime o = new DateTime(1000, 1, 1);
                                    foreach (string dv in values)
                                    {
                                        if ((galrarix.Library.Data.IsDate(dv, false)) && (galrarix.Library.Data.ValDate(dv) > o))
                                        {
                                            o = galrarix.Library.Data.ValDate(dv);
                                        }
                                    }
                                    if (o != new DateTime(1000, 1, 1))
                                    { 
                                        value = Strings.FormatObject(o);
                                        break;
                                    }
                                    else
                                    {
                                        errorMessage = ValidateFilterError(queryMainDetails, value, "DataInvalidOrRelativeSyntax", true);
                                        return false;
                                    }
                                }
                            }
                            // Like patterns with '_' or '%' wildcards are not dates, so they skip
                            // date evaluation.
                            if ((filterItem.op == FilterOperator.IsLike) || (filterItem.op == FilterOperator.NotIsLike))
                            {
                                // Only the presence of '_' or '%' ends the check early. A like
                                // value without wildcards is still evaluated as a date below.
                                if (value.Contains("_"))
                                    break;
                                if (value.Contains("%"))
                                    break;
                            }
                            else if ((filterItem.op == FilterOperator.Between) || (filterItem.op == FilterOperator.NotBetween))
                            {
                                // For between, if every comma part is a DATE expression or a date,
                                // only the first part is evaluated here. If any part is neither,
                                // the full text goes to the resolver and will most likely fail.
                                if (value.Contains(","))
                                {
                                    // Worked case: "d1,d2" where both parts are dates is cut at
                                    // the first comma to "d1", and only d1 is evaluated. If one
                                    // part fails both the DATE test and IsDate, the whole "d1,x"
                                    // text is passed to the resolver.
                                    string[] values = value.Split(',');
                                    bool ignore = false;
                                    for (int i = 0; i < values.Length; i++)
                                    {
                                        if (!values[i].StartsWith("DATE") && !galrarix.Library.Data.IsDate(values[i]))
                                        {
                                            ignore = true;
                                            break;
                                        }
                                    }
                                    if (!ignore)
                                    {
                                        value = Strings.MidZ(value, 0, value.IndexOf(","));
                                    }
                                }
                            }

                            // Date-only filters call Calculate with the time flag false, unlike
                            // the date-time case below. On success the resolver's result field
                            // holds the evaluated date read in the else branch.
                            if (!_resolverDates.Calculate(value, false, queryMainDetails.userSession.cultureCode, false))
                            {
                                // A failed evaluation is tolerated for field comparisons, and for
                                // the second value of a list filter that holds several dates.
                                bool throwIt = true;

                                // Worked tolerance: at valueIndex 1, if item 0's value is read by
                                // GetOperator as in or not in, and the value holds "," or "|", the
                                // failed evaluation is ignored. The item's stored values then stay
                                // unchanged.
                                if (IsFilterFieldComparison(value))
                                    throwIt = false;
                                else if (valueIndex == 1)
                                {
                                    // The operator is read from the first item's value, because
                                    // for list filters item 0 carries the operator text.
                                    FilterOperator filterOp = GetOperator(filterItem.items[0].value);

                                    if (filterOp == FilterOperator.In || filterOp == FilterOperator.NotIn)
                                    {
                                        if (value.Contains(",") || value.Contains("|"))
                                            throwIt = false;
                                    }
                                }

                                if (throwIt)
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }
                            else
                            {
                                // FormatObject turns the resolved DateTime into the stored string
                                // form, so relative expressions such as DATE values reach the
                                // query as concrete dates.
                                filterItem.items[valueIndex].unresolvedValue = Strings.FormatObject((object)_resolverDates.result);
                                // For user filters the resolved date also fills an empty value, so
                                // the user sees the computed date.
                                if ((filterItem.type == FilterType.Prompt) && (filterItem.items[valueIndex].value.Length == 0) && (filterItem.items[valueIndex].unresolvedValue.Length > 0))
                                {
                                    filterItem.items[valueIndex].value = Strings.FormatObject((object)_resolverDates.result);
                                }
                            }
                        }
                        break;

                    // Date-time and UTC date-time share one branch, and the data type only changes
                    // the last Calculate argument. The '|' reduction uses ValDateTime instead of
                    // ValDate, so the time of day takes part in choosing the earliest or latest
                    // value.
                    case CalDataType.DateTime:
                    case CalDataType.DateTimeUtc:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && ((valueIndex != 0) || (GetOperator(value) == FilterOperator.None)) && (!value.Equals("<null_or_blank>")) && (!value.Equals("!<null_or_blank>")) && (!value.Equals("!!!")) && (!IsFilterFieldComparison(value)))
                        {
                            _resolverDates._localization = _core.localization;
                            _resolverDates._languageCode = queryMainDetails.LanguageCode();

                            if ((filterItem.op == FilterOperator.Greater) || (filterItem.op == FilterOperator.GreaterEqual))
                            {
                                if (value.Contains("|"))
                                {
                                    string[] values = value.Split('|');
                                    DateTime o = new DateTime(3000, 1, 1);
                                    foreach (string dv in values)
                                    {
                                        // IsDate with false gates each part before ValDateTime is
                                        // called on it, so a part that fails the date test never
                                        // takes part in the comparison.
                                        if ((galrarix.Library.Data.IsDate(dv, false)) && (galrarix.Library.Data.ValDateTime(dv) < o))
                                        {
                                            o = galrarix.Library.Data.ValDateTime(dv);
                                        }
                                    }
                                    if (o != new DateTime(3000, 1, 1))
                                    {
                                        value = Strings.FormatObject(o);
                                        break;
                                    }
                                    else
                                    {
                                        errorMessage = ValidateFilterError(queryMainDetails, value, "DataInvalidOrRelativeSyntax", true);
                                        return false;
                                    }
                                }
                            }
                            if ((filterItem.op == FilterOperator.Less) || (filterItem.op == FilterOperator.LessEqual))
                            {
                                if (value.Contains("|"))
                                {
                                    string[] values = value.Split('|');
                                    DateTime o = new DateTime(1000, 1, 1);
                                    foreach (string dv in values)
                                    {
                                        if ((galrarix.Library.Data.IsDate(dv, false)) && (galrarix.Library.Data.ValDateTime(dv) > o))
                                        {
                                            o = galrarix.Library.Data.ValDateTime(dv);
                                        }
                                    }
                                    if (o != new DateTime(1000, 1, 1))
                                    { 
                                        value = Strings.FormatObject(o);
                                        break;
                                    }
                                    else
                                    {
                                        errorMessage = ValidateFilterError(queryMainDetails, value, "DataInvalidOrRelativeSyntax", true);
                                        return false;
                                    }
                                }
                            }
                            if ((filterItem.op == FilterOperator.IsLike) || (filterItem.op == FilterOperator.NotIsLike))
                            {
                                if (value.Contains("_"))
                                    break;
                                if (value.Contains("%"))
                                    break;
                            }
                            else if ((filterItem.op == FilterOperator.Between) || (filterItem.op == FilterOperator.NotBetween))
                            {
                                if (value.Contains(","))
                                {
                                    string[] values = value.Split(',');
                                    bool ignore = false;
                                    for (int i = 0; i < values.Length; i++)
                                    {
                                        if ((!values[i].StartsWith("DATE")) && (!galrarix.Library.Data.IsDate(values[i])))
                                        {
                                            ignore = true;
                                            break;
                                        }
                                    }
                                    if (!ignore)
                                    {
                                        // As in the date case, a between value whose parts all
                                        // pass the DATE-or-IsDate test is cut to its first part
                                        // before evaluation.
                                        value = Strings.MidZ(value, 0, value.IndexOf(","));
                                    }
                                }
                            }

                            // The last argument makes the resolver keep the offset for
                            // dateTimeOffset fields.
                            if (!_resolverDates.Calculate(value, true, queryMainDetails.userSession.cultureCode, (filterItem._dataType == CalDataType.DateTimeUtc)))
                            {
                                bool throwIt = true;

                                if (IsFilterFieldComparison(value))
                                    throwIt = false;
                                else if (valueIndex == 1)
                                {
                                    FilterOperator filterOp = GetOperator(filterItem.items[0].value);

                                    if (filterOp == FilterOperator.In || filterOp == FilterOperator.NotIn)
                                    {
                                        if (value.Contains(",") || value.Contains("|"))
                                            throwIt = false;
                                    }
                                }

                                if (throwIt)
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }

                            // These writes also run when evaluation failed but was tolerated
                            // above, so they store the resolver's previous result.
                            if (filterItem.type == FilterType.Prompt)
                            {
                                filterItem.items[valueIndex].value = Strings.FormatObject((object)_resolverDates.result);
                            }
                            // For date-time filters unresolvedValue is written after every
                            // evaluation that did not return false, unlike the date case, which
                            // writes only on success.
                            filterItem.items[valueIndex].unresolvedValue = Strings.FormatObject((object)_resolverDates.result);

                            // Years between 1900 and 2078 pass without any column-type check.
                            // Outside that range, the limits depend on the column's declared SQL
                            // type: smalldatetime, datetime, or no limit for datetime2 and
                            // datetimeoffset.
                            if ((_resolverDates.result.Year < 1900) || (_resolverDates.result.Year > 2078))
                            {
                                // The empty catch means any exception while reading the column's
                                // declared type, including a null orginal or dataType, is
                                // swallowed, and the out-of-range date is then accepted.
                                try
                                {
                                    // datetime2 and datetimeoffset columns skip the range check
                                    // entirely.
                                    if ((!filterItemDetails.field.sql.orginal.dataType.StartsWith("datetime2", StringComparison.OrdinalIgnoreCase)) && (!filterItemDetails.field.sql.orginal.dataType.StartsWith("datetimeoffset", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        // smalldatetime accepts only 1900-01-01 through
                                        // 2079-06-06. Year 2079 is checked down to month and day,
                                        // so 2079-06-06 passes but 2079-06-07 and 2079-07-01 fail.
                                        if (filterItemDetails.field.sql.orginal.dataType.StartsWith("smalldate", StringComparison.OrdinalIgnoreCase))
                                        {
                                            if ((_resolverDates.result.Year < 1900) || (_resolverDates.result.Year > 2079))
                                            {
                                                // Worked case: on a smalldatetime column a result in
                                                // year 1850 fails the year test and gets the
                                                // "1900-01-01..2079-06-06" suffix. A result in year
                                                // 2079 goes on to the month and day tests.
                                                errorMessage = ValidateFilterError(queryMainDetails, value, "DataInvalidOrRelativeSyntax", true) + " 1900-01-01..2079-06-06";
                                                return false;
                                            }
                                            else if ((_resolverDates.result.Year == 2079) && (_resolverDates.result.Month >= 6))
                                            {
                                                if (_resolverDates.result.Month > 6)
                                                {
                                                    errorMessage = ValidateFilterError(queryMainDetails, value, "DataInvalidOrRelativeSyntax", true) + " 1900-01-01..2079-06-06";
                                                    return false;
                                                }
                                                else if (_resolverDates.result.Day > 6)
                                                {
                                                    errorMessage = ValidateFilterError(queryMainDetails, value, "DataInvalidOrRelativeSyntax", true) + " 1900-01-01..2079-06-06";
                                                    return false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Every other column type gets the SQL datetime year
                                            // range, 1753 to 9999.
                                            if ((_resolverDates.result.Year < 1753) || (_resolverDates.result.Year > 9999))
                                            {
                                                // Worked case: on a plain datetime column a year of
                                                // 1700 is rejected with the " 1753..9999" suffix,
                                                // while a year of 1800 falls outside 1900 to 2078
                                                // but passes this check.
                                                errorMessage = ValidateFilterError(queryMainDetails, value, "DataInvalidOrRelativeSyntax", true) + " 1753..9999";
                                                return false;
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                        break;

                    // Both time kinds share one branch. The same markers and index rules as for
                    // dates decide whether the value is evaluated, and the result is always stored
                    // as a 24-hour time.
                    case CalDataType.Time:
                    case CalDataType.TimeSec:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && ((valueIndex != 0) || (GetOperator(value) == FilterOperator.None)) && (!value.Equals("<null_or_blank>")) && (!value.Equals("!<null_or_blank>")) && (!value.Equals("!!!")) && (!IsFilterFieldComparison(value)))
                        {
                            _resolverDates._localization = _core.localization;
                            _resolverDates._languageCode = queryMainDetails.LanguageCode();

                            // The '|' reduction applies only to dates. Multi-value after/before
                            // time filters skip the like and between handling and go straight to
                            // evaluation.
                            if ((filterItem.op != FilterOperator.Greater) && (filterItem.op != FilterOperator.GreaterEqual) || (!value.Contains("|")))
                            {
                                if ((filterItem.op != FilterOperator.Less) && (filterItem.op != FilterOperator.LessEqual) || (!value.Contains("|")))
                                {
                                    if ((filterItem.op == FilterOperator.IsLike) || (filterItem.op == FilterOperator.NotIsLike))
                                    {
                                        if (value.Contains("_"))
                                            break;
                                        if (value.Contains("%"))
                                            break;
                                    }
                                    else if ((filterItem.op == FilterOperator.Between) || (filterItem.op == FilterOperator.NotBetween))
                                    {
                                        if (value.Contains(","))
                                        {
                                            string[] values = value.Split(',');
                                            bool ignore = false;
                                            for (int i = 0; i < values.Length; i++)
                                            {
                                                // Between parts are checked as times, not dates.
                                                if ((!values[i].StartsWith("DATE")) && (!IsTime(values[i])))
                                                {
                                                    ignore = true;
                                                    break;
                                                }
                                            }
                                            if (!ignore)
                                            {
                                                value = Strings.MidZ(value, 0, value.IndexOf(","));
                                            }
                                        }
                                    }
                                }
                            }

                            // Time values are evaluated with the time flag true and the last
                            // argument false, whatever the data type.
                            if (!_resolverDates.Calculate(value, true, queryMainDetails.userSession.cultureCode, false))
                            {
                                bool throwIt = true;

                                if (IsFilterFieldComparison(value))
                                    throwIt = false;
                                else if (valueIndex == 1)
                                {
                                    FilterOperator filterOp = GetOperator(filterItem.items[0].value);

                                    if (filterOp == FilterOperator.In || filterOp == FilterOperator.NotIn)
                                    {
                                        if (value.Contains(",") || value.Contains("|"))
                                            throwIt = false;
                                    }
                                }

                                if (throwIt)
                                {
                                    errorMessage = _resolverDates.errorMessage;
                                    return false;
                                }
                            }

                            // Times are stored as 24-hour "HH:mm:ss" in both value and
                            // unresolvedValue, for every filter type.
                            string v = _resolverDates.result.ToString("HH:mm:ss");

                            if (filterItem.type == FilterType.Prompt)
                            {
                                filterItem.items[valueIndex].value = v;
                            }
                            filterItem.items[valueIndex].value = v;
                            filterItem.items[valueIndex].unresolvedValue = v;

                        }
                        break;

                    // Period filters have three outcomes. A "PERIOD" expression is evaluated.
                    // Financial-year forms are evaluated with the filter's year start. Plain
                    // periods are converted directly into the column's SQL period form.
                    case CalDataType.Period:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && ((valueIndex != 0) || (GetOperator(value) == FilterOperator.None)) && (!value.Equals("<null_or_blank>")) && (!value.Equals("!<null_or_blank>")) && (!value.Equals("!!!")) && (!IsFilterFieldComparison(value)))
                        {
                            // A PERIOD expression is evaluated with the product's period
                            // overrides. The result is converted to the SQL form of the column,
                            // which depends on its type, length and comment. Single quotes are
                            // removed.
                            if (value.StartsWith("PERIOD", StringComparison.OrdinalIgnoreCase))
                            {
                                // ProductOverridesSet must run before Calculate, because it sets
                                // the product-specific period settings on the shared
                                // _resolverPeriods that Calculate then uses.
                                _resolverPeriods.ProductOverridesSet(queryItem, queryMainDetails.product, _resolver, (object)filterItemDetails);

                                if (!_resolverPeriods.Calculate(value, queryMainDetails.userSession.cultureCode))
                                {
                                    errorMessage = _resolverPeriods.errorMessage;
                                    return false;
                                }
                                if ((filterItem.type == FilterType.Prompt))
                                {
                                    filterItem.items[valueIndex].value = Strings.FormatObject((object)_resolverPeriods.result);
                                }
                                // ValPeriodSQL receives whether the column's SQL type is Integer,
                                // the resolved period as text, the column length and the field
                                // comment, and returns the SQL literal form. Its single quotes are
                                // then stripped so the stored value is bare.
                                filterItem.items[valueIndex].unresolvedValue = galrarix.Library.Data.ValPeriodSQL((filterItemDetails.field.sql.dataType == SqlDataType.Integer), _resolverPeriods.result.ToString(), filterItemDetails.field.sql.length, filterItemDetails.field.comment).Replace("'", "");
                                break;
                            }

                            // IsPeriod also reports a custom financial-year start month. The value
                            // is not assigned on the paths that break early.
                            string finYearCustomStartMonth;
                            // When IsPeriod accepts the value, the operator checks below are
                            // skipped, and the value goes to the financial-year test and then to
                            // plain conversion.
                            if (!galrarix.Library.Data.IsPeriod(value, out finYearCustomStartMonth))
                            {
                                // A list range "a..b" only has its two ends checked. Each end must
                                // be a valid period.
                                if (((filterItem.op == FilterOperator.In) || (filterItem.op == FilterOperator.NotIn)) && value.Contains(".."))
                                {
                                    // Worked range: "a..b" is split at the first ".." into "a" and
                                    // "b", and both must pass IsPeriod. The break leaves
                                    // unresolvedValue unwritten, so the range text is kept as it
                                    // was.
                                    string period = Strings.MidZ(value, 0, value.IndexOf(".."));
                                    if (!galrarix.Library.Data.IsPeriod(period))
                                    {
                                        errorMessage = ValidateFilterError(queryMainDetails, period, "FilterValueInvalidPeriod", true);
                                        return false;
                                    }
                                    period = Strings.MidZ(value, value.IndexOf("..") + 2, value.Length);
                                    if (!galrarix.Library.Data.IsPeriod(period))
                                    {
                                        errorMessage = ValidateFilterError(queryMainDetails, period, "FilterValueInvalidPeriod", true);
                                        return false;
                                    }
                                    break;
                                }
                                else if (((filterItem.op == FilterOperator.Greater) || (filterItem.op == FilterOperator.GreaterEqual)) && value.Contains("|"))
                                {
                                    string[] values = value.Split('|');
                                    // 9999001 marks that no valid period was found. With after
                                    // operators the lowest valid period is used.
                                    int lowest = 9999001;
                                    // Each part must pass IsPeriod before its ValPeriod value is
                                    // compared. Example: parts whose ValPeriod values are 5 and 3
                                    // give lowest 3, and value becomes "3".
                                    foreach (string pv in values)
                                    {
                                        if ((galrarix.Library.Data.IsPeriod(pv)) && (galrarix.Library.Data.ValPeriod(pv) < lowest))
                                        {
                                            lowest = galrarix.Library.Data.ValPeriod(pv);
                                        }
                                    }
                                    if (lowest != 9999001)
                                    {
                                        value = lowest.ToString();
                                        break;
                                    }
                                    // When no part is valid the error is set but the method does
                                    // not return. Validation continues with the value unchanged.
                                    errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidPeriod", true);
                                }
                                else if (((filterItem.op == FilterOperator.Less) || (filterItem.op == FilterOperator.LessEqual)) && value.Contains("|"))
                                {
                                    string[] values = value.Split('|');
                                    // -1 marks that no valid period was found. With before
                                    // operators the highest valid period is used.
                                    int highest = -1;
                                    foreach (string pv in values)
                                    {
                                        // Mirror of the lowest search: valid parts with ValPeriod
                                        // values 3 and 5 give highest 5, and value becomes "5". A
                                        // string of only invalid parts leaves highest at -1.
                                        if ((galrarix.Library.Data.IsPeriod(pv)) && (galrarix.Library.Data.ValPeriod(pv) > highest))
                                        {
                                            highest = galrarix.Library.Data.ValPeriod(pv);
                                        }
                                    }
                                    if (highest != -1)
                                    {
                                        value = highest.ToString();
                                        break;
                                    }
                                    errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidPeriod", true);
                                }
                                else if ((filterItem.op == FilterOperator.IsLike) || (filterItem.op == FilterOperator.NotIsLike))
                                {
                                    // Like patterns on periods are not validated.
                                    break;
                                }
                                else if (((filterItem.op == FilterOperator.Between) || (filterItem.op == FilterOperator.NotBetween)) && value.Contains(","))
                                {
                                    string[] values = value.Split(',');
                                    bool invalid = false;
                                    for (int i = 0; i < values.Length; i++)
                                    {
                                        // Every comma part must be either a "PERIOD" expression or
                                        // a valid period. A single bad part rejects the whole
                                        // between value before anything is evaluated.
                                        if ((!values[i].StartsWith("PERIOD")) && (!galrarix.Library.Data.IsPeriod(values[i])))
                                        {
                                            invalid = true;
                                            break;
                                        }
                                    }
                                    if (invalid)
                                    {
                                        errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidPeriod", true);
                                        return false;
                                    }
                                    // For between, the first period continues on as value, after
                                    // all parts were checked as periods or PERIOD expressions.
                                    value = Strings.MidZ(value, 0, value.IndexOf(","));
                                }
                                else
                                {
                                    // Any other operator with a value that is not a period is
                                    // rejected outright with "FilterValueInvalidPeriod".
                                    errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidPeriod", true);
                                    return false;
                                }
                            }

                            // Financial-year values are evaluated with the filter's custom
                            // year-start month. If evaluation fails, the stored values stay
                            // unchanged and the method does not return false.
                            if ((finYearCustomStartMonth.Length > 0) || value.StartsWith("FY", StringComparison.OrdinalIgnoreCase))
                            {
                                _resolverPeriods.ProductOverridesSet(queryItem, queryMainDetails.product, _resolver, (object)filterItemDetails);
                                // The filter's custom financial-year start month overrides the
                                // default on the shared resolver, so the same text evaluates
                                // differently for filters with different year starts.
                                _resolverPeriods._overridePeriodStartMonthFilterDefault = filterItem.attributes.PeriodCustomFormatFinYearStartGet();

                                if (_resolverPeriods.Calculate(value, queryMainDetails.userSession.cultureCode))
                                {
                                    if ((filterItem.type == FilterType.Prompt))
                                    {
                                        filterItem.items[valueIndex].value = Strings.FormatObject((object)_resolverPeriods.result);
                                    }
                                    filterItem.items[valueIndex].unresolvedValue = galrarix.Library.Data.ValPeriodSQL((filterItemDetails.field.sql.dataType == SqlDataType.Integer), _resolverPeriods.result.ToString(), filterItemDetails.field.sql.length, filterItemDetails.field.comment).Replace("'", "");
                                }
                                break;
                            }

                            // A plain period is converted into the column's SQL period format,
                            // using the filter's financial-year start.
                            filterItem.items[valueIndex].unresolvedValue = galrarix.Library.Data.ValPeriodSQL((filterItemDetails.field.sql.dataType == SqlDataType.Integer), (galrarix.Library.Data.ValPeriod(value, filterItem.attributes.PeriodCustomFormatFinYearStartGet())).ToString(), filterItemDetails.field.sql.length, filterItemDetails.field.comment).Replace("'", "");
                        }
                        break;

                    // A GUID value passes IsGuid or one of the listed markers. Unlike the date
                    // branches, "<blank>" and "<null>" with their negations are accepted too.
                    case CalDataType.GUID:
                        if (value.StartsWith("<ALL>"))
                        {
                            value = "<ALL>";
                        }
                        // A uid value must be a GUID unless it is empty, a null/blank marker,
                        // "!!!", an operator-prefixed first value, or a field comparison.
                        if ((value.Trim().Length > 0) && (!value.Equals("<ALL>")) && (!value.Equals("<null_or_blank>")) && (!value.Equals("!<null_or_blank>")) && (!value.Equals("<blank>")) && (!value.Equals("!<blank>")) && (!value.Equals("<null>")) && (!value.Equals("!<null>")) && (!value.Equals("!!!")) && ((valueIndex != 0) || (GetOperator(value) == FilterOperator.None)) && ((!galrarix.Library.Data.IsGuid(value)) && (!IsFilterFieldComparison(value))))
                        {
                            // On failure nothing is written to the item. On success the break
                            // leads to the validation-method checks with the value unchanged.
                            errorMessage = ValidateFilterError(queryMainDetails, value, "FilterValueInvalidGUID", true);
                            return false;
                        }
                        break;

                    default:
                        break;
                }

                // The field's own validation method runs last, on the value as possibly changed by
                // the steps above.
                switch (filterItemDetails.field.behaviour.filter.validationMethod)
                {
                    case FilterValidationMethod.Contains:
                        // validCodes is a local copy of the buffer. Resolving placeholders in it
                        // below does not change the field definition.
                        string validCodes = filterItemDetails.field.behaviour.filter.validationBuffer;
                        if (validCodes.Length > 0)
                        {
                            // The code list is resolved before use, so it may contain
                            // placeholders.
                            _resolver.Parse(ref validCodes);
                            if (validCodes.Trim().Length > 0)
                            {
                                // The separator is chosen in order of precedence: "</comma>", then
                                // '|', then ','. This lets codes that contain commas be listed.
                                // Matching is exact and case-sensitive against the whole value.
                                if (validCodes.Contains("</comma>"))
                                {
                                    validCodes = validCodes.Replace("</comma>", "\t");
                                }
                                else if (validCodes.Contains("|"))
                                {
                                    validCodes = validCodes.Replace("|", "\t");
                                }
                                else
                                {
                                    validCodes = validCodes.Replace(",", "\t");
                                }

                                // Worked match: codes "A,B,C" become "\tA\tB\tC\t". The value "B"
                                // forms "\tB\t" and is found. "b" or "A,B" is not found, because
                                // matching is exact against the whole value.
                                if (!("\t" + validCodes + "\t").Contains("\t" + value + "\t"))
                                {
                                    if (value.Length == 0)
                                    {
                                        // An empty value gets the "cannot be left blank" message
                                        // before the allowed codes. The "<lookup>" entry is
                                        // removed from the list that is shown.
                                        errorMessage = queryMainDetails.LanguageTextGet("DataValueCannotBeLeftBlank", filterItemDetails.field.description.getText(_resolver)) + "\r\n" + ValidateFilterError(queryMainDetails, value, queryMainDetails.LanguageTextGet("FilterValueInvalidAnyValueIn", validCodes.Replace("\t<lookup>", "").Replace("\t", ",")));
                                    }
                                    else
                                    {
                                        errorMessage = queryMainDetails.LanguageTextGet("DataInvalid") + ": " + filterItemDetails.field.description.getText(_resolver) + "\r\n" + ValidateFilterError(queryMainDetails, value, queryMainDetails.LanguageTextGet("FilterValueInvalidAnyValueIn", validCodes.Replace("\t<lookup>", "").Replace("\t", ",")));
                                    }
                                    return false;
                                }
                            }
                        }
                        break;

                    case FilterValidationMethod.Expression:
                        // validEval is the copy used inside the expression. The unconverted value
                        // is still used in error messages and in the empty-value test.
                        string validEval = value;
                        // For date-only fields a relative DATE value is turned into yyyy-MM-dd
                        // before the expression is evaluated.
                        if ((validEval.StartsWith("DATE")) && (filterItemDetails.field.dataTypeBase == CalDataTypeBase.Date) && (_resolverDates != null))
                        {
                            // The date resolver is called with an empty culture code, and its
                            // result is formatted as yyyy-MM-dd, so the expression always sees an
                            // invariant date text.
                            _resolverDates.Calculate(validEval, false, "", false);
                            validEval = _resolverDates.result.ToString("yyyy-MM-dd");
                        }

                        // A quoted "{Value}" placeholder is filled first, with the value quoted.
                        // Only after that is a bare {Value} filled, unquoted if numeric.
                        string validExpression = filterItemDetails.field.behaviour.filter.validationBuffer.Replace("\"{Value}\"", galrarix.Library.Data.QuoteProtect(validEval, "\"", true));
                        // "<ALL>" and is-null filters pass unless the expression itself mentions
                        // "<ALL>".
                        if ((validEval.Trim().Equals("<ALL>")) || (filterItem.op == FilterOperator.IsNull))
                        {
                            // If the buffer mentions "<ALL>", the expression handles that marker
                            // itself, so validation continues instead of returning early.
                            if (!filterItemDetails.field.behaviour.filter.validationBuffer.Contains("<ALL>"))
                            {
                                return true;
                            }
                        }
                        // Only the text "{Value" is tested, but the replacement targets "{Value}".
                        // Any quoted form has already been replaced above, so only bare
                        // placeholders remain here.
                        if (validExpression.Contains("{Value"))
                        {
                            // Worked quoting: a numeric value such as 42 is inserted unquoted, so
                            // the expression compares numbers. A value such as abc is inserted
                            // quoted, so it is treated as a string.
                            if (galrarix.Library.Data.IsNumeric(validEval))
                                validExpression = validExpression.Replace("{Value}", galrarix.Library.Data.QuoteProtect(validEval, "\"", false));
                            else
                                validExpression = validExpression.Replace("{Value}", galrarix.Library.Data.QuoteProtect(validEval, "\"", true));
                        }

                        if (validExpression.Length > 0)
                        {
                            // _resolver.Parse runs after the value is inserted, so the buffer's
                            // own placeholders are resolved as well. An expression that resolves
                            // to whitespace skips evaluation and passes.
                            _resolver.Parse(ref validExpression);
                            if (validExpression.Trim().Length > 0)
                            {
                                try
                                {
                                    // A non-empty string result is the error text. Any other
                                    // result that converts to 0 means invalid. In edit-query mode
                                    // every failure is accepted.
                                    _evalResult = _evaluator.Parse(validExpression);
                                    object o = _evalResult.value;
                                    if (o is string)
                                    {
                                        if (o.ToString().Length > 0)
                                        {
                                            if (editQueryMode)
                                                return true;

                                            errorMessage = o.ToString();
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Example: an expression result of 0 fails and a result of
                                        // 1 passes. In edit-query mode the failure is accepted and
                                        // the method returns true at once.
                                        if (galrarix.Library.Data.ValInt(o) == 0)
                                        {
                                            if (editQueryMode)
                                                return true;

                                            if (value.Length == 0)
                                            {
                                                errorMessage = queryMainDetails.LanguageTextGet("DataValueCannotBeLeftBlank", filterItemDetails.field.description.getText(_resolver));
                                            }
                                            else
                                            {
                                                // ValidateFilterError is called with an empty
                                                // message text here, so only the value part it
                                                // produces follows the field description.
                                                errorMessage = queryMainDetails.LanguageTextGet("DataInvalid") + ": " + filterItemDetails.field.description.getText(_resolver) + "\r\n" + ValidateFilterError(queryMainDetails, value, "");
                                            }
                                            return false;
                                        }
                                    }
                                }
                                catch (Exception x)
                                {
                                    if (editQueryMode)
                                        return true;

                                    // The exception's message is added after the standard
                                    // invalid-data text. In edit-query mode, evaluation errors are
                                    // accepted without a message.
                                    errorMessage = queryMainDetails.LanguageTextGet("DataInvalid") + ": " + filterItemDetails.field.description.getText(_resolver) + "\r\n" + ValidateFilterError(queryMainDetails, value, "") + "\r\n" + x.Message + "\r\n";
                                    return false;
                                }
                            }
                        }
                        break;

                    case FilterValidationMethod.RegularExpression:
                        // The pattern is read from the same validationBuffer used for codes and
                        // expressions. Its meaning depends only on the validation method chosen
                        // for the field.
                        string regexMatchPattern = filterItemDetails.field.behaviour.filter.validationBuffer;
                        if (regexMatchPattern.Length > 0)
                        {
                            _resolver.Parse(ref regexMatchPattern);
                            if (regexMatchPattern.Trim().Length > 0)
                            {
                                // A "*" pattern accepts everything. The value must only match
                                // somewhere in the text, because IsMatch is not anchored.
                                if ((!regexMatchPattern.Equals("*")) && (!new System.Text.RegularExpressions.Regex(regexMatchPattern).IsMatch(value)))
                                {
                                    if (editQueryMode)
                                        return true;

                                    errorMessage = queryMainDetails.LanguageTextGet("DataInvalid") + ": " + filterItemDetails.field.description.getText(_resolver) + "\r\n" + ValidateFilterError(queryMainDetails, value, "");
                                    return false;
                                }
                            }
                        }
                        break;

                    case FilterValidationMethod.Hierarchy:
                        // Hierarchy validation needs a table or iview-categories lookup, and only
                        // the first value is checked. Save-as skips it.
                        if ((filterItemDetails.field.lookup.category == ItemLookupCategory.Lookup) || (filterItemDetails.field.lookup.category == ItemLookupCategory.FieldList))
                        {
                            // At ValidLevel.All the hierarchy check is skipped entirely, and for
                            // any value after the first the method returns true at once.
                            if ((options.level == ValidLevel.All) || (valueIndex > 0))
                                return true;

                            // When the main details suppress sub-queries, this break skips the
                            // lookup. The method then reaches the final true return.
                            if ((queryMainDetails != null) && queryMainDetails.subQuerySuppress)
                                break;

                            Lookup plugInLookup = new Lookup(_core);
                            // The filter's position in the original query item identifies the same
                            // filter in the clone passed to Validate.
                            int filterItemIndex = queryItem.filter.items.IndexOf(filterItem);
                            Command.Item queryItemResolved;
                            // The lookup runs on a clone, so resolving the hierarchy does not
                            // change the caller's query item.
                            Command.Item queryItemCopy = queryItem.Clone();
                            // Validate receives the clone and returns the resolved query item
                            // through its out parameter. That resolved item is what the hierarchy
                            // check below uses.
                            if (!plugInLookup.Validate(userSessionId, queryItemCopy, filterItemIndex, out queryItemResolved))
                            {
                                // The message uses queryItem.status, not the copy that was passed
                                // to Validate.
                                errorMessage = "Hierarchy Lookup failed on field '" + filterItemDetails.field.description.getText(_resolver) + "'\r\n" + queryItem.status.message + "\r\n";
                                return false;
                            }

                            // The lookup must resolve to iview categories to supply hierarchy
                            // columns for the check below.
                            if (plugInLookup.lookupCategoryWas != ItemLookupCategory.FieldList)
                            {
                                errorMessage = "Data Model hierarchy definition error. A hierarchy Lookup is required when using hierarchy validation on field '" + filterItemDetails.field.description.getText(_resolver) + "'\r\n";
                                return false;
                            }

                            // The hierarchy check receives the column range the lookup reported
                            // through hierarchyColumnsStartAtIndex and hierarchyColumnCount, and
                            // checks the filter item against it. It sets errorMessage itself on
                            // failure.
                            if (!ValidateFilterValueHierarchy(userSessionId, queryItemResolved, plugInLookup.hierarchyColumnsStartAtIndex, plugInLookup.hierarchyColumnCount, filterItem, filterItemDetails.field.description.getText(_resolver), false, out errorMessage))
                                return false;
                        }
                        else
                        {
                            // A field with hierarchy validation but a lookup category other than
                            // table or iview categories is rejected for every value. This differs
                            // from the lookup-type check above, which runs only after a successful
                            // lookup.
                            errorMessage = "Datamodel hierarchy definition error. A hierarchy Lookup is required when using hierarchy validation on field '" + filterItemDetails.field.description.getText(_resolver) + "'\r\n";
                            return false;
                        }
                        break;

                    // Auto and any unlisted method return true straight away. Any data-type
                    // normalisation done above is already stored in the item.
                    case FilterValidationMethod.Auto:
                    default:

                        // Nothing Validated - Passed The Test
                        return true;

                }

                // This return is reached after a Contains, Expression, RegularExpression or
                // Hierarchy check ends with a break instead of returning.
                return true;

            }
            catch (Exception x)
            {
                // The message starts with the runtime type's full name and the method name, then
                // adds the exception text and the current value on separate lines. For example, it
                // begins "galrarix.Query.Process.ValidateFilterValue" when the instance is a
                // Process.
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + x.Message + "\r\n" + value;
                return false;
            }
        }

    }


}
