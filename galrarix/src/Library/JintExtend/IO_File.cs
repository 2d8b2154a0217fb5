/*
 * Exposes System.IO.File operations as instance methods. Every instance method that takes a path
 * first calls AccessCheck on each path it receives, through the Sys_Context given at construction,
 * before touching the file system. The two static CSV parsers work on strings already in memory
 * and skip that check. Methods that return streams hand ownership to the caller. Time setters
 * convert loosely typed input through Data.ValDateTime first.
 */
using galrarix.Library;
using System;

namespace galrarix.Library.JintExtend
{
    public class IO_File
    {
        /// <summary>
        /// Set by the constructor and used only by AccessCheck.
        /// </summary>
        Sys_Context context;

        public IO_File(Sys_Context context)
        {
            this.context = context;
        }

        // access to folder
        public void AccessCheck(string path)
        {
            context.PathAccessCheck(path, true, true);
        }

        // file exists?
        public bool Exists(string path)
        {
            AccessCheck(path);
            return System.IO.File.Exists(path);
        }

        // delete files
        public void Delete(string path)
        {
            AccessCheck(path);
            // If the first delete throws, for example on a read-only file, the attributes are
            // reset to Normal and the delete is tried once more. An exception from the second
            // attempt reaches the caller.
            try
            {
                System.IO.File.Delete(path);
            }
            catch
            {
                System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(path);
            }
        }

        // set file attributes
        public void SetFileAttributesNormal(string path)
        {
            AccessCheck(path);
            System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
        }

        /// <summary>
        /// File.SetAttributes replaces the whole attribute set, so this setter and the Hidden one
        /// each clear any other attribute. For example, a hidden file made read-only is no longer
        /// hidden.
        /// </summary>
        public void SetFileAttributesReadOnly(string path)
        {
            AccessCheck(path);
            System.IO.File.SetAttributes(path, System.IO.FileAttributes.ReadOnly);
        }

        public void SetFileAttributesHidden(string path)
        {
            AccessCheck(path);
            System.IO.File.SetAttributes(path, System.IO.FileAttributes.Hidden);
        }

        /// <summary>
        /// Unlike the other setters, this one sets no attribute. It makes the same File.Encrypt
        /// call as Encrypt below.
        /// </summary>
        public void SetFileAttributesEncrypted(string path)
        {
            AccessCheck(path);
            System.IO.File.Encrypt(path);
        }

        // copy a file
        public void Copy(string path, string pathTo)
        {
            AccessCheck(path);
            AccessCheck(pathTo);
            // Overwrite is true, so an existing destination file is replaced.
            System.IO.File.Copy(path, pathTo, true);
        }

        // create file
        public System.IO.FileStream Create(string path)
        {
            AccessCheck(path);
            // This method and CreateText, OpenWrite, AppendText, OpenText and OpenRead return open
            // streams that the caller must dispose. The access check runs only when the stream is
            // opened.
            return System.IO.File.Create(path);
        }

        // create text file
        public System.IO.StreamWriter CreateText(string path)
        {
            AccessCheck(path);
            return System.IO.File.CreateText(path);
        }

        // open file for writing
        public System.IO.FileStream OpenWrite(string path)
        {
            AccessCheck(path);
            // File.OpenWrite does not truncate an existing file, so writing fewer bytes than it
            // holds leaves the old tail in place.
            return System.IO.File.OpenWrite(path);
        }

        // decrypt a file
        public void Decrypt(string path)
        {
            AccessCheck(path);
            System.IO.File.Decrypt(path);
        }

        // encrypt a file
        public void Encrypt(string path)
        {
            AccessCheck(path);
            System.IO.File.Encrypt(path);
        }

        // move a file
        public void Move(string path, string path2)
        {
            AccessCheck(path);
            AccessCheck(path2);
            // Unlike Copy, this two-argument File.Move throws if path2 already exists.
            System.IO.File.Move(path, path2);
        }

        // parse CSV data
        public static string[] ParseCSVLine(string lineBuf, string fileDelimiter)
        {
            // A null or empty delimiter falls back to a comma, and only the first character is
            // used. For example, ";|" splits on ';'.
            if (fileDelimiter == null || fileDelimiter.Length == 0)
            {
                fileDelimiter = ",";
            }
            char delim = fileDelimiter[0];
            return galrarix.Library.Strings.DelimitedCSVList(lineBuf, delim);
        }

        // parse CSV contents, return a string[][] array
        public static string[][] ParseCSV(string csvFileContents, string fileDelimiter, string fileComments)
        {
            // The delimiter and comment arguments are passed through unchanged.
            return galrarix.Library.Data.ParseCSV(csvFileContents, fileDelimiter, fileComments);
        }

