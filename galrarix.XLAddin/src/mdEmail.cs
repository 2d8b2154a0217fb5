/*
 * Keeps a list of mdEmail entries, one per caller cell, and sends each as an email. The key for an
 * entry joins the workbook GUID, the sheet GUID and the cell address. Adding an entry first drops
 * entries whose caller cell no longer holds an mdEmail formula, then appends the entry or updates
 * the one with the same key, and raises Changed. Send builds an HTML body from a referenced range
 * copied through the clipboard or from a plain string. It sends that body through a static
 * ProcessEvalSharedObjects, whose email settings are loaded when the first mdEmail is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ExcelDna.Integration;
using galrarix.Client.Settings;
using galrarix.XLAddin;
using galrarix.XLAddin.Types;
using galrarix.Query;

using System.Security.AccessControl;
using System.Security.Principal;




namespace galrarix.XLAddin
{
    #region Emails

    class mdEmails : List<mdEmail>
    {
        /// <summary>
        /// Add and Clear take this lock, and PruneZombies runs only inside Add's lock.
        /// </summary>
        private object myLock = new object();

        /// <summary>
        /// Raised after every Add, including one that only updates an existing entry, and after
        /// every Clear.
        /// </summary>
        public event EventHandler Changed;

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        /// <summary>
        /// Keeps only the entries whose caller cell still holds an mdEmail formula; a caller whose
        /// formula cannot be read is dropped.
        /// </summary>
        private void PruneZombies()
        {
            // Pruning is just cautionary due to some copy functions 
            // where the caller range is no longer valid or more than one exists
            List<mdEmail> emails = new List<mdEmail>();
            // The check runs on the lower-cased formula, so =MDEMAIL( and =mdEmail( both keep
            // their entry.
            foreach (mdEmail em in this)
            {
                try
                {
                    if (em.Caller.Formula.ToString().ToLower().Contains("=mdemail"))
                    {
                        emails.Add(em);
                    }
                }
                catch
                {
                }
            }
            this.Clear();
            this.AddRange(emails);
        }

        /// <summary>
        /// This new method hides List.Add, so a call made through a List&lt;mdEmail&gt; reference
        /// runs the base Add, without pruning or the Changed event.
        /// </summary>
        new public void Add(mdEmail email)
        {
            lock (myLock)
            {
                try
                {
                    // Always check for zombies
                    PruneZombies();

                    // Matching keys update the existing entry in place through Clone, which keeps
                    // one entry per caller cell. Exists and Find run under the same lock, so Find
                    // returns the entry that Exists just saw.
                    if (!Exists(o => o.Key == email.Key))
                    {
                        base.Add(email);
                    }
                    else
                    {
                        mdEmail newEmail = Find(o => o.Key == email.Key);

                        if (newEmail != null)
                            newEmail.Clone(email);
                    }
                    OnChanged(EventArgs.Empty);
                }
                catch (Exception ee)
                {
                    throw ee;

                }
            }
        }

        new public void Clear()
        {
            lock (myLock)
            {
                base.Clear();
                OnChanged(EventArgs.Empty);
            }
        }
    }

    class mdEmail
    {
        /// <summary>
        /// Static, so all mdEmail instances share one settings object and one sender.
        /// </summary>
        static ProcessEvalSharedObjects _evalSharedObjects = new ProcessEvalSharedObjects();

        public mdEmail()
        {
            // Settings are loaded only by the first constructor that finds them null.
            // EnvironmentService.serviceItem is preferred when set; otherwise the gateway's
            // product email settings are used.
            if (_evalSharedObjects.emailSettings == null)
            {
                // Two different ways to get the settings
                if (EnvironmentService.serviceItem != null)
                {
                    _evalSharedObjects.emailSettings = EnvironmentService.serviceItem.email;
                }
                else
                {
                    _evalSharedObjects.emailSettings = StaticCore.Gateway(true).client.settings.metadata.product.email;
                }
            }
        }

        /// <summary>
        /// Cached result of Key. Clone resets it to null, so the next read of Key is rebuilt from
        /// the new Caller.
        /// </summary>
        string _Cachekey = null;

        // This contains a key per caller

        public Range Caller { get; set; }

        public bool Enable { get; set; }

        public string Address { get; set; }

        public string CC { get; set; }

        public string Subject { get; set; }

        public object Message { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", Enable, Address, Subject);
        }

        public void Clone(mdEmail Source)
        {
            Caller = Source.Caller;
            Enable = Source.Enable;
            Address = Source.Address;
            Message = Source.Message;
            CC = Source.CC;
            Subject = Source.Subject;
            _Cachekey = null;
        }

        public string Key
        {
            get
            {
                if (_Cachekey == null)
                {
                    _Cachekey = String.Format("{0}:{1}:{2}", Caller.Parent.Parent.GUID, Caller.Parent.GUID, Caller._Address);
                }
                return _Cachekey;
            }
        }

        /// <summary>
        /// Returns the result of the email call. A Message that is neither an ExcelReference nor a
        /// string, such as a number or null, sends an empty body.
        /// </summary>
        public string Send()
        {
            string htmlRange = "";

            if (Message is ExcelReference)
            {

                // The reference is resolved against Caller to a Range on the sheet.
                Range messageData = SuppressRowColumns.ConvertExcelReferenceToRange(Caller, Message);

                try
                {


                    // The clipboard is cleared and set to a single space both before and after the
                    // copy. This means any HTML read here can only come from this copy, and the
                    // range's HTML does not stay on the clipboard afterwards.
                    StaticCore.Excel.CutCopyMode = 0;
                    System.Windows.Forms.Clipboard.Clear();
                    System.Windows.Forms.Clipboard.SetText(" ");
                    messageData.Select();
                    messageData.Copy();

                    htmlRange = System.Windows.Forms.Clipboard.GetText(System.Windows.Forms.TextDataFormat.Html);
                    // Drops the clipboard HTML header that comes before the "<html" tag; if no tag
                    // is found, IndexOf gives -1, Substring throws, and the catch passes the error
                    // on, so no email is sent.
                    htmlRange = htmlRange.Substring(htmlRange.ToLower().IndexOf("<html"));

                    System.Windows.Forms.Clipboard.Clear();
                    System.Windows.Forms.Clipboard.SetText(" ");

                }

                catch
                {
                    throw;
                }

                StaticCore.Excel.CutCopyMode = 0;
                // The HTML text is encoded with the system default code page and the bytes are
                // decoded again as UTF-8. Text that is plain ASCII comes through unchanged.
                byte[] bytes = Encoding.Default.GetBytes(htmlRange);
                htmlRange = Encoding.UTF8.GetString(bytes);
            }
            else if (Message is string)
            {
                htmlRange = Message.ToString();
            }


            // The sender is the user name from the shared email settings, with the cell's Address,
            // CC and Subject as given.
            return _evalSharedObjects.Email(_evalSharedObjects.emailSettings.userName, Address, CC, Subject, htmlRange, 0, true, null, null);
        }
    }

    #endregion
}
