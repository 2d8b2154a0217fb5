/*
 * Provides worksheet functions for a metadata query add-in, built on a criteria-matching engine. A
 * criteria value is split into typed tokens (parseCriteriaIntoTokens, createListTokens,
 * createCriteriaToken), literals take the type of the criteria range's first cell, and
 * getIndexFromCriteria tests each cell with compareTokens and Like to return the matching
 * positions. Three lock-guarded static dictionaries cache range values, tokens per criteria and
 * matching positions across calls. The public functions pass their arguments to PrepareCommand and
 * log failures against the caller. They then store the command, refresh a table at once, or
 * register a QueryTable in StaticCore.QueryTableRegister.
 */
using System;
using System.Linq;
using ExcelDna.Integration;
using galrarix.Query.Command;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Dynamic;

namespace galrarix.XLAddin
{
    public partial class Functions
    {

        #region Criteria Sum functions



        /// <summary>
        /// Converts a criteria literal to the type of a sample cell so that CompareTo later
        /// compares like with like. For a double sample, numeric text becomes a double, else date
        /// text becomes its OLE Automation date number, and other text stays as it is. For a string
        /// sample the value becomes its string form. For a bool sample Convert.ToBoolean is
        /// applied, which throws a FormatException for text other than true or false in any case.
        /// Any other sample type leaves the value unchanged.
        /// </summary>
        static object convertValueToBaseType(object criteriaValue, object firstValue)
        {
            object NewValue = criteriaValue;
            if (firstValue is double)
            {
                double d = 0;
                // Numbers win over dates: text that parses as a double is never tried as a date.
                // Parsing uses the current culture, so the decimal separator follows the machine's
                // settings.
                if (double.TryParse(criteriaValue.ToString(), out d))
                {
                    NewValue = d;
                }
                else
                {
                    DateTime dt;
                    if (DateTime.TryParse(criteriaValue.ToString(), out dt))
                    {
                        // ToOADate gives the serial day number that Excel stores for a date cell,
                        // so a date criteria can compare against numeric date cells.
                        NewValue = dt.ToOADate();
                    }
                }

            }
            if (firstValue is string)
            {
                NewValue = Convert.ToString(criteriaValue);
            }
            if (firstValue is bool)
            {
                NewValue = Convert.ToBoolean(criteriaValue);
            }
            return NewValue;
        }

