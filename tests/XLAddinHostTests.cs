using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// Issue 56: what the stand-in Excel host (stubs/ExcelDna) gives the add-in as Excel and Excel-DNA do: the add-in's own
    /// binding of its folder's assemblies, shapes that run their macros, sheet copies, the range copied as HTML, row arrays
    /// and a user's double-click on a cell.
    /// </summary>
    public class XLAddinHostTests
    {
        // Excel-DNA loads an add-in with its own configuration: the WriteBack window's designer resources name
        // System.Resources.Extensions 4.0.0.0, and the add-in's folder holds 8.0.0.0. The host runs as the README's csharp
        // host does: in a domain whose folder is the runtime's, without the tests' config and its redirects.
        [Fact]
        public void Writeback_InAHostOfAnotherFolderWithoutTheTestsConfig_ShowsTheWriteBackWindow()
        {
            var domain = AppDomain.CreateDomain("addinhost", null, new AppDomainSetup { ApplicationBase = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory() });
            var host = (Host)domain.CreateInstanceFromAndUnwrap(typeof(Host).Assembly.Location, typeof(Host).FullName);
            Assert.Equal("Writeback", host.OpenWriteBack());
        }

        public class Host : MarshalByRefObject
        {
            public string OpenWriteBack()
            {
                var app = new Excel.Application { Interactive = false };
                app.Workbooks.Add();
                app.Loader.Load(typeof(galrarix.XLAddin.Functions).Assembly);
                XLAddinTests.Product("xlhost");
                app.Run("mdSetLogonDetails", "ana", "s3cret-Pass");
                app.Loader.ClickRibbon("mdWriteback");
                var window = Application.OpenForms.OfType<galrarix.XLAddin.Forms.WriteBack>().Single();
                window.Dispose();   // Close would ask whether to save the empty writeback
                return window.Text;
            }
        }

        // A Buttons menu item puts a shape that runs its macro when clicked; Run Tasks Make Table makes its task table, its
        // headers named and commented, and its Run Tasks button named as the table.
        [Fact]
        public void ButtonsMenuItemAndRunTasksMakeTable_PutShapesThatRunTheirMacros()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            app.Loader.ClickRibbon("mdRecalcActiveWorksheet");   // Buttons > Recalculate > Recalculate Worksheet
            var button = sheet.Shapes.Item("Shape 1");
            Assert.Equal("Recalculate Worksheet", button.TextFrame.Characters().Text);
            app.ClickShape(button);
            Assert.NotNull(sheet.CustomProperties.get_Item("mdSheetRecalcTimeSec").Value);

            sheet.get_Range("D10").Select();
            app.Loader.ClickRibbon("mdRunTasksMakeTable");
            var table = sheet.ListObjects.get_Item(1);
            Assert.Equal(new object[] { "Filename", "Worksheet", "Writeback", "Recalculate", "Save Workbook", "Success", "Message", "Elapsed Time" }, ((object[,])table.HeaderRowRange.Value).Cast<object>());
            Assert.StartsWith("The name of the worksheet", sheet.get_Range("E10").Comment.Text());
            Assert.Equal("mdRunTasks", sheet.Shapes.Item(table.Name).OnAction);
        }

        // A split over three codes makes one copy of the sheet per code, each named after its code and holding it.
        [Fact]
        public void SplitSheet_OverThreeCodes_MakesOneSheetCopyPerCode()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1:A3").Value = new object[,] { { "Alpine" }, { "Coast" }, { "Delta" } };
            sheet.get_Range("C1").Formula = "=mdSplitSheet(\"CopySplit\",A1:A3,\"\",B1,\"Green\",0)";
            app.Loader.ClickRibbon("mdRecalcWorksheet");
            var book = app.ActiveWorkbook.Worksheets;
            Assert.Equal(new[] { "Alpine", "Coast", "Delta" }, Enumerable.Range(sheet.Index + 1, 3).Select(i => book.Item(i).Name));
            Assert.Equal(new object[] { "Alpine", "Coast", "Delta" }, Enumerable.Range(sheet.Index + 1, 3).Select(i => book.Item(i).get_Range("B1").Value));
            Assert.Equal("=mdSplitSheet(\"CopySplit\",A1:A3,\"\",B1,\"Green\",0)", book.Item(sheet.Index + 1).get_Range("C1").Formula);
        }
    }
}
