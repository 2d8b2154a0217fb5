using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// Shows the rows a writeback prepared (or sent), with the error count in the title.
    /// </summary>
    public class WritebackPreview : Form
    {
        private PropertyGrid pgData;

        public WritebackPreview(galrarix.Types.Writeback.DataList dataList, int errorNumber)
        {
            pgData = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = dataList };
            Controls.Add(pgData);
            Name = "WritebackPreview";
            Text = StaticCore.LanguageTextDefGet("WritebackPreview", "Writeback Preview") + " (" + errorNumber + ")";
        }
    }
}
