/*
 * Static logging helpers that write to the Windows event log and show errors to the user. All
 * members share the static settings below, so setting sourceApplication, logFolder, mode and the
 * suppress flags once affects every later call in the process. Error, Warning, Information and
 * Audit join procedure and message with a line break and hand off to the EventLog overloads, which
 * register the event source on first use and swallow any failure. ShowError picks its output by
 * mode: the Message dialog, the console, or the event log.
 */
using System.Diagnostics;

namespace galrarix.Debug
{
    public static class Log
    {
        /// <summary>
        /// Chooses where ShowError sends output; a value other than Window, Console or Silent makes
        /// ShowError do nothing.
        /// </summary>
        public static Mode  mode = Mode.Window;
        /// <summary>
        /// Log name given to CreateEventSource when the source is not registered yet; once it
        /// exists this value is not used again.
        /// </summary>
        public static string    logFolder = "Application";
        public static string    sourceApplication = "";
        /// <summary>
        /// Set from the dialog's Don't Show button; once true, two-argument ShowError in Window
        /// mode stops opening dialogs for the rest of the process.
        /// </summary>
        public static bool      suppressMessages = false;
        public static string    appBuild = "";
        public static string    appVersion = "";
        public static string    appID = "";
        /// <summary>
        /// When true, the two EventLog overloads that use sourceApplication write Error entries as
        /// Warning; the overload taking an explicit source ignores it.
        /// </summary>
        public static bool      suppressErrors = false;

        /// <summary>
        /// Writes under the given source instead of sourceApplication. Registering a source can
        /// fail, for example without the rights it needs; the whole step is then tried once more
        /// and a second failure is dropped, so this method never throws to its caller.
        /// </summary>
        public static void EventLog(EventLogEntryType type, int eventID, string source, string message)
        {
            if (source == null || source.Length == 0)  // Requires an approved source, just use a general default
                source = "JalraNex";
            try 
            {
                if (!System.Diagnostics.EventLog.SourceExists(source)) 
                {
                    System.Diagnostics.EventLog.CreateEventSource(source, logFolder);
                }
                // Return the general Event Log messages to the "Application" folder
                System.Diagnostics.EventLog.WriteEntry(source, message, type, eventID);
            } 
            catch 
            {
                try 
                {
                    if (!System.Diagnostics.EventLog.SourceExists(source)) 
                    {
                        System.Diagnostics.EventLog.CreateEventSource(source, logFolder);
                    }
                    // Return the general Event Log messages to the "Application" folder
                    System.Diagnostics.EventLog.WriteEntry(source, message, type, eventID);
                }
                catch { }
            }
        }

        public static void EventLog(EventLogEntryType type, string message)
        {
            string source = sourceApplication;
            if (source == null || source.Length == 0) // Requires an approved source, just use a general default
                source = "JalraNex";
            try 
            {
                if (!System.Diagnostics.EventLog.SourceExists(source)) 
                {
                    System.Diagnostics.EventLog.CreateEventSource(source, logFolder);
                }
                // Return the general Event Log messages to the "Application" folder
                if (suppressErrors && type == EventLogEntryType.Error)
                    System.Diagnostics.EventLog.WriteEntry(source, message, EventLogEntryType.Warning);
                else
                    System.Diagnostics.EventLog.WriteEntry(source, message, type);
            } 
            catch 
            {
                // The retry writes again without trying to register the source.
                try 
                {
                    // Return the general Event Log messages to the "Application" folder
                    if (suppressErrors && type == EventLogEntryType.Error)
                        System.Diagnostics.EventLog.WriteEntry(source, message, EventLogEntryType.Warning);
                    else
                        System.Diagnostics.EventLog.WriteEntry(source, message, type);
                }
                catch { }
            }
        }

        /// <summary>
        /// Same as the overload above but with an event id, which goes to every write, including
        /// the downgraded Warning.
        /// </summary>
        public static void EventLog(EventLogEntryType type, string message, int id)
        {
            string source = sourceApplication;
            if (source == null || source.Length == 0) // Requires an approved source, just use a general default
                source = "JalraNex";
            try 
            {
                if (!System.Diagnostics.EventLog.SourceExists(source)) 
                {
                    System.Diagnostics.EventLog.CreateEventSource(source, logFolder);
                }
                // Return the general Event Log messages to the "Application" folder
                if (suppressErrors && type == EventLogEntryType.Error)
                    System.Diagnostics.EventLog.WriteEntry(source, message, EventLogEntryType.Warning, id);
                else
                    System.Diagnostics.EventLog.WriteEntry(source, message, type, id);
            } 
            catch 
            {
                try 
                {
                    // Return the general Event Log messages to the "Application" folder
                    if (suppressErrors && type == EventLogEntryType.Error)
                        System.Diagnostics.EventLog.WriteEntry(source, message, EventLogEntryType.Warning, id);
                    else
                        System.Diagnostics.EventLog.WriteEntry(source, message, type, id);
                }
                catch { }
            }
        }

