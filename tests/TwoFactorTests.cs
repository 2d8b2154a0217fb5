using System;
using System.Windows.Forms;
using galrarix.Library.Security2FA;
using Xunit;

namespace galrarix.Tests
{
    // The 2FA dialog shows Util.Preview(secret) and accepts the typed code through Util.IsValidSecret.
    [Collection("SALES engine")]   // the sign-in dialog's user is kept in EngineQueryTests.Core()'s system database
    public class TwoFactorTests
    {
        private const string Secret = "GEZDGNBVGY3TQOJQGEZDGNBVGY3TQOJQ";

        [Fact]
        public void PreviewCodeIsAcceptedAndAnotherCodeIsNot()
        {
            string code = Util.Preview(Secret);
            Assert.Matches("^[0-9]{6}$", code);
            Assert.True(Util.IsValidSecret(Secret, code));
            string other = ((int.Parse(code) + 500000) % 1000000).ToString("D6");
            Assert.False(Util.IsValidSecret(Secret, other));
        }

        [Fact]
        public void SecretThatIsNotBase32GivesNoCode()
        {
            Assert.Equal("", Util.Preview("not base32!"));
            Assert.False(Util.IsValidSecret("not base32!", "123456"));
        }

        [Fact]
        public void SignInDialogBuiltOnTheCore_UsersCurrentCodeAndLogin_Succeeds()
        {
            // The 2FA sign-in dialog built with the Core constructor: the user's current six-digit code typed and Login
            // closes it with success.
            var core = EngineQueryTests.Core();
            core.server.user.Load();
            if (!core.server.user.FindCode("kai", out galrarix.Server.User.Item kai))
            {
                kai = new galrarix.Server.User.Item("kai", "Kai", false);
                kai.password = "s3cret-Pass";
                kai.TwoFASet("SL_2FA_@", Secret, "", false);
                Assert.True(core.server.user.Add(kai));
            }
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            bool signedIn;
            using (var dialog = new galrarix.Windows.Security.TwoFactorAuthEnter(core, null, EngineQueryTests.Session, "kai", "s3cret-Pass"))
            {
                int ticks = 0;
                var timer = new Timer { Interval = 500 };
                timer.Tick += (sender, e) =>
                {
                    if (++ticks > 20) { timer.Stop(); for (int i = Application.OpenForms.Count - 1; i >= 0; i--) Application.OpenForms[i].Close(); }
                    else if (ticks == 2)
                    {
                        dialog.Controls.Find("txTwoFactorCode", true)[0].Text = Util.Preview(Secret);
                        dialog.BeginInvoke((Action)((Button)dialog.AcceptButton).PerformClick);
                    }
                };
                timer.Start();
                signedIn = dialog.Display();
                timer.Stop();
            }
            Assert.True(signedIn);
        }
    }
}
