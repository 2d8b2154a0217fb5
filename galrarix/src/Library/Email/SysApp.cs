/*
 * Sends mail over SMTP with System.Net.Mail, using settings passed to the constructor. Send checks
 * the settings and its inputs and reports failure through a bool and an error message rather than
 * by throwing. It then builds the message from semicolon-separated address lists filtered by
 * Data.ValEmail and sends it either synchronously or asynchronously, as the settings say.
 * AutoSetup builds a settings item from raw values: it tries to decrypt the password and, when no
 * usable host is given, picks host, port and SSL from the sender's address.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace galrarix.Library.Email
{
    public class SysApp
    {
        /// <summary>
        /// Set once by the constructor and read by every Send. When it is null, every Send returns
        /// false with the setup message.
        /// </summary>
        private galrarix.Client.Settings.Email.Item _settings;

        public SysApp(galrarix.Client.Settings.Email.Item emailSettings)
        {
            _settings = emailSettings;
        }

        public bool Send(string from, string to, string cc, string bcc, string subject, string message, string priotiy, bool isHtml, out string errMess)
        {
            // Starts as the setup message so that every early false return below reports it. Only
            // a finished send clears it, and the catch replaces it with the exception text.
            errMess = "Invalid Email Setup";
            try
            {
                if (_settings == null)
                {
                    return false;
                }
                if (!_settings.enabled)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(from))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(to))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(subject))
                {
                    return false;
                }
                // Only looks for an '@' anywhere in the raw list. The filter below decides which
                // entries are used, and Send fails if none of them passes.
                if (!to.Contains("@"))
                {
                    return false;
                }
                MailMessage mailMessage = new MailMessage();
                // MailAddress throws on a malformed sender; the catch turns that into a runtime
                // error message.
                mailMessage.From = new MailAddress(from.Trim());
                string[] array = to.Trim().Split(new char[]{';'});
                bool flag = false;
                for (int i = 0; i < array.Length; i++)
                {
                    string text = Data.ValEmail(array[i]);
                    if (!string.IsNullOrEmpty(text))
                    {
                        flag = true;
                        mailMessage.To.Add(text);
                    }
                }
                if (!flag)
                {
                    return false;
                }
                // Unlike To, the CC and BCC lists may end up empty. Invalid entries there are
                // dropped without failing the send.
                if (!string.IsNullOrEmpty(cc))
                {
                    array = cc.Trim().Split(new char[]{';'});
                    for (int j = 0; j < array.Length; j++)
                    {
                        string ccAddress = Data.ValEmail(array[j]);
                        if (!string.IsNullOrEmpty(ccAddress))
                        {
                            mailMessage.CC.Add(ccAddress);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(bcc))
                {
                    array = bcc.Trim().Split(new char[]{';'});
                    for (int k = 0; k < array.Length; k++)
                    {
                        string bccAddress = Data.ValEmail(array[k]);
                        if (!string.IsNullOrEmpty(bccAddress))
                        {
                            mailMessage.Bcc.Add(bccAddress);
                        }
                    }
                }
                mailMessage.Subject = Strings.FormatObject(subject);
                mailMessage.Body = Strings.FormatObject(message);
                mailMessage.IsBodyHtml = Data.ValBool(isHtml);
                SmtpClient smtpClient = new SmtpClient();
                smtpClient.UseDefaultCredentials = false;
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                smtpClient.Host = _settings.host;
                smtpClient.EnableSsl = _settings.useSSL;
                // A blank, unparsable or non-positive port leaves SmtpClient's default port in
                // place. For example "587" sets port 587, while "" or "0" keeps the default.
                if (_settings.port.Length > 0 && Data.ValInt(_settings.port) > 0)
                {
                    smtpClient.Port = Data.ValInt(_settings.port);
                }
                // The literal "<blank>" is removed from the stored user name and password, so a
                // stored value of "<blank>" becomes an empty credential.
                smtpClient.Credentials = new NetworkCredential(_settings.userName.Replace("<blank>", ""), _settings.password.Replace("<blank>", ""));
                // A Data.ValInt result of -1 maps to Low, 1 to High, and any other result to
                // Normal. Words such as "High" count only if ValInt returns 1 for them.
                int num = Data.ValInt(priotiy);
                if (num == -1)
                {
                    mailMessage.Priority = MailPriority.Low;
                }
                else if (num == 1)
                {
                    mailMessage.Priority = MailPriority.High;
                }
                else
                {
                    mailMessage.Priority = MailPriority.Normal;
                }
                // With sendAsync set, this returns true as soon as the send is queued and passes
                // this instance as the user token. A later delivery failure shows up in neither
                // the return value nor errMess.
                if (_settings.sendAsync)
                {
                    smtpClient.SendAsync(mailMessage, this);
                }
                else
                {
                    smtpClient.Send(mailMessage);
                }
                errMess = "";
                return true;
            }
            catch (Exception ex)
            {
                errMess = "Email runtime error: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns "" on success or an error message otherwise. The settings item is created first
        /// and passed back through the out parameter, so a partly filled item is returned even when
        /// the username check fails.
        /// </summary>
        private string AutoSetup(string emailFrom, string host, int portNo, bool useSSL, string userName, string password, out galrarix.Client.Settings.Email.Item emailSettings)
        {
            emailSettings = new galrarix.Client.Settings.Email.Item();
            if (host != null)
            {
                emailSettings.host = host.Trim();
            }
            if (portNo > 0)
            {
                emailSettings.port = portNo.ToString();
            }
            if (userName != null)
            {
                emailSettings.userName = userName.Trim();
            }
            if (password != null)
            {
                emailSettings.password = password;
            }
            // The password is first tried as TripleDES ciphertext. If decryption throws or gives
            // empty text, the original value is kept, so both encrypted and plain passwords work.
            if (emailSettings.password.Length > 0)
            {
                try
                {
                    string text = Data.DecryptTripleDES("ENCRYPTION_KEY_PLACEHOLDER", emailSettings.password);
                    if (text != null && text.Length > 0)
                    {
                        emailSettings.password = text;
                    }
                }
                catch
                {
                }
            }
            // This check uses the untrimmed argument and comes after the fields have been copied.
            if (string.IsNullOrEmpty(userName))
            {
                return "Require email Username";
            }
            // Auto-detection runs only when the host is blank, equals "auto" in any case, or still
            // contains the text "SmtpHostName". Any other host skips this block, so host, port and
            // SSL are left as already set.
            if (emailSettings.host.Length == 0 || emailSettings.host.Equals("auto", StringComparison.OrdinalIgnoreCase) || emailSettings.host.ToLower().Contains("SmtpHostName".ToLower()))
            {
                // The branches match substrings of the whole sender address in order, and the
                // first match wins, so a word in the local part can also pick a branch. A portNo
                // above zero is kept; otherwise the branch's port is used. Every branch turns SSL
                // on. For example, a sender matching the second branch gets port 587 with portNo
                // 0, but keeps 2525 with portNo 2525.
                if (emailFrom.ToLower().Contains("gmail.com"))
                {
                    emailSettings.host = "smtp.gmail.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "25";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("hotmail.co") || emailFrom.ToLower().Contains("live.com") || emailFrom.ToLower().Contains("msn.com") || emailFrom.ToLower().Contains("outlook.com"))
                {
                    emailSettings.host = "smtp.live.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "587";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("yahoo"))
                {
                    emailSettings.host = "smtp.mail.yahoo.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "465";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("gmx"))
                {
                    emailSettings.host = "mail.gmx.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "587";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("icloud"))
                {
                    emailSettings.host = "smtp.mail.me.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "587";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("o2."))
                {
                    emailSettings.host = "smtp.o2.ie";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "25";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("aol."))
                {
                    emailSettings.host = "smtp.aol.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "587";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("btconnect."))
                {
                    emailSettings.host = "pop3.btconnect.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "25";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("orange."))
                {
                    emailSettings.host = "smtp.orange.net";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "25";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("amazon"))
                {
                    emailSettings.host = "email-smtp.us-west-2.amazonaws.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "587";
                    }
                    emailSettings.useSSL = true;
                }
                else if (emailFrom.ToLower().Contains("office365"))
                {
                    emailSettings.host = "smtp.office365.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "587";
                    }
                    emailSettings.useSSL = true;
                }
                else
                {
                    emailSettings.host = "smtp.office365.com";
                    if (portNo <= 0)
                    {
                        emailSettings.port = "587";
                    }
                    emailSettings.useSSL = true;
                }
            }
            // Falls back to port 25 when neither portNo nor auto-detection set a port.
            if (emailSettings.port.Length == 0)
            {
                emailSettings.port = "25";
            }
            return "";
        }
    }
}
