/*
 * Exposes one user record as property-grid rows grouped under Attributes and Security. The
 * constructor registers each field through Row with a getter and, for editable fields, a setter.
 * Every getter and setter picks between the gateway copy and the server record.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a user (the server's own record, or the gateway's copy of it): code, description, e-mail, Windows account, language, disabled and administrator rights.
    /// </summary>
    public class User : Rows
    {
        /// <summary>
        /// Holds the edited record; every getter and setter reads or writes through this field.
        /// </summary>
        private galrarix.Server.User.DetailsEdit _item;

        public User(galrarix.Server.User.DetailsEdit item, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // Captured once by every lambda, so later changes to itemGateway don't switch which
            // copy the rows use.
            bool gw = item.itemGateway != null;
            // The setter is null, so the user name has no write path through this row.
            Row("Attributes", "Code", typeof(string), "User name", () => gw ? _item.itemGateway.code : _item.item.code, null);
            Row("Attributes", "Description", typeof(string), "Full name", () => gw ? _item.itemGateway.description : _item.item.description, v => { if (gw) _item.itemGateway.description = v.ToString(); else _item.item.description = v.ToString(); });
            // E-mail, Windows account and language are trimmed before storing, so " a@b " is
            // stored as "a@b"; the description is stored as entered.
            Row("Attributes", "Email", typeof(string), "E-mail address", () => gw ? _item.itemGateway.email : _item.item.email, v => { if (gw) _item.itemGateway.email = v.ToString().Trim(); else _item.item.email = v.ToString().Trim(); });
            Row("Attributes", "WindowsUser", typeof(string), "Windows account that signs on as this user", () => gw ? _item.itemGateway.windowsUser : _item.item.windowsUser, v => { if (gw) _item.itemGateway.windowsUser = v.ToString().Trim(); else _item.item.windowsUser = v.ToString().Trim(); });
            Row("Attributes", "LanguageCode", typeof(string), "Language of the user's windows", () => gw ? _item.itemGateway.languageCode : _item.item.languageCode, v => { if (gw) _item.itemGateway.languageCode = v.ToString().Trim(); else _item.item.languageCode = v.ToString().Trim(); });
            // The boolean setters cast the incoming value directly, so it must already be a bool.
            Row("Security", "Disabled", typeof(bool), "A disabled user cannot sign on.", () => gw ? _item.itemGateway.disabled : _item.item.disabled, v => { if (gw) _item.itemGateway.disabled = (bool)v; else _item.item.disabled = (bool)v; });
            Row("Security", "AdminRights", typeof(bool), "The user administers the site.", () => gw ? _item.itemGateway.adminRights : _item.item.adminRights, v => { if (gw) _item.itemGateway.adminRights = (bool)v; else _item.item.adminRights = (bool)v; });
        }
    }
}
