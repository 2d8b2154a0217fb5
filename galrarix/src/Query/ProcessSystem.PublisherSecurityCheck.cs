/*
 * Filters a query's result rows so that a non-admin user keeps only the rows for published reports
 * they may see. It first finds which output columns carry a report reference. It then makes sure
 * the shared publish list cache held on _core is loaded and not stale. Next it walks the rows from
 * last to first and removes any row that matches a restricted publish item the user does not
 * belong to. Membership is tested by group ID, by user ID, and, for Windows group meta users, by
 * the groups listed in their description.
 */
using System;
using System.Linq;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        /// <summary>
        /// Rows are removed in place from dataResults.row.items, so the caller sees the trimmed
        /// list through the same object. Returns false when the cache cannot be loaded or an
        /// exception escapes, and true otherwise, including every early exit. isCsvMenu switches
        /// from reading report codes out of code columns to parsing them from a URL held in a
        /// string column.
        /// </summary>
        public bool _PublisherSecurityCheck(
            System.Guid userSessionID,
            galrarix.Query.Command.Item queryItem,
            galrarix.Query.Command.Objects.MainDetails queryMainDetails,
            galrarix.Query.Data.Results dataResults,
            bool isCsvMenu)
        { 
            // ret starts true so that each early return below reports success without touching the
            // rows.
            bool ret = true;
            try
            {
                // There is nothing to filter without columns or rows, and returning here keeps the
                // row loop from running on an empty list.
                if ((dataResults.column == null) || (dataResults.column.items.Count == 0) ||
                    (dataResults.row == null) || (dataResults.row.items.Count == 0))
                { 
                    return ret;
                }

                // OptionsActive is checked first, so hints is only read when options are in use. A
                // query carrying this hint is passed through unfiltered.
                if (queryItem.OptionsActive() && queryItem.options.hints.Contains("<PublisherAppList>"))
                { 
                    // Fetching the home page application menu
                    return ret;
                }

                // This is checked before any cache work, so admin requests never touch the shared
                // publish list.
                if (queryMainDetails.userSession.user.adminRights)
                { 
                    // Admin user gets to see everything
                    return ret;
                }

                string msg = "";
                // Each index stays -1 until its output item is found. A -1 later means the column
                // is absent and decides which branch, if any, runs.
                int groupCodeOutputIndex = -1;
                int reportCodeOutputIndex = -1;
                int uniqueCodeOutputIndex = -1;
                int outputIndex = -1;
                int csvPayloadOutputIndex = -1;

                // The position counted here is used directly as an index into each row's cell
                // list, so output items and cells must line up.
                foreach (galrarix.Query.Command.OutputItem eachOutputItem in queryItem.output.items)
                {
                    outputIndex++;
                    // The < 0 guard keeps the first /UniqueCode column when a code path repeats;
                    // the same holds for /GroupCode and /ReportCode below.
                    if ((uniqueCodeOutputIndex < 0) &&
                        (eachOutputItem.codePath.Equals("/UniqueCode")))
                    {
                        uniqueCodeOutputIndex = outputIndex;
                    }
                    if ((groupCodeOutputIndex < 0) &&
                        (eachOutputItem.codePath.Equals("/GroupCode")))
                    {
                        groupCodeOutputIndex = outputIndex;
                    }
                    if ((reportCodeOutputIndex < 0) &&
                        (eachOutputItem.codePath.Equals("/ReportCode")))
                    {
                        reportCodeOutputIndex = outputIndex;
                    }
                    // There is no < 0 guard here, so with several String columns the last one
                    // wins. For example, String columns at positions 1 and 4 leave
                    // csvPayloadOutputIndex at 4.
                    if (eachOutputItem.dataType == galrarix.Schema.Field.CalDataType.String)
                    { 
                        csvPayloadOutputIndex = outputIndex;
                    }
                }

                // defaultDeny is fixed at true and is passed to both ListGet and ListHash.
                bool defaultDeny = true;
                // IsYes decides on the value found for /SecurityMode. This flag is consulted only
                // in the non-CSV branch.
                bool isSecurityModeActivated =
                    galrarix.Library.Data.IsYes(queryItem.filter.FindCodePathValue("/SecurityMode", 0, 0, "Y"));

                if (isCsvMenu)
                {
                    // A CSV menu with no String column has no URL to parse, so its rows are left
                    // as they are.
                    if (csvPayloadOutputIndex == -1) { return ret; }
                }
                else
                {
                    // Filtering needs either a /UniqueCode column or both /GroupCode and
                    // /ReportCode. For example, a result with only /GroupCode skips the check.
                    if ((uniqueCodeOutputIndex == -1) &&
                     ((groupCodeOutputIndex == -1) || (reportCodeOutputIndex == -1)))
                    {
                        // If reportcode and group code are not present
                        // Skipping publisher check
                        return ret;
                    }

                    // When security mode is off, non-CSV results pass unfiltered. CSV menus never
                    // reach this test and are always checked.
                    if (!isSecurityModeActivated) { return ret; }
                }

                // The master cache is loaded from db when it is empty.
                // Once dbPullIntervalSeconds have passed, if the
                // Hash key for the storage.publish table has not changed
                // No need to reload the publisher list from db, 
                // Publish lease timer is extended for duration 
                // dbPullIntervalSeconds.
                double dbPullIntervalSeconds = 60;
                
                // Any exception while loading or refreshing the cache ends the method with false
                // before any row has been removed.
                try
                {
                    // The cache counts as empty when its hash key is blank or the list is null or
                    // has no items. The same test is repeated inside the lock, so only the first
                    // waiting session reloads and the others find the list already filled.
                    if ((_core._publishListCacheHashKey.Length == 0) ||
                        (_core._publishListCache == null) ||
                        (_core._publishListCache.items == null) ||
                        (_core._publishListCache.items.Count == 0))
                    {
                        // Synchronized because many sessions could be fetching this master list together
                        lock (_core._publishListCache)
                        {
                            if ((_core._publishListCacheHashKey.Length == 0) ||
                                (_core._publishListCache == null) ||
                                (_core._publishListCache.items == null) ||
                                (_core._publishListCache.items.Count == 0))
                            {
                                // ListGet fills _core._publishListCache through an out argument.
                                // If it reports failure, the method returns false and no rows are
                                // filtered.
                                if (!galrarix.Query.Library.Publish.ListGet(
                                    _core,
                                    out _core._publishListCache,
                                    defaultDeny,
                                    false,
                                    out msg))
                                {
                                    return false;
                                }
                                // The hash is stored with the list so later refreshes can tell
                                // whether the publish data changed without reloading the whole
                                // list.
                                _core._publishListCacheHashKey =
                                    galrarix.Query.Library
                                    .Publish.ListHash(_core, defaultDeny);

                                // Global publish list will be updated only after 
                                // dbPullIntervalSeconds
                                _core._publishListCacheExpiresAt =
                                    DateTime.Now.AddSeconds(dbPullIntervalSeconds);
                            }
                        }
                    }
                    else if (_core._publishListCacheExpiresAt.CompareTo(DateTime.Now) <= 0)
                    {
                        // This branch is reached only when the cache is loaded and its expiry time
                        // is now or earlier.
                        lock (_core._publishListCache)
                        {
                            //_publishListCacheExpiresAt could have changed
                            //between the first check and now, specially when the server 
                            //has many users (requests).
                            if (_core._publishListCacheExpiresAt.CompareTo(DateTime.Now) <= 0)
                            {
                                // Only the hash is fetched at first; the full list is reloaded
                                // only when this hash differs from the stored key.
                                string publishListCacheHashKey =
                                    galrarix.Query.Library
                                    .Publish.ListHash(_core, defaultDeny);
                                // In both branches the expiry moves forward from the old expiry
                                // time, not from now. An expiry at second 0 that is checked at
                                // second 30 becomes second 60, so the next check can come after
                                // only 30 seconds.
                                if (publishListCacheHashKey.Equals(
                                    _core._publishListCacheHashKey))
                                {
                                    // Publish list has not changed, 
                                    // extend the lease timer.
                                    _core._publishListCacheExpiresAt =
                                        _core._publishListCacheExpiresAt
                                            .AddSeconds(dbPullIntervalSeconds);
                                }
                                else
                                {
                                    // Publisher list was updated
                                    // Pull new list into cache with new lease
                                    _core._publishListCacheExpiresAt =
                                        _core._publishListCacheExpiresAt
                                            .AddSeconds(dbPullIntervalSeconds);
                                    // The new key is stored before ListGet runs. If the reload
                                    // then fails and false is returned, later calls find a
                                    // matching hash and only extend the lease.
                                    _core._publishListCacheHashKey =
                                        publishListCacheHashKey;

                                    if (!galrarix.Query.Library.Publish.ListGet(
                                        _core,
                                        out _core._publishListCache,
                                        defaultDeny,
                                        false,
                                        out msg))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }

                // These hold the current row's report code and group code, which are compared
                // against each publish item's group and code. They are declared outside the loop,
                // so each row overwrites them.
                string connectionReportCode = "";
                string connectionReportCodeGroupCode = "";
                int pos = 0;

                // Rows are walked from last to first so that RemoveAt on the current row does not
                // shift the rows still to be visited.
                for(int iRow = dataResults.row.items.Count - 1; iRow >= 0 ; iRow--)
                {                        
                    galrarix.Query.Data.RowItem eachRowDataItem = dataResults.row.items[iRow];

                    if (isCsvMenu)
                    {
                        try
                        {
                            // The URL is the value in the String column found earlier. Empty cells
                            // and the text "<null>" are skipped, and the row is kept.
                            string url = galrarix.Library.Strings
                                .FormatObject(eachRowDataItem.cell[csvPayloadOutputIndex].value);
                            if ((url.Length == 0) || (url.Equals("<null>"))) { continue; }

                            // Only links carrying a query= parameter are checked. Links containing
                            // /DashPage or /EntryForm are kept without a check.
                            if ((!url.Contains("query=")) ||
                                (url.Contains("/DashPage")) ||
                                (url.Contains("/EntryForm")))
                            { continue; }

                            // Appending "&" gives the last parameter a closing delimiter, so a
                            // query= value at the very end of the URL is still found.
                            url += "&";
                            string leftBlock;
                            string rightBlock;

                            // The parameter may come first in the query string (?query=) or later
                            // (&query=). If neither form is found, the row is kept.
                            if (galrarix.Library.Strings.FindBlock("?query=", "&", ref url,
                                out leftBlock, out rightBlock) ||
                                galrarix.Library.Strings.FindBlock("&query=", "&", ref url,
                                out leftBlock, out rightBlock))
                            {
                                // The rightBlock result is URL-decoded and trimmed, then split at
                                // its first dot. For "Sales.Monthly", pos is 5, so MidZ takes
                                // start 0 with length 5 for the report code and start 6 for the
                                // rest.
                                connectionReportCodeGroupCode = galrarix.Library.Strings
                                    .UrlDecode(rightBlock.Trim());
                                pos = connectionReportCodeGroupCode.IndexOf(".");
                                // The test is pos > 0, not pos >= 0. A value with no dot, or one
                                // starting with a dot, leaves connectionReportCode empty and keeps
                                // the whole value in connectionReportCodeGroupCode.
                                if (pos > 0)
                                {
                                    connectionReportCode = 
                                        galrarix.Library.Strings
                                        .MidZ(connectionReportCodeGroupCode, 0, pos);
                                    connectionReportCodeGroupCode =
                                        galrarix.Library.Strings
                                        .MidZ(connectionReportCodeGroupCode, pos + 1, 1000);
                                }
                                else
                                {
                                    connectionReportCode = "";
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch { }
                    }
                    else if (uniqueCodeOutputIndex >= 0)
                    {
                        // The unique code is split at its first dot in the same way as the CSV URL
                        // value.
                        connectionReportCodeGroupCode =
                            galrarix.Library.Strings.FormatObject(eachRowDataItem
                            .cell[uniqueCodeOutputIndex].value);
                        pos = connectionReportCodeGroupCode.IndexOf(".");
                        if (pos > 0)
                        {
                            connectionReportCode =
                                galrarix.Library.Strings
                                .MidZ(connectionReportCodeGroupCode, 0, pos);
                            connectionReportCodeGroupCode =
                                galrarix.Library.Strings
                                .MidZ(connectionReportCodeGroupCode, pos + 1, 1000);
                        }
                        else
                        {
                            connectionReportCode = "";
                        }
                    }
                    else
                    {
                        // Here connectionReportCode takes the /GroupCode cell and
                        // connectionReportCodeGroupCode takes the /ReportCode cell. They are
                        // compared below with the publish item's group and code respectively,
                        // ignoring case.
                        connectionReportCode =
                            galrarix.Library.Strings.FormatObject(eachRowDataItem
                            .cell[groupCodeOutputIndex].value);
                        connectionReportCodeGroupCode =
                            galrarix.Library.Strings.FormatObject(eachRowDataItem
                            .cell[reportCodeOutputIndex].value);
                    }


                    // The cached list is enumerated under a lock on the same list object that the
                    // refresh code above locks.
                    lock (_core._publishListCache)
                    {
                        foreach (galrarix.Query.Publish.Item eachPublishItem in 
                            _core._publishListCache.items)
                        {
                            // Publish items with no restrict entries are open to everyone and
                            // never remove a row. A restricted item filters rows only when
                            // showInListingOnlyWhenMember is set or the results are a CSV menu.
                            if ((eachPublishItem.security != null) && 
                                (eachPublishItem.security.restrictItems != null) &&
                                (eachPublishItem.security.restrictItems.Count != 0))
                            { 
                                // Restricted report
                                if ((eachPublishItem.security.showInListingOnlyWhenMember) ||
                                    (isCsvMenu))
                                { 
                                    // This report can only be viewed by members in the
                                    // Rest of the reports will be displayed for everyone.
                                    if (connectionReportCode.Equals(eachPublishItem.group, StringComparison.OrdinalIgnoreCase) &&
                                        connectionReportCodeGroupCode.Equals(eachPublishItem.code, StringComparison.OrdinalIgnoreCase))
                                    { 
                                        // At this point, we have found our report's row in cache
                                        // Report DataGridView row can be deleted 
                                        // If this user is not part of membership.

                                        // Let's extract the groups this user is member of.
                                        bool isMember = false;
                                        // In the first pass, a UserGroup restrict entry whose ID
                                        // equals the user's groupID grants access.
                                        foreach (galrarix.Query.Publish.SecurityRestrictItem 
                                            eachSecurityMember in 
                                            eachPublishItem.security.restrictItems)
                                        {
                                            if (eachSecurityMember.category ==
                                                galrarix.Query.Publish.SecurityRestrictItem
                                                .Category.UserGroup)
                                            { 
                                                // Let's check whether this user as UserGroup rights
                                                if (eachSecurityMember.ID.Equals(
                                                    queryMainDetails.userSession.user.groupID))
                                                { 
                                                    // Yes, this user has the UserGroup rights
                                                    isMember = true;
                                                    break;
                                                }
                                            }
                                        }

                                        // The second pass compares every restrict entry's ID with
                                        // the user's own ID, whatever the entry's category.
                                        if (!isMember)
                                        {
                                            // If this user does not appear as member of AccessGroup.
                                            // Let's check all the "Publisher Object" 
                                            // that this user have been granted.
                                            foreach (galrarix.Query.Publish.SecurityRestrictItem 
                                                eachSecurityItem in 
                                                eachPublishItem.security.restrictItems)
                                            { 
                                                // PublishObject ID
                                                if (eachSecurityItem.ID.Equals(
                                                    queryMainDetails.userSession.user.ID))
                                                { 
                                                    // The PublisherObject is part of the list
                                                    isMember = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if ((!isMember) && 
                                            (queryMainDetails.userSession.user != null) &&
                                            (queryMainDetails.userSession.user
                                            .IsWindowsUserGroupMeta()))
                                        { 
                                            // This user is a virtually joined Windows UserGroup MetaUser.
                                            // These very user do not have any ID or GroupID
                                            // And hence, will always fail the test whether
                                            // The logged in user is a member of the report.
                                            // Important feature: If a windows user is a virtually
                                            // Joined MetaUser with 2 different WindowsUserGroup
                                            // Each AD User Group code is suffixed to the MetaUser
                                            // Description with a "+".
                                            string[] commandToken = queryMainDetails.userSession.user
                                                .description.Split('+');

                                            // The server user list is loaded when it is empty,
                                            // before FindCode is used to look up each token.
                                            if (_core.server.user.items.Count == 0) { _core.server.user.Load(); }
                                            // For example, a description "urn+DOM\Sales+DOM\Ops"
                                            // splits into three tokens, and those at indexes 1 and
                                            // 2 are tried.
                                            for (int j = 1; j < commandToken.Length; j++)
                                            { 
                                                // We need to skip 0th index
                                                // Because 0th index contains the URN 
                                                galrarix.Server.User.Item eligibleUser;
                                                string eligibleUserCode = commandToken[j];
                                                // Only tokens containing a backslash are looked up.
                                                // A token found as a server user grants access when
                                                // any restrict entry matches that user's ID or
                                                // groupID.
                                                if (eligibleUserCode.Contains("\\") && 
                                                     _core.server.user
                                                    .FindCode(eligibleUserCode, out eligibleUser))
                                                { 
                                                    // Just by roughly guessing, 
                                                    // this users description must be a Windows Group
                                                    // Call is not to performance centric
                                                    // By chance, if this later logic is taken.
                                                    // A phony code may also be passed to this method
                                                    foreach (galrarix.Query.Publish.SecurityRestrictItem 
                                                        eachSecurityItem in 
                                                        eachPublishItem.security.restrictItems)
                                                    { 
                                                        if (eachSecurityItem.ID.Equals(eligibleUser.ID) ||
                                                            eachSecurityItem.ID.Equals(eligibleUser.groupID))
                                                        {
                                                            // This user is part of the
                                                            // Group that eligible user is a member of.
                                                            isMember = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                                // Scanning of tokens stops once one of them has
                                                // matched.
                                                if (isMember)
                                                {
                                                    break;
                                                }
                                            }
                                        }

                                        // A member keeps the row, and breaking here ends the scan
                                        // of publish items for this row.
                                        if (isMember)
                                        { 
                                            // User is published content member, so this row should be shown.
                                            break;
                                        }

                                        // The row needs to be deleted, user here is not
                                        // a member of the published content
                                        dataResults.row.items.RemoveAt(iRow);
                                        // The row has been removed, so the scan of publish items
                                        // stops and the outer loop moves on to the next lower row.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // This is reached once every row has been checked against the publish list.
                ret = true;
            }
            catch
            {
                // Any exception here, such as a cell index beyond a row's cells, reports failure.
                // Rows already removed before the exception stay removed.
                ret = false;
            }

            return ret;
        }
    }
}
