/*
 * Resolves period expressions into an integer code of year times 1000 plus period, so 2024005 is
 * period 5 of 2024. Calculate fills the parse fields through DeparseSyntax and, when no period was
 * given, derives one from a date. It can snap the period to a quarter or year boundary, applies
 * period and year offsets through the resultPeriod setter, which carries overflow into the year,
 * and can snap again. The answer is left in result. MakeBuffer writes the parsed fields back out
 * as text that DeparseSyntax can read, and ProductOverridesSet has to be called before Calculate
 * for product values to replace the date-derived period and the period count.
 */
using System;
using System.Reflection;

namespace galrarix.Library
{

    public class ResolverPeriodsDataVersion
    {

        /// <summary>
        /// Seeds the current period when neither the text nor a product override supplies one.
        /// Calculate replaces it with Data.ValDate of its today argument, and its year and month
        /// become the period.
        /// </summary>
        public DateTime offsetDate = DateTime.Now;

        public int offsetPeriods = 0;            // period offset expressed at +/- the number of "period" records than the current "period"
        public int offsetYears = 0;              // period offset expressed at +/- the number of "year" records than the current "year"

        /// <summary>
        /// Snap modes for the resolved period. The plain values are applied before the period and
        /// year offsets and the After values after them, so the same offsets can land on different
        /// periods depending on which is chosen.
        /// </summary>
        public enum Options
        {
            None,
            CurrentPeriod,
            QuarterStart,
            QuarterEnd,
            YearStart,
            YearEnd,
            QuarterStartAfter,
            QuarterEndAfter,
            YearStartAfter,
            YearEndAfter
        }

        public Options options = Options.None;

        /// <summary>
        /// When true, valid periods run from 0 to periodMax instead of 1 to periodMax, which
        /// changes how the resultPeriod setter wraps; set by an oze token or by the product
        /// override.
        /// </summary>
        public bool overridePeriodStartIsZero = false;
        /// <summary>
        /// Calendar month that counts as period 1 when the period is derived from offsetDate; 0 or
        /// less keeps calendar months. DeparseSyntax resets it to the default below and then adds
        /// any s tokens.
        /// </summary>
        public int overridePeriodStartMonth = 0;
        /// <summary>
        /// Baseline for overridePeriodStartMonth: DeparseSyntax resets to it, and MakeBuffer writes
        /// only the difference from it as an s token.
        /// </summary>
        public int _overridePeriodStartMonthFilterDefault = 0;
        /// <summary>
        /// Period count from an m token or from the product; when above zero it takes precedence in
        /// periodMax.
        /// </summary>
        public int overridePeriodMax = 0;

        /// <summary>
        /// Filled only by ProductOverridesSet and copied into the parse fields at the start of each
        /// DeparseSyntax while productOverride is true. productPeriodStartsAtZero is also read
        /// directly by the start-of-period snaps in Calculate.
        /// </summary>
        public bool productOverride = false;
        public int productPeriodCurrent = 0;
        public int productPeriodMax = 0;
        public bool productPeriodStartsAtZero = false;
        public bool productCustomPeriodSet = false;

        /// <summary>
        /// Set to true once DeparseSyntax reaches token parsing. While it stays false, Calculate
        /// returns right after parsing, so absolute periods come back without snapping or offsets.
        /// </summary>
        public bool isRelativePeriod = false;

        /// <summary>
        /// -1 means no period is known yet, and Calculate will derive one from offsetDate.
        /// </summary>
        public int currentPeriod = -1;

        /// <summary>
        /// Encoded yyyyppp value, read and written through resultYear and resultPeriod.
        /// </summary>
        public int result = 0;
        /// <summary>
        /// Remembered from Calculate so DeparseSyntax can pass the same culture to Data.ValDate.
        /// </summary>
        private string cultureCode = "";

        public string errorMessage = "";

