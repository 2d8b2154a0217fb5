/*
 * Compression helpers built on System.IO.Compression gzip and on SharpZipLib bzip2 and zip. The
 * in-memory methods turn strings or byte buffers into gzip bytes, optionally as Base64, and back.
 * CompressMemory puts a 4-byte original length in front of the gzip data, and DecompressMemory
 * reads it to size its output; DecompressMemoryBZip2 reads the same prefix before bzip2 data. The
 * archive methods read a zip's comment or a filtered entry list, extract all entries or one entry
 * to disk or to a string, and write a folder or a single file to a new zip. Shorter public
 * overloads fill in defaults and call the fullest form of DecompressFolder or CompressFolder.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.IO.Compression;	// Zip support
using ICSharpCode.SharpZipLib.Zip;
using ZipFile = ICSharpCode.SharpZipLib.Zip.ZipFile;
using ICSharpCode.SharpZipLib.BZip2;

namespace galrarix.Library
{
    public static class Zip
    {
        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0; neither stream is rewound or flushed,
        /// so callers position and close them.
        /// </summary>
        public static void NetCopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];
            int cnt;
            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }
        //
        //  Compress data and return as byte array
        //
        public static byte[] NetZip(string str)
        {
            // The inner using disposes the GZipStream before ToArray, so the gzip trailer is
            // written first; MemoryStream.ToArray still works after the stream is closed.
            using (var msi = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using( var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    NetCopyTo(msi, gs);
                }

                return mso.ToArray();
            }
        }

        /// <summary>
        /// Same gzip of the UTF-8 bytes as NetZip, returned as Base64 text so it fits in string
        /// fields; NetUnZipFromBase64 reverses it.
        /// </summary>
        public static string NetZipToBase64(string str)
        {
            using (var msi = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    NetCopyTo(msi, gs);
                }

                return Convert.ToBase64String(mso.ToArray());
            }
        }

        public static string NetUnZipFromBase64(string str)
        {
            // Convert.FromBase64String throws FormatException on text that is not valid Base64.
            byte[] buffer = Convert.FromBase64String(str);

            if (buffer == null)
                return "";

            return NetUnzip(buffer);
        }
        //
        //  Decompress data to a string
        //
        public static string NetUnzip(byte[] bytes)
        {
            // Inverse of NetZip: it gunzips the whole input and decodes it as UTF-8, growing the
            // output in a MemoryStream because the decompressed size is not known in advance.
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    NetCopyTo(gs, mso);
                }

                return Encoding.UTF8.GetString(mso.ToArray());
            }
        }

        //
        //  Compress data and return as byte array
        //
        public static byte[] CompressMemory(byte[] buffer)
        {
            // Output layout is a 4-byte original length from BitConverter, in machine byte order,
            // followed by the gzip stream. For example, a 1000-byte input that compresses to 120
            // bytes gives a 124-byte result whose first four bytes hold 1000.
            var ms = new MemoryStream();

            // leaveOpen is true so that ms survives Close, and Close is what flushes the gzip
            // trailer into ms before it is read back.
            var zipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true);
            zipStream.Write(buffer, 0, buffer.Length);
            zipStream.Close();

            ms.Position = 0;

            var outBuf = new byte[ms.Length];
            // A single Read is enough here because a MemoryStream returns every requested byte
            // that it holds.
            ms.Read(outBuf, 0, outBuf.Length);

            byte[] compressed = new byte[outBuf.Length + 4];
            System.Buffer.BlockCopy(outBuf, 0, compressed, 4, outBuf.Length);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(buffer.Length), 0, compressed, 0, 4);

            return compressed;

        }
        public static Stream CompressMemory(MemoryStream buffer)
        {
            var ms = new MemoryStream();

            var zipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true);
            // Uses ToArray, so the whole buffer is compressed whatever its Position is; the prefix
            // records buffer.Length.
            zipStream.Write(buffer.ToArray(), 0, (int)buffer.Length);
            zipStream.Close();

            ms.Position = 0;

            var outBuf = new byte[ms.Length];
            ms.Read(outBuf, 0, outBuf.Length);

            byte[] compressed = new byte[outBuf.Length + 4];
            System.Buffer.BlockCopy(outBuf, 0, compressed, 4, outBuf.Length);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(buffer.Length), 0, compressed, 0, 4);

            // The returned stream is positioned at 0 and has the same prefix-plus-gzip layout as
            // the byte[] overload.
            return new System.IO.MemoryStream(compressed);
        }

        public static Stream CompressMemoryBZip2(Stream buffer, bool base64Encode)
        {
            MemoryStream msOut = new MemoryStream();
            // Rewinds the input first, so the stream must be seekable; unlike CompressMemory, no
            // length prefix is written.
            buffer.Position = 0;
            ICSharpCode.SharpZipLib.BZip2.BZip2.Compress(buffer, msOut, true, 32000);
            var outBuf = msOut.ToArray();

            if (base64Encode)
            {
                // The Base64 option returns the encoded text as UTF-8 bytes instead of the raw
                // bzip2 bytes.
                return new MemoryStream(Encoding.UTF8.GetBytes(Convert.ToBase64String(outBuf))); // Json Ready.. ;-)
            }
            else
            {
                return new MemoryStream(outBuf);
            }
        }

        //
        //  Decompress data to a byte array
        //
        public static byte[] DecompressMemory(byte[] gzBuffer)
        {
            var inStream = new MemoryStream();
            // Reads the 4-byte prefix written by CompressMemory and allocates exactly that many
            // bytes for the output.
            Int32 msgLength = BitConverter.ToInt32(gzBuffer, 0);

            inStream.Write(gzBuffer, 4, gzBuffer.Length - 4);

            byte[] buffer = new byte[msgLength];

            inStream.Position = 0;
            var zipStream = new GZipStream(inStream, CompressionMode.Decompress);
            int totalRead = 0;
            int read;
            // GZipStream.Read may return fewer bytes than asked for, so reading repeats until the
            // buffer is full or the stream ends; if the data runs short, the rest of the buffer
            // stays zero.
            while (totalRead < buffer.Length && (read = zipStream.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                totalRead += read;
            return buffer;
        }
        //
        //  Decompress data to a byte array
        //
        public static byte[] DecompressMemoryBZip2(byte[] gzBuffer)
        {
            var inStream = new MemoryStream();
            // Expects the same layout as DecompressMemory: a 4-byte length prefix, then bzip2 data
            // from offset 4.
            Int32 msgLength = BitConverter.ToInt32(gzBuffer, 0);

            inStream.Write(gzBuffer, 4, gzBuffer.Length - 4);
            byte[] buffer = new byte[msgLength];

            inStream.Position = 0;
            BZip2InputStream zipStream = new BZip2InputStream(inStream);
            int totalRead = 0;
            int read;
            while (totalRead < buffer.Length && (read = zipStream.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                totalRead += read;
            return buffer;
        }

        //--------------------------------------------------------------------
        public static string GetComment(string fileName)
        {
            string s = "";

            // A missing file gives an empty string rather than an exception.
            if (!File.Exists(fileName))
                return "";

            using (var zip = new ZipFile(fileName))
            {
                s = zip.ZipFileComment;
            }

            return s;
        }

        //--------------------------------------------------------------------
        public static ArrayList GetEntries(string fileName, string fileFilter, string directoryFilter)
        {
            // Collects entry names; a missing archive yields an empty list.
            ArrayList list = new ArrayList();

            if (!File.Exists(fileName))
                return list;

            try
            {
                using (var zip = new ZipFile(fileName))
                {
                    ICSharpCode.SharpZipLib.Core.PathFilter lsFileFilter = new ICSharpCode.SharpZipLib.Core.PathFilter(fileFilter);
                    ICSharpCode.SharpZipLib.Core.PathFilter lsDirectoryFilter = new ICSharpCode.SharpZipLib.Core.PathFilter(directoryFilter);

                    if (zip.Count != 0)
                    {
                        for (int i = 0; i < zip.Count; i++)
                        {
                            ZipEntry entry = zip[i];
                            // File entries must pass both filters: the directory filter on the
                            // entry's folder part and the file filter on its name. For docs/a.txt
                            // those parts are docs and a.txt.
                            if (entry.IsFile)
                            {
                                string folder = Path.GetDirectoryName(entry.Name);
                                if (lsDirectoryFilter.IsMatch(folder) == true)
                                {
                                    if (lsFileFilter.IsMatch(System.IO.Path.GetFileName(entry.Name)) == true)
                                    {
                                        list.Add(entry.Name);
                                    }
                                }
                            }
                            else if (entry.IsDirectory)
                            {
                                // Directory entries are tested whole against the directory filter
                                // only.
                                if (lsDirectoryFilter.IsMatch(entry.Name) == true)
                                {
                                    list.Add(entry.Name);
                                }
                            }
                            else
                            {
                                // Entries that are neither file nor directory are always listed,
                                // without filtering.
                                list.Add(entry.Name);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one when opening the archive, is rethrown as a plain
                // Exception carrying the method name, the archive path and the original message.
                throw new Exception($"{MethodBase.GetCurrentMethod().Name}({fileName}) {ex.Message}");
            }

            return list;
        }

        //  same as DecompressFolder(zipFilename, toFolder, password, deleteDestFolderFirst, false);
        public static void DecompressFolder(string zipFilename, string toFolder, string password, bool deleteDestFolderFirst)
        {
            DecompressFolder(zipFilename, toFolder, password, deleteDestFolderFirst, false, "", "");
        }

        public static void DecompressFolder(string zipFilename, string toFolder, string password, bool deleteDestFolderFirst, bool ignorErrors)
        {
            DecompressFolder(zipFilename, toFolder, password, deleteDestFolderFirst, ignorErrors, "", "");
        }

#pragma warning disable CA1416
        // Use targetOneFile="*" to extract all files the root folder
        public static void DecompressFolder(string zipFilename, string toFolder, string password, bool deleteDestFolderFirst, bool ignorErrors, string targetOneFile, string targetSaveTo)
        {
            // A missing archive returns silently, and no folder is created or cleared.
            if (!File.Exists(zipFilename))
                return;

            if (deleteDestFolderFirst)
            {
                try
                {
                    // Runs only when deleteDestFolderFirst is set; any exception it throws is
                    // swallowed and extraction goes on.
                    Files.FolderEnsureExists(toFolder, true);
                }
                catch { }
            }

            Files.FolderGroomWithSlash(ref toFolder);
            // Bracketed list of the folders already created, so each folder gets a single
            // CreateDirectory call; after the first entry in C:\out\a it holds [C:\out\a].
            string aPaths = "";
            // Any non-empty targetOneFile turns on single-file mode: * matches every name, and any
            // other value is compared with each name ignoring case.
            bool lbTargetOneFile = (targetOneFile.Length > 0);
            string folder = "";

            using (var inStream = new ZipInputStream(File.OpenRead(zipFilename)))
            {
                inStream.Password = password;

                ZipEntry lszEntry = null;

                while ((lszEntry = inStream.GetNextEntry()) != null)
                {
                    folder = System.IO.Path.GetDirectoryName(lszEntry.Name);
                    if (toFolder.Length > 0)
                    {
                        // When the entry name is rooted, such as \a\b.txt, the root's length (1
                        // here) is passed to Strings.MidZ before toFolder is put in front.
                        string lsZipDir = System.IO.Path.GetPathRoot(lszEntry.Name);
                        if (lsZipDir.Length > 0)
                            folder = Strings.MidZ(folder, lsZipDir.Length, 1000);

                        folder = toFolder + folder;
                    }

                    string lsFileName = System.IO.Path.GetFileName(lszEntry.Name);

                    if (lbTargetOneFile == false || targetOneFile.Equals("*") || targetOneFile.Equals(lsFileName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Rejects entries whose resolved folder leaves the target. For toFolder
                        // C:\out\ and entry ..\x.txt, the folder C:\out\.. resolves to C:\, which
                        // does not start with C:\out\, so the entry throws, or is skipped when
                        // ignorErrors is set.
                        if (folder.Length > 0 && !IsInsideFolder(folder, toFolder))
                        {
                            if (ignorErrors)
                                continue;
                            throw new Exception($"DecompressFolder entry {lszEntry.Name} is outside the target folder");
                        }

                        // The closing bracket keeps C:\out\a from matching inside [C:\out\ab], so
                        // every distinct folder is still created.
                        if (folder.Length > 0 && aPaths.Contains("[" + folder + "]") == false)
                        {
                            aPaths = aPaths + "[" + folder + "]";
                            Directory.CreateDirectory(folder);
                        }

                        // extract file data from Zip
                        if (lsFileName != string.Empty)
                        {
                            try
                            {
                                // The output path is the folder, a backslash and the name; in
                                // single-file mode a non-empty targetSaveTo replaces it entirely.
                                string fff = folder + "\\" + lsFileName;
                                if (lbTargetOneFile && targetSaveTo.Length > 0) { fff = targetSaveTo; };
                                // File.Create overwrites an existing file. ZipInputStream.Read
                                // returns only the current entry's data and then 0, which ends the
                                // copy loop.
                                using (FileStream streamWriter = File.Create(fff))
                                {
                                    int size = 0;

                                    byte[] data = new byte[8192];
                                    while (true)
                                    {
                                        size = inStream.Read(data, 0, data.Length);
                                        if (size > 0)
                                            streamWriter.Write(data, 0, size);
                                        else
                                            break;
                                    }
                                }

                                // Later entries with the same name are not extracted. "*" extracts every entry
                                // unless targetSaveTo names the one file to write.
                                if (lbTargetOneFile && (targetSaveTo.Length > 0 || !targetOneFile.Equals("*")))
                                {
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                // With ignorErrors set, a failed write is dropped and extraction
                                // moves on to the next entry.
                                if (ignorErrors == false)
                                {
                                    // Matches on message text: the first phrase is checked as
                                    // written and metadata is checked in lower case. A match only
                                    // logs a warning, then either stops in single-file mode or
                                    // goes on to the next entry.
                                    if (ex.Message.Contains("being used by another process") && ex.Message.ToLower().Contains("metadata"))
                                    {
                                        string dbg = "Ignore";
                                        try
                                        {
                                            if (File.Exists(folder + "\\" + lsFileName) == true) { dbg = "Already exists"; };
                                        }
                                        catch { };

                                        galrarix.Debug.Log.Warning($"DecompressFolder : {dbg}", ex.Message);
                                        if (lbTargetOneFile)
                                        {
                                            return;
                                        }

                                    }
                                    else if (ex.Message.Contains("not find a part of the path") && ex.Message.ToLower().Contains("metadata"))
                                    {
                                        // After a 2-second wait, the loop breaks only when the
                                        // file now exists and a single file was targeted; every
                                        // other first pass throws, so the wait runs once.
                                        bool lbFileLocked = false;
                                        for (int n = 0; n <= 9; n++)
                                        {
                                            try
                                            {
                                                System.Threading.Thread.Sleep(2000);

                                                galrarix.Debug.Log.Information($"DecompressFolder : Retry: {n} Path not found", ex.Message, 777);

                                                if (File.Exists(folder + "\\" + lsFileName) == true)
                                                {
                                                    lbFileLocked = true;
                                                    break;
                                                }
                                            }
                                            catch { }

                                            if (lbFileLocked && lbTargetOneFile)
                                            {
                                                break;
                                            }

                                            // prevent infinite retry
                                            throw new Exception($"DecompressFolder path error while writing to file {lsFileName}\r\n{ex.Message}");

                                        }
                                    }
                                    else
                                        throw new Exception($"DecompressFolder error while writing to file {lsFileName}\r\n{ex.Message}");
                                }
                            }

                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Both paths get a trailing separator before the prefix test, so C:\out2 does not count as
        /// inside C:\out while C:\out itself does. The test ignores case, and an empty base means
        /// the current directory.
        /// </summary>
        private static bool IsInsideFolder(string path, string baseFolder)
        {
            string separator = Path.DirectorySeparatorChar.ToString();
            string basePath = Path.GetFullPath(baseFolder.Length > 0 ? baseFolder : Directory.GetCurrentDirectory());
            if (!basePath.EndsWith(separator))
                basePath += separator;
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.EndsWith(separator))
                fullPath += separator;
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        public static string DecompressTargetOneFileAsText(string zipFilename, string password, string targetOneFile, Encoding encoding)
        {
            // Returns null for a missing archive, an empty target or no matching entry; otherwise
            // it returns the first matching entry's bytes decoded with the given encoding.
            if (!File.Exists(zipFilename) || String.IsNullOrEmpty(targetOneFile))
            {
                return null;
            }

            // FileShare.ReadWrite allows the archive to be read while another handle has it open
            // for writing.
            using (var inStream = new ZipInputStream(File.Open(zipFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                inStream.Password = password;

                ZipEntry entry = null;
                string folder = "";

                while ((entry = inStream.GetNextEntry()) != null)
                {
                    folder = Path.GetDirectoryName(entry.Name);
                    string fileName = Path.GetFileName(entry.Name);

                    if (!String.IsNullOrEmpty(fileName))
                    {
                        // Accepts the bare name, folder\name or \folder\name, ignoring case. For
                        // entry cfg/app.json, the targets app.json, cfg\app.json and \cfg\app.json
                        // all match; for an entry at the root, \app.json matches through the
                        // second form.
                        if (targetOneFile.Equals(fileName, StringComparison.OrdinalIgnoreCase)
                            || targetOneFile.Equals(folder + "\\" + fileName, StringComparison.OrdinalIgnoreCase) 
                            || targetOneFile.Equals("\\" + folder + "\\" + fileName, StringComparison.OrdinalIgnoreCase))
                        {
                            int size = 0;
                            const int bufferSize = 8192;
                            byte[] data = new byte[bufferSize];
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                while ((size = inStream.Read(data, 0, data.Length)) > 0)
                                {
                                    memoryStream.Write(data, 0, size);
                                }
                                return encoding.GetString(memoryStream.ToArray()); // Assuming text file, extract a text string
                            }
                        }
                    }
                }
            }
            return null;
        }

        public static void CompressFile(string folderPath, string toFileName, string password, string comment, int compressionLevel)
        {
            // Passes singleFile as true. An existing file becomes one entry named by its file
            // name, and a folder's files are each stored by file name alone, without their
            // subfolder paths.
            CompressFolder(folderPath, toFileName, password, comment, compressionLevel, true);
        }

        //  Zip directory "k:\x" to "k:\\x.zip"
        public static void CompressFolder(string folderPath, string toFileName, string password, string comment)
        {
            // Fix the directory to zip using the correct syntax and format...

            if (folderPath.Length > 0)
                if (folderPath.TrimEnd().EndsWith("\\") == false)
                    folderPath = folderPath.Trim() + "\\";

            // Level 9 is the highest level that SetLevel accepts.
            CompressFolder(folderPath, toFileName, password, comment, 9);
        }

        public static void CompressFolder(string folderPath, string toFileName, string password, string comment, int compressionLevel)
        {
            // Fix the directory to zip using the correct syntax and format...

            if (folderPath.Length > 0)
            {
                // folderPath.Length is the offset passed to Strings.MidZ for every entry name in
                // the last overload, so the added backslash moves that offset past the separator.
                if (folderPath.TrimEnd().EndsWith("\\") == false)
                    folderPath = folderPath.Trim() + "\\";
            }

            CompressFolder(folderPath, toFileName, password, comment, compressionLevel, false);
        }

        public static void CompressFolder(string folderPath, string toFileName, string password, string comment, int compressionLevel, bool singleFile)
        {
            //https://github.com/icsharpcode/SharpZipLib/wiki/Zip-Samples#-creating-a-zip-with-files-from-a-folder-

            try 
            {
                ArrayList lsFileList = null;

                folderPath = Files.FilePathGroomDoubleSlash(folderPath);

                // A path that is not a directory goes on only in single-file mode and only when it
                // names an existing file; otherwise the method returns without creating the zip.
                if (Directory.Exists(folderPath) == false)
                {
                    if (singleFile && File.Exists(folderPath) )
                    {
                        lsFileList = new ArrayList();
                        lsFileList.Add(folderPath);
                        singleFile = true;
                    }
                    else
                    {
                        return; // nothing to do
                    }
                }

                if (lsFileList == null)
                {
                    lsFileList = Files.FolderGetFiles(folderPath, true);
                }

                // ZipStrings.CodePage is a static SharpZipLib setting, so this also affects other
                // zip work in the same process.
                ZipStrings.CodePage = Encoding.UTF8.CodePage;

                // File.Create replaces any archive already at toFileName.
                using (ZipOutputStream newZipStream = new ZipOutputStream(File.Create(toFileName)))
                    {
                    newZipStream.SetLevel(compressionLevel);
                    newZipStream.Password = password;
                    newZipStream.SetComment(comment);

                    // copying file buffer
                    byte[] buffer = new byte[16384];

                    for (int i = 0; i < lsFileList.Count; i++)
                        {
                            string file = "";
                            if (singleFile)
                            {
                                file = Path.GetFileName(lsFileList[i].ToString()); // do not remove parent folder
                            }
                            else
                            {
                                file = Strings.MidZ(lsFileList[i].ToString(), folderPath.Length, 1000); //remove parent folder from zip
                            }

                            // An empty name, such as a listed path no longer than folderPath, gets
                            // no entry.
                            if (file.Length > 0)
                            {
                                ZipEntry zEntry = new ZipEntry(file);
                                zEntry.Flags = 0x800; // 0x800 = use UTF-8
                                // Every entry is stamped with the time of compression rather than
                                // the file's own timestamp, and its comment repeats the entry
                                // name.
                                zEntry.DateTime = DateTime.Now;
                                zEntry.Comment = file;

                                // Setup the entry data as required When The Loop Loops It will Loop through all The files in all the subfolders
                                newZipStream.PutNextEntry(zEntry);


                                // Zip the file in buffered chunks
                                if (zEntry.IsDirectory == false)
                                {
                                    // Only non-directory entries get data; ZipEntry treats a name
                                    // ending in a slash as a directory.
                                    using (FileStream streamReader = File.OpenRead(lsFileList[i].ToString()))
                                    {
                                        int sourceBytes;
                                        do
                                        {

                                            // The do-while ends with one Write of 0 bytes when
                                            // Read reaches the end, which adds no data.
                                            sourceBytes = streamReader.Read(buffer, 0, buffer.Length);
                                            newZipStream.Write(buffer, 0, sourceBytes);
                                        } while (sourceBytes > 0);
                                    }
                                }
                            }
                        }
                    // Finally close the newly created zip to make assign the handle of the filestream on the archive to the ZipFile.
                    newZipStream.Finish();
                    newZipStream.Close();
                }

            }
            catch (Exception ex)
            {
                // Wraps any failure with the method name, the folder and the target file name, so
                // the message shows which archive failed.
                throw new Exception($"{MethodBase.GetCurrentMethod().Name}\r\nFolder={folderPath}\r\nFileName={toFileName}\r\n{ex.Message}");
            }

        }
#pragma warning restore CA1416
    }
}
