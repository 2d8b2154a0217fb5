/*
 * Builds scheduler tasks that produce documents, deploys them with the SALES data model, and
 * checks what each run leaves in the task folder. DeployDocuments adds the tasks to the
 * include-file tree while Gateway builds the model, so they exist only when it is called before
 * the gateway starts. Each test then runs one task by its unique code: RunFor runs it and reads
 * the file back as text. The publisher tests first commit the published report Sales.Documents,
 * which the PublisherSaveAs actions target. The merge test writes its source PDFs before the run.
 */
using System;
using System.IO;
using galrarix.Query.Command;
using galrarix.Types.Scheduler;
using Microsoft.VisualBasic.CompilerServices;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// Documents of deployed tasks run through /task's path: a query's and a published report's PDF and
    /// Word files (the page-report stand-in writes the rows as an HTML table), the publisher's workbook, a PDF merge.
    /// </summary>
    public partial class SchedulerTaskTests
    {
        // Deployed with SALES (Gateway): one task for each document, writing into the task folder.
        static void DeployDocuments(galrarix.Schema.Product.Item product, galrarix.Schema.Hierarchy.Node content)
        {
            // One query task per output file, each exporting the Region and Amount columns of the
            // Sales table.
            foreach (string file in new[] { "Query.pdf", "Query.docx" })
            {
                // The task code joins the file name and the extension without its dot. "Query.pdf"
                // gives "Query" + "pdf" = "Querypdf", so the task runs as "Tests.Querypdf", and
                // "Query.docx" runs as "Tests.Querydocx".
                var task = new TaskItem("Tests", Path.GetFileNameWithoutExtension(file) + Path.GetExtension(file).Substring(1), "Query report") { folderDefault = _folder.Replace('/', '\\') };
                var query = Action("Q1", TaskActionItem.Type.Query, "", "");
                query.media = "[PDF]";
                query.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
                query.queryItem.output.Add(new OutputItem("/Region"));
                query.queryItem.output.Add(new OutputItem("/Amount"));
                query.parameters.ValueSet("_QueryPdfFile", file);
                query.parameters.ValueSet("_QueryReportTitle", "Regional sales");
                query.parameters.ValueSet("_QueryReportPwd", galrarix.Library.Data.EncryptTripleDES("QUERY_REPORT_PWD_KEY_PLACEHOLDER", "pw"));   // as the editor stores it
                task.actions.items.Add(query);
                Deploy(product, content, task);
            }
            // Gives the task codes PublishedPDF, PublishedWord and PublishedExcel, writing
            // Published.pdf, Published.docx and Published.xlsx. The save-as parameter name carries
            // the media, so "PDF" sets _PublisherSaveAsPDF.
            foreach (string media in new[] { "PDF", "Word", "Excel" })
            {
                var task = new TaskItem("Tests", "Published" + media, "Published report") { folderDefault = _folder.Replace('/', '\\') };
                var saveAs = Action("P1", TaskActionItem.Type.PublisherSaveAs, "Sales.Documents", "");
                saveAs.media = "[" + media + "]";
                saveAs.parameters.ValueSet("_PublisherSaveAs" + media, "Published." + (media == "PDF" ? "pdf" : media == "Word" ? "docx" : "xlsx"));
                // Set for every media, but only the workbook test reads a sheet by this name.
                saveAs.parameters.ValueSet("_PublisherSaveAsExcelSheetName", "Regions");
                task.actions.items.Add(saveAs);
                Deploy(product, content, task);
            }
            var merge = new TaskItem("Tests", "Merge", "PDF merge") { folderDefault = _folder.Replace('/', '\\') };
            // The arguments list one source per line, each with optional bracketed options.
            // missing.pdf is never written by the test, which is why the run must pass over it.
            var action = Action("M1", TaskActionItem.Type.PdfMerge, "merged.pdf", "first.pdf [Bookmark=First]\nmissing.pdf\nsecond.pdf [Page=2..3]");
            action.parameters.ValueSet("_PdfMergeTitle", "Merged");
            action.parameters.ValueSet("_PdfMergeFooter", "Page footer");
            merge.actions.items.Add(action);
            Deploy(product, content, merge);
        }

        /// <summary>
        /// Commits the published report Sales.Documents that the P1 save-as actions target. Each
        /// publisher test calls it before its run, and the assertion fails with the commit's error
        /// text.
        /// </summary>
        static void PublishDocuments()
        {
            var published = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, "Sales", "Documents", "Sales documents", "");
            published.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "SALES", "Sales");
            published.queryItem.output.Add(new OutputItem("/Region"));
            published.queryItem.output.Add(new OutputItem("/Amount"));
            Assert.True(Gateway().query.PublishCommit(_session, "", published, out string error), error);
        }

        /// <summary>
        /// Runs a deployed task and returns the named output file from the task folder as text, so
        /// the tests can only search it for plain strings.
        /// </summary>
        static string RunFor(string codeUnique, string file)
        {
            // The in-process reports read from the engine the last started gateway shares (another test's /task run
            // starts its own): here the fixture's, which holds the session.
            galrarix.DataProvider.Core.Factory.context = Gateway().coreLocal;
            Assert.True(Run(codeUnique, out string error), error);
            return File.ReadAllText(Path.Combine(_folder, file));
        }

        [Fact]
        public void DeployedQuery_WritesItsRowsToThePdfReport()
        {
            string pdf = RunFor("Tests.Querypdf", "Query.pdf");
            // The title comes from the _QueryReportTitle parameter; "North" and "80" come from the
            // two seeded sales rows.
            Assert.True(pdf.Contains("Regional sales") && pdf.Contains("North") && pdf.Contains("80"), pdf);
        }

        [Fact]
        public void DeployedQuery_WritesItsRowsToTheWordReport()
        {
            string word = RunFor("Tests.Querydocx", "Query.docx");
            Assert.True(word.Contains("North") && word.Contains("South"), word);
        }

        [Fact]
        public void DeployedPublisher_SavesTheReportAsPdf()
        {
            PublishDocuments();
            string pdf = RunFor("Tests.PublishedPDF", "Published.pdf");
            Assert.True(pdf.Contains("North") && pdf.Contains("South"), pdf);
        }

        [Fact]
        public void DeployedPublisher_SavesTheReportAsWord()
        {
            PublishDocuments();
            string word = RunFor("Tests.PublishedWord", "Published.docx");
            Assert.True(word.Contains("North") && word.Contains("South"), word);
        }

        [Fact]
        public void DeployedPublisher_SavesTheRowsToTheNamedSheetOfItsWorkbook()
        {
            PublishDocuments();
            Assert.True(Run("Tests.PublishedExcel", out string error), error);
            // The workbook is checked through EPPlus rather than as text, because the sheet name
            // matters here.
            using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(Path.Combine(_folder, "Published.xlsx"))))
            {
                var sheet = package.Workbook.Worksheets["Regions"];
                Assert.NotNull(sheet);
                // Dimension spans the sheet's used cells; their texts are joined with "|" so a
                // single Contains check covers every cell.
                string cells = string.Join("|", System.Linq.Enumerable.Select(sheet.Cells[sheet.Dimension.Address], c => c.Text));
                Assert.True(cells.Contains("North") && cells.Contains("South"), cells);
            }
        }

        [Fact]
        public void DeployedPdfMerge_JoinsThePagesOfBothFiles_SkippingAMissingOne()
        {
            // PDFsharp as PdfDocMerge loads it, beside the programs.
            Gateway();
            // PDFsharp is reached only through the assembly that this library call returns, so
            // every type is looked up by name.
            var pdfSharp = new galrarix.Eval.Library().PdfSharpAssemblyGet(Path.GetDirectoryName(typeof(galrarix.Eval.Library).Assembly.Location));
            foreach (var file in new[] { "first", "second" })
            {
                // Each source file gets three blank pages, so the expected count follows from the
                // page ranges alone.
                dynamic doc = pdfSharp.CreateInstance("PdfSharp.Pdf.PdfDocument");
                for (int i = 0; i < 3; i++) doc.AddPage();
                doc.Save(Path.Combine(_folder, file + ".pdf"));
            }
            Assert.True(Run("Tests.Merge", out string error), error);
            Type mode = pdfSharp.GetType("PdfSharp.Pdf.IO.PdfDocumentOpenMode");
            // Open is a static method, so the late-bound call passes no instance and names the
            // PdfReader type instead. Import mode is parsed from the enum name because the enum
            // type is only known at run time.
            dynamic merged = NewLateBinding.LateGet(null, pdfSharp.GetType("PdfSharp.Pdf.IO.PdfReader"), "Open", new object[] { Path.Combine(_folder, "merged.pdf"), Enum.Parse(mode, "Import") }, null, null, null);
            Assert.Equal(5, (int)merged.PageCount);   // three of the first, pages 2 and 3 of the second
            Assert.Equal("Merged", (string)merged.Info.Title);
        }
    }
}