        /// <summary>
        /// Backing value for periodMax. DeparseSyntax writes it directly, bypassing the setter's
        /// clamp, so a product count of 0 can be stored here; it only turns into 12 when read.
        /// </summary>
        public int _periodMax = 12;
        public int periodMax
        {
            // The getter also copies an active override into _periodMax, so reading periodMax
            // changes state; a non-positive backing value reads as 12.
            get
            {
                if (overridePeriodMax > 0)
                {
                    _periodMax = overridePeriodMax;
                    return overridePeriodMax;
                }
                else
                {
                    if (_periodMax <= 0) return 12;
                    return _periodMax;
                }

            }
            set
            {
                _periodMax = value;
                // Non-positive counts are stored as 12.
                if (_periodMax <= 0) _periodMax = 12;

            }
        }

        public int resultYear
        {
            get
            {
                // Pads result to seven digits and takes the first four, so 2024005 gives 2024; a
                // zero or negative result reads as 0.
                if (result <= 0) return 0;
                return Data.ValInt(String.Format("{0:0000000}", result).Substring(0, 4));

            }
            set
            {
                // Keeps the current period and swaps the year: with result 2024005, setting 2025
                // gives 2025005. A year of 0 is ignored, so the code cannot be cleared through
                // this setter.
                if (value == 0) return;
                result = (1000 * value) + (resultPeriod);

            }
        }

        public int resultPeriod
        {
            get
            {
                // Takes the last three digits of the padded code, so 2024005 gives 5.
                if (result <= 0) return 0;
                return Data.ValInt(String.Format("{0:0000000}", result).Substring(4, 3));

            }
            set
            {
                // Writing a period outside the valid range carries whole years into resultYear
                // until it fits, so offsets can be added freely. The direction comes from the sign
                // of the assigned value, and the loop gives up after 10000 passes.
                int set = value;

                // Zero-based counting has periodMax + 1 periods per year. With periodMax 12, 15
                // becomes period 2 of the next year and -3 becomes period 10 of the previous year.
                if (overridePeriodStartIsZero)
                {
                    if (set < 0 || set > periodMax)
                    {
                        for (int i = 0; i < 10000; i++)
                        {
                            if (value > 0) //add
                            {
                                set -= (periodMax + 1);
                                resultYear += 1;
                                if (set > periodMax == false) break;
                            }
                            else //subtract
                            {
                                set += (periodMax + 1);
                                resultYear -= 1;
                                if (set >= 0) break;

                            }
                        }
                        // Rebuilds the code from the carried year and the wrapped period.
                        result = (1000 * resultYear) + set;
                    }
                    else
                    {
                        result = (1000 * resultYear) + set;
                    }

                }
                else
                {
                    // One-based counting has periodMax periods per year. With periodMax 12, 14
                    // becomes period 2 of the next year and 0 becomes period 12 of the previous
                    // year.
                    if (set < 1 || set > periodMax)
                    {
                        for (int i = 0; i < 10000; i++)
                        {
                            if (value > 0) //add
                            {
                                set -= (periodMax);
                                resultYear += 1;
                                if (set > periodMax == false) break;
                            }
                            else //subtract
                            {
                                set += (periodMax);
                                resultYear -= 1;
                                // Landing exactly on 0 means the last period of one more year
                                // back. For -12, adding 12 gives 0 after one year step, so the
                                // result is period 12 two years earlier, twelve steps before
                                // period 0, which is itself the previous year's period 12.
                                if (set == 0)
                                {
                                    set = periodMax;
                                    resultYear -= 1;
                                    break;
                                }
                                if (set > 0) break;

                            }
                        }
                        result = (1000 * resultYear) + set;
                    }
                    else
                    {
                        result = (1000 * resultYear) + set;
                    }
                }

            }
        }

