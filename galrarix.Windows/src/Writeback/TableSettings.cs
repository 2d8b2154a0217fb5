/*
 * Shows and edits one writeback table's settings in a tabbed dialog, then commits them through the
 * gateway. The second constructor stores the gateway, session ID, table item, settings object and
 * localization. Load attaches images and the icon, and the first Shown event translates the form
 * and calls DisplayDetails, which copies the settings into the controls and builds the group and
 * user tree. Rows in the restrict list carry SettingsSecurityRestrictItem tags, and the Execute
 * checkboxes edit the selected row's tag in place through _securityRestrictItem. SaveData copies
 * the controls back into _tableSettings and calls writeback.SettingsCommit; Save then closes with
 * OK, while Apply keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace galrarix.Windows.Writeback
{

    /// <summary>
    /// Manage table settings window
    /// </summary>
    public class TableSettings : Form
    {

        /// <summary>
        /// Gateway interface object
        /// </summary>
        public galrarix.Gateway.Main _gateway;

        /// <summary>
        /// Table item
        /// </summary>
        public galrarix.Types.Table.Item _tableItem;

        /// <summary>
        /// Session ID
        /// </summary>
        public Guid _userSessionID;

        /// <summary>
        /// Table settings
        /// </summary>
        public galrarix.Types.Writeback.Settings _tableSettings = new galrarix.Types.Writeback.Settings();

        /// <summary>
        /// Table code
        /// </summary>
        public string _serviceCode = "";

        /// <summary>
        /// Indicator is this a new table add
        /// </summary>
        public bool _newMode;

        /// <summary>
        /// Localization object
        /// </summary>
        public Localization _localization;

        /// <summary>
        /// Form loop control
        /// </summary>
        private bool _shownDone;

        /// <summary>
        /// Display mode indicator
        /// </summary>
        private bool _displayMode = false;

        /// <summary>
        /// Security item display mode indicator
        /// </summary>
        private bool _securityItemDisplayMode = false;

        /// <summary>
        /// Current security restrict item
        /// </summary>
        private galrarix.Types.Writeback.SettingsSecurityRestrictItem _securityRestrictItem;

        /// <summary>
        /// Container for the components that are not controls, imageListMain and toolTip1, which
        /// Dispose releases with the form.
        /// </summary>
        private IContainer components;

        private Button btHelp;

        private Button btSave;

        private Button btCancel;

        private Button btApply;

        private TabControl tbWriteback;

        private TabPage tabGeneral;

        private TabPage tabSecurity;

        private GroupBox grSecurityRestrict;

        private CheckBox ckSecurityShowInListWhenMember;

        private Button btSecurityRestrictRemove;

        private Button btSecurityRestrictAdd;

        /// <summary>
        /// Source tree for the restrict list. It has two untagged root nodes whose children carry
        /// UserGroup.Item or User.Item tags, and the add handler tells them apart by type.
        /// </summary>
        private TreeView tvSecurityList;

        /// <summary>
        /// SaveData writes these rows to restrictItems. Each row's Tag is a
        /// SettingsSecurityRestrictItem, and DisplayDetails clears the designer's sample row before
        /// loading the saved items.
        /// </summary>
        private ListView lvSecurityRestrict;

        private ColumnHeader coItem;

        private CheckBox ckSecurityUserAuthenticationRequired;

        private CheckBox ckShowInListings;

        private CheckBox ckDescriptionCustomize;

        private CheckBox ckTitleCustomize;

        private TextBox txTitle;

        private TextBox txDescription;

        /// <summary>
        /// Filled by Library.ImageList.Load in the Load handler; the tab, tree and list controls
        /// take their image keys from it.
        /// </summary>
        private ImageList imageListMain;

        private CheckBox ckEnabled;

        private TextBox txLinkUrl;

        private Label lbLink;

        private GroupBox gpLink;

        private Label lbLinkLabel;

        private TextBox txLinkLabel;

        private TabPage tabOptions;

        private CheckBox ckSubmitButtonCustom;

        private TextBox txSubmitCustomCaption;

        private CheckBox ckShowRefresh;

        private CheckBox ckShowClear;

        private CheckBox ckShowDelete;

        private CheckBox ckDeleteMessageCustom;

        private TextBox txDeleteMessage;

        private CheckBox ckCommitMessageCustom;

        private TextBox txCommitMessage;

        /// <summary>
        /// The Execute group of permission checkboxes. The list's selection handler enables it only
        /// when the changed row carries a restrict item tag.
        /// </summary>
        private GroupBox gpSecuritySettings;

        private CheckBox ckSecurityOptionUpdate;

        private CheckBox ckSecurityOptionDelete;

        private CheckBox ckSecurityOptionInsert;

        /// <summary>
        /// Holds boxed ColorStyle enum values, so SaveData can cast SelectedItem straight back to
        /// the enum.
        /// </summary>
        private ComboBox cbColorStyle;

        private Label lbReportStyle;

        private GroupBox gpShowButtons;

        private GroupBox groupBox1;

        /// <summary>
        /// Comma-separated task codes. The lookup button appends codes here, and SaveData
        /// normalises the separators before storing.
        /// </summary>
        private TextBox txSchedulerCodeList;

        private Label label2;

        private Button btSchedulerTaskLookup;

        private RadioButton opSchedulerOnAlways;

        private RadioButton opSchedulerOnFail;

        private RadioButton opSchedulerOnSuccess;

        private Label label1;

        /// <summary>
        /// The designer sets its range to 0 through 100000 and its starting value to 1. Its value
        /// is stored as the row limit only when task codes are present.
        /// </summary>
        private NumericUpDown spSchedulerRowLimit;

        private CheckBox ckSchedulerAsynchronous;

        private ToolTip toolTip1;

        /// <summary>
        /// Creates the controls only; gateway, session, table item and localization stay unset.
        /// </summary>
        public TableSettings()
        {

            InitializeComponent();

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TableSettings(galrarix.Gateway.Main gateway, string serviceCode, Guid userSessionID, galrarix.Types.Table.Item tableItem, galrarix.Types.Writeback.Settings tableSettings, Localization localization)
        {

            // The controls are created before any field is set; nothing reads the fields until the
            // Load and Shown handlers run.
            InitializeComponent();

            Application.EnableVisualStyles();

            // _serviceCode is used only by the task lookup. The group and user lookups and the
            // commit use _tableSettings.serviceCode instead.
            _serviceCode = serviceCode;
            _gateway = gateway;
            _userSessionID = userSessionID;
            _tableSettings = tableSettings;
            _tableItem = tableItem;
            _localization = localization;

        }

        /// <summary>
        /// Get Localizations Text
        /// </summary>
        private string LanguageTextGet(string text)
        {
            // Without a localization object the key itself is shown as the text.
            if (_localization == null)
            {
                return text;
            }
            return _localization.GetText(text);
        }

        /// <summary>
        /// Get Localizations Text
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            // Without localization the key is returned with p1 after a space; an empty p1 adds
            // nothing. For example ("Error", "") gives "Error" and ("Error", "5") gives "Error 5".
            if (_localization == null)
            {
                return text + (" " + p1).TrimStart();
            }
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Window has loaded
        /// </summary>
        private void WritebackTablePerm_Load(object sender, EventArgs e)
        {
            // Image setup and the icon are in separate try blocks, so a failure while attaching
            // images is logged and the icon is still attempted.
            try
            {
                // The image keys used later on tabs, tree nodes and list items, such as Lock,
                // Attribute, UserGroup, User and Delete, are looked up in this list.
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                // The tab control, the tree and the list each hold their own reference to the
                // image list, so the keys set on tabs, nodes and rows resolve against it.
                tbWriteback.ImageList = imageListMain;
                // TabPages is indexed by control name. If no tab has that name the indexer gives
                // null, the ImageKey assignment throws, and the catch logs it.
                tbWriteback.TabPages["tabSecurity"].ImageKey = "Lock";
                tbWriteback.TabPages["tabOptions"].ImageKey = "Attribute";
                tvSecurityList.ImageList = imageListMain;
                lvSecurityRestrict.SmallImageList = imageListMain;
                lvSecurityRestrict.LargeImageList = imageListMain;
            }
            catch (Exception f)
            {
                // As in the form's other catch blocks, the failure is shown through
                // Debug.Log.ShowError with the class and method name as its source, and the form
                // stays open.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }

            //  Set Icon
            try
            {
                // A failure to load the icon is ignored and the default form icon kept.
                Icon = galrarix.Library.Icons.GetIcon("TableWriteback");
            }
            catch
            {
            }

        }

        /// <summary>
        /// Form is Loaded
        /// </summary>
        private void TableSettings_Shown(object sender, EventArgs e)
        {

            //  Shown event called multiple times, this prevents it
            if (_shownDone)
            {
                return;
            }
            // The flag is set before translating and filling, so a later Shown event returns at
            // once even if that work threw.
            _shownDone = true;

            //  Translate form
            _localization.TranslateWinForm(this, null);

            // DisplayDetails runs after translation, so the caption it extends with the table
            // description is the translated one.
            DisplayDetails();
        
        }

        /// <summary>
        /// Display the details
        /// </summary>
        private void DisplayDetails()
        {

            // An exception stops the fill at that point and is logged. Controls after that point
            // keep their designer values, and finally still clears _displayMode.
            try
            {

                // Appended to the designer caption; the _shownDone guard keeps DisplayDetails to
                // one call, so the description is added once.
                Text = Text + " / " + _tableItem.description;

                //  Display mode
                _displayMode = true;

                //  Enabled
                ckEnabled.Checked = _tableSettings.enabled;

                //  Custom Title
                ckTitleCustomize.Checked = false;
                // The customise checkbox handlers return early while _displayMode is true, so each
                // block here sets its text box's Enabled state itself.
                txTitle.Text = _tableItem.description;
                txTitle.Enabled = false;
                // A non-empty saved title marks it as customised. SaveData stores an empty string
                // when the box is unticked, so empty means the table description is shown.
                if (_tableSettings.title.Length > 0)
                {
                    ckTitleCustomize.Checked = true;
                    // The saved title replaces the table description that was prefilled above.
                    txTitle.Text = _tableSettings.title;
                    txTitle.Enabled = true;
                }

                //  Custom Description
                ckDescriptionCustomize.Checked = false;
                // The table's descriptionExt is prefilled even when it is not customised, so
                // ticking the box starts editing from the current text.
                txDescription.Text = _tableItem.descriptionExt;
                txDescription.Enabled = false;
                if (_tableSettings.description.Length > 0)
                {
                    ckDescriptionCustomize.Checked = true;
                    txDescription.Text = _tableSettings.description;
                    txDescription.Enabled = true;
                }

                //  Custom commit message
                ckCommitMessageCustom.Checked = false;
                // Unlike the title and description, this box starts empty when not customised; the
                // submit caption and delete message blocks follow the same pattern.
                txCommitMessage.Text = "";
                txCommitMessage.Enabled = false;
                // Empty means the default commit message; the same empty-means-default rule
                // applies to the submit caption and delete message below.
                if (_tableSettings.commitMessage.Length > 0)
                {
                    ckCommitMessageCustom.Checked = true;
                    txCommitMessage.Text = _tableSettings.commitMessage;
                    txCommitMessage.Enabled = true;
                }

                //  Link
                txLinkUrl.Text = _tableSettings.linkURL;
                // The link URL and label are shown as stored; SaveData trims them and validates a
                // non-empty URL.
                txLinkLabel.Text = _tableSettings.linkLabel;

                //  Security
                ckSecurityUserAuthenticationRequired.Checked = _tableSettings.security.requiresLogon;
                // When the loaded requiresLogon differs from the box's current state, the
                // authentication CheckedChanged handler runs and enables or disables the restrict
                // group.
                ckShowInListings.Checked = _tableSettings.security.showInListings;

                //  Restricted user Groups and Users
                tvSecurityList.Nodes.Clear();
                // Clearing removes the sample "test" row that InitializeComponent adds to the
                // list, so only saved items appear.
                lvSecurityRestrict.Items.Clear();
                // Single selection is relied on by the remove button, which takes
                // SelectedItems[0], and by the one restrict item bound to the Execute checkboxes.
                lvSecurityRestrict.MultiSelect = false;
                // With HideSelection off, the chosen row stays highlighted while focus is on the
                // Execute checkboxes that edit it.
                lvSecurityRestrict.HideSelection = false;
                // This overrides the designer's GridLines setting of true.
                lvSecurityRestrict.GridLines = false;
                ckSecurityShowInListWhenMember.Checked = _tableSettings.security.showInListingOnlyWhenMember;

                // The GetList calls below fill these through out parameters. A failing call may
                // leave them null, which is handled after both lookups.
                galrarix.Types.UserGroup.List userGroupList;
                galrarix.Types.User.List userList;

                // The two root nodes carry no Tag, so choosing them in the add handler does
                // nothing.
                TreeNode groupNode = tvSecurityList.Nodes.Add(LanguageTextGet("UserGroups"));
                // A false return leaves the group root with no children, but the root node is
                // still shown.
                if (_gateway.server.userGroups.GetList(_userSessionID, _tableSettings.serviceCode, out userGroupList))
                {
                    foreach (galrarix.Types.UserGroup.Item item in userGroupList.items)
                    {
                        // The tree text comes from GetNodeDescription, and the same text labels
                        // the restrict row when this node is added.
                        TreeNode node = groupNode.Nodes.Add(item.GetNodeDescription());
                        node.Tag = item;
                        galrarix.Windows.Library.TreeView.NodeIconSet(node, "UserGroup");
                        // Disabled groups and users are shown in red but can still be added.
                        if (item.disabled)
                        {
                            node.ForeColor = Color.Red;
                        }
                    }
                }

                // Users get a second root node, built the same way as the groups above.
                TreeNode userNode = tvSecurityList.Nodes.Add(LanguageTextGet("Users"));
                if (_gateway.server.user.GetList(_userSessionID, _tableSettings.serviceCode, out userList))
                {
                    foreach (galrarix.Types.User.Item item in userList.items)
                    {
                        TreeNode node = userNode.Nodes.Add(item.GetNodeDescription());
                        node.Tag = item;
                        galrarix.Windows.Library.TreeView.NodeIconSet(node, "User");
                        if (item.disabled)
                        {
                            node.ForeColor = Color.Red;
                        }
                    }
                }

                // Both roots are expanded so every group and user is visible without clicking.
                groupNode.ExpandAll();
                userNode.ExpandAll();

                // If a lookup above failed and left its list null, an empty list is used so every
                // restrict item below is shown as deleted and the loops do not throw.
                if (userGroupList == null)
                {
                    userGroupList = new galrarix.Types.UserGroup.List();
                }
                if (userList == null)
                {
                    userList = new galrarix.Types.User.List();
                }
               
                // Each saved restrict item becomes one row whose Tag is that saved object, so its
                // permission flags are edited in place.
                foreach (galrarix.Types.Writeback.SettingsSecurityRestrictItem item in _tableSettings.security.restrictItems)
                {

                    // This name is kept when the ID matches no current group or user; such rows
                    // get the Delete icon and red text below.
                    string name = "Group or User (Deleted!) " + item.ID.ToString();
                    // For example, an item holding a group's ID ends the two searches with found
                    // and isGroup true and the group's description as its row text.
                    bool found = false;
                    bool isGroup = false;
                    bool isUser = false;

                    // The search is linear for each restrict item, so n saved items against m
                    // groups cost up to n times m comparisons.
                    foreach (galrarix.Types.UserGroup.Item groupItem in userGroupList.items)
                    {
                        if (item.ID.Equals(groupItem.ID))
                        {
                            found = true;
                            isGroup = true;
                            name = groupItem.GetNodeDescription();
                            break;
                        }
                    }

                    // Users are searched even after a group match; if the same ID appears in both
                    // lists, the user's description replaces the group's while the group icon is
                    // kept.
                    foreach (galrarix.Types.User.Item userItem in userList.items)
                    {
                        if (item.ID.Equals(userItem.ID))
                        {
                            found = true;
                            isUser = true;
                            name = userItem.GetNodeDescription();
                            break;
                        }
                    }

                    // Rows are added in the order of restrictItems, which is the order SaveData
                    // last wrote them.
                    ListViewItem node = lvSecurityRestrict.Items.Add(name);
                    // Because the Tag is the saved object, SaveData can put it back into
                    // restrictItems after clearing that list.
                    node.Tag = item;
                    if (isGroup)
                    {
                        node.ImageKey = "UserGroup";
                    }
                    else if (isUser)
                    {
                        node.ImageKey = "User";
                    }
                    else
                    {
                        node.ImageKey = "StatusBlue";
                    }
                    // found is false exactly when neither loop matched, so this overrides the icon
                    // chosen above.
                    if (!found)
                    {
                        // A deleted entry is still tagged, so it is saved back with the rest
                        // unless the user removes it.
                        node.ImageKey = "Delete";
                        node.ForeColor = Color.Red;
                    }
                }

                //  Security feature enabled or disabled
                grSecurityRestrict.Enabled = _tableSettings.security.requiresLogon;

                //  User perms control
                gpSecuritySettings.Enabled = false;

                //  Submit Caption
                ckSubmitButtonCustom.Checked = false;
                // The submit caption follows the same empty-means-default rule as the title; when
                // it is not customised, the box is empty and disabled.
                txSubmitCustomCaption.Text = "";
                txSubmitCustomCaption.Enabled = false;
                if (_tableSettings.submitCaption.Length > 0)
                {
                    ckSubmitButtonCustom.Checked = true;
                    txSubmitCustomCaption.Text = _tableSettings.submitCaption;
                    txSubmitCustomCaption.Enabled = true;
                }

                //  Delete Message
                ckDeleteMessageCustom.Checked = false;
                txDeleteMessage.Text = "";
                txDeleteMessage.Enabled = false;
                if (_tableSettings.deleteMessage.Length > 0)
                {
                    ckDeleteMessageCustom.Checked = true;
                    txDeleteMessage.Text = _tableSettings.deleteMessage;
                    txDeleteMessage.Enabled = true;
                }

                //  Control
                ckShowClear.Checked = _tableSettings.showClear;
                // The three button flags map one to one onto the checkboxes of the Buttons group.
                ckShowRefresh.Checked = _tableSettings.showRefresh;
                ckShowDelete.Checked = _tableSettings.showDelete;

                // Color style combo
                Array colorStyles = Enum.GetValues(typeof(galrarix.Types.Writeback.Settings.ColorStyle));
                // The combo is refilled from the enum, so every defined ColorStyle value is
                // offered in the order Enum.GetValues returns.
                cbColorStyle.Items.Clear();
                foreach (galrarix.Types.Writeback.Settings.ColorStyle value in colorStyles)
                {
                    cbColorStyle.Items.Add(value);
                }

                //  Default item in drop down (needed at least one set)
                cbColorStyle.SelectedItem = galrarix.Types.Writeback.Settings.ColorStyle.Default;

                //  Selected item
                foreach (galrarix.Types.Writeback.Settings.ColorStyle value in colorStyles)
                {
                    // Matched by name, ignoring case; if no value matches, the Normal selection
                    // set just before stays.
                    if (value.ToString().Equals(_tableSettings.colorStyle.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // The loop does not break, so if two names matched when case is ignored,
                        // the later value would be selected.
                        cbColorStyle.SelectedItem = value;
                    }
                }

                //  Scheduler
                txSchedulerCodeList.Text = _tableSettings.schedulerCodeList;
                // Success is the default; an empty list or an unrecognised saved mode leaves it
                // checked.
                opSchedulerOnSuccess.Checked = true;
                // When no task codes are stored, the mode, limit and asynchronous controls are
                // left alone: Success stays ticked, and the limit of 1 and the unticked box come
                // from the designer.
                if (_tableSettings.schedulerCodeList.Length > 0)
                {

                    // The mode comparisons are exact and case-sensitive, matching the upper-case
                    // strings SaveData writes.
                    if (_tableSettings.schedulerMode == "SUCCESS")
                    {
                        opSchedulerOnSuccess.Checked = true;
                    }
                    else if(_tableSettings.schedulerMode == "FAIL")
                    {
                        opSchedulerOnFail.Checked = true;
                    }
                    else if (_tableSettings.schedulerMode == "ALWAYS")
                    {
                        opSchedulerOnAlways.Checked = true;
                    }

                    // The designer range is 0 to 100000. A saved limit outside it makes the setter
                    // throw, and the catch ends the display without setting the asynchronous flag.
                    spSchedulerRowLimit.Value = _tableSettings.schedulerRowLimit;
                    ckSchedulerAsynchronous.Checked = _tableSettings.schedulerAsync;

                }


            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
            finally
            {
                //  End of display mode
                _displayMode = false;
            }

        }
       
        /// <summary>
        /// Cancel button click
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            // Nothing is committed on cancel, but permission edits already made to rows loaded
            // from the settings remain in those objects.
            try
            {
                // DialogResult is set before Close so a ShowDialog caller reads Cancel.
                DialogResult = DialogResult.Cancel;
                this.Close();
            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
        }

        /// <summary>
        /// Help button
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            // Opens help for the writeback category.
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Writeback);
        }

        private void ckTitleCustomize_CheckedChanged(object sender, EventArgs e)
        {
            // Skipped while DisplayDetails fills the form, since it sets Enabled itself.
            if (_displayMode)
            {
                return;
            }
            // Unticking only disables the box and keeps its text. SaveData then stores an empty
            // string, and re-ticking before saving brings back the typed text.
            txTitle.Enabled = ckTitleCustomize.Checked;
        }

        private void ckDescriptionCustomize_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayMode)
            {
                return;
            }
            // The description box follows the title's rule, and the commit, submit caption and
            // delete message handlers below do the same.
            txDescription.Enabled = ckDescriptionCustomize.Checked;
        }

        private void ckCommitMessageCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayMode)
            {
                return;
            }
            txCommitMessage.Enabled = ckCommitMessageCustom.Checked;
        }

        private void ckSubmitButtonCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayMode)
            {
                return;
            }
            txSubmitCustomCaption.Enabled = ckSubmitButtonCustom.Checked;
        }

        private void ckDeleteMessageCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayMode)
            {
                return;
            }
            txDeleteMessage.Enabled = ckDeleteMessageCustom.Checked;
        }

        /// <summary>
        /// Add item button
        /// </summary>
        private void btSecurityRestrictAdd_Click(object sender, EventArgs e)
        {
            // Adds the tree's selected group or user to the restrict list, with at most one row
            // per ID.
            try
            {

                // Nothing selected, or a root node without a Tag, adds nothing.
                if (tvSecurityList.SelectedNode == null)
                {
                    return;
                }

                // Tags are checked by type, so the untagged root nodes and any other tag type fall
                // through both branches and add nothing.
                if (tvSecurityList.SelectedNode.Tag is galrarix.Types.UserGroup.Item)
                {

                    //  User group
                    galrarix.Types.UserGroup.Item item = tvSecurityList.SelectedNode.Tag as galrarix.Types.UserGroup.Item;
                    if (item == null)
                    {
                        return;
                    }

                    //  Loop control - scan current list for id
                    foreach (ListViewItem node in lvSecurityRestrict.Items)
                    {
                        // The duplicate check is by ID over every row, whatever its category; an
                        // ID already present ends the click silently.
                        galrarix.Types.Writeback.SettingsSecurityRestrictItem listItem = node.Tag as galrarix.Types.Writeback.SettingsSecurityRestrictItem;
                        // Rows without a restrict item tag are skipped by the scan.
                        if (listItem != null)
                        {
                            if (listItem.ID.Equals(item.ID))
                            {
                                return;
                            }
                        }
                    }

                    //  Add new item to list
                    ListViewItem restrictItem = lvSecurityRestrict.Items.Add(item.GetNodeDescription());
                    // The new restrict item exists only in the list until SaveData copies the
                    // tagged rows into the settings.
                    restrictItem.Tag = new galrarix.Types.Writeback.SettingsSecurityRestrictItem(galrarix.Types.Writeback.SettingsSecurityRestrictItem.Category.UserGroup, item.ID);
                    restrictItem.ImageKey = "UserGroup";

                }
                else if (tvSecurityList.SelectedNode.Tag is galrarix.Types.User.Item)
                {

                    //  User
                    galrarix.Types.User.Item item = tvSecurityList.SelectedNode.Tag as galrarix.Types.User.Item;
                    if (item == null)
                    {
                        return;
                    }

                    //  Loop control - scan current list for id
                    foreach (ListViewItem node in lvSecurityRestrict.Items)
                    {
                        galrarix.Types.Writeback.SettingsSecurityRestrictItem listItem = node.Tag as galrarix.Types.Writeback.SettingsSecurityRestrictItem;
                        if (listItem != null)
                        {
                            if (listItem.ID.Equals(item.ID))
                            {
                                return;
                            }
                        }
                    }

                    //  Add new item to list
                    ListViewItem restrictItem = lvSecurityRestrict.Items.Add(item.GetNodeDescription());
                    restrictItem.Tag = new galrarix.Types.Writeback.SettingsSecurityRestrictItem(galrarix.Types.Writeback.SettingsSecurityRestrictItem.Category.UserGroup, item.ID);
                    // User rows get the User icon, matching how DisplayDetails shows saved user
                    // entries.
                    restrictItem.ImageKey = "User";

                }

            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
        }

        /// <summary>
        /// Remove item button
        /// </summary>
        private void btSecurityRestrictRemove_Click(object sender, EventArgs e)
        {
            try
            {
                // With no row selected there is nothing to remove.
                if (lvSecurityRestrict.SelectedItems.Count < 1)
                {
                    return;
                }
                // MultiSelect is off, so at most one item is selected.
                lvSecurityRestrict.Items.Remove(lvSecurityRestrict.SelectedItems[0]);
            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }

        }

        /// <summary>
        /// Add group double click
        /// </summary>
        private void tvSecurityList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A double-click on any node runs the add handler, which acts on SelectedNode; for a
            // root node it adds nothing.
            try
            {
                // The add handler reads neither argument, so nulls are passed.
                btSecurityRestrictAdd_Click(null, null);
            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
        }

        /// <summary>
        /// Remove group double click
        /// </summary>
        private void lvSecurityRestrict_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // A double-click on a row removes the selected row, with the same empty-selection
                // check.
                btSecurityRestrictRemove_Click(null, null);
            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            // Save commits and, on success, closes with OK.
            SaveData(false);
        }

        private void btApply_Click(object sender, EventArgs e)
        {
            // Apply commits but leaves the dialog open for further edits.
            SaveData(true);
        }

        /// <summary>
        /// Save data
        /// </summary>
        private void SaveData(bool applyMode)
        {

            // Fields are copied in order and the link is validated part way through. A rejected
            // URL therefore returns after the enabled flag, texts, messages and scheduler fields
            // have been updated, but before link, security, caption, buttons and colour.
            try
            {

                //  Enabled
                _tableSettings.enabled = ckEnabled.Checked;

                //  Custom Title
                if (ckTitleCustomize.Checked)
                {
                    // The text is stored as typed and untrimmed, unlike the link fields.
                    _tableSettings.title = txTitle.Text;
                }
                else
                {
                    _tableSettings.title = "";
                }

                //  Custom Description
                if (ckDescriptionCustomize.Checked)
                {
                    _tableSettings.description = txDescription.Text;
                }
                else
                {
                    _tableSettings.description = "";
                }

                //  Custom commit message
                if (ckCommitMessageCustom.Checked)
                {
                    _tableSettings.commitMessage = txCommitMessage.Text;
                }
                else
                {
                    _tableSettings.commitMessage = "";
                }

                //  Custom Delete Message
                if (ckDeleteMessageCustom.Checked)
                {
                    _tableSettings.deleteMessage = txDeleteMessage.Text;
                }
                else
                {
                    _tableSettings.deleteMessage = "";
                }

                //  Scheduler
                _tableSettings.schedulerCodeList = "";
                // These are the values stored when no task code is given: blank mode, row limit 1,
                // not asynchronous. DisplayDetails reads mode, limit and async only when the code
                // list is non-empty, so these defaults never reach the controls.
                _tableSettings.schedulerMode = "";
                _tableSettings.schedulerRowLimit = 1;
                _tableSettings.schedulerAsync = false;
                // Semicolons and plus signs are accepted as separators and normalised to commas,
                // and the result is written back so the user sees it; for example " A;B+C "
                // becomes "A,B,C".
                txSchedulerCodeList.Text = txSchedulerCodeList.Text.Trim().Replace(";", ",").Replace("+", ",");
                // A list made only of commas, such as ",,", counts as empty and leaves the
                // scheduler fields at the defaults just set.
                if (txSchedulerCodeList.Text.Trim().Replace(",", "").Length > 0)
                {

                    // The normalised text is stored with its spaces, so a list built by the lookup
                    // button, such as "A, B", is saved with the space after the comma.
                    _tableSettings.schedulerCodeList = txSchedulerCodeList.Text;

                    // The options share the scheduler group box, so at most one is ticked; if none
                    // is, the mode stays the empty string set above.
                    if (opSchedulerOnSuccess.Checked)
                    {
                        // SUCCESS, FAIL and ALWAYS are the exact strings DisplayDetails recognises
                        // when reloading.
                        _tableSettings.schedulerMode = "SUCCESS";
                    }
                    else if (opSchedulerOnFail.Checked)
                    {
                        _tableSettings.schedulerMode = "FAIL";
                    }
                    // This is a separate if, but since only one option can be ticked the result is
                    // the same as an else-if chain.
                    if (opSchedulerOnAlways.Checked)
                    {
                        _tableSettings.schedulerMode = "ALWAYS";
                    }

                    // The spinner's decimal value, held between 0 and 100000 by the designer, is
                    // converted by Data.ValInt.
                    _tableSettings.schedulerRowLimit = galrarix.Library.Data.ValInt(spSchedulerRowLimit.Value);

                    _tableSettings.schedulerAsync = ckSchedulerAsynchronous.Checked;

                }

                // Check URL is valid
                if (txLinkUrl.Text.Trim().Length > 0)
                {
                    // Every field above has already been copied into _tableSettings, so returning
                    // after a rejected link leaves those fields changed in the caller's object
                    // although nothing is committed.
                    try
                    {
                        // The Uri constructor accepts only absolute URIs and throws for anything
                        // else, so a host name without a scheme is rejected.
                        new Uri(txLinkUrl.Text.Trim());
                    }
                    catch
                    {
                        // The message text is fixed English rather than a LanguageTextGet lookup.
                        MessageBox.Show("The Link is not a valid URL, please correct it or leave it blank" + "\r\n" +
                                        "Valid URL links usually begin with http://  for example http://www.yourcompany.com", "Invalid Link", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }

                //  Link
                _tableSettings.linkURL = txLinkUrl.Text.Trim();
                // A label made only of spaces is stored as an empty string.
                _tableSettings.linkLabel = txLinkLabel.Text.Trim();

                //  Security
                _tableSettings.security.requiresLogon = ckSecurityUserAuthenticationRequired.Checked;
                // Both flags come from the Security tab; requiresLogon also decides below whether
                // restrict items are kept.
                _tableSettings.security.showInListings = ckShowInListings.Checked;

                //  Authentication
                _tableSettings.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                //  Hash for this user to prevent table modify bypass
                galrarix.Gateway.Server.User.SessionItem userSessionItem;
                // FindID reports through its out value. When the session is not found it stays
                // null and the token step is skipped.
                _gateway.server.user.sessions.FindID(_userSessionID, out userSessionItem);
                if (userSessionItem != null)
                {
                    if (userSessionItem.userDetails != null)
                    {
                        // The token is rebuilt only when the session and its user details are
                        // found; otherwise the value already held in _tableSettings is sent
                        // unchanged.
                        _tableSettings.security.userToken = galrarix.Server.User.List.UserTokenCreate(userSessionItem.userDetails, "!!!", 14398560);
                    }
                }

                //  Group and users restricted to view/edit this table
                _tableSettings.security.restrictItems.Clear();
                // The stored list is always cleared and refilled only when logon is required, so
                // saving with authentication off discards every restricted group and user.
                if (_tableSettings.security.requiresLogon)
                {
                    // Rows are taken in list order, so the saved order is the display order:
                    // loaded items first, then newly added ones.
                    foreach (ListViewItem node in lvSecurityRestrict.Items)
                    {
                        // The tags are the restrict item objects whose allowUpdate, allowInsert
                        // and allowDelete the Execute checkboxes edit, so those permissions are
                        // saved with them.
                        galrarix.Types.Writeback.SettingsSecurityRestrictItem securityItem = node.Tag as galrarix.Types.Writeback.SettingsSecurityRestrictItem;
                        if (securityItem != null)
                        {
                            // Rows loaded from the settings put back the same objects that were
                            // just cleared from the list.
                            _tableSettings.security.restrictItems.Add(securityItem);
                        }
                    }
                }

                //  Only show in List features for this usergroup?
                _tableSettings.security.showInListingOnlyWhenMember = ckSecurityShowInListWhenMember.Checked;

                //  Submit
                if (ckSubmitButtonCustom.Checked)
                {
                    // Stored untrimmed, like the title, description and messages.
                    _tableSettings.submitCaption = txSubmitCustomCaption.Text;
                }
                else
                {
                    _tableSettings.submitCaption = "";
                }

                //  Hide Buttons

                _tableSettings.showClear = ckShowClear.Checked;
                _tableSettings.showRefresh = ckShowRefresh.Checked;
                _tableSettings.showDelete = ckShowDelete.Checked;

                //  Colour Style
                _tableSettings.colorStyle = galrarix.Types.Writeback.Settings.ColorStyle.Default;
                try
                {
                    // A null selection fails the unboxing cast; the catch then keeps Normal.
                    _tableSettings.colorStyle = (galrarix.Types.Writeback.Settings.ColorStyle)cbColorStyle.SelectedItem;
                }
                catch
                {
                    // This is the same Default assigned before the cast, so a missing selection
                    // still leaves a valid stored style.
                    _tableSettings.colorStyle = galrarix.Types.Writeback.Settings.ColorStyle.Default;
                }

                //  Save using Gateway interface

                string tempErrorMessage;
                // On failure the dialog stays open in both Save and Apply mode so the user can
                // correct and retry.
                if (!_gateway.writeback.SettingsCommit(_userSessionID, _tableSettings.serviceCode, _tableSettings, out tempErrorMessage))
                {
                    // The gateway's error text appears after a blank line, and only the window
                    // title goes through localization.
                    MessageBox.Show("Failed to update table settings" + "\r\n\r\n" + tempErrorMessage, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Apply commits and keeps the dialog open; Save commits and closes it with OK.
                if (applyMode == false)
                {
                    // DialogResult is set before Close, so a ShowDialog caller sees OK only after
                    // a successful commit.
                    DialogResult = DialogResult.OK;
                    this.Close();
                }

            }
            catch (Exception f)
            {
                // An exception anywhere, including in the gateway calls, is logged and leaves the
                // dialog open.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
        }

        /// <summary>
        /// DisplayDetails also sets the group directly, because this event fires only when Checked
        /// actually changes. For example, loading false into the box the designer leaves unticked
        /// raises nothing.
        /// </summary>
        private void ckSecurityUserAuthenticationRequired_CheckedChanged(object sender, EventArgs e)
        {
            // This handler has no display-mode guard, so it also runs when DisplayDetails loads
            // the authentication flag.
            grSecurityRestrict.Enabled = ckSecurityUserAuthenticationRequired.Checked;
        }

        /// <summary>
        /// List selectection has changed
        /// </summary>
        private void lvSecurityRestrict_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {

            // Runs for both selection and deselection of a row, with e.Item being the row whose
            // state changed.
            try
            {

                // Reset first so a row without a restrict item tag leaves the Execute group
                // disabled and nothing bound.
                _securityRestrictItem = null;
                gpSecuritySettings.Enabled = false;

                if (e.Item.Tag == null)
                {
                    return;
                }
                // The bound object is the list item's tag itself. The permission checkbox handlers
                // write into it directly, and for rows loaded in DisplayDetails that is the same
                // object held in _tableSettings.
                _securityRestrictItem = e.Item.Tag as galrarix.Types.Writeback.SettingsSecurityRestrictItem;
                // A tag of any other type also leaves the Execute group disabled and unbound.
                if (_securityRestrictItem == null)
                {
                    return;
                }
                gpSecuritySettings.Enabled = true;

                //  Display mode (prevent update following actions)
                _securityItemDisplayMode = true;

                // While _securityItemDisplayMode is true the three CheckedChanged handlers return
                // early, so loading this item's flags does not write them back into it.
                ckSecurityOptionUpdate.Checked = _securityRestrictItem.allowUpdate;
                ckSecurityOptionInsert.Checked = _securityRestrictItem.allowInsert;
                ckSecurityOptionDelete.Checked = _securityRestrictItem.allowDelete;

            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
            finally
            {
                // Reset in finally so an exception while loading does not leave the permission
                // checkboxes ignoring the user.
                _securityItemDisplayMode = false;
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        private void ckSecurityOptionUpdate_CheckedChanged(object sender, EventArgs e)
        {
            // Permission edits apply to whichever row the selection handler last bound.
            try
            {
                // Skipped while a list item's flags are being loaded or when no item is bound.
                if (_securityItemDisplayMode || _securityRestrictItem == null)
                {
                    return;
                }
                // Writes straight into the bound restrict item; SaveData picks the change up
                // through the row's tag.
                _securityRestrictItem.allowUpdate = ckSecurityOptionUpdate.Checked;
            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }

        }

        /// <summary>
        /// Insert
        /// </summary>
        private void ckSecurityOptionInsert_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_securityItemDisplayMode || _securityRestrictItem == null)
                {
                    return;
                }
                _securityRestrictItem.allowInsert = ckSecurityOptionInsert.Checked;
            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
        }

        /// <summary>
        /// Delete
        /// </summary>
        private void ckSecurityOptionDelete_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_securityItemDisplayMode || _securityRestrictItem == null)
                {
                    return;
                }
                _securityRestrictItem.allowDelete = ckSecurityOptionDelete.Checked;
            }
            catch (Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }
        }

        /// <summary>
        /// Task lookup
        /// </summary>
        private void btSchedulerTaskLookup_Click(object sender, EventArgs e)
        {

            // Opens the scheduler task lookup with the constructor's service code; the two flags
            // are passed through as given.
            try
            {
                galrarix.Windows.Lookup.Scheduler taskLookup = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, _serviceCode, true, false);
                // Only an OK result adds its _taskCode; a cancelled lookup leaves the text as it
                // was.
                if (taskLookup.ShowDialog() == DialogResult.OK)
                {
                    // Wrapping both sides in commas matches whole codes only. With "AB,C" in the
                    // box, picking "A" searches ",AB,C," for ",A,", finds nothing and appends it.
                    if ((("," + txSchedulerCodeList.Text + ",").Contains("," + taskLookup._taskCode + ",")) == false)
                    {
                        // A separator is added only when something is already there, so the first
                        // code has no leading comma.
                        if (txSchedulerCodeList.Text.Trim().Length > 0)
                        {
                            txSchedulerCodeList.Text += ", ";
                        }
                        // For example, with "A" in the box, picking "B" gives "A, B", while
                        // picking "A" again changes nothing.
                        txSchedulerCodeList.Text += taskLookup._taskCode;
                    }

                }
                // A full garbage collection is requested after every lookup, whether or not a code
                // was picked.
                GC.Collect();
            }
            catch(Exception f)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, f.Message);
            }

        }

        /// <summary>
        /// Releases the component container, and with it the image list and tooltip, before the
        /// base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        //  Incorporated form code which is called in constructor

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableSettings));
            ListViewItem listViewItem1 = new ListViewItem(new string[] {
            "test",
            "Automatic"}, -1);
            this.btHelp = new System.Windows.Forms.Button();
            this.btSave = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btApply = new System.Windows.Forms.Button();
            this.tbWriteback = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.spSchedulerRowLimit = new System.Windows.Forms.NumericUpDown();
            this.ckSchedulerAsynchronous = new System.Windows.Forms.CheckBox();
            this.opSchedulerOnAlways = new System.Windows.Forms.RadioButton();
            this.opSchedulerOnFail = new System.Windows.Forms.RadioButton();
            this.opSchedulerOnSuccess = new System.Windows.Forms.RadioButton();
            this.btSchedulerTaskLookup = new System.Windows.Forms.Button();
            this.txSchedulerCodeList = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.gpLink = new System.Windows.Forms.GroupBox();
            this.txLinkUrl = new System.Windows.Forms.TextBox();
            this.txLinkLabel = new System.Windows.Forms.TextBox();
            this.lbLinkLabel = new System.Windows.Forms.Label();
            this.lbLink = new System.Windows.Forms.Label();
            this.ckEnabled = new System.Windows.Forms.CheckBox();
            this.ckDescriptionCustomize = new System.Windows.Forms.CheckBox();
            this.ckTitleCustomize = new System.Windows.Forms.CheckBox();
            this.txTitle = new System.Windows.Forms.TextBox();
            this.txDescription = new System.Windows.Forms.TextBox();
            this.tabSecurity = new System.Windows.Forms.TabPage();
            this.grSecurityRestrict = new System.Windows.Forms.GroupBox();
            this.gpSecuritySettings = new System.Windows.Forms.GroupBox();
            this.ckSecurityOptionDelete = new System.Windows.Forms.CheckBox();
            this.ckSecurityOptionInsert = new System.Windows.Forms.CheckBox();
            this.ckSecurityOptionUpdate = new System.Windows.Forms.CheckBox();
            this.ckSecurityShowInListWhenMember = new System.Windows.Forms.CheckBox();
            this.btSecurityRestrictRemove = new System.Windows.Forms.Button();
            this.btSecurityRestrictAdd = new System.Windows.Forms.Button();
            this.tvSecurityList = new System.Windows.Forms.TreeView();
            this.lvSecurityRestrict = new System.Windows.Forms.ListView();
            this.coItem = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ckSecurityUserAuthenticationRequired = new System.Windows.Forms.CheckBox();
            this.ckShowInListings = new System.Windows.Forms.CheckBox();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.gpShowButtons = new System.Windows.Forms.GroupBox();
            this.ckShowClear = new System.Windows.Forms.CheckBox();
            this.ckShowRefresh = new System.Windows.Forms.CheckBox();
            this.ckShowDelete = new System.Windows.Forms.CheckBox();
            this.cbColorStyle = new System.Windows.Forms.ComboBox();
            this.lbReportStyle = new System.Windows.Forms.Label();
            this.ckDeleteMessageCustom = new System.Windows.Forms.CheckBox();
            this.txDeleteMessage = new System.Windows.Forms.TextBox();
            this.ckCommitMessageCustom = new System.Windows.Forms.CheckBox();
            this.txCommitMessage = new System.Windows.Forms.TextBox();
            this.ckSubmitButtonCustom = new System.Windows.Forms.CheckBox();
            this.txSubmitCustomCaption = new System.Windows.Forms.TextBox();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tbWriteback.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spSchedulerRowLimit)).BeginInit();
            this.gpLink.SuspendLayout();
            this.tabSecurity.SuspendLayout();
            this.grSecurityRestrict.SuspendLayout();
            this.gpSecuritySettings.SuspendLayout();
            this.tabOptions.SuspendLayout();
            this.gpShowButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(7, 611);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(103, 33);
            this.btHelp.TabIndex = 21;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btSave
            // 
            this.btSave.AccessibleDescription = "Save";
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.Location = new System.Drawing.Point(570, 611);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(100, 33);
            this.btSave.TabIndex = 23;
            this.btSave.Text = "&Save";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(677, 611);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(112, 33);
            this.btCancel.TabIndex = 22;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btApply
            // 
            this.btApply.AccessibleDescription = "ButtonApply";
            this.btApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btApply.Location = new System.Drawing.Point(462, 611);
            this.btApply.Name = "btApply";
            this.btApply.Size = new System.Drawing.Size(100, 33);
            this.btApply.TabIndex = 25;
            this.btApply.Text = "&Apply";
            this.btApply.UseVisualStyleBackColor = true;
            this.btApply.Click += new System.EventHandler(this.btApply_Click);
            // 
            // tbWriteback
            // 
            this.tbWriteback.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWriteback.Controls.Add(this.tabGeneral);
            this.tbWriteback.Controls.Add(this.tabSecurity);
            this.tbWriteback.Controls.Add(this.tabOptions);
            this.tbWriteback.Location = new System.Drawing.Point(7, 7);
            this.tbWriteback.Name = "tbWriteback";
            this.tbWriteback.SelectedIndex = 0;
            this.tbWriteback.Size = new System.Drawing.Size(782, 598);
            this.tbWriteback.TabIndex = 26;
            // 
            // tabGeneral
            // 
            this.tabGeneral.AccessibleDescription = "GeneralInformation";
            this.tabGeneral.Controls.Add(this.groupBox1);
            this.tabGeneral.Controls.Add(this.gpLink);
            this.tabGeneral.Controls.Add(this.ckEnabled);
            this.tabGeneral.Controls.Add(this.ckDescriptionCustomize);
            this.tabGeneral.Controls.Add(this.ckTitleCustomize);
            this.tabGeneral.Controls.Add(this.txTitle);
            this.tabGeneral.Controls.Add(this.txDescription);
            this.tabGeneral.Location = new System.Drawing.Point(4, 25);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(774, 569);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = "Scheduler";
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.spSchedulerRowLimit);
            this.groupBox1.Controls.Add(this.ckSchedulerAsynchronous);
            this.groupBox1.Controls.Add(this.opSchedulerOnAlways);
            this.groupBox1.Controls.Add(this.opSchedulerOnFail);
            this.groupBox1.Controls.Add(this.opSchedulerOnSuccess);
            this.groupBox1.Controls.Add(this.btSchedulerTaskLookup);
            this.groupBox1.Controls.Add(this.txSchedulerCodeList);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(28, 351);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(726, 198);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Scheduler";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "RowDataLimit";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(392, 110);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 17);
            this.label1.TabIndex = 98;
            this.label1.Text = "Limit data row count to";
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // spSchedulerRowLimit
            // 
            this.spSchedulerRowLimit.AccessibleDescription = "Limit data row count to";
            this.spSchedulerRowLimit.Location = new System.Drawing.Point(395, 130);
            this.spSchedulerRowLimit.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.spSchedulerRowLimit.Name = "spSchedulerRowLimit";
            this.spSchedulerRowLimit.Size = new System.Drawing.Size(95, 22);
            this.spSchedulerRowLimit.TabIndex = 97;
            this.spSchedulerRowLimit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // ckSchedulerAsynchronous
            // 
            this.ckSchedulerAsynchronous.AccessibleDescription = "Asynchronous";
            this.ckSchedulerAsynchronous.AutoSize = true;
            this.ckSchedulerAsynchronous.Location = new System.Drawing.Point(395, 77);
            this.ckSchedulerAsynchronous.Name = "ckSchedulerAsynchronous";
            this.ckSchedulerAsynchronous.Size = new System.Drawing.Size(120, 21);
            this.ckSchedulerAsynchronous.TabIndex = 96;
            this.ckSchedulerAsynchronous.Text = "Asynchronous";
            this.toolTip1.SetToolTip(this.ckSchedulerAsynchronous, resources.GetString("ckSchedulerAsynchronous.ToolTip"));
            this.ckSchedulerAsynchronous.UseVisualStyleBackColor = true;
            // 
            // opSchedulerOnAlways
            // 
            this.opSchedulerOnAlways.AccessibleDescription = "Always";
            this.opSchedulerOnAlways.AutoSize = true;
            this.opSchedulerOnAlways.Location = new System.Drawing.Point(10, 130);
            this.opSchedulerOnAlways.Name = "opSchedulerOnAlways";
            this.opSchedulerOnAlways.Size = new System.Drawing.Size(72, 21);
            this.opSchedulerOnAlways.TabIndex = 95;
            this.opSchedulerOnAlways.TabStop = true;
            this.opSchedulerOnAlways.Text = "Always";
            this.toolTip1.SetToolTip(this.opSchedulerOnAlways, resources.GetString("opSchedulerOnAlways.ToolTip"));
            this.opSchedulerOnAlways.UseVisualStyleBackColor = true;
            // 
            // opSchedulerOnFail
            // 
            this.opSchedulerOnFail.AccessibleDescription = "WritebackFailed";
            this.opSchedulerOnFail.AutoSize = true;
            this.opSchedulerOnFail.Location = new System.Drawing.Point(10, 103);
            this.opSchedulerOnFail.Name = "opSchedulerOnFail";
            this.opSchedulerOnFail.Size = new System.Drawing.Size(134, 21);
            this.opSchedulerOnFail.TabIndex = 94;
            this.opSchedulerOnFail.TabStop = true;
            this.opSchedulerOnFail.Text = "Writeback Failed";
            this.toolTip1.SetToolTip(this.opSchedulerOnFail, "Only call the Tasks if the Writeback failed\r\nThis can be a validation error or" +
        " a low level error.\r\n\r\n{_Task.Param.Writeback.ErrorMessage}\r\n");
            this.opSchedulerOnFail.UseVisualStyleBackColor = true;
            // 
            // opSchedulerOnSuccess
            // 
            this.opSchedulerOnSuccess.AccessibleDescription = "WritebackSuccess";
            this.opSchedulerOnSuccess.AutoSize = true;
            this.opSchedulerOnSuccess.Location = new System.Drawing.Point(10, 76);
            this.opSchedulerOnSuccess.Name = "opSchedulerOnSuccess";
            this.opSchedulerOnSuccess.Size = new System.Drawing.Size(149, 21);
            this.opSchedulerOnSuccess.TabIndex = 93;
            this.opSchedulerOnSuccess.TabStop = true;
            this.opSchedulerOnSuccess.Text = "Writeback Success";
            this.toolTip1.SetToolTip(this.opSchedulerOnSuccess, resources.GetString("opSchedulerOnSuccess.ToolTip"));
            this.opSchedulerOnSuccess.UseVisualStyleBackColor = true;
            // 
            // btSchedulerTaskLookup
            // 
            this.btSchedulerTaskLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btSchedulerTaskLookup.Location = new System.Drawing.Point(664, 45);
            this.btSchedulerTaskLookup.Name = "btSchedulerTaskLookup";
            this.btSchedulerTaskLookup.Size = new System.Drawing.Size(37, 25);
            this.btSchedulerTaskLookup.TabIndex = 92;
            this.btSchedulerTaskLookup.Text = "...";
            this.btSchedulerTaskLookup.UseVisualStyleBackColor = true;
            this.btSchedulerTaskLookup.Click += new System.EventHandler(this.btSchedulerTaskLookup_Click);
            // 
            // txSchedulerCodeList
            // 
            this.txSchedulerCodeList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txSchedulerCodeList.Location = new System.Drawing.Point(7, 48);
            this.txSchedulerCodeList.MaxLength = 10000;
            this.txSchedulerCodeList.Name = "txSchedulerCodeList";
            this.txSchedulerCodeList.Size = new System.Drawing.Size(656, 22);
            this.txSchedulerCodeList.TabIndex = 24;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "TaskExecutionList";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(130, 17);
            this.label2.TabIndex = 25;
            this.label2.Text = "Task Execution List";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // gpLink
            // 
            this.gpLink.AccessibleDescription = "Link";
            this.gpLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpLink.Controls.Add(this.txLinkUrl);
            this.gpLink.Controls.Add(this.txLinkLabel);
            this.gpLink.Controls.Add(this.lbLinkLabel);
            this.gpLink.Controls.Add(this.lbLink);
            this.gpLink.Location = new System.Drawing.Point(28, 195);
            this.gpLink.Name = "gpLink";
            this.gpLink.Size = new System.Drawing.Size(726, 150);
            this.gpLink.TabIndex = 26;
            this.gpLink.TabStop = false;
            this.gpLink.Text = "Link";
            // 
            // txLinkUrl
            // 
            this.txLinkUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txLinkUrl.Location = new System.Drawing.Point(10, 48);
            this.txLinkUrl.MaxLength = 10000;
            this.txLinkUrl.Name = "txLinkUrl";
            this.txLinkUrl.Size = new System.Drawing.Size(685, 22);
            this.txLinkUrl.TabIndex = 24;
            // 
            // txLinkLabel
            // 
            this.txLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txLinkLabel.Location = new System.Drawing.Point(10, 102);
            this.txLinkLabel.MaxLength = 10000;
            this.txLinkLabel.Name = "txLinkLabel";
            this.txLinkLabel.Size = new System.Drawing.Size(685, 22);
            this.txLinkLabel.TabIndex = 26;
            // 
            // lbLinkLabel
            // 
            this.lbLinkLabel.AccessibleDescription = "ItemCaption";
            this.lbLinkLabel.AutoSize = true;
            this.lbLinkLabel.Location = new System.Drawing.Point(10, 82);
            this.lbLinkLabel.Name = "lbLinkLabel";
            this.lbLinkLabel.Size = new System.Drawing.Size(56, 17);
            this.lbLinkLabel.TabIndex = 27;
            this.lbLinkLabel.Text = "Caption";
            // 
            // lbLink
            // 
            this.lbLink.AccessibleDescription = "UrlLink";
            this.lbLink.AutoSize = true;
            this.lbLink.Location = new System.Drawing.Point(10, 28);
            this.lbLink.Name = "lbLink";
            this.lbLink.Size = new System.Drawing.Size(36, 17);
            this.lbLink.TabIndex = 25;
            this.lbLink.Text = "URL";
            // 
            // ckEnabled
            // 
            this.ckEnabled.AccessibleDescription = "Enabled";
            this.ckEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckEnabled.AutoSize = true;
            this.ckEnabled.Checked = true;
            this.ckEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckEnabled.Location = new System.Drawing.Point(663, 7);
            this.ckEnabled.Name = "ckEnabled";
            this.ckEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckEnabled.TabIndex = 23;
            this.ckEnabled.Text = "Enabled";
            this.ckEnabled.UseVisualStyleBackColor = true;
            // 
            // ckDescriptionCustomize
            // 
            this.ckDescriptionCustomize.AccessibleDescription = "Description";
            this.ckDescriptionCustomize.AutoSize = true;
            this.ckDescriptionCustomize.Location = new System.Drawing.Point(28, 92);
            this.ckDescriptionCustomize.Name = "ckDescriptionCustomize";
            this.ckDescriptionCustomize.Size = new System.Drawing.Size(152, 21);
            this.ckDescriptionCustomize.TabIndex = 10;
            this.ckDescriptionCustomize.Text = "Custom Description";
            this.ckDescriptionCustomize.UseVisualStyleBackColor = true;
            this.ckDescriptionCustomize.CheckedChanged += new System.EventHandler(this.ckDescriptionCustomize_CheckedChanged);
            // 
            // ckTitleCustomize
            // 
            this.ckTitleCustomize.AccessibleDescription = "TitleCustom";
            this.ckTitleCustomize.AutoSize = true;
            this.ckTitleCustomize.Location = new System.Drawing.Point(28, 28);
            this.ckTitleCustomize.Name = "ckTitleCustomize";
            this.ckTitleCustomize.Size = new System.Drawing.Size(108, 21);
            this.ckTitleCustomize.TabIndex = 9;
            this.ckTitleCustomize.Text = "Custom Title";
            this.ckTitleCustomize.UseVisualStyleBackColor = true;
            this.ckTitleCustomize.CheckedChanged += new System.EventHandler(this.ckTitleCustomize_CheckedChanged);
            // 
            // txTitle
            // 
            this.txTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txTitle.Location = new System.Drawing.Point(28, 57);
            this.txTitle.MaxLength = 200;
            this.txTitle.Name = "txTitle";
            this.txTitle.Size = new System.Drawing.Size(719, 22);
            this.txTitle.TabIndex = 6;
            // 
            // txDescription
            // 
            this.txDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txDescription.Location = new System.Drawing.Point(28, 122);
            this.txDescription.MaxLength = 4000;
            this.txDescription.Multiline = true;
            this.txDescription.Name = "txDescription";
            this.txDescription.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txDescription.Size = new System.Drawing.Size(726, 67);
            this.txDescription.TabIndex = 7;
            // 
            // tabSecurity
            // 
            this.tabSecurity.AccessibleDescription = "Security";
            this.tabSecurity.Controls.Add(this.grSecurityRestrict);
            this.tabSecurity.Controls.Add(this.ckSecurityUserAuthenticationRequired);
            this.tabSecurity.Controls.Add(this.ckShowInListings);
            this.tabSecurity.Location = new System.Drawing.Point(4, 25);
            this.tabSecurity.Name = "tabSecurity";
            this.tabSecurity.Padding = new System.Windows.Forms.Padding(3);
            this.tabSecurity.Size = new System.Drawing.Size(774, 569);
            this.tabSecurity.TabIndex = 1;
            this.tabSecurity.Text = "Security";
            this.tabSecurity.UseVisualStyleBackColor = true;
            // 
            // grSecurityRestrict
            // 
            this.grSecurityRestrict.AccessibleDescription = "SecurityRestrictAccessUserGroups";
            this.grSecurityRestrict.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grSecurityRestrict.Controls.Add(this.gpSecuritySettings);
            this.grSecurityRestrict.Controls.Add(this.ckSecurityShowInListWhenMember);
            this.grSecurityRestrict.Controls.Add(this.btSecurityRestrictRemove);
            this.grSecurityRestrict.Controls.Add(this.btSecurityRestrictAdd);
            this.grSecurityRestrict.Controls.Add(this.tvSecurityList);
            this.grSecurityRestrict.Controls.Add(this.lvSecurityRestrict);
            this.grSecurityRestrict.Location = new System.Drawing.Point(20, 98);
            this.grSecurityRestrict.Name = "grSecurityRestrict";
            this.grSecurityRestrict.Size = new System.Drawing.Size(737, 432);
            this.grSecurityRestrict.TabIndex = 35;
            this.grSecurityRestrict.TabStop = false;
            this.grSecurityRestrict.Text = "Restrict access to these User Groups";
            // 
            // gpSecuritySettings
            // 
            this.gpSecuritySettings.AccessibleDescription = "ProcessExecute";
            this.gpSecuritySettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpSecuritySettings.Controls.Add(this.ckSecurityOptionDelete);
            this.gpSecuritySettings.Controls.Add(this.ckSecurityOptionInsert);
            this.gpSecuritySettings.Controls.Add(this.ckSecurityOptionUpdate);
            this.gpSecuritySettings.Location = new System.Drawing.Point(435, 277);
            this.gpSecuritySettings.Name = "gpSecuritySettings";
            this.gpSecuritySettings.Size = new System.Drawing.Size(282, 108);
            this.gpSecuritySettings.TabIndex = 27;
            this.gpSecuritySettings.TabStop = false;
            this.gpSecuritySettings.Text = "Execute";
            // 
            // ckSecurityOptionDelete
            // 
            this.ckSecurityOptionDelete.AccessibleDescription = "Delete";
            this.ckSecurityOptionDelete.AutoSize = true;
            this.ckSecurityOptionDelete.Location = new System.Drawing.Point(22, 82);
            this.ckSecurityOptionDelete.Name = "ckSecurityOptionDelete";
            this.ckSecurityOptionDelete.Size = new System.Drawing.Size(71, 21);
            this.ckSecurityOptionDelete.TabIndex = 2;
            this.ckSecurityOptionDelete.Text = "Delete";
            this.ckSecurityOptionDelete.UseVisualStyleBackColor = true;
            this.ckSecurityOptionDelete.CheckedChanged += new System.EventHandler(this.ckSecurityOptionDelete_CheckedChanged);
            // 
            // ckSecurityOptionInsert
            // 
            this.ckSecurityOptionInsert.AccessibleDescription = "DataInsert";
            this.ckSecurityOptionInsert.AutoSize = true;
            this.ckSecurityOptionInsert.Location = new System.Drawing.Point(22, 52);
            this.ckSecurityOptionInsert.Name = "ckSecurityOptionInsert";
            this.ckSecurityOptionInsert.Size = new System.Drawing.Size(65, 21);
            this.ckSecurityOptionInsert.TabIndex = 1;
            this.ckSecurityOptionInsert.Text = "Insert";
            this.ckSecurityOptionInsert.UseVisualStyleBackColor = true;
            this.ckSecurityOptionInsert.CheckedChanged += new System.EventHandler(this.ckSecurityOptionInsert_CheckedChanged);
            // 
            // ckSecurityOptionUpdate
            // 
            this.ckSecurityOptionUpdate.AccessibleDescription = "DataUpdate";
            this.ckSecurityOptionUpdate.AutoSize = true;
            this.ckSecurityOptionUpdate.Location = new System.Drawing.Point(22, 23);
            this.ckSecurityOptionUpdate.Name = "ckSecurityOptionUpdate";
            this.ckSecurityOptionUpdate.Size = new System.Drawing.Size(76, 21);
            this.ckSecurityOptionUpdate.TabIndex = 0;
            this.ckSecurityOptionUpdate.Text = "Update";
            this.ckSecurityOptionUpdate.UseVisualStyleBackColor = true;
            this.ckSecurityOptionUpdate.CheckedChanged += new System.EventHandler(this.ckSecurityOptionUpdate_CheckedChanged);
            // 
            // ckSecurityShowInListWhenMember
            // 
            this.ckSecurityShowInListWhenMember.AccessibleDescription = "SecurityOnyShowPubListWhenUserMemberOf";
            this.ckSecurityShowInListWhenMember.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckSecurityShowInListWhenMember.AutoSize = true;
            this.ckSecurityShowInListWhenMember.Checked = true;
            this.ckSecurityShowInListWhenMember.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckSecurityShowInListWhenMember.Location = new System.Drawing.Point(22, 403);
            this.ckSecurityShowInListWhenMember.Name = "ckSecurityShowInListWhenMember";
            this.ckSecurityShowInListWhenMember.Size = new System.Drawing.Size(408, 21);
            this.ckSecurityShowInListWhenMember.TabIndex = 26;
            this.ckSecurityShowInListWhenMember.Text = "Only show in Public Listing when User Account is member of";
            this.ckSecurityShowInListWhenMember.UseVisualStyleBackColor = true;
            // 
            // btSecurityRestrictRemove
            // 
            this.btSecurityRestrictRemove.AccessibleDescription = "ButtomRemoveItem";
            this.btSecurityRestrictRemove.Location = new System.Drawing.Point(327, 72);
            this.btSecurityRestrictRemove.Name = "btSecurityRestrictRemove";
            this.btSecurityRestrictRemove.Size = new System.Drawing.Size(97, 28);
            this.btSecurityRestrictRemove.TabIndex = 6;
            this.btSecurityRestrictRemove.Text = "<< Remove";
            this.btSecurityRestrictRemove.UseVisualStyleBackColor = true;
            this.btSecurityRestrictRemove.Click += new System.EventHandler(this.btSecurityRestrictRemove_Click);
            // 
            // btSecurityRestrictAdd
            // 
            this.btSecurityRestrictAdd.AccessibleDescription = "ButtonAddItem";
            this.btSecurityRestrictAdd.Location = new System.Drawing.Point(327, 37);
            this.btSecurityRestrictAdd.Name = "btSecurityRestrictAdd";
            this.btSecurityRestrictAdd.Size = new System.Drawing.Size(97, 28);
            this.btSecurityRestrictAdd.TabIndex = 5;
            this.btSecurityRestrictAdd.Text = "Add >>";
            this.btSecurityRestrictAdd.UseVisualStyleBackColor = true;
            this.btSecurityRestrictAdd.Click += new System.EventHandler(this.btSecurityRestrictAdd_Click);
            // 
            // tvSecurityList
            // 
            this.tvSecurityList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.tvSecurityList.Location = new System.Drawing.Point(22, 23);
            this.tvSecurityList.Name = "tvSecurityList";
            this.tvSecurityList.Size = new System.Drawing.Size(296, 361);
            this.tvSecurityList.TabIndex = 4;
            this.tvSecurityList.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvSecurityList_NodeMouseDoubleClick);
            // 
            // lvSecurityRestrict
            // 
            this.lvSecurityRestrict.AccessibleDescription = "AccessGranted";
            this.lvSecurityRestrict.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvSecurityRestrict.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.coItem});
            this.lvSecurityRestrict.FullRowSelect = true;
            this.lvSecurityRestrict.GridLines = true;
            this.lvSecurityRestrict.HideSelection = false;
            this.lvSecurityRestrict.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvSecurityRestrict.Location = new System.Drawing.Point(435, 23);
            this.lvSecurityRestrict.MultiSelect = false;
            this.lvSecurityRestrict.Name = "lvSecurityRestrict";
            this.lvSecurityRestrict.Size = new System.Drawing.Size(281, 244);
            this.lvSecurityRestrict.TabIndex = 3;
            this.lvSecurityRestrict.UseCompatibleStateImageBehavior = false;
            this.lvSecurityRestrict.View = System.Windows.Forms.View.Details;
            this.lvSecurityRestrict.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvSecurityRestrict_ItemSelectionChanged);
            this.lvSecurityRestrict.DoubleClick += new System.EventHandler(this.lvSecurityRestrict_DoubleClick);
            // 
            // coItem
            // 
            this.coItem.Text = "Access Granted";
            this.coItem.Width = 170;
            // 
            // ckSecurityUserAuthenticationRequired
            // 
            this.ckSecurityUserAuthenticationRequired.AccessibleDescription = "SecurityUserAuthenticationReq";
            this.ckSecurityUserAuthenticationRequired.AutoSize = true;
            this.ckSecurityUserAuthenticationRequired.Location = new System.Drawing.Point(20, 70);
            this.ckSecurityUserAuthenticationRequired.Name = "ckSecurityUserAuthenticationRequired";
            this.ckSecurityUserAuthenticationRequired.Size = new System.Drawing.Size(220, 21);
            this.ckSecurityUserAuthenticationRequired.TabIndex = 34;
            this.ckSecurityUserAuthenticationRequired.Text = "User Authentication  Required";
            this.ckSecurityUserAuthenticationRequired.UseVisualStyleBackColor = true;
            this.ckSecurityUserAuthenticationRequired.CheckedChanged += new System.EventHandler(this.ckSecurityUserAuthenticationRequired_CheckedChanged);
            // 
            // ckShowInListings
            // 
            this.ckShowInListings.AccessibleDescription = "SecurityShowInPublicServiceListing";
            this.ckShowInListings.AutoSize = true;
            this.ckShowInListings.Checked = true;
            this.ckShowInListings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckShowInListings.Location = new System.Drawing.Point(20, 28);
            this.ckShowInListings.Name = "ckShowInListings";
            this.ckShowInListings.Size = new System.Drawing.Size(217, 21);
            this.ckShowInListings.TabIndex = 33;
            this.ckShowInListings.Text = "Show in Public Service Listing";
            this.ckShowInListings.UseVisualStyleBackColor = true;
            // 
            // tabOptions
            // 
            this.tabOptions.AccessibleDescription = "Options";
            this.tabOptions.Controls.Add(this.gpShowButtons);
            this.tabOptions.Controls.Add(this.cbColorStyle);
            this.tabOptions.Controls.Add(this.lbReportStyle);
            this.tabOptions.Controls.Add(this.ckDeleteMessageCustom);
            this.tabOptions.Controls.Add(this.txDeleteMessage);
            this.tabOptions.Controls.Add(this.ckCommitMessageCustom);
            this.tabOptions.Controls.Add(this.txCommitMessage);
            this.tabOptions.Controls.Add(this.ckSubmitButtonCustom);
            this.tabOptions.Controls.Add(this.txSubmitCustomCaption);
            this.tabOptions.Location = new System.Drawing.Point(4, 25);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabOptions.Size = new System.Drawing.Size(774, 569);
            this.tabOptions.TabIndex = 2;
            this.tabOptions.Text = "Options";
            this.tabOptions.UseVisualStyleBackColor = true;
            // 
            // gpShowButtons
            // 
            this.gpShowButtons.AccessibleDescription = "FormButtons";
            this.gpShowButtons.Controls.Add(this.ckShowClear);
            this.gpShowButtons.Controls.Add(this.ckShowRefresh);
            this.gpShowButtons.Controls.Add(this.ckShowDelete);
            this.gpShowButtons.Location = new System.Drawing.Point(25, 7);
            this.gpShowButtons.Name = "gpShowButtons";
            this.gpShowButtons.Size = new System.Drawing.Size(250, 125);
            this.gpShowButtons.TabIndex = 54;
            this.gpShowButtons.TabStop = false;
            this.gpShowButtons.Text = "Buttons";
            // 
            // ckShowClear
            // 
            this.ckShowClear.AccessibleDescription = "DataClear";
            this.ckShowClear.AutoSize = true;
            this.ckShowClear.Location = new System.Drawing.Point(32, 27);
            this.ckShowClear.Name = "ckShowClear";
            this.ckShowClear.Size = new System.Drawing.Size(63, 21);
            this.ckShowClear.TabIndex = 10;
            this.ckShowClear.Text = "Clear";
            this.ckShowClear.UseVisualStyleBackColor = true;
            // 
            // ckShowRefresh
            // 
            this.ckShowRefresh.AccessibleDescription = "RefreshDisplay";
            this.ckShowRefresh.AutoSize = true;
            this.ckShowRefresh.Location = new System.Drawing.Point(32, 55);
            this.ckShowRefresh.Name = "ckShowRefresh";
            this.ckShowRefresh.Size = new System.Drawing.Size(80, 21);
            this.ckShowRefresh.TabIndex = 11;
            this.ckShowRefresh.Text = "Refresh";
            this.ckShowRefresh.UseVisualStyleBackColor = true;
            // 
            // ckShowDelete
            // 
            this.ckShowDelete.AccessibleDescription = "Delete";
            this.ckShowDelete.AutoSize = true;
            this.ckShowDelete.Location = new System.Drawing.Point(32, 83);
            this.ckShowDelete.Name = "ckShowDelete";
            this.ckShowDelete.Size = new System.Drawing.Size(71, 21);
            this.ckShowDelete.TabIndex = 33;
            this.ckShowDelete.Text = "Delete";
            this.ckShowDelete.UseVisualStyleBackColor = true;
            // 
            // cbColorStyle
            // 
            this.cbColorStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColorStyle.FormattingEnabled = true;
            this.cbColorStyle.Location = new System.Drawing.Point(360, 45);
            this.cbColorStyle.Name = "cbColorStyle";
            this.cbColorStyle.Size = new System.Drawing.Size(232, 24);
            this.cbColorStyle.TabIndex = 53;
            // 
            // lbReportStyle
            // 
            this.lbReportStyle.AccessibleDescription = "Colour";
            this.lbReportStyle.AutoSize = true;
            this.lbReportStyle.Location = new System.Drawing.Point(357, 25);
            this.lbReportStyle.Name = "lbReportStyle";
            this.lbReportStyle.Size = new System.Drawing.Size(49, 17);
            this.lbReportStyle.TabIndex = 52;
            this.lbReportStyle.Text = "Colour";
            // 
            // ckDeleteMessageCustom
            // 
            this.ckDeleteMessageCustom.AccessibleDescription = "DataDeleteMessage";
            this.ckDeleteMessageCustom.AutoSize = true;
            this.ckDeleteMessageCustom.Location = new System.Drawing.Point(25, 333);
            this.ckDeleteMessageCustom.Name = "ckDeleteMessageCustom";
            this.ckDeleteMessageCustom.Size = new System.Drawing.Size(132, 21);
            this.ckDeleteMessageCustom.TabIndex = 32;
            this.ckDeleteMessageCustom.Text = "Delete Message";
            this.ckDeleteMessageCustom.UseVisualStyleBackColor = true;
            this.ckDeleteMessageCustom.CheckedChanged += new System.EventHandler(this.ckDeleteMessageCustom_CheckedChanged);
            // 
            // txDeleteMessage
            // 
            this.txDeleteMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txDeleteMessage.Location = new System.Drawing.Point(25, 362);
            this.txDeleteMessage.MaxLength = 4000;
            this.txDeleteMessage.Multiline = true;
            this.txDeleteMessage.Name = "txDeleteMessage";
            this.txDeleteMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txDeleteMessage.Size = new System.Drawing.Size(701, 52);
            this.txDeleteMessage.TabIndex = 31;
            // 
            // ckCommitMessageCustom
            // 
            this.ckCommitMessageCustom.AccessibleDescription = "DataCommitMessage";
            this.ckCommitMessageCustom.AutoSize = true;
            this.ckCommitMessageCustom.Location = new System.Drawing.Point(25, 237);
            this.ckCommitMessageCustom.Name = "ckCommitMessageCustom";
            this.ckCommitMessageCustom.Size = new System.Drawing.Size(137, 21);
            this.ckCommitMessageCustom.TabIndex = 30;
            this.ckCommitMessageCustom.Text = "Commit Message";
            this.ckCommitMessageCustom.UseVisualStyleBackColor = true;
            this.ckCommitMessageCustom.CheckedChanged += new System.EventHandler(this.ckCommitMessageCustom_CheckedChanged);
            // 
            // txCommitMessage
            // 
            this.txCommitMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txCommitMessage.Location = new System.Drawing.Point(25, 267);
            this.txCommitMessage.MaxLength = 4000;
            this.txCommitMessage.Multiline = true;
            this.txCommitMessage.Name = "txCommitMessage";
            this.txCommitMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txCommitMessage.Size = new System.Drawing.Size(701, 52);
            this.txCommitMessage.TabIndex = 29;
            // 
            // ckSubmitButtonCustom
            // 
            this.ckSubmitButtonCustom.AccessibleDescription = "SubmitDataCaption";
            this.ckSubmitButtonCustom.AutoSize = true;
            this.ckSubmitButtonCustom.Location = new System.Drawing.Point(25, 160);
            this.ckSubmitButtonCustom.Name = "ckSubmitButtonCustom";
            this.ckSubmitButtonCustom.Size = new System.Drawing.Size(125, 21);
            this.ckSubmitButtonCustom.TabIndex = 13;
            this.ckSubmitButtonCustom.Text = "Submit Caption";
            this.ckSubmitButtonCustom.UseVisualStyleBackColor = true;
            this.ckSubmitButtonCustom.CheckedChanged += new System.EventHandler(this.ckSubmitButtonCustom_CheckedChanged);
            // 
            // txSubmitCustomCaption
            // 
            this.txSubmitCustomCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txSubmitCustomCaption.Location = new System.Drawing.Point(25, 188);
            this.txSubmitCustomCaption.MaxLength = 200;
            this.txSubmitCustomCaption.Name = "txSubmitCustomCaption";
            this.txSubmitCustomCaption.Size = new System.Drawing.Size(256, 22);
            this.txSubmitCustomCaption.TabIndex = 12;
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // TableSettings
            // 
            this.AccessibleDescription = "WritebackSettings";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(792, 646);
            this.Controls.Add(this.btApply);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.tbWriteback);
            this.Controls.Add(this.btHelp);
            this.Name = "TableSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Writeback Settings";
            this.Load += new System.EventHandler(this.WritebackTablePerm_Load);
            this.Shown += new System.EventHandler(this.TableSettings_Shown);
            this.tbWriteback.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spSchedulerRowLimit)).EndInit();
            this.gpLink.ResumeLayout(false);
            this.gpLink.PerformLayout();
            this.tabSecurity.ResumeLayout(false);
            this.tabSecurity.PerformLayout();
            this.grSecurityRestrict.ResumeLayout(false);
            this.grSecurityRestrict.PerformLayout();
            this.gpSecuritySettings.ResumeLayout(false);
            this.gpSecuritySettings.PerformLayout();
            this.tabOptions.ResumeLayout(false);
            this.tabOptions.PerformLayout();
            this.gpShowButtons.ResumeLayout(false);
            this.gpShowButtons.PerformLayout();
            this.ResumeLayout(false);

        }
    }

}
