using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace galrarix.Library
{
    /// <summary>
    /// Plain text of a Word .docx file (JintExtend IO_File.ReadOfficeWordAsText): the runs of
    /// word/document.xml in order, one line per paragraph, tabs and breaks kept.
    /// </summary>
    public class WordDocxToText
    {
        private const string WordNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private readonly string _path;

        public WordDocxToText(string path)
        {
            _path = path;
        }

        public string ExtractText()
        {
            XmlDocument document = new XmlDocument();
            using (ZipArchive archive = ZipFile.OpenRead(_path))
            {
                ZipArchiveEntry entry = archive.GetEntry("word/document.xml");
                if (entry == null) { throw new InvalidDataException("Not a Office Word docx file: " + _path); }
                using (Stream stream = entry.Open()) { document.Load(stream); }
            }
            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("w", WordNamespace);
            StringBuilder text = new StringBuilder();
            foreach (XmlNode paragraph in document.SelectNodes("//w:body//w:p", ns))
            {
                foreach (XmlNode node in paragraph.SelectNodes(".//w:t|.//w:tab|.//w:br|.//w:cr", ns))
                {
                    switch (node.LocalName)
                    {
                        case "t": text.Append(node.InnerText); break;
                        case "tab": text.Append('\t'); break;
                        default: text.AppendLine(); break;
                    }
                }
                text.AppendLine();
            }
            return text.ToString();
        }
    }
}
