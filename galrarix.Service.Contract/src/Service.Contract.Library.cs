using galrarix.Library;
using galrarix.Query;
using galrarix.Types;
using galrarix.Types.Security;
using galrarix.Query.Command;
using galrarix.Query.Publish;
using galrarix.Query.Library;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using System.Web.Security;



namespace galrarix.Service.Contract
{
    public partial class Library
    {



        /// <summary>
        /// Rewrites htmlBuffer in place and can also change qdt.publishItem: borrowed header,
        /// footer and style parts are written onto it, so later code in the same request sees them
        /// as enabled. reportMode decides both whether all custom sections show and which block
        /// SectionCustomGroom keeps from a header or footer.
        /// </summary>
        public static void CustomHtml(Core core, RestQueryDetails qdt, bool reportMode, ref string htmlBuffer)
        {
            // These three locals only receive the out values of the ResolveResourceLinks calls
            // below; nothing later in the method reads them.
            string headerBuffer = null;
            string footerBuffer = null;
            string miscMergedBuffer = null;

            try //custom html header/styles.
            {

                //Report Prompt/Content Sections.
                bool showBothSections = true;
                // In report mode, or when prompts are not shown, both sections are always shown.
                // Otherwise one named filter whose prompt is not hidden is enough to hide the full
                // custom sections, so the page keeps only the prompt or content block.
                if (reportMode == false)
                {
                    // A missing queryItem counts the same as prompts being off, so the filter loop
                    // never runs on a null query.
                    if (qdt.publishItem.report.showPrompts && qdt.publishItem.queryItem != null)
                    {
                        // The loop stops at the first qualifying filter. For example, with filters
                        // X (behaviour Hide) and "Region" (any other behaviour), X is skipped and
                        // "Region" clears the flag.
                        foreach (galrarix.Query.Command.FilterItem filterItem in qdt.publishItem.queryItem.filter.items)
                        {
                            if (filterItem.attributes.behaviour != FilterBehaviour.Hide && filterItem.name.Length > 0)
                            {
                                showBothSections = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        showBothSections = true;
                    }
                }
                else
                {
                    showBothSections = true;
                }

                //Custom Report.
                bool customHtmlLoaded = false;
                // A publisher code passed in the "customHTML" URL parameter lends its header,
                // footer and style to this report. It only fills in parts this report has not
                // enabled itself.
                string customPublisherCode = UrlParamValueGet("customHTML", "", true).Trim();
                // After the Trim, an empty or whitespace-only parameter skips the whole borrowing
                // step.
                if (customPublisherCode.Length > 0)
                {
                    // This instance is replaced by the out value of Find below, so it only gives
                    // the variable a value before the call.
                    galrarix.Query.Publish.Item customPublishItem = new galrarix.Query.Publish.Item();
                    string customUrlImageDefault;
                    // The parameter value is split by GetGroup and GetCode into the group and code
                    // used for the lookup. When Find returns false, nothing is borrowed and this
                    // report keeps its own settings.
                    if (
                        galrarix.Query.Library.Publish.Find(
                            core,
                            galrarix.Query.Library.Publish.GetGroup(customPublisherCode),
                            galrarix.Query.Library.Publish.GetCode(customPublisherCode),
                            out customPublishItem,
                            out customUrlImageDefault
                            )
                            )
                    {
                        // The writeback query always shows both sections, even when the prompt
                        // check above cleared the flag.
                        if(qdt.baseURL.Contains("query=_Writeback")){
                            showBothSections = true;
                        }

                        // Resource links are resolved against the lending publisher's own
                        // resources before they are copied, because this report's resource list
                        // would not know them.
                        if (customPublishItem.customHtmlHeaderEnabled && qdt.publishItem.customHtmlHeaderEnabled == false)
                        {
                            // The check is case-sensitive. Parts without a "<ResourceImport=" tag
                            // are copied as they are and are resolved later against this report's
                            // resources.
                            if (customPublishItem.customHtmlHeader.Contains("<ResourceImport="))
                            {
                                // This temporary RestQueryDetails shares the session list,
                                // security and base URL of the current request, but its
                                // publishItem is the lending item, so resource lookups go to that
                                // item.
                                RestQueryDetails resourceQdt = new RestQueryDetails(qdt.sessionList) { publishItem = customPublishItem, security = qdt.security, baseURL = qdt.baseURL };
                                // The ref argument is the lending item's own field, so the
                                // resolved text is written back into customPublishItem before the
                                // copy below.
                                resourceQdt.publishItem.resources.ResolveResourceLinks(ref customPublishItem.customHtmlHeader, out customUrlImageDefault);
                            }
                            // Setting the flag here makes the style, header and footer steps below
                            // treat the borrowed part as if this report had enabled it.
                            qdt.publishItem.customHtmlHeaderEnabled = true;
                            qdt.publishItem.customHtmlHeader = customPublishItem.customHtmlHeader;
                        }
                        // Same borrowing rule as the header: the footer is taken only when the
                        // lender enables it and this report does not.
                        if (customPublishItem.customHtmlFooterEnabled && qdt.publishItem.customHtmlFooterEnabled == false)
                        {
                            // Imports in the footer are resolved against the lender's resources
                            // for the same reason as in the header.
                            if (customPublishItem.customHtmlFooter.Contains("<ResourceImport="))
                            {
                                RestQueryDetails resourceQdt = new RestQueryDetails(qdt.sessionList) { publishItem = customPublishItem, security = qdt.security, baseURL = qdt.baseURL };
                                resourceQdt.publishItem.resources.ResolveResourceLinks(ref customPublishItem.customHtmlFooter, out customUrlImageDefault);
                            }
                            qdt.publishItem.customHtmlFooterEnabled = true;
                            qdt.publishItem.customHtmlFooter = customPublishItem.customHtmlFooter;
                        }
                        // The style follows the same rule. Any part this report already enables is
                        // never overwritten.
                        if (customPublishItem.customHtmlStyleEnabled && qdt.publishItem.customHtmlStyleEnabled == false)
                        {
                            // A style that contains resource imports is resolved against the
                            // lending item before it is copied.
                            if (customPublishItem.customHtmlStyle.Contains("<ResourceImport="))
                            {
                                RestQueryDetails resourceQdt = new RestQueryDetails(qdt.sessionList) { publishItem = customPublishItem, security = qdt.security, baseURL = qdt.baseURL };
                                resourceQdt.publishItem.resources.ResolveResourceLinks(ref customPublishItem.customHtmlStyle, out customUrlImageDefault);
                            }
                            qdt.publishItem.customHtmlStyleEnabled = true;
                            qdt.publishItem.customHtmlStyle = customPublishItem.customHtmlStyle;
                        }
                    }
                    
                }

                //Custom Style.
                if (qdt.publishItem.customHtmlStyleEnabled == true && showBothSections == true)                
                {
                    // customHtlmLoaded is not used here; customHtmlLoaded is the flag that
                    // triggers the final ReportLayoutResolve and ResourceRedirect pass over the
                    // whole page.
                    customHtmlLoaded = true;
                    // String.Replace fills every copy of the placeholder, so a template with the
                    // marker in two places gets the style twice.
                    htmlBuffer = htmlBuffer.Replace("/*_customStyle*/", qdt.publishItem.customHtmlStyle);
                }
                else
                {
                    // When the style is off, or a prompt filter hides the full sections, the
                    // placeholder is removed so that no marker stays in the output.
                    htmlBuffer = htmlBuffer.Replace("/*_customStyle*/", "");
                }

                //Custom Header.
                if (qdt.publishItem.customHtmlHeaderEnabled == true && showBothSections == true)
                {
                    customHtmlLoaded = true;
                    // The page header can be turned off with showPageHeader, which defaults to
                    // "True" when the parameter is absent. The placeholder is still cleared in
                    // that case.
                    if (galrarix.Library.Data.IsYes(UrlParamValueGet("showPageHeader", qdt.postCollection, true.ToString())))
                    {
                        // The work is done on a local copy. The ref calls below replace only this
                        // local, so qdt.publishItem.customHtmlHeader keeps its unresolved text.
                        string customHeaderResolved = qdt.publishItem.customHtmlHeader;

                        //Replace Resources.
                        if (customHeaderResolved.Contains("<Resource"))
                        {
                            // The check for "<Resource" is wider than the "<ResourceImport=" check
                            // used when borrowing, so any resource tag triggers resolution against
                            // this report's resources.
                            qdt.publishItem.resources.ResolveResourceLinks(ref customHeaderResolved, out headerBuffer);
                        }
                        // The layout and title placeholders are resolved only when a `{*` or `{_`
                        // tag is present, which saves two full passes over plain headers.
                        if (customHeaderResolved.Contains("{*") || customHeaderResolved.Contains("{_"))
                        {
                            // The layout tags are resolved before the title and publisher tags.
                            // Swapping the two calls could change the output if one call produces
                            // text the other is meant to resolve.
                            customHeaderResolved = ReportLayoutResolve(core, qdt, customHeaderResolved);
                            customHeaderResolved = TitlePublisherMetaResolve(core, qdt, customHeaderResolved);
                        }
                        // The prompt/content markers are stripped or selected after placeholder
                        // resolution, so tags inside either block are resolved too.
                        customHeaderResolved = SectionCustomGroom(customHeaderResolved, reportMode);

                        //Add Wrapper when style=single-table - this keeps the header/footer contained in the correct width table/column.
                        bool wrapInDiv = qdt.publishItem.layout != null && qdt.publishItem.layout.style == Layout.Style.Dashboard;
                        // Dashboard layout is the only case in which the header gets the
                        // sectionHeader wrapper div; every other layout inserts the header bare.
                        SectionCustomHeader(ref htmlBuffer, customHeaderResolved, wrapInDiv);
                    }
                    else
                    {
                        // An empty header with no wrapper just deletes the placeholder.
                        SectionCustomHeader(ref htmlBuffer, "", false);
                    }

                }
                else
                {
                    // When the full header is not shown, the content section block can still be
                    // emitted on its own. This happens only if the header is enabled and contains
                    // the ReportContentSectionBegin marker.
                    string customHtmlHeader = qdt.publishItem.customHtmlHeader;
                    // The header is resolved on a local copy even when it is disabled, because the
                    // marker check below is made on the resolved text.
                    if (customHtmlHeader.Contains("<Resource"))
                    {
                        qdt.publishItem.resources.ResolveResourceLinks(ref customHtmlHeader, out headerBuffer);
                    }
                    // The marker is searched for in the resolved text. An enabled header without
                    // the content-section marker contributes nothing in this case.
                    if (qdt.publishItem.customHtmlHeaderEnabled && customHtmlHeader.Contains("<!--ReportContentSectionBegin-->"))
                    {
                        if (customHtmlHeader.Contains("{*") || customHtmlHeader.Contains("{_"))
                        {
                            // The same two-step placeholder resolution as the full header, done
                            // only when a `{*` or `{_` tag is present.
                            customHtmlHeader = ReportLayoutResolve(core, qdt, customHtmlHeader);
                            customHtmlHeader = TitlePublisherMetaResolve(core, qdt, customHtmlHeader);
                        }
                        // With reportMode false, SectionCustomGroom returns the content block, so
                        // here the prompt block is cut out.
                        SectionCustomHeader(ref htmlBuffer, SectionCustomGroom(customHtmlHeader, reportMode), false);
                    }
                    else
                    {
                        // With no content block to show, the header placeholder is simply removed
                        // and no wrapper div is added.
                        SectionCustomHeader(ref htmlBuffer, "", false);
                    }
                }

                //Custom Footer.
                if (qdt.publishItem.customHtmlFooterEnabled == true && showBothSections == true)                
                {
                    // This mirrors the header: the footer is shown in full only when it is enabled
                    // and both sections are shown.
                    customHtmlLoaded = true;
                    // The page footer can be turned off with showPageFooter, which defaults to
                    // "True".
                    if (galrarix.Library.Data.IsYes(UrlParamValueGet("showPageFooter", qdt.postCollection, true.ToString())))
                    {
                        // As with the header, the footer is resolved on a local copy so the
                        // publish item's stored footer is left unchanged.
                        string customFooterResolved = qdt.publishItem.customHtmlFooter;

                        //Replace Resources.
                        if (customFooterResolved.Contains("<Resource"))
                        {
                            // footerBuffer only receives the out value. The resolved footer comes
                            // back through the ref argument.
                            qdt.publishItem.resources.ResolveResourceLinks(ref customFooterResolved, out footerBuffer);
                        }
                        // Layout tags are resolved first, then title and publisher tags, in the
                        // same order as for the header.
                        if (customFooterResolved.Contains("{*") || customFooterResolved.Contains("{_"))
                        {
                            customFooterResolved = ReportLayoutResolve(core, qdt, customFooterResolved);
                            customFooterResolved = TitlePublisherMetaResolve(core, qdt, customFooterResolved);
                        }
                        // In report mode this keeps the prompt block of the footer, and otherwise
                        // the content block, matching how the header is groomed.
                        customFooterResolved = SectionCustomGroom(customFooterResolved, reportMode);
                        // The footer is always wrapped in the sectionFooter div when shown in
                        // full, unlike the header, which is wrapped only for single-table layouts.
                        SectionCustomFooter(ref htmlBuffer, customFooterResolved, true);
                    }
                    else
                    {
                        // With the footer turned off by showPageFooter, the placeholder is removed
                        // and no wrapper is written.
                        SectionCustomFooter(ref htmlBuffer, "", false);
                    }
                }
                else
                {
                    // This is the footer counterpart of the partial header path, again on a local
                    // copy.
                    string customHtmlFooter = qdt.publishItem.customHtmlFooter;
                    if (customHtmlFooter.Contains("<Resource"))
                    {
                        // Resources are resolved before the marker test, so a marker produced by
                        // resource resolution is also found.
                        qdt.publishItem.resources.ResolveResourceLinks(ref customHtmlFooter, out footerBuffer);
                    }
                    // A footer that is enabled and contains the content-section marker still shows
                    // its content block when the full sections are hidden.
                    if (qdt.publishItem.customHtmlFooterEnabled && customHtmlFooter.Contains("<!--ReportContentSectionBegin-->"))
                    {
                        if (customHtmlFooter.Contains("{*") || customHtmlFooter.Contains("{_"))
                        {
                            customHtmlFooter = ReportLayoutResolve(core, qdt, customHtmlFooter);
                            customHtmlFooter = TitlePublisherMetaResolve(core, qdt, customHtmlFooter);
                        }
                        // In this partial case the footer content is inserted without the
                        // sectionFooter wrapper div.
                        SectionCustomFooter(ref htmlBuffer, SectionCustomGroom(customHtmlFooter, reportMode), false);
                    }
                    else
                    {
                        // No footer content: the hidden, zero-height sectionFooter div is still
                        // written so that a footer element exists in the page.
                        SectionCustomFooter(ref htmlBuffer, "", true);
                    }
                }

                //Final resource replace.
                if (htmlBuffer.Contains("<Resource"))
                {
                    // This pass also reaches resource tags that come from the page template
                    // itself, not just those inside inserted header or footer text.
                    qdt.publishItem.resources.ResolveResourceLinks(ref htmlBuffer, out miscMergedBuffer);
                    // {*Url.Root} is replaced only inside this branch, so a page without any
                    // "<Resource" text keeps the tag as it is.
                    htmlBuffer = htmlBuffer.Replace("{*Url.Root}", UrlRootGet());
                }


                //Server Side Placeholders.
                if (customHtmlLoaded) 
                {
                    // The page-wide layout pass runs only when a style, header or footer was
                    // inserted in full. A partial content block alone does not set the flag.
                    htmlBuffer = ReportLayoutResolve(core, qdt, htmlBuffer);
                    // ResourceRedirect rewrites the buffer through its ref argument, after layout
                    // resolution has produced the final text.
                    ResourceRedirect(ref htmlBuffer);
                }

            } 
            catch {}

        }




        /// <summary>
        /// Picks one part of a custom section. With isPromptSection, the prompt block's inner HTML
        /// is returned. Otherwise the prompt block, markers included, is removed and the content
        /// block's inner HTML is returned. If the wanted block is missing, the buffer is returned
        /// minus the other block. Empty input, or input with no "SectionBegin--&gt;" marker, comes
        /// back unchanged.
        /// </summary>
        public static string SectionCustomGroom(string buffer, bool isPromptSection)
        {
            // buffer must not be null, since .Length is read on it directly. Empty text has no
            // blocks to choose from.
            if (buffer.Length == 0) return buffer;
            // The quick test matches both the prompt and the content markers, since both end in
            // "SectionBegin-->".
            if (buffer.Contains("SectionBegin-->") == false) return buffer;

            //Output section html.
            string betweenTagsHtml;
            // After a FindBlock match, matchedHtml is the text removed from buffer and
            // betweenTagsHtml is the text returned.
            string matchedHtml;
            // For example, with "a<!--ReportPromptSectionBegin-->p<!--ReportPromptSectionEnd-->b"
            // and isPromptSection false, the prompt block is removed. With no content block found,
            // "ab" is returned.
            if (galrarix.Library.Strings.FindBlock("<!--ReportPromptSectionBegin-->", "<!--ReportPromptSectionEnd-->", ref buffer, out matchedHtml, out betweenTagsHtml))
            {
                if (isPromptSection)
                {
                    // Returning here means the content block is never looked at, and all text
                    // outside the prompt markers is dropped.
                    return betweenTagsHtml;
                }
                else
                {
                    // Replace removes every copy of the matched prompt block, not only the first.
                    buffer = buffer.Replace(matchedHtml, "");
                }
            }
            // When isPromptSection is false, this search runs on the buffer with the prompt block
            // already removed.
            if (galrarix.Library.Strings.FindBlock("<!--ReportContentSectionBegin-->", "<!--ReportContentSectionEnd-->", ref buffer, out matchedHtml, out betweenTagsHtml))
            {
                if (isPromptSection == false)
                {
                    // Only the text between the content markers comes back. Text before and after
                    // the block is dropped.
                    return betweenTagsHtml;
                }
                else
                {
                    // This is reached with isPromptSection true only after no prompt block was
                    // found, so the result is the buffer without its content block.
                    buffer = buffer.Replace(matchedHtml, "");
                }
            }
            // Reached when the wanted block was not found; the text outside the markers is kept.
            return buffer;
        }



        public static void SectionCustomHeader(ref string htmlBuffer, string headerHtml, bool doWrapper)
        {
            if (headerHtml.Length > 0) //true when header has text in it.
            {
                if (doWrapper)
                {
                    // The header goes between CRLF line breaks inside the div, so its markup
                    // starts and ends on lines of its own.
                    htmlBuffer = htmlBuffer.Replace("/*_customHeader*/", "<div id=\"sectionHeader\" style=\"padding:0;margin:0;\">\r\n" + headerHtml + "\r\n</div>");
                }
                else
                {
                    // Without the wrapper the header text replaces the placeholder as it is, so
                    // its own markup decides the layout.
                    htmlBuffer = htmlBuffer.Replace("/*_customHeader*/", headerHtml);
                }
            }
            else //remove header.
            {
                // The hidden div consumes the placeholder first, so the plain removal below finds
                // nothing when doWrapper is set. Without doWrapper, only that removal runs.
                if (doWrapper)
                {
                    htmlBuffer = htmlBuffer.Replace("/*_customHeader*/", "<div id=\"sectionHeader\" style=\"padding:0;margin:0;height:0px;display:none;\"></div>");
                }
                htmlBuffer = htmlBuffer.Replace("/*_customHeader*/", "");
            }
        }




        public static void SectionCustomFooter(ref string htmlBuffer, string footerHtml, bool doWrapper)
        {
            if (footerHtml.Length > 0) //true when footer has text in it.
            {
                if (doWrapper)
                {
                    // The footer text sits between CRLF line breaks inside a sectionFooter div
                    // with zero padding and margin.
                    htmlBuffer = htmlBuffer.Replace("/*_customFooter*/", "<div id=\"sectionFooter\" style=\"padding:0;margin:0;\">\r\n" + footerHtml + "\r\n</div>");
                }
                else
                {
                    // In the partial content-block case the footer markup is inserted as it is,
                    // with no wrapper.
                    htmlBuffer = htmlBuffer.Replace("/*_customFooter*/", footerHtml);
                }
            }
            else //remove footer.
            {
                // The hidden div replaces the placeholder first, so the plain removal after it
                // finds nothing when doWrapper is set.
                if (doWrapper)
                {
                    htmlBuffer = htmlBuffer.Replace("/*_customFooter*/", "<div id=\"sectionFooter\" style=\"padding:0;margin:0;height:0px;display:none;\"></div>");
                }
                // Without doWrapper this line alone removes the placeholder.
                htmlBuffer = htmlBuffer.Replace("/*_customFooter*/", "");
            }
        }



        /// <summary>
        /// Returns the annotations menu entry in one of three formats: a chart table row, a menu
        /// `&lt;li&gt;`, or a myContextMenu.addItem script line. It returns "" when annotations are
        /// disabled or anything throws. htmlBuff is not touched.
        /// </summary>
        public static string ReportAnnotations(Core core, RestQueryDetails qdt, bool chartMode, bool menuMode, ref string htmlBuff)
        {
            // The catch also covers a null queryItem on the publish item, which makes
            // ReportAnnotations return "" instead of throwing.
            try
            {

                //Refresh from old version if filter definition used older publisher version.
                if (qdt.publishItem.annotations.Length > 0)
                {
                    // Annotations stored on the publish item are moved onto the query item before
                    // reading, so both storage places end up in one list.
                    qdt.publishItem.queryItem.AnnotationTransferFromOldPublisherVersion(qdt.publishItem.annotations);
                }

                // The annotations are read from the query item after any transfer above, so old
                // and new storage are both included.
                Annotation annotation = qdt.publishItem.queryItem.AnnotationsGet();
                // Mode None means annotations are off for this query, and no menu entry is
                // produced.
                if (annotation.mode == Annotation.Mode.None)
                {
                    return "";
                }
                else
                {
                    // listParsed is the text each format carries to the client, in the onclick
                    // argument, the dataParams attribute or the value property.
                    string listParsed = annotation.listParsed;

                    // This stays empty only until one of the three branches below assigns it.
                    string annotationString = "";
                    // chartMode takes precedence: when both chartMode and menuMode are true, the
                    // chart table-row format is produced.
                    if (chartMode)
                    {
                        // The parsed list goes inside a single-quoted JS argument within a
                        // double-quoted onclick attribute, hence the JavaScriptEncode call.
                        annotationString = ""
                        + "<tr class='menuItem k-button'><td>\r\n"
                        + "<div class='menuItem' style='padding-top:2px;width:500px;' onclick=\"ReportAnnotations('" + galrarix.Library.Strings.JavaScriptEncode(listParsed, true) + "')\">&nbsp{_DictHtmlAnnotations}</div></td></tr>\r\n";
                    }
                    else if (menuMode)
                    {
                        // The encoded list goes into a double-quoted dataParams attribute. The
                        // second argument to JavaScriptEncode is false here, unlike the two
                        // script-string forms.
                        annotationString = "<li id=\"_annotations\" dataParams=\"" + galrarix.Library.Strings.JavaScriptEncode(listParsed, false) + "\" ><img src=\"{_imageUrl}Messages\" />{_DictHtmlAnnotations}</li>\r\n";
                    }
                    else
                    {
                        // The script line uses the same "_annotations" id as the menu <li> form,
                        // with classname "menuAnnotations".
                        annotationString = "myContextMenu.addItem({ text:\"{_DictHtmlAnnotations}\",classname:\"menuAnnotations\",id:\"_annotations\" ,value:\"" + galrarix.Library.Strings.JavaScriptEncode(listParsed, true) + "\"  });\r\n";
                    }
                    // `{_DictHtmlAnnotations}` is replaced here with the label in the request's
                    // language. `{_imageUrl}` is left for the caller.
                    LanguageKeysResolve(ref annotationString, core.localization, qdt.languageCode);
                    // The caller receives the entry with the language key already replaced.
                    return annotationString;
                }
            }
            catch {}
            // This line is reached only when an exception was swallowed above; every normal path
            // returns inside the try.
            return "";
        }



        /// <summary>
        /// Non-pivot overload. Same as passing pivotMode false.
        /// </summary>
        public static string DrillThroughMenus(Core core, RestQueryDetails qdt, bool kendoChartMode, bool kendoMenuFormat, ref string htmlBuff)
        {
            // Passing false selects the branch that builds drill entries before the annotations
            // entry.
            return DrillThroughMenus(core, qdt, kendoChartMode, kendoMenuFormat, false, ref htmlBuff);
        }

        /// <summary>
        /// Builds the context-menu entries for every drill item, then appends the annotations
        /// entry. In pivot mode, only the annotations entry is returned.
        /// </summary>
        public static string DrillThroughMenus(Core core, RestQueryDetails qdt, bool kendoChartMode, bool kendoMenuFormat, bool pivotMode, ref string htmlBuff)
        {

            // In pivot mode no drill entries are built, and the result is exactly what
            // ReportAnnotations returns.
            if (pivotMode)
            {
                //used to system drill options only, so ignore.
                return Library.ReportAnnotations(core, qdt, kendoChartMode, kendoMenuFormat, ref htmlBuff);
            }
            else
            {
                // non-pivot - drill from Publisher.
                string annotationString = "";

                //Drill Throughs.
                if (qdt.publishItem.queryItem != null && qdt.publishItem.queryItem.drill != null && qdt.publishItem.queryItem.drill.items.Count > 0)
                {
                    // The entries are added in the order of the drill item list, and each
                    // qualifying item adds one entry.
                    foreach (galrarix.Query.Command.DrillItem drillItem in qdt.publishItem.queryItem.drill.items)
                    {
                        // Drill items without both a code and a title are skipped silently.
                        if (drillItem.code.Length != 0 && drillItem.title.Length != 0)
                        {

                            string drillTitleResolved;
                            string drillUrl;
                            // baseURL is a trimmed copy used for resolving drill links. Checks on
                            // the current page URL further down still read qdt.baseURL.
                            string baseURL = qdt.baseURL;

                            //Cut the base URL off after /rest/.
                            int startIndex = baseURL.IndexOf("Rest/");
                            // Only the "Rest/" and "rest/" spellings are searched for. Other
                            // casings leave the URL uncut.
                            if (startIndex < 0)
                            {
                                startIndex = baseURL.IndexOf("rest/");
                            }
                            // The test is > 0 rather than >= 0, so a match at the very start of
                            // the URL leaves it uncut.
                            if (startIndex > 0)
                            {
                                // The length is startIndex plus the five characters of "Rest/", so
                                // the cut falls just after the slash. For "/app/rest/Report/x" the
                                // kept part is "/app/rest/".
                                baseURL = galrarix.Library.Strings.MidZ(baseURL, 0, startIndex + "Rest/".Length);
                            }


                            //Drill through Title.
                            drillTitleResolved = galrarix.Query.Library.Filter.DrillThroughResolve(drillItem.title, qdt.publishItem.queryItem, drillItem, baseURL, false);
                            // A title starting with "??" is shown literally with every "??"
                            // removed, which overrides the resolved title.
                            if (drillItem.title.StartsWith("??"))
                            {
                                // For example, "??Sales??" becomes "Sales", with no tag resolution
                                // applied.
                                drillTitleResolved = drillItem.title.Replace("??", "");
                            }
                            // User placeholders are resolved as a best effort. Failure keeps the
                            // title as it was.
                            if (drillTitleResolved.Contains("{*"))
                            {
                                try
                                {
                                    // The user's session id is passed in, so the tags resolve
                                    // against the user making this request.
                                    drillTitleResolved = new galrarix.Library.Resolver().UserTitleResolved(qdt.security.userDetails.userSessionID, qdt.core, drillTitleResolved, qdt.publishItem.queryItem);
                                }
                                catch { }
                            }


                            string qmodeRedirect = "";
                            // "&qmode=report" is added to the rtype only when neither the page URL
                            // nor the drill parameters already set qmode, and the current view is
                            // a table, table grid or table silverlight page.
                            if ((qdt.baseURL + "&" + drillItem.linkUrlParams.Trim()).Contains("&qmode=") == false)
                            {
                                // The page type is found by path segments such as "/table/" or
                                // "/table?" in the lowercased page URL, so "/tablegrid?" does not
                                // match "/table?".
                                if (qdt.baseURL.ToLower().Contains("/table/") || qdt.baseURL.ToLower().Contains("/table?") ||
                                    qdt.baseURL.ToLower().Contains("/tablegrid/") || qdt.baseURL.ToLower().Contains("/tablegrid?") ||
                                    qdt.baseURL.ToLower().Contains("/tablesilverlight/") || qdt.baseURL.ToLower().Contains("/tablesilverlight?"))
                                {
                                    // qmodeRedirect is appended after each rtype value chosen
                                    // below.
                                    qmodeRedirect = "&qmode=report";
                                }
                            }


                            //Drill Link - report (embeded area).
                            if (drillItem.contentType == galrarix.Query.Command.DrillItem.ContentType.Link)
                            {
                                // The trimmed drill parameters start the link. Everything after
                                // this step is appended to them.
                                drillUrl = drillItem.linkUrlParams.Trim();
                                if (drillUrl.Length > 0)
                                {
                                    // An empty link is not resolved, and the steps below then
                                    // build it from separators and parameters alone.
                                    drillUrl = galrarix.Query.Library.Filter.DrillThroughResolve(drillUrl, qdt.publishItem.queryItem, drillItem, baseURL, false);
                                }

                                // The Default media type takes its output type from MediaGet. Any
                                // other media value goes through the switch below.
                                if (drillItem.media == DrillItem.Media.Default)
                                {
                                    // The argument false is passed to MediaGet. The string it
                                    // returns is compared case-insensitively with the names below.
                                    string mediaType = drillItem.MediaGet(false);
                                    // An Excel default always drills to the table output, whatever
                                    // the media type says.
                                    if (qdt.publishItem.report.DefaultTypeIsExcel())
                                    {
                                        // Both "?" and "&" count as an existing separator, so none
                                        // is doubled.
                                        if (drillUrl.EndsWith("?") == false && drillUrl.EndsWith("&") == false)
                                        {
                                            drillUrl += "&";
                                        }
                                        // For example, an empty drillUrl becomes "&rtype=table"
                                        // here, plus "&qmode=report" when qmodeRedirect is set.
                                        drillUrl += "rtype=table" + qmodeRedirect;
                                    }
                                    else
                                    {
                                        // The separator is added only when a media type exists. An
                                        // unrecognised media type then leaves a trailing "&" and
                                        // no rtype.
                                        if (mediaType.Length > 0 && drillUrl.EndsWith("?") == false && drillUrl.EndsWith("&") == false)
                                        {
                                            // For example, "x=1" with media type "ChartDonut"
                                            // becomes "x=1&" here, and the branch below adds
                                            // "rtype=chart&ctype=donut".
                                            drillUrl += "&";
                                        }

                                        if (mediaType.Equals("PageHTML", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // The rtype values written for page media use their
                                            // own casing, such as "PageHtml" and "PagePdf", not
                                            // the media type names.
                                            drillUrl += "rtype=PageHtml" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("PagePDF", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=PagePdf" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("PageWord", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=PageWord" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("PageExcel", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=PageExcel" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("PageImage", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=PageImage" + qmodeRedirect;
                                        }

                                        else if (mediaType.Equals("TableGrid", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=tablegrid" + qmodeRedirect;
                                        }

                                        //Media Charts.
                                        else if (mediaType.Equals("ChartDonut", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Every Chart media type sends rtype=chart and names
                                            // the chart kind in ctype, in lower case and
                                            // hyphen-joined.
                                            drillUrl += "rtype=chart&ctype=donut" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartScatter", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=scatter" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartScatterLine", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=scatter-line" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartBubble", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=bubble" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartPolar", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=polar" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartPolarLine", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=polar-line" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartPolarArea", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=polar-area" + qmodeRedirect;
                                        }


                                        else if (mediaType.Equals("ChartColumnStacked", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=column-stacked" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartBarStacked", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=bar-stacked" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartLineStacked", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=line-stacked" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartAreaStacked", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=area-stacked" + qmodeRedirect;
                                        }


                                        else if (mediaType.Equals("ChartRadar", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=radar" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartRadarArea", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=radar-area" + qmodeRedirect;
                                        }

                                        else if (mediaType.Equals("ChartWaterfall", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=waterfall" + qmodeRedirect;
                                        }

                                        //Maps.
                                        else if (mediaType.Equals("ChartMapNormal", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // The map kinds go to ctype values of the form
                                            // map-<kind>. The heat map and layer map groups below
                                            // use the heatmap- and layermap- prefixes.
                                            drillUrl += "rtype=chart&ctype=map-normal" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartMapTerrain", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=map-terrain" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartMapSatellite", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=map-satellite" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartMapHybrid", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=map-hybrid" + qmodeRedirect;
                                        }


                                        //Heat Maps.
                                        else if (mediaType.Equals("ChartHeatMapNormal", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=heatmap-normal" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartHeatMapTerrain", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=heatmap-terrain" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartHeatMapSatellite", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=heatmap-satellite" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartHeatMapHybrid", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=heatmap-hybrid" + qmodeRedirect;
                                        }

                                        //Layer Maps.
                                        else if (mediaType.Equals("ChartLayerMapNormal", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=layermap-normal" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartLayerMapTerrain", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=layermap-terrain" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartLayerMapSatellite", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=layermap-satellite" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("ChartLayerMapHybrid", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=chart&ctype=layermap-hybrid" + qmodeRedirect;
                                        }



                                        //Navigator.
                                        else if (mediaType.Equals("MenuTabTop", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Each navigator tab position has its own rtype value.
                                            drillUrl += "rtype=menutabtop" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuTabLeft", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menutableft" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuTabBottom", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menutabbottom" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuTabRight", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menutabright" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuTab", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // A plain "MenuTab" gives the same rtype as
                                            // "MenuTabTop".
                                            drillUrl += "rtype=menutabtop" + qmodeRedirect;
                                        }




                                        else if (mediaType.Equals("FilterPane", StringComparison.OrdinalIgnoreCase) ||
                                                 mediaType.Equals("FilterPaneLeft", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Both "FilterPane" and "FilterPaneLeft" give
                                            // rtype=filterpane. Only the right-hand pane has its
                                            // own value.
                                            drillUrl += "rtype=filterpane" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("FilterPaneRight", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=filterpaneright" + qmodeRedirect;
                                        }

                                        else if (mediaType.Equals("MenuTree", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menutree" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuHorizontal", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menuhorizontal" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuVertical", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menuvertical" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuPanel", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menupanel" + qmodeRedirect;
                                        }

                                        else if (mediaType.Equals("MenuScrollView", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menuscrollview" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuTreeSlide", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menutreeslide" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuHorizontalSlide", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menuhorizontalslide" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuVerticalSlide", StringComparison.OrdinalIgnoreCase))
                                        {
                                            drillUrl += "rtype=menuverticalslide" + qmodeRedirect;
                                        }
                                        else if (mediaType.Equals("MenuPanelSlide", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // A media type that matches none of these names adds
                                            // no rtype, so the link stays as it was apart from any
                                            // separator added above.
                                            drillUrl += "rtype=menupanelslide" + qmodeRedirect;
                                        }
                                    }
                                }
                                else
                                {

                                    //Media-object (modal area).
                                    if (drillUrl.EndsWith("?") == false && drillUrl.EndsWith("&") == false)
                                    {
                                        drillUrl += "&";
                                    }
                                    // A media value with no case below adds nothing after the
                                    // separator, so the link ends in "&".
                                    switch (drillItem.media)
                                    {
                                        case DrillItem.Media.Default:
                                            break;
                                        case DrillItem.Media.Pivot:
                                            drillUrl += "rtype=pivot" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.Table:
                                            drillUrl += "rtype=table" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.TableBasic:
                                            drillUrl += "rtype=tablebasic" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.Silverlight:
                                            drillUrl += "rtype=tablesilverlight" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.Chart:
                                            drillUrl += "rtype=chart" + qmodeRedirect;
                                            break;
                                        // Some names here differ from their media value: ChartBar
                                        // gives ctype=column and ChartStacked gives
                                        // ctype=barhorz-stacked.
                                        case DrillItem.Media.ChartBar:
                                            drillUrl += "rtype=chart&ctype=column" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.ChartPie:
                                            drillUrl += "rtype=chart&ctype=pie" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.ChartLine:
                                            drillUrl += "rtype=chart&ctype=line" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.ChartStacked:
                                            drillUrl += "rtype=chart&ctype=barhorz-stacked" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.ChartArea:
                                            drillUrl += "rtype=chart&ctype=area" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.ChartTimeLine:
                                            drillUrl += "rtype=chart&ctype=timeline" + qmodeRedirect;
                                            break;
                                        case DrillItem.Media.ChartMotion:
                                            drillUrl += "rtype=chart&ctype=motion" + qmodeRedirect;
                                            break;
                                    }

                                }


                                //Canvas (current window) | Overlay.
                                if (drillItem.openAs.Contains("Overlay"))
                                {
                                    // Only "&" is checked before the openInWin parameter is added.
                                    // A link ending in "?" gets "?&openInWin=_overlay".
                                    if (drillUrl.EndsWith("&") == false)
                                    {
                                        drillUrl += "&";
                                    }
                                    // The openAs check uses Contains, so any value that holds
                                    // "Overlay" opens in an overlay. That check comes before
                                    // "SameTab".
                                    drillUrl += "openInWin=_overlay";
                                }
                                else if (drillItem.openAs.Contains("SameTab"))
                                {
                                    if (drillUrl.EndsWith("&") == false)
                                    {
                                        drillUrl += "&";
                                    }
                                    // "SameTab" gives openInWin=_self. Any other openAs value adds
                                    // no openInWin parameter.
                                    drillUrl += "openInWin=_self";
                                }
                                // An empty link that only gained a separator is reset to empty.
                                if (drillUrl.Equals("&")) drillUrl = "";


                                // Like ReportAnnotations, chart mode takes precedence over menu
                                // format when both flags are true.
                                if (kendoChartMode)
                                {
                                    // Chart menus rebuild the target from the current page URL
                                    // rather than the drill base. The salt and any earlier drill
                                    // id are removed, and only this item's drillid is added, so
                                    // repeated drilling does not stack parameters.
                                    string url = RedirectBaseURL(qdt.baseURL, "Report", "", false); //strip off mode and redirect now.
                                    // Each drillpid and drillid removal is run only when the
                                    // parameter is present as "&name=".
                                    url = UrlParamRemove(url, "salt");
                                    if (url.Contains("&drillpid="))
                                    {
                                        url = UrlParamRemove(url, "drillpid");
                                    }
                                    if (url.Contains("&drillid="))
                                    {
                                        url = UrlParamRemove(url, "drillid");
                                    }
                                    // The drill item's ID is URL-encoded before it is added as
                                    // drillid.
                                    url = RedirectBaseURL(url, "", "drillid=" + galrarix.Library.Strings.UrlEncode(drillItem.ID.ToString()), false);
                                    // qmode=report is forced unless the URL or the drill
                                    // parameters already carry it.
                                    if ((url + drillUrl).Contains("&qmode=report") == false)
                                    {
                                        // For example, when neither url nor drillUrl contains
                                        // "&qmode=report", url ends with "&qmode=report" before
                                        // drillUrl is appended.
                                        url += "&qmode=report";
                                    }
                                    // drillUrl is appended directly after url, so its leading "&"
                                    // (if any) becomes the separator.
                                    string onClickPath = url + drillUrl;
                                    // The path is JavaScript-encoded first, for the single-quoted
                                    // argument, then HTML-encoded, for the double-quoted onclick
                                    // attribute. The false argument marks this as a link drill;
                                    // the query branch passes true.
                                    string drillMenuItem = ""
                                    + "<tr class='menuItem k-button'><td>\r\n"
                                    + "<div class='menuItem' style='padding-top:2px;width:500px;' onclick=\"DrillContextMenuClick('" + EncHtml(EncJS(onClickPath)) + "',false,this)\">&nbsp" + EncHtml(drillTitleResolved) + "</div></td></tr>\r\n";
                                    annotationString += drillMenuItem;
                                }
                                else if (kendoMenuFormat)
                                {
                                    // In this format the raw link goes to the client in the
                                    // dataParams attribute, HTML-encoded for the attribute.
                                    string dataParamsValue = "dataParams=\"" + EncHtml(drillUrl) + "\"";
                                    // The id "_drillThrough:" followed by the drill item ID lets
                                    // the client tell which drill item was picked.
                                    annotationString += "<li id=\"_drillThrough:" + drillItem.ID.ToString() + "\" " + dataParamsValue + "><img src=\"{_imageUrl}DrillThrough\" />" + EncHtml(drillTitleResolved) + "</li>\r\n";
                                }
                                else
                                {
                                    // qmode is checked on the page URL and the drill link. "?" is
                                    // used after a path ending in "/"; otherwise "&" is used,
                                    // unless a separator is already there.
                                    if (qdt.baseURL.Contains("&qmode=") == false
                                        && qdt.baseURL.Contains("?qmode=") == false
                                        && drillUrl.Contains("&qmode=") == false)
                                    {
                                        // For example, an empty drillUrl ends with none of "&",
                                        // "?" or "/", so it becomes "&qmode=report".
                                        if (drillUrl.EndsWith("&") || drillUrl.EndsWith("?"))
                                        {
                                            drillUrl += "qmode=report";
                                        }
                                        else if (drillUrl.EndsWith("/"))
                                        {
                                            // A path ending in "/" has no query string yet, so "?"
                                            // starts one.
                                            drillUrl += "?qmode=report";
                                        }
                                        else
                                        {
                                            drillUrl += "&qmode=report";
                                        }
                                    }
                                    // QuoteProtect gives the title in double quotes, so it can go
                                    // straight in as the JS `text` value.
                                    annotationString += "myContextMenu.addItem({ text:" + galrarix.Library.Data.QuoteProtect(drillTitleResolved, "\"") + ",classname:\"menuDrillThrough\",id:\"_drillThrough:" + drillItem.ID.ToString() + "\" ,value:\"" + EncJS(drillUrl) + "\"  });\r\n";
                                }
                            }


                            //Drill Link - a drill-down for pivot - ONLY way to revert to original link.
                            if (drillItem.contentType == galrarix.Query.Command.DrillItem.ContentType.Query)
                            {
                                // A query drill builds its whole link in one call from the query
                                // item, the drill item and the trimmed base URL. No rtype or qmode
                                // is added afterwards.
                                drillUrl = galrarix.Query.Library.Filter.PrepareForDrillThroughLink(qdt.publishItem.queryItem, drillItem, baseURL, true, true);

                                //Canvas (current window) | Overlay.
                                if (drillItem.openAs.Contains("Overlay"))
                                {
                                    // The same openInWin rules as for link drills apply here.
                                    if (drillUrl.EndsWith("&") == false)
                                    {
                                        drillUrl += "&";
                                    }
                                    drillUrl += "openInWin=_overlay";
                                }
                                else if (drillItem.openAs.Contains("SameTab"))
                                {
                                    if (drillUrl.EndsWith("&") == false)
                                    {
                                        drillUrl += "&";
                                    }
                                    drillUrl += "openInWin=_self";
                                }

                                // The second argument true tells DrillContextMenuClick that this
                                // is a query drill. Unlike the link case, the URL is used as
                                // built, without the salt and drill id steps.
                                if (kendoChartMode)
                                {
                                    string drillMenuItem = ""
                                    + "<tr class='menuItem k-button'><td>\r\n"
                                    + "<div class='menuItem' style='padding-top:2px;width:500px;' onclick=\"DrillContextMenuClick('" + EncHtml(EncJS(drillUrl)) + "',true, this)\">&nbsp" + EncHtml(drillTitleResolved) + "</div></td></tr>\r\n";
                                    annotationString += drillMenuItem;
                                }
                                else if (kendoMenuFormat)
                                {
                                    // The dataParams attribute carries the query drill link,
                                    // HTML-encoded like the link-drill form.
                                    string dataParamsValue = "dataParams=\"" + EncHtml(drillUrl) + "\"";
                                    // The "_drillLink:" id prefix separates query drills from
                                    // "_drillThrough:" link drills in the menu format.
                                    annotationString += "<li id=\"_drillLink:" + drillItem.ID.ToString() + "\" " + dataParamsValue + " ><img src=\"{_imageUrl}DrillThrough\" />" + EncHtml(drillTitleResolved) + "</li>\r\n";
                                }
                                else
                                {
                                    // The script form uses classname "menuDrillThroughLink" with
                                    // the same "_drillLink:" id prefix.
                                    annotationString += "myContextMenu.addItem({ text:" + galrarix.Library.Data.QuoteProtect(drillTitleResolved, "\"") + ",classname:\"menuDrillThroughLink\",id:\"_drillLink:" + drillItem.ID.ToString() + "\" ,value:\"" + EncJS(drillUrl) + "\"  });\r\n";
                                }
                            }

                        }
                    }
                }


                //Annotations.
                string annotationStringRAW = "";
                // The annotations entry always comes after the drill entries, so it is the last
                // menu item.
                annotationStringRAW = Library.ReportAnnotations(core, qdt, kendoChartMode, kendoMenuFormat, ref htmlBuff);
                // An empty annotations result leaves the drill entries as they are.
                if (annotationStringRAW.Length > 0)
                {
                    if (annotationString.Length == 0)
                    {
                        // With no drill entries, the annotations entry is the whole result.
                        annotationString = annotationStringRAW;
                    }
                    else
                    {
                        annotationString += annotationStringRAW;
                    }
                }
                // The result is "" when no drill item qualifies and annotations are off.
                return annotationString;
            }

        }


        /// <summary>
        /// Replaces `{*Publisher.*}` and `{*User*}` title tags, then passes any remaining `{*` tags
        /// to ReportLayoutResolve. A null or empty buffer returns "". doHtmlEncode decides whether
        /// the inserted values are HTML-encoded.
        /// </summary>
        public static string ReportTitleSpecialTags(Core core, RestQueryDetails qdt, string buffer, bool doHtmlEncode)
        {
            // A null buffer returns "" rather than null, so callers can always use the result as a
            // string.
            if (String.IsNullOrEmpty(buffer))
            {
                // An empty string is returned for both null and empty input.
                return "";
            }

            // Text with neither opening form skips all replacements and is returned unchanged.
            if (buffer.Contains("{*") || buffer.Contains("!*"))
            {
                // "!*" is accepted as another way to open a tag and is normalised to "{*" first,
                // so both spellings hit the same replacements.
                buffer = buffer.Replace("!*", "{*");

                //Publisher.
                if (buffer.Contains("{*Publisher."))
                {
                    // doHtmlEncode is passed to EncHtml on every replacement in this method, so
                    // the caller controls encoding for all inserted values.
                    buffer = buffer.Replace("{*Publisher.Version}", EncHtml(qdt.publishItem.version.ToString(false), doHtmlEncode));
                    // The date and time use the current culture's short formats, "d" and "t".
                    buffer = buffer.Replace("{*Publisher.Modified.Date}", EncHtml(String.Format("{0:d}", qdt.publishItem.version.lastModified), doHtmlEncode));
                    // The time comes from the same lastModified value as the date.
                    buffer = buffer.Replace("{*Publisher.Modified.Time}", EncHtml(String.Format("{0:t}", qdt.publishItem.version.lastModified), doHtmlEncode));
                    // author, email, code and group are inserted directly from the publish item's
                    // fields.
                    buffer = buffer.Replace("{*Publisher.Author}", EncHtml(qdt.publishItem.author, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Email}", EncHtml(qdt.publishItem.email, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Code}", EncHtml(qdt.publishItem.code, doHtmlEncode));
                    buffer = buffer.Replace("{*Publisher.Group}", EncHtml(qdt.publishItem.group, doHtmlEncode));
                }

                //User.
                if (buffer.Contains("{*User"))
                {
                    // A missing user or security object makes these lookups throw. The error is
                    // swallowed, and the user tags still unresolved at that point go on to
                    // ReportLayoutResolve.
                    try
                    {
                        if (buffer.Contains("{*User}"))
                        {
                            // Both {*User} and {*User.Code} give the user code.
                            buffer = buffer.Replace("{*User}", EncHtml(qdt.security.userDetails.userCode, doHtmlEncode));
                        }

                        if (buffer.Contains("{*User.Code}"))
                        {
                            buffer = buffer.Replace("{*User.Code}", EncHtml(qdt.security.userDetails.userCode, doHtmlEncode));
                        }
                        // The prefix check covers both `{*User.Desc}` and `{*User.Description}`.
                        // The longer tag is replaced first, so the short one cannot split it.
                        if (buffer.Contains("{*User.Desc"))
                        {
                            buffer = buffer.Replace("{*User.Description}", EncHtml(qdt.security.userDetails.description, doHtmlEncode));
                            buffer = buffer.Replace("{*User.Desc}", EncHtml(qdt.security.userDetails.description, doHtmlEncode));
                        }
                        if (buffer.Contains("{*User.Email}"))
                        {
                            buffer = buffer.Replace("{*User.Email}", EncHtml(qdt.security.userDetails.email, doHtmlEncode));
                        }
                        if (buffer.Contains("{*User.Language}"))
                        {
                            // The language is read from the security object, not from
                            // qdt.languageCode.
                            buffer = buffer.Replace("{*User.Language}", EncHtml(qdt.security.userLanguageCode, doHtmlEncode));
                        }
                        if (buffer.Contains("{*User.Is.Admin}"))
                        {
                            // The flag is written as "true" or "false".
                            buffer = buffer.Replace("{*User.Is.Admin}", EncHtml(qdt.security.userDetails.isAdmin.ToString().ToLower(), doHtmlEncode));
                        }
                    }
                    catch { }
                }

                //Common.
                if (buffer.Contains("{*"))
                {
                    // The encode flag is passed on, so common tags follow the same encoding as the
                    // tags replaced above.
                    buffer = ReportLayoutResolve(core, qdt, buffer, doHtmlEncode);
                }
            }

            // Without a "{*" or "!*" tag the input comes back as it was, including any "{_" tags.
            return buffer;
        }



        /// <summary>
        /// Convenience overload. Stats, info and row strings are discarded and the values are
        /// HTML-encoded.
        /// </summary>
        public static string ReportTitle(Core core, RestQueryDetails qdt, string htmlBuffer, OutputType outputType, bool clearMode)
        {
            // The initial values are overwritten, because the called overload must assign its out
            // parameters.
            string statsString = "";
            string infoString = "";
            string rowsString = "";
            // This overload always HTML-encodes; the one below lets the caller choose.
            return ReportTitle(core, qdt, htmlBuffer, outputType, clearMode, out statsString, out infoString, out rowsString, true);

        }

        /// <summary>
        /// As above, but the caller chooses HTML encoding.
        /// </summary>
        public static string ReportTitle(Core core, RestQueryDetails qdt, string htmlBuffer, OutputType outputType, bool clearMode, bool doHtmlEncode)
        {
            // These locals only take the out values. The stats, info and row strings are dropped
            // when the call returns.
            string statsString = "";
            string infoString = "";
            string rowsString = "";
            // This overload differs from the one above only in passing the caller's doHtmlEncode.
            return ReportTitle(core, qdt, htmlBuffer, outputType, clearMode, out statsString, out infoString, out rowsString, doHtmlEncode);
        }


    }
}
