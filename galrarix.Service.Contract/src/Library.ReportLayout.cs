/*
 * Expands the brace-delimited placeholders in report layout text into concrete values for one
 * request, and builds those placeholders from layout item settings. ReportLayoutResolve works
 * through the buffer in a fixed order: root URL, system tokens, the many {*Url.…} link forms,
 * application details, dictionary keys, print links and publisher metadata, then user titles. It
 * can make one second pass for tokens written as "!*". ReportLayoutGetSource turns a LayoutItem
 * into one of those {*Url.…} tokens plus its arguments, so its output is meant to be fed back
 * through ReportLayoutResolve. ReportSecurityAccessIsOK decides whether the session user may see
 * an item given a security list. All state comes from the passed Core and RestQueryDetails and
 * from static App and EnvironmentService settings.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.Text.RegularExpressions;
using System.Web;

using Newtonsoft.Json;

using galrarix.Engine;
using galrarix.Eval;
using galrarix.Cube;
using galrarix.Types;
using galrarix.Service.Contract;
using galrarix.Library;
using galrarix.Query;
using galrarix.Server;
using galrarix.Client.Settings;

namespace galrarix.Service.Contract
{
	using User = galrarix.Server.User;
    public partial class Library
    {
        /// <summary>
        /// Returns the buffer with every recognised placeholder replaced; unrecognised ones stay as
        /// written. Each group is guarded by a Contains check, so text without placeholders passes
        /// through with little work. doHtmlEncode only affects publisher values, and allowRecursive
        /// permits one extra pass for "!*" tokens.
        /// </summary>
        public static string ReportLayoutResolve(Core core, RestQueryDetails qdt, string buffer, bool doHtmlEncode, bool allowRecursive)
        {
            // The link base is the request URL without its rtype parameter, so each
            // {*Url.Current.…} form below can append its own rtype without duplicates.
            string baseURLClear = UrlParamRemove(qdt.baseURL, "rtype");
            if (buffer.Contains("{*Url.Root}"))
            {
                buffer = buffer.Replace("{*Url.Root}", UrlRootGet());
            }

            string cshtmlcd = "";
            // Failures in system token resolution are swallowed, leaving those tokens unresolved
            // rather than stopping the rest of the layout.
            try
            {
                if(buffer.Contains("{_System."))
                {
                    buffer = ResolveSystemRestUsid(qdt.baseURL, buffer, qdt.security, false);
                    if (buffer.Contains("{_System.Windows.Authenication}"))
                    {
                        // Substitutes the Windows authentication flag as lowercase "true" or
                        // "false".
                        buffer = buffer.Replace("{_System.Windows.Authenication}", App.windowsAuth.ToString().ToLower());
                    }
                }
            }
            catch { }

            // A TableCustom base URL is redirected to the Report endpoint with promptSuppress=1
            // before any link is built from it.
            if (baseURLClear.Contains("TableCustom"))
            {
                baseURLClear = RedirectBaseURL(baseURLClear, "Report", "promptSuppress=1", false);
            }

            if (buffer.Contains("{*Url."))
            {
                if (buffer.Contains("{*Url.CSS}"))
                {
                    if (qdt.publishItem.customHtmlStyleEnabled && qdt.publishItem.customHtmlStyle.Length > 0)
                    {
                        // The form with a leading "&" is replaced first; replacing the bare token
                        // first would leave a stray "&" in front of the inserted value. The Style
                        // block uses the same ordering.
                        buffer = buffer.Replace("&{*Url.CSS}", qdt.publishItem.customHtmlStyle);
                        buffer = buffer.Replace("{*Url.CSS}", qdt.publishItem.customHtmlStyle);
                    }
                    else
                    {
                        buffer = buffer.Replace("&{*Url.CSS}", "");
                        buffer = buffer.Replace("{*Url.CSS}", "");
                    }
                }

                if (buffer.Contains("{*Url.Style}"))
                {
                    // Style source precedence: an enabled, non-empty custom theme on the publish
                    // item, then a style parameter already in the request, then the application's
                    // default publisher theme.
                    if (qdt.publishItem.customHtmlThemeEnabled && qdt.publishItem.customHtmlTheme.Length > 0)
                    {
                        buffer = buffer.Replace("&{*Url.Style}", "&style=" + qdt.publishItem.customHtmlTheme);
                        buffer = buffer.Replace("{*Url.Style}", "style=" + qdt.publishItem.customHtmlTheme);
                    }
                    else if (qdt.baseURL.Contains("&style="))
                    {
                        string style = UrlParamValueGet("style", qdt.postCollection, "", true);
                        buffer = buffer.Replace("&{*Url.Style}", "&style=" + style);
                        buffer = buffer.Replace("{*Url.Style}", "&style=" + style);
                    }
                    else if (App.publisherThemeDefault.Length > 0)
                    {
                        buffer = buffer.Replace("&{*Url.Style}", "&style=" + App.publisherThemeDefault);
                        buffer = buffer.Replace("{*Url.Style}", "&style=" + App.publisherThemeDefault);
                    }

                    // Whichever branch ran, any remaining Style token is removed, so when no style
                    // source exists the token disappears rather than staying in the output.
                    buffer = buffer.Replace("&{*Url.Style}", "");
                    buffer = buffer.Replace("{*Url.Style}", "");
                }

                if (buffer.Contains("{*Url.Current"))
                {
                    // Every Current link carries the request code as the cshtmlcd parameter.
                    string pagerStuff = "&cshtmlcd=" + qdt.code;
                    if (cshtmlcd.Length > 0 && !baseURLClear.Contains("&usid="))
                    {
                        pagerStuff = ResolveSystemRestUsid(pagerStuff, cshtmlcd);
                    }

                    // Each token is matched together with its closing brace, so
                    // {*Url.Current.MenuTab} is not touched by the MenuTabTop replacement; both
                    // produce rtype=menutabtop. Excel and TableExcel likewise share
                    // rtype=tableexcel.
                    buffer = buffer.Replace("{*Url.Current.Report}", baseURLClear + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.Chart}", baseURLClear + "&rtype=chart" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.Table}", baseURLClear + "&rtype=table" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.TableBasic}", baseURLClear + "&rtype=tablebasic" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.TableGrid}", baseURLClear + "&rtype=tablegrid" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.TableCustom}", baseURLClear + "&rtype=tablecustom" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.TableSilverlight}", baseURLClear + "&rtype=tablesilverlight" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.FilterPaneLeft}", baseURLClear + "&rtype=filterpaneleft" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.FilterPaneRight}", baseURLClear + "&rtype=filterpaneright" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.FilterPane}", baseURLClear + "&rtype=filterpane" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuTabTop}", baseURLClear + "&rtype=menutabtop" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuTab}", baseURLClear + "&rtype=menutabtop" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuTabLeft}", baseURLClear + "&rtype=menutableft" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuTabBottom}", baseURLClear + "&rtype=menutabbottom" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuTabRight}", baseURLClear + "&rtype=menutabright" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuTree}", baseURLClear + "&rtype=menutree" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuHorizontal}", baseURLClear + "&rtype=menuhorizontal" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuVertical}", baseURLClear + "&rtype=menuvertical" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuPanel}", baseURLClear + "&rtype=menupanel" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuScrollView}", baseURLClear + "&rtype=menuscrollview" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuTreeSlide}", baseURLClear + "&rtype=menutreeslide" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuHorizontalSlide}", baseURLClear + "&rtype=menuhorizontalslide" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuVerticalSlide}", baseURLClear + "&rtype=menuverticalslide" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.MenuPanelSlide}", baseURLClear + "&rtype=menupanelslide" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.Excel}", baseURLClear + "&rtype=tableexcel" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.TableExcel}", baseURLClear + "&rtype=tableexcel" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.Pivot}", baseURLClear + "&rtype=pivot" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.Page}", baseURLClear + "&rtype=Page" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.PageHtml}", baseURLClear + "&rtype=PageHtml" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.PagePdf}", baseURLClear + "&rtype=PagePdf" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.PageWord}", baseURLClear + "&rtype=PageWord" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.PageExcel}", baseURLClear + "&rtype=PageExcel" + pagerStuff);
                    buffer = buffer.Replace("{*Url.Current.PageImage}", baseURLClear + "&rtype=PageImage" + pagerStuff);
                    // Rss, Atom and Data links go through RedirectBaseURL to other endpoints and
                    // carry neither an rtype nor the cshtmlcd parameter.
                    buffer = buffer.Replace("{*Url.Current.Rss}", RedirectBaseURL(baseURLClear, "Rss", "", false));
                    buffer = buffer.Replace("{*Url.Current.Atom}", RedirectBaseURL(baseURLClear, "Atom", "", false));
                    buffer = buffer.Replace("{*Url.Current.Data}", RedirectBaseURL(baseURLClear, "DataSource", "", false));
                }

                if (buffer.Contains("{*Url.Entry.Form:"))
                {
                    // Each pass asks Strings.FindBlock for the next token: code is the text
                    // replaced in the buffer and res is parsed as its contents. Replacing the
                    // token lets the next pass find the following one; the loop stops when none is
                    // left or after 1000 passes.
                    for (int i = 0; i < 1000; i++)
                    {
                        string code;
                        string res;
                        if (!Strings.FindBlock("{*Url.Entry.Form:", "}", ref buffer, out code, out res)) break;

                        // The last dot splits product from table, e.g. "Sales.Orders" gives
                        // productcode=Sales and tablecode=Orders. With no dot, or a dot at
                        // position 0, product stays empty and the whole text is the table code.
                        int pos = res.LastIndexOf(".");
                        string product = "";
                        string table = res;
                        if (pos > 0)
                        {
                            product = Strings.MidZ(res, 0, pos).Trim();
                            table = Strings.MidZ(res, pos + 1, 1000).Trim();
                        }

                        res = UrlRootGet() + "EntryForm/?productcode=" + product + "&tablecode=" + table;
                        buffer = buffer.Replace(code, res);
                    }
                }

                if (buffer.Contains("{*Url.ByCode."))
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        string code;
                        string res;
                        if (!Strings.FindBlock("{*Url.ByCode.", "}", ref buffer, out code, out res)) break;

                        // A leading "type:" prefix chooses the link kind and is lowercased;
                        // without a colon urlType stays empty.
                        int pos = res.IndexOf(":");
                        string urlType = "";
                        if (pos > 0)
                        {
                            urlType = Strings.MidZ(res, 0, pos).Trim().ToLower();
                            res = Strings.MidZ(res, pos + 1, 1000).Trim();
                        }

                        // Splitting at the first dot and rejoining only trims the spaces around
                        // it, e.g. "Sales . Top10" becomes "Sales.Top10"; a name with no dot is
                        // used trimmed as it is.
                        pos = res.IndexOf(".");
                        string product = "";
                        string query = res.Trim();
                        if (pos > 0)
                        {
                            product = Strings.MidZ(res, 0, pos).Trim();
                            query = Strings.MidZ(res, pos + 1, 1000).Trim();
                        }
                        if (product.Length > 0)
                        {
                            query = product + "." + query;
                        }


                        // The current request's query value is swapped for the target one in the
                        // base URL; if the base had no matching query=… text, the parameter is
                        // appended instead.
                        string queryParam = UrlParamValueGet("query", "");
                        string customQuery = baseURLClear.Replace("query=" + queryParam, "query=" + query);
                        if (!customQuery.Contains("query=" + query))
                        {
                            customQuery += "&query=" + query;
                        }

                        if (urlType.Equals("report"))
                        {
                            buffer = buffer.Replace(code, customQuery);
                        }
                        else if (urlType.Equals("data"))
                        {
                            // Data links point at DataSource and drop qmode, docH, promptSuppress
                            // and salt; the jsonp forms below add dfmt=jsonp, and jsonpnamed also
                            // adds dcat=UseNames.
                            buffer = buffer.Replace(code, UrlParamRemove(UrlParamRemove(UrlParamRemove(UrlParamRemove(RedirectBaseURL(customQuery, "DataSource", "", false), "qmode"), "docH"), "promptSuppress"), "salt"));
                        }
                        else if (urlType.Equals("jsonp"))
                        {
                            buffer = buffer.Replace(code, UrlParamRemove(UrlParamRemove(UrlParamRemove(UrlParamRemove(RedirectBaseURL(customQuery, "DataSource", "", false), "qmode"), "docH"), "promptSuppress"), "salt") + "&dfmt=jsonp");
                        }
                        else if (urlType.Equals("jsonpnamed"))
                        {
                            buffer = buffer.Replace(code, UrlParamRemove(UrlParamRemove(UrlParamRemove(UrlParamRemove(RedirectBaseURL(customQuery, "DataSource", "", false), "qmode"), "docH"), "promptSuppress"), "salt") + "&dfmt=jsonp&dcat=UseNames");
                        }
                        else if (urlType.Equals("rss"))
                        {
                            buffer = buffer.Replace(code, RedirectBaseURL(customQuery, "Rss", "", false));
                        }
                        else if (urlType.Equals("atom"))
                        {
                            buffer = buffer.Replace(code, RedirectBaseURL(customQuery, "Atom", "", false));
                        }
                        else
                        {
                            // Any other type becomes an rtype value. For example,
                            // "{*Url.ByCode.Chart:Sales.Top10}" as built by ReportLayoutGetSource
                            // yields the swapped base URL plus "&rtype=chart". With no type prefix
                            // this appends an empty "&rtype=".
                            buffer = buffer.Replace(code, customQuery + "&rtype=" + urlType);
                        }
                    }
                }

                if (buffer.Contains("{*Url.DashPage:"))
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        string code;
                        string res;
                        if (!Strings.FindBlock("{*Url.DashPage:", "}", ref buffer, out code, out res)) break;

                        // The dashboard page link is opened with lock=1, then gains the request's
                        // filter and session parameters below.
                        res = UrlRootGet() + "DashPage/?query=" + res + "&lock=1";

                        //Add all the filters
                        if (qdt.baseURL.Contains("&flt"))
                        {
                            // Every "&"-separated piece of the request URL that starts with "flt"
                            // and has a name before "=" is copied over. Any parameter of that name
                            // already in the link is removed first, so each filter appears once.
                            string[] parms = qdt.baseURL.Split('&');
                            string addXtra = "";
                            foreach (string parm in parms)
                            {
                                if (parm.Length == 0) continue;
                                if (!parm.StartsWith("flt")) continue;
                                int pos = parm.IndexOf("=");
                                if (pos <= 0) continue;

                                string prefix = Strings.MidZ(parm, 0, pos);
                                res = UrlParamRemove(res, prefix);
                                addXtra += "&" + parm;
                            }
                            if (addXtra.Length > 0)
                            {
                                res += addXtra;
                            }
                        }

                        // usid, userHash, headless, style and prepareAs are each copied from the
                        // request only when non-empty, replacing any earlier value in the link.
                        string paramVal = UrlParamValueGet("usid", "", true);
                        if (paramVal.Length > 0)
                        {
                            res = UrlParamRemove(res, "usid");
                            res = res + "&usid=" + paramVal;
                        }

                        paramVal = UrlParamValueGet("userHash", "", true);
                        if (paramVal.Length > 0)
                        {
                            res = UrlParamRemove(res, "userHash");
                            res = res + "&userHash=" + paramVal;
                        }

                        paramVal = UrlParamValueGet("headless", "", true);
                        if (paramVal.Length > 0)
                        {
                            res = UrlParamRemove(res, "headless");
                            res = res + "&headless=" + paramVal;
                        }

                        paramVal = UrlParamValueGet("style", "", true);
                        // A missing style falls back to the application's default publisher theme.
                        if (paramVal.Length == 0 && App.publisherThemeDefault.Length > 0)
                        {
                            paramVal = App.publisherThemeDefault;
                        }
                        if (paramVal.Length > 0)
                        {
                            res = UrlParamRemove(res, "style");
                            res = res + "&style=" + paramVal;
                        }

                        paramVal = UrlParamValueGet("prepareAs", "", true);
                        if (paramVal.Length > 0)
                        {
                            res = UrlParamRemove(res, "prepareAs");
                            // Double and single quotes and angle brackets in prepareAs are
                            // percent-encoded before it is appended.
                            res = res + "&prepareAs=" + paramVal.Replace("\"", "%22").Replace("'", "%27").Replace("<", "%3C").Replace(">", "%3E");
                        }

                        buffer = buffer.Replace(code, res);
                    }
                }

                if (buffer.Contains("{*Url.DashTab:"))
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        string code;
                        string res;
                        if (!Strings.FindBlock("{*Url.DashTab:", "}", ref buffer, out code, out res)) break;

                        // Dashboard tab links only get the query name, with no filters or session
                        // parameters added.
                        res = UrlRootGet() + "DashTab/?query=" + res;
                        buffer = buffer.Replace(code, res);
                    }
                }
            }

            if (buffer.Contains("{*Application"))
            {
                // Each Application token has its own try/catch, so one failure leaves only that
                // token unresolved. When the application instance is not active, code and
                // description come from EnvironmentService.serviceItem and the ID becomes empty.
                try
                {
                    if (!App.instance.Active())
                    {
                        buffer = buffer.Replace("{*Application.Instance.Code}", EnvironmentService.serviceItem.code);
                    }
                    else
                    {
                        buffer = buffer.Replace("{*Application.Instance.Code}", App.instance.code);
                    }
                }
                catch { }

                try
                {
                    if (!App.instance.Active())
                    {
                        buffer = buffer.Replace("{*Application.Instance.Description}", EnvironmentService.serviceItem.description);
                    }
                    else
                    {
                        buffer = buffer.Replace("{*Application.Instance.Description}", App.instance.description);
                    }
                }
                catch { }

                try
                {

                    if (!App.instance.Active())
                    {
                        buffer = buffer.Replace("{*Application.Instance.ID}", "");
                    }
                    else
                    {
                        buffer = buffer.Replace("{*Application.Instance.ID}", App.instance.idNo);
                    }
                }
                catch { }


                try
                {
                    if (buffer.Contains("{*Application.V"))
                    {
                        // Only two version tokens and three date tokens are handled; both Now
                        // tokens take DateTime.Now.
                        buffer = buffer.Replace("{*Application.Version}", core.client.app.version.ToString());
                        buffer = buffer.Replace("{*Application.Version.Build}", core.client.app.versionBuild.ToString());
                    }
                    if (buffer.Contains("{*Application.Date"))
                    {
                        buffer = buffer.Replace("{*Application.Date.Start.UTC}", core.server.timeStartedUTC.ToString());
                        buffer = buffer.Replace("{*Application.Date.Now.UTC}", DateTime.Now.ToString());
                        buffer = buffer.Replace("{*Application.Date.Now}", DateTime.Now.ToString());
                    }
                }
                catch { }
            }

            if (buffer.Contains("{_Dict"))
            {
                // {_Dict tokens are resolved in place by LanguageKeysResolve for the request's
                // language code.
                LanguageKeysResolve(ref buffer, core.localization, qdt.languageCode);
            }

            if (buffer.Contains("{*"))
            {
                // Row and Data tokens are hidden as "^*" during the steps below so the user title
                // resolver does not see them. They are restored afterwards, so later stages still
                // receive them in their original form.
                buffer = buffer.Replace("{*Row.", "^*Row.");
                buffer = buffer.Replace("{*Data.", "^*Data.");

                if (buffer.Contains("{*Print."))
                {
                    // The hidden span wrapper is removed so the print links become visible. Both
                    // link forms call window.print and use the localised "Print" text,
                    // HTML-encoded. The icon link keeps a {_rootURL} token, which this method does
                    // not resolve.
                    buffer = buffer.Replace("<span style='display:none'>", "");
                    buffer = buffer.Replace("{*Print.Link.Text}", "<a href=\"\" onclick=\"Javascript: window.print();return false;\">" + EncHtml(core.localization.GetTextLang("Print", qdt.languageCode)) + "</a>");
                    buffer = buffer.Replace("<span style='display:none'>", "");
                    buffer = buffer.Replace("{*Print.Link}", "<a href=\"\" onclick=\"Javascript: window.print();return false;\"><img border='0' style='border:0px;' src='{_rootURL}/Image/?icode=Printer' alt='" + EncHtml(core.localization.GetTextLang("Print", qdt.languageCode)) + "'></a>");
                }

                if (buffer.Contains("{*Publisher."))
                {
                    buffer = buffer.Replace("{*Publisher.Report.UniqueCode}", EncHtml(qdt.publishItem.codeUnique, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Code}", EncHtml(qdt.publishItem.code, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Group}", EncHtml(qdt.publishItem.group, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Menu.Title}", EncHtml(qdt.publishItem.title, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Title}", EncHtml(qdt.publishItem.titleReport, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Link}", EncHtml(qdt.publishItem.link, doHtmlEncode));
                    // UrlParameters is passed with false instead of doHtmlEncode, so its value is
                    // inserted the same way whatever the caller asked.
                    buffer = buffer.Replace("{*Publisher.Report.UrlParameters}", EncHtml(qdt.publishItem.urlParameters, false));
                    buffer = buffer.Replace("{*Publisher.Report.Description}", EncHtml(qdt.publishItem.description, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Author}", EncHtml(qdt.publishItem.author, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.History}", EncHtml(qdt.publishItem.history, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Version}", EncHtml(qdt.publishItem.version.ToString(false), doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Modified.Date}", EncHtml(qdt.publishItem.version.lastModified.ToString(), doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Category}", EncHtml(qdt.publishItem.metaCat, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Reference}", EncHtml(qdt.publishItem.metaRef, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Other}", EncHtml(qdt.publishItem.metaOther, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Report.Email}", EncHtml(qdt.publishItem.email, doHtmlEncode));
                }


                // Guid.Empty is passed as the session ID when the request has no user details.
                Guid userSessionID = Guid.Empty;
                if(qdt.security.userDetails != null)
                {
                    userSessionID = qdt.security.userDetails.userSessionID;
                }
                // UserTitleResolved gets the buffer with Row and Data hidden, the session ID and
                // the publish item's query item, and its result replaces the buffer.
                buffer = new Resolver().UserTitleResolved(userSessionID, core, buffer, qdt.publishItem.queryItem);

                // Restores the hidden Row and Data tokens and also turns any "^*Publisher." text
                // back into "{*Publisher.".
                buffer = buffer.Replace("^*Row.", "{*Row.");
                buffer = buffer.Replace("^*Data.", "{*Data.");
                buffer = buffer.Replace("^*Publisher.", "{*Publisher.");
                // "!*" marks tokens for a second pass: they become "{*" and the whole method runs
                // once more with allowRecursive false, so there are at most two passes. Without
                // allowRecursive the "!*" text stays in the output.
                if (buffer.Contains("!*"))
                {
                    if (allowRecursive)
                    {
                        buffer = buffer.Replace("!*", "{*");
                        buffer = ReportLayoutResolve(core, qdt, buffer, doHtmlEncode, false);
                        return buffer;
                    }
                }
            }
            return buffer;
        }

        /// <summary>
        /// Builds the placeholder or plain URL a layout item points at, to be expanded later by
        /// ReportLayoutResolve. A Chart item whose source is another report code "Sales.Top10"
        /// gives "{*Url.ByCode.Chart:Sales.Top10}", while one pointing at this publish item's own
        /// unique code gives "{*Url.Current.Chart}". If sourceType matches no case, the result is
        /// an empty string plus any args.
        /// </summary>
        public static string ReportLayoutGetSource(galrarix.Query.Publish.Item publishItem, galrarix.Query.Publish.LayoutItem layoutItem)
        {
            string urlCurrent = "";
            switch (layoutItem.sourceType)
            {
                case galrarix.Query.Publish.LayoutItem.SourceType.Report:
                    // The source is compared case-insensitively with this item's unique code to
                    // choose between a Current token and a ByCode token.
                    if (layoutItem.source.Equals(publishItem.codeUnique, StringComparison.OrdinalIgnoreCase))
                    {
                        urlCurrent = "{*Url.Current.";
                    }
                    else
                    {
                        urlCurrent = "{*Url.ByCode.";
                    }
                    switch (layoutItem.reportType)
                    {
                        case galrarix.Query.Publish.LayoutItem.ReportType.Default:
                            // The Default type reads its name via ReportTypeGet(false) and maps
                            // known names to token suffixes. Both FilterPane and FilterPaneLeft
                            // give FilterPane, and unknown names give Report.
                            string reportType = layoutItem.ReportTypeGet(false);
                            if (reportType.Equals("PageHTML", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "PageHtml";
                            }
                            else if (reportType.Equals("PagePDF", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "PagePdf";
                            }
                            else if (reportType.Equals("PageExcel", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "PageExcel";
                            }
                            else if (reportType.Equals("PageWord", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "PageWord";
                            }
                            else if (reportType.Equals("PageImage", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "PageImage";
                            }
                            else if (reportType.Equals("TableGrid", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "TableGrid";
                            }
                            else if (reportType.Equals("FilterPane", StringComparison.OrdinalIgnoreCase) || reportType.Equals("FilterPaneLeft", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "FilterPane";
                            }
                            else if (reportType.Equals("FilterPaneRight", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "FilterPaneRight";
                            }
                            else if (reportType.Equals("MenuTabTop", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuTabTop";
                            }
                            else if (reportType.Equals("MenuTabLeft", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuTabLeft";
                            }
                            else if (reportType.Equals("MenuTabBottom", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuTabBottom";
                            }
                            else if (reportType.Equals("MenuTabRight", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuTabRight";
                            }
                            else if (reportType.Equals("MenuTree", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuTree";
                            }
                            else if (reportType.Equals("MenuHorizontal", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuHorizontal";
                            }
                            else if (reportType.Equals("MenuVertical", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuVertical";
                            }
                            else if (reportType.Equals("MenuPanel", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuPanel";
                            }
                            else if (reportType.Equals("MenuScrollView", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuScrollView";
                            }
                            else if (reportType.Equals("MenuTreeSlide", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuTreeSlide";
                            }
                            else if (reportType.Equals("MenuHorizontalSlide", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuHorizontalSlide";
                            }
                            else if (reportType.Equals("MenuVerticalSlide", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuVerticalSlide";
                            }
                            else if (reportType.Equals("MenuPanelSlide", StringComparison.OrdinalIgnoreCase))
                            {
                                urlCurrent += "MenuPanelSlide";
                            }
                            else
                            {
                                urlCurrent += "Report";
                            }
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Table:
                            urlCurrent += "Table";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Chart:
                            urlCurrent += "Chart";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Pivot:
                            urlCurrent += "Pivot";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Rss:
                            urlCurrent += "Rss";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Atom:
                            urlCurrent += "Atom";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.TableBasic:
                            urlCurrent += "TableBasic";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.TableCustom:
                            urlCurrent += "TableCustom";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.SilverLight:
                            urlCurrent += "TableSilverlight";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Excel:
                            urlCurrent += "TableExcel";
                            break;
                        default:
                            urlCurrent += "Report";
                            break;
                    }
                    // ByCode tokens need the target after a colon, as parsed by the ByCode loop in
                    // ReportLayoutResolve; Current tokens are closed directly.
                    if (urlCurrent.StartsWith("{*Url.ByCode."))
                    {
                        urlCurrent = urlCurrent + ":" + layoutItem.source + "}";
                    }
                    else
                    {
                        urlCurrent = urlCurrent + "}";
                    }
                    break;
                case galrarix.Query.Publish.LayoutItem.SourceType.EntryForm:
                    // An entry form pointing at this item itself links to the current report.
                    // Otherwise the Entry.Form token carries the source, which ReportLayoutResolve
                    // splits into product and table.
                    if (layoutItem.source.Equals(publishItem.codeUnique, StringComparison.OrdinalIgnoreCase))
                    {
                        urlCurrent = "{*Url.Current.Report}";
                    }
                    else
                    {
                        urlCurrent = "{*Url.Entry.Form:" + layoutItem.source + "}";
                    }
                    break;
                case galrarix.Query.Publish.LayoutItem.SourceType.Other:
                    // A DashPage source becomes a DashPage token; any other source that is not
                    // this item is used verbatim as the URL.
                    if (layoutItem.SourceTypeGet().Equals("DashPage", StringComparison.OrdinalIgnoreCase))
                    {
                        urlCurrent = "{*Url.DashPage:" + layoutItem.source.Trim() + "}";
                    }
                    else if (layoutItem.source.Equals(publishItem.codeUnique, StringComparison.OrdinalIgnoreCase))
                    {
                        urlCurrent = "{*Url.Current.Report}";
                    }
                    else
                    {
                        urlCurrent = layoutItem.source;
                    }
                    break;
            }

            // args are joined according to how the URL ends, so no separator is doubled. Args
            // beginning with "&" or "?" are appended as they are; a path ending in "/" gets "?";
            // one ending in "?" or "&" gets nothing. Anything else, including a closed
            // placeholder, gets "&": args "a=1" on "{*Url.Current.Table}" give
            // "{*Url.Current.Table}&a=1".
            if (layoutItem.args.Length > 0)
            {
                if (layoutItem.args.StartsWith("&") || layoutItem.args.StartsWith("?"))
                {
                    urlCurrent += layoutItem.args;
                }
                else if (urlCurrent.EndsWith("/"))
                {
                    urlCurrent = urlCurrent + "?" + layoutItem.args;
                }
                else if (urlCurrent.EndsWith("?") || urlCurrent.EndsWith("&"))
                {
                    urlCurrent += layoutItem.args;
                }
                else
                {
                    urlCurrent = urlCurrent + "&" + layoutItem.args;
                }
            }
            return urlCurrent;
        }

        /// <summary>
        /// Forwards to the full overload, passing true for its extra boolean argument.
        /// </summary>
        public static string ReportLayoutHtmlGet(Core core, RestQueryDetails qdt, bool cached, bool showHeaderSection, string device, bool isTouch, bool isApple)
        {
            return ReportLayoutHtmlGet(core, qdt, cached, showHeaderSection, true, device, isTouch, isApple);
        }

        /// <summary>
        /// Returns true when the list is null or blank, when the user is an admin, or when the user
        /// matches by ID or group; any exception gives false.
        /// </summary>
        public static bool ReportSecurityAccessIsOK(Core core, RestQueryDetails qdt, string securityList)
        {
            if (securityList == null || securityList.Trim().Length == 0) return true;

            try
            {
                // The list is lowercased so the ID comparisons below ignore case. They are
                // substring checks, so an ID found anywhere in the list text counts as a match.
                securityList = securityList.ToLower();

                if (qdt.security.sessionItem.isAdmin) return true;
                if (securityList.Contains(qdt.security.sessionItem.userID.ToString().ToLower())) return true;
                if (securityList.Contains(qdt.security.sessionItem.userGroupID.ToString().ToLower())) return true;

                // For a Windows-domain user whose description is group metadata, the description
                // is split on "+". Entries from the second onward that contain "\" or "@" are
                // looked up as user codes.
                if (Security.WindowsLooksLikeUserDomain(qdt.security.sessionItem.userCode) && qdt.security.sessionItem != null && Security.IsJalranexUserWindowsGroupMeta(qdt.security.sessionItem.userCode, qdt.security.sessionItem.userDescription))
                {
                    string[] parms = qdt.security.sessionItem.userDescription.Split('+');
                    // The user list is loaded on demand when it is empty, so FindCode has entries
                    // to search.
                    if (core.server.user.items.Count == 0)
                    {
                        core.server.user.Load();
                    }
                    for (int i = 1; i < parms.Length; i++)
                    {
                        string id = parms[i];
                        if (id.Contains("\\") || id.Contains("@"))
                        {
                            User.Item item;
                            if (core.server.user.FindCode(id, out item))
                            {
                                // A looked-up user grants access if its ID or group ID matches any
                                // restriction on the publish item, or if the whole list equals its
                                // ID.
                                foreach (galrarix.Query.Publish.SecurityRestrictItem res in qdt.publishItem.security.restrictItems)
                                {
                                    if (res.ID.Equals(item.ID) || res.ID.Equals(item.groupID))
                                    {
                                        return true;
                                    }
                                }
                                if (securityList != null && securityList.Length > 0 && securityList.Equals(item.ID.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                // No rule matched, so access is refused.
                return false;
            }
            catch
            {
                return false;
            }
        }
    }

}
