/*
 * Keeps web query-builder sessions in a process-wide cache and converts between a session's query
 * command (qb.query) and the display model the editor renders (qb.display). Edit entry points read
 * the pending action from qb.action.move or from display rows, change qb.query, then call
 * TransferQueryToDisplay. That call validates the query, clears and rebuilds every display list,
 * builds the field select tree recursively and refreshes the cached session. Filter and output
 * names act as references inside values and expressions ({@name}, {%name}), so a rename is pushed
 * through the whole query. Sub-query edits clone the builder, seed a child query, render it and
 * cache it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Editor;
using galrarix.Query.Publish;
using galrarix.Schema;
using galrarix.Types.Product;
using galrarix.Types.Table;

namespace galrarix.Query.Library
{
    using Data = global::galrarix.Library.Data;
    /// <summary>
    /// Every member is static, so the cache below is shared by all requests in the process.
    /// CacheAdd, CacheGet and TransferQueryToDisplay all read or write it.
    /// </summary>
    public static class WebQueryBuilder
    {

        /// <summary>
        /// Session cache. Items are found either by the session Guid (FindID) or, when a category
        /// is given, by the string code "&lt;session id&gt;-&lt;category&gt;" (FindCode). A session
        /// can therefore hold one plain entry plus one entry per category, such as "Clipboard". The
        /// tag of each item holds the Main builder object.
        /// </summary>
        public static galrarix.Schema.Cache.List _queryCache = new Schema.Cache.List(true, 100);
        /// <summary>
        /// Lifetime in seconds given to each newly added cache item: 6 * 3600 = 21600. Items that
        /// CacheAdd or TransferQueryToDisplay update in place keep their existing cache item, so a
        /// change here affects only items added afterwards.
        /// </summary>
        public static double expiresSeconds = 6 * (60 * 60);

        #region CACHE MGT FUNCTIONALITY

        /// <summary>
        /// Stores qb under its session id, or under id plus category. A builder with no session, or
        /// with an empty session id, is given a fresh Guid and always added as a new item.
        /// Otherwise the existing item's tag is replaced, and a new item is added only when the
        /// lookup misses. Example: a session with id G and category "Clipboard" is stored under the
        /// code "G-Clipboard", separate from the plain entry under G.
        /// </summary>
        public static void CacheAdd(Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb, string category = null)
        {
            bool fNew = false;
            // The cache's expiry clean-up runs on every add, before the lookups below.
            _queryCache.CleanExpired(true);
            if (qb.session == null)
            {
                qb.session = new galrarix.WebApp.QueryBuilder.Session();
                fNew = true;
            }

            // The caller's user session id is written on every call, so a cached builder records
            // the user of its most recent add.
            qb.session.userSessionId = userSessionID;
            // An empty id means this builder was never cached. The new Guid becomes both the
            // session id and the key that later CacheGet and TransferQueryToDisplay lookups use.
            if (qb.session.id.Equals(System.Guid.Empty))
            {
                fNew = true;
                qb.session.id = System.Guid.NewGuid();
            }

            // Only for a builder that already had a session and an id: the tag of the matching
            // item is replaced, so the session keeps a single entry. A miss sets fNew, and an item
            // is added below.
            if (!fNew)
            {
                galrarix.Schema.Cache.Item currentItem;
                if (category == null)
                {
                    if (_queryCache.FindID(qb.session.id, out currentItem))
                    {
                        currentItem.tag = qb;
                    }
                    else
                    {
                        fNew = true;
                    }
                }
                else
                {
                    if (_queryCache.FindCode(qb.session.id.ToString() + "-" + category, out currentItem))
                    {
                        currentItem.tag = qb;
                    }
                    else
                    {
                        fNew = true;
                    }
                }
            }

            // The key form used here must match the lookup form above (a Guid with no category,
            // the "id-category" string otherwise), or later CacheGet calls will not find the item.
            if (fNew)
            {
                if (category == null)
                {
                    _queryCache.Add(new galrarix.Schema.Cache.Item(qb.session.id, qb, expiresSeconds));
                }
                else
                {
                    _queryCache.Add(new galrarix.Schema.Cache.Item(qb.session.id.ToString() + "-" + category, qb, expiresSeconds));
                }
            }
        }

        /// <summary>
        /// Looks up a cached builder by session id, or by "&lt;ID&gt;-&lt;category&gt;" when a
        /// category is given. It returns false with qb null when nothing matches, and also when the
        /// item's tag is not a Main, because the `as` cast then yields null.
        /// </summary>
        public static bool CacheGet(System.Guid ID, out galrarix.WebApp.QueryBuilder.Main qb,string category = null)
        {
            bool returnValue = false;

            qb = null;
            galrarix.Schema.Cache.Item currentItem;
            if (category == null)
            {
                if (_queryCache.FindID(ID, out currentItem))
                {
                    qb = currentItem.tag as galrarix.WebApp.QueryBuilder.Main;

                    if (qb != null)
                    {
                        returnValue = true;
                    }
                }
            }
            else
            {
                if (_queryCache.FindCode(ID.ToString() + "-" + category, out currentItem))
                {
                    qb = currentItem.tag as galrarix.WebApp.QueryBuilder.Main;

                    if (qb != null)
                    {
                        returnValue = true;
                    }
                }

            }

            return returnValue;
        }
        #endregion


        #region DICTIONARY FUNCTIONALITY

        /// <summary>
        /// Sets the caption of every dictionary item to the localized text for its code in the
        /// list's language. It always returns true; an empty item list leaves nothing changed.
        /// </summary>
        public static bool DictionListGet(Core core, galrarix.WebApp.Dictionary.List dictionary)
        {
            _ = core.product.GetSystem().dictionary;
            foreach (galrarix.WebApp.Dictionary.Item dd in dictionary.items)
            {
                dd.caption = core.localization.GetTextLang(dd.code, dictionary.languageCode);
            }
            return true;
        }
        #endregion 


        #region Transfer Functionality -  QUERY to DISPLAY
        /// <summary>
        /// Validates qb.query in edit mode at the given level, without dynamic outputs or detail
        /// messages. Validation may rewrite the filters, so they are snapshotted first and copied
        /// back afterwards. Only the details object each filter received from validation is kept.
        /// The net effect is that validation fills in field details while the user's filter values,
        /// operators and names survive. Returns the validator's result.
        /// </summary>
        public static bool ValidateQuery(
                    Core core,
                    System.Guid userSessionID,
                    galrarix.WebApp.QueryBuilder.Main qb,
                    galrarix.Query.ValidLevel level,
                    bool useFilterDefaultsIfInvalid)
        {
            galrarix.Query.Process queryProcessor = new galrarix.Query.Process(core);
            galrarix.Query.ValidateOptions validateOptions = new galrarix.Query.ValidateOptions();
            validateOptions.editQueryMode = true;
            validateOptions.setDynamicOutputs = false;
            validateOptions.level = level;
            validateOptions.details = galrarix.Query.ValidDetails.None;
            validateOptions.useFilterDefaultsIfInvalid = useFilterDefaultsIfInvalid;

            // Snapshot of the query taken before any resolving or validation; the restore loop
            // below reads it.
            galrarix.Query.Command.Item backup = qb.query.Clone();

            bool returnValue;
            // For a sub-query builder, references to the parent are resolved before validation.
            // The validated copy is then handed back to the sub-query holder.
            if (qb.mode.isSubQuery)
            {
                qb.SubQueryResolve();
            }

            returnValue = queryProcessor.Validate(userSessionID, qb.query, validateOptions);

            if (qb.mode.isSubQuery)
            {
                qb.mode.subQuery.SubQueryResolvedSet(qb.query.Clone(true));
            }

            // Restores each filter by position: a clone of the snapshot item without details, plus
            // the details validation just attached. If validation left fewer filters than the
            // snapshot, indexing throws and the empty catch ends the restore there, so later
            // positions stay as validated. Filters beyond the snapshot count are not touched.
            try
            {
                for (int ii = 0; ii < backup.filter.items.Count; ii++)
                {
                    object det = qb.query.filter.items[ii].details;
                    qb.query.filter.items[ii] = backup.filter.items[ii].Clone(false);
                    qb.query.filter.items[ii].details = det;
                }
            }
            catch { }

            return returnValue;
        }
        /// <summary>
        /// Builds one display row for filter fi and appends it to qb.display.filter.items. The row
        /// takes the current filterDisplayIndex, which the caller's counter then advances.
        /// filterIndex is fi's position in qb.query.filter.items and maps the row back to the
        /// query. Caption, category, values, attributes, styles, lookup URL and reference list are
        /// all derived here. fi itself may change: a blank value may be added and its operator
        /// auto-adjusted. Always returns true.
        /// </summary>
        public static bool TransferQueryToDisplayFilter(Core core,
                                                System.Guid userSessionID, 
                                                galrarix.WebApp.QueryBuilder.Main qb,
                                                galrarix.Query.Command.FilterItem fi,
                                                int filterIndex,
                                                ref int filterDisplayIndex,
                                                ref string filtersInUse,
                                                galrarix.Library.Resolver resolver,
                                                string langCode)
        {
            galrarix.Query.Command.Objects.ItemDetails fiDetails = fi.details as galrarix.Query.Command.Objects.ItemDetails;
            // Post-increment: with the caller's counter at 3, this row gets display index 3 and
            // the counter becomes 4, so rows are numbered in the order they are built.
            galrarix.WebApp.QueryBuilder.DisplayFilterItem dfi = new galrarix.WebApp.QueryBuilder.DisplayFilterItem(filterDisplayIndex++);
            // Caption priority: the resolved field description when the filter carries details,
            // else the filter's generated description. A description attribute that is not blank
            // after TrimEnd replaces either one.
            if (fi.details != null)
            {
                Types.Field.Item fieldType;
                fiDetails.field.Transfer(resolver, out fieldType);
                dfi.caption = fieldType.descriptionFullPath;
            }
            else
            {
                dfi.caption = galrarix.Query.Library.Filter.GetDescription(fi, langCode,true);
            }
            if (fi.attributes.description.TrimEnd().Length > 0)
            {
                dfi.caption = fi.attributes.description;
            }
            dfi.name = fi.name;
            dfi.code = fi.codePath;
            // filtersInUse collects bracketed code paths, e.g. "[/Orders/Date][/Orders/Qty]".
            // TransferSelectTree tests it for "[path]" to colour exact matches and for "[path/" to
            // expand tables that hold a used field.
            filtersInUse = filtersInUse + "[" + fi.codePath + "]";
            dfi.filterIndex = filterIndex;
            // Category precedence: Normal by default, SuperField for a code path without '/', and
            // Mandatory overrides both whenever the mandatory setting is anything but Never.
            // Example: a non-mandatory "Region" becomes SuperField; a mandatory "/Orders/Date"
            // becomes Mandatory.
            dfi.category = galrarix.WebApp.QueryBuilder.DisplayFilterItem.Category.Normal;
            if (fi.codePath.Contains("/") == false)
            {
                dfi.category = galrarix.WebApp.QueryBuilder.DisplayFilterItem.Category.SuperField;
            }
            if (galrarix.Query.Library.Filter.GetMandatoryEnum(fi) != Schema.Field.FilterMandatory.Never)
            {
                dfi.category = galrarix.WebApp.QueryBuilder.DisplayFilterItem.Category.Mandatory;
            }
            dfi.icon = galrarix.Query.Library.Filter.GetIconKey(fi);

            // A Localization object bound to the requested language, used only to resolve the
            // value details text shown beside the filter.
            galrarix.Localization dictionImp = new Localization(core, core.localization._dictList, false);
            dictionImp._languageCode = langCode;

            // no items exist - add blank
            if (fi.items.Count == 0)
            {
                // This writes into the query's filter, not only the display, so the value reads
                // below always have at least one item.
                fi.items.Add(new galrarix.Query.Command.FilterValue(""));
            }

            #region auto adjust operator based on values
            // The operator is adjusted on fi before its values are read, so the displayed values
            // and the isRange flag reflect the adjusted operator. The change stays on the query.
            galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(fi, qb.query.mode);

            #endregion 

            // A sub-query's values may refer to the parent query's filters, so the parent query is
            // passed in to resolve them.
            if (qb.mode.isSubQuery)
            {
                dfi.details = galrarix.Query.Library.Filter.GetDisplayWindowResolvedValues(
                                                        qb.query,
                                                        qb.mode.subQuery.parentQuery,
                                                        fi,
                                                        qb.query.mode,
                                                        false,
                                                        dictionImp);
            }
            else
            {
                dfi.details = galrarix.Query.Library.Filter.GetDisplayWindowResolvedValues(qb.query,
                                                        fi,
                                                        qb.query.mode,
                                                        false,
                                                        dictionImp);
            }

            // isRange is true when the filter accepts more than single values in the current mode.
            // It decides whether the second value box is shown and whether a "name2" reference is
            // offered.
            dfi.attr.isRange = !galrarix.Query.Library.Filter.SingleValuesOnly(fi, qb.query.mode);
            dfi.attr.isHidden = fi.attributes.behaviour == galrarix.Query.Command.FilterBehaviour.Hide;
            dfi.attr.behaviour = fi.attributes.behaviour;
            // Hidden filters get a display behaviour based on IsHiddenSingle: Single and not a
            // range, or else None. FilterDisplayTransfer reverses this, turning a hidden Single
            // row into Hide with "[_HideSingle]" and any other hidden row into Hide.
            if (dfi.attr.isHidden)
            {
                if (fi.IsHiddenSingle())
                {
                    dfi.attr.isRange = false;
                    dfi.attr.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                }
                else
                {
                    dfi.attr.behaviour = galrarix.Query.Command.FilterBehaviour.None;
                }
            }
            string ss1 = "";
            string ss2 = "";
            string vd1 = "";
            string vd2 = "";

            // Fills the display strings vd1 and vd2 from the filter's values for this query mode.
            galrarix.Query.Library.Filter.GetDisplayWindowValues(fi, qb.query.mode, 
                                                        out ss1, out ss2,
                                                        out vd1, out vd2);

            dfi.attr.OperatorConvertSet(fi);
            // NotIsLike and Between values are reshaped. For a SuperField row, the second value
            // always moves into the first and the second is cleared. For other rows, the move
            // happens only when the row is not a range, vd1 does not start with "<<", and vd2
            // does. Example: vd1 "ABC", vd2 "<<!XYZ" becomes vd1 "<<!XYZ", vd2 "".
            if (fi.op == Command.FilterOperator.NotIsLike)
            {
                if (dfi.category == WebApp.QueryBuilder.DisplayFilterItem.Category.SuperField)
                {
                    vd1 = vd2;
                    vd2 = "";
                }
                else if (!(dfi.attr.isRange == true || vd1.StartsWith("<<") || (!vd2.StartsWith("<<"))))
                {
                    vd1 = vd2;
                    vd2 = "";
                }
            }
            else if (fi.op == Command.FilterOperator.Between)
            {
                if (dfi.category == WebApp.QueryBuilder.DisplayFilterItem.Category.SuperField)
                {
                    vd1 = vd2;
                    vd2 = "";
                }
                else if (!(dfi.attr.isRange == true || vd1.StartsWith("<<") || (!vd2.StartsWith("<<"))))
                {
                    // For Between, ReplaceFirst removes one "<<!" from vd2 before the prefix is
                    // added, so a moved "<<!XYZ" stays "<<!XYZ" rather than gaining a second
                    // prefix.
                    vd1 = "<<!" + Strings.ReplaceFirst(vd2, "<<!","");
                    vd2 = "";
                }
            }

            // When both values are "<ALL>", the second is cleared so the row shows <ALL> once.
            if ((vd1.Equals(vd2)) &&
                 (vd1.Equals("<ALL>")))
            {
                vd2 = "";
            }

            dfi.value1 = vd1;
            dfi.value2 = vd2;
            // Copies of the values exactly as built here, taken after all the reshaping above.
            dfi.value1Org = dfi.value1;
            dfi.value2Org = dfi.value2;

            dfi.attr.description = fi.attributes.description.TrimEnd();
            dfi.attr.comments = fi.CommentsGet();


            dfi.dataTypeBase = galrarix.Query.Library.Filter.GetDataTypeBase(fi, true);
            dfi.dataType = galrarix.Query.Library.Filter.GetDataType(fi);

            // Prompt and lock flags, then the select mode. AutoComplete takes priority over a pick
            // list, and a filter that is neither gets Default. FilterDisplayTransfer writes these
            // back as "[_AutoC]" or through PickListBufferSet.
            dfi.attr.isPromptOnly = fi.type == Command.FilterType.Prompt;
            dfi.attr.isLocked = fi.IsLocked();
            if (fi.IsAutoComplete())
            {
                dfi.attr.selectMode = galrarix.WebApp.QueryBuilder.DisplayFilterItemAttr.SelectMode.AutoComplete;
            }
            else
            {
                if (fi.IsPickList())
                {
                    dfi.attr.selectMode = galrarix.WebApp.QueryBuilder.DisplayFilterItemAttr.SelectMode.DropDownList;
                }
                else
                {
                    dfi.attr.selectMode = galrarix.WebApp.QueryBuilder.DisplayFilterItemAttr.SelectMode.Default;
                }
            }
            dfi.attr.isPickListShowDesc = fi.IsPickListShowDescription();
            dfi.attr.isPickListShowDescSep = fi.IsPickListShowDescriptionSep();
            dfi.attr.isPickListStatic = fi.IsPickListStatic();
            dfi.attr.isPickListMultiSelect = fi.IsPickListMultiSelect();
            dfi.attr.isPickListAllowAnyValues = fi.IsPickListAllowAnyValues();
            dfi.attr.isPickListCustomDesc = fi.PickListCustomListGet();
            dfi.attr.isMandatory = fi.IsMandatory();
            // Width is stored as text: a positive IsWidth() value such as 20 becomes "20", and
            // anything else becomes "". FilterDisplayTransfer parses it back with ValInt and
            // writes "[_Width:20]" only when the value is above zero.
            if (fi.IsWidth() > 0)
            {
                dfi.attr.hasWidth = fi.IsWidth().ToString();            
            }
            else
            {
                dfi.attr.hasWidth = "";
            }

            dfi.attr.isRemoveAll = fi.IsRemoveAll();
            dfi.attr.isOutputSeries = fi.IsSeries();
            dfi.attr.isApplyToJoinOnly = fi.IsApplyToJoinOnly();
            dfi.attr.isExFilterMapping = fi.IsExFilterMapping();
            dfi.attr.bracketOpen = fi.attributes.bracketOpen;
            dfi.attr.bracketClose = fi.attributes.bracketClose;
            dfi.attr.ignorCase = fi.attributes.ignorCase;
            dfi.attr.calc = fi.attributes.calc;
            dfi.attr.options = fi.attributes.options;
            dfi.attr.logic = fi.attributes.logic;
            dfi.attr.having = fi.attributes.having;
            dfi.attr.subQueryActive = fi.attributes.SubQueryActive();
            dfi.attr.subQueryUseFirstValue = fi.attributes.SubQueryUseFirstValueAsDefault();
            // Sub-query mode precedence: restricting lookup values wins, then lookup only,
            // otherwise Restrict. On save, FilterDisplayTransfer maps these to
            // "[_SubQueryRestrict]", "[_SubQueryLookup]" or no tag.
            if (fi.attributes.SubQueryIsRestrictsLookupValues())
            {
                dfi.attr.subQueryMode = WebApp.QueryBuilder.DisplayFilterItemAttr.SubQueryMode.LookupAndRestrict;
            }
            else
            {
                if (fi.attributes.SubQueryIsForLookup())
                {
                    dfi.attr.subQueryMode = WebApp.QueryBuilder.DisplayFilterItemAttr.SubQueryMode.LookupOnly;
                }
                else
                {
                    dfi.attr.subQueryMode = WebApp.QueryBuilder.DisplayFilterItemAttr.SubQueryMode.Restrict;
                }
            }
            dfi.attr.funcOption = fi.attributes.GetCalFunction();
            // Segment start and length are read only for the SubString function; for any other
            // function they are not set here.
            if (dfi.attr.funcOption == Command.FilterCalcFunc.SubString)
            {
                fi.attributes.GetCalFuncSubStringParms(out dfi.attr.textSegmentStart, out dfi.attr.textSegmentLength);
            }


            #region prompt only implementation
            // Prompt-only rows get a highlighted details cell. The output-series branch is an
            // else-if, so a filter that is both prompt-only and a series gets only the prompt
            // style.
            if (dfi.attr.isPromptOnly)
            {
                // StyleGet picks the light or dark variant from qb.session.isDarkTheme, and the
                // padding is appended to either.
                string styleSpecial = StyleGet(qb, "background-color:#f9f9cf;color:black;", "background-color:#86860d;color:white;") + "padding-top:0;padding-bottom:0;";
                string styleNone = "";
                dfi.style.valueRef1 = dfi.style.valueRef1 + styleNone;
                dfi.style.details = dfi.style.details + styleSpecial;
                if (dfi.attr.isRange)
                {
                    dfi.style.valueRef2 = dfi.style.valueRef2 + styleNone;
                }
            }
            #endregion

            #region output series implementations
            else if (dfi.attr.isOutputSeries)
            {
                string styleSpecial = StyleGet(qb, "background-color:#FCC3AC;color:black;", "background-color:#D5440A;color:white;") + "padding-top:0;padding-bottom:0;";
                dfi.style.details = dfi.style.details + styleSpecial;
            }
            #endregion

            // Rows hidden by behaviour Hide or by the hidden-single setting are drawn half
            // transparent.
            if ((fi.attributes.behaviour == Command.FilterBehaviour.Hide) || fi.IsHiddenSingle())
            {
                dfi.style.row = dfi.style.row + "opacity:0.5;";
            }

            // Single-value rows hide the second value's reference control.
            if (dfi.attr.isRange == false)
            {
                dfi.style.valueRef2 = dfi.style.valueRef2 + "display:none;";
            }
            // A lookup URL is built in four cases: the field's lookup category is other than
            // Lookup, the path starts "/__sys", or a sub-query supplies lookup values or restricts
            // them. Example: row name "Region" as a range gives
            // "&lookupcode=fltRegion&lookupRange=1".
            if (
                ((fiDetails != null &&  fiDetails.field.lookup.category != galrarix.Schema.Field.ItemLookupCategory.Lookup))  ||
                (fi.codePath.StartsWith("/__sys")) ||
                (fi.attributes.SubQueryIsForLookup()) ||
                (fi.attributes.SubQueryIsRestrictsLookupValues()))
            {
                dfi.lookupUrl = "&lookupcode=flt" + dfi.name + "&lookupRange=" + (dfi.attr.isRange ? "1" : "0");
            }
            // Mandatory rows that are not prompt-only get their own highlight, but only when the
            // details cell has no style yet, so an output-series style set above is kept.
            if ((dfi.category == galrarix.WebApp.QueryBuilder.DisplayFilterItem.Category.Mandatory) && 
                (!dfi.attr.isPromptOnly))
            {
                string styleSpecial = StyleGet(qb, "background-color:#ffeaf1;color:black;", "background-color:#a2479c;color:white;") + "padding-top:0;padding-bottom:0;";
                string styleNone = "";
                dfi.style.valueRef1 = dfi.style.valueRef1 + styleNone;
                if (dfi.style.details.Length == 0)
                {
                    dfi.style.details = dfi.style.details + styleSpecial;
                }
                if (dfi.attr.isRange)
                {
                    dfi.style.valueRef2 = dfi.style.valueRef2 + styleNone;
                }
            }

            // Special case for the "/DataSet_Text" filter of the "System" product: the first value
            // is shown as a fixed-width block with pointer events off, and the details and
            // reference controls are hidden.
            if ((dfi.code.Equals("/DataSet_Text")) &&
                (qb.query.productCode.Equals("System")))
            {
                dfi.style.valueEdit1 = dfi.style.valueEdit1 + "display:table-caption;max-height:50px;width:600px;pointer-events: none;background-color:#d9d9d9;";
                dfi.style.details = dfi.style.details + "display:none;";
                dfi.style.valueRef1 = dfi.style.valueRef1 + "display:none;";

            }



            // ADD REF LIST FOR USE IN VALUE ASSIGNMENT
            dfi.refList.items.Add(
                new galrarix.WebApp.QueryBuilder.DisplayFilterRefItem(
                                    WebApp.QueryBuilder.DisplayFilterRefItem.Category.None, 
                                    "<none>", "", -1, ""));

            if ((qb.mode.subQuery != null) && (qb.mode.subQuery.refList.items.Count > 0))
            {
                foreach (WebApp.QueryBuilder.DisplayFilterRefItem rd in qb.mode.subQuery.refList.items) 
                {
                    dfi.refList.items.Add(
                            new galrarix.WebApp.QueryBuilder.DisplayFilterRefItem( rd.category ,rd.name,rd.caption,rd.index, ""));
                }
                dfi.refList.items.Add(
                new galrarix.WebApp.QueryBuilder.DisplayFilterRefItem(
                                    WebApp.QueryBuilder.DisplayFilterRefItem.Category.None,
                                    "---------", "", -1, ""));
            }

            // Only named filters positioned before this filter are offered, so a filter can
            // reference earlier filters only. The loop stops at the first named filter at or after
            // dfi.filterIndex; unnamed filters are skipped without stopping it. Example: the
            // superfield row, built with filterIndex 0, stops at the first named filter and lists
            // none of its own query's filters.
            for (int rr = 0; rr < qb.query.filter.items.Count; rr++)
            {
                galrarix.Query.Command.FilterItem fic = qb.query.filter.items[rr];
                if (fic.name.Length > 0)
                {
                    if (rr >= dfi.filterIndex)
                    {
                        break;
                    }
                    string capTo = "";
                    bool rng = false;
                    // Caption and range flag come from display rows already built. Rows are
                    // appended in query order, so earlier filters are normally found; without a
                    // match, the caption stays empty and no second entry is added.
                    foreach (WebApp.QueryBuilder.DisplayFilterItem disFi in qb.display.filter.items)
                    {
                        if (disFi.filterIndex == rr)
                        {
                            capTo = disFi.caption;
                            rng = disFi.attr.isRange;
                            break;
                        }
                    }
                    WebApp.QueryBuilder.DisplayFilterRefItem rd = new 
                            WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Filter,
                                fic.name, capTo, rr, "");
                    dfi.refList.items.Add(rd);
                    // A range filter also offers "<name>2", the reference to its second value.
                    // This matches the "{@name2}" form that FilterDisplayNameChangeAdjust rewrites
                    // on rename.
                    if (rng)
                    {
                        rd = new WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Filter, fic.name + "2", 
                                capTo, rr, "");
                        dfi.refList.items.Add(rd);
                    }
                }
            }
             

            // Rows appear in the order of these calls, which TransferQueryToDisplay fixes as mode,
            // product, superfield, table, then query filters.
            qb.display.filter.items.Add(dfi);

            return true;

        }

        /// <summary>
        /// Style for rows with a problem, such as denied access or a licence issue: red text in the
        /// light theme, a coloured background in the dark theme.
        /// </summary>
        public static string StyleGetIssue(galrarix.WebApp.QueryBuilder.Main qb)
        {
            return StyleGet(qb, "color:red;", "background-color:#c06684;color:white;");
        }
        /// <summary>
        /// Returns darkStyle when the session uses the dark theme, else defStyle. qb.session must
        /// be set.
        /// </summary>
        public static string StyleGet(galrarix.WebApp.QueryBuilder.Main qb,string defStyle, string darkStyle)
        {
            if (qb.session.isDarkTheme)
            {
                return darkStyle;
            }
            else
            {
                return defStyle;
            }
        }
        /// <summary>
        /// Rebuilds qb.display from qb.query. It validates at the given level, captures the tree
        /// state and clears the builder. It then adds rows in fixed order (mode, product, optional
        /// superfield, table), copies query options, and adds filter rows and the filtered-name
        /// list. At level All it also adds outputs, sorting, unions and a preview URL. Finally it
        /// sets URLs, builds the select tree when a table is chosen, and replaces the cached tag if
        /// the session is cached.
        /// </summary>
        public static bool TransferQueryToDisplay(Core core,
            System.Guid userSessionID,
                                                  galrarix.WebApp.QueryBuilder.Main qb,
                                                  galrarix.Query.ValidLevel level = ValidLevel.All
                                                  )
        {
            // Validation here passes false for useFilterDefaultsIfInvalid, unlike the edit
            // actions, which pass true before their own changes.
            ValidateQuery(core, userSessionID, qb, level, false);

            string langCode = qb.session.languageCode;

            galrarix.WebApp.QueryBuilder.DisplaySelectNodeStateList selectTreeNodeState;
            string filtersInUse = "";
            string outputsInUse = "";
            galrarix.Query.Command.Objects.MainDetails details = qb.query.details as galrarix.Query.Command.Objects.MainDetails;
            galrarix.Library.Resolver resolver = new Resolver(qb.query);


            // An empty session language leaves the resolver's own language in place.
            if (langCode.Length > 0)
            {
                resolver._languageCodeOverride = langCode;
            }


            // Tree expansion state is captured before qb.Clear() and passed to TransferSelectTree
            // at the end, so the rebuilt tree can restore expanded nodes.
            if (qb.display.select.state == null)
            {
                qb.display.select.state = new galrarix.WebApp.QueryBuilder.DisplaySelectNodeStateList();
            }
            selectTreeNodeState = qb.display.select.state;


            qb.Clear();
            // iIndex is the running display index shared by every row. The mode row gets 0 and the
            // product row 1, and TransferQueryToDisplayFilter advances it through its ref
            // parameter.
            int iIndex = 0;

            galrarix.WebApp.QueryBuilder.DisplayFilterItem fmode = new galrarix.WebApp.QueryBuilder.DisplayFilterItem();
            fmode = new galrarix.WebApp.QueryBuilder.DisplayFilterItem(iIndex++);
            fmode.caption = core.localization.GetTextLang("QueryBuilderMode", langCode);
            fmode.code = qb.query.mode.ToString();
            fmode.icon = "QueryModeSummaryReport";
            // Localized label for each query mode; a mode not listed is shown by its enum name.
            switch (qb.query.mode)
            {
                case galrarix.Query.QueryMode.Detail:
                    fmode.value1 = core.localization.GetTextLang("QueryModeDetailedReport", langCode); break;
                case galrarix.Query.QueryMode.Summary:
                    fmode.value1 = core.localization.GetTextLang("QueryModeSummaryReport", langCode); break;
                case galrarix.Query.QueryMode.Aggregation:
                    fmode.value1 = core.localization.GetTextLang("QueryModeAggregation", langCode); break;
                case galrarix.Query.QueryMode.Reference:
                    fmode.value1 = core.localization.GetTextLang("QueryModeReference", langCode); break;
                case galrarix.Query.QueryMode.Task:
                    fmode.value1 = core.localization.GetTextLang("Task", langCode); break;
                case galrarix.Query.QueryMode.Lookup:
                    fmode.value1 = core.localization.GetTextLang("QueryModeLookup", langCode); break;
                case galrarix.Query.QueryMode.Writeback:
                    fmode.value1 = core.localization.GetTextLang("Writeback", langCode); break;
                default:
                    fmode.value1 = qb.query.mode.ToString();
                    break;
            }
            fmode.value1Org = fmode.value1;
            fmode.value2Org = fmode.value2;
            fmode.category = WebApp.QueryBuilder.DisplayFilterItem.Category.Mode;

            // The mode row's details show the code of the session's user. This reads
            // qb.query.details as MainDetails, which must be present after validation.
            fmode.details = details.userSession.user.code;
            fmode.style.valueEdit1 = fmode.style.valueEdit1 + "cursor:default;";
            fmode.style.valueEdit2 = fmode.style.valueEdit2 + "cursor:default;";
            fmode.style.valueRef1 = fmode.style.valueRef1 + "display:none;";
            fmode.style.valueRef2 = fmode.style.valueRef2 + "display:none;";
            fmode.style.valueEdit2 = fmode.style.valueEdit2 + "display:none;";
            qb.display.filter.items.Add(fmode);

            
            galrarix.Types.Product.Item menuProd;

            // Filter names are generated before any row is built, because rows and reference lists
            // are keyed by name.
            Filter.UniqueNamesAutoCreate(qb.query);

            fmode = new WebApp.QueryBuilder.DisplayFilterItem(iIndex++);
            // When the product cannot be transferred, a placeholder with description "??" and
            // access granted stands in, so the row renders without the access-denied styling.
            if (details.product.Transfer(userSessionID, resolver, true, out menuProd) == false)
            {
                menuProd = new galrarix.Types.Product.Item();
                menuProd.description = "??";
                menuProd.accessGranted = true;
            }

            fmode.caption = core.localization.GetTextLang("DataModelProduct", langCode);
            fmode.code = details.product.code;
            fmode.icon = "Product";
            fmode.value1 = menuProd.description;
            fmode.value2 = menuProd.licence.companyName;
            fmode.value1Org = fmode.value1;
            fmode.value2Org = fmode.value2;
            fmode.category = WebApp.QueryBuilder.DisplayFilterItem.Category.Product;
            fmode.style.valueEdit1 = fmode.style.valueEdit1 + "cursor:default;";
            fmode.style.valueEdit2 = fmode.style.valueEdit2 + "cursor:default;";
            fmode.details = core.localization.GetTextLang("Version", langCode) + ": " + details.product.version.ToString();
            // Denied access replaces the version text with the access-denied message and marks the
            // row. An unlicensed query replaces the company name in value2 with the limits text.
            if (menuProd.accessGranted == false)
            {
                fmode.style.valueEdit1 = fmode.style.valueEdit1 + StyleGetIssue(qb);
                fmode.style.details = fmode.style.details + StyleGetIssue(qb);
                fmode.details = core.localization.GetTextLang("SecurityAccessDenied", langCode);
            }
            if (Product.Unlicenced(qb.query))
            {
                fmode.style.valueEdit2 = fmode.style.valueEdit2 + StyleGetIssue(qb);
                fmode.value2 = core.localization.GetTextLang("LicenseExpiredLimitsApply",langCode);
            }

            fmode.style.valueRef1 = fmode.style.valueRef1 + "visibility: hidden;";
            fmode.style.valueRef2 = fmode.style.valueRef2 + "visibility: hidden;";
            
            qb.display.filter.items.Add(fmode);

            string sfName1 = "";

            // With an active superfield, its filter is found by code path or created with IsLike,
            // a resolver-parsed default value and a generated name, then added to the query. If no
            // table is chosen yet, the first visible table with a code and at least one field
            // becomes the query's table. The row is built with filter index 0, before the table
            // row, and the main filter loop skips this code path.
            if (details.product.superField.active)
            {
                sfName1 = details.product.superField.item.code;

                galrarix.Query.Command.FilterItem sFilt;
                if (qb.query.filter.FindCodePath(sfName1, out sFilt) == false)
                {
                    string d1 = details.product.superField.item.behaviour.filter.defaultValue1;
                    resolver.Parse(ref d1);
                    sFilt = new galrarix.Query.Command.FilterItem( sfName1,
                            Command.FilterOperator.IsLike,
                            d1);

                    sFilt.details = new galrarix.Query.Command.Objects.ItemDetails((galrarix.Schema.Table.Item)null, details.product.superField.item);
                    // The name comes from the filter description with "_Expression(" removed,
                    // passed to CodeCreateUnique with 10 as its last argument.
                    string sfDisCode = galrarix.Query.Library.Filter.GetDescription(sFilt).Replace("_Expression(", "");
                    sFilt.name = galrarix.Library.Strings.CodeCreateUnique("", sfDisCode, 10);
                    qb.query.filter.Add(sFilt);


                    if (details.table == null)
                    {
                        foreach (galrarix.Schema.Table.Item titem in details.product.table.items)
                        {
                            if (titem.visible && titem.code.Length > 0 && titem.field.items.Count > 0)
                            {
                                qb.query.tableCode = titem.code;
                                break;
                            }
                        }
                    }
                }
                TransferQueryToDisplayFilter(core, userSessionID, qb, sFilt, 0,
                                            ref iIndex, ref filtersInUse, resolver, langCode);
            }


            // The table row, and the filter rows further down, are built only for levels Table,
            // All and FiltersAll.
            if ((level == ValidLevel.Table) ||
                (level == ValidLevel.Table) ||
                (level == ValidLevel.All) ||
                (level == ValidLevel.Table) ||
                (level == ValidLevel.FiltersAll))
            {
                fmode = new galrarix.WebApp.QueryBuilder.DisplayFilterItem(iIndex++);
                fmode.caption = core.localization.GetTextLang("DataModelTable", langCode);
                fmode.icon = "Table";
                if (details.table == null)
                {
                    fmode.code = "";
                    fmode.value1 = "";
                    fmode.value2 = "";
                }
                else
                {
                    fmode.code = details.table.code;
                    // Descriptions containing '{' go through the resolver to expand placeholders;
                    // others are shown as stored.
                    fmode.value1 = details.table.description.getText(langCode);
                    if (fmode.value1.Contains("{"))
                    {
                        resolver.Parse(ref fmode.value1);
                    }
                    fmode.value2 = "";
                }
                fmode.value1Org = fmode.value1;
                fmode.value2Org = fmode.value2;
                fmode.category = galrarix.WebApp.QueryBuilder.DisplayFilterItem.Category.Table;


                // Builds the table row's summary from the top, distinct and option settings.
                // Example: top 10 rows with distinct on gives the localized top text with "10", a
                // space, the distinct text and a trailing space. Double spaces are collapsed and
                // the text trimmed only when query options are active.
                string ds = "";
                if (qb.query.filter.top > 0)
                {
                    if (qb.query.filter.topPercent)
                    {
                        ds = core.localization.GetTextLang("RowDataSqlTopPercent", langCode, qb.query.filter.top.ToString()) + " ";
                    }
                    else
                    {
                        ds = core.localization.GetTextLang("RowDataSqlTop", langCode, qb.query.filter.top.ToString()) + " ";
                    }
                }
                if (qb.query.filter.distinct)
                {
                    ds = ds  + core.localization.GetTextLang("RowDataSqlDistinctValues", langCode) + " ";
                }

                if (qb.query.OptionsActive())
                {
                    if (qb.query.options.clearRepeatingUpTo > 0)
                    {
                        ds = ds + core.localization.GetTextLang("RowDataClearRepeatingValues", langCode) + " " + qb.query.options.clearRepeatingUpTo.ToString() + " ";
                    }
                    if (qb.query.options.hints.Contains("<SupZeroRows>"))
                    {
                        ds = ds  + " " + core.localization.GetTextLang("RowDataSuppressZeroRows", langCode);
                    }
                    if (qb.query.options.hints.Contains("<SupTotalRow>"))
                    {
                        ds = ds  + " " + core.localization.GetTextLang("TableTotalRowSuppress", langCode);
                    }
                    ds = ds.Replace("  ", " ").Trim();
                }

                fmode.details = ds;

                fmode.style.valueEdit1 = fmode.style.valueEdit1 + "cursor:default;";
                fmode.style.valueEdit2 = fmode.style.valueEdit2 + "cursor:default;";
                // Denied access to the table replaces the summary with the access-denied text and
                // marks the row.
                if (details.tableAccessDenied)
                {
                    fmode.style.valueEdit1 = fmode.style.valueEdit1 + StyleGetIssue(qb);
                    fmode.style.details = fmode.style.details + StyleGetIssue(qb);
                    fmode.details = core.localization.GetTextLang("SecurityAccessDenied", langCode);
                }
                fmode.style.valueRef1 = fmode.style.valueRef1 + "display:none;";
                fmode.style.valueRef2 = fmode.style.valueRef2 + "display:none;";

                qb.display.filter.items.Add(fmode);

                // When the level is Table or no table is set, the select tree list is replaced
                // with an empty one. fSelectMenu is later false in these cases, so the tree stays
                // empty.
                if ((level == ValidLevel.Table) ||
                    (level == ValidLevel.Table) ||
                    (details.table == null))
                {
                    qb.display.select.items = new List<WebApp.QueryBuilder.DisplaySelectNode>();

                    galrarix.Types.Field.List fiFields;
                    if ((level != ValidLevel.Table) &&
                        (details.table != null) &&
                        (details.table.field.Transfer(userSessionID, qb.query, out fiFields,false,true,true)) && 
                        (fiFields.items.Count > 0))
                    {
                        for (int ff = 0; ff < fiFields.items.Count; ff++)
                        {
                            galrarix.Types.Field.Item fi = fiFields.items[ff];
                            galrarix.Schema.Field.Item fiSchema = null;
                            details.table.field.FindCode(fi.codePath.Replace("/",""), out fiSchema);
                            
                            galrarix.Query.Command.FilterItem newFilter = new galrarix.Query.Command.FilterItem(
                                                        fi.codePath, galrarix.Query.Command.FilterOperator.IsLike);
                            newFilter.details = new galrarix.Query.Command.Objects.ItemDetails(details.table, fiSchema);

                            string dv1 = fiSchema.behaviour.filter.defaultValue1;
                            resolver.Parse(ref dv1);
                            newFilter.items.Add(new galrarix.Query.Command.FilterValue(dv1));
                            if (!(Filter.SingleValuesOnly(newFilter, qb.query.mode)))
                            {
                                dv1 = fiSchema.behaviour.filter.defaultValue2;
                                resolver.Parse(ref dv1);
                                newFilter.items.Add(new galrarix.Query.Command.FilterValue(dv1));
                            }
                            qb.query.filter.Add(newFilter);
                        }
                        ValidateQuery(core, userSessionID, qb, ValidLevel.FiltersAll, true);
                        Filter.UniqueNamesAutoCreate(qb.query);
                        level = ValidLevel.FiltersAll;
                    }
                }
            }


            // Display top options mirror the query: percent takes priority, otherwise a positive
            // top means rows, else None. Example: top 25 with topPercent gives TopPercentage 25;
            // without it, TopRows 25. FilterDisplayOptionsTransfer converts them back.
            if (qb.query.filter.topPercent)
            {
                qb.display.filter.options.topMode = galrarix.WebApp.QueryBuilder.DisplayFilterOptions.TopMode.TopPercentage;
                qb.display.filter.options.topPercentage = qb.query.filter.top;
            }
            else
            {
                if (qb.query.filter.top > 0)
                {
                    qb.display.filter.options.topMode = galrarix.WebApp.QueryBuilder.DisplayFilterOptions.TopMode.TopRows;
                    qb.display.filter.options.topRows = qb.query.filter.top;
                }
                else
                {
                    qb.display.filter.options.topMode = galrarix.WebApp.QueryBuilder.DisplayFilterOptions.TopMode.None;
                }
            }
            // Missing options are created on the query itself, so the reads below and later saves
            // have an object to use.
            if (qb.query.options == null)
            {
                qb.query.options = new Command.Options();
            }
            // Zero-row suppression shows as on only when options are active and the hints text
            // contains the "<SupZeroRows>" tag.
            if((qb.query.options.Active()) && 
                (qb.query.options.hints != null) &&
                (qb.query.options.hints.Length > 0) &&
                (qb.query.options.hints.Contains("<SupZeroRows>")))
            {
                qb.display.filter.options.suppressZeroRows = true;
            } else
            {
                qb.display.filter.options.suppressZeroRows = false;
            }

            // A positive clear-repeating column count turns the option on and 0 turns it off.
            // FilterDisplayOptionsTransfer writes 0 back when it is off.
            qb.display.filter.options.suppressRepeatUpToCol = qb.query.options.clearRepeatingUpTo;
            qb.display.filter.options.suppressRepeatUpToColActive = (qb.query.options.clearRepeatingUpTo > 0);

            qb.display.filter.options.selectDistinct = qb.query.filter.distinct;


            // FILTERS
            if ((level == ValidLevel.All) || 
                (level == ValidLevel.FiltersAll) || 
                (level == ValidLevel.Table))
            {
                // Filter rows follow query order. The superfield filter was rendered earlier and
                // is skipped so it appears once. i is passed as the query index the row maps back
                // to.
                Filter.UniqueNamesAutoCreate(qb.query);
                for (int i = 0; i < qb.query.filter.items.Count; i++)
                {
                    galrarix.Query.Command.FilterItem fi = qb.query.filter.items[i];
                    if (sfName1.Length > 0)
                    {
                        if (fi.codePath.Equals(sfName1))
                        {
                            continue;
                        }
                    }
                    TransferQueryToDisplayFilter(core, userSessionID, qb, fi, i,
                                                ref iIndex, ref filtersInUse, resolver, langCode);
                }
            }

            // Builds the list of names an output can link to: named filters without a HAVING
            // setting, each name once, compared in lower case. usedNamesf grows like
            // ",,region,,year,", and the ",name," test still finds every earlier name. Each
            // entry's list position is what OutputChange uses to read oi.attr.filtered.
            string usedNamesf = ",";
            for (int i = 0; i < qb.query.filter.items.Count; i++)
            {
                galrarix.Query.Command.FilterItem fi = qb.query.filter.items[i];
                if (fi.name.Length > 0)
                {
                    if (!fi.attributes.Active() || fi.attributes.having == galrarix.Query.Command.FilterHaving.None)
                    {
                        if (!usedNamesf.Contains("," + fi.name.ToLower() + ","))
                        {
                            usedNamesf = usedNamesf + "," + fi.name.ToLower() + ",";

                            string ff1 = "";
                            string ff2 = "Filter";
                            // Caption and icon come from this filter's display row. With no row,
                            // for example when filter rows were not built at this level, the
                            // caption stays empty and the icon is "Filter".
                            foreach (WebApp.QueryBuilder.DisplayFilterItem fp in qb.display.filter.items)
                            {
                                if (fp.filterIndex == i)
                                {
                                    ff1 = fp.caption;
                                    ff2 = fp.icon;
                                    break;
                                }
                            }
                            WebApp.QueryBuilder.DisplayOutputFilteredItem fd =
                                                    new WebApp.QueryBuilder.DisplayOutputFilteredItem(
                                                    qb.display.output.filtered.items.Count,
                                                    i, fi.name, ff1, ff2);
                            qb.display.output.filtered.items.Add(fd);
                        }
                    }
                }
            }


            // Output, sorting, union and preview data are built only at level All.
            if (level == ValidLevel.All)
            {
                Output.UniqueNamesAutoCreate(qb.query, false);
                // OUTPUTS
                int outDepthMax = 0;
                for (int i = 0; i < qb.query.output.items.Count; i++)
                {
                    galrarix.Query.Command.OutputItem oi = qb.query.output.items[i];
                    galrarix.Query.Command.Objects.ItemDetails oiDetails = oi.details as galrarix.Query.Command.Objects.ItemDetails;

                    Types.Field.Item fType;
                    if ((oiDetails != null) && (oiDetails.@field != null))
                    {
                        oiDetails.@field.Transfer(resolver, out fType);
                    }
                    else
                    {
                        fType = null;
                    }


                    galrarix.WebApp.QueryBuilder.DisplayOutputItem doi = new galrarix.WebApp.QueryBuilder.DisplayOutputItem();
                    doi.outputIndex = i;

                    string outGroup = "";
                    string outGroup1 = "";
                    // Caption: the generated description, replaced by a custom caption when one is
                    // set, then prefixed with the group when GetDescription reports one. Example:
                    // group "Region" and caption "Sales" give "<Group text>=Region / Sales".
                    doi.caption = Output.GetDescription(qb.query, oi, true, resolver, out outGroup, out outGroup1);
                    if (oi.attributes != null && oi.attributes.caption.Length > 0)
                    {
                        doi.caption = oi.attributes.caption;
                    }
                    if (outGroup.Length > 0)
                    {
                        doi.caption = core.localization.GetTextLang("Group", langCode) + "=" + outGroup + " / " + doi.caption;
                    }


                    doi.attr.description = doi.caption;
                    doi.attr.dataType = oi.dataType;

                    // descriptionCustom records that the caption is user-set. OutputChange saves
                    // attr.description as the caption only when this flag is true, and clears the
                    // caption otherwise.
                    if (oi.attributes.caption.Length > 0)
                    {
                        doi.attr.descriptionCustom = true;
                        doi.attr.description = oi.attributes.caption;
                    }

                    doi.name = oi.name;
                    doi.codePath = oi.codePath;
                    // outputsInUse mirrors filtersInUse for outputs, e.g. "[/Orders/Qty]". It
                    // drives tree colouring and expansion in TransferSelectTree.
                    outputsInUse = outputsInUse + "[" + oi.codePath + "]";
                    doi.icon = Output.GetImageKey(oi);
                    doi.details = Output.GetDisplayAttributes(oi, qb.query.mode, core.localization, false, langCode);
                    if ((oi.sort != 0) && Math.Abs(oi.sort) > outDepthMax)
                    {
                        outDepthMax = Math.Abs(oi.sort);
                    }
                    doi.dataTypeBase = Output.GetDataTypeBase(oi, true);
                    doi.dataType = Output.GetDataType(oi);

                    doi.attr.outputFunc = oi.function;
                    // Visibility: hidden outputs are dimmed, obscured ones highlighted, and the
                    // rest are visible. OutputChange maps Hidden back to hidden=true, and Obscured
                    // to the modified flag given to SetFormat.
                    if (oi.hidden == true)
                    {
                        doi.attr.visibility = WebApp.QueryBuilder.DisplayOutputItemAttr.Visibility.Hidden;
                        doi.style.caption = doi.style.caption + "opacity:0.5;";
                        doi.style.details = doi.style.details + "opacity:0.5;";
                    }
                    else
                    {
                        if (oi.IsObscured())
                        {
                            doi.attr.visibility = WebApp.QueryBuilder.DisplayOutputItemAttr.Visibility.Obscured;
                            doi.style.caption = doi.style.caption + StyleGet(qb, "background-color:#fbdcb6;color:black;", "background-color:#653a06;color:white;") ;
                            doi.style.details = doi.style.details + StyleGet(qb, "background-color:#fbdcb6;color:black;", "background-color:#653a06;color:white;");
                        }
                        else
                        {
                            doi.attr.visibility = WebApp.QueryBuilder.DisplayOutputItemAttr.Visibility.Visible;
                        }
                    }
                    // Number options come from scale: 0 is none, -1 reverse sign, 1 absolute
                    // value, and any other value a scale factor, e.g. 1000 gives Scale with
                    // optionNumScale 1000. OutputChange writes the same values back.
                    if (oi.attributes.scale == 0)
                    {
                        doi.attr.optionNum = WebApp.QueryBuilder.DisplayOutputItemAttr.NumberOptions.None;
                    }
                    else
                    {
                        if (oi.attributes.scale == -1)
                        {
                            doi.attr.optionNum = WebApp.QueryBuilder.DisplayOutputItemAttr.NumberOptions.ReverseSign;
                        }
                        else
                        {
                            if (oi.attributes.scale == 1)
                            {
                                doi.attr.optionNum = WebApp.QueryBuilder.DisplayOutputItemAttr.NumberOptions.Absolute;
                            }
                            else
                            {
                                doi.attr.optionNum = WebApp.QueryBuilder.DisplayOutputItemAttr.NumberOptions.Scale;
                                doi.attr.optionNumScale = oi.attributes.scale;
                            }
                        }
                    }

                    // A SubString calc function sets the text segment option with its start and
                    // length. For every output, the calc function is then also stored as the date
                    // option.
                    if (oi.attributes.GetCalFunction() == Command.OutputCalcFunc.SubString)
                    {
                        doi.attr.optionTxt = WebApp.QueryBuilder.DisplayOutputItemAttr.TextOption.Segment;
                        oi.attributes.GetCalFuncSubStringParms(out doi.attr.optionTxtSegStart, out doi.attr.optionTxtSegLength);
                    }
                    doi.attr.optionDate = oi.attributes.GetCalFunction();
                    doi.attr.showTotal = oi.showTotal;
                    doi.attr.showNulls = oi.attributes.nulls;
                    // Custom style is flagged when width, header alignment, back colour or fore
                    // colour is set. Alignment text "left", "center" or "right" maps to the enum,
                    // and anything else to Default. OutputChange writes the enum name in lower
                    // case, so the values round-trip.
                    if ((oi.attributes.GetFormatWidth() != 0) ||
                        (oi.attributes.GetFormatColumnHeaderAlign().Length > 0) ||
                        (oi.attributes.GetFormatBackColor().Length > 0) ||
                        (oi.attributes.GetFormatForeColor().Length > 0))

                    {
                        doi.attr.styleCustom = true;
                        doi.attr.styleWidth = oi.attributes.GetFormatWidth();
                        switch (oi.attributes.GetFormatColumnHeaderAlign())
                        {
                            case "left": doi.attr.styleAlignment = WebApp.QueryBuilder.DisplayOutputItemAttr.StyleAlignment.Left; break;
                            case "center": doi.attr.styleAlignment = WebApp.QueryBuilder.DisplayOutputItemAttr.StyleAlignment.Center; break;
                            case "right": doi.attr.styleAlignment = WebApp.QueryBuilder.DisplayOutputItemAttr.StyleAlignment.Right; break;
                            default: doi.attr.styleAlignment = WebApp.QueryBuilder.DisplayOutputItemAttr.StyleAlignment.Default; break;
                        }
                        doi.attr.styleBc = galrarix.Query.Publish.Item.GetColorEnumName(oi.attributes.GetFormatBackColor());
                        doi.attr.styleFc = galrarix.Query.Publish.Item.GetColorEnumName(oi.attributes.GetFormatForeColor());

                    }
                    doi.attr.format = oi.attributes.GetFormat();


                    // Classifies the output's filter links against the filtered-name list, in that
                    // list's order. tlink wraps the lower-cased link text in commas, e.g.
                    // "(Region),Year" becomes ",(region),year,". Region is then Dynamic
                    // (parenthesised), Year is Filtered, and other names are None. attr.filtered
                    // has one entry per filtered-name entry, and OutputChange relies on that.
                    string tlink = "," + oi.attributes.filterLink.Trim().ToLower() + ",";
                    foreach (WebApp.QueryBuilder.DisplayOutputFilteredItem flf in qb.display.output.filtered.items)
                    {
                        // apply mapping if in list
                        WebApp.QueryBuilder.DisplayOutputFilteredItem.Category outCat = WebApp.QueryBuilder.DisplayOutputFilteredItem.Category.None;
                        if (tlink.Contains(",(" + flf.name.Trim().ToLower() + "),"))
                        {
                            outCat = WebApp.QueryBuilder.DisplayOutputFilteredItem.Category.Dynamic;
                        }
                        else
                        {
                            if (tlink.Contains("," + flf.name.Trim().ToLower() + ","))
                            {
                                outCat = WebApp.QueryBuilder.DisplayOutputFilteredItem.Category.Filtered;
                            }
                        }
                        doi.attr.filtered.Add(outCat);
                    }
                    // Outputs with any filter link get a highlighted details cell.
                    if (oi.attributes.filterLink.Trim().Length > 0)
                    {
                        doi.style.details = doi.style.details + StyleGet(qb, "background-color:#d0e7f7;color:black;", "background-color:#063f65;color:white;");
                    }


                    #region FILTER MAPPING DISPLAY
                    // Defaults, used when no filter mapping is set or a stored value matches none
                    // of the cases below.
                    doi.attr.filterMapOp = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapOp.None;
                    doi.attr.filterMapDriver = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapDriver.UniqueCode;
                    doi.attr.filterMapReturnVal = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.UniqueCodeMapRaw;
                    doi.attr.filterMapCustom = "";
                    doi.attr.filterMapList = "";
                    if (oi.attributes.FilterMappingActive())
                    {
                        string bType;
                        string bConfig;
                        string returnMode;
                        string actualMappingText;
                        // The stored mapping splits into a type ("FM" or "CM"), a driver config, a
                        // return mode and the mapping text. FM converts return mode and driver to
                        // display enums and keeps the text as the mapping list. CM keeps the text
                        // as the custom list. Any other type shows no mapping.
                        oi.attributes.FilterMappingGet(out bType, out bConfig, out returnMode, out actualMappingText);

                        if (bType.Equals("FM"))
                        {
                            doi.attr.filterMapOp = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapOp.FilterMapping;
                            FilterMap.BasedOnType bt = FilterMap.BasedOnTypeGet(bConfig);
                            FilterMap.ReturnMode ret = FilterMap.ReturnModeGet(returnMode);

                            if (ret == FilterMap.ReturnMode.UniqueCodeWithBrackets)
                            {
                                doi.attr.filterMapReturnVal = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.UniqueCodeMapRaw;
                            }
                            else if (ret == FilterMap.ReturnMode.UniqueCode)
                            {
                                doi.attr.filterMapReturnVal = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.UniqueCode;
                            }
                            else if (ret == FilterMap.ReturnMode.Description)
                            {
                                doi.attr.filterMapReturnVal = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.Description;
                            }
                            else if (ret == FilterMap.ReturnMode.Group)
                            {
                                doi.attr.filterMapReturnVal = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.Group;
                            }
                            else if (ret == FilterMap.ReturnMode.Code)
                            {
                                doi.attr.filterMapReturnVal = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.Code;
                            }
                            else if (ret == FilterMap.ReturnMode.Category)
                            {
                                doi.attr.filterMapReturnVal = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.Category;
                            }

                            if (bt == FilterMap.BasedOnType.UniqueCode)
                            {
                                doi.attr.filterMapDriver = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapDriver.UniqueCode;
                            }
                            else if (bt == FilterMap.BasedOnType.Group)
                            {
                                doi.attr.filterMapDriver = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapDriver.Group;
                            }
                            else if (bt == FilterMap.BasedOnType.Category)
                            {
                                doi.attr.filterMapDriver = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapDriver.Category;
                            }

                            doi.attr.filterMapList = actualMappingText;



                        }
                        else if (bType.Equals("CM"))
                        {
                            doi.attr.filterMapOp = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapOp.CustomList;
                            doi.attr.filterMapCustom = actualMappingText;
                        }
                        else
                        {
                            doi.attr.filterMapOp = WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapOp.None;
                        }

                    }
                    #endregion


                    qb.display.output.items.Add(doi);
                }

                // One sort row per sortable output, captioned "<display caption> / %<name>".
                // sortIndex is |sort| and ascending is sort >= 0. So sort -2 gives index 2
                // descending, and sort 0 gives index 0, which OutputChange ignores when saving.
                for (int i = 0; i < qb.query.output.items.Count; i++)
                {
                    galrarix.Query.Command.OutputItem oi = qb.query.output.items[i];
                    if (Output.GetIsSortable(oi))
                    {
                        string filterItemCaption = Output.GetCaption(qb.query, oi,true) + " / %" + oi.name;
                        for (int ii = 0; ii < qb.display.output.items.Count; ii++)
                        {
                            galrarix.WebApp.QueryBuilder.DisplayOutputItem doii = qb.display.output.items[ii];
                            if (doii.outputIndex == i)
                            {
                                filterItemCaption = doii.caption + " / %" + oi.name;
                                break;
                            }
                        }
                        WebApp.QueryBuilder.DisplayOutputSortItem sortItem = new WebApp.QueryBuilder.DisplayOutputSortItem(
                                                qb.display.output.sorting.items.Count, i, filterItemCaption);


                        sortItem.sortIndex = Math.Abs(oi.sort);
                        sortItem.ascending = (oi.sort >= 0);
                        sortItem.icon = Output.GetImageKey(oi);
                        sortItem.iconAsc = "SortAscending";
                        sortItem.iconDesc = "SortDescending";


                        // restore group options
                        if (oi.attributes.group.Contains("[_On]"))
                        {
                            // Group options are read from tags. "[_On]" must be present; "[_Expd]"
                            // is checked before "[_Coll]", and with neither the option is Basic.
                            // OutputChange writes "[_On]", "[_On][_Coll]" or "[_On][_Expd]".
                            if (oi.attributes.group.Contains("[_Expd]"))
                            {
                                sortItem.groupOptions = WebApp.QueryBuilder.DisplayOutputSortItem.GroupOptions.Expand;
                            }
                            else
                            {
                                if (oi.attributes.group.Contains("[_Coll]"))
                                {
                                    sortItem.groupOptions = WebApp.QueryBuilder.DisplayOutputSortItem.GroupOptions.Collapse;
                                }
                                else
                                {
                                    sortItem.groupOptions = WebApp.QueryBuilder.DisplayOutputSortItem.GroupOptions.Basic;
                                }
                            }
                        }


                        qb.display.output.sorting.items.Add(sortItem);
                    }

                }


                #region RESTORE OUTPUT UNIONS
                // Union rows are restored from the totalMode tags, defaulting to ShowTotalInclude
                // when none matches. Each row's sort position is its position in the list.
                // UnionChange writes the same tags back.
                if (qb.query.union != null)
                {
                    foreach (Command.UnionItem unItem in qb.query.union.items)
                    {
                        WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode tMode = WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.ShowTotalInclude;
                        if (unItem.totalMode.Contains("[_ShowTotalInclude]"))
                        {
                            tMode = WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.ShowTotalInclude;
                        }
                        else if (unItem.totalMode.Contains("[_ShowTotalExclude]"))
                        {
                            tMode = WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.ShowTotalExclude;
                        }
                        else
                        if (unItem.totalMode.Contains("[_HideTotalInclude]"))
                        {
                            tMode = WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.HideTotalInclude;
                        }
                        else if (unItem.totalMode.Contains("[_HideTotalExclude]"))
                        {
                            tMode = WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.HideTotalExclude;
                        }
                        WebApp.QueryBuilder.DisplayOutputUnionItem un1 = new WebApp.QueryBuilder.DisplayOutputUnionItem(
                                                                                    unItem.ID,
                                                                                    unItem.code,
                                                                                    unItem.description,
                                                                                    tMode,
                                                                                    unItem.enabled,
                                                                                    unItem.GetCaption(),
                                                                                    unItem.queryItem,
                                                                                    qb.display.output.unions.items.Count);
                        un1.showGrandTotal = unItem.GetGrandTotalEnabled();
                        un1.grandTotalCaption = unItem.GetCaption2();
                        qb.display.output.unions.items.Add(un1);
                    }

                }
                #endregion




                // Preview link that renders the query as a table, with prompts collapsed and
                // submitted by default.
                string pUrl = "Report?query=" + qb.QueryUrlPartGet() + "&rtype=table";
                pUrl = pUrl + "&promptSubmitByDefault=1&showTitle=0&showDesc=0&promptCollapse=1&promptSuppress=0";
                qb.display.preview.url = pUrl;

            }


            // URLs are rebuilt at every level. The lookup base gets a theme style, and the dark
            // variant carries URL-encoded CSS.
            qb.display.url = new WebApp.QueryBuilder.DisplayUrl();
            qb.display.url.querySeed = "&query=" + qb.QueryUrlPartGet();
            qb.display.url.lookupBase = "Table?qmode=lookup&showTitle=0&showDesc=0&css=body%20{padding:2px}";
            qb.display.url.lookupBase = qb.display.url.lookupBase + StyleGet(qb, "&style=flat-grey", "&style=flat-dark3&bcolor=darkgrey&css=" + galrarix.Library.Strings.UrlEncode(".yui-skin-sam .yui-dt tr.yui-dt-even{background-color:#615858;color:white;}.yui-skin-sam .yui-dt TH{background-color:#242121;}"));

            // The field tree is built only when a table is chosen and the level is not Table. The
            // depth counter starts at 1 for the root call.
            bool fSelectMenu = true;
            if ((level == ValidLevel.Table) ||
                (details.table == null)
                )
            {
                fSelectMenu = false;
            }

            if (fSelectMenu)
            {
                int id = 1;
                TransferSelectTree(core, userSessionID, qb, ref id,
                                    qb.query.tableCode,
                                    null,
                                    selectTreeNodeState, outputsInUse, filtersInUse);
            }

            // Only an existing cache item is updated; an uncached builder stays uncached. The
            // sub-query methods call CacheAdd after this call.
            galrarix.Schema.Cache.Item currentItem;
            if (_queryCache.FindID(qb.session.id, out currentItem))
            {
                currentItem.tag = qb;
            }

            return true;
        }
        #endregion



        #region SELECT WINDOW FUNCTIONALITY
        /// <summary>
        /// Builds one level of the field select tree for parentTablePath and recurses into nodes
        /// that should be open. Nodes go into qb.display.select.items for the root call (parentNode
        /// null), otherwise into parentNode.items. depth rises on entry and falls in finally, so it
        /// counts the current nesting; with the root at 1, calls beyond depth 6 return false. Any
        /// exception ends this level with false and keeps the nodes already added.
        /// </summary>
        public static bool TransferSelectTree(
                                    Core core,
                                    System.Guid userSessionID, 
                                    galrarix.WebApp.QueryBuilder.Main qb,
                                    ref int depth,
                                    string parentTablePath,
                                    galrarix.WebApp.QueryBuilder.DisplaySelectNode parentNode,
                                    galrarix.WebApp.QueryBuilder.DisplaySelectNodeStateList selectState,
                                    string outputsInUse,
                                    string filtersInUse)
        {
            if (depth > 6)
            {
                return false;
            }
            depth++;

            try
            {

                #region GET FIELDS
                galrarix.Types.Field.Hierarchy rlFH;
                bool fRoot;
                fRoot = false;
                if (parentNode == null)
                {
                    fRoot = true;
                }

                // The result is not checked. When the table is not found, the callee returns an
                // empty hierarchy, so no nodes are added.
                TransferSelectTreeGetTableFields(core, userSessionID, qb, parentTablePath, fRoot, out rlFH);
                #endregion 



                #region ADD NODE ITEMS TO TREE
                // Node ids start at 0 on each call, so they are unique only among the nodes this
                // call creates.
                int id = 0;
                galrarix.WebApp.QueryBuilder.DisplaySelectNode parentNode2;
                string subPath = "";
                bool inOutput = false;
                bool inFilter = false;
                foreach (Types.Field.HierarchyNode fh in rlFH.nodes)
                {
                    parentNode2 = new WebApp.QueryBuilder.DisplaySelectNode(id++, fh.codePath,
                                                                    fh.description,
                                                                    fh.iconKey, "");
                    // Colour by use: "[path]" found in both outputs and filters, in outputs only,
                    // or in filters only. Otherwise, custom fields whose path starts "/CusF" get
                    // their own colour.
                    subPath = "[" + fh.codePath + "]";
                    inOutput = outputsInUse.Contains(subPath);
                    inFilter = filtersInUse.Contains(subPath);

                    if (inOutput && inFilter)
                    {
                        parentNode2.style = StyleGet(qb, "background-color:#f6b3f4;", "background-color:#825d80;color:#cacaca;");
                    } else
                    {
                        if (inOutput)
                        {
                            parentNode2.style = StyleGet(qb, "background-color:#bdf6b3;", "background-color:#73946d;color:#cacaca;");
                        } else
                        {
                            if (inFilter)
                            {
                                parentNode2.style = StyleGet(qb, "background-color:#b3ecf6;", "background-color:#5967a2;color:#cacaca;");
                            } else
                            {
                                if (fh.codePath.StartsWith("/CusF")) 
                                {
                                    parentNode2.style = StyleGet(qb, "color:#265695;", "color:#9cc0ef;");

                                }
                            }
                        }
                    }


                    if (fRoot)
                    {
                        qb.display.select.items.Add(parentNode2);
                    }
                    else
                    {
                        parentNode.items.Add(parentNode2);
                    }
                    // A join gets state Load and a single ".." child so the client shows it as
                    // expandable. The placeholder is removed when the node is expanded below.
                    if (fh.iconKey.Equals("Join"))
                    {
                        parentNode2.state = galrarix.WebApp.QueryBuilder.DisplaySelectNode.State.Load;
                        galrarix.WebApp.QueryBuilder.DisplaySelectNode d1 = new galrarix.WebApp.QueryBuilder.DisplaySelectNode(id++, "", "..", "", "");
                        parentNode2.items = new List<WebApp.QueryBuilder.DisplaySelectNode>();
                        parentNode2.items.Add(d1);
                    }

                    // Folder children are added one level down and start collapsed; joins among
                    // them get the same placeholder.
                    if (fh.nodes != null)
                    {
                        if (fh.nodes.Count > 0)
                        {
                            parentNode2.items = new List<WebApp.QueryBuilder.DisplaySelectNode>();
                            parentNode2.state = galrarix.WebApp.QueryBuilder.DisplaySelectNode.State.Collapsed;
                            foreach (Types.Field.HierarchyNode fh1 in fh.nodes)
                            {
                                galrarix.WebApp.QueryBuilder.DisplaySelectNode pnode1 = 
                                        new galrarix.WebApp.QueryBuilder.DisplaySelectNode(id++, fh1.codePath, fh1.description, fh1.iconKey, "");
                                parentNode2.items.Add(pnode1);
                                if (fh1.iconKey.Equals("Join"))
                                {
                                    pnode1.state = galrarix.WebApp.QueryBuilder.DisplaySelectNode.State.Load;
                                    galrarix.WebApp.QueryBuilder.DisplaySelectNode d1 = new 
                                            galrarix.WebApp.QueryBuilder.DisplaySelectNode(id++, "","..","","");
                                    pnode1.items = new List<WebApp.QueryBuilder.DisplaySelectNode>();
                                    pnode1.items.Add(d1);
                                }

                            }
                        }
                    }



                }
                #endregion



                #region SUB NODE GATHERING
                // Second pass over the nodes just added at this level. It decides which folders
                // and joins to open and recurses into them.
                List<galrarix.WebApp.QueryBuilder.DisplaySelectNode> nList = null;
                if (fRoot)
                {
                    nList = qb.display.select.items;
                }
                else
                {
                    nList = parentNode.items;
                }
                for (int i = 0; i < nList.Count; i++)
                {
                    galrarix.WebApp.QueryBuilder.DisplaySelectNode qbNode = nList[i];
                    if (qbNode.icon.Length == 0)
                    {
                        continue;
                    }
                    // The icon must occur as a substring of "FolderOpen,FolderClosed,Join", e.g.
                    // "Join" or "FolderClosed"; other nodes are leaves.
                    if ("FolderOpen,FolderClosed,Join".Contains(qbNode.icon) == false)
                    {
                        continue;
                    }

                    bool nExpand = false;
                    // A node with a code path opens in three cases: it is already Expanded; a
                    // saved state item's path starts with its path (state Expand shows it
                    // expanded, other states load it but keep it Collapsed); or an output or
                    // filter sits under it. Example: filtersInUse "[/Cust/Name]" matches "[/Cust/"
                    // for node "/Cust", so that node is expanded.
                    if (qbNode.codePath.Length > 0)
                    {
                        galrarix.WebApp.QueryBuilder.DisplaySelectNode.State nDt = 
                                            galrarix.WebApp.QueryBuilder.DisplaySelectNode.State.Collapsed;
                        if (qbNode.state == galrarix.WebApp.QueryBuilder.DisplaySelectNode.State.Expanded)
                        {
                            nExpand = true;
                            nDt = galrarix.WebApp.QueryBuilder.DisplaySelectNode.State.Expanded;
                        }
                        else
                        {
                            foreach (galrarix.WebApp.QueryBuilder.DisplaySelectNodeStateItem sn in selectState.items)
                            {
                                if (sn.codePath.StartsWith(qbNode.codePath))
                                {
                                    nExpand = true;
                                    if (sn.state == WebApp.QueryBuilder.DisplaySelectNodeStateItem.State.Expand)
                                    {
                                        nDt = galrarix.WebApp.QueryBuilder.DisplaySelectNode.State.Expanded;
                                    }
                                    break;
                                }
                            }
                            if (nExpand == false)
                            {
                                subPath = "[" + qbNode.codePath + "/";
                                inOutput = outputsInUse.Contains(subPath);
                                inFilter = filtersInUse.Contains(subPath);
                                if (inOutput || inFilter)
                                {
                                    nExpand = true;
                                    nDt = galrarix.WebApp.QueryBuilder.DisplaySelectNode.State.Expanded;
                                }
                            }
                        }
                        // Before recursing, the ".." placeholder is dropped so the loaded fields
                        // replace it. The recursive call appends to this node's items.
                        if (nExpand)
                        {
                            if ((qbNode.items.Count == 1) &&
                                (qbNode.items[0].caption.Equals("..")))
                            {
                                qbNode.items.RemoveAt(0);
                            }
                            qbNode.state = nDt;
                            qbNode.expanded = (nDt == WebApp.QueryBuilder.DisplaySelectNode.State.Expanded);
                            TransferSelectTree(core, 
                                                userSessionID, 
                                                qb,
                                                ref depth, 
                                                qbNode.codePath,
                                                qbNode,
                                                selectState,
                                                outputsInUse,
                                                filtersInUse);
                        }
                    }
                    else
                    {
                        // Nodes without a code path, such as folders, are not loaded themselves.
                        // Their direct children are checked with the same rules.
                        foreach (galrarix.WebApp.QueryBuilder.DisplaySelectNode fin in qbNode.items)
                        {
                            if (fin.icon.Length == 0)
                            {
                                continue;
                            }
                            if ("FolderOpen,FolderClosed,Join".Contains(fin.icon) == false)
                            {
                                continue;
                            }


                            nExpand = false;
                            if (fin.codePath.Length > 0)
                            {
                                galrarix.WebApp.QueryBuilder.DisplaySelectNode.State nDt =
                                            WebApp.QueryBuilder.DisplaySelectNode.State.Collapsed;
                                if (fin.state == WebApp.QueryBuilder.DisplaySelectNode.State.Expanded)
                                {
                                    nExpand = true;
                                    nDt = WebApp.QueryBuilder.DisplaySelectNode.State.Expanded;
                                }
                                else
                                {
                                    foreach (galrarix.WebApp.QueryBuilder.DisplaySelectNodeStateItem sn in selectState.items)
                                    {
                                        if (sn.codePath.StartsWith(fin.codePath))
                                        {
                                            nExpand = true;
                                            if (sn.state == WebApp.QueryBuilder.DisplaySelectNodeStateItem.State.Expand)
                                            {
                                                nDt = WebApp.QueryBuilder.DisplaySelectNode.State.Expanded;
                                            }
                                            break;
                                        }
                                    }
                                    if (nExpand == false)
                                    {
                                        subPath = "[" + fin.codePath + "/";
                                        inOutput = outputsInUse.Contains(subPath);
                                        inFilter = filtersInUse.Contains(subPath);
                                        if (inOutput || inFilter)
                                        {
                                            nExpand = true;
                                            nDt = WebApp.QueryBuilder.DisplaySelectNode.State.Expanded;
                                        }
                                    }
                                }
                                if (nExpand)
                                {
                                    if ((fin.items.Count == 1) &&
                                        (fin.items[0].caption.Equals("..")))
                                    {
                                        fin.items.RemoveAt(0);
                                    }
                                    fin.state = nDt;
                                    fin.expanded = (nDt == WebApp.QueryBuilder.DisplaySelectNode.State.Expanded);
                                    TransferSelectTree(core,
                                                        userSessionID, 
                                                        qb,
                                                        ref depth, 
                                                        fin.codePath,
                                                        fin,
                                                        selectState, 
                                                        outputsInUse,
                                                        filtersInUse);
                                }
                            }

                        }


                    }

                }
                #endregion


                return true;
            }
            catch
            {
            }
            finally
            {
                depth--;
            }
            return false;


        }
        /// <summary>
        /// Gets the field hierarchy of the table named by the last segment of parentTablePath. It
        /// runs the table's global start-up event while not yet initialised, and its per-user
        /// initialise event once per user session. It then transfers the fields, passing the root
        /// flag and the full path. For nested paths, child code paths are prefixed with the parent
        /// path. The out parameter is an empty hierarchy when the table is not found.
        /// </summary>
        public static bool TransferSelectTreeGetTableFields(
                                            Core core,
                                            Guid userSessionID,
                                            galrarix.WebApp.QueryBuilder.Main qb,
                                            string parentTablePath,
                                            bool isRootTable,
                                            out galrarix.Types.Field.Hierarchy parentFieldHierarchy)
        {
            galrarix.Query.Command.Objects.MainDetails details = qb.query.details as galrarix.Query.Command.Objects.MainDetails;
            // The table code is the text after the last '/', cut at '*' when present. Example:
            // "/Orders/Cust*2" gives "Cust*2", then "Cust". A root code "Orders" has no '/', so
            // LastIndexOf is -1 and the whole string is used.
            string tablePath = galrarix.Library.Strings.MidZ(parentTablePath, parentTablePath.LastIndexOf("/") + 1, 1000);
            if (tablePath.Contains("*"))
            {
                tablePath = galrarix.Library.Strings.MidZ(tablePath, 0, tablePath.IndexOf("*"));
            }

            galrarix.Schema.Product.Item product = details.product;
            galrarix.Schema.Table.Item table;
            Command.Item queryProcess = qb.SelectTreeQueryGet();
            parentFieldHierarchy = new galrarix.Types.Field.Hierarchy();

            if (product.table.FindCode(tablePath, out table) == false)
            {
                return false;
            }

            // The global initialise runs while the table's initializeDone flag is false, in
            // resolver test mode, and is followed by CustomFieldsCheck.
            if (table.processEvents.onInitialiseGlobal.initializeDone == false)
            {

                Resolver resolver = new Resolver(userSessionID, product, table, queryProcess);
                resolver.processTestMode = true;
                product.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, 
                            table.processEvents.onInitialiseGlobal, queryProcess, resolver);
                table.CustomFieldsCheck();
            }


            if (table.processEvents.onInitialiseUser.Active())
            {
                // The per-user initialise runs once per user session and table. Its key, e.g.
                // "[P1:Orders]", is appended to a string cache on the user session. The check is
                // repeated inside a lock on that session so concurrent requests run the event
                // once, and the key is added before the event executes.
                string key = "[" + product.codeUnique + ":" + table.code + "]";
                Resolver resolver2 = new Resolver(userSessionID, product, table, queryProcess);
                if (!resolver2._userSession.tableEventsProcessedCache.Contains(key))
                {
                    lock (resolver2._userSession)
                    {
                        if (!resolver2._userSession.tableEventsProcessedCache.Contains(key))
                        {
                            resolver2.processTestMode = true;
                            resolver2._userSession.tableEventsProcessedCache = resolver2._userSession.tableEventsProcessedCache + key;
                            product.ProcessEventExecuteUserSession(table.processEvents.onInitialiseUser, resolver2._userSession, queryProcess, resolver2, true);
                        }
                    }
                }
            }


            if (table == null)
            {
                if (product.table.FindCode(queryProcess.tableCode, out table) == false)
                {
                    return false;
                }
            }


            // The field transfer receives the root flag and the full parent path; a false result
            // ends the method with false.
            if (table.field.Transfer(userSessionID, queryProcess, out parentFieldHierarchy, false,isRootTable,parentTablePath) == false)
            {
                return false;
            }

            // For a nested path, where tablePath differs from parentTablePath, code paths get the
            // parent path as prefix. This applies to non-folder children of top-level folders, and
            // to top-level nodes whose field category is not Field. Example: parent "/Orders/Cust"
            // and child "/Name" give "/Orders/Cust/Name".
            if (tablePath.Equals(parentTablePath) == false)
            {
                foreach (Types.Field.HierarchyNode fd in parentFieldHierarchy.nodes)
                {
                    if (fd.category == Types.Field.HierarchyCategory.Folder)
                    {
                        foreach (Types.Field.HierarchyNode fd1 in fd.nodes)
                        {
                            if (fd1.category != Types.Field.HierarchyCategory.Folder)
                            {
                                fd1.codePath = parentTablePath + fd1.codePath;
                            }
                        }
                    } else
                    {
                        if (fd.fieldItem.category != Schema.Field.Category.Field)
                        {
                            fd.codePath = parentTablePath + fd.codePath;
                        }
                    }
                }
            }


            return true;
        }

        #endregion


        #region LOOKUP 

        /// <summary>
        /// Updates a date lookup state. With resolve set, "&lt;ALL&gt;" in any case turns on all
        /// mode; otherwise, when from and to are both blank, both become "DATE". The from part is
        /// always computed and the to part only when active. resolve is then cleared, so the next
        /// call rebuilds the text buffers from the stored parts instead of parsing them.
        /// </summary>
        public static bool LookupDate(Core core, galrarix.WebApp.QueryBuilder.LookupDateState ds)
        {

            // ADJUST DATE
            if (ds.resolve)
            {
                if (ds.from.rawDateBuf.Equals("<ALL>", StringComparison.OrdinalIgnoreCase))
                {
                    ds.allMode = true;
                } else
                {
                    ds.allMode = false;
                    if ((ds.from.rawDateBuf.Trim().Length == 0) &&
                        (ds.to.rawDateBuf.Trim().Length == 0))
                    {
                        ds.from.rawDateBuf = "DATE";
                        ds.to.rawDateBuf = "DATE";
                    }
                }
            }

            LookupDatePart(core, ds, false);
            if (ds.to.active)
            {
                LookupDatePart(core, ds, true);
            }

            ds.resolve = false;

            return true;
        }
        /// <summary>
        /// Works in two directions. With ds.resolve set, the raw text is parsed into offsets,
        /// options and time portion, and the result is calculated; if parsing fails, the part is
        /// left unchanged. Without it, the stored parts are loaded into the resolver, a new raw
        /// buffer is built with MakeBuffer, and the result is calculated from that buffer.
        /// </summary>
        public static bool LookupDatePart(Core core, galrarix.WebApp.QueryBuilder.LookupDateState ds, bool useToValue)
        {
            galrarix.WebApp.QueryBuilder.LookupDateItem dp = ds.from;
            if (useToValue)
            {
                dp = ds.to;
            }

            ResolverDates resolver = new galrarix.Library.ResolverDates();
            if (ds.resolve)
            {
                resolver._useUtc = ds.isUtc;
                string outDateString;
                if (resolver.DeparseSyntax(dp.rawDateBuf, out outDateString))
                {
                    dp.isRelativeDate = resolver.isRelativeDate;
                    dp.isUtc = ds.isUtc;
                    dp.offsetNow = resolver.offsetNow;
                    dp.offsetDate = resolver.offsetDate;
                    dp.offsetYears = resolver.offsetYears;
                    dp.offsetMonths = resolver.offsetMonths;
                    dp.offsetWeeks = resolver.offsetWeeks;
                    dp.offsetDays = resolver.offsetDays;
                    dp.offsetHours = resolver.offsetHours;
                    dp.offsetMinutes = resolver.offsetMinutes;
                    dp.offsetMonths = resolver.offsetMonths;
                    dp.options = resolver.options;
                    dp.timePortion = resolver.timePortion;
                    dp.optionsTime = resolver.optionsTime;
                    resolver.Calculate(dp.rawDateBuf, true, "", ds.isUtc);
                    dp.result = resolver.result;
                }

            }
            else
            {
                DateTime cNow = DateTime.Now;
                if (ds.isUtc)
                {
                    cNow = DateTime.UtcNow;
                }

                // isRelativeDate is true when offsetDate falls on today's date, in UTC or local
                // time according to ds.isUtc.
                resolver.isRelativeDate = (
                    dp.offsetDate.Year == cNow.Year &&
                    dp.offsetDate.Month == cNow.Month &&
                    dp.offsetDate.Day == cNow.Day);
                resolver._useUtc = dp.isUtc;
                resolver.offsetNow = dp.offsetNow;
                resolver.offsetDate = dp.offsetDate;
                resolver.offsetYears = dp.offsetYears;
                resolver.offsetMonths = dp.offsetMonths;
                resolver.offsetWeeks = dp.offsetWeeks;
                resolver.offsetDays = dp.offsetDays;
                resolver.offsetHours = dp.offsetHours;
                resolver.offsetMinutes = dp.offsetMinutes;
                resolver.offsetMonths = dp.offsetMonths;

                // The time portion is read with ValDateTime and formatted as "HH:mm:ss". Midnight,
                // "00:00:00", is treated as no time: the resolver gets "" and dp keeps its old
                // text. Any other time is written back to dp in the formatted form.
                DateTime dtTest = Data.ValDateTime(dp.timePortion);
                resolver.timePortion = dtTest.ToString("HH:mm:ss");
                if (resolver.timePortion.Equals("00:00:00"))
                {
                    resolver.timePortion = "";
                } else
                {
                    dp.timePortion = resolver.timePortion;
                }
                resolver.options = dp.options;
                resolver.optionsTime = dp.optionsTime;
                dp.rawDateBuf = resolver.MakeBuffer();
                resolver.Calculate(dp.rawDateBuf, true, "", ds.isUtc);
                dp.result = resolver.result;
            }



            return true;
        }
        /// <summary>
        /// Fills the select list with the products the user can see, after validating at Table
        /// level with filter defaults. Node ids run from 0, the icon key is "_" plus the product
        /// code, and access-denied products are marked. Always returns true.
        /// </summary>
        public static bool LookupProduct(Core core, Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb )
        {
            ValidateQuery(core, userSessionID, qb, ValidLevel.Table, true);

            string langCode = qb.session.languageCode;
            galrarix.Query.Command.Objects.MainDetails details = qb.query.details as galrarix.Query.Command.Objects.MainDetails;
            galrarix.Types.Product.List products ;
            core.product.Transfer(userSessionID,out products, true);
            int idIndex = 0;
            qb.display.select = new WebApp.QueryBuilder.DisplaySelectList();
            foreach (Types.Product.Item aproduct in products.items)
            {
                galrarix.WebApp.QueryBuilder.DisplaySelectNode qbNode = new galrarix.WebApp.QueryBuilder.DisplaySelectNode(
                                    idIndex++, aproduct.codeUnique, aproduct.description, "_" + aproduct.code, "");
                if (aproduct.accessGranted == false)
                {
                    qbNode.style = StyleGetIssue(qb);
                }

                // Licence warnings apply to non-system products that are invalid, expired or have
                // fewer than 10 days left, and only when a message exists. Three known phrases are
                // replaced with localized text, which also changes the product's message. The
                // message is then appended to the caption in parentheses.
                if (aproduct.code.Equals("system",StringComparison.OrdinalIgnoreCase) == false)
                {
                    if ((aproduct.licence.isValid == false) ||
                        (aproduct.licence.isExpired == true) ||
                        (aproduct.licence.isDaysLeft < 10))
                    {
                        if (aproduct.licence.message.Length > 0)
                        {
                            aproduct.licence.message = aproduct.licence.message.Replace("Demo Only", core.localization.GetTextLang("LicenseDemoOnly", langCode));
                            aproduct.licence.message = aproduct.licence.message.Replace("Unlicensed (Limits Apply)", core.localization.GetTextLang("LicenseExpiredLimitsApply", langCode));
                            aproduct.licence.message = aproduct.licence.message.Replace("Expired License", core.localization.GetTextLang("LicenseHasExpired", langCode));
                            qbNode.caption = qbNode.caption + "  (" + aproduct.licence.message + ")";
                            qbNode.style = qbNode.style + StyleGetIssue(qb);
                        }
                    }
                }

                galrarix.Schema.Product.Item prodItem;
                // Products found in core whose IsSellarenlisedQueryDB() returns true get the
                // "Processes" icon instead.
                if (core.product.FindCode(aproduct.codeUnique, out prodItem))
                {
                    if (prodItem.IsSellarenlisedQueryDB())
                    {
                        qbNode.icon = "Processes";
                    }
                }
                qb.display.select.items.Add(qbNode);
            
            }

            return true; 
        
        }
        /// <summary>
        /// Fills the select list with the product's table hierarchy. Ids are pre-incremented from
        /// 1, and the counter is shared by reference with TableLookupSubNode, so ids are unique
        /// across the whole tree in depth-first order.
        /// </summary>
        public static bool LookupTable(Core core, Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            ValidateQuery(core, userSessionID, qb, ValidLevel.Table, true);

            string langCode = qb.session.languageCode;
            Types.Table.Hierarchy thList;
            Command.Objects.MainDetails mainDetails = qb.query.details as  galrarix.Query.Command.Objects.MainDetails;
            mainDetails.product.table.Transfer(userSessionID, qb.query, out thList, false);
            int idIndex = 0;
            qb.display.select = new WebApp.QueryBuilder.DisplaySelectList();
            foreach (Types.Table.HierarchyNode tableTree in thList.nodes)
            {
                idIndex++;
                galrarix.WebApp.QueryBuilder.DisplaySelectNode qbNode = new galrarix.WebApp.QueryBuilder.DisplaySelectNode(idIndex,
                                    tableTree.code, tableTree.description, tableTree.iconKey , "");
                // A folder's code is cleared on the hierarchy node after the display node was
                // built, so the display node still holds the original code.
                if (tableTree.category == galrarix.Types.Table.HierarchyCategory.Folder)
                {
                    tableTree.code = "";
                }

                if  (tableTree.accessDenied)
                {
                    qbNode.style = StyleGetIssue(qb);
                }
                if ((tableTree.nodes != null) && (tableTree.nodes.Count > 0))
                {
                    TableLookupSubNode(qb, ref idIndex, tableTree, qbNode);
                }
                qb.display.select.items.Add(qbNode);

            }

            return true;
        }
        /// <summary>
        /// Adds the children of parentNode under parentWbNode, recursing depth-first and advancing
        /// the shared nodeId. A node without children returns at once and keeps its items list;
        /// otherwise the list is replaced.
        /// </summary>
        public static void TableLookupSubNode(galrarix.WebApp.QueryBuilder.Main qb,ref int nodeId, Types.Table.HierarchyNode parentNode,
                                                    galrarix.WebApp.QueryBuilder.DisplaySelectNode parentWbNode)
        {
            if ((parentNode.nodes == null) ||
                (parentNode.nodes.Count == 0))
            {
                return;
            }
            parentWbNode.items = new List<galrarix.WebApp.QueryBuilder.DisplaySelectNode>();
            foreach (Types.Table.HierarchyNode subTableTree in parentNode.nodes)
            {
                nodeId++;
                galrarix.WebApp.QueryBuilder.DisplaySelectNode qbNode = new galrarix.WebApp.QueryBuilder.DisplaySelectNode(nodeId,
                                    subTableTree.code, subTableTree.description, subTableTree.iconKey, "");

                if (subTableTree.category == galrarix.Types.Table.HierarchyCategory.Folder)
                {
                    subTableTree.code = "";
                }

                if  (subTableTree.accessDenied)
                {
                    qbNode.style = StyleGetIssue(qb);
                }
                if ((subTableTree.nodes != null) && (subTableTree.nodes.Count > 0))
                {
                    TableLookupSubNode(qb, ref nodeId, subTableTree, qbNode);
                }
                parentWbNode.items.Add(qbNode);

            }

        }

        #endregion

        #region ACTION FUNCTIONALITY

        /// <summary>
        /// Applies a drag-and-drop action from qb.action.move, chosen by the pair of source and
        /// target areas (Output, Filter, Select). It reorders, adds or removes filters and outputs
        /// in qb.query and records the display index to focus. Rejected or unresolvable moves
        /// return true early without a rebuild. The others end by regenerating unique names and
        /// rebuilding the display at level All.
        /// </summary>
        public static bool ActionMove(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            ValidateQuery(core, userSessionID, qb, ValidLevel.All, true);

            string langCode = qb.session.languageCode;
            galrarix.Query.Command.Objects.MainDetails details = qb.query.details as galrarix.Query.Command.Objects.MainDetails;
            // Offset from query filter count to display index: with 6 filters after an append,
            // filterDisplayIndex becomes 6 + 2 = 8.
            int totalFilters = 2;   // system hidden filters

            #region OUTPUT TO OUTPUT
            galrarix.WebApp.QueryBuilder.ActionMove am = qb.action.move;
            if ((am.move.source.Equals("Output")) &&
                (am.moveTo.source.Equals("Output")))
            {
                // Reorder: a negative target appends at the end. Otherwise the item is removed and
                // then inserted at the target index, which is read after the removal. Example:
                // [A,B,C,D] moving index 1 to 3 gives [A,C,D] and then [A,C,D,B]. Equal indexes
                // change nothing.
                galrarix.Query.Command.OutputItem fic = qb.query.output.items[am.move.index];
                if (am.moveTo.index < 0)
                {
                    qb.query.output.items.RemoveAt(am.move.index);
                    qb.query.output.items.Add(fic);
                    qb.session.state.outputDisplayIndex = qb.query.output.items.Count - 1;
                }
                else
                {
                    if (am.moveTo.index < am.move.index)
                    {
                        qb.query.output.items.RemoveAt(am.move.index);
                        qb.query.output.items.Insert(am.moveTo.index, fic);
                        qb.session.state.outputDisplayIndex = am.moveTo.index;
                    }
                    else
                    {
                        if (am.moveTo.index > am.move.index)
                        {
                            qb.query.output.items.RemoveAt(am.move.index);
                            qb.query.output.items.Insert(am.moveTo.index, fic);
                            qb.session.state.outputDisplayIndex = am.moveTo.index;
                        }
                    }
                }
            }
            #endregion 


            #region FILTER TO FILTER

            else if ((am.move.source.Equals("Filter")) &&
                (am.moveTo.source.Equals("Filter")))
            {
                // "SysFilterAdd" creates a system filter with operator Equal and a description
                // taken from moveTo.category. The switch sets either a name and Single behaviour
                // or a date/time calc function. MediaType and Split become string filters with a
                // pick list.
                if (am.move.category.Equals("SysFilterAdd"))
                {
                    galrarix.Query.Command.FilterItem fi;
                    fi = new galrarix.Query.Command.FilterItem(am.move.codePath, galrarix.Query.Command.FilterOperator.Equal);
                    fi.attributes.description = am.moveTo.category;
                    switch (am.move.codePath)
                    {
                        case "/__sysTopNo":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            fi.name = "Top";
                            break;
                        case "/__sysSupZeroRows":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            fi.name = "SupZeroRows";
                            break;
                        case "/__sysSecRolesApply":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            fi.name = "SecurityRoles";
                            break;
                        case "/__sysSupRepCols":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            fi.name = "SupRepCols";
                            break;
                        case "/__sysFldYear":
                            fi.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateYear);
                            break;
                        case "/__sysFldYearMonth":
                            fi.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateYearMonth);
                            break;
                        case "/__sysFldMonth":
                            fi.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateMonth);
                            break;
                        case "/__sysFldDayOfMonth":
                            fi.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateDay);
                            break;
                        case "/__sysFldWeekday":
                            fi.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateWeekDay);
                            break;
                        case "/__sysFldTime":
                            fi.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.TimePart);
                            break;
                        case "/__sysFldTimeUtc":
                            fi.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateTimeUtc);
                            break;
                        case "/__sysFldTableRedirect":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            fi.name = "TableRedirect";
                            break;
                        case "/__sysFldPublisherRedirect":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            fi.name = "PublisherRedirect";
                            break;
                        case "/__sysFldService":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            fi.name = "ServiceCode";
                            break;
                        case "/__sysFldMediaType":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            fi.PickListBufferSet(true, "PDF," + "Table,Grid,Chart,HTML,Word,Excel,Pivot,Image,Silverlight", false, false, false, true, false);
                            fi.name = "MediaType";
                            fi.codePath = "/__sysFldString";
                            break;
                        case "/__sysFldSplit":
                            fi.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            // Split's pick list names the other named filters, comma-separated,
                            // e.g. "Region,Year". Any filter named "split", in any case, is
                            // skipped.
                            string splitOptions = "";
                            try
                            {
                                foreach (Command.FilterItem fii in qb.query.filter.items)
                                {
                                    if (fii.name.Length > 0)
                                    {
                                        if (fii.name.ToLower().Equals("split") == false)
                                        {
                                            if (splitOptions.Contains("," + fii.name + ",") == false)
                                            {
                                                if (splitOptions.Length > 0)
                                                {
                                                    splitOptions = splitOptions + "," + fii.name;
                                                } else
                                                {
                                                    splitOptions = fii.name;
                                                }
                                            }
                                        }
                                    }
                                }
                            } catch { }
                            fi.PickListBufferSet(true, splitOptions , false, false, false, true, false);
                            fi.name = "Split";
                            fi.codePath = "/__sysFldString";
                            break;


                    }
                    // One blank value, plus a second one for filters whose behaviour is not
                    // Single.
                    fi.items.Add(new Command.FilterValue(""));
                    if (fi.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Single)
                    {
                        fi.items.Add(new Command.FilterValue(""));
                    }
                    // The filter is appended when move.index is negative or points at the last
                    // filter or beyond. Example: with 4 filters, index 3 appends rather than
                    // inserting before the last one.
                    if ((am.move.index < 0) ||
                        (am.move.index >= qb.query.filter.items.Count - 1))
                    {
                        qb.query.filter.items.Add(fi);
                        qb.session.state.filterDisplayIndex = qb.query.filter.items.Count + totalFilters;
                    }
                    else
                    {
                        qb.query.filter.items.Insert(am.move.index, fi);
                        qb.session.state.filterDisplayIndex = am.moveTo.displayIndex;
                    }
                }
                else
                {
                    // Reordering follows the same remove-then-insert rule as outputs.
                    galrarix.Query.Command.FilterItem fi = qb.query.filter.items[am.move.index];
                    if (am.moveTo.index < 0)
                    {
                        qb.query.filter.items.RemoveAt(am.move.index);
                        qb.query.filter.items.Add(fi);
                        qb.session.state.filterDisplayIndex = qb.query.filter.items.Count + totalFilters;
                    }
                    else
                    {
                        if (am.moveTo.index < am.move.index)
                        {
                            qb.query.filter.items.RemoveAt(am.move.index);
                            qb.query.filter.items.Insert(am.moveTo.index, fi);
                            qb.session.state.filterDisplayIndex = am.moveTo.displayIndex;
                        }
                        else
                        {
                            if (am.moveTo.index > am.move.index)
                            {
                                qb.query.filter.items.RemoveAt(am.move.index);
                                qb.query.filter.items.Insert(am.moveTo.index, fi);
                                qb.session.state.filterDisplayIndex = am.moveTo.displayIndex;
                            }
                        }
                    }
                }
            }
            #endregion 

            #region OUTPUT TO SELECT
            else if ((am.move.source.Equals("Output")) &&
                      (am.moveTo.source.Equals("Select")))
            {
                // Index -1 removes all outputs.
                if (am.move.index == -1)
                {
                    qb.query.output.items.Clear();
                }
                else
                {
                    qb.query.output.items.RemoveAt(am.move.index);
                }
            }
            #endregion 

            #region FILTER TO SELECT

            else if ((am.move.source.Equals("Filter")) &&
                      (am.moveTo.source.Equals("Select")))
            {
                // Removing a filter is refused when its field is mandatory in this mode and this
                // is the only filter on that code path; the error uses the filter's description as
                // title. Before the check, the filter's details are replaced with editor details
                // of the field and table.
                string cPath = am.move.codePath;
                galrarix.Query.Command.Objects.ItemDetails fiDetails;
                galrarix.Query.Command.FilterItem fi = qb.query.filter.items[am.move.index];
                Resolver resolver = new Resolver(qb.query);
                if (details.FindCodePath(cPath,out fiDetails,qb.query, details,qb.query.status, resolver))
                {
                    Types.Table.Item tableItem ;
                    Types.Field.Item fieldItem ;
                    fiDetails.@field.Transfer(resolver, out fieldItem);
                    details.table.Transfer(resolver, out tableItem);
                    fi.details = new galrarix.Query.Editor.ItemDetails(tableItem, fieldItem);
                    if (fiDetails.@field.behaviour.filter.IsMandatory(qb.query.mode))
                    {
                        int fCount = 0;
                        foreach (FilterItem ffi in qb.query.filter.items)
                        {
                            if (ffi.codePath.Equals(cPath))
                            {
                                fCount++;
                            }
                        }
                        if (fCount == 1)
                        {


                            qb.response.category = galrarix.WebApp.QueryBuilder.Response.Category.Error;
                            qb.response.message = core.LanguageGet("ItemMandatoryNoDelete", langCode, "");
                            qb.response.title = galrarix.Query.Library.Filter.GetDescription(fi);
                            return true;
                        }
                    }
                }
                qb.query.filter.items.RemoveAt(am.move.index);
            }
            #endregion

            #region SELECT TO FILTER
            else if (
                ((am.move.source.Equals("Select")) || (am.move.source.Equals("Output"))) &&
                (am.moveTo.source.Equals("Filter")))
            {
                // Adds a filter from the tree or from an output; an unknown path returns with no
                // change. Fields restricted to single values are refused, and fields limited to
                // one filter are refused when already filtered. Single-value filters get IsLike
                // with one default value; others get In with from and to defaults.
                string cPath = am.move.codePath;
                galrarix.Query.Command.Objects.ItemDetails fiDetails;
                galrarix.Query.Command.FilterItem fi = new galrarix.Query.Command.FilterItem(cPath, galrarix.Query.Command.FilterOperator.In);
                Resolver resolver = new Resolver(qb.query);
                if (details.FindCodePath(cPath, out fiDetails, qb.query, details, qb.query.status, resolver))
                {
                    Types.Table.Item tableDesc;
                    Types.Field.Item fieldDesc;
                    details.table.Transfer(resolver, out tableDesc);
                    fiDetails.@field.Transfer(resolver, out fieldDesc);
                    fi.details = new galrarix.Query.Editor.ItemDetails(tableDesc, fieldDesc);
                }
                else
                {
                    return true;
                }
                if (fiDetails.@field.behaviour.filter.restrict == Schema.Field.FilterRestrictions.SingleValues)
                {
                    qb.response.category = galrarix.WebApp.QueryBuilder.Response.Category.Error;
                    qb.response.message = core.LanguageGet("FilterItemCannotBeFiltered", langCode, "");
                    qb.response.title = galrarix.Query.Library.Filter.GetDescription(fi);
                    return true;
                }

                if (fiDetails.@field.behaviour.filter.restrict == Schema.Field.FilterRestrictions.SingleValuesOnlyOnce)
                {
                    if (qb.query.filter.FindCodePath(cPath))
                    {
                        qb.response.category = galrarix.WebApp.QueryBuilder.Response.Category.Error;
                        qb.response.message = core.LanguageGet("FilterItemCanOnlyBeFilteredOnce", langCode, "");
                        qb.response.title = galrarix.Query.Library.Filter.GetDescription(fi);
                        return true;
                    }
                }
                if (galrarix.Query.Library.Filter.SingleValuesOnly(fi, qb.query.mode))
                {
                    fi.op = Command.FilterOperator.IsLike;
                    fi.items.Add(new galrarix.Query.Command.FilterValue(galrarix.Query.Library.Filter.GetDefaultValue(fi, false)));
                } else
                {
                    fi.op = Command.FilterOperator.In;

                    fi.items.Add(new galrarix.Query.Command.FilterValue(galrarix.Query.Library.Filter.GetDefaultValue(fi, false)));
                    fi.items.Add(new galrarix.Query.Command.FilterValue(galrarix.Query.Library.Filter.GetDefaultValue(fi, true)));
                }
                // A negative target appends; otherwise the filter is inserted at the target and
                // focus goes to the display index the client sent.
                if (am.moveTo.index < 0)
                {
                    qb.query.filter.items.Add(fi);
                    qb.session.state.filterDisplayIndex = qb.query.filter.items.Count + totalFilters;
                }
                else
                {
                    qb.query.filter.items.Insert(am.moveTo.index, fi);
                    qb.session.state.filterDisplayIndex = am.moveTo.displayIndex;
                }

            }
            #endregion 

            #region SELECT,FILTER TO OUTPUT
            else if (
                ((am.move.source.Equals("Select")) || (am.move.source.Equals("Filter"))) &&
                (am.moveTo.source.Equals("Output")))
            {
                // Adds outputs. Target "All" adds every eligible field of a table. A "Folder" drop
                // whose path is not a field resolves the table from the path's last segment, cut
                // at '*'. Other unknown paths return unchanged.
                string cPath = am.move.codePath;
                galrarix.Query.Command.OutputItem oi = new galrarix.Query.Command.OutputItem(cPath, galrarix.Query.Command.OutputFunction.None);
                galrarix.Query.Command.Objects.ItemDetails fiDetails;
                galrarix.Library.Resolver resolver = new Resolver(qb.query);
                bool useEntireTable;
                bool treeMode;
                useEntireTable = am.move.target.Equals("All");
                treeMode = am.move.category.Equals("Folder");
                if (details.FindCodePath(cPath, out fiDetails, qb.query, details, qb.query.status, resolver) == false)
                {
                    if (useEntireTable && treeMode)
                    {
                        string scPath = galrarix.Library.Strings.MidZ(cPath, cPath.LastIndexOf("/") + 1, 1000);
                        if (scPath.Contains("*"))
                        {
                            scPath = galrarix.Library.Strings.MidZ(scPath, 0, scPath.IndexOf("*"));
                        }

                        galrarix.Schema.Table.Item titem;
                        if (details.product.table.FindCode(scPath, out titem))
                        {
                            fiDetails = new galrarix.Query.Command.Objects.ItemDetails(titem, (galrarix.Schema.Field.Item)null);
                        } else
                        {
                            return true;
                        }
                    }    else
                    {
                        return true;
                    }

                }
                else
                {
                    Types.Table.Item tableItem;
                    Types.Field.Item fieldItem;

                    fiDetails.field.Transfer(resolver, cPath, out fieldItem);
                    fiDetails.table.Transfer(resolver, out tableItem);
                    oi.details = new galrarix.Query.Editor.ItemDetails(tableItem, fieldItem);
                }

                if (useEntireTable)
                {
                    bool depthChecked = true;
                    // depthChecked is true when the path has at most one '/', counted as the
                    // length lost by removing them. "/Orders" loses 1, so true; "/Orders/Cust"
                    // loses 2, so false. It is computed before a field path is trimmed below.
                    if ((cPath.Length - cPath.Replace("/","").Length) > 1)
                    {
                        depthChecked = false;
                    }

                    // For a field drop, the path is cut back to its parent: "/Orders/Cust/Name"
                    // becomes "/Orders/Cust".
                    if (am.move.category.Equals("Field"))
                    {
                        cPath = Strings.MidZ(cPath, 0, cPath.LastIndexOf("/"));
                    }
                    galrarix.Types.Field.Hierarchy hTest = new Types.Field.Hierarchy();
                    if (fiDetails.table.field.Transfer(userSessionID, qb.query, out hTest, false, depthChecked, cPath))
                    {
                        // Adds each visible, non-join field that is not already output and not
                        // output-suppressed, with the mode's default function. Focus moves to the
                        // last one added, and the query is then revalidated.
                        foreach (Types.Field.HierarchyNode ht in hTest.nodes)
                        {
                            string newPathName = cPath + ht.codePath;
                            if (!qb.query.output.FindCodePath(newPathName))
                            {
                                if (ht.category == Types.Field.HierarchyCategory.Field)
                                {
                                    if (ht.visible)
                                    {
                                        if (ht.iconKey.Equals("Join") == false)
                                        {
                                            if (ht.fieldItem.behaviour.output.restrict != Schema.Field.OutputRestrictions.Suppress)
                                            {
                                                galrarix.Query.Command.OutputItem fi1 = new galrarix.Query.Command.OutputItem(newPathName, galrarix.Query.Command.OutputFunction.None);
                                                fi1.details = new galrarix.Query.Editor.ItemDetails((galrarix.Types.Table.Item)null, ht.fieldItem);
                                                fi1.function = galrarix.Query.Library.Output.GetFunctionDefault(fi1,qb.query.mode);
                                                qb.query.output.items.Add(fi1);
                                                qb.session.state.outputDisplayIndex = qb.query.output.items.Count - 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    ValidateQuery(core, userSessionID, qb, ValidLevel.All, true);
                }
                else
                {
                    // Single output: suppressed fields are refused. Otherwise the default function
                    // is set and the item is appended or inserted at the target.
                    if (fiDetails.@field.behaviour.output.restrict == Schema.Field.OutputRestrictions.Suppress)
                    {
                        qb.response.category = galrarix.WebApp.QueryBuilder.Response.Category.Error;
                        qb.response.message = core.LanguageGet("QueryBuilderOutputRestriction", langCode, "");
                        qb.response.title = galrarix.Query.Library.Output.GetDescription(qb.query, oi);
                        return true;
                    }

                    oi.function = galrarix.Query.Library.Output.GetFunctionDefault(oi, qb.query.mode);
                    if (am.moveTo.index < 0)
                    {
                        qb.query.output.items.Add(oi);
                        qb.session.state.outputDisplayIndex = qb.query.output.items.Count - 1;
                    }
                    else if (am.moveTo.index >= 0)
                    {
                        qb.query.output.items.Insert(am.moveTo.index, oi);
                        qb.session.state.outputDisplayIndex = am.moveTo.index;
                    }
                }

            }
            #endregion
            // Names are regenerated before the rebuild so new items carry the names used in
            // references and in the display.
            Filter.UniqueNamesAutoCreate(qb.query);
            galrarix.Query.Library.Output.UniqueNamesAutoCreate(qb.query, false);               
            TransferQueryToDisplay(core, userSessionID, qb, ValidLevel.All);



            return true;
        }

        /// <summary>
        /// Saves the union rows edited in the display into qb.query.union, then rebuilds the
        /// display. Rows marked with sortIndex -77 are dropped unless their code is "_parent".
        /// Codes are cleaned, and a blank code becomes "U" plus a three-digit position, e.g. index
        /// 0 gives "U001". With one row or none, the union is cleared.
        /// </summary>
        public static bool UnionChange(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            string langCode = qb.session.languageCode;
            if (qb.display.output.unions == null)
            {
                qb.display.output.unions = new WebApp.QueryBuilder.DisplayOutputUnions();
            }

            // Walks backwards so RemoveAt does not shift rows not yet visited. i is still the
            // row's original position when used for the default code.
            for (int i = qb.display.output.unions.items.Count - 1; i >= 0; i--)
            {
                galrarix.WebApp.QueryBuilder.DisplayOutputUnionItem ul = qb.display.output.unions.items[i];
                if (ul.sortIndex == -77)
                {
                    if (ul.code.Equals("_parent") == false)
                    {
                        qb.display.output.unions.items.RemoveAt(i);
                        continue;
                    }
                }
                ul.code = galrarix.Library.Strings.CodeGroomForInvalidChars(ul.code).Trim();

                if (ul.code.Length == 0)
                {
                    ul.code = "U" + (i + 1).ToString("000");
                }

            }
            // Rows are sorted by their own comparison before the query items are created, so the
            // union's order follows it.
            qb.display.output.unions.items.Sort();

            if (qb.display.output.unions.items.Count <= 1)
            {
                qb.query.union = null;
            }    else
            {
                qb.query.union = new galrarix.Query.Command.Union();

                foreach (galrarix.WebApp.QueryBuilder.DisplayOutputUnionItem ul in qb.display.output.unions.items)
                {
                    galrarix.Query.Command.UnionItem uli = new Command.UnionItem(ul.queryItem, ul.code, ul.description);
                    // The parent row is always enabled and carries the grand-total caption, plus
                    // "[_SuppressGrandTotal]" when the grand total is off. Other rows keep their
                    // enabled flag. Each row then gets one total-mode tag, matching the restore
                    // logic in TransferQueryToDisplay.
                    if (uli.IsParent())
                    {
                        if (ul.showGrandTotal == false)
                        {
                            uli.totalMode = uli.totalMode + "[_SuppressGrandTotal]";
                        }
                        uli.SetCaption2(ul.grandTotalCaption);
                        uli.enabled = true;
                    }
                    else
                    {
                        uli.enabled = ul.enabled;
                    }
                    uli.SetCaption( ul.totalCaption);

                    switch (ul.totalMode)
                    {
                        case galrarix.WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.HideTotalExclude:
                            uli.totalMode = uli.totalMode + "[_HideTotalExclude]";
                            break;
                        case galrarix.WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.HideTotalInclude:
                            uli.totalMode = uli.totalMode + "[_HideTotalInclude]";
                            break;
                        case galrarix.WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.ShowTotalInclude:
                            uli.totalMode = uli.totalMode + "[_ShowTotalInclude]";
                            break;
                        case galrarix.WebApp.QueryBuilder.DisplayOutputUnionItem.TotalMode.ShowTotalExclude:
                            uli.totalMode = uli.totalMode + "[_ShowTotalExclude]";
                            break;
                    }
                    qb.query.union.items.Add(uli);
                }

            }
            TransferQueryToDisplay(core, userSessionID, qb, ValidLevel.All);

            return true;
        }
        /// <summary>
        /// Opens a union member, picked by move.displayIndex, for editing in a new builder. A
        /// member without a query gets a copy of the first enabled, non-parent member with
        /// sortIndex above 0 and a query. Failing that, it gets a copy of the parent query with
        /// empty union and drill. The child is validated, given the parent's filter references,
        /// rendered, cached, and returned with a webhook URL.
        /// </summary>
        public static bool UnionSubQueryEdit(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb,
                                    out galrarix.WebApp.QueryBuilder.Main qbSubQuery)
        {
            qbSubQuery = qb.Clone(true);
            qbSubQuery.Clear();
            galrarix.WebApp.QueryBuilder.ActionMove am = qb.action.move;
            int idi = am.move.displayIndex;
            if (qb.display.output.unions == null)
            {
                qb.display.output.unions = new WebApp.QueryBuilder.DisplayOutputUnions();
            }

            WebApp.QueryBuilder.DisplayOutputUnionItem ul = qb.display.output.unions.items[idi];

            int i = am.move.index;

            string langCode = qb.session.languageCode;
            ValidateQuery(core, userSessionID, qb, ValidLevel.All, true);

            qbSubQuery.mode.subQuery = new WebApp.QueryBuilder.SubQuery();
            qbSubQuery.mode.subQuery.parentQuery = qb.query;
            qbSubQuery.mode.isSubQuery = true;

            qbSubQuery.mode.subQuery.category = WebApp.QueryBuilder.SubQuery.Category.Union;
            qbSubQuery.mode.subQuery.parentId = qb.session.id; 

            if (ul.queryItem == null)
            {
                Command.Item q1 = null;
                if ((qb.display.output.unions.items.Count > 0))
                {
                    foreach (WebApp.QueryBuilder.DisplayOutputUnionItem ulq in qb.display.output.unions.items)
                    {
                        if ((ulq.code.Equals("_parent") == false) &&
                            (ulq.enabled) && 
                            (ulq.sortIndex > 0) &&
                            (ulq.queryItem != null))
                        {
                            q1 = ulq.queryItem.Clone();
                            break;
                        }
                    }

                }

                if (q1 == null)
                {
                    q1 = qb.query.Clone(true);
                    q1.union = new Command.Union();
                    q1.drill = new Command.Drill();

                    for (int ii = q1.filter.items.Count - 1; ii >= 0; ii--)
                    {
                        Command.FilterItem fi = q1.filter.items[ii];
                        if (fi.codePath.Contains("/") == false)
                        {
                            foreach (Command.FilterValue fiv in fi.items)
                            {
                                // Superfield values become references, e.g. filter "Region" gives
                                // "{@Region}". These are the tokens FilterDisplayNameChangeAdjust
                                // rewrites on a rename.
                                fiv.value = "{@" + fi.name + "}";
                            }
                        }
                    }
                }
                // The seed is stored on the display row, so a later UnionChange saves it into the
                // union.
                ul.queryItem = q1;
            }

            qbSubQuery.query = ul.queryItem.Clone();
            ValidateQuery(core, userSessionID, qbSubQuery, ValidLevel.All, true);
            qbSubQuery.mode.subQuery.refList = new WebApp.QueryBuilder.DisplayFilterRefList();
            WebApp.QueryBuilder.DisplayFilterRefList rList = qbSubQuery.mode.subQuery.refList;
            // Reference list for the child: every named parent filter row except the mode, product
            // and table rows, with a second "<name>2" entry for ranges.
            // TransferQueryToDisplayFilter copies these entries into each child filter's list.
            foreach (WebApp.QueryBuilder.DisplayFilterItem fi in qb.display.filter.items)
            {
                if (fi.name.Length == 0)
                {
                    continue;
                }

                if (fi.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Mode ||
                    fi.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Product ||
                    fi.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Table)
                {
                    continue;
                }

                rList.items.Add(new WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Filter,
                                fi.name, fi.caption, fi.filterIndex, ""));
                if (fi.attr.isRange)
                {
                    rList.items.Add(new WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Filter,
                                fi.name + "2", fi.caption, fi.filterIndex, ""));
                }
            }
            TransferQueryToDisplay(core, userSessionID, qbSubQuery, ValidLevel.All);
            // The child is cached after rendering, and the response tells the client to open it
            // through the query-builder app URL.
            CacheAdd(userSessionID, qbSubQuery);
            qbSubQuery.response.category = WebApp.QueryBuilder.Response.Category.WebHook;
            qbSubQuery.response.url = "SystemApp?appid=qb&query=" + qbSubQuery.QueryUrlPartGet();

            return true;
        }
        public static bool FilterSubQueryEdit(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb,
                                     out galrarix.WebApp.QueryBuilder.Main qbSubQuery)
        {
            qbSubQuery = qb.Clone(true);
            qbSubQuery.Clear();
            galrarix.WebApp.QueryBuilder.ActionMove am = qb.action.move;
            int idi = am.move.displayIndex;
            WebApp.QueryBuilder.DisplayFilterItem fiDisplay = qb.display.filter.items[idi];

            int i = am.move.index;
            galrarix.Query.Command.FilterItem fi = qb.query.filter.items[i];

            string langCode = qb.session.languageCode;
            ValidateQuery(core, userSessionID, qb, ValidLevel.All, true);


            qbSubQuery.mode.subQuery = new galrarix.WebApp.QueryBuilder.SubQuery();
            qbSubQuery.mode.subQuery.parentQuery = qb.query;
            qbSubQuery.mode.isSubQuery = true;

            qbSubQuery.mode.subQuery.category = galrarix.WebApp.QueryBuilder.SubQuery.Category.Filter;
            qbSubQuery.mode.subQuery.parentId = qb.session.id;

            if (fi.attributes.SubQueryActive() == false)
            {
                Command.Item subQueryItem = qb.query.Clone(true);
                subQueryItem.mode = galrarix.Query.QueryMode.Detail;
                subQueryItem.filter.distinct = true;
                subQueryItem.filter.topPercent = false;
                subQueryItem.filter.top = 0;
                subQueryItem.output.items.Clear();
                // A backwards loop, because non-mandatory filters are removed in place.
                for (int ii = subQueryItem.filter.items.Count - 1; ii >= 0; ii--)
                {
                    Command.FilterItem fiq = subQueryItem.filter.items[ii];
                    if (fiq.codePath.Contains("/") == false)
                    {
                        foreach (Command.FilterValue fiv in fiq.items)
                        {
                            fiv.value = "{@" + fiq.name + "}";
                        }
                    } else
                    {
                        foreach (Command.FilterValue fiv in fiq.items)
                        {
                            if (fiq.items.IndexOf(fiv) == 0)
                            {
                                fiv.value = "<ALL>";
                            } else
                            {
                                fiv.value = "";
                            }

                        }
                        switch (Filter.GetMandatoryEnum(fiq))
                        {
                            case galrarix.Schema.Field.FilterMandatory.Always:
                                fiq.attributes.bracketOpen = 0;
                                fiq.attributes.bracketClose = 0;
                                fiq.attributes.subQuery = null;
                                break;
                            default:
                                subQueryItem.filter.items.RemoveAt(ii);
                                break;
                        }

                    }
                }
                fi.attributes.subQuery = new galrarix.Query.Command.FilterSubQuery();

                fi.attributes.subQuery.queryItem = subQueryItem;
            }

            qbSubQuery.query = fi.attributes.subQuery.queryItem.Clone();
            ValidateQuery(core, userSessionID, qbSubQuery, ValidLevel.All, true);
            qbSubQuery.mode.subQuery.refList = new WebApp.QueryBuilder.DisplayFilterRefList();
            WebApp.QueryBuilder.DisplayFilterRefList rList = qbSubQuery.mode.subQuery.refList;
            foreach (WebApp.QueryBuilder.DisplayFilterItem fi1 in qb.display.filter.items)
            {
                if (fi1.name.Length == 0)
                {
                    continue;
                }

                if (fi1.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Mode ||
                    fi1.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Product ||
                    fi1.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Table)
                {
                    continue;
                }

                rList.items.Add(new WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Filter,
                                fi1.name, fi1.caption, fi1.filterIndex, ""));
                if (fi1.attr.isRange)
                {
                    rList.items.Add(new WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Filter,
                                fi1.name + "2", fi1.caption, fi1.filterIndex, ""));
                }
            }
            TransferQueryToDisplay(core, userSessionID, qbSubQuery, ValidLevel.All);
            CacheAdd(userSessionID, qbSubQuery);
            qbSubQuery.response.category = WebApp.QueryBuilder.Response.Category.WebHook;
            qbSubQuery.response.url = "SystemApp?appid=qb&query=" + qbSubQuery.QueryUrlPartGet();

            return true;
        }
        /// <summary>
        /// Opens the sub-query of an output for editing. The function is first copied from the
        /// display row onto the query output; if it is not SubQuery, an error is set on the child's
        /// response and false is returned. The child's reference list holds the parent's named
        /// filters and also every named output, as Output entries.
        /// </summary>
        public static bool OutputSubQueryEdit(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb,
                                     out galrarix.WebApp.QueryBuilder.Main qbSubQuery)
        {
            qbSubQuery = qb.Clone(true);
            qbSubQuery.Clear();
            galrarix.WebApp.QueryBuilder.ActionMove am = qb.action.move;
            int idi = am.move.displayIndex;
            WebApp.QueryBuilder.DisplayOutputItem oiDisplay = qb.display.output.items[idi];


            int i = am.move.index;
            galrarix.Query.Command.OutputItem oi = qb.query.output.items[i];

            string langCode = qb.session.languageCode;
            oi.function = oiDisplay.attr.outputFunc;

            if (oi.function != OutputFunction.SubQuery)
            {
                qbSubQuery.response.category = WebApp.QueryBuilder.Response.Category.Error;
                qbSubQuery.response.message = "Invalid not sub query output";
                return false;
            }
            ValidateQuery(core, userSessionID, qb, ValidLevel.All, true);


            qbSubQuery.mode.subQuery = new galrarix.WebApp.QueryBuilder.SubQuery();
            qbSubQuery.mode.subQuery.parentQuery = qb.query;
            qbSubQuery.mode.isSubQuery = true;

            qbSubQuery.mode.subQuery.category = galrarix.WebApp.QueryBuilder.SubQuery.Category.Output;
            qbSubQuery.mode.subQuery.parentId = qb.session.id;


            qbSubQuery.query = oi.attributes.subQuery.queryItem.Clone();

            ValidateQuery(core, userSessionID, qbSubQuery, ValidLevel.All, true);
            qbSubQuery.mode.subQuery.refList = new WebApp.QueryBuilder.DisplayFilterRefList();
            WebApp.QueryBuilder.DisplayFilterRefList rList = qbSubQuery.mode.subQuery.refList;
            foreach (WebApp.QueryBuilder.DisplayFilterItem fi1 in qb.display.filter.items)
            {
                if (fi1.name.Length == 0)
                {
                    continue;
                }

                if (fi1.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Mode ||
                    fi1.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Product ||
                    fi1.category == WebApp.QueryBuilder.DisplayFilterItem.Category.Table)
                {
                    continue;
                }

                rList.items.Add(new WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Filter,
                                fi1.name, fi1.caption, fi1.filterIndex, ""));
                if (fi1.attr.isRange)
                {
                    rList.items.Add(new WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Filter,
                                fi1.name + "2", fi1.caption, fi1.filterIndex, ""));
                }
            }
            foreach (WebApp.QueryBuilder.DisplayOutputItem oRef1 in qb.display.output.items)
            {
                if (oRef1.name.Length > 0)
                {
                    rList.items.Add(new WebApp.QueryBuilder.DisplayFilterRefItem(
                                WebApp.QueryBuilder.DisplayFilterRefItem.Category.Output,
                                oRef1.name,
                                oRef1.caption, oRef1.outputIndex, ""));
                }
            }
            TransferQueryToDisplay(core, userSessionID, qbSubQuery, ValidLevel.All);
            CacheAdd(userSessionID, qbSubQuery);
            qbSubQuery.response.category = WebApp.QueryBuilder.Response.Category.WebHook;
            qbSubQuery.response.url = "SystemApp?appid=qb&query=" + qbSubQuery.QueryUrlPartGet();
            return true;
        }
        /// <summary>
        /// Saves edits of one output row back to the query. AddExpression and AddSubQuery first
        /// insert a new row and query item at the display index, or append them. The display row at
        /// move.displayIndex is then copied into the query item at move.index; an out-of-range
        /// index uses a new detached object. Sorting, grouping and filter links are rebuilt for all
        /// outputs, then the display.
        /// </summary>
        public static bool OutputChange(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            galrarix.WebApp.QueryBuilder.ActionMove am = qb.action.move;
            int dIndex = am.move.displayIndex;
            string langCode = qb.session.languageCode;

            int actOnInd = am.move.index;


            if (am.move.category.Equals("AddExpression"))
            {
                WebApp.QueryBuilder.DisplayOutputItem doi = new WebApp.QueryBuilder.DisplayOutputItem();
                System.Random random = new System.Random();
                // The name is "E" plus at most the first four digits of a random number: Next() =
                // 1234567 gives "E1234".
                doi.name = "E" + galrarix.Library.Strings.MidZ(random.Next().ToString(), 0, 4);

                doi.attr.outputFunc = galrarix.Query.Command.OutputFunction.Expression;
                doi.attr.descriptionCustom = true;
                doi.attr.description = core.localization.GetTextLang("ItemNew", langCode) + " - " +
                                        core.localization.GetTextLang("QueryExpression", langCode);
                doi.caption = doi.attr.description;
                doi.attr.dataType = galrarix.Schema.Field.CalDataType.String;

                galrarix.Query.Command.OutputItem oiNew = new galrarix.Query.Command.OutputItem("", Command.OutputFunction.Expression);
                oiNew.expression = new galrarix.Query.Command.Expression();
                oiNew.dataType = galrarix.Schema.Field.CalDataType.String;
                oiNew.expression.buffer = "";
                oiNew.name = doi.name;
                oiNew.attributes.caption = doi.attr.description;
                // The display and query lists get the new item at the same index. When it is
                // appended, dIndex moves to the new row so the copy-back below reads it.
                if (dIndex < 0)
                {
                    qb.display.output.items.Add(doi);
                    qb.query.output.items.Add(oiNew);
                    dIndex = qb.display.output.items.Count - 1;
                    doi.outputIndex = dIndex;
                }
                else
                {
                    qb.display.output.items.Insert(dIndex, doi);
                    qb.query.output.items.Insert(dIndex, oiNew);
                }

            }

            else if (am.move.category.Equals("AddSubQuery"))
            {
                ValidateQuery(core, userSessionID, qb, galrarix.Query.ValidLevel.All, true);

                WebApp.QueryBuilder.DisplayOutputItem doi = new WebApp.QueryBuilder.DisplayOutputItem();
                System.Random random = new System.Random();
                doi.name = "S" + galrarix.Library.Strings.MidZ(random.Next().ToString(), 0, 4);

                doi.attr.outputFunc = Command.OutputFunction.SubQuery;
                doi.attr.descriptionCustom = true;
                doi.attr.description = core.localization.GetTextLang("QuerySub", langCode);
                doi.caption = doi.attr.description;
                doi.attr.dataType = galrarix.Schema.Field.CalDataType.String;

                galrarix.Query.Command.OutputItem oiNew = new galrarix.Query.Command.OutputItem("", Command.OutputFunction.SubQuery);
                oiNew.attributes.subQuery = new Command.OutputSubQuery();
                // The seed is a clone of this query in Aggregation mode with no outputs, and
                // superfield values become "{@name}". Always-mandatory filters are kept with
                // brackets reset and bound to the first parent output with the same code path and
                // no function. Example: output "Date" on "/Orders/Date" gives values "{%Date}".
                // Other filters are removed.
                oiNew.attributes.subQuery.queryItem = qb.query.Clone(true);
                galrarix.Query.Command.Item q1 = oiNew.attributes.subQuery.queryItem;
                q1.mode = galrarix.Query.QueryMode.Aggregation;
                q1.output.Clear();
                for (int i1 = q1.filter.items.Count - 1; i1 >= 0; i1--)
                {
                    galrarix.Query.Command.FilterItem fi = q1.filter.items[i1];
                    if (fi.codePath.Contains("/") == false)
                    {
                        foreach (galrarix.Query.Command.FilterValue fiv in fi.items)
                        {
                            fiv.value = "{@" + fi.name + "}";
                        }
                    } else
                    {
                        switch (galrarix.Query.Library.Filter.GetMandatoryEnum(fi))
                        {
                            case galrarix.Schema.Field.FilterMandatory.Always:
                                fi.attributes.bracketOpen = 0;
                                fi.attributes.bracketClose = 0;
                                foreach (Command.OutputItem oiii in qb.query.output.items)
                                {
                                    if (oiii.codePath.Equals(fi.codePath) &&
                                        (oiii.function == OutputFunction.None))
                                    {
                                        foreach (galrarix.Query.Command.FilterValue fiv in fi.items)
                                        {
                                            fiv.value = "{%" + oiii.name + "}";
                                        }
                                        break;
                                    }
                                }
                                break;
                            default:
                                q1.filter.items.RemoveAt(i1);
                                break;
                        }
                    }
                }

                oiNew.dataType = galrarix.Schema.Field.CalDataType.String;
                oiNew.name = doi.name;
                oiNew.attributes.caption = doi.attr.description;
                if (dIndex < 0)
                {
                    qb.display.output.items.Add(doi);
                    qb.query.output.items.Add(oiNew);
                    dIndex = qb.display.output.items.Count - 1;
                    doi.outputIndex = dIndex;
                }
                else
                {
                    qb.display.output.items.Insert(dIndex, doi);
                    qb.query.output.items.Insert(dIndex, oiNew);
                }
            }

            galrarix.WebApp.QueryBuilder.DisplayOutputItem oi = new WebApp.QueryBuilder.DisplayOutputItem();
            if ((dIndex >= 0) && (dIndex < qb.display.output.items.Count))
            {
                oi = qb.display.output.items[dIndex];
            }
            galrarix.Query.Command.OutputItem oiq = new galrarix.Query.Command.OutputItem();
            if ((actOnInd >= 0) && (actOnInd < qb.query.output.items.Count))
            {
                oiq = qb.query.output.items[actOnInd];
            }

            oiq.function = oi.attr.outputFunc;

            // The cleaned name is always stored. When it differs from a non-empty old name,
            // references to the old name are rewritten across the query.
            string newName = Strings.CodeGroomForInvalidChars(oi.name);
            string oldName = oiq.name;
            oiq.name = newName;
            if (!oldName.Equals(newName) && (oldName.Length > 0))
            {
                oiq.name = newName;
                OutputChangeName(qb, oiq, oldName);
            }

            // The caption is saved only for a custom description; otherwise it is cleared.
            if (oi.attr.descriptionCustom)
            {
                oiq.attributes.caption = oi.attr.description;
            }
            else
            {
                oiq.attributes.caption = "";
            }


            // Totals are kept only in Summary and Detail modes; other modes store None.
            if (
                (qb.query.mode == galrarix.Query.QueryMode.Summary) ||
                (qb.query.mode == galrarix.Query.QueryMode.Detail))
            {
                oiq.showTotal = oi.attr.showTotal;
            }
            else
            {
                oiq.showTotal = Schema.Field.OutputShowTotal.None;
            }
            oiq.attributes.nulls = oi.attr.showNulls;




            // Scale is reset and then set only for number outputs: None 0, ReverseSign -1,
            // Absolute 1, Scale the entered factor (e.g. 1000). Number and date outputs also save
            // the date option as their calc function.
            oiq.attributes.scale = 0;
            if (oi.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
            {
                switch (oi.attr.optionNum)
                {
                    case galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.NumberOptions.None:
                        oiq.attributes.scale = 0;
                        break;
                    case galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.NumberOptions.ReverseSign:
                        oiq.attributes.scale = -1;
                        break;
                    case galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.NumberOptions.Absolute:
                        oiq.attributes.scale = 1;
                        break;
                    case galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.NumberOptions.Scale:
                        oiq.attributes.scale = oi.attr.optionNumScale;
                        break;
                    default:
                        oiq.attributes.scale = 0;
                        break;
                }
                oiq.attributes.SetCalFunction(oi.attr.optionDate);

            }

            if (oi.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
            {
                oiq.attributes.SetCalFunction(oi.attr.optionDate);
            }
            // String outputs save SubString with start and length when the segment option is
            // chosen, and no calc function otherwise.
            if (oi.dataTypeBase == Schema.Field.CalDataTypeBase.String)
            {
                if (oi.attr.optionTxt == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.TextOption.Segment)
                {
                    oiq.attributes.SetCalFunction(galrarix.Query.Command.OutputCalcFunc.SubString,
                                                oi.attr.optionTxtSegStart,
                                                oi.attr.optionTxtSegLength);
                }
                else
                {
                    oiq.attributes.SetCalFunction(galrarix.Query.Command.OutputCalcFunc.None);
                }
            }

            // The data type is taken from the display only for expressions.
            if (oiq.function == Command.OutputFunction.Expression)
            {
                oiq.dataType = oi.attr.dataType;
            }
            // hidden is reset, then set for Hidden. Obscured is passed to SetFormat as the
            // modified flag.
            oiq.hidden = false;
            bool bModified = false;
            switch (oi.attr.visibility)
            {
                case galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.Visibility.Hidden:
                    oiq.hidden = true;
                    break;
                case galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.Visibility.Obscured:
                    bModified = true;
                    break;
                case galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.Visibility.Visible:
                    break;
                default:
                    break;
            }

            int sWidth = 0;
            string sAlignment = "";
            string sBc = "";
            string sFc = "";
            // Style values are saved only for a custom style. Alignment is saved as the lower-case
            // enum name (Center gives "center"), colours as enum names, and Default as "".
            if (oi.attr.styleCustom)
            {
                sWidth = oi.attr.styleWidth;
                if (oi.attr.styleAlignment != galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.StyleAlignment.Default)
                {
                    sAlignment = oi.attr.styleAlignment.ToString().ToLower();
                }
                if (oi.attr.styleBc != galrarix.Query.Publish.Color.Default)
                {
                    sBc = oi.attr.styleBc.ToString();
                }
                if (oi.attr.styleFc != galrarix.Query.Publish.Color.Default)
                {
                    sFc = oi.attr.styleFc.ToString();
                }

            }

            // A format object is ensured. An inactive number format is set to null for SetFormat,
            // then replaced with a new empty one so the display row still has one.
            if (oi.attr.format == null)
            {
                oi.attr.format = new galrarix.Query.Command.OutputFormat();
            }
            if (oi.attr.format.fNumber.active == false)
            {
                oi.attr.format.fNumber = null;
            }
            oiq.attributes.SetFormat(oi.attr.format, sWidth, sAlignment, bModified, sBc, sFc, "");
            if (oi.attr.format.fNumber == null)
            {
                oi.attr.format.fNumber = new Command.OutputFormatNumber();
            }
            // Sort order and grouping of all outputs are rebuilt from the display's sorting list.
            // Entries with sortIndex 0 are skipped, and the loop stops at the first entry whose
            // output index is past the end. Ascending gives +index and descending -index, so index
            // 2 descending gives sort -2.
            foreach (galrarix.Query.Command.OutputItem ci in qb.query.output.items)
            {
                ci.sort = 0;
                ci.attributes.group = "";
            }
            if ((qb.display.output.sorting != null) && (qb.display.output.sorting.items.Count > 0))
            {
                foreach (WebApp.QueryBuilder.DisplayOutputSortItem dosi in qb.display.output.sorting.items)
                {
                    if (dosi.sortIndex != 0)
                    {
                        if (dosi.outputIndex > qb.query.output.items.Count - 1)
                        {
                            break;
                        }
                        galrarix.Query.Command.OutputItem oi1 = qb.query.output.items[dosi.outputIndex];
                        oi1.sort = dosi.ascending ? dosi.sortIndex : -dosi.sortIndex;

                        switch (dosi.groupOptions)
                        {
                            case galrarix.WebApp.QueryBuilder.DisplayOutputSortItem.GroupOptions.Basic:
                                oi1.attributes.group = "[_On]";
                                break;
                            case galrarix.WebApp.QueryBuilder.DisplayOutputSortItem.GroupOptions.Collapse:
                                oi1.attributes.group = "[_On][_Coll]";
                                break;
                            case galrarix.WebApp.QueryBuilder.DisplayOutputSortItem.GroupOptions.Expand:
                                oi1.attributes.group = "[_On][_Expd]";
                                break;
                            case galrarix.WebApp.QueryBuilder.DisplayOutputSortItem.GroupOptions.None:
                            default:
                                oi1.attributes.group = "";
                                break;
                        }
                    }

                }
            }
            // Filter links are rebuilt by position from oi.attr.filtered and the filtered-name
            // list: Dynamic gives "(name)", Filtered gives name, joined by commas. Example:
            // [Dynamic, None, Filtered] over [Region, Year, Month] gives "(Region),Month". The
            // empty catch ends the loop if attr.filtered is longer than the list.
            oiq.attributes.filterLink = "";
            if ((qb.display.output.filtered != null) && (qb.display.output.filtered.items.Count > 0))
            {
                try
                {
                    for (int i2 = 0; i2 < oi.attr.filtered.Count; i2++)
                    {
                        galrarix.WebApp.QueryBuilder.DisplayOutputFilteredItem.Category cat = oi.attr.filtered[i2];
                        if (cat != WebApp.QueryBuilder.DisplayOutputFilteredItem.Category.None)
                        {
                            string fLink = qb.display.output.filtered.items[i2].name;
                            if (cat == WebApp.QueryBuilder.DisplayOutputFilteredItem.Category.Dynamic)
                            {
                                if (oiq.attributes.filterLink.Length > 0)
                                {
                                    oiq.attributes.filterLink = oiq.attributes.filterLink + ",";
                                }

                                oiq.attributes.filterLink = oiq.attributes.filterLink + "(" + fLink + ")";
                            }
                            else
                            {
                                if (cat == WebApp.QueryBuilder.DisplayOutputFilteredItem.Category.Filtered)
                                {
                                    if (oiq.attributes.filterLink.Length > 0)
                                    {
                                        oiq.attributes.filterLink = oiq.attributes.filterLink + ",";
                                    }
                                    oiq.attributes.filterLink = oiq.attributes.filterLink + fLink;

                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            #region FILTER MAPPING SAVE
            // Filter mapping is saved as text. The driver is "UniqueCode", "Group" or "Category";
            // the return value is "UniqueCodeBrackets", "UniqueCode", "Desc", "Group", "Code" or
            // "Category". The mapping list is stored with whitespace groomed.
            if (oi.attr.filterMapOp == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapOp.FilterMapping)
            {
                string tType = "UniqueCode";
                if (oi.attr.filterMapDriver == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapDriver.Group)
                {
                    tType = "Group";
                } else if (oi.attr.filterMapDriver == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapDriver.Category)
                {
                    tType = "Category";
                } else if (oi.attr.filterMapDriver == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapDriver.UniqueCode)
                {
                    tType = "UniqueCode";
                }

                string tOut = "UniqueCodeBrackets";
                if (oi.attr.filterMapReturnVal == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.UniqueCodeMapRaw)
                {
                    tOut = "UniqueCodeBrackets";
                } else if (oi.attr.filterMapReturnVal == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.UniqueCode)
                {
                    tOut = "UniqueCode";
                } else if (oi.attr.filterMapReturnVal == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.Description)
                {
                    tOut = "Desc";
                } else if (oi.attr.filterMapReturnVal == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.Group)
                {
                    tOut = "Group";
                } else if (oi.attr.filterMapReturnVal == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.Code)
                {
                    tOut = "Code";
                } else if (oi.attr.filterMapReturnVal == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapReturnVal.Category)
                {
                    tOut = "Category";
                }

                oiq.attributes.FilterMappingSet("FM",
                                                tType, 
                                                tOut, 
                                                Strings.GroomWhiteSpace(oi.attr.filterMapList));
            } else if (oi.attr.filterMapOp == galrarix.WebApp.QueryBuilder.DisplayOutputItemAttr.FilterMapOp.CustomList)
            {
                // A custom list is saved only when it is not blank after whitespace grooming.
                if (Strings.GroomWhiteSpace(oi.attr.filterMapList) != null && Strings.GroomWhiteSpace(oi.attr.filterMapList).Trim().Length > 0)
                {
                    oiq.attributes.FilterMappingSet("CM",
                                                    "",
                                                    "",
                                                    Strings.GroomWhiteSpace(oi.attr.filterMapList));
                }
            }
            #endregion

            TransferQueryToDisplay(core, userSessionID, qb, ValidLevel.All);

            return true;
        }

        /// <summary>
        /// Rewrites references to a renamed output. In expression outputs, "{%old}" and
        /// "{%Previous:old}" get the new name. When the renamed output is a sub-query, the member
        /// forms "{%old." and "{%Previous:old." are rewritten too; example: "Sales" to "Rev" turns
        /// "{%Sales.Total}" into "{%Rev.Total}". Sub-query output filter values, and drill titles,
        /// links and filter values, get only "{%old}".
        /// </summary>
        public static void OutputChangeName(galrarix.WebApp.QueryBuilder.Main qb, galrarix.Query.Command.OutputItem outputItem, string oldNameOrDesc)
        {
            string new1 = "{%" + outputItem.name + "}";
            string new2 = "{%Previous:" + outputItem.name + "}";

            string old1 = "{%" + oldNameOrDesc + "}";
            string old2 = "{%Previous:" + oldNameOrDesc + "}";

            string new11 = "{%" + outputItem.name + ".";
            string new22 = "{%Previous:" + outputItem.name + ".";

            string old11 = "{%" + oldNameOrDesc + ".";
            string old22 = "{%Previous:" + oldNameOrDesc + ".";

            #region OUT
            // Each region has its own empty catch, so an error stops only that region's rewriting.
            try
            {
                for (int i = 0; i < qb.query.output.items.Count; i++)
                {
                    galrarix.Query.Command.OutputItem oi = qb.query.output.items[i];
                    if (oi == null) continue;
                    if (oi.function == Command.OutputFunction.Expression)
                    {
                        if (oi.expression.buffer.Contains(old1) || oi.expression.buffer.Contains(old2))
                        {
                            oi.expression.buffer = oi.expression.buffer.Replace(old1, new1);
                            oi.expression.buffer = oi.expression.buffer.Replace(old2, new2);

                        }
                        if (outputItem.function == Command.OutputFunction.SubQuery &&
                            (oi.expression.buffer.Contains(old11) || oi.expression.buffer.Contains(old22)))
                        {
                            oi.expression.buffer = oi.expression.buffer.Replace(old11, new11);
                            oi.expression.buffer = oi.expression.buffer.Replace(old22, new22);

                        }


                    }
                    else
                    {
                        if (oi.function == Command.OutputFunction.SubQuery)
                        {
                            if (oi.attributes.subQuery.queryItem != null)
                            {
                                for (int ii = 0; ii < oi.attributes.subQuery.queryItem.filter.items.Count; ii++)
                                {
                                    galrarix.Query.Command.FilterItem fi = oi.attributes.subQuery.queryItem.filter.items[ii];
                                    for (int ii2 = 0; ii2 < fi.items.Count; ii2++)
                                    {
                                        if (fi.items[ii2].value != null && fi.items[ii2].value.Length > 0)
                                        {
                                            if (fi.items[ii2].value.Contains(old1))
                                            {
                                                fi.items[ii2].value = fi.items[ii2].value.Replace(old1, new1);
                                            }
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
            #endregion


            #region DRILL
            try
            {
                if (qb.query.drill != null && qb.query.drill.items.Count > 0)
                {
                    for (int i = 0; i < qb.query.drill.items.Count; i++)
                    {
                        galrarix.Query.Command.DrillItem di = qb.query.drill.items[i];
                        if (di.queryItem != null)
                        {
                            if (di.title.Contains(old1))
                            {
                                di.title = di.title.Replace(old1, new1);
                            }
                            if (di.titleReport.Contains(old1))
                            {
                                di.titleReport = di.titleReport.Replace(old1, new1);
                            }
                            if (di.linkUrlParams.Contains(old1))
                            {
                                di.linkUrlParams = di.linkUrlParams.Replace(old1, new1);
                            }
                            if (di.linkUrlBase.Contains(old1))
                            {
                                di.linkUrlBase = di.linkUrlBase.Replace(old1, new1);
                            }
                            for (int ii = 0; ii < di.queryItem.filter.items.Count; ii++)
                            {
                                galrarix.Query.Command.FilterItem fi = di.queryItem.filter.items[ii];
                                for (int ii2 = 0; ii2 < fi.items.Count; ii2++)
                                {
                                    if (fi.items[ii2].value != null && fi.items[ii2].value.Length > 0)
                                    {
                                        if (fi.items[ii2].value.Contains(old1))
                                        {
                                            fi.items[ii2].value = fi.items[ii2].value.Replace(old1, new1);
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
            #endregion
        }

        /// <summary>
        /// Applies an edit of one filter row, chosen by move.category: query mode, product, table
        /// or table options, normal or mandatory filter values, or superfield value. Most branches
        /// end in a rebuild at vLev; Product returns after its own rebuild.
        /// </summary>
        public static bool FilterChange(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            galrarix.WebApp.QueryBuilder.ActionMove am = qb.action.move;
            int dIndex = am.move.displayIndex;
            galrarix.WebApp.QueryBuilder.DisplayFilterItem fi = qb.display.filter.items[dIndex];
            string langCode = qb.session.languageCode;
            galrarix.Query.ValidLevel vLev = ValidLevel.All;




            // Mode change. Moving from Summary or Aggregation to Detail, Reference, Lookup, Task
            // or Writeback sets revalidate. Entering Summary from anything but Summary or
            // Aggregation sets reoutput, as does entering Aggregation from any other mode.
            if (am.move.category.Equals("Mode", StringComparison.OrdinalIgnoreCase))
            {
                vLev = galrarix.Query.ValidLevel.All;
                bool revalidate = false;
                bool reoutput = false;
                if (am.move.source.Equals(galrarix.Query.QueryMode.Summary.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    reoutput = !(qb.query.mode == galrarix.Query.QueryMode.Aggregation || qb.query.mode == galrarix.Query.QueryMode.Summary);
                    qb.query.mode = galrarix.Query.QueryMode.Summary;
                }
                else if (am.move.source.Equals(galrarix.Query.QueryMode.Aggregation.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    reoutput = qb.query.mode != galrarix.Query.QueryMode.Aggregation;
                    qb.query.mode = galrarix.Query.QueryMode.Aggregation;
                }
                else if (am.move.source.Equals(galrarix.Query.QueryMode.Detail.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    revalidate = qb.query.mode == galrarix.Query.QueryMode.Aggregation || qb.query.mode == galrarix.Query.QueryMode.Summary;
                    qb.query.mode = galrarix.Query.QueryMode.Detail;
                }
                else if (am.move.source.Equals(galrarix.Query.QueryMode.Reference.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    revalidate = qb.query.mode == galrarix.Query.QueryMode.Aggregation || qb.query.mode == galrarix.Query.QueryMode.Summary;
                    qb.query.mode = galrarix.Query.QueryMode.Reference;
                }
                else if (am.move.source.Equals(galrarix.Query.QueryMode.Lookup.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    revalidate = qb.query.mode == galrarix.Query.QueryMode.Aggregation || qb.query.mode == galrarix.Query.QueryMode.Summary;
                    qb.query.mode = galrarix.Query.QueryMode.Lookup;
                }
                else if (am.move.source.Equals(galrarix.Query.QueryMode.Task.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    revalidate = qb.query.mode == galrarix.Query.QueryMode.Aggregation || qb.query.mode == galrarix.Query.QueryMode.Summary;
                    qb.query.mode = galrarix.Query.QueryMode.Task;
                }
                else if (am.move.source.Equals(galrarix.Query.QueryMode.Writeback.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    revalidate = qb.query.mode == galrarix.Query.QueryMode.Aggregation || qb.query.mode == galrarix.Query.QueryMode.Summary;
                    qb.query.mode = galrarix.Query.QueryMode.Writeback;
                }
                // revalidate sets every output function strictly between None and Expression to
                // None.
                if (revalidate)
                {
                    foreach (Command.OutputItem oi in qb.query.output.items)
                    {
                        if ((oi.function > galrarix.Query.Command.OutputFunction.None) &&
                            (oi.function < galrarix.Query.Command.OutputFunction.Expression))
                        {
                            oi.function = galrarix.Query.Command.OutputFunction.None;
                        }
                    }
                }
                // reoutput gives the mode's default function to outputs whose function is None, or
                // beyond Expression and not SubQuery. An exception there leaves the function at
                // None.
                if (reoutput)
                {
                    ValidateQuery(core, userSessionID, qb, galrarix.Query.ValidLevel.All, true);
                    foreach (Command.OutputItem oi in qb.query.output.items)
                    {
                        if (((oi.function > galrarix.Query.Command.OutputFunction.None) &&
                             (oi.function <= galrarix.Query.Command.OutputFunction.Expression)) ||
                            (oi.function == galrarix.Query.Command.OutputFunction.SubQuery))
                        {
                            continue;
                        }
                        try
                        {
                            oi.function = Output.GetFunctionDefault(oi, qb.query.mode);
                        }
                        catch
                        {
                            oi.function = Command.OutputFunction.None;
                        }
                    }
                }
                // This rebuilds at Table level. vLev is still All, so the rebuild at the end runs
                // again at All.
                TransferQueryToDisplay(core, userSessionID, qb, galrarix.Query.ValidLevel.Table);
            }
            else if (am.move.category.Equals("Product", StringComparison.OrdinalIgnoreCase))
            {
                // A product change resets the query: no table, filters, outputs, union, drill or
                // annotation.
                qb.query.productCode = fi.value1;
                qb.query.tableCode = "";
                qb.query.filter.Clear();
                qb.query.output.Clear();
                qb.query.union = new galrarix.Query.Command.Union();
                qb.query.drill = new Command.Drill();
                qb.query.annotate = "";
                TransferQueryToDisplay(core, userSessionID, qb, galrarix.Query.ValidLevel.Table);
                return true;
            }
            else if (am.move.category.Equals("Table", StringComparison.OrdinalIgnoreCase))
            {
                // "Options" saves the table row's options. A table change instead clears filters,
                // outputs, union and annotation, keeps the drill, and rebuilds at Table level.
                if (am.move.source.Equals("Options"))
                {
                    FilterDisplayOptionsTransfer(core, userSessionID, qb);
                }
                else
                {
                    vLev = galrarix.Query.ValidLevel.Table;
                    qb.query.tableCode = fi.value1;
                    qb.query.filter.Clear();
                    qb.query.output.Clear();
                    qb.query.union = new galrarix.Query.Command.Union();
                    qb.query.annotate = "";
                }
            }
            else if ((am.move.category.Equals("Normal", StringComparison.OrdinalIgnoreCase)) ||
                      (am.move.category.Equals("Mandatory", StringComparison.OrdinalIgnoreCase)))
            {
                // The row's values are saved with operator In: value1, plus value2 only for a
                // range. With source "Options", FilterDisplayTransfer then saves every attribute
                // and replaces these values with both values.
                ValidateQuery(core, userSessionID, qb, galrarix.Query.ValidLevel.Table, true);

                #region FILTER
                int actOnInd = am.move.index;
                galrarix.WebApp.QueryBuilder.DisplayFilterItem dispFilt = qb.display.filter.items[dIndex];
                galrarix.Query.Command.FilterItem fltItem = qb.query.filter.items[am.move.index];
                fltItem.items.Clear();

                fltItem.op = galrarix.Query.Command.FilterOperator.In;
                fltItem.items.Add(new galrarix.Query.Command.FilterValue((dispFilt.value1)));
                if (dispFilt.attr.isRange)
                {
                    fltItem.items.Add(new galrarix.Query.Command.FilterValue((dispFilt.value2)));
                }

                if (am.move.source.Equals("Options", StringComparison.OrdinalIgnoreCase))
                {
                    FilterDisplayTransfer(core, userSessionID, qb, actOnInd, am.move.displayIndex, langCode);
                }
                #endregion 
            }
            else if (am.move.category.Equals("SuperField", StringComparison.OrdinalIgnoreCase))
            {
                // Superfield: one value with IsLike, or with NotIsLike when the value starts "<<".
                int actOnInd = am.move.index;
                galrarix.Query.Command.FilterItem fltItem = qb.query.filter.items[am.move.index];
                fltItem.items.Clear();
                fltItem.op = Command.FilterOperator.IsLike;

                if (fi.value1.StartsWith("<<"))
                {
                    fltItem.op = Command.FilterOperator.NotIsLike;
                }

                fltItem.items.Add(new galrarix.Query.Command.FilterValue((fi.value1)));

                if (am.move.source.Equals("Options", StringComparison.OrdinalIgnoreCase))
                {
                    FilterDisplayTransfer(core, userSessionID, qb, actOnInd, am.move.displayIndex, langCode);
                }
            }


            TransferQueryToDisplay(core, userSessionID, qb, vLev);

            return true;
        }
        /// <summary>
        /// Copies table options from the display into the query. TopRows clamps negatives to 0.
        /// TopPercentage is kept only from 1 to 99, so 0 or 100 turns top off. The zero-row hint
        /// tag is added or removed, repeating-value clearing is stored as a column count (0 when
        /// off), and distinct is copied.
        /// </summary>
        public static void FilterDisplayOptionsTransfer(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            switch (qb.display.filter.options.topMode)
            {
                case WebApp.QueryBuilder.DisplayFilterOptions.TopMode.TopRows:
                    qb.query.filter.top = qb.display.filter.options.topRows;
                    if (qb.query.filter.top < 0)
                    {
                        qb.query.filter.top = 0;
                    }
                    qb.query.filter.topPercent = false;
                    break;
                case WebApp.QueryBuilder.DisplayFilterOptions.TopMode.TopPercentage:
                    qb.query.filter.top = qb.display.filter.options.topPercentage;
                    if ((qb.query.filter.top <= 0) || (qb.query.filter.top >= 100))
                    {
                        qb.query.filter.top = 0;
                        qb.query.filter.topPercent = false;
                    }
                    else
                    {
                        qb.query.filter.topPercent = true;
                    }
                    break;
                default:
                    qb.query.filter.top = 0;
                    qb.query.filter.topPercent = false;
                    break;
            }
            if (qb.query.options == null)
            {
                qb.query.options = new Command.Options();
            }
            if (qb.display.filter.options.suppressZeroRows)
            {
                if (qb.query.options.hints == null)
                {
                    qb.query.options.hints = "";
                }
                // Removing the tag and then appending it keeps exactly one "<SupZeroRows>" tag, at
                // the end.
                qb.query.options.hints = qb.query.options.hints.Replace("<SupZeroRows>", "") + "<SupZeroRows>";
            }
            else if (qb.query.options.hints != null)
            {
                qb.query.options.hints = qb.query.options.hints.Replace("<SupZeroRows>", "");
            }

            // SUPPRESS REPEATING VALUES 
            qb.query.options.clearRepeatingUpTo =
            qb.display.filter.options.suppressRepeatUpToColActive ?
            qb.display.filter.options.suppressRepeatUpToCol : 0;


            qb.query.filter.distinct = qb.display.filter.options.selectDistinct;
        }
        public static bool FilterDisplayNameChangeAdjust(Core core, 
                                                        System.Guid userSessionID, 
                                                        galrarix.WebApp.QueryBuilder.Main qb,
                                                        int filterIndex,
                                                        galrarix.Query.Command.FilterItem targetFi,
                                                        int displayIndex,
                                                        galrarix.WebApp.QueryBuilder.DisplayFilterItem disFi,
                                                        string langCode)
        {
            string oldName = targetFi.name;
            string newName = disFi.name;
            string oldRef = "{@" + oldName + "}";
            string oldRangeRef = "{@" + oldName + "2}";
            string newRef = "{@" + newName + "}";
            string newRangeRef = "{@" + newName + "2}";
            #region FILTER
            try
            {
                for (int fi = filterIndex + 1; fi < qb.query.filter.items.Count; fi++)
                {
                    galrarix.Query.Command.FilterItem fi1 = qb.query.filter.items[fi];
                    for (int i = 0; i < fi1.items.Count; i++)
                    {
                        if (fi1.items[i].value != null && fi1.items[i].value.Length > 0)
                        {
                            if (fi1.items[i].value.Contains(oldRef) || fi1.items[i].value.Contains(oldRangeRef))
                            {
                                fi1.items[i].value = fi1.items[i].value.Replace(oldRef, newRef).Replace(oldRangeRef, newRangeRef);
                                // unresolvedValue is cleared wherever a filter value here changes.
                                fi1.items[i].unresolvedValue = "";
                            }
                        }
                    }

                    if (fi1.attributes.SubQueryActive())
                    {
                        // The serialized sub-query is used as a quick text check before walking
                        // its filters.
                        string buff =  fi1.attributes.subQuery.queryItem.ToString();
                        if (buff.Contains(oldRef) || buff.Contains(oldRangeRef))
                        {
                            for (int qi = 0; qi < fi1.attributes.subQuery.queryItem.filter.items.Count; qi++)
                            {
                                galrarix.Query.Command.FilterItem fiQ = fi1.attributes.subQuery.queryItem.filter.items[qi];
                                for (int i = 0; i < fiQ.items.Count; i++)
                                {
                                    if (fiQ.items[i].value != null && fiQ.items[i].value.Length > 0)
                                    {
                                        if (fiQ.items[i].value.Contains(oldRef) || fiQ.items[i].value.Contains(oldRangeRef))
                                        {
                                            fiQ.items[i].value = fiQ.items[i].value.Replace(oldRef, newRef).Replace(oldRangeRef, newRangeRef);
                                            fiQ.items[i].unresolvedValue = "";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }
            #endregion 



            #region OUT
            try
            {
                for (int i =0 ; i < qb.query.output.items.Count; i++)
                {
                    galrarix.Query.Command.OutputItem oi = qb.query.output.items[i];
                    if (oi == null) continue;
                    if (oi.function == galrarix.Query.Command.OutputFunction.Expression)
                    {
                        if (oi.expression.buffer.Contains(oldRef ) || oi.expression.buffer.Contains(oldRangeRef))
                        {
                            oi.expression.buffer = oi.expression.buffer.Replace(oldRef, newRef);
                            oi.expression.buffer = oi.expression.buffer.Replace(oldRangeRef, newRangeRef);

                        }
                    } else
                    {
                        if (oi.function == galrarix.Query.Command.OutputFunction.SubQuery && oi.attributes.subQuery.queryItem != null)
                        {
                            for (int ii = 0; ii < oi.attributes.subQuery.queryItem.filter.items.Count; ii++)
                            {
                                galrarix.Query.Command.FilterItem fi = oi.attributes.subQuery.queryItem.filter.items[ii];
                                for (int ii2 = 0; ii2 < fi.items.Count; ii2++)
                                {
                                    if (fi.items[ii2].value != null && fi.items[ii2].value.Length > 0)
                                    {
                                        if (fi.items[ii2].value.Contains(oldRef) || fi.items[ii2].value.Contains(oldRangeRef))
                                        {
                                            fi.items[ii2].value = fi.items[ii2].value.Replace(oldRef, newRef).Replace(oldRangeRef, newRangeRef);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch
            { }
            #endregion 


            #region DRILL
            try
            {
                for (int i = 0; i < qb.query.drill.items.Count; i++)
                {
                    galrarix.Query.Command.DrillItem di = qb.query.drill.items[i];
                    if (di.queryItem != null)
                    {
                        // Drill titles and links get only the single-value form; drill filter
                        // values get both forms.
                        if (di.title.Contains(oldRef))
                        {
                            di.title = di.title.Replace(oldRef, newRef);
                        }
                        if (di.titleReport.Contains(oldRef))
                        {
                            di.titleReport = di.titleReport.Replace(oldRef, newRef);
                        }
                        if (di.linkUrlParams.Contains(oldRef))
                        {
                            di.linkUrlParams = di.linkUrlParams.Replace(oldRef, newRef);
                        }
                        if (di.linkUrlBase.Contains(oldRef))
                        {
                            di.linkUrlBase = di.linkUrlBase.Replace(oldRef, newRef);
                        }
                        for (int ii = 0; ii < di.queryItem.filter.items.Count; ii++)
                        {
                            galrarix.Query.Command.FilterItem fi = di.queryItem.filter.items[ii];
                            for (int ii2 = 0; ii2 < fi.items.Count; ii2++)
                            {
                                if (fi.items[ii2].value != null && fi.items[ii2].value.Length > 0)
                                {
                                    if (fi.items[ii2].value.Contains(oldRef))
                                    {
                                        fi.items[ii2].value = fi.items[ii2].value.Replace(oldRef, newRef);
                                    }
                                    if (fi.items[ii2].value.Contains(oldRangeRef))
                                    {
                                        fi.items[ii2].value = fi.items[ii2].value.Replace(oldRangeRef, newRangeRef);
                                    }

                                }
                            }
                        }
                    }

                }
            }
            catch
            { }
            #endregion
            #region UNIONS
            try
            {
                if (qb.query.union != null)
                {
                    if (qb.query.union.Active())
                    {
                        for (int ui = 0; ui < qb.query.union.items.Count; ui++)
                        {

                            Command.UnionItem u1 = qb.query.union.items[ui];
                            // Union members other than the parent have their filter values
                            // rewritten.
                            if (u1.IsParent() == false)
                            {
                                for (int fi = 0; fi < u1.queryItem.filter.items.Count; fi++)
                                {
                                    galrarix.Query.Command.FilterItem fiq = u1.queryItem.filter.items[fi];
                                    for (int i = 0; i < fiq.items.Count; i++)
                                    {
                                        if (fiq.items[i].value != null && fiq.items[i].value.Length > 0)
                                        {
                                            if (fiq.items[i].value.Contains(oldRef))
                                            {
                                                fiq.items[i].value = fiq.items[i].value.Replace(oldRef, newRef);
                                            }
                                            if (fiq.items[i].value.Contains(oldRangeRef))
                                            {
                                                fiq.items[i].value = fiq.items[i].value.Replace(oldRangeRef, newRangeRef);
                                            }
                                        }
                                    }


                                }
                            }
                        }
                    }
                }
            }
            catch
            { }
            #endregion

            return true;
        }
        /// <summary>
        /// Saves all attributes of a display filter row into query filter filterIndex, after saving
        /// the table options. Both values are stored, even for a single-value row. The name is
        /// cleaned and, when it changed, references are rewritten before the name is assigned.
        /// Options are rebuilt from scratch as a tag string in fixed order; e.g. locked, mandatory
        /// and width 20 give "[_Locked][_Mandatory][_Width:20]".
        /// </summary>
        public static bool FilterDisplayTransfer(Core core , 
                                                 System.Guid userSessionID, 
                                                 galrarix.WebApp.QueryBuilder.Main qb, 
                                                 int filterIndex, 
                                                 int displayIndex, string langCode)
        {
            FilterDisplayOptionsTransfer(core, userSessionID, qb);

            galrarix.WebApp.QueryBuilder.DisplayFilterItem dispFilt = qb.display.filter.items[displayIndex];
            galrarix.Query.Command.FilterItem fltItem = qb.query.filter.items[filterIndex];
            fltItem.items.Clear();
            fltItem.items.Add(new galrarix.Query.Command.FilterValue((dispFilt.value1)));
            fltItem.items.Add(new galrarix.Query.Command.FilterValue((dispFilt.value2)));
            dispFilt.name = galrarix.Library.Strings.CodeGroomForInvalidChars(dispFilt.name);
            if (!(fltItem.name.Equals(dispFilt.name)))
            {
                FilterDisplayNameChangeAdjust(core, userSessionID, qb, filterIndex,
                                                fltItem, displayIndex, dispFilt,langCode);
            }

            fltItem.name = dispFilt.name;
            fltItem.attributes.description = dispFilt.attr.description.TrimEnd();
            fltItem.CommentsSet(dispFilt.attr.comments.TrimEnd());

            // The operator is set from the display before the options and behaviour below.
            dispFilt.attr.OperatorConvertGet(qb.query.mode, fltItem);

            fltItem.attributes.options = ""; // reset

            if (dispFilt.attr.isPromptOnly)
            {
                fltItem.type = galrarix.Query.Command.FilterType.Prompt;
            }  
            if (dispFilt.attr.isLocked == true)
            {
                fltItem.attributes.options = fltItem.attributes.options + "[_Locked]";

            }
            switch (dispFilt.attr.subQueryMode)
            {
                case WebApp.QueryBuilder.DisplayFilterItemAttr.SubQueryMode.LookupOnly:
                    fltItem.attributes.options = fltItem.attributes.options + "[_SubQueryLookup]";
                    if (dispFilt.attr.subQueryUseFirstValue == true )
                    {
                        fltItem.attributes.options = fltItem.attributes.options + "[_SubQueryUseFirst]";
                    }
                    break;
                case WebApp.QueryBuilder.DisplayFilterItemAttr.SubQueryMode.LookupAndRestrict :
                    fltItem.attributes.options = fltItem.attributes.options + "[_SubQueryRestrict]";
                    if (dispFilt.attr.subQueryUseFirstValue == true )
                    {
                        fltItem.attributes.options = fltItem.attributes.options + "[_SubQueryUseFirst]";
                    }
                    break;
                case WebApp.QueryBuilder.DisplayFilterItemAttr.SubQueryMode.Restrict :
                    break;
            }


            if (dispFilt.attr.isMandatory)
            {
                fltItem.attributes.options = fltItem.attributes.options + "[_Mandatory]";
            }

            if (dispFilt.attr.isApplyToJoinOnly)
            {
                fltItem.attributes.options = fltItem.attributes.options + "[_SqlJoin]";
            }

            if (dispFilt.attr.isExFilterMapping)
            {
                fltItem.attributes.options = fltItem.attributes.options + "[_ExFilterMap]";
            }

            if (dispFilt.attr.isRemoveAll)
            {
                fltItem.attributes.options = fltItem.attributes.options + "[_RemoveAll]";
            }

            if (dispFilt.attr.isOutputSeries)
            {
                fltItem.attributes.options = fltItem.attributes.options + "[_Series:]";
            }

            if (galrarix.Library.Data.ValInt( dispFilt.attr.hasWidth ) > 0 )
            {
                fltItem.attributes.options = fltItem.attributes.options + "[_Width:" + galrarix.Library.Data.ValInt(dispFilt.attr.hasWidth).ToString().Trim() + "]";
            }





            fltItem.attributes.bracketClose = dispFilt.attr.bracketClose;
            fltItem.attributes.bracketOpen = dispFilt.attr.bracketOpen;
            fltItem.attributes.ignorCase = dispFilt.attr.ignorCase;
            fltItem.attributes.calc = dispFilt.attr.calc;
            fltItem.attributes.behaviour = dispFilt.attr.behaviour;
            // Behaviour: a hidden Single row becomes Hide with "[_HideSingle]", and any other
            // hidden row becomes Hide. TransferQueryToDisplayFilter reverses this mapping.
            if (fltItem.attributes.behaviour == galrarix.Query.Command.FilterBehaviour.Single)
            {
                if (dispFilt.attr.isHidden)
                {
                    fltItem.attributes.options = fltItem.attributes.options + "[_HideSingle]";
                    fltItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Hide;
                }
            } else
            {
                if (dispFilt.attr.isHidden)
                {
                    fltItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Hide;
                }
            }
            fltItem.attributes.logic = dispFilt.attr.logic;
            fltItem.attributes.having = dispFilt.attr.having;

            #region auto adjust operator based on values
            // The operator is adjusted after behaviour and values are set, as in
            // TransferQueryToDisplayFilter.
            galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(fltItem, qb.query.mode);
            #endregion

            // AutoComplete adds its tag. Otherwise the pick-list settings are written, with
            // drop-down on only for DropDownList mode.
            if (dispFilt.attr.selectMode == WebApp.QueryBuilder.DisplayFilterItemAttr.SelectMode.AutoComplete)
            {
                fltItem.attributes.options = fltItem.attributes.options + "[_AutoC]";
            }
            else
            {
                fltItem.PickListBufferSet(dispFilt.attr.selectMode == WebApp.QueryBuilder.DisplayFilterItemAttr.SelectMode.DropDownList,
                                    dispFilt.attr.isPickListCustomDesc,
                                    dispFilt.attr.isPickListShowDesc,
                                    dispFilt.attr.isPickListMultiSelect,
                                    dispFilt.attr.isPickListAllowAnyValues,
                                    dispFilt.attr.isPickListStatic,
                                    false);

            }

            // SubString with start and length both zero or below is turned off, while a partial
            // setting such as start 0, length 5 is kept. Other functions clear start and length.
            if (dispFilt.attr.funcOption == galrarix.Query.Command.FilterCalcFunc.SubString)
            {
                if ((dispFilt.attr.textSegmentStart <= 0) && (dispFilt.attr.textSegmentLength <= 0))
                {
                    dispFilt.attr.funcOption = galrarix.Query.Command.FilterCalcFunc.None;
                    dispFilt.attr.textSegmentStart = 0;
                    dispFilt.attr.textSegmentLength = 0;
                }
            } else
            {
                dispFilt.attr.textSegmentStart = 0;
                dispFilt.attr.textSegmentLength = 0;
            }

            fltItem.attributes.SetCalFunction(dispFilt.attr.funcOption, dispFilt.attr.textSegmentStart, dispFilt.attr.textSegmentLength);

            return true;

        }

        /// <summary>
        /// Rebuilds the display at level All from the current query.
        /// </summary>
        public static bool SelectChange(Core core, System.Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            galrarix.WebApp.QueryBuilder.ActionMove am = qb.action.move;

            string langCode = qb.session.languageCode;

            TransferQueryToDisplay(core, userSessionID, qb, galrarix.Query.ValidLevel.All);

            return true;
        }
        /// <summary>
        /// Stores the builder in the cache under "&lt;session id&gt;-Clipboard", then rebuilds the
        /// display.
        /// </summary>
        public static bool ClipboardQueryCopy(Core core, Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            CacheAdd(userSessionID, qb, "Clipboard");
            TransferQueryToDisplay(core, userSessionID, qb, galrarix.Query.ValidLevel.All);
            return true;
        }


        /// <summary>
        /// Takes the query from this session's clipboard entry. When there is none, nothing changes
        /// and no rebuild runs.
        /// </summary>
        public static bool ClipboardQueryPaste(Core core, Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            galrarix.WebApp.QueryBuilder.Main qb1 ;
            if (CacheGet(qb.session.id, out qb1, "Clipboard"))
            {
                qb.query = qb1.query;
                TransferQueryToDisplay(core, userSessionID, qb, galrarix.Query.ValidLevel.All);
            }

            return true;


        }

        /// <summary>
        /// Imports a serialized query passed in move.source. A read error sets an error response
        /// with the exception message and returns false. The query is replaced only when the result
        /// has a product code; the display is rebuilt either way.
        /// </summary>
        public static bool ImportQuery(Core core, Guid userSessionID, galrarix.WebApp.QueryBuilder.Main qb)
        {
            string x = qb.action.move.move.source;
            string langCode = qb.session.languageCode;
            galrarix.Query.Command.Item tQuery = new galrarix.Query.Command.Item();
            try
            {
                tQuery = tQuery.SerializeStringRead(x);
            }
            catch (Exception ex)
            {
                qb.response.category = galrarix.WebApp.QueryBuilder.Response.Category.Error;
                qb.response.title = core.localization.GetTextLang("QueryInvalid", langCode);
                qb.response.message = ex.Message;
                return false;
            }
            if (tQuery != null && tQuery.productCode.Length > 0)
            {
                qb.query = tQuery;
            }

            TransferQueryToDisplay(core, userSessionID, qb, galrarix.Query.ValidLevel.All);

            return true;
        }
        #endregion


    }
}
