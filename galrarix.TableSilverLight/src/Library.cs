/*
 * Static helpers for a Silverlight grid client. They read and URL-decode host init parameters,
 * build service URLs and icon images, print a paged grid, pack data with BZip2 behind a four-byte
 * length header, undo JavaScript and HTML escapes, format values with dot decimals and fixed date
 * patterns, extract bracketed blocks, and turn names or hex codes into colors. The methods are
 * mostly independent: GetBaseUrl and GetIcon go through GetParamString, GetParamInt goes through
 * ValInt, ValColorBrush normalises text before ValColor, and SectionValueGet and FindBlock's tail
 * handling rely on MidZ's clamping. Many methods swallow exceptions and return a default such as
 * empty text, zero, null or light gray.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Printing;
using SharpCompress.Compressor;
using SharpCompress.Compressor.BZip2;
using System.Windows.Browser;

namespace galrarix.TableSilverLight
{
	public static class Library
	{
		/// <summary>
		/// Lowercases the tag first, so the check ignores case. It returns true when the tag starts
		/// with es, fr, de or da; for example "de-DE" gives true and "en-US" gives false. Only the
		/// two-letter prefix is tested, and a null language throws.
		/// </summary>
		public static bool CultureNumberSepDecReversed(string language)
		{
			language = language.ToLower();
			if (language.StartsWith("es") ||
			    language.StartsWith("fr") ||
			    language.StartsWith("de") ||
			    language.StartsWith("da"))
			    return true;

			return false;
		}

		/// <summary>
		/// Prints every page of the pager by moving it to page 0. Each PrintPage callback hands
		/// over the grid as the page visual and then advances the pager, so the grid shows the next
		/// page before the following callback. HasMorePages is computed before the advance: with
		/// PageCount 3, pages 0 and 1 report more and page 2 ends the job.
		/// </summary>
		public static void PrintGrid(DataGrid dg, DataPager dataPager)
		{
			PrintDocument doc = new PrintDocument();

			// Saved so the EndPrint handler can return the user to the page they were viewing.
			int savePageIndex = dataPager.PageIndex;
			dataPager.PageIndex = 0;
			doc.PrintPage += (p, args) =>
			{
				args.PageVisual = dg;
				args.HasMorePages = dataPager.PageIndex < (dataPager.PageCount - 1);
				try
				{
					// Any exception from advancing the pager is swallowed. HasMorePages has
					// already been set for this page, so the print loop is not affected by it.
					dataPager.PageIndex += 1;
				}
				catch
				{
				}
			};

			doc.EndPrint += (p, args) =>
			{
				dataPager.PageIndex = savePageIndex;
				MessageBox.Show("Printing operation completed");
			};

			string DocumentName = "Current Server Details";

			doc.Print(DocumentName);
		}

		/// <summary>
		/// Compresses the whole input with BZip2 and returns a new stream at position 0. Its first
		/// four bytes hold the uncompressed length and the compressed data follows. For example, a
		/// 1000-byte input yields four header bytes encoding 1000, then the BZip2 output. The
		/// header's byte order is whatever BitConverter uses on the running platform.
		/// </summary>
		public static Stream CompressMemoryBZip2(MemoryStream buffer)
		{
			MemoryStream cms = new MemoryStream();

			// bz is closed before cms is read back, so the compressed data in cms is complete at
			// that point.
			BZip2Stream bz = new BZip2Stream(cms, CompressionMode.Compress, true);
			// ToArray copies the full contents regardless of the input stream's current position,
			// and Length limits the write to exactly those bytes.
			bz.Write(buffer.ToArray(), 0, (int)buffer.Length);
			bz.Close();

			// Rewound so the following Read starts at the first compressed byte.
			cms.Position = 0;

			byte[] compressed = new byte[cms.Length];
			cms.Read(compressed, 0, compressed.Length);

			byte[] gzBuffer = new byte[compressed.Length + 4];
			System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
			// BitConverter.GetBytes on the long length gives eight bytes, and only the first four
			// are copied into the header.
			System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
			return new MemoryStream(gzBuffer);
		}

		/// <summary>
		/// Treats the array as BZip2 data starting at its first byte. It copies bytes one at a time
		/// until ReadByte returns -1, then decodes everything collected as UTF-8 text.
		/// </summary>
		public static string DecompressMemoryBZip2(byte[] gzBuffer)
		{
			MemoryStream ms = new MemoryStream(gzBuffer);
			ms.Position = 0;
			BZip2Stream bz = new BZip2Stream(ms, CompressionMode.Decompress, false);
			MemoryStream outStream = new MemoryStream();

			int read_byte = bz.ReadByte();
			while (read_byte != -1)
			{
				outStream.WriteByte((byte)read_byte);
				read_byte = bz.ReadByte();
			}
			outStream.Position = 0;

			return System.Text.Encoding.UTF8.GetString(outStream.ToArray(), 0, (int)outStream.Length);
		}

		/// <summary>
		/// Returns the URL-decoded UrlBase init parameter. When that parameter is missing or empty,
		/// it falls back to a fixed local service address. GetIcon appends a relative path directly
		/// to this value, so the value needs its trailing slash.
		/// </summary>
		public static string GetBaseUrl(IDictionary<string, string> initParameters)
		{
			try
			{
				string temp = GetParamString(initParameters, "UrlBase", "");
				if(temp.Length == 0)
					temp = "http://localhost/mdService1Rest/";
				return temp;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Builds an Image whose source is the base URL plus the Image endpoint, with the code
		/// URL-encoded as the icode query value. Any failure, such as a base URL that cannot form
		/// an absolute Uri, returns null instead of an Image.
		/// </summary>
		public static Image GetIcon(IDictionary<string, string> initParameters, string code)
		{
			try
			{
				return new Image {Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(GetBaseUrl(initParameters) + "Image/?icode=" + HttpUtility.UrlEncode(code)))};
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// A missing key makes the dictionary indexer throw, and the catch turns that into
		/// defaultValue. As a result, absent parameters and failing lookups look the same to the
		/// caller.
		/// </summary>
		public static string GetParamString(IDictionary<string, string> initParameters, string code, string defaultValue)
		{
			try
			{
				string value = initParameters[code];
				return HttpUtility.UrlDecode(value);
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// ValInt returns 0 instead of throwing for text that is not a number. defaultValue is
		/// therefore used only when the key is missing; an unparsable value gives 0.
		/// </summary>
		public static int GetParamInt(IDictionary<string, string> initParameters, string code, int defaultValue)
		{
			try
			{
				string value = initParameters[code];
				return ValInt(HttpUtility.UrlDecode(value));
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Converts a server error string into display text in three passes. JavaScriptDecode
		/// handles JavaScript and entity escapes, then escaped single quotes and both br tag
		/// spellings become quotes and newlines, and HtmlDecode handles any entities that remain. A
		/// null message becomes the text "null" in the first pass.
		/// </summary>
		public static string ErrorMessageDecode(string errorMessage)
		{
			errorMessage = JavaScriptDecode(errorMessage);
			errorMessage = errorMessage.Replace("\\'", "'").Replace("<br />", "\n").Replace("<br/>", "\n");
			return HttpUtility.HtmlDecode(errorMessage);
		}

		public static string JavaScriptDecode(string buffer)
		{
			if (buffer == null) return "null";
			if (buffer.Length == 0) return "";

			if (buffer.Contains("\\"))
			{
				if (buffer.Contains("\\u"))
				{
					buffer = buffer.Replace("\\u003d", "=");
					buffer = buffer.Replace("\\u003c", "<");
					buffer = buffer.Replace("\\u003e", ">");
					buffer = buffer.Replace("\\u0026", "&");
					buffer = buffer.Replace("\\u0027", "'");
					buffer = buffer.Replace("\\u0022", "\"");
					buffer = buffer.Replace("\\u20ac", "€");
					buffer = buffer.Replace("\\u00a3", "£");
					buffer = buffer.Replace("\\u00a5", "¥");
				}

				// Each escape is read once, left to right, so an escaped backslash followed by 'n'
				// stays a backslash and 'n'.
				buffer = System.Text.RegularExpressions.Regex.Replace(buffer, "\\\\[\\\\nrt]", m => m.Value == "\\n" ? "\n" : m.Value == "\\r" ? "\r" : m.Value == "\\t" ? "\t" : "\\");
			}

			// Entities are handled only when a semicolon is present, since every entity replaced
			// here ends with one.
			if (buffer.Contains(";"))
			{
				buffer = buffer.Replace("&quot;", "\"");
				buffer = buffer.Replace("&lt;", "<");
				buffer = buffer.Replace("&gt;", ">");
				// "&amp;" is replaced last among the named entities, so "&amp;lt;" becomes "&lt;"
				// rather than "<".
				buffer = buffer.Replace("&amp;", "&");

				// Checked again because the named-entity pass may have removed the only
				// semicolons; the numeric pass runs only if some remain.
				if (buffer.Contains(";"))
				{
					//HTML-UTF8
					buffer = buffer.Replace("&#34;", "\"");
					buffer = buffer.Replace("&#39;", "'");
					buffer = buffer.Replace("&#32;", " ");
					buffer = buffer.Replace("&#36;", "$");
					buffer = buffer.Replace("&#60;", "<");
					buffer = buffer.Replace("&#62;", ">");
					// This replacement comes last, so the semicolons it produces cannot complete
					// another entity within this pass.
					buffer = buffer.Replace("&#59;", ";");
				}
			}

			return buffer;
		}

		/// <summary>
		/// null and DBNull become "&lt;null&gt;", strings pass through, and dates use a
		/// year-month-day pattern. Floating and decimal numbers have commas turned into dots, and
		/// booleans become 1 or 0. Every other type falls back to ToString.
		/// </summary>
		public static string FormatObject(object value)
		{
			if (value == null)
				return "<null>";
			if (value == DBNull.Value)
				return "<null>";
			if (value is string)
				return value.ToString();
			if (value is DateTime)
			{
				DateTime dt = (DateTime)value;
				// A time of exactly 00:00:00 prints the date only, while 00:00:30 prints the full
				// timestamp. Milliseconds are not part of the test.
				if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
					return string.Format("{0:yyyy-MM-dd}", value);

				return string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
			}
			if (value is DateTimeOffset)
			{
				DateTimeOffset dto = (DateTimeOffset)value;
				if (dto.Hour == 0 && dto.Minute == 0 && dto.Second == 0)
					return string.Format("{0:yyyy-MM-dd}", value);

				return string.Format("{0:yyyy-MM-dd HH:mm:ss}", dto);
			}
			if (value is int || value is Int16 || value is Int32)
				return value.ToString();
			if (value is double || value is Double || value is float || value is Single || value is decimal || value is Decimal)
			{
				string temp = value.ToString();
				// Only commas are swapped. Under a culture whose ToString writes a comma
				// separator, 1234,5 becomes 1234.5.
				if (temp.Contains(","))
					temp = temp.Replace(",", ".");
				return temp;
			}
			if (value is bool || value is Boolean)
			{	
				if((bool)value)
					return "1";
				return "0";
			}

			return value.ToString();
		}

		/// <summary>
		/// Reads a value from tab-separated text: it finds the first occurrence of code and returns
		/// what follows it, up to the next tab. Example: for v "A=1\tB=22\t" and code "B=", the
		/// text after the code is "22\t", so "22" is returned. A missing code gives empty text. The
		/// match can fall inside an earlier key or value, and at most 10000 characters after the
		/// code are examined.
		/// </summary>
		public static string SectionValueGet(string v, string code)
		{
			int p1 = v.IndexOf(code);
			if (p1 < 0) return "";
			v = MidZ(v, p1 + code.Length, 10000);
			p1 = v.IndexOf("\t");
			// When no tab is found the rest of the text is returned.
			if (p1 < 0) p1 = v.Length;
			return MidZ(v, 0, p1);
		}

		/// <summary>
		/// Acts as a Substring that clamps instead of throwing. Empty text, a non-positive count or
		/// a start past the end give "". A negative start is treated as 0, and a count that reaches
		/// past the end is cut to the remaining characters. Examples: MidZ("abcdef", 4, 10) gives
		/// "ef" and MidZ("abc", -2, 2) gives "ab".
		/// </summary>
		public static string MidZ(string buffer, int start, int numberOfChars)
		{
			if (buffer.Length <= 0 || numberOfChars <= 0 || start >= buffer.Length) return "";

			int actualLength = numberOfChars;

			if (start < 0) start = 0;
			if (start + actualLength >= buffer.Length) actualLength = buffer.Length - start;
			if (actualLength <= 0) return "";
			return buffer.Substring(start, actualLength);
		}

		/// <summary>
		/// Two-delimiter form, with no alternate opener and no nested closer.
		/// </summary>
		public static bool FindBlock(string bracketOpen, string bracketClose, ref string buffer, out string resultWithTags, out string resultWithoutTags)
		{
			return FindBlock(bracketOpen, "", bracketClose, ref buffer, out resultWithTags, out resultWithoutTags);
		}

		/// <summary>
		/// Adds an alternate opener that also raises the nesting level, but no nested closer.
		/// </summary>
		public static bool FindBlock(string bracketOpen, string bracketOpen2, string bracketClose, ref string buffer, out string resultWithTags, out string resultWithoutTags)
		{
			return FindBlock(bracketOpen, bracketOpen2, bracketClose, "", ref buffer, out resultWithTags, out resultWithoutTags);
		}

		public static bool FindBlock(string bracketOpen, string bracketOpen2, string bracketClose, string bracketNestedClose, ref string buffer, out string resultWithTags, out string resultWithoutTags)
		{
			resultWithTags = "";
			resultWithoutTags = "";
			if (buffer.Length == 0) return false;

			int p1 = buffer.IndexOf(bracketOpen);
			if (p1 < 0) return false;

			int p2 = 0;
			if (bracketOpen.Equals(bracketClose))
			{
				if (buffer.Length - 1 == p1) return false; //one character & (/") left EOB
				p2 = buffer.IndexOf(bracketClose, p1 + 1); // "...X" start on +1 to find closing quote
			}
			else if (bracketOpen.Contains(bracketClose))
			{
				//The close can be found as part of the opening of a new bracket, e.g close=<!-- open=<!--[if...!-->
				if (p1 + bracketOpen.Length <= buffer.Length)
					p2 = buffer.IndexOf(bracketClose, p1 + bracketOpen.Length);
			}
			else
				p2 = buffer.IndexOf(bracketClose, p1);

			// No close after the opener means no block, and both results stay empty.
			if (p2 < 0) return false;

			// The block runs from the opener through the end of the first close. For example,
			// "x(ab)y" with ( and ) gives p1 1, p2 4 and block "(ab)".
			string block = buffer.Substring(p1, p2 - p1 + bracketClose.Length);

			//Shortcut method: No other identical brackets in the block
			if (buffer.IndexOf(bracketOpen, p1 + 1) < 0)
			{
				// The shortcut also requires that the alternate opener does not appear inside the
				// candidate block; if it does, the scan below decides the nesting.
				if (bracketOpen2.Length == 0 || block.IndexOf(bracketOpen2) == -1)
				{
					//Embedded open/close test
					if (bracketNestedClose.Length > 0)
					{
						// No further bracketOpen exists on this path, so intOpen is always -1
						// here, and the first nested close after p1 wins whenever there is one.
						int intOpen = buffer.IndexOf(bracketOpen, p1 + 1);
						int intClose = buffer.IndexOf(bracketNestedClose, p1 + 1);
						if (intClose >= 0)
						{
							if (intClose < intOpen || intOpen == -1)
							{
								resultWithTags = buffer.Substring(p1, intClose - p1 + bracketNestedClose.Length);
								resultWithoutTags = buffer.Substring(p1 + bracketOpen.Length, intClose - p1 - bracketOpen.Length);
								return true;
							}
						}
					}

					resultWithTags = block;//By default
					// The inner text is the block without the opener at the front and the close at
					// the end: "(ab)" gives "ab".
					resultWithoutTags = block.Substring(bracketOpen.Length, block.Length - bracketOpen.Length - bracketClose.Length);
					return true;
				}
			}

			//Multi Level
			int levelCnt = 0;
			bool isDoubleQuote = false;
			bool isSingleQuote = false;
			bool isEqualBrackets = bracketOpen.Equals(bracketClose); //open=helper var speed increase only

			// The scan starts at the first opener. In the unequal case, that opener is normally
			// what first raises levelCnt to 1.
			for (int cnt = p1; cnt < buffer.Length; cnt++)
			{
				switch (buffer.Substring(cnt, 1))
				{
					case "\"":
						if (!bracketOpen.Equals("<!--") && !bracketOpen.Equals("/*"))
							isDoubleQuote = !isDoubleQuote;
						break;
					case "'":
						if (!bracketOpen.Equals("<!--") && !bracketOpen.Equals("/*"))
							isSingleQuote = !isSingleQuote;
						break;
				}

				if (isEqualBrackets)
				{
					// With equal brackets the shortcut never applies, because the close found
					// earlier is itself a later opener. The quote toggle on the delimiter is
					// undone at the close: for "a'b'c" with ' as both brackets, the opener sets
					// the single-quote flag, and the second ' clears it and then matches, giving
					// "'b'" and "b".
					if (cnt > p1 + bracketOpen.Length - 1 &&
					    cnt <= buffer.Length - bracketClose.Length &&
					    !isDoubleQuote &&
					    !isSingleQuote &&
					    buffer.Substring(cnt, bracketClose.Length).Equals(bracketClose))
					{
						resultWithTags = buffer.Substring(p1, cnt - p1 + bracketClose.Length);
						resultWithoutTags = buffer.Substring(p1 + bracketOpen.Length, cnt - p1 - bracketOpen.Length);
						return true;
					}
				}
				else if (bracketOpen2.Length > 0 && cnt + bracketOpen2.Length - 1 < buffer.Length && buffer.Substring(cnt, bracketOpen2.Length).Equals(bracketOpen2) && !isDoubleQuote &&
				         !isSingleQuote)
				{
					// An alternate opener adds a level just like bracketOpen, but levels are only
					// ever removed by bracketClose.
					levelCnt++;
					cnt = cnt + bracketOpen2.Length - 1; //skip ahead for performance speedup
				}
				else if (cnt + bracketOpen.Length - 1 < buffer.Length && buffer.Substring(cnt, bracketOpen.Length).Equals(bracketOpen) && !isDoubleQuote &&
				         !isSingleQuote)
				{
					// Jumping to the opener's last character also stops those characters from
					// being matched again as quotes or as a close on later steps.
					levelCnt++;
					cnt = cnt + bracketOpen.Length - 1; //skip ahead for performance speedup
				}
				else
				{
					if (cnt + bracketClose.Length - 1 < buffer.Length && buffer.Substring(cnt, bracketClose.Length).Equals(bracketClose) && !isDoubleQuote &&
					    !isSingleQuote)
					{
						// Each close outside quotes drops one level. With "(a(b)c)" the levels go
						// 1, 2, 1, 0, so the block ends at the last parenthesis and the inner text
						// is "a(b)c".
						levelCnt--;

						// Back at the first level, a nested close that comes before the next
						// opener ends the block there, without waiting for the outer close.
						if (levelCnt == 1 && bracketNestedClose.Length > 0)
						{
							//Embedded open/close test
							int intOpen = buffer.IndexOf(bracketOpen, cnt);
							int intClose = buffer.IndexOf(bracketNestedClose, cnt);
							if (intClose >= 0)
							{
								if (intClose < intOpen || intOpen == -1)
								{
									resultWithTags = buffer.Substring(p1, intClose - p1 + bracketNestedClose.Length);
									resultWithoutTags = buffer.Substring(p1 + bracketOpen.Length, intClose - p1 - bracketOpen.Length);
									return true;
								}
							}
						}
					}
					if (levelCnt == 0)
					{
						if (bracketNestedClose.Length > 0)
						{
							//FALSE is more failsave than NESTED or can there be no missmatch in nested detection p. ex. Hrefs
							return false;
						}

						resultWithTags = buffer.Substring(p1, cnt - p1 + bracketClose.Length);
						resultWithoutTags = buffer.Substring(p1 + bracketOpen.Length, cnt - p1 - bracketOpen.Length);
						return true;
					}
				}
			}

			// Reached when the scan runs off the end. The rest of the buffer from the opener goes
			// into both outputs, and the method returns false unless one of the checks below trims
			// the delimiters.
			resultWithTags = buffer.Substring(p1, buffer.Length - p1); // take everything until end of string (this will be returned to the caller)
			resultWithoutTags = resultWithTags;

			// For equal brackets, a tail longer than the delimiter that starts and ends with it is
			// accepted; for example, a tail of "'x'" gives the inner text "x".
			if(isEqualBrackets && resultWithTags.Length > bracketOpen.Length && resultWithTags.StartsWith(bracketOpen) &&
			   resultWithTags.EndsWith(bracketClose))
			{
				resultWithoutTags = MidZ(resultWithoutTags, bracketOpen.Length, 128000);
				resultWithoutTags = MidZ(resultWithoutTags, 0, resultWithoutTags.Length-bracketClose.Length);
				return true;
			}
			// A block left open by exactly one level is still accepted when the tail ends with the
			// close delimiter.
			if(levelCnt == 1 && resultWithoutTags.StartsWith(bracketOpen) && resultWithoutTags.EndsWith(bracketClose))
			{
				resultWithoutTags = MidZ(resultWithoutTags, bracketOpen.Length, resultWithoutTags.Length);
				resultWithoutTags = MidZ(resultWithoutTags, 0, resultWithoutTags.Length - bracketClose.Length);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns 0 for null and otherwise uses Convert.ToInt32. If that fails and the text
		/// contains a dot, the text is parsed as a double under the current culture and rounded by
		/// the "0" format before converting; for example, "12.7" becomes "13" and then 13. Any
		/// other failure yields 0.
		/// </summary>
		public static int ValInt(object value)
		{
			try
			{
				if (value == null) return 0;
				return Convert.ToInt32(value);
			}
			catch
			{
				if (value.ToString().Contains("."))
				{
					try
					{
						return Convert.ToInt32(string.Format("{0:0}", Convert.ToDouble(value)));
					}
					catch
					{
						return 0;
					}
				}
				return 0;
			}
		}

		public static double ValDouble(object value)
		{
			try
			{
				if (value == null) return 0;
				return Convert.ToDouble(value);
			}
			catch
			{
				if (value.ToString().Contains("."))
				{
					try
					{
						return Convert.ToDouble(string.Format("{0:0}", Convert.ToDouble(value)));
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
		/// Normalises a name before ValColor. It trims the text and, unless it starts with #,
		/// capitalises the first letter, lowercases the rest and drops semicolons when it ends with
		/// one; for example, " darkRED; " becomes "Darkred". A null, empty or unparsable value
		/// gives a light gray brush instead of an exception.
		/// </summary>
		public static Brush ValColorBrush(string value)
		{
			try
			{
				value = value.Trim();
				if (!value.StartsWith("#"))
				{
					value = MidZ(value, 0, 1).ToUpper() + MidZ(value.ToLower(), 1, 100);
					if (value.EndsWith(";"))
						value = value.Replace(";", "");
				}
				
				Color color = ValColor(value);
				return new SolidColorBrush(color);
			}
			catch
			{
				return new SolidColorBrush(Colors.LightGray);
			}
		}
		/// <summary>
		/// Maps a color name to hex background and foreground strings; unmatched names leave both
		/// outputs empty. A hex input is used as the background exactly as given, with white text
		/// only for #000000. Plain names such as Red pick a pale background, light names become hex
		/// background codes, and dark names plus Black and White also set a contrasting foreground.
		/// Name matching ignores case, except for the "Default" check.
		/// </summary>
		public static void GetColours(string colorAsEnumName, out string backColor, out string foreColor)
		{
			backColor = "";
			foreColor = "";

			if(colorAsEnumName.Equals("Default")) return;

			if (colorAsEnumName.StartsWith("#"))
			{
				backColor = colorAsEnumName;
				if(colorAsEnumName.Equals("#000000")) foreColor = "#FFFFFF";
				return;
			}

			//First test for backgrounds
			if (colorAsEnumName.Equals("Red", StringComparison.OrdinalIgnoreCase)) backColor = "#FFCCCC";
			else if (colorAsEnumName.Equals("Blue", StringComparison.OrdinalIgnoreCase)) backColor = "#C6DEFF";
			else if(colorAsEnumName.Equals("Sky",StringComparison.OrdinalIgnoreCase)) backColor = "#CCFFFF";
			else if(colorAsEnumName.Equals("Green", StringComparison.OrdinalIgnoreCase)) backColor = "#AAE1AA";
			else if (colorAsEnumName.Equals("Yellow", StringComparison.OrdinalIgnoreCase)) backColor = "#FFF6B0";
			else if (colorAsEnumName.Equals("Orange", StringComparison.OrdinalIgnoreCase)) backColor = "#FFCC99";
			else if (colorAsEnumName.Equals("Brown", StringComparison.OrdinalIgnoreCase)) backColor = "#EBDDE2";
			else if (colorAsEnumName.Equals("Purple", StringComparison.OrdinalIgnoreCase)) backColor = "#E2C9D3";
			else if (colorAsEnumName.Equals("lightred", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#FFCCCC";
			else if (colorAsEnumName.Equals("lightblue", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#BAE3FF";
			else if (colorAsEnumName.Equals("lightpurple", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#C6DEFF";
			else if (colorAsEnumName.Equals("lightyellow", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#FFF6B0";
			else if (colorAsEnumName.Equals("lightcyan", StringComparison.OrdinalIgnoreCase) || colorAsEnumName.Equals("lightsky", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#CCFFFF";
			else if (colorAsEnumName.Equals("lightgreen", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#AAE1AA";
			else if (colorAsEnumName.Equals("lightpink", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#FFCCCC";
			else if (colorAsEnumName.Equals("lightorange", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#FFCC99";
			else if (colorAsEnumName.Equals("lightbrown", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#EBDDE2";
			else if (colorAsEnumName.Equals("lightgray", StringComparison.OrdinalIgnoreCase) || colorAsEnumName.Equals("lightgrey", StringComparison.OrdinalIgnoreCase)) colorAsEnumName = "#EEEEEE";

			// Only the light branches rewrite colorAsEnumName to hex, so this copies their result
			// into backColor; the plain-name branches have already set backColor themselves.
			if (colorAsEnumName.StartsWith("#")) backColor = colorAsEnumName;

			//test for foregrounds
			if (colorAsEnumName.Equals("Black", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#000000";
				foreColor = "#FFFFFF";
			}
			if (colorAsEnumName.Equals("White", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#FFFFFF";
				foreColor = "#000000";
			}
			if (colorAsEnumName.Equals("DarkRed", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#660000";
				foreColor = "#FFFFFF";
			}
			if (colorAsEnumName.Equals("DarkBlue", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#000066";
				foreColor = "#FFFFFF";
			}
			if(colorAsEnumName.Equals("DarkGreen",StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#006633";
				foreColor = "#FFFFFF";
			}
			if (colorAsEnumName.Equals("DarkYellow", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#EAC117";
			}
			if (colorAsEnumName.Equals("DarkOrange", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#E56717";
				foreColor = "#FFFFFF";
			}
			if (colorAsEnumName.Equals("DarkBrown", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#663300";
				foreColor = "#FFFFFF";
			}
			if (colorAsEnumName.Equals("DarkPurple", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#461B7E";
				foreColor = "#FFFFFF";
			}
			if (colorAsEnumName.Equals("DarkGrey", StringComparison.OrdinalIgnoreCase))
			{
				backColor = "#4C4646";
				foreColor = "#FFFFFF";
			}
		}

		/// <summary>
		/// Turns a name or #-hex text into a Color. Known names are first rewritten to fixed hex
		/// codes. Hex text of 9, 7, 4 or 3 characters is then parsed, and any other name is looked
		/// up as a property of Colors by reflection. Unknown names give black, and an empty string
		/// throws when its first character is read.
		/// </summary>
		public static Color ValColor(string ColorString)
		{
			Color color = Colors.Black;

			// Lowercasing lets the name table below match any input case.
			ColorString = ColorString.ToLower();

			if (ColorString[0]+"" != "#")
			{
				//fill in color codes based on enumeration
				if (ColorString == "black") ColorString = "#000000";
				else if (ColorString == "white") ColorString = "#FFFFFF";
				else if (ColorString == "red") ColorString = "#FF0033";
				else if (ColorString == "blue") ColorString = "#0033CC";
				else if (ColorString == "purple") ColorString = "#6633FF";
				else if (ColorString == "yellow") ColorString = "#FFFF66";
				else if (ColorString == "cyan" || ColorString == "sky") ColorString = "#66FFFF";
				else if (ColorString == "green") ColorString = "#008000";
				else if (ColorString == "pink") ColorString = "#FF66FF";
				else if (ColorString == "gray" || ColorString == "grey") ColorString = "#CCCCCC";
				else if (ColorString == "orange") ColorString = "#FF6633";
				else if (ColorString == "brown") ColorString = "#A52A2A";
				else if (ColorString == "lightred") ColorString = "#FFCCCC";
				else if (ColorString == "lightblue") ColorString = "#BAE3FF";
				else if (ColorString == "lightpurple") ColorString = "#C6DEFF";
				else if (ColorString == "lightyellow") ColorString = "#FFF6B0";
				else if (ColorString == "lightcyan" || ColorString == "lightsky") ColorString = "#CCFFFF";
				else if (ColorString == "lightgreen") ColorString = "#AAE1AA";
				else if (ColorString == "lightpink") ColorString = "#FFCCCC";
				else if (ColorString == "lightorange") ColorString = "#FFCC99";
				else if (ColorString == "lightbrown") ColorString = "#EBDDE2";
				else if (ColorString == "lightgray" || ColorString == "lightgrey") ColorString = "#EEEEEE";
				else if (ColorString == "darkred") ColorString = "#660000";
				else if (ColorString == "darkblue") ColorString = "#000066";
				else if (ColorString == "darkpurple") ColorString = "#461B7E";
				else if (ColorString == "darkyellow") ColorString = "#EAC117";
				else if (ColorString == "darkgreen") ColorString = "#006633";
				else if (ColorString == "darkgray" || ColorString == "darkgrey") ColorString = "#4C4646";
				else if (ColorString == "darkorange") ColorString = "#E56717";
				else if (ColorString == "darkbrown") ColorString = "#663300";
			}

			if (ColorString[0]+"" == "#")
			{
				byte alpha;
				byte red;
				byte green;
				byte blue;

				// These defaults mean that a # string of any other length, such as "#12345",
				// yields opaque white.
				alpha = 255;
				red = 255;
				green = 255;
				blue = 255;

				if (ColorString.Length == 9)
				{
					// In #AARRGGBB form alpha comes first, so #80FF0000 gives alpha 128 and red
					// 255.
					alpha = (byte)Convert.ToUInt32(ColorString.Substring(1, 2), 16);
					red = (byte)Convert.ToUInt32(ColorString.Substring(3, 2), 16);
					green = (byte)Convert.ToUInt32(ColorString.Substring(5, 2), 16);
					blue = (byte)Convert.ToUInt32(ColorString.Substring(7, 2), 16);
				}
				else if (ColorString.Length == 7)
				{
					red = (byte)Convert.ToUInt32(ColorString.Substring(1, 2), 16);
					green = (byte)Convert.ToUInt32(ColorString.Substring(3, 2), 16);
					blue = (byte)Convert.ToUInt32(ColorString.Substring(5, 2), 16);
				}
				else if (ColorString.Length == 4)
				{
					// The #RGB shorthand doubles each digit: #f80 becomes ff, 88 and 00, which is
					// 255, 136 and 0.
					red = (byte)Convert.ToUInt32(ColorString.Substring(1, 1) + ColorString.Substring(1, 1), 16);
					green = (byte)Convert.ToUInt32(ColorString.Substring(2, 1) + ColorString.Substring(2, 1), 16);
					blue = (byte)Convert.ToUInt32(ColorString.Substring(3, 1) + ColorString.Substring(3, 1), 16);
				}
				else if (ColorString.Length == 3)
				{
					// #XX is a gray, because the two digits set red, green and blue alike; #80
					// gives 128, 128, 128.
					red = (byte)Convert.ToUInt32(ColorString.Substring(1, 2), 16);
					green = red;
					blue = green;
				}

				color = Color.FromArgb(alpha, red, green, blue);
			}
			else
			{
				// allow for an arbitrary color property on the Colors class
				Type colorsType = typeof(Colors);
				// Only a public property whose name matches the text exactly is used; otherwise
				// the color stays black.
				if (colorsType.GetProperty(ColorString) != null)
				{
					object color2 = colorsType.InvokeMember(ColorString, BindingFlags.GetProperty, null, null, null);
					if (color2 != null)
						color = (Color)color2;
				}
			}

			return color;
		}


		/// <summary>
		/// Returns every value of enum T, in the order reflection returns its public static fields,
		/// by parsing each field's name. A struct that is not an enum throws
		/// InvalidOperationException, and two names that share a value add that value twice.
		/// </summary>
		public static List<T> GetValueList<T>() where T : struct
		{
			Type t = typeof(T);

			if (!t.IsEnum)
			{
				throw new InvalidOperationException("Specified generic parameter must be an enumeration.");
			}

			List<T> list = new List<T>();
			var fields = t.GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach (var field in fields)
			{
				list.Add((T)Enum.Parse(t, field.Name, false));
			}

			return list;
		}

		/// <summary>
		/// Lists the public static field names of any type. For an enum these are its member names.
		/// </summary>
		public static List<string> GetNames(Type e)
		{
			List<string> values = new List<string>();
			var fields = e.GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach (var field in fields)
			{
				values.Add(field.Name);
			}

			return values;
		}

		/// <summary>
		/// Extension on an enum value that returns all members of its type as ints in an int array;
		/// the instance is used only for its type. The enum must be int-based, because the unboxing
		/// cast throws for any other underlying type.
		/// </summary>
		public static Array GetValues(this Enum e)
		{
			List<int> values = new List<int>();
			var fields = e.GetType().GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach (var field in fields)
			{
				values.Add((int)Enum.Parse(e.GetType(), field.Name, false));
			}

			return values.ToArray();
		}
	}
}
