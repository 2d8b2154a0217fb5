using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>The REST pivot of a published report (Report/?rtype=Pivot), over the mapping of its Pivot tab.</summary>
    public partial class RemoteServiceTests
    {
        /// <summary>The cells of a pivot page's DataSource: each row's header and its measure.</summary>
        static string PivotCells(string page)
        {
            var source = Regex.Match(page, @"var DataSource = \[ (.*?)\];", RegexOptions.Singleline);
            Assert.True(source.Success, page);
            return string.Join(", ", Regex.Matches(source.Groups[1].Value, "f1: \"([^\"]*)\",f2:([^,}]*)").Cast<Match>().Select(m => m.Groups[1].Value + " " + m.Groups[2].Value));
        }

        /// <summary>
        /// A report published with Region on rows and Amount as measure: the signed-in pivot page lists the report's fields
        /// with those axes and shows the sum of Amount for each region and their total; with Region moved to the columns, the
        /// one row holds them.
        /// </summary>
        [Fact]
        public void PivotPage_ShowsTheMeasureOfEachRowOfThePublishedMapping()
        {
            var publish = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.ProductOwner, "Sales", "Pivot", "Pivot", "") { queryItem = RemoteService.SalesQuery() };
            publish.pivot.items.Add(new galrarix.Query.Publish.PivotMapItem(galrarix.Query.Publish.PivotMapItem.PivotMapCat.Rows, "/Region"));
            publish.pivot.items.Add(new galrarix.Query.Publish.PivotMapItem(galrarix.Query.Publish.PivotMapItem.PivotMapCat.Measure, "/Amount"));
            Assert.True(_remote.Gateway.query.PublishCommit(_remote.Session, "R1", publish, out string err), err);

            string page = PageSignedIn("Report/?rtype=Pivot&query=Sales.Pivot");
            Assert.True(Regex.IsMatch(page, "addLI\\(\"axisRow\", \"[^\"]+\", \"Region\"\\);") && Regex.IsMatch(page, "addLI\\(\"axisMeasure\", \"[^\"]+\", \"Amount\"\\);"), page);
            Assert.Equal("North 120.50, South 80, Total 200.50", PivotCells(page));

            // The field list moves Region to the columns: the page is asked again with those axes.
            string action = System.Net.WebUtility.HtmlDecode(Regex.Match(page, "<a id=\"pivotAction\" href=\"([^\"]*)\"").Groups[1].Value);
            string[] codes = Regex.Matches(page, "addLI\\(\"\\w+\", \"([^\"]+)\"").Cast<Match>().Select(m => Uri.EscapeDataString(m.Groups[1].Value + "|")).ToArray();
            string columns = ServiceHostTests.Get(action + "&axisSlicer=&axisRow=&axisColumn=" + codes[0] + "&axisMeasure=" + codes[1]);
            Assert.True(columns.Contains("{Totals:-99 , f1: \"Total\",f2:120.50,f3:80,f4:200.50}"), columns);
        }
    }
}
