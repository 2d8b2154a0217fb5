/*
 * Builds client identification strings for the current WCF web request: the caller's remote
 * address, optionally with a port and shortened; a fingerprint joining that address with an MD5 of
 * the User-Agent, Accept-Language and Host headers and the cookie's userName value; and a string
 * read from an HMAC-checked, decrypted login cookie. Every method reads the current
 * OperationContext or WebOperationContext, so it gives useful output only while a request is being
 * handled. Failures are caught and turned into an empty string.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.IO;
using System.Text;
using galrarix.Library;

namespace galrarix.Service.Contract
{
    /// <summary>
    /// funkcie ktore moze vyuzit kod na strane klienta
    /// </summary>
    public partial class Library
    {
        /// <summary>
        /// IP adresa, User agent, Accept-Language, Host, User, vrati IP adresu, hodnotu MD5 a meno pouzivatela
        /// </summary>
        public static String UserClientHashGet()
        {
            try
            {
                // Uppercasing makes the hexadecimal letters of IPv6 addresses compare the same
                // regardless of their case.
                String r = AdddressIpGet().ToUpper();
                WebHeaderCollection httpHeader = WebOperationContext.Current.IncomingRequest.Headers;
                if (httpHeader != null)
                {
                    String useragent = WebOperationContext.Current.IncomingRequest.UserAgent;
                    if (useragent == null) useragent = "";
                    String cookie = httpHeader.Get("Cookie");
                    if (cookie == null) cookie = "";
                    String cookie_username = "";
                    if (cookie.Contains("userName="))
                    {
                        // Appending "&" gives FindBlock a closing delimiter even when userName= is
                        // the last item in the cookie.
                        cookie += "&";
                        if (Strings.FindBlock("userName=", "&", ref cookie, out _, out String tmp_username))
                        {
                            cookie_username = tmp_username;
                        }                
                    }
                    String langs = httpHeader.Get("Accept-Language");
                    if (langs == null) langs = "";

                    String host = httpHeader.Get("Host");
                    if (host == null) host = "";
               
                    // The result has the form "ADDRESS:md5hash[User:name]", or ends with "[User:]"
                    // when no userName was found; without headers it is just the address.
                    r = r + ":" + Data.HashMD5(useragent + "_;" + langs + "_" + host) + "[User:" + cookie_username + "]";
                }
                return r;
            }
            catch
            {
                // Any exception, for example one raised when there is no web operation context,
                // yields an empty string rather than a partial value.
                return "";
            }
        }
        /// <summary>
        /// IP adresa odkial poslali request
        /// </summary>
        public static String AdddressIpGet()
        {
            try
            {
                // The cast fails if the remote endpoint property is missing, and the catch then
                // returns an empty string.
                RemoteEndpointMessageProperty property = (RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name];
                return property.Address;
            }
            catch
            {
                return "";
            }
        }
        public static String AdddressIpGet(Boolean compress, Boolean getPort)
        {
            try
            {
                RemoteEndpointMessageProperty property = (RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name];
                if (compress)
                {
                    if (property.Address == null) return "";
                    String r = property.Address;
                    if (getPort)
                    {
                        // The port is written in hexadecimal with at least two digits, so 443
                        // becomes "1BB" and 8080 becomes "1F90".
                        r += ":" + String.Format("{0:X2}", property.Port);
                    }  
                    // Addresses longer than 25 characters lose their '%' and ':' characters; if
                    // still too long, the result is rebuilt with only the last two hex digits of
                    // the port (8080 gives "90"), and the final string may still exceed 25.
                    if (r.Length>25)
                    {
                        r = r.Replace("%", "").Replace(":", "");
                        if (r.Length > 25)
                        {
                            r= property.Address;
                            if (getPort)
                            {
                                r += ":" + Strings.Right(String.Format("{0:X2}", property.Port),2);
                            }
                            r = r.Replace("%", "").Replace(":", "");
                        }
                    }
                    return r;
                }
                else
                {
                    if (property.Address == null) return "";
                    if (getPort)
                    {
                        return property.Address + ":" + property.Port.ToString();
                    }
                    return property.Address;
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// user login cookie
        /// </summary>
        public static String FormsAuthentication_OnAuthenticate(String cookieValue)
        {
            try
            {   
                byte[] encryptedData = Data.HexToArray(cookieValue);
                int num;
                bool valid = true;
                using (HMACSHA1 algorithm = new HMACSHA1(Data.HexToArray(_webAspAuthorizationValidationKey)))
                {
                    // HashSize is in bits, so shifting by 3 gives bytes: 160 >> 3 = 20 for
                    // HMACSHA1.
                    num = algorithm.HashSize >> 3;
                    // At least one byte must come before the trailing MAC, so the data needs num +
                    // 1 bytes or more.
                    if ((encryptedData.Length - 1) < num)
                    {
                        return "";
                    }
                    // The MAC covers everything except the last num bytes and is compared byte by
                    // byte with that tail; a mismatch only clears valid, and the loop keeps going.
                    byte[] num2 = algorithm.ComputeHash(encryptedData, 0, encryptedData.Length - num);
                    for (int i = 0; i < num2.Length; i++)
                    {
                        if (num2[i] != encryptedData[(encryptedData.Length - num) + i])
                        {
                            valid = false;
                        }
                    }
                }
                byte[] decryptedData = null;
                int ivLength = 0;
                using (Rijndael algo = Rijndael.Create())
                {
                    // The IV length gives the Rijndael block size and feeds the minimum length
                    // check after decryption.
                    ivLength = algo.IV.Length;
                    algo.Key = Data.HexToArray(_webAspAuthorizationDecryptionKey);
                    using (ICryptoTransform transform = algo.CreateDecryptor())
                    {
                       decryptedData = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length - num);
                    }
                    // Decryption still runs when the MAC check failed, but its output is discarded
                    // here.
                    if (!valid) decryptedData = null;
                }
                if ((decryptedData == null) || (decryptedData.Length < (51 + ivLength))) return "";

                using (MemoryStream stream = new MemoryStream(decryptedData, 0, decryptedData.Length, false))
                {
                    using (BinaryReader reader = new BinaryReader(stream, Encoding.Unicode))
                    {
                        try
                        {
                            // Because the loop uses <=, it skips _webAspAuthorizationOffset + 1
                            // bytes before the string.
                            for (int i = 0; i <= _webAspAuthorizationOffset; i++)
                            {
                                reader.ReadByte();
                            }
                            // Read errors from a truncated buffer are caught, and the method falls
                            // through to return an empty string.
                            return FormsAuthentication_OnAuthenticateReadString(reader);
                        }
                        catch { };
                    }
                }                                 
            }
            catch
            {
                
            }
            return "";
        }
        static String FormsAuthentication_OnAuthenticateReadString(BinaryReader reader)
        {
            // The length is a 7-bit encoded integer: each byte adds its low 7 bits, and a set high
            // bit means another byte follows, so 0x85 0x01 gives 5 + (1 << 7) = 133.
            int num = 0;
            byte num2;
            int num3 =0;
            do
            {
                num2 = reader.ReadByte();
                num |= (num2 & 0x7f) << ((int)((num3 * 7) & 0x1f));
                num3++;
            }
            while ((num2 & 0x80) != 0);
            // With Encoding.Unicode, ReadChars reads num UTF-16 characters, which is two bytes
            // each.
            return new string(reader.ReadChars(num));
        }
    }
}
