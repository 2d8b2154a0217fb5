/*
 * Encrypts and decrypts strings and byte arrays with TripleDES or AES, wraps encrypted fragments
 * in _@xTDesP[...]@ or _@xEncS1[...]@ markers so they can sit inside larger text, and matches
 * strings against SQL LIKE and range patterns. Every cipher call derives its key by passing the
 * secret through _GenKey24 or _GenKey32 and UTF-8 encoding the result. When no IV is given, it
 * uses one of the shared static IV arrays. Text ciphertext is Base64, or hex with zero padding
 * when isHex is set, and a decrypt call must use the same key, IV and isHex flag as the encrypt
 * call that produced its input.
 */
namespace galrarix.Library;

using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static partial class Data
{
    /// <summary>
    /// Decrypts a TripleDES value marked by a text prefix. The key text comes from
    /// SecurityInstanceTDesKeyGet for processID, with userKey appended when given, and the IV is
    /// the UTF-8 bytes of the salt that call returns. Both prefixes mark hex ciphertext with zero
    /// padding, and the longer one also means the plaintext was URL-encoded. Text with neither
    /// prefix is returned unchanged, so plain values pass through.
    /// </summary>
    public static string DecryptTripleDES_SL(System.Guid processID, string desBuffer, string userKey = "")
    {
        string unitSalt = SecurityInstanceTDesKeyGet(processID, out string sqlDateTimeDefaultSalt);
        // The user key becomes part of the key text, so a different userKey yields a different key
        // and the decryption will not reproduce the plaintext.
        if (userKey.Length > 0)
            unitSalt += userKey;

        byte[] salt = System.Text.Encoding.UTF8.GetBytes(sqlDateTimeDefaultSalt);
        string buffer;

        // This check must come before the plain "DES0x" one: every value with this prefix also
        // starts with "DES0x" and would otherwise skip the URL decoding.
        if (desBuffer.StartsWith("DES0xEcUri0x"))
        {
            // Drops the 12-character prefix and keeps the hex ciphertext that follows it.
            buffer = Strings.MidZ(desBuffer, "DES0xEcUri0x".Length, desBuffer.Length);
            buffer = DecryptTripleDES(unitSalt, buffer, salt, true);
            // URL decoding runs after decryption, so it reverses an encoding that was applied to
            // the plaintext before encryption.
            buffer = Strings.UrlDecode(buffer);
            return buffer;
        }

        if (desBuffer.StartsWith("DES0x"))
        {
            // Drops the 5-character prefix.
            buffer = Strings.MidZ(desBuffer, "DES0x".Length, desBuffer.Length);
            buffer = DecryptTripleDES(unitSalt, buffer, salt, true);
            return buffer;
        }

        return desBuffer;
    }
    /// <summary>
    /// Decrypts raw bytes with the default TripleDES IV and the provider's default padding. It is
    /// the inverse of EncryptTripleDESasByteArray called without an IV.
    /// </summary>
    public static byte[]? DecryptTripleDESasByteArray(string secretKey, byte[] buffer)
    {
        byte[] key = System.Text.Encoding.UTF8.GetBytes(_GenKey24(secretKey));
        TripleDESCryptoServiceProvider desProvider = new();
        MemoryStream memoryStream = new();

        CryptoStream cryptoStream = new(
            memoryStream,
            desProvider.CreateDecryptor(key, _cryptoSalt3DES), CryptoStreamMode.Write);
        cryptoStream.Write(buffer, 0, buffer.Length);
        // FlushFinalBlock processes the held-back last block and removes its padding; without it
        // the returned array would lack the final block.
        cryptoStream.FlushFinalBlock();
        return memoryStream.ToArray();
    }
    public static string? DecryptTripleDES(string secretKey, string buffer) => DecryptTripleDES(secretKey, buffer, null, false);
    /// <summary>
    /// Decrypts Base64 or hex text back to a UTF-8 string, the inverse of EncryptTripleDES with the
    /// same key, IV and isHex flag. Empty input returns an empty string without running the cipher.
    /// </summary>
    public static string? DecryptTripleDES(string secretKey, string buffer, byte[]? IV, bool isHex)
    {
        if (buffer.Length == 0)
            return "";

        if (IV is null)
            IV = _cryptoSalt3DES;

        byte[] key = System.Text.Encoding.UTF8.GetBytes(_GenKey24(secretKey));
        TripleDESCryptoServiceProvider desProvider = new();

        byte[] byteBuffer;
        if (isHex)
        {
            // Hex ciphertext is produced with zero padding, so the decryptor must not expect other
            // padding; the zero bytes stay in the output and are stripped below.
            desProvider.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            byteBuffer = HexToArray(buffer);
        }
        else
            byteBuffer = Convert.FromBase64String(buffer);

        using (MemoryStream memoryStream = new())
        {
            CryptoStream cryptoStream = new(memoryStream, desProvider.CreateDecryptor(key, IV), CryptoStreamMode.Write);
            cryptoStream.Write(byteBuffer, 0, byteBuffer.Length);
            cryptoStream.FlushFinalBlock();

            Encoding encoding = Encoding.UTF8;
            if (isHex)
            {
                string retval = encoding.GetString(memoryStream.ToArray());
                // Strips the trailing NULs left by zero padding in up to four steps. For example,
                // "abc" padded to one 8-byte block ends with five NULs: the 4-NUL step leaves one,
                // the 3- and 2-NUL checks fail, and the 1-NUL step removes it. At most ten NULs go
                // this way, and NULs that ended the original plaintext are removed too.
                if (retval.EndsWith("\0"))
                {
                    if (retval.EndsWith("\0\0\0\0"))
                        retval = Strings.MidZ(retval, 0, retval.Length - 4);
                    if (retval.EndsWith("\0\0\0"))
                        retval = Strings.MidZ(retval, 0, retval.Length - 3);
                    if (retval.EndsWith("\0\0"))
                        retval = Strings.MidZ(retval, 0, retval.Length - 2);
                    if (retval.EndsWith("\0"))
                        retval = Strings.MidZ(retval, 0, retval.Length - 1);
                    return retval;
                }
                else
                    return retval;
            }

            // Base64 input was encrypted with the provider's default padding, which the decryptor
            // has already removed.
            return encoding.GetString(memoryStream.ToArray());
        }
    }
    /// <summary>
    /// Base64 form with the default AES IV.
    /// </summary>
    public static string? DecryptAES256(string secretKey, string buffer) => DecryptAES256(secretKey, buffer, null, false);
    /// <summary>
    /// Decrypts raw bytes with the key from _GenKey32 and the default AES IV. It is the inverse of
    /// EncryptAES256asByteArray called without an IV.
    /// </summary>
    public static byte[]? DecryptAES256asByteArray(string secretKey, byte[] buffer)
    {
        byte[] key = System.Text.Encoding.UTF8.GetBytes(_GenKey32(secretKey));
        var desProvider = new AesManaged();
        var memoryStream = new MemoryStream();
        using var cryptoStream = new CryptoStream(memoryStream, desProvider.CreateDecryptor(key, _cryptoSaltAES), CryptoStreamMode.Write);
        cryptoStream.Write(buffer, 0, buffer.Length);
        cryptoStream.FlushFinalBlock();
        return memoryStream.ToArray();
    }
    /// <summary>
    /// Same flow as the TripleDES overload, but with AES. Setting the default IV before the empty
    /// check makes no difference to the result.
    /// </summary>
    public static string? DecryptAES256(string secretKey, string buffer, byte[]? IV, bool isHex)
    {
        if (IV is null)
            IV = _cryptoSaltAES;
        if (buffer.Length == 0)
            return "";

        byte[] key = System.Text.Encoding.UTF8.GetBytes(_GenKey32(secretKey));
        var desProvider = new AesManaged();

        byte[] byteBuffer;
        if (isHex)
        {
            desProvider.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            byteBuffer = HexToArray(buffer);
        }
        else
            byteBuffer = Convert.FromBase64String(buffer);

        using (var memoryStream = new MemoryStream())
        {
            using (var cryptoStream = new CryptoStream(memoryStream, desProvider.CreateDecryptor(key, IV), CryptoStreamMode.Write))
            {
                cryptoStream.Write(byteBuffer, 0, byteBuffer.Length);
                cryptoStream.FlushFinalBlock();

                Encoding encoding = Encoding.UTF8;
                if (isHex)
                {
                    string buf = encoding.GetString(memoryStream.ToArray());
                    // TrimEnd removes every trailing NUL in one step, so padding of any length is
                    // cleared; NULs that ended the plaintext go as well.
                    return buf.TrimEnd('\0');
                }
                else
                    return encoding.GetString(memoryStream.ToArray());
            }
        }
    }
    public static byte[]? EncryptTripleDESasByteArray(string secretKey, byte[] buffer) => EncryptTripleDESasByteArray(secretKey, buffer, null);
    /// <summary>
    /// Encrypts raw bytes with the provider's default padding, producing the form
    /// DecryptTripleDESasByteArray reads.
    /// </summary>
    public static byte[]? EncryptTripleDESasByteArray(string secretKey, byte[] buffer, byte[]? IV)
    {
        if (IV is null)
            IV = _cryptoSalt3DES;
        byte[] key = System.Text.Encoding.UTF8.GetBytes(_GenKey24(secretKey));
        TripleDESCryptoServiceProvider desProvider = new();

        // Empty input still runs the encryptor, so the result is what the padding mode emits for
        // zero bytes (one full padding block with the default padding), not an empty array.
        if (buffer.Length == 0)
        {
            byte[] bDummy = System.Text.Encoding.UTF8.GetBytes("");
            MemoryStream empty = new();
            CryptoStream cse = new(empty, desProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            cse.Write(bDummy, 0, bDummy.Length);
            cse.FlushFinalBlock();
            return empty.ToArray();
        }
        else
        {
            MemoryStream msc = new();
            CryptoStream csc = new(msc, desProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            csc.Write(buffer, 0, buffer.Length);
            csc.FlushFinalBlock();
            return msc.ToArray();
        }
    }
    /// <summary>
    /// Formats the value as text, encrypts it with TripleDES under a fixed key to Base64, and
    /// passes that through EncryptBase64; null gives an empty string. DecryptPrivate undoes these
    /// steps in reverse order.
    /// </summary>
    public static string EncryptPrivate(object value)
    {
        if (value is null)
            return "";

        return EncryptBase64(EncryptTripleDES("PRIVATE-KEY-PLACEHOLDER", Strings.FormatObject(value)));
    }
    /// <summary>
    /// Reverses EncryptPrivate: DecryptBase64 first, then TripleDES decryption with the same fixed
    /// key.
    /// </summary>
    public static string DecryptPrivate(object value)
    {
        if (value is null)
            return "";

        return DecryptTripleDES("PRIVATE-KEY-PLACEHOLDER", DecryptBase64(Strings.FormatObject(value)));
    }
    /// <summary>
    /// Expands every marker block in the text. TDesP blocks are decrypted first and EncS1 blocks
    /// second, so an EncS1 marker that shows up in decrypted TDesP text is expanded too.
    /// </summary>
    public static string DecryptPrivate_xAll(string value, Guid processID)
    {
        if (value is null || value.Length == 0)
            return "";

        // Both markers are nine characters long, so text of that length or shorter cannot hold a
        // complete block and is returned as is.
        if (value.Length <= 9 || !value.Contains("_@x"))
            return value;

        if (value.Contains("_@xTDesP["))
            value = DecryptPrivate_xTDesP(value);
        if (value.Contains("_@xEncS1["))
            value = DecryptPrivate_xEncS1(value, processID);
        return value;
    }
    /// <summary>
    /// Replaces each _@xTDesP[...]@ block with the DecryptPrivate result of its content.
    /// Strings.FindBlock yields the whole block and its inner text, and Replace substitutes every
    /// identical copy of that block at once. The loop ends when no block is left or after 100
    /// rounds, which bounds the work if decrypted text brings in a new marker.
    /// </summary>
    public static string DecryptPrivate_xTDesP(string value)
    {
        if (value is null || value.Length == 0)
            return "";

        if (value.Length <= 9 || !value.Contains("_@xTDesP["))
            return value;

        {
            for (int i = 0; i < 100; i++)
            {
                if (!Strings.FindBlock("_@xTDesP[", "]@", ref value, out string block0, out string blockContent))
                    break;
                string val = DecryptPrivate(blockContent);
                value = value.Replace(block0, val);
            }
        }
        return value;
    }
    /// <summary>
    /// Uses the same block loop as DecryptPrivate_xTDesP, except that each block's content is only
    /// decoded with DecryptBase64 after every underscore is removed.
    /// </summary>
    public static string DecryptPrivate_xEncS1(string value, Guid processID)
    {
        if (value is null || value.Length == 0)
            return "";

        if (value.Length <= 9 || !value.Contains("_@xEncS1["))
            return value;

        for (int i = 0; i < 100; i++)
        {
            if (!Strings.FindBlock("_@xEncS1[", "]@", ref value, out string block0, out string blockContent))
                break;
            // Removing underscores undoes the ones EncryptPrivate_xEncS1 inserts, so the encoded
            // text must not contain underscores of its own.
            value = value.Replace(block0, DecryptBase64(blockContent.Replace("_", "")));
        }
        return value;
    }
    /// <summary>
    /// Encodes the value's text with EncryptBase64 and wraps it in an _@xEncS1[...]@ marker; null
    /// or empty text gives an empty string.
    /// </summary>
    public static string EncryptPrivate_xEncS1(object value, Guid id)
    {
        if (value is null)
            return "";
        string cur = value.ToString();
        if (cur.Length == 0)
            return "";
        string v = EncryptBase64(cur);
        // Takes the third character of the encoded text and puts an underscore before every
        // occurrence of it, e.g. "xyzxz" becomes "xy_zx_z". Text shorter than three characters is
        // wrapped unchanged.
        if (v.Length >= 3)
        {
            string x = Strings.MidZ(v, 2, 1);
            v = v.Replace(x, $"_{x}");
        }
        return $"_@xEncS1[{v}]@";
    }
    /// <summary>
    /// Same encryption as EncryptPrivate, wrapped in the marker that DecryptPrivate_xTDesP looks
    /// for.
    /// </summary>
    public static string EncryptPrivate_xTDesP(object value)
    {
        if (value is null || value.ToString().Length == 0)
            return "";

        return $"_@xTDesP[{EncryptBase64(EncryptTripleDES("PRIVATE-KEY-PLACEHOLDER", Strings.FormatObject(value)))}]@";
    }
    public static string? EncryptTripleDES(string secretKey, string buffer) => EncryptTripleDES(secretKey, buffer, null, false);
    /// <summary>
    /// Encrypts the UTF-8 bytes of the text and returns Base64, or hex with zero padding when isHex
    /// is set. This matches what DecryptTripleDES and DecryptTripleDES_SL expect for the same flag.
    /// </summary>
    public static string? EncryptTripleDES(string secretKey, string buffer, byte[]? IV, bool isHex)
    {
        if (IV is null)
            IV = _cryptoSalt3DES;
        byte[] key = System.Text.Encoding.UTF8.GetBytes(_GenKey24(secretKey));
        TripleDESCryptoServiceProvider desProvider = new();
        if (isHex)
            desProvider.Padding = System.Security.Cryptography.PaddingMode.Zeros;

        // Empty text still goes through the encryptor, so the output is the padding mode's result
        // for zero bytes.
        if (buffer.Length == 0)
        {
            byte[] bDummy = System.Text.Encoding.UTF8.GetBytes("");
            MemoryStream empty = new();
            CryptoStream cse = new(empty, desProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            cse.Write(bDummy, 0, bDummy.Length);
            cse.FlushFinalBlock();
            return isHex ? ArrayToHex(empty.ToArray()) : Convert.ToBase64String(empty.ToArray());
        }
        else
        {
            byte[] rn = System.Text.Encoding.UTF8.GetBytes(buffer);
            MemoryStream msc = new();
            CryptoStream csc = new(msc, desProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            csc.Write(rn, 0, rn.Length);
            csc.FlushFinalBlock();
            return isHex ? ArrayToHex(msc.ToArray()) : Convert.ToBase64String(msc.ToArray());
        }
    }
    public static byte[]? EncryptAES256asByteArray(string secretKey, byte[] buffer) => EncryptAES256asByteArray(secretKey, buffer, null);
    /// <summary>
    /// AES counterpart of EncryptTripleDESasByteArray, using the key from _GenKey32 and the default
    /// AES IV.
    /// </summary>
    public static byte[]? EncryptAES256asByteArray(string secretKey, byte[] buffer, byte[]? IV)
    {
        if (IV is null)
            IV = _cryptoSaltAES;
        byte[] key = System.Text.Encoding.UTF8.GetBytes(_GenKey32(secretKey));
        System.Security.Cryptography.AesManaged desProvider = new();

        if (buffer.Length == 0)
        {
            byte[] bDummy = System.Text.Encoding.UTF8.GetBytes("");
            MemoryStream empty = new();
            using CryptoStream cse = new(empty, desProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            cse.Write(bDummy, 0, bDummy.Length);
            cse.FlushFinalBlock();
            return empty.ToArray();
        }
        else
        {
            MemoryStream msc = new();
            using CryptoStream csc = new(msc, desProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            csc.Write(buffer, 0, buffer.Length);
            csc.FlushFinalBlock();
            return msc.ToArray();
        }
    }
    public static string? EncryptAES256(string secretKey, string buffer) => EncryptAES256(secretKey, buffer, null, false);
    /// <summary>
    /// AES counterpart of EncryptTripleDES; DecryptAES256 with the same key, IV and isHex reverses
    /// it.
    /// </summary>
    public static string? EncryptAES256(string secretKey, string buffer, byte[]? IV, bool isHex)
    {
        if (IV is null)
            IV = _cryptoSaltAES;
        byte[] key = System.Text.Encoding.UTF8.GetBytes(_GenKey32(secretKey));
        System.Security.Cryptography.AesManaged desProvider = new();
        if (isHex)
            desProvider.Padding = System.Security.Cryptography.PaddingMode.Zeros;

        if (buffer.Length == 0)
        {
            byte[] bDummy = System.Text.Encoding.UTF8.GetBytes("");
            MemoryStream empty = new();
            using CryptoStream cse = new(empty, desProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            cse.Write(bDummy, 0, bDummy.Length);
            cse.FlushFinalBlock();
            return isHex ? ArrayToHex(empty.ToArray()) : Convert.ToBase64String(empty.ToArray());
        }
        else
        {
            byte[] rn = System.Text.Encoding.UTF8.GetBytes(buffer);
            MemoryStream msc = new();
            using CryptoStream csc = new(msc, desProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            csc.Write(rn, 0, rn.Length);
            csc.FlushFinalBlock();

            return isHex ? ArrayToHex(msc.ToArray()) : Convert.ToBase64String(msc.ToArray());
        }
    }
    /// <summary>
    /// Maps theme color slot names to hex RGB strings, with lookups that ignore case. The dk1, lt1,
    /// dk2 and lt2 entries carry the same values as tx1, bg1, tx2 and bg2.
    /// </summary>
    private static readonly Dictionary<string, string> XlColorSchemeColors = new(StringComparer.OrdinalIgnoreCase)
    {
        { "bg1", "#FFFFFF" },
        { "tx1", "#000000" },
        { "bg2", "#EEEEEE" },
        { "tx2", "#44546A" },
        { "accent1", "#4F81BD" },
        { "accent2", "#FF7800" },
        { "accent3", "#9BBB59" },
        { "accent4", "#FFC107" },
        { "accent5", "#4BACC6" },
        { "accent6", "#8CC63F" },
        { "hlink", "#0000FF" },
        { "folHlink", "#800080" },
        { "dk1", "#000000" },
        { "lt1", "#FFFFFF" },
        { "dk2", "#44546A" },
        { "lt2", "#EEEEEE" }
    };

    /// <summary>
    /// Default IV for AES calls given a null IV; its length matches the 16-byte AES block.
    /// </summary>
    private static byte[] _cryptoSaltAES = [0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00];
    /// <summary>
    /// Default IV for TripleDES calls given a null IV; its length matches the 8-byte TripleDES
    /// block. Both arrays are static and shared, so they apply to every call that omits an IV.
    /// </summary>
    private static byte[] _cryptoSalt3DES = [0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00];

    /// <summary>
    /// Tests whether str falls between the bounds of a "begin..end" pattern, both ends inclusive,
    /// using string.CompareTo. For "b..d", "c" and "d" match while "e" and "dz" do not. An empty
    /// str, or a pattern without "..", never matches, and only the first ".." splits the pattern.
    /// </summary>
    public static bool SqlRange(string pattern, string str)
    {
        if (str is null || str.Length == 0)
            return false;

        if (pattern is null || pattern.Length == 0 || !pattern.Contains(".."))
            return false;

        int pos = pattern.IndexOf("..");
        string begin = Strings.MidZ(pattern, 0, pos);
        string end = Strings.MidZ(pattern, pos + 2, pattern.Length);

        if (str.CompareTo(begin) >= 0 && str.CompareTo(end) <= 0)
            return true;

        return false;
    }
    /// <summary>
    /// Matches str against a SQL LIKE pattern with %, _, [set], [a-z] and [^...]. Patterns without
    /// brackets take fast paths: a regex when wildcards are mixed, otherwise Contains, StartsWith,
    /// EndsWith or exact equality, all case-sensitive. Other patterns go through a character
    /// scanner that compares case-insensitively and returns to the last % after a mismatch. An
    /// empty str or pattern never matches.
    /// </summary>
    public static bool SqlLike(string pattern, string str)
    {
        if (str is null || str.Length == 0)
            return false;

        if (pattern is null || pattern.Length == 0)
            return false;

        if (!pattern.Contains("["))
        {
            // A % together with _ or an inner % needs a full matcher, e.g. "a%b_c" becomes
            // ^a.*b.c$. Regex.Escape leaves % and _ alone, so the replacements still find them,
            // and Singleline lets .* span newlines.
            if (pattern.Contains("%") && (pattern.Contains("_") || pattern.Trim('%').Contains("%")))
                return System.Text.RegularExpressions.Regex.IsMatch(str, "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", System.Text.RegularExpressions.RegexOptions.Singleline);
            if (pattern.StartsWith("%") &&
                pattern.EndsWith("%"))
            {
                if (str.Contains(pattern.Replace("%", "")))
                    return true;
                else
                    return false;
            }
            else if (pattern.EndsWith("%"))
            {
                if (str.StartsWith(pattern.Replace("%", "")))
                    return true;
                else
                    return false;
            }
            else if (pattern.StartsWith("%"))
            {
                if (str.EndsWith(pattern.Replace("%", "")))
                    return true;
                else
                    return false;
            }
            else if (!pattern.Contains("_"))
            {
                // A pattern with no wildcard is compared exactly. One with _ but no % falls
                // through to the scanner below.
                if (pattern.Equals(str))
                    return true;
                else
                    return false;
            }
        }

        // Scanner state: pos walks the pattern while i walks str. percentPos records where the
        // last % run began, so matching can restart there after a mismatch, and range holds the
        // characters of the current bracket set.
        bool match = true;
        bool percentFound = false;
        bool underscoreFound = false;
        bool rangeFound = false;
        bool rangeNot = false;
        bool exit = false;
        int percentPos = -1;
        int pos = 0;

        List<char> range = [];

        char charTest = '\0';
        char charRef = '\0';

        for (int i = 0; i < str.Length; i++)
        {
            charTest = str[i];

            exit = pos >= pattern.Length;
            if (!exit)
            {
                charRef = pattern[pos];

                // Collapses a run of % into one and makes charRef the literal that must appear
                // next in str. When the pattern ends in %, charRef is '\0', which no character
                // matches, so the rest of str is absorbed.
                if (!percentFound && charRef == '%')
                {
                    percentPos = pos;
                    percentFound = true;
                    for (; pos < pattern.Length; pos++)
                    {
                        if (pattern[pos] != '%')
                            break;
                    }
                    if (pos >= pattern.Length)
                        charRef = '\0';
                    else
                        charRef = pattern[pos];
                }
                else if (charRef == '_')
                {
                    underscoreFound = true;
                    pos++;
                }
                else if (charRef == '[')
                {
                    pos++;
                    if (pattern[pos] == '^')
                    {
                        rangeNot = true;
                        pos++;
                    }
                    else
                        rangeFound = true;

                    range.Clear();
                    // The short form needs exactly one character, '-', one character and ']', e.g.
                    // "[a-c]" gives A, B, C. Any other bracket content is listed literally up to
                    // ']'.
                    if (pattern[pos + 1] == '-' && pattern[pos + 3] == ']')
                    {
                        char c0 = char.ToUpper(pattern[pos]);
                        pos += 2;
                        char c1 = char.ToUpper(pattern[pos]);

                        if (c0 <= c1)
                        {
                            for (char c = c0; c <= c1; c++)
                                range.Add(c);
                        }

                        pos++;
                    }
                    else
                    {
                        while (pos < pattern.Length && pattern[pos] != ']')
                        {
                            range.Add(pattern[pos]);
                            pos++;
                        }
                    }
                    pos++;
                }
            }

            // While a % is open, characters of str are skipped until one equals charRef, and pos
            // then moves past that literal.
            if (percentFound)
            {
                if (char.ToUpper(charTest) == char.ToUpper(charRef))
                {
                    percentFound = false;
                    pos++;
                }
            }
            else if (underscoreFound)
                underscoreFound = false;
            else if (rangeFound | rangeNot)
            {
                // Trace for pattern "[a-c]x" and str "bx": the bracket leaves pos at 'x' with
                // range A..C. 'B' is in the range, so the flags clear, 'x' then matches, and pos
                // ends past the pattern.
                bool exists = range.Contains(char.ToUpper(charTest));
                if ((rangeNot && exists) || (rangeFound && !exists))
                {
                    // On a failed set, an earlier % lets matching resume from it; without one the
                    // whole match fails.
                    if (percentPos >= 0)
                        pos = percentPos;
                    else
                    {
                        match = false;
                        break;
                    }
                }
                rangeNot = rangeFound = false;
            }
            else if (char.ToUpper(charTest) == char.ToUpper(charRef))
                pos++;
            else if (percentPos >= 0)
                pos = percentPos;
            else
            {
                match = false;
                break;
            }
        }

        // The match succeeds only if the pattern is used up, or only % characters remain, since
        // those can match an empty tail.
        exit = pos >= pattern.Length;

        if (match && !exit)
        {
            bool onlyPercentLeft = true;
            for (int i = pos; i < pattern.Length; i++)
            {
                if (pattern[i] != '%')
                {
                    onlyPercentLeft = false;
                    break;
                }
            }
            if (onlyPercentLeft)
                exit = true;
        }

        return match && exit;
    }

    /// <summary>
    /// Process-wide static switches, so a change is seen by every caller at once.
    /// </summary>
    public static bool sqlDateTimeDefaultToLocalTime = false;
    public static bool sqlDateTimeDefaultToLocalTimeChanged = false;
}
