/*
 * Builds the floating option icons (logout, PDF, Excel, Excel data, annotations) that are injected
 * into a rendered report page, and provides three helpers: URL command rewriting, chart series
 * colours and culture detection. IconOptions reads the report's icons string and appends one
 * absolutely positioned link per enabled token, each placed 22px further left than the previous
 * one. It fills in the target URL of each link before the next link is appended. The logout link's
 * target comes from RedirectBaseURL, which swaps a URL's command segment for a new one, appends
 * query parameters and trims leftovers. ChartColourGet and LanguageCultureDefaultGet are
 * independent lookups, and all four methods are static and share no fields.
 */
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Library;
using galrarix.Query.Publish;
using System;
using System.IO;
using System.ServiceModel.Web;
using System.Web.Script.Serialization;
using static galrarix.Query.Library.Filter;

namespace galrarix.Service.Contract
{
  public partial class Library
  {
    /// <summary>
    /// Edits htmlBuf in place by inserting a span of icon links before the first "&lt;div " or, in
    /// spreadSheetMode, before the spreadsheet div. spreadSheetMode also makes PDF and Excel call
    /// page script through onclick instead of opening a URL, and it drops the ExcelData icon.
    /// </summary>
    public static void IconOptions(Core core, RestQueryDetails qdt, ref string htmlBuf, bool spreadSheetMode = false)
    {
      // The empty catch swallows every failure, such as a null icons string or publishItem.
      // Because htmlBuf is only assigned in the final step, a failure leaves the page unchanged
      // rather than half edited.
      try
      {
        // An empty icons string means no icons are wanted, so the page is returned untouched.
        if (qdt.publishItem.report.icons.Length == 0)
        { 
          return;
        }

        //initialize
        string SLLinkOptions = "";
        // Right offset in pixels of the next icon. Each icon adds 22, so logout sits at 5, PDF at
        // 27 and Excel at 49 when all three are enabled. Icons appear right to left in code order,
        // whatever order the tokens have in the icons string.
        int position = 5;

        // Tokens are found by substring Contains, so "[Logout]" anywhere in the icons string
        // enables the icon.
        if (qdt.publishItem.report.icons.Contains("[Logout]"))
        {
          //log out
          SLLinkOptions = SLLinkOptions + "<a id='sl-options-logout' title='{_DictHtmlUserLogout}' href='{_urlReport}' target='_blank' class='k-icon k-i-logout' "
             + "style='color:#808080;padding:1px;position:absolute;right:" + position.ToString() + "px;top:1px;cursor:pointer;z-index:999999999'></a>";
          // The logout target is built from baseURL with the usid and qmode parameters removed and
          // routed to Report. It is then URL-encoded into the redirect parameter of a UserLogoff
          // URL. takeBackToRoot drops the original query string there, so only the redirect
          // parameter survives.
          position += 22;

          //create url and store -url of the report if they close after pressing 'out'
          string urlReport = RedirectBaseURL(
            UrlParamRemove(UrlParamRemove(qdt.baseURL, "usid"), "qmode")
            , "Report", "", false);

          //create log out url
          string urlUserLogOut = RedirectBaseURL(qdt.baseURL, "UserLogoff", "redirect=" + EncRedirectUrl(urlReport), true);
          // Replace hits every occurrence of {_urlReport}, so it must run right after this icon is
          // appended and before the next icon adds its own placeholder. Otherwise several icons
          // would share one URL.
          SLLinkOptions = SLLinkOptions.Replace("{_urlReport}", urlUserLogOut);
        }

        // In spreadSheetMode the icon is a div that calls BookDownloadPdf("sheet") and carries no
        // {_urlReport}. The later Replace then finds no placeholder and does nothing.
        if (qdt.publishItem.report.icons.Contains("[PDF]"))
        {
          //pdf - icon
          if (spreadSheetMode)
            SLLinkOptions = SLLinkOptions + "<div id='sl-options-pdf' title='PDF' onclick='BookDownloadPdf(\"sheet\")' class='k-icon k-i-pdf' "
                + "style='color:#808080;padding:1px;position:absolute;right:" + position.ToString() + "px;top:1px;cursor:pointer;z-index:999999999'></div>";
          else
            SLLinkOptions = SLLinkOptions + "<a id='sl-options-pdf' title='PDF' href='{_urlReport}' target='_blank' class='k-icon k-i-pdf' "
                + "style='color:#808080;padding:1px;position:absolute;right:" + position.ToString() + "px;top:1px;cursor:pointer;z-index:999999999'></a>";
          // The PDF URL swaps the view segment of baseURL for /PagePdf. "/TableGrid" is replaced
          // before "/Table", so a grid URL becomes "/PagePdf" and not "/PagePdfGrid". Parameters
          // are appended with "&", so baseURL is expected to carry a query string already.
          position += 22;

          //url
          //- use pdf page url layout
          string urlPdf = qdt.baseURL.Replace("/Report", "/PagePdf").Replace("/PageHtml", "/PagePdf").Replace("/TableGrid", "/PagePdf").Replace("/Table", "/PagePdf").Replace("/Chart", "/PagePdf").Replace("/Pivot", "/PagePdf");

          //- filename
          if (qdt.publishItem.fileNameDefault.Length > 0)
          {
            // ".xlsx" is stripped before ".xls" so that, for example, "Sales.xlsx" becomes "Sales"
            // and then "Sales.pdf". Stripping ".xls" first would leave "Salesx".
            string fileName = qdt.publishItem.fileNameDefault.Trim().Replace(".xlsx", "").Replace(".xls", "");

            // The extension check ignores case, so a name such as "Report.PDF" is kept as given
            // and gets no second extension.
            if (!fileName.ToLower().Contains(".pdf"))
              fileName = fileName + ".pdf";

            // The file name is URL-encoded because it becomes a query parameter value.
            urlPdf = urlPdf + "&filename=" + EncUrl(fileName);
          }
          else
            urlPdf = urlPdf + "&filename=" + EncUrl(qdt.publishItem.codeUnique.Replace(".", "_") + "_{*Date}.pdf");

          //- enhance type
          urlPdf = urlPdf + "&appType=" + EncUrl("application/pdf");
          // Without fileNameDefault, the name is codeUnique with dots turned into underscores plus
          // a literal {*Date} token. For example, "sales.q1" gives "sales_q1_{*Date}.pdf" before
          // encoding. The appType parameter is added before the placeholder is filled.
          SLLinkOptions = SLLinkOptions.Replace("{_urlReport}", urlPdf);
        }

        // This follows the same pattern as PDF but targets the /DataSource route with
        // saveas=msexcel and showTitle=1. In spreadSheetMode the div calls BookDownloadExcel()
        // instead.
        if (qdt.publishItem.report.icons.Contains("[Excel]"))
        {
          //excel - icon
          if (spreadSheetMode)
            SLLinkOptions = SLLinkOptions + "<div id='sl-options-excel' title='Excel' onclick='BookDownloadExcel()' class='k-icon k-i-excel' "
                + "style='color:#808080;padding:1px;position:absolute;right:" + position.ToString() + "px;top:1px;cursor:pointer;z-index:999999999'></div>";
          else
            SLLinkOptions = SLLinkOptions + "<a id='sl-options-excel' title='Excel' href='{_urlReport}' target='_blank' class='k-icon k-i-excel' "
                + "style='color:#808080;padding:1px;position:absolute;right:" + position.ToString() + "px;top:1px;cursor:pointer;z-index:999999999'></a>";
          // Advances the offset for the next icon, matching the 22px step used by the other icons.
          position += 22;

          //url
          //- use data source page url layout
          string urlExcel = qdt.baseURL.Replace("/Report", "/DataSource").Replace("/PageHtml", "/DataSource").Replace("/TableGrid", "/DataSource").Replace("/Table", "/DataSource").Replace("/Chart", "/DataSource").Replace("/Pivot", "/DataSource");

          //- add filename with xlsx extension (if needed)
          if (qdt.publishItem.fileNameDefault.Length > 0)
          {
            // A PDF-oriented default name is turned back into a base name, for example
            // "Report.pdf" becomes "Report" and then "Report.xlsx".
            string fileName = qdt.publishItem.fileNameDefault.Trim().Replace(".pdf", "");

            // Any name containing ".xls" (which also covers ".xlsx") is kept, ignoring case, so
            // "Data.XLS" stays as it is.
            if (!fileName.ToLower().Contains(".xlsx") && !fileName.ToLower().Contains(".xls"))
              fileName = fileName + ".xlsx";

            // The chosen name is URL-encoded into the filename parameter, as for PDF.
            urlExcel = urlExcel + "&filename=" + EncUrl(fileName);
          }
          else
            urlExcel = urlExcel + "&filename=" + EncUrl(qdt.publishItem.codeUnique.Replace(".", "_") + "_{*Date}.xlsx");

          //- add type and show title
          //-- data format xls-data is set here because content, if not specified, defaults to xml
          urlExcel = urlExcel + "&saveas=msexcel&showTitle=1&dfmt=xlsx";

          //url
          SLLinkOptions = SLLinkOptions.Replace("{_urlReport}", urlExcel);
        }

        // Same DataSource URL as the Excel icon, but with showTitle=0 and the extra dfmt2=data
        // parameter, and a different icon class. The whole block is skipped in spreadSheetMode.
        if (qdt.publishItem.report.icons.Contains("[ExcelData]") && !spreadSheetMode)
        {
          //excel data only    note: special situation in spreadsheetMode
          SLLinkOptions = SLLinkOptions + "<a id='sl-options-excel' title='Excel - {_DictHtmlData}' href='{_urlReport}' target='_blank' class='k-icon k-i-file-csv' "
            + "style='color:#808080;padding:1px;position:absolute;right:" + position.ToString() + "px;top:1px;cursor:pointer;z-index:999999999'></a>";
          // Keeps the 22px spacing so a following annotations icon does not overlap this one.
          position += 22;
            
          //url
          //- use data source page url layout
          string urlExcel = qdt.baseURL.Replace("/Report", "/DataSource").Replace("/PageHtml", "/DataSource").Replace("/TableGrid", "/DataSource").Replace("/Table", "/DataSource").Replace("/Chart", "/DataSource").Replace("/Pivot", "/DataSource");

          //- add filename with xlsx extension (if needed)
          if (qdt.publishItem.fileNameDefault.Length > 0)
          {
            // Uses the same file name rules as the Excel icon: ".pdf" is stripped and ".xlsx" is
            // added unless an Excel extension is already present.
            string fileName = qdt.publishItem.fileNameDefault.Trim().Replace(".pdf", "");

            if (!fileName.ToLower().Contains(".xlsx") && !fileName.ToLower().Contains(".xls"))
              fileName = fileName + ".xlsx";
           
            urlExcel = urlExcel + "&filename=" + EncUrl(fileName);
          }
          else
            urlExcel = urlExcel + "&filename=" + EncUrl(qdt.publishItem.codeUnique.Replace(".", "_") + "_{*Date}.xlsx");
         
          //- add type and show title
          urlExcel = urlExcel + "&saveas=msexcel&showTitle=0&dfmt=xlsx&dfmt2=data";

          //url
          SLLinkOptions = SLLinkOptions.Replace("{_urlReport}", urlExcel);
        }

        // Needs both the token and AnnotationsActive() on the query item. The markup uses ^ for
        // double quotes so that the embedded script can use single quotes inside a C# string. When
        // clicked, the script starts from the server-computed scope. If the page defines
        // annCriteriaList, its first four entries replace that scope as fltScope1 to fltScope3 and
        // fltScopeX. It then opens a 500 by 500 overlay on the AnnotationsEdit query, and script
        // errors are swallowed.
        if (qdt.publishItem.report.icons.Contains("[Annotations]") && qdt.publishItem.queryItem.AnnotationsActive())
        {
          //annotations
          string StrLnkAnn = "<div id='sl-options-annotations' class='k-icon k-i-comment' title=^{_DictHtmlAnnotations}^ style=^color:#808080;padding:1px;position:absolute;right:" + position.ToString() + "px;top:1px;cursor:pointer;z-index:99999999;^ "
                + "onclick=^\ntry {"
                + "\n let urlAnnScope ='{_urlAnnScope}';"
                + "\n try { if( annCriteriaList!=null ) {\n"
                + "    urlAnnScope = '&fltScope1=<~' + encodeURIComponent(annCriteriaList[0]) + "
                                + "'&fltScope2=<~' + encodeURIComponent(annCriteriaList[1])"
                                + "+ '&fltScope3=<~' + encodeURIComponent(annCriteriaList[2])"
                                + "+ '&fltScopeX=<~' + encodeURIComponent(annCriteriaList[3]);\n"
                + " }\n } \n catch(err) {}"
                + "\nWinOverlayExtShow('{_RootUrl}/Report/?query=_SLSYS.AnnotationsEdit{_urlAnnBase}' + urlAnnScope,'{_DictJsAnnotations}',500,500);"
                + "\n} catch(err) {}\n ^></div>";
          // Turns ^ into real double quotes. This runs before the placeholders are filled, so any
          // ^ inside the inserted values is left as is.
          StrLnkAnn = StrLnkAnn.Replace("^", "\"");
          // Advances the offset even when the annotation icon is later withheld because of an
          // input-filter scope.
          position += 22;

          //initialize
          string annCode = qdt.publishItem.codeUnique;
          // Collects the scope parameters that the script uses when annCriteriaList is not
          // available.
          string annScope = "";

          //get criteria from link
          galrarix.Query.Command.Annotation ann = qdt.publishItem.queryItem.AnnotationsGet();
          // A non-empty code from the annotation link overrides the publish item's codeUnique as
          // the fltCode value.
          if (ann.code.Length > 0)
            //- use code from link
            annCode = ann.code;
          // Each returned string becomes one scope parameter in the loop below, in array order.
          string[] scopes = galrarix.Query.Library.Filter.AnnotationsListInitialize(qdt.publishItem.queryItem, ann.listParsed, false);

          //- annotations
          bool hasInputFilter1 = false;
          // The last scope is always named fltScopeX and earlier ones are numbered from 1. Three
          // scopes give fltScope1, fltScope2 and fltScopeX. One scope gives only fltScopeX, and no
          // scopes leave annScope empty.
          for (int i = 0; i < scopes.Length; i++)
          {
            annScope = annScope + "&fltScope";
            if (i == scopes.Length - 1)
              annScope = annScope + "X=<~";
            else
              annScope = annScope + (i + 1).ToString() + "=<~";
            // Each scope value is URL-encoded after the "<~" marker.
            annScope = annScope + EncUrl(scopes[i]);

            // Any scope containing "oix" suppresses the icon. The URL is still built, but the
            // markup is not appended.
            if (scopes[i].Contains("oix"))
              hasInputFilter1 = true;
          }

          //- code
          string urlAnnBase = "&fltCode=" + EncUrl(annCode);
          string urlAnnScope = annScope;

          // {_urlAnnBase} lands inside the overlay URL. {_urlAnnScope} lands inside a
          // single-quoted script string that is used when annCriteriaList is absent.
          StrLnkAnn = StrLnkAnn.Replace("{_urlAnnBase}", urlAnnBase);
          StrLnkAnn = StrLnkAnn.Replace("{_urlAnnScope}", urlAnnScope);

          // Only the annotation markup is passed through LanguageKeysResolve here. It is given
          // core.localization and the request's language code, and it updates StrLnkAnn by ref.
          LanguageKeysResolve(ref StrLnkAnn, core.localization, qdt.languageCode);

          // The annotation markup is appended only when no scope marked it as an input filter.
          if (!hasInputFilter1)
            SLLinkOptions = SLLinkOptions + StrLnkAnn;
        }

        //resolve base url
        SLLinkOptions = SLLinkOptions.Replace("{_RootUrl}", UrlRootGet());

        //return resulting html
        if (SLLinkOptions.Length > 0)
        {
          // {_RootUrl} has just been resolved across the whole string, including the annotation
          // overlay URL. The span groups all icons so that they are inserted as one block.
          SLLinkOptions = "<span id='sl-link-options'>" + SLLinkOptions + "</span>";

          //place before first occurence of <div
          if (spreadSheetMode)
          {
            // In spreadsheet mode every "top:1px;" becomes "top:revert;", so the icons are no
            // longer pinned 1px from the top of the containing block.
            SLLinkOptions = SLLinkOptions.Replace("top:1px;","top:revert;");
            // The anchor text is kept in the replacement, so the icon span is placed in front of
            // the spreadsheet div rather than replacing it.
            htmlBuf = Strings.ReplaceFirst(htmlBuf, "<div id=\"spreadsheet\"", SLLinkOptions + "<div id=\"spreadsheet\"");
          }
          else
            htmlBuf = Strings.ReplaceFirst(htmlBuf, "<div ", SLLinkOptions + "<div ");
        }
      }
      catch
      {
      }
    }
    /// <summary>
    /// Returns baseURL rewritten so that its command segment points at newLocation. The steps are:
    /// optional trimming back to the root, replacement of a known command segment, appending the
    /// segment if none matched, adding additionParms, and trimming mount-point leftovers. All three
    /// string arguments must be non-null, because their contents are read directly.
    /// </summary>
    public static string RedirectBaseURL(string baseURL, string newLocation, string additionParms = "", bool takeBackToRoot = false)
    {
      string url = baseURL;

      // A segment can appear followed by a slash or by a query string. These two forms are also
      // used as markers to test whether a rewrite has already happened.
      string LocationFrag = "/" + newLocation + "/";
      string LocationQM = "/" + newLocation + "?";

      //take back to root - use if url is pointing into directories in the structure but it should start from the root
      if (takeBackToRoot)
      {
        // Drops everything from the first "/?" (or else the first "?", or else the last "/") and
        // appends "/", so the query string is lost. For example, "h/Rest/Report/?q=1" becomes
        // "h/Rest/Report/", which the segment rewrite below then turns into the new location. A
        // match at index 0 is ignored because the test is "> 0".
        if (url.IndexOf("/?") > 0)
          //remove last fragment so we get back to root
          url = Strings.MidZ(url, 0, url.IndexOf("/?")) + "/";
        else if (url.IndexOf("?") > 0)
          //remove last fragment so we get back to root
          url = Strings.MidZ(url, 0, url.IndexOf("?")) + "/";
        else if (url.LastIndexOf("/") > 0)
          //remove last fragment so we get back to root
          url = Strings.MidZ(url, 0, url.LastIndexOf("/")) + "/";
      }

      // An empty newLocation skips every rewrite. LocationFrag is then "//", which any absolute
      // URL already contains, so usually only additionParms change the URL.
      if (newLocation.Length > 0)
      {
        // "est/Content/" matches a Content segment after a segment ending in "est", such as
        // "/Rest/Content/". Everything from "/Content/" on, query included, is replaced by the new
        // location. For example, "h/Rest/Content/a.htm?x=1" with Report gives "h/Rest/Report/".
        if (url.Contains("est/Content/"))
          //specific override from Content fragment
          url = Strings.MidZ(url, 0, url.IndexOf("/Content/")) + LocationFrag;
        else if (url.Contains("est/Resources/"))
          //specific override from Resource fragment
          url = Strings.MidZ(url, 0, url.IndexOf("/Resources/")) + LocationFrag;
        else if (url.Contains("est/File/"))
          //specific override from File fragment
          url = Strings.MidZ(url, 0, url.IndexOf("/File/")) + LocationFrag;
        else
        {
          //report
          if (url.Contains("/Report"))
          {
            // Each family is guarded by a cheap Contains test, and the families are not exclusive:
            // every one present is rewritten. Replace changes all occurrences. For example,
            // "h/Rest/Report?query=a" with UserLogoff becomes "h/Rest/UserLogoff?query=a".
            url = url.Replace("/Report/", LocationFrag).Replace("/Report?", LocationQM);
            url = url.Replace("/ReportPost/", LocationFrag).Replace("/ReportPost?", LocationQM);
          }

          //table
          if (url.Contains("/Table"))
          {
            // The trailing "/" or "?" must follow the name directly, so "/Table?" cannot alter
            // "/TableGrid?". Replacement order within the family therefore does not matter.
            url = url.Replace("/Table/", LocationFrag).Replace("/Table?", LocationQM);
            url = url.Replace("/TablePost/", LocationFrag).Replace("/TablePost?", LocationQM);
            url = url.Replace("/TableBasic/", LocationFrag).Replace("/TableBasic?", LocationQM);
            url = url.Replace("/TableBasicPost/", LocationFrag).Replace("/TableBasicPost?", LocationQM);
            url = url.Replace("/TableGrid/", LocationFrag).Replace("/TableGrid?", LocationQM);
            url = url.Replace("/TableGridPost/", LocationFrag).Replace("/TableGridPost?", LocationQM);
          }

          //data source
          if (url.Contains("/DataSource"))
          {
            // Rewrites both the plain and Post forms of the DataSource command, in the slash and
            // query variants.
            url = url.Replace("/DataSource/", LocationFrag).Replace("/DataSource?", LocationQM);
            url = url.Replace("/DataSourcePost/", LocationFrag).Replace("/DataSourcePost?", LocationQM);
          }

          //resource
          if(url.Contains("/Resource"))
          {
            // Only the ResourceGet command is rewritten here. The "Resources" folder form is
            // handled earlier and in the last-resort step.
            url = url.Replace("/ResourceGet/", LocationFrag).Replace("/ResourceGet?", LocationQM);
          }

          //webpage, etc
          if (url.Contains("/File"))
          {
            // Rewrites the File and FilePost commands when they were not already caught by the
            // "est/File/" check above.
            url = url.Replace("/File/", LocationFrag).Replace("/File?", LocationQM);
            url = url.Replace("/FilePost/", LocationFrag).Replace("/FilePost?", LocationQM);
          }

          //page: this is a special case where Content and Page are sometimes interchangeable
          if (url.Contains("/Content"))
          {
            // Reached only when "/Content/" was not directly preceded by a segment ending in
            // "est". Here only the segment itself is swapped, and the rest of the URL is kept.
            url = url.Replace("/Content/", LocationFrag).Replace("/Content?", LocationQM);
          }

          //user commands
          if (url.Contains("/User"))
          {
            // Each user command is swapped in both the slash and query forms. A URL that already
            // names newLocation is left effectively unchanged.
            url = url.Replace("/UserValidate/", LocationFrag).Replace("/UserValidate?", LocationQM);
            url = url.Replace("/UserAccessCode/", LocationFrag).Replace("/UserAccessCode?", LocationQM);
            url = url.Replace("/UserLogon/", LocationFrag).Replace("/UserLogon?", LocationQM);
            url = url.Replace("/UserLogoff/", LocationFrag).Replace("/UserLogoff?", LocationQM);
            url = url.Replace("/UserSessionCheck/", LocationFrag).Replace("/UserSessionCheck?", LocationQM);
            url = url.Replace("/UserSession/", LocationFrag).Replace("/UserSession?", LocationQM);
          }

          //only if not already found a match for the new command
          if (!url.Contains(LocationFrag) && !url.Contains(LocationQM))
          {
            //table obsolete
            if (url.Contains("/Table"))
            {
              // This second tier runs only when none of the families above produced the new
              // segment in either form.
              url = url.Replace("/TableCustom/", LocationFrag).Replace("/TableCustom?", LocationQM);
              url = url.Replace("/TableCustomPost/", LocationFrag).Replace("/TableCustomPost?", LocationQM);
              url = url.Replace("/TableSilverLight/", LocationFrag).Replace("/TableSilverLight?", LocationQM);
              url = url.Replace("/TableSilverLightPost/", LocationFrag).Replace("/TableSilverLightPost?", LocationQM);
              url = url.Replace("/TableSilverlight/", LocationFrag).Replace("/TableSilverlight?", LocationQM);
              url = url.Replace("/TableSilverlightPost/", LocationFrag).Replace("/TableSilverlightPost?", LocationQM);
              url = url.Replace("/TableExcel/", LocationFrag).Replace("/xxxx?", LocationQM);
              url = url.Replace("/TableExcelPost/", LocationFrag).Replace("/xxxx?", LocationQM);
            }

            //pages/dashboards obsolete
            if (url.Contains("/Page"))
            {
              // Covers every Page variant. "/PagePdf" produced by IconOptions is among them, so
              // such URLs can be redirected again.
              url = url.Replace("/Page/", LocationFrag).Replace("/Page?", LocationQM);
              url = url.Replace("/PagePost/", LocationFrag).Replace("/PagePost?", LocationQM);
              url = url.Replace("/PageHtml/", LocationFrag).Replace("/PageHtml?", LocationQM);
              url = url.Replace("/PageHtmlPost/", LocationFrag).Replace("/PageHtmlPost?", LocationQM);
              url = url.Replace("/PagePdf/", LocationFrag).Replace("/PagePdf?", LocationQM);
              url = url.Replace("/PagePdfPost/", LocationFrag).Replace("/PagePdfPost?", LocationQM);
              url = url.Replace("/PageWord/", LocationFrag).Replace("/PageWord?", LocationQM);
              url = url.Replace("/PageWordPost/", LocationFrag).Replace("/PageWordPost?", LocationQM);
              url = url.Replace("/PageExcel/", LocationFrag).Replace("/PageExcel?", LocationQM);
              url = url.Replace("/PageExcelPost/", LocationFrag).Replace("/PageExcelPost?", LocationQM);
              url = url.Replace("/PageImage/", LocationFrag).Replace("/PageImage?", LocationQM);
              url = url.Replace("/PageImagePost/", LocationFrag).Replace("/PageImagePost?", LocationQM);
            }

            //system obsolete
            if (url.Contains("/Menu"))
            {
              // Covers the menu commands, each in its plain and Post form and in both the slash
              // and query variants.
              url = url.Replace("/MenuTree/", LocationFrag).Replace("/MenuTree?", LocationQM);
              url = url.Replace("/MenuTreePost/", LocationFrag).Replace("/MenuTreePost?", LocationQM);
              url = url.Replace("/MenuTreeSlide/", LocationFrag).Replace("/MenuTreeSlide?", LocationQM);
              url = url.Replace("/MenuTreeSlidePost/", LocationFrag).Replace("/MenuTreeSlidePost?", LocationQM);
              url = url.Replace("/MenuTab/", LocationFrag).Replace("/MenuTab?", LocationQM);
              url = url.Replace("/MenuTabPost/", LocationFrag).Replace("/MenuTabPost?", LocationQM);
              url = url.Replace("/MenuTabTop/", LocationFrag).Replace("/MenuTabTop?", LocationQM);
              url = url.Replace("/MenuTabTopPost/", LocationFrag).Replace("/MenuTabTopPost?", LocationQM);
              url = url.Replace("/MenuTabLeft/", LocationFrag).Replace("/MenuTabLeft?", LocationQM);
              url = url.Replace("/MenuTabLeftPost/", LocationFrag).Replace("/MenuTabLeftPost?", LocationQM);
              url = url.Replace("/MenuTabBottom/", LocationFrag).Replace("/MenuTabBottom?", LocationQM);
              url = url.Replace("/MenuTabBottomPost/", LocationFrag).Replace("/MenuTabBottomPost?", LocationQM);
              url = url.Replace("/MenuTabRight/", LocationFrag).Replace("/MenuTabRight?", LocationQM);
              url = url.Replace("/MenuTabRightPost/", LocationFrag).Replace("/MenuTabRightPost?", LocationQM);
              url = url.Replace("/MenuHorizontal/", LocationFrag).Replace("/MenuHorizontal?", LocationQM);
              url = url.Replace("/MenuHorizontalPost/", LocationFrag).Replace("/MenuHorizontalPost?", LocationQM);
              url = url.Replace("/MenuHorizontalSlide/", LocationFrag).Replace("/MenuHorizontalSlide?", LocationQM);
              url = url.Replace("/MenuHorizontalSlidePost/", LocationFrag).Replace("/MenuHorizontalSlidePost?", LocationQM);
              url = url.Replace("/MenuVertical/", LocationFrag).Replace("/MenuVertical?", LocationQM);
              url = url.Replace("/MenuVerticalPost/", LocationFrag).Replace("/MenuVerticalPost?", LocationQM);
              url = url.Replace("/MenuVerticalSlide/", LocationFrag).Replace("/MenuVerticalSlide?", LocationQM);
              url = url.Replace("/MenuVerticalSlidePost/", LocationFrag).Replace("/MenuVerticalSlidePost?", LocationQM);
              url = url.Replace("/MenuPanel/", LocationFrag).Replace("/MenuPanel?", LocationQM);
              url = url.Replace("/MenuPanelPost/", LocationFrag).Replace("/MenuPanelPost?", LocationQM);
              url = url.Replace("/MenuPanelSlide/", LocationFrag).Replace("/MenuPanelSlide?", LocationQM);
              url = url.Replace("/MenuPanelSlidePost/", LocationFrag).Replace("/MenuPanelSlidePost?", LocationQM);
              url = url.Replace("/MenuScrollView/", LocationFrag).Replace("/MenuScrollView?", LocationQM);
              url = url.Replace("/MenuScrollViewPost/", LocationFrag).Replace("/MenuScrollViewPost?", LocationQM);
            }

            //others obsolete
            if (url.Contains("/Silverlight"))
            {
              url = url.Replace("/Silverlight/", LocationFrag).Replace("/Silverlight?", LocationQM);
              url = url.Replace("/SilverlightPost/", LocationFrag).Replace("/SilverlightPost?", LocationQM);
            }

            //entry form obsolete
            if (url.Contains("/EntryForm"))
            {
              // Rewrites the entry form commands, including the update and delete variants, in
              // both separator forms.
              url = url.Replace("/EntryForm/", LocationFrag).Replace("/EntryForm?", LocationQM);
              url = url.Replace("/EntryFormPost/", LocationFrag).Replace("/EntryFormPost?", LocationQM);
              url = url.Replace("/EntryFormSimpleUpdate/", LocationFrag).Replace("/EntryFormSimpleUpdate?", LocationQM);
              url = url.Replace("/EntryFormDelete/", LocationFrag).Replace("/EntryFormDelete?", LocationQM);
              url = url.Replace("/EntryFormDeleteKey/", LocationFrag).Replace("/EntryFormDeleteKey?", LocationQM);
              url = url.Replace("/EntryFormSimpleDeleteKey/", LocationFrag).Replace("/EntryFormSimpleDeleteKey?", LocationQM);
            }

            //list obsolete
            if (url.Contains("/List"))
            {
              // Rewrites the List family: the plain List command, ListEntryForms and ListDashPage.
              url = url.Replace("/List/", LocationFrag).Replace("/List?", LocationQM);
              url = url.Replace("/ListEntryForms/", LocationFrag).Replace("/ListEntryForms?", LocationQM);
              url = url.Replace("/ListDashPage/", LocationFrag).Replace("/ListDashPage?", LocationQM);
            }

            //chart obsolete
            if (url.Contains("/Chart"))
            {
              // Rewrites the Chart and ChartPost commands in both separator forms.
              url = url.Replace("/Chart/", LocationFrag).Replace("/Chart?", LocationQM);
              url = url.Replace("/ChartPost/", LocationFrag).Replace("/ChartPost?", LocationQM);
            }

            //pivot and process obsolete
            if (url.Contains("/P"))
            {
              // The "/P" guard is broad and also passes for Page URLs. Each Replace still needs an
              // exact segment match, so unrelated paths are not touched.
              url = url.Replace("/Ping/", LocationFrag).Replace("/Ping?", LocationQM);
              url = url.Replace("/Pivot/", LocationFrag).Replace("/Pivot?", LocationQM);
              url = url.Replace("/PivotPost/", LocationFrag).Replace("/PivotPost?", LocationQM);
              url = url.Replace("/Process/", LocationFrag).Replace("/Process?", LocationQM);
            }

            //system commands
            if (url.Contains("/System"))
            {
              // Rewrites the system data and app commands, each in its Get or Post form where
              // present.
              url = url.Replace("/SystemDataGet/", LocationFrag).Replace("/SystemDataGet?", LocationQM);
              url = url.Replace("/SystemDataPost/", LocationFrag).Replace("/SystemDataPost?", LocationQM);
              url = url.Replace("/SystemApp/", LocationFrag).Replace("/SystemApp?", LocationQM);
              url = url.Replace("/SystemAppPost/", LocationFrag).Replace("/SystemAppPost?", LocationQM);
            }

            //azure commands
            if (url.Contains("/Azure"))
            {
              url = url.Replace("/AzureLogon/", LocationFrag).Replace("/AzureLogon?", LocationQM);
              url = url.Replace("/AzureLogoff/", LocationFrag).Replace("/AzureLogoff?", LocationQM);
              // These "#" variants consume the fragment marker after logon or logoff and leave the
              // new segment ending in "/".
              url = url.Replace("/AzureLogon#", LocationFrag).Replace("/AzureLogon?", LocationQM);
              url = url.Replace("/AzureLogoff#", LocationFrag).Replace("/AzureLogoff?", LocationQM);
            }

            //image commands obsolete
            if (url.Contains("/Image"))
            {
              // Rewrites the two image commands, ImageGradient and ImageText.
              url = url.Replace("/ImageGradient/", LocationFrag).Replace("/ImageGradient?", LocationQM);
              url = url.Replace("/ImageText/", LocationFrag).Replace("/ImageText?", LocationQM);
            }

            //rss commands
            if (url.Contains("/Rss"))
            {
              // "/RssList/" is replaced before "/Rss/". Each pattern carries its own separator, so
              // neither can alter the other.
              url = url.Replace("/RssList/", LocationFrag).Replace("/RssList?", LocationQM);
              url = url.Replace("/Rss/", LocationFrag).Replace("/Rss?", LocationQM);
            }

            //filter definitions
            if (url.Contains("/Filter"))
            {
              // Rewrites the left, right and plain filter pane commands.
              url = url.Replace("/FilterPaneLeft/", LocationFrag).Replace("/FilterPaneLeft?", LocationQM);
              url = url.Replace("/FilterPaneRight/", LocationFrag).Replace("/FilterPaneRight?", LocationQM);
              url = url.Replace("/FilterPane/", LocationFrag).Replace("/FilterPane?", LocationQM);
            }

            //other tools
            if (!url.Contains(LocationFrag) && !url.Contains(LocationQM))
            {
              // This third tier runs only when still no family has produced the new segment.
              url = url.Replace("/Atom/", LocationFrag).Replace("/Atom?", LocationQM);
              url = url.Replace("/LookupDate/", LocationFrag).Replace("/LookupDate?", LocationQM);
              url = url.Replace("/QueryDetails/", LocationFrag).Replace("/QueryDetails?", LocationQM);
              url = url.Replace("/DashPage/", LocationFrag).Replace("/DashPage?", LocationQM);
              url = url.Replace("/InstallClient/", LocationFrag).Replace("/InstallClient?", LocationQM);
              url = url.Replace("/CertificateGet/", LocationFrag).Replace("/CertificateGet?", LocationQM);
              url = url.Replace("/FeedKey/", LocationFrag).Replace("/FeedKey?", LocationQM);
            }

            //index - check last 
            if (url.Contains("/Index"))
            {
              //there should never be a case when starting with index, but it is possible
              url = url.Replace("/Index/", LocationFrag).Replace("/Index?", LocationQM);
              // A URL ending in "/Index", in any case, gets the new segment plus a slash. For
              // example, "h/Rest/Index" with Report gives "h/Rest/Report/".
              if (url.EndsWith("/Index", StringComparison.OrdinalIgnoreCase))
                url = Strings.MidZ(url, 0, url.Length - "/Index".Length) + LocationFrag;

              //some what special case where index is directly followed by ?
              if (url.ToLower().Contains("/Index?".ToLower()))
              {
                // Finds "/index?" ignoring case and then replaces that slice in its original
                // casing. For example, "h/Rest/INDEX?q=1" becomes "h/Rest/Report/?q=1", keeping a
                // slash before the "?".
                int indPosIndex = url.ToLower().IndexOf("/Index?".ToLower());
                string UrlPieceIndex = Strings.MidZ(url, indPosIndex, "/Index?".Length);
                url = url.Replace(UrlPieceIndex, LocationFrag + "?");
              }
            }
          }
        }
      }

      //last resort, just attempt to take off the current location assuming it is there and replace with the new one
      if (!url.Contains(LocationFrag) && !url.Contains(LocationQM))
      {
        // This is the last resort when no rewrite matched. A "/Resources/" URL going to
        // ResourceGet is cut at the folder, so "h/Rest/Resources/x.png" becomes
        // "h/Rest/ResourceGet/". Any other URL gets "newLocation/" appended, so "h/Rest" with
        // Report gives "h/Rest/Report/".
        if (url.Contains("/Resources/") && newLocation.Equals("ResourceGet"))
          url = Strings.MidZ(url, 0, url.IndexOf("/Resources")) + "/ResourceGet/";
        else
        {
          // Ensures exactly one separator before the appended segment when the URL does not
          // already end in a slash.
          if (!url.EndsWith("/"))
            //add slash
            url = url + "/";

          //add entire location
          url = url + newLocation + "/";
        }
      }

      //additionalParms are added to url
      if (additionParms.Length > 0)
      {
        // Joins with "&" when a query already exists and adds a leading "&" if needed. Otherwise
        // it starts the query with "?" and drops a leading "&". For example, "h/R?q=2" plus "x=1"
        // gives "h/R?q=2&x=1", and "h/Report/" plus "&a=1" gives "h/Report/?a=1".
        if (url.Contains("?"))
            url = (additionParms.StartsWith("&")) ? url + additionParms : url = url + "&" + additionParms;
          else
            url = (additionParms.StartsWith("&")) ? url + "?" + Strings.MidZ(additionParms, 1, additionParms.Length) : url = url + "?" + additionParms;
      }

      //clean Rest/
      //also excesses in some cases: /Rest/Index/Content
      if (newLocation.Length > 0)
      {
        // Cleanup runs only when the new segment is actually present in the URL.
        if (url.Contains(LocationFrag) || url.Contains(LocationQM))
        {
          string LocationRest;
          string result;
          string e;

          //mount point: remove fragment for ajax
          if (url.ToLower().Contains("rest/") && !url.ToLower().Contains("rest" + LocationFrag.ToLower()) && Strings.FindBlock("Rest/", LocationFrag, ref url, out result, out e))
          {
            // Applies when the URL has a "rest/" mount point that is not directly followed by the
            // new segment, and FindBlock succeeds between "Rest/" and LocationFrag. Any text
            // reported in e, with its leading slash, is then removed from the found block.
            if (e.Length > 0)
              url = url.Replace(result, result.Replace("/" + e, ""));
          }

          // Collapses a repeated "Index" after the new segment. For example,
          // "h/Rest/Report/Index/?q" becomes "h/Rest/Report/?q".
          if (LocationFrag.Length > 0 && url.Contains(LocationFrag + "Index/"))
          {
            //remove excess from repetitions
            url = url.Replace(LocationFrag + "Index/", LocationFrag).Replace("/xxxx?", LocationQM);
          }
        }
      }

      // Returns the rewritten URL with any query string from the input kept, unless takeBackToRoot
      // removed it earlier.
      return url;
    }
    /// <summary>
    /// Returns prefix plus a colour for a chart series. When custom colours are enabled, a colour
    /// mapped to the series position in the Color enum wins. Otherwise the built-in palette for
    /// dataColor is used.
    /// </summary>
    public static string ChartColourGet(ChartDataColors dataColor, bool customColorsEnabled, string customColors, int series, string prefix)
    {
      //initialize
      string colour = "";

      //prefix mapped with wizard colours?
      if (customColorsEnabled)
      {
        // Enum.GetValues returns the values sorted by underlying value. The loop below picks the
        // one at index series, counting from 0.
        var values = Enum.GetValues(typeof(galrarix.Query.Publish.Color));

        //series position
        int i = 0;
        string colorKey = "";
        // If series is negative or past the last enum value, colorKey stays empty and the palette
        // below is used instead.
        foreach ( galrarix.Query.Publish.Color r in values )
        {
          if (i == series)
            { colorKey = r.ToString(); break; }
          i++;
        }

        if (colorKey.Length > 0)
        { 
          // Override values that do not start with "#" are converted through GetColours, which
          // yields an RGB string. Any "#" is then stripped, so the prefix supplies the notation.
          string sColor = galrarix.Query.Publish.Item.GetColourOverride(colorKey, customColors, customColorsEnabled);
          if (!sColor.StartsWith("#"))
          {
            //convert string to colour
            string colorRgb, colorRgbDark;
            galrarix.Query.Publish.Item.GetColours(sColor, true, out colorRgb, out colorRgbDark);
            sColor = colorRgb;
          }

          //remove # if there
          sColor = sColor.Replace("#","");

          //consider method arguments and return
          return prefix + sColor;
        }
      }

      //if no colour is mapped with names, continue to return colour: numerical value after prefix
      switch ((int)dataColor)
      {
        // Only ChartDataColors.Default is matched by a case label. Any other dataColor leaves
        // colour empty, and an empty string is returned without the prefix.
        case (int)ChartDataColors.Default:
          //blue
          switch (series)
          {
            // Series 1 to 8 get fixed six-digit hex codes. For example, series 3 with prefix "#"
            // returns "#357EC7".
            case 1:
              colour = "3BB9FF";
              break; //Deep Sky Blue 1 (Crayola) [59,185,255]              #3BB9FF
            case 2:
              colour = "2B3856";
              break; //Dark Blue  [43,56,86]                                #2B3856
            case 3:
              colour = "357EC7";
              break; //Dodger Blue 3 ( Dark Powder Blue)  [53,126,199]      #357EC7
            case 4:
              colour = "659EC7";
              break; //Ocean Blue (Moonstone Blue)  [101,158,199]           #659EC7
            case 5:
              colour = "4E387E";
              break; //Purple  [78,56,126]                                  #4E387E
            case 6:
              colour = "5E5A80";
              break; //Purple ( Boston University Purple)  [94,90,128]      #5E5A80
            case 7:
              colour = "7A5DC7";
              break; //Medium Purple  [122,93,199]                          #7A5DC7
            case 8:
              colour = "9E7BFF";
              break; //Slate Blue 1  [158,123,255]                          #9E7BFF
            default:
              // Series outside 1 to 8 produce a decimal number rather than hex digits. For
              // example, series 9 gives 1048575 − 18000 = 1030575, and series 0 gives 1048575.
              colour = (1048575 - (series * 2000)).ToString();
              break;
          }
          break;
          //grayish
          switch (series)
          {
            case 1:
              colour = "000000";
              break; //black
            case 2:
              colour = "747170";
              break; //Cinereous
            case 3:
              colour = "4E4848";
              break; // gloomy gray
            case 4:
              colour = "98AFC7";
              break; //slate blue gray
            case 5:
              colour = "737CA1";
              break; //slate blue
            case 6:
              colour = "B4CFEC";
              break; //powder blue
            case 7:
              colour = "AFC7C7";
              break; // adobe
            case 8:
              colour = "646D7E";
              break; //crow gray
            default:
              colour = (1048575 - (series * 3000)).ToString();
              break;
          }
          break;
          //pink
          switch (series)
          {
            case 1:
              colour = "800517";
              break; //Red Violet 
            case 2:
              colour = "D16587";
              break; //Bashful Pink
            case 3:
              colour = "B93B8F";
              break; //Medium Violet Red
            case 4:
              colour = "C38EC7";
              break; //Purple ( Tyrian Purple Plum) [195,142,199]
            case 5:
              colour = "C6AEC7";
              break; //Strong Pink
            case 6:
              colour = "E4287C";
              break; //Strong Pink
            case 7:
              colour = "FF00FF";
              break; //Magenta (Fuchsia/Magenta Crayola) 
            case 8:
              colour = "C031C7";
              break; //fuchsia purple
            default:
              colour = (1048575 - (series * 3000)).ToString();
              break;
          }
          break;
          //category
          switch (series)
          {
            case 1:
              colour = "99CCFF";
              break; //blue
            case 2:
              colour = "FF9999";
              break; //pink
            case 3:
              colour = "CCFF99";
              break; //green
            case 4:
              colour = "FFFFCC";
              break; //yellow
            case 5:
              colour = "77FFFF";
              break; //Under Sea Blue Green
            case 6:
              colour = "CC99CC";
              break; //Yellow Purple
            case 7:
              colour = "CCCCCC";
              break; //gray
            case 8:
              colour = "000000";
              break; //black
            default:
              colour = (1048575 - (series * 3000)).ToString();
              break;
          }
          break;
          //classic: blue, red, green, yellow, purple-ish, gray, etc.
          switch (series)
          {
            case 1:
              colour = "0000FF";
              break; //blue
            case 2:
              colour = "F10000";
              break; //red
            case 3:
              colour = "00F100";
              break; //green
            case 4:
              colour = "FFFF00";
              break; //yellow
            case 5:
              colour = "00F1F1";
              break; //Under Sea Blue Green
            case 6:
              colour = "F100F1";
              break; //Yellow Purple
            case 7:
              colour = "C0C0C0";
              break; //gray
            case 8:
              colour = "000000";
              break; //black
            default:
              colour = (1048575 - (series * 3000)).ToString();
              break;
          }
          break;
      }

      // The prefix is added only to a found colour, so an unmatched case returns "".
      if (colour.Length > 0)
        colour = prefix + colour;

      return colour;
    }
    /// <summary>
    /// Picks a culture code in this order: a mapped non-English user language, then the request's
    /// Accept-Language header, then defaultIfNotFound. Any exception also yields defaultIfNotFound.
    /// </summary>
    public static string LanguageCultureDefaultGet(string defaultIfNotFound, string userLanguageCode)
    {
      try
      {
        //consider user first
        if (userLanguageCode != null && userLanguageCode.Length > 0 && !userLanguageCode.ToLower().StartsWith("en"))
        {
          // Codes starting with "en", and codes with no mapping below (such as "nl"), fall through
          // to the header. "fil" is tested before "fi", so "fil-PH" maps to "fil-Latn" and not to
          // "fi".
          userLanguageCode = userLanguageCode.ToLower();
          if (userLanguageCode.StartsWith("ja")) return "ja-JP";
          if (userLanguageCode.StartsWith("fr")) return "fr-FR";
          if (userLanguageCode.StartsWith("de")) return "de-DE";
          if (userLanguageCode.StartsWith("it")) return "it-IT";
          if (userLanguageCode.StartsWith("zn")) return "zh-CN";
          if (userLanguageCode.StartsWith("pt")) return "pt-PT";
          if (userLanguageCode.StartsWith("es")) return "es-ES";
          if (userLanguageCode.StartsWith("ru")) return "ru-RU";
          if (userLanguageCode.StartsWith("ko")) return "ko-KR";
          if (userLanguageCode.StartsWith("fil")) return "fil-Latn";
          if (userLanguageCode.StartsWith("fi")) return "fi";
        }

        //get from incoming request first
        string language = "";
        try
        {
          // Outside a web operation, Current is null and the exception is swallowed, leaving
          // language empty. A missing header returns null, which makes the casing check below
          // throw, and the outer catch then returns defaultIfNotFound.
          language = WebOperationContext.Current.IncomingRequest.Headers.Get("Accept-Language"); 
        }
        catch
        {
        }

        //check lower case
        if (language == language.ToLower() && language.Contains("-"))
        { 
          //lower to upper - ex: ja-jp to ja-JP
          language = Strings.MidZ(language, 0, language.IndexOf("-")).ToLower() + Strings.MidZ(language, language.IndexOf("-"), 100).ToUpper();
        }

        // The region is upper-cased only when the whole header is lower case. For example, "ja-jp"
        // becomes "ja-JP", while mixed-case headers are left as they are.
        if (language != null && language.Length > 0)
        {
          //considering languages, get the one not en-US if not supported
          if (language.Contains("en-US") || language.Contains("en-us"))
            if (language.Replace("en-US", "").Contains("en-"))    
            {
              //search for other language
              foreach (string part in language.Split(','))
              {
                // When the header lists en-US alongside another English region, that other region
                // is preferred. For example, "en-US,en-GB;q=0.8" yields "en-GB". If no entry
                // passes this test, defaultIfNotFound is returned.
                if (part.StartsWith("en-") && !part.StartsWith("en-US", StringComparison.OrdinalIgnoreCase))
                {
                  //my language
                  string result = part.Trim();
                  if (result.Contains(";")){
                    // Drops the quality weight, so "en-GB;q=0.8" becomes "en-GB".
                    result = Strings.MidZ(result, 0, result.IndexOf(";"));
                  }

                  //lower to upper - ex: ja-jp to ja-JP
                  result = result.Trim();
                  if (result == result.ToLower() && result.Contains("-"))
                  { 
                    // A lower-case entry gets an upper-case region, so "en-gb" becomes "en-GB".
                    result = Strings.MidZ(result, 0, result.IndexOf("-")).ToLower() + Strings.MidZ(result, result.IndexOf("-"), 100).ToUpper();
                  }

                  return result.Trim();
                }
              }

              //no other language found
              return defaultIfNotFound;
            }

          //strip way extra parms, from first comma til the end
          int ind = language.IndexOf(",");   
          // A header with en-US and no other English region also ends up here. Only the first
          // entry is kept, so "fr-FR,fr;q=0.9" gives "fr-FR" and "en-US,fr" gives "en-US".
          if (ind > 0)
          {
            language = Strings.MidZ(language, 0, ind);
            if (language.Contains(";"))
            {
              // The weight is cut only from the first entry of a multi-entry header, in the same
              // way as for the preferred English region above.
              language = Strings.MidZ(language, 0, language.IndexOf(";"));
            }
          }

          //lower to upper - ex: ja-jp to ja-JP
          if (language == language.ToLower() && language.Contains("-"))
          { 
            // Applies the same casing fix to the single entry that remains, so "de-de" becomes
            // "de-DE".
            language = Strings.MidZ(language, 0, language.IndexOf("-")).ToLower() + Strings.MidZ(language, language.IndexOf("-"), 100).ToUpper();
          }

          // The result can be a bare language such as "fr" when the first entry has no region.
          return language;
        }
      }
      catch
      {
        //do nothing else
      }

      //return default
      return defaultIfNotFound;
    }
  }
}
