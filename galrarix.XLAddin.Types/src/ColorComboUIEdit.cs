/*
 * A property-grid editor for Color values. The constructor collects the name of each public
 * property of Color whose type is Color into a list. The grid calls PaintValue to fill its preview
 * box with the current colour, since GetPaintValueSupported returns true.
 */
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using galrarix.XLAddin.Types;

namespace galrarix.XLAddin.Types
{
    public class ColorComboUIEdit : UITypeEditor
    {
        List<string> colors;
        public ColorComboUIEdit()
        {
            colors = new System.Collections.Generic.List<string>();
            foreach (System.Reflection.PropertyInfo info in typeof(Color).GetProperties())
            {
                // Only Color-typed properties pass this check, so Red is kept and the byte
                // property R is skipped.
                if (info.PropertyType.FullName == "System.Drawing.Color")
                {
                    colors.Add(info.Name);
                }
            }

        }
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override void PaintValue(PaintValueEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rc = e.Bounds;
            // A null value leaves the preview box unpainted.
            if (e.Value != null)
            {
                Font f = new Font("Arial", 9, FontStyle.Regular);
                Brush bsh = new SolidBrush((Color)e.Value);
                g.FillRectangle(bsh, rc);
            }
        }
    }
}
