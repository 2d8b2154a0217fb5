/*
 * Reads and writes query commands in their stored forms: plain XML as saved, a compressed
 * quote-protected string, and JSON, which the reader takes when the buffer is not XML. Sample
 * builds a command whose second filter value mixes quotes, an apostrophe and a tilde. AssertSample
 * checks that a read copy keeps the mode, operators, values and output function.
 */
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    public class QueryCommandTests
    {
        // A query command as Query.Command.Item.SerializeStringWrite stores it.
        const string StoredCommand =
            "<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n" +
            "<QueryCommandItem Qmode=\"Aggregation\" debug=\"false\" Service=\"\" Product=\"Sales\" Table=\"Orders\" resolve=\"true\" annotate=\"\">\r\n" +
            "  <Filters top=\"10\" topPerc=\"false\" distinct=\"true\" xmlns=\"Query\">\r\n" +
            "    <FilterItem code=\"/Region\" op=\"NotIn\" name=\"\" type=\"None\" xmlns=\"Query.Filter\">\r\n" +
            "      <Filter val=\"North\" />\r\n" +
            "      <Filter val=\"South\" />\r\n" +
            "    </FilterItem>\r\n" +
            "  </Filters>\r\n" +
            "  <Outputs xmlns=\"Query\">\r\n" +
            "    <OutputItem code=\"/Amount\" dataType=\"Currency\" name=\"\" func=\"SumDistinct\" hidden=\"false\" sort=\"0\" xmlns=\"Query.Output\" />\r\n" +
            "  </Outputs>\r\n" +
            "</QueryCommandItem>";

        static Item Sample()
        {
            var item = new Item(QueryMode.Aggregation, "", "Sales", "Orders");
            item.filter.Add(new FilterItem("/Region", FilterOperator.NotIn, "North", "South"));
            // Holds both quote kinds and "~0", so the quote protection must restore them exactly.
            item.filter.Add(new FilterItem("/Note", FilterOperator.IsLike, "it's \"quoted\" ~0"));
            item.output.Add(new OutputItem("/Amount", OutputFunction.SumDistinct));
            return item;
        }

        static void AssertSample(Item item)
        {
            Assert.Equal(QueryMode.Aggregation, item.mode);
            Assert.Equal("Sales", item.productCode);
            Assert.Equal("Orders", item.tableCode);
            Assert.Equal(FilterOperator.NotIn, item.filter.items[0].op);
            // A NotIn filter's values keep their order.
            Assert.Equal(new[] { "North", "South" }, item.filter.items[0].items.ConvertAll(v => v.value).ToArray());
            Assert.Equal(FilterOperator.IsLike, item.filter.items[1].op);
            Assert.Equal("it's \"quoted\" ~0", item.filter.items[1].items[0].value);
            Assert.Equal(OutputFunction.SumDistinct, item.output.items[0].function);
        }

        [Fact]
        public void StoredCommandXmlIsRead()
        {
            Item item = new Item().SerializeStringRead(StoredCommand);

            Assert.Equal(QueryMode.Aggregation, item.mode);
            Assert.Equal("Sales", item.productCode);
            Assert.Equal("Orders", item.tableCode);
            // top and distinct come from the Filters element's attributes.
            Assert.Equal(10, item.filter.top);
            Assert.True(item.filter.distinct);
            FilterItem region = item.filter.items[0];
            Assert.Equal("/Region", region.codePath);
            Assert.Equal(FilterOperator.NotIn, region.op);
            Assert.Equal(2, region.items.Count);
            Assert.Equal("South", region.items[1].value);
            OutputItem amount = item.output.items[0];
            Assert.Equal("/Amount", amount.codePath);
            Assert.Equal(OutputFunction.SumDistinct, amount.function);
            Assert.Equal(Schema.Field.CalDataType.Currency, amount.dataType);
            // A Currency output counts as a number.
            Assert.True(amount.IsNumber());
        }

        [Fact]
        public void CompressedQuoteProtectedCommandReadsBack()
        {
            // Both flags true gives the compressed, quote-protected form; the same pair is passed
            // when reading it back.
            string buffer = Sample().SerializeStringWrite(true, true);

            // No double quote and no readable FilterItem tag show the text is both protected and
            // compressed.
            Assert.DoesNotContain("\"", buffer);
            Assert.DoesNotContain("<FilterItem code=", buffer);
            AssertSample(new Item().SerializeStringRead(buffer, true, true));
        }

        [Fact]
        public void JsonCommandIsReadWhenTheBufferIsNotXml()
        {
            string json = Sample().SerializeStringWriteJson();

            // Operators are written by name in JSON.
            Assert.Contains("\"op\":\"NotIn\"", json);
            AssertSample(new Item().SerializeStringRead(json));
        }

        [Fact]
        public void ShortBufferGivesAnEmptySummaryCommand()
        {
            // A buffer as short as "<x/>" yields a default Summary command with no filters.
            Item item = new Item().SerializeStringRead("<x/>");

            Assert.Equal(QueryMode.Summary, item.mode);
            Assert.Empty(item.filter.items);
        }
    }
}
