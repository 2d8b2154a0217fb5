using System;
using System.Collections.Generic;

namespace galrarix.XLAddin
{
    /// <summary>
    /// The add-in log: messages from recalculation and writeback, each with the object it refers to.
    /// </summary>
    internal static class Logging
    {
        internal static readonly List<LogMessage> Messages = new List<LogMessage>();

        public static void AddLogMessage(string message, string details, ReferenceableObject reference)
        {
            lock (Messages)
                Messages.Add(new LogMessage(message, details, reference));
        }

        public static void AddLogMessage(string message, string details)
        {
            AddLogMessage(message, details, new NullQueryRefObject());
        }

        public static void AddLogMessage(galrarix.Query.Status.Item status, ReferenceableObject reference)
        {
            AddLogMessage(status.message, status.details, reference);
        }

        public static void ClearLog()
        {
            lock (Messages)
                Messages.Clear();
        }

        /// <summary>
        /// Writes the messages gathered since the last refresh to the trace listeners.
        /// </summary>
        public static void RefreshLogs()
        {
            lock (Messages)
                foreach (LogMessage m in Messages)
                    System.Diagnostics.Trace.WriteLine(m.Message + " - " + m.Details + " - " + m.Reference);
        }
    }
}
