/*
 * Checks server sign-in and related server pieces. Passwords are validated against a user list
 * whose items carry a CRC. A second-factor code is checked against one produced by an independent
 * TOTP generator in this class. C# scripts are compiled, stamped with a date and loaded.
 * PostgreSQL and SQLite connection templates are told apart by their code.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>Server sign-in, second factor, process script compiling and connection templates (006 Server, Library, Connection).</summary>
    public class SchemaServerTests
    {
        /// <summary>
        /// Stores a CRC computed over the account as it stands after the password is set. Any later
        /// change to the account without recomputing the CRC makes ValidateUser refuse it.
        /// </summary>
        private static galrarix.Server.User.Item UserAdd(galrarix.Server.User.List list, string code, string password)
        {
            var item = new galrarix.Server.User.Item(code, code, false);
            item.password = password;
            item.crc = item.CrcCalculate(galrarix.Server.User.Item.CrcVersion.V2, galrarix.Server.User.Item.CrcMethod.Default);
            list.items.Add(item);
            return item;
        }

        [Fact]
        public void UserValidate_AcceptsOnlyTheStoredPasswordOfAnEnabledUntamperedAccount()
        {
            var list = new galrarix.Server.User.List();
            list._syncUserInitializeDone = true;
            var jo = UserAdd(list, "jo", "s3cret");

            // Success hands back the very item stored in the list.
            Assert.True(list.ValidateUser("jo", "s3cret", true, out var found));
            Assert.Same(jo, found);
            // Passwords are compared case-sensitively, and an unknown user is refused.
            Assert.False(list.ValidateUser("jo", "S3CRET", true, out _));
            Assert.False(list.ValidateUser("nobody", "s3cret", true, out _));
            // No password is a Windows-integrated sign-in, which a plain account cannot use.
            Assert.False(list.ValidateUser("jo", null, true, out _));

            jo.disabled = true;
            Assert.False(list.ValidateUser("jo", "s3cret", true, out _));
            jo.disabled = false;
            jo.email = "other@example.org";   // changed in mdUserAccounts without a new CRC
            // Only the CRC changed state here, since the password is correct and the account is
            // enabled again.
            Assert.False(list.ValidateUser("jo", "s3cret", true, out _));
        }

        /// <summary>RFC 6238 code (HMAC-SHA1, 30 s, 6 digits) for a base32 secret, computed here independently.</summary>
        private static string Totp(string base32, long step)
        {
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            var key = new System.Collections.Generic.List<byte>();
            int buffer = 0, bits = 0;
            foreach (char c in base32)
            {
                // Each base32 character appends five bits. Whenever eight or more bits are
                // pending, the top eight become a key byte. Only the low 13 bits of buffer are
                // ever read, so bits lost when the int shifts past 32 bits do not matter. For
                // example, a 32-character secret gives 160 bits, which is 20 key bytes.
                buffer = (buffer << 5) | alphabet.IndexOf(c);
                bits += 5;
                if (bits >= 8) { key.Add((byte)(buffer >> (bits - 8))); bits -= 8; }
            }
            byte[] counter = BitConverter.GetBytes(step);
            // The time-step counter is hashed as an eight-byte big-endian number.
            if (BitConverter.IsLittleEndian) Array.Reverse(counter);
            byte[] hash = new HMACSHA1(key.ToArray()).ComputeHash(counter);
            // The low nibble of the last hash byte picks an offset of 0 to 15. So o + 3 is at most
            // 18, inside the 20-byte SHA-1 hash. The top bit is masked to keep v positive, and the
            // result is reduced to six zero-padded digits.
            int o = hash[19] & 0x0f;
            int v = ((hash[o] & 0x7f) << 24) | (hash[o + 1] << 16) | (hash[o + 2] << 8) | hash[o + 3];
            return (v % 1000000).ToString("D6");
        }

        [Fact]
        public void TwoFactor_CodeOfTheCurrentTimeStepIsAcceptedOthersAreRefused()
        {
            const string secret = "GEZDGNBVGY3TQOJQGEZDGNBVGY3TQOJQ";
            var list = new galrarix.Server.User.List();
            var jo = new galrarix.Server.User.Item("jo", "Jo", false);
            // The secret, device label and lock flag round-trip through TwoFASet and
            // TwoFAGetSecret under the same "SL_2FA_@" argument.
            jo.TwoFASet("SL_2FA_@", secret, "laptop", false);
            Assert.Equal(secret, jo.TwoFAGetSecret("SL_2FA_@", out string devices, out bool locked));
            Assert.Equal("laptop", devices);
            Assert.False(locked);

            // The current 30-second step counts from the Unix epoch in UTC. Step + 5 is 150 s
            // ahead and is refused.
            long step = (long)Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds / 30);
            Assert.True(list._ValidateUserTwoFactor(jo, "jo", "pwd", Totp(secret, step), false));
            Assert.False(list._ValidateUserTwoFactor(jo, "jo", "pwd", Totp(secret, step + 5), false));
            // An empty code is refused on a normal sign-in.
            Assert.False(list._ValidateUserTwoFactor(jo, "jo", "pwd", "", false));
            Assert.True(list._ValidateUserTwoFactor(jo, "jo", "pwd", "", true));   // a user token sign-in needs no code
        }

        [Fact]
        public void ProcessScript_CompilesStampedWithTheProductVersionDateAndLoads()
        {
            // A unique DLL path per run avoids clashing with a loaded or earlier file.
            string dll = Path.Combine(Path.GetTempPath(), "galrarix_test_" + Guid.NewGuid().ToString("N") + ".dll");
            var version = new DateTime(2021, 3, 4, 5, 6, 7);
            var scripting = new galrarix.Library.Scripting.Main();
            scripting.CompileCSharp("public class ScriptHost { public int Run() { return 6 * 7; } }", dll, false, new galrarix.Library.Scripting.DllResolverDetailsList(), version);

            // Start-up recompiles only when the DLL's creation time differs from the product version date.
            Assert.Equal(version, File.GetCreationTime(dll));
            var assembly = galrarix.Library.Scripting.Main.LoadDLL(dll, Path.GetFileName(dll));
            var host = assembly.CreateInstance("ScriptHost");
            // The loaded assembly exposes ScriptHost by name. Run's boxed int 42 proves the
            // compiled code executes.
            Assert.Equal(42, host.GetType().GetMethod("Run").Invoke(host, null));

            // A type error fails compilation with an Exception whose message carries the
            // compiler's error code. A null resolver list is accepted on this path.
            var error = Assert.Throws<Exception>(() => scripting.CompileCSharp("public class Broken { int Run() { return \"x\"; } }", dll + ".2.dll", false, null, version));
            Assert.Contains("CS0029", error.Message);
        }

        [Fact]
        public void ConnectionTemplates_PostgreSqlAndSqliteAreOtherPlatformsToldApartByCode()
        {
            var templates = new galrarix.Connection.Template.List();
            templates.CreateStandardDefaults();
            Assert.True(templates.FindCode("PostgreSQL", out var postgres));
            // PostgreSQL shares the Other platform, so ItemDetails must use the template's code to
            // set IsPostgreSQL and IsSQLite.
            Assert.Equal(galrarix.Connection.Platform.Other, postgres.platform);
            Assert.True(new galrarix.Connection.ItemDetails(postgres).IsPostgreSQL);
            Assert.False(new galrarix.Connection.ItemDetails(postgres).IsSQLite);

            // A template created with code "SQLite" is detected as SQLite even though its platform
            // is also Other.
            var sqlite = new galrarix.Connection.Template.Item(galrarix.Connection.Platform.Other, false, "SQLite");
            Assert.True(new galrarix.Connection.ItemDetails(sqlite).IsSQLite);
        }
    }
}
