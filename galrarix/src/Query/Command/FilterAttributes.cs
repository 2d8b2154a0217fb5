/*
 * Holds the settings attached to one query filter condition and writes them as short XML
 * attributes: a logic value, two bracket values, a calculation expression, a case flag, a
 * description, behaviour and having values, an options string and an optional sub-query. Active
 * reports whether any of these differs from its default. The options string carries bracketed
 * markers that the sub-query and period-format accessors find by substring search; the sub-query
 * accessors also require SubQueryActive. SetCalFunction writes the calc text that GetCalFunction
 * and GetCalFuncSubStringParms read back, so the text forms in these methods must stay in step.
 */
using galrarix.Library;
using System;

namespace galrarix.Query.Command
{
    using Data = global::galrarix.Library.Data;
    #region Class : FilterAttributes
    /// <summary>
    /// XmlSerializer binds by the names given in these attributes, so changing the type name,
    /// namespace or short names such as "bro" or "behav" changes the XML form and stops earlier
    /// serialized data from binding.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Query.Filter", TypeName = "QueryFilterAttributes")]
    public class FilterAttributes
    {
        [System.Xml.Serialization.XmlAttributeAttribute("logic")]
        public Logic logic;

        [System.Xml.Serialization.XmlAttribute("bro")]
        public int bracketOpen;

        [System.Xml.Serialization.XmlAttribute("brc")]
        public int bracketClose;

        /// <summary>
        /// Expression text such as "Year()" or "SubString(2,5)" as written by SetCalFunction; empty
        /// means no calculation.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("calc")]
        public string calc = "";

        [System.Xml.Serialization.XmlAttribute("ignorCase")]
        public bool ignorCase;

        [System.Xml.Serialization.XmlAttribute("descr")]
        public string description = "";

        [System.Xml.Serialization.XmlAttribute("behav")]
        public FilterBehaviour behaviour;

        [System.Xml.Serialization.XmlAttribute("having")]
        public FilterHaving having;

        /// <summary>
        /// Concatenated markers such as "[_SubQueryLookup]", "[_SubQueryRestrict]",
        /// "[_SubQueryUseFirst]", "[_PrdF:" and "[_PrdS:" blocks, each found by substring search
        /// rather than parsed as a list.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("options")]
        public string options = "";

        /// <summary>
        /// It has no XmlAttribute, so XmlSerializer writes this public field as a child element
        /// rather than as an attribute.
        /// </summary>
        public FilterSubQuery subQuery;


        public FilterAttributes()
        {

        }

