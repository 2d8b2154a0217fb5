/*
 * Lists the service's security roles through the base list window, and edits, saves and deletes
 * them through the gateway's query service. ItemsDisplay fetches the roles and adds one row per
 * role. ItemEdit shows a modal property-grid dialog and commits the role, and ItemDelete removes a
 * role by its unique code. When EditSetup has asked for a new role, the Shown handler creates it
 * once the window is visible and opens it in ItemEdit. The dialog's Security button runs
 * RestrictItemsEdit, which rebuilds the role's user and group list from the security window's
 * picks, telling groups from users by the service's group list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// The service's security roles. A role opens in a property editor (its users and groups in the security window) and is saved on the service;
    /// a new role starts on _defaultCodePath, and the role whose code paths hold _startWithCodePath is selected.
    /// </summary>
    public class QuerySecurityRoles : galrarix.Windows.Lookup.ListWindow
    {
        /// <summary>
        /// Code paths given to a new role when _startWithCodePath is empty, and to the role
        /// ItemEdit creates when it is passed no item.
        /// </summary>
        public string _defaultCodePath = "";
        /// <summary>
        /// When not empty, it seeds a new role's code paths and also selects, in ItemsDisplay,
        /// every row whose code paths contain it as a substring.
        /// </summary>
        public string _startWithCodePath = "";
        /// <summary>
        /// Set by EditSetup and cleared the first time the Shown handler reads it, so the new-role
        /// editor opens at most once.
        /// </summary>
        private bool _createNew;

        public QuerySecurityRoles(Guid userSessionID, string serviceCode, galrarix.Gateway.Main gateway, Localization localization)
            : base(gateway, userSessionID, serviceCode)
        {
            // Creating the role on Shown rather than in the constructor lets the editor open as a
            // dialog owned by, and centred on, a window that is already on screen.
            this.Shown += new EventHandler(this.QuerySecurityRoles_Shown);
        }

        /// <summary>
        /// Opens the window on a new role for a field: its code paths start at the field's (_startWithCodePath).
        /// </summary>
        public void EditSetup(bool createNew, Guid fieldID, string fieldCode, galrarix.Query.Command.Item queryItem, object parentItem, bool readOnly)
        {
            // The flag is only stored here. EditSetup must run before the window is shown, because
            // the Shown handler reads the flag just once.
            _createNew = createNew;
        }

        private void QuerySecurityRoles_Shown(object sender, EventArgs e)
        {
            if (!_createNew) return;
            // Cleared before the editor opens, so a later Shown event cannot start a second new
            // role.
            _createNew = false;
            galrarix.Query.SecurityRole.Item role = new galrarix.Query.SecurityRole.Item();
            // A non-empty _startWithCodePath wins: with it set to Sales the new role's codePaths
            // is Sales, and with it empty the role takes _defaultCodePath.
            role.codePaths = _startWithCodePath.Length > 0 ? _startWithCodePath : _defaultCodePath;
            // Display is called only when ItemEdit returns true, that is, when the user pressed OK
            // and the commit succeeded. A cancel or a failed commit leaves the list as it was.
            if (ItemEdit(role)) Display();
        }

        protected override string TitleCode { get { return "Audit"; } }
        protected override string IconKey { get { return "Audit"; } }

        protected override bool ItemsDisplay(out string errorMessage)
        {
            galrarix.Query.SecurityRole.List list;
            // On a gateway failure no rows are added, and false goes back with the gateway's
            // errorMessage.
            if (!_gateway.query.SecurityRoleListGet(_userSessionID, _serviceCode, out list, out errorMessage)) return false;
            foreach (galrarix.Query.SecurityRole.Item item in list.items)
            {
                RowAdd(item, item.codeUnique, item.description, item.codePaths);
                // Contains is an ordinal, case-sensitive substring test on the codePaths string,
                // so a start path Sales also matches codePaths PreSales. The row RowAdd has just
                // appended is the last item, and several rows can end up selected.
                if (_startWithCodePath.Length > 0 && item.codePaths.Contains(_startWithCodePath)) lvItems.Items[lvItems.Items.Count - 1].Selected = true;
            }
            return true;
        }

        protected override bool ItemEdit(object item)
        {
            galrarix.Query.SecurityRole.Item role = item as galrarix.Query.SecurityRole.Item;
            // A null item, from an add rather than an edit, gets a fresh role on _defaultCodePath
            // before the dialog opens.
            if (role == null && item == null)
            {
                role = new galrarix.Query.SecurityRole.Item();
                role.codePaths = _defaultCodePath;
            }
            using (Form editor = new Form())
            {
                PropertyGrid grid = new PropertyGrid();
                grid.Dock = DockStyle.Fill;
                // The grid shows the _bag of a SecurityRole property handler built on role; the
                // commit below sends role itself.
                grid.SelectedObject = new galrarix.Windows.Property.Handler.SecurityRole(role, null)._bag;
                Button btUsers = new Button();
                btUsers.Name = "btUsers";
                btUsers.Text = _localization.GetText("Security");
                btUsers.Dock = DockStyle.Bottom;
                // The Security button changes role's restrict list in memory at once. If the
                // dialog is then cancelled, that change is not committed.
                btUsers.Click += (sender, e) => RestrictItemsEdit(role);
                Button btOK = new Button();
                btOK.Text = _localization.GetText("OK");
                btOK.Dock = DockStyle.Bottom;
                btOK.DialogResult = DialogResult.OK;
                // Docked controls are laid out from the last added to the first, so btOK takes the
                // very bottom, btUsers sits above it and the grid fills what is left.
                editor.Controls.Add(grid);
                editor.Controls.Add(btUsers);
                editor.Controls.Add(btOK);
                editor.AcceptButton = btOK;
                editor.Text = role.codeUnique;
                editor.ClientSize = new Size(480, 520);
                editor.StartPosition = FormStartPosition.CenterParent;
                // Closing the dialog any way but OK returns false before the commit, so nothing is
                // saved.
                if (editor.ShowDialog(this) != DialogResult.OK) return false;
            }
            string errorMessage;
            // New and existing roles go through the same commit call.
            if (!_gateway.query.SecurityRoleCommit(_userSessionID, _serviceCode, role, out errorMessage))
            {
                // The failure text is shown with the role's code as caption, and returning false
                // keeps the caller from redisplaying the list.
                MessageBox.Show(errorMessage, role.codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The users and groups the role applies to, picked in the security window (a picked ID of a group is a group).
        /// </summary>
        private void RestrictItemsEdit(galrarix.Query.SecurityRole.Item role)
        {
            string list = "";
            // The current restrict IDs become one comma-separated string of GUID text, for example
            // two entries give "id1,id2". This string seeds the security window.
            foreach (galrarix.Query.SecurityRole.SecurityRestrictItem restrictItem in role.security.restrictItems) list += (list.Length > 0 ? "," : "") + restrictItem.ID.ToString();
            using (galrarix.Windows.Security.SecurityRestrictUsers dlg = new galrarix.Windows.Security.SecurityRestrictUsers(_gateway, _userSessionID, _serviceCode, list, _localization, false))
            {
                // On cancel the role keeps its old restrict list untouched.
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                galrarix.Types.UserGroup.List groups;
                // If the group list cannot be fetched, an empty list is used, so every picked ID
                // is then recorded as a user.
                if (!_gateway.server.userGroups.GetList(_userSessionID, _serviceCode, out groups)) groups = new galrarix.Types.UserGroup.List();
                // The list is replaced, not merged: IDs missing from the window's result are
                // dropped.
                role.security.restrictItems.Clear();
                // RemoveEmptyEntries skips empty pieces, so an empty result or a doubled comma
                // adds nothing for them.
                foreach (string id in dlg._secureList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // new Guid throws FormatException on text that is not a GUID, and by then the
                    // list has already been cleared.
                    Guid restrictID = new Guid(id);
                    // An ID found among the service's user groups is stored as Category.Group; any
                    // other ID is stored as Category.User.
                    role.security.restrictItems.Add(new galrarix.Query.SecurityRole.SecurityRestrictItem(groups.items.Exists(g => g.ID.Equals(restrictID)) ? galrarix.Query.SecurityRole.SecurityRestrictItem.Category.Group : galrarix.Query.SecurityRole.SecurityRestrictItem.Category.User, restrictID));
                }
            }
        }

        protected override bool ItemDelete(object item, out string errorMessage)
        {
            // The role is deleted by its unique code, and the gateway's errorMessage is handed
            // back to the base window.
            return _gateway.query.SecurityRoleDelete(_userSessionID, _serviceCode, ((galrarix.Query.SecurityRole.Item)item).codeUnique, out errorMessage);
        }
    }
}
