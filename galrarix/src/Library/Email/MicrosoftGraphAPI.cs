/*
 * Sends mail through the Microsoft Graph API as an application, using a tenant, client ID and
 * client secret. Send starts SendTask on a thread-pool task and returns at once, without waiting
 * for it. Errors are written to the event log and rethrown inside that discarded task, so the
 * caller of Send never sees them. SendTask collects the attachment files, maps free-text
 * importance to Graph's Importance, builds recipient lists with EmailListGet, wraps plain text in
 * HTML when asked, and posts the message from the sender's mailbox.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Azure.Identity;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.SendMail;
using HeyRed.Mime;

namespace galrarix.Library.Email
{
    public class MicrosoftGraphAPI
    {
        /// <summary>
        /// Splits a semicolon-separated string and keeps only the entries for which Data.ValEmail
        /// returns non-empty text. Null or empty input gives an empty list, never null, so the
        /// result can be assigned straight to CC and BCC.
        /// </summary>
        public static List<Recipient> EmailListGet(string emailList)
        {
            List<Recipient> list = new List<Recipient>();
            if (string.IsNullOrEmpty(emailList))
            {
                return list;
            }
            foreach (string s in emailList.Split(new char[]{';'}))
            {
                string text = Data.ValEmail(s);
                if (!string.IsNullOrEmpty(text))
                {
                    list.Add(new Recipient
                    {
                        EmailAddress = new EmailAddress
                        {
                            Address = text
                        }
                    });
                }
            }
            return list;
        }

        public static void Send(string tenantId, string clientId, string clientSecret, string emailFrom, string emailToList, string ccToList, string bccToList, string subject, string message, bool isHtml, string importanceLNH, string[] fileAttachments)
        {
            // The task is neither awaited nor returned, so Send finishes before the mail is sent.
            Task.Run(async () =>
            {
                try
                {
                    await SendTask(tenantId, clientId, clientSecret, emailFrom, emailToList, ccToList, bccToList, subject, message, isHtml, importanceLNH, fileAttachments);
                }
                catch (Exception ex)
                {
                    string text = ex.Message;
                    if (ex.InnerException != null)
                    {
                        // Appends the inner exception's full ToString, including its stack trace,
                        // to the text that is logged and rethrown.
                        text = text + "\r\n" + ex.InnerException.ToString();
                    }
                    Debug.Log.EventLog(EventLogEntryType.Warning, "Email ERROR on OAuth 2 Tenant ID:" + tenantId + "\r\nClient ID:" + clientId + "\r\nFrom Address:" + emailFrom + "\r\nTo Address:" + emailToList + "\r\nSubject:" + subject + "\r\nError:" + text);
                    throw new Exception("Email error on OAuth 2 Tenant ID:" + tenantId + " From Address:" + emailFrom + "\r\n" + text);
                }
            });
        }

        /// <summary>
        /// Returns quietly without sending when the sender or the To list is empty, or when both
        /// subject and message are empty. It also skips sending when no To entry passes
        /// EmailListGet.
        /// </summary>
        public static async Task SendTask(string tenantId, string clientId, string clientSecret, string emailFrom, string emailToList, string ccToList, string bccToList, string subject, string message, bool isHtml, string importanceLNH, string[] fileAttachments)
        {
            if (!string.IsNullOrEmpty(emailFrom) && !string.IsNullOrEmpty(emailToList))
            {
                if (!string.IsNullOrEmpty(subject) || !string.IsNullOrEmpty(message))
                {
                    GraphServiceClient graphClient = new GraphServiceClient(new ClientSecretCredential(tenantId, clientId, clientSecret), null);
                    List<Attachment> list = new List<Attachment>();
                    if (fileAttachments != null)
                    {
                        foreach (string path in fileAttachments)
                        {
                            // Blank entries and paths that don't exist are skipped without error.
                            // Each file is read whole into memory, and MimeTypesMap picks its MIME
                            // type from the file name.
                            if (path.Trim().Length != 0 && System.IO.File.Exists(path.Trim()))
                            {
                                byte[] contentBytes = System.IO.File.ReadAllBytes(path);
                                string name = System.IO.Path.GetFileName(path);
                                string mimeType = MimeTypesMap.GetMimeType(path);
                                FileAttachment item = new FileAttachment
                                {
                                    Name = name,
                                    ContentType = mimeType,
                                    ContentBytes = contentBytes
                                };
                                list.Add(item);
                            }
                        }
                    }
                    // Importance defaults to Normal. The text is upper-cased and matched by
                    // prefix: "n" maps to Normal, "-1" or "low" to Low, and "1", "high",
                    // "critical", "important" or "extreme" to High. Anything else, such as "0" or
                    // "urgent", stays Normal.
                    Importance value = Importance.Normal;
                    if (!string.IsNullOrEmpty(importanceLNH))
                    {
                        importanceLNH = importanceLNH.ToUpper();
                        if (importanceLNH.StartsWith("N"))
                        {
                            value = Importance.Normal;
                        }
                        else if (importanceLNH.Equals("-1") || importanceLNH.StartsWith("LOW"))
                        {
                            value = Importance.Low;
                        }
                        else if (importanceLNH.Equals("1") || importanceLNH.StartsWith("HIGH") || importanceLNH.StartsWith("CRIT") || importanceLNH.StartsWith("IMP") || importanceLNH.StartsWith("EXTR"))
                        {
                            value = Importance.High;
                        }
                    }
                    List<Recipient> list2 = EmailListGet(emailToList);
                    if (list2.Count != 0)
                    {
                        // The "<html" check ignores case. Without that tag, line breaks become <br
                        // /> and the text is wrapped in a minimal Arial-styled document, so
                        // "Hi\r\nBye" is sent as "Hi<br />Bye" inside the body.
                        if (isHtml && !message.ToLower().Contains("<html"))
                        {
                            string text = message.Replace("\r\n", "<br />").Replace("\n", "<br />");
                            message = "<html>\r\n<body style='font-family: Arial;font-size:12' >\r\n" + text + "\r\n</body>\r\n</html>";
                        }
                        Message message2 = new Message
                        {
                            Subject = subject,
                            Body = new ItemBody
                            {
                                ContentType = isHtml ? BodyType.Html : BodyType.Text,
                                Content = message
                            },
                            ToRecipients = list2,
                            CcRecipients = EmailListGet(ccToList),
                            BccRecipients = EmailListGet(bccToList),
                            Importance = value,
                            Attachments = list
                        };
                        // Posts as the user named by emailFrom. SaveToSentItems keeps a copy in
                        // that user's Sent Items.
                        await graphClient.Users[emailFrom].SendMail.PostAsync(new SendMailPostRequestBody
                        {
                            Message = message2,
                            SaveToSentItems = true
                        });
                    }
                }
            }
        }
    }
}
