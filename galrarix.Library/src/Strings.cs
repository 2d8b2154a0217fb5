using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Collections.Generic;
using System.Xml;

namespace galrarix.Library
{
    /// <summary>
    /// All members are static, and several are extension methods on string or object, so a call
    /// such as text.MidZ(1) is the same as Strings.MidZ(text, 1).
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Convert string to an Encoding object/codepage
        /// </summary>
        /// <param name="codePage"></param>
        /// <returns></returns>
        public static Encoding EncodingGet(string codePage)
        {
            // A null or empty name gives Encoding.Default, the same result as the catch below
            // gives for any name that fails to resolve.
            if (string.IsNullOrEmpty(codePage)) return Encoding.Default;

            // Normalizing makes "utf-8", "UTF 8" and "Utf8" all become "UTF8", so the tests below
            // can match by substring. Only the match copy is normalized; the original name is kept
            // for the final GetEncoding call.
            string cp = codePage.Trim().Replace("-", "").Replace(" ", "").ToUpper();
            try
            {
                // The tests run in order and the first substring hit wins, so the order decides
                // the result: "UTF8BOM" is taken by the UTF8 test before the BOM test is reached.
                if (cp.Contains("ANSI")) return Encoding.ASCII;
                // The big-endian check sits inside the UNICODE test because "UNICODEBIGENDIAN"
                // would otherwise be caught here as plain Unicode. Example: "Unicode (Big-Endian)"
                // normalizes to "UNICODE(BIGENDIAN)" and returns Encoding.BigEndianUnicode.
                if (cp.Contains("UNICODE")) return cp.Contains("BIGENDIAN") ? Encoding.BigEndianUnicode : Encoding.Unicode;
                // "utf-16" normalizes to "UTF16" and maps to Encoding.Unicode, the little-endian
                // UTF-16 encoding.
                if (cp.Contains("UTF16")) return Encoding.Unicode;
                if (cp.Contains("UTF7")) return Encoding.UTF7;
                if (cp.Contains("UTF8")) return Encoding.UTF8;
                if (cp.Contains("UTF32")) return Encoding.UTF32;
                // Shift-JIS is requested by its Windows code page number; GetEncoding throws if
                // that code page is not available, and the catch then returns Encoding.Default.
                if (cp.Contains("SHIFTJIS")) return Encoding.GetEncoding(932);
                if (cp.Contains("BigEndianUnicode".ToUpper())) return Encoding.BigEndianUnicode;
                // Reached only by names containing "BOM" that none of the tests above matched.
                if (cp.Contains("BOM")) return Encoding.UTF8;
                if (cp.Contains("DEFAULT")) return Encoding.Default;
                // A normalized name that starts with a digit is passed through Data.ValInt and
                // used as a code page number, for example "1252". A name made only of spaces
                // leaves cp empty, so cp[0] throws and the catch returns Encoding.Default.
                if (cp[0] >= '0' && cp[0] <= '9') return Encoding.GetEncoding(galrarix.Library.Data.ValInt(cp));  // if number do this for system codepages
                // The untouched original name is used here, so hyphenated web names such as
                // "iso-8859-1" keep their hyphens when the framework looks them up.
                return Encoding.GetEncoding(codePage);
            }
            catch { }
            // Reached only after an exception, such as an unknown name or an unsupported code
            // page.
            return Encoding.Default;
        } // end EncodingGet

        // ===================================================================================================
        /// <summary>
        /// Sed to convert the underscores [_'] quotes to regular double quotes. Used when outputting text to the user so they see what it looks like.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string CodeGroomQuotesOut(string value)
        {
            // Null gives "" rather than null, so callers can append the result directly.
            if (string.IsNullOrEmpty(value)) return "";

            // Trimming first lets quotes that are surrounded by whitespace still be seen as the
            // outer quotes.
            value = value.Trim();
            // A matched pair is either two straight quotes or curly open and close quotes.
            // Example: "“abc”" becomes "abc". A single "\"" also counts as a pair here and ends as
            // "".
            if ((value.StartsWith("\"") && value.EndsWith("\"")) || (value.StartsWith("“") && value.EndsWith("”")))
            {
                // MidZ clamps the count, so asking for the full length yields everything after the
                // first character; Trim here removes the spaces that followed the opening quote.
                value = Strings.MidZ(value, 1, (value.Length)).Trim();
                // Drops the closing quote; spaces in front of it are kept, so "\" a b \"" ends as
                // "a b ".
                value = Strings.MidZ(value, 0, (value.Length - 1));
            }
            else
            {
                // With no matching pair, each side is handled on its own, so a straight opening
                // quote with a curly closing quote still loses both.
                if (value.StartsWith("\"") || value.StartsWith("“"))
                    value = Strings.MidZ(value, 1, (value.Length)).Trim();
                if (value.EndsWith("\"") || value.EndsWith("”"))
                    value = Strings.MidZ(value, 0, (value.Length - 1));
            }
            // Only one layer of quotes is removed; inner quotes stay as they are.
            return value;
        } // end CodeGroomQuotesOut

