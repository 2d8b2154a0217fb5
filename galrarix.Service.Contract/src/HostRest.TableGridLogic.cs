/*
 * Builds the HTML page for an interactive grid view of a published query. It loads the
 * ReportTableGrid.htm template, resolves the request through Library.QueryDetailsGet, and fills
 * the template's placeholder tokens with generated JavaScript column definitions, data-schema
 * entries, grouping and aggregate arrays, writeback editors and calculations, CSS, and menu
 * switches. All state lives in the local RestQueryDetails d and the growing template string s, so
 * steps that target the same token depend on order: once a token has been replaced, later
 * replacements of it find nothing. When a details sub-report is configured, the method calls
 * itself with queryCodeSub set; that call returns null and hands its finished page back through
 * htmlBuf, and the parent splices sections out of it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.Collections.Specialized;
using galrarix.Query.Command;
using galrarix.Library;

namespace galrarix.Service.Contract
{
  public partial class HostRest : IDisposable
  {
    /// <summary>
    /// Returns the page as a stream, or an error or alternative page from one of the early returns.
    /// A non-empty queryCodeSub marks the nested details call: it then returns null and leaves the
    /// whole generated page in htmlBuf. overridePC, when given, replaces the posted parameter set
    /// used to resolve the query; the recursive call passes the parent's rewritten d.postCollection
    /// here.
    /// </summary>
    public Stream TableGridLogic(string queryCodeSub, System.Collections.Specialized.NameValueCollection overridePC, out string htmlBuf)
    {
      // Receives the error text from ResourceImportResolve, so any failed import below can be
      // reported in the returned error page.
      string msg = "";
      // The single request context. It carries the parsed URL parameters, the publish item, the
      // security details and the writeback display list, and almost every later step reads or
      // mutates it.
      RestQueryDetails d = new RestQueryDetails(_sessionList);
      // Reused later as scratch space for the showRowSelect and showRowHover parameters after the
      // rowSelectFilter value has been written into the template.
      string rowSelectFilterOn = "";
      // htmlBuf is an out parameter, so it must be assigned before the first return. It stays
      // empty on every path except the sub-grid path at the end.
      htmlBuf = "";
      try
      {
        string s;

        // The content type is set before any branching, so the early returns below start from a
        // response already marked as HTML.
        WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

        // Any prepareAs value containing "PDF" diverts to TableBasic before the grid template is
        // loaded, so PDF output never goes through the grid builder.
        if (Library.UrlParamValueGet("prepareAs", d.postCollection, "").Contains("PDF")) return TableBasic();

        // The template is read once. Every later step edits this one string, and each step that
        // fills a token relies on that token still being present.
        s = Library.ResourceGetText("ReportTableGrid.htm");

        // Stored before QueryDetailsGet runs, so query resolution for a nested call uses the
        // sub-report's code rather than the one in the URL.
        if (queryCodeSub.Length > 0)
        {
          d.queryCodeSub = queryCodeSub;
        }

        // Also set before QueryDetailsGet, so the posted parameters that call reads are the
        // override set. In the recursive call this is the parent's rewritten parameter collection.
        if (overridePC != null)
        {
          d.postCollectionOverride = overridePC;
        }

        // Every status other than Ok ends the method with a different page: an error, a sign-in
        // check, or an access-code or two-factor prompt. Only Ok falls through to building the
        // grid.
        switch (Library.QueryDetailsGet(_core, d, true, true))
        {
          case Library.QueryDetailsStatus.InvalidQuery:
            return MessageError(d.errorMessage, "", false);
          case Library.QueryDetailsStatus.SignInRequired:
            return UserSessionCheck(_core, d.baseURL, d.security);
          case Library.QueryDetailsStatus.AccessCodeRequired:
            return _UserAccessCode(d.languageCode, false, d.publishItem.title);
          case Library.QueryDetailsStatus.TwoFactorCodeRequired:
            return _UserAccessCode(d.languageCode, true, d.publishItem.title);
          case Library.QueryDetailsStatus.Error:
          default:
            // For an error on a bare TableGrid URL, the page is closed rather than showing an
            // error. For example, a base URL ending in "/TableGrid?" matches the second test and
            // returns PageClose.
            if (d.baseURL.EndsWith("/TableGrid/") || d.baseURL.EndsWith("/TableGrid?") || d.baseURL.EndsWith("/TableGrid")) return PageClose();
            return MessageError(d.errorMessage, "");
          case Library.QueryDetailsStatus.Ok:

            // Cascading filter values are applied only when the query is run as a report or a
            // prompt. Other modes, such as Lookup, skip this step.
            if (d.publishItem.queryItem.cascade != null)
            {
              if (d.qmode == RestQueryDetails.QMode.Report || d.qmode == RestQueryDetails.QMode.Prompt)
              {
                Library.QueryCascadeSet(_core, d);
              }
            }

            // A filter that requests a different media type for "table" output returns that stream
            // instead of the grid page.
            if (Library.FilterMediaTypeOverridePresentGet(d, "table")) return _ReportMediaTypeOverrideSteam(d, "table");

            // When an active union has any item whose totalMode includes [_ShowTotalInclude], the
            // table's own total row setting is switched off. The loop stops at the first such
            // item.
            if (d.publishItem.queryItem != null && d.publishItem.queryItem.union != null && d.publishItem.queryItem.union.Active())
            {
              Boolean haveTotal = false;
              foreach (UnionItem ux in d.publishItem.queryItem.union.items)
              {
                if (ux.totalMode.Contains("[_ShowTotalInclude]"))
                {
                  haveTotal = true;
                  break;
                }
              }
              if (haveTotal) d.publishItem.table.showTotalRow = false;
            }

            // smarts for writeback
            Boolean writeback = false;
            Boolean liveMode = false;
            string customCalcLibrary = "";
            // A non-empty product code turns on writeback mode. A width override wins outright.
            // Without one, liveMode is set when there is no height override, the table height is 0
            // and the header is not frozen, or when the height is exactly 60001 and the header is
            // not frozen. For example, height 0, no overrides and no frozen header gives liveMode
            // true.
            if (d.productCode.Length > 0)
            {
              writeback = true;
              if (d.overrideHeight.Length > 0)
              {
                d.publishItem.table.height = Data.ValInt(d.overrideHeight);
              }
              if (d.overrideWidth.Length > 0)
              {
                d.publishItem.table.width = Data.ValInt(d.overrideWidth);
              }
              else if (d.overrideHeight.Length == 0 && d.publishItem.table.height == 0 && !d.publishItem.table.freezeHeaderRow)
              {
                liveMode = true;
              }
              else if (d.publishItem.table.height == 60001 && !d.publishItem.table.freezeHeaderRow)
              {
                liveMode = true;
              }

              // Marks the template as being in writeback mode. The non-writeback branch below
              // writes "false" into the same token.
              s = s.Replace("/*_WbMode*/", "true");

              // addRowAt is lowercased and limited to top, bottom or none. Any other value falls
              // back to top: for example, "Middle" becomes "middle" and then "top".
              string addRowAt = Library.UrlParamValueGet("addRowAt", d.postCollection, "top").ToLower();
              if (!(addRowAt.Equals("top") || addRowAt.Equals("bottom") || addRowAt.Equals("none")))
              {
                addRowAt = "top";
              }

              // With "none", the editable configuration is removed entirely and the header toolbar
              // is hidden, so the grid offers no add-row position.
              if (addRowAt.Equals("none"))
              {
                s = s.Replace("/*_WbEditable*/", "").Replace("/*_headerToolbar*/", "display: none;");
              }
              else
              {
                s = s.Replace("/*_WbEditable*/", "editable: {createAt: '" + addRowAt + "'},");
              }

              s = s.Replace("/*_WbProductCode*/", EncJS(d.productCode));
              s = s.Replace("/*_WbTableCode*/", EncJS(d.tableCode));
              s = s.Replace("/*_WbSuperCode*/", EncJS(d.superCode));

            }
            else
            {
              // Without a product code the page is built read-only. The writeback-only paths below
              // all test the writeback flag set above.
              s = s.Replace("/*_WbMode*/", "false");
            }

            // idx is reused below as the 1-based count of visible output columns, which produces
            // the "fN" field names.
            int idx = 0;

            // The height comes from the tableHeight parameter or the table's stored height, with
            // any "px" stripped, and is then passed through HeightAdjusted. For example, "450px"
            // becomes 450 before adjustment.
            int tableHeight = d.publishItem.table.HeightAdjusted(Data.ValInt(Library.UrlParamValueGet("tableHeight", d.postCollection, d.publishItem.table.height.ToString()).Replace("px", "")), true);
            if (tableHeight > 0)
            {
              // Heights of 3000 or more with an unfrozen header emit no fixed height. For example,
              // 3200 gives no CSS, while 500 gives "#slGridContent { height:500px;}".
              if (tableHeight >= 3000 && !d.publishItem.table.freezeHeaderRow)
              {
                s = s.Replace("/*_tableHeight*/", "");
              }
              else
              {
                s = s.Replace("/*_tableHeight*/", "#slGridContent { height:" + tableHeight.ToString() + "px;}");
              }
            }
            else
            {
              s = s.Replace("/*_tableHeight*/", "");
            }

            // Split handling is skipped for lookups. The fltSplit parameter is groomed first, and
            // the layout's own split filter is used when no parameter is given.
            if (d.qmode != RestQueryDetails.QMode.Lookup)
            {
              string splitOnFilterName = Library.UrlParamValueGet("fltSplit", d.postCollection, "");
              Library.SplitNameGroom(ref splitOnFilterName);
              if (splitOnFilterName.Length == 0) splitOnFilterName = d.publishItem.layout.splitOnFilterName;

              // A split is attempted only when the request is not already a split-menu request
              // (&splitMn=1) and is not a drill-through. TableSplit returning true means it
              // produced the whole response.
              if (splitOnFilterName.Length > 0 && !d.baseURL.Contains("&splitMn=1") && d.drillId.Length==0)
              {
                Stream streamTemp;
                if (TableSplit(d, splitOnFilterName, "table", d.publishItem.layout.splitBasedOnLookup, out streamTemp)) return streamTemp;
              }
            }

            // When showMenu is not a yes value, every menu flag token is set to false and the
            // writeback menu token is emptied. The later replacements of these tokens, such as the
            // writeback menu and context-menu settings, then find nothing to change.
            if (!Data.IsYes(Library.UrlParamValueGet("showMenu", "true", true)))
            {
              s = s.Replace("{_contentMenuShow}", "false").Replace("{_contentMenuAllow}", "false");
              s = s.Replace("{_chartEnabled}", "false").Replace("{_pivotEnabled}", "false")
                                  .Replace("{_showMenuRefresh}", "false")
                                  .Replace("{_showMenuPrint}", "false")
                                  .Replace("{_showMenuSaveAs}", "false")
                                  .Replace("{_showMenuOptions}", "false")
                                  .Replace("{_showMenuOther}", "false")
                                  .Replace("{_showMenuSignOut}", "false")
                                  .Replace("{_showSignOut}", "false");
              s = s.Replace("{_GridWritebackMenu}", "");
            }

            // showPageNav defaults to "1". Any value that is not a yes value hides the page
            // navigation bar.
            if (!Data.IsYes(Library.UrlParamValueGet("showPageNav", d.postCollection, "1")))
            {
              s = s.Replace("/*_pageNavHide*/", "display:none;");
            }

            // Both calls edit s in place through ref, adding annotation support and icon settings
            // before the title and data-tag substitutions.
            Library.AnnotationsSetup(d, ref s);
            Library.IconOptions(_core, d, ref s, false);
            string openInBlank = Library.UrlParamValueGet("openInWin", d.postCollection, "");

            // The openInWin parameter is placed into the page through EncHtmlSub, so the raw
            // parameter text is never inserted directly.
            s = EncHtmlSub(s, "/*openInWin*/", openInBlank);

            // A negative overrideConnTimeout means no override was given, and the page receives a
            // timeout of 0.
            if (d.overrideConnTimeout >= 0)
            {
              s = EncHtmlSub(s, "{_connTimeout}", d.overrideConnTimeout.ToString());
            }
            else
            {
              s = EncHtmlSub(s, "{_connTimeout}", "0");
            }

            string htmlSubRulesReport;
            Library.CustomHTMLDataTags(_core, d, ref s, out htmlSubRulesReport);

            // Set various titles .. these must be done BEFORE the ReportTitle setup / substitution
            _ReportTagsTitlesSet(d);
            // The title tags must already be set by _ReportTagsTitlesSet, because ReportTitle
            // substitutes them into s.
            s = Library.ReportTitle(_core, d, s, Query.Publish.OutputType.Report, false);

            // A pageSize parameter overrides the table's stored page size for the grid's initial
            // paging.
            s = EncHtmlSub(s, "{_pageSize}", Library.UrlParamValueGet("pageSize", d.postCollection, d.publishItem.table.pageSize.ToString()));
            s = EncHtmlSub(s, "{_lookupCode}", "");

            // See if periodic refresh is being requested
            s = RefreshPageRateSet(d, s, d.publishItem.table.refreshSeconds);

            // Removes leftover lookup-prompt markup that this page never fills.
            s = s.Replace("(<!--lookupPromptArea-->", ""); // strip the stuff left over

            // Normalizes rowSelectFilter. Values starting with Y or T become "1", and values
            // starting with N, F or 0 become "0". Other integers are kept as they are, and
            // anything else goes through IsYes. For example, "true" gives "1", "10" stays "10",
            // and "off" gives "0".
            rowSelectFilterOn = Library.UrlParamValueGet("rowSelectFilter", d.postCollection, "0");
            if (rowSelectFilterOn.StartsWith("Y", StringComparison.OrdinalIgnoreCase) || rowSelectFilterOn.StartsWith("T", StringComparison.OrdinalIgnoreCase)) rowSelectFilterOn = "1";
            else if (rowSelectFilterOn.StartsWith("N", StringComparison.OrdinalIgnoreCase) || rowSelectFilterOn.StartsWith("F", StringComparison.OrdinalIgnoreCase) || rowSelectFilterOn.StartsWith("0")) rowSelectFilterOn = "0";
            else if (!int.TryParse(rowSelectFilterOn, out _)) rowSelectFilterOn = Data.IsYes(rowSelectFilterOn) ? "1" : "0";
            s = s.Replace("{_rowSelectFilterOn}", rowSelectFilterOn);


            // The default page size of 25 adds no extra option. Any other size is appended to the
            // page-size list: for example, 50 gives ",50".
            if (d.publishItem.table.pageSize == 25)
            {
              s = EncHtmlSub(s, "{_pageSizeCustom}", "");
            }
            else
            {
              s = EncHtmlSub(s, "{_pageSizeCustom}", "," + d.publishItem.table.pageSize.ToString());
            }

            string sValOverride;
            // tableScroll is lowercased. "!h" and "!v" turn horizontal or vertical scrolling off,
            // and plain "h" and "v" turn them on. The negated forms are tested first because "!h"
            // also contains "h". For example, "h!v" turns horizontal on and vertical off.
            sValOverride = Library.UrlParamValueGet("tableScroll", d.postCollection, "").ToLower();
            if (sValOverride.Length > 0)
            {
              if (sValOverride.Contains("!h"))
              {
                d.publishItem.table.scrollHorz = false;
              }
              else if (sValOverride.Contains("h"))
              {
                d.publishItem.table.scrollHorz = true;
              }
              if (sValOverride.Contains("!v"))
              {
                d.publishItem.table.scrollVert = false;
              }
              else if (sValOverride.Contains("v"))
              {
                d.publishItem.table.scrollVert = true;
              }
            }

            // Any scrolling switches the widget constructor to the scrolling variant and computes
            // width and height option text from the table settings.
            if (d.publishItem.table.scrollHorz || d.publishItem.table.scrollVert)
            {
              s = s.Replace("YAHOO.widget.DataTable(", "YAHOO.widget.ScrollingDataTable(");

              string options = "";
              if (d.publishItem.table.scrollHorz)
              {
                int marginPlus = 0;
                // A filter-pane default layout forces the margin width to 0. Otherwise the margin
                // is subtracted from a positive width: for example, width 1000 with margin 20
                // gives ",width:'980px'".
                if (d.publishItem.report.DefaultTypeIsFilterPane(null, false)) d.publishItem.table.marginWidth = 0;
                if (d.publishItem.table.marginWidth > 0)
                {
                  marginPlus = d.publishItem.table.marginWidth;
                }
                if (d.publishItem.table.width <= 0)
                {
                  options = ",width:'100%'";
                }
                else
                {
                  options = ",width:'" + (d.publishItem.table.width - marginPlus).ToString() + "px'";
                }
              }
              if (d.publishItem.table.scrollVert)
              {
                if (d.publishItem.table.height <= 0)
                {
                  options = options + ",height:'100%'";
                }
                else
                {
                  options = options + ",height:myScrollHeight(" + d.publishItem.table.height.ToString() + ")";
                }
              }
              // Scrolling grids are made scrollable and resizable by flipping the template's
              // literal false settings.
              s = s.Replace("scrollable: false,", "scrollable: true,");
              s = s.Replace("resizable: false,", "resizable: true,");
            }
            else
            {
              s = s.Replace("/*_scrollingOptions*/", "");
            }
            // The grid height option uses the table's stored height, not the tableHeight parameter
            // read earlier.
            if (d.publishItem.table.height > 0)
            {
              s = s.Replace("/*_gridHeight*/", "height:" + d.publishItem.table.height.ToString() + ",");
            }
            else
            {
              s = s.Replace("/*_gridHeight*/", "");
            }

            // The iframe child resize script is inlined into the page instead of being referenced.
            string resizeLogic = Library.ResourceGetText("iFrameResizeChild.js");
            s = s.Replace("/*_ResizeLogic*/", resizeLogic);

            Library.ReportCultureLibSet(ref s, d.languageCode, true, false);

            // The `|` operator binds tighter than `&&`, so this reads as (Apple device or
            // liveMode) and no custom HTML report code. Only then is the mobile application scroll
            // setup emitted.
            if (DeviceIsApple() | liveMode && d.customHtmlReportCode.Length == 0) s = s.Replace("/*_kendoAppScroll*/", "new kendo.mobile.Application();\r\n");
            else s = s.Replace("/*_kendoAppScroll*/", "");

            // The column list starts with a hidden fcat column. Every real column is therefore
            // preceded by a separator, and the separator test at the top of the column loop always
            // succeeds.
            string allColumns = "{ field:\"fcat\",title:\"RowCat\",hidden:true }";
            string groupings = "";
            string aggregates = "";
            string aggrColSum = "";
            string customFormaters = "";
            string customSorter = "";
            string allColDataSchema = "";
            string gridkendoMiscSetup = "";

            bool aggregatesPresent = false;
            string showTotalCaption;
            string recidFieldName = "";
            string columnResizeFuncHTML = "";
            string resizeFunction = "";
            // The starting total-row flag comes from the showTotal parameter, or the table setting
            // when the parameter is absent. Writeback calculations below may force it on, and the
            // parameter is then applied again.
            bool showTotalRow = galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showTotal", d.postCollection, d.publishItem.table.showTotalRow.ToString()));
            showTotalCaption = d.publishItem.table.showTotalCaption;
            // With a language code, the total-row caption is translated, using the localized
            // "TableTotal" text as the fallback.
            if (d.languageCode.Length > 0)
            {
              showTotalCaption = d.publishItem.table.ShowTotalCaptionTranslate(d.languageCode, _core.localization.GetTextLang("TableTotal", d.languageCode));
            }

            // header tracks the sub-header of the column group currently open in allColumns.
            // subHeader and alignOutput are refilled for each column by GetDescription.
            string header = "";
            string subHeader = "";
            string alignOutput = "";
            // Holds the "fN" field reference of the column being built, for example "f3" for the
            // third visible output. It is used throughout as the column's field id.
            string showTotalDone = "";
            galrarix.Types.Writeback.DisplayItem display = null;
            bool isReadOnly;
            bool groupsCollapse = false;
            int groupCount = 0;
            string lockOutputs;

            // lockOutputs is lowercased, spaces become '+', and the whole value is wrapped in '+',
            // so each entry can be matched exactly as "+name+". For example, "Qty Price" becomes
            // "+qty+price+".
            lockOutputs = Library.UrlParamValueGet("lockOutputs", d.postCollection, "").ToLower().Replace(" ","+");
            if (lockOutputs.Length>0)
            {
              lockOutputs = "+" + lockOutputs +"+";
            }

            // Scans visible display items marked as writeback calculations. A match forces the
            // total row on when the item is numeric, or when its output's total setting is not
            // None and is not fully automatic. Unmatched numeric items also force it on. Any
            // exception is swallowed and the flag keeps its last value.
            bool testWritebackOnCalcs = false;
            try
            {
              if (writeback && d.displayList != null)
              {
                foreach (Types.Writeback.DisplayItem cal in d.displayList.items)
                {
                  if (cal.visible && cal.SqlAttributeHas("/*<WritebackCalc>*/"))
                  {
                    testWritebackOnCalcs = true;
                    if (d.publishItem.queryItem != null)
                    {
                      bool isMatchedWithOutputTest = false;
                      // Display items are matched to outputs by codePath. Only outputs with
                      // ItemDetails take part in the total test.
                      foreach (OutputItem outTest in d.publishItem.queryItem.output.items)
                      {
                        if (outTest.codePath.Equals(cal.codePath))
                        {
                          Query.Command.Objects.ItemDetails items = outTest.details as Query.Command.Objects.ItemDetails;
                          if (items != null)
                          {
                            isMatchedWithOutputTest = true;
                            if (items.field.behaviour.output.showTotals != Schema.Field.OutputShowTotal.None)
                            {
                              if (cal.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                              {
                                showTotalRow = true;
                                break;
                              }
                              else if (!(items.field.behaviour.output.showTotals == Schema.Field.OutputShowTotal.Auto && items.field.behaviour.output.mode == Schema.Field.OutputMode.Auto))
                              {
                                showTotalRow = true;
                                break;
                              }
                            }
                          }
                        }
                      }
                      // A matched item that did not force totals moves on to the next display
                      // item. Only unmatched numeric items fall through to force the total row.
                      if (isMatchedWithOutputTest) continue;
                      if (cal.dataTypeBase != Schema.Field.CalDataTypeBase.Number) continue;
                      showTotalRow = true;
                      break;

                    }
                    else if (cal.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                    {
                      showTotalRow = true;
                      break;
                    }
                  }
                }

                // The showTotal parameter still has the final say, using the computed flag only as
                // its default.
                showTotalRow = galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showTotal", d.postCollection, showTotalRow.ToString()));
              }
            }
            catch
            {
              // no biggie
            }

            // The per-column build runs only when the publish item has a query. Without one, the
            // column list stays as just the hidden fcat column.
            if (d.publishItem.queryItem != null)
            {
              if (d.publishItem.table.scrollHorz)
              {
                // Horizontal scrolling needs concrete column widths, so widths are auto-calculated
                // before any column is emitted.
                Query.Library.Output.WidthAutoCalc(d.publishItem.queryItem.output, true);
              }

              string wbLiveProducts = "";
              string wbLiveProductsTableCols = "";
              string wbLiveOrginalCalcs = "";

              // Live writeback is detected from the output text. `&&` binds tighter than `||`, so
              // this reads as WritebackFieldValue( anywhere, or all three of writebackMode=Single,
              // productcode= and tablecode=.
              if (d.publishItem.queryItem.output.ToString().Contains("WritebackFieldValue(") || d.publishItem.queryItem.output.ToString().Contains("writebackMode=Single") && d.publishItem.queryItem.output.ToString().Contains("productcode=") && d.publishItem.queryItem.output.ToString().Contains("tablecode="))
              {
                // its enabled
                for (int idxR = 0; idxR < d.publishItem.queryItem.output.items.Count; idxR++)
                {
                  // Each visible expression output that carries a writeback marker makes the next
                  // visible, non-obscured column after it live-editable.
                  OutputItem wbLive = d.publishItem.queryItem.output.items[idxR];

                  if (wbLive.hidden) continue;
                  if (wbLive.function != OutputFunction.Expression) continue;
                  if (!(wbLive.expression.buffer.Contains("WritebackFieldValue(") || wbLive.expression.buffer.Contains("writebackMode") && wbLive.expression.buffer.Contains("productcode") && wbLive.expression.buffer.Contains("tablecode"))) continue;

                  // idx is reset here and counts every visible output from the start, so the "fN"
                  // numbering matches the numbering used in the column loop below.
                  idx = 0;
                  for (int idx2 = 0; idx2 < d.publishItem.queryItem.output.items.Count; idx2++)
                  {
                    OutputItem wbLiveNext = d.publishItem.queryItem.output.items[idx2];
                    if (wbLiveNext.hidden) continue;

                    idx++;

                    // Outputs up to and including the marker column are counted but skipped. For
                    // example, with the marker at index 2 and all outputs visible, index 3 is the
                    // first candidate and becomes "f4".
                    if (idx2 < idxR + 1) continue;

                    string liveFieldRef = "f" + idx.ToString();
                    if (!wbLiveNext.IsObscured())
                    {
                      wbLiveProducts = wbLiveProducts + "," + liveFieldRef;
                      // Whitespace is groomed, quotes are stripped, and the first comma becomes
                      // '|'. The text FindBlock returns between "(" and the next comma is then the
                      // product and table pair. For example, WritebackFieldValue("P1","T1",x)
                      // yields "P1|T1".
                      string buf2 = Strings.ReplaceFirst(Strings.GroomWhiteSpace(wbLive.expression.buffer).Replace("\"", "").Replace("'", ""), ",", "|");
                      string liveBefore, liveProduct;
                      if (Strings.FindBlock("(", ",", ref buf2, out liveBefore, out liveProduct))
                      {
                        // Recorded as "[fN:product|table]" so the value-list editor below can find
                        // the product and table for this column.
                        wbLiveProductsTableCols = wbLiveProductsTableCols + "[" + liveFieldRef + ":" + liveProduct + "]";
                        string liveP, liveT;
                        // The part before '|' is the product code and the part after, up to 100
                        // characters, is the table code. These fill the template tokens only if no
                        // product code already consumed them.
                        liveP = Strings.MidZ(liveProduct, 0, liveProduct.IndexOf("|"));
                        liveT = Strings.MidZ(liveProduct, liveProduct.IndexOf("|") + 1, 100);

                        s = s.Replace("/*_WbProductCode*/", liveP);
                        s = s.Replace("/*_WbTableCode*/", liveT);
                      }

                      // test to see if its a filter link ...
                      try
                      {
                        // A column whose filter link holds a call and whose name has no "_DC"
                        // marks a calculated link. Later outputs are scanned for a copy column
                        // whose expression is exactly "{%name}" and for helper outputs named
                        // name_DC..., producing a rule such as "f6=f4+f5".
                        if (wbLiveNext.attributes != null && wbLiveNext.attributes.filterLink.Contains("(") && !wbLiveNext.name.Contains("_DC"))
                        {
                          string liveCalcFields = liveFieldRef;
                          string liveCopyCol = "";
                          // this is a calc — we have to strip it back to the output items ...
                          int idx3 = idx - 1;
                          for (int idxOut2 = idx2; idxOut2 < d.publishItem.queryItem.output.items.Count; idxOut2++)
                          {
                            OutputItem out2 = d.publishItem.queryItem.output.items[idxOut2];
                            if (out2.hidden) continue;
                            idx3++;
                            if (out2.function == OutputFunction.Expression && Strings.GroomWhiteSpace(out2.expression.buffer).Equals("{%" + wbLiveNext.name + "}"))
                            {
                              liveCopyCol = "f" + idx3.ToString();
                            }
                            if (out2.name.StartsWith(wbLiveNext.name + "_DC"))
                            {
                              liveCalcFields = liveCalcFields + "+" + "f" + idx3.ToString();
                            }
                          }

                          if (liveCopyCol.Length > 0)
                          {
                            wbLiveOrginalCalcs = liveCopyCol + "=" + liveCalcFields;
                          }
                        }
                        // Only the first eligible column after each marker is made live; both the
                        // normal path and the exception path end the inner scan.
                        break;

                      }
                      catch
                      {
                        break;
                      }
                    }
                  }
                }

                // The list is wrapped in commas, as in ",f4,f7,", so the test for ",fN," cannot
                // mistake f1 for f12.
                if (wbLiveProducts.Length > 0) wbLiveProducts = wbLiveProducts + ",";
              } // end of writeback live table support

              if (wbLiveProducts.Length > 0)
              {
                s = s.Replace("/*_WbEditable*/", "editable: true,");
                s = s.Replace("/*_WbMixedList*/", wbLiveProducts);
                s = s.Replace("/*_WbMixedCalcList*/", wbLiveOrginalCalcs);
              }
              else
              {
                s = s.Replace("/*_WbEditable*/", "").Replace("/*_WbMixedList*/", "").Replace("/*_WbMixedCalcList*/", "");
              }


              // Main column loop. idx counts visible outputs, so the Nth visible output becomes
              // field "fN" in both the column list and the data schema.
              idx = 0;
              foreach (OutputItem outputItem in d.publishItem.queryItem.output.items)
              {
                if (!outputItem.hidden)
                {
                  idx++;

                  // Always true because of the initial fcat entry, so every column definition is
                  // separated from the previous one.
                  if (allColumns.Length > 0)
                  {
                    allColumns = allColumns + ",\r\n";
                  }
                  // Ok .. lets get the column name
                  string outputName = Query.Library.Output.GetDescription(d.publishItem.queryItem, outputItem, false, null, out subHeader, out alignOutput);

                  // Columns with no output function get a blank title. An empty title is turned
                  // into a single space.
                  if (outputItem.function == OutputFunction.None)
                  {
                    outputName = "";
                  }

                  if (outputName.Length == 0) outputName = " ";

                  showTotalDone = "f" + idx.ToString();

                  // The first output backed by an identity field becomes the grid's identity
                  // field. Errors while reading its details are ignored.
                  if (recidFieldName.Length == 0 && outputItem.details != null && outputItem.details is Query.Command.Objects.ItemDetails)
                  {
                    try
                    {
                      Query.Command.Objects.ItemDetails cols = outputItem.details as Query.Command.Objects.ItemDetails;
                      if (cols != null && cols.field != null && cols.field.sql.isIdentity)
                      {
                        recidFieldName = showTotalDone;
                      }
                    }
                    catch {; }
                  }

                  // Consecutive columns with the same sub-header are nested in one group object
                  // with a columns array. When the sub-header changes, the previous group is
                  // closed with "]}". For example, A and B under "Sales" followed by C with none
                  // gives one group holding A and B, then C at the top level.
                  if (subHeader.Length > 0)
                  {
                    if (header != subHeader)
                    {
                      if (header.Length > 0)
                      {
                        header = "";
                        allColumns = allColumns + "]}\r\n\r\n,";
                      }

                      // Group headers default to centered text when the output gives no alignment.
                      if (alignOutput.Length == 0) alignOutput = "text-align:center;";
                      allColumns = allColumns + "{  encoded:true, title: \"" + EncJS(subHeader).Replace("\\r\\n", "\\n").Replace("\\n", "<br>") + "\" ,headerAttributes: { style: \"" + alignOutput + "\" } , columns: [\r\n";
                    }
                    header = subHeader;
                    allColumns = allColumns + "{ field:\"" + showTotalDone + "\", encoded:true, title: \"" + EncJS(outputName).Replace("\\r\\n", "\\n").Replace("\\n", "<br>") + "\", name: \"" + EncJS(outputItem.name) + "\"";
                  }
                  else
                  {
                    // Leaving a group: the separator added at the top of this iteration is
                    // trimmed, the group is closed, and a fresh separator follows the "]}".
                    if (header.Length > 0)
                    {
                      if (allColumns.EndsWith(",\r\n")) allColumns = Strings.MidZ(allColumns, 0, allColumns.Length - 3);

                      header = "";
                      allColumns = allColumns + "]}\r\n\r\n,";
                    }
                    allColumns = allColumns + "{ field:\"" + showTotalDone + "\",encoded:true, title: \"" + EncJS(outputName).Replace("\\r\\n", "\\n").Replace("\\n", "<br>") + "\", name: \"" + EncJS(outputItem.name) + "\"";
                  }

                  // Opens this column's schema entry as "fN: { type: ". The type is appended in
                  // the switch below, and the entry is closed at the end of the iteration.
                  if (allColDataSchema.Length > 0) allColDataSchema = allColDataSchema + ",";
                  allColDataSchema = allColDataSchema + showTotalDone + ": { type: ";

                  // Custom formatter script for the column, when BuildCustomFormatterItem produces
                  // one, is collected for the {_customFormaters} token.
                  string buf = Library.BuildCustomFormatterItem(outputItem, idx);
                  if (buf.Length > 0)
                  {
                    customFormaters = customFormaters + buf;
                  }

                  string alignText = "";

                  string alignHeader = "";
                  // The header alignment is kept only when it is exactly left, right or center.
                  // Any other value is cleared, so the type-based defaults below apply.
                  alignHeader = outputItem.attributes.GetFormatColumnHeaderAlign();
                  if (alignHeader.Length > 0)
                  {
                    if (alignHeader.Equals("left"))
                    {
                      alignHeader = "left";
                    }
                    else if (alignHeader.Equals("right"))
                    {
                      alignHeader = "right";
                    }
                    else if (alignHeader.Equals("center"))
                    {
                      alignHeader = "center";
                    }
                    else
                    {
                      alignHeader = "";
                    }
                  }

                  // Reset for each column. A column starts read-only, and only the writeback tests
                  // below can make it editable.
                  display = null;
                  isReadOnly = true;

                  // live writeback columns are editable only when listed
                  if (wbLiveProducts.Length > 0)
                  {
                    // With live writeback, any column not in the wrapped list is read-only and
                    // gets the read-only editor.
                    isReadOnly = !wbLiveProducts.Contains("," + showTotalDone + ",");
                    if (isReadOnly)
                    {
                      allColumns = allColumns + ",editable: false, editor: RowEditorReadOnly";
                    }
                  }

                  // check if read only
                  if (writeback && d.displayList != null)
                  {
                    // In writeback mode the display item is looked up by code path. Lookup
                    // failures leave display null.
                    try
                    {
                      display = d.displayList.FindCodePath(outputItem.codePath);
                    }
                    catch
                    {

                    }

                    // A display item marks the column read-only when it is flagged read-only, is
                    // locked, or carries the writeback calculation marker on itself or its real
                    // field.
                    if (display != null)
                    {
                      if (display.isReadyOnly || display.isLocked || display.sqlFieldName.Contains("/*<WritebackCalc>*/") || (display.realFieldItem != null && display.realFieldItem.sqlFieldName.Contains("/*<WritebackCalc>*/")))
                      {
                        isReadOnly = true;
                      }
                      else
                      {
                        isReadOnly = false;
                      }
                    }

                    // lockOutputs can also lock an editable column by code path (with or without
                    // slashes), name, or caption (with spaces as '+'). For example, codePath
                    // "/T1/Qty" is matched by "+/t1/qty+" or "+t1qty+".
                    if (isReadOnly == false && lockOutputs.Length > 0)
                    {
                      // test if we are on the list ..
                      OutputItem col = outputItem; // this is what we really want, not the display item ..
                      if (col.codePath.Length > 0 && lockOutputs.Contains("+" + col.codePath.ToLower() + "+") ||
                          (col.codePath.Length > 0 && lockOutputs.Contains("+" + col.codePath.ToLower().Replace("/","") + "+")) ||
                          (col.name.Length > 0 && lockOutputs.Contains("+" + col.name.ToLower() + "+")) ||
                          (col.attributes.caption.Length > 0 && lockOutputs.Contains("+" + col.attributes.caption.ToLower() + "+")) ||
                          (col.attributes.caption.Length > 0 && lockOutputs.Contains("+" + col.attributes.caption.ToLower().Replace(" ","+") + "+"))
                         ) isReadOnly = true;
                    }

                    if (isReadOnly)
                    {
                      allColumns = allColumns + ",editable: false, editor: RowEditorReadOnly";
                    }
                  }

                  // The column's code path is written onto the column definition, whether or not a
                  // display item exists.
                  allColumns = allColumns + " ,slCodePath:\"" + outputItem.codePath + "\"";

                  galrarix.Schema.Field.CalDataType dataTypeSqlOutput = Query.Library.Output.GetDataType(outputItem);

                  Query.Command.OutputFormat fmt = null;
                  // The format and grouping settings are read only when the output's attributes
                  // are active.
                  if (outputItem.attributes != null && outputItem.attributes.Active())
                  {
                    fmt = outputItem.attributes.GetFormat();

                    // A grouped column adds a group descriptor. A positive sort gives ascending
                    // order and a negative sort gives descending. Only the first grouped column's
                    // [_Coll] flag can start the grid with its groups collapsed.
                    if (outputItem.attributes.group.Contains("[_On]"))
                    {
                      groupCount++;
                      if (groupCount == 1 && outputItem.attributes.group.Contains("[_Coll]")) groupsCollapse = true;

                      if (groupings.Length > 0)
                      {
                        groupings = groupings + ",";
                      }
                      string mySort = "";
                      if (outputItem.sort > 0)
                      {
                        mySort = ",dir: 'asc' ";
                      }
                      else if (outputItem.sort < 0)
                      {
                        mySort = ",dir: 'desc' ";
                      }
                      groupings = groupings + "{ field:\"" + showTotalDone + "\" " + mySort + "/*_GroupAggregate*/ }";
                    }
                  }
                  Schema.Field.OutputShowTotal showTotal = outputItem.showTotal;
                  // Each data type chooses the schema type, alignment, editor, template and
                  // aggregate format for the column.
                  switch (dataTypeSqlOutput)
                  {
                    case Schema.Field.CalDataType.String:
                      allColDataSchema = allColDataSchema + "\"string\"";
                      break;
                    // Decimal, Date and DateTime columns share this block: a string schema type,
                    // left alignment by default, a filter, and aggregates built with the "n"
                    // format.
                    case Schema.Field.CalDataType.Decimal:
                    case Schema.Field.CalDataType.Date:
                    case Schema.Field.CalDataType.DateTime:

                      allColDataSchema = allColDataSchema + "\"string\"";

                      if (alignHeader.Length == 0)
                      {
                        alignHeader = "left";
                      }
                      alignText = alignText + "text-align:" + alignHeader;

                      allColumns = allColumns + ",filterable: true";

                      if (dataTypeSqlOutput == Schema.Field.CalDataType.String && outputItem.function == OutputFunction.Expression && outputItem.expression != null && outputItem.expression.buffer.Contains(" - "))
                      {
                        allColDataSchema = allColDataSchema + ",typeExt:\"CodeAndDescription\"";
                      }

                      Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, "n", showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);
                      // Editable columns get an editor chosen from the field's validation method.
                      if (!isReadOnly)
                      {
                        Schema.Field.FilterValidationMethod colVal = Query.Library.Output.GetValidationMethod(outputItem);

                        // Yes/no fields use a null-capable editor when the output is nullable. The
                        // checkbox marker adds an icon template, and other fields use the plain
                        // yes/no editor.
                        if (colVal == Schema.Field.FilterValidationMethod.BooleanYesNo)
                        {
                          if (Query.Library.Output.IsNullable(outputItem))
                          {
                            allColumns = allColumns + ",editor: RowEditorYesNoNull ";
                          }
                          else  if (display != null && display.sqlFieldName != null && display.sqlFieldName.Contains("<WritebackCheckBox>"))
                          {
                            allColumns = allColumns + ",editor: RowEditorYesNo ,template: '#=FormatCheckboxIcon(" + showTotalDone + ")#' ";
                          }
                          else
                          {
                            allColumns = allColumns + ",editor: RowEditorYesNo ";
                          }
                        }
                        else if (colVal == Schema.Field.FilterValidationMethod.ValueList)
                        {
                          // For live columns, the "[fN:product|table]" entry is looked up and the
                          // schema objects are resolved. When the output's own table and product
                          // match, a display item is built through _DisplayFieldTransfer to supply
                          // the lookup values. Any failure is swallowed.
                          if (wbLiveProducts.Length>0 && wbLiveProductsTableCols.Contains("[" + showTotalDone + ":") && outputItem.details != null)
                          {
                            try
                            {
                              string wbLive, fieldRef;
                              if ( Strings.FindBlock("[" + showTotalDone + ":", "]", ref wbLiveProductsTableCols, out fieldRef,out wbLive ) && wbLive.Contains("|"))
                              {
                                string wbLiveP, wbLiveT;
                                wbLiveP = Strings.MidZ(wbLive, 0, wbLive.IndexOf("|"));
                                wbLiveT = Strings.MidZ(wbLive, wbLive.IndexOf("|") + 1, 100);
                                Schema.Product.Item liveP; Schema.Table.Item liveT;
                                if (_core.product.FindCode(wbLiveP, out liveP) && liveP.table.FindCode(wbLiveT,out liveT))
                                {
                                  Query.Command.Objects.ItemDetails wbOutDetail = outputItem.details as Query.Command.Objects.ItemDetails;
                                  if (wbOutDetail != null && wbOutDetail.table.code.Equals(wbLiveT) && wbOutDetail.table.parent.parent.code.Equals(wbLiveP))
                                  {
                                    display = new Types.Writeback.DisplayItem();
                                    WriteBack.Generic wb = new WriteBack.Generic(_core);
                                    var res = new Resolver(Guid.Empty,liveP,liveT, d.publishItem.queryItem);
                                    
                                    wb._DisplayFieldTransfer(res, ref display, wbOutDetail.@field);
                                 }
                                }
                              }
                            }
                            catch {; }
                          }
                          // A non-empty lookup list becomes a drop-down. Descriptions are used for
                          // text and value unless the validation buffer asks for codes.
                          if (display != null && display.lookupValueList != null && display.lookupValueList.items.Count > 0 )
                          {
                            bool descriptionPreference = true;
                            if (display.validationBuffer !=null && display.validationBuffer.ToLower().Contains("<output>codes</output>"))
                            {
                              descriptionPreference = false;
                            }

                            string items = "";
            
                            // Nullable fields put an empty option with a null value first in the
                            // list.
                            if (display.isNullable)
                            {
                              items = items + "{ text:\"\",value:null}";
                            }

                            foreach (Types.Writeback.LookupValueItem codeItem in display.lookupValueList.items)
                            {
                              if (items.Length>0) items = items + ",";
                              if (descriptionPreference)
                              {
                                items = items + "{ text:\"" + EncJS(codeItem.description) + "\",value:\"" + EncJS(codeItem.description) + "\"}";
                              }
                              else
                              {
                                items = items + "{ text:\"" + EncJS(codeItem.code) + "\",value:\"" + EncJS(codeItem.code) + "\"}";
                              }
                            }

                            // Emits a per-column array and editor function, for example
                            // _rowEditorCombof3 and RowEditorCombof3. The details grid later
                            // relies on the "RowEditorCombof" prefix when it renames these.
                            items = "var _rowEditorCombo" + showTotalDone + "=[" + items + "];\r\n";

                            items = items + "function RowEditorCombo" + showTotalDone + "(container, options) {\r\n  $('<input name=\"' + options.field + '\" autocomplete=\"off\" />').appendTo(container).kendoDropDownList({ valuePrimitive: true,dataTextField: \"text\",dataValueField: \"value\", dataSource: _rowEditorCombo" + showTotalDone + ",index: 0 });\r\n}\r\n";
                            gridkendoMiscSetup = gridkendoMiscSetup + items;

                            allColumns = allColumns + ",editor: RowEditorCombo" + showTotalDone + " ";
                          }
                          else if (wbLiveProducts.Length > 0)
                          {
                            allColumns = allColumns + ",editor: RowEditorText ";
                          }
                        }
                        else if (dataTypeSqlOutput != Schema.Field.CalDataType.Date && dataTypeSqlOutput != Schema.Field.CalDataType.DateTime)
                        {

                          // Date and DateTime columns are excluded here. String columns choose
                          // their editor from markers in the display item's SQL field name.
                          if (dataTypeSqlOutput == Schema.Field.CalDataType.String )
                          {
                            if (display != null)
                            {
                              // The colour markers render the value as a colour swatch without
                              // HTML encoding. The basic marker is tested first, because the
                              // longer marker text begins with the same prefix.
                              if (display.sqlFieldName.Contains("/*<WritebackColorHtmlBasic>*/"))
                              {
                                allColumns = allColumns + ",editor: RowEditorColorHtmlBasic,encoded:false,template: '#=FormatColorHtml(" + showTotalDone + ")#'";
                              }
                              else if (display.sqlFieldName.Contains("/*<WritebackColorHtml>*/"))
                              {
                                allColumns = allColumns + ",editor: RowEditorColorHtml,encoded:false,template: '#=FormatColorHtml(" + showTotalDone + ")#'";
                              }
                              else if (display.codePath.ToLower().Contains("password") || display.sqlFieldName.Contains("/*<WritebackPassword"))
                              {
                                allColumns = allColumns + ",editor: RowEditorPassword,encoded:true,template: '#=FormatPassword(" + showTotalDone + ")#'";
                              }
                              else if (display.hasLookup)
                              {
                                // Lookup fields build their lookup URL, switch the /Table/ route
                                // to /DataSource/, and append JSONP parameters. The result is a
                                // per-column kendo DataSource read by the autocomplete editors.
                                string archRef, archUrl, archWhere;
                                int archDays = 0;
                                archWhere = "";

                                Schema.Product.Item prod0 = ((Query.Command.Objects.MainDetails) d.displayList.queryItem.details).product;
                                Query.Command.Item qx0 = d.displayList.queryItem.Clone();

                                Library.QueryLookupUrlCreate(d.baseURL, archDays, prod0, qx0, d.displayList, display, d.security, archWhere, d.languageCode, out archUrl, out archRef);
                                archRef = Strings.ReplaceFirst(archRef, "/Table/", "/DataSource/");

                                // add on the thunk.
                                if (display.SqlAttributeHas("<WritebackAlwaysFullList>"))
                                {
                                  // With <WritebackAlwaysFullList>, lookupDef is left empty.
                                  // Otherwise it carries the encoded "!!" value.
                                  archRef = archRef + "&dfmt=jsonp&lookupvalue=&lookupDef=&lookuprefresh=1";
                                }
                                else
                                {
                                  archRef = archRef + "&dfmt=jsonp&lookupvalue=&lookupDef=" + EncUrl("!!") + "&lookuprefresh=1";
                                }

                                string lookIndex = "var _rowEditorDataSource" + showTotalDone + "=new kendo.data.DataSource({ serverFiltering: true, transport: { read: { url: \"" + EncJS(archRef) + "\" , dataType: \"jsonp\" }} });\r\n";
                                gridkendoMiscSetup = gridkendoMiscSetup + lookIndex;

                                if (display.isMulipleLine)
                                {
                                  allColumns = allColumns + ",editor: RowEditorAutoCompleteTextArea ";
                                }
                                else
                                {
                                  allColumns = allColumns + ",editor: RowEditorAutoCompleteText ";
                                }
                              }
                              // Multi-line fields also append a text-area editor, after any editor
                              // chosen above.
                              if (display.isMulipleLine)
                              {
                                allColumns = allColumns + ",editor: RowEditorTextArea ";
                              }

                            }
                            else if (wbLiveProducts.Length > 0)
                            {
                              // Live columns without a display item take their editor from the
                              // inputStyle in the preceding output's expression. An exception, for
                              // example on the first output where there is no preceding one, keeps
                              // RowEditorText.
                              string wbEditor = "RowEditorText";
                              try
                              {
                                int idxWb = d.publishItem.queryItem.output.items.IndexOf(outputItem);
                                OutputItem outputItemSelectType = d.publishItem.queryItem.output.items[idxWb - 1];

                                if (outputItemSelectType.function == OutputFunction.Expression)
                                {
                                  string wbTypeLine = outputItemSelectType.expression.buffer.ToLower();

                                  // Order matters because the tests are substring tests: the
                                  // longer names are checked first. For example,
                                  // "inputStyle=YesNoRadio" must be tested before
                                  // "inputStyle=YesNo", or it would match the plain yes/no editor.
                                  if (wbTypeLine.Contains("inputStyle=TextMultiline".ToLower()) || wbTypeLine.Contains("inputStyle=TextArea".ToLower()))
                                  {
                                    wbEditor = "RowEditorTextArea";
                                  }
                                  else if (wbTypeLine.Contains("inputStyle=YesNoCheckBox".ToLower()))
                                  {
                                    wbEditor = "RowEditorYesNoCheckBox";
                                  }
                                  else if (wbTypeLine.Contains("inputStyle=YesNoCheckBox".ToLower()))
                                  {
                                    wbEditor = "RowEditorYesNoCheckBox";
                                  }
                                  else if (wbTypeLine.Contains("inputStyle=YesNoRadio".ToLower()))
                                  {
                                    wbEditor = "RowEditorYesNoRadio";
                                  }
                                  else if (wbTypeLine.Contains("inputStyle=YesNoNull".ToLower()))
                                  {
                                    wbEditor = "RowEditorYesNoNull";
                                  }
                                  else if (wbTypeLine.Contains("inputStyle=YesNo".ToLower()))
                                  {
                                    wbEditor = "RowEditorYesNo";
                                  }
                                  else if (wbTypeLine.Contains("inputStyle=Text".ToLower()))
                                  {
                                    wbEditor = "RowEditorText";
                                  }
                                  else if (wbTypeLine.Contains("inputStyle=Default".ToLower()))
                                  {
                                    wbEditor = "RowEditorText";
                                  }
                                }
                              }
                              catch 
                              {
                                
                              }
                              allColumns = allColumns + ",editor: " + wbEditor + " ";
                            }

                          }
                          else if (display != null && display.isMulipleLine)
                          {
                            allColumns = allColumns + ",editor: RowEditorTextArea ";
                          }

                        }
                      }

                      break;
                    // Icon columns are centered by default, render through FormatIcon, and get a
                    // multi-select filter.
                    case Schema.Field.CalDataType.Icon:
                      allColDataSchema = allColDataSchema + "\"string\"";
                      if (alignHeader.Length == 0)
                      {
                        alignHeader = "center";
                      }
                      alignText = alignText + "text-align:" + alignHeader;
                      allColumns = allColumns + ",encoded:true,template: '#=FormatIcon(" + showTotalDone + ")#'";
                      allColumns = allColumns + ",filterable: { multi: true }";
                      Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, "n", showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);
                      break;
                    // Integer and Percentage columns use a number schema type and pick their
                    // display format from the output's number format when one is active.
                    case Schema.Field.CalDataType.Integer:
                    case Schema.Field.CalDataType.Percentage:

                      allColDataSchema = allColDataSchema + "\"number\"";

                      string format = "n";

                      if (fmt != null && fmt.fNumber != null && fmt.fNumber.Active())
                      {
                        // The kendo format string comes from the number format itself. The custom
                        // template is used only when zeros are hidden or negatives are shown in
                        // red.
                        format = fmt.fNumber.GetFormatBuffer(false, false);

                        if (!fmt.fNumber.showZeros || fmt.fNumber.showNegAsRed)
                        {
                          string fmt2 = Strings.JavaScriptEncode(format, false).Replace("#", "\\\\#");

                          // Known patterns collapse to kendo shorthand after JavaScript encoding
                          // and '#' escaping. The plain grouped integer pattern becomes "n0".
                          if (fmt2.Trim().Equals("\\\\#,\\\\#\\\\#\\\\#,\\\\#\\\\#0"))
                          {
                            fmt2 = "n0";
                          }
                          else if (fmt2.Contains("0.0") && !fmt2.Contains(";"))
                          {
                            // Tries 9 down to 1 decimal places. For example, "#,###,##0.00"
                            // matches at 2 and becomes "n2". Patterns with a ';' section are left
                            // as they are.
                            string zeros = "";
                            for (int match = 9; match >= 1; match--)
                            {
                              zeros = Strings.MidZ("00000000000000", 0, match);
                              if (fmt2.Trim().Equals("\\\\#,\\\\#\\\\#\\\\#,\\\\#\\\\#0." + zeros))
                              {
                                fmt2 = "n" + match.ToString();
                                break;
                              }
                            }

                          }
                          // A trailing section separator is removed before the format is passed to
                          // FormatNumCustom together with the red-negative and show-zero flags.
                          if (fmt2.Trim().EndsWith(";"))
                          {
                            fmt2 = Strings.ReplaceLast(fmt2, ";", "").TrimEnd();
                          }
                          allColumns = allColumns + ",encoded:true,template: '#=FormatNumCustom(" + showTotalDone + ",\"" + fmt2 + "\"," + fmt.fNumber.showNegAsRed.ToString().ToLower() + "," + fmt.fNumber.showZeros.ToString().ToLower() + ")#'";
                        }
                      }
                      else if (dataTypeSqlOutput == Schema.Field.CalDataType.Decimal)
                      {
                        format = "n0";
                      }
                      else if (dataTypeSqlOutput == Schema.Field.CalDataType.Percentage)
                      {
                        format = "p1";
                      }
                      else
                      {
                        format = "n";
                      }

                      // A bare "0" format on a percentage is replaced with one-decimal percent.
                      if (format.Equals("0") && dataTypeSqlOutput == Schema.Field.CalDataType.Percentage)
                      {
                        format = "p1";
                      }

                      // The chosen format becomes the column's display format, for example "{0:n}"
                      // or "{0:p1}".
                      allColumns = allColumns + ",format: \"{0:" + format + "}\"";

                      // Editable numeric columns get a number editor.
                      if (!isReadOnly)
                      {
                        if (dataTypeSqlOutput == Schema.Field.CalDataType.Decimal)
                        {
                          if (display != null && display.hasLookup)
                          {
                            string testArcRef, testArcUrl, testArcWhere;
                            int testArchDays = 0;
                            testArcWhere = "";

                            Schema.Product.Item testProd0 = ((Query.Command.Objects.MainDetails) d.displayList.queryItem.details).product;
                            Query.Command.Item testQx0 = d.displayList.queryItem.Clone();

                            Library.QueryLookupUrlCreate(d.baseURL, testArchDays, testProd0, testQx0, d.displayList, display, d.security, testArcWhere, d.languageCode, out testArcUrl, out testArcRef);
                            testArcRef = Strings.ReplaceFirst(testArcRef, "/Table/", "/DataSource/");

                            // add on the thunk.
                            testArcRef = testArcRef + "&dfmt=jsonp&lookupvalue=&lookupDef=" + EncUrl("!!")+ "&lookuprefresh=1";

                            string testLookIndex = "var _rowEditorDataSource" + showTotalDone + "=new kendo.data.DataSource({ serverFiltering: true, transport: { read: { url: \"" + EncJS(testArcRef) + "\" , dataType: \"jsonp\" }} });\r\n";
                            gridkendoMiscSetup = gridkendoMiscSetup + testLookIndex;

                            allColumns = allColumns + ",editor: RowEditorAutoCompleteNumber ";
                          }
                          else
                          {
                            allColumns = allColumns + ",editor: RowEditorNumber ";
                          }

                        }
                        else
                        {
                          allColumns = allColumns + ",editor: RowEditorNumber ";
                        }

                      }

                      // Aggregates are built before the right-alignment default below is applied.
                      // BuildGridAggr therefore sees an empty alignment unless the output gave
                      // one.
                      Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, format, showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);

                      if (alignHeader.Length == 0)
                      {
                        alignHeader = "right";
                      }
                      alignText = alignText + "text-align:" + alignHeader;

                      break;

                    // Boolean columns use a boolean schema type. Only checkbox-marked fields get
                    // the icon template, and the checkbox editor is added only when editable.
                    case Schema.Field.CalDataType.Boolean:
                      allColDataSchema = allColDataSchema + "\"boolean\"";
                      Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, "n", showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);
                      if (display != null && display.sqlFieldName != null && display.sqlFieldName.Contains("/*<WritebackCheckBox>*/"))
                      {
                        allColumns = allColumns + ",template: '#=FormatCheckboxIcon(" + showTotalDone + ")#' ";
                        if (!isReadOnly)
                        {
                          allColumns = allColumns + ",editor: RowEditorYesNoCheckBox ";
                        }
                      }

                      break;

                      allColDataSchema = allColDataSchema + "\"date\"";

                      string mask = "";
                      if (fmt != null && fmt.fDate != null && fmt.fDate.Active())
                      {
                        mask = fmt.fDate.format;
                        allColumns = allColumns + ",format: \"{0:" + mask + "}\"";
                      }
                      else if (dataTypeSqlOutput == Schema.Field.CalDataType.DateTime || dataTypeSqlOutput == Schema.Field.CalDataType.DateTime)
                      {
                        mask = "g";
                        allColumns = allColumns + ",format: \"{0:g}\"";
                      }
                      else
                      {
                        mask = "d";
                        allColumns = allColumns + ",format: \"{0:d}\"";
                      }

                      if (dataTypeSqlOutput == Schema.Field.CalDataType.DateTime || dataTypeSqlOutput == Schema.Field.CalDataType.DateTime)
                      {
                        allColDataSchema = allColDataSchema + ",typeExt:\"datetime\"";
                      }

                      allColumns = allColumns + ",filterable: { ui: \"datetimepicker\" } ";
                      if (!isReadOnly)
                      {
                        if (dataTypeSqlOutput == Schema.Field.CalDataType.DateTime || dataTypeSqlOutput == Schema.Field.CalDataType.DateTime)
                        {
                          allColumns = allColumns + ",editor: RowEditorDateTime ";

                        }
                        else
                        {
                          allColumns = allColumns + ",editor: RowEditorDate ";
                        }
                      }

                      if (showTotal == Schema.Field.OutputShowTotal.Min || showTotal == Schema.Field.OutputShowTotal.Max)
                      {
                        if (mask.Length == 0) mask = "d";
                      }
                      else
                      {
                        mask = "n";
                      }

                      Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, mask, showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);

                      if (alignHeader.Length == 0)
                      {
                        alignHeader = "left";
                      }
                      alignText = alignText + "text-align:" + alignHeader;
                      break;

                    // Picture columns get the image editor only when the output comments carry
                    // <WritebackFileImage>. The FormatFileImage template is added only for
                    // editable columns.
                    case Schema.Field.CalDataType.BinaryPicture:
                      allColDataSchema = allColDataSchema + "\"string\"";

                      Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, "n", showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);


                      if (!isReadOnly)
                      {
                        if (Query.Library.Output.GetComments(outputItem).Contains("<WritebackFileImage>"))
                        {
                          allColumns = allColumns + ",editor: RowEditorFileImage ";
                        }
                        allColumns = allColumns + ",encoded:false,template: '#=FormatFileImage(" + showTotalDone + ")#'";
                      }
                      break;

                      if (outputItem.function == OutputFunction.None)
                      {
                        allColDataSchema = allColDataSchema + "\"string\"";
                        if (alignHeader.Length == 0)
                        {
                          alignHeader = "center";
                        }
                        alignText = alignText + "text-align:" + alignHeader;
                        allColumns = allColumns + ",encoded:false,template: '#=FormatDrillLink(" + showTotalDone + ")#'";
                        Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, "n", showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);
                      }
                      else
                      {
                        allColDataSchema = allColDataSchema + "\"string\"";
                        Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, "n", showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);
                      }
                      break;

                    // HTML columns are emitted unencoded so the markup renders.
                    case Schema.Field.CalDataType.HTML:
                      allColDataSchema = allColDataSchema + "\"string\"";
                      allColumns = allColumns + ",encoded:false";
                      Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, "n", showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);
                      break;

                    // Any other type is treated as a plain string column with aggregates.
                    default:
                      allColDataSchema = allColDataSchema + "\"string\"";
                      Library.BuildGridAggr(d.publishItem.queryItem, outputItem, showTotalDone, "n", showTotalCaption, showTotalRow, alignHeader, ref aggregatesPresent, ref allColumns, ref aggregates, ref aggrColSum);

                      break;

                  }

                  // Obscured outputs and hidden display items are emitted as hidden columns.
                  // Otherwise the width comes from the format, or is 30 for function-less columns
                  // and 128 for image columns.
                  if (outputItem.IsObscured())
                  {
                    allColumns = allColumns + ",hidden:true";
                  }
                  else if (display != null && display.isHidden)
                  {
                    allColumns = allColumns + ",hidden:true ";
                  }
                  else
                  {
                    if (outputItem.attributes.GetFormatWidth() > 0)
                    {
                      allColumns = allColumns + ",width:" + outputItem.attributes.GetFormatWidth().ToString();
                    }
                    else if (outputItem.function == OutputFunction.None)
                    {
                      allColumns = allColumns + ",width:30";
                    }
                    else if (Query.Library.Output.GetComments(outputItem).Contains("<WritebackFileImage>"))
                    {
                      allColumns = allColumns + ",width:128";
                    }
                    else if (dataTypeSqlOutput == Schema.Field.CalDataType.BinaryPicture)
                    {
                      allColumns = allColumns + ",width:128";
                    }

                  }
                  // Header colours and alignment from the output format become CSS rules keyed on
                  // the header cell's data-field attribute, for example "[data-field=f3]". They
                  // are collected into columnResizeFuncHTML.
                  if (!outputItem.IsObscured() && !(display != null && display.isHidden))
                  {
                    if (outputItem.attributes.format.Length > 0)
                    {
                      string css = " table th.k-header[data-field=f" + idx.ToString() + "] ";

                      string css2 = "";
                      if (outputItem.attributes.GetFormatBackColor().Length > 0 || outputItem.attributes.GetFormatForeColor().Length > 0)
                      {
                        string headerColor = outputItem.attributes.GetFormatBackColor();
                        Library.ColoursGet(d, headerColor, out headerColor, out string headerForeColor);
                        // Sub-grids prefix the selector with " table" so the rules match the
                        // nested grid's headers.
                        if (queryCodeSub.Length > 0) css = " table" + css;

                        if (outputItem.attributes.GetFormatBackColor().Length > 0 && headerColor.Length > 0)
                        {
                          // The background rule is written twice, once for the header cell and
                          // once for its link element, by copying the rule with "] > a.k-link".
                          css2 = css + " { background-color:" + headerColor + ";}\r\n";
                          css2 = css2 + css2.Replace("]", "] > a.k-link");

                          columnResizeFuncHTML = columnResizeFuncHTML + css2;

                          if (d.publishItem.table.detailsSubReport.Length > 0)
                          {
                            // With a details sub-report, an extra copy with the colour replaced by
                            // "inherit" and prefixed with " table" is added, so header cells
                            // inside the nested table inherit instead of taking this colour.
                            css2 = " table " + css2.Replace(headerColor, "inherit");
                            columnResizeFuncHTML = columnResizeFuncHTML + css2;
                          }

                        }

                        if (outputItem.attributes.GetFormatForeColor().Length > 0)
                        {
                          Library.ColoursGet(d, outputItem.attributes.GetFormatForeColor(), out headerColor,out _);
                          css2 = css + " > a.k-link { color:" + headerColor + ";}\r\n";
                          columnResizeFuncHTML = columnResizeFuncHTML + css2;

                          if (d.publishItem.table.detailsSubReport.Length > 0)
                          {
                            css2 = " table " + css2.Replace(headerColor, "inherit");
                            columnResizeFuncHTML = columnResizeFuncHTML + css2;
                          }

                        }
                        else if (headerForeColor.Equals("#FFFFFF",StringComparison.OrdinalIgnoreCase))
                        {
                          // When no foreground colour is set but ColoursGet paired the background
                          // with white text, the white is applied to the header link.
                          css2 = css + " > a.k-link { color:" + headerForeColor + ";}\r\n";
                          columnResizeFuncHTML = columnResizeFuncHTML + css2;
                          if (d.publishItem.table.detailsSubReport.Length > 0)
                          {
                            css2 = " table " + css2.Replace(headerForeColor, "inherit");
                            columnResizeFuncHTML = columnResizeFuncHTML + css2;
                          }
                        }
                      }
                      if (outputItem.attributes.GetFormatColumnHeaderAlign().Length > 0)
                      {
                        css2 = css + " > a.k-link { text-align:" + outputItem.attributes.GetFormatColumnHeaderAlign() + ";}\r\n";

                        columnResizeFuncHTML = columnResizeFuncHTML + css2;
                      }
                    }
                  }

                  // Cell alignment becomes a class on the column. Right alignment always adds
                  // header CSS. Left and center add header CSS only for sub-grids, where "table "
                  // is rewritten to "tr.k-detail-row ". The Contains test stops the same rule from
                  // being added twice.
                  if (alignText.Length > 0)
                  {
                    string css = " table th.k-header[data-field=f" + idx.ToString() + "] ";

                    if (alignText.Equals("text-align:right"))
                    {
                      allColumns = allColumns + ",attributes:{ \"class\": \"table-cell slRight\" }";

                      string css2 = css + " > a.k-link { text-align:right;}\r\n";

                      if (queryCodeSub.Length > 0)
                      {
                        css2 = css2.Replace("table ", "tr.k-detail-row ");
                      }

                      if (!columnResizeFuncHTML.Contains(css2))
                      {
                        columnResizeFuncHTML = columnResizeFuncHTML + css2;
                      }
                    }
                    else if (alignText.Equals("text-align:left"))
                    {
                      allColumns = allColumns + ",attributes:{ \"class\": \"table-cell slLeft\" }";

                      if (queryCodeSub.Length > 0)
                      {
                        string css2 = css + " > a.k-link { text-align:left;}\r\n";
                        css2 = css2.Replace("table ", "tr.k-detail-row ");
                        if (!columnResizeFuncHTML.Contains(css2))
                        {
                          columnResizeFuncHTML = columnResizeFuncHTML + css2;
                        }
                      }

                    }
                    else if (alignText.Equals("text-align:center"))
                    {
                      allColumns = allColumns + ",attributes:{ \"class\": \"table-cell slCenter\" }";
                      if (queryCodeSub.Length > 0)
                      {
                        string css2 = css + " > a.k-link { text-align:center;}\r\n";
                        css2 = css2.Replace("table ", "tr.k-detail-row ");
                        if (!columnResizeFuncHTML.Contains(css2))
                        {
                          columnResizeFuncHTML = columnResizeFuncHTML + css2;
                        }
                      }
                    }
                    else
                    {
                      // Any other alignment text is applied as an inline style on the cells.
                      allColumns = allColumns + ",attributes:{ \"class\": \"table-cell\", style: \"" + alignText + "\" }";
                    }
                  }

                  // Works out the default value for new rows. The display item's default is
                  // overridden by the flt parameter named from the code path without slashes,
                  // unless that parameter is blank or <ALL>. For example, codePath "/T1/Region"
                  // reads "fltT1Region".
                  if (display != null)
                  {
                    // work out the default
                    try
                    {
                      string defVal = display.defaultValue;

                      if (d.baseURL.Contains("flt"))
                      {
                        string saveFlt = Library.UrlParamValueGet("flt" + display.codePath.Replace("/", ""), d.postCollection, "");
                        if (saveFlt.Trim().Length > 0 && !saveFlt.Trim().Equals("<ALL>", StringComparison.OrdinalIgnoreCase))
                        {
                          defVal = saveFlt;
                        }
                      }

                      if (defVal.Length > 0)
                      {
                        if (!outputItem.IsObscured() || !outputItem.hidden)
                        {
                          // Defaults starting with DATE on date columns are resolved by
                          // ResolverDates and kept only when the result is after 1970.
                          if (defVal.StartsWith("DATE") && (dataTypeSqlOutput == Schema.Field.CalDataType.Date || dataTypeSqlOutput == Schema.Field.CalDataType.DateTime || dataTypeSqlOutput == Schema.Field.CalDataType.DateTime))
                          {
                            var resolveDef = new ResolverDates();
                            string expr = defVal;
                            if (resolveDef.Calculate(expr, true, "", dataTypeSqlOutput == Schema.Field.CalDataType.DateTime))
                            {
                              if (resolveDef.result.Year > 1970)
                              {
                                defVal = Strings.FormatObject(resolveDef.result);
                              }
                            }
                          }
                          else if (!defVal.Equals("<ALL>") && display.lookupValueList.items.Count > 0)
                          {
                            // A default that matches a lookup code is replaced with that code's
                            // non-blank description, so it agrees with the description-based
                            // drop-down values.
                            for (int idxc = 0; idxc < display.lookupValueList.items.Count; idxc++)
                            {
                              if (display.lookupValueList.items[idxc].code.Equals(defVal) && display.lookupValueList.items[idxc].description.Trim().Length > 0)
                              {
                                defVal = display.lookupValueList.items[idxc].description ;
                                break;
                              }
                            }
                          }
                        }

                        // "<blank>" stands for an explicit empty default. Every default is
                        // JavaScript-encoded into the schema entry.
                        if (defVal.Equals("<blank>")) defVal = "";
                        allColDataSchema = allColDataSchema + ",defaultValue: \"" + EncJS(defVal) + "\"";
                      }
                      else if (display.sqlFieldName.Contains("/*<WritebackColorHtml"))
                      {
                        // Colour fields without a default start as white. Other editable fields
                        // get an empty-string default.
                        allColDataSchema = allColDataSchema + ",defaultValue: \"#ffffff\"";
                      }
                      else if (!isReadOnly)
                      {
                        allColDataSchema = allColDataSchema + ",defaultValue: \"\"";
                      }
                    }
                    catch
                    {

                    }

                  }
                  // An on-change script is taken from the field's marker, preferring the real
                  // field's copy. A "_base64:" prefix is decoded, with failures ignored. Imports
                  // are resolved, and a failed import ends the request with an error page.
                  string sOnChange = "";
                  if (display != null && display.SqlAttributeHas("/*<WritebackJsOnchange:", true))
                  {
                    string codeBuf = display.sqlFieldName;
                    if (display.realFieldItem != null && display.realFieldItem.sqlFieldName.Contains("/*<WritebackJsOnchange:"))
                    {
                      codeBuf = display.realFieldItem.sqlFieldName;
                    }
                    string s1, s2;
                    if (Strings.FindBlock("/*<WritebackJsOnchange:", "/>*/", ref codeBuf, out s2, out s1))
                    {
                      sOnChange = s1;
                    }
                    
                    if (sOnChange.Length > 0)
                    {
                      if (sOnChange.StartsWith("_base64:"))
                      {
                        try
                        {
                          sOnChange = Data.DecryptBase64(Strings.ReplaceFirst(sOnChange, "_base64:", ""));
                        }
                        catch
                        {

                        }
                      }

                      if (sOnChange.Length > 0)
                      {
                        if (sOnChange.Contains("<ResourceImport=") && d.displayList != null && d.displayList.queryItem != null && d.displayList.queryItem.details != null && !((Query.Command.Objects.MainDetails)d.displayList.queryItem.details).product.ResourceImportResolve(ref sOnChange, out msg, false))
                        {
                          return MessageError("Table Grid: " + d.tableCode, msg);
                        }

                        if (sOnChange.Contains("/*_Allow") && !sOnChange.Contains("/*_AllowTableGrid*/"))
                        {
                          sOnChange = "";
                        }
                        else
                        {
                          string sOnChangeJsFunc = "InputOnChangeJs_" + galrarix.Library.Strings.CodeGroomForInvalidChars(display.codePath);
                          Library.TableGridResolveColumnNamesToJsReference(d, ref sOnChange, showTotalDone,true);
                          sOnChange = "try {\r\n" + sOnChange + "\r\n} catch(err) { console.error('" + sOnChangeJsFunc + ":'+err);}\r\n";
                          customCalcLibrary = customCalcLibrary + "\r\nfunction " + sOnChangeJsFunc + "(e)\r\n{\r\n" + sOnChange + "}\r\n\r\n";
                          resizeFunction = resizeFunction + "\r\n\t\t\t" + sOnChangeJsFunc + "(e)\r\n";
                        }
                      }
                    }
                  }

                  // A calculated colour without ':' is treated as a background colour, with black
                  // text and 0.9 opacity added. For example, "yellow" gives
                  // "background-color:yellow;color:black;opacity:0.9;". Values with ':' are used
                  // as CSS, with opacity added when it is missing.
                  string sOnCalc = "";
                  if (display != null && display.SqlAttributeHas("<WritebackCalcColor:", true))
                  {
                    string codeBuf2 = display.sqlFieldName;
                    if (display.realFieldItem != null && display.realFieldItem.sqlFieldName.Contains("<WritebackCalcColor:"))
                    {
                      codeBuf2 = display.realFieldItem.sqlFieldName;
                    }
                    string sCalc2, sCalc1;
                    if (codeBuf2.Contains("<WritebackCalcColor:") && Strings.FindBlock("<WritebackCalcColor:", "/>", ref codeBuf2, out sCalc2, out sCalc1))
                    {
                      sCalc1 = sCalc1.Trim();
                      if (sCalc1.Length > 0)
                      {
                        if (!sCalc1.Contains(":"))
                        {
                          sOnCalc = "background-color:" + sCalc1 + ";color:black;opacity:0.9;";
                        }
                        else
                        {
                          sOnCalc = sCalc1.Trim();
                          if (sOnCalc.Length > 0 && !sOnCalc.Contains("opacity:"))
                          {
                            sOnCalc = sOnCalc + ";opacity:0.9;";
                          }
                        }
                      }
                      if (sOnCalc.Length > 0)
                      {
                        sOnCalc = " \"style\": \"" + sOnCalc + "\" ";
                      }
                    }

                    // The style is injected into this column's attributes object, found from the
                    // last "field:\"fN\"" occurrence. It changes nothing when no attributes were
                    // emitted. '#' is escaped for kendo templates.
                    if (sOnCalc.Length > 0)
                    {
                      string lastColumnDef = Strings.MidZ(allColumns, allColumns.LastIndexOf("field:\"" + showTotalDone + "\""), 100000);
                      string styledColumnDef = lastColumnDef.Replace("attributes:{", "attributes:{" + sOnCalc.Replace("#", "\\\\#") + ", ");
                      allColumns = allColumns.Replace(lastColumnDef, styledColumnDef);
                    }
                  }

                  // Builds the client-side calculation for a writeback calc column. The starting
                  // expression is the SQL field name with comments removed and whitespace
                  // flattened. A <WritebackCalcCustom:> block, which may be base64-encoded,
                  // replaces it.
                  if (testWritebackOnCalcs && display != null && display.SqlAttributeHas("/*<WritebackCalc>*/", true))
                  {
                    string codeBuf3 = display.sqlFieldName;
                    if (display.realFieldItem != null && display.realFieldItem.sqlFieldName.Contains("/*<WritebackCalc>*/"))
                    {
                      codeBuf3 = display.realFieldItem.sqlFieldName;
                    }

                    sOnCalc = Strings.RemoveComments(codeBuf3).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Trim();
                    if (codeBuf3.Contains("<WritebackCalcCustom:") && Strings.FindBlock("<WritebackCalcCustom:", "/>", ref codeBuf3, out string sCalc2, out string sCalc1))
                    {
                      if (sCalc1.StartsWith("_base64:"))
                      {
                        sCalc1 = Data.DecryptBase64(Strings.ReplaceFirst(sCalc1, "_base64:", ""));
                      }

                      sOnCalc = sCalc1.Trim();
                      // Custom calculations qualified with a database schema prefix are cleared,
                      // leaving no client-side calculation.
                      if (sOnCalc.StartsWith("[dbo]") || sOnCalc.StartsWith("\"dbo\".") || sOnCalc.StartsWith("\"public\"."))
                      {
                        sOnCalc = "";
                      }
                      if (sOnCalc.Contains("<ResourceImport=") && d.displayList != null && d.displayList.queryItem != null && d.displayList.queryItem.details != null && !((Query.Command.Objects.MainDetails)d.displayList.queryItem.details).product.ResourceImportResolve(ref sOnCalc, out msg, false))
                      {
                        return MessageError("Table Grid: " + d.tableCode, msg);
                      }

                      if (sOnCalc.Contains("/*_Allow") && !sOnCalc.Contains("/*_AllowTableGrid*/"))
                      {
                        sOnCalc = "";
                        allColumns = allColumns +  ", visible:false";
                      }
                    }


                    // A joined field with a join description is a product-table calculation.
                    // Without a custom block, and when the preceding display item is visible, a
                    // script is generated that reacts to a change in the preceding column and
                    // fills this one from RowComboBoxOnSelectGet.
                    bool calcProdTable = false;
                    if (display.realFieldItem != null && display.joinDescription != null && display.joinDescription.Length > 0)
                    {
                      calcProdTable = true;

                      if (!codeBuf3.Contains("<WritebackCalcCustom:"))
                      {
                        int s3 = d.displayList.items.IndexOf(display) - 1;
                        if (s3 >= 0 && d.displayList.items[s3].visible)
                        {
                          sOnCalc = "let result = null;\r\nif( e.values.f%prev != e.model.f%prev ) {\r\n   let fe = e.container.closest('TR').find('#sl-cal-" + showTotalDone + "');\r\n   result = RowComboBoxOnSelectGet(e,GridValGet(e.values.f%prev,e.model.f%prev,''));\r\n   if( result!=null && result.length>0 ) {      let f = _gridData.columns[%ref].format;\r\n      let vf = result;  if( f!=null && f.length> 0 ) { vf = kendo.format(f, result); }\r\n      fe.html(vf);\r\n     e.model.f%ref = result; e.model.dirty = true;\r\n   }\r\n}\r\n";
                          // %prev becomes s3 + 1 and %ref becomes the column number. For example,
                          // a display item at index 4 watches f4, and "f7" gives %ref "7".
                          sOnCalc = sOnCalc.Replace("%prev", (s3 + 1).ToString()).Replace("%ref", showTotalDone.Replace("f", ""));
                        }
                      }
                      calcProdTable = true;
                    }


                    // Expressions qualified with a database schema prefix, with or without a
                    // leading parenthesis, leave no client-side calculation.
                    if (sOnCalc.StartsWith("[dbo].") || sOnCalc.StartsWith("([dbo].") || sOnCalc.StartsWith("\"dbo\".") || sOnCalc.StartsWith("(\"dbo\".") || sOnCalc.StartsWith("\"public\".") || sOnCalc.StartsWith("(\"public\"."))
                    {
                      sOnCalc = "";
                    }

                    // A function is generated only for product-table calculations or for
                    // expressions that look computed: brackets, arithmetic operators, a backslash,
                    // or an explicit result assignment.
                    if (calcProdTable || sOnCalc.Contains("(") || sOnCalc.Contains("+") || sOnCalc.Contains("-") || sOnCalc.Contains("*") || sOnCalc.Contains(@"\") ||  ( sOnCalc.Contains("result") && sOnCalc.Contains("=") ))
                    {

                      Library.TableGridResolveColumnNamesToJsReference(d, ref sOnCalc, showTotalDone, false);

                      string sOnCalcJsFunc = "InputOnChangeCalc_" + galrarix.Library.Strings.CodeGroomForInvalidChars(display.codePath);

                      if (!calcProdTable)
                      {
                        // A bare expression is wrapped as "let result = ( expr )". The generated
                        // code then formats the result with the column's format, writes it into
                        // the sl-cal-fN span, and stores it on the row model as dirty.
                        if (!sOnCalc.Contains("result") || !sOnCalc.Contains("="))
                        {
                          sOnCalc = " let result = (" + sOnCalc + " )";
                        }
                        sOnCalc = "\r\n   " + sOnCalc + ";\r\n\r\n" +
                          "   if( e!=null) {\r\n" +
                          "       let f = _gridData.columns[" + showTotalDone.Replace("f", "") + "].format;\r\n" +
                          "       let vf = result;  if( f!=null && f.length> 0 ) { vf = kendo.format(f, result); }\r\n" +
                          "       let fe = e.container.closest('TR').find('#sl-cal-" + showTotalDone + "');\r\n" +
                          "       fe.html(vf);\r\n" +
                          "       e.model." + showTotalDone + " = result; e.model.dirty = true;\r\n" +
                          "   }\r\n";
                      }
                      // Each calculation becomes a named function in customCalcLibrary. It returns
                      // the result, or logs the error and returns null.
                      customCalcLibrary = customCalcLibrary + "function " + sOnCalcJsFunc + "(e) {\r\ntry {\r\n" + sOnCalc + "\r\n return result;\r\n}\r\ncatch(err) { console.error('" + sOnCalcJsFunc + ":'+err); return null; }\r\n}\r\n\r\n";
                      sOnCalc = sOnCalcJsFunc + "(e);\r\n";

                      // modify the save ...
                      string lastColumnDef = Strings.MidZ(allColumns, allColumns.LastIndexOf("field:\"" + showTotalDone + "\""), 100000);

                      string remainder, showFormat;
                      string showFormat2 = showTotalDone;
                      // The calc column is made non-editable and rendered in a span with id
                      // sl-cal-fN so the generated code can update it in place. When the column
                      // has a format, the template applies it through kendo.format.
                      if (Strings.FindBlock("format: \"", "\"", ref lastColumnDef, out remainder, out showFormat))
                      {
                        showFormat2 = "kendo.format('" + Strings.JavaScriptEncode(showFormat, false).Replace("#", "\\\\#") + "'," + showTotalDone + ")";

                      }
                      allColumns = allColumns + ", editable: false, template: \"<span id='sl-cal-" + showTotalDone + "'>#= " + showFormat2 + " #</span>\"";
                      if (calcProdTable)
                      {
                        resizeFunction = resizeFunction + "\r\n\t\t\t" + sOnCalc + "\r\n";
                      }
                      else
                      {
                        resizeFunction = resizeFunction + "\r\n\t\t\t" + sOnCalcJsFunc + "(e);\r\n";

                      }

                    }
                  }



                  // Writeback columns carry code paths, data types and the parent table in their
                  // schema entries. Any exception while adding these is swallowed.
                  try
                  {
                    if (display != null)
                    {
                      allColDataSchema = allColDataSchema + " ,slCodePath:\"" + display.codePath + "\"";
                      if (display.realFieldItem != null && display.realFieldItem.codePath.Length > 0)
                      {
                        allColDataSchema = allColDataSchema + " ,slCodePath2:\"" + display.realFieldItem.codePath + "\"";
                        allColDataSchema = allColDataSchema + " ,dataType2:\"" + display.realFieldItem.dataType.ToString() + "\"";
                        // The parent table is the first path segment, cut at any '*'. For example,
                        // "/Orders*2/Qty" gives "Orders".
                        string prod = Strings.ReplaceFirst(display.codePath, "/", "");
                        prod = Strings.MidZ(prod, 0, prod.IndexOf("/"));
                        if (prod.Contains("*"))
                        {
                          prod = Strings.MidZ(prod, 0, prod.IndexOf("*"));
                        }
                        allColDataSchema = allColDataSchema + " ,parentTable:\"" + prod + "\"";
                      }
                      else
                      {
                        allColDataSchema = allColDataSchema + " ,slCodePath2:\"" + display.codePath + "\"";
                        allColDataSchema = allColDataSchema + " ,dataType2:\"" + display.dataType.ToString() + "\"";
                        allColDataSchema = allColDataSchema + " ,parentTable:null";
                      }

                      if (display.sqlFieldName.Contains("/*<WritebackFile"))
                      {
                        if (display.sqlFieldName.Contains("/*<WritebackFileName"))
                        {
                          allColDataSchema = allColDataSchema + " ,slFile:\"FileName\"";
                        }
                        else if (display.sqlFieldName.Contains("/*<WritebackFileType"))
                        {
                          allColDataSchema = allColDataSchema + " ,slFile:\"FileType\"";
                        }
                        else if (display.sqlFieldName.Contains("/*<WritebackFileSize"))
                        {
                          allColDataSchema = allColDataSchema + " ,slFile:\"FileSize\"";
                        }
                        else if (display.sqlFieldName.Contains("/*<WritebackFileImage"))
                        {
                          allColDataSchema = allColDataSchema + " ,slFile:\"FileImage\"";
                        }
                      }

                      // Spinner and slider markers set the input style. A slider reads its minimum
                      // from the text between ">=" and "and", and its maximum from between "<="
                      // and ",". Percentage sliders without these default to 0 to 1.
                      if (display.sqlFieldName.Contains("/*<WritebackNumSpinner"))
                      {
                        allColDataSchema = allColDataSchema + " ,slStyle:\"Spinner\"";
                      }
                      else if (display.sqlFieldName.Contains("/*<WritebackNumSlider"))
                      {
                        allColDataSchema = allColDataSchema + " ,slStyle:\"Slider\"";
                        string rs1, rs2;
                        double min = 0, max = 100;
                        if (display.validationBuffer.Contains(">=") && display.validationBuffer.Contains("<="))
                        {
                          if (Strings.FindBlock(">=", "and", ref display.validationBuffer, out rs1, out rs2))
                          {
                            min = Data.ValDouble(rs2);
                            allColDataSchema = allColDataSchema + " ,slValMin:" + min.ToString();
                          }
                          if (Strings.FindBlock("<=", ",", ref display.validationBuffer, out rs1, out rs2))
                          {
                            max = Data.ValDouble(rs2);
                            allColDataSchema = allColDataSchema + " ,slValMax:" + max.ToString();
                          }
                        }
                        else if (display.dataType == Schema.Field.CalDataType.Percentage)
                        {
                          allColDataSchema = allColDataSchema + " ,slValMin:0,slValMax:1";
                        }

                        // Slider columns with a width of 50 or 80 are widened to 150 by replacing
                        // the last width emitted.
                        int maxWidth = outputItem.attributes.GetFormatWidth();
                        if (maxWidth == 50 || maxWidth == 80)
                        {
                          allColumns = Strings.ReplaceLast(allColumns, ",width:" + maxWidth.ToString().Trim(), ",width:150");
                        }
                      }

                      // The placeholder text comes from <WritebackHintEnter:>, and is empty
                      // otherwise.
                      if (display.sqlFieldName.Contains("<WritebackHintEnter:"))
                      {
                        string tmp1, tmp2;

                        if (Strings.FindBlock("<WritebackHintEnter:", "/>", ref display.sqlFieldName, out tmp1, out tmp2))
                        {
                          allColDataSchema = allColDataSchema + " ,placeholder:\"" + EncJS(tmp2) + "\"";
                        }
                        else
                        {
                          allColDataSchema = allColDataSchema + " ,placeholder:\"\"";
                        }
                      }
                      else
                      {
                        allColDataSchema = allColDataSchema + " ,placeholder:\"\"";
                      }
                    }
                  }
                  catch
                  {
                    ;
                  }

                  // Closes the schema entry and the column definition opened at the top of the
                  // iteration.
                  allColDataSchema = allColDataSchema + "}\r\n";

                  allColumns = allColumns + "}\r\n";

                }
              }
            }

            // Closes a column group still open after the last column.
            if (header.Length > 0)
            {
              allColumns = allColumns + "]}\r\n";
            }
            allColumns = allColumns + "\r\n";

            // A collapseGroups parameter overrides the collapse flag taken from the first grouped
            // column.
            string expandedMode = Library.UrlParamValueGet("collapseGroups", d.postCollection, "").Trim();
            if (expandedMode.Length > 0)
            {
              groupsCollapse = Data.IsYes(expandedMode);
            }

            if (groupsCollapse)
            {
              s = Strings.ReplaceFirst(s, "/*_groupsCollapseAll*/", "$('.k-grouping-row').each(function (e) { grid.collapseGroup(this); });");
            }
            else
            {
              s = Strings.ReplaceFirst(s, "/*_groupsCollapseAll*/", "");
            }

            // Only the first occurrence of each token is replaced, and the lookup includes the
            // leading space written in the template.
            s = Strings.ReplaceFirst(s, " /*_kendoMiscSetup*/", gridkendoMiscSetup);

            s = Strings.ReplaceFirst(s, " /*_groupFunctions*/", aggrColSum);
            s = Strings.ReplaceFirst(s, "/*_dataSchema*/", allColDataSchema);

            // When any column produced change handlers, they are written into the save hook. The
            // grid change handler is added only when the total row is shown.
            if (resizeFunction.Length > 0)
            {
              s = Strings.ReplaceFirst(s, "/*_columnCalsSave*/", resizeFunction);

              if (showTotalRow)
              {
                s = Strings.ReplaceFirst(s, "/*_dataGridChange*/", "change: GridChange,");
              }
            }
            else
            {
              s = Strings.ReplaceFirst(s, "/*_dataGridChange*/", "");

            }

            // Drill-through requests never open a details sub-report. A queryDetail value in the
            // request overrides the table's configured sub-report.
            if (d.baseURL.Contains("&drillid=") && d.publishItem.table.detailsSubReport.Length > 0)
            {
              d.publishItem.table.detailsSubReport = "";
            }
            string detailsSubReport = d.publishItem.table.detailsSubReport;
            if (d.queryCodeDetail.Length > 0)
            {
              detailsSubReport = d.queryCodeDetail.Trim();
            }
            // Only a top-level call handles details: the recursive call passes a non-empty
            // queryCodeSub, so nesting stops at one level.
            if (detailsSubReport.Length > 0 && queryCodeSub != null && queryCodeSub.Length == 0)
            {
              Query.Publish.Item detailPub;
              // was an override provided on the table
              if (detailsSubReport.Contains("{"))
              {
                // A sub-report name containing "{" is resolved as a title template for the current
                // user session before it is looked up.
                Guid testUid = Guid.Empty;
                if (d.security.userDetails != null)
                {
                  testUid = d.security.userDetails.userSessionID;
                }
                detailsSubReport = new Resolver().UserTitleResolved(testUid, _core, Library.TitlePublisherMetaResolve(_core, d, detailsSubReport), d.publishItem.queryItem);
              }

              // "_Writeback" is special: the sub-report is derived from the schema instead of
              // being looked up, and this happens only when the main query is also _Writeback. Any
              // other name must exist as a published query.
              detailPub = new Query.Publish.Item();
              if (!detailsSubReport.Equals("_Writeback"))
              {

                if (!Query.Library.Publish.Find(_core, detailsSubReport, out detailPub, out d.errorMessage))
                {
                  return MessageError("Invalid Details Report: " + detailsSubReport + " on Table tab in Published Query:" + d.publishItem.codeUnique, d.errorMessage);
                }
              }
              else if (d.queryCode.Equals("_Writeback"))
              {
                // The master and detail tables come from the request's product and table codes.
                // The main table's first identity field is the master key. Unique fields are
                // collected as key pairs and lock outputs.
                string wbProductCode = Library.UrlParamValueGet("productcode", d.postCollection,"").Trim();

                string wbTableDetailCode = Library.UrlParamValueGet("tablecodeDetail", d.postCollection, "").Trim();
                string wbTableMainCode = Library.UrlParamValueGet("tablecode", d.postCollection, "").Trim();

                Schema.Product.Item prodMain; 
                Schema.Table.Item tableMain=null;
                Schema.Table.Item tableDetails=null; 

                Schema.Field.Item fieldMain=null;
                Schema.Field.Item fieldJoin = null;
                string keyPairs = "";
                string keyLockOutputs = "";


                if (_core.product.FindCode(wbProductCode, out prodMain))
                {
                  if (!prodMain.table.FindCode(wbTableMainCode,true, out tableMain))
                  {
                    return MessageError("Invalid Grid Main Header Table", "Table Code: " + wbTableMainCode + " for Product:" + wbProductCode);
                  }

                  foreach (Schema.Field.Item fm in tableMain.field.items)
                  {
                    if (fm.category != Schema.Field.Category.Field) continue;
                    // Test for identity
                    if (fm.sql.isIdentity)
                    {
                      if (fieldMain == null)
                      {
                        fieldMain = fm;
                      }
                    }
                    else if (fm.sql.isUnique)
                    {
                      if (keyPairs.Length > 0) keyPairs = keyPairs + "+";
                      keyPairs = fm.code + "\t";
                      if (keyLockOutputs.Length > 0) keyLockOutputs = keyLockOutputs + "+";
                      keyLockOutputs = keyLockOutputs + "/" + wbTableMainCode + "/" + fm.code;
                    }
                  }

                  // Without an identity field, the first unique field becomes the master key.
                  if (fieldMain == null)
                  {
                    foreach (Schema.Field.Item fm in tableMain.field.items)
                    {
                      if (fm.category != Schema.Field.Category.Field) continue;
                      if (fm.sql.isUnique && fieldMain == null)
                      {
                        fieldMain = fm;
                      }
                    }
                  }

                  // With "Auto" or no detail code, the detail table is the one linked from a field
                  // whose comment has <WritebackTableDetails>. Failing that, it is the first
                  // linked table that no field also uses as a lookup.
                  if (wbTableDetailCode.Equals("Auto", StringComparison.OrdinalIgnoreCase) || wbTableDetailCode.Length == 0)
                  {
                    foreach (Schema.Field.Item fm in tableMain.field.items)
                    {
                      if (fm.comment.Contains("<WritebackTableDetails>"))
                      {
                        Guid fLink = fm.linkID;
                        if (fm.category != Schema.Field.Category.Field ) fLink = fm.lookup.linkID;

                        if ( prodMain.table.FindID(fLink,out tableDetails) )
                        {
                          break;
                        }
                      }
                    }

                    if (tableDetails==null)
                    {
                      string found = "";

                      foreach (Schema.Field.Item fm in tableMain.field.items)
                      {
                        if (fm.category != Schema.Field.Category.Field) continue;
                        if (! fm.lookup.linkID.Equals(Guid.Empty))
                        {
                          found = found + "[" + fm.lookup.linkID.ToString() + "]";
                        }
                      }
                      foreach (Schema.Field.Item fm in tableMain.field.items)
                      {
                        if (fm.category != Schema.Field.Category.Field) continue;
                        if (! found.Contains("[" + fm.linkID.ToString() + "]") && prodMain.table.FindID(fm.linkID, out tableDetails))
                        {
                          break;
                        }
                      }
                    }
                  }
                  else if (!prodMain.table.FindCode(wbTableDetailCode,true, out tableDetails))
                  {
                    return MessageError("Invalid Grid Details Table", "Table Code: " + wbTableDetailCode + " for Product:" + wbProductCode);
                  }

                  // With no detail table, only the main title is set and no details grid is built.
                  if (tableDetails == null)
                  {
                    string wbMainTitle = Library.UrlParamValueGet("titleEditMain", d.postCollection,"");

                    if (wbMainTitle.Length > 0)
                    {
                      s = s.Replace("var gridMainTitle=\"\";", "var gridMainTitle=\"" + EncHtml(wbMainTitle) + "\";");
                    }
                  }
                  else
                  {
                    string wbMainTitle = Library.UrlParamValueGet("titleEditMain", d.postCollection, tableMain.description.getText());
                    s = s.Replace("var gridMainTitle=\"\";", "var gridMainTitle=\"" + EncHtml(wbMainTitle) + "\";");

                    string wbDetailTitle = Library.UrlParamValueGet("titleEditDetail", d.postCollection, tableDetails.description.getText());
                    s = s.Replace("var gridDetailTitle=\"\";", "var gridDetailTitle=\"" + EncHtml(wbDetailTitle) + "\";");

                    // The join field is found in three passes. The first looks for a field linking
                    // to the main table whose preceding field is a Decimal lookup to the main
                    // table. The second takes the first Decimal lookup to the main table. The
                    // third takes the first unique lookup to the main table. The loop starts at 1
                    // because it reads the previous field.
                    if (fieldMain != null)
                    {
                      for (int idxD=1; idxD < tableDetails.field.items.Count;idxD++)
                      {
                        Schema.Field.Item fd = tableDetails.field.items[idxD];
                        if (fd.sql.isIdentity) continue;
                        if (fd.category != Schema.Field.Category.Field ) continue;
                        if (!fd.linkID.Equals(tableMain.ID)) continue;

                        Schema.Field.Item fd2 = tableDetails.field.items[idxD - 1];
                        if (fd2.category != Schema.Field.Category.Field) continue;
                        if (fd2.dataType != Schema.Field.CalDataType.Decimal ) continue;
                        if (!fd2.lookup.linkID.Equals(tableMain.ID)) continue;

                        // found a win in the previous ...
                        fieldJoin = fd2;
                        keyPairs = keyPairs.Replace("\t", ">" + fd2.code);

                        if (keyLockOutputs.Length > 0) keyLockOutputs = keyLockOutputs + "+";
                        keyLockOutputs = keyLockOutputs + fd2.code;
                      }
                      if (fieldJoin == null)
                      {
                        foreach (Schema.Field.Item fd3 in tableDetails.field.items)
                        {
                          if (fd3.sql.isIdentity) continue;
                          if (fd3.category != Schema.Field.Category.Field) continue;
                          if (fd3.dataType != Schema.Field.CalDataType.Decimal ) continue;
                          if (!fd3.lookup.linkID.Equals(tableMain.ID)) continue;

                          fieldJoin = fd3;
                          keyPairs = keyPairs.Replace("\t", ">" + fd3.code);
                          if (keyLockOutputs.Length > 0) keyLockOutputs = keyLockOutputs + "+";
                          keyLockOutputs = keyLockOutputs + fd3.code;

                          break;
                        }
                      }
                      if (fieldJoin == null)
                      {
                        // main foreign key is the only option
                        foreach (Schema.Field.Item fd4 in tableDetails.field.items)
                        {
                          if (fd4.sql.isIdentity) continue;
                          if (fd4.category != Schema.Field.Category.Field) continue;
                          if (!fd4.sql.isUnique) continue;
                          if (!fd4.lookup.linkID.Equals(tableMain.ID)) continue;

                          fieldJoin = fd4;
                          keyPairs = keyPairs.Replace("\t", ">" + fd4.code);
                          if (keyLockOutputs.Length > 0) keyLockOutputs = keyLockOutputs + "+";
                          keyLockOutputs = keyLockOutputs + fd4.code;
                          break;
                        }
                      }
                    }

                    // Without both keys there is no details grid. Otherwise the parameters are
                    // rewritten for the nested call: the detail table code, the join field code,
                    // the key pairs and the lock outputs are set, and every flt filter parameter
                    // is removed.
                    if (fieldMain == null || fieldJoin == null)
                    {
                      detailsSubReport = "";
                    }
                    else
                    {
                      keyPairs = keyPairs.Replace("\t", ">");
                      wbTableDetailCode = tableDetails.code;

                      Library.UrlParamUpdate(ref d.postCollection, "tablecode", wbTableDetailCode);
                      Library.UrlParamRemovePrefix(ref d.postCollection, "flt");
                      Library.UrlParamUpdate(ref d.postCollection, "fieldcode", fieldJoin.code);
                      if (keyPairs.Length > 0)
                      {
                        Library.UrlParamUpdate(ref d.postCollection, "fieldKeyPairs", keyPairs);
                        Library.UrlParamUpdate(ref d.postCollection, "lockOutputs", keyLockOutputs);

                      }
                    }
                  }
                }
                else 
                {
                  detailsSubReport = "";
                }
              }

              // The nested call gets the sub-report as its query, and the detail-selection
              // parameters are removed so it cannot nest again.
              if (detailsSubReport.Length > 0)
              {
                Library.UrlParamUpdate(ref d.postCollection, "query", detailsSubReport);
                Library.UrlParamRemove(ref d.postCollection, "queryDetail");
                Library.UrlParamRemove(ref d.postCollection, "tablecodeDetail");

                Stream tokenTest;
                // A non-null stream means the nested call took an early return, such as an error
                // or sign-in page, so its stream is closed and an error is reported instead.
                tokenTest = TableGridLogic(detailsSubReport, d.postCollection, out htmlBuf);
                if (tokenTest != null)
                {
                  tokenTest.Position = 0;
                  tokenTest.Close();
                  return MessageError("Error loading Details Report: " + detailsSubReport + " on Table tab in Published Query:" + d.publishItem.codeUnique,"This can happen if permissions, layout or filters in the Details Report conflicts with the parent");
                }

                // grab the detail logic and place it ...
                string buf, subData;
                try
                {
                  // When the child resolved its writeback codes and this page still has the
                  // tokens, the child's _slGridWbProduct and _slGridWbTable values are copied in
                  // with quotes stripped.
                  if (!htmlBuf.Contains("/*_WbProductCode*/") && Strings.FindBlock(") _slGridWbProduct=", ";", ref htmlBuf, out buf, out subData))
                  {
                    s = s.Replace("/*_WbProductCode*/", subData.Replace("\"", "").Trim());
                    if (Strings.FindBlock(") _slGridWbTable=", ";", ref htmlBuf, out buf, out subData))
                    {
                      s = s.Replace("/*_WbTableCode*/", subData.Replace("\"","").Trim());
                    }
                  }
                }
                catch
                {

                }

                // The child's grid section, between its start and end markers, is copied in with
                // _grid names renamed to detailGrid and its editor and data-source names given
                // Detail variants, so they do not collide with this grid's own.
                Strings.FindBlock("/*_gridDetailsStart*/", "/*_gridDetailsEnd*/", ref htmlBuf, out buf, out subData);
                subData = subData.Replace("_grid", "detailGrid");
                subData = subData.Replace("RowEditorCombof", "RowEditorDetailCombof");
                subData = subData.Replace("RowEditorAutoCompleteNumber", "RowEditorDetailAutoCompleteNumber");
                subData = subData.Replace("RowEditorAutoCompleteText", "RowEditorDetailAutoCompleteText");
                subData = subData.Replace("RowEditorAutoCompleteTextArea", "RowEditorDetailAutoCompleteTextArea");
                subData = subData.Replace("_rowEditorDataSource", "_rowEditorDetailDataSource");

                // The child's DataSource construction becomes a plain object assigned to dsRaw, in
                // both spacing variants.
                subData = subData.Replace("var detailGridDs = new kendo.data.DataSource", "var dsRaw=");
                subData = subData.Replace("var detailGridDs=new kendo.data.DataSource", "var dsRaw=");

                s = s.Replace("/*_gridDetailSection*/", subData);

                // The child's miscellaneous setup, the editor arrays and data sources, is renamed
                // the same way and inserted just before this page's own end marker.
                Strings.FindBlock("/*_gridMiscSetupStart*/", "/*_gridMiscSetupEnd*/", ref htmlBuf, out buf, out subData);
                if (subData.Length > 0)
                {
                  // remove detail tag
                  subData = subData.Replace("_rowEditor", "_rowEditorDetail").Replace("RowEditor", "RowEditorDetail");
                  subData = subData.Replace("RowEditorAutoCompleteNumber", "RowEditorDetailAutoCompleteNumber");
                  subData = subData.Replace("RowEditorAutoCompleteText", "RowEditorDetailAutoCompleteText");
                  subData = subData.Replace("RowEditorAutoCompleteTextArea", "RowEditorDetailAutoCompleteTextArea");
                  subData = subData.Replace("_rowEditorDataSource", "_rowEditorDetailDataSource");

                  s = s.Replace("/*_gridMiscSetupEnd*/", "/*Detail Setup*/\r\n" + subData);
                }

                // The child's header CSS, which it wrapped in markers, is added to this page's
                // column styling.
                if (Strings.FindBlock("/*_gridHeaderCssStart*/", "/*_gridHeaderCssEnd*/", ref htmlBuf, out buf, out subData))
                {
                  columnResizeFuncHTML = columnResizeFuncHTML + subData;
                }

                // The detail grid height comes from the found publish item. For a _Writeback
                // details grid it is that of a fresh publish item.
                if (detailPub.table.height > 0)
                {
                  s = s.Replace("/*_gridDetailHeight*/", "height:" + detailPub.table.height.ToString() + ",");
                }
                else
                {
                  s = s.Replace("/*_gridDetailHeight*/", "");
                }
                s = s.Replace("/*_gridDetailInit*/", "detailInit: GridDetailInit,");
              }
            }
            else
            {
              s = s.Replace("/*_gridDetailHeight*/", "");
              s = s.Replace("/*_gridDetailInit*/", "");
              string wbMainTitle = Library.UrlParamValueGet("titleEditMain", d.postCollection, "");

              if (wbMainTitle.Length > 0)
              {
                s = s.Replace("var gridMainTitle=\"\";", "var gridMainTitle=\"" + EncHtml(wbMainTitle) + "\";");
              }
            }

            // Sub-grids wrap their header CSS in markers so the parent call can extract it from
            // htmlBuf.
            if (queryCodeSub.Length > 0 && columnResizeFuncHTML.Length > 0)
            {
              columnResizeFuncHTML = "/*_gridHeaderCssStart*/" + columnResizeFuncHTML + "/*_gridHeaderCssEnd*/";
            }
            s = s.Replace("/*_tableColumnStyling*/", columnResizeFuncHTML);

            s = s.Replace("{_customSorterFunc}", customSorter);
            s = s.Replace("{_customFormaters}", customFormaters);
            s = s.Replace("{_identityField}", recidFieldName);
            s = s.Replace("{_columnDefs}", allColumns);

            // Aggregates are added to every group descriptor. Without groupings, _gridGroups is
            // null and the group option is removed from the template.
            if (groupings.Length > 0)
            {
              if (aggregates.Length > 0)
              {
                groupings = groupings.Replace("/*_GroupAggregate*/", ",aggregates: [" + aggregates + "]");
              }
              else
              {
                groupings = groupings.Replace("/*_GroupAggregate*/", "");
              }

              groupings = "var _gridGroups=[" + groupings + "];";
            }
            else
            {
              groupings = "var _gridGroups=null;";
              s = s.Replace("group: _gridGroups,", "");
            } 
            s = s.Replace("{_groupDefs}", groupings);

            // Aggregates are emitted only when the total row is shown. Otherwise _gridAggregate is
            // null.
            if (aggregates.Length > 0 & showTotalRow)
            {
              aggregates = "var _gridAggregate=[" + aggregates + "];";
            }
            else
            {
              aggregates = "var _gridAggregate=null;";
            }
            s = s.Replace("{_aggreDef}", aggregates);

            // Repeated values are cleared only outside lookup mode, and only when the query
            // options set a positive clearRepeatingUpTo.
            if (d.qmode != RestQueryDetails.QMode.Lookup && d.publishItem.queryItem.OptionsActive() && d.publishItem.queryItem.options.clearRepeatingUpTo > 0)
            {
              s = s.Replace("{_cleareRepeatingColumns}", "true");
            }
            else
            {
              s = s.Replace("{_cleareRepeatingColumns}", "false");
            }

            s = Strings.RegExReplaceText( s, "/*_touchDevice*/", DeviceIsTouch().ToString().ToLower());

            // The drill-through menu text both fills its token and sets the presence flag.
            string csvDrillThrough = Library.DrillThroughMenus(_core, d, false, true, ref s);
            s = s.Replace("{_drillThroughMenus}", csvDrillThrough);

            if (csvDrillThrough.Length > 0)
            {
              s = s.Replace("{_drillThroughPresent}", "true");
            }
            else
            {
              s = s.Replace("{_drillThroughPresent}", "false");
            }


            // Writeback grids get add, save, delete, copy and copy-clear menu items. The token is
            // already gone when showMenu turned menus off.
            if (writeback)
            {
              s = s.Replace("{_GridWritebackMenu}", "<li id='_wbAdd'><img src='{_imageUrl}Row' />{_DictHtmlRowDataAdd}</li><li id='_wbSaveData'><img src='{_imageUrl}ConnEnabled' />{_DictHtmlDataSave}</li><li id='_wbDelete'><img src='{_imageUrl}Delete' />{_DictHtmlRowDataDelete}</li><li id='_wbRowCopy'><img src='{_imageUrl}Copy' />{_DictHtmlRowDataCopy}</li><li id='_wbRowCopyClear'><img src='{_imageUrl}New' />{_DictHtmlRowCopyClear}</li>");
            }
            else
            {
              s = s.Replace("{_GridWritebackMenu}", "");
            }

            // give users the chance to turn the context menu off  e.g. on right-click for some users particularly if causing refreshes
            string showContextMenu = Library.UrlParamValueGet("showContextMenu", d.postCollection, "");
            // A showContextMenu parameter sets both context-menu flags. By default the menu is
            // allowed but not shown.
            if (showContextMenu.Length > 0)
            {
              s = s.Replace("{_contentMenuAllow}", Data.IsYes(showContextMenu).ToString().ToLower());
              s = s.Replace("{_contentMenuShow}", Data.IsYes(showContextMenu).ToString().ToLower());
            }
            else
            {
              s = s.Replace("{_contentMenuShow}", "false");
              s = s.Replace("{_contentMenuAllow}", "true");
            }

            // The drill-through base is the Report URL with everything from &drillpid= or
            // &drillid= onward cut off, then given this request's drill id as drillpid.
            string cascadeURL = Library.RedirectBaseURL(d.baseURL, "Report", "", false);
            if (cascadeURL.Contains("&drillpid="))
            {
              cascadeURL = Strings.MidZ(cascadeURL, 0, cascadeURL.IndexOf("&drillpid="));
            }
            if (cascadeURL.Contains("&drillid="))
            {
              cascadeURL = Strings.MidZ(cascadeURL, 0, cascadeURL.IndexOf("&drillid="));
            }
            cascadeURL = Library.RedirectBaseURL(cascadeURL, "", "drillpid=" + EncUrl(d.drillId.ToString()), false);
            s = s.Replace("{_drillThroughBaseUrl}", EncJS(cascadeURL));

            // Resource imports left anywhere in the page are resolved against the main query's
            // product. A reported failure returns an error page, while exceptions are ignored.
            if (s.Contains("<ResourceImport=") && d.publishItem != null && d.publishItem.queryItem != null && d.publishItem.queryItem.details != null)
            {
              try
              {

                Query.Command.Objects.MainDetails mainDetail = d.publishItem.queryItem.details as Query.Command.Objects.MainDetails;
                if (mainDetail != null && mainDetail.product != null && !mainDetail.product.ResourceImportResolve(ref s, out msg, false))
                {
                  return MessageError("Table Grid: " + d.queryCode, msg);
                }
              }
              catch
              {

              }
            }


            s = s.Replace("{_baseUrl}", EncJS(d.baseURL));
            s = s.Replace("{_urlRegisterPost}", Library.UrlRootGet()+"UrlRegisterPost");
            s = s.Replace("{_baseWithNounUrl}", Library.UrlRootStartOfParamsGet());

            // The session id is substituted only after the ResourceImport step, so it also fills
            // tokens that came from imported content.
            s = s.Replace("{_userSessionID}", d.security.userSessionId);
            Library.UrlRootGet();

            s = s.Replace("{_imageUrl}", "Image?icode=");


            // The data feed URL points at the DataSource route, with header and total rows off and
            // row categories on.
            string dataSrc = Library.RedirectBaseURL(d.baseURL, "DataSource", "dheader=no&dtotals=no&drowcat=yes", false);

            // Stale parameters are removed before dfmt is set to jsonp, so the feed never carries
            // two format or row-limit values.
            dataSrc = Library.UrlParamRemove(Library.UrlParamRemove(Library.UrlParamRemove(dataSrc, "salt"), "qmode"), "docH");
            dataSrc = Library.UrlParamRemove(Library.UrlParamRemove(Library.UrlParamRemove(dataSrc, "drowlimit"), "forceRefresh"), "dfmt");

            dataSrc = dataSrc + "&dfmt=jsonp";

            int rowLimitSet = 0;
            // A table row limit is passed on only when the filter is not a top-percent filter and
            // the request is not a lookup.
            if (d.publishItem.table.rowLimit != 0 && !d.publishItem.queryItem.filter.topPercent && d.qmode != RestQueryDetails.QMode.Lookup)
            {
              rowLimitSet = d.publishItem.table.rowLimit;
              dataSrc = Library.RedirectBaseURL(dataSrc, "", "drowlimit=" + rowLimitSet.ToString(), false);
            }

            // hacky way to make a request different to the main request to not risk serving up a cache response
            if (d.publishItem.table.refreshSeconds > 0 || d.overrideRefreshSeconds > 0)
            {
              // Appends the current time, for example forceRefresh=140509 at 14:05:09, so each
              // refreshing page requests a different URL.
              dataSrc = dataSrc + "&forceRefresh=" + String.Format("{0:HHmmss}", DateTime.Now);
            }


            // The page receives only the relative part of the URL, starting at "DataSource".
            string dataSrcRel = Strings.MidZ(dataSrc, dataSrc.IndexOf("DataSource"), 10000);

            s = s.Replace("{_dataSourceUrl}", EncJS(dataSrcRel));

            s = s.Replace("{_rowLimit}", rowLimitSet.ToString());
            // An explicit showHeader override decides whether the header row is hidden. Otherwise
            // the table's own setting applies.
            if (d.overrideShowHeader.Length > 0)
            {
              if (!Data.ValBool(d.overrideShowHeader))
              {
                s = s.Replace("/*_hideHeaderRow*/", "display: none;");
              }
              else
              {
                s = s.Replace("/*_hideHeaderRow*/", "");
              }
            } 
            else if (!d.publishItem.table.showHeaderRow)
            {
              s = s.Replace("/*_hideHeaderRow*/", "display: none;");
            }
            else
            {
              s = s.Replace("/*_hideHeaderRow*/", "");
            }

            // A showRowSelect parameter overrides the table's row-select setting.
            rowSelectFilterOn =  Library.UrlParamValueGet("showRowSelect", d.postCollection, "");
            if (rowSelectFilterOn.Length > 0)
            {
              if (Data.IsYes(rowSelectFilterOn))
              {
                s = s.Replace("/*_showRowSelect*/", "selectable: \"row\",");
              }
              else
              {
                s = s.Replace("/*_showRowSelect*/", "");
              }
            }
            else if (d.publishItem.table.showTableRowSelect)
            {
              s = s.Replace("/*_showRowSelect*/", "selectable: \"row\",");
            }
            else
            {
              s = s.Replace("/*_showRowSelect*/", "");
            }

            // Turning row hover on renames the template's default hover selectors, so those
            // built-in rules stop matching, and sets the hover flag.
            rowSelectFilterOn = Library.UrlParamValueGet("showRowHover", d.postCollection, "0");
            if (Data.IsYes(rowSelectFilterOn))
            {
              s = s.Replace(".k-grid tr:hover", ".k-grid suppressTr:hover");
              s = s.Replace(".k-grid tr.k-alt:hover", ".k-grid suppresstr.k-alt:hover");
            }
            s = s.Replace("{_showRowHover}", Data.IsYes(rowSelectFilterOn) ? "true" : "false");

            if (!d.publishItem.table.showTableBorder)
            {
              s = s.Replace("/*_hideTableBorders*/", "border-style:none;");
            }

            if (d.publishItem.table.showTableColumnBorder)
            {
              s = s.Replace("/*_hideColumnBorders*/", "");
            }
            else
            {
              s = s.Replace("/*_hideColumnBorders*/", "border-style:none;");
            }

            // A frozen header becomes sticky CSS on the grid header, the top scroll bar, and the
            // header cells.
            if (d.publishItem.table.freezeHeaderRow)
            {
              s = Strings.ReplaceFirst(s, "/*_headerRowFreeze*/", "#slGrid  div.k-grid-header { position: sticky!important;top: 0;z-index: 1; }\r\n #slGridScrollTop { position: sticky!important;top: 0;z-index: 1;}\r\n #slGrid thead th {  position: sticky!important;top: 0;z-index: 1; }");
            }
            else
            {
              s = Strings.ReplaceFirst(s, "/*_headerRowFreeze*/", "");
            }

            if (d.publishItem.table.showTableColHeaderBorder)
            {
              s = s.Replace("/*_hideHeaderColumnBorders*/", "");
            }
            else
            {
              s = s.Replace("/*_hideHeaderColumnBorders*/", "border-style:none;");
            }

            s = s.Replace("{_HideTotalRow}", "false");

            // Font sizes below 5 fall back to 11px everywhere. Otherwise the group header and
            // pager are capped at 12px: for example, 14 gives 14px cells with 12px headers, and 10
            // gives 10px throughout.
            if (d.publishItem.table.fontSize >= 5)
            {
              s = s.Replace("/*_fontSize*/", d.publishItem.table.fontSize.ToString() + "px;");

              if (d.publishItem.table.fontSize > 12)
              {
                s = s.Replace("/*_fontSizeGroupHeader*/", "12px;");
                s = s.Replace("/*_fontSizePager*/", "12px;");
              }
              else
              {
                s = s.Replace("/*_fontSizeGroupHeader*/", d.publishItem.table.fontSize.ToString() + "px;");
                s = s.Replace("/*_fontSizePager*/", d.publishItem.table.fontSize.ToString() + "px;");
              }
            }
            else
            {
              s = s.Replace("/*_fontSize*/", "11px;");
              s = s.Replace("/*_fontSizeGroupHeader*/", "11px;");
              s = s.Replace("/*_fontSizePager*/", "11px;");
            }


            // removePadding tightens the margins. The description keeps a 15px top margin only
            // when it is both shown and non-empty.
            if (d.publishItem.table.removePadding)
            {
              s = s.Replace("/*_titleMarginTop*/", "margin-top:0px;");
              s = s.Replace("/*_tableMarginTop*/", "margin-top:0px;");
              s = s.Replace("/*_tableMarginBottom*/", "margin-bottom:-22px;");
              if (d.publishItem.table.showDescription && d.publishItem.description.Trim().Length > 0)
              {
                s = s.Replace("/*_descriptionMarginTop*/", "margin-top:15px;");
              }
              else
              {
                s = s.Replace("/*_descriptionMarginTop*/", "margin-top:0px;");
              }
              s = s.Replace("/*_mainBodyMarginLeft*/", "margin-left:0px;");
              s = s.Replace("/*_mainBodyMarginRight*/", "margin-right:0px;");
              s = s.Replace("/*_pagingMarginTop*/", "padding-top:16px;");
            }
            else
            {
              s = s.Replace("/*_titleMarginTop*/", "margin-top:5px;");
              s = s.Replace("/*_descriptionMarginTop*/", "margin-top:20px;");
              s = s.Replace("/*_descriptionMarginBottom*/", "margin-bottom:-2px;");
              s = s.Replace("/*_mainBodyMarginLeft*/", "margin-left:5px;");
              s = s.Replace("/*_mainBodyMarginRight*/", "margin-right:5px;");
            }

            // Center and right alignment swap the content class and use flex layout unless
            // horizontal scrolling is on. Left keeps the template default.
            switch (d.publishItem.table.alignContent)
            {
              case Query.Publish.FormatText.Alignment.Center:

                s = s.Replace("\"contentAlignLeft\"", "\"contentAlignCenter\"");
                s = s.Replace("/*_displayFlex*/", d.publishItem.table.scrollHorz ? "" : "display:flex;");
                break;
              case Query.Publish.FormatText.Alignment.Right:

                s = s.Replace("\"contentAlignLeft\"", "\"contentAlignRight\"");
                s = s.Replace("/*_displayFlex*/", d.publishItem.table.scrollHorz ? "" : "display:flex;");
                break;
              case Query.Publish.FormatText.Alignment.Left:
                break;
            }


            // A table width of 3000 or more means full width. Smaller widths lose 10px unless
            // padding is removed: for example, 800 becomes 790px.
            int tableWidth = Data.ValInt(Library.UrlParamValueGet("tableWidth", d.postCollection, d.publishItem.table.width.ToString()).Replace("px", ""));
            if (tableWidth > 0)
            {
              if (tableWidth >= 3000)
              {
                s = s.Replace("/*_tableWidth*/", "#slGridContent { width:100%;}");
              }
              else
              {
                if (!d.publishItem.table.removePadding) tableWidth = tableWidth - 10;
                s = s.Replace("/*_tableWidth*/", "#slGridContent { width:" + tableWidth.ToString() + "px;}");
              }
            }
            else
            {
              s = s.Replace("/*_tableWidth*/", "");
            }

            string tableHorz = Library.UrlParamValueGet("tableHorz", d.postCollection, "");
            if (tableHorz.Length > 0 && Data.IsYes(tableHorz))
            {
              s = s.Replace("/*_tableHorz*/", ".yui-dt-resizer {float: left;display:inline; } .yui-dt-liner  {float: left;display:inline; } .yui-dt-label  {float: left;display:inline; } .yui-dt-loading {float: left;display:inline; } .yui-dt-liner {float: left;display:inline; } .yui-skin-sam .yui-dt tr  {float: left;display:inline; } .yui-skin-sam .yui-dt td  {float: left;display:inline; } .yui-skin-sam .yui-dt th  {float: left;display:inline; } .yui-skin-sam .yui-dt table  {float: left;display:inline; } .yui-skin-sam .yui-dt thead  {float: left;display:inline; } .yui-dt-data {float: left;display:inline; } ");
            }
            else
            {
              s = s.Replace("/*_tableHorz*/", "");
            }

            // The filter-pane layout forces a zero margin before the tableMarginWidth parameter is
            // read. A negative result is written as 0px.
            if (d.publishItem.report.DefaultTypeIsFilterPane(null, false)) d.publishItem.table.marginWidth = 0;

            tableWidth = Data.ValInt(Library.UrlParamValueGet("tableMarginWidth", d.postCollection, d.publishItem.table.marginWidth.ToString()).Replace("px", ""));
            if (tableWidth >= 0)
            {
              s = s.Replace("/*_tableMarginWidth*/", tableWidth.ToString() + "px");
            }
            else
            {
              s = s.Replace("/*_tableMarginWidth*/", "0px");
            }

            // These languages swap the decimal and thousands separators in the template's number
            // settings.
            if (d.languageCode.StartsWith("es") || d.languageCode.StartsWith("pt") || d.languageCode.StartsWith("it") || d.languageCode.StartsWith("fr") || d.languageCode.StartsWith("de") || d.languageCode.StartsWith("da"))
            {
              s = s.Replace("decimalSeparator:\".\"", "decimalSeparator:\",\"");
              s = s.Replace("thousandsSeparator:\",\"", "thousandsSeparator:\".\"");
            }

            // A {*Date} token in the filename is replaced with today's date as yyyyMMdd.
            string saveName = Library.UrlParamValueGet("filename", d.postCollection, "").Replace("{*Date}", DateTime.Now.ToString("yyyyMMdd"));

            string defaultFileName = d.publishItem.fileNameDefault;
            if (defaultFileName.Length == 0) defaultFileName = d.queryCode;
            // A default name longer than 100 characters, or one starting with "_QZ", is replaced
            // with "F" followed by a yyyyMMdd-hhmmssff timestamp.
            if (defaultFileName.Length > 100 || defaultFileName.StartsWith("_QZ")) defaultFileName = "F" + DateTime.Now.ToString("yyyyMMdd-hhmmssff");

            // "_default" asks for the computed default name. Any other non-empty filename replaces
            // it, and double quotes become underscores in the page.
            if (saveName.Equals("_default"))
            {
              saveName = defaultFileName;
            }
            if (saveName.Length > 0 ) defaultFileName = saveName;
            d.publishItem.fileNameDefault = defaultFileName;
            s = s.Replace("_defaultFileName_", EncJS(d.publishItem.fileNameDefault.Replace("\"", "_")));

            // An empty author is replaced with a fixed default before it is encoded into the page.
            if (d.publishItem.author.Length == 0) d.publishItem.author = "Jalranex";
            s = s.Replace("_defaultAuthor_", EncJS(d.publishItem.author.Replace("\"", "_")));

            s = s.Replace("_defaultTitle_", EncJS(d.publishItem.titleReport.Replace("\"", "_")));

            // The PDF save menu uses the page designer option when the designer is active or
            // enabled. Otherwise it uses the PrinceXML-based option when that is available, and it
            // is empty when neither applies.
            if (Data.IsYes(Library.UrlParamValueGet("showMenuSaveAsPDF", "true", true)))
            {
              if (d.publishItem.pageDesigner.Active())
              {
                s = s.Replace("/*_menuPDF*/", ", { text:\"PDF\",id:\"_saveAsPagePDF\",classname: \"menuSaveAsPDF\"}");
              }
              else if (Library._princeXmlActive && !d.publishItem.pageDesigner.enable)
              {
                s = s.Replace("/*_menuPDF*/", ", { text:\"PDF\",id:\"_saveAsPDF\",classname: \"menuSaveAsPDF\"}");
              }
              else if (d.publishItem.pageDesigner.enable)
              {
                s = s.Replace("/*_menuPDF*/", ", { text:\"PDF\",id:\"_saveAsPagePDF\",classname: \"menuSaveAsPDF\"}");
              }
              else if (Library._princeXmlActive)
              {
                s = s.Replace("/*_menuPDF*/", ", { text:\"PDF\",id:\"_saveAsPDF\",classname: \"menuSaveAsPDF\"}");
              }
              else
              {
                s = s.Replace("/*_menuPDF*/", "");
              }
            }
            else
            {
              s = s.Replace("/*_menuPDF*/", "");
            }

            if (d.publishItem.table.removePadding)
            {
              s = s.Replace("{_bottomPadding}", "");
            }
            else
            {
              s = s.Replace("{_bottomPadding}", "style='padding-bottom:5px;'");
            }

            // Table colours, custom fonts, custom CSS and language keys are applied last, so they
            // also reach the text inserted by the steps above.
            Library.TableColoursSet(d, ref s, true, false);
            Library.CustomCssFont(d.publishItem.customFont, ref s, false, true, false);
            s = s.Replace("/*_customCSS*/", Library.CustomCssIncludeCheck(Library.CustomCssCategory.Table, d.postCollection, d.queryCode, d.publishItem.customHtmlStyleEnabled, d.publishItem.customHtmlStyle));

            Library.LanguageKeysResolve(ref s, _core.localization, d.languageCode);

            string groupsShow = Library.UrlParamValueGet("showGroups", d.postCollection, "").Trim();
            string filtersShow = Library.UrlParamValueGet("showFilters", d.postCollection, "").Trim();

            if (groupsShow.Length==0)
            {
              if (writeback)
              {
                s.Replace("/*_showGroupsActive*/", "false").Replace("/*_showGroups*/", "false");
              }
            }

            // A showGroups parameter activates the group panel setting with its yes/no value.
            // Otherwise the group panel flags are false.
            if (groupsShow.Length > 0)
            {
              s = s.Replace("/*_showGroupsActive*/","true");
              s = s.Replace("/*_showGroups*/", Data.IsYes(groupsShow).ToString().ToLower());
            }
            else
            {
              s = s.Replace("/*_showGroupsActive*/", "false").Replace("/*_showGroups*/", "false");
            }

            if (filtersShow.Length>0)
            {
              s = s.Replace("/*_showFiltersActive*/", "true");
              s = s.Replace("/*_showFilters*/", Data.IsYes(filtersShow).ToString().ToLower());
            } 
            else {
              s = s.Replace("/*_showFiltersActive*/", "false").Replace("/*_showFilters*/", "false");
            }
            s = s.Replace("/*_showFiltersActive*/", "false").Replace("/*_showFilters*/", "false");

            // US culture reorders day and month in the template's date masks, for example
            // "d/MM/yy" becomes "MM/d/yy".
            if (d.security.cultureCode.Equals("en-US", StringComparison.OrdinalIgnoreCase))
            {
              s = s.Replace("\"d/MM/yy", "\"MM/d/yy").Replace("\"d-MM-yy", "\"MM-d-yy");
            }

            // finally allow for writeback
            if (writeback && d.displayList != null)
            {
              // check for custom inserts and merge ...
              try
              {
                Schema.Product.Item prod;
                Schema.Table.Item tabs = null;
                if (_core.product.FindCode(d.productCode, out prod))
                {
                  prod.table.FindCode(d.tableCode, out tabs);
                }
                if (tabs != null)
                {
                  // custom script library for the table
                  string customBuf = tabs.TagGet("<WritebackJsLibrary:","/>", true);
                  if (customBuf.Length > 0)
                  {
                    if (customBuf.Contains("<ResourceImport=") && d.displayList != null && d.displayList.queryItem != null && d.displayList.queryItem.details != null && !((Query.Command.Objects.MainDetails)d.displayList.queryItem.details).product.ResourceImportResolve(ref customBuf, out msg, false))
                    {
                      return MessageError("Table Grid: " + d.tableCode, msg);
                    }

                    if (customBuf.Contains("/*_Allow") && !customBuf.Contains("/*_AllowTableGrid*/"))
                    {
                      customBuf = "";
                    }
                    s = Strings.ReplaceFirst(s, "/*_customLibrary*/", customBuf);
                  }

                  // any generic things to do on page load 
                  customBuf = tabs.TagGet("<WritebackJsSetup:","/>", true);
                  if (customBuf.Length > 0)
                  {
                    if (customBuf.Contains("<ResourceImport=") && d.displayList != null && d.displayList.queryItem != null && d.displayList.queryItem.details != null && !((Query.Command.Objects.MainDetails)d.displayList.queryItem.details).product.ResourceImportResolve(ref customBuf, out msg, false))
                    {
                      return MessageError("Table Grid: " + d.tableCode, msg);
                    }

                    if (customBuf.Contains("/*_Allow") && !customBuf.Contains("/*_AllowTableGrid*/"))
                    {
                      customBuf = "";
                    }

                    s = Strings.ReplaceFirst(s, "/*_customSetup*/", customBuf);
                  }

                  // do just before AJAX call
                  customBuf = tabs.TagGet("<WritebackJsSubmit:","/>", true);
                  if (customBuf.Length > 0)
                  {
                    if (customBuf.Contains("<ResourceImport=") && d.displayList != null && d.displayList.queryItem != null && d.displayList.queryItem.details != null && !((Query.Command.Objects.MainDetails)d.displayList.queryItem.details).product.ResourceImportResolve(ref customBuf, out msg, false))
                    {
                      return MessageError("Table Grid: " + d.tableCode, msg);
                    }

                    if (customBuf.Contains("/*_Allow") && !customBuf.Contains("/*_AllowTableGrid*/"))
                    {
                      customBuf = "";
                    }

                    s = Strings.ReplaceFirst(s, "/*_customJsSubmit*/", customBuf);
                    // A submit hook also flips _customSubmitPresent so the page knows to run it.
                    s = Strings.ReplaceFirst(s, "_customSubmitPresent = false;", "_customSubmitPresent = true");

                  }


                  // do just after AJAX call
                  customBuf = tabs.TagGet("<WritebackJsSubmitComplete:","/>", true);
                  if (customBuf.Length > 0)
                  {
                    if (customBuf.Contains("<ResourceImport=") && d.displayList != null && d.displayList.queryItem != null && d.displayList.queryItem.details != null && !((Query.Command.Objects.MainDetails)d.displayList.queryItem.details).product.ResourceImportResolve(ref customBuf, out msg, false))
                    {
                      return MessageError("Table Grid: " + d.tableCode, msg);
                    }

                    if (customBuf.Contains("/*_Allow") && !customBuf.Contains("/*_AllowTableGrid*/"))
                    {
                      customBuf = "";
                    }

                    s = Strings.ReplaceFirst(s, "/*_customJsSubmitComplete*/", customBuf);
                  }


                }
              }
              catch
              {

              }
            }

            // slap in any calculated column stuff
            if (customCalcLibrary.Length > 0)
            {
              // The collected on-change and calculation functions go in after the custom library,
              // into their own token.
              s = Strings.ReplaceFirst(s, "/*_customCalcLibrary*/", customCalcLibrary);
            }

            // test for user-managed authorisation for web services ...
            if (s.Contains("{_userSessionId}"))
            {
              // Fills the session token in the capitalization used by user-managed web-service
              // authorisation, writing "null" when there is no security context.
              if (d.security != null)
              {
                s = s.Replace("{_userSessionId}", d.security.userSessionId);
              }
              else
              {
                s = s.Replace("{_userSessionId}", "null");
              }
            }

            if (s.Contains("{_System.Rest.Usid}"))
            {
              s = Library.ResolveSystemRestUsid(d.baseURL, s, d.security, false);
            }

            // {_WbId} gets the last 9 hex characters of a new GUID, giving a per-render id.
            string codeSubID = Strings.Right(Guid.NewGuid().ToString().Replace("-", ""), 9);
            s = s.Replace("{_WbId}", codeSubID);

            Library.ResourceRedirect(ref s);

            if (queryCodeSub.Length > 0)
            {
              // sub-grid: hand the page back to the caller
              htmlBuf = s;
              return null;
            }

            // Top-level calls stream the finished page back to the client.
            return WebPageConvertToStream(s);
        }
      }
      catch (Exception ex)
      {
        // Any exception ends the request with an error page naming the query code and the
        // exception message.
        return MessageError("Error occurred during Table get of Query=" + d.queryCode + " " + ex.Message, "");
      }
    }


  }
}
