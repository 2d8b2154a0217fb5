/*
 * Edits two named-user license lists, one for full users and one for web channel users, shown one
 * entry per line in two text boxes. In gateway mode the lists are read and written through the
 * gateway's siteSetup calls with the session id and service code; otherwise they go through the
 * core's user service. Display loads both boxes while _displayMode is set, so the TextChanged
 * handlers only recount and do not treat the load as an edit. Later edits enable Apply and clear a
 * flag on the parent SiteSetup form. Values are saved on Apply, on Leave and on ControlRemoved,
 * and the Add buttons append users picked from a cached checklist.
 */
using galrarix.Library;
using galrarix.Schema.Product;
using galrarix.Windows.Lookup;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
    public partial class EditLicenseNamedUsers : UserControl
    {
        private Core _core;
        private galrarix.Gateway.Main _gateway;
        private bool _gatewayMode;
        private Guid _userSessionId;
        private string _serviceCode = "";
        private SiteSetup _siteSetupForm;
        private Localization _localization;
        /// <summary>
        /// These two hold the license limits that the counters compare against. The TextChanged
        /// handlers try _licenceSite first and fall back to _licenceSiteGateway, and either may be
        /// null.
        /// </summary>
        private Licence _licenceSite = null;
        private galrarix.Types.Product.Licence _licenceSiteGateway = null;
        /// <summary>
        /// Built on the first Add click and kept for the life of the control, so later Add clicks
        /// reuse the same items and do not query the server again.
        /// </summary>
        private List<Lookup.Item> _userListAdd;
        /// <summary>
        /// True only while Display fills the text boxes, so the TextChanged handlers can tell a
        /// load from a user edit.
        /// </summary>
        private bool _displayMode;

        /// <summary>
        /// InitializeComponent runs first so the designer controls exist. Which of core or gateway
        /// is used later depends on gatewayMode, and the unused one is never touched by this class.
        /// </summary>
        public EditLicenseNamedUsers(Guid userSessionId, string serviceCode, Core core, galrarix.Gateway.Main gateway, bool gatewayMode, galrarix.Schema.Product.Licence licenceSite, galrarix.Types.Product.Licence licenceSiteGateway, galrarix.Windows.Localization localization, SiteSetup siteSetupForm)
        {
            InitializeComponent();

            this._core = core;
            this._gateway = gateway;
            this._gatewayMode = gatewayMode;
            this._localization = localization;
            this._userSessionId = userSessionId;
            this._serviceCode = serviceCode;
            this._siteSetupForm = siteSetupForm;

            this._licenceSite = licenceSite;
            this._licenceSiteGateway = licenceSiteGateway;
        }

        /// <summary>
        /// Without a localization object, the key itself is returned as the text.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (this._localization == null)
                return text;
            else
                return this._localization.GetText(text);
        }

        /// <summary>
        /// Without localization, p1 is joined after a space, and TrimStart drops that space when p1
        /// is empty: "Add" with "x" gives "Add x", while "Add" with "" gives "Add".
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (this._localization == null)
                return text + (" " + p1).TrimStart();
            else
                return this._localization.GetText(text, p1);
        }

        /// <summary>
        /// The boolean passed to LicenseNamedListGet selects the list: false loads the full-user
        /// list and true loads the web channel list.
        /// </summary>
        public void Display()
        {
            try
            {
                this._displayMode = true;
                this._localization.TranslateWinForm(this, null);

                // This appends the translated hint to the warning text rather than replacing it.
                this.lbAdGroupsAndUsersWarning.Text += "  " + this._localization.GetText("LicenseNamedUserFullAllocHint");

                if (this._gatewayMode)
                {
                    txFullUsers.Text = Strings.GroomCrLfForTextBox(this._gateway.server.siteSetup.LicenseNamedListGet(this._userSessionId, this._serviceCode, false));
                    txWebUsers.Text = Strings.GroomCrLfForTextBox(this._gateway.server.siteSetup.LicenseNamedListGet(this._userSessionId, this._serviceCode, true));
                }
                else
                {
                    txFullUsers.Text = Strings.GroomCrLfForTextBox(this._core.server.user.LicenseNamedListGet(false));
                    txWebUsers.Text = Strings.GroomCrLfForTextBox(this._core.server.user.LicenseNamedListGet(true));
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // This runs even when loading fails. Clearing the flag makes later typing count as
                // an edit, and Apply is disabled because the boxes now match what was loaded.
                this._displayMode = false;
                this.btApply.Enabled = false;
            }
        }

        /// <summary>
        /// Each list is passed through Strings.GroomCrLfDuplications before being stored, with the
        /// same false/true list selector as Display. Exceptions are reported here and not rethrown,
        /// so the callers' own catch blocks only see errors from the reporting itself.
        /// </summary>
        public void SaveValues()
        {
            try
            {
                if (this._gatewayMode)
                {
                    this._gateway.server.siteSetup.LicenseNamedListSet(this._userSessionId, this._serviceCode, false, Strings.GroomCrLfDuplications(this.txFullUsers.Text));
                    this._gateway.server.siteSetup.LicenseNamedListSet(this._userSessionId, this._serviceCode, true, Strings.GroomCrLfDuplications(this.txWebUsers.Text));
                }
                else
                {
                    this._core.server.user.LicenseNamedListSet(false, Strings.GroomCrLfDuplications(this.txFullUsers.Text));
                    this._core.server.user.LicenseNamedListSet(true, Strings.GroomCrLfDuplications(this.txWebUsers.Text));
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        #region Event

        /// <summary>
        /// This saves every time focus leaves the control, whether or not Apply is enabled.
        /// </summary>
        private void EditLicenseNamedUsers_Leave(object sender, EventArgs e)
        {
            try
            {
                this.SaveValues();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// This fires when a child control is removed from this control, and it saves then as well.
        /// </summary>
        private void EditLicenseNamedUsers_ControlRemoved(object sender, ControlEventArgs e)
        {
            try
            {
                this.SaveValues();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txFullUsers_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Only user edits reach this block; Display's load is skipped by the flag. The
                // block is what enables Apply and clears the allocation check on the parent form.
                if (this._displayMode == false)
                {
                    this._siteSetupForm._licenseNamedUserAllocationCheck = false;
                    this.btApply.Enabled = true; //Make sure we display the Save button
                }

                this.lbFullCount.Text = "";
                this.lbFullCount.ForeColor = Color.Black;

                // Turning every "\r" into "\n" makes "\r\n" produce empty pieces, and the trim
                // test skips them. For example, "a\r\n\r\nb\r\n" splits into a, four empty pieces,
                // b and two more empty pieces, which counts as 2.
                string[] lines = this.txFullUsers.Text.Replace("\r", "\n").Split('\n');
                int count = 0;

                foreach (string line in lines)
                {
                    if (line.Trim().Length > 0)
                        count++;
                }

                // A limit is shown only when it is above zero. For example, with 6 lines and
                // userCount 5 the label shows "6 / 5" in red. When neither licence gives a limit,
                // the bare count is always shown in red.
                if (this._licenceSite != null && this._licenceSite.userCount > 0)
                {
                    this.lbFullCount.Text = count.ToString() + " / " + this._licenceSite.userCount.ToString();
                    if (count > this._licenceSite.userCount)
                        this.lbFullCount.ForeColor = Color.Red;
                }
                else if (this._licenceSiteGateway != null && this._licenceSiteGateway.userCount > 0)
                {
                    this.lbFullCount.Text = count.ToString() + " / " + this._licenceSiteGateway.userCount.ToString();
                    if (count > this._licenceSiteGateway.userCount)
                        this.lbFullCount.ForeColor = Color.Red;
                }
                else
                {
                    this.lbFullCount.Text = count.ToString();
                    this.lbFullCount.ForeColor = Color.Red;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// This mirrors txFullUsers_TextChanged but counts against userCountWebChannel instead of
        /// userCount.
        /// </summary>
        private void txWebUsers_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._displayMode == false)
                {
                    this._siteSetupForm._licenseNamedUserAllocationCheck = false;
                    this.btApply.Enabled = true; //Make sure we display the Save button
                }

                this.lbWebCount.Text = "";
                this.lbWebCount.ForeColor = Color.Black;

                string[] lines = this.txWebUsers.Text.Replace("\r", "\n").Split('\n');
                int count = 0;

                foreach (string line in lines)
                {
                    if (line.Trim().Length > 0)
                        count++;
                }

                if (this._licenceSite != null && this._licenceSite.userCountWebChannel > 0)
                {
                    this.lbWebCount.Text = count.ToString() + " / " + this._licenceSite.userCountWebChannel.ToString();
                    if (count > this._licenceSite.userCountWebChannel)
                        this.lbWebCount.ForeColor = Color.Red;
                }
                else if (this._licenceSiteGateway != null && this._licenceSiteGateway.userCountWebChannel > 0)
                {
                    this.lbWebCount.Text = count.ToString() + " / " + this._licenceSiteGateway.userCountWebChannel.ToString();
                    if (count > this._licenceSiteGateway.userCountWebChannel)
                        this.lbWebCount.ForeColor = Color.Red;
                }
                else
                {
                    this.lbWebCount.Text = count.ToString();
                    this.lbWebCount.ForeColor = Color.Red;
                }
            }
            catch
            {
            }
        }

        private void gpNamedUsers_Resize(object sender, EventArgs e)
        {
            try
            {
                // Each half takes half the outer width less 20, and the web box sits 10 pixels to
                // the right of the full box. For example, a width of 649 gives 304 for each box,
                // and with the full box's Left at 7 the web box's Left becomes 321.
                this.gpFullLicense.Width = this.gpNamedUsers.Width / 2 - 20;
                this.gpWebLicense.Width = this.gpFullLicense.Width;
                this.gpWebLicense.Left = this.gpFullLicense.Left + this.gpFullLicense.Width + 10;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The webChannel argument chooses the target box and the dialog title prefix; everything
        /// else is shared between the two Add buttons.
        /// </summary>
        private void UserAddSelected(bool webChannel)
        {
            try
            {
                string existingUsers = this.txFullUsers.Text;
                string userType = this.gpFullLicense.Text + " - ";
                if (webChannel == true)
                {
                    userType = this.gpWebLicense.Text + " - ";
                    existingUsers = this.txWebUsers.Text;
                }

                // This turns the current text into a lowercase, space-free list with one name per
                // line, framed by newlines, so the later Contains test only matches whole lines.
                // For example, "Bob\r\nX\\Ann" becomes "\nbob\nx\\ann\n". The list is taken once,
                // before any appends are made.
                existingUsers = "\n" + existingUsers.Replace("\r\n", "\n").Replace("\r\n", "\n").Replace("\r", "\n").Replace("\t", "\n").Replace(" ", "").ToLower() + "\n";


                // If the gateway's GetList returns false, the cache stays empty but non-null, so
                // later clicks do not ask again.
                if (this._userListAdd == null)
                {
                    this._userListAdd = new List<Lookup.Item>();

                    if (this._gatewayMode)
                    {
                        galrarix.Types.User.List userList;
                        if (this._gateway.server.user.GetList(this._userSessionId, this._serviceCode, out userList))
                        {
                            foreach (galrarix.Types.User.Item user in userList.items)
                            {
                                string description = user.code;

                                if (user.description.Length > 0)
                                    description += " - " + user.description;

                                Lookup.Item item = new Lookup.Item(user.code, description, "", user);

                                // Codes that contain a backslash get the "UserWindows" icon; all
                                // other codes get "User".
                                if (user.code.Contains("\\"))
                                    item.iconKey = "UserWindows";
                                else
                                    item.iconKey = "User";

                                this._userListAdd.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // This sorts the core's own user list in place, so its order also changes
                        // for any other code that uses it.
                        this._core.server.user.items.Sort();
                        foreach (galrarix.Server.User.Item user in this._core.server.user.items)
                        {
                            string description = user.code;

                            if (user.description.Length > 0)
                                description += " - " + user.description;

                            Lookup.Item item = new Lookup.Item(user.code, description, "", user);
                            if (user.code.Contains("\\"))
                                item.iconKey = "UserWindows";
                            else
                                item.iconKey = "User";

                            this._userListAdd.Add(item);
                        }
                    }
                }

                //Reset the selection flag
                foreach (Lookup.Item item in this._userListAdd)
                {
                    // The cached items keep their selected state from the previous dialog, so each
                    // item is cleared before the dialog is shown again.
                    item.selected = false;
                }


                //Let the user pick the users to add
                Lookup.List dialog = new Lookup.List(userType + LanguageTextGet("UserAddSelected"), this._userListAdd, null, Lookup.List.Mode.CheckList, this._localization);
                // The counting and appending that follow depend on the dialog marking the chosen
                // items through their selected field.
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                //Count the selected items
                int selected = 0;
                foreach (Lookup.Item item in this._userListAdd)
                {
                    if (item.selected)
                        selected++;
                }
                if (selected == 0)
                    return;

                //Append the selected users
                foreach (Lookup.Item item in this._userListAdd)
                {
                    if (item.selected)
                    {
                        galrarix.Types.User.Item user = null;

                        // A tag holds a Server.User.Item when it came from the core, which is
                        // converted with Transfer(true), or a Types.User.Item when it came from
                        // the gateway. Any other tag leaves user null and the item is skipped.
                        if (item.tag is Server.User.Item)
                        {
                            Server.User.Item itemUser = item.tag as Server.User.Item;
                            if (itemUser == null)
                                continue;

                            user = itemUser.Transfer(true);
                        }
                        else
                        {
                            user = item.tag as galrarix.Types.User.Item;
                        }

                        if (user != null)
                        {
                            // The match ignores case, spaces and surrounding whitespace, so "Bob "
                            // is skipped when "bob" is already listed. The code that gets
                            // appended, however, is user.code as it stands.
                            if (existingUsers.Contains("\n" + user.code.Trim().Replace(" ", "").ToLower() + "\n") == false)
                            {
                                if (webChannel)
                                {
                                    // A line break is added first if the box does not already end
                                    // with one, so the new code starts on its own line. Each
                                    // append fires TextChanged, which recounts the list and
                                    // enables Apply.
                                    if (this.txWebUsers.Text.Length > 0 && this.txWebUsers.Text.EndsWith("\r\n") == false)
                                        this.txWebUsers.Text += "\r\n";

                                    this.txWebUsers.Text += user.code + "\r\n";
                                }
                                else
                                {
                                    if (this.txFullUsers.Text.Length > 0 && this.txFullUsers.Text.EndsWith("\r\n") == false)
                                        this.txFullUsers.Text += "\r\n";

                                    this.txFullUsers.Text += user.code + "\r\n";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btFullUserAdd_Click(object sender, EventArgs e)
        {
            try
            {
                this.UserAddSelected(false);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btWebUserAdd_Click(object sender, EventArgs e)
        {
            try
            {
                this.UserAddSelected(true);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btApply_Click(object sender, EventArgs e)
        {
            try
            {
                // Apply is disabled before saving, and the next user edit enables it again through
                // the TextChanged handlers.
                this._siteSetupForm._licenseNamedUserAllocationCheck = false;
                this.btApply.Enabled = false;

                this.SaveValues();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// This handler is empty but is subscribed in the designer, so removing it also means
        /// removing that subscription.
        /// </summary>
        private void lbAdGroupsAndUsersWarning_Click(object sender, EventArgs e)
        {

        }

        private void gpNamedUsers_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This clears the designer's "###" placeholders. The TextChanged handlers fill in the
        /// labels once text is loaded.
        /// </summary>
        private void EditLicenseNamedUsers_Load(object sender, EventArgs e)
        {
            this.lbFullCount.Text = "";
            this.lbWebCount.Text = "";
        }
    }
}
