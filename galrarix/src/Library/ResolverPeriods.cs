/*
 * Resolves period expressions into one number of the form year * 1000 + period, for example
 * 2024003 for period 3 of 2024, and writes such expressions back out. DeparseSyntax reads a buffer
 * such as "PERIOD -1y 2p oqs" into offset, option and override fields. Calculate then starts from
 * a current period, taken from a product override, an absolute period or a date, applies the
 * option and offsets, and leaves the answer in result. The resultPeriod and resultYear properties
 * do the roll-over arithmetic, so adding periods past periodMax moves into a neighbouring year.
 * ProductOverridesSet must run before Calculate for a product calendar to count, because
 * DeparseSyntax copies those product values when it starts, and MakeBuffer rebuilds a buffer from
 * the fields DeparseSyntax fills.
 */
using System;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Library;
using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Schema.Product;
using galrarix.Types.Writeback;
namespace galrarix.Library
{
    /// <summary>
    /// Holds the state for one expression at a time: every DeparseSyntax call resets the offsets
    /// and overrides, while the product fields keep their values until ProductOverridesSet is
    /// called again.
    /// </summary>
    public class ResolverPeriods
    {
        /// <summary>
        /// Number of periods added after the first pass of options; set by "p" tokens, which add
        /// up, so "1p 2p" gives 3.
        /// </summary>
        public int offsetPeriods;
        /// <summary>
        /// Years added after offsetPeriods; set by "y" tokens, which add up in the same way.
        /// </summary>
        public int offsetYears;
        /// <summary>
        /// Start or end adjustment that Calculate applies: the plain variants act before the
        /// offsets, the After variants once the offsets are in.
        /// </summary>
        public Options options;
        /// <summary>
        /// The encoded answer, 1000 * year + period; for example 2024011 is period 11 of 2024. A
        /// value of zero or less makes resultYear and resultPeriod read as 0.
        /// </summary>
        public int result;
        /// <summary>
        /// When true, periods run from 0 to periodMax instead of 1 to periodMax, so one year holds
        /// periodMax + 1 periods in the roll-over arithmetic.
        /// </summary>
        public bool overridePeriodStartIsZero;
        /// <summary>
        /// Month in which period 1 begins when the current period is derived from the date; "s"
        /// tokens add to it, starting from _overridePeriodStartMonthFilterDefault.
        /// </summary>
        public int overridePeriodStartMonth;
        /// <summary>
        /// Baseline for overridePeriodStartMonth: DeparseSyntax resets to it, and MakeBuffer writes
        /// an "s" token only for the difference from it.
        /// </summary>
        public int _overridePeriodStartMonthFilterDefault;
        /// <summary>
        /// Periods per year set by an "m" token or by a product; any value above zero takes
        /// precedence over _periodMax in periodMax.
        /// </summary>
        public int overridePeriodMax;
        /// <summary>
        /// ProductOverridesSet turns this on only when the product current period exceeds 1000000;
        /// DeparseSyntax then seeds currentPeriod, _periodMax and the zero start from the product
        /// fields.
        /// </summary>
        public bool productOverride;
        public int productPeriodCurrent;
        public int productPeriodMax;
        public bool productPeriodStartsAtZero;
        public bool productCustomPeriodSet;

        /// <summary>
        /// True once DeparseSyntax has accepted tokens to apply, either after PERIOD or after an
        /// absolute period; Calculate returns without computing a relative period when it stays
        /// false.
        /// </summary>
        public bool isRelativePeriod;
        /// <summary>
        /// Date from which the current period is derived when none is set; Calculate sets it from
        /// its today argument.
        /// </summary>
        public DateTime offsetDate = DateTime.Now;
        /// <summary>
        /// -1 means no current period yet, so Calculate derives one from offsetDate; a value of
        /// zero or more is used as it stands.
        /// </summary>
        public int currentPeriod = -1;
        private string cultureCode = "";
        /// <summary>
        /// Empty after success; otherwise the reason the last Calculate or DeparseSyntax call
        /// failed.
        /// </summary>
        public string errorMessage = "";
        public galrarix.Localization _localization;
        public string _languageCode = "";

        /// <summary>
        /// Backing value for periodMax; each DeparseSyntax call resets it to 12.
        /// </summary>
        public int _periodMax = 12;
        /// <summary>
        /// A positive overridePeriodMax wins and is also copied into _periodMax; otherwise zero or
        /// negative values read as 12, and the setter stores 12 for them.
        /// </summary>
        public int periodMax { get { if(overridePeriodMax > 0) { _periodMax = overridePeriodMax; return overridePeriodMax; } if (_periodMax <= 0) { return 12; } return _periodMax; } set { _periodMax = value; if(_periodMax <= 0) { _periodMax = 12; } } }

