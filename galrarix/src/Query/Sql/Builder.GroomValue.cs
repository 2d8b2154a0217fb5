/*
 * Turns one value of a filter item into the SQL text that follows the operator in a WHERE clause:
 * a literal, an IS NULL fragment, a column reference or a "???" placeholder. The raw value is
 * expanded first, in this order: prefix strip, hand-off for field-to-field comparisons, named
 * filter references, {= } resolver tokens, _Expression(...) evaluation, then upper-casing. It then
 * takes one of three routes: period values, values under a calculated function, or a switch on an
 * effective SQL data type. The method writes back to filterItem.items[valueIndex].unresolvedValue
 * and to Builder fields (_sqlUnicodeN, _resolverDates.result, _resolverPeriods), so later calls
 * see that state.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Library;
using galrarix.Schema.Field;
using Field = galrarix.Schema.Field;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {

        /// <summary>
        /// valueIndex picks which entry of filterItem.items is groomed. useAsToValue marks the
        /// upper end of a range, which moves times and dates to the end of their minute, hour or
        /// day. The result is SQL text ready to follow the operator. It can be a quoted or unquoted
        /// literal, a " Is NUll" or " Is NOT NUll" fragment with a leading space, an aliased column
        /// name, or "???" / "'???'" when the value or type can't be resolved.
        /// </summary>
        public string BuildSqlFieldWhereGroomValue(int valueIndex, FilterItem filterItem, bool useAsToValue)
        {
            // Guards the index against the item list. With one item (Count 1) and valueIndex 1, 1
            // > 0 holds and an exception is thrown whose text names the class and method. The
            // message speaks of between syntax because a second index is only requested for the
            // upper bound of a range.
            if(valueIndex > filterItem.items.Count - 1)
            {
                throw new System.Exception(this.GetType().FullName+ "." + MethodBase.GetCurrentMethod().Name + "\r\n" + "Can't do between syntax when only one filter item in array");
            }
            // Works on a local copy of the stored value. The item's own value field is never
            // rewritten here; only unresolvedValue is updated, and only on some routes.
            string value = filterItem.items[valueIndex].value;
            if (this._platform == galrarix.Connection.Platform.MsAccess || this._platform == galrarix.Connection.Platform.MsAccess)
            {
                //Access like string contant comparrison screwup fix
                ItemDetails details = filterItem.details as ItemDetails;
                // Runs only when details is an ItemDetails with a field whose SQL type is VarChar.
                // Other detail types make the as-cast yield null and skip the check.
                if (details != null && details.field != null && details.field.sql.dataType == Field.SqlDataType.VarChar)
                {
                    // If the column's original type text is empty or has no "n" in any case, the
                    // Unicode prefix is cleared. For example, "varchar" has no "n" and clears it,
                    // while "nvarchar" keeps it. The field is not restored in this method, so the
                    // cleared prefix also applies to later values built by the same Builder.
                    if (details.field.sql.orginal.dataType.Length == 0 || !details.field.sql.orginal.dataType.ToLower().Contains("n"))
                    {
                        this._sqlUnicodeN = "";
                    }

                }
            }
            // Drops the "<~" marker: MidZ starts at index 2, so "<~abc" becomes "abc" before any
            // other test sees it.
            if (value.StartsWith("<~"))
            {
                value = Strings.MidZ(value, 2, value.Length);
            }

            // Field-to-field comparisons are handed to BuildSqlFieldWhereGroomValueFieldCompare
            // and skip every later step, including resolver tokens, upper-casing and data-type
            // formatting.
            if (Filter.IsFilterFieldComparison(value))
            {
                return this.BuildSqlFieldWhereGroomValueFieldCompare(valueIndex,filterItem,value);
            }

            // "{@" marks a named filter reference. Filter.NamedFilterResolver rewrites value
            // through its ref parameter.
            if (value.Contains("{@"))
            {
                // In the "{@@" form the resolver is expected to leave text such as
                // "[@FilterColumn=3]". Stripping the wrapper gives "3", and ValInt turns that into
                // index 3 into _queryItem.filter.items. That item's field name is returned as a
                // column reference instead of a literal.
                if (value.Contains("{@@"))
                {
                    if (Filter.NamedFilterResolver(_queryItem, filterItem, ref value, false, false, false) == false)
                    {
                        // A failed resolution returns the bare text "???" as the SQL fragment
                        // rather than throwing.
                        return "???";
                    }
                    int fIntdxValue;
                    fIntdxValue = galrarix.Library.Data.ValInt(value.Replace("[@FilterColumn=", "").Replace("]", ""));
                    ItemDetails iDetails = this._queryItem.filter.items[fIntdxValue].details as ItemDetails;
                    // The referenced filter item may carry details that are not ItemDetails. In
                    // that case there is no field to name, so "???" is returned.
                    if (iDetails == null)
                    {
                        return "???";
                    }
                    else
                    {
                        string raw;
                        // raw starts as the plain SQL column name. BuildSqlFieldAlais then
                        // rewrites it by ref using the referenced item's details.
                        raw = iDetails.field.sql.name;
                        this.BuildSqlFieldAlais(ref raw, iDetails);
                        return raw;
                    }
                }
                else
                {
                    // In the single "{@" form the resolver's result flag is ignored. An unresolved
                    // reference leaves value as it was, and grooming continues with that text.
                    Filter.NamedFilterResolver(this._queryItem, filterItem, ref value, false, false, false);
                }
            }

            // Values starting with "{=" and containing "}" go through _resolver.Parse. Any
            // exception is swallowed, so an unparsable token passes on unchanged and is later
            // quoted or converted like plain text.
            if (value.StartsWith("{=") && value.Contains("}"))
            {
                try
                {
                    this._resolver.Parse(ref value);
                }
                catch
                {
                }
            }
            // Handles "_Expression(...)" values by evaluating the inner text with _evaluator.
            if (value.StartsWith("_Expression("))
            {
                // Takes everything after the prefix and trims trailing white space. For
                // "_Expression(1+2) " this gives "1+2)".
                string expression = value.Substring("_Expression(".Length).TrimEnd();
                // MidZ keeps Length-1 characters from position 0, which removes the closing
                // parenthesis. "1+2)" becomes "1+2".
                expression = expression.MidZ(0, expression.Length - 1 - 0);
                // Clears the shared evaluation result so the evaluator starts without a result
                // left over from an earlier call.
                this._evalSharedObjects.result = null;
                try
                {
                    _evalResult = this._evaluator.Parse(expression);
                    // The formatted result replaces value and is also stored in unresolvedValue.
                    // The Decimal and Currency branch later prefers that stored text. If
                    // evaluation throws, both keep their earlier contents.
                    value = _evalResult.value.FormatObject();
                    filterItem.items[valueIndex].unresolvedValue = value;
                }
                catch
                {
                }
            }
            // A second resolver pass, placed after evaluation, resolves an expression result that
            // is itself a "{=...}" token.
            if (value.StartsWith("{=") && value.Contains("}"))
            {
                try
                {
                    this._resolver.Parse(ref value);
                }
                catch
                {
                }
            }
            // Upper-casing happens after every resolution step, so resolved and evaluated text is
            // upper-cased too. ToUpper without arguments uses the current culture.
            if (filterItem.attributes.ignorCase == true)
            {
                value = value.ToUpper();
            }
            // A direct cast, so details of another type throw InvalidCastException here.
            // datatypeBackup starts as the column's SQL type and drives the final switch. The
            // calculated-function mapping or the None handling below can replace it.
            ItemDetails iDetails1 = (ItemDetails)filterItem.details;
            Field.SqlDataType datatypeBackup = iDetails1.field.sql.dataType;
            int intValue;
            // Period route. It is taken when the item or its field has the Period calculated type,
            // and every path through it returns, so none of the later branches run for periods.
            if (filterItem._dataType == Field.CalDataType.Period || (iDetails1 != null && iDetails1.field.dataType == Field.CalDataType.Period))
            {
                // Product overrides for periods are applied only when main query details exist and
                // productCustomPeriodSet is still false.
                if(this._queryMainDetails!=null)
                {
                    if(this._resolverPeriods.productCustomPeriodSet==false)
                    {
                        this._resolverPeriods.ProductOverridesSet(this._queryItem, this._queryMainDetails.product, this._resolver, iDetails1);
                    }
                }
                // For >= and >, a "|" list collapses to its smallest valid period. 9999001 is the
                // starting value, and if no entry passes IsPeriod the list text is left as it is.
                // For example, entries whose ValPeriod values are 5 and 3 plus one invalid entry
                // give "3".
                if (filterItem.op == FilterOperator.GreaterEqual || filterItem.op == FilterOperator.Greater)
                {
                    if (value.Contains("|"))
                    {
                        string[] periodList;
                        periodList = value.Split(new char[]{'|'});
                        int lowest = 9999001;
                        foreach (string period in periodList)
                        {
                            if (galrarix.Library.Data.IsPeriod(period) == true)
                            {
                                if (galrarix.Library.Data.ValPeriod(period) < lowest)
                                {
                                    lowest = galrarix.Library.Data.ValPeriod(period);
                                }
                            }
                        }
                        if (lowest != 9999001)
                        {
                            value = lowest.ToString();
                        }
                    }
                }
                // Mirror rule for <= and <: the largest valid period wins, starting from -1. A
                // list with no valid entry is left unchanged.
                if (filterItem.op == FilterOperator.LessEqual || filterItem.op == FilterOperator.Less)
                {
                    if (value.Contains("|"))
                    {
                        string[] periodList;
                        periodList = value.Split(new char[]{'|'});
                        int highestest = -1;
                        foreach (string period in periodList)
                        {
                            if (galrarix.Library.Data.IsPeriod(period) == true)
                            {
                                if (galrarix.Library.Data.ValPeriod(period) > highestest)
                                {
                                    highestest = galrarix.Library.Data.ValPeriod(period);
                                }
                            }
                        }
                        if (highestest != -1)
                        {
                            value = highestest.ToString();
                        }
                    }
                }
                // For In and NotIn, text holding "_" or "%" is returned quoted at once, without
                // period calculation, so the pattern characters reach the SQL untouched.
                if (filterItem.op == FilterOperator.In || filterItem.op == FilterOperator.NotIn)
                {
                    if (value.Contains("_") || value.Contains("%"))
                    {
                        return galrarix.Library.Data.QuoteProtect(value, "'");
                    }
                }
                // For every operator except = and <>, only the text before the first comma is
                // used, so "P1,P2" becomes "P1". Equality keeps the full text for the period
                // resolver.
                if (filterItem.op != FilterOperator.Equal && filterItem.op != FilterOperator.NotEqual)
                {
                    if (value.Contains(","))
                    {
                        value = value.MidZ(0, value.IndexOf(","));
                    }
                }
                // The financial-year start month taken from the filter attributes is set on the
                // period resolver before Calculate runs on the value with the builder's culture
                // code.
                this._resolverPeriods._overridePeriodStartMonthFilterDefault = filterItem.attributes.PeriodCustomFormatFinYearStartGet();
                this._resolverPeriods.Calculate(value, this._cultureCode);

                // The period result is padded to seven digits. A result of 202301 becomes
                // "0202301". This padded text is stored in unresolvedValue and is what
                // ValPeriodSQL receives.
                value = string.Format("{0:0000000}", this._resolverPeriods.result);
                filterItem.items[valueIndex].unresolvedValue = value;

                // For Integer, Decimal and Currency columns ValPeriodSQL gets false as its first
                // argument; every other column type gets true. The column length and comment are
                // passed through as well.
                if (iDetails1.field.sql.dataType == Field.SqlDataType.Integer || iDetails1.field.sql.dataType == Field.SqlDataType.Decimal || iDetails1.field.sql.dataType == Field.SqlDataType.Currency)
                {
                    return galrarix.Library.Data.ValPeriodSQL(false, filterItem.items[valueIndex].unresolvedValue, iDetails1.field.sql.length, iDetails1.field.comment);
                }
                else
                {
                    return galrarix.Library.Data.ValPeriodSQL(true, filterItem.items[valueIndex].unresolvedValue, iDetails1.field.sql.length, iDetails1.field.comment);
                }
            }
            else if (filterItem.attributes.GetCalFunction() != FilterCalcFunc.None)
            {
                switch (filterItem._dataType)
                {
                    case Field.CalDataType.Integer:
                        datatypeBackup = Field.SqlDataType.Integer;
                        break;
                    case Field.CalDataType.Currency:
                        datatypeBackup = Field.SqlDataType.Currency;
                        break;
                    case Field.CalDataType.Boolean:
                        datatypeBackup = Field.SqlDataType.Boolean;
                        break;
                    case Field.CalDataType.Decimal:
                        datatypeBackup = Field.SqlDataType.Decimal;
                        break;
                    case Field.CalDataType.Date:
                        datatypeBackup = Field.SqlDataType.Date;
                        break;
                    case Field.CalDataType.DateTime:
                        datatypeBackup = Field.SqlDataType.DateTime;
                        break;
                    case Field.CalDataType.DateTimeUtc:
                        // DateTimeUtc results are formatted like DateTime. Any calculated type not
                        // listed falls to VarChar and is quoted as text.
                        datatypeBackup = Field.SqlDataType.DateTime;
                        break;
                    default:
                        datatypeBackup = Field.SqlDataType.VarChar;
                        break;
                }

                // Each case either returns SQL text at once or leaves a converted value and
                // breaks, which carries it on to the data-type switch below. TimePart and HourPart
                // always return; None and the date-part cases can fall through.
                FilterCalcFunc calFunc = filterItem.attributes.GetCalFunction();
                switch (calFunc)
                {
                    case FilterCalcFunc.None:
                        break;
                    case FilterCalcFunc.SubString:
                        // Marker values become null tests here instead of literals.
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        else if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }
                        else
                        {
                            int start, finish;

                            // GetCalFuncSubStringParms fills the start and finish values. value is
                            // then cut to its first finish characters, so finish 3 turns "ABCDE"
                            // into "ABC".
                            filterItem.attributes.GetCalFuncSubStringParms(out start, out finish);
                            value = value.MidZ(0, finish);
                        }

                        break;

                    case FilterCalcFunc.DateYear:
                        // A value starting with "DATE" in any case is computed by the date
                        // resolver. The year is then read from the result, formatted back into
                        // text through Strings.FormatObject.
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode,false);
                            intValue = galrarix.Library.Data.ValYear(Strings.FormatObject(this._resolverDates.result, false), this._cultureCode);
                            value = intValue.ToString();
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            // "!!!" returns a fixed year literal at once, skipping the data-type
                            // switch.
                            if (value.Equals("!!!"))
                            {
                                return "2400";
                            }
                            // Only text that IsYear accepts is normalised through ValYear. Other
                            // text passes unchanged to the data-type switch.
                            if (galrarix.Library.Data.IsYear(value, true, this._cultureCode) == true)
                            {
                                intValue = galrarix.Library.Data.ValYear(value, true, this._cultureCode);
                                value = intValue.ToString();
                            }
                        }


                        break;

                    case FilterCalcFunc.DateYearQuarter:
                        // Same pattern for year-quarter. ValYearQuarter returns text, not a
                        // number, so value is assigned directly.
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            value = galrarix.Library.Data.ValYearQuarter(Strings.FormatObject(this._resolverDates.result, false), this._cultureCode);
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed year/quarter literal without quoting or
                                // further formatting.
                                return "2400/01";
                            }
                            // Valid year-quarter text is normalised. Anything else goes on as
                            // typed to the data-type switch.
                            if (galrarix.Library.Data.IsYearQuarter(value, this._cultureCode) == true)
                            {
                                value = galrarix.Library.Data.ValYearQuarter(value, this._cultureCode);
                            }
                        }


                        break;

                    case FilterCalcFunc.DateYearMonth:
                        // Year-month follows the year-quarter pattern: a "DATE" value is resolved,
                        // then text is produced by ValYearMonth.
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            value = galrarix.Library.Data.ValYearMonth(Strings.FormatObject(this._resolverDates.result, false), this._cultureCode);
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed year/month literal as is.
                                return "2400/12";
                            }
                            // Only text that IsYearMonth accepts is normalised. Other text falls
                            // through unchanged.
                            if (galrarix.Library.Data.IsYearMonth(value, true, this._cultureCode) == true)
                            {
                                value = galrarix.Library.Data.ValYearMonth(value, true, this._cultureCode);
                            }
                        }


                        break;

                    case FilterCalcFunc.DateQuarter:
                        // Quarter number from a resolved "DATE" value, produced through the
                        // formatted date text.
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            intValue = galrarix.Library.Data.ValQuarter(Strings.FormatObject(this._resolverDates.result, false), this._cultureCode);
                            value = intValue.ToString();
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed quarter literal.
                                return "9";
                            }
                            // Valid quarter text becomes its number. Other text is left for the
                            // data-type switch.
                            if (galrarix.Library.Data.IsQuarter(value, this._cultureCode) == true)
                            {
                                intValue = galrarix.Library.Data.ValQuarter(value, this._cultureCode);
                                value = intValue.ToString();
                            }
                        }


                        break;

                    case FilterCalcFunc.DateMonth:
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            // The month is taken straight from the resolver's DateTime result, not
                            // from formatted text as in the other date-part cases.
                            intValue = this._resolverDates.result.Month;
                            value = intValue.ToString();
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed month literal.
                                return "99";
                            }
                            // Valid month text is converted through ValMonth with the culture
                            // code, so month words the culture accepts become numbers.
                            if (galrarix.Library.Data.IsMonth(value, this._cultureCode) == true)
                            {
                                intValue = galrarix.Library.Data.ValMonth(value, this._cultureCode);
                                value = intValue.ToString();
                            }
                        }


                        break;

                    case FilterCalcFunc.DateWeek:
                        // Week number from a resolved "DATE" value via ValWeek on the formatted
                        // date.
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            intValue = galrarix.Library.Data.ValWeek(Strings.FormatObject(this._resolverDates.result, false), this._cultureCode);
                            value = intValue.ToString();
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed week literal.
                                return "999";
                            }
                            // Valid week text is normalised to its number. Other text passes
                            // through.
                            if (galrarix.Library.Data.IsWeek(value, this._cultureCode) == true)
                            {
                                intValue = galrarix.Library.Data.ValWeek(value, this._cultureCode);
                                value = intValue.ToString();
                            }
                        }


                        break;

                    case FilterCalcFunc.DateWeekDay:
                        // Day-of-week number from a resolved "DATE" value, via ValDayOfWeek with
                        // the culture code.
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            intValue = galrarix.Library.Data.ValDayOfWeek(Strings.FormatObject(this._resolverDates.result, false), this._cultureCode);
                            value = intValue.ToString();
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed day-of-week literal.
                                return "999";
                            }
                            // Valid day-of-week text becomes its number. Other text passes through
                            // unchanged.
                            if (galrarix.Library.Data.IsDayOfWeek(value, this._cultureCode) == true)
                            {
                                intValue = galrarix.Library.Data.ValDayOfWeek(value, this._cultureCode);
                                value = intValue.ToString();
                            }
                        }


                        break;

                    case FilterCalcFunc.DateDay:
                        // Day-of-month from a resolved "DATE" value.
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            intValue = galrarix.Library.Data.ValDayOfMonth(Strings.FormatObject(this._resolverDates.result, false), this._cultureCode);
                            value = intValue.ToString();
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed day-of-month literal.
                                return "999";
                            }
                            // Valid day-of-month text is normalised. Other text passes through.
                            if (galrarix.Library.Data.IsDayOfMonth(value, this._cultureCode) == true)
                            {
                                intValue = galrarix.Library.Data.ValDayOfMonth(value, this._cultureCode);
                                value = intValue.ToString();
                            }
                        }


                        break;

                    case FilterCalcFunc.DateDayOfYear:
                        // Day-of-year from a resolved "DATE" value.
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            intValue = galrarix.Library.Data.ValDayOfYear(Strings.FormatObject(this._resolverDates.result, false), this._cultureCode);
                            value = intValue.ToString();
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed day-of-year literal.
                                return "999";
                            }
                            // Valid day-of-year text becomes its number. Other text passes
                            // through.
                            if (galrarix.Library.Data.IsDayOfYear(value, this._cultureCode) == true)
                            {
                                intValue = galrarix.Library.Data.ValDayOfYear(value, this._cultureCode);
                                value = intValue.ToString();
                            }
                        }


                        break;

                    // Time-of-day comparison. A "DATE" value is not resolved here: the current
                    // time is taken instead.
                    case FilterCalcFunc.TimePart:
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.result = DateTime.Now;
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" also sets the current time, but the output below replaces
                                // it with a fixed time string.
                                this._resolverDates.result = DateTime.Now;
                            }
                            else
                            {
                                // Any other text is parsed as a date-time with the culture code.
                                this._resolverDates.result = galrarix.Library.Data.ValDateTime(value, true, this._cultureCode);
                            }
                        }
                        // For DateTime and DateTimeUTC columns the time is moved to UTC before
                        // formatting. ToUniversalTime leaves a value of Utc kind as it is.
                        if(iDetails1.field.sql.dataType== Field.SqlDataType.DateTime || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeUTC)
                        {
                            this._resolverDates.result = this._resolverDates.result.ToUniversalTime();
                        }

                        // An upper bound reaches the end of the precision the value was given in.
                        // 14:00:00 becomes "14:59:59.999", 14:30:00 becomes "14:30:59.999", and
                        // 14:30:15 becomes "14:30:15.999".
                        if (useAsToValue == true)
                        {
                            if (value.Equals("!!!"))
                            {
                                value = "00:00:01.001";
                            }
                            else if (this._resolverDates.result.Minute == 0 && this._resolverDates.result.Second == 0)
                            {
                                value = string.Format("{0:HH:59:59.999}", this._resolverDates.result);
                            }
                            else if (this._resolverDates.result.Second == 0)
                            {
                                value = string.Format("{0:HH:mm:59.999}", this._resolverDates.result);
                            }
                            else
                            {
                                value = string.Format("{0:HH:mm:ss.999}", this._resolverDates.result);
                            }
                        }
                        else
                        {
                            // A lower bound is written to whole seconds, so 14:30:15 gives
                            // "14:30:15".
                            if (value.Equals("!!!"))
                            {
                                value = "00:00:01.001";
                            }
                            else
                            {
                                value = string.Format("{0:HH:mm:ss}", this._resolverDates.result);
                            }

                        }

                        // Time text is always returned quoted and never reaches the data-type
                        // switch.
                        return galrarix.Library.Data.QuoteProtect(value, "'");

                    case FilterCalcFunc.HourPart:
                        // Text of at most two characters after trimming is taken as an hour number
                        // and zero-padded: "7" gives "07", quoted as "'07'" on MsAccess. Longer
                        // text is parsed as a time below.
                        if (value.Trim().Length <= 2)
                        {
                            switch (this._platform)
                            {
                                case galrarix.Connection.Platform.MsAccess:
                                    return galrarix.Library.Data.QuoteProtect(string.Format("{0:00}", galrarix.Library.Data.ValInt(value)), "'");
                                default:
                                    return string.Format("{0:00}", galrarix.Library.Data.ValInt(value));
                            }
                            
                        }

                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            // A "DATE" value uses the current time rather than the date resolver.
                            this._resolverDates.result = DateTime.Now;
                        }
                        else
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                            if (value.Equals("!!!"))
                            {
                                // "!!!" returns a fixed hour literal.
                                return "99";
                            }
                            // Other text is parsed as a date-time, converted to UTC for DateTime
                            // and DateTimeUTC columns, and its two-digit hour taken.
                            this._resolverDates.result = galrarix.Library.Data.ValDateTime(value, true, this._cultureCode);
                        }
                        if (iDetails1.field.sql.dataType == Field.SqlDataType.DateTime || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeUTC)
                        {
                            this._resolverDates.result = this._resolverDates.result.ToUniversalTime();
                        }

                        value = string.Format("{0:HH}", this._resolverDates.result);
                        // Only MsAccess gets the hour quoted; other platforms get the bare two
                        // digits.
                        switch (this._platform)
                        {
                            case galrarix.Connection.Platform.MsAccess:
                                return galrarix.Library.Data.QuoteProtect(value, "'");
                            default:
                                return value;
                        }
                }
            }
            // A column with SQL type None gets a type from the item's base calculated type. The
            // String base, and any unlisted base, is quoted at once with a warning comment in the
            // SQL text. Number, Date and Time choose Decimal, DateTime and Time for the switch
            // below.
            if (datatypeBackup == Field.SqlDataType.None)
            {
                if (value.Equals("<null>"))
                {
                    return " Is NUll /*Warning SQL type is None*/";
                }
                if (value.Equals("!<null>"))
                {
                    return " Is NOT NUll";
                }
                switch (Filter.GetDataTypeBase(filterItem))
                {
                    case Field.CalDataTypeBase.None:
                        // A None base leaves datatypeBackup as None, which reaches the "'???'"
                        // case at the end of the switch.
                        break;
                    case Field.CalDataTypeBase.String:
                        return galrarix.Library.Data.QuoteProtect(value, "'") + " /*Warning SQL type is None*/";
                    case Field.CalDataTypeBase.Number:
                        datatypeBackup = Field.SqlDataType.Decimal;
                        break;
                    case Field.CalDataTypeBase.Date:
                        datatypeBackup = Field.SqlDataType.DateTime;
                        break;
                    case Field.CalDataTypeBase.Time:
                        datatypeBackup = Field.SqlDataType.Time;
                        break;
                    default:
                        return galrarix.Library.Data.QuoteProtect(value, "'") + " /*Warning SQL type is None*/";
                }


            }

            // Final formatting, by the effective type chosen above rather than always the column's
            // own type.
            switch (datatypeBackup)
            {
                case Field.SqlDataType.Char:
                    // Marker checks run only for text ending in ">", so ordinary values skip them
                    // and go straight to quoting.
                    if (value.EndsWith(">"))
                    {
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }
                        if (value.Equals("<blank>"))
                        {
                            // "<blank>" becomes a one-space literal on MsAccess and an empty
                            // literal elsewhere. "<!>" is a one-space literal on every platform.
                            switch (this._platform)
                            {
                                case galrarix.Connection.Platform.MsAccess:
                                    return "' '";
                                default:
                                    return "''";
                            }
                        }
                        if (value.Equals("<!>"))
                        {
                            return "' '";
                        }

                    }
                    // Anything else is returned as a single-quoted literal built by QuoteProtect.
                    return galrarix.Library.Data.QuoteProtect(value, "'");
                case Field.SqlDataType.VarChar:
                    if (value.EndsWith(">"))
                    {
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }

                        // For VarChar, "!<blank>" gives the same blank literal as "<blank>". Char
                        // and Text only test "<blank>".
                        if (value.Equals("<blank>") || value.Equals("!<blank>"))
                        {
                            switch (this._platform)
                            {
                                case galrarix.Connection.Platform.MsAccess:
                                    return "' '";
                                default:
                                    return "''";
                            }
                        }
                        if (value.Equals("<!>"))
                        {
                            return "' '";
                        }
                    }
                    // When a Unicode prefix is active, varchar and char columns drop it for values
                    // made only of characters up to 127. "abc" gives a plain quoted literal, while
                    // "café" keeps the prefix because é is above 127.
                    if(this._sqlUnicodeN.Length>0)
                    {
                        if(iDetails1 != null && value.Length>0 && iDetails1.field!=null)
                        {
                            if (iDetails1.field.sql.orginal.dataType.StartsWith("varchar", StringComparison.OrdinalIgnoreCase) || iDetails1.field.sql.orginal.dataType.StartsWith("char", StringComparison.OrdinalIgnoreCase))
                            {
                                if(value.Any(c=>c>127)==false)
                                {
                                    return galrarix.Library.Data.QuoteProtect(value, "'");
                                }
                            }
                        }
                    }

                    // Otherwise the prefix, which may have been cleared to empty, goes in front of
                    // the quoted literal.
                    return this._sqlUnicodeN + galrarix.Library.Data.QuoteProtect(value, "'");
                case Field.SqlDataType.Text:
                    if (value.EndsWith(">"))
                    {
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }
                        if (value.Equals("<blank>"))
                        {
                            switch (this._platform)
                            {
                                case galrarix.Connection.Platform.MsAccess:
                                    return "' '";
                                default:
                                    return "''";
                            }
                        }
                    }
                    // Text columns always get the prefix; there is no ASCII shortcut here.
                    return this._sqlUnicodeN + galrarix.Library.Data.QuoteProtect(value, "'");
                case Field.SqlDataType.Integer:
                    // "!!!" on an Integer column returns a fixed number chosen by the column's
                    // original type name. tinyint and byte get one value, smallint another, and
                    // every other type, or a missing field, the default.
                    if (value.Equals("!!!"))
                    {
                        if (iDetails1.field != null)
                        {
                            switch (iDetails1.field.sql.orginal.dataType.ToLower())
                            {
                                case "tinyint":
                                case "byte":
                                    return "255";
                                    
                                case "smallint":
                                    return "-32768";
                                default:
                                    return "-161803398";
                            }
                        }
                        else
                        {
                            return "-161803398";
                        }

                    }
                    // For yes/no validated fields, the lower-cased value is matched against a word
                    // list, and a match returns "1". Everything else returns "0", including
                    // unknown words: "Oui" gives "1", "maybe" gives "0".
                    if (iDetails1.field.behaviour.filter.validationMethod == FilterValidationMethod.BooleanYesNo)
                    {
                        switch (value.ToLower())
                        {
                            case "yes":
                            case "si":
                            case "sí":
                            case "sim":
                            case "ja":
                            case "jå":
                            case "oui":
                            case "はい":
                            case "是":
                            case "y":
                            case "s":
                            case "j":
                            case "o":
                            case "true":
                            case "-1":
                            case "1":
                            case "on":
                            case "enabled":
                            case "active":
                            case "да":
                            case "kyllä":
                                return "1";

                            case "no":
                            case "n":
                            case "false":
                                return "0";
                            default:
                                return "0";
                        }
                    }
                    // Boolean fields stored as integers keep values that start with 0, 1, -1 or
                    // "<null>", so "10" is kept because it starts with "1". Other text becomes "1"
                    // or "0" through IsYes and continues to the numeric formatting below.
                    if(iDetails1.field.dataType == Field.CalDataType.Boolean)
                    {
                        if(value.StartsWith("0")==false && value.StartsWith("1") == false && value.StartsWith("-1") == false && value.StartsWith("<null>") == false)
                        {
                            if(galrarix.Library.Data.IsYes(value)==true)
                            {
                                value = "1";
                            }
                            else
                            {
                                value = "0";
                            }
                        }
                    }
                    // For In and NotIn lists the number is returned quoted. Empty text gives
                    // "'0'", and text with "_" or "%" is quoted as is.
                    if (filterItem.op == FilterOperator.In || filterItem.op == FilterOperator.NotIn)
                    {
                        if (value.Length == 0)
                        {
                            return "'0'";
                        }
                        if (value.Contains("_") || value.Contains("%"))
                        {
                            return galrarix.Library.Data.QuoteProtect(value, "'");
                        }
                        return "'" + Strings.SqlNumberGroom(value) + "'";
                    }
                    else
                    {
                        // Outside lists, empty text gives "0". "<ALL>" is returned bare for the
                        // caller to handle, and the null markers give null tests.
                        if (value.Length == 0)
                        {
                            return "0";
                        }
                        if (value.Equals("<ALL>"))
                        {
                            return value;
                        }

                        if (value.EndsWith(">"))
                        {
                            if (value.Equals("<null>"))
                            {
                                return " Is NUll";
                            }
                            if (value.Equals("!<null>"))
                            {
                                return " Is NOT NUll";
                            }
                        }
                        // Value-list fields may hold several numbers. Each token between "," or
                        // "|" is trimmed and groomed, and the separators are kept as they were.
                        // "1, 2|3" gives "1,2|3", while empty or blank tokens are copied
                        // unchanged.
                        if (iDetails1.field.behaviour.filter.validationMethod == FilterValidationMethod.ValueList)
                        {
                            if (value.Contains(",") || value.Contains("|"))
                            {
                                StringBuilder numberList = new StringBuilder();
                                int tokenStart = 0;
                                // The loop runs one step past the last character so the final
                                // token is flushed. A separator is appended only when i is still
                                // inside the string.
                                for (int i = 0; i <= value.Length; i++)
                                {
                                    if (i == value.Length || value[i] == ',' || value[i] == '|')
                                    {
                                        string token = value.Substring(tokenStart, i - tokenStart);
                                        numberList.Append(token.Trim().Length == 0 ? token : Strings.SqlNumberGroom(token.Trim()));
                                        if (i < value.Length)
                                        {
                                            numberList.Append(value[i]);
                                        }
                                        tokenStart = i + 1;
                                    }
                                }
                                return numberList.ToString();
                            }
                        }

                        // A single number is normalised by SqlNumberGroom and returned unquoted.
                        return Strings.SqlNumberGroom(value);
                    }
                case Field.SqlDataType.Decimal:
                case Field.SqlDataType.Currency:
                    // Decimal and Currency prefer the stored unresolvedValue when it is non-empty
                    // and holds no "<", ">" or "=". This picks up an _Expression result written
                    // earlier in this call or text left by an earlier call.
                    if (filterItem.items[valueIndex].unresolvedValue != null && filterItem.items[valueIndex].unresolvedValue.Length > 0 && filterItem.items[valueIndex].unresolvedValue.Contains("<") == false && filterItem.items[valueIndex].unresolvedValue.Contains(">") == false && filterItem.items[valueIndex].unresolvedValue.Contains("=") == false)
                    {
                        value = filterItem.items[valueIndex].unresolvedValue;
                    }
                    // List operators get the same quoting rules as Integer: "'0'" for empty text,
                    // raw quoting for "_" or "%" patterns, otherwise a quoted groomed number.
                    if (filterItem.op == FilterOperator.In || filterItem.op == FilterOperator.NotIn)
                    {
                        if (value.Length == 0)
                        {
                            return "'0'";
                        }
                        if (value.Contains("_") || value.Contains("%"))
                        {
                            return galrarix.Library.Data.QuoteProtect(value, "'");
                        }
                        return "'" + Strings.SqlNumberGroom(value) + "'";
                    }
                    if (value.Length == 0)
                    {
                        return "0";
                    }
                    if (value.Equals("!!!"))
                    {
                        // "!!!" returns a fixed decimal literal.
                        return "1618.161803";
                    }
                    if (value.EndsWith(">"))
                    {
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }
                    }
                    // Anything else is a groomed number without quotes.
                    return Strings.SqlNumberGroom(value);
                case Field.SqlDataType.Boolean:
                    // Boolean columns match the same word list as the yes/no Integer case. Unknown
                    // text, including markers, gives "0".
                    switch (value.ToLower())
                    {
                        case "yes":
                        case "si":
                        case "sí":
                        case "sim":
                        case "ja":
                        case "jå":
                        case "oui":
                        case "はい":
                        case "是":
                        case "y":
                        case "s":
                        case "j":
                        case "o":
                        case "true":
                        case "-1":
                        case "1":
                        case "on":
                        case "enabled":
                        case "active":
                        case "да":
                        case "kyllä":
                            return "1";

                        case "no":
                        case "n":
                        case "false":
                            return "0";
                        default:
                            return "0";
                    }
                case Field.SqlDataType.Date:
                    // Date-only column: null markers first, then raw quoting for wildcard list
                    // values.
                    if (value.EndsWith(">"))
                    {
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }
                    }

                    if (filterItem.op == FilterOperator.In || filterItem.op == FilterOperator.NotIn)
                    {
                        if (value.Contains("_") || value.Contains("%"))
                        {
                            return galrarix.Library.Data.QuoteProtect(value, "'");
                        }
                    }

                    // When the field's calculated type is DateTime or Time, the column is compared
                    // by time of day. Time text is built with the same end-of-precision rounding
                    // for upper bounds used in the TimePart case, then returned quoted.
                    if (iDetails1.field.dataType == Field.CalDataType.DateTime || iDetails1.field.dataType == Field.CalDataType.Time)
                    {
                        if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            this._resolverDates.Calculate(value, true, this._cultureCode, false);
                        }
                        else
                        {
                            this._resolverDates.result = galrarix.Library.Data.ValDateTime(value, true, this._cultureCode);
                        }
                        if (iDetails1.field.sql.dataType == Field.SqlDataType.DateTime || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeUTC)
                        {
                            this._resolverDates.result = this._resolverDates.result.ToUniversalTime();
                        }
                        if (useAsToValue == true)
                        {
                            if (this._resolverDates.result.Minute == 0 && this._resolverDates.result.Second == 0)
                            {
                                value = string.Format("{0:HH:59:59.999}", this._resolverDates.result);
                            }
                            else if (this._resolverDates.result.Second == 0)
                            {
                                value = string.Format("{0:HH:mm:59.999}", this._resolverDates.result);
                            }
                            else
                            {
                                value = string.Format("{0:HH:mm:ss.999}", this._resolverDates.result);
                            }
                        }
                        else
                        {
                            value = string.Format("{0:HH:mm:ss}", this._resolverDates.result);
                        }
                        return galrarix.Library.Data.QuoteProtect(value, "'");
                    }

                    // The date is resolved without the time flag and written as yyyy-MM-dd into
                    // unresolvedValue, then wrapped in single quotes.
                    this._resolverDates.Calculate(value, false, this._cultureCode, false);
                    filterItem.items[valueIndex].unresolvedValue = string.Format("{0:yyyy-MM-dd}", this._resolverDates.result);
                    value = "'" + filterItem.items[valueIndex].unresolvedValue + "'";
                    // MsAccess drops the dashes, so a quoted yyyy-MM-dd date becomes a quoted
                    // yyyyMMdd date before the conversion syntax is applied.
                    if (this._platform == galrarix.Connection.Platform.MsAccess || this._platform == galrarix.Connection.Platform.MsAccess)
                    {
                        value = value.Replace("-", "");
                    }

                    // BuildSyntax wraps value by ref in the platform's convert-to-date form, keyed
                    // by datatypeBackup.
                    BuildSyntax(Builder.Syntax.ConvertToDate, ref value, datatypeBackup);

                    if (this._platform == galrarix.Connection.Platform.Other)
                    {
                        if (this.IsPlatformCode("Teradata"))
                        {
                            // For columns whose original type starts with "period(" under this
                            // platform code, the surrounding quotes are removed and a range
                            // literal is built. An upper bound opens a range to the far end; a
                            // lower bound covers a single day.
                            if (iDetails1.field.sql.orginal.dataType.StartsWith("period(", StringComparison.OrdinalIgnoreCase))
                            {
                                if (value.StartsWith("'") && value.EndsWith("'"))
                                {
                                    value = value.MidZ(1, value.Length - 2);
                                }
                                if(useAsToValue==true)
                                {
                                    value = "'(" + value + ", 9999-12-31)'";
                                }
                                else
                                {
                                    // A lower bound D becomes the range from D to the next day,
                                    // the second date written as yyyy-MM-dd.
                                    DateTime temp = galrarix.Library.Data.ValDateTime(value);
                                    DateTime temp2 = temp.AddDays(1);
                                    value = "'(" + value + ", " + temp2.ToString("yyyy-MM-dd") + ")'";
                                }
                            }
                           
                        }
                        else if (this.IsPlatformCode("Excel") || this.IsPlatformCode("CSV"))
                        {
                            //'2025-12-04' == #2025-12-04# or #2025-12-04 00:00:00#
                            value = value.Replace("'", "#");
                        }
                        else if (this.IsPlatformCode("FoxPro"))
                        {
                            //2025-12-04' == {^2025-12-04}
                            value = Strings.ReplaceFirst(value, "'", "{^");
                            value = value.Replace("'", "}");
                        }
                    }
                    else if (this._platform == galrarix.Connection.Platform.MsAccess)
                    {
                        if (this._queryMainDetails != null)
                        {
                            if (this._queryMainDetails.connDetails != null)
                            {
                                // With the ACE.OLEDB provider, quotes become "#". An upper bound
                                // without a time gets one: "#D#" becomes "#D##" and then "#D
                                // 23:59:59#".
                                if (this._queryMainDetails.connDetails.connectionString.Contains("ACE.OLEDB"))
                                {
                                    value = value.Replace("'", "#");
                                    if (useAsToValue == true && value.Contains(":") == false)
                                    {
                                        value += "#";
                                        value = value.Replace("##", " 23:59:59#");
                                    }
                                }
                            }
                        }
                    }

                    return value;
                case Field.SqlDataType.DateTime:
                case Field.SqlDataType.DateTimeSmall:
                case Field.SqlDataType.DateTimeUTC:

                    // Date-time columns: null markers and wildcard list values are handled before
                    // the value is read as a time, a date or a date-time, depending on the field's
                    // calculated type.
                    if (value.EndsWith(">"))
                    {
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }
                    }

                    if (filterItem.op == FilterOperator.In || filterItem.op == FilterOperator.NotIn)
                    {
                        if (value.Contains("_") || value.Contains("%"))
                        {
                            return galrarix.Library.Data.QuoteProtect(value, "'");
                        }
                    }

                    switch (iDetails1.field.dataType)
                    {

                        case Field.CalDataType.Time:

                            // For ordering operators only the text before the first comma is used,
                            // as in the period route.
                            if (filterItem.op != FilterOperator.Equal && filterItem.op != FilterOperator.NotEqual)
                            {
                                if (value.Contains(","))
                                {
                                    value = value.MidZ(0, value.IndexOf(","));
                                }
                            }

                            // "!!!" returns fixed time literals, which differ between upper and
                            // lower bounds.
                            if (value.Equals("!!!"))
                            {
                                if(useAsToValue==true)
                                {
                                     return "00:00:00.991";
                                }
                                else
                                {     
                                     return "00:00:01";
                                }
                            }

                            // A "DATE" value is resolved with the time flag; other text is parsed
                            // directly. Both are moved to UTC for DateTime and DateTimeUTC
                            // columns.
                            if (value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                this._resolverDates.Calculate(value, true, this._cultureCode, false);
                            }
                            else
                            {
                                this._resolverDates.result = galrarix.Library.Data.ValDateTime(value, true, this._cultureCode);
                            }
                            if (iDetails1.field.sql.dataType == Field.SqlDataType.DateTime || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeUTC)
                            {
                                this._resolverDates.result = this._resolverDates.result.ToUniversalTime();
                            }
                            // Upper-bound rounding: 09:00:00 gives "09:59:59.999", 09:15:00 gives
                            // "09:15:59.999", and 09:15:20 gives "09:15:20.999". Lower bounds are
                            // written as HH:mm:ss.
                            if (useAsToValue == true)
                            {
                                if (this._resolverDates.result.Minute == 0 && this._resolverDates.result.Second == 0)
                                {
                                    value = string.Format("{0:HH:59:59.999}", this._resolverDates.result);
                                }
                                else if (this._resolverDates.result.Second == 0)
                                {
                                    value = string.Format("{0:HH:mm:59.999}", this._resolverDates.result);
                                }
                                else
                                {
                                    value = string.Format("{0:HH:mm:ss.999}", this._resolverDates.result);
                                }
                            }
                            else
                            {
                                value = string.Format("{0:HH:mm:ss}", this._resolverDates.result);
                            }


                            return galrarix.Library.Data.QuoteProtect(value, "'");
                        case Field.CalDataType.Date:
                            if (filterItem.op != FilterOperator.Equal && filterItem.op != FilterOperator.NotEqual)
                            {
                                if (value.Contains(","))
                                {
                                    value = value.MidZ(0, value.IndexOf(","));
                                }
                            }

                            // "!!!" is replaced by a fixed date literal and then handled like any
                            // other date.
                            if (value.Equals("!!!"))
                            {
                                value = "1901-01-01";
                            }
                            // Lower bounds ending in "23:59:59.998" or "23:59:10.000" lose that
                            // suffix. These are the end-of-day texts this method writes for upper
                            // bounds, so such a value is read as the bare day.
                            if(useAsToValue==false)
                            {
                                if (value.EndsWith("23:59:59.998") || value.EndsWith("23:59:10.000"))
                                {
                                    value = value.Replace("23:59:59.998", "");
                                    value = value.Replace("23:59:10.000", "");
                                }
                            }

                            // For >= and >, a "|" list collapses to its earliest valid date. Year
                            // 3000 is the starting value, and the list is left unchanged when
                            // nothing parses.
                            if (filterItem.op == FilterOperator.GreaterEqual || filterItem.op == FilterOperator.Greater)
                            {
                                if (value.Contains("|"))
                                {
                                    string[] dateList;
                                    dateList = value.Split(new char[] { '|' });
                                    DateTime lowest = new DateTime(3000, 1, 1);
                                    foreach (string date in dateList)
                                    {
                                        if (galrarix.Library.Data.IsDate(date, false) == true)
                                        {
                                            if (galrarix.Library.Data.ValDate(date) < lowest)
                                            {
                                                lowest = galrarix.Library.Data.ValDate(date);
                                            }
                                        }
                                    }
                                    if (lowest != new DateTime(3000, 1, 1))
                                    {
                                        value = lowest.FormatObject();
                                    }
                                }
                            }
                            // For <= and <, the latest valid date wins, starting from year 1000,
                            // and unparsable lists are left as they are.
                            if (filterItem.op == FilterOperator.LessEqual || filterItem.op == FilterOperator.Less)
                            {
                                if (value.Contains("|"))
                                {
                                    string[] dateList;
                                    dateList = value.Split(new char[] { '|' });
                                    DateTime highest = new DateTime(1000, 1, 1);
                                    foreach (string date in dateList)
                                    {
                                        if (galrarix.Library.Data.IsDate(date, false) == true)
                                        {
                                            if (galrarix.Library.Data.ValDate(date) > highest)
                                            {
                                                highest = galrarix.Library.Data.ValDate(date);
                                            }
                                        }
                                    }
                                    if (highest != new DateTime(1000, 1, 1))
                                    {
                                        value = highest.FormatObject();
                                    }
                                }
                            }


                            // The date is resolved without the time flag, then moved to UTC for
                            // DateTime and DateTimeUTC columns.
                            this._resolverDates.Calculate(value, false, this._cultureCode, false);
                            if (iDetails1.field.sql.dataType == Field.SqlDataType.DateTime || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeUTC)
                            {
                                this._resolverDates.result = this._resolverDates.result.ToUniversalTime();
                            }

                            // Widens the day by operator. Upper bounds of = or None, and every <=
                            // and >, move to 23:59:59.998 on the same day, so a day D 10:00 under
                            // <= becomes D 23:59:59.998. >= moves to midnight, and other operators
                            // keep the resolved time. Convert.ToDateTime parses the formatted text
                            // with the current culture.
                            switch (filterItem.op)
                            {
                                case FilterOperator.Equal:
                                case FilterOperator.NotEqual:
                                    if(useAsToValue==true)
                                    {
                                        this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd 23:59:59.998}", this._resolverDates.result));
                                    }
                                    break;
                                case FilterOperator.None:
                                    if (useAsToValue == true)
                                    {
                                        this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd 23:59:59.998}", this._resolverDates.result));
                                    }
                                    break;
                                case FilterOperator.LessEqual:
                                    this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd 23:59:59.998}", this._resolverDates.result));
                                    break;
                                case FilterOperator.GreaterEqual:
                                    this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd 00:00:00.000}", this._resolverDates.result));
                                    break;
                                case FilterOperator.Greater:
                                    this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd 23:59:59.998}", this._resolverDates.result));
                                    break;
                            }
                            break;
                        case Field.CalDataType.DateTime:
                        case Field.CalDataType.DateTimeUtc:

                            // Full date-time fields start like the Date case: comma cut for
                            // ordering operators, the fixed "!!!" date, suffix stripping for lower
                            // bounds, and earliest or latest selection from "|" lists using
                            // ValDateTime.
                            if (filterItem.op != FilterOperator.Equal && filterItem.op != FilterOperator.NotEqual)
                            {
                                if (value.Contains(","))
                                {
                                    value = value.MidZ(0, value.IndexOf(","));
                                }
                            }

                            if (value.Equals("!!!"))
                            {
                                value = "1901-01-01";
                            }
                            if (useAsToValue == false)
                            {
                                if (value.EndsWith("23:59:59.998") || value.EndsWith("23:59:10.000"))
                                {
                                    value = value.Replace("23:59:59.998", "");
                                    value = value.Replace("23:59:10.000", "");
                                }
                            }

                            if (filterItem.op == FilterOperator.GreaterEqual || filterItem.op == FilterOperator.Greater)
                            {
                                if (value.Contains("|"))
                                {
                                    string[] dateList;
                                    dateList = value.Split(new char[] { '|' });
                                    DateTime lowest = new DateTime(3000, 1, 1);
                                    foreach (string date in dateList)
                                    {
                                        if (galrarix.Library.Data.IsDate(date, false) == true)
                                        {
                                            if (galrarix.Library.Data.ValDateTime(date) < lowest)
                                            {
                                                lowest = galrarix.Library.Data.ValDateTime(date);
                                            }
                                        }
                                    }
                                    if (lowest != new DateTime(3000, 1, 1))
                                    {
                                        value = lowest.FormatObject();
                                    }
                                }
                            }
                            if (filterItem.op == FilterOperator.LessEqual || filterItem.op == FilterOperator.Less)
                            {
                                if (value.Contains("|"))
                                {
                                    string[] dateList;
                                    dateList = value.Split(new char[] { '|' });
                                    DateTime highest = new DateTime(1000, 1, 1);
                                    foreach (string date in dateList)
                                    {
                                        if (galrarix.Library.Data.IsDate(date, false) == true)
                                        {
                                            if (galrarix.Library.Data.ValDateTime(date) > highest)
                                            {
                                                highest = galrarix.Library.Data.ValDateTime(date);
                                            }
                                        }
                                    }
                                    if (highest != new DateTime(1000, 1, 1))
                                    {
                                        value = highest.FormatObject();
                                    }
                                }
                            }

                            // The last argument is true when the filter item is DateTimeUtc, so
                            // the resolver gets that flag for UTC input.
                            this._resolverDates.Calculate(value, true, this._cultureCode, (filterItem._dataType == Field.CalDataType.DateTimeUtc));


                            // DateTime and DateTimeUTC columns convert to UTC unless the item is
                            // already UTC. DateTimeSmall columns convert UTC items back to local
                            // time.
                            if (iDetails1.field.sql.dataType == Field.SqlDataType.DateTime || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeUTC)
                            {
                                if (filterItem._dataType != Field.CalDataType.DateTimeUtc)
                                {
                                    this._resolverDates.result = this._resolverDates.result.ToUniversalTime();
                                }

                            }
                            else if (iDetails1.field.sql.dataType == Field.SqlDataType.DateTime || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeSmall)
                            {
                                if (filterItem._dataType == Field.CalDataType.DateTimeUtc)
                                {
                                    this._resolverDates.result = this._resolverDates.result.ToLocalTime();
                                }

                            }
                            // An upper bound at exactly midnight is pushed to 23:59:59.998, so a
                            // bare day covers its whole span.
                            if (useAsToValue == true)
                            {
                                if (this._resolverDates.result.Hour == 0 && this._resolverDates.result.Minute == 0 && this._resolverDates.result.Second==0 && this._resolverDates.result.Millisecond == 0)
                                {
                                    this._resolverDates.result = this._resolverDates.result.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(998);
                                }
                            }


                            // Rounds to the precision given. A whole minute becomes :59.998 for
                            // upper bounds of = and None, and for <>, <=, < and >. For >= it
                            // becomes :00.000. Values with milliseconds keep them, and whole
                            // seconds get .998 (or .000 for >=). Under <=, 10:15:00 becomes
                            // 10:15:59.998 and 10:15:30 becomes 10:15:30.998.
                            switch (filterItem.op)
                            {
                                case FilterOperator.Equal:
                                    if (useAsToValue == true)
                                    {
                                        if (this._resolverDates.result.Second == 0 && this._resolverDates.result.Millisecond == 0)
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:59.998}", this._resolverDates.result));
                                        }
                                        else if (this._resolverDates.result.Millisecond > 0)
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", this._resolverDates.result));
                                        }
                                        else
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss.998}", this._resolverDates.result));
                                        }
                                    }

                                    break;
                                case FilterOperator.None:
                                    if (useAsToValue == true)
                                    {
                                        if (this._resolverDates.result.Second == 0 && this._resolverDates.result.Millisecond == 0)
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:59.998}", this._resolverDates.result));
                                        }
                                        else if (this._resolverDates.result.Millisecond > 0)
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", this._resolverDates.result));
                                        }
                                        else
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss.998}", this._resolverDates.result));
                                        }
                                    }
                                    break;
                                case FilterOperator.GreaterEqual:
                                    {
                                        if (this._resolverDates.result.Second == 0 && this._resolverDates.result.Millisecond == 0)
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:00.000}", this._resolverDates.result));
                                        }
                                        else if (this._resolverDates.result.Millisecond > 0)
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", this._resolverDates.result));
                                        }
                                        else
                                        {
                                            this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss.000}", this._resolverDates.result));
                                        }
                                    }
                                    break;
                                case FilterOperator.NotEqual:
                                case FilterOperator.LessEqual:
                                case FilterOperator.Less:
                                case FilterOperator.Greater:
                                    if (this._resolverDates.result.Second == 0 && this._resolverDates.result.Millisecond == 0)
                                    {
                                        this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:59.998}", this._resolverDates.result));
                                    }
                                    else if (this._resolverDates.result.Millisecond > 0)
                                    {
                                        this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", this._resolverDates.result));
                                    }
                                    else
                                    {
                                        this._resolverDates.result = Convert.ToDateTime(string.Format("{0:yyyy-MM-dd HH:mm:ss.998}", this._resolverDates.result));
                                    }
                                    break;
                            }

                            break;
                        default:
                            // Other calculated types are resolved with the time flag and moved to
                            // UTC for DateTime and DateTimeUTC columns unless the item is UTC,
                            // with no rounding.
                            this._resolverDates.Calculate(value, true, this._cultureCode, (filterItem._dataType == Field.CalDataType.DateTimeUtc));

                            if (iDetails1.field.sql.dataType == Field.SqlDataType.DateTime || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeUTC)
                            {
                                if (filterItem._dataType != Field.CalDataType.DateTimeUtc)
                                {
                                    this._resolverDates.result = this._resolverDates.result.ToUniversalTime();
                                }

                            }
                            break;
                    }

                    // For =, a result at hh:00 with hour 0, or at mm:59:59, is stored as a bare
                    // yyyy-MM-dd date. A value typed with ":" keeps minutes ("yyyy-MM-dd HH:mm"),
                    // and anything else keeps milliseconds.
                    if (filterItem.op == FilterOperator.Equal)
                    {
                        if ((this._resolverDates.result.Hour == 0 && this._resolverDates.result.Minute == 0) || (this._resolverDates.result.Minute == 59 && this._resolverDates.result.Second == 59))
                        {
                            filterItem.items[valueIndex].unresolvedValue = string.Format("{0:yyyy-MM-dd}", this._resolverDates.result);
                        }
                        else
                        {
                            if (filterItem.op == FilterOperator.Equal && value.Contains(":"))
                            {
                                filterItem.items[valueIndex].unresolvedValue = string.Format("{0:yyyy-MM-dd HH:mm}", this._resolverDates.result);
                            }
                            else
                            {
                                filterItem.items[valueIndex].unresolvedValue = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", this._resolverDates.result);

                            }
                        }
                    }
                    else
                    {
                        // For every operator other than = the full form with milliseconds is
                        // stored.
                        if (filterItem.op == FilterOperator.Equal && value.Contains(":"))
                        {
                            filterItem.items[valueIndex].unresolvedValue = string.Format("{0:yyyy-MM-dd HH:mm}", this._resolverDates.result);
                        }
                        else
                        {
                            filterItem.items[valueIndex].unresolvedValue = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", this._resolverDates.result);

                        }
                    }




                    // The stored text, wrapped in single quotes, becomes the working value for the
                    // platform steps below.
                    value = "'" + filterItem.items[valueIndex].unresolvedValue + "'";


                    // DateTimeSmall and DateTimeUTC columns get "59:59.998" replaced by
                    // "59:10.000". This is the second suffix recognised by the lower-bound
                    // stripping above.
                    if (iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeSmall || iDetails1.field.sql.dataType == Field.SqlDataType.DateTimeUTC)
                    {
                        if (value.Contains("59:59.998"))
                        {
                            value = value.Replace("59:59.998", "59:10.000");
                        }
                    }

                    // MsAccess drops dashes. Two Platform.Other codes keep fractional seconds.
                    // Every other platform removes ".000", ".998" and ".999", so a quoted D
                    // 23:59:59.998 becomes a quoted D 23:59:59, while other millisecond values
                    // stay.
                    switch (this._platform)
                    {
                        case galrarix.Connection.Platform.MsAccess:
                            value = value.Replace("-", "");
                            break;
                        default:
                            if (this._platform == galrarix.Connection.Platform.Other && this.IsPlatformCode("TeraData") && iDetails1.field.sql.orginal.dataType.StartsWith("period(", StringComparison.OrdinalIgnoreCase) == false)
                            {
                                //fractional seconds kept
                            }
                            else if (this._platform == galrarix.Connection.Platform.Other && this.IsPlatformCode("PostgreSQL"))
                            {
                                //fractional seconds kept
                            }
                            else if (this._platform == galrarix.Connection.Platform.Other && this.IsPlatformCode("MongoDB DSN"))
                            {
                                value = value.Replace(".000", "");
                                value = value.Replace(".998", "");
                                value = value.Replace(".999", "");
                            }
                            else
                            {
                                value = value.Replace(".000", "");
                                value = value.Replace(".998", "");
                                value = value.Replace(".999", "");
                            }
                            break;
                    }




                    // BuildSyntax wraps the value in convert-to-date-time syntax keyed by the
                    // column's own SQL type, not datatypeBackup.
                    BuildSyntax(Builder.Syntax.ConvertToDateTime, ref value, iDetails1.field.sql.dataType);

                    if (this._platform == galrarix.Connection.Platform.Other)
                    {
                        if (this.IsPlatformCode("Teradata"))
                        {
                            // For "period(" columns under this platform code, the quotes are
                            // stripped and a microsecond range is built. An upper bound runs from
                            // value.999999 to the far end, and a lower bound spans value.000000 to
                            // value.999999.
                            if (iDetails1.field.sql.orginal.dataType.StartsWith("period(", StringComparison.OrdinalIgnoreCase))
                            {
                                if (value.StartsWith("'") && value.EndsWith("'"))
                                {
                                    value = value.MidZ(1, value.Length - 2);
                                }
                                if(useAsToValue==true)
                                {
                                    value = "'(" + value + ".999999, 9999-12-31 23:59:59.999999)'";
                                }
                                else
                                {
                                    value = "'(" + value + ".000000, " + value + ".999999)'";
                                }
                            }
                           
                        }
                        else if (this.IsPlatformCode("Excel") || this.IsPlatformCode("CSV"))
                        {
                            //'2025-12-04' == #2025-12-04# or #2025-12-04 00:00:00#
                            value = value.Replace("'", "#");
                        }
                        else if (this.IsPlatformCode("FoxPro"))
                        {
                            //2025-12-04' == {^2025-12-04}
                            value = Strings.ReplaceFirst(value, "'", "{^");
                            value = value.Replace("'", "}");
                        }
                    }
                    else if (this._platform == galrarix.Connection.Platform.MsAccess)
                    {
                        if (this._queryMainDetails != null)
                        {
                            if (this._queryMainDetails.connDetails != null)
                            {
                                // Same ACE.OLEDB rule as the Date case: "#" delimiters, with "
                                // 23:59:59" added to upper bounds that carry no time.
                                if (this._queryMainDetails.connDetails.connectionString.Contains("ACE.OLEDB"))
                                {
                                    value = value.Replace("'", "#");
                                    if (useAsToValue == true && value.Contains(":") == false)
                                    {
                                        value += "#";
                                        value = value.Replace("##", " 23:59:59#");
                                    }
                                }
                            }
                        }
                    }

                    return value;
                case Field.SqlDataType.Time:
                    // Time columns with a "period(" original type under this platform code are
                    // parsed, moved to UTC and written as a microsecond range. An upper bound runs
                    // to the end of the day; a lower bound covers its own second.
                    if (this._platform == galrarix.Connection.Platform.Other && this.IsPlatformCode("Teradata") && iDetails1.field.sql.orginal.dataType.StartsWith("period(", StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.StartsWith("'") && value.EndsWith("'"))
                        {
                            value = value.MidZ(1, value.Length - 2);
                        }
                        DateTime temp = galrarix.Library.Data.ValDateTime(value);
                        DateTime tempUtc = temp.ToUniversalTime();
                        if (useAsToValue == true)
                        {
                            value = "(" + tempUtc.ToString("HH:mm:ss.ffffff") + ", 23:59:59.999999)";
                        }
                        else
                        {
                            value = "(" + tempUtc.ToString("HH:mm:ss.ffffff") + ", " + tempUtc.ToString("HH:mm:ss") + ".999999)";
                        }
                    }
                    // Every Time value, range or not, is returned through QuoteProtect without
                    // further parsing.
                    return galrarix.Library.Data.QuoteProtect(value, "'");
                case Field.SqlDataType.Binary:
                    if (value.EndsWith(">"))
                    {
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }

                    }
                    // Binary columns holding integers are written as hex literals.
                    if (iDetails1.field.dataType == Field.CalDataType.Integer)
                    {
                        string bin = null;
                        // Text starting with "0x" or "x" is trimmed and every "0x" and "x"
                        // removed. The remainder must be all hex digits, which Uri.IsHexDigit
                        // checks in either case, or an exception is thrown. "0x1A2b" passes as
                        // "1A2b".
                        if (value.StartsWith("0x") || value.StartsWith("x"))
                        {
                            bin = value.Trim().Replace("0x", "").Replace("x", "");
                            if (bin.All(Uri.IsHexDigit) == false)
                            {
                                throw new System.Exception(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + "Binary filter value is not hexadecimal");
                            }
                        }
                        else
                        {
                            // Other text is read as a long and its bytes reversed from
                            // BitConverter order. On a little-endian host 258 gives
                            // 0000000000000102, and a column length of 2 keeps the rightmost 4 hex
                            // digits, "0102". The length*2 cut relies on two hex digits per byte.
                            byte[] rowByteShortIndex = BitConverter.GetBytes(galrarix.Library.Data.ValLong(value));
                            byte[] rowByte = new byte[8] { rowByteShortIndex[7], rowByteShortIndex[6], rowByteShortIndex[5], rowByteShortIndex[4], rowByteShortIndex[3], rowByteShortIndex[2], rowByteShortIndex[1], rowByteShortIndex[0] };
                            if (iDetails1.field.sql.length > 0)
                            {
                                bin = Strings.Right(galrarix.Library.Data.ArrayToHex(rowByte), iDetails1.field.sql.length * 2);
                            }
                            else
                            {
                                bin = galrarix.Library.Data.ArrayToHex(rowByte);
                            }
                        }

                        // One Platform.Other code gets the quoted hex with an XB suffix; every
                        // other platform gets a 0x prefix.
                        if (this._platform == galrarix.Connection.Platform.Other && this.IsPlatformCode("Teradata"))
                        {
                            return "'" + bin + "'XB";
                        }
                        else
                        {
                            return "0x" + bin;
                        }

                    }
                    // On MsAccess, aggregation or distinct queries over geography or geometry
                    // columns return the value quoted rather than as hex.
                    if (this._platform == galrarix.Connection.Platform.MsAccess ||
                    this._platform == galrarix.Connection.Platform.MsAccess)
                    {
                        if (this._queryItem.mode == QueryMode.Aggregation || this._queryItem.mode == QueryMode.Aggregation || this._queryItem.filter.distinct == true)
                        {
                            if (iDetails1.field.sql.orginal.dataType.Equals("geography", StringComparison.OrdinalIgnoreCase) == true ||
                                iDetails1.field.sql.orginal.dataType.Equals("geometry", StringComparison.OrdinalIgnoreCase) == true)
                            {
                                //MSAccess seems to eliminate the data when its large binary, eg images
                                //guess we hit a registry value limit.
                                return galrarix.Library.Data.QuoteProtect(value, "'");
                            }
                        }
                    }

                    // Other binary values follow the same hex-prefix rule. Plain text must convert
                    // with Convert.ToByte, which throws for text outside 0 to 255. The byte is
                    // widened to short, so "5" on a little-endian host gives bytes 05 00 and hex
                    // 0500.
                    string bin2 = null;
                    if (value.StartsWith("0x") || value.StartsWith("x"))
                    {
                        bin2 = value.Trim().Replace("0x", "").Replace("x", "");
                        if (bin2.All(Uri.IsHexDigit) == false)
                        {
                            throw new System.Exception(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + "Binary filter value is not hexadecimal");
                        }
                    }
                    else
                    {
                        bin2 = galrarix.Library.Data.ArrayToHex(BitConverter.GetBytes((short)Convert.ToByte(value)));
                    }

                    if (this._platform == galrarix.Connection.Platform.Other && this.IsPlatformCode("Teradata"))
                    {
                        return "'" + bin2 + "'XB";
                    }
                    else
                    {
                        return "0x" + bin2;
                    }



                // XML columns only test the null markers and otherwise quote the text.
                case Field.SqlDataType.Xml:
                    if (value.EndsWith(">"))
                    {
                        if (value.Equals("<null>"))
                        {
                            return " Is NUll";
                        }
                        if (value.Equals("!<null>"))
                        {
                            return " Is NOT NUll";
                        }

                    }
                    return galrarix.Library.Data.QuoteProtect(value, "'");

                // Types with no case here, and a None type left after the earlier None handling,
                // produce the quoted "???" placeholder instead of failing.
                default:
                    return "'???'"; /*Warning SQLType Default*/
                case Field.SqlDataType.None:
                    return "'???'"; /*Warning SQLType Zero*/
            }
        }

    }
}
