/*
 * Keeps a list of cache entries that carry a code, three text buffers, a creation time and an
 * expiry time, and supports lookup by ID or code, removal, and cleanup. Each lookup that lands on
 * an expired entry triggers a forced cleanup and then reports a miss. Cleanup works in two stages:
 * it first marks entries as dead wood in Item.deadWood, then removes every marked entry while
 * holding a lock on the list. Once the list holds more than 300 entries, cleanup also drops
 * entries by age and buffer size even if they have not expired. The only shared state is the
 * public items list and the five-second throttle timestamp.
 */
using System;
using System.Collections.Generic;
using galrarix.Types;

namespace galrarix.Schema.Cache
{
    /// <summary>
    ///    Represents the cach items in precompiled view;
    /// </summary>
    public class Item
    {
        #region public members

        /// <summary>
        /// Each instance gets a fresh random Guid, which is the key that FindID and Remove(Guid)
        /// match on.
        /// </summary>
        public Guid ID = Guid.NewGuid();

        public string code = "";
        public string buffer = "";
        public string buffer2 = "";
        public string buffer3 = "";

        public object tag = null;
        /// <summary>
        /// With the parameterless constructor, the expiry time equals the creation time, so any
        /// later lookup treats the entry as already expired.
        /// </summary>
        public DateTime expiresAt = DateTime.Now;
        public DateTime created = DateTime.Now;

        /// <summary>
        /// Set by CleanExpired to mark an entry for removal in its final sweep.
        /// </summary>
        public bool deadWood = false;

        #endregion

        #region constructors

        public Item()
        {

        }

        public Item(string code, string buffer, string buffer2, string buffer3, double expiresSeconds)
        {
            this.code = code;
            this.buffer = buffer;
            this.buffer2 = buffer2;
            this.buffer3 = buffer3;

            // The expiry is measured from the moment of construction. For example, 30 gives an
            // entry that lookups return for 30 seconds; zero or a negative value makes it expired
            // at once.
            expiresAt = DateTime.Now.AddSeconds(expiresSeconds);
        }
        #endregion
    }

    /// <summary>
    /// List as a class with serialization options;
    /// </summary>
    public class List
    {
        #region index operator
        public Item this[int index]
        {
            // Goes straight to the underlying list, so an index outside 0..Count-1 throws instead
            // of returning null.
            get { return items[index]; }
            set { items[index] = value; }
        }
        #endregion

        #region Removes items from the ,ist
        public bool Remove(Item xitem)
        {
            try
            {
                // Returns false when the entry is not in the list; any exception is also turned
                // into false.
                return this.items.Remove(xitem);
            }
            catch
            {
                return false;
            }
        }

