/*
 * Turns one filter item into the SQL predicate for one field. The caller passes the field's column
 * or expression text by ref, and the method rewrites it in stages: an IN-subquery shortcut,
 * date-type coercion, a calc-function wrapper, case folding, and HAVING handling. After that, one
 * branch builds the comparison: the value-list branch, the boolean branch, the null-marker branch,
 * or the operator switch. Those branches rely on shared builder state such as _platform,
 * _sqlUnicodeN, _resolver, _resolverPeriods and _queryItem. The wrapping must finish before any
 * operator or value text is appended, because later steps match on the text already built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using galrarix.Library;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Schema.Field;
using galrarix.Connection;
using galrarix.Query.Status;
using galrarix.Query.Command.Objects;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {
        /// <summary>
        /// fieldSQL comes in as the bare column expression and goes out as a complete predicate. A
        /// true return means fieldSQL holds usable SQL. A false return means a value-list hook
        /// failed, or an error was recorded in _queryItem.status. filterDetails is dereferenced
        /// before any null check, so a null there throws; the outer catch handles it and the method
        /// returns false.
        /// </summary>
        public bool BuildSqlFieldWhere(ref string fieldSQL, FilterItem filterItem, Command.Objects.ItemDetails filterDetails, bool isHavingMode)
        {
            //
            // build the individual where field logic 
            //
            try
            {
                //
                // Check for IN subquery
                //
                if (filterDetails.field.behaviour.filter.validationMethod == FilterValidationMethod.QueryInProtection &&
                    filterItem.items[0].unresolvedValue != null && filterItem.items[0].unresolvedValue.Length > 0)
                {
                    // For QueryInProtection fields, if the first item has unresolved text, that
                    // text goes after IN exactly as given, so it must already be a bracketed list
                    // or subquery. This return skips every later step, including calc functions,
                    // case folding and HAVING logic.
                    fieldSQL = fieldSQL + " IN " + filterItem.items[0].unresolvedValue;
                    // The predicate is complete here.
                    return true;
                }

                //
                // init
                //
                if (_sqlUnicodeN.Length == 0)
                {
                    // _sqlUnicodeN is the prefix later placed before quoted literals, as in N'...'
                    // comparisons. When it has not been filled and the platform is MsSQL,
                    // ConnectionDetailsSet is called to load connection-dependent settings. On
                    // other platforms the prefix is left as it is.
                    if (_platform == (Platform.MsSQL) ||
                        _platform == (Platform.MsSQL))
                        ConnectionDetailsSet();
                }


                // 
                // Fix for date functions where qsspace returns as integer if a field has a function
                //
                if (filterItem._dataType == CalDataType.Date)
                {
                    // This coercion runs only when the filter itself is typed Date. The column's
                    // SQL type then picks the conversion, so that a date filter can compare
                    // against text, char or spatial binary columns.
                    switch (filterDetails.field.sql.dataType)
                    {
                        // Text columns are cut to the range 1..200 before comparison. MsAccess
                        // does this through ConvertTextToChar with those bounds; other platforms
                        // use SubString.
                        case SqlDataType.Text:
                            if (_platform == Platform.MsAccess)
                                BuildSyntax(Syntax.ConvertTextToChar, ref fieldSQL, 1, 200);
                            else
                                BuildSyntax(Syntax.SubString, ref fieldSQL, 1, 200);
                            // Text handling ends here; the calc-function switch below then acts on
                            // the cut expression.
                            break;

                        // Char columns are converted using their own SQL type as the target.
                        case SqlDataType.Char:
                            // On MsAccess, any CAST( that the converted syntax contains is then
                            // renamed XMLCAST(.
                            BuildSyntax(Syntax.ConvertTextToChar, ref fieldSQL, filterDetails.field.sql.dataType); // sql is defined as char
                            if (_platform == Platform.MsAccess)
                                fieldSQL = fieldSQL.Replace("CAST(", "XMLCAST(");
                            // Char handling ends here.
                            break;

                        // For binary columns, spatial values are only cast on MsSQL. They are cast
                        // only in Detail mode or when the query is distinct.
                        case SqlDataType.Binary:
                            if (_platform == Platform.MsSQL || 
                                _platform == (Platform.MsSQL))
                            {
                                // The mode test is the gate. Summary-style queries without
                                // distinct leave the binary expression unchanged.
                                if (_queryItem.mode == QueryMode.Detail ||
                                     _queryItem.mode == QueryMode.Detail ||
                                     _queryItem.filter.distinct)
                                {
                                    // The type check uses the column's original database type
                                    // name, so only geography and geometry columns are cast. Other
                                    // binary columns pass through untouched.
                                    if (filterDetails.field.sql.orginal.dataType.Equals("geography", StringComparison.OrdinalIgnoreCase) ||
                                        filterDetails.field.sql.orginal.dataType.Equals("geometry", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // The check for an existing "cast(" is case-sensitive and
                                        // only sees the lower-case form. When it is absent, the
                                        // expression is cast to varchar(max) followed by a
                                        // newline.
                                        if (!fieldSQL.Contains("cast("))
                                            fieldSQL = "cast( " + fieldSQL + " as varchar(max) )" + System.Environment.NewLine;
                                    }
                                }
                            }
                            // Binary handling ends here.
                            break;
                    }
                }


                //
                // Build specific calculation based mode - 
                // e.g. a column is a date, but you are only comparing the year part
                //
                switch (filterItem.attributes.GetCalFunction())
                {
                    // SubString works on text, so Integer or Decimal columns are first converted
                    // to char through ConvertNumToChar. This is the only case that checks
                    // filterDetails for null before using it.
                    case FilterCalcFunc.SubString:
                        if (filterDetails != null)
                            if (filterDetails.field.sql.dataType == SqlDataType.Integer || filterDetails.field.sql.dataType == SqlDataType.Decimal)
                                BuildSyntax(Syntax.ConvertNumToChar, ref fieldSQL, SqlDataType.Integer);

                        // n1 and n2 are read from the filter attributes as output parameters.
                        Int32 n1, n2;
                        // The two numbers are passed to BuildSyntax in the same shape as the 1,
                        // 200 pair used for text dates above.
                        filterItem.attributes.GetCalFuncSubStringParms(out n1, out n2);
                        // The substring wraps any numeric-to-char conversion already applied, so
                        // the conversion always sits innermost.
                        BuildSyntax(Syntax.SubString, ref fieldSQL, n1, n2);
                        break;

                    // Each date calc function wraps the expression so that only that part of the
                    // date is compared. With DateYear, for example, a filter value of 2021 meets
                    // the year part of the column, not the full date. The column's SQL type is
                    // passed so BuildSyntax can pick syntax that suits the type.
                    case FilterCalcFunc.DateYear:
                        BuildSyntax(Syntax.Year, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    // YearQuarter and YearMonth produce combined parts, so the filter value must
                    // use the matching combined form to compare equal.
                    case FilterCalcFunc.DateYearQuarter:
                        BuildSyntax(Syntax.YearQuarter, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    case FilterCalcFunc.DateYearMonth:
                        BuildSyntax(Syntax.YearMonth, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    case FilterCalcFunc.DateQuarter:
                        BuildSyntax(Syntax.Quarter, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    case FilterCalcFunc.DateMonth:
                        BuildSyntax(Syntax.Month, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    // There are three week variants. WeekOfYear uses the default week start, and
                    // the Monday and Sunday forms fix the first day of the week explicitly.
                    case FilterCalcFunc.DateWeek:
                        BuildSyntax(Syntax.WeekOfYear, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    case FilterCalcFunc.DateWeekMonday:
                        BuildSyntax(Syntax.WeekOfYearMonday, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    case FilterCalcFunc.DateWeekSunday:
                        BuildSyntax(Syntax.WeekOfYearSunday, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    // Weekday, DayOfMonth and DayOfYear follow the same pattern: a single Syntax
                    // value wraps the expression.
                    case FilterCalcFunc.DateWeekDay:
                        BuildSyntax(Syntax.Weekday, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    case FilterCalcFunc.DateDay:
                        BuildSyntax(Syntax.DayOfMonth, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    case FilterCalcFunc.DateDayOfYear:
                        BuildSyntax(Syntax.DayOfYear, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    // DatePart also passes the column's original database type name, so the
                    // generated syntax can depend on the native type as well as the mapped SQL
                    // type.
                    case FilterCalcFunc.DatePart:
                        BuildSyntax(Syntax.DatePart, ref fieldSQL, 
                            filterDetails.field.sql.dataType,
                            filterDetails.field.sql.orginal.dataType);
                        // This only applies when the platform is Other and the platform code is
                        // Teradata. Even then, it only applies when the output contains TRUNC( and
                        // the original type starts with period(.
                        if (_platform == Platform.Other && IsPlatformCode("Teradata"))
                        {
                            // convert TRUNC to CAST
                            if (fieldSQL.Contains("TRUNC(") && filterDetails.field.sql.orginal.dataType.StartsWith("period(", StringComparison.OrdinalIgnoreCase))
                            {
                                // TRUNC( is swapped for cast(. Everything from the final ')'
                                // onward is then replaced with " as period(date))". Example:
                                // TRUNC(x) becomes cast(x), then cast(x, then cast(x as
                                // period(date)).
                                fieldSQL = fieldSQL.Replace("TRUNC(", "cast(");
                                fieldSQL = Strings.MidZ(fieldSQL,0,fieldSQL.LastIndexOf(")")) + " as period(date))";
                            }
                        }
                        // DatePart handling ends here.
                        break;

                    // TimePart and HourPart wrap the expression the same way as the date parts,
                    // using the column's SQL type.
                    case FilterCalcFunc.TimePart:
                        BuildSyntax(Syntax.TimePart, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                    case FilterCalcFunc.HourPart:
                        BuildSyntax(Syntax.HourPart, ref fieldSQL, filterDetails.field.sql.dataType);
                        break;

                }

                // The Upper wrapper goes on after any calc function, so the upper-casing acts on
                // the derived value. This method only wraps the column expression; it does not
                // upper-case the filter values.
                if (filterItem.attributes.ignorCase)
                    BuildSyntax(Syntax.Upper, ref fieldSQL, filterDetails.field.sql.dataType);

                // HAVING logic runs after every wrapper, so BuildSqlFieldWhereHavingLogic sees the
                // final expression before any operator or value is appended.
                if (isHavingMode)
                    BuildSqlFieldWhereHavingLogic(ref fieldSQL, filterItem);

                //
                // Build specific logic based on the filter type
                //
                if (filterDetails.field.behaviour.filter.validationMethod == FilterValidationMethod.Contains)
                {
                    // In the value-list branch, the field's validationBuffer holds a list
                    // definition. That definition is loaded into validationList, and the filter
                    // value is split into entries. Each entry is then turned into SQL by
                    // BuildSqlFieldWhereValueList. Every path out of this branch returns.
                    galrarix.Schema.Field.ValueList.List validationList = new galrarix.Schema.Field.ValueList.List();
                    // responder receives the loader's message, which is passed into the thrown
                    // error if the list is invalid.
                    string responder;
                    string validationLookup = filterDetails.field.behaviour.filter.validationBuffer;
                    string thisValue = "";

                    // _resolver._fieldSQLName gives the current expression to the placeholder
                    // parsing and the list loading. It is reset to empty on both the failure path
                    // and the success path, so the next field does not see a stale name.
                    _resolver._fieldSQLName = fieldSQL;
                    // Only buffers that contain { or # go through the resolver. Plain list text is
                    // loaded as written.
                    if (validationLookup.Contains("{") || validationLookup.Contains("#"))
                        _resolver.Parse(ref validationLookup);

                    // An <ignore> marker lets the list accept entered values it does not already
                    // hold. Each trimmed comma-separated value that matches no <code> and no
                    // <description> entry is appended as a new item. In that item the code,
                    // description and value are all the entered text. Example: the list holds code
                    // a and the user enters "a, B"; only an item for B is added.
                    if (validationLookup.Contains("<ignore>"))
                    {
                        // set up unknown values
                        try
                        {
                            // vlst is a lower-cased copy used only for the membership tests.
                            // Matching is therefore case-insensitive, while the appended items
                            // keep the user's original casing.
                            string vlst = validationLookup.ToLower();

                            thisValue = "!";
                            if (filterItem.items.Count >= 0)
                                thisValue = filterItem.items[0].value;

                            // Expansion only happens when the value has a comma and does not start
                            // with one. A single value, or a list with a leading comma, adds
                            // nothing.
                            if (thisValue.Contains(",") && !thisValue.StartsWith(","))
                            {
                                string[] itms = thisValue.Split(',');

                                // Empty pieces between commas are skipped by the length test.
                                for (var i = 0; i < itms.Length; i++)
                                {
                                    itms[i] = itms[i].Trim();
                                    if ((itms[i].Length > 0) &&
                                        !vlst.Contains("<code>" + itms[i].ToLower() + "</code>") &&
                                        !vlst.Contains("<description>" + itms[i].ToLower() + "</description>"))
                                        validationLookup = validationLookup + "\r\n" +
                                            "<item><code>" + itms[i] + "</code><description>" + itms[i] + "</description><value>" + itms[i] + "</value></item>";
                                }
                            }
                        }
                        catch
                        {
                            // do nothing
                        }

                        // thisValue is cleared so that the extraction below starts from empty. The
                        // block above only widens the list; it never sets the value used for
                        // matching.
                        thisValue = "";
                    }

                    // If the list fails to load, an exception is thrown. The outer catch records
                    // it in _queryItem.status and the method returns false.
                    if (!validationList.Load(validationLookup, _resolver, false,out responder))
                    {
                        _resolver._fieldSQLName = "";
                        throw new Exception("Filter Item " + filterItem.codePath + " has an invalid Value List" + System.Environment.NewLine + responder);
                    }

                    // This reset runs only after a successful load.
                    _resolver._fieldSQLName = "";

                    // For In, when there are several items or a single range-like item, the raw
                    // item values are joined with commas, skipping empty ones. Other cases use the
                    // groomed first value, trimmed and lower-cased. Example: items "a", "" and "B"
                    // give "a,b".
                    if (filterItem.op == FilterOperator.In)
                    {
                        if (filterItem.items.Count > 1 || filterItem.items[0].value.Contains(".."))
                        {
                            foreach (FilterValue fl in filterItem.items)
                            {
                                if (fl.value != null && fl.value.Length > 0)
                                {
                                    if (thisValue.Length > 0)
                                        thisValue = thisValue + "," + fl.value;
                                    else
                                        thisValue = thisValue + fl.value;
                                }
                            }
                            // Joined values are lower-cased like the groomed ones, so the checks
                            // below work on lower-case text.
                            thisValue = thisValue.ToLower();
                        }
                        else
                            thisValue = BuildSqlFieldWhereGroomValue(0, filterItem).Trim().ToLower();

                    }
                    else if (filterItem.op == FilterOperator.NotIn)
                    {
                        // NotIn joins values the same way as In. Whenever any item exists, the
                        // first test is true, so the join path is taken.
                        if (filterItem.items.Count >= 1 || filterItem.items[0].value.Contains(".."))
                        {

                            foreach (FilterValue fl in filterItem.items)
                            {
                                if (fl.value != null && fl.value.Length > 0)
                                {
                                    if (thisValue.Length > 0)
                                        thisValue = thisValue + "," + fl.value;
                                    else
                                        thisValue = thisValue + fl.value;
                                }
                            }
                            
                            // The NotIn join is lower-cased to match the In path.
                            thisValue = thisValue.ToLower();
                        }
                        else
                            thisValue = BuildSqlFieldWhereGroomValue(0, filterItem).Trim().ToLower();
                    }
                    else
                        thisValue = BuildSqlFieldWhereGroomValue(0, filterItem).Trim().ToLower();

                    // check for all
                    if (thisValue.Equals("<all>") || thisValue.Equals("'<all>'") || thisValue.Equals("n'<all>'"))
                    {
                        // An <all> selection turns the whole predicate into 1=1, which is always
                        // true, so the field no longer restricts rows. It is caught whether bare,
                        // single-quoted or N-prefixed, after lower-casing.
                        fieldSQL = "1=1";
                        return true;
                    }

                    // check for null
                    if (thisValue.Equals("is null"))
                    {

                        // The value "is null" appends IS NULL directly and skips the list lookup.
                        fieldSQL = fieldSQL + " IS NULL ";
                        return true;
                    }

                    // strip single ticks
                    if (thisValue.StartsWith("'"))
                        thisValue = thisValue.Replace("'", "");
                    else if (thisValue.StartsWith(_sqlUnicodeN.ToLower() + "'"))
                        thisValue = Strings.ReplaceFirst(thisValue, _sqlUnicodeN.ToLower() + "'", "").Replace("'", "");

                    // The quotes were removed just above, so 'a'|'b' has already become a|b.
                    // bReverse is set by a leading <> or !=, with those two characters dropped, or
                    // by the NotIn operator. It causes a NOT wrapper at the end.
                    bool bReverse = false;

                    if (thisValue.StartsWith("<>") || thisValue.StartsWith("!="))
                    {
                        bReverse = true;
                        // Only the two-character prefix is removed, so "<>x" leaves "x" to be
                        // split and matched.
                        thisValue = Strings.MidZ(thisValue, 2, thisValue.Length);
                    }
                    else if (filterItem.op == FilterOperator.NotIn)
                        bReverse = true;

                    // A pipe is the preferred separator. The comma is used only when no pipe
                    // appears. Example: "x|y,z" splits into "x" and "y,z", while "x,y" splits into
                    // "x" and "y".
                    char cDelim = '|';

                    if (!thisValue.Contains("|"))  // may fail if product contains a bar
                        cDelim = ',';

                    string[] thisValues = thisValue.Split(cDelim);

                    // originalSQL keeps the expression before any entry is applied, so each entry
                    // starts from the same base. BuildSqlFieldWhereValueList rewrites only its own
                    // copy, thisSQL. A false return from that call ends the method with false,
                    // leaving fieldSQL as it was before the loop.
                    string originalSQL = fieldSQL;
                    for (int i = 0; i < thisValues.Length; i++)
                    {
                        string thisSQL = originalSQL;
                        string thisVal = thisValues[i].Trim();

                        //
                        // do hook here for a values list to drive 
                        // dynamically into the sql mid key building
                        //
                        if (!BuildSqlFieldWhereValueList(validationList, filterItem, filterDetails, thisVal, ref thisSQL, out responder))
                            return false;

                        // sort out the multi item issue
                        if (thisValues.Length == 1)
                            fieldSQL = thisSQL;
                        else
                        {
                            // With more than one entry, each entry is bracketed and joined with OR
                            // inside one outer pair. Example: two entries give "(  ( e1 )  OR  (
                            // e2 )  )". A single entry replaces fieldSQL with no brackets.
                            thisSQL = " ( " + thisSQL + " ) ";
                            if (i == 0)
                                fieldSQL = "( ";
                            fieldSQL = fieldSQL + thisSQL;
                            if (i < thisValues.Length - 1)
                                fieldSQL = fieldSQL + " OR ";
                            if (i == thisValues.Length - 1)
                                fieldSQL = fieldSQL + " )";
                        }
                    }

                    // now check to see if is used as a horizontal check box list 
                    // and alter to suit
                    if (filterDetails.field.comment.Contains("<WritebackMultiCheckbox>"))
                    {
                        // For checkbox-list fields, equality is rewritten into a substring LIKE
                        // match. With OR-joined SQL, every =' and =N' form, spaced or not, becomes
                        // LIKE '%. Every closing ' ) then becomes %' ) so each value is surrounded
                        // by wildcards.
                        if (fieldSQL.Contains(" OR "))
                        { 
                            fieldSQL = fieldSQL.Replace("='", " LIKE '%").Replace("=N'", " LIKE N'%").Replace("' )", "%' )");
                            fieldSQL = fieldSQL.Replace("= '", " LIKE '%").Replace("= N'", " LIKE N'%").Replace("' )", "%' )");
                        }
                        else
                        {
                            // The single-entry path works from the end. The last quote first
                            // becomes %, followed by a tab placeholder. The last =' form then
                            // becomes LIKE '%, and finally the tab is turned back into a quote.
                            // Example: col='abc' becomes col='abc%\t, then col LIKE '%abc%\t, then
                            // col LIKE '%abc%'. The tab stops the closing quote from being matched
                            // by the ReplaceLast calls in between.
                            fieldSQL = Strings.ReplaceLast(fieldSQL, "'", "%\t");
                            if (fieldSQL.Contains("=N'"))
                                fieldSQL = Strings.ReplaceLast(fieldSQL, "=N'", " LIKE N'%");
                            else if (fieldSQL.Contains("='"))
                                fieldSQL = Strings.ReplaceLast(fieldSQL, "='", " LIKE '%");

                            // The spaced "= '" forms are checked on their own, so either spelling
                            // from the value-list hook is rewritten.
                            if (fieldSQL.Contains("= N'"))
                                fieldSQL = Strings.ReplaceLast(fieldSQL, "= N'", " LIKE N'%");
                            else if (fieldSQL.Contains("= '"))
                                fieldSQL = Strings.ReplaceLast(fieldSQL, "= '", " LIKE '%");

                            fieldSQL = Strings.ReplaceLast(fieldSQL, "\t", "'");
                        }

                    }

                    // Reversal comes last, so NOT covers the OR group and any LIKE rewrite
                    // together.
                    if (bReverse)
                        fieldSQL = " NOT (" + fieldSQL + ")";

                    // The value-list branch ends here.
                    return true;

                }

                // This branch handles fields that are boolean in SQL or that use BooleanYesNo
                // validation. The groomed value "1" means true; any other value means false. The
                // platform decides the literal form used.
                if (filterDetails.field.sql.dataType == SqlDataType.Boolean || filterDetails.field.behaviour.filter.validationMethod == FilterValidationMethod.BooleanYesNo)
                {
                    switch (filterItem.op)
                    {
                        // These operators leave the boolean branch without writing anything. They
                        // continue to the null-marker checks and the operator switch below.
                        case FilterOperator.None:
                        case FilterOperator.All:
                        case FilterOperator.IsNull:
                        case FilterOperator.NotIsNull:
                            break;

                        // For NotEqual, a value of "all" or <ALL> gives 1=1. A groomed "1" writes
                        // the not-true test, and anything else writes the true test.
                        case FilterOperator.NotEqual:
                            if (filterItem.items.Count > 0 && filterItem.items[0].value.Equals("all", StringComparison.OrdinalIgnoreCase) ||
                                (filterItem.items[0].value.Equals("<ALL>", StringComparison.OrdinalIgnoreCase)))
                                fieldSQL = "1=1";

                            else if (BuildSqlFieldWhereGroomValue(0, filterItem).Equals("1"))
                            {
                                // The first platform group compares with =false or =true. The
                                // PostgreSQL code uses the original column type: empty or boolean
                                // types use False or True, and bit types use B'0' or B'1'. All
                                // other platforms use =0 or <>0.
                                if (_platform == Platform.Other && IsPlatformCode("CDataOData") || IsPlatformCode("ApacheDrill"))
                                    fieldSQL = fieldSQL + "=false" + System.Environment.NewLine;
                                else if (_platform == Platform.Other && IsPlatformCode("PostgreSQL"))
                                {
                                    // An empty original type is treated as a real boolean, so
                                    // =False is written.
                                    if (filterDetails.field.sql.orginal.dataType.Length == 0 || filterDetails.field.sql.orginal.dataType.ToLower().Contains("boolean"))
                                        fieldSQL = fieldSQL + "=False\r\n";
                                    else if (filterDetails.field.sql.orginal.dataType.StartsWith("bit", StringComparison.OrdinalIgnoreCase)) // note this expects a variable type
                                        fieldSQL = fieldSQL + "=B'0'" + System.Environment.NewLine;
                                    else
                                        fieldSQL = fieldSQL + "<>0" + System.Environment.NewLine;
                                }
                                else
                                    fieldSQL = fieldSQL + "=0" + System.Environment.NewLine;
                            }
                            else // trying to draw a dimension - if the value being returned is a char type '0' assume it is a characeter i.e. true/false, yes/no or Y/N
                            {
                                if (_platform == Platform.Other && IsPlatformCode("CDataOData") || IsPlatformCode("ApacheDrill"))
                                    fieldSQL = fieldSQL + "=true" + System.Environment.NewLine;
                                else if (_platform == Platform.Other && IsPlatformCode("PostgreSQL"))
                                {
                                    if (filterDetails.field.sql.orginal.dataType.Length == 0 || filterDetails.field.sql.orginal.dataType.ToLower().Contains("boolean"))
                                        fieldSQL = fieldSQL + "=True" + System.Environment.NewLine;
                                    else if (filterDetails.field.sql.orginal.dataType.StartsWith("bit", StringComparison.OrdinalIgnoreCase)) // note this expects a variable type
                                        fieldSQL = fieldSQL + "=B'1'" + System.Environment.NewLine;
                                    else
                                        fieldSQL = fieldSQL + "<>0" + System.Environment.NewLine;
                                }
                                else
                                    fieldSQL = fieldSQL + "<>0" + System.Environment.NewLine;
                            }
                            // The NotEqual path always returns after writing its predicate.
                            return true;

                        // The default path covers Equal and the other comparison operators. It
                        // mirrors NotEqual: a groomed "1" writes the true test, for example <>0 on
                        // most platforms, and anything else writes the false test, for example =0.
                        default:

                            if (filterItem.items.Count > 0 && filterItem.items[0].value.Equals("all", StringComparison.OrdinalIgnoreCase) ||
                                (filterItem.items[0].value.Equals("<ALL>", StringComparison.OrdinalIgnoreCase)))
                                fieldSQL = "1=1";

                            else if (BuildSqlFieldWhereGroomValue(0, filterItem).Equals("1"))
                            {
                                // In this path the platform test is bracketed, so both the first
                                // and the second group codes need platform Other.
                                if (_platform == Platform.Other && (IsPlatformCode("CDataOData") || IsPlatformCode("ApacheDrill")))
                                    fieldSQL = fieldSQL + "=true" + System.Environment.NewLine;
                                else if (_platform == Platform.Other && IsPlatformCode("PostgreSQL"))
                                {
                                    if (filterDetails.field.sql.orginal.dataType.Length == 0 || filterDetails.field.sql.orginal.dataType.ToLower().Contains("boolean"))
                                        fieldSQL = fieldSQL + "=True" + System.Environment.NewLine;
                                    else if (filterDetails.field.sql.orginal.dataType.StartsWith("bit", StringComparison.OrdinalIgnoreCase)) // note this expects a variable type
                                        fieldSQL = fieldSQL + "=B'1'" + System.Environment.NewLine;
                                    else
                                        fieldSQL = fieldSQL + "<>0" + System.Environment.NewLine;
                                }
                                else
                                    fieldSQL = fieldSQL + "<>0" + System.Environment.NewLine;
                            }
                            else // trying to draw a dimension - if the value being returned is a char type '0' assume it is a characeter i.e. true/false, yes/no or Y/N
                            {
                                if (_platform == Platform.Other && (IsPlatformCode("CDataOData") || IsPlatformCode("ApacheDrill")))
                                    fieldSQL = fieldSQL + "=false" + System.Environment.NewLine;
                                else if (_platform == Platform.Other && IsPlatformCode("PostgreSQL"))
                                {
                                    if (filterDetails.field.sql.orginal.dataType.Length == 0 || filterDetails.field.sql.orginal.dataType.ToLower().Contains("boolean"))
                                        fieldSQL = fieldSQL + "=False" + System.Environment.NewLine;
                                    else if (filterDetails.field.sql.orginal.dataType.StartsWith("bit", StringComparison.OrdinalIgnoreCase)) // note this expects a variable type
                                        fieldSQL = fieldSQL + "=B'0'" + System.Environment.NewLine;
                                    else
                                        fieldSQL = fieldSQL + "=0" + System.Environment.NewLine;
                                }
                                else
                                    fieldSQL = fieldSQL + "=0" + System.Environment.NewLine;
                            }
                            // The boolean branch always returns from this point, so boolean fields
                            // never reach the operator switch below.
                            return true;
                    }
                }

                // These markers in the first item name null-or-empty checks. They take priority
                // over the operator switch whenever they apply.
                if (filterItem.items.Count > 0 && filterItem.items[0].value.Contains("<null_"))
                {
                    // For <null_or_blank>, a second item with a different value blanks the first
                    // value, and processing moves on to the operator switch. The marker then acts
                    // as an empty value among the other values.
                    if (filterItem.items[0].value.Equals("<null_or_blank>"))
                    {
                        // reset if blank and !null_or_blank found - 
                        bool bFixBlankAndNull = false;
                        if (filterItem.items.Count >= 2 && !filterItem.items[1].value.Equals("<null_or_blank>"))
                        {
                            bFixBlankAndNull = true;
                            filterItem.items[0].value = "";
                        }
                        if (!bFixBlankAndNull)
                        {
                            // The predicate depends on the field type. Binary, string and period
                            // fields test only IS NULL. Number-based fields test IS NULL OR =0.
                            // Other types test IS NULL OR an empty literal.
                            if (filterDetails != null && filterDetails.field != null && filterDetails.field.dataType == CalDataType.Binary)
                                fieldSQL = fieldSQL + " IS NULL";
                            else if (filterDetails != null && filterDetails.field != null && (filterDetails.field.dataType == CalDataType.String || filterDetails.field.dataType == CalDataType.String || filterDetails.field.dataType == CalDataType.String))
                                fieldSQL = fieldSQL + " IS NULL";
                            else if (filterDetails != null && filterDetails.field != null && filterDetails.field.dataType == CalDataType.Period)
                                fieldSQL = fieldSQL + " IS NULL";
                            else if (filterDetails != null && filterDetails.field != null && filterDetails.field.dataTypeBase == CalDataTypeBase.Number)
                                fieldSQL = " ( " + fieldSQL + " IS NULL OR " + fieldSQL + "=0 )";
                            else
                            {
                                string crlf = "''";
                                // For the platform codes zenith and outset, the blank literal is a
                                // single space instead of an empty pair of quotes.
                                if (_platform == Platform.Other && (IsPlatformCode("zenith") || IsPlatformCode("outset"))) crlf = "' '";
                                fieldSQL = "( " + fieldSQL + " IS NULL OR " + fieldSQL + "=" + crlf + " )";
                            }

                            // NotEqual negates the whole test. Example: a numeric column with
                            // NotEqual gives "NOT  ( col IS NULL OR col=0 )".
                            if (filterItem.op == FilterOperator.NotEqual)
                                fieldSQL = "NOT " + fieldSQL;

                            // This branch is final; the operator switch is not reached.
                            return true;
                        }

                    }
                    else if (filterItem.items[0].value.Equals("!<null_or_blank>"))
                    {
                        // The negated marker writes the inverted test for each type, whatever the
                        // operator, and always returns.
                        if (filterDetails != null && filterDetails.field != null && filterDetails.field.dataType == CalDataType.Binary)
                            fieldSQL = fieldSQL + " IS NOT NULL";
                        else if (filterDetails != null && filterDetails.field != null && (filterDetails.field.dataType == CalDataType.String || filterDetails.field.dataType == CalDataType.String || filterDetails.field.dataType == CalDataType.String))
                            fieldSQL = fieldSQL + " IS NOT NULL";
                        else if (filterDetails != null && filterDetails.field != null && filterDetails.field.dataType == CalDataType.Period)
                            fieldSQL = fieldSQL + " IS NOT NULL";
                        else if (filterDetails != null && filterDetails.field != null && filterDetails.field.dataTypeBase == CalDataTypeBase.Number)
                            fieldSQL = "NOT ( " + fieldSQL + " IS NULL OR " + fieldSQL + "=0 )";
                        else
                        {
                            string crlf = "''";
                            if (_platform == Platform.Other && (IsPlatformCode("zenith") || IsPlatformCode("outset"))) crlf = "' '";
                            fieldSQL = "NOT ( " + fieldSQL + " IS NULL OR " + fieldSQL + "=" + crlf + " )";
                        }
                        return true;
                    }
                    else if (filterItem.items[0].value.Equals("<null_or_zero>"))
                    {
                        // reset if zero and !null_or_zero found - 
                        bool bFixZeroAndNull = false;
                        // <null_or_zero> uses the same reset rule as <null_or_blank>. When the
                        // reset is not triggered, it writes IS NULL OR =0 for any field type.
                        if (filterItem.items.Count >= 2 && !filterItem.items[1].value.Equals("<null_or_zero>"))
                        {
                            bFixZeroAndNull = true;
                            filterItem.items[0].value = "";
                        }
                        if (!bFixZeroAndNull)
                        {
                            fieldSQL = "( " + fieldSQL + " IS NULL OR " + fieldSQL + "=0 )";
                            return true;
                        }

                    }
                    else if (filterItem.items[0].value.Equals("!<null_or_zero>"))
                    {
                        // The negated zero marker always writes the inverted test and returns.
                        fieldSQL = "NOT ( " + fieldSQL + " IS NULL OR " + fieldSQL + "=0 )";
                        return true;

                    }
                }


                // Period filters can carry an override block in the expression.
                // productCustomPeriodSet is cleared every time so that it reflects only this
                // field's block.
                if (filterItem._dataType == CalDataType.Period)
                {
                    // override used in modelling
                    _resolverPeriods.productCustomPeriodSet = false;
                    if (fieldSQL.Contains("/*Jalranex:PeriodSet"))
                    {
                        string buffer, block;
                        if (Strings.FindBlock("/*Jalranex:PeriodSet", "*/", ref fieldSQL, out buffer, out block))
                        {
                            string[] cmds = block.Split(',');
                            foreach (String cmd1 in cmds)
                            {
                                string cmd = cmd1.Trim();
                                // Empty commands, such as those left by trailing commas, are
                                // skipped.
                                if (cmd.Length == 0)
                                    continue;

                                if (cmd.StartsWith("Current="))
                                {
                                    // search for Current
                                    cmd = cmd.Replace("Current=", "").Trim();
                                    // Current must pass Data.IsPeriod. When it does, both
                                    // productCustomPeriodSet and productOverride are turned on.
                                    if (galrarix.Library.Data.IsPeriod(cmd))
                                    {
                                        _resolverPeriods.productCustomPeriodSet = true;
                                        _resolverPeriods.productOverride = true;
                                        _resolverPeriods.productPeriodCurrent = galrarix.Library.Data.ValPeriod(cmd);
                                    }
                                    else
                                    {
                                        // An invalid value records an Error status that includes
                                        // the expression, and the method returns false without
                                        // throwing.
                                        _queryItem.status = new Status.Item(Status.Category.Error, "", "Invalid Current Period override format, expecting YYYYPPP \r\n" + fieldSQL, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                                        return false;
                                    }
                                }
                                else if (cmd.StartsWith("Max="))
                                {
                                    // search for MaxLevel
                                    cmd = cmd.Replace("Max=", "").Trim();
                                    // Any Max value that ValInt reads as positive is accepted as
                                    // the period maximum.
                                    if (galrarix.Library.Data.ValInt(cmd) > 0)
                                    {
                                        _resolverPeriods.productOverride = true;
                                        _resolverPeriods.productPeriodMax = galrarix.Library.Data.ValInt(cmd);
                                    }
                                    else
                                    {
                                        _queryItem.status = new Status.Item(Status.Category.Error, "", "Invalid Max Period override value, expecting 2..54 \r\n" + fieldSQL, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                                        return false;
                                    }
                                }
                                else if (cmd.StartsWith("Start="))
                                {
                                    // search for Start
                                    cmd = cmd.Replace("Start=", "").Trim();
                                    // Start must read as 0 or 1. productPeriodStartsAtZero is true
                                    // only for 0.
                                    if (galrarix.Library.Data.ValInt(cmd) == 0 || galrarix.Library.Data.ValInt(cmd) == 1)
                                    {
                                        _resolverPeriods.productOverride = true;
                                        _resolverPeriods.productPeriodStartsAtZero = galrarix.Library.Data.ValInt(cmd) == 0;
                                    }
                                    else
                                    {
                                        _queryItem.status = new Status.Item(Status.Category.Error, "", "Invalid Start Period override value, expecting 0 or 1\r\n" + fieldSQL, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                                        return false;
                                    }
                                }
                                else
                                {
                                    // Any other command stops the build with an error that shows
                                    // the expected syntax.
                                    _queryItem.status = new Status.Item(Status.Category.Error, "", "Invalid command in Period. expecting Current=YYYYPPP,Max=12,Start=1\r\n" + fieldSQL, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                                    return false;
                                }

                            }
                        }
                        else
                        {
                            _queryItem.status = new Status.Item(Status.Category.Error, "", "Missing closing */ on Period override\r\n" + fieldSQL, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return false;
                        }
                            
                    }
                }

               
                // The operator switch runs only when no earlier branch has returned. It appends
                // the operator and groomed values to the expression.
                switch (filterItem.op)
                {
                    case FilterOperator.Equal:

                        // Equal on date or time columns becomes a BETWEEN. Both bounds come from
                        // the same first item, groomed with the bound flag set to false and then
                        // to true.
                        if (filterDetails.field.sql.dataType == SqlDataType.Date || filterDetails.field.sql.dataType == SqlDataType.DateTime ||
                            filterDetails.field.sql.dataType == SqlDataType.DateTimeSmall || filterDetails.field.sql.dataType == SqlDataType.DateTimeUTC ||
                            filterDetails.field.sql.dataType == SqlDataType.Time)
                        {
                            fieldSQL = fieldSQL + " BETWEEN " + BuildSqlFieldWhereGroomValue(0, filterItem, false) + " AND " + BuildSqlFieldWhereGroomValue(0, filterItem, true) + System.Environment.NewLine;
                            // Grooming can return the mixed-case markers " Is NUll" or " Is NOT
                            // NUll". In that case the text is cut before " AND ", BETWEEN is
                            // removed, and the marker is written out properly. Example: "col
                            // BETWEEN  Is NUll AND  Is NUll" becomes "col Is NUll", then "col IS
                            // NULL".
                            if (fieldSQL.Contains("NUll"))
                            {
                                if (fieldSQL.Contains(" Is NUll"))
                                {
                                    fieldSQL = Strings.MidZ(fieldSQL, 0, fieldSQL.IndexOf(" AND ")).Replace(" BETWEEN ", "");
                                    fieldSQL = fieldSQL.Replace(" Is NUll", " IS NULL");
                                }
                                else if (fieldSQL.Contains(" Is NOT NUll"))
                                {
                                    fieldSQL = Strings.MidZ(fieldSQL, 0, fieldSQL.IndexOf(" AND ")).Replace(" BETWEEN ", "");
                                    fieldSQL = fieldSQL.Replace(" Is NOT NUll", " IS NOT NULL");
                                }
                            }
                        }
                        else if (filterDetails.field.sql.dataType == SqlDataType.Char)
                        {
                            // For Char columns, an empty groomed literal '' means the field is not
                            // filtered, so 1=1 is written.
                            if (BuildSqlFieldWhereGroomValue(0, filterItem).Equals("''"))
                                fieldSQL = "1=1";
                            else
                            {
                                // Equality is written first. A "= Is NUll" or "= Is NOT NUll"
                                // produced by grooming is then rewritten as IS NULL or IS NOT
                                // NULL.
                                fieldSQL = fieldSQL + "=" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                                if (fieldSQL.Contains("NUll"))
                                {

                                    if (fieldSQL.Contains("= Is NUll"))
                                        fieldSQL = fieldSQL.Replace("= Is NUll", " IS NULL");
                                    else if (fieldSQL.Contains("= Is NOT NUll"))
                                        fieldSQL = fieldSQL.Replace("= Is NOT NUll", " IS NOT NULL");
                                }
                            }
                        }
                        else
                        {
                            // For other types, the !<blank> value turns Equal into an inequality
                            // against the groomed blank.
                            if (filterItem.items.Count > 0 && filterItem.items[0].value.Equals("!<blank>"))
                                fieldSQL = fieldSQL + "<>" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                            else
                            {
                                fieldSQL = fieldSQL + "=" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                                if (fieldSQL.Contains("NUll"))
                                {

                                    if (fieldSQL.Contains("= Is NUll"))
                                        fieldSQL = fieldSQL.Replace("= Is NUll", " IS NULL");
                                    else if (fieldSQL.Contains("= Is NOT NUll"))
                                        fieldSQL = fieldSQL.Replace("= Is NOT NUll", " IS NOT NULL");
                                }
                            }
                        }

                        return true;

                    case FilterOperator.NotEqual:
                        // NotEqual against a null marker becomes IS NOT NULL; any other value uses
                        // <>.
                        fieldSQL = fieldSQL + "<>" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        if (fieldSQL.Contains("<> Is NUll"))
                            fieldSQL = fieldSQL.Replace("<> Is NUll", " IS NOT NULL");

                        return true;

                    case FilterOperator.Between:
                        // A !<blank> first value writes an inequality and ignores any second
                        // bound.
                        if (filterItem.items[0].value.Equals("!<blank>"))
                            fieldSQL = fieldSQL + "<>" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        else if (filterItem.items.Count == 2)
                        {
                            // When both bounds are identical, date and time columns keep the
                            // BETWEEN. Char columns with a blank marker become IS NULL, and
                            // checkbox fields become a '%value%' LIKE. Everything else becomes
                            // plain equality.
                            if (filterItem.items[0].value.Equals(filterItem.items[1].value))
                            {
                                if (filterDetails.field.sql.dataType == SqlDataType.Date || filterDetails.field.sql.dataType == SqlDataType.DateTime ||
                                    filterDetails.field.sql.dataType == SqlDataType.DateTimeSmall || filterDetails.field.sql.dataType == SqlDataType.DateTimeUTC ||
                                    filterDetails.field.sql.dataType == SqlDataType.Time)
                                    fieldSQL = fieldSQL + " BETWEEN " + BuildSqlFieldWhereGroomValue(0, filterItem) + " AND " + BuildSqlFieldWhereGroomValue(1, filterItem) + System.Environment.NewLine;
                                else
                                {
                                    if (filterItem.items[0].value.Equals("!<blank>"))
                                        fieldSQL = fieldSQL + "<>" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                                    else
                                    {
                                        if (filterDetails.field.sql.dataType == SqlDataType.Char && (filterItem.items[0].value.Equals("<blank>") || filterItem.items[0].value.Equals("<null_or_blank>")))
                                            fieldSQL = fieldSQL + " IS NULL" + System.Environment.NewLine;
                                        else if (filterDetails != null && filterDetails.field.comment.Contains("<WritebackMultiCheckbox>"))
                                        {
                                            string val = BuildSqlFieldWhereGroomValue(0, filterItem);
                                            // The wildcards go inside the quotes, after an N
                                            // prefix if there is one. Example: N'abc' becomes
                                            // N'%abc%'.
                                            if (val.StartsWith("N'") && val.EndsWith("'"))
                                            {
                                                val = Strings.ReplaceFirst(val, "N'", "N'%");
                                                val = Strings.ReplaceLast(val, "'", "%'");
                                                fieldSQL = fieldSQL + " LIKE " + val;
                                            }
                                            else if (val.StartsWith("'") && val.EndsWith("'"))
                                            {
                                                val = Strings.ReplaceFirst(val, "'", "'%");
                                                val = Strings.ReplaceLast(val, "'", "%'");
                                                fieldSQL = fieldSQL + " LIKE " + val;
                                            }
                                            else
                                            {
                                                fieldSQL = fieldSQL + "=" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                                                BuildSqlFieldWhereGroomValue(1, filterItem);
                                            }
                                        }
                                        else
                                        {
                                            fieldSQL = fieldSQL + "=" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                                            BuildSqlFieldWhereGroomValue(1, filterItem);
                                        }
                                    }
                                }
                                return true;
                            }
                            else if (filterItem.items[1].value.Equals("<null>"))
                            {
                                fieldSQL = fieldSQL + " >= " + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                                return true;
                            }
                            else
                                fieldSQL = fieldSQL + " BETWEEN " + BuildSqlFieldWhereGroomValue(0, filterItem) + " AND " + BuildSqlFieldWhereGroomValue(1, filterItem) + System.Environment.NewLine;
                        }
                        else
                            fieldSQL = fieldSQL + " BETWEEN " + BuildSqlFieldWhereGroomValue(0, filterItem) + " AND " + BuildSqlFieldWhereGroomValue(1, filterItem) + System.Environment.NewLine;

                        return true;

                    // NotBetween with a <null> upper bound becomes < the first bound. Otherwise
                    // both bounds go into NOT BETWEEN.
                    case FilterOperator.NotBetween:
                        if (filterItem.items.Count == 2 && filterItem.items[1].value.Equals("<null>"))
                        {
                            fieldSQL = fieldSQL + " < " + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                            return true;
                        }
                        else
                            fieldSQL = fieldSQL + " NOT BETWEEN " + BuildSqlFieldWhereGroomValue(0, filterItem) + " AND " + BuildSqlFieldWhereGroomValue(1, filterItem) + System.Environment.NewLine;
                        return true;

                    // In and NotIn are the only operators that build a list from several items.
                    // Ranges, LIKE patterns and null markers can be mixed into the list, joined
                    // with OR.
                    case FilterOperator.In:
                    case FilterOperator.NotIn:
                        // ** this is the only case where we need to support a list of items

                        // Process the multi item for the IN 
                        // let's look for pipe as delimiter, but default to comma if there is none.

                        if (filterItem.items.Count == 1 || (filterItem.items.Count == 2 && filterItem.items[1].value != null && filterItem.items[1].value.Trim().Length == 0))
                        {

                            // A single value, or one followed by a blank second item, is split
                            // into items: on commas if the value has no "!", otherwise on pipes.
                            // This replaces filterItem.items, so the caller's object changes.
                            // Example: "a,b" gives two items, but "!x,y" is split only on pipes.
                            string fi0 = filterItem.items[0].value;
                            char delim = 'X';

                            if (fi0.Length > 0)
                            {
                                if (fi0.Contains(",") && !fi0.Contains("!"))
                                    delim = ',';
                                else if (fi0.Contains("|"))
                                    delim = '|';
                            }

                            if (delim != 'X')
                            {
                                string[] items = fi0.Split(new char[] { delim });

                                filterItem.items.Clear();
                                foreach (string it in items)
                                    filterItem.items.Add(new FilterValue(it));
                            }
                        }

                        // bInParen tracks whether an "IN(" list is open, and numblocks counts the
                        // OR-joined blocks. Before a range, LIKE or null block is added, an open
                        // list is closed first.
                        bool bInParen = false;
                        int numblocks = 0;
                        StringBuilder sbFmt;
                        {
                            // Capacity is 15 characters per item, 100 when there are no items, and
                            // at most 300000. Example: 40 items reserve 600.
                            int fmtBuffer = filterItem.items.Count * 15;
                            if (fmtBuffer < 15)
                                fmtBuffer = 100;
                            if (fmtBuffer > 300000)
                                fmtBuffer = 300000;
                            sbFmt = new StringBuilder(fmtBuffer);
                        }
                        bool insertSpaceMask = false;
                        bool insertSpaceLike = false;
                        string thisVal="";

                        for (int i = 0; i < filterItem.items.Count; i++)
                        {
                            // A range item "lo..hi" is split in two. Value and unresolvedValue are
                            // set to each half in turn for grooming, then both are restored, so
                            // the item keeps its original text. Example: "10..20" gives col
                            // BETWEEN (groomed 10) AND (groomed 20).
                            if (filterItem.items[i].value.Contains(".."))
                            {
                                // close the NotIn syntax first
                                if (bInParen)
                                    sbFmt.Append(")\r\n");

                                bInParen = false;

                                if (numblocks > 0)
                                    sbFmt.Append(" OR ");

                                numblocks++;

                                string ifvalue = filterItem.items[i].value;
                                string ifUnresolvedVal = filterItem.items[i].unresolvedValue;
                                filterItem.items[i].value = Strings.MidZ(ifvalue, 0, ifvalue.IndexOf(".."));
                                filterItem.items[i].unresolvedValue = filterItem.items[i].value;
                                sbFmt.Append(fieldSQL + " BETWEEN " + BuildSqlFieldWhereGroomValue(i, filterItem, false)); // left value

                                filterItem.items[i].value = Strings.MidZ(ifvalue, ifvalue.IndexOf("..") + 2, ifvalue.Length);
                                filterItem.items[i].unresolvedValue = filterItem.items[i].value;

                                sbFmt.Append(" AND " + BuildSqlFieldWhereGroomValue(i, filterItem, true) + "\r\n");
                                filterItem.items[i].value = ifvalue;
                                filterItem.items[i].unresolvedValue = ifUnresolvedVal;
                            }
                            else
                            {
                                thisVal = BuildSqlFieldWhereGroomValue(i, filterItem);

                                // The value !!!, bare, quoted or prefixed, resets the whole
                                // predicate. NotIn gets 565 = 565, which is always true, and In
                                // gets 55 = 66, which is always false.
                                if (i == 0 && filterItem.items.Count == 1 && thisVal.Equals("!!!") || thisVal.Equals("'!!!'") || thisVal.Equals(_sqlUnicodeN + "'!!!'")) // reset where clause
                                {
                                    if (filterItem.op == FilterOperator.NotIn) 
                                        fieldSQL = " 565 = 565 ";
                                    else 
                                        fieldSQL = " 55 = 66 ";
                                    return true;
                                }

                                // For checkbox-list fields, values without << markers get % added
                                // inside their quotes. insertSpaceLike is also set, so the value
                                // is routed to the LIKE handling below.
                                if (!thisVal.Contains("<<") && filterDetails.field.comment.Contains("<WritebackMultiCheckbox>"))
                                {
                                    insertSpaceLike = true;

                                    if (thisVal.StartsWith("N'") && thisVal.EndsWith("'"))
                                    {
                                        thisVal = Strings.ReplaceFirst(thisVal, "N'", "N'%");
                                        thisVal = Strings.ReplaceLast(thisVal, "'", "%'");
                                    }
                                    else if (thisVal.StartsWith("'") && thisVal.EndsWith("'"))
                                    {
                                        thisVal = Strings.ReplaceFirst(thisVal, "'", "'%");
                                        thisVal = Strings.ReplaceLast(thisVal, "'", "%'");
                                    }
                                }

                                // The triple-bracket forms of null and like are reduced to single
                                // brackets so they match the tests below. Other values containing
                                // <<< keep their text.
                                if (thisVal.Contains("<<<"))
                                {
                                    if (thisVal.Equals("'<<<null>'") || thisVal.Equals(_sqlUnicodeN + "'<<<null>'") || thisVal.StartsWith("'<<<like>") || thisVal.StartsWith(_sqlUnicodeN + "'<<<like>"))
                                        thisVal = thisVal.Replace("<<<", "<");
                                }

                                // Null markers add an IS NULL block. If a list is open, it is
                                // closed first with ") OR".
                                if (thisVal.Equals("'<null>'") || thisVal.Equals(_sqlUnicodeN + "'<null>'") || 
                                    thisVal.Equals("<null>") || thisVal.Equals(" Is NUll"))
                                {
                                    thisVal = "null";
                                    if (!bInParen)
                                    {
                                        if (numblocks > 0)
                                            sbFmt.Append(" OR ");
                                        sbFmt.Append(fieldSQL + " IS NULL ");
                                        numblocks++;
                                    }
                                    else
                                    {
                                        sbFmt.Append(") OR " + fieldSQL + " IS NULL ");
                                        bInParen = false;
                                    }
                                }
                                else if (thisVal.Equals(" Is NOT NUll"))
                                {
                                    thisVal = "null";
                                    if (!bInParen)
                                    {
                                        if (numblocks > 0)
                                            sbFmt.Append(" OR ");
                                        sbFmt.Append(fieldSQL + " IS NOT NULL ");
                                        numblocks++;
                                    }
                                    else
                                    {
                                        sbFmt.Append(") OR " + fieldSQL + " IS NOT NULL ");
                                        bInParen = false;
                                    }
                                }
                                else if (insertSpaceLike || thisVal.StartsWith("'<like>") || thisVal.StartsWith(_sqlUnicodeN + "'<like>"))
                                {
                                    thisVal = thisVal.Replace("<like>", "");
                                    if (i == 0) 
                                        insertSpaceLike = true;
                                    
                                    // we need to make this a like!
                                    if (thisVal.Contains("%") || thisVal.Contains("_") || thisVal.Contains("["))
                                    {
                                        if (!bInParen)
                                        {
                                            if (numblocks > 0)
                                                sbFmt.Append(" OR ");
                                            sbFmt.Append(fieldSQL + " LIKE " + thisVal);
                                            numblocks++;
                                        }
                                        else
                                        {
                                            sbFmt.Append(") OR " + fieldSQL + " LIKE " + thisVal);
                                            bInParen = false;
                                        }
                                    }
                                    else
                                    {

                                        if (!bInParen)
                                        {
                                            bInParen = true;

                                            if (numblocks > 0)
                                                sbFmt.Append(" OR ");
                                            sbFmt.Append(fieldSQL + " IN(" + thisVal);
                                            numblocks++;
                                        }
                                        else
                                            sbFmt.Append("," + thisVal);
                                    }
                                }
                                else if (insertSpaceMask || thisVal.StartsWith("'<mask>") || thisVal.StartsWith(_sqlUnicodeN + "'<mask>"))
                                {
                                    thisVal = thisVal.Replace("<mask>", "").Replace("?", "_");

                                    if (i == 0) 
                                        insertSpaceMask = true;

                                    // we need to make this a like!
                                    if (thisVal.Contains("%") || thisVal.Contains("_") || thisVal.Contains("["))
                                    {
                                        if (!bInParen)
                                        {
                                            if (numblocks > 0)
                                                sbFmt.Append(" OR ");
                                            sbFmt.Append(fieldSQL + " LIKE " + thisVal);
                                            numblocks++;
                                        }
                                        else
                                        {
                                            sbFmt.Append(") OR " + fieldSQL + " LIKE " + thisVal);
                                            bInParen = false;
                                        }
                                    }
                                    else
                                    {

                                        if (!bInParen)
                                        {
                                            bInParen = true;

                                            if (numblocks > 0)
                                                sbFmt.Append(" OR ");
                                            sbFmt.Append(fieldSQL + " IN(" + thisVal);
                                            numblocks++;
                                        }
                                        else
                                            sbFmt.Append("," + thisVal);
                                    }
                                }
                                else
                                {
                                    // A value shaped like a quote, backslash ... backslash, %,
                                    // quote becomes a LIKE. When no list is open, the HANA
                                    // platform code turns the backslashes into _. Every other
                                    // value is added to the IN list.
                                    if (thisVal.EndsWith("\\%'") && (thisVal.StartsWith("'\\") || thisVal.StartsWith(_sqlUnicodeN + "'\\")))
                                    {
                                        // we need to make this a like!

                                        if (!bInParen)
                                        {
                                            if (numblocks > 0)
                                                sbFmt.Append(" OR ");
                                            // SAP hana escape sequence is a _ not blackslash
                                            if (_platform == Platform.Other && IsPlatformCode("HANA"))
                                                thisVal = thisVal.Replace("\\", "_");
                                            
                                            sbFmt.Append(fieldSQL + " LIKE " + thisVal);
                                            numblocks++;
                                        }
                                        else
                                        {
                                            sbFmt.Append(") OR " + fieldSQL + " LIKE " + thisVal);
                                            bInParen = false;
                                        }
                                    }
                                    else
                                    {
                                        if (!bInParen)
                                        {
                                            bInParen = true;

                                            if (numblocks > 0)
                                                sbFmt.Append(" OR ");
                                            sbFmt.Append(fieldSQL + " IN(" + thisVal);
                                            numblocks++;
                                        }
                                        else
                                            sbFmt.Append("," + thisVal);
                                    }
                                }
                            }
                        }

                        // The last open list is closed after the loop.
                        if (bInParen)
                            sbFmt.Append(")\r\n");

                        // NotIn wraps everything in NOT ( ... ). In adds brackets only when
                        // OR-joined BETWEEN, LIKE or IS NULL blocks are present. Example: groomed
                        // 'a', 'b' and <null> give "( col IN('a','b') OR col IS NULL )".
                        if (filterItem.op == FilterOperator.NotIn)
                            fieldSQL = " NOT ( " + sbFmt.ToString() + ")" + System.Environment.NewLine;
                        else if (sbFmt.ToString().Contains("BETWEEN") || sbFmt.ToString().Contains("LIKE") || sbFmt.ToString().Contains("IS NULL"))
                            fieldSQL = "( " + sbFmt.ToString() + ")" + System.Environment.NewLine;
                        else
                            fieldSQL = sbFmt.ToString();

                        return true;

                    // The comparisons append their operator and the groomed first value.
                    case FilterOperator.Greater:
                        fieldSQL = fieldSQL + ">" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        return true;
                    case FilterOperator.NotGreater:
                        // Each negated form puts NOT before the whole comparison. Example: " NOT
                        // col>5".
                        fieldSQL = " NOT " + fieldSQL + ">" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        return true;

                    case FilterOperator.GreaterEqual:
                        // The !<blank> value turns >= into an inequality against the groomed
                        // blank.
                        if (filterItem.items[0].value.Equals("!<blank>"))
                            fieldSQL = fieldSQL + "<>" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        else
                            fieldSQL = fieldSQL + ">=" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        return true;
                    case FilterOperator.NotGreaterEqual:
                        fieldSQL = " NOT " + fieldSQL + ">=" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        return true;

                    case FilterOperator.Less:
                        fieldSQL = fieldSQL + "<" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        return true;
                    case FilterOperator.NotLess:
                        fieldSQL = " NOT " + fieldSQL + "<" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        return true;

                    case FilterOperator.LessEqual:
                        fieldSQL = fieldSQL + "<=" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        return true;
                    case FilterOperator.NotLessEqual:
                        fieldSQL = " NOT " + fieldSQL + "<=" + BuildSqlFieldWhereGroomValue(0, filterItem) + System.Environment.NewLine;
                        return true;

                    case FilterOperator.IsLike:
                        {
                            // IsLike first removes stray <ALL>, <BLANK> and <IN> markers from the
                            // groomed pattern. If a <blank> marker is present, any <in> marker is
                            // left in place.
                            string sFl = BuildSqlFieldWhereGroomValue(0, filterItem);

                            // there is probably a bug with the grooming of the where clause - these fix the user 
                            // entering the <ALL> inadvertently in the wrong position
                            if (sFl.Contains("<ALL>"))
                                sFl = sFl.Replace("<ALL>", "");

                            if (sFl.Contains("<BLANK>") || sFl.Contains("<blank>"))
                                sFl = sFl.Replace("<BLANK>", "").Replace("<blank>", "");
                            else if (sFl.Contains("<IN>") || sFl.Contains("<in>"))
                                sFl = sFl.Replace("<in>", "").Replace("<IN>", "");

                            // A null marker anywhere in the pattern gives IS NULL instead of a
                            // LIKE.
                            if (sFl.Contains("<NULL>") || sFl.Contains("<null>"))
                            {
                                fieldSQL = fieldSQL + " IS NULL \r\n";
                                return true;
                            }

                            // A pattern made only of one to three % signs matches everything, so
                            // the always-true 7=7 is written.
                            if (sFl.Contains("'%'") || sFl.Contains("'%%'") || sFl.Contains("'%%%'"))
                            {
                                if (sFl.Equals("'%'") || sFl.Equals("'%%'") || sFl.Equals("'%%%'") || sFl.Equals(_sqlUnicodeN + "'%'") || sFl.Equals(_sqlUnicodeN + "'%%'") || sFl.Equals(_sqlUnicodeN + "'%%%'"))
                                {
                                    fieldSQL = " 7=7\r\n";
                                    return true;
                                }
                            }

                            // For the HANA platform code, backslash-escaped patterns use _ in
                            // place of each backslash.
                            if (_platform == Platform.Other && IsPlatformCode("HANA"))
                            {
                                // SAP hana escape sequence is a _ not blackslash
                                if (sFl.EndsWith("\\%'") && (sFl.StartsWith("'\\") || sFl.StartsWith(_sqlUnicodeN + "'\\"))) 
                                    sFl = sFl.Replace("\\", "_");
                            }

                            fieldSQL = fieldSQL + " LIKE " + sFl + System.Environment.NewLine;
                            return true;
                        }

                    case FilterOperator.NotIsLike:
                        {
                            // NotIsLike treats an all-% pattern as no filter only when <ALL> was
                            // present in the pattern.
                            string sFl = BuildSqlFieldWhereGroomValue(0, filterItem);

                            // there is probably a bug with the grooming of the where clause - these fix the user 
                            // entering the <ALL> inadvertently in the wrong position
                            if (sFl.Contains("<ALL>"))
                            {
                                sFl = sFl.Replace("<ALL>", "");
                                if (sFl.Contains("'%'") || sFl.Contains("'%%'") || sFl.Contains("'%%%'"))
                                {
                                    if (sFl.Equals("'%'") || sFl.Equals("'%%'") || sFl.Equals("'%%%'") || sFl.Equals(_sqlUnicodeN + "'%'") || sFl.Equals(_sqlUnicodeN + "'%%'") || sFl.Equals(_sqlUnicodeN + "'%%%'"))
                                    {
                                        fieldSQL = " 7=7\r\n"; // do the same as above, no output
                                        return true;
                                    }
                                }
                            }

                            if (sFl.Contains("<BLANK>") || sFl.Contains("<blank>"))
                                sFl = sFl.Replace("<BLANK>", "").Replace("<blank>", "");
                            else if (sFl.Contains("<IN>") || sFl.Contains("<in>"))
                                sFl = sFl.Replace("<in>", "").Replace("<IN>", "");
                            else if (sFl.Contains("<NULL>") || sFl.Contains("<null>"))
                            {
                                fieldSQL = fieldSQL + " IS NOT NULL \r\n";
                                return true;
                            }

                            fieldSQL = fieldSQL + " NOT LIKE " + sFl + System.Environment.NewLine;
                            return true;
                        }

                    // IsNull and NotIsNull need no value. The negated form brackets the test.
                    case FilterOperator.IsNull:
                        fieldSQL = fieldSQL + " IS NULL\r\n";
                        return true;
                    case FilterOperator.NotIsNull:
                        fieldSQL = "NOT (" + fieldSQL + " IS NULL )\r\n";
                        return true;

                    // None and unknown operators return true with fieldSQL unchanged. The caller
                    // then receives only the wrapped expression, with no comparison.
                    case FilterOperator.None:
                    default:
                        return true;
                }


            }
            catch (Exception excep)
            {
                // Any exception, including the invalid value-list error thrown above and index
                // errors on empty item lists, is recorded as an ErrorConnection status, and the
                // method returns false.
                _queryItem.status = new Status.Item(Status.Category.ErrorConnection, "", excep.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }
    }
}
