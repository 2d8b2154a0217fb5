/*
 * Runs two kinds of scheduled task step for the partial TaskExecute class: a remote file operation
 * against an FTP, FTPS or SFTP server, and a message post to Microsoft Teams. Both read their
 * settings from state.actionItem (targetCode, arguments, media, other, program and named
 * parameters), resolve embedded parameters and file paths through state, validate stored
 * authentication, and report failure as a false return with errorMessage set. ExecuteFtp picks a
 * mode, then builds either an SSH.NET SftpClient or an FtpWebRequest whose TLS and credentials
 * come from ExecuteFtpUserPasswordSet, and runs one remote operation.
 * ExecuteMicrosoftTeamsSendMessage expands file includes in the body, gets a webhook URL or an
 * Azure access token, posts the message and can store the reply in a parameter or a file.
 */
using galrarix.Eval;
using galrarix.Library;
using galrarix.Types;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using U = galrarix.Library.Strings;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {

        /// <summary>
        /// FTP/SFTP (FTP over SSH)
        /// </summary>
        public bool ExecuteFtp(TaskExecuteState state, out string errorMessage)
        {
            // Field roles used throughout: targetCode is the server URL, media (deleteFilePath) is
            // the remote path for every mode, and arguments is the local Windows path for Download
            // and Upload but the new remote path for Rename and Move.
            errorMessage = "";
            bool useSSL = false;
            bool useSFTP = false;
            int sftpPort = 22;

            TempFolderGet(true);

            // Trimmed once here; its leading scheme text later decides both the heading and the
            // transport, and the value is then rebuilt for each transport.
            string targetCode = state.actionItem.targetCode.Trim();
            string argumentsPath = state.actionItem.arguments.Trim();

            // Keeps the arguments text from before ResolveFilePath rewrites argumentsPath, so
            // Rename and Move use it unchanged as the remote destination.
            string argumentsPath2 = argumentsPath;
            string deleteFilePath = state.actionItem.media.Trim(); //*2022*
            string ftpUserName = state.actionItem.parameters.FindValue("_FtpUserName", "");
            string ftpUserPwd = state.actionItem.parameters.FindValue("_FtpUserPwd", "");
            // A key file path, when given, must resolve as a local file path here; a failure ends
            // the step before any connection is tried.
            string ftpPublicKeyAuthPath = state.actionItem.parameters.FindValue("_FtpPublicKeyAuthPath", "").Trim();

            // Filled only from a stored PublicKey authentication below, and it holds the key text
            // itself rather than a path.
            string ftpPublicKeyAuthContent = "";
            if (ftpPublicKeyAuthPath.Length > 0 && !ResolveFilePath(state, "", ref ftpPublicKeyAuthPath, out errorMessage))
                return false;

            state.ResolveParmComb(ref ftpUserPwd, out errorMessage);
            state.ResolveParmComb(ref ftpUserName, out errorMessage);

            // The heading prefixes every error message; the sftp and ftps checks look only at the
            // URL prefix, case-insensitively, and only sftp switches the transport to SSH.NET.
            string heading = "FTP ";
            if (targetCode.StartsWith("sftp", StringComparison.OrdinalIgnoreCase))
            {
                heading = "SFTP ";
                useSFTP = true;
            }
            if (targetCode.StartsWith("ftps", StringComparison.OrdinalIgnoreCase))
            {
                heading = "FTPS ";
            }

            // Keeps the raw user name, which may be an AuthRef token, so the key-content error
            // further down can still name the authentication record after ftpUserName is replaced.
            string ftpUserNameOld = ftpUserName;
            string commandMode;
            // Stays null unless key authentication is set up below; every SFTP operation tests it
            // to choose between the key-based ConnectionInfo and the plain user and password
            // constructor.
            ConnectionInfo connInf = null;

            //if ftpUserName is ftpUserName = "AuthRef:123456780";  new Globals - authentication control
            if (ftpUserName.StartsWith("AuthRef:"))
            {
                string authRef = ftpUserName;
                galrarix.Library.AuthenticationTypes auth = new galrarix.Library.AuthenticationTypes();

                try
                {
                    if (authRef.Length > 0)
                    {
                        // AuthenticationParseGet fills auth from the reference for this session
                        // and service; a false return passes its message back unchanged.
                        if (!_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, authRef, out auth, out errorMessage))
                            return false;
                        // Embedded parameters in the stored user name and password are resolved
                        // only for types other than None.
                        if (auth.AuthTypeGet() != AuthenticationTypes.AuthType.None)
                        {
                            if (!state.ResolveParmComb(ref auth.userName, out errorMessage))
                                return false;
                            if (!state.ResolveParmComb(ref auth.userPwd, out errorMessage))
                                return false;
                        }
                        if (auth.AuthTypeGet() == AuthenticationTypes.AuthType.PublicKey)
                        {
                            // A PublicKey record must carry key text in secret; blank text stops
                            // the step with a message asking for the ppk file to be imported.
                            ftpPublicKeyAuthContent = auth.secret;
                            if (ftpPublicKeyAuthContent.Length == 0)
                            {
                                errorMessage = heading + "Error Public Key Authentication, import the file (ppk) as it's currently blank";
                                return false;
                            }
                        }
                    }

                    // These assignments run for every type, including None, so the stored values
                    // always overwrite whatever the inline credentials were.
                    ftpUserName = auth.userName;
                    ftpUserPwd = auth.userPwd;

                    // Access of the stored authentication is validated after its credentials are
                    // taken; any exception in this block, such as a malformed record, is reported
                    // as a corrupt authentication name.
                    if (!_ExecuteAuthenticationTypeAccessIsValid(state, auth, authRef, out errorMessage))
                        return false;
                }
                catch (Exception ex)
                {
                    errorMessage = heading + "Error Authentication Name: " + authRef + " is corrupt\r\n" + ex.Message;
                    return false;
                }
            }

            // The mode comes from the first tag found in the other field, tested in the order
            // below; an empty field or an unrecognised tag leaves Download. Only Download and
            // Upload resolve the local path, and a path that resolves to blank ends the step as
            // successful without contacting the server.
            commandMode = "Download";
            if (state.actionItem.other.Length == 0 || state.actionItem.other.Contains("[Download]"))
            {
                commandMode = "Download";
                if (!ResolveFilePath(state, "", ref argumentsPath, out errorMessage))
                    return false; //resolved file name
                if (argumentsPath.Length == 0)
                    return true;
            }
            else if (state.actionItem.other.Contains("[Upload]"))
            {
                commandMode = "Upload";
                if (!ResolveFilePath(state, "", ref argumentsPath, out errorMessage))
                    return false; //resolved file name
                if (argumentsPath.Length == 0)
                    return true;
            }
            else if (state.actionItem.other.Contains("[Delete]"))
            {
                commandMode = "Delete";
            }
            else if (state.actionItem.other.Contains("[Rename]"))
            {
                commandMode = "Rename";
                // Rename and Move compare source and destination case-insensitively, so
                // /Reports/a.pdf to /reports/A.PDF is refused as the same path.
                if (argumentsPath2.Length == 0) { errorMessage = heading + commandMode + " requires rename path e.g. /Reports/NewName-SalesReport.pdf"; return false; }
                if (deleteFilePath.Equals(argumentsPath2, StringComparison.OrdinalIgnoreCase)) { errorMessage = heading + commandMode + " cannot rename to same thing!\\r\\n" + deleteFilePath; return false; }
            }
            else if (state.actionItem.other.Contains("[Move]"))
            {
                commandMode = "Move";
                if (argumentsPath2.Length == 0) { errorMessage = heading + commandMode + " requires move to path e.g. /MoveHere/SalesReport.pdf"; return false; }
                if (deleteFilePath.Equals(argumentsPath2, StringComparison.OrdinalIgnoreCase)) { errorMessage = heading + commandMode + " cannot move to same location!\\r\\n" + deleteFilePath; return false; }
            }
            else if (state.actionItem.other.Contains("[FolderCreate]"))
            {
                commandMode = "FolderCreate";
            }
            else if (state.actionItem.other.Contains("[FolderDelete]"))
            {
                commandMode = "FolderDelete";
            }

            // Checks after mode selection: a URL is always required, a local path only for
            // Download and Upload, and a remote path for every mode.
            if (targetCode.Length == 0) { errorMessage = heading + "requires URL e.g. ftp://www.contoso.com/"; return false; }
            if (argumentsPath.Length == 0)
            {
                if (commandMode.Equals("Download") || commandMode.Equals("Upload"))
                {
                    errorMessage = heading + commandMode + " requires Windows file path e.g. C:\\Scheduler\\Work\\SalesReport.pdf"; return false;
                }
            }
            if (deleteFilePath.Length == 0) { errorMessage = heading + "requires FTP file path  e.g. /Projects/SalesReport.pdf"; return false; }

            // For FTP and FTPS the remote path is appended to the server URL, because
            // FtpWebRequest addresses the file through its request URI; SFTP keeps the path
            // separate and passes it to each SftpClient call.
            if (!useSFTP)
            {
                if (!deleteFilePath.StartsWith("/") || !targetCode.EndsWith("/"))
                    targetCode = targetCode + "/" + deleteFilePath;
                else
                    targetCode = targetCode + deleteFilePath;
                targetCode = targetCode.Trim();
            }

            //---find the directory---
            if (targetCode.StartsWith("sftp:", StringComparison.OrdinalIgnoreCase))
            {
                targetCode = U.MidZ(targetCode, targetCode.IndexOf(":"), 10000).Replace("://", "").Replace("//", "").Trim();
                if (targetCode.Contains("/"))
                {
                    targetCode = U.MidZ(targetCode, 0, targetCode.IndexOf("/")).Trim();
                }
                if (targetCode.Contains(":"))
                {
                    sftpPort = Data.ValInt(U.MidZ(targetCode, targetCode.IndexOf(":") + 1, 10));
                    if (sftpPort <= 0)
                        sftpPort = 22;
                    targetCode = U.MidZ(targetCode, 0, targetCode.IndexOf(":")).Trim();
                }

                // A key file path takes precedence over stored key text; either way the key is
                // loaded through PrivateKeyFile with the password as its passphrase, and only the
                // key method is offered to the server.
                if (ftpPublicKeyAuthPath.Length > 0)
                {
                    //--private key auth--
                    if (!File.Exists(ftpPublicKeyAuthPath))
                    {
                        errorMessage = heading + " Public Authentication Key file path not found! " + ftpPublicKeyAuthPath;
                        return false;
                    }

                    // The file is read as text and re-encoded as UTF-8 into a stream because
                    // PrivateKeyFile is constructed here from a stream plus passphrase.
                    string privateKeyContent = File.ReadAllText(ftpPublicKeyAuthPath);
                    MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(privateKeyContent));
                    PrivateKeyFile key = null;
                    try
                    {
                        // A wrong passphrase or an unsupported key format throws here; the message
                        // suggests converting the key to OpenSSH format.
                        key = new PrivateKeyFile(stream, ftpUserPwd);
                    }
                    catch (Exception ex)
                    {
                        errorMessage = heading + " Invalid Public Authentication Key file or Password details\r\nRecommend using OpenSSH formatted ppk files. PuTTY Key Generator can be used to convert ppk files to OpenSSH\r\n" + ex.Message;
                        return false;
                    }
                    connInf = new ConnectionInfo(targetCode, sftpPort, ftpUserName,
                            new AuthenticationMethod[]
                            {
                                        new PrivateKeyAuthenticationMethod(ftpUserName, new PrivateKeyFile[] { key })
                            });
                }
                else if (ftpPublicKeyAuthContent.Length > 0)
                {
                    //--private key auth content mode--
                    PrivateKeyFile key = null;
                    // Same loading as the file branch but from the stored key text, and the error
                    // names the AuthRef record kept in ftpUserNameOld.
                    MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(ftpPublicKeyAuthContent));
                    try
                    {
                        key = new PrivateKeyFile(stream, ftpUserPwd);
                    }
                    catch (Exception ex)
                    {
                        errorMessage = heading + " Invalid Public Authentication Key file or Password details in " + ftpUserNameOld + "\r\nRecommend using OpenSSH formatted ppk files. PuTTY Key Generator can be used to convert ppk files to OpenSSH\r\n" + ex.Message;
                        return false;
                    }
                    connInf = new ConnectionInfo(targetCode, sftpPort, ftpUserName,
                            new AuthenticationMethod[]
                            {
                                        new PrivateKeyAuthenticationMethod(ftpUserName, new PrivateKeyFile[] { key })
                            });
                }
            }
            else if (targetCode.StartsWith("ftps:", StringComparison.OrdinalIgnoreCase))
            {
                // FTPS is turned into an ftp: URL with EnableSsl set on the request later, since
                // FtpWebRequest is created from ftp: URIs and switches to TLS through EnableSsl.
                targetCode = targetCode.Replace("ftps:", "ftp:");
                targetCode = targetCode.Replace("FTPS:", "ftp:");
                targetCode = targetCode.Replace("Ftps:", "ftp:");
                useSSL = true;
            }

            // Declared outside the try so the finally block can close a response left open by an
            // exception.
            FtpWebRequest request = null;
            FtpWebResponse response = null;

            try
            {
                // Sets the process-wide certificate callback: a server certificate is accepted
                // only when the TLS policy check reports no errors. A failure to set it is ignored
                // and the transfer still runs.
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback((s, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
            }
            catch
            {
            }
            try
            {
                if (commandMode == "Download")
                {
                    if (useSFTP)
                    {
                        if (connInf != null)
                        {
                            // SFTP download reads the whole remote file into memory, then rewinds
                            // the memory stream before writing it out; File.Create replaces any
                            // existing local file.
                            using (SftpClient client = new SftpClient(connInf))
                            {
                                client.Connect();
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    client.DownloadFile(deleteFilePath, ms);
                                    using (Stream file = File.Create(argumentsPath))
                                    {
                                        ms.Seek(0, SeekOrigin.Begin);
                                        ms.CopyTo(file);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without key authentication the client logs in with the resolved user
                            // name and password on sftpPort; the same split between connInf and
                            // this constructor repeats in every SFTP mode below.
                            using (SftpClient client = new SftpClient(targetCode, sftpPort, ftpUserName, ftpUserPwd))
                            {
                                client.Connect();
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    client.DownloadFile(deleteFilePath, ms);
                                    using (Stream file = File.Create(argumentsPath))
                                    {
                                        ms.Seek(0, SeekOrigin.Begin);
                                        ms.CopyTo(file);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // FTP download copies the response stream straight into the local file,
                        // overwriting it.
                        request = (FtpWebRequest)WebRequest.Create(targetCode);
                        request.Method = System.Net.WebRequestMethods.Ftp.DownloadFile;
                        this.ExecuteFtpUserPasswordSet(request, useSSL, ftpUserName, ftpUserPwd);

                        using (Stream ftpStream = request.GetResponse().GetResponseStream())
                        using (Stream file = File.Create(argumentsPath))
                            ftpStream.CopyTo(file);
                    }
                }
                else if (commandMode == "Upload")
                {
                    // The local file must exist before any connection is made, for both
                    // transports.
                    if (!File.Exists(argumentsPath))
                    {
                        errorMessage = heading + "upload file does not exist: " + argumentsPath;
                        return false;
                    }

                    if (useSFTP)
                    {
                        //---SFTP-Upload---
                        if (deleteFilePath.Length == 0) { errorMessage = heading + "upload file to path is blank!"; return false; }

                        if (connInf != null)
                        {
                            using (SftpClient client = new SftpClient(connInf))
                            {
                                client.Connect();
                                using (FileStream fileStream = File.OpenRead(argumentsPath))
                                    client.UploadFile(fileStream, deleteFilePath);
                            }
                        }
                        else
                        {
                            using (SftpClient client = new SftpClient(targetCode, sftpPort, ftpUserName, ftpUserPwd))
                            {
                                client.Connect();
                                using (FileStream fileStream = File.OpenRead(argumentsPath))
                                    client.UploadFile(fileStream, deleteFilePath);
                            }
                        }
                    }
                    else
                    {
                        request = (FtpWebRequest)WebRequest.Create(targetCode);
                        request.Method = System.Net.WebRequestMethods.Ftp.UploadFile;
                        this.ExecuteFtpUserPasswordSet(request, useSSL, ftpUserName, ftpUserPwd);

                        // Copies the file in 4096-byte chunks until a read returns 0. A failure
                        // while writing is recorded in errorMessage, yet the request is still
                        // completed, and the check at the end turns that message into a false
                        // return.
                        byte[] bte = new byte[4096];
                        int numBytes = 0;
                        int totalBytes = 0;
                        using (FileStream inputStream = File.OpenRead(argumentsPath))
                        using (Stream requestStream = request.GetRequestStream())
                        {
                            try
                            {
                                do
                                {
                                    numBytes = inputStream.Read(bte, 0, 4096);
                                    requestStream.Write(bte, 0, numBytes);
                                    totalBytes = totalBytes + numBytes;
                                }
                                while (numBytes != 0);
                            }
                            catch (Exception exDown)
                            {
                                errorMessage = exDown.Message;
                            }
                        }
                        // GetResponse finishes the upload and raises a WebException when the
                        // server rejects it, which the outer catch reports.
                        response = (FtpWebResponse)request.GetResponse();
                        response.Close();
                    }
                }
                else if (commandMode == "Rename" || commandMode == "Move")
                {
                    if (useSFTP)
                    {
                        if (connInf != null)
                        {
                            using (SftpClient client = new SftpClient(connInf))
                            {
                                client.Connect();
                                // Rename and Move are the same operation: the remote file is
                                // renamed to argumentsPath2, which may lie in another folder.
                                client.RenameFile(deleteFilePath, argumentsPath2);
                            }
                        }
                        else
                        {
                            using (SftpClient client = new SftpClient(targetCode, sftpPort, ftpUserName, ftpUserPwd))
                            {
                                client.Connect();
                                client.RenameFile(deleteFilePath, argumentsPath2);
                            }
                        }
                    }
                    else
                    {
                        request = (FtpWebRequest)WebRequest.Create(targetCode);
                        this.ExecuteFtpUserPasswordSet(request, useSSL, ftpUserName, ftpUserPwd);
                        // RenameTo takes the destination as written; the source is the path
                        // already carried in the request URI.
                        request.Method = System.Net.WebRequestMethods.Ftp.Rename;
                        request.RenameTo = argumentsPath2;

                        response = (FtpWebResponse)request.GetResponse();
                        response.Close();
                    }
                }
                else if (commandMode == "Delete" || commandMode == "FolderDelete")
                {
                    if (useSFTP)
                    {
                        //---SFTP-Delete---
                        if (deleteFilePath.Length == 0) { errorMessage = heading + commandMode + " delete path is blank!"; return false; }

                        if (connInf != null)
                        {
                            using (SftpClient client = new SftpClient(connInf))
                            {
                                client.Connect();
                                // FolderDelete removes a directory and Delete a file, both at
                                // deleteFilePath; a 550 failure later gets a mode-specific hint.
                                if (commandMode == "FolderDelete")
                                {
                                    client.DeleteDirectory(deleteFilePath);
                                }
                                else
                                {
                                    client.DeleteFile(deleteFilePath);
                                }
                            }
                        }
                        else
                        {
                            using (SftpClient client = new SftpClient(targetCode, sftpPort, ftpUserName, ftpUserPwd))
                            {
                                client.Connect();
                                if (commandMode == "FolderDelete")
                                {
                                    client.DeleteDirectory(deleteFilePath);
                                }
                                else
                                {
                                    client.DeleteFile(deleteFilePath);
                                }
                            }
                        }
                    }
                    else
                    {
                        // FTP deletes use the URL built earlier, which already ends with the
                        // remote path, so only the method differs between file and folder.
                        request = (FtpWebRequest)WebRequest.Create(targetCode);
                        this.ExecuteFtpUserPasswordSet(request, useSSL, ftpUserName, ftpUserPwd);
                        if (commandMode == "FolderDelete")
                            request.Method = WebRequestMethods.Ftp.RemoveDirectory;
                        else
                            request.Method = System.Net.WebRequestMethods.Ftp.DeleteFile;
                        response = (FtpWebResponse)request.GetResponse();
                        response.Close();
                    }
                }
                else if (commandMode == "FolderCreate")
                {
                    if (useSFTP)
                    {
                        //---SFTP-FolderCreate---
                        if (deleteFilePath.Length == 0) { errorMessage = heading + commandMode + " create folder is blank!"; return false; }

                        if (connInf != null)
                        {
                            using (SftpClient client = new SftpClient(connInf))
                            {
                                client.Connect();
                                client.CreateDirectory(deleteFilePath);
                            }
                        }
                        else
                        {
                            using (SftpClient client = new SftpClient(targetCode, sftpPort, ftpUserName, ftpUserPwd))
                            {
                                client.Connect();
                                client.CreateDirectory(deleteFilePath);
                            }
                        }
                    }
                    else
                    {
                        request = (FtpWebRequest)WebRequest.Create(targetCode);
                        this.ExecuteFtpUserPasswordSet(request, useSSL, ftpUserName, ftpUserPwd);
                        request.Method = System.Net.WebRequestMethods.Ftp.MakeDirectory;
                        response = (FtpWebResponse)request.GetResponse();
                        response.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every transfer error becomes one message with the URL, mode and an SSL marker.
                // FtpWebRequest failures carry the FTP status code in their text, so a (550) reply
                // gets a hint, for example a FolderCreate on an existing folder adds the
                // ignore-errors advice.
                errorMessage = heading + "Error:  " + ex.Message + "\r\n" + targetCode + " MODE:" + commandMode;
                if (useSSL)
                    errorMessage = errorMessage + " SSL";
                if (ex.Message.Contains("(550)"))
                {
                    if (commandMode.Equals("FolderDelete"))
                        errorMessage = errorMessage + "\r\nThis can happen if the folder has files under it.  Please delete the files first.";
                    else if (commandMode.Equals("FolderCreate"))
                        errorMessage = errorMessage + "\r\nThis can happen if the folder already exists.  Please use the flag ignore errors.";
                    else if (commandMode.Equals("Rename") || commandMode.Equals("Move"))
                        errorMessage = errorMessage + "\r\nThis can happen if the renamed path already exists.  Please delete the new path first with ignore errors.";
                    else if (commandMode.Equals("Delete"))
                        errorMessage = errorMessage + "\r\nThis can happen if the file path does not exist.  Please use the flag ignore errors.";
                }

                return false;
            }
            finally
            {
                // Closes any response still open after an exception; an error while closing is
                // ignored so it cannot replace the real result.
                try
                {
                    if (response != null)
                        response.Close();
                }
                catch
                {
                }
            }

            // A message left by the upload chunk loop without an exception still fails the step
            // here.
            if (errorMessage.Length > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Applies TLS and credentials to an FTP request. Blank user and password, or the user name
        /// Windows with a blank password, use the current account's default credentials with
        /// pre-authentication; any other pair becomes a NetworkCredential, so a named user with a
        /// blank password still sends that pair.
        /// </summary>
        public void ExecuteFtpUserPasswordSet(FtpWebRequest request, bool useSSL, string userName, string userPwd)
        {
            request.EnableSsl = useSSL;

            //if logon is specific Windows
            if ((userName.Length == 0 && userPwd.Length == 0) || (userName.Equals("Windows", StringComparison.OrdinalIgnoreCase) && userPwd.Length == 0))
            {
                request.UseDefaultCredentials = true;
                request.PreAuthenticate = true;
            }
            else
            {
                request.Credentials = new NetworkCredential(userName, userPwd);
            }
        }





        /// <summary>
        /// Microsoft Teams
        /// </summary>
        public bool ExecuteMicrosoftTeamsSendMessage(TaskExecuteState state, out string errorMessage)
        {
            // Subject comes from arguments and the body from other; the _MsTeamsMessageIsHtml flag
            // defaults to N, meaning plain text.
            errorMessage = "";
            string messageUrl = "";
            string heading = "Microsoft Teams Send Message Error: ";
            string accessToken = "";
            string subject = "";
            string html = "";
            string sourceBody = "";
            bool messageContentIsHtml;

            try
            {
                subject = state.actionItem.arguments.Trim();
                sourceBody = state.actionItem.other; //*005-a*
                messageContentIsHtml = Data.IsYes(state.actionItem.parameters.FindValue("_MsTeamsMessageIsHtml", "N"));

                if (sourceBody.Contains("<file=")) //*2019*
                {
                    string attachName;
                    string attachMatch, attachMatchBlock;
                    for (int attachMatchI = 0; attachMatchI < 100; attachMatchI++)
                    {
                        // FindBlock gives the whole tag in attachMatch and its inner path in
                        // attachMatchBlock; replacing the tag in sourceBody afterwards lets the
                        // next pass reach the following tag, and no match ends the loop.
                        if (!Strings.FindBlock("<file=", ">", ref sourceBody, out attachMatch, out attachMatchBlock))
                            break;
                        attachName = attachMatchBlock.Trim();
                        if (!ResolveFilePath(state, "", ref attachName, out errorMessage))
                        {
                            errorMessage = "Invalid file path reference in Teams message " + attachName + "\r\n" + errorMessage;
                            return false;
                        }

                        if (attachName.Trim().Length == 0)
                        {
                            sourceBody = sourceBody.Replace(attachMatch, "");
                        }
                        else
                        {
                            try
                            {
                                if (!File.Exists(attachName))
                                {
                                    errorMessage = "Teams message file path not found " + attachName;
                                    return false;
                                }
                                string attachContent = File.ReadAllText(attachName);
                                bool allowUnescape = messageContentIsHtml;
                                // Unescaping during parameter resolution follows the HTML flag,
                                // except that a .js file is never unescaped.
                                if (attachName.ToLower().EndsWith(".js"))
                                    allowUnescape = false;
                                if (!state.ResolveParmComb(ref attachContent, allowUnescape, out errorMessage))
                                {
                                    errorMessage = "Invalid parameter in Teams message in file " + attachName + "\r\n" + errorMessage;
                                    return false;
                                }
                                sourceBody = sourceBody.Replace(attachMatch, attachContent);
                            }
                            catch (System.Exception ex)
                            {
                                errorMessage = "Failed to read Email body external file " + attachName + " Error:" + ex.Message;
                                return false;
                            }
                        }
                    }
                }

                // A [WebHook] media tag posts to the webhook link without a token; otherwise the
                // channel link is used with an Azure access token built from the named
                // authentication.
                if (state.actionItem.media.Contains("[WebHook]"))
                {
                    messageUrl = state.actionItem.parameters.FindValue("_MsTeamsConnectionWebhookLink", "").Trim();
                }
                else
                {
                    messageUrl = state.actionItem.parameters.FindValue("_MsTeamsConnectionChannelLink", "").Trim();

                    //--authentication--
                    string authenticationName = state.actionItem.parameters.FindValue("_MsTeamsAuth", "");
                    // Channel posts require an authentication name; webhook posts never reach this
                    // check.
                    if (authenticationName.Length == 0)
                    {
                        errorMessage = heading + "Authentication not set";
                        return false;
                    }
                    // A name that refers to a stored record is looked up in settings by its system
                    // key and deserialised; an empty lookup fails the step.
                    galrarix.Library.AuthenticationTypes auth = new galrarix.Library.AuthenticationTypes().TokenParse(authenticationName);
                    if (auth.IsNamed(authenticationName))
                    {
                        string authContent = _gateway.server.settings.Find(state.userSessionID, _serviceCode, "", auth.SystemKey(authenticationName), "").ToString();
                        if (authContent.Length == 0)
                        {
                            errorMessage = "Authentication Name not found: " + authenticationName;
                            return false;
                        }
                        auth = auth.SerializeReadString(authContent);
                    }
                    // Only the AzureGraph and Microsoft types are accepted, and all their fields
                    // are then resolved for embedded parameters before use.
                    if (auth.AuthTypeGet() != AuthenticationTypes.AuthType.AzureGraph &&
                        auth.AuthTypeGet() != AuthenticationTypes.AuthType.Microsoft)
                    {
                        errorMessage = heading + "Authentication not set to Azure Graph";
                        return false;
                    }
                    if (!state.ResolveParmComb(ref auth.userName, out errorMessage))
                        return false;
                    if (!state.ResolveParmComb(ref auth.userPwd, out errorMessage))
                        return false;
                    if (!state.ResolveParmComb(ref auth.clientID, out errorMessage))
                        return false;
                    if (!state.ResolveParmComb(ref auth.tenantID, out errorMessage))
                        return false;
                    if (!state.ResolveParmComb(ref auth.secret, out errorMessage))
                        return false;
                    if (!state.ResolveParmComb(ref auth.scope, out errorMessage))
                        return false;
                    if (!state.ResolveParmComb(ref auth.other, out errorMessage))
                        return false;

                    if (auth.AuthTypeGet() == AuthenticationTypes.AuthType.AzureGraph)
                    {
                        // AzureGraph needs both a client id and a tenant id before a token can be
                        // requested.
                        if (auth.clientID.Length == 0 || auth.tenantID.Length == 0)
                        {
                            errorMessage = heading + "Authentication client or tenant id not set";
                            return false;
                        }
                        if (auth.scope.Trim().Length == 0 ||
                            auth.scope.Trim().Equals("Mail.Read", StringComparison.OrdinalIgnoreCase))
                        {
                            auth.scope = "Group.ReadWrite.All";
                        }
                        auth.scope = "ChatMessage.Send";
                        auth.scope = "ChannelMessage.Send";
                    }

                    //---check not expired!--
                    if (!_ExecuteAuthenticationTypeAccessIsValid(state, auth, authenticationName, out errorMessage))
                        return false;

                    // The token is requested only after the access check passes; the webhook
                    // branch leaves accessToken empty.
                    accessToken = galrarix.Library.Security.AzureAdAccessTokenGet(auth);
                }

                if (messageUrl.Trim().Length == 0)
                    { errorMessage = heading + "Url is blank!"; return false; }

                // The reply can be stored in a named parameter, a file, or both. An existing
                // response file is removed before sending so a failed send leaves no earlier reply
                // behind; a delete error at this point is ignored.
                string globalResponse = state.actionItem.parameters.FindValue("_MsTeamsResponseParamName", "").Trim();
                string messageResponseFilepath = state.actionItem.parameters.FindValue("_MsTeamsResponseFileName", "");
                if (messageResponseFilepath.Length > 0)
                {
                    if (!ResolveFilePath(state, "", ref messageResponseFilepath, out errorMessage))
                        return false;

                    if (File.Exists(messageResponseFilepath))
                    {
                        try
                        {
                            File.Delete(messageResponseFilepath);
                        }
                        catch
                        {
                        }
                    }
                }

                // [Advanced] posts the JSON text from program as the request body instead of
                // building a message from subject and body.
                if (state.actionItem.targetCode.Contains("[Advanced]"))
                {
                    //--send message unmodified (needs to meet ms teams requirements)--
                    string postMessage = state.actionItem.program; //*0020*
                    string postMessageGroom = Strings.GroomWhiteSpace(postMessage);
                    if (postMessageGroom.Length == 0)
                        { errorMessage = heading + "Post data is blank!  requires JSON packet"; return false; }

                    if (!postMessageGroom.StartsWith("{\"") && !postMessageGroom.EndsWith("}"))
                        { errorMessage = heading + "Post data is not valid JSON. e.g.  { .....  }"; return false; }

                    // JSON without an attachments key is treated as adaptive card content and
                    // wrapped in a message envelope with one attachment, so a bare card object
                    // becomes the content of that single attachment.
                    if (!postMessage.Contains("\"attachments\""))
                    {
                        //wrap in envelope
//*2024* - message wrapping {"type": "message", ...}
                        postMessage = "{\r\n" +
                                      "  \"type\": \"message\",\r\n" +
                                      "  \"attachments\": [\r\n" +
                                      "    {\r\n" +
                                      "      \"contentType\": \"application/vnd.microsoft.card.adaptive\",\r\n" +
                                      "      \"contentUrl\": null,\r\n" +
                                      "      \"content\": " + postMessage +
                                      "}]}";
                    }

                    //---send---
                    string messageResponse = galrarix.Library.MicrosoftTeams.CreateMessagePostData(accessToken, messageUrl, postMessage);

                    // When a response target is set, the reply goes into both the step parameters
                    // and the task parameters and the step succeeds whatever the reply says; only
                    // with no target does ResponseIsError decide failure.
                    if (globalResponse.Length > 0)
                    {
                        state.actionItem.parameters.ValueSet(globalResponse, messageResponse);
                        state.taskParams.ValueSet(globalResponse, messageResponse);
                    }
                    if (messageResponseFilepath.Trim().Length > 0)
                    {
                        //delete it
                        if (File.Exists(messageResponseFilepath))
                            File.Delete(messageResponseFilepath);
                        File.WriteAllText(messageResponseFilepath, messageResponse);
                    }
                    if (globalResponse.Length == 0 && messageResponseFilepath.Trim().Length == 0)
                    {
                        if (galrarix.Library.MicrosoftTeams.ResponseIsError(messageResponse))
                        {
                            errorMessage = messageResponse + "\r\n\r\n POST data: " + postMessage + "\r\nUrl: " + messageUrl + ")";
                            return false;
                        }
                    }
                }
                else
                {
                    //--send message as subject, body and priority--
                    string messagePriority = state.actionItem.parameters.FindValue("_MsTeamsMessagePriority", "").Trim();

                    // CreateMessage builds the post from subject, the expanded body, the HTML flag
                    // and the priority parameter, which may be blank.
                    string messageResponse = galrarix.Library.MicrosoftTeams.CreateMessage(accessToken, messageUrl, subject, sourceBody, messageContentIsHtml, messagePriority); //messageResponse from the API of delivery
                    // A reply containing the not-updated webhook text fails the step even when a
                    // response target is set, with advice to recreate the webhook URL.
                    if (messageResponse.ToLower().Contains("Webhook Url is not updated".ToLower()))
                    {
                        errorMessage = messageResponse + "\r\n\r\nYou will need to recreate the Webhook URL endpoint as Microsoft deprecated the older format.\r\nNote: Microsoft also plan to deprecate Webhooks in Dec 2025 and move to Workflow Webhooks going forward.\nUrl: " + messageUrl + ")";
                        return false;
                    }
                    if (globalResponse.Length > 0)
                    {
                        state.actionItem.parameters.ValueSet(globalResponse, messageResponse);
                        state.taskParams.ValueSet(globalResponse, messageResponse);
                    }
                    if (messageResponseFilepath.Trim().Length > 0)
                    {
                        //delete it
                        if (File.Exists(messageResponseFilepath))
                            File.Delete(messageResponseFilepath);
                        File.WriteAllText(messageResponseFilepath, messageResponse);
                    }
                    if (globalResponse.Length == 0 && messageResponseFilepath.Trim().Length == 0)
                    {
                        if (galrarix.Library.MicrosoftTeams.ResponseIsError(messageResponse))
                        {
                            errorMessage = messageResponse + "\r\n\r\n Subject: " + subject + "\r\nUrl: " + messageUrl + ")";
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including a failure writing the response file, fails the step
                // with the subject and URL appended for context.
                errorMessage = heading + ex.Message + "\r\n Subject: " + subject + "\r\nUrl: " + messageUrl + ")";
                return false;
            }

            // A message left in errorMessage without an earlier return still turns the result to
            // false.
            if (errorMessage.Length > 0)
                return false;

            return true;
        }
    }
}
