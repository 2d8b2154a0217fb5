/*
 * Reads the word/document.xml entry straight from the .docx zip archive and walks its XML once
 * with an XmlReader, with DTDs prohibited. Text goes into a StringBuilder as nodes appear. Only
 * nodes in the WordprocessingML main namespace count: t content, tab, br or cr, and each closing
 * p.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace galrarix.Library
{
    /// <summary>
    /// Plain text of a Word .docx file: the text runs of word/document.xml, one line per paragraph,
    /// tabs and line breaks kept.
    /// </summary>
    public class WordDocxToText
    {
        private const string WordNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private string _fileName;

        public WordDocxToText(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// Opens the file again on every call. A file that is not a zip archive fails inside
        /// ZipFile.OpenRead with that library's exception.
        /// </summary>
        public string ExtractText()
        {
            using (ZipArchive zip = ZipFile.OpenRead(_fileName))
            {
                ZipArchiveEntry entry = zip.GetEntry("word/document.xml");
                if (entry == null)
                {
                    throw new Exception("Not a Office Word docx file: " + _fileName);
                }
                StringBuilder sb = new StringBuilder();
                using (Stream stream = entry.Open())
                using (XmlReader xr = XmlReader.Create(stream, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit }))
                {
                    // after reading a text element the reader already stands on the next node
                    bool onNext = false;
                    while (onNext || xr.Read())
                    {
                        onNext = false;
                        // The namespace test applies to end elements too, so a closing p from
                        // another namespace adds no line.
                        if (xr.NamespaceURI != WordNamespace) continue;
                        if (xr.NodeType == XmlNodeType.Element)
                        {
                            if (xr.LocalName == "t")
                            {
                                sb.Append(xr.ReadElementContentAsString());
                                onNext = true;
                            }
                            else if (xr.LocalName == "tab") sb.Append('\t');
                            else if (xr.LocalName == "br" || xr.LocalName == "cr") sb.Append(Environment.NewLine);
                        }
                        else if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == "p")
                        {
                            // Empty paragraphs still add a line, so blank lines in the document
                            // survive.
                            sb.Append(Environment.NewLine);
                        }
                    }
                }
                return sb.ToString();
            }
        }
    }
}
