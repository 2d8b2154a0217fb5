/*
 * Turns one REST query request into a published report ready to run, with every input and result
 * carried on the RestQueryDetails object. QueryDetailsGet first reads the URL commands, then loads
 * the publish item from one of several sources (an embedded query buffer, a write-back table, a
 * dashboard page, a cached page-list template or the publish store) and layers on theme, colour
 * and URL parameter overrides. When a drill id is present it rebuilds the query as the
 * drill-through target of a parent query. It then attaches or creates a user session and applies
 * access code, two-factor, admin, restriction and security-role checks. Finally it validates the
 * query in stages, copying filters back from pre-validation clones so placeholders stay unresolved
 * where needed, applies column and lookup parameters, builds write-back edit links and resolves
 * titles. It returns a status, and most failures also describe themselves in errorMessage.
 */
#pragma warning disable CS1591
#region Using directives

using galrarix.Library;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

#endregion

namespace galrarix.Service.Contract
{
    public partial class Library
    {

        //======================================================================================
        #region QueryDetailsGet

        public static QueryDetailsStatus QueryDetailsGet(Core core, RestQueryDetails qdt, bool closeSession = false, bool validateQuery = true, bool editQueryMode = false, bool matchOnBothIpAddressAndHash = true)
        {
            // Stage markers such as ",Base" and ",Type" are appended as the method advances. The
            // outer catch adds this trail to the internal error message, so the last marker shows
            // roughly where an exception was raised.
            string debugDetails = "";
            // Drill-through state. drillThroughItem becomes the query built for the drill target,
            // drillThroughDrillItem the drill definition found by drillId, and parentItem a clone
            // of the published query taken just before it is replaced. The split-layout and title
            // code near the end reads all three, and it only touches them when drillId is set.
            galrarix.Query.Command.Item drillThroughItem = null;
            galrarix.Query.Command.DrillItem drillThroughDrillItem = null;
            galrarix.Query.Command.Item parentItem = null;
            // Set for dashboard page URLs. Such requests load a dash page instead of a query and
            // may inherit a sign-on requirement from their tiles. They return Ok right after the
            // security and expiry checks, without any query validation.
            bool bIsDashboardLoader = false;
            // Credentials later handed to SessionCreate. username starts as the publish item's
            // user token and can be replaced by the authorization header user or the session's
            // user code. password stays empty unless it is taken from a session item, and it may
            // be set to null for Windows-style accounts.
            string username = "";
            string password = "";
            // True once the publish item's restriction list has been evaluated for a non-admin
            // user. In the final decision this flag stops a security-role denial on its own from
            // blocking the request.
            bool bLogMissingPermissionsOnQueryItem = false;
            // bDenyAccess means no restriction entry matched the user. bDenySecurityRole means the
            // Publisher security-role lists rejected this report. bSecRoleApplicationActive means
            // those role lists were in force. The three are combined only at the end of the
            // security section, where one denial can be waived by the result of the other check.
            bool bDenyAccess = false;
            bool bDenySecurityRole = false;
            bool bSecRoleApplicationActive = false;

            try
            {

                // QueryBaseCommandsGet parses the request into the fields read below. It is called
                // again later whenever parameters are injected into the request. A false result
                // returns Error without setting a message here.
                debugDetails += ",Base";
                if (!QueryBaseCommandsGet(core, qdt))
                {
                    return QueryDetailsStatus.Error;
                }

                // The URL is compared in lower case, so any casing of the page-list path routes
                // here. The page list has no query code of its own, so a fixed code is set that
                // selects the cached template branch further down.
                if (qdt.baseURL.ToLower().Contains("rest/listdashpage"))
                {
                    qdt.queryCode = "_dashPageList";
                }
                else if (qdt.baseURL.ToLower().Contains("rest/dashpage"))
                {
                    // A dashboard page request keeps its group and code and is loaded by
                    // DashPage.Find instead of the publish store.
                    bIsDashboardLoader = true;
                }
                else if (qdt.queryCode.Trim().Length == 0)
                {
                    // Every request that is neither a page list nor a dashboard page needs a
                    // non-blank query code. A code made only of whitespace counts as missing.
                    qdt.errorMessage = "Missing Query Code in URL link. Please check that /?query=QueryCode appears in the link\r\nAlso check the root URL name has the correct case as the URL is case sensitive";
                    return QueryDetailsStatus.Error;
                }

                // WhitelistLocationsErrorCheck returns true on failure and writes its reason into
                // errorMessage through the ref argument, so the message is already set when Error
                // is returned.
                if (WhitelistLocationsErrorCheck(core, qdt.security, qdt.languageCode, ref qdt.errorMessage))
                {
                    return QueryDetailsStatus.Error;
                }

                debugDetails += ",Type";
                // The four list modes do not name a single report, so no publish item is loaded
                // for them here. They are given a placeholder query just before validation.
                if (
                    qdt.qmode != RestQueryDetails.QMode.GetPublishList
                    && qdt.qmode != RestQueryDetails.QMode.GetEntryFormList
                    && qdt.qmode != RestQueryDetails.QMode.GetDashPageList
                    && qdt.qmode != RestQueryDetails.QMode.GetDashList
                )
                {
                    // Embedded queries carry the query itself in the code, and the prefix chooses
                    // how to read it: _QZ_ is compressed Base64, _QM_ is a fixed reference query,
                    // _QI_ is an id in the registered URL list, _QB_ is a Query Builder session
                    // GUID, and anything else is an encrypted serialized query.
                    if (qdt.isEmbeddedUrlQuery)
                    {
                        // A new publish item replaces whatever qdt held, so none of the stored
                        // publish settings apply. The branches below set only the display flags
                        // they need.
                        qdt.publishItem = new galrarix.Query.Publish.Item();
                        try
                        {
                            string queryStr = "";
                            qdt.publishItem.queryItem = new galrarix.Query.Command.Item();
                            if (qdt.code.StartsWith("_QZ_"))
                            {
                                // For _QZ_ the text after the four-character prefix is Base64
                                // decoded, decompressed, read as UTF-8 and deserialized into the
                                // query. Malformed Base64 or a corrupt stream throws, and the
                                // catch below turns that into the invalid buffer message.
                                queryStr = qdt.code.MidZ("_QZ_".Length, qdt.code.Length);


                                byte[] binQ = galrarix.Library.Zip.DecompressMemory(System.Convert.FromBase64String(queryStr));
                                queryStr = System.Text.Encoding.UTF8.GetString(binQ);
                                qdt.publishItem.queryItem = qdt.publishItem.queryItem.SerializeStringRead(queryStr);
                                // Embedded queries hide the table title and description and set
                                // submitByDefault, so the report runs as soon as it loads.
                                qdt.publishItem.table.showTitle = false;
                                qdt.publishItem.table.showDescription = false;
                                qdt.publishItem.report.submitByDefault = true;
                            }
                            else if (qdt.code.StartsWith("_QM_"))
                            {
                                // _QM_ ignores the rest of the code and always builds the same
                                // reference query on the System product's Company table.
                                qdt.publishItem.queryItem.mode = galrarix.Query.QueryMode.Reference;
                                qdt.publishItem.queryItem.productCode = "System";
                                qdt.publishItem.queryItem.tableCode = "Company";
                                qdt.publishItem.table.showTitle = false;
                                qdt.publishItem.table.showDescription = false;
                                qdt.publishItem.report.submitByDefault = true;
                            }
                            else if (qdt.code.StartsWith("_QI_"))
                            {
                                galrarix.Schema.Cache.UrlRegisterItem item;
                                // The registered id is the code with "_QI_" removed. Replace drops
                                // every occurrence of that text, not only the prefix. An id that
                                // is not in core._urlResisterList gives the expired or invalid
                                // message.
                                if (core._urlResisterList.Find(qdt.code.Replace("_QI_", ""), out item))
                                {
                                    try
                                    {
                                        // The registered buffer is decoded with Encoding.Default,
                                        // unlike the UTF-8 used for _QZ_. If it cannot be
                                        // deserialized, an empty query item is used instead.
                                        // Whenever the result has an empty product code, the
                                        // System/Company reference query is substituted.
                                        queryStr = System.Text.Encoding.Default.GetString(item.bufBinary);
                                        qdt.publishItem.queryItem = qdt.publishItem.queryItem.SerializeStringRead(queryStr);
                                    }
                                    catch
                                    {
                                        qdt.publishItem.queryItem = new Query.Command.Item();
                                    }

                                    if (qdt.publishItem.queryItem.productCode.Length == 0)
                                    {
                                        qdt.publishItem.queryItem.mode = galrarix.Query.QueryMode.Reference;
                                        qdt.publishItem.queryItem.productCode = "System";
                                        qdt.publishItem.queryItem.tableCode = "Company";
                                    }
                                    qdt.publishItem.table.showTitle = false;
                                    qdt.publishItem.table.showDescription = false;
                                    qdt.publishItem.report.submitByDefault = true;
                                }
                                else
                                {
                                    qdt.errorMessage = "The Query Builder registered query id has expired or is invalid.  \r\nID: " + qdt.code;
                                    return QueryDetailsStatus.Error;
                                }

                            }
                            else if (qdt.code.StartsWith("_QB_"))
                            {
                                galrarix.WebApp.QueryBuilder.Main builder = null;
                                // For _QB_ the text after the prefix is parsed as a GUID and
                                // looked up in the web Query Builder cache. The builder's query
                                // becomes the publish query, and its session supplies the title
                                // and extra URL parameters.
                                if (galrarix.Query.Library.WebQueryBuilder.CacheGet(qdt.code.MidZ("_QB_".Length, qdt.code.Length).ValGuid(), out builder, null))
                                {
                                    qdt.publishItem.queryItem = builder.query;
                                    if (builder.session != null && builder.session.title.Length > 0)
                                    {
                                        qdt.publishItem.title = builder.session.title;
                                    }
                                    // Builder previews drop padding, put two prompts per row on
                                    // multiple lines and submit on load. The builder session's
                                    // addParams are later injected into the request, just like a
                                    // publish item's own parameters.
                                    qdt.publishItem.report.promptRemovePadding = true;
                                    qdt.publishItem.table.showTitle = false;
                                    qdt.publishItem.table.showDescription = false;
                                    qdt.publishItem.table.removePadding = true;
                                    qdt.publishItem.report.submitByDefault = true;
                                    qdt.publishItem.report.promptMultiLine = true;
                                    qdt.publishItem.report.promptItemsPerRow = 2;
                                    qdt.publishItem.urlParameters = builder.session.addParams;
                                }
                                else
                                {
                                    qdt.errorMessage = "The Query Builder registered query session has expired or is invalid\r\nID: " + qdt.code + "\r\nTry refreshing the page or sign in again.";
                                    return QueryDetailsStatus.Error;
                                }
                            }
                            else
                            {
                                // Any other code is treated as "_Q" followed by an encrypted
                                // query. The text after those two characters is decrypted with
                                // DecryptTripleDES using the literal key argument, then
                                // deserialized with the two extra flags set.
                                queryStr = qdt.code.MidZ("_Q".Length, qdt.code.Length);
                                queryStr = galrarix.Library.Data.DecryptTripleDES("SL3141", queryStr);
                                qdt.publishItem.queryItem = qdt.publishItem.queryItem.SerializeStringRead(queryStr, true, true);
                            }

                            // Every embedded source ends with the title set to the query's table
                            // code. For embedded queries with editor details, the title is
                            // replaced again by the table description after validation.
                            qdt.publishItem.title = qdt.publishItem.queryItem.tableCode;
                        }
                        catch (Exception ex)
                        {
                            // Any exception from decoding, decryption or deserialization lands
                            // here. Carriage returns in the exception text are widened to CRLF so
                            // multi-line messages display correctly.
                            qdt.errorMessage = "The embedded URL Query Buffer was invalid. Use the Query Builder - " + "Preview Save as URL to build valid queries\r\n\r\n" + ex.Message.Replace("\r", "\r\n");
                            return QueryDetailsStatus.Error;
                        }
                    }
                    else if (qdt.isWriteBackQuery)
                    {
                        // Write-back queries are loaded by WriteBackTableDetailsGet, and any
                        // status other than Ok is passed straight back to the caller.
                        QueryDetailsStatus qs = WriteBackTableDetailsGet(core, qdt, true);
                        if (qs != QueryDetailsStatus.Ok)
                        {
                            return qs;
                        }
                    }
                    else if (qdt.ismdValueQuery)
                    {
                        // mdValue codes have the form type~value. Without a tilde, Error is
                        // returned with no message. With one, the publish item is found from the
                        // group text minus "_mdValue=" and the part before the first tilde.
                        // Example: group "_mdValue=Sales" and code "Table~42" call Find with
                        // "Sales" and "Table".
                        if (!qdt.code.Contains("~"))
                        {
                            return QueryDetailsStatus.Error;
                        }
                        string[] list = qdt.code.Split('~');
                        string type = list[0];
                        string name = qdt.group.Replace("_mdValue=", "");
                        string value = list[1];
                        if (!galrarix.Query.Library.Publish.Find(core, name, type, out qdt.publishItem, out qdt.errorMessage))
                        {
                            return QueryDetailsStatus.Error;
                        }
                    }
                    else if (bIsDashboardLoader)
                    {
                        // Dashboard pages are found by group and code. A missing page returns
                        // Error, with the message set by Find.
                        if (!galrarix.Query.Library.DashPage.Find(core, qdt.group, qdt.code, out qdt.dashPageItem, out qdt.errorMessage))
                        {
                            return QueryDetailsStatus.Error;
                        }

                        try
                        {
                            // A public dashboard page still needs sign-on if any tile shows a
                            // published query that needs it. Tile URLs that are site-relative or
                            // point at this service's Rest endpoint are collected first, and then
                            // each linked query is looked up.
                            if (!qdt.dashPageItem.security.requiresLogon)
                            {
                                galrarix.Schema.GeneralList.List qurList = new galrarix.Schema.GeneralList.List();
                                foreach (galrarix.Schema.Dash.TileItem tile in qdt.dashPageItem.items)
                                {
                                    if (tile.content.url.StartsWith("/") || tile.content.url.Contains("/" + App.serviceCode + "Rest/"))
                                    {
                                        qurList.Add(new galrarix.Schema.GeneralList.Item(tile.content.url));
                                    }

                                    if (tile.content.urlExpanded.StartsWith("/") || tile.content.urlExpanded.Contains("/" + App.serviceCode + "Rest/"))
                                    {
                                        qurList.Add(new galrarix.Schema.GeneralList.Item(tile.content.url));
                                    }
                                }

                                bool requiresSignon = false;
                                foreach (galrarix.Schema.GeneralList.Item tileUrl in qurList.items)
                                {
                                    // Only tile links that name a query and are not dashboard
                                    // pages themselves are checked. "?" is turned into "&" and a
                                    // trailing "&" is added, so the value can be cut between
                                    // "&query=" and the next "&" wherever it sits. Example:
                                    // "/Rest/Report?query=Sales" becomes
                                    // "/Rest/Report&query=Sales&", and pv is "Sales".
                                    if (tileUrl.code.Contains("query=") && !tileUrl.code.Contains("/DashPage/") && !tileUrl.code.Contains("/DashPage?"))
                                    {
                                        string pk = (tileUrl.code.Replace("?", "&")) + "&";
                                        string pv;
                                        string pu;
                                        if (galrarix.Library.Strings.FindBlock("&query=", "&", ref pk, out pu, out pv))
                                        {
                                            galrarix.Query.Publish.Item linkedQuery;
                                            string tempError;
                                            // The first linked query that needs logon settles the
                                            // answer and stops the scan. Links whose query cannot
                                            // be found are ignored.
                                            if (galrarix.Query.Library.Publish.Find(core, pv, out linkedQuery, out tempError))
                                            {
                                                if (linkedQuery.security.requiresLogon)
                                                {
                                                    requiresSignon = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // The result is stored on qdt.publishItem rather than on the dash
                                // page, and a signOn URL parameter can still force logon later.
                                // Any exception in the scan is swallowed, leaving the flag as it
                                // was.
                                qdt.publishItem.security.requiresLogon = requiresSignon;
                            }
                        }
                        catch
                        {
                        }
                    }
                    else if (qdt.queryCode.Equals("_QB-New"))
                    {
                    }
                    else if (qdt.queryCode.Equals("_dashPageList"))
                    {
                        // The page-list publish item is built from an embedded XML template once
                        // and kept in the static _dashPageListPublishItemCache. The runtime type
                        // of the incoming publish item is used for deserialization, so
                        // qdt.publishItem must not be null on this path.
                        if (_dashPageListPublishItemCache == null)
                        {
                            string plt = ResourceGetText("DashPageListTemplate.xml");

                            qdt.publishItem = (galrarix.Query.Publish.Item)galrarix.Library.Serialize.XmlStringRead(plt, qdt.publishItem.GetType());
                            // The list itself is public; the user account chosen below supplies
                            // its session.
                            qdt.publishItem.security.requiresLogon = false;
                            _dashPageListPublishItemCache = qdt.publishItem;

                            // The server user list is loaded lazily if it is empty. The first
                            // enabled user in list order becomes the account behind the page list,
                            // and "guest" is kept when every user is disabled.
                            if (core.server.user.items.Count == 0)
                            {
                                core.server.user.Load();
                            }
                            username = "guest";
                            password = "";
                            foreach (Server.User.Item user in core.server.user.items)
                            {
                                if (user.disabled == false)
                                {
                                    username = user.code;
                                    break;
                                }
                            }

                            // The account name is stored on the template. A token is created and a
                            // session opened only when full details for that name are found;
                            // otherwise the template is cached without a token.
                            qdt.publishItem.security.userName = username;
                            Server.User.Item userDetails;
                            if (core.server.user.GetFullDetails(username, out userDetails))
                            {
                                // The token, built from the user name with the fixed arguments
                                // shown, replaces username. SessionCreate receives it together
                                // with an empty password and the secure-access timeout.
                                qdt.publishItem.security.userToken = Server.User.List.UserTokenCreate(qdt.publishItem.security.userName, "", "!!!", 14398560);
                                username = qdt.publishItem.security.userToken;
                                if (!core.server.user.SessionCreate(username, password, qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.secureAccess, App.AppID.WebApp, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                                {
                                    qdt.errorMessage = "The User '" + username + "' failed in Session Create with Query '" + qdt.queryCode + "'";
                                    return QueryDetailsStatus.InvalidQuery;
                                }
                            }
                        }
                        else
                        {
                            // Later requests clone the cached template and take its security
                            // settings from the cache, which carry the token created on the first
                            // call. No new session is opened here.
                            qdt.publishItem = _dashPageListPublishItemCache.Clone();
                            qdt.publishItem.security = _dashPageListPublishItemCache.security;
                        }
                    }
                    else
                    {
                        // Ordinary published reports are looked up by group and code. Find fills
                        // errorMessage when nothing matches.
                        if (!galrarix.Query.Library.Publish.Find(core, qdt.group, qdt.code, out qdt.publishItem, out qdt.errorMessage))
                        {
                            return QueryDetailsStatus.Error;
                        }
                    }
                }

                // The headerFreeze URL parameter overrides the stored setting only when it is
                // present. "1" or "Y" turns frozen headers on, and any other value, such as "0",
                // turns them off.
                if (qdt.baseURL.Contains("&headerFreeze="))
                {
                    qdt.publishItem.table.freezeHeaderRow = qdt.baseURL.Contains("&headerFreeze=1") || qdt.baseURL.Contains("&headerFreeze=Y");
                }

                // Bundled resources are written into the Custom folder under the metadata
                // directory on every request that loads an item carrying them.
                if (qdt.publishItem.resources != null && qdt.publishItem.resources.items.Count > 0)
                {
                    qdt.publishItem.resources.Deploy(Core.environment.directory.metaData + @"Custom\");
                }

                try
                {
                    // Application theme colours fill in only for items that have not enabled their
                    // own general or chart colours. Any failure while doing so is ignored.
                    if (!qdt.publishItem.customHtmlColorsEnabled && App.publisherThemeColorGeneral.Length > 0)
                    {
                        qdt.publishItem.customHtmlColorsEnabled = true;
                        qdt.publishItem.customHtmlColors = App.publisherThemeColorGeneral;
                    }
                    if (!qdt.publishItem.chart.customColorsEnabled && App.publisherThemeColorChart.Length > 0)
                    {
                        qdt.publishItem.chart.customColorsEnabled = true;
                        qdt.publishItem.chart.customColors = App.publisherThemeColorChart;
                    }
                }
                catch
                {
                }

                debugDetails += ",Params";
                // Set when a publish URL parameter contains braces. Such parameters are skipped
                // now and resolved near the end, once a session and a validated query exist. That
                // late step only runs when validateQuery is false.
                bool bIncIpInQrySession = false;
                // An enabled custom theme is appended as a style parameter, so it is injected into
                // the request with the other publish parameters.
                if (qdt.publishItem.customHtmlThemeEnabled && qdt.publishItem.customHtmlTheme.Length > 0)
                {
                    qdt.publishItem.urlParameters += "&style=" + qdt.publishItem.customHtmlTheme;
                }

                // Publish URL parameters are split on "&" and written into the live WCF request's
                // query parameters, replacing any value with the same name, so they act as if they
                // had been typed on the URL. Example: "&region=North&top=10" sets region to North
                // and top to 10. Any exception, such as having no current WebOperationContext, is
                // ignored.
                if (qdt.publishItem.urlParameters.Length > 0)
                {
                    try
                    {

                            System.Collections.Specialized.NameValueCollection urlqs = System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters;
                            foreach (string pItem in qdt.publishItem.urlParameters.Split('&'))
                            {
                                string myParams = pItem;
                                if (myParams.Length == 0)
                                {
                                    continue;
                                }
                                else if (myParams.Contains("{") && myParams.Contains("}"))
                                {
                                    // Parameters with braces need runtime values, so they are left
                                    // for the late pass and only the flag is recorded.
                                    bIncIpInQrySession = true;
                                    continue;
                                }
                                else
                                {
                                    // A piece with no "=" (index -1) or starting with "=" (index
                                    // 0) has no name and is skipped. So "=5" is dropped, while
                                    // "top=" sets top to an empty value.
                                    int i = myParams.IndexOf("=");
                                    if (i <= 0)
                                    {
                                        continue;
                                    }

                                    string n = myParams.MidZ(0, i);
                                    if (n.Trim().Length == 0)
                                    {
                                        continue;
                                    }

                                    string v = myParams.MidZ(i + 1, myParams.Length);
                                    // Only the value is URL-decoded; the name is used exactly as
                                    // written.
                                    v = System.Web.HttpUtility.UrlDecode(v);

                                    // Removing first means the injected value replaces a value
                                    // already on the URL instead of being added beside it.
                                    urlqs.Remove(n);
                                    urlqs.Add(n, v);
                                }
                            }
                            // Commands are parsed again so the injected parameters take effect.
                            // The result is not checked here.
                            QueryBaseCommandsGet(core, qdt);
                    }
                    catch
                    {
                    }
                }

                bool globalCustomSet = false;
                bool globalCustomSetStyle = false;
                bool globalCustomSetColor = false;
                bool globalCustomSetChartColors = false;
                bool globalCustomSetHeader = false;
                bool globalCustomSetFooter = false;
                // Each gl parameter (glCSS, glColor, glChartColor, glHeader, glFooter) is honoured
                // only when the publish item enables that kind of customization and the value is
                // non-empty. The value is passed to GlobalCustomSet, and the matching flag records
                // that the request supplied an override.
                if (qdt.publishItem.customHtmlStyleEnabled && UrlParamValueGet("glCSS", qdt.postCollection, "", false).Length > 0)
                {
                    string x = UrlParamValueGet("glCSS", qdt.postCollection, "", false);
                    GlobalCustomSet(qdt, "glCSS", x);
                    globalCustomSetStyle = true;
                }
                if (qdt.publishItem.customHtmlColorsEnabled && UrlParamValueGet("glColor", qdt.postCollection, "", false).Length > 0)
                {
                    string x = UrlParamValueGet("glColor", qdt.postCollection, "", false);
                    GlobalCustomSet(qdt, "glColor", x);
                    globalCustomSetColor = true;
                }
                if (qdt.publishItem.chart.customColorsEnabled && UrlParamValueGet("glChartColor", qdt.postCollection, "", false).Length > 0)
                {
                    string x = UrlParamValueGet("glChartColor", qdt.postCollection, "", false);
                    GlobalCustomSet(qdt, "glChartColor", x);
                    globalCustomSetChartColors = true;
                }
                if (qdt.publishItem.customHtmlHeaderEnabled && UrlParamValueGet("glHeader", qdt.postCollection, "", false).Length > 0)
                {
                    string x = UrlParamValueGet("glHeader", qdt.postCollection, "", false);
                    GlobalCustomSet(qdt, "glHeader", x);
                    globalCustomSetHeader = true;
                }
                if (qdt.publishItem.customHtmlFooterEnabled && UrlParamValueGet("glFooter", qdt.postCollection, "", false).Length > 0)
                {
                    string x = UrlParamValueGet("glFooter", qdt.postCollection, "", false);
                    GlobalCustomSet(qdt, "glFooter", x);
                    globalCustomSetFooter = true;
                }

                // Saved global customizations in _globalCust are applied only when this request
                // supplied none of the five overrides. A single override, for example glColor
                // alone, suppresses all saved settings for this request.
                if (_globalCust.items.Count > 0 && !globalCustomSetStyle && !globalCustomSetColor && !globalCustomSetHeader && !globalCustomSetFooter && !globalCustomSetChartColors)
                {
                    GlobalCustomApply(qdt);
                }

                // Theme choice works as follows. An enabled, non-empty theme on the publish item
                // wins. An enabled but empty theme leaves styleTheme unchanged. Otherwise the
                // style URL parameter is used, trimmed and lower-cased.
                if (qdt.publishItem.customHtmlThemeEnabled && qdt.publishItem.customHtmlTheme.Length > 0)
                {
                    qdt.styleTheme = qdt.publishItem.customHtmlTheme;
                    // StylesSet returns the theme name to use and may set the background and
                    // prompt title override colours through its ref arguments.
                    qdt.styleTheme = galrarix.Query.Publish.Item.StylesSet(qdt.publishItem, qdt.styleTheme, ref qdt.overrideBackgroundColor, ref qdt.overridePromptTitleColor);
                }
                else if (qdt.publishItem.customHtmlThemeEnabled && qdt.publishItem.customHtmlTheme.Length == 0)
                {
                }
                else
                {
                    qdt.styleTheme = UrlParamValueGet("style", qdt.postCollection, "", true).Trim().ToLower();
                    // "default" is treated as no style, so the application default theme can step
                    // in.
                    if (qdt.styleTheme.Equals("default", StringComparison.OrdinalIgnoreCase))
                    {
                        qdt.styleTheme = "";
                    }

                    // When no style was requested and an application default is configured, the
                    // default theme is used.
                    if (qdt.styleTheme.Length == 0 && App.publisherThemeDefault.Length > 0)
                    {
                        if (qdt.styleTheme.Equals("custom", StringComparison.OrdinalIgnoreCase))
                        {
                            qdt.styleTheme = "";
                        }
                        else
                        {
                            qdt.styleTheme = App.publisherThemeDefault;
                        }
                    }

                    if (qdt.styleTheme.Length > 0)
                    {
                        qdt.styleTheme = galrarix.Query.Publish.Item.StylesSet(qdt.publishItem, qdt.styleTheme, ref qdt.overrideBackgroundColor, ref qdt.overridePromptTitleColor);
                    }
                }

                debugDetails += ",DrillID";
                // drillid names a drill definition inside the published query. A comma is rejected
                // as duplicated parameters before the value is checked to be a GUID, and an
                // unknown GUID is also refused.
                if (qdt.drillId.Length > 0)
                {
                    if (qdt.drillId.Contains(","))
                    {
                        qdt.errorMessage = "Duplication of drillid GUID params on URL in DrillThrough of Query=" + qdt.queryCode;
                        return QueryDetailsStatus.InvalidQuery;
                    }
                    if (!qdt.drillId.IsGuid())
                    {
                        qdt.errorMessage = "Invalid drillid GUID param '" + qdt.drillId + "' in DrillThrough of Query=" + qdt.queryCode;
                        return QueryDetailsStatus.InvalidQuery;
                    }

                    Guid guidDrill = qdt.drillId.ValGuid();
                    // The drill item is searched with the second argument set to true. Only a
                    // found item lets the drill-through continue.
                    drillThroughDrillItem = qdt.publishItem.queryItem.drill.Find(guidDrill, true);

                    if (drillThroughDrillItem == null)
                    {
                        qdt.errorMessage = "Invalid drillid param '" + qdt.drillId + "' in DrillThrough of Query=" + qdt.queryCode;
                        return QueryDetailsStatus.InvalidQuery;
                    }

                    // Drill requests without a session id that use Windows authentication or an
                    // authorization header reuse a session matched by that header, or else
                    // register a new session item for it. The new item's userCode is overwritten
                    // with the publish item's user token, and its password is null.
                    if (qdt.security.userSessionId.Length == 0 && (App.windowsAuth || qdt.security.headerAuthorization.Length > 0))
                    {
                        bool prevSessionFound = qdt.sessionList.Find("", qdt.security.headerAuthorization, "", qdt.security, qdt.languageCode);
                        if (!prevSessionFound)
                        {
                            String urlUser = qdt.publishItem.security.userToken;
                            qdt.security.userSignOnInvalidSessionId = false;
                            qdt.security.sessionItem = new SessionItem(qdt.security.headerAuthorization, qdt.security.headerAuthorization, qdt.security.addressIP, qdt.security.userClientHash);
                            qdt.security.sessionItem.userCode = urlUser;
                            qdt.security.sessionItem.userPassword = null;
                            qdt.sessionList.Add(qdt.security.sessionItem);
                            qdt.security.userSessionId = qdt.security.sessionItem.id;
                            qdt.sessionList.CleanUp(qdt.security.userSessionId);
                        }
                        // When Find already supplied user details, nothing more is done. Otherwise
                        // a server session is created for the header user with a null password,
                        // and its details are copied into the session item.
                        if (qdt.security.userDetails != null)
                        {
                        }
                        else if (core.server.user.SessionCreate(qdt.security.headerAuthorization, null, qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.secureAccess, App.AppID.WebApp, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                        {
                            qdt.security.sessionItem.Transfer(qdt.security.userDetails);
                        }
                        else
                        {
                            // On failure, sign-on is marked as required and the current session
                            // item is removed from the list before Error is returned. The message
                            // depends on whether the report needs logon.
                            qdt.security.userSignOnRequired = true;
                            if (qdt.publishItem.security.requiresLogon)
                            {
                                qdt.errorMessage = "The User Name or Password you have signed in with is invalid.  Please Sign In again to access Published Report '" + qdt.queryCode + "'";
                            }
                            else
                            {
                                qdt.errorMessage = "The User Name with which this Query '" + qdt.queryCode + "' was published is now invalid";
                            }

                            qdt.sessionList.Remove(qdt.security.sessionItem);
                            return QueryDetailsStatus.Error;
                        }
                    }
                    else if (qdt.security.userSessionId.Length == 0 && !qdt.publishItem.security.requiresLogon)
                    {
                        // A public report reached without a session runs under the account that
                        // published it. A session item keyed by the publish user token is added,
                        // and a server session is created for that token.
                        String urlUser = qdt.publishItem.security.userToken;

                        qdt.security.userSignOnInvalidSessionId = false;
                        qdt.security.sessionItem = new SessionItem(urlUser, qdt.security.headerAuthorization, qdt.security.addressIP, qdt.security.userClientHash);
                        qdt.security.sessionItem.userCode = urlUser;
                        qdt.security.sessionItem.userPassword = null;
                        qdt.sessionList.Add(qdt.security.sessionItem);
                        qdt.security.userSessionId = qdt.security.sessionItem.id;
                        qdt.sessionList.CleanUp(qdt.security.userSessionId);
                        if (core.server.user.SessionCreate(urlUser, null, qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.secureAccess, App.AppID.WebApp, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                        {
                            qdt.security.sessionItem.Transfer(qdt.security.userDetails);
                        }
                        else
                        {
                            // If the publishing account can no longer sign in, the new session
                            // item is dropped and SignInRequired is returned with a message naming
                            // the report.
                            qdt.security.userSignOnRequired = true;
                            qdt.errorMessage = "Sorry but the User Account that published this Public Report '" + qdt.queryCode + "' is now invalid. Please edit the Published report with a valid user account";
                            qdt.sessionList.Remove(qdt.security.sessionItem);
                            return QueryDetailsStatus.SignInRequired;
                        }
                    }

                    // Whichever branch ran, the session id must now resolve in the session list.
                    // An unknown or expired id asks for sign-in and marks the session id as
                    // invalid.
                    if (!qdt.sessionList.Find(qdt.security.userSessionId, qdt.security.headerAuthorization, "", qdt.security, qdt.languageCode))
                    {
                        qdt.errorMessage = core.localization.GetTextLang("UserSessionExpired", qdt.languageCode) + "\r\n" + core.localization.GetTextLang("Query", qdt.languageCode) + ": " + qdt.queryCode;
                        qdt.security.userSignOnRequired = true;
                        qdt.security.userSignOnInvalidSessionId = true;
                        return QueryDetailsStatus.SignInRequired;
                    }
                    // For these accounts the stored password is cleared, so SessionCreate below
                    // receives null instead.
                    if (qdt.security.sessionItem.userCode.Contains("\\")) // Windows Account (DOMAIN\SAMACCOUNT)
                    {
                        qdt.security.sessionItem.userPassword = null;
                    }
                    // A server session is created from the session item's credentials only if none
                    // is attached yet.
                    if (qdt.security.userDetails == null)
                    {
                        if (!core.server.user.SessionCreate(qdt.security.sessionItem.userCode, qdt.security.sessionItem.userPassword, qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.secureAccess, App.AppID.WebApp, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                        {
                            qdt.security.userSignOnRequired = true;
                            if (qdt.publishItem.security.requiresLogon)
                            {
                                qdt.errorMessage = "The User Name or Password you have Signed In with is invalid.  Please Sign In again to gain access to query '" + qdt.queryCode + "'";
                            }
                            else
                            {
                                qdt.errorMessage = "The User Name with which this Query '" + qdt.queryCode + "' was published with are now invalid";
                            }
                            return QueryDetailsStatus.SignInRequired;
                        }
                    }



                    // First pass: the published query is validated at FiltersAll with mandatory
                    // filters ignored, after drillThroughItem has kept an unvalidated clone. URL
                    // filter values are then applied with QueryDetailsFiltersSetGet.
                    Query.Process process = new Query.Process(core);
                    Query.ValidateOptions setting1 = new Query.ValidateOptions();
                    setting1.level = Query.ValidLevel.FiltersAll;
                    setting1.setDynamicOutputs = true;
                    setting1.details = Query.ValidDetails.None;
                    // The clone is taken before Validate, so its filter values still hold the
                    // original placeholders for the restore loop below.
                    drillThroughItem = qdt.publishItem.queryItem.Clone();
                    process._ignorMandatoryFilters = true;
                    if (!process.Validate(qdt.security.userDetails.userSessionID, qdt.publishItem.queryItem, setting1))
                    {
                        qdt.errorMessage = "Query '" + qdt.queryCode + "' Error: " + qdt.publishItem.queryItem.status.message;
                        return QueryDetailsStatus.InvalidQuery;
                    }
                    // The flag is reset after validation. A failure of QueryDetailsFiltersSetGet
                    // returns Error without a message from here.
                    process._ignorMandatoryFilters = false;
                    if (!QueryDetailsFiltersSetGet(core, qdt, null))
                    {
                        return QueryDetailsStatus.Error;
                    }

                    try
                    {
                        // Filters are paired by position with the pre-validation clone for as long
                        // as their codePaths match; the first mismatch, or the end of the clone,
                        // stops the loop. When operator and value count agree, any clone value
                        // containing "{@...}" replaces the applied value. Example: a clone value
                        // "{@Region}" that became "North" is put back to "{@Region}", so the drill
                        // query reads it from the URL later.
                        for (int fIdx = 0; fIdx < qdt.publishItem.queryItem.filter.items.Count; fIdx++)
                        {
                            galrarix.Query.Command.FilterItem fi = qdt.publishItem.queryItem.filter.items[fIdx];
                            if (fIdx > drillThroughItem.filter.items.Count - 1)
                            {
                                break;
                            }
                            else if (!fi.codePath.Equals(drillThroughItem.filter.items[fIdx].codePath))
                            {
                                break;
                            }
                            else
                            {
                                galrarix.Query.Command.FilterItem orig = drillThroughItem.filter.items[fIdx];
                                if (fi.op == orig.op && fi.items.Count == orig.items.Count)
                                {
                                    for (int fvIdx = 0; fvIdx < fi.items.Count; fvIdx++)
                                    {
                                        if (orig.items[fvIdx].value.Contains("{@")
                                            && orig.items[fvIdx].value.Contains("}"))
                                        {
                                            fi.items[fvIdx].value = orig.items[fvIdx].value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    // The parent query is normally the published query. A drillpid names a nested
                    // drill item, and that item's query then acts as the parent.
                    galrarix.Query.Command.Item _parentitem = qdt.publishItem.queryItem;
                    if (qdt.drillParentId.Length > 0)
                    {
                        if (!qdt.drillParentId.IsGuid())
                        {
                            qdt.errorMessage = "Invalid drillpid GUID param '" + qdt.drillParentId + "' in DrillThrough of Query=" + qdt.queryCode;
                            return QueryDetailsStatus.InvalidQuery;
                        }
                        Guid guidDrillParent = qdt.drillParentId.ValGuid();
                        galrarix.Query.Command.DrillItem _itemParent = qdt.publishItem.queryItem.drill.Find(guidDrillParent, true);

                        if (_itemParent == null)
                        {
                            qdt.errorMessage = "Invalid drillpid param '" + qdt.drillParentId + "' in DrillThrough of Query=" + qdt.queryCode;
                            return QueryDetailsStatus.InvalidQuery;
                        }
                        _parentitem = _itemParent.queryItem;
                    }

                    // Visible parent outputs are numbered from 1 and receive the outfN URL values
                    // in their tag, groomed by NamedOutputResolverDrillThroughGroomValue. Hidden
                    // outputs get a null tag and take no number. Example: with outputs A, B
                    // (hidden) and C, outf1 goes into A and outf2 into C.
                    int _outFldIdx = 0;
                    foreach (galrarix.Query.Command.OutputItem outp in _parentitem.output.items)
                    {
                        outp.tag = null;
                        if (!outp.hidden)
                        {
                            _outFldIdx++;
                            string _value = UrlParamValueGet("outf" + _outFldIdx, qdt.postCollection, "");
                            _value = galrarix.Query.Library.Filter.NamedOutputResolverDrillThroughGroomValue(outp, _value);
                            outp.tag = _value;
                        }
                    }
                    // PrepareForDrillThrough builds the drill target query from the tagged parent
                    // and the drill definition. Its filter values are then checked for leftover
                    // placeholders.
                    drillThroughItem = galrarix.Query.Library.Filter.PrepareForDrillThrough(_parentitem, drillThroughDrillItem);

                    #region Process paramerts

                    // Each drill filter value is scanned. A remaining "{%...}" output placeholder
                    // is an error, while a "{@name}" parent filter placeholder is filled from the
                    // flt<name> URL parameter.
                    foreach (galrarix.Query.Command.FilterItem fi in drillThroughItem.filter.items)
                    {
                        for (int i = 0; i < fi.items.Count; i++)
                        {
                            if (fi.items[i].value != null)
                            {
                                if (fi.items[i].value.Contains("{%")
                                    && fi.items[i].value.Contains("}"))
                                {
                                    qdt.errorMessage = "Unresolved Filter value " + fi.items[i].value + " in Drill Through '" + drillThroughDrillItem.code + "'  in Published Query '" + qdt.queryCode + "'\r\nThis can be fixed by checking that the Parent Query has an Output Name to link to the Drill Through Filter";
                                    return QueryDetailsStatus.InvalidQuery;
                                }
                                else if (fi.items[i].value.Contains("{@") && fi.items[i].value.Contains("}"))
                                {
                                    if (galrarix.Library.Strings.FindBlock("{@", "}", ref fi.items[i].value, out string flVal, out string flName))
                                    {
                                        // The sentinel "<!!!>" tells a missing parameter apart
                                        // from one sent empty. Only the first {@...} block in a
                                        // value is handled in this pass.
                                        string _fltParamValue = UrlParamValueGet("flt" + flName, qdt.postCollection, "<!!!>");
                                        // In case of dual sided ranged filters
                                        if (_fltParamValue.Equals("<!!!>") && flName.EndsWith("2"))
                                        {
                                            // A name ending in 2 is retried as the second side of
                                            // a range. Example: "{@Date2}" with no fltDate2 tries
                                            // fltDate_2 instead.
                                            flName = flName.MidZ(0, flName.Length - 1) + "_2";
                                            _fltParamValue = UrlParamValueGet("flt" + flName, qdt.postCollection, "<!!!>");
                                        }

                                        // A found value replaces the {@name} block, and also every
                                        // identical block in the same value.
                                        if (!_fltParamValue.Equals("<!!!>"))
                                        {
                                            fi.items[i].value = fi.items[i].value.Replace(flVal, _fltParamValue);
                                        }
                                        else
                                        {
                                            // With no URL value, a placeholder that names one of
                                            // the drill query's own filters is left in place, and
                                            // the next value is checked.
                                            bool _lFound = false;
                                            foreach (galrarix.Query.Command.FilterItem f in drillThroughItem.filter.items)
                                            {
                                                if (f.name.Equals(flName))
                                                {
                                                    _lFound = true;
                                                    break;
                                                }
                                            }
                                            if (_lFound)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                    // A placeholder that still remains must name a filter of the
                                    // drill query. Otherwise the parent query lacks a matching
                                    // filter name and the request is refused.
                                    if (fi.items[i].value.Contains("{@") && fi.items[i].value.Contains("}"))
                                    {
                                        bool _lFound = false;
                                        foreach (galrarix.Query.Command.FilterItem
                                                     f in drillThroughItem.filter.items)
                                        {
                                            if (f.name.Equals(flName))
                                            {
                                                _lFound = true;
                                                break;
                                            }
                                        }
                                        if (!_lFound)
                                        {
                                            qdt.errorMessage = "Unresolved parent Filter value " + fi.items[i].value + " in Drill Through '" + drillThroughDrillItem.code + "'  in Published Query '" + qdt.queryCode + "'\r\nThis can be fixed by checking that the Parent Query has an Filter Name to link to the Drill Through Filter";
                                            return QueryDetailsStatus.InvalidQuery;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // parentItem keeps a clone of the query as it stood before the drill target
                    // replaces it. The split layout and title code below read output tags and
                    // titles from it.
                    parentItem = qdt.publishItem.queryItem.Clone();
                    qdt.publishItem.queryItem = drillThroughItem;
                    // The drill definition's title becomes the page title.
                    qdt.publishItem.title = drillThroughDrillItem.title;
                    // Titles with braces are resolved with "{%" temporarily written as "_[%", so
                    // DrillThroughResolve and the user title resolver leave output placeholders
                    // alone. They are restored afterwards and filled from outf values below. Any
                    // exception is ignored, leaving the title as far as it got.
                    if (qdt.publishItem.title.Contains("{"))
                    {
                        try
                        {
                            qdt.publishItem.title = qdt.publishItem.title.Replace("{%", "_[%");
                            qdt.publishItem.title = galrarix.Query.Library.Filter.DrillThroughResolve(qdt.publishItem.title, qdt.publishItem.queryItem, drillThroughDrillItem, qdt.baseURL, false);
                            galrarix.Library.Resolver browse = new galrarix.Library.Resolver(qdt.publishItem.queryItem);
                            qdt.publishItem.title = browse.UserTitleResolved(qdt.security.userDetails.userSessionID, qdt.core, qdt.publishItem.title, qdt.publishItem.queryItem);
                            qdt.publishItem.title = qdt.publishItem.title.Replace("_[%", "{%");
                        }
                        catch
                        {
                        }
                    }
                    // Drill results always show the total row, padding, chart and pivot, whatever
                    // the published item set.
                    qdt.publishItem.table.showTotalRow = true;
                    qdt.publishItem.table.removePadding = false;
                    qdt.publishItem.chart.enable = true;
                    qdt.publishItem.pivot.enable = true;
                    try
                    {
                        // The drill title resolved against the parent is the base report title. A
                        // non-blank titleReport on the drill item replaces it: first its "{%name}"
                        // tokens take the groomed outfN values of named visible outputs, numbered
                        // as above, and then it is resolved against the drill query and the
                        // parent. The same token replacements are applied to the page title.
                        string titl = galrarix.Query.Library.Filter.DrillThroughResolve(drillThroughDrillItem.title, _parentitem, drillThroughDrillItem, "", false, false);
                        if (drillThroughDrillItem.titleReport.Trim().Length > 0)
                        {
                            string rt = drillThroughDrillItem.titleReport;
                            if (rt.Contains("{%"))
                            {
                                _outFldIdx = 0;
                                foreach (galrarix.Query.Command.OutputItem outp in _parentitem.output.items)
                                {
                                    if (!outp.hidden)
                                    {
                                        _outFldIdx++;
                                        string _value = UrlParamValueGet("outf" + _outFldIdx, qdt.postCollection, "");
                                        if (outp.name.Length > 0)
                                        {
                                            _value = galrarix.Query.Library.Filter.NamedOutputResolverDrillThroughGroomValue(outp, _value);
                                            rt = rt.Replace("{%" + outp.name + "}", _value);
                                            qdt.publishItem.title = qdt.publishItem.title.Replace("{%" + outp.name + "}", _value);
                                        }
                                    }
                                }
                            }
                            if (drillThroughDrillItem.queryItem != null)
                            {
                                rt = galrarix.Query.Library.Filter.DrillThroughResolve(rt, drillThroughDrillItem.queryItem, drillThroughDrillItem, "", false);
                            }

                            rt = galrarix.Query.Library.Filter.DrillThroughResolve(rt, _parentitem, drillThroughDrillItem, "", false);
                            if (rt.Trim().Length > 0)
                            {
                                titl = rt;
                            }
                        }
                        qdt.publishItem.titleReport = titl;
                    }
                    catch
                    {
                    }
                    #endregion
                }

                // Dashboard pages skip the enabled, access code and two-factor checks. A signOn
                // URL value accepted by IsYes forces logon.
                if (bIsDashboardLoader)
                {
                    if (galrarix.Library.Data.IsYes(UrlParamValueGet("signOn", qdt.postCollection, "0", true)))
                    {
                        qdt.publishItem.security.requiresLogon = true;
                    }
                }
                else
                {
                    // Disabled publish items are refused with the localized ItemDisabled text.
                    if (!qdt.publishItem.enabled)
                    {
                        qdt.errorMessage = core.localization.GetTextLang("ItemDisabled", qdt.languageCode, qdt.queryCode);
                        return QueryDetailsStatus.Error;
                    }
                    // When the item has an access code, the URL accesscode must equal
                    // AccessCodeHash of the item's unique code and that access code. The
                    // comparison ignores case.
                    if (qdt.publishItem.security.accessCode.Length > 0 && !galrarix.Query.Library.Publish.AccessCodeHash(qdt.publishItem.codeUnique, qdt.publishItem.security.accessCode).ToLower().Equals(qdt.accessCode.ToLower()))
                    {
                        qdt.errorMessage = core.localization.GetTextLang("DataInvalid", qdt.languageCode) + ": " + core.localization.GetTextLang("SecurityAccessCodeHash", qdt.languageCode) + "\r\nInvalid Access Code Hash for Query '" + qdt.queryCode + "'. Please enter the correct Access Code Hash after the &accesscode=XXXXXXXX part of the link";
                        return QueryDetailsStatus.AccessCodeRequired;
                    }
                    // Two-factor items check the same accesscode URL value against the secret, so
                    // an item with both an access code and a secret needs one value that passes
                    // both checks. The time step is twoFASec, or 600 when that is zero or
                    // negative.
                    if (qdt.publishItem.security.twoFactorSecretKey.Length > 0)
                    {
                        int twoFactorTimestep = qdt.publishItem.security.twoFASec;
                        twoFactorTimestep = (twoFactorTimestep <= 0) ? 600 : twoFactorTimestep;

                        if (!galrarix.Library.Security2FA.Util.IsValidSecret(qdt.publishItem.security.twoFactorSecretKey, qdt.accessCode, twoFactorTimestep))
                        {
                            qdt.errorMessage = core.localization.GetTextLang("DataInvalid", qdt.languageCode) + ": " + core.localization.GetTextLang("TwoFactorCode", qdt.languageCode) + "\r\nInvalid Two-Factor Code for Query '" + qdt.queryCode + "'. Please enter the correct Two-Factor Code after the &accesscode=XXXXXX part of the link";
                            return QueryDetailsStatus.TwoFactorCodeRequired;
                        }
                    }
                    // The chart type comes from the publish item unless the URL already set one.
                    if (!qdt.chartTypeSet)
                    {
                        qdt.chartType = qdt.publishItem.chart.chartType;
                    }
                }

                debugDetails += ",Security";

                // The publish item's user token is the default account. A token on the request is
                // used only when the item has none.
                username = qdt.publishItem.security.userToken;
                if (username.Length == 0 && qdt.security.userToken.Length > 0)
                {
                    username = qdt.security.userToken;
                }
                password = "";

                // Sign-on flags are cleared before the security pass, so only the outcome of that
                // pass is reported.
                qdt.security.userSignOnRequired = false;
                qdt.security.userSignOnInvalidSessionId = false;
                // For logon-required reports, a valid authorization header user is accepted
                // directly, validated with an empty password. Otherwise, except in list modes, an
                // existing session id is needed, and it is bound to the client's address and hash.
                if (qdt.publishItem.security.requiresLogon)
                {
                    if (qdt.security.headerAuthorization.Length > 0 && core.server.user.ValidateUser(qdt.security.headerAuthorization, ""))
                    {
                        username = qdt.security.headerAuthorization;
                        password = "";

                        // Header users without a session id reuse a session matched by the header,
                        // or get a new session item that takes the request language when one is
                        // given. The server session is keyed by the header value rather than by a
                        // session id.
                        if (qdt.security.userSessionId.Length == 0)
                        {
                            bool prevSessionFound = qdt.sessionList.Find("", qdt.security.headerAuthorization, "", qdt.security, qdt.languageCode);
                            if (!prevSessionFound)
                            {
                                String urlUser = qdt.publishItem.security.userToken;

                                qdt.security.userSignOnInvalidSessionId = false;
                                qdt.security.sessionItem = new SessionItem(qdt.security.headerAuthorization, qdt.security.headerAuthorization, qdt.security.addressIP, qdt.security.userClientHash);
                                qdt.security.sessionItem.userCode = urlUser;
                                qdt.security.sessionItem.userPassword = null;
                                if (!String.IsNullOrEmpty(qdt.languageCode))
                                {
                                    qdt.security.sessionItem.languageCode = qdt.languageCode;
                                    qdt.security.userLanguageCode = qdt.languageCode;
                                }
                                qdt.sessionList.Add(qdt.security.sessionItem);
                                qdt.security.userSessionId = qdt.security.sessionItem.id;
                                qdt.sessionList.CleanUp(qdt.security.userSessionId);
                            }
                            if (qdt.security.userDetails != null)
                            {
                            }
                            else if (core.server.user.SessionCreate(qdt.security.headerAuthorization, null, qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.secureAccess, App.AppID.WebApp, "", qdt.security.addressIP, qdt.security.headerAuthorization, out qdt.security.userDetails))
                            {
                                qdt.security.sessionItem.Transfer(qdt.security.userDetails);
                            }
                            else
                            {
                                // On failure the current session item is removed and Error is
                                // returned.
                                qdt.security.userSignOnRequired = true;
                                qdt.errorMessage = "Sorry but the User Account that published this Public Report '" + qdt.queryCode + "' is now invalid. Please edit the Published report with a valid user account";
                                qdt.sessionList.Remove(qdt.security.sessionItem);
                                return QueryDetailsStatus.Error;
                            }
                        }
                        else
                        {
                            // With a session id, a known id needs nothing more. An unknown id that
                            // ends in "Z" and is longer than 10 characters is recreated under the
                            // same id for the header user; if that SessionCreate fails, processing
                            // simply continues. Any other unknown id is reported as corrupt.
                            string _userIp = "", _userHash = "";

                            if (qdt.sessionList.Find(qdt.security.userSessionId, qdt.security.headerAuthorization, "", qdt.security, qdt.languageCode, out _userIp, out _userHash))
                            {
                            }
                            else if (qdt.security.userSessionId.EndsWith("Z") && qdt.security.userSessionId.Length > 10)
                            {
                                if (core.server.user.SessionCreate(qdt.security.headerAuthorization, "", qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.secureAccess, App.AppID.WebApp, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                                {
                                    qdt.security.userSignOnInvalidSessionId = false;
                                    qdt.security.sessionItem = new SessionItem(qdt.security.userDetails, qdt.security.headerAuthorization, qdt.security.addressIP, qdt.security.userClientHash);
                                    qdt.security.sessionItem.id = qdt.security.userSessionId;
                                    qdt.sessionList.Add(qdt.security.sessionItem);
                                }
                            }
                            else
                            {
                                qdt.errorMessage = "This User Session Id '" + qdt.security.userSessionId + "' on the URL is corrupt.  To fix this please delete this part &usid=" + qdt.security.userSessionId + " from the URL to gain access to query '" + qdt.queryCode + "'";
                                qdt.security.userSignOnRequired = true;
                                qdt.security.userSignOnInvalidSessionId = true;
                                return QueryDetailsStatus.Error;
                            }
                        }
                    }
                    else if (
                        qdt.qmode != RestQueryDetails.QMode.GetPublishList
                        && qdt.qmode != RestQueryDetails.QMode.GetEntryFormList
                        && qdt.qmode != RestQueryDetails.QMode.GetDashList
                        && qdt.qmode != RestQueryDetails.QMode.GetDashPageList
                    )
                    {
                        // List modes skip this branch. Everyone else must present a session id
                        // that the session list still knows. Find also returns the IP address and
                        // client hash recorded for that session.
                        string _userIp = "", _userHash = "";

                        if (qdt.security.userSessionId.Length == 0)
                        {
                            qdt.errorMessage = "You will need to sign in first to access Published Report: '" + qdt.queryCode + "'";
                            qdt.security.userSignOnRequired = true;
                            return QueryDetailsStatus.SignInRequired;
                        }

                        if (!qdt.sessionList.Find(qdt.security.userSessionId, qdt.security.headerAuthorization, "", qdt.security, qdt.languageCode, out _userIp, out _userHash))
                        {
                            qdt.errorMessage = core.localization.GetTextLang("UserSessionExpired", qdt.languageCode) + "\r\n" + core.localization.GetTextLang("Query", qdt.languageCode) + ": " + qdt.queryCode;
                            qdt.security.userSignOnRequired = true;
                            qdt.security.userSignOnInvalidSessionId = true;
                            return QueryDetailsStatus.SignInRequired;
                        }

                        // A recorded IP is compared with the current one. When they match, a
                        // differing client hash ends the session unless a headless token matches.
                        // When they differ, both addresses are compared again after mapping to
                        // IPv4.
                        if (_userIp != null && _userIp.Length > 0)
                        {
                            if (AdddressIpGet().Equals(_userIp, StringComparison.OrdinalIgnoreCase))
                            {
                                if (_userHash.Length > 0 && !_userHash.Equals(UserClientHashGet()))
                                {
                                    // In strict mode any hash difference fails, unless the
                                    // headless URL value equals HashHeadless for the current UTC
                                    // time or for one hour earlier.
                                    if (matchOnBothIpAddressAndHash)
                                    {
                                        if(qdt.baseURL.Contains("&headless=") && UrlParamValueGet("headless","").Equals(galrarix.Library.Data.HashHeadless(DateTime.UtcNow)))
                                        {
                                            // Go on
                                        }
                                        else if (qdt.baseURL.Contains("&headless=") && UrlParamValueGet("headless", "").Equals(galrarix.Library.Data.HashHeadless(DateTime.UtcNow.AddHours(-1))))
                                        {
                                            // Go on
                                        }
                                        else
                                        {
                                            qdt.errorMessage = core.localization.GetTextLang("UserSessionExpired", qdt.languageCode) + "\r\n" + UserClientHashGet() + "<>" + _userHash + "\r\n" + core.localization.GetTextLang("Query", qdt.languageCode) + ": " + qdt.queryCode;
                                            qdt.security.userSignOnRequired = true;
                                            qdt.security.userSignOnInvalidSessionId = true;
                                            return QueryDetailsStatus.SignInRequired;
                                        }
                                    }
                                    else
                                    {
                                        // In relaxed mode the current hash only has to start with
                                        // the part of the recorded hash before "[User:". Example:
                                        // a recorded "abc123[User:x]" accepts any current hash
                                        // beginning with "abc123". The headless tokens are
                                        // accepted as in strict mode.
                                        if (UserClientHashGet().StartsWith(_userHash.MidZ(0, _userHash.IndexOf("[User:"))))
                                        {
                                            // Go on
                                        }
                                        else if (qdt.baseURL.Contains("&headless=") && UrlParamValueGet("headless", "").Equals(galrarix.Library.Data.HashHeadless(DateTime.UtcNow)))
                                        {
                                            // Go on
                                        }
                                        else if (qdt.baseURL.Contains("&headless=") && UrlParamValueGet("headless", "").Equals(galrarix.Library.Data.HashHeadless(DateTime.UtcNow.AddHours(-1))))
                                        {
                                            // Go on
                                        }
                                        else
                                        {
                                            qdt.errorMessage = core.localization.GetTextLang("UserSessionExpired", qdt.languageCode) + "\r\n" + UserClientHashGet() + "<>" + _userHash + "\r\n" + core.localization.GetTextLang("Query", qdt.languageCode) + ": " + qdt.queryCode;
                                            qdt.security.userSignOnRequired = true;
                                            qdt.security.userSignOnInvalidSessionId = true;
                                            return QueryDetailsStatus.SignInRequired;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Both addresses are parsed and mapped to IPv4, so an
                                    // IPv4-mapped IPv6 address and its plain IPv4 form count as
                                    // the same. A real difference is allowed only for a
                                    // HeadlessChrome user agent that also carries a valid headless
                                    // token. A parse failure skips the check.
                                    string sxIP1 = IPAddress.Parse(_userIp).MapToIPv4().ToString();
                                    string sxIP2 = IPAddress.Parse(AdddressIpGet()).MapToIPv4().ToString();
                                    if (sxIP2.Length > 0 && sxIP1.Length > 0 && sxIP2.Equals(sxIP1, StringComparison.OrdinalIgnoreCase) == false)
                                    {
                                        string userAgent = System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.Headers.Get("User-Agent");
                                        bool headlessRequest = userAgent != null && userAgent.Contains("HeadlessChrome")
                                            && qdt.baseURL.Contains("&headless=")
                                            && (UrlParamValueGet("headless", "").Equals(galrarix.Library.Data.HashHeadless(DateTime.UtcNow))
                                                || UrlParamValueGet("headless", "").Equals(galrarix.Library.Data.HashHeadless(DateTime.UtcNow.AddHours(-1))));
                                        if(!headlessRequest)
                                        {
                                            qdt.errorMessage = core.localization.GetTextLang("UserSessionExpired", qdt.languageCode) + "\r\n" + AdddressIpGet() + "<>" + _userIp + "\r\n" + core.localization.GetTextLang("Query", qdt.languageCode) + ": " + qdt.queryCode;
                                            qdt.security.userSignOnRequired = true;
                                            qdt.security.userSignOnInvalidSessionId = true;
                                            return QueryDetailsStatus.SignInRequired;
                                        }
                                    }

                                }
                                catch
                                {

                                }
                            }
                        }

                        username = qdt.security.sessionItem.userCode;
                        password = qdt.security.sessionItem.userPassword;

                        if (!qdt.security.sessionItem.isSyncUser)
                        {
                            if (username.Contains("\\") && !username.StartsWith("\\") && !username.EndsWith("\\"))
                            {
                                password = null;
                            }
                            else if (galrarix.Library.Security.WindowsLooksLikeUserDomain(username) && galrarix.Library.Security.WindowsLooksLikeUserPlusGroups(qdt.security.sessionItem.userDescription) && password != null && password.Length == 0)
                            {
                                password = null;
                            }
                        }
                    }

                    try
                    {
                        // Admin-only items refuse non-admin sessions. An exception, for example
                        // when no session item is attached, is ignored and the check is passed
                        // over.
                        if (qdt.publishItem.security.adminOnly && !qdt.security.sessionItem.isAdmin)
                        {
                            qdt.errorMessage = core.localization.GetTextLang("UserAccessToAdminOnly", qdt.languageCode) + ": " + qdt.publishItem.codeUnique;
                            return QueryDetailsStatus.Error;
                        }
                    }
                    catch
                    {
                    }
                    // Restriction entries apply only to non-admins. A user passes in three cases:
                    // a UserGroup entry holds their group ID; any entry holds their user ID; or,
                    // for Windows group-meta accounts, a group or email listed in their
                    // description maps to a user whose ID or group ID is listed.
                    if (qdt.publishItem.security.restrictItems.Count > 0 && !qdt.security.sessionItem.isAdmin)
                    {
                        bLogMissingPermissionsOnQueryItem = true;
                        bool bFoundRestriction = false;
                        foreach (galrarix.Query.Publish.SecurityRestrictItem res in qdt.publishItem.security.restrictItems)
                        {
                            // Concatenating with "" turns the ID into text for the string
                            // comparison.
                            if (res.category == Query.Publish.SecurityRestrictItem.Category.UserGroup && res.ID.Equals("" + qdt.security.sessionItem.userGroupID))
                            {
                                bFoundRestriction = true;
                                break;
                            }
                        }
                        if (!bFoundRestriction)
                        {
                            foreach (galrarix.Query.Publish.SecurityRestrictItem res in qdt.publishItem.security.restrictItems)
                            {
                                if (res.ID.Equals("" + qdt.security.sessionItem.userID))
                                {
                                    bFoundRestriction = true;
                                    break;
                                }
                            }
                        }
                        if (!bFoundRestriction && galrarix.Library.Security.WindowsLooksLikeUserDomain(qdt.security.sessionItem.userCode) && galrarix.Library.Security.IsJalranexUserWindowsGroupMeta(qdt.security.sessionItem.userCode, qdt.security.sessionItem.userDescription))
                        {
                            string[] gList = qdt.security.sessionItem.userDescription.Split('+');
                            bool reloadFirstInstance = false;
                            if (core.server.user.items.Count == 0)
                            {
                                core.server.user.Load();
                                reloadFirstInstance = true;
                            }
                            // Up to two passes are made. The second reloads the user list and
                            // retries, but only when the first pass did not itself load the list
                            // and the list's lastModified differs from the stored user-settings
                            // timestamp. When that setting is missing, Find returns its default,
                            // the current time, and that is compared instead.
                            for (int loopDo = 1; loopDo <= 2; loopDo++)
                            {
                                if (loopDo == 2)
                                {
                                    if (reloadFirstInstance || core.server.user.lastModified == core.server.settings.Find("System.Settings.LastModified.User", DateTime.UtcNow))
                                    {
                                        // User Settings not changed since last User List load
                                        break;
                                    }
                                    core.server.user.Load();
                                }
                                for (int i = 1; i < gList.Length; i++)
                                {
                                    String groupCodeOrEmail = gList[i];
                                    if (groupCodeOrEmail.Contains("\\") || groupCodeOrEmail.Contains("@"))
                                    {
                                        galrarix.Server.User.Item useri;
                                        if (core.server.user.FindCode(groupCodeOrEmail, out useri))
                                        {
                                            foreach (galrarix.Query.Publish.SecurityRestrictItem res in qdt.publishItem.security.restrictItems)
                                            {
                                                if (res.ID.Equals(useri.ID) || res.ID.Equals(useri.groupID))
                                                {
                                                    bFoundRestriction = true;
                                                    break;
                                                }
                                            }
                                            if (bFoundRestriction)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (bFoundRestriction) break;
                            }
                        }

                        // No match only records the denial. Whether it blocks is decided together
                        // with the security-role result further down.
                        if (!bFoundRestriction)
                        {
                            bDenyAccess = true;
                        }
                    }
                }

                // System (_SLSYS) queries and the built-in list pages need main-index permissions.
                // A denial message comes back through the out parameter.
                if (qdt.queryCode.StartsWith("_SLSYS", StringComparison.OrdinalIgnoreCase))
                {
                    string bmid;
                    if (WebChannelMainIndexPermissionsDenied(core, qdt, out bmid))
                    {
                        qdt.errorMessage = bmid;
                        return QueryDetailsStatus.Error;
                    }
                }
                else if (qdt.queryCode.ToLower().Contains("list") && galrarix.Library.Strings.MatchFoundInList(qdt.queryCode, true, "publishlist", "dashlist", "dashpagelist", "_dashPageList", "entrylist"))
                {
                    // The lower-case "list" test is a quick filter before the query code is
                    // matched against the listed names with MatchFoundInList.
                    string listPermissionMissingError = "";

                    if (WebChannelMainIndexPermissionsDenied(core, qdt, out listPermissionMissingError))
                    {
                        qdt.errorMessage = listPermissionMissingError;
                        return QueryDetailsStatus.Error;
                    }
                }

                // Expiry is checked for every request that reaches this point, against UTC now.
                // The message shows both the UTC and the local time.
                if (!qdt.publishItem.security.neverExpires && qdt.publishItem.security.expiresOn.CompareTo(DateTime.UtcNow) < 0)
                {
                    qdt.errorMessage = "The Published Report '" + qdt.queryCode + "' has expired.  \n\nExpired at UTC: " + qdt.publishItem.security.expiresOn.ToString() + " Local: " + qdt.publishItem.security.expiresOn.ToLocalTime().ToString() + "";
                    return QueryDetailsStatus.Error;
                }
                debugDetails += ",User";
                // A public report with no session and no attached user runs under its "UT="
                // publish token. If no session for that token is listed yet, one is added and a
                // server session is created with the token as its id. A failed SessionCreate
                // leaves userDetails null for the fallback below.
                if (qdt.security.userDetails == null &&
                    !qdt.publishItem.security.requiresLogon &&
                    qdt.security.userSessionId.Length == 0 &&
                    username.StartsWith("UT=") &&
                    !qdt.sessionList.Find("", qdt.security.headerAuthorization, username, qdt.security, qdt.languageCode))
                {
                    qdt.security.userSignOnInvalidSessionId = false;
                    qdt.security.sessionItem = new SessionItem(username, qdt.security.headerAuthorization, qdt.security.addressIP, qdt.security.userClientHash);
                    qdt.security.sessionItem.userCode = username;
                    qdt.security.sessionItem.userPassword = null;
                    qdt.sessionList.Add(qdt.security.sessionItem);
                    qdt.security.userSessionId = qdt.security.sessionItem.id;
                    qdt.sessionList.CleanUp(qdt.security.userSessionId);
                    if (core.server.user.SessionCreate(username, null, qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.secureAccess, App.AppID.WebApp, "", qdt.security.addressIP, username, out qdt.security.userDetails))
                    {
                        qdt.security.sessionItem.Transfer(qdt.security.userDetails);
                    }
                }

                debugDetails += ",Valid";
                // Otherwise an existing session for the id, header or "UT=" token is looked up, so
                // Find can attach its details. The return value is not used.
                if (qdt.security.userDetails == null)
                {
                    if (qdt.security.userSessionId.Length > 0 || qdt.security.headerAuthorization.Length > 0)
                    {
                        string urlUser = "";
                        if(username.StartsWith("UT=")){
                            urlUser = username;
                        }
                        qdt.sessionList.Find(qdt.security.userSessionId, qdt.security.headerAuthorization, urlUser, qdt.security, qdt.languageCode);
                    }
                }

                // List modes stop here. A webSecurityLevel of -1 or below returns Ok at once, and
                // an unfinished sign-on returns SignInRequired. Everyone else gets a fixed
                // System/Company detail query with one output, which is validated below.
                if
                    (
                        qdt.qmode == RestQueryDetails.QMode.GetPublishList
                        || qdt.qmode == RestQueryDetails.QMode.GetEntryFormList
                        || qdt.qmode == RestQueryDetails.QMode.GetDashList
                        || qdt.qmode == RestQueryDetails.QMode.GetDashPageList
                    )
                {
                    if (App.webSecurityLevel <= -1)
                    {
                        return QueryDetailsStatus.Ok;
                    }

                    if (qdt.security == null || qdt.security.userSignOnRequired || qdt.security.userSignOnInvalidSessionId)
                    {
                        return QueryDetailsStatus.SignInRequired;
                    }

                    qdt.publishItem.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "Company");
                    qdt.publishItem.queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Phone"));
                }

                // Dashboard pages end here with Ok, so they get no security-role check, query
                // validation or title resolution.
                if (bIsDashboardLoader)
                {
                    return QueryDetailsStatus.Ok;
                }

                // process2 carries the validation passes below, and its resolver is reused for
                // expression filters.
                Query.Process process2 = new Query.Process(core);

                #region Security/Access Logic

                // Each request tidies the session list and the server sessions, passing the
                // current ids. If that throws, both are tidied again with empty ids.
                try
                {
                    qdt.sessionList.CleanUp(qdt.security.userSessionId);
                    if (qdt.security.userDetails != null)
                    {
                        core.server.user.SessionCleanUp(qdt.security.userDetails.userSessionID);
                    }
                    else
                    {
                        core.server.user.SessionCleanUp(Guid.Empty);
                    }
                }
                catch
                {
                    qdt.sessionList.CleanUp(null);
                    core.server.user.SessionCleanUp(Guid.Empty);
                }

                // Last chance for a session. The secure-access timeout is used when a session id
                // exists. Otherwise the public timeout is used, with the id taken from the "UT="
                // token or the authorization header.
                if (qdt.security.userDetails == null)
                {
                    debugDetails += ",Session";
                    int timeout = _sessionTimeOutMinutes.secureAccess;
                    string usid = qdt.security.userSessionId;
                    if (usid.Length == 0)
                    {
                        timeout = _sessionTimeOutMinutes.publicAccess;
                        if (username.StartsWith("UT="))
                        {
                            usid = username;
                        }
                        else
                        {
                            usid = qdt.security.headerAuthorization;
                        }
                    }

                    // Windows group-meta accounts with a null password sign in using the session
                    // item's description, the user-plus-groups list, as the user name.
                    if (galrarix.Library.Security.WindowsLooksLikeUserDomain(username) && password == null && qdt.security.sessionItem != null && galrarix.Library.Security.IsJalranexUserWindowsGroupMeta(qdt.security.sessionItem.userCode, qdt.security.sessionItem.userDescription))
                    {
                        username = qdt.security.sessionItem.userDescription;
                    }
                    if (!core.server.user.SessionCreate(username, password, qdt.languageCode, qdt.security.cultureCode, timeout, App.AppID.WebApp, "", qdt.security.addressIP, usid, out qdt.security.userDetails))
                    {
                        qdt.security.userSignOnRequired = true;
                        qdt.security.userSignOnInvalidSessionId = true;
                        // If that fails, logon-required reports ask for sign-in. For public
                        // reports opened by a "UT=" token outside drill-through, the stored
                        // publish item is reloaded, given a fresh token and saved with
                        // Publish.Update, so later requests carry the new token.
                        if (qdt.publishItem.security.requiresLogon)
                        {
                            qdt.errorMessage = "The User Name or Password you have Signed In with is invalid.  Please Sign In again to gain access to query '" + qdt.queryCode + "'";
                            return QueryDetailsStatus.SignInRequired;
                        }
                        else
                        {
                            qdt.errorMessage = "The User Name with which this Query '" + qdt.queryCode + "' was published is now invalid. Please edit the details in Publisher";
                            if ((username.StartsWith("UT=")) && (qdt.drillId.Length==0))
                            {
                                string tempError = "";
                                if (!galrarix.Query.Library.Publish.Find(core, qdt.group, qdt.code, out qdt.publishItem, out tempError))
                                {
                                    qdt.errorMessage = qdt.errorMessage + "\r\n" + tempError;
                                    return QueryDetailsStatus.Error;
                                }

                                galrarix.Server.User.Item item;
                                if (core.server.user.GetFullDetails(qdt.publishItem.security.userName, out item))
                                {
                                    String ss = qdt.publishItem.security.userName;
                                    // Group-meta publish accounts get a token built from their
                                    // description; all others get one built from the publish user
                                    // name.
                                    if (galrarix.Library.Security.IsJalranexUserWindowsGroupMeta(item.code, item.description))
                                    {
                                        qdt.publishItem.security.userToken = galrarix.Server.User.List.UserTokenCreate(item.description, "", "!!!", 14398560);
                                    }
                                    else
                                    {
                                        qdt.publishItem.security.userToken = galrarix.Server.User.List.UserTokenCreate(qdt.publishItem.security.userName, "", "!!!", 14398560);
                                    }
                                    if (!galrarix.Query.Library.Publish.Update(core, qdt.publishItem, out tempError))
                                    {
                                        qdt.errorMessage = qdt.errorMessage + "\r\n" + tempError;
                                        return QueryDetailsStatus.InvalidQuery;
                                    }
                                }
                                else
                                {
                                    // When the publishing user no longer exists, the item is
                                    // switched to the guest account and saved, and a session is
                                    // tried again with the new token. Without a guest account,
                                    // InvalidQuery is returned.
                                    if (core.server.user.GetFullDetails("guest", out item))
                                    {
                                        qdt.publishItem.security.userName = "guest";
                                        qdt.publishItem.security.userToken = galrarix.Server.User.List.UserTokenCreate(qdt.publishItem.security.userName, "", "!!!", 14398560);
                                        if (!galrarix.Query.Library.Publish.Update(core, qdt.publishItem, out tempError))
                                        {
                                            qdt.errorMessage = qdt.errorMessage + "\r\n" + tempError;
                                            return QueryDetailsStatus.InvalidQuery;
                                        }
                                        username = qdt.publishItem.security.userToken;
                                        if (!core.server.user.SessionCreate(username, password, qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.secureAccess, App.AppID.WebApp, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                                        {
                                            return QueryDetailsStatus.InvalidQuery;
                                        }
                                    }
                                    else
                                    {
                                        return QueryDetailsStatus.InvalidQuery;
                                    }
                                }
                            }
                        }
                    }
                }


                #endregion
                #region Set Language
                // The signed-in user's language is used unless a language override was already
                // given.
                if (qdt.overrideLanguage.Length == 0 && qdt.security != null && qdt.security.userDetails != null)
                {
                    qdt.overrideLanguage = qdt.security.userDetails.languageCode;
                }
                #endregion
                #region PublisherAccessControl Part 1

                // Security-role setup runs once per session item. When roles are active and some
                // role covers System Publisher code paths, each enabled, valid Publisher role is
                // sorted by code path into allow lists (the role lists this user or their group)
                // or deny lists (it does not).
                if (qdt.security != null && qdt.security.sessionItem != null && !qdt.security.sessionItem.securityRolesPublisherSetupDone)
                {
                    try
                    {
                        if (galrarix.Query.Library.SecurityRole._cache.active)
                        {
                            galrarix.Query.Library.SecurityRole.LoadCheck(core);
                            if (galrarix.Query.Library.SecurityRole._cache.matchProductList.Contains("[System]") && galrarix.Query.Library.SecurityRole._cache.matchCodePathList.Contains("[System,Publisher,"))
                            {
                                galrarix.Server.UserSession.Item usi;
                                if (core.server.userSession.FindID(qdt.security.userDetails.userSessionID, out usi))
                                {
                                    // The done flag is set before the lists are built. An
                                    // exception while building them is therefore swallowed and not
                                    // retried for this session.
                                    qdt.security.sessionItem.securityRolesPublisherSetupDone = true;

                                    // Lists are built only for sessions that
                                    // UserSessionRequiresSecurity selects.
                                    if (galrarix.Query.Library.SecurityRole.UserSessionRequiresSecurity(core, usi))
                                    {
                                        try
                                        {
                                            // User and group codes are wrapped as "; code;" and
                                            // the display lists as "; list;", so only whole
                                            // entries match. Example: "north; south" becomes ";
                                            // north; south;", which contains "; south;" but not ";
                                            // sou;".
                                            string _setupCheckDelUser = "; " + usi.user.code + ";";
                                            string _setupCheckDelGroup = "; " + usi.user.group.code + ";";

                                            System.Text.StringBuilder unique = new System.Text.StringBuilder(1000);
                                            System.Text.StringBuilder group = new System.Text.StringBuilder(1000);
                                            System.Text.StringBuilder code = new System.Text.StringBuilder(1000);

                                            System.Text.StringBuilder uniqueDeny = new System.Text.StringBuilder(1000);
                                            System.Text.StringBuilder groupDeny = new System.Text.StringBuilder(1000);
                                            System.Text.StringBuilder codeDeny = new System.Text.StringBuilder(1000);

                                            for (int i = 0; i < galrarix.Query.Library.SecurityRole._cache.list.items.Count; i++)
                                            {
                                                if (galrarix.Query.Library.SecurityRole._cache.list.items[i].enabled && galrarix.Query.Library.SecurityRole._cache.list.items[i].codePaths.Contains("[System,Publisher,") && galrarix.Query.Library.SecurityRole._cache.list.items[i].isValid)
                                                {
                                                    galrarix.Query.SecurityRole.Item _itemSecRole = galrarix.Query.Library.SecurityRole._cache.list.items[i];

                                                    // {_SysProp:...} tokens in a role's code paths and
                                                    // mapping are resolved in place before the role is
                                                    // used.
                                                    if (_itemSecRole.codePaths.Contains("{_SysProp:"))
                                                    {
                                                        galrarix.Query.Library.SecurityRole.SysPropResolve(core, ref _itemSecRole.codePaths);
                                                    }

                                                    if (_itemSecRole.mapping.Contains("{_SysProp:"))
                                                    {
                                                        galrarix.Query.Library.SecurityRole.SysPropResolve(core, ref _itemSecRole.mapping);
                                                    }

                                                    if ((_itemSecRole.security.userDisplayList.Length > 0 && ("; " + _itemSecRole.security.userDisplayList + ";").Contains(_setupCheckDelUser)) ||
                                                        (_itemSecRole.security.groupDisplayList.Length > 0 && ("; " + _itemSecRole.security.groupDisplayList + ";").Contains(_setupCheckDelGroup)))
                                                    {
                                                        // A role adds its mapping to exactly one list,
                                                        // checked in the order UniqueCode, GroupCode,
                                                        // ReportCode.
                                                        if (_itemSecRole.codePaths.Contains("[System,Publisher,UniqueCode]"))
                                                        {
                                                            unique.Append("," + _itemSecRole.mapping);
                                                        }
                                                        else if (_itemSecRole.codePaths.Contains("[System,Publisher,GroupCode]"))
                                                        {
                                                            group.Append("," + _itemSecRole.mapping);
                                                        }
                                                        else if (_itemSecRole.codePaths.Contains("[System,Publisher,ReportCode]"))
                                                        {
                                                            code.Append("," + _itemSecRole.mapping);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (_itemSecRole.codePaths.Contains("[System,Publisher,UniqueCode]"))
                                                        {
                                                            uniqueDeny.Append("," + _itemSecRole.mapping);
                                                        }
                                                        else if (_itemSecRole.codePaths.Contains("[System,Publisher,GroupCode]"))
                                                        {
                                                            groupDeny.Append("," + _itemSecRole.mapping);
                                                        }
                                                        else if (_itemSecRole.codePaths.Contains("[System,Publisher,ReportCode]"))
                                                        {
                                                            codeDeny.Append("," + _itemSecRole.mapping);
                                                        }
                                                    }
                                                }
                                            }

                                            // Lists are normalized. Line breaks become commas,
                                            // "<null>," entries are removed, the text is wrapped
                                            // in commas, doubled commas are collapsed, spaces are
                                            // removed and everything is lower-cased. Example:
                                            // ",Sales\r\nHR" becomes ",sales,hr,". A list left as
                                            // just "," is emptied.
                                            if (unique.Length > 0 || group.Length > 0 || code.Length > 0)
                                            {
                                                if (unique.Length > 0)
                                                {
                                                    qdt.security.sessionItem.securityRolesUniqueList = ("," + unique.Replace("\r", ",").Replace("\n", ",").Replace("<null>,", "").ToString() + ",").Replace(",,", ",").Replace(" ", "").ToLower();
                                                    if (qdt.security.sessionItem.securityRolesUniqueList.Trim().Equals(","))
                                                    {
                                                        qdt.security.sessionItem.securityRolesUniqueList = "";
                                                    }
                                                }
                                                else
                                                {
                                                    qdt.security.sessionItem.securityRolesUniqueList = "";
                                                }
                                                if (code.Length > 0)
                                                {
                                                    qdt.security.sessionItem.securityRolesCodeList = ("," + code.Replace("\r", ",").Replace("\n", ",").Replace("<null>,", "").ToString() + ",").Replace(",,", ",").Replace(" ", "").ToLower();
                                                    if (qdt.security.sessionItem.securityRolesCodeList.Trim().Equals(","))
                                                    {
                                                        qdt.security.sessionItem.securityRolesCodeList = "";
                                                    }
                                                }
                                                else
                                                {
                                                    qdt.security.sessionItem.securityRolesCodeList = "";
                                                }
                                                if (group.Length > 0)
                                                {
                                                    qdt.security.sessionItem.securityRolesGroupList = ("," + group.Replace("\r", ",").Replace("\n", ",").Replace("<null>,", "").ToString() + ",").Replace(",,", ",").Replace(" ", "").ToLower();
                                                    if (qdt.security.sessionItem.securityRolesGroupList.Trim().Equals(","))
                                                    {
                                                        qdt.security.sessionItem.securityRolesGroupList = "";
                                                    }
                                                }
                                                else
                                                {
                                                    qdt.security.sessionItem.securityRolesGroupList = "";
                                                }

                                                // Role filtering is switched on when any allow list
                                                // is non-empty.
                                                qdt.security.sessionItem.securityRolesPublisherActive = (qdt.security.sessionItem.securityRolesUniqueList.Length > 0 || qdt.security.sessionItem.securityRolesCodeList.Length > 0 || qdt.security.sessionItem.securityRolesGroupList.Length > 0);
                                            }

                                            // Deny lists are only built when no allow list
                                            // applies. They then decide whether filtering is
                                            // active, and the X flag marks deny mode for part 2.
                                            if (!qdt.security.sessionItem.securityRolesPublisherActive)
                                            {
                                                if (uniqueDeny.Length > 0 || groupDeny.Length > 0 || codeDeny.Length > 0)
                                                {
                                                    if (uniqueDeny.Length > 0)
                                                    {
                                                        qdt.security.sessionItem.securityRolesUniqueListX = ("," + uniqueDeny.Replace("\r", ",").Replace("\n", ",").Replace("<null>,", "").ToString() + ",").Replace(",,", ",").Replace(" ", "").ToLower();
                                                        if (qdt.security.sessionItem.securityRolesUniqueListX.Trim().Equals(","))
                                                        {
                                                            qdt.security.sessionItem.securityRolesUniqueListX = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        qdt.security.sessionItem.securityRolesUniqueListX = "";
                                                    }
                                                    if (codeDeny.Length > 0)
                                                    {
                                                        qdt.security.sessionItem.securityRolesCodeListX = ("," + codeDeny.Replace("\r", ",").Replace("\n", ",").Replace("<null>,", "").ToString() + ",").Replace(",,", ",").Replace(" ", "").ToLower();
                                                        if (qdt.security.sessionItem.securityRolesCodeListX.Trim().Equals(","))
                                                        {
                                                            qdt.security.sessionItem.securityRolesCodeListX = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        qdt.security.sessionItem.securityRolesCodeListX = "";
                                                    }
                                                    if (groupDeny.Length > 0)
                                                    {
                                                        qdt.security.sessionItem.securityRolesGroupListX = ("," + groupDeny.Replace("\r", ",").Replace("\n", ",").Replace("<null>,", "").ToString() + ",").Replace(",,", ",").Replace(" ", "").ToLower();
                                                        if (qdt.security.sessionItem.securityRolesGroupListX.Trim().Equals(","))
                                                        {
                                                            qdt.security.sessionItem.securityRolesGroupListX = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        qdt.security.sessionItem.securityRolesGroupListX = "";
                                                    }
                                                    qdt.security.sessionItem.securityRolesPublisherActiveX = (qdt.security.sessionItem.securityRolesUniqueListX.Length > 0 || qdt.security.sessionItem.securityRolesCodeListX.Length > 0 || qdt.security.sessionItem.securityRolesGroupListX.Length > 0);
                                                    qdt.security.sessionItem.securityRolesPublisherActive = qdt.security.sessionItem.securityRolesPublisherActiveX;
                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Sessions with no Publisher roles are marked done, so the role
                                // cache is not consulted again for them.
                                qdt.security.sessionItem.securityRolesPublisherSetupDone = true;

                            }
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {
                    // A session item already set up is simply marked done again.
                    if (qdt.security != null && qdt.security.sessionItem != null)
                    {
                        qdt.security.sessionItem.securityRolesPublisherSetupDone = true;
                    }
                }

                #endregion
                #region PublisherAccessControl Part 2

                // Part 2 applies the role lists to every report except _SLSYS system queries. In
                // allow mode, a non-empty list that does not allow the group, code or unique code
                // denies access. In deny mode, a list that matches denies it. The first hit, in
                // that order, decides.
                if (!qdt.queryCode.StartsWith("_SLSYS") && qdt.security != null && qdt.security.sessionItem != null && qdt.security.sessionItem.securityRolesPublisherActive)
                {
                    bSecRoleApplicationActive = true;
                    SessionItem si = qdt.security.sessionItem;
                    // A placeholder publish item keeps codeUnique readable when none was loaded.
                    if (qdt.publishItem == null)
                    {
                        qdt.publishItem = new galrarix.Query.Publish.Item(galrarix.Query.Publish.Category.None, qdt.group, qdt.code, "", "");
                    }
                    if (!qdt.security.sessionItem.securityRolesPublisherActiveX)
                    {
                        if (si.securityRolesGroupList.Length > 0 && !si.SecurityRolesAllow(si.securityRolesGroupList, qdt.group))
                        {
                            bDenySecurityRole = true;
                        }
                        else if (si.securityRolesCodeList.Length > 0 && !si.SecurityRolesAllow(si.securityRolesCodeList, qdt.code))
                        {
                            bDenySecurityRole = true;
                        }
                        else if (si.securityRolesUniqueList.Length > 0 && !si.SecurityRolesAllow(si.securityRolesUniqueList, qdt.publishItem.codeUnique))
                        {
                            bDenySecurityRole = true;
                        }
                    }
                    else
                    {
                        if (si.securityRolesGroupListX.Length > 0 && si.SecurityRolesAllow(si.securityRolesGroupListX, qdt.group))
                        {
                            bDenySecurityRole = true;
                        }
                        else if (si.securityRolesCodeListX.Length > 0 && si.SecurityRolesAllow(si.securityRolesCodeListX, qdt.code))
                        {
                            bDenySecurityRole = true;
                        }
                        else if (si.securityRolesUniqueListX.Length > 0 && si.SecurityRolesAllow(si.securityRolesUniqueListX, qdt.publishItem.codeUnique))
                        {
                            bDenySecurityRole = true;
                        }
                    }
                }

                // Denials are waived for long embedded "_Q" codes of more than 50 characters.
                // Otherwise both denials together block. A role denial alone blocks only when no
                // restriction list was evaluated, and a restriction denial alone blocks only when
                // role lists are not in force. Example: a user who fails the restriction list but
                // is allowed by an active role passes.
                if (bDenyAccess || bDenySecurityRole)
                {
                    if (!qdt.queryCode.StartsWith("_Q") || qdt.queryCode.Length <= 50)
                    {
                        if ((bDenyAccess && bDenySecurityRole))
                        {
                            qdt.errorMessage = core.localization.GetTextLang("SecurityAccessDeniedToReport", qdt.languageCode, qdt.queryCode) + "\r\n" + core.localization.GetTextLang("UserAccount", qdt.languageCode) + ": " + username;
                            return QueryDetailsStatus.Error;
                        }
                        else if (bDenySecurityRole && !bLogMissingPermissionsOnQueryItem)
                        {
                            qdt.errorMessage = core.localization.GetTextLang("SecurityRoleDeniedAccessToReport", qdt.languageCode, qdt.queryCode) + "\r\n" + core.localization.GetTextLang("UserAccount", qdt.languageCode) + ": " + username;
                            return QueryDetailsStatus.Error;
                        }
                        else if (bDenyAccess && !bSecRoleApplicationActive)
                        {
                            qdt.errorMessage = core.localization.GetTextLang("SecurityAccessDeniedToReport", qdt.languageCode, qdt.queryCode) + "\r\n" + core.localization.GetTextLang("UserAccount", qdt.languageCode) + ": " + username;
                            return QueryDetailsStatus.Error;
                        }
                    }
                }
                #endregion

                try
                {
                    // Outputs are given unique names where needed; errors are ignored.
                    galrarix.Query.Library.Output.UniqueNamesAutoCreate(qdt.publishItem.queryItem, false);
                }
                catch
                {
                }

                // Main validation runs at level All, or at Lookup for lookup requests, and fills
                // dynamic outputs without detail text.
                Query.ValidateOptions setting = new Query.ValidateOptions();

                setting.level = Query.ValidLevel.All;
                setting.setDynamicOutputs = true;
                setting.details = Query.ValidDetails.None;

                if (qdt.qmode == RestQueryDetails.QMode.Lookup)
                {
                    setting.level = Query.ValidLevel.Lookup;
                }

                // exportDataForValidation is an unvalidated clone whose filters are copied back
                // after validation. Placeholders and expressions survive this way, while the
                // details produced by validation are kept.
                galrarix.Query.Command.Item exportDataForValidation = qdt.publishItem.queryItem.Clone();
                // The first pass always runs in edit query mode; the caller's editQueryMode only
                // applies to the second pass. Errors are suppressed when a lookup code is present.
                process2.editQueryMode = true;
                process2._suppressAllErrorLogic = (qdt.lookupCode.Length > 0);
                debugDetails += ",Validate";

                bool bWebQueryBuilder = false;
                // For Query Builder previews, sub-queries are resolved into the builder query,
                // errors are suppressed, filter defaults are used where values are invalid, and
                // the second validation is skipped.
                if (qdt.queryCode.StartsWith("_QB_"))
                {
                    setting.editQueryMode = true;
                    galrarix.WebApp.QueryBuilder.Main item = null;
                    if (galrarix.Query.Library.WebQueryBuilder.CacheGet(qdt.code.MidZ("_QB_".Length, qdt.code.Length).ValGuid(), out item, null))
                    {
                        if (item.mode.isSubQuery)
                        {
                            item.SubQueryResolve();
                            qdt.publishItem.queryItem = item.query;

                            process2._suppressAllErrorLogic = true;
                            setting.useFilterDefaultsIfInvalid = true;
                            bWebQueryBuilder = true;
                        }

                        // prowlimit sets a top-rows limit of that size and turns off top-percent.
                        // The exception is a query that already uses top-percent with a limit of
                        // exactly 20000, which is left unchanged. Example: prowlimit=500 gives top
                        // 500, while 0 leaves the query alone.
                        int fromParamPreviewQueryRowLimit = galrarix.Library.Data.ValInt(UrlParamValueGet("prowlimit", qdt.postCollection, "0", true));
                        if (fromParamPreviewQueryRowLimit > 0)
                        {

                            if (!qdt.publishItem.queryItem.filter.topPercent || fromParamPreviewQueryRowLimit != 20000)
                            {
                                qdt.publishItem.queryItem.filter.topPercent = false;
                                qdt.publishItem.queryItem.filter.top = fromParamPreviewQueryRowLimit;
                            }
                        }
                    }
                }
                // Failed validation is ignored for Query Builder codes. Internal errors show their
                // own message, and other errors are prefixed with the query code.
                if (!process2.Validate(qdt.security.userDetails.userSessionID, qdt.publishItem.queryItem, setting) && !qdt.queryCode.StartsWith("_QB_"))
                {
                    if (qdt.publishItem.queryItem.status.category == galrarix.Query.Status.Category.ErrorInternal)
                    {
                        qdt.errorMessage = qdt.publishItem.queryItem.status.message;
                    }
                    else
                    {
                        qdt.errorMessage = core.localization.GetTextLang("Query", qdt.languageCode) + ": " + qdt.queryCode + "  " + core.localization.GetTextLang("Error", qdt.languageCode) + ": " + qdt.publishItem.queryItem.status.message;
                    }

                    return QueryDetailsStatus.InvalidQuery;
                }
                else
                {

                    try
                    {
                        // Each validated filter is replaced by a Clone(false) of its
                        // pre-validation version, then given back the details object that
                        // validation produced, so values return to their unresolved form. A count
                        // mismatch throws and silently ends the copy.
                        for (int i = 0; i < exportDataForValidation.filter.items.Count; i++)
                        {
                            object d = qdt.publishItem.queryItem.filter.items[i].details;
                            qdt.publishItem.queryItem.filter.items[i] = exportDataForValidation.filter.items[i].Clone(false);
                            qdt.publishItem.queryItem.filter.items[i].details = d;
                        }
                    }
                    catch
                    {
                    }

                    // tableColAttr carries column attribute overrides, which UrlAttrSet applies to
                    // the outputs.
                    string urlformatvalue = UrlParamValueGet("tableColAttr", qdt.postCollection, "", true);
                    if (urlformatvalue.Length > 0)
                    {
                        galrarix.Query.Library.Output.UrlAttrSet(qdt.publishItem.queryItem.output, urlformatvalue);
                    }

                    // Records whether any output's field has a visible suppress condition. If so,
                    // the row suppression pass runs before the second validation.
                    bool namesConditionFound = false;
                    // Apply hidden columns from URL
                    try
                    {
                        // hideOutputs and showOutputs are lower-cased, spaces become "+", and each
                        // list is wrapped in "+", so every entry matches whole. An output matches
                        // by code path with or without slashes, by name, or by caption, where
                        // spaces in the caption can also appear as "+". Example: "/Region Sales
                        // Total" matches code path /Region and caption "Sales Total".
                        string hideOutputsParam = UrlParamValueGet("hideOutputs", qdt.postCollection, "", true);
                        if (hideOutputsParam.Length > 0)
                        {
                            hideOutputsParam = ("+" + hideOutputsParam.ToLower().Replace(" ", "+") + "+");
                        }
                        string showOutputsParam = UrlParamValueGet("showOutputs", qdt.postCollection, "", true);
                        if (showOutputsParam.Length > 0)
                        {
                            showOutputsParam = ("+" + showOutputsParam.ToLower().Replace(" ", "+") + "+");
                        }
                        string formatOutputsParam = UrlParamValueGet("formatOutputs", qdt.postCollection, "", true);
                        if (formatOutputsParam.Length > 0)
                        {
                            // formatOutputs is not lower-cased here; the comparisons below
                            // lower-case it. Entries have the form name{settings}.
                            formatOutputsParam = ("+" + formatOutputsParam.Replace(" ", "+").Replace(" {", "{") + "+");
                        }
                        foreach (galrarix.Query.Command.OutputItem output in qdt.publishItem.queryItem.output.items)
                        {
                            if (hideOutputsParam.Length > 0)
                            {
                                if (
                                    (output.codePath.Length > 0 && hideOutputsParam.Contains("+" + output.codePath.ToLower() + "+"))
                                    || (output.codePath.Length > 0 && hideOutputsParam.Contains("+" + output.codePath.ToLower().Replace("/", "") + "+"))
                                    || (output.name.Length > 0 && hideOutputsParam.Contains("+" + output.name.ToLower() + "+"))
                                    || (output.attributes.caption.Length > 0 && hideOutputsParam.Contains("+" + output.attributes.caption.ToLower() + "+"))
                                    || (output.attributes.caption.Length > 0 && hideOutputsParam.Contains("+" + output.attributes.caption.ToLower().Replace(" ", "+") + "+"))
                                    )
                                {
                                    // Hiding marks the column obscured instead of dropping it.
                                    // "obscured=1" is appended to the format, after a "|"
                                    // separator when the format is non-empty, and hidden is
                                    // cleared.
                                    if (output.attributes.format.Length > 0)
                                    {
                                        output.attributes.format = output.attributes.format + "|";
                                    }
                                    output.attributes.format = output.attributes.format + "obscured=1";
                                    output.hidden = false;
                                }
                            }
                            if (showOutputsParam.Length > 0)
                            {
                                if (
                                    (output.codePath.Length > 0 && showOutputsParam.Contains("+" + output.codePath.ToLower() + "+"))
                                    || (output.codePath.Length > 0 && showOutputsParam.Contains("+" + output.codePath.ToLower().Replace("/", "") + "+"))
                                    || (output.name.Length > 0 && showOutputsParam.Contains("+" + output.name.ToLower() + "+"))
                                    || (output.attributes.caption.Length > 0 && showOutputsParam.Contains("+" + output.attributes.caption.ToLower() + "+"))
                                    || (output.attributes.caption.Length > 0 && showOutputsParam.Contains("+" + output.attributes.caption.ToLower().Replace(" ", "+") + "+"))
                                    )
                                {
                                    // Showing unhides the output and strips any obscured=1 marker.
                                    // Because this runs after hiding, show wins when both name the
                                    // same column.
                                    output.hidden = false;
                                    if (output.IsObscured())
                                    {
                                        output.attributes.format = output.attributes.format.Replace("|obscured=1", "").Replace("obscured=1", "");
                                    }
                                }
                            }

                            if (!namesConditionFound
                            && output.details != null
                            && output.details is galrarix.Query.Editor.ItemDetails)
                            {
                                galrarix.Query.Editor.ItemDetails _det = output.details as galrarix.Query.Editor.ItemDetails;
                                if (_det.field != null
                                    && !string.IsNullOrEmpty(_det.field.behaviour.suppressCondition)
                                    && _det.field.visible)
                                {
                                    namesConditionFound = true;
                                }
                            }

                            // formatOutputs can match by code path, or by "name{", "caption{", or
                            // the caption with spaces removed or turned into "+". The settings are
                            // then read from the first block found for the name or caption.
                            if (formatOutputsParam.Length > 0)
                            {
                                if (
                                    (output.codePath.Length > 0 && formatOutputsParam.Contains("+" + output.codePath.ToLower() + "+"))
                                    || (output.codePath.Length > 0 && formatOutputsParam.Contains("+" + output.codePath.ToLower().Replace("/", "") + "+"))
                                    || (output.name.Length > 0 && formatOutputsParam.ToLower().Contains("+" + output.name.ToLower() + "{"))
                                    || (output.attributes.caption.Length > 0 && formatOutputsParam.ToLower().Contains("+" + output.attributes.caption.ToLower() + "{"))
                                    || (output.attributes.caption.Length > 0 && formatOutputsParam.ToLower().Contains("+" + output.attributes.caption.ToLower().Replace(" ", "") + "{"))
                                    || (output.attributes.caption.Length > 0 && formatOutputsParam.ToLower().Contains("+" + output.attributes.caption.ToLower().Replace(" ", "+") + "{"))
                                    )
                                {
                                    string x = "";
                                    string formatValues;
                                    
                                    // The block position is searched by name, then by caption,
                                    // then by caption with "+", then by caption without spaces. Up
                                    // to 10000 characters from that position are scanned for the
                                    // braces.
                                    int pos = formatOutputsParam.ToLower().IndexOf("+" + output.name.ToLower() + "{");
                                    if(pos < 0) {
                                        pos = formatOutputsParam.ToLower().IndexOf("+" + output.attributes.caption.ToLower() + "{");
                                        if (pos < 0)
                                        {
                                            pos = formatOutputsParam.ToLower().IndexOf("+" + output.attributes.caption.ToLower().Replace(" ", "+") + "{");
                                            if (pos < 0)
                                            {
                                                pos = formatOutputsParam.ToLower().IndexOf("+" + output.attributes.caption.ToLower().Replace(" ", "") + "{");
                                            }
                                        }
                                    }                                  
                                    if(pos >= 0){
                                        string _formatSquiggle = formatOutputsParam.MidZ(pos, 10000);
                                        if (galrarix.Library.Strings.FindBlock("{", "}", ref _formatSquiggle, out formatValues, out x))
                                        {
                                            // Inside the braces "+" means a space and ":" means
                                            // "=", and bracketed escape words put back literal
                                            // characters. Example: "width:120" becomes
                                            // "width=120".
                                            x = x.Replace("+", " ");
                                            x = x.Replace(":", "=").Replace("[_colon]", ":").Replace("[_semicolon]", ":").Replace("[_space]", " ").Replace("[_equal]", "=").Replace("[_pipe]", "|").Replace("[_plus]", "+");
                                            // An existing width setting is replaced in place.
                                            // Example: format "width=80|bold=1" with "width=120"
                                            // becomes "width=120|bold=1|", and without a width
                                            // setting "align=right" becomes
                                            // "align=right|width=120". The new setting is appended
                                            // only when the format does not already contain it
                                            // followed by "|".
                                            if (output.attributes.format.Length > 0)
                                            {
                                                output.attributes.format += "|";
                                                string beforex; string restx;
                                                if (x.StartsWith("width=") && output.attributes.format.Contains("width=") && galrarix.Library.Strings.FindBlock("width=", "|", ref output.attributes.format, out beforex, out restx))
                                                {
                                                    output.attributes.format = output.attributes.format.Replace(beforex, x + "|");
                                                }
                                            }
                                            if (!output.attributes.format.Contains(x + "|"))
                                            {
                                                output.attributes.format = output.attributes.format + x;
                                            }
                                        }
                                    }
                                }
                            }
                            // A {_System.Rest.URL} token in a caption becomes the service's root
                            // URL.
                            if (output.attributes.caption.Contains("{_System.Rest.URL}"))
                            {
                                output.attributes.caption = output.attributes.caption.Replace("{_System.Rest.URL}", UrlRootGet());
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Align UNION outputs based on position
                    try
                    {
                        // Union member queries get the same restore by position as the main
                        // filters. A missing member query is skipped, and an error in one member
                        // only stops that member.
                        if (exportDataForValidation.union != null && exportDataForValidation.union.Active())
                        {
                            for (int i = 0; i < exportDataForValidation.union.items.Count; i++)
                            {
                                try
                                {
                                    galrarix.Query.Command.Item exportUnionQuery = exportDataForValidation.union.items[i].queryItem;
                                    if (exportUnionQuery == null)
                                    {
                                        continue;
                                    }
                                    galrarix.Query.Command.Item publishUnionQuery = qdt.publishItem.queryItem.union.items[i].queryItem;
                                    for (int x = 0; x < exportUnionQuery.filter.items.Count; x++)
                                    {
                                        object d = publishUnionQuery.filter.items[x].details;
                                        publishUnionQuery.filter.items[x] = exportUnionQuery.filter.items[x].Clone(false);
                                        publishUnionQuery.filter.items[x].details = d;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    // For drill-through, the URL can widen the first filter. When the filter's
                    // code path has no "/" and flt<codePath> starts with the current first value
                    // plus "," or "|", the clone's first filter becomes an In filter with every
                    // listed value. Example: current value "A" and fltRegion=A,B,C give In A, B,
                    // C. The clone is copied back in the restore pass below.
                    if (qdt.drillId.Length > 0)
                    {
                        debugDetails += ",drillId";
                        try
                        {
                            if (qdt.publishItem.queryItem.filter.items.Count >= 1)
                            {
                                galrarix.Query.Command.FilterItem v = qdt.publishItem.queryItem.filter.items[0];
                                galrarix.Query.Command.FilterItem v2 = exportDataForValidation.filter.items[0];
                                if (!v.codePath.Contains("/") && !v2.codePath.Contains("/"))
                                {
                                    if (qdt.baseURL.Contains("flt" + v.codePath + "="))
                                    {
                                        string fevalue = UrlParamValueGet("flt" + v.codePath, "");
                                        if (fevalue.StartsWith(v.items[0].value + ","))
                                        {
                                            v2.items.Clear();
                                            foreach (string val in fevalue.Split(','))
                                            {
                                                galrarix.Query.Command.FilterValue fv = new galrarix.Query.Command.FilterValue(val);
                                                fv.unresolvedValue = val;
                                                v2.items.Add(fv);
                                            }
                                            v2.op = galrarix.Query.Command.FilterOperator.In;
                                        }
                                        else if (fevalue.StartsWith(v.items[0].value + "|"))
                                        {
                                            v2.items.Clear();
                                            foreach (string val in fevalue.Split('|'))
                                            {
                                                galrarix.Query.Command.FilterValue fv = new galrarix.Query.Command.FilterValue(val);
                                                fv.unresolvedValue = val;
                                                v2.items.Add(fv);
                                            }
                                            v2.op = galrarix.Query.Command.FilterOperator.In;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        debugDetails += ",Set";
                        // Without a drill id, the URL filter values are applied now, after the
                        // first validation has filled the filter details.
                        if (!QueryDetailsFiltersSetGet(core, qdt, null))
                        {
                            return QueryDetailsStatus.Error;
                        }
                    }

                    // The second pass uses the caller's editQueryMode and again suppresses errors
                    // when a lookup code is present.
                    process2.editQueryMode = editQueryMode;
                    process2._suppressAllErrorLogic = (qdt.lookupCode.Length > 0);

                    debugDetails += ",Valid";
                    // Row suppression runs only for non-lookup requests whose product has an
                    // active super field. Each visible output that is not yet obscured and has a
                    // visible suppress condition is obscured when ParseCondition returns true for
                    // that condition. A condition that throws leaves the output unchanged.
                    if (namesConditionFound && qdt.lookupCode.Length == 0)
                    {
                        try
                        {
                            galrarix.Library.Resolver resolve = new galrarix.Library.Resolver(qdt.publishItem.queryItem);
                            if (core.product.FindCode(qdt.publishItem.queryItem.productCode, out resolve._productItem))
                            {
                                if (resolve._productItem.superField != null && resolve._productItem.superField.active)
                                {
                                    if (resolve._productItem.table.FindCode(qdt.publishItem.queryItem.tableCode, out resolve._tableItem))
                                    {
                                        foreach (galrarix.Query.Command.OutputItem output in qdt.publishItem.queryItem.output.items)
                                        {
                                            if (!output.hidden && !output.IsObscured()
                                            && output.details != null
                                            && output.details is galrarix.Query.Editor.ItemDetails)
                                            {
                                                galrarix.Query.Editor.ItemDetails _det = output.details as galrarix.Query.Editor.ItemDetails;
                                                if (_det.field != null
                                                    && !string.IsNullOrEmpty(_det.field.behaviour.suppressCondition)
                                                    && _det.field.visible)
                                                {
                                                    // Now check if the condition for this row suppression
                                                    try
                                                    {
                                                        if (resolve.ParseCondition(_det.field.behaviour.suppressCondition))
                                                        {
                                                            if (output.attributes.format.Length > 0)
                                                            {
                                                                output.attributes.format = output.attributes.format + "|";
                                                            }
                                                            output.attributes.format = output.attributes.format + "obscured=1";
                                                            output.hidden = false;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // The second, full validation runs for everything except Query Builder
                    // sub-query previews. A failure returns InvalidQuery.
                    if (!bWebQueryBuilder)
                    {
                        if (!process2.Validate(qdt.security.userDetails.userSessionID, qdt.publishItem.queryItem, setting))
                        {
                            if (qdt.publishItem.queryItem.status.category == galrarix.Query.Status.Category.ErrorInternal)
                            {
                                qdt.errorMessage = qdt.publishItem.queryItem.status.message;
                            }
                            else
                            {
                                qdt.errorMessage = "Query '" + qdt.queryCode + "' Error: " + qdt.publishItem.queryItem.status.message;
                            }

                            return QueryDetailsStatus.InvalidQuery;
                        }

                        // Set back the filters which exist for default/restricted user
                        try
                        {
                            // Restore pass. For each filter, either the validated value stays
                            // (filterCheckPassed is set, or a continue skips the restore) or the
                            // pre-validation clone is copied back with the validated details.
                            bool filterCheckPassed = false;

                            if (qdt.publishItem.layout.enable && qdt.publishItem.layout.items.Count > 0)
                            {
                            }

                            for (int i = 0; i < exportDataForValidation.filter.items.Count; i++)
                            {
                                filterCheckPassed = false;
                                try
                                {
                                    // Lookup system filters always keep their validated value.
                                    if (exportDataForValidation.filter.items[i].codePath.StartsWith("/__sysFldLookup"))
                                    {
                                        continue;
                                    }
                                    else if (exportDataForValidation.filter.items[i].attributes.Active() && exportDataForValidation.filter.items[i].attributes.behaviour == galrarix.Query.Command.FilterBehaviour.None)
                                    {
                                        // Active filters without a behaviour that use a sub-query
                                        // unrelated to lookups keep their validated value, unless
                                        // the sub-query's filters contain {@ placeholders.
                                        if (exportDataForValidation.filter.items[i].attributes.Active() && exportDataForValidation.filter.items[i].attributes.SubQueryActive() && !exportDataForValidation.filter.items[i].attributes.SubQueryIsForLookup() && !exportDataForValidation.filter.items[i].attributes.SubQueryIsRestrictsLookupValues())
                                        {
                                            // Only if Query uses @ no local placeholders
                                            if (!exportDataForValidation.filter.items[i].attributes.subQuery.queryItem.filter.ToString().Contains("{@"))
                                            {
                                                continue;
                                            }

                                            galrarix.Query.Command.FilterItem filter = exportDataForValidation.filter.items[i];
                                            if (filter.attributes.behaviour == galrarix.Query.Command.FilterBehaviour.None)
                                            {
                                                try
                                                {
                                                    // Such a filter keeps its validated value only when
                                                    // two things hold: it references an earlier
                                                    // prompting filter (the "{@name}" of a filter that
                                                    // has a behaviour), and a later prompting filter
                                                    // references it in turn. Otherwise the clone is
                                                    // restored.
                                                    bool _lFoundParentInComplexPathPlaceHolder = false;
                                                    string _x = filter.ToString();
                                                    for (int i2 = 0; i2 < i; i2++)
                                                    {
                                                        galrarix.Query.Command.FilterItem ff = exportDataForValidation.filter.items[i2];
                                                        if (ff.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.None && _x.Contains("{@" + ff.name + "}"))
                                                        {
                                                            _lFoundParentInComplexPathPlaceHolder = true;
                                                            break;
                                                        }
                                                    }
                                                    if (_lFoundParentInComplexPathPlaceHolder)
                                                    {
                                                        for (int i3 = i + 1; i3 < exportDataForValidation.filter.items.Count; i3++)
                                                        {
                                                            galrarix.Query.Command.FilterItem ff
                                                            = exportDataForValidation.filter.items[i3];
                                                            string _y = ff.ToString();
                                                            if (ff.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.None && _y.Contains("{@" + filter.name + "}"))
                                                            {
                                                                filterCheckPassed = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Other active filters without a behaviour are
                                            // restored. Before that, each value of four or more
                                            // characters that is an _Expression(...) or holds a {=
                                            // or {_ token is encrypted in the clone with
                                            // EncryptPrivate_xTDesP, so the restored filter
                                            // carries those expressions in encrypted form.
                                            for (int fi = 0; fi < exportDataForValidation.filter.items[i].items.Count; fi++)
                                            {
                                                string value = exportDataForValidation.filter.items[i].items[fi].value;
                                                if (value == null) { continue; }
                                                if (value.Length < 4) { continue; }
                                                if (value.StartsWith("_Expression("))
                                                {
                                                    exportDataForValidation.filter.items[i].items[fi].value = galrarix.Library.Data.EncryptPrivate_xTDesP(value);
                                                }
                                                else if (value.Contains("{") && value.Contains("}"))
                                                {
                                                    if (value.Contains("{=") || value.Contains("{_"))
                                                    {
                                                        exportDataForValidation.filter.items[i].items[fi].value = galrarix.Library.Data.EncryptPrivate_xTDesP(value);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (qdt.drillId == null || qdt.drillId.Length <= 0)
                                    {
                                        // Filters with a behaviour, and inactive ones, are judged
                                        // only outside drill-through; during drill-through they
                                        // are always restored. A qualifying sub-query filter keeps
                                        // its validated value when its sub-query has no {@
                                        // placeholders.
                                        if (exportDataForValidation.filter.items[i].attributes.Active() && exportDataForValidation.filter.items[i].attributes.SubQueryActive() && !exportDataForValidation.filter.items[i].attributes.SubQueryIsForLookup() && !exportDataForValidation.filter.items[i].attributes.SubQueryIsRestrictsLookupValues())
                                        {
                                            // Only if Query uses @ no local placeholders
                                            if (!exportDataForValidation.filter.items[i].attributes.subQuery.queryItem.filter.ToString().Contains("{@"))
                                            {
                                                filterCheckPassed = true;
                                            }
                                        }
                                        else if (exportDataForValidation.filter.items[i].name.Length > 0)
                                        {
                                            // Named filters keep their validated value in two
                                            // cases: an _Expression(...) or {@...} value belongs
                                            // to a filter that has a behaviour, or a {= or {_
                                            // value is resolved by process2's resolver, in which
                                            // case the resolved text is written as both value and
                                            // unresolved value. Values of two characters or fewer
                                            // are ignored.
                                            try
                                            {
                                                for (int fi = 0; fi < qdt.publishItem.queryItem.filter.items[i].items.Count; fi++)
                                                {
                                                    string value = exportDataForValidation.filter.items[i].items[fi].value;
                                                    String resolvedValue = qdt.publishItem.queryItem.filter.items[i].items[fi].value;
                                                    if (value != null && value.Length > 2)
                                                    {
                                                        if (value.StartsWith("_Expression("))
                                                        {
                                                            if (qdt.publishItem.queryItem.filter.items[i].attributes.behaviour != galrarix.Query.Command.FilterBehaviour.None)
                                                            {
                                                                filterCheckPassed = true;
                                                            }
                                                        }
                                                        else if (value.Contains("{@") && value.Contains("}"))
                                                        {
                                                            if (qdt.publishItem.queryItem.filter.items[i].attributes.behaviour != galrarix.Query.Command.FilterBehaviour.None)
                                                            {
                                                                filterCheckPassed = true;
                                                            }
                                                        }
                                                        else if (value.Contains("}"))
                                                        {
                                                            if (value.Contains("{=") || value.Contains("{_"))
                                                            {
                                                                try
                                                                {
                                                                    if (resolvedValue.Contains("{"))
                                                                    {
                                                                        process2._resolver.Parse(ref resolvedValue);
                                                                        qdt.publishItem.queryItem.filter.items[i].items[fi].value = resolvedValue;
                                                                        qdt.publishItem.queryItem.filter.items[i].items[fi].unresolvedValue = resolvedValue;
                                                                        filterCheckPassed = true;
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                if (!filterCheckPassed)
                                {
                                    object d = qdt.publishItem.queryItem.filter.items[i].details;
                                    qdt.publishItem.queryItem.filter.items[i] = exportDataForValidation.filter.items[i].Clone(false);
                                    qdt.publishItem.queryItem.filter.items[i].details = d;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Embedded and write-back queries take their title from the table description
                    // held in the editor details.
                    if (qdt.isEmbeddedUrlQuery || qdt.isWriteBackQuery)
                    {
                        if (qdt.publishItem.queryItem.details as galrarix.Query.Editor.MainDetails != null)
                        {
                            galrarix.Query.Editor.MainDetails d = qdt.publishItem.queryItem.details as galrarix.Query.Editor.MainDetails;
                            qdt.publishItem.title = d.table.description;
                        }
                    }
                    // The report title falls back to the page title when nothing set it.
                    if (qdt.publishItem.titleReport.Length == 0)
                    {
                        qdt.publishItem.titleReport = qdt.publishItem.title;
                    }

                    // Without a drill id, filter values are applied once more, after the restore
                    // pass. Lookup requests then adjust the filter chosen by lookupFilterIndex,
                    // where -1 and -2 mean the lookup code matched no filter, or no output-based
                    // filter.
                    if (qdt.drillId.Length == 0)
                    {
                        debugDetails += ",Drill3";
                        if (!QueryDetailsFiltersSetGet(core, qdt, null))
                        {
                            return QueryDetailsStatus.Error;
                        }

                        if (qdt.qmode == RestQueryDetails.QMode.Lookup)
                        {
                            if (qdt.lookupFilterIndex == -1)
                            {
                                qdt.errorMessage = "Invalid URL lookupcode param filter key '" + qdt.lookupCode + "' was not found!";
                                return QueryDetailsStatus.InvalidQuery;
                            }
                            if (qdt.lookupFilterIndex == -2)
                            {
                                qdt.errorMessage = "Invalid URL lookupcode param filter key '" + qdt.lookupCode + "' based on outputs was not found!";
                                return QueryDetailsStatus.InvalidQuery;
                            }
                            galrarix.Query.Command.FilterItem lookupFilterItem = qdt.publishItem.queryItem.filter.items[qdt.lookupFilterIndex];
                            // An empty lookup value that was explicitly on the URL selects all
                            // rows, and an absent lookupvalue leaves the filter unchanged. The
                            // first value is set to <ALL> only if it exists.
                            if (qdt.lookupValue.Length == 0)
                            {
                                if (qdt.baseURL.Contains("&lookupvalue="))
                                {
                                    lookupFilterItem.op = galrarix.Query.Command.FilterOperator.All;
                                    try
                                    {
                                        lookupFilterItem.items[0].value = "<ALL>";
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            else
                            {
                                // A lookup value becomes an Equal filter with that single value.
                                // With lookupWild it becomes IsLike instead, wrapped in % unless
                                // it already holds % or _. Example: "ann" becomes "%ann%", while
                                // "an_" stays as it is.
                                lookupFilterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                if (galrarix.Query.Library.Filter.SingleValuesOnly(lookupFilterItem, qdt.publishItem.queryItem.mode))
                                {
                                    galrarix.Query.Editor.ItemDetails _det = lookupFilterItem.details as galrarix.Query.Editor.ItemDetails;
                                    if (_det != null && _det.field != null)
                                    {
                                        galrarix.Schema.Field.FilterRestrictions _fr = _det.field.behaviour.filter.restrict;
                                        if (_fr == galrarix.Schema.Field.FilterRestrictions.None || _fr == galrarix.Schema.Field.FilterRestrictions.None)
                                        {
                                            lookupFilterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                        }
                                    }
                                }

                                lookupFilterItem.items.Clear();
                                if (galrarix.Library.Data.IsYes(UrlParamValueGet("lookupWild", qdt.postCollection, "")))
                                {
                                    lookupFilterItem.op = galrarix.Query.Command.FilterOperator.IsLike;
                                    if (!qdt.lookupValue.Contains("%") && !qdt.lookupValue.Contains("_"))
                                    {
                                        qdt.lookupValue = "%" + qdt.lookupValue + "%";
                                    }
                                    lookupFilterItem.items.Add(new galrarix.Query.Command.FilterValue(qdt.lookupValue));
                                    // Options are created when inactive. The LikeLookupMode hint
                                    // is removed before it is appended, so it appears only once.
                                    if (!qdt.publishItem.queryItem.OptionsActive())
                                    {
                                        qdt.publishItem.queryItem.options = new galrarix.Query.Command.Options();
                                    }
                                    qdt.publishItem.queryItem.options.hints = qdt.publishItem.queryItem.options.hints.Replace("<LikeLookupMode/>", "") + "<LikeLookupMode/>";
                                }
                                else
                                {
                                    lookupFilterItem.items.Add(new galrarix.Query.Command.FilterValue(qdt.lookupValue));
                                }

                            }
                        }
                    }
                    else
                    {
                        // Drill-through layout. A request that is itself a split child (splitDr=1)
                        // applies its URL filters to the drill query. Otherwise, a drill item with
                        // a split filter turns the page into a dashboard with one report per split
                        // value.
                        if (qdt.publishItem.queryItem != null && drillThroughDrillItem != null && drillThroughItem != null)
                        {
                            // Needs to reset each time or it wont travel back from drill thru to parent
                            qdt.publishItem.layout.splitOnFilterName = "";
                            if (qdt.baseURL.Contains("&splitDr=1"))
                            {
                                QueryDetailsFiltersSetGet(core, qdt, drillThroughItem);                                
                            }
                            else if (drillThroughDrillItem.SplitOnFilterNameGet().Length > 0)
                            {
                                // The layout is replaced by a fresh dashboard layout, discarding
                                // any stored layout items.
                                qdt.publishItem.layout = new galrarix.Query.Publish.Layout();
                                qdt.publishItem.layout.style = galrarix.Query.Publish.Layout.Style.Dashboard;
                                qdt.publishItem.layout.enable = true;
                                string _specialLogic = "";
                                if (qdt.publishItem.layout.splitBasedOnLookup)
                                {
                                    _specialLogic += "<BasedOnLookup>";
                                }

                                try
                                {
                                    // Parent output tags are refreshed from outfN. Here the count
                                    // includes every output, hidden ones too, and a missing
                                    // parameter, marked by the sentinel "<!>", leaves the tag
                                    // unchanged.
                                    for (int i = 0; i < parentItem.output.items.Count; i++)
                                    {
                                        string outputTag = UrlParamValueGet("outf" + (i + 1).ToString(), qdt.postCollection, "<!>");
                                        if (!outputTag.Equals("<!>"))
                                        {
                                            parentItem.output.items[i].tag = galrarix.Library.Strings.UrlDecode(outputTag);
                                        }
                                    }
                                }
                                catch
                                {

                                }

                                // Parent item holds the other perspective stereo filters
                                galrarix.Query.Split.List splitList = galrarix.Query.Split.Process.GetList(core, qdt.security.userDetails.userSessionID, parentItem, drillThroughDrillItem, qdt.publishItem.title, _specialLogic);
                                // An error from building the split list stops processing with
                                // InvalidQuery.
                                if (splitList.errorMessage.Length > 0)
                                {
                                    qdt.errorMessage = "Invalid Split Query. Please check query is valid\r\n" + splitList.errorMessage;
                                    return QueryDetailsStatus.InvalidQuery;
                                }
                                // Each split value gets a layout item whose source is the current
                                // URL with these changes: the split filter's flt<name>,
                                // flt<name>_2 and splitDr<name> parameters are removed, both sides
                                // of the filter are set to the URL-encoded value, and splitDr=1 is
                                // added so the child request applies filters instead of splitting
                                // again. Example: split filter Region with value North adds
                                // &fltRegion=North&fltRegion_2=North&splitDr=1.
                                foreach (galrarix.Query.Split.Item splitItem in splitList.items)
                                {
                                    galrarix.Query.Publish.LayoutItem layoutItem = new galrarix.Query.Publish.LayoutItem(galrarix.Query.Publish.LayoutItem.SourceType.Report, galrarix.Query.Publish.LayoutItem.ReportType.Default, "");
                                    layoutItem.title = splitItem.header;
                                    string src = qdt.baseURL;
                                    src = UrlParamRemove(src, "flt" + drillThroughDrillItem.SplitOnFilterNameGet());
                                    src = UrlParamRemove(src, "flt" + drillThroughDrillItem.SplitOnFilterNameGet() + "_2");
                                    src = UrlParamRemove(src, "splitDr" + drillThroughDrillItem.SplitOnFilterNameGet());
                                    src += "&flt" + drillThroughDrillItem.SplitOnFilterNameGet() + "=" + (splitItem.value.UrlEncode());
                                    src += "&flt" + drillThroughDrillItem.SplitOnFilterNameGet() + "_2=" + (splitItem.value.UrlEncode());
                                    layoutItem.source = src + "&splitDr=1";
                                    layoutItem.sourceType = galrarix.Query.Publish.LayoutItem.SourceType.Other;
                                    qdt.publishItem.layout.items.Add(layoutItem);
                                }

                            }

                            try
                            {
                                // The report title is recomputed as in the drill-through step, now
                                // against the validated drill query and the parentItem clone, with
                                // outf numbering over visible outputs only.
                                string titl = galrarix.Query.Library.Filter.DrillThroughResolve(drillThroughDrillItem.title, qdt.publishItem.queryItem, drillThroughDrillItem, "", false, false);
                                if (drillThroughDrillItem.titleReport.Trim().Length > 0)
                                {
                                    string rt = drillThroughDrillItem.titleReport;
                                    if (rt.Contains("{%"))
                                    {
                                        int _outFldIdx = 0;
                                        foreach (galrarix.Query.Command.OutputItem outp in parentItem.output.items)
                                        {
                                            if (!outp.hidden)
                                            {
                                                _outFldIdx++;
                                                string _value = UrlParamValueGet("outf" + _outFldIdx, qdt.postCollection, "");
                                                if (outp.name.Length > 0)
                                                {
                                                    _value = galrarix.Query.Library.Filter.NamedOutputResolverDrillThroughGroomValue(outp, _value);
                                                    rt = rt.Replace("{%" + outp.name + "}", _value);
                                                    qdt.publishItem.title = qdt.publishItem.title.Replace("{%" + outp.name + "}", _value);
                                                }
                                            }
                                        }
                                    }
                                    if (drillThroughDrillItem.queryItem != null)
                                    {
                                        rt = galrarix.Query.Library.Filter.DrillThroughResolve(rt, qdt.publishItem.queryItem, drillThroughDrillItem, "", false);
                                    }
                                    if (parentItem != null)
                                    {
                                        rt = galrarix.Query.Library.Filter.DrillThroughResolve(rt, parentItem, drillThroughDrillItem, "", false);
                                    }
                                    if (rt.Trim().Length > 0)
                                    {
                                        titl = rt;
                                    }
                                }
                                qdt.publishItem.titleReport = titl;
                            }
                            catch
                            {
                            }

                        }
                    }

                    // When validateQuery is set, every path below returns. Lookup requests resolve
                    // titles and validate the lookup, which fills lookupQueryItem. The lookup
                    // query's error message is preferred when it has one, unless the main query
                    // reports an internal error.
                    if (validateQuery)
                    {
                        if (qdt.qmode == RestQueryDetails.QMode.Lookup)
                        {
                            TitlesResolve(core, qdt);
                            galrarix.Query.Lookup lkp = new galrarix.Query.Lookup(core);
                            lkp._lookupUrl = qdt.baseURL;
                            if (!lkp.Validate(qdt.security.userDetails.userSessionID, qdt.publishItem.queryItem, qdt.lookupFilterIndex, out qdt.lookupQueryItem))
                            {
                                if (qdt.publishItem.queryItem.status != null && qdt.publishItem.queryItem.status.category == galrarix.Query.Status.Category.ErrorInternal)
                                {
                                    qdt.errorMessage = qdt.publishItem.queryItem.status.message;
                                }
                                else
                                {
                                    if (qdt.lookupQueryItem != null && qdt.lookupQueryItem.status.category != galrarix.Query.Status.Category.OK && !string.IsNullOrEmpty(qdt.lookupQueryItem.status.message))
                                    {
                                        qdt.errorMessage = "Query '" + qdt.queryCode + "' Lookup Error: " + qdt.lookupQueryItem.status.message;
                                    }
                                    else
                                    {
                                        qdt.errorMessage = "Query '" + qdt.queryCode + "' Lookup Error: " + qdt.publishItem.queryItem.status.message;
                                    }
                                }

                                return QueryDetailsStatus.InvalidQuery;
                            }

                            return QueryDetailsStatus.Ok;
                        }
                        // Otherwise the query is validated once more at Resolve level before Ok
                        // can be returned.
                        if (!process2.Validate(qdt.security.userDetails.userSessionID, qdt.publishItem.queryItem, Query.ValidLevel.Resolve, Query.ValidDetails.None))
                        {
                            if (qdt.publishItem.queryItem.status != null && qdt.publishItem.queryItem.status.category == galrarix.Query.Status.Category.ErrorInternal)
                            {
                                qdt.errorMessage = qdt.publishItem.queryItem.status.message;
                            }
                            else
                            {
                                qdt.errorMessage = "Query '" + qdt.queryCode + "' Error: " + qdt.publishItem.queryItem.status.message;
                            }
                            return QueryDetailsStatus.InvalidQuery;
                        }

                        // Tables that allow write-back get an entry-form edit link when their
                        // outputs expose an identity field or unique fields.
                        if (qdt.publishItem.queryItem != null && qdt.publishItem.queryItem.details as galrarix.Query.Command.Objects.MainDetails != null)
                        {
                            galrarix.Query.Command.Objects.MainDetails det = qdt.publishItem.queryItem.details as galrarix.Query.Command.Objects.MainDetails;
                            if (det.product != null && det.table != null && det.table.behaviour.allowWriteBack)
                            {
                                string identityToken = "";
                                string keyToken = "";
                                int keyCount = 0;
                                int keyTableCountC = 0;
                                int outCountC = 0;
                                // keyTableCountC counts the table's visible unique, non-identity
                                // fields. A key-based link is dropped when the number of unique
                                // output fields found differs from this count.
                                foreach (galrarix.Schema.Field.Item fiL in det.table.field.items)
                                {
                                    if (fiL.category == galrarix.Schema.Field.Category.Field && fiL.attributes.isUnique && !fiL.sql.isIdentity && fiL.visible)
                                    {
                                        keyTableCountC++;
                                    }
                                }
                                foreach (galrarix.Query.Command.OutputItem oi in qdt.publishItem.queryItem.output.items)
                                {
                                    if (!oi.hidden)
                                    {
                                        // Visible outputs are numbered from 1, and the token
                                        // "{%_fN}" names output N. The number is taken before
                                        // outputs whose function is None are passed over. Example:
                                        // the third visible output gives "{%_f3}".
                                        outCountC++;
                                        string tokenF = "f" + outCountC;
                                        galrarix.Query.Command.OutputFunction of = oi.function;
                                        if (of == galrarix.Query.Command.OutputFunction.None || of == galrarix.Query.Command.OutputFunction.None || of == galrarix.Query.Command.OutputFunction.None)
                                        {
                                            continue;
                                        }
                                        if (oi.details != null)
                                        {
                                            galrarix.Query.Command.Objects.ItemDetails de = oi.details as galrarix.Query.Command.Objects.ItemDetails;
                                            if (de != null && de.field != null)
                                            {
                                                if (de.field.category == galrarix.Schema.Field.Category.Field)
                                                {
                                                    // The first identity field gives the editid token.
                                                    // Unique fields are joined with "|" for editkey, for
                                                    // example "{%_f1}|{%_f3}".
                                                    if (de.field.sql.isIdentity)
                                                    {
                                                        if (identityToken.Length == 0)
                                                        {
                                                            identityToken = "{%_" + tokenF + "}";
                                                        }
                                                    }
                                                    else if (de.field.sql.isUnique)
                                                    {
                                                        if (keyToken.Length > 0) { keyToken += "|"; }
                                                        keyToken += ("{%_" + tokenF + "}");
                                                        keyCount++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (identityToken.Length > 0 || keyToken.Length > 0)
                                {
                                    // The link is built with RedirectBaseURL from the current URL.
                                    // It adds EntryForm, the product code, the super code (the
                                    // first filter's first value, when the product has an active
                                    // super field), the table code, editid or editkey, and the
                                    // session id when there is one. Identity wins over keys.
                                    qdt.entryFormEditURL = RedirectBaseURL(qdt.baseURL, "EntryForm", "", true);
                                    qdt.entryFormEditURL = RedirectBaseURL(qdt.entryFormEditURL, "", "productcode=" + galrarix.Library.Strings.UrlEncode(qdt.publishItem.queryItem.productCode), false);
                                    if (det.product.superField.active)
                                    {
                                        if (qdt.publishItem.queryItem.filter.items.Count >= 1 && qdt.publishItem.queryItem.filter.items[0].items.Count >= 1)
                                        {
                                            qdt.entryFormEditURL = RedirectBaseURL(qdt.entryFormEditURL, "", "supercode=" + galrarix.Library.Strings.UrlEncode(qdt.publishItem.queryItem.filter.items[0].items[0].value), false);
                                        }
                                    }
                                    qdt.entryFormEditURL = RedirectBaseURL(qdt.entryFormEditURL, "", "tablecode=" + galrarix.Library.Strings.UrlEncode(qdt.publishItem.queryItem.tableCode), false);

                                    string keyGuid = "";
                                    if (identityToken.Length > 0)
                                    {
                                        keyGuid = "editid=" + identityToken;
                                    }
                                    else
                                    {
                                        keyGuid = "editkey=" + keyToken;
                                    }
                                    qdt.entryFormEditURL = RedirectBaseURL(qdt.entryFormEditURL, "", keyGuid, false);

                                    if (qdt.security.userSessionId.Length > 0)
                                    {
                                        qdt.entryFormEditURL = RedirectBaseURL(qdt.entryFormEditURL, "", "usid=" + galrarix.Library.Strings.UrlEncode(qdt.security.userSessionId), false);
                                    }
                                    // The window code is the product code plus the table code,
                                    // groomed for invalid characters, with hyphens removed.
                                    qdt.entryFormWinCode = (qdt.publishItem.queryItem.productCode + qdt.publishItem.queryItem.tableCode).CodeGroomForInvalidChars().Replace("-", "");
                                    if (identityToken.Length == 0 && keyToken.Length > 0 && keyTableCountC != keyCount)
                                    {
                                        qdt.entryFormEditURL = "";
                                        qdt.entryFormWinCode = "";
                                    }
                                }
                            }
                        }

                        // Titles are resolved, the report view is recorded when the item keeps
                        // stats, and Ok is returned.
                        TitlesResolve(core, qdt);
                        if (qdt.publishItem.stats && qdt.security.userDetails != null)
                        {
                            core.server.user.SessionReportStatus(qdt.security.userDetails.userSessionID, qdt.queryCode);
                        }
                        return QueryDetailsStatus.Ok;
                    }
                    // Used to resolve filtrers relating to request client parameters which is needed in webReport Render
                    if (bIncIpInQrySession)
                    {
                        // Reached only when validateQuery is false. Publish parameters holding
                        // braces are now resolved with ReportTitleSpecialTags and injected into
                        // the request like the earlier ones.
                        try
                        {
                            System.Collections.Specialized.NameValueCollection urlqs = System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters;
                            bool resetQueryForTrace = false;
                            galrarix.Query.Command.Item preVQuery = null;
                            foreach (string myParams in qdt.publishItem.urlParameters.Split('&'))
                            {
                                string myParm = myParams;
                                if (myParm.Contains("{") && myParm.Contains("}"))
                                {
                                    // A {*Filter tag needs resolved filters. The first time one
                                    // appears, the query is cloned and then validated at Resolve
                                    // level, and the clone is put back afterwards, so the tags see
                                    // resolved values while the returned query does not.
                                    if (myParm.Contains("{*Filter") && myParm.Contains("}"))
                                    {
                                        if (!resetQueryForTrace && !validateQuery)
                                        {
                                            try
                                            {
                                                preVQuery = qdt.publishItem.queryItem.Clone(true);
                                                process2.Validate(qdt.security.userDetails.userSessionID, qdt.publishItem.queryItem, galrarix.Query.ValidLevel.Resolve, galrarix.Query.ValidDetails.None);
                                            }
                                            catch
                                            {

                                            }
                                        }

                                        resetQueryForTrace = true;
                                    }

                                    // Tags are resolved before the name=value split, so a tag can
                                    // supply the value.
                                    myParm = ReportTitleSpecialTags(core, qdt, myParm, false);
                                }
                                else
                                {
                                    continue;
                                }
                                if (myParm.Trim().Length == 0)
                                {
                                    continue;
                                }
                                int i = myParm.IndexOf("=");
                                if (i <= 0)
                                {
                                    continue;
                                }

                                string n = myParm.MidZ(0, i);
                                if (n.Trim().Length == 0)
                                {
                                    continue;
                                }

                                string v = myParm.MidZ(i + 1, myParm.Length);
                                v = System.Web.HttpUtility.UrlDecode(v);

                                urlqs.Remove(n);
                                urlqs.Add(n, v);
                            }

                            if (preVQuery != null)
                            {
                                qdt.publishItem.queryItem = preVQuery;
                            }

                            // Commands are reparsed so the newly injected values apply.
                            QueryBaseCommandsGet(core, qdt);
                        }
                        catch
                        {
                        }
                    }

                    // When closeSession is set, the server session is closed after titles are
                    // resolved. Stats are then recorded against that session id.
                    debugDetails += ",titles";
                    TitlesResolve(core, qdt);
                    if (closeSession && qdt.security.userDetails != null)
                    {
                        core.server.user.SessionClose(qdt.security.userDetails.userSessionID);
                    }
                    if (qdt.publishItem.stats && qdt.security.userDetails != null)
                    {
                        core.server.user.SessionReportStatus(qdt.security.userDetails.userSessionID, qdt.queryCode);
                    }
                    return QueryDetailsStatus.Ok;

                }
            }
            catch (Exception ex)
            {
                // Any unexpected exception becomes Error, with the exception message, the query
                // code and the debugDetails trail. The server session is also closed.
                qdt.errorMessage = "Internal Error: " + ex.Message + " Query Code=" + qdt.queryCode + "\r\n" + debugDetails;
                if (qdt.security != null && qdt.security.userDetails != null)
                {
                    core.server.user.SessionClose(qdt.security.userDetails.userSessionID);
                }
                return QueryDetailsStatus.Error;
            }
            finally
            {
                // Every return path, including errors, leaves a non-null queryItem on a loaded
                // publish item, so callers can always read it.
                try
                {
                    if (qdt.publishItem != null && qdt.publishItem.queryItem == null) { qdt.publishItem.queryItem = new Query.Command.Item(); }
                }
                catch
                {
                }
            }
        }
        #endregion

    }
}
