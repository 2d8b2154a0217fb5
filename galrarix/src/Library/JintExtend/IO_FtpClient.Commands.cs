/*
 * Exposes FTP, FTPS and SFTP file operations to scripts through string handles. Create parses the
 * address, fills an IO_FtpClientInstanceItem and registers it in the context's shared ftpClient
 * list; the handle it returns is what every later call passes back through HandleGet. Each
 * plain-FTP operation rebuilds the item's FtpWebRequest with item.Create or PathChange, sets the
 * FTP method and reads the response, because an FtpWebRequest serves a single response. SFTP items
 * skip that step and call the item's sftpClient directly. PathChange rewrites item.address, so an
 * operation called without a path acts on the address left by the last Create or PathChange.
 */
using Jint;
using Jint.Native;
using Jint.Native.Function;
using Jint.Native.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace galrarix.Library.JintExtend
{
    public class IO_FtpClient
    {
        /// <summary>
        /// Shared script context; it supplies the abort check and the instance lists that hold the
        /// handles.
        /// </summary>
        private Sys_Context context;
        public IO_FtpClient(Sys_Context context)
        {
            this.context = context;
        }
        /// <summary>
        /// Every command resolves its handle here, and the item returned carries the connection
        /// state that the command then changes.
        /// </summary>
        public IO_FtpClientInstanceItem HandleGet(string handle)
        {
            return this.context.instances.ftpClient.HandleGet(handle);
        }
        public string Create(string address)
        {
            return this.Create(address, "", "");
        }
        public string Create(string address, string userName, string password)
        {
            return this.Create(address, userName, password, "");
        }
        public string Create(string address, string userName, string password, string userPublicKey)
        {
            // Returns null, with no handle registered, when the script is aborted or the address
            // is blank; null credentials become empty strings below.
            if (this.context.Aborted())
            {
                return null;
            }
            if (address == null || address.Trim().Length == 0)
            {
                return null;
            }
            if (userName == null)
            {
                userName = "";
            }
            if (password == null)
            {
                password = "";
            }
            string url = address.Trim();
            bool useSSL = false;
            bool isSFTP = false;
            // The port stays 22 unless an sftp address names one, and it is stored on the item for
            // FTP items too.
            int port = 22;
            if (url.StartsWith("sftp:", StringComparison.OrdinalIgnoreCase))
            {
                isSFTP = true;
                url = Strings.MidZ(url, url.IndexOf(":"), 10000).Replace("://", "").Replace("//", "").Trim();
                if (url.Contains("/"))
                {
                    url = Strings.MidZ(url, 0, url.IndexOf("/")).Trim();
                }
                if (url.Contains(":"))
                {
                    // With 'host:2222' this reads up to ten characters after the colon, giving
                    // 2222; a result of zero or less falls back to 22.
                    port = Data.ValInt(Strings.MidZ(url, url.IndexOf(":") + 1, 10));
                    if (port <= 0)
                    {
                        port = 22;
                    }
                    url = Strings.MidZ(url, 0, url.IndexOf(":")).Trim();
                }
            }
            else 
            if (url.StartsWith("ftps:", StringComparison.OrdinalIgnoreCase))
            {
                // FTPS is carried as an ftp: URL plus the useSSL flag stored on the item, so only
                // the scheme text changes here.
                url = url.Replace("ftps:", "ftp:").Replace("FTPS:", "ftp:").Replace("Ftps:", "ftp:");
                useSSL = true;
            }
            try
            {
                // The callback is process-wide on ServicePointManager, so it applies to every
                // request made through it and not just this handle; it accepts a server
                // certificate only when there are no SSL policy errors. A failure to set it is
                // ignored.
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                delegate (object s, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
                {
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                };
            }
            catch
            {
            }
            IO_FtpClientInstanceItem item = new IO_FtpClientInstanceItem();
            item.address = url;
            item.userName = userName;
            item.password = password;
            item.publicKey = userPublicKey;
            item.useSSL = useSSL;
            item.isSFTP = isSFTP;
            item.usePort = port;
            // This runs before the item is added, so if building the connection or request throws,
            // no handle is registered.
            item.Create();
            // The shared list is created lazily by the first Create.
            if (this.context.instances.ftpClient == null)
            {
                this.context.instances.ftpClient = new IO_FtpClientInstanceList();
            }
            return this.context.instances.ftpClient.Add(item);
        }
        /// <summary>
        /// Drops the request, disconnects SFTP and marks the item deadWood; any exception,
        /// including one from an unknown handle, is swallowed, so Close does not throw.
        /// </summary>
        public void Close(string handle)
        {
            try
            {
                IO_FtpClientInstanceItem item = this.HandleGet(handle);
                item.request = null;
                if (item.sftpClient != null)
                {
                    item.sftpClient.Disconnect();
                    item.sftpClient = null;
                }
                item.deadWood = true;
            }
            catch
            {
            }
        }
        /// <summary>
        /// For SFTP the remote working directory changes and item.ftpPath remembers it for the
        /// two-argument FileRename. For FTP the path replaces everything after the host rather than
        /// being joined to the current directory.
        /// </summary>
        public void PathChange(string handle, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                item.sftpClient.ChangeDirectory(ftpPath);
                item.ftpPath = ftpPath;
            }
            else
            {
                string url = item.address;
                int slashIndex = url.IndexOf("/", url.IndexOf("://") + 3);
                if (slashIndex > 0)
                {
                    url = Strings.MidZ(url, 0, slashIndex);
                }
                if (ftpPath.StartsWith("/"))
                {
                    url += ftpPath;
                }
                else
                {
                    url = url + "/" + ftpPath;
                }
                item.address = url;
                // A new request is needed because an FtpWebRequest's address is fixed when it is
                // made.
                item.Create();
            }
        }
        public void FileDownload(string handle, string winFileName)
        {
            this.FileDownload(handle, winFileName, "");
        }
        public void FileDownload(string handle, string winFileName, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                // The whole SFTP file is buffered in memory, and the local file is created only
                // after the download returns, so a failed download does not create or truncate the
                // local file.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    item.sftpClient.DownloadFile(ftpPath, memoryStream, null);
                    using (Stream stream = System.IO.File.Create(winFileName))
                    {
                        memoryStream.Seek(0L, SeekOrigin.Begin);
                        memoryStream.CopyTo(stream);
                    }
                    return;
                }
            }
            if (ftpPath != null && ftpPath.Length > 0)
            {
                this.PathChange(handle, ftpPath);
            }
            else
            {
                // Without a path the request is rebuilt for the current address, since the
                // previous request cannot be reused.
                item.Create();
            }
            FtpWebRequest request = item.request;
            request.Method = "RETR";
            // The response stream is copied straight to the local file; File.Create overwrites an
            // existing file.
            using (Stream responseStream = request.GetResponse().GetResponseStream())
            {
                using (Stream fileStream = System.IO.File.Create(winFileName))
                {
                    responseStream.CopyTo(fileStream);
                }
            }
        }
        public void FileUpload(string handle, string winFileName)
        {
            this.FileUpload(handle, winFileName, "");
        }
        public void FileUpload(string handle, string winFileName, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                using (new MemoryStream())
                {
                    using (FileStream input = System.IO.File.OpenRead(winFileName))
                    {
                        // SFTP streams the local file to ftpPath.
                        item.sftpClient.UploadFile(input, ftpPath, null);
                    }
                }
                return;
            }
            // Create runs before PathChange, which builds the request again, so when a path is
            // given the request used is the one from PathChange.
            item.Create();
            if (ftpPath != null && ftpPath.Length > 0)
            {
                this.PathChange(handle, ftpPath);
            }
            FtpWebRequest request = item.request;
            request.Method = "STOR";
            byte[] buffer = new byte[4096];
            int total = 0;
            int read = 0;
            FileStream fileStream = System.IO.File.OpenRead(winFileName);
            Stream requestStream = request.GetRequestStream();
            // Copies in 4096-byte chunks; the last pass reads 0 bytes, writes nothing and ends the
            // loop.
            do
            {
                read = fileStream.Read(buffer, 0, 4096);
                requestStream.Write(buffer, 0, read);
                total += read;
            }
            while (read != 0);
            // The request stream must be closed before GetResponse so FtpWebRequest finishes the
            // STOR transfer and reads the server's reply.
            requestStream.Close();
            fileStream.Close();
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }
        public void FileDelete(string handle)
        {
            this.FileDelete(handle, "");
        }
        /// <summary>
        /// With an FTP path the address is replaced by that path from the server root, so DELE
        /// removes the file there; without one the last address is deleted.
        /// </summary>
        public void FileDelete(string handle, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                item.sftpClient.DeleteFile(ftpPath);
                return;
            }
            item.Create();
            if (ftpPath != null && ftpPath.Length > 0)
            {
                this.PathChange(handle, ftpPath);
            }
            FtpWebRequest request = item.request;
            request.Method = "DELE";
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }
        public void FolderDelete(string handle)
        {
            this.FolderDelete(handle, "");
        }
        /// <summary>
        /// RMD follows the same path handling as FileDelete.
        /// </summary>
        public void FolderDelete(string handle, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                item.sftpClient.DeleteDirectory(ftpPath);
                return;
            }
            item.Create();
            if (ftpPath != null && ftpPath.Length > 0)
            {
                this.PathChange(handle, ftpPath);
            }
            FtpWebRequest request = item.request;
            request.Method = "RMD";
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }
        public void FolderCreate(string handle)
        {
            this.FolderCreate(handle, "");
        }
        /// <summary>
        /// MKD follows the same path handling as FileDelete, creating the folder named by the
        /// resulting address.
        /// </summary>
        public void FolderCreate(string handle, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                item.sftpClient.CreateDirectory(ftpPath);
                return;
            }
            item.Create();
            if (ftpPath != null && ftpPath.Length > 0)
            {
                this.PathChange(handle, ftpPath);
            }
            FtpWebRequest request = item.request;
            request.Method = "MKD";
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }
        public string[] FolderList(string handle)
        {
            return this.FolderList(handle, "");
        }
        public string[] FolderList(string handle, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                IEnumerable<Renci.SshNet.Sftp.ISftpFile> files = item.sftpClient.ListDirectory(ftpPath, null);
                System.Collections.ArrayList names = new System.Collections.ArrayList();
                foreach (Renci.SshNet.Sftp.ISftpFile file in files)
                {
                    // SFTP returns each entry's full remote path, while the FTP branch returns
                    // names as the server sends them.
                    names.Add(file.FullName);
                }
                return (string[])names.ToArray(typeof(string));
            }
            item.Create();
            if (ftpPath != null && ftpPath.Length > 0)
            {
                this.PathChange(handle, ftpPath);
            }
            // HandleGet returns the same item, so this is the request that PathChange or Create
            // just built.
            FtpWebRequest request = this.HandleGet(handle).request;
            request.Method = "NLST";
            string[] result;
            using (FtpWebResponse ftpWebResponse = (FtpWebResponse)request.GetResponse())
            {
                using (StreamReader streamReader = new StreamReader(ftpWebResponse.GetResponseStream()))
                {
                    // CRLF is normalised before splitting, so 'a\r\nb\r\n' gives 'a', 'b' and a
                    // trailing empty string.
                    result = streamReader.ReadToEnd().Replace("\r\n", "\n").Split(new char[]
                    {
                        '\n'
                    });
                    streamReader.Close();
                    ftpWebResponse.Close();
                }
            }
            return result;
        }
        public string[] FolderListDetails(string handle, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                // The SFTP branch returns the same full paths as FolderList, without LIST-style
                // detail lines.
                IEnumerable<Renci.SshNet.Sftp.ISftpFile> files = item.sftpClient.ListDirectory(ftpPath, null);
                System.Collections.ArrayList names = new System.Collections.ArrayList();
                foreach (Renci.SshNet.Sftp.ISftpFile file in files)
                {
                    names.Add(file.FullName);
                }
                return (string[])names.ToArray(typeof(string));
            }
            item.Create();
            if (ftpPath != null && ftpPath.Length > 0)
            {
                this.PathChange(handle, ftpPath);
            }
            FtpWebRequest request = item.request;
            // LIST returns one server-formatted line per entry; the format depends on the server
            // and is returned unparsed.
            request.Method = "LIST";
            string[] result;
            using (FtpWebResponse ftpWebResponse = (FtpWebResponse)request.GetResponse())
            {
                using (StreamReader streamReader = new StreamReader(ftpWebResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd().Replace("\r\n", "\n").Split(new char[]
                    {
                        '\n'
                    });
                    streamReader.Close();
                    ftpWebResponse.Close();
                }
            }
            return result;
        }
        public void FileRename(string handle, string ftpRenamePath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                // The source is the path held in item.ftpPath, which PathChange sets for SFTP
                // items.
                item.sftpClient.RenameFile(item.ftpPath, ftpRenamePath);
                return;
            }
            // For FTP the file renamed is the current address, that is, the path from the last
            // Create or PathChange; RenameTo names the target.
            item.Create();
            FtpWebRequest request = item.request;
            request.Method = "RENAME";
            request.RenameTo = ftpRenamePath;
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }
        public void FileRename(string handle, string ftpFromPath, string ftpRenamePath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                item.sftpClient.RenameFile(ftpFromPath, ftpRenamePath);
                return;
            }
            item.Create();
            if (ftpFromPath != null && ftpFromPath.Length > 0)
            {
                // PathChange points the request at the source file before RENAME is sent.
                this.PathChange(handle, ftpFromPath);
            }
            FtpWebRequest request = item.request;
            request.Method = "RENAME";
            request.RenameTo = ftpRenamePath;
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }
        /// <summary>
        /// Moving is a rename to a path in another folder; both protocols use the same rename calls
        /// as FileRename.
        /// </summary>
        public void FileMove(string handle, string ftpFromPath, string ftpToPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                item.sftpClient.RenameFile(ftpFromPath, ftpToPath);
                return;
            }
            item.Create();
            if (ftpFromPath != null && ftpFromPath.Length > 0)
            {
                this.PathChange(handle, ftpFromPath);
            }
            FtpWebRequest request = item.request;
            request.Method = "RENAME";
            request.RenameTo = ftpToPath;
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }
        public DateTime FileLastModified(string handle, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                // SFTP reads the time from the file attributes instead of sending a separate
                // command.
                return item.sftpClient.GetAttributes(ftpPath).LastWriteTime;
            }
            // PathChange replaces item.request, so the request is read only after it.
            this.PathChange(handle, ftpPath);
            FtpWebRequest request = item.request;
            request.Method = "MDTM";
            FtpWebResponse ftpWebResponse = (FtpWebResponse)request.GetResponse();
            // FtpWebResponse parses the MDTM reply into LastModified.
            DateTime lastModified = ftpWebResponse.LastModified;
            ftpWebResponse.Close();
            return lastModified;
        }
        public long FileSize(string handle, string ftpPath)
        {
            IO_FtpClientInstanceItem item = this.HandleGet(handle);
            if (item.isSFTP)
            {
                return item.sftpClient.GetAttributes(ftpPath).Size;
            }
            this.PathChange(handle, ftpPath);
            FtpWebRequest request = item.request;
            // SIZE has the same ordering as MDTM: the path is changed before the request that
            // carries the method is read.
            request.Method = "SIZE";
            FtpWebResponse ftpWebResponse = (FtpWebResponse)request.GetResponse();
            // For SIZE, ContentLength holds the size the server reported.
            long contentLength = ftpWebResponse.ContentLength;
            ftpWebResponse.Close();
            return contentLength;
        }
    }
}
