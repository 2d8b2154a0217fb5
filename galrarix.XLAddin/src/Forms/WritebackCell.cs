using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// The cell writeback helper window: names the writeback that overwritten mdValue cells are
    /// sent through, whether the result is previewed and whether the sheet is recalculated after.
    /// </summary>
    public class WritebackCell : Form
    {
        internal CheckBox chkPreview;
        internal CheckBox chkRecalc;

        public string WritebackName { get; set; }

        public WritebackCell()
        {
            chkPreview = new CheckBox { Dock = DockStyle.Top, Text = StaticCore.LanguageTextDefGet("Preview", "Preview") };
            chkRecalc = new CheckBox { Dock = DockStyle.Top, Text = StaticCore.LanguageTextDefGet("Recalculate", "Recalculate") };
            Controls.Add(chkPreview);
            Controls.Add(chkRecalc);
            Name = "WritebackCell";
            TopMost = true;
        }
    }
}
