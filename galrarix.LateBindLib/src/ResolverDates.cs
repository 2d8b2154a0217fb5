/*
 * Parses a compact date expression and resolves it to a DateTime held in public fields.
 * DeparseSyntax splits the input into a head and a list of qualifier tokens; the head is the word
 * DATE with an optional time, or an explicit date. The tokens fill the offset, snap and time
 * fields. Calculate runs the parser, applies those fields to a base date in a fixed order of
 * stages, and stores the outcome in result. MakeBuffer works the other way and rebuilds a syntax
 * string from the same fields. Because the fields are shared instance state, a Calculate call
 * overwrites what the previous one left, and one instance holds one expression at a time.
 */
using System;
using galrarix.Library;
namespace galrarix.LateBindLib
{
    /// <summary>
    /// One instance carries one expression's state in its public fields. Callers read result and
    /// errorMessage after Calculate, or set the fields directly before calling MakeBuffer.
    /// </summary>
    public class ResolverDates
    {
        /// <summary>
        /// Minute and hour offsets from i and h tokens. Repeated tokens add up, and the values are
        /// applied after the plain time-of-day snap, so they move the clock time of the resolved
        /// day. They are held as doubles and passed straight to AddMinutes and AddHours.
        /// </summary>
        public double offsetMinutes = 0;
        public double offsetHours = 0;
        /// <summary>
        /// Set by a now token. After the date stages it replaces the result's time of day with the
        /// current clock time, read from UTC or local time according to _useUtc. MakeBuffer leaves
        /// the time text out of a DATE head when this is set.
        /// </summary>
        public bool offsetNow = false;
        /// <summary>
        /// Base date that relative expressions start from. A date head in the syntax replaces it,
        /// and MakeBuffer writes it out as yyyy-MM-dd when it differs from the current clock.
        /// </summary>
        public DateTime offsetDate = DateTime.Now;
        /// <summary>
        /// Set by the four-argument Calculate. DeparseSyntax reads it to pick the clock for the
        /// default base date, the now stage reads it, and MakeBuffer compares against the matching
        /// clock.
        /// </summary>
        public bool _useUtc = false;
        /// <summary>
        /// Day offset as a double. A fractional value adds that fraction of a day as time.
        /// </summary>
        public double offsetDays = 0;
        /// <summary>
        /// Week offset, turned into days times seven when applied.
        /// </summary>
        public double offsetWeeks = 0;
        /// <summary>
        /// Whole-month offset. Calculate also reads it as the month boundary for the four
        /// financial-year snap options.
        /// </summary>
        public Int32 offsetMonths = 0;
        /// <summary>
        /// Whole-year offset, the last of the date offsets to be applied.
        /// </summary>
        public Int32 offsetYears = 0;
        /// <summary>
        /// Time-of-day text taken from the head or from a digit-led token with a colon. Calculate
        /// glues it to a yyyy-MM-dd date string and reparses the whole. When the combined text
        /// fails Data.IsDate, the time is left off.
        /// </summary>
        public string timePortion = "";
        /// <summary>
        /// Date snap chosen by the last date snap code in the syntax, or None when no code appears.
        /// </summary>
        public Options options = Options.None;
        /// <summary>
        /// Time-of-day snap chosen by the last time snap code in the syntax, or None when no code
        /// appears.
        /// </summary>
        public OptionsTime optionsTime = OptionsTime.None;
        /// <summary>
        /// Empty after a successful parse. On failure it holds a sentence quoting the input, the
        /// raw buffer for an unresolved placeholder, or exception details.
        /// </summary>
        public string errorMessage = "";
        /// <summary>
        /// Copied from Calculate's argument before parsing, so that every Data call in
        /// DeparseSyntax and in the stages uses the same culture code.
        /// </summary>
        private string cultureCode = "";
        /// <summary>
        /// Resolved value after Calculate succeeds; for an absolute date, DeparseSyntax writes it
        /// directly. It starts at DateTime.MinValue and is not cleared when a call fails.
        /// </summary>
        public DateTime result = DateTime.MinValue;
        /// <summary>
        /// Set by DeparseSyntax. It is false for a whole-buffer date, a GMT+ date with no
        /// qualifiers, or a range whose first side is a date, and true otherwise. Calculate runs
        /// its stages only when it is true.
        /// </summary>
        public bool isRelativeDate = false;
        /// <summary>
        /// Date snap modes. Calculate applies each plain value before the day, week, month and year
        /// offsets, and each After value after them, so 'DATE +3d ows' and 'DATE +3d aws' differ.
        /// Starting on a Friday, ows moves back 4 days to Monday and then adds 3 to reach Thursday,
        /// while aws adds 3 to reach Monday and snaps there. Weeks run Monday to Sunday.
        /// </summary>
        public enum Options
        {
            None = 0,
            WeekStart = 1,
            WeekStartAfter = 2,
            WeekEnd = 3,
            WeekEndAfter = 4,
            MonthStart = 5,
            MonthStartAfter = 6,
            MonthEnd = 7,
            MonthEndAfter = 8,
            QuarterStart = 9,
            QuarterStartAfter = 10,
            QuarterEnd = 11,
            QuarterEndAfter = 12,
            YearStart = 13,
            YearStartAfter = 14,
            YearEnd = 15,
            YearEndAfter = 16,
            YearFinStart = 17,
            YearFinStartAfter = 18,
            YearFinEnd = 19,
            YearFinEndAfter = 20
        }
        /// <summary>
        /// Time-of-day snap modes, split the same way into plain values, applied before the minute
        /// and hour offsets, and After values, applied after them. HourQuarter blocks are six-hour
        /// spans starting at 0, 6, 12 and 18. MinuteQuarter blocks are 15-minute spans within the
        /// hour. End values land on the last whole second, such as 17:59:59, with zero
        /// milliseconds.
        /// </summary>
        public enum OptionsTime
        {
            None = 0,
            HourStart = 1,
            HourStartAfter = 2,
            HourEnd = 3,
            HourEndAfter = 4,
            HourQuarterStart = 5,
            HourQuarterStartAfter = 6,
            HourQuarterEnd = 7,
            HourQuarterEndAfter = 8,
            MinuteStart = 9,
            MinuteStartAfter = 10,
            MinuteEnd = 11,
            MinuteEndAfter = 12,
            MinuteQuarterStart = 13,
            MinuteQuarterStartAfter = 14,
            MinuteQuarterEnd = 15,
            MinuteQuarterEndAfter = 16,
            DayStart = 17,
            DayStartAfter = 18,
            DayEnd = 19,
            DayEndAfter = 20
        }
        public ResolverDates()
        {
        }
        /// <summary>
        /// True when the text begins with DATE in any letter case, compared under the current
        /// culture, which marks a relative expression. Empty text gives false. DeparseSyntax uses
        /// it for the head check and for both sides of a range.
        /// </summary>
        public bool _isRelativeDate(string buffer)
        {
            if (buffer.Length == 0)
            {
                return false;
            }
            if (buffer.StartsWith("DATE", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Resolves a date expression against the local clock, with no time part and the default
        /// culture, as the mail search filters use it.
        /// </summary>
        public bool Calculate(string dateSyntaxBuffer)
        {
            return Calculate(dateSyntaxBuffer, false, "", false);
        }
        /// <summary>
        /// Chooses the clock for the base date and records the choice in _useUtc. DeparseSyntax,
        /// the now stage and MakeBuffer read that flag later, so it is set before parsing begins.
        /// </summary>
        public bool Calculate(string dateSyntaxBuffer, bool allowForTime, string cultureCode, bool useUtc)
        {
            if (useUtc)
            {
                _useUtc = true;
                return Calculate(DateTime.UtcNow, dateSyntaxBuffer, allowForTime, cultureCode);
            }
            else
            {
                _useUtc = false;
                return Calculate(DateTime.Now, dateSyntaxBuffer, allowForTime, cultureCode);
            }

        }
        /// <summary>
        /// Runs DeparseSyntax, then builds result for a relative expression in stages: base date
        /// plus time portion, plain date snap, day, week, month and year offsets, After date snap,
        /// the now clock, plain time snap, minute and hour offsets, After time snap, and finally
        /// Data.ValDate when allowForTime is false. An absolute expression returns with the result
        /// DeparseSyntax set. Any exception becomes errorMessage with a false return.
        /// </summary>
        public bool Calculate(DateTime today, string dateSyntaxBuffer, bool allowForTime, string cultureCode)
        {
            // Cleared first so that a false return carries only this call's message; a successful
            // call leaves it empty.
            this.errorMessage = "";
            try
            {
                // Stored before DeparseSyntax runs, because the parser reads this field in its
                // Data calls.
                this.cultureCode = cultureCode;
                if (allowForTime == true)
                {
                    this.offsetDate = today;
                }
                else
                {
                    this.offsetDate = Data.ValDate(today, false, this.cultureCode);
                }
                // Parses the syntax into the public fields; the parser's error text goes straight
                // into errorMessage through the out argument.
                if (DeparseSyntax(dateSyntaxBuffer, out this.errorMessage) == false)
                {
                    return false;
                }
                if (this.isRelativeDate == true)
                {
                    // Stage one starts from the base date. Any time portion is merged by
                    // formatting the date as yyyy-MM-dd, appending the time text and reparsing the
                    // combination.
                    this.result = this.offsetDate;
                    string bufferValue = "";
                    if (this.timePortion.Length > 0)
                    {
                        bufferValue = String.Format("{0:yyyy-MM-dd}", Data.ValDate(this.result, false, this.cultureCode)) + " " + this.timePortion;
                        if (Data.IsDate(bufferValue, false, this.cultureCode) == true)
                        {
                            this.result = Data.ValDateTime(bufferValue, false, this.cultureCode);
                        }
                    }
                    // Marker value meaning "no plain date snap was computed". The check further
                    // down compares against the same value, so a snap result can never equal it in
                    // practice. The "After" options leave snapDate at this value, and so do the plain
                    // ones when no case below matches.
                    DateTime snapDate = new DateTime(2300, 1, 2);
                    // Plain snaps act on the stage-one value before the numeric offsets. For 'DATE
                    // -1m oms', the base snaps to the first of its month, and the month offset
                    // then moves it to the first of the previous month.
                    switch (this.options)
                    {
                        // Days back to Monday: a Thursday gives 3, so AddDays(-3) lands on the
                        // Monday of the same week, and a Sunday gives 6, so Sunday counts as the
                        // last day of the week. The time of day in result is kept.
                        case Options.WeekStart:
                            int offsetWeek = 0;
                            switch (this.result.DayOfWeek)
                            {
                                case DayOfWeek.Monday:
                                    offsetWeek = 0;
                                    break;
                                case DayOfWeek.Tuesday:
                                    offsetWeek = 1;
                                    break;
                                case DayOfWeek.Wednesday:
                                    offsetWeek = 2;
                                    break;
                                case DayOfWeek.Thursday:
                                    offsetWeek = 3;
                                    break;
                                case DayOfWeek.Friday:
                                    offsetWeek = 4;
                                    break;
                                case DayOfWeek.Saturday:
                                    offsetWeek = 5;
                                    break;
                                case DayOfWeek.Sunday:
                                    offsetWeek = 6;
                                    break;
                            }
                            snapDate = this.result.AddDays(-offsetWeek);
                            break;
                        // Days forward to Sunday: Monday gives 6 and Sunday gives 0, so the snap
                        // stays within the same Monday-to-Sunday week as the start. The time of
                        // day is kept.
                        case Options.WeekEnd:
                            int offsetWeekEnd = 0;
                            switch (this.result.DayOfWeek)
                            {
                                case DayOfWeek.Monday:
                                    offsetWeekEnd = 6;
                                    break;
                                case DayOfWeek.Tuesday:
                                    offsetWeekEnd = 5;
                                    break;
                                case DayOfWeek.Wednesday:
                                    offsetWeekEnd = 4;
                                    break;
                                case DayOfWeek.Thursday:
                                    offsetWeekEnd = 3;
                                    break;
                                case DayOfWeek.Friday:
                                    offsetWeekEnd = 2;
                                    break;
                                case DayOfWeek.Saturday:
                                    offsetWeekEnd = 1;
                                    break;
                                case DayOfWeek.Sunday:
                                    offsetWeekEnd = 0;
                                    break;
                            }
                            snapDate = this.result.AddDays(offsetWeekEnd);
                            break;
                        // The dates built with the constructor here and in the month, quarter and
                        // year cases below carry no time of day, which is why the time portion is
                        // applied again after this switch.
                        case Options.MonthStart:
                            snapDate = new DateTime(this.result.Year, this.result.Month, 1);
                            break;
                        // First of the month, forward one month, back one day. For month 2 this
                        // yields day 28 or 29 depending on the year, without a table of month
                        // lengths.
                        case Options.MonthEnd:
                            snapDate = new DateTime(this.result.Year, this.result.Month, 1);
                            snapDate = snapDate.AddMonths(1);
                            snapDate = snapDate.AddDays(-1);
                            break;
                        // Quarters are months 1-3, 4-6, 7-9 and 10-12, so month 8 snaps to the
                        // first of month 7.
                        case Options.QuarterStart:
                            if (this.result.Month <= 3)
                            {
                                snapDate = new DateTime(this.result.Year, 1, 1);
                            }
                            else if (this.result.Month >= 4 && this.result.Month <= 6)
                            {
                                snapDate = new DateTime(this.result.Year, 4, 1);
                            }
                            else if (this.result.Month >= 7 && this.result.Month <= 9)
                            {
                                snapDate = new DateTime(this.result.Year, 7, 1);
                            }
                            else if (this.result.Month >= 10)
                            {
                                snapDate = new DateTime(this.result.Year, 10, 1);
                            }
                            break;
                        // A quarter's end is the day before the next quarter's first day. The
                        // fourth quarter uses the last day of month 12 directly, because the next
                        // quarter would start in the following year.
                        case Options.QuarterEnd:
                            if (this.result.Month <= 3)
                            {
                                snapDate = new DateTime(this.result.Year, 4, 1);
                                snapDate = snapDate.AddDays(-1);
                            }
                            else if (this.result.Month >= 4 && this.result.Month <= 6)
                            {
                                snapDate = new DateTime(this.result.Year, 7, 1);
                                snapDate = snapDate.AddDays(-1);
                            }
                            else if (this.result.Month >= 7 && this.result.Month <= 9)
                            {
                                snapDate = new DateTime(this.result.Year, 10, 1);
                                snapDate = snapDate.AddDays(-1);
                            }
                            else if (this.result.Month >= 10)
                            {
                                snapDate = new DateTime(this.result.Year, 12, 31);
                            }
                            break;
                        case Options.YearStart:
                            snapDate = new DateTime(this.result.Year, 1, 1);
                            break;
                        case Options.YearEnd:
                            snapDate = new DateTime(this.result.Year, 12, 31);
                            break;
                        // This mode reuses offsetMonths as the year boundary, and the same value
                        // is added again as a month offset further down. With '6m ofs', a month-3
                        // base goes to the first of month 1 of the previous year, and the +6
                        // months then gives the first of month 7 of that previous year. A month-8
                        // base gives the first of month 7 of its own year.
                        case Options.YearFinStart:
                            if (this.result.Month <= this.offsetMonths)
                            {
                                snapDate = new DateTime(this.result.Year - 1, 1, 1);
                            }
                            else
                            {
                                snapDate = new DateTime(this.result.Year, 1, 1);
                            }
                            break;
                        // With '6m ofe', a month-3 base goes to the last day of month 12 of the
                        // previous year, and the later +6 months clamps it to the last day of
                        // month 6 in the base year. A month-8 base ends on the last day of month 6
                        // of the following year.
                        case Options.YearFinEnd:
                            if (this.result.Month <= this.offsetMonths)
                            {
                                snapDate = new DateTime(this.result.Year - 1, 12, 31);
                            }
                            else
                            {
                                snapDate = new DateTime(this.result.Year, 12, 31);
                            }
                            break;
                    }
                    // Re-attaches the time portion to a snapped date that sits at midnight. Week
                    // snaps keep the time merged in stage one, so they are not at midnight and
                    // skip this step. The constructed month, quarter and year dates are at
                    // midnight and take the time text again, in the same way as stage one.
                    if (this.options != Options.None && 
                        snapDate.Equals(new DateTime(2300, 1, 2)) == false &&
                        this.timePortion.Length > 0 &&
                        snapDate.Hour == 0 &&
                        snapDate.Minute == 0 &&
                        snapDate.Second == 0)
                    {
                        bufferValue = String.Format("{0:yyyy-MM-dd}", Data.ValDate(snapDate, false, this.cultureCode)) + " " + this.timePortion;
                        if (Data.IsDate(bufferValue, false, this.cultureCode) == true)
                        {
                            snapDate = Data.ValDateTime(bufferValue, false, this.cultureCode);
                        }
                    }
                    // A plain snap that produced a date replaces result, so the offsets below
                    // start from it. With None or an After option, result keeps its stage-one
                    // value.
                    if (this.options != Options.None && snapDate.Equals (new DateTime(2300, 1, 2)) == false)
                    {
                        snapDate.AddHours(this.result.Hour);
                        snapDate.AddMinutes(this.result.Minute);
                        snapDate.AddSeconds(this.result.Second);
                        snapDate.AddMilliseconds(this.result.Millisecond);
                        this.result = snapDate;
                    }
                    // Offsets apply in the fixed order days, weeks, months, years, each one
                    // starting from the previous step's result.
                    if (this.offsetDays != 0)
                    {
                        this.result = this.result.AddDays(this.offsetDays);
                    }
                    if (this.offsetWeeks != 0)
                    {
                        this.result = this.result.AddDays(this.offsetWeeks * 7);
                    }
                    // AddMonths clamps the day to the length of the target month, so day 31 of
                    // month 1 plus one month becomes the last day of month 2.
                    if (this.offsetMonths != 0)
                    {
                        this.result = this.result.AddMonths(this.offsetMonths);
                    }
                    // AddYears moves day 29 of month 2 to day 28 when the target year is not a
                    // leap year.
                    if (this.offsetYears != 0)
                    {
                        this.result = this.result.AddYears(this.offsetYears);
                    }
                    // After snaps act on the date once all offsets are applied, with the same
                    // cases as the plain snaps. For example, 'DATE -1m ame' reaches the last day
                    // of the previous month whatever day the base falls on.
                    switch (this.options)
                    {
                        case Options.WeekStartAfter:
                            int offsetWeek = 0;
                            switch (this.result.DayOfWeek)
                            {
                                case DayOfWeek.Monday:
                                    offsetWeek = 0;
                                    break;
                                case DayOfWeek.Tuesday:
                                    offsetWeek = 1;
                                    break;
                                case DayOfWeek.Wednesday:
                                    offsetWeek = 2;
                                    break;
                                case DayOfWeek.Thursday:
                                    offsetWeek = 3;
                                    break;
                                case DayOfWeek.Friday:
                                    offsetWeek = 4;
                                    break;
                                case DayOfWeek.Saturday:
                                    offsetWeek = 5;
                                    break;
                                case DayOfWeek.Sunday:
                                    offsetWeek = 6;
                                    break;
                            }
                            this.result = this.result.AddDays(-offsetWeek);
                            break;
                        case Options.WeekEndAfter:
                            int offsetWeekEnd = 0;
                            switch (this.result.DayOfWeek)
                            {
                                case DayOfWeek.Monday:
                                    offsetWeekEnd = 6;
                                    break;
                                case DayOfWeek.Tuesday:
                                    offsetWeekEnd = 5;
                                    break;
                                case DayOfWeek.Wednesday:
                                    offsetWeekEnd = 4;
                                    break;
                                case DayOfWeek.Thursday:
                                    offsetWeekEnd = 3;
                                    break;
                                case DayOfWeek.Friday:
                                    offsetWeekEnd = 2;
                                    break;
                                case DayOfWeek.Saturday:
                                    offsetWeekEnd = 1;
                                    break;
                                case DayOfWeek.Sunday:
                                    offsetWeekEnd = 0;
                                    break;
                            }
                            this.result = this.result.AddDays(offsetWeekEnd);
                            break;
                        case Options.MonthStartAfter:
                            this.result = new DateTime(this.result.Year, this.result.Month, 1);
                            break;
                        case Options.MonthEndAfter:
                            this.result = new DateTime(this.result.Year, this.result.Month, 1);
                            this.result = this.result.AddMonths(1);
                            this.result = this.result.AddDays(-1);
                            break;
                        case Options.QuarterStartAfter:
                            if (this.result.Month <= 3)
                            {
                                this.result = new DateTime(this.result.Year, 1, 1);
                            }
                            else if (this.result.Month >= 4 && this.result.Month <= 6)
                            {
                                this.result = new DateTime(this.result.Year, 4, 1);
                            }
                            else if (this.result.Month >= 7 && this.result.Month <= 9)
                            {
                                this.result = new DateTime(this.result.Year, 7, 1);
                            }
                            else if (this.result.Month >= 10)
                            {
                                this.result = new DateTime(this.result.Year, 10, 1);
                            }
                            break;
                        case Options.QuarterEndAfter:
                            if (this.result.Month <= 3)
                            {
                                this.result = new DateTime(this.result.Year, 4, 1);
                                this.result = this.result.AddDays(-1);
                            }
                            else if (this.result.Month >= 4 && this.result.Month <= 6)
                            {
                                this.result = new DateTime(this.result.Year, 7, 1);
                                this.result = this.result.AddDays(-1);
                            }
                            else if (this.result.Month >= 7 && this.result.Month <= 9)
                            {
                                this.result = new DateTime(this.result.Year, 10, 1);
                                this.result = this.result.AddDays(-1);
                            }
                            else if (this.result.Month >= 10)
                            {
                                this.result = new DateTime(this.result.Year, 12, 31);
                            }
                            break;
                        case Options.YearStartAfter:
                            this.result = new DateTime(this.result.Year, 1, 1);
                            break;
                        case Options.YearEndAfter:
                            this.result = new DateTime(this.result.Year, 12, 31);
                            break;
                        case Options.YearFinStartAfter:
                            if (this.result.Month <= this.offsetMonths)
                            {
                                this.result = new DateTime(this.result.Year - 1, 1, 1);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, 1, 1);
                            }
                            break;
                        case Options.YearFinEndAfter:
                            if (this.result.Month <= this.offsetMonths)
                            {
                                this.result = new DateTime(this.result.Year - 1, 12, 31);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, 12, 31);
                            }
                            break;
                    }
                    // The now token swaps the time of day for the current clock time, to whole
                    // seconds. It runs after the date stages and before the time snaps, so 'DATE
                    // -1d now ohrs' gives the previous day at the start of the current hour.
                    if (this.offsetNow == true)
                    {
                        if (this._useUtc)
                        {
                            DateTime utcnow = DateTime.UtcNow;
                            this.result = Data.ValDateTime(this.result.ToString("yyyy-MM-dd") + " " + utcnow.ToString("HH:mm:ss"));
                        }
                        else
                        {
                            DateTime localtime = DateTime.Now;
                            this.result = Data.ValDateTime(this.result.ToString("yyyy-MM-dd") + " " + localtime.ToString("HH:mm:ss"));
                        }
                    }
                    // Plain time snaps run before the minute and hour offsets. With allowForTime
                    // true, 'DATE otds +8h' gives 08:00:00 of the resolved day, while 'DATE +8h
                    // atds' adds the hours first and then snaps to 00:00:00 of whichever day that
                    // reaches.
                    switch (this.optionsTime)
                    {
                        case OptionsTime.HourStart:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 0, 0);
                            break;
                        case OptionsTime.HourEnd:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 59, 59);
                            break;
                        // Six-hour blocks: a time of 14:20 has Hour 14, which is under 18 but not
                        // under 12, so it snaps to 12:00:00.
                        case OptionsTime.HourQuarterStart:
                            if (this.result.Hour < 6)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 0, 0, 0);
                            }
                            else if (this.result.Hour < 12)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 6, 0, 0);
                            }
                            else if (this.result.Hour < 18)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 12, 0, 0);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 18, 0, 0);
                            }
                            break;
                        // End of the six-hour block: an hour of 3 gives 05:59:59, and an hour of
                        // 20 gives 23:59:59.
                        case OptionsTime.HourQuarterEnd:
                            if (this.result.Hour < 6)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 5, 59, 59);
                            }
                            else if (this.result.Hour < 12)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 11, 59, 59);
                            }
                            else if (this.result.Hour < 18)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 17, 59, 59);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 23, 59, 59);
                            }
                            break;
                        case OptionsTime.MinuteStart:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, this.result.Minute, 0);
                            break;
                        case OptionsTime.MinuteEnd:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, this.result.Minute, 59);
                            break;
                        // 15-minute blocks within the hour: minute 37 is under 45 but not under
                        // 30, so 14:37 becomes 14:30:00.
                        case OptionsTime.MinuteQuarterStart:
                            if (this.result.Minute < 15)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 0, 0);
                            }
                            else if (this.result.Minute < 30)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 15, 0);
                            }
                            else if (this.result.Minute < 45)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 30, 0);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 45, 0);
                            }
                            break;
                        // Block end to the last whole second: minute 37 gives minute 44 and second
                        // 59.
                        case OptionsTime.MinuteQuarterEnd:
                            if (this.result.Minute < 15)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 14, 59);
                            }
                            else if (this.result.Minute < 30)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 29, 59);
                            }
                            else if (this.result.Minute < 45)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 44, 59);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 59, 59);
                            }
                            break;
                        case OptionsTime.DayStart:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 0, 0, 0);
                            break;
                        case OptionsTime.DayEnd:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 23, 59, 59);
                            break;
                    }
                    // Minute offset first, then hours; both come from summed i and h tokens.
                    if (this.offsetMinutes != 0)
                    {
                        this.result = this.result.AddMinutes(this.offsetMinutes);
                    }
                    if (this.offsetHours != 0)
                    {
                        this.result = this.result.AddHours(this.offsetHours);
                    }
                    // After time snaps use the time reached by the minute and hour offsets. With
                    // allowForTime true, 'DATE 10:40 -30i amqs' moves to 10:10 and then snaps to
                    // 10:00:00.
                    switch (this.optionsTime)
                    {
                        case OptionsTime.HourStartAfter:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 0, 0);
                            break;
                        case OptionsTime.HourEndAfter:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 59, 59);
                            break;
                        case OptionsTime.HourQuarterStartAfter:
                            if (this.result.Hour < 6)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 0, 0, 0);
                            }
                            else if (this.result.Hour < 12)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 6, 0, 0);
                            }
                            else if (this.result.Hour < 18)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 12, 0, 0);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 18, 0, 0);
                            }
                            break;
                        case OptionsTime.HourQuarterEndAfter:
                            if (this.result.Hour < 6)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 5, 59, 59);
                            }
                            else if (this.result.Hour < 12)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 11, 59, 59);
                            }
                            else if (this.result.Hour < 18)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 17, 59, 59);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 23, 59, 59);
                            }
                            break;
                        case OptionsTime.MinuteStartAfter:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, this.result.Minute, 0);
                            break;
                        case OptionsTime.MinuteEndAfter:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, this.result.Minute, 59);
                            break;
                        case OptionsTime.MinuteQuarterStartAfter:
                            if (this.result.Minute < 15)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 0, 0);
                            }
                            else if (this.result.Minute < 30)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 15, 0);
                            }
                            else if (this.result.Minute < 45)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 30, 0);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 45, 0);
                            }
                            break;
                        case OptionsTime.MinuteQuarterEndAfter:
                            if (this.result.Minute < 15)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 14, 59);
                            }
                            else if (this.result.Minute < 30)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 29, 59);
                            }
                            else if (this.result.Minute < 45)
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 44, 59);
                            }
                            else
                            {
                                this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, this.result.Hour, 59, 59);
                            }
                            break;
                        case OptionsTime.DayStartAfter:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 0, 0, 0);
                            break;
                        case OptionsTime.DayEndAfter:
                            this.result = new DateTime(this.result.Year, this.result.Month, this.result.Day, 23, 59, 59);
                            break;
                    }
                    // This step comes after all time stages, so hour or minute offsets that cross
                    // midnight have already moved the date before the value passes through
                    // Data.ValDate.
                    if (allowForTime == false)
                    {
                        this.result = Data.ValDate(this.result, false, cultureCode);
                    }
                    return true;
                }
                else
                {
                    // Absolute expression: result was set by DeparseSyntax, and none of the stages
                    // above, including the allowForTime step, touch it.
                    return true;
                }
            }
            catch (Exception excp)
            {
                // The failure text joins the type's full name, this method's name, the exception
                // message and the raw syntax, separated by CR LF. result keeps whatever value the
                // failing stage left.
                this.errorMessage = this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + excp.Message + "\r\n" + dateSyntaxBuffer;
                return false;
            }
        }
        // This will convert the DateTime object to an adaptive syntax
        public string MakeBuffer()
        {
            string result = "";
            // The base date is compared against the clock that _useUtc selects. When
            // Data.DateCompareTo reports no difference, the head is DATE; otherwise the base is
            // written out as yyyy-MM-dd.
            DateTime dateTest = DateTime.Now;
            if (this._useUtc)
            {
                dateTest = DateTime.UtcNow;
            }
            if (Data.DateCompareTo(offsetDate,dateTest) != 0)
            {
                // With nothing to qualify, the explicit date plus any trimmed time text is the
                // whole string, and the method returns early.
                if (this.offsetYears == 0 &&
                        this.offsetMonths == 0 &&
                        this.offsetWeeks == 0 &&
                        this.offsetDays == 0 &&
                        this.offsetHours == 0 &&
                        this.offsetMinutes == 0 &&
                        this.options == Options.None &&
                        this.optionsTime == OptionsTime.None &&
                        this.offsetNow == false)
                {
                    if (this.timePortion.Trim().Length > 0)
                    {
                        return String.Format("{0:yyyy-MM-dd}", this.offsetDate) + " " + this.timePortion.Trim();
                    }
                    else
                    {
                        return String.Format("{0:yyyy-MM-dd}", this.offsetDate);
                    }
                }
                // A fixed date that has qualifiers becomes the head, and the tokens below are
                // appended to it.
                if (this.timePortion.Trim().Length > 0)
                {
                    result = String.Format("{0:yyyy-MM-dd}", this.offsetDate) + " " + this.timePortion.Trim();
                }
                else
                {
                    result = String.Format("{0:yyyy-MM-dd}", this.offsetDate);
                }
            }
            else if (this.timePortion.Trim().Length > 0)
            {
                // Calculate replaces the time of day when now is set, so the time text is left out
                // of a DATE head in that case.
                if (this.offsetNow == true)
                {
                    result = "DATE";
                }
                else
                {
                    result = "DATE" + " " + this.timePortion.Trim();
                }
            }
            else
            {
                result = "DATE";
            }
            // Each non-zero offset becomes a space, its default ToString text and its unit letter,
            // so an offsetMonths of -2 appends ' -2m'.
            if (this.offsetYears != 0)
            {
                result = result + " " + this.offsetYears.ToString() + "y";
            }
            if (this.offsetMonths != 0)
            {
                result = result + " " + this.offsetMonths.ToString() + "m";
            }
            if (this.offsetWeeks != 0)
            {
                result = result + " " + this.offsetWeeks.ToString() + "w";
            }
            if (this.offsetDays != 0)
            {
                result = result + " " + this.offsetDays.ToString() + "d";
            }
            if (this.offsetHours != 0)
            {
                result = result + " " + this.offsetHours.ToString() + "h";
            }
            // Minutes use the letter i because DeparseSyntax reads m as months.
            if (this.offsetMinutes != 0)
            {
                result = result + " " + this.offsetMinutes.ToString() + "i";
            }
            if (this.offsetNow == true)
            {
                result = result + " now";
            }
            // Each value maps to the code DeparseSyntax turns back into it. Codes beginning with o
            // map to plain values and those beginning with a to the After values; None appends
            // nothing.
            switch (this.options)
            {
                case Options.WeekStart:
                    result = result + " ows";
                    break;
                case Options.WeekStartAfter:
                    result = result + " aws";
                    break;
                case Options.WeekEnd:
                    result = result + " owe";
                    break;
                case Options.WeekEndAfter:
                    result = result + " awe";
                    break;
                case Options.MonthStart:
                    result = result + " oms";
                    break;
                case Options.MonthStartAfter:
                    result = result + " ams";
                    break;
                case Options.MonthEnd:
                    result = result + " ome";
                    break;
                case Options.MonthEndAfter:
                    result = result + " ame";
                    break;
                case Options.QuarterStart:
                    result = result + " oqs";
                    break;
                case Options.QuarterStartAfter:
                    result = result + " aqs";
                    break;
                case Options.QuarterEnd:
                    result = result + " oqe";
                    break;
                case Options.QuarterEndAfter:
                    result = result + " aqe";
                    break;
                case Options.YearStart:
                    result = result + " oys";
                    break;
                case Options.YearStartAfter:
                    result = result + " ays";
                    break;
                case Options.YearEnd:
                    result = result + " oye";
                    break;
                case Options.YearEndAfter:
                    result = result + " aye";
                    break;
                case Options.YearFinStart:
                    result = result + " ofs";
                    break;
                case Options.YearFinStartAfter:
                    result = result + " afs";
                    break;
                case Options.YearFinEnd:
                    result = result + " ofe";
                    break;
                case Options.YearFinEndAfter:
                    result = result + " afe";
                    break;
            }
            // Time snap codes map one to one onto OptionsTime values with the same o and a split;
            // None appends nothing.
            switch (this.optionsTime)
            {
                case OptionsTime.HourStart:
                    result = result + " ohrs";
                    break;
                case OptionsTime.HourStartAfter:
                    result = result + " ahrs";
                    break;
                case OptionsTime.HourEnd:
                    result = result + " ohre";
                    break;
                case OptionsTime.HourEndAfter:
                    result = result + " ahre";
                    break;
                case OptionsTime.HourQuarterStart:
                    result = result + " ohqs";
                    break;
                case OptionsTime.HourQuarterStartAfter:
                    result = result + " ahqs";
                    break;
                case OptionsTime.HourQuarterEnd:
                    result = result + " ohqe";
                    break;
                case OptionsTime.HourQuarterEndAfter:
                    result = result + " ahqe";
                    break;
                case OptionsTime.MinuteStart:
                    result = result + " omns";
                    break;
                case OptionsTime.MinuteStartAfter:
                    result = result + " amns";
                    break;
                case OptionsTime.MinuteEnd:
                    result = result + " omne";
                    break;
                case OptionsTime.MinuteEndAfter:
                    result = result + " amne";
                    break;
                case OptionsTime.MinuteQuarterStart:
                    result = result + " omqs";
                    break;
                case OptionsTime.MinuteQuarterStartAfter:
                    result = result + " amqs";
                    break;
                case OptionsTime.MinuteQuarterEnd:
                    result = result + " omqe";
                    break;
                case OptionsTime.MinuteQuarterEndAfter:
                    result = result + " amqe";
                    break;
                case OptionsTime.DayStart:
                    result = result + " otds";
                    break;
                case OptionsTime.DayStartAfter:
                    result = result + " atds";
                    break;
                case OptionsTime.DayEnd:
                    result = result + " otde";
                    break;
                case OptionsTime.DayEndAfter:
                    result = result + " atde";
                    break;
            }
            return result;
        }
        /// <summary>
        /// Fills the offset, snap and time fields from the syntax and decides between an absolute
        /// date (isRelativeDate false, result set here) and a relative one that Calculate resolves.
        /// Heads are tried in order: a GMT+ date string, a whole-buffer date, a DATE head,
        /// comparison prefixes, a leading date or time token, placeholders and ranges. The
        /// remaining space-separated tokens are then read as qualifiers. It returns false with
        /// errorMessage set on unrecognised syntax or an exception.
        /// </summary>
        public bool DeparseSyntax(string dateSyntaxBuffer, out string errorMessage)
        {
            try
            {
                errorMessage = "";
                // Numeric offsets are zeroed before any branch, so repeated tokens add up only
                // within this call. Snap fields are reset further down, after the GMT+ branch,
                // which may return early with its own reset.
                this.offsetMinutes = 0;
                this.offsetHours = 0;
                this.offsetDays = 0;
                this.offsetWeeks = 0;
                this.offsetMonths = 0;
                this.offsetYears = 0;
                // A date string that carries a "GMT+" zone in parentheses is parsed up to the
                // first ")". Up to 100 characters after it are kept as qualifiers. When no
                // qualifiers follow, the method returns here as an absolute date.
                if (dateSyntaxBuffer.Contains("GMT+") &&
                    dateSyntaxBuffer.Contains("(") &&
                    dateSyntaxBuffer.Contains(")"))
                {
                    string dateSyntaxDateTime = Strings.MidZ(dateSyntaxBuffer, 0, dateSyntaxBuffer.IndexOf(")") + 1);
                    string dateSyntaxRemainder = Strings.MidZ(dateSyntaxBuffer, dateSyntaxBuffer.IndexOf(")") + 1, 100).Trim();
                    this.result = Data.ValDateTime(dateSyntaxDateTime, false, this.cultureCode); // Convert to local DateTime
                    if (dateSyntaxRemainder.Length == 0)
                    {
                        this.isRelativeDate = false;
                        this.options = Options.None;
                        this.optionsTime = OptionsTime.None;
                        this.timePortion = "";
                        this.offsetNow = false;
                        this.offsetDate = Data.ValDate(this.result, false, this.cultureCode);
                        return true;
                    }
                    // When qualifiers are present, the parsed date is turned back into text with
                    // Strings.FormatObject and placed in front of them, so the buffer then goes
                    // through the ordinary head parsing below.
                    dateSyntaxBuffer = Strings.FormatObject(this.result) + " " + dateSyntaxRemainder;
                }
                // Default base for syntax that names no date: the current date from the clock
                // _useUtc selects, passed through Data.ValDate.
                if (this._useUtc)
                {
                    this.offsetDate = Data.ValDate(DateTime.UtcNow, false, this.cultureCode);
                }
                else
                {
                    this.offsetDate = Data.ValDate(DateTime.Now, false, this.cultureCode);
                }
                // These fields are reset here rather than at the top because the GMT+ early return
                // sets its own values. Every later path starts with no snaps, no time and no now.
                this.options = Options.None;
                this.optionsTime = OptionsTime.None;
                this.timePortion = "";
                this.offsetNow = false;
                // A buffer that Data.IsDate accepts as a whole is absolute. result and the base
                // date come from it, and the method returns without reading qualifiers.
                if (Data.IsDate(dateSyntaxBuffer, true, this.cultureCode) == true)
                {
                    this.isRelativeDate = false;
                    this.result = Data.ValDateTime(dateSyntaxBuffer, true, this.cultureCode);
                    this.offsetDate = Data.ValDate(this.result, false, this.cultureCode);
                    // A non-midnight time is kept as text for MakeBuffer. Seconds are dropped when
                    // they are zero, so 14:30:00 becomes '14:30' and 14:30:15 stays '14:30:15'.
                    if (this.result.Hour != 0 || this.result.Minute != 0 || this.result.Second != 0)
                    {
                        if (this.result.Second == 0)
                        {
                            this.timePortion = String.Format("{0:HH:mm}", this.result);
                        }
                        else
                        {
                            this.timePortion = String.Format("{0:HH:mm:ss}", this.result);
                        }
                    }
                    return true;
                }
                // From here on the expression counts as relative, unless the range branch finds a
                // fixed first date. An empty or blank buffer stops here, and Calculate then
                // resolves it to the base date.
                this.isRelativeDate = true;
                if (dateSyntaxBuffer.Trim().Length == 0)
                {
                    return true;
                }
                char[] rgSplitA = { ' ' };

                // Tokens are split on spaces with empty entries removed, so runs of spaces do not
                // produce empty tokens.
                string[] aBufferB = dateSyntaxBuffer.Trim().Split(rgSplitA,StringSplitOptions.RemoveEmptyEntries);
                // Index of the last head token. The value -1 means no head was consumed and
                // qualifiers start at token 0; otherwise they start one past this index.
                int qualifierListStart = -1;
                if (this._isRelativeDate(dateSyntaxBuffer) == true)
                {
                    qualifierListStart = 0;
                    // After DATE, a second token is taken as a time only when it parses behind a
                    // fixed date prefix, which tests the time text on its own. 'DATE 2:30 pm -1d'
                    // takes '2:30 pm' as the time and starts the qualifiers at '-1d'. Without a
                    // colon anywhere in the buffer, no time is looked for.
                    if(dateSyntaxBuffer.Contains(":") == true &&
                        aBufferB.Length >= 2 && 
                        Data.IsDate("2009-05-23 " + aBufferB[1],true,this.cultureCode) == true)
                    {
                        qualifierListStart = 1;
                        this.timePortion = aBufferB[1];
                        if (aBufferB.Length >= 3 &&
                            (aBufferB[2].ToLower().Trim().Equals("pm") || aBufferB[2].ToLower().Trim().Equals("am")) &&
                            Data.IsDate("2009-05-23 " + aBufferB[1] + " " + aBufferB[2],true,this.cultureCode) == true)
                        {
                            qualifierListStart = 2;
                            this.timePortion = aBufferB[1] + " " + aBufferB[2];
                        }
                    }
                }
                else
                {
                    // Strings starting with <, > or = are accepted without further parsing and
                    // leave every field at its reset value, so Calculate resolves them to the base
                    // date.
                    if (dateSyntaxBuffer.StartsWith("<") == true ||
                        dateSyntaxBuffer.StartsWith(">") == true ||
                        dateSyntaxBuffer.StartsWith("=") == true)
                    {
                        return true;
                    }
                    // isValid stays true while no leading date or time token has been recognised.
                    // If it is still true below, the buffer is checked as a placeholder or a
                    // range, and otherwise rejected.
                    bool isValid = true;
                    // A colon suggests a date with a time. Strings starting with {Field. are kept
                    // out of this branch and reported as placeholders below.
                    if (dateSyntaxBuffer.Contains(":") == true &&
                        dateSyntaxBuffer.StartsWith("{Field.") == false)
                    {
                        if (aBufferB.Length > 1 &&
                            Data.IsDate(aBufferB[0],true, this.cultureCode) == true)
                        {
                            qualifierListStart = 0;
                            this.offsetDate = Data.ValDateTime(aBufferB[0],true, this.cultureCode);
                            // Date and time given as two tokens: the base becomes their
                            // combination and the time text is kept. When a third token is am or
                            // pm, this head is accepted only if all three tokens parse together.
                            if (aBufferB.Length >= 2 && 
                                Data.IsDate(aBufferB[0] + " " + aBufferB[1],true, this.cultureCode) == true)
                            {
                                qualifierListStart = 1;
                                this.offsetDate = Data.ValDateTime(aBufferB[0] + " " + aBufferB[1], true, this.cultureCode);
                                this.timePortion = aBufferB[1];
                                if (aBufferB.Length >= 3 &&
                                    (aBufferB[2].ToLower().Trim().Equals("pm") ||
                                    aBufferB[2].ToLower().Trim().Equals("am")))
                                {
                                    if (Data.IsDate(aBufferB[0] + " " + aBufferB[1] + " " + aBufferB[2],true, this.cultureCode) == true)
                                    {
                                        qualifierListStart = 2;
                                        this.timePortion = aBufferB[1] + " " + aBufferB[2];
                                        this.offsetDate = Data.ValDateTime(aBufferB[0] + " " + aBufferB[1] + " " + aBufferB[2],true, this.cultureCode);
                                        isValid = false;
                                    }
                                }
                                else
                                {
                                    isValid = false;
                                }
                            }
                            else if (aBufferB[0].Contains(":") == true && // Added to address leading spaces in date syntax ".. $Data.dte 14:00:00" when $Data.dte is empty.
                                !aBufferB[0].Contains("-") && // add to address date syntax -14:00:00
                                !aBufferB[0].Contains("/") && // added to address {Property.dataMode} / {%Tplt.FileModified_DTE}
                                Data.IsTime(aBufferB[0], false, this.cultureCode) == true)
                            {
                                // A first token that is a bare time becomes the time portion, and
                                // qualifiers start at the second token.
                                this.timePortion = aBufferB[0];
                                isValid = false;
                            }
                        }
                    }
                    else if(aBufferB.Length >= 1 && 
                        Data.IsDate(aBufferB[0],true, this.cultureCode) == true)
                    {
                        // Without a colon, a leading date token is enough: it becomes the base,
                        // and the remaining tokens are read as qualifiers.
                        isValid = false;
                        qualifierListStart = 0;
                        this.offsetDate = Data.ValDateTime(aBufferB[0],true, this.cultureCode);
                    }
                    if (isValid == true)
                    {
                        // An unresolved placeholder of the form {@...}, {%...} or {Field.... fails
                        // with errorMessage holding the raw buffer rather than a sentence.
                        if (dateSyntaxBuffer.Contains("{@") == true &&
                            dateSyntaxBuffer.Contains("}") == true)
                        {
                            errorMessage = dateSyntaxBuffer;
                        }
                        else if (dateSyntaxBuffer.Contains("{%") == true &&
                            dateSyntaxBuffer.Contains("}") == true)
                        {
                            errorMessage = dateSyntaxBuffer;
                        }
                        else if (dateSyntaxBuffer.StartsWith("{Field."))
                        {
                            errorMessage = dateSyntaxBuffer;
                        }
                        else
                        {
                            // Range syntax 'a..b' is accepted when each side is a DATE expression
                            // or a date. Only the first side sets anything. A fixed first date
                            // becomes an absolute result with its time text. A DATE first side
                            // returns as relative with its qualifiers unread, so Calculate yields
                            // the base date.
                            if (dateSyntaxBuffer.Contains("..") == true)
                            {
                                string buffer1 = Strings.MidZ(dateSyntaxBuffer, 0, dateSyntaxBuffer.IndexOf("..")).Trim();
                                string buffer2 = Strings.MidZ(dateSyntaxBuffer, dateSyntaxBuffer.IndexOf("..") + 2, 100).Trim();
                                if (this._isRelativeDate(buffer1) == true ||
                                    Data.IsDate(buffer1,false) == true)
                                {
                                    if (this._isRelativeDate(buffer2) == true ||
                                            Data.IsDate(buffer2,false) == true)
                                    {
                                        if (Data.IsDate(buffer1,false) == true)
                                        {
                                            this.isRelativeDate = false;
                                            this.result = Data.ValDateTime(buffer1, true, this.cultureCode);
                                            if (this.result.Hour != 0 || this.result.Minute != 0 || this.result.Second != 0)
                                            {
                                                if (this.result.Second == 0)
                                                {
                                                    this.timePortion = String.Format("{0:HH:mm}", this.result);
                                                }
                                                else
                                                {
                                                    this.timePortion = String.Format("{0:HH:mm:ss}", this.result);
                                                }
                                            }
                                        }
                                        return true;
                                    }
                                }
                            }
                            // Anything else, including a range whose sides fail those tests, is
                            // rejected with the whole buffer quoted.
                            errorMessage = "Invalid date or relative date syntax " + dateSyntaxBuffer;
                        }
                        return false;
                    }
                }
                int startPos = 0;
                if (qualifierListStart > -1)
                {
                    startPos = qualifierListStart + 1;
                }
                // Qualifiers are read left to right. Numeric offsets of the same unit add up, so
                // '1d 2d' gives 3 days, and for snap codes the last one of each kind wins.
                for (int i = startPos; i < aBufferB.Length; i++)
                {
                    string element = aBufferB[i];
                    string aChar = "";
                    // DATE tokens and empty tokens in the qualifier list are skipped.
                    if (element.Length != 0 && element.Equals("DATE", StringComparison.CurrentCultureIgnoreCase) == false)
                    {
                        // Codes match case-insensitively after trimming. Tokens that are not a
                        // code, not 'now' and not led by a sign or digit fall through the default
                        // branch without an error.
                        switch (element.Trim().ToLower())
                        {
                            case "ows":
                                this.options = Options.WeekStart;
                                break;
                            case "owe":
                                this.options = Options.WeekEnd;
                                break;
                            case "oms":
                                this.options = Options.MonthStart;
                                break;
                            case "ome":
                                this.options = Options.MonthEnd;
                                break;
                            case "oqs":
                                this.options = Options.QuarterStart;
                                break;
                            case "oqe":
                                this.options = Options.QuarterEnd;
                                break;
                            case "oys":
                                this.options = Options.YearStart;
                                break;
                            case "oye":
                                this.options = Options.YearEnd;
                                break;
                            case "ofs":
                                this.options = Options.YearFinStart;
                                break;
                            case "ofe":
                                this.options = Options.YearFinEnd;
                                break;
                            case "aws":
                                this.options = Options.WeekStartAfter;
                                break;
                            case "awe":
                                this.options = Options.WeekEndAfter;
                                break;
                            case "ams":
                                this.options = Options.MonthStartAfter;
                                break;
                            case "ame":
                                this.options = Options.MonthEndAfter;
                                break;
                            case "aqs":
                                this.options = Options.QuarterStartAfter;
                                break;
                            case "aqe":
                                this.options = Options.QuarterEndAfter;
                                break;
                            case "ays":
                                this.options = Options.YearStartAfter;
                                break;
                            case "aye":
                                this.options = Options.YearEndAfter;
                                break;
                            case "afs":
                                this.options = Options.YearFinStartAfter;
                                break;
                            case "afe":
                                this.options = Options.YearFinEndAfter;
                                break;
                            case "ohrs":
                                this.optionsTime = OptionsTime.HourStart;
                                break;
                            case "ohre":
                                this.optionsTime = OptionsTime.HourEnd;
                                break;
                            case "ahrs":
                                this.optionsTime = OptionsTime.HourStartAfter;
                                break;
                            case "ahre":
                                this.optionsTime = OptionsTime.HourEndAfter;
                                break;
                            case "ohqs":
                                this.optionsTime = OptionsTime.HourQuarterStart;
                                break;
                            case "ohqe":
                                this.optionsTime = OptionsTime.HourQuarterEnd;
                                break;
                            case "ahqs":
                                this.optionsTime = OptionsTime.HourQuarterStartAfter;
                                break;
                            case "ahqe":
                                this.optionsTime = OptionsTime.HourQuarterEndAfter;
                                break;
                            case "omns":
                                this.optionsTime = OptionsTime.MinuteStart;
                                break;
                            case "omne":
                                this.optionsTime = OptionsTime.MinuteEnd;
                                break;
                            case "amns":
                                this.optionsTime = OptionsTime.MinuteStartAfter;
                                break;
                            case "amne":
                                this.optionsTime = OptionsTime.MinuteEndAfter;
                                break;
                            case "omqs":
                                this.optionsTime = OptionsTime.MinuteQuarterStart;
                                break;
                            case "omqe":
                                this.optionsTime = OptionsTime.MinuteQuarterEnd;
                                break;
                            case "amqs":
                                this.optionsTime = OptionsTime.MinuteQuarterStartAfter;
                                break;
                            case "amqe":
                                this.optionsTime = OptionsTime.MinuteQuarterEndAfter;
                                break;
                            case "otds":
                                this.optionsTime = OptionsTime.DayStart;
                                break;
                            case "otde":
                                this.optionsTime = OptionsTime.DayEnd;
                                break;
                            case "atds":
                                this.optionsTime = OptionsTime.DayStartAfter;
                                break;
                            case "atde":
                                this.optionsTime = OptionsTime.DayEndAfter;
                                break;
                            default:
                                if (element.ToLower().Equals("now"))
                                {
                                    this.offsetNow = true;
                                }
                                else if ("+-0123456789".Contains(element.Substring(0, 1)) == true)
                                {
                                    // A lone sign or digit has no unit letter and is rejected.
                                    if (element.Length <= 1)
                                    {
                                        errorMessage = "Invalid relative date syntax '" + dateSyntaxBuffer + "' near " + element;
                                        return false;
                                    }
                                    // A digit-led token that holds a colon and is longer than
                                    // three characters, such as '14:00', is read as time text and
                                    // replaces any time taken from the head.
                                    if (element.Contains(":") == true && element.Length > 3)
                                    {
                                        // This is time - not date qualifier string
                                        this.timePortion = element;
                                    }
                                    else
                                    {
                                        // The last character is the unit, and every occurrence of
                                        // it is removed to leave the number: '-2w' gives unit 'w'
                                        // and number '-2', and '90i' gives 'i' and '90'.
                                        aChar = element.Substring(element.Length - 1, 1).ToLower();
                                        string buffer1 = element.Replace(aChar, "");
                                        if (Data.IsDecimal(buffer1) == false)
                                        {
                                            errorMessage = "Invalid relative date syntax '" + dateSyntaxBuffer + "' near " + element;
                                            return false;
                                        }
                                        // Minutes, hours, days and weeks keep the double value.
                                        // Months and years go through Data.ValInt because
                                        // AddMonths and AddYears take whole numbers. Any other
                                        // unit letter is rejected.
                                        Double value = Data.ValDouble(buffer1);
                                        switch (aChar)
                                        {
                                            case "i":
                                                this.offsetMinutes += value;
                                                break;
                                            case "h":
                                                this.offsetHours += value;
                                                break;
                                            case "d":
                                                this.offsetDays += value;
                                                break;
                                            case "w":
                                                this.offsetWeeks += value;
                                                break;
                                            case "m":
                                                this.offsetMonths += Data.ValInt(value);
                                                break;
                                            case "y":
                                                this.offsetYears += Data.ValInt(value);
                                                break;
                                            default:
                                                errorMessage = "Invalid relative date syntax '" + dateSyntaxBuffer + "' near " + element;
                                                return false;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                return true;
            }
            catch (Exception excp)
            {
                // An exception becomes a message made of the type's full name, this method's name
                // and the exception text. The fields keep whatever the parse had set so far, and
                // the method falls through to return false.
                errorMessage = this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + excp.Message;
            }
            return false;
        }
    }
}
