/*
 * Describes one report line (number, formula, description, filter criteria A to H, styles) and the
 * state used when its rows are expanded. The item can pack its extended criteria D to H into a
 * single tagged string. ProcessReportRowsExpand pairs an item with active and possible flags, a
 * session category id, a command item and a filter index.
 */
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
    public class ProcessReportRowsExpandItem
    {
        public int lineNo = 0;
        public int lineNoOffset = 0;
        public int reverseSign = 0;
        public int disable = 0;
        public string lineName = "";
        public string lineFormula = "";
        public string description = "";
        public string filterCriteriaA = "";
        public string filterCriteriaB = "";
        public string filterCriteriaC = "";
        public string filterCriteriaD = "";
        public string filterCriteriaE = "";
        public string filterCriteriaF = "";
        public string filterCriteriaG = "";
        public string filterCriteriaH = "";
        public string styleDescription = "";
        public string styleAmounts = "";
        public string other = "";

        /// <summary>
        /// Builds one tag for each non-empty criterion, in D, E, F, G, H order; for D="x" and G="y"
        /// it returns "&lt;FcD:x_D/&gt;&lt;FcG:y_G/&gt;". Criteria A to C are never included.
        /// </summary>
        public string FilterCrieriaExtGet()
        {
            // Returning null rather than an empty string keeps the case with no extended criteria
            // apart from any result that holds tags.
            if (filterCriteriaD.Length == 0 &&
                filterCriteriaE.Length == 0 &&
                filterCriteriaF.Length == 0 &&
                filterCriteriaG.Length == 0 &&
                filterCriteriaH.Length == 0)
            {
                return null;
            }

            string z = "";
            if (filterCriteriaD.Length > 0)
            {
                z += "<FcD:" + filterCriteriaD + "_D/>";
            }
            if (filterCriteriaE.Length > 0)
            {
                z += "<FcE:" + filterCriteriaE + "_E/>";
            }
            if (filterCriteriaF.Length > 0)
            {
                z += "<FcF:" + filterCriteriaF + "_F/>";
            }
            if (filterCriteriaG.Length > 0)
            {
                z += "<FcG:" + filterCriteriaG + "_G/>";
            }
            if (filterCriteriaH.Length > 0)
            {
                z += "<FcH:" + filterCriteriaH + "_H/>";
            }
            return z;
        }
    }
    public class ProcessReportRowsExpand
    {
        public bool active = false;
        public bool possible = false;
        public ProcessReportRowsExpandItem item = new ProcessReportRowsExpandItem();
        public int sessionCatId;
        public galrarix.Query.Command.Item subQueryItemWithLookup = null;
        /// <summary>
        /// Starts at -1, a value that no zero-based index can equal.
        /// </summary>
        public int subQueryItemFilterIndex = (-1);
    }
}
