using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json;
using System.DirectoryServices;
using System.IO.Compression;

namespace galrarix.Library
{
	/// <summary>
	/// 'Data' class ... parse/parms
	/// </summary>
	public static partial class Data
	{

		private static HMACSHA256 _guidBasedOnSha256;

		/// <summary>
		/// ExcelCellRefToSheetRowCol(cellRef, sheet, row, col)
		/// </summary>
		/// <param name="cellRef">ex. "$B$5"</param>
		/// <param name="sheet">ex. "Sheet1"</param>
		/// <param name="row1">ex. 5</param>
		/// <param name="col1">ex. 2</param>
		public static bool ExcelCellRefToSheetRowCol(string cellRef, out string sheet, out int row1, out int col1)
		{
			int row2 = 0, col2 = 0;
			return ExcelCellRefToSheetRowCol(cellRef, out sheet, out row1, out col1, out row2, out col2);
		}

		/// <summary>
		/// 'ExcelCellRefToSheetRowCol(cellRef, sheet, row, col) ... ExcelCellRef has range support $A$1:$Z$2
		/// </summary>
		/// <param name="cellRef">ex. "$B$5"</param>
		/// <param name="sheet">ex. "Sheet1"</param>
		/// <param name="row1">ex. 5</param>
		/// <param name="col1">ex. 2</param>
		/// <param name="row2">ex. 10</param>
		/// <param name="col2">ex. 3</param>
		public static bool ExcelCellRefToSheetRowCol(string cellRef, out string sheet, out int row1, out int col1, out int row2, out int col2)
		{

			// These defaults are what the caller sees when the method returns false, whether from
			// an early check or from the catch block.
			sheet = "";
			row1 = 1;
			col1 = 0;
			row2 = 1;
			col2 = 0;
			string r2 = "";

			try
			{
				if (string.IsNullOrEmpty(cellRef))
				{
					return false;
				}

				// Everything before the first "!" is taken as the sheet name with single quotes
				// removed, so "'My Sheet'!$B$5" gives sheet "My Sheet" and leaves "B5".
				if (cellRef.Contains("!"))
				{
					int sheetEnd = cellRef.IndexOf("!");
					sheet = Strings.MidZ(cellRef, 0, sheetEnd).Replace("'", "");
					cellRef = Strings.MidZ(cellRef, sheetEnd + 1, cellRef.Length);
				}
				cellRef = cellRef.Replace("$", "");
				// A reference that starts with a digit after the sheet name and "$" are stripped
				// has no column letters, so it is rejected here rather than parsed as column 0.
				if (cellRef[0] >= '0' && cellRef[0] <= '9')
				{
					return false;
				}
				// For a range, the text after ":" (up to 50 characters) is kept in r2 and parsed
				// the same way as the first cell once the first cell is known to be valid.
				if (cellRef.Contains(":"))
				{
					r2 = Strings.MidZ(cellRef, cellRef.IndexOf(":") + 1, 50);
					cellRef = Strings.MidZ(cellRef, 0, cellRef.IndexOf(":"));
				}

				string cr = "";

				// Scans left to right for the first digit; the letters before it are the column
				// and the text from that digit on is parsed as the row. With no digit at all, row1
				// stays 1 and cr stays empty, so col1 stays 0 and the check below returns false.
				for (int i = 0, loopTo = cellRef.Length - 1; i <= loopTo; i++)
				{
					if (cellRef[i] >= '0' && cellRef[i] <= '9')
					{
						row1 = Data.ValInt(Strings.MidZ(cellRef, i, 10));
						cr = cellRef.Substring(0, i);
						break;
					}
					else if (cellRef[i] < 'A' || cellRef[i] > 'Z')
					{
						return false;
					}
				}

				int p = 0, x = 0;
				// Reads the column letters right to left as base 26 with A=1, so "AB" gives 2 +
				// 1*26 = 28. Only A to Z get here: any other character before the row digits
				// was rejected above.
				for (int i = cr.Length - 1; i >= 0; i -= 1)
				{
					p = cr[i] - 64;
					for (int k = 0; k < x; k++)
					{
						p *= 26;
					}
					col1 += p;
					x += 1;
				}

				if (row1 < 1 || col1 < 1)
				{
					return false;
				}
				// A single cell is returned as a range of one cell, so row2 and col2 always equal
				// row1 and col1 in that case.
				if (r2.Length == 0)
				{
					row2 = row1;
					col2 = col1;
					return true;
				}

				cr = "";
				for (int i = 0, loopTo2 = r2.Length - 1; i <= loopTo2; i++)
				{
					if (r2[i] >= '0' && r2[i] <= '9')
					{
						row2 = Data.ValInt(Strings.MidZ(r2, i, 10));
						cr = r2.Substring(0, i);
						break;
					}
					else if (r2[i] < 'A' || r2[i] > 'Z')
					{
						return false;
					}
				}

				p = 0;
				x = 0;
				for (int i = cr.Length - 1; i >= 0; i -= 1)
				{
					p = cr[i] - 64;
					for (int k = 0; k < x; k++)
					{
						p *= 26;
					}
					col2 += p;
					x += 1;
				}

				if (row2 < 1 || col2 < 1)
				{
					return false;
				}

				return true;
			}
			catch
			{
				// Any exception during parsing, such as an index past the end of the string, is
				// reported as a failed parse rather than thrown.
				return false;
			}

		}

		/// <summary>
		/// "$C&1:$H&2"
		/// </summary>
		public static string ExcelRange(int rowIndex1, int colIndex1, int rowIndex2, int colIndex2)
		{
			return Data.ExcelCellRef(rowIndex1, colIndex1, false, false) + ":" + Data.ExcelCellRef(rowIndex2, colIndex2, false, false);
		}

		/// <summary>
		/// "$C&1:$H&2"
		/// </summary>
		public static string ExcelRange(int rowIndex1, int colIndex1, int rowIndex2, int colIndex2, bool isAbsolute)
		{
			return Data.ExcelCellRef(rowIndex1, colIndex1, isAbsolute, isAbsolute) + ":" + Data.ExcelCellRef(rowIndex2, colIndex2, isAbsolute, isAbsolute);
		}

		/// <summary>
		/// Data.ExcelCellRefAbsolute(1, 28); //will output "$AB$1"
		/// </summary>
		public static string ExcelCellRefAbsolute(int rowIndex, int colIndex)
		{
			return Data.ExcelCellRef(rowIndex, colIndex, true, true);
		}

		/// <summary>
		/// Data.ExcelCellRef(1, 28); //will output "AB1"
		/// </summary>
		public static string ExcelCellRef(int rowIndex, int colIndex)
		{
			return Data.ExcelCellRef(rowIndex, colIndex, false, false);
		}