        public bool _isRelativePeriod(string buffer)
        {
            // Relative syntax is any text starting with PERIOD in any case; an empty buffer is not
            // relative.
            if (buffer.Length == 0) return false;
            if (buffer.StartsWith("PERIOD", System.StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public string FormatPeriod(int period)
        {
            // Only codes between 1000000 and 2999999 are split as yyyy/ppp, so 2024005 prints as
            // 2024/005. Non-positive values print as 0000/000, and any other number is returned
            // unformatted.
            if (period <= 0) return "0000/000";
            if (period < 1000000 || period > 2999999) return period.ToString();
            string buffer = period.ToString();
            return buffer.Substring(0, 4) + "/" + buffer.Substring(4, 3);
        }

        public void ProductOverridesSet(int productPeriodCurrent, int productPeriodMax, bool productPeriodStartsAtZero)
        {
            // Any previous override is cleared first, so a current period of 1000000 or less turns
            // the product override off. A larger value becomes currentPeriod and turns the
            // override on; the product's period count is only taken when it is at least 2.
            currentPeriod = -1;
            overridePeriodMax = 0;
            productOverride = false;
            this.productPeriodCurrent = 0;
            if (productPeriodCurrent > 1000000)
            {
                productOverride = true;
                currentPeriod = productPeriodCurrent;
                this.productPeriodCurrent = productPeriodCurrent;
                this.productPeriodStartsAtZero = productPeriodStartsAtZero;

                if (productPeriodMax >= 2)
                {
                    overridePeriodMax = productPeriodMax;
                    this.productPeriodMax = productPeriodMax;
                }
            }
        }

        public bool Calculate(string dateSyntaxBuffer, string cultureCode)
        {
            return Calculate(System.DateTime.Now, dateSyntaxBuffer, cultureCode);
        }

        /// <summary>
        /// Evaluates one expression, or a chain joined by '&amp;' in which each segment starts from
        /// the previous segment's result.
        /// </summary>
        public bool Calculate(System.DateTime today, string dateSyntaxBuffer, string cultureCode)
        {
            errorMessage = "";
            try
            {
                this.cultureCode = cultureCode;
                this.offsetDate = Data.ValDate(today, cultureCode: this.cultureCode);

                // Each segment after the first gets the previous result as text: PERIOD is
                // replaced by it, otherwise it is put in front, so if the first segment gives
                // 2025005, 'oqe' is evaluated as '2025005 oqe'. Empty segments are skipped, and
                // the first failing segment ends the chain with false.
                if (dateSyntaxBuffer.Contains("&"))
                {
                    string[] a = dateSyntaxBuffer.Split('&');
                    string lastResult = "";
                    for (int i = 0; i < a.Length; i++)
                    {
                        string s = a[i].Trim();
                        if (s.Length == 0) continue;
                        if (lastResult.Length > 0)
                        {
                            if (s.Contains("PERIOD"))
                            {
                                s = s.Replace("PERIOD", lastResult);
                            }
                            else
                            {
                                s = lastResult + " " + s;
                            }
                        }
                        if (Calculate(today, s, cultureCode))
                        {
                            lastResult = result.ToString();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }


                // DeparseSyntax resets every parse field, so it must run before the period is
                // derived below. Its error text goes straight into the errorMessage field through
                // the out argument.
                if (DeparseSyntax(dateSyntaxBuffer, out errorMessage) == false) return false;

                // Absolute periods, blank input and ranges end here. result holds whatever
                // DeparseSyntax stored, which is nothing new for blank input or a range.
                if (isRelativePeriod == false) return true;

                // A period from the input text or from a product override is kept; otherwise it
                // comes from offsetDate's year and month.
                if (currentPeriod < 0)
                {
                    currentPeriod = (1000 * this.offsetDate.Year) + this.offsetDate.Month;

                    // Shifts months so the start month becomes period 1. With start month 4, April
                    // 2024 gives 2024001, December 2024 gives 2024009 and February 2024 gives
                    // 2023011.
                    if (overridePeriodStartMonth > 0)
                    {
                        int y = this.offsetDate.Year;
                        int m = this.offsetDate.Month;
                        if (m < overridePeriodStartMonth)
                        {
                            m = m + (12 - overridePeriodStartMonth) + 1;
                            y -= 1;
                        }
                        else
                        {
                            m = m - overridePeriodStartMonth + 1;
                        }

                        currentPeriod = (1000 * y) + m;
                    }
                }


                // result starts from the current period; the snaps and offsets below all edit it
                // through the setters.
                result = currentPeriod;

                switch (this.options)
                {
                    // Snaps to the first period of the quarter before offsets. With 12 or 13
                    // periods the quarters are 1-3, 4-6, 7-9 and 10 onward, so period 13 belongs
                    // to the last quarter; the first quarter starts at 0 only when
                    // productPeriodStartsAtZero is set.
                    case Options.QuarterStart:
                        if (this.periodMax == 0 || this.periodMax == 12 || this.periodMax == 13)
                        {
                            if (this.resultPeriod <= 3) { if (productPeriodStartsAtZero) resultPeriod = 0; else resultPeriod = 1; }
                            else
                            if (this.resultPeriod >= 4 && this.resultPeriod <= 6) this.resultPeriod = 4; else
                            if (this.resultPeriod >= 7 && this.resultPeriod <= 9) this.resultPeriod = 7; else
                            if (this.resultPeriod >= 10) this.resultPeriod = 10;
                        }
                        else
                        {
                            // Other counts split into four blocks of periodMax / 4, rounded down,
                            // with the remainder going to the last block; for 52 periods the
                            // blocks start at 1, 14, 27 and 40.
                            int inc = this.periodMax / 4;
                            int inc2 = inc * 2;
                            int inc3 = inc * 3;

                            if (this.resultPeriod <= inc) this.resultPeriod = 1; else
                            if (this.resultPeriod >= inc + 1 && resultPeriod <= inc2) this.resultPeriod = inc + 1; else
                            if (this.resultPeriod >= inc2 + 1 && resultPeriod <= inc3) this.resultPeriod = inc2 + 1; else
                            if (this.resultPeriod >= inc3 + 1) this.resultPeriod = inc3 + 1;
                        }



                        break;
                    // Snaps to the quarter's last period; the final quarter ends at periodMax, so
                    // with 13 periods it ends at 13.
                    case Options.QuarterEnd:
                        if (this.periodMax == 0 || this.periodMax == 12 || this.periodMax == 13)
                        {
                            if (this.resultPeriod <= 3) this.resultPeriod = 3; else
                            if (this.resultPeriod >= 4 && this.resultPeriod <= 6) this.resultPeriod = 6; else
                            if (this.resultPeriod >= 7 && this.resultPeriod <= 9) this.resultPeriod = 9; else
                            if (this.resultPeriod >= 10) this.resultPeriod = this.periodMax;
                        }
                        else
                        {
                            // With 10 periods inc is 2, so the ends are 2, 4 and 6, then 10 for
                            // the last, longer block.
                            int inc = this.periodMax / 4;
                            int inc2 = inc * 2;
                            int inc3 = inc * 3;

                            if (this.resultPeriod <= inc) this.resultPeriod = inc; else
                            if (this.resultPeriod >= inc + 1 && resultPeriod <= inc2) this.resultPeriod = inc2; else
                            if (this.resultPeriod >= inc2 + 1 && resultPeriod <= inc3) this.resultPeriod = inc3; else
                            if (this.resultPeriod >= inc3 + 1) this.resultPeriod = this.periodMax;

                        }
                        break;
                    // Either zero-start flag puts the year start at period 0, otherwise at 1.
                    case Options.YearStart:
                        if (this.overridePeriodStartIsZero)
                        {
                            resultPeriod = 0;
                        }
                        else
                        {
                            if (productPeriodStartsAtZero) resultPeriod = 0;
                            else resultPeriod = 1;
                        }
                        break;
                    case Options.YearEnd:
                        resultPeriod = this.periodMax;
                        break;
                }


                // Offsets go through the setters, so overflow carries into the year. From 2024011
                // with 12 one-based periods, +3 periods gives 14, which wraps to 2025002.
                if (this.offsetPeriods != 0) this.resultPeriod += this.offsetPeriods;
                if (offsetYears != 0) resultYear += offsetYears;

                // The After variants snap the already shifted period. From 2024005 with 12
                // periods, '2p aqe' moves to 2024007 and then snaps to 2024009, while '2p oqe'
                // snaps first to 2024006 and then lands on 2024008.
                switch (this.options)
                {
                    case Options.QuarterStartAfter:
                        if (this.periodMax == 0 || this.periodMax == 12 || this.periodMax == 13)
                        {
                            if (this.resultPeriod <= 3) { if (productPeriodStartsAtZero) resultPeriod = 0; else resultPeriod = 1; }
                            else
                            if (this.resultPeriod >= 4 && this.resultPeriod <= 6) this.resultPeriod = 4; else
                            if (this.resultPeriod >= 7 && this.resultPeriod <= 9) this.resultPeriod = 7; else
                            if (this.resultPeriod >= 10) this.resultPeriod = 10;
                        }
                        else
                        {
                            int inc = this.periodMax / 4;
                            int inc2 = inc * 2;
                            int inc3 = inc * 3;

                            if (this.resultPeriod <= inc) this.resultPeriod = 1; else
                            if (this.resultPeriod >= inc + 1 && resultPeriod <= inc2) this.resultPeriod = inc + 1; else
                            if (this.resultPeriod >= inc2 + 1 && resultPeriod <= inc3) this.resultPeriod = inc2 + 1; else
                            if (this.resultPeriod >= inc3 + 1) this.resultPeriod = inc3 + 1;

                        }
                        break;

                    case Options.QuarterEndAfter:
                        if (this.periodMax == 0 || this.periodMax == 12 || this.periodMax == 13)
                        {
                            if (this.resultPeriod <= 3) this.resultPeriod = 3; else
                            if (this.resultPeriod >= 4 && this.resultPeriod <= 6) this.resultPeriod = 6; else
                            if (this.resultPeriod >= 7 && this.resultPeriod <= 9) this.resultPeriod = 9; else
                            if (this.resultPeriod >= 10) this.resultPeriod = this.periodMax;
                        }
                        else
                        {
                            int inc = this.periodMax / 4;
                            int inc2 = inc * 2;
                            int inc3 = inc * 3;

                            if (this.resultPeriod <= inc) this.resultPeriod = inc; else
                            if (this.resultPeriod >= inc + 1 && resultPeriod <= inc2) this.resultPeriod = inc2; else
                            if (this.resultPeriod >= inc2 + 1 && resultPeriod <= inc3) this.resultPeriod = inc3; else
                            if (this.resultPeriod >= inc3 + 1) this.resultPeriod = this.periodMax;

                        }
                        break;
                    case Options.YearStartAfter:
                        if (overridePeriodStartIsZero)
                        {
                            resultPeriod = 0;
                        }
                        else
                        {
                            if (productPeriodStartsAtZero) resultPeriod = 0;
                            else resultPeriod = 1;
                        }
                        break;
                    case Options.YearEndAfter:
                        resultPeriod = this.periodMax;
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                // The message names the type and method, then gives the exception text and the
                // input, separated by CRLF.
                errorMessage = this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message + "\r\n" + dateSyntaxBuffer;
                return false;
            }

        }

        /// <summary>
        /// Rebuilds syntax text from the fields DeparseSyntax fills, so the output can be parsed
        /// again. It starts with PERIOD or the formatted currentPeriod, then adds year, period,
        /// count and start-month tokens, oze and the option token; with offsetYears -1,
        /// offsetPeriods 2 and QuarterEnd the text is 'PERIOD -1y 2p oqe'.
        /// </summary>
        public string MakeBuffer(bool relativePeriod)
        {
            string buffer = "";
            if (relativePeriod)
            {
                buffer = "PERIOD";
            }
            else
            {
                buffer = FormatPeriod(currentPeriod);
            }

            if (offsetYears != 0) buffer += " " + offsetYears.ToString() + "y";
            if (offsetPeriods != 0) buffer += " " + offsetPeriods.ToString() + "p";
            // An m token is left out when the count equals the product's, since DeparseSyntax
            // restores the product's count on its own while productOverride is on.
            if (overridePeriodMax > 0)
            {
                if (productPeriodCurrent > 0 && productPeriodMax == overridePeriodMax)
                {

                }
                else
                {
                    buffer += " " + overridePeriodMax.ToString() + "m";
                }
            }
            // The start month is written relative to the default, matching how DeparseSyntax adds
            // s tokens to that default.
            if (overridePeriodStartMonth != _overridePeriodStartMonthFilterDefault) buffer += " " + (overridePeriodStartMonth - _overridePeriodStartMonthFilterDefault).ToString() + "s";
            if (overridePeriodStartIsZero) buffer += " oze";


            switch (this.options)
            {
                case ResolverPeriodsDataVersion.Options.QuarterStart:
                    buffer += " oqs";
                    break;
                case ResolverPeriodsDataVersion.Options.QuarterStartAfter:
                    buffer += " aqs";
                    break;
                case ResolverPeriodsDataVersion.Options.QuarterEnd:
                    buffer += " oqe";
                    break;
                case ResolverPeriodsDataVersion.Options.QuarterEndAfter:
                    buffer += " aqe";
                    break;
                case ResolverPeriodsDataVersion.Options.YearStart:
                    buffer += " oys";
                    break;
                case ResolverPeriodsDataVersion.Options.YearStartAfter:
                    buffer += " ays";
                    break;
                case ResolverPeriodsDataVersion.Options.YearEnd:
                    buffer += " oye";
                    break;
                case ResolverPeriodsDataVersion.Options.YearEndAfter:
                    buffer += " aye";
                    break;
            }
            return buffer;
        }

        /// <summary>
        /// Parses an expression into the instance fields and returns false with a message for
        /// syntax it rejects. Assignments to errorMessage here reach the out parameter, which hides
        /// the field of the same name.
        /// </summary>
        public bool DeparseSyntax(string periodSyntaxBuffer, out string errorMessage)
        {

            try
            {

                // Every field the syntax can set is reset first, so nothing carries over from an
                // earlier expression except the product settings copied in below.
                errorMessage = "";
                offsetPeriods = 0;
                offsetYears = 0;
                overridePeriodMax = 0;
                overridePeriodStartMonth = _overridePeriodStartMonthFilterDefault;
                overridePeriodStartIsZero = false;
                currentPeriod = -1;
                _periodMax = 12;
                this.offsetDate = Data.ValDate(this.offsetDate, cultureCode: this.cultureCode);

                this.options = Options.None;
                isRelativePeriod = false;

                string pbuffer = "";

                if (productOverride)
                {
                    currentPeriod = productPeriodCurrent;
                    _periodMax = productPeriodMax;
                    overridePeriodStartIsZero = productPeriodStartsAtZero;
                }

                // A substring check over the whole text, made before any early return, so oze
                // takes effect even on paths that never reach the token loop.
                if (periodSyntaxBuffer.ToLower().Contains("oze")) overridePeriodStartIsZero = true;


                // pbuffer is filled by Data.IsPeriod. When it is empty, the parsed period is the
                // whole answer and isRelativePeriod stays false; otherwise its tokens are applied
                // to that period.
                if (Data.IsPeriod(periodSyntaxBuffer, out pbuffer) == true)  // look for a period as yyyy/ppp ex: 2024/001
                {
                    result = Data.ValPeriod(periodSyntaxBuffer, overridePeriodStartMonth);
                    currentPeriod = result;
                    if (pbuffer.Length == 0) return true;
                }
                else
                if (_isRelativePeriod(periodSyntaxBuffer) == false)
                {
                    // Blank text is accepted without error and without touching result.
                    if (periodSyntaxBuffer.Trim().Length == 0) return true;
                    // A range is accepted when both sides of the first '..' are PERIOD expressions
                    // or periods. It is only validated; nothing is calculated.
                    if (periodSyntaxBuffer.Contains(".."))
                    {
                        string cstart = galrarix.Library.Strings.MidZ(periodSyntaxBuffer, 0,periodSyntaxBuffer.IndexOf("..")).Trim() ; 
                        string cend = galrarix.Library.Strings.MidZ(periodSyntaxBuffer,periodSyntaxBuffer.IndexOf("..") + 2,100).Trim(); ;
                        if(_isRelativePeriod(cstart) || Data.IsPeriod(cstart)) if(_isRelativePeriod(cend) || Data.IsPeriod(cend)) 
                            {
                                return true;
                            }
                    }
                    // Text holding {@...} or {%...} is still rejected, but the message is the
                    // input itself instead of the generic one.
                    if (periodSyntaxBuffer.Contains("{@") && periodSyntaxBuffer.Contains("}"))
                    {
                        errorMessage = periodSyntaxBuffer ;
                    }
                    else
                    if (periodSyntaxBuffer.Contains("{%") && periodSyntaxBuffer.Contains("}"))
                    {
                        errorMessage = periodSyntaxBuffer ;
                    }
                    else
                    {
                        errorMessage = "Invalid period or relative period syntax " + periodSyntaxBuffer;
                    }
                    return false;
                }

                isRelativePeriod = true;

                char[] delim = { ' ' };
                string[] buffers;



                if (pbuffer.Length > 0)
                {
                    buffers = pbuffer.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    buffers = periodSyntaxBuffer.Trim().Split(delim, StringSplitOptions.RemoveEmptyEntries);
                }

                // Tokens are case-insensitive and may come in any order. Words that are neither
                // known tokens nor start with a sign or digit are skipped silently, and a later
                // option token replaces an earlier one.
                for (int i = 0; i < buffers.Length; i++)
                {

                    string buffer = buffers[i];
                    string unit = "";
                    if (buffer.Length == 0) continue;
                    if (buffer.Equals("PERIOD", System.StringComparison.CurrentCultureIgnoreCase)) continue;
                    string s = buffer.Trim().ToLower();
                    {

                        switch (s)
                        {


                            case "oze":
                                overridePeriodStartIsZero = true;
                                break;
                            case "oqs":
                                options = Options.QuarterStart;
                                break;
                            case "aqs":
                                options = Options.QuarterStartAfter;
                                break;
                            case "oqe":
                                options = Options.QuarterEnd;
                                break;
                            case "aqe":
                                options = Options.QuarterEndAfter;
                                break;
                            case "oys":
                                options = Options.YearStart;
                                break;
                            case "ays":
                                options = Options.YearStartAfter;
                                break;
                            case "oye":
                                options = Options.YearEnd;
                                break;
                            case "aye":
                                options = Options.YearEndAfter;
                                break;
                            default:
                                // Numeric tokens are a number followed by a one-letter unit, as in
                                // -1y, 2p, 13m or 3s. Units p, y and s add up across tokens, so
                                // '1p 2p' shifts three periods, while m replaces the count. A lone
                                // digit or sign, a non-numeric value or any other unit fails.
                                if ("+-0123456789".Contains(buffer.Substring(0, 1)))
                                {
                                    if (buffer.Length <= 1)
                                    {
                                        errorMessage = "Invalid relative period syntax '" + periodSyntaxBuffer + "' near " + buffer;
                                        return false;
                                    }
                                    unit = buffer.Substring(buffer.Length - 1, 1).ToLower();
                                    string value = buffer.Replace(unit, "");
                                    if (Data.IsDecimal(value) == false)
                                    {
                                        errorMessage = "Invalid relative period syntax '" + periodSyntaxBuffer + "' near " + buffer;
                                        return false;
                                    }
                                    double number = Data.ValDouble(value);
                                    switch (unit)
                                    {
                                        case "m": overridePeriodMax = Data.ValInt(number); break;
                                        case "p": offsetPeriods += Data.ValInt(number); break;
                                        case "y": offsetYears += Data.ValInt(number); break;
                                        case "s": overridePeriodStartMonth += Data.ValInt(number); break;
                                        default:
                                            errorMessage = "Invalid relative period syntax '" + periodSyntaxBuffer + "' near " + buffer;
                                            return false;
                                    }


                                }
                                break;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {

                // Any exception is reported in the same form as in Calculate, naming this method.
                errorMessage = this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message + "\r\n" + periodSyntaxBuffer;
                return false;
            }
        }

    }
}
