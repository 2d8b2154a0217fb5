using System;
using System.Collections.Generic;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Register of pending query tables, with at most one entry per Key. Changed is raised after a
    /// change so listeners such as the dialog can redraw.
    /// </summary>
    internal class QueryTables : List<QueryTable>
    {
        private Object myLock = new Object();

        public event EventHandler Changed;

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        public QueryTables()
            : base()
        { }
        
        // add query table to list but first check if it already 
        // exists and update it if so
        internal void Add(QueryTable qt)
        {
            // All failures are swallowed here, including any thrown by Changed handlers.
            try
            {
                // A duplicate Key keeps the existing entry and its position, and only copies the
                // new settings into it.
                Boolean found = this.Exists(delegate(QueryTable o) { return o.Key == qt.Key; });
                if (!found)
                {
                    base.Add(qt);
                }
                else
                {
                    QueryTable itemqt = this.Find(delegate(QueryTable o) { return o.Key == qt.Key; });
                    if (itemqt != null)
                    {
                        // An entry that is refreshing is left alone. This returns before Changed
                        // is raised.
                        if ( itemqt.Refreshing) return;// we don't want to reset a query table while it's refreshing itself
                       itemqt.Clone(qt);
                    }
                }
                OnChanged(EventArgs.Empty);
            }
            catch
            {
            }

        }
        /// <summary>
        /// An unknown key does nothing and raises no event.
        /// </summary>
        public void Remove(string key)
        {
            try
            {
                QueryTable itemqt = this.Find(delegate(QueryTable o) { return o.Key == key; });
                if (itemqt != null)
                {
                    base.Remove(itemqt);
                    OnChanged(EventArgs.Empty);
                }
            }
            catch
            {
            }
        }
        public new void Clear()
        {
            lock (myLock)
            {
                base.Clear();
                OnChanged(EventArgs.Empty);
            }
        }
        // refresh querytables
        public void RefreshQueryTables(Worksheet wks)
        {
            try
            {
                // An empty register returns without raising Changed.
                if (Count == 0) return;
                try
                {
                    List<QueryTable> qt_list = new List<QueryTable>();
                    foreach (QueryTable item in this)
                    {
                        // A null sheet refreshes every entry.
                        if (wks != null)
                        {
                            try
                            {
                                // Entries from another sheet or workbook are kept for later. So
                                // are this sheet's delayed entries until the delayed cells have
                                // been processed.
                                if (wks.GUID != item.Caller.Parent.GUID || wks.Parent.GUID != item.Caller.Parent.Parent.GUID)
                                {
                                    qt_list.Add(item);// add to collection 
                                    continue; // skip as it's not related to our request
                                }
                                else
                                {
                                    // we will only process activesheet i.e. wks if we are refresh pivots and charts
                                    if ( item._DelayedExtract && ! Functions.ProcessedDelayedLoadCells   ) // we need it refreshed at the delprocess stage
                                    {
                                        qt_list.Add(item);// add to collection 
                                        continue; // skip as it's not related to our request
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // in the event some one set and unset the evaluation mode rapidly object may not exist cater for this
                                continue;
                            }
                        }
                        // then refresh
                        item.Refresh();
                    }
                    // An entry whose caller could not be read was neither kept nor refreshed, so
                    // this drops it. Clear raises Changed on the empty list, and AddRange raises
                    // nothing, hence the second event.
                    Clear();
                    // readd any query that should not be processed at this point
                    AddRange(qt_list);
                    if (qt_list.Count > 0) OnChanged(EventArgs.Empty); // tell the switch caller we are done
                    return;
                }
                catch (Exception)
                {
                    throw;

                }
            }
            catch
            {
            }

        }
    }
}
