/*
 * Tracks background requests as Item records and pools them in a List that many threads use at
 * once. A caller takes an Item from Allocate or hands one to Add, and may run work on it through
 * ThreadStart. The outcome is recorded with StateCompleted or StateError, and FreeID releases the
 * item for reuse. CleanExpired uses expiresAt and created to mark stale items as deadWood, abort
 * their threads and remove them. Appends, Shutdown and the removal pass lock the list, reuse and
 * Remove lock single items, and lookups scan without a lock, repeating the scan when the first
 * pass throws or finds nothing.
 */
using System;
using System.Threading;

namespace galrarix.Schema.Response
{
    public class Item
    {
        public enum Category
        {
            QueryTable,
            QueryAggr,
            QueryBatch,
            Writeback,
            Scheduler,
            Publisher,
            MqTableRefresh,
            ProductImage,
            ProductList
        };
        /// <summary>
        /// Free makes an item reusable by Allocate or Add and exempts it from the expiresAt check
        /// in CleanExpired; every new item starts Allocated.
        /// </summary>
        public enum State
        {
            Free,
            Allocated
        };
        public Guid id = Guid.NewGuid();
        public Item.State state = Item.State.Allocated;
        public Boolean complete;
        public Boolean result;
        /// <summary>
        /// Set by CleanExpired to mark an item for removal later in the same sweep; the state
        /// methods and the reuse paths clear it.
        /// </summary>
        public Boolean deadWood;
        /// <summary>
        /// Starts at construction time, so an item built with the parameterless constructor and
        /// left Allocated already counts as expired at the next sweep.
        /// </summary>
        public DateTime expiresAt = DateTime.Now;
        public Item.Category category;
        public object tag;
        public Thread thread;
        /// <summary>
        /// Feeds the 24-hour age limit in CleanExpired, which applies in any state; Allocate resets
        /// it on reuse.
        /// </summary>
        public DateTime created = DateTime.Now;
        public string errorMessage;
        public Item()
        {
        }

        /// <summary>
        /// A new item gets five minutes before a sweep treats it as expired while it stays
        /// Allocated.
        /// </summary>
        public Item(Guid ID,  Category category)
        {
            id = ID;
            this.category = category;
            expiresAt = System.DateTime.Now.AddMinutes(5);
        }

        /// <summary>
        /// Reuses an existing thread object only if it has not been started yet; a thread that has
        /// already run is replaced with a new one.
        /// </summary>
        public void ThreadStart(ThreadStart Start)
        {
            if (thread == null || (thread.ThreadState & ThreadState.Unstarted) == 0)
            {
                thread = new Thread(Start);
            }
            thread.Name = id.ToString();
            thread.Priority = ThreadPriority.Normal;
            thread.Start();
        }

        /// <summary>
        /// Stores the result in tag and clears a sweep mark that may be pending. It gives the item
        /// three more minutes and sets complete last; result is left unchanged.
        /// </summary>
        public void StateCompleted(object data)
        {
            deadWood = false;
            tag = data;
            expiresAt = System.DateTime.Now.AddMinutes(3);
            complete = true;
        }

        public void StateCompleted(object data, string errorMessage)
        {
            deadWood = false;
            tag = data;
            this.errorMessage = errorMessage;
            expiresAt = System.DateTime.Now.AddMinutes(3);
            complete = true;
        }

        /// <summary>
        /// complete is set on failure too, so complete alone does not separate success from
        /// failure. The item expires two minutes from now, one minute sooner than after a success.
        /// </summary>
        public void StateError(object data, string errorMessage)
        {
            deadWood = false;
            tag = data;
            complete = true;
            expiresAt = System.DateTime.Now.AddMinutes(2);
            this.errorMessage = errorMessage;
        }
    }

    public class List
    {
        /// <summary>
        /// Once the pool holds more than this many items (100 by default), a sweep also removes
        /// every Free item.
        /// </summary>
        public int _cleanUpWhenOver = 100;
        public double _cleanUpNextWindowSec = 60;
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
        /// <summary>
        /// The first unforced sweep can run no earlier than five seconds after the list is built.
        /// </summary>
        DateTime _cleanNextWindow = System.DateTime.Now.AddSeconds(5);

