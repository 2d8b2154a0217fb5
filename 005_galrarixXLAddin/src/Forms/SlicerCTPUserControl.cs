using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// The Splitter task pane: lists the sheet splits registered for the workbook and refreshes
    /// them on request.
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
            btnRefresh.Click += (s, e) => RefreshSplits(new Worksheet(StaticCore.Excel.ActiveSheet));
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
        /// Lists the registered splits.
        /// </summary>
        internal void RefreshSlicers()
        {
            lstSplits.Items.Clear();
            foreach (var split in StaticCore.SheetSplitRegister)
                lstSplits.Items.Add(split.UniqueKey ?? "");
        }
    }
}
