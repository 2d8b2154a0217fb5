/*
 * Carries a user group's query limits into one process, together with counters for the usage so
 * far. The constructor copies the four limits and records the start time only when the group
 * reports an active quota. Otherwise the object keeps active false and every limit at zero. The
 * current counters start at zero and are not changed here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using galrarix.Server;
using galrarix.Server.UserGroup;
using Newtonsoft.Json;
using System.Dynamic;
using System.Data.Sql;
using galrarix.Types;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Eval;
using galrarix.Library;
using static System.Collections.Specialized.BitVector32;

namespace galrarix.Query
{
    public class ProcessQuota
    {
        public bool active = false;
        public int quotaSubQueryMaxNum = 0;
        public int quotaSubQueryMaxSec = 0;
        public int quotaQueryMaxRows = 0;
        public int quotaQueryMaxSec = 0;
        public int currentSubQueryMaxNum = 0;
        /// <summary>
        /// Elapsed usage is counted in milliseconds, while the matching limits hold seconds.
        /// </summary>
        public long currentSubQueryMaxMillSec = 0;
        public int currentQueryMaxRows = 0;
        public long currentQueryMaxMillSec = 0;
        public DateTime startTime;

        public ProcessQuota(galrarix.Server.UserGroup.Item userGroup)
        {
            if (!userGroup.QuotaActive())
            {
                return;
            }
            active = true;
            quotaSubQueryMaxNum = userGroup.quotaSubQueryMaxNum;
            quotaSubQueryMaxSec = userGroup.quotaSubQueryMaxSec;
            quotaQueryMaxRows = userGroup.quotaQueryMaxRows;
            quotaQueryMaxSec = userGroup.quotaQueryMaxSec;
            startTime = DateTime.Now;
        }
    }
}
