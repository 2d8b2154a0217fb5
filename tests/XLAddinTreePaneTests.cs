using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The Tree pane belongs to its workbook: with a split run under it (which turns the pane's workbook events off and on),
    /// closing another workbook leaves it open.
    /// </summary>
    public class XLAddinTreePaneTests
    {
        [Fact]
        public void Tree_StaysOpen_WhenAnotherWorkbookCloses()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Name = "StaysSheet";
            sheet.Activate();
            sheet.get_Range("A1").Value = "Tundra";
            sheet.get_Range("C1").Formula = "=mdSplitSheet(\"TreeSplit\",A1,\"\",B1,\"Green\",0)";
            app.Loader.ClickRibbon("mdHier");
            app.Loader.ClickRibbon("mdRecalcWorksheet");
            var pane = (ExcelDna.Integration.CustomUI.CustomTaskPane)typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.CTPManager")
                .GetField("ctpHier", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            app.Workbooks.Add().Close(false);
            Assert.NotNull(pane.ContentControl);
            var tree = (TreeView)((Control)pane.ContentControl).Controls.Find("tvHier", true).Single();
            Assert.Contains("StaysSheet", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            pane.Visible = false;
        }
    }
}
