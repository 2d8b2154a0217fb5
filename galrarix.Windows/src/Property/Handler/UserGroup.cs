/*
 * Exposes a user group's editable details as property-grid rows. Every getter and setter chooses
 * between the gateway copy and the server record, using one flag fixed when the grid is built. The
 * attribute rows cover code, description, e-mail, Windows group and disabled. The quota rows are
 * plain integers whose descriptions say that zero means no limit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a user group (the server's own record, or the gateway's copy of it): code, description, e-mail, Windows group, disabled and the query quotas.
    /// </summary>
    public class UserGroup : Rows
    {
        private galrarix.Server.UserGroup.DetailsEdit _item;

        public UserGroup(galrarix.Server.UserGroup.DetailsEdit item, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // Decided once, here: if itemGateway is set at construction, every row reads and
            // writes the gateway copy and never the server record, even if itemGateway changes
            // later.
            bool gw = item.itemGateway != null;
            // The group code is shown from whichever record gw selects, but no setter is passed.
            Row("Attributes", "Code", typeof(string), "Group code", () => gw ? _item.itemGateway.code : _item.item.code, null);
            Row("Attributes", "Description", typeof(string), "Description", () => gw ? _item.itemGateway.description : _item.item.description, v => { if (gw) _item.itemGateway.description = v.ToString(); else _item.item.description = v.ToString(); });
            // E-mail and Windows group are trimmed before they are stored; the description is
            // stored as typed.
            Row("Attributes", "Email", typeof(string), "E-mail address", () => gw ? _item.itemGateway.email : _item.item.email, v => { if (gw) _item.itemGateway.email = v.ToString().Trim(); else _item.item.email = v.ToString().Trim(); });
            Row("Attributes", "WindowsGroup", typeof(string), "Windows group whose members belong to this group", () => gw ? _item.itemGateway.windowsGroup : _item.item.windowsGroup, v => { if (gw) _item.itemGateway.windowsGroup = v.ToString().Trim(); else _item.item.windowsGroup = v.ToString().Trim(); });
            // The boxed grid value is cast straight to bool, so the row's type must stay
            // typeof(bool).
            Row("Attributes", "Disabled", typeof(bool), "Members of a disabled group cannot sign on.", () => gw ? _item.itemGateway.disabled : _item.item.disabled, v => { if (gw) _item.itemGateway.disabled = (bool)v; else _item.item.disabled = (bool)v; });
            // Each quota setter casts the boxed value to int, matching the row type typeof(int). A
            // stored 0 is what the row description calls no limit.
            Row("Quota", "QueryMaxRows", typeof(int), "Most rows a query returns (0 no limit)", () => gw ? _item.itemGateway.quotaQueryMaxRows : _item.item.quotaQueryMaxRows, v => { if (gw) _item.itemGateway.quotaQueryMaxRows = (int)v; else _item.item.quotaQueryMaxRows = (int)v; });
            Row("Quota", "QueryMaxSec", typeof(int), "Longest a query runs in seconds (0 no limit)", () => gw ? _item.itemGateway.quotaQueryMaxSec : _item.item.quotaQueryMaxSec, v => { if (gw) _item.itemGateway.quotaQueryMaxSec = (int)v; else _item.item.quotaQueryMaxSec = (int)v; });
            Row("Quota", "SubQueryMaxNum", typeof(int), "Most sub-queries a query runs (0 no limit)", () => gw ? _item.itemGateway.quotaSubQueryMaxNum : _item.item.quotaSubQueryMaxNum, v => { if (gw) _item.itemGateway.quotaSubQueryMaxNum = (int)v; else _item.item.quotaSubQueryMaxNum = (int)v; });
            Row("Quota", "SubQueryMaxSec", typeof(int), "Longest the sub-queries run in seconds (0 no limit)", () => gw ? _item.itemGateway.quotaSubQueryMaxSec : _item.item.quotaSubQueryMaxSec, v => { if (gw) _item.itemGateway.quotaSubQueryMaxSec = (int)v; else _item.item.quotaSubQueryMaxSec = (int)v; });
        }
    }
}
