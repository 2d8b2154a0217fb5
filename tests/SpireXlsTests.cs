/*
 * Checks the Spire.Xls wrapper library. A workbook with a column chart is built with EPPlus,
 * opened through the wrapper and given two more rows. Its chart range is widened to cover them,
 * and the chart is saved as an image. Opening a missing file must return null with an error text.
 */
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using Xunit;

namespace galrarix.Tests
{
    public class SpireXlsTests
    {
        private static string ChartTemplate(string folder)
        {
            string path = Path.Combine(folder, "template.xlsx");
            using (var package = new ExcelPackage())
            {
                ExcelWorksheet ws = package.Workbook.Worksheets.Add("Data");
                ws.Cells[1, 1].Value = "Month"; ws.Cells[1, 2].Value = "Sales";
                // Rows 2 to 4 hold M2, M3, M4 with r * 10, so 20, 30 and 40; the series covers
                // B2:B4.
                for (int r = 2; r <= 4; r++) { ws.Cells[r, 1].Value = "M" + r; ws.Cells[r, 2].Value = r * 10.0; }
                var chart = ws.Drawings.AddChart("Sales", eChartType.ColumnClustered);
                chart.Series.Add("'Data'!$B$2:$B$4", "'Data'!$A$2:$A$4");
                package.SaveAs(new FileInfo(path));
            }
            return path;
        }

        [Fact]
        public void ChartFollowsNewRowsAndImagesAreSaved()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spirexls-" + System.Guid.NewGuid())).FullName + Path.DirectorySeparatorChar;
            var lib = new galrarix.SpireXls.Library();
            object wb = lib.WorkbookOpen(ChartTemplate(folder), out string err);
            Assert.Equal("", err);

            // Writes rows 5 and 6 of columns 1 and 2; "-x" checks that text starting with a minus
            // is kept as text.
            lib.WorksheetValuesSet(wb, "Data", 5, 1, 6, 2, new[] { new object[] { "M5", 50.0 }, new object[] { "-x", 60.0 } });
            // Widens the chart's range to rows 1 to 6, columns 1 to 2, which the asserts then see
            // as A1:B6.
            lib.WorksheetChartSeriesAdjust(wb, "Data", "Data_Sales", 1, 1, 6, 2);

            var ws = ((Spire.Xls.Workbook)wb).Worksheets["Data"];
            Assert.Equal("-x", ws[6, 1].Value2);
            Assert.Equal("Data!$A$1:$B$6", ws.Charts[0].DataRange.RangeAddress);
            // One chart gives one image, named the prefix plus the chart name.
            Assert.Equal(1, lib.WorksheetChartImagesSave(wb, "Data", folder, "p_"));
            Assert.True(File.Exists(folder + "p_Sales.png"));
        }

        [Fact]
        public void MissingWorkbookReportsError()
        {
            object wb = new galrarix.SpireXls.Library().WorkbookOpen("/nonexistent/book.xlsx", out string err);
            Assert.Null(wb);
            Assert.NotEqual("", err);
        }
    }
}
