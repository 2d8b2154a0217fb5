namespace galrarix.Library.Security2FA
{
    /// <summary>
    /// The current one-time code of a base32 secret as a number (GetCode throws for a secret that is not
    /// base32).
    /// </summary>
    public class Calculate
    {
        private readonly string _secret;

        public Calculate(string secret)
        {
            _secret = secret;
        }

        public int GetCode()
        {
            return int.Parse(Util.Preview(_secret));
        }
    }
}
