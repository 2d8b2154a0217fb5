/*
 * Evaluates a block of spreadsheet-cell queries against stored query definitions and turns the
 * results into response items for a web grid. Prepare must run first. It decompresses storage,
 * marks repeated cells with a _duplicate_ prefix, clones each referenced stored query, substitutes
 * the cell's tab-separated parameters into its filters and attaches a response, and it finishes
 * lookup cells outright. Process then reads those resolved queries and responses back. It builds
 * drill links, executes value, table, list and sheet queries into array text with format
 * instructions and column metadata, and finally renders chart cells as PNG images from a workbook
 * template. CacheFileGet derives a cache file name from the same resolved queries, so it also
 * depends on Prepare having run.
 */
namespace galrarix.WebApp.QueryBlock
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Text;
  using System.Xml.Serialization;
  using galrarix.Library;
  using galrarix.Query.Command;
  using galrarix.Query.Data;
  using galrarix.Query.Publish;
  using galrarix.Schema;
  using Newtonsoft.Json;

  /// <summary>
  /// Marked for XML serialization under the WebApp.QueryBlock namespace and serialized to JSON
  /// through Newtonsoft; the public fields form the serialized state.
  /// </summary>
  [XmlType("Main", Namespace = "WebApp.QueryBlock"), Serializable]
  public class Main {

    /// <summary>
    /// Incremented by Prepare for each non-duplicate chart cell; Process keeps its own local chart
    /// count and does not read this field.
    /// </summary>
    private int _chartCount = 0;

    /// <summary>
    /// Read only by CacheFileGet; a null value, a disabled flag or an empty code turns caching off
    /// there.
    /// </summary>
    public Cache cache = new Cache();
    /// <summary>
    /// Stored query definitions looked up by code; a cell's code must equal one of these codes
    /// exactly, case included, for Prepare to resolve it.
    /// </summary>
    public List<StorageItem> storage = new List<StorageItem>();
    /// <summary>
    /// Cells to evaluate, each with a sheet, row, column, mode and parameter text; list order
    /// decides which of two identical cells keeps its code and the order of the responses.
    /// </summary>
    public List<QueryItem> queries = new List<QueryItem>();

    /// <summary>
    /// Total-row caption passed to list and sheet queries; Process overwrites it with its default
    /// argument at the start of every call.
    /// </summary>
    public string _totalCaption = "";

    public Main(){
    }

    /// <summary>
    /// Builds a new instance of the runtime type from the JSON and returns it; the current object
    /// is left unchanged, so callers must use the return value.
    /// </summary>
    public Main SerializeStringReadJson(string json) {
      return (Main) JsonConvert.DeserializeObject(json, this.GetType());
    }

    /// <summary>
    /// Writes every public field, including cache, storage and queries, to JSON; indent only
    /// changes the layout.
    /// </summary>
    public string SerializeStringWriteJson(bool indent = false) {
      return JsonConvert.SerializeObject(this, indent ? Formatting.Indented : Formatting.None);
    }
    
    /// <summary>
    /// Linear scan that returns the first storage item whose code equals the argument using an
    /// ordinal, case-sensitive comparison, or null when none matches.
    /// </summary>
    public galrarix.WebApp.QueryBlock.StorageItem FindStorageCode(string code){
      foreach (galrarix.WebApp.QueryBlock.StorageItem s in this.storage)
        if (s.code.Equals(code))
          return s;
      return null;
    }

    /// <summary>
    /// Returns a cache file name for the current resolved queries, or an empty string when caching
    /// is off or no query qualifies. The name joins the cache base name, an optional user or group
    /// segment, a SHA-1 over all eligible queries and a language suffix. Two users therefore share
    /// a file only when the security mode allows it and their queries hash alike.
    /// </summary>
    public string CacheFileGet(Guid userCodeID, Guid userGroupID, string languageCode){

      if((this.cache==null) || (!this.cache.enabled) || (String.IsNullOrEmpty(this.cache.code))) 
        return "";

      // The SP_ marker follows the base name from the publish library and comes before the
      // security and hash segments.
      string cacheFile1 = galrarix.Query.Library.Publish.CacheFileNameBase(this.cache.code) + "SP_";
      // Mode 'user' adds the user GUID and mode 'group' adds the group GUID, both without hyphens
      // and in upper case; any other mode adds nothing, so the name is shared across users.
      if (!String.IsNullOrEmpty(this.cache.securityMode)) {
        string securityText = "";
        if(cache.securityMode.Equals("user"))
          securityText = userCodeID.ToString().Replace("-", "").ToUpper();
        else if (cache.securityMode.Equals("group"))
          securityText = userGroupID.ToString().Replace("-", "").ToUpper();
        if (securityText.Length > 0)
          cacheFile1 += Strings.CodeGroomForInvalidChars(Library.Files.GroomInvalidFileNameChars(securityText)) + "_";
      }
      
      // Each eligible cell adds one bracketed token such as [Sheet1!3:2#mdValue>hash], where hash
      // is the SHA-1 of the resolved query text. Moving a cell, changing its mode or changing any
      // substituted filter value therefore changes the key.
      StringBuilder sb = new StringBuilder(5000);

      foreach (galrarix.WebApp.QueryBlock.QueryItem qi in this.queries) {
        // Lookup and drill cells produce links rather than data, and _duplicate_ cells repeat
        // another cell, so none of them enter the key; cells without a code are skipped too.
        if ((!string.IsNullOrEmpty(qi.code)) && (!qi.mode.Equals("lookup")) && (!qi.mode.Equals("drill")) && (!qi.code.StartsWith("_duplicate_"))) {
          // QueryResolvedGet returns the query Prepare stored for this cell after parameter
          // substitution; a null result leaves the cell out of the key.
          Query.Command.Item q2 = qi.QueryResolvedGet();
          if (q2 != null)
            sb.Append("[" + qi.sheet + "!" + qi.row.ToString() + ":" + qi.col.ToString() + "#" + qi.mode + ">" + Library.Data.HashSHA1(q2.ToString()) + "]");
        }
      }
      // With no token the block has nothing cacheable, so no file name is produced.
      if (sb.Length == 0)
        return "";
      
      // The token string is hashed again so the file name has a fixed length however many cells
      // the block holds.
      string cacheCode = Library.Strings.CodeGroomForInvalidChars(Library.Files.GroomInvalidFileNameChars(Library.Data.HashSHA1(sb.ToString())));
      // Any language code starting with 'en', in any case, gives no suffix; others become an
      // underscore plus upper case, so 'de' gives _DE and 'en-GB' gives nothing.
      if (languageCode.Length > 0) {
        if (languageCode.StartsWith("en", StringComparison.OrdinalIgnoreCase))
          languageCode = "";
        else
           languageCode = "_" + languageCode.ToUpper();
      }
      cacheFile1 += cacheCode + languageCode + ".json";
      return cacheFile1;
    }

    /// <summary>
    /// Evaluates every prepared cell and returns the responses in list order, with chart responses
    /// appended after all the others. It relies on Prepare having attached a response and a
    /// resolved query to each cell. A response that already carries an error from Prepare is passed
    /// through unchanged. dateTimeStart is taken per cell, so each seconds value measures that cell
    /// alone.
    /// </summary>
    public galrarix.WebApp.QueryBlock.ResponseList Process(
      galrarix.Core core, galrarix.Query.Process proc, Guid userSessionID, string queryUniqueCode,
      string baseUrl, string totalCaptionDefault) {

      galrarix.WebApp.QueryBlock.ResponseList responseList = new galrarix.WebApp.QueryBlock.ResponseList();
      galrarix.WebApp.QueryBlock.ResponseItem ri = null;
      // The caption is reset on each call so a previous caller's default does not carry into this
      // run.
      _totalCaption = totalCaptionDefault;
      galrarix.Query.Data.Results res;
      int chartCount = 0;

      foreach (galrarix.WebApp.QueryBlock.QueryItem qi in this.queries) {
        DateTime dateTimeStart = DateTime.Now;
        // Cells without a code received no response in Prepare and are skipped, as are duplicates,
        // which therefore add no response of their own.
        if (qi.code != null && !qi.code.StartsWith("_duplicate_")) {
          // Chart cells are only counted here; they are rendered in one pass after this loop
          // because they share one workbook.
          if (qi.mode.Equals("chart"))
          {
            chartCount++;
          }
          else {
            // The response comes from Prepare. It is added before evaluation, so it stays in the
            // list even when a later step writes an error into it.
            ri = qi.ResponseGet();
            responseList.items.Add(ri);

            if (String.IsNullOrEmpty(ri.errMess)) {
              // Lookup cells were completed in Prepare, which already put the URL and description
              // into the response, so nothing more is done for them here.
              if (!qi.mode.Equals("lookup", StringComparison.OrdinalIgnoreCase)) {
                if (qi.mode.Equals("drill", StringComparison.OrdinalIgnoreCase)) {
                  Query.Command.Item qiDrill = qi.QueryResolvedGet();

                  // A drill cell needs at least one drill item on its query; otherwise the error
                  // value is a cell reference built from the response row and column, each plus
                  // one.
                  if (qiDrill.drill == null || qiDrill.drill.items.Count == 0) {
                    ri.errMess = "Query drill object is not set!";
                    ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                    ri.result.valueStr = Library.Data.ExcelCellRef(ri.row + 1, ri.col + 1);
                  }
                  else {
                    Query.Command.DrillItem drillItemFound = null;
                    // meta.range carries the drill code chosen for this cell; a missing meta is
                    // created so the search below compares against its default range.
                    if (qi.meta == null)
                      qi.meta = new galrarix.WebApp.QueryBlock.QueryItemKendoCellMeta();
                    // Drill items are matched by code ignoring case, and the first match wins.
                    foreach (Query.Command.DrillItem di in qiDrill.drill.items) {
                      if (di.code.Equals(qi.meta.range, StringComparison.OrdinalIgnoreCase)) {
                        drillItemFound = di;
                        break;
                      }
                    }
                    if (drillItemFound == null) {
                      ri.errMess = "Query Drill code '" + qi.meta.range + "' not found!";
                      ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                      ri.result.valueStr = Library.Data.ExcelCellRef(ri.row + 1, ri.col + 1);
                    }
                    else {
                      // The whole title mapping sits in one try block, so any failure in it is
                      // ignored and the drill goes ahead with whatever tags were already set.
                      try {
                        //When a drill item title includes a command prefix (for example %%%<COLUMN>), front end should send qci.valueList populated with a column index (integer) according to distClickCode config inside report object:< div class="report-drill-item">.this attribute allows to distinguish the selected drill when multiple drill items exist.setting is not required otherwise.

                        if (qi.meta.valueList.Length > 0) {
                          // cntOutput counts only visible outputs, so the indexes here are
                          // positions among visible columns. Visible outputs whose filterLink
                          // starts with '(' mark a block from colStart to colEnd whose title count
                          // can vary; outputs before and after that block get fixed titles.
                          int cntOutput = -1;
                          bool doCols = false;
                          int colStart = -1;
                          int colEnd = -1;

                          foreach (galrarix.Query.Command.OutputItem outputItem1 in qiDrill.output.items) {
                            if (outputItem1.hidden)
                              continue;
                            cntOutput++;
                            if (!String.IsNullOrEmpty(outputItem1.attributes.filterLink))
                              if (outputItem1.attributes.filterLink.StartsWith("(")) {
                                doCols = true;
                                if (colStart == -1)
                                  colStart = cntOutput;
                                colEnd = cntOutput;
                              }
                          }
                          // Titles are written into the tag of outputs on qiDrill, the same query
                          // object that PrepareForDrillThrough receives below.
                          string[] titles = qi.meta.valueList.Split('\t');

                          // Without a variable block, titles map one to one onto visible outputs;
                          // an index past the end of titles throws into the empty catch and leaves
                          // that tag as it was.
                          if (!doCols) {
                            cntOutput = -1;
                            foreach (galrarix.Query.Command.OutputItem outputItem1 in qiDrill.output.items) {
                              if (outputItem1.hidden) continue;
                              cntOutput++;
                              try {
                                outputItem1.tag = titles[cntOutput];
                              }
                              catch {
                              }
                            }
                          }
                          else {
                            // Outputs before the block take titles by the same visible index, so
                            // with colStart 2 the first two visible outputs get titles[0] and
                            // titles[1].
                            for (int c1 = 0; c1 < colStart; c1++) {
                              cntOutput = -1;
                              foreach (galrarix.Query.Command.OutputItem outputItem1 in qiDrill.output.items) {
                                if (outputItem1.hidden)
                                  continue;
                                cntOutput++;
                                if (c1 == cntOutput) {
                                  try {
                                    outputItem1.tag = titles[cntOutput];
                                    break;
                                  }
                                  catch {
                                    break;
                                  }
                                }
                              }
                            }

                            // Outputs after the block take titles counted from the end of the
                            // array. With six visible outputs, a block at positions 2 to 3 and
                            // eight titles, position 4 gets titles[8-(6-4)] = titles[6] and
                            // position 5 gets titles[7], however many titles the block used.
                            for (int c1 = (colEnd + 1); c1 <= qiDrill.output.items.Count; c1++) {
                              cntOutput = -1;
                              foreach (galrarix.Query.Command.OutputItem outputItem1 in qiDrill.output.items) {
                                if (outputItem1.hidden)
                                  continue;
                                cntOutput++;
                                if (c1 == cntOutput) {
                                  try {
                                    int t1 = titles.Length - (qiDrill.output.items.Count - c1);
                                    outputItem1.tag = titles[t1];
                                    break;
                                  }
                                  catch {
                                    break;
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                      catch {
                      }

                      // The drill item receives a query derived from the drill query and the item;
                      // the non-link branch below serializes that query into the URL.
                      drillItemFound.queryItem = galrarix.Query.Library.Filter.PrepareForDrillThrough(qiDrill, drillItemFound);

                      // A successful drill returns valueType 'drill', with the link in valueStr
                      // and the resolved title in meta.code.
                      ri.errMess = "";
                      ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                      ri.result.valueStr = "";
                      ri.result.valueType = "drill";
                      ri.result.meta = new galrarix.WebApp.QueryBlock.ResponseItemResultMeta();

                      // When titleReport is set it replaces title as the display text.
                      string resultCode1 = (String.IsNullOrEmpty(drillItemFound.titleReport) ? drillItemFound.title : drillItemFound.titleReport);
                      // Only a title with a closing brace is resolved. '{%' blocks are masked as
                      // '_[%' while the two resolver calls run and are restored afterwards, so
                      // those calls see '_[%' instead of '{%'.
                      if (resultCode1.Contains("}")) {

                        resultCode1 = resultCode1.Replace("{%", "_[%");
                        resultCode1 = galrarix.Query.Library.Filter.DrillThroughResolve(resultCode1, qiDrill, drillItemFound, baseUrl, false);
                        galrarix.Library.Resolver resolver1 = new galrarix.Library.Resolver(qiDrill);
                        resultCode1 = resolver1.UserTitleResolved(userSessionID, core, resultCode1, qiDrill);
                        resultCode1 = resultCode1.Replace("_[%", "{%");
                      }
                      ri.result.meta.code = resultCode1;

                      // Link items get their URL from the filter library; any other content type
                      // gets a Report URL carrying the whole drill query.
                      if (drillItemFound.contentType == Query.Command.DrillItem.ContentType.Link) {
                        string resultCode = galrarix.Query.Library.Filter.PrepareForDrillThroughLink(qiDrill, drillItemFound, baseUrl, true, true);
                        ri.result.valueStr = resultCode;
                      }
                      else {
                        // The query is serialized to JSON, zipped and Base64 encoded, then given
                        // the _QZ_ prefix, the same form Prepare uses for lookup URLs.
                        string qStor = "_QZ_" + Library.Strings.Base64ZipEncode(drillItemFound.queryItem.SerializeStringWriteJson(), false); // new storage item everytime its filter resolved at run time, otherwise they overlap as the filter has diff filtervalues each time
                        string drillThroughLink = "&query=" + Library.Data.UrlEncode(qStor);
                        string drillContent = galrarix.Query.Library.Filter.DrillThroughQueryContentType(qiDrill, drillItemFound, baseUrl, "", false);

                        // The final link asks the Report page for the encoded query with prompts
                        // suppressed, followed by the content-type parameters from
                        // DrillThroughQueryContentType.
                        drillThroughLink = baseUrl + "Report?query=" + Library.Data.UrlEncode(qStor) + "&promptSuppress=1" + drillContent;
                        
                        ri.result.valueStr = drillThroughLink;
                      }
                    }
                  }
                }
                else {
                  // Every other mode runs its resolved query first; the mode is checked against
                  // the known types only after execution succeeds.
                  Query.Command.Item qiMain = qi.QueryResolvedGet();

                  // List and sheet modes compute totals unless the active options carry the
                  // <SupTotalRow> hint, and they receive the block's total caption; a missing
                  // options object is created so these settings can be stored.
                  if (qi.mode.Equals("mdList", StringComparison.OrdinalIgnoreCase) || qi.mode.Equals("mdSheet", StringComparison.OrdinalIgnoreCase)) {
                    if (qiMain.options == null) 
                      qiMain.options = new Query.Command.Options(); 
                    if ((qiMain.options.Active() && qiMain.options.hints.Contains("<SupTotalRow>")))
                      qiMain.options.calcTotals = false;
                    else
                      qiMain.options.calcTotals = true;

                    qiMain.options.TotalCaptionSet(_totalCaption);
                  }

                  // Execute fills res on success; on failure the status message on the query
                  // becomes the response error.
                  if (proc.Execute(userSessionID, qiMain, true, out res)) {

                    ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                    // rowCount first holds the raw result row count; value mode overwrites it with
                    // 1, and table modes also report their own counts in meta.
                    ri.result.rowCount = res.row.items.Count;
                    DateTime dateTimeExecuted = DateTime.Now;
                    ri.result.seconds = Math.Round(dateTimeExecuted.Subtract(dateTimeStart).TotalSeconds, 4);

                    // Value mode reduces the result to one scalar from the first row, typed as
                    // null, num, date or str for the client.
                    if (qi.mode.Equals("mdValue", StringComparison.OrdinalIgnoreCase)) {
                      // An empty result still reports one row, with a null value and a zero
                      // number.
                      if (ri.result.rowCount == 0) {
                        ri.result.rowCount = 1;
                        ri.result.valueType = "null";
                        ri.result.valueNum = 0;
                        ri.result.valueStr = null;
                      }
                      else {
                        ri.result.rowCount = 1;
                        object firstVal;
                        firstVal = res.row.items[0].cell[0].value;
                        // When the first column is hidden and more columns exist, the first
                        // visible column supplies the value instead; if none is visible, the first
                        // column's value stands.
                        if ((res.column.items.Count > 1) && (res.column.items[0].hidden)) {
                          try {
                            for (int c1 = 1; c1 < res.column.items.Count; c1++) {
                              if (!res.column.items[c1].hidden) {
                                firstVal = res.row.items[0].cell[c1].value;
                                break;
                              }
                            }
                          }
                          catch {
                          }
                        }

                        if (firstVal == null) {
                          ri.result.valueType = "null";
                          ri.result.valueNum = 0;
                          ri.result.valueStr = null;
                        }
                        else if ((firstVal is decimal) || (firstVal is int) || (firstVal is long) ||
                            (firstVal is double) || (firstVal is float)) {
                          // decimal, int, long, double and float values become valueNum; other
                          // numeric types, such as short, fall through to the string branch.
                          ri.result.valueType = "num";
                          ri.result.valueNum = Library.Data.ValDouble(firstVal);
                        }
                        else if (firstVal is DateTime) {
                          ri.result.valueType = "date";
                          // Dates become JavaScript Date constructor text. The month is reduced by
                          // one because JavaScript months count from zero, and the time part is
                          // written only when hour, minute or second is non-zero.
                          DateTime d1 = (DateTime)firstVal;
                          if ((d1.Hour == 0) && (d1.Minute == 0) && (d1.Second == 0))
                            ri.result.valueStr = "new Date(" + d1.Year + "," + (d1.Month - 1) + "," + d1.Day + ")";
                          else
                            ri.result.valueStr = "new Date(" + d1.Year + "," + (d1.Month - 1) + "," + d1.Day
                                + "," + d1.Hour + "," + d1.Minute + "," + d1.Second + ")";
                        }
                        else {
                          ri.result.valueType = "str";
                          ri.result.valueStr = firstVal.ToString();
                        }
                      }
                    }
                    else if (qi.mode.Equals("mdTable", StringComparison.OrdinalIgnoreCase)
                      || qi.mode.Equals("mdList", StringComparison.OrdinalIgnoreCase)
                      || qi.mode.Equals("mdSheet", StringComparison.OrdinalIgnoreCase)) {
                      // Table, list and sheet modes return the full result as nested array text in
                      // valueStr, plus format instructions and column metadata; valueType is the
                      // mode in lower case, such as mdtable, mdlist or mdsheet.
                      ri.result.valueType = qi.mode.ToLower().Replace("galrarix", "");
                      ri.result.valueNum = 0;
                      ri.result.valueStr = null;
                      ri.result.meta = new galrarix.WebApp.QueryBlock.ResponseItemResultMeta();
                      galrarix.WebApp.QueryBlock.ResponseItemResultCatFormat rifc = null;

                      // recordCount is taken before a placeholder row may be added, so an empty
                      // result reports 0 here while meta.rowCount below reports 1.
                      ri.result.meta.recordCount = res.row.items.Count;

                      // An empty result gets one placeholder row holding 0 for numbers, a fixed
                      // early date for dates and an empty string otherwise. This ensures the row-0
                      // format list and the output array always have a first row.
                      if (res.row.items.Count == 0) {
                        Query.Data.RowItem rowCreate = new RowItem();
                        foreach (galrarix.Query.Data.ColumnItem colItem in res.column.items) {
                          if (colItem.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                            rowCreate.Add(0);
                          else if (colItem.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                            rowCreate.Add(new DateTime(1901, 1, 1));
                          else
                            rowCreate.Add("");
                        }
                        res.row.Add(rowCreate);
                      }

                      // The buffer is sized from about ten characters per cell and then rounded up
                      // to 5000, 10000 or 20000, or capped at 100000. For example, 100 rows by 8
                      // columns gives 8000 and becomes 10000, 3 by 4 gives 120 and becomes 5000,
                      // and 40000 stays as computed.
                      int StringBuilderLength = res.row.items.Count * res.column.items.Count * 10;
                      if (StringBuilderLength < 5000)
                        StringBuilderLength = 5000;
                      else if (StringBuilderLength < 10000)
                        StringBuilderLength = 10000;
                      else if (StringBuilderLength < 20000)
                        StringBuilderLength = 20000;
                      else if (StringBuilderLength > 100000)
                        StringBuilderLength = 100000;

                      StringBuilder sb = new StringBuilder(StringBuilderLength);

                      // cc counts visible columns and becomes the table width used for whole-row
                      // formats and for meta.colCount.
                      int cc = 0;
                      int catRow = -1;
                      int catCol = -1;
                      string catVal = "";
                      bool iconColumn = false;
                      for (int ci = 0; ci < res.column.items.Count; ci++) {
                        galrarix.Query.Data.ColumnItem c = res.column.items[ci];
                        // A hidden column whose caption contains <null> and whose dynamic type is
                        // IsChild is made visible; a caption of exactly <null> is shown as
                        // _blank_, and otherwise the marker is removed.
                        if (c.hidden) {
                          if (c.caption.Contains("<null>")) {
                            if (c.GetDynamicType() == ColumnItem.DynamicType.IsChild) {
                              c.hidden = false;
                              if (c.caption.Equals("<null>"))
                                c.caption = "_blank_";
                              else
                                c.caption = c.caption.Replace("<null>", "");
                            }
                          }
                          if (c.hidden)
                            continue;
                        }
                        cc++;
                        // For each visible string column, an entry such as string[3,3]=1 is
                        // appended to the first row's cat after a _format: prefix or a |
                        // separator, using the column's visible position; any such column also
                        // turns on icon replacement for string cells.
                        if ((c.dataType == galrarix.Schema.Field.CalDataType.String) || (c.dataType == galrarix.Schema.Field.CalDataType.String)) {
                          if (res.row.items[0].cat.Length == 0)
                            res.row.items[0].cat = "_format:";
                          else
                            res.row.items[0].cat += "|";
                          res.row.items[0].cat += res.column.items[ci].dataType.ToString().ToLower() + "[" + cc.ToString() + "," + cc.ToString() + "]=1";
                          if (c.dataType == galrarix.Schema.Field.CalDataType.String)
                            iconColumn = true;
                        }
                      }

                      // The format parsing and the cell writing share catRow, the zero-based row
                      // index used for format rows and for the comma between row arrays.
                      catRow = -1;
                      catCol = -1;
                      catVal = "";
                      sb.Append("[");
                      foreach (galrarix.Query.Data.RowItem r in res.row.items) {
                        catRow++;
                        if (r.cat.Length > 0) {
                        // oneGet is true only for the System product's ReportRow table; in that
                        // case colour names in format entries are converted to HTML colours.
                        bool oneGet = (qiMain.tableCode.Equals("ReportRow") && qiMain.productCode.Equals("System"));
                        if (ri.result.format == null)
                            ri.result.format = new List<galrarix.WebApp.QueryBlock.ResponseItemResultCatFormat>();
                          // Format rows are placed two rows below the query cell's row plus the
                          // row index; a whole-row format covers cc columns starting at the query
                          // cell's column.
                          rifc = new galrarix.WebApp.QueryBlock.ResponseItemResultCatFormat(qi.row + 2 + catRow, qi.col);
                          rifc.count = cc;
                          // A cat starting with {S:1 to {S:5 gives the row one of five background
                          // colours and, unless the cat mentions fweight, a bold entry as well;
                          // {T:} gives its own background colour under the same bold rule.
                          if (r.cat.StartsWith("{S:")) {
                            rifc.meth = "bcolor";
                            if (r.cat.StartsWith("{S:1"))
                              rifc.value = "#FBEBDA";
                            else if (r.cat.StartsWith("{S:2"))
                              rifc.value = "#FFFFC4";
                            else if (r.cat.StartsWith("{S:3"))
                              rifc.value = "#C4FFFF";
                            else if (r.cat.StartsWith("{S:4"))
                              rifc.value = "#AFFCCB";
                            else if (r.cat.StartsWith("{S:5"))
                              rifc.value = "#EFD7FD";
                            ri.result.format.Add(rifc);
                            if (!r.cat.Contains("fweight"))
                              ri.result.format.Add(new galrarix.WebApp.QueryBlock.ResponseItemResultCatFormat("fweight", rifc.row, rifc.col, rifc.count, "1"));
                          }
                          else if (r.cat.StartsWith("{T:}")) {
                            rifc.meth = "bcolor";
                            rifc.value = "#D1E6EC";
                            ri.result.format.Add(rifc);
                            if (!r.cat.Contains("fweight"))
                              ri.result.format.Add(new galrarix.WebApp.QueryBlock.ResponseItemResultCatFormat("fweight", rifc.row, rifc.col, rifc.count, "1"));
                          }
                          // The text after the first _format: is a |-separated list of entries
                          // shaped like method[col,count]=value.
                          if (r.cat.Contains("_format:")) {
                            r.cat = Strings.MidZ(r.cat, r.cat.IndexOf("_format:") + "_format:".Length, r.cat.Length);

                            // When the remainder itself starts with _format, every further
                            // _format: becomes a separator, so several format lists in one cat are
                            // read as one list.
                            if (r.cat.StartsWith("_format"))
                              r.cat = r.cat.Replace("_format:", "|");
                            string[] cats1 = r.cat.Split('|');
                            string[] cats2;
                            string cats21;
                            string cats22;
                            string cats3 = "";
                            int cats3s1 = 0;
                            int cats3s2 = 0;
                            int cats3s3 = 0;
                            foreach (string s1 in cats1) {
                              // A malformed entry throws into the empty catch below and is skipped
                              // without stopping the rest of the list.
                              try {
                                string s11;
                                if (s1.StartsWith("expandUp") || s1.StartsWith("collapseUp")) {
                                  s11 = s1.Replace("Up", "Up[0,0]");
                                  continue;
                                }
                                else s11 = s1;

                                // An entry needs '[' after its first character and ']' at or after
                                // it; entries lacking either, or lacking a comma inside the
                                // brackets, are skipped.
                                cats3s1 = s11.IndexOf("[");
                                cats3s2 = s11.IndexOf("]");
                                cats3s3 = s11.IndexOf("=");
                                if (!((cats3s1 > 0) && (cats3s2 >= cats3s1)))
                                  continue;

                                rifc = new galrarix.WebApp.QueryBlock.ResponseItemResultCatFormat(qi.row + 2 + catRow, qi.col);
                                cats3 = s11.Substring(cats3s1 + 1, cats3s2 - cats3s1 - 1);
                                if (!cats3.Contains(","))
                                  continue;
                                cats2 = cats3.Split(',');
                                // Inside the brackets the first number is the starting column and
                                // the second the ending column, both one-based within the table. A
                                // start of 0 means 1, and an end of 0 or 99 means the last visible
                                // column. With the query cell at column 3, bcolor[2,4]=red becomes
                                // col 4 with count 3, covering table columns 2 to 4. An end before
                                // the start drops the entry.
                                rifc.col = Library.Data.ValInt(cats2[0]);
                                rifc.count = Library.Data.ValInt(cats2[1]);
                                if (rifc.count == 99)
                                  rifc.count = cc;
                                if (rifc.col == 0)
                                  rifc.col = 1;
                                if (rifc.count == 0)
                                  rifc.count = cc;

                                if (rifc.count < rifc.col)
                                  continue;
                                rifc.count = rifc.count - rifc.col + 1;
                                rifc.col = qi.col + rifc.col - 1;
                                // The method is the trimmed, lower-cased text before '[' and the
                                // value is the text after '='.
                                cats21 = s11.Substring(0, cats3s1).Trim().ToLower();
                                cats22 = Strings.MidZ(s11, cats3s3 + 1, s11.Length);
                                rifc.meth = cats21;
                                if ("coltext".Contains(cats21)) {
                                  rifc.value = cats22.TrimEnd();
                                  ri.result.format.Add(rifc);
                                }
                                else if ("clear".Contains(cats21)) {
                                  rifc.value = "";
                                  ri.result.format.Add(rifc);
                                }
                                else if ("bcolor,fcolor".Contains(cats21)) {
                                  // The comma list lets either bcolor or fcolor through; an empty
                                  // colour drops the entry.
                                  rifc.value = cats22.Trim();
                                  if (rifc.value.Length == 0)
                                    continue;
                                  if (oneGet)
                                    rifc.value = Library.Data.ColorConvertDrawingToHtlm(new FormatItem().ConvertToDrawingColor(rifc.value, true));
                                  ri.result.format.Add(rifc);
                                }
                                else if ("fsize".Equals(cats21)) {
                                  rifc.value = cats22.Trim();
                                  if (rifc.value.Length == 0)
                                    continue;

                                  // Font sizes become a whole pixel number. CSS keywords map to
                                  // fixed values from 5 to 20, a 'pt' value is scaled by 92/72 so
                                  // 12pt gives about 15.3 before ValInt, and anything else is read
                                  // as pixels after removing 'px'. Results under 5 drop the entry.
                                  int fSizeVal = 12;
                                  if (rifc.value.Equals("xx-small", StringComparison.OrdinalIgnoreCase))
                                    fSizeVal = 5;
                                  else if (rifc.value.Equals("x-small", StringComparison.OrdinalIgnoreCase))
                                    fSizeVal = 7;
                                  else if (rifc.value.Equals("small", StringComparison.OrdinalIgnoreCase))
                                    fSizeVal = 8;
                                  else if (rifc.value.Equals("medium", StringComparison.OrdinalIgnoreCase))
                                    fSizeVal = 10;
                                  else if (rifc.value.Equals("xxx-large", StringComparison.OrdinalIgnoreCase))
                                    fSizeVal = 20;
                                  else if (rifc.value.Equals("xx-large", StringComparison.OrdinalIgnoreCase))
                                    fSizeVal = 16;
                                  else if (rifc.value.Equals("x-large", StringComparison.OrdinalIgnoreCase))
                                    fSizeVal = 14;
                                  else if (rifc.value.Equals("large", StringComparison.OrdinalIgnoreCase))
                                    fSizeVal = 12;
                                  else if (rifc.value.Contains("pt"))
                                    fSizeVal = Library.Data.ValInt(Library.Data.ValFloat(rifc.value.Replace("pt", "")) / 72 * 92); // px in browsers is actually notches
                                  else
                                    fSizeVal = Library.Data.ValInt(rifc.value.Replace("px", ""));
                                  if (fSizeVal < 5)
                                    continue;
                                  rifc.value = fSizeVal.ToString("N0");
                                  ri.result.format.Add(rifc);
                                }
                                else if ("fweight".Equals(cats21)) {
                                  // Font weight is reduced to a flag: an empty value, or one
                                  // starting with normal or false, gives 0, and anything else,
                                  // such as bold, gives 1.
                                  rifc.value = cats22.Trim();
                                  if ((rifc.value.Length == 0) || (rifc.value.StartsWith("normal", StringComparison.OrdinalIgnoreCase)) || (rifc.value.StartsWith("false", StringComparison.OrdinalIgnoreCase)))
                                    rifc.value = "0";
                                  else
                                    rifc.value = "1";
                                  ri.result.format.Add(rifc);
                                }
                                else if ("colalign".Equals(cats21)) {
                                  // Only right, left and center alignments are kept; any other
                                  // value is dropped without an error.
                                  rifc.value = cats22.Trim().ToLower();
                                  if (rifc.value.Length == 0)
                                    continue;
                                  if (rifc.value.Equals("right") || rifc.value.Equals("left") || rifc.value.Equals("center"))
                                    ri.result.format.Add(rifc);
                                }
                                else if ("lstyle".Equals(cats21)) {
                                  rifc.value = cats22.Trim().ToLower();
                                  if (rifc.value.Length == 0)
                                    continue;
                                  ri.result.format.Add(rifc);
                                }
                                else if ("html".Equals(cats21)) {
                                  // html and icon entries take no value from the cat; their value
                                  // is the last table row, rifc.row plus the row count minus one,
                                  // so row 5 with 10 rows gives 14.
                                  rifc.value = (rifc.row + res.row.items.Count - 1).ToString();
                                  ri.result.format.Add(rifc);
                                }
                                else if ("icon".Equals(cats21)) {
                                  rifc.value = (rifc.row + res.row.items.Count - 1).ToString();
                                  ri.result.format.Add(rifc);
                                }
                                else if ("collapseUp".Equals(cats21)) {
                                  rifc.value = cats22.Trim().ToLower();
                                  if (rifc.value.Length == 0)
                                    continue;
                                  ri.result.format.Add(rifc);
                                }
                                else if ("expandUp".Equals(cats21)) {
                                  rifc.value = cats22.Trim().ToLower();
                                  if (rifc.value.Length == 0)
                                    continue;
                                  ri.result.format.Add(rifc);
                                }
                              }
                              catch {
                              }
                            }
                          }
                        }
                        // Rows are separated by a comma and a newline; the first row has no
                        // separator before it.
                        if (catRow > 0)
                          sb.Append(",\n");
                        sb.Append("[");

                        catCol = -1;
                        cc = 0;
                        // catCol walks every column so it indexes r.cell directly, while cc counts
                        // only the visible columns for comma placement.
                        foreach (galrarix.Query.Data.ColumnItem col in res.column.items) {
                          catCol++;
                          if (!col.hidden) {
                            cc++;
                            if (cc > 1)
                              sb.Append(",");
                            // A null cell value is written as the literal null, whatever the
                            // column type.
                            if (r.cell[catCol].value == null)
                              sb.Append("null");
                            else if (col.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number) {
                              // Number columns can still hold text or dates; those values are
                              // quoted instead of written bare.
                              if ((r.cell[catCol].value is String) || (r.cell[catCol].value is DateTime))
                                sb.Append("\"" + Strings.JSONEncode(r.cell[catCol].value.ToString()) + "\"");
                              else {
                                // Numbers are normalized to a dot decimal and their trailing zeros
                                // trimmed: 3.000000 becomes 3, 12.500000 becomes 12.50, and 1,25
                                // in a comma-decimal culture becomes 1.25.
                                catVal = r.cell[catCol].value.ToString().Replace(",", ".");
                                if (catVal.EndsWith(".000000"))
                                  catVal = catVal.Replace(".000000", "");
                                else if (catVal.Contains(".") && catVal.EndsWith("0000"))
                                  catVal = Strings.ReplaceLast(catVal, "0000", "");
                                sb.Append(catVal);
                              }
                            }
                            else if (col.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date) {
                              // DateTime values in date columns use the same Date constructor text
                              // as value mode; decimal, int and double values are written as bare
                              // numbers, and anything else is quoted.
                              if (r.cell[catCol].value is DateTime) {
                                DateTime d1 = (DateTime)r.cell[catCol].value;
                                if ((d1.Hour == 0) && (d1.Minute == 0) && (d1.Second == 0))
                                  sb.Append("new Date(" + d1.Year + "," + (d1.Month - 1) + "," + d1.Day + ")");
                                else
                                  sb.Append("new Date(" + d1.Year + "," + (d1.Month - 1) + "," + d1.Day
                                    + "," + d1.Hour + "," + d1.Minute + "," + d1.Second + ")");
                              }
                              else if ((r.cell[catCol].value is decimal) || (r.cell[catCol].value is int) || (r.cell[catCol].value is double))
                                sb.Append((r.cell[catCol].value).ToString().Replace(",", "."));
                              else
                                sb.Append("\"" + Strings.JSONEncode(r.cell[catCol].value.ToString()) + "\"");
                            }
                            else {
                              // In tables with a string column, a string cell starting with _icon:
                              // is rewritten in place to an img tag pointing at the Image page
                              // with the icon code, so the row data itself changes before it is
                              // encoded.
                              if (iconColumn && r.cell[catCol].value.ToString().StartsWith("_icon:")) {
                                r.cell[catCol].value = "<img class='sl-icode' src=\"" + baseUrl + "Image/?icode=" + r.cell[catCol].value.ToString().Replace("_icon:", "") + "\">";
                              }

                              sb.Append("\"" + Strings.JSONEncode(r.cell[catCol].value.ToString()) + "\"");
                            }
                          }
                        }
                        sb.Append("]");
                      }
                      sb.Append("]\n");

                      // valueStr is JavaScript-style array text rather than strict JSON, because
                      // dates are written as new Date calls.
                      ri.result.valueStr = sb.ToString();
                      // A meta created here, or an existing meta with a null value, gets a value
                      // object before it is read.
                      if (qi.meta == null) {
                        qi.meta = new galrarix.WebApp.QueryBlock.QueryItemKendoCellMeta();
                        qi.meta.value = new galrarix.WebApp.QueryBlock.QueryItemKendoCellMetaTableValue();
                      }

                      if (qi.meta.value == null)
                        qi.meta.value = new galrarix.WebApp.QueryBlock.QueryItemKendoCellMetaTableValue();
                      // The table code, previous row count and hasTotal come from the meta the
                      // client sent back for this cell.
                      ri.result.meta.code = qi.meta.value.code;
                      // With 10 rows recorded last time and 12 now, rowAdjCount is 2 and rowAdjAt
                      // is the query row plus 11.
                      int tableRowCount = qi.meta.value.rowCount;
                      ri.result.meta.rowAdjCount = res.row.items.Count - tableRowCount; // the difference from current to previous run

                      ri.result.meta.hasTotal = qi.meta.value.hasTotal;
                      ri.result.meta.rowAdjAt = qi.row + 1 + tableRowCount; // Not tested with row header
                      // meta.rowCount is never below 1, which matches the placeholder row added
                      // for empty results.
                      ri.result.meta.rowCount = res.row.items.Count < 1 ? 1 : res.row.items.Count;
                      ri.result.meta.colCount = cc;

                      DateTime dateTimeStop = DateTime.Now;
                      TimeSpan timeSpan = dateTimeStop.Subtract(dateTimeStart);
                      // seconds is recomputed here, so table responses include the time spent
                      // building the text and formats.
                      ri.result.seconds = Math.Round(timeSpan.TotalSeconds, 4);

                      // useDataCol records whether any visible column code had both :# and _DC;
                      // such columns are completed from their base column after this loop.
                      bool useDataCol = false;
                      foreach (galrarix.Query.Data.ColumnItem col in res.column.items) {
                        if (!col.hidden) {
                          galrarix.WebApp.QueryBlock.ResponseItemResultMetaColumns resultColItem = new galrarix.WebApp.QueryBlock.ResponseItemResultMetaColumns();
                          resultColItem.code = col.uniqueCode;
                          resultColItem.headerText = col.caption;

                          // A code containing :# is cut at that marker, so Amount:#1 is matched as
                          // Amount.
                          if (resultColItem.code.Contains(":#"))
                            if (resultColItem.code.Contains("_DC")) {//ST.2205X 3 
                              resultColItem.code = Strings.MidZ(resultColItem.code, 0, resultColItem.code.IndexOf(":#"));
                              useDataCol = true;
                            }
                            else
                              resultColItem.code = Strings.MidZ(resultColItem.code, 0, resultColItem.code.IndexOf(":#"));

                          bool found = false;

                          // Client column settings are matched by code first, comparing
                          // case-insensitively with underscores and apostrophes removed; when
                          // several match, the last match's settings stand.
                          if (qi.meta.value.columns != null)
                            foreach (galrarix.WebApp.QueryBlock.QueryItemKendoCellMetaTableValueColumnItem cellColItem in qi.meta.value.columns)
                              if (resultColItem.code.Replace("_", "").Replace("'", "").Equals(cellColItem.code.Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase)) {
                                found = true;
                                resultColItem.map = cellColItem.map;
                                resultColItem.headerAlign = cellColItem.headerAlign;
                                resultColItem.headerBC = cellColItem.headerBC;
                                resultColItem.headerFC = cellColItem.headerFC;
                                resultColItem.headerWidth = cellColItem.headerWidth;
                                resultColItem.dataFormat = cellColItem.dataFormat;
                                resultColItem.dataAlign = cellColItem.dataAlign;
                                resultColItem.dataIsHtml = cellColItem.dataIsHtml;
                                resultColItem.totalFormula = cellColItem.totalFormula;
                                resultColItem.totalFormat = cellColItem.totalFormat;
                                resultColItem.totalAlign = cellColItem.totalAlign;
                                resultColItem.totalBC = cellColItem.totalBC;
                                resultColItem.totalFC = cellColItem.totalFC;
                                resultColItem.totalText = cellColItem.totalText;
                              }

                          // Without a code match, columns that are not _DC#-style fall back to
                          // comparing their groomed header text with client columns that have a
                          // non-empty header.
                          if (!found)
                            if ((!col.uniqueCode.Contains("_DC") || (!(col.uniqueCode.Contains("#"))))) {//ST.2205X 4
                              if (qi.meta.value.columns != null)
                                foreach (galrarix.WebApp.QueryBlock.QueryItemKendoCellMetaTableValueColumnItem cellColItem in qi.meta.value.columns)
                                  if (cellColItem.headerText.Length > 0)
                                    if (Strings.CodeGroomForInvalidChars(resultColItem.headerText, true, true).Equals(Strings.CodeGroomForInvalidChars(cellColItem.headerText, true, true), StringComparison.OrdinalIgnoreCase)) {
                                      found = true;
                                      resultColItem.map = cellColItem.map;
                                      resultColItem.headerAlign = cellColItem.headerAlign;
                                      resultColItem.headerBC = cellColItem.headerBC;
                                      resultColItem.headerFC = cellColItem.headerFC;
                                      resultColItem.headerWidth = cellColItem.headerWidth;
                                      resultColItem.dataFormat = cellColItem.dataFormat;
                                      resultColItem.dataAlign = cellColItem.dataAlign;
                                      resultColItem.dataIsHtml = cellColItem.dataIsHtml;
                                      resultColItem.totalFormula = cellColItem.totalFormula;
                                      resultColItem.totalFormat = cellColItem.totalFormat;
                                      resultColItem.totalAlign = cellColItem.totalAlign;
                                      resultColItem.totalBC = cellColItem.totalBC;
                                      resultColItem.totalFC = cellColItem.totalFC;
                                      resultColItem.totalText = cellColItem.totalText;
                                    }
                            }

                          // The query's output definitions then override header colours, width and
                          // alignment wherever they set them. dataFormat comes from the output's
                          // number or date format only when no client setting supplied one. The
                          // first matching output ends the search.
                          found = false;
                          foreach (galrarix.Query.Command.OutputItem o1 in qiMain.output.items) {
                            if (resultColItem.code.Replace("_", "").Replace("'", "").Equals(o1.name.Replace("_", "")) || col.uniqueCode.Replace("_", "").Equals(o1.name.Replace("_", ""), StringComparison.OrdinalIgnoreCase)) {
                              found = true;
                              string s1;
                              if (o1.attributes.GetFormatBackColor().Length > 0) {
                                s1 = o1.attributes.GetFormatBackColor().ToLower();
                                // A background named dark... or black forces white header text,
                                // which an explicit fore colour below can still override.
                                if (s1.StartsWith("dark", StringComparison.OrdinalIgnoreCase) || s1.Equals("black"))
                                  resultColItem.headerFC = "#ffffff";
                                resultColItem.headerBC = Library.Data.ColorConvertDrawingToHtlm(new FormatItem().ConvertToDrawingColor(s1, true));
                                if (resultColItem.headerBC.Equals("#fffff"))
                                  resultColItem.headerFC = "#000000";
                              }
                              if (o1.attributes.GetFormatForeColor().Length > 0)
                                resultColItem.headerFC = Library.Data.ColorConvertDrawingToHtlm(new FormatItem().ConvertToDrawingColor(o1.attributes.GetFormatForeColor(), true));
                              if (o1.attributes.GetFormatWidth() > 0)
                                resultColItem.headerWidth = o1.attributes.GetFormatWidth();
                              if (o1.attributes.GetFormatColumnHeaderAlign().Length > 0)
                                resultColItem.headerAlign = o1.attributes.GetFormatColumnHeaderAlign().ToLower();
                              if (resultColItem.dataFormat.Length > 0)
                                break;
                              galrarix.Query.Command.OutputFormat of = o1.attributes.GetFormat();
                              if ((of.fNumber != null) && of.fNumber.Active())
                                resultColItem.dataFormat = of.fNumber.GetFormatBuffer(false, true);
                              else if ((of.fDate != null) && of.fDate.Active())
                                resultColItem.dataFormat = of.fDate.format;
                              break;
                            }
                          }

                          ri.result.meta.columns.Add(resultColItem);
                        } // if the column is visible
                      } // loop on columns

                      // Each _DC column without a map copies all display and total settings from
                      // its base column, the code before the last _DC. Its total formula is then
                      // retargeted: with table code T1, base column Amt and suffix _DC1, the
                      // references T1_Totals_Amt, T1_Headers_Amt and T1_Amt gain _DC1. Existing
                      // T1_DC text is masked as <_dc_> during these replacements and restored
                      // afterwards.
                      if (useDataCol) {//ST.2205X 2
                        foreach (galrarix.WebApp.QueryBlock.ResponseItemResultMetaColumns resultColItem in ri.result.meta.columns) {
                          if ((String.IsNullOrEmpty(resultColItem.map)) && resultColItem.code.Contains("_DC")) {
                            string cod1 = Strings.MidZ(resultColItem.code, 0, resultColItem.code.LastIndexOf("_DC"));
                            string cod2 = Strings.MidZ(resultColItem.code, resultColItem.code.LastIndexOf("_DC"), 100);
                            foreach (galrarix.WebApp.QueryBlock.ResponseItemResultMetaColumns resultColItem2 in ri.result.meta.columns) {
                              if (resultColItem2.code.Equals(cod1)) {
                                resultColItem.headerAlign = resultColItem2.headerAlign;
                                resultColItem.headerBC = resultColItem2.headerBC;
                                resultColItem.headerFC = resultColItem2.headerFC;
                                resultColItem.headerWidth = resultColItem2.headerWidth;
                                resultColItem.dataFormat = resultColItem2.dataFormat;
                                resultColItem.dataAlign = resultColItem2.dataAlign;
                                resultColItem.dataIsHtml = resultColItem2.dataIsHtml;
                                resultColItem.totalAlign = resultColItem2.totalAlign;
                                resultColItem.totalBC = resultColItem2.totalBC;
                                resultColItem.totalFC = resultColItem2.totalFC;
                                resultColItem.totalText = resultColItem2.totalText;
                                resultColItem.totalFormat = resultColItem2.totalFormat;
                                resultColItem.totalFormula = resultColItem2.totalFormula;

                                if (resultColItem.totalFormula.Length > 0) {
                                  resultColItem.totalFormula = resultColItem.totalFormula.Replace(ri.result.meta.code + "_DC", "<_dc_>");
                                  string sv1 = ri.result.meta.code + "_Totals_" + resultColItem2.code;
                                  resultColItem.totalFormula = resultColItem.totalFormula.Replace(sv1, sv1 + cod2);
                                  sv1 = ri.result.meta.code + "_Headers_" + resultColItem2.code;
                                  resultColItem.totalFormula = resultColItem.totalFormula.Replace(sv1, sv1 + cod2);
                                  sv1 = ri.result.meta.code + "_" + resultColItem2.code;
                                  resultColItem.totalFormula = resultColItem.totalFormula.Replace(sv1, sv1 + cod2);
                                  resultColItem.totalFormula = resultColItem.totalFormula.Replace("<_dc_>", ri.result.meta.code + "_DC");
                                }

                                break;
                              }
                            }
                          }
                        }
                      }
                    }
                    else {
                      // A mode that executed but is none of mdValue, mdTable, mdList or mdSheet is
                      // reported as an invalid formula type; this seconds value is not rounded,
                      // unlike the others.
                      ri.errMess = "Invalid formula type: qci.mode:" + Library.Strings.FormatObject(qi.mode);
                      ri.result.valueType = "null";
                      ri.result.valueNum = 0;
                      ri.result.valueStr = Library.Data.ExcelCellRef(ri.row, ri.col);
                      DateTime dateTimeStop = DateTime.Now;
                      TimeSpan timeSpan = dateTimeStop.Subtract(dateTimeStart);
                      ri.result.seconds = timeSpan.TotalSeconds;
                    }
                  }
                  else {
                    // The session-missing message from the query status is replaced by a plain
                    // instruction to refresh or sign in; other messages pass through unchanged.
                    ri.errMess = qiMain.status.message;
                    if (ri.errMess.Contains("The query user session details have not been set"))
                      ri.errMess = "User session terminated. Refresh the page or sign in again.";
                    ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                    ri.result.valueStr = Library.Data.ExcelCellRef(ri.row + 1, ri.col + 1);
                    DateTime dateTimeStop = DateTime.Now;
                    TimeSpan timeSpan = dateTimeStop.Subtract(dateTimeStart);
                    ri.result.seconds = Math.Round(timeSpan.TotalSeconds, 4);
                  }
                }
              }
            }
          }
        }
      }

      // Charts are rendered once for the whole block, after all other cells. Every step sits in
      // one try block whose empty catch returns whatever responses were built so far.
      if (chartCount > 0) {
        try {
          // The first chart cell's response carries any error that stops rendering for all charts,
          // so such a failure adds a single error response.
          foreach (galrarix.WebApp.QueryBlock.QueryItem qi in this.queries)
            if (qi.mode.Equals("chart")) {
              ri = qi.ResponseGet();
              ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
              break;
            }

          galrarix.Query.Publish.Item spObject = new galrarix.Query.Publish.Item();
          string errMess2 = "";
          // queryUniqueCode names the published spreadsheet whose workbook serves as the chart
          // template.
          if (!galrarix.Query.Library.Publish.Find(core, queryUniqueCode, out spObject, out errMess2)) {
            ri.errMess = "Chart rendering failed due to Publisher Spreadsheet code " + queryUniqueCode + " not being found:" + errMess2 + " " + errMess2;
            ri.result.valueType = "chart";
            ri.result.valueStr = Library.Data.ExcelCellRef(ri.row, ri.col);
            responseList.items.Add(ri);
            return responseList;
          }

          // Templates are kept per published code in a temp folder, one .xlsx per published
          // version named from lastModified, so a new publish gets a new template file. Each call
          // writes its images into its own folder, named from the session and a random four-digit
          // number.
          string tempFolder1 = Library.Files.TempFolderGet(App.instance.idNo, true, "SpCharts");
          string folderTemplates = tempFolder1 + Library.Files.GroomInvalidFileNameChars(queryUniqueCode.Replace(".", "_"));
          string publishSelect = "V_" + Library.Strings.CodeGroomForInvalidChars(Library.Files.GroomInvalidFileNameChars(Library.Strings.FormatObject(spObject.version.lastModified)));
          string templateFilename = folderTemplates + "\\" + publishSelect + ".xlsx";
          string folderLake = folderTemplates + "\\U_" + userSessionID.ToString().Replace("-", "") + "_" + (new Random()).Next(1000, 9999) + "\\";
          Library.Files.FolderEnsureExists(tempFolder1);
          Library.Files.FolderEnsureExists(folderTemplates);
          bool updateTemplate = false;
          // For a [FileLink] spreadsheet, the linked file is copied into the template folder when
          // the template is missing or its last write time differs from the link's. If the link is
          // missing or the copy throws, an existing template is still used; the call ends with an
          // error only when no template exists.
          if (spObject.excel.options.Contains("[FileLink]")) {
            try {
              if (System.IO.File.Exists(spObject.excel.importFileName)) {
                System.IO.FileInfo fileInfoLink = new System.IO.FileInfo(spObject.excel.importFileName);
                if (!System.IO.File.Exists(templateFilename)) {
                  System.IO.File.Copy(spObject.excel.importFileName, templateFilename);
                  updateTemplate = true;
                }
                else {
                  System.IO.FileInfo fileInfoTemplate = new System.IO.FileInfo(templateFilename);
                  if (fileInfoTemplate.LastWriteTime != fileInfoLink.LastWriteTime) {
                    System.IO.File.Copy(spObject.excel.importFileName, templateFilename, true);
                    updateTemplate = true;
                  }
                }
              }
              else if (!System.IO.File.Exists(templateFilename)) {
                ri.errMess = "Chart rendering failed due to Publisher Spreadsheet is using a Excel file links(Try importing instead) :" + spObject.excel.importFileName;
                ri.result.valueType = "chart";
                ri.result.valueStr = Library.Data.ExcelCellRef(ri.row, ri.col);
                responseList.items.Add(ri);
                return responseList;
              }
            }
            catch (Exception ex) {
              if (!System.IO.File.Exists(templateFilename)) {
                ri.errMess = "Chart rendering failed due to Publisher Spreadsheet is using a Excel file links(Try importing instead) :" + spObject.excel.importFileName + " " + ex.Message;
                ri.result.valueType = "chart";
                ri.result.valueStr = Library.Data.ExcelCellRef(ri.row, ri.col);
                responseList.items.Add(ri);
                return responseList;
              }
            }
          }
          else if (!System.IO.File.Exists(templateFilename)) {
            // Otherwise the template is written once from the stored workbook bytes and reused by
            // later calls for the same version.
            System.IO.File.WriteAllBytes(templateFilename, spObject.excel.buffer);
            updateTemplate = true;
          }

          Library.Files.FolderEnsureExists(folderLake);

          // After the template changes, every other file in the template folder, such as older
          // versions, is deleted; files that cannot be deleted are left in place.
          if (updateTemplate) {
            System.Collections.ArrayList fileList1 = Library.Files.FolderGetFiles(folderTemplates, false);
            if (fileList1.Count > 1)
              foreach (string fileName1 in fileList1)
                if (!System.IO.Path.GetFileName(fileName1).Equals(System.IO.Path.GetFileName(templateFilename), StringComparison.OrdinalIgnoreCase))
                  try {
                    System.IO.File.Delete(fileName1);
                  }
                  catch {
                  }
          }

          galrarix.SpireXls.Library spireLibrary = new galrarix.SpireXls.Library();
          object workbook1 = spireLibrary.WorkbookOpen(templateFilename, out errMess2);
          // When the workbook library returns no workbook, the first chart cell gets an error
          // response and rendering stops.
          if (workbook1 == null) {
            ri.errMess = "Chart Spreadsheet rendering failed. Check the source Excel bookwork for unusually complex charts or corrupt (Try rebuilding or simplifying the charts and if that fails the whole workbook) :" + spObject.excel.importFileName + " " + errMess2;
            ri.result.valueType = "chart";
            ri.result.valueStr = Library.Data.ExcelCellRef(ri.row, ri.col);
            responseList.items.Add(ri);
            return responseList;
          }

          List<string> sheetsChanged = new List<string>();

          // Each chart cell's valueList holds JSON for its chart: series with target ranges and
          // values, an optional data area and the chart name.
          foreach (galrarix.WebApp.QueryBlock.QueryItem qi in this.queries) {
            if (qi.mode.Equals("chart")) {
              QueryItemKendoCellMetaChart cc = new QueryItemKendoCellMetaChart();
              cc = (QueryItemKendoCellMetaChart) JsonConvert.DeserializeObject(qi.valueList, cc.GetType());

              // Series ranges are zero-based and are shifted by one for the workbook calls; each
              // distinct sheet name, ignoring case, is recorded once so its charts are exported
              // later.
              for (int ti = 0; ti < cc.series.Count; ti++) {
                QueryItemKendoCellMetaChartSeries se = cc.series[ti];
                bool sheetCellsRecalc = false;
                foreach (string sheetName in sheetsChanged)
                  if (sheetName.Equals(se.range.sheet, StringComparison.OrdinalIgnoreCase)) {
                    sheetCellsRecalc = true;
                    break;
                  }
                if (!sheetCellsRecalc)
                  sheetsChanged.Add(se.range.sheet);

                spireLibrary.WorksheetValuesSet(workbook1, se.range.sheet, se.range.row1 + 1, se.range.col1 + 1, se.range.row2 + 1, se.range.col2 + 1, se.values);
              }

              // A headerRowOffset of -1 starts the chart's data range one row above the data
              // area's first row, at row1 rather than row1 + 1.
              if (cc.dataArea != null) {
                int headerRowOffset = -1;
                spireLibrary.WorksheetChartSeriesAdjust(workbook1, cc.dataArea.sheet, cc.chartName, cc.dataArea.row1 + 1 + headerRowOffset, cc.dataArea.col1 + 1, cc.dataArea.row2 + 1, cc.dataArea.col2 + 1);
              }
            }
          }

          // Images for all charts on each changed sheet are saved into the call folder with a
          // chart_<sheet>_ prefix.
          for (int i1 = 0; i1 < sheetsChanged.Count; i1++)
            spireLibrary.WorksheetChartImagesSave(workbook1, sheetsChanged[i1], folderLake, "chart_" + Library.Files.GroomInvalidFileNameChars(Library.Strings.CodeGroomForInvalidChars(sheetsChanged[i1])) + "_");

          System.Collections.ArrayList fileList = Library.Files.FolderGetFiles(folderLake, false);
          // A chart cell takes the first image whose name, with spaces removed and groomed, starts
          // with chart_ and ends with _ plus the cell's groomed code, ignoring case.
          foreach (galrarix.WebApp.QueryBlock.QueryItem qi in this.queries) {
            if (qi.mode.Equals("chart")) {
              string codeUse = "";
              foreach (string fileName in fileList) {
                string s1 = System.IO.Path.GetFileNameWithoutExtension(fileName).Replace(" ", "");
                if (s1.StartsWith("chart_") && Library.Strings.CodeGroomForInvalidChars(s1).EndsWith("_" + Library.Strings.CodeGroomForInvalidChars(qi.code), StringComparison.OrdinalIgnoreCase)) {
                  codeUse = fileName;
                  break;
                }
              }
              if (codeUse.Length > 0) {
                string imageBase64 = "";
                try {
                  // The image is encoded as PNG data for valueStr, and the using block disposes it
                  // before the file is deleted. If encoding throws, the cell is skipped and gets
                  // no response.
                  using (System.Drawing.Image image1 = System.Drawing.Image.FromFile(codeUse))
                    imageBase64 = Library.Data.EncryptUrlDataImage(image1, System.Drawing.Imaging.ImageFormat.Png);
                  try {
                    System.IO.File.Delete(codeUse);
                  }
                  catch {
                  }
                  ri = new galrarix.WebApp.QueryBlock.ResponseItem(qi);
                  ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                  ri.result.valueType = "chart";
                  ri.result.valueStr = imageBase64;
                  responseList.items.Add(ri);
                  continue;
                }
                catch {
                  continue;
                }
              }
              // A chart without a matching image gets a generated 500 by 500 picture showing its
              // code and ERROR in red on light grey, so the client still receives an image.
              string imageError = Library.Data.EncryptUrlDataImage((System.Drawing.Image)Library.Data.ImageText(qi.code + " ERROR", "Arial", 10f, false, System.Drawing.Color.Red, System.Drawing.Color.LightGray, 0, 100, false, 0, 0, System.Drawing.Color.Black, 500, 500, ""), System.Drawing.Imaging.ImageFormat.Png);
              ri = new galrarix.WebApp.QueryBlock.ResponseItem(qi);
              ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
              ri.result.valueType = "chart";
              ri.result.valueStr = imageError;
              responseList.items.Add(ri);
            }
          }
          workbook1 = null;

          // The per-call image folder is removed at the end; a failed delete is ignored.
          try {
            Library.Files.FolderDelete(folderLake, false);
          }
          catch {
          }
        }
        catch {
        }
      }

      return responseList;
    }
  
    /// <summary>
    /// Must run before Process and CacheFileGet. It decompresses every storage query and marks
    /// repeated cells. For each cell with a code, it attaches a new response and a resolved copy of
    /// the stored query, with the cell's parameters substituted into the filters. Errors found here
    /// are written into the response and the cell is skipped; Process later passes such responses
    /// through unchanged.
    /// </summary>
    public void Prepare(
      galrarix.Core core, galrarix.Query.Process proc, Guid userSessionID,
      string baseUrl) {

      galrarix.WebApp.QueryBlock.ResponseItem ri = null;
      galrarix.WebApp.QueryBlock.StorageItem si = null;
      galrarix.Query.Command.Item q;

      // Stored queries are decompressed first because every resolution below reads si.queryItem.
      foreach (galrarix.WebApp.QueryBlock.StorageItem s1 in this.storage)
        s1.QueryDecompress();

      // Two cells at the same sheet, row and column with the same code and the same parameter text
      // are duplicates; the later one in the list gets the _duplicate_ prefix, and every later
      // step skips it. Once any duplicate exists, marked cells are no longer used as the outer
      // cell, so the first cell of a group keeps its code.
      int doubles = 0;
      foreach (galrarix.WebApp.QueryBlock.QueryItem qi1 in this.queries)
        if (doubles <= 0 || !qi1.code.StartsWith("_duplicate_"))
          foreach (galrarix.WebApp.QueryBlock.QueryItem qi2 in this.queries) 
            if (qi2.sheet != null && qi2.code != null) {
              if (qi1.row == qi2.row && qi1.col == qi2.col && qi1.sheet.Equals(qi2.sheet)) {
                if (!this.queries.IndexOf(qi1).Equals(this.queries.IndexOf(qi2))) {
                  if (qi1.code.Equals(qi2.code))
                    if (qi1.valueList == qi2.valueList) {
                      qi2.code = "_duplicate_" + qi2.code;
                      doubles++;
                    }
                }
              }
            }

      foreach (galrarix.WebApp.QueryBlock.QueryItem qi1 in this.queries) {
        if (!String.IsNullOrEmpty(qi1.code)) {
          si = this.FindStorageCode(qi1.code);

          // Every cell with a code, duplicates included, gets a new response here; Process reads
          // it back through ResponseGet.
          ri = new galrarix.WebApp.QueryBlock.ResponseItem(qi1);
          qi1.ResponseSet(ri);

          if (!qi1.code.StartsWith("_duplicate_")) {
            // Chart cells need no query resolution here; they are counted, and Process renders
            // them.
            if (qi1.mode.Equals("chart")) {
              _chartCount++;
            }
            else {
              si = this.FindStorageCode(qi1.code);
              // An unknown storage code or an empty mode ends the cell with an error whose value
              // is the cell reference.
              if ((si == null) || (si.queryItem == null)) {
                ri.errMess = "Invalid Storage Query Code";
                ri.result.valueType = "null";
                ri.result.valueNum = 0;
                ri.result.valueStr = Library.Data.ExcelCellRef(ri.row, ri.col);
                continue;
              }
              if (string.IsNullOrEmpty(qi1.mode)) {
                ri.errMess = "Invalid formula mode blank!";
                ri.result.valueType = "null";
                ri.result.valueNum = 0;
                ri.result.valueStr = Library.Data.ExcelCellRef(ri.row, ri.col);
                continue;
              }

              // Each cell works on the result of Clone, which is stored as its resolved query for
              // Process and CacheFileGet.
              q = si.queryItem.Clone();
              qi1.QueryResolvedSet(q);

              string lookupFlt = null;
              string lookupRange = null;
              int lookupIndex = -1;
              string lookupFltSel = "";
              // Lookup cells need meta.valueList to hold the parameter index of the filter to look
              // up, read as an integer; meta.range, prefixed with '=', appears only in the error
              // text.
              if (qi1.mode.Equals("lookup", StringComparison.OrdinalIgnoreCase)) {
                if (qi1.meta == null) qi1.meta = new galrarix.WebApp.QueryBlock.QueryItemKendoCellMeta();
                if (string.IsNullOrEmpty(qi1.meta.valueList)) {
                  ri.errMess = "Lookup index is not set!!";
                  ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                  ri.result.valueStr = Library.Data.ExcelCellRef(ri.row + 1, ri.col + 1);
                  continue;
                }
                lookupIndex = Library.Data.ValInt(qi1.meta.valueList);
                lookupRange = "=" + qi1.meta.range;
              }

              // cellRefList in storage lists the cells that feed the query, for example $A$1|$B$2,
              // which become =A1 and =B2. valueList holds this cell's values for them in the same
              // order, tab-separated. Missing trailing values are padded with tabs, so every
              // reference gets an entry, possibly empty.
              if (si.cellRefList.Length > 0) {
                string cellActive = "";
                string[] parameterList = qi1.valueList.Split('\t');
                string[] cellRefList = si.cellRefList.Split('|');

                string s1, s2;
                for (int ci = 0; ci < cellRefList.Length; ci++)
                  cellRefList[ci] = "=" + cellRefList[ci].Replace("$", "");

                if (parameterList.Length < cellRefList.Length) {
                  for (int ci = 0; ci < (cellRefList.Length - parameterList.Length); ci++)
                    qi1.valueList += "\t";
                  parameterList = qi1.valueList.Split('\t');
                }

                s2 = "";
                // For each parameter position, every filter value that is a reference, either =B2
                // or text containing {=B2}, is compared ignoring case with the reference at that
                // position and, on a match, is replaced by the parameter. Values shorter than
                // three characters cannot hold a reference and are skipped.
                for (int c1 = 0; c1 < parameterList.Length; c1++) {
                  foreach (galrarix.Query.Command.FilterItem f1 in q.filter.items) {
                    s2 = "";
                    foreach (galrarix.Query.Command.FilterValue fv1 in f1.items) {
                      if (fv1.value != null) {
                        if (fv1.value.Length < 3)
                          continue;

                        if (fv1.value.StartsWith("=") || ((fv1.value.Contains("{=") && fv1.value.Contains("}")))) {
                          if (fv1.value.StartsWith("="))
                            s2 = fv1.value.Replace("$", "");
                          else {
                            // For embedded references, FindBlock's second output gets an '='
                            // prefix and its '$' signs removed so it takes the same form as the
                            // cell list.
                            if (!Strings.FindBlock("{=", "}", ref fv1.value, out s1, out s2))
                              continue;
                            s2 = "=" + s2.Replace("$", "");
                          }

                          if (s2.Length == 0)
                            continue;

                          if ((c1 > (cellRefList.Length - 1)) || !cellRefList[c1].Equals(s2, StringComparison.OrdinalIgnoreCase))
                            continue;

                          // The first matching reference at the lookup index supplies the lookup
                          // filter name and its selected parameter value.
                          if (!cellActive.Equals(s2, StringComparison.OrdinalIgnoreCase)) {
                            cellActive = s2;
                            if ((lookupIndex == c1) && (lookupFlt == null)) {
                              lookupFlt = f1.name;
                              lookupFltSel = parameterList[c1];
                            }
                          }

                          // When the value contains {=B2} and the parameter differs from that
                          // text, only the braced part is replaced, so 'Region {=B2}' with
                          // parameter North becomes 'Region North'; otherwise the whole value
                          // becomes the parameter.
                          if (c1 >= parameterList.Length)
                            fv1.value = "<ALL>";
                          else if (fv1.value.Contains("{" + s2 + "}") && !("{" + s2 + "}").Equals(parameterList[c1]))
                            fv1.value = fv1.value.Replace("{" + s2 + "}", parameterList[c1]);
                          else if (fv1.value.Replace("$", "").Contains("{" + s2 + "}") && !("{" + s2 + "}").Equals(parameterList[c1]))
                            fv1.value = fv1.value.Replace("$", "").Replace("{" + s2 + "}", parameterList[c1]);
                          else
                            fv1.value = parameterList[c1];
                        }
                      }
                    }
                  }
                }
              }

              // A lookup cell returns a URL to the Table page in lookup mode. The URL names the
              // lookup filter and its selected value and carries the whole resolved query,
              // Base64-zipped behind _QZ_, with drill removed and with union removed unless a
              // cascade is set.
              if (qi1.mode.Equals("lookup", StringComparison.OrdinalIgnoreCase)) {
                string url = baseUrl + "Table?qmode=lookup";

                url = url + "&lookupcode=flt" + Library.Data.UrlEncode(lookupFlt);

                url = url + "&flt" + Library.Data.UrlEncode(lookupFlt) + "=" + Library.Data.UrlEncode(lookupFltSel);
                url += "&lookupRange=0";
                q.drill = null;
                if (q.cascade == null)
                  q.union = null;

                string qStor = "_QZ_" + Strings.Base64ZipEncode(q.SerializeStringWriteJson(), false);
                url = url + "&query=" + Library.Data.UrlEncode(qStor);

                ri.errMess = "";
                ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                ri.result.valueStr = url;
                ri.result.valueType = "lookup";
                ri.result.meta = new galrarix.WebApp.QueryBlock.ResponseItemResultMeta();
                ri.result.meta.code = "!" + lookupFlt;
                // All filters are validated before the filter description is read.
                proc.Validate(userSessionID, q, Query.ValidLevel.FiltersAll, q.filter.items.Count - 1, true, Query.ValidDetails.None);
                try {
                  // meta.code becomes the named filter's description or, without a name, the
                  // description of the filter at the lookup index; if that throws, it keeps '!'
                  // plus the filter name.
                  if (!String.IsNullOrEmpty(lookupFlt)) {
                    foreach (Query.Command.FilterItem fi in q.filter.items)
                      if (fi.name.Equals(lookupFlt, StringComparison.OrdinalIgnoreCase)) {
                        ri.result.meta.code = galrarix.Query.Library.Filter.GetDescription(fi);
                        break;
                      }
                  }
                  else
                    ri.result.meta.code = galrarix.Query.Library.Filter.GetDescription(q.filter[lookupIndex]);
                }
                catch {
                }

                // Without a filter name the lookup fails. The message gives the filter description
                // and range, adds 'index not set!' when the index is -1, and the value is replaced
                // by the cell reference.
                if (String.IsNullOrEmpty(lookupFlt)) {
                  ri.errMess = "Lookups require filters names. Assign a name to filter '" + ri.result.meta.code + "'   " + galrarix.Library.Strings.FormatObject(lookupRange);
                  if (lookupIndex == -1)
                    ri.errMess += " index not set!";
                  ri.result = new galrarix.WebApp.QueryBlock.ResponseItemResult();
                  ri.result.valueStr = Library.Data.ExcelCellRef(ri.row + 1, ri.col + 1);
                }
              }
            }
          }
        }
      }
    }
  }
}
