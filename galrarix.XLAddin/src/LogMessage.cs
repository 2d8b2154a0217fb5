using System;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Message raised to the log, with an optional reference to its source
    /// </summary>
    internal class LogMessage : EventArgs
    {
        /// <summary>
        /// May be a NullQueryRefObject when the message has no source.
        /// </summary>
        public ReferenceableObject Reference;
        public string Message = "";
        public string Details = "";

        public LogMessage(string pMessage, string pDetails, ReferenceableObject pReference)
        {
            Message = pMessage;
            Reference = pReference;
            Details = pDetails;
        }
    }
}
