/*
 * Holds one Category value given to the constructor in a public field that callers can read or
 * replace; the class defines no other state or behaviour.
 */
using galrarix.Debug;
using galrarix.Query;
using galrarix.Windows.Misc;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using galrarix.Windows.Lookup;
using galrarix.Schema.Foundry;

namespace galrarix.Windows.Studio.MainTree
{
    public class Item
    {
        public Category category;
        public Item(Category xcategory)
        {
            this.category = xcategory;
        }
    }
}
