/*
 * Checks text helpers: block extraction with nested delimiters, the JavaScript encode and decode
 * pair, and XML-to-JSON conversion of a CDATA section.
 */
using galrarix.Library;
using Xunit;

namespace galrarix.Tests
{
    public class StringsTests
    {
        [Fact]
        public void FindBlockReturnsTheOuterNestedBlock()
        {
            string buffer = "a {b {c} d} e";
            // Nested pairs are counted, so the outer block is returned both with and without its
            // delimiters.
            Assert.True(Strings.FindBlock("{", "}", ref buffer, out string withTags, out string withoutTags));
            Assert.Equal("{b {c} d}", withTags);
            Assert.Equal("b {c} d", withoutTags);
        }

        [Fact]
        public void FindBlockWithoutCloseFails()
        {
            string buffer = "a {b";
            Assert.False(Strings.FindBlock("{", "}", ref buffer, out _, out _));
        }

        [Fact]
        public void JavaScriptDecodeRestoresAnEncodedPathAndPoundSign()
        {
            string text = "C:\\new\\table \u00a35";
            // Backslashes and the non-ASCII pound sign must come back unchanged after encoding
            // then decoding.
            Assert.Equal(text, Strings.JavaScriptDecode(Strings.JavaScriptEncode(text, false)));
        }
    }

    public class SerializeTests
    {
        [Fact]
        public void XmlStringToJsonGivesACDataElementAsItsText()
        {
            // The CDATA content becomes the element's plain string value, its ampersand unescaped.
            var json = Newtonsoft.Json.Linq.JObject.Parse(Data.XmlStringToJson("<item><title><![CDATA[Sales & costs]]></title></item>"));
            Assert.Equal("Sales & costs", (string)json["item"]["title"]);
        }
    }
}
