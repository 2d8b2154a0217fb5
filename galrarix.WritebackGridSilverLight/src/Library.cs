/*
 * Static helpers for culture checks, BZip2 packing and unpacking of in-memory data, reading
 * Silverlight init parameters into service addresses and icon images, unescaping server error
 * text, formatting values as text, bracket-aware substring extraction, and number, color and enum
 * parsing. The class has no fields, so the methods share no state and can be called in any order.
 * GetIcon builds on GetBaseUrl, which reads GetParamString, and GetParamInt passes its text
 * through ValInt. FindBlockXML and the shorter FindBlock overloads all funnel into the full
 * FindBlock. SectionValueGet and ValColorBrush lean on MidZ, and ValColorBrush also calls
 * ValColor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Browser;
using System.IO;
using System.ServiceModel.DomainServices.Client.ApplicationServices;


namespace galrarix.WritebackGridSilverLight
{
    public static class Library
    {
        /// <summary>
        /// Lower-cases the culture name and tests only its prefix, so "es-ES", "fr-CA" and "de"
        /// give true while "en-US" gives false; a null name throws at ToLower.
        /// </summary>
        public static Boolean CultureNumberSepDecReversed(string language)
        {
            language = language.ToLower();
            if (
                language.StartsWith("es") || 
                language.StartsWith("fr") || 
                language.StartsWith("de") || 
                language.StartsWith("da")
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compresses the whole content of buffer, whatever its Position, and returns a new stream
        /// that starts at offset 0: four length bytes come first, followed by the BZip2 data.
        /// </summary>
        public static System.IO.Stream CompressMemoryBZip2(System.IO.MemoryStream buffer)
        {
            MemoryStream x = new MemoryStream();
            SharpCompress.Compressor.BZip2.BZip2Stream zipStream =
                new SharpCompress.Compressor.BZip2.BZip2Stream(x,
                    SharpCompress.Compressor.CompressionMode.Compress, true);


            zipStream.Write(buffer.ToArray(), 0, (int)buffer.Length);
            // Closing the compressor flushes its last block into x; x is read only after this, so
            // the compressed bytes are complete.
            zipStream.Close();

            // Rewinds x, because writing left its position at the end and the Read below would
            // otherwise get nothing.
            x.Position = 0;

            MemoryStream compressedFileStream = new MemoryStream();
            byte[] compressedBuffer = new byte[x.Length];
            x.Read(compressedBuffer, 0, compressedBuffer.Length);

            // The result is four bytes longer than the compressed data, so 500 compressed bytes
            // become 504, with the payload starting at index 4.
            byte[] finalBuffer = new byte[compressedBuffer.Length + 4];
            System.Buffer.BlockCopy(compressedBuffer, 0, finalBuffer, 4, compressedBuffer.Length);
            // BitConverter.GetBytes on the long Length yields eight bytes, and only the first four
            // are copied, in the machine's byte order.
            System.Buffer.BlockCopy(
                BitConverter.GetBytes(buffer.Length), 0, finalBuffer, 0, 4);

            // FINAL STEP
            return new System.IO.MemoryStream(finalBuffer);
        }

        /// <summary>
        /// Treats gzBuffer as BZip2 data from its first byte, inflates it one byte at a time until
        /// ReadByte returns -1, and decodes the result as UTF-8 text.
        /// </summary>
        public static String DecompressMemoryBZip2(byte[] gzBuffer)
        {
            MemoryStream m = new MemoryStream(gzBuffer);
            m.Position = 0;
            SharpCompress.Compressor.BZip2.BZip2Stream zipStream =
                        new SharpCompress.Compressor.BZip2.BZip2Stream(m,
                            SharpCompress.Compressor.CompressionMode.Decompress,
                            false);


            MemoryStream x = new MemoryStream();

            Int32 i;
            i = zipStream.ReadByte();
            while (i != -1)
            {
                x.WriteByte((Byte)i);
                i = zipStream.ReadByte();
            }
            x.Position = 0;

            // Decoding happens only after every byte is collected, so a multi-byte UTF-8 character
            // is never split.
            String y = System.Text.Encoding.UTF8.GetString(x.ToArray(), 0, (int)x.Length);
            return y;
        }

        #region GetBaseUrl(), GetIcon(), GetParamString(), GetParamInt()

        /// <summary>
        /// Precedence is: the URL-decoded UrlBase parameter, then the host address cut after
        /// "Rest/", then a fixed local default. Any exception, such as a missing
        /// Application.Current, yields null.
        /// </summary>
        public static String GetBaseUrl(IDictionary<String, String> initParameters)
        {
            try
            {
                String baseUrl = GetParamString(initParameters, "UrlBase", "");
                if (baseUrl.Length == 0)
                {
                    // The hosting address is cut just after its "Rest/" segment, so the service
                    // root is kept and the rest of the path is dropped.
                    String source = Application.Current.Host.Source.ToString();
                    int restIndex = source.IndexOf("Rest/");
                    if (restIndex >= 0)
                    {
                        baseUrl = source.Substring(0, restIndex + "Rest/".Length);
                    }
                    else
                    {
                        baseUrl = "http://localhost/mdService1Rest/";
                    }
                }
                return baseUrl;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a new Image whose source points at the "Image/" endpoint under the base URL,
        /// with the code as a query value. Any exception while building it, such as an address that
        /// Uri cannot parse, yields null.
        /// </summary>
        public static System.Windows.Controls.Image GetIcon(IDictionary<String, String> initParameters, String code)
        {
            try
            {
                System.Windows.Controls.Image icon = new System.Windows.Controls.Image();
                // The code is URL-encoded so that characters like '&' or spaces stay inside the
                // icode value.
                icon.Source = new BitmapImage(new Uri(GetBaseUrl(initParameters) + "Image/?icode=" + HttpUtility.UrlEncode(code)));
                return icon;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns defaultValue when the key is missing, because the dictionary indexer throws, and
        /// also when the dictionary is null. A found value is URL-decoded, so "a%20b" comes back as
        /// "a b".
        /// </summary>
        public static String GetParamString(IDictionary<String, String> initParameters, String code, String defaultValue)
        {
            try
            {
                String v = initParameters[code];
                return HttpUtility.UrlDecode(v);
            }
            catch
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// ValInt never throws, so defaultValue is returned only when the key cannot be read. A
        /// present but non-numeric value such as "abc" gives 0, not the default.
        /// </summary>
        public static Int32 GetParamInt(IDictionary<String, String> initParameters, String code, Int32 defaultValue)
        {
            try
            {
                String v = initParameters[code];
                return Library.ValInt(HttpUtility.UrlDecode(v));
            }
            catch
            {
                return defaultValue;
            }
        }

        #endregion
        /// <summary>
        /// Runs in three steps: JavaScriptDecode for escapes, then turns \' into a quote and both
        /// &lt;br&gt; spellings into newlines, then HtmlDecode for any entities the earlier steps
        /// left.
        /// </summary>
        public static String ErrorMessageDecode(String errorMessage)
        {
            errorMessage = JavaScriptDecode(errorMessage);
            errorMessage = errorMessage.Replace(@"\'", @"'").Replace("<br />", "\n").Replace("<br/>", "\n");
            return HttpUtility.HtmlDecode(errorMessage);
        }
        /// <summary>
        /// Handles a null buffer by returning the four-letter text "null", not a null reference.
        /// Only a fixed set of escapes and entities is undone.
        /// </summary>
        public static String JavaScriptDecode(String buffer)
        {
            if (buffer == null)
            {
                return "null";
            }
            if (buffer.Length == 0)
            {
                return "";
            }
            // Skips all escape handling when the text has no backslash at all.
            if (buffer.Contains(@"\"))
            {
                if (buffer.Contains(@"\u"))
                {
                    buffer = buffer.Replace(@"\u003d", "=");
                    buffer = buffer.Replace(@"\u003c", "<");
                    buffer = buffer.Replace(@"\u003e", ">");
                    buffer = buffer.Replace(@"\u0026", @"&");
                    buffer = buffer.Replace(@"\u0027", @"'");
                    buffer = buffer.Replace(@"\u0022", @"""");
                    buffer = buffer.Replace(@"\u20ac", @"€");
                    buffer = buffer.Replace(@"\u00a3", @"£");
                    buffer = buffer.Replace(@"\u00a5", @"¥");
                }
                // Each escape is read once, left to right, so an escaped backslash followed by 'n'
                // ("\\n") stays a backslash and 'n'.
                buffer = System.Text.RegularExpressions.Regex.Replace(buffer, @"\\[\\nrt]", m => m.Value == @"\n" ? "\n" : m.Value == @"\r" ? "\r" : m.Value == @"\t" ? "\t" : @"\");
            }
            // Every entity ends in ';', so text without one skips entity decoding.
            if (buffer.Contains(";"))
            {
                buffer = buffer.Replace(@"&quot;", @"""");
                buffer = buffer.Replace(@"&lt;", "<");
                buffer = buffer.Replace(@"&gt;", ">");
                // &amp; is decoded after &lt; and &gt;, so "&amp;lt;" becomes "&lt;" and is not
                // decoded twice.
                buffer = buffer.Replace(@"&amp;", "&");
                // Checks again, because the named-entity replacements may have consumed every ';'.
                if (buffer.Contains(";"))
                {
                    // Only these numeric entities are decoded; others such as &#169; stay as
                    // written.
                    buffer = buffer.Replace(@"&#34;", @"""");
                    buffer = buffer.Replace(@"&#39;", @"'");
                    buffer = buffer.Replace(@"&#32;", " ");
                    buffer = buffer.Replace(@"&#36;", @"$");
                    buffer = buffer.Replace(@"&#60;", "<");
                    buffer = buffer.Replace(@"&#62;", ">");
                    buffer = buffer.Replace(@"&#59;", @";");
                }
            }
            return buffer;
        }

        /// <summary>
        /// Produces culture-neutral text: null and DBNull give "&lt;null&gt;", dates use ISO-style
        /// patterns, floating and decimal numbers use '.' as the decimal mark, booleans give "1" or
        /// "0", and every other type uses its own ToString.
        /// </summary>
        public static String FormatObject(Object value)
        {
            if (value == null)
                return "<null>";
            if (value == System.DBNull.Value)
                return "<null>";

            if (value is String)
                return value.ToString();
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                // A value at exactly 00:00:00 prints as yyyy-MM-dd only. Any non-zero hour, minute
                // or second adds " HH:mm:ss". Milliseconds are ignored by both the test and the
                // output.
                if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                {
                    return String.Format("{0:yyyy-MM-dd}", value);
                }
                else
                {
                    return String.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
                }
            }
            if (value is DateTimeOffset)
            {
                DateTimeOffset dt = (DateTimeOffset)value;
                // Follows the same midnight rule, using the offset value's own clock fields; the
                // offset itself is not printed.
                if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                {
                    return String.Format("{0:yyyy-MM-dd}", value);
                }
                else
                {
                    return String.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
                }
            }

            if (value is int || value is Int16 || value is Int32)
                return value.ToString();
            // ToString follows the current culture, so a German culture turns 1.5 into "1,5",
            // which the replacement changes back to "1.5".
            if ((value is double || value is Double || value is float || value is Single || value is decimal || value is Decimal))
            {
                String v = value.ToString();
                if (v.Contains(","))
                {
                    v = v.Replace(",", ".");
                }
                return v;
            }
            // True becomes "1" and false becomes "0", not "True" or "False".
            if (value is bool || value is bool)
            {
                if ((Boolean)value == true)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            // Types not matched above, such as long or byte, fall through to their own ToString.
            return value.ToString();
        }
        /// <summary>
        /// Reads a tab-terminated value that follows code. With v "a=1\tb=2\t" and code "b=", it
        /// finds index 4, keeps "2\t" from index 6, and returns "2". A missing code, or no tab
        /// after it, gives "". Only the first occurrence of code is used, and at most 10000
        /// characters after it are scanned.
        /// </summary>
        public static String SectionValueGet(String v, String code)
        {
            int x = v.IndexOf(code);
            if (x < 0)
            {
                return "";
            }
            else
            {
                v = Library.MidZ(v, x + code.Length, 10000);
                x = v.IndexOf("\t");
                return Library.MidZ(v, 0, x);
            }
        }
        /// <summary>
        /// A Substring that never throws: it returns "" for empty text, a count of zero or less, or
        /// a start at or past the end, and it clips the count to the text. MidZ("abc", 1, 10)
        /// returns "bc".
        /// </summary>
        public static String MidZ(String buffer, int start, int numberOfChars)
        {
            if (buffer.Length <= 0 || numberOfChars <= 0 || start >= buffer.Length)
            {
                return "";
            }

            int lengthSubstring = numberOfChars;
            // A negative start moves to 0 without reducing the count, so MidZ("abcdef", -2, 3)
            // returns "abc".
            if (start < 0) { start = 0; }
            if (start + lengthSubstring >= buffer.Length)
            {
                lengthSubstring = buffer.Length - start;
            }
            if (lengthSubstring <= 0)
            {
                return "";
            }
            return buffer.Substring(start, lengthSubstring);
        }

        /// <summary>
        /// Returns the HTML-decoded text between the first bracketOpen and its matching
        /// bracketClose, or defaultValue when no block is found.
        /// </summary>
        public static String FindBlockXML(String bracketOpen, String bracketClose, String buffer, String defaultValue)
        {
            String resultWithTags, resultWithoutTags;
            if (FindBlock(bracketOpen, "", bracketClose, ref buffer, out resultWithTags, out resultWithoutTags))
            {
                return System.Windows.Browser.HttpUtility.HtmlDecode(resultWithoutTags);
            }
            return defaultValue;
        }
        /// <summary>
        /// Convenience form with no second opener and no nested closer.
        /// </summary>
        public static Boolean FindBlock(String bracketOpen, String bracketClose,
            ref String buffer, out String resultWithTags, out String resultWithoutTags)
        {
            return FindBlock(bracketOpen, "", bracketClose, ref buffer, out resultWithTags, out resultWithoutTags);
        }
        /// <summary>
        /// Convenience form with no nested closer.
        /// </summary>
        public static Boolean FindBlock(String bracketOpen, String bracketOpen2, String bracketClose, ref String buffer,
            out String resultWithTags, out String resultWithoutTags)
        {
            return FindBlock(bracketOpen, bracketOpen2, bracketClose, "", ref buffer,
                out resultWithTags, out resultWithoutTags);
        }
        /// <summary>
        /// Finds the first bracketOpen and returns, through the out values, the block up to its
        /// matching closer both with and without the brackets. It tracks nesting depth, and also
        /// counts bracketOpen2 as an opener. It ignores brackets inside single or double quotes,
        /// and can end a block early at bracketNestedClose. Both out values are "" when it fails
        /// early.
        /// </summary>
        public static Boolean FindBlock(String bracketOpen, String bracketOpen2, String bracketClose, String bracketNestedClose, ref String buffer,
            out String resultWithTags, out String resultWithoutTags)
        {
            resultWithTags = "";
            resultWithoutTags = "";

            if (buffer.Length == 0)
            {
                return false;
            }

            // Only the first bracketOpen counts; any text before it is ignored.
            int indexStart = buffer.IndexOf(bracketOpen);

            if (indexStart < 0)
            {
                return false;
            }
            int indexEnd = 0;
            // When both brackets are the same text, as with quote marks, the closer search starts
            // one character after the opener so that the opener does not match itself.
            if (bracketOpen.Equals(bracketClose) == true)
            {
                if (buffer.Length - 1 == indexStart)
                {
                    return false;
                }
                indexEnd = buffer.IndexOf(bracketClose, indexStart + 1);
            }
            else
            {
                // With an opener such as "<x>" and a closer ">", the search starts after the whole
                // opener so that its own '>' is not taken as the end.
                if (bracketOpen.Contains(bracketClose))
                {
                    if (indexStart + bracketOpen.Length <= buffer.Length)
                    {
                        indexEnd = buffer.IndexOf(bracketClose, indexStart + bracketOpen.Length);
                    }
                }
                else
                {
                    indexEnd = buffer.IndexOf(bracketClose, indexStart);
                }
            }
            // An opener with no closer anywhere after it fails straight away.
            if (indexEnd < 0)
            {
                return false;
            }

            String resultCandidate = buffer.Substring(indexStart, indexEnd - indexStart + bracketClose.Length);

            // A fast path applies when bracketOpen occurs only once, so no nesting is possible,
            // and bracketOpen2 is not inside the candidate: the block is then simply the text from
            // the opener to the first closer.
            if (buffer.IndexOf(bracketOpen, indexStart + 1) < 0)
            {
                if ((bracketOpen2.Length == 0 || resultCandidate.IndexOf(bracketOpen2) == -1))
                {
                    // Here bracketOpen occurs no further on, so indexStartNested is -1 and any
                    // later bracketNestedClose ends the block.
                    if (bracketNestedClose.Length > 0)
                    {
                        int indexStartNested = buffer.IndexOf(bracketOpen, indexStart + 1);
                        int indexEndNested = buffer.IndexOf(bracketNestedClose, indexStart + 1);
                        if (indexEndNested >= 0)
                        {
                            if (indexEndNested < indexStartNested || indexStartNested == -1)
                            {
                                resultWithTags = buffer.Substring(indexStart, indexEndNested - indexStart + bracketNestedClose.Length);
                                resultWithoutTags = buffer.Substring(indexStart + bracketOpen.Length, indexEndNested - indexStart - bracketOpen.Length);
                                return true;
                            }
                        }
                    }
                    // For "x<b>hi</b>y" with "<b>" and "</b>", the opener is at index 1 and the
                    // closer at 6, so with tags gives "<b>hi</b>" and without tags gives "hi".
                    resultWithTags = resultCandidate;
                    resultWithoutTags = resultCandidate.Substring(bracketOpen.Length, resultCandidate.Length - bracketOpen.Length - bracketClose.Length);
                    return true;
                }
            }
            // Slow path: scans from the opener with a depth counter and two quote flags, so that
            // brackets inside '...' or "..." are not counted.
            int nestedBraces = 0;
            Boolean indQuote1 = false;
            Boolean indQuote2 = false;
            Boolean sameBraces = bracketOpen.Equals(bracketClose);
            for (int p = indexStart; p < buffer.Length; p++)
            {
                String c = buffer.Substring(p, 1);
                switch (c)
                {
                    case @"""":
                        // Quote characters are not tracked for comment-style openers, whose
                        // content may hold unmatched quotes.
                        if (bracketOpen.Equals("<!--") == false && bracketOpen.Equals("/*") == false)
                        {
                            indQuote1 = !indQuote1;
                        }
                        break;
                    case @"'":
                        if (bracketOpen.Equals("<!--") == false && bracketOpen.Equals("/*") == false)
                        {
                            indQuote2 = !indQuote2;
                        }
                        break;
                }


                // With identical brackets, the first unquoted closer after the opener ends the
                // block. A closer in the final position is excluded by the bound and is left to
                // the check after the loop.
                if (sameBraces)
                {
                    if (p > indexStart + bracketOpen.Length - 1 && p < buffer.Length - bracketClose.Length
                        && indQuote1 == false && indQuote2 == false
                        && buffer.Substring(p, bracketClose.Length).Equals(bracketClose))
                    {
                        resultWithTags = buffer.Substring(indexStart, p - indexStart + bracketClose.Length);
                        resultWithoutTags = buffer.Substring(indexStart + bracketOpen.Length, p - indexStart - bracketOpen.Length);
                        return true;
                    }
                    continue;
                }
                // A match of the second opener raises the depth like bracketOpen and is skipped as
                // a whole.
                if (bracketOpen2.Length > 0)
                {
                    if (p + bracketOpen2.Length - 1 < buffer.Length
                        && buffer.Substring(p, bracketOpen2.Length).Equals(bracketOpen2)
                        && indQuote1 == false && indQuote2 == false)
                    {
                        nestedBraces++;
                        p = p + bracketOpen2.Length - 1;
                        continue;
                    }
                }
                // For "a{b{c}d}e" with "{" and "}", the depth goes 1, 2, 1 and then 0 at index 7,
                // so with tags gives "{b{c}d}" and without tags gives "b{c}d".
                if (p + bracketOpen.Length - 1 < buffer.Length
                    && buffer.Substring(p, bracketOpen.Length).Equals(bracketOpen)
                    && indQuote1 == false && indQuote2 == false)
                {
                    nestedBraces++;
                    p = p + bracketOpen.Length - 1;
                    continue;
                }
                if (p + bracketClose.Length - 1 < buffer.Length
                    && buffer.Substring(p, bracketClose.Length).Equals(bracketClose)
                    && indQuote1 == false && indQuote2 == false)
                {
                    nestedBraces--;
                    // When a closer brings the depth back to 1 and the nested closer comes before
                    // the next opener, the block ends at that nested closer.
                    if (nestedBraces == 1 && bracketNestedClose.Length > 0)
                    {
                        int indexStartNested = buffer.IndexOf(bracketOpen, p);
                        int indexEndNested = buffer.IndexOf(bracketNestedClose, p);
                        if (indexEndNested >= 0)
                        {
                            if (indexEndNested < indexStartNested || indexStartNested == -1)
                            {
                                resultWithTags = buffer.Substring(indexStart, indexEndNested - indexStart + bracketNestedClose.Length);
                                resultWithoutTags = buffer.Substring(indexStart + bracketOpen.Length, indexEndNested - indexStart - bracketOpen.Length);
                                return true;
                            }
                        }
                    }
                }

                // Reaching depth 0 ends the block at the current closer. When a nested closer is
                // configured, it is a failure instead, because only the nested closer may end the
                // block then.
                if (nestedBraces == 0)
                {
                    if (bracketNestedClose.Length > 0)
                    {
                        return false;
                    }
                    resultWithTags = buffer.Substring(indexStart, p - indexStart + bracketClose.Length);
                    resultWithoutTags = buffer.Substring(indexStart + bracketOpen.Length, p - indexStart - bracketOpen.Length);
                    return true;
                }
            }//end for

            // The scan ran off the end without closing. Both out values hold the rest of the
            // buffer from the opener, even if false is returned.
            resultWithTags = buffer.Substring(indexStart, buffer.Length - indexStart);
            resultWithoutTags = resultWithTags;
            // Covers a closer in the last position. With "'" as both brackets and the buffer 'ab',
            // this strips the quotes and returns ab.
            if (sameBraces && resultWithTags.Length > (bracketOpen.Length) && resultWithTags.StartsWith(bracketOpen) && resultWithTags.EndsWith(bracketClose))
            {
                resultWithoutTags = MidZ(resultWithoutTags, bracketOpen.Length, 128000);
                resultWithoutTags = MidZ(resultWithoutTags, 0, resultWithoutTags.Length - bracketClose.Length);
                return true;
            }
            // Still one level open, and the remainder is itself wrapped in the brackets, so the
            // wrapping is stripped and the result is accepted.
            if (nestedBraces == 1 && resultWithoutTags.StartsWith(bracketOpen) && resultWithoutTags.EndsWith(bracketClose))
            {
                resultWithoutTags = MidZ(resultWithoutTags, bracketOpen.Length, resultWithoutTags.Length);
                resultWithoutTags = MidZ(resultWithoutTags, 0, resultWithoutTags.Length - bracketClose.Length);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Converts anything Convert.ToInt32 accepts. Null, or any value that cannot be converted,
        /// including one out of range, gives 0, and the method never throws.
        /// </summary>
        public static int ValInt(object value)
        {
            try
            {
                if (value == null)
                {
                    return 0;
                }
                return Convert.ToInt32(value);
            }
            catch
            {
                // Retries text with a '.' by parsing it as a double and rounding through the
                // "{0:0}" pattern. In a culture that reads '.' as the decimal mark, "12.7" becomes
                // "13" and then 13.
                if (value.ToString().Contains("."))
                {
                    try
                    {
                        return Convert.ToInt32(
                            String.Format("{0:0}", Convert.ToDouble(value)));
                    }
                    catch
                    {
                        return 0;
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// Any failure, such as an empty string or bad hex digits, yields a gray brush instead of
        /// an exception.
        /// </summary>
        public static System.Windows.Media.Brush ValColorBrush(String value)
        {
            try
            {
                value = value.Trim();
                if (!value.StartsWith("#"))
                {
                    // Capitalizes only the first letter of a name, so "red" and "RED" both become
                    // "Red", matching the Colors property names that ValColor looks up.
                    value = Library.MidZ(value, 0, 1).ToUpper() + Library.MidZ(value.ToLower(), 1, 100);
                }
                System.Windows.Media.Color color = Library.ValColor(value);
                return new SolidColorBrush(color);
            }
            catch
            {
                return new SolidColorBrush(System.Windows.Media.Colors.Gray);
            }
        }
        /// <summary>
        /// Maps a color name to hex back and fore colors. "Default", unknown names and the lighter
        /// named colors leave foreColor empty. A value starting with '#' is passed through as the
        /// back color, and only "#000000" also gets a "#FFFFFF" fore color.
        /// </summary>
        public static void GetColours(String colorAsEnumName, out String backColor, out String foreColor)
        {
            backColor = "";
            foreColor = "";
            if (colorAsEnumName.Equals("Default"))
            {
                return;
            }
            if (colorAsEnumName.StartsWith("#"))
            {
                backColor = colorAsEnumName;
                if (colorAsEnumName.Equals("#000000"))
                {
                    foreColor = "#FFFFFF";
                }
                return;
            }

            // Comparisons are exact and case-sensitive, so "red" matches none of the names and
            // both outputs stay "".
            if (colorAsEnumName.Equals("Red"))
            {
                backColor = "#FFCCCC";
            }
            if (colorAsEnumName.Equals("Blue"))
            {
                backColor = "#C6DEFF";
            }
            if (colorAsEnumName.Equals("Sky"))
            {
                backColor = "#CCFFFF";
            }
            if (colorAsEnumName.Equals("Green"))
            {
                backColor = "#AAE1AA";
            }
            if (colorAsEnumName.Equals("Yellow"))
            {
                backColor = "#FFF6B0";
            }
            if (colorAsEnumName.Equals("Orange"))
            {
                backColor = "#FFCC99";
            }
            if (colorAsEnumName.Equals("Brown"))
            {
                backColor = "#EBDDE2";
            }
            if (colorAsEnumName.Equals("Purple"))
            {
                backColor = "#E2C9D3";
            }
            if (colorAsEnumName.Equals("Black"))
            {
                backColor = "#000000";
                foreColor = "#FFFFFF";
            }
            if (colorAsEnumName.Equals("Grey"))
            {
                backColor = "#F0F0F0";
            }
            if (colorAsEnumName.Equals("White"))
            {
                backColor = "#FFFFFF";
                foreColor = "#000000";
            }
            if (colorAsEnumName.Equals("DarkRed"))
            {
                backColor = "#660000";
                foreColor = "#FFFFFF";
            }
            if (colorAsEnumName.Equals("DarkBlue"))
            {
                backColor = "#000066";
                foreColor = "#FFFFFF";
            }
            if (colorAsEnumName.Equals("DarkGreen"))
            {
                backColor = "#006633";
                foreColor = "#FFFFFF";
            }
            if (colorAsEnumName.Equals("DarkYellow"))
            {
                backColor = "#EAC117";
            }
            if (colorAsEnumName.Equals("DarkOrange"))
            {
                backColor = "#E56717";
                foreColor = "#FFFFFF";
            }
            if (colorAsEnumName.Equals("DarkBrown"))
            {
                backColor = "#663300";
                foreColor = "#FFFFFF";
            }
            if (colorAsEnumName.Equals("DarkPurple"))
            {
                backColor = "#461B7E";
                foreColor = "#FFFFFF";
            }
            if (colorAsEnumName.Equals("DarkGrey"))
            {
                backColor = "#4C4646";
                foreColor = "#FFFFFF";
            }
        }


        /// <summary>
        /// Parses "#" hex forms or a Colors property name into a Color. An unknown name gives
        /// Black, and an empty string throws at the index.
        /// </summary>
        public static System.Windows.Media.Color ValColor(String ColorString)
        {
            System.Windows.Media.Color x = System.Windows.Media.Colors.Black;  /* default assumption*/
            if (ColorString[0].ToString() == "#")
            {
                Byte A;
                Byte R1;
                Byte G;
                Byte B;
                // Every channel starts at 255, so a '#' string of any length not handled below
                // becomes opaque white.
                A = 255;
                R1 = 255;
                G = 255;
                B = 255;
                // The nine-character form is #AARRGGBB with an explicit alpha.
                if (ColorString.Length == 9)
                {
                    A = (Byte)Convert.ToUInt32(ColorString.Substring(1, 2),
                        16);
                    R1 = (Byte)Convert.ToUInt32(ColorString.Substring(3, 2),
                        16);
                    G = (Byte)Convert.ToUInt32(ColorString.Substring(5, 2),
                        16);
                    B = (Byte)Convert.ToUInt32(ColorString.Substring(7, 2),
                        16);
                }
                else if (ColorString.Length == 7)
                {
                    // The seven-character form is #RRGGBB, with alpha left at 255.
                    R1 = (Byte)Convert.ToUInt32(ColorString.Substring(1, 2),
                        16);
                    G = (Byte)Convert.ToUInt32(ColorString.Substring(3, 2),
                        16);
                    B = (Byte)Convert.ToUInt32(ColorString.Substring(5, 2),
                        16);
                }
                else if (ColorString.Length == 4)
                {
                    // In the short #RGB form each digit is doubled, so "#F80" gives FF, 88 and 00.
                    R1 = (Byte)Convert.ToUInt32(ColorString.Substring(1, 1) + ColorString.Substring(1, 1),
                        16);
                    G = (Byte)Convert.ToUInt32(ColorString.Substring(2, 1) + ColorString.Substring(2, 1),
                        16);
                    B = (Byte)Convert.ToUInt32(ColorString.Substring(3, 1) + ColorString.Substring(3, 1),
                        16);
                }
                else if (ColorString.Length == 3)
                {
                    // The three-character form holds one two-digit level used for red, green and
                    // blue alike, giving a gray.
                    R1 = (Byte)Convert.ToUInt32(ColorString.Substring(1, 2),
                    16);
                    G = R1;
                    B = G;
                }
                x = System.Windows.Media.Color.FromArgb(A, R1, G, B);
            }
            else
            {
                // Looks up a static property of Colors by its exact, case-sensitive name; a name
                // with no such property leaves the Black default.
                Type colorStruct = typeof(System.Windows.Media.Colors);
                if (colorStruct.GetProperty(ColorString) != null)
                {
                    object htmlColor = colorStruct.InvokeMember(ColorString,
                       System.Reflection.BindingFlags.GetProperty, null, null, null);
                    if (htmlColor != null)
                    {
                        x = (System.Windows.Media.Color)htmlColor;
                    }
                }
            }
            return x;
        }

        /// <summary>
        /// Throws for a non-enum type. Otherwise it returns one value per public static field,
        /// which for an enum means each named member, parsed back by exact name.
        /// </summary>
        public static List<T> GetValueList<T>() where T : struct
        {
            Type t = typeof(T);

            if (!t.IsEnum)
            {
                throw new InvalidOperationException("Specified generic parameter must be an enumeration.");
            }

            List<T> list = new List<T>();

            System.Reflection.FieldInfo[] fis = t.GetFields(
                 System.Reflection.BindingFlags.Static
               | System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.FieldInfo fi in fis)
            {
                list.Add((T)Enum.Parse(t, fi.Name, false));
            }
            return list;
        }
        /// <summary>
        /// Returns the names of the type's public static fields. For an enum these are its member
        /// names; aliases that share a value are listed separately.
        /// </summary>
        public static List<String> GetNames(Type e)
        {
            List<String> list = new List<String>();

            System.Reflection.FieldInfo[] fis = e.GetFields(
                 System.Reflection.BindingFlags.Static
               | System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.FieldInfo fi in fis)
            {
                list.Add(fi.Name);
            }
            return list;
        }
        /// <summary>
        /// Unboxes each member as Int32, which works only for enums whose underlying type is int;
        /// others throw InvalidCastException. Returns an int array typed as Array.
        /// </summary>
        public static Array GetValues(this Enum e)
        {
            List<int> list = new List<int>();

            System.Reflection.FieldInfo[] fis = e.GetType().GetFields(
                 System.Reflection.BindingFlags.Static
               | System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.FieldInfo fi in fis)
            {
                list.Add((Int32)Enum.Parse(e.GetType(), fi.Name, false));
            }
            return list.ToArray();
        }

    }
}
