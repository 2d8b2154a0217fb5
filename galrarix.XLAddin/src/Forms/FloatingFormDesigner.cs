/*
 * Lets the user pick one of the active workbook's stored floating toolbars from a drop-down list
 * and edit it in a property grid; a second dialog holds a property grid for a single button. The
 * list is filled once from the FloatingToolbars storage names. Choosing an entry reads that
 * entry's XML text from the same storage and deserializes it into a FloatingToolBar, which the
 * grid shows.
 */
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// Edits the workbook's floating toolbars (kept in workbook storage) in a property grid.
    /// </summary>
    public class FloatingFormDesigner : Form
    {
        private ComboBox cmbToolbars;
        private PropertyGrid pgToolbar;

        public FloatingFormDesigner()
        {
            pgToolbar = new PropertyGrid { Dock = DockStyle.Fill };
            cmbToolbars = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            Controls.Add(pgToolbar);
            // The Fill grid is added before the Top combo box, so the combo box takes the top edge
            // and the grid fills the rest.
            Controls.Add(cmbToolbars);
            Name = "FloatingFormDesigner";
            Text = StaticCore.LanguageTextDefGet("FloatingToolbars", "Floating Toolbars");
            // The storage is taken from the workbook active at construction, and the selection
            // handler keeps using it even if another workbook becomes active later.
            Storage storage = StaticCore.Excel.ActiveWorkbook.Storage;
            foreach (string name in storage.GetStorageNames(StorageType.FloatingToolbars))
                cmbToolbars.Items.Add(name);
            cmbToolbars.SelectedIndexChanged += (s, e) =>
            {
                string data;
                // When the selected name has no stored value, the grid keeps showing the toolbar
                // it showed before.
                if (storage.TryGetValue((string)cmbToolbars.SelectedItem, StorageType.FloatingToolbars, out data))
                    pgToolbar.SelectedObject = galrarix.Library.Serialize.XmlStringRead(data, typeof(galrarix.XLAddin.Types.FloatingToolBar));
            };
        }
    }

    /// <summary>
    /// Property grid for one toolbar button of the designer.
    /// </summary>
    public class FloatingToolarPropDialog : Form
    {
        internal PropertyGrid pgButton;

        public FloatingToolarPropDialog()
        {
            pgButton = new PropertyGrid { Dock = DockStyle.Fill };
            Controls.Add(pgButton);
            Name = "FloatingToolarPropDialog";
        }
    }
}
