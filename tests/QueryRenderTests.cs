using System;
using System.IO;
using galrarix.Query.Data;
using galrarix.Schema.Field;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>A query result rendered by Query.Library.Render (HTML, JSON, .xlsx) and the Resolver's value tags.</summary>
    public class QueryRenderTests
    {
        // As the engine fills a result: the columns, then a row of cells per record.
        static Results Sales()
        {
            var results = new Results { row = new RowList() };
            results.column.Add(new ColumnItem("", "Region", CalDataType.String, CalDataTypeBase.String, "/Sales/Region"));
            results.column.Add(new ColumnItem("", "Amount", CalDataType.Decimal, CalDataTypeBase.Number, "/Sales/Amount"));
            foreach (var pair in new[] { Tuple.Create("North & East", 1250.5m), Tuple.Create("South", -30m) })
            {
                var row = new RowItem();
                row.Add(pair.Item1);
                row.Add(pair.Item2);
                results.row.Add(row);
            }
            return results;
        }

        [Fact]
        public void ResultRendersToHtmlJsonAndXlsx()
        {
            string html = galrarix.Query.Library.Render.ConvertDatasetToHtmlTableView(Sales(), false);
            Assert.Contains("North &amp; East", html);
            Assert.Contains("South", html);

            string json = galrarix.Query.Library.Render.ConvertDataSourceToJson(Sales(), true, galrarix.Query.Library.Render.ColumnCodeMode.UseCodes, false, "ISO8601", true);
            var rows = Newtonsoft.Json.Linq.JArray.Parse(json);
            Assert.Equal(2, rows.Count);
            Assert.Equal("North & East", (string)rows[0]["/Sales/Region"]);
            Assert.Equal(-30m, (decimal)rows[1]["/Sales/Amount"]);

            // A text export with the 'blank' field delimiter and no quote character.
            string text = galrarix.Query.Library.Render.ConvertDataSourceToText(Sales(), "blank", "\r\n", "", ".", false, false, false, false, false);
            Assert.Contains("North & East", text);

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                Assert.True(galrarix.Query.Library.Render.ConvertDatasetToXlsx(Sales(), file, "Sales", "Sales by region", "", "", "test", true, "", ""));
                using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(file)))
                {
                    var sheet = package.Workbook.Worksheets["Sales"];
                    Assert.NotNull(sheet);
                    var cells = sheet.Cells[sheet.Dimension.Address];
                    var found = new System.Collections.Generic.List<object>();
                    foreach (var cell in cells) found.Add(cell.Value);
                    Assert.Contains("Sales by region", found);
                    Assert.Contains("Region", found);
                    Assert.Contains("North & East", found);
                    Assert.Contains(found, v => v is double && (double)v == 1250.5);
                    Assert.Contains(found, v => v is double && (double)v == -30);
                }

                // The web spreadsheet viewer (KendoExcelLib) opens the same book and lays its sheets out as Kendo JSON.
                var kendo = new galrarix.Library.KendoExcelLib();
                Assert.True(kendo.BookOpen(file, "", "sales"), kendo._errors);
                string sheets = kendo.SheetsToJson();
                Assert.Contains("name:\"Sales\"", sheets);
                Assert.Contains("{index:0,value:\"North & East\"", sheets);
                Assert.Contains("format:_fc1,value:1250.5", sheets);
            }
            finally { File.Delete(file); }
        }

        // A report asked with a number format on its Amount column (tableColAttr Amount:fmt{#,##0}, thousands commas and
        // no decimals), as the REST pages apply it to the query's outputs; the engine gives the column its output's format.
        [Fact]
        public void UrlNumberFormat_WithThousandsCommasAndNoDecimals_GroupsDigitsWithTheComma()
        {
            var outputs = new galrarix.Query.Command.OutputList();
            var amount = new galrarix.Query.Command.OutputItem("/Amount", galrarix.Query.Command.OutputFunction.Sum, 0, "", "Amount");
            outputs.Add(amount);
            galrarix.Query.Library.Output.UrlAttrSet(outputs, "Amount:fmt{#,##0}");
            var results = Sales();
            results.column.items[1].format = amount.attributes.GetFormat();
            string html = galrarix.Query.Library.Render.ConvertDatasetToHtmlTableView(results, false);
            Assert.True(html.Contains(">1,251<") && !html.Contains("1.251"), html);
        }

        // A number format that hides zeros (fmt{#,##0;0}) with no bracket or red marker: the format the engine hands its
        // clients shows a negative number with its minus and leaves a zero blank.
        [Fact]
        public void NumberFormat_HidingZeros_ShowsNegativesAndBlanksZeros()
        {
            var outputs = new galrarix.Query.Command.OutputList();
            var amount = new galrarix.Query.Command.OutputItem("/Amount", galrarix.Query.Command.OutputFunction.Sum, 0, "", "Amount");
            outputs.Add(amount);
            galrarix.Query.Library.Output.UrlAttrSet(outputs, "Amount:fmt{#,##0;0}");
            string format = amount.attributes.GetFormat().fNumber.GetFormatBuffer(true);
            Assert.Equal("-1,250", string.Format(System.Globalization.CultureInfo.InvariantCulture, format, -1250m));
            Assert.Equal("", string.Format(System.Globalization.CultureInfo.InvariantCulture, format, 0m).Trim());
        }

        // Text that starts with a tag is shown as text in the HTML table; only an HTML column's markup goes in as it is.
        [Fact]
        public void HtmlTable_MarkupInATextColumnIsEncoded_AnHtmlColumnKeepsIt()
        {
            var results = new Results { row = new RowList() };
            results.column.Add(new ColumnItem("", "Note", CalDataType.String, CalDataTypeBase.String, "/Sales/Note"));
            results.column.Add(new ColumnItem("", "Swatch", CalDataType.HTML, CalDataTypeBase.String, "Swatch"));
            var row = new RowItem();
            row.Add("<div>North</div>");
            row.Add("<div style='color:red'>South</div>");
            results.row.Add(row);
            string html = galrarix.Query.Library.Render.ConvertDatasetToHtmlTableView(results, false);
            Assert.Contains("&lt;div&gt;North", html);
            Assert.Contains("<div style='color:red'>South</div>", html);
        }

        // Text in a text column that holds the bracket tokens a caption's markup is carried in is shown as it is written.
        [Fact]
        public void HtmlTable_BracketTokensInATextColumnStayText()
        {
            var results = new Results { row = new RowList() };
            results.column.Add(new ColumnItem("", "Note", CalDataType.String, CalDataTypeBase.String, "/Sales/Note"));
            var row = new RowItem();
            row.Add("Lot _[(7)]_ North");
            results.row.Add(row);
            string html = galrarix.Query.Library.Render.ConvertDatasetToHtmlTableView(results, false);
            Assert.Contains("Lot _[(7)]_ North", html);
        }

        // A JSON tree map grouped by region and store, with totals: the top node holds the sum of all stores and each
        // region the sum of its own stores, once.
        [Fact]
        public void JsonTreeMapTotals_CountEachStoreOnce()
        {
            var results = new Results { row = new RowList() };
            results.column.Add(new ColumnItem("", "Region", CalDataType.String, CalDataTypeBase.String, "Region"));
            results.column.Add(new ColumnItem("", "Store", CalDataType.String, CalDataTypeBase.String, "Store"));
            results.column.Add(new ColumnItem("", "Amount", CalDataType.Decimal, CalDataTypeBase.Number, "Amount"));
            foreach (var values in new[] { new object[] { "North", "A", 10m }, new object[] { "North", "B", 5.5m }, new object[] { "South", "C", 1m } })
            {
                var row = new RowItem();
                foreach (var value in values) row.Add(value);
                results.row.Add(row);
            }
            string json = galrarix.Query.Library.Render.ConvertDataSourceToJsonTreeMap(results, "Region,Store", "", "Amount", true, "items");
            var top = Newtonsoft.Json.Linq.JArray.Parse("[" + json + "]")[0];
            Assert.Equal(16.5m, (decimal)top["Amount"]);
            Assert.Equal(15.5m, (decimal)top["items"][0]["Amount"]);
            Assert.Equal(1m, (decimal)top["items"][1]["Amount"]);
        }

        // A book with an empty mdStorage sheet and a long sheet whose used range ends in formatted empty rows.
        [Fact]
        public void SpreadsheetViewer_EmptyStorageSheetAndLongSheet_OpensAndKeepsTheLastRow()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(file)))
                {
                    var sheet = package.Workbook.Worksheets.Add("Sales");
                    sheet.Cells[1, 1].Value = "First";
                    sheet.Cells[5001, 1].Value = "Last";
                    sheet.Cells[5010, 1].Style.Font.Bold = true;
                    package.Workbook.Worksheets.Add("mdStorage");
                    package.Save();
                }
                var kendo = new galrarix.Library.KendoExcelLib();
                Assert.True(kendo.BookOpen(file, "", "sales"), kendo._errors);
                Assert.Contains("value:\"Last\"", kendo.SheetsToJson());
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void ResolverFillsStateAndFilterValues_PeriodsShiftAcrossTheYear()
        {
            var product = new galrarix.Schema.Product.Item("SALES", "Sales");
            product.stateValues.Add(new galrarix.Schema.State.Item("Region", "North"));
            var query = new galrarix.Query.Command.Item();
            query.filter.Add(new galrarix.Query.Command.FilterItem("/Sales/Year", galrarix.Query.Command.FilterOperator.Equal, "2024"));
            string buffer = "WHERE Region = '{=Region}' AND Year = {?Filter[1]./Sales/Year}";
            new galrarix.Library.Resolver(null, product, query).Parse(ref buffer, false);
            Assert.Equal("WHERE Region = 'North' AND Year = 2024", buffer);

            // As Filter's period display uses it: the product's current period, then a relative expression.
            var periods = new galrarix.Library.ResolverPeriods(null, "");
            periods.ProductOverridesSet(2024002, 12, false);
            Assert.True(periods.Calculate("PERIOD -3p", ""));
            Assert.Equal(2023011, periods.result);
            Assert.False(periods.Calculate("PERIOD -3x", ""));
            Assert.Contains("-3x", periods.errorMessage);
        }
}
}
