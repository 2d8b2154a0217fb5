/*
 * Keeps the spreadsheet publish settings of a query as an XML-serializable record: scalar settings
 * are written as attributes, while the imported workbook bytes, source path, last-write time and
 * display flags are written as elements. Extra settings live in the single options string as
 * bracketed tags. The OptionsAdd overloads rewrite a tag by stripping its earlier entry and
 * appending the new one, and the OptionsGet overloads read a tag back with a caller default.
 * LoadFileIntoBuffer fills buffer, importFileName and fileModifiedDate from disk, and Active
 * checks those results together with enable and a [FileLink] tag.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
    [Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishExcel")]
    public class Excel
    {
        [XmlAttribute()]
        public bool enable = false;
        [XmlAttribute()]
        public string sheetName = "";
        [XmlAttribute()]
        public string media = "";
        [XmlAttribute()]
        public int width = 0;
        [XmlAttribute()]
        public int height = 0;
        [XmlAttribute()]
        public bool jalraNexAddin = true;
        [XmlAttribute()]
        public bool runAsService = true;
        [XmlAttribute()]
        public bool isLegacy = true;
        [XmlAttribute()]
        public string workbookId = "";
        //
        public DateTime fileModifiedDate;
        public byte[] buffer;
        public Color backcolor;
        public string importFileName = "";
        public string options = "";
        public bool showPrompts = true;
        public bool showTitle = true;
        public bool showDescription = true;


        public Excel()
        {
        }

        /// <summary>
        /// True only when enabled and there is either a linked file or loaded bytes. With
        /// "[FileLink]" in options and a non-empty importFileName the buffer is not needed, so
        /// enable true, options "[FileLink]", importFileName "a.xlsx" and buffer null give true.
        /// </summary>
        public bool Active()
        {
            if (enable == false)
                return false;
            if (options.Contains("[FileLink]") && importFileName.Length > 0)
                return true;
            if (buffer == null)
                return false;
            return true;
        }

        /// <summary>
        /// Booleans are stored as "[tag:0]" or "[tag:1]". Both forms are removed before appending,
        /// so tag "Hide" with state true turns "[Hide:0][X:1]" into "[X:1][Hide:1]", leaving one
        /// entry for the tag, now at the end.
        /// </summary>
        public void OptionsAdd(string tag, bool state)
        {
            tag = "[" + tag + ":";
            options = options.Replace(tag + "0]", "").Replace(tag + "1]", "");
            options += tag + (state ? "1]" : "0]");
        }

        /// <summary>
        /// Matching is case-sensitive and "0" is checked first, so if both forms were present the
        /// result is false; with neither, stateDefault is returned.
        /// </summary>
        public bool OptionsGet(string tag, bool stateDefault)
        {
            tag = "[" + tag + ":";
            if (options.Contains(tag + "0]"))
                return false;
            if (options.Contains(tag + "1]"))
                return true;
            return stateDefault;
        }

        /// <summary>
        /// Only entries whose value appears in radionOptons are stripped before "[tag:value]" is
        /// appended.
        /// </summary>
        public void OptionsAdd(string tag, string value, string[] radionOptons)
        {
            tag = "[" + tag + ":";
            foreach (string i in radionOptons)
                options = options.Replace(tag + i + "]", "");
            options += tag + value + "]";
        }

        /// <summary>
        /// Text values are quoted as "[tag:'value']"; when FindBlock reports an existing block for
        /// this tag, its first output is cut from options before the new entry is appended.
        /// </summary>
        public void OptionsAdd(string tag, string value)
        {
            tag = "[" + tag + ":'";
            if (galrarix.Library.Strings.FindBlock(tag, "']", ref options, out string response1, out string response2))
                options = options.Replace(response1, "");
            options += tag + value + "']";
        }

        /// <summary>
        /// The quoted form is tried first, so a text value ends at its "']" terminator; the plain
        /// "[tag:...]" form written by the other overloads is the fallback.
        /// </summary>
        public string OptionsGet(string tag, string stateDefault)
        {
            tag = "[" + tag + ":";
            if (galrarix.Library.Strings.FindBlock(tag + "'", "']", ref options, out string response1, out string response2))
                return response2;
            if (galrarix.Library.Strings.FindBlock(tag, "]", ref options, out response1, out response2))
                return response2;
            return stateDefault;
        }

        /// <summary>
        /// Both outputs are cleared first, so a false result leaves buffer null and importFileName
        /// empty; a null, blank or missing path returns false. The file is read in up to three
        /// attempts, each tried only if the one before threw.
        /// </summary>
        public bool LoadFileIntoBuffer(string filePath)
        {
            buffer = null;
            importFileName = "";
            if (string.IsNullOrEmpty(filePath))
                return false;
            filePath = filePath.Trim();
            if (File.Exists(filePath) == false)
                return false;
            //
            string backup = "";
            try
            {
                buffer = File.ReadAllBytes(filePath);
            }
            catch
            {
                try
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        byte[] b = new byte[fs.Length];
                        fs.Read(b, 0, (int)fs.Length);
                        buffer = b;
                        b = null;
                    }
                }
                catch
                {
                    // Last attempt: copy the file to a temporary .xlsx path and read the copy; an
                    // exception here is not caught and reaches the caller.
                    backup = galrarix.Library.Files.TempPathGet(App.instance.code, true, "Import", ".xlsx");
                    File.Copy(filePath, backup);
                    //
                    using (FileStream fs = new FileStream(backup, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        byte[] b = new byte[fs.Length];
                        fs.Read(b, 0, (int)fs.Length);
                        buffer = b;
                        b = null;
                    }
                }
            }
            // Deletes Backup
            try
            {
                if (backup.Length > 0)
                    File.Delete(backup);
            }
            catch
            {
            }
            //
            importFileName = filePath;
            // A failure to read the timestamp is ignored and leaves fileModifiedDate as it was.
            try
            {
                fileModifiedDate = File.GetLastWriteTime(filePath);
            }
            catch
            {
            }
            return (buffer != null);
        }
    }
}
