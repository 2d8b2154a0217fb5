/*
 * A property-grid editor whose constructor, through Initialise, fills writebackNames with the name
 * of each public Color-typed property of Color, the same way ColorComboUIEdit builds its list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using galrarix.Types;
using System.Windows.Forms;


namespace galrarix.XLAddin.Types
{
    public class WritebackComboUIEdit : UITypeEditor
    {
        List<string> writebackNames;
        public WritebackComboUIEdit()
        {
            Initialise();
        }
        private void Initialise()
        {
            writebackNames = new System.Collections.Generic.List<string>();           
            foreach (System.Reflection.PropertyInfo info in typeof(System.Drawing.Color).GetProperties())
            {
                if (info.PropertyType.FullName == "System.Drawing.Color")
                {
                    writebackNames.Add(info.Name);
                }
            }
        }
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Returning false tells the grid to paint no preview box for this value.
            return false;
        }
    }
}
