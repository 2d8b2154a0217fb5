using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace galrarix.Query.Command.Objects
{
    // For output list post processing, e.g. expressions detection and sub query check
    public class OutputListDetails
    {
        public bool evalExpressionPresent = false;
        public int evelExpressionFeedsSubQuery;
        public string evelExpressionFeedsSubQueryExclude = "";
        public bool drillLinkPresent = false;
        public bool subQueryPresent = false;
        public bool rankPresent = false;
    }

    // For detectioon of expressions in the output list
    public class ExpressionDetails
    {
        public int errorCount = 0;
        public bool successfulExecute = false;
        public string resolvedBuffer = "";
        public string errorMessage = "";
    }

    public class DrillLinkDetailsOutputDriversItem
    {
        public int filterIndex;
        public int outputIndex;
        public int columnIndex;
        public string filtervalue;
    }

    public class DrillLinkDetails
    {
        public string userHash = "";
        public string filterValues = "";
        public string filterTitle = "";
        public string queryHash = "";
        private List<DrillLinkDetailsOutputDriversItem> outputDrivers = new List<DrillLinkDetailsOutputDriversItem>();
        public galrarix.Engine.Library.Url url;
        public Item seedQueryItem;
        public string queryHashFileName
        {
            get
            {
                // The file name depends only on the query hash, so identical queries share one
                // cached file.
                return galrarix.Core.environment.directory.serviceResources + "Query_" + queryHash + ".xml";
            }
        }

        public DrillLinkDetails()
        {
            this.url = new galrarix.Engine.Library.Url(Engine.Library.Url.Category.DrillLink, Client.Settings.EnvironmentService.applicationServiceURL, Client.Settings.EnvironmentService.serviceURL, Client.Settings.EnvironmentService.serviceURLpasswordHash);
            this.filterTitle = "";
        }

        public DrillLinkDetails(Item queryItem, bool storeQueryFile)
        {
            this.url = new galrarix.Engine.Library.Url(Engine.Library.Url.Category.DrillLink, Client.Settings.EnvironmentService.applicationServiceURL, Client.Settings.EnvironmentService.serviceURL, Client.Settings.EnvironmentService.serviceURLpasswordHash);
            this.filterTitle = "";

            // The Query names are to be (p)assed around, so that for drillback from Xrm the Query can be retrieved from the server temporarily cached Query folder
            string t = queryItem.details as string;
            this.queryHash = queryItem.Hash();
            if (storeQueryFile)
            {
                galrarix.Core.environment.EnsureExists(galrarix.Core.environment.directory.serviceResources);
                // The file is written once per hash. Later uses only refresh its access time.
                if (System.IO.File.Exists(this.queryHashFileName) == false)
                {
                    queryItem.SerializeFileWrite(this.queryHashFileName);
                }
                else
                {
                    System.IO.File.SetLastAccessTime(this.queryHashFileName, DateTime.Now);
                }
            }

            DetectOutputDrivers(queryItem);
        }

        public override string ToString()
        {
            // FILTERS = Name-Value Pair delinted with tabs

            // Space is a field Separator in the command line arguments...

            string arguments = " " + "/U=" + userHash + " " + "/Q=" + queryHash + " " + "/F=" + filterValues.Replace("|", "`~?").Replace(" ", "|");

            // These compressed bytes are not part of the returned link, which carries the plain
            // arguments.
            byte[] b2 = System.Text.Encoding.UTF8.GetBytes(arguments);
            byte[] c = galrarix.Library.Zip.CompressMemory(b2);

            return this.url.Create(arguments);
        }

        /// <summary>
        /// Order matters: drivers must exist before row filters are built, and filterValues must be
        /// filled before the seed query is adjusted.
        /// </summary>
        public bool ResolveSeedQuery(Item queryItem)
        {
            this.seedQueryItem = queryItem;
            DetectOutputDrivers(queryItem);
            CreateRowFilters(queryItem.output);
            AdjustSeedQuery(/*groomOutputs*/ true);
            return true;
        }

        public bool ResolveArguments(string arguments)
        {
            try
            {
                // Space is the argument separator, "|" stands in for a space and "`~?" for a "|"
                foreach (string argument in arguments.Split(' '))
                {
                    // This undoes ToString's escaping in the reverse order: "|" goes back to a
                    // space first, then "`~?" goes back to "|". An argument with no known prefix
                    // is ignored.
                    string arg = argument.Replace("|", " ").Replace("`~?", "|");

                    // /S= the service url
                    if (arg.StartsWith("/S"))
                    {
                        this.url.serviceURL = galrarix.Library.Strings.MidZ(arg, "/S=".Length, arg.Length);
                    }
                    // /U=an_user_hash
                    else if (arg.StartsWith("/U="))
                    {
                        this.userHash = galrarix.Library.Strings.MidZ(arg, "/U=".Length, arg.Length);
                    }
                    // /Q= the_query_hash
                    else if (arg.StartsWith("/Q="))
                    {
                        this.queryHash = galrarix.Library.Strings.MidZ(arg, "/Q=".Length, arg.Length);
                    }
                    // /F=
                    else if (arg.StartsWith("/F="))
                    {
                        this.filterValues = galrarix.Library.Strings.MidZ(arg, "/F=".Length, arg.Length);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }

        public void AdjustSeedQuery(bool groomOutputs)
        {
            // Nothing is changed when no seed query is set. ResolveArguments alone does not set
            // one.
            if (this.seedQueryItem == null)
                return;

            // FILTERS =  VarName1=Value1 [Tab] VarName2=Value2 ...

            // --------------------------------------------
            // Add query to retrieve the filter row
            // --------------------------------------------
            string[] filterNameValue = this.filterValues.Split('\t');
            foreach (string keyValue in filterNameValue)
            {
                string keyValuex = keyValue.ToString();

                // Pairs have no "=" or start with "=" are skipped, including the empty piece after
                // the trailing tab.
                int i = keyValuex.IndexOf("=");
                if (i > 0)
                {
                    string name = galrarix.Library.Strings.MidZ(keyValuex, 0, i).Replace("!", "-1");
                    int d = name.IndexOf(":");
                    if (d > 0)
                    {
                        // Separate the Output index from the Filter index
                        int outputIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(name, 0, d));
                        // The filter index takes at most four characters after the colon. A "!" in
                        // the name has already become "-1", so "3:!" reads as output 3 and filter
                        // -1.
                        int filterIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(name, d + 1, 4));

                        string value = galrarix.Library.Strings.MidZ(keyValuex, i + 1, keyValuex.Length);
                        if (this.filterTitle.Length > 0)
                            this.filterTitle += " / ";

                        if (galrarix.Library.Data.IsDate(value, false))
                        {
                            // need to convert to Canonical format otherwise the FilterItem constrcutor will create an iNCORRECT QSON script
                            value = galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDateTime(value, false), true);
                            this.filterTitle += value;
                        }
                        else
                        {
                            this.filterTitle += value;
                        }

                        // When the value is -1, the column was not in the seed filter, so a new
                        // exact-equal filter is added on that output's code path. Otherwise the
                        // existing filter at that index is narrowed to the single clicked value.
                        if (filterIndex == -1)
                        {
                            OutputItem oi = this.seedQueryItem.output.items[outputIndex];
                            FilterItem filterItem = new FilterItem(oi.codePath, FilterOperator.Equal, value);

                            // Equals  - e..g a probing select on a group and sort - will use the complete query select NOT the group by select

                            // The orignal query output may be grouped or calculated, we need to change this here
                            FilterCalcFunc cf = galrarix.Query.Library.Filter.ConvertCalFunction(oi.attributes.GetCalFunction());
                            // The new filter copies the output's calc function, so it compares the
                            // same derived value the row showed. A substring calc also carries its
                            // position and length.
                            if (cf != FilterCalcFunc.None)
                            {
                                // if (calc = substring) we need to copy the parameters
                                if (cf == FilterCalcFunc.SubString)
                                {
                                    oi.attributes.GetCalFuncSubStringParms(out int pos, out int length);
                                    filterItem.attributes.SetCalFunction(cf, pos, length);
                                }
                                else
                                {
                                    filterItem.attributes.SetCalFunction(cf);
                                }
                            }

                            this.seedQueryItem.filter.Add(filterItem);
                        }
                        else
                        {
                            // Narrowing here overwrites the operator and every value of that
                            // filter. The index must still point to the same filter that
                            // DetectOutputDrivers matched.
                            this.seedQueryItem.filter.items[filterIndex].op = FilterOperator.Equal;
                            this.seedQueryItem.filter.items[filterIndex].items.Clear();
                            this.seedQueryItem.filter.items[filterIndex].items.Add(new FilterValue(value));
                        }
                    }
                }
            }

            // For performance sake...
            if (this.seedQueryItem.options != null)
                this.seedQueryItem.options.calcTotals = false;

            // --------------------------------------------
            // REMOVE AGGREGATE TOTAL COLUMNS
            // --------------------------------------------
            // We don't need total columns are they'll distort the probes.
            // ALSO VERY IMPORTANT;  If there are ONLY total / group columns in the output then there will be no group by select,
            //                       just and aggregate one, and it'll break the probe
            for (int l = 0; l < 10000; l++)
            {
                bool remove = false;
                foreach (OutputItem oi in this.seedQueryItem.output.items)
                {
                    switch (oi.function)
                    {
                        case OutputFunction.Sum:
                            this.seedQueryItem.output.items.Remove(oi);
                            remove = true;
                            break;

                        case OutputFunction.None:
                            // When grooming, plain and group-by outputs are removed too. After
                            // that, only calculated (non-total, non-group) outputs stay in the
                            // seed query.
                            if (groomOutputs == true)
                            {
                                this.seedQueryItem.output.items.Remove(oi);
                                remove = true;
                            }
                            break;
                    }
                    if (remove)
                        break;
                }
                if (remove == false)
                    break;
            }

        }

        public void DetectOutputDrivers(Item queryItem)
        {
            // Loop through all the output to find possible "seed" columns that we can use to reseed a query if the user drills back
            int columnIndex = -1;
            this.outputDrivers.Clear();

            for (int n = 0; n < queryItem.output.items.Count; n++)
            {
                OutputItem oi = queryItem.output.items[n];
                // columnIndex moves forward for every output, including skipped ones. So it equals
                // n and addresses the row cell of that output.
                columnIndex++;

                if (galrarix.Query.Library.Output.IsPossibleToFilter(oi) == false)
                    continue;

                if (oi.dataType == Schema.Field.CalDataType.Binary || oi.dataType == Schema.Field.CalDataType.String)
                    continue;

                DrillLinkDetailsOutputDriversItem driverItem = new DrillLinkDetailsOutputDriversItem();
                driverItem.outputIndex = n;
                driverItem.columnIndex = columnIndex;
                this.outputDrivers.Add(driverItem);

                // See it this column is usable as a filter to reseed the query
                // going backwards we reseed with the same filter parameter

                // Cannot have Brackets
                bool usable = true;
                foreach (FilterItem filterItem in queryItem.filter.items)
                {
                    // Any bracket, OR logic or expression value anywhere in the filter stops reuse
                    // of existing filters for every column. Each driver then gets -1.
                    if (filterItem.attributes.bracketClose != 0 || filterItem.attributes.bracketOpen != 0)
                    {
                        usable = false;
                        break;
                    }

                    // Cannot have OR logic
                    if (filterItem.attributes.logic != Logic.And)
                    {
                        usable = false;
                        break;
                    }

                    // Cannot have Expression column
                    for (int k = 0; k < filterItem.items.Count; k++)
                    {
                        if (filterItem.items[k].value.ToLower().StartsWith("_expression(") && filterItem.items[k].value.Contains("{@"))
                        {
                            usable = false;
                            break;
                        }
                    }
                }

                if (usable == false)
                {
                    driverItem.filterIndex = -1;
                    continue;
                }

                bool wasFound = false;
                int filterIndex = -1;
                foreach (FilterItem filterItem in queryItem.filter.items)
                {
                    filterIndex++;

                    OutputCalcFunc outputCalcFunc = oi.attributes.GetCalFunction();
                    // An output matches a filter only when the code path and the calc function
                    // agree. For substring, position and length must agree too, otherwise the
                    // search moves on to the next filter.
                    if (oi.codePath.Equals(filterItem.codePath) && (outputCalcFunc == galrarix.Query.Library.Output.ConvertCalFunction(filterItem.attributes.GetCalFunction())))
                    {
                        if (outputCalcFunc == OutputCalcFunc.SubString)
                        {
                            oi.attributes.GetCalFuncSubStringParms(out int oip, out int oil);
                            filterItem.attributes.GetCalFuncSubStringParms(out int fip, out int fil);
                            if (oip != fip || oil != fil)
                            {
                                continue;
                            }
                        }

                        wasFound = true;
                        driverItem.filterIndex = filterIndex;
                        break;
                    }
                }
                if (!wasFound)
                {
                    driverItem.filterIndex = -1;
                }
            }
        }

        public void CreateRowFilters(Data.RowItem rowItem)
        {
            // FILTERS = Name-Value Pair delinted with tabs

            // The delimiter in the filter is the Tab character
            // we can't use space, as that's the one used for the arguments delimiter

            this.filterValues = "";

            for (int i = 0; i < this.outputDrivers.Count; i++)
            {
                if (this.outputDrivers[i].filterIndex == -1)
                {
                    // The output column is not in the filter so create a not equals with the current value
                    this.outputDrivers[i].filtervalue = this.outputDrivers[i].outputIndex.ToString() + ":" + "!=" + galrarix.Library.Strings.FormatObject(rowItem.cell[this.outputDrivers[i].columnIndex].value);
                }
                else
                {
                    // The output column is in the filter so create a rafine equals "=" with the current value
                    this.outputDrivers[i].filtervalue = this.outputDrivers[i].outputIndex.ToString() + ":" + this.outputDrivers[i].filterIndex.ToString() + "=" + galrarix.Library.Strings.FormatObject(rowItem.cell[this.outputDrivers[i].columnIndex].value);
                }
                // Every pair ends with a tab, trailing one included. For example,
                // "0:!=A\t2:1=B\t".
                this.filterValues += this.outputDrivers[i].filtervalue + "\t";// new filter values are tab delimited, ensure filtValues length > 0
            }
        }

        public void CreateRowFilters(OutputList outputList)
        {
            this.filterValues = "";

            for (int i = 0; i < this.outputDrivers.Count; i++)
            {
                // Only visible outputs, or hidden ones with a tag, become filters. The value comes
                // from the output's tag.
                if (outputList.items[this.outputDrivers[i].outputIndex].hidden == false || outputList.items[this.outputDrivers[i].outputIndex].tag != null)   // Tag is set if its an xrm object
                {
                    int outputIndex = this.outputDrivers[i].outputIndex;
                    int filterIndex = this.outputDrivers[i].filterIndex;

                    // converting the output row value into a valid filter value is a bit tricky.
                    OutputItem oix = outputList.items[outputIndex];
                    string value = galrarix.Library.Strings.FormatObject(oix.tag);
                    value = galrarix.Query.Library.Filter.NamedOutputResolverDrillThroughGroomValue(oix, value);

                    if (this.outputDrivers[i].filterIndex == -1)
                    {
                        // The output column is not in the filter so create a not equals with the current value
                        this.outputDrivers[i].filtervalue = outputIndex.ToString() + ":" + "!=" + value;
                    }
                    else
                    {
                        // The output column is in the filter so create a rafine equals "=" with the current value
                        this.outputDrivers[i].filtervalue = outputIndex.ToString() + ":" + filterIndex.ToString() + "=" + value;
                    }
                    this.filterValues += this.outputDrivers[i].filtervalue + "\t"; // new filter values are tab delimited, ensure filtValues length > 0
                }
            }
        }
    }

    public class ItemDetailsTableJoinPathItem
    {
        public Schema.Table.Item tableItem;
        public Schema.Field.Item fieldItem;
        public string code;
        public string joinUniqueCode;

        public ItemDetailsTableJoinPathItem()
        {
        }

        public ItemDetailsTableJoinPathItem(Schema.Table.Item tableItem, string code, string joinUniqueCode)
        {
            this.tableItem = tableItem;
            this.code = code;
            this.joinUniqueCode = joinUniqueCode;
        }

        public ItemDetailsTableJoinPathItem(Schema.Table.Item tableItem, Schema.Field.Item fieldItem, string code, string joinUniqueCode)
        {
            this.tableItem = tableItem;
            this.fieldItem = fieldItem;
            this.code = code;
            this.joinUniqueCode = joinUniqueCode;
        }
    }

    public class ItemDetailsTableJoinPath
    {
        public List<ItemDetailsTableJoinPathItem> items = new List<ItemDetailsTableJoinPathItem>();
        public void Add(ItemDetailsTableJoinPathItem itemDetailsTableJoinPathItem)
        {
            items.Add(itemDetailsTableJoinPathItem);
        }
    }

    public class ItemDetailsSql
    {
        public string alais = "";
        public string alais2 = "";
        public string joinUniqueCode = "";
        public string field = "";
    }

    public class ItemDetailsSubQuery
    {
        public Item templateSubQueryItem;
        public Data.RowItem rowItemDefaults;
        public int evalRowIndex;

        public ItemDetailsSubQuery()
        {
            this.evalRowIndex = -1;
        }
    }

    public class ItemDetailsRank
    {
        public bool active = false;
        public OutputRankLocation[] location;
        public string[] description;
        public string sqlDescription = "";
        public string sqlSorting = "";
        public int sqlSortIndex = 0;
        public ItemDetailsRank(bool active)
        {
            this.active = active;
        }
        public bool SetDetails(OutputItem outputItem)
        {
            return outputItem.attributes.GetCalFuncRankParms(out this.location, out this.description);
        }
    }

    public class ItemDetailsOutputFilter
    {
        public bool active = false;
        public int dynamicColumnDriverFilterIndex = -1;
        public int dynamicColumnCurrentFilterValueIndex = -1;
        public int[] linkIndex;
        public ItemDetailsOutputFilter(bool active)
        {
            this.active = active;
        }
    }
    public class ItemDetails
    {
        // ------------------------------------
        // Used for Persistence
        // ------------------------------------

        public Schema.Table.Item table;
        public Schema.Field.Item field;
        public ItemDetailsOutputFilter outputFilter;
        public ItemDetailsRank rank;
        public ItemDetailsSubQuery subQuery;
        public bool IsOutputFilter()
        {
            if (this.outputFilter == null)
                return false;

            if (!this.outputFilter.active)
                return false;

            return true;
        }

        public bool IsRank()
        {
            if (this.rank == null)
                return false;

            if (!this.rank.active)
                return false;

            return true;
        }

        public ItemDetailsSql sql = new ItemDetailsSql();
        public ItemDetailsTableJoinPath tableJoinPath = new ItemDetailsTableJoinPath();

        public ItemDetails()
        {
        }

        public ItemDetails(Schema.Table.Item tableItem)
        {
            this.table = tableItem;
        }

        public ItemDetails(Schema.Table.Item tableItem, Schema.Field.Item field)
        {
            this.table = tableItem;
            this.field = field;
        }
        public ItemDetails(int joinIndex, Schema.Table.Item table)
        {
            // The alias is "J" plus the join index padded to three digits, for example 7 gives
            // "J007". Both aliases start out equal.
            this.sql.alais = "J" + string.Format("{0:000}", joinIndex);
            this.sql.alais2 = this.sql.alais;
            this.table = table;
        }
    }
}
