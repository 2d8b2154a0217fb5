using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// Lists the query results cached in the workbook (the recalc cache kept in workbook storage).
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
            foreach (string name in workbook.Storage.GetStorageNames(StorageType.RecalcCache))
                lstCache.Items.Add(name);
        }
    }
}