        /// <summary>
        /// Year part of result, taken from the first four digits of its seven-digit form; 2024011
        /// gives 2024.
        /// </summary>
        public int resultYear
        {
            get
            {
                if (result <= 0)
                {
                    return 0;
                }
                // Padding to seven digits fixes the positions, so digits 0 to 3 are the year and 4
                // to 6 the period.
                return Data.ValInt(string.Format("{0:0000000}", result).Substring(0, 4));
            }
            // Replaces the year and keeps the current period, so 2024011 set to 2025 becomes
            // 2025011. Setting 0 is ignored and leaves result unchanged.
            set
            {
                if (value == 0)
                {
                    return;
                }
                result = 1000 * value + resultPeriod;
            }
        }

        /// <summary>
        /// Period part of result, the last three digits of its seven-digit form; 2024011 gives 11.
        /// </summary>
        public int resultPeriod
        {
            get
            {
                if (result <= 0)
                {
                    return 0;
                }
                return Data.ValInt(string.Format("{0:0000000}", result).Substring(4, 3));
            }
            // Writes a period into result and carries any value outside the valid range into
            // neighbouring years through resultYear, so callers can add offsets without checking
            // ranges.
            set
            {
                int x = value;
                // Zero-based calendars accept 0 to periodMax, a cycle of periodMax + 1 periods;
                // the other branch accepts 1 to periodMax.
                if (overridePeriodStartIsZero == true)
                {
                    if (x < 0 || x > periodMax)
                    {
                        // Each pass moves one year, and the loop stops after 10000 passes. The
                        // direction comes from the sign of the incoming value, not of x.
                        for (int safetyLimit = 0; safetyLimit < 10000; safetyLimit++)
                        {
                            if (value > 0)
                            {
                                // Example with periodMax 12 and result 2024010: setting 15 gives x
                                // = 2 and year 2025, so result becomes 2025002.
                                x -= periodMax + 1;
                                // resultYear is read back from result, and its setter rewrites
                                // result with the old period; the assignment after the loop then
                                // puts x in.
                                resultYear += 1;

                                if (x > periodMax)
                                {
                                    continue;
                                }
                                break;
                            }
                            else
                            {
                                // Negative values step back one year per pass until x is 0 or
                                // more; setting -1 on 2024005 gives x = 12 and result 2023012.
                                x += periodMax + 1;
                                resultYear -= 1;
                                if (x >= 0)
                                {
                                    break;
                                }
                            }
                        }
                        result = 1000 * resultYear + x;
                    }
                    else
                    {
                        result = 1000 * resultYear + x;
                    }
                }
                else
                {
                    // One-based: zero, negatives and anything above periodMax are carried; 1 to
                    // periodMax is stored directly.
                    if (x < 1 || x > periodMax)
                    {
                        for (int safetyLimit = 0; safetyLimit < 10000; safetyLimit++)
                        {
                            if (value > 0)
                            {
                                // Example with periodMax 12 on 2024011: setting 14 gives x = 2 and
                                // year 2025, so 2025002; setting 26 takes two passes and gives
                                // 2026002.
                                x -= periodMax;
                                resultYear += 1;

                                if (x > periodMax)
                                {
                                    continue;
                                }
                                break;
                            }
                            else
                            {
                                // Setting -1 on 2024002 gives x = 11 and year 2023, so 2023011;
                                // setting 0 gives x = 12 and 2023012.
                                x += periodMax;
                                resultYear -= 1;

                                // When a step lands exactly on 0, x becomes periodMax and the year
                                // is lowered once more; setting -12 on 2024002 therefore gives
                                // 2022012.
                                if (x == 0)
                                {
                                    x = periodMax;
                                    resultYear -= 1;
                                    break;
                                }

                                if (x > 0)
                                {
                                    break;
                                }
                            }
                        }
                        result = 1000 * resultYear + x;
                    }
                    else
                    {
                        result = 1000 * resultYear + x;
                    }
                }
            }
        }

        /// <summary>
        /// Adjustments chosen by the oqs, oqe, oys, oye and aqs, aqe, ays, aye tokens; None and
        /// CurrentPeriod leave the period as derived.
        /// </summary>
        public enum Options
        {
            None = 0,
            CurrentPeriod = 1,
            QuarterStart = 2,
            QuarterEnd = 3,
            YearStart = 4,
            YearEnd = 5,
            QuarterStartAfter = 6,
            QuarterEndAfter = 7,
            YearStartAfter = 8,
            YearEndAfter = 9,
        }

        /// <summary>
        /// Without a localization, error texts fall back to the built-in English strings.
        /// </summary>
        public ResolverPeriods()
        {
        }

        /// <summary>
        /// The localization and language code are used only to look up error texts in
        /// DeparseSyntax.
        /// </summary>
        public ResolverPeriods(galrarix.Localization localization, string languageCode)
        {
            _localization = localization;
            _languageCode = languageCode;
        }

