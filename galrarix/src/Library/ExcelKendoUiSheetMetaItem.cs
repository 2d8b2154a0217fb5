/*
 * Describes each worksheet tab (name, visibility, tab colours, unlocked row range, frozen panes,
 * active cell, image count) and writes it as JavaScript object-literal text with unquoted keys.
 * The list writes its sheets in order. While doing so it gives each sheet its tab index by
 * position and sums the image counts. It then appends that total after the closing bracket, so its
 * output is a fragment that only parses when spliced into an enclosing object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace galrarix.Library
{
    public class ExcelKendoUiSheetMetaItem
    {
        public string name = "";
        public bool isActive = false;
        public bool isHidden = false;
        /// <summary>
        /// -1 means no index has been assigned yet; ExcelKendoUiSheetMetaList.ToJson overwrites it
        /// with the sheet's position.
        /// </summary>
        public int tabIndex = -1;
        public string tabColorB = "";
        public string tabColorF = "";
        /// <summary>
        /// -1 means there is no unlocked range. ToJson writes -1 unchanged and writes any other
        /// value minus one, so a stored 5 is emitted as 4.
        /// </summary>
        public int unlockedRow1 = -1;
        public int unlockedRow2 = -1;
        public int freezeRow = 0;
        public int freezeCol = 0;
        public string activeCell = "";
        public int actionImageCount = 0;
     

        public ExcelKendoUiSheetMetaItem()
        {
        }

        public ExcelKendoUiSheetMetaItem(string name, bool isActive, bool isHidden, string tabColorB, string tabColorF)
        {
            this.name = name;
            this.isActive = isActive;
            this.isHidden = isHidden;
            this.tabColorB = tabColorB;
            this.tabColorF = tabColorF;
        }


        public string ToJson()
        {
            StringBuilder xstr = new StringBuilder(1000);
            xstr.Append("{");
            xstr.Append("name:\"" + Strings.JSONEncode(name) + "\"");
            xstr.Append(",isActive:" + isActive.ToString().ToLower());
            xstr.Append(",isHidden:" + isHidden.ToString().ToLower());
            xstr.Append(",tabIndex:" + tabIndex.ToString());
            xstr.Append(",tabColorB:\"" + Strings.JSONEncode(tabColorB) + "\"");
            xstr.Append(",tabColorF:\"" + Strings.JSONEncode(tabColorF) + "\"");
            xstr.Append(",activeCell:\"" + Strings.JSONEncode(activeCell) + "\"");
            xstr.Append(",imageActionCount:" + actionImageCount.ToString());
            xstr.Append(",unlockedRow1:" + ((unlockedRow1 == -1) ? "-1" : (unlockedRow1 - 1).ToString())); //we have to decrease by one, there is an off by one error somewhere
            xstr.Append(",unlockedRow2:" + ((unlockedRow2 == -1) ? "-1" : (unlockedRow2 - 1).ToString())); //we have to decrease by one, there is an off by one error somewhere
            // Per-sheet stats always start as zero counts and null times.
            xstr.Append("\n,stats:{querySeconds:0,queryCount:0,timeOverallSeconds:0,timeStart:null,timeEnd:null}\n");
            xstr.Append("}");

            return xstr.ToString();
        }
    }

    public class ExcelKendoUiSheetMetaList
    {
        public List<ExcelKendoUiSheetMetaItem> items = new List<ExcelKendoUiSheetMetaItem>();

        public ExcelKendoUiSheetMetaList()
        {

        }

        public void Add(ExcelKendoUiSheetMetaItem xitem)
        {
            this.items.Add(xitem);
        }


        public string ToJson()
        {
            StringBuilder xstr = new StringBuilder(10000);
            xstr.Append("[\n");
            int totalActionCount = 0;
            int xindex = -1;
            foreach (ExcelKendoUiSheetMetaItem item in items)
            {
                xindex++;
                // The index follows iteration order, so the first sheet gets 0. This changes the
                // stored items as a side effect of serializing.
                item.tabIndex = xindex;
                totalActionCount += item.actionImageCount;
                // The comma goes before an item whose first position in the list is above zero.
                if (items.IndexOf(item) > 0)
                {
                    xstr.Append(",\n");
                }

                xstr.Append(item.ToJson());
            }
            xstr.Append("]\n");

            // The result reads like "[...]\n,imageActionCount:3". It only parses inside an object
            // where the caller's "sheets:" key comes first, and the count then becomes a sibling
            // key of sheets.
            xstr.Append(",imageActionCount:" + totalActionCount.ToString());

            return xstr.ToString();
        }
    }

}
