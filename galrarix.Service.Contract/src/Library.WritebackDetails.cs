/*
 * Turns a REST query request into the query and grid metadata for editing a writeback table.
 * WriteBackTableDetailsGet resolves the table through EntryDetailsGet and guards the user group
 * table. It then takes one of two routes. It either builds a fresh detail query whose outputs,
 * filters, formats and sort positions come from the display list and schema, or pairs a saved
 * published query's visible outputs with the display list in order. Each column's
 * DataGridOutputDetails is serialized into its header. Lookup columns get a data source URL whose
 * lookupcode has the same form this method compares against qdt.lookupCode. Results and errors go
 * back through the RestQueryDetails passed in.
 */
using galrarix.Schema;
using System;
using System.Text;

namespace galrarix.Service.Contract
{
	using Field = galrarix.Schema.Field;
	using Table = galrarix.Schema.Table;
    //======
    // LIBRARY : <S.3141(wtb).fe(1).be>/Service.Contract/Library/Queries/Table/Get/WriteBackGetTable.cs
    //==========================================================================================
    public partial class Library
    {

        //##############################################################################
        //##############
        //##############   Get 
        //##############
        //##############################################################################

        public static Library.QueryDetailsStatus WriteBackTableDetailsGet(galrarix.Core core, RestQueryDetails qdt, bool sourceIsWriteBackTable)
        {

            // The message is cleared first so that every exit below, including the final catch,
            // leaves only a message set during this call. Callers read errorMessage together with
            // the returned status.
            qdt.errorMessage = "";

            // Everything below sits inside one try. Any exception not caught by the inner empty
            // catches ends in the generic invalid-buffer message and QueryDetailsStatus.Error.
            try
            {

                //----------------------------------------------------------
                //- We need to aquire the detailed info from the
                //-   throses of 'BufferValidateAndDetails' but we need to strip away the query wrapper
                //-   first
                //-----------------------------------------------------------------------

                galrarix.Query.Command.Item wbqit = null;

                // The clone is taken before the writeback route can replace the publish item. Only
                // the saved-query route uses wbqit: each lookup column clones it again and adds
                // its own filter, so lookup URLs never change the published query's filter list.
                // When there is no publish item or query item, wbqit stays null.
                if (qdt.publishItem != null && qdt.publishItem.queryItem != null)
                {
                    //------
                    //- Just grab a copy we will overite it
                    //----------
                    wbqit = qdt.publishItem.queryItem.Clone();
                }

                // A fresh entry request is built from the session list. Only security and post
                // data are carried across here, so EntryDetailsGet has to resolve product, table
                // and display list from those.
                RestEntryDetails editDetails = new RestEntryDetails(qdt.sessionList);
                editDetails.security = qdt.security;
                editDetails.postData = qdt.postData;

                // A non-empty sub query code marks an inner query. postCollectionOverride is
                // copied only in that case; with an empty sub code, any override on qdt is
                // ignored.
                if (qdt.queryCodeSub.Length > 0)
                {
                    editDetails.detailedMode = true;  //- An inner query so force certain extract  processing behaviours

                    if (qdt.postCollectionOverride != null)
                    {
                        editDetails.postCollectionOverride = qdt.postCollectionOverride;
                    }
                }

                //-----------------------------------------
                //- "postCollectionOverride"  comes from DyanmicLink writeback and will thake precedence over the qdt.postCollection which also comes from
                //-   the DynamicLink cache using the output of 'GetSheetModeFromRequest'  assuming that is there are post fields supplied.  See svr_QX_DYNAMIC_LINK_WriteBack_DEVELOPMENT
                //-----------------------------------
                //-  the source of 'postCollectionOverride' at the prsent is 'DYNAMIC_LINK_getSheetModeFromRequest'  which creates  'umi.rui.commandline' (usid) within it and processes a request for some tables
                //--  Also see rpt_QX_UTIL_SHEET_MODE_SINGLE_SESSION_CORE for the other normal insertion route in to  'umi.rui.commandline'
                //------

                var returnValue = EntryDetailsGet(core, editDetails, false, false, true);

                // Any status other than Ok goes straight back to the caller with the entry-level
                // message. Nothing below runs without a resolved table and display list.
                if (returnValue != QueryDetailsStatus.Ok)
                {
                    qdt.errorMessage = editDetails.errorMessage;
                    return returnValue;
                }

                //-----------------------------------------------------------
                //- BOOM: Check table selection is authorized
                //-----------------------------------------------------------

                if (editDetails.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) && editDetails.tableCode.Equals("UserGroupWb", StringComparison.OrdinalIgnoreCase))
                {
                    //--- Need to make sure invoking user is admin

                    if (!editDetails.security.userDetails.isAdmin)
                    {
                        // Only the System product's UserGroupWb table is guarded, and both codes
                        // are compared ignoring case. A non-admin gets Error before any query is
                        // built.
                        qdt.errorMessage = "To edit user accounts you will need to be an admin";
                        return QueryDetailsStatus.Error;
                    }

                }

                //-----------------------------------------------------------
                //- BOOM OK: Now we convert in to the writeback format
                //-----------------------------------------------------------

                if (sourceIsWriteBackTable)
                {
                    //--------------------------------------------------------------
                    //- The way this works is we jam all of the column details in to XML packets in EACH of the output columsn
                    //- associated with the query.  We also use use the intrinsic 'rowid' field that always comes with a SQL server table
                    //- to do the underlying updates
                    //-------------------------------------------------------------

                    qdt.publishItem = new galrarix.Query.Publish.Item();
                    // In the writeback-table route the caller's publish item is discarded and
                    // rebuilt from scratch. The clone in wbqit is the only copy of the old query
                    // item that is kept.
                    qdt.publishItem.queryItem = new galrarix.Query.Command.Item();

                    // The fixed code '_Writeback' and Detail mode give a row-level query over the
                    // table that EntryDetailsGet resolved. The title starts as the table code and
                    // is replaced by the display list description further down.
                    qdt.publishItem.code = "_Writeback";
                    qdt.publishItem.queryItem.mode = galrarix.Query.QueryMode.Detail;
                    qdt.publishItem.queryItem.productCode = editDetails.productCode;
                    qdt.publishItem.queryItem.tableCode = editDetails.tableCode;
                    qdt.publishItem.title = qdt.publishItem.queryItem.tableCode;

                    //-------------- BOOM << DEMENSION SELECT LIMITER  >> Nov 19 2016

                    if (editDetails.productItem != null && editDetails.tableItem == null)
                    {
                        //--------
                        //- We are applying a limiter

                        editDetails.productItem.table.FindCode(editDetails.tableCode, out editDetails.tableItem);

                    }

                    // If EntryDetailsGet returned a product but no table, the table item is looked
                    // up by code just above, so later schema lookups on editDetails.tableItem have
                    // a target. The super field filter applies only when the request carried a
                    // super field, the product is found by fuzzy code match and its super field is
                    // active. The condition short-circuits, so prodi is only read after a
                    // successful lookup.
                    galrarix.Schema.Product.Item prodi = null;
                    if (editDetails.superFieldPresent && core.product.FindCodeFuzzy(editDetails.productCode, out prodi) && prodi.superField.active)
                    {
                        //- Super filter is active
                        var tmpItm = new galrarix.Query.Command.FilterItem(prodi.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, editDetails.superFieldValue);
                        // The super filter is named after the super field code and flagged as a
                        // pick list. It is added to a filter list created just above, so when
                        // present it is the first filter on the query.
                        tmpItm.name = prodi.superField.item.code;
                        tmpItm.PickListBufferSet(true, "", true, false, false, true, false);

                        qdt.publishItem.queryItem.filter.Add(tmpItm);
                    }


                    //-------------- BOOM << DEMENSION SELECT LIMITER  >> Nov 19 2016

                    try
                    {
                        // URL filters are only scanned when the base URL contains 'flt' anywhere.
                        // Any exception in this block is swallowed, so filters already added stay
                        // and the remaining display items are skipped.
                        if (editDetails != null && editDetails.displayList != null && qdt.baseURL.Contains("flt"))
                        {
                            foreach (galrarix.Types.Writeback.DisplayItem dsi in editDetails.displayList.items)
                            {
                                // Only display items with a rooted code path take part. For
                                // '/Status' the URL key is 'fltStatus'. The lookup key is built
                                // the same way from the real field's path. When there is no real
                                // field it stays the sentinel '<!!!>', which cannot appear as a
                                // parameter name.
                                if (dsi.codePath.StartsWith("/"))
                                {
                                    string fltCode = "flt" + galrarix.Library.Strings.ReplaceFirst(dsi.codePath, "/", "");
                                    string fltLUCode = "<!!!>";

                                    if (dsi.realFieldItem != null)
                                    {
                                        fltLUCode = "flt" + galrarix.Library.Strings.ReplaceFirst(dsi.realFieldItem.codePath, "/", "");
                                    }


                                    // A column already filtered on either its display path or its
                                    // real path is skipped, so the super filter or an earlier item
                                    // never gets a second filter here.
                                    bool alreadyPresent = false;

                                    foreach (galrarix.Query.Command.FilterItem f in qdt.publishItem.queryItem.filter.items)
                                    {
                                        if (f.codePath.Equals(dsi.codePath))
                                        {
                                            alreadyPresent = true;
                                            break;
                                        }
                                        else
                                        {
                                            if (dsi.realFieldItem != null && f.codePath.Equals(dsi.realFieldItem.codePath))
                                            {
                                                alreadyPresent = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!alreadyPresent)
                                    {
                                        // The presence test uses editDetails.baseURL and needs the
                                        // '&' before the key. When both the display key and the
                                        // real-field key are present, the real-field key wins.
                                        if (editDetails.baseURL.Contains("&" + fltCode + "=") || editDetails.baseURL.Contains("&" + fltLUCode + "="))
                                        {
                                            bool luFilter = false;

                                            if (editDetails.baseURL.Contains("&" + fltLUCode + "="))
                                            {
                                                luFilter = true;
                                            }

                                            // '<!!!!>' is the fallback for the second value, so a
                                            // missing '_2' parameter can be told apart from an
                                            // empty one. With fltStatus=Open alone the result is
                                            // Status Equal Open. Adding fltStatus_2=Z gives Status
                                            // Between Open and Z. An empty first value or '<ALL>'
                                            // adds no filter in either case.
                                            string fltCode1 = UrlParamValueGet(fltCode, "");
                                            string fltCode2 = UrlParamValueGet(fltCode + "_2", "<!!!!>");

                                            if (luFilter)
                                            {
                                                // With a real-field key, both values are reread from
                                                // that key, and the filter below is placed on the
                                                // real field's path instead of the display path.
                                                fltCode1 = UrlParamValueGet(fltLUCode, "");
                                                fltCode2 = UrlParamValueGet(fltLUCode + "_2", "<!!!!>");
                                            }


                                            if (fltCode2.Equals("<!!!!>"))
                                            {
                                                if (fltCode1.Length > 0 && !fltCode1.Equals("<ALL>"))
                                                {
                                                    if (luFilter)
                                                    {
                                                        qdt.publishItem.queryItem.filter.Add(new galrarix.Query.Command.FilterItem(dsi.realFieldItem.codePath, galrarix.Query.Command.FilterOperator.Equal, fltCode1));
                                                    }
                                                    else
                                                    {
                                                        qdt.publishItem.queryItem.filter.Add(new galrarix.Query.Command.FilterItem(dsi.codePath, galrarix.Query.Command.FilterOperator.Equal, fltCode1));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (fltCode1.Length > 0 && !fltCode1.Equals("<ALL>"))
                                                {
                                                    if (luFilter)
                                                    {
                                                        qdt.publishItem.queryItem.filter.Add(new galrarix.Query.Command.FilterItem(dsi.realFieldItem.codePath, galrarix.Query.Command.FilterOperator.Between, fltCode1, fltCode2));
                                                    }
                                                    else
                                                    {
                                                        qdt.publishItem.queryItem.filter.Add(new galrarix.Query.Command.FilterItem(dsi.codePath, galrarix.Query.Command.FilterOperator.Between, fltCode1, fltCode2));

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


                }

                //--------------------------------------
                //-  Added Premium October 2016 - a forced output mode
                //--------------------------------------

                if (UrlParamValueGet("rtype", "", true).ToLower().Contains("silver"))
                {
                    // Any rtype containing 'silver', in any case, switches the default report to
                    // SilverLight with no extension and leaves qdt.displayList as it was. This
                    // choice applies to both routes, so in the saved-query route the caller's
                    // publish item must already have a report.
                    qdt.publishItem.report.defaultType = galrarix.Query.Publish.Report.DefaultType.SilverLight;
                    qdt.publishItem.report.defaultTypeExt = "";
                }
                else
                {
                    // Every other rtype, including none, gives the Grid table view. Only this path
                    // hands the display list back to the caller.
                    qdt.publishItem.report.defaultType = galrarix.Query.Publish.Report.DefaultType.Table;
                    qdt.publishItem.report.defaultTypeExt = "Grid";

                    qdt.displayList = editDetails.displayList;

                }

                // Totals are switched off for both routes. Security is copied back so the caller
                // holds the same security object the entry details were resolved with.
                qdt.dataShowTotals = RestQueryDetails.DataShowTotals.No;

                qdt.security = editDetails.security;

                // lockOutputs comes from the post collection, lower-cased and wrapped in '+', so
                // each entry can be matched whole as '+token+'. For 'code+unit price' the stored
                // value is '+code+unit price+'. That matches an output whose code path is 'code'
                // or whose caption is 'Unit Price'.
                string lockOutputs = UrlParamValueGet("lockOutputs", qdt.postCollection, "", true).ToLower();
                if (lockOutputs.Length > 0)
                {
                    lockOutputs = "+" + lockOutputs + "+";
                }

                if (sourceIsWriteBackTable)
                {

                    // mandatoryCount and uniqueSurrogateCount are filled by a first pass over the
                    // display list. They then steer which columns get filters in the second pass,
                    // so the two passes must stay in this order.
                    var mandatoryCount = 0;

                    // The resolver is keyed on the user's session ID, or Guid.Empty when there is
                    // no user. It is used only to resolve second default values for filters below.
                    Guid gid = System.Guid.Empty;

                    if (editDetails.security != null && editDetails.security.userDetails != null)
                    {
                        gid = editDetails.security.userDetails.userSessionID;
                    }

                    var rslv = new galrarix.Library.Resolver(gid, editDetails.productItem, editDetails.tableItem, editDetails.queryItem);

                    // editDetails.displayList is read without a null check from here on. A null
                    // list raises an exception, which the outer catch turns into the
                    // invalid-buffer Error.
                    qdt.publishItem.title = editDetails.displayList.description;
                    qdt.publishItem.description = editDetails.displayList.descriptionExt;

                    //---------
                    //- PERFORMANCE: Set row limit higher
                    //------
                    qdt.publishItem.table.rowLimit = 40000;
                    // A non-empty overrideHeight replaces this default height after conversion
                    // with ValInt.
                    qdt.publishItem.table.height = 60001;

                    if (qdt.overrideHeight.Length > 0)
                    {
                        qdt.publishItem.table.height = galrarix.Library.Data.ValInt(qdt.overrideHeight);
                    }


                    qdt.publishItem.table.scrollHorz = true;

                    // Prompts are laid out three per row over several lines, and the grid has no
                    // total row and no row-select column.
                    qdt.publishItem.report.promptMultiLine = true;
                    qdt.publishItem.report.promptItemsPerRow = 3;
                    qdt.publishItem.table.showTotalRow = false;
                    qdt.publishItem.table.showTableRowSelect = false;
                    // filterCtr hands out sort positions to filtered columns. It is checked before
                    // it is incremented, so the values 0 to 7 pass and at most eight columns get
                    // positions 1 to 8. Date and time columns get the negative position, which
                    // sorts them descending.
                    int filterCtr = 0;

                    //--------------------------------------------------------
                    //- First count the number of unique fields so that we can make just these visible and all other
                    //- (non-filter) gone
                    //--------------------------------------------------------

                    int uniqueSurrogateCount = 0;

                    // tableDetails is the main table of the display list's query. If details is
                    // not MainDetails or anything on that path is null, the exception is swallowed
                    // and tableDetails stays null. A null tableDetails turns off the real-path and
                    // totals handling below.
                    Table.Item tableDetails = null;

                    Table.Item oTableDetails = null;

                    try
                    {
                        tableDetails = ((galrarix.Query.Command.Objects.MainDetails)editDetails.displayList.queryItem.details).table;
                    }
                    catch
                    {

                    }

                    // First pass: unique columns that are not identities count as surrogate keys,
                    // and mandatory columns are counted whether or not they are identities. A
                    // table with an identity, one unique Code column and two mandatory columns
                    // gives uniqueSurrogateCount 1 and mandatoryCount 2.
                    foreach (galrarix.Types.Writeback.DisplayItem dispi in editDetails.displayList.items)
                    {
                        if (!dispi.isIdentity)
                        {
                            if (dispi.isUnique)
                            {
                                uniqueSurrogateCount++;
                            }
                        }

                        if (dispi.isMandatory)
                        {
                            mandatoryCount++;
                        }
                    }



                    //--------------------------------------------------------

                    foreach (galrarix.Types.Writeback.DisplayItem dispi in editDetails.displayList.items)
                    {
                        // Second pass: each display item yields one output column, plus two more
                        // for a two-row dropdown, together with its grid metadata and possibly a
                        // filter. The output starts on the display path and may be moved to the
                        // real field's path.
                        galrarix.Query.Command.OutputItem oi = new galrarix.Query.Command.OutputItem(dispi.codePath);
                        if (dispi.realFieldItem != null && tableDetails != null)
                        {
                            //------------------------------------
                            //- Try to select the actual table target and then update the
                            //- remote update code path accordingly
                            //-------------------------------------

                            try
                            {

                                // For '/Type/Description', taking from index 1 up to one before
                                // the last slash gives the child table code 'Type'. A '*' after
                                // the first character and everything after it is cut off, so
                                // '/Type*2/Description' also gives 'Type'.
                                var childTableCode = galrarix.Library.Strings.MidZ(dispi.codePath, 1, dispi.codePath.LastIndexOf("/") - 1);
                                if (childTableCode.IndexOf("*") > 0)
                                {
                                    childTableCode = galrarix.Library.Strings.MidZ(childTableCode, 0, childTableCode.IndexOf("*"));
                                }

                                var linkAlreadyManaged = false;


                                // If a join field of the main table has a linkID equal to the
                                // child table's ID, the output keeps its display path; otherwise
                                // it moves to the real field path. A child table not found in the
                                // product leaves the path unchanged, and any failure here is
                                // swallowed.
                                if (editDetails.productItem.table.FindCode(childTableCode, out oTableDetails))
                                {
                                    foreach (Schema.Field.Item itm in tableDetails.field.items)
                                    {
                                        if (itm.category == Schema.Field.Category.Join)
                                        {
                                            if (itm.linkID.Equals(oTableDetails.ID))
                                            {
                                                linkAlreadyManaged = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!linkAlreadyManaged)
                                    {
                                        //------------------------------
                                        //- This is the 'real' field path it's coming from where the surrogae is just something to act as a placeholder (e.g. a drop down caption)
                                        //-  For example: 'Type/Description' in the JrnlStatus table clearly comes from 'Type' table
                                        //-----------------------------

                                        oi.codePath = dispi.realFieldItem.codePath;


                                    }
                                }
                                else
                                {
                                    linkAlreadyManaged = true;
                                }

                            }
                            catch
                            {

                            }

                        }
                        else
                        {
                            try
                            {

                                Schema.Field.Item fi;

                                // Without a real field, the column is looked up in the main table
                                // by its path minus the leading slash, so '/Amount' matches field
                                // 'Amount'. Its show-totals setting is then carried over to the
                                // output.
                                if (tableDetails != null)
                                {
                                    if (tableDetails.field.FindCode(galrarix.Library.Strings.ReplaceFirst(dispi.codePath, "/", ""), out fi))
                                    {
                                        oi.showTotal = fi.behaviour.output.showTotals; //- Bugfix set show totals output for column aggregate default.
                                    }
                                }





                            }
                            catch
                            {

                            }
                        }

                        // Nulls are always allowed on these columns. The caption and data type
                        // come from the display item before any format is applied.
                        oi.attributes.nulls = true;
                        oi.attributes.caption = dispi.description;
                        oi.dataType = dispi.dataType;

                        // Invisible columns get the same SetFormat call with the true flag and no
                        // width as columns whose SQL field name carries a modified, created or
                        // file tag. Each tag is matched as a substring anywhere in the SQL field
                        // name.
                        if (dispi.visible == false)
                        {
                            oi.attributes.SetFormat(null, 0, "", true, "", "", "");
                        }
                        else if (dispi.sqlFieldName.Contains("<WritebackModifiedDateTimeUTC>") || dispi.sqlFieldName.Contains("<WritebackModifiedDateTime>") || dispi.sqlFieldName.Contains("<WritebackUserModified>"))
                        {
                            oi.attributes.SetFormat(null, 0, "", true, "", "", "");
                        }
                        else if (dispi.sqlFieldName.Contains("<WritebackCreatedDateTimeUTC>") || dispi.sqlFieldName.Contains("<WritebackCreatedDateTime>"))
                        {
                            oi.attributes.SetFormat(null, 0, "", true, "", "", "");
                        }
                        else if (dispi.sqlFieldName.Contains("<WritebackFileName>") || dispi.sqlFieldName.Contains("<WritebackFileSize>") || dispi.sqlFieldName.Contains("<WritebackFileType>"))
                        {
                            oi.attributes.SetFormat(null, 0, "", true, "", "", "");
                        }

                        // A new DataGridOutputDetails per column collects what the grid needs to
                        // edit it. It is only written out when serialized into the header further
                        // down, so every change to dodg must come before that line.
                        galrarix.Types.Writeback.DataGridOutputDetails dodg = new galrarix.Types.Writeback.DataGridOutputDetails(editDetails.displayList, dispi); //- The gift that keeps on giving
                        dodg.sessionID = qdt.security.userSessionId;

                        // Identity and hidden columns are formatted like invisible ones and marked
                        // read-only in the grid metadata, whatever their other flags say.
                        if (dispi.isIdentity)
                        {
                            oi.attributes.SetFormat(null, 0, "", true, "", "", "");
                            dodg.isReadyOnly = true;
                        }

                        //--------
                        //- Hide is active and system must be in Read Only mode
                        //--------
                        if (dispi.isHidden)
                        {
                            oi.attributes.SetFormat(null, 0, "", true, "", "", "");
                            dodg.isReadyOnly = true;
                        }

                        int oiWidth = 0;

                        // The width comes from a WritebackColWidth attribute on the display item.
                        // A negative value is clamped to 0, which means no explicit width.
                        if (dispi.SqlAttributeHas("<WritebackColWidth:", true))
                        {
                            oiWidth = galrarix.Library.Data.ValInt(dispi.SqlAttributeGet("<WritebackColWidth:", "/>", true));
                            if (oiWidth < 0) { oiWidth = 0; };
                        }


                        // A display format is applied according to the column's type. Period
                        // formats can carry a bracketed block whose inner value becomes the year
                        // start and is removed from the format text. Number formats go through a
                        // template, and Date formats are used as given. Any other type, or an
                        // empty format, leaves the output format unchanged, and then the width
                        // read above is not applied either.
                        if (dispi.SqlAttributeHas("<WritebackDisplayFormat:", true))
                        {
                            string displayFormat = dispi.SqlAttributeGet("<WritebackDisplayFormat:", "/>", true);

                            if (displayFormat.Length > 0)
                            {
                                if (dispi.dataType == Field.CalDataType.Period)
                                {
                                    galrarix.Query.Command.OutputFormat oif = new Query.Command.OutputFormat();

                                    string blockX, blockY;

                                    if (displayFormat.Contains("[") && galrarix.Library.Strings.FindBlock("[", "]", ref displayFormat, out blockX, out blockY))
                                    {
                                        // The block found by FindBlock is stripped from the
                                        // format, and what remains, trimmed, becomes the period
                                        // format string.
                                        oif.fPeriod.yearStart = galrarix.Library.Data.ValInt(blockY);
                                        displayFormat = displayFormat.Replace(blockX, "").Trim();
                                    }

                                    oif.fPeriod.format = displayFormat;
                                    oi.attributes.SetFormat(oif, oiWidth, "", false, "", "", "");
                                }
                                else if (dispi.dataTypeBase == Field.CalDataTypeBase.Number)
                                {
                                    galrarix.Query.Command.OutputFormat oif = new Query.Command.OutputFormat();
                                    oif.fNumber.SetFormatBasedOnTemplate(displayFormat);
                                    oi.attributes.SetFormat(oif, oiWidth, "", false, "", "", "");
                                }
                                else if (dispi.dataTypeBase == Field.CalDataTypeBase.Date)
                                {
                                    galrarix.Query.Command.OutputFormat oif = new Query.Command.OutputFormat();
                                    oif.fDate.format = displayFormat;
                                    oi.attributes.SetFormat(oif, oiWidth, "", false, "", "", "");
                                }


                            }

                        }
                        else
                        {
                            // With no display format attribute, a positive width still needs a
                            // SetFormat call. The date, number and period sub-formats are cleared
                            // so that only the width takes effect.
                            if (oiWidth > 0)
                            {
                                galrarix.Query.Command.OutputFormat oif = new galrarix.Query.Command.OutputFormat();
                                oif.fDate = null;
                                oif.fNumber = null;
                                oif.fPeriod = null;
                                oi.attributes.SetFormat(oif, oiWidth, "", false, "", "", "");
                            }
                        }




                        //---------------------
                        //- NOTE: Setting a single filter element for each path this includes filter name and the fields blade
                        //---------------------

                        string groomedName = galrarix.Library.Strings.CodeGroomForInvalidChars(dispi.codePath);

                        // groomedName ties several parts together. The 'flt' and 'flt…_2' codes
                        // match the URL filter keys and the lookupcode that lookup data sources
                        // send, and the same name is used as the filter name and as the grid's
                        // filterName.
                        string filterCode = "flt" + groomedName;
                        string filterCode2 = "flt" + groomedName + "_2";

                        dodg.filterName = groomedName;

                        // A showFilter parameter for this column turns on prompting unless it is
                        // empty, '0' or starts with 'n'. Markers are appended to the SQL field
                        // name as comments, each at most once; showFilterStatus=single,dropdown
                        // ends with all four markers. The filter setup below reads these same
                        // markers, so this step must run first.
                        string showFilters = UrlParamValueGet("showFilter" + groomedName, "", true).ToLower();

                        if (showFilters.Length > 0 && !showFilters.Equals("0") && !showFilters.StartsWith("n", StringComparison.OrdinalIgnoreCase))
                        {
                            if (!dispi.sqlFieldName.Contains("/*<WritebackFilterPrompt>*/"))
                            {
                                dispi.sqlFieldName = dispi.sqlFieldName + "/*<WritebackFilterPrompt>*/";
                            }

                            if (!dispi.sqlFieldName.Contains("/*<ReportFilter>*/"))
                            {
                                dispi.sqlFieldName = dispi.sqlFieldName + "/*<ReportFilter>*/";
                            }

                            if (showFilters.Contains("single"))
                            {
                                if (!dispi.sqlFieldName.Contains("/*<WritebackFilterSingle>*/"))
                                {
                                    dispi.sqlFieldName = dispi.sqlFieldName + "/*<WritebackFilterSingle>*/";
                                }
                            }

                            if (showFilters.Contains("dropdown"))
                            {
                                if (!dispi.sqlFieldName.Contains("/*<WritebackFilterDropdown>*/"))
                                {
                                    dispi.sqlFieldName = dispi.sqlFieldName + "/*<WritebackFilterDropdown>*/";
                                }
                            }

                        }

                        //---------------------------------------------
                        //- WRITEBACK:NEW - Output Lookup List Hints
                        //-  Added 26/09/2016
                        //---------------------------------------------

                        if (qdt.publishItem.queryItem.options == null)
                        {
                            // Options are created on demand. Each item's lookup parameters are
                            // appended to the hints, so several lookup columns add several
                            // LookupParams blocks. The Contains check adds the WritebackContext
                            // marker only once.
                            qdt.publishItem.queryItem.options = new Query.Command.Options();
                        }

                        if (dispi.lookupParams != null && dispi.lookupParams.Length > 0)
                        {
                            qdt.publishItem.queryItem.options.hints += "<LookupParams>" + dispi.lookupParams + "</LookupParams>";
                        }

                        if (!qdt.publishItem.queryItem.options.hints.Contains("<WritebackContext/>"))
                        {
                            qdt.publishItem.queryItem.options.hints += "<WritebackContext/>";
                        }

                        //-------------------------------------
                        //- Handle the 'SPECIAL' lookup filter mode STARTS
                        //-------------------------------------

                        bool lookupFilterHandled = false;

                        // Lookup mode applies when the request's lookupCode names this column's
                        // first or second filter code. A 'lookupvalue' in the post collection
                        // wins; if it is empty, the value posted under the matching filter code is
                        // used. The filter is a Between with an empty upper value, and
                        // lookupFilterHandled keeps the regular filter setup off this column.
                        if (qdt.lookupCode.Length > 0)
                        {
                            if (filterCode.Equals(qdt.lookupCode) || filterCode2.Equals(qdt.lookupCode))
                            {
                                qdt.lookupValue = UrlParamValueGet("lookupvalue", qdt.postCollection, "");
                                if (qdt.lookupValue.Length == 0)
                                {
                                    //--------
                                    //- Lookup value
                                    //--------

                                    if (filterCode2.Equals(qdt.lookupCode))
                                    {
                                        qdt.lookupValue = UrlParamValueGet(filterCode2, qdt.postCollection, "");
                                    }
                                    else
                                    {
                                        qdt.lookupValue = UrlParamValueGet(filterCode, qdt.postCollection, "");
                                    }


                                }
                                galrarix.Query.Command.FilterItem flti = new galrarix.Query.Command.FilterItem(dispi.codePath, galrarix.Query.Command.FilterOperator.Between, qdt.lookupValue, "");
                                flti.name = groomedName;
                                qdt.publishItem.queryItem.filter.Add(flti);

                                lookupFilterHandled = true;
                            }
                        }

                        //-------------------------------------
                        //- Handle the 'SPECIAL' lookup filter mode ENDS
                        //-------------------------------------


                        //----------------------------------
                        //- Set up the filters (command line)
                        //---------

                        if (!lookupFilterHandled && (dispi.isUnique || dispi.isUniqueDriver || dispi.isMandatory || dispi.sqlFieldName.Contains("/*<WritebackFilterPrompt>*/") || dispi.sqlFieldName.Contains("/*<ReportFilter>*/") || dispi.sqlFieldName.Contains("/*<WritebackFilterDriver>*/")))
                        {
                            // A column enters filter setup if it is unique, a unique driver or
                            // mandatory, or carries a prompt, report-filter or driver marker. An
                            // identity column that is not mandatory and not prompted is hidden in
                            // the grid without a filter, provided at least one unique surrogate
                            // column exists.
                            if (dispi.isIdentity && !dispi.isMandatory && uniqueSurrogateCount >= 1 && !dispi.sqlFieldName.Contains("/*<WritebackFilterPrompt>*/"))
                            {
                                //-----
                                //-  Hide the unique identifier
                                //----------

                                dodg.isHidden = true;

                            }
                            else
                            {
                                // When the table has mandatory columns, other qualifying columns
                                // that are not mandatory and carry no prompt, report or driver
                                // marker get no filter. They only take a sort position while
                                // filterCtr allows. With one mandatory column, an unmarked unique
                                // Code column is sorted but not prompted.
                                if (mandatoryCount > 0 && !dispi.isMandatory && !dispi.sqlFieldName.Contains("/*<WritebackFilterPrompt>*/") && !dispi.sqlFieldName.Contains("/*<ReportFilter>*/") && !dispi.sqlFieldName.Contains("/*<WritebackFilterDriver>*/"))
                                {
                                    //-----
                                    //- Hide the other unique columns - nothing is mandatory and there is a non-Identifier 'unque' column to blanket hide any pure (non-lookup) unique columns
                                    //---------

                                    if (filterCtr <= 7)
                                    {
                                        //--------
                                        //- No more than 7 columns with search tangents
                                        //--------
                                        filterCtr++;

                                        //-------------------------------
                                        //- Writeback:Sort - order columsn the way you sor the fields in the schema - really looking
                                        //-     forward to having this already done by the schema developer
                                        //-------------------------------
                                        if (dispi.dataTypeBase == Field.CalDataTypeBase.Date || dispi.dataTypeBase == Field.CalDataTypeBase.Time)
                                        {
                                            //-----------
                                            //- Order Descending for date types by default
                                            //--------------
                                            oi.sort = -filterCtr;
                                        }
                                        else
                                        {
                                            oi.sort = filterCtr;
                                        }
                                        //------
                                    }

                                }
                                else
                                {

                                    // An invisible column that would otherwise get a filter is
                                    // only hidden in the grid. It gets no prompt and no sort
                                    // position.
                                    if (!dispi.visible)
                                    {
                                        //- COLUMN HIDING SUPPORT July 2016  - Hides the column but it is still there for data input/output
                                        dodg.isHidden = true;
                                    }
                                    else
                                    {
                                        //-------------------------------------
                                        //- Try and apply default values to the filter if we have some and there are some special ones in there (be nice to do this neater)
                                        //- Added Feb 2016
                                        //-------------------------------------

                                        galrarix.Query.Command.FilterItem fli;

                                        // The Single marker gives an Equal filter with
                                        // single-select behaviour; otherwise the filter is a
                                        // Between with empty from and to values. items[0] is the
                                        // first value that the steps below adjust.
                                        if (dispi.sqlFieldName.Contains("/*<WritebackFilterSingle>*/"))
                                        {
                                            fli = new galrarix.Query.Command.FilterItem(dispi.codePath, galrarix.Query.Command.FilterOperator.Equal, "", "");
                                            fli.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                                        }
                                        else
                                        {
                                            fli = new galrarix.Query.Command.FilterItem(dispi.codePath, galrarix.Query.Command.FilterOperator.Between, "", "");
                                        }

                                        fli.name = groomedName;
                                        fli.attributes.description = dispi.description;

                                        // Mandatory columns start with '<ALL>' as their first
                                        // value.
                                        if (dispi.isMandatory)
                                        {
                                            fli.items[0].value = "<ALL>";
                                        }

                                        bool dropDownPossible = false;
                                        bool dropDownMulti = true;

                                        // A real field path ending in '_ID' names a parent field
                                        // in the main table, found by removing slashes and the
                                        // last '_ID', so '/Customer_ID' looks up 'Customer'. If
                                        // that parent links to another table, the filter starts at
                                        // '<ALL>'. The parent's comment can also turn on a
                                        // dropdown, or single selection, which makes the dropdown
                                        // single-select.
                                        if (dispi.realFieldItem != null && editDetails.tableItem != null && dispi.realFieldItem.codePath.EndsWith("_ID"))
                                        {
                                            //----------
                                            //- Dropdown Filters For Child Keys (ends with _ID) Added Writeback Premium September 2016
                                            //------------

                                            Field.Item fldParentLib = null;

                                            if (editDetails.tableItem.field.FindCode(galrarix.Library.Strings.ReplaceLast(dispi.realFieldItem.codePath.Replace("/", ""), "_ID", ""), out fldParentLib))
                                            {
                                                if (fldParentLib.linkID != Guid.Empty) //- Yep! It's a lookup table
                                                {
                                                    if (fldParentLib.comment.Contains("<WritebackFilterDropdown>"))
                                                    {
                                                        //---------
                                                        //- SYSCMD - Overwrite select from the Library Header Entry above in to the child table via osmosis
                                                        //---------

                                                        dropDownPossible = true;

                                                    }


                                                    if (fldParentLib.comment.Contains("<WritebackFilterSingle>"))
                                                    {
                                                        //---------
                                                        //- SYSCMD - Overwrite select from the Library Header Entry above in to the child table via osmosis
                                                        //---------
                                                        fli.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                                                        dropDownMulti = false;

                                                    }
                                                    fli.items[0].value = "<ALL>";

                                                }
                                            }
                                        }




                                        //---------------------------------
                                        //- Special behaviour it's a driving (just one active selection) filter (silently prune off report selections)
                                        //---------------------------------

                                        if (dispi.sqlFieldName.Contains("/*<WritebackFilterDriver>") && fli.items[0].value != null && fli.items[0].value.Length == 0)
                                        {
                                            fli.items[0].value = "<ALL>";
                                        }

                                        //------------------------------
                                        //- DEFAULT VALUE: Support for defaults - Added Feb 2016
                                        //--------------------------------

                                        if (dispi.defaultValue.Length > 0)
                                        {
                                            // The display item's default is the starting value,
                                            // and the schema field behind the column can override
                                            // it. A defaultValue1 containing 'Writeback' forces
                                            // '<ALL>'. A non-empty defaultValue2 is resolved with
                                            // the session resolver into the upper bound.
                                            string defaultVal = dispi.defaultValue;
                                            string defaultVal2 = null;

                                            try
                                            {
                                                Schema.Table.Item tiTmp;
                                                bool haveDefKey = false;

                                                if (dispi.realFieldItem != null)
                                                {
                                                    // Slightly complex as need to resolve from parent table

                                                    string jpath1 = galrarix.Library.Strings.MidZ(dispi.codePath, 1, 100);
                                                    // For a joined column the path is split:
                                                    // '/Type*2/Description' gives the field code
                                                    // 'Description' (after the last slash) and the table
                                                    // code 'Type' (first segment, cut at '*'). Only the
                                                    // first segment is used, so deeper paths are
                                                    // searched in the first joined table.
                                                    string tableCode = galrarix.Library.Strings.MidZ(jpath1, jpath1.LastIndexOf("/") + 1, 100);

                                                    jpath1 = galrarix.Library.Strings.MidZ(jpath1, 0, jpath1.IndexOf("/"));
                                                    if (jpath1.Contains("*"))
                                                    {
                                                        jpath1 = galrarix.Library.Strings.MidZ(jpath1, 0, jpath1.IndexOf("*"));
                                                    }

                                                    if (editDetails.productItem.table.FindCode(jpath1, true, out tiTmp))
                                                    {
                                                        Schema.Field.Item fieldTmp;

                                                        if (tiTmp.field.FindCode(tableCode, out fieldTmp))
                                                        {
                                                            if (fieldTmp.behaviour.filter.defaultValue1.Contains("Writeback"))
                                                            {
                                                                defaultVal = "<ALL>";
                                                            }
                                                            else if (fieldTmp.behaviour.filter.defaultValue2.Length > 0)
                                                            {
                                                                // DefaltValueResolve turns the schema's second
                                                                // default into a concrete value for this user
                                                                // through rslv. It only runs when defaultValue1 did
                                                                // not force '<ALL>'.
                                                                defaultVal2 = galrarix.Query.Library.Filter.DefaltValueResolve(fieldTmp.behaviour.filter.defaultValue2, rslv);

                                                            }
                                                            haveDefKey = true;
                                                        }

                                                        // The main table's own field for the real path, with
                                                        // slashes removed, is checked too and can still
                                                        // force '<ALL>'. A failure there is swallowed
                                                        // without losing what the join lookup already found.
                                                        try
                                                        {
                                                            //--------------
                                                            //- System:Tables - Sept 2016 - For some reason this didn't always work in some tables
                                                            //-------------
                                                            if (editDetails.tableItem.field.FindCode(dispi.realFieldItem.codePath.Replace("/", ""), out fieldTmp))
                                                            {
                                                                if (fieldTmp.behaviour.filter.defaultValue1.Contains("Writeback"))
                                                                {
                                                                    defaultVal = "<ALL>";
                                                                }
                                                            }
                                                            //-------------
                                                        }
                                                        catch
                                                        {

                                                        }


                                                    }
                                                }

                                                Schema.Field.Item fieldTmp2;

                                                // If no joined field supplied the behaviour, the
                                                // main table is found by the request's table code,
                                                // and the field by the path without its first
                                                // character.
                                                if (!haveDefKey)
                                                {
                                                    //--------
                                                    //- Yeah need to do this again
                                                    //--------

                                                    if (editDetails.productItem.table.FindCode(editDetails.tableCode, true, out tiTmp))
                                                    {
                                                        if (tiTmp.field.FindCode(galrarix.Library.Strings.MidZ(dispi.codePath, 1, 100), out fieldTmp2))
                                                        {
                                                            if (fieldTmp2.behaviour.filter.defaultValue1.Contains("Writeback"))
                                                            {
                                                                defaultVal = "<ALL>";
                                                            }
                                                            else if (fieldTmp2.behaviour.filter.defaultValue2.Length > 0)
                                                            {
                                                                defaultVal2 = galrarix.Query.Library.Filter.DefaltValueResolve(fieldTmp2.behaviour.filter.defaultValue2, rslv);

                                                            }
                                                            haveDefKey = true;
                                                        }
                                                    }
                                                }

                                            }
                                            catch
                                            {

                                            }


                                            // Any exception above leaves defaultVal as the display
                                            // item's default. A default of 'A' with a resolved
                                            // defaultValue2 of 'Z' gives the range A to Z; with no
                                            // defaultValue2 both bounds are 'A'. With '<ALL>' only
                                            // the first value is set.
                                            fli.items[0].value = defaultVal;

                                            //-----------
                                            //- Set up the second parameter as well - equal to first UNLESS has specific sepcific
                                            //--------------

                                            if (fli.items.Count >= 2 && !defaultVal.Equals("<ALL>"))
                                            {
                                                fli.items[1].value = defaultVal;

                                                if (defaultVal2 != null)
                                                {
                                                    fli.items[1].value = defaultVal2;
                                                }
                                            }


                                        }



                                        //-----------------------------
                                        //- Flag to use PICK LISTS via Relative Table (Self Link) - Dec 2016
                                        //------------------------------

                                        if (dispi.sqlFieldName.Contains("/*<WritebackFilterDropdown>*/") | dropDownPossible)
                                        {
                                            // A dropdown marker on the SQL field name, or a
                                            // dropdown allowed by the parent key field above,
                                            // makes the filter a pick list. dropDownMulti is false
                                            // only when the parent field asked for single
                                            // selection.
                                            fli.PickListBufferSet(true, "", true, dropDownMulti, false, false, false);
                                        }

                                        // The filter is added before a sort position is assigned.
                                        // Columns that reach this point use up filterCtr slots
                                        // just like the sort-only columns above.
                                        qdt.publishItem.queryItem.filter.Add(fli);


                                        //-------------------------------
                                        //- Filter column totals: Each column with a filter has it's sort order set
                                        //------------------------------------

                                        if (filterCtr <= 7)
                                        {
                                            //--------
                                            //- No more than 7 columns with search tangents
                                            //--------
                                            filterCtr++;

                                            //-------------------------------
                                            //- Writeback:Sort - order columns the way you sort the fields in the schema - really looking
                                            //-     forward to having this already done by the schema developer
                                            //-------------------------------
                                            if (dispi.dataTypeBase == Field.CalDataTypeBase.Date || dispi.dataTypeBase == Field.CalDataTypeBase.Time)
                                            {
                                                //-----------
                                                //- Order Descending for date types by default
                                                //--------------
                                                oi.sort = -filterCtr;
                                            }
                                            else
                                            {
                                                oi.sort = filterCtr;
                                            }
                                            //------
                                        }

                                    }

                                }
                            }
                        }
                        else if (!lookupFilterHandled && dispi.sqlFieldName.Contains("/*<WritebackFilterDriver>*/") && dispi.realFieldItem != null)
                        {
                            //-------------------------------------------------------------
                            //- Writeback premium 2016 - Up the chain one extra row level - add just the driver that needs to be on
                            //-------------------------------------------------------------

                            galrarix.Query.Command.FilterItem fli;

                            // Driver-only columns have a driver marker and a real field, but none
                            // of the unique, mandatory or prompt flags. They get a filter on the
                            // display path that always starts at '<ALL>'. Single selection is read
                            // from the real field's SQL name, not the display item's.
                            if (dispi.realFieldItem.sqlFieldName.Contains("/*<WritebackFilterSingle>*/"))
                            {
                                fli = new galrarix.Query.Command.FilterItem(dispi.codePath, galrarix.Query.Command.FilterOperator.Equal, "", "");
                                fli.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single;
                            }
                            else
                            {
                                fli = new galrarix.Query.Command.FilterItem(dispi.codePath, galrarix.Query.Command.FilterOperator.Between, "", "");
                            }

                            fli.name = groomedName;
                            fli.attributes.description = dispi.description;
                            fli.items[0].value = "<ALL>";

                            if (dispi.defaultValue.Length > 0)
                            {
                                // Defaults are resolved as in the main filter branch, with three
                                // differences: only defaultValue1 is consulted, there is no second
                                // default, and the join table segment is not cut at '*'.
                                string defaultVal = dispi.defaultValue;

                                try
                                {
                                    Schema.Table.Item tiTmp;
                                    bool haveDefKey = false;

                                    if (dispi.realFieldItem != null)
                                    {
                                        // Slightly complex as need to resolve from parent table

                                        string jpath1 = galrarix.Library.Strings.MidZ(dispi.codePath, 1, 100);
                                        string tableCode = galrarix.Library.Strings.MidZ(jpath1, jpath1.LastIndexOf("/") + 1, 100);

                                        jpath1 = galrarix.Library.Strings.MidZ(jpath1, 0, jpath1.IndexOf("/"));

                                        if (editDetails.productItem.table.FindCode(jpath1, true, out tiTmp))
                                        {
                                            Schema.Field.Item fieldTmp;

                                            if (tiTmp.field.FindCode(tableCode, out fieldTmp))
                                            {
                                                if (fieldTmp.behaviour.filter.defaultValue1.Contains("Writeback"))
                                                {
                                                    defaultVal = "<ALL>";
                                                }
                                                haveDefKey = true;
                                            }
                                        }
                                    }

                                    Schema.Field.Item fieldTmp2;

                                    if (!haveDefKey)
                                    {
                                        //--------
                                        //- Yeah need to do this again
                                        //--------
                                        if (editDetails.productItem.table.FindCode(editDetails.tableCode, true, out tiTmp))
                                        {
                                            if (tiTmp.field.FindCode(galrarix.Library.Strings.MidZ(dispi.codePath, 1, 100), out fieldTmp2))
                                            {
                                                if (fieldTmp2.behaviour.filter.defaultValue1.Contains("Writeback"))
                                                {
                                                    defaultVal = "<ALL>";
                                                }
                                                haveDefKey = true;
                                            }

                                        }
                                    }


                                }
                                catch
                                {

                                }

                                fli.items[0].value = defaultVal;

                                //-----------
                                //- Set up the second parameter as well - equal to first UNLESS has specific sepcific
                                //--------------

                                if (fli.items.Count >= 2 && !defaultVal.Equals("<ALL>"))
                                {
                                    fli.items[1].value = defaultVal;
                                }
                            }


                            //-----------------------------
                            //- Flag to use PICK LISTS via Relative Table (Self Link) - Dec 2016
                            //------------------------------
                            if (dispi.dataTypeBase != Field.CalDataTypeBase.Date)
                            {
                                // Every non-date driver filter becomes a multi-select pick list,
                                // while date drivers keep a plain range prompt.
                                fli.PickListBufferSet(true, "", true, true, false, false, false);
                            }

                            qdt.publishItem.queryItem.filter.Add(fli);


                            //-------------------------------
                            //- Filter column totals: Each column with a filter has it's sort order set
                            //------------------------------------

                            if (filterCtr <= 7)
                            {
                                //--------
                                //- No more than 7 columns with search tangents
                                //--------
                                filterCtr++;

                                //-------------------------------
                                //- Writeback:Sort - order columsn the way you sor the fields in the schema - really looking
                                //-     forward to having this already done by the schema developer
                                //-------------------------------
                                if (dispi.dataTypeBase == Field.CalDataTypeBase.Date || dispi.dataTypeBase == Field.CalDataTypeBase.Time)
                                {
                                    //-----------
                                    //- Order Descending for date types by default
                                    //--------------
                                    oi.sort = -filterCtr;
                                }
                                else
                                {
                                    oi.sort = filterCtr;
                                }
                                //------
                            }


                        }




                        //----------------------------------
                        //- Look Up Support: Drop downs - bugfixed 30 Dec 2012
                        //---------

                        if (dodg.hasLookup)
                        {
                            // Lookup columns get a data source URL derived from the current one.
                            // qmode, salt and saltHash are removed, and the URL is redirected to
                            // DataSource with qmode=lookup and lookupcode set to this column's
                            // filterCode. That is the value the lookup-mode branch above compares
                            // qdt.lookupCode against.
                            dodg.lookupDataSource = UrlParamRemove(qdt.baseURL, "qmode");
                            dodg.lookupDataSource = UrlParamRemove(dodg.lookupDataSource, "salt");
                            dodg.lookupDataSource = UrlParamRemove(dodg.lookupDataSource, "saltHash");
                            dodg.lookupDataSource = RedirectBaseURL(dodg.lookupDataSource, "DataSource", "qmode=lookup&lookupcode=" + filterCode, false);

                        }
                        //-------
                        //- End of lookup support - drop down tangents
                        //-------------


                        //------------------------------
                        //- DEFAULT VALUE: Support for defaults - Added Feb 2016
                        //--------------------------------

                        if (dodg.defaultValue.Length > 0 && dispi.dataTypeBase == Field.CalDataTypeBase.Date)
                        {
                            // Date defaults are turned into grid values: '<ALL>' becomes empty,
                            // and 'DATE' or 'DATE now', in any case, become the current local date
                            // and time formatted by FormatObject. Other values pass through
                            // unchanged.
                            if (dodg.defaultValue.Equals("<ALL>"))
                            {
                                dodg.defaultValue = "";
                            }
                            else if (dodg.defaultValue.Equals("DATE", StringComparison.OrdinalIgnoreCase))
                            {
                                dodg.defaultValue = galrarix.Library.Strings.FormatObject(DateTime.Now);
                            }
                            else if (dodg.defaultValue.Equals("DATE now", StringComparison.OrdinalIgnoreCase))
                            {
                                dodg.defaultValue = galrarix.Library.Strings.FormatObject(DateTime.Now);
                            }

                        }



                        //---------------------
                        //- System finished all parsing, not write create XMl Node and write it to the
                        //- Output SQL SELECT command for the optput
                        //---------------------
                        dodg.superCode = qdt.superCode;

                        // An output is locked when its code path (with or without slashes), name,
                        // caption, or caption with spaces turned into '+' appears as a whole
                        // '+token+'. Failing that, any occurrence of the lower-cased caption
                        // inside the list locks it. An empty caption is contained in every string,
                        // so such a column is locked whenever a list is given.
                        if (lockOutputs.Length > 0)
                        {
                            //------------
                            //- white list based on how request is processed
                            //------------
                            if ((oi.codePath.Length > 0 && lockOutputs.Contains("+" + oi.codePath.ToLower() + "+")) ||
                                (oi.codePath.Length > 0 && lockOutputs.Contains("+" + oi.codePath.ToLower().Replace("/", "") + "+")) ||
                                (oi.name.Length > 0 && lockOutputs.Contains("+" + oi.name.ToLower() + "+")) ||
                                (oi.attributes.caption.Length > 0 && lockOutputs.Contains("+" + oi.attributes.caption.ToLower() + "+")) ||
                                (oi.attributes.caption.Length > 0 && lockOutputs.Contains("+" + oi.attributes.caption.ToLower().Replace(" ", "+") + "+")))
                            {
                                dodg.isReadyOnly = true;
                            }
                            else if (lockOutputs.Contains(oi.attributes.caption.ToLower()))
                            {
                                dodg.isReadyOnly = true;
                            }
                        }



                        // The grid metadata is serialized to XML, encoded as UTF-8 and Base64, and
                        // wrapped in an AttributeWriteBack header, so the packet travels as plain
                        // text with the output column. Changes to dodg after this line are not
                        // carried.
                        oi.attributes.header = "<AttributeWriteBack>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(galrarix.Library.Serialize.XmlStringWrite(dodg))) + "</AttributeWriteBack>";
                        // An identity column that ended up hidden or obscured gets the caption
                        // '_[ROW ID]_'. This happens after the header is built, so the caption
                        // change does not reach the packet.
                        if (dispi.isIdentity)
                        {
                            //-----------------
                            //- A nice and easy way to dis-able the otherwise 
                            //----------------
                            if (oi.hidden == true || oi.IsObscured() == true)
                            {
                                oi.attributes.caption = "_[ROW ID]_";
                            }
                        }

                        Schema.Field.Item fiTmp = null;
                        Schema.Table.Item teTmp = null;

                        // Schema details are attached to the output. The first choice is the main
                        // table's field matching the path without its leading slash. Otherwise,
                        // for joined columns, it is the joined table's field, found with the same
                        // path split used for defaults. teTmp is only set on the joined route, and
                        // the two-row dropdown below requires it.
                        try
                        {
                            if (editDetails.tableItem.field.FindCode(galrarix.Library.Strings.ReplaceFirst(dispi.codePath, "/", ""), out fiTmp))
                            {
                                oi.details = new Query.Command.Objects.ItemDetails(editDetails.tableItem, fiTmp);
                            }
                            else if (dispi.realFieldItem != null)
                            {
                                string jpath1 = galrarix.Library.Strings.MidZ(dispi.codePath, 1, 100);
                                string tableCode = galrarix.Library.Strings.MidZ(jpath1, jpath1.LastIndexOf("/") + 1, 100);

                                jpath1 = galrarix.Library.Strings.MidZ(jpath1, 0, jpath1.IndexOf("/"));
                                if (jpath1.Contains("*"))
                                {
                                    jpath1 = galrarix.Library.Strings.MidZ(jpath1, 0, jpath1.IndexOf("*"));
                                }

                                if (editDetails.productItem.table.FindCode(jpath1, true, out teTmp))
                                {
                                    if (teTmp.field.FindCode(tableCode, out fiTmp))
                                    {
                                        oi.details = new galrarix.Query.Command.Objects.ItemDetails(teTmp, fiTmp);
                                    }

                                }
                                //--------
                            }
                        }
                        catch
                        {

                        }

                        // The main output is added before any two-row dropdown outputs, so those
                        // follow it directly in the output list.
                        qdt.publishItem.queryItem.output.Add(oi);

                        //------------
                        //- TWO ROW Drop DOWN - A drop down filter that shows two values
                        //-------------
                        if (dispi.TagMetaExists("<WritebackDropdownListSearch>") && teTmp != null && fiTmp != null)
                        {
                            try
                            {
                                Field.Item fi2 = null;

                                // For the two-row dropdown, the second display field is the second
                                // entry of the lookup's link list when there are at least two
                                // entries. Otherwise it is the first visible String field in the
                                // joined table whose code is Name, Description, Label or Caption,
                                // ignoring case. Without one, the output is left as it is.
                                if (fiTmp.lookup != null && fiTmp.lookup.linkList != null && fiTmp.lookup.linkList.items.Count > 1)
                                {
                                    teTmp.field.FindID(fiTmp.lookup.linkList.items[1].ID, out fi2);
                                }

                                if (fi2 == null)
                                {
                                    foreach (Field.Item ts in teTmp.field.items)
                                    {
                                        if (ts.visible && ts.dataType == Field.CalDataType.String && ts.category == Field.Category.Field)
                                        {
                                            if (ts.code.Equals("Name", StringComparison.OrdinalIgnoreCase) || ts.code.Equals("Description", StringComparison.OrdinalIgnoreCase) || ts.code.Equals("Label", StringComparison.OrdinalIgnoreCase) || ts.code.Equals("Caption", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fi2 = ts;
                                                break;
                                            }
                                        }

                                    }

                                }


                                if (fi2 != null)
                                {
                                    //---------------
                                    //- Safe to do this, We now have code over the entire workspace set appropriately to separate Writeback (symbol) from real description
                                    //----------------

                                    oi.name = galrarix.Library.Strings.CodeGroomForInvalidChars(oi.codePath);
                                    // The original output is hidden and named from its path so the
                                    // expression below can refer to it. A hidden companion output
                                    // reads fi2 from the same joined table by replacing the last
                                    // path segment, so '/Type/Code' becomes '/Type/Description'.
                                    oi.hidden = true;


                                    //--------------------
                                    //- The Writbeack implementation is a bit different - the codepath remains the same in the query and just the newly added output column is hidden in the report
                                    //------

                                    //------------
                                    //- Use the column path to the writeback default value
                                    //---------------

                                    var altShortDescCodePath = oi.codePath;

                                    if (altShortDescCodePath.Contains("/"))
                                    {
                                        altShortDescCodePath = galrarix.Library.Strings.MidZ(altShortDescCodePath, 0, altShortDescCodePath.LastIndexOf("/"));
                                    }
                                    altShortDescCodePath = altShortDescCodePath + "/" + fi2.code;
                                    galrarix.Query.Command.OutputItem oiALT = new galrarix.Query.Command.OutputItem(altShortDescCodePath, galrarix.Query.Command.OutputFunction.None);
                                    oiALT.hidden = true;
                                    oiALT.name = galrarix.Library.Strings.CodeGroomForInvalidChars(oiALT.codePath);

                                    //---

                                    qdt.publishItem.queryItem.output.Add(oiALT);

                                    //---------
                                    //- Show the code and the alternative short description together in one column
                                    //----------


                                    galrarix.Query.Command.OutputItem oiALT2 = new galrarix.Query.Command.OutputItem("", galrarix.Query.Command.OutputFunction.None, 0);
                                    oiALT2.codePath = oi.codePath;
                                    oiALT2.expression = new galrarix.Query.Command.Expression();
                                    oiALT2.attributes = oi.attributes;
                                    oiALT2.dataType = Schema.Field.CalDataType.String;
                                    // The visible column is an expression on the same code path
                                    // and attributes that shows 'code - description', for example
                                    // 'A1 - Alpha'. A null or blank code shows an empty string,
                                    // and a missing description leaves 'A1 - '.
                                    oiALT2.expression.buffer = "IIF( IsNullOrBlank({%" + oi.name + "})=True,\"\",IfNull({%" + oi.name + "},'') + \" - \" + IfNull({%" + oiALT.name + "},\"\") )";

                                    qdt.publishItem.queryItem.output.Add(oiALT2);


                                }


                            }
                            catch
                            {

                            }

                        }



                    }


                    //-------------------------------------------
                    //- Auto Compute the width of the columns
                    //---------------------------------------------
                    galrarix.Query.Library.Output.WidthAutoCalc(qdt.publishItem.queryItem.output, qdt.isWriteBackMode);

                    //-------------------------------------------------------------
                    //- BUGFIX: Some code don't use sort order and so none of these guys get a position - fix it for those cases (shrugs)
                    //-------------------------------------------------------------
                    {
                        // pCtr becomes the largest absolute sort position. If it is 2 or less,
                        // plain outputs with no function and no sort get the next positions until
                        // position 3 is reached. With no sorted columns, the first three get 1, 2
                        // and 3; with a maximum of 2, only one more column gets 3.
                        int pCtr = 0;

                        foreach (galrarix.Query.Command.OutputItem oi in qdt.publishItem.queryItem.output.items)
                        {
                            //-----
                            //- Search for max index
                            //------
                            if (Math.Abs(oi.sort) > pCtr)
                            {
                                pCtr = Math.Abs(oi.sort);
                            }
                        }

                        if (pCtr <= 2)
                        {
                            foreach (galrarix.Query.Command.OutputItem oi in qdt.publishItem.queryItem.output.items)
                            {
                                //-----
                                //- Set Sorting
                                //------
                                if (Math.Abs(oi.sort) == 0 && oi.function == galrarix.Query.Command.OutputFunction.None)
                                {
                                    pCtr++;
                                    oi.sort = pCtr;

                                    if (pCtr >= 3)
                                    {
                                        break;
                                    }

                                }
                            }
                        }


                    }




                }
                else
                {
                    //---------
                    //- If we have done this right the need to support this hack will sheild away in to the distance
                    //---------

                    int outputCtr = 0;

                    // In the saved-query route the published query is kept and must already have
                    // one visible output per display item. Hidden outputs may sit in between, but
                    // the visible count must match exactly, or the call stops with InvalidQuery
                    // and a readable message.
                    foreach (Query.Command.OutputItem oi in qdt.publishItem.queryItem.output.items)
                    {
                        if (oi.hidden == false)
                        {
                            outputCtr++;
                        }
                    }

                    //---------------
                    //- MUST RETURN - Error CONDITION - This must stop processing and return an error message that 
                    //- is quite nice to read
                    //---------------
                    if (outputCtr != editDetails.displayList.items.Count)
                    {
                        qdt.errorMessage = "The Published query visible columns " + outputCtr.ToString() + " do not match the Writeback Table '" + editDetails.tableCode + "' columns " + editDetails.displayList.items.Count.ToString() + "\r\n";
                        return QueryDetailsStatus.InvalidQuery;
                    }

                    //----------------
                    //- Syncro Rows So not hidden - loead to synchro
                    //----------------

                    {
                        // Display items are paired with visible outputs in order. dispCtr walks
                        // the output list, and when it lands on a hidden output it moves forward
                        // to the next visible one within the list. For outputs [A, hidden H, B]
                        // and items [a, b], a pairs with A, and b skips H to pair with B.
                        int dispCtr = 0;
                        foreach (galrarix.Types.Writeback.DisplayItem dispi in editDetails.displayList.items)
                        {
                            galrarix.Query.Command.OutputItem oi = new galrarix.Query.Command.OutputItem(dispi.codePath);
                            oi.attributes.caption = dispi.description; //- Column Header in updates folder - this overwitres what we are expecting - need to offer another column

                            galrarix.Query.Command.OutputItem oiReal = qdt.publishItem.queryItem.output.items[dispCtr];

                            if (oiReal.hidden)
                            {
                                for (int i = 1; i < 1000; i++)
                                {
                                    if (dispCtr + i < qdt.publishItem.queryItem.output.items.Count)
                                    {
                                        dispCtr++;

                                        if (!qdt.publishItem.queryItem.output.items[dispCtr].hidden)
                                        {
                                            break;
                                        }
                                    }
                                }
                                oiReal = qdt.publishItem.queryItem.output.items[dispCtr];
                            }

                            galrarix.Types.Writeback.DataGridOutputDetails dodg = new galrarix.Types.Writeback.DataGridOutputDetails(editDetails.displayList, dispi); //- The gift that keeps on giving
                            dodg.sessionID = qdt.security.userSessionId;
                            dodg.superCode = qdt.superCode;

                            //--------------------------
                            //- BOOM: If we are here then we are a saved query - this is standard so don't over process
                            //--------------------------

                            string groomedName = galrarix.Library.Strings.CodeGroomForInvalidChars(dispi.codePath);
                            string filterCode = "flt" + groomedName;

                            dodg.filterName = groomedName;

                            // Caption prefixes on the saved query carry column rules: '**' makes
                            // the column read-only, '>>' is stripped, and '<<' hides it in the
                            // grid. Replace removes every occurrence, not only the leading one.
                            // The checks run in this order, so '**<<Name' ends up read-only and
                            // hidden with caption 'Name'.
                            if (oiReal.attributes.caption.StartsWith("**"))
                            {
                                oiReal.attributes.caption = oiReal.attributes.caption.Replace("**", "");
                                dodg.isReadyOnly = true;
                            }

                            if (oiReal.attributes.caption.StartsWith(">>"))
                            {
                                oiReal.attributes.caption = oiReal.attributes.caption.Replace(">>", "");
                                oi.attributes.caption = oiReal.attributes.caption;
                            }

                            if (oiReal.attributes.caption.StartsWith("<<"))
                            {
                                oiReal.attributes.caption = oiReal.attributes.caption.Replace("<<", "");
                                dodg.isHidden = true;
                            }


                            oiReal.attributes.nulls = true;

                            //------------------------------
                            //- Drop down support
                            //------------------------------

                            if (dodg.hasLookup)
                            {
                                // Each lookup column gets its own clone of the query kept at the
                                // start, with a Between filter on this column using the current
                                // lookup value. If no query item was cloned, wbqit is null here
                                // and the outer catch reports Error.
                                galrarix.Query.Command.Item newQreq = wbqit.Clone();

                                galrarix.Query.Command.FilterItem lookupFilter = new galrarix.Query.Command.FilterItem(dispi.codePath, galrarix.Query.Command.FilterOperator.Between, qdt.lookupValue, "");
                                lookupFilter.name = groomedName;
                                newQreq.filter.Add(lookupFilter);

                                // The clone is serialized, encrypted with EncryptTripleDES,
                                // prefixed '_Q' and URL-encoded, so the whole filtered query
                                // travels in one query parameter.
                                string blockX = "_Q" + galrarix.Library.Data.EncryptTripleDES("QUERY_ENCRYPTION_KEY", newQreq.SerializeStringWrite(true, true));
                                blockX = galrarix.Engine.Library.Url.EncodeURL(blockX);

                                // The base URL loses qmode, query, usid, salt and saltHash before
                                // the redirect. The current request's values are not repeated
                                // alongside the new query, session ID, qmode=lookup and this
                                // column's filter code.
                                dodg.lookupDataSource = UrlParamRemove(qdt.baseURL, "qmode");
                                dodg.lookupDataSource = UrlParamRemove(dodg.lookupDataSource, "query");
                                dodg.lookupDataSource = UrlParamRemove(dodg.lookupDataSource, "usid");
                                dodg.lookupDataSource = UrlParamRemove(dodg.lookupDataSource, "salt");
                                dodg.lookupDataSource = UrlParamRemove(dodg.lookupDataSource, "saltHash");
                                dodg.lookupDataSource = RedirectBaseURL(dodg.lookupDataSource, "DataSource", "query=" + blockX + "&usid=" + qdt.security.userSessionId + "&qmode=lookup&lookupcode=" + filterCode, false);

                            }
                            //-------
                            //- End of lookup support - drop down tangents
                            //------------ Dec 2016 


                            oiReal.attributes.header = "<AttributeWriteBack>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(galrarix.Library.Serialize.XmlStringWrite(dodg))) + "</AttributeWriteBack>";

                            // dispCtr steps past the output just used, so the next display item
                            // starts its search after it.
                            dispCtr++;

                        }
                    }

                }

                // Ok is returned for both routes once every column is processed. Failures
                // swallowed by the inner catches are not reported.
                return QueryDetailsStatus.Ok;

            }
            catch (Exception er)
            {
                // Any exception that reaches here becomes Error with a fixed prefix and the
                // exception message, with each carriage return expanded to a carriage return and
                // line feed for display.
                qdt.errorMessage = "The writeback URL Query Buffer was invalid. \r\n\r\n" + er.Message.Replace("\r", "\r\n");  //- in theory covers all exceptions thrown in the entire process as will just handle as invalid qb
                return QueryDetailsStatus.Error;
            }
        }



    }
}
