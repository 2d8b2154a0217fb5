using System;

namespace galrarix.XLAddin.Addin
{
    /// <summary>
    /// Marks a macro that the ribbon's Buttons menu can place on a sheet as a shape wired to it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Description { get; set; }
        public ButtonType ButtonType { get; set; }
        public ShapeType ShapeType { get; set; }
        public ShapeLookupType LookupType { get; set; }

        /// <summary>
        /// Places a shape at the active cell that runs macro. The shape is named after the lookup
        /// (writeback, drillthrough or named range) when there is one, because the macro reads
        /// Application.Caller, the shape name, to find it; the caption is the shape text.
        /// </summary>
        internal static Shape CreateShape(Worksheet sheet, string caption, string lookupName, string macro, ShapeType shapeType = ShapeType.defaultShape)
        {
            Range cell = StaticCore.Excel.ActiveCell;
            Shape shp = sheet.AddShape(shapeType == ShapeType.none ? ShapeType.defaultShape : shapeType, Convert.ToSingle(cell.Left), Convert.ToSingle(cell.Top), 100, 50);
            if (!string.IsNullOrEmpty(lookupName))
                shp.Name = lookupName;
            shp.Text = caption;
            shp.OnAction = macro;
            return shp;
        }
    }
}
