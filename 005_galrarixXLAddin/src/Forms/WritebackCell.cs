using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// The cell writeback helper window: names the writeback that overwritten mdValue cells are
    /// sent through, and whether the result is previewed.
    /// </summary>
    public class WritebackCell : Form
    {
        internal CheckBox chkPreview;

        public string WritebackName { get; set; }

        public WritebackCell()
        {
            chkPreview = new CheckBox { Dock = DockStyle.Top, Text = StaticCore.LanguageTextDefGet("Preview", "Preview") };
            Controls.Add(chkPreview);
            Name = "WritebackCell";
            TopMost = true;
        }
    }
}
