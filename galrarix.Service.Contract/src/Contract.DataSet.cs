using System;
using System.Collections.Generic;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Web;
using galrarix.Engine;
using galrarix.Library;
using galrarix.Types;
using galrarix.Types.Writeback;
using galrarix.WriteBack;
using galrarix.Query.Data;

namespace galrarix.Service.Contract
{
    public partial class Library
    {
        /// <summary>
        /// Builds the published-item listing into qdt.dataResults and returns true, or returns
        /// false with the reason in qdt.errorMessage when the publish list can't be loaded. Each
        /// item that passes the filters and the listing security yields one row of 17 cells, in the
        /// order of the 17 columns declared below. An output that is switched off still adds an
        /// empty cell, so every cell stays under its column.
        /// </summary>
        public static bool PublishDataSet(
            Core core,
            RestQueryDetails qdt
            )
        {
            Query.Publish.List l;
            // On failure the method returns before building anything, so qdt.dataResults keeps
            // whatever it held before.
            if (!Query.Library.Publish.ListGet(core, out l, out qdt.errorMessage)) { return false; }

            Query.Data.Results dataResults = new Query.Data.Results();
            // Each caption is looked up in the request's language, while the last argument is a
            // fixed field code. The first four columns are String; the rest are URL columns,
            // filled below with link strings.
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Group", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "fGroup"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Code", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "fCode"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Title", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "fTitle"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Author", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "fAuthor"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Report", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fReport"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("TableReport", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fTable"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Page", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fPage"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("FormatPDF", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fPDF"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("OfficeWord", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fWord"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("DataImagesPictures", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fImage"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("SilverLight", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fSilverlight"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Chart", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fChart"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Pivot", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fPivot"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Excel", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fExcel"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("FormatHTML", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fHtml"));
            // The RSS and Atom captions are fixed text and are not looked up in the localization
            // tables.
            dataResults.column.Add(new Query.Data.ColumnItem("", "RSS", Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fRss"));
            dataResults.column.Add(new Query.Data.ColumnItem("", "Atom", Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fAtom"));

            dataResults.row = new Query.Data.RowList();
            dataResults.debug = new Query.Data.Debug();

            // With Windows authentication and no session on the request yet, a session is created
            // from the authorization header and added to qdt.sessionList, so the membership checks
            // below see a signed-in user. If creation fails, the loop runs with no session and the
            // item checks treat the caller as a guest.
            if ((qdt.security.sessionItem == null) && App.windowsAuth)
            {
                if (core.server.user.SessionCreate(qdt.security.headerAuthorization, "", qdt.languageCode, qdt.security.cultureCode, 3, App.AppID.ReportingServices, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                {
                    qdt.security.userSignOnInvalidSessionId = false;
                    qdt.security.sessionItem = new SessionItem(qdt.security.userDetails, qdt.security.headerAuthorization, qdt.security.addressIP, qdt.security.userClientHash);
                    qdt.sessionList.Add(qdt.security.sessionItem);
                    // The new session's id is written back into the request's security details, so
                    // later steps of this request use this session.
                    qdt.security.userSessionId = qdt.security.sessionItem.id;
                }
            }
            foreach (Query.Publish.Item i in l.items)
            {
                // Each filter applies only when its text is non-empty. Group is a case-insensitive
                // prefix match, so "fin" keeps both "Finance" and "FinanceOld". Search is a
                // case-insensitive substring of "group.code.title", so "sales.q1" matches group
                // "Sales" with code "Q1".
                if ((qdt.group.Length > 0) && (!i.group.ToLower().StartsWith(qdt.group.ToLower()))) { continue; }
                if ((qdt.search.Length > 0) && (!(i.group + "." + i.code + "." + i.title).ToLower().Contains(qdt.search.ToLower()))) { continue; }
                if ((qdt.searchAuthor.Length > 0) && !i.author.ToLower().Contains(qdt.searchAuthor.ToLower())) { continue; }
                // The product filter is an exact, case-sensitive comparison against the trimmed
                // filter text.
                if ((qdt.searchProduct.Length > 0) && !i.queryItem.productCode.Equals(qdt.searchProduct.Trim())) { continue; }
                // An item hidden from listings is dropped whoever is asking, before any membership
                // check.
                if (!i.security.showInListings) { continue; }
                // Membership is checked only when the item has restrict entries. An item with none
                // is listed to everyone who got past the filters.
                if (i.security.restrictItems.Count > 0)
                {
                    bool flag = false;

                    if (qdt.security.sessionItem == null)
                    {
                        // A guest is dropped only when the item is listed just for members;
                        // otherwise the guest sees it.
                        if (i.security.showInListingOnlyWhenMember) { continue; }
                        // allow a guest through
                    }
                    else
                    {
                        // The first pass looks only at user-group entries and matches them against
                        // the session's user group id.
                        foreach (Query.Publish.SecurityRestrictItem j in i.security.restrictItems)
                        {
                            if (j.category == galrarix.Query.Publish.SecurityRestrictItem.Category.UserGroup)
                            {
                                if (j.ID.Equals(qdt.security.sessionItem.userGroupID))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }

                        if (!flag)
                        {
                            // The second pass runs only when no group matched. It compares the ID
                            // of every entry, whatever its category, with the session's user id.
                            foreach (Query.Publish.SecurityRestrictItem j in i.security.restrictItems)
                            {
                                if (j.ID.Equals(qdt.security.sessionItem.userID))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }

                        // A signed-in user who matched nothing is still listed if they are an
                        // admin, or if the item is not limited to members.
                        if (!flag && !qdt.security.sessionItem.isAdmin && i.security.showInListingOnlyWhenMember) { continue; }
                    }
                }

                string HtmlPopUp = "";
                // The full code is "group_code", for example "Sales_Q1", or just "Q1" when the
                // group is empty. It forms the key part of each pop-up cell.
                String fullCode = i.code;

                if (i.group.Length > 0)
                {
                    fullCode = i.group + "_" + fullCode;
                }

                galrarix.Query.Data.RowItem r = new Query.Data.RowItem();
                r.cat = "";

                if (i.security.requiresLogon)
                {
                    // When the item requires logon, r.cat holds "{RL}"; otherwise it stays empty.
                    r.cat += "{RL}";
                }
                // Every link in this row is built from this "query=codeUnique" string, after
                // ResolveSystemRestUsid has processed it with the request's security details. Some
                // links add an rtype= or dfmt= parameter in front of it.
                string resolvedRedirect = "query=" + i.codeUnique;
                resolvedRedirect = ResolveSystemRestUsid(resolvedRedirect, qdt.security);
                r.cell.Add(new CellItem(i.group));
                String url;
                // The code cell is the bare code, or "code|url" when the report output is enabled.
                url = i.code;

                if (i.report.enable)
                {
                    url += "|" + RedirectBaseURL(qdt.baseURL, "Report", resolvedRedirect, true);    // Report html
                }
                r.cell.Add(new CellItem(url));
                r.cell.Add(new CellItem(i.title));
                r.cell.Add(new CellItem(i.author));
                HtmlPopUp = "";

                // Pop-up cells use the form "caption|icon|key|url", for example
                // "Report|Document2|Sales_Q1Report|<url>". When the output is off, the cell is an
                // empty string.
                if (i.report.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", resolvedRedirect, true); ;    // Report html
                    HtmlPopUp = "Report" + "|" + "Document2" + "|" + fullCode + "Report" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                // The table link points at the same Report endpoint as the report link and differs
                // only by rtype=Table.
                if (i.table.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=Table&" + resolvedRedirect, true); ;    // Tabular html
                    HtmlPopUp = "Table" + "|" + "Document" + "|" + fullCode + "Table" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                // The Page, PDF, Word and Image cells all depend on the page designer flag. They
                // point at the Report endpoint and differ only in rtype, caption, icon and key
                // suffix.
                if (i.pageDesigner.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=PageHtml&" + resolvedRedirect, true); ;    //  Page Designer Html
                    HtmlPopUp = "Page" + "|" + "Window_Edit" + "|" + fullCode + "Page" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                if (i.pageDesigner.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=PagePdf&" + resolvedRedirect, true); ;    //  Page Designer PDF
                    HtmlPopUp = "PDF" + "|" + "PDF" + "|" + fullCode + "PDF" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";


                if (i.pageDesigner.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=PageWord&" + resolvedRedirect, true); ;    //  Page Designer Word
                    HtmlPopUp = "Word" + "|" + "Word" + "|" + fullCode + "Word" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";


                if (i.pageDesigner.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=PageImage&" + resolvedRedirect, true); ;    //  Page Designer Image
                    HtmlPopUp = "Image" + "|" + "Field_Picture" + "|" + fullCode + "Image" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                // The Silverlight cell is filled when the item's silverLight flag is set.
                if (i.silverLight.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=TableSilverlight&" + resolvedRedirect, true); ;    // Table Silverlight
                    HtmlPopUp = "Silverlight Table" + "|" + "Form_Blue" + "|" + fullCode + "TableSilverlight" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                if (i.chart.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=Chart&" + resolvedRedirect, true);	// Chart
                    HtmlPopUp = "Chart" + "|" + "Chart" + "|" + fullCode + "Chart" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                if (i.pivot.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=Pivot&" + resolvedRedirect, true); ;   // Pivot
                    HtmlPopUp = "Pivot" + "|" + "Pivot" + "|" + fullCode + "Pivot" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                // The CSV and Basic Html cells use the opposite test to the cells above: they are
                // filled unless the report's default type is Excel. The CSV link goes to the
                // DataSource endpoint with dfmt=csv instead of the Report endpoint.
                if (!i.report.DefaultTypeIsExcel())
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "DataSource", "dfmt=csv&" + resolvedRedirect, true); ;    // data CSV
                    HtmlPopUp = "Excel CSV" + "|" + "Excel" + "|" + fullCode + "CSV" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                if (!i.report.DefaultTypeIsExcel())
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Report", "rtype=TableBasic&" + resolvedRedirect, true); ;   // Basic Html
                    HtmlPopUp = "Basic Html" + "|" + "Table" + "|" + fullCode + "Html" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                // The RSS and Atom links go to their own endpoints and carry no rtype. Both depend
                // on the feed flag.
                if (i.feed.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Rss", resolvedRedirect, true); ;   // RSS
                    HtmlPopUp = "RSS" + "|" + "Feeds" + "|" + fullCode + "Rss" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                HtmlPopUp = "";

                if (i.feed.enable)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "Atom", resolvedRedirect, true);	// Atom
                    HtmlPopUp = "Atom" + "|" + "Feeds" + "|" + fullCode + "Atom" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                // The row is added only after all 17 cells, so a row never has fewer cells than
                // there are columns.
                dataResults.row.Add(r);
            }
            // The results are stored on the request only after the whole list is processed; the
            // caller reads them from qdt.dataResults.
            qdt.dataResults = dataResults;

			return true;
        }



        /// <summary>
        /// Lists dashboard pages the same way as PublishDataSet, with the same filters and session
        /// setup, into qdt.dataResults. Each row has five cells: group, code with an optional link,
        /// title, author, and one pop-up cell that fills the "url" column. Returns false only when
        /// the page list can't be loaded.
        /// </summary>
        public static bool DashPageDataSet(
            Core core,
            RestQueryDetails qdt
            )
        {
            Schema.Dash.PageList lm;
            // On failure qdt.errorMessage holds the reason and no results are built.
            if (!Query.Library.DashPage.ListGet(core, out lm, out qdt.errorMessage)) { return false; }
            Query.Data.Results dataResults = new Query.Data.Results();
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Group", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "group"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Code", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "code"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Title", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "title"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Author", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "author"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("URL", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "url"));
            dataResults.row = new Query.Data.RowList();
            dataResults.debug = new Query.Data.Debug();

            // This is the same Windows-authentication session setup as in PublishDataSet; a failed
            // creation leaves the caller a guest.
            if ((qdt.security.sessionItem == null) && App.windowsAuth)
            {
                if (core.server.user.SessionCreate(qdt.security.headerAuthorization, "", qdt.languageCode, qdt.security.cultureCode, 3, App.AppID.ReportingServices, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                {
                    qdt.security.userSignOnInvalidSessionId = false;
                    qdt.security.sessionItem = new SessionItem(qdt.security.userDetails, qdt.security.headerAuthorization, qdt.security.addressIP, qdt.security.userClientHash);
                    qdt.sessionList.Add(qdt.security.sessionItem);
                    qdt.security.userSessionId = qdt.security.sessionItem.id;
                }
            }
            foreach (Schema.Dash.PageItem i in lm.items)
            {
                // These are the same group, search and author filters as for published items;
                // dashboard pages have no product filter.
                if ((qdt.group.Length > 0) && (!i.group.ToLower().StartsWith(qdt.group.ToLower()))) { continue; }
                if ((qdt.search.Length > 0) && (!(i.group + "." + i.code + "." + i.title).ToLower().Contains(qdt.search.ToLower()))) { continue; }
                if ((qdt.searchAuthor.Length > 0) && !i.author.ToLower().Contains(qdt.searchAuthor.ToLower())) { continue; }
                if (!i.security.showInListings) { continue; }
                // Pages without restrict entries are listed to anyone who passes the filters.
                if (i.security.restrictItems.Count > 0)
                {
                    bool flag = false;

                    if (qdt.security.sessionItem == null)
                    {
                        if (i.security.showInListingOnlyWhenMember) { continue; }
                        // allow a guest through
                    }
                    else
                    {
                        // Only user-group entries are checked here. There is no second pass over
                        // user ids as in PublishDataSet, so a listed user id on its own does not
                        // match.
                        foreach (Query.Publish.SecurityRestrictItem j in i.security.restrictItems)
                        {
                            if (j.category == Query.Publish.SecurityRestrictItem.Category.UserGroup)
                            {
                                if (j.ID.Equals(qdt.security.sessionItem.userGroupID))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }

                        // Admins and pages not limited to members are still listed when no group
                        // matched.
                        if (!flag && !qdt.security.sessionItem.isAdmin && i.security.showInListingOnlyWhenMember) { continue; }
                    }
                }

                string HtmlPopUp = "";
                String fullCode = i.code;

                if (i.group.Length > 0)
                {
                    fullCode = i.group + "_" + fullCode;
                }

                galrarix.Query.Data.RowItem r = new Query.Data.RowItem();
                r.cat = "";

                if (i.security.requiresLogon)
                {
                    r.cat += "{RL}";
                }

                string resolvedRedirect = "query=" + i.codeUnique;
                resolvedRedirect = ResolveSystemRestUsid(resolvedRedirect, qdt.security);
                r.cell.Add(new CellItem(i.group));
                String url;
                url = i.code;

                // The enabled flag controls both the link appended to the code cell and the pop-up
                // cell. A disabled page is still listed, with its bare code and an empty pop-up.
                if (i.enabled)
                {
                    url += "|" + RedirectBaseURL(qdt.baseURL, "DashPage", resolvedRedirect, true);	// Dashboard page
                }
                r.cell.Add(new CellItem(url));
                r.cell.Add(new CellItem(i.title));
                r.cell.Add(new CellItem(i.author));
                HtmlPopUp = "";

                if (i.enabled)
                {
                    HtmlPopUp = RedirectBaseURL(qdt.baseURL, "DashPage", resolvedRedirect, true); ;    // Dashboard page
                    // The pop-up keeps the "Report" caption, icon and key suffix, but its url
                    // points at the DashPage endpoint.
                    HtmlPopUp = "Report" + "|" + "Document2" + "|" + fullCode + "Report" + "|" + HtmlPopUp;
                }

                r.cell.Add(new CellItem(HtmlPopUp));
                dataResults.row.Add(r);


            }

            qdt.dataResults = dataResults;

			return true;
        }


        /// <summary>
        /// Lists write-back entry forms: one row for each product, each super value of that product
        /// (or a single blank one), and each table that allows write-back, is visible and passes
        /// the filters and security. Each row has six cells. This method does not return false;
        /// products that fail a lookup are skipped instead.
        /// </summary>
        public static bool EntryFormDataSet(
            Core core,
            RestQueryDetails qdt
            )
        {
            // The write-back settings are loaded once and searched per table by product unique
            // code and table code; a table with no stored settings gets a default Settings object.
            var wbl = new galrarix.WriteBack.Generic(core).SettingsList(System.Guid.Empty, "");

            Results dataResults = new Query.Data.Results();
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Code", qdt.languageCode), Schema.Field.CalDataType.URL, Schema.Field.CalDataTypeBase.String, "fCode"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("DataModelProduct", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "fProduct"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Value", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "fValue"));
            dataResults.column.Add(new Query.Data.ColumnItem("", core.localization.GetTextLang("Title", qdt.languageCode), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "fTitle"));
            // The last two columns are typed as BinaryPicture, and their cells hold HTML anchor
            // markup that wraps an icon image.
            dataResults.column.Add(new Query.Data.ColumnItem("", "EditForm", Schema.Field.CalDataType.BinaryPicture, Schema.Field.CalDataTypeBase.String, "fEditForm"));
            dataResults.column.Add(new Query.Data.ColumnItem("", "EditGrid", Schema.Field.CalDataType.BinaryPicture, Schema.Field.CalDataTypeBase.String, "fEditGrid"));

            dataResults.row = new Query.Data.RowList();
            dataResults.debug = new Query.Data.Debug();

            // The resolver gets the current product and table through its fields inside the table
            // loop, before table descriptions are resolved with it.
            Query.Command.Item ci = new Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "");
            galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(ci);
            Query.Process process = new galrarix.Query.Process(core);

            //product
            foreach (galrarix.Schema.Product.Item p in core.product.items)
            {
                // By default the list of super values is one row with one empty cell. This way a
                // product without a super field goes through the table loop exactly once, with an
                // empty super code.
                galrarix.Query.Data.Results dataResults1 = new Query.Data.Results();
                dataResults1.row = new Query.Data.RowList();
                galrarix.Query.Data.RowItem emptyRow = new Query.Data.RowItem();
                emptyRow.Add("");
                dataResults1.row.Add(emptyRow);


                // A product with a super field is listed once for each super value.
                try
                {
                    // A product with a super field needs a session id; without one the product is
                    // skipped.
                    if (p.superField.active)
                    {
                        if (qdt.security.userSessionId.Length == 0) { continue; }

                        // If the request has no user details yet, a session is created from the
                        // session item's user code and password. If that fails, the product is
                        // skipped.
                        if ((qdt.security.userDetails == null) && !core.server.user.SessionCreate(qdt.security.sessionItem.userCode, qdt.security.sessionItem.userPassword, qdt.languageCode, qdt.security.cultureCode, _sessionTimeOutMinutes.writebackMode, App.AppID.ReportingServices, "", qdt.security.addressIP, qdt.security.userSessionId, out qdt.security.userDetails))
                        {
                            continue;
                        }


                        bool isOk = false;
                        ci = new Query.Command.Item(galrarix.Query.QueryMode.Detail, p.codeUnique, "");
                        // The lookup runs on this product with an equality filter on the super
                        // field's code, with the lookup set to fetch super field values.
                        ci.filter.Add(new Query.Command.FilterItem(p.superField.item.code, Query.Command.FilterOperator.Equal, ""));
                        Query.Lookup lookup = new Query.Lookup(core);
                        // The flag is set just for this Execute call and cleared straight after
                        // it.
                        lookup._lookupSuperFieldValuesGet = true;

                        Query.Command.Item ci2;

                        if (lookup.Execute(qdt.security.userDetails.userSessionID, ci, 0, true, out ci2))
                        {
                            var md = ci2.details as galrarix.Query.Command.Objects.MainDetails;

                            // The super values replace the default blank row only when the lookup
                            // returns at least one row. Otherwise the whole product is skipped.
                            if ((md != null) && (md.dataResults != null) && (md.dataResults.row != null) && (md.dataResults.row.items.Count > 0))
                            {
                                dataResults1 = md.dataResults;
                                isOk = true;
                            }
                        }
                        lookup._lookupSuperFieldValuesGet = false;

                        if (!isOk)
                        {
                            continue;
                        }
                    }
                }

                catch
                {
                    // Any exception in the super-field block skips only this product; the listing
                    // goes on with the next one.
                    continue;
                }


                // The outer loop runs over super values and the inner loop over tables, so rows
                // are grouped by super value. Super values "A" and "B" with tables T1 and T2 give
                // A.T1, A.T2, B.T1, B.T2.
                foreach (galrarix.Query.Data.RowItem p1 in dataResults1.row.items)
                {

                    foreach (galrarix.Schema.Table.Item t in p.table.items)
                    {
                        // The command and the resolver are set for each table before the
                        // write-back and visibility checks skip it.
                        ci.productCode = p.codeUnique;
                        ci.tableCode = t.code;
                        resolver._productItem = p;
                        resolver._tableItem = t;
                        if (!t.behaviour.allowWriteBack) continue;
                        if (!t.visible) continue;

                        galrarix.Types.Writeback.Settings wbs = wbl.Find(p.codeUnique, t.code);

                        if (wbs == null)
                        {
                            wbs = new Types.Writeback.Settings();
                        }

                        string superCode = "";

                        if ((p1.cell != null) && (p1.cell.Count >= 1))
                        {
                            // The super code is the first cell of the super-value row; the default
                            // blank row yields "".
                            superCode = p1.cell[0].value.ToString();

                        }


                        String md_code = p.codeUnique;

                        // The code is built from the product unique code, then the super code if
                        // there is one, then the table code. Product "P1", super "A" and table "T"
                        // give "P1.A.T"; with no super code it is "P1.T". A super code of only
                        // spaces counts as none.
                        if (superCode.Trim().Length > 0)
                        {
                            md_code += "." + superCode + "." + t.code;
                        }
                        else
                        {
                            md_code += "." + t.code;
                        }

                        // Search is a case-insensitive substring test on the code plus the
                        // resolved table description. It runs before the link is appended to
                        // md_code, so the URL text is never searched.
                        if ((qdt.search.Length > 0) && (!(md_code + "." + t.description.getText(resolver)).ToLower().Contains(qdt.search.ToLower()))) { continue; }

                        // The product filter compares the product's plain code, not its unique
                        // code, exactly against the trimmed filter text.
                        if ((qdt.searchProduct.Length > 0) && !p.code.Equals(qdt.searchProduct.Trim())) { continue; }
                        if (!wbs.security.showInListings) { continue; }
                        // As with dashboard pages, only user-group entries can match here. Admins
                        // and tables not limited to members are still listed.
                        if (wbs.security.restrictItems.Count > 0)
                        {
                            bool flag = false;

                            if (qdt.security.sessionItem == null)
                            {
                                if (wbs.security.showInListingOnlyWhenMember) { continue; }
                                // allow a guest through
                            }
                            else
                            {
                                foreach (galrarix.Types.Writeback.SettingsSecurityRestrictItem j in wbs.security.restrictItems)
                                {
                                    if (j.category == galrarix.Types.Writeback.SettingsSecurityRestrictItem.Category.UserGroup)
                                    {
                                        if (j.ID.Equals(qdt.security.sessionItem.userGroupID))
                                        {
                                            flag = true;
                                            break;
                                        }
                                    }
                                }
                                if (!flag && !qdt.security.sessionItem.isAdmin && wbs.security.showInListingOnlyWhenMember) { continue; }
                            }
                        }

                        Query.Data.RowItem r = new Query.Data.RowItem();

                        // Each parameter is URL-encoded. The result looks like
                        // "productcode=P1&supercode=A&tablecode=T", with supercode left out when
                        // there is no super code.
                        string p1Code = "productcode=" + galrarix.Library.Strings.UrlEncode(p.codeUnique);
                        if (superCode.Trim().Length > 0)
                        {
                            p1Code += "&supercode=" + galrarix.Library.Strings.UrlEncode(superCode);
                        }

                        p1Code += "&tablecode=" + galrarix.Library.Strings.UrlEncode(t.code);
                        // The edit-form link goes to the EntryForm endpoint. The edit-grid link
                        // uses the same parameters on the Report endpoint, with query=_Writeback
                        // in front.
                        string f = RedirectBaseURL(qdt.baseURL, "EntryForm", p1Code, true);

                        // Edit grid
                        string f2 = RedirectBaseURL(qdt.baseURL, "Report", "query=_Writeback&" + p1Code, true);




                        // The code cell takes the same "code|url" form as the code cell in the
                        // other listings.
                        md_code += "|" + f;




                        // Both anchors open in a new window and show an icon served by the Image
                        // endpoint, chosen by icode.
                        string linkToEditForm = "<a href ='" + f + "' target='_blank'><img src='" + RedirectBaseURL(qdt.baseURL, "Image", "icode=Window_Edit", true) + "' border='0' /><a/>";
                        string linkToEditRecords = "<a href ='" + f2 + "' target='_blank'><img src='" + RedirectBaseURL(qdt.baseURL, "Image", "icode=Window_Sidebar", true) + "' border='0' /><a/>"; ;


                        // The cells are added in column order: code with link, product
                        // description, super code, table description, edit-form anchor, edit-grid
                        // anchor.
                        r.cell.Add(new CellItem(md_code));
                        r.cell.Add(new CellItem(p.descriptionUnique));
                        r.cell.Add(new CellItem(superCode));
                        r.cell.Add(new CellItem(t.description.getText(resolver)));
                        r.cell.Add(new CellItem(linkToEditForm));
                        r.cell.Add(new CellItem(linkToEditRecords));



                        dataResults.row.Add(r);
                    }
                }
            }

            // Rows from all products and super values end up in one result set on the request.
            qdt.dataResults = dataResults;

			return true;
        }

        #region _________________________ .EXE

        /// <summary>
        /// Returns the buffer unchanged unless it contains "_[". Otherwise it removes two marker
        /// tokens and replaces a third with a single space. The declared return type is object, but
        /// the value returned is always the string.
        /// </summary>
        private static object _GroomHtmlDelayedTags(string buffer)
        {

            if (!buffer.Contains("_["))
            {
                return buffer;
            }

            buffer = buffer.Replace("_[(b)]_", "");
            buffer = buffer.Replace("_[+b)]_", "");
            buffer = buffer.Replace("_[_ampnbsp_[_cln", " ");
            return buffer;
        }

        /// <summary>
        /// Adds a two-cell row of name and value to rs.row, which must already exist. The value is
        /// formatted by Strings.FormatObject, and an exact "True" or "False" is lowercased, so a
        /// boolean becomes "true" or "false". Other text, such as "TRUE", is kept as it is.
        /// </summary>
        private static void _DataResultAddProp(galrarix.Query.Data.Results rs, string code, object value)
        {
            galrarix.Query.Data.RowItem r = new Query.Data.RowItem();
            r.Add(code);

            string s = galrarix.Library.Strings.FormatObject(value);
            if (s.Equals("False")) { s = "false"; }
            else if (s.Equals("True")) { s = "true"; }
            r.Add(s);
            rs.row.Add(r);
        }

        /// <summary>
        /// Passes the colour's enum name to ColoursGet, then adds two property rows named from the
        /// code. For example, code "header" gives "headerBackColor" and "headerForeColor".
        /// </summary>
        private static void _DataResultAddPropColor(RestQueryDetails qdt, galrarix.Query.Data.Results rs, string code, galrarix.Query.Publish.Color color)
        {
            string backColor, foreColor;
            ColoursGet(qdt, color.ToString(), out backColor, out foreColor);
            _DataResultAddProp(rs, code + "BackColor", backColor);
            _DataResultAddProp(rs, code + "ForeColor", foreColor);
        }

        /// <summary>
        /// Does the same for a report style: its name is resolved through ColoursGet into back and
        /// fore colour rows with the same suffixes.
        /// </summary>
        private static void _DataResultAddPropColor(RestQueryDetails qdt, galrarix.Query.Data.Results rs, string code, galrarix.Query.Publish.ReportStyle color)
        {
            string backColor, foreColor;
            ColoursGet(qdt, color.ToString(), out backColor, out foreColor);
            _DataResultAddProp(rs, code + "BackColor", backColor);
            _DataResultAddProp(rs, code + "ForeColor", foreColor);
        }
        #endregion
    }
}
