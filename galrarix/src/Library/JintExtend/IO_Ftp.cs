/*
 * Gives scripts an FTP entry point: the constructor creates an IO_FtpClient for this context, and
 * Close closes every FTP client tracked in the context's instances, ignoring any error.
 */
using galrarix.Types;
using galrarix.Eval;
using System.Net.Sockets;
using System.Windows.Forms;
using Jint.Native;
using System.Net.Mail;

namespace galrarix.Library.JintExtend
{
    public class IO_Ftp
    {
        Sys_Context context;
        public IO_FtpClient client;

        public IO_Ftp(Sys_Context context)
        {
            this.context = context;
            client = new IO_FtpClient(context);
        }

        public void Close()
        {
            try
            {
                if (context.instances.ftpClient != null)
                {
                    context.instances.ftpClient.CloseAll();
                }
            }
            catch { }
        }

    }
}
