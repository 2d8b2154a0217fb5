/*
 * Turns typed period text into one integer, 1000 × year + period, so "2021/03", "03-2021",
 * "202103", "mar 2021" and "2021 3月" all give 2021003; text that cannot be read gives 0. Every
 * overload passes its input to the four-argument ValPeriod. That method first rewrites month names
 * in several languages, "cy"/"fy" prefixes and 月 forms into a numeric "year/month" or "month year"
 * text. It then splits off anything after the first space as options and reads the two numbers.
 * With finYearStart 2 to 12, ValFinMonthAdj renumbers a named month as its period in the financial
 * year, and ValFinYearAdj moves the year to the one that financial year ends in.
 */
using Microsoft.VisualBasic;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace galrarix.Library
{
    public static partial class Data
    {
		/// <summary>
		/// Extension form for calendar periods: finYearStart 0 leaves named months as calendar
		/// months, and the options text is discarded.
		/// </summary>
		public static int ValPeriod(this string value)
		{
			string options;
			return ValPeriod(value, out options, 0);
		}

		/// <summary>
		/// Parses with a financial-year start month but discards the options text. A finYearStart
		/// outside 2 to 12 behaves like the calendar year.
		/// </summary>
		public static int ValPeriod(string value, int finYearStart)
		{
			string options;
			return ValPeriod(value, out options, finYearStart);
		}

		/// <summary>
		/// Keeps the options text but parses as calendar year, so "apr 2021 final" gives 2021004
		/// with options "final".
		/// </summary>
		public static int ValPeriod(string value, out string options)
		{
			return ValPeriod(value, out options, 0);
		}

		/// <summary>
		/// Main parser: the other overloads only fill in defaults here. The result is 0 for
		/// anything rejected, and options is "" unless text followed the first space.
		/// </summary>
		public static int ValPeriod(string value, out string options, int finYearStart)
        {
            // options must be assigned before the early returns below, because it is an out
            // parameter.
            options = "";
            if (value == null) return 0;
            if (value.Length == 0) return 0;
            try
            {
                // A bare "0" and text starting with "<" are read as "no period" rather than
                // parsed.
                if (value.Equals("0")) return 0;
                if (value.StartsWith("<")) return 0;
                string lvalue = value.ToLower().Trim();
                int iPos, iYr, iPd;
                // Text starting with "period" skips all month-name, fy and 月 rewriting and goes
                // straight to the numeric split below.
                if (!lvalue.StartsWith("period"))
                {
                    // True while the year was typed as a calendar year, so ValFinYearAdj may move
                    // it into the financial year. A "fy" prefix sets it false, because that year
                    // already names the financial year.
                    bool incFinYear = true;
                    // Collapses double spaces and drops "cy ", so "cy  2021 mar" becomes "2021
                    // mar". Copying the text into value means the numeric parse sees the cleaned
                    // form even when no month name follows.
                    if (lvalue.StartsWith("cy")) { lvalue = lvalue.Replace("  ", " ").Replace("cy ", ""); value = lvalue; }
                    if (lvalue.StartsWith("fy"))
                    {
                        incFinYear = false;
                        // The first year ends at the first "/", else at the first "-", else at the
                        // last space. A separator at position 0 counts as not found, and then no
                        // fy rewrite happens.
                        int fyidx = lvalue.IndexOf("/");
                        if (fyidx <= 0) fyidx = lvalue.IndexOf("-");
                        if (fyidx <= 0) fyidx = lvalue.LastIndexOf(" ");
                        if (fyidx > 0)
                        {
                            // The text before the separator, minus "fy", is the first year. For
                            // example, "fy2021/22 mar" gives "2021" and "fy 21 mar" gives "21".
                            int fyr1 = Data.ValInt(Strings.MidZ(lvalue, 0, fyidx).Replace("fy", "").Trim());
                            // Two-digit years are taken as 2000s: 21 becomes 2021. A value of 0 is
                            // left as is and fails the range check next.
                            if (fyr1 > 0 && fyr1 <= 99) fyr1 = 2000 + fyr1;
                            // Only years 1902 to 2200 are rewritten. Others leave the fy text as
                            // it is, which then usually fails the numeric parse.
                            if (fyr1 > 1901 && fyr1 <= 2200)
                            {
                                string yy1 = fyr1.ToString();
                                string yy2 = (fyr1 + 1).ToString();
                                // These are the three spellings of the span, built for fyr1 =
                                // 2021: "2021/2022", "2021/22" and "21/22". Each is matched below
                                // with "/" and with "-".
                                string yy12 = yy1 + "/" + yy2;
                                string yy1yy2 = yy1 + "/" + Strings.Right(yy2, 2);
                                string y1y2 = Strings.Right(yy1, 2) + "/" + Strings.Right(yy2, 2);
                                // Removes the space after "fy", so "fy 2021/22" lines up with the
                                // "fy"+span patterns below.
                                lvalue = lvalue.Replace("  ", " ").Replace("fy ", "fy");
                                // A span is replaced by the year it ends in, so "fy2021/22 mar"
                                // becomes "2022 mar". The span forms run before the single-year
                                // forms, because "fy2021" is a prefix of "fy2021/22". Without that
                                // order the single-year form would match first and leave "2021/22
                                // mar".
                                lvalue = lvalue.Replace("fy" + yy12, yy2).Replace("fy" + yy12.Replace("/", "-"), yy2).Trim();
                                lvalue = lvalue.Replace("fy" + yy1yy2, yy2).Replace("fy" + yy1yy2.Replace("/", "-"), yy2).Trim();
                                lvalue = lvalue.Replace("fy" + y1y2, yy2).Replace("fy" + y1y2.Replace("/", "-"), yy2).Trim();
                                // A single fy year stays as typed: "fy2021 mar" and "fy21 mar"
                                // both become "2021 mar". The month is still renumbered, but
                                // incFinYear is false, so the year is not moved again.
                                lvalue = lvalue.Replace("fy" + yy1, yy1).Trim();
                                lvalue = lvalue.Replace("fy" + Strings.Right(yy1, 2), yy1).Trim();
                                // value takes the rewritten lowercase text, so the later numeric
                                // parse uses it even when no month name follows.
                                value = lvalue;
                            }
                        }
                    }
                    // Month-name matching runs only when the text holds one of these Latin or
                    // Cyrillic letters. Purely numeric input such as "2021/03" or "03-2021" skips
                    // straight to the 月 check and the numeric parse.
                    if ((lvalue.Contains("a") || lvalue.Contains("d") || lvalue.Contains("g") || lvalue.Contains("j") || lvalue.Contains("f") || lvalue.Contains("m") || lvalue.Contains("s") || lvalue.Contains("o") || lvalue.Contains("n")
                         || lvalue.Contains("u") || lvalue.Contains("в") || lvalue.Contains("м") || lvalue.Contains("и") || lvalue.Contains("и") || lvalue.Contains("н") || lvalue.Contains("к")
                        ))
                    {
                        // Each branch below follows one pattern. First a space before the name
                        // becomes "/", so "2021 gennaio" reads "2021/gennaio". Next the full name
                        // is replaced before its short form, since replacing "gen" first would
                        // leave "01naio". The month number comes from ValFinMonthAdj, and
                        // ValFinYearAdj then adjusts the year. Only the first matching branch
                        // runs, so longer words sit above the keys they contain, as "setembro"
                        // above "set" and "maio" above "mai".
                        if (lvalue.Contains("gen")) value = ValFinYearAdj(lvalue.Replace(" gen", "/gen").Replace("gennaio", ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("gen", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart); // italian
                        else if (lvalue.Contains("ene")) value = ValFinYearAdj(lvalue.Replace(" ene", "/ene").Replace("enero", ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("ene", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart); // spanish
                        else if (lvalue.Contains("janvier") || lvalue.Contains("janv.")) value = ValFinYearAdj(lvalue.Replace(" janv", "/janv").Replace("janv.", "janv").Replace("janvier", ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("janv", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart); // french
                        else if (lvalue.Contains("januar")) value = ValFinYearAdj(lvalue.Replace(" jan", "/jan").Replace("january", "januar").Replace("januar", ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("jan", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart); // german
                        else if (lvalue.Contains("янв")) value = ValFinYearAdj(lvalue.Replace(" янв", "/янв").Replace("январь", ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("янв", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart); // russian
                        else if (lvalue.Contains("janeiro")) value = ValFinYearAdj(lvalue.Replace(" jan", "/jan").Replace("janeiro", ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("jan", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart); // portuguese
                        else if (lvalue.Contains("tammi")) value = ValFinYearAdj(lvalue.Replace(" tammi", "/tammi").Replace("tammikuu", ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("tammi", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart);  // finnish
                        else if (lvalue.Contains("febbraio")) value = ValFinYearAdj(lvalue.Replace(" feb", "/feb").Replace("febbraio", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("feb", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart); // italian
                        else if (lvalue.Contains("febrero")) value = ValFinYearAdj(lvalue.Replace(" feb", "/feb").Replace("febrero", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("feb", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart); // spanish
                        else if (lvalue.Contains("fevereiro")) value = ValFinYearAdj(lvalue.Replace(" fev", "/fev").Replace("fevereiro", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("fev", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart); // portuguese
                        else if (lvalue.Contains("fév")) value = ValFinYearAdj(lvalue.Replace(" févr", "/févr").Replace("févr.", "févr").Replace("février", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("févr", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart); // french
                        else if (lvalue.Contains("fev")) value = ValFinYearAdj(lvalue.Replace(" fev", "/fev").Replace("fevrier", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("fevr", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("fev", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart);
                        else if (lvalue.Contains("februar")) value = ValFinYearAdj(lvalue.Replace(" feb", "/feb").Replace("february", "februar").Replace("februar", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("feb", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart); // german
                        else if (lvalue.Contains("фев")) value = ValFinYearAdj(lvalue.Replace(" фев", "/фев").Replace("февраль", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("фев", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart); // russian
                        else if (lvalue.Contains("helmi")) value = ValFinYearAdj(lvalue.Replace(" helmi", "/helmi").Replace("helmikuu", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("helmi", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart); // finnish
                        else if (lvalue.Contains("marzo")) value = ValFinYearAdj(lvalue.Replace(" mar", "/mar").Replace("marzo", ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("mar", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart); // italian
                        else if (lvalue.Contains("marcha")) value = ValFinYearAdj(lvalue.Replace(" mar", "/mar").Replace("marcha", ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("mar", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart); // spanish
                        else if (lvalue.Contains("mars")) value = ValFinYearAdj(lvalue.Replace(" mar", "/mar").Replace("mars", ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("mar", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart); // french
                        else if (lvalue.Contains("märz")) value = ValFinYearAdj(lvalue.Replace(" mär", "/mär").Replace("märz", ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("mar", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart); // german
                        else if (lvalue.Contains("мар")) value = ValFinYearAdj(lvalue.Replace(" мар", "/мар").Replace("март", ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("мар", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart); // russian
                        else if (lvalue.Contains("março")) value = ValFinYearAdj(lvalue.Replace(" mar", "/mar").Replace("março", ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("mar", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart); // portuguese
                        else if (lvalue.Contains("maalis")) value = ValFinYearAdj(lvalue.Replace(" maalis", "/maalis").Replace("maaliskuu", ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("maalis", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart); // finnish

                        else if (lvalue.Contains("aprile")) value = ValFinYearAdj(lvalue.Replace(" apr", "/apr").Replace("aprile", ValFinMonthAdj(lvalue, 4, finYearStart)).Replace("apr", ValFinMonthAdj(lvalue, 4, finYearStart)), incFinYear, 4, finYearStart); // italian
                        else if (lvalue.Contains("abr")) value = ValFinYearAdj(lvalue.Replace(" abr", "/abr").Replace("abril", ValFinMonthAdj(lvalue, 4, finYearStart)).Replace("abr", ValFinMonthAdj(lvalue, 4, finYearStart)), incFinYear, 4, finYearStart); // spanish & portuguese
                        else if (lvalue.Contains("avr")) value = ValFinYearAdj(lvalue.Replace(" avr", "/avr").Replace("avr.", "avr").Replace("avril", ValFinMonthAdj(lvalue, 4, finYearStart)).Replace("avr", ValFinMonthAdj(lvalue, 4, finYearStart)), incFinYear, 4, finYearStart); // french
                        else if (lvalue.Contains("апр")) value = ValFinYearAdj(lvalue.Replace(" апр", "/апр").Replace("апрель", ValFinMonthAdj(lvalue, 4, finYearStart)).Replace("апр", ValFinMonthAdj(lvalue, 4, finYearStart)), incFinYear, 4, finYearStart); // russian
                        else if (lvalue.Contains("huhti")) value = ValFinYearAdj(lvalue.Replace(" huhti", "/huhti").Replace("huhtikuu", ValFinMonthAdj(lvalue, 4, finYearStart)).Replace("huhti", ValFinMonthAdj(lvalue, 4, finYearStart)), incFinYear, 4, finYearStart); // finnish

                        else if (lvalue.Contains("mag")) value = ValFinYearAdj(lvalue.Replace(" mag", "/mag").Replace("maggio", ValFinMonthAdj(lvalue, 5, finYearStart)).Replace("mag", ValFinMonthAdj(lvalue, 5, finYearStart)), incFinYear, 5, finYearStart); // italian
                        else if (lvalue.Contains("mayo")) value = ValFinYearAdj(lvalue.Replace(" may", "/may").Replace("mayo", ValFinMonthAdj(lvalue, 5, finYearStart)).Replace("may", ValFinMonthAdj(lvalue, 5, finYearStart)), incFinYear, 5, finYearStart); // spanish
                        else if (lvalue.Contains("maio")) value = ValFinYearAdj(lvalue.Replace(" mai", "/mai").Replace("maio", ValFinMonthAdj(lvalue, 5, finYearStart)).Replace("mai", ValFinMonthAdj(lvalue, 5, finYearStart)), incFinYear, 5, finYearStart); // portuguese
                        else if (lvalue.Contains("mai")) value = ValFinYearAdj(lvalue.Replace(" mai", "/mai").Replace("mai", ValFinMonthAdj(lvalue, 5, finYearStart)).Replace("mai", ValFinMonthAdj(lvalue, 5, finYearStart)), incFinYear, 5, finYearStart); // french
                        else if (lvalue.Contains("май")) value = ValFinYearAdj(lvalue.Replace(" май", "/май").Replace("май", ValFinMonthAdj(lvalue, 5, finYearStart)).Replace("май", ValFinMonthAdj(lvalue, 5, finYearStart)), incFinYear, 5, finYearStart); // russian
                        else if (lvalue.Contains("touko")) value = ValFinYearAdj(lvalue.Replace(" touko", "/touko").Replace("toukokuu", ValFinMonthAdj(lvalue, 5, finYearStart)).Replace("touko", ValFinMonthAdj(lvalue, 5, finYearStart)), incFinYear, 5, finYearStart);  // finnish

                        else if (lvalue.Contains("lug")) value = ValFinYearAdj(lvalue.Replace(" lug", "/lug").Replace("luglio", ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("lug", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart); // italian
                        else if (lvalue.Contains("julio")) value = ValFinYearAdj(lvalue.Replace(" jul", "/jul").Replace("julio", ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("jul", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart); // spanish
                        else if (lvalue.Contains("juil")) value = ValFinYearAdj(lvalue.Replace(" juil", "/juil").Replace("juil.", "juil").Replace("juillet", ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("juil", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart); // french
                        else if (lvalue.Contains("juli")) value = ValFinYearAdj(lvalue.Replace(" jul", "/jul").Replace("juli", ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("jui", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart); // german
                        else if (lvalue.Contains("июл")) value = ValFinYearAdj(lvalue.Replace(" июл", "/июл").Replace("июль", ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("июл", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart); // russian
                        else if (lvalue.Contains("julho")) value = ValFinYearAdj(lvalue.Replace(" jul", "/jul").Replace("julho", ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("jul", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart); // portuguese
                        else if (lvalue.Contains("heinä")) value = ValFinYearAdj(lvalue.Replace(" heinä", "/heinä").Replace("heinäkuu", ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("heinä", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart); // finnish

                        else if (lvalue.Contains("giu")) value = ValFinYearAdj(lvalue.Replace(" giu", "/giu").Replace("giugno", ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("giu", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart); // italian
                        else if (lvalue.Contains("junio")) value = ValFinYearAdj(lvalue.Replace(" jun", "/jun").Replace("junio", ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("jun", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart); // spanish
                        else if (lvalue.Contains("jui")) value = ValFinYearAdj(lvalue.Replace(" jui", "/jui").Replace("juin", "jui").Replace("juin", ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("jui", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart); // french
                        else if (lvalue.Contains("juni")) value = ValFinYearAdj(lvalue.Replace(" jun", "/jun").Replace("juni", ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("jun", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart); // german
                        else if (lvalue.Contains("июн")) value = ValFinYearAdj(lvalue.Replace(" июн", "/июн").Replace("июнь", ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("июн", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart); // russian
                        else if (lvalue.Contains("junho")) value = ValFinYearAdj(lvalue.Replace(" jun", "/jun").Replace("junho", ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("jun", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart); // portuguese
                        else if (lvalue.Contains("kesä")) value = ValFinYearAdj(lvalue.Replace(" kesä", "/kesä").Replace("kesäkuu", ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("kesä", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart); // finnish

                        else if (lvalue.Contains("ago")) value = ValFinYearAdj(lvalue.Replace(" ago", "/ago").Replace("agosto", ValFinMonthAdj(lvalue, 8, finYearStart)).Replace("ago", ValFinMonthAdj(lvalue, 8, finYearStart)), incFinYear, 8, finYearStart); // italian & spanish
                        else if (lvalue.Contains("aoû")) value = ValFinYearAdj(lvalue.Replace(" aoû", "/aoû").Replace("août", ValFinMonthAdj(lvalue, 8, finYearStart)).Replace("aoû", ValFinMonthAdj(lvalue, 8, finYearStart)), incFinYear, 8, finYearStart); // french
                        else if (lvalue.Contains("aou")) value = ValFinYearAdj(lvalue.Replace(" aou", "/aou").Replace("aout", ValFinMonthAdj(lvalue, 8, finYearStart)).Replace("aou", ValFinMonthAdj(lvalue, 8, finYearStart)), incFinYear, 8, finYearStart); // french
                        else if (lvalue.Contains("авг")) value = ValFinYearAdj(lvalue.Replace(" авг", "/авг").Replace("август", ValFinMonthAdj(lvalue, 8, finYearStart)).Replace("авг", ValFinMonthAdj(lvalue, 8, finYearStart)), incFinYear, 8, finYearStart); // russian
                        else if (lvalue.Contains("elo")) value = ValFinYearAdj(lvalue.Replace(" elo", "/elo").Replace("elokuu", ValFinMonthAdj(lvalue, 8, finYearStart)).Replace("elo", ValFinMonthAdj(lvalue, 8, finYearStart)), incFinYear, 8, finYearStart); // finnish

                        else if (lvalue.Contains("setembro")) value = ValFinYearAdj(lvalue.Replace(" set", "/set").Replace("setembro", ValFinMonthAdj(lvalue, 9, finYearStart)).Replace("set", ValFinMonthAdj(lvalue, 9, finYearStart)), incFinYear, 9, finYearStart); // portuguese
                        else if (lvalue.Contains("set")) value = ValFinYearAdj(lvalue.Replace(" set", "/set").Replace("settembre", ValFinMonthAdj(lvalue, 9, finYearStart)).Replace("set", ValFinMonthAdj(lvalue, 9, finYearStart)), incFinYear, 9, finYearStart); // italian
                        else if (lvalue.Contains("septiembre") || lvalue.Contains("sept.")) value = ValFinYearAdj(lvalue.Replace(" sep", "/sep").Replace("sept.", "sep").Replace("septiembre", ValFinMonthAdj(lvalue, 9, finYearStart)).Replace("sep", ValFinMonthAdj(lvalue, 9, finYearStart)), incFinYear, 9, finYearStart); // spanish
                        else if (lvalue.Contains("septembre") || lvalue.Contains("sept.")) value = ValFinYearAdj(lvalue.Replace(" sept", "/sept").Replace(" sept.", "/sept").Replace("septembre", ValFinMonthAdj(lvalue, 9, finYearStart)).Replace("sept", ValFinMonthAdj(lvalue, 9, finYearStart)), incFinYear, 9, finYearStart); // french
                        else if (lvalue.Contains("сен")) value = ValFinYearAdj(lvalue.Replace(" сен", "/сен").Replace("сентябрь", ValFinMonthAdj(lvalue, 9, finYearStart)).Replace("сен", ValFinMonthAdj(lvalue, 9, finYearStart)), incFinYear, 9, finYearStart); // russian
                        else if (lvalue.Contains("syys")) value = ValFinYearAdj(lvalue.Replace(" syys", "/syys").Replace("syyskuu", ValFinMonthAdj(lvalue, 9, finYearStart)).Replace("syys", ValFinMonthAdj(lvalue, 9, finYearStart)), incFinYear, 9, finYearStart); // finnish

                        else if (lvalue.Contains("ott")) value = ValFinYearAdj(lvalue.Replace(" ott", "/ott").Replace("ottobre", ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("ott", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart); // italian
                        else if (lvalue.Contains("octubre")) value = ValFinYearAdj(lvalue.Replace(" oct", "/oct").Replace("octubre", ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("oct", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart); // spanish
                        else if (lvalue.Contains("octobre") || lvalue.Contains("oct.")) value = ValFinYearAdj(lvalue.Replace(" oct", "/oct").Replace("oct.", "oct").Replace("octobre", ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("oct", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart); // french
                        else if (lvalue.Contains("okt")) value = ValFinYearAdj(lvalue.Replace(" okt", "/okt").Replace("oktober", ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("okt", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart); // german
                        else if (lvalue.Contains("окт")) value = ValFinYearAdj(lvalue.Replace(" окт", "/окт").Replace("октябрь", ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("окт", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart); // russian
                        else if (lvalue.Contains("out")) value = ValFinYearAdj(lvalue.Replace(" out", "/out").Replace("outubro", ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("out", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart); // portuguese
                        else if (lvalue.Contains("loka")) value = ValFinYearAdj(lvalue.Replace(" loka", "/loka").Replace("lokakuu", ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("loka", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart); // finnish

                        else if (lvalue.Contains("novembre")) value = ValFinYearAdj(lvalue.Replace(" nov", "/nov").Replace("novembre", ValFinMonthAdj(lvalue, 11, finYearStart)).Replace("nov", ValFinMonthAdj(lvalue, 11, finYearStart)), incFinYear, 11, finYearStart); // italian & french
                        else if (lvalue.Contains("noviembre")) value = ValFinYearAdj(lvalue.Replace(" nov", "/nov").Replace("noviembre", ValFinMonthAdj(lvalue, 11, finYearStart)).Replace("nov", ValFinMonthAdj(lvalue, 11, finYearStart)), incFinYear, 11, finYearStart); // spanish
                        else if (lvalue.Contains("novembre") || lvalue.Contains(".nov")) value = ValFinYearAdj(lvalue.Replace(" nov", "/nov").Replace("nov.", "nov").Replace("novembre", ValFinMonthAdj(lvalue, 11, finYearStart)).Replace("nov", ValFinMonthAdj(lvalue, 11, finYearStart)), incFinYear, 11, finYearStart); // french
                        else if (lvalue.Contains("ноя")) value = ValFinYearAdj(lvalue.Replace(" ноя", "/ноя").Replace("ноябрь", ValFinMonthAdj(lvalue, 11, finYearStart)).Replace("ноя", ValFinMonthAdj(lvalue, 11, finYearStart)), incFinYear, 11, finYearStart); // russian
                        else if (lvalue.Contains("novembro")) value = ValFinYearAdj(lvalue.Replace(" nov", "/nov").Replace("novembro", ValFinMonthAdj(lvalue, 11, finYearStart)).Replace("nov", ValFinMonthAdj(lvalue, 11, finYearStart)), incFinYear, 11, finYearStart); // portuguese
                        else if (lvalue.Contains("marras")) value = ValFinYearAdj(lvalue.Replace(" marras", "/marras").Replace("marraskuu", ValFinMonthAdj(lvalue, 11, finYearStart)).Replace("marras", ValFinMonthAdj(lvalue, 11, finYearStart)), incFinYear, 11, finYearStart); // finnish

                        else if (lvalue.Contains("dicembre")) value = ValFinYearAdj(lvalue.Replace(" dic", "/dic").Replace("dicembre", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("dic", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // italian
                        else if (lvalue.Contains("diciembre")) value = ValFinYearAdj(lvalue.Replace(" dic", "/dic").Replace("diciembre", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("dic", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // spanish
                        else if (lvalue.Contains("dezembro")) value = ValFinYearAdj(lvalue.Replace(" dez", "/dez").Replace("dezembro", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("dez", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // portuguese
                        else if (lvalue.Contains("déc")) value = ValFinYearAdj(lvalue.Replace(" déc", "/déc").Replace("déc.", "déc").Replace("décembre", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("déc", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // french
                        else if (lvalue.Contains("dez")) value = ValFinYearAdj(lvalue.Replace(" dez", "/dez").Replace("dezember", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("dez", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // german
                        else if (lvalue.Contains("dic")) value = ValFinYearAdj(lvalue.Replace(" dic", "/dic").Replace("dicembre", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("dic", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // italian
                        else if (lvalue.Contains("дек")) value = ValFinYearAdj(lvalue.Replace(" дек", "/дек").Replace("декабрь", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("дек", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // russian
                        else if (lvalue.Contains("joulu")) value = ValFinYearAdj(lvalue.Replace(" joulu", "/joulu").Replace("joulukuu", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("joulu", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // finnish


                        // This continues the chain above, so it runs only when no name above
                        // matched. Words that contain one of these keys, such as "marzo" (mar)
                        // or "febrero" (feb), are parsed once, by their own branch above. Keep
                        // that in mind before reordering or splitting the two chains.
                        else if (lvalue.Contains("jan")) value = ValFinYearAdj(lvalue.Replace(" jan", "/jan").Replace("january", ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("jan", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart); // english
                        else if (lvalue.Contains("feb")) value = ValFinYearAdj(lvalue.Replace(" feb", "/feb").Replace("february", ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("feb", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart); // english & german
                        else if (lvalue.Contains("mar")) value = ValFinYearAdj(lvalue.Replace(" mar", "/mar").Replace("march", ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("mar", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart); // english & german
                        else if (lvalue.Contains("apr")) value = ValFinYearAdj(lvalue.Replace(" apr", "/apr").Replace("april", ValFinMonthAdj(lvalue, 4, finYearStart)).Replace("apr", ValFinMonthAdj(lvalue, 4, finYearStart)), incFinYear, 4, finYearStart); // english & german
                        else if (lvalue.Contains("may")) value = ValFinYearAdj(lvalue.Replace(" may", "/may").Replace("may", ValFinMonthAdj(lvalue, 5, finYearStart)), incFinYear, 5, finYearStart); // english
                        else if (lvalue.Contains("jun")) value = ValFinYearAdj(lvalue.Replace(" jun", "/jun").Replace("june", ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("jun", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart); // english
                        else if (lvalue.Contains("jul")) value = ValFinYearAdj(lvalue.Replace(" jul", "/jul").Replace("july", ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("jul", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart); // english
                        else if (lvalue.Contains("aug")) value = ValFinYearAdj(lvalue.Replace(" aug", "/aug").Replace("august", ValFinMonthAdj(lvalue, 8, finYearStart)).Replace("aug", ValFinMonthAdj(lvalue, 8, finYearStart)), incFinYear, 8, finYearStart); // english
                        else if (lvalue.Contains("sep")) value = ValFinYearAdj(lvalue.Replace(" sep", "/sep").Replace("september", ValFinMonthAdj(lvalue, 9, finYearStart)).Replace("sep", ValFinMonthAdj(lvalue, 9, finYearStart)), incFinYear, 9, finYearStart); // english
                        else if (lvalue.Contains("oct")) value = ValFinYearAdj(lvalue.Replace(" oct", "/oct").Replace("october", ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("oct", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart); // english
                        else if (lvalue.Contains("nov")) value = ValFinYearAdj(lvalue.Replace(" nov", "/nov").Replace("november", ValFinMonthAdj(lvalue, 11, finYearStart)).Replace("nov", ValFinMonthAdj(lvalue, 11, finYearStart)), incFinYear, 11, finYearStart); // english
                        else if (lvalue.Contains("dec")) value = ValFinYearAdj(lvalue.Replace(" dec", "/dec").Replace("december", ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("dec", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart); // english
                        // A "/" next to one added by the name rewrite would double it: "2021/ mar"
                        // becomes "2021//mar", then "2021//03", and this turns it into "2021/03".
                        if (value.Contains("//")) value = value.Replace("//", "/");
                        // A leading 0 or 1 means the month number came first, as in "03 2021" from
                        // "mar 2021". That form needs its year joined with "/". Otherwise the
                        // split at the first space would move "2021" into options and leave "03",
                        // which is too short and returns 0.
                        if (value.StartsWith("0") || value.StartsWith("1"))
                        {
                            // Only a space followed by a 1900s or 2000s year is replaced, and only
                            // its first occurrence. The else means the " 19" test runs only when
                            // no " 20" is present.
                            if (value.Contains(" 20"))
                            {
                                if (value.Contains(" 200") || value.Contains(" 201") || value.Contains(" 202") || value.Contains(" 203") || value.Contains(" 204") || value.Contains(" 205") || value.Contains(" 206") || value.Contains(" 207") || value.Contains(" 208") || value.Contains(" 209"))
                                {
                                    value = Strings.ReplaceFirst(value, " 20", "/20");
                                }
                            }
                            else
                            if (value.Contains(" 19"))
                            {
                                if (value.Contains(" 190") || value.Contains(" 191") || value.Contains(" 192") || value.Contains(" 193") || value.Contains(" 194") || value.Contains(" 195") || value.Contains(" 196") || value.Contains(" 197") || value.Contains(" 198") || value.Contains(" 199"))
                                {
                                    value = Strings.ReplaceFirst(value, " 19", "/19");
                                }
                            }
                            // Hyphen forms get the same treatment, independent of the space check
                            // above: "mar-2021" becomes "03-2021", then "03/2021".
                            if (value.Contains("-20"))
                            {
                                if (value.Contains("-200") || value.Contains("-201") || value.Contains("-202") || value.Contains("-203") || value.Contains("-204") || value.Contains("-205") || value.Contains("-206") || value.Contains("-207") || value.Contains("-208") || value.Contains("-209"))
                                {
                                    value = Strings.ReplaceFirst(value, "-20", "/20");
                                }
                            }
                            else
                            if (value.Contains("-19"))
                            {
                                if (value.Contains("-190") || value.Contains("-191") || value.Contains("-192") || value.Contains("-193") || value.Contains("-194") || value.Contains("-195") || value.Contains("-196") || value.Contains("-197") || value.Contains("-198") || value.Contains("-199"))
                                {
                                    value = Strings.ReplaceFirst(value, "-19", "/19");
                                }
                            }
                        }

                    }
                    // Handles CJK month forms. It runs for every input not starting with "period",
                    // whether or not a month name was found above.
                    if (lvalue.Contains("月"))
                    {
                        // Numeric months become "/MM" directly, with no financial-year
                        // renumbering: "2021 3月" gives "2021 /03". value is rebuilt from lvalue
                        // here, and "10月", "11月" and "12月" are tested before "1月" and "2月" because
                        // they contain those keys.
                        if (lvalue.Contains("3月")) { value = lvalue.Replace("3月", "/03"); }
                        else if (lvalue.Contains("4月")) { value = lvalue.Replace("4月", "/04"); }
                        else if (lvalue.Contains("5月")) { value = lvalue.Replace("5月", "/05"); }
                        else if (lvalue.Contains("6月")) { value = lvalue.Replace("6月", "/06"); }
                        else if (lvalue.Contains("7月")) { value = lvalue.Replace("7月", "/07"); }
                        else if (lvalue.Contains("8月")) { value = lvalue.Replace("8月", "/08"); }
                        else if (lvalue.Contains("9月")) { value = lvalue.Replace("9月", "/09"); }
                        else if (lvalue.Contains("10月")) { value = lvalue.Replace("10月", "/10"); }
                        else if (lvalue.Contains("11月")) { value = lvalue.Replace("11月", "/11"); }
                        else if (lvalue.Contains("12月")) { value = lvalue.Replace("12月", "/12"); }
                        else if (lvalue.Contains("2月")) { value = lvalue.Replace("2月", "/02"); }
                        else if (lvalue.Contains("1月")) { value = lvalue.Replace("1月", "/01"); }
                        // Once 月 is removed, a numeral month such as "2021 三月" leaves "2021 三" for
                        // the chain below.
                        lvalue = lvalue.Replace("月", "");
                        value = value.Replace("月", "").Trim();
                        // Numeral months go through ValFinMonthAdj and ValFinYearAdj like the
                        // Latin names: "2021 三" becomes "2021/03" for a calendar year. "十一" and
                        // "十二" come before "一" and "二", and "十" comes last, because the compound
                        // numerals contain the single ones.
                        if (lvalue.Contains("三")) value = ValFinYearAdj(lvalue.Replace(" 三", "/" + ValFinMonthAdj(lvalue, 3, finYearStart)).Replace("三", ValFinMonthAdj(lvalue, 3, finYearStart)), incFinYear, 3, finYearStart);
                        else if (lvalue.Contains("四")) value = ValFinYearAdj(lvalue.Replace(" 四", "/" + ValFinMonthAdj(lvalue, 4, finYearStart)).Replace("四", ValFinMonthAdj(lvalue, 4, finYearStart)), incFinYear, 4, finYearStart);
                        else if (lvalue.Contains("五")) value = ValFinYearAdj(lvalue.Replace(" 五", "/" + ValFinMonthAdj(lvalue, 5, finYearStart)).Replace("五", ValFinMonthAdj(lvalue, 5, finYearStart)), incFinYear, 5, finYearStart);
                        else if (lvalue.Contains("六")) value = ValFinYearAdj(lvalue.Replace(" 六", "/" + ValFinMonthAdj(lvalue, 6, finYearStart)).Replace("六", ValFinMonthAdj(lvalue, 6, finYearStart)), incFinYear, 6, finYearStart);
                        else if (lvalue.Contains("七")) value = ValFinYearAdj(lvalue.Replace(" 七", "/" + ValFinMonthAdj(lvalue, 7, finYearStart)).Replace("七", ValFinMonthAdj(lvalue, 7, finYearStart)), incFinYear, 7, finYearStart);
                        else if (lvalue.Contains("八")) value = ValFinYearAdj(lvalue.Replace(" 八", "/" + ValFinMonthAdj(lvalue, 8, finYearStart)).Replace("八", ValFinMonthAdj(lvalue, 8, finYearStart)), incFinYear, 8, finYearStart);
                        else if (lvalue.Contains("九")) value = ValFinYearAdj(lvalue.Replace(" 九", "/" + ValFinMonthAdj(lvalue, 9, finYearStart)).Replace("九", ValFinMonthAdj(lvalue, 9, finYearStart)), incFinYear, 9, finYearStart);
                        else if (lvalue.Contains("十一")) value = ValFinYearAdj(lvalue.Replace(" 十一", "/" + ValFinMonthAdj(lvalue, 11, finYearStart)).Replace("十一", ValFinMonthAdj(lvalue, 11, finYearStart)), incFinYear, 11, finYearStart);
                        else if (lvalue.Contains("十二")) value = ValFinYearAdj(lvalue.Replace(" 十二", "/" + ValFinMonthAdj(lvalue, 12, finYearStart)).Replace("十二", ValFinMonthAdj(lvalue, 12, finYearStart)), incFinYear, 12, finYearStart);
                        else if (lvalue.Contains("一")) value = ValFinYearAdj(lvalue.Replace(" 一", "/" + ValFinMonthAdj(lvalue, 1, finYearStart)).Replace("一", ValFinMonthAdj(lvalue, 1, finYearStart)), incFinYear, 1, finYearStart);
                        else if (lvalue.Contains("二")) value = ValFinYearAdj(lvalue.Replace(" 二", "/" + ValFinMonthAdj(lvalue, 2, finYearStart)).Replace("二", ValFinMonthAdj(lvalue, 2, finYearStart)), incFinYear, 2, finYearStart);
                        else if (lvalue.Contains("十")) value = ValFinYearAdj(lvalue.Replace(" 十", "/" + ValFinMonthAdj(lvalue, 10, finYearStart)).Replace("十", ValFinMonthAdj(lvalue, 10, finYearStart)), incFinYear, 10, finYearStart);
                        // Joins the year to the "/MM" left by the numeric 月 replacements, so "2021
                        // /03" becomes "2021/03".
                        value = value.Replace(" /", "/");
                    }
                }
                // Only the text before the first space is parsed as the period. For example,
                // "2021/03 final" parses "2021/03" and returns "final" through options.
                iPos = value.Trim().IndexOf(" ");
                if (iPos > 0)
                {
                    // options is set here, so it keeps this text even when the period is later
                    // rejected and 0 is returned.
                    options = Strings.MidZ(value, iPos + 1, 100).Trim();
                    value = value.Substring(0, iPos);
                }
                // Accepted shapes are 5 to 8 characters, such as "2021/3", "202103", "2021003" or
                // "2021/003". A year without a period, or any longer text, gives 0.
                if (value.Length < 5 || value.Length > 8) return 0;
                // Every allowed separator (/ . - \) becomes "!", so a single IndexOf finds the
                // split point whichever separator was typed.
                value = value.Replace("/", "!").Replace(".", "!").Replace("-", "!").Replace(@"\", "!");
                // All-zero forms such as "0000/00" and "000000" are read as "no period".
                if (value.Contains("0000"))
                {
                    if (value.Equals("0000000") || value.Equals("000000") || value.Equals("0000!000") || value.Equals("000!0000") || value.Equals("0000!00") || value.Equals("00!0000")) return 0;
                }
                // With a separator, each side must be an integer. The two sides may come in either
                // order, and the range checks below decide which one is the year.
                iPos = value.IndexOf("!");
                iYr = 0;
                iPd = 0;
                if (iPos > 0)
                {
                    if (!Data.IsInteger(value.Substring(0, iPos))) return 0;
                    string x = Strings.MidZ(value, iPos + 1, 10);
                    if (!Data.IsInteger(x)) return 0;
                    iYr = Data.ValInt(value.Substring(0, iPos));
                    iPd = Data.ValInt(x);
                }
                else
                {
                    // Without a separator, the first four characters are the year. A six-character
                    // value has a two-digit period ("202103" gives 3). Any other length reads up
                    // to three digits from position 4 ("2021003" gives 3).
                    if (!Data.IsInteger(Strings.MidZ(value, 0, 4))) return 0;
                    iYr = Data.ValInt(Strings.MidZ(value, 0, 4));
                    value = value.Replace("!", ""); // added to remove weird scenario where 2015 is split at 201/5
                    // value lost its "!" just above, so the length tested here is the length
                    // without separators.
                    if (value.Length == 6)
                    {
                        if (!Data.IsInteger(Strings.MidZ(value, 4, 2))) return 0;
                        iPd = Data.ValInt(Strings.MidZ(value, 4, 2));
                    }
                    else
                    {
                        // A five-character value such as "20213" takes whatever follows the year,
                        // so it also gives 2021003.
                        if (!Data.IsInteger(Strings.MidZ(value, 4, 3))) return 0;
                        iPd = Data.ValInt(Strings.MidZ(value, 4, 3));
                    }
                }
                // A negative year or period gives 0. Both sides at zero give 0 as well, but a
                // valid year with period 0 still passes, so "2021/0" gives 2021000.
                if (iYr < 0 || iPd < 0) return 0;
                if (iYr == 0 && iPd == 0) return 0;
                // When the first number is a year from 1000 to 2999, the second is the period. For
                // "2021/03" that is 1000 × 2021 + 3 = 2021003. The period is not limited to 12, so
                // "2021/13" gives 2021013.
                if (iYr >= 1000 && iYr <= 2999)
                {
                    if (iPd > 999) return 0;
                    return 1000 * iYr + iPd;
                }
                else if (iPd >= 1000 && iPd <= 2999)
                {
                    // When the second number is the year, the order is reversed: "03/2021" also
                    // gives 2021003.
                    if (iYr > 999) return 0;
                    return 1000 * iPd + iYr;
                }
                // If neither side is a year from 1000 to 2999, the result is 0. For example,
                // "21/03" passes the length check but returns 0 here.
                return 0;
            }
            catch
            {
                // Any exception during parsing gives 0. options keeps whatever text was already
                // assigned.
                return 0;
            }
        }

		/// <summary>
		/// The period, as two digits, of calendar month in a financial year that starts in
		/// finYearStart: with finYearStart 4, April is "01" and March is "12". A start of 0 or 1
		/// is the calendar year, so the month stays as it is.
		/// </summary>
		private static string ValFinMonthAdj(string value, int month, int finYearStart)
		{
			// Financial starts outside 2 to 12 return the calendar month. A start of 1 would give
			// the same numbers as the calendar year anyway.
			if (finYearStart <= 1 || finYearStart > 12) return month.ToString("00");
			// Months from the start month onward count from 1, and earlier months continue after
			// the last one. With finYearStart 7, July gives 7 − 7 + 1 = 1, and June gives 6 + 12 −
			// 7 + 1 = 12.
			int period = month >= finYearStart ? month - finYearStart + 1 : month + 12 - finYearStart + 1;
			return period.ToString("00");
		}

		/// <summary>
		/// Moves the calendar year in value to the financial year that month falls in. A financial
		/// year is named by the year it ends in (as OutputFormatPeriod shows it), so with
		/// finYearStart 4 "2021/01" (April 2021) becomes "2022/01", while months before the start
		/// keep their year. Without incFinYear (the year was given as fy) value is left as it is.
		/// </summary>
		private static string ValFinYearAdj(string value, bool incFinYear, int month, int finYearStart)
		{
			// Months before the start month already lie in the financial year named by their
			// calendar year, so only months from the start onward move forward a year.
			if (!incFinYear || finYearStart <= 1 || finYearStart > 12 || month < finYearStart) return value;
			// Finds the first four-digit number from 1000 to 2999 that is not part of a longer
			// digit run. In "01 2021" that is "2021". A two-digit year such as "01 21" has no
			// match and is returned unchanged.
			System.Text.RegularExpressions.Match year = System.Text.RegularExpressions.Regex.Match(value, @"(?<!\d)[12]\d{3}(?!\d)");
			if (!year.Success) return value;
			// Only that first match is replaced, by the year plus one: "01 2021" becomes "01
			// 2022". The rest of the text is kept as it was.
			return value.Substring(0, year.Index) + (int.Parse(year.Value) + 1).ToString() + value.Substring(year.Index + year.Length);
		}
    }
}
