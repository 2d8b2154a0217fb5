using System.Linq;
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// Lists the queries of the recalc cache (Functions._RecalcCache, restored from the sheets' mdRecalcCache properties) cached for the workbook's sheets.
    /// </summary>
    public class WorkbookCacheUI : Form
    {
        private ListBox lstCache;

        internal WorkbookCacheUI(Workbook workbook)
        {
            lstCache = new ListBox { Dock = DockStyle.Fill };
            Controls.Add(lstCache);
            Name = "WorkbookCacheUI";
            Text = StaticCore.LanguageTextDefGet("QueryCache", "Query Cache") + " - " + workbook.Name;
            var sheets = workbook.Worksheets.Select(o => o.RootGUID).ToList();
            foreach (string key in Functions._RecalcCache.Where(o => sheets.Contains(o.Value.Worksheet)).Select(o => o.Key))
                lstCache.Items.Add(key);
        }
    }
}
