/*
 * Caches database driver descriptions in a list searched by platform and provider name. A
 * DriverList stays inactive, and every Find returns false, until the first Add. After that,
 * lookups scan the items in insertion order and return the first match.
 */
using System.Collections.Generic;

namespace galrarix
    {
    public class DriverItem
        {
        public galrarix.Connection.Platform platform;
        public string providerLocation = "";
        public string providerDLL = "";
        public string providerName = "";
        public string providerObjectName = "";

        public DriverItem(galrarix.Connection.Platform platform, string providerName, string providerObjectName, string providerLocation, string providerDLL)
            {
            this.platform = platform;
            this.providerName = providerName;
            this.providerObjectName = providerObjectName;
            this.providerLocation = providerLocation;
            this.providerDLL = providerDLL;
            return;
            }
        } 



    public class DriverList
        {
        public bool active = false;
        public string cacheNamesList = "";

        public List<DriverItem> items = new List<DriverItem>();


        /// <summary>
        /// Provider names are compared case-sensitively and ordinally, so "Foo" and "foo" are
        /// different entries.
        /// </summary>
        public bool Find(galrarix.Connection.Platform platform, string providerName)
            {
            if (active == false) return false;
            for (int c = 0; c < items.Count; c++)
                {
                if (items[c].platform == platform && items[c].providerName.Equals(providerName) == true)
                    {
                    return true;
                    }
                }
            return false;
            }

        /// <summary>
        /// Same search as the overload above, but it also returns the matching item; driveItem is
        /// null on a miss or while the list is inactive.
        /// </summary>
        public bool Find(galrarix.Connection.Platform platform, string providerName, out DriverItem driveItem)
            {
            if (active == false) { driveItem = null; return false; }
            for (int c = 0; c < items.Count; c++)
                {
                if (items[c].platform == platform && items[c].providerName.Equals(providerName) == true)
                    {
                    driveItem = items[c];
                    return true;
                    }
                }
            driveItem = null;
            return false;
            }

        public void Add(DriverItem xitem)
            {
            items.Add(xitem);
            // active follows the count only here, so items put straight into items are not found
            // until some Add call runs.
            active = items.Count > 0;
            }
        }




    }
