/*
 * Turns a product schema into publishable report definitions and a navigation menu. TableSkip and
 * TableMenuSkip decide which tables take part, either from a comma list or from table visibility
 * and comment tags. ProductCreateReportPack first reads option tags from its attributes string. It
 * then builds one detail-query item per included table, with outputs, key-based sorting, filter
 * prompts and, for writable tables, an edit column and an HTML toolbar. Next it walks the table
 * hierarchy twice to write a comma-separated menu text, merges foundry resources into it, appends
 * Information rows, and wraps the text in a "Main" item whose query reads it through the System
 * DataSet table. That item is added after all table items, and an exception that reaches the outer
 * handler is logged and makes the result false.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace galrarix.Library
{

    /// <summary>Publisher manipulates schema to produce reports and web sites.</summary>
    public class Publisher
    {

        /// <summary>Determine if table should be skipped based on atrributes (comment/visible).</summary>
        public static Boolean TableSkip(galrarix.Schema.Table.Item ti, string doOnlyTables)
        {
            // With a non-empty doOnlyTables, visibility and comment tags are ignored and only
            // membership decides. The list is matched as ",code,", so it needs a leading and a
            // trailing comma. For example, ",Orders,Lines," includes Orders and Lines, while
            // "Orders,Lines" includes neither, because neither code is then wrapped in commas. The
            // literal "<Publisher>" value includes every table here, although the report-pack
            // builder itself skips all tables in that mode.
            if (doOnlyTables.Length > 0)
            {
                if (doOnlyTables.Equals("<Publisher>")) { return false; }
                if (!doOnlyTables.Contains("," + ti.code + ",")) { return true; }
            }
            else
            {
                // Without a subset list, a table is skipped when it is hidden, when it has an
                // empty code, or when its comment carries the "<PubIgnor/>" tag anywhere. Any one
                // of these is enough to exclude it from the report items.
                if (!ti.visible || ti.code.Length == 0) { return true; }
                if (ti.comment.Contains("<PubIgnor/>")) { return true; }
            }
            return false;
        }

        /// <summary>Determine if table should be skipped based on atrributes (comment/visible) for a menu.</summary>
        public static Boolean TableMenuSkip(galrarix.Schema.Table.Item ti, string doOnlyTables)
        {
            // Menu filtering is report filtering plus one more tag, so a table tagged
            // "<MenuIgnor/>" still gets its report item but no menu row. In subset mode the tag is
            // still honoured, because this check runs after TableSkip has returned false and
            // TableSkip ignores comments in that mode.
            if(TableSkip(ti, doOnlyTables)) { return true; }
            if (ti.comment.Contains("<MenuIgnor/>")) { return true; }
            return false;
        }

        /// <summary>Creates default queries, dictionary parameters and publisher pubList items for a product.</summary>
        public static Boolean ProductCreateReportPack(
            galrarix.Schema.Product.Item pi, galrarix.Schema.Version version,
            string groupPrefix, string title, string author, string urlDefaultReport,
            string doOnlyTables, string attributes,
            galrarix.Schema.Hierarchy.List doThisTableHierarchList,
            Boolean studioMode, Boolean showIcons,
            galrarix.Schema.Foundry.ResourceList foundryResources,
            out galrarix.Query.Publish.List pubList)
        {
            // The out list is created before any work, so callers receive a list on every path,
            // including the false return from the catch block.
            pubList = new galrarix.Query.Publish.List();
            // publisher switches the whole build into menu-only mode. The table loop skips every
            // table, menu rows are made from hierarchy node codes instead of schema tables, and
            // the first menu column is titled "Reports". The flag is set by passing "<Publisher>"
            // as doOnlyTables or by the same tag inside attributes.
            Boolean publisher = false;
            Boolean allowQueryBuilder = false;
            // Only doOnlyTables is null-checked. attributes is searched with Contains straight
            // away, so it must be a string, possibly empty.
            if (doOnlyTables != null)
            {
                if (doOnlyTables.Equals("<Publisher>"))
                {
                    publisher = true;
                }
            }
            // Attribute options are plain substring tests on one string, so tags can appear in any
            // order and mixed with other text. Flag tags take no value. Tags ending in ":" carry a
            // value up to the next "/>".
            if (attributes.Contains("<Publisher>")) {
                publisher = true;
            }
            string theme = "";
            if (attributes.Contains("<Theme:")) {
                // The text between "<Theme:" and "/>" becomes theme. It is applied only to the
                // menu item near the end, after any "&style=" prefix is removed.
                Strings.FindBlock("<Theme:", "/>", ref attributes, out _, out theme);
            }
            // showPdf and showExcel add export icons to each table item. showExcel also turns on
            // the info panel, and showInfo turns on both the filter and info panels in the page
            // designer.
            Boolean showPdf = attributes.Contains("<ShowPdf/>");
            Boolean showExcel = attributes.Contains("<ShowExcel/>");
            Boolean showInfo = attributes.Contains("<ShowInfo/>");
            // allowQueryBuilder only adds a wrench link to the toolbar header. That header is
            // attached only to tables that get an edit column, and the link opens the query
            // builder for that item's unique code.
            if (attributes.Contains("<AllowQueryBuilder>")) {
                allowQueryBuilder = true;
            }
            Boolean reportPack = false;
            // reportPack changes three things: table items use the trimmed group prefix itself as
            // their group, every item gets version 1.0.0, and the menu's icon column is hidden.
            // Menu links follow the same group rule, so they still point at the items.
            if (attributes.Contains("<PublisherReportPack>")) {
                reportPack = true;
            }
            // When given, superField becomes the fixed value of the product's super-field filter
            // in every table query. When it is blank, the field's own default filter value is used
            // instead.
            string superField = "";
            if (attributes.Contains("<SuperField:"))
            {
                Strings.FindBlock("<SuperField:", "/>", ref attributes, out _, out superField);
            }
            string newRecordUrlParams = "";
            if (attributes.Contains("<NewRecordUrlParams:"))
            {
                Strings.FindBlock("<NewRecordUrlParams:", "/>", ref attributes, out _, out newRecordUrlParams);
                // The parameters are appended to URLs that already have a query string, so a
                // leading "&" is added when missing. For example, "lang=en" becomes "&lang=en",
                // while "&lang=en" is kept. An empty block stays empty and leaves the templates
                // untouched.
                if ((newRecordUrlParams.Length>0) && (!newRecordUrlParams.StartsWith("&"))) { newRecordUrlParams = "&" + newRecordUrlParams; }
            }
            string imageUrl = "";
            // imageUrl replaces the default logo URL in the menu header. When it is set, the later
            // include-file logo step finds no default URL left to replace. That step still
            // rewrites the height and width attributes from the include file's own pixel size.
            if (attributes.Contains("<UrlImage:"))
            {
                Strings.FindBlock("<UrlImage:", "/>", ref attributes, out _, out imageUrl);
            }

            // Everything that builds items runs inside one try block. A failure that is not
            // swallowed by one of the inner try blocks stops the whole pack rather than just one
            // table: it is logged and the method returns false.
            try
            {

                // This is the row-level edit template. The ExpressStore block keeps an edit icon
                // snippet under "EditRow". The expression after it fetches that snippet for each
                // row and fills three tokens with nested Replace calls: @usid@ with the
                // {_System.Rest.Usid} value, @key@ with the URL-encoded row key, and @title@ with
                // the JSON-encoded title. The build-time placeholders #key# and #title# are filled
                // when the edit column is created. A click calls FormEditWinShow with an
                // "&editid=" or "&editkey=" fragment.
                string htmlEditGridTop = "<ExpressStore:EditRow>\r\n" +
                    "<div class='k-icon k-i-table-properties' style='cursor:pointer;color:grey;font-size:10px;'\r\n" +
                    "title='Edit'\r\n" +
                    "onclick=\"FormEditWinShow('@title@','&editid=@key@@usid@');\"\r\n" +
                    ">" +
                    "</div>\r\n" +
                    "</ExpressStore>\r\n" +
                    "Replace(Replace(Replace(\r\n" +
                    "ValueStoreGet(\"EditRow\")\r\n" +
                    ",\"@usid@\",\"{_System.Rest.Usid}\")\r\n" +
                    ",\"@key@\",UrlEncode(#key#))\r\n" +
                    ",\"@title@\",JSONEncode(\"#title#\") )\r\n";

                // This is the toolbar and script header for a writable table. The prompt section
                // defines the add-record, grid-edit and query-builder window functions and opens a
                // toolbar div with refresh, add and grid-edit links. The div is closed further
                // down, so the optional wrench link lands inside it. The #...# placeholders are
                // filled only when an edit column is built. The {_Dict...} and {*Url...} tokens
                // are not touched by this method.
                string htmlAssets = "<!--ReportPromptSectionBegin-->\r\n" +
                    "<script>\r\n" +
                    "function NewRecordWinShow() {\r\n" +
                    "  WinOverlayShow(\r\n" +
                    "   \t'{*Url.Root}/EntryForm/?productcode=#product#&tablecode=#table#'\r\n" +
                    "    \t+ '&hideid=1&showBorders=0&submitReload=2&layout=auto&closeWinOnSuccess=1&hideButtons=delete_refresh&title=&{*Url.Style}' \r\n" +
                    "\t    ,'{_DictJsDataAddNewRecord}',#dataEntryHeight#,#dataEntryWidth#);\r\n" +
                    "}\r\n" +
                    "function GridEditWinShow() {\r\n" +
                    "  WinOverlayExtShow(\r\n" +
                    "   \t'{*Url.Root}/Report/?query=_Writeback&productcode=#product#&tablecode=#table##tableDetail#&{*Url.Style}'\r\n" +
                    "     + '&showTitle=0'\r\n" +
                    "\t    ,'{_DictJsEntryGridEdit}',700,-2);\r\n" +
                    "}\r\n" +
                    "function QueryEditWinShow() {\r\n" +
                    "  WinOverlayExtShow(\r\n" +
                    "   \t'{*Url.Root}/SystemApp?appid=qb&query=#queryuniquecode#'\r\n" +
                    "\t    ,'{_DictJsQueryBuilder}',700,850);\r\n" +
                    "}\r\n" +
                    "</script>\r\n" +
                    "\r\n" +
                    "<div style='position:absolute;top:2px;right:25px;padding:0;margin:0;font-size:10px;'>\r\n" +
                    "<a class='fa fa-refresh' style='cursor:pointer;font-size:12px;color:#808080;margin-top:3px;margin-right:7px;'" +
                    "title='{_DictHtmlRefreshDisplay}'\r\n" +
                    "  onclick=\"location.reload();\">\r\n" +
                    "</a>\r\n" +
                    "<a class='fa fa-plus' style='cursor:pointer;font-size:12px;color:#808080;margin-top:3px;margin-right:4px;' " +
                    "title='{_DictHtmlDataAddNewRecord}' \r\n" +
                    "  onclick=\"NewRecordWinShow();\">\r\n" +
                    "</a>\r\n" +
                    "<a class='fa fa-table' style='cursor:pointer;font-size:12px;color:#808080;margin-top:3px;margin-right:4px;' " +
                    "title='{_DictHtmlEntryGridEdit}' \r\n" +
                    "  onclick = \"GridEditWinShow();\" >\r\n" +
                    "</a>\r\n";

                if (newRecordUrlParams.Length > 0) {
                    // Appends the extra parameters after the first "#table#" token only in the
                    // JavaScript URLs that use it. Each "#table#" becomes "!table#<params>", then
                    // "!table#" is turned back to "#table#", so the later table substitution keeps
                    // the params. Example: with "&a=1", "tablecode=#table#'" becomes
                    // "tablecode=#table#&a=1'". Every "#table#" in htmlAssets gets the suffix,
                    // including the one in the grid-edit URL.
                    htmlAssets = htmlAssets.Replace("#table#", "!table#" + newRecordUrlParams).Replace("!table#", "#table#");
                }

                // The wrench link is appended while the toolbar div is still open, so it sits
                // beside the other buttons. Its QueryEditWinShow call opens the query builder for
                // #queryuniquecode#, which is later set to the item's unique code.
                if (allowQueryBuilder)
                {
                    htmlAssets += "<a class='fa fa-wrench' style='cursor:pointer;font-size:12px;color:#808080;margin-top:3px;margin-right:4px;' " +
                        "title='{_DictHtmlQueryBuilder}' \r\n" +
                        "  onclick=\"QueryEditWinShow();\">\r\n" +
                        "</a>\r\n";
                }
                // This closes the toolbar and adds the content-section script. FormEditWinShow
                // takes the title and key fragment from each row's edit icon and opens the entry
                // form with the table's column count, height and width. This text is appended
                // after the newRecordUrlParams replacement has run, so the FormEditWinShow URL
                // does not receive those extra parameters. Only the add-record and grid-edit URLs
                // do.
                htmlAssets += "</div>\r\n" +
                    "<!--ReportPromptSectionEnd-->\r\n" +
                    "\r\n" +
                    "<!--ReportContentSectionBegin-->\r\n" +
                    "<script>\r\n" +
                    "function FormEditWinShow(title,url) {\r\n" +
                    "  WinOverlayShow(\r\n" +
                    "     '{*Url.Root}/EntryForm/?productcode=#product#&tablecode=#table#'\r\n" +
                    "     + url + '&hideid=1&submitReload=2&layout=auto&closeWinOnSuccess=1&showBorders=0&hideButtons=clear_refresh#dataEntryColumns#&title=&{*Url.Style}'\r\n" +
                    "     ,title,#dataEntryHeight#,#dataEntryWidth#);\r\n" +
                    "  }\r\n" +
                    "</script>\r\n" +
                    "<!--ReportContentSectionEnd-->\r\n";

                // This is decided once per product. A product with at least one dictionary item
                // switches caption wrapping off for every table. A null dictionary counts as
                // empty, so wrapping stays on.
                Boolean addQuickFilter = true;
                if (pi.dictionary != null) {
                    if (pi.dictionary.items.Count > 0) { addQuickFilter = false; }
                }

                // The loop makes one published item per included table. In publisher mode the
                // continue fires for every table, so no table items are made and only the menu
                // item is returned.
                foreach (galrarix.Schema.Table.Item ti in pi.table.items) {
                    if (publisher || TableSkip(ti,doOnlyTables)) { continue; }
                    // cInline restarts at 0 for each table, so view-button identifiers are
                    // numbered per table: the first image column gets MyViewButton1 and the second
                    // gets MyViewButton2.
                    int cInline=0;

                    galrarix.Query.Publish.Item pti;
                    pti = new galrarix.Query.Publish.Item();
                    if (reportPack) { pti.group = groupPrefix.Trim(); }
                    else if (groupPrefix.Trim().Length > 0) { pti.group = groupPrefix.Trim() + "_REF"; }
                    else { pti.group = (pi.code + "_REF"); }
                    // Each table becomes one published item whose code is the table code.
                    // Report-pack items share the raw group prefix; all other items go to
                    // "<prefix>_REF", or "<product>_REF" when the prefix is blank.
                    pti.code = ti.code;
                    // The groomed description becomes the item title. The edit column later embeds
                    // it with apostrophes removed.
                    pti.title = ti.description.getTextGroomed();
                    if (showPdf) { pti.report.icons += "[PDF]"; }
                    if (showExcel)
                    {
                        pti.report.icons += "[Excel][ExcelData]";
                        pti.pageDesigner.showInfo = true;
                    }
                    if (showInfo)
                    {
                        pti.pageDesigner.showFilters = true;
                        pti.pageDesigner.showInfo = true;
                    }
                    // A blank or whitespace-only author falls back to a fixed default author name.
                    // A non-blank author is stored as given, without trimming.
                    if (author.Trim().Length > 0) {
                        pti.author = author;
                    }
                    else {
                        pti.author = "Foundry";
                    }
                    // The version is chosen in this order: report packs always get 1.0.0;
                    // otherwise an explicit version wins over the product's version. Either one is
                    // taken through Clone before lastModified is stamped with the current local
                    // time.
                    if (reportPack) { pti.version = new galrarix.Schema.Version(1,0,0,""); }
                    else if (version == null) {
                        pti.version = pi.version.Clone();
                    }
                    else
                    {
                        pti.version = version.Clone();
                    }
                    pti.version.lastModified = System.DateTime.Now;
                    // Each table query is a Detail-mode query on this product and table. Its mode
                    // is later passed to the mandatory and single-value tests for filter prompts.
                    galrarix.Query.Command.Item query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, pi.code, ti.code);
                    List<galrarix.Schema.Hierarchy.Node> ths;
                    galrarix.Query.Command.OutputItem oi;
                    galrarix.Query.Command.OutputItem oiEdit = null;
                    galrarix.Query.Command.FilterItem fi;
                    galrarix.Query.Command.FilterItem fiSuper = null;
                    Boolean showSuperField = false;
                    // The super field takes part only when the product defines one, it has a field
                    // item, and it is marked active; all three must hold. When it takes part, the
                    // filter built here becomes the first filter of the query. A hidden output for
                    // it is added just before the first regular column.
                    if ((pi.superField != null) && (pi.superField.item != null) && (pi.superField.active)) { showSuperField = true; }
                    if (showSuperField)
                    {
                        fiSuper = new galrarix.Query.Command.FilterItem(pi.superField.item.code,galrarix.Query.Command.FilterOperator.Equal);
                        fiSuper.attributes.description = pi.superField.item.description.getTextGroomed();
                        fiSuper.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                        fiSuper.name = pi.superField.item.code;
                        // superField from the attributes wins. Otherwise the field's first default
                        // filter value is used. If that value holds "{=", it is passed by
                        // reference to a Resolver bound to this query and product, and the value
                        // after Parse becomes the filter value.
                        if (superField.Length > 0)
                        {
                            fiSuper.items.Add(new galrarix.Query.Command.FilterValue(superField));
                        }
                        else {
                            string val1 = pi.superField.item.behaviour.filter.defaultValue1;
                            if (val1.Contains("{="))
                            {
                                Resolver resolver = new Resolver(query);
                                resolver._productItem = pi;
                                resolver.Parse(ref val1);
                            }
                            fiSuper.items.Add(new galrarix.Query.Command.FilterValue(val1));
                        }
                        // A pick list is switched on for the super filter. Its details carry the
                        // super field item with no table. It is then added ahead of any data
                        // filter.
                        fiSuper.PickListBufferSet(true,"",true,false,true,false,false);
                        fiSuper.details = new galrarix.Query.Command.Objects.ItemDetails(null, pi.superField.item);
                        query.filter.Add(fiSuper);
                    }
                    // The flat field hierarchy drives both passes below. So hierarchy order, not
                    // the table's field list, decides column order, sort priority and which node
                    // counts as the one following a lookup.
                    ths = ti.field.hierarchy.GetFlatList();
                    // These variables are per-table state shared by the two passes. fiKey is the
                    // identity field, fiUnique and uniqueKeysCnt track unique non-identity fields,
                    // fieldTop and uniqueKeyFilterCnt hold key columns from the first pass, and
                    // sortCnt numbers the sort keys. A table with several qualifying identity
                    // fields keeps the last one reached in hierarchy order.
                    galrarix.Schema.Field.Item fiKey = null;
                    galrarix.Query.Command.OutputItem oiKey = null;
                    int uniqueKeysCnt = 0;
                    galrarix.Schema.Field.Item fiUnique = null;
                    int uniqueKeyFilterCnt = 0;
                    string fieldTop = "";
                    int sortCnt = 0;
                    string tableDetailCode = "";
                    // This finds the first field tagged "<WritebackTableDetails>". A join field
                    // resolves to its linked table's code when that table is found. Any other
                    // tagged field, or a join that cannot be resolved, gives "Auto". An empty
                    // result means the grid-edit URL carries no detail table.
                    foreach (galrarix.Schema.Field.Item fieldAny in ti.field.items) {
                        if (fieldAny.comment.Contains("<WritebackTableDetails>")) {
                            tableDetailCode = "Auto";
                            if (fieldAny.category == Schema.Field.Category.Join) {
                                galrarix.Schema.Table.Item subTi;
                                if (pi.table.FindID(fieldAny.linkID, out subTi)) { tableDetailCode = subTi.code; }
                            }
                            break;
                        }
                    }
                    // The first pass collects key columns before any outputs exist, because the
                    // sort decision for each column in the second pass needs the complete list.
                    // Only visible, local, non-identity fields that are unique or mandatory in
                    // Detail mode are taken.
                    foreach (galrarix.Schema.Hierarchy.Node n in ths)
                    {
                        if (n.category == galrarix.Schema.Hierarchy.Category.Field)
                        {
                            if (n.field != null)
                            {
                                galrarix.Schema.Field.Item fid = n.field.item;
                                if (fid != null)
                                {
                                    if (fid.category == galrarix.Schema.Field.Category.Field) {
                                        // A suppress condition counts as absent when it is blank,
                                        // or when, after all spaces are removed, it is exactly the
                                        // Writeback-mode test. So a field hidden only in Writeback
                                        // mode still appears in this Detail report. Any other
                                        // condition excludes the field. The second pass applies
                                        // the same test.
                                        if (fid.behaviour.suppressCondition.Trim().Length == 0 || fid.behaviour.suppressCondition.Replace(" ", "").Equals("{?Filter.Mode}=\"Writeback\""))
                                        {
                                            if (fid.visible)
                                            {
                                                if (!fid.sql.isIdentity)
                                                {
                                                    if (fid.isUnique || fid.behaviour.filter.IsMandatory(galrarix.Query.QueryMode.Detail))
                                                    {
                                                        // Skips a "<Name>_ID" field when a field named
                                                        // "<Name>" is already in fieldTop, so a code and its
                                                        // id column do not both count as key filters. This
                                                        // relies on fields being visited in hierarchy order,
                                                        // with the plain code first.
                                                        if (!fid.code.EndsWith("_ID") || !fieldTop.Contains("\t/" + fid.code.Replace("_ID", "") + "\t"))
                                                        {
                                                            // fieldTop is a tab-delimited list of paths such as
                                                            // "\t/Code\t\t/Date\t". The later check against "\t"
                                                            // + oi.codePath + "\t" only matches whole paths
                                                            // because of these delimiters.
                                                            fieldTop += "\t/" + fid.code + "\t";
                                                            uniqueKeyFilterCnt++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // fidCount is the 1-based position of the current node in ths. Every node is
                    // counted, including folders and non-field nodes. The count limits the
                    // fallback sort to the first four nodes and is reused for the look-ahead after
                    // a lookup.
                    int fidCount = 0;
                    foreach (galrarix.Schema.Hierarchy.Node n in ths)
                    {
                        fidCount++;
                        if (n.category == galrarix.Schema.Hierarchy.Category.Field)
                        {
                            if (n.field != null)
                            {
                                galrarix.Schema.Field.Item fid = n.field.item;
                                if (fid != null)
                                {
                                    if (fid.category == galrarix.Schema.Field.Category.Field)
                                    {
                                        // For "System" product tables whose code starts with "FM",
                                        // the fixed submission-status and statistics fields are
                                        // left out of the report. Every other product and table
                                        // keeps all local fields. Because of De Morgan's law, the
                                        // condition is true unless all three parts hold.
                                        if (!pi.code.Equals("System", StringComparison.OrdinalIgnoreCase) || !ti.code.StartsWith("FM") || !((fid.code.Equals("SubStatus")) || (fid.code.Equals("SubScheduledDate")) || (fid.code.StartsWith("SubReference")) || (fid.code.Equals("StatsFieldCount")) || (fid.code.Equals("SubCategory")) || (fid.code.Equals("SubCreatedUser")) || (fid.code.Equals("SubCreatedDate")) || (fid.code.Equals("SubCode")) || (fid.code.Equals("StatsFieldCheckComplete")) || (fid.code.Equals("StatsFieldCheckFlagged")) || (fid.code.StartsWith("StatsField"))))
                                        {
                                            // Password-hash fields are dropped completely. They
                                            // get no output, no filter and no key role.
                                            if (!fid.comment.Contains("<WritebackPasswordSHA256>")) {
                                                // The identity field is only remembered here. It
                                                // gets no regular column in this loop and does not
                                                // trigger the super-field output. It is appended at
                                                // the end as an obscured key column.
                                                if (fid.sql.isIdentity)
                                                {
                                                    fiKey = fid;
                                                }
                                                else if (fid.dataType != Schema.Field.CalDataType.Integer || !fid.comment.Contains("<[DriverField:"))
                                                {
                                                    // uniqueKeysCnt counts schema-unique or SQL-unique
                                                    // fields regardless of visibility. A hidden unique
                                                    // field therefore also counts toward the total, and
                                                    // any count other than one rules out the unique-key
                                                    // edit column.
                                                    if (fid.isUnique || fid.sql.isUnique)
                                                    {
                                                        fiUnique = fid;
                                                        uniqueKeysCnt++;
                                                    }
                                                    // The super-field output is added once, just before
                                                    // the first ordinary output, and the flag is then
                                                    // cleared. This makes it the leftmost column and
                                                    // keeps it from being added twice.
                                                    if (showSuperField && (fiSuper != null))
                                                    {
                                                        oi = new galrarix.Query.Command.OutputItem(fiSuper.codePath, galrarix.Query.Command.OutputFunction.None);
                                                        oi.name = fiSuper.name;
                                                        oi.hidden = true;
                                                        query.output.Add(oi);
                                                        showSuperField = false;
                                                    }
                                                    // The output path is "/" plus the field code, and
                                                    // the name is the code itself. Repeated names
                                                    // created by the colour and image handling are made
                                                    // unique only after all outputs exist.
                                                    oi = new galrarix.Query.Command.OutputItem("/" + fid.code, galrarix.Query.Command.OutputFunction.None);
                                                    oi.name = fid.code;
                                                    // Totals are copied only when the field sets them.
                                                    // Otherwise the output keeps its own default.
                                                    if (fid.behaviour.output.showTotals != galrarix.Schema.Field.OutputShowTotal.None) {
                                                        oi.showTotal = fid.behaviour.output.showTotals;
                                                    }
                                                    // For FM tables of the System product, file-name
                                                    // columns are obscured. This test runs before the
                                                    // visibility check, but the column is only added
                                                    // when the field is visible.
                                                    if (fid.code.EndsWith("_FileName") && pi.code.Equals("System", StringComparison.OrdinalIgnoreCase) && ti.code.StartsWith("FM")) {
                                                        oi.IsObscured(true);
                                                    }
                                                    // A field that is hidden or suppressed stops here.
                                                    // It gets no column, no sort key, no lookup
                                                    // description and no filter prompt. An invisible
                                                    // field can still trigger the super-field output
                                                    // above, because that step runs first.
                                                    if (fid.visible)
                                                    {
                                                        if (fid.behaviour.suppressCondition.Trim().Length == 0 || fid.behaviour.suppressCondition.Replace(" ", "").Equals("{?Filter.Mode}=\"Writeback\""))
                                                        {
                                                        // Columns for the modifying user and the created or
                                                        // modified dates stay in the query but are obscured.
                                                        // The two date tags are matched without their
                                                        // closing bracket, so variants that carry a value
                                                        // also match.
                                                        if (fid.comment.Contains("<WritebackUserModified>") || fid.comment.Contains("<WritebackModifiedDate") || fid.comment.Contains("<WritebackCreatedDate"))
                                                        {
                                                            oi.IsObscured(true);
                                                        }
                                                        if (fid.comment.Contains("<WritebackMultiCheckbox>"))
                                                        {
                                                            // Multi-checkbox fields get the ValueListCode calc
                                                            // attribute. The same comment tag later exempts them
                                                            // from the width tag and from the extra
                                                            // lookup-description column.
                                                            oi.attributes.calc = "ValueListCode";
                                                        }
                                                        // A colour field is emitted twice. The raw value is
                                                        // added hidden, and a visible Html expression then
                                                        // reads it by name (colorName) to paint a swatch.
                                                        // The expression refers to the hidden item's name,
                                                        // so the raw item must be added first.
                                                        if (fid.comment.Contains("<WritebackColorHtml"))
                                                        {
                                                            oi.hidden = true;
                                                            query.output.Add(oi);
                                                            string colorName = oi.name;
                                                            oi = new galrarix.Query.Command.OutputItem(fid.code, galrarix.Query.Command.OutputFunction.Expression);
                                                            oi.attributes.caption = fid.description.getTextGroomed();
                                                            oi.name = colorName + "Html";
                                                            oi.dataType = Schema.Field.CalDataType.HTML;
                                                            oi.expression = new galrarix.Query.Command.Expression();
                                                            // For example, with a field "Shade" the hidden raw
                                                            // column keeps the name "Shade", and the visible
                                                            // column "ShadeHtml" builds a 15-pixel rounded div.
                                                            // The div's background is the stored colour value
                                                            // and its text is transparent, so only the swatch
                                                            // shows.
                                                            oi.expression.buffer = "\"<div style='width:15px;border-radius:3px;color:transparent;background-color:\" +  {%" + colorName + "} + \";'>☐</div>\"";
                                                        }
                                                        else if (fid.comment.Contains("<WritebackFileImage>"))
                                                        {
                                                            // The raw image column is kept hidden so that the
                                                            // view-button expression can read it through
                                                            // {%code}.
                                                            oi.hidden = true;
                                                            query.output.Add(oi);
                                                            // cInline counts file-image columns in this table.
                                                            // It gives each view button a distinct
                                                            // "MyViewButton<n>" identifier, so buttons on the
                                                            // same page do not collide.
                                                            cInline++;
                                                            oi = new galrarix.Query.Command.OutputItem(fid.code, galrarix.Query.Command.OutputFunction.Expression);
                                                            string fileNameCode = "";
                                                            string fileTypeCode = "";
                                                            string fileSizeCode = "";
                                                            // The file name, type and size fields are looked up
                                                            // first among the fields after this image, and the
                                                            // search stops at the next image field. This pairs
                                                            // each image with its own metadata when a table
                                                            // holds several files.
                                                            for (int k = ti.field.items.IndexOf(fid) + 1; k < ti.field.items.Count; k++)
                                                            {
                                                                if (ti.field.items[k].comment.Contains("<WritebackFileName>")) { fileNameCode = "{%" + ti.field.items[k].code + "}"; }
                                                                else if (ti.field.items[k].comment.Contains("<WritebackFileType>")) { fileTypeCode = "{%" + ti.field.items[k].code + "}"; }
                                                                else if (ti.field.items[k].comment.Contains("<WritebackFileSize>")) { fileSizeCode = "{%" + ti.field.items[k].code + "}"; }
                                                                else if (ti.field.items[k].comment.Contains("<WritebackFileImage>")) { break; }
                                                            }
                                                            // When nothing follows the image, the whole table is
                                                            // searched instead. The search stops as soon as all
                                                            // three fields are found.
                                                            if (fileNameCode.Length == 0 && fileTypeCode.Length == 0 && fileSizeCode.Length == 0)
                                                            {
                                                                // In this full scan, later matches overwrite earlier
                                                                // ones until all three are set. The scan does not
                                                                // stop at other image fields, so metadata fields
                                                                // placed beside another image are also accepted.
                                                                for (int k = 0; k < ti.field.items.Count; k++)
                                                                {
                                                                    if (ti.field.items[k].comment.Contains("<WritebackFileName>")) { fileNameCode = "{%" + ti.field.items[k].code + "}"; }
                                                                    else if (ti.field.items[k].comment.Contains("<WritebackFileType>")) { fileTypeCode = "{%" + ti.field.items[k].code + "}"; }
                                                                    else if (ti.field.items[k].comment.Contains("<WritebackFileSize>")) { fileSizeCode = "{%" + ti.field.items[k].code + "}"; }
                                                                    if (fileNameCode.Length > 0 && fileTypeCode.Length > 0 && fileSizeCode.Length > 0) { break; }
                                                                }
                                                            }
                                                            // The view button starts from the
                                                            // DocumentViewButton.txt resource. The replacements
                                                            // below fill the MyViewButton, {%FileImage},
                                                            // {%FileName}, {%FileType} and {%FileSize}
                                                            // placeholders wherever the template holds them.
                                                            string viewButton = Resources.GetText("DocumentViewButton.txt");
                                                            if (fid.comment.Contains("<ReportImageThumbnail>"))
                                                            {
                                                                // With the thumbnail tag, the resource template is
                                                                // replaced by a 40x40 image preview. The preview
                                                                // appears only when the file name is non-empty. The
                                                                // image value is registered with UrlRegisterId under
                                                                // a new Guid and served through the Content endpoint
                                                                // as image/png.
                                                                viewButton = "iif( len({%FileName})>0 \r\n" +
                                                                    ",\"<img style='height:40px;width:40px;object-fit:cover;' src='{_System.Rest.URL}/Content/\"\r\n" +
                                                                    "+ \"?urlRegId=\" + UrlRegisterId( Guid(),{%FileImage} )\r\n" +
                                                                    "+ \"&contentType=image/png\"\r\n" +
                                                                    "+ \"'>\",\"\")";
                                                                // The thumbnail template is given the image type
                                                                // when one is known. Otherwise ".png" is used; the
                                                                // generic replacement below falls back to "pdf".
                                                                if (fileTypeCode.Length > 0) { viewButton = viewButton.Replace("{%FileType}", fileTypeCode); }
                                                                else { viewButton = viewButton.Replace("{%FileType}", Data.QuoteProtect(".png", "\"")); }
                                                            }
                                                            // The placeholders are replaced with field
                                                            // references. Absent metadata falls back to the
                                                            // quoted field code as the name, "pdf" as the type
                                                            // and -1 as the size.
                                                            viewButton = viewButton.Replace("MyViewButton", "MyViewButton" + cInline.ToString());
                                                            viewButton = viewButton.Replace("{%FileImage}", "{%" + fid.code + "}");
                                                            if (fileNameCode.Length > 0) { viewButton = viewButton.Replace("{%FileName}", fileNameCode); }
                                                            else { viewButton = viewButton.Replace("{%FileName}", Data.QuoteProtect(fid.code, "\"")); }
                                                            if (fileTypeCode.Length > 0) { viewButton = viewButton.Replace("{%FileType}", fileTypeCode); }
                                                            else { viewButton = viewButton.Replace("{%FileType}", Data.QuoteProtect("pdf", "\"")); }
                                                            if (fileSizeCode.Length > 0) { viewButton = viewButton.Replace("{%FileSize}", fileSizeCode); }
                                                            else { viewButton = viewButton.Replace("{%FileSize}", "-1"); }
                                                            // The visible expression column takes the field
                                                            // description as its caption and HTML as its data
                                                            // type, so the view button renders as markup.
                                                            oi.attributes.caption = fid.description.getTextGroomed();
                                                            oi.dataType = Schema.Field.CalDataType.HTML;
                                                            oi.expression = new galrarix.Query.Command.Expression();
                                                            oi.expression.buffer = viewButton;
                                                        }
                                                    
                                                        int colWidth=0;
                                                        // The width tag is ignored for dropdown and
                                                        // multi-checkbox fields. The parsed value is
                                                        // clamped: negative values become 0, and values over
                                                        // 2000 fall back to 300, so an absurd width does not
                                                        // stretch the grid.
                                                        if (fid.comment.Contains("<WritebackColWidth:") && !fid.comment.Contains("<WritebackDropdownList>") && !fid.comment.Contains("<WritebackMultiCheckbox>") && Strings.FindBlock("<WritebackColWidth:", "/>", ref fid.comment, out _, out string width)) {
                                                            // For example, "<WritebackColWidth:120/>" gives 120,
                                                            // -5 becomes 0 so no width format is applied, and
                                                            // 2500 becomes 300. FindBlock is the last test in
                                                            // the condition, so it runs only when the tag is
                                                            // present and the field is neither a dropdown nor a
                                                            // multi-checkbox.
                                                            colWidth = Data.ValInt(width);
                                                            if (colWidth<0) { colWidth = 0; }
                                                            if (colWidth>2000) { colWidth = 300; }
                                                        }
                                                        if (!fid.comment.Contains("<WritebackDisplayFormat:"))
                                                        {
                                                            // Integers without an explicit display format get
                                                            // thousands separators, e.g. 1234567 shows as
                                                            // 1,234,567. colWidth is reset to 0 because the
                                                            // width has already been applied with this format,
                                                            // so the plain-width branch below does not apply it
                                                            // again.
                                                            if (fid.dataType == Schema.Field.CalDataType.Integer)
                                                            {
                                                                galrarix.Query.Command.OutputFormat of = new galrarix.Query.Command.OutputFormat();
                                                                of.fNumber.SetFormatBasedOnTemplate("#,##0");
                                                                oi.attributes.SetFormat(of, colWidth, "", false, "", "");
                                                                colWidth = 0;
                                                            }

                                                        }
                                                        // With a display format tag, number-based fields use
                                                        // the value as a number template and date-based
                                                        // fields use it as a date pattern, each together
                                                        // with any column width. For other base types no
                                                        // format is set. The width-only branch is not
                                                        // reached either, so such a field ends up with no
                                                        // width.
                                                        if (fid.comment.Contains("<WritebackDisplayFormat:"))
                                                        {
                                                            if (Strings.FindBlock("<WritebackDisplayFormat:", "/>", ref fid.comment, out _, out string format)) {
                                                                if (fid.dataTypeBase == Schema.Field.CalDataTypeBase.Number) {
                                                                    galrarix.Query.Command.OutputFormat of = new galrarix.Query.Command.OutputFormat();
                                                                    of.fNumber.SetFormatBasedOnTemplate(format);
                                                                    oi.attributes.SetFormat(of, colWidth, "", false, "", "");
                                                                }
                                                                else if ((fid.dataTypeBase == Schema.Field.CalDataTypeBase.Date) || (fid.dataTypeBase == Schema.Field.CalDataTypeBase.Date)) {
                                                                    galrarix.Query.Command.OutputFormat of = new galrarix.Query.Command.OutputFormat();
                                                                    // Date formats replace the numeric part with a fresh
                                                                    // object, so only the date pattern takes effect.
                                                                    of.fNumber = new galrarix.Query.Command.OutputFormatNumber();
                                                                    of.fDate.format = format;
                                                                    oi.attributes.SetFormat(of, colWidth, "", false, "", "");
                                                                }
                                                            }
                                                        }
                                                        else if (colWidth>0) {
                                                            // In the width-only format, both the date and number
                                                            // parts are set to null so that only the column
                                                            // width is passed on. Integer fields never reach
                                                            // this branch with a width, because the integer
                                                            // format above already applied it and reset
                                                            // colWidth.
                                                            galrarix.Query.Command.OutputFormat of = new galrarix.Query.Command.OutputFormat();
                                                            of.fDate = null;
                                                            of.fNumber = null;
                                                            oi.attributes.SetFormat(of, colWidth, "", false, "", "");
                                                        }
                                                        // File type, size and name columns are obscured.
                                                        // They stay in the query because the view-button
                                                        // expression reads them by name.
                                                        if (fid.comment.Contains("<WritebackFileType>") || fid.comment.Contains("<WritebackFileSize>")) {
                                                            oi.IsObscured(true);
                                                        }
                                                        else if (fid.comment.Contains("<WritebackFileName>")) {
                                                            oi.IsObscured(true);
                                                        }
                                                        // Key and mandatory fields collected in the first
                                                        // pass become the primary sort keys, up to seven of
                                                        // them. Date keys sort descending (negative order),
                                                        // so the newest rows come first.
                                                        if ((uniqueKeyFilterCnt > 0) && (fieldTop.Contains("\t" + oi.codePath + "\t"))) {
                                                            if (sortCnt < 7)
                                                            {
                                                                sortCnt++;
                                                                oi.sort = sortCnt;
                                                                try
                                                                {
                                                                    if (fid.dataTypeBase == Schema.Field.CalDataTypeBase.Date) {
                                                                        oi.sort = -sortCnt;
                                                                    }
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                        else if ((sortCnt <= 3) && (fidCount < 5)) {
                                                            try
                                                            {
                                                                if ((fid.dataTypeBase == Schema.Field.CalDataTypeBase.String)
                                                                    && (fid.sql.length>0) && (fid.sql.length <= 100))
                                                                {
                                                                    sortCnt++;
                                                                    oi.sort = sortCnt;
                                                                }
                                                                else if (fid.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                                                {
                                                                    sortCnt++;
                                                                    oi.sort = sortCnt;
                                                                }
                                                                else if (fid.dataTypeBase == Schema.Field.CalDataTypeBase.Date || fid.dataTypeBase == Schema.Field.CalDataTypeBase.Date) {
                                                                    sortCnt++;
                                                                    oi.sort = -sortCnt;
                                                                }
                                                            }
                                                            catch { }
                                                        }
                                                        // Fields whose output restriction is Suppress are
                                                        // processed for sort and caption but not added as
                                                        // columns. A colour or image field with this
                                                        // restriction still has its hidden raw column added
                                                        // above.
                                                        if (fid.behaviour.output.restrict != galrarix.Schema.Field.OutputRestrictions.Suppress) {
                                                            // Captions are word-wrapped at about 10 characters
                                                            // only when the product has no dictionary. With a
                                                            // dictionary, captions are expected to be
                                                            // translated, so their text is left unchanged.
                                                            if (addQuickFilter) 
                                                            { 
                                                                try
                                                                {
                                                                    string srcCaption = "";
                                                                    // A caption already set on the output, such as the
                                                                    // one for colour or image expression columns, is
                                                                    // wrapped in preference to the description. Text
                                                                    // that already has a line break is left alone, and
                                                                    // so is text with no space.
                                                                    if (oi.attributes.caption.Length > 0) { 
                                                                        srcCaption = oi.attributes.caption;
                                                                    }
                                                                    else {
                                                                        srcCaption = fid.description.getTextGroomed();
                                                                    }
                                                                    if ((srcCaption.Contains(" ")) && (!srcCaption.Contains("\n")) && (!srcCaption.Contains("\r")))
                                                                    {
                                                                        string wraped = Strings.WordWrap2(srcCaption,10);
                                                                        if (!wraped.Equals(srcCaption))
                                                                        {
                                                                            oi.attributes.caption = wraped;
                                                                        }
                                                                    }
                                                                } catch { }
                                                            }
                                                            query.output.Add(oi); 
                                                        }

                                                        // A lookup field followed directly by a tunnel field
                                                        // gets an extra obscured column that shows a
                                                        // descriptive field from the linked table.
                                                        if (fid.lookup.category==Schema.Field.ItemLookupCategory.Lookup) {
                                                            // fidCount was already incremented for this node, so
                                                            // ths[fidCount] is the next node.
                                                            if (fidCount < ths.Count) {
                                                                try {
                                                                    galrarix.Schema.Hierarchy.Node fidNext = ths[fidCount];
                                                                    if (fidNext.category == Schema.Hierarchy.Category.Field) {
                                                                        if ((fidNext.field != null)) {
                                                                            if (fidNext.field.item != null) {
                                                                                // The extra column needs the next node to be a join
                                                                                // field, which serves as the tunnel in the path. The
                                                                                // lookup field must also not be a multi-checkbox.
                                                                                if ((fidNext.field.item.category == Schema.Field.Category.Join) && (!fid.comment.Contains("<WritebackMultiCheckbox>"))) {
                                                                                    galrarix.Schema.Field.Item ftun = fidNext.field.item;
                                                                                    galrarix.Schema.Table.Item titunPrim;
                                                                                    galrarix.Schema.Field.Item fid3;
                                                                                    galrarix.Schema.Field.Item fid4;
                                                                                    string cp = "";
                                                                                    // Line breaks and tabs in the caption are collapsed
                                                                                    // to spaces. The double-space replace runs twice, so
                                                                                    // runs of up to four spaces shrink to one.
                                                                                    string titleAdd = fid.description.getTextGroomed().Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Replace("  ", " ").Replace("  ", " ") + "\r\n";
                                                                                    // The linked table comes from the lookup's linkID,
                                                                                    // and its key field comes from link2ID. If either is
                                                                                    // missing, cp stays empty and no column is added.
                                                                                    // The caption starts with the lookup field's
                                                                                    // description and a line break, and the description
                                                                                    // field's text follows, for example
                                                                                    // "Customer\r\nName".
                                                                                    if ((pi.table.FindID(fid.lookup.linkID, out titunPrim)) && (titunPrim.field.FindID(fid.lookup.link2ID, out fid3))) {
                                                                                        if (fid3.lookup.category == Schema.Field.ItemLookupCategory.FieldList) {
                                                                                            // For an item-list lookup, the second list entry
                                                                                            // names the description field. That field must be a
                                                                                            // visible, local, unlinked string.
                                                                                            if (fid3.lookup.linkList.items.Count > 1 && (titunPrim.field.FindID(fid3.lookup.linkList.items[1].ID, out fid4)) && (fid4.category == Schema.Field.Category.Field && fid4.visible && fid4.dataType == Schema.Field.CalDataType.String && fid4.linkID.Equals(Guid.Empty))) {
                                                                                                // The path has the form "/<table>*<tunnel>/<field>";
                                                                                                // the tunnel part is left out when the tunnel has no
                                                                                                // code.
                                                                                                cp = "/" + titunPrim.code;
                                                                                                if (ftun.code.Length > 0) { cp += "*" + ftun.code; }
                                                                                                cp += "/" + fid4.code;
                                                                                                titleAdd += fid4.description.getTextGroomed().Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Replace("  ", " ").Replace("  ", " ").Trim();
                                                                                            }
                                                                                        }
                                                                                        else if (fid3.lookup.category == Schema.Field.ItemLookupCategory.Lookup)
                                                                                        {
                                                                                            // For a table lookup, the first visible local field
                                                                                            // after the linked key is used as the description.
                                                                                            for (int i = titunPrim.field.FindIDIndex(fid3.ID) + 1; i < titunPrim.field.items.Count; i++) {
                                                                                                fid4 = titunPrim.field.items[i];
                                                                                                if (fid4.category == Schema.Field.Category.Field && fid4.visible && (fid4.dataType == Schema.Field.CalDataType.String || fid4.sql.join.Length <= 0 || fid4.linkID.Equals(Guid.Empty) || fid4.isUnique)) {
                                                                                                    cp = "/" + titunPrim.code;
                                                                                                    if (ftun.code.Length > 0) { cp += "*" + ftun.code; }
                                                                                                    cp += "/" + fid4.code;
                                                                                                    titleAdd += fid4.description.getTextGroomed().Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Replace("  ", " ").Replace("  ", " ");
                                                                                                    break;
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                    // An exception anywhere in this look-ahead, such as
                                                                                    // a missing object on the path, is swallowed. The
                                                                                    // field keeps its own column and simply gets no
                                                                                    // description column.
                                                                                    if (cp.Length > 0) {
                                                                                        oi = new galrarix.Query.Command.OutputItem(cp, galrarix.Query.Command.OutputFunction.None);
                                                                                        oi.IsObscured(true);
                                                                                        oi.attributes.caption = titleAdd;
                                                                                        query.output.Add(oi);
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                        // A field is considered for a prompt only when its
                                                        // filter restriction is not None. The conditions
                                                        // inside narrow the choice further.
                                                        if ((fid.behaviour.filter.restrict != galrarix.Schema.Field.FilterRestrictions.None))
                                                        {
                                                            // A filter prompt is made only for mandatory or
                                                            // unique fields, or for fields tagged as filter
                                                            // prompts.
                                                            if ((fid.behaviour.filter.IsMandatory(query.mode))
                                                                || fid.isUnique
                                                                || fid.comment.Contains("<WritebackFilterPrompt>")
                                                                || fid.comment.Contains("<ReportFilter>")
                                                                )
                                                            {
                                                                // Data filters use IsLike on the field path and
                                                                // carry both the table and the field as details.
                                                                fi = new galrarix.Query.Command.FilterItem("/" + fid.code, galrarix.Query.Command.FilterOperator.IsLike);
                                                                fi.details = new galrarix.Query.Command.Objects.ItemDetails(ti, fid);
                                                                if (!fid.visible)
                                                                {
                                                                    fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Hide;
                                                                }
                                                                string val1 = fid.behaviour.filter.defaultValue1;
                                                                string val2 = fid.behaviour.filter.defaultValue2;
                                                                // Default values holding a Writeback conditional
                                                                // keep only the branch used outside Writeback mode.
                                                                // The ##ELSE text wins; a "not Writeback" condition
                                                                // keeps the text between ")" and ##ENDIF; any other
                                                                // form yields an empty value. "<ALL>" anywhere
                                                                // inside braces collapses to "<ALL>".
                                                                if ((val1.Contains("{")) && (val1.Contains("}")))
                                                                {
                                                                    if (val1.Contains("<ALL>"))
                                                                    {
                                                                        val1 = "<ALL>";
                                                                    }
                                                                    else if (val1.Contains("##IF(") && val1.Contains("\"Writeback\""))
                                                                    {
                                                                        if (val1.Contains("##ELSE"))
                                                                        {
                                                                            // For example,
                                                                            // "##IF({?Filter.Mode}="Writeback")A##ELSE B##ENDIF"
                                                                            // becomes "B": the text after ##ELSE is kept,
                                                                            // ##ENDIF is removed, and the result is trimmed.
                                                                            val1 = Strings.MidZ(val1, val1.IndexOf("##ELSE") + ("##ELSE").Length, val1.Length);
                                                                            val1 = val1.Replace("##ENDIF", "").Trim();
                                                                        }
                                                                        else if (val1.Contains("<>") || val1.Contains("!="))
                                                                        {
                                                                            // For the not-equal form, the text between the first
                                                                            // ")" and ##ENDIF is kept. For example,
                                                                            // "##IF({?Filter.Mode}<>"Writeback")C##ENDIF" gives
                                                                            // "C".
                                                                            if (Strings.FindBlock(")", "##ENDIF", ref val1, out _, out string val1s))
                                                                            {
                                                                                val1 = val1s.Trim();
                                                                            }
                                                                            else
                                                                            {
                                                                                val1 = "";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            val1 = "";
                                                                        }
                                                                    }

                                                                }
                                                                // val2 follows the same rules except that the
                                                                // not-equal form is not handled. Without ##ELSE, a
                                                                // Writeback conditional in val2 always becomes
                                                                // empty.
                                                                if ((val2.Contains("{")) && (val2.Contains("}")))
                                                                {
                                                                    if (val2.Contains("<ALL>"))
                                                                    {
                                                                        val2 = "<ALL>";
                                                                    }
                                                                    else if (val2.Contains("##IF(") && val2.Contains("\"Writeback\""))
                                                                    {
                                                                        if (val2.Contains("##ELSE"))
                                                                        {
                                                                            val2 = Strings.MidZ(val2, val2.IndexOf("##ELSE") + ("##ELSE").Length, val2.Length);
                                                                            val2 = val2.Replace("##ENDIF", "");
                                                                            val2 = val2.Trim();
                                                                        }
                                                                        else
                                                                        {
                                                                            val2 = "";
                                                                        }
                                                                    }
                                                                }
                                                                // A mandatory filter left with no default gets
                                                                // "<ALL>", so the report can run without the user
                                                                // typing a value.
                                                                if ((val1.Length == 0) && (val2.Length == 0) && fid.behaviour.filter.IsMandatory(query.mode))
                                                                {
                                                                    val1 = "<ALL>";
                                                                }
                                                                // A single-value filter carries only val1. Other
                                                                // filters carry val1 and val2 as a pair, even when
                                                                // both are empty.
                                                                if (fid.behaviour.filter.IsSingleValuesOnly(query.mode) || fid.comment.Contains("<WritebackFilterSingle>"))
                                                                {
                                                                    fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                                                                    fi.items.Add(new galrarix.Query.Command.FilterValue(val1));
                                                                }
                                                                else
                                                                {
                                                                    fi.items.Add(new galrarix.Query.Command.FilterValue(val1));
                                                                    fi.items.Add(new galrarix.Query.Command.FilterValue(val2));
                                                                }

                                                                // The dropdown tag turns on a pick list for this
                                                                // filter.
                                                                if (fid.comment.Contains("<WritebackFilterDropdown>"))
                                                                {
                                                                    fi.PickListBufferSet(true, "", true, true, false, false,false);
                                                                }

                                                                // The filter is named after the field code. Filters
                                                                // are added in hierarchy order, after the super
                                                                // filter.
                                                                fi.name = fid.code;
                                                                query.filter.Add(fi);
                                                            }
                                                        }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The identity column is added after all regular outputs and lookup columns,
                    // and it is obscured. The same object is kept in oiKey so that the edit column
                    // can rename it and refer to it.
                    if (fiKey != null) {
                        oiKey = new galrarix.Query.Command.OutputItem("/" + fiKey.code, galrarix.Query.Command.OutputFunction.None);
                        oiKey.IsObscured(true);
                        query.output.Add(oiKey);
                    }
                    // Runs after every output is added, so the duplicate names produced above
                    // (such as raw and expression columns) get unique names before edit columns
                    // look them up by name.
                    galrarix.Query.Library.Output.UniqueNamesAutoCreate(query, false);

                    try
                    {
                        // The Split filter offers one pick-list option per existing filter
                        // description, joined with "|". It must be built after all data filters
                        // are added and before the system filters below are appended, or it would
                        // list them as well.
                        if (query.filter.items.Count > 0)
                        {
                            fi = new galrarix.Query.Command.FilterItem("/__sysFldString", galrarix.Query.Command.FilterOperator.Equal);
                            string fiOptions = "";
                            foreach (galrarix.Query.Command.FilterItem filterItem in query.filter.items)
                            {
                                // Descriptions are flattened to one line with double spaces
                                // reduced, so each becomes one pick-list entry. For example,
                                // filters described "Region" and "Order Date" give
                                // "[_PickList_Y:Region|Order Date_][_PickST:_]". The super filter
                                // is included. Filters with an empty description are left out, and
                                // if no filter has a description, no Split filter is added.
                                string filterDescription = galrarix.Query.Library.Filter.GetDescription(filterItem).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace("  ", " ").Replace("  ", " ").Trim();
                                if (filterDescription.Length > 0)
                                {
                                    if (fiOptions.Length > 0) { fiOptions += "|"; }
                                    fiOptions += filterDescription;
                                }
                            }
                            if (fiOptions.Length > 0)
                            {
                                fi.attributes.options = "[_PickList_Y:" + fiOptions + "_][_PickST:_]";
                                fi.name = "Split";
                                fi.attributes.description = "Split";
                                fi.items.Add(new galrarix.Query.Command.FilterValue(""));
                                fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;

                                query.filter.Add(fi);
                            }

                        }
                    }
                    catch { }
                    // The show-obscured switch is added only once, and only if at least one output
                    // is obscured.
                    foreach (galrarix.Query.Command.OutputItem oix in query.output.items) {
                        if (oix.IsObscured()) {
                            fi = new galrarix.Query.Command.FilterItem("/__sysFldOutputShowObscured", galrarix.Query.Command.FilterOperator.Equal);
                            fi.attributes.options = "[_PickList_Y:_][_PickMS:_]";
                            fi.name = "ShowObsOutputs";
                            fi.items.Add(new galrarix.Query.Command.FilterValue(""));
                            query.filter.Add(fi);
                            break;
                        }
                    }

                    // The hide, sort and selected-output switches are added to every table query
                    // after the Split and show-obscured filters. Each is a multi-select pick list
                    // with one empty value.
                    fi = new galrarix.Query.Command.FilterItem("/__sysFldOutputHide", galrarix.Query.Command.FilterOperator.Equal);
                    fi.attributes.options = "[_PickList_Y:_][_PickMS:_]";
                    fi.name = "HideOutputs";
                    fi.items.Add(new galrarix.Query.Command.FilterValue(""));
                    query.filter.Add(fi);

                    fi = new galrarix.Query.Command.FilterItem("/__sysFldOutputSort", galrarix.Query.Command.FilterOperator.Equal);
                    fi.attributes.options = "[_PickList_Y:_][_PickMS:_]";
                    fi.name = "SortOutputs";
                    fi.items.Add(new galrarix.Query.Command.FilterValue(""));
                    query.filter.Add(fi);

                    fi = new galrarix.Query.Command.FilterItem("/__sysFldOutputSelected", galrarix.Query.Command.FilterOperator.Equal);
                    fi.attributes.options = "[_PickList_Y:_][_PickMS:_]";
                    fi.name = "SelectedOutputs";
                    fi.items.Add(new galrarix.Query.Command.FilterValue(""));
                    query.filter.Add(fi);

                    // The entry form defaults are 700 for height, -1 for width and no column
                    // count. The tags are read only when the table comment contains
                    // "<WritebackForm", a prefix shared by all three tags. For example,
                    // "<WritebackFormColumns: 2/>" gives "&fieldsPerLine=2" because that value is
                    // trimmed, while width and height are used untrimmed.
                    string qform = "";
                    string qformHeight = "700";
                    string qformWidth = "-1";
                    if (ti.comment.Contains("<WritebackForm")) { 
                        if (Strings.FindBlock("<WritebackFormColumns:", "/>", ref ti.comment, out _, out string strs)) {
                            qform = "&fieldsPerLine=" + strs.Trim();
                        }
                        if (Strings.FindBlock("<WritebackFormWidth:", "/>", ref ti.comment, out _, out string strs2)) {
                            qformWidth = strs2;
                        }
                        if (Strings.FindBlock("<WritebackFormHeight:", "/>", ref ti.comment, out _, out string strs3))
                        {
                            qformHeight = strs3;
                        }
                    }

                    // The edit column is keyed by identity when the table allows writeback and is
                    // not suppressed in Writeback mode. The key output is renamed with "_ID"
                    // before the expression refers to it by name.
                    if ((oiKey != null) && (ti.behaviour.allowWriteBack) && (!ti.behaviour.suppressCondition.Contains("{?Filter.Mode}=\"Writeback\""))) {
                        // For example, a key output named "RowNo" becomes "RowNo_ID", the edit
                        // column becomes "Edit_RowNo_ID", and #key# becomes {%RowNo_ID}.
                        oiKey.name = oiKey.name + "_ID";
                        oiEdit = new galrarix.Query.Command.OutputItem("",galrarix.Query.Command.OutputFunction.None);
                        oiEdit.function = galrarix.Query.Command.OutputFunction.Expression;
                        oiEdit.expression = new galrarix.Query.Command.Expression();
                        // The template's #key# becomes a field reference to the renamed key
                        // column. The remaining nested Replace calls are left in the expression
                        // and run for each row.
                        string exp = htmlEditGridTop.Replace("#key#", "{%" + oiKey.name + "}");
                        if (fiSuper != null) {
                            // With a super field, a fourth Replace is wrapped around the
                            // expression. It substitutes @superValue@ with the URL-encoded
                            // super-field value, so the edit form opens in the same super context.
                            // The ReplaceFirst call adds the extra opening "Replace(" that the
                            // inserted argument pair needs.
                            exp = exp.Replace("&tablecode", "&supercode=@superValue@&tablecode");
                            exp = Strings.ReplaceFirst(exp, "Replace(\r\n", "Replace(Replace(\r\n");
                            exp = exp.Replace(",\"@key@\"", ",\"@superValue@\",UrlEncode( {%" + fiSuper.codePath + "} ))\r\n,\"@key@\"");
                        }
                        exp = exp.Replace("#tableCode#", ti.code);
                        // The title ends up inside the single-quoted first argument of
                        // FormEditWinShow in the icon's onclick, so apostrophes are removed from
                        // it.
                        exp = exp.Replace("#title#", pti.title.Replace("'", ""));
                        oiEdit.expression.buffer = exp;
                        oiEdit.name = "Edit_" + oiKey.name;
                        oiEdit.codePath = oiEdit.name;
                        oiEdit.dataType = Schema.Field.CalDataType.HTML;
                        galrarix.Query.Command.OutputFormat of = new galrarix.Query.Command.OutputFormat();
                        // The identity edit column gets width 12 and the unique-key one gets width
                        // 15. The format object itself keeps its defaults.
                        oiEdit.attributes.SetFormat(of, 12, "", false, "", "");
                        // The edit column is inserted at index 0 so it is the first grid column.
                        query.output.items.Insert(0,oiEdit);
                        // The header assets receive the table's form size and column count. When a
                        // detail table was found, the grid-edit URL also gets the Writeback detail
                        // query. For example, tableDetailCode "Lines" places
                        // "&queryDetail=_Writeback&tablecodeDetail=Lines" right after the table
                        // code and any extra new-record parameters.
                        string dexp = htmlAssets.Replace("#dataEntryColumns#", qform).Replace("#dataEntryWidth#", qformWidth).Replace("#dataEntryHeight#", qformHeight);
                        if (tableDetailCode.Length > 0)
                        {
                            dexp = dexp.Replace("#tableDetail#", "&queryDetail=_Writeback&tablecodeDetail=" + tableDetailCode);
                        }
                        else { 
                            dexp = dexp.Replace("#tableDetail#", ""); 
                        }
                        // The toolbar header is turned on only in the edit-column branches, so
                        // tables without an edit column get no add or grid-edit buttons.
                        // #queryuniquecode# takes the item's unique code as it stands at this
                        // point.
                        pti.customHtmlHeaderEnabled = true;
                        pti.customHtmlHeader = dexp.Replace("#product#", pi.code).Replace("#table#", ti.code).Replace("#queryuniquecode#", pti.codeUnique);
                    }
                    else if ((uniqueKeysCnt==1) && (fiUnique != null) && ti.behaviour.allowWriteBack) {
                        oiEdit = new galrarix.Query.Command.OutputItem("",galrarix.Query.Command.OutputFunction.None);
                        oiEdit.function = galrarix.Query.Command.OutputFunction.Expression;
                        oiEdit.expression = new galrarix.Query.Command.Expression();
                        string exp = htmlEditGridTop.Replace("#key#", "{%" + fiUnique.code + "}");
                        exp = exp.Replace("&editid=", "&editkey=");
                        exp = exp.Replace("#tableCode#", ti.code);
                        if (fiSuper != null) {
                            exp = exp.Replace("&tablecode", "&supercode=@superValue@&tablecode");
                            exp = Strings.ReplaceFirst(exp, "Replace(\r\n", "Replace(Replace(\r\n");
                            exp = exp.Replace(",\"@key@\"", ",\"@superValue@\",UrlEncode( {%" + fiSuper.codePath + "} ))\r\n,\"@key@\"");
                        }
                        exp = exp.Replace("#title#", pti.title.Replace("'", ""));
                        oiEdit.expression.buffer = exp;
                        oiEdit.name = "Edit_" + fiUnique.code;
                        oiEdit.codePath = oiEdit.name;
                        oiEdit.dataType = Schema.Field.CalDataType.HTML;
                        galrarix.Query.Command.OutputFormat of = new galrarix.Query.Command.OutputFormat();
                        oiEdit.attributes.SetFormat(of, 15, "", false, "", "");
                        query.output.items.Insert(0,oiEdit);
                        string dexp = htmlAssets.Replace("#dataEntryColumns#", qform).Replace("#dataEntryWidth#", qformWidth).Replace("#dataEntryHeight#", qformHeight);
                        if (tableDetailCode.Length > 0)
                        {
                            dexp = dexp.Replace("#tableDetail#", "&queryDetail=_Writeback&tablecodeDetail=" + tableDetailCode);
                        }
                        else {
                            dexp = dexp.Replace("#tableDetail#", "");
                        }

                        // The header assets that hold the add and grid-edit buttons are attached
                        // only when there is no super field.
                        if (fiSuper == null)
                        {
                            pti.customHtmlHeaderEnabled = true;
                            pti.customHtmlHeader = dexp.Replace("#product#", pi.code).Replace("#table#", ti.code).Replace("#queryuniquecode#", pti.codeUnique);
                        }
                    }

                    pti.queryItem = query;

                    // Every table item gets the same prompt layout: three prompts per row,
                    // multi-line, without padding.
                    pti.report.promptItemsPerRow = 3;
                    pti.report.promptMultiLine = true;
                    // Fourteen or more columns switch the grid to horizontal scrolling.
                    if ((query != null) && (query.output.items.Count >= 14)) {
                        pti.table.scrollHorz = true;
                    }
                    pti.report.promptRemovePadding = true;
                    // Audit tables are recognised by a table code ending in "Audit" together with
                    // an SQL name containing "_Audit". They show no total row.
                    if(ti.code.EndsWith("Audit") && ti.sql.name.Contains("_Audit"))
                    {
                        pti.table.showTotalRow = false;
                    }
                    pubList.Add(pti);
                }

                // The menu item renders as a horizontal menu at font size 14. Its query, header
                // and settings are set up below.
                galrarix.Query.Publish.Item WebMain = new galrarix.Query.Publish.Item();
                WebMain.report.DefaultTypeSet("MenuHorizontal");
                WebMain.table.fontSize = 14;

                List<galrarix.Schema.Hierarchy.Node> nodes;
                // The menu follows the product's table hierarchy unless a non-empty hierarchy is
                // supplied. Only the nodes of a supplied hierarchy are normalised below; the
                // product hierarchy is used as it is.
                nodes = pi.table.hierarchy.GetFlatList();
                if ((doThisTableHierarchList != null) && (doThisTableHierarchList.nodes.Count > 0)) { 
                    nodes = doThisTableHierarchList.GetFlatList();
                    foreach (galrarix.Schema.Hierarchy.Node n in nodes)
                    {
                        // Supplied hierarchy nodes at level 0 are promoted to level 1, so they
                        // fall into the first menu column.
                        Boolean wasLevel0 = (n.level == 0);
                        if (n.level == 0) { n.level = 1; }
                        if (n.category == galrarix.Schema.Hierarchy.Category.Folder) {
                            if (n.folder != null) { 
                                // Folders of the supplied hierarchy are attached to this product,
                                // and their direct table children are resolved to table items.
                                // When the folder was at level 0, those children move to level 2
                                // beneath it.
                                n.folder.parent = pi;
                                foreach (galrarix.Schema.Hierarchy.Node nodeT in n.nodes) {
                                    if (nodeT.category == Schema.Hierarchy.Category.Table) {
                                        if (nodeT.table != null) {
                                            if (wasLevel0) { nodeT.level = 2; }
                                            // In publisher mode the node code is taken as
                                            // "code>>description", and a placeholder table item is
                                            // made from it. When the description part is blank,
                                            // the code is used as the description.
                                            if (publisher)
                                            {
                                                string code = nodeT.code;
                                                string description = "";
                                                // For example, "Sales>>Sales Summary" gives the code
                                                // "Sales" and the description "Sales Summary".
                                                // "Sales" alone gives "Sales" for both.
                                                if (code.Contains(">>")) { description = Strings.MidZ(code, code.IndexOf(">>") + 2, 1000); code = Strings.MidZ(code, 0, code.IndexOf(">>")); }
                                                if (description.Trim().Length == 0) { description = code; }
                                                nodeT.table.item = new Schema.Table.Item(code, description, Schema.Table.Category.Table,pi.table);
                                            }
                                            else if(nodeT.table.item == null)
                                            {
                                                // Outside publisher mode, a node without an item is
                                                // resolved by the node code, and a node with an item
                                                // is re-resolved by that item's code against this
                                                // product's tables. When no table matches, the node
                                                // keeps what it had.
                                                if (pi.table.FindCode(nodeT.code, out Schema.Table.Item tix)) { nodeT.table.item = tix; }
                                            }
                                            else if(pi.table.FindCode(nodeT.table.item.code, true, out Schema.Table.Item tix))
                                            { 
                                                nodeT.table.item = tix; 
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Table nodes in the flat list are resolved in the same way as folder
                        // children, with the same publisher-mode placeholder rule.
                        if (n.category == Schema.Hierarchy.Category.Table) {
                            if (n.table != null) {
                                if (publisher)
                                {
                                    string code = n.code;
                                    string description = "";
                                    if (code.Contains(">>")) { description = Strings.MidZ(code, code.IndexOf(">>") + 2, 1000); code = Strings.MidZ(code, 0, code.IndexOf(">>")); }
                                    if (description.Trim().Length == 0) { description = code; }
                                    n.table.item = new Schema.Table.Item(code, description, Schema.Table.Category.Table,pi.table);
                                }
                                else if (n.table.item == null) {
                                    if (pi.table.FindCode(n.code, true, out galrarix.Schema.Table.Item ti)) { n.table.item = ti; }
                                }
                                else if (pi.table.FindCode(n.table.item.code, true, out galrarix.Schema.Table.Item ti)) { 
                                    n.table.item = ti; 
                                }
                            }
                        }
                    }
                }

                int numLevels = 0;
                // numLevels is the deepest node level. For example, a deepest level of 3 gives
                // titles "Tables", "" and "" with sub columns "Menu Sub1" and "Menu Sub2". A
                // deepest level of 2 gives one "Menu Sub" column. A single level, or none, gets
                // the padding Level0 column and is treated as two levels.
                foreach (galrarix.Schema.Hierarchy.Node n in nodes) {
                    if (n.level > numLevels) {numLevels = n.level;}
                }
                // The menu supports one to four title columns. At least two are always produced: a
                // single level is padded below with an empty "Level0" column.
                if (numLevels > 4) { numLevels = 4; }
                if (numLevels < 1) { numLevels = 1; }
                string strMenuTitleCode = "";
                galrarix.Schema.GeneralList.List menuTitles = new galrarix.Schema.GeneralList.List();
                // Column 0 is titled "Reports" in publisher mode and "Tables" otherwise. Columns 1
                // onward start empty and are overwritten row by row while the menu is written, so
                // each row repeats the titles of its enclosing rows.
                for (int m = 1; m<=numLevels;m++) {
                    if (m == 1) {
                        if (publisher)
                        {
                            menuTitles.Add(new Schema.GeneralList.Item("Default", "Reports"));
                        }
                        else
                        {
                            menuTitles.Add(new Schema.GeneralList.Item("Default", "Tables"));
                        }
                    }
                    else {
                        if (numLevels == 2) {
                            strMenuTitleCode = ",\"Menu Sub::String\"";
                        }
                        else {
                            strMenuTitleCode += ",\"Menu Sub" + (m-1).ToString() + "::String\"";
                        }
                        menuTitles.Add(new Schema.GeneralList.Item("Level" + m.ToString(), ""));
                    }
                }
                if (menuTitles.items.Count==1) { 
                    menuTitles.Add(new Schema.GeneralList.Item("Level0", ""));
                    strMenuTitleCode = ",\"Menu Sub::String\"";
                    numLevels = 2;
                }
                // nl is how many title columns exceed two. It shifts the URL and icon column
                // letters, e.g. 4 levels give nl=2, so the URL is U5 and the icon is C6.
                int nl = numLevels - 2;
                if (numLevels <= 2) { nl = 0; }

                bool allowAdminAccess = false;
                foreach (galrarix.Schema.Table.Item ti in pi.table.items)
                {
                    // Any table whose code starts with "Perm_UserSiteSetup" turns on the
                    // AdminAccess column, so the menu gains a trailing 0/1 on every row.
                    if (ti.code.StartsWith("Perm_UserSiteSetup"))
                    {
                        allowAdminAccess = true;
                        break;
                    }
                }




                // This is the header row of the menu text: name::type pairs for the order, one
                // title column per level, the link, the icon and, with admin access, the admin
                // flag. For example, with two levels it is "Order::Integer","Menu
                // Bar::String","Menu Sub::String","Link::Url","Icon::Icon". Generated data rows
                // follow the same order.
                string strMenu = "\"Order::Integer\",\"Menu Bar::String\"" + strMenuTitleCode + ",\"Link::Url\",\"Icon::Icon\"";
                if (allowAdminAccess) { strMenu += ",\"AdminAccess::Number\""; }
                strMenu += "\r\n";


                // Order values start at 10100 and rise by 100 per node, leaving gaps. Resource
                // entries inserted later use the line's order plus 2 to sit between existing rows.
                int order = 10000;
                int ctr = 0;
                // The first pass writes only top-level table nodes. Top-level tables therefore
                // come before all folders and nested tables, whose rows come from the second pass
                // with higher order numbers.
                foreach (galrarix.Schema.Hierarchy.Node n in nodes)
                {
                    order += 100;
                    string strLine = order.ToString();
                    if (n.category == Schema.Hierarchy.Category.Table)
                    {
                        if (n.table != null)
                        {
                            if (n.table.item != null)
                            {
                                if (n.level == 1)
                                {
                                    // In publisher mode, every resolved top-level table is listed.
                                    // Otherwise the table must pass the menu skip test and, unless
                                    // studioMode is on, its suppress condition must not hide it
                                    // outside Writeback mode. Both the <> and != spellings are
                                    // checked with spaces removed.
                                    if (publisher || (!TableMenuSkip(n.table.item,doOnlyTables) && (studioMode || (!n.table.item.behaviour.suppressCondition.Replace(" ","").Contains("{?Filter.Mode}<>\"Writeback\"") && (!n.table.item.behaviour.suppressCondition.Replace(" ","").Contains("{?Filter.Mode}!=\"Writeback\""))))))
                                    {
                                        // The first visible top-level table emits one header row
                                        // before its own row. The order is advanced so the two
                                        // rows do not share a number.
                                        if (ctr == 0)
                                        {
                                            // ctr is shared with the folder pass. After the header
                                            // row it is 1, so the first top-level folder gets ctr
                                            // 2 and the green icon rather than the blue one.
                                            ctr += 1;
                                            strLine = order.ToString();
                                            foreach (galrarix.Schema.GeneralList.Item menuTitle in menuTitles.items)
                                            {
                                                strLine += ", " + Data.QuoteProtect(menuTitle.description,"\"");
                                            }
                                            // The header row has an empty link, the blue form icon
                                            // and, when that column exists, admin flag 0.
                                            strLine += ", \"\", \"_icon:Form_Blue\"";
                                            if (allowAdminAccess) { strLine += ",0"; }
                                            strLine += "\r\n";
                                            strMenu += strLine;
                                            order += 100;
                                            strLine = order.ToString();
                                        }
                                        // A top-level table writes its title into column index 1,
                                        // the second title column. Column 0 keeps the
                                        // "Tables"/"Reports" header.
                                        if (n.level == 1) { menuTitles.items[n.level].description = n.table.item.description.getTextGroomed(); }
                                        else if ((n.level - 1) > numLevels) { menuTitles.items[numLevels].description = n.table.item.description.getTextGroomed(); }
                                        else { menuTitles.items[n.level - 1].description = n.table.item.description.getTextGroomed(); }
                                        // Columns deeper than this row are cleared so that no
                                        // title from a previous row carries into it. For example,
                                        // at level 1 with three levels, column 2 is cleared.
                                        for (int e = n.level + 1; e < numLevels; e++)
                                        {
                                            menuTitles.items[e].description = "";
                                        }
                                        foreach (galrarix.Schema.GeneralList.Item menuTitle in menuTitles.items)
                                        {
                                            strLine += ", " + Data.QuoteProtect(menuTitle.description, "\"");
                                        }
                                        // The link must name the published item as group.code, so
                                        // it repeats the group rule of the table items. For
                                        // example, product "Sales" with no prefix and table
                                        // "Orders" gives "/Report/?query=Sales_REF.Orders", and
                                        // with reportPack and prefix "Pack" it gives
                                        // "Pack.Orders". In publisher mode, the node code before
                                        // ">>" is used as the whole query name.
                                        string tiCode = pi.code + "_REF";
                                        if (groupPrefix.Trim().Length > 0) { tiCode = groupPrefix.Trim() + "_REF"; }
                                        if (reportPack) { tiCode = groupPrefix.Trim(); }

                                        tiCode = tiCode + "." + n.table.item.code;
                                        if (publisher)
                                        {
                                            tiCode = n.table.item.code;
                                            if (tiCode.Contains(">>")) { tiCode = Strings.MidZ(tiCode, 0, tiCode.IndexOf(">>")); }

                                        }

                                        string tiLinkAdd = ", \"/Report/?query=" + tiCode + "\"";
                                        // An empty icon follows the link. With admin access,
                                        // tables whose code starts with "Perm_" or that carry the
                                        // "<PermmissionsTable>" tag get flag 1, and all others get
                                        // 0.
                                        strLine += tiLinkAdd + ", \"\"";
                                        if (allowAdminAccess) { 
                                            if (n.table.item.code.StartsWith("Perm_") || n.table.item.comment.Contains("<PermmissionsTable>")) {
                                                strLine += ",1";
                                            }
                                            else {
                                                strLine += ",0";
                                            }
                                        }
                                        strLine += "\r\n";
                                        strMenu += strLine;
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass: folders, and tables nested below level 1. Top-level tables were
                // written in the first pass.
                foreach (galrarix.Schema.Hierarchy.Node n in nodes)
                {
                    // order keeps rising from where the first pass stopped. It also advances for
                    // nodes that write nothing, so the numbers can jump by more than 100.
                    order += 100;
                    string strLine = order.ToString();
                    if (n.category == Schema.Hierarchy.Category.Folder)
                    {
                        Boolean show = false;
                        try
                        {
                            // A folder is shown only if some table up to three levels down is
                            // visible and not menu-skipped. A null table item throws inside the
                            // catch and leaves the folder hidden.
                            foreach (galrarix.Schema.Hierarchy.Node n2 in n.nodes)
                            {
                                if ((n2.category == Schema.Hierarchy.Category.Table) && (n2.table != null) &&
                                    n2.table.item.visible && !TableMenuSkip(n2.table.item,doOnlyTables))
                                {
                                    show = true;
                                    break;
                                }
                                else if (n2.category == Schema.Hierarchy.Category.Folder && n2.folder != null)
                                {
                                    foreach (galrarix.Schema.Hierarchy.Node n3 in n2.nodes)
                                    {
                                        if ((n3.category == Schema.Hierarchy.Category.Table) && (n3.table != null) &&
                                          n3.table.item.visible && !TableMenuSkip(n3.table.item,doOnlyTables))
                                        {
                                            show = true;
                                            break;
                                        }
                                        else if (n3.category == Schema.Hierarchy.Category.Folder && n3.folder != null)
                                        {
                                            foreach (galrarix.Schema.Hierarchy.Node n4 in n3.nodes)
                                            {
                                                if ((n4.category == Schema.Hierarchy.Category.Table) && (n4.table != null) &&
                                                    n4.table.item.visible && !TableMenuSkip(n4.table.item,doOnlyTables))
                                                {
                                                    show=true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        if (show)
                        {
                            // A level-1 folder writes into column 0 and replaces the "Tables" or
                            // "Reports" title, so each top-level folder starts its own group. For
                            // example, with two levels, folder "Admin" at level 1 gives a row
                            // "Admin","" with an icon, and its level-2 tables then give
                            // "Admin","Users".
                            int foldLev = n.level - 1;
                            // A folder deeper than the title columns writes into the last-but-one
                            // column.
                            if (foldLev >= numLevels) { foldLev = numLevels - 1; }
                            menuTitles.items[foldLev].description = n.folder.description.getTextGroomed();
                            // A folder without a description is titled "Folder". Columns from the
                            // folder's own level onward are then cleared.
                            if (menuTitles.items[foldLev].description.Length == 0) { menuTitles.items[foldLev].description = "Folder"; }
                            for (int e = n.level; e < numLevels; e++)
                            {
                                menuTitles.items[e].description = "";
                            }
                            foreach (galrarix.Schema.GeneralList.Item menuTitle in menuTitles.items)
                            {
                                strLine += ", " + Data.QuoteProtect(menuTitle.description, "\"");
                            }
                            // Only top-level folders get an icon and count toward ctr. Deeper
                            // folders write an empty link and icon, with admin flag 0 when that
                            // column exists.
                            if (n.level == 1)
                            {
                                ctr++;
                                // A top-level folder whose first child is a permissions table gets
                                // the user-group icon and is flagged admin-only. Other folders
                                // cycle through icons by position, and from the sixth folder
                                // onward they all use Document2.
                                if (allowAdminAccess && n.nodes.Count > 1 && n.nodes[0].table!=null && n.nodes[0].table.item != null) { 
                                    if (n.nodes[0].table.item.code.StartsWith("Perm_")|| n.nodes[0].table.item.comment.Contains("<PermmissionsTable>"))
                                    {
                                        strLine += ", \"\", \"_icon:UserGroup\",1";
                                    }
                                    else {
                                        if (ctr == 1)
                                        {
                                            strLine += ", \"\", \"_icon:Form_Blue\"";
                                        }
                                        else if (ctr == 2)
                                        {
                                            strLine += ", \"\", \"_icon:Form_Green\"";
                                        }
                                        else if (ctr == 3)
                                        {
                                            strLine += ", \"\", \"_icon:Form_Yellow\"";
                                        }
                                        else if (ctr == 4)
                                        {
                                            strLine += ", \"\", \"_icon:Form_Red\"";
                                        }
                                        else if (ctr == 5)
                                        {
                                            strLine += ", \"\", \"_icon:Document\"";
                                        }
                                        else
                                        {
                                            strLine += ", \"\", \"_icon:Document2\"";
                                        }

                                        strLine += ",0";
                                    }
                                }
                                else { 
                                    if (ctr == 1)
                                    {
                                        strLine += ", \"\", \"_icon:Form_Blue\"";
                                    }
                                    else if (ctr == 2)
                                    {
                                        strLine += ", \"\", \"_icon:Form_Green\"";
                                    }
                                    else if (ctr == 3)
                                    {
                                        strLine += ", \"\", \"_icon:Form_Yellow\"";
                                    }
                                    else if (ctr == 4)
                                    {
                                        strLine += ", \"\", \"_icon:Form_Red\"";
                                    }
                                    else if (ctr == 5)
                                    {
                                        strLine += ", \"\", \"_icon:Document\"";
                                    }
                                    else
                                    {
                                        strLine += ", \"\", \"_icon:Document2\"";
                                    }
                                    if (allowAdminAccess) { strLine += ",0"; }
                                }
                                strLine += "\r\n";
                            }
                            else
                            {
                                if (allowAdminAccess) {
                                    strLine += ", \"\", \"\",0\r\n";
                                }
                                else {
                                    strLine += ", \"\", \"\"\r\n";
                                }
                            }
                            strMenu += strLine;
                        }
                    }
                    else if ((n.category == Schema.Hierarchy.Category.Table) && (n.table.item != null) && (!TableMenuSkip(n.table.item,doOnlyTables))
                        && (!n.table.item.behaviour.suppressCondition.Replace(" ", "").Contains("{?Filter.Mode}<>\"Writeback\"") && (!n.table.item.behaviour.suppressCondition.Replace(" ", "").Contains("{?Filter.Mode}!=\"Writeback\"")))
                        )
                    {
                        if (n.level != 1) {
                            // The title goes into the column for the table's level, capped at the
                            // last column. Columns before it keep the titles left by the enclosing
                            // folder rows. For example, with two levels, a level-3 table writes
                            // column 1.
                            menuTitles.items[Math.Min(n.level, numLevels) - 1].description = n.table.item.description.getTextGroomed();
                            for (int e = n.level; e < numLevels; e++)
                            {
                                menuTitles.items[e].description = "";
                            }
                            foreach (galrarix.Schema.GeneralList.Item menuTitle in menuTitles.items)
                            {
                                strLine += ", " + Data.QuoteProtect(menuTitle.description, "\"");
                            }
                            string tiCode = pi.code + "_REF";
                            if (groupPrefix.Trim().Length > 0) { tiCode = groupPrefix.Trim() + "_REF"; }
                            if (reportPack) { tiCode = groupPrefix.Trim(); } 
                            tiCode = tiCode + "." + n.table.item.code;
                            if (publisher)
                            {
                                tiCode = n.table.item.code;
                                if (tiCode.Contains(">>")) { tiCode = Strings.MidZ(tiCode, 0, tiCode.IndexOf(">>")); }

                            }
                            string tiLinkAdd = ", \"/Report/?query=" + tiCode + "\"";
                            strLine += tiLinkAdd + ", \"\"";
                            if (allowAdminAccess)
                            {
                                if (n.table.item.code.StartsWith("Perm_") || n.table.item.comment.Contains("<PermmissionsTable>"))
                                {
                                    strLine += ",1";
                                }
                                else
                                {
                                    strLine += ",0";
                                }
                            }
                            strLine += "\r\n";
                            strMenu += strLine;
                        }
                    }
                }

                //add foundry resource to the menu
                if ((foundryResources != null) && (foundryResources.items != null) && (foundryResources.items.Count > 0)) {
                    // Blank lines are stripped before resource insertion, so index i follows only
                    // real rows, with row 0 as the header.
                    string[] menuExisting = strMenu.Replace("\r\n", "\n").Replace("\n\n", "\n").Replace("\n\n", "\n").Split('\n');
                    int folderCnt = 0;
                    try
                    {
                        // Resources are sorted first, so their placement and folder icons do not
                        // depend on input order.
                        foundryResources.items.Sort();
                        foreach (galrarix.Schema.Foundry.ResourceItem ri in foundryResources.items)
                        {
                            // Only resources of type Publisher or DashboardPage with a non-blank
                            // menu value are placed. All others are ignored.
                            if (ri.type.Equals("Publisher") || ri.type.Equals("DashboardPage"))
                            {
                                if (ri.menu.Trim().Length == 0) { continue; }
                                string menu = ri.menu;
                                string ctlTitle = "";
                                // The page title falls back from the menu title to the
                                // description, and then to the resource code.
                                string pageTitle = ri.menuTitle.Trim();
                                if (pageTitle.Length == 0) { pageTitle = ri.description.Trim(); }
                                if (pageTitle.Length == 0) { pageTitle = ri.code; }
                                // A menu value of "Folder\Title" puts the entry under the folder
                                // with that control title. Without a backslash, the page title
                                // becomes the control title.
                                if (menu.Contains("\\"))
                                {
                                    int f = menu.IndexOf("\\");
                                    ctlTitle = Strings.MidZ(menu, f + 1, 1000).Trim();
                                    menu = Strings.MidZ(menu, 0, f).Trim();
                                }
                                else
                                {
                                    ctlTitle = pageTitle;
                                    pageTitle = "";
                                }
                                // This is the new row: {n} is replaced by the order number once
                                // the position is known. It holds the menu name, the control
                                // title, the page title from three levels on and an empty fourth
                                // title at four levels, then the link and an empty icon. It ends
                                // in "\n" because rows are handled as "\n"-separated text here.
                                string newOrderLine = "{n}, " + Data.QuoteProtect(menu, "\"") + "," + Data.QuoteProtect(ctlTitle, "\"");
                                if (numLevels >= 3) { newOrderLine += "," + Data.QuoteProtect(pageTitle, "\""); }
                                if (numLevels >= 4) { newOrderLine += ",\"\""; }
                                // Publisher resources link to the report page by code. Dashboard
                                // pages link to the dashboard page with lock=0.
                                if (ri.type.Equals("Publisher")) { newOrderLine += "," + Data.QuoteProtect("/Report/?query=" + ri.code, "\"") + ",\"\"\n"; }
                                else { newOrderLine += "," + Data.QuoteProtect("/DashPage/?query=" + ri.code + "&lock=0", "\"") + ",\"\"\n"; }

                                string updatedMenu = "";
                                Boolean added = false;
                                int orderBase = 0;
                                for (int i = 0; i < menuExisting.Length; i++)
                                {
                                    if (menuExisting[i].Trim().Length != 0)
                                    {
                                        updatedMenu += menuExisting[i] + "\n";
                                        if (i != 0)
                                        {
                                            // orderBase is the number before the first comma of
                                            // the latest non-header row read, so after the loop it
                                            // holds the last row's order.
                                            orderBase = Data.ValInt(Strings.MidZ(menuExisting[i], 0, menuExisting[i].IndexOf(",")));
                                            // The new entry goes after the last consecutive row
                                            // that already carries this menu name, with order+2 so
                                            // it follows that row. The +2 can clash if two
                                            // resources go under the same row.
                                            if ((!added) && (menuExisting[i].Contains(", " + Data.QuoteProtect(menu, "\""))))
                                            {
                                                // For example, rows 10200 ("Admin") and 10300
                                                // ("Admin","Users") both contain the quoted name, so
                                                // a resource for "Admin" goes after 10300 with order
                                                // 10302. The match is on a comma, a space and the
                                                // quoted name, so it can hit the name in any title
                                                // column.
                                                if (!((i < (menuExisting.Length - 1)) && (menuExisting[i + 1].Contains(", " + Data.QuoteProtect(menu, "\"")))))
                                                {
                                                    added = true;
                                                    updatedMenu += newOrderLine.Replace("{n}", (orderBase + 2).ToString()) + "\n";
                                                }
                                            }
                                        }
                                    }
                                }
                                // When no existing row has this menu name, a new folder row
                                // (order+100) and the entry (order+200) are appended after the
                                // last row. Folder icons rotate through a fixed list.
                                if (!added)
                                {
                                    string exprIcon = "";
                                    folderCnt++;
                                    // folderCnt counts only folders created here. The first uses
                                    // Document2, and the fifth and every later one use
                                    // Window_Application.
                                    if (folderCnt == 1) { exprIcon = "Document2"; }
                                    else if (folderCnt == 2) { exprIcon = "Window"; }
                                    else if (folderCnt == 3) { exprIcon = "Window_New"; }
                                    else if (folderCnt == 4) { exprIcon = "Window_Sidebar"; }
                                    else { exprIcon = "Window_Application"; }
                                    updatedMenu += (orderBase + 100).ToString() + ", " + Data.QuoteProtect(menu, "\"") + ", \"\", \"\", \"_icon:" + exprIcon + "\"\n";
                                    orderBase += 100;
                                    updatedMenu += newOrderLine.Replace("{n}", (orderBase + 100).ToString()) + "\n";
                                }
                                // The rebuilt text becomes the base for the next resource. A later
                                // resource with the same menu name therefore joins the folder an
                                // earlier one created instead of making another.
                                menuExisting = updatedMenu.Replace("\n\n", "\n").Replace("\n\n", "\n").Split('\n');
                            }
                        }
                        // Rows are joined again with CRLF, and blank lines are dropped. strMenu is
                        // replaced only here, so if anything in the resource merge throws, the
                        // menu keeps the rows it had before the merge.
                        string fixedMenu = "";
                        for (int i=0;i<menuExisting.Length;i++)
                        {
                            if (menuExisting[i].Trim().Length != 0)
                            {
                                fixedMenu += menuExisting[i] + "\r\n";
                            }

                        }
                        strMenu = fixedMenu;
                    }
                    catch { }


                }


                // The Information rows use order 900900 and up, so they sort after all generated
                // entries.
                order = 900900;
                // Three fixed rows close the menu: an Information group row with the information
                // icon, then "Web Site" and "Help" rows under it, at orders 900900, 900910 and
                // 900920. Each has one cell per title column, so it matches the header for any
                // level count.
                string strLineInfo = order.ToString();
                for (int m = 1; m <= numLevels; m++) {
                    strLineInfo += ", ";
                    if (m == 1)
                    {
                        strLineInfo += Data.QuoteProtect("Information", "\"");
                    }
                    else {
                        strLineInfo += Data.QuoteProtect("", "\"");
                    }
                }
                strLineInfo += ", " + Data.QuoteProtect("", "\"");
                strLineInfo += ", " + Data.QuoteProtect("_icon:Information", "\"");
                if (allowAdminAccess) { strLineInfo += ",0"; }
                strLineInfo += "\r\n";
                order += 10;
                strLineInfo += order.ToString();
                for (int m = 1; m <= numLevels; m++)
                {
                    strLineInfo += ", ";
                    if (m == 1)
                    {
                        strLineInfo += Data.QuoteProtect("Information", "\"");
                    }
                    else if (m == 2)
                    {
                        strLineInfo += Data.QuoteProtect("Web Site", "\"");
                    }
                    else
                    {
                        strLineInfo += Data.QuoteProtect("", "\"");
                    }
                }
                // The web site link is the product's branding URL, or a built-in default when that
                // URL is blank. Its icon is "_icon:_" followed by the product code.
                string webSite = pi.branding.url.Trim();
                if (webSite.Length == 0) { webSite = "https://www.vendor.example"; }
                strLineInfo += ", " + Data.QuoteProtect(webSite, "\"");

                strLineInfo += ", " + Data.QuoteProtect("_icon:_" + pi.code, "\"");
                if (allowAdminAccess) {
                    strLineInfo += ",0";
                }
                strLineInfo += "\r\n";
                order += 10;
                strLineInfo += order.ToString();
                for (int m = 1; m <= numLevels; m++)
                {
                    strLineInfo += ", ";
                    if (m == 1)
                    {
                        strLineInfo += Data.QuoteProtect("Information", "\"");
                    }
                    else if (m == 2)
                    {
                        strLineInfo += Data.QuoteProtect("Help", "\"");
                    }
                    else
                    {
                        strLineInfo += Data.QuoteProtect("", "\"");
                    }
                }
                // The Help row uses a fixed help page and a fixed icon for every product.
                strLineInfo += ", " + Data.QuoteProtect("https://www.vendor.example/help/index.html?cover.htm", "\"");
                strLineInfo += ", " + Data.QuoteProtect("_icon:Jalranex", "\"");
                if (allowAdminAccess) { strLineInfo += ",0"; }
                strLineInfo += "\r\n";
                strMenu += strLineInfo;

                // The menu item's query reads the System product's DataSet table. The complete
                // menu text is passed as the hidden "Data" filter value on /DataSet_Text, and the
                // hidden "Header" filter is "Y", matching the header row that the text starts
                // with.
                galrarix.Query.Command.Item queryWeb = new Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "DataSet");
                galrarix.Query.Command.FilterItem dataOutFilter = new galrarix.Query.Command.FilterItem("/DataSet_Text", galrarix.Query.Command.FilterOperator.Equal);
                dataOutFilter.items.Add(new galrarix.Query.Command.FilterValue(strMenu));
                dataOutFilter.name = "Data";
                dataOutFilter.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Hide;
                queryWeb.filter.Add(dataOutFilter);

                galrarix.Query.Command.FilterItem headerOutFilter = new galrarix.Query.Command.FilterItem("/Header", galrarix.Query.Command.FilterOperator.Equal);
                headerOutFilter.items.Add(new galrarix.Query.Command.FilterValue("Y"));
                headerOutFilter.name = "Header";
                headerOutFilter.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Hide;
                queryWeb.filter.Add(headerOutFilter);

                // The order column /N1 is hidden. Then /T1 to /Tn hold the title columns, named
                // Menu1 to Menun, followed by the URL and icon columns. For example, two levels
                // give /T1, /T2, /U3 and /C4, and three levels give /U4 and /C5.
                galrarix.Query.Command.OutputItem orderOutItem = new galrarix.Query.Command.OutputItem("/N1");
                orderOutItem.hidden = true;
                orderOutItem.name = "Order";
                queryWeb.output.Add(orderOutItem);


                for (int m = 1; m <= numLevels; m++)
                {
                    queryWeb.output.Add(new galrarix.Query.Command.OutputItem("/T" + m.ToString()));
                    queryWeb.output.items[queryWeb.output.items.Count - 1].name = "Menu" + m.ToString();
                }
                // Column letters follow the data set's typed columns: N for numbers, T for texts,
                // U for URLs, C for icons. Their index counts columns of the same type.
                queryWeb.output.Add(new galrarix.Query.Command.OutputItem("/U" + (3 + nl).ToString()));
                queryWeb.output.items[queryWeb.output.items.Count - 1].name = "URL";
                galrarix.Query.Command.OutputItem outItemIcon = new galrarix.Query.Command.OutputItem("/C" + (4 + nl).ToString());
                outItemIcon.name = "ICON";
                // The icon column is hidden when icons are off and also for every report pack. The
                // non-short-circuit "|" gives the same result here.
                if (!showIcons | reportPack) {
                    outItemIcon.hidden=true;
                }
                queryWeb.output.Add(outItemIcon);

                if (allowAdminAccess) {
                    // The admin flag is read as /N2 and hidden. The Boolean expression that
                    // follows refers to it by the name "Admin", so the two names must match.
                    galrarix.Query.Command.OutputItem oia = new galrarix.Query.Command.OutputItem("/N2");
                    oia.name = "Admin";
                    oia.hidden = true;
                    queryWeb.output.Add(oia);
                    galrarix.Query.Command.OutputItem oiap = new galrarix.Query.Command.OutputItem("");
                    oiap.function = galrarix.Query.Command.OutputFunction.Expression;
                    oiap.hidden = true;
                    oiap.attributes.caption = "Admin Check";
                    oiap.dataType = Schema.Field.CalDataType.Boolean;
                    oiap.expression = new galrarix.Query.Command.Expression();
                    // Admin-flagged rows are skipped for users who are neither admin nor granted
                    // access to this product.
                    oiap.expression.buffer = "RowSkip( IsYes({%Admin}) and ( UserIsAdmin()=false and UserProductAccess(\"" + pi.code + "\")=false ) )";
                    queryWeb.output.Add(oiap);
                }

                WebMain.report.showPrompts = false;
                // The header template comes from the WebChannelHeaderSample.htm resource with its
                // prompt markers removed. The menu filter below may wrap it in a single prompt
                // section again.
                string webTitle = Resources.GetText("WebChannelHeaderSample.htm").Replace("<!--ReportPromptSectionBegin-->", "").Replace("<!--ReportPromptSectionEnd-->", "");

                WebMain.customHtmlHeaderEnabled = true;
                if(imageUrl.Length>0)
                {
                    webTitle = webTitle.Replace("{*Url.Root}/Image/?icode=JalraNex_big", imageUrl);
                }

                // A branding URL that starts with http, in any case, replaces the default site
                // link in the header. Apostrophes are removed so that they cannot end a
                // single-quoted attribute.
                if (pi.branding.url.Length > 0 && pi.branding.url.StartsWith("http", StringComparison.OrdinalIgnoreCase)) {
                    webTitle = webTitle.Replace("https://www.vendor.example", pi.branding.url.Replace("'", ""));
                }

                // The colour parameters are keyed on the product code. For example, "Sales" gives
                // "&layout=auto&glColor=Sales_&glChartColor=Sales_".
                WebMain.urlParameters = "&layout=auto&glColor=" + pi.code + "_&glChartColor=" + pi.code + "_";

                if (attributes.Contains("<MenuFilterTableCode:")) {
                    if (Strings.FindBlock("<MenuFilterTableCode:", "/>", ref attributes, out _, out string strs)) {
                        string tableCode = strs;
                        string lableCode = "";
                        // For example, "Regions : Sales Region" gives the table code "Regions" and
                        // the label "SalesRegion". "Regions" alone leaves the label empty, and the
                        // label then becomes the table code.
                        if (strs.Contains(":")) {
                            // The value has the form "TableCode[:Label]". The label is stripped of
                            // spaces and invalid characters and becomes the filter name.
                            tableCode = Strings.MidZ(strs, 0, strs.IndexOf(":")).Trim().Replace(":", "");
                            lableCode = Strings.CodeGroomForInvalidChars(Strings.MidZ(strs, strs.IndexOf(":") + 1, 100).Trim().Replace(":", "").Replace(" ", ""));
                        }
                        if (pi.table.FindCode(tableCode, true, out galrarix.Schema.Table.Item tix)) {
                            galrarix.Schema.Field.Item fidUnq = null;
                            // The key field is the first visible, unique, non-identity field of
                            // the table; failing that, a field whose code equals the label;
                            // failing that, a field named "Code". If none of these exists, no menu
                            // filter is added and no custom style is set at all.
                            foreach (galrarix.Schema.Field.Item fid in tix.field.items)
                            {
                                if (fid.visible)
                                {
                                    if (fid.isUnique)
                                    {
                                        if (!fid.sql.isIdentity)
                                        {
                                            fidUnq = fid;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (lableCode.Length == 0) { lableCode = tix.code; }
                            if (fidUnq == null) {
                                if (lableCode.Length > 0) {
                                    tix.field.FindCode(lableCode, out fidUnq);
                                }
                            }
                            if (fidUnq == null) {
                                tix.field.FindCode("Code", out fidUnq);
                            }
                            if (fidUnq != null)
                            {
                                // The filter's choices come from a Lookup-mode sub-query on that
                                // table. It has an IsLike filter named with the label and two
                                // outputs: the field's lookup code as "Code" and its lookup
                                // description as "Name".
                                galrarix.Query.Command.Item queryFilterList = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Lookup, pi.code, tix.code);
                                string fidPath = "/" + fidUnq.code;
                                galrarix.Query.Command.FilterItem fi = new galrarix.Query.Command.FilterItem(fidPath, galrarix.Query.Command.FilterOperator.IsLike, "", "");
                                fi.name = lableCode;
                                queryFilterList.filter.Add(fi);
                                galrarix.Query.Command.OutputItem oif = new galrarix.Query.Command.OutputItem(fidPath, galrarix.Query.Command.OutputFunction.LookupCode, 0, "Code");
                                queryFilterList.output.Add(oif);
                                oif = new galrarix.Query.Command.OutputItem(fidPath, galrarix.Query.Command.OutputFunction.LookupDesc, 0, "Name");
                                queryFilterList.output.Add(oif);
                                // The menu prompt is a single-choice pick list on a system string
                                // field. It is named by the label, described by the table
                                // description, and tied to the sub-query through its options and
                                // subQuery.
                                fi = new galrarix.Query.Command.FilterItem("/__sysFldString", galrarix.Query.Command.FilterOperator.Equal, "");
                                fi.name = lableCode;
                                fi.attributes.description = tix.description.getTextGroomed();
                                fi.attributes.options = "[_SubQueryLookup][_SubQueryUseFirst][_PickList_Y:_][_PickSD:_]";
                                fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                                fi.attributes.subQuery = new galrarix.Query.Command.FilterSubQuery();
                                fi.attributes.subQuery.queryItem = queryFilterList;
                                queryWeb.filter.Add(fi);
                                // This style moves the prompt field set to the top right of the
                                // header. On screens up to 740 pixels wide, it hides the logo and
                                // returns the field set to normal flow.
                                WebMain.customHtmlStyle = "<style>\r\n" +
                                    "#promptFieldSet {\r\n" +
                                    "  position:absolute;\r\n" +
                                    "  top:5px;\r\n" +
                                    "  right:190px;\r\n" +
                                    "  background-color:transparent;\r\n" +
                                    "}\r\n" +
                                    "@media (max-width: 740px) {\r\n" +
                                    "  #logo { display: none; }\r\n" +
                                    "  #promptFieldSet { position:revert;}\r\n" +
                                    "}\r\n" +
                                    "</style>\r\n";
                                WebMain.customHtmlStyleEnabled = true;
                                // With the filter present, prompts are shown on one line without a
                                // title and are submitted by default. The submit button label
                                // comes from the {_DictHtmlSet} entry.
                                WebMain.report.showPrompts = true;
                                WebMain.report.submitByDefault = true;
                                WebMain.report.promptMultiLine = false;
                                WebMain.report.showPromptTitle = false;
                                WebMain.urlParameters += "&submitLabel={_DictHtmlSet}";
                                // With a prompt, the whole header is wrapped in a single prompt
                                // section so the filter renders inside it.
                                webTitle = webTitle.Replace("<!--ReportPromptSectionBegin-->\r\n", "").Replace("\r\n<!--ReportPromptSectionEnd-->", "");
                                webTitle = "<!--ReportPromptSectionBegin-->" + webTitle + "<!--ReportPromptSectionEnd-->";
                            }
                        }
                    }
                }
                else {
                    // Without the menu filter tag, only the narrow-screen rules are set.
                    WebMain.customHtmlStyle = "<style>\r\n" +
                        "@media (max-width: 740px) {\r\n" +
                        "  #logo { display: none; }\r\n" +
                        "  #promptFieldSet { position:revert;}\r\n" +
                        "}\r\n" +
                        "</style>\r\n";
                    WebMain.customHtmlStyleEnabled = true;
                }
                WebMain.customHtmlHeader = webTitle;

                WebMain.queryItem = queryWeb;
                WebMain.group = "";
                // The menu item's group ends in "_SYS" in both branches, report packs included, so
                // it stays apart from the table items' groups. Its code is "Main".
                if (groupPrefix.Trim().Length > 0) { WebMain.group = groupPrefix.Trim() + "_SYS"; }
                else { WebMain.group = pi.code + "_SYS"; }
                WebMain.code = "Main";
                // The title is the product description's xntext, unless a non-empty title argument
                // is given.
                WebMain.title = pi.description.xntext;
                if (title.Length > 0) { WebMain.title = title; }
                WebMain.table.showTitle = false;
                WebMain.table.showDescription = false;
                if(theme.Length > 0)
                {
                    WebMain.customHtmlThemeEnabled = true;
                    // For example, the theme "&style=Dark" is stored as "Dark".
                    WebMain.customHtmlTheme = theme.Replace("&style=","");
                }
                if (author.Trim().Length > 0) {
                    WebMain.author = author;
                }
                else
                {
                    WebMain.author = "Foundry";
                }
                if (reportPack) { WebMain.version = new galrarix.Schema.Version(1, 0, 0, ""); }
                else if (version == null)
                {
                    // In publisher or table-subset runs with no version given, WebMain keeps its
                    // default version object.
                    if (!publisher && (doOnlyTables == null || doOnlyTables.Length==0))
                    {
                        WebMain.version = pi.version.Clone();
                    }
                }
                else
                {
                    WebMain.version = version.Clone();
                }
                // lastModified is stamped on whichever version object WebMain ends up with,
                // including its default one.
                WebMain.version.lastModified = System.DateTime.Now;

                galrarix.Schema.Hierarchy.Node niLogo = null;
                // The logo is the first include file whose item code contains "logo" in any case.
                // Only the direct children of the top-level node coded "System_BrowserContent"
                // (matched in any case) are searched.
                foreach (galrarix.Schema.Hierarchy.Node nc in pi.includeFiles.hierarchy.nodes) {
                    if (nc.code.Equals("System_BrowserContent", StringComparison.OrdinalIgnoreCase)) {
                        foreach (galrarix.Schema.Hierarchy.Node ni in nc.nodes) {
                            if (ni.includeFile != null && ni.includeFile.item != null && ni.includeFile.item.code.ToLower().Contains("logo")) { 
                                niLogo = ni;
                                break;
                            }
                        }
                        if (niLogo!=null) { break; }
                    }
                }
                if (niLogo != null) {
                    // The logo is served from the product's file content path, for example
                    // "{*Url.Root}/File/Content/Sales/logo.png". This replaces the default logo
                    // URL only if that URL is still in the header.
                    string strLogoUrl = "{*Url.Root}/File/Content/" + pi.code + "/" + niLogo.includeFile.item.fileName;
                    webTitle = webTitle.Replace("{*Url.Root}/Image/?icode=JalraNex_big", strLogoUrl);
                    WebMain.customHtmlHeader = webTitle;
                    try
                    {
                        // The image file is looked for at the internal file path first, then at
                        // the item's directory joined with the file name. It is opened only to
                        // read its pixel size. If no file is found, or anything here throws, the
                        // template's 32-pixel height and width attributes stay unchanged.
                        string targetPath = pi.includeFiles.GetInternalFilePath(niLogo.includeFile.item);

                        System.Drawing.Image imgPhoto = null;

                        if (System.IO.File.Exists(targetPath))
                        {
                            imgPhoto = System.Drawing.Image.FromFile(targetPath);
                        }
                        else {

                            targetPath = niLogo.includeFile.item.DirectoryGet() + niLogo.includeFile.item.fileName;
                            if (System.IO.File.Exists(targetPath))
                            {
                                imgPhoto = System.Drawing.Image.FromFile(targetPath);
                            }
                        }
                        if (imgPhoto != null)
                        {
                            // Examples for the other branches: a 60x120 image is taller than wide
                            // and too tall, so the height becomes 60 and the width attribute is
                            // removed. A 100x40 image fits, so the width stays 100 and the height
                            // attribute is removed.
                            int maxWidth = Data.ValInt("160");
                            int maxHeight = Data.ValInt("60");

                            int sourceWidth = imgPhoto.Size.Width;
                            int sourceHeight = imgPhoto.Size.Height;
                            int destWidth = 0;
                            int destHeight = 0;
                            // The logo is fitted to 160x60 by constraining one side only, and the
                            // other side scales by aspect. Example: a 400x100 image gives width
                            // 160, and the height attribute is removed. A logo that already fits
                            // keeps its long side at natural size.
                            if ((sourceWidth <= maxWidth) && (sourceHeight <= maxHeight))
                            {
                                if (sourceWidth >= sourceHeight)
                                {
                                    destWidth = sourceWidth;
                                }
                                else
                                {
                                    destHeight = sourceHeight;
                                }
                            }
                            else if (sourceWidth >= sourceHeight)
                            {
                                if (sourceWidth >= maxWidth)
                                {
                                    destWidth = maxWidth;
                                }
                                else
                                {
                                    destWidth = sourceWidth;

                                }
                            }
                            else { 
                                if (sourceHeight >= maxHeight) {
                                    destHeight = maxHeight; 
                                }
                                else { 
                                    destHeight = sourceHeight;

                                }
                            }

                            // Each branch above sets at most one of the two sizes. A zero value
                            // removes its attribute, and the browser keeps the aspect ratio from
                            // the attribute that remains.
                            if (destHeight > 0)
                            {
                                webTitle = webTitle.Replace("height='32'", "height='" + destHeight.ToString() + "'");
                            }
                            else { webTitle = webTitle.Replace("height='32'", ""); }
                            if (destWidth > 0)
                            {
                                webTitle = webTitle.Replace("width='32'", "width='" + destWidth.ToString() + "'");
                            }
                            else { webTitle = webTitle.Replace("width='32'", ""); }

                        }

                    } catch { }
                    WebMain.customHtmlHeader = webTitle;

                }

                // urlDefaultReport becomes the menu item's default file name.
                WebMain.fileNameDefault = urlDefaultReport;

                // The menu item is appended after all table items, so it is the last entry of a
                // successful result.
                pubList.Add(WebMain);

                return true;
            } catch (Exception ex) {
                // Any failure while building the pack is logged and returns false. pubList may
                // already hold the items added before the failure.
                Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }



    }
}
