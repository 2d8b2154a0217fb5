using System.Windows.Forms;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Shows the properties of the selected cell's add-in object (query, table, split) in a
    /// property grid.
    /// </summary>
    public class PropertiesForm : Form
    {
        private PropertyGrid pgProperties;

        internal PropertiesForm(Range cell)
        {
            pgProperties = new PropertyGrid { Dock = DockStyle.Fill };
            Controls.Add(pgProperties);
            Name = "PropertiesForm";
            Text = StaticCore.LanguageTextDefGet("Properties", "Properties");
        }

        public object SelectedObject
        {
            get { return pgProperties.SelectedObject; }
            set { pgProperties.SelectedObject = value; }
        }
    }
}
