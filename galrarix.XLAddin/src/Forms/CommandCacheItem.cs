/*
 * Holds one query command with its last results and reruns the query with a growing back-off.
 * refresh does nothing until RefreshAfter passes and then executes the query. A changed row count
 * stores the new results, resets the wait to one second and raises DataChanged; an unchanged count
 * doubles the wait.
 */
using System;

namespace galrarix.XLAddin.Forms
{
    public class CommandCacheItem
    {
        public CommandCacheItem(string Key, galrarix.Query.Command.Item cmd)
        {
            Command = cmd;
            key = Key;
        }

        public event EventHandler DataChanged;

        public string key { get; set; }

        public DateTime RefreshAfter { get; set; }

        public galrarix.Query.Command.Item Command { get; set; }

        public galrarix.Query.Data.Results results { get; set; }

        private int increment = 1;

        private void RaiseDataChangedEvent()
        {
            if (DataChanged == null)
            {
                return;
            }

            DataChanged(this, new EventArgs());
        }

        /// <summary>
        /// With equal counts the waits go 2, 4, 8 seconds. A failed execution returns without
        /// moving RefreshAfter, so the next call retries. Only the row count is compared.
        /// </summary>
        public void refresh()
        {
            galrarix.Query.Data.Results rs;
            if (!(DateTime.Now > RefreshAfter))
            {
                return;
            }

            if (!StaticCore.Gateway(true).query.Execute(StaticCore.UserSessionID, Command, out rs))
            {
                return;
            }

            if (results == null || results.row.items.Count != rs.row.items.Count)
            {
                results = rs;
                increment = 1;
                RaiseDataChangedEvent();
            }
            else
            {
                increment = increment * 2;
            }

            RefreshAfter = System.DateTime.Now.AddSeconds(increment);
        }
    }
}
