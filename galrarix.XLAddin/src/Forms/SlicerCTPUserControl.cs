using System.Linq;
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// The Splitter task pane: lists the workbook's sheet splits (the split key its copies carry) and refreshes
    /// the active sheet's on request.
    /// </summary>
    public class SlicerCTPUserControl : UserControl
    {
        private ListBox lstSplits;
        private System.Windows.Forms.Button btnRefresh;

        internal Workbook _Workbook { get; set; }

        public SlicerCTPUserControl()
        {
            lstSplits = new ListBox { Dock = DockStyle.Fill };
            btnRefresh = new System.Windows.Forms.Button { Dock = DockStyle.Top, Text = StaticCore.LanguageTextDefGet("Refresh", "Refresh") };
            // A run takes the sheet's splits off the register: its =mdSplitSheet cells, recalculated, register them again.
            btnRefresh.Click += (s, e) => { var sheet = new Worksheet(StaticCore.Excel.ActiveSheet); sheet.UsedRange.Calculate(); RefreshSplits(sheet); };
            Controls.Add(lstSplits);
            Controls.Add(btnRefresh);
        }

        /// <summary>
        /// Runs the sheet's splits again and lists them.
        /// </summary>
        internal void RefreshSplits(Worksheet worksheet)
        {
            StaticCore.SheetSplitRegister.RefreshSheetSplit(worksheet);
            RefreshSlicers();
        }

        /// <summary>
        /// Lists the splits made in the workbook, by the split key of their sheets.
        /// </summary>
        internal void RefreshSlicers()
        {
            lstSplits.Items.Clear();
            foreach (string key in _Workbook.Worksheets.Select(o => System.Convert.ToString(o.GetCustomProperty("mdSplitUniqueKey"))).Where(o => o != "").Distinct())
                lstSplits.Items.Add(key);
        }
    }
}
