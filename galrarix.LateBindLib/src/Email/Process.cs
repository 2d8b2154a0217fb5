/*
 * Turns a text search description into a MailKit IMAP query, then uses it to download messages
 * from a mailbox into a galrarix.Schema email list, optionally writing attachments to disk. Read
 * is the entry point. It fills in host and port defaults, splits the search text on tabs, passes
 * each piece to GetSearchQuery and ANDs the results. It then connects, logs in with the account
 * password, opens the folder read-only and walks the matching message ids. For each message it
 * picks a body and a format, maps priority and importance to the strings 0, 1 and 2, and records
 * attachment details, saving files when a folder is given. Failures come back through the
 * errorMessage out parameter rather than as exceptions, and the list is returned on every path
 * with whatever was read before the failure.
 */
using galrarix.Schema;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;
using MimeKit;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace galrarix.LateBindLib.Email
{
    /// <summary>
    /// Keeps no fields, so calls share no state; each Read creates, uses and disposes its own
    /// ImapClient.
    /// </summary>
    public class Process
    {
        /// <summary>
        /// Maps one search term to a query by testing the normalised text against a chain of
        /// prefixes, where the first match wins. Flag words such as SEEN or NOTDELETED need no
        /// argument, and prefixes ending in a colon use the text after the first colon. An
        /// unrecognised term gives null, which Read reports as invalid criteria. A null input
        /// throws at the Replace call.
        /// </summary>
        public SearchQuery GetSearchQuery(string searchModeX)
        {
            SearchQuery searchQuery = SearchQuery.DeliveredAfter(DateTime.UtcNow.AddDays(-2));
            // Spaces are removed everywhere and the text is upper-cased only for matching, so
            // "Contains Subject:" and "containssubject:" both reach the CONTAINSSUBJECT: branch.
            string searchMode = searchModeX.Replace(" ", "").ToUpper().Trim();
            string searchArg = "";
            if (searchMode.Contains(":"))
            {
                // The argument is cut from the raw searchModeX rather than from the normalised
                // copy, so it keeps the caller's case and inner spaces.
                searchArg = galrarix.Library.Strings.MidZ(searchModeX, (searchModeX.IndexOf(":") + 1));
            }
            // Flag branches compare only the start of the normalised text, so anything after the
            // flag word is ignored: "SEEN:yes" still gives SearchQuery.Seen.
            if (searchMode.StartsWith("NOTRECENT"))
            {
                searchQuery = SearchQuery.NotRecent;
            }
            else if (searchMode.StartsWith("RECENT"))
            {
                searchQuery = SearchQuery.Recent;
            }
            else if (searchMode.StartsWith("NOTSEEN"))
            {
                searchQuery = SearchQuery.NotSeen;
            }
            else if (searchMode.StartsWith("SEEN"))
            {
                searchQuery = SearchQuery.Seen;
            }
            else if (searchMode.StartsWith("NOTFLAGGED"))
            {
                searchQuery = SearchQuery.NotFlagged;
            }
            else if (searchMode.StartsWith("FLAGGED"))
            {
                searchQuery = SearchQuery.Flagged;
            }
            else if (searchMode.StartsWith("NOTANSWERED"))
            {
                searchQuery = SearchQuery.NotAnswered;
            }
            else if (searchMode.StartsWith("ANSWERED"))
            {
                searchQuery = SearchQuery.Answered;
            }
            else if (searchMode.StartsWith("NOTDELETED"))
            {
                searchQuery = SearchQuery.NotDeleted;
            }
            else if (searchMode.StartsWith("DELETED"))
            {
                searchQuery = SearchQuery.Deleted;
            }
            else if (searchMode.StartsWith("NOTDRAFT"))
            {
                searchQuery = SearchQuery.NotDraft;
            }
            else if (searchMode.StartsWith("DRAFT"))
            {
                searchQuery = SearchQuery.Draft;
            }
            else if (searchMode.StartsWith("NEW"))
            {
                searchQuery = SearchQuery.New;
            }
            else if (searchMode.StartsWith("CONTAINSMESSAGE:"))
            {
                // This branch and the shorter CONTAINS: further down both search the whole
                // message. The shorter prefix cannot catch the longer ones, because each of those
                // has a letter after CONTAINS where CONTAINS: has a colon.
                searchQuery = SearchQuery.MessageContains(searchArg);
            }
            else if (searchMode.StartsWith("CONTAINSBODY:"))
            {
                searchQuery = SearchQuery.BodyContains(searchArg);
            }
            else if (searchMode.StartsWith("CONTAINSSUBJECT:"))
            {
                searchQuery = SearchQuery.SubjectContains(searchArg);
            }
            else if (searchMode.StartsWith("CONTAINSCUSTOMFLAG:"))
            {
                // A custom flag is searched as an IMAP keyword.
                searchQuery = SearchQuery.HasKeyword(searchArg);
            }
            else if (searchMode.StartsWith("CONTAINSTO:"))
            {
                searchQuery = SearchQuery.ToContains(searchArg);
            }
            else if (searchMode.StartsWith("CONTAINSFROM:"))
            {
                searchQuery = SearchQuery.FromContains(searchArg);
            }
            else if (searchMode.StartsWith("CONTAINSCC:"))
            {
                searchQuery = SearchQuery.CcContains(searchArg);
            }
            else if (searchMode.Contains("CONTAINSID:"))
            {
                // Unlike the branches around it, this test and the next look for the prefix
                // anywhere in the text rather than at its start; this one searches the Message-Id
                // header for the argument.
                searchQuery = SearchQuery.HeaderContains("Message-Id", searchArg);
            }
            else if (searchMode.Contains("CONTAINSREPLYTOID:"))
            {
                // Finds replies by searching the In-Reply-To header for the given id.
                searchQuery = SearchQuery.HeaderContains("In-Reply-To", searchArg);
            }
            else if (searchMode.StartsWith("CONTAINS:"))
            {
                searchQuery = SearchQuery.MessageContains(searchArg);
            }
            else if (searchMode.StartsWith("GMAILLABEL:"))
            {
                searchQuery = SearchQuery.HasGMailLabel(searchArg);
            }
            else if (searchMode.StartsWith("SENTON:"))
            {
                DateTime resultSendOn = DateTime.Now;
                // The date argument is resolved in three ways. Text starting with DATE goes to
                // ResolverDates, text that Data.IsDate accepts is parsed as a fixed date, and
                // anything else is also handed to ResolverDates. The DATE test is case-sensitive
                // on the raw argument, so a lower-case "date..." still ends up in ResolverDates
                // through the last branch.
                if (searchArg.Trim().StartsWith("DATE"))
                {
                    // This is a dynamic date - resolve it to a date
                    galrarix.LateBindLib.ResolverDates resolverDates = new ResolverDates();
                    resolverDates.Calculate(searchArg.Trim());
                    resultSendOn = resolverDates.result;
                }
                else if (galrarix.Library.Data.IsDate(searchArg))
                {
                    // static date
                    resultSendOn = galrarix.Library.Data.ValDateTime(searchArg);
                }
                else
                {
                    // this is a dynamic date - resolve it to a date
                    galrarix.LateBindLib.ResolverDates resolverDates = new ResolverDates();
                    resolverDates.Calculate(searchArg.Trim());
                    resultSendOn = resolverDates.result;
                }

                // IMAP SENTON compares calendar days, so the time part of the resolved value does
                // not narrow the match.
                searchQuery = SearchQuery.SentOn(resultSendOn);
            }
            else if (searchMode.StartsWith("SENTBEFORE:"))
            {
                DateTime resultSendBefore = DateTime.Now.AddDays(-1);

                // Same three-way resolution as SENTON:, here producing the cutoff for SentBefore.
                if (searchArg.Trim().StartsWith("DATE"))
                {
                    // This is a dynamic date - resolve it to a date
                    galrarix.LateBindLib.ResolverDates resolverDates = new ResolverDates();
                    resolverDates.Calculate(searchArg.Trim());
                    resultSendBefore = resolverDates.result;
                }
                else if (galrarix.Library.Data.IsDate(searchArg))
                {
                    // static date
                    resultSendBefore = galrarix.Library.Data.ValDateTime(searchArg);
                }
                else
                {
                    // this is a dynamic date - resolve it to a date
                    galrarix.LateBindLib.ResolverDates resolverDates = new ResolverDates();
                    resolverDates.Calculate(searchArg.Trim());
                    resultSendBefore = resolverDates.result;
                }

                searchQuery = SearchQuery.SentBefore(resultSendBefore);
            }
            else if (searchMode.StartsWith("SENTAFTER:"))
            {
                DateTime resultSendAfter = DateTime.Now.AddDays(-1);
                // SENTAFTER: maps to SentSince, so messages sent on the resolved day itself also
                // match.
                if (searchArg.Trim().StartsWith("DATE"))
                {
                    // This is a dynamic date - resolve it to a date
                    galrarix.LateBindLib.ResolverDates resolverDates = new ResolverDates();
                    resolverDates.Calculate(searchArg.Trim());
                    resultSendAfter = resolverDates.result;
                }
                else if (galrarix.Library.Data.IsDate(searchArg))
                {
                    // static date
                    resultSendAfter = galrarix.Library.Data.ValDateTime(searchArg);
                }
                else
                {
                    // this is a dynamic date - resolve it to a date
                    galrarix.LateBindLib.ResolverDates resolverDates = new ResolverDates();
                    resolverDates.Calculate(searchArg.Trim());
                    resultSendAfter = resolverDates.result;
                }

                searchQuery = SearchQuery.SentSince(resultSendAfter);
            }
            else if (searchMode.StartsWith("DATE"))
            {
                DateTime resultSendAfter = DateTime.Now.AddDays(-1);

                // This is a dynamic date - resolve it to a date
                galrarix.LateBindLib.ResolverDates resolverDates = new ResolverDates();
                // A term that starts with DATE and has no SENT prefix is a dynamic date on its
                // own. The whole trimmed raw term, not a post-colon argument, goes to
                // ResolverDates, and the result becomes a sent-since bound.
                resolverDates.Calculate(searchModeX.Trim());

                searchQuery = SearchQuery.SentSince(resolverDates.result);
            }
            else if (searchMode.StartsWith("OLDERTHANSECONDS:"))
            {
                // OlderThan and YoungerThan take seconds, so the number parsed by Data.ValInt is
                // used directly here and multiplied up in the branches below.
                searchQuery = SearchQuery.OlderThan(galrarix.Library.Data.ValInt(searchArg));
            }
            else if (searchMode.StartsWith("OLDERTHANMINUTES:"))
            {
                searchQuery = SearchQuery.OlderThan(galrarix.Library.Data.ValInt(searchArg) * 60);
            }
            else if (searchMode.StartsWith("OLDERTHANHOURS:"))
            {
                searchQuery = SearchQuery.OlderThan(galrarix.Library.Data.ValInt(searchArg) * 60 * 60);
            }
            else if (searchMode.StartsWith("OLDERTHANDAYS:"))
            {
                // Converts days to seconds: OLDERTHANDAYS:3 gives 3 * 60 * 60 * 24 = 259200
                // seconds.
                searchQuery = SearchQuery.OlderThan(galrarix.Library.Data.ValInt(searchArg) * 60 * 60 * 24);
            }
            else if (searchMode.StartsWith("YOUNGERTHANSECONDS:"))
            {
                searchQuery = SearchQuery.YoungerThan(galrarix.Library.Data.ValInt(searchArg));
            }
            else if (searchMode.StartsWith("YOUNGERTHANMINUTES:"))
            {
                searchQuery = SearchQuery.YoungerThan(galrarix.Library.Data.ValInt(searchArg) * 60);
            }
            else if (searchMode.StartsWith("YOUNGERTHANHOURS:"))
            {
                searchQuery = SearchQuery.YoungerThan(galrarix.Library.Data.ValInt(searchArg) * 60 * 60);
            }
            else if (searchMode.StartsWith("YOUNGERTHANDAYS:"))
            {
                searchQuery = SearchQuery.YoungerThan(galrarix.Library.Data.ValInt(searchArg) * 60 * 60 * 24);
            }

            else if (searchMode.Contains("<ALL>"))
            {
                // A term containing ALL anywhere, with or without angle brackets, selects every
                // message. Terms only get here when no prefix above matched, so
                // CONTAINSSUBJECT:CALL still searches subjects.
                searchQuery = SearchQuery.All;
            }
            else if (searchMode.Contains("ALL"))
            {
                searchQuery = SearchQuery.All;
            }
            else if (searchMode.TrimStart(null).Length == 0)
            {
                // Blank input also selects every message.
                searchQuery = SearchQuery.All;
            }
            else if (galrarix.Library.Data.IsDate(searchModeX))
            {
                // Last resort: raw text that Data.IsDate accepts as a date becomes a sent-since
                // bound.
                searchQuery = SearchQuery.SentSince(galrarix.Library.Data.ValDateTime(searchModeX));
            }
            else
            {
                // Null marks an unrecognised term; Read turns it into an "Invalid Search Criteria"
                // message and stops before connecting.
                return null;
            }

            return searchQuery;
        }

        /// <summary>
        /// Connects to an IMAP server and returns the messages in folderTarget that match
        /// searchModeX, stopping after rowLimit ids (zero or less means no limit). errorMessage is
        /// empty on success; otherwise it holds the failure text, and the list holds only what was
        /// read before the failure. Attachments are saved only when saveAttachmentsFolder is
        /// non-blank, and then only those whose names contain attachementsContain, ignoring case.
        /// </summary>
        public galrarix.Schema.Email.List Read(string host, string port, string account, string password, string securityMode, string folderTarget, string searchModeX, Int32 rowLimit, string saveAttachmentsFolder, string attachementsContain, bool saveToFolderWithId, out string errorMessage)
        {
            errorMessage = "";
            // Counts the message ids visited, including ones whose download failed. It drives
            // rowLimit and is reported as the row number in error messages.
            int lastStep = 0;
            if (saveAttachmentsFolder == null)
            {
                saveAttachmentsFolder = "";
            }
            saveAttachmentsFolder = saveAttachmentsFolder.Trim();
            // Normalised to empty so the later Length and ToLower calls never meet null.
            if (attachementsContain == null || attachementsContain.Trim().Length == 0)
            {
                attachementsContain = "";
            }
            galrarix.Schema.Email.List schemaEmailList = new Schema.Email.List();
            try
            {
                // A blank folder name defaults to Inbox. A null folderTarget, host, port,
                // securityMode or searchModeX throws inside the try and comes back as
                // errorMessage.
                if (folderTarget.Trim().Length == 0)
                {
                    folderTarget = "Inbox";
                }

                // 993 is the standard IMAP-over-SSL port. A blank port keeps it; otherwise the
                // text is parsed with Data.ValInt, and a result of zero or less falls back to 993
                // further down.
                int portNumber = 993;
                if (port.Trim().Length > 0)
                {
                    portNumber = galrarix.Library.Data.ValInt(port);
                }

                if (host.Trim().Length == 0 || host.Equals("AUTO", System.StringComparison.OrdinalIgnoreCase))
                {
                    // derive the hsot from the account details
                    if (account.ToLower().Contains("gmail"))
                    {
                        host = "imap.gmail.com";
                    }
                    else if (account.ToLower().Contains("live"))
                    {
                        host = "imap-mail.outlook.com";
                    }
                    else if (account.ToLower().Contains("hotmail"))
                    {
                        host = "imap-mail.outlook.com";
                    }
                    else if (account.ToLower().Contains("office"))
                    {
                        host = "imap-mail.outlook.com";
                    }
                    else if (account.ToLower().Contains("outlook"))
                    {
                        host = "imap-mail.outlook.com";
                    }
                    else if (account.ToLower().Contains("gmx"))
                    {
                        host = "imap.gmx.com";
                        // Only changes the port when the given port parsed to zero or less. A
                        // blank port is already 993 at this point, so GMX normally keeps 993.
                        if (portNumber <= 0)
                        {
                            portNumber = 587;
                        }
                    }
                    else if (account.ToLower().Contains("yahoo") && account.ToLower().Contains("uk"))
                    {
                        // The uk test runs before au, and both run before the plain yahoo branch,
                        // so a regional host wins whenever either substring appears anywhere in
                        // the account.
                        host = "imap.mail.yahoo.co.uk";
                    }
                    else if (account.ToLower().Contains("yahoo") && account.ToLower().Contains("au"))
                    {
                        host = "imap.mail.yahoo.au";
                    }
                    else if (account.ToLower().Contains("yahoo"))
                    {
                        host = "imap.mail.yahoo.com";
                    }
                    else if (account.ToLower().Contains("zoho"))
                    {
                        host = "imap.zoho.com";
                    }
                    else if (account.ToLower().Contains("@mail.com"))
                    {
                        host = "imap.mail.com";
                    }
                    else
                    {
                        host = "imap-mail.outlook.com";
                    }
                }
                if (portNumber <= 0)
                {
                    portNumber = 993;
                }
                // start block
                SearchQuery sq;
                // This is the fallback query: if every tab-separated piece is blank, as with an
                // empty searchModeX, sq stays a sent-since bound seven days back from the local
                // clock.
                DateTime dNow = DateTime.Now;
                sq = SearchQuery.SentSince(dNow.AddDays(-7));
                // Several criteria can share one string separated by tabs. Each piece is parsed on
                // its own and the results are ANDed, so "SEEN", a tab, then "CONTAINSFROM:bob"
                // finds seen mail from bob.
                string[] sqx = searchModeX.Split('\t');
                int sqxCounter = 0;
                foreach (string sq1 in sqx)
                {
                    if (sq1.Trim().Length == 0)
                    {
                        continue;
                    }
                    // An invalid piece returns the still-empty list at once, before any connection
                    // is made.
                    SearchQuery sqi = GetSearchQuery(sq1);
                    if (sqi == null)
                    {
                        errorMessage = "Invalid Search Criteria: " + sq1;
                        return schemaEmailList;
                    }
                    // ALL is kept as the whole query only when it is the single piece in the
                    // string. It is recognised by comparing with the shared SearchQuery.All
                    // instance that GetSearchQuery hands back.
                    if (sqi == SearchQuery.All && sqxCounter == 0 && sqx.Length == 1)
                    {
                        sq = SearchQuery.All;
                        break;
                    }
                    else
                    {
                        sqxCounter = sqxCounter + 1;
                    }

                    // sqxCounter counts the pieces used so far. The first becomes the query
                    // outright, replacing the seven-day fallback, and later pieces are ANDed on,
                    // except ALL pieces, since ANDing with everything changes nothing.
                    if (sqxCounter == 1)
                    {
                        sq = sqi;
                    }
                    else if (sqi != SearchQuery.All)
                    {
                        sq = sq.And(sqi);
                    }
                }
                // end block
                using (var client = new ImapClient())
                {
                    // Set security level
                    SecureSocketOptions socket = SecureSocketOptions.SslOnConnect;
                    // Modes are matched by substring in this order, so "SSL/TLS" contains TLS and
                    // gets StartTls. Text matching none of them keeps SslOnConnect.
                    if (securityMode.ToUpper().Contains("AUTO"))
                    {
                        socket = SecureSocketOptions.Auto;
                    }
                    else if (securityMode.ToUpper().Contains("TLS"))
                    {
                        socket = SecureSocketOptions.StartTls;
                    }
                    else if (securityMode.ToUpper().Contains("SSL"))
                    {
                        socket = SecureSocketOptions.SslOnConnect;
                    }
                    else if (securityMode.ToUpper().Contains("NONE"))
                    {
                        socket = SecureSocketOptions.None;
                    }

                    // Certificates are accepted only when validation reported no policy errors, so
                    // self-signed or mismatched certificates make Connect fail.
                    client.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None; // Accept only valid certificates

                    client.Connect(host, portNumber, socket);

                    // Note: since we don't have an OAuth2 token, disable
                    // the XOAUTH2 authentication mechanism.
                    client.AuthenticationMechanisms.Remove("XOAUTH2");

                    // A failed login throws to the outer catch while lastStep is still zero, so no
                    // row number is added to the message.
                    client.Authenticate(account, password);

                    IMailFolder inbox = client.GetFolder(folderTarget);

                    // Read-only access means downloading a message does not set its Seen flag on
                    // the server, and nothing in this method changes flags.
                    inbox.Open(MailKit.FolderAccess.ReadOnly);
                    // The server returns all matching ids at once; rowLimit is applied while
                    // walking them, not inside the query.
                    foreach (var uid in inbox.Search(sq))
                    {
                        lastStep++;
                        // With rowLimit 5, the sixth id makes lastStep 6 and ends the loop, while
                        // zero or less never ends it. Ids whose download fails still count toward
                        // the limit.
                        if (lastStep > rowLimit && rowLimit > 0)
                        {
                            break;
                        }
                        MimeMessage message = null;
                        try
                        {
                            // A message that cannot be downloaded is skipped and does not stop the
                            // rest.
                            message = inbox.GetMessage(uid);
                        }
                        catch
                        {
                            // if we received an invalid email get the next one
                            continue;
                        }
                        string inReplyToId = message.InReplyTo;
                        string messageId = message.MessageId;
                        string bodyFormat = "";

                        // The plain-text part is preferred. If it exists and is not empty, it is
                        // labelled HTML when it looks like markup and TEXT otherwise.
                        string text = message.GetTextBody(MimeKit.Text.TextFormat.Plain);
                        if (text == null)
                        {
                            text = message.GetTextBody(MimeKit.Text.TextFormat.Plain);
                        }

                        if (text != null && text.Length > 0)
                        {
                            // "See <b>this</b>" is labelled HTML, while "a > b" is labelled TEXT
                            // because it has no </, <br>, <b> or <div.
                            if ((text.Contains("</") && text.Contains(">")) || text.Contains("<br>") || text.Contains("<b>") || (text.Contains("<div") && text.Contains(">")))
                            {
                                bodyFormat = "HTML";
                            }
                            else
                            {
                                bodyFormat = "TEXT";
                            }
                        }


                        // Rich text, and then HTML, are only tried when there is no plain-text
                        // part at all. An empty plain-text part ends the search with bodyFormat
                        // still blank.
                        if (text == null)
                        {
                            text = message.GetTextBody(MimeKit.Text.TextFormat.RichText);
                            if (text != null)
                            {
                                bodyFormat = "RTL";
                            }
                        }

                        if (text == null)
                        {
                            text = message.GetTextBody(MimeKit.Text.TextFormat.Html);
                            if (text != null)
                            {
                                bodyFormat = "HTML";
                            }
                        }

                        // A blank format becomes TEXT. This covers an empty plain part and a
                        // message with no text body, whose body is passed on as null.
                        if (bodyFormat.Length == 0)
                        {
                            bodyFormat = "TEXT";
                        }

                        string messageBody = text;

                        string subject = message.Subject;
                        // Each address list is flattened to one string by its ToString, so several
                        // recipients share a single field.
                        string sentFrom = message.From.ToString();

                        string sentTo = message.To.ToString();
                        string sendCc = message.Cc.ToString();

                        DateTimeOffset dt = message.Date;
                        // A missing Date header leaves the default value, whose year is 1. It is
                        // swapped for a year-1900 value built from a DateTime of unspecified kind,
                        // so the local offset applies.
                        if (dt.Year == 1)
                        {
                            dt = new DateTimeOffset(new DateTime(1900, 1, 1));
                        }

                        // Priority and importance both map to 0 for low, 1 for normal or unset,
                        // and 2 for high, all as strings.
                        string priority = "1";
                        if (message.Priority == MessagePriority.NonUrgent)
                        {
                            priority = "0";
                        }
                        else if (message.Priority == MessagePriority.Urgent)
                        {
                            priority = "2";  // Sync uses 2 as High Importance
                        }

                        string azureImpartance = "1";
                        if (message.Importance == MessageImportance.Low)
                        {
                            azureImpartance = "0";
                        }
                        else if (message.Importance == MessageImportance.High)
                        {
                            azureImpartance = "2";
                        }
                        // The count argument is 0 here; the real attachment count is set once the
                        // attachment loop has run.
                        galrarix.Schema.Email.Item schemaEmailItem = new Schema.Email.Item(messageId, inReplyToId, sentTo, sentFrom, sendCc, dt, subject, messageBody, bodyFormat, priority, azureImpartance, 0);
                        int attachmentCount = 0;

                        try
                        {
                            foreach (var attachment in message.Attachments)
                            {
                                try
                                {
                                    // Parts that MimeKit does not flag as attachments are left out
                                    // of both the list and the count.
                                    if (!attachment.IsAttachment)
                                    {
                                        continue;
                                    }
                                    galrarix.Schema.Email.ItemAttachmentItem attachementSchemaEmailItem = new Schema.Email.ItemAttachmentItem();
                                    if (attachment.ContentDisposition != null)
                                    {
                                        if (attachment.ContentDisposition.FileName != null)
                                        {
                                            attachementSchemaEmailItem.fileName = attachment.ContentDisposition.FileName;
                                        }
                                    }

                                    if (attachment.ContentType != null)
                                    {
                                        attachementSchemaEmailItem.contentType = attachment.ContentType.ToString();
                                    }

                                    if (attachment.ContentDisposition.Size!=null)
                                    {
                                        if (attachment.ContentDisposition.Size.HasValue)
                                            attachementSchemaEmailItem.size = galrarix.Library.Data.ValLong(attachment.ContentDisposition.Size.Value);
                                    }

                                    if (attachment.ContentId != null)
                                    {
                                        attachementSchemaEmailItem.contentId = attachment.ContentId;
                                    }

                                    // Saving needs a non-blank target folder and a known file
                                    // name, so unnamed attachments are listed but never written.
                                    if (saveAttachmentsFolder != null && saveAttachmentsFolder.Length > 0 && attachementSchemaEmailItem.fileName != null)
                                    {
                                        try
                                        {

                                            if (attachementsContain.Length > 0)
                                            {
                                                // check that this attachement contains this 
                                                if (!attachementSchemaEmailItem.fileName.ToLower().Contains(attachementsContain.ToLower()))
                                                {
                                                    // This continue jumps to the next attachment and
                                                    // skips the Add below. So while saving is on, an
                                                    // attachment whose name lacks the filter text is
                                                    // dropped from the item entirely, not just left
                                                    // unsaved. Without a save folder the filter is never
                                                    // applied.
                                                    continue;
                                                }
                                            }

                                            string folderTarget1 = saveAttachmentsFolder;
                                            // Paths are joined with backslashes, the Windows
                                            // folder separator.
                                            if (!folderTarget1.EndsWith("\\"))
                                            {
                                                folderTarget1 += "\\";
                                            }

                                            // Per-message subfolders are named after the
                                            // Message-Id with characters invalid in file names
                                            // groomed out. When there is no id, the account name
                                            // is used, so all id-less messages share one folder.
                                            if (saveToFolderWithId)
                                            {
                                                // its supposed to save each attahcmwnt to a  folder with the unique id
                                                if (messageId == null || messageId.Length == 0)
                                                    folderTarget1 = folderTarget1 + galrarix.Library.Files.GroomInvalidFileNameChars(account) + "\\";
                                                else
                                                    folderTarget1 = folderTarget1 + galrarix.Library.Files.GroomInvalidFileNameChars(messageId) + "\\";
                                            }

                                            // Makes sure the target folder exists before any file
                                            // is written into it.
                                            galrarix.Library.Files.FolderEnsureExists(folderTarget1);

                                            try
                                            {
                                                MimeKit.MimePart attachmentPart = (attachment as MimeKit.MimePart);
                                                attachmentPart.Content.Open();

                                                System.IO.Stream stream;
                                                // Content.Stream holds the part as stored in the
                                                // message, still in its transfer encoding, which is
                                                // why the Base64 case below decodes before writing.
                                                stream = attachmentPart.Content.Stream;
                                                // The buffer is sized to the full stream length,
                                                // converted to int by Data.ValInt.
                                                int sizeX = galrarix.Library.Data.ValInt(stream.Length);
                                                byte[] data = new byte[sizeX];
                                                stream.Read(data, 0, sizeX);
                                                // GetFileName drops any directory part from the
                                                // sender's file name, keeping the file inside
                                                // folderTarget1, and commas become underscores, so
                                                // "a,b.pdf" is saved as a_b.pdf.
                                                string fileName2 = folderTarget1 + System.IO.Path.GetFileName(attachementSchemaEmailItem.fileName).Replace(",", "_");

                                                // check if the file already exists
                                                attachementSchemaEmailItem.fileName = fileName2;  // this is required in case the file already exists
                                                // Checks earlier attachments of this same message and
                                                // takes the next free number while the path is in
                                                // use. A second "report.pdf"
                                                // becomes "report_2.pdf". Files left on disk by
                                                // earlier runs are not checked and get overwritten.
                                                int y1 = 0;
                                                bool taken = true;
                                                while (taken)
                                                {
                                                    taken = false;
                                                    // Names are compared ignoring case, so Report.PDF
                                                    // clashes with report.pdf. Saved entries store full
                                                    // paths, so only attachments saved into the same
                                                    // folder can clash here.
                                                    foreach (galrarix.Schema.Email.ItemAttachmentItem item3 in schemaEmailItem.attachments)
                                                    {
                                                        if (item3.fileName.Equals(attachementSchemaEmailItem.fileName, System.StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            taken = true;
                                                        }
                                                    }
                                                    // if file name exists update it
                                                    if (taken)
                                                    {
                                                        y1++;
                                                        // y1 is incremented before use and y1 + 1 is
                                                        // appended, so suffixes run _2, _3 and so on. Each
                                                        // new name is checked again on the next pass of the
                                                        // loop.
                                                        attachementSchemaEmailItem.fileName = (System.IO.Path.GetDirectoryName(fileName2) + "\\" + System.IO.Path.GetFileNameWithoutExtension(fileName2) + "_" + (y1 + 1).ToString() + System.IO.Path.GetExtension(fileName2));
                                                    }
                                                }
                                                fileName2 = attachementSchemaEmailItem.fileName;


                                                if (attachmentPart.ContentTransferEncoding == ContentEncoding.Base64)
                                                {
                                                    // Base64 content is turned back into text and
                                                    // decoded to the real file bytes, and size is
                                                    // updated to the decoded length. Other encodings are
                                                    // written exactly as read.
                                                    byte[] byteArray = System.Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(data));
                                                    attachementSchemaEmailItem.size = byteArray.Length;
                                                    System.IO.File.WriteAllBytes(fileName2, byteArray);
                                                }
                                                else
                                                {
                                                    System.IO.File.WriteAllBytes(fileName2, data);
                                                }
                                            }

                                            catch
                                            {
                                                // there was a problem saving the attachement
                                            }
                                        }
                                        catch
                                        {
                                            // there was a problem saving the attachement
                                        }


                                    }


                                    // Added even when saving failed; in that case fileName may
                                    // already hold the target path although no file was written.
                                    schemaEmailItem.attachments.Add(attachementSchemaEmailItem);
                                    attachmentCount++;


                                }
                                catch
                                {

                                }
                            }
                        }
                        catch
                        {

                        }
                        // Set after the loop because the item was built before its attachments
                        // were known.
                        schemaEmailItem.attachmentCount = attachmentCount;
                        schemaEmailList.Add(schemaEmailItem);
                    }


                    // Disconnect runs only on this success path; on an exception the using block
                    // still disposes the client.
                    client.Disconnect(true);
                }
                return schemaEmailList;
            }

            catch (Exception e)
            {
                // The exception text is extended by keyword: host and port are appended when it
                // mentions host, and the folder name when it mentions folder.
                errorMessage = e.Message;
                if (errorMessage.Contains("host"))
                {
                    errorMessage += " Check the host details are correct :" + host + " Port:" + port;
                }
                if (errorMessage.Contains("folder"))
                {
                    errorMessage += ": " + folderTarget;
                }


                // Adds the number of ids reached, counting skipped ones, whenever any message was
                // visited.
                if (lastStep > 0)
                {
                    errorMessage += "\r\nRow Number:" + lastStep.ToString();
                }
                // Messages gathered before the failure are returned together with the error.
                return schemaEmailList;
            }

        }
    }
}