        /// <summary>
        /// The entry text is procedure, CR LF, errorMessage; with suppressErrors on, these Error
        /// entries are stored as Warning.
        /// </summary>
        public static void Error(string procedure, string errorMessage)
        {
            // Abstract: either a Procedure or Error Message
            string message = procedure + "\r\n" + errorMessage;
            Log.EventLog(EventLogEntryType.Error, message);
        }

        public static void Error(string procedure, string errorMessage, int id)
        {
            // Abstract: either a Procedure or Error Message
            string message = procedure + "\r\n" + errorMessage;
            Log.EventLog(EventLogEntryType.Error, message, id);
        }

        public static void Warning(string procedure, string errorMessage)
        {
            // Abstract: either a Procedure or Error Message
            string message = procedure + "\r\n" + errorMessage;
            Log.EventLog(EventLogEntryType.Warning, message);
        }

        public static void Warning(string procedure, string errorMessage, int id)
        {
            // Abstract: either a Procedure or Error Message
            string message = procedure + "\r\n" + errorMessage;
            Log.EventLog(EventLogEntryType.Warning, message, id);
        }
        
        public static void Information(string procedure, string message, int id)
        {
            // Abstract: either a Procedure or Error Message
            string infomessage = procedure + "\r\n" + message;
            Log.EventLog(EventLogEntryType.Information, infomessage, id);
        }

        public static void Information(string message)
        {
            Log.EventLog(EventLogEntryType.Information, message);
        }

        /// <summary>
        /// Audit entries always use the FailureAudit entry type.
        /// </summary>
        public static void Audit(string message)
        {
            Log.EventLog(EventLogEntryType.FailureAudit, message);
        }

        public static void Audit(string procedure, string message, int id)
        {
            // Abstract: either a Procedure or Error Message
            string infomessage = procedure + "\r\n" + message;
            Log.EventLog(EventLogEntryType.FailureAudit, infomessage, id);
        }

        /// <summary>
        /// Case-insensitive substring test against a fixed set of connection and channel failure
        /// texts; for example a message containing 'The request channel timed out' returns true. A
        /// null errorMessage throws.
        /// </summary>
        public static bool IsRemotingError(string errorMessage)
        {
            if (errorMessage.ToLower().Contains("Could not connect to http".ToLower()))
                return true;
            if (errorMessage.ToLower().Contains("The socket connection was aborted".ToLower()))
                return true;
            if (errorMessage.ToLower().Contains("The request channel timed".ToLower()))
                return true;
            if (errorMessage.ToLower().Contains("session was faulted".ToLower()))
                return true;
            if (errorMessage.ToLower().Contains("This request operation sent to".ToLower()))
                return true;
            if (errorMessage.ToLower().Contains("The message could not be transferred".ToLower()))
                return true;

            return false;
        }

        public static void ShowError(string procedure, string errorMessage)
        {
            switch (mode)
            {
                case Mode.Window:
                    // Window
                    if (!suppressMessages)
                    {
                        galrarix.Engine.Window.Message f = new galrarix.Engine.Window.Message();
                        f.SetErrorMessage(procedure, errorMessage);
                        f.ShowDialog();
                        // The flag is read after ShowDialog returns, so pressing Don't Show
                        // silences later Window-mode errors from this overload.
                        suppressMessages = f._suppress;
                    }
                    break;
                case Mode.Console:
                    // Console
                    System.Console.WriteLine("ERROR: " + procedure + "\r\n\r\n" + errorMessage);
                    break;
                case Mode.Silent:
                    // Silent or runtime logging
                    // Abstract: either a Procedure or Error Message
                    string message = procedure + "\r\n" + errorMessage;
                    galrarix.Debug.Log.EventLog(EventLogEntryType.Error, message);
                    break;
            }
        }

        /// <summary>
        /// Unlike the two-argument form, the Window branch here ignores suppressMessages and does
        /// not update it; details follow the error after a line break in every mode.
        /// </summary>
        public static void ShowError(string procedure, string errorMessage, string details)
        {
            switch (mode)
            {
                case Mode.Window:
                    // Window
                    galrarix.Engine.Window.Message f = new galrarix.Engine.Window.Message();
                    f.SetErrorMessage(procedure, errorMessage + "\r\n" + details);
                    f.ShowDialog();
                    break;
                case Mode.Console:
                    // Console
                    System.Console.WriteLine("ERROR: " + procedure + "\r\n\r\n" + errorMessage + "\r\n\r\n" + details);
                    break;
                case Mode.Silent:
                    // Silent or runtime logging
                    // Abstract: either a Procedure or Error Message
                    string message = procedure + "\r\n" + errorMessage + "\r\n" + details;
                    galrarix.Debug.Log.EventLog(EventLogEntryType.Error, message);
                    break;
            }
        }
    }
}
