// Stand-in for a Word document as 004's WordExport drives it: the package is read with DocumentFormat.OpenXml and kept
// in memory. Bookmarks(name).Range.Text replaces the bookmark's content, Fields.Update sets the result of each REF field
// to its bookmark's text, SaveAs2 writes .docx/.docm (the package), Unicode text or HTML, and PDF/XPS (SaveAs2 17/18,
// ExportAsFixedFormat) are written as the body's paragraphs and tables in HTML, as the other stand-ins write their
// fixed-format files (no renderer is rebuilt). No password is applied to a written file.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using WText = DocumentFormat.OpenXml.Wordprocessing.Text;

namespace Word
{
    public class Document
    {
        readonly Documents _owner;
        readonly MemoryStream _stream = new MemoryStream();
        WordprocessingDocument _package;
        string _path;

        internal Document(Documents owner, string path)
        {
            _owner = owner;
            _path = path;
            byte[] bytes = File.ReadAllBytes(path);
            _stream.Write(bytes, 0, bytes.Length);
            _package = WordprocessingDocument.Open(_stream, true);
        }

        internal Body Body { get { return _package.MainDocumentPart.Document.Body; } }

        public Fields Fields { get { return new Fields(this); } }

        /// <summary>The format of the opened package: 13 (.docm) when it is macro-enabled, else 12 (.docx).</summary>
        public int SaveFormat { get { return _package.DocumentType == WordprocessingDocumentType.MacroEnabledDocument ? 13 : 12; } }

        public void Activate()
        {
        }

        /// <summary>The bookmark of that name (Word compares names in any case).</summary>
        public Bookmark Bookmarks(object index)
        {
            BookmarkStart start = Body.Descendants<BookmarkStart>().FirstOrDefault(b => string.Equals(b.Name, Convert.ToString(index), StringComparison.OrdinalIgnoreCase));
            if (start == null) throw new ArgumentException("The requested member of the collection does not exist: " + index);
            return new Bookmark(this, start);
        }

        /// <summary>SaveAs2(FileName, [FileFormat], [LockComments], [Password]): 0/12/16 (or none) .docx, 13 .docm, 7 Unicode
        /// text, 8/10 HTML, 17/18 PDF/XPS as HTML; the document then bears the file's name.</summary>
        public void SaveAs2(object FileName, object FileFormat = null, object LockComments = null, object Password = null)
        {
            string file = Path.GetFullPath((string)FileName);
            int format = FileFormat == null || FileFormat is System.Reflection.Missing ? 0 : Convert.ToInt32(FileFormat);
            switch (format)
            {
                case 0: case 12: case 16: case 13:
                    _package.MainDocumentPart.Document.Save();
                    using (OpenXmlPackage copy = _package.Clone(file))
                    {
                        if (format == 13) ((WordprocessingDocument)copy).ChangeDocumentType(WordprocessingDocumentType.MacroEnabledDocument);
                    }
                    break;
                case 7:
                    File.WriteAllText(file, string.Join("\r\n", Body.Elements<Paragraph>().Select(PlainText)), Encoding.Unicode);
                    break;
                case 8: case 10: case 17: case 18:
                    WriteHtml(file);
                    break;
                default:
                    throw new NotSupportedException("File format " + format);
            }
            _path = file;
        }

        /// <summary>ExportAsFixedFormat(OutputFileName, ExportFormat): PDF (17) or XPS (18), written as HTML.</summary>
        public void ExportAsFixedFormat(object OutputFileName, object ExportFormat)
        {
            WriteHtml(Path.GetFullPath((string)OutputFileName));
        }

        /// <summary>Close([SaveChanges], [OriginalFormat]): wdSaveChanges (-1) saves it under its name first. A closed
        /// document is gone, so closing it again fails.</summary>
        public void Close(object SaveChanges = null, object OriginalFormat = null)
        {
            if (_package == null) throw new InvalidOperationException("Object has been deleted.");
            if (SaveChanges != null && !(SaveChanges is System.Reflection.Missing) && Convert.ToInt32(SaveChanges) == -1)
                SaveAs2(_path, Path.GetExtension(_path).Equals(".docm", StringComparison.OrdinalIgnoreCase) ? 13 : 12);
            _package.Dispose();
            _package = null;
            _owner.Items.Remove(this);
        }

        internal static string PlainText(OpenXmlElement e)
        {
            return string.Concat(e.Descendants().Select(x => x is WText ? ((WText)x).Text : x is TabChar ? "\t" : x is Break ? "\n" : ""));
        }

        void WriteHtml(string file)
        {
            var html = new StringBuilder("<html><body>");
            foreach (OpenXmlElement e in Body.Elements())
            {
                if (e is Paragraph)
                    html.Append("<p>" + WebUtility.HtmlEncode(PlainText(e)).Replace("\n", "<br>") + "</p>");
                else if (e is Table)
                    html.Append("<table>" + string.Concat(e.Elements<TableRow>().Select(r => "<tr>" + string.Concat(r.Elements<TableCell>().Select(c => "<td>" + WebUtility.HtmlEncode(PlainText(c)) + "</td>")) + "</tr>")) + "</table>");
            }
            File.WriteAllText(file, html.Append("</body></html>").ToString());
        }
    }

