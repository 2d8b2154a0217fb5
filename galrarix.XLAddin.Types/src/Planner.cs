/*
 * Serializable data types for the add-in. A Planner has row and column Axis objects, and each Axis
 * holds a list of Element entries. SheetSplit is edited in a property grid, where attributes set
 * category, visibility, editor and converter, and its Color and ColorString setters keep the
 * colour and its name in step. CsvConverter shows the split's string lists as text.
 */
using System;
using System.Collections.Generic;

namespace galrarix.XLAddin.Types
{

    [Serializable()]
    public class Planner
    {
        public string Name { get; set; }
        public Axis Row { get; set; }
        public Axis Column { get; set; }
        public Planner()
            : base()
        {
            Row = new Axis();
        }
        /// <summary>
        /// Lists and combo boxes show a planner by its Name, and show nothing when Name is null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable()]
    public class Axis
    {
        public List<Element> Elements { get; set; }

        public Axis()
            : base()
        {
            Elements = new List<Element>();
        }
    }

    [Serializable()]
    public class Element
    {
        public string Name { get; set; }
        public string value { get; set; }
        public bool Expand { get; set; }
        public bool Total { get; set; }
        public bool Writeback { get; set; }

        public Element()
            : base()
        {

        }
    }

    [Serializable()]
    public class SheetSplit
    {
        /// <summary>
        /// NonSerialized keeps these fields out of binary serialization, and Browsable(false) hides
        /// them from the property grid.
        /// </summary>
        [NonSerialized, System.ComponentModel.Browsable(false)]
        private System.Drawing.Color _Color;
        [NonSerialized, System.ComponentModel.Browsable(false)]
        public bool DynamicValues = false;
        [NonSerialized, System.ComponentModel.Browsable(false)]
        public Guid WorksheetGUID = new Guid();
        [NonSerialized, System.ComponentModel.Browsable(false)]
        public Guid WorkbookGUID = new Guid();
        [NonSerialized, System.ComponentModel.Browsable(false)]
        public int Level = 0;

        [System.ComponentModel.Browsable(false)]
        public string UniqueKey { get; set; }

        public SheetSplit()
            : base()
        {
            Values = new List<string>();
            SheetNames = new List<string>();
            // Each new split gets a distinct key, made from the "mdSheetAction" prefix and a fresh
            // GUID.
            UniqueKey = "mdSheetAction" + Guid.NewGuid().ToString();
            Name = "New Split";
            Address = "";
            Notes = "";
            // The ColorString setter also sets _Color, so a new split starts as Green.
            ColorString = "Green";
            DynamicValues = false;
            LookupCellReference = null;
            Level = 0;
        }
        public override string ToString()
        {
            // Returns Key, which combines the worksheet GUID with UniqueKey.
            return Key;
        }
        [System.ComponentModel.Category("Split")]
        public string Name { get; set; }
        [System.ComponentModel.Category("Split")]
        public string Address { get; set; }

        [System.ComponentModel.Category("Split")]
        [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Notes { get; set; }

        /// <summary>
        /// The grid edits this list with the framework's string collection editor, loaded by type
        /// name. CsvConverter supplies the text shown in the grid.
        /// </summary>
        [System.ComponentModel.Editor("System.Windows.Forms.Design.StringCollectionEditor,System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("Split")]
        [System.ComponentModel.TypeConverter(typeof(CsvConverter))]
        public List<string> Values { get; set; }

        [System.ComponentModel.Editor(typeof(ColorComboUIEdit), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("Split")]
        public System.Drawing.Color Color
        {
            get { return _Color; }
            set
            {
                _Color = value;
                // Color.Name is a known name such as "Red", or the ARGB hex of an unnamed colour,
                // such as "ff123456". The ColorString setter turns either form back into the same
                // colour.
                _ColorString = value.Name;
            }
        }
        [NonSerialized, System.ComponentModel.Browsable(false)]
        private string _ColorString = "";
        [System.ComponentModel.Browsable(false)]
        public string ColorString
        {
            get { return _ColorString; }
            set
            {
                _ColorString = value;
                // An ARGB hex name restores that colour; any other unknown name gives a colour with
                // zero ARGB values rather than an exception.
                System.Drawing.Color c = System.Drawing.Color.FromName(value);
                int argb;
                // Parsing is tried only when FromName gave no known colour. "ff123456" parses as a
                // signed 32-bit ARGB value, and FromArgb rebuilds the colour from it.
                if (!c.IsKnownColor && int.TryParse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out argb))
                    c = System.Drawing.Color.FromArgb(argb);
                _Color = c;
            }
        }

        [System.ComponentModel.Editor("System.Windows.Forms.Design.StringCollectionEditor,System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("Split")]
        [System.ComponentModel.TypeConverter(typeof(CsvConverter))]
        public List<string> SheetNames { get; set; }

        /// <summary>
        /// Copies Source's settings into this split. Color is set through the ColorString setter.
        /// SheetNames and Values are assigned by reference, so both splits share the same list
        /// objects, and an edit to one list shows in both. UniqueKey and WorksheetGUID are copied
        /// too, so the two splits report the same Key.
        /// </summary>
        public void Clone(SheetSplit Source)
        {
            Address = Source.Address;
            ColorString = Source.ColorString;
            DynamicValues = Source.DynamicValues;
            Name = Source.Name;
            Notes = Source.Notes;
            SheetNames = Source.SheetNames;
            Values = Source.Values;
            UniqueKey = Source.UniqueKey;
            WorksheetGUID = Source.WorksheetGUID;
            WorkbookGUID = Source.WorkbookGUID;
            LookupCellReference = Source.LookupCellReference;
            Level=Source.Level;
        }
        [System.ComponentModel.Browsable(false)]
        public string Key
        {
            // Splits with the same UniqueKey on different worksheets get different keys, because
            // the worksheet GUID comes first.
            get { return WorksheetGUID.ToString() + UniqueKey; }
        }
        [System.ComponentModel.Browsable(false)]
        public string LookupCellReference { get; set; }
    }

    /// <summary>
    /// Converts a List&lt;string&gt; to text for the property grid. All other destination types are
    /// passed to the base converter.
    /// </summary>
    public class CsvConverter : System.ComponentModel.TypeConverter
    {
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            List<string> inValue = value as List<string>;
            if (destinationType == typeof(string))
            {
                // Each item is wrapped in braces and joined by commas: ["a","b"] gives "{a},{b}",
                // and an empty list gives "{}".
                return "{" + string.Join("},{", inValue.ToArray()) + "}";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
