using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// Data entry window over a sheet's writeback (the shape's writeback template): shows the
    /// template's bindings for the selected row.
    /// </summary>
    public class WritebackLookup : Form
    {
        private PropertyGrid pgWriteback;

        internal WritebackLookup(string writebackName, Worksheet worksheet, bool singleRow, bool dataEntryOnly)
        {
            pgWriteback = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = WritebackHelper.Deserialise(worksheet.Parent.Storage, writebackName) };
            Controls.Add(pgWriteback);
            Name = "WritebackLookup";
            Text = writebackName;
        }
    }
}