        // ==================================================================================================
        /// <summary>
        /// Return search string for regular expression using backslash or single quote as escape chars
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        public static string RegExProtect(string search)
        {
            // Null or empty gives "", which a regex treats as matching the empty string.
            if (String.IsNullOrEmpty(search)) return "";

            // Backslashes are doubled before any other escape is added; doing this later would
            // double the backslashes that the later steps insert.
            if (search.Contains(@"\"))
                search = search.Replace(@"\", @"\\");

            // Each Contains test only skips a needless Replace; the result is the same without it.
            if (search.Contains("[") || search.Contains("]"))
                search = search.Replace("[", @"\[").Replace("]", @"\]");

            if (search.Contains("{") || search.Contains("}"))
                search = search.Replace("{", @"\{").Replace("}", @"\}");

            // The aim is a pattern that matches the text literally. Example: "(a+b)*2" becomes
            // "\(a\+b\)\*2".
            if (search.Contains("(") || search.Contains(")"))
                search = search.Replace("(", @"\(").Replace(")", @"\)");

            if (search.Contains("."))
                search = search.Replace(".", @"\.");

            if (search.Contains("?"))
                search = search.Replace("?", @"\?");

            if (search.Contains("*"))
                search = search.Replace("*", @"\*");

            if (search.Contains("^"))
                search = search.Replace("^", @"\^");

            if (search.Contains("+"))
                search = search.Replace("+", @"\+");

            if (search.Contains("|"))
                search = search.Replace("|", @"\|");

            if (search.Contains("$"))
                search = search.Replace("$", @"\$");

            // Characters that are not listed, such as '-' or '#', are left as is; outside a
            // character class (brackets are escaped above) they match literally in a pattern used
            // without extra options.
            return search;
        }// end RegExProtect
        // ==================================================================================================
        /// <summary>
        /// Replace regular expression pattern search with new value
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="search"></param>
        /// <param name="replace"></param>
        /// <returns></returns>
        public static string RegExReplaceText(string buffer, string search, string replace)
        {
            // A null buffer gives ""; a null search or replace would throw at the Length or
            // Contains call that follows.
            if (buffer == null) return "";
            // An empty search would turn into an empty pattern that matches between every
            // character, so the buffer is returned unchanged instead.
            if (buffer.Length == 0 || search.Length == 0) return buffer;
            // In a .NET replacement string, '$' starts substitutions such as $1 or $&; doubling it
            // makes it literal. Example: a replace of "$5" becomes "$$5" and writes "$5".
            if (replace.Contains("$"))
                replace = replace.Replace("$", "$$"); // escape substitution markers in the replacement
            // Because the pattern is escaped, this acts as a literal, case-sensitive replace of
            // every occurrence.
            return Regex.Replace(buffer, RegExProtect(search), replace);
        }
        // ==================================================================================================
        public static int BreakLine(string text, int pos, int max)
        {
            // Find the longest line can be fit in the width
            int i = max - 1;
            // Scans back from the last character that fits (offset max-1 from pos) to the nearest
            // whitespace. Text must hold at least pos+max characters; WordWrap calls this only
            // when the remaining line is longer than max. Example: "hello world", pos 0, max 8:
            // index 7 'o', 6 'w', 5 ' ' stops the scan.
            while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
                i--;
            // No whitespace inside the window: the word is split hard at max characters.
            if (i < 0)
                return max;
            // Remove spaces at the end
            while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
                i--;
            // Returns a character count that excludes the trailing spaces; in the example, i steps
            // back to 4 and 5 is returned, giving "hello". When the only whitespace is at pos
            // itself the result is 0, and WordWrap then just skips that whitespace.
            return i + 1;
        } // end BreakLine

        /// <summary>
        /// Perform markup wordwrap
        /// </summary>
        /// <param name="text"></param>
        /// <param name="ignorUnderLength"></param>
        /// <returns></returns>
        public static string WordWrap2(string text, int ignorUnderLength)
        {
            // Null or empty is returned as given, so null stays null here, unlike WordWrap.
            if (String.IsNullOrEmpty(text)) return text;
            if (text.Length <= ignorUnderLength) return text;
            // Text without a space cannot be broken and is returned as is.
            if (!text.Contains(" ")) return text;
            // Text that already has line breaks is left alone, so at most one break is ever added
            // by this method.
            if (text.Contains("\n") || text.Contains("\r")) return text;

            try
            {
                // Splitting on single spaces turns runs of spaces into empty words; those are
                // rejoined with single spaces, so the spacing survives.
                string[] words = text.Split(' ');
                StringBuilder line = new StringBuilder();
                bool maxReached = false;
                // The break target is half the text length, lowered to the position of the last
                // space when that lies earlier, so the single break lands near the middle.
                int max = text.Length / 2;  // must be less than whole line length
                if (text.LastIndexOf(' ') < max)
                    max = text.LastIndexOf(' ');

                bool first = true;
                int ilen;
                for (int i = 0; i < words.Length; i++)
                {
                    // ilen is the index of the last character built so far, used to see whether
                    // the current line ends in a joining symbol.
                    ilen = line.Length - 1;
                    // After the break, the remaining words are appended with single spaces and no
                    // further checks.
                    if (maxReached)
                    {
                        if (!first)
                            line.Append(" "); // breakpoint before
                        line.Append(words[i]);
                        first = false;
                        continue;
                    }
                    // The length test includes the candidate word, so the break comes before the
                    // word that would reach max. Example: "aaa bbb ccc dddd" (16 chars) gives max
                    // 8; "aaa bbb" is 7, "aaa bbb ccc" is 11, so the result is "aaa bbb\r\nccc
                    // dddd".
                    if (!first && (line + " " + words[i]).Length >= max)
                    {
                        // A parenthesised token of up to five characters, such as "(USD)", stays
                        // on the first line; maxReached is not set, so the next word is tested
                        // against max again.
                        if (words[i].StartsWith("(") && words[i].EndsWith(")") && words[i].Length <= 5)
                        {
                            line.Append(" " + words[i]); // allow short acronyms not to break
                            first = false;
                            continue;
                        }
                        // A lone "-", "/", "\\" or ":" is kept with the text before it rather than
                        // starting the second line.
                        if (words[i].Equals("-") || words[i].Equals("/") || words[i].Equals("\\") || words[i].Equals(":"))
                        {
                            line.Append(" " + words[i]); // allow small words not to break
                            first = false;
                            continue;
                        }
                        if (ilen >= 0)
                        {
                            // When the line so far ends in one of these symbols, the next word
                            // stays attached too, so "from A -" keeps its following word.
                            if (line[ilen] == '-' || line[ilen] == '/' || line[ilen] == '\\' || line[ilen] == ':')
                            {
                                line.Append(" " + words[i]); // allow small words not to break
                                first = false;
                                continue;
                            }
                        }
                        // The one break this method inserts is a CRLF pair; maxReached stops any
                        // further breaks.
                        line.Append("\r\n" + words[i]); // breakpoint
                        maxReached = true;
                        first = false;
                        continue;
                    }
                    
                    if (!first) line.Append(" "); // breakpoint before
                    line.Append(words[i]);
                    first = false;
                }
                // An exception anywhere in the loop makes the catch below return the original text
                // unchanged.
                return line.ToString();
            }
            catch { return text; };
        } // end WordWrap2

        // =====================================================================================================
        /// <summary>
        /// Perform markup wordwrap
        /// </summary>
        /// <param name="text"></param>
        /// <param name="widthInChars"></param>
        /// <param name="newLingTag"></param>
        /// <returns></returns>
        public static string WordWrap(string text, int widthInChars, string newLingTag)
        {
            // Null or empty gives "", unlike WordWrap2, which returns its input.
            if (string.IsNullOrEmpty(text)) return "";
            StringBuilder sb = new StringBuilder();
            // A width below 1 would allow no characters per line, so the text is returned
            // unwrapped.
            if (widthInChars < 1)
            {
                return text;
             }
            
            // The outer loop walks one source line at a time; limit is where the next source line
            // starts, just past its tag, and becomes the next pos.
            for (int pos = 0, limit; pos < text.Length; pos = limit)
            {
                int nlIndex = text.IndexOf(newLingTag, pos);
                // The last line without a trailing tag runs to the end of the text; limit equal to
                // the length ends the loop after this line.
                if (nlIndex == -1) limit = nlIndex = text.Length;
                else limit = nlIndex + newLingTag.Length;
                // A non-empty line is cut into pieces of at most widthInChars, each followed by
                // the tag, so the output ends with the tag even when the input did not. Example:
                // "one two three", width 7, tag "\n" gives "one\ntwo\nthree\n".
                if (nlIndex > pos)
                {
                    // We have more lines to break
                    do
                    {
                        int len = nlIndex - pos;
                        // Only a remainder longer than the width is passed to BreakLine; a shorter
                        // one is emitted whole.
                        if (len > widthInChars) // Getting too long
                            len = BreakLine(text, pos, widthInChars);
                        sb.Append(text, pos, len);
                        sb.Append(newLingTag);
                        pos += len;
                        // Whitespace at the start of the next piece is skipped so continuation
                        // lines do not begin with spaces; this also lets the loop advance when
                        // BreakLine returns 0.
                        while (pos < nlIndex && char.IsWhiteSpace(text[pos]))
                            pos++;
                    } while (nlIndex > pos);
                }
                else
                {
                    // An empty source line (tag right at pos) keeps its line break, so blank lines
                    // survive.
                    sb.Append(newLingTag);
                }
            }
            return sb.ToString();
        } // end WordWrap

        // =====================================================================================================
        /// <summary>
        /// Convert string to stream
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static Stream ConvertToStream(string buffer)
        {
            // Bytes are UTF-8 without a byte order mark; a null string throws from GetBytes. The
            // caller owns the returned stream and should dispose it.
            return new MemoryStream(Encoding.UTF8.GetBytes(buffer));
        } // end ConvertToStream

        // ======================================================================================================
        /// <summary>
        /// Convert string builder to stream
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static Stream ConvertToStream(StringBuilder buffer)
        {
            // Same as the string overload, applied to the builder's current contents.
            return new MemoryStream(Encoding.UTF8.GetBytes(buffer.ToString()));
        } // end ConvertToStream

        // ====================================================================================================
        /// <summary>
        /// Convert byte array to stream
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static Stream ConvertToStream(byte[] buffer)
        {
            // The stream wraps the given array rather than a copy, so writes through the stream
            // change the array and the stream cannot grow past it.
            return new MemoryStream(buffer);
        } // end ConvertToStream
        // ====================================================================================================
        /// <summary>
        /// Handle SQL method for selecting JSON element
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="pathSep"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        public static string JSONPathForSqlGroom(string buf, string pathSep = "»", string prefix = "$.")
        {
            // Only the first character of pathSep is used as the split character. Example:
            // "Order»Line.Item" becomes ["Order", "Line.Item"] and ends as $."Order"."Line.Item",
            // keeping the dot inside a key.
            string[] vals = buf.Split(pathSep[0]); // don't use "."

            // Dots act as separators only when the text has no pathSep: "Customer.Name" becomes
            // $."Customer"."Name". A null buf throws at the Split above.
            if (buf.Contains(".") && !buf.Contains(pathSep))
                vals = buf.Split('.');

            string tmpVals = "";
            foreach (string s in vals)
            {
                // Elements are joined with "." except when the element already starts with a dot.
                if (tmpVals.Length > 0 && !s.StartsWith(".")) tmpVals += ".";
                // An element that already starts with a double quote is passed through
                // unquoted-again, so pre-quoted keys are not wrapped twice.
                if (s.StartsWith("\""))
                    tmpVals += s;
                else
                    tmpVals += "\"" + s + "\""; // JSON double quotes enclosed
            }
            // The prefix, "$." by default, is placed in front of the joined path.
            return prefix + tmpVals;
        }// end JSONPathForSqlGroom

        // ==================================================================================================
        private static string _JSONEncodeList1 = "=€£¥₤\\\"\n\r\t/\f\b";
        /// <summary>
        ///  Encode string to return acceptable format for CAST XML
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string JSONEncode(string buffer)
        {
            // Null becomes the unquoted JSON literal text null, which differs from the "" returned
            // for empty input.
            if (buffer == null) return "null";
            if (buffer.Length == 0) return "";

            // The pre-scan looks for any character in _JSONEncodeList1 and, when none is present,
            // returns the input itself without building a new string.
            bool encode = false;
            for (int i = 0; i < _JSONEncodeList1.Length; i++)
            {
                if (buffer.Contains(_JSONEncodeList1.Substring(i, 1)))
                {
                    encode = true;
                    break;
                }
            }
            if (!encode) return buffer;

            // --------------------------
            StringBuilder sb = new StringBuilder(buffer.Length + 100);
            for (int i = 0; i < buffer.Length; i++)
            {
                switch (buffer.Substring(i, 1))
                {
                    case "=": sb.Append("\\u003d"); continue;  // for old legacy COA header/registered data
                    case "€": sb.Append(@"\u20ac"); continue;
                    case "£": sb.Append(@"\u00a3"); continue;
                    case "¥": sb.Append(@"\u00a5"); continue;
                    case "₤": sb.Append(@"\u20a4"); continue;
                    case "฿": sb.Append(@"\u0e3f"); continue;
                    // A backslash is doubled so that the decoder reads it back as a single
                    // backslash.
                    case @"\":
                        sb.Append(@"\\"); continue;
                    // The forward slash is escaped here but not by JavaScriptEncode.
                    case "/":
                        sb.Append(@"\/"); continue;
                    case "\"":
                        sb.Append("\\\""); continue;
                    case "\n":
                        sb.Append(@"\n"); continue;
                    case "\r":
                        sb.Append(@"\r"); continue;
                    case "\t":
                        sb.Append(@"\t"); continue;
                    case "\f":
                        sb.Append(@"\f"); continue;
                    case "\b":
                        sb.Append(@"\b"); continue;
                }
                sb.Append(buffer.Substring(i, 1));
            }
            return sb.ToString();
        }
        // ===================================================================================================
        private static string _javaScriptEncodeList1 = "=€£¥₤\\\"\n\r\t\f\b'";
        /// <summary>
        /// The second list is the first without the single quote; it is used when single quotes are
        /// not being encoded, so a string whose only special character is ' comes back unchanged.
        /// </summary>
        private static string _javaScriptEncodeList2 = "=€£¥₤\\\"\n\r\t\f\b";
        /// <summary>
        ///  Encode string to return acceptable format for java script
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="encodeSingleQuotes"></param>
        /// <returns></returns>
        public static string JavaScriptEncode(string buffer, bool encodeSingleQuotes)
        {
            // Null becomes the unquoted literal text null, matching JSONEncode.
            if (buffer == null) return "null";
            if (buffer.Length == 0) return "";

            bool encode = false;
            // The flag chooses which list the pre-scan uses, so a single quote triggers encoding
            // only when it will actually be escaped.
            if (encodeSingleQuotes)
            {
                for (int i = 0; i < _javaScriptEncodeList1.Length; i++)
                {
                    if (buffer.Contains(_javaScriptEncodeList1.Substring(i, 1)))
                    {
                        encode = true;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _javaScriptEncodeList2.Length; i++)
                {
                    if (buffer.Contains(_javaScriptEncodeList2.Substring(i, 1)))
                    {
                        encode = true;
                        break;
                    }
                }
            }
            if (!encode) return buffer;

            // --------------------------
            StringBuilder sb = new StringBuilder(buffer.Length + 100);
            // The switch mirrors JSONEncode except that "/" is copied as is and the single quote
            // has its own case.
            for (int i = 0; i < buffer.Length; i++)
            {
                switch (buffer.Substring(i, 1))
                {
                    case "=": sb.Append("\\u003d"); continue;  // for old legacy COA header/registered data
                    case "€": sb.Append(@"\u20ac"); continue;
                    case "£": sb.Append(@"\u00a3"); continue;
                    case "¥": sb.Append(@"\u00a5"); continue;
                    case "₤": sb.Append(@"\u20a4"); continue;
                    case "฿": sb.Append(@"\u0e3f"); continue;
                    case @"\":
                        sb.Append(@"\\"); continue;
                    // With the flag set, "it's" becomes it\'s, fit for a single-quoted script
                    // literal; without it the quote is copied unchanged.
                    case "'":
                        if (encodeSingleQuotes)
                            sb.Append(@"\'"); // java quotes must be changed
                        else
                            sb.Append("'");
                        continue;
                    case "\"":
                        sb.Append("\\\""); continue;
                    case "\n":
                        sb.Append(@"\n"); continue;
                    case "\r":
                        sb.Append(@"\r"); continue;
                    case "\t":
                        sb.Append(@"\t"); continue;
                    case "\f":
                        sb.Append(@"\f"); continue;
                    case "\b":
                        sb.Append(@"\b"); continue;
                }
                sb.Append(buffer.Substring(i, 1));
            }
            return sb.ToString();
        }
        // ===================================================================================================
        /// <summary>
        /// Decode CAST formatted string
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string JavaScriptDecode(string buffer)
        {
            // Null gives the text "null", the same token the encoders produce for null.
            if (buffer == null) return "null";
            if (buffer.Length == 0) return "";

            if (buffer.Contains(@"\"))
            {
                if (buffer.Contains(@"\u"))
                {
                    // try to handle unicode chars first
                    buffer = buffer.Replace(@"\u003d", "=").Replace(@"\u003c", "<").Replace(@"\u003c", "<")
                                 .Replace(@"\u0026", "&").Replace(@"\u0027", "'").Replace(@"\u0022", "\"");

                    // if it is converting back to db no point in changing currency back to original unicode
                    buffer = buffer.Replace(@"\u20ac", "€").Replace(@"\u00a3", "£").Replace(@"\u00a5", "¥");
                }
                // Decode the ones that are blocked for sql injection
                buffer = Regex.Replace(buffer, @"\\[\\nrtfb]", m => { switch (m.Value[1]) { case 'n': return "\n"; case 'r': return "\r"; case 't': return "\t"; case 'f': return "\f"; case 'b': return "\b"; default: return @"\"; } });
            }

            // HTML entities are decoded only when a semicolon is present. &amp; is replaced last
            // among the named ones, so "&amp;lt;" becomes "&lt;" rather than "<".
            if (buffer.Contains(";"))
            {
                buffer = buffer.Replace("&quot;", "\"").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
                // Numeric references are handled only for the decimal codes listed below: quote,
                // apostrophe, space, dollar, less-than, greater-than and semicolon.
                if (buffer.Contains("&#"))
                {
                    buffer = buffer.Replace("&#34;", "\"");
                    buffer = buffer.Replace("&#39;", "'");
                    buffer = buffer.Replace("&#32;", " ");
                    buffer = buffer.Replace("&#36;", "$");
                    buffer = buffer.Replace("&#60;", "<");
                    buffer = buffer.Replace("&#62;", ">");
                    buffer = buffer.Replace("&#59;", ";");
                }
            }
            return buffer;
        } // end JavaScriptDecode

        // ===================================================================================================
        /// <summary>
        /// Encode spaces only at this point for URL encode with HttpUtility.UrlEncode
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string UrlPathEncode(string filename)
        {
            // Null or empty gives "".
            if (filename == null || filename.Length == 0) return "";
            // HttpUtility.UrlPathEncode writes spaces as %20 and percent-encodes non-ASCII
            // characters; the Replace then turns %20 back into a space, so only the other
            // characters stay encoded. Example: "my file.txt" stays "my file.txt".
            return HttpUtility.UrlPathEncode(filename).Replace("%20", " ");
        }

        // ===================================================================================================
        private static XmlReaderSettings xmlReaderSettings = null;
        /// <summary>
        /// Both settings objects are created on first use and then reused by every call. Fragment
        /// conformance lets text that is not inside a root element be written and read.
        /// </summary>
        private static XmlWriterSettings xmlWriterSettings = null;
        /// <summary>
        /// Encode value as XML text fragment
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string XmlEncode(string value)
        {
            // Null or empty gives "".
            if (value == null || value.Length == 0) return "";
            if (xmlWriterSettings == null)
                xmlWriterSettings = new XmlWriterSettings() { ConformanceLevel = ConformanceLevel.Fragment };

            StringBuilder sb = new StringBuilder();
            // WriteString escapes &, < and > in text content; characters not allowed in XML make
            // it throw. Example: "a<b&c" becomes "a&lt;b&amp;c". Disposing the writer at the end
            // of the using block flushes it into sb, which is why ToString is called only after
            // the block.
            using (XmlWriter writer = XmlWriter.Create(sb, xmlWriterSettings))
            {
                writer.WriteString(value);
            }
            return sb.ToString();
        } // end XmlEncode

        // ===================================================================================================
        /// <summary>
        /// Decode XML encoded text fragment
        /// </summary>
        /// <param name="xmlEncodedValue"></param>
        /// <returns></returns>
        public static string XmlDecode(string xmlEncodedValue)
        {
            if (xmlEncodedValue == null || xmlEncodedValue.Length == 0) return "";
            if (xmlReaderSettings == null)
                xmlReaderSettings = new XmlReaderSettings() { ConformanceLevel = ConformanceLevel.Fragment };

            // The using blocks dispose the reader and the StringReader even when Read throws.
            using (StringReader stringReader = new StringReader(xmlEncodedValue))
            using (XmlReader reader = XmlReader.Create(stringReader, xmlReaderSettings))
            {
                // Only the first node is read. For plain text with entities this is the whole
                // value ("a&lt;b" gives "a<b"); input that begins with markup yields that first
                // node's value, and malformed input throws XmlException to the caller.
                reader.Read();
                return reader.Value;
            }
        } // end XmlDecode

        // ===================================================================================================
        /// <summary>
        /// Decode a base64 zipped string, optionally prefixed
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Base64ZipDecode(string value)
        {
            // Null stays null and empty stays empty; every other failure also returns null, so
            // callers must check for null.
            if (value == null) return null;
            if (value.Length == 0) return "";
            // The optional "_Base64Zip:" marker that Base64ZipEncode can add is removed before
            // decoding.
            if (value.StartsWith("_Base64Zip:"))
                value = Strings.ReplaceFirst(value, "_Base64Zip:", "");
            try
            {
                // Bad base64 or a failing Zip.DecompressMemory call lands in the catch and gives
                // null instead of an exception. The bytes are read as UTF-8, matching the encoding
                // Base64ZipEncode writes.
                byte[] unzipped = Zip.DecompressMemory(Convert.FromBase64String(value));
                return Encoding.UTF8.GetString(unzipped);
            }
            catch { return null; }
        } // end Base64ZipDecode

        // ===================================================================================================
        /// <summary>
        /// Zip content and encode as base64
        /// </summary>
        /// <param name="content"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        public static string Base64ZipEncode(string content, bool prefix)
        {
            // Null or empty gives "" without compressing anything.
            if (content == null || content.Length == 0) return "";
            // The text is turned into UTF-8 bytes before Zip.CompressMemory, the encoding
            // Base64ZipDecode assumes when reading back.
            byte[] zipped = Zip.CompressMemory(Encoding.UTF8.GetBytes(content));
            // The prefix flag adds the same "_Base64Zip:" marker that Base64ZipDecode strips.
            if (prefix)
                return "_Base64Zip:" + Convert.ToBase64String(zipped);
            return Convert.ToBase64String(zipped);
        } // end Base64ZipEncode

        // ===================================================================================================
        /// <summary>
        /// Convert byte array to lower case hex string
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static string HexEncodeByte(byte[] ba)
        {
            // Null stays null; an empty array gives "".
            if (ba == null) return null;
            StringBuilder sb = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                sb.AppendFormat("{0:x2}", b);
            return sb.ToString();
        } // end HexEncodeByte

        // ===================================================================================================
        /// <summary>
        /// Convert hex string to byte array
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static byte[] HexDecodeByte(string buf)
        {
            // Text starting with "0x" or "x" goes to Data.HexToArray unchanged; anything else gets
            // "0x" put in front first. A null buf throws at StartsWith.
            if (buf.StartsWith("0x")) return Data.HexToArray(buf);
            if (buf.StartsWith("x")) return Data.HexToArray(buf);
            return Data.HexToArray("0x" + buf);
        } // end HexDecodeByte

        // ===================================================================================================
        /// <summary>
        /// URL encode including quotes and parenthesis
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string UrlEncode(this string text)
        {
            // Null or empty gives "".
            if (text == null) return "";
            if (text.Length == 0) return "";
            // HttpUtility.UrlEncode writes spaces as '+'; the replacements then percent-encode any
            // apostrophe or parenthesis it left as is. Example: "a (b)" becomes "a+%28b%29".
            text = HttpUtility.UrlEncode(text);
            if (text.Contains("'"))
                text = text.Replace("'", "%27");
            if (text.Contains("("))
                text = text.Replace("(", "%28");
            if (text.Contains(")"))
                text = text.Replace(")", "%29");
            return text;
        } // end UrlEncode

        // ===================================================================================================
        /// <summary>
        /// URL decode
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string UrlDecode(string text)
        {
            // HttpUtility.UrlDecode also turns '+' back into a space, so this inverts UrlEncode's
            // output.
            return HttpUtility.UrlDecode(text);
        } // end UrlDecode

        // ===================================================================================================
        /// <summary>
        /// Remove a parameter from the query string of a URL
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parmName"></param>
        /// <returns></returns>
        public static string UrlParamRemove(string url, string parmName)
        {
            // A quick exit when the name appears nowhere; the test is a plain case-sensitive
            // substring test, so a match inside a value still enters the loop.
            if (!url.Contains(parmName)) return url;

            string result = url;
            string paramValue = "";
            string paramSection = "";
            // Each pass removes at most one "&name=" and one "?name=" section, and the loop stops
            // after the first pass that removes nothing, so repeated parameters are all removed
            // within the 99-pass bound.
            for (int iTry = 1; iTry < 100; iTry++)
            {
                bool nothingRemoved = true;
                if (result.Contains("&" + parmName + "="))
                {
                    // With "&name=" as the opener and "&" as the closer, FindBlock returns the
                    // section from the opener through the next '&'. Replacing it with "&" keeps
                    // the separator of the parameter that follows. Example: "p?a=1&x=2&b=3"
                    // without x becomes "p?a=1&b=3".
                    if (FindBlock(true, "&" + parmName + "=", "&", ref result, out paramSection, out paramValue))
                    {
                        // Replace removes every identical copy of the section in one go.
                        result = result.Replace(paramSection, "&");
                        nothingRemoved = false;
                    }
                    else if (result.Contains("&" + parmName + "="))
                    {
                        // No '&' after the parameter means it is the last one, so everything from
                        // "&name=" to the end is dropped; MidZ clamps the 10000 count. Example:
                        // "p?a=1&x=2" becomes "p?a=1".
                        int pos = result.IndexOf("&" + parmName + "=");
                        paramSection = Strings.MidZ(result, pos, 10000); // last parameter
                        result = result.Replace(paramSection, "");
                        nothingRemoved = false;
                    }
                }
                if (result.Contains("?" + parmName + "="))
                {
                    // As the first parameter it is replaced by "?" so the next parameter moves up:
                    // "p?x=2&b=3" becomes "p?b=3".
                    if (FindBlock(true, "?" + parmName + "=", "&", ref result, out paramSection, out paramValue))
                    {
                        result = result.Replace(paramSection, "?");
                        nothingRemoved = false;
                    }
                    else if (result.Contains("?" + parmName + "="))
                    {
                        // As the only parameter, the whole query is removed along with the '?':
                        // "p?x=2" becomes "p".
                        int pos = result.IndexOf("?" + parmName + "=");
                        paramSection = Strings.MidZ(result, pos, 10000); // only parameter
                        result = result.Replace(paramSection, "");
                        nothingRemoved = false;
                    }
                }
                // Stops as soon as a pass changes nothing.
                if (nothingRemoved)
                    break;
            }
            return result;
        } // end UrlParamRemove

        // ===================================================================================================
        /// <summary>
        /// HTML decode
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string HtmlDecode(string text)
        {
            return HttpUtility.HtmlDecode(text);
        } // end HtmlDecode

        // ===================================================================================================
        /// <summary>
        /// HTML encode unless text is already a div block
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string HtmlEncodeWhenNotDiv(string text)
        {
            // Null or empty gives "".
            if (text == null || text.Length == 0) return "";
            // Text that starts with "<div" and contains a '>' is taken as markup already and
            // returned unescaped; anything else goes through HtmlEncode with newline handling.
            // Example: "a<b" becomes "a&lt;b".
            if (text.StartsWith("<div") && text.Contains(">"))
                return text;
            return HtmlEncode(text);
        } // end HtmlEncodeWhenNotDiv

        // ===================================================================================================
        /// <summary>
        /// HTML encode with new lines converted to breaks
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string HtmlEncode(string text)
        {
            // This overload always converts line breaks to "<br />" and restores the caption
            // tokens.
            return HtmlEncode(text, true);
        } // end HtmlEncode

        // ===================================================================================================
        /// <summary>
        /// HTML encode
        /// </summary>
        /// <param name="text"></param>
        /// <param name="groomNewLines"></param>
        /// <returns></returns>
        public static string HtmlEncode(string text, bool groomNewLines)
        {
            // Null or empty gives "".
            if (text == null || text.Length == 0) return "";
            // "0" and "0.00" contain nothing to encode, so they are returned at once without
            // building a new string.
            if (text.Length <= 4)
            {
                if (text.Equals("0") || text.Equals("0.00"))
                    return text;
            }

            // Each listed character becomes a fixed entity; slash, backslash and semicolon are
            // included, so the output holds no raw ';' apart from the entities' own.
            StringBuilder sb = new StringBuilder(text.Length);
            int len = text.Length;
            for (int i = 0; i < len; i++)
            {
                switch (text[i])
                {
                    case '<': sb.Append("&lt;"); continue;
                    case '>': sb.Append("&gt;"); continue;
                    case '"': sb.Append("&quot;"); continue;
                    case '&': sb.Append("&amp;"); continue;
                    case '\'': sb.Append("&#39;"); continue;
                    case '\\': sb.Append("&#92;"); continue;
                    case '/': sb.Append("&#47;"); continue;
                    case ';': sb.Append("&#59;"); continue;
                }
                // Characters above 159 become decimal entities. For example, "é" becomes "&#233;".
                if (text[i] > 159)
                {
                    // encode extended characters as numeric entities
                    sb.Append("&#");
                    sb.Append(((int)text[i]).ToString(CultureInfo.InvariantCulture));
                    sb.Append(";");
                }
                else
                    sb.Append(text[i]);
            }
            // Without grooming, the encoded text is returned with its raw line breaks and caption
            // tokens left as they are.
            if (!groomNewLines) return sb.ToString();

            // The caption-token restore below works because none of the token characters (_, [, (,
            // ), ], + and letters) are escaped above, so the tokens reach this point intact.
            string result = sb.ToString();
            if (result.Contains("\n") || result.Contains("\r"))
            {
                // CRLF pairs and lone CRs are first made into single LFs, so each line break
                // becomes exactly one "<br />". Example: "a\r\nb\rc" becomes "a<br />b<br />c".
                result = result.Replace("\r\n", "\n");
                result = result.Replace("\r", "\n");
                result = result.Replace("\n", "<br />");
            }
            // The bold and non-breaking space tokens that captions carry ("_[(b)]_", "_[+b)]_", "_[_ampnbsp_[_cln")
            // are turned back into markup after encoding, so callers can pass them through the encoder.
            if (result.Contains("_["))
            {
                // restore protected markup
                result = result.Replace("_[(b)]_", "<b>").Replace("_[+b)]_", "</b>").Replace("_[_ampnbsp_[_cln", "&nbsp;");
            }
            // The result may now contain real <b>, </b> and &nbsp; markup from the tokens, so it
            // should not be encoded again.
            return result;
        } // end HtmlEncode

        // ===================================================================================================
        /// <summary>
        /// HTML encode for use in attribute values
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string HtmlAttrEncode(string text)
        {
            // Null or empty gives "".
            if (text == null || text.Length == 0) return "";
            if (text.Length <= 4)
            {
                if (text.Equals("0") || text.Equals("0.00"))
                    return text;
            }

            // Same mapping as HtmlEncode, but CR and LF are written as numeric references instead
            // of being made into "<br />", so line breaks survive inside an attribute value.
            // Example: "a\r\nb" becomes "a&#13;&#10;b". No caption tokens are restored here.
            StringBuilder sb = new StringBuilder(text.Length);
            int len = text.Length;
            for (int i = 0; i < len; i++)
            {
                switch (text[i])
                {
                    case '<': sb.Append("&lt;"); continue;
                    case '>': sb.Append("&gt;"); continue;
                    case '"': sb.Append("&quot;"); continue;
                    case '&': sb.Append("&amp;"); continue;
                    case '\'': sb.Append("&#39;"); continue;
                    case '\\': sb.Append("&#92;"); continue;
                    case '/': sb.Append("&#47;"); continue;
                    case ';': sb.Append("&#59;"); continue;
                    case '\n': sb.Append("&#10;"); continue;
                    case '\r': sb.Append("&#13;"); continue;
                }
                // Characters above 159 become decimal references, the same rule HtmlEncode uses.
                if (text[i] > 159)
                {
                    sb.Append("&#");
                    sb.Append(((int)text[i]).ToString(CultureInfo.InvariantCulture));
                    sb.Append(";");
                }
                else
                    sb.Append(text[i]);
            }
            return sb.ToString();
        } // end HtmlAttrEncode

        // ===================================================================================================
        /// <summary>
        /// Strip HTML markup and return visible text
        /// </summary>
        /// <param name="htmlCode"></param>
        /// <param name="decodeAsWell"></param>
        /// <returns></returns>
        public static string HtmlTextLabelGet(string htmlCode, bool decodeAsWell)
        {
            // Null or empty gives "".
            if (htmlCode == null || htmlCode.Length == 0) return "";

            // Newlines and tabs become spaces and whitespace runs collapse to one space, so the
            // source layout produces no line breaks; breaks are brought back only at br and p tags
            // below.
            htmlCode = htmlCode.Replace("\n", " ");
            htmlCode = htmlCode.Replace("\t", " ");
            htmlCode = Regex.Replace(htmlCode, @"\s+", " ");
            // Head sections are removed with a lazy pattern, so each removal stops at the first
            // closing tag that follows.
            htmlCode = Regex.Replace(htmlCode, "<head.*?</head>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (htmlCode.Contains("<script"))
                htmlCode = Regex.Replace(htmlCode, "<script.*?</script>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // A newline is put in front of each br tag; after the tag itself is stripped, that
            // newline remains. Example: "a<br>b" becomes "a\nb".
            if (htmlCode.Contains("br"))
                htmlCode = htmlCode.Replace("<br>", "\n<br>").Replace("</br>", "\n<br>").Replace("<br ", "\n<br ");
            // Only paragraph tags written as "<p " with a following space get a newline in front.
            if (htmlCode.Contains("<p"))
                htmlCode = htmlCode.Replace("<p ", "\n<p ");
            // Removes everything from '<' to the next '>', which deletes all remaining tags.
            htmlCode = Regex.Replace(htmlCode, "<[^>]*>", "");
            // Decoding comes after tag stripping, so a decoded "&lt;b&gt;" is kept as visible text
            // instead of being removed as a tag.
            if (decodeAsWell)
                htmlCode = HtmlDecode(htmlCode);
            return htmlCode;
        } // end HtmlTextLabelGet

        // ===================================================================================================
        public static string BackCompatTags(string buffer)
        {
            // Returns its argument unchanged.
            return buffer;
        } // end BackCompatTags

        // ===================================================================================================
        /// <summary>
        /// Protect bracketed column name for SQL
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static string SqlProtectColumnName(string columnName)
        {
            // A name wrapped in brackets is turned into a bracket-quoted identifier whose name
            // includes the original brackets, with each inner ']' doubled as T-SQL requires.
            // Example: "[a]b]" has inner text "a]b", giving "[[a]]b]]]", the identifier [a]b].
            // Other names are returned as given; null throws.
            if (columnName.StartsWith("[") && columnName.EndsWith("]"))
                return "[[" + Strings.MidZ(columnName, 1, columnName.Length - 2).Replace("]", "]]") + "]]]";
            return columnName;
        } // end SqlProtectColumnName

        // ===================================================================================================
        /// <summary>
        /// Groom a number string for use in SQL
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string SqlNumberGroom(this string buffer)
        {
            // Null gives the SQL keyword text NuLL (SQL keywords ignore case), empty gives "0",
            // and a literal "null" in any case is passed through.
            if (buffer == null) return "NuLL";
            if (buffer.Length == 0) return "0";
            if (buffer.Equals("null", StringComparison.OrdinalIgnoreCase)) return buffer;

            int commaPos = buffer.IndexOf(",");
            int dotPos = buffer.IndexOf(".");
            // When both separators occur, the later one is taken as the decimal point: "1,234.56"
            // becomes "1234.56" and "1.234,56" becomes "1234.56". With only commas, they are
            // treated as grouping and removed: "1,234" becomes "1234".
            if (commaPos >= 0)
            {
                if (dotPos >= 0)
                {
                    if (dotPos > commaPos)
                        buffer = buffer.Replace(",", ""); // 1,234.56
                    else
                        buffer = buffer.Replace(".", "").Replace(",", "."); // 1.234,56
                }
                else
                    buffer = buffer.Replace(",", "");
            }
            else if (dotPos > 0)
            {
                int lastDotPos = buffer.LastIndexOf(".");
                if (lastDotPos > 0 && lastDotPos > dotPos)
                    buffer = buffer.Replace(".", ""); // 1.234.567
            }
            // The percent sign is dropped without scaling the number: "12.5%" becomes "12.5".
            if (buffer.Contains("%"))
                buffer = buffer.Replace("%", "");
            // Trailing decimals of one to four zeros are dropped, longest first: "10.00" becomes
            // "10" and "1.0000" becomes "1"; "3.50" is left as it is.
            if (buffer.Contains(".0"))
            {
                if (buffer.EndsWith(".0000"))
                    buffer = Strings.MidZ(buffer, 0, buffer.Length - 5);
                else if (buffer.EndsWith(".000"))
                    buffer = Strings.MidZ(buffer, 0, buffer.Length - 4);
                else if (buffer.EndsWith(".00"))
                    buffer = Strings.MidZ(buffer, 0, buffer.Length - 3);
                else if (buffer.EndsWith(".0"))
                    buffer = Strings.MidZ(buffer, 0, buffer.Length - 2);
            }
            return buffer;
        } // end SqlNumberGroom

        // ===================================================================================================
        /// <summary>
        /// Split SQL script into statements on separator lines
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static ArrayList SqlSplit(this string buffer, string separator)
        {
            // A null buffer throws at the first Replace.
            string statement = "";
            string line = "";
            // Line endings are normalized to a single CR so one Split handles CRLF, LFCR and lone
            // LF; the order matters, since CRLF must be collapsed before lone LFs are changed.
            buffer = buffer.Replace("\r\n", "\r");
            buffer = buffer.Replace("\n\r", "\r");
            buffer = buffer.Replace("\n", "\r");

            // Only the last 100 characters, lowercased, are checked for an existing final
            // separator; MidZ clamps a negative start for shorter scripts.
            string tail = Strings.MidZ(buffer, buffer.Length - 100, 100).ToLower();
            bool addSeparator = true;
            // A script that ends right on the separator gets a CR after it so the separator stands
            // on its own line; one that ends with the separator and a CR needs nothing. Otherwise
            // a final separator line is added so the last statement is flushed by the loop.
            if (tail.EndsWith(separator))
            {
                buffer += "\r";
                addSeparator = false;
            }
            if (tail.EndsWith(separator + "\r"))
                addSeparator = false;
            if (addSeparator)
                buffer = buffer + "\r" + separator + "\r";

            ArrayList statements = new ArrayList();
            // An empty separator gives an empty list, after the buffer has been prepared.
            if (separator.Length == 0) return statements;

            string[] lines = buffer.Split('\r');
            for (int i = 0; i < lines.Length; i++)
            {
                line = lines[i];
                // A separator line matches when, trimmed, it equals the separator ignoring case,
                // so it must stand alone on its line. Example: "select 1\rGO\rselect 2" with "go"
                // gives "select 1\r\n" and "select 2\r\n".
                if (line.ToLower().Trim().Equals(separator.ToLower()))
                {
                    // Statements made only of whitespace are not added, so repeated separator
                    // lines produce no empty entries.
                    if (statement.Trim().Length > 0)
                        statements.Add(statement);
                    statement = "";
                }
                else if (lines[i].Trim().Length > 0)
                    statement = statement + line + "\r\n";
            }
            return statements;
        } // end SqlSplit

        // ===============================================================================================
        /// <summary>
        /// Find XML tag within buf and return contents
        /// </summary>
        /// <param name="xmlTag"></param>
        /// <param name="buf"></param>
        /// <param name="resultWithTags"></param>
        /// <param name="resultWithoutTags"></param>
        /// <returns></returns>
        public static bool FindBlockXml(string xmlTag, ref string buf, out string resultWithTags, out string resultWithoutTags)
        {
            // Both outputs are set to "" first, so they are defined on every false return.
            resultWithoutTags = "";
            resultWithTags = "";

            if (buf == null || buf.Length == 0) return false;
            if (xmlTag == null || xmlTag.Length == 0) return false;
            // A bare name is wrapped as an exact opening tag: "item" becomes "<item>". An element
            // written with attributes does not match that opening tag.
            if (!xmlTag.StartsWith("<")) xmlTag = "<" + xmlTag + ">";

            int pos = buf.IndexOf(xmlTag);
            if (pos < 0) return false;
            // The closing tag is formed by putting '/' after each '<': "<item>" gives "</item>".
            string xmlTagEnd = xmlTag.Replace("<", "</");   // end of xml section
            try
            {
                // try quick method first
                int endPos = buf.IndexOf(xmlTagEnd, pos);
                // No closing tag after the opening tag means no block.
                if (endPos <= 0) return false;
                // The count works out to endPos - pos - tag length, the text between the tags.
                // Example: "<a>xy</a>" with pos 0 and endPos 5 gives (5-4-0)+1 = 2 characters,
                // "xy".
                string resultWithoutTags0 = Strings.MidZ(buf, pos + xmlTag.Length, ((endPos - xmlTagEnd.Length) - pos) + 1);
                // When the text up to the first closing tag holds no second opening tag, that
                // first closing tag ends the block and the slower scan is skipped.
                if (!resultWithoutTags0.Contains(xmlTag))
                {
                    resultWithTags = xmlTag + resultWithoutTags0 + xmlTagEnd;
                    resultWithoutTags = resultWithoutTags0;
                    return true;
                }

                // Has nested tags so use slow method selectively
                int nextPos = buf.IndexOf(xmlTag, pos);
                // The nested scan below steps between opening and closing tags, adjusting level,
                // and is bounded to 10000 steps.
                int level = 2;
                int newFoundPos = 0;
                int newEndPos = 0;
                int newMaybeEnd = 0;
                for (int i = 0; i < 10000; i++)
                {
                    newFoundPos = buf.IndexOf(xmlTag, nextPos + 1);
                    if (newFoundPos > 0)
                        newEndPos = buf.IndexOf(xmlTag, newFoundPos + 1);
                    else
                        newEndPos = -1;
                    newMaybeEnd = buf.IndexOf(xmlTagEnd, nextPos + 1);
                    if (newMaybeEnd > newFoundPos && newEndPos == -1)
                    {
                        // found the new end section
                        level--;
                        nextPos = newMaybeEnd;
                    }
                    else if (newEndPos != -1 && newEndPos < newMaybeEnd)
                    {
                        // possible another nested section
                        nextPos = newEndPos;
                        level++;
                    }
                    else if (newMaybeEnd < newFoundPos)
                    {
                        level--;
                        nextPos = newMaybeEnd;
                    }
                    else
                    {
                        level--;
                        nextPos = newMaybeEnd;
                    }
                    if (level <= 0)
                    {
                        int pos2 = buf.IndexOf(xmlTagEnd, nextPos + 1);
                        endPos = buf.IndexOf(xmlTagEnd, pos2 + 1);
                        resultWithoutTags0 = Strings.MidZ(buf, pos + xmlTag.Length, ((endPos - xmlTagEnd.Length) - pos) + 1);
                        resultWithTags = xmlTag + resultWithoutTags0 + xmlTagEnd;
                        resultWithoutTags = resultWithoutTags0;
                        return true;
                    }
                }
                 // just in case paranoid
                return Strings.FindBlock(xmlTag, xmlTagEnd, ref buf, out resultWithTags, out resultWithoutTags);
            }
            catch
            {
                // Any exception in the scans falls back to the general FindBlock matcher with the
                // same opening and closing tags.
                return Strings.FindBlock(xmlTag, xmlTagEnd, ref buf, out resultWithTags, out resultWithoutTags);
            }
        } // end FindBlockOfXml
        
        // =====================================================================================================
        /// <summary>
        /// Find code section
        /// </summary>
        /// <param name="simpleMode"></param>
        /// <param name="bracketOpen"></param>
        /// <param name="bracketClose"></param>
        /// <param name="buffer"></param>
        /// <param name="resultWithTags"></param>
        /// <param name="resultWithoutTags"></param>
        /// <returns></returns>
        public static bool FindBlock(bool simpleMode, string bracketOpen, string bracketClose, ref string buffer, out string resultWithTags, out string resultWithoutTags)
        {
            // Adds no alternate opener and no nested closer; simpleMode is passed through.
            return FindBlock(simpleMode, bracketOpen, "", bracketClose, "", ref buffer, out resultWithTags, out resultWithoutTags);
        } // end FindCodeSection
        // ===============================================================================================
        public static bool FindBlock(string bracketOpen, string bracketClose, ref string buffer, out string resultWithTags, out string resultWithoutTags)
        {
            // The common form: nesting-aware matching with a single opener and closer.
            return FindBlock(false, bracketOpen, "", bracketClose, "", ref buffer, out resultWithTags, out resultWithoutTags);
        }
        public static bool FindBlock(string bracketOpen, string bracketOpen2, string bracketClose, ref string buffer, out string resultWithTags, out string resultWithoutTags)
        {
            // bracketOpen2 is a second token that also counts as an opener in the nesting count.
            return FindBlock(false, bracketOpen, bracketOpen2, bracketClose, "", ref buffer, out resultWithTags, out resultWithoutTags);
        }
        public static bool FindBlock(string bracketOpen, string bracketOpen2, string bracketClose, string bracketNestedClose, ref string buffer, out string resultWithTags, out string resultWithoutTags)
        {
            // bracketNestedClose lets an inner token, such as an ELSE marker, end the block early
            // at the outer level.
            return FindBlock(false, bracketOpen, bracketOpen2, bracketClose, bracketNestedClose, ref buffer, out resultWithTags, out resultWithoutTags);
        }
        public static bool FindBlock(bool simpleMode, string bracketOpen, string bracketOpen2, string bracketClose, string bracketNestedClose, ref string buffer, out string resultWithTags, out string resultWithoutTags)
        {
            // A double quote used as both brackets always takes the simple path, since quotes
            // cannot be nested.
            if (!simpleMode) simpleMode = bracketOpen.Equals("\"") && bracketClose.Equals("\""); // repeatable quotes is simple mode
            resultWithTags = "";
            resultWithoutTags = "";

            // An empty buffer gives false; a null buffer throws here.
            if (buffer.Length == 0) return false;

            // Only the first occurrence of the opener is considered; later blocks need another
            // call after the caller removes or replaces this one.
            int posOpenBracket = buffer.IndexOf(bracketOpen);
            if (posOpenBracket < 0) return false;

            int posCloseBracket = 0;
            // With identical tokens the closer is looked for from the next character on, so the
            // opener itself is not taken as its own closer.
            if (bracketOpen.Equals(bracketClose))
            {
                if (buffer.Length - 1 == posOpenBracket) return false;
                posCloseBracket = buffer.IndexOf(bracketClose, (posOpenBracket + 1));
            }
            else
            {
                // When the opener contains the closer (for example "&x=" with "&"), the search
                // starts past the whole opener so the closer inside it is not matched.
                if (bracketOpen.Contains(bracketClose))
                {
                    if (posOpenBracket + bracketOpen.Length <= buffer.Length)
                        posCloseBracket = buffer.IndexOf(bracketClose, (posOpenBracket + bracketOpen.Length));
                }
                else
                    posCloseBracket = buffer.IndexOf(bracketClose, posOpenBracket);
            }
            // No closer after the opener means no block.
            if (posCloseBracket < 0) return false;

            // quick check for not nested bracket
            string bufTmp = buffer.Substring(posOpenBracket, (posCloseBracket - posOpenBracket) + bracketClose.Length);
            // Simple mode takes the candidate as is. Example: opener "[" and closer "]" in
            // "a[b[c]d]" give "[b[c]" with tags and "b[c" without.
            if (simpleMode) // since opening and closing brackets are the same simple tokens
            {
                resultWithTags = bufTmp;
                resultWithoutTags = Strings.MidZ(bufTmp, bracketOpen.Length, ((bufTmp.Length - bracketOpen.Length) - bracketClose.Length));
                return true;
            }
            // special case for IF..ENDIF which are embedded
            if (bracketOpen.Length == 4 && bracketOpen.Equals("##IF") && bracketClose.Equals("##ENDIF") && bufTmp.IndexOf(bracketOpen, 2) < 0)
            {
                resultWithTags = bufTmp;
                resultWithoutTags = Strings.MidZ(bufTmp, bracketOpen.Length, ((bufTmp.Length - bracketOpen.Length) - bracketClose.Length));
                if (bracketNestedClose != null && bracketNestedClose.Equals("##ELSE") && resultWithTags.Contains("##ELSE"))
                {
                    resultWithTags = resultWithTags.Substring(0, resultWithTags.IndexOf("##ELSE") + "##ELSE".Length);
                    resultWithoutTags = Strings.MidZ(resultWithTags, bracketOpen.Length, ((resultWithTags.Length - bracketOpen.Length) - bracketNestedClose.Length));
                }
                return true;
            }
            int posOpenBracket2, tmpPosOpenBracket, tmpPosCloseBracket;
            // If no other opener appears anywhere after the first one, and the alternate opener is
            // absent from the candidate, there can be no nesting and the candidate is used. The
            // search runs through the rest of the whole buffer, so a later separate block sends
            // the call to the counting scan below.
            if (buffer.IndexOf(bracketOpen, (posOpenBracket + 1)) < 0 &&
                (bracketOpen2.Length == 0 || bufTmp.IndexOf(bracketOpen2) == -1))
            {
                // A nested closer that comes before any further opener ends the block there
                // instead of at the main closer.
                if (bracketNestedClose.Length > 0)
                {
                    tmpPosOpenBracket = buffer.IndexOf(bracketOpen, (posOpenBracket + 1));
                    tmpPosCloseBracket = buffer.IndexOf(bracketNestedClose, (posOpenBracket + 1));
                    if (tmpPosCloseBracket >= 0)
                    {
                        if (tmpPosCloseBracket < tmpPosOpenBracket || tmpPosOpenBracket == -1)
                        {
                            resultWithTags = buffer.Substring(posOpenBracket, (tmpPosCloseBracket - posOpenBracket) + bracketNestedClose.Length);
                            resultWithoutTags = buffer.Substring(posOpenBracket + bracketOpen.Length, (tmpPosCloseBracket - posOpenBracket) - bracketOpen.Length);
                            return true;
                        }
                    }
                }
                resultWithTags = bufTmp;
                // posOpenBracket2 is reused here as the length of the content between the tokens.
                posOpenBracket2 = bufTmp.Length - bracketOpen.Length - bracketClose.Length; //len
                // An empty block such as "()" has no content, so resultWithoutTags is "" while
                // resultWithTags holds the tokens.
                if (posOpenBracket2 <= 0)
                {
                    resultWithoutTags = ""; ;
                    return true;
                }
                resultWithoutTags = Strings.MidZ(bufTmp, bracketOpen.Length, posOpenBracket2);
                return true;
            }
            // found opening and closing bracket sections
            // now handle any nested bracket if any with count algorithm - to find true matching end bracket - since this is a nested system
            if (bracketOpen.StartsWith("<") && bracketClose.StartsWith("</") && bracketClose.EndsWith(">") && bufTmp.EndsWith(bracketClose))
            {
                // do quick determination of isolated html tag 
                resultWithTags = bufTmp;
                resultWithoutTags = Strings.MidZ(bufTmp, bracketOpen.Length, ((bufTmp.Length - bracketOpen.Length) - bracketClose.Length));
                return true;
            }

            int countOpenBrackets = 0;
            bool doubleQuote = false;
            bool singleQuote = false;
            bool bracketsSame = bracketOpen.Equals(bracketClose);

            for (int i = posOpenBracket; i < buffer.Length; i++)
            {
                switch (buffer.Substring(i, 1))
                {
                    case "\"":
                        if (bracketOpen.Equals("<!--") || bracketOpen.Equals("/*"))
                        {
                            // not here
                        }
                        else
                            doubleQuote = !doubleQuote;
                        break;
                    case "'":
                        if (!bracketOpen.Equals("<!--") && !bracketOpen.Equals("/*"))
                            singleQuote = !singleQuote;
                        break;
                }
                // Identical tokens cannot be counted, so this branch only looks for the first
                // closer that is past the opener and outside quotes.
                if (bracketsSame)
                {
                    // Same-token brackets cannot be counted. The first unquoted token after the
                    // opening token closes the block.
                    if (i > posOpenBracket + bracketOpen.Length - 1 && i <= buffer.Length - bracketClose.Length && !doubleQuote && !singleQuote &&
                        buffer.Substring(i, bracketClose.Length).Equals(bracketClose))
                    {
                        resultWithTags = buffer.Substring(posOpenBracket, (i - posOpenBracket) + bracketClose.Length);
                        resultWithoutTags = buffer.Substring(posOpenBracket + bracketOpen.Length, (i - posOpenBracket) - bracketOpen.Length);
                        return true;
                    }
                }
                else if (bracketOpen2.Length > 0 && i + bracketOpen2.Length - 1 < buffer.Length && buffer.Substring(i, bracketOpen2.Length).Equals(bracketOpen2) && !doubleQuote && !singleQuote)
                {
                    // The alternate opener raises the depth, and the index jumps to its last
                    // character so the same token is not matched twice.
                    countOpenBrackets++;
                    i = i + (bracketOpen2.Length - 1);
                }
                else if (i + bracketOpen.Length - 1 < buffer.Length && buffer.Substring(i, bracketOpen.Length).Equals(bracketOpen) && !doubleQuote && !singleQuote)
                {
                    // The main opener raises the depth; the jump past its length keeps a
                    // multi-character opener from being matched again at its inner characters.
                    countOpenBrackets++;
                    i = i + (bracketOpen.Length - 1);
                }
                else
                {
                    // A closer outside quotes lowers the depth.
                    if (i + bracketClose.Length - 1 < buffer.Length && buffer.Substring(i, bracketClose.Length).Equals(bracketClose) && !doubleQuote && !singleQuote)
                    {
                        countOpenBrackets--;
                        // Back at depth 1 with a nested closer configured, the block can end at
                        // the nested closer if it comes before the next opener.
                        if (countOpenBrackets == 1 && bracketNestedClose.Length > 0)
                        {
                            tmpPosOpenBracket = buffer.IndexOf(bracketOpen, i);
                            tmpPosCloseBracket = buffer.IndexOf(bracketNestedClose, i);
                            if (tmpPosCloseBracket >= 0)
                            {
                                if (tmpPosCloseBracket < tmpPosOpenBracket || tmpPosOpenBracket == -1)
                                {
                                    resultWithTags = buffer.Substring(posOpenBracket, (tmpPosCloseBracket - posOpenBracket) + bracketNestedClose.Length);
                                    resultWithoutTags = buffer.Substring(posOpenBracket + bracketOpen.Length, (tmpPosCloseBracket - posOpenBracket) - bracketOpen.Length);
                                    return true;
                                }
                            }
                        }
                    }
                    // Depth zero marks the matching closer at i. Example: "f(a(b)c)d" with "(" and
                    // ")" counts 1, 2, 1, 0 and gives "(a(b)c)" with tags and "a(b)c" without.
                    // When a nested closer is configured, only the nested-closer exit above counts
                    // as a match, so false is returned.
                    if (countOpenBrackets == 0)
                    {
                        if (bracketNestedClose.Length > 0)
                            return false;
                        resultWithTags = buffer.Substring(posOpenBracket, (i - posOpenBracket) + bracketClose.Length);
                        // A closer found inside the opener's own span gives a negative content
                        // length, so the candidate from before the scan is used instead.
                        if (i - posOpenBracket - bracketOpen.Length < 0)
                        {
                            resultWithTags = bufTmp;
                            resultWithoutTags = Strings.MidZ(bufTmp, bracketOpen.Length, ((bufTmp.Length - bracketOpen.Length) - bracketClose.Length));
                        }
                        else
                            resultWithoutTags = buffer.Substring(posOpenBracket + bracketOpen.Length, (i - posOpenBracket) - bracketOpen.Length);
                        return true;
                    }
                }
            }
            // unbalanced brackets
            resultWithTags = buffer.Substring(posOpenBracket, (buffer.Length - posOpenBracket));
            // When the scan ends unbalanced, both outputs hold the rest of the buffer from the
            // opener; they keep that value even when false is returned, so callers must check the
            // result.
            resultWithoutTags = resultWithTags; // return something
            // test a few cases of assumed balanced otherwise
            if (bracketsSame && resultWithTags.Length > bracketOpen.Length && resultWithTags.StartsWith(bracketOpen) && resultWithTags.EndsWith(bracketClose))
            {
                // A block with identical tokens that runs to the end of the buffer and ends in the
                // closer is accepted with both tokens stripped.
                resultWithoutTags = Strings.MidZ(resultWithoutTags, bracketOpen.Length, 128000);
                resultWithoutTags = Strings.MidZ(resultWithoutTags, 0, (resultWithoutTags.Length - bracketClose.Length));
                return true;
            }
            // One opener left unclosed is accepted in two cases: the rest of the buffer is itself
            // wrapped in the tokens, or it is a brace block whose candidate ends in '}' and holds
            // a single quote, where the quote toggling may have hidden the closer.
            if (countOpenBrackets == 1)
            {
                if (resultWithoutTags.StartsWith(bracketOpen) && resultWithoutTags.EndsWith(bracketClose))
                {
                    resultWithoutTags = Strings.MidZ(resultWithoutTags, bracketOpen.Length, resultWithoutTags.Length);
                    resultWithoutTags = Strings.MidZ(resultWithoutTags, 0, (resultWithoutTags.Length - bracketClose.Length));
                    return true;
                }
                if (bracketOpen.StartsWith("{") && bracketClose.Equals("}") && bufTmp.EndsWith(bracketClose) && bufTmp.Contains("'"))
                {
                    // remove single quotes as a last resort
                    resultWithTags = bufTmp;
                    resultWithoutTags = bufTmp.Substring(bracketOpen.Length, bufTmp.Length - bracketOpen.Length - bracketClose.Length); // no " "
                    return true;
                }
            }
            // Any other unbalanced case fails, though the outputs still hold the remainder set
            // above.
            return false;
        } // end FindBlock

        // ===============================================================================================
        /// <summary>
        /// Return locally formatted object as string
        /// </summary>
        /// <param name="value"></param>
        /// <param name="useLocalSettings"></param>
        /// <returns></returns>
        public static string FormatObject(this object value, bool useLocalSettings)
        {
            // Without local settings the invariant overload below is used.
            if (!useLocalSettings) return Strings.FormatObject(value);
            // Null and DBNull both give the marker text "<null>".
            if (value == null || value == DBNull.Value) return "<null>";
            if (value is string) return value.ToString();
            // Booleans read as "Yes" or "No" here, while the invariant overload gives "1" or "0".
            if (value is bool || value is Boolean)
            {
                if ((bool)value)
                    return "Yes";
                return "No";
            }
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                // A value exactly at midnight (milliseconds ignored) is shown as a short date with
                // "d"; any other time uses "g", short date and time. Both follow the current
                // culture.
                if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                    return String.Format("{0:d}", value);
                return String.Format("{0:g}", dt);
            }
            if (value is DateTimeOffset)
            {
                // DateTimeOffset follows the same midnight rule using its own clock time.
                DateTimeOffset dto = (DateTimeOffset)value;
                if (dto.Hour == 0 && dto.Minute == 0 && dto.Second == 0)
                    return String.Format("{0:d}", value);
                return String.Format("{0:g}", dto);
            }
            // Numbers and other types fall back to the invariant formatting.
            return Strings.FormatObject(value); // put in standard format
        } // end FormatObject

        // ==================================================================================================
        /// <summary>
        /// Create date formatted string yyyy/MM/dd HH:mm:ss or yyyy/MM/dd for java
        /// </summary>
        /// <param name="value"></param>
        /// <param name="useLocalFormats"></param>
        /// <param name="javaSafe"></param>
        /// <returns></returns>
        public static string FormatObjectDate(object value, bool useLocalFormats = false, bool javaSafe = false)
        {
            // Null and DBNull give "<null>".
            if (value == null || value == DBNull.Value) return "<null>";
            if (!useLocalFormats)
            {
                // check java safe
                if (javaSafe)
                {
                    // The java-safe output uses slash-separated year, month, day with a 24-hour
                    // time; invariant culture is needed because '/' in a custom format is replaced
                    // by the culture's date separator. Midnight values drop the time part.
                    if (value is DateTime)
                    {
                        DateTime dt = (DateTime)value;
                        if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                            return String.Format(CultureInfo.InvariantCulture, "{0:yyyy/MM/dd}", value);
                        return String.Format(CultureInfo.InvariantCulture, "{0:yyyy/MM/dd HH:mm:ss}", dt);
                    }
                    if (value is DateTimeOffset)
                    {
                        DateTimeOffset dto = (DateTimeOffset)value;
                        if (dto.Hour == 0 && dto.Minute == 0 && dto.Second == 0)
                            return String.Format(CultureInfo.InvariantCulture, "{0:yyyy/MM/dd}", value);
                        return String.Format(CultureInfo.InvariantCulture, "{0:yyyy/MM/dd HH:mm:ss}", dto);
                    }
                }
            }
            // Values that Data.IsDate accepts are passed through Data.ValDate and then formatted
            // by FormatObject as "yyyy-MM-dd" with an optional time; anything else is formatted as
            // it is.
            if (Data.IsDate(value, false))
                return Strings.FormatObject(Data.ValDate(value, false)); // put in standard format
            return Strings.FormatObject(value);
        } // end FormatObjectDate

        // ===============================================================================================
        /// <summary>
        /// Return universally formatted object as string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FormatObject(this object value)
        {
            // Null and DBNull give "<null>"; strings pass through unchanged.
            if (value == null || value == DBNull.Value) return "<null>";
            if (value is string) return value.ToString();
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                // Midnight values give only "yyyy-MM-dd"; others add a 24-hour "HH:mm:ss".
                if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                    return String.Format("{0:yyyy-MM-dd}", value);
                return String.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
            }
            if (value is DateTimeOffset)
            {
                DateTimeOffset dto = (DateTimeOffset)value;
                if (dto.Hour == 0 && dto.Minute == 0 && dto.Second == 0)
                    return String.Format("{0:yyyy-MM-dd}", value);
                return String.Format("{0:yyyy-MM-dd HH:mm:ss}", dto);
            }
            // except for ints - floats are rounded to 10 decimal places
            if (value is int || value is Int16 || value is int)
                return value.ToString();
            // Floating and decimal values get up to ten decimals with trailing zeros dropped and
            // no grouping: 1.5m gives "1.5", 2.0 gives "2", and 1/3.0 gives "0.3333333333".
            if (value is decimal || value is Decimal || value is double || value is Double || value is float || value is Single)
            {
                string result = String.Format("{0:0.##########}", value);
                // The format follows the current culture, so a comma decimal separator is replaced
                // with a dot to give one form for every culture.
                if (result.Contains(","))
                    result = result.Replace(",", "."); // Do this to insure correct format showing when costing value
                return result;
            }
            if (value is bool || value is Boolean)
            {
                // Booleans become "1" or "0".
                if ((bool)value)
                    return "1";
                return "0";
            }
            // Any other type, including long, uses its own ToString.
            return value.ToString();
        } // end FormatData

        #region "Match Foud"
        // =====================================================================================================
        /// <summary>
        /// See if match found to a comparison in a list
        /// </summary>
        /// <param name="code"></param>
        /// <param name="caseInsenative"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool MatchFoundInList(string code, bool caseInsenative, params string[] list)
        {
            // The params form does exact matching only; it passes containsMode false.
            return Strings.MatchFoundInList(code, caseInsenative, list, false);
        } // end MatchFoundInList
        // ----------------------------------------------------------------------------------
        /// <summary>
        /// See if match found to a comparison in a list
        /// </summary>
        /// <param name="code"></param>
        /// <param name="caseInsenative"></param>
        /// <param name="list"></param>
        /// <param name="containsMode"></param>
        /// <returns></returns>
        public static bool MatchFoundInList(string code, bool caseInsenative, string[] list, bool containsMode)
        {
            // Returns true at the first matching entry and false when none matches; an empty list
            // gives false and a null list or code throws.
            for (int docIndex = 0; docIndex < list.Length; docIndex++)
            {
                // In contains mode an empty entry matches any code, since every string contains
                // "".
                if (containsMode)
                {
                    if (caseInsenative)
                    {
                        // Contains mode checks whether code contains an entry, with or without
                        // regard to case.
                        if (code.ToLower().Contains(list[docIndex].ToLower()))
                            return true;
                    }
                    else
                    {
                        if (code.Contains(list[docIndex]))
                            return true;
                    }
                }
                else
                {
                    if (caseInsenative)
                    {
                        // Both sides are lowercased and then also compared ignoring case, so "ABC"
                        // matches "abc".
                        if (code.ToLower().Equals(list[docIndex].ToLower(), StringComparison.CurrentCultureIgnoreCase))
                            return true;
                    }
                    else
                    {
                        // string.Equals without a comparison argument is an exact ordinal match,
                        // so case matters here.
                        if (code.Equals(list[docIndex]))
                            return true;
                    }
                }
            }
            // No entry matched.
            return false;
        }// end MatchFoundInList
        #endregion

        #region "Abbreviations Handspa"
        // ======================================================================================================
        /// <summary>
        /// Return a list of abbreviations
        /// </summary>
        /// <returns></returns>
        public static string[] AbbrevationsGet()
        {
            // A flat array of pairs: each even index holds an abbreviation and the next index its
            // replacement. AbbrevationsResolve steps by two and relies on this layout. "V" maps to
            // a single space and "Vw" to nothing, so those words are blanked or removed. A new
            // array is built on each call, so callers may change it.
            return new String[] {
                    "Anl", "Analysis", "Acnt", "Account", "Aprvl", "Approval", "Amt", "Amount", "Bal", "Balance", "Bdgt", "Budget", 
                    "Bud", "Budget", "Calc", "Calculate", "Cat", "Category", "Curr", "Currency", "Conv", "Conversion", "Col", "Column",
                    "Ctrl", "Control", "Cust", "Customer", "Dict", "Dictionary", "Dic", "Dictionary", "Dir", "Directory", "Descr", "Description", "Desc", 
                    "Description", "Doc", "Document", "Defn", "Define", "Db", "Database", "Equip", "Equipment", "Exp", "Expenses", "Err", "Error",
                    "Freq", "Frequency", "Grp", "Group", "Gl", "General Ledger", "Jnl", "Journal", "Hist", "History", "Hrs", "Hours", 
                    "Info", "Information", "Lang", "Language", "Loc", "Location", "Num", "Number", "Mthd", "Method", "Msg", "Message",
                    "Opr", "Operator", "Pct", "Percentage", "Pymt", "Payment", "Perd", "Period", "Qty", "Quantity", "Ref", "Reference",
                    "Rpt", "Report", "Sep", "Separator", "Sec", "Security", "Seq", "Sequence", "Srce", "Source", "Temp", "Temporary",
                    "Trans", "Transaction", "Tx", "Tax", "Upd", "Update", "Url", "URL", "Val", "Value", "V", " ", "Vw", "" , "Ytd", "Year to Date", "Xml", "XML"
                };
        } // end AbbrevationsGet

        // =====================================================================================================
        /// <summary>
        /// Update a full string with interspered abbreviations - this is done for display purposes and should be more autonomous than this
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="abbrList"></param>
        public static void AbbrevationsResolve(ref string buffer, string[] abbrList)
        {
            // Empty text is left alone; null throws here.
            if (buffer.Length == 0) return;
            string abbr, newWords;
            // The list must have an even length, or abbrList[i + 1] runs past the end on the last
            // odd entry.
            for (int i = 0; i < abbrList.Length; i += 2)
            {
                // A cheap substring pre-check; the real matches below need the whole buffer or
                // space-bounded words.
                if (buffer.Contains(abbrList[i]))
                {
                    abbr = abbrList[i];
                    newWords = abbrList[i + 1];
                    // When the whole buffer is the abbreviation it is replaced and no further
                    // pairs are tried.
                    if (buffer.Equals(abbr))
                    {
                        buffer = buffer.Replace(abbr, newWords);
                        break;
                    }
                    // Otherwise only space-bounded occurrences are replaced;
                    // TranformObjectNameIntoDescription pads its text with spaces so that first
                    // and last words qualify. Example: " Cust Num " becomes " Customer Number ".
                    if (buffer.Contains(" " + abbr + " "))
                    {
                        if (newWords.Length == 0)
                            buffer = buffer.Replace(" " + abbr + " ", "");
                        else
                        {
                            buffer = buffer.Replace(" " + abbr + " ", " " + newWords + " ");
                            // Double spaces left by a replacement such as the single space for "V"
                            // are collapsed.
                            buffer = buffer.Replace("  ", " ");
                        }
                    }
                }
            }
        } // end AbbrevationsResolve

        #endregion

        // ===================================================================================================
        /// <summary>
        /// Transform object name into human friendly label
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="abbrList"></param>
        /// <returns></returns>
        public static string TranformObjectNameIntoDescription(string objectName, string[] abbrList)
        {
            // Any exception is caught at the end and gives the name followed by the exception
            // message instead of throwing.
            string sDesc = ""; // sep object name from SQL into friendly description used in Titles
            try
            {
                // Convert column name into description
                if (objectName.Length == 0) return "";
                // The "[dbo]." prefix is removed before splitting.
                objectName = objectName.Replace("[dbo].", "");
                for (int i = 0; i < objectName.Length; i++)
                {
                    string strTmp = objectName.Substring(i, 1);
                    string strTmpNext = "";
                    if (i < objectName.Length - 1)
                        strTmpNext = objectName.Substring(i + 1, 1);
                    // Dots, underscores, brackets, quotes, backticks and spaces become word gaps.
                    if ("._[]'`\" ".IndexOf(strTmp) >= 0)
                        sDesc = sDesc + " "; // word seperators
                    else
                    {
                        sDesc += strTmp;
                        if (i != 0)
                        {
                            // A digit followed by a character at or above 'A' in ordinal order
                            // gets a gap after it.
                            if (string.CompareOrdinal(strTmp, "0") >= 0 && string.CompareOrdinal(strTmp, "9") <= 0
                                 && string.CompareOrdinal(strTmpNext, "A") >= 0)
                            {
                                sDesc += " "; // number followed by capital letter
                            }
                            else if (string.CompareOrdinal(strTmp, "A") >= 0 && string.CompareOrdinal(strTmp, "z") <= 0
                                 && string.CompareOrdinal(strTmpNext, "9") <= 0)
                            {
                                // A character in the ordinal range 'A' to 'z' followed by one at
                                // or below '9' (digits, space and most punctuation, or the empty
                                // string at the end) gets a gap after it. Example: "OrderQty2"
                                // ends as "Order Qty 2".
                                sDesc += " "; // letter followed by number
                            }
                            else if (string.CompareOrdinal(strTmp, "a") >= 0 // handles loz
                               && string.CompareOrdinal(strTmpNext, "Z") <= 0)
                            {
                                // A lowercase letter followed by an uppercase letter or a lower
                                // character marks a camel-case boundary: "CustomerName" becomes
                                // "Customer Name".
                                sDesc += " ";
                            }
                        }
                    }
                }
                // Two passes collapse short runs of spaces left by adjacent separators.
                sDesc = sDesc.Replace("  ", " ");
                sDesc = sDesc.Replace("  ", " ").Trim();
                // Padding with spaces lets the space-bounded abbreviation pass match the first and
                // last words; the final Trim removes it.
                sDesc = " " + sDesc + " ";

                // Put words on capitals
                string sResult = "";
                bool bFlag = false;
                for (int i = 0; i < sDesc.Length; i++)
                {
                    string sChar = sDesc.Substring(i, 1);
                    if (i == 0)
                        sChar = sChar.ToUpper();
                    // Within each word only the first capital is kept and later capitals are
                    // lowered. Example: "ORDER_ID" becomes "Order Id".
                    if (string.CompareOrdinal(sChar, "A") >= 0 && string.CompareOrdinal(sChar, "Z") <= 0)
                    {
                        if (bFlag)
                            sChar = sChar.ToLower();
                        bFlag = true;
                    }
                    // A space resets the flag so the next word may keep its first capital.
                    if (string.CompareOrdinal(sChar, " ") == 0)
                        bFlag = false;
                    sResult = sResult + sChar;
                }
                // Upcase letter it first of word
                StringBuilder sb = new StringBuilder(sResult);
                // The first letter of each word is uppercased: "order_id" becomes "Order Id".
                for (int i = 0; i < sResult.Length; i++)
                {
                    if (i == 0)
                    {
                        if (sb[i].CompareTo('a') >= 0)
                            if (sb[i].CompareTo('z') <= 0)
                                sb[i] = Convert.ToChar(sb[i].ToString().ToUpper());
                    }
                    else if (sb[i - 1] == ' ')
                    {
                        if (sb[i].CompareTo('a') >= 0)
                            if (sb[i].CompareTo('z') <= 0)
                                sb[i] = Convert.ToChar(sb[i].ToString().ToUpper());
                    }
                }
                sResult = sb.ToString();
                // Abbreviations are expanded only when a list is given, e.g. "Order Qty 2" becomes
                // "Order Quantity 2" with the list from AbbrevationsGet.
                if (abbrList != null) Strings.AbbrevationsResolve(ref sResult, abbrList); // abbreviations
                return sResult.Trim();
            }
            catch (Exception err) { return objectName + "  " + err.Message; }
        } // end TranformObjectNameIntoDescription

        // ===========================================================================================
        /// <summary>
        /// Remove all white spaces and CR LF
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string GroomWhiteSpace(this string buffer)
        {
            // Null or empty gives "".
            if (buffer == null) return "";
            if (buffer.Length == 0) return "";
            // Only spaces, CR, LF and tabs are removed; other whitespace characters are kept.
            // Example: "a b\r\nc" becomes "abc".
            return buffer.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "");
        }// end GroomWhiteSpaces

        // ============================================================================================
        /// <summary>
        /// Remove all white spaces and CR LF
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="convertToSpaces"></param>
        /// <returns></returns>
        public static string GroomWhiteSpace(this string buffer, bool convertToSpaces)
        {
            if (buffer == null) return "";
            if (buffer.Length == 0) return "";
            // Each CR, LF and tab becomes its own space and runs are not collapsed, so "a\r\nb"
            // becomes "a  b"; the ends are then trimmed.
            if (convertToSpaces)
                return buffer.Replace("\r"," ").Replace("\n", " ").Replace("\t", " ").Trim();
            // Without conversion it behaves like the one-argument overload.
            return buffer.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "");
        }// end GroomWhiteSpaces
        // ===================================================================================================
        /// <summary>
        /// Erase CR LF duplications such as CRLFCRLF CRCRLF LFLFCRLF
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string GroomCrLfDuplications(string buffer)
        {
            // Null or empty gives "".
            if (buffer == null || buffer.Length == 0) return "";

            int strOldLen = buffer.Length;
            // Up to 20 passes run, each stripping spaces before line breaks and collapsing
            // repeated break sequences, and stopping once a pass leaves the length unchanged.
            // Example: "a  \r\n\r\nb" becomes "a\r\nb" after one pass and stops on the next.
            for (int iTest = 0; iTest < 20; iTest++)
            {
                // Runs of one, two or four spaces are removed per pass; longer runs shrink over
                // several passes.
                buffer = buffer.Replace("    \n", "\n");
                buffer = buffer.Replace("  \n", "\n");
                buffer = buffer.Replace(" \n", "\n");
                buffer = buffer.Replace("    \r", "\r");
                buffer = buffer.Replace("  \r", "\r");
                buffer = buffer.Replace(" \r", "\r");
                buffer = buffer.Replace("\n\r\n\r", "\n\r");
                buffer = buffer.Replace("\r\n\r\n", "\r\n");
                // Doubled LFs and doubled CRs collapse as well, so blank lines are removed, not
                // just reduced.
                buffer = buffer.Replace("\n\n", "\n");
                buffer = buffer.Replace("\r\r", "\r");
                buffer = buffer.Replace("\n\r\n", "\n");
                if (strOldLen == buffer.Length)
                    break;
                strOldLen = buffer.Length;
            }
            return buffer;
        } // end GroomCrLfDuplications

        // ===================================================================================================
        /// <summary>
        /// Erase CR LF duplications such as CRLFCRLF CRCRLF LFLFCRLF
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string GroomCrLfForTextBox(string buffer)
        {
            // Null or empty gives "". The method protects existing CRLF pairs with a placeholder,
            // turns each lone LF into CRLF, then restores the pairs, so no CRLF is doubled.
            // Example: "a\nb\r\nc" becomes "a\r\nb\r\nc". A lone CR is left as is.
            if (buffer == null || buffer.Length == 0) return "";

            // this is used to make number of lines fill area properly in text box area
            if (buffer.Contains("\r") || buffer.Contains("\n"))
                return buffer.Replace("\r\n", "~~rn").Replace("\n", "\r\n").Replace("~~rn", "\r\n");
            return buffer;
        } // end GroomCrLfForTextBox

        #region "Replace Exactly, Find Block etc"
        // ==================================================================================================
        /// <summary>
        /// Replace the first instance
        /// </summary>
        /// <param name="text"></param>
        /// <param name="search"></param>
        /// <param name="replace"></param>
        /// <returns></returns>
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            // Null or empty text gives "" and an empty search returns the text unchanged.
            if (text == null || text.Length == 0) return "";
            if (search == null || search.Length == 0) return text;
            int pos = text.IndexOf(search);
            if (pos < 0)
                return text;
            // A null replace is concatenated as an empty string, so it acts as a removal. Example:
            // "a-b-c".ReplaceFirst("-", "+") gives "a+b-c".
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        } // end ReplaceFirst

        // ==================================================================================================
        /// <summary>
        /// Replace the last instance
        /// </summary>
        /// <param name="text"></param>
        /// <param name="search"></param>
        /// <param name="replace"></param>
        /// <returns></returns>
        public static string ReplaceLast(this string text, string search, string replace)
        {
            // Same empty rules as ReplaceFirst.
            if (text == null || text.Length == 0) return ""; 
            if (search == null || search.Length == 0) return text;
            int pos = text.LastIndexOf(search);
            if (pos < 0)  // not found
                return text;
            // Example: "a-b-c".ReplaceLast("-", "+") gives "a-b+c".
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        } // end ReplaceLast
        // ==================================================================================================
        /// <summary>
        /// Find sub section with parenthesis after function
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="funcName"></param>
        /// <returns></returns>
        public static bool FindSectionFunctionProtect(ref string buffer, string funcName)
        {
            string section;
            // Runs in protect mode and discards the last section found; the result only says
            // whether anything was protected, and buffer now holds tokens that
            // FindSectionUnProtect restores.
            return Strings.FindSectionFunction(ref buffer, funcName, true, out section);
        }
        // ==================================================================================================
        /// <summary>
        /// Find sub section with parenthesis after function
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static bool FindSectionQuoteProtect(ref string buffer)
        {
            string section;
            // Same as above for double-quoted strings.
            return Strings.FindSectionQuote(ref buffer, true, out section);
        }

        // ==================================================================================================
        /// <summary>
        /// Find sub section with parenthesis after function and remove it and protect/replace it from view
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="funcName"></param>
        /// <param name="protectSections"></param>
        /// <param name="foundSec"></param>
        /// <returns></returns>
        public static bool FindSectionFunction(ref string buffer, string funcName, bool protectSections, out string foundSec)
        {
            // foundSec is set first so it is "" on every false return.
            foundSec = "";
            // The presence test ignores case, matching the IndexOf search below.
            if (!buffer.ToUpper().Contains(funcName.ToUpper())) return false;

            // Find functions with open paren then double quote and remove it and put it back later after parsing
            for (int iProt = 1; iProt < 1000; iProt++)
            {
                // Each pass starts at the first remaining occurrence; sections already protected
                // are tokens by now, so the next pass reaches the next call.
                int iNewFunc = buffer.ToUpper().IndexOf(funcName.ToUpper());
                if (iNewFunc < 0) break;
                string bufTest = Strings.MidZ(buffer, iNewFunc, buffer.Length);
                int parenCnt = 0;
                bool quote = false;
                if (funcName.EndsWith("(")) parenCnt = 1; // starts with parenthics
                for (int i = 1; i < bufTest.Length; i++)
                {
                    // A double quote toggles the quote state, so parentheses inside quoted text
                    // are not counted.
                    if (bufTest.Substring(i, 1).Equals("\"")) quote = !quote; 
                    if (!quote)
                    {
                        if (bufTest.Substring(i, 1).Equals("("))
                            parenCnt++;
                        else if (bufTest.Substring(i, 1).Equals(")"))
                        {
                            parenCnt--;
                            // The section ends at the parenthesis that brings the depth to zero or
                            // below, and runs from the function name through that parenthesis.
                            if (parenCnt <= 0)
                            {
                                foundSec = Strings.MidZ(bufTest, 0, i + 1);
                                // Without protection the first section is returned and buffer is
                                // left unchanged.
                                if (!protectSections) return true;

                                // hide section
                                buffer = buffer.Replace(foundSec, "ProtectSec[[" + Data.StringToHex(foundSec).ToLower() + "]]");
                                break;
                            }
                        }
                    }
                    
                }
            }
            // True when at least one section was found; with protection, foundSec holds the last
            // one.
            if (foundSec.Length > 0) return true;
            return false;
        } // end FindSectionFunction

        // ==================================================================================================
        /// <summary>
        /// Find sub section with parenthesis after function and remove it and protect/replace it from view
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="protectSections"></param>
        /// <param name="foundSec"></param>
        /// <returns></returns>
        public static bool FindSectionQuote(ref string buffer, bool protectSections, out string foundSec) 
        {
            foundSec = "";
            // No double quote means there is nothing to protect.
            if (!buffer.ToUpper().Contains("\"")) return false;

            // Find functions with open paren then double quote and remove it and put it back later after parsing
            for (int iProt = 1; iProt < 1000; iProt++)
            {
                // The first remaining quote opens a section; earlier sections are tokens by now,
                // which contain no quotes.
                int iNewFunc = buffer.IndexOf("\"");
                if (iNewFunc < 0) break;
                string bufTest = Strings.MidZ(buffer, iNewFunc, buffer.Length);
                for (int i = 1; i < bufTest.Length; i++)
                {
                    // The next double quote closes the section; there is no escape handling, so
                    // "a""b" is read as two sections. Example: say "hi" and "bye" ends with two
                    // tokens.
                    if (bufTest.Substring(i, 1).Equals("\""))
                    {
                        foundSec = Strings.MidZ(bufTest, 0, i + 1);
                        if (!protectSections) return true;

                        // hide section
                        buffer = buffer.Replace(foundSec, "ProtectSec[[" + Data.StringToHex(foundSec).ToLower() + "]]");
                        // Every identical quoted string is replaced in one go, and the outer loop
                        // looks for the next one.
                        break;
                    }
                }
            }
            if (foundSec.Length > 0) return true;
            return false;
        } // end FindSectionQuote

        // ==================================================================================================
        /// <summary>
        /// Find sections previously protected and put back in - or remove if not found
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string FindSectionUnProtect(string buffer) 
        {
            // Text without tokens is returned unchanged at once.
            if (!buffer.Contains("ProtectSec[[")) return buffer;  // skip out

            string foundSec;
            string sSearch2;
            for (int iProt = 1; iProt < 1000; iProt++)
            {
                // FindBlock with "ProtectSec[[" and "]]" finds the first remaining token; its
                // content is passed to Data.HexToString and every copy of the token is replaced.
                // The loop ends when no token is left, within 999 passes.
                if (!FindBlock("ProtectSec[[", "]]", ref buffer, out sSearch2, out foundSec))
                    break;  /// don't remove this it is needed
                buffer = buffer.Replace(sSearch2, Data.HexToString(foundSec));
            }
            return buffer;
        } // FindSectionUnProtect

        #endregion

        // ===============================================================================================
        /// <summary>
        /// Get a line from a CSV delimited list
        /// </summary>
        /// <param name="lineBuf"></param>
        /// <param name="sepChar"></param>
        /// <returns></returns>
        public static string[] DelimitedCSVList(string lineBuf, char sepChar)
        {
            string[] lineList = null;
            // An empty line or a '\0' separator gives null rather than an empty array; a null line
            // throws.
            if (lineBuf.Length == 0 || sepChar == '\0') return null;

            // A trailing CR is removed, then a trailing LF.
            if (lineBuf.EndsWith("\r"))
                lineBuf = Strings.MidZ(lineBuf, 0, (lineBuf.Length - 1));
            if (lineBuf.EndsWith("\n"))
                lineBuf = Strings.MidZ(lineBuf, 0, (lineBuf.Length - 1));
            bool convertQuotes = false;
            if (lineBuf.Contains("\""))
            {
                // The line is first split naively, then pieces that open a quote without closing
                // it are joined with the pieces that follow until one ends with a quote. Example:
                // a,"b,c",d splits to a | "b | c" | d and is rejoined to a | "b,c" | d.
                lineList = lineBuf.Split(sepChar); // test if surrounded by quotes like "abc","def","lmn" format
                bool joinUp = false;
                int newListLen = lineList.Length;
                // The last piece is never treated as an opener, and pieces already merged are null
                // and skipped.
                for (int i = 0; i <= (lineList.Length - 2); i++)
                {
                    if (lineList[i] != null && lineList[i].StartsWith("\""))
                    {
                        // A piece that both starts and ends with a quote (longer than one
                        // character) is complete; it only marks that quotes must be stripped
                        // later.
                        if (lineList[i].Length > 1 && lineList[i].EndsWith("\""))
                            convertQuotes = true;
                        else
                        {
                            // starts with quotes
                            for (int j = i + 1; j < lineList.Length; j++)
                            {
                                joinUp = true;
                                lineList[i] += sepChar.ToString() + lineList[j];
                                // Each merged piece shrinks the final count by one; newListLen
                                // sizes the compacted array below.
                                newListLen--;
                                if (lineList[j].EndsWith("\""))
                                {
                                    convertQuotes = true;
                                    lineList[j] = null;
                                    break;
                                }
                                else
                                    lineList[j] = null;
                            }
                        }
                    }
                }
                // Compaction keeps the surviving pieces in their original order.
                if (joinUp)
                {
                    // new buf
                    string[] lineList2 = new string[newListLen];
                    int j = 0;
                    for(int i=0; i < lineList.Length; i++)
                    {
                        if (lineList[i] != null)
                        {
                            lineList2[j] = lineList[i];
                            j++;
                        }
                    }
                    lineList = lineList2;
                }
            }
            else
                lineList = lineBuf.Split(sepChar);
            // Once any quoted field was seen, quoted fields are unwrapped with doubled quotes
            // turned into one, and unquoted fields are trimmed. Fields of one character or less
            // are left as they are, and with no quoted field nothing is trimmed.
            if (convertQuotes)
            {
                for (int i = 0; i < lineList.Length; i++)
                {
                    if (lineList[i].Length > 1)
                    {
                        if (lineList[i].StartsWith("\"") && lineList[i].EndsWith("\""))
                        {
                            // Example: "x ""y""" becomes x "y".
                            lineList[i] = lineList[i].Substring(1, lineList[i].Length - 2);
                            if (lineList[i].Contains("\"\""))
                                lineList[i] = lineList[i].Replace("\"\"", "\"");   // remove quote too
                        }
                        else
                            lineList[i] = lineList[i].Trim(); // no quotes
                    }
                }
            }

            return lineList;
        } // ENd DeliminatedCSVList


        #region "MidZ"
        // ===================================================================================================
        /// <summary>
        /// Safe version of MID for VB
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="start"></param>
        /// <param name="numberOfChars"></param>
        /// <returns></returns>
        public static string MidZ(this string buffer, int start, int numberOfChars)
        {
            // Out-of-range arguments give a shorter or empty result instead of an exception; a
            // null buffer still throws. A count of zero or less, or a start at or past the end,
            // gives "".
            if (buffer.Length <= 0 || numberOfChars <= 0 || start >= buffer.Length)
                return "";
            int length = numberOfChars;
            // A negative start is moved to 0 without reducing the count. Example:
            // "abcdef".MidZ(-2, 3) gives "abc".
            if (start < 0) start = 0;
            // A count running past the end is cut to what remains: "abcdef".MidZ(4, 10) gives
            // "ef".
            if ((start + length) >= buffer.Length)
                length = buffer.Length - start;

            if (length <= 0)
                return "";
            return buffer.Substring(start, length);
        }// end safeSubString

        /// <summary>
        /// The rest of buffer from start, e.g. MidZ("abcd", 1) is "bcd".
        /// </summary>
        public static string MidZ(this string buffer, int start)
        {
            // Passing the full length as the count is always clamped to the remainder.
            return MidZ(buffer, start, buffer.Length);
        }

        // ===============================================================================
        /// <summary>
        /// Return constrained right most substring
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="numberOfChars"></param>
        /// <returns></returns>
        public static string Right(this string buffer, int numberOfChars)
        {
            if (buffer.Length < 0) return "";
            // A count of zero or less gives "".
            if (numberOfChars <= 0) return "";
            int start = buffer.Length - numberOfChars;
            // A count at or above the length returns the whole string; otherwise the last
            // characters are returned: "abcdef".Right(2) gives "ef".
            if (start < 0) return buffer;
            return buffer.Substring(start, numberOfChars);
        } // end Right
        #endregion

        // =======================================================================================
        /// <summary>
        /// Remove all comments
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string RemoveComments(string buffer)
        {
            // Null stays null and empty gives "".
            if (buffer == null) return null;
            if (buffer.Length == 0) return "";

            if (buffer.Contains("/*") && buffer.Contains("*/"))
            {
                string sRemove, sSearch;
                for (int iremove = 1; iremove < 10000; iremove++)
                {
                    if (!FindBlock("/*", "*/", ref buffer, out sSearch, out sRemove))
                        break;
                    buffer = buffer.Replace(sSearch, "");
                }
            }
            return buffer;
        } // end RemoveComments

        // =======================================================================================
        /// <summary>
        /// Align values so they appear nicely in supported fonts
        /// </summary>
        /// <param name="raw"></param>
        /// <param name="sep"></param>
        /// <param name="dislaySep"></param>
        /// <param name="leftMinChars"></param>
        /// <returns></returns>
        public static string AlignValuePairs(string raw, string sep = "=", string dislaySep = ":", int leftMinChars = 0)
        {
            // Null or empty is returned as given.
            if (string.IsNullOrEmpty(raw))
                return raw;

            var sb = new StringBuilder();
            var lines = new List<string>();
            // ReadLine splits on CR, LF or CRLF, so any line-ending style is accepted.
            using (StringReader reader = new StringReader(raw))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }

            // Find the maximum left part length
            int leftMax = leftMinChars;
            // The key column width is the longest trimmed key among lines whose separator is past
            // column 0, and is never less than leftMinChars.
            foreach (var line in lines)
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    int idx = line.IndexOf(sep);
                    if (idx > 0)
                    {
                        string leftPart = line.Substring(0, idx).Trim();
                        if (leftPart.Length > leftMax)
                            leftMax = leftPart.Length;
                    }
                }
            }
            // One extra column keeps a space between the widest key and the display separator.
            leftMax++;  // one more space for alignment

            // Realign values
            foreach (var line in lines)
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    // Blank lines are kept; AppendLine uses the platform newline, so output line
                    // endings follow the platform and the text ends with a newline.
                    sb.AppendLine(line);
                    continue;
                }

                int idx = line.IndexOf(sep);
                // Here a separator at column 0 also counts, giving an empty padded key. Only the
                // first separator splits, so "k=a=b" keeps "a=b" as the value.
                if (idx >= 0)
                {
                    string leftPart = line.Substring(0, idx).Trim();
                    string rightPart = line.Substring(idx + sep.Length).Trim();
                    // Example: lines "a=1" and "long=2" give width 5, so the output lines are "a
                    // : 1" and "long : 2".
                    string alignedLine = string.Format("{0}{1} {2}", leftPart.PadRight(leftMax), dislaySep, rightPart);
                    sb.AppendLine(alignedLine);
                }
                else
                {
                    sb.AppendLine(line);  // Keep non-tab lines as-is (interstials)
                }
            }
            return sb.ToString();
        }// end AlignValuePairs

        #region "Camel Case"
        // ============================================================================================
        /// <summary>
        /// Camle case based on words - logic to parse certain words corrected
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="exludeConjunctions"></param>
        /// <returns></returns>
        public static string CamelCaseWords(string buffer, bool exludeConjunctions)
        {
            //  Camle case based on words - logic to parse certain words corrected
            if (String.IsNullOrEmpty(buffer)) return "";
            // Text without a space is returned untouched, not even capitalized.
            if (!buffer.Contains(" ")) return buffer;
            // Each lowercase ASCII letter that follows a space is uppercased; other letters are
            // not touched. The first character is handled at the end.
            for (int j = (int)'a'; j <= (int)'z'; j++)
            {
                if (buffer.Contains(" " + Convert.ToChar(j)))
                    buffer = buffer.Replace(" " + Convert.ToChar(j), " " + Convert.ToChar(j).ToString().ToUpper());
            }

            // Listed short words are lowered back when bounded by spaces on both sides; a word at
            // the very start or end keeps its capital. Example: "the end of the road" becomes "The
            // End of the Road".
            if (exludeConjunctions)
            {
                if (buffer.Contains(" A ")) buffer = buffer.Replace(" A ", " a ");
                if (buffer.Contains(" At ")) buffer = buffer.Replace(" At ", " at ");
                if (buffer.Contains(" An ")) buffer = buffer.Replace(" An ", " an ");
                if (buffer.Contains(" Are ")) buffer = buffer.Replace(" Are ", " are ");
                if (buffer.Contains(" Is ")) buffer = buffer.Replace(" Is ", " is ");
                if (buffer.Contains(" To ")) buffer = buffer.Replace(" To ", " to ");
                if (buffer.Contains(" The ")) buffer = buffer.Replace(" The ", " the ");
                if (buffer.Contains(" This ")) buffer = buffer.Replace(" This ", " this ");
                if (buffer.Contains(" Their ")) buffer = buffer.Replace(" Their ", " their ");
                if (buffer.Contains(" That ")) buffer = buffer.Replace(" That ", " that ");
                if (buffer.Contains(" And ")) buffer = buffer.Replace(" And ", " and ");
                if (buffer.Contains(" Of ")) buffer = buffer.Replace(" Of ", " of ");
                if (buffer.Contains(" Or ")) buffer = buffer.Replace(" Or ", " or ");
                if (buffer.Contains(" On ")) buffer = buffer.Replace(" On ", " on ");
                if (buffer.Contains(" Out ")) buffer = buffer.Replace(" Out ", " out ");
                if (buffer.Contains(" In ")) buffer = buffer.Replace(" In ", " in ");
                if (buffer.Contains(" Into ")) buffer = buffer.Replace(" Into ", " into ");
                if (buffer.Contains(" If ")) buffer = buffer.Replace(" If ", " if ");
                if (buffer.Contains(" For ")) buffer = buffer.Replace(" For ", " for ");
                if (buffer.Contains(" From ")) buffer = buffer.Replace(" From ", " from ");
                if (buffer.Contains(" By ")) buffer = buffer.Replace(" By ", " by ");
                if (buffer.Contains(" Per ")) buffer = buffer.Replace(" Per ", " per ");
                if (buffer.Contains(" Before ")) buffer = buffer.Replace(" Before ", " before ");
                if (buffer.Contains(" After ")) buffer = buffer.Replace(" After ", " after ");
                if (buffer.Contains(" Above ")) buffer = buffer.Replace(" Above ", " above ");
                if (buffer.Contains(" About ")) buffer = buffer.Replace(" About ", " about ");
                if (buffer.Contains(" Below ")) buffer = buffer.Replace(" Below ", " below ");
                if (buffer.Contains(" Under ")) buffer = buffer.Replace(" Under ", " under ");
                if (buffer.Contains(" Over ")) buffer = buffer.Replace(" Over ", " over ");
                if (buffer.Contains(" With ")) buffer = buffer.Replace(" With ", " with ");
                if (buffer.Contains(" Without ")) buffer = buffer.Replace(" Without ", " without ");
                if (buffer.Contains(" Was ")) buffer = buffer.Replace(" Was ", " was ");
                if (buffer.Contains(" When ")) buffer = buffer.Replace(" When ", " when ");
                if (buffer.Contains(" Since ")) buffer = buffer.Replace(" Since ", " since ");
                if (buffer.Contains(" Near ")) buffer = buffer.Replace(" Near ", " near ");
                if (buffer.Contains(" So ")) buffer = buffer.Replace(" So ", " so ");
                if (buffer.Contains(" Nor ")) buffer = buffer.Replace(" Nor ", " nor ");
            }

            // ReplaceFirst changes the first occurrence of that character, which is the one at
            // index 0.
            if (buffer[0] >= 'a' && buffer[0] <= 'z')
                buffer = Strings.ReplaceFirst(buffer, buffer[0].ToString(), buffer[0].ToString().ToUpper());
            return buffer;
        }// end CamelCaseWords

        // ============================================================================================
        /// <summary>
        /// Vb camel case implementation
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static string CamelCase(string buffer)
        {
            //  This is the vb6 version that just camels the first character
            if (string.IsNullOrEmpty(buffer)) return "";
            // First character upper and the rest lower: "hELLO wORLD" becomes "Hello world".
            return Strings.MidZ(buffer, 0, 1).ToUpper() + Strings.MidZ(buffer, 1, buffer.Length).ToLower();
        }
        // ============================================================================================
        /// <summary>
        /// C# camel case implementation
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="allWords"></param>
        /// <returns></returns>
        public static string CamelCase(string buffer, bool allWords)
        {
            // this is the new version that camels all words
            if (buffer == null || buffer.Length == 0) return "";
            if (allWords)
            {
                // Only text with a space or backslash takes the word path; splitting is on spaces
                // only.
                if (buffer.Trim().Contains(" ") || buffer.Trim().Contains("\\"))
                {
                    buffer = buffer.Trim();
                    // Runs of spaces are collapsed, at most 19 times.
                    for (int rem = 1; rem < 20; rem++)
                    {
                        if (!buffer.Contains("  ")) break;
                        buffer = buffer.Replace("  ", " ");
                    }

                    // The words are joined with no separator, so spaces vanish: "hello big WORLD"
                    // becomes "HelloBigWorld".
                    string[] parts = buffer.Split(' ');
                    string result = "";
                    foreach (string tmpPart in parts)
                    {
                        if (tmpPart.Length == 0) continue;
                        // Words longer than three characters that already start with a capital and
                        // are not all capitals are kept as written, so "McDonald" stays.
                        if (tmpPart.Length > 3 && tmpPart.Substring(0, 1).Equals(tmpPart.Substring(0, 1).ToUpper()) && !tmpPart.ToUpper().Equals(tmpPart))
                            result += tmpPart;  // abc would convert to Abc
                        else if (String.Compare(tmpPart.Substring(0, 1).ToUpper(), "A") < 0)
                            result += tmpPart;  // leave numbers and symbols alone
                        else
                            result += Strings.MidZ(tmpPart, 0, 1).ToUpper() + Strings.MidZ(tmpPart, 1, tmpPart.Length).ToLower();
                    }
                    return result;
                }
            }
            // A single word that already starts upper and has a lowercase second character is
            // returned as is; otherwise it becomes first upper and rest lower, so "ABC" becomes
            // "Abc".
            if (buffer.Length >= 2 && buffer.Substring(0, 1).Equals(buffer.Substring(0, 1).ToUpper()) && buffer.Substring(1, 1).Equals(buffer.Substring(1, 1).ToLower()))
                return buffer;
            return Strings.MidZ(buffer, 0, 1).ToUpper() + Strings.MidZ(buffer, 1, buffer.Length).ToLower();
        } // end CamelCase
        #endregion

        #region "CodeGrooms"
        // ===================================================================================================
        /// <summary>
        /// Groom a name range for unique usages
        /// </summary>
        /// <param name="code"></param>
        /// <param name="adjustUnderscores"></param>
        /// <returns></returns>
        public static string ExcelGroomNamedRange(string code, bool adjustUnderscores = true)
        {
            // Null or empty gives "".
            if (String.IsNullOrEmpty(code)) return "";

            // clean up any lead or trail stuff - ugly data
            code = code.Trim();
            // A trailing dot and a trailing question mark are each stripped once, in either order.
            if (code.EndsWith("."))
            {
                code = Strings.ReplaceLast(code, ".", "");
                if (code.EndsWith("?"))
                    code = Strings.ReplaceLast(code, "?", "");
            }
            if (code.EndsWith("?"))
            {
                code = Strings.ReplaceLast(code, "?", "");
                if (code.EndsWith("."))
                    code = Strings.ReplaceLast(code, ".", "");
            }

            // remove excel 365 x16 x000a crap first
            if (code.Contains("_x00")) {
                // The _x000d_, _x000a_ and _x0009_ escapes that Excel's XML uses for CR, LF and
                // tab become underscores, spaces become underscores too, and doubled underscores
                // shrink twice.
                code = code.Replace("_x000d_", "_").Replace("_x000D_", "_").Replace("_x000a_", "_").Replace("_x000A_", "_")
                    .Replace("_x0009_","_").Replace("_x0009_", "_").Replace(" ", "_").Replace("__", "_").Replace("__", "_");
            }
            // Apostrophes and double quotes are removed outright.
            if (code.Contains("'"))
                code = code.Replace("'", "");
            if (code.Contains("\""))
                code = code.Replace("\"", "");
            // Up to two leading underscores are removed unless a digit follows the first one.
            if (code.StartsWith("_") && code.Length >= 2)
            {
                if (code[1] < '0' || code[1] > '9')
                {
                    code = Strings.ReplaceFirst(code, "_", "");
                    if (code.StartsWith("_"))
                        code = Strings.ReplaceFirst(code, "_", "");
                }
            }
            // Each listed character is replaced by an underscore rather than removed, so word
            // breaks remain visible. Example: "Sales Q1-2" becomes "Sales_Q1_2".
            Char[] invalidChars1 =  new Char[] {' ', ',', ';', ':', '=', '+', '~', '`', '$', '*', '&', '@', '^', '%', '#', '!', '-', '/', '\\', '|', '[', ']', '<', '>', '(', ')', '{', '}', '\r', '\n', '\t' };

            StringBuilder sb = new StringBuilder(code.Length);
            bool breakFound = false;

            for (int i = 0; i < code.Length; i++)
            {
                breakFound = false;
                for (int j = 0; j < invalidChars1.Length; j++) 
                {
                    if (code[i] == invalidChars1[j])
                    {
                        sb.Append("_");
                        breakFound = true;
                        break;
                    }
                }
                if (!breakFound)
                    sb.Append(code[i]);
            }
            String result = sb.ToString();
                        
            if (adjustUnderscores)
            {
                // A single leading underscore is dropped unless a digit follows it, and a single
                // trailing underscore is dropped.
                if (result.StartsWith("_"))
                {
                    if (result.Length < 2 || result[1] < '0' || result[1] > '9')
                        result = Strings.MidZ(result, 1, result.Length - 1);
                }

                if (result.EndsWith("_"))
                    result = Strings.MidZ(result, 0, result.Length - 1);

                // Two passes collapse runs of underscores.
                if (result.Contains("__"))
                    result = result.Replace("__", "_").Replace("__", "_"); // can't have dupes in VSTO named ranges outside of xml schemas

            }

            // shorten string if too long, 250 chars is too much for Excel maintained ranges
            if (result.Length > 200) // microsoft cant set more than 255
            {
                // Names longer than 200 characters are cut to 200 and given "_" plus an uppercase
                // key from the first eight characters of Data.HashSHA1 of the full name, after
                // invalid characters are removed, so long names sharing a 200-character prefix can
                // still differ.
                string resultKey = Strings.CodeGroomForInvalidChars(Data.HashSHA1(result).Substring(0,8)).ToUpper();
                result = result.Substring(0, 200) + "_" + resultKey;
            }
            // Ensure multiple language support in VSTO xml topics as well
            for (int i = 0; i < result.Length; i++)
            {
                // Any character above 'z' makes the whole name wrapped in single quotes; quotes
                // inside were removed earlier, so the wrapping is unambiguous.
                if (result[i] > 'z')
                {
                    result = "'" + result + "'";
                    break;
                }
            }

            return result;
        } // end ExcelGroomNamedRange

        // ===================================================================================================
        /// <summary>
        /// Groom address for creating a standard uniform format
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string CodeGroomForInvalidChars(this string code)
        {
            // Null or empty gives "".
            if (String.IsNullOrEmpty(code)) return "";
            // Spaces, dots, brackets, slashes and colons are removed first; the Split below then
            // drops every other listed character. Example: "A-1 (b)" becomes "A1b".
            string codeTmp = code.Replace(" ", "").Replace(".", "").Replace("[", "").Replace("]", "").Replace("/", "").Replace(":", "");
            Char[] invalidChars1 = new Char[] { ' ', '.', ',', ';', ':', '=', '+', '?', '~', '`', '$', '*', '&', '@', '^', '%', '#', '!', '-', '/', '\\', '|', '[', ']', '<', '>', '(', ')', '{', '}', '\r', '\n', '\t' };
            // Pieces are trimmed and concatenated, so whitespace next to a removed character goes
            // too.
            string[] split = codeTmp.Split(invalidChars1);
            StringBuilder sb = new StringBuilder(code.Length);
            foreach (string tmpSplit in split)
            {
                string tmpSplit2 = tmpSplit.Trim();
                if (tmpSplit2.Length != 0)
                    sb.Append(tmpSplit2);
            }
            return sb.ToString();
        }// end CodeGroomForInvalidChars

        // ===================================================================================================
        /// <summary>
        /// Groom address for creating a standard uniform format
        /// </summary>
        /// <param name="code"></param>
        /// <param name="allowDot"></param>
        /// <param name="allowDash"></param>
        /// <returns></returns>
        public static string CodeGroomForInvalidChars(this string code, bool allowDot, bool allowDash)
        {
            if (String.IsNullOrEmpty(code)) return "";

            // Each flag drops '.' or '-' from the list so that character is kept. Example: with
            // allowDash only, "AB-12.x" becomes "AB-12x".
            if (allowDot && !allowDash) return CodeGroomForInvalidChars(code, new Char[] { ' ', ',', ';', ':', '=', '+', '?', '~', '`', '$', '*', '&', '@', '^', '%', '#', '!', '-', '/', '\\', '|', '[', ']', '<', '>', '(', ')', '{', '}', '\r', '\n', '\t' });
            if (!allowDot && allowDash) return CodeGroomForInvalidChars(code, new Char[] { ' ', '.', ',', ';', ':', '=', '+', '?', '~', '`', '$', '*', '&', '@', '^', '%', '#', '!', '/', '\\', '|', '[', ']', '<', '>', '(', ')', '{', '}', '\r', '\n', '\t' });
            if (allowDot && allowDash) return CodeGroomForInvalidChars(code, new Char[] { ' ', ',', ';', ':', '=', '+', '?', '~', '`', '$', '*', '&', '@', '^', '%', '#', '!', '/', '\\', '|', '[', ']', '<', '>', '(', ')', '{', '}', '\r', '\n', '\t' });
            // With neither flag the full list is used, the same set as the one-argument overload.
            return CodeGroomForInvalidChars(code, new Char[]{' ', '.', ',', ';', ':', '=', '+', '?', '~', '`', '$', '*', '&', '@', '^', '%', '#', '!', '-', '/', '\\', '|', '[', ']', '<', '>', '(', ')', '{', '}', '\r', '\n', '\t'});
        }// end CodeGroomForInvalidChars

        // =============================================================================================
        /// <summary>
        /// Different logic for properties based on padtype and conversion value so table description property is 2 flavors, and domain type properties klugde to reuse same type
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string CodeGroomForInvalidCharsBasedOnColumn(string code)
        {
            // Null or empty gives "".
            if (String.IsNullOrEmpty(code)) return "";

            // Spaces become underscores before splitting, so word gaps survive; brackets, slashes,
            // colons and backticks are removed. '-' and '.' are not in the list and are kept.
            // Example: "[Unit Price]" becomes "Unit_Price".
            string codeTmp = code.Trim().Replace(" ", "_").Replace("[", "").Replace("]", "").Replace("/", "").Replace(":", "").Replace("`","");

            Char[] invalidChars1 = new Char[] { ' ', ',', ';', ':', '=', '+', '?', '~', '`', '$', '*', '&', '@', '^', '%', '#', '!', '/', '\\', '|', '[', ']', '<', '>', '(', ')', '{', '}', '\r', '\n', '\t' };
            string[] split = codeTmp.Split(invalidChars1);
            StringBuilder sb = new StringBuilder(code.Length);
            foreach (string tmpSplit in split)
            {
                string tmpSplit2 = tmpSplit.Trim();
                if (tmpSplit2.Length != 0)
                    sb.Append(tmpSplit2);
            }
            return sb.ToString();
        }// end CodeGroomForInvalidCharsBasedOnColumn

        // ===================================================================================================
        /// <summary>
        /// Groom address for creating a standard uniform format with customizable list
        /// </summary>
        /// <param name="code"></param>
        /// <param name="invalidCharList"></param>
        /// <returns></returns>
        public static string CodeGroomForInvalidChars(this string code, Char[] invalidCharList)
        {
            // Null or empty gives "".
            if (String.IsNullOrEmpty(code)) return "";
            // A null list makes Split break on whitespace, so every whitespace character is then
            // removed.
            string[] split = code.Split(invalidCharList);
            StringBuilder sb = new StringBuilder(code.Length);
            foreach (string tmpSplit in split)
            {
                string tmpSplit2 = tmpSplit.Trim();
                if (tmpSplit2.Length != 0)
                    sb.Append(tmpSplit2);
            }
            return sb.ToString();
        }// end CodeGroomForInvalidChars

        // ================================================================================================
        private static string _CodeCreateUniqueMethod1(string seed, int partLength, int partIndexOffset, bool reverseLogic, int maxLength)
        {
            string result = "";
            string sTmp = "";
            // Seeds are broken into words at spaces and common punctuation.
            char[] splittersOut = new Char[] { ' ', ';', '-', '/', '\\', ':', '[', ']', '.', ',', '<', '>' };
            // split into keyword parts
            string[] sSplits = seed.Split(splittersOut);
            // One word with offset 0: the whole word, or its first partLength characters when
            // maxLength is set and the word is longer than maxLength minus partLength. Example:
            // "Warehouse", part 3, max 5 gives "War".
            if (sSplits.Length == 1 && partIndexOffset==0)  // first method
            {
                sTmp = sSplits[0].Trim();
                if (maxLength>0 && sTmp.Length > maxLength - partLength)
                    result = Strings.MidZ(sTmp, 0, partLength);
                else
                    result = sTmp;
            }
            else
            {
                bool textNumberDone = false;
                // A text-and-number pair (when Data.IsInteger accepts the second part) with offset
                // 0 and no reversal is joined as text plus number; Convert.ToInt32 drops leading
                // zeros, so "Bay 007" gives "Bay7".
                if (sSplits.Length == 2 && partIndexOffset == 0 && !reverseLogic && Data.IsInteger(sSplits[1]))
                {
                    //  try to apply year before number if any
                    try
                    {
                        string sTextPart = sSplits[0].Trim();
                        string sNumPart = "";
                        // Numbers too large for Int32 land in the catch and are kept as typed.
                        try { sNumPart = Convert.ToInt32(sSplits[1].Trim()).ToString().Trim();  } catch {  sNumPart = sSplits[1].Trim(); }
                        result = sTextPart + sNumPart;
                        // Too long: the text is cut to partLength, the number appended, and the
                        // result cut to maxLength.
                        if ( maxLength > 0 && result.Length > maxLength)
                        {
                            result = Strings.MidZ(sTextPart, 0, partLength) + sNumPart; 
                            result = Strings.MidZ(result, 0, maxLength);  // no need to call again -  recursive
                        }
                        textNumberDone = true;
                    }
                    catch 
                    { 
                        // fall back to word parts
                    }
                }
                if (!textNumberDone)
                {
                    // General path: each non-empty word adds a piece; numeric words are added
                    // whole.
                    for (int i = 0; i < sSplits.Length; i++)
                    {
                        sTmp = sSplits[i].Trim();
                        if (sTmp.Length == 0) continue;

                        if (Data.IsInteger(sTmp))
                        {
                            // Preserved the original number the user entered is best especially if they entered leading zeros
                            try
                            {
                                result += Convert.ToInt32(sTmp).ToString().Trim();
                            }
                            catch { result += sTmp.Trim(); }
                        }
                        else
                        {
                            // partIndexSkip is the word count minus the offset; it decides which
                            // words are shortened and when the reverse form applies.
                            int partIndexSkip = sSplits.Length - partIndexOffset;
                            // The reverse form runs only when the offset is at least the word
                            // count. It keeps the first letter of a later word plus its tail.
                            // Example: "Main Street", part 3, offset 3 gives skip -1, so "Street"
                            // adds "S" + "t" and the result is "MaiSt".
                            if (reverseLogic && partIndexSkip <= 0)
                            {
                                // get most significant common last character off end of word and first letter of word and alway try it first
                                if (i > 0 || sSplits.Length == 1)
                                {
                                    if (sTmp.Length - partIndexSkip >= 1)
                                    {
                                        int iPos = sTmp.Length - partIndexSkip - 2;
                                        if (iPos <= 0)
                                        {
                                            result += Strings.MidZ(sTmp, sTmp.Length - 1, 1);
                                            continue;
                                        }
                                        result += sTmp.Substring(0, 1) + Strings.MidZ(sTmp, iPos, 10);
                                        continue;
                                    }
                                    else
                                    {
                                        result += Strings.MidZ(sTmp, sTmp.Length - partIndexSkip, 1);
                                        continue;
                                    }
                                }
                            }
                            // Later words whose index is past the skip point lose one character.
                            // Example: "North West Road", part 3, gives "NorWesRoa" at offset 0,
                            // "NorWesRo" at offset 2 and "NorWeRo" at offset 3.
                            if (i > 0 && partIndexOffset > 0 && partIndexSkip <= i - 1)
                                result += Strings.MidZ(sTmp, 0, partLength - 1); // skip minor words
                            else
                                result += Strings.MidZ(sTmp, 0, partLength); // first Word - no small word
                        }
                    }
                }
            }
            // The candidate is cleaned of invalid characters and cut to maxLength when one is
            // given.
            result = Strings.CodeGroomForInvalidChars(result);
            if (maxLength > 0 && result.Length > maxLength)
                result = Strings.MidZ(result, 0, maxLength);  // no need to call again -  recursive
            return result;
        }// end _CodeCreateUniqueMethod1

        // ===================================================================================================
        private static string _CodeCreateUniqueMethod2(string seed, int partLength, int maxLength)
        {
            string result = "";
            char[] splittersOut = new Char[] { ' ', ';', '-', '/', '\\', ':', '[', ']', '.', ',', '<', '>' };
            // split into keyword parts
            string[] sSplits = seed.Split(splittersOut);
            // Same word split as _CodeCreateUniqueMethod1.
            for (int i = 0; i < sSplits.Length; i++)
            {
                string sTmp = sSplits[i].Trim();
                if (sTmp.Length == 0) continue;
                
                // Numeric words are added whole, normalized through Convert.ToInt32 when they fit
                // in Int32.
                if (Data.IsInteger(sTmp))
                {
                    // preserved the original number user entered and best for leading zeros
                    try
                    {
                        result += Convert.ToInt32(sTmp).ToString().Trim();
                    } 
                    catch 
                    {
                        result += sTmp.Trim();
                    }
                }
                else if (partLength == 0)
                {
                    //this is the first word method (take no words after it)
                    for (int jj = 0; jj < sTmp.Length; jj++)
                    {
                        // check for numbers after first char or first char
                        if (jj == 0)
                            result += sTmp.Substring(jj, 1);
                        else if (sTmp.Substring(jj, 1).CompareTo("0") >= 0 && sTmp.Substring(jj, 1).CompareTo("9") <= 0)
                            result += sTmp.Substring(jj, 1); // only numbers after first char
                    }
                }
                else
                {
                    // Words up to partLength are kept whole; longer ones keep their first
                    // partLength characters plus the last one. Example: "North Street" with 3
                    // gives "NorhStrt".
                    if (sTmp.Length <= partLength)
                        result += sTmp;
                    else
                        result += sTmp.Substring(0, partLength) + Strings.MidZ(sTmp, sTmp.Length - 1, 1);
                }
            }
            // The candidate is cleaned of invalid characters and cut to maxLength when one is
            // given.
            result = Strings.CodeGroomForInvalidChars(result);
            if (maxLength > 0 && result.Length > maxLength)
                result = Strings.MidZ(result, 0, maxLength);  // no need to call again -  recursive
            return result;
        } // end _CodeCreateUniqueMethod2

        // ============================================================================================
        /// <summary>
        /// Create inexpensive code base path
        /// </summary>
        /// <param name="reservedObjectCodes"></param>
        /// <param name="seed"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string CodeCreateUnique(string reservedObjectCodes, string seed, int maxLength)
        {
            // Technically this function can never fail - so sad but cleaner that way and client doesn't have to fail show users at all
            string result = "";
            // bMaxLength records that some candidate was too long; only then do the truncating
            // stages run.
            bool bMaxLength = false;
            // An empty seed gives a new GUID string at once, without checking the reserved list; a
            // null seed throws.
            if (seed.Length == 0) return System.Guid.NewGuid().ToString();
            // Reserved codes are one string with each code in brackets, such as "[abc][def]";
            // lowercasing both sides makes the check ignore case.
            reservedObjectCodes = reservedObjectCodes.ToLower();

            // 1. Try 3 chars of 3 words
            for (int i = 0; i < 4; i++)
            {
                // Stages run in a fixed order and the first candidate that fits maxLength (0 means
                // no limit) and is not reserved wins. This stage takes three characters per word
                // at offsets 0 to 3 without truncation.
                result = Strings._CodeCreateUniqueMethod1(seed, 3, i, false, 0); // includes all words first section
                if (maxLength == 0 || result.Length <= maxLength)
                    if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
            }
            // 2. Try 2 chars of 3 words
            for (int i = 0; i < 4; i++)
            {
                // The same shapes with two characters per word.
                result = Strings._CodeCreateUniqueMethod1(seed, 2, i, false, 0); // includes all words first section
                if (maxLength == 0 || result.Length <= maxLength)
                    if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
                // A candidate longer than maxLength turns on the truncating stages below.
                if (maxLength > 0 && result.Length > maxLength)
                    bMaxLength = true;
            }
            if (bMaxLength)
            {

                // 3. Try first word 3,2 max chars parts and no minor words after
                for (int i = 3; i >= 0; i--)
                {
                    // _CodeCreateUniqueMethod2 with part lengths 3, 2, 1, then 0 (first letter
                    // plus digits).
                    result = Strings._CodeCreateUniqueMethod2(seed, i, 0);
                    if (maxLength == 0 || result.Length <= maxLength)
                        if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
                }
                // 4. Try 2 chars of 3 words
                for (int i = 0; i < 4; i++)
                {
                    // The two-character shapes again, now cut to maxLength inside
                    // _CodeCreateUniqueMethod1.
                    result = Strings._CodeCreateUniqueMethod1(seed, 2, i, false, maxLength); // includes all words first section
                    if (maxLength == 0 || result.Length <= maxLength)
                        if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
                    if (maxLength == 0 || result.Length > maxLength)
                        bMaxLength = true;
                }
            }
            // Later stages truncate only when an earlier candidate overflowed; otherwise they pass
            // 0, meaning no cut.
            int maxTest = 0;
            if (bMaxLength)
                maxTest = maxLength;

            // 5. Try 3 chars of 3 words from the right to left vs. left to right (common in various countries for street types)
            for (int i = 0; i < 4; i++)
            {
                // The reverse shapes, which keep the ends of later words.
                result = Strings._CodeCreateUniqueMethod1(seed, 3, i, true, maxTest); // includes all words first section
                if (maxLength == 0 || result.Length <= maxLength)
                    if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
            }
            // 5. Try 2 chars of 3 words from the right to left vs. left to right (common in various countries for street types)
            for (int i = 0; i < 4; i++)
            {
                result = Strings._CodeCreateUniqueMethod1(seed, 2, i, true, maxTest); // includes all words first section
                if (maxLength == 0 || result.Length <= maxLength)
                    if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
            }
            // 6. Try first word with 3,2 chars parts and no minor words after and right to left for second to last word
            for (int i = 3; i >= 0; i--)
            {
                // The _CodeCreateUniqueMethod2 shapes again, with the same truncation rule.
                result = Strings._CodeCreateUniqueMethod2(seed, i, maxTest);
                if (maxLength == 0 || result.Length <= maxLength)
                    if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
            }
            // The whole seed with invalid characters removed.
            result = Strings.CodeGroomForInvalidChars(seed);
            if (maxLength == 0 || result.Length <= maxLength)
                if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;

            //7. number fill - try map out the length and different parts
            for (int j = 0; j < 20; j++)
            {
                string sSeedTmp = seed.Trim();
                // First three characters, a letter from 'A' to 'T', and the last two characters:
                // "Warehouse" gives "WarAse", then "WarBse", and so on, each cut to maxLength.
                result = Strings.MidZ(sSeedTmp, 0, 3) + Convert.ToChar(65 + j).ToString() + Strings.MidZ(sSeedTmp, sSeedTmp.Length - 2, 2);
                result = Strings.CodeGroomForInvalidChars(result);
                if (maxLength > 0)
                    result = Strings.MidZ(result, 0, maxLength);
                if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
            }
            // 8. Mostly for the Swedes - try generic prefix until F100 is found not to exist in the text
            for (int j = 1; j < 100; j++)
            {
                // Numbered codes from F1 to F99, each checked against maxLength and the reserved
                // list.
                result = "F" + j.ToString();
                if (maxLength == 0 || result.Length <= maxLength)
                    if (!reservedObjectCodes.Contains("[" + result.ToLower() + "]")) return result;
            }
            // 9. Universal unique a guid sick, we tried everything we could so sad
            return (result = System.Guid.NewGuid().ToString());
        } // end CodeCreateUnique 
        #endregion


    } // end class
} // end namespace
