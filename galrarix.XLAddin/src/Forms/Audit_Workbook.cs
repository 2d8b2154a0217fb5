/*
 * Collects audit data from one workbook held by WorkbookStats. Formulas, custom properties and
 * macro buttons become mdAuditorRange lists that can be grouped into tree categories, alongside
 * links, visible sheet names and stored queries. Every method reads the workbook afresh on each
 * call, and nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Linq;
using galrarix;
using galrarix.Query.Command;
using galrarix.XLAddin;

namespace galrarix.XLAddin.Forms
{
    public class QueryInfo
    {
        /// <summary>
        /// Defaults are empty strings and a new Item, so a query whose stored text cannot be read
        /// still has non-null fields.
        /// </summary>
        public QueryInfo()
        {
            this.Command = new Item();
            this.Name = "";
            this.QueryBuffer = "";
        }
        public string Name { get; set; }
        public string QueryBuffer { get; set; }
        public Item Command { get; set; }

    }

    public class WorkbookStats
    {

        private Workbook _wbk;
        public WorkbookStats(Workbook wbk)
        {
            _wbk = wbk;
        }


        public List<string> ExcelLinks()
        {
            List<string> _links = new List<string>();
            // When no links are reported, an empty list is returned rather than null.
            var ExcelLinks = _wbk.ExcelLinks;
            if (ExcelLinks != null)
            {
                foreach (var l in ExcelLinks)
                {
                    _links.Add(l.ToString());
                }
            }
            return _links;
        }

        internal List<mdAuditorRange> AllFormulas()
        {
            List<mdAuditorRange> formulaList = new List<mdAuditorRange>();
            Dictionary<string, MethodInfo> formulae = QueryHelper.GetSLFormulas();
            foreach (Worksheet ws in _wbk.Worksheets)
            {
                Range range;
                try
                {
                    // Any failure, for example a sheet with no formula cells, is treated as having
                    // no formulas, and the sheet is skipped.
                    range = ws.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                }
                catch (Exception)
                {

                    range = null;
                }
                if (range != null)
                {
                    foreach (object rng in range)
                    {
                        Range rEx = new Range(rng);
                        string formulaString = rEx.Formula.ToString();
                        // Takes the first registered formula key found anywhere in the cell's
                        // formula text. When keys overlap, enumeration order decides the match.
                        MethodInfo mfi = formulae.Where(o => formulaString.Contains(o.Key)).Select(o => o.Value).FirstOrDefault();
                        if (mfi == null)
                        {
                            // Unmatched cells are kept without a Method. They appear under Range
                            // but not under the Formula category, which requires a Method.
                            formulaList.Add(new mdAuditorRange { Range = rEx, WorksheetName = rEx.Parent.Name, formulaString = formulaString });
                            continue;
                        }
                        formulaList.Add(new mdAuditorRange { Range = rEx, WorksheetName = rEx.Parent.Name, Method = mfi, formulaString = formulaString });
                    }
                }
            }
            return formulaList;
        }


        internal List<mdAuditorRange> AllProperties()
        {
            List<mdAuditorRange> propertyList = new List<mdAuditorRange>();
            foreach (Worksheet ws in _wbk.Worksheets)
            {
                // The sheet named mdStorage is left out of the property list.
                if (ws.Name == "mdStorage") continue;
                foreach (var o in ws.GetCustomProperties())
                {
                    propertyList.Add(new mdAuditorRange {WorksheetName = ws.Name, Property = new CustomProperty { key = o.Key, value = o.Value, worksheet = ws} });
                }
            }
           
            return propertyList;
        }


        internal List<mdAuditorRange> AllButtons()
        {
            List<mdAuditorRange> writeSheetList = new List<mdAuditorRange>();
            foreach (Worksheet ws in _wbk.Worksheets)
            {
                foreach (Shape shp in ws.Shapes())
                {
                    // A shape counts as a button only if its OnAction text equals a registered
                    // macro button's method.
                    MyRibbon.ButtonInfo btn = MyRibbon._MacroButtons.Where(o => o.Method == shp.OnAction).FirstOrDefault();
                    if (btn != null)
                    {
                        // Range is set to A1 so the button's sheet has a ranged item. That lets
                        // the sheet get recalc and attribute entries, and lets selection activate
                        // the sheet.
                        writeSheetList.Add(new mdAuditorRange { WorksheetName = ws.Name, WritebackName = shp.Name, Method = btn.MethodInfo, Shape = shp , ButtonType = btn.ButtonDetails.ButtonType.ToString(),Range = ws.Range("A1") });                        
                    }
                }
            }
            return writeSheetList;
        }


        public List<string> WorkSheetNames()
        {
            List<string> wsNames = new List<string>();
            // Only sheets whose Visible value is -1, the fully visible state, are listed.
            foreach (string wsName in _wbk.Worksheets.Where(o => o.Visible == -1).Select(o => o.Name))
            {
                wsNames.Add(wsName);
            }
            return wsNames;
        }


        public List<QueryInfo> GetAllQueries()
        {

            List<QueryInfo> list = new List<QueryInfo>();
            var storageNames = _wbk.Storage.GetAllStorageNames(StorageType.QueryCommand).Select(o => o.Key).ToList();
            foreach (string storageName in storageNames)
            {
                QueryInfo qInfo = new QueryInfo();
                qInfo.Name = storageName;
                string buffer = "";
                // If the stored text cannot be read, the entry keeps its name and default command.
                if (_wbk.Storage.TryGetValue(storageName, StorageType.QueryCommand, out buffer))
                {
                    qInfo.QueryBuffer = buffer;
                    // The deserialized command replaces the default Item.
                    qInfo.Command = qInfo.Command.SerializeStringRead(buffer);
                }

                list.Add(qInfo);
            }

            return list;
        }

        public List<KeyValuePair<string, StorageType>> AllStorageItems
        {
            get
            {
                // Re-queried on every get; includes every storage type.
                return _wbk.Storage.GetAllStorageNames(StorageType.All);
            }
        }

        internal List<mdAuditorRange> AllWorkbookFormula()
        {
            return QueryHelper.GetAllWorkbookFormula(_wbk);
        }
    }
}
