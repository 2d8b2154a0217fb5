/*
 * Tracks the timers scripts create with setTimeout and setInterval. Entries are not removed
 * directly: Remove, Close, CloseAll and clearTimeout mark them deadWood, and CleanUp stops and
 * drops every marked entry. All list changes lock the list object.
 */
using System.Collections.Generic;

namespace galrarix.Library.JintExtend
{
    public class TimerInstanceItem
    {
        public bool deadWood = false;
        public System.Timers.Timer timer;
        /// <summary>
        /// interval is in milliseconds; the timer stays stopped until the caller sets Enabled.
        /// </summary>
        public TimerInstanceItem(double interval)
        {
            this.timer = new System.Timers.Timer(interval);
        }
    }
    public class TimerInstanceList
    {
        public List<TimerInstanceItem> items = new List<TimerInstanceItem>();

        /// <summary>
        /// CleanUp runs first so dead entries are dropped before the new one is stored; i always
        /// ends up appended at the end.
        /// </summary>
        public void Add(TimerInstanceItem i)
        {
            CleanUp();
            lock (items)
            {
                try
                {
                    for (int c = 0; c < items.Count; c++)
                    {
                        if (items[c].deadWood)
                        {
                            items[c] = i;
                        }
                    }
                }
                catch { }

                items.Add(i);
            }
        }
        /// <summary>
        /// Only marks the entry; the timer keeps running until the next CleanUp stops it.
        /// </summary>
        public void Remove(TimerInstanceItem i)
        {
            i.deadWood = true;
        }

        public void CloseAll()
        {
            try
            {
                lock (items)
                {
                    for (int c = 0; c < items.Count; c++)
                    {
                        TimerInstanceItem item = items[c];
                        item.deadWood = true;
                        item.timer.Stop();
                        item.timer.Enabled = false;
                    }
                }
            }
            catch { }
            CleanUp();
        }
        public void Close(TimerInstanceItem i)
        {
            try
            {
                i.deadWood = true;
                try
                {
                    i.timer.Stop();
                    i.timer.Enabled = false;
                }
                catch { }
            }
            catch { }
            CleanUp();
        }
        /// <summary>
        /// Backwards iteration keeps RemoveAt from skipping the entry after each one removed; stop
        /// errors are swallowed so a failing timer is still removed.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                lock (items)
                {
                    /// cleanup any deadWood items and delete;
                    for (int c = items.Count - 1; c >= 0; c--)
                    {
                        if (items[c].deadWood)
                        {
                            try
                            {
                                items[c].timer.Stop();
                                items[c].timer.Enabled = false;
                            }
                            catch { }
                            items.RemoveAt(c);
                        }
                    }
                }
            }
            catch { }
        }
    }
}
