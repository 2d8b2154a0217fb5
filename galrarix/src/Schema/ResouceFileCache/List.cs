/*
 * Keeps an in-memory list of cached items looked up by code and gzip flag. Instead of evicting
 * single entries, it empties the whole list once it reaches 1000 items, and FindCode runs that
 * check first, so a lookup can clear the cache and then miss.
 */
using System;
using galrarix.Library;
using galrarix.Types;

namespace galrarix.Schema.ResouceFileCache
{
	public class List
	{
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();

        [System.Xml.Serialization.XmlIgnore]
        public Item this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public bool Remove(Item xitem) {
            return items.Remove(xitem);
        }

        public void Add(Item xitem) {
            items.Add(xitem);
        }

        /// <summary>
        /// Once the list holds 1000 or more items it is emptied completely; with 999 nothing
        /// happens, with 1000 the next lookup starts from an empty list.
        /// </summary>
        public void BloatCheck() {
            if (items.Count < 1000) {
                return;
            }

            try {
                lock (items) {
                    items.Clear();
                }
            }
            catch { }
        }

        /// <summary>
        /// Matches code ignoring case and gzip exactly, so the same code can be cached once
        /// compressed and once not. A second failed scan is not caught and propagates to the
        /// caller.
        /// </summary>
        public bool FindCode(string code, bool gzip, out Item xitem) {
			BloatCheck();

            try {
                foreach (Item i in items) {
                    if (i.code.Equals(code, System.StringComparison.OrdinalIgnoreCase) &&
                        i.gzip == gzip) {
                        xitem = i;
                        return true;
                    }
                }
            }
            catch {  //try again if bloated/overwhelmed - most likely won't be on try 2
                foreach (Item i in items) {
                    if (i.code.Equals(code, System.StringComparison.OrdinalIgnoreCase) &&
                        i.gzip == gzip) {
                        xitem = i;
                        return true;
                    }
                }
            }

            xitem = null;
            return false;
        }
    }
}
