/*
 * Fills placeholders in report page HTML templates and cleans up HTML exported from spreadsheets,
 * all as static members of the partial Library class. ReportTitle is the main path. It takes a
 * template and writes, in turn, licence banners through LicenseMessageSet, culture scripts through
 * ReportCultureLibSet, and the title, header and description text with their CSS. It then adds
 * zoom, row limit, menu flags and the user name, hands off to BodyOverflow and returns the filled
 * buffer. Most steps are string Replace calls on markers, so each marker is consumed by the first
 * Replace that targets it and later Replaces of the same marker do nothing. ResourceGetText and
 * ResourceGetStream load templates from embedded resources, and ResourceGetText shares the cached
 * _assembly field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HF = System.Web.HttpUtility;
using System.Reflection;
using System.Web.Script.Serialization;
using galrarix.Engine;
using galrarix.Types;
using galrarix.Library;

namespace galrarix.Service.Contract
{
  #region Library

  public partial class Library
  {
    #region Members

    /// <summary>
    /// Assembly whose embedded resources ResourceGetText reads. It is filled lazily with the
    /// executing assembly on the first call that finds it null, so an assembly assigned here
    /// beforehand is used instead. ResourceGetStream does not read it.
    /// </summary>
    public static Assembly _assembly;

    #endregion Members

    #region ReportCultureLibSet

    /// <summary>
    /// ReportCultureLibSet
    /// </summary>
    public static void ReportCultureLibSet(ref string htmlBuffer, string userLanguageCode, bool doRealivePath, bool useKendoLatest = false)
    {
      //English is the default, do not set
      if (htmlBuffer.Contains("_culture") == false)
      {
        // Templates without any "_culture" marker need no culture work, so the buffer is returned
        // unchanged.
        return; //<--- EXIT
      }

      // LanguageCultureDefaultGet gets "en-GB" first and the user's code second, and its result
      // decides between the default and a per-culture script pair.
      string cultureCode = Library.LanguageCultureDefaultGet("en-GB", userLanguageCode);
      // "en-GB" must match exactly while "en" matches in any case. Both count as the default
      // culture: its script marker is simply removed and its code marker gets "en-GB".
      if (cultureCode.Equals("en-GB") || cultureCode.Equals("en", StringComparison.OrdinalIgnoreCase))
      {
        htmlBuffer = htmlBuffer.Replace("<!--_cultureCodeLib-->", "").Replace("/*_cultureCode*/", "en-GB");
      }
      else
      {
        // Builds two script tags, one for the culture file and one for the messages file, both
        // named after the culture code. For "de-DE" the first src is
        // Resources/kendo/js/cultures/kendo.culture.de-DE.min.js.
        string Str = @"<script type=""text/javascript"" src=""Resources/kendo/js/cultures/kendo.culture." + cultureCode + @".min.js""></script>" + "\n"
          + @"<script type=""text/javascript"" src=""Resources/kendo/js/messages/kendo.messages." + cultureCode + @".min.js""></script>" + "\n";

        if (useKendoLatest == true)
        {
          // Points both tags at the kendo-latest folder instead of kendo.
          Str = Str.Replace("/kendo/", "/kendo-latest/");
        }

        // Relative paths are inserted as built. Otherwise every "Resources" in the tags is
        // prefixed with the {_rootURL} marker, which is left for later filling.
        if (doRealivePath == true)
        {
          htmlBuffer = htmlBuffer.Replace("<!--_cultureCodeLib-->", Str);
        }
        else
        {
          htmlBuffer = htmlBuffer.Replace("<!--_cultureCodeLib-->", Str.Replace("Resources", "{_rootURL}Resources"));
        }
      }

      // In the default branch this marker was already consumed above, so this Replace only acts
      // for other cultures.
      htmlBuffer = htmlBuffer.Replace("/*_cultureCode*/", cultureCode);
    }

    #endregion ReportCultureLibSet

    #region LicenseMessageSet

    /// <summary>
    /// LicenseMessageSet
    /// </summary>
    public static void LicenseMessageSet(ref string htmlBuffer, string message)
    {
      // An empty message just removes the marker, so the page shows no banner.
      if (message.Length == 0)
      {
        //No message so just hide the entire tag
        htmlBuffer = htmlBuffer.Replace("{_licenseMessage}", message);

        return; //<--- EXIT
      }

      // Builds a red, bold, centred banner with the message passed through EncHtml. Because
      // Replace consumes the {_licenseMessage} marker, only the first call per buffer has any
      // effect; ReportTitle clears the marker afterwards when no call filled it.
      string Str = @"<div id=""licenseMessage"" style=""color:red;margin:0;font-size:11px; padding:0;font-weight:bold;text-align: center;"">" + EncHtml(message) + "</div>";

      htmlBuffer = htmlBuffer.Replace("{_licenseMessage}", Str);
    }

    #endregion LicenseMessageSet

    #region ReportTitle

    /// <summary>
    /// ReportTitle
    /// </summary>
    public static string ReportTitle(Core core, RestQueryDetails qdt, string htmlBuffer, galrarix.Query.Publish.OutputType outputType, bool clearMode, out string title, out string header, out string description, bool doHtmlEncode)
    {
      // The out values start empty, so clear mode still returns defined strings.
      title = "";
      description = "";
      header = "";

      // Licence checks apply only when the publish item has a query whose details are MainDetails
      // with a product; otherwise no banner is set.
      if (qdt.publishItem.queryItem != null)
      {
        if (qdt.publishItem.queryItem.details is galrarix.Query.Command.Objects.MainDetails)
        {
          galrarix.Query.Command.Objects.MainDetails deets = qdt.publishItem.queryItem.details as galrarix.Query.Command.Objects.MainDetails;

          if (deets.product != null)
          {
            //System products
            // (Means standard is installed, check it is using demo)
            if (deets.product.IsSystem())
            {
              // For the licence details table, an invalid or expired system licence shows its own
              // message joined to the company name by " / ". A limited one shows the demo banner
              // unless another product is properly licensed.
              if (qdt.publishItem.queryItem.tableCode.Equals("LicenseDetails"))
              {
                if (deets.product.licence.isValid == false || deets.product.licence.isExpired == true)
                {
                  string deetsMsg = deets.product.licence.message + " / " + deets.product.licence.companyName;
                  Library.LicenseMessageSet(ref htmlBuffer, deetsMsg);
                }
                else if (deets.product.licence.isLimited == true)
                {
                  //System is a demo licence, but we need see if other products are licenced
                  bool subs = false;
                  // Scans core.product.items and stops at the first product that is not the system
                  // product, not Distributed or Demo, and is licensed, valid and not expired. One
                  // such product suppresses the demo banner.
                  foreach (galrarix.Schema.Product.Item prodItem in core.product.items)
                  {
                    if (prodItem.IsSystem() == false
                      && prodItem.licenceType != galrarix.Schema.Product.Item.LicenceTypeInternal.Distributed
                      && prodItem.licenceType != galrarix.Schema.Product.Item.LicenceTypeInternal.Demo
                      && prodItem.licence.isLicenced == true
                      && prodItem.licence.isValid == true
                      && prodItem.licence.isExpired == false)
                    {
                      //A subscription has a none expiring price after say 12 months - which resets
                      subs = true;
                      break;
                    }
                  }

                  if (subs == false)
                  {
                    LicenseMessageSet(ref htmlBuffer, "Unlicensed - Demo mode / " + deets.product.licence.companyName);
                  }
                }
              }
              else
              {
                //check if expired or limited licence (Table counts not displayed) ....but not home image page
                if (deets.product.IsSystemTableLimited(qdt.publishItem.queryItem.tableCode) == true && (deets.product.licence.isExpired || deets.product.licence.isLimited) && (qdt.group.Equals("_SLSYS") == false || qdt.code.Equals("Home") == false))
                {
                  // Shown only when IsSystemTableLimited flags the table and the system licence is
                  // expired or limited. The group and code test excludes only the page whose group
                  // is _SLSYS and whose code is Home together; either one differing lets the
                  // banner through.
                  string message = "System Table " + qdt.publishItem.queryItem.tableCode + " requires a license (Currently set to demo mode) / " + deets.product.licence.companyName;
                  LicenseMessageSet(ref htmlBuffer, message);
                }
              }
            }
            else
            {
              //Standard products, no system company
              if (deets.product.licence.isValid == false || deets.product.licence.isExpired == true || deets.product.licence.isLimited == true)
              {
                // Non-system products show their licence message when it is invalid, expired or
                // merely limited.
                string deetsMsg = deets.product.licence.message + " / " + deets.product.licence.companyName;
                Library.LicenseMessageSet(ref htmlBuffer, deetsMsg);
              }
            }
          }
        }
      }

      //no license message
      htmlBuffer = htmlBuffer.Replace("{_licenseMessage}", "");

      //Culture
      Library.ReportCultureLibSet(ref htmlBuffer, qdt.languageCode, true);

      //Custom HTML
      CustomHtml(core, qdt, false, ref htmlBuffer);

      // {_pageDesignerPresent} is true whenever the designer is active, and
      // {_pageDesignerPresentXL} is true only when it does not use the standard designer.
      if (qdt.publishItem.pageDesigner.Active() == true)
      {
        htmlBuffer = htmlBuffer.Replace("{_pageDesignerPresent}", "true");

        if (qdt.publishItem.pageDesigner.useStandard == true)
        {
          htmlBuffer = htmlBuffer.Replace("{_pageDesignerPresentXL}", "false");
        }
        else
        {
          htmlBuffer = htmlBuffer.Replace("{_pageDesignerPresentXL}", "true");
        }

        htmlBuffer = htmlBuffer.Replace("{_pageDesignerPresent}", "true");
      }
      else
      {
        // With the designer inactive, both flags become false.
        htmlBuffer = htmlBuffer.Replace("{_pageDesignerPresent}", "false")
          .Replace("{_pageDesignerPresentXL}", "false");

        //Page designer has been turned off or we are designing
      }

      // Publish Row limit
      int topValue = 0;

      // Clear mode blanks the three text markers, drops the attribute overrides and hides both
      // title and description blocks, while the out values stay empty.
      if (clearMode == true)
      {
        htmlBuffer = EncHtmlSub(htmlBuffer, "{_reportTitle}", "");
        htmlBuffer = EncHtmlSub(htmlBuffer, "{_reportHeader}", "");
        htmlBuffer = EncHtmlSub(htmlBuffer, "{_reportDesc}", "");

        htmlBuffer = htmlBuffer.Replace("/*_titleAttributesOverride*/", "");
        htmlBuffer = htmlBuffer.Replace("/*_descriptionAttributesOverride*/", "");

        htmlBuffer = htmlBuffer.Replace("/*_titleHide*/", "display:none;");
        htmlBuffer = htmlBuffer.Replace("/*_descriptionHide*/", "display:none;");
      }
      else
      {
        bool showTitle = true;
        bool showDesc = true;

        // The title comes from the "title" URL parameter, defaulting to the published title.
        title = UrlParamValueGet("title", qdt.publishItem.title, true);
        // In a drill-down, a non-empty published title replaces any URL title.
        if (qdt.drillId.Length > 0 && qdt.publishItem.title.Length > 0)
        {
          title = qdt.publishItem.title;
        }

        // showDesc is still true here, so the default is always the published description.
        description = UrlParamValueGet("description", (showDesc == true ? qdt.publishItem.description : ""));
        // A drill-down with a published description gets no description at all.
        if (qdt.drillId.Length > 0 && qdt.publishItem.description.Length > 0)
        {
          description = "";
        }

        //Report title
        header = Library.UrlParamValueGet("title", qdt.publishItem.titleReport);
        // The header also reads the "title" URL parameter, defaulting to the published report
        // title, and falls back to the title when both are empty.
        if (header.Length == 0) //Default to title
        {
          header = title;
        }

        // Picks title and description visibility and the row limit topValue per output type. Table
        // output keeps both flags true and takes the feed row limit. Pivot and Excel leave
        // topValue at 0, which the row-limit step below treats as no limit.
        switch ((int)outputType)
        {
          case (int)galrarix.Query.Publish.OutputType.Table:
            {
              topValue = qdt.publishItem.feed.rowLimit;
              break;
            }

            {
              showTitle = qdt.publishItem.table.showTitle || qdt.drillId.Length > 0;
              showDesc = qdt.publishItem.table.showDescription && qdt.drillId.Length == 0;

              topValue = qdt.publishItem.table.rowLimit;
              break;
            }

          case (int)galrarix.Query.Publish.OutputType.Pivot:
            {
              // In a drill-down the title is always shown and the description always hidden,
              // whatever the pivot settings say; chart and Excel follow the same rule.
              showTitle = qdt.publishItem.pivot.showTitle || qdt.drillId.Length > 0;
              showDesc = qdt.publishItem.pivot.showDescription && qdt.drillId.Length == 0;

              topValue = 0;
              break;
            }

          case (int)galrarix.Query.Publish.OutputType.Chart:
            {
              showTitle = qdt.publishItem.chart.showTitle || qdt.drillId.Length > 0;
              showDesc = qdt.publishItem.chart.showDescription && qdt.drillId.Length == 0;

              // Chart output takes the chart's own row limit.
              topValue = qdt.publishItem.chart.rowLimit;
              break;
            }

          case (int)galrarix.Query.Publish.OutputType.Excel:
            {
              showTitle = qdt.publishItem.excel.showTitle || qdt.drillId.Length > 0;
              showDesc = qdt.publishItem.excel.showDescription && qdt.drillId.Length == 0;

              topValue = 0;
              break;
            }
        }

        //Url params override
        string p_showTitle = UrlParamValueGet("showTitle", "", true);
        string p_showDesc = UrlParamValueGet("showDesc", "", true);
        // A non-empty showTitle or showDesc URL parameter overrides the per-type choice, with
        // IsYes deciding its truth value.
        if (p_showTitle.Length > 0)
        {
          showTitle = galrarix.Library.Data.IsYes(p_showTitle);
        }
        if (p_showDesc.Length > 0)
        {
          showDesc = galrarix.Library.Data.IsYes(p_showDesc);
        }

        //Title override
        if (UrlParamPartPresent("title", qdt.postCollection) == true)
        {
          // Alignment words are matched case-insensitively by substring, in the order left, right,
          // then center or centre. So "top-left" gives Left, and an unmatched word leaves the
          // published alignment.
          string ta = UrlParamValueGet("titleAlign", qdt.postCollection, "", true);
          if (ta.Length > 0)
          {
            if (ta.ToLower().Contains("left"))
            {
              qdt.publishItem.titleReportFormat.align = galrarix.Query.Publish.FormatText.Alignment.Left;
            }
            else if (ta.ToLower().Contains("right"))
            {
              qdt.publishItem.titleReportFormat.align = galrarix.Query.Publish.FormatText.Alignment.Right;
            }
            else if (ta.ToLower().Contains("center") || ta.ToLower().Contains("centre"))
            {
              qdt.publishItem.titleReportFormat.align = galrarix.Query.Publish.FormatText.Alignment.Center;
            }
          }

          // Non-empty colour and font values replace the published title format;
          // CssDeclarationValue cleans them only when they are written into CSS.
          string foreColor = UrlParamValueGet("titleColor", qdt.postCollection, "", true).Trim();
          if (foreColor.Length > 0)
          {
            qdt.publishItem.titleReportFormat.foreColor = foreColor;
          }

          string fontName = UrlParamValueGet("titleFont", qdt.postCollection, "", true).Trim();
          if (fontName.Length > 0)
          {
            qdt.publishItem.titleReportFormat.fontName = fontName;
          }

          string size = UrlParamValueGet("titleSize", qdt.postCollection, "", true);
          if (size.Length > 0)
          {
            // Sizes of 4 or less are ignored, so "3" keeps the published size while "14" sets 14.
            if (galrarix.Library.Data.ValFloat(size) > 4)
            {
              qdt.publishItem.titleReportFormat.fontSize = galrarix.Library.Data.ValFloat(size);
            }
          }
        }

        //Description Url param override
        bool overrideDescFormat = false;
        // Applies the same overrides to the description format. overrideDescFormat turns true only
        // when descAlign is given, and later decides whether the description uses its own
        // alignment or the title's.
        if (UrlParamPartPresent("desc", qdt.postCollection) == true)
        {
          string sa = UrlParamValueGet("descAlign", qdt.postCollection, "", true);
          if (sa.Length > 0)
          {
            overrideDescFormat = true;

            if (sa.ToLower().Contains("left"))
            {
              qdt.publishItem.descReportFormat.align = galrarix.Query.Publish.FormatText.Alignment.Left;
            }
            else if (sa.ToLower().Contains("right"))
            {
              qdt.publishItem.descReportFormat.align = galrarix.Query.Publish.FormatText.Alignment.Right;
            }
            else if (sa.ToLower().Contains("center") || sa.ToLower().Contains("centre"))
            {
              qdt.publishItem.descReportFormat.align = galrarix.Query.Publish.FormatText.Alignment.Center;
            }
          }

          string foreColor = UrlParamValueGet("descColor", qdt.postCollection, "", true).Trim();
          if (foreColor.Length > 0)
          {
            qdt.publishItem.descReportFormat.foreColor = foreColor;
          }

          string fontName = UrlParamValueGet("descFont", qdt.postCollection, "", true).Trim();
          if (fontName.Length > 0)
          {
            qdt.publishItem.descReportFormat.fontName = fontName;
          }

          string size = UrlParamValueGet("descSize", qdt.postCollection, "", true);
          if (size.Length > 0)
          {
            if (galrarix.Library.Data.ValFloat(size) > 4)
            {
              qdt.publishItem.descReportFormat.fontSize = galrarix.Library.Data.ValFloat(size);
            }
          }
        }

        //Title hiding
        if (showTitle == false)
        {
          // Hiding clears only the header and description; the title still fills {_reportTitle}.
          header = "";
        }

        //Desc hiding
        if (showDesc == false)
        {
          description = "";
        }

        // Special tags are expanded in all three strings through ReportTitleSpecialTags.
        title = Library.ReportTitleSpecialTags(core, qdt, title, false);
        header = Library.ReportTitleSpecialTags(core, qdt, header, false);
        description = Library.ReportTitleSpecialTags(core, qdt, description, false);

        // With encoding, the text markers are filled through EncHtmlSub and the title and
        // description CSS overrides are built. Without it, the raw text is inserted and the
        // attribute markers stay in place.
        if (doHtmlEncode == true)
        {
          htmlBuffer = EncHtmlSub(htmlBuffer, "{_reportTitle}", title);
          htmlBuffer = EncHtmlSub(htmlBuffer, "{_reportHeader}", header);
          htmlBuffer = EncHtmlSub(htmlBuffer, "{_reportDesc}", description);

          string tAttrib = "";
          string dAttrib = "";

          // The description format may be null and is created on demand; the title format is used
          // without such a check.
          if (qdt.publishItem.descReportFormat == null)
          {
            qdt.publishItem.descReportFormat = new galrarix.Query.Publish.FormatText();
          }

          if (qdt.publishItem.titleReportFormat.fontName.Length > 0)
          {
            tAttrib += "font-family:" + CssDeclarationValue(qdt.publishItem.titleReportFormat.fontName) + ";\r\n";
          }

          // Font sizes above 3 are written in px, so 14 gives "font-size:14px;".
          if (qdt.publishItem.titleReportFormat.fontSize > 3)
          {
            tAttrib += "font-size:" + qdt.publishItem.titleReportFormat.fontSize.ToString() + "px;\r\n";
          }

          // The enum name is lowercased, so Center becomes "text-align:center;".
          tAttrib += "text-align:" + qdt.publishItem.titleReportFormat.align.ToString().ToLower() + ";\r\n";

          // With a style theme, ColoursGet supplies back and fore colours from the first
          // non-Default choice. That is the chart back colour for chart output or the table back
          // colour otherwise, then the report back colour, then the table style.
          if (qdt.styleTheme.Length > 0)
          {
            string backColor = "", foreColor = "";
            if (outputType == Query.Publish.OutputType.Chart)
            {
              if (qdt.publishItem.chart.backColor == Query.Publish.Color.Default)
              {
                if (qdt.publishItem.report.backcolor == Query.Publish.Color.Default)
                {
                  Library.ColoursGet(qdt, qdt.publishItem.table.style.ToString(), out backColor, out foreColor);
                }
                else
                {
                  Library.ColoursGet(qdt, qdt.publishItem.report.backcolor.ToString(), out backColor, out foreColor);
                }
              }
              else
              {
                Library.ColoursGet(qdt, qdt.publishItem.chart.backColor, out backColor, out foreColor);
              }
            }
            else
            {
              if (qdt.publishItem.table.backcolor == Query.Publish.Color.Default)
              {
                if (qdt.publishItem.report.backcolor == Query.Publish.Color.Default)
                {
                  Library.ColoursGet(qdt, qdt.publishItem.table.style.ToString(), out backColor, out foreColor);
                }
                else
                {
                  Library.ColoursGet(qdt, qdt.publishItem.report.backcolor.ToString(), out backColor, out foreColor);
                }
              }
              else
              {
                Library.ColoursGet(qdt, qdt.publishItem.table.backcolor.ToString(), out backColor, out foreColor);
              }
            }

            // Unless the theme string contains "tc", the theme fore colour replaces both title and
            // description colours, including any set from URL parameters above.
            if (("-" + qdt.styleTheme).Contains("tc") == false)
            {
              qdt.publishItem.titleReportFormat.foreColor = foreColor;
              qdt.publishItem.descReportFormat.foreColor = foreColor;
            }
          }

          if (qdt.publishItem.titleReportFormat.foreColor.Length > 0)
          {
            tAttrib += "color:" + CssDeclarationValue(qdt.publishItem.titleReportFormat.foreColor) + ";\r\n";
            // A description without its own colour inherits the title colour; when it has one,
            // only its own colour is written below.
            if (qdt.publishItem.descReportFormat.foreColor.Length == 0)
            {
              dAttrib += "color:" + CssDeclarationValue(qdt.publishItem.titleReportFormat.foreColor) + ";\r\n";
            }
          }

          //Description
          if (qdt.publishItem.descReportFormat.fontName.Length > 0)
          {
            dAttrib += "font-family:" + CssDeclarationValue(qdt.publishItem.descReportFormat.fontName) + ";\r\n";
          }

          if (qdt.publishItem.descReportFormat.fontSize > 3)
          {
            dAttrib += "font-size:" + qdt.publishItem.descReportFormat.fontSize.ToString() + "px;\r\n";
          }

          // Description alignment follows the title unless descAlign was given in the URL.
          if (overrideDescFormat == true) //If URL param, otherwise it will default to title
          {
            dAttrib += "text-align:" + qdt.publishItem.descReportFormat.align.ToString().ToLower() + ";\r\n";
          }
          else
          {
            dAttrib += "text-align:" + qdt.publishItem.titleReportFormat.align.ToString().ToLower() + ";\r\n";
          }

          if (qdt.publishItem.descReportFormat.foreColor.Length > 0)
          {
            dAttrib += "color:" + CssDeclarationValue(qdt.publishItem.descReportFormat.foreColor) + ";\r\n";
          }

          htmlBuffer = htmlBuffer.Replace("/*_titleAttributesOverride*/", tAttrib);
          htmlBuffer = htmlBuffer.Replace("/*_descriptionAttributesOverride*/", dAttrib);
        }
        else
        {
          htmlBuffer = htmlBuffer.Replace("{_reportTitle}", title);
          htmlBuffer = htmlBuffer.Replace("{_reportHeader}", header);
          htmlBuffer = htmlBuffer.Replace("{_reportDesc}", description);
        }

        // Visibility follows the header and description, not the title; an empty header writes
        // display:none into the title block.
        if (header.Length == 0)
        {
          htmlBuffer = htmlBuffer.Replace("/*_titleHide*/", "display:none;");
        }
        else
        {
          htmlBuffer = htmlBuffer.Replace("/*_titleHide*/", "");
        }

        if (description.Length == 0)
        {
          htmlBuffer = htmlBuffer.Replace("/*_descriptionHide*/", "display:none;");
        }
        else
        {
          htmlBuffer = htmlBuffer.Replace("/*_descriptionHide*/", "");
        }
      }

      // The custom theme fills the base theme marker only when it is enabled and non-empty;
      // otherwise the marker is removed.
      if (qdt.publishItem.customHtmlThemeEnabled == true && qdt.publishItem.customHtmlTheme.Length > 0)
      {
        htmlBuffer = htmlBuffer.Replace("/*_styleThemeBase*/", qdt.publishItem.customHtmlTheme);
      }
      else
      {
        htmlBuffer = htmlBuffer.Replace("/*_styleThemeBase*/", "");
      }

      // zoom - only if specified in advanced tab. We do not use the body overrides
      if (qdt.publishItem.zoom != 1.0f && qdt.publishItem.zoom >= 0.3)
      {
        // A published zoom other than 1.0 and at least 0.3 wins, written after ";zoom:" as
        // formatted by FormatObject. A zoom of exactly 1.0 or below 0.3 falls to the URL path.
        htmlBuffer = htmlBuffer.Replace(@"/*_zoom*/", ";zoom:" + galrarix.Library.Strings.FormatObject(qdt.publishItem.zoom) + ";");
      }
      else
      {
        // URL zoom applies only when a zoom parameter part is present, and the user agent is read
        // from the current WCF request headers.
        if (Library.UrlParamPartPresent("zoom", qdt.postCollection) == true)
        {
          // Zoom need to be adjusted for some browsers, URL params override
          // variable contains "chrome" or "firefox", "ie" etc.
          string agentName = Library.AgentGet(System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.Headers["User-Agent"]);

          if (Library.UrlParamValueGet("zoomContent", qdt.postCollection, "", true).Length > 0)
          {
            string zoom = Library.UrlParamValueGet("zoomContent", qdt.postCollection, "", true).Trim();
            // On chrome, a value of exactly "0.6" is sent as "0.641"; other values pass through
            // CssDeclarationValue unchanged in number.
            if (agentName.Equals("chrome", StringComparison.OrdinalIgnoreCase) && zoom.Equals("0.6"))
            {
              zoom = "0.641";
            }

            htmlBuffer = htmlBuffer.Replace(@"/*_zoom*/", ";zoom:" + CssDeclarationValue(zoom) + ";");
          }

          if (Library.UrlParamValueGet("zoomAll", qdt.postCollection, "", true).Length > 0)
          {
            string zoom = Library.UrlParamValueGet("zoomAll", qdt.postCollection, "", true).Trim();
            if (agentName.Equals("chrome", StringComparison.OrdinalIgnoreCase) && zoom.Equals("0.6"))
            {
              zoom = "0.641";
            }

            htmlBuffer = htmlBuffer.Replace(@"/*_zoom*/", ";zoom:" + CssDeclarationValue(zoom) + ";");
          }
        }
      }

      htmlBuffer = htmlBuffer.Replace("{_publishVerson}", qdt.publishItem.version.ToString(true));

      // The row-limit text starts as the table row limit and is blanked when topValue is 0.
      string rowLimit = qdt.publishItem.table.rowLimit.ToString();
      if (topValue == 0)
      {
        rowLimit = "";
      }

      // A positive query filter top overrides it. As a percentage it always wins, so 10 gives
      // "10%". As a count it wins when below topValue or when topValue is 0: top 100 with topValue
      // 500 gives "100", while top 100 with topValue 50 keeps the table row limit.
      if (qdt.publishItem.queryItem != null && qdt.publishItem.queryItem.filter.top > 0)
      {
        if (qdt.publishItem.queryItem.filter.topPercent == true)
        {
          rowLimit = qdt.publishItem.queryItem.filter.top.ToString() + "%";
        }
        else
        {
          if (qdt.publishItem.queryItem.filter.top < topValue || topValue == 0)
          {
            rowLimit = qdt.publishItem.queryItem.filter.top.ToString();
          }
        }
      }

      htmlBuffer = htmlBuffer.Replace("{_publishRowLimit}", rowLimit);
      htmlBuffer = htmlBuffer.Replace("{_tableEnabled}", (qdt.publishItem.chart.enable ? "true" : "false"));

      // User Menu
      string noSidRedirect = UrlParamRemove(qdt.baseURL, "usid"); // We do not want to go back to the signed off state
      // The log-off link redirects back to the base URL without its usid parameter, encoded by
      // EncRedirectUrl.
      string logoffBtn = Library.RedirectBaseURL(qdt.baseURL, "UserLogoff", "redirect=" + Library.EncRedirectUrl(noSidRedirect), true);

      htmlBuffer = htmlBuffer.Replace("{_userLogoffUrl}", logoffBtn);
      // Sign-out is offered only when the base URL carries "usid=".
      htmlBuffer = htmlBuffer.Replace("{_showSignOut}", (qdt.baseURL.Contains("usid=") ? "true" : "false"));
      // The boolean's text is lowercased, giving "true" or "false" for script use.
      htmlBuffer = htmlBuffer.Replace("{_winAuthen}", galrarix.App.windowsAuth.ToString().ToLower());

      //Show nav menu (everything off except filter)
      if (galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuDrillOnly", "no", true)))
      {
        // Drill-only menu mode keeps the menu on but switches every item and the grid, pivot and
        // chart views off.
        htmlBuffer = htmlBuffer.Replace("{_showMenu}", "true");
        htmlBuffer = htmlBuffer.Replace("{_showMenuSaveAs}", "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuPrint}", "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuRefresh}", "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuNav}", "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuSignOut}", "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuOptions}", "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuOther}", "false");

        htmlBuffer = htmlBuffer.Replace("{_tableGridEnabled}", "false");
        htmlBuffer = htmlBuffer.Replace("{_pivotEnabled}", "false");
        htmlBuffer = htmlBuffer.Replace("{_chartEnabled}", "false");
      }
      else
      {
        //Show nav menu
        htmlBuffer = htmlBuffer.Replace("{_pivotEnabled}", (qdt.publishItem.pivot.enable ? "true" : "false"));
        htmlBuffer = htmlBuffer.Replace("{_tableGridEnabled}", (qdt.publishItem.table.enable ? "true" : "false"));
        htmlBuffer = htmlBuffer.Replace("{_chartEnabled}", (qdt.publishItem.chart.enable ? "true" : "false"));
        // Each menu flag defaults to "true" and is turned off by a URL parameter that IsYes
        // rejects.
        htmlBuffer = htmlBuffer.Replace("{_showMenu}", galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenu", "true", true)) ? "true" : "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuSaveAs}", galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuSaveAs", "true", true)) ? "true" : "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuRefresh}", galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuRefresh", "true", true)) ? "true" : "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuPrint}", galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuPrint", "true", true)) ? "true" : "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuNav}", galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuNav", "true", true)) ? "true" : "false");
        htmlBuffer = htmlBuffer.Replace("{_showMenuSignOut}", galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuSignOut", "true", true)) ? "true" : "false");

        // showMenuOptions from the URL wins when present; otherwise the published menuOptions
        // setting decides.
        if (Library.UrlParamValueGet("showMenuOptions", "").Length > 0)
        {
          htmlBuffer = htmlBuffer.Replace("{_showMenuOptions}", galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuOptions", "true", true)) ? "true" : "false");
        }
        else
        {
          htmlBuffer = htmlBuffer.Replace("{_showMenuOptions}", (qdt.publishItem.menuOptions ? "true" : "false"));
        }
        htmlBuffer = htmlBuffer.Replace("{_showMenuOther}", galrarix.Library.Data.IsYes(Library.UrlParamValueGet("showMenuOther", "true", true)) ? "true" : "false");
      }

      // The user name is filled only for a valid session with user details; otherwise the
      // {_userName} marker stays in the buffer.
      if (qdt.security != null && qdt.security.userSignOnInvalidSessionId == false && qdt.security.userDetails != null)
      {
        // Double quotes become single quotes and backslashes are doubled, so the name cannot close
        // or escape a double-quoted script string.
        htmlBuffer = htmlBuffer.Replace("{_userName}", qdt.security.userDetails.userCode.Replace(@"""", @"'").Replace(@"\", @"\\"));
      }

      // Body overflow runs last and may leave its markers untouched.
      Library.BodyOverflow(qdt, ref htmlBuffer);
      return htmlBuffer;
    }

    #endregion ReportTitle

    #region BodyOverflow

    /// <summary>
    /// BodyOverflow
    /// </summary>
    public static void BodyOverflow(RestQueryDetails qdt, ref string htmlBuffer)
    {
      // The overflow parameter is lowercased and trimmed. Nothing happens when it is empty or in a
      // drill-down, which leaves both markers in place.
      string overflow = Library.UrlParamValueGet("overflow", qdt.postCollection, "", true).ToLower().Trim();
      if (overflow.Length > 0 && qdt.drillId.Length == 0)
      {
        if (overflow.Contains("hover"))
        {
          // A value containing "hover" hides overflow normally and applies the rest on hover:
          // "auto-hover" becomes "auto", giving "body:hover {overflow:auto;}".
          overflow = overflow.Replace("hover", "").Trim().Replace("-", "");
          htmlBuffer = htmlBuffer.Replace(@"/*_bodyOverflow*/", @"overflow: hidden;");
          htmlBuffer = htmlBuffer.Replace(@"/*_bodyOverflowHover*/", @"body:hover {overflow:" + CssDeclarationValue(overflow) + ";}");
        }
        else
        {
          // Any other value is written directly as the body overflow.
          htmlBuffer = htmlBuffer.Replace(@"/*_bodyOverflow*/", @"overflow: " + CssDeclarationValue(overflow.Trim().ToLower()) + ";");
          htmlBuffer = htmlBuffer.Replace(@"/*_bodyOverflowHover*/", @"");
        }
      }
    }

    #endregion BodyOverflow

    #region CssDeclarationValue

    /// <summary>
    /// CssDeclarationValue - keeps a value inside its CSS declaration
    /// </summary>
    private static string CssDeclarationValue(string value)
    {
      // Null and empty values are returned unchanged.
      if (string.IsNullOrEmpty(value))
      {
        return value;
      }

      StringBuilder sb = new StringBuilder(value.Length);
      foreach (char c in value)
      {
        // Drops angle brackets, quotes, braces, semicolons, backslashes and line breaks, while
        // colons and spaces are kept. So "Arial;color:red" becomes "Arialcolor:red" and cannot
        // start a new declaration or rule.
        if ("<>\"'{};\\\r\n".IndexOf(c) < 0)
        {
          sb.Append(c);
        }
      }

      return sb.ToString();
    }

    #endregion CssDeclarationValue

    #region TableExeclGroom

    /// <summary>
    /// Rewrites HTML from a spreadsheet web export in place. It strips generator headers, inserts a
    /// meta and title head, shortens xbap links into "..." anchors, turns _icon: cells into images,
    /// and unescapes anchor, iframe and img markup in cells. hasTitles decides whether refresh and
    /// report-title markers go into the head.
    /// </summary>
    public static void TableExeclGroom(ref string htmlTemplate, bool hasTitles)
    {
      // The two out values of FindBlock are used here as the whole matched block with its markers,
      // and as the text between the markers.
      string errorMsg, sn1;

      //Remove the title from the excel head - causes a blank tab in browser
      if (galrarix.Library.Strings.FindBlock("<title>", "</title>", ref htmlTemplate, out errorMsg, out sn1))
      {
        // Removes the matched title block from the head.
        htmlTemplate = htmlTemplate.Replace(errorMsg, "");
      }

      if (galrarix.Library.Strings.FindBlock("<meta name=Generator content=", ">", ref htmlTemplate, out errorMsg, out sn1))
      {
        htmlTemplate = htmlTemplate.Replace(errorMsg, "");
      }

      htmlTemplate = htmlTemplate.Replace(@"<meta name=ProgId content=Excel.Sheet>", "");
      htmlTemplate = htmlTemplate.Replace(@"FROM EXCEL PUBLISH AS WEB PAGE WIZARD", "");
      htmlTemplate = htmlTemplate.Replace(@"The following information was generated by Microsoft Excel's Publish as Web", "");
      htmlTemplate = htmlTemplate.Replace(@"If the same item is republished from Excel,", "");

      string blkOld, blkNew;

      //We do not want table on drill reports and we do not want the title bar on reports - so we set our default title in here
      string metaHead = @"<meta name=""author"" content=""JalraNex"" />" + "\r\n";
      // With titles, the head carries {_refreshSeconds} and a title holding {_reportTitle};
      // otherwise it gets an empty title.
      if (hasTitles == true)
      {
        metaHead += "{_refreshSeconds}\r\n<title>{_reportTitle}</title>\r\n";
      }
      else
      {
        metaHead += @"<title></title>" + "\r\n";
      }

      // Either JalraNex XL interface or HTML styling is used with the XLSX (? not HTML below)
      if (htmlTemplate.Contains(@"<link id=Main-File"))
      {
        // The head goes before the Main-File link when present, else before the File-List link;
        // with neither, it is not inserted.
        htmlTemplate = htmlTemplate.Replace(@"<link id=Main-File", metaHead + @"<link id=Main-File");
      }
      else
      {
        htmlTemplate = htmlTemplate.Replace(@"<link rel=File-List", metaHead + @"<link rel=File-List");
      }

      // Removes every U+FFFD replacement character.
      htmlTemplate = htmlTemplate.Replace(Convert.ToChar(0xFFFD).ToString(), "");

      int i;
      if (htmlTemplate.Contains(@"galrarix.Wpf.Applications.xbap?"))
      {
        // EXcel will prefix with the full physical path - we need to work with this to reset to the real xbap webserver path
        // We need to shorten the URL to prevent browsers from opening them in the same windows (Firefox and Chrome 
        // treat that as the same page). ie will open a dialog with a long URL ending in "..."

        for (i = 0; i < 100000; i++)
        {
          // Each pass finds the first remaining xbap link cell, locates the ">http" that starts
          // its URL, and wraps the URL in a "..." anchor that opens a new window.
          if (galrarix.Library.Strings.FindBlock(@"galrarix.Wpf.Applications.xbap?", "</td>", ref htmlTemplate, out errorMsg, out sn1) == false)
          {
            break;
          }

          int pos1 = htmlTemplate.IndexOf(@"galrarix.Wpf.Applications.xbap?");
          // Without a preceding ">http", the loop stops and the link is left as it is.
          int pos0 = htmlTemplate.LastIndexOf(@">http", pos1);

          if (pos0 > 0)
          {
            // The substring starts after the ">" and its length is (pos1 - pos0) plus the block
            // length minus 6, the length of "#</td>". For pos0 100, pos1 140 and a 60-character
            // block, that is 94.
            blkOld = galrarix.Library.Strings.MidZ(htmlTemplate, pos0 + 1, (pos1 - pos0) + errorMsg.Length - "#</td>".Length);

            // Renaming galrarix.Wpf to !d.Wpf in the new anchor stops the next FindBlock from
            // matching the same link again, so each pass advances. The names are restored after
            // the loop.
            blkNew = (@"<a href=""" + blkOld + @""" target=""_blank"">...</a>").Replace(@"galrarix.Wpf", @"!d.Wpf"); // We do not want to replace the URL with new lines we remove them

            TableExcelRemoveImbeededSpanHtml(ref blkNew);
            htmlTemplate = htmlTemplate.Replace(blkOld, blkNew);
          }
          else
          {
            break;
          }
        }

        htmlTemplate = htmlTemplate.Replace(@"!d.Wpf.Applications.xbap", @"galrarix.Wpf.Applications.xbap");
      }

      // Write the images to the output
      //<td x:str>_icon:fa-user</td>
      if (htmlTemplate.Contains(@"_icon:"))
      {
        // Each icon cell becomes an img whose src is the Image endpoint URL ending in "icode=",
        // followed by the cell text after the marker.
        string iUrl = Library.RedirectBaseURL(Library.UrlBaseAddressGet(), "Image", "icode=", true);

        // Replacing ">_icon:" with "><img" means the next pass finds the next icon; at most 1000
        // icons are handled.
        for (i = 0; i < 1000; i++)
        {
          // We are expecting a code as base64, so no spil chars in plain text (
          if (galrarix.Library.Strings.FindBlock(@">_icon:", @"</td>", ref htmlTemplate, out errorMsg, out sn1) == false)
          {
            break;
          }

          TableExcelRemoveImbeededSpanHtml(ref sn1);

          blkNew = @"><img src='" + iUrl + sn1 + "' style='border:0px' /></td>";
          htmlTemplate = htmlTemplate.Replace(errorMsg, blkNew);
        }
      }

      // Cells holding escaped anchors, iframes or images are unescaped in place.
      if (htmlTemplate.Contains(@">&lt"))
      {
        //markers: <a href, </span>
        if (htmlTemplate.Contains(@">&lt;a"))
        {
          // Tries the marker with " href", then with a line break and two spaces before href, then
          // the bare form, and uses the first that occurs.
          string aCheck = @">&lt;a href";

          if (!htmlTemplate.Contains(aCheck))
          {
            aCheck = @">&lt;a" + "\r\n" + "  href"; //excel can put in line breaks in, very odd
            if (!htmlTemplate.Contains(aCheck))
            {
              aCheck = @">&lt;a";
            }
          }

          for (i = 0; i < 100000; i++)
          {
            if (galrarix.Library.Strings.FindBlock(aCheck, "</td>", ref htmlTemplate, out errorMsg, out sn1) == false)
            {
              break;
            }

            // Decodes &lt;, &gt; and &amp; in the whole block. Once &lt; is gone the marker no
            // longer matches, so each pass advances.
            blkNew = errorMsg.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");

            // remove any imbedded HTML tags from the left (left hand replace)
            TableExcelRemoveImbeededSpanHtml(ref blkNew);

            htmlTemplate = htmlTemplate.Replace(errorMsg, blkNew);
          }
        }

        if (htmlTemplate.Contains(@">&lt;iframe"))
        {
          string iframeCheck = @">&lt;iframe src";

          if (!htmlTemplate.Contains(iframeCheck))
          {
            iframeCheck = @">&lt;iframe" + "\r\n" + "  src";
            if (!htmlTemplate.Contains(iframeCheck))
            {
              iframeCheck = @">&lt;iframe";
            }
          }

          for (i = 0; i < 100000; i++)
          {
            if (galrarix.Library.Strings.FindBlock(iframeCheck, "</td>", ref htmlTemplate, out errorMsg, out sn1) == false)
            {
              break;
            }

            blkNew = errorMsg.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");

            // remove any imbedded HTML tags from the left (left hand replace)
            TableExcelRemoveImbeededSpanHtml(ref blkNew);
            // Self-closing iframes are given an explicit closing tag.
            blkNew = blkNew.Replace(" />", " ></iframe>");
            htmlTemplate = htmlTemplate.Replace(errorMsg, blkNew);
          }
        }

        if (htmlTemplate.Contains(@">&lt;img"))
        {
          string imgCheck = @">&lt;img src";

          if (!htmlTemplate.Contains(imgCheck))
          {
            imgCheck = @">&lt;img" + "\r\n" + "  src";
            if (!htmlTemplate.Contains(imgCheck))
            {
              imgCheck = @">&lt;img";
            }
          }

          for (i = 0; i < 100000; i++)
          {
            if (galrarix.Library.Strings.FindBlock(imgCheck, "</td>", ref htmlTemplate, out errorMsg, out sn1) == false)
            {
              break;
            }

            blkNew = errorMsg.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");

            // remove any imbedded HTML tags from the left (left hand replace)
            TableExcelRemoveImbeededSpanHtml(ref blkNew);
            // Self-closing images likewise get a closing img tag.
            blkNew = blkNew.Replace(" />", " ></img>");
            htmlTemplate = htmlTemplate.Replace(errorMsg, blkNew);
          }
        }
      }
    }

    #endregion TableExeclGroom

    #region TableExcelRemoveImbeededSpanHtml

    /// <summary>
    /// TableExcelRemoveImbeededSpanHtml
    /// </summary>
    public static void TableExcelRemoveImbeededSpanHtml(ref string value)
    {
      // Empty values and values without "<sp" are returned unchanged.
      if (value.Length == 0)
      {
        return;
      }

      if (value.Contains(@"<sp") == false)
      {
        return;
      }

      string errorMsg, errorMsg2;
      // Works on a copy with line breaks dropped, double spaces halved and every </span> removed.
      string s1 = value.Replace("\r", @"").Replace("\n", @"").Replace("  ", @" ") //Lose line breaks
        .Replace(@"</span>", "");

      // When a "<sp" … "'>" block is found, the first one is removed and the copy replaces value.
      // Otherwise value keeps its line breaks and closing spans.
      if (galrarix.Library.Strings.FindBlock(@"<sp", @"'>", ref s1, out errorMsg, out errorMsg2) == true)
      {
        //Gets at <span style='mso-spacerun:yes'>     </span> 
        value = s1.Replace(errorMsg, "");
      }
    }

    #endregion TableExcelRemoveImbeededSpanHtml

    #region ResourceGetStream

    /// <summary>
    /// Opens the embedded resource named after the executing assembly plus ".Resources." and the
    /// file name, such as "Name.Resources.page.html" for an assembly called Name. It returns null
    /// if the resource is absent, and the caller owns the returned stream. Any exception is
    /// rethrown with a message naming the file.
    /// </summary>
    public static System.IO.Stream ResourceGetStream(string filename)
    {
      System.IO.Stream stream = null;
      string p = "";

      try
      {
        // Uses a local assembly, not the _assembly field.
        System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();

        p = _assembly.GetName().Name;
        stream = _assembly.GetManifestResourceStream(p + ".Resources." + filename);

        if (stream == null)
        {
          return null;
        }
        else
        {
          return stream;
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message + "\r\n" + p + ".Templates." + filename);
      }
    }

    #endregion ResourceGetStream

    #region ResourceGetText

    /// <summary>
    /// Returns a resource file's text, optionally from disk, otherwise from the embedded resource,
    /// and returns null when the resource is missing.
    /// </summary>
    public static string ResourceGetText(string filename)
    {
      // The registry flag is read once per process. The initialized flag is set first, so a failed
      // read is not retried and leaves debug off.
      if (App.devWebCacheDebugInitialized == false)
      {
        try
        {
          App.devWebCacheDebugInitialized = true;

          string devWebCacheDebug;
          // Reads DevWebCacheDebug under the LocalMachine key Software\ plus the project name,
          // defaulting to "N".
          if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.LocalMachine, @"Software\" + galrarix.Core.environment.projectName
            , "DevWebCacheDebug", out devWebCacheDebug, "N") == true)
          {
            App.devWebCacheDebug = galrarix.Library.Data.IsYes(devWebCacheDebug);
          }
          else
          {
            App.devWebCacheDebug = false;
          }
        }
        catch
        {
          App.devWebCacheDebug = false;
        }
      }

      // With debug on, the file is read from a fixed source folder on disk; any failure falls
      // through to the embedded copy.
      if (App.devWebCacheDebug == true)
      {
        //Serve up from server file system, not cache. This can cause a drop in performance if overlooked
        try
        {
          using (System.IO.StreamReader reader = System.IO.File.OpenText("C:\\JalraNex\\Source\\galrarix.Service.Contract\\Resources\\" + filename))
          {
            StringBuilder sb1 = new StringBuilder("");
            String input;

            while ((input = reader.ReadLine()) != null)
            {
              // Each line is rejoined with CRLF, so LF files come back with CRLF endings and a
              // trailing line break.
              sb1.Append(input + "\r\n");
            }

            return sb1.ToString();
          }
        }
        catch
        {
        }
      }

      //Use cache version
      System.IO.Stream stream = null;
      System.IO.StreamReader streamReader = null;
      string p = "";

      try
      {
        // Caches the executing assembly in _assembly on first use.
        if (_assembly == null)
        {
          _assembly = System.Reflection.Assembly.GetExecutingAssembly();
        }

        p = _assembly.GetName().Name;
        stream = _assembly.GetManifestResourceStream(p + ".Resources." + filename);

        if (stream == null)
        {
          // A missing resource gives null rather than an exception.
          return null;
        }

        streamReader = new System.IO.StreamReader(stream);
        return streamReader.ReadToEnd();
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message + "\r\n" + p + ".Templates." + filename);
      }
      finally
      {
        //Always execute
        if (streamReader != null)
        {
          // The reader and stream are both closed in finally, whether reading succeeded or threw.
          streamReader.Close();
        }

        if (stream != null)
        {
          stream.Close();
        }
      }
    }

    #endregion ResourceGetText
  }

  #endregion Library
}
