/*
 * Stores how one query output column is presented, packing most of it into short strings that
 * serialize as XML attributes. calc holds a single function token such as Year() or
 * SubString(2,5), or one or more appended FilterMap(...) blocks. format holds |-separated
 * key=value pairs, and other carries a <dynamic> marker with index, group and value entries. Each
 * Set method writes one of these strings and the matching Get methods parse it back, so any change
 * to the text a setter writes must be mirrored in its parser. Active reports whether any
 * attribute, or a sub-query product code, has been set.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;

namespace galrarix.Query.Command
{
    using Data = global::galrarix.Library.Data;
    /// <summary>
    /// Fields map to XML attributes with short names such as cap, hdr and calc, so those attribute
    /// names, not the field names, form the stored layout.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputAttributes")]
    public class OutputAttributes
    {
        [XmlAttribute("cap")]
        public string caption = "";

        [XmlAttribute("hdr")]
        public string header = "";

        [XmlAttribute("scale")]
        public double scale = 0;

        [XmlAttribute("filterLink")]
        public string filterLink = "";

        [XmlAttribute("calc")]
        public string calc = "";

        [XmlAttribute("format")]
        public string format = "";

        [XmlAttribute("other")]
        public string other = "";

        [XmlAttribute("group")]
        public string group = "";

        /// <summary>
        /// Defaults to false; true on its own is enough to make Active return true.
        /// </summary>
        [XmlAttribute("nulls")]
        public bool nulls = false;

        /// <summary>
        /// Serialized as a child element rather than an attribute; Active counts it only when it
        /// has a queryItem with a non-empty productCode.
        /// </summary>
        public OutputSubQuery subQuery = null;


        /// <summary>
        /// Classifies a column by the &lt;dynamic&gt; marker in other: IsParent for index 0,
        /// IsChild for any other index, None when there is no marker.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum DynamicType
        {
            None,
            IsParent,
            IsChild
        }

        /// <summary>
        /// Only detects the case-sensitive text FilterMap( anywhere in calc; the arguments are not
        /// checked.
        /// </summary>
        public bool FilterMappingActive()
        {
            if (calc.Length == 0)
                return false;
            if (calc.Contains("FilterMap("))
                return true;
            return false;
        }
        /// <summary>
        /// Parses a FilterMap block out of calc, looking for it first with a closing quote and
        /// parenthesis and then with a bare parenthesis. The block text is split on commas into
        /// option, category, return mode and list, with quotes removed and the first three trimmed.
        /// Fewer than four parts throws inside the try and yields false, possibly after option and
        /// cat were already filled.
        /// </summary>
        public bool FilterMappingGet(out string option,out string cat, out string retMode, out string list)
        {
            option = "";
            cat = "";
            list = "";
            retMode = "";
            if (calc.Length == 0)
                return false;
            string v;
            string i;
            if (!Strings.FindBlock("FilterMap(","\")", ref calc,out i,out v))
            {
                if (!Strings.FindBlock("FilterMap(", ")", ref calc, out i, out v))
                    return false;
            }
            string[] p = v.Split(',');
            try
            {
                option = p[0].Replace("\"", "").Trim();
                cat = p[1].Replace("\"", "").Trim();
                retMode = p[2].Replace("\"", "").Trim();
                list = p[3].Replace("\"", "");
                // Undoes FilterMappingSet's encoding: ^_dquote_ becomes a double quote again, and
                // each ] is followed by a line break, giving one bracketed entry per line.
                list = list.Replace("^_dquote_", "\"").Replace("]","]\r\n");
                // FilterMappingSet stores list commas as pipes so they survive the comma split
                // above; pipes are turned back into commas only when the list has no comma of its
                // own.
                if (!list.Contains(","))
                    list = list.Replace("|", ",");
                return true;
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Encodes the list so it fits inside one comma-separated argument: line breaks and tabs
        /// are removed, commas become pipes and double quotes become ^_dquote_. For option FM,
        /// brackets, # and spaces are also removed, so '[a], [b]' becomes 'a|b'. The block is
        /// appended to calc rather than assigned, so repeated calls accumulate blocks; the method
        /// always returns true.
        /// </summary>
        public bool FilterMappingSet(string option,string cat,string retMode, string list)
        {
            string v = list.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace(",", "|");
            if (v.Contains("\""))
                v = v.Replace("\"", "^_dquote_");
            if (option.Equals("FM"))
                v = v.Replace("[", "").Replace("#", "").Replace("]", "").Replace(" ", "");
            string calc = "FilterMap(\"" + option + "\",\"" + cat + "\",\"" + retMode + "\",\"" + v + "\")";
            this.calc += calc;
            return true;
        }

        /// <summary>
        /// Matches calc by prefix against the tokens SetCalFunction writes. Each zero-argument
        /// token ends in (), so none is a prefix of another and the order of the tests does not
        /// change the result. A calc holding only FilterMap blocks or a ValueList marker reads as
        /// None.
        /// </summary>
        public OutputCalcFunc GetCalFunction()
        {
            if (calc.Length == 0)
                return OutputCalcFunc.None;
            if (calc.StartsWith("Year()"))
                return OutputCalcFunc.DateYear;
            if (calc.StartsWith("YearQuarter()"))
                return OutputCalcFunc.DateYearQuarter;
            if (calc.StartsWith("YearMonth()"))
                return OutputCalcFunc.DateYearMonth;
            if (calc.StartsWith("Quarter()"))
                return OutputCalcFunc.DateQuarter;
            if (calc.StartsWith("Month()"))
                return OutputCalcFunc.DateMonth;
            if (calc.StartsWith("Week()"))
                return OutputCalcFunc.DateWeek;
            if (calc.StartsWith("WeekSunday()"))
                return OutputCalcFunc.DateWeekSunday;
            if (calc.StartsWith("WeekMonday()"))
                return OutputCalcFunc.DateWeekMonday;
            if (calc.StartsWith("WeekDay()"))
                return OutputCalcFunc.DateWeekDay;
            if (calc.StartsWith("Day()"))
                return OutputCalcFunc.DateDay;
            if (calc.StartsWith("DayOfYear()"))
                return OutputCalcFunc.DateDayOfYear;
            if (calc.StartsWith("DateTime()"))
                return OutputCalcFunc.DateTime;
            if (calc.StartsWith("DateTimeUTC()"))
                return OutputCalcFunc.DateTimeUtc;
            if (calc.StartsWith("DatePart()"))
                return OutputCalcFunc.DatePart;
            if (calc.StartsWith("TimePart()"))
                return OutputCalcFunc.TimePart;
            if (calc.StartsWith("HourPart()"))
                return OutputCalcFunc.HourPart;
            if (calc.StartsWith("SubString("))
                return OutputCalcFunc.SubString;
            if (calc.StartsWith("Rank("))
                return OutputCalcFunc.Rank;
            return OutputCalcFunc.None;
        }
        /// <summary>
        /// Reads the two integers of SubString(start,length). The out values default to 1 and 3 and
        /// keep those defaults on any false return, such as a missing comma or a non-integer part.
        /// An empty start, as in SubString(,5), fails because the comma sits at position 0.
        /// Negative numbers are made positive and zero falls back to the default, so SubString(2,0)
        /// gives start 2 and length 3.
        /// </summary>
        public bool GetCalFuncSubStringParms(out int start, out int length)
        {
            start = 1;
            length = 3;
            if (!calc.StartsWith("SubString("))
                return false;
            int pos = calc.IndexOf("(");
            if (pos <= 0)
                return false;
            string v = Strings.MidZ(calc, pos + 1, 1000);
            pos = v.IndexOf(",");
            if (pos <= 0)
                return false;
            string posV = Strings.MidZ(v, 0, pos);
            if (!Data.IsInteger(posV))
                return false;
            start = Math.Abs(Data.ValInt(posV));
            if (start <= 0)
                start = 1;
            // The length is the text between the comma and the first closing parenthesis.
            int pos2 = v.IndexOf(")");
            pos++;
            posV = Strings.MidZ(v, pos, pos2 - pos);
            if (!Data.IsInteger(posV))
                return false;
            length = Math.Abs(Data.ValInt(posV));
            if (length <= 0)
                length = 3;
            return true;
        }
        /// <summary>
        /// Returns parallel arrays with one entry per |-separated item inside Rank(...): the item's
        /// location and its text. Stored _BracketClose is turned back into ) only after the block
        /// is cut at the first real ), so encoded brackets in descriptions survive. A top=, bottom=
        /// or default= prefix, matched in any case, is stripped and sets the location; other items
        /// keep their text and get Default. Rank(top=Best|Worst) gives locations Top and Default
        /// with descriptions Best and Worst.
        /// </summary>
        public bool GetCalFuncRankParms(out OutputRankLocation[] location, out string[] description)
        {
            location = null;
            description = null;
            if (!calc.StartsWith("Rank("))
                return false;
            int pos = calc.IndexOf("(");
            if (pos <= 0)
                return false;
            string v = Strings.MidZ(calc, pos + 1, calc.Length);
            pos = pos + 1;
            int pos2 = v.IndexOf(")");
            v = Strings.MidZ(v, 0, pos2);
            v = v.Replace("_BracketClose", ")");
            description = v.Split('|');
            System.Collections.Generic.List<OutputRankLocation> temp = new System.Collections.Generic.List<OutputRankLocation>();
            for (int i=0;i< description.Length;i++)
            {
                if (description[i].ToLower().StartsWith("top="))
                {
                    description[i] = Strings.MidZ(description[i], "top=".Length, description[i].Length);
                    temp.Add(OutputRankLocation.Top);
                }
                else if (description[i].ToLower().StartsWith("bottom="))
                {
                    description[i] = Strings.MidZ(description[i], "bottom=".Length, description[i].Length);
                    temp.Add(OutputRankLocation.Bottom);
                }
                else if (description[i].ToLower().StartsWith("default="))
                {
                    description[i] = Strings.MidZ(description[i], "default=".Length, description[i].Length);
                    temp.Add(OutputRankLocation.Default);
                }
                else {
                    temp.Add(OutputRankLocation.Default);
                }
            }
            location = temp.ToArray();
            return true;
        }

        /// <summary>
        /// Shorthand for a function that takes no parameters.
        /// </summary>
        public void SetCalFunction(OutputCalcFunc calcFunc)
        {
            SetCalFunction(calcFunc, "", "", "");
        }
        /// <summary>
        /// Integer form, as used for SubString's start and length.
        /// </summary>
        public void SetCalFunction(OutputCalcFunc calcFunc,int parm1,int parm2)
        {
            SetCalFunction(calcFunc, parm1.ToString(), parm2.ToString(), "");
        }
        /// <summary>
        /// Rewrites calc as the token for calcFunc, which GetCalFunction and the parameter readers
        /// parse back. Every case except None with a ValueList marker assigns calc outright, so
        /// FilterMap blocks appended earlier are replaced.
        /// </summary>
        public void SetCalFunction(OutputCalcFunc calcFunc, string parm1,string parm2, string parm3)
        {
            switch (calcFunc)
            {
                case OutputCalcFunc.None:
                    // None leaves the ValueListCode and ValueListDesc markers in place and clears
                    // anything else.
                    if (!calc.Equals("ValueListCode") && !calc.Equals("ValueListDesc"))
                        calc = "";
                    break;
                case OutputCalcFunc.SubString:
                    // Values that ValInt reads as zero or less become 1 for both start and length,
                    // whereas the reader's fallback length is 3.
                    if (Data.ValInt((object)parm1) <= 0)
                        parm1 = "1";
                    if(Data.ValInt((object)parm2) <= 0)
                        parm2 = "1";
                    calc = "SubString(" + parm1 + "," + parm2 + ")";
                    break;
                case OutputCalcFunc.Rank:
                    // parm1 and parm2 become two |-separated Rank items, and closing brackets
                    // inside them are encoded as _BracketClose so the first real ) still ends the
                    // block. Location prefixes such as top= travel inside these strings.
                    calc = "Rank(" + parm1.Replace(")", "_BracketClose") + "|" + parm2.Replace(")", "_BracketClose") + ")";
                    break;
                case OutputCalcFunc.DateYear:
                    calc = "Year()";
                    break;
                case OutputCalcFunc.DateYearQuarter:
                    calc = "YearQuarter()";
                    break;
                case OutputCalcFunc.DateYearMonth:
                    calc = "YearMonth()";
                    break;
                case OutputCalcFunc.DateQuarter:
                    calc = "Quarter()";
                    break;
                case OutputCalcFunc.DateMonth:
                    calc = "Month()";
                    break;
                case OutputCalcFunc.DateWeek:
                    calc = "Week()";
                    break;
                case OutputCalcFunc.DateWeekSunday:
                    calc = "WeekSunday()";
                    break;
                case OutputCalcFunc.DateWeekMonday:
                    calc = "WeekMonday()";
                    break;
                case OutputCalcFunc.DateWeekDay:
                    calc = "WeekDay()";
                    break;
                case OutputCalcFunc.DateDay:
                    calc = "Day()";
                    break;
                case OutputCalcFunc.DateDayOfYear:
                    calc = "DayOfYear()";
                    break;
                case OutputCalcFunc.DateTime:
                    calc = "DateTime()";
                    break;
                case OutputCalcFunc.DateTimeUtc:
                    calc = "DateTimeUTC()";
                    break;
                case OutputCalcFunc.DatePart:
                    calc = "DatePart()";
                    break;
                case OutputCalcFunc.TimePart:
                    calc = "TimePart()";
                    break;
                case OutputCalcFunc.HourPart:
                    calc = "HourPart()";
                    break;
                default:
                    calc = "";
                    break;
            }
        }

        /// <summary>
        /// Returns None unless other contains &lt;dynamic&gt;; the marker followed by index=0 makes
        /// the column the parent, and any other form makes it a child.
        /// </summary>
        public DynamicType GetDynamicType()
        {
            if (other.Length == 0)
                return DynamicType.None;
            if (other.Contains("<dynamic>"))
            {
                if (other.Contains("<dynamic>index=0"))
                    return DynamicType.IsParent;
                else
                    return DynamicType.IsChild;
            }
            return DynamicType.None;
        }
        /// <summary>
        /// A parent always gives 0 without parsing. For a child, the digits after
        /// &lt;dynamic&gt;index= run to the next | or &lt;, so other
        /// '&lt;dynamic&gt;index=2|group=1|value=A' gives 2.
        /// </summary>
        public int GetDynamicIndex()
        {
            switch (GetDynamicType())
            {
                case DynamicType.None:
                    return -1;
                case DynamicType.IsParent:
                    return 0;
                case DynamicType.IsChild:
                    int pos = other.IndexOf("<dynamic>index=") + "<dynamic>index=".Length;
                    string v= Strings.MidZ(other, pos, 10000);
                    if (v.Contains("|"))
                        v = Strings.MidZ(v, 0, v.IndexOf("|"));
                    if (v.Contains("<"))
                        v = Strings.MidZ(v, 0, v.IndexOf("<"));
                    return Data.ValInt((object)v);
            }
            return -1;
        }

        /// <summary>
        /// Reads group= from the text after index=, ending at | or &lt;, for parent and child
        /// alike; the example above gives 1.
        /// </summary>
        public int GetDynamicGroup()
        {
            switch (GetDynamicType())
            {
                case DynamicType.None:
                    return -1;
                case DynamicType.IsParent:
                case DynamicType.IsChild:
                    int pos = other.IndexOf("<dynamic>index=") + "<dynamic>index=".Length;
                    string v = Strings.MidZ(other, pos, 10000);
                    pos = v.IndexOf("group=");
                    v = Strings.MidZ(v, pos + "group=".Length, 10000);
                    if (v.Contains("|"))
                        v = Strings.MidZ(v, 0, v.IndexOf("|"));
                    if (v.Contains("<"))
                        v = Strings.MidZ(v, 0, v.IndexOf("<"));
                    return Data.ValInt((object)v);
            }
            return -1;
        }

        /// <summary>
        /// Reads value= up to a | or a &lt;/, so the value may contain a single &lt; but not a |;
        /// the example above gives A.
        /// </summary>
        public string GetDynamicFilterValue()
        {
            switch (GetDynamicType())
            {
                case DynamicType.None:
                    return "";
                case DynamicType.IsParent:
                case DynamicType.IsChild:
                    int pos = other.IndexOf("<dynamic>index=") + "<dynamic>index=".Length;
                    string v = Strings.MidZ(other, pos, 10000);
                    pos = v.IndexOf("value=");
                    v = Strings.MidZ(v, pos + "value=".Length, 10000);
                    if (v.Contains("|"))
                        v = Strings.MidZ(v, 0, v.IndexOf("|"));
                    if (v.Contains("</"))
                        v = Strings.MidZ(v, 0, v.IndexOf("</"));
                    return v;
            }
            return "";
        }

        /// <summary>
        /// True as soon as any attribute differs from its default, or a sub-query names a product
        /// code.
        /// </summary>
        public bool Active()
        {
            if (caption.Length > 0 || header.Length > 0 || scale != 0 || filterLink.Length > 0 || calc.Length > 0 || format.Length > 0 || other.Length > 0 || group.Length > 0 || nulls)
                return true;
            if (subQuery != null && subQuery.queryItem != null && subQuery.queryItem.productCode.Length > 0)
                return true;
            return false;
        }
        /// <summary>
        /// Rebuilds format from scratch as |-joined key=value pairs in a fixed order: number keys,
        /// then datF, prdF and prdS, then width, halign, obscured, bcolor, fcolor and totalR.
        /// Values must not contain |, since every reader splits or cuts on it. A number format with
        /// decPlaces 2 and thoSep ',' and zeros shown, plus width 120, gives
        /// 'decP=2|thoS=,|width=120'.
        /// </summary>
        public void SetFormat(OutputFormat customFormat, int width, string halign, bool obscured, string bcolor, string fcolor, string totalRow = "")
        {
            format = "";

            if (customFormat != null)
            {
                //NUMBER
                if (customFormat.fNumber != null)
                {
                    // customFormat is changed in place: a present fNumber is marked active, while
                    // a null one is replaced by a new inactive OutputFormatNumber.
                    customFormat.fNumber.active = true;
                    if (customFormat.fNumber.currency.Trim().Length > 0)
                    {
                        if (format.Length > 0) format += "|";
                        format += "curr=" + customFormat.fNumber.currency;
                    }
                    if (customFormat.fNumber.suffix.Trim().Length > 0)
                    {
                        if (format.Length > 0) format += "|";
                        format += "suff=" + customFormat.fNumber.suffix;
                    }
                    if (customFormat.fNumber.decPlaces > 0)
                    {
                        if (format.Length > 0) format += "|";
                        format += "decP=" + customFormat.fNumber.decPlaces.ToString();
                    }
                    if (customFormat.fNumber.decSep.Trim().Length > 0)
                    {
                        if (format.Length > 0) format += "|";
                        format += "decS=" + customFormat.fNumber.decSep;
                    }
                    // thoS is written whenever fNumber exists, even when the separator is empty,
                    // so an active number format always leaves at least this key.
                    if (format.Length > 0) format += "|";
                    format += "thoS=" + customFormat.fNumber.thoSep;

                    // Zeros are recorded only when hidden, as zerS=0; a shown-zeros setting writes
                    // nothing.
                    if (!customFormat.fNumber.showZeros)
                    {
                        if (format.Length > 0) format += "|";
                        format += "zerS=" + '0';
                    }
                    if (customFormat.fNumber.showNegBracket)
                    {
                        if (format.Length > 0) format += "|";
                        format += "negB=1";
                    }
                    if (customFormat.fNumber.showNegAsRed)
                    {
                        if (format.Length > 0) format += "|";
                        format += "negR=1";
                    }
                }
                else
                {
                    if (customFormat.fNumber == null)
                    {
                        customFormat.fNumber = new OutputFormatNumber();
                    }
                    customFormat.fNumber.active = false;
                }
                //DATE
                if (customFormat.fDate != null && customFormat.fDate.Active())
                {
                    if (customFormat.fDate.format.Trim().Length > 0)
                    {
                        if (format.Length > 0) format += "|";
                        format += "datF=" + customFormat.fDate.format;
                    }
                }
                //PERIOD
                if (customFormat.fPeriod != null && customFormat.fPeriod.Active())
                {
                    if (customFormat.fPeriod.format.Trim().Length > 0)
                    {
                        if (format.Length > 0) format += "|";
                        format += "prdF=" + customFormat.fPeriod.format;
                        // prdS is written only together with a non-empty prdF.
                        format += "|prdS=" + customFormat.fPeriod.yearStart.ToString();
                    }
                }
            }

            //WIDTH
            if (width != 0)
            {
                if (format.Length > 0) format += "|";
                format += "width=" + width.ToString();
            }
            //HALIGN
            if (halign.Length > 0)
            {
                if (format.Length > 0) format += "|";
                format += "halign=" + halign;
            }
            //OBSCURED
            if (obscured)
            {
                if (format.Length > 0) format += "|";
                format += "obscured=1";
            }
            //BCOLOR
            if (bcolor.Length > 0)
            {
                if (format.Length > 0) format += "|";
                format += "bcolor=" + bcolor;
            }
            //FCOLOR
            if (fcolor.Length > 0)
            {
                if (format.Length > 0) format += "|";
                format += "fcolor=" + fcolor;
            }
            //TOTALROW
            if (!string.IsNullOrEmpty(totalRow))
            {
                if (format.Length > 0) format += "|";
                format += "totalR=" + totalRow;
            }
        }
        /// <summary>
        /// Parses format back into a fresh OutputFormat, restoring only the date, period and number
        /// keys. Any number key marks fNumber active, while width, halign, obscured, the colours
        /// and totalR are read by the separate getters below. Each part is trimmed at the start and
        /// matched by key prefix, and its value is everything after the first =.
        /// </summary>
        public OutputFormat GetFormat()
        {
            OutputFormat format = new OutputFormat();
            if (this.format.Length == 0)
                return format;

            string[] j = this.format.Split('|');
            string param = "";
            string s = "";
            int pos = 0;
            for (int i=0;i< j.Length;i++)
            {
                s = j[i].TrimStart(null);
                if (s.Length == 0) continue;
                param = "";
                pos=s.IndexOf("=");
                if (pos > 0)
                    param = Strings.MidZ(s, pos+1, 1000);
                if (s.StartsWith("datF="))
                    format.fDate.format = param;
                else if (s.StartsWith("prdF="))
                    format.fPeriod.format = param;
                else if (s.StartsWith("prdS="))
                    format.fPeriod.yearStart = Data.ValInt((object)param);
                else if (s.StartsWith("curr="))
                {
                    format.fNumber.active = true;
                    format.fNumber.currency = param;
                }
                else if (s.StartsWith("suff="))
                {
                    format.fNumber.active = true;
                    format.fNumber.suffix = param;
                }
                else if (s.StartsWith("decP="))
                {
                    format.fNumber.active = true;
                    // decP is narrowed to short.
                    format.fNumber.decPlaces = (short)Data.ValInt((object)param);
                }
                else if (s.StartsWith("decS="))
                {
                    format.fNumber.active = true;
                    format.fNumber.decSep = param;
                }
                else if (s.StartsWith("thoS="))
                {
                    format.fNumber.active = true;
                    format.fNumber.thoSep = param;
                }
                else if (s.StartsWith("zerS="))
                {
                    format.fNumber.active = true;
                    format.fNumber.showZeros = Data.ValBool((object)param);
                }
                else if (s.StartsWith("negB="))
                {
                    format.fNumber.active = true;
                    format.fNumber.showNegBracket = Data.ValBool((object)param);
                }
                else if (s.StartsWith("negR="))
                {
                    format.fNumber.active = true;
                    format.fNumber.showNegAsRed = Data.ValBool((object)param);
                }
            }
            return format;
        }
        /// <summary>
        /// Returns the raw text after totalR= up to the next |, or an empty string when no total
        /// row is stored.
        /// </summary>
        public string GetTotalRowAsText()
        {
            if (format.Length == 0 || !format.Contains("totalR="))
                return "";

            string v= Strings.MidZ(format, format.IndexOf("totalR=") + "totalR=".Length, 1000);
            if (v.IndexOf("|") > 0)
                v = Strings.MidZ(v, 0, v.IndexOf("|"));
            return v;
        }
        /// <summary>
        /// Always returns a list. Without a totalR entry it loads an empty description with colour
        /// adjustment off; otherwise it passes the same text GetTotalRowAsText returns to MetaLoad
        /// with the caller's level and flag.
        /// </summary>
        public OutputFormatTotalRowList GetTotalRow (OutputFormatTotalRowItem.Level level,bool adjustColors)
        {
            if (format.Length == 0 || !format.Contains("totalR="))
            {
                OutputFormatTotalRowList empty = new OutputFormatTotalRowList();
                empty.MetaLoad("", level, false);
                return empty;
            }

            string v = Strings.MidZ(format, format.IndexOf("totalR=") + "totalR=".Length, 1000);
            if (v.IndexOf("|") > 0)
                v = Strings.MidZ(v, 0, v.IndexOf("|"));
            //LOAD THE TOTAL ROW WORK OUT WHAT OPTIONS ARE GOOD
            OutputFormatTotalRowList list = new OutputFormatTotalRowList();
            list.MetaLoad(v, level, adjustColors);

            return list;
        }

        /// <summary>
        /// Takes a window of up to 15 characters starting at width=, drops the key and cuts at |,
        /// so 'width=120|halign=left' yields '120'. The window leaves room for at most nine value
        /// characters, and a missing key gives 0.
        /// </summary>
        public int GetFormatWidth()
        {
            if (format.Length == 0 || !format.Contains("width="))
                return 0;
            string v = Strings.MidZ(format, format.IndexOf("width="), 15).Replace("width=", "");
            if (v.IndexOf("|") > 0)
                v = Strings.MidZ(v, 0, v.IndexOf("|"));
            return Data.ValInt((object)v);
        }
        /// <summary>
        /// Same window scheme as GetFormatWidth: 15 characters including halign=, which leaves
        /// eight for the value.
        /// </summary>
        public string GetFormatColumnHeaderAlign()
        {
            if (format.Length == 0 || !format.Contains("halign="))
                return "";
            string v = Strings.MidZ(format, format.IndexOf("halign="), 15).Replace("halign=", "");
            if (v.IndexOf("|") > 0)
                v = Strings.MidZ(v, 0, v.IndexOf("|"));
            return v;
        }
        /// <summary>
        /// Uses a 20-character window, so a colour value longer than 13 characters is cut short.
        /// </summary>
        public string GetFormatBackColor()
        {
            if (format.Length == 0 || !format.Contains("bcolor="))
                return "";
            string v = Strings.MidZ(format, format.IndexOf("bcolor="), 20).Replace("bcolor=", "");
            if (v.IndexOf("|") > 0)
                v = Strings.MidZ(v, 0, v.IndexOf("|"));
            return v;
        }
        /// <summary>
        /// Same 20-character window as GetFormatBackColor, applied to fcolor=.
        /// </summary>
        public string GetFormatForeColor()
        {
            if (format.Length == 0 || !format.Contains("fcolor="))
                return "";
            string v = Strings.MidZ(format, format.IndexOf("fcolor="), 20).Replace("fcolor=", "");
            if (v.IndexOf("|") > 0)
                v = Strings.MidZ(v, 0, v.IndexOf("|"));
            return v;
        }
    }
}
