/*
 * Runs deployed tasks whose actions open Office documents, set values in them and save copies in
 * other formats. Each test first writes its input document into OfficeFolder using EPPlus or the
 * Open XML SDK. It then runs the task by its unique code and reads the saved outputs back to check
 * the values and the formatting choices. ExcelTask and WordTask build the task definitions with
 * the action fields as the editor stores them.
 */
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using galrarix.Types.Scheduler;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The Excel and Word actions of deployed tasks, run through /task's path: 004 drives the stand-in Excel
    /// (stubs/ExcelDna/Excel) and the stand-in Word (stubs/Word) that CreateObject finds beside the programs.
    /// </summary>
    public partial class SchedulerTaskTests
    {
        /// <summary>
        /// This is a subfolder of _folder, and each test creates it before writing its input file.
        /// </summary>
        static string OfficeFolder { get { return Path.Combine(_folder, "office"); } }

        // In.xlsx's Data sheet gets a region and an amount, is recalculated (C2 doubles the amount) and kept alone,
        // saved as a workbook, as CSV and (the named sheet published) as HTML. No add-in: the action may do without it.
        static TaskItem ExcelTask()
        {
            var task = new TaskItem("Tests", "Excel", "Excel workbook") { folderDefault = OfficeFolder.Replace('/', '\\') };
            // Each CRLF-separated line of the fourth argument assigns one value to a cell, in the
            // form sheet!cell=value.
            var excel = Action("X1", TaskActionItem.Type.ExcelSaveAs, "in.xlsx", "Data!A2=West\r\nData!B2=42");
            // Each bracketed token in media selects an output format. Each format has its own file
            // name parameter.
            excel.media = "[Excel] [CSV] [HTML]";
            excel.parameters.ValueSet("_ExcelSaveAsExcel", "out.xlsx");
            excel.parameters.ValueSet("_ExcelSaveAsCSV", "out.csv");
            excel.parameters.ValueSet("_ExcelSaveAsHTML", "out.html");
            // Only the named sheet is published as HTML. The test therefore expects the Notes text
            // "draft" to be absent from the HTML.
            excel.parameters.ValueSet("_ExcelSheetName", "Data");
            excel.parameters.ValueSet("_ExcelRequiresSLAddin", "False");
            // Recalculation is what fills C2: its formula B2*2 gives 42 * 2 = 84.
            excel.parameters.ValueSet("_ExcelRecalculate", "True");
            task.actions.items.Add(excel);
            return task;
        }

        // Letter.docx's bookmark Name is filled; its REF field repeats it; saved as .docx and .pdf.
        static TaskItem WordTask()
        {
            var task = new TaskItem("Tests", "Word", "Word letter") { folderDefault = OfficeFolder.Replace('/', '\\') };
            // The text after "Name=" fills the bookmark called Name in the document.
            var word = Action("W1", TaskActionItem.Type.WordSaveAs, "letter.docx", "Name=Jo Bloggs");
            word.media = "[Word] [PDF]";
            word.parameters.ValueSet("_WordSaveAsWord", "letter-out.docx");
            word.parameters.ValueSet("_WordSaveAsPDF", "letter.pdf");
            task.actions.items.Add(word);
            return task;
        }

        [Fact]
        public void DeployedExcelAction_WritesTheWorkbookWithItsCellValues_AndItsCsv()
        {
            Gateway();
            Directory.CreateDirectory(OfficeFolder);
            using (var template = new OfficeOpenXml.ExcelPackage())
            {
                var data = template.Workbook.Worksheets.Add("Data");
                // Row 1 holds the headers, and the action writes row 2.
                data.Cells["A1"].LoadFromArrays(new[] { new object[] { "Region", "Amount", "Double" } });
                data.Cells["C2"].Formula = "B2*2";
                template.Workbook.Worksheets.Add("Notes").Cells["A1"].Value = "draft";
                template.SaveAs(new FileInfo(Path.Combine(OfficeFolder, "in.xlsx")));
            }
            Assert.True(Run("Tests.Excel", out string error), error);
            using (var book = new OfficeOpenXml.ExcelPackage(new FileInfo(Path.Combine(OfficeFolder, "out.xlsx"))))
            {
                var data = book.Workbook.Worksheets["Data"];
                Assert.Equal("West", data.Cells["A2"].Value);
                Assert.Equal(42.0, data.Cells["B2"].Value);
                Assert.Equal(84.0, data.Cells["C2"].Value);
                // Notes is expected to be hidden in the output, leaving Data as the only visible
                // sheet.
                Assert.NotEqual(OfficeOpenXml.eWorkSheetHidden.Visible, book.Workbook.Worksheets["Notes"].Hidden);
            }
            // The CSV holds only the Data sheet, and its numbers are written without decimals.
            Assert.Equal(new[] { "Region,Amount,Double", "West,42,84" }, File.ReadAllLines(Path.Combine(OfficeFolder, "out.csv")));
            string html = File.ReadAllText(Path.Combine(OfficeFolder, "out.html"));
            Assert.Contains("West", html);
            Assert.DoesNotContain("draft", html);
        }

        [Fact]
        public void DeployedWordAction_FillsTheBookmarkAndItsField_InTheSavedDocument()
        {
            Gateway();
            Directory.CreateDirectory(OfficeFolder);
            // Bookmark 1 wraps a placeholder run. The REF field's cached text is also the
            // placeholder, so it changes only if the field is updated.
            using (var doc = WordprocessingDocument.Create(Path.Combine(OfficeFolder, "letter.docx"), DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                doc.AddMainDocumentPart().Document = new Document(new Body(
                    new Paragraph(new Run(new Text("Dear ") { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve }),
                        new BookmarkStart { Id = "1", Name = "Name" }, new Run(new Text("NAME")), new BookmarkEnd { Id = "1" }, new Run(new Text(","))),
                    new Paragraph(new Run(new Text("Signed: ") { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve }),
                        new SimpleField(new Run(new Text("NAME"))) { Instruction = " REF Name " })));
            }
            Assert.True(Run("Tests.Word", out string error), error);
            string text = new galrarix.Library.WordDocxToText(Path.Combine(OfficeFolder, "letter-out.docx")).ExtractText();
            Assert.Contains("Dear Jo Bloggs,", text);
            Assert.Contains("Signed: Jo Bloggs", text);
            // The PDF is read as plain text, and the filled sentence is expected to appear in it
            // as is.
            Assert.Contains("Dear Jo Bloggs,", File.ReadAllText(Path.Combine(OfficeFolder, "letter.pdf")));
        }
    }
}
