/*
 * Turns one output column's raw field expression into its finished select expression by rewriting
 * the string in place in a fixed order. Platform-specific wrappers come first, then the
 * calc-function transform, then an optional filter-mapping CASE, then the aggregate, then scale,
 * so each later step wraps the text the earlier ones produced. The work reads shared builder
 * state: _queryItem for options, filter, mode and status, plus _platform, _core, _sqlUnicodeN and
 * _queryMainDetails. BuildSyntax supplies the per-platform SQL for each Syntax value. Besides the
 * SQL text, the method also writes outputItem.dataType and can write outputItem.function, so
 * callers must read both after the call. Failures are reported through _queryItem.status rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using galrarix.Library;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {
        /// <summary>
        /// Controls whether the column expression is still raw or already refers to a computed
        /// alias. BuildSqlOutputFunction only ever compares against UseAlais, so None and
        /// ApplyAlais take the same path there.
        /// </summary>
        public enum SelectMode
        {
            /// <summary>
            /// Zero is explicit, so a default-initialised SelectMode is None and gets the full
            /// rewrite pipeline.
            /// </summary>
            None = 0,
            ApplyAlais,
            UseAlais
        }

        /// <summary>
        /// Selects which expression BuildSyntax wraps around the field text. The extra arguments
        /// passed with it, such as the SQL data type or a start and length, depend on the value
        /// chosen.
        /// </summary>
        public enum Syntax
        {
            /// <summary>
            /// SubString is zero, so a default Syntax value means a substring request.
            /// </summary>
            SubString = 0,
            Upper,
            TopSelect,
            TopWhere,
            TopAfterGroupBy,
            TopPercentSelect,
            TopPercentWhere,
            SelectDistinct,
            SelectDistinct2,
            Year,
            YearQuarter,
            YearMonth,
            Quarter,
            Month,
            DayOfMonth,
            WeekOfYear,
            WeekOfYearMonday,
            WeekOfYearSunday,
            DayOfYear,
            Weekday,
            DatePart,
            TimePart,
            HourPart,
            ConvertToDate,
            ConvertToDateTime,
            ConvertToTime,
            ConvertTextToChar,
            ConvertNumToChar,
            Concatenate
        }

        /// <summary>
        /// Rewrites fieldSQL in place into the full select expression for one output column, in
        /// this order: image placeholder, text truncation, calc function, filter mapping,
        /// aggregate, then scale. With UseAlais the column is already computed, so most rewrites
        /// are skipped but outputItem.dataType and the aggregate are still set. Returns false only
        /// when an exception is recorded on the query status.
        /// </summary>
        public bool BuildSqlOutputFunction(ref string fieldSQL, Command.OutputItem outputItem, Builder.SelectMode selectMode)
        {
            // Everything runs inside this try, so any exception, including a bad cast or a null
            // member on details, becomes an Error status and a false result instead of
            // propagating. The filter-mapping block has its own inner catch, so errors there never
            // reach this one.
            try
            {
                // Expressions starting with "J00X.SC" are returned untouched, so no later rewrite,
                // aggregate or scale is applied to them.
                if (fieldSQL.StartsWith("J00X.SC"))
                {
                    // This early exit leaves outputItem.dataType and outputItem.function exactly
                    // as the caller passed them.
                    return true;
                }

                // An explicit cast: if details holds another type, the InvalidCastException goes
                // to the outer catch. If details is null, the first member access below throws and
                // lands there too.
                Command.Objects.ItemDetails details = (Command.Objects.ItemDetails)outputItem.details;


                // In a writeback context outside the entry form, an image column is reduced to a
                // placeholder tag or null on MSSql and TSQL, so only the presence of an image is
                // returned. Other platforms keep the raw column.
                if (details.field.dataTypeBase == Schema.Field.CalDataTypeBase.Binary && _queryItem.OptionsActive() && _queryItem.options.hints.Contains("<WritebackContext/>") && !_queryItem.options.hints.Contains("<WritebackEntryForm/>"))
                {
                    // Only MsSQL reaches the placeholder rewrite. On every other platform the
                    // image column passes through unchanged, even in writeback context.
                    if (_platform == Connection.Platform.MsSQL || _platform == Connection.Platform.MsSQL)
                    {
                        // The column becomes either the literal text '<ImageData/>' or null. Later
                        // steps such as aggregates and scale then wrap this CASE, not the binary
                        // column.
                        fieldSQL = "case when " + fieldSQL + " is not null then '<ImageData/>' else null end";
                    }
                }

                // Under UseAlais the expression already names a computed alias, so wrapping it
                // again in a substring or a conversion would apply the transform twice.
                if (selectMode != SelectMode.UseAlais)
                {
                    // For distinct and tally queries, text columns are cut to 200 characters,
                    // presumably so they can be grouped or made distinct. VarChar is cut with a
                    // substring, or converted to char on OracEBS.
                    if (_queryItem.filter.distinct || _queryItem.mode == QueryMode.Summary || _queryItem.mode == QueryMode.Summary)
                    {
                        // Only columns whose output type is String are shortened. Numeric and date
                        // outputs pass through even in distinct or Summary queries.
                        if (outputItem.dataType == Schema.Field.CalDataType.String)
                        {
                            // SQL types other than VarChar and Integer fall out of the switch
                            // untouched, so a string output backed by another type keeps its full
                            // length.
                            switch (details.field.sql.dataType)
                            {
                                case Schema.Field.SqlDataType.VarChar:
                                    if (_platform == Connection.Platform.Oracle)
                                    {
                                        // ConvertTextToChar gets the same 1 and 200 arguments as
                                        // the substring branch, so both platforms cap the value at
                                        // the same length.
                                        BuildSyntax(Syntax.ConvertTextToChar, ref fieldSQL, 1, 200);
                                    }
                                    else
                                    {
                                        // The arguments 1 and 200 are the start and length passed
                                        // to BuildSyntax. Every platform except Oracle uses this
                                        // branch.
                                        BuildSyntax(Syntax.SubString, ref fieldSQL, 1, 200);
                                    }

                                    break;
                                // A String-typed output backed by an Integer column is turned into
                                // character text first, so the distinct or grouping step sees
                                // text.
                                case Schema.Field.SqlDataType.Integer:
                                    // The conversion always runs before the platform check below,
                                    // because the Oracle rewrite works on the text this call
                                    // produces.
                                    BuildSyntax(Syntax.ConvertTextToChar, ref fieldSQL, 1, 200);
                                    // String.Replace changes every "CAST(" occurrence, including
                                    // any already inside the original field expression.
                                    if (_platform == Connection.Platform.Oracle)
                                    {
                                        // On OracEBS the Int case swaps the generated CAST for
                                        // XMLCAST. This only takes effect if BuildSyntax produced
                                        // a literal "CAST(".
                                        fieldSQL = fieldSQL.Replace("CAST(", "XMLCAST(");
                                    }

                                    break;
                            }
                        }
                    }
                }

                // Each calc case sets outputItem.dataType even under UseAlais. The declared type
                // then matches what the aliased, already-computed column holds, although the SQL
                // is only rewritten when the column is raw.
                switch (outputItem.attributes.GetCalFunction())
                {
                    // No calc function means the field is selected as is, apart from the
                    // Date-column wrapper below. outputItem.dataType is left unchanged.
                    case Command.OutputCalcFunc.None:
                        // The int64 function adds a date-part wrapper only for Date columns on
                        // platforms other than MSSql, and on TSQL only when the column's declared
                        // type is not already "date".
                        if (outputItem.dataType == Schema.Field.CalDataType.Date && selectMode != SelectMode.UseAlais && _platform != Connection.Platform.MsSQL)
                        {
                            // The SQL data type and the declared type text are both read from
                            // details.field.sql. The second one is compared case-insensitively, so
                            // "DATE" and "date" match alike.
                            if (_platform != Connection.Platform.MsSQL || !details.field.sql.orginal.dataType.Equals("date", StringComparison.OrdinalIgnoreCase))
                            {
                                // Only the SQL data type is passed here, unlike the explicit
                                // DatePart calc case, which also passes the declared type string.
                                BuildSyntax
                                    (
                                    Syntax.DatePart,
                                    ref fieldSQL,
                                    details.field.sql.dataType
                                    );
                            }
                        }

                        break;
                    // Substring works on text, so numeric columns are first converted to
                    // characters and only then cut. The output type ends as String whatever the
                    // source type was.
                    case Command.OutputCalcFunc.SubString:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            // Integer columns go through the text conversion with the same 1 and
                            // 200 arguments used for distinct truncation.
                            if (details.field.sql.dataType == Schema.Field.SqlDataType.Integer)
                            {
                                BuildSyntax
                                    (
                                    Syntax.ConvertTextToChar,
                                    ref fieldSQL,
                                    1,
                                    200
                                    );
                            }
                            else if (details.field.sql.dataType == Schema.Field.SqlDataType.Decimal || details.field.sql.dataType == Schema.Field.SqlDataType.Currency)
                            {
                                // Both Decimal and Currency columns are passed as Decimal, so
                                // BuildSyntax formats them with a single numeric-to-char form.
                                BuildSyntax
                                    (Syntax.ConvertNumToChar,
                                    ref fieldSQL,
                                    Schema.Field.SqlDataType.Decimal
                                    );
                            }

                            // Text conversion must come before the substring, because the
                            // substring then runs on the character form of Int, Double or Money
                            // values. The output type becomes Text even under UseAlais.
                            int subStringS3;
                            int subStringS4;
                            // The two substring parameters come from the item's attributes and are
                            // passed in the same argument slots that the distinct truncation fills
                            // with 1 and 200.
                            outputItem.attributes.GetCalFuncSubStringParms(out subStringS3, out subStringS4);
                            BuildSyntax
                                (
                                Syntax.SubString,
                                ref fieldSQL,
                                subStringS3,
                                subStringS4
                                );
                        }

                        // Set outside the UseAlais check, so an aliased substring column is still
                        // typed String.
                        outputItem.dataType = Schema.Field.CalDataType.String;
                        break;
                    // Each date case below follows one pattern: the BuildSyntax wrapper is applied
                    // only when the column is raw, and the resulting type is fixed per function.
                    case Command.OutputCalcFunc.DateYear:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.Year, ref fieldSQL, details.field.sql.dataType);
                        }

                        // The year is a whole number, so the column becomes Integer.
                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DateYearQuarter:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.YearQuarter, ref fieldSQL, details.field.sql.dataType);
                        }

                        // Year and quarter together are typed String, not Integer, so the combined
                        // value is treated as text.
                        outputItem.dataType = Schema.Field.CalDataType.String;
                        break;
                    case Command.OutputCalcFunc.DateYearMonth:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.YearMonth, ref fieldSQL, details.field.sql.dataType);
                        }

                        // Year-month is likewise typed String.
                        outputItem.dataType = Schema.Field.CalDataType.String;
                        break;
                    case Command.OutputCalcFunc.DateQuarter:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.Quarter, ref fieldSQL, details.field.sql.dataType);
                        }

                        // Quarter alone is a whole number, so it is typed Integer.
                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DateMonth:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.Month, ref fieldSQL, details.field.sql.dataType);
                        }

                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DateWeek:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.WeekOfYear, ref fieldSQL, details.field.sql.dataType);
                        }

                        // The plain, Sunday-based and Monday-based week functions map to three
                        // distinct Syntax values but all yield Integer.
                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DateWeekSunday:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.WeekOfYearSunday, ref fieldSQL, details.field.sql.dataType);
                        }

                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DateWeekMonday:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.WeekOfYearMonday, ref fieldSQL, details.field.sql.dataType);
                        }

                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DateWeekDay:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            // The weekday number is typed Integer, like the other single date
                            // parts.
                            BuildSyntax(Syntax.Weekday, ref fieldSQL, details.field.sql.dataType);
                        }

                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DateDay:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.DayOfMonth, ref fieldSQL, details.field.sql.dataType);
                        }

                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DateDayOfYear:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.DayOfYear, ref fieldSQL, details.field.sql.dataType);
                        }

                        outputItem.dataType = Schema.Field.CalDataType.Integer;
                        break;
                    case Command.OutputCalcFunc.DatePart:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            // Unlike the no-calc path, DatePart here also passes the declared type
                            // string, which the Teradata period check below relies on.
                            BuildSyntax(Syntax.DatePart, ref fieldSQL, details.field.sql.dataType, details.field.sql.orginal.dataType);

                            // Applies only to a platform code of 999 identified as Teradata, with
                            // a period(...) source column. The TRUNC call becomes a cast:
                            // "TRUNC(x)" turns into "cast(x as period(date))" by dropping the last
                            // ")" and appending the type.
                            if ((int)_platform == 999 && IsPlatformCode("Teradata") && fieldSQL.Contains("TRUNC(") && details.field.sql.orginal.dataType.StartsWith("period(", StringComparison.OrdinalIgnoreCase))
                            {
                                // Every "TRUNC(" is replaced, and only the last ")" is removed
                                // next. Example: "TRUNC(T1.P)" becomes "cast(T1.P)", the last ")"
                                // sits at index 9, MidZ keeps "cast(T1.P", and appending gives
                                // "cast(T1.P as period(date))".
                                fieldSQL = fieldSQL.Replace("TRUNC(", "cast(");
                                fieldSQL = Strings.MidZ(fieldSQL, 0, fieldSQL.LastIndexOf(")")) + " as period(date))";
                            }
                        }

                        // The output is typed Date even when the Teradata rewrite turns it into a
                        // period cast.
                        outputItem.dataType = Schema.Field.CalDataType.Date;
                        break;
                    case Command.OutputCalcFunc.TimePart:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.TimePart, ref fieldSQL, details.field.sql.dataType);
                        }

                        outputItem.dataType = Schema.Field.CalDataType.Time;
                        break;
                    case Command.OutputCalcFunc.HourPart:
                        if (selectMode != SelectMode.UseAlais)
                        {
                            BuildSyntax(Syntax.HourPart, ref fieldSQL, details.field.sql.dataType);
                        }

                        // The hour part is typed String, not Integer, unlike the date parts above.
                        outputItem.dataType = Schema.Field.CalDataType.String;
                        break;
                }

                // Filter mapping wraps the expression in a CASE. It only applies when a calc
                // string exists and the mapping is active. Any failure inside is swallowed and
                // leaves fieldSQL as it was before this step.
                if (outputItem.attributes.calc.Length > 0 && outputItem.attributes.FilterMappingActive() && selectMode != SelectMode.UseAlais)
                {
                    try
                    {
                        // create case statement in sql for filter mappping
                        string fmCmType;
                        string fmBasedOn;
                        string fmReturnMode;
                        string fmMapping;
                        // An empty ELSE code means unmatched rows fall back to the original column
                        // value when the CASE is built.
                        string fmElseCode = "";

                        outputItem.attributes.FilterMappingGet(out fmCmType, out fmBasedOn, out fmReturnMode, out fmMapping);

                        string fmCase = "";
                        // If the mapping type is neither "FM" nor "CM", fmCase stays empty and no
                        // CASE is built. This default then never takes effect.
                        Query.Library.FilterMap.ReturnMode fmReturnModeR = Query.Library.FilterMap.ReturnMode.UniqueCodeWithBrackets;

                        //resolve any named filters
                        if (fmMapping.Contains("{@") && fmMapping.Contains("}"))
                        {
                            // Named filter references of the form "{@...}" in the mapping text are
                            // expanded in place before parsing.
                            galrarix.Query.Library.Filter.NamedFilterResolver(_queryItem, ref fmMapping, true, false, false);
                        }

                        if (fmCmType.Equals("FM"))
                        {
                            // "FM" parses the mapping against a clone of the core filter map list,
                            // with the return mode taken from the attributes. A parse failure is
                            // recorded on the query status, but building continues.
                            Query.FilterMap.List fmL = Query.Library.FilterMap.Clone(_core);

                            Query.Library.FilterMap.BasedOnType fmBasedOnR = Query.Library.FilterMap.BasedOnTypeGet(fmBasedOn);
                            fmReturnModeR = Query.Library.FilterMap.ReturnModeGet(fmReturnMode);

                            string fmReason;
                            // ParseCodeList writes the tab-separated CASE source into fmCase. Even
                            // on failure, whatever it wrote is still used below.
                            bool fmPassed = Query.Library.FilterMap.ParseCodeList(_core, fmL, fmMapping, fmBasedOnR, _queryItem, false, out fmCase, out fmReason);
                            if (fmPassed == false)
                            {
                                _queryItem.status = new Status.Item(Query.Status.Category.InvalidFilterValue, outputItem.codePath, fmReason, Query.Library.Output.GetCaption(_queryItem, outputItem));
                            }
                        }
                        else if (fmCmType.Equals("CM"))
                        {
                            // "CM" treats the mapping text itself as a single list item under a
                            // fixed code, then parses that code, always returning UniqueCode.
                            Query.FilterMap.List fmL = new Query.FilterMap.List();
                            fmReturnModeR = Query.Library.FilterMap.ReturnMode.UniqueCode;

                            Query.FilterMap.Item fmI = new Query.FilterMap.Item();
                            // The list holds only this one item, so parsing by the fixed code
                            // "CM123" always selects the custom mapping text.
                            fmI.code = "CM123";
                            fmI.mapping = fmMapping;
                            fmL.Add(fmI);

                            string fmReason;
                            // The return value of this call is discarded. Only fmCase decides
                            // whether a CASE is built.
                            Query.Library.FilterMap.ParseCodeList(_core, fmL, "CM123", Query.Library.FilterMap.BasedOnType.UniqueCode, _queryItem, true, out fmCase, out fmReason);
                        }

                        // fmCase is a tab-separated list. A "!#[" entry sets the result value for
                        // the entries that follow it. The other entries are the values or ranges
                        // mapped to that result.
                        if (fmCase.Length != 0)
                        {
                            // non blank full code map statement
                            bool fmCaseLike = fmCase.Contains("..") || fmCase.Contains("<like>");

                            // Each entry is trimmed, so the exact-match tests below, such as
                            // "<null>", tolerate surrounding spaces.
                            string[] fmCaseL = fmCase.Split('\t');
                            for (int i = 0; i < fmCaseL.Length; i++)
                            {
                                fmCaseL[i] = fmCaseL[i].Trim();
                            }

                            string fmSql = "";
                            // If a header has fewer newline parts than the index the return mode
                            // needs, the IndexOutOfRangeException is swallowed by the inner catch,
                            // and fieldSQL keeps its pre-mapping value.
                            string[] fmListThenValue = new string[] { "", "", "", "", "", "" };
                            // Counts the entries written since the last line break. It only
                            // affects the layout of the generated SQL.
                            int fmNewLineDelimiter = 0;
                            // Holds the THEN value of the current group. Entries that come before
                            // any header map to an empty string.
                            string fmLastCode = "";
                            for (int i = 0; i < fmCaseL.Length; i++)
                            {
                                // "<ALL>" entries produce no WHEN clause and do not advance the
                                // line counter.
                                if (fmCaseL[i].Equals("<ALL>"))
                                {
                                    // skip
                                }
                                else if (fmCaseL[i].Trim().Length == 0 || fmCaseL[i].Trim().StartsWith("]"))
                                {
                                    // Only an empty or "]" entry in the final position sets the
                                    // ELSE code. Example: "!#[A]\n...\tx\t" splits with a trailing
                                    // empty entry, so rows matching no WHEN return the code for A.
                                    if (i == fmCaseL.Length - 1)
                                    {
                                        // is last record
                                        fmElseCode = fmLastCode;
                                    }
                                }
                                else
                                {
                                    // The counter advances for headers as well as values, so a
                                    // header counts toward the next line break.
                                    fmNewLineDelimiter++;
                                    // The header test comes first, so header text containing "..",
                                    // "<like>" or "<null>" is never read as a condition.
                                    if (fmCaseL[i].StartsWith("!#["))
                                    {
                                        // After removing "!", the header splits on newline into at
                                        // least 5 parts: unique code with brackets, group, code,
                                        // category and description. The return mode selects which
                                        // part becomes the THEN value, and UniqueCode strips "#["
                                        // and "]".
                                        fmListThenValue = fmCaseL[i].Replace("!", "").Split('\n');
                                        if (fmReturnModeR == Query.Library.FilterMap.ReturnMode.UniqueCodeWithBrackets)
                                        {
                                            fmLastCode = fmListThenValue[0];
                                        }
                                        else if (fmReturnModeR == Query.Library.FilterMap.ReturnMode.UniqueCode)
                                        {
                                            // Example: "#[A1]" with UniqueCode becomes "A1". With
                                            // UniqueCodeWithBrackets it stays "#[A1]".
                                            fmLastCode = fmListThenValue[0].Replace("#[", "").Replace("]", "");
                                        }
                                        else if (fmReturnModeR == Query.Library.FilterMap.ReturnMode.Group)
                                        {
                                            fmLastCode = fmListThenValue[1];
                                        }
                                        else if (fmReturnModeR == Query.Library.FilterMap.ReturnMode.Code)
                                        {
                                            fmLastCode = fmListThenValue[2];
                                        }
                                        else if (fmReturnModeR == Query.Library.FilterMap.ReturnMode.Category)
                                        {
                                            fmLastCode = fmListThenValue[3];
                                        }
                                        else if (fmReturnModeR == Query.Library.FilterMap.ReturnMode.Description)
                                        {
                                            fmLastCode = fmListThenValue[4];
                                        }
                                        else
                                        {
                                            fmLastCode = fmListThenValue[0];
                                        }
                                    }
                                    else if (fmCaseL[i].Contains(@".."))
                                    {
                                        // "A..B" becomes an inclusive range: "x >= 'A' and x <=
                                        // 'B'". The upper bound is taken as at most 1000
                                        // characters after the "..".
                                        int fmC = fmCaseL[i].IndexOf("..");
                                        // Example: for "10..20", fmC is 2, f1 is "10", and MidZ
                                        // from index 4 gives "20". The WHEN then tests x >= '10'
                                        // and x <= '20', each with the _sqlUnicodeN prefix.
                                        string f1 = Strings.MidZ(fmCaseL[i], 0, fmC);
                                        // The range test is checked before the like tests, so an
                                        // entry holding both ".." and "<like>" becomes a range.
                                        string f2 = Strings.MidZ(fmCaseL[i], fmC + 2, 1000);

                                        fmSql +=
                                            "\r\n when " + fieldSQL + ">=" + _sqlUnicodeN + galrarix.Library.Data.SqlChar(f1) + " and " + fieldSQL + " <= " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(f2) + " then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode) + "\r\n";
                                        fmNewLineDelimiter = 0;
                                    }
                                    else if (fmCaseL[i].Contains(@"!<like>"))
                                    {
                                        // "!<like>" is tested before "<like>" because the plain
                                        // test would also match it. The negated entry would then
                                        // become a LIKE with "!" left in its pattern.
                                        string f3 = fmCaseL[i].Replace("!<like>", "");
                                        fmSql +=
                                            "\r\n when " + fieldSQL + " not like " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(f3) + " then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode) + "\r\n";
                                        fmNewLineDelimiter = 0;
                                    }
                                    else if (fmCaseL[i].Contains(@"<like>"))
                                    {
                                        string f3 = fmCaseL[i].Replace("<like>", "");
                                        fmSql +=
                                            "\r\n when " + fieldSQL + " like " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(f3) + " then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode) + "\r\n";
                                        fmNewLineDelimiter = 0;
                                    }
                                    else if (fmCaseL[i].Equals("<null>"))
                                    {
                                        // Null, not-null, blank and not-blank use whole-entry
                                        // equality, so a value that only contains "<null>" falls
                                        // to the plain-value branch.
                                        fmSql +=
                                            "\r\n when " + fieldSQL + " is null then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode) + "\r\n";
                                        fmNewLineDelimiter = 0;
                                    }
                                    else if (fmCaseL[i].Equals("!<null>"))
                                    {
                                        fmSql +=
                                            "\r\n when " + fieldSQL + " is not null then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode) + "\r\n";
                                        fmNewLineDelimiter = 0;
                                    }
                                    else if (fmCaseL[i].Equals("<blank>"))
                                    {
                                        // The blank comparisons use a bare '' literal, without the
                                        // _sqlUnicodeN prefix used for other values.
                                        fmSql +=
                                            "\r\n when " + fieldSQL + " = '' then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode) + "\r\n";
                                        fmNewLineDelimiter = 0;
                                    }
                                    else if (fmCaseL[i].Equals("!<blank>"))
                                    {
                                        fmSql +=
                                            "\r\n when " + fieldSQL + " <> '' then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode) + "\r\n";
                                        fmNewLineDelimiter = 0;
                                    }

                                    else
                                    {
                                        // Plain values start a new line after more than 5 entries,
                                        // or more than 2 in searched mode, to keep the generated
                                        // SQL readable. This does not change the result.
                                        if (fmNewLineDelimiter > 5 || (fmCaseLike == true && fmNewLineDelimiter > 2))
                                        {
                                            // The line break is written before the clause, so it
                                            // separates the previous group of values from this
                                            // one.
                                            fmSql += "\r\n";
                                            fmNewLineDelimiter = 0;
                                        }

                                        if (fmCaseLike == true)
                                        {
                                            // In searched form each value needs the column
                                            // repeated, as "when x = 'v' then 'code'". SqlChar
                                            // quotes both sides.
                                            fmSql +=
                                            " when " + fieldSQL + "=" + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmCaseL[i]) + " then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode);
                                        }
                                        else
                                        {
                                            // In simple form the column is already the CASE
                                            // operand, so only the value appears, as "when 'v'
                                            // then 'code'".
                                            fmSql +=
                                            " when " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmCaseL[i]) + " then " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmLastCode);
                                        }
                                    }
                                }
                            }

                            if (fmElseCode.Length > 0)
                            {
                                // With an ELSE code set, every unmatched row returns that code
                                // instead of its own value.
                                fmSql += "\r\nelse " + _sqlUnicodeN + galrarix.Library.Data.SqlChar(fmElseCode) + "\r\nend\r\n";
                            }
                            else
                            {
                                // Without an ELSE code, unmatched rows keep the column's own
                                // value, so the mapping only relabels the values listed.
                                fmSql += "\r\nelse " + fieldSQL + "\r\nend\r\n";
                            }

                            if (fmCaseLike == true)
                            {
                                // The searched form puts the column inside each WHEN clause, so
                                // none follows "case".
                                fmSql = "case\r\n" + fmSql;
                            }
                            else
                            {
                                fmSql = "case " + fieldSQL + "\r\n" + fmSql;
                            }

                            // The marker comment is part of the SQL text and stays in the final
                            // command.
                            fieldSQL = "/*Filter Mapping*/ " + fmSql;

                        }
                    }
                    catch
                    {

                    }
                }

                //Reverse/stop the aggregation if the underlying source table is a already summary table.
                if (fieldSQL.Contains("/*_AggrPresent*/"))
                {
                    // The marker is always removed and the aggregate switch is skipped, because
                    // the source already holds summed values.
                    fieldSQL = fieldSQL.Replace("/*_AggrPresent*/", "");
                    // Only the recorded function changes, not fieldSQL. An unaggregated item in a
                    // Summary query is reported as Sum, while its SQL stays bare.
                    if (outputItem.function == Query.Command.OutputFunction.None && (_queryItem.mode == QueryMode.Summary || _queryItem.mode == QueryMode.Summary))
                    {
                        outputItem.function = Query.Command.OutputFunction.Sum;
                    }
                }
                else
                {
                    // Each aggregate wraps the current expression, including any calc or
                    // filter-mapping output built above.
                    switch (outputItem.function)
                    {
                        case Query.Command.OutputFunction.None:
                            break;

                        case Query.Command.OutputFunction.Sum:
                            // Double sums are cast to decimal, except on MySql and on platform
                            // code 999.
                            if (details.field.sql.dataType == Schema.Field.SqlDataType.Decimal && _platform != Connection.Platform.MySQL && (int)_platform != 999)
                            {
                                // Only the Decimal SQL type is cast. Currency and Integer sums use
                                // the plain SUM below.
                                fieldSQL = "SUM( CAST(" + fieldSQL + " as decimal) )";
                            }
                            else
                            {
                                // The output type is left as it was, so a summed Integer column
                                // stays Integer.
                                fieldSQL = "SUM(" + fieldSQL + ")";
                            }
                            break;

                        case Query.Command.OutputFunction.SumDistinct:
                            if (details.field.sql.dataType == Schema.Field.SqlDataType.Decimal && _platform != Connection.Platform.MySQL && (int)_platform != 999)
                            {
                                // Uses the same cast rule as Sum, with DISTINCT placed inside the
                                // aggregate before the cast.
                                fieldSQL = "SUM(DISTINCT CAST(" + fieldSQL + " as decimal) )";
                            }
                            else
                            {
                                fieldSQL = "SUM(DISTINCT " + fieldSQL + ")";
                            }
                            break;

                        case Query.Command.OutputFunction.Count:
                            fieldSQL = "COUNT(" + fieldSQL + ")";
                            // A count is always a whole number, so the type becomes Integer
                            // whatever the source type was.
                            outputItem.dataType = Schema.Field.CalDataType.Integer;
                            break;

                        case Query.Command.OutputFunction.CountDistinct:
                            // Same as Count, but duplicate values are counted once. Nulls are
                            // never counted by COUNT.
                            fieldSQL = "COUNT(DISTINCT " + fieldSQL + ")";
                            outputItem.dataType = Schema.Field.CalDataType.Integer;
                            break;

                        case Query.Command.OutputFunction.Average:
                            // Because && binds tighter than ||, Vertica always rounds, while
                            // Teradata rounds only when _queryMainDetails is set. Rounding is to 4
                            // decimals.
                            if ((_queryMainDetails != null && _platform == Connection.Platform.Other && IsPlatformCode("Teradata") || _platform == Connection.Platform.Other && IsPlatformCode("Vertica")))
                            {
                                // Example: an average of 1.23456 comes back as 1.2346.
                                // outputItem.dataType is not changed.
                                fieldSQL = "ROUND(AVG(" + fieldSQL + "),4)";
                            }
                            else
                            {
                                fieldSQL = "AVG(" + fieldSQL + ")";
                            }
                            break;

                        case Query.Command.OutputFunction.AverageDistinct:
                            // Same platform rule as Average, with DISTINCT inside the AVG.
                            if ((_queryMainDetails != null && _platform == Connection.Platform.Other && IsPlatformCode("Teradata") || _platform == Connection.Platform.Other && IsPlatformCode("Vertica")))
                            {
                                fieldSQL = "ROUND(AVG(DISTINCT " + fieldSQL + "),4)";
                            }
                            else
                            {
                                fieldSQL = "AVG(DISTINCT " + fieldSQL + ")";
                            }
                            break;

                        case Query.Command.OutputFunction.Minimum:
                            // MIN and MAX keep the source type, so dates and text stay as they
                            // were.
                            fieldSQL = "MIN(" + fieldSQL + ")";
                            break;

                        case Query.Command.OutputFunction.Maximum:
                            fieldSQL = "MAX(" + fieldSQL + ")";
                            break;

                        // Any other OutputFunction value leaves fieldSQL unaggregated.
                        default:
                            break;
                    }
                }

                //scale
                if (selectMode != SelectMode.UseAlais)
                {
                    // Scale is a multiplier with two special values. -1 negates, 1 means absolute
                    // value and not identity, and any other non-zero value multiplies, for example
                    // 1000 gives "(x) * 1000". It is applied after the aggregate, so it wraps it.
                    if (outputItem.attributes.scale != 0)
                    {
                        // Example: "SUM(x)" with scale -1 becomes "-(SUM(x))", and with scale 1 it
                        // becomes "ABS(SUM(x))". Zero means no scaling at all.
                        if (outputItem.attributes.scale == -1) //invert -
                        {
                            fieldSQL = "-(" + fieldSQL + ")";
                        }
                        else if (outputItem.attributes.scale == 1) //abolute
                        {
                            fieldSQL = "ABS(" + fieldSQL + ")";
                        }
                        else
                        {
                            // Strings.FormatObject turns the multiplier into SQL text. The
                            // parentheses keep it applied to the whole expression, not just its
                            // last term.
                            fieldSQL = "(" + fieldSQL + ") * " + Strings.FormatObject(outputItem.attributes.scale);
                        }
                    }
                }


                // Reached also when the filter mapping failed silently or a mapping parse error
                // was put on the status.
                return true;
            }
            catch (Exception ex)
            {
                // fieldSQL may already be partly rewritten here, because every step updates the
                // ref argument as it goes. The status records the message and the runtime type
                // name with the method name.
                this._queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }
    }
}
