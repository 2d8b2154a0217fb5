/*
 * Sends one email over SMTP using the host, port, SSL, timeout and credential fields set on the
 * instance before the call, and reports the outcome as a string: empty on success, an explanatory
 * message otherwise. The shorter Send overloads pass an empty priority, plain text and no
 * attachments, and all of them run through the eight-argument version. Exceptions thrown while
 * building or sending are caught and turned into text with configuration hints appended, so Send
 * itself does not throw.
 */
using galrarix.Types;
using galrarix.Eval;
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;
using Jint.Native;
using System.Net.Mail;
using System.IO;

namespace galrarix.Library.JintExtend
{
    public class IO_EmailSmtp
    {
        Sys_Context context;

        public string host = "";
        public int port;
        public bool useSSL = true;
        /// <summary>
        /// Timeout in seconds; it is converted to milliseconds when applied, and only when above
        /// zero.
        /// </summary>
        public int timeOut;
        public string userName = "";
        public string password = "";

        public IO_EmailSmtp(Sys_Context context)
        {
            this.context = context;
        }

        public string Send(string from, string to, string cc, string subject, string message)
        {
            return Send(from, to, cc, subject, message, "", false, null);
        }

        public string Send(string from, string to, string cc, string subject, string message, string priority)
        {
            return Send(from, to, cc, subject, message, priority, false, null);
        }

        public string Send(string from, string to, string cc, string subject, string message, string priority, bool isHtml)
        {
            return Send(from, to, cc, subject, message, priority, isHtml, null);
        }

        /// <summary>
        /// Validation failures return an error string before any mail object is built. The message
        /// and client sit in using blocks, so both are disposed on every return path, including the
        /// early returns for bad recipients or missing attachments.
        /// </summary>
        public string Send(string from, string to, string cc, string subject, string message, string priority, bool isHtml, string[] attachments)
        {
            try
            {

                if (from == null || to == null || subject == null)
                {
                    return "Error: from and to addresses can't be null";
                }

                if (from.Trim().Length == 0 || to.Trim().Length == 0)
                {
                    return "Error: from and to addresses can't be blank";
                }

                if (host == null || host.Length == 0)
                {
                    return "Error: host can't be blank";
                }

                using (MailMessage mailMessage = new MailMessage())
                {
                mailMessage.From = new MailAddress(from.Trim());

                string[] toArray = to.Trim().Split(';');
                bool ok = false;
                for (int inx = 0; inx < toArray.Length; inx++)
                {
                    if (toArray[inx].Trim().Length != 0 && toArray[inx].Contains("@"))
                    {
                        ok = true;
                        mailMessage.To.Add(toArray[inx].Trim());
                    }
                }
                if (!ok)
                {
                    return "";
                }

                // CC entries pass the same filter, but a CC list with no valid entry is not an
                // error.
                if (cc != null)
                {
                    toArray = cc.Trim().Split(';');
                    for (int inx = 0; inx < toArray.Length; inx++)
                    {
                        if (toArray[inx].Trim().Length != 0 && toArray[inx].Contains("@"))
                        {
                            mailMessage.CC.Add(toArray[inx].Trim());
                        }
                    }
                }

                //add a basic style wrapper
                if (isHtml && !message.ToLower().Contains("<html"))
                {
                    // Plain text marked as HTML has its line breaks turned into <br /> tags and is
                    // wrapped in a body with a default font. For example, "Hi\r\nBye" becomes
                    // "Hi<br />Bye" inside that wrapper. A message that already contains <html is
                    // sent unchanged.
                    string m = message.Replace("\r\n", "<br />").Replace("\n", "<br />");
                    message = "<html>\r\n<body style='font-family: Arial;font-size:12' >\r\n" + m + "\r\n</body>\r\n</html>";

                }

                mailMessage.Subject = subject;
                mailMessage.Body = message;
                mailMessage.IsBodyHtml = isHtml;

                using (SmtpClient smtpClient = new SmtpClient())
                {
                smtpClient.UseDefaultCredentials = false;
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                smtpClient.Host = host;
                // Port and timeout keep the SmtpClient defaults when zero or negative; a timeOut
                // of 30 becomes 30000 ms.
                if (port > 0) smtpClient.Port = port;
                smtpClient.EnableSsl = useSSL;
                if (timeOut > 0) smtpClient.Timeout = timeOut * 1000;
                // The literal token <blank> is stripped from the user name and password, so a
                // stored value of "<blank>" yields an empty credential.
                smtpClient.Credentials = new NetworkCredential(userName.Replace("<blank>", ""), password.Replace("<blank>", ""));



                // Priority is matched after lower-casing and trimming. "1", or text starting with
                // high, imp, extr or y, gives High, so "Yes" counts. "-1" or text starting with
                // low gives Low, and anything else gives Normal. An empty string leaves the
                // message's default priority untouched.
                if (priority.Length > 0)
                {
                    priority = priority.ToLower().Trim();
                    if (priority.Equals("1") || priority.StartsWith("high") || priority.StartsWith("imp")
                    || priority.StartsWith("extr") || priority.StartsWith("y"))
                    {
                        mailMessage.Priority = MailPriority.High;
                    }
                    else if (priority.Equals("-1") || priority.StartsWith("low"))
                    {
                        mailMessage.Priority = MailPriority.Low;
                    }
                    else
                    {
                        mailMessage.Priority = MailPriority.Normal;
                    }
                }

                if (attachments != null && attachments.Length != 0)
                {

                    for (int inx = 0; inx < attachments.Length; inx++)
                    {
                        string attachedFile = attachments[inx].Trim();
                        if (attachedFile.Length != 0)
                        {
                            // A missing file stops the whole send and returns a message naming
                            // that path; blank entries are skipped.
                            if (File.Exists(attachedFile) == false)
                            {
                                return "Email attachment file does not exist " + attachedFile;
                            }
                            //if there's attachment(s), attach the file to the mail message
                            Attachment attachmentFile = new Attachment(attachedFile);
                            mailMessage.Attachments.Add(attachmentFile);
                        }
                    }
                }
                smtpClient.Send(mailMessage);
                return "";
                }
                }
            }
            catch (Exception e)
            {
                string errMsg = e.Message;

                // Hints are added by matching text in the exception message. A message containing
                // "5." or mentioning a secure connection gets an extra note about servers refusing
                // external use. The inner exception text and the current host, port and SSL
                // settings are always appended.
                if (errMsg.StartsWith("Failure sending mail", StringComparison.OrdinalIgnoreCase))
                {
                    errMsg += "\r\nCheck you email details like the SMTP host, port, SSL and user details.  "
                           + "If the host looks correct it could be the wrong port or the port is blocked on the firewall.  "
                           + "By using SSL the port number will often change from 25 to 465 or more likely 587.  "
                           + "If using Microsoft Exchange Server, you may need to setup a SMTP relaying on the Mail Server.\r\n";
                }

                if (errMsg.Contains("5.") || errMsg.Contains("requires a secure connection"))
                {
                    errMsg += "\r\nSometimes the emails details are correct but SMTP servers like GMail will not allow external use until "
                            + "the Account Security settings Allow less secure apps is turned on for example.\r\n"
                            + "https://myaccount.google.com/security";
                }

                if (e.InnerException != null)
                {
                    errMsg += "\r\n" + e.InnerException.Message;
                }

                errMsg += "\r\n\r\nCurrent Config is Host: " + host + " Port: " + port + " SSL: " + useSSL;

                return errMsg;
            }
        }
    }
}