        public bool Remove(Guid ID)
        {
            try
            {
                Item xitem;
                // The lookup goes through FindID, which reports an expired entry as a miss after a
                // forced cleanup has already removed it, so this then returns false.
                if (FindID(ID, out xitem))
                {
                    return this.items.Remove(xitem);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion 


        #region public members

        public List<Item> items = new List<Item>();
        /// <summary>
        /// Adding item to the list
        /// </summary>
        /// <param name="xitem"></param>
        public void Add(Item xitem)
        {
            items.Add(xitem);
        }

        /// <summary>
        /// Find Item by ID
        /// </summary>
        /// <param name="xitem"></param>
        /// <param name="ID"></param>
        /// <returns>Bool Indicate sucess - out xitem </returns>
        public bool FindID(Guid ID, out Item xitem)
        {
            try
            {
                // Scans from oldest to newest and stops at the first entry whose ID matches.
                foreach (Item i in items)
                {
                    if (i.ID.Equals(ID))
                    {
                        if (i.expiresAt.CompareTo(DateTime.Now) < 0)
                        {
                            CleanExpired(true);
                            // The loop ends right after the cleanup, so the scan does not go on
                            // over the list that CleanExpired has just changed.
                            break;
                        }

                        xitem = i;
                        return true;
                    }
                }
            }
            catch
            {
            }
            xitem = null;
            return false;
        }

        /// <summary>
        /// Find Item by Code
        /// </summary>
        /// <param name="code"></param>
        /// <returns>Bool Indicate sucess </returns>
        public bool FindCode(string code)
        {
            Item xitem;
            return FindCode(code, out xitem);
        }

        /// <summary>
        /// Find Item by Code
        /// </summary>
        /// <param name="xitem"></param>
        /// <param name="code"></param>
        /// <returns>Bool Indicate sucess - out xitem</returns>
        public bool FindCode(string code, out Item xitem)
        {
            try
            {
                // Large lists get a throttled cleanup before the search; this pass runs at most
                // once every five seconds.
                if (items.Count > 500)
                {
                    CleanExpired(false);
                }
                // Scans from newest to oldest, so when several entries share a code, the most
                // recently added one is found first.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].code.Equals(code))
                    {
                        // An expired match is not returned. Instead a forced cleanup runs and the
                        // method falls through to return null and false.
                        if (items[i].expiresAt.CompareTo(DateTime.Now) < 0)
                        {
                            CleanExpired(true);
                            break;
                        }

                        xitem = items[i];
                        return true;
                    }
                }
            }
            catch
            {
            }
            xitem = null;
            return false;
        }

        #endregion

        /// <summary>
        /// Moves old items to a dead wood, for final removal
        /// </summary>
        DateTime _cleanNextWindow = DateTime.Now.AddSeconds(5);
        /// <summary>
        /// Marks entries as dead wood in three passes (by expiry, by age, by buffer size) and then
        /// removes them all. When forceClean is false, the call is skipped if the last run was less
        /// than five seconds ago.
        /// </summary>
        public void CleanExpired(bool forceClean)
        {
            // An empty list returns at once and leaves the throttle window unchanged.
            if (items.Count == 0)
            {
                return;
            }

            if (forceClean == false)
            {
                if (_cleanNextWindow >= DateTime.Now)
                {
                    return;
                }
            }

            // The window is reset before any work is done, so even a forced run delays the next
            // unforced one by five seconds.
            _cleanNextWindow = DateTime.Now.AddSeconds(5);
            DateTime deedLine = DateTime.Now;

            bool foundDeadWood = false ;
           try
            {


            try
            {
                // General task - check against the expiry time;

                for (int j = items.Count - 1; j >= 0; j--)
                {
                    // Walks backward and compares against one fixed cutoff taken before the loop,
                    // so every entry is judged against the same moment.
                    if (items[j].expiresAt.CompareTo(deedLine) < 0)
                    {
                        lock (items[j])
                        {
                            items[j].deadWood = true;
                            foundDeadWood = true;
                        }
                    }
                }

            }
            catch
            {
            }


            int jbufferTrigger = 100000;
            // Below 301 entries only expiry counts; above that, age and size limits also apply.
            if (items.Count > 300)
            {
                for (int j = items.Count - 1; j >= 0; j--)
                {
                    // An entry created more than three minutes ago is dropped whatever its expiry.
                    // For example, an entry with a one-hour expiry that was created four minutes
                    // ago is marked here.
                    if (items[j].created.AddMinutes(3).CompareTo(DateTime.Now) < 0)
                    {
                        lock (items[j])
                        {
                            items[j].deadWood = true;
                            foundDeadWood = true;
                            // Skips the buffer-size check for an entry that is already marked.
                            continue;
                        }
                    }
                    

                    // A buffer longer than 100000 characters shortens an entry's life to 60
                    // seconds after creation.
                    if (items[j].buffer.Length > jbufferTrigger)
                    {
                        if (items[j].created.AddSeconds(60).CompareTo(DateTime.Now) < 0)
                        {
                            lock (items[j])
                            {
                                items[j].deadWood = true;
                                foundDeadWood = true;
                            }
                        }
                    }
                }
            }


            // When nothing was marked, the removal pass and its list lock are skipped.
            if (!foundDeadWood)
                return;


            // locate deadwood and cuts it off;
            lock (items)
            {
                // Removal runs from the end so that RemoveAt does not shift the indices still to
                // be visited.
                for (int j = items.Count - 1; j >= 0; j--)
                {
                    try
                    {
                        if (items[j].deadWood)
                        {
                            items.RemoveAt(j);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            }
           catch
           {
           }
        }

    }
}
