/*
 * Holds cache Items in a list and evicts them lazily. Lookups by code or Guid first call
 * CleanExpired once the list exceeds cleanUpWhenOver, and CleanExpired runs at most once per
 * cleanUpNextWindowSec unless forced. Eviction flags items deadWood and then removes flagged ones
 * from the end under a lock on the items list. With keepAlive set, a lookup renews the found
 * item's expiry and exempts the key being sought from that lookup's cleanup. Without keepAlive,
 * finding an expired item forces a full clean and reports a miss.
 */
namespace galrarix.Schema.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public class List
    {
        /// <summary>
        /// Item count above which FindCode, FindCodeValue and FindID try a cleanup before
        /// searching.
        /// </summary>
        public int cleanUpWhenOver = 500;
        /// <summary>
        /// Above cleanUpFatBarstardCheckWhenOver items, cleanup also evicts by age since creation.
        /// This covers any item older than three minutes, and buffers longer than
        /// cleanUpFatBarstardSize characters once they are older than 60 seconds.
        /// </summary>
        public int cleanUpFatBarstardSize = 100000;
        public int cleanUpFatBarstardCheckWhenOver = 300;
        public bool keepAlive;
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
        /// <summary>
        /// The earliest time a non-forced CleanExpired may run; it starts five seconds after
        /// construction.
        /// </summary>
        private DateTime _cleanNextWindow = DateTime.Now.AddSeconds(5.0);
        public double cleanUpNextWindowSec = 5.0;
        public double cleanUpNextWindowSec2 = 60.0;

        public List()
        {
            this.keepAlive = false;
        }

        public List(bool keepAlive)
        {
            this.keepAlive = keepAlive;
        }

        public List(bool keepAlive, int cleanUpWhenOver)
        {
            this.keepAlive = keepAlive;
            this.cleanUpWhenOver = cleanUpWhenOver;
        }

        /// <summary>
        /// Appends without checking for an existing code or ID. Because lookups scan from the end,
        /// a duplicate key returns the newest item.
        /// </summary>
        public void Add(Item xitem)
        {
            this.items.Add(xitem);
        }

        /// <summary>
        /// These overloads pass null or Guid.Empty for the keep-alive key they lack, which the
        /// four-argument overload treats as no exemption.
        /// </summary>
        public void CleanExpired(bool forceClean)
        {
            this.CleanExpired(forceClean, null, Guid.Empty);
        }

        public void CleanExpired(bool forceClean, string codeKeepAlive)
        {
            this.CleanExpired(forceClean, codeKeepAlive, Guid.Empty);
        }

        public void CleanExpired(bool forceClean, Guid idKeepAlive)
        {
            this.CleanExpired(forceClean, null, idKeepAlive);
        }

        /// <summary>
        /// Runs when forced or when the window has passed, and moves the window forward before any
        /// work, so an exception does not cause an immediate retry. The first loop flags every item
        /// whose expiresAt is in the past. An item matching codeKeepAlive by code or idKeepAlive by
        /// ID is unflagged instead, even if expired, so the entry being looked up survives.
        /// </summary>
        public void CleanExpired(bool forceClean, string codeKeepAlive, Guid idKeepAlive)
        {
            int i;
            if (this.items.Count != 0)
            {
                if (forceClean || (this._cleanNextWindow < DateTime.Now))
                {
                    this._cleanNextWindow = DateTime.Now.AddSeconds(this.cleanUpNextWindowSec);
                    DateTime now = DateTime.Now;
                    bool cleared = false;
                    try
                    {
                        try
                        {
                            for (i = this.items.Count - 1; i >= 0; i--)
                            {
                                if (this.items[i].expiresAt.CompareTo(now) < 0)
                                {
                                    lock (this.items[i])
                                    {
                                        if ((codeKeepAlive != null) && codeKeepAlive.Equals(this.items[i].code))
                                        {
                                            this.items[i].deadWood = false;
                                        }
                                        else if ((idKeepAlive != Guid.Empty) && idKeepAlive.Equals(this.items[i].ID))
                                        {
                                            this.items[i].deadWood = false;
                                        }
                                        else
                                        {
                                            this.items[i].deadWood = true;
                                            cleared = true;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        // This check applies only above cleanUpFatBarstardCheckWhenOver items (300
                        // by default) and ignores expiresAt and KeepAlive. With 400 items, an
                        // entry created 4 minutes ago is flagged, and one created 90 seconds ago
                        // is flagged only if its buffer exceeds 100000 characters. The keep-alive
                        // key is still exempt.
                        if (this.items.Count > this.cleanUpFatBarstardCheckWhenOver)
                        {
                            for (i = this.items.Count - 1; i >= 0; i--)
                            {
                                if (this.items[i].created.AddMinutes(3.0).CompareTo(DateTime.Now) < 0)
                                {
                                    lock (this.items[i])
                                    {
                                        if ((codeKeepAlive != null) && codeKeepAlive.Equals(this.items[i].code))
                                        {
                                            this.items[i].deadWood = false;
                                        }
                                        else if ((idKeepAlive != Guid.Empty) && idKeepAlive.Equals(this.items[i].ID))
                                        {
                                            this.items[i].deadWood = false;
                                        }
                                        else
                                        {
                                            this.items[i].deadWood = true;
                                            cleared = true;
                                        }
                                    }
                                    // An item already handled by the three-minute rule skips the
                                    // size check.
                                    continue;
                                }
                                if ((this.items[i].buffer.Length > this.cleanUpFatBarstardSize) && (this.items[i].created.AddSeconds(60.0).CompareTo(DateTime.Now) < 0))
                                {
                                    lock (this.items[i])
                                    {
                                        if ((codeKeepAlive != null) && codeKeepAlive.Equals(this.items[i].code))
                                        {
                                            this.items[i].deadWood = false;
                                        }
                                        else if ((idKeepAlive != Guid.Empty) && idKeepAlive.Equals(this.items[i].ID))
                                        {
                                            this.items[i].deadWood = false;
                                        }
                                        else
                                        {
                                            this.items[i].deadWood = true;
                                            cleared = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Removal runs only if this call flagged something. Walking from the end
                        // keeps the indices of items not yet visited stable.
                        if (cleared)
                        {
                            lock (this.items)
                            {
                                for (i = this.items.Count - 1; i >= 0; i--)
                                {
                                    try
                                    {
                                        if (this.items[i].deadWood)
                                        {
                                            this.items.RemoveAt(i);
                                        }
                                    }
                                    catch { }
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

        public bool FindCode(string code)
        {
            Item xitem;
            return this.FindCode(code, out xitem);
        }

        /// <summary>
        /// Searches from the newest item back for an exact, case-sensitive code match. With
        /// keepAlive, the match has its expiry renewed and is returned even if it had expired.
        /// Without keepAlive, an expired match forces CleanExpired(true), which removes it, and the
        /// method returns false with xitem null; an unexpired match is returned unchanged.
        /// Exceptions are swallowed and reported as a miss.
        /// </summary>
        public bool FindCode(string code, out Item xitem)
        {

            try
            {
                // With the default threshold of 500, the 501st item makes every lookup attempt a
                // cleanup, though CleanExpired still waits for its window.
                if (this.items.Count > this.cleanUpWhenOver)
                {
                    if (keepAlive)
                        this.CleanExpired(false, code);
                    else
                        CleanExpired(false);
                }

                for (int i = this.items.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        if (this.items[i].code.Equals(code))
                        {
                            if (keepAlive)
                            {
                                this.items[i].KeepAlive();
                            }
                            else
                            {
                                if (items[i].expiresAt.CompareTo(System.DateTime.Now) < 0)
                                {
                                    this.CleanExpired(true);
                                    break;
                                }
                            }
                            xitem = this.items[i];
                            return true;
                        }
                    }
                    catch { }
                }
            }
            catch
            {
            }
            xitem = null;
            return false;
        }

        /// <summary>
        /// Uses the same search and expiry handling as FindCode, but returns the match's first
        /// buffer. It returns null on a miss, on an expired match without keepAlive, or on an
        /// exception, while a found buffer may be empty, so null and empty mean different things.
        /// </summary>
        public string FindCodeValue(string code)
        {
            try
            {
                if (this.items.Count > this.cleanUpWhenOver)
                {
                    if (keepAlive)
                        this.CleanExpired(false, code);
                    else
                        CleanExpired(false);
                }

                for (int i = this.items.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        if (this.items[i].code.Equals(code))
                        {
                            if (keepAlive)
                            {
                                this.items[i].KeepAlive();
                            }
                            else
                            {
                                if (items[i].expiresAt.CompareTo(System.DateTime.Now) < 0)
                                {
                                    this.CleanExpired(true);
                                    break;
                                }
                            }
                            return this.items[i].buffer;
                        }
                    }
                    catch { }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same as FindCode but keyed by Guid. With keepAlive, the sought ID is exempt from the
        /// cleanup that precedes the search.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
        {

            try
            {
                if (this.items.Count > this.cleanUpWhenOver)
                {
                    if (keepAlive)
                        this.CleanExpired(false, ID);
                    else
                        CleanExpired(false);
                }

                for (int i = this.items.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        if (this.items[i].ID.Equals(ID))
                        {
                            if (keepAlive)
                            {
                                this.items[i].KeepAlive();
                            }
                            else
                            {
                                if (items[i].expiresAt.CompareTo(System.DateTime.Now) < 0)
                                {
                                    this.CleanExpired(true);
                                    break;
                                }
                            }
                            xitem = this.items[i];
                            return true;
                        }
                    }
                    catch { }
                }
            }
            catch
            {
            }


            xitem = null;
            return false;
        }

        /// <summary>
        /// Positional access applies no expiry check or keep-alive, so an expired item not yet
        /// cleaned is returned as it is.
        /// </summary>
        public Item this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                this.items[index] = value;
            }
        }

        public bool Remove(Item xitem)
        {
            try
            {
                return this.items.Remove(xitem);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Goes through FindID, so its cleanup and expiry rules apply first. Without keepAlive, an
        /// expired item is removed by that search, and this method still returns false.
        /// </summary>
        public bool Remove(Guid ID)
        {
            try
            {
                Item xitem;
                if (this.FindID(ID, out xitem))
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

        /// <summary>
        /// Removes only the newest item with that code, after the same cleanup FindCode performs;
        /// older duplicates stay.
        /// </summary>
        public bool Remove(string code)
        {
            try
            {
                Item xitem;
                if (this.FindCode(code, out xitem))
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
    }
}