    public class Bookmark
    {
        readonly Document _doc;
        readonly BookmarkStart _start;

        internal Bookmark(Document doc, BookmarkStart start)
        {
            _doc = doc;
            _start = start;
        }

        public Range Range { get { return new Range(_doc, _start); } }
    }

    /// <summary>A bookmark's range: from its start to its end mark, in one paragraph or across several.</summary>
    public class Range
    {
        readonly Document _doc;
        readonly BookmarkStart _start;

        internal Range(Document doc, BookmarkStart start)
        {
            _doc = doc;
            _start = start;
        }

        BookmarkEnd End { get { return _doc.Body.Descendants<BookmarkEnd>().First(e => e.Id == _start.Id); } }

        /// <summary>The text between the marks; set, it replaces their content with one run (CR LF or LF become line
        /// breaks), formatted as the first run it replaces, and joins the paragraphs the range spanned.</summary>
        public string Text
        {
            get
            {
                var all = _doc.Body.Descendants().ToList();
                int s = all.IndexOf(_start), e = all.IndexOf(End);
                return string.Concat(all.Skip(s + 1).Take(e - s - 1).OfType<WText>().Select(t => t.Text));
            }
            set
            {
                BookmarkEnd end = End;
                var all = _doc.Body.Descendants().ToList();
                int s = all.IndexOf(_start), e = all.IndexOf(end);
                Run[] runs = all.Skip(s + 1).Take(e - s - 1).OfType<Run>().ToArray();
                Paragraph p1 = _start.Ancestors<Paragraph>().First(), p2 = end.Ancestors<Paragraph>().First();
                if (p1 != p2)
                {
                    // The paragraphs (and tables) between go; the last one's remaining content joins the first.
                    OpenXmlElement top1 = p1.Parent is Body ? p1 : p1.Ancestors().First(a => a.Parent is Body);
                    OpenXmlElement top2 = p2.Parent is Body ? p2 : p2.Ancestors().First(a => a.Parent is Body);
                    while (top1.NextSibling() != null && top1.NextSibling() != top2) top1.NextSibling().Remove();
                    foreach (Run r in runs) r.Remove();
                    foreach (OpenXmlElement c in p2.ChildElements.Where(c => !(c is ParagraphProperties)).ToList())
                    {
                        c.Remove();
                        p1.AppendChild(c);
                    }
                    p2.Remove();
                }
                else
                {
                    foreach (Run r in runs) r.Remove();
                }
                var run = new Run();
                if (runs.Length > 0 && runs[0].RunProperties != null) run.AppendChild(runs[0].RunProperties.CloneNode(true));
                string[] lines = (value ?? "").Replace("\r\n", "\n").Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (i > 0) run.AppendChild(new Break());
                    run.AppendChild(new WText(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
                }
                _start.InsertAfterSelf(run);
            }
        }
    }

    public class Fields
    {
        readonly Document _doc;

        internal Fields(Document doc)
        {
            _doc = doc;
        }

        /// <summary>Sets each REF field's result (simple or complex field) to the text of the bookmark it names; returns 0
        /// as Word does when no field failed.</summary>
        public int Update()
        {
            foreach (SimpleField f in _doc.Body.Descendants<SimpleField>().ToList())
            {
                string text = Reference(f.Instruction);
                if (text == null) continue;
                f.RemoveAllChildren<Run>();
                f.AppendChild(new Run(new WText(text) { Space = SpaceProcessingModeValues.Preserve }));
            }
            // Complex fields: begin, the instruction runs, separate, the result runs, end.
            string code = null;
            bool inResult = false, first = false;
            foreach (Run r in _doc.Body.Descendants<Run>().ToList())
            {
                FieldChar fc = r.GetFirstChild<FieldChar>();
                if (fc != null && fc.FieldCharType == FieldCharValues.Begin) { code = ""; inResult = false; }
                else if (fc != null && fc.FieldCharType == FieldCharValues.Separate) { inResult = true; first = true; }
                else if (fc != null && fc.FieldCharType == FieldCharValues.End) code = null;
                else if (code != null && !inResult) code += string.Concat(r.Elements<FieldCode>().Select(c => c.Text));
                else if (code != null && Reference(code) != null)
                {
                    // The first result run takes the bookmark's text, the others are emptied.
                    r.RemoveAllChildren<WText>();
                    if (first) r.AppendChild(new WText(Reference(code)) { Space = SpaceProcessingModeValues.Preserve });
                    first = false;
                }
            }
            return 0;
        }

        /// <summary>The text of the bookmark a "REF name [switches]" instruction names; null for any other field.</summary>
        string Reference(string instruction)
        {
            string[] parts = (instruction ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || !parts[0].Equals("REF", StringComparison.OrdinalIgnoreCase)) return null;
            try
            {
                return _doc.Bookmarks(parts[1]).Range.Text;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