        /// <summary>
        /// Returns true at the first field found with a non-default value. Enum fields are compared
        /// with 0 and strings by length, and calc, description and options are read without null
        /// checks, so they must be non-null before this is called.
        /// </summary>
        public bool Active()
        {

            if (logic != 0)
            {
                return true;
            }

            if (ignorCase != false)
            {
                return true;
            }

            if (bracketOpen != 0)
            {
                return true;
            }

            if (bracketClose != 0)
            {
                return true;
            }

            if (calc.Length > 0)
            {
                return true;
            }

            if (description.Length > 0)
            {
                return true;
            }

            if (behaviour != 0)
            {
                return true;
            }

            if (having != 0)
            {
                return true;
            }

            if (options.Length > 0)
            {
                return true;
            }

            // A sub-query counts only when its query item has a non-empty product code, the same
            // test SubQueryActive makes.
            if (this.subQuery != null)
            {
                if (this.subQuery.queryItem != null)
                {
                    if (this.subQuery.queryItem.productCode.Length > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Needs subQuery, its queryItem and a non-empty productCode all present; productCode
        /// itself is read without a null check.
        /// </summary>
        public bool SubQueryActive()
        {
            if (this.subQuery != null)
            {
                if (this.subQuery.queryItem != null)
                {
                    if (this.subQuery.queryItem.productCode.Length > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A null options is replaced by "" and stored back, so calling this getter can change the
        /// field. The result is true only when a sub-query is active and the lookup marker appears.
        /// </summary>
        public bool SubQueryIsForLookup()
        {
            if (options == null)
            {
                options = "";
            }

            if (options.Length == 0)
            {
                return false;
            }

            if (SubQueryActive() == false)
            {
                return false;
            }

            if (options.Contains("[_SubQueryLookup]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same checks as SubQueryIsForLookup but looking for the restrict marker.
        /// </summary>
        public bool SubQueryIsRestrictsLookupValues()
        {
            if (options == null)
            {
                options = "";
            }

            if (options.Length == 0)
            {
                return false;
            }

            if (SubQueryActive() == false)
            {
                return false;
            }

            if (options.Contains("[_SubQueryRestrict]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The use-first marker only counts together with the restrict or lookup marker; for
        /// example options "[_SubQueryUseFirst]" alone gives false.
        /// </summary>
        public bool SubQueryUseFirstValueAsDefault()
        {
            if (options == null)
            {
                options = "";
            }

            if (options.Length == 0)
            {
                return false;
            }

            if (SubQueryActive() == false)
            {
                return false;
            }

            if (options.Contains("[_SubQueryRestrict]") ||
                options.Contains("[_SubQueryLookup]"))
            {
                if (options.Contains("[_SubQueryUseFirst]"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks only that the opening "[_PrdF:" marker is present; PeriodCustomFormatGet then
        /// depends on Strings.FindBlock to extract the text.
        /// </summary>
        public bool PeriodCustomFormatActive()
        {
            if (options == null)
            {
                options = "";
            }

            if (options.Length == 0)
            {
                return false;
            }

            return options.Contains("[_PrdF:");
        }

        public string PeriodCustomFormatGet()
        {
            if (options == null)
            {
                options = "";
            }

            if (options.Length == 0)
            {
                return "";
            }

            string result;
            string outer;
            if (options.Contains("[_PrdF:"))
            {
                // The field itself is passed by ref to FindBlock; the extracted text is returned
                // only when FindBlock reports success, otherwise the method falls through to "".
                if (Strings.FindBlock("[_PrdF:", "_]", ref options, out outer, out result))
                {
                    return result;
                }
            }

            return "";
        }

        /// <summary>
        /// Returns 0 when options is empty, the "[_PrdS:" marker is missing or FindBlock fails;
        /// otherwise the block text is converted with Data.ValInt.
        /// </summary>
        public int PeriodCustomFormatFinYearStartGet()
        {
            if (options == null)
            {
                options = "";
            }

            if (options.Length == 0)
            {
                return 0;
            }

            string result;
            string outer;
            if (options.Contains("[_PrdS:"))
            {
                if (Strings.FindBlock("[_PrdS:", "_]", ref options, out outer, out result))
                {
                    return Data.ValInt(result);
                }
            }

            return 0;
        }

        /// <summary>
        /// Matches by prefix and returns at the first hit, so text after the name is ignored and
        /// "SubString(2,5)" maps to SubString while its numbers are read by
        /// GetCalFuncSubStringParms. Each name includes its "(" so none is a prefix of another, and
        /// the order of checks does not change the result. Unknown text gives None.
        /// </summary>
        public FilterCalcFunc GetCalFunction()
        {
            if (calc.Length == 0)
            {
                return FilterCalcFunc.None;
            }

            if (calc.StartsWith("Year()"))
            {
                return FilterCalcFunc.DateYear;
            }

            if (calc.StartsWith("YearQuarter()"))
            {
                return FilterCalcFunc.DateYearQuarter;
            }

            if (calc.StartsWith("YearMonth()"))
            {
                return FilterCalcFunc.DateYearMonth;
            }

            if (calc.StartsWith("Quarter()"))
            {
                return FilterCalcFunc.DateQuarter;
            }

            if (calc.StartsWith("Month()"))
            {
                return FilterCalcFunc.DateMonth;
            }

            if (calc.StartsWith("Week()"))
            {
                return FilterCalcFunc.DateWeek;
            }

            if (calc.StartsWith("WeekSunday()"))
            {
                return FilterCalcFunc.DateWeekSunday;
            }

            if (calc.StartsWith("WeekMonday()"))
            {
                return FilterCalcFunc.DateWeekMonday;
            }

            if (calc.StartsWith("WeekDay()"))
            {
                return FilterCalcFunc.DateWeekDay;
            }

            if (calc.StartsWith("Day()"))
            {
                return FilterCalcFunc.DateDay;
            }

            if (calc.StartsWith("DayOfYear()"))
            {
                return FilterCalcFunc.DateDayOfYear;
            }

            if (calc.StartsWith("DateTime()"))
            {
                return FilterCalcFunc.DateTime;
            }

            if (calc.StartsWith("DateTimeUTC()"))
            {
                return FilterCalcFunc.DateTimeUtc;
            }

            if (calc.StartsWith("DatePart()"))
            {
                return FilterCalcFunc.DatePart;
            }

            if (calc.StartsWith("TimePart()"))
            {
                return FilterCalcFunc.TimePart;
            }

            if (calc.StartsWith("HourPart()"))
            {
                return FilterCalcFunc.HourPart;
            }

            if (calc.StartsWith("SubString("))
            {
                return FilterCalcFunc.SubString;
            }

            return FilterCalcFunc.None;
        }

        /// <summary>
        /// Parses the text form "SubString(start,length)"; for "SubString(2,5)" start is 2 and
        /// length is 5. On failure the out values keep their defaults 1 and 3, except that start
        /// already holds its parsed value when only the length part is invalid.
        /// </summary>
        public bool GetCalFuncSubStringParms(out int start, out int length)
        {
            start = 1;
            length = 3;

            int posS = calc.IndexOf("(");
            // A "(" at index 0 means no function name precedes it and is rejected the same as no
            // "(" at all.
            if (posS <= 0)
            {
                return false;
            }

            string result = Strings.MidZ(calc, posS + 1, 1000);

            posS = result.IndexOf(",");
            // A comma at index 0 leaves empty start text and is rejected the same as a missing
            // comma.
            if (posS <= 0)
            {
                return false;
            }

            string parm;
            parm = Strings.MidZ(result, 0, posS);

            if (Data.IsInteger(parm) == false)
            {
                return false;
            }

            // Math.Abs turns a negative start into a positive one, and zero falls back to 1.
            start = Math.Abs(Data.ValInt(parm));
            if (start <= 0)
            {
                start = 1;
            }

            // The closing ")" is stripped so that only the digits are left for the integer check.
            parm = Strings.MidZ(result, posS + 1, 100).Replace(")", "");
            if (Data.IsInteger(parm) == false)
            {
                return false;
            }

            // As with start, a negative length becomes positive and zero falls back to the default
            // 3.
            length = Math.Abs(Data.ValInt(parm));
            if (length <= 0)
            {
                length = 3;
            }

            return true;
        }

        /// <summary>
        /// For functions without parameters; every case except SubString ignores the empty strings.
        /// </summary>
        public void SetCalFunction(FilterCalcFunc calcFunc)
        {
            SetCalFunction(calcFunc, "", "", "");
        }

        /// <summary>
        /// The integers are converted to text; only the SubString case uses them.
        /// </summary>
        public void SetCalFunction(FilterCalcFunc calcFunc, int parm1, int parm2)
        {
            SetCalFunction(calcFunc, parm1.ToString(), parm2.ToString(), "");
        }

        /// <summary>
        /// Writes the text forms that GetCalFunction recognizes. Only SubString embeds parm1 and
        /// parm2, producing for example "SubString(2,5)" from "2" and "5".
        /// </summary>
        public void SetCalFunction(FilterCalcFunc calcFunc, string parm1, string parm2, string parm3)
        {
            switch (calcFunc)
            {
                case FilterCalcFunc.None:
                    calc = "";
                    break;
                case FilterCalcFunc.SubString:
                    // A start or length that Data.ValInt reads as zero or less becomes "1", so the
                    // stored SubString text holds values that GetCalFuncSubStringParms keeps as
                    // they are instead of replacing them with its own defaults.
                    if (Data.ValInt(parm1) <= 0)
                    {
                        parm1 = "1";
                    }
                    if (Data.ValInt(parm2) <= 0)
                    {
                        parm2 = "1";
                    }
                    calc = "SubString(" + parm1 + "," + parm2 + ")";
                    break;
                case FilterCalcFunc.DateYear:
                    calc = "Year()";
                    break;
                case FilterCalcFunc.DateYearQuarter:
                    calc = "YearQuarter()";
                    break;
                case FilterCalcFunc.DateYearMonth:
                    calc = "YearMonth()";
                    break;
                case FilterCalcFunc.DateQuarter:
                    calc = "Quarter()";
                    break;
                case FilterCalcFunc.DateMonth:
                    calc = "Month()";
                    break;
                case FilterCalcFunc.DateWeek:
                    calc = "Week()";
                    break;
                case FilterCalcFunc.DateWeekSunday:
                    calc = "WeekSunday()";
                    break;
                case FilterCalcFunc.DateWeekMonday:
                    calc = "WeekMonday()";
                    break;
                case FilterCalcFunc.DateWeekDay:
                    calc = "WeekDay()";
                    break;
                case FilterCalcFunc.DateDay:
                    calc = "Day()";
                    break;
                case FilterCalcFunc.DateDayOfYear:
                    calc = "DayOfYear()";
                    break;
                case FilterCalcFunc.DateTime:
                    calc = "DateTime()";
                    break;
                case FilterCalcFunc.DateTimeUtc:
                    calc = "DateTimeUTC()";
                    break;
                case FilterCalcFunc.DatePart:
                    calc = "DatePart()";
                    break;
                case FilterCalcFunc.TimePart:
                    calc = "TimePart()";
                    break;
                case FilterCalcFunc.HourPart:
                    calc = "HourPart()";
                    break;
                // Enum values without a case clear calc, the same as None.
                default:
                    calc = "";
                    break;
            }
        }

    }

    #endregion
}
