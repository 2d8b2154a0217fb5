/*
 * Holds formatting settings for query output and turns raw values into display text.
 * OutputFormatNumber builds a .NET custom numeric format from its fields, which are either parsed
 * from a template by SetFormatBasedOnTemplate or set directly. It emits that format for string
 * formatting or as an Excel number format, and also formats values itself. OutputFormatDate and
 * OutputFormatPeriod render dates and period numbers from a pattern, and OutputFormat bundles one
 * of each. OutputFormatTotalRowList keeps background and foreground colors per total-row level and
 * converts them to and from a comma-separated meta string such as "B01-Black,F01-White".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using galrarix.Query.Publish;

namespace galrarix.Query.Command
{
    [Serializable()]
    [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputFormatNumber")]
    public class OutputFormatNumber
    {
        public OutputFormatNumber()
        {
        }

        /// <summary>
        /// Read only by Active(); SetFormatBasedOnTemplate never sets it.
        /// </summary>
        public bool active = false;
        /// <summary>
        /// Text put before the digits. When it holds a semicolon, the part before it is used for
        /// negative values and the part after it for zero and positive values.
        /// </summary>
        public string currency = "";
        public short decPlaces = 0;
        /// <summary>
        /// Only GetText reads it, and there "," switches the output to es-ES separators.
        /// </summary>
        public string decSep = ".";    //use "." or "," as Decimal-Separator
        /// <summary>
        /// An empty value makes the built format use "0" with no grouping instead of "#,###,##0".
        /// </summary>
        public string thoSep = ",";    //use "" or "," as Thousand-Separator
        public string suffix = "";
        public bool showZeros = true;
        public bool showNegBracket = false;
        public bool showNegAsRed = false;

        public bool Active()
        {
            return active;
        }

        /// <summary>
        /// Updates the fields in place from an Excel- or .NET-style template. Flags are only ever
        /// turned on here, and fields a matching case does not touch keep their earlier values, so
        /// the result depends on the instance's state before the call.
        /// </summary>
        public void SetFormatBasedOnTemplate(string buf)
        {
            // Markers and parentheses are stripped first so the fixed templates below can be
            // compared with plain equality. For example, "(#,##0.00)[Red]" becomes "#,##0.00" with
            // showNegBracket and showNegAsRed set, then matches the two-decimal case.
            if (buf.ToLower().Contains("[red]"))
            {
                buf = buf.Replace("[Red]", "").Replace("[red]", "");
                showNegAsRed = true;
            }
            // Both [zero] and [nozero] turn zero display off.
            if (buf.ToLower().Contains("[zero]") || buf.ToLower().Contains("[nozero]"))
            {
                buf = buf.Replace("[Zero]", "").Replace("[zero]", "").Replace("[NoZero]", "").Replace("[nozero]", "").Replace("[Nozero]", "");
                showZeros = false;
            }
            if (buf.ToLower().Contains("(") || buf.ToLower().Contains(")"))
            {
                showNegBracket = true;
                buf = buf.Replace("(", "").Replace(")", "");
            }

            // A template of zeros only, such as "0" or "000", means a whole number with no
            // grouping.
            if (buf.Contains("0") && buf.Replace("0", "").Length == 0)
            {
                decPlaces = 0;
                thoSep = "";
                return;
            }
            // Grouped whole-number templates leave thoSep as it is, "," by default.
            if (buf.Equals("#,##0") ||
                buf.Equals("#,###,##0") ||
                buf.Equals("##,###,##0"))
            {
                decPlaces = 0;
                return;
            }
            // Two identical sections are read as a bracketed negative form.
            if (buf.Equals("#,##0;#,##0") ||
                buf.Equals("#,###,##0;#,###,##0"))
            {
                decPlaces = 0;
                showNegBracket = true;
                return;
            }
            if (buf.Equals("#,##0.0") ||
                buf.Equals("#,###,##0.0"))
            {
                decPlaces = 1;
                return;
            }
            if (buf.Equals("#,##0.00") ||
                buf.Equals("#,###,##0.00"))
            {
                decPlaces = 2;
                return;
            }
            // This two-section form sets only decPlaces and leaves showNegBracket as it was.
            if (buf.Equals("#,##0.00;#,##0.00") ||
                buf.Equals("#,###,##0.00;#,###,##0.00"))
            {
                decPlaces = 2;
                return;
            }
            if (buf.Equals("#,##0.000") ||
                buf.Equals("#,###,##0.000"))
            {
                decPlaces = 3;
                return;
            }
            // The digits after the letter become decPlaces. The "%" suffix later lands unquoted
            // inside the .NET custom format, where % is the percent placeholder and multiplies the
            // value by 100.
            if (buf.Equals("p") ||  //Percent
                buf.Equals("p1") ||
                buf.Equals("p2") ||
                buf.Equals("p3") ||
                buf.Equals("p4") ||
                buf.Equals("p5"))
            {
                decPlaces = (short)galrarix.Library.Data.ValInt(buf.Replace("p", ""));
                suffix = "%";
                return;
            }
            if (buf.Equals("n") ||  //Numeric
                buf.Equals("n1") ||
                buf.Equals("n2") ||
                buf.Equals("n3") ||
                buf.Equals("n4") ||
                buf.Equals("n5") ||
                buf.Equals("n6") ||
                buf.Equals("n7"))
            {
                decPlaces = (short)galrarix.Library.Data.ValInt(buf.Replace("n", ""));
                return;
            }


            // Generic parser. For example, "$#,##0.00 EUR" gives decPlaces 2, suffix " EUR",
            // thoSep "," and currency "$".
            string vrbuffer = buf;
            // Only the section before the first semicolon is examined.
            if (buf.Contains(";"))
                vrbuffer = galrarix.Library.Strings.MidZ(buf, 0, buf.IndexOf(";"));

            if (vrbuffer.IndexOf(".") > 0)
            {
                string c = galrarix.Library.Strings.MidZ(vrbuffer, vrbuffer.IndexOf(".") + 1, 1000);
                // Each 0 or # after the dot counts as a decimal place, and whatever else follows
                // the dot becomes the suffix. A dot at position 0 does not start a decimal part.
                decPlaces = (short)(c.Length - c.Replace("0", "").Replace("#", "").Length);
                c = c.Replace("0", "").Replace("#", "");
                if (c.Length > 0)
                    suffix = c;
            }
            if (vrbuffer.Contains(","))
                thoSep = ",";
            else
                thoSep = "";

            // When the template has a #, currency is the text before the earlier of the first #
            // and the first 0. Text before a leading placeholder is empty, so currency is left
            // unchanged.
            int posHash = vrbuffer.IndexOf("#");
            int posZero = vrbuffer.IndexOf("0");
            if (posZero != -1 && posZero < posHash)
                posHash = posZero;

            if (posHash > 0)
            {
                string c = galrarix.Library.Strings.MidZ(vrbuffer, 0, posHash);
                currency = c;
            }
        }

        /// <summary>
        /// Rebuilds the format from the fields rather than returning the template, so the output is
        /// normalized: grouping is always "#,###,##0" and decimals are a run of zeros. For example,
        /// currency "$", thoSep ",", decPlaces 2 and showNegBracket give
        /// "$#,###,##0.00;($#,###,##0.00)". With useExcelFormat, currency and suffix are put in
        /// double quotes so Excel shows them as literal text.
        /// </summary>
        public string GetFormatBuffer(bool addInsertStringParm, bool useExcelFormat = false)
        {
            //Good for Number.ToString(string-format);
            //Bad for string.Format(string-format. use addInsertStringParm = true);
            string buffer = "";

            string currencyEx = currency;
            string suffixEx = suffix;
            if (useExcelFormat)
            {
                if (currencyEx.Length > 0)
                    currencyEx = "\"" + currencyEx + "\"";
                if (suffixEx.Length > 0)
                    suffixEx = "\"" + suffixEx + "\"";
            }

            // A currency or suffix containing a semicolon is left out here and handled as a
            // negative/positive pair in the branch below.
            if (currencyEx.Length > 0 && !currencyEx.Contains(";"))
                buffer += currencyEx;
            if (thoSep.Length > 0)
                buffer += "#,###,##0";
            else
                buffer += "0";
            if (decPlaces > 0)
                buffer += ".0000000000000000000".Substring(0, decPlaces + 1);
            if (suffixEx.Length > 0 && !suffixEx.Contains(";"))
                buffer += suffixEx;

            if (suffixEx.Length > 0 && suffixEx.Contains(";") ||
                currencyEx.Length > 0 && currencyEx.Contains(";"))
            {
                // Quotes are stripped before splitting so the semicolon isn't inside a quoted
                // literal, and each half is quoted again afterwards.
                if (useExcelFormat)
                {
                    currencyEx = currencyEx.Replace("\"", "");
                    suffixEx = suffixEx.Replace("\"", "");
                }

                string currencyNeg = "";
                string suffixNeg = "";
                string currencyPos = "";
                string suffixPos = "";
                if (currencyEx.Length > 0 && currencyEx.Contains(";"))
                {
                    currencyNeg = galrarix.Library.Strings.MidZ(currencyEx, 0, currencyEx.IndexOf(";"));
                }
                if (currencyEx.Length > 0 && currencyEx.Contains(";"))
                {
                    currencyPos = galrarix.Library.Strings.MidZ(currencyEx, currencyEx.IndexOf(";") + 1, 100);
                }
                if (suffixEx.Length > 0 && suffixEx.Contains(";"))
                {
                    suffixNeg += galrarix.Library.Strings.MidZ(suffixEx, 0, suffixEx.IndexOf(";"));
                }
                if (suffixEx.Length > 0 && suffixEx.Contains(";"))
                {
                    suffixPos += galrarix.Library.Strings.MidZ(suffixEx, suffixEx.IndexOf(";") + 1, 100);
                }

                if (useExcelFormat)
                {
                    if (currencyNeg.Length > 0)
                        currencyNeg = "\"" + currencyNeg + "\"";
                    if (currencyPos.Length > 0)
                        currencyPos = "\"" + currencyPos + "\"";
                    if (suffixNeg.Length > 0)
                        suffixNeg = "\"" + suffixNeg + "\"";
                    if (suffixPos.Length > 0)
                        suffixPos = "\"" + suffixPos + "\"";
                }

                // The positive parts go in the first section, which .NET and Excel also use for
                // zero, and the negative parts go in the second. For example, currency "-$;$" with
                // no grouping and no decimals gives "$0;-$0".
                if (showNegBracket)
                    buffer = currencyPos + buffer + suffixPos + ";(" + currencyNeg + buffer + suffixNeg + ")";
                else
                    buffer = currencyPos + buffer + suffixPos + ";" + currencyNeg + buffer + suffixNeg;
                // The buffer always holds a semicolon at this point, so [Red] goes at the start of
                // the negative section.
                if (useExcelFormat && showNegAsRed)
                {
                    if (buffer.Contains(";"))
                        buffer = galrarix.Library.Strings.ReplaceFirst(buffer, ";", ";[Red]");
                    else
                        buffer = buffer + ";[Red]-" + buffer;
                }

                // This branch returns before the zero-section step below, so showZeros does not
                // change pair formats.
                if (addInsertStringParm)
                    return "{0:" + buffer + "}";
                return buffer;
            }

            if (showNegBracket)
                buffer = buffer + ";(" + buffer + ")";
            // In Excel output, [Red] goes at the start of the negative section. With only one
            // section, a copy with a minus sign is added as that section, so "0" becomes
            // "0;[Red]-0".
            if (useExcelFormat && showNegAsRed)
            {
                if (buffer.Contains(";"))
                    buffer = galrarix.Library.Strings.ReplaceFirst(buffer, ";", ";[Red]");
                else
                    buffer = buffer + ";[Red]-" + buffer;
            }

            if (!showZeros)
            {
                // Without a bracket or red section the negative section is added first, so the
                // space lands in the zero section rather than the negative one.
                if (!buffer.Contains(";"))
                    buffer += ";-" + buffer;
                buffer += "; ";  //a space as the zero section hides zero values
            }

            if (addInsertStringParm)
                return "{0:" + buffer + "}";
            return buffer;
        }

        /// <summary>
        /// Formats the value directly instead of through GetFormatBuffer. It builds a
        /// single-section format and adds the brackets or the matching half of a semicolon pair
        /// according to the sign. Where that text already marks the sign, it formats the absolute
        /// value.
        /// </summary>
        public string GetText(object value)
        {
            //Obs: Columns width shouldn't be altered.
            if (value == null)
                return "";

            decimal dValue = galrarix.Library.Data.ValDecimal(value);
            // With showZeros off, a zero value gives empty text rather than a formatted zero.
            if (!showZeros && dValue == 0)
                return "";

            bool sepFormatToApply = false;
            StringBuilder formatedBuffer = new StringBuilder(15);

            if (showNegBracket && dValue < 0)
                formatedBuffer.Append("(");
            if (currency.Length > 0)
            {
                if (currency.Contains(";"))
                {
                    sepFormatToApply = true;
                    if (dValue < 0)
                        formatedBuffer.Append(galrarix.Library.Strings.MidZ(currency, 0, currency.IndexOf(";")));
                    else
                        formatedBuffer.Append(galrarix.Library.Strings.MidZ(currency, currency.IndexOf(";") + 1, 100));
                }
                else
                    formatedBuffer.Append(currency);
            }
            if (thoSep.Length > 0)
                formatedBuffer.Append("#,###,##0");
            else
                formatedBuffer.Append("0");
            if (decPlaces > 0)
                formatedBuffer.Append(".0000000000000000000".Substring(0, decPlaces + 1));
            if (suffix.Length > 0)
            {
                if (suffix.Contains(";"))
                {
                    sepFormatToApply = true;
                    if (dValue < 0)
                        formatedBuffer.Append(galrarix.Library.Strings.MidZ(suffix, 0, suffix.IndexOf(";")));
                    else
                        formatedBuffer.Append(galrarix.Library.Strings.MidZ(suffix, suffix.IndexOf(";") + 1, 100));
                }
                else
                    formatedBuffer.Append(suffix);
            }
            if (showNegBracket && dValue < 0)
            {
                formatedBuffer.Append(")");
                // Brackets carry the sign, so the absolute value is formatted, and this return
                // comes before the es-ES check below. For example, -1234.5 with grouping and two
                // decimals gives "(1,234.50)" under a culture with "," grouping.
                return string.Format("{0:" + formatedBuffer.ToString() + "}", System.Math.Abs(dValue));
            }

            // The chosen half of the pair already marks the sign, so the minus is dropped.
            if (sepFormatToApply)
                dValue = System.Math.Abs(dValue);
            // es-ES uses "." for grouping and "," for decimals, while "," and "." in the format
            // keep their placeholder meaning. So 1234.5 with two decimals prints "1.234,50".
            if (thoSep.Equals(".") || decSep.Equals(","))
                return dValue.ToString(formatedBuffer.ToString(), new CultureInfo("es-ES"));

            // Any other case uses the current culture's separators.
            return string.Format("{0:" + formatedBuffer.ToString() + "}", dValue);
        }
    }

    [Serializable()]
    [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputFormatDate")]
    public class OutputFormatDate
    {
        public OutputFormatDate()
        {
        }

        /// <summary>
        /// Empty means inactive. GetText then falls back to the short date pattern for values that
        /// are not TimeSpans.
        /// </summary>
        public string format = "";

        public bool Active()
        {
            if (format.Length > 0)
                return true;
            return false;
        }

        public string GetText(object value)
        {
            //Obs: Columns width shouldn't be altered.
            if (value == null)
                return "";
            try
            {
                DateTime work;
                string buffer;
                // A TimeSpan is turned into a time on today's date: today is written as
                // yyyy-MM-dd, the span's text is appended and the result is parsed back. This lets
                // format use time specifiers.
                if (value is TimeSpan)
                {
                    work = DateTime.Now;
                    work = galrarix.Library.Data.ValDateTime(work.ToString("yyyy-MM-dd " + value.ToString()), false);
                    buffer = string.Format("{0:" + format + "}", work);
                }
                else
                {
                    DateTime date = galrarix.Library.Data.ValDateTime(value, false);
                    if (format.Length == 0)
                        buffer = string.Format("{0:d}", date);
                    else
                        buffer = string.Format("{0:" + format + "}", date);
                }
                return buffer;
            }
            catch
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Translates the .NET format into %-style codes in two passes. Each token first becomes a
        /// numbered placeholder, longest first so "MMMM" isn't taken by "MM"; placeholders hold
        /// only braces and digits, so later letter replacements such as "M" or "d" cannot touch
        /// them. Placeholders become codes only afterwards, so letters in inserted codes like "%M"
        /// are never replaced again. For example, "dd/MM/yyyy h:mm tt" becomes "%d/%m/%Y %l:%M %p".
        /// </summary>
        public string ConvertToYahooFormat()
        {
            //4 digit year
            string y = format.Replace("yyyy", "{11}").Replace("yyy", "{11}");

            //2 digit year
            y = y.Replace("yy", "{12}");

            y = y.Replace("y", "{13}");

            //M - Month
            y = y.Replace("MMMM", "{21}");
            y = y.Replace("MMM", "{22}");
            y = y.Replace("MM", "{23}");
            y = y.Replace("M", "{24}");

            //Day
            y = y.Replace("dddd", "{31}");
            y = y.Replace("ddd", "{32}");
            y = y.Replace("dd", "{33}");
            y = y.Replace("d", "{34}");

            //Hour
            y = y.Replace("HH", "{51}");
            y = y.Replace("H", "{52}");

            y = y.Replace("hh", "{53}");
            y = y.Replace("h", "{54}");

            y = y.Replace("mm", "{61}");
            y = y.Replace("m", "{62}");

            //Seconds (ss)
            y = y.Replace("ss", "{71}");
            y = y.Replace("s", "{72}");

            //am/pm
            y = y.Replace("tt", "{81}");
            y = y.Replace("t", "{82}");

            /////////////////////////////////////////
            y = y.Replace("{11}", "%Y");
            y = y.Replace("{12}", "%y");
            y = y.Replace("{13}", "%y");

            y = y.Replace("{21}", "%B");
            y = y.Replace("{22}", "%b");
            y = y.Replace("{23}", "%m");
            y = y.Replace("{24}", "%m");

            y = y.Replace("{31}", "%A");
            y = y.Replace("{32}", "%a");
            y = y.Replace("{33}", "%d");
            y = y.Replace("{34}", "%e");

            y = y.Replace("{51}", "%H");
            y = y.Replace("{52}", "%k");

            y = y.Replace("{53}", "%I");
            y = y.Replace("{54}", "%l");

            y = y.Replace("{61}", "%M");
            y = y.Replace("{62}", "%M");

            y = y.Replace("{71}", "%S");
            y = y.Replace("{72}", "%S");

            y = y.Replace("{81}", "%p");
            y = y.Replace("{82}", "%p");
            return y;
        }
    }

    [Serializable()]
    [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputFormatPeriod")]
    public class OutputFormatPeriod
    {
        public OutputFormatPeriod()
        {
        }

        /// <summary>
        /// Culture name used for month names. When it is empty or cannot be created, the current
        /// culture's names are used.
        /// </summary>
        public string culture = "";
        public string format = "";
        /// <summary>
        /// First month of the fiscal year; 1 or less means periods follow the calendar year.
        /// </summary>
        public int yearStart = 1;

        public bool Active()
        {
            if (format.Length > 0)
                return true;
            return false;
        }

        /// <summary>
        /// The period is read as four year digits followed by three period digits, so 2023005 is
        /// period 5 of 2023. In format, ffff/ff give that year, ssss/ss the year before (the same
        /// year when yearStart is 1 or less), yyyy/yy the fiscal year, ppp/pp the period number,
        /// and MMMM/MMM the month name.
        /// </summary>
        public string GetText(object value)
        {
            if (value == null)
                return "";
            try
            {
                int valPeriod = 0;
                // Numbers are taken as the period itself, and zero gives empty text. Strings are
                // parsed with yearStart, and unparseable ones are shown unchanged. A DateTime is
                // passed on as its year and month. Any other type leaves valPeriod at 0, which
                // fails the range check.
                if (value is Int32 || value is double || value is decimal)
                {
                    valPeriod = galrarix.Library.Data.ValInt(value);
                    if (valPeriod == 0)
                        return "";
                }
                else if (value is string)
                {
                    valPeriod = galrarix.Library.Data.ValPeriod(value.ToString(), yearStart);
                    if (valPeriod == 0)
                        return value.ToString();
                }
                else if (value is DateTime)
                {
                    valPeriod = galrarix.Library.Data.ValPeriod(((DateTime)value).ToString("yyyy/MM"));
                }

                // Periods outside 1901002 to 2200999 are shown as the value's raw text.
                if (valPeriod <= 1901001 || valPeriod > 2200999)
                    return value.ToString();
                string vr = valPeriod.ToString();
                string period = galrarix.Library.Strings.MidZ(vr, 0, 4);
                string periodSubt1 = (galrarix.Library.Data.ValInt(period) - 1).ToString();
                if (yearStart <= 1)
                    periodSubt1 = period;
                // month is the three period digits, for example "005", and monthFormated is its
                // last two digits, "05".
                string month = galrarix.Library.Strings.Right(vr, 3);
                string monthFormated = galrarix.Library.Strings.Right(month, 2);
                string buffer = format;
                if (buffer.Contains("ff"))
                    buffer = buffer.Replace("ffff", period).Replace("ff", galrarix.Library.Strings.Right(period, 2));
                if (buffer.Contains("ss"))
                    buffer = buffer.Replace("ssss", periodSubt1).Replace("ss", galrarix.Library.Strings.Right(periodSubt1, 2));
                // With yearStart 4, period 2023002 has month 2, which is below 4, and so shows
                // year 2022, while 2023010 keeps 2023. A period of 0 uses the previous year and a
                // period above 12 uses the same year. In both of those cases the month tokens
                // print the raw number.
                if (buffer.Contains("yy"))
                {
                    if (yearStart <= 1)
                    {
                        buffer = buffer.Replace("yyyy", period).Replace("yy", galrarix.Library.Strings.Right(period, 2));
                        DateTime date = galrarix.Library.Data.ValDate("2000-" + monthFormated + "-01");
                        if (culture.Length > 0)
                        {
                            try
                            {
                                CultureInfo ci = new CultureInfo(culture);
                                // For ja and zh cultures, MMM becomes the two-digit month number
                                // instead of an abbreviation. MMMM is replaced first so its
                                // letters are gone before the MMM pass.
                                if (culture.StartsWith("ja", StringComparison.OrdinalIgnoreCase) || culture.StartsWith("zh", StringComparison.OrdinalIgnoreCase))
                                {
                                    //Jan-->01, Fev-->02 ....
                                    buffer = buffer.Replace("MMMM", date.ToString("MMMM", ci)).Replace("MMM", date.Month.ToString("00"));
                                }

                                // Replaces only the tokens the ja/zh step left. Culture errors are
                                // swallowed, and the current-culture pass below fills any tokens
                                // still present.
                                buffer = buffer.Replace("MMMM", date.ToString("MMMM", ci)).Replace("MMM", date.ToString("MMM", ci));
                            }
                            catch
                            { }
                        }

                        buffer = buffer.Replace("MMMM", date.ToString("MMMM")).Replace("MMM", date.ToString("MMM"));
                    }
                    else if (galrarix.Library.Data.ValInt(month) <= 0)
                    {
                        buffer = buffer.Replace("yyyy", periodSubt1).Replace("yy", galrarix.Library.Strings.Right(periodSubt1, 2));
                        buffer = buffer.Replace("MMMM", month).Replace("MMM", month).Replace("MM", monthFormated);
                    }
                    else if (galrarix.Library.Data.ValInt(month) > 12)
                    {
                        buffer = buffer.Replace("yyyy", period).Replace("yy", galrarix.Library.Strings.Right(period, 2));
                        buffer = buffer.Replace("MMMM", month).Replace("MMM", month).Replace("MM", monthFormated);
                    }
                    else if (galrarix.Library.Data.ValInt(month) < yearStart)
                    {
                        buffer = buffer.Replace("yyyy", periodSubt1).Replace("yy", galrarix.Library.Strings.Right(periodSubt1, 2));
                    }
                    else
                    {
                        buffer = buffer.Replace("yyyy", period).Replace("yy", galrarix.Library.Strings.Right(period, 2));
                    }
                }
                // ppp keeps all three digits ("005"), pp only two ("05").
                if (buffer.Contains("pp"))
                    buffer = buffer.Replace("ppp", month).Replace("pp", monthFormated);

                if (buffer.Contains("MM"))
                {
                    if (galrarix.Library.Data.ValInt(month) <= 0 || galrarix.Library.Data.ValInt(month) > 12)
                    {
                        buffer = buffer.Replace("MMMM", month).Replace("MMM", month).Replace("MM", monthFormated);
                    }
                    else
                    {
                        DateTime date;
                        if (yearStart <= 1)
                        {
                            // The year 2000 only carries the month so that its name can be
                            // produced.
                            date = galrarix.Library.Data.ValDate("2000-" + monthFormated + "-01");
                        }
                        else
                        {
                            // Maps a fiscal period to a calendar month as yearStart + period − 1,
                            // wrapping past 12. With yearStart 4, period 1 becomes April and
                            // period 10 becomes January.
                            int nm = yearStart + galrarix.Library.Data.ValInt(month) - 1;
                            if (nm > 12)
                                nm -= 12;
                            if (galrarix.Library.Data.ValInt(month) <= 0 || galrarix.Library.Data.ValInt(month) > 12)
                            {
                                buffer = buffer.Replace("MMMM", month).Replace("MMM", month).Replace("MM", monthFormated);
                                return buffer;
                            }
                            date = galrarix.Library.Data.ValDate("2000-" + (nm.ToString("00")) + "-01");
                        }

                        if (culture.Length > 0)
                        {
                            try
                            {
                                CultureInfo ci = new CultureInfo(culture);
                                if (culture.StartsWith("ja", StringComparison.OrdinalIgnoreCase) || culture.StartsWith("zh", StringComparison.OrdinalIgnoreCase))
                                {
                                    //Jan-->01, Fev-->02 ....
                                    buffer = buffer.Replace("MMMM", date.ToString("MMMM", ci)).Replace("MMM", date.Month.ToString("00"));
                                }

                                buffer = buffer.Replace("MMMM", date.ToString("MMMM", ci)).Replace("MMM", date.ToString("MMM", ci));
                            }
                            catch
                            { }
                        }

                        buffer = buffer.Replace("MMMM", date.ToString("MMMM")).Replace("MMM", date.ToString("MMM"));
                    }
                }
                return buffer;
            }
            catch
            {
                // Any failure during formatting shows the value's raw text.
                return value.ToString();
            }
        }
    }

    [Serializable()]
    [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputFormat")]
    public class OutputFormat
    {
        public OutputFormatNumber fNumber = new OutputFormatNumber();
        public OutputFormatDate fDate = new OutputFormatDate();
        public OutputFormatPeriod fPeriod = new OutputFormatPeriod();
    }

    [Serializable()]
    [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputFormatTotalRowItem")]
    public class OutputFormatTotalRowItem
    {
        /// <summary>
        /// Values are written into tags as two digits, so they must stay between 0 and 99.
        /// Enum.GetValues lists them in value order, so MetaLoad visits SubTotal1 to SubTotal6,
        /// then Data, Total and TotalGrand.
        /// </summary>
        public enum Level
        {
            None = 0,
            Total = 90,
            TotalGrand = 99,
            Data = 80,
            SubTotal1 = 1,
            SubTotal2 = 2,
            SubTotal3 = 3,
            SubTotal4 = 4,
            SubTotal5 = 5,
            SubTotal6 = 6
        };

        public OutputFormatTotalRowItem()
        {
        }

        public OutputFormatTotalRowItem(Level level)
        {
            this.level = level;
        }

        public Level level;
        public Color bColor;
        public Color fColor;

        public int LevelAsInt()
        {
            return (int)level;
        }

        /// <summary>
        /// For example, SubTotal2 gives "02-" and TotalGrand gives "99-". The fixed three-character
        /// tag lets MetaLoadItem read the color name four characters after the B or F.
        /// </summary>
        public string LevelAsTag()
        {
            return ((int)level).ToString("00") + "-";
        }
    }

    [Serializable()]
    [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputFormatTotalRowList")]
    public class OutputFormatTotalRowList
    {
        public OutputFormatTotalRowList()
        { }

        public List<OutputFormatTotalRowItem> items = new List<OutputFormatTotalRowItem>();

        /// <summary>
        /// Writes "B" or "F", the level tag and the color name for each non-default color,
        /// separated by commas, for example "B01-Black,F01-White". Items whose colors are both
        /// Default add nothing.
        /// </summary>
        public string MetaGet()
        {
            if (items.Count == 0)
                return "";

            string buffer = "";
            foreach (OutputFormatTotalRowItem i in items)
            {
                if (i.bColor != Color.Default)
                {
                    if (buffer.Length > 0)
                        buffer += ",";
                    buffer += "B" + i.LevelAsTag() + i.bColor.ToString();
                }
                if (i.fColor != Color.Default)
                {
                    if (buffer.Length > 0)
                        buffer += ",";
                    buffer += "F" + i.LevelAsTag() + i.fColor.ToString();
                }
            }
            return buffer;
        }

        /// <summary>
        /// A level not in the list gets a new item that is not added, so changes made to it are not
        /// kept in items.
        /// </summary>
        public OutputFormatTotalRowItem Find(OutputFormatTotalRowItem.Level level)
        {
            foreach (OutputFormatTotalRowItem i in items)
            {
                if (i.level == level)
                    return i;
            }
            return new OutputFormatTotalRowItem(level);
        }

        /// <summary>
        /// Items at Level.None never count, even when they carry colors.
        /// </summary>
        public bool Active()
        {
            foreach (OutputFormatTotalRowItem i in items)
            {
                if (i.level != OutputFormatTotalRowItem.Level.None)
                {
                    if (i.bColor != Color.Default)
                        return true;
                    if (i.fColor != Color.Default)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches enum names case-insensitively. The Default name and unknown names both give
        /// Color.Default.
        /// </summary>
        public Color ColorGet(string value)
        {
            string valueT = value;
            Color cDefault = Color.Default;
            if (valueT.Equals(cDefault.ToString()) ||
                string.IsNullOrEmpty(value))
                return Color.Default;
            foreach (Color color in Enum.GetValues(typeof(Color)))
            {
                if (color.ToString().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    cDefault = color;
                    break;
                }
            }
            return cDefault;
        }

        /// <summary>
        /// Rebuilds items from scratch. With Level.None, every other level gets an item even when
        /// the meta string has no entry for it; otherwise only levelTarget is loaded.
        /// </summary>
        public void MetaLoad(string totalRowMeta, OutputFormatTotalRowItem.Level levelTarget, bool adjustColors)
        {
            if (items.Count > 0)
                items.Clear();

            if (levelTarget == OutputFormatTotalRowItem.Level.None)
            {
                foreach (OutputFormatTotalRowItem.Level lvl in Enum.GetValues(typeof(OutputFormatTotalRowItem.Level)))
                {
                    if (lvl == OutputFormatTotalRowItem.Level.None)
                        continue;
                    MetaLoadItem(totalRowMeta, lvl, adjustColors);
                }
            }
            else
            {
                MetaLoadItem(totalRowMeta, levelTarget, adjustColors);
            }
        }

        public void MetaLoadItem(string totalRowMeta, OutputFormatTotalRowItem.Level level, bool adjustColors)
        {
            // The item is added before parsing, so a level with no meta entry still appears, with
            // default colors.
            OutputFormatTotalRowItem item = new OutputFormatTotalRowItem(level);
            items.Add(item);
            if (string.IsNullOrEmpty(totalRowMeta))
                return;
            if (!totalRowMeta.Contains(item.LevelAsTag()))
                return;

            int pos;
            string cor = "";

            pos = totalRowMeta.IndexOf("B" + item.LevelAsTag());
            if (pos >= 0)
            {
                // The color text starts four characters after the match (B or F plus the
                // three-character tag) and runs to the next comma. In "B01-Black,F01-White",
                // SubTotal1 reads "Black" as its background.
                cor = galrarix.Library.Strings.MidZ(totalRowMeta, pos + 4, 30);
                pos = cor.IndexOf(",");
                if (pos >= 0)
                    cor = galrarix.Library.Strings.MidZ(cor, 0, pos);
                item.bColor = ColorGet(cor);
            }

            pos = totalRowMeta.IndexOf("F" + item.LevelAsTag());
            if (pos >= 0)
            {
                cor = galrarix.Library.Strings.MidZ(totalRowMeta, pos + 4, 30);
                pos = cor.IndexOf(",");
                if (pos >= 0)
                    cor = galrarix.Library.Strings.MidZ(cor, 0, pos);
                item.fColor = ColorGet(cor);
            }

            // A dark single color gets a white partner: a Black or Dark-named background with a
            // default foreground gets a White foreground, and the same holds the other way round.
            if (adjustColors)
            {
                if (item.bColor != Color.Default ||
                    item.fColor != Color.Default)
                {
                    if (item.bColor != Color.Default && item.fColor == Color.Default)
                    {
                        if (item.bColor == Color.Black ||
                            item.bColor.ToString().StartsWith("Dark"))
                        {
                            item.fColor = Color.White;
                        }
                    }
                    if (item.fColor != Color.Default && item.bColor == Color.Default)
                    {
                        if (item.fColor == Color.Black ||
                            item.fColor.ToString().StartsWith("Dark"))
                        {
                            item.bColor = Color.White;
                        }
                    }
                }
            }
        }
    }
}