        public List()
        {
        }

        public Item this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        /// <summary>
        /// Locks the item being removed, not the list; any exception is swallowed and reported as
        /// false, the same result as for an absent item.
        /// </summary>
        public Boolean Remove(Item xitem)
        {
            try
            {
                lock (xitem)
                {
                    return items.Remove(xitem);
                }
            }
            catch
            {
                return false;
            }
        }

        public Boolean Remove(Guid ID)
        {
            try
            {
                // Scans from the end and removes only the last item with this id. If this pass
                // throws or finds nothing, the identical pass below runs; false means neither pass
                // removed anything.
                for (int c = items.Count - 1; c >= 0; c--)
                {
                    if (items[c].id.Equals(ID))
                    {
                        lock (items[c])
                        {
                            items.RemoveAt(c);
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            try
            {
                for (int c = items.Count - 1; c >= 0; c--)
                {
                    if (items[c].id.Equals(ID))
                    {
                        lock (items[c])
                        {
                            items.RemoveAt(c);
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Runs an unforced sweep first, then reuses a Free item of the same category, scanning
        /// from the end. A new item is created only when none is found or the scan throws.
        /// </summary>
        public Item Allocate(Guid id, Item.Category category)
        {
            try
            {
                CleanExpired(false);

                for (int c = items.Count - 1; c >= 0; c--)
                {
                    if (items[c].state == Item.State.Free && items[c].category == category)
                    {
                        lock (items[c])
                        {
                            // The Free test is repeated inside the lock because another thread may
                            // take the same item between the unlocked check and the lock.
                            if (items[c].state == Item.State.Free && items[c].category == category)
                            {
                                // A reused item keeps its own id, and the id argument applies only
                                // to a new item, so the returned id can differ from the one passed
                                // in.
                                Item item = items[c];
                                item.state = Item.State.Allocated;
                                item.errorMessage = null;
                                item.deadWood = false;
                                item.complete = false;
                                item.tag = null;
                                item.created = System.DateTime.Now;
                                item.expiresAt = System.DateTime.Now.AddMinutes(3);
                                // A thread still running from the item's last use is aborted
                                // before the item is handed out again; errors from Abort are
                                // ignored.
                                if (item.thread != null && item.thread.ThreadState != ThreadState.Stopped)
                                {
                                    try
                                    {
                                        item.thread.Abort();
                                    }
                                    catch
                                    {
                                    }
                                }
                                return item;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            Item xitem = new Item(id, category);
            lock (items)
            {
                items.Add(xitem);
            }
            return xitem;
        }

        /// <summary>
        /// Puts xitem into the first Free slot found from the end, of any category, after aborting
        /// the old occupant's running thread; with no Free slot it appends under the list lock.
        /// </summary>
        public void Add(Item xitem)
        {
            try
            {
                CleanExpired(false);

                for (int c = items.Count - 1; c >= 0; c--)
                {
                    if (items[c].state == Item.State.Free)
                    {
                        lock (items[c])
                        {
                            if (items[c].state == Item.State.Free)
                            {
                                items[c].deadWood = false;
                                if (items[c].thread != null && items[c].thread.ThreadState != ThreadState.Stopped)
                                {
                                    try
                                    {
                                        items[c].thread.Abort();
                                    }
                                    catch { };
                                }
                                items[c] = xitem;
                                return;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            lock (items)
            {
                items.Add(xitem);
            }
        }




        /// <summary>
        /// Returns the last item with this id, or null. The second pass catches errors per element,
        /// so a list that changes mid-scan does not end the search.
        /// </summary>
        public Item FindID(Guid ID)
        {
            try
            {
                for (int c = items.Count - 1; c >= 0; c--)
                {
                    if (items[c].id.Equals(ID))
                    {
                        return items[c];
                    }
                }
            }
            catch
            {
            }
            try
            {
                for (int c = items.Count - 1; c >= 0; c--)
                {
                    try
                    {
                        if (items[c].id.Equals(ID))
                        {
                            return items[c];
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Only flips state to Free. The thread, tag and expiry stay until Allocate, Add or
        /// CleanExpired deals with the item, and an unknown id does nothing.
        /// </summary>
        public void FreeID(Guid ID)
        {
            try
            {
                for (int c = items.Count - 1; c >= 0; c--)
                {
                    if (items[c].id.Equals(ID))
                    {
                        items[c].state = Schema.Response.Item.State.Free;
                        return;
                    }
                }
            }
            catch
            {
            }
            try
            {
                for (int c = items.Count - 1; c >= 0; c--)
                {
                    try
                    {
                        if (items[c].id.Equals(ID))
                        {
                            items[c].state = Schema.Response.Item.State.Free;
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Under the list lock, aborts each thread that has not stopped, ignoring errors per item,
        /// then swaps in a new empty list.
        /// </summary>
        public void Shutdown()
        {
            try
            {
                lock (items)
                {
                    try
                    {
                        for (int c = items.Count - 1; c >= 0; c--)
                        {
                            try
                            {
                                if (items[c].thread != null)
                                {
                                    if (items[c].thread.ThreadState != ThreadState.Stopped)
                                    {
                                        items[c].thread.Abort();
                                    }
                                }
                            }
                            catch { };
                        }
                    }
                    catch
                    {
                    }
                    items = new System.Collections.Generic.List<Item>();
                }
            }
            catch
            {
                // shutdown issue
            }
        }

        /// <summary>
        /// Works in three steps: mark items that are expired or over 24 hours old, mark all Free
        /// items when the pool is too big, then remove the marked items under the list lock. One
        /// timestamp, teen, serves the whole sweep.
        /// </summary>
        public void CleanExpired(Boolean forceClean)
        {
            // zero overhead for most of the time and wait for periodic threshold
            if (forceClean == false && _cleanNextWindow >= System.DateTime.Now)
            {
                return;
            }
            if (items.Count == 0)
            {
                return;
            }

            // prevent piling into clean code as each item invokes this as we are highly concurrent and mutli-threaded
            _cleanNextWindow = System.DateTime.Now.AddSeconds(_cleanUpNextWindowSec);
            DateTime teen = System.DateTime.Now;
            Boolean needsCleaningUp = false;
            try
            {
                try
                {
                    for (int c = items.Count - 1; c >= 0; c--)
                    {
                        // Only non-Free items are judged by expiresAt. For example, an item
                        // allocated at minute 0 expires at 3; if StateCompleted runs at minute 2
                        // it expires at 5, and a sweep at minute 6 marks it unless it was freed
                        // first.
                        if (items[c].state != Item.State.Free)
                        {
                            if (items[c].expiresAt.CompareTo(teen) < 0)
                            {
                                lock (items[c])
                                {
                                    items[c].deadWood = true;
                                    needsCleaningUp = true;
                                }
                                continue;

                            }
                        }
                        // The age limit also catches Free items; the continue above skips it only
                        // for items already marked.
                        if (items[c].created.AddHours(24).CompareTo(teen) < 0)
                        {
                            lock (items[c])
                            {
                                items[c].deadWood = true;
                                needsCleaningUp = true;
                            }
                        }
                    }
                }
                catch
                {
                }

                // The count is taken before any removal. With 120 items of which 30 are Free, all
                // 30 are marked, not just the 20 above the limit.
                if (this.items.Count > _cleanUpWhenOver)
                {
                    for (int c = items.Count - 1; c >= 0; c--)
                    {
                        if (items[c].deadWood == false)
                        {
                            if (items[c].state == Item.State.Free)
                            {
                                lock (items[c])
                                {
                                    items[c].deadWood = true;
                                    needsCleaningUp = true;
                                }
                            }
                        }
                    }
                }

                if (needsCleaningUp == false)
                {
                    return;
                }
                lock (items)
                {
                    for (int c = items.Count - 1; c >= 0; c--)
                    {
                        try
                        {
                            if (items[c].deadWood)
                            {
                                // Each marked item's thread is aborted before removal, and the
                                // backward loop keeps the remaining indexes valid as RemoveAt
                                // shrinks the list.
                                if (items[c].thread != null && items[c].thread.ThreadState != ThreadState.Stopped)
                                {
                                    try
                                    {
                                        items[c].thread.Abort();
                                    }
                                    catch { };
                                }
                                items.RemoveAt(c);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
