/*
 * Renders the interactive pivot report page, and exposes the Process report entry points, which
 * all forward to _Process. Pivot first checks the request through Library.QueryDetailsGet. It then
 * works out which output columns go on the slicer, row, column and measure axes, taking them from
 * URL parameters or from the published pivot map, and writes one addLI script call per visible
 * column. When a measure is present, it fetches the data, loads it into a Cube and slices a View
 * into paged row and column tuples. Those tuples become the grid's column definitions, field keys
 * and data rows. Everything is injected into the ReportPivot.htm template by placeholder
 * replacement, together with paging, locale, theme, menu and device settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Text;
using System.Web.Hosting;
using galrarix.Cube;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Library;
using galrarix.Query.Publish;
using galrarix.Query.Status;
using galrarix.Types;
using Newtonsoft.Json;
using System.IO.Compression;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Xml.Linq;
using System.Data.SqlClient;
using  System.Data;


namespace galrarix.Service.Contract
{
    public partial class HostRest : IDisposable
    {

        //Handled POST request is known as the "Pivot HTML report"
        //pivot report page - user selects dimension slicers and axis, measure and calculation
        //on other hand the Process report is a plain grid only with slicers preset to the values selected at the time. 
        //note the excel addin will use Process as the report type specified url.addin=1 can be passed in post to cause workbookname to be populated for excel
        public Stream Pivot()
        {
            //translate to base class
            //validate the user
            RestQueryDetails details = new RestQueryDetails(_sessionList);
            // Everything after request validation runs inside this try, so any exception from
            // data, cube or formatting code becomes an error page that names the query code.
            try
            {
                // The content type is set before any branch returns, so it is already in place for
                // whichever page is produced below.
                System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";                    
                string css = "";

                // Only the Ok status continues to build the page. Error, and any status not
                // listed, falls to the default error page. The access code and two-factor cases
                // call the same method and differ only by the boolean flag.
                switch (Library.QueryDetailsGet(_core, details, false, true))
                {
                    case Library.QueryDetailsStatus.InvalidQuery:
                        // Unlike the default case, an invalid query passes false as the third
                        // argument to MessageError.
                        return MessageError(details.errorMessage, "", false);
                    case Library.QueryDetailsStatus.SignInRequired:
                        return UserSessionCheck(_core, details.baseURL, details.security);
                    case Library.QueryDetailsStatus.AccessCodeRequired:
                        return _UserAccessCode(details.languageCode, false, details.publishItem.title);
                    case Library.QueryDetailsStatus.TwoFactorCodeRequired:
                        return _UserAccessCode(details.languageCode, true, details.publishItem.title);
                    case Library.QueryDetailsStatus.Ok:
                        break;
                    case Library.QueryDetailsStatus.Error:
                    default:
                        return MessageError(details.errorMessage, "");
                }

                #region parameters

                // Each axis parameter is a pipe-delimited list of column codes, such as
                // "Region|Year|". An empty string means the caller did not supply that axis.
                string axisSlicer = Library.UrlParamValueGet("axisSlicer", "");
                string axisRow = Library.UrlParamValueGet("axisRow", "");
                string axisColumn = Library.UrlParamValueGet("axisColumn", "");
                string axisMeasure = Library.UrlParamValueGet("axisMeasure", "");


                // The cascade is set only in Report or Prompt mode, when the URL supplied neither
                // rows nor measures, and when the published pivot map holds nothing but slicer
                // items (or no items at all).
                if (details.publishItem.queryItem.cascade != null && (details.qmode == RestQueryDetails.QMode.Report || details.qmode == RestQueryDetails.QMode.Prompt))
                {
                    if ((axisRow.Length == 0 && axisMeasure.Length == 0))
                    {
                        bool useQueryDefinition = false;
                        // Any non-slicer item means the query designer already defines the layout,
                        // so the scan stops and the cascade is skipped.
                        foreach (PivotMapItem item in details.publishItem.pivot.items)
                        {
                            if (item.category != PivotMapItem.PivotMapCat.Slicer)
                            {
                                useQueryDefinition = true;
                                break;
                            }
                        }

                        if (useQueryDefinition == false)
                            Library.QueryCascadeSet(_core, details);
                    }
                }


                // A split report is tried only when a split filter is configured, the URL is not
                // already a split main page (&splitMn=1) and this is not a drill request. Because
                // of short-circuit evaluation, TableSplit runs only when all earlier checks pass.
                // If it returns false, the normal pivot page is built.
                string tableSplitOnFilter = details.publishItem.layout.splitOnFilterName;
                Stream spltReport;
                if (tableSplitOnFilter.Length > 0 && !details.baseURL.Contains("&splitMn=1") && details.drillId.Length == 0 && TableSplit(details, tableSplitOnFilter, "pivot", details.publishItem.layout.splitBasedOnLookup, out spltReport))
                    return spltReport;

                // The template holds comment and brace placeholders that the following steps
                // replace one by one. A placeholder that is never replaced stays in the page as
                // written.
                string content = Library.ResourceGetText("ReportPivot.htm");

                _ReportTagsTitlesSet(details);

                content = Library.ReportTitle(_core, details, content, galrarix.Query.Publish.OutputType.Pivot, false);


                // The iframe resize script is inlined into the page rather than referenced.
                string frameResize = Library.ResourceGetText("iFrameResizeChild.js");
                content = content.Replace("/*_ResizeLogic*/", frameResize);

                Library.AnnotationsSetup(details, ref content);

                Library.IconOptions(_core, details, ref content, false);

                //sorting and paging
                //get the pivot row and column page information from the querystring

                int rowStart = galrarix.Library.Data.ValInt(Library.UrlParamValueGet("rowStart", "0"));
                // Paging values come from the query string. The row and column counts default to
                // the published page sizes. For example, with no parameters and pageRows 25,
                // rowStart is 0 and rowCount is 25.
                int rowCount = galrarix.Library.Data.ValInt(Library.UrlParamValueGet("rows", details.publishItem.pivot.pageRows.ToString()));

                int columnStart = galrarix.Library.Data.ValInt(Library.UrlParamValueGet("columnStart", "0"));
                int columnCount = galrarix.Library.Data.ValInt(Library.UrlParamValueGet("columns", details.publishItem.pivot.pageCols.ToString()));

                // The published flag is turned to text so that IsYes can treat it like a URL
                // value. The hide flag is the negation, so showNav=1 gives hideNavigation false.
                bool hideNavigation = !galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showNav", details.publishItem.pivot.showNavigation.ToString()));

                // Same pattern as navigation: showConfig overrides the published showOptions, and
                // the result is inverted into a hide flag.
                bool hideConfiguration = !galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showConfig", details.publishItem.pivot.showOptions.ToString()));
                #endregion
                //build from query designer

                //no params so use the settings mapped in the querydesigner
                if (axisSlicer == "" && axisRow == "" && axisColumn == "" && axisMeasure == "")
                {
                    // Runs only when no axis parameter was given, and builds the axis lists from
                    // the published pivot map. Slicer items keep codeFound true but have no case
                    // in the switch below. They are therefore never listed here and reach the
                    // slicer axis through the catch-all branch further down.
                    foreach (PivotMapItem item in details.publishItem.pivot.items)
                    {
                        bool codeFound = true;
                        // A non-slicer item is used only if it matches a visible output column.
                        // The first search compares unique codes case-insensitively. If a match is
                        // hidden, the loop breaks with codeFound still false, so the item is
                        // dropped.
                        if (item.category != PivotMapItem.PivotMapCat.Slicer)
                        {
                            codeFound = false;
                            foreach (galrarix.Query.Command.OutputItem outputItem in details.publishItem.queryItem.output.items)
                            {
                                if (galrarix.Query.Library.Output.GetUniqueCode(outputItem, details.publishItem.queryItem.output, true).Equals(item.codePath, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (outputItem.hidden == true)
                                        break;
                                    else
                                        codeFound = true;
                                    break;
                                }
                            }

                            // Second search: output items with no function are compared on their
                            // raw codePath. This catches map entries stored without the
                            // unique-code form. Hidden matches are dropped here too.
                            if (codeFound == false)
                            {
                                foreach (galrarix.Query.Command.OutputItem outputItem in details.publishItem.queryItem.output.items)
                                {
                                    if (outputItem.function == galrarix.Query.Command.OutputFunction.None && outputItem.codePath.Equals(item.codePath, StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (outputItem.hidden == true)
                                            break;
                                        else
                                            codeFound = true;
                                        break;
                                    }
                                }
                            }

                        }

                        if (codeFound == true)
                        {
                            // '#' becomes '_' so these entries match the codes built later, where
                            // the same replacement is made. For example, Rows items Region#1 and
                            // Year give axisRow "Region_1|Year|".
                            string captionCode = item.codePath.Replace("#", "_");
                            switch (item.category)
                            {
                                case PivotMapItem.PivotMapCat.Columns:
                                    axisColumn += captionCode + "|";
                                    break;
                                case PivotMapItem.PivotMapCat.Rows:
                                    axisRow += captionCode + "|";
                                    break;
                                case PivotMapItem.PivotMapCat.Measure:
                                    axisMeasure += captionCode + "|";
                                    break;
                            }
                        }

                    }
                }


                string dims = "";

                // Template for one JavaScript addLI call: axis name, encoded column code, encoded
                // caption.
                string AddDimentionString =
                  "addLI(\"{0}\", \"{1}\", \"{2}\"); \n";

                // assigned keeps the axis entries in order: slicer, then rows, then columns, then
                // measures. Splitting "A|B|" yields "A", "B" and "", so empty entries appear too.
                // Each code entry is later overwritten with its script line, and builtDimensions
                // records every script produced so that only real scripts are emitted.
                List<string> assigned = new List<string>();
                HashSet<string> builtDimensions = new HashSet<string>();
                foreach (string axis in axisSlicer.Split('|'))
                    assigned.Add(axis);

                foreach (string axis in axisRow.Split('|'))
                    assigned.Add(axis);

                foreach (string axis in axisColumn.Split('|'))
                    assigned.Add(axis);

                foreach (string axis in axisMeasure.Split('|'))
                    assigned.Add(axis);


                // Every visible output column gets exactly one dimension line, placed on the first
                // axis that lists its code.
                foreach (galrarix.Query.Command.OutputItem column in details.publishItem.queryItem.output.items)
                {
                    if (!column.hidden)
                    {
                        string dimension = null;


                        // Line breaks are flattened to spaces and one round of double spaces is
                        // collapsed. An empty groomed caption falls back to the column name, and
                        // the result is JS-encoded before use in a quoted script argument.
                        string caption = galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(details.publishItem.queryItem, column, false), true, false, true).Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("  ", " ");
                        if (caption.Length == 0)
                            caption = column.name;

                        caption = EncJS(caption);

                        string code = galrarix.Query.Library.Output.GetUniqueCode(column, details.publishItem.queryItem.output, true);
                        // A second code is built from a clone (Clone called with true) whose name
                        // is blanked. Axis lists may name a column in that name-less form. When
                        // one does, the axis list and the assigned entry are rewritten to the full
                        // code, so the View later receives the same code used here.
                        galrarix.Query.Command.OutputItem outActiveOnly_NoName = column.Clone(true);
                        outActiveOnly_NoName.name = "";
                        string codeActiveOnly_NoName = galrarix.Query.Library.Output.GetUniqueCode(outActiveOnly_NoName, details.publishItem.queryItem.output, true);

                        code = code.Replace('#', '_');
                        string codeScript = EncJS(code);

                        // Both sides are wrapped in pipes so only whole entries match.
                        // "|Region|Year|" contains "|Year|", but a code "ear" would not match.
                        // Full codes are checked on rows, columns, measures and slicers in that
                        // order before any name-less form is tried.
                        if (("|" + axisRow + "|").Contains("|" + code + "|"))
                        {
                            dimension = string.Format(AddDimentionString, "axisRow", codeScript, caption);
                        }
                        else if (("|" + axisColumn + "|").Contains("|" + code + "|"))
                        {
                            dimension = string.Format(AddDimentionString, "axisColumn", codeScript, caption);
                        }
                        else if (("|" + axisMeasure + "|").Contains("|" + code + "|"))
                        {
                            dimension = string.Format(AddDimentionString, "axisMeasure", codeScript, caption);
                        }
                        else if (("|" + axisSlicer + "|").Contains("|" + code + "|"))
                        {
                            dimension = string.Format(AddDimentionString, "axisSlicer", codeScript, caption);
                        }
                        else if (("|" + axisRow + "|").Contains("|" + codeActiveOnly_NoName + "|"))
                        {
                            dimension = string.Format(AddDimentionString, "axisRow", codeScript, caption);
                            axisRow = axisRow.Replace(codeActiveOnly_NoName + "|", code + "|");
                            for (int z = 0; z < assigned.Count; z++)
                            {
                                if (assigned[z].Equals(codeActiveOnly_NoName))
                                {
                                    assigned[z] = code;
                                    break;
                                }
                            }
                        }
                        else if (("|" + axisColumn + "|").Contains("|" + codeActiveOnly_NoName + "|"))
                        {
                            dimension = string.Format(AddDimentionString, "axisColumn", codeScript, caption);
                            axisColumn = axisColumn.Replace(codeActiveOnly_NoName + "|", code + "|");
                            for (int z = 0; z < assigned.Count; z++)
                            {
                                if (assigned[z].Equals(codeActiveOnly_NoName))
                                {
                                    assigned[z] = code;
                                    break;
                                }
                            }
                        }
                        else if (("|" + axisMeasure + "|").Contains("|" + codeActiveOnly_NoName + "|"))
                        {
                            dimension = string.Format(AddDimentionString, "axisMeasure", codeScript, caption);
                            axisMeasure = axisMeasure.Replace(codeActiveOnly_NoName + "|", code + "|");
                            for (int z = 0; z < assigned.Count; z++)
                            {
                                if (assigned[z].Equals(codeActiveOnly_NoName))
                                {
                                    assigned[z] = code;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Any column not placed on another axis is offered as a slicer. If its
                            // name-less code appears in axisSlicer followed by a pipe, that text
                            // is rewritten to the full code.
                            dimension = string.Format(AddDimentionString, "axisSlicer", codeScript, caption);
                            axisSlicer = axisSlicer.Replace(codeActiveOnly_NoName + "|", code + "|");
                            for (int z = 0; z < assigned.Count; z++)
                            {
                                if (assigned[z].Equals(codeActiveOnly_NoName))
                                {
                                    assigned[z] = code;
                                    break;
                                }
                            }
                        }

                        //now add it to the complete list so it can be added to the dimensions section
                        builtDimensions.Add(dimension);
                        // If the code sits in assigned, its script takes that slot, keeping URL or
                        // designer order. Otherwise the script is appended. Example: axisRow
                        // "Year|" gives assigned ["", "Year", "", "", ""]. An unlisted column
                        // Region is appended as a slicer, and Year replaces index 1, so Year's
                        // line is emitted before Region's.
                        int pos = assigned.IndexOf(code);
                        if (pos == -1)
                            assigned.Add(dimension);
                        else
                        {
                            //this enables a dynamic dimension such as member(Base Currency), attribute(Industry) to become the label for the dynamic items so row(Base Currency), row(USD) row(CAD) becomes Base Currency, USD, CAD
                            assigned[pos] = dimension;
                        }
                    }
                }

                // Only entries that became generated scripts are emitted. Empty strings, and axis
                // codes that matched no visible column, are skipped.
                foreach (string addDim in assigned)
                {
                    if (addDim.StartsWith("addLI(") && builtDimensions.Contains(addDim))//<< used to ignore string.empty added due to double || in list of assigned columns
                        dims += addDim;
                }


                content = content.Replace("/*{AddDimensions}*/", dims);


                // Data is fetched and the grid built only when at least one measure is assigned.
                // Without a measure, the page shows just the dimension lists.
                if (axisMeasure != "")
                {
                    //if the page the user is on is not the one with data then just get the data required for the current page
                    if (!(Library.QueryDataGet(_core, details)))
                    {
                        // A failed fetch with an Error-category query status is shown as the
                        // localized FilterValueInvalid message with the detail text. Any other
                        // failure gives the general error page.
                        if (details.publishItem.queryItem.status != null && details.publishItem.queryItem.status.category == galrarix.Query.Status.Category.Error)
                            return MessageInfo(_core.localization.GetTextLang("FilterValueInvalid", details.languageCode), details.errorMessage, "");
                        return MessageError(details.errorMessage, "");
                    }


                    //cube
                    galrarix.Cube.Cube cube = new galrarix.Cube.Cube();
                    // The cube is initialised and then loaded from the same query item and result
                    // set before any view is created over it.
                    cube.Initialise(details.publishItem.queryItem, details.dataResults);
                    cube.Load(details.publishItem.queryItem, details.dataResults);

                    //view
                    galrarix.Cube.View pivot = new galrarix.Cube.View(cube, axisSlicer, axisRow, axisColumn, axisMeasure);
                    List<galrarix.Cube.Tuple> colMembers = pivot.getColumnMembers(columnStart, columnCount);
                    List<galrarix.Cube.Tuple> rowMembers = pivot.getRowMembers(rowStart, rowCount);


                    // Three script fragments are built side by side: grid column definitions, data
                    // source field keys, and data rows. Each begins with a hidden "Totals" key
                    // that carries a per-row marker.
                    StringBuilder cols = new StringBuilder("var myColumnDefs = [");//to build in the report template for pivot reports.

                    StringBuilder colFields = new StringBuilder("var Fields = {  fields: [");
                    StringBuilder colData = new StringBuilder("var DataSource = [ ");


                    Library.ColumnDefinition yuiGridColumn = new Library.ColumnDefinition();

                    cols.Append(" { key:\"Totals\" , hidden:true },");
                    colFields.Append(" { key:\"Totals\" }, ");

                    //row headers metadata
                    for (int i = 0; i < pivot.Rows.Count; i++)
                    {
                        string columnFormatter = "";
                        string formatter = "";
                        string colDef = "";
                        // Only columnFormatter is used. It replaces {FORMATTER} in the definition
                        // after any width is appended to it.
                        Library.ColumnDefinition.buildColumnDefinitonFormatter(pivot.Rows[i], out columnFormatter, out formatter);

                        colFields.Append(" { key:\"f" + (i + 1).ToString() + "\" } " + ((i < pivot.Rows.Count - 1) ? "," : ""));
                        colDef = " { key:\"f" + (i + 1).ToString() + "\" {FORMATTER} , className:'rowHeader', label:\"" + EncJS(pivot.Rows[i].ColumnItem.CaptionGroom(true, false, true).Replace("\"", "'").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("  ", " ")) + "\" }" + ((i < pivot.Rows.Count) ? "," : "");


                        //以後の為にwidthが0以上の場合はcolumnFormatterの末尾に追加する
                        try
                        {
                            // Width and colour come from the output item attributes. The
                            // surrounding empty catch means any failure here just leaves that
                            // header unstyled. The CSS targets header ids of the form
                            // yui-dt0-th-f{n}, so header n matches field key fn.
                            galrarix.Query.Command.OutputItem outItem = pivot.Rows[i].QueryOutputItem;
                            int width = outItem.attributes.GetFormatWidth();
                            if (width > 0)
                                columnFormatter = columnFormatter + ", width:" + width.ToString() + " ";

                            // A header background colour comes from the fore output of ColoursGet
                            // applied to the back colour. Text colour comes from a second
                            // ColoursGet on the fore colour. When no fore colour is set, text
                            // colour is written only if the first call's back output is #FFFFFF.
                            if (outItem.attributes.GetFormatBackColor().Length > 0 | outItem.attributes.GetFormatForeColor().Length > 0)
                            {
                                string hexColorCode = outItem.attributes.GetFormatBackColor();
                                string hexBackColor = "";
                                string hexForeColor = "";
                                Library.ColoursGet(details, hexColorCode, out hexForeColor, out hexBackColor);
                                if (outItem.attributes.GetFormatBackColor().Length > 0 && hexForeColor.Length > 0)
                                {
                                    css += " #yui-dt0-th-f" + (i + 1).ToString() + "-liner { background-color:" + hexForeColor + ";}\r\n";
                                    css += " #yui-dt0-th-f" + (i + 1).ToString() + " { background-color:" + hexForeColor + ";}\r\n";
                                }

                                if (outItem.attributes.GetFormatForeColor().Length > 0)
                                {
                                    Library.ColoursGet(details, outItem.attributes.GetFormatForeColor(), out hexForeColor, out hexBackColor);
                                    css += "#yui-dt0-th-f" + (i + 1).ToString() + "-liner { color:" + hexForeColor + ";}\r\n";
                                }
                                else if (hexBackColor.Equals("#FFFFFF", StringComparison.OrdinalIgnoreCase))
                                {
                                    css += " #yui-dt0-th-f" + (i + 1).ToString() + "-liner { color:" + hexBackColor + ";}\r\n";
                                }
                            }
                        }
                        catch { }

                        colDef = colDef.Replace("{FORMATTER}", columnFormatter);
                        cols.Append(colDef);
                    }

                    //column headers metadata
                    for (int i = 0; i < colMembers.Count; i++)
                    {
                        // Value field keys continue numbering after the row header keys. With 2
                        // row dimensions and 3 column tuples, the keys are f3, f4 and f5. The
                        // count is read from the first row tuple, so at least one row member is
                        // needed here.
                        colFields.Append(" , { key:\"f" + ((rowMembers[0].Members.Count) + i + 1).ToString() + "\" } ");
                    }

                    //last row is the column totals for the filtered result in the table body
                    String totalText = _core.localization.GetTextLang("TableTotal", details.languageCode);
                    // Each row tuple becomes one JavaScript object literal holding a Totals
                    // marker, header fields and value fields.
                    if (pivot.Measures.Count > 0)
                    {
                        for (int rowCount2 = 0; rowCount2 < rowMembers.Count; rowCount2++)
                        {
                            colData.Append("{");
                            bool repeatingSetFound = false;
                            bool totalsAlreadyDisplayed = false;
                            int repeatingStartPos = -1;
                            // The first null member marks a total row. At position 0 it is the
                            // grand total (Totals:-99); otherwise the marker is the negated
                            // position, so a null at index 2 gives Totals:-2. The null is replaced
                            // by the localized total text, except under clearRepeating for a
                            // non-grand total, where it stays null and renders empty.
                            for (int columnCount2 = 0; columnCount2 < rowMembers[rowCount2].Members.Count; columnCount2++)
                            {
                                if (rowMembers[rowCount2].Members[columnCount2] == null)
                                {
                                    repeatingSetFound = true;
                                    repeatingStartPos = columnCount2;
                                    if (columnCount2 == 0)
                                    {
                                        colData.Append("Totals:-99 , ");
                                        totalsAlreadyDisplayed = true;
                                    }
                                    else
                                        colData.Append("Totals:" + (-columnCount2).ToString().Trim() + ", ");

                                    if (details.publishItem.pivot.clearRepeating && totalsAlreadyDisplayed == false)
                                        break;

                                    rowMembers[rowCount2].Members[columnCount2] = new galrarix.Cube.Member(totalText);
                                    break;
                                }
                            }

                            // Under clearRepeating, from the second row on, repeated header values
                            // are blanked. In a normal row, values equal (==) to the previous
                            // row's are cleared until the first differing column, and everything
                            // after that is shown. For example, previous (East, 2020) and current
                            // (East, 2021) give f1 "" and f2 "2021". In total rows, positions
                            // before repeatingStartPos minus one are cleared.
                            if (details.publishItem.pivot.clearRepeating && rowCount2 > 0)
                            {
                                bool repeatingSetStarted = false;
                                for (int columnCount2 = 0; columnCount2 < rowMembers[rowCount2].Members.Count; columnCount2++)
                                {
                                    string fieldValue = "";
                                    if (rowMembers[rowCount2].Members[columnCount2] != null)
                                    {
                                        fieldValue = EncJS(rowMembers[rowCount2].Members[columnCount2].ToString());
                                        if (repeatingSetFound)
                                        {
                                            if (columnCount2 + 1 < repeatingStartPos)
                                                fieldValue = "";
                                        }
                                        else
                                        {
                                            if (rowMembers[rowCount2 - 1].Members[columnCount2] != null)
                                            {
                                                if (repeatingSetStarted == false && rowMembers[rowCount2].Members[columnCount2] == rowMembers[rowCount2 - 1].Members[columnCount2])
                                                {
                                                    fieldValue = "";
                                                }
                                                else
                                                {
                                                    repeatingSetStarted = true;
                                                }
                                            }
                                            else
                                            {
                                                repeatingSetStarted = true;
                                            }
                                        }
                                    }
                                    colData.Append("f" + (columnCount2 + 1).ToString() + ": \"" + fieldValue + "\",");
                                }
                            }
                            else
                            {
                                // Without clearing, every member is written as an encoded string,
                                // and a null member is written as an empty string.
                                for (int columnCount2 = 0; columnCount2 < rowMembers[rowCount2].Members.Count; columnCount2++)
                                {
                                    string fieldValue = "";
                                    if (rowMembers[rowCount2].Members[columnCount2] != null)
                                    {
                                        fieldValue = EncJS(rowMembers[rowCount2].Members[columnCount2].ToString());
                                    }
                                    colData.Append("f" + (columnCount2 + 1).ToString() + ": \"" + fieldValue + "\",");
                                }
                            }

                            for (int columnCount2 = 0; columnCount2 < colMembers.Count; columnCount2++)
                            {
                                try
                                {
                                    // Each cell combines the row tuple with the column tuple
                                    // through the | operator and looks the value up in the cube. A
                                    // null value, or an exception, leaves that field out of the
                                    // row. Numeric types pass through SqlNumberGroom and are
                                    // written unquoted.
                                    object val = cube.GetValue(0, (rowMembers[rowCount2] | colMembers[columnCount2]).Members.ToArray(), false);
                                    if (val != null)
                                    {
                                        if (val is decimal || val is double || val is int || val is long)
                                            val = galrarix.Library.Strings.SqlNumberGroom(val.ToString());
                                        colData.Append("f" + ((rowMembers[rowCount2].Members.Count) + columnCount2 + 1).ToString() + ":" + (val != null ? val.ToString() : null) + ",");
                                    }

                                }
                                catch { }

                            }

                            // The trailing comma from the last field is removed. Rows are
                            // separated by commas, except after the final row.
                            if (colData.ToString().EndsWith(","))
                                colData.Remove(colData.Length - 1, 1);

                            colData.Append("}" + ((rowCount2 < rowMembers.Count - 1) ? "," : ""));

                        }
                    }
                    // Value column definitions are built from the column tuples, with "_TOTAL_" as
                    // the marker label that is swapped for the localized total text below.
                    Library.ColumnDefinition.BuildColumnDefintionFromTuple(yuiGridColumn, colMembers, 0, "_TOTAL_");

                    int columnDefStart;
                    // With no row members, the definitions restart from an empty list and the row
                    // header definitions are dropped. Otherwise the value columns start after the
                    // row header fields, plus one. With 2 row dimensions, columnDefStart becomes 3
                    // before being passed by ref.
                    if (rowMembers == null || rowMembers.Count == 0)
                    {
                        columnDefStart = (-1);
                        cols = new StringBuilder("var myColumnDefs = [");
                    }
                    else
                    {
                        columnDefStart = rowMembers[0].Members.Count;
                        if (pivot.Measures.Count > 0)
                        {
                            columnDefStart++;
                            string colDef = yuiGridColumn.ToString(ref columnDefStart, pivot.Measures[0]);
                            cols.Append(colDef);
                        }

                    }

                    cols.Append("];");

                    // The swap depends on the exact text label: "_TOTAL_". When showTotalColumns
                    // is off, the total columns are also marked hidden.
                    if (!details.publishItem.pivot.showTotalColumns)
                    {
                        string strCols = cols.ToString().Replace("label: \"_TOTAL_\"", "label: \"" + EncJS(_core.localization.GetTextLang("TableTotal", details.languageCode)) + "\", hidden:true");
                        content = content.Replace("/*{ColumnDefinitions}*/", strCols);
                    }
                    else
                    {
                        string strCols = cols.ToString().Replace("label: \"_TOTAL_\"", "label: \"" + EncJS(_core.localization.GetTextLang("TableTotal", details.languageCode)) + "\"");
                        content = content.Replace("/*{ColumnDefinitions}*/", strCols);
                    }

                    colFields.Append("]};");
                    colData.Append(" ];");

                    content = content.Replace("/*{DataSourceFields}*/", colFields.ToString());
                    content = content.Replace("/*{DataSource}*/", colData.ToString());

                    // The chart reuses the same rows under a different variable name.
                    content = content.Replace("/*{ChartDataSource}*/", colData.ToString().Replace("var DataSource = ", "var ChartDataSource = "));

                    content = content.Replace("/*{HasData}*/", " == false");
                    content = content.Replace("/*{_customFormaters}*/", Library.BuildCustomFormatter(details.publishItem.queryItem));
                    if (hideConfiguration)
                        content = content.Replace("/*{HideConfig}*/", "HideShowConfig();");

                    // Written as a lowercase JavaScript boolean. In the no-measure branch,
                    // navigation is always shown.
                    content = content.Replace("{HideNavigation}", hideNavigation.ToString().ToLower());

                }
                else  //there are no columns selected from the query.output to put into a pivot - display a page with a prompt to say.
                {
                    content = content.Replace("{HideNavigation}", false.ToString().ToLower());
                }

                content = content.Replace("/*_columnStyling*/", css);

                //the paging must update the page with new values
                if (details.baseURL.IndexOf("&rows=") == -1)
                    details.baseURL += "&rows=" + rowCount.ToString();

                // Any paging or display parameter missing from baseURL is appended, so the form
                // action built later carries the current state. Parameters already present are
                // left unchanged.
                if (details.baseURL.IndexOf("&columns=") == -1)
                    details.baseURL += "&columns=" + columnCount.ToString();

                if (details.baseURL.IndexOf("&rowStart=") == -1)
                    details.baseURL += "&rowStart=" + rowStart.ToString();

                if (details.baseURL.IndexOf("&columnStart=") == -1)
                    details.baseURL += "&columnStart=" + columnStart.ToString();

                if (details.baseURL.IndexOf("&showConfig=") == -1)
                    details.baseURL += "&showConfig=" + (!hideConfiguration ? "1" : "0");

                if (details.baseURL.IndexOf("&showNav=") == -1)
                    details.baseURL += "&showNav=" + (!hideNavigation ? "1" : "0");

                // page size
                content = content.Replace("{_imageUrl}", "Image?icode=");

                // The same page-size choices fill both the row and the column dropdowns. The
                // current count is pre-selected only if it is in this list. For example, rows=25
                // selects 25, while rows=12 leaves nothing selected.
                int[] options = new int[] { 5, 10, 15, 20, 25, 30, 40, 50, 75, 100, 200, 250, 300, 500, 1000, 10000 };
                string rowOptions = "";
                foreach (int option in options)
                {
                    if (option == rowCount)
                        rowOptions += "<option selected=\"selected\">" + option.ToString() + "</option>";
                    else
                        rowOptions += "<option>" + option.ToString() + "</option>";
                }


                content = content.Replace("<!--RowCountOptions -->", rowOptions);

                string columnOptions = "";
                foreach (int option in options)
                {
                    if (option == columnCount)
                        columnOptions += "<option selected=\"selected\">" + option.ToString() + "</option>";
                    else
                        columnOptions += "<option>" + option.ToString() + "</option>";
                }
                content = content.Replace("<!--ColumnCountOptions -->", columnOptions);

                //end of paging settings

                // form action urls
                content = EncHtmlSub(content, "{action}", details.baseURL);

                //es, pt, it, fr, de, da
                if (details.languageCode.StartsWith("es") || details.languageCode.StartsWith("pt") || details.languageCode.StartsWith("it") || details.languageCode.StartsWith("fr") || details.languageCode.StartsWith("de") || details.languageCode.StartsWith("da"))
                {
                    // For these language prefixes, the decimal and thousands separators in the
                    // template's number format are swapped to comma-decimal style.
                    content = content.Replace("decimalSeparator:\".\"", "decimalSeparator:\",\"");
                    content = content.Replace("thousandsSeparator:\",\"", "thousandsSeparator:\".\"");
                }


                // rest of it

                //theme and title bar etc
                Library.TableColoursSet(details, ref content, false, false);

                // A font size below 5 falls back to the relative size "smaller" instead of a pixel
                // value.
                if (details.publishItem.table.fontSize >= 5)
                    content = content.Replace("/*_fontSize*/", details.publishItem.table.fontSize.ToString() + "px;");
                else
                    content = content.Replace("/*_fontSize*/", "smaller;");  //was storm theme default was 50%



                // The template expects a hide flag, so the published show flag is inverted and
                // lowercased.
                content = content.Replace("{_HideTotalRow}", (!details.publishItem.pivot.showTotalRow).ToString().ToLower());

                // A subtotal level of zero or below hides subtotal rows and passes level 0. A
                // positive level shows them at that level.
                if (details.publishItem.pivot.showSubTotalLevel <= 0)
                {
                    content = content.Replace("{_HideSubTotalRows}", "true");
                    content = content.Replace("{_SubTotalRowLevel}", "0");

                }
                else
                {
                    content = content.Replace("{_HideSubTotalRows}", "false");
                    content = content.Replace("{_SubTotalRowLevel}", details.publishItem.pivot.showSubTotalLevel.ToString());
                }




                //table alignment
                switch (details.publishItem.table.alignContent)
                {
                    case FormatText.Alignment.Center:
                        content = content.Replace("\"contentAlignLeft\"", "\"contentAlignCenter\"");
                        content = content.Replace("/*_displayFlex*/", ((details.publishItem.table.scrollHorz) ? "" : "display:flex;"));
                        break;
                    case FormatText.Alignment.Right:
                        content = content.Replace("\"contentAlignLeft\"", "\"contentAlignRight\"");
                        content = content.Replace("/*_displayFlex*/", ((details.publishItem.table.scrollHorz) ? "" : "display:flex;"));
                        break;
                }

                //table margin
                if (details.publishItem.table.marginWidth >= 0)
                    content = content.Replace("/*_tableMarginWidth*/", details.publishItem.table.marginWidth.ToString() + "px");
                else
                    content = content.Replace("/*_tableMarginWidth*/", "0px");

                // The PDF menu item is included unless showMenuSaveAsPDF says otherwise. An active
                // page designer always gives the page PDF item. Otherwise the choice depends on
                // _princeXmlActive and pageDesigner.enable, and with neither set the marker is
                // emptied.
                if (galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuSaveAsPDF", "true", true)))
                {
                    if (details.publishItem.pageDesigner.Active())
                    {
                        content = content.Replace("/*_menuPDF*/", ", { text:\"PDF\",id:\"_saveAsPagePDF\",classname: \"menuSaveAsPDF\"}");
                    }
                    else
                    {
                        if (Library._princeXmlActive && !details.publishItem.pageDesigner.enable)
                            content = content.Replace("/*_menuPDF*/", ", { text:\"PDF\",id:\"_saveAsPDF\",classname: \"menuSaveAsPDF\"}");
                        else if (details.publishItem.pageDesigner.enable)
                            content = content.Replace("/*_menuPDF*/", ", { text:\"PDF\",id:\"_saveAsPagePDF\",classname: \"menuSaveAsPDF\"}");
                        else if (Library._princeXmlActive)
                            content = content.Replace("/*_menuPDF*/", ", { text:\"PDF\",id:\"_saveAsPDF\",classname: \"menuSaveAsPDF\"}");
                        else
                            content = content.Replace("/*_menuPDF*/", "");
                    }
                }
                else
                {
                    content = content.Replace("/*_menuPDF*/", "");
                }


                // DrillThroughMenus receives the content by ref as well as returning the menu
                // text, so the content may change before the menu placeholder is filled.
                string buildMenu = Library.DrillThroughMenus(_core, details, false, false, true, ref content);
                content = content.Replace("{_drillThroughMenus}", buildMenu);

                content = galrarix.Library.Strings.RegExReplaceText(content, "/*_touchDevice*/", DeviceIsTouch().ToString().ToLower());


                Library.CustomCssFont(details.publishItem.customFont, ref content, false, true, false);

                // Custom CSS is resolved from the post collection, the query code and the
                // published custom style settings for the Pivot category.
                content = content.Replace("/*_customCSS*/", Library.CustomCssIncludeCheck(Library.CustomCssCategory.Pivot, details.postCollection, details.queryCode, details.publishItem.customHtmlStyleEnabled, details.publishItem.customHtmlStyle));

                Library.LanguageKeysResolve(ref content, _core.localization, details.languageCode);

                //apple scrolling
                if (DeviceIsApple() && details.customHtmlReportCode.Length==0)
                {
                    content = content.Replace("/*_kendoAppScroll*/", "$(document).ready(function() {\r\n new kendo.mobile.Application();\r\n });\r\n");
                    // On Apple devices without a custom HTML report, the container gets an
                    // explicit height. overrideHeight is used first, the table height if that is
                    // below 400, then the value is raised to at least 10000. For example, 600
                    // becomes 10000, while 15000 is kept.
                    int divHeight = galrarix.Library.Data.ValInt(details.overrideHeight);
                    if (divHeight < 400)
                        divHeight = details.publishItem.table.height;

                    if (divHeight < 10_000)
                        divHeight = 10_000;
                    // 12000 is only the literal being replaced. The computed height is substituted
                    // into both min-height and height.
                    string height = @"style=""min-height:12000px;height:12000px;""".Replace("12000", divHeight.ToString().Trim());
                    content = content.Replace(@"<div id=""myContainer""", @"<div id=""myContainer"" " + height);
                }
                else
                    content = content.Replace("/*_kendoAppScroll*/", "");

                Library.ResourceRedirect(ref content);//redirect Resource/pdfload.js for pdf library

                // Every successful path ends here, with the fully substituted page converted to a
                // stream.
                return WebPageConvertToStream(content);
            }
            catch (Exception e)
            {
                // The message adds the exception text and a hint about duplicate output names to
                // the query code.
                return MessageError("Error occured during Pivot of Query=" + details.queryCode + " " + e.Message + "\r\nCheck the published report outputs all have unique names", "");
            }
        }



        //Handled POST request is called the "Process Report"
        //The processed output from the query will render in a table without any slicing axis to switch columns and rows. 
        //JIT User customisation of the axis only occurs in a Pivot html report hence why the page pivot is used as a default in many options such as print.
        public Stream ProcessPost2(Stream postData)
        {
            // Forwards to ProcessPost, so both POST routes behave the same way.
            return ProcessPost(postData);
        }

        public Stream ProcessPost(Stream postData)
        {
            // The request body is copied with CopyStream before being handed to _Process.
            return _Process(CopyStream(postData));
        }

        public Stream Process2()
        {
            // The GET routes pass null, so _Process receives no posted body.
            return _Process(null);
        }

        public Stream Process()
        {
            // Same as Process2: a GET with no posted body.
            return _Process(null);
        }

    }


}
