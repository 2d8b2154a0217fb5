/*
 * Keeps a process-wide registry of script engines keyed by id, each with an optional expiry time.
 * Add first runs ExpiryCheck, then reuses the entry with the same id, or else the first entry
 * marked deadWood, and only appends when neither exists. Kill and Kill(id) mark entries and call
 * their Kill, but only KillAll and ExpiryCheck take entries out of the list. Every pass over the
 * list holds a lock on the list object itself, so other code that touches items should lock it
 * too.
 */
using Jint;
using galrarix.Library;
using System;
using System.Collections.Generic;

namespace galrarix.Library.JintExtend
{
    public class ManagementPool
    {
        /// <summary>
        /// Shared by all callers; entries marked deadWood stay in place until ExpiryCheck or
        /// KillAll removes them.
        /// </summary>
        public static List<ManagementPoolItem> items = new List<ManagementPoolItem>();

        public static void KillAll()
        {
            lock (items)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].Kill();
                }
                items.Clear();
            }
        }
        /// <summary>
        /// A null or empty id does nothing. With startsWithMatch, "job" also hits "job1" and
        /// "jobA", and every matching entry is killed, not only the first.
        /// </summary>
        public static void Kill(string id, bool startsWithMatch = false)
        {
            if (id == null || id.Length == 0) return;
            lock (items)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    ManagementPoolItem item = items[i];
                    if (item.id.Equals(id) || (startsWithMatch && item.id.StartsWith(id)))
                    {
                        // Marked first so the next ExpiryCheck removes the entry, or Add can reuse
                        // its slot.
                        item.deadWood = true;
                        item.Kill();
                    }
                }
            }
        }
        public static void ExpiryCheck()
        {
            try
            {
                // Stays false when nothing is expired or dead, which lets the removal pass be
                // skipped.
                bool killCheck = false;
                lock (items)
                {
                    DateTime dt = DateTime.Now;
                    for (int i = 0; i < items.Count; i++)
                    {
                        ManagementPoolItem item = items[i];
                        if (item.deadWood)
                        {
                            killCheck = true;
                        }
                        else if (item.canExpire && item.timeExpires.CompareTo(dt) < 0)
                        {
                            // An entry added with 30 seconds is caught once DateTime.Now passes
                            // its start time plus 30 seconds; it is marked here and killed below
                            // in the same call.
                            killCheck = true;
                            item.deadWood = true;
                        }
                    }
                    if (!killCheck) return;
                    // Walks backwards so RemoveAt does not shift an unvisited entry into the slot
                    // just checked.
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        ManagementPoolItem item = items[i];
                        if (item.deadWood)
                        {
                            item.Kill();
                            items.RemoveAt(i);
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// A seconds value of zero or less means the engine never expires. The new item is built
        /// before locking but is only stored when no existing slot is reused.
        /// </summary>
        public static void Add(string id, Jint.Engine jsEngine, int seconds = 0)
        {
            ExpiryCheck();

            ManagementPoolItem item = new ManagementPoolItem(id, jsEngine, seconds);
            lock (items)
            {
                if (id != null && id.Length > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        ManagementPoolItem pi = items[i];
                        if (pi.id != null && pi.id.Length > 0 && pi.id.Equals(id))
                        {
                            // A live engine already under this id is killed before its slot takes
                            // the new engine, so one id never holds two running engines.
                            if (!pi.deadWood) pi.Kill();
                            pi.deadWood = false;
                            pi.jsEngine = jsEngine;
                            if (seconds > 0)
                            {
                                pi.canExpire = true;
                                pi.timeExpires = DateTime.Now.AddSeconds(seconds);
                            }
                            else
                            {
                                pi.canExpire = false;
                            }
                            return;
                        }
                    }
                }
                // Reached when id is empty or unmatched; a null id is stored as "".
                for (int i = 0; i < items.Count; i++)
                {
                    ManagementPoolItem pi = items[i];
                    if (pi.deadWood)
                    {
                        pi.id = id ?? "";
                        pi.deadWood = false;
                        pi.jsEngine = jsEngine;

                        if (seconds > 0)
                        {
                            pi.canExpire = true;
                            pi.timeExpires = DateTime.Now.AddSeconds(seconds);
                        }
                        else
                        {
                            pi.canExpire = false;
                        }

                        return;
                    }
                }
                items.Add(item);
            }
        }
    }
}
