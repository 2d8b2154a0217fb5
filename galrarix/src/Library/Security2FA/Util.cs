using System;
using System.Security.Cryptography;

namespace galrarix.Library.Security2FA
{
    /// <summary>
    /// Second sign-in factor by time-based one-time codes (RFC 6238: HMAC-SHA1 over 30 second steps,
    /// 6 digits) from a base32 secret, as authenticator apps show it. A user record keeps the secret,
    /// the trusted devices and the admin lock together in one encrypted buffer (twoFABuf).
    /// </summary>
    public static class Util
    {
        private const string _access = "SL_2FA_@";
        private const int _stepSeconds = 30;
        private const int _digits = 6;

        public static string TwoFABufGet(string access, string secret, string trustedDevices, bool adminLocked)
        {
            if (access != _access || secret == null || secret.Trim().Length == 0) return "";
            string plain = secret.Trim() + "\t" + (trustedDevices ?? "") + "\t" + (adminLocked ? "1" : "0");
            return galrarix.Library.Data.EncryptTripleDES(access, plain);
        }

        public static string TwoFASecretGet(string access, string buf, out string trustedDevices, out bool adminLocked)
        {
            trustedDevices = "";
            adminLocked = false;
            if (access != _access || buf == null || buf.Length == 0) return "";
            string plain = galrarix.Library.Data.DecryptTripleDES(access, buf);
            if (plain == null) return "";
            string[] parts = plain.Split('\t');
            if (parts.Length > 1) trustedDevices = parts[1];
            if (parts.Length > 2) adminLocked = parts[2] == "1";
            return parts[0];
        }

        /// <summary>
        /// True when the code is the one of the current time step or of the step before or after
        /// (allowing for clock drift).
        /// </summary>
        public static bool IsValidBuf(string buf, string twoFactorCode)
        {
            string trustedDevices;
            bool adminLocked;
            return IsValidSecret(TwoFASecretGet(_access, buf, out trustedDevices, out adminLocked), twoFactorCode);
        }

        /// <summary>
        /// Same check against a plain base32 secret (published queries keep theirs unencrypted),
        /// with the time step in seconds.
        /// </summary>
        public static bool IsValidSecret(string secret, string twoFactorCode, int stepSeconds = _stepSeconds)
        {
            if (twoFactorCode == null || secret == null) return false;
            string code = twoFactorCode.Replace(" ", "").Trim();
            if (code.Length != _digits) return false;
            byte[] key = _Base32Decode(secret);
            if (key == null || key.Length == 0) return false;
            long step = (long)Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds / stepSeconds);
            for (long s = step - 1; s <= step + 1; s++)
            {
                if (_Code(key, s) == code) return true;
            }
            return false;
        }

        /// <summary>The code the secret gives now ("" for a secret that is not base32).</summary>
        public static string Preview(string secret)
        {
            byte[] key = _Base32Decode(secret ?? "");
            if (key == null || key.Length == 0) return "";
            return _Code(key, (long)Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds / _stepSeconds));
        }

        private static string _Code(byte[] key, long step)
        {
            byte[] counter = BitConverter.GetBytes(step);
            if (BitConverter.IsLittleEndian) Array.Reverse(counter);
            byte[] hash;
            using (HMACSHA1 hmac = new HMACSHA1(key)) { hash = hmac.ComputeHash(counter); }
            int offset = hash[hash.Length - 1] & 0x0f;
            int binary = ((hash[offset] & 0x7f) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            return (binary % 1000000).ToString("D6");
        }

        private static byte[] _Base32Decode(string secret)
        {
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            string s = secret.Replace(" ", "").Replace("-", "").TrimEnd('=').ToUpperInvariant();
            byte[] result = new byte[s.Length * 5 / 8];
            int buffer = 0, bits = 0, index = 0;
            foreach (char c in s)
            {
                int v = alphabet.IndexOf(c);
                if (v < 0) return null;
                buffer = (buffer << 5) | v;
                bits += 5;
                if (bits >= 8)
                {
                    result[index++] = (byte)(buffer >> (bits - 8));
                    bits -= 8;
                }
            }
            return result;
        }
    }
}
