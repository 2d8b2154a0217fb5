/*
 * Shows a checkable list of the service's user groups and then its users, with the rows whose IDs
 * appear in the incoming list already checked, and on OK rebuilds that list from the checked rows.
 * The constructor only stores the gateway, session and service code. The Load handler uses them to
 * fetch both lists, and ItemAdd turns each record into a row tagged with its Guid, which
 * btOK_Click reads back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Security
{
    /// <summary>
    /// Restricts an item to chosen user groups and users: OK leaves their IDs, comma separated, in _secureList
    /// (empty: no restriction), the list the service matches the signed-in user's ID and group ID against
    /// (018 ReportSecurityAccessIsOK). The last constructor flag's purpose is not clear from its one caller
    /// (false); it is kept and not used.
    /// </summary>
    public class SecurityRestrictUsers : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Both input and output: ItemAdd reads it to pre-check rows and btOK_Click replaces it, so
        /// on Cancel it keeps the constructor's value.
        /// </summary>
        public string _secureList = "";
        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        private string _serviceCode;
        private Localization _localization;

        private ListView lvItems;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public SecurityRestrictUsers(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, string secureList, Localization localization, bool option)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode ?? "";
            // Null becomes "" so the ToLower and Contains calls in ItemAdd never meet null.
            _secureList = secureList ?? "";
            _localization = localization;
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.lvItems = new ListView();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.pnBottom.SuspendLayout();
            this.SuspendLayout();

            this.lvItems.Dock = DockStyle.Fill;
            this.lvItems.View = View.Details;
            this.lvItems.CheckBoxes = true;
            this.lvItems.FullRowSelect = true;
            this.lvItems.Columns.Add("Code", 160);
            this.lvItems.Columns.Add("Description", 240);
            this.lvItems.Groups.Add("Groups", "User Groups");
            this.lvItems.Groups.Add("Users", "Users");

            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(276, 8);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(356, 8);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Size = new Size(440, 40);
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(440, 360);
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.pnBottom);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Security";
            this.Load += new EventHandler(this.SecurityRestrictUsers_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void SecurityRestrictUsers_Load(object sender, EventArgs e)
        {
            try
            {
                if (_localization != null)
                {
                    this.Text = _localization.GetText("Security");
                    btOK.Text = _localization.GetText("OK");
                    btCancel.Text = _localization.GetText("Cancel");
                }
                galrarix.Types.UserGroup.List groups;
                // Each list is skipped when its GetList call returns false, so one failure leaves
                // that section empty without hiding the other.
                if (_gateway.server.userGroups.GetList(_userSessionID, _serviceCode, out groups))
                {
                    foreach (galrarix.Types.UserGroup.Item group in groups.items) ItemAdd("Groups", group.ID, group.code, group.description);
                }
                galrarix.Types.User.List users;
                if (_gateway.server.user.GetList(_userSessionID, _serviceCode, out users))
                {
                    foreach (galrarix.Types.User.Item user in users.items) ItemAdd("Users", user.ID, user.code, user.description);
                }
            }
            catch (Exception ex)
            {
                // The error is shown and swallowed; the dialog still opens with whatever rows were
                // added before it.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ItemAdd(string group, Guid id, string code, string description)
        {
            ListViewItem row = new ListViewItem(new string[] { code, description }, lvItems.Groups[group]);
            row.Tag = id;
            // Case-insensitive substring search: a row is checked when its Guid text occurs
            // anywhere in the list, so the order of IDs and any spaces around the commas do not
            // matter.
            row.Checked = _secureList.ToLower().Contains(id.ToString().ToLower());
            lvItems.Items.Add(row);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            string list = "";
            foreach (ListViewItem row in lvItems.Items)
            {
                // Joins in display order with no leading or trailing comma, e.g. two checked rows
                // give "id1,id2"; no checked row gives "".
                if (row.Checked) list += (list.Length > 0 ? "," : "") + row.Tag.ToString();
            }
            _secureList = list;
            // DialogResult is set before Close so ShowDialog returns OK and the caller knows to
            // read _secureList.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion Methods
    }
}
