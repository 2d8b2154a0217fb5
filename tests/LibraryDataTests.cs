/*
 * Pins down the library's forgiving value converters, which turn loose text or objects into
 * numbers, booleans, GUIDs, periods, dates and times and fall back to zero, false or empty instead
 * of throwing. Period values are encoded as year * 1000 + period number, so March 2021 is 2021003.
 * A registry helper round trip and zip round trips for files and memory follow.
 */
using System;
using System.IO;
using System.Text;
using galrarix.Library;
using Xunit;

namespace galrarix.Tests
{
    public class DataConversionTests
    {
        [Fact]
        public void ValIntReadsNumbersAndRoundsDecimalText()
        {
            Assert.Equal(42, Data.ValInt("42"));
            // Decimal text is rounded, not truncated: 3.7 gives 4.
            Assert.Equal(4, Data.ValInt("3.7"));
        }

        [Fact]
        public void ValIntGivesZeroForTextNullAndDbNull()
        {
            // Placeholder text, other text, null and DBNull all give 0 rather than an exception.
            Assert.Equal(0, Data.ValInt("<null>"));
            Assert.Equal(0, Data.ValInt("abc"));
            Assert.Equal(0, Data.ValInt(null));
            Assert.Equal(0, Data.ValInt(DBNull.Value));
        }

        [Fact]
        public void ValDoubleReadsInTheGivenCultureAndGivesZeroForText()
        {
            // The culture name sets the decimal separator, so "1,5" read as German is 1.5.
            Assert.Equal(1.5, Data.ValDouble("1,5", "de"));
            Assert.Equal(0, Data.ValDouble("n/a"));
        }

        [Fact]
        public void ValBoolReadsTrueFalseTextAndYesWords()
        {
            Assert.False(Data.ValBool("FALSE"));
            Assert.True(Data.ValBool("Yes"));
            Assert.False(Data.ValBool(0));
        }

        [Fact]
        public void ValGuidGivesEmptyForBadText()
        {
            Guid g = Guid.NewGuid();
            Assert.Equal(g, Data.ValGuid(g.ToString()));
            Assert.Equal(Guid.Empty, Data.ValGuid("not-a-guid"));
        }

        [Fact]
        public void ValPeriodReadsNumericAndMonthNameForms()
        {
            // The numeric and the month-name forms both give year * 1000 + month.
            Assert.Equal(2021003, Data.ValPeriod("2021/03"));
            Assert.Equal(2021003, Data.ValPeriod("mar 2021"));
            // A two-digit year is not accepted and gives 0.
            Assert.Equal(0, Data.ValPeriod("21/03"));
        }

        [Fact]
        public void ValPeriodMovesMonthsIntoTheFinancialYear()
        {
            // Financial year from April, named by the year it ends in.
            Assert.Equal(2022002, Data.ValPeriod("2021 may", 4));
            Assert.Equal(2021011, Data.ValPeriod("2021 feb", 4));
            // An fy year is already the financial year.
            Assert.Equal(2021002, Data.ValPeriod("fy2021 may", 4));
        }

        [Fact]
        public void ValPeriodReadsCyPrefixAndForeignMonthNames()
        {
            // A cy prefix marks a calendar period, and month names are recognised in languages
            // other than English.
            Assert.Equal(2021003, Data.ValPeriod("cy 2021/03"));
            Assert.Equal(2021003, Data.ValPeriod("2021 marzo"));
        }

        [Fact]
        public void IsPeriodReturnsTheTextAfterThePeriod()
        {
            // The words after the period come back through options.
            Assert.True(Data.IsPeriod("2021/03 ytd", out string options));
            Assert.Equal("ytd", options);
            Assert.False(Data.IsPeriod("next week", out _));
        }

        [Fact]
        public void ValPeriodSqlFormatsForTheColumn()
        {
            // Quoted with width 8 and separator /, 2021003 becomes '2021/003', its period padded
            // to three digits; unquoted with width 6 and no separator, 2021/3 becomes 202103.
            Assert.Equal("'2021/003'", Data.ValPeriodSQL(true, "2021003", 8, "/"));
            Assert.Equal("202103", Data.ValPeriodSQL(false, "2021/3", 6, ""));
        }

