/*
 * Renders text to a Bitmap and checks or converts loosely typed values, as part of the static Data
 * class. ImageText measures the text on a throwaway 1x1 bitmap, sizes the final image from those
 * measurements plus box, padding and pin options, then fills the background, draws the text and
 * makes the background transparent when asked. QuoteProtect doubles quote characters and can
 * enclose the result in quotes. The Is* predicates reject some shapes by their first and last
 * characters, then try a Convert call and treat any exception as "no", with fallbacks for '%',
 * "0x", "UTC" and serial dates. ValDateJavaScript and ValDateUnix turn a value into
 * JavaScript-ready date text.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;


namespace galrarix.Library
{
    public static partial class Data
    {
        // ImageText()
        // Purpose:     Used inplace of COM ImageApp with AddText
        // Parameters:  buffer in DB Column format (\r\n as line breaks)
        // Returns:     Bitmap with text displayed 
        public static Bitmap ImageText(string buffer, string fontName, float fontSize, bool fontBold, Color fColor, Color bColor,
          int rotate, int maxLengthInChars, bool pinMode, int padWidth, int borderWidth, Color borderColor, int boxWidth, int boxHeight, string align)
        {
            // The 1x1 bitmap only supplies a Graphics for MeasureString; it is replaced by a
            // bitmap of the final size once width and height are known.
            Bitmap bitmap = new Bitmap(1, 1);

            int width = 0;
            int height = 0;

            // Sizes of 1 point or less fall back to 10, so a fontSize of 0 or 0.5 draws at 10
            // points.
            if (fontSize <= 1f)
            {
                fontSize = 10f;
            }

            if (fontName.Length == 0)
            {
                fontName = "Arial";
            }

            Font font = new Font(fontName, fontSize);
            // The regular font is disposed before the bold one replaces it, so only one Font is
            // held at a time.
            if (fontBold)
            {
                font.Dispose();
                font = new Font(fontName, fontSize, FontStyle.Bold);
            }

            Graphics graphics = Graphics.FromImage(bitmap);
            // An empty buffer is measured and drawn as one space, so its size comes from one
            // character rather than from nothing.
            if (buffer.Length == 0)
            {
                buffer = " ";
            }
            // This width is taken before any wrapping; it stays in effect only when the text ends
            // up on a single line, since multi-line text is measured again per line below.
            width = (int)graphics.MeasureString(buffer, font).Width;
            // Wrapping happens only when a positive limit is set and the buffer is longer than it.
            // For example, a 40-character line with a limit of 20 is passed to WordWrap with
            // "\r\n" as the break, and a trailing "\r\n" is cut off with MidZ so no empty last
            // line is added.
            if (maxLengthInChars > 0)
            {
                if (buffer.Length > maxLengthInChars)
                {
                    buffer = Strings.WordWrap(buffer, maxLengthInChars, "\r\n");
                    if (buffer.EndsWith("\r\n"))
                    {
                        buffer = Strings.MidZ(buffer, 0, buffer.Length - 2);
                    }
                }
            }
            // Height is measured after wrapping so it covers every wrapped line.
            height = (int)graphics.MeasureString(buffer, font).Height;

            // Turning "\r\n" into "\n" gives one separator per line, so the Split below sees each
            // break once; a single trailing "\n" is then dropped so it does not count as an extra
            // line.
            buffer = buffer.Replace("\r\n", "\n"); // Clean out duplicates
            if (buffer.EndsWith("\n"))
            {
                buffer = Strings.ReplaceLast(buffer, "\n", "");
            }

            if (buffer.Contains("\n"))
            {
                int totalHeight = 0;
                int maxLineWidth = 0;
                foreach (string aLine in buffer.Split('\n'))
                {
                    string aLineCheck = aLine;
                    // An empty line is measured as "X" so it still adds one line of height.
                    if (aLineCheck == "")
                    {
                        aLineCheck = "X";
                    }
                    int aHeight = (int)graphics.MeasureString(aLineCheck, font).Height;
                    int aWidth = (int)graphics.MeasureString(aLineCheck, font).Width;
                    totalHeight = totalHeight + aHeight;
                    if (aWidth > maxLineWidth)
                    {
                        maxLineWidth = aWidth;
                    }
                }
                height = totalHeight;
                width = maxLineWidth;
            }
            // For 90 and 270 degrees the measured width and height of the whole buffer are
            // swapped, because the text runs vertically; this replaces the per-line figures above.
            // Any other rotate value draws unrotated.
            if (rotate == 90)
            {
                height = (int)graphics.MeasureString(buffer, font).Width;
                width = (int)graphics.MeasureString(buffer, font).Height;
            }
            else if (rotate == 270)
            {
                height = (int)graphics.MeasureString(buffer, font).Width;
                width = (int)graphics.MeasureString(buffer, font).Height;
            }

            // padX and padY are the offset of the text origin inside the bitmap.
            int padX = 0;
            int padY = 0;

            // With a box width the bitmap takes exactly that width and the text is centred unless
            // align starts with "left" (any case). A 200-wide box with 120-wide text gives padX
            // 40; text wider than the box would give a negative offset, so it is clamped to 0.
            if (boxWidth > 0)
            {
                if (align.StartsWith("left", StringComparison.OrdinalIgnoreCase))
                {
                    padX = 0;
                }
                else
                {
                    padX = (boxWidth - width) / 2;
                }

                if (padX < 0)
                {
                    padX = 0;
                }
                width = boxWidth;
            }
            // The same rule applies vertically, so an align starting with "left" also turns off
            // vertical centring.
            if (boxHeight > 0)
            {
                if (align.StartsWith("left", StringComparison.OrdinalIgnoreCase))
                {
                    padY = 0;
                }
                else
                {
                    padY = (boxHeight - height) / 2;
                }

                if (padY < 0)
                {
                    padY = 0;
                }
                height = boxHeight;
            }

            // padWidth moves the text in from the top-left edge and enlarges the image on both
            // sides: a width of 100 with padWidth 5 gives width2 110 and text starting at x 5.
            padX = padX + padWidth;
            padY = padY + padWidth;

            int height2 = height + (padWidth * 2);
            int width2 = width + (padWidth * 2);

            // In pin mode the pin is a third of the padded height, clamped to 6..20 pixels, and
            // that many rows are added below the box. A padded height of 45 gives pinSize 15 and
            // height2 60.
            int pinSize = 10;
            if (pinMode)
            {
                pinSize = height2 / 3;
                if (pinSize < 6)
                {
                    pinSize = 6;
                }
                else if (pinSize > 20)
                {
                    pinSize = 20;
                }
                height2 = height2 + pinSize;
            }

            // Constructing a Bitmap from the 1x1 one at the new Size gives an image of the final
            // dimensions; the measuring bitmap and its Graphics are disposed only after that, and
            // a new Graphics on the final bitmap is cleared to transparent.
            Bitmap measureBitmap = bitmap;
            bitmap = new Bitmap(bitmap, new Size(width2, height2));
            if (bColor == Color.Transparent)
            {
                bitmap.MakeTransparent(Color.Transparent);
            }

            graphics.Dispose();
            measureBitmap.Dispose();
            graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.Transparent);

            // The background defaults to transparent, but text whose R, G and B are all 255 gets
            // gray so it stays visible; any bColor other than Color.Transparent overrides both.
            Color useBackground = Color.Transparent;
            if (fColor.R.Equals((byte)255))
            {
                if (fColor.G.Equals((byte)255))
                {
                    if (fColor.B.Equals((byte)255))
                    {
                        useBackground = Color.Gray;
                    }
                }
            }
            if (bColor != Color.Transparent)
            {
                useBackground = bColor;
            }

            SolidBrush useBackBrush = new SolidBrush(useBackground);
            SolidBrush borderBrush = new SolidBrush(borderColor);
            SolidBrush textBrush = new SolidBrush(fColor);
            // A border is made by filling the whole area with the border colour and then an inner
            // rectangle inset by borderWidth with the background, leaving a frame borderWidth
            // wide. In pin mode both fills span height rows rather than height2, so the rows below
            // are left to the pin polygon.
            if (pinMode)
            {
                if (borderWidth > 0)
                {
                    graphics.FillRectangle(borderBrush, new Rectangle(0, 0, width2, height));
                    graphics.FillRectangle(useBackBrush, new Rectangle(borderWidth, borderWidth, width2 - (borderWidth * 2), height - (borderWidth * 2)));
                }
                else
                {
                    graphics.FillRectangle(useBackBrush, new Rectangle(0, 0, width2, height));
                }
            }
            else
            {
                if (borderWidth > 0)
                {
                    graphics.FillRectangle(borderBrush, new Rectangle(0, 0, width2, height2));
                    graphics.FillRectangle(useBackBrush, new Rectangle(borderWidth, borderWidth, width2 - (borderWidth * 2), height2 - (borderWidth * 2)));
                }
                else
                {
                    graphics.FillRectangle(useBackBrush, new Rectangle(0, 0, width2, height2));
                }
            }

            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // Single-bit grid-fit drawing turns off antialiasing, so text pixels are either the
            // text colour or untouched; no blended edge pixels are produced for the later
            // MakeTransparent of the background colour to miss.
            graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

            // For 90 degrees the origin moves to the bottom-left and the canvas turns -90 degrees,
            // so the text reads upward. For 270 no transform is used; the vertical StringFormat
            // draws the text top to bottom.
            if (rotate == 90)
            {
                graphics.TranslateTransform(0f, height);
                graphics.RotateTransform(-90.0f);
                graphics.DrawString(buffer, font, textBrush, padX, padY);
            }
            else if (rotate == 270)
            {
                StringFormat stringFormat = new StringFormat(StringFormatFlags.DirectionVertical);
                graphics.DrawString(buffer, font, textBrush, padX, padY, stringFormat);
                stringFormat.Dispose();
            }
            else
            {
                graphics.DrawString(buffer, font, textBrush, padX, padY);
            }

            // The pin is a triangle whose top edge lies on the last row of the box and whose tip
            // is at the bottom centre. With a bitmap 110 wide and pinSize 15: xCenter 55, pinWidth
            // 7, x1 49, x2 61, tip (55, height2).
            if (pinMode)
            {
                int xCenter = bitmap.Width / 2;

                int pinWidth = pinSize / 2;
                // Half the pin size sets the triangle's half-width, but never less than 5 pixels.
                if (pinWidth < 5)
                {
                    pinWidth = 5;
                }
                int x1 = xCenter - (pinWidth) + 1;
                int x2 = xCenter + (pinWidth) - 1;
                if (pinSize <= 6)
                {
                    if (x1 < 0)
                        x1 = 0;
                }
                // x2 is pulled back to the last column when it passes the right edge; x1 is
                // clamped to 0 only for the smallest pin size.
                if (x2 > bitmap.Width)
                {
                    x2 = bitmap.Width - 1;
                }

                // If both ends land on the same column the base is widened by one pixel on each
                // side so the triangle still has area.
                if (x1 == x2)
                {
                    x1 = x1 - 1;
                    x2 = x2 + 1;
                }

                // The fourth point repeats the first to close the outline; the pin is filled with
                // the background brush so it matches the box and has no border.
                Point[] np = { new Point(x1, height - 1), new Point(x2, height - 1), new Point(xCenter, height2), new Point(x1, height - 1) };
                graphics.FillPolygon(useBackBrush, np);
            }

            // Drawing is flushed before MakeTransparent so the colour replacement sees every
            // pixel; with a transparent bColor the chosen background, including the gray used for
            // white text, becomes transparent.
            graphics.Flush();
            if (bColor == Color.Transparent)
            {
                bitmap.MakeTransparent(useBackground);
            }

            // Brushes, font and Graphics are released here; the returned bitmap belongs to the
            // caller, who must dispose it.
            useBackBrush.Dispose();
            borderBrush.Dispose();
            textBrush.Dispose();
            font.Dispose();
            graphics.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Using single quote as escape char, Add another quote for each single quote in buffer
        /// </summary>
        /// <param name="buffer">String to escape</param>
        /// <returns>Returns escaped quote, good for SQL/JavaScript strings </returns>
        public static string QuoteProtect(this string buffer)
        {
            // Null becomes an empty string, and text without a single quote is returned unchanged.
            // Otherwise each ' is doubled, so O'Brien becomes O''Brien, with no enclosing quotes
            // added.
            if (buffer == null)
            {
                return "";
            }
            if (buffer.Length == 0)
            {
                return buffer;
            }
            if (!buffer.Contains("'"))
            {
                return buffer;
            }
            else
            {
                return buffer.Replace("'", "''");
            }
        }

        /// <summary>
        /// Escape string with specified quote char, and encloses string in quotes
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="quoteChar"></param>
        /// <returns></returns>
        public static string QuoteProtect(this string buffer, string quoteChar)
        {
            // Null or empty input gives just two quote characters. Otherwise every occurrence of
            // quoteChar is doubled and the result is enclosed: with quoteChar "\"" the text a"b
            // becomes "a""b". quoteChar must be non-empty for non-empty input, because Replace
            // throws on an empty old value.
            if (buffer == null || buffer.Length == 0)
            {
                return quoteChar + quoteChar;
            }
            if (!buffer.Contains(quoteChar))
            {
                return quoteChar + buffer + quoteChar;
            }
            else
            {
                return quoteChar + buffer.Replace(quoteChar, quoteChar + quoteChar) + quoteChar;
            }
        }

        public static string QuoteProtect(this string buffer, string quoteChar, bool encloseInQuotes)
        {
            // With encloseInQuotes true this matches the two-argument overload.
            if (encloseInQuotes)
            {
                if (buffer == null || buffer.Length == 0)
                {
                    return quoteChar + quoteChar;
                }
                if (!buffer.Contains(quoteChar))
                {
                    return quoteChar + buffer + quoteChar;
                }
                else
                {
                    return quoteChar + buffer.Replace(quoteChar, quoteChar + quoteChar) + quoteChar;
                }
            }
            else
            {
                // Without enclosing, null or empty gives "" and quote characters are only doubled,
                // as the single-argument overload does for the single quote.
                if (buffer == null || buffer.Length == 0)
                {
                    return "";
                }

                if (!buffer.Contains(quoteChar))
                {
                    return buffer;
                }
                else
                {
                    return buffer.Replace(quoteChar, quoteChar + quoteChar);
                }
            }
        }


        // IsGuid()
        // Purpose:     Determine if the passed parameter is a valid GUID/UUID
        // Parameters:  value in format: {8 char}-{4 char}-{4 char}-{4 char}-{12 char} or {36 char}
        public static bool IsGuid(this object value)
        {
            // Non-null values go through their ToString text, so a Guid value passes because its
            // default string is the 36-character hyphenated form.
            if (value == null)
                return false;
            return IsGuid(value.ToString());
        }

        public static bool IsGuid(this string value)
        {

            try
            {
                if (value == null)
                    return false;
                // Only 36-character text, or 38-character text in braces, reaches the Guid
                // constructor, so 32-digit unhyphenated text and other lengths are false. A
                // constructor FormatException is caught and also gives false.
                if (value.Length != 36)
                {
                    if (!(value.Length == 38 && value.StartsWith("{") && value.EndsWith("}")))
                    {
                        return false;
                    }
                }
                Guid g = new Guid(value);
                return true;
            }
            catch
                {
                    return false;
                }
        }

        public static bool IsNumeric(this object value)
        {
            try
            {
                if (value == null)
                    return false;

                // short, int, decimal, double and float return true at once; other types such as
                // long or byte are judged by their ToString text below.
                if (value is int)
                {
                    return true;
                }
                else  if (value is short)
                {
                        return true;
                }
                else  if (value is int)
                {
                    return true;
                }
                else  if (value is decimal)
                {
                    return  true;
                }
                else  if (value is double)
                {
                    return  true;
                }
                else  if (value is float)
                {
                        return true;
                }
                string tempCheck = value.ToString();
                if (tempCheck.Length <= 0)
                    return false;

                // The first-character test rejects letters and every character from 'A' upward, as
                // well as '<' and '$'; the last-character test rejects trailing letters, so "12px"
                // is false before any conversion.
                if (tempCheck[0] >= 'A')
                    return false;

                if (tempCheck[0] == '<')
                    return false;

                if (tempCheck[0] == '$')
                    return false;

                if (tempCheck[tempCheck.Length - 1] >= 'A')
                    return false;

                // A single character is numeric only if it is a digit 0-9.
                if (tempCheck.Length == 1)
                {
                    if (tempCheck[0] >= '0')
                    {
                        if (tempCheck[0] <= '9')
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return false;
                }

                // Text ending in "-", containing ':' as times do, or shaped like a hyphenated GUID
                // is rejected.
                if (tempCheck.EndsWith("-"))
                    return false;

                if (tempCheck.Contains(":"))
                {
                    return false;
                }
                if (tempCheck.Length == 36)
                {
                    if (tempCheck[8] == '-' && tempCheck[13] == '-')
                    {
                        return false;
                    }
                }
                // Text of 40 or more characters after trimming is rejected outright.
                if (tempCheck.Length >= 40)
                {
                    if (tempCheck.Trim().Length >= 40)
                    {
                        return false;
                    }
                }
                // Date-like text is rejected by position: a '-' or '/' at index 4 matches
                // "2021-03-04", and a '/' at index 2 matches "03/04/2021".
                if (tempCheck.Length >= 7)
                {
                    if (tempCheck[4] == '-' || tempCheck[4] == '/')
                    {
                        return false;
                    }
                }
                if (tempCheck.Length >= 7)
                {
                    if (tempCheck[2] == '/')
                    {
                        return false;
                    }
                }
                // Convert.ToDecimal parses with the current culture; if it throws, the catch
                // decides.
                Convert.ToDecimal(tempCheck);
                return true;
            }
            catch
            {
                // A failed value of at least two characters ending in '%' is tried again with
                // every '%' removed, so "15%" is numeric but "%" alone is not.
                if (value.ToString().Length >= 2)
                {
                    if (value.ToString().EndsWith("%") == true)
                    {
                        try
                        {
                            Convert.ToDecimal(value.ToString().Replace("%", ""));
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
        }

        public static bool IsDecimal(object value)
        {
            try
            {
                if (value == null)
                {
                    return false;
                }
                // Only decimal is accepted by type; other numbers are judged through their
                // ToString text, so a double 2.5 is tested as "2.5".
                if (value is decimal)
                {
                    return true;
                }

                string tempCheck = value.ToString();
                if (tempCheck.Length <= 0)
                    return false;

                // The same first and last character filters as IsNumeric apply, but the date, time
                // and GUID shape checks do not; those texts go straight to Convert.ToDecimal.
                if (tempCheck[0] >= 'A')
                    return false;

                if (tempCheck[0] == '<')
                    return false;

                if (tempCheck[tempCheck.Length - 1] >= 'A')
                    return false;

                Convert.ToDecimal(tempCheck);
                return true;
            }
            catch
            {
                if (value.ToString().Length >= 2)
                {
                    if (value.ToString().EndsWith("%") == true)
                    {
                        try
                        {
                            Convert.ToDecimal(value.ToString().Replace("%", ""));
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
        }

        public static bool IsDecimal(string value)
        {
            // The cast selects the object overload; without it the call would resolve to this
            // string overload again and recurse.
            if (value == null)
            {
                return false;
            }
            else
            {
                return IsDecimal((object)value);
            }
        }
        public static bool IsDecimal(string value, string cultureCode)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                // The cast selects the object overload that takes a culture code rather than this
                // string one.
                return IsDecimal((object)value, cultureCode);
            }
        }
        public static bool IsDecimal(object value, string cultureCode)
        {
            try
            {
                if (value == null)
                {
                    return false; 
                }
                // Apart from the culture attempt below, this follows the object-only IsDecimal,
                // including the rejection of text with '-' or '/' at index 4.
                if (value is decimal)
                {
                    return true;
                }

                string tempCheck = value.ToString();
                if (tempCheck.Length <= 0)
                    return false;

                if (tempCheck[0] >= 'A')
                    return false;

                if (tempCheck[0] == '<')
                    return false;

                if (tempCheck[tempCheck.Length - 1] >= 'A')
                    return false;

                if (tempCheck.Length >= 7)
                {
                    if (tempCheck[4] == '-' || tempCheck[4] == '/')
                    {
                        return false;
                    }
                }
                // The culture-specific conversion runs first, and a success returns true. On an
                // error, the invariant-free Convert.ToDecimal below, using the current culture,
                // decides the result.
                if (!(string.IsNullOrEmpty(cultureCode)))
                {
                    try
                    {
                        // The culture code first goes through CultureAdjust, so "de" becomes
                        // "de-DE" and "1.234,5" parses as 1234.5.
                        Convert.ToDecimal(tempCheck, new CultureInfo(Data.CultureAdjust(cultureCode)));
                        return true;
                    }
                    catch
                    {
                    }
                }

                Convert.ToDecimal(tempCheck);
                return true;
            }
            catch
            {
                // The '%' fallback converts with the current culture only, not with cultureCode.
                if (value.ToString().Length >= 2)
                {
                    if (value.ToString().EndsWith("%") == true)
                    {
                        try
                        {
                            Convert.ToDecimal(value.ToString().Replace("%", ""));
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
        }

        public static bool IsBoolean(object value)
        {
            try
            {
                if (value == null)
                {
                    return false;
                }
                if (value is bool)
                {
                    return true;
                }

                // Text is accepted only when Convert.ToBoolean parses it, which means "true" or
                // "false" in any case; "yes" and "1" give false.
                string tempCheck = value.ToString();
                if (tempCheck.Length <= 0)
                {
                    return false;
                }

                Convert.ToBoolean(tempCheck);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsYesNo(object value)
        {
            try
            {
                if (value == null)
                {
                    return false;
                }
                else if (value is bool)
                {
                    return true;
                }

                // This reports whether the value reads as a yes or no answer, not which one; the
                // text is trimmed and lower-cased first.
                string check = value.ToString().Trim().ToLower();
                if (check.Length <= 0)
                {
                    return false;
                }

                // The first character alone decides for these letters and digits, so any word
                // starting with y, s, j, t, n or f, and any text starting with 1 or 0 such as
                // "0.5", counts as an answer.
                string leftOne = Strings.MidZ(check, 0, 1);
                switch (leftOne)
                {
                    case "y":
                    case "s":
                    case "j":
                    case "t":
                    case "1":
                    case "n":
                    case "f":
                    case "0":
                    case "是":
                    case "不":
                        return true;
                }

                // Text not caught by the first character must match one of these whole words
                // exactly.
                if (check.Equals("-1"))
                {
                    return true;
                }
                if (check.Equals("はい"))
                {
                    return true;
                }
                if (check.Equals("いいえ"))
                {
                    return true;
                }
                if (check.Equals("oui"))
                {
                    return true;
                }
                if (check.Equals("o"))
                {
                    return true;
                }
                if (check.Equals("on"))
                {
                    return true;
                }
                if (check.Equals("off"))
                {
                    return true;
                }
                if (check.Equals("enabled"))
                {
                    return true;
                }
                if (check.Equals("disabled"))
                {
                    return false;
                }
                if (check.Equals("active"))
                {
                    return true;
                }
                if (check.Equals("да"))
                {
                    return true;
                }
                if (check.Equals("kyllä"))
                {
                    return true;
                }
                if (check.Equals("hет"))
                {
                    return true;
                }
                if (check.Equals("ei"))
                {
                    return true;
                }
                // Short text with '&' and ';' is HTML-decoded and compared again, so
                // entity-encoded answers are recognised.
                if (check.Length < 20)
                {
                    if (check.Contains("&"))
                    {
                        if (check.Contains(";"))
                        {
                            string htmlDecode = Strings.HtmlDecode(check);
                            if (htmlDecode.Equals("jå"))
                            {
                                return true;
                            }
                            if (htmlDecode.Equals("はい"))
                            {
                                return true;
                            }
                            if (htmlDecode.Equals("是"))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }

        }

        public static bool IsYes(object value)
        {
            try
            {
                if (value == null)
                {
                    return false;
                }
                else if (value is bool)
                {
                    // A bool is returned as it is.
                    return (bool)value;
                }
                else if (value is string)
                {
                    // Strings starting with Y or N (any case) decide at once, and markup starting
                    // with '<' is false; other strings fall through to the integer and word checks
                    // below.
                    if (value.ToString().Length == 0)
                    {
                        return false;
                    }
                    if (value.ToString().StartsWith("Y", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                    else if (value.ToString().StartsWith("N", StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                    else if (value.ToString().StartsWith("<"))
                    {
                        return false;
                    }
                }
                else if (value is int)
                {
                    // Numeric types are true for any non-zero value, so -1 and 0.5 both give true.
                    if ((int)value == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (value is int)
                {
                    if ((int)value == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (value is long)
                {
                    if ((long)value == 0L)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (value is decimal)
                {
                    if ((decimal)value == 0m)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (value is double)
                {
                    if ((double)value == 0.0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (value is byte)
                {
                    if ((byte)value == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                // Values not decided by type, such as "1" or "0" or a short, go through IsInteger
                // and then ValInt, with zero meaning false; "0" gives false and "1" gives true.
                if (IsInteger(value) == true)
                {
                    if (ValInt(value) == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                // Remaining text is compared lower-cased after trimming leading spaces: "Oui"
                // becomes "oui" and returns true.
                string tempCheck = value.ToString().TrimStart().ToLower();
                if (tempCheck.Length == 0)
                {
                    return false;
                }
                else if (tempCheck.StartsWith("y"))
                {
                    return true;
                }
                else if (tempCheck.StartsWith("s"))
                {
                    return true;
                }
                else if (tempCheck.Equals("o"))
                {
                    return true;
                }
                else if (tempCheck.Equals("oui"))
                {
                    return true;
                }
                else if (tempCheck.Equals("j"))
                {
                    return true;
                }
                else if (tempCheck.Equals("ja"))
                {
                    return true;
                }
                else if (tempCheck.Equals("jå"))
                {
                    return true;
                }
                else if (tempCheck.Equals("はい"))
                {
                    return true;
                }
                else if (tempCheck.Equals("是"))
                {
                    return true;
                }
                else if (tempCheck.StartsWith("t"))
                {
                    return true;
                }
                else if (tempCheck.StartsWith("1"))
                {
                    return true;
                }
                else if (tempCheck.StartsWith("-1"))
                {
                    return true;
                }
                else if (tempCheck.Equals("да"))
                {
                    return true;
                }
                else if (tempCheck.Equals("kyllä"))
                {
                    return true;
                }
                else if (tempCheck.Equals("hет"))
                {
                    return false;
                }
                else if (tempCheck.Equals("ei"))
                {
                    return false;
                }
                else if (tempCheck.Equals("on"))
                {
                    return true;
                }
                else if (tempCheck.Equals("off"))
                {
                    return false;
                }
                else if (tempCheck.Equals("enabled"))
                {
                    return true;
                }
                else if (tempCheck.Equals("disabled"))
                {
                    return false;
                }
                else if (tempCheck.Equals("active"))
                {
                    return true;
                }
                else if (tempCheck.Equals("false"))
                {
                    return false;
                }
                else if (tempCheck.Length < 20)
                {
                    // Short entity-encoded text is decoded and matched against the same yes words
                    // as above.
                    if (tempCheck.Contains("&"))
                    {
                        if (tempCheck.Contains(";"))
                        {
                            string htmlDecode = Strings.HtmlDecode(tempCheck);
                            if (htmlDecode.Equals("jå"))
                            {
                                return true;
                            }
                            if (htmlDecode.Equals("はい"))
                            {
                                return true;
                            }
                            if (htmlDecode.Equals("是"))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Anything unmatched, and any exception, is false.
            return false;
        }

        public static bool IsInteger(this object value)
        {
            try
            {
                if (value == null)
                {
                    return false;
                }
                if (value is int || value is long || value is int)
                    return true;
                // Dates are rejected by type before their text could be tried as a number.
                if (value is DateTime || value is DateTimeOffset)
                {
                    return false;
                }
                else  if (value is double)
                {
                    // Values beyond Int32 range fail through OverflowException, and a value with
                    // a fraction, such as 2.5, is not an integer.
                    Convert.ToInt32((double)value);
                    return (double)value == Math.Truncate((double)value);
                }
                else  if (value is decimal)
                {
                    Convert.ToInt32((decimal)value);
                    return (decimal)value == decimal.Truncate((decimal)value);
                }
                else  if (value is float)
                {
                    // NaN and infinities make Convert.ToInt32 throw OverflowException, and their
                    // text has no '%' or "0x" form, so they end as false.
                    Convert.ToInt32((float)value);
                    return (float)value == Math.Truncate((float)value);
                }
                string tempCheck = value.ToString();
                if (tempCheck.Length <= 0)
                    return false;

                // The text path rejects a first character from 'A' upward, or one at or below '*'
                // other than a space, so '+' and '-' signs pass but '#' or '(' do not. Letters A-F
                // may still end the text, which keeps hex like "0x1F" alive for the catch.
                if (tempCheck[0] >= 'A')
                {
                    return false;
                }
                if (tempCheck[0] <= '*')
                {
                    if (tempCheck[0] != ' ')
                    {
                        return false;
                    }
                }
                if (tempCheck[tempCheck.Length - 1] > 'F')
                    return false;

                // Convert.ToInt32 limits this path to Int32, so "3000000000" overflows and,
                // lacking '%' or "0x", is false.
                Convert.ToInt32(tempCheck);
                return true;
            }
            catch
            {
                // The catch retries text of 2..20 characters: a '%' suffix is stripped and parsed
                // as Int64, and text starting with lowercase "0x" of at most 18 characters is
                // padded with 14 zeros and cut back to 18, so "0x1F" becomes "0x1F00000000000000"
                // before HexToArray and BitConverter.ToInt64. Any throw there gives false.
                if (value.ToString().Length >= 2)
                {
                    if (value.ToString().Length <= 20)
                    {
                        try
                        {
                            string test1 = value.ToString();
                            if (test1.EndsWith("%") == true)
                            {
                                Convert.ToInt64(test1.Replace("%", ""));
                                return true;
                            }
                            if (test1.Length >= 4)
                            {
                                if (test1[0] == '0')
                                {
                                    if (test1[1] == 'x')
                                    {
                                        if (test1.Length <= 18)
                                        {
                                            BitConverter.ToInt64(HexToArray(Strings.MidZ(test1 + "00000000000000", 0, 18)), 0);
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
        }

        public static bool IsInteger(this string value)
        {
            // Unlike the object overload, values are parsed as Int64, so "3000000000" is an
            // integer here.
            try
            {
                if (value == null)
                    return false;

                if (value.Length <= 0)
                    return false;

                if (value[0] >= 'A')
                    return false;

                if (value[0] <= '*')
                    if (value[0] != ' ')
                        return false;

                // '<' lies between '*' and 'A', so it passes the first two character tests and
                // needs its own check.
                if (value[0] == '<')
                    return false;

                if (value.Equals("0"))
                    return true;

                if (value[value.Length - 1] > 'F')
                    return false;

                // Text with '-' at both index 4 and index 7, like "2021-03-04", is rejected as a
                // date before conversion.
                if (value.Length >= 8)
                {
                    if (value[4] == '-' && value[7] == '-')
                    {
                        return false;
                    }
                }
                Convert.ToInt64(value);
                return true;
            }
            catch
            {
                // Null and empty inputs return before any exception can arise, so value is
                // non-empty here; the '%' and "0x" retries match the object overload.
                if (value.Length >= 2)
                {
                    try
                    {
                        if (value.EndsWith("%") == true)
                        {
                            Convert.ToInt64(value.Replace("%", ""));
                            return true;
                        }
                        if (value.Length >= 4)
                        {
                            if (value[0] == '0')
                            {
                                if (value[1] == 'x')
                                {
                                    if (value.Length <= 18)
                                    {
                                        BitConverter.ToInt64(HexToArray(Strings.MidZ(value + "00000000000000", 0, 18)), 0);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
                return false;
            }
        }

        // CultureAdjust()
        // Purpose:     Support for localization, convert es to es-ES, etc.
        public static string CultureAdjust(string cultureCode)
        {
            // Only these five exact lower-case codes are expanded to a country form; anything
            // else, such as "en" or "ES", is returned unchanged. A null code would throw, so
            // callers check for empty first.
            if (cultureCode.Equals("es"))
            {
                cultureCode = "es-ES";
            }
            else if (cultureCode.Equals("pt"))
            {
                cultureCode = "pt-PT";
            }
            else if (cultureCode.Equals("fr"))
            {
                cultureCode = "fr-FR";
            }
            else if (cultureCode.Equals("de"))
            {
                cultureCode = "de-DE";
            }
            else if (cultureCode.Equals("it"))
            {
                cultureCode = "it-IT";
            }
            return cultureCode;
        }

        public static bool IsDate(this object value)
        {
            if (value == null)
            {
                return false; 
            }
            else
            {
                // The empty culture code makes the full overload parse with the current culture
                // only.
                return IsDate(value, false, "");
            }
        }

        public static bool IsDate(this object value, bool acceptSerialDates)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                return IsDate(value, acceptSerialDates, "");
            }

        }

        public static bool IsDate(this string value, bool acceptSerialDates)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                // value is typed as string here, so this calls the string overload with three
                // arguments, not the object one.
                return IsDate(value, acceptSerialDates, "");
            }
        }

        public static bool IsDate(this object value, bool acceptSerialDates, string cultureCode)
        {
            try
            {
                if (value == null)
                {
                    return false; 
                }
                else if (value is DateTime || value is DateTimeOffset)
                {
                    return true;
                }

                // Without serial dates, text of three characters or fewer is rejected, so "12" is
                // not read as a date.
                if (acceptSerialDates == false)
                {
                    if (value.ToString().Length <= 3)
                    {
                        return false;
                    }
                }

                if (!(string.IsNullOrEmpty(cultureCode)))
                {
                    try
                    {
                        // The requested culture is tried first and the current culture second; if
                        // both throw, the catch below decides.
                        Convert.ToDateTime(value, new CultureInfo(Data.CultureAdjust(cultureCode)));
                    }
                    catch
                    {
                        Convert.ToDateTime(value);
                    }
                }
                else
                {
                    Convert.ToDateTime(value);
                }

                return true;
            }
            catch
            {
                try
                {
                    DateTime tempCheckDate = DateTime.Now;
                    // A trailing "UTC" is removed and the rest parsed with TryParse.
                    if (value.ToString().EndsWith("UTC"))
                    {
                        if (DateTime.TryParse(value.ToString().Replace("UTC", ""), out tempCheckDate))
                        {
                            return true;
                        }
                    }

                    // Text with both "GMT+" and "(" is cut at " GMT" and TryParseExact is called
                    // with the named format; the method then returns true. Without " GMT" in the
                    // text, Substring throws and the inner catch gives false.
                    if (value.ToString().Contains("GMT+") && value.ToString().Contains("("))
                    {
                        string attemptDate = value.ToString().Substring(0, value.ToString().IndexOf(" GMT"));

                        DateTime attemptParse;
                        if (!(string.IsNullOrEmpty(cultureCode)))
                        {
                            DateTime.TryParseExact(attemptDate, "ddd MMM d yyyy hh:mm:ss", new CultureInfo(Data.CultureAdjust(cultureCode)), DateTimeStyles.None, out attemptParse);
                        }
                        else
                        {
                            DateTime.TryParseExact(attemptDate, "ddd MMM d yyyy hh:mm:ss", CultureInfo.CurrentCulture, DateTimeStyles.None, out attemptParse);
                        }
                        return true;
                    }
                
                    // Numbers such as a double, which Convert.ToDateTime cannot convert, end up
                    // here; with serial dates allowed, a decimal-like value goes through
                    // DateTime.FromOADate, and values out of its range throw and give false.
                    if (acceptSerialDates)
                    {
                        if (IsDecimal(value) == true)
                        {
                            // Excel Interop calls dates serial dates
                            DateTime tempDate = DateTime.FromOADate(Convert.ToDouble(value));
                            if (tempDate.Year <= 1900)
                            {
                                tempDate = tempDate.AddDays(1);
                            }
                            return true;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        public static bool IsDate(this string value, bool acceptSerialDates, string cultureCode)
        {
            if (value == null)
            {
                return false; 
            }

            try
            {
                // Empty text is never a date; text under three characters passes on only when
                // serial dates are accepted, so three-character text gets past this check, unlike
                // in the object overload.
                if (value.Length == 0)
                {
                    return false;
                }
                if (value.Length < 3)
                {
                    if (acceptSerialDates == false)
                    {
                        return false;
                    }
                }
                // Markup starting with '<' and text starting with "DATE" are rejected before
                // parsing.
                if (value[0] == '<')
                {
                    return false;
                }
                if (value.StartsWith("DATE"))
                {
                    return false;
                }
                // With a culture, success in that culture or in the current one reaches the final
                // return true; if both fail the outer catch tries the serial-date path.
                if (!(string.IsNullOrEmpty(cultureCode)))
                {
                    try
                    {
                        Convert.ToDateTime(value, new CultureInfo(Data.CultureAdjust(cultureCode)));
                    }
                    catch
                    {
                        Convert.ToDateTime(value);
                    }
                }
                else
                {
                    DateTime thisDate;
                    // Without a culture, TryParse with the current culture is tried first, then
                    // the "UTC" suffix form, and for other text the serial-date path if allowed.
                    if (DateTime.TryParse(value, out thisDate))
                    {
                        return true;
                    }
                    try
                    {
                        if (value.EndsWith("UTC"))
                        {
                            if (DateTime.TryParse(value.Replace("UTC", ""), out thisDate))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (acceptSerialDates)
                            {
                                if (IsDecimal(value) == true)
                                {
                                    // Excel Interop calls dates serial dates
                                    DateTime tempDate = DateTime.FromOADate(Convert.ToDouble(value));
                                    if (tempDate.Year <= 1900)
                                    {
                                        tempDate = tempDate.AddDays(1);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    return false;
                }

                return true;
            }
            catch
            {
                try
                {
                    if (value.StartsWith("DATE"))
                    {
                        return false;
                    }
                    // Failed culture parsing lands here; decimal text is accepted as a serial date
                    // when FromOADate can convert it.
                    if (acceptSerialDates)
                    {
                        if (IsDecimal(value) == true)
                        {
                            // Excel Interop calls dates serial dates
                            DateTime tempDate = DateTime.FromOADate(Convert.ToDouble(value));
                            if (tempDate.Year <= 1900)
                            {
                                tempDate = tempDate.AddDays(1);
                            }
                            return true;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        public static string ValDateJavaScript(object value)
        {
            if (value == null)
            {
                return "null";
            }
            else
            {
                DateTime tempConvert = ValDateTime(value);
                // The month is written one lower because JavaScript Date months count from 0, so
                // March gives 2.
                string buffer = "Date(" + tempConvert.Year.ToString() + "," + (tempConvert.Month - 1).ToString() + "," + tempConvert.Day.ToString();
                // The time part is added only when some component is non-zero, so a midnight value
                // gives just year, month and day.
                if (tempConvert.Hour != 0 || tempConvert.Minute != 0 || tempConvert.Second != 0 || tempConvert.Millisecond != 0)
                {
                    buffer = buffer + "," + tempConvert.Hour.ToString() + "," + tempConvert.Minute.ToString() + "," + tempConvert.Second.ToString() + "," + tempConvert.Millisecond.ToString();
                }
                return "new " + buffer + ")";

            }

        }

        public static string ValDateUnix(object value)
        {
            if (value == null)
            {
                return "null";
            }
            else
            {
                // The result is milliseconds between the Unix epoch and the value after
                // ToUniversalTime, which treats an unspecified or local value as local time.
                DateTime oBaseTime = new DateTime(1970, 1, 1);
                DateTime oDateTime = ValDateTime(value).ToUniversalTime();
                TimeSpan oTimespan = new TimeSpan(oDateTime.Ticks - oBaseTime.Ticks);
                // The "#" format prints whole milliseconds with no decimals, and a result of
                // exactly zero prints as an empty string.
                return oTimespan.TotalMilliseconds.ToString("#");
            }
        }

        public static bool IsPeriod(object value)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                string ex;
                // Only the text of the value is checked; the options text is dropped.
                return IsPeriod(value.ToString(), out ex);
            }
        }

        public static bool IsPeriod(string value)
        {
            string ex;
            return IsPeriod(value, out ex);
        }

        /// <summary>
        /// True when ValPeriod reads value as a period; options is the text after it, e.g.
        /// "2021/03 ytd" gives "ytd".
        /// </summary>
        public static bool IsPeriod(string value, out string options)
        {
            // A ValPeriod result of zero or less means the text is not a period.
            return ValPeriod(value, out options) > 0;
        }
    }
}
