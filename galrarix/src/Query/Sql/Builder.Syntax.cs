/*
 * Turns a column expression into the SQL fragment one connection needs for a named syntax: a
 * substring, upper case, DISTINCT placement, a row or percent limit, a date or time part, a type
 * conversion, or a concatenation. BuildSyntax chooses a template for each syntax. A per-connection
 * override from the SQL attributes comes first; otherwise a switch on the platform enum and
 * platform-code checks supplies a built-in form. Some cases substitute the column and arguments at
 * once and clear the template. Others leave it in a local, and the finally block completes it,
 * first wrapping date-time columns in a UTC-to-local shift on MSSQL, Oracle and Firebird. The
 * composite date cases call the method again for their parts and join the results, so the bool
 * result reports success while the text comes back through the ref parameter.
 */
using System;
using System.Linq;
using System.Reflection;
using galrarix.Connection.Template;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {
        

        #region MD Syntax
        /// <summary>
        /// Build an SQL snippet based on a given syntax
        /// </summary>
        /// <param name="syntex">name of the syntax</param>
        /// <param name="fieldSQL">the column name to apply the syntax to</param>
        /// <param name="parm1">the first argument to provide for the syntax</param>
        /// <param name="parm2">the second argument to provide for the syntax</param>
        /// <param name="parm3">the third argument to provide for the syntax</param>
        /// <returns>true when successful</returns>
        public bool BuildSyntax(Syntax syntex, ref string fieldSQL, int parm1, int parm2, string parm3,Schema.Field.SqlDataType sqlDataType, string sqlDataTypeRaw)
        {
            // Holds the chosen template until the end. Whatever is left here when the method exits
            // is read by the finally block, so each path either clears it or leaves a template
            // with {Sql.Column} in it.
            string tmpSyntax = "";
            // Holds the connection's per-syntax override strings. Each case reads only its own
            // field on this object to decide between the override, a refusal or the built-in
            // platform form.
            SqlAttributes sqlAttributes;

            // Every case runs inside this try, so an exception while reading the attributes or
            // building text is recorded on _queryItem and does not propagate. A return inside the
            // try still runs finally. Because fieldSQL is passed by reference, whatever finally
            // writes to it reaches the caller even after the bool result has been fixed.
            try
            {
                // Per-connection overrides come first. An empty string means the built-in platform
                // default, and "!" means the syntax is unsupported, so the method returns false
                // with fieldSQL untouched.
                sqlAttributes = this._queryMainDetails.connDetails.sqlAttributes;

                // A syntax value with no case of its own reaches the default arm at the bottom,
                // which returns true and leaves fieldSQL as passed. To the caller this looks the
                // same as a supported syntax that produced no change.
                switch (syntex)
                {
                    case Syntax.SubString:   // SUBSTRING(cat_name,3,3)
                        // On return, fieldSQL holds the substring expression. parm1 is the start
                        // and parm2 the length, so column cat_name with 3 and 3 gives
                        // SUBSTRING(cat_name,3,3).
                        if (sqlAttributes.syntexSubString.Length == 0)
                        {
                            // The built-in forms are only used when no override is set. Oracle and
                            // Firebird share one arm by fall-through, and both use SUBSTR with the
                            // start-then-length order.
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "SUBSTR({Sql.Column},{%%1},{%%2})";   // SUBSTR(cat_name,3,3)                            
                                    break;
                                // The when guard means this arm matches only Other connections
                                // whose platform code is InformixDB. Any other Other connection
                                // falls through to default, where its own chain of platform-code
                                // checks runs.
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "SUBSTR({Sql.Column},{%%1},{%%2})";   // SUBSTR(cat_name,3,3)
                                    break;
                                // Access takes MID with the same argument order as SUBSTRING, so
                                // only the function name changes.
                                case galrarix.Connection.Platform.MsAccess:
                                    tmpSyntax = "MID({Sql.Column},{%%1},{%%2})";
                                    break;
                                default:
                                    // Platforms without their own enum value fall to default and
                                    // are told apart by their platform code, so a new engine needs
                                    // a check here or it gets the SQL Server form.
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "SUBSTR({Sql.Column},{%%1},{%%2})";   
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "MID({Sql.Column},{%%1},{%%2})";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "MID({Sql.Column},{%%1},{%%2})";
                                    else 
                                        tmpSyntax = "SUBSTRING({Sql.Column},{%%1},{%%2})";   // SQL Server 2012 or later etc
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexSubString.Equals("!"))
                        {
                            // Clearing tmpSyntax before returning false means the finally block
                            // finds nothing to substitute, so fieldSQL reaches the caller exactly
                            // as it was passed in. Every refusal path below follows the same
                            // pattern.
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexSubString;

                        // The numbers are written as plain integers into the text; they are not
                        // passed as parameters.
                        tmpSyntax = tmpSyntax.Replace("{%%1}", parm1.ToString());
                        // No range check is made on the numbers: parm1 0 or a negative length is
                        // written into the SQL as is, and the database decides what it means.
                        tmpSyntax = tmpSyntax.Replace("{%%2}", parm2.ToString());
                        // The column is inserted last. Any {%%1} or {%%2} text inside the column
                        // expression itself is therefore not touched by the numeric replacements
                        // above.
                        fieldSQL = tmpSyntax.Replace("{Sql.Column}", fieldSQL);

                        // Cleared because fieldSQL is already complete. A template left here would
                        // make the finally block substitute the finished expression into it a
                        // second time.
                        tmpSyntax = "";
                        return true;

                    // Upper takes no numeric arguments; only the column is substituted, so
                    // cat_name gives UPPER(cat_name). The result is written to fieldSQL directly,
                    // so a date-time type gets no time-zone shift from finally on this path.
                    case Syntax.Upper:   
                        if (sqlAttributes.syntexUpper.Length == 0)
                            tmpSyntax = "UPPER({Sql.Column})";   // UPPER(cat_name)
                        else if (sqlAttributes.syntexUpper.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexUpper;

                        // Replace returns the override unchanged when it holds no {Sql.Column}. In
                        // that case fieldSQL becomes the override text alone, and the column is
                        // dropped.
                        fieldSQL = tmpSyntax.Replace("{Sql.Column}", fieldSQL);
                        tmpSyntax = "";
                        return true;
                    
                    // Here fieldSQL is replaced by a keyword rather than wrapped; its input value
                    // is ignored. The result goes where DISTINCT normally sits, and it is empty on
                    // NEXTBASE and on HANA connections coded HANA.
                    case Syntax.SelectDistinct:
                        if (sqlAttributes.syntexSelectDistinct.Length == 0)
                        {
                            // Both tests require the Other enum value as well as the platform
                            // code, so the blank result applies only to Other connections. Every
                            // other enum value gets DISTINCT followed by a space, ready to sit in
                            // front of the column list.
                            if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("NEXTBASE"))
                                fieldSQL = "";
                            else if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("HANA"))
                                fieldSQL = "";
                            else
                                fieldSQL = "DISTINCT ";
                        }
                        else if (sqlAttributes.syntexSelectDistinct.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            fieldSQL = sqlAttributes.syntexSelectDistinct;

                        tmpSyntax = "";
                        return true;

                    // This is the counterpart to SelectDistinct. On NEXTBASE and HANA-coded
                    // connections the DISTINCT keyword is produced here instead, and other
                    // platforms get an empty string. Exactly one of the two positions carries
                    // DISTINCT by default.
                    case Syntax.SelectDistinct2:
                        // This case reads its own override field, separate from SelectDistinct.
                        // Changing the override for one position does not move DISTINCT out of the
                        // other, so the two need to be set together to keep exactly one DISTINCT
                        // in the statement.
                        if (sqlAttributes.syntexSelectDistinct2.Length == 0)
                        {
                            if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("NEXTBASE"))
                                fieldSQL = "DISTINCT ";
                            else if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("HANA"))
                                fieldSQL = "DISTINCT ";
                            else 
                                fieldSQL = "";
                        }
                        else if (sqlAttributes.syntexSelectDistinct2.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            fieldSQL = sqlAttributes.syntexSelectDistinct2;

                        tmpSyntax = "";
                        return true;

                    // A true result with fieldSQL unchanged means the platform has no row limit in
                    // this position. The caller keeps whatever it passed in. Example: MSSQL with
                    // parm1 10 gives "TOP 10", NEXTBASE gives "FIRST 10".
                    case Syntax.TopSelect:   
                        // Oracle, Firebird, Informix and MySQL return true and leave fieldSQL as
                        // passed. For MySQL the limit comes from TopAfterGroupBy instead.
                        if (sqlAttributes.syntexTopSelect.Length == 0)
                        {
                            switch (_platform)
                            {
                                // MSSQL with parm1 25 gives TOP 25. No trailing space is added, so
                                // the caller must place its own separator before the column list.
                                case galrarix.Connection.Platform.MsSQL:
                                    fieldSQL = "TOP " + parm1.ToString();
                                    return true;
                                case galrarix.Connection.Platform.Oracle:
                                    return true;
                                case galrarix.Connection.Platform.Firebird:
                                    return true;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    return true;
                                case galrarix.Connection.Platform.MySQL:
                                    return true;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("NEXTBASE"):
                                    fieldSQL = "FIRST " + parm1.ToString();
                                    return true;
                                // This arm matches Other connections coded HANA or Snowflake. The
                                // inner check sends the Snowflake ones out with fieldSQL
                                // unchanged, while the others get TOP n.
                                case galrarix.Connection.Platform.Other when IsPlatformCode("HANA") || IsPlatformCode("Snowflake"):
                                    // HANA connections coded Snowflake use no TOP clause in the
                                    // select list.
                                    if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("Snowflake"))
                                        return true;
                                    fieldSQL = "TOP " + parm1.ToString();
                                    return true;
                                // Any platform not listed above, including Access and Other
                                // connections with other codes, falls here and gets TOP n.
                                default:
                                    fieldSQL = "TOP " + parm1.ToString();
                                    return true;
                            }
                        }
                        else if (sqlAttributes.syntexTopSelect.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                        {
                            // An override here is a template whose {%%1} becomes the row count. It
                            // does not use {Sql.Column}.
                            tmpSyntax = sqlAttributes.syntexTopSelect;
                            // Only parm1 is substituted. parm2 and parm3 are ignored, and an
                            // override that used {%%2} would keep that placeholder in the output
                            // text.
                            fieldSQL = tmpSyntax.Replace("{%%1}", parm1.ToString());
                        }

                        tmpSyntax = "";
                        return true;
                    // No platform has a built-in row limit in the WHERE position; only an override
                    // produces text.
                    case Syntax.TopWhere: 
                        // All three built-in arms return true without writing anything. Without an
                        // override, fieldSQL comes back exactly as passed, and the caller's WHERE
                        // text is left alone.
                        if (sqlAttributes.syntexTopWhere.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    return true;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    return true;
                                default:
                                    return true;
                            }
                        }
                        else if (sqlAttributes.syntexTopWhere.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                        {
                            tmpSyntax = sqlAttributes.syntexTopWhere;
                            // The override receives only the row count. The incoming text of
                            // fieldSQL is replaced, not wrapped, as in the TopSelect override.
                            fieldSQL = tmpSyntax.Replace("{%%1}", parm1.ToString());
                        }

                        tmpSyntax = "";
                        return true;
                    // A row limit placed after GROUP BY. MySQL with parm1 10 gives "LIMIT 0,10".
                    case Syntax.TopAfterGroupBy:           
                        if (sqlAttributes.syntexTopAfterGroupBy.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    // Informix-class connections get FETCH FIRST only when the
                                    // provider name contains the iSeries provider string, compared
                                    // case-insensitively; other Informix connections return true
                                    // unchanged.
                                    if (_queryMainDetails.connDetails.providerName.ToLower().Contains("IBM.Data.DB2.iSeries".ToLower()))
                                        fieldSQL = "FETCH FIRST  " +parm1.ToString() + " ROWS ONLY";
                                    return true;
                                case galrarix.Connection.Platform.MySQL:
                                    // LIMIT with two arguments is offset then count, so the offset
                                    // is fixed at zero and parm1 10 gives LIMIT 0,10, the first
                                    // ten rows.
                                    fieldSQL = "LIMIT 0," + parm1.ToString();
                                    return true;
                                // Every other platform returns true with fieldSQL untouched. MSSQL
                                // gets its limit from TopSelect instead.
                                default:
                                    return true;
                            }                           
                        }
                        else if (sqlAttributes.syntexTopAfterGroupBy.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                        {
                            tmpSyntax = sqlAttributes.syntexTopAfterGroupBy;
                            fieldSQL = tmpSyntax.Replace("{%%1}", parm1.ToString());
                        }
                        tmpSyntax = "";
                        return true;
                    // Percent limits return false on platforms listed here as lacking them, so
                    // callers can drop the feature. MSSQL and default with parm1 5 give "TOP 5
                    // PERCENT".
                    case Syntax.TopPercentSelect:  
                        if (sqlAttributes.syntexTopPercentSelect.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.MsSQL:
                                    fieldSQL = "TOP " + parm1.ToString() + " PERCENT";
                                    return true;
                                // Oracle, Firebird, MySQL, Informix and NEXTBASE report false
                                // here, even though TopSelect produces a plain row limit for some
                                // of them. A percent request is never turned into a row count on
                                // these platforms.
                                case galrarix.Connection.Platform.Oracle:
                                    tmpSyntax = "";
                                    return false;
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "";
                                    return false;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "";
                                    return false;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "";
                                    return false;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("NEXTBASE"):
                                    tmpSyntax = "";
                                    return false;
                                // Default covers MSSQL-like and unlisted platforms, including
                                // Access, which get TOP n PERCENT. parm1 is not checked against
                                // the 0 to 100 range, so 150 gives TOP 150 PERCENT.
                                default:
                                    fieldSQL = "TOP " + parm1.ToString() + " PERCENT";
                                    return true;
                            }
                        }
                        else if (sqlAttributes.syntexTopPercentSelect.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                        {
                            tmpSyntax = sqlAttributes.syntexTopPercentSelect;
                            fieldSQL = tmpSyntax.Replace("{%%1}", parm1.ToString());
                        }
                        tmpSyntax = "";
                        return true;
                    // Platforms listed here return false; default returns true without adding any
                    // text.
                    case Syntax.TopPercentWhere:
                        if (sqlAttributes.syntexTopPercentWhere.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                    tmpSyntax = "";
                                    return false;
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "";
                                    return false;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "";
                                    return false;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "";
                                    return false;
                                // MSSQL and unlisted platforms reach default and get no text.
                                // Their percent limit is produced in the select list by
                                // TopPercentSelect.
                                default:
                                    return true;
                            }
                        }
                        else if (sqlAttributes.syntexTopPercentWhere.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                        {
                            // As in the other Top cases, the override receives parm1 through
                            // {%%1}, and the incoming fieldSQL text is replaced.
                            tmpSyntax = sqlAttributes.syntexTopPercentWhere;
                            fieldSQL = tmpSyntax.Replace("{%%1}", parm1.ToString());
                        }
                        tmpSyntax = "";
                        return true;

                    // The template stays in tmpSyntax and gets the column in the finally block.
                    // For example, cat_date on ORACLE becomes EXTRACT(YEAR FROM cat_date).
                    case Syntax.Year:   
                        if (sqlAttributes.syntexDateYear.Length == 0)
                        {
                            switch (_platform)
                            {
                                // Firebird, Oracle and Teradata use the standard EXTRACT form.
                                // Every other platform, MSSQL and MySQL included, gets the YEAR()
                                // function.
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "EXTRACT(YEAR FROM {Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Oracle:
                                    tmpSyntax = "EXTRACT(YEAR FROM {Sql.Column})";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "EXTRACT(YEAR FROM {Sql.Column})";
                                    else
                                        tmpSyntax = "YEAR({Sql.Column})";   
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateYear.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexDateYear;
                        return true;

                    // Builds a "year/quarter" text such as 2023/4 from two separate extractions of
                    // the same column. Each step returns false as soon as any piece is
                    // unsupported.
                    case Syntax.YearQuarter:   
                        // Both copies start as the raw column, because each nested call wraps its
                        // own ref argument.
                        string tmpY1 = fieldSQL;
                        string tmpQ1 = fieldSQL;
                        // sqlDataType is passed on, so the nested Year call applies its own
                        // time-zone wrap. The outer call ends with tmpSyntax cleared and so adds
                        // no second wrap.
                        if (!this.BuildSyntax(Syntax.Year, ref tmpY1, sqlDataType))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        // The quarter is built from its own untouched copy of the column, not from
                        // the year expression just produced.
                        if (!this.BuildSyntax(Syntax.Quarter, ref tmpQ1, sqlDataType))
                        {
                            tmpSyntax = "";
                            return false;
                        }

                        // SQLite is detected by platform code alone, whatever the enum value, and
                        // skips the conversion and Concatenate steps below. A column d gives
                        // (year-expression || '/' || cast(quarter-expression as text)).
                        if (this.IsPlatformCode("SQLite"))
                        {
                            // SQLite concatenates with || and needs the quarter cast to text
                            // explicitly.
                            fieldSQL = "(" + tmpY1 + " || '/' || cast(" + tmpQ1 + " as text))";
                            tmpSyntax = "";
                            return true;
                        }

                        else
                        {
                            // Both parts are turned into text before concatenation so that the +
                            // operator on default platforms joins strings rather than adding
                            // numbers.
                            if (!this.BuildSyntax(Syntax.ConvertNumToChar, ref tmpY1, Schema.Field.SqlDataType.Text))
                            {
                                tmpSyntax = "";
                                return false;
                            }
                            if (!this.BuildSyntax(Syntax.ConvertNumToChar, ref tmpQ1, Schema.Field.SqlDataType.Text))
                            {
                                tmpSyntax = "";
                                return false;
                            }
                            // The two Concatenate calls build year, then year plus '/', then the
                            // quarter. The order matters, because each call appends parm3 to the
                            // running expression.
                            if (!this.BuildSyntax(Syntax.Concatenate, ref tmpY1, "'/'"))
                            {
                                tmpSyntax = "";
                                return false;
                            }
                            // tmpQ1, already converted to text, is passed as parm3 and appended
                            // after the separator. On MSSQL the result reads CAST(year AS
                            // varchar(20)) + '/' + CAST(quarter AS varchar(20)), for example
                            // 2023/4.
                            if (!this.BuildSyntax(Syntax.Concatenate, ref tmpY1, tmpQ1))
                            {
                                tmpSyntax = "";
                                return false;
                            }
                            fieldSQL = tmpY1;
                            tmpSyntax = "";
                            return true;
                        }

                    // Builds "year/month" with a two-digit month, so 2023 and 3 give 2023/03. That
                    // text sorts in date order.
                    case Syntax.YearMonth:   
                        // Mirrors YearQuarter, with Month in place of Quarter and an extra step
                        // that pads the month to two digits.
                        string tmpY2 = fieldSQL;
                        string tmpM2 = fieldSQL;
                        if (!this.BuildSyntax(Syntax.Year, ref tmpY2, sqlDataType))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        if (!this.BuildSyntax(Syntax.Month, ref tmpM2, sqlDataType))
                        {
                            tmpSyntax = "";
                            return false;
                        }

                        // This SQLite path skips the zero padding, so March comes out as 2023/3
                        // and not 2023/03.
                        if (this.IsPlatformCode("SQLite"))
                        {
                            fieldSQL = "(" + tmpY2 + " || '/' || " + tmpM2 + ")";
                            tmpSyntax = "";
                            return true;
                        }

                        else
                        {                       
                            if (!this.BuildSyntax(Syntax.ConvertNumToChar, ref tmpY2, Schema.Field.SqlDataType.Text))
                            {
                                tmpSyntax = "";
                                return false;
                            }
                            if (!this.BuildSyntax(Syntax.ConvertNumToChar, ref tmpM2, Schema.Field.SqlDataType.Text))
                            {
                                tmpSyntax = "";
                                return false;
                            }
                            // Prefixing '0' and keeping the last two characters pads the month: 3
                            // becomes '03' and stays '03', and 12 becomes '012' and then '12'.
                            string tmpM3 = "'0'";
                            // tmpM3 starts as the quoted literal '0' and has the converted month
                            // appended. On MSSQL it reads '0' + CAST(MONTH(d) AS varchar(20)).
                            if (!this.BuildSyntax(Syntax.Concatenate, ref tmpM3, tmpM2))
                            {
                                tmpSyntax = "";
                                return false;
                            }
                            // Each arm below keeps the last two characters of that padded text and
                            // writes the result back into tmpM3.
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    // A negative start in SUBSTR counts from the end of the
                                    // string, so -2,2 takes the last two characters.
                                    tmpM3 = "SUBSTR(" + tmpM3 + ",-2,2)";
                                    break;
                                case galrarix.Connection.Platform.MsSQL:
                                    // RIGHT(x,2) keeps the last two characters, whether the text
                                    // holds one digit after the zero or two.
                                    tmpM3 = "RIGHT(" + tmpM3 + ",2)";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "substr(" + tmpM3 + ",character_length(" + tmpM3 + ")-2,2)";
                                    else if (IsPlatformCode("ApacheDrill"))
                                        tmpM3 = "substr(LPAD(" + tmpM3 + ",3,'0'),2,2)";
                                    else if (IsPlatformCode("MongoDB DSN"))
                                    {
                                        // This connection formats the date directly: the first
                                        // seven characters of the date with '-' replaced, so
                                        // 2023-03-15 gives 2023/03. It returns before the year and
                                        // month pieces are used.
                                        fieldSQL = "replace(substr(date(" + fieldSQL + "),1,7),'-','/')";
                                        // tmpSyntax is cleared so finally adds nothing. This path
                                        // ignores any Year or Month override and the expressions
                                        // built above, because it works from the raw column.
                                        tmpSyntax = "";
                                        return true;
                                    }
                                    else
                                        tmpM3 = "RIGHT(" + tmpM3 + ",2)";
                                    break;
                            }
                            // The separator is appended before the padded month, giving year ||
                            // '/' || month.
                            if (!this.BuildSyntax(Syntax.Concatenate, ref tmpY2, "'/'"))
                            { tmpSyntax = "";return false; }
                            // The padded month is appended after the separator. For 2023 and 3 on
                            // MSSQL this reads CAST(YEAR(d) AS varchar(20)) + '/' + RIGHT('0' +
                            // CAST(MONTH(d) AS varchar(20)),2), giving 2023/03.
                            if (!this.BuildSyntax(Syntax.Concatenate, ref tmpY2, tmpM3))
                            { tmpSyntax = "";return false; }
                            fieldSQL = tmpY2;
                            tmpSyntax = "";
                            return true;
                        }

                    // Returns the quarter as a number 1 to 4. The Oracle-style form casts
                    // TO_CHAR's 'Q' back to INT so it sorts numerically.
                    case Syntax.Quarter:   
                        if (sqlAttributes.syntexDateQuarter.Length == 0)
                        {
                            switch (_platform)
                            {
                                // Oracle and Firebird fall through to one shared arm. TO_CHAR with
                                // 'Q' yields text, which is cast to INT so that quarter 4 compares
                                // as the number 4.
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "CAST(TO_CHAR({Sql.Column},'Q') AS INT)"; // want quarter number as a major sorting ordinal - See http://www.prodata.ie/Firebird/ref_datetime_functions.htm
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    // MySQL and Informix both call QUARTER(). They need separate
                                    // arms only because Informix is matched through a guarded
                                    // Other case.
                                    tmpSyntax = "QUARTER({Sql.Column})";  
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "QUARTER({Sql.Column})";  
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    // Access's DATEPART takes the interval as a quoted string, 'q'
                                    // for quarter, while the MSSQL form below takes the bare
                                    // keyword quarter.
                                    tmpSyntax = "DATEPART('q',{Sql.Column})";  
                                    break;
                                case galrarix.Connection.Platform.MsSQL:
                                    tmpSyntax = "DATEPART(quarter,{Sql.Column})";   
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "CAST(TO_CHAR({Sql.Column},'Q') AS INT)";  
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "DATEPART('q',{Sql.Column})";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "DATEPART('q',{Sql.Column})";
                                    else if (IsPlatformCode("CDataOData"))
                                        tmpSyntax = "DATEPART('q',{Sql.Column})";
                                    else
                                        tmpSyntax = "QUARTER({Sql.Column})";   
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateQuarter.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexDateQuarter;
                        // As with Year, the column and any time-zone wrap are added in finally.
                        return true;

                    // Like Year, the template is filled in by the finally block.
                    case Syntax.Month:
                        if (sqlAttributes.syntexDateMonth.Length == 0)
                        {
                            switch (_platform)
                            {
                                // Same platform split as Year: EXTRACT for Firebird, Oracle and
                                // Teradata, and MONTH() for the rest. Every built-in form returns
                                // a number from 1 to 12.
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "EXTRACT(MONTH FROM {Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Oracle:
                                    tmpSyntax = "EXTRACT(MONTH FROM {Sql.Column})";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "EXTRACT(MONTH FROM {Sql.Column})";
                                    else
                                        tmpSyntax = "MONTH({Sql.Column})";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateMonth.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexDateMonth;
                        // The template stays in tmpSyntax, so finally completes it and applies the
                        // date-time shift where it applies.
                        return true;

                    // Returns the day within the month, 1 to 31. Informix gets DAY() through its
                    // own guarded arm, the same text the default gives.
                    case Syntax.DayOfMonth:
                        if (sqlAttributes.syntexDateDayOfMonth.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "EXTRACT(DAY FROM {Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "DAY({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Oracle:
                                    tmpSyntax = "EXTRACT(DAY FROM {Sql.Column})";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "EXTRACT(DAY FROM {Sql.Column})";
                                    else
                                        tmpSyntax = "DAY({Sql.Column})";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateDayOfMonth.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexDateDayOfMonth;
                        // Completed by finally, like the other date parts that leave a template
                        // behind.
                        return true;

                    // Week numbering differs by engine: 'WW' counts seven-day blocks from 1
                    // January, while MSSQL DATEPART(week) and MySQL WEEKOFYEAR follow their own
                    // rules. Results are not comparable across platforms.
                    case Syntax.WeekOfYear:   
                        if (sqlAttributes.syntexDateWeekOfYear.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    // TO_CHAR gives text such as '07', and the cast back to INT
                                    // turns it into the number 7 so it sorts numerically.
                                    tmpSyntax = "CAST(TO_CHAR({Sql.Column},'WW') AS INT)";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "WEEKOFYEAR({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "WEEK({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    // Access takes 'ww' as a quoted interval string for the week
                                    // number.
                                    tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsSQL:
                                    tmpSyntax = "DATEPART(week,{Sql.Column})";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "CAST(TO_CHAR({Sql.Column},'WW') AS INT)";
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    else if (IsPlatformCode("CDataOData"))
                                        tmpSyntax = "DATEPART('week',{Sql.Column})";
                                    else
                                        tmpSyntax = "WEEK({Sql.Column})";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateWeekOfYear.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexDateWeekOfYear;
                        return true;

                    // ISO weeks start on Monday. MySQL WEEK mode 1 and Informix WEEK_ISO are used
                    // for that here.
                    case Syntax.WeekOfYearMonday:   
                        if (sqlAttributes.syntexDateWeekOfYearMonday.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    // Oracle, Firebird and Teradata use the 'IW' mask, cast to INT
                                    // as in the other TO_CHAR date parts.
                                    tmpSyntax = "CAST(TO_CHAR({Sql.Column},'IW') AS INT)"; // ISO 8601 Week
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "WEEK({Sql.Column},1)";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "WEEK_ISO({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    // Access, Excel and CSV use DATEPART('ww') with no first-day
                                    // argument, which is the same text WeekOfYear produces for
                                    // them.
                                    tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "CAST(TO_CHAR({Sql.Column},'IW') AS INT)"; // ISO 8601 Week
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    else if (IsPlatformCode("CDataOData"))
                                        tmpSyntax = "DATEPART('ww',{Sql.Column},1)";
                                    else
                                        tmpSyntax = "DATEPART(isowk,{Sql.Column})";  // ISO 8601 Week
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateWeekOfYearMonday.Equals("!"))
                            return false;
                        else
                        {
                            tmpSyntax = sqlAttributes.syntexDateWeekOfYearMonday;
                            if (tmpSyntax.Length == 0) 
                                tmpSyntax = sqlAttributes.syntexDateWeekOfYear;
                        }
                        return true;

                    // Oracle-style and default forms subtract one day from the column before
                    // taking the ISO week.
                    case Syntax.WeekOfYearSunday:
                        if (sqlAttributes.syntexDateWeekOfYearSunday.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    // Oracle, Firebird and Teradata take the ISO week of the value
                                    // shifted back by one day and cast the resulting text to INT.
                                    tmpSyntax = "CAST(TO_CHAR({Sql.Column}-1,'IW') AS INT)"; // ISO 8601 Week
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    // MySQL WEEK mode 0 counts weeks that start on Sunday.
                                    tmpSyntax = "WEEK({Sql.Column},0)";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    // Informix uses WEEK_ISO here, the same text as in
                                    // WeekOfYearMonday.
                                    tmpSyntax = "WEEK_ISO({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "CAST(TO_CHAR({Sql.Column}-1,'IW') AS INT)"; // ISO 8601 Week
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "DATEPART('ww',{Sql.Column})";
                                    else if (IsPlatformCode("CDataOData"))
                                        tmpSyntax = "DATEPART('week',{Sql.Column})";
                                    else
                                        tmpSyntax = "DATEPART(isowk,DATEADD(d,-1,{Sql.Column}))";  // ISO 8601 Week
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateWeekOfYearSunday.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                        {
                            tmpSyntax = sqlAttributes.syntexDateWeekOfYearSunday;
                            if (tmpSyntax.Length==0)
                                tmpSyntax = sqlAttributes.syntexDateWeekOfYear;
                        }
                        return true;
                    
                    // Day of the year, 1 to 366.
                    case Syntax.DayOfYear:
                        // Several built-in templates here end with a trailing space, and that
                        // space stays in fieldSQL after substitution.
                        if (sqlAttributes.syntexDateDayOfYear.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "CAST(TO_CHAR({Sql.Column},'DDD') AS INT)";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "DAYOFYEAR({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "DAYOFYEAR({Sql.Column}) ";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    // Access takes 'y' as the interval string for day of year.
                                    tmpSyntax = "DATEPART('y',{Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsSQL:
                                    tmpSyntax = "DATEPART(dayofyear,{Sql.Column})";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "CAST(TO_CHAR({Sql.Column},'DDD') AS INT) ";
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "DATEPART('y',{Sql.Column})";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "DATEPART('y',{Sql.Column})";
                                    else
                                        tmpSyntax = "DAYOFYEAR({Sql.Column}) ";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateDayOfYear.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexDateDayOfYear;
                        return true;

                    // Weekday numbering differs by engine. MySQL WEEKDAY counts from 0, and the
                    // others count from 1, starting on a day set by the engine or session.
                    case Syntax.Weekday:   
                        if (sqlAttributes.syntexDateWeekDay.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "CAST(TO_CHAR({Sql.Column},'D') AS INT) ";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    // MySQL WEEKDAY gives 0 for Monday through 6 for Sunday, so
                                    // results here run 0 to 6 while the other forms run 1 to 7.
                                    tmpSyntax = "WEEKDAY({Sql.Column}) ";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "DAYOFWEEK({Sql.Column}) ";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    tmpSyntax = "DATEPART('w',{Sql.Column})";
                                    break;
                                // MSSQL has no arm in this switch and reaches the
                                // DATEPART(weekday) fallback. There, which day counts as 1 follows
                                // the session's DATEFIRST setting.
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "CAST(TO_CHAR({Sql.Column},'D') AS INT) ";
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "DATEPART('w',{Sql.Column})";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "DATEPART('w',{Sql.Column})";
                                    else
                                        tmpSyntax = "DATEPART(weekday,{Sql.Column})";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDateWeekDay.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexDateWeekDay;
                        return true;

                    // Platforms not listed return true with fieldSQL unchanged, because no
                    // conversion is applied.
                    case Syntax.ConvertToDate:   
                        if (sqlAttributes.syntexConvertDate.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    // The text must be in year-month-day form for TO_DATE with
                                    // this mask to parse it.
                                    tmpSyntax = "TO_DATE({Sql.Column},'yyyy-mm-dd')";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    // Informix and MySQL both use DATE(), which accepts a
                                    // date-time value as well as text.
                                    tmpSyntax = "DATE({Sql.Column}) ";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "DATE({Sql.Column}) ";
                                    break;
                                // Returning from inside the inner switch leaves tmpSyntax empty,
                                // so finally neither wraps nor substitutes, and fieldSQL stays as
                                // passed.
                                default:
                                    return true;
                            }
                        }
                        else if (sqlAttributes.syntexConvertDate.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexConvertDate;
                        return true;

                    // Platforms not listed return true with the column unchanged.
                    case Syntax.ConvertToDateTime:   
                        if (sqlAttributes.syntexConvertDateTime.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    // The mask uses 24-hour time, so the text must look like
                                    // 2023-03-15 14:05:00. Because the template contains
                                    // TO_DATE({Sql.Column}, the finally block does not add
                                    // NEW_TIME around the text argument.
                                    tmpSyntax = "TO_DATE({Sql.Column},'yyyy-mm-dd hh24:mi:ss')";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    // Informix rebuilds the value from its date and time parts.
                                    tmpSyntax = "TIMESTAMP(DATE({Sql.Column}),TIME({Sql.Column}))";
                                    break;
                                default:
                                    // MSSQL, MySQL and unlisted platforms return with tmpSyntax
                                    // empty, so the column passes through without any conversion.
                                    return true;
                            }
                        }
                        else if (sqlAttributes.syntexConvertDateTime.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexConvertDateTime;
                        return true;

                    // Produces a time of day from a date-time value. The MSSQL form uses CONVERT
                    // style 8 for hh:mi:ss text, and the Oracle-style form produces the same
                    // pattern through TO_CHAR.
                    case Syntax.ConvertToTime:   
                        if (sqlAttributes.syntexConvertDateToTime.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "TO_CHAR({Sql.Column},'hh24:mi:ss')";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "TIME({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "TIME({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsSQL:
                                    tmpSyntax = tmpSyntax = "CONVERT(VARCHAR,{Sql.Column},8)";
                                    break;
                                default:
                                    // Unlike the two date conversions above, unlisted platforms
                                    // still get a conversion, TIME(), instead of the column
                                    // unchanged.
                                    tmpSyntax = "TIME({Sql.Column})";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexConvertDateToTime.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexConvertDateToTime;
                        // The template is completed in finally. A DateTime column on MSSQL is
                        // therefore shifted to local time before CONVERT takes its time part.
                        return true;

                    // Long text is cast to a character type and cut to at most 200 characters, so
                    // it can be grouped or compared. Any characters past 200 are lost.
                    case Syntax.ConvertTextToChar:   
                        if (sqlAttributes.syntexConvertTextToChar.Length == 0)
                        {
                            switch (_platform)
                            {
                                // Oracle, Firebird, Informix and Teradata use SUBSTR; the rest use
                                // SUBSTRING, with the same start of 1 and length of 200.
                                case galrarix.Connection.Platform.Oracle:
                                    tmpSyntax = "SUBSTR(CAST({Sql.Column} AS VARCHAR(200)),1,200) ";// truncate after 200 chars
                                    break;
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "SUBSTR(CAST({Sql.Column} AS VARCHAR(200)),1,200) ";// truncate after 200 chars
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "SUBSTR(CAST({Sql.Column} AS VARCHAR(200)),1,200) ";// truncate after 200 chars
                                    break;
                                case galrarix.Connection.Platform.MsSQL:
                                    // MSSQL casts to VARCHAR(MAX) first, so the cast itself does
                                    // not truncate before SUBSTRING.
                                    tmpSyntax = "SUBSTRING(CAST({Sql.Column} AS VARCHAR(MAX)),1,200) ";// truncate after 200 chars
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    // MySQL casts to CHAR(200), which already limits the value to
                                    // 200 characters before SUBSTRING runs.
                                    tmpSyntax = "SUBSTRING(CAST({Sql.Column} AS CHAR(200)),1,200) ";// truncate after 200 chars
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "SUBSTR(CAST({Sql.Column} AS VARCHAR(200)),1,200) ";// truncate after 200 chars
                                    else
                                        tmpSyntax = "SUBSTRING(CAST({Sql.Column} AS VARCHAR(200)),1,200) ";// truncate after 200 chars
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexConvertTextToChar.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexConvertTextToChar;

                        // This case substitutes itself and clears tmpSyntax, so the finally block
                        // adds no time-zone shift here.
                        fieldSQL = tmpSyntax.Replace("{Sql.Column}", fieldSQL);
                        tmpSyntax = "";
                        return true;

                    // Used by the composite date cases to turn numbers into text before
                    // concatenation. The default cast allows up to 20 characters.
                    case Syntax.ConvertNumToChar:  
                        if (sqlAttributes.syntexConvertNumToChar.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "TO_CHAR({Sql.Column}) ";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "TO_CHAR({Sql.Column}) ";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    // Access, Excel and CSV use STR, which puts a leading space
                                    // before positive numbers, and TRIM removes it, so 2023
                                    // becomes '2023'.
                                    tmpSyntax = "TRIM(STR({Sql.Column})) ";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    // MySQL turns the number into a character string with CONVERT
                                    // ... USING utf8.
                                    tmpSyntax = "CONVERT ( {Sql.Column} USING utf8 ) ";
                                    break;
                                // MSSQL has no arm here and reaches the CAST fallback at the end
                                // of default.
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "TO_CHAR({Sql.Column}) ";
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "TRIM(STR({Sql.Column})) ";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "TRIM(STR({Sql.Column})) ";
                                    else
                                        tmpSyntax = "CAST({Sql.Column} AS varchar(20))";                             
                                    break;

                            }
                        }
                        else if (sqlAttributes.syntexConvertNumToChar.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexConvertNumToChar;

                        // Substituted here, with tmpSyntax then cleared, so no time-zone wrap is
                        // applied even if the call passes a date-time type.
                        fieldSQL = tmpSyntax.Replace("{Sql.Column}", fieldSQL);
                        tmpSyntax = "";
                        return true;

                    // Strips the time of day and keeps the date. On MSSQL the form depends on the
                    // raw column type name in sqlDataTypeRaw.
                    case Syntax.DatePart:
                        if (sqlAttributes.syntexDatePart.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                    // TRUNC on a date value drops the time and keeps midnight of
                                    // the same day.
                                    tmpSyntax = "TRUNC({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "TRUNC({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "DATE({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "DATE({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    // Access first tests IsDate and yields null for values that
                                    // are not dates. Valid values are formatted as yyyy-mm-dd and
                                    // turned back into a date with cdate, which removes the time.
                                    tmpSyntax = "IIf(IsDate({Sql.Column})=True,cdate(format({Sql.Column},\"yyyy-mm-dd\")),null)";
                                    break;
                                // sqlDataTypeRaw is read only on this MSSQL path. A null value
                                // here would raise an exception, which the catch records before
                                // returning false.
                                case galrarix.Connection.Platform.MsSQL:
                                    // Counting whole days from a base date and adding them back
                                    // gives midnight of the same day. datetime2 and datetimeoffset
                                    // columns use the 0001-01-01 base with a datetime2 result, and
                                    // other columns use base 0.
                                    if (sqlDataTypeRaw.Length > 0 && (sqlDataTypeRaw.StartsWith("datetime2", StringComparison.OrdinalIgnoreCase) || sqlDataTypeRaw.StartsWith("datetimeoffset", StringComparison.OrdinalIgnoreCase)))
                                        tmpSyntax = "DATEADD(DD,DATEDIFF(DD,'0001-01-01',{Sql.Column}),cast('0001-01-01' as datetime2))";
                                    else if (sqlDataTypeRaw.Length > 0 && sqlDataTypeRaw.Equals("date", StringComparison.OrdinalIgnoreCase))
                                        tmpSyntax = "{Sql.Column}";
                                    else
                                        tmpSyntax = "DATEADD(DD,0,DATEDIFF(DD,0,{Sql.Column}))";
                                    // For the fallback form, DATEDIFF from base 0 counts whole
                                    // days, and adding zero days to that count turns it back into
                                    // a datetime at midnight. 2023-03-15 14:05 becomes 2023-03-15
                                    // 00:00:00.
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                    {
                                        // Teradata truncates only date-time types; every other
                                        // sqlDataType passes through unchanged.
                                        if (sqlDataType == Schema.Field.SqlDataType.Date)
                                            tmpSyntax = "{Sql.Column}";
                                        else if (sqlDataType == Schema.Field.SqlDataType.DateTimeSmall || sqlDataType == Schema.Field.SqlDataType.DateTime)
                                            tmpSyntax = "TRUNC({Sql.Column})";
                                        else
                                            tmpSyntax = "{Sql.Column}";  
                                    }
                                    else if (IsPlatformCode("Excel"))
                                    {
                                        // Excel and CSV use DateValue, which keeps only the date
                                        // portion of the value.
                                        tmpSyntax = "DateValue({Sql.Column})";
                                    }
                                    else if (IsPlatformCode("CSV"))
                                    {
                                        tmpSyntax = "DateValue({Sql.Column})";
                                    }
                                    else if (IsPlatformCode("CDataOData"))
                                    {
                                        // CDataOData connections pass the column through
                                        // unchanged.
                                        tmpSyntax = "{Sql.Column}";
                                    }
                                    else
                                        tmpSyntax = "DATE({Sql.Column})";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexDatePart.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexDatePart;
                        // Completed in finally. A DateTime column on MSSQL is shifted to local
                        // time before truncation, so the resulting day can differ from the stored
                        // UTC day.
                        return true;
                    
                    // Returns the time of day as hh:mm:ss text on most platforms. MySQL takes the
                    // rightmost eight characters of the value.
                    case Syntax.TimePart:
                        if (sqlAttributes.syntexTimePart.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    tmpSyntax = "TO_CHAR({Sql.Column},'hh24:mi:ss')";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    // RIGHT(x,8) takes the last eight characters. With a value
                                    // whose text form is 2023-03-15 14:05:09, that gives 14:05:09.
                                    tmpSyntax = "CAST(RIGHT({Sql.Column},8) as CHAR)";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "TIME({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsSQL:
                                    tmpSyntax = "CONVERT(VARCHAR,{Sql.Column},8)";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    tmpSyntax = "FORMAT({Sql.Column},'HH:mm:ss')";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "TO_CHAR({Sql.Column},'hh24:mi:ss')";
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "FORMAT({Sql.Column},'HH:mm:ss')";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "FORMAT({Sql.Column},'HH:mm:ss')";
                                    else
                                        tmpSyntax = "TIME({Sql.Column})";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexTimePart.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexTimePart;

                        // Substituted here and cleared, so unlike ConvertToTime, TimePart never
                        // receives the time-zone shift from finally.
                        fieldSQL = tmpSyntax.Replace("{Sql.Column}", fieldSQL);
                        tmpSyntax = "";
                        return true;

                    // Oracle-style and MSSQL forms give the hour as two characters of text, for
                    // example '09', while HOUR() forms give a number.
                    case Syntax.HourPart:
                        if (sqlAttributes.syntexHourPart.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    // Characters 1 and 2 of the hh24:mi:ss text are the hour, so
                                    // 09:30:00 gives '09'. The MSSQL form below slices style 8
                                    // text the same way.
                                    tmpSyntax = "SUBSTR(TO_CHAR({Sql.Column},'hh24:mi:ss'),1,2)";
                                    break;
                                case galrarix.Connection.Platform.MySQL:
                                    tmpSyntax = "HOUR({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    tmpSyntax = "HOUR({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = "HOUR({Sql.Column})";
                                    break;
                                case galrarix.Connection.Platform.MsSQL:
                                    tmpSyntax = "SUBSTRING(CONVERT(VARCHAR,{Sql.Column},8),1,2)";
                                    break;
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = "SUBSTR(TO_CHAR({Sql.Column},'hh24:mi:ss'),1,2)";
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = "HOUR({Sql.Column})";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = "HOUR({Sql.Column})";
                                    else
                                        tmpSyntax = "HOUR({Sql.Column})";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexHourPart.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else
                            tmpSyntax = sqlAttributes.syntexHourPart;
                        // Completed by finally, so for DateTime columns on MSSQL, Oracle and
                        // Firebird the hour is read after the UTC-to-local shift.
                        return true;

                    // Appends parm3 to fieldSQL. With the default " + " operator, fieldSQL a and
                    // parm3 '/' give a + '/'. MySQL and CDataOData-coded connections give
                    // CONCAT(a,'/').
                    case Syntax.Concatenate:
                        if (sqlAttributes.syntexConcatenate.Length == 0)
                        {
                            switch (_platform)
                            {
                                case galrarix.Connection.Platform.Oracle:
                                case galrarix.Connection.Platform.Firebird:
                                    // Oracle, Firebird, Informix and Teradata join with ||;
                                    // Access, Excel and CSV use &; every other platform falls to
                                    // +.
                                    tmpSyntax = " || ";
                                    break;
                                case galrarix.Connection.Platform.Other when IsPlatformCode("InformixDB"):
                                    tmpSyntax = " || ";
                                    break;
                                case galrarix.Connection.Platform.MsAccess:
                                    tmpSyntax = " & ";
                                    break;
                                // MySQL builds CONCAT directly and returns, because + there adds
                                // numbers rather than joining text.
                                case galrarix.Connection.Platform.MySQL: 
                                    if (sqlAttributes.syntexConcatenate.Equals("!"))
                                    {
                                        tmpSyntax = "";
                                        return false;
                                    }
                                    // Returning here skips the common append at the end of the
                                    // case. tmpSyntax is still empty, so finally changes nothing.
                                    fieldSQL = "CONCAT(" + fieldSQL + "," + parm3 + ")";
                                    return true;  
                                                                      
                                default:
                                    if (IsPlatformCode("Teradata"))
                                        tmpSyntax = " || ";
                                    else if (IsPlatformCode("Excel"))
                                        tmpSyntax = " & ";
                                    else if (IsPlatformCode("CSV"))
                                        tmpSyntax = " & ";
                                    else if (IsPlatformCode("CDataOData"))
                                    { 
                                        if (sqlAttributes.syntexConcatenate.Equals("!"))
                                        {
                                            tmpSyntax = "";
                                            return false;
                                        }
                                        else
                                        { 
                                            // Same as the MySQL arm: CONCAT is built directly, and
                                            // the common append below is not reached.
                                            fieldSQL = "CONCAT(" + fieldSQL + "," + parm3 + ")";
                                            return true;
                                        }
                                    }
                                    else
                                        tmpSyntax = " + ";
                                    break;
                            }
                        }
                        else if (sqlAttributes.syntexConcatenate.Equals("!"))
                        {
                            tmpSyntax = "";
                            return false;
                        }
                        else 
                        {
                            // An override containing %%1 is a full template, with {Sql.Column} as
                            // the left side and {%%1} or %%1 as the right. An override without it
                            // is used as the operator placed between the two.
                            if (sqlAttributes.syntexConcatenate.Contains("%%1"))
                            {
                                // With the override CONCAT({Sql.Column},%%1), fieldSQL a and parm3
                                // '/' give CONCAT(a,'/').
                                fieldSQL = sqlAttributes.syntexConcatenate.Replace("{Sql.Column}", fieldSQL);
                                fieldSQL = fieldSQL.Replace("{%%1}", parm3);
                                // {%%1} is replaced first, so its braces are consumed along with
                                // it. Replacing bare %%1 first would leave stray braces around
                                // parm3.
                                fieldSQL = fieldSQL.Replace("%%1", parm3);
                                // tmpSyntax is still empty on this path, so finally leaves the
                                // built text alone.
                                return true;
                            }
                            else
                                tmpSyntax = sqlAttributes.syntexConcatenate;
                        }

                        // parm3 is appended as given, so a literal must already carry its own
                        // quotes, such as "'/'".
                        fieldSQL = fieldSQL + tmpSyntax + parm3;
                        // Cleared because the operator has already been used directly; it is not a
                        // {Sql.Column} template for finally to fill.
                        tmpSyntax = "";
                        return true;

                    default:
                        return true;
                }
            }
            catch (Exception _exception)
            {
                // The failure is recorded as Critical on the query item, and false is returned.
                // The finally block still runs afterwards.
                _queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", _exception.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                fieldSQL = tmpSyntax.Replace("{Sql.Column}", fieldSQL);
                return false;
            }
            finally
            {
                // Apply tz translation for DATETIME/TIMESTAMP
                if (sqlDataType == galrarix.Schema.Field.SqlDataType.DateTime || sqlDataType == galrarix.Schema.Field.SqlDataType.DateTime)
                {
                    // The UTC-to-local wrap only reaches templates still held in tmpSyntax at this
                    // point. Cases that cleared tmpSyntax or returned from an inner switch get no
                    // shift. Composite cases such as YearQuarter get it through their nested Year,
                    // Quarter or Month calls, which pass sqlDataType on.
                    switch (_platform)
                    {
                        // Only MSSQL, Oracle and Firebird are shifted. On other platforms
                        // date-time parts are taken from the stored value as it is.
                        case galrarix.Connection.Platform.MsSQL:
                             // The wrapper adds the server's current offset between local time and
                             // UTC, in seconds, to the column. The offset is taken when the query
                             // runs, not at the stored value's own date.
                             tmpSyntax = tmpSyntax.Replace("{Sql.Column}", " DATEADD(SECOND,DATEDIFF(SECOND,GETUTCDATE(),GETDATE()),{Sql.Column}) /*UTC to Local*/ ");    
                            break;
                        case galrarix.Connection.Platform.Oracle:
                        // Oracle and Firebird wrap the column in NEW_TIME with fixed zone names,
                        // not with an offset read from the server.
                        case galrarix.Connection.Platform.Firebird:
                            // Templates that parse text into a date with TO_DATE are left
                            // unwrapped, so the time-zone call is never applied to a string
                            // argument.
                            if (!tmpSyntax.Contains("TO_DATE({Sql.Column}"))
                                tmpSyntax = tmpSyntax.Replace("{Sql.Column}", " NEW_TIME({Sql.Column}, 'PST','GMT') /*UTC to Local*/ ");  
                            break;
                    }
                }
                // Cases that leave a template in tmpSyntax and return true without substituting
                // (Year, Quarter, Month, DayOfMonth, the week and day cases, HourPart, DatePart,
                // the conversions) get their column put in here. Every case that builds fieldSQL
                // itself clears tmpSyntax first, so that text is not wrapped a second time.
                if (tmpSyntax.Length > 0)
                {                
                    // A non-empty template with no {Sql.Column} placeholder leaves fieldSQL
                    // unchanged.
                    if (tmpSyntax.Contains("{Sql.Column}"))
                        fieldSQL = tmpSyntax.Replace("{Sql.Column}", fieldSQL);
                }
            }
        }
        #endregion 

    }
}
