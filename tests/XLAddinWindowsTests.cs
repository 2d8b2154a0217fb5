using System;
using System.Linq;
using System.Windows.Forms;
using galrarix.Query;
using galrarix.Query.Command;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// The add-in's windows with designer resources, opened as the user opens them in the stand-in Excel host.
    /// </summary>
    public class XLAddinWindowsTests
    {
        [Fact]
        public void Tree_ListsTheWorkbooksSheets()
        {
            var app = XLAddinTests.Host();
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Name = "TreeSheet";
            sheet.Activate();
            app.Loader.ClickRibbon("mdHier");
            var pane = (ExcelDna.Integration.CustomUI.CustomTaskPane)typeof(galrarix.XLAddin.Functions).Assembly.GetType("galrarix.XLAddin.CTPManager")
                .GetField("ctpHier", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            var tree = (TreeView)((Control)pane.ContentControl).Controls.Find("tvHier", true).Single();
            Assert.Contains("TreeSheet", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            pane.Visible = false;   // the user closes the pane
        }

        [Fact]
        public void Audit_ListsTheWorkbooksFormulasAndQueries_ABadQueryNameAmongThem()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            XLAddinTests.Store(app, "AuditQuery", query);
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("A1").Formula = "=mdValue(\"AuditQuery\")";
            sheet.get_Range("A2").Formula = "=mdValue(\"NoAuditQuery\")";
            sheet.get_Range("C2").Formula = "=mdTable(\"AuditQuery\",\"AuditTable\")";
            app.Loader.ClickRibbon("mdShowAudit");
            var window = Application.OpenForms.OfType<galrarix.XLAddin.Forms.WorkbookAudit>().Single();
            // It lists the query with its two formulas, and the cells of the mdValue formulas, the bad name's among them.
            Func<TreeNodeCollection, string, TreeNode> node = (nodes, text) => nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith(text));
            var tree = (TreeView)window.Controls.Find("tvAudit", true).Single();
            Assert.Equal("AuditQuery : 2", node(node(tree.Nodes, "Queries").Nodes, "AuditQuery").Text);
            var mdValue = node(node(tree.Nodes, "Formula").Nodes, "mdValue");
            mdValue.Expand();
            var cells = node(mdValue.Nodes, "Range").Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
            Assert.Contains(sheet.Name + "!$A$1 : 1", cells);
            Assert.Contains(sheet.Name + "!$A$2 : 1", cells);
            window.Close();
        }

        [Fact]
        public void Annotations_OpensOnATableCell()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            query.annotate = "<Mode>ReportLevel</Mode><UCode>SALESNOTES</UCode>";
            XLAddinTests.Store(app, "NotedQuery", query);
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("B2").Formula = "=mdTable(\"NotedQuery\",\"NotedTable\")";
            sheet.get_Range("B4").Select();
            app.Run("mdAnnotations");
            var window = Application.OpenForms.OfType<galrarix.XLAddin.Forms.Annotationstions>().Single();
            // The note it would send is for the table's annotations.
            var note = (galrarix.Types.JSON.AnnotationAction)typeof(galrarix.XLAddin.Forms.Annotationstions).GetField("_newAnnotationAction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window);
            Assert.Equal("SALESNOTES", note.code);
            window.Close();
        }

        // With all the query's filters as criteria, the fourth goes into the last criterion with its whole name (its first letter was cut).
        [Fact]
        public void Annotations_OfAllFilters_NamesTheFourthFilterWholeInTheLastCriterion()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            foreach (var name in new[] { "Zone", "Area", "Patch", "Channel" })
                query.filter.Add(new FilterItem("/Region", FilterOperator.NotEqual, name + "X") { name = name });
            query.annotate = "<Mode>AllFilters</Mode><UCode>SALESNOTES</UCode>";
            XLAddinTests.Store(app, "AllFiltersQuery", query);
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("B2").Formula = "=mdTable(\"AllFiltersQuery\",\"AllFiltersTable\")";
            sheet.get_Range("B4").Select();
            app.Run("mdAnnotations");
            var window = Application.OpenForms.OfType<galrarix.XLAddin.Forms.Annotationstions>().Single();
            var note = (galrarix.Types.JSON.AnnotationAction)typeof(galrarix.XLAddin.Forms.Annotationstions).GetField("_newAnnotationAction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window);
            window.Close();
            Assert.Equal("ZoneX", note.criteria1);
            Assert.Equal("outChannel=ChannelX", note.criteriaX);
        }

        [Fact]
        public void EditButtonTableBindings_OpensOnTheSelectedCell()
        {
            var app = XLAddinTests.Host();
            var query = new galrarix.Query.Command.Item(QueryMode.Detail, "", "SALES", "Sales");
            query.output.Add(new OutputItem("/Region"));
            XLAddinTests.Store(app, "BoundQuery", query);
            var sheet = app.ActiveWorkbook.Worksheets.Add();
            sheet.Activate();
            sheet.get_Range("B2").Formula = "=mdTable(\"BoundQuery\",\"BoundTable\")";
            sheet.get_Range("F2").Select();
            app.Run("mdEditButtonTableBindingsUI");
            var window = Application.OpenForms.OfType<Form>().Single(f => f.Name == "ButtonTableBinding");
            Assert.Contains("BoundTable", ((ComboBox)window.Controls.Find("cmbTableName", true).Single()).Items.Cast<string>());
            Assert.Contains("BoundQuery", ((ComboBox)window.Controls.Find("cmbQueryNames", true).Single()).Items.Cast<string>());
            window.Close();
        }
    }
}