        // append text to a file, creating it if it doesn't exist
        public void AppendAllText(string path, string content)
        {
            AccessCheck(path);
            System.IO.File.AppendAllText(path, content);
        }

        public void AppendAllLines(string path, string[] content)
        {
            AccessCheck(path);
            // Like AppendAllText, this creates the file if it is missing.
            System.IO.File.AppendAllLines(path, content);
        }

        public System.IO.StreamWriter AppendText(string path)
        {
            AccessCheck(path);
            return System.IO.File.AppendText(path);
        }

        // write to a file, overwriting any existing file
        public void WriteAllText(string path, string content)
        {
            AccessCheck(path);
            System.IO.File.WriteAllText(path, content);
        }

        // read a text file
        public string ReadAllText(string path)
        {
            AccessCheck(path);
            return System.IO.File.ReadAllText(path);
        }

        // open MS Office File
        public string ReadOfficeWordAsText(string path)
        {
            AccessCheck(path);
            // The extension is checked after AccessCheck and ignores case, so "Report.DOCX"
            // passes. A ".doc" file throws before any extraction.
            if (!path.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("Not a Office Word docx file: " + path);
            }
            return new galrarix.Library.WordDocxToText(path).ExtractText();
        }

        // open Html File
        public string ReadHtmlAsText(string path)
        {
            AccessCheck(path);
            // The whole file is read into memory before it is passed to HtmlTextLabelGet.
            return galrarix.Library.Strings.HtmlTextLabelGet(System.IO.File.ReadAllText(path), true);
        }

        // read a binary file
        public byte[] ReadAllBytes(string path)
        {
            AccessCheck(path);
            return System.IO.File.ReadAllBytes(path);
        }

        // write an array of lines to a text file
        public void WriteAllLines(string path, string[] content)
        {
            AccessCheck(path);
            System.IO.File.WriteAllLines(path, content);
        }

        public void WriteAllBytes(string path, Byte[] content)
        {
            AccessCheck(path);
            System.IO.File.WriteAllBytes(path, content);
        }

        public System.IO.StreamReader OpenText(string path)
        {
            AccessCheck(path);
            return System.IO.File.OpenText(path);
        }

        public System.IO.FileStream OpenRead(string path)
        {
            AccessCheck(path);
            return System.IO.File.OpenRead(path);
        }

        public System.Collections.Generic.IEnumerable<string> ReadLines(string path)
        {
            AccessCheck(path);
            // Lines are read lazily as the caller enumerates. The file stays open until
            // enumeration ends or the enumerator is disposed, so read errors can appear after this
            // method returns.
            return System.IO.File.ReadLines(path);
        }

        public string[] ReadAllLines(string path)
        {
            AccessCheck(path);
            return System.IO.File.ReadAllLines(path);
        }

        public void SetLastAccessTime(string path, object dt)
        {
            AccessCheck(path);
            // For a converted value of unspecified kind, this setter reads it as local time, while
            // the Utc setters read the same value as UTC.
            System.IO.File.SetLastAccessTime(path, galrarix.Library.Data.ValDateTime(dt));
        }

        public DateTime GetLastAccessTime(string path)
        {
            AccessCheck(path);
            // Returns local time, while the Utc getters return UTC.
            return System.IO.File.GetLastAccessTime(path);
        }

        public void SetLastAccessTimeUtc(string path, object dt)
        {
            AccessCheck(path);
            System.IO.File.SetLastAccessTimeUtc(path, galrarix.Library.Data.ValDateTime(dt));
        }

        public DateTime GetLastAccessTimeUtc(string path)
        {
            AccessCheck(path);
            return System.IO.File.GetLastAccessTimeUtc(path);
        }

        public void SetCreationTime(string path, object dt)
        {
            AccessCheck(path);
            System.IO.File.SetCreationTime(path, galrarix.Library.Data.ValDateTime(dt));
        }

        public DateTime GetCreationTime(string path)
        {
            AccessCheck(path);
            return System.IO.File.GetCreationTime(path);
        }

        public void SetCreationTimeUtc(string path, object dt)
        {
            AccessCheck(path);
            System.IO.File.SetCreationTimeUtc(path, galrarix.Library.Data.ValDateTime(dt));
        }

        public DateTime GetCreationTimeUtc(string path)
        {
            AccessCheck(path);
            return System.IO.File.GetCreationTimeUtc(path);
        }
    }
}
