/*
 * Groups the IO helpers scripts reach under lib_sys.io, all built over the same Sys_Context. IO_UI
 * shows Windows message boxes unless the context is aborted or running silently, and IO.Kill
 * aborts the context and closes its open resources.
 */
using Jint;
using galrarix.Library;
using System.Windows.Forms;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Unlike alert, these boxes do not require test mode; silentRunning alone suppresses them.
    /// </summary>
    public class IO_UI
    {
        public IO_UI(Sys_Context context)
        {
            this.context = context;
        }
        private Sys_Context context;

        public void messageboxok(string caption, string message)
        {
            if (context.Aborted())
            {
                return;
            }
            if (context.silentRunning) return;
            if (message == null) message = "<null>";
            MessageBox.Show(message, caption, MessageBoxButtons.OK);
        }
        public bool messageboxyesno(string caption, string message)
        {
            if (context.Aborted())
            {
                return false;
            }
            // An aborted or silent context answers No, so scripts take the negative branch without
            // a prompt.
            if (context.silentRunning) return false;
            if (message == null) message = "<null>";
            return MessageBox.Show(message, caption, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }
    }
    public class IO
    {
        private Sys_Context context;
        public IO_UI ui;
        public IO_File file;
        public IO_Path path;
        public IO_Directory directory;
        public IO_Compression compression;
        public IO_SQL sql;
        public IO_MessageQueue messageQueue;
        public IO_EventLog eventLog;
        public IO_Socket socket;
        public IO_SocketListen socketListen;
        public IO_WebSocket websocket;
        public IO_Mqtt mqtt;
        public IO_Ftp ftp;
        public IO_EmailSmtp emailSMTP;

        public IO(Sys_Context context)
        {
            this.context = context;
            ui = new IO_UI(context);
            file = new IO_File(context);
            path = new IO_Path(context);
            directory = new IO_Directory(context);
            compression = new IO_Compression(context);
            sql = new IO_SQL(context);
            messageQueue = new IO_MessageQueue(context);
            eventLog = new IO_EventLog(context);
            socket = new IO_Socket(context);
            socketListen = new IO_SocketListen(context);
            websocket = new IO_WebSocket(context);
            mqtt = new IO_Mqtt(context);
            ftp = new IO_Ftp(context);
            emailSMTP = new IO_EmailSmtp(context);
        }
        /// <summary>
        /// Sets the same abort flag as Sys_Lib.Abort before closing instances, so helpers that
        /// check Aborted stop starting new work while resources are torn down.
        /// </summary>
        public void Kill()
        {
            context.abort = true;
            context.instances.Kill();
        }
    }
}
