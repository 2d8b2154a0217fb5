/*
 * Holds SecurityLdapItem entries; the constructor starts the list empty.
 */
using System.Collections.Generic;

namespace galrarix.Library
{
    public class SecurityLdapList
    {
        public List<SecurityLdapItem> items;

        public SecurityLdapList()
        {
            items = new List<SecurityLdapItem>();
        }
    }
}
