using System;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// One entry of a pick list (Lookup.List): the code it stands for, the text shown, its icon key and the
    /// object it carries. selected is set by the list window when the entry is ticked or chosen.
    /// </summary>
    public class Item
    {
        public string code = "";
        public string description = "";
        public string iconKey = "";
        public object tag = null;
        public bool selected = false;
        public string other = "";

        public Item(string code, string description, string iconKey, object tag)
        {
            this.code = code;
            this.description = description;
            this.iconKey = iconKey;
            this.tag = tag;
        }

        public override string ToString()
        {
            return description;
        }
    }
}
