/*
 * Turns .NET values into text for SQL statements (dates, numbers, quoted strings, year-and-period
 * codes), for display and for CSV fields, and converts between strings, byte arrays and Base64. It
 * also parses CSV, keeps boolean flags in the hex digits of a Guid, swaps a REST root address for
 * a placeholder and back, reads and removes URL query parameters, and draws small System.Drawing
 * bitmaps such as sparklines, gradient bars, arrows and map pins. The date and number SQL methods
 * map null and DBNull to the bare keyword null, so results can be spliced straight into
 * statements. SqlDateTime and SqlDateTimeMillisec without a flag read a shared static default that
 * SqlDateTimeDefaultToLocalTimeSet changes, so that setter must run before the calls it should
 * affect. Each drawing method builds and returns a new Bitmap without disposing it, which leaves
 * that to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace galrarix.Library
{
     public static partial class Data
     {
          /// <summary>
          /// Always asks for the quoted form; the two-argument overload decides what each input
          /// type becomes.
          /// </summary>
          public static string SqlDateTimeUtc(object value)
          {
               return SqlDateTimeUtc(value, true);
          }

          /// <summary>
          /// Writes the value's stored clock time with a literal Z appended; no time-zone
          /// conversion happens, so a local DateTime at 10:00 comes out as ...T10:00:00.000Z just
          /// like a UTC one. The T and Z in the format string are literal characters, and .fff
          /// keeps milliseconds.
          /// </summary>
          public static string SqlDateTimeUtc(object value, bool quotes)
          {
               // Both null and DBNull become the unquoted SQL keyword, whatever the quotes flag
               // says.
               if (value == null)
               {
                    return "null";
               }
               else if (value is System.DBNull)
               {
                    return "null";
               }
               else if (value is System.DateTime)
               {
                    System.DateTime dt = (System.DateTime)value;
                    // With quotes false the bare timestamp is returned, for callers that add their
                    // own delimiters.
                    if (quotes == true)
                    {
                         return "'" + dt.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") + "'";
                    }
                    return dt.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
               }
               else if (value is string)
               {
                    // An empty string or the word "null" stands for a missing value and becomes
                    // SQL null instead of a quoted word.
                    if (value.ToString().Length == 0 || value.ToString().Equals("null"))
                    {
                         return "null";
                    }
                    DateTime localTime = ValDateTime(value);
                    // A parse result of year 1900, month 1, day 1 is treated as doubtful: the text
                    // is rechecked with IsDate(value, false), and only when that check also fails
                    // is the result SQL null; otherwise that value is written like any other date.
                    if (localTime.Year == 1900 && localTime.Month == 1 && localTime.Day == 1)
                    {
                         if (IsDate(value, false) == false)
                         {
                              return "null";
                         }
                    }
                    if (quotes == true)
                    {
                         return "'" + localTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") + "'";
                    }
                    return localTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
               }
               else
               {
                    // Any other type is written as a quoted string literal with each apostrophe
                    // doubled, e.g. it's becomes 'it''s'; this branch adds quotes even when quotes
                    // is false.
                    return "'" + value.ToString().Replace("'", "''") + "'";
               }
          }

          /// <summary>
          /// Changes the default that the one-argument SqlDateTime and SqlDateTimeMillisec
          /// overloads read on every call, and sets sqlDateTimeDefaultToLocalTimeChanged to record
          /// that a value was chosen explicitly. Both fields are static, so the setting is shared
          /// by all callers.
          /// </summary>
          public static void SqlDateTimeDefaultToLocalTimeSet(bool flag)
          {
               sqlDateTimeDefaultToLocalTime = flag;
               sqlDateTimeDefaultToLocalTimeChanged = true;
          }

          /// <summary>
          /// Reads the shared default at call time, so a later SqlDateTimeDefaultToLocalTimeSet
          /// changes what the same call returns.
          /// </summary>
          public static string SqlDateTime(this object value)
          {
               return SqlDateTime(value, sqlDateTimeDefaultToLocalTime);
          }
          /// <summary>
          /// Produces a quoted 'yyyy-MM-dd HH:mm:ss' literal without fractions of a second.
          /// Conversion to local time needs both toLocalTime and a DateTime whose Kind is Utc;
          /// Local and Unspecified values are written unchanged even when toLocalTime is true.
          /// Example: a Utc value at 14:30:00 with toLocalTime true on a machine at UTC+2 has its
          /// time part written as 16:30:00.
          /// </summary>
          public static string SqlDateTime(this object value, bool toLocalTime)
          {
               if (value == null)
               {
                    return "null";
               }
               else if (value is System.DBNull)
               {
                    return "null";
               }
               else if (value is System.DateTime)
               {
                    System.DateTime dt = (System.DateTime)value;

                    if (toLocalTime == true && dt.Kind == System.DateTimeKind.Utc)
                    {
                         return "'" + dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }
                    else
                    {
                         return "'" + dt.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }
               }
               else if (value is string)
               {
                    if (value.ToString().Length == 0 || value.ToString().Equals("null"))
                    {
                         return "null";
                    }
                    // Whether the UTC branch below can apply depends on the Kind of the DateTime
                    // that ValDateTime returns.
                    DateTime localTime = ValDateTime(value);
                    if (localTime.Year == 1900 && localTime.Month == 1 && localTime.Day == 1)
                    {
                         if (IsDate(value, false) == false)
                         {
                              // Here text that fails the IsDate recheck is passed on as a string
                              // literal through QuoteProtect, whereas SqlDateTimeUtc turns the
                              // same text into null.
                              return QuoteProtect(value.ToString(), "'");
                         }
                    }
                    if (toLocalTime == true && localTime.Kind == System.DateTimeKind.Utc)
                    {
                         return "'" + localTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }
                    else
                    {
                         return "'" + localTime.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    }
               }
               else
               {
                    return "'" + value.ToString().Replace("'", "''") + "'";
               }
          }

          /// <summary>
          /// Same as the one-argument SqlDateTime but keeps milliseconds; the shared default is
          /// read at call time.
          /// </summary>
          public static string SqlDateTimeMillisec(object value)
          {
               return SqlDateTimeMillisec(value, sqlDateTimeDefaultToLocalTime);
          }
          /// <summary>
          /// Follows the same branches and rules as SqlDateTime with .fff added, e.g. a Utc value
          /// at 14:30:05.250 with toLocalTime true on a UTC+2 machine has its time part written as
          /// 16:30:05.250.
          /// </summary>
          public static string SqlDateTimeMillisec(object value, bool toLocalTime)
          {
               if (value == null)
               {
                    return "null";
               }
               else if (value is System.DBNull)
               {
                    return "null";
               }
               else if (value is System.DateTime)
               {
                    System.DateTime dt = (System.DateTime)value;
                    if (toLocalTime == true && dt.Kind == System.DateTimeKind.Utc)
                    {
                         return "'" + dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
                    }
                    else
                    {
                         return "'" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
                    }
               }
               else if (value is string)
               {
                    if (value.ToString().Length == 0 || value.ToString().Equals("null"))
                    {
                         return "null";
                    }
                    System.DateTime localTime = ValDateTime(value);
                    if (localTime.Year == 1900 && localTime.Month == 1 && localTime.Day == 1)
                    {
                         if (IsDate(value, false) == false)
                         {
                              // Unparseable text is kept as a quoted literal, as in SqlDateTime.
                              return QuoteProtect(value.ToString(), "'");
                         }
                    }
                    if (toLocalTime == true && localTime.Kind == System.DateTimeKind.Utc)
                    {
                         return "'" + localTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
                    }
                    else
                    {
                         return "'" + localTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
                    }
               }
               else
               {
                    return "'" + value.ToString().Replace("'", "''") + "'";
               }
          }
          /// <summary>
          /// Only forwards to SqlNum, so there is no rounding or integer check: a double 2.5 is
          /// written as 2.5.
          /// </summary>
          public static string SqlInt(object value)
          {
               return SqlNum(value);
          }
          /// <summary>
          /// Writes a number as bare SQL text with a dot as decimal separator; text that is not a
          /// number falls back to a quoted string literal.
          /// </summary>
          public static string SqlNum(object value)
          {
               // output number for sql that could be a string property of the object. object can be null
               if (value == null)
               {
                    return "null";
               }
               else if (value is System.DBNull)
               {
                    return "null";
               }
               else if (value is double || value is decimal || value is float || value is int || value is long)
               {
                    // ToString uses the current culture, so under a culture with a comma decimal
                    // separator 1.5 reads "1,5"; plain ToString adds no group separators, so a
                    // comma here can only be the decimal mark.
                    string stringVal = value.ToString();
                    if (stringVal.Contains(","))
                    {
                         // This return comes before the trailing-zero trimming below, so the
                         // trimming applies only to text that already uses a dot.
                         return stringVal.Replace(",", ".");
                    }
                    // Decimals keep their scale in ToString, so trailing zeros are cut: 12.000 and
                    // 12.00 become 12, 12.50 becomes 12.5 and 12.10 becomes 12.1. The last branch
                    // trims at most two zeros, so 12.5000 becomes 12.50, and its Contains(".")
                    // test keeps integers such as 100 from losing their zeros.
                    if (stringVal.EndsWith(".000"))
                    {
                         stringVal = Strings.MidZ(stringVal, 0, stringVal.Length - 4);
                    }
                    else if (stringVal.EndsWith(".00"))
                    {
                         stringVal = Strings.MidZ(stringVal, 0, stringVal.Length - 3);
                    }
                    else if (stringVal.EndsWith("0") && stringVal.Contains("."))
                    {
                         if (stringVal.EndsWith("00"))
                         {
                              stringVal = Strings.MidZ(stringVal, 0, stringVal.Length - 2);
                         }
                         else if (stringVal.EndsWith("0"))
                         {
                              stringVal = Strings.MidZ(stringVal, 0, stringVal.Length - 1);
                         }
                    }
                    return stringVal;
               }
               else
               {
                    // Strings and every type not listed above (short, byte, bool and so on) come
                    // here. A comma becomes a dot, then the text is checked with invariant-culture
                    // decimal parsing that allows sign, decimal point, exponent and surrounding
                    // white space but no group separators. If it parses, the text itself rather
                    // than the parsed number is returned bare, so "1,5" gives 1.5 and "2e3" stays
                    // 2e3; otherwise it is quoted with apostrophes doubled, so "abc" gives 'abc'
                    // and a bool true gives 'True'.
                    string s = value.ToString();
                    if (s.Length == 0 || s.Equals("null"))
                    {
                         return "null";
                    }
                    if (s.Contains(","))
                    {
                         s = s.Replace(",", ".");
                    }
                    decimal parsed;
                    if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed) == false)
                    {
                         return "'" + s.Replace("'", "''") + "'";
                    }
                    return s;
               }
          }
          /// <summary>
          /// Writes an N-prefixed string literal, the SQL form for national-character (Unicode)
          /// text, with apostrophes doubled. Only null maps to the keyword null; DBNull is not
          /// tested, and since DBNull.ToString() is empty it comes out as N''. An empty string
          /// likewise gives N'' rather than null.
          /// </summary>
          public static string SqlNChar(object value)
          {
               if (value == null)
               {
                    return "null";
               }
               string s = value.ToString();
               if (s.Length == 0)
               {
                    return "N''";
               }
               // The Contains test only skips the Replace when there is nothing to double; both
               // branches produce the same form.
               if (s.Contains("'") == false)
               {
                    return "N'" + s + "'";                    
               }
               else
               {
                    return "N'" + s.Replace("'", "''") + "'";
               }
          }
          /// <summary>
          /// Same as SqlNChar without the N prefix, and callable as an extension method on any
          /// object; DBNull and empty text give '' and it's gives 'it''s'.
          /// </summary>
          public static string SqlChar(this object value)
          {
               if (value == null)
               {
                    return "null";
               }
               string s = value.ToString();
               if (s.Length == 0)
               {
                    return "''";
               }
               if (s.Contains("'") == false)
               {
                    return "'" + s + "'";
               }
               else
               {
                    return "'" + s.Replace("'", "''") + "'";
               }
          }

          /// <summary>
          /// A period (any text ValPeriod reads, e.g. "2021/3" or "2021003") in the form a period
          /// column holds: yyyyppp (2021003), or yyyypp (202103) in a column 6 long. A one
          /// character separator (the column's scale) goes between year and period in text
          /// columns: 2021/003, or 2021/03 in a column 7 long. Text columns (isChar) get the value
          /// quoted. Text that is no period is passed on as it is.
          /// </summary>
          public static string ValPeriodSQL(bool isChar, string value, int length, string sep)
          {
               // ValPeriod reads the text as a year-and-period number, and zero or below is taken
               // as not a period. Trace: "2021/3" reads as 2021003, so year is 2021003 / 1000 =
               // 2021 and pd is 2021003 % 1000 = 3.
               int period = ValPeriod(value);
               if (period <= 0)
               {
                    // Text that is not a period is returned unchanged: quoted with SqlChar for
                    // text columns and bare for numeric ones.
                    return isChar ? SqlChar(value) : value;
               }
               // The "0000" format pads short years, e.g. year 5 becomes 0005.
               string year = (period / 1000).ToString("0000");
               int pd = period % 1000;
               // The separator survives only for text columns and only when it is exactly one
               // character; anything else drops it, so a numeric column never gets one.
               if (!isChar || sep == null || sep.Length != 1)
               {
                    sep = "";
               }
               string result;
               if (sep.Length == 0)
               {
                    // Without a separator, length 6 selects a two-digit period (202103) and every
                    // other length three digits (2021003). A period above 99 still prints all its
                    // digits under "00".
                    result = year + (length == 6 ? pd.ToString("00") : pd.ToString("000"));
               }
               else
               {
                    // With a separator, length 7 selects two digits (2021/03) and any other length
                    // three (2021/003); isChar is always true on this path, so the result is then
                    // quoted.
                    result = year + sep + (length == 7 ? pd.ToString("00") : pd.ToString("000"));
               }
               return isChar ? SqlChar(result) : result;
          }

          /// <summary>
          /// Thin wrappers over the system clock, one for local time and one for UTC.
          /// </summary>
          public static DateTime Now()
          {
               return System.DateTime.Now;
          }
          public static DateTime UtcNow()
          {
               return System.DateTime.UtcNow;
          }

          public static string Format(string format, object value)
          {
               return Format(format, value, false);
          }
          /// <summary>
          /// Formats through a composite string built as "{0:" + format + "}", so format takes
          /// standard or custom .NET format text such as "N2" or "HH:mm", applied with the current
          /// culture. null and DBNull give "&lt;null&gt;"; strings, and any value when format is
          /// null or empty, give plain ToString. bool gives 1 or 0 and ignores format, and so do
          /// types not listed, such as long, which fall through to ToString.
          /// </summary>
          public static string Format(string format, object value, bool localTime)
          {
               if (value == null || value == System.DBNull.Value)
               {
                    return "<null>";
               }
               if ((value is string) || format == null || format.Length == 0)
               {
                    return value.ToString();
               }
               if (value is System.DateTime)
               {
                    System.DateTime dt = (System.DateTime)value;
                    // Only a Utc-kind DateTime is converted when localTime is true; Local and
                    // Unspecified values are formatted as stored.
                    if (localTime == true && dt.Kind == System.DateTimeKind.Utc)
                    {
                         return string.Format("{0:" + format + "}", dt.ToLocalTime());
                    }
                    else
                    {
                         return string.Format("{0:" + format + "}", dt);
                    }
               }
               else if (value is System.DateTimeOffset)
               {
                    // A DateTimeOffset is formatted with its own offset, and localTime does not
                    // apply to it.
                    System.DateTimeOffset dt = (System.DateTimeOffset)value;
                    return string.Format("{0:" + format + "}", dt);
               }
               else if (value is int || value is short || value is Int32)
               {
                    return string.Format("{0:" + format + "}", value);
               }
               else if (value is decimal || value is Decimal || value is double || value is Double || value is float || value is float)
               {
                    return string.Format("{0:" + format + "}", value);
               }
               else if (value is bool || value is Boolean)
               {
                    if ((bool)value)
                    {
                         return "1";
                    }
                    else
                    {
                         return "0";
                    }
               }
               else
               {
                    return value.ToString();
               }
          }
          /// <summary>
          /// Default display text when no format is given.
          /// </summary>
          public static string Format(object value)
          {
               if (value == null || value == System.DBNull.Value)
               {
                    return "<null>";
               }
               if (value is string)
               {
                    return (string)value;
               }
               if (value is System.DateTime)
               {
                    System.DateTime dt = (System.DateTime)value;
                    // A DateTime whose hours, minutes and seconds are all zero is shown as a date
                    // only; milliseconds are not checked, so a value 250 ms after midnight still
                    // prints as yyyy-MM-dd. Any other time prints to the second with a space
                    // before the time.
                    if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                    {
                         return string.Format("{0:yyyy-MM-dd}", value);
                    }
                    return string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
               }
               else if (value is System.DateTimeOffset)
               {
                    System.DateTimeOffset dt = (System.DateTimeOffset)value;
                    // The same rule for DateTimeOffset, judged on its own clock time; the offset
                    // itself is not printed.
                    if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                    {
                         return string.Format("{0:yyyy-MM-dd}", value);
                    }
                    return string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
               }
               else if (value is int || value is short || value is Int32)
               {
                    return value.ToString();
               }
               else if (value is decimal || value is Decimal || value is double || value is Double || value is float || value is float)
               {
                    // "0.##########" keeps up to ten decimals, rounds beyond that and drops
                    // trailing zeros, e.g. decimal 12.50 gives 12.5, double 1/3 gives 0.3333333333
                    // and 7.0 gives 7. The format has no group separator, so any comma is the
                    // culture's decimal mark and becomes a dot.
                    string val = string.Format("{0:0.##########}", value);
                    if (val.Contains(","))
                    {
                         val = val.Replace(",", ".");
                    }
                    return val;
               }
               else if (value is bool || value is Boolean)
               {
                    // bool is written as 1 or 0, as in Format(format, value), so both overloads
                    // agree for bit values.
                    if ((bool)value)
                    {
                         return "1";
                    }
                    else
                    {
                         return "0";
                    }
               }
               else
               {
                    return value.ToString();
               }
          }
          /// <summary>
          /// These helpers call Encoding and Convert directly and throw on null input.
          /// Encoding.ASCII turns characters outside 0 to 127 into '?' in either direction, and
          /// UTF32 uses four little-endian bytes per character with no byte order mark.
          /// </summary>
          public static string ByteArrayToUTF8(byte[] buf)
          {
               return Encoding.UTF8.GetString(buf);
          }
          public static string ByteArrayToUTF32(byte[] buf)
          {
               return Encoding.UTF32.GetString(buf);
          }
          public static string ByteArrayToASCII(byte[] buf)
          {
               return Encoding.ASCII.GetString(buf);
          }
          public static byte[] ByteArrayFromUTF8(string buf)
          {
               return Encoding.UTF8.GetBytes(buf);
          }
          public static byte[] ByteArrayFromUTF32(string buf)
          {
               return Encoding.UTF32.GetBytes(buf);
          }
          public static byte[] ByteArrayFromASCII(string buf)
          {
               return Encoding.ASCII.GetBytes(buf);
          }
          /// <summary>
          /// Encodes the whole array; buf must not be null because its Length is read first.
          /// </summary>
          public static string ByteArrayToBase64(byte[] buf)
          {
               return Convert.ToBase64String(buf, 0, buf.Length);
          }
          public static byte[] ByteArrayFromBase64(string buf)
          {
               // Throws FormatException when the text is not valid Base64.
               return Convert.FromBase64String(buf);
          }
          public static string[] ParseCSVLine(string csvLineBuffer)
          {
               return ParseCSVLine(csvLineBuffer, ",");
          }
          /// <summary>
          /// Splits one line with Strings.DelimitedCSVList. Only the first character of charSep is
          /// used, e.g. ";|" splits on ';', and a null or empty charSep falls back to a comma. A
          /// null or empty line returns null rather than an empty array, so callers must test for
          /// null.
          /// </summary>
          public static string[] ParseCSVLine(string csvLineBuffer, string charSep)
          {
               string[] varData = null;
               if (csvLineBuffer == null || csvLineBuffer.Length == 0) 
               {
                    return varData;
               }
               char charComma = ',';
               if (charSep != null && charSep.Length > 0)
               {
                    charComma = charSep[0];
               }
               varData = Strings.DelimitedCSVList(csvLineBuffer, charComma);
               return varData;
          }

          /// <summary>
          /// Builds one CSV field. null and DBNull give an empty unquoted field while an empty
          /// string gives "", so the two stay distinguishable. Dates go through
          /// Strings.FormatObjectDate and other types through Strings.FormatObject, with no quotes
          /// added.
          /// </summary>
          public static string CsvObject(object value, string fileDelimiter)
          {
               if (value == null || value == (object)System.DBNull.Value)
               {
                    return "";
               }
               if (value is string)
               {
                    // Embedded quotes are represented by two quotes and quotes found in a string sohuld be literal quotes - ""
                    // We need to replace double quotes with two double quotes for CSV file keep the two quotes as is. 

                    string s = value.ToString();
                    if (s.Length == 0)
                    {
                         return "\"\"";
                    }
                    // Order matters: quotes are doubled first, then backslashes, and only then are
                    // tab, line feed and carriage return turned into \t, \n and \r, so the
                    // backslashes those escapes add are not doubled again. Example: a\b"c followed
                    // by a line feed becomes "a\\b""c\n".
                    if (s.Contains("\""))
                    {
                         s = s.Replace("\"", "\"\"");
                    }
                    if (s.Contains("\\"))
                    {
                         s = s.Replace("\\", "\\\\");
                    }
                    // Tabs are escaped only when the file is tab-delimited; with any other
                    // delimiter they stay literal inside the quotes.
                    if (fileDelimiter == "\t")
                    {
                         if (s.Contains(fileDelimiter))
                         {
                              s = s.Replace("\t", "\\t");
                         }
                    }
                    if (s.Contains("\n"))
                    {
                         s = s.Replace("\n", "\\n");
                    }
                    if (s.Contains("\r"))
                    {
                         s = s.Replace("\r", "\\r");
                    }
                    return "\"" + s + "\"";
               }
               else if (value is DateTime)
               {
                    DateTime date = (DateTime)value;
                    return Strings.FormatObjectDate(date, false, false);
               }
               else
               {
                    return Strings.FormatObject(value);
               }
          }
          public static string[][] ParseCSV(string csvFileContents, string fileDelimiter)
          {
               return ParseCSV(csvFileContents, fileDelimiter, "");
          }

          /// <summary>
          /// Reads the whole text as delimited records with TextFieldParser, one string[] per
          /// record; it handles quoted fields, doubled quotes and line breaks inside quotes. Null
          /// or empty text gives an empty array rather than null, unlike ParseCSVLine.
          /// TextFieldParser skips blank lines, and a malformed line throws MalformedLineException
          /// out of this method.
          /// </summary>
          public static string[][] ParseCSV(string csvFileContents, string fileDelimiter, string fileComments)
          {
               List<string[]> varData = new List<string[]>();
               if (csvFileContents == null || csvFileContents.Length == 0)
               {
                    return varData.ToArray();
               }
               StringReader SR = new StringReader(csvFileContents);
               if (fileComments == null) 
               {
                    fileComments = "";
               }
               using (Microsoft.VisualBasic.FileIO.TextFieldParser MyReader = new Microsoft.VisualBasic.FileIO.TextFieldParser(SR))
               {
                    MyReader.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                    // The full fileDelimiter string is the delimiter, so multi-character
                    // delimiters work here, unlike in ParseCSVLine; null or empty means a comma.
                    if (fileDelimiter == null || fileDelimiter == "")
                    {
                         fileDelimiter = ",";
                    }
                    MyReader.SetDelimiters(fileDelimiter);
                    if (fileComments.Length > 0)
                    {
                         // TextFieldParser rejects comment tokens that contain white space, and
                         // the empty catch then lets parsing go on with no comment lines. Lines
                         // beginning with an accepted token are skipped.
                         try
                         {
                              MyReader.CommentTokens = new string[] { fileComments };
                         }
                         catch
                         {
                         }
                    }
                    // Keeps the spaces around unquoted fields exactly as written.
                    MyReader.TrimWhiteSpace = false;
                    while (!MyReader.EndOfData)
                    {
                         varData.Add(MyReader.ReadFields());
                    }
               }
               return varData.ToArray();
          }

          /// <summary>
          /// Treats each of the 32 hex digits in the Guid's hyphenated text as a flag. position
          /// counts digits from 0 with the hyphens left out, and the four checks below add one for
          /// each hyphen passed. Writing '0' means state true and '1' means false, matching
          /// FlagGuidGet, which reads '0' as true. Any failure, including a position past the last
          /// digit, returns value unchanged.
          /// </summary>
          public static Guid FlagGuidSet(Guid value, int position, bool state)
          {
               // Unused bits of a GUID (xxxxxxxx-yyyy-zzzz-0000-000000000000)  can be used to flag as various booleans
               // Example: appFlags1 = Guid.NewGuid();
               // Example: appFlags2 = Guid.NewGuid();

               try
               {
                    if (position < 0 || position > "00000000-0000-0000-0000-000000000000".Length)
                    {
                         return value;
                    }

                    System.Text.StringBuilder bit = new System.Text.StringBuilder(value.ToString());
                    // Digit positions map onto indexes of the 36-character text as 0 to 7
                    // unchanged, 8 to 9, 12 to 14, 16 to 19, 20 to 24 and 31 to 35. Each check
                    // tests the already shifted value, so its cut-off includes the hyphens passed
                    // so far.
                    if (position >= "00000000".Length)
                    {
                         position = position + 1;
                    }
                    if (position > "000000000000".Length)
                    {
                         position = position + 1;
                    }
                    if (position > "00000000000000000".Length)
                    {
                         position = position + 1;
                    }
                    if (position > "0000000000000000000000".Length)
                    {
                         position = position + 1;
                    }

                    // Overwriting the digit with a plain hex character keeps the text a valid
                    // Guid, so the constructor below accepts it.
                    if (state == true)
                    {
                         bit[position] = '0';
                    }
                    else
                    {
                         bit[position] = '1';
                    }
                    return new Guid(bit.ToString());
               }
               catch
               {
                    return value;
               }
          }
          /// <summary>
          /// Uses the same position mapping as FlagGuidSet. Out-of-range positions and any failure
          /// return true, the same answer as a flag set to true.
          /// </summary>
          public static bool FlagGuidGet(Guid value, int position)
          {
               // Unused bits of a GUID (xxxxxxxx-yyyy-zzzz-0000-000000000000)  can be used to flag as various booleans
               // true = OFF less Typing = SYSTEM OFF
               try
               {
                    if (position < 0 || position > "00000000-0000-0000-0000-000000000000".Length)
                    {
                         return true;
                    }

                    System.Text.StringBuilder bit = new System.Text.StringBuilder(value.ToString());
                    if (position >= "00000000".Length)
                    {
                         position = position + 1;
                    }
                    if (position > "000000000000".Length)
                    {
                         position = position + 1;
                    }
                    if (position > "00000000000000000".Length)
                    {
                         position = position + 1;
                    }
                    if (position > "0000000000000000000000".Length)
                    {
                         position = position + 1;
                    }

                    // Any digit other than '0', including '1' and the other hex digits of a random
                    // Guid, reads as false.
                    if (bit[position] == '0')
                    {
                         return true;
                    }
                    else
                    {
                         return false;
                    }
               }
               catch
               {
                    return true;
               }
          }

          /// <summary>
          /// Replaces the REST root address inside targetUrl with the {_System.Rest.URL}
          /// placeholder, and UrlRestAdjustFromRoot puts a root back. Blank text gives "". A URL
          /// without "Rest/" after its first character (the search is case-sensitive) is returned
          /// unchanged. targetUrl must not be null, and rootUrl must not be null once that marker
          /// is found.
          /// </summary>
          public static string UrlRestAdjustToRoot(string rootUrl, string targetUrl)
          {
               // Input targetUrl + "/"     example : "http://localhost/Rest/"
               // Input targetUrl + "/abcd" example : "http://localhost/Rest/System.CacheFlush"
               // return "{_System.Rest.URL}/" or "{_System.Rest.URL}/abcd"
               if (targetUrl.Trim().Length == 0)
               {
                    return "";
               }
               int i = targetUrl.IndexOf("Rest/");
               if (i <= 0)
               {
                    return targetUrl;
               }
               // rootUrl is looked for without regard to letter case; when it is present, the
               // occurrences that match it in exact case are replaced by the placeholder after
               // trimming.
               if (targetUrl.ToLower().Contains(rootUrl.ToLower()) == false)
               {
                    // A localhost address on any port that does not contain rootUrl still gets the
                    // placeholder: the root is rebuilt from targetUrl itself, as the part
                    // Strings.MidZ takes before "Rest/" plus "Rest/". URLs on other hosts stay
                    // unchanged.
                    if (targetUrl.ToLower().Contains("://localhost/") || targetUrl.ToLower().Contains("://localhost:"))
                    {
                         string rootUrlReal = Strings.MidZ(targetUrl, 0, i) + "Rest/";
                         targetUrl = targetUrl.Trim().Replace(rootUrlReal, "{_System.Rest.URL}");
                         return targetUrl;
                    }
                    else
                    {
                         return targetUrl;
                    }
               }
               else
               {
                    targetUrl = targetUrl.Trim().Replace(rootUrl, "{_System.Rest.URL}");
                    return targetUrl;
               }
          }

          /// <summary>
          /// Removes a parameter from a URL string.
          /// </summary>
          /// <param name="url">The URL containing the parameter to be removed.</param>
          /// <param name="paramName">The name of the parameter to be removed.</param>
          /// <returns>The URL with the parameter removed.</returns>
          public static string UrlParamRemove(string url, string paramName)
          {
               if (string.IsNullOrEmpty(url))
               {
                    return "";
               }
               // A quick exit; this test also matches longer names ending in paramName, such as
               // xid= for id, and the FindBlock searches then decide.
               if (url.Contains(paramName + "=") == false)
               {
                    return url;
               }
               // Appending "&" gives the last parameter the same closing delimiter as the others,
               // so FindBlock can find its end.
               string browserURL = url + "&";
               string searchLocationStart;
               string unwantedVar;
               // The "&name=" form is tried before "?name=", so a later occurrence written with &
               // is preferred over a first one written with ?. If neither matches, url is returned
               // without the appended "&".
               if (Strings.FindBlock("&" + paramName + "=", "&", ref browserURL, out searchLocationStart, out unwantedVar))
               {
                    url = browserURL.Replace(searchLocationStart, "");
               }
               else if (Strings.FindBlock("?" + paramName + "=", "&", ref browserURL, out searchLocationStart, out unwantedVar))
               {
                    url = browserURL.Replace(searchLocationStart, "");
               }
               return url;
          }
          /// <summary>
          /// Returns the value of a parameter from a URL string.
          /// </summary>
          /// <param name="url">The URL containing the parameter.</param>
          /// <param name="paramName">The name of the parameter.</param>
          /// <param name="defaultValue">The default value to return if the parameter is not found or the URL is null or empty.</param>
          /// <returns>The value of the parameter, or the default value if the parameter is not found or the URL is null or empty.</returns>
          public static string UrlParamGetValue(string url, string paramName, string defaultValue)
          {
               if (string.IsNullOrEmpty(url))
               {
                    return defaultValue;
               }
               if (url.Contains(paramName + "=") == false)
               {
                    return defaultValue;
               }
               // Same trailing "&" as in UrlParamRemove; the value returned is the foundVal
               // FindBlock reports, passed on as is.
               string browserURL = url + "&";
               string searchLocationStart;
               string foundVal;

               // As in UrlParamRemove, "&name=" is tried before "?name=", so a later occurrence
               // wins over the first one.
               bool tp = Strings.FindBlock("&" + paramName + "=", "&", ref browserURL, out searchLocationStart, out foundVal);
               if (tp == true)
               {
                    return foundVal;
               }

               tp = Strings.FindBlock("?" + paramName + "=", "&", ref browserURL, out searchLocationStart, out foundVal);
               if (tp == true)
               {
                    return foundVal;
               }
               return defaultValue;
          }


          /// <summary>
          /// Reverses UrlRestAdjustToRoot: every placeholder occurrence becomes rootUrl and the
          /// text is trimmed. Blank text gives "", and text without the placeholder comes back as
          /// it came, untrimmed.
          /// </summary>
          public static string UrlRestAdjustFromRoot(string rootUrl, string targetUrl)
          {
               // input url "{_System.Rest.URL}/System.CacheFlush" or "{_System.Rest.URL}/"
               if (targetUrl.Trim().Length == 0)
               {
                    return "";
               }
               if (targetUrl.Contains("{_System.Rest.URL}") == false)
               {
                    return targetUrl;
               }
               targetUrl = targetUrl.Trim().Replace("{_System.Rest.URL}", rootUrl);
               return targetUrl;
          }

          /// <summary>
          /// Draws a small chart over a vertical gradient from color1 at the top to color2 at the
          /// bottom. Values are used as pixel y coordinates without scaling, so the caller must map
          /// them into 0 to height, with smaller values drawing higher. sType "bar" in any case
          /// gives bars; otherwise consecutive values are joined by lines, and if sType contains
          /// "fill" (case-sensitive) the area under each segment is filled in lineColor. lineCenter
          /// is a y coordinate used both as the bar baseline and for the optional horizontal line.
          /// </summary>
          public static System.Drawing.Bitmap ImageSparkline(List<int> valueList, int lineBox, System.Drawing.Color lineBoxColor, int lineCenter, System.Drawing.Color lineCenterColor, int lineWidth, System.Drawing.Color lineColor, System.Drawing.Color color1, System.Drawing.Color color2, System.Drawing.Color colorValNeg, int width, int height, string sType)
          {
               //lineCenter = -77 does not show a center line

               System.Drawing.Bitmap objBitmap = new System.Drawing.Bitmap(width, height);
               System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(objBitmap);
               System.Drawing.Drawing2D.LinearGradientMode objlgm;
               objlgm = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
               System.Drawing.Drawing2D.LinearGradientBrush objlgb;
               objlgb = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, height), color1, color2, objlgm);
               g.FillRectangle(objlgb, new System.Drawing.Rectangle(0, 0, width, height));

               System.Drawing.Pen pen = new System.Drawing.Pen(lineColor, lineWidth);

               System.Drawing.Drawing2D.LinearGradientBrush objlgb2;
               objlgb2 = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, height), lineColor, lineColor, objlgm);

               System.Drawing.Drawing2D.LinearGradientBrush objlgb3;
               objlgb3 = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, height), colorValNeg, colorValNeg, objlgm);

               // The box is only the left and bottom edges, drawn with a pen lineBox pixels thick.
               if (lineBox > 0)
               {
                    System.Drawing.Pen penev1 = new System.Drawing.Pen(lineBoxColor, lineBox);
                    g.DrawLine(penev1, 0, 0, 0, height);
                    g.DrawLine(penev1, 0, height - 1, width, height - 1);
               }
               if (sType.Equals("bar", System.StringComparison.OrdinalIgnoreCase))
               {
                    float stepSize = 2;
                    if (valueList.Count > 1)
                    {
                         // Each value gets width / Count pixels, e.g. width 100 with 10 values
                         // gives steps of 10 and, with lineWidth 1, bars 8 wide starting at x 1,
                         // 11, 21 and so on. A single value gets nearly the whole width.
                         stepSize = (float)width / valueList.Count;
                    }
                    else
                    {
                         stepSize = width - lineWidth * 2;
                    }
                    // More values than pixels would give a step under 1, so it becomes 2; bars
                    // then advance 2 pixels and those past width fall outside the bitmap.
                    if (stepSize < 1)
                    {
                         stepSize = 2;
                    }
                    float xCurrent = 0;
                    for (int i = 0; i < valueList.Count; i++)
                    {
                         float barSize = stepSize - lineWidth * 2;
                         if (barSize < 1)
                         {
                              barSize = 1;
                         }
                         float barTop = 0;
                         float val = valueList[i];
                         float barLeft = xCurrent + lineWidth;
                         float barHeight = 0;
                         // Values at or above the baseline on screen (val <= lineCenter) fill
                         // upward to lineCenter in lineColor; lower ones fill downward from it in
                         // colorValNeg. Example with lineCenter 10: val 4 gives a bar from y 4 to
                         // 10, val 15 a bar from y 10 to 15.
                         if (val <= lineCenter)
                         {
                              barHeight = lineCenter - val;
                              barTop = lineCenter - barHeight;
                              g.FillRectangle(objlgb2, barLeft, barTop, barSize, barHeight);
                         }
                         else
                         {
                              barHeight = val - lineCenter;
                              barTop = lineCenter;
                              g.FillRectangle(objlgb3, barLeft, barTop, barSize, barHeight);
                         }
                         xCurrent = xCurrent + stepSize;
                    }
               }
               else if (valueList.Count > 1)
               {
                    // Count - 1 segments span the full width, so the first point is at x 0 and the
                    // last at x width; e.g. width 100 and 5 values gives steps of 25.
                    float step = (float)width / (valueList.Count - 1);
                    float xCurrent = 0;
                    for (int i = 0; i < valueList.Count - 1; i++)
                    {
                         float ptAY = valueList[i];
                         float ptBY = valueList[i + 1];
                         float ptAX = xCurrent;
                         float ptBX = xCurrent + step;
                         xCurrent = xCurrent + step;
                         g.DrawLine(pen, ptAX, ptAY, ptBX, ptBY);

                         // Each fill region runs down from the segment to the bottom edge between
                         // ptAX and ptBX.
                         if (sType.Contains("fill"))
                         {
                              System.Drawing.Drawing2D.GraphicsPath objGP = new System.Drawing.Drawing2D.GraphicsPath();
                              // The four lines close a trapezoid from one segment down to the
                              // bottom edge, which is then filled as a region.
                              objGP.AddLine(ptAX, ptAY, ptBX, ptBY);
                              objGP.AddLine(ptBX, ptBY, ptBX, height);
                              objGP.AddLine(ptBX, height, ptAX, height);
                              objGP.AddLine(ptAX, height, ptAX, ptAY);

                              System.Drawing.Region objRegion = new System.Drawing.Region(objGP);
                              g.FillRegion(objlgb2, objRegion);
                         }
                    }
               }
               else if (valueList.Count == 1)
               {
                    // draw single vertical bar
                    for (int i = 0; i < valueList.Count; i++)
                    {
                         // A single value in line mode becomes a 2-pixel vertical tick at the
                         // horizontal centre, width / 2 with integer division. An empty list draws
                         // no data in any mode.
                         float ptAY = valueList[i] - 1;
                         float ptBY = valueList[i] + 1;
                         float ptAX = width / 2;
                         float ptBX = width / 2;
                         g.DrawLine(pen, ptAX, ptAY, ptBX, ptBY);
                    }
               }
               // The centre line is skipped for the marker value -77 and when it would sit on or
               // outside the top or bottom pixel row; it is drawn last, so it lies over the bars
               // and lines.
               if (lineCenter != -77 && lineCenter > 1 && lineCenter < height - 1)
               {
                    System.Drawing.Pen penev2 = new System.Drawing.Pen(lineCenterColor, 1);
                    g.DrawLine(penev2, 0, lineCenter, width, lineCenter);
               }

               g.Flush();
               return objBitmap;
          }
          /// <summary>
          /// Draws a gradient strip from color1 to color2 with either a solid bar or an arrow in
          /// color0 at barLength, plus an optional label. barLength and barZero are pixel positions
          /// along the strip; a barZero of -1 means the bar starts at an edge, otherwise the bar
          /// runs between barZero and the value. barMargin insets the bar on both sides across the
          /// strip. label must not be null, since its Length is read.
          /// </summary>
          public static System.Drawing.Bitmap ImageGradient(System.Drawing.Color color0, System.Drawing.Color color1, System.Drawing.Color color2, int barLength, int barZero, int barMargin, int width, int height, bool vertical, bool reverse, bool arrow, int labelMaxSize, string label)
          {
               System.Drawing.Bitmap objBitmap = null;
               System.Drawing.Graphics g = null;
               // barZero is pixel width where we want the bar to start increasing - or above this pixel we decrease the bar
               if (labelMaxSize != 0)
               {
                    // labelMaxSize = 3 means make i array 3 larger than width, start 3 in 
                    int adjWidth = width;
                    int adjHeight = height;
                    // A nonzero labelMaxSize enlarges the bitmap to leave room for the label:
                    // horizontally by labelMaxSize pixels to the right, vertically by the smaller
                    // of width and 20 pixels below. The strip and bar still use the original width
                    // and height, so the extra area keeps the plain white background, or a
                    // transparent one when color1 is Transparent.
                    if (!vertical)
                    {
                         adjWidth = width + labelMaxSize;
                    }
                    else
                    {
                         if (width > 20)
                         {
                              adjHeight = height + 20;
                         }
                         else
                         {
                              adjHeight = height + width;
                         }
                    }
                    objBitmap = new System.Drawing.Bitmap(adjWidth, adjHeight);
                    g = System.Drawing.Graphics.FromImage(objBitmap);
                    System.Drawing.Color oColor = System.Drawing.Color.White;
                    if (color1 == System.Drawing.Color.Transparent)
                    {
                         oColor = System.Drawing.Color.Transparent;
                    }
                    System.Drawing.Drawing2D.LinearGradientBrush objlgb1;
                    objlgb1 = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, adjWidth, adjHeight), oColor, oColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                    g.FillRectangle(objlgb1, new System.Drawing.Rectangle(0, 0, adjWidth, adjHeight));
               }
               else
               {
                    objBitmap = new System.Drawing.Bitmap(width, height);
                    g = System.Drawing.Graphics.FromImage(objBitmap);
               }
               // An arrow takes half the thickness: the strip is painted in the first half and the
               // arrow below or to the right of it in the second half, inside the original size.
               if (arrow)
               {
                    if (vertical == false)
                    {
                         height = height / 2;
                    }
                    else
                    {
                         width = width / 2;
                    }
               }
               // Sizes under 1, which halving a 1-pixel side can produce, fall back to 10.
               if (width < 1)
               {
                    width = 10;
               }
               if (height < 1)
               {
                    height = 10;
               }
               System.Drawing.Drawing2D.LinearGradientMode objlgm;
               objlgm = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
               if (!vertical)
               {
                    objlgm = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
               }
               System.Drawing.Drawing2D.LinearGradientBrush objlgb2;
               objlgb2 = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, height), color1, color2, objlgm);
               g.FillRectangle(objlgb2, new System.Drawing.Rectangle(0, 0, width, height));
               System.Drawing.Drawing2D.LinearGradientBrush objlgb3;
               objlgb3 = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, height), color0, color0, objlgm);
               if (arrow)
               {
                    System.Drawing.Pen pen = new System.Drawing.Pen(color0, 1);
                    System.Drawing.Drawing2D.GraphicsPath objGP = new System.Drawing.Drawing2D.GraphicsPath();
                    //     1
                    //  2     4
                    //     3
                    if (!vertical)
                    {
                         // Horizontal arrow: a triangle with its point at (barLength, height - 3)
                         // just inside the strip and a 16-pixel base along the bottom edge.
                         // Example: width 200, height 20, barLength 50 gives a strip 10 high, a
                         // base from (42, 20) to (58, 20) and the point at (50, 7).
                         int pt1 = barLength;
                         int pt2 = pt1 - 8;
                         int pt4 = barLength + 8;
                         int pt3 = height - 3;
                         int arrowVertPt = height * 2;

                         // left slanting part of arrow
                         g.DrawLine(pen, pt2, arrowVertPt, pt4, arrowVertPt);
                         objGP.AddLine(pt2, arrowVertPt, pt4, arrowVertPt);

                         // right slanting part of arrow
                         g.DrawLine(pen, pt4, arrowVertPt, pt1, pt3);
                         objGP.AddLine(pt4, arrowVertPt, pt1, pt3);

                         // bottom end part of arrow
                         g.DrawLine(pen, pt1, pt3, pt2, arrowVertPt);
                         objGP.AddLine(pt1, pt3, pt2, arrowVertPt);

                         System.Drawing.Region clip = new System.Drawing.Region(objGP);
                         g.FillRegion(objlgb3, clip);
                    }
                    else
                    {
                         // Vertical arrow: the point sits at (width - 3, height - barLength), so
                         // barLength counts up from the bottom, and the base lies on the right
                         // edge. With barZero set, the point moves to 2 × barZero − barLength,
                         // e.g. barZero 50 and barLength 70 give 30, where the vertical bar ends
                         // in that case.
                         int pt1 = height - barLength;
                         int pt2 = pt1 - 8;
                         int pt4 = pt1 + 8;
                         int pt3 = width - 3;
                         int arrowVertPt = width * 2 - 1;
                         if (barZero != -1)
                         {
                              // flip the arrow end part up instead of down
                              pt1 = barZero - (barLength - barZero);
                              pt2 = pt1 - 8;
                              pt4 = pt1 + 8;
                         }

                         // top slanting part of arrow
                         g.DrawLine(pen, arrowVertPt, pt2, pt3, pt1);
                         objGP.AddLine(arrowVertPt, pt2, pt3, pt1);

                         // bottom slanting part of arrow
                         g.DrawLine(pen, pt3, pt1, arrowVertPt, pt4);
                         objGP.AddLine(pt3, pt1, arrowVertPt, pt4);

                         // end part of arrow
                         g.DrawLine(pen, arrowVertPt, pt4, arrowVertPt, pt2);
                         objGP.AddLine(arrowVertPt, pt4, arrowVertPt, pt2);

                         System.Drawing.Region clip = new System.Drawing.Region(objGP);
                         g.FillRegion(objlgb3, clip);
                    }
               }
               else
               {
                    if (vertical)
                    {
                         if (reverse)
                         {
                              // reverse top down
                              if (barZero != -1)
                              {
                                   // Vertical, reverse: the bar hangs barLength pixels from the
                                   // top; with barZero it starts at y barZero and is barZero −
                                   // barLength high, which gives a visible bar when barLength is
                                   // below barZero.
                                   g.FillRectangle(objlgb3, new System.Drawing.Rectangle(barMargin, barZero, width - barMargin * 2, barZero - barLength));
                              }
                              else
                              {
                                   g.FillRectangle(objlgb3, new System.Drawing.Rectangle(barMargin, 0, width - barMargin * 2, barLength));
                              }
                         }
                         else
                         {
                              // paint bottom up
                              if (barZero != -1)
                              {
                                   // Vertical, bottom up: with barZero 50 and barLength 70 the bar
                                   // covers y 30 to 50, rising barLength − barZero pixels above
                                   // the zero line; without barZero it starts at height −
                                   // barLength and its height reaches past the bottom edge, where
                                   // it is clipped.
                                   g.FillRectangle(objlgb3, new System.Drawing.Rectangle(barMargin, barZero - (barLength - barZero), width - barMargin * 2, barLength - barZero));
                              }
                              else
                              {
                                   g.FillRectangle(objlgb3, new System.Drawing.Rectangle(barMargin, height - barLength, width - barMargin * 2, height));
                              }
                         }
                    }
                    else
                    {
                         if (reverse)
                         {
                              // paint left going right
                              if (barZero != -1)
                              {
                                   // Horizontal, reverse: with barZero the bar spans x barLength
                                   // to barZero; without it the bar starts barLength pixels in
                                   // from the right edge and its width reaches past that edge,
                                   // where it is clipped.
                                   g.FillRectangle(objlgb3, new System.Drawing.Rectangle(barLength, barMargin, barZero - barLength, height - barMargin * 2));
                              }
                              else
                              {
                                   g.FillRectangle(objlgb3, new System.Drawing.Rectangle(width - barLength, barMargin, width, height - barMargin * 2));
                              }
                         }
                         else
                         {
                              // paint right going left
                              if (barZero != -1)
                              {
                                   // Horizontal, normal: with barZero the bar spans x barZero to
                                   // barLength; without it, x 0 to barLength.
                                   g.FillRectangle(objlgb3, new System.Drawing.Rectangle(barZero, barMargin, barLength - barZero, height - barMargin * 2));
                              }
                              else
                              {
                                   g.FillRectangle(objlgb3, new System.Drawing.Rectangle(0, barMargin, barLength, height - barMargin * 2));
                              }
                         }
                    }
               }
               if (label.Length > 0)
               {
                    // The font size in pixels follows the strip thickness less the margin; arrows
                    // and vertical strips use 14, and anything at or below 4 becomes 11.
                    float fontSize = height - barMargin;
                    if (arrow)
                    {
                         fontSize = 14f;
                    }
                    if (vertical)
                    {
                         fontSize = 14;
                    }
                    if (fontSize <= 4)
                    {
                         fontSize = 11f;
                    }
                    string fontName = "Tahoma";
                    // ApplicationException: A Graphics object cannot be created from an image that has an indexed 
                    // pixel format.
                    // Resolved with g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                    System.Drawing.Font fnt;
                    fnt = new System.Drawing.Font(fontName, fontSize, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                    if (vertical)
                    {
                         // Vertical labels go just below the strip at y height, inside the extra
                         // rows added when labelMaxSize is set.
                         g.DrawString(label, fnt, new System.Drawing.SolidBrush(color0), -1, height);
                    }
                    else
                    {
                         // Horizontal labels start just after the bar end at barLength, or at
                         // barZero (0 when it is -1) in reverse mode; with an arrow they shift 4
                         // right and 3 down to sit beside it.
                         int topM = -1;
                         int leftM = 0;
                         if (arrow)
                         {
                              topM = 2;
                              leftM = 4;
                         }
                         if (reverse)
                         {
                              int leftLength = 0;
                              if (barZero != -1)
                              {
                                   leftLength = barZero;
                              }
                              g.DrawString(label, fnt, new System.Drawing.SolidBrush(color0), leftLength + leftM, topM);
                         }
                         else
                         {
                              g.DrawString(label, fnt, new System.Drawing.SolidBrush(color0), barLength + leftM, topM);
                         }
                    }
               }
               g.Flush();
               return objBitmap;
          }
          /// <summary>
          /// Draws a map-pin marker: a circle of diameter w with a 1-pixel border ring, a triangle
          /// down to the bottom centre, and pinLetter centred over the circle. Example for size 32:
          /// w = 32 / 5 * 4 = 24, x = 4, off = 6, the circle at (4, 0) 24 wide, the tip at (16, 32)
          /// and the triangle corners at (11, 16) and (21, 16). Size 24 gets a circle of 18 instead
          /// of 16.
          /// </summary>
          public static System.Drawing.Bitmap ImagePinMarker(System.Drawing.Color pinColor, System.Drawing.Color borderColor, System.Drawing.Color fColor, string pinLetter, int size = 32)
          {
               System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(size, size);
               bmp.MakeTransparent(System.Drawing.Color.Transparent);
               using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
               {
                    g.Clear(System.Drawing.Color.Transparent);
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    int w = size / 5 * 4;
                    if (size == 24)
                    {
                         w = 18;
                    }
                    int h = size;
                    int x = (size - w) / 2;
                    int off = size / 5;

                    // The border lines run one pixel outside the filled triangle (to x + off and x
                    // + w − off), so they show as its outline.
                    using (System.Drawing.Pen pen = new System.Drawing.Pen(borderColor))
                    {
                         g.DrawLine(pen, x + w / 2, size, x + off, size / 2);
                         g.DrawLine(pen, x + w / 2, size, x + w - off, size / 2);
                    }
                    g.FillEllipse(new System.Drawing.SolidBrush(borderColor), x, 0, w, w);
                    g.FillEllipse(new System.Drawing.SolidBrush(pinColor), x + 1, 1, w - 2, w - 2);
                    System.Drawing.Point[] rotatePoints =
                     {
                         new System.Drawing.Point(x + w / 2, size),
                         new System.Drawing.Point(x + off + 1, size / 2),
                         new System.Drawing.Point(x + w - (off + 1), size / 2)
                     };
                    g.FillPolygon(new System.Drawing.SolidBrush(pinColor), rotatePoints);

                    // The font size is size / 2 − 2 points, 14 for size 32; the text is centred by
                    // its measured width and sits 1 pixel below the top.
                    System.Drawing.Font f = new System.Drawing.Font("Arial", size/2-2, System.Drawing.FontStyle.Regular);
                    System.Drawing.SizeF s = g.MeasureString(pinLetter.ToString(), f);
                    System.Drawing.PointF cPoint = new System.Drawing.PointF(x+(w - s.Width) / 2f + 1f, 1f);
                    g.DrawString(pinLetter.ToString(), f, new System.Drawing.SolidBrush(fColor), cPoint);
               }
               // Every pure white pixel becomes transparent after drawing, including a white pin
               // or letter colour.
               bmp.MakeTransparent(System.Drawing.Color.White);
               return bmp;
          }



          /// <summary>
          /// Fills the bitmap with a gradient. Above 100 pixels high it ignores vertical and paints
          /// two vertical gradients: color1 to color2 over the top 24 rows, then color2 back to
          /// color1 from row 20 down, which paints over rows 20 to 23 and reaches past the bottom,
          /// where it is clipped. Smaller bitmaps get one gradient, vertical or horizontal as
          /// asked.
          /// </summary>
          public static System.Drawing.Bitmap ImageGradient(System.Drawing.Color color1, System.Drawing.Color color2, int width, int height, bool vertical)
          {
               System.Drawing.Bitmap objBitmap = new System.Drawing.Bitmap(width, height);
               System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(objBitmap);
               if (height > 100)
               {
                    System.Drawing.Drawing2D.LinearGradientBrush objlgb1;
                    objlgb1 = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, 24), color1, color2, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    System.Drawing.Drawing2D.LinearGradientBrush objlgb2;
                    objlgb2 = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 20, width, height), color2, color1, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    g.FillRectangle(objlgb1, new System.Drawing.Rectangle(0, 0, width, 24));
                    g.FillRectangle(objlgb2, new System.Drawing.Rectangle(0, 20, width, height));
               }
               else
               {
                    System.Drawing.Drawing2D.LinearGradientMode objlgm;
                    objlgm = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
                    if (!vertical)
                    {
                         objlgm = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                    }
                    System.Drawing.Drawing2D.LinearGradientBrush objlgb1;
                    objlgb1 = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, height), color1, color2, objlgm);
                    g.FillRectangle(objlgb1, new System.Drawing.Rectangle(0, 0, width, height));
               }
               g.Flush();
               return objBitmap;
          }
          /// <summary>
          /// For up to spacesBackCount passes, the last plain space is marked with "{_sp}" and then
          /// "{_sp} " is replaced by spaceTag, so that space becomes spaceTag. Passes move leftward
          /// as long as spaceTag holds no space, e.g. "a b c" with count 2 and spaceTag
          /// "&lt;br&gt;" gives "a&lt;br&gt;b&lt;br&gt;c". When no space is left the text is
          /// returned early.
          /// </summary>
          private static string _ImageTextWrap(string buffer, int spacesBackCount, string spaceTag)
          {
               string retStr = buffer;
               for (int n = 1; n <= spacesBackCount; n++)
               {
                    // ' Find last " "
                    int lastSpaceLocation = retStr.LastIndexOf(" ");
                    if (lastSpaceLocation < 0)
                    {
                         return retStr;
                    }
                    retStr = retStr.Insert(lastSpaceLocation, "{_sp}");
                    retStr = retStr.Replace("{_sp} ", spaceTag);
               }
               return retStr;
          }

     }
}