        /// <summary>
        /// Returns the token list for a criteria value. The list is built once and then served from
        /// mdSum_ReusableCriteriaTokens, keyed by the criteria object. The whole build runs inside
        /// the lock, so two threads never build the same key and the Add cannot meet a duplicate.
        /// Prefixes are tested longest first ("&lt;&lt;!&lt;like&gt;" before
        /// "&lt;&lt;&lt;like&gt;", "!&lt;like&gt;" before "&lt;like&gt;", "&lt;&lt;!" before
        /// "&lt;&lt;", "&gt;=" and "&lt;=" before "&gt;" and "&lt;"), because each shorter prefix
        /// would also match the longer form.
        /// </summary>
        static List<criteriaToken> parseCriteriaIntoTokens(object criteria, object criteriaRange)
        {
            List<criteriaToken> tokens;
            lock (mdSum_ReusableCriteriaTokens_locker)
            {
                if (mdSum_ReusableCriteriaTokens.TryGetValue(criteria, out tokens) == false)
                {
                    //Get any value from the critria range to determin the types
                    object firstValue = getCachedExcelReferenceData(criteriaRange)[0, 0];

                    tokens = new List<criteriaToken>();
                    string keyValueIn = criteria.ToString();
                    // The four keywords become a single token; createCriteriaToken maps them to
                    // isBlank, notIsBlank, isNullOrZero or isAll, so the equal operator passed
                    // here is ignored.
                    if (keyValueIn.ToLower() == "!<blank>" || keyValueIn.ToLower() == "<blank>" || keyValueIn.ToLower() == "<null_or_zero>" || keyValueIn.ToLower() == "<all>")
                    {
                        tokens.Add(createCriteriaToken(firstValue, keyValueIn, criteriaOperator.equal));
                    }
                    else if (keyValueIn.ToLower().StartsWith("<<!<like>"))
                    {
                        // Text after the prefix is split on commas and pipes into negated like
                        // patterns. For example "<<!<like>a*|b*" gives notLike tokens for "a*" and
                        // "b*", which compareTokens reads as "matches none of them".
                        string[] Criterias = keyValueIn.Substring(keyValueIn.ToLower().IndexOf("<<!<like>") + "<<!<like>".Length).Split(new char[] { ',', '|' });
                        createListTokens(tokens, firstValue, Criterias, true, true);
                    }
                    else if (keyValueIn.ToLower().StartsWith("<<<like>"))
                    {
                        // Positive like list: compareTokens keeps a value that matches any of the
                        // patterns.
                        string[] Criterias = keyValueIn.Substring(keyValueIn.ToLower().IndexOf("<<<like>") + "<<<like>".Length).Split(new char[] { ',', '|' });
                        createListTokens(tokens, firstValue, Criterias, false, true);
                    }
                    else if (keyValueIn.ToLower().StartsWith("!<like>"))
                    {
                        // Single negated pattern. The match is case-insensitive because Like
                        // upper-cases both sides by default.
                        string Criteria = keyValueIn.Substring(keyValueIn.ToLower().IndexOf("!<like>") + "!<like>".Length);
                        tokens.Add(createCriteriaToken(firstValue, Criteria, criteriaOperator.notLike));
                    }
                    else if (keyValueIn.ToLower().StartsWith("<like>"))
                    {
                        string Criteria = keyValueIn.Substring(keyValueIn.ToLower().IndexOf("<like>") + "<like>".Length);
                        tokens.Add(createCriteriaToken(firstValue, Criteria, criteriaOperator.like));
                    }
                    else if (keyValueIn.StartsWith("=<<!") || keyValueIn.StartsWith("<<!"))
                    {
                        // Negated list with or without a leading "=". IndexOf finds the "<<!"
                        // after any "=" and the 3 skips it, so "=<<!1,2" yields notEqual tokens
                        // for "1" and "2".
                        string[] Criterias = keyValueIn.Substring(keyValueIn.IndexOf("<<!") + 3).Split(new char[] { ',', '|' });
                        createListTokens(tokens, firstValue, Criterias, true, false);
                    }
                    else if (keyValueIn.ToLower().StartsWith("!<in>"))
                    {
                        string[] Criterias = keyValueIn.Substring(keyValueIn.IndexOf("!<in>") + "!<in>".Length).Split(new char[] { ',', '|' });
                        createListTokens(tokens, firstValue, Criterias, true, false);
                    }
                    else if (keyValueIn.StartsWith("=<<") || keyValueIn.StartsWith("<<"))
                    {
                        // Plain list: "<<A,B|C" yields three equal tokens for A, B and C. An item
                        // such as "1..5" becomes a between token instead.
                        string[] Criterias = keyValueIn.Substring(keyValueIn.IndexOf("<<") + 2).Split(new char[] { ',', '|' });
                        createListTokens(tokens, firstValue, Criterias, false, false);
                    }
                    else if (keyValueIn.ToLower().StartsWith("<in>"))
                    {
                        string[] Criterias = keyValueIn.Substring(keyValueIn.IndexOf("<in>") + "<in>".Length).Split(new char[] { ',', '|' });
                        createListTokens(tokens, firstValue, Criterias, false, false);
                    }
                    else if (keyValueIn.StartsWith(">="))
                    {
                        // For example ">=100" against a numeric range gives a greaterThanEqual
                        // token with the value 100.0.
                        string Criteria = keyValueIn.Substring(2);
                        tokens.Add(createCriteriaToken(firstValue, Criteria, criteriaOperator.greaterThanEqual));
                    }
                    else if (keyValueIn.StartsWith("<="))
                    {
                        string Criteria = keyValueIn.Substring(2);
                        tokens.Add(createCriteriaToken(firstValue, Criteria, criteriaOperator.lessThanEqual));
                    }
                    else if (keyValueIn.StartsWith("!="))
                    {
                        string Criteria = keyValueIn.Substring(2);
                        tokens.Add(createCriteriaToken(firstValue, Criteria, criteriaOperator.notEqual));
                    }
                    else if (keyValueIn.StartsWith("="))
                    {
                        // A leading "=" means equality. It is tested only after the "=<<" and
                        // "=<<!" list forms, which also start with "=".
                        string Criteria = keyValueIn.Substring(1);
                        tokens.Add(createCriteriaToken(firstValue, Criteria, criteriaOperator.equal));
                    }
                    else if (keyValueIn.StartsWith(">"))
                    {
                        string Criteria = keyValueIn.Substring(1);
                        tokens.Add(createCriteriaToken(firstValue, Criteria, criteriaOperator.greaterThan));
                    }
                    else if (keyValueIn.StartsWith("<"))
                    {
                        // Reached only after every "<<", "<=" and keyword form has been ruled out,
                        // so "<5" is a plain less-than test.
                        string Criteria = keyValueIn.Substring(1);
                        tokens.Add(createCriteriaToken(firstValue, Criteria, criteriaOperator.lessThan));
                    }
                    else
                    {
                        // No operator prefix: the whole text is an equality test, for example
                        // "North" against a text range.
                        tokens.Add(createCriteriaToken(firstValue, keyValueIn, criteriaOperator.equal));
                    }
                    // Later calls with the same criteria object return this same list.
                    mdSum_ReusableCriteriaTokens.Add(criteria, tokens);
                }
            }
            return tokens;
        }