        [Fact]
        public void SqlLikeMatchesWildcardsInsideThePattern()
        {
            // Wildcards between literal parts are honoured, not only those at the ends of the
            // pattern.
            Assert.True(Data.SqlLike("%ab%cd%", "xxabyycdzz"));
            Assert.True(Data.SqlLike("%_svc%", "app_svc"));
        }

        [Fact]
        public void DatePartsReadNumbersNamesAndDates()
        {
            Assert.Equal(3, Data.ValMonth("March", "en-US"));
            // 15 March 2021 is a Monday and comes back as 2.
            Assert.Equal(2, Data.ValDayOfWeek("2021-03-15"));
            Assert.False(Data.IsMonth("13"));
            // The quarter is not padded, Q1 2021 giving 2021/1, while the month is padded to two
            // digits.
            Assert.Equal("2021/1", Data.ValYearQuarter("Q1 2021"));
            Assert.Equal("2021/03", Data.ValYearMonth("2021-03-15"));
        }

        [Fact]
        public void ValTimeGives24HourTextAndSerialTimesOnlyWhenAccepted()
        {
            Assert.Equal("22:30:00", Data.ValTime("10:30 pm", true));
            // IsTime rejects the serial value 0.5 when serial times are not accepted.
            Assert.False(Data.IsTime("0.5", false, ""));
            // ValTime still reads 0.5 as half a day, 12:00; with false the text has no seconds,
            // unlike the true call above that gave 22:30:00.
            Assert.Equal("12:00", Data.ValTime("0.5", false));
        }
    }

    public class WinRegistryTests
    {
        [Fact]
        public void CommitFindDeleteRoundTrip()
        {
            string key = @"Software\JalraNexTests";
            // Deleting first makes the run start from a missing value whatever an earlier run
            // left; RegFind then returns false and hands back the default.
            WinRegistry.RegDelete(WinRegistry.RegCatetory.CurrentUser, key, "Setting");
            Assert.False(WinRegistry.RegFind(WinRegistry.RegCatetory.CurrentUser, key, "Setting", out string value, "dflt"));
            Assert.Equal("dflt", value);

            // HKCU, User and CurrentUser are used in turn, so the round trip also shows these
            // categories reach the same key.
            Assert.True(WinRegistry.RegCommit(WinRegistry.RegCatetory.HKCU, key, "Setting", "abc"));
            Assert.True(WinRegistry.RegFind(WinRegistry.RegCatetory.User, key, "Setting", out object found, ""));
            Assert.Equal("abc", found);

            Assert.True(WinRegistry.RegDelete(WinRegistry.RegCatetory.CurrentUser, key, "Setting"));
            Assert.False(WinRegistry.RegFind(WinRegistry.RegCatetory.CurrentUser, key, "Setting", out value));
        }
    }

    public class ZipTests
    {
        [Fact]
        public void CompressFileRoundTripWithPasswordAndComment()
        {
            string folder = Path.Combine(Path.GetTempPath(), "jal_zip_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "a.txt");
                File.WriteAllText(file, "hello zip");
                string zip = Path.Combine(folder, "a.zip");

                // The comment is read back without the password, while the entry's text needs it.
                Zip.CompressFile(file, zip, "pw", "note", 9);

                Assert.Equal("note", Zip.GetComment(zip));
                Assert.Equal("hello zip", Zip.DecompressTargetOneFileAsText(zip, "pw", "a.txt", Encoding.UTF8));
            }
            finally
            {
                // The folder and both files are removed even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CompressMemoryRoundTrip()
        {
            byte[] data = Encoding.UTF8.GetBytes("payload payload payload");
            Assert.Equal(data, Zip.DecompressMemory(Zip.CompressMemory(data)));
        }
    }
}
