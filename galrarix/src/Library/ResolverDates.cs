/*
 * Resolves a small date syntax into a concrete DateTime: a base date or the word DATE, then signed
 * offsets such as 3d, -1m, 2h or 15i, the word now, and snap keywords. DeparseSyntax splits the
 * text into the public fields (offsets, options, optionsTime, timePortion, offsetNow, offsetDate,
 * isRelativeDate). Calculate applies those fields in a fixed order and leaves the answer in
 * result, and MakeBuffer writes the same fields back out as syntax text. Date snaps whose keyword
 * starts with o run before the day-to-year offsets, and those starting with a run after them; time
 * snaps wrap the minute and hour offsets in the same way. Every step reads and writes instance
 * fields, so one instance holds one expression at a time, and result or MakeBuffer reflect only
 * the latest parse.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Xml.Serialization;
using static galrarix.Library.ResolverDates;

namespace galrarix.Library {
	/// <summary>
	/// Holds the parsed state of one expression. DeparseSyntax fills the fields below, Calculate
	/// and MakeBuffer read them, and each new parse overwrites them.
	/// </summary>
	public class ResolverDates {
		/// <summary>
		/// Date snaps. Each plain value snaps the base date before the day, week, month and year
		/// offsets are added. Each After value snaps the date after those offsets. JSON writes the
		/// value names as strings.
		/// </summary>
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "galrarix.Library", TypeName = "ResolverDates.Options")]
		public enum Options {
			None,
			/// <summary>
			/// In the snap code a week runs from Monday to Sunday.
			/// </summary>
			WeekStart,
			WeekStartAfter,
			WeekEnd,
			WeekEndAfter,
			MonthStart,
			MonthStartAfter,
			MonthEnd,
			MonthEndAfter,
			QuarterStart,
			QuarterStartAfter,
			QuarterEnd,
			QuarterEndAfter,
			YearStart,
			YearStartAfter,
			YearEnd,
			YearEndAfter,
			/// <summary>
			/// The financial-year snaps reuse offsetMonths as the last month that still belongs to
			/// the previous year; see Calculate.
			/// </summary>
			YearFinStart,
			YearFinStartAfter,
			YearFinEnd,
			YearFinEndAfter
		}
		/// <summary>
		/// Time snaps. Plain values apply before the minute and hour offsets, and After values
		/// apply after them. Hour quarters are six-hour blocks and minute quarters are
		/// fifteen-minute blocks.
		/// </summary>
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "galrarix.Library", TypeName = "ResolverDates.OptionsTime")]
		public enum OptionsTime {
			None,
			HourStart,
			HourStartAfter,
			HourEnd,
			HourEndAfter,
			HourQuarterStart,
			HourQuarterStartAfter,
			HourQuarterEnd,
			HourQuarterEndAfter,
			MinuteStart,
			MinuteStartAfter,
			MinuteEnd,
			MinuteEndAfter,
			MinuteQuarterStart,
			MinuteQuarterStartAfter,
			MinuteQuarterEnd,
			MinuteQuarterEndAfter,
			DayStart,
			DayStartAfter,
			DayEnd,
			DayEndAfter
		}

		/// <summary>
		/// Minute offset from the i unit. Fractions are kept because AddMinutes takes a double.
		/// </summary>
		public double offsetMinutes = 0;
		public double offsetHours = 0;
		/// <summary>
		/// Set by the now keyword. Calculate then replaces the time of day with the current clock
		/// time.
		/// </summary>
		public bool offsetNow = false;
		/// <summary>
		/// Chooses the UTC clock over the local one in Calculate, DeparseSyntax and MakeBuffer. The
		/// four-argument string overload of Calculate sets it.
		/// </summary>
		public bool _useUtc = false;
		/// <summary>
		/// Days and weeks are doubles, so 1.5d adds 36 hours. Months and years are whole numbers.
		/// </summary>
		public double offsetDays = 0;
		public double offsetWeeks = 0;
		/// <summary>
		/// The financial-year snaps also read this field, as the last month that still counts
		/// toward the previous year.
		/// </summary>
		public int offsetMonths = 0;
		public int offsetYears = 0;
		public Options options = Options.None;
		public OptionsTime optionsTime = OptionsTime.None;
		/// <summary>
		/// Output of Calculate. For an absolute date, DeparseSyntax fills it directly.
		/// </summary>
		public DateTime result;
		/// <summary>
		/// False when DeparseSyntax found an absolute date. Calculate then returns result as parsed
		/// and applies no offsets.
		/// </summary>
		public bool isRelativeDate = false;
		/// <summary>
		/// Optional. When null, error texts fall back to fixed English messages.
		/// </summary>
		public Localization _localization;
		public string _languageCode = "";

		/// <summary>
		/// Maps a date snap to its syntax keyword wrapped in prefix and suffix, the inverse of the
		/// keyword switch in DeparseSyntax. None gives an empty string with no prefix, so
		/// MakeBuffer can always append the value.
		/// </summary>
		public static string OptionsKeywordGet(Options option, string prefix, string suffix) {
			switch (option) {
				case Options.None:
					return "";
				case Options.WeekStart:
					return prefix + "ows" + suffix;
				case Options.WeekStartAfter:
					return prefix + "aws" + suffix;
				case Options.WeekEnd:
					return prefix + "owe" + suffix;
				case Options.WeekEndAfter:
					return prefix + "awe" + suffix;

				case Options.MonthStart:
					return prefix + "oms" + suffix;
				case Options.MonthStartAfter:
					return prefix + "ams" + suffix;
				case Options.MonthEnd:
					return prefix + "ome" + suffix;
				case Options.MonthEndAfter:
					return prefix + "ame" + suffix;

				case Options.QuarterStart:
					return prefix + "oqs" + suffix;
				case Options.QuarterStartAfter:
					return prefix + "aqs" + suffix;
				case Options.QuarterEnd:
					return prefix + "oqe" + suffix;
				case Options.QuarterEndAfter:
					return prefix + "aqe" + suffix;

				case Options.YearStart:
					return prefix + "oys" + suffix;
				case Options.YearStartAfter:
					return prefix + "ays" + suffix;
				case Options.YearEnd:
					return prefix + "oye" + suffix;
				case Options.YearEndAfter:
					return prefix + "aye" + suffix;

				case Options.YearFinStart:
					return prefix + "ofs" + suffix;
				case Options.YearFinStartAfter:
					return prefix + "afs" + suffix;
				case Options.YearFinEnd:
					return prefix + "ofe" + suffix;
				case Options.YearFinEndAfter:
					return prefix + "afe" + suffix;
			}
			// Reached only for values outside the named members, such as a cast integer.
			return "";
		}
		/// <summary>
		/// The same mapping for time snaps. Every time keyword has four letters and every date
		/// keyword three, so the two sets never clash.
		/// </summary>
		public static string OptionsTimeKeywordGet(OptionsTime optionTime, string prefix, string suffix) {
			switch (optionTime) {
				case OptionsTime.None:
					return "";
				case OptionsTime.HourStart:
					return prefix + "ohrs" + suffix;
				case OptionsTime.HourStartAfter:
					return prefix + "ahrs" + suffix;
				case OptionsTime.HourEnd:
					return prefix + "ohre" + suffix;
				case OptionsTime.HourEndAfter:
					return prefix + "ahre" + suffix;
				case OptionsTime.HourQuarterStart:
					return prefix + "ohqs" + suffix;
				case OptionsTime.HourQuarterStartAfter:
					return prefix + "ahqs" + suffix;
				case OptionsTime.HourQuarterEnd:
					return prefix + "ohqe" + suffix;
				case OptionsTime.HourQuarterEndAfter:
					return prefix + "ahqe" + suffix;

				case OptionsTime.MinuteStart:
					return prefix + "omns" + suffix;
				case OptionsTime.MinuteStartAfter:
					return prefix + "amns" + suffix;
				case OptionsTime.MinuteEnd:
					return prefix + "omne" + suffix;
				case OptionsTime.MinuteEndAfter:
					return prefix + "amne" + suffix;
				case OptionsTime.MinuteQuarterStart:
					return prefix + "omqs" + suffix;
				case OptionsTime.MinuteQuarterStartAfter:
					return prefix + "amqs" + suffix;
				case OptionsTime.MinuteQuarterEnd:
					return prefix + "omqe" + suffix;
				case OptionsTime.MinuteQuarterEndAfter:
					return prefix + "amqe" + suffix;

				case OptionsTime.DayStart:
					return prefix + "otds" + suffix;
				case OptionsTime.DayStartAfter:
					return prefix + "atds" + suffix;
				case OptionsTime.DayEnd:
					return prefix + "otde" + suffix;
				case OptionsTime.DayEndAfter:
					return prefix + "atde" + suffix;
			}
			return "";
		}
		/// <summary>
		/// Base date the offsets start from. DeparseSyntax resets it to today or to the date
		/// written at the start of the text.
		/// </summary>
		public DateTime offsetDate = DateTime.Now;
		/// <summary>
		/// Time of day written in the expression, such as 14:30 or 2:30 pm. It is kept as text and
		/// Calculate reapplies it to the base date and to midnight snaps.
		/// </summary>
		public string timePortion = "";
		/// <summary>
		/// Empty after success. After a false return it holds the reason (localized or English) or
		/// the exception text.
		/// </summary>
		public string errorMessage = "";
		/// <summary>
		/// Culture passed to each Data parse and format call. Calculate stores it here so
		/// DeparseSyntax, which has no culture parameter, uses the same one.
		/// </summary>
		string cultureCode = "";

		public ResolverDates() {
		}
		/// <summary>
		/// The localization is used only to look up error texts by key in the given language.
		/// </summary>
		public ResolverDates(Localization localization, string languageCode) {
			_localization = localization;
			_languageCode = languageCode;
		}

		/// <summary>
		/// True when the text starts with DATE in any letter case, which marks a relative
		/// expression. Empty text gives false.
		/// </summary>
		public bool _isRelativeDate(string buffer) {
			if (buffer.Length == 0)
				return false;

			if (buffer.StartsWith("DATE", StringComparison.CurrentCultureIgnoreCase)) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Local clock; callers that do not name a culture or the time support get the defaults.
		/// </summary>
		public bool Calculate(string dateSyntaxBuffer, bool allowForTime = false, string cultureCode = "") {
			return Calculate(dateSyntaxBuffer, allowForTime, cultureCode, false);
		}
		/// <summary>
		/// Records the clock choice in _useUtc before calling the worker, because DeparseSyntax and
		/// MakeBuffer read that field rather than taking it as an argument.
		/// </summary>
		public bool Calculate(string dateSyntaxBuffer, bool allowForTime, string cultureCode, bool useUtc) {
			if (useUtc) {
				_useUtc = true;
				return Calculate(DateTime.UtcNow, dateSyntaxBuffer, allowForTime, cultureCode);
			} else {
				_useUtc = false;
				return Calculate(DateTime.Now, dateSyntaxBuffer, allowForTime, cultureCode);
			}
		}
		/// <summary>
		/// Worker overload. It parses dateSyntaxBuffer into the fields, then builds result step by
		/// step. It returns false with errorMessage set on bad syntax or on any exception.
		/// </summary>
		public bool Calculate(DateTime today, string dateSyntaxBuffer, bool allowForTime, string cultureCode) {
			errorMessage = "";
			try {
				this.cultureCode = cultureCode;
				// With time allowed, the base keeps its clock time. Otherwise it passes through
				// Data.ValDate with the culture.
				if (allowForTime)
					offsetDate = today;
				else
					offsetDate = Data.ValDate(today, false, this.cultureCode);

				// Phrases joined by & are chained, and each phrase after the first starts from the
				// previous phrase's result. For example, DATE oms & DATE 1m resolves the month
				// start first, puts that formatted date in place of DATE in the second phrase, and
				// then adds a month. The last phrase leaves its values in result and in the
				// fields.
				if (dateSyntaxBuffer.Contains("&")) {
					string[] phrases = dateSyntaxBuffer.Split('&');
					string lastDate = "";
					for (int xr = 0; xr < phrases.Length; xr++) {
						string phrases_ = phrases[xr].Trim();
						if (phrases_.Length == 0)
							continue;

						if (lastDate.Length > 0) {
							// Only the upper-case word DATE is replaced. Otherwise the previous
							// date is put in front, so 3d becomes the previous date followed by
							// 3d.
							if (phrases_.Contains("DATE")) {
								phrases_ = phrases_.Replace("DATE", lastDate);
							} else {
								phrases_ = lastDate + " " + phrases_;
							}
						}
						// A failing phrase stops the chain and keeps that phrase's errorMessage.
						if (Calculate(today, phrases_, allowForTime, cultureCode)) {
							// The formatted result becomes the leading date of the next phrase.
							lastDate = Strings.FormatObjectDate(result);
						} else {
							return false;
						}
					}
					return true;
				}

				// DeparseSyntax resets the offsets, options, timePortion and offsetDate, so the
				// base date it chooses replaces the one set above.
				if (!DeparseSyntax(dateSyntaxBuffer, out errorMessage)) {
					return false;
				}
				// DeparseSyntax has already placed an absolute date in result.
				if (!isRelativeDate)
					return true;

				result = offsetDate;

				// Reapplies the written time to the base date. The date is formatted as
				// yyyy-MM-dd, joined with timePortion and parsed again. A time that does not parse
				// leaves result unchanged.
				if (timePortion.Length > 0) {
					string syntax = string.Format("{0:yyyy-MM-dd}", Data.ValDate(result, false, this.cultureCode)) + " " + timePortion;
					if (Data.IsDate(syntax, false, this.cultureCode)) {
						result = Data.ValDateTime(syntax, false, this.cultureCode);
					}
				}
				// The sentinel stays in dateTime for None and for every After option, which tells
				// the checks below that no before-offset snap ran.
				DateTime dateTime = new DateTime(2300, 01, 02);   // magic number as this will never be hit

				int daysOffset, year;
				DateTime newDate;
				switch (options) {
					// Snaps back to Monday: Monday subtracts 0 days and Sunday subtracts 6.
					// AddDays keeps the time of day.
					case Options.WeekStart:
						daysOffset = 0;
						switch (result.DayOfWeek) {
							case DayOfWeek.Monday:
								daysOffset = 0;
								break;
							case DayOfWeek.Tuesday:
								daysOffset = 1;
								break;
							case DayOfWeek.Wednesday:
								daysOffset = 2;
								break;
							case DayOfWeek.Thursday:
								daysOffset = 3;
								break;
							case DayOfWeek.Friday:
								daysOffset = 4;
								break;
							case DayOfWeek.Saturday:
								daysOffset = 5;
								break;
							case DayOfWeek.Sunday:
								daysOffset = 6;
								break;
						}
						dateTime = result.AddDays(-daysOffset);
						break;
					// Snaps forward to Sunday: Monday adds 6 days and Sunday adds 0.
					case Options.WeekEnd:
						daysOffset = 0;
						switch (result.DayOfWeek) {
							case DayOfWeek.Monday:
								daysOffset = 6;
								break;
							case DayOfWeek.Tuesday:
								daysOffset = 5;
								break;
							case DayOfWeek.Wednesday:
								daysOffset = 4;
								break;
							case DayOfWeek.Thursday:
								daysOffset = 3;
								break;
							case DayOfWeek.Friday:
								daysOffset = 2;
								break;
							case DayOfWeek.Saturday:
								daysOffset = 1;
								break;
							case DayOfWeek.Sunday:
								daysOffset = 0;
								break;
						}
						dateTime = result.AddDays(daysOffset);
						break;
					case Options.MonthStart:
						dateTime = new DateTime(result.Year, result.Month, 1);
						break;
					// The first of the month, plus one month, minus one day gives the last day for
					// any month length. February 2024 gives 2024-02-29.
					case Options.MonthEnd:
						newDate = new DateTime(result.Year, result.Month, 1);
						newDate = newDate.AddMonths(1);
						dateTime = newDate.AddDays(-1);
						break;
					// Calendar quarters start in January, April, July and October, so May snaps to
					// April 1.
					case Options.QuarterStart:
						if (result.Month <= 3) {
							dateTime = new DateTime(result.Year, 1, 1);
						} else if (result.Month >= 4 && result.Month <= 6) {
							dateTime = new DateTime(result.Year, 4, 1);
						} else if (result.Month >= 7 && result.Month <= 9) {
							dateTime = new DateTime(result.Year, 7, 1);
						} else if (result.Month >= 10) {
							dateTime = new DateTime(result.Year, 10, 1);
						}
						break;
					// Takes the day before the next quarter starts: February gives March 31 and
					// August gives September 30.
					case Options.QuarterEnd:
						if (result.Month <= 3) {
							newDate = new DateTime(result.Year, 4, 1);
							dateTime = newDate.AddDays(-1);
						} else if (result.Month >= 4 && result.Month <= 6) {
							newDate = new DateTime(result.Year, 7, 1);
							dateTime = newDate.AddDays(-1);
						} else if (result.Month >= 7 && result.Month <= 9) {
							newDate = new DateTime(result.Year, 10, 1);
							dateTime = newDate.AddDays(-1);
						} else if (result.Month >= 10) {
							dateTime = new DateTime(result.Year, 12, 31);
						}
						break;
					case Options.YearStart:
						dateTime = new DateTime(result.Year, 1, 1);
						break;
					case Options.YearEnd:
						dateTime = new DateTime(result.Year, 12, 31);
						break;
					// Financial year: when the month is at or before offsetMonths, the date
					// belongs to the previous year. The month offset added later then moves
					// January 1 to the financial start. With 6m in March 2024 this gives
					// 2023-01-01, then 2023-07-01. In August 2024 it gives 2024-07-01.
					case Options.YearFinStart:
						if (result.Month <= offsetMonths) {
							dateTime = new DateTime(result.Year - 1, 1, 1);
						} else {
							dateTime = new DateTime(result.Year, 1, 1);
						}
						break;
					// Same rule for the end. With 6m in March 2024 this gives 2023-12-31, then
					// adding six months gives 2024-06-30.
					case Options.YearFinEnd:
						if (result.Month <= offsetMonths) {
							dateTime = new DateTime(result.Year - 1, 12, 31);
						} else {
							dateTime = new DateTime(result.Year, 12, 31);
						}
						break;
				}
				// Snaps built with new DateTime are at midnight, so the written time is applied to
				// them again. Week snaps keep result's clock time through AddDays and skip this
				// step when that time is not midnight.
				if (options != Options.None && dateTime.Equals(new DateTime(2300, 01, 02)) == false && timePortion.Length > 0) {
					if (dateTime.Hour == 0 && dateTime.Minute == 0 && dateTime.Second == 0) {
						string syntax = string.Format("{0:yyyy-MM-dd}", Data.ValDate(dateTime, false, this.cultureCode)) + " " + timePortion;
						if (Data.IsDate(syntax, false, this.cultureCode)) {
							dateTime = Data.ValDateTime(syntax, false, this.cultureCode);
						}
					}
				}

				// A before-offset snap replaces result. None and the After options leave the
				// sentinel and skip this step.
				if (options != Options.None && dateTime.Equals(new DateTime(2300, 01, 02)) == false) {
					dateTime.AddHours(result.Hour);
					dateTime.AddMinutes(result.Minute);
					dateTime.AddSeconds(result.Second);
					dateTime.AddMilliseconds(result.Millisecond);
					result = dateTime;
				}

				// Offsets apply from the smallest unit up: days, weeks, months, then years.
				// AddMonths clamps to the end of the month, so January 31 plus 1m gives the last
				// day of February.
				if (offsetDays != 0) {
					result = result.AddDays(offsetDays);
				}
				if (offsetWeeks != 0) {
					result = result.AddDays(offsetWeeks * 7);
				}
				if (offsetMonths != 0) {
					result = result.AddMonths(offsetMonths);
				}
				if (offsetYears != 0) {
					result = result.AddYears(offsetYears);
				}

				// After transpositions
				int daysOffset_;
				// These After snaps follow the rules of the before snaps but act on the offset
				// date. In April, DATE -1m ame gives March 31, while DATE -1m ome snaps to April
				// 30 first and then gives March 30.
				switch (options) {
					case Options.WeekStartAfter:
						daysOffset_ = 0;
						switch (result.DayOfWeek) {
							case DayOfWeek.Monday:
								daysOffset_ = 0;
								break;
							case DayOfWeek.Tuesday:
								daysOffset_ = 1;
								break;
							case DayOfWeek.Wednesday:
								daysOffset_ = 2;
								break;
							case DayOfWeek.Thursday:
								daysOffset_ = 3;
								break;
							case DayOfWeek.Friday:
								daysOffset_ = 4;
								break;
							case DayOfWeek.Saturday:
								daysOffset_ = 5;
								break;
							case DayOfWeek.Sunday:
								daysOffset_ = 6;
								break;
						}
						result = result.AddDays(-daysOffset_);
						break;
					case Options.WeekEndAfter:
						daysOffset_ = 0;
						switch (result.DayOfWeek) {
							case DayOfWeek.Monday:
								daysOffset_ = 6;
								break;
							case DayOfWeek.Tuesday:
								daysOffset_ = 5;
								break;
							case DayOfWeek.Wednesday:
								daysOffset_ = 4;
								break;
							case DayOfWeek.Thursday:
								daysOffset_ = 3;
								break;
							case DayOfWeek.Friday:
								daysOffset_ = 2;
								break;
							case DayOfWeek.Saturday:
								daysOffset_ = 1;
								break;
							case DayOfWeek.Sunday:
								daysOffset_ = 0;
								break;
						}
						result = result.AddDays(daysOffset_);
						break;
					case Options.MonthStartAfter:
						result = new DateTime(result.Year, result.Month, 1);
						break;
					case Options.MonthEndAfter:
						newDate = new DateTime(result.Year, result.Month, 1);
						newDate = newDate.AddMonths(1);
						result = newDate.AddDays(-1);
						break;
					case Options.QuarterStartAfter:
						if (result.Month <= 3) {
							result = new DateTime(result.Year, 1, 1);
						} else if (result.Month >= 4 && result.Month <= 6) {
							result = new DateTime(result.Year, 4, 1);
						} else if (result.Month >= 7 && result.Month <= 9) {
							result = new DateTime(result.Year, 7, 1);
						} else if (result.Month >= 10) {
							result = new DateTime(result.Year, 10, 1);
						}
						break;
					case Options.QuarterEndAfter:
						if (result.Month <= 3) {
							newDate = new DateTime(result.Year, 4, 1);
							result = newDate.AddDays(-1);
						} else if (result.Month >= 4 && result.Month <= 6) {
							newDate = new DateTime(result.Year, 7, 1);
							result = newDate.AddDays(-1);
						} else if (result.Month >= 7 && result.Month <= 9) {
							newDate = new DateTime(result.Year, 10, 1);
							result = newDate.AddDays(-1);
						} else if (result.Month >= 10) {
							result = new DateTime(result.Year, 12, 31);
						}
						break;
					case Options.YearStartAfter:
						result = new DateTime(result.Year, 1, 1);
						break;
					case Options.YearEndAfter:
						result = new DateTime(result.Year, 12, 31);
						break;
					// Uses offsetMonths as the before case does, but the month tested is the one
					// after the offsets were already added.
					case Options.YearFinStartAfter:
						if (result.Month <= offsetMonths) {
							result = new DateTime(result.Year - 1, 1, 1);
						} else {
							result = new DateTime(result.Year, 1, 1);
						}
						break;
					case Options.YearFinEndAfter:
						if (result.Month <= offsetMonths) {
							result = new DateTime(result.Year - 1, 12, 31);
						} else {
							result = new DateTime(result.Year, 12, 31);
						}
						break;
					default:
						break;
				}
				// Keeps the resolved date but takes the current time of day from the UTC or local
				// clock, as _useUtc says. The HH:mm:ss format drops fractions of a second.
				if (offsetNow) {
					if (_useUtc) {
						DateTime timeNow = DateTime.UtcNow;
						result = Data.ValDateTime(result.ToString("yyyy-MM-dd") + " " + timeNow.ToString("HH:mm:ss"));
					} else {
						DateTime timeNow = DateTime.Now;
						result = Data.ValDateTime(result.ToString("yyyy-MM-dd") + " " + timeNow.ToString("HH:mm:ss"));
					}
				}
				// Time snaps that run before the minute and hour offsets. Hour-quarter blocks
				// start at 00, 06, 12 and 18 o'clock, so 14:20 snaps to 12:00:00 or 17:59:59. End
				// values stop at second 59 with no milliseconds.
				switch (optionsTime) {
					case OptionsTime.HourStart:
						result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 0, 0);
						break;
					case OptionsTime.HourEnd:
						result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 59, 59);
						break;
					case OptionsTime.HourQuarterStart:
						if (result.Hour < 6) {
							result = new DateTime(result.Year, result.Month, result.Day, 00, 0, 0);
						} else if (result.Hour < 12) {
							result = new DateTime(result.Year, result.Month, result.Day, 06, 0, 0);
						} else if (result.Hour < 18) {
							result = new DateTime(result.Year, result.Month, result.Day, 12, 0, 0);
						} else {
							result = new DateTime(result.Year, result.Month, result.Day, 18, 0, 0);
						}
						break;
					case OptionsTime.HourQuarterEnd:
						if (result.Hour < 6) {
							result = new DateTime(result.Year, result.Month, result.Day, 05, 59, 59);
						} else if (result.Hour < 12) {
							result = new DateTime(result.Year, result.Month, result.Day, 11, 59, 59);
						} else if (result.Hour < 18) {
							result = new DateTime(result.Year, result.Month, result.Day, 17, 59, 59);
						} else {
							result = new DateTime(result.Year, result.Month, result.Day, 23, 59, 59);
						}
						break;
					case OptionsTime.MinuteStart:
						result = new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, 0);
						break;
					case OptionsTime.MinuteEnd:
						result = new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, 59);
						break;
					// Fifteen-minute blocks: minute 37 snaps to :30:00 or :44:59.
					case OptionsTime.MinuteQuarterStart:
						if (result.Minute < 15) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 0, 0);
						} else if (result.Minute < 30) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 15, 0);
						} else if (result.Minute < 45) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 30, 0);
						} else {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 45, 0);
						}
						break;
					case OptionsTime.MinuteQuarterEnd:
						if (result.Minute < 15) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 14, 59);
						} else if (result.Minute < 30) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 29, 59);
						} else if (result.Minute < 45) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 44, 59);
						} else {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 59, 59);
						}
						break;

					case OptionsTime.DayStart:
						result = new DateTime(result.Year, result.Month, result.Day, 0, 0, 0);
						break;
					case OptionsTime.DayEnd:
						result = new DateTime(result.Year, result.Month, result.Day, 23, 59, 59);
						break;
				}
				// Minutes are added first, then hours. Both take doubles, so 0.5h adds 30 minutes.
				if (offsetMinutes != 0) {
					result = result.AddMinutes(offsetMinutes);
				}
				if (offsetHours != 0) {
					result = result.AddHours(offsetHours);
				}
				// Time snaps that run after the offsets. For DATE 10:40 90i ahrs, 90 minutes give
				// 12:10, which snaps to 12:00:00. DATE 10:40 ohrs 90i snaps to 10:00 first and
				// ends at 11:30.
				switch (optionsTime) {
					case OptionsTime.HourStartAfter:
						result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 0, 0);
						break;
					case OptionsTime.HourEndAfter:
						result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 59, 59);
						break;
					case OptionsTime.HourQuarterStartAfter:
						if (result.Hour < 6) {
							result = new DateTime(result.Year, result.Month, result.Day, 00, 0, 0);
						} else if (result.Hour < 12) {
							result = new DateTime(result.Year, result.Month, result.Day, 06, 0, 0);
						} else if (result.Hour < 18) {
							result = new DateTime(result.Year, result.Month, result.Day, 12, 0, 0);
						} else {
							result = new DateTime(result.Year, result.Month, result.Day, 18, 0, 0);
						}
						break;
					case OptionsTime.HourQuarterEndAfter:
						if (result.Hour < 6) {
							result = new DateTime(result.Year, result.Month, result.Day, 05, 59, 59);
						} else if (result.Hour < 12) {
							result = new DateTime(result.Year, result.Month, result.Day, 11, 59, 59);
						} else if (result.Hour < 18) {
							result = new DateTime(result.Year, result.Month, result.Day, 17, 59, 59);
						} else {
							result = new DateTime(result.Year, result.Month, result.Day, 23, 59, 59);
						}
						break;
					case OptionsTime.MinuteStartAfter:
						result = new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, 0);
						break;
					case OptionsTime.MinuteEndAfter:
						result = new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, 59);
						break;
					case OptionsTime.MinuteQuarterStartAfter:
						if (result.Minute < 15) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 0, 0);
						} else if (result.Minute < 30) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 15, 0);
						} else if (result.Minute < 45) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 30, 0);
						} else {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 45, 0);
						}
						break;
					case OptionsTime.MinuteQuarterEndAfter:
						if (result.Minute < 15) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 14, 59);
						} else if (result.Minute < 30) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 29, 59);
						} else if (result.Minute < 45) {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 44, 59);
						} else {
							result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 59, 59);
						}
						break;
					case OptionsTime.DayStartAfter:
						result = new DateTime(result.Year, result.Month, result.Day, 0, 0, 0);
						break;
					case OptionsTime.DayEndAfter:
						result = new DateTime(result.Year, result.Month, result.Day, 23, 59, 59);
						break;
				}
				// Without time support, the final value passes through Data.ValDate, as the base
				// did.
				if (!allowForTime)
					result = Data.ValDate(result, false, this.cultureCode);


				return true;
			} catch (Exception eRtn) {
				errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + eRtn.Message;
				errorMessage += "\r\n" + dateSyntaxBuffer;
			}
			return false;
		}
		/// <summary>
		/// Rebuilds syntax text from the current fields, the reverse of DeparseSyntax. Offsets are
		/// written in the order y, m, w, d, h, i, followed by now and the keywords. For example,
		/// offsetMonths -1 with MonthStart gives DATE -1m oms.
		/// </summary>
		public string MakeBuffer() {
			string syntaxBuffer = "";

			// Compared below with offsetDate to choose between DATE and an explicit date.
			DateTime why = DateTime.Now;
			if (_useUtc)
				why = DateTime.UtcNow;

			// A base date that differs from today is written as an absolute date. With no offsets,
			// no date or time option and no "now" it is returned alone, keeping its time if one was parsed.
			if (Data.DateCompareTo(offsetDate, why) != 0) {
				if (offsetYears == 0 && offsetMonths == 0 && offsetWeeks == 0 && offsetDays == 0 && offsetHours == 0 && offsetMinutes == 0 && options == 0 && optionsTime == OptionsTime.None && !offsetNow) {
					if (timePortion.Trim().Length > 0) {
						return string.Format("{0:yyyy-MM-dd}", offsetDate) + " " + timePortion.Trim();
					}
					return string.Format("{0:yyyy-MM-dd}", offsetDate);
				}
				if (timePortion.Trim().Length > 0) {
					syntaxBuffer = string.Format("{0:yyyy-MM-dd}", offsetDate) + " " + timePortion.Trim();
				} else {
					syntaxBuffer = string.Format("{0:yyyy-MM-dd}", offsetDate);
				}
			} else {
				// When now is set, the written time is left out, because Calculate replaces the
				// time of day with the clock time in that case.
				if (timePortion.Trim().Length > 0) {
					if (offsetNow) {
						syntaxBuffer = "DATE";
					} else {
						syntaxBuffer = "DATE " + timePortion.Trim();
					}
				} else {
					syntaxBuffer = "DATE";
				}
			}
			// Zero offsets are left out, so an expression with no offsets writes only its base and
			// keywords.
			if (offsetYears != 0) {
				syntaxBuffer += " " + offsetYears.ToString() + "y";
			}
			if (offsetMonths != 0) {
				syntaxBuffer += " " + offsetMonths.ToString() + "m";
			}
			if (offsetWeeks != 0) {
				syntaxBuffer += " " + offsetWeeks.ToString() + "w";
			}
			if (offsetDays != 0) {
				syntaxBuffer += " " + offsetDays.ToString() + "d";
			}
			if (offsetHours != 0) {
				syntaxBuffer += " " + offsetHours.ToString() + "h";
			}
			if (offsetMinutes != 0) {
				syntaxBuffer += " " + offsetMinutes.ToString() + "i";
			}
			if (offsetNow)
				syntaxBuffer += " now";

			// None values add nothing. Other values add a space and their keyword.
			syntaxBuffer += OptionsKeywordGet(options, " ", "");
			syntaxBuffer += OptionsTimeKeywordGet(optionsTime, " ", "");
			return syntaxBuffer;
		}
		/// <summary>
		/// Parses the text into the fields. It computes result only for absolute dates, the GMT
		/// form and an absolute range start. Every offset is zeroed first, so no value carries over
		/// from an earlier parse.
		/// </summary>
		public bool DeparseSyntax(string dateSyntaxBuffer, out string errorMessage) {
			try {
				errorMessage = "";
				offsetMinutes = 0;
				offsetHours = 0;
				offsetDays = 0;
				offsetWeeks = 0;
				offsetMonths = 0;
				offsetYears = 0;

				// A date followed by a parenthesised GMT+ part is split at the first ')'. The part
				// up to it is parsed as the date, and up to 100 characters after it are kept as a
				// relative tail. With no tail the date is absolute. Otherwise the tail is parsed
				// again behind that date, written out by Strings.FormatObject.
				if (dateSyntaxBuffer.Contains("GMT+") && dateSyntaxBuffer.Contains("(") && dateSyntaxBuffer.Contains(")")) {
					string gmtPreDate = Strings.MidZ(dateSyntaxBuffer, 0, dateSyntaxBuffer.IndexOf(')') + 1);
					string gmtPostDate = Strings.MidZ(dateSyntaxBuffer, dateSyntaxBuffer.IndexOf(')') + 1, 100).Trim();
					result = Data.ValDateTime(gmtPreDate, false, cultureCode);
					if (gmtPostDate.Length == 0) {
						isRelativeDate = false;
						options = Options.None;
						optionsTime = OptionsTime.None;
						timePortion = "";
						offsetNow = false;
						offsetDate = Data.ValDate(result, false, cultureCode);
						return true;
					}
					dateSyntaxBuffer = Strings.FormatObject(result) + " " + gmtPostDate;
				}

				// The default base is today from the clock that _useUtc selects. Later branches
				// override it when the text starts with a date.
				if (_useUtc)
					offsetDate = Data.ValDate(DateTime.UtcNow, false, cultureCode);
				else
					offsetDate = Data.ValDate(DateTime.Now, false, cultureCode);

				options = Options.None;
				optionsTime = OptionsTime.None;
				timePortion = "";
				offsetNow = false;

				// When the whole text parses as a date, it is absolute. A time other than midnight
				// is kept in timePortion as HH:mm, or as HH:mm:ss when seconds are set, so
				// 2024-05-01 14:30:00 gives 14:30.
				if (Data.IsDate(dateSyntaxBuffer, true, cultureCode)) {
					isRelativeDate = false;
					result = Data.ValDateTime(dateSyntaxBuffer, true, cultureCode);
					offsetDate = Data.ValDate(result, false, cultureCode);
					if (result.Hour != 0 || result.Minute != 0 || result.Second != 0) {
						if (result.Second == 0) {
							timePortion = string.Format("{0:HH:mm}", result);
						} else {
							timePortion = string.Format("{0:HH:mm:ss}", result);
						}
					}
					return true;   // absolute date
				} else {
					isRelativeDate = true;
					// Blank relative text succeeds with no offsets, which Calculate resolves to
					// today.
					if (dateSyntaxBuffer.Trim().Length == 0) {
						return true;
					}
				}

				char[] splitter = { ' ' };
				string[] syntaxSplit = dateSyntaxBuffer.Trim().Split(splitter, StringSplitOptions.RemoveEmptyEntries);
				// Index of the last token consumed as base date or time. Keyword parsing starts
				// after it, or at token 0 while it stays -1.
				int offset = -1;

				// DATE form: the second token counts as a time when it parses after a fixed sample
				// date. A following am or pm joins it if the combination still parses, and offset
				// moves to 1 or 2 accordingly.
				if (_isRelativeDate(dateSyntaxBuffer)) {
					offset = 0;
					if (dateSyntaxBuffer.Contains(":") && syntaxSplit.Length >= 2 && Data.IsDate("2009-05-23 " + syntaxSplit[1], true, cultureCode)) {
						offset = 1;
						timePortion = syntaxSplit[1];

						if (syntaxSplit.Length >= 3 && (syntaxSplit[2].ToLower().Trim().Equals("pm") || syntaxSplit[2].ToLower().Trim().Equals("am"))) {
							if (Data.IsDate("2009-05-23 " + syntaxSplit[1] + " " + syntaxSplit[2], true, cultureCode)) {
								offset = 2;
								timePortion = syntaxSplit[1] + " " + syntaxSplit[2];
							}
						}
					}
				} else {
					// Text that the query filter reads with an operator other than Equal is
					// accepted without further parsing. isRelativeDate stays true and all offsets
					// stay zero.
					galrarix.Query.Command.FilterOperator filterOperator = galrarix.Query.Library.Filter.GetOperator(dateSyntaxBuffer);
					if (filterOperator != galrarix.Query.Command.FilterOperator.Equal) {
						return true;
					}

					// doCheck stays true until a leading date or time is recognised. If it is
					// still true, the text is an error or one of the special forms below.
					bool doCheck = true;
					// With a colon, the first one, two or three tokens may form a date-time. The
					// longest form that parses sets offsetDate, timePortion and offset.
					if (dateSyntaxBuffer.Contains(":") && !dateSyntaxBuffer.StartsWith("{Field.")) {
						if (syntaxSplit.Length > 1 && Data.IsDate(syntaxSplit[0], true, cultureCode)) {
							offset = 0;
							offsetDate = Data.ValDateTime(syntaxSplit[0], true, cultureCode);

							if (syntaxSplit.Length >= 2 && Data.IsDate(syntaxSplit[0] + " " + syntaxSplit[1], true, cultureCode)) {
								offset = 1;
								offsetDate = Data.ValDateTime(syntaxSplit[0] + " " + syntaxSplit[1], true, cultureCode);
								timePortion = syntaxSplit[1];

								if (syntaxSplit.Length >= 3) {
									if (syntaxSplit[2].ToLower().Trim().Equals("pm") || syntaxSplit[2].ToLower().Trim().Equals("am")) {
										if (Data.IsDate(syntaxSplit[0] + " " + syntaxSplit[1] + " " + syntaxSplit[2], true, cultureCode)) {
											offset = 2;
											timePortion = syntaxSplit[1] + " " + syntaxSplit[2];
											offsetDate = Data.ValDateTime(syntaxSplit[0] + " " + syntaxSplit[1] + " " + syntaxSplit[2], true, cultureCode);
											doCheck = false;
										}
									} else {
										doCheck = false;  // there is no error, just not a match
									}
								} else {
									doCheck = false;  // there is no error, just not a match
								}
							} else if (syntaxSplit[0].Contains(":") && !syntaxSplit[0].Contains("-") && !syntaxSplit[0].Contains("/") && Data.IsTime(syntaxSplit[0],false,cultureCode)) {
								timePortion = syntaxSplit[0];
								doCheck = false;
							}
						}
					} else if (syntaxSplit.Length >= 1 && Data.IsDate(syntaxSplit[0], true, cultureCode)) {
						doCheck = false;
						offset = 0;
						offsetDate = Data.ValDateTime(syntaxSplit[0], true, cultureCode);
					}

					if (doCheck) {
						// Placeholder forms in braces and {Field. references fail with the text
						// itself as errorMessage rather than an error sentence.
						if (dateSyntaxBuffer.Contains("{@") && dateSyntaxBuffer.Contains("}")) {
							errorMessage = dateSyntaxBuffer;
						} else if (dateSyntaxBuffer.Contains("{%") && dateSyntaxBuffer.Contains("}")) {
							errorMessage = dateSyntaxBuffer;
						} else if (dateSyntaxBuffer.StartsWith("{Field.")) {
							errorMessage = dateSyntaxBuffer;
						} else {
							// A range a..b succeeds when each end is a DATE expression or a date.
							// An absolute start is stored in result with its time, as in the
							// absolute-date case.
							if (dateSyntaxBuffer.Contains("..")) {
								string rangeFrom = Strings.MidZ(dateSyntaxBuffer, 0, dateSyntaxBuffer.IndexOf("..")).Trim();
								string rangeTo = Strings.MidZ(dateSyntaxBuffer, dateSyntaxBuffer.IndexOf("..") + 2, 100).Trim();
								if ((_isRelativeDate(rangeFrom) || Data.IsDate(rangeFrom, false)) && (_isRelativeDate(rangeTo) || Data.IsDate(rangeTo, false))) {
									if (Data.IsDate(rangeFrom, false)) {
										isRelativeDate = false;
										result = Data.ValDateTime(rangeFrom, true, cultureCode);
										if (result.Hour != 0 || result.Minute != 0 || result.Second != 0) {
											if (result.Second == 0) {
												timePortion = string.Format("{0:HH:mm}", result);
											} else {
												timePortion = string.Format("{0:HH:mm:ss}", result);
											}
										}
									}
									return true;
								}
							}
							// Any other text is invalid syntax.
							if (_localization != null) {
								errorMessage = _localization.GetTextLang("DataInvalidOrRelativeSyntax", _languageCode) + " " + dateSyntaxBuffer;
							} else {
								errorMessage = "Invalid date or relative date syntax " + dateSyntaxBuffer;
							}
						}
						return false;
					}
				}

				int startIndex = 0;
				if (offset > -1) {
					startIndex = offset + 1;
				}
				// Tokens are read left to right. A later keyword of the same kind replaces an
				// earlier one, while numeric offsets add up, so 1d 2d gives three days.
				for (int xr = startIndex; xr < syntaxSplit.Length; xr++) {
					string x = syntaxSplit[xr];
					// Repeated DATE tokens are ignored.
					if (x.Length == 0 || x.Equals("DATE", StringComparison.CurrentCultureIgnoreCase))
						continue;

					// Keywords are matched in lower case, so OMS works like oms.
					switch (x.Trim().ToLower()) {
						case "ows":
							options = Options.WeekStart;
							break;
						case "owe":
							options = Options.WeekEnd;
							break;
						case "oms":
							options = Options.MonthStart;
							break;
						case "ome":
							options = Options.MonthEnd;
							break;
						case "oqs":
							options = Options.QuarterStart;
							break;
						case "oqe":
							options = Options.QuarterEnd;
							break;
						case "oys":
							options = Options.YearStart;
							break;
						case "oye":
							options = Options.YearEnd;
							break;
						case "ofs":
							options = Options.YearFinStart;
							break;
						case "ofe":
							options = Options.YearFinEnd;
							break;

						case "aws":
							options = Options.WeekStartAfter;
							break;
						case "awe":
							options = Options.WeekEndAfter;
							break;
						case "ams":
							options = Options.MonthStartAfter;
							break;
						case "ame":
							options = Options.MonthEndAfter;
							break;
						case "aqs":
							options = Options.QuarterStartAfter;
							break;
						case "aqe":
							options = Options.QuarterEndAfter;
							break;
						case "ays":
							options = Options.YearStartAfter;
							break;
						case "aye":
							options = Options.YearEndAfter;
							break;
						case "afs":
							options = Options.YearFinStartAfter;
							break;
						case "afe":
							options = Options.YearFinEndAfter;
							break;

						case "ohrs":
							optionsTime = OptionsTime.HourStart;
							break;
						case "ohre":
							optionsTime = OptionsTime.HourEnd;
							break;
						case "ahrs":
							optionsTime = OptionsTime.HourStartAfter;
							break;
						case "ahre":
							optionsTime = OptionsTime.HourEndAfter;
							break;
						case "ohqs":
							optionsTime = OptionsTime.HourQuarterStart;
							break;
						case "ohqe":
							optionsTime = OptionsTime.HourQuarterEnd;
							break;
						case "ahqs":
							optionsTime = OptionsTime.HourQuarterStartAfter;
							break;
						case "ahqe":
							optionsTime = OptionsTime.HourQuarterEndAfter;
							break;

						case "omns":
							optionsTime = OptionsTime.MinuteStart;
							break;
						case "omne":
							optionsTime = OptionsTime.MinuteEnd;
							break;
						case "amns":
							optionsTime = OptionsTime.MinuteStartAfter;
							break;
						case "amne":
							optionsTime = OptionsTime.MinuteEndAfter;
							break;
						case "omqs":
							optionsTime = OptionsTime.MinuteQuarterStart;
							break;
						case "omqe":
							optionsTime = OptionsTime.MinuteQuarterEnd;
							break;
						case "amqs":
							optionsTime = OptionsTime.MinuteQuarterStartAfter;
							break;
						case "amqe":
							optionsTime = OptionsTime.MinuteQuarterEndAfter;
							break;

						case "otds":
							optionsTime = OptionsTime.DayStart;
							break;
						case "otde":
							optionsTime = OptionsTime.DayEnd;
							break;
						case "atds":
							optionsTime = OptionsTime.DayStartAfter;
							break;
						case "atde":
							optionsTime = OptionsTime.DayEndAfter;
							break;

						default:
							// A token that is not a keyword and is not now, and that does not
							// start with a sign or digit, falls through and is ignored.
							if (x.ToLower().Equals("now")) {
								offsetNow = true;
							} else if ("+-0123456789".Contains(x.Substring(0, 1))) {
								// A lone sign or digit, such as - or 3, has no unit and is
								// rejected.
								if (x.Length <= 1) {
									if (_localization != null) {
										errorMessage = _localization.GetTextLang("DataInvalidOrRelativeSyntaxNear", _languageCode, dateSyntaxBuffer, x);
									} else {
										errorMessage = "Invalid relative date syntax '" + dateSyntaxBuffer + "' near " + x;
									}
									return false;
								}
								// A token with a colon and more than three characters, such as
								// 14:30, is a time of day rather than an offset.
								if (x.Contains(":") && x.Length > 3) {
									timePortion = x;   // indicates HOUR:MINUTE
								} else {
									// The last character is the unit: i for minutes, h hours, d
									// days, w weeks, m months, y years. Every copy of that
									// character is removed to leave the number, so -3d gives -3.
									string useWhat = x.Substring(x.Length - 1, 1).ToLower();
									string left = x.Replace(useWhat, "");
									if (Data.IsDecimal(left) == false) {
										if (_localization != null) {
											errorMessage = _localization.GetTextLang("DataInvalidOrRelativeSyntaxNear", _languageCode, dateSyntaxBuffer, x);
										} else {
											errorMessage = "Invalid relative date syntax '" + dateSyntaxBuffer + "' near " + x;
										}
										return false;
									}

									// Data.ValDouble reads the number, so the double-based units
									// i, h, d and w can take fractions such as 1.5.
									double useValue = Data.ValDouble(left);
									switch (useWhat) {
										case "i":
											offsetMinutes += useValue;
											break;
										case "h":
											offsetHours += useValue;
											break;
										case "d":
											offsetDays += useValue;
											break;
										case "w":
											offsetWeeks += useValue;
											break;
										case "m":
											// Months and years are converted with Data.ValInt
											// before they are added.
											offsetMonths += Data.ValInt(useValue);
											break;
										case "y":
											offsetYears += Data.ValInt(useValue);
											break;
										default:
											if (_localization != null) {
												errorMessage = _localization.GetTextLang("DataInvalidOrRelativeSyntaxNear", _languageCode, dateSyntaxBuffer, x);
											} else {
												errorMessage = "Invalid relative date syntax '" + dateSyntaxBuffer + "' near " + x;
											}
											return false;
									}
								}
							}
							break;
					}
				}
				return true;
			} catch (Exception eRtn) {
				errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + eRtn.Message;
				return false;
			}
		}
	}
}
