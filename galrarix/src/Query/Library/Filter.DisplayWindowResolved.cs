/*
 * Turns one filter condition into the text shown in filter windows and titles, working on two
 * strings: the first filter value (from) and the second (to). Both go through the same stages in a
 * fixed order. First come named filter references, with the parent query resolved before the item.
 * Then come "{=" product replacements through ReplaceFilterValRef, a leading _Expression(
 * evaluation checked by ExpressionAccessIsSafe, and formatting by base or exact data type. The
 * operator switch then builds the wording from the final from and to values, and the sub query,
 * having and title-mode-only blocks each prepend or append their text to that result in the order
 * they appear.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Management;

namespace galrarix.Query.Library
{
    public static partial class Filter
    {
        /// <summary>
        /// Builds the readable text for one filter condition. It resolves placeholders and
        /// expressions in the first two filter values, formats dates, times and periods for
        /// display, and picks operator wording. Unless titleMode is set, it then adds aggregate,
        /// case, join, mapping, function, bracket, logic and name decorations. Some failures return
        /// a message instead of the display text: an expression that fails the access check, or a
        /// date, time or period the resolvers cannot calculate. Any exception is logged, and the
        /// text built so far is returned.
        /// </summary>
        public static string GetDisplayWindowResolvedValues(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Item queryItemParent, galrarix.Query.Command.FilterItem filterItem, galrarix.Query.QueryMode queryMode, bool titleMode, galrarix.Localization localization)
        {
            //create the filter display

            //Declare a return value
            string retVal = "";
            // from holds the first filter value and to the second. Every stage below rewrites them
            // in place, and the operator switch reads their final form.
            string from = "";
            string to = "";

            try
            {
                // The check on details comes before any value is read, so a filter without details
                // never reaches the resolvers.
                if (filterItem.details == null) { return "???"; }

                //set flag if this is a (various) single value only filter
                SingleValuesOnly(filterItem, queryMode);

                //get basic field info
                galrarix.Schema.Field.CalDataType dType = Library.Filter.GetDataType(filterItem);
                // dType is the exact data type and dbType its base family. The date, time, number
                // and text blocks test the base, while the period block tests the exact type.
                galrarix.Schema.Field.CalDataTypeBase dbType = Library.Filter.GetDataTypeBase(filterItem);

                // The first value is read without a count check, so items must hold at least one
                // entry here.
                from = filterItem.items[0].value;
                // A leading "<~" marker is dropped, keeping everything from the third character
                // on.
                if (from.StartsWith("<~")) { from = galrarix.Library.Strings.MidZ(from, 2, from.Length); }

                if (from.Contains("{@"))
                {
                    // The parent query is resolved before the item itself, so named filters from
                    // the parent are substituted first. The parent call passes true as its first
                    // flag for the "from" value.
                    if (queryItemParent != null)
                    {
                        NamedFilterResolver(queryItemParent, filterItem, ref from, true, false, false);
                    }
                    // The item's own named filters are resolved after the parent's, and fill any
                    // references the parent left in place.
                    NamedFilterResolver(queryItem, filterItem, ref from, false, false, false);
                }

                //do basic replacements of software values (ie. {=ProductGlobal.Codepage})
                if (from.Contains("{=") || from.Contains("{_") || from.Contains("{?"))
                {
                    try
                    {
                        // This flag is taken before any replacement, so ReplaceFilterValRef knows
                        // the value holds an expression and maps blocks into expression variables
                        // instead of literal text.
                        bool isExpression = from.Contains("_Expression(");
                        // expressionKey is a new depth counter for each value, so the block loop
                        // for to does not share a budget with the loop for from.
                        int expressionKey = 0;
                        galrarix.Library.Resolver resolve = new galrarix.Library.Resolver(queryItem);
                        // Without a product item no block is replaced, and the value keeps its raw
                        // "{=" text. Any exception in this block is swallowed for the same result.
                        if (resolve._productItem != null)
                        {
                            // A replacement can reintroduce "{=" blocks, so the loop stops after
                            // 20 passes. It also stops as soon as FindBlock finds no further
                            // block.
                            for (int i = 0; i < 20; i++)
                            {
                                string block;
                                string blockRaw;
                                // FindBlock picks out the first "{=" to "}" block. blockRaw is the
                                // text as it appears in from, and it is what gets replaced.
                                if (!galrarix.Library.Strings.FindBlock("{=", "}", ref from, out blockRaw, out block)) { break; }
                                // The parse works on a copy, so blockRaw still matches the text in
                                // from. ReplaceFilterValRef is called without quote protection, so
                                // a quoted block inside an expression has its quotes split out as
                                // ChQuote() calls, and any other block is replaced raw.
                                string blockParsed = blockRaw;
                                resolve.Parse(ref blockParsed);

                                //set this value in the value (or map to expression string variable if JavaScript)
                                from = ReplaceFilterValRef(queryItem, from, blockRaw, blockParsed, false, isExpression, ref expressionKey);
                            }
                        }
                    }
                    catch { }
                }

                //expression function _Expression(obj)
                if (from.Contains("_Expression("))
                {
                    // Unlike the VB-syntax evaluator in ReplaceFilterValRef, this one is built
                    // with eParserSyntax.None and gets the same shared environment functions.
                    galrarix.Eval.Evaluator eval = new galrarix.Eval.Evaluator(galrarix.Eval.eParserSyntax.None, false);
                    eval.AddEnvironmentFunctions(new ProcessEvalSharedObjects());
                    // Worked example: for "x _Expression(1+2) days", exp is "_Expression(1+2)
                    // days" and inner starts as "1+2) days". Because inner does not end with ")",
                    // the text after the last ")" (" days") becomes overflow, and inner becomes
                    // "1+2". The whole exp is then replaced by the evaluated value with the
                    // overflow appended, giving "x 3 days".
                    int eqPos = from.IndexOf("_Expression(");
                    string exp = galrarix.Library.Strings.MidZ(from, eqPos, from.Length).Trim();
                    string inner = galrarix.Library.Strings.MidZ(from, eqPos + "_Expression(".Length, from.Length).Trim();
                    string overflow = "";
                    if (inner.EndsWith(")"))
                    {
                        inner = galrarix.Library.Strings.MidZ(inner, 0, inner.Length - 1);
                    }
                    else
                    {
                        int pos = inner.LastIndexOf(")");
                        // If the last ")" is at position 0, or there is none, nothing is split off
                        // and inner is evaluated as it stands.
                        if (pos > 0)
                        {
                            overflow = galrarix.Library.Strings.MidZ(inner, pos + 1, inner.Length);
                            inner = galrarix.Library.Strings.MidZ(inner, 0, pos);
                        }
                    }

                    //access accepted
                    if (!ExpressionAccessIsSafe(inner))
                    {
                        // A denial ends the whole display, so the message is returned in place of
                        // any operator wording or decoration.
                        return "ERROR: Access denied to these types of functions";
                    }

                    try
                    {
                        // On success, every occurrence of exp in from is replaced by the formatted
                        // result.
                        var res = eval.Parse(inner);
                        string transVal = galrarix.Library.Strings.FormatObject(res.value, true) + overflow;
                        // An evaluation failure does not stop the display. The call is shown as
                        // "!ERROR" and the later stages work on that text.
                        from = from.Replace(exp, transVal);
                    }
                    catch { from = from.Replace(exp, "!ERROR"); }
                }

                // Only multi-value filters have a second value. For single-value filters "to"
                // stays empty, and every later "to" step is skipped by its length checks.
                if (filterItem.items.Count > 1)
                {
                    // The second value goes through the same sequence as the first: named
                    // references, "{=" replacements and a leading _Expression( evaluation.
                    to = filterItem.items[1].value;
                    if (to.Contains("{@"))
                    {
                        if (queryItemParent != null)
                        {
                            // For the "to" value, the parent call passes false as its first flag,
                            // unlike the call made for the "from" value.
                            NamedFilterResolver(queryItemParent, filterItem, ref to, false, false, false);
                        }
                        NamedFilterResolver(queryItem, filterItem, ref to, false, false, false);
                    }

                    //do basic replacements of software values (ie. {=ProductGlobal.Codepage})
                    if (to.Contains("{=") || to.Contains("{_") || to.Contains("{?"))
                    {
                        try
                        {
                            bool isExpression = to.Contains("_Expression(");
                            // A fresh expressionKey starts at 0 for the second value.
                            int expressionKey = 0;
                            galrarix.Library.Resolver resolve = new galrarix.Library.Resolver(queryItem);
                            if (resolve._productItem != null)
                            {
                                // As with from, at most 20 "{=" blocks are replaced, and the loop
                                // ends once FindBlock finds no further block.
                                for (int i = 0; i < 20; i++)
                                {
                                    string block;
                                    string blockRaw;
                                    if (!galrarix.Library.Strings.FindBlock("{=", "}", ref to, out blockRaw, out block)) { break; }
                                    string blockParsed = blockRaw;
                                    resolve.Parse(ref blockParsed);

                                    //set this value in the value (or map to expression string variable if JavaScript)
                                    to = ReplaceFilterValRef(queryItem, to, blockRaw, blockParsed, false, isExpression, ref expressionKey);
                                }
                            }
                        }
                        catch { }
                    }

                    //expression function _Expression(obj)
                    if (to.Contains("_Expression("))
                    {
                        // The second value gets its own evaluator, built the same way as the one
                        // used for from.
                        galrarix.Eval.Evaluator eval = new galrarix.Eval.Evaluator(galrarix.Eval.eParserSyntax.None, false);
                        eval.AddEnvironmentFunctions(new ProcessEvalSharedObjects());
                        int eqPos = to.IndexOf("_Expression(");
                        string exp = galrarix.Library.Strings.MidZ(to, eqPos, to.Length).Trim();
                        string inner = galrarix.Library.Strings.MidZ(to, eqPos + "_Expression(".Length, to.Length).Trim();
                        string overflow = "";
                        if (inner.EndsWith(")"))
                        {
                            inner = galrarix.Library.Strings.MidZ(inner, 0, inner.Length - 1);
                        }
                        else
                        {
                            int pos = inner.LastIndexOf(")");
                            if (pos > 0)
                            {
                                overflow = galrarix.Library.Strings.MidZ(inner, pos + 1, inner.Length);
                                inner = galrarix.Library.Strings.MidZ(inner, 0, pos);
                            }
                        }

                        //access accepted
                        if (!ExpressionAccessIsSafe(inner))
                        {
                            // A denied expression in the second value also returns the message and
                            // skips the rest of the display.
                            return "ERROR: Access denied to these types of functions";
                        }

                        try
                        {
                            var res = eval.Parse(inner);
                            string transVal = galrarix.Library.Strings.FormatObject(res.value, true) + overflow;
                            // On failure the call in to is shown as "!ERROR" instead.
                            to = to.Replace(exp, transVal);
                        }
                        catch { to = to.Replace(exp, "!ERROR"); }
                    }
                }

                //convert back anything expression
                if (from.StartsWith("{Field.") && from.EndsWith("}"))
                {
                    //swap "from value into "to" so we get expression as the display information instead of the value...
                    to = from;
                    // A value that is wholly a {Field.} reference moves into to, and from becomes
                    // the operator code from GetOperatorCode. The operator switch then shows the
                    // reference in the position of the second value.
                    from = GetOperatorCode(filterItem.op);
                }

                //dates (incl datetime format)
                if (dbType == galrarix.Schema.Field.CalDataTypeBase.Date)
                {
                    // With no operator set, date values are not formatted, and the switch shows
                    // "all values" or nothing.
                    if (filterItem.op != galrarix.Query.Command.FilterOperator.None)
                    {
                        // Both bounds start at 1900-01-01 and are overwritten only when the
                        // matching value parses.
                        DateTime dteMin = new DateTime(1900, 1, 1);
                        DateTime dteMax = new DateTime(1900, 1, 1);
                        // The resolver's code page is the language code of the localization, or
                        // empty when none is given.
                        string codepage = "";
                        if (localization != null)
                        {
                            codepage = localization._languageCode;
                        }
                        galrarix.Library.ResolverDates dat = new galrarix.Library.ResolverDates(localization, codepage);
                        // The culture code comes from the query's details and is used by every
                        // Calculate call below.
                        string culture = Library.Filter.GetCultureCode(queryItem);
                        // The null and blank markers are not parsed as dates. They pass through
                        // unchanged and are turned into words by the operator switch.
                        if ((!from.Equals("<null_or_blank>"))
                        && (!from.Equals("!<null_or_blank>"))
                        && (!from.Equals("<null_or_zero>"))
                        && (!from.Equals("!<null_or_zero>"))
                        && (!from.Equals("<null>"))
                        && (!from.Equals("!<null>")))
                        {
                            if (dType == galrarix.Schema.Field.CalDataType.DateTime || dType == galrarix.Schema.Field.CalDataType.DateTime)
                            {
                                // A blank from is skipped, so dteMin stays at its starting value
                                // and from stays blank.
                                if (from.Trim().Length > 0)
                                {
                                    //force a UI specific date 
                                    if (!dat.Calculate(from, true, culture, dType == galrarix.Schema.Field.CalDataType.DateTime))
                                    {
                                        return dat.errorMessage;
                                    }
                                    // Calculate is given true and the DateTime flag, so it returns
                                    // a full date-time value for the display.
                                    dteMin = dat.result;

                                    //check for time style...
                                    if ((dteMin.Hour == 0) 
                                        && (dteMin.Minute == 0) 
                                        && (dteMin.Second == 0) 
                                        && (dteMin.Millisecond == 0))
                                    {
                                        // A value at exactly midnight shows as a short date in the
                                        // current culture. Any time part keeps the general
                                        // date-and-time pattern, for example 14:30 on a March date
                                        // shows both the date and the time.
                                        from = string.Format("{0:d}", dteMin);
                                    }
                                    else
                                    {
                                        from = string.Format("{0:g}", dteMin);
                                    }
                                }

                                // A blank to is skipped in the same way, which is the case for
                                // every single-value filter.
                                if (to.Trim().Length > 0)
                                {
                                    //force a UI specific date
                                    if (!dat.Calculate(to, true, culture, dType == galrarix.Schema.Field.CalDataType.DateTime))
                                    {
                                        return dat.errorMessage;
                                    }
                                    // The upper bound is formatted in the same way, apart from the
                                    // end-of-day time at midnight.
                                    dteMax = dat.result;

                                    //check for time style...
                                    if ((dteMax.Hour == 0) 
                                        && (dteMax.Minute == 0) 
                                        && (dteMax.Second == 0) 
                                        && (dteMax.Millisecond == 0))
                                    {
                                        // An upper bound at midnight is shown with "23:59:59", so
                                        // the range reads as covering the whole final day.
                                        to = string.Format("{0:d} 23:59:59", dteMax);
                                    }
                                    else
                                    {
                                        to = string.Format("{0:g}", dteMax);
                                    }
                                }
                            }
                            else
                            {
                                // For date-only fields, Calculate is called with false, and a
                                // parsed value is shown as a short date.
                                if (from.Trim().Length > 0)
                                {
                                    //force a UI specific date
                                    if (!dat.Calculate(from, false, culture, dType == galrarix.Schema.Field.CalDataType.DateTime))
                                    {
                                        // Without this "contextCheck" you cannot do filter comparisons (e.g. {Field}=NOW() )
                                        if (IsFilterFieldComparison(from) == false)
                                        {
                                            return dat.errorMessage;
                                        }

                                    }
                                    else
                                    {
                                        // Only a value that parses is reformatted. A field
                                        // comparison that fails to parse is kept exactly as typed.
                                        dteMin = dat.result;
                                        from = string.Format("{0:d}", dteMin);
                                    }
                                }
                                if (to.Trim().Length > 0)
                                {
                                    //force a UI specific date
                                    if (!dat.Calculate(to, false, culture, dType == galrarix.Schema.Field.CalDataType.DateTime))
                                    {
                                        // Resolver messages that start with "{" do not stop the
                                        // display. The resolver result is still formatted below.
                                        if (!dat.errorMessage.StartsWith("{"))
                                        {
                                            return dat.errorMessage;
                                        }
                                    }
                                    dteMax = dat.result;
                                    // The upper bound is always shown as a short date in the
                                    // current culture.
                                    to = string.Format("{0:d}", dteMax);
                                }
                            }
                        }
                    }
                }

                //times (inc expression formats)
                if (dbType == galrarix.Schema.Field.CalDataTypeBase.Date)
                {
                    // This block runs after the date block and works on its output, because both
                    // test the same Date base type.
                    string culture = Library.Filter.GetCultureCode(queryItem);
                    if (filterItem.op != galrarix.Query.Command.FilterOperator.None)
                    {
                        if ((!from.Equals("<null_or_blank>"))
                        && (!from.Equals("!<null_or_blank>"))
                        && (!from.Equals("<null_or_zero>"))
                        && (!from.Equals("!<null_or_zero>"))
                        && (!from.Equals("<null>"))
                        && (!from.Equals("!<null>")))
                        {
                            // An empty from is skipped, as are the null and blank markers excluded
                            // by the test above.
                            if (from.Length > 0)
                            {
                                // A value starting with "DATE", or containing "now", "+" or "-",
                                // is sent to the date calculator and reduced to its HH:mm:ss part.
                                // Because the check is for any "-", dash-separated dates also take
                                // this path.
                                if (from.StartsWith("DATE", StringComparison.OrdinalIgnoreCase)
                                    || from.Contains("now")
                                    || from.Contains("+")
                                    || from.Contains("-"))
                                {
                                    //dynamic date expression format, evaluate
                                    string codepage = "";
                                    if (localization != null)
                                    {
                                        codepage = localization._languageCode;
                                    }
                                    // A new resolver is built for each value, with the same
                                    // localization and code page as in the date block.
                                    galrarix.Library.ResolverDates dat = new galrarix.Library.ResolverDates(localization, codepage);
                                    culture = Library.Filter.GetCultureCode(queryItem);
                                    if (!dat.Calculate(from, true, culture, false))
                                    {
                                        return dat.errorMessage;
                                    }
                                    else
                                    {
                                        // Only the time of day of the calculated result is kept,
                                        // in 24-hour form.
                                        from = dat.result.ToString("HH:mm:ss");
                                    }
                                }
                                else 
                                {
                                    // Plain values are normalized as a time first. A full
                                    // date-time string, such as one produced by "{_" replacements,
                                    // is reduced to its time of day.
                                    if (galrarix.Library.Data.IsTime(from, true, culture))
                                    {
                                        // A plain time is normalised by ValTime in the query's
                                        // culture.
                                        from = galrarix.Library.Data.ValTime(from, true, culture);
                                    }
                                    else if (galrarix.Library.Data.IsDate(from, true, culture))
                                    {
                                        //incase it was picked up via replacements (i.e. using {_} replacements would by date time string format
                                        from = string.Format("{0:HH:mm:ss}", galrarix.Library.Data.ValDateTime(from, true, culture));
                                    }
                                }
                            }
                        }
                        // The "to" value is not tested against the null markers here, only for
                        // being non-empty.
                        if (to.Length > 0)
                        {
                            if (to.StartsWith("DATE", StringComparison.OrdinalIgnoreCase)
                                || to.Contains("now")
                                || to.Contains("+")
                                || to.Contains("-"))
                            {
                                //dynamic date expression format, evaluate
                                string codepage = "";
                                if (localization != null)
                                {
                                    codepage = localization._languageCode;
                                }
                                galrarix.Library.ResolverDates dat = new galrarix.Library.ResolverDates(localization, codepage);
                                culture = Library.Filter.GetCultureCode(queryItem);
                                // The second value is calculated in the same way, and an error
                                // message returns at once.
                                if (!dat.Calculate(to, true, culture, false))
                                {
                                    return dat.errorMessage;
                                }
                                else
                                {
                                    // As with from, only the 24-hour time of the result is shown.
                                    to = dat.result.ToString("HH:mm:ss");
                                }
                            }
                            else
                            {
                                if (galrarix.Library.Data.IsTime(to, true, culture))
                                {
                                    // A plain time in to is normalised by ValTime, and a full
                                    // date-time string is reduced to its time of day.
                                    to = galrarix.Library.Data.ValTime(to, true, culture);
                                }
                                else if (galrarix.Library.Data.IsDate(to, true, culture))
                                {
                                    //incase it was picked up via replacements (i.e. using {_} replacements would by date time string format
                                    to = string.Format("{0:HH:mm:ss}", galrarix.Library.Data.ValDateTime(to, true, culture));
                                }
                            }
                        }
                    }
                }

                if (dbType == galrarix.Schema.Field.CalDataTypeBase.Number)
                {
                    // Number values are adjusted only when an operator is set.
                    if (filterItem.op != galrarix.Query.Command.FilterOperator.None)
                    {
                        // For HourNumber, every form is reduced to an hour. A "DATE" expression
                        // becomes the current time, a time keeps its first two characters, and a
                        // date-time gives its "HH".
                        if (filterItem.attributes.GetCalFunction() == galrarix.Query.Command.FilterCalcFunc.HourPart)
                        {
                            //when field is type time this filter function is meaningless...
                            //but we are going to set values to what they would be if evaluated irrispective of data type
                            string culture = Library.Filter.GetCultureCode(queryItem);                            
                            // A DATE expression becomes the current time, and the time check just
                            // below cuts it to its first two characters. For example, 14:05:09
                            // gives "14".
                            if (from.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                from = string.Format("{0:HH:mm:ss}", DateTime.Now);
                            }
                            if (galrarix.Library.Data.IsTime(from, true, culture))
                            {
                                from = galrarix.Library.Strings.MidZ(galrarix.Library.Data.ValTime(from, true, culture), 0, 2);
                            }
                            else if (from.Length > 2 && galrarix.Library.Data.IsDate(from, true, culture))
                            {
                                from = string.Format("{0:HH}", galrarix.Library.Data.ValDateTime(from, true, culture));
                            }
                            // The second value is reduced in the same way, but only when it is
                            // present.
                            if (to.Length > 0)
                            {
                                if (to.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                                {
                                    to = string.Format("{0:HH:mm:ss}", DateTime.Now);
                                }
                                if (galrarix.Library.Data.IsTime(to, true, culture))
                                {
                                    to = galrarix.Library.Strings.MidZ(galrarix.Library.Data.ValTime(to, true, culture), 0, 2);
                                }
                                else if (to.Length > 2 && galrarix.Library.Data.IsDate(to, true, culture))
                                {
                                    to = string.Format("{0:HH}", galrarix.Library.Data.ValDateTime(to, true, culture));
                                }
                            }
                        }
                        // HourNumber also reaches this step, because any function other than None
                        // adjusts both values here.
                        if (filterItem.attributes.GetCalFunction() != galrarix.Query.Command.FilterCalcFunc.None)
                        {
                            from = GetDisplayValueAdjustedForFunction(queryItem, filterItem, queryMode, from, dbType, dType);
                            to = GetDisplayValueAdjustedForFunction(queryItem, filterItem, queryMode, to, dbType, dType);
                        }
                    }
                }

                //period
                if (dType == galrarix.Schema.Field.CalDataType.Period)
                {
                    // The null and blank markers skip period resolution and are shown by the
                    // operator switch as they are.
                    if ((!from.Equals("<null_or_blank>"))
                    && (!from.Equals("!<null_or_blank>"))
                    && (!from.Equals("<null_or_zero>"))
                    && (!from.Equals("!<null_or_zero>"))
                    && (!from.Equals("<null>"))
                    && (!from.Equals("!<null>")))
                    {
                        //initialise period default values
                        int currentPeriod = 0;
                        // These defaults of 0, 0 and false are what ProductOverridesSet receives
                        // when neither the product nor a hint supplies a current period.
                        int periodMax = 0;
                        bool periodZeroStart = false;

                        //get product item for [PeriodCurrent],[PeriodMax],[PeriodStartsAtZero] (from either context data session or the product item call)
                        //also check for override text to support custom filters
                        try
                        {
                            // Hints can override the product's period settings. This lets custom
                            // filters show periods under their own calendar.
                            string amendText = GetHints(filterItem);

                            // Without query details, neither the product settings nor the hint
                            // overrides are read, and the defaults are used.
                            if (queryItem.details != null)
                            {
                                //quick look up via custom detail item
                                if (queryItem.details is galrarix.Query.Editor.MainDetails)
                                {
                                    // Editor details expose the period settings as fields of the
                                    // product.
                                    galrarix.Types.Product.Item p = (queryItem.details as galrarix.Query.Editor.MainDetails).product;
                                    // Product values are taken only when a current period is set
                                    // (greater than 0). Otherwise the zero defaults stay in place.
                                    if (p.periodCurrent > 0)
                                    {
                                        currentPeriod = p.periodCurrent;
                                        periodMax = p.periodMax;
                                        periodZeroStart = p.periodStartsAtZero;
                                    }
                                }
                                if (queryItem.details is galrarix.Query.Command.Objects.MainDetails)
                                {
                                    // Command details read the same settings through the product's
                                    // getter methods. The two type checks are independent, so each
                                    // is tested in turn.
                                    galrarix.Schema.Product.Item p = (queryItem.details as galrarix.Query.Command.Objects.MainDetails).product;
                                    if (p.PeriodCurrentGet() > 0)
                                    {
                                        currentPeriod = p.PeriodCurrentGet();
                                        periodMax = p.PeriodMaxGet();
                                        periodZeroStart = p.PeriodStartsAtZeroGet();
                                    }
                                }

                                //hints
                                if (amendText != null)
                                {
                                    // A hint is run through the resolver only when it holds "{="
                                    // or "{?Filter" and a closing "}". A resolver error leaves the
                                    // hint text as it was.
                                    if (amendText.Contains("{=") || amendText.Contains("{?Filter"))
                                    {
                                        if (amendText.Contains("}"))
                                        {
                                            //do we need to perform a replacement, some functions to this on the amended text but in case it was missed process here anyway
                                            try
                                            {
                                                galrarix.Library.Resolver resolve = new galrarix.Library.Resolver(queryItem);
                                                resolve.Parse(ref amendText);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                // A "</Period2>" hint switches to the second period set, again
                                // only when its current period is greater than 0. Otherwise
                                // explicit <PeriodCurrent>, <PeriodMax> and <PeriodStartsAtZero>
                                // blocks are read from the hint text.
                                if (amendText.Contains("</Period2>"))
                                {
                                    if (queryItem.details is galrarix.Query.Editor.MainDetails)
                                    {
                                        galrarix.Types.Product.Item p = (queryItem.details as galrarix.Query.Editor.MainDetails).product;
                                        if (p.periodCurrent2 > 0)
                                        {
                                            currentPeriod = p.periodCurrent2;
                                            periodMax = p.periodMax2;
                                            periodZeroStart = p.periodStartsAtZero2;
                                        }
                                    }
                                    if (queryItem.details is galrarix.Query.Command.Objects.MainDetails)
                                    {
                                        galrarix.Schema.Product.Item p = (queryItem.details as galrarix.Query.Command.Objects.MainDetails).product;
                                        if (p.PeriodCurrentGet2() > 0)
                                        {
                                            currentPeriod = p.PeriodCurrentGet2();
                                            periodMax = p.PeriodMaxGet2();
                                            periodZeroStart = p.PeriodStartsAtZeroGet2();
                                        }
                                    }
                                }
                                else if (amendText.Contains("<PeriodCurrent>"))
                                {
                                    string overrideString;
                                    // The block searches run on a copy, so amendText itself stays
                                    // unchanged.
                                    string text = amendText;
                                    // blockRaw receives the text between "<PeriodCurrent>" and the
                                    // next "<", which is then trimmed.
                                    if (galrarix.Library.Strings.FindBlock("<PeriodCurrent>", "<", ref text, out overrideString, out string blockRaw))
                                    {
                                        blockRaw = blockRaw.Trim();
                                        // Worked example for "FinancialYearStart:4": monthStart
                                        // becomes 3. In month 5 of year Y the period is (Y+1)
                                        // followed by "002", giving (Y+1)002. In month 2 the month
                                        // part is 12 - 3 + 2 = 11, giving Y011. The year advances
                                        // only for months after the start month.
                                        if (blockRaw.StartsWith("FinancialYearStart:", StringComparison.OrdinalIgnoreCase))
                                        {
                                            //calculate current period based on filter, remove the leading string
                                            int monthStart = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(blockRaw, "FinancialYearStart:".Length, 10)) - 1;
                                            // The parsed month is made zero-based. Values outside
                                            // 0..11 fall back to 0, which is treated as a January
                                            // start.
                                            if (monthStart < 0 || monthStart > 11) { monthStart = 0; }
                                            DateTime dt = DateTime.Now;
                                            if (monthStart <= 0)
                                            {
                                                // With a January start (or an invalid one clamped to
                                                // 0), the period is the calendar year plus "0" plus
                                                // the two-digit month. For example, month 5 gives
                                                // Y005.
                                                blockRaw = dt.Year.ToString() + "0" + dt.Month.ToString("00");
                                            }
                                            else if (dt.Month > monthStart)
                                            {
                                                // Right with "00" pads the month part to three
                                                // digits, so month 2 of the financial year becomes
                                                // "002".
                                                blockRaw = (dt.Year + 1).ToString() + galrarix.Library.Strings.Right("00" + (dt.Month - monthStart).ToString(), 3);
                                            }
                                            else
                                            {
                                                blockRaw = (dt.Year).ToString() + galrarix.Library.Strings.Right("00" + (12 - monthStart + dt.Month).ToString(), 3);
                                            }
                                        }
                                        // An override is accepted only if it parses strictly
                                        // between 1950001 and 2300999. Otherwise the product value
                                        // found earlier is kept.
                                        if (galrarix.Library.Data.ValPeriod(blockRaw) > 1950001 && galrarix.Library.Data.ValPeriod(blockRaw) < 2300999)
                                        {
                                            // The current period becomes the parsed override only
                                            // when the range check above passes.
                                            currentPeriod = galrarix.Library.Data.ValPeriod(blockRaw);
                                        }
                                    }
                                    if (galrarix.Library.Strings.FindBlock("<PeriodMax>", "<", ref text, out overrideString, out blockRaw))
                                    {
                                        // A positive maximum replaces the current one.
                                        if (galrarix.Library.Data.ValInt(blockRaw) > 0) { periodMax = galrarix.Library.Data.ValInt(blockRaw); }
                                        // A maximum above 999 is replaced with 12, and a value of
                                        // zero or less leaves the earlier maximum in place.
                                        if (periodMax > 999) { periodMax = 12; }
                                    }
                                    if (galrarix.Library.Strings.FindBlock("<PeriodStartsAtZero>", "<", ref text, out overrideString, out blockRaw))
                                    {
                                        // The zero-start flag changes only when the block holds a
                                        // recognised yes/no value.
                                        if (galrarix.Library.Data.IsYesNo(blockRaw)) { periodZeroStart = galrarix.Library.Data.IsYes(blockRaw); }
                                    }
                                }
                            }
                        }
                        catch { }

                        //display from and to filter period values, requires a period resolver called using default values on the item
                        string defValueCodepage = "";
                        if (localization != null)
                        {
                            defValueCodepage = localization._languageCode;
                        }
                        // The period resolver uses the same localization and code page rule as the
                        // date resolvers.
                        galrarix.Library.ResolverPeriods per = new galrarix.Library.ResolverPeriods(localization, defValueCodepage);

                        //override values so calculations works correctly (otherwise the calculate goes by system values) - historic period values may not be valid for in force values
                        //set the correct current period backup values
                        per.ProductOverridesSet(currentPeriod, periodMax, periodZeroStart);

                        //set period special displays...
                        galrarix.Query.Command.OutputFormatPeriod period = null;
                        if (filterItem != null)
                        {
                            if (filterItem.attributes.PeriodCustomFormatActive())
                            {
                                // A custom period format carries its own financial-year start
                                // month. That month is also passed to the resolver below, so
                                // relative periods are counted from it.
                                period = new galrarix.Query.Command.OutputFormatPeriod() { format = filterItem.attributes.PeriodCustomFormatGet(), yearStart = filterItem.attributes.PeriodCustomFormatFinYearStartGet() };
                                // The format's culture comes from the editor language code, or
                                // from the user session's language for command details. Any error
                                // while reading it leaves the culture unset.
                                if (queryItem.details != null)
                                {
                                    try
                                    {
                                        if (queryItem.details is galrarix.Query.Editor.MainDetails)
                                        {
                                            period.culture = (queryItem.details as galrarix.Query.Editor.MainDetails).languageCode;
                                        }
                                        if (queryItem.details is galrarix.Query.Command.Objects.MainDetails)
                                        {
                                            galrarix.Query.Command.Objects.MainDetails detail = queryItem.details as galrarix.Query.Command.Objects.MainDetails;
                                            period.culture = detail.userSession.language.code;
                                        }
                                    }
                                    catch { }
                                }
                                per._overridePeriodStartMonthFilterDefault = period.yearStart;
                            }
                        }

                        // Both values are calculated with the query's culture code. A blank value
                        // is skipped and stays blank.
                        string culture = Library.Filter.GetCultureCode(queryItem);
                        if (from.Trim().Length > 0)
                        {
                            // A period that cannot be calculated returns the resolver's message in
                            // place of the whole display.
                            if (!per.Calculate(from, culture))
                            {
                                return per.errorMessage;
                            }
                            else
                            {
                                // The result is zero-padded to seven digits, four for the year and
                                // three for the period. For example, year 2024 period 3 becomes
                                // "2024003", shown as "2024/003" when no custom format applies.
                                from = string.Format("{0:0000000}", per.result);
                                if (period != null)
                                {
                                    // With a custom format, the seven-digit period text is passed
                                    // to the format's GetText, so the year/period split below is
                                    // not applied.
                                    from = period.GetText(from);
                                }
                                else
                                {
                                    from = galrarix.Library.Strings.MidZ(from, 0, 4) + "/" + galrarix.Library.Strings.MidZ(from, 4, 3);
                                }
                            }
                        }
                        if (to.Trim().Length > 0)
                        {
                            if (!per.Calculate(to, culture))
                            {
                                return per.errorMessage;
                            }
                            else
                            {
                                // The second value is padded to seven digits in the same way.
                                to = string.Format("{0:0000000}", per.result);
                                if (period != null)
                                {
                                    // The custom format is applied to the second value as well.
                                    to = period.GetText(to);
                                }
                                else
                                {
                                    // Without a custom format, the upper bound shows as
                                    // year/period in the same way as from.
                                    to = galrarix.Library.Strings.MidZ(to, 0, 4) + "/" + galrarix.Library.Strings.MidZ(to, 4, 3);
                                }
                            }
                        }
                    }
                }

                //text functions
                if (dbType == galrarix.Schema.Field.CalDataTypeBase.String)
                {
                    if (filterItem.op != galrarix.Query.Command.FilterOperator.None)
                    {
                        // Text filters with any operator other than no_filter are passed through
                        // the function adjustment. This happens even when no calculation function
                        // is set.
                        from = GetDisplayValueAdjustedForFunction(queryItem, filterItem, queryMode, from, dbType, dType);
                        to = GetDisplayValueAdjustedForFunction(queryItem, filterItem, queryMode, to, dbType, dType);
                    }
                }

                switch (filterItem.op)
                {
                    case galrarix.Query.Command.FilterOperator.None:
                        // In title mode, no_filter shows nothing, and equal shows just the value
                        // without operator wording.
                        if (titleMode)
                        {
                            retVal = "";
                        }
                        else
                        {
                            if (localization != null)
                            {
                                // With localization, the "all values" wording comes from its text
                                // table.
                                retVal = localization.GetText("FilterOperatorLabelAllValues");
                            }
                            else
                            {
                                retVal = "all values";
                            }
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.Equal:
                        if (titleMode)
                        {
                            // In title mode, equal shows only the value, so for example "5"
                            // appears without "equals".
                            retVal = from;
                        }
                        else
                        {
                            // The null and blank markers get their own wording. Without
                            // localization they show as raw text, for example "equals
                            // <null_or_blank>".
                            if (from.Equals("<null_or_blank>"))
                            {
                                if (localization != null)
                                {
                                    retVal = localization.GetText("FilterOperatorLabelIsNullOrBlank");
                                }
                                else
                                {
                                    retVal = "equals " + from;
                                }
                            }
                            else if (from.Equals("!<null_or_blank>"))
                            {
                                if (localization != null)
                                {
                                    // The negated marker is shown with a fixed English "NOT " in
                                    // front of the localized label.
                                    retVal = "NOT " + localization.GetText("FilterOperatorLabelIsNullOrBlank");
                                }
                                else
                                {
                                    retVal = "not equal " + from;
                                }
                            }
                            else if (from.Equals("<null_or_zero>"))
                            {
                                if (localization != null)
                                {
                                    retVal = localization.GetText("FilterOperatorLabelIsNullOrZero");
                                }
                                else
                                {
                                    retVal = "equals " + from;
                                }
                            }
                            else if (from.Equals("!<null_or_zero>"))
                            {
                                if (localization != null)
                                {
                                    retVal = "NOT " + localization.GetText("FilterOperatorLabelIsNullOrZero");
                                }
                                else
                                {
                                    retVal = "not equal " + from;
                                }
                            }
                            else
                            {
                                if (localization != null)
                                {
                                    // Ordinary values are passed to the localized equals label as
                                    // its argument.
                                    retVal = localization.GetText("FilterOperatorLabelEquals", from);
                                }
                                else
                                {
                                    retVal = "equals " + from;
                                }
                            }

                            //not equals
                            if (filterItem.items.Count == 1 && dType == galrarix.Schema.Field.CalDataType.String)
                            {
                                // A single string value that starts with "<>" or "!=" is reworded
                                // as not equal only when the field validates against a value list.
                                // The prefix stays inside from in that wording.
                                if (from.StartsWith("<>") || from.StartsWith("!="))
                                {
                                    //user is either marked ui as not equal, or the underlying filter is marked as not field type, which in the past drove a not in filter
                                    if (Filter.GetValidationMethod(filterItem) == galrarix.Schema.Field.FilterValidationMethod.ValueList)
                                    {
                                        if (localization != null)
                                        {
                                            retVal = localization.GetText("FilterOperatorLabelEqualsNot", from);
                                        }
                                        else
                                        {
                                            retVal = "not equal to " + from;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.Between:
                        // Both title and full wording need a second value, so a between filter
                        // with one item leaves the text empty.
                        if (filterItem.items.Count>1)
                        {
                            //between
                            if (titleMode)
                            {
                                // In title mode, equal ends show a single value, and different
                                // ends show "from...to", for example "1...10".
                                if (from.Equals(to))
                                {
                                    retVal = from;
                                }
                                else
                                {
                                    retVal = from + "..." + to;
                                }
                            }
                            else
                            {
                                // A range with equal ends, or a null/blank/zero marker as its
                                // start, is shown as a single-value condition instead of a range.
                                if (from.Equals(to) || from.StartsWith("<null_or") || from.StartsWith("!<null_or"))
                                {
                                    if (from.Equals("<null_or_blank>"))
                                    {
                                        if (localization != null)
                                        {
                                            retVal = localization.GetText("FilterOperatorLabelIsNullOrBlank");
                                        }
                                        else
                                        {
                                            retVal = "equals " + from;
                                        }
                                    }
                                    else if (from.Equals("!<null_or_blank>"))
                                    {
                                        if (localization != null)
                                        {
                                            retVal = "NOT " + localization.GetText("FilterOperatorLabelIsNullOrBlankNot");
                                        }
                                        else
                                        {
                                            retVal = "not equal " + from;
                                        }
                                    }
                                    else if (from.Equals("<null_or_zero>"))
                                    {
                                        if (localization != null)
                                        {
                                            retVal = localization.GetText("FilterOperatorLabelIsNullOrZero");
                                        }
                                        else
                                        {
                                            retVal = "equals " + from;
                                        }
                                    }
                                    else if (from.Equals("!<null_or_zero>"))
                                    {
                                        if (localization != null)
                                        {
                                            retVal = localization.GetText("FilterOperatorLabelIsNullOrZeroNot");
                                        }
                                        else
                                        {
                                            retVal = "not equal " + from;
                                        }
                                    }
                                    else
                                    {
                                        if (localization != null)
                                        {
                                            retVal = localization.GetText("FilterOperatorLabelEquals", from);
                                        }
                                        else
                                        {
                                            retVal = "equals " + from;
                                        }
                                    }
                                }
                                else
                                {
                                    // The localized range label takes both ends as its arguments.
                                    if (localization != null)
                                    {
                                        retVal = localization.GetText("FilterOperatorLabelBetweenRange", from, to);
                                    }
                                    else
                                    {
                                        retVal = "between " + from + "..." + to;
                                    }
                                }
                            }
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.NotBetween:
                        // Without a second value, between and no_between leave the text empty.
                        if (filterItem.items.Count > 1)
                        {
                            // A not-between range with equal ends reads as not equal to that one
                            // value.
                            if (from.Equals(to))
                            {
                                if (localization != null)
                                {
                                    retVal = localization.GetText("FilterOperatorLabelEqualsNot", from);
                                }
                                else
                                {
                                    retVal = "not equal to " + from;
                                }
                            }
                            else
                            {
                                if (localization != null)
                                {
                                    // The localized label for not between takes both ends, as the
                                    // between label does.
                                    retVal = localization.GetText("FilterOperatorLabelBetweenRangeNot", from, to);
                                }
                                else
                                {
                                    retVal = "not between " + from + "..." + to;
                                }
                            }
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.In:

                        if (localization != null)
                        {
                            // _InOperatorDisplay joins the values with "," or "|". It may also
                            // return an expression or the "Sub Query" label in place of a list.
                            retVal = localization.GetText("FilterOperatorLabelIn", _InOperatorDisplay(filterItem));
                        }
                        else
                        {
                            retVal = "in (" + _InOperatorDisplay(filterItem) + ")";
                        }
                        if (localization != null && retVal.Contains("(<mask>"))
                        {
                            retVal = localization.GetText("FilterOperatorLabelMask") + " " + retVal.Replace("<mask>", "");
                        }
                        else if (retVal.Contains("(<like>"))
                        {
                            retVal = localization.GetText("FilterOperatorLabelLike", retVal.Replace("<mask>", ""));
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.NotIn:
                        if (localization != null)
                        {
                            // The negated list is built by the same _InOperatorDisplay call as the
                            // In case.
                            retVal = localization.GetText("FilterOperatorLabelInNot", _InOperatorDisplay(filterItem));
                        }
                        else
                        {
                            retVal = "not in (" + _InOperatorDisplay(filterItem) + ")";
                        }
                        // Mask lists in the negated case get the same mask label handling.
                        if (localization != null && retVal.Contains("(<mask>"))
                        {
                            retVal = localization.GetText("FilterOperatorLabelMask") + " " + retVal.Replace("<mask>", "");
                        }
                        else if (retVal.Contains("(<like>"))
                        {
                            retVal = localization.GetText("FilterOperatorLabelLike", retVal.Replace("<mask>", ""));
                        }
                        break;
                    // The comparison operators from here on show only the first value, so any
                    // second value is not displayed.
                    case galrarix.Query.Command.FilterOperator.NotEqual:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelEqualsNot", from);
                        }
                        else
                        {
                            retVal = "not equal to " + from;
                        }
                        break;
                    // Greater than shows just the first value after its label.
                    case galrarix.Query.Command.FilterOperator.Greater:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelGreaterThan", from);
                        }
                        else
                        {
                            retVal = "greater than " + from;
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.NotGreater:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelGreaterThanNot", from);
                        }
                        else
                        { 
                            retVal = "not greater than " + from;
                        }
                        break;
                    // The or-equal variants also take the first value only.
                    case galrarix.Query.Command.FilterOperator.GreaterEqual:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelGreaterThanOrEqual", from);
                        }
                        else
                        {
                            retVal = "greater or equal to " + from;
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.NotGreaterEqual:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelGreaterThanOrEqualNot", from);
                        }
                        else
                        {
                            retVal = "not greater or equal to " + from;
                        }
                        break;
                    // Less than follows the same pattern as greater than, with from as the only
                    // value.
                    case galrarix.Query.Command.FilterOperator.Less:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelLessThan", from);
                        }
                        else
                        {
                            retVal = "less than " + from;
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.NotLess:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelLessThanNot", from);
                        }
                        else
                        {
                            retVal = "not less than " + from;
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.LessEqual:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelLessThanOrEqual", from);
                        }
                        else
                        {
                            retVal = "less than or equal to " + from;
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.NotLessEqual:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelLessThanOrEqualNot", from);
                        }
                        else
                        {
                            retVal = "not less than or equal to " + from;
                        }
                        break;
                    // Like shows the pattern from the first value as it stands.
                    case galrarix.Query.Command.FilterOperator.IsLike:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelLike", from);
                        }
                        else
                        {
                            retVal = "like " + from;
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.NotIsLike:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelLikeNot", from);
                        }
                        else
                        {
                            retVal = "not like " + from;
                        }
                        break;
                    // The null tests show no value at all, only their label.
                    case galrarix.Query.Command.FilterOperator.IsNull:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelIsNull");
                        }
                        else
                        {
                            retVal = "is null";
                        }
                        break;
                    case galrarix.Query.Command.FilterOperator.NotIsNull:
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterOperatorLabelIsNullNot");
                        }
                        else
                        {
                            retVal = "is not null";
                        }
                        break;
                    // Operators without their own wording show both raw values separated by a
                    // space.
                    default:
                        retVal = from + " " + to;
                        break;
                }

                //sub query info
                if (filterItem.attributes.SubQueryActive() && !filterItem.attributes.SubQueryIsForLookup() && !filterItem.attributes.SubQueryIsRestrictsLookupValues())
                {
                    //override return value with Sub Query info...
                    if (localization != null)
                    {
                        // This replaces whatever the operator switch built. It uses the same sub
                        // query test that makes _InOperatorDisplay return its "Sub Query" label.
                        retVal = localization.GetText("FilterOperatorLabelIn", localization.GetText("QuerySub"));
                    }
                    else
                    {
                        retVal = "in ( Sub Query )";
                    }
                }

                //add aggregate/having prefix string
                if (filterItem.attributes.having != galrarix.Query.Command.FilterHaving.None)
                {
                    // With localization, the aggregate appears as the localized having word
                    // followed by the aggregate name in brackets. Without it, a fixed English
                    // prefix is used.
                    string havingStr = "";
                    if (filterItem.attributes.having != galrarix.Query.Command.FilterHaving.None)
                    {
                        if (localization != null)
                        {
                            // havingStr opens a bracket that each case closes with ") ". With
                            // localization, a Sum filter reads as the having word, then the sum
                            // name in brackets, then the condition.
                            havingStr = localization.GetText("FilterSqlHaving") + " (";
                        }
                    }
                    // Having values not listed here leave the text without a prefix.
                    switch (filterItem.attributes.having)
                    {
                        case galrarix.Query.Command.FilterHaving.Sum:
                            if (localization != null)
                            {
                                retVal = havingStr + localization.GetText("DataSum") + ") " + retVal;
                            }
                            else
                            {
                                // Without localization, the English prefix names the aggregate
                                // directly, for example "having Sum equals 5".
                                retVal = "having Sum " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterHaving.Count:
                            if (localization != null)
                            {
                                retVal = havingStr + localization.GetText("DataCount") + ") " + retVal;
                            }
                            else
                            {
                                retVal = "having Count " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterHaving.Average:
                            if (localization != null)
                            {
                                retVal = havingStr + localization.GetText("DataAverage") + ") " + retVal;
                            }
                            else
                            {
                                retVal = "having Average " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterHaving.SumDistinct:
                            if (localization != null)
                            {
                                retVal = havingStr + localization.GetText("DataDistinctSum") + ") " + retVal;
                            }
                            else
                            {
                                retVal = "having Distinct Sum " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterHaving.CountDistinct:
                            if (localization != null)
                            {
                                retVal = havingStr + localization.GetText("DataDistinctCount") + ") " + retVal;
                            }
                            else
                            {
                                retVal = "having Distinct Count " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterHaving.AverageDistinct:
                            if (localization != null)
                            {
                                retVal = havingStr + localization.GetText("DataDistinctAverage") + ") " + retVal;
                            }
                            else
                            {
                                retVal = "having Distinct Average " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterHaving.Min:
                            if (localization != null)
                            {
                                retVal = havingStr + localization.GetText("DataMinimum") + ") " + retVal;
                            }
                            else
                            {
                                retVal = "having Min " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterHaving.Max:
                            if (localization != null)
                            {
                                retVal = havingStr + localization.GetText("DataMaximum") + ") " + retVal;
                            }
                            else
                            {
                                retVal = "having Max " + retVal;
                            }
                            break;
                    }
                }

                //calculate joined only show
                if (!titleMode)
                {
                    //calculate period custom format UI amendment (we need to show the custom format in the external UI)
                    if (dType == galrarix.Schema.Field.CalDataType.Period)
                    {
                        // Custom period formats add their financial-year start to the display,
                        // because the periods shown are counted from it.
                        if (filterItem.attributes.PeriodCustomFormatActive())
                        {
                            // The financial-year note is appended after any having prefix, for
                            // example "... (FY:4)" for a year starting in month 4.
                            retVal = retVal + " (FY:" + filterItem.attributes.PeriodCustomFormatFinYearStartGet().ToString() + ")";
                        }
                    }

                    //ignore case
                    if (filterItem.attributes.ignorCase)
                    {
                        // Each decoration is added to the front, so the last one applied reads
                        // first. A filter with all three shows as "Exclude Filter Mapping Join
                        // Case Insensitive equals 5".
                        if (localization != null)
                        {
                            retVal = localization.GetText("FilterCaseInsensitive") + " " + retVal;
                        }
                        else
                        {
                            retVal = "Case Insensitive " + retVal;
                        }
                    }
                    //Only Used on Join?
                    if (filterItem.IsApplyToJoinOnly())
                    {
                        if (localization != null)
                        {
                            // The join marker goes in front of the case prefix that was added just
                            // before it.
                            retVal = localization.GetText("DataModelJoin") + " " + retVal;
                        }
                        else
                        {
                            retVal = "Join " + retVal;
                        }
                    }
                    //excluded from filter mapping?
                    if (filterItem.IsExFilterMapping())
                    {
                        if (localization != null)
                        {
                            // The mapping exclusion is added last of the three, so it leads the
                            // text.
                            retVal = localization.GetText("FilterMappingExclude") + " " + retVal;
                        }
                        else
                        {
                            retVal = "Exclude Filter Mapping " + retVal;
                        }
                    }

                    // The function prefix is added after the case, join and mapping prefixes, so
                    // it appears in front of them.
                    galrarix.Query.Command.FilterCalcFunc func = filterItem.attributes.GetCalFunction();

                    switch (func)
                    {
                        case galrarix.Query.Command.FilterCalcFunc.SubString:
                            int start;
                            int len;
                            // Segment shows its start and length arguments, as returned by the
                            // attributes.
                            filterItem.attributes.GetCalFuncSubStringParms(out start, out len);
                            if (localization != null)
                            {
                                // For example, a segment from 2 of length 3 shows as "Segment(2,3)
                                // equals abc" without localization.
                                retVal = localization.GetText("TextSegment") + "(" + start.ToString() + "," + len.ToString() + ") " + retVal;
                            }
                            else
                            {
                                retVal = "Segment(" + start.ToString() + "," + len.ToString() + ") " + retVal;
                            }
                            break;
                        // Date functions only add their name here. The values were already reduced
                        // to the function's part earlier, by GetDisplayValueAdjustedForFunction or
                        // the hour block.
                        case galrarix.Query.Command.FilterCalcFunc.DateYear:
                            if (localization != null)
                            {
                                retVal = localization.GetText("Year") + " " + retVal;
                            }
                            else
                            {
                                // Without localization, the function name is written with empty
                                // brackets, for example "Year() equals 2024".
                                retVal = "Year() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateYearQuarter:
                            if (localization != null)
                            {
                                retVal = localization.GetText("YearQuarter") + " " + retVal;
                            }
                            else
                            {
                                retVal = "YearQuarter() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateYearMonth:
                            if (localization != null)
                            {
                                retVal = localization.GetText("YearMonth") + " " + retVal;
                            }
                            else
                            {
                                retVal = "YearMonth() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateQuarter:
                            if (localization != null)
                            {
                                retVal = localization.GetText("DateQuarter") + " " + retVal;
                            }
                            else
                            {
                                retVal = "Quarter() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateMonth:
                            if (localization != null)
                            {
                                retVal = localization.GetText("Month") + " " + retVal;
                            }
                            else
                            {
                                retVal = "Month() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateWeek:
                            if (localization != null)
                            {
                                retVal = localization.GetText("Week") + " " + retVal;
                            }
                            else
                            {
                                retVal = "Week() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateWeekSunday:
                            if (localization != null)
                            {
                                retVal = localization.GetText("WeekFrom1stSunday") + " " + retVal;
                            }
                            else
                            {
                                retVal = "WeekSunday() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateWeekMonday:
                            if (localization != null)
                            {
                                retVal = localization.GetText("WeekFrom1stMonday") + " " + retVal;
                            }
                            else
                            {
                                retVal = "WeekMonday() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateWeekDay:
                            if (localization != null)
                            {
                                retVal = localization.GetText("Weekday") + " " + retVal;
                            }
                            else
                            {
                                retVal = "WeekDay() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateDay:
                            if (localization != null)
                            {
                                retVal = localization.GetText("Day") + " " + retVal;
                            }
                            else
                            {
                                retVal = "Day() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateDayOfYear:
                            if (localization != null)
                            {
                                retVal = localization.GetText("DayOfYear") + " " + retVal;
                            }
                            else
                            {
                                retVal = "DayOfYear() " + retVal;
                            }
                            break;
                        // The date-time and part functions add only a name, and no value
                        // conversion is tied to them in this method.
                        case galrarix.Query.Command.FilterCalcFunc.DateTime:
                            if (localization != null)
                            {
                                retVal = localization.GetText("DateTime") + " " + retVal;
                            }
                            else
                            {
                                retVal = "DateTime() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DateTimeUtc:
                            if (localization != null)
                            {
                                retVal = localization.GetText("DateTimeUtc") + " " + retVal;
                            }
                            else
                            {
                                retVal = "DateTimeUTC() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.DatePart:
                            if (localization != null)
                            {
                                retVal = localization.GetText("DatePart") + " " + retVal;
                            }
                            else
                            {
                                retVal = "DatePart() " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.FilterCalcFunc.TimePart:
                            if (localization != null)
                            {
                                retVal = localization.GetText("TimePart") + " " + retVal;
                            }
                            else
                            {
                                retVal = "TimePart() " + retVal;
                            }
                            break;
                        // The hour function's label sits in front of the hour that the number
                        // block extracted earlier.
                        case galrarix.Query.Command.FilterCalcFunc.HourPart:
                            if (localization != null)
                            {
                                retVal = localization.GetText("HourPart") + " " + retVal;
                            }
                            else
                            {
                                retVal = "HourPart() " + retVal;
                            }
                            break;
                    }

                    //brackets
                    if (filterItem.attributes.bracketOpen > 0)
                    {
                        // Brackets are added after the function prefix, so they enclose the
                        // function name. The logic word added next stays outside them.
                        for (int bracketLoop = 1; bracketLoop <= filterItem.attributes.bracketOpen; bracketLoop++)
                        {
                            // Each opening bracket is prepended once, so bracketOpen 2 gives "(("
                            // at the front.
                            retVal = "(" + retVal;
                        }
                    }
                    if (filterItem.attributes.bracketClose > 0)
                    {
                        for (int bracketLoop = 1; bracketLoop <= filterItem.attributes.bracketClose; bracketLoop++)
                        {
                            // Closing brackets are appended after everything, including the
                            // function prefix and any FY note.
                            retVal = retVal + ")";
                        }
                    }

                    //logical
                    switch (filterItem.attributes.logic)
                    {
                        // The logic word goes in front of the brackets, and the filter name is
                        // appended last as " @" and the name. A full example is "AND ((Year()
                        // equals 2024) @Region". Logic values other than And and Or add no word.
                        case galrarix.Query.Command.Logic.And:
                            // Localized logic words are used only when a language code is set.
                            // Otherwise "AND" or "OR" is used.
                            if (localization != null && localization._languageCode.Length > 0)
                            {
                                retVal = localization.GetText("FunctionLogicalOperatorsAND") + " " + retVal;
                            }
                            else
                            {
                                retVal = "AND " + retVal;
                            }
                            break;
                        case galrarix.Query.Command.Logic.Or:
                            // Or uses the same rule for choosing the localized word.
                            if (localization != null && localization._languageCode.Length > 0)
                            {
                                retVal = localization.GetText("FunctionLogicalOperatorsOR") + " " + retVal;
                            }
                            else
                            {
                                retVal = "OR " + retVal;
                            }
                            break;
                    }

                    //filter name
                    if (filterItem.name.Length > 0) { retVal = retVal + " @" + filterItem.name; }
                }

                //return output
                return retVal;
            }
            catch (Exception filterDisplayError)
            {
                // The error is logged and whatever text was built before the failure is returned,
                // which may be empty.
                galrarix.Debug.Log.ShowError(MethodInfo.GetCurrentMethod().Name, filterDisplayError.Message);
                return retVal;
            }
        }
    }
}
