/*
 * Checks the two-factor helpers. The code Preview gives for a base32 secret must be six digits, be
 * accepted, and another code must be refused. A secret that is not base32 gives no code and never
 * matches.
 */
using galrarix.Library.Security2FA;
using Xunit;

namespace galrarix.Tests
{
    // The 2FA dialog shows Util.Preview(secret) and accepts the typed code through Util.IsValidSecret.
    public class TwoFactorTests
    {
        private const string Secret = "GEZDGNBVGY3TQOJQGEZDGNBVGY3TQOJQ";

        [Fact]
        public void PreviewCodeIsAcceptedAndAnotherCodeIsNot()
        {
            string code = Util.Preview(Secret);
            Assert.Matches("^[0-9]{6}$", code);
            Assert.True(Util.IsValidSecret(Secret, code));
            // Adding 500000 modulo a million always changes the code and keeps six digits: 123456
            // gives 623456, and 700001 gives 200001.
            string other = ((int.Parse(code) + 500000) % 1000000).ToString("D6");
            Assert.False(Util.IsValidSecret(Secret, other));
        }

        [Fact]
        public void SecretThatIsNotBase32GivesNoCode()
        {
            Assert.Equal("", Util.Preview("not base32!"));
            Assert.False(Util.IsValidSecret("not base32!", "123456"));
        }
    }
}
