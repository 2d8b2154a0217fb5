/*
 * Forwards log calls to galrarix.Debug.Log, passing procedure, message and id through unchanged at
 * error, warning, information or audit level. The stored context takes no part in logging.
 */
using galrarix.Library;

namespace galrarix.Library.JintExtend
{
    public class IO_EventLog
    {
        Sys_Context context;

        public IO_EventLog(Sys_Context context)
        {
            this.context = context;
        }

        // write to error log
        public void Error(string procedure, string message, int id)
        {
            galrarix.Debug.Log.Error(procedure, message, id);
        }

        // write to warning log
        public void Warning(string procedure, string message, int id)
        {
            galrarix.Debug.Log.Warning(procedure, message, id);
        }

        // write to information log
        public void Info(string procedure, string message, int id)
        {
            galrarix.Debug.Log.Information(procedure, message, id);
        }

        /// <summary>
        /// Behaves the same as Info, and both write through Log.Information.
        /// </summary>
        public void Information(string procedure, string message, int id)
        {
            galrarix.Debug.Log.Information(procedure, message, id);
        }

        // write to audit log
        public void Audit(string procedure, string message, int id)
        {
            galrarix.Debug.Log.Audit(procedure, message, id);
        }
    }
}