		/// <summary>
		/// 'ExcelCellRef(1, 28, False, True) will output "$AB1"
		/// </summary>
		public static string ExcelCellRef(int rowIndex, int colIndex, bool rowIsAbsolute, bool colIsAbsolute)
		{

			// Rows and columns are 1-based; zero or negative input gives an empty string instead
			// of a reference.
			if (rowIndex <= 0 || colIndex <= 0)
			{
				return "";
			}

			string colRef = "";

			// Bijective base-26 conversion with no zero digit: subtracting colMod before dividing
			// keeps Z as 26 instead of carrying. 28 gives colMod 1 ("B"), then (28-1)/26 = 1,
			// colMod 0 ("A"), so the result is "AB".
			while (colIndex > 0)
			{

				int colMod = (colIndex - 1) % 26;
				colRef = System.Convert.ToChar(65 + colMod) + colRef;
				colIndex = (colIndex - colMod) / 26;

			}

			if (colIsAbsolute & rowIsAbsolute)
			{
				return "$" + colRef + "$" + rowIndex.ToString();
			}
			else if (colIsAbsolute)
			{
				return "$" + colRef + rowIndex.ToString();
			}
			else if (rowIsAbsolute)
			{
				return colRef + "$" + rowIndex.ToString();
			}
			else
			{
				return colRef + rowIndex.ToString();
			}

		}

		/// <summary>
		/// 'Data.CalculateAge()
		/// </summary>
		public static DateAge CalculateAge(DateTime dob, DateTime presentDate)
		{
			//is born in the future
			if (dob > presentDate)
			{
				return new DateAge();
			}

			// leap year compensation
			int allowance = 0;
			// When dob is in a leap year after 28 February (day of year above 59) and the present
			// year is not a leap year, day-of-year numbers are off by one between the two years.
			// The allowance lowers the birthday's day of year by 1 so "has the birthday passed"
			// compares the same calendar date.
			if (DateTime.IsLeapYear(dob.Year) & !DateTime.IsLeapYear(presentDate.Year) && dob.DayOfYear > 59)
			{
				allowance = 1;
			}

			// Normalize the day of the year
			bool after = presentDate.DayOfYear >= dob.DayOfYear - allowance;

			DateAge div = new DateAge();
			div.years = presentDate.Year - dob.Year - (after ? 0 : 1);
			if (after)
			{
				div.months = presentDate.Month - dob.Month;
				if (div.months > 0 & presentDate.Day < dob.Day)
				{
					div.months--;
				}
			}
			else
			{
				// Before the birthday, months count back from the last birthday. For example, dob
				// in October and present in March gives 11 - 7 = 4 full months, or 5 once the present
				// day reaches the dob day, and the days below add the partial month.
				div.months = 11 - Math.Abs(presentDate.Month - dob.Month);
				if (presentDate.Day >= dob.Day)
				{
					div.months++;
				}
			}

			// matchMonth is the month in which the last full month ended, wrapping past December,
			// so 10 + 4 = 14 becomes 2.
			int matchMonth = dob.Month + div.months;
			if (matchMonth > 12)
			{
				matchMonth = Math.Abs(matchMonth - 12);
			}
			// When that month is the present month, days are a plain day difference. Otherwise the
			// days left in matchMonth after the dob day are added to the days elapsed in the
			// present month.
			if (matchMonth == presentDate.Month)
			{
				div.days = presentDate.Day - (dob.Day - (after ? allowance : 0));
			}
			else
			{
				div.days = DateTime.DaysInMonth(dob.Year + div.years, matchMonth) - (dob.Day - (after ? allowance : 0)) + presentDate.Day;
			}

			return div;

		}

		/// <summary>
		/// Creates a new instance of a StringBuilder
		/// </summary>
		public static StringBuilder StringBuilder()
		{
			return new StringBuilder();
		}

		/// <summary>
		/// Creates a new instance of a StringBuilder with a defined capacity
		/// </summary>
		public static StringBuilder StringBuilder(int cap)
		{
			return new StringBuilder(cap);
		}

		/// <summary>
		/// Appends a string to the end of the StringBuilder
		/// </summary>
		public static void StringBuilderAppend(StringBuilder s, string text)
		{
			s.Append(text);
		}

		/// <summary>
		/// Appends a string to the end of the StringBuilder followed by a carriage return and line feed
		/// </summary>
		public static void StringBuilderAppendLine(StringBuilder s, string text)
		{
			s.AppendLine(text);
		}

		/// <summary>
		/// Clears the StringBuilder
		/// </summary>
		public static void StringBuilderClear(StringBuilder s)
		{
			s.Clear();
		}

		/// <summary>
		/// Inserts the text at position index in the StringBuilder
		/// </summary>
		public static void StringBuilderInsert(StringBuilder s, int index, string text)
		{
			s.Insert(index, text);
		}

		/// <summary>
		/// Removes the number of characters from the StringBuilder at the specified index
		/// </summary>
		public static void StringBuilderRemove(StringBuilder s, int index, int length)
		{
			s.Remove(index, length);
		}

		/// <summary>
		/// Replaces all occurrences of the 'search' string with the 'replace' string in the StringBuilder
		/// </summary>
		public static void StringBuilderReplace(StringBuilder s, string search, string replace)
		{
			s.Replace(search, replace);
		}

		/// <summary>
		/// Returns the text contained in the StringBuilder
		/// </summary>
		public static string StringBuilderToString(StringBuilder s)
		{
			if (s == null)
			{
				return "";
			}
			else
			{
				return s.ToString();
			}
		}

		/// <summary>
		/// Returns a double rounded to the nearest integer
		/// </summary>
		public static double Round(object value)
		{
			if (value == null)
			{
				return 0D;
			}
			return Math.Round(Data.ValDouble(value), MidpointRounding.ToEven);
		}

		/// <summary>
		/// Returns a double rounded to a given number of decimal places
		/// </summary>
		public static double Round(object value, object decimalPlaces)
		{
			if (value == null)
			{
				return 0D;
			}
			return Math.Round(Data.ValDouble(value), Data.ValInt(decimalPlaces), MidpointRounding.ToEven);
		}

