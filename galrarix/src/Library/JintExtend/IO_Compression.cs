/*
 * Wraps the Zip helper for two jobs: compressing strings to Base64 text, and creating, extracting
 * and listing zip archives on disk. Every method that takes a file, folder or archive path first
 * calls AccessCheck on each path, then forwards the arguments to Zip. The two string methods take
 * no path and skip that check. Shorter overloads fill in defaults and forward to the longest
 * overload.
 */
using galrarix.Library;
using System;

namespace galrarix.Library.JintExtend
{
    public class IO_Compression
    {
        /// <summary>
        /// Set by the constructor and used only by AccessCheck.
        /// </summary>
        Sys_Context context;

        public IO_Compression(Sys_Context context)
        {
            this.context = context;
        }

        // access to folder
        public void AccessCheck(string path)
        {
            // Both flags are passed as true for every path, whether the path is read, written or
            // extracted into.
            context.PathAccessCheck(path, true, true);
        }
        
        // decompress a base64 string
        public string DecompressStringBase64(string value)
        {
            // Null input returns null and empty input returns empty. Because CompressStringBase64
            // also turns null into "", null does not survive a round trip.
            if (value == null)
            {
                return null;
            }
            if (value.Length == 0)
            {
                return "";
            }
            // The prefix is optional, so input with or without it decodes the same way.
            // CompressStringBase64 never adds the prefix.
            if (value.StartsWith("_Base64Zip:"))
            {
                value = Strings.ReplaceFirst(value, "_Base64Zip:", "");
            }
            string decodedValue;
            // Any exception from Base64 decoding, decompression or UTF-8 conversion makes the
            // method return null. A caller therefore cannot tell malformed input from null input.
            try
            {
                Byte[] b = Zip.DecompressMemory
                        (Convert.FromBase64String(Strings.ReplaceFirst(value, "_Base64Zip:", "")));
                decodedValue = System.Text.Encoding.UTF8.GetString(b);
            }
            catch
            {
                decodedValue = null;
            }
            return decodedValue;
        }
        
        // compress to a base64 string
        public string CompressStringBase64(string content)
        {
            if (content == null || content.Length == 0)
            {
                return "";
            }
            Byte[] bytes = Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(content));
            string s = Convert.ToBase64String(bytes);
            return s;
        }
        
        /// <summary>
        /// This overload and the next two pass an empty password and comment where they take none,
        /// and always use compression level 9. Only the five-argument overload lets the caller
        /// choose the level.
        /// </summary>
        public void CompressFile(string folderPath, string toFileName)
        {
            AccessCheck(folderPath);
            AccessCheck(toFileName);
            Zip.CompressFile(folderPath, toFileName, "", "", 9);
        }

        public void CompressFile(string folderPath, string toFileName, string password)
        {
            AccessCheck(folderPath);
            AccessCheck(toFileName);
            Zip.CompressFile(folderPath, toFileName, password, "", 9);
        }

        public void CompressFile(string folderPath, string toFileName, string password, string comment)
        {
            AccessCheck(folderPath);
            AccessCheck(toFileName);
            Zip.CompressFile(folderPath, toFileName, password, comment, 9);
        }

        public void CompressFile(string folderPath, string toFileName, string password, string comment, int compressionLevel)
        {
            AccessCheck(folderPath);
            AccessCheck(toFileName);
            Zip.CompressFile(folderPath, toFileName, password, comment, compressionLevel);
        }

        /// <summary>
        /// CompressFolder passes no compression level to Zip, and its shorter overloads supply
        /// empty strings for password and comment.
        /// </summary>
        public void CompressFolder(string folderPath, string toFileName)
        {
            AccessCheck(folderPath);
            AccessCheck(toFileName);
            Zip.CompressFolder(folderPath, toFileName, "", "");
        }

        public void CompressFolder(string folderPath, string toFileName, string password)
        {
            AccessCheck(folderPath);
            AccessCheck(toFileName);
            Zip.CompressFolder(folderPath, toFileName, password, "");
        }

        public void CompressFolder(string folderPath, string toFileName, string password, string comment)
        {
            AccessCheck(folderPath);
            AccessCheck(toFileName);
            Zip.CompressFolder(folderPath, toFileName, password, comment);
        }

        /// <summary>
        /// The DecompressFolder overloads chain down to the five-argument one. They default to an
        /// empty password, deleteDestFolderFirst true and ignorErrors false. To keep an existing
        /// destination, call an overload that takes the flag.
        /// </summary>
        public void DecompressFolder(string zipFilename, string toFolder)
        {
            DecompressFolder(zipFilename, toFolder, "", true);
        }

        public void DecompressFolder(string zipFilename, string toFolder, string password)
        {
            DecompressFolder(zipFilename, toFolder, password, true);
        }

        public void DecompressFolder(string zipFilename, string toFolder, string password, bool deleteDestFolderFirst)
        {
            DecompressFolder(zipFilename, toFolder, password, deleteDestFolderFirst, false);
        }

        public void DecompressFolder(string zipFilename, string toFolder, string password, bool deleteDestFolderFirst, bool ignorErrors)
        {
            AccessCheck(zipFilename);
            AccessCheck(toFolder);
            Zip.DecompressFolder(zipFilename, toFolder, password, deleteDestFolderFirst, ignorErrors);
        }

        public string[] GetEntries(string zipFilename)
        {
            return GetEntries(zipFilename, "", "");
        }

        public string[] GetEntries(string zipFilename, string fileFilter)
        {
            return GetEntries(zipFilename, fileFilter, "");
        }

        public string[] GetEntries(string zipFilename, string fileFilter, string directoryFilter)
        {
            AccessCheck(zipFilename);
            // The list returned by Zip.GetEntries is converted with ToArray(typeof(string)), and
            // the cast to string[] depends on that type argument. The shorter overloads pass empty
            // filters.
            return (string[])Zip.GetEntries(zipFilename, fileFilter, directoryFilter).ToArray(typeof(string));
        }


        public string GetComment(string zipFilename)
        {
            AccessCheck(zipFilename);
            return Zip.GetComment(zipFilename);
        }
    }
}
