/*
 * Caches entries keyed by a string id, each holding a text buffer and/or a byte array, with a
 * recorded size and last-access time. Add first runs a throttled cleanup, then replaces an entry
 * with the same id (case-insensitive) if one is found among the last 50, and appends otherwise.
 * Find also refreshes the found entry's last-access time so that CleanUp keeps it. CleanUp runs at
 * most once every three minutes. It marks idle entries and large idle entries as dead wood, with
 * cutoffs that tighten as the list grows, and then removes the marked entries under lockThis.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Schema.Cache
{
    /// <summary>
    /// xUrlRegisterItem
    /// </summary>
    public class UrlRegisterItem
    {
        #region constructors

        public UrlRegisterItem(string id, bool deadWood, bool bufferIsUrl)
            : base()
        {
            this.id = id;
            this.lastAccessed = DateTime.Now;
            this.deadWood = deadWood;
            this.bufferIsUrl = bufferIsUrl;
        }

        /// <summary>
        /// Sets size to the larger of the text length and the byte-array length. For example, a
        /// 10-character buffer with 25 bytes gives a size of 25; null or empty inputs contribute
        /// nothing.
        /// </summary>
        public UrlRegisterItem(string id, string buffer, byte[] bufBinary, bool deadWood, bool bufferIsUrl)
            : base()
        {
            this.id = id;
            this.buffer = buffer;
            this.bufBinary = bufBinary;
            this.lastAccessed = DateTime.Now;
            this.deadWood = deadWood;
            this.bufferIsUrl = bufferIsUrl;

            if (buffer != null && buffer.Length > 0)
            {
                this.size = buffer.Length;
            }
            if (bufBinary != null)
            {
                if (size < bufBinary.Length)
                {
                    size = bufBinary.Length;
                }
            }
        }

        /// <summary>
        /// Recomputes size with the same rule as the constructor. When both buffers are empty or
        /// null, the previous size is kept rather than reset to zero.
        /// </summary>
        public void SetSize()
        {
            if (buffer != null && buffer.Length>0)
            { 
                this.size = buffer.Length;
            }
            if (bufBinary != null)
            {
                if (size < bufBinary.Length)
                {
                    size = bufBinary.Length;
                }
            }
        }
        #endregion

        #region public members

        public string id = "";
        public string buffer = "";
        public byte[] bufBinary;
        /// <summary>
        /// Defaults to true, but both constructors overwrite it with the value passed in.
        /// </summary>
        public bool deadWood = true;
        public DateTime lastAccessed;
        /// <summary>
        /// Records the size of the buffer - to consider.
        /// </summary>
        public int size = 0;
        public bool bufferIsUrl = false;
        #endregion
    }

    public class UrlRegisterList
    {
        #region members
        public DateTime startTime = DateTime.Now;
        private object lockThis = new object();
        /// <summary>
        /// Set at construction, so the first CleanUp that actually runs comes no earlier than three
        /// minutes after the list is created.
        /// </summary>
        DateTime _lastCleanUpDateTime = DateTime.Now;

        #endregion

        #region constructors

        public UrlRegisterList()
        {
        }
        #endregion

        #region public members

        public List<UrlRegisterItem> items = new List<UrlRegisterItem>();

        #endregion

        /// <summary>
        /// Adds the item into the List
        /// </summary>
        /// <param name="xitem"></param>
        public void Add(UrlRegisterItem xitem)
        {
            // first - remove from list the obsolated stuff - 
            if (items.Count > 0)
            {
                // Runs before the duplicate check, so an entry that has gone stale cannot be the
                // one that gets replaced.
                CleanUp();

                // Find Id - remove it;  
                // dirty check - only the last 50 entries are checked for
                try
                {
                    // Only the newest 50 entries are checked. For example, with 120 entries
                    // indices 119 down to 70 are compared, so a matching id further back leads to
                    // a second entry instead of a replacement.
                    int start = items.Count - 50;
                    if (start < 0)
                    {
                        start = 0;
                    }

                    for (int i = items.Count - 1; i >= start; i--)
                    {
                        if (items[i].id.Equals(xitem.id, StringComparison.OrdinalIgnoreCase))
                        {
                            // The replacement takes the old entry's position, which keeps its
                            // place in the newest-first search order.
                            items[i] = xitem;
                            return;
                        }
                    }
                }
                catch
                {
                }
            }
            lock (lockThis)
            {
                items.Add(xitem);
            }
        }

        public void CleanUp()
        {
            try
            {
                // The default cutoffs drop entries idle for two hours, or large entries idle for
                // 15 minutes.
                DateTime defaultCleanupTime = DateTime.Now.AddHours(-2);
                DateTime defaultCleanUpBufferTime = DateTime.Now.AddMinutes(-15);
                if (items.Count == 0)
                {
                    return;
                }

                // Returns when the last run was less than three minutes ago; the timestamp is
                // updated only when a run goes ahead.
                if (_lastCleanUpDateTime > DateTime.Now.AddMinutes(-3))
                    return;
                _lastCleanUpDateTime = DateTime.Now;

                // Each larger count also passes the earlier checks, so the last matching block
                // wins. For example, 6000 entries give cutoffs of 30 minutes for all entries and 5
                // minutes for large ones.
                if (items.Count > 500)
                {
                    defaultCleanUpBufferTime = DateTime.Now.AddMinutes(-10);
                }
                if (items.Count > 1000)
                {
                    defaultCleanupTime = DateTime.Now.AddHours(-1);
                    defaultCleanUpBufferTime = DateTime.Now.AddMinutes(-10);
                }

                if (items.Count > 5000)
                {
                    defaultCleanupTime = DateTime.Now.AddMinutes(-30);
                    defaultCleanUpBufferTime = DateTime.Now.AddMinutes(-5);
                }

                if (items.Count > 10000)
                {
                    defaultCleanupTime = DateTime.Now.AddMinutes(-10);
                    defaultCleanUpBufferTime = DateTime.Now.AddMinutes(-3);
                }

                bool foundDeadWood = false;
                int jbufferTrigger = 100000;
                // An exception in this loop ends the marking early, but entries already marked are
                // still removed below.
                try
                {
                    // General task - check against the lastAccessed time;

                    for (int j = 0; j < items.Count; j++)
                    {
                        if (items[j].lastAccessed < defaultCleanupTime)
                        {
                            items[j].deadWood = true;
                            foundDeadWood = true;
                            continue;
                        }

                        // An entry counts as large when its text buffer or its recorded size
                        // exceeds 100000, so large binary-only entries are caught through size.
                        if (items[j].buffer.Length > jbufferTrigger || items[j].size > jbufferTrigger)
                        {
                            if (items[j].lastAccessed < defaultCleanUpBufferTime)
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

                if (!foundDeadWood)
                    return;


                // locate deadwood and cuts it off;
                lock (lockThis)
                {
                    // Walks backward under the same lock that Add and Remove use, so appends and
                    // removals do not overlap with this sweep.
                    for (int j = items.Count - 1; j >= 0; j--)
                    {
                        if (items[j].deadWood)
                        {
                            try
                            {
                                items.RemoveAt(j);

                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

/// <summary>
/// Removes the tq entry from the list;
/// </summary>
/// <param name="xitem"></param>
public void Remove(UrlRegisterItem xitem)
{
    try
    {
        lock (lockThis)
        {
            // Matches the given instance itself, since the item type does not override Equals; a
            // miss or an exception is silently ignored.
            items.Remove(xitem);
        }

    }
    catch
    {
    }
}

/// <summary>
/// Finds siessionItem using the session id
/// </summary>
/// <param name="id"></param>
/// <param name="sessionItem"></param>
/// <returns></returns>
public bool Find(string id, out UrlRegisterItem sessionItem)
{
    sessionItem = null;
    // An empty id returns false without searching.
    if (id.Length == 0)
    {
        return false;
    }
    try
    {
        // Searches newest first with a case-insensitive ordinal match, the same comparison Add
        // uses.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            if (items[i].id.Equals(id, StringComparison.OrdinalIgnoreCase))
            {
                sessionItem = items[i];
                // Refreshing deadWood and lastAccessed before the cleanup below keeps the found
                // entry out of that cleanup's idle cutoffs.
                sessionItem.deadWood = false;
                sessionItem.lastAccessed = DateTime.Now;
                // Lists over 300 entries get a throttled cleanup on every lookup, whether it hits
                // or misses.
                if (items.Count > 300)
                {
                    CleanUp();
                }
                return true;
            }
        }
        if (items.Count > 300)
        {
            CleanUp();
        }
        return false;
    }
    catch
    {
        try
        {
            // If the first search throws, this retry scans from oldest to newest under lockThis,
            // using the default case-sensitive string comparison.
            lock (lockThis)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].id.Equals(id))
                    {
                        sessionItem = items[i];
                        sessionItem.deadWood = false;
                        sessionItem.lastAccessed = DateTime.Now;
                        return true;
                    }
                }
                return false;
            }
        }
        catch
        {
            return false;
        }
    }
}
  }
}
