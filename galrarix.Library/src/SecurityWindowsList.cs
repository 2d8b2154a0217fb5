/*
 * Holds SecurityWindowsItem entries; the constructor starts the list empty.
 */
using System.Collections.Generic;

namespace galrarix.Library
{
    public class SecurityWindowsList
    {
        public List<SecurityWindowsItem> items;

        public SecurityWindowsList()
        {
            items = new List<SecurityWindowsItem>();
        }
    }
}
