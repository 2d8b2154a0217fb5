/*
 * Tracks FTP, FTPS and SFTP connections by string handle. An IO_FtpClientInstanceItem holds the
 * connection settings, and its Create turns them into either a connected SFTP client or a prepared
 * FTP web request. The list hands out each item's GUID handle and finds items by handle. It
 * retires items in two steps: closing marks an item as deadWood, and CleanUp later removes marked
 * items under the list lock.
 */
using galrarix.Types;
using galrarix.Eval;
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using Jint.Native;
using System.Net.Mail;
using System.IO;
using System.Security;


namespace galrarix.Library.JintExtend
{
    public class IO_FtpClientInstanceItem
    {
        public string handle = Guid.NewGuid().ToString();
        public bool deadWood;
        public string address = "";
        public string userName = "";
        public string password = "";
        public string ftpPath = "";
        public FtpWebRequest request;
        public Renci.SshNet.SftpClient sftpClient;
        public bool useSSL;            //FTPS
        public bool isSFTP;
        /// <summary>
        /// Holds the key text itself, not a file path; Create reads it as a key file unlocked with
        /// password.
        /// </summary>
        public string publicKey = "";  //this is a PPK formatted private key
        public int usePort;

        public void Create()
        {

            if (isSFTP)
            {
                // Only a negative port is replaced by 22; zero is passed through unchanged.
                if (usePort < 0) usePort = 22;
                if (publicKey.Length > 0)
                {
                    Renci.SshNet.PrivateKeyFile privateKeyFile = null;
                    MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(publicKey));

                    // A key that fails to parse is rethrown as a new exception with advice on key
                    // formats plus the original message.
                    try
                    {
                        privateKeyFile = new Renci.SshNet.PrivateKeyFile(stream, password);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("SFTP: Invalid Public Authentication Key file or Password details\r\nRecommend using OpenSSH formatted ppk files. PuTTY Key Generator can be used to convert ppk files to OpenSSH\r\n" + e.Message);
                    }

                    Renci.SshNet.ConnectionInfo connectionInfo = new Renci.SshNet.ConnectionInfo(address, usePort, userName,
                    new Renci.SshNet.AuthenticationMethod[]{
                        // Key Based Authentication
                        new Renci.SshNet.PrivateKeyAuthenticationMethod(userName, new Renci.SshNet.IPrivateKeySource[] {privateKeyFile})
                        }
                    );

                    sftpClient = new Renci.SshNet.SftpClient(connectionInfo);
                }
                else
                {
                    sftpClient = new Renci.SshNet.SftpClient(address, usePort, userName, password);

                }
                // Connect runs here, so Create blocks until the SFTP session is up, or throws.
                sftpClient.Connect();
            }
            else
            {
                // For FTP and FTPS nothing connects yet; only the request object is prepared, in
                // binary, passive, keep-alive mode.
                request = (FtpWebRequest)WebRequest.Create(address);
                request.EnableSsl = useSSL;
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = true;

                // A blank user name and password, or user Windows with a blank password, switches
                // to the process's default network credentials instead of an explicit login.
                if (userName.Length == 0 && password.Length == 0 || userName.Equals("Windows", StringComparison.OrdinalIgnoreCase) && password.Length == 0)
                {
                    request.UseDefaultCredentials = true;
                    request.PreAuthenticate = true;
                    request.Credentials = CredentialCache.DefaultNetworkCredentials;
                }
                else
                {
                    request.Credentials = new NetworkCredential(userName, password);
                }
            }
        }
    }

    public class IO_FtpClientInstanceList
    {
        public List<IO_FtpClientInstanceItem> items = new List<IO_FtpClientInstanceItem>();

        /// <summary>
        /// The first scan runs without the lock and swallows errors from concurrent changes. If it
        /// finds nothing, the scan is repeated under the lock. Returns null when no item has that
        /// handle.
        /// </summary>
        public IO_FtpClientInstanceItem HandleGet(string handle)
        {
            try
            {
                for (int inx = 0; inx < items.Count; inx++)
                {
                    if (items[inx].handle.Equals(handle))
                        return items[inx];
                }
            }
            catch { }
            try
            {
                lock (items)
                {
                    for (int inx = 0; inx < items.Count; inx++)
                    {
                        if (items[inx].handle.Equals(handle))
                            return items[inx];
                    }
                }
            }
            catch { }
            return null;
        }

        public string Add(IO_FtpClientInstanceItem i)
        {
            // CleanUp removes marked items first, so the reuse scan below only finds items marked
            // between that call and taking the lock. Otherwise the item is appended.
            CleanUp();
            lock (items)
            {
                try
                {
                    for (int inx = 0; inx < items.Count; inx++)
                    {
                        if (items[inx].deadWood)
                        {
                            items[inx] = i;
                            return i.handle.ToString();
                        }
                    }
                }
                catch { }
                items.Add(i);
                return i.handle;
            }
        }

        /// <summary>
        /// Only marks the item; it stays in the list and can still be found until the next CleanUp,
        /// Add or Close.
        /// </summary>
        public void Remove(IO_FtpClientInstanceItem i)
        {
            i.deadWood = true;
        }

        /// <summary>
        /// Marks every item and drops its FTP request, then lets CleanUp remove them all.
        /// </summary>
        public void CloseAll()
        {
            try
            {
                lock (items)
                {
                    for (int inx = 0; inx < items.Count; inx++)
                    {
                        IO_FtpClientInstanceItem i = items[inx];
                        i.deadWood = true;
                        i.request = null;
                    }
                }
            }
            catch { }
            CleanUp();
        }

        public void Close(IO_FtpClientInstanceItem i)
        {
            try
            {
                i.deadWood = true;
                i.request = null;
            }
            catch { }
            CleanUp();
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries not yet visited. An error ends the
        /// pass silently.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                lock (items)
                {
                    for (int inx = items.Count - 1; inx >= 0; inx--)
                    {
                        if (items[inx].deadWood)
                        {
                            try
                            {
                                items[inx].request = null;
                            }
                            catch { }
                            items.RemoveAt(inx);
                        }
                    }
                }
            }
            catch { }
        }
    }
}