		/// <summary>
		/// Rounds numbers (prevents internal rounding of 1.005 so it is not 1.00)
		/// </summary>
		public static double RoundAwayFromZero(object value, object decimalPlaces)
		{
			if (value == null)
			{
				return 0D;
			}
			return Math.Round(Data.ValDouble(value), Data.ValInt(decimalPlaces), MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Returns a string with remove characters not valid as an email address.
		/// </summary>
		public static string ValEmail(object value)
		{
			if (value == null)
			{
				return "";
			}
			string r = value.ToString().Trim();
			if (r.Contains("<") & r.Contains(">"))
			{
				if (Strings.FindBlock("<", ">", ref r, out string afterBlock, out string sTag))
				{
					r = r.Trim();
				}
			}
			if (r.Length <= 3 || !r.Contains(".") || !r.Contains("@") || r.StartsWith("@") || r.EndsWith("@"))
			{
				return "";
			}
			return r;
		}

		public static TimeSpan TimeSpan(Int64 ticks)
		{
			return new TimeSpan(ticks);
		}
		public static TimeSpan TimeSpan(int days, int hours, int minutes, int seconds)
		{
			return new TimeSpan(days, hours, minutes, seconds);
		}
		public static TimeSpan TimeSpan(int days, int hours, int minutes, int seconds, int millisec)
		{
			return new TimeSpan(days, hours, minutes, seconds, millisec);
		}
		public static TimeSpan TimeSpan(int hours, int minutes, int seconds)
		{
			return new TimeSpan(hours, minutes, seconds);
		}

		/// <summary>
		/// Url Encode / Decode
		/// Data.UrlEncode()
		/// </summary>
		public static string UrlEncode(string text)
		{
			return Strings.UrlEncode(text);
		}

		/// <summary>
		/// Data.UrlDecode()
		/// </summary>
		public static string UrlDecode(string text)
		{
			if (text == null)
			{
				return "";
			}
			return System.Web.HttpUtility.UrlDecode(text);
		}

		/// <summary>
		/// Data.HtmlDecode()
		/// </summary>
		public static string HtmlDecode(string text)
		{
			if (text == null)
			{
				return "";
			}
			return System.Web.HttpUtility.HtmlDecode(text);
		}

		/// <summary>
		/// Data.HtmlEncode()
		/// </summary>
		public static string HtmlEncode(string text)
		{
			if (text == null)
			{
				return "";
			}
			return Strings.HtmlEncode(text, true);
		}

		/// <summary>
		/// 'Data.HtmlEncode()
		/// </summary>
		/// <param name="text"></param>
		/// <param name="groomNewLines">if true, convert \r\n, \r, \n to the value of vbCrLf after  encoding</param>
		public static string HtmlEncode(string text, bool groomNewLines)
		{
			if (text == null)
			{
				return "";
			}
			return Strings.HtmlEncode(text, groomNewLines);
		}

		/// <summary>
		/// Data.XlColorSchemeColorToHtml(xml, "#4F81BD")
		/// </summary>
		public static string XlColorSchemeColorToHtml(string xml, string defaultColor, string startAtXmlTag = "", string endAtXmlTag = "")
		{
			if (String.IsNullOrEmpty(xml))
			{
				return defaultColor;
			}
			try
			{
				if (startAtXmlTag.Length > 0 && xml.Contains(startAtXmlTag))
				{
					xml = Strings.MidZ(xml, xml.IndexOf(startAtXmlTag), xml.Length);
				}
				if (endAtXmlTag.Length > 0 && xml.Contains(endAtXmlTag))
				{
					xml = Strings.MidZ(xml, 0, xml.IndexOf(endAtXmlTag));
				}
				string aa;
				// An explicit srgbClr value wins over any schemeClr and is returned as it is, with
				// "#" in front.
				if (Strings.FindBlock(true, "srgbClr val=\"", "\"", ref xml, out _, out aa))
				{
					if (aa.Length > 0)
					{
						return "#" + aa;
					}
				}
				//ex <c:spPr><a:solidFill><a:schemeClr val="accent1"><a:lumMod val="75000" /></a:schemeClr></a:solidFill></c:spPr>
				//ex_rgb  schemeClr val="A9D08E" <a:solidFill><a:schemeClr val="accent6"><a:lumMod val="60000" /><a:lumOff val="40000" /></a:schemeClr>
				//clr-map:  accent1=tx2,accent2=tx1,accent3=bg2,accent4=bg1,accent5=accent1,accent6=accent2
				//<c:spPr><a:solidFill><a:schemeClr val="accent3"><a:lumMod val="85000" /></a:schemeClr></a:solidFill>
				if (Strings.FindBlock(true, "schemeClr val=\"", "\"", ref xml, out _, out aa))
				{
					string schemeColor = aa;

					string lumMod = "";
					string lumOff = "";
					// Only lumMod triggers the recalculation; a schemeClr with lumOff alone, or
					// with neither, falls through to defaultColor.
					Strings.FindBlock(true, "lumMod val=\"", "\"", ref xml, out _, out lumMod);
					Strings.FindBlock(true, "lumOff val=\"", "\"", ref xml, out _, out lumOff);
					if (lumMod.Length > 0)
					{
						string r = Data.XlColorSchemeColorToHtml(schemeColor, Data.ValInt(lumMod), Data.ValInt(lumOff));
						// This single result is mapped back to the default when the default is
						// "#4F81BD". The condition matches only these two exact values.
						if (r.Equals("#A9D18E", StringComparison.OrdinalIgnoreCase) && defaultColor.Equals("#4F81BD", StringComparison.OrdinalIgnoreCase))
						{
							r = defaultColor;
						}
						return r;
					}
				}
			}
			catch
			{
			}
			return defaultColor;
		}

		/// <summary>
		/// Applies the theme luminance rule in HSL space: new lightness = l * lumMod/100000 +
		/// lumOff/100000, clamped to 0..1. For example, lumMod 60000 with lumOff 40000 turns l =
		/// 0.5 into 0.7. Unknown or blank scheme names throw instead of returning a default.
		/// </summary>
		public static string XlColorSchemeColorToHtml(string schemeColor, int lumMod, int lumOff)
		{
			if (string.IsNullOrWhiteSpace(schemeColor))
			{
				throw new ArgumentException("Scheme color cannot be null or empty.", nameof(schemeColor));
			}

			if (!XlColorSchemeColors.TryGetValue(schemeColor, out string hex))
			{
				throw new ArgumentException($"Unknown scheme color: {schemeColor}", nameof(schemeColor));
			}

			Color baseColor = XlColorFromHex(hex);

			// Convert RGB to HSL
			XlColorRgbToHsl(baseColor.R, baseColor.G, baseColor.B, out double h, out double s, out double l);

			// Apply Excel luminance modifications
			double lumModFactor = lumMod / 100000.0;  // e.g., 75000 -> 0.75
			double lumOffFactor = lumOff / 100000.0;  // e.g., 0 -> 0.0

			double newL = l * lumModFactor + lumOffFactor;
			newL = Math.Max(0, Math.Min(1, newL)); // clamp 0-1

			// Convert back to RGB
			XlColorHslToRgb(h, s, newL, out int r, out int g, out int b);

			return $"#{r:X2}{g:X2}{b:X2}";
		}

		/// <summary>
		/// Expects six hex digits after an optional "#". Shorter text makes Substring throw. An
		/// empty value gives HotPink so that a missing colour is easy to spot.
		/// </summary>
		private static Color XlColorFromHex(string hex)
		{
			if (string.IsNullOrEmpty(hex))
				return Color.HotPink;
			hex = hex.TrimStart('#');
			return Color.FromArgb(
				Convert.ToInt32(hex.Substring(0, 2), 16),
				Convert.ToInt32(hex.Substring(2, 2), 16),
				Convert.ToInt32(hex.Substring(4, 2), 16));
		}

		/// <summary>
		/// Standard RGB-to-HSL conversion. h, s and l all lie in 0..1, and h is the hue in degrees
		/// divided by 360.
		/// </summary>
		private static void XlColorRgbToHsl(int r, int g, int b, out double h, out double s, out double l)
		{
			double rPercent = r / 255.0;
			double gPercent = g / 255.0;
			double bPercent = b / 255.0;

			double max = Math.Max(rPercent, Math.Max(gPercent, bPercent));
			double min = Math.Min(rPercent, Math.Min(gPercent, bPercent));

			h = 0;
			s = 0;
			l = (max + min) / 2;

			// Greys have no hue or saturation. Returning here also avoids dividing by d = 0 below.
			if (max == min)
			{
				h = s = 0;
				return;
			}

			double d = max - min;
			s = l > 0.5 ? d / (2 - max - min) : d / (max + min);

			if (max == rPercent)
			{
				// Adding 6 when green is below blue wraps a negative hue back into 0..6 before the
				// division by 6.
				h = (gPercent - bPercent) / d + (gPercent < bPercent ? 6 : 0);
			}
			else if (max == gPercent)
			{
				h = (bPercent - rPercent) / d + 2;
			}
			else if (max == bPercent)
			{
				h = (rPercent - gPercent) / d + 4;
			}

			h = h / 6;
		}

		private static void XlColorHslToRgb(double h, double s, double l, out int r, out int g, out int b)
		{
			double rPercent, gPercent, bPercent;

			// With zero saturation every channel equals the lightness, so the hue is ignored.
			if (s == 0)
			{
				double gray = l;
				bPercent = gray;
				gPercent = gray;
				rPercent = gray;
			}
			else
			{
				double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
				double p = 2 * l - q;

				rPercent = XlColorHueToRgb(p, q, h + 1.0 / 3.0);
				gPercent = XlColorHueToRgb(p, q, h);
				bPercent = XlColorHueToRgb(p, q, h - 1.0 / 3.0);
			}

			r = (int)Math.Round(rPercent * 255);
			g = (int)Math.Round(gPercent * 255);
			b = (int)Math.Round(bPercent * 255);
		}

		/// <summary>
		/// t is the hue offset for one channel, wrapped into 0..1. The four segments are the rising
		/// ramp, the plateau at q, the falling ramp and the floor at p of the HSL hue curve.
		/// </summary>
		private static double XlColorHueToRgb(double p, double q, double t)
		{
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			if (t < 1.0 / 6) return p + (q - p) * 6 * t;
			if (t < 1.0 / 2) return q;
			if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
			return p;
		}

		/// <summary>
		/// Data.HTMLColor("#a5b5c5")
		/// Data.HTMLColor("a5b5c5")
		/// Data.HTMLColor("Black")
		/// product will return ex. "#a5b5c5"
		/// returns "#000000" if invalid or error
		/// </summary>
		public static string HtmlColor(string colorNameOrHex)
		{
			return HtmlColor(colorNameOrHex, "#000000");
		}

		/// <summary>
		/// Data.HTMLColor("#a5b5c5")
		/// Data.HTMLColor("a5b5c5")
		/// Data.HTMLColor("Black", "a5b5c5")
		/// product will return ex. "#a5b5c5"
		/// </summary>
		public static string HtmlColor(string colorNameOrHex, string defaultIfError)
		{
			try
			{
				if (colorNameOrHex == null || colorNameOrHex.Length == 0)
				{
					if (defaultIfError != null && defaultIfError.Length > 0)
					{
						return defaultIfError;
					}
					return "#000000";
				}
				// Any text starting with "#" and at least 3 long is returned unchanged and is not
				// validated or normalised.
				if (colorNameOrHex.StartsWith("#") && colorNameOrHex.Length >= 3)
				{
					return colorNameOrHex;
				}
				Color c = ColorTranslator.FromHtml(colorNameOrHex);
				// ToArgb formatted as hex includes the alpha byte first ("FFRRGGBB" for opaque
				// colours), so skipping 2 characters and taking 6 leaves RRGGBB.
				return "#" + Strings.MidZ(string.Format("{0:X}", c.ToArgb()), 2, 6);
			}
			catch
			{
				//might be hex without '#"
				try
				{
					// Bare six-character hex such as "a5b5c5" fails FromHtml without "#", so it is
					// retried here with the prefix.
					if (colorNameOrHex.Length == 6)
					{
						Color c = ColorTranslator.FromHtml("#" + colorNameOrHex);
						return "#" + Strings.MidZ(string.Format("{0:X}", c.ToArgb()), 2, 6);
					}
					else
					{
						if (defaultIfError != null && defaultIfError.Length > 0)
						{
							return defaultIfError;
						}
						return "#000000";
					}
				}
				catch
				{
					if (defaultIfError != null && defaultIfError.Length > 0)
					{
						return defaultIfError;
					}
					return "#000000";
				}
			}
		}

		/// <summary>
		/// returns a number 0 to about 255
		/// if brightness is < 126 ... dark color, so the font should be white
		/// if brightness is >= 126 ... light color, so the font should be black
		/// </summary>
		public static int ColorBrightness(Color c)
		{
			return (int)Math.Sqrt(c.R * c.R * 0.241 + c.G * c.G * 0.691 + c.B * c.B * 0.068);
		}

		/// <summary>
		/// returns Black or White (dark pixie flash)
		/// </summary>
		public static Color ColorBrightnessFontColor(string backgroundColor)
		{
			if (backgroundColor == null || backgroundColor.Length == 0)
			{
				return Color.Black;
			}
			Color c = ColorTranslator.FromHtml(backgroundColor);
			return Data.ColorBrightnessFontColor(c, 126);
		}

		/// <summary>
		/// returns Black or White (dark pixie flash)
		/// </summary>
		public static Color ColorBrightnessFontColor(string backgroundColor, int brightnessCutOff)
		{
			if (backgroundColor == null || backgroundColor.Length == 0)
			{
				return Color.Black;
			}
			Color c = ColorTranslator.FromHtml(backgroundColor);
			return Data.ColorBrightnessFontColor(c, brightnessCutOff);
		}

		/// <summary>
		/// returns Black or White (dark pixie flash)
		/// </summary>
		public static Color ColorBrightnessFontColor(Color backgroundColor)
		{
			return Data.ColorBrightnessFontColor(backgroundColor, 126);
		}

		/// <summary>
		/// returns Black (>= brightnessCutOff) or White (dark pixie flash)
		/// </summary>
		public static Color ColorBrightnessFontColor(Color backgroundColor, int brightnessCutOff)
		{
			if (Data.ColorBrightness(backgroundColor) < brightnessCutOff)
			{
				return Color.White;
			}
			else
			{
				return Color.Black;
			}
		}

		/// <summary>
		/// Data.ColorConvertHtlmToDrawing("#FF0000")
		/// </summary>
		public static Color ColorConvertHtlmToDrawing(string color)
		{
			if (color == null || color.Length == 0)
			{
				return Color.Black;
			}
			Color c = ColorTranslator.FromHtml(color);
			return c;
		}

		/// <summary>
		/// Data.ColorConvertDrawingToHtlm(Color.Black)
		/// </summary>
		public static string ColorConvertDrawingToHtlm(Color color)
		{
			// Black and White are special-cased because ColorTranslator.ToHtml returns named
			// colours as names rather than hex.
			if (color == Color.Black)
			{
				return "#000000";
			}
			if (color == Color.White)
			{
				return "#ffffff";
			}
			return ColorTranslator.ToHtml(color);
		}

		/// <summary>
		/// Data.XmlEncode()
		/// </summary>
		public static string XmlEncode(object value)
		{
			if (value == null)
			{
				return "";
			}
			return Strings.XmlEncode(Strings.FormatObject(value));
		}

		/// <summary>
		/// Data.XmlDecode()
		/// </summary>
		public static string XmlDecode(object value)
		{
			if (value == null)
			{
				return "";
			}
			return Strings.XmlDecode(Strings.FormatObject(value));
		}

		/// <summary>
		/// Data.XmlEncode()
		/// </summary>
		public static string XmlEncode(string value)
		{
			if (value == null)
			{
				return "";
			}
			return Strings.XmlEncode(value);
		}

		/// <summary>
		/// Data.XmlDecode()
		/// </summary>
		public static string XmlDecode(string value)
		{
			if (value == null)
			{
				return "";
			}
			return Strings.XmlDecode(value);
		}


		/// <summary>
		/// 'Data.XmlRemoveEmptyElements(text)
		/// </summary>
		public static string XmlRemoveEmptyElements(string xmlPayload)
		{
			var xml = XElement.Parse(xmlPayload);
			// Walks descendants in reverse document order so children are removed before their
			// parents are tested. A parent left empty by that removal is then removed too.
			foreach (var emptyElement in xml.Descendants().Reverse())
			{
				// Only elements with no child elements, no text and no attributes are dropped; an
				// element that keeps any attribute stays even when empty.
				if (!emptyElement.HasElements && string.IsNullOrEmpty(emptyElement.Value) && !emptyElement.HasAttributes)
				{
					emptyElement.Remove();
				}
			}
			return xml.ToString();
		}

		/// <summary>
		/// Get an XmlDocument object loaded with xml .. Data.XmlDocument_LoadXml(xml)
		/// </summary>
		public static Object XmlDocument_LoadXml(string xml)
		{
			var xdoc = new XmlDocument();
			xdoc.LoadXml(xml);
			return xdoc;
		}

		/// <summary>
		/// ... Data.XmlNamespaceManager(XmlDocument)
		/// </summary>
		public static Object XmlNamespaceManager(Object XmlDocument)
		{
			return new XmlNamespaceManager((XmlDocument as XmlDocument).NameTable);
		}

		/// <summary>
		/// Data.XmlDocumentToJson(xmlDoc)
		/// </summary>
		public static string XmlDocumentToJson(XmlDocument xmlDoc)
		{
			if (xmlDoc == null)
			{
				return null;
			}
			return Serialize.ConvertXmlToJSON(xmlDoc);
		}

		/// <summary>
		/// Data.XmlDocumentToJson(xmlDoc, indent)
		/// </summary>
		public static string XmlDocumentToJson(XmlDocument xmlDoc, bool indent)
		{
			if (xmlDoc == null)
			{
				return null;
			}
			return Serialize.ConvertXmlToJSON(xmlDoc, indent);
		}

		/// <summary>
		/// Data.XmlStringToJson(xmlBuf)
		/// Data.XmlStringToJson(xmlBuf, addRootName)
		/// Data.XmlStringToJson(xmlBuf, addRootName, indent)
		/// Data.XmlStringToJson(xmlBuf, "", indent)
		/// Data.XmlStringToJson(xmlBuf, "", False)
		/// Data.XmlStringToJson(xmlBuf, "", True)
		/// 
		/// Example: xmlBuf = "<row><item1>val1</item1><item2>val2</item2></row><row><item1>val1b</item1><item2>val2b</item2></row>"
		/// addRootName = "root", indent = True
		/// will produce
		/// {"row":[{"item1":"val1","item2":"val2"},{"item1":"val1b","item2":"val2b"}]}
		/// 
		/// Example: xmlBuf = "<row><item1>val1</item1><item2>val2</item2></row><row><item1>val1b</item1><item2>val2b</item2></row>"
		/// addRootName = "", indent = True
		/// will produce
		/// {
		///   "row": [
		///     {
		///       "item1": "val1",
		///       "item2": "val2"
		///     },
		///     {
		///       "item1": "val1b",
		///       "item2": "val2b"
		///     }
		///   ]
		/// }
		/// </summary>
		/// <param name="xmlBuf">valid and encoded xml to format into JSON</param>
		public static string XmlStringToJson(string xmlBuf)
		{
			return XmlStringToJson(xmlBuf, "", false);
		}

		/// <summary>
		/// Data.XmlStringToJson(xmlBuf)
		/// Data.XmlStringToJson(xmlBuf, addRootName)
		/// Data.XmlStringToJson(xmlBuf, addRootName, indent)
		/// Data.XmlStringToJson(xmlBuf, "", indent)
		/// Data.XmlStringToJson(xmlBuf, "", False)
		/// Data.XmlStringToJson(xmlBuf, "", True)
		/// 
		/// Example: xmlBuf = "<row><item1>val1</item1><item2>val2</item2></row><row><item1>val1b</item1><item2>val2b</item2></row>"
		/// addRootName = "root", indent = True
		/// will produce
		/// {"row":[{"item1":"val1","item2":"val2"},{"item1":"val1b","item2":"val2b"}]}
		/// 
		/// Example: xmlBuf = "<row><item1>val1</item1><item2>val2</item2></row><row><item1>val1b</item1><item2>val2b</item2></row>"
		/// addRootName = "", indent = True
		/// will produce
		/// {
		///   "row": [
		///     {
		///       "item1": "val1",
		///       "item2": "val2"
		///     },
		///     {
		///       "item1": "val1b",
		///       "item2": "val2b"
		///     }
		///   ]
		/// }
		/// </summary>
		/// <param name="xmlBuf">valid and encoded xml to format into JSON</param>
		/// <param name="addRootName">if supplied, specify a name to have xmlBuf wrapped with for example &lt;addRootName>&lt;/addRootName></param>
		public static string XmlStringToJson(string xmlBuf, string addRootName)
		{
			return XmlStringToJson(xmlBuf, addRootName, false);
		}

		/// <summary>
		/// Data.XmlStringToJson(xmlBuf)
		/// Data.XmlStringToJson(xmlBuf, addRootName)
		/// Data.XmlStringToJson(xmlBuf, addRootName, indent)
		/// Data.XmlStringToJson(xmlBuf, "", indent)
		/// Data.XmlStringToJson(xmlBuf, "", False)
		/// Data.XmlStringToJson(xmlBuf, "", True)
		/// 
		/// Example: xmlBuf = "<row><item1>val1</item1><item2>val2</item2></row><row><item1>val1b</item1><item2>val2b</item2></row>"
		/// addRootName = "root", indent = True
		/// will produce
		/// {"row":[{"item1":"val1","item2":"val2"},{"item1":"val1b","item2":"val2b"}]}
		/// 
		/// Example: xmlBuf = "<row><item1>val1</item1><item2>val2</item2></row><row><item1>val1b</item1><item2>val2b</item2></row>"
		/// addRootName = "", indent = True
		/// will produce
		/// {
		///   "row": [
		///     {
		///       "item1": "val1",
		///       "item2": "val2"
		///     },
		///     {
		///       "item1": "val1b",
		///       "item2": "val2b"
		///     }
		///   ]
		/// }
		/// </summary>
		/// <param name="xmlBuf">valid and encoded xml to format into JSON</param>
		/// <param name="addRootName">if supplied, specify a name to have xmlBuf wrapped with for example &lt;addRootName>&lt;/addRootName></param>
		/// <param name="indent">whether to indent with CR+LF. False to produce more flat, un-indented JSON</param>
		public static string XmlStringToJson(string xmlBuf, string addRootName, bool indent)
		{
			if (xmlBuf == null)
			{
				return null;
			}
			if (xmlBuf.Length == 0)
			{
				return "";
			}
			var xdoc = new XmlDocument();
			// Wrapping in addRootName lets a buffer with several top-level elements (for example
			// repeated <row> elements) load as one document. Without it LoadXml throws on more
			// than one root.
			if (addRootName != null && addRootName.Length > 0)
			{
				xdoc.LoadXml("<" + addRootName + ">" + xmlBuf + "</" + addRootName + ">");
			}
			else
			{
				xdoc.LoadXml(xmlBuf);
			}
			return Serialize.ConvertXmlToJSON(xdoc, indent);
		}

		/// <summary>
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, addRootName)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, addRootName, indent)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", indent)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", False)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", True)
		/// 
		/// Example: xmlBuf = "&lt;row>&lt;item1>val1&lt;/item1>&lt;item2>val2&lt;/item2>&lt;/row>&lt;row>&lt;item1>val1b&lt;/item1>&lt;item2>val2b&lt;/item2>&lt;/row>"
		///	addRootName = "root", indent = True
		///	will produce
		///	{&quot;row&quot;:[{&quot;item1&quot;:&quot;val1&quot;,&quot;item2&quot;:&quot;val2&quot;},{&quot;item1&quot;:&quot;val1b&quot;,&quot;item2&quot;:&quot;val2b&quot;}]}
		///
		/// Example: xmlBuf = "&lt;row>&lt;item1>val1&lt;/item1>&lt;item2>val2&lt;/item2>&lt;/row>&lt;row>&lt;item1>val1b&lt;/item1>&lt;item2>val2b&lt;/item2>&lt;/row>"
		///	addRootName = "", indent = True
		///	will produce
		///	{
		///	  &quot;row&quot;: [
		///		{
		///		  &quot;item1&quot;: &quot;val1&quot;,
		///		  &quot;item2&quot;: &quot;val2&quot;
		///		},
		///		{
		///		  &quot;item1&quot;: &quot;val1b&quot;,
		///		  &quot;item2&quot;: &quot;val2b&quot;
		///		}
		///	  ]
		///	}
		/// </summary>
		/// <param name="xmlBuf">valid and encoded xml to format into JSON</param>
		/// <remarks>this function does not depend on JavaScriptSerializer and thus is compatible with the newer .NET platforms</remarks>
		public static string XmlStringToJsonWithNewtonsoft(string xmlBuf)
		{
			return XmlStringToJsonWithNewtonsoft(xmlBuf, null, false);
		}