        /// <summary>
        /// Maps the flags of a list item to an operator. between wins over like, so a range item
        /// inside a like list still becomes between or notBetween. Otherwise like chooses like or
        /// notLike and the rest become equal or notEqual, with not selecting the negated form.
        /// </summary>
        static criteriaOperator operatorSwitch(bool not, bool like, bool between)
        {
            if (between)
            {
                if (not == false)
                {
                    return criteriaOperator.between;
                }
                else
                {
                    return criteriaOperator.notBetween;
                }

            }
            else
            {
                if (like)
                {
                    if (not == false)
                    {
                        return criteriaOperator.like;
                    }
                    else
                    {
                        return criteriaOperator.notLike;
                    }
                }
                else
                {
                    if (not == false)
                    {
                        return criteriaOperator.equal;
                    }
                    else
                    {
                        return criteriaOperator.notEqual;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one token per list item to tokens, in item order. An item may carry its own
        /// "&lt;in&gt;" prefix, which is removed. An item containing ".." becomes a between or
        /// notBetween token over its two converted ends. Any other item goes through
        /// createCriteriaToken, so keyword items such as "&lt;blank&gt;" still get their special
        /// operator.
        /// </summary>
        static void createListTokens(List<criteriaToken> tokens, object firstValue, string[] criterias, bool not, bool like)
        {
            foreach (string criteria in criterias)
            {
                string cCriteria = "";
                if (criteria.ToLower().StartsWith("<in>"))
                {
                    // The stripped item is lowercased, so a text item given with its own "<in>"
                    // prefix is compared in lower case.
                    cCriteria = criteria.ToLower().Substring("<in>".Length);
                }
                else
                {
                    cCriteria = criteria;
                }
                if (cCriteria.Contains(".."))//is a Range -lightly to occour on start dates and end dates
                {
                    // Only the first two pieces are used. With a numeric sample, "1..5" gives the
                    // values 1.0 and 5.0, and "1..5..9" ignores the 9.
                    string[] Values = cCriteria.Split(new string[] { ".." }, StringSplitOptions.None);
                    tokens.Add(new criteriaToken { criteria = cCriteria, Operator = operatorSwitch(not, false, true), values = new List<object>() { convertValueToBaseType(Values[0], firstValue), convertValueToBaseType(Values[1], firstValue) } });
                }
                else
                {
                    tokens.Add(createCriteriaToken(firstValue, cCriteria, operatorSwitch(not, like, false)));
                }

            }
        }

        /// <summary>
        /// Builds one token from the text c. The keywords &lt;blank&gt;, !&lt;blank&gt;,
        /// &lt;null_or_zero&gt;, &lt;all&gt; and &lt;like&gt; (any case) override the passed
        /// operator and set no value. Any other text keeps Operator and stores c converted by
        /// convertValueToBaseType against the sample cell.
        /// </summary>
        static criteriaToken createCriteriaToken(object firstValue, string c, criteriaOperator Operator)
        {
            criteriaToken t;
            if (c.ToLower() == "<blank>")
            {
                t = new criteriaToken { criteria = c, Operator = criteriaOperator.isBlank };
            }
            else if (c.ToLower() == "!<blank>")
            {
                t = new criteriaToken { criteria = c, Operator = criteriaOperator.notIsBlank };
            }
            else if (c.ToLower() == "<null_or_zero>")
            {
                t = new criteriaToken { criteria = c, Operator = criteriaOperator.isNullOrZero };
            }
            else if (c.ToLower() == "<all>")
            {
                t = new criteriaToken { criteria = c, Operator = criteriaOperator.isAll };
            }
            else if (c.ToLower() == "<like>")
            {
                t = new criteriaToken { criteria = c, Operator = criteriaOperator.like };
            }
            else
            {
                t = new criteriaToken { criteria = c, Operator = Operator, value = convertValueToBaseType(c, firstValue) };
            }
            return t;
        }

        /// <summary>
        /// Returns a range's values as a 2-D array. An ExcelReference is read once and then cached
        /// under its hash code in mdSum_CriteriaRangeCache, inside the lock. A non-reference
        /// argument is cast to object[,], which gives null for a scalar.
        /// </summary>
        internal static object[,] getCachedExcelReferenceData(object criteriaRange)
        {
            object[,] Values;
            if (criteriaRange is ExcelReference)
            {
                lock (mdSum_CriteriaRangeCache_locker)
                {
                    if (mdSum_CriteriaRangeCache.TryGetValue((criteriaRange as ExcelReference).GetHashCode(), out Values) == false)
                    {
                        object value = (criteriaRange as ExcelReference).GetValue();
                        // A multi-cell range comes back as object[,], but a single cell comes back
                        // as a scalar. The scalar is wrapped so that callers can always index [0,
                        // 0]; for example one cell holding 7 becomes {{7.0}}.
                        Values = value as object[,] ?? new object[,] { { value } };
                        mdSum_CriteriaRangeCache.Add((criteriaRange as ExcelReference).GetHashCode(), Values);
                    }
                }
            }
            else
            {
                Values = criteriaRange as object[,];
            }
            return Values;
        }

        /// <summary>
        /// A value matches if any token matches (OR); later tokens never clear an earlier match,
        /// except the inList and notInList cases, which assign rather than set true, and a negated
        /// token (not equal, not between, not like) that the value fails, which rules it out, so a
        /// negated list excludes every item. No tokens means no match.
        /// </summary>
        static bool compareTokens(object value, List<criteriaToken> tokens)
        {
            bool isMatch = false;

            foreach (criteriaToken token in tokens)
            {
                switch (token.Operator)
                {
                    case criteriaOperator.isAll:
                        isMatch = true;
                        break;
                    case criteriaOperator.isBlank:
                        // A null cell and an empty-string cell both count as blank.
                        if (value == null || value.ToString() == "")
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.notIsBlank:
                        if (value != null && value.ToString() != "")
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.isNullOrZero:
                        // A null value never reaches CompareTo because || short-circuits; numeric
                        // cells are doubles, and a string value compared to the double 0 throws.
                        if (value == null || (value as IComparable).CompareTo(0d) == 0)
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.equal:
                        // Relies on the token value having the cell's type: a double cell is
                        // compared to a double token. A double cell compared with a string token
                        // makes double.CompareTo throw an ArgumentException.
                        if ((value as IComparable).CompareTo(token.value) == 0)
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.notEqual:
                        if ((value as IComparable).CompareTo(token.value) != 0)
                        {
                            isMatch = true;
                        }
                        else
                        {
                            // A cell equal to any excluded item rules the row out at once. With
                            // tokens for 1 and 2, a cell holding 2 returns false here even though
                            // the 1 token matched before it.
                            return false;
                        }
                        break;
                    case criteriaOperator.greaterThan:
                        if ((value as IComparable).CompareTo(token.value) > 0)
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.greaterThanEqual:
                        if ((value as IComparable).CompareTo(token.value) >= 0)
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.lessThan:
                        if ((value as IComparable).CompareTo(token.value) < 0)
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.lessThanEqual:
                        if ((value as IComparable).CompareTo(token.value) <= 0)
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.between:
                        // Both ends are inclusive: with the values 1.0 and 5.0, cells holding 1, 3
                        // and 5 match and 5.5 does not.
                        if ((value as IComparable).CompareTo(token.values[0]) >= 0 && (value as IComparable).CompareTo(token.values[1]) <= 0)
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.notBetween:
                        if ((value as IComparable).CompareTo(token.values[0]) < 0 || (value as IComparable).CompareTo(token.values[1]) > 0)
                        {
                            isMatch = true;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case criteriaOperator.like:
                        // Only string cells can match, because value as string is null for numbers
                        // and Like returns false on null.
                        if (Like(value as string, token.value.ToString()))
                        {
                            isMatch = true;
                        }
                        break;
                    case criteriaOperator.notLike:
                        // Because Like is false for non-string cells, a number always passes a
                        // notLike token.
                        if (Like(value as string, token.value.ToString()) == false)
                        {
                            isMatch = true;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case criteriaOperator.inList:
                        isMatch = token.values.Contains(value as IComparable);
                        break;
                    case criteriaOperator.notInList:
                        isMatch = token.values.Contains(value) == false;
                        break;
                    default:
                        break;
                }
            }
            return isMatch;
        }
        /// <summary>
        /// Returns the zero-based positions of the cells in criteria_range that satisfy criteria,
        /// in cell order. Results are cached in mdSum_CriteriaCache by the range's hash code and
        /// the criteria text, so the returned list is a shared instance that callers must not
        /// change. The scan runs outside the lock: two threads may compute the same key, and only
        /// the first result is stored.
        /// </summary>
        internal static List<int> getIndexFromCriteria(object criteria_range, object criteria)
        {
            List<int> indeces = null;

            //Empty critera - return a null to signal not to apply criteria
            if (criteria_range is ExcelMissing || criteria is ExcelMissing)
            {
                return indeces;
            }

            // The string form is the key inside each range's dictionary, so criteria values with
            // the same text share one entry.
            string k = criteria.ToString();

            Dictionary<string, List<int>> lookup = null;

            lock (mdSum_CriteriaCache_locker)
            {
                mdSum_CriteriaCache.TryGetValue((criteria_range as ExcelReference).GetHashCode(), out lookup);
                if (lookup == null)
                {
                    lookup = new Dictionary<string, List<int>>();
                    mdSum_CriteriaCache.Add((criteria_range as ExcelReference).GetHashCode(), lookup);
                }
                else
                {
                    // A dictionary created just now is empty, so the lookup is only tried on one
                    // that already existed.
                    lookup.TryGetValue(k, out indeces);
                    if (indeces != null)
                    {
                        return indeces;
                    }
                }
            }

            //Get criteria tokens including type conversion
            var tokens = parseCriteriaIntoTokens(criteria, criteria_range);
            indeces = new List<int>();

            // rw counts every cell, empty ones included, so each index is the cell's row-major
            // position in the array. In a range 3 rows by 2 columns, the cell in the second row,
            // first column is index 2. ExcelEmpty cells are counted but never tested, so they are
            // never returned.
            int rw = 0;
            foreach (var item in getCachedExcelReferenceData(criteria_range))
            {
                if (item is ExcelEmpty == false)
                {
                    if (compareTokens(item, tokens))
                    {
                        indeces.Add(rw);
                    }
                }
                rw++;
            }

            lock (mdSum_CriteriaCache_locker)
            {
                //check not already been cached by another thread
                if (lookup.ContainsKey(k) == false)
                {
                    lookup.Add(k, indeces);
                }
            }
            return indeces;
        }

        /// <summary>
        /// Matches s against a pattern in which % or * stands for any run of characters and _ for
        /// exactly one. [list] stands for one character from the list, [^list] for one not in it
        /// and [A-C] for a range; \ makes the next character literal. Both sides are upper-cased
        /// with the invariant culture unless CaseInsensitive is false, and null on either side
        /// gives false. The scan goes left to right once, takes the first place where the next
        /// pattern element fits after a wildcard, and never backtracks.
        /// </summary>
        public static Boolean Like(string s, string match, bool CaseInsensitive = true)
        {
            if (match == null || s == null)
            {
                return false;
            }

            if (CaseInsensitive)
            {
                s = s.ToUpperInvariant();
                match = match.ToUpperInvariant();
            }

            int i_s = 0;
            bool anyCharsOn = false;
            string charlist = null;
            bool isNot = false;

            // i_match walks the pattern and i_s walks the text. anyCharsOn records a pending
            // wildcard, which lets the scan skip text characters until the next pattern element
            // fits.
            for (int i_match = 0; i_match < match.Length; i_match++)
            {
                //Matches the end of a mask that has aan anywild card at the end
                if (i_match == match.Length - 1 && (match[i_match] == '%' || match[i_match] == '*'))
                {
                    return true;
                }

                bool testChar = true;

                // An escaped character is compared literally with testChar still true. A backslash
                // at the very end steps back, so the backslash itself becomes the literal.
                if (match[i_match] == '\\')
                {
                    i_match++;
                    if (i_match == match.Length)
                        i_match--;
                }
                else
                {
                    if ((match[i_match] == '%') ||       // Any wildcard?
                        (match[i_match] == '*'))        // Any wildcard?
                    {
                        anyCharsOn = true;
                        continue;
                    }
                    else if (match[i_match] == '_')       // Special character?
                    {
                        // End of "s"?
                        if (i_s == s.Length)
                        { return false; }

                        // _ consumes one text character without testing it; a pending wildcard
                        // stays pending.
                        i_s++;
                        continue;
                    }
                    // a character list
                    else if (match[i_match] == '[')
                    {
                        // An unclosed [ makes the whole pattern fail.
                        int end = match.IndexOf(']', i_match);
                        if (end == -1)
                            return false;
                        charlist = match.Substring(i_match + 1, end - i_match - 1);
                        isNot = charlist.StartsWith("^");
                        if (isNot)
                        {
                            charlist = charlist.Remove(0, 1);
                        }
                        // Once a leading ^ has been taken as negation, \^ in the list stands for a
                        // literal caret.
                        charlist = charlist.Replace("\\^", "^");
                        testChar = false;
                        i_match = end;
                        // Only a three-character list with a dash in the middle is a range. After
                        // upper-casing, "A-C" expands to "ABC", and "C-A" is swapped first to give
                        // the same. "A-CX" stays a plain list of four characters.
                        if (charlist.Length == 3 && charlist[1] == '-')
                        {
                            string enumRange = "";
                            char c1 = charlist[0], c2 = charlist[2];
                            if (c2 < c1) { c1 = c2; c2 = charlist[0]; }
                            for (char i = c1; i <= c2; i++)
                            { enumRange += i; }
                            charlist = enumRange;
                        }
                    }
                }

                bool charOK = false;
                // Looks for a text character that fits the current pattern element. Without a
                // pending wildcard, only the current text character is tried.
                while (i_s < s.Length)
                {// s[i_s] is s's current char.

                    // Test character.
                    if (testChar)
                    {
                        if (s[i_s] == match[i_match])
                        {
                            i_s++;
                            charOK = true;
                            break;
                        }
                    }
                    else if (charlist != null)
                    {
                        bool contains = charlist.Contains(s[i_s]);
                        // A character that fails the list is skipped only while a wildcard is
                        // pending; otherwise the pattern fails at once.
                        if (isNot && contains || !isNot && !contains) // Character list
                        {
                            if (anyCharsOn)
                                i_s++;
                            else
                                return false;
                            continue;
                        }

                        i_s++;
                        charOK = true;
                        // The list covers one character only and is cleared once that character
                        // fits.
                        charlist = null;
                        break;
                    }


                    if (!anyCharsOn)
                        break;
                    else
                        i_s++;

                }
                // A fit ends the pending wildcard. Running out of text without a fit fails the
                // pattern.
                if (charOK) { anyCharsOn = false; }
                else { return false; }
            }

            // Text left after the pattern ends means no match, since only a trailing wildcard may
            // absorb the rest. For example, "abc" against "a*c": A fits at 0, * sets the wildcard,
            // C skips B and fits at 2, no text is left, so the result is true.
            if (i_s < s.Length) { return false; }
            return true;
        }
        #endregion


        #region Public

        /// <summary>
        /// Builds a command without running it. formulatype is parsed by name into
        /// FormulaBuilder.FormulaType, and Enum.Parse throws for a name not in the enum. The 27
        /// arguments go to PrepareCommand in order, and on success the command is stored in
        /// QueryDialogueStatic.Command and true is returned.
        /// </summary>
        [ExcelFunction(Description = "Get a value(s) from jalranex metadata engine.")]
        public static object mdParseFormula(bool ForUI, object formulatype, [ExcelArgument(AllowReference = true)]object arg1
            , [ExcelArgument(AllowReference = true)]object arg2
            , [ExcelArgument(AllowReference = true)]object arg3
            , [ExcelArgument(AllowReference = true)]object arg4
            , [ExcelArgument(AllowReference = true)]object arg5
            , [ExcelArgument(AllowReference = true)]object arg6
            , [ExcelArgument(AllowReference = true)]object arg7
            , [ExcelArgument(AllowReference = true)]object arg8
            , [ExcelArgument(AllowReference = true)]object arg9
            , [ExcelArgument(AllowReference = true)]object arg10
            , [ExcelArgument(AllowReference = true)]object arg11
            , [ExcelArgument(AllowReference = true)]object arg12
            , [ExcelArgument(AllowReference = true)]object arg13
            , [ExcelArgument(AllowReference = true)]object arg14
            , [ExcelArgument(AllowReference = true)]object arg15
            , [ExcelArgument(AllowReference = true)]object arg16
            , [ExcelArgument(AllowReference = true)]object arg17
            , [ExcelArgument(AllowReference = true)]object arg18
            , [ExcelArgument(AllowReference = true)]object arg19
            , [ExcelArgument(AllowReference = true)]object arg20
            , [ExcelArgument(AllowReference = true)]object arg21
            , [ExcelArgument(AllowReference = true)]object arg22
            , [ExcelArgument(AllowReference = true)]object arg23
            , [ExcelArgument(AllowReference = true)]object arg24
            , [ExcelArgument(AllowReference = true)]object arg25
            , [ExcelArgument(AllowReference = true)]object arg26
            , [ExcelArgument(AllowReference = true)]object arg27)
              {

            // command is passed by ref, so PrepareCommand may replace it or set it to null; the
            // null check below depends on that.
            var command = new Item();
            object errorvalue = "";

            var Parameters = new object[] { arg1
            , arg2
            , arg3
            , arg4
            , arg5
            , arg6
            , arg7
            , arg8
            , arg9
            , arg10
            , arg11
            , arg12
            , arg13
            , arg14
            , arg15
            , arg16
            , arg17
            , arg18
            , arg19
            , arg20
            , arg21
            , arg22
            , arg23
            , arg24
            , arg25
            , arg26
            , arg27 };

            // On failure "Invalid Query" is logged only when no command was produced. The function
            // then returns whatever PrepareCommand left in errorvalue, which starts as an empty
            // string, and returns #VALUE! only if it was set to null.
            if (PrepareCommand((FormulaBuilder.FormulaType)Enum.Parse(typeof(FormulaBuilder.FormulaType), formulatype.ToString()), ref errorvalue, ref command, ForUI, Parameters) == false)
            {
                if (command == null)
                {
                    Logging.AddLogMessage(new galrarix.Query.Status.Item(Query.Status.Category.Error, "", "Invalid Query", ""), new NullQueryRefObject());
                }

                if (errorvalue != null)
                {
                    return errorvalue;
                }
                return ExcelError.ExcelErrorValue;
            }

            QueryDialogueStatic.Command = command;
            return true;
        }





        /// <summary>
        /// Reads the mdSheetRecalcTimeSec custom property of the calling cell's worksheet as a
        /// double. Any failure, such as a missing or non-numeric property, returns 0.
        /// </summary>
        [galrarix.XLAddin.Addin.MenuFunction(Category = Addin.MenuFunctionAttribute.FunctionCategory.Other)]
        [ExcelFunction(Description = "Returns the recalculation time in seconds for an entire worksheet. The execution time can only be updated using the Jalranex Recalculate Worksheet or Recalculate Workbook.", IsMacroType = false)]
        public static object mdSheetRecalcTimeSec()
        {
            try
            {
                Range r = new Range(StaticCore.Excel.Caller());
                return Convert.ToDouble(r.Parent.GetCustomProperty("mdSheetRecalcTimeSec"));
            }
            catch
            {
                return 0;
            }
        }



        /// <summary>
        /// Reads the mdRangeRecalcTimeSec custom property, which is kept on the calling cell's
        /// worksheet, not on a range. Any failure returns 0.
        /// </summary>
        [galrarix.XLAddin.Addin.MenuFunction(Category = Addin.MenuFunctionAttribute.FunctionCategory.Other)]
        [ExcelFunction(Description = "Returns the recalculation time in seconds for last recalculed range. The execution time can only be updated using the Jalranex Range.", IsMacroType = false)]
        public static object mdRangeRecalcTimeSec()
        {
            try
            {
                Range r = new Range(StaticCore.Excel.Caller());
                return Convert.ToDouble(r.Parent.GetCustomProperty("mdRangeRecalcTimeSec"));
            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// Adds up GetSheetRecalcTimeSec for every worksheet in the caller's workbook, reached
        /// through r.Parent.Parent.
        /// </summary>
        [galrarix.XLAddin.Addin.MenuFunction(Category = Addin.MenuFunctionAttribute.FunctionCategory.Other)]
        [ExcelFunction(Description = "Returns the recalculation time in seconds for an entire workbook. The execution time can only be updated using the Jalranex Recalculate Worksheet or Recalculate Workbook.", IsMacroType = false)]
        public static object mdWorkbookRecalcTimeSec()
        {
            double timesec = 0;
            try
            {
                Range r = new Range(StaticCore.Excel.Caller());
                foreach (Worksheet item in r.Parent.Parent.Worksheets)
                {
                    timesec += item.GetSheetRecalcTimeSec();
                }
                return Convert.ToDouble(timesec);
            }
            catch
            {
                // If any step throws, the total summed so far is returned rather than 0.
                return timesec;
            }
        }

        /// <summary>
        /// Stores query text as the mdSheetQuery custom property of the calling cell's worksheet
        /// and returns true. A reference argument gives the string form of its value, and any other
        /// argument its own ToString.
        /// </summary>
        public static object mdSetSheetQuery(object Query)
        {
            Range r = new Range(StaticCore.Excel.Caller());
            string sQuery = "";
            if (Query is ExcelReference)
            {

                sQuery = (Query as ExcelReference).GetValue().ToString();
            }
            else
            {
                sQuery = Query.ToString();

            }
            r.Parent.SetCustomProperty("mdSheetQuery", sQuery);


            return true;
        }


        /// <summary>
        /// Registers a sheet-level query for the calling cell. It returns an empty string while
        /// InWorksheetCopyMode is set or after registering. It returns #VALUE! when the caller
        /// cannot be resolved or any exception occurs, and errorvalue (or #VALUE!) when
        /// PrepareCommand fails. calcTotals is always set before a QueryTable is built for the
        /// caller's sheet and cell.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSheet, UseQueryBuilder = true)]
        [ExcelFunction(Name = "mdSheet", Description = "", IsMacroType = false)]
        public static object mdSheet(object arg0
            , object arg1
            , object arg2
            , object arg3
            , object arg4
            , object arg5
            , object arg6
            , object arg7
            , object arg8
            , object arg9
            , object arg10
            , object arg11
            , object arg12
            , object arg13
            , object arg14
            , object arg15
            , object arg16
            , object arg17
            , object arg18
            , object arg19
            , object arg20
            , object arg21
            , object arg22
            , object arg23
            , object arg24
            , object arg25
            , object arg26
            , object arg27)
        {

            if (InWorksheetCopyMode)
                return "";

            try
            {

                object errorvalue = "";
                Item command = null;
                // The calling cell is the target; a null range or address is logged and returns
                // #VALUE!.
                Range tr = new Range(StaticCore.Excel.Caller());
                if (tr == null || tr._Address == null)
                {
                    Logging.AddLogMessage(new Query.Status.Item(Query.Status.Category.Error, "", "Target address cannot be determined.", ""), new NullQueryRefObject());
                    return ExcelError.ExcelErrorValue;
                }

                if (PrepareCommand(FormulaBuilder.FormulaType.mdSheet, ref errorvalue, ref command, false, new object[] { arg0
            , arg1
            , arg2
            , arg3
            , arg4
            , arg5
            , arg6
            , arg7
            , arg8
            , arg9
            , arg10
            , arg11
            , arg12
            , arg13
            , arg14
            , arg15
            , arg16
            , arg17
            , arg18
            , arg19
            , arg20
            , arg21
            , arg22
            , arg23
            , arg24
            , arg25
            , arg26, ExcelMissing.Value }) == false)
                {
                    // A failure with no command logs "Invalid Query" with the error text. An
                    // existing command carries its own status, which is logged instead; both are
                    // logged against the calling range.
                    if (command == null)
                    {
                        Logging.AddLogMessage(new Query.Status.Item(Query.Status.Category.Error, "", "Invalid Query", errorvalue.ToString()), new RangeRefObject(tr));
                    }
                    else
                    {
                        Logging.AddLogMessage(command.status, new RangeRefObject(tr));
                    }


                    if (errorvalue != null)
                    {
                        return errorvalue;
                    }
                    return ExcelError.ExcelErrorValue;
                }


                // A prepared command may have no options, so they are created before calcTotals is
                // set.
                if (command.options == null)
                {
                    command.options = new Query.Command.Options();
                }
                command.options.calcTotals = true;

                QueryTable qtable = new galrarix.XLAddin.QueryTable(FormulaBuilder.FormulaType.mdSheet, null, tr.Parent, tr, command);
                string newQTKey = qtable.Key;
                // One register entry per key: an entry with the same key has Clone called with the
                // new table, instead of a second entry being added.
                if (StaticCore.QueryTableRegister.Exists(o => o.Key == newQTKey))
                {
                    StaticCore.QueryTableRegister.Where(o => o.Key == newQTKey).First().Clone(qtable);
                }
                else
                {
                    StaticCore.QueryTableRegister.Add(qtable);
                }



            }
            catch
            {
                return ExcelError.ExcelErrorValue;
            }
            // The cell shows an empty string; the query result lives in the registered QueryTable,
            // not in this return value.
            return "";
        }




        /// <summary>
        /// Follows the same flow as mdSheet for the mdSheetDL type. The difference is that the
        /// table is marked _DelayedExtract, and an entry with the same key is removed and replaced
        /// by the new table rather than updated through Clone.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSheetDL, UseQueryBuilder = true)]
        [ExcelFunction(Name = "mdSheetDL", Description = "", IsMacroType = false)]
        public static object mdSheetDL(object arg0
            , object arg1
            , object arg2
            , object arg3
            , object arg4
            , object arg5
            , object arg6
            , object arg7
            , object arg8
            , object arg9
            , object arg10
            , object arg11
            , object arg12
            , object arg13
            , object arg14
            , object arg15
            , object arg16
            , object arg17
            , object arg18
            , object arg19
            , object arg20
            , object arg21
            , object arg22
            , object arg23
            , object arg24
            , object arg25
            , object arg26
            , object arg27)
        {
            if (InWorksheetCopyMode)
                return "";

            try
            {

                object errorvalue = "";
                Item command = null;
                Range tr = new Range(StaticCore.Excel.Caller());
                if (tr == null || tr._Address == null)
                {
                    Logging.AddLogMessage(new Query.Status.Item(Query.Status.Category.Error, "", "Target address cannot be determined.", ""), new NullQueryRefObject());
                    return ExcelError.ExcelErrorValue;
                }

                if (PrepareCommand(FormulaBuilder.FormulaType.mdSheetDL, ref errorvalue, ref command, false, new object[] { arg0
            , arg1
            , arg2
            , arg3
            , arg4
            , arg5
            , arg6
            , arg7
            , arg8
            , arg9
            , arg10
            , arg11
            , arg12
            , arg13
            , arg14
            , arg15
            , arg16
            , arg17
            , arg18
            , arg19
            , arg20
            , arg21
            , arg22
            , arg23
            , arg24
            , arg25
            , arg26, ExcelMissing.Value }) == false)
                {

                    if (command == null)
                    {
                        Logging.AddLogMessage(new Query.Status.Item(Query.Status.Category.Error, "", "Invalid Query", errorvalue.ToString()), new RangeRefObject(tr));
                    }
                    else
                    {
                        Logging.AddLogMessage(command.status, new RangeRefObject(tr));
                    }


                    if (errorvalue != null)
                    {
                        return errorvalue;
                    }
                    return ExcelError.ExcelErrorValue;
                }

                if (command.options == null)
                {
                    command.options = new Query.Command.Options();
                }
                command.options.calcTotals = true;

                QueryTable qtable = new QueryTable(FormulaBuilder.FormulaType.mdSheetDL, null, tr.Parent, tr, command);
                var key = qtable.Key;
                // The delayed-extraction flag is set before the table is registered.
                qtable._DelayedExtract = true;
                if (StaticCore.QueryTableRegister.Exists(o => o.Key == key))
                {
                    StaticCore.QueryTableRegister.Remove(key);
                }
                StaticCore.QueryTableRegister.Add(qtable);
            }
            catch
            {
                return ExcelError.ExcelErrorValue;
            }
            return "";
        }




        /// <summary>
        /// Prepares an mdTable command and refreshes the table at once. With DestinationRef empty
        /// the target is the calling cell; otherwise DestinationRef is resolved on the active
        /// sheet. PrepareCommand receives QueryName first, TableName second, then the remaining
        /// arguments. There is no try/catch and no register entry here: the table is built,
        /// refreshed and true is returned.
        /// </summary>
        public static object mdTableNow(string DestinationRef, string TableName,
              string QueryName
               , object arg0
            , object arg1
            , object arg2
            , object arg3
            , object arg4
            , object arg5
            , object arg6
            , object arg7
            , object arg8
            , object arg9
            , object arg10
            , object arg11
            , object arg12
            , object arg13
            , object arg14
            , object arg15
            , object arg16
            , object arg17
            , object arg18
            , object arg19
            , object arg20
            , object arg21
            , object arg22
            , object arg23
            , object arg24
            , object arg25
            , object arg26)
        {

            object errorvalue = "";
            Item command = null;
            Range tr;
            // Only the exact empty string selects the caller; any other text is read as an
            // address.
            if (DestinationRef == "")
            {
                tr = new Range(StaticCore.Excel.Caller());
            }
            else
            {
                // The destination is resolved on the active sheet, which need not be the sheet
                // holding the formula.
                tr = 
                    new galrarix.XLAddin.Worksheet(StaticCore.Excel.ActiveSheet).Range(DestinationRef);
            }
            if (tr == null || tr._Address == null)
            {
                Logging.AddLogMessage(new Query.Status.Item(Query.Status.Category.Error, "", "Invalid Destination address", DestinationRef), new NullQueryRefObject());
                return ExcelError.ExcelErrorValue;
            }

            if (PrepareCommand(FormulaBuilder.FormulaType.mdTable, ref errorvalue, ref command, false, new object[] {  QueryName 
                ,TableName, arg0
            , arg1
            , arg2
            , arg3
            , arg4
            , arg5
            , arg6
            , arg7
            , arg8
            , arg9
            , arg10
            , arg11
            , arg12
            , arg13
            , arg14
            , arg15
            , arg16
            , arg17
            , arg18
            , arg19
            , arg20
            , arg21
            , arg22
            , arg23
            , arg24
            , arg25
            , arg26, ExcelMissing.Value }) == false)
            {


                if (command == null)
                {
                    Logging.AddLogMessage(new Query.Status.Item(Query.Status.Category.Error, "", "Invalid Query", errorvalue.ToString()), new RangeRefObject(tr));
                }
                else
                {
                    Logging.AddLogMessage(command.status, new RangeRefObject(tr));
                }


                if (errorvalue != null)
                {
                    return errorvalue;
                }


                return ExcelError.ExcelErrorValue;
            }





            // The table is created and refreshed immediately, and is not added to
            // StaticCore.QueryTableRegister.
            QueryTable qtable = new QueryTable(FormulaBuilder.FormulaType.mdTable, TableName, tr.Parent, tr, command);
            qtable.Refresh();
            return true;
        }



        /// <summary>
        /// Registers an mdTableDL table on the calling cell for later extraction. PrepareCommand
        /// receives QueryName, TableName, then arg0 to arg27. The table is only registered while
        /// the lookup window is not shown, and the cell shows an empty string.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdTableDL, UseQueryBuilder = true)]
        [ExcelFunction(Name = "mdTableDL", Description = "Delayed Load - Register a Table for deplyed extraction. Will only refresh table when a Jalranex recalculate is called. i.e. Worksheet Recalculate or Workbook Recalculate.", IsMacroType = false)]
        public static object mdTableDL
            (

           string QueryName
               , string TableName
               , object arg0
            , object arg1
            , object arg2
            , object arg3
            , object arg4
            , object arg5
            , object arg6
            , object arg7
            , object arg8
            , object arg9
            , object arg10
            , object arg11
            , object arg12
            , object arg13
            , object arg14
            , object arg15
            , object arg16
            , object arg17
            , object arg18
            , object arg19
            , object arg20
            , object arg21
            , object arg22
            , object arg23
            , object arg24
            , object arg25
            , object arg26
            , object arg27)
        {


            Range tr = null;
            // Any failure to resolve the caller leaves tr null, and the next check turns that into
            // #VALUE!.
            try
            {
                tr = new Range(StaticCore.Excel.Caller());
                
            }
            catch
            {
            }
            if (tr == null)
            {

                return ExcelError.ExcelErrorValue;
            }

            object errorvalue = "";
            Item command = null;
            if (PrepareCommand(FormulaBuilder.FormulaType.mdTableDL, ref errorvalue, ref command, false, new object[] { QueryName
                ,TableName
                ,arg0
            , arg1
            , arg2
            , arg3
            , arg4
            , arg5
            , arg6
            , arg7
            , arg8
            , arg9
            , arg10
            , arg11
            , arg12
            , arg13
            , arg14
            , arg15
            , arg16
            , arg17
            , arg18
            , arg19
            , arg20
            , arg21
            , arg22
            , arg23
            , arg24
            , arg25
            , arg26
            , arg27 }) == false)
            {
                // Only an existing command's status is logged; with no command nothing is logged
                // here.
                if (command != null)
                {
                    Logging.AddLogMessage(command.status, new RangeRefObject(tr));
                }


                // Here an empty errorvalue is not returned: it falls through to #VALUE!.
                if (errorvalue != null && !errorvalue.Equals(String.Empty))
                {
                    return errorvalue;
                }
                return ExcelError.ExcelErrorValue;
            }


            if (StaticCore.LookupWindow.ShowLookupWindow == false)
            {
                QueryTable qtable = new QueryTable(FormulaBuilder.FormulaType.mdTableDL, TableName, tr.Parent, tr, command);
                // The table is marked for delayed extraction before it is added to the register.
                qtable._DelayedExtract = true;
                StaticCore.QueryTableRegister.Add(qtable);
            }
            return "";
        }


        #endregion


    }
}
