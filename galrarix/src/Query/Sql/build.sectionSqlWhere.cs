/*
 * Produces WHERE-clause text for a query: security-role restrictions go into
 * _sql.whereSecurityRole, and the query's own filters are appended to a string the caller
 * supplies. The security-role method walks the cached role list and keeps roles that fit the
 * defaults mode, the hint options and the current user. It turns each role's field paths on tables
 * already in _sql.tableList into IN predicates through BuildSqlFieldWhere, then ANDs groups of
 * ORed predicates, or writes an always-false clause when a super-field check fails. The filter
 * method walks _queryItem.filter.items in order, routes each item to the WHERE or HAVING pass and
 * to the matching output filter, and joins predicates with AND, OR and brackets, using the
 * sequence-detect helper to OR runs of adjacent filters. Both methods set the shared
 * _resolver._fieldItem before each predicate is built and record errors in _queryItem.status.
 */
using System;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Query.Library;
using galrarix.Query.Command.Objects;
using galrarix.Query.Status;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {
        /// <summary>
        /// Builds _sql.whereSecurityRole from the cached security roles that apply to this product,
        /// user and query options. It returns true when role handling is finished, whether or not a
        /// clause was written, and false when no role filter was produced; an exception is passed on.
        /// appliedSecRoles is set only when at least one role filter was built.
        /// </summary>
        private bool BuildSqlSectionWhereSecurityRoles(bool useDefaultsMode, TableItem rootSqlTableItem, ref int joinIndex, out bool appliedSecRoles)
        {
            // Set before anything else so every return, including the early ones and the
            // always-false super-field clause, reports false unless role filters are assembled at
            // the end.
            appliedSecRoles = false;

            try
            {
                // Role code paths are matched as plain text; an entry for this product begins with
                // "[" + productCode + ",", so containment of this prefix means the role touches
                // the product at all, and the per-table prefix built later extends it with the
                // table code.
                string codePathCompare = "[" + _queryItem.productCode + ",";
                // Comma-joined unique codes of roles that produced at least one field predicate;
                // it is used only in the SQL comment header.
                string listApplied = "";
                string listApplied2 = "";
                // Unique codes of roles that passed the super-field checks; they are appended to
                // the header after listApplied when field predicates are written.
                string listAppliedLogicalNames = "";
                // Comma-wrapped, lower-cased, whitespace-free mappings of the super-field roles,
                // such as ",a,b,"; the query's filter values are later looked up as ",value,"
                // inside it.
                string targetLogicalConstraints = "";
                bool foundMatch;
                bool foundMatchProductSuper = false;
                bool optionsDetected = false;
                bool optionsOptOut = false;
                string localJoin;
                // Collected predicates, one per role and field, later sorted and grouped into the
                // final clause.
                galrarix.Schema.GeneralList.List securityRoleFilters = new Schema.GeneralList.List();
                string enumerated;
                string matchProductSuper = "";
                string settingsCategory = "";
                string settingsGroup = "";
                string settingsUniqueCode = "";
                // Counts roles that name this product at all; zero makes the method return true
                // without writing a clause.
                int countMatch = 0;
                // Counts super-field roles that passed the admin and restriction checks; the
                // super-field key check on the query's filters runs only when this is above zero.
                int countMatchLogicalConstraints = 0;
                // Computed once, because winGroupIdList is consulted for every restriction item of
                // every role checked below.
                bool winGroupIdListDefined = (_queryMainDetails.userSession.securityRoles != null && _queryMainDetails.userSession.securityRoles.winGroupIdList.Count > 0);
                string fieltditem;

                //Options
                if (_queryItem.OptionsActive() && _queryItem.options.hints.Contains("<SecurityRoles"))
                {
                    // Opt-out only affects roles flagged applyBasedOnFilter; other roles still
                    // apply.
                    optionsOptOut = _queryItem.options.hints.Contains("<SecurityRolesOptOut>");

                    if (_queryItem.options.hints.Contains("<SecurityRolesCat:"))
                    {
                        // enumerated receives the text between "<SecurityRolesCat:" and the
                        // following "/>"; only that inner list is used.
                        if (Strings.FindBlock("<SecurityRolesCat:", "/>", ref _queryItem.options.hints, out localJoin, out enumerated))
                        {
                            // The list is lower-cased with spaces and "<<" removed and then
                            // becomes a tab-delimited set, so membership is an exact token test:
                            // "<SecurityRolesCat: Sales|HR/>" gives "\tsales\thr\t", and an item
                            // category of "Sales" is tested as "\tsales\t".
                            settingsCategory = enumerated.Replace("<<", "").Replace(" ", "").Trim().ToLower();
                            if (settingsCategory.Length > 0)
                            {
                                // Pipes take precedence as the separator; commas are split only
                                // when no pipe is present, so "a|b,c" yields the tokens "a" and
                                // "b,c".
                                if (settingsCategory.Contains("|"))
                                    settingsCategory = '\t' + settingsCategory.Replace("|", "\t") + '\t';
                                else
                                    settingsCategory = '\t' + settingsCategory.Replace(",", "\t") + '\t';
                            }
                        }
                    }

                    if (_queryItem.options.hints.Contains("<SecurityRolesGroup:"))
                    {
                        if (Strings.FindBlock("<SecurityRolesGroup:", "/>", ref _queryItem.options.hints, out localJoin, out enumerated))
                        {
                            // Groups are groomed and tokenized exactly like categories.
                            settingsGroup = enumerated.Replace("<<", "").Replace(" ", "").Trim().ToLower();
                            if (settingsGroup.Length > 0)
                            {
                                if (settingsGroup.Contains("|"))
                                    settingsGroup = '\t' + settingsGroup.Replace("|", "\t") + '\t';
                                else
                                    settingsGroup = '\t' + settingsGroup.Replace(",", "\t") + '\t';
                            }
                        }
                    }

                    if (_queryItem.options.hints.Contains("<SecurityRolesUniqueCode:"))
                    {
                        if (Strings.FindBlock("<SecurityRolesUniqueCode:", "/>", ref _queryItem.options.hints, out localJoin, out enumerated))
                        {
                            // Unique codes are groomed and tokenized exactly like categories.
                            settingsUniqueCode = enumerated.Replace("<<", "").Replace(" ", "").Trim().ToLower();
                            if (settingsUniqueCode.Length > 0)
                            {
                                if (settingsUniqueCode.Contains("|"))
                                    settingsUniqueCode = '\t' + settingsUniqueCode.Replace("|", "\t") + '\t';
                                else
                                    settingsUniqueCode = '\t' + settingsUniqueCode.Replace(",", "\t") + '\t';
                            }
                        }
                    }

                    // Options count as detected only when a non-empty list was parsed or an
                    // opt-out or opt-in tag is present; a bare "<SecurityRoles" hint with nothing
                    // usable leaves optionsDetected false, so filter-based roles are then skipped.
                    if (settingsCategory.Length > 0 || settingsGroup.Length > 0 || settingsUniqueCode.Length > 0 || _queryItem.options.hints.Contains("<SecurityRolesOptOut") || _queryItem.options.hints.Contains("<SecurityRolesOptIn>"))
                        optionsDetected = true;
                }

                //Super check
                if (Library.SecurityRole._cache.matchProductSuperList.Length > 0)
                {
                    // The super list holds bracketed product codes such as "[P1]"; when this
                    // product is listed, roles reach its super field through the path "[P1,,]",
                    // whose table and field parts are empty.
                    if (Library.SecurityRole._cache.matchProductSuperList.Contains("[" + _queryItem.productCode + "]"))
                    {
                        foundMatchProductSuper = true;
                        matchProductSuper = "[" + _queryItem.productCode + ",,]";
                    }
                }

                //Find
                for (int i = Library.SecurityRole._cache.list.items.Count - 1; i >= 0; i--)
                {
                    // Roles are scanned from the end of the cached list, and invalid or disabled
                    // ones are ignored; the scan order sets the order of names in the comment
                    // headers.
                    if (Library.SecurityRole._cache.list.items[i].isValid && Library.SecurityRole._cache.list.items[i].enabled)
                    {
                        galrarix.Query.SecurityRole.Item item = Library.SecurityRole._cache.list.items[i];
                        // Defaults mode and normal mode see disjoint sets of roles: default roles
                        // only in the first, non-default roles only in the second.
                        if (useDefaultsMode)
                        {
                            if (!item.security.isDefault) continue;
                        }
                        else
                        {
                            if (item.security.isDefault) continue;
                        }

                        if (optionsDetected)
                        {
                            // With options present, roles not flagged applyBasedOnFilter pass
                            // untouched; flagged roles are dropped on opt-out and otherwise must
                            // match every non-empty list among category, group and unique code.
                            if (item.security.applyBasedOnFilter)
                            {
                                if (optionsOptOut)
                                    continue;
                                // An item with an empty category or group fails any non-empty
                                // category or group option, so it is excluded rather than treated
                                // as a wildcard. Category, group and unique code spaces are
                                // stripped to match how the option list was groomed.
                                if ((settingsCategory.Length > 0 && (item.category.Length == 0 || !settingsCategory.Contains('\t' + item.category.Replace(" ", "").ToLower() + '\t'))) ||
                                    (settingsGroup.Length > 0 && (item.group.Length == 0 || !settingsGroup.Contains('\t' + item.group.Replace(" ", "").ToLower() + '\t'))))
                                    continue;
                                // Unlike category and group, an empty unique code is not rejected
                                // up front; it is tested as the token "\t\t", which exists only
                                // when the list has an empty entry such as "a||b".
                                if (settingsUniqueCode.Length > 0 && !settingsUniqueCode.Contains('\t' + item.codeUnique.Replace(" ", "").ToLower() + '\t'))
                                    continue;
                            }
                        }
                        else
                        {
                            // Without options, filter-based roles never apply, so they take effect
                            // only through hints.
                            if (item.security.applyBasedOnFilter)
                                continue;
                        }
                        //Standard member
                        if (item.codePaths.Contains(codePathCompare))
                        {
                            // Counted as soon as the role names the product, before any user or
                            // admin check, so a product whose roles are all inapplicable still
                            // gets past the countMatch test.
                            countMatch++;

                            //Super is Available check
                            if (foundMatchProductSuper)
                            {
                                // Only roles whose paths include the product's super entry take
                                // part in the key check. For them, the admin and restriction tests
                                // below continue the outer role loop, so a failing role
                                // contributes no table predicates either.
                                if (item.codePaths.Contains(matchProductSuper))
                                {
                                    //adminExclude mode
                                    if (item.security.adminExclude && _queryMainDetails.userSession.user.adminRights)
                                        continue;

                                    if (!useDefaultsMode)
                                    {
                                        // Restrictions are ignored in defaults mode. Otherwise the
                                        // role applies only when some restriction item's ID equals
                                        // the user's ID, the user's groupID or an id in
                                        // winGroupIdList, so a role with no restriction items
                                        // never applies here.
                                        foundMatch = false;
                                        for (int t = 0; t < item.security.restrictItems.Count; t++)
                                        {
                                            if (item.security.restrictItems[t].ID.Equals(_queryMainDetails.userSession.user.ID) || item.security.restrictItems[t].ID.Equals(_queryMainDetails.userSession.user.groupID))
                                            {
                                                foundMatch = true;
                                                break;
                                            }
                                            //winGroupIdList check
                                            if (winGroupIdListDefined)
                                            {
                                                try
                                                {
                                                    for (int tt = 0; tt < _queryMainDetails.userSession.securityRoles.winGroupIdList.Count; tt++)
                                                    {
                                                        if (item.security.restrictItems[t].ID.Equals(_queryMainDetails.userSession.securityRoles.winGroupIdList[tt]))
                                                        {
                                                            foundMatch = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        if (!foundMatch)
                                            continue;
                                    }

                                    // The role counts as a logical constraint once it passes the
                                    // user checks, whether or not its mapping adds new keys.
                                    countMatchLogicalConstraints++;
                                    // The duplicate test is text containment within the
                                    // comma-wrapped list.
                                    if (!("," + listAppliedLogicalNames + ",").Contains(item.codeUnique))
                                    {
                                        if (listAppliedLogicalNames.Length > 0)
                                            listAppliedLogicalNames += ",";
                                        listAppliedLogicalNames += item.codeUnique;
                                    }

                                    // The mapping holds the super-field keys this role allows; it
                                    // is expanded and normalized below before being merged into
                                    // targetLogicalConstraints.
                                    fieltditem = item.mapping;

                                    if (fieltditem.Contains("{_SysProp:"))
                                    {
                                        try
                                        {
                                            // Each {_SysProp:name} token is replaced by the server
                                            // global value of that name. The working copy tk has
                                            // each found token removed so the next FindBlock
                                            // reaches the next token, and the loop stops after 200
                                            // tokens; any exception leaves the mapping as far as
                                            // it got.
                                            string tk = fieltditem;
                                            string tk2;
                                            string tk3;
                                            int tkIndex = 0;
                                            while (tkIndex < 200)
                                            {
                                                if (!Strings.FindBlock("{_SysProp:", "}", ref tk, out tk2, out tk3))
                                                    break;
                                                tk = tk.Replace(tk2, "");
                                                tk3 = Strings.GroomWhiteSpace(tk3);
                                                if (tk3.Length != 0)
                                                {
                                                    // "!!!" is passed as the fallback and compared
                                                    // afterwards to tell a missing setting from a real
                                                    // one; a missing one leaves the marker text
                                                    // !!SysProp:name!! in place of a value.
                                                    object tkObj = _core.server.settings.GlobalValueFind(tk3, "!!!");
                                                    if (tkObj.Equals("!!!"))
                                                    {
                                                        fieltditem = fieltditem.Replace(tk2, "!!SysProp:" + tk3 + "!!");
                                                    }
                                                    else
                                                    {
                                                        fieltditem = fieltditem.Replace(tk2, Strings.FormatObject(tkObj).TrimEnd());
                                                    }
                                                }
                                                tkIndex++;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // Block comments are removed before spaces and line breaks are
                                    // stripped; otherwise comment text would stay in the string
                                    // and be treated as keys.
                                    if (fieltditem.Contains("/*"))
                                        fieltditem = Strings.RemoveComments(fieltditem);

                                    // For example, the mapping "North, South\r\n" becomes
                                    // ",north,south,"; the surrounding commas let a key be tested
                                    // as ",north," without matching ",northeast,".
                                    fieltditem = "," + fieltditem.Replace("\n", "").Replace("\r", "").Replace("\t", "").Replace(" ", "").ToLower() + ",";
                                    // A whole mapping already present as text is not added again;
                                    // the first mapping sets the string and later ones are
                                    // appended.
                                    if (!targetLogicalConstraints.Contains(fieltditem))
                                    {
                                        if (targetLogicalConstraints.Length == 0)
                                            targetLogicalConstraints = fieltditem;
                                        else if (targetLogicalConstraints.Contains("<null>") && fieltditem.Contains("<null>"))
                                        {
                                            // When both sides contain <null>, the first "<null>,"
                                            // is dropped from the new mapping and the doubled
                                            // comma removed: ",<null>,x," followed by ",<null>,y,"
                                            // gives ",<null>,x,y,".
                                            targetLogicalConstraints += Strings.ReplaceFirst(fieltditem, "<null>,", "");
                                            targetLogicalConstraints = targetLogicalConstraints.Replace(",,", ",");
                                        }
                                        else
                                            targetLogicalConstraints += fieltditem;
                                    }
                                }
                            }

                            //Groom
                            try
                            {
                                // Each table already in the FROM list is tested. For a table with
                                // code T the prefix is "[product,T,", where T comes from tableItem
                                // or, when that is null, from the joined field's parent table.
                                string tableCodePath = "";
                                for (int iTable = 0; iTable < _sql.tableList.items.Count; iTable++)
                                {
                                    //codepath check
                                    if (_sql.tableList.items[iTable].tableItem == null)
                                        tableCodePath = codePathCompare + _sql.tableList.items[iTable].fieldItem.parent.code + ",";
                                    else
                                        tableCodePath = codePathCompare + _sql.tableList.items[iTable].tableItem.code + ",";
                                    // From here on, continue moves to the next table, so admin
                                    // exclusion or a failed restriction drops only this table for
                                    // this role.
                                    if (item.codePaths.Contains(tableCodePath))
                                    {
                                        //adminExclude mode
                                        if (item.security.adminExclude && _queryMainDetails.userSession.user.adminRights)
                                            continue;

                                        //restrictItem check
                                        if (!useDefaultsMode) // ignore if default
                                        {
                                            // Same restriction rule as the super-field check: it
                                            // is skipped in defaults mode, and otherwise a
                                            // restriction item's ID must equal the user's ID,
                                            // groupID or a winGroupIdList entry.
                                            foundMatch = false;
                                            for (int t = 0; t < item.security.restrictItems.Count; t++)
                                            {
                                                if (item.security.restrictItems[t].ID.Equals(_queryMainDetails.userSession.user.ID) || item.security.restrictItems[t].ID.Equals(_queryMainDetails.userSession.user.groupID))
                                                {
                                                    foundMatch = true;
                                                    break;
                                                }
                                                //winGroupIdList check
                                                if (winGroupIdListDefined)
                                                {
                                                    try
                                                    {
                                                        for (int tt = 0; tt < _queryMainDetails.userSession.securityRoles.winGroupIdList.Count; tt++)
                                                        {
                                                            if (item.security.restrictItems[t].ID.Equals(_queryMainDetails.userSession.securityRoles.winGroupIdList[tt]))
                                                            {
                                                                foundMatch = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }

                                            }
                                            if (!foundMatch)
                                                continue;
                                        }

                                        string codePath = "";

                                        string enumeratedX = item.codePaths;
                                        // Each block between the table prefix and "]" names a
                                        // field of that table; for "[P1,Orders,/Region]" and
                                        // prefix "[P1,Orders," the field text is "/Region". The
                                        // working copy has each found block removed so FindBlock
                                        // moves on, and the loop is capped at 5000 iterations.
                                        for (int c = 0; c < 5000; c++)
                                        {
                                            if (!Strings.FindBlock(tableCodePath, "]", ref enumeratedX, out localJoin, out enumerated))
                                                break;
                                            enumeratedX = enumeratedX.Replace(localJoin, "");
                                            try
                                            {
                                                // A field is used only when "prefix + field + ]"
                                                // appears exactly in the role's codePaths; otherwise
                                                // the next block is tried.
                                                if (!item.codePaths.Contains(tableCodePath + enumerated + "]")) continue;
                                                // The leading slash is dropped, so "/Region" is
                                                // looked up as "Region"; codePath adds it back
                                                // below.
                                                string fieldPath = enumerated.Trim();
                                                if (fieldPath.StartsWith("/"))
                                                    fieldPath = Strings.MidZ(fieldPath, 1, 1000);

                                                galrarix.Schema.Field.Item fieldItem;
                                                galrarix.Query.Command.Objects.ItemDetails itemDetails = null;
                                                string fieldApplySql;
                                                Query.Status.Item status = new Status.Item();

                                                //lookup parameter check
                                                string lookupBlock;
                                                string lookupParms;
                                                // A field entry may carry lookup parameters as
                                                // "]+<parms>". When the resolver has its own
                                                // non-empty lookup list and the two differ after
                                                // whitespace grooming, the field applies only if
                                                // both resolve to the same text. An entry without
                                                // parameters, or a resolver without a list, skips
                                                // this test.
                                                if (_resolver != null && _resolver._lookupParmList != null && _resolver._lookupParmList.Length > 0
                                                    && item.codePaths.Contains(tableCodePath + enumerated + "]+<")
                                                    && Strings.FindBlock(tableCodePath + enumerated + "]+<", ">", ref item.codePaths, out lookupBlock, out lookupParms)
                                                    && !Strings.GroomWhiteSpace(_resolver._lookupParmList).Equals(Strings.GroomWhiteSpace(lookupParms)))
                                                {
                                                    bool lookupParmsMatch = false;
                                                    if (_resolver._lookupParmList.Contains("{") || lookupParms.Contains("{"))
                                                    {
                                                        string resolvedLookup = _resolver._lookupParmList;
                                                        string resolvedParms = lookupParms;
                                                        // Each side is parsed at most twice, which covers a
                                                        // value that expands into another placeholder. When
                                                        // neither side contains "{", the texts are already
                                                        // known to differ and the field is skipped.
                                                        _resolver.Parse(ref resolvedLookup, false);
                                                        _resolver.Parse(ref resolvedParms, false);
                                                        if (resolvedLookup.Contains("{"))
                                                            _resolver.Parse(ref resolvedLookup, false);
                                                        if (resolvedParms.Contains("{"))
                                                            _resolver.Parse(ref resolvedParms, false);
                                                        lookupParmsMatch = Strings.GroomWhiteSpace(resolvedLookup).Equals(Strings.GroomWhiteSpace(resolvedParms));
                                                    }
                                                    if (!lookupParmsMatch)
                                                        continue;
                                                }

                                                // The field is looked up on the table the FROM entry
                                                // refers to; a path unknown on that table drops only
                                                // this field.
                                                if (_sql.tableList.items[iTable].tableItem == null)
                                                {
                                                    if (!_sql.tableList.items[iTable].fieldItem.parent.field.FindCode(fieldPath, out fieldItem))
                                                        continue;
                                                    itemDetails = new galrarix.Query.Command.Objects.ItemDetails(_sql.tableList.items[iTable].fieldItem.parent, fieldItem);
                                                }
                                                else
                                                {
                                                    if (!_sql.tableList.items[iTable].tableItem.field.FindCode(fieldPath, out fieldItem))
                                                        continue;
                                                    itemDetails = new galrarix.Query.Command.Objects.ItemDetails(_sql.tableList.items[iTable].tableItem, fieldItem);
                                                }
                                                fieldApplySql = fieldItem.sql.name;
                                                // Aliases come from the FROM entry, so the predicate
                                                // refers to the table instance already joined.
                                                itemDetails.sql.alais = _sql.tableList.items[iTable].alais;
                                                itemDetails.sql.alais2 = _sql.tableList.items[iTable].alais2;

                                                // The filter path is "/" + field, prefixed by the
                                                // entry's joinUniqueCode when it has one; a join
                                                // code X and field Region give X + "/Region".
                                                codePath = "/" + fieldPath;
                                                if (_sql.tableList.items[iTable].joinUniqueCode.Length > 0)
                                                {
                                                    codePath = _sql.tableList.items[iTable].joinUniqueCode + codePath;
                                                    // When the path contains "*" and the joined field is
                                                    // of category Field, the role applies only if one of
                                                    // its "+<" conditions on the owning table names a
                                                    // field that appears in the joined field's join SQL
                                                    // or suppressCondition, with "!" ignored.
                                                    if (codePath.Contains("*"))
                                                    {
                                                        //Series modding
                                                        galrarix.Schema.Field.Item droppedFieldItem = _sql.tableList.items[iTable].fieldItem;
                                                        galrarix.Schema.Table.Item droppedTableItem = _sql.tableList.items[iTable].fieldItem.parent;
                                                        if (droppedFieldItem.category == Schema.Field.Category.Field)
                                                        {
                                                            //find belonging to table so we can confirm that all applyTo fields are included in secRole codePath constraint
                                                            string series_token1 = "[" + droppedTableItem.parent.parent.code + "," + droppedTableItem.code + ",";
                                                            if (item.codePaths.Contains(series_token1) && item.codePaths.Contains("+<")) //check fo targetCondition
                                                            {
                                                                string enumeratedSeries = item.codePaths;
                                                                bool foundSeriesField = false;
                                                                for (int c99 = 0; c99 < 100; c99++)
                                                                {
                                                                    string enumeratedSeries2;
                                                                    string enumeratedSeries3;
                                                                    if (!Strings.FindBlock(series_token1, ">", ref enumeratedSeries, out enumeratedSeries2, out enumeratedSeries3))
                                                                        break;
                                                                    enumeratedSeries = enumeratedSeries.Replace(enumeratedSeries2, "");
                                                                    if (!enumeratedSeries3.Contains("}["))  //result series - ignore
                                                                    {
                                                                        // Blocks whose text contains "}[" are passed over.
                                                                        // For others, the series field is the text after
                                                                        // "+<" with "!" removed, so "Region]+<!Cust" gives
                                                                        // "Cust".
                                                                        string fieldSeries = Strings.MidZ(enumeratedSeries3, enumeratedSeries3.IndexOf("+<") + 2, 1000).Trim().Replace("!", "");
                                                                        if (droppedFieldItem.sql.join.Replace("!", "").Contains(fieldSeries) || droppedFieldItem.behaviour.suppressCondition.Replace("!", "").Contains(fieldSeries)) //series members only!
                                                                        {
                                                                            foundSeriesField = true;
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                if (!foundSeriesField)
                                                                    continue;
                                                            }
                                                        }
                                                    }

                                                }
                                                // FindCodePath replaces itemDetails with the details
                                                // found for codePath, and the field found on the
                                                // table is then put back.
                                                _queryMainDetails.FindCodePath(codePath, out itemDetails, _queryItem, _queryMainDetails, status, _resolver);
                                                itemDetails.field = fieldItem;

                                                // now add
                                                BuildSqlSectionFromJoinListCheck(itemDetails, rootSqlTableItem, ref joinIndex);
                                                // Falls back to the field's parent table when the
                                                // path lookup left no table.
                                                if (itemDetails.table == null) { itemDetails.table = itemDetails.field.parent; }

                                                // The field's SQL name is aliased and kept, trimmed,
                                                // as target, which is stored with the predicate
                                                // below.
                                                BuildSqlFieldAlais(ref fieldApplySql, itemDetails);
                                                string target = fieldApplySql.Trim();

                                                // The role's allowed values reach BuildSqlFieldWhere
                                                // through this IN filter, which FilterResolve and
                                                // InOperatorDisplayToArray prepare from the role for
                                                // this query.
                                                Command.FilterItem filterItem = new Command.FilterItem(codePath, Command.FilterOperator.In);
                                                filterItem.details = itemDetails;
                                                filterItem._dataType = Library.Filter.GetDataType(filterItem);
                                                string targetConstraint;
                                                Library.SecurityRole.FilterResolve(_core, _queryItem, filterItem, item, out targetConstraint);
                                                Library.Filter.InOperatorDisplayToArray(filterItem);
                                                // _resolver._fieldItem must point at this field
                                                // before the predicate is built, as it does in the
                                                // filter method.
                                                _resolver._fieldItem = fieldItem;
                                                // Only a successful build records the role name and
                                                // stores the predicate, with CRLF flattened to
                                                // spaces; a failed build adds nothing.
                                                if (BuildSqlFieldWhere(ref fieldApplySql, filterItem, itemDetails, false))
                                                {
                                                    if (!("," + listApplied + ",").Contains(item.codeUnique))
                                                    {
                                                        if (listApplied.Length > 0)
                                                            listApplied += ",";
                                                        listApplied += item.codeUnique;
                                                    }
                                                    fieldApplySql = fieldApplySql.Replace("\r\n", " ");
                                                    // The assembly below groups entries by their code,
                                                    // names the role from their description and writes
                                                    // their other value as the predicate.
                                                    securityRoleFilters.Add(new Schema.GeneralList.Item(target.ToLower(), item.codeUnique, fieldApplySql, "", ""));
                                                }
                                            }
                                            catch
                                            {
                                                // Rethrown so the outer handler records the failure
                                                // in the query status.
                                                throw;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                throw;
                            }
                        }
                    }
                }

                //Messages
                if (countMatch == 0)
                    return true;
                // Reaching here means some role named the product. With a super field and at least
                // one passing super role, the query's own filters are checked against the allowed
                // keys before any field predicate is used.
                if (foundMatchProductSuper && countMatchLogicalConstraints > 0)
                {
                    foreach (galrarix.Query.Command.FilterItem filterItem in _queryItem.filter.items)
                    {
                        // Only filters whose codePath lacks a leading "/" are checked, and the
                        // first such filter decides, because both outcomes leave the loop.
                        if (!filterItem.codePath.StartsWith("/"))
                        {
                            int countFoundKeys = 0;
                            foreach (galrarix.Query.Command.FilterValue filterValue in filterItem.items)
                            {
                                // Each value is matched as ",value," with spaces removed and
                                // lower-cased, so the value "North " is found in ",north,south,".
                                if (targetLogicalConstraints.Contains(("," + filterValue.value.Replace(" ", "") + ",").ToLower()))
                                    countFoundKeys++;
                            }
                            // The filter passes when all its values are allowed keys (a filter
                            // with no values passes trivially), or, in lookup mode, when its
                            // single value matches nothing but the lookup path is the product's
                            // active super field.
                            if (countFoundKeys == filterItem.items.Count
                                ||
                              (
                                _resolver != null && 
                                _resolver._lookupMode && 
                                countFoundKeys== 0 && 
                                filterItem.items.Count == 1 && 
                                _resolver._productItem!=null &&
                                _resolver._productItem.superField!=null && 
                                _resolver._productItem.superField.active && 
                                _resolver._lookupCodePath != null && 
                                _resolver._lookupCodePath.Equals(_resolver._productItem.superField.item.code)))
                            { 
                                //good
                                break;
                            }
                            else
                            {
                                string mf;
                                // The key list for the comment is upper-cased with its outer
                                // commas and any comment markers removed, so it cannot close the
                                // SQL comment early; beyond 100 characters it is cut and ends in
                                // "...]".
                                mf = Strings.ReplaceLast(Strings.ReplaceFirst(targetLogicalConstraints, ",", ""), ",", "").Replace("/*", "").Replace("*/", "").ToUpper();
                                if (mf.Length > 100)
                                    mf = Strings.MidZ(mf, 0, 100) + "..." + "]";
                                // "( 7=9 )" is always false, so the query returns no rows;
                                // appliedSecRoles stays false, and any collected field predicates
                                // are not written.
                                _sql.whereSecurityRole = "/*Security Roles: " + listApplied + " Super Field is excluded*/\n" +
                                                            "/*Restricted to " + mf + "*/\n" +
                                                            " AND \n" +
                                                            "( 7=9 )\n";
                                return true;
                            }
                        }
                    }
                }
                // Also reached when the super check passed or did not run.
                if (securityRoleFilters.items.Count > 0)
                {
                    appliedSecRoles = true;

                    // The assembly only joins an entry to the one just before it, so entries for
                    // one target need to be adjacent; this sort gives that order.
                    if (securityRoleFilters.items.Count > 1)
                    {
                        securityRoleFilters.items.Sort();
                    }

                    string passValue = "";
                    string keepLogicalOpen = "";
                    for (int i = 0; i < securityRoleFilters.items.Count; i++)
                    {
                        // Each predicate is followed by a comment naming the role that produced
                        // it.
                        string target = securityRoleFilters.items[i].other + " /*" + securityRoleFilters[i].description + "*/";
                        string compare = securityRoleFilters.items[i].code;
                        if (keepLogicalOpen.Length == 0)
                        {
                            keepLogicalOpen = "( ( " + target + " )\n";
                        }
                        else
                        {
                            // A predicate whose exact text is already present is not added twice.
                            if (keepLogicalOpen.Contains(target))
                                continue;
                            // A new code closes the current OR group and opens another under AND,
                            // while the same code extends the group with OR. With A and B on one
                            // column and C on another, the text is "( ( A ) OR ( B ) ) AND ( ( C
                            // )", and the final wrap adds the opening "(" and the last "))".
                            if (!passValue.Contains(compare))
                                keepLogicalOpen += ") AND ( ( " + target + " )\n";
                            else
                                keepLogicalOpen += " OR ( " + target + " )\n";
                        }
                        // passValue holds the previous entry's code, and the test above uses
                        // containment.
                        passValue = compare;
                    }

                    if (keepLogicalOpen.Length > 0)
                    {
                        // Super-field role names reach the header only when field predicates are
                        // also written.
                        if (listAppliedLogicalNames.Length > 0)
                            listApplied += "," + listAppliedLogicalNames;
                        _sql.whereSecurityRole = "/*Security Roles: " + listApplied + "*/\n" +
                                                    " AND \n" +
                                                    "(" + keepLogicalOpen + "))\n";
                    }
                    return true;
                }

                // Roles named the product, but none produced a predicate or a super-field denial.
                return false;
            }
            catch (Exception ex)
            {
                 // Records the error on the query status with this method's full name and then
                 // rethrows, unlike the filter method, which returns false.
                 _queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                throw;
            }
        }

        /// <summary>
        /// Decides whether the filter at index2 joins filterItem with OR: both need the same
        /// codePath and calculation function and, for SubString, the same start and length, and a
        /// Calculation-type neighbour never joins. Output-filter state decides the rest: both
        /// inactive or both active join, mixed states do not.
        /// </summary>
        private bool BuildSqlSectionWhereBasedOnFilterSequenceDetect(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.FilterItem filterItem, ItemDetails filterDetails, int index2, bool compareUp)
        {
            galrarix.Query.Command.FilterItem tf;
            galrarix.Query.Command.Objects.ItemDetails tr;
            tf = queryItem.filter.items[index2];
            if (!tf.codePath.Equals(filterItem.codePath) ||
                    tf.attributes.GetCalFunction() != filterItem.attributes.GetCalFunction())
            {
                return false;
            }
            if (tf.type == galrarix.Query.Command.FilterType.Calculation)
                return false;

            if (filterItem.attributes.GetCalFunction() == Command.FilterCalcFunc.SubString)
            {
                int fromCharFilterItem;
                int lenFilterItem;
                int fromCharFilterItem2;
                int lenFilterItem2;
                filterItem.attributes.GetCalFuncSubStringParms(out fromCharFilterItem, out lenFilterItem);
                tf.attributes.GetCalFuncSubStringParms(out fromCharFilterItem2, out lenFilterItem2);
                if (fromCharFilterItem != fromCharFilterItem2 || lenFilterItem != lenFilterItem2)
                    return false;
            }

            bool targetOutputFilter;
            targetOutputFilter = false;
            // A missing outputFilter counts as inactive on either side.
            if (((ItemDetails)tf.details).outputFilter != null)
                targetOutputFilter = ((ItemDetails)tf.details).outputFilter.active;

            bool thisOutputFilter;
            thisOutputFilter = false;
            if (filterDetails.outputFilter != null)
                thisOutputFilter = filterDetails.outputFilter.active;

            if (!thisOutputFilter && !targetOutputFilter)
            {
                //auto join to OR
                return true;
            }
            else if (!thisOutputFilter && targetOutputFilter)
            {
                return false;
            }
            else if (thisOutputFilter && targetOutputFilter)
            {
                //auto join to OR
                return true;
            }
            // Reached only when this filter's output filter is active and the neighbour's is not.
            return false;
        }

        /// <summary>
        /// Appends predicates for the query's filters to sqlWhere, with isHavingSection choosing
        /// between WHERE-type and HAVING-type filters. When outputFilter is given, only filters
        /// linked to it, and named targetOnlyFilterName when that is set, are written; without it,
        /// output filters are skipped. Returns false when aliasing or building fails or an
        /// exception occurs.
        /// </summary>
        public bool BuildSqlSectionWhereBasedOnFilters(ref string sqlWhere, galrarix.Query.Command.Objects.ItemDetailsOutputFilter outputFilter, string targetOnlyFilterName, bool isHavingSection, bool dynamicOutputMode)
        {
            try
            {
                // Holds the active super field's ID; filters on that field with at most one value,
                // or without a name, are skipped below.
                Guid guidSuper = Guid.Empty;
                if (_queryMainDetails.product.superField.active)
                    guidSuper = _queryMainDetails.product.superField.item.ID;

                //check for previous instance
                bool firstLine = true;
                // A caller that already wrote conditions gets an operand before the first
                // predicate added here.
                if (sqlWhere.Length > 0) { firstLine = false; }

                //start loop
                string operand = "";
                // Tracks a bracket opened for an OR run or for an initial And/Or filter; a bracket
                // still open after the loop is closed there.
                bool foundBracketOpen = false;
                string target = "";
                for (int i = 0; i < _queryItem.filter.items.Count; ++i)
                {
                    galrarix.Query.Command.FilterItem filterItem = _queryItem.filter.items[i];
                    // Calculation filters are written only in dynamic output mode.
                    if (filterItem.type == galrarix.Query.Command.FilterType.Calculation && !dynamicOutputMode)
                        continue; //skip

                    // In series mode, filters that report IsSeries are not written here.
                    if (_seriesMode && filterItem.IsSeries())
                        continue; //skip

                    // A filter marked having goes only to the HAVING pass, and every other filter
                    // only to the WHERE pass.
                    if (!isHavingSection && filterItem.attributes.having == galrarix.Query.Command.FilterHaving.Include)
                        continue; //skip

                    if (isHavingSection && filterItem.attributes.having != galrarix.Query.Command.FilterHaving.Include)
                        continue; //skip

                    galrarix.Query.Command.Objects.ItemDetails filterDetails = (galrarix.Query.Command.Objects.ItemDetails)filterItem.details;
                    if (filterDetails == null)
                        continue;

                    // The resolver's field must match the filter being built; it is reset to null
                    // when the details carry no field.
                    if (filterDetails.field != null)
                        _resolver._fieldItem = filterDetails.field;
                    else
                        _resolver._fieldItem = null;
                    // The data type is recomputed before any predicate text is built for this
                    // filter.
                    filterItem._dataType = Library.Filter.GetDataType(filterItem);
                    if ((guidSuper.Equals(filterDetails.field.ID) && (filterItem.items.Count <= 1 || filterItem.name.Length == 0))) //skip super restrictions
                        continue;

                    //field check
                    if (filterDetails.field.behaviour.filter.suppressWhereClause)
                    {
                        // Fields that suppress the WHERE clause are written only in dynamic output
                        // mode, and only when their SQL name uses the {_Table.Alias}. placeholder.
                        if (!dynamicOutputMode)
                            continue; //skip

                        //OR
                        if ((dynamicOutputMode && (filterDetails == null || filterDetails.field == null || !filterDetails.field.sql.name.Contains("{_Table.Alias}."))))
                            continue;
                    }

                    //outputFilter routing  
                    bool foundOutputFilter = false;
                    // linkIndex lists the filter positions that belong to this output filter, and
                    // position i must be among them.
                    if (outputFilter != null)
                    {
                        if (!filterDetails.IsOutputFilter())
                            continue;

                        //routing per pivot or total block
                        for (int j = 0; j < outputFilter.linkIndex.Length; j++)
                        {
                            if (outputFilter.linkIndex[j] == i)
                            {
                                if (targetOnlyFilterName.Length > 0)
                                {
                                    // The name is the same for every linkIndex entry, so a
                                    // mismatch leaves foundOutputFilter false and the filter is
                                    // skipped.
                                    if (!filterItem.name.Equals(targetOnlyFilterName, StringComparison.OrdinalIgnoreCase))
                                        continue;
                                    foundOutputFilter = true;
                                    break;
                                }
                                foundOutputFilter = true;
                                break;
                            }
                        }
                        if (!foundOutputFilter)
                            continue; //skip
                    }
                    else if (filterDetails.IsOutputFilter())
                    {
                        continue; //skip
                    }

                    //Apply
                    target = filterDetails.field.sql.name;
                    // In local cache dataset mode columns are addressed by path, so "/Region"
                    // becomes "[Region]".
                    if (_localCacheDatasetMode)
                        target = "[" + Strings.ReplaceFirst(filterItem.codePath, "/", "") + "]";

                    // Conditional placeholders are fixed for the WHERE context: Where is 1;
                    // Select, Writeback and GroupBy are 0; TestMode follows testMode; and
                    // Output.Mode becomes the quoted word None.
                    if (target.Contains("{?"))
                    {
                        if (target.Contains("{?SQL."))
                        {
                            target = target.Replace("{?SQL.Section.Select}", "0");
                            target = target.Replace("{?SQL.Section.Where}", "1");
                            target = target.Replace("{?SQL.Section.Writeback}", "0");
                            target = target.Replace("{?SQL.Section.GroupBy}", "0");
                            if (testMode)
                                target = target.Replace("{?SQL.TestMode}", "1");
                            else
                                target = target.Replace("{?SQL.TestMode}", "0");
                        }
                        if (target.Contains("{?Output."))
                        {
                            target = target.Replace("{?Output.Mode}", "\"None\"");
                        }
                    }

                    bool skipAdd;
                    skipAdd = false;
                    // A filter with no SQL name is still processed when its codePath starts with
                    // "/".
                    if (target.Length > 0 || filterItem.codePath.StartsWith("/"))
                    {
                        // Targets without a {?Filter. placeholder are aliased before the predicate
                        // is built, and skipAdd records this; targets with one are aliased only
                        // after BuildSqlFieldWhere.
                        if (!target.Contains("{?Filter."))
                        {
                            skipAdd = true;
                            if (!BuildSqlFieldAlais(ref target, filterDetails))
                                return false;
                        }
                        // Constant targets (starting with "0", equal to null, or a quoted or
                        // N-quoted literal) add no predicate, unless they reference a J00 to J09
                        // alias with a dot.
                        if (
                          (!target.StartsWith("0")
                          && !target.Equals("null")
                          && !target.StartsWith("'") && !target.StartsWith(_sqlUnicodeN + "'"))
                          || ((target.Contains("J00") || target.Contains("J01") || target.Contains("J02") || target.Contains("J03") || target.Contains("J04") || target.Contains("J05") || target.Contains("J06") || target.Contains("J07") || target.Contains("J08") || target.Contains("J09"))
                          && target.Contains("."))
                        )
                        {
                            // For the MongoDB DSN platform code, date, time and datetime targets
                            // are wrapped as datetime(target).
                            if (_platform == Connection.Platform.Other && IsPlatformCode("MongoDB DSN"))
                            {
                                if (filterItem._dataType == Schema.Field.CalDataType.Date ||
                                    filterItem._dataType == Schema.Field.CalDataType.Time ||
                                    filterItem._dataType == Schema.Field.CalDataType.DateTime
                                    )
                                {
                                    if (IsPlatformCode("MongoDB DSN"))
                                        target = "datetime(" + target + ")";
                                }
                            }
                            // When a single named filter is written in aggregation mode, numeric
                            // targets are compared on their SUM.
                            if (targetOnlyFilterName.Length > 0)
                            {
                                if (_queryItem.mode == Query.QueryMode.Aggregation || _queryItem.mode == Query.QueryMode.Aggregation)
                                {
                                    if (filterDetails.field.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                    {
                                        target = "SUM(" + target + ") ";
                                    }
                                }
                            }
                            // For a dynamic column, the IN filter is narrowed to the current
                            // column's value: the index picks a value, and an index past the end
                            // gives "<null>". A range value containing ".." stays IN, and any
                            // other value becomes Equal.
                            if (foundOutputFilter && filterItem.op == Command.FilterOperator.In && outputFilter.dynamicColumnCurrentFilterValueIndex != -1)
                            {
                                string currentFilterValue = "";
                                if (outputFilter.dynamicColumnCurrentFilterValueIndex < filterItem.items.Count)
                                    currentFilterValue = filterItem.items[outputFilter.dynamicColumnCurrentFilterValueIndex].value;
                                else
                                    currentFilterValue = "<null>";

                                // The working filterItem is replaced by a clone before its values
                                // are cleared, so the narrowing acts on the clone.
                                filterItem = filterItem.Clone(true);
                                filterItem.items.Clear();
                                if (filterItem.op == galrarix.Query.Command.FilterOperator.In && currentFilterValue.Contains(".."))
                                {
                                    filterItem.op = galrarix.Query.Command.FilterOperator.In;
                                    filterItem.items.Add(new Command.FilterValue(currentFilterValue));
                                }
                                else
                                {
                                    filterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                    filterItem.items.Add(new Command.FilterValue(currentFilterValue));
                                }
                            }
                            if (_seriesMode)
                            {
                                // untouchedTarget keeps the bare column expression so that NULL
                                // rows can also be admitted: "T.Region = 'N'" becomes "( T.Region
                                // = 'N' OR T.Region IS NULL )".
                                string untouchedTarget = target;
                                if (!BuildSqlFieldWhere(ref target, filterItem, filterDetails, isHavingSection))
                                    return false;

                                //Null check
                                if (filterItem.op != galrarix.Query.Command.FilterOperator.IsNull
                                    && (filterItem.items.Count < 1 || !filterItem.items[0].value.Equals("<ALL>", StringComparison.OrdinalIgnoreCase))
                                    && (!target.Contains("J001.") && !target.Contains(" IS NULL")))
                                {
                                    // No NULL alternative is added for IsNull filters, for a first
                                    // value of <ALL>, or when the predicate already references
                                    // J001. or contains IS NULL.
                                    target = "( " + target.Replace("\r\n", " ") + " OR " + untouchedTarget + " IS NULL )";
                                }
                            }
                            else
                            {
                                if (!BuildSqlFieldWhere(ref target, filterItem, filterDetails, isHavingSection))
                                    return false;
                            }

                            if (!skipAdd)
                            {
                                if (!BuildSqlFieldAlais(ref target, filterDetails))
                                    return false;
                                // For placeholder targets the alias is applied now, and a constant
                                // result is skipped, mirroring the check made earlier for the
                                // other targets.
                                if (target.StartsWith("0")
                                    || target.Equals("null")
                                    || target.StartsWith("'") || target.StartsWith(_sqlUnicodeN + "'"))
                                {
                                    continue; //skip
                                }
                            }

                            // An aggregate predicate met in the WHERE pass is moved to HAVING by
                            // marking the filter and setting filterHavingPresent, and nothing is
                            // appended here.
                            if (!isHavingSection && target.Contains("/*_AggrPresent*/"))
                            {
                                filterItem.attributes.having = galrarix.Query.Command.FilterHaving.Include;
                                _queryMainDetails.filterHavingPresent = true;
                            }
                            else
                            {
                                //filter value exists
                                filterDetails.sql.field = target;

                                //cater for null and empty constraint filters
                                if (target.Contains("/*_suppressWhere*/") || filterItem.IsApplyToJoinOnly())
                                {
                                    // Filters that must not restrict rows still emit " 1=1 ", so
                                    // the operand and bracket chain around them stays valid; the
                                    // built text is already kept in filterDetails.sql.field.
                                    target = " 1=1 ";
                                }
                                else
                                {
                                    switch (filterItem.op)
                                    {
                                        // The All operator matches every row.
                                        case galrarix.Query.Command.FilterOperator.All:
                                            target = " 1=1 ";
                                            break;
                                        case galrarix.Query.Command.FilterOperator.IsLike:
                                        case galrarix.Query.Command.FilterOperator.NotIsLike:
                                            // A like filter with a single empty value matches
                                            // everything and is written as 1=1.
                                            if (filterItem.items.Count == 1 && filterItem.items[0].value.Equals(""))
                                            {
                                                target = " 1=1 ";
                                            }
                                            break;
                                    }
                                }

                                //add to sql
                                operand = " AND ";
                                // The operand joins this predicate to the one before it, so a
                                // filter's logic describes its link backwards; the first line
                                // written ignores it.
                                switch (filterItem.attributes.logic)
                                {
                                    case galrarix.Query.Command.Logic.None:
                                        if (!foundOutputFilter)
                                        {
                                            // With no explicit logic, adjacent filters on the same
                                            // path form an OR run: the first opens "(", later
                                            // members use OR, and the run closes when the next
                                            // filter does not match or the list ends. Three
                                            // /Region filters a, b and c give "( a OR b OR c)".
                                            // Neighbours are compared by list position, even if
                                            // skipped in this pass.
                                            if (i > 0 && BuildSqlSectionWhereBasedOnFilterSequenceDetect(_queryItem, filterItem, filterDetails, i - 1, true))
                                            {
                                                operand = " OR ";
                                                if (i == _queryItem.filter.items.Count - 1)
                                                {
                                                    if (foundBracketOpen)
                                                        target += ")\r\n";
                                                    foundBracketOpen = false;
                                                }
                                                else if (i < _queryItem.filter.items.Count - 1 && !BuildSqlSectionWhereBasedOnFilterSequenceDetect(_queryItem, filterItem, filterDetails, i + 1, false))
                                                {
                                                    if (foundBracketOpen)
                                                        target += ")\r\n";
                                                    foundBracketOpen = false;
                                                }
                                            }
                                            else if (i < _queryItem.filter.items.Count - 1 && BuildSqlSectionWhereBasedOnFilterSequenceDetect(_queryItem, filterItem, filterDetails, i + 1, false))
                                            {
                                                // No run bracket is opened when one is already open
                                                // or when the filter has explicit opening brackets.
                                                if (!foundBracketOpen && filterItem.attributes.bracketOpen == 0)
                                                {
                                                    foundBracketOpen = true;
                                                    target = "(\r\n" + target;
                                                }
                                            }
                                        }
                                        break;
                                    case galrarix.Query.Command.Logic.And:
                                        // An explicit And or Or on the first of several filters
                                        // opens a bracket that stays open until a run closes it or
                                        // the loop ends.
                                        if (i == 0 && _queryItem.filter.items.Count > 1 && filterItem.attributes.bracketOpen == 0)
                                        {
                                            foundBracketOpen = true;
                                            target = "(\r\n" + target;
                                        }
                                        operand = " AND ";
                                        break;
                                    case galrarix.Query.Command.Logic.Or:
                                        if (i == 0 && _queryItem.filter.items.Count > 1 && filterItem.attributes.bracketOpen == 0)
                                        {
                                            foundBracketOpen = true;
                                            target = "(\r\n" + target;
                                        }
                                        operand = " OR ";
                                        break;
                                }
                                // Explicit brackets are added around the predicate: bracketOpen 2
                                // prefixes two " ( ", and bracketClose 1 appends one " ) ".
                                if (filterItem.attributes.bracketOpen > 0)
                                {
                                    for (int b = 1; b <= filterItem.attributes.bracketOpen; b++)
                                        target = " ( " + target;
                                }
                                if (filterItem.attributes.bracketClose > 0)
                                {
                                    for (int bc = 1; bc <= filterItem.attributes.bracketClose; bc++)
                                        target += " ) ";
                                }

                                if (_seriesMode && !isHavingSection && target.Contains("J001.") && _sql.from.Contains("/*_seriesSecEnd*/"))
                                {
                                    //note _seriesSecEnd contains no new lines - reason for starting target with \r\n
                                    _sql.from = _sql.from.Replace("/*_seriesSecEnd*/", "\r\n " + operand + target + " /*_seriesSecEnd*/");
                                }
                                else if (firstLine)
                                {
                                    // The first predicate takes no operand, and each line ends
                                    // with a newline that is added only when missing.
                                    if (target.EndsWith("\n") || target.EndsWith("\r"))
                                        sqlWhere += target;
                                    else
                                        sqlWhere += target + "\n";
                                    firstLine = false;
                                }
                                else
                                {
                                    if (target.EndsWith("\n") || target.EndsWith("\r"))
                                        sqlWhere += operand + target;
                                    else
                                        sqlWhere += operand + target + "\n";
                                }
                            }
                        }
                    }
                } //end FOR

                //close
                if (foundBracketOpen) { sqlWhere += ")\r\n"; }

                // Returns true even when no filter produced a predicate.
                return true;
            }
            catch (Exception ex)
            {
                // The error is recorded on the query status and false is returned instead of
                // rethrowing.
                _queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }
    }
}