        /// <summary>
        /// True only for text that begins with PERIOD in any letter case; empty text gives false.
        /// The tokens after PERIOD are not checked here.
        /// </summary>
        public bool _isRelativePeriod(string buffer)
        {
            if (buffer.Length == 0)
            {
                return false;
            }
            if (buffer.StartsWith("PERIOD", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns an encoded period into yyyy/ppp text, so 2024003 becomes "2024/003"; zero or less
        /// gives "0000/000", and numbers outside 1000000 to 2999999 come back as plain digits.
        /// </summary>
        public string FormatPeriod(int period)
        {
            if (period <= 0)
            {
                return "0000/000";
            }
            if (period < 1000000 || period > 2999999)
            {
                return period.ToString();
            }
            string s = period.ToString();
            return s.Substring(0, 4) + "/" + s.Substring(4, 3);
        }

        /// <summary>
        /// Installs a product calendar from raw values. Everything is reset first, so a call with a
        /// current period of 1000000 or less clears any earlier override and leaves
        /// productPeriodMax at 12.
        /// </summary>
        public void ProductOverridesSet(int productPeriodCurrent, int productPeriodMax, bool productPeriodStartsAtZero)
        {
            currentPeriod = -1;

            this.overridePeriodMax = 0;

            this.productOverride = false;

            this.productPeriodCurrent = 0;

            this.productPeriodStartsAtZero = false;

            this.productPeriodMax = 12;

            // Only a full encoded period such as 2024003 turns the override on; the maximum is
            // taken only when it is 2 or more, otherwise overridePeriodMax stays 0 and periodMax
            // falls back to _periodMax.
            if (productPeriodCurrent > 1000000)
            {
                this.productOverride = true;
                this.currentPeriod = productPeriodCurrent;
                this.productPeriodCurrent = productPeriodCurrent;
                this.productPeriodStartsAtZero = productPeriodStartsAtZero;
                if (productPeriodMax >= 2)
                {
                    this.overridePeriodMax = productPeriodMax;
                    this.productPeriodMax = productPeriodMax;
                }
            }
        }

        /// <summary>
        /// Works out a product's period calendar from the product item and an optional field
        /// comment, then hands the values to the integer overload. The comment may hold
        /// PeriodCurrent, PeriodMax, PeriodStartsAtZero and Period2 tags, and any {= or {?Filter
        /// placeholders in it are expanded first through a resolver.
        /// </summary>
        public void ProductOverridesSet(galrarix.Query.Command.Item queryItem, galrarix.Schema.Product.Item productItem, Resolver resolver, object hintForPeriod2)
        {
            // Same reset as the other overload, except that productPeriodMax keeps its previous
            // value; with no product item the override stays off.
            currentPeriod = -1;

            this.overridePeriodMax = 0;

            this.productOverride = false;

            this.productPeriodCurrent = 0;

            this.productPeriodStartsAtZero = false;

            if (productItem == null)
            {
                return;
            }

            string customPeriodComment = "";

            // The hint may be the comment text itself, query item details whose field carries a
            // comment, or a writeback display item whose field is found by code path; editor item
            // details supply no comment.
            if (hintForPeriod2 != null)
            {
                if (hintForPeriod2 is string)
                {
                    customPeriodComment = hintForPeriod2.ToString();
                }
                else if (hintForPeriod2 is galrarix.Query.Command.Objects.ItemDetails)
                {
                    galrarix.Query.Command.Objects.ItemDetails details = hintForPeriod2 as galrarix.Query.Command.Objects.ItemDetails;
                    if (details != null)
                    {
                        if (details.field != null)
                        {
                            if (details.field.comment != null)
                            {
                                customPeriodComment = details.field.comment;
                            }
                        }
                    }
                }
                else if (hintForPeriod2 is galrarix.Query.Editor.ItemDetails)
                {
                }
                else if (hintForPeriod2 is galrarix.Types.Writeback.DisplayItem) // simple mainDetails
                {
                    // The display item's code path, minus its first character, is looked up among
                    // the fields of the main details table; any failure, such as details of
                    // another type, leaves the comment empty.
                    try
                    {
                        galrarix.Types.Writeback.DisplayItem writebackItem = hintForPeriod2 as galrarix.Types.Writeback.DisplayItem;
                        galrarix.Schema.Field.Item fieldItem = null;
                        if (((Query.Command.Objects.MainDetails)queryItem.details).table.field.FindCode(Strings.MidZ(writebackItem.codePath, 1, 1000), out fieldItem))
                        {
                            customPeriodComment = fieldItem.comment;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            if (customPeriodComment != null)
            {
                // Placeholders are expanded only when a closing brace is also present; a failed
                // expansion is ignored and the raw text is read as it is.
                if (customPeriodComment.Contains("{=") || customPeriodComment.Contains("{?Filter"))
                {
                    if (customPeriodComment.Contains("}"))
                    {
                        try
                        {
                            // When no resolver is passed, one is built from the query item, with
                            // the product item added if it has none, or else from the product item
                            // alone.
                            if (resolver == null)
                            {
                                if (queryItem != null)
                                {
                                    resolver = new Resolver(queryItem);
                                    if (productItem != null)
                                    {
                                        if (resolver._productItem == null)
                                        {
                                            resolver._productItem = productItem;
                                        }
                                    }
                                }
                                else
                                {
                                    resolver = new Resolver(productItem);
                                }
                            }

                            // Parse takes the comment by reference, so the expanded text replaces
                            // it for the tag reading below.
                            resolver.Parse(ref customPeriodComment, false);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // A product with no current period is overridden only when the comment holds a Period
            // tag; otherwise the method returns with the override off.
            if (productItem._periodCurrent == 0)
            {
                if (customPeriodComment == null)
                {
                    return;
                }
                if (customPeriodComment.Length == 0)
                {
                    return;
                }
                if (customPeriodComment.Contains("<Period") == false)
                {
                    return;
                }
            }
            //check for period2 overrides

            if (customPeriodComment != null)
            {
                // A closing Period2 tag switches to the product's second calendar, as long as that
                // calendar has a current period set.
                if (customPeriodComment.Contains("</Period2>"))
                {
                    if (productItem._periodCurrent2 > 0)
                    {
                        ProductOverridesSet(productItem._periodCurrent2, productItem._periodMax2, productItem._periodStartsAtZero2);
                        return;
                    }
                }

                // Starts from the product's own values and lets each tag that is present replace
                // one of them.
                if (customPeriodComment.Contains("<PeriodCurrent>"))
                {
                    int periodCurrentToSet = productItem._periodCurrent;
                    int periodMaxToSet = productItem._periodMax; ;
                    bool periodStartsAtZeroToSet = productItem._periodStartsAtZero;

                    string outerBlock;
                    string innerBlock;
                    if (Strings.FindBlock("<PeriodCurrent>", "<", ref customPeriodComment, out outerBlock, out innerBlock))
                    {
                        innerBlock = innerBlock.Trim();
                        // FinancialYearStart:N builds the current period from today with a year
                        // that begins in month N. With N = 4, May 2024 gives 2025002 and February
                        // 2024 gives 2024011. N = 1, or N outside 1 to 12, gives the calendar
                        // month, such as 2024005.
                        if (innerBlock.StartsWith("FinancialYearStart:", StringComparison.OrdinalIgnoreCase))
                        {
                            int yearStart = Data.ValInt(Strings.MidZ(innerBlock, "FinancialYearStart:".Length, 10)) - 1;
                            if (yearStart < 0 || yearStart > 11)
                            {
                                yearStart = 0;
                            }
                            DateTime now = DateTime.Now;
                            if (yearStart <= 0)
                            {
                                // The literal 0 in the format pads the month to three digits, for
                                // example 2024005.
                                innerBlock = string.Format("{0:yyyy0MM}", now);
                            }
                            else if (now.Month > yearStart)
                            {
                                innerBlock = (now.Year + 1).ToString() + Strings.Right("00" + (now.Month - yearStart).ToString(), 3);
                            }
                            else
                            {
                                innerBlock = now.Year.ToString() + Strings.Right("00" + (12 - yearStart + now.Month).ToString(), 3);
                            }
                        }
                        // Only values between 1950001 and 2300999 are taken as a current period;
                        // text that still holds an unexpanded {= keeps the product's current
                        // period.
                        if (Data.ValPeriod(innerBlock) > 1950001 && Data.ValPeriod(innerBlock) < 2300999)
                        {
                            periodCurrentToSet = Data.ValPeriod(innerBlock);
                        }
                        else if (innerBlock.Contains("{="))
                        {
                            if (productItem != null)
                            {
                                if (productItem._periodCurrent > 0)
                                {
                                    periodCurrentToSet = productItem._periodCurrent;
                                }
                            }
                        }
                    }

                    // A positive PeriodMax replaces the product value; anything above 999 becomes
                    // 12, which also applies when the product value itself is above 999.
                    if (Strings.FindBlock("<PeriodMax>", "<", ref customPeriodComment, out outerBlock, out innerBlock))
                    {
                        if (Data.ValInt(innerBlock) > 0)
                        {
                            periodMaxToSet = Data.ValInt(innerBlock);
                        }
                        if (periodMaxToSet > 999)
                        {
                            periodMaxToSet = 12;
                        }
                    }

                    // Only a recognised yes or no value changes the zero-start flag.
                    if (Strings.FindBlock("<PeriodStartsAtZero>", "<", ref customPeriodComment, out outerBlock, out innerBlock))
                    {
                        if (Data.IsYesNo(innerBlock))
                        {
                            periodStartsAtZeroToSet = Data.IsYes(innerBlock);
                        }
                    }

                    // The integer overload still applies its own checks, so a current period of
                    // 1000000 or less leaves the override off.
                    ProductOverridesSet(periodCurrentToSet, periodMaxToSet, periodStartsAtZeroToSet);
                    return;
                }
            }

            // With no usable tags, the product's own period fields are used.
            ProductOverridesSet(productItem._periodCurrent, productItem._periodMax, productItem._periodStartsAtZero);
        }

        /// <summary>
        /// Uses the current date as today.
        /// </summary>
        public bool Calculate(string dateSyntaxBuffer, string cultureCode)
        {
            return Calculate(DateTime.Now, dateSyntaxBuffer, cultureCode);
        }

        /// <summary>
        /// Parses dateSyntaxBuffer and, for relative syntax, computes result. Returns false with
        /// errorMessage set on bad syntax or any exception. Absolute periods without tokens,
        /// ranges, filter operators and empty text return true without a relative calculation.
        /// </summary>
        public bool Calculate(DateTime today, string dateSyntaxBuffer, string cultureCode)
        {
            this.errorMessage = "";
            try
            {
                this.cultureCode = cultureCode;
                this.offsetDate = Data.ValDate(today, false, this.cultureCode);
                // Parts joined by & are worked out left to right, each result feeding the next:
                // the number replaces PERIOD in the next part, or is put in front of it. For
                // "PERIOD oys & PERIOD 2p", a first result of 2024001 turns the second part into
                // "2024001 2p". The first failing part ends the chain with false.
                if (dateSyntaxBuffer.Contains("&"))
                {
                    string[] multiBuffer = dateSyntaxBuffer.Split('&');
                    string toPass = "";
                    for (int i = 0; i < multiBuffer.Length; i++)
                    {
                        string item = multiBuffer[i].Trim();
                        if (item.Length == 0)
                        {
                            continue;
                        }
                        if (toPass.Length > 0)
                        {
                            if (item.Contains("PERIOD"))
                            {
                                item = item.Replace("PERIOD", toPass);
                            }
                            else
                            {
                                item = toPass + " " + item;
                            }
                        }
                        if (Calculate(today, item, cultureCode))
                        {
                            toPass = result.ToString();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }
                // DeparseSyntax resets all fields before reading, so product overrides must
                // already be in place.
                if (DeparseSyntax(dateSyntaxBuffer, out errorMessage) == false)
                {
                    return false;
                }
                // Set again because DeparseSyntax resets offsetDate to the current date.
                this.offsetDate = Data.ValDate(today, false, this.cultureCode);
                if (isRelativePeriod == false)
                {
                    return true;
                }
                // Without a product or absolute period, the period comes from offsetDate. With
                // overridePeriodStartMonth 4, February 2024 gives 2023011 and May 2024 gives
                // 2024002; with 0 or less the calendar month is used, such as 2024005.
                if (currentPeriod < 0)
                {
                    currentPeriod = 1000 * this.offsetDate.Year + this.offsetDate.Month;
                    if (overridePeriodStartMonth > 0)
                    {
                        int year = this.offsetDate.Year;
                        int period = this.offsetDate.Month;
                        if (period < overridePeriodStartMonth)
                        {
                            period = period + (12 - overridePeriodStartMonth) + 1;
                            year--;
                        }
                        else
                        {
                            period = period - overridePeriodStartMonth + 1;
                        }
                        currentPeriod = 1000 * year + period;
                    }
                }
                // First pass: the plain options act on the period before the offsets are added.
                result = currentPeriod;
                switch (options)
                {
                    case Options.QuarterStart:
                        // A periodMax of 12 or 13 uses fixed three-period quarters, with the
                        // fourth quarter running from 10 to periodMax; with 13 periods, QuarterEnd
                        // in that quarter gives 13.
                        if (periodMax == 0 || periodMax == 12 || periodMax == 13)
                        {
                            if (resultPeriod <= 3)
                            {
                                // The first quarter starts at 0 only for a product calendar that
                                // starts at zero; oze on its own does not change this.
                                resultPeriod = (productPeriodStartsAtZero == true) ? 0 : 1;
                            }
                            else if (resultPeriod >= 4 && resultPeriod <= 6)
                            {
                                resultPeriod = 4;
                            }
                            else if (resultPeriod >= 7 && resultPeriod <= 9)
                            {
                                resultPeriod = 7;
                            }
                            else if (resultPeriod >= 10)
                            {
                                resultPeriod = 10;
                            }
                        }
                        else
                        {
                            // Other lengths are split into four parts by integer division; with
                            // periodMax 52, q1 = 13, q2 = 26 and q3 = 39, so period 30 starts its
                            // quarter at 27. Any remainder falls into the last quarter.
                            int q1 = periodMax / 4;
                            int q2 = q1 * 2;
                            int q3 = q1 * 3;
                            if (resultPeriod <= q1)
                            {
                                resultPeriod = 1;
                            }
                            else if (resultPeriod >= q1 + 1 && resultPeriod <= q2)
                            {
                                resultPeriod = q1 + 1;
                            }
                            else if (resultPeriod >= q2 + 1 && resultPeriod <= q3)
                            {
                                resultPeriod = q2 + 1;
                            }
                            else if (resultPeriod >= q3 + 1)
                            {
                                resultPeriod = q3 + 1;
                            }
                        }
                        break;
                    case Options.QuarterEnd:
                        if (periodMax == 0 || periodMax == 12 || periodMax == 13)
                        {
                            if (resultPeriod <= 3)
                            {
                                resultPeriod = 3;
                            }
                            else if (resultPeriod >= 4 && resultPeriod <= 6)
                            {
                                resultPeriod = 6;
                            }
                            else if (resultPeriod >= 7 && resultPeriod <= 9)
                            {
                                resultPeriod = 9;
                            }
                            else if (resultPeriod >= 10)
                            {
                                resultPeriod = periodMax;
                            }
                        }
                        else
                        {
                            // With periodMax 52, period 30 ends its quarter at 39; the last
                            // quarter always ends at periodMax.
                            int q1 = periodMax / 4;
                            int q2 = q1 * 2;
                            int q3 = q1 * 3;
                            if (resultPeriod <= q1)
                            {
                                resultPeriod = q1;
                            }
                            else if (resultPeriod >= q1 + 1 && resultPeriod <= q2)
                            {
                                resultPeriod = q2;
                            }
                            else if (resultPeriod >= q2 + 1 && resultPeriod <= q3)
                            {
                                resultPeriod = q3;
                            }
                            else if (resultPeriod >= (q3 + 1))
                            {
                                resultPeriod = periodMax;
                            }
                        }
                        break;
                    case Options.YearStart:
                        // Year start is 0 when oze is set or the product calendar starts at zero,
                        // otherwise 1.
                        if (overridePeriodStartIsZero == true)
                        {
                            resultPeriod = 0;
                        }
                        else
                        {
                            resultPeriod = (productPeriodStartsAtZero == true) ? 0 : 1;
                        }
                        break;
                    case Options.YearEnd:
                        // Year end is the last period, periodMax.
                        resultPeriod = periodMax;
                        break;
                    case Options.None:
                        break;
                    case Options.CurrentPeriod:
                        break;
                }
                // Periods are added first through the resultPeriod setter, which carries into
                // other years; with one-based periods and periodMax 12, 2024011 plus 3 gives
                // 2025002.
                if (offsetPeriods != 0)
                {
                    resultPeriod += offsetPeriods;
                }
                // Years are then added without touching the period.
                if (offsetYears != 0)
                {
                    resultYear += offsetYears;
                }
                // Second pass: the After options act once the offsets are in, so "PERIOD 2p aqe"
                // on 2024005 moves to 2024007 and then to its quarter end, 2024009.
                switch (options)
                {
                    case Options.QuarterStartAfter:
                        if (periodMax == 0 || periodMax == 12 || periodMax == 13)
                        {
                            if (resultPeriod <= 3)
                            {
                                resultPeriod = (productPeriodStartsAtZero == true) ? 0 : 1;
                            }
                            else if (resultPeriod >= 4 && resultPeriod <= 6)
                            {
                                resultPeriod = 4;
                            }
                            else if (resultPeriod >= 7 && resultPeriod <= 9)
                            {
                                resultPeriod = 7;
                            }
                            else if (resultPeriod >= 10)
                            {
                                resultPeriod = 10;
                            }
                        }
                        else
                        {
                            int q1 = periodMax / 4;
                            int q2 = q1 * 2;
                            int q3 = q1 * 3;
                            if (resultPeriod <= q1)
                            {
                                resultPeriod = 1;
                            }
                            else if (resultPeriod >= q1 + 1 && resultPeriod <= q2)
                            {
                                resultPeriod = q1 + 1;
                            }
                            else if (resultPeriod >= q2 + 1 && resultPeriod <= q3)
                            {
                                resultPeriod = q2 + 1;
                            }
                            else if (resultPeriod >= q3 + 1)
                            {
                                resultPeriod = q3 + 1;
                            }
                        }
                        break;
                    case Options.QuarterEndAfter:
                        if (periodMax == 0 || periodMax == 12 || periodMax == 13)
                        {
                            if (resultPeriod <= 3)
                            {
                                resultPeriod = 3;
                            }
                            else if (resultPeriod >= 4 && resultPeriod <= 6)
                            {
                                resultPeriod = 6;
                            }
                            else if (resultPeriod >= 7 && resultPeriod <= 9)
                            {
                                resultPeriod = 9;
                            }
                            else if (resultPeriod >= 10)
                            {
                                resultPeriod = periodMax;
                            }
                        }
                        else
                        {
                            int q1 = periodMax / 4;
                            int q2 = q1 * 2;
                            int q3 = q1 * 3;
                            if (resultPeriod <= q1)
                            {
                                resultPeriod = q1;
                            }
                            else if (resultPeriod >= q1 + 1 && resultPeriod <= q2)
                            {
                                resultPeriod = q2;
                            }
                            else if (resultPeriod >= q2 + 1 && resultPeriod <= q3)
                            {
                                resultPeriod = q3;
                            }
                            else if (resultPeriod >= (q3 + 1))
                            {
                                resultPeriod = periodMax;
                            }
                        }
                        break;
                    case Options.YearStartAfter:
                        if (overridePeriodStartIsZero == true)
                        {
                            resultPeriod = 0;
                        }
                        else
                        {
                            resultPeriod = (productPeriodStartsAtZero == true) ? 0 : 1;
                        }
                        break;
                    case Options.YearEndAfter:
                        resultPeriod = periodMax;
                        break;
                    case Options.None:
                        break;
                    case Options.CurrentPeriod:
                        break;
                    case Options.QuarterStart:
                        break;
                    case Options.QuarterEnd:
                        break;
                    case Options.YearStart:
                        break;
                    case Options.YearEnd:
                        break;
                    default:
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                // The message names the class and method and includes the exception text and the
                // buffer that failed.
                errorMessage = this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message + "\r\n" + dateSyntaxBuffer;
                return false;
            }
        }

        /// <summary>
        /// Writes the parsed state back in the token form DeparseSyntax reads: PERIOD or the
        /// formatted current period, then y, p, m and s tokens, oze and one option token. With
        /// offsetYears -1, offsetPeriods 2 and YearEnd, the relative form is "PERIOD -1y 2p oye".
        /// </summary>
        public string MakeBuffer(bool relativePeriod)
        {
            string toReturn = "";
            if (relativePeriod)
            {
                toReturn = "PERIOD";
            }
            else
            {
                toReturn = FormatPeriod(currentPeriod);
            }
            if (offsetYears != 0)
            {
                toReturn += " " + offsetYears.ToString() + "y";
            }
            if (offsetPeriods != 0)
            {
                toReturn += " " + offsetPeriods.ToString() + "p";
            }
            // The m token is left out when it only repeats the product's own period count, because
            // DeparseSyntax restores that count from the product.
            if (overridePeriodMax > 0)
            {
                if (productPeriodCurrent <= 0 || productPeriodMax != overridePeriodMax)
                {
                    toReturn += " " + overridePeriodMax.ToString() + "m";
                }
            }
            // The s token carries only the difference from the default, matching DeparseSyntax,
            // which adds s values to that default.
            if (overridePeriodStartMonth != _overridePeriodStartMonthFilterDefault)
            {
                toReturn += " " + (overridePeriodStartMonth - _overridePeriodStartMonthFilterDefault).ToString() + "s";
            }
            if (overridePeriodStartIsZero)
            {
                toReturn += " oze";
            }
            switch (options)
            {
                case Options.QuarterStart:
                    toReturn += " oqs";
                    break;
                case Options.QuarterStartAfter:
                    toReturn += " aqs";
                    break;
                case Options.QuarterEnd:
                    toReturn += " oqe";
                    break;
                case Options.QuarterEndAfter:
                    toReturn += " aqe";
                    break;
                case Options.YearStart:
                    toReturn += " oys";
                    break;
                case Options.YearStartAfter:
                    toReturn += " ays";
                    break;
                case Options.YearEnd:
                    toReturn += " oye";
                    break;
                case Options.YearEndAfter:
                    toReturn += " aye";
                    break;
                case Options.None:
                    break;
                case Options.CurrentPeriod:
                    break;
            }
            return toReturn;
        }

        /// <summary>
        /// Reads a period syntax buffer into the fields Calculate uses, after resetting them.
        /// Accepted forms are an absolute period with optional tokens, PERIOD with tokens, a filter
        /// operator expression, an a..b range, or blank text; anything else returns false with
        /// errorMessage set.
        /// </summary>
        public bool DeparseSyntax(string periodSyntaxBuffer, out string errorMessage)
        {
            try
            {
                errorMessage = "";
                offsetPeriods = 0;
                offsetYears = 0;

                overridePeriodMax = 0;
                overridePeriodStartMonth = _overridePeriodStartMonthFilterDefault;
                overridePeriodStartIsZero = false;
                currentPeriod = -1;
                _periodMax = 12;
                offsetDate = Data.ValDate(DateTime.Now, false, cultureCode);
                options = Options.None;
                isRelativePeriod = false;
                string tmp = "";
                // A product override seeds the current period, its length and its zero start, so
                // relative syntax counts from the product's period rather than from today.
                if (productOverride)
                {
                    currentPeriod = productPeriodCurrent;
                    _periodMax = productPeriodMax;
                    overridePeriodStartIsZero = productPeriodStartsAtZero;
                }
                
                // oze anywhere in the text, in any letter case, switches to zero-based periods,
                // even in an absolute period buffer.
                if (periodSyntaxBuffer.ToLower().Contains("oze"))
                {
                    overridePeriodStartIsZero = true;
                }
                // An absolute period sets both result and currentPeriod; text left after it comes
                // back in tmp and is read as tokens below, relative to that period.
                if (Data.IsPeriod(periodSyntaxBuffer, out tmp))
                {
                    result = Data.ValPeriod(periodSyntaxBuffer, overridePeriodStartMonth);
                    currentPeriod = result;
                    if (tmp.Length == 0)
                    {
                        return true;
                    }
                }
                else if (_isRelativePeriod(periodSyntaxBuffer) == false)
                {
                    // Filter expressions, blank text and ranges whose ends are periods or PERIOD
                    // syntax are accepted but not resolved here, so isRelativePeriod stays false
                    // and Calculate returns straight away.
                    if(Filter.GetOperator(periodSyntaxBuffer) != FilterOperator.None)
                    {
                        return true;
                    }

                    if (periodSyntaxBuffer.Trim().Length == 0)
                    {
                        return true;
                    }

                    
                    if (periodSyntaxBuffer.Contains(".."))
                    {
                        string periodStart = Strings.MidZ(periodSyntaxBuffer, 0, periodSyntaxBuffer.IndexOf("..")).Trim();
                        string periodEnd = Strings.MidZ(periodSyntaxBuffer, periodSyntaxBuffer.IndexOf("..") + 2, 100).Trim();
                        if (_isRelativePeriod(periodStart) || Data.IsPeriod(periodStart))
                        {
                            if (_isRelativePeriod(periodEnd) || Data.IsPeriod(periodEnd))
                            {
                                return true;
                            }
                        }
                    }

                    // Text with {@ or {% placeholders reports itself as the error, without the
                    // invalid-syntax prefix.
                    if (periodSyntaxBuffer.Contains("{@") && periodSyntaxBuffer.Contains("}"))
                    {
                        errorMessage = periodSyntaxBuffer;
                    }
                    else if (periodSyntaxBuffer.Contains("{%") && periodSyntaxBuffer.Contains("}"))
                    {
                        errorMessage = periodSyntaxBuffer;
                    }
                    else
                    {
                        if(_localization != null)
                        {
                            errorMessage = _localization.GetTextLang("PeriodInvalidOrRelativeSyntax", _languageCode) + " " + periodSyntaxBuffer;
                        }
                        else
                        {
                            errorMessage = "Invalid period or relative period syntax " + periodSyntaxBuffer;
                        }
                    }
                    return false;
                }
                isRelativePeriod = true;
                char[] split = new char[] { ' ' };
                string[] multiBuffer;
                // Tokens come from the text after an absolute period, or from the whole buffer for
                // PERIOD syntax.
                if (tmp.Length > 0)
                {
                    multiBuffer = tmp.Split(split, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    multiBuffer = periodSyntaxBuffer.Trim().Split(split, StringSplitOptions.RemoveEmptyEntries);
                }
                
                for (int i = 0; i < multiBuffer.Length; i++)
                {
                    string item = multiBuffer[i];
                    string part = "";
                    if (item.Length == 0 || item.Equals("PERIOD", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }

                    // Keywords match in any letter case; when more than one option keyword is
                    // given, the last one wins.
                    switch (item.Trim().ToLower())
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
                            {
                                // Tokens that start with a sign or a digit are a number plus a
                                // one-letter unit; any other word is passed over without error.
                                if ("+-0123456789".Contains(item.Substring(0, 1)))
                                {
                                    // A lone sign or digit has no unit and is rejected.
                                    if (item.Length <= 1)
                                    {
                                        if (_localization != null)
                                        {
                                            errorMessage = _localization.GetTextLang("PeriodInvalidOrRelativeSyntaxNear", _languageCode, periodSyntaxBuffer, item);
                                        }
                                        else
                                        {
                                            errorMessage = "Invalid relative period syntax '" + periodSyntaxBuffer + "' near " + item;
                                        }
                                        return false;
                                    }
                                    // The last character is the unit and the rest is the number,
                                    // so "-1y" gives unit y and number -1.
                                    part = item.Substring(item.Length - 1, 1).ToLower();
                                    string pattern = item.Replace(part, "");
                                    if (!Data.IsDecimal(pattern))
                                    {
                                        if (_localization != null)
                                        {
                                            errorMessage = _localization.GetTextLang("PeriodInvalidOrRelativeSyntaxNear", _languageCode, periodSyntaxBuffer, item);
                                        }
                                        else
                                        {
                                            errorMessage = "Invalid relative period syntax '" + periodSyntaxBuffer + "' near " + item;
                                        }

                                        return false;
                                    }
                                    // m replaces the period count, while p, y and s add up across
                                    // tokens; "PERIOD -1y 2p 3p" gives offsetYears -1 and
                                    // offsetPeriods 5.
                                    double value = Data.ValDouble(pattern);
                                    switch (part)
                                    {
                                        case "m":
                                            overridePeriodMax = Data.ValInt(value);
                                            break;
                                        case "p":
                                            offsetPeriods += Data.ValInt(value);
                                            break;
                                        case "y":
                                            offsetYears += Data.ValInt(value);
                                            break;
                                        case "s":
                                            overridePeriodStartMonth += Data.ValInt(value);
                                            break;
                                        // Any other unit letter, such as the d in "3d", is an
                                        // error.
                                        default:
                                            if (_localization != null)
                                            {
                                                errorMessage = _localization.GetTextLang("PeriodInvalidOrRelativeSyntaxNear", _languageCode, periodSyntaxBuffer, item);
                                            }
                                            else
                                            {
                                                errorMessage = "Invalid relative period syntax '" + periodSyntaxBuffer + "' near " + item;
                                            }
                                            return false;
                                    }
                                }
                            }
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message + "\r\n" + periodSyntaxBuffer;
                return false;
            }
        }
    }
}
