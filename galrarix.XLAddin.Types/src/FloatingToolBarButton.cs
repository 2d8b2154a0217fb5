/*
 * Describes a floating toolbar and its buttons as plain data objects that a property grid can
 * edit, grouped by the Category attributes and with some members hidden by Browsable(false). Each
 * button keeps its fore and back colours twice: as Color values for editing and as name strings.
 * Every setter on one side refreshes the other, so whichever side is set last decides both.
 * ColorFromString turns a stored name back into a Color. FloatingToolBar holds a position, a size
 * and a list of buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;
namespace galrarix.XLAddin.Types
{
    #region FloatingToolBarButton
    [Serializable]
    public class FloatingToolBarButton
    {
        /// <summary>
        /// Colours are not serialized directly; they persist through ForeColorString and
        /// BackColorString.
        /// </summary>
        [NonSerialized(), System.ComponentModel.Browsable(false)]
        private System.Drawing.Color _ForeColor;
        [NonSerialized(), System.ComponentModel.Browsable(false)]
        private System.Drawing.Color _BackColor;
        [System.ComponentModel.Category("Default")]
        public string Description { get; set; }
        [System.ComponentModel.Category("Default")]
        public string Macro { get; set; }
        /// <summary>
        /// Code has no Category attribute, so a property grid lists it outside the Default and Size
        /// groups.
        /// </summary>
        public string Code { get; set; }
        [System.ComponentModel.Category("Size")]
        public int Width { get; set; }
        [System.ComponentModel.Category("Size")]
        public int Height { get; set; }

        /// <summary>
        /// The grid edits this colour through ColorComboUIEdit rather than the default colour
        /// editor.
        /// </summary>
        [System.ComponentModel.Editor(typeof(ColorComboUIEdit), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("Colour")]
        public System.Drawing.Color ForeColor
        {
            get { return _ForeColor; }
            set
            {
                _ForeColor = value;
                // Storing the name keeps the string form in step, so the pair round-trips through
                // serialization.
                _ForeColorString = value.Name;
            }
        }
        [NonSerialized(), System.ComponentModel.Browsable(false)]
        private string _ForeColorString = "";

        [System.ComponentModel.Browsable(false)]
        public string ForeColorString
        {
            get { return _ForeColorString; }
            set
            {
                _ForeColorString = value;
                // An ARGB hex name restores that colour; any other unknown name gives a zero-ARGB
                // colour instead of throwing.
                _ForeColor = ColorFromString(value);
            }
        }
        [NonSerialized(), System.ComponentModel.Browsable(false)]
        private string _BackColorString = "";
        [System.ComponentModel.Editor(typeof(ColorComboUIEdit), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("Colour")]

        public System.Drawing.Color BackColor
        {
            get { return _BackColor; }
            set
            {
                _BackColor = value;
                // Same pairing as ForeColor: the name written here is what BackColorString later
                // returns.
                _BackColorString = value.Name;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string BackColorString
        {
            get { return _BackColorString; }
            set
            {
                _BackColorString = value;
                _BackColor = ColorFromString(value);
            }
        }

        /// <summary>
        /// Known names such as "Green" resolve directly. An unnamed colour's Name is its ARGB hex,
        /// for example "ff102030". Color.FromName cannot resolve it, so the hex parse turns it into
        /// the int 0xFF102030 (negative as an int), and FromArgb rebuilds the same colour. If the
        /// parse fails, the unresolved FromName result is returned.
        /// </summary>
        private static System.Drawing.Color ColorFromString(string value)
        {
            System.Drawing.Color color = System.Drawing.Color.FromName(value);
            int argb;
            if (!color.IsKnownColor && int.TryParse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out argb))
                color = System.Drawing.Color.FromArgb(argb);
            return color;
        }
        /// <summary>
        /// The icon is kept only as a string; nothing here loads or checks an image.
        /// </summary>
        [NonSerialized, System.ComponentModel.Browsable(false)]
        private string _IconString = "";
        [System.ComponentModel.Browsable(false)]
        public string Icon
        {
            get { return _IconString; }
            set
            {
                _IconString = value;
            }
        }
    }
    #endregion
    /// <summary>
    /// Left, Top, Width and Height are plain integers with no range checks; Buttons holds the
    /// buttons in list order.
    /// </summary>
    [Serializable]
    public class FloatingToolBar
    {
        public string ID { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Description { get; set; }
        public List<FloatingToolBarButton> Buttons { get; set; }
        /// <summary>
        /// Only Buttons is created; ID and Description stay null until set.
        /// </summary>
        public FloatingToolBar()
        {
            Buttons = new List<FloatingToolBarButton>();
        }
    }
}
