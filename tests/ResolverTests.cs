using System;
using galrarix.Library;
using Xunit;

namespace galrarix.Tests
{
    public class ResolverTests
    {
        [Fact]
        public void IfBlocksPickTheirBranchAndSystemDatesAreFilledIn()
        {
            string buffer = "a##IF(2 > 1)yes##ELSEno##ENDIFb|##IF(1 = 2)x##ELSEy##ENDIF|{_Date.Now.Short}";
            new Resolver().Parse(ref buffer, false);
            Assert.Equal("ayesb|y|" + string.Format("{0:d}", DateTime.Now), buffer);
        }

        [Fact]
        public void IfWithoutEndIfIsReported()
        {
            string buffer = "##IF(1=1)x";
            var error = Assert.ThrowsAny<Exception>(() => new Resolver().ParseIfBlock(ref buffer, false));
            Assert.Contains("no closing ##ENDIF", error.Message);
        }

        [Fact]
        public void SwitchCaseWithAQuotedValueAndAnEmptyResultIsChosen()
        {
            string buffer = "x##SWITCH('a')##CASE 'a':##CASE 'b':B##DEFAULT:D##ENDSWITCHy";
            new Resolver().Parse(ref buffer, false);
            Assert.Equal("xy", buffer);
        }

        // An entry form's URL value (sval:) goes into the template's quoted {+'..!'} tag in quotes.
        [Fact]
        public void UrlValueFillsTheQuotedPlusTag()
        {
            string buffer = "WHERE region = {+'Region!'}";
            new Resolver { webChannelUrl = "http://host/Entry/?form=Targets&sval:Region=North" }.Parse(ref buffer, false);
            Assert.Equal("WHERE region = 'North'", buffer);
        }

        [Fact]
        public void DateWithATimeAndAnAfterOffsetSnapStaysInThisMonth()
        {
            var dates = new ResolverDates();
            Assert.True(dates.Calculate("DATE 10:00 ams"), dates.errorMessage);
            Assert.Equal(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), dates.result.Date);
        }
    }
}
