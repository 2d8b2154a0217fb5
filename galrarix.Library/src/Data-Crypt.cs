/*
 * Static helpers in the partial Data class convert between text, Base64, hexadecimal and images,
 * check password complexity, and derive fixed-size key strings. All the conversions are stateless
 * and independent. HexToBase64 builds on HexToArray, and both image data-URL overloads end in the
 * Bitmap Base64 encoder. Most methods return an empty string, or null for HexToArray, instead of
 * throwing when input is empty or cannot be parsed.
 */
namespace galrarix.Library;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static partial class Data
{
    /// <summary>
    /// Builds a string whose UTF-8 form aims at 24 bytes. The trimmed secret gets a 33-character
    /// filler so the first Substring always succeeds, though a null secret throws at Trim. With
    /// multibyte characters the prefix is shortened from 23 down to 10 characters. For example,
    /// with "ééé" the 24-character prefix is 27 bytes, 23 characters give 26 bytes, 22 give 25, and
    /// 21 give exactly 24, which is returned.
    /// </summary>
    private static string _GenKey24(string secretKey)
    {
        string value = secretKey.Trim() + "X1234567890X1234567890X1234567890";
        string sval = value.Substring(0, 24);
        byte[] test = Encoding.UTF8.GetBytes(sval);
        if (test.Length > 24)
        {
            for (int i = 23; i >= 10; i--)
            {
                sval = value.Substring(0, i);
                test = Encoding.UTF8.GetBytes(sval);
                if (test.Length <= 24)
                {
                    if (test.Length < 24)
                    {
                        // When a shorter prefix falls under 24 bytes, at most two ASCII "X"
                        // characters are added. Each one adds a single byte.
                        for (int x = 1; x < 3; x++)
                        {
                            sval += "X";
                            test = Encoding.UTF8.GetBytes(sval);
                            if (test.Length >= 24)
                                return sval;
                        }
                        break;
                    }
                    else
                        break;
                }
            }
        }

        return sval;
    }
    /// <summary>
    /// Builds a string from the trimmed secret and the same filler, aiming at 32 UTF-8 bytes. It
    /// uses the same shorten-then-pad steps as _GenKey24, starting from a 32-character prefix.
    /// </summary>
    private static string _GenKey32(string secretKey)
    {
        string value = secretKey.Trim() + "X1234567890X1234567890X1234567890";
        string sval = value.Substring(0, 32);
        byte[] test = Encoding.UTF8.GetBytes(sval);
        if (test.Length > 24)
        {
            for (int i = 31; i >= 10; i--)
            {
                sval = value.Substring(0, i);
                test = Encoding.UTF8.GetBytes(sval);
                if (test.Length <= 32)
                {
                    if (test.Length < 32)
                    {
                        for (int x = 1; x < 3; x++)
                        {
                            sval += "X";
                            test = Encoding.UTF8.GetBytes(sval);
                            if (test.Length >= 32)
                                return sval;
                        }
                        break;
                    }
                    else
                        break;
                }
            }
        }

        return sval;
    }
    /// <summary>
    /// Plain UTF-8 Base64 encoding with no key; null or empty input gives "".
    /// </summary>
    public static string EncryptBase64(string? value) => value is null || value.Length == 0 ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
    public static string EncryptBase64(Bitmap bitmap, ImageFormat format)
    {
        if (bitmap is null)
            return "";
        using Bitmap target = new(bitmap.Size.Width, bitmap.Size.Height);
        // The image is redrawn onto a white-cleared canvas of the same size, so transparent pixels
        // come out white in the saved bytes.
        using (Graphics g = Graphics.FromImage(target))
        {
            g.Clear(Color.White);
            g.DrawImage(bitmap, 0, 0);
        }
        using MemoryStream ms = new();
        target.Save(ms, format);
        return Convert.ToBase64String(ms.ToArray());
    }
    public static string EncryptUrlDataImage(System.Drawing.Image image, System.Drawing.Imaging.ImageFormat format)
    {
        using Bitmap copy = new(image, image.Width, image.Height);
        return EncryptUrlDataImage(copy, format);
    }
    public static string EncryptUrlDataImage(Bitmap bitMap, ImageFormat format)
    {
        if (bitMap is null)
            return "";
        // The MIME subtype is the lower-cased format name, so ImageFormat.Png gives
        // "data:image/png;base64,...".
        return $"data:image/{format.ToString().ToLower()};base64,{EncryptBase64(bitMap, format)}";
    }
    public static string DecryptBase64(string? value)
    {
        if (value is null || value.Length == 0)
            return "";

        // Retries decoding with one and then two "=" padding characters. For example, "YQ" and
        // "YQ=" both fail, but "YQ==" decodes to "a". If the third try also fails, its
        // FormatException reaches the caller.
        try
        {
            byte[] test = Convert.FromBase64String(value);
            return Encoding.UTF8.GetString(test);
        }
        catch
        {
            try
            {
                byte[] test = Convert.FromBase64String($"{value}=");
                return Encoding.UTF8.GetString(test);
            }
            catch
            {
                byte[] test = Convert.FromBase64String($"{value}==");
                return Encoding.UTF8.GetString(test);
            }
        }
    }
    /// <summary>
    /// Valida se as senhas atende os requisito minimos de segurança
    /// </summary>
    /// <param name="password"></param>
    /// <returns>True: Senha valida, false: não atende os requisitos</returns>
    public static bool PasswordIsComplex(string password)
    {
        // A null password throws here. Upper, lower and digit checks use char methods, so
        // non-ASCII letters and digits also count.
        if (password.Length < 8)
            return false; //n/c

        if (!password.Any(char.IsUpper))
            return false; //n/c

        if (!password.Any(char.IsLower))
            return false; //n/c

        if (!password.Any(char.IsDigit))
            return false; //n/c

        // At least one character from this fixed symbol set is required. Other symbols, such as a
        // tilde or quotes, do not satisfy the rule.
        if (!System.Text.RegularExpressions.Regex.IsMatch(password, @"[!@#$%^&*()_+=\[{\]};:<>|./?,-]"))
            return false; //n/c

        return true; //válida
    }
    public static string HexToString(string hexString)
    {
        if (hexString is null)
            return "";

        if (hexString.Length == 0)
            return "";

        try
        {
            // A "0x" or "x" prefix is removed by calling Strings.MidZ with the prefix length.
            if (hexString.StartsWith("0x"))
                hexString = Strings.MidZ(hexString, 2, hexString.Length);
            else if (hexString.StartsWith("x"))
                hexString = Strings.MidZ(hexString, 1, hexString.Length);

            StringBuilder text = new();
            // Each pair of hex digits becomes one char with that code, so "0x4142" gives "AB". A
            // trailing odd digit is ignored, and any non-hex pair sends control to the catch,
            // which returns "".
            for (int i = 0; i <= hexString.Length - 2; i += 2)
                text.Append(Convert.ToString(Convert.ToChar(int.Parse(hexString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber))));
            return text.ToString();
        }
        catch
        {
            return "";
        }
    }
    public static string StringToHex(string buffer)
    {
        if (buffer is null)
            return "";

        if (buffer.Length == 0)
            return "";

        // ASCIIEncoding replaces every non-ASCII character with "?", so "é" becomes "3f". Output
        // is lower-case with two digits per byte; for example, "AB" gives "4142".
        byte[] bytes = new ASCIIEncoding().GetBytes(buffer);
        StringBuilder s = new(buffer.Length * 2);
        foreach (byte b in bytes)
            s.AppendFormat("{0:x2}", b);

        return s.ToString();
    }
    public static string StringToHex(string buffer, bool useUT8)
    {
        if (buffer is null)
            return "";

        if (buffer.Length == 0)
            return "";

        if (useUT8)
        {
            // UTF-8 keeps multibyte characters, so "é" becomes "c3a9". The capacity is only a
            // starting size, and the builder grows when needed.
            byte[] bytes = new UTF8Encoding().GetBytes(buffer);
            StringBuilder s = new(buffer.Length * 2);
            foreach (byte b in bytes)
                s.AppendFormat("{0:x2}", b);

            return s.ToString();
        }
        else
        {
            byte[] bytes = new ASCIIEncoding().GetBytes(buffer);
            StringBuilder s = new(buffer.Length * 2);
            foreach (byte b in bytes)
                s.AppendFormat("{0:x2}", b);

            return s.ToString();
        }
    }
    public static string ArrayToHex(byte[] inputByteArray)
    {
        // A null array throws here. An empty array gives "".
        StringBuilder s = new(inputByteArray.Length * 2);
        foreach (byte b in inputByteArray)
            s.AppendFormat("{0:x2}", b);

        return s.ToString();
    }
    public static string HexToBase64(string hexString)
    {
        if (hexString is null)
            return "";

        if (hexString.Length == 0)
            return "";

        try
        {
            // When HexToArray returns null, Convert.ToBase64String throws ArgumentNullException,
            // which the catch turns into "".
            return Convert.ToBase64String(HexToArray(hexString));
        }
        catch
        {
            return "";
        }
    }
    public static byte[]? HexToArray(string hexString)
    {
        if (hexString is null)
            return null;

        if (hexString.Length == 0)
            return null;

        try
        {
            // The "x" prefix is tested first. "0x" does not start with "x", so it still reaches
            // the second branch.
            if (hexString.StartsWith("x"))
                hexString = Strings.MidZ(hexString, 1, hexString.Length);
            else if (hexString.StartsWith("0x"))
                hexString = Strings.MidZ(hexString, 2, hexString.Length);

            // The array length rounds down, so for odd-length input the last digit is dropped. For
            // example, "x0aff" gives the bytes 0x0A and 0xFF.
            byte[] bytes = new byte[hexString.Length / 2];
            int j = 0;
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                bytes[j] = Convert.ToByte(int.Parse(hexString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber));
                ++j;
            }
            return bytes;
        }
        catch
        {
            return null;
        }
    }
}