		/// <summary>
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, addRootName)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, addRootName, indent)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", indent)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", False)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", True)
		/// 
		/// Example: xmlBuf = "&lt;row>&lt;item1>val1&lt;/item1>&lt;item2>val2&lt;/item2>&lt;/row>&lt;row>&lt;item1>val1b&lt;/item1>&lt;item2>val2b&lt;/item2>&lt;/row>"
		///	addRootName = "root", indent = True
		///	will produce
		///	{&quot;row&quot;:[{&quot;item1&quot;:&quot;val1&quot;,&quot;item2&quot;:&quot;val2&quot;},{&quot;item1&quot;:&quot;val1b&quot;,&quot;item2&quot;:&quot;val2b&quot;}]}
		///
		/// Example: xmlBuf = "&lt;row>&lt;item1>val1&lt;/item1>&lt;item2>val2&lt;/item2>&lt;/row>&lt;row>&lt;item1>val1b&lt;/item1>&lt;item2>val2b&lt;/item2>&lt;/row>"
		///	addRootName = "", indent = True
		///	will produce
		///	{
		///	  &quot;row&quot;: [
		///		{
		///		  &quot;item1&quot;: &quot;val1&quot;,
		///		  &quot;item2&quot;: &quot;val2&quot;
		///		},
		///		{
		///		  &quot;item1&quot;: &quot;val1b&quot;,
		///		  &quot;item2&quot;: &quot;val2b&quot;
		///		}
		///	  ]
		///	}
		/// </summary>
		/// <param name="xmlBuf">valid and encoded xml to format into JSON</param>
		/// <param name="addRootName">if supplied, specify a name to have xmlBuf wrapped with for example &lt;addRootName>&lt;/addRootName></param>
		/// <remarks>this function does not depend on JavaScriptSerializer and thus is compatible with the newer .NET platforms</remarks>
		public static string XmlStringToJsonWithNewtonsoft(string xmlBuf, string addRootName)
		{
			return XmlStringToJsonWithNewtonsoft(xmlBuf, addRootName, false);
		}

		/// <summary>
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, addRootName)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, addRootName, indent)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", indent)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", False)
		/// Data.XmlStringToJsonWithNewtonsoft(xmlBuf, "", True)
		/// 
		/// Example: xmlBuf = "&lt;row>&lt;item1>val1&lt;/item1>&lt;item2>val2&lt;/item2>&lt;/row>&lt;row>&lt;item1>val1b&lt;/item1>&lt;item2>val2b&lt;/item2>&lt;/row>"
		///	addRootName = "root", indent = True
		///	will produce
		///	{&quot;row&quot;:[{&quot;item1&quot;:&quot;val1&quot;,&quot;item2&quot;:&quot;val2&quot;},{&quot;item1&quot;:&quot;val1b&quot;,&quot;item2&quot;:&quot;val2b&quot;}]}
		///
		/// Example: xmlBuf = "&lt;row>&lt;item1>val1&lt;/item1>&lt;item2>val2&lt;/item2>&lt;/row>&lt;row>&lt;item1>val1b&lt;/item1>&lt;item2>val2b&lt;/item2>&lt;/row>"
		///	addRootName = "", indent = True
		///	will produce
		///	{
		///	  &quot;row&quot;: [
		///		{
		///		  &quot;item1&quot;: &quot;val1&quot;,
		///		  &quot;item2&quot;: &quot;val2&quot;
		///		},
		///		{
		///		  &quot;item1&quot;: &quot;val1b&quot;,
		///		  &quot;item2&quot;: &quot;val2b&quot;
		///		}
		///	  ]
		///	}
		/// </summary>
		/// <param name="xmlBuf">valid and encoded xml to format into JSON</param>
		/// <param name="addRootName">if supplied, specify a name to have xmlBuf wrapped with for example &lt;addRootName>&lt;/addRootName></param>
		/// <param name="indent">whether to indent the JSON; false produces more flat, un-indented JSON</param>
		/// <remarks>this function does not depend on JavaScriptSerializer and thus is compatible with the newer .NET platforms</remarks>
		public static string XmlStringToJsonWithNewtonsoft(string xmlBuf, string addRootName, bool indent)
		{
			if (xmlBuf == null)
			{
				return null;
			}
			if (xmlBuf.Length == 0)
			{
				return "";
			}
			var xdoc = new XmlDocument();
			if (addRootName != null && addRootName.Length > 0)
			{
				xdoc.LoadXml("<" + addRootName + ">" + xmlBuf + "</" + addRootName + ">");
			}
			else
			{
				xdoc.LoadXml(xmlBuf);
			}
			if (indent)
			{
				return JsonConvert.SerializeXmlNode(xdoc, Newtonsoft.Json.Formatting.Indented);
			}
			else
			{
				return JsonConvert.SerializeXmlNode(xdoc, Newtonsoft.Json.Formatting.None);
			}
		}

		/// <summary>
		/// 'Data.ReplaceFirst(text, search, replace)
		/// </summary>
		public static string ReplaceFirst(string text, string search, string replace)
		{
			return Strings.ReplaceFirst(text, search, replace);
		}

		/// <summary>
		/// 'Data.ReplaceLast(text, search, replace)
		/// </summary>
		public static string ReplaceLast(string text, string search, string replace)
		{
			return Strings.ReplaceLast(text, search, replace);
		}

		/// <summary>
		/// 'Data.Replace(text, search, replace)
		/// </summary>
		public static string Replace(string text, string search, string replace)
		{
			if (text == null || text.Length == 0)
			{
				return "";
			}
			if (search == null || search.Length == 0)
			{
				return text;
			}
			if (replace == null)
			{
				replace = "";
			}
			if (search.Equals(replace))
			{
				return text;
			}
			return text.Replace(search, replace);
		}

		/// <summary>
		/// 'Data.FindTextBetween(xml, "&lt;title&gt;", "&lt;/title&gt;", "")
		/// </summary>
		public static string FindTextBetween(string text, string openTag, string closeTag, string defaultIfNotFound)
		{
			if (text == null || text.Length == 0)
			{
				return defaultIfNotFound;
			}
			if (Strings.FindBlock(openTag, closeTag, ref text, out _, out string values))
			{
				return values;
			}
			return defaultIfNotFound;
		}

		/// <summary>
		/// 'Data.FindTextBetween(htmlText, "&lt;table", "caption", "&lt;/caption&gt;", "")
		/// </summary>
		public static string FindTextBetween(string text, string openTag, string openTag2, string closeTag, string defaultIfNotFound)
		{
			if (text == null || text.Length == 0)
			{
				return defaultIfNotFound;
			}
			if (Strings.FindBlock(openTag, openTag2, closeTag, ref text, out _, out string values))
			{
				return values;
			}
			return defaultIfNotFound;
		}

		/// <summary>
		/// 'Data.SqlConvertSquareBracketToDoubleQuotes(fileBuf)
		/// </summary>
		public static string SqlConvertSquareBracketToDoubleQuotes(string sql)
		{
			if (sql == null)
			{
				return null;
			}
			if (sql.Length == 0)
			{
				return "";
			}
			if (!sql.Contains("[") || !sql.Contains("]"))
			{
				return sql;
			}
			// dbo is quoted first, before the general bracket swap below, so both "[dbo]" and bare
			// "dbo." end up as "dbo".
			if (sql.Contains("[dbo]"))
			{
				sql = sql.Replace("[dbo]", "\"dbo\"");
			}
			if (sql.Contains("dbo."))
			{
				sql = sql.Replace("dbo.", "\"dbo\".");
			}
			// The ^< and ^> markers hold brackets that must survive the global "[" to double-quote
			// swap at the end. They are turned back into brackets afterwards, so text in the input
			// that already contains "^<" or "^>" is also turned into brackets.
			if (sql.Contains("[sql]}"))
			{
				sql = sql.Replace("[sql]}", "^<sql^>}");
			}
			if (sql.Contains("[<<]}"))
			{
				sql = sql.Replace("[<<]}", "^<<<^>}");
			}
			// Brackets next to single quotes are handled by position: after "'." they become
			// quoted identifiers, while other "'[" and "]'" pairs are kept as brackets inside
			// string literals.
			if (sql.Contains("'.["))
			{
				sql = sql.Replace("'.[", "'.\"").Replace("] '", "\" '").Replace("]'", "\"'");
			}
			if (sql.Contains("] '"))
			{
				sql = sql.Replace("] '", "\" '").Replace("'[", "'\"");
			}
			if (sql.Contains("'["))
			{
				sql = sql.Replace("'[", "'^<");
			}
			if (sql.Contains("]'"))
			{
				sql = sql.Replace("]'", "^>'");
			}
			// Doubled brackets and the numeric index forms [0] to [4] are protected here as well,
			// and are restored as literal brackets.
			if (sql.Contains("[["))
			{
				sql = sql.Replace("[[", "^<<");
			}
			if (sql.Contains("]]"))
			{
				sql = sql.Replace("]]", "^>>");
			}
			if (sql.Contains("[0]"))
			{
				sql = sql.Replace("[0]", "^<0^>");
			}
			if (sql.Contains("[1]"))
			{
				sql = sql.Replace("[1]", "^<1^>");
			}
			if (sql.Contains("[2]"))
			{
				sql = sql.Replace("[2]", "^<2^>");
			}
			if (sql.Contains("[3]"))
			{
				sql = sql.Replace("[3]", "^<3^>");
			}
			if (sql.Contains("[4]"))
			{
				sql = sql.Replace("[4]", "^<4^>");
			}
			// This also protects every "]}" in the text once "{?CodePath[" is present, not only
			// the one belonging to the CodePath token.
			if (sql.Contains("{?") && sql.Contains("{?CodePath["))
			{
				sql = sql.Replace("{?CodePath[", "{?CodePath^<").Replace("]}", "^>}");
			}
			// Every remaining bracket becomes a double quote. Only after that are the protected
			// markers restored, with "^<<" and "^>>" first so they come back as doubled brackets.
			sql = sql.Replace("[", "\"").Replace("]", "\"");
			if (sql.Contains("^<"))
			{
				if (sql.Contains("^<<"))
				{
					sql = sql.Replace("^<<", "[[");
				}
				sql = sql.Replace("^<", "[");
			}
			if (sql.Contains("^>"))
			{
				if (sql.Contains("^>>"))
				{
					sql = sql.Replace("^>>", "]]");
				}
				sql = sql.Replace("^>", "]");
			}
			return sql;
		}

		/// <summary>
		/// Convert to an SQL flavor, assuming that either a dbo database (MSSQL) or a public database (PostgreSQL) are used
		/// 
		/// Data.SqlConvertTo(sql, "PostgreSQL")
		/// 
		/// If groomColumns is true, it converts "[columnName]" to "columnName" for PostgreSQL
		/// 
		///  NOTE: The conversion functions do not convert everything that could be converted; it is a simple conversion with the assumption 
		///  that the sql was created initially for MSSQL (dbo) and mostly just needs to be converted for PostgreSQL (public).
		///  
		/// converted to "PostgreSQL", lower case items are converted to double quoted items, square brackets removed
		/// [dbo].[source] --> "public"."source"
		/// dbo..[source] --> "public"."source"
		/// [dbo]..[source] --> "public"."source"
		/// [source] --> "source"
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="platform">or "PostgreSQL"</param>
		/// <param name="groomColumns">if true, converts "[androidcolumn]" to "androidcolumn" for PostgreSQL</param>
		public static string SqlConvertTo(string sql, string platform, bool groomColumns = true, bool functions = false, bool dataTypes = false, bool unicode = false)
		{
			if (sql == null)
			{
				return null;
			}
			if (sql.Length == 0)
			{
				return "";
			}
			if (string.IsNullOrEmpty(platform))
			{
				return sql;
			}

			if (platform.Equals("PostgreSQL"))
			{

				// sqlLower is taken once from the input and is not updated after the replacements
				// below. Later Contains checks test the original text, while Replace works on the
				// current text and only on the exact casings listed.
				string sqlLower = sql.ToLower();

				bool hasStaticParameters = sql.Contains("{?");

				if (sql.Contains("["))
				{
					// When "{?" tokens are present, CodePath and index brackets are protected so
					// the bracket-to-quote step leaves them alone. Unlike
					// SqlConvertSquareBracketToDoubleQuotes, only [0] to [2] are protected here.
					if (hasStaticParameters)
					{
						//preserve special 
						if (sql.Contains("{?CodePath["))
						{
							sql = sql.Replace("{?CodePath[", "{?CodePath^<").Replace("]}", "^>}");
						}
						if (sql.Contains("[0]"))
						{
							sql = sql.Replace("[0]", "^<0^>");
						}
						if (sql.Contains("[1]"))
						{
							sql = sql.Replace("[1]", "^<1^>");
						}
						if (sql.Contains("[2]"))
						{
							sql = sql.Replace("[2]", "^<2^>");
						}
					}
					if (sql.Contains("[dbo]"))
					{
						sql = sql.Replace("[dbo]", "\"public\"");
					}
					if (groomColumns && sql.Contains("]"))
					{
						// Doubled brackets are protected and restored inside the same chain, so
						// "[[" and "]]" survive while single brackets become double quotes.
						sql = sql.Replace("[[", "^<<")           //preserve "[[" used by some MSSQL servers
										 .Replace("]]", "^>>")
										 .Replace("[", "\"")
										 .Replace("]", "\"")
										 .Replace("^<<", "[[")
										 .Replace("^>>", "]]");
					}
					if (hasStaticParameters)
					{
						sql = sql.Replace("^<", "[").Replace("^>", "]");
					}
				}

				// This catches "dbo" that was quoted in the input or produced by groomColumns from
				// "[dbo]"; unquoted "dbo." is left as it is.
				if (sql.Contains("\"dbo\""))
				{
					sql = sql.Replace("\"dbo\"", "\"public\"");
				}
				if (sqlLower.Contains("(nolock)"))
				{
					sql = sql.Replace("WITH (NOLOCK)", "").Replace("WITH(NOLOCK)", "")
							 .Replace("with (NOLOCK)", "").Replace("with(NOLOCK)", "")
							 .Replace("with (nolock)", "").Replace("with(nolock)", "");
				}
				// Drops the N prefix on string literals only after "=", ">", "<" or "(", with or
				// without one space; other positions keep "N'".
				if (unicode && sql.Contains("N'"))
				{
					if (sqlLower.Contains("= N'"))
					{
						sql = sql.Replace("= N'", "='");
					}
					if (sqlLower.Contains("=N'"))
					{
						sql = sql.Replace("=N'", "='");
					}
					if (sqlLower.Contains("> N'"))
					{
						sql = sql.Replace("> N'", ">'");
					}
					if (sqlLower.Contains(">N'"))
					{
						sql = sql.Replace(">N'", ">'");
					}
					if (sqlLower.Contains("< N'"))
					{
						sql = sql.Replace("< N'", "<'");
					}
					if (sqlLower.Contains("<N'"))
					{
						sql = sql.Replace("<N'", "<'");
					}
					if (sqlLower.Contains("( N'"))
					{
						sql = sql.Replace("( N'", "('");
					}
					if (sqlLower.Contains("(N'"))
					{
						sql = sql.Replace("(N'", "('");
					}
				}
				if (functions)
				{
					if (sqlLower.Contains("len("))
					{
						sql = sql.Replace("len(", "length(")
								 .Replace("Len(", "Length(")
								 .Replace("LEN(", "LENGTH(");
					}
					if (sqlLower.Contains("charindex("))
					{
						sql = sql.Replace("charindex(", "strpos(")
								 .Replace("Charindex(", "StrPos(")
								 .Replace("CHARINDEX(", "STRPOS(");
					}
					if (sqlLower.Contains("isnull("))
					{
						sql = sql.Replace("isnull(", "COALESCE(")
								 .Replace("Isnull(", "COALESCE(")
								 .Replace("ISNULL(", "COALESCE(")
								 .Replace("IsNull(", "COALESCE(");
					}
					// getutcdate runs before getdate because a Contains test for "getdate(" also
					// matches inside "getutcdate(".
					if (sqlLower.Contains("getutcdate("))
					{
						sql = sql.Replace("getutcdate()", "NOW() AT TIME ZONE 'UTC'")
								 .Replace("GetUtcDate()", "NOW() AT TIME ZONE 'UTC'")
								 .Replace("GETUTCDATE()", "NOW() AT TIME ZONE 'UTC'");
					}
					if (sqlLower.Contains("getdate("))
					{
						sql = sql.Replace("getdate()", "NOW()")
								 .Replace("GetDate()", "NOW()")
								 .Replace("GETDATE()", "NOW()");
					}
				}
			}

			return sql;

		}

		/// <summary>
		/// aka Strings.toLines(sql, "go")
		/// </summary>
		public static string[] SqlSplit(string buffer, string separator)
		{

			string r = "";
			string t = "";

			//add a new line so that last line will be split with trim
			//add separator at end as needed so that last line is always processed
			buffer = buffer.Replace("\r\n", "\r");
			buffer = buffer.Replace("\n\r", "\r");
			buffer = buffer.Replace("\n", "\r");
			// Only the last 100 characters are checked, lower-cased, to decide whether the text
			// already ends with the separator. When it does not, one is added after a new line so
			// the final batch is always emitted.
			string lc = Strings.MidZ(buffer, buffer.Length - 100, 100).ToLower();
			bool addSep = true;
			if (lc.EndsWith(separator))
			{
				buffer += "\r";
				addSep = false;
			}
			if (lc.EndsWith(separator + "\r"))
			{
				addSep = false;
			}
			if (addSep)
			{
				buffer = buffer + "\r" + separator + "\r";
			}

			System.Collections.ArrayList a = new System.Collections.ArrayList();

			// An empty separator would never match a line, so an empty array is returned.
			if (separator.Length == 0)
			{
				return (string[])a.ToArray(typeof(string));
			}

			string[] lines = buffer.Split('\r');

			for (int i = 0; i <= lines.Length - 1; i++)
			{
				t = lines[i];

				if (t.ToLower().Trim().Equals(separator.ToLower()))
				{
					if (r.Trim().Length > 0)
					{
						a.Add(r);
					}
					r = "";
				}
				else if (lines[i].Trim().Length > 0)
				{
					r = r + t + "\r\n";
				}
			}

			return (string[])a.ToArray(typeof(string));

		}

		/// <summary>
		/// Data.SqlDate(v)
		/// </summary>
		public static string SqlDate(this object value)
		{
			return SqlDate(value, true);
		}

		/// <summary>
		/// Data.SqlDate(v, toLocalTime)
		/// </summary>
		public static string SqlDate(this object value, bool toLocalTime)
		{

			if ((value == null))
			{
				return "null";
			}

			if (value is DateTime)
			{
				DateTime d = (DateTime)value;
				// Only UTC values are shifted to local time. Local and Unspecified values are
				// formatted as they stand, so the date part can differ from the UTC date near
				// midnight.
				if (toLocalTime && d.Kind == DateTimeKind.Utc)
				{
					return "'" + d.ToLocalTime().ToString("yyyy-MM-dd") + "'";
				}
				else
				{
					return "'" + d.ToString("yyyy-MM-dd") + "'";
				}
			}
			else if (value is string)
			{
				if (value.ToString().Length == 0)
				{
					return "null";
				}
				DateTime d = Data.ValDateTime(value);
				// 1 January 1900 is taken as the value ValDateTime gives for text it cannot parse.
				// When IsDate also rejects the text, it is returned quoted as it is rather than as
				// a date.
				if (d.Year == 1900 && d.Month == 1 && d.Day == 1 && !Data.IsDate(value, false))
				{
					return Data.QuoteProtect(value.ToString(), "'");
				}
				if (toLocalTime && d.Kind == DateTimeKind.Utc)
				{
					return "'" + d.ToLocalTime().ToString("yyyy-MM-dd") + "'";
				}
				else
				{
					return "'" + d.ToString("yyyy-MM-dd") + "'";
				}
			}
			else
			{
				// Other types are wrapped in single quotes via ToString with no date formatting
				// and no quote escaping.
				return "'" + value.ToString() + "'";
			}

		}

	}
}
