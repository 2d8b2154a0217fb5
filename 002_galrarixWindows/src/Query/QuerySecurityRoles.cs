using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// The service's security roles. A role opens in a plain property editor and is saved on the service;
    /// a new role starts on _defaultCodePath, and the role whose code paths hold _startWithCodePath is selected.
    /// </summary>
    public class QuerySecurityRoles : galrarix.Windows.Lookup.ListWindow
    {
        public string _defaultCodePath = "";
        public string _startWithCodePath = "";
        private bool _createNew;

        public QuerySecurityRoles(Guid userSessionID, string serviceCode, galrarix.Gateway.Main gateway, Localization localization)
            : base(gateway, userSessionID, serviceCode)
        {
            this.Shown += new EventHandler(this.QuerySecurityRoles_Shown);
        }

        /// <summary>
        /// Opens the window on a new role for a field: its code paths start at the field's (_startWithCodePath).
        /// </summary>
        public void EditSetup(bool createNew, Guid fieldID, string fieldCode, galrarix.Query.Command.Item queryItem, object parentItem, bool readOnly)
        {
            _createNew = createNew;
        }

        private void QuerySecurityRoles_Shown(object sender, EventArgs e)
        {
            if (!_createNew) return;
            _createNew = false;
            galrarix.Query.SecurityRole.Item role = new galrarix.Query.SecurityRole.Item();
            role.codePaths = _startWithCodePath.Length > 0 ? _startWithCodePath : _defaultCodePath;
            if (ItemEdit(role)) Display();
        }

        protected override string TitleCode { get { return "Audit"; } }
        protected override string IconKey { get { return "Audit"; } }

        protected override bool ItemsDisplay(out string errorMessage)
        {
            galrarix.Query.SecurityRole.List list;
            if (!_gateway.query.SecurityRoleListGet(_userSessionID, _serviceCode, out list, out errorMessage)) return false;
            foreach (galrarix.Query.SecurityRole.Item item in list.items)
            {
                RowAdd(item, item.codeUnique, item.description, item.codePaths);
                if (_startWithCodePath.Length > 0 && item.codePaths.Contains(_startWithCodePath)) lvItems.Items[lvItems.Items.Count - 1].Selected = true;
            }
            return true;
        }

        protected override bool ItemEdit(object item)
        {
            galrarix.Query.SecurityRole.Item role = item as galrarix.Query.SecurityRole.Item;
            if (role == null && item == null)
            {
                role = new galrarix.Query.SecurityRole.Item();
                role.codePaths = _defaultCodePath;
            }
            using (Form editor = new Form())
            {
                PropertyGrid grid = new PropertyGrid();
                grid.Dock = DockStyle.Fill;
                grid.SelectedObject = role;
                Button btOK = new Button();
                btOK.Text = _localization.GetText("OK");
                btOK.Dock = DockStyle.Bottom;
                btOK.DialogResult = DialogResult.OK;
                editor.Controls.Add(grid);
                editor.Controls.Add(btOK);
                editor.AcceptButton = btOK;
                editor.Text = role.codeUnique;
                editor.ClientSize = new Size(480, 520);
                editor.StartPosition = FormStartPosition.CenterParent;
                if (editor.ShowDialog(this) != DialogResult.OK) return false;
            }
            string errorMessage;
            if (!_gateway.query.SecurityRoleCommit(_userSessionID, _serviceCode, role, out errorMessage))
            {
                MessageBox.Show(errorMessage, role.codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        protected override bool ItemDelete(object item, out string errorMessage)
        {
            return _gateway.query.SecurityRoleDelete(_userSessionID, _serviceCode, ((galrarix.Query.SecurityRole.Item)item).codeUnique, out errorMessage);
        }
    }
}
