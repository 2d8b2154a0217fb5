/*
 * Runs the Site Setup window, where a tree on the left picks what the right-hand panel shows and
 * edits. DisplayTreeMenuAll rebuilds the tree from service lists, and each node's Name and Tag
 * choose the page. AfterSelect shows a page control, the property grid or the licence text, and
 * BeforeSelect saves the outgoing page first. The context menu adds, copies and deletes users and
 * groups through the gateway, then rebuilds the tree to select the result. Find mode swaps the
 * tree for a result tree until it is cleared, and closing leaves configure mode and can offer a
 * service restart after a licence import.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lib = galrarix.Library;

namespace galrarix.Windows
{
    // Site Setup's window and its settings pages: the tree (company, users, user groups, products, licences,
    // licence usage, named users) and the page each node shows beside it.
    public partial class SiteSetup : Form
    {
        /// <summary>
        /// Page control now shown in Panel2, or null when the property grid or licence text is used
        /// instead; PageShow owns it and disposes it when it is replaced.
        /// </summary>
        private Control _page;
        /// <summary>
        /// One read-only text box serves every licence node; AfterSelect shows it, with the import
        /// button, only for children of the Licences folder.
        /// </summary>
        private TextBox txLicence;
        private Button btLicenceImport;
        /// <summary>
        /// Its items are not set here: Opening rebuilds them each time from the selected node.
        /// </summary>
        private ContextMenuStrip contextMenuTree;

        /// <summary>
        /// Both trees share Panel1, with tvFind docked to fill and hidden until a search runs; the
        /// licence text and import button start hidden in Panel2 beside the property grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new SplitContainer();
            this.tvSetupMenu = new TreeView();
            this.propertySettings = new UserControls.PropertyGrid();
            this.btOK = new Button();
            this.imageListMain = new ImageList(this.components);
            this.btHelp = new Button();
            this.btLicenseCheck = new Button();
            this.btAbout = new Button();
            this.btFindClose = new Button();
            this.LbFind = new Label();
            this.txFind = new TextBox();
            this.tvFind = new TreeView();
            this.saveFileDialog1 = new SaveFileDialog();
            this.openFileDialog = new OpenFileDialog();
            this.ckAllowGroupEditOnUsers = new CheckBox();
            this.toolTip1 = new ToolTip(this.components);
            this.txLicence = new TextBox();
            this.btLicenceImport = new Button();
            this.contextMenuTree = new ContextMenuStrip(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.tvSetupMenu);
            this.splitContainer1.Panel1.Controls.Add(this.tvFind);
            this.splitContainer1.Panel2.Controls.Add(this.propertySettings);
            this.splitContainer1.Panel2.Controls.Add(this.txLicence);
            this.splitContainer1.Panel2.Controls.Add(this.btLicenceImport);
            this.splitContainer1.Size = new Size(1100, 661);
            this.splitContainer1.SplitterDistance = 300;
            // 
            // tvSetupMenu
            // 
            this.tvSetupMenu.HideSelection = false;
            this.tvSetupMenu.Location = new Point(0, 0);
            this.tvSetupMenu.Name = "tvSetupMenu";
            this.tvSetupMenu.Size = new Size(297, 620);
            this.tvSetupMenu.ContextMenuStrip = this.contextMenuTree;
            this.tvSetupMenu.AfterSelect += new TreeViewEventHandler(this.tvSetupMenu_AfterSelect);
            this.tvSetupMenu.BeforeSelect += new TreeViewCancelEventHandler(this.tvSetupMenu_BeforeSelect);
            // 
            // tvFind
            // 
            this.tvFind.Dock = DockStyle.Fill;
            this.tvFind.Name = "tvFind";
            this.tvFind.Visible = false;
            this.tvFind.DoubleClick += new EventHandler(this.tvFind_DoubleClick);
            // 
            // propertySettings
            // 
            this.propertySettings.Location = new Point(0, 0);
            this.propertySettings.Name = "propertySettings";
            this.propertySettings.Size = new Size(677, 620);
            // 
            // txLicence, btLicenceImport (licence page)
            // 
            this.txLicence.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txLicence.Location = new Point(3, 3);
            this.txLicence.Multiline = true;
            this.txLicence.Name = "txLicence";
            this.txLicence.ReadOnly = true;
            this.txLicence.ScrollBars = ScrollBars.Vertical;
            this.txLicence.Size = new Size(670, 570);
            this.txLicence.Visible = false;
            this.btLicenceImport.AccessibleDescription = "LicenseFileImport";
            this.btLicenceImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btLicenceImport.Location = new Point(3, 580);
            this.btLicenceImport.Name = "btLicenceImport";
            this.btLicenceImport.Size = new Size(160, 28);
            this.btLicenceImport.Text = "Import License File";
            this.btLicenceImport.Visible = false;
            this.btLicenceImport.Click += new EventHandler(this.btLicenceImport_Click);
            // 
            // buttons and find
            // 
            this.btOK.AccessibleDescription = "OK";
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(90, 30);
            this.btOK.Text = "OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btHelp.AccessibleDescription = "Help";
            this.btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new Size(90, 30);
            this.btHelp.Text = "Help";
            this.btHelp.Click += new EventHandler(this.btHelp_Click);
            this.btAbout.AccessibleDescription = "About";
            this.btAbout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btAbout.Name = "btAbout";
            this.btAbout.Size = new Size(90, 30);
            this.btAbout.Text = "About";
            this.btAbout.Click += new EventHandler(this.btAbout_Click);
            this.btLicenseCheck.AccessibleDescription = "LicenseCheck";
            this.btLicenseCheck.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btLicenseCheck.Name = "btLicenseCheck";
            this.btLicenseCheck.Size = new Size(120, 30);
            this.btLicenseCheck.Text = "License Check";
            this.btLicenseCheck.Click += new EventHandler(this.btLicenseCheck_Click);
            this.LbFind.AccessibleDescription = "Find";
            this.LbFind.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.LbFind.AutoSize = true;
            this.LbFind.Left = 200;
            this.LbFind.Name = "LbFind";
            this.LbFind.Text = "Find";
            this.txFind.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txFind.Left = 240;
            this.txFind.Name = "txFind";
            this.txFind.Size = new Size(160, 22);
            this.txFind.TextChanged += new EventHandler(this.txFind_TextChanged);
            this.btFindClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btFindClose.Left = 404;
            this.btFindClose.Name = "btFindClose";
            this.btFindClose.Size = new Size(26, 24);
            this.btFindClose.Text = "X";
            this.btFindClose.Visible = false;
            this.btFindClose.Click += new EventHandler(this.btFindClose_Click);
            this.ckAllowGroupEditOnUsers.AccessibleDescription = "UserGroupEdit";
            this.ckAllowGroupEditOnUsers.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ckAllowGroupEditOnUsers.AutoSize = true;
            this.ckAllowGroupEditOnUsers.Left = 440;
            this.ckAllowGroupEditOnUsers.Name = "ckAllowGroupEditOnUsers";
            this.ckAllowGroupEditOnUsers.Text = "Group edit on users";
            this.ckAllowGroupEditOnUsers.CheckedChanged += new EventHandler(this.ckAllowGroupEditOnUsers_CheckedChanged);
            this.contextMenuTree.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuTree_Opening);
            this.contextMenuTree.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuTree_ItemClicked);
            // 
            // SiteSetup
            // 
            this.ClientSize = new Size(1100, 700);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btAbout);
            this.Controls.Add(this.btLicenseCheck);
            this.Controls.Add(this.LbFind);
            this.Controls.Add(this.txFind);
            this.Controls.Add(this.btFindClose);
            this.Controls.Add(this.ckAllowGroupEditOnUsers);
            this.Controls.Add(this.splitContainer1);
            this.Name = "SiteSetup";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Site Setup";
            this.Shown += new EventHandler(this.SiteSetup_Shown);
            this.FormClosing += new FormClosingEventHandler(this.SiteSetup_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // ========================================================================================
        //TREE
        // ========================================================================================

        private TreeNode NodeAdd(TreeNodeCollection nodes, string key, string text, string imageKey, object tag)
        {
            // The key becomes node.Name, which AfterSelect compares and Nodes.Find searches, and
            // the one image key serves both normal and selected states.
            TreeNode node = nodes.Add(key, text, imageKey, imageKey);
            node.Tag = tag;
            return node;
        }

        /// <summary>Rebuilds the tree and selects the node of selectID (a user, group or product), keeping the expanded folders.</summary>
        public void DisplayTreeMenuAll(Guid selectID)
        {
            // Stays true for the whole rebuild and is cleared in finally, even when the rebuild
            // fails.
            _displayTreeAllActive = true;
            try
            {
                // Expand state is read only from a filled tree, so the first build restores
                // whatever _tableExpandState already holds.
                if (tvSetupMenu.Nodes.Count > 0) _tableExpandState = Library.TreeView.ExpandStateGet(tvSetupMenu);
                tvSetupMenu.BeginUpdate();
                tvSetupMenu.Nodes.Clear();
                NodeAdd(tvSetupMenu.Nodes, "_company", LanguageTextGet("Company"), "Company", null);

                TreeNode users = NodeAdd(tvSetupMenu.Nodes, "_users", LanguageTextGet("Users"), "User", null);
                // If the list call fails, the Users folder stays empty and the rest of the tree is
                // still built.
                if (_gateway.server.siteSetup.UserListGet(_userSessionID, _serviceCode, out galrarix.Types.User.List userList))
                {
                    // Users are sorted by code, ignoring case; groups and products keep the order
                    // the service returns.
                    userList.items.Sort((a, b) => string.Compare(a.code, b.code, StringComparison.OrdinalIgnoreCase));
                    foreach (galrarix.Types.User.Item user in userList.items)
                    {
                        // A user is hidden only when its code appears between semicolons, so a
                        // list of ";admin;svc;" hides "Admin" but not "adm"; an empty list hides
                        // nobody.
                        if (_siteSetupProtectUserList.Length > 0 && _siteSetupProtectUserList.IndexOf(";" + user.code + ";", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                        // The key is the ID as text, so Find(selectID) can reach this node, and
                        // the Guid tag is what AfterSelect and the context menu cast back.
                        NodeAdd(users.Nodes, user.ID.ToString(), user.code + (user.description.Length > 0 ? " - " + user.description : ""), user.disabled ? "UserDisabled" : "User", user.ID);
                    }
                }

                TreeNode groups = NodeAdd(tvSetupMenu.Nodes, "_groups", LanguageTextGet("UserGroups"), "UserGroup", null);
                // The group list is kept in a field as well as drawn into the tree.
                if (_gateway.server.userGroups.GetList(_userSessionID, _serviceCode, out _userGroupList))
                {
                    foreach (galrarix.Types.UserGroup.Item group in _userGroupList.items)
                        NodeAdd(groups.Nodes, group.ID.ToString(), group.code + (group.description.Length > 0 ? " - " + group.description : ""), "UserGroup", group.ID);
                }

                TreeNode products = NodeAdd(tvSetupMenu.Nodes, "_products", LanguageTextGet("Products"), "Product", null);
                TreeNode licences = NodeAdd(tvSetupMenu.Nodes, "_licences", LanguageTextGet("Licenses"), "Licence", null);
                // The Application and System licence nodes always come first, each tagged with a
                // Licence built here, whatever the product list returns.
                var app = new galrarix.Types.Product.Licence();
                app.productCode = "APP";
                app.productID = app.LicAppIdGet();
                NodeAdd(licences.Nodes, "APP", LanguageTextGet("Application"), "Licence", app);
                var system = new galrarix.Types.Product.Licence();
                system.productCode = "System";
                system.productID = system.LicSystemIdGet();
                NodeAdd(licences.Nodes, "System", ProductDescriptionLocal("System", "System"), "Licence", system);
                // The product list is kept in _productTypeList as well as drawn into the tree.
                if (_gateway.server.siteSetup.ProductListGet(_userSessionID, _serviceCode, out _productTypeList))
                {
                    foreach (galrarix.Types.Product.Item product in _productTypeList.items)
                    {
                        // A product has its own image only when the image list holds "_Product"
                        // plus its codeUnique; otherwise the generic product image is used.
                        string image = imageListMain.Images.ContainsKey("_Product" + product.codeUnique) ? "_Product" + product.codeUnique : "Product";
                        NodeAdd(products.Nodes, product.ID.ToString(), product.code + " - " + ProductDescriptionLocal(product.code, product.description ?? ""), image, product);
                        // The System product still gets a product node, but its licence node is
                        // the fixed one added above, so it is skipped here.
                        if (product.code.Equals("System", StringComparison.OrdinalIgnoreCase)) continue;
                        TreeNode licence = NodeAdd(licences.Nodes, "_licence" + product.code, product.code, image, new galrarix.Types.Product.Licence(product));
                        licence.SelectedImageKey = "_Product" + product.code;
                    }
                }
                // These two folders have no children; selecting one opens its page by node Name.
                NodeAdd(tvSetupMenu.Nodes, "_licenceUsage", LanguageTextGet("LicenseCurrentUsage"), "Licence", null);
                NodeAdd(tvSetupMenu.Nodes, "_licenceNamed", LanguageTextGet("LicenseNamedUsers"), "Licence", null);

                // Expand state is restored before selecting, so the selected node's folder keeps
                // the user's layout.
                Library.TreeView.ExpandStateRestore(tvSetupMenu, _tableExpandState);
                // Guid.Empty skips the search; a match anywhere in the tree wins, and otherwise
                // the first node, Company, is selected, which raises the select events and opens
                // its page.
                TreeNode[] found = selectID.Equals(Guid.Empty) ? new TreeNode[0] : tvSetupMenu.Nodes.Find(selectID.ToString(), true);
                tvSetupMenu.SelectedNode = found.Length > 0 ? found[0] : tvSetupMenu.Nodes[0];
            }
            catch (Exception ex)
            {
                // Errors are shown, not thrown, and any tree built so far is left in place.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // EndUpdate runs even after a failure, so the tree is never left frozen.
                tvSetupMenu.EndUpdate();
                _displayTreeAllActive = false;
            }
        }

        // ========================================================================================
        //PAGES
        // ========================================================================================

        /// <summary>Leaving a page keeps its edits: the company details and named users are saved.</summary>
        private void PageSave()
        {
            // Only these two page types save here; other pages are dropped without a save call.
            if (_page is UserControls.EditCompany company) company.SaveValues();
            else if (_page is UserControls.EditLicenseNamedUsers named) named.SaveValues();
        }

        /// <summary>
        /// Removes and disposes the old page before storing the new one, so at most one page
        /// control sits in Panel2.
        /// </summary>
        private void PageShow(Control page)
        {
            if (_page != null)
            {
                splitContainer1.Panel2.Controls.Remove(_page);
                _page.Dispose();
            }
            _page = page;
            // The grid shows only when there is no page and no licence text, so AfterSelect must
            // set the licence text's visibility before calling this.
            propertySettings.Visible = page == null && !txLicence.Visible;
            if (page == null) return;
            page.Dock = DockStyle.Fill;
            splitContainer1.Panel2.Controls.Add(page);
            page.BringToFront();
        }

        private void tvSetupMenu_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Runs before the selection moves, so the outgoing page is saved while it is still
            // _page; a save error is logged and the move goes on.
            try { PageSave(); }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        private void tvSetupMenu_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                TreeNode node = e.Node;
                // A top-level node gets an empty parent name, so it is matched by its own Name
                // below.
                string parent = node.Parent == null ? "" : node.Parent.Name;
                txLicence.Visible = btLicenceImport.Visible = parent == "_licences";
                // The grid is cleared on every selection, so a node that fills nothing leaves it
                // empty.
                propertySettings.Clear();
                Control page = null;
                // Tested in order: named folders first, then children by their parent folder.
                if (node.Name == "_company")
                {
                    var company = new UserControls.EditCompany(_userSessionID, _serviceCode, _core, _gateway, true, _localization);
                    company.Display();
                    page = company;
                }
                else if (node.Name == "_licenceUsage")
                {
                    var usage = new UserControls.EditLicenseCurrentUsage(_core, _gateway, true, _userSessionID, _serviceCode, _localization);
                    usage.Display();
                    page = usage;
                }
                else if (node.Name == "_licenceNamed")
                {
                    var named = new UserControls.EditLicenseNamedUsers(_userSessionID, _serviceCode, _core, _gateway, true, _licenceSite, _licenceSiteGateway, _localization, this);
                    named.Display();
                    page = named;
                }
                else if (parent == "_products")
                {
                    var writeback = new UserControls.EditProductWriteback(_gateway, _userSessionID, _serviceCode, (galrarix.Types.Product.Item)node.Tag, _localization);
                    writeback.Display();
                    page = writeback;
                }
                else if (parent == "_users" && _siteSetupSettingsAllowed)
                {
                    if (_gateway.server.siteSetup.UserGet(_userSessionID, _serviceCode, (Guid)node.Tag, out galrarix.Types.User.Item user))
                    {
                        // _allowUserGroupEdit is read when the user is opened, so changing the
                        // check box takes effect at the next selection.
                        object item = new galrarix.Server.User.DetailsEdit(_gateway, _userSessionID, _serviceCode, user, _localization._localization, _allowUserGroupEdit);
                        propertySettings.Show(UserControls.PropertyGrid.Category.UserItem, ref item, node, _localization._localization);
                    }
                }
                else if (parent == "_groups" && _siteSetupSettingsAllowed)
                {
                    if (_gateway.server.siteSetup.UserGroupGet(_userSessionID, _serviceCode, (Guid)node.Tag, out galrarix.Types.UserGroup.Item group))
                    {
                        object item = new galrarix.Server.UserGroup.DetailsEdit(_gateway, _userSessionID, _serviceCode, group, _localization._localization);
                        propertySettings.Show(UserControls.PropertyGrid.Category.UserGroupItem, ref item, node, _localization._localization);
                    }
                }
                else if (parent == "_licences")
                {
                    // Licences use the shared text box, not a page control, so page stays null.
                    DisplayLicence((galrarix.Types.Product.Licence)node.Tag);
                }
                // Called for every node, so the previous page is always disposed, even when the
                // new node has no page.
                PageShow(page);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>The licence as the service holds it; the application licence is also the site licence.</summary>
        private void DisplayLicence(galrarix.Types.Product.Licence loadLicence)
        {
            // When the service cannot return the licence, the tree node's own Licence object is
            // shown instead.
            if (!_gateway.server.siteSetup.LicenseGet(_userSessionID, _serviceCode, loadLicence, out galrarix.Types.Product.Licence licence, "")) licence = loadLicence;
            // Loading the Application licence also refreshes _licenceSiteGateway, which later
            // named-user pages are given.
            if (loadLicence.productCode == "APP") _licenceSiteGateway = licence;
            // The expiry line shows either the expired text or the date followed by isDaysLeft in
            // brackets.
            txLicence.Text = LanguageTextGet("Product") + ": " + licence.productCode + "\r\n"
                + LanguageTextGet("Company") + ": " + licence.companyName + "\r\n"
                + LanguageTextGet("LicenseType") + ": " + licence.licenceType + "\r\n"
                + LanguageTextGet("Licensed") + ": " + (licence.isLicenced && licence.isValid ? LanguageTextGet("ConfirmYes") : LanguageTextGet("ConfirmNo")) + "\r\n"
                + LanguageTextGet("StartDate") + ": " + licence.startDate.ToShortDateString() + "\r\n"
                + LanguageTextGet("ExpiryDate") + ": " + (licence.isExpired ? LanguageTextGet("Expired") : licence.expiryDate.ToShortDateString() + " (" + licence.isDaysLeft + ")") + "\r\n"
                + LanguageTextGet("Users") + ": " + licence.userCount + " / " + licence.userCountWebChannel + "\r\n"
                + licence.keyDisplay + "\r\n\r\n" + licence.message;
            // Raises the text and button above the property grid in Panel2's z-order.
            txLicence.BringToFront();
            btLicenceImport.BringToFront();
        }

        /// <summary>
        /// A licence file (a ProductLicence) handed to the service to keep; its key is checked whenever the licence is
        /// loaded, and the page shows the result.
        /// </summary>
        private void btLicenceImport_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode node = tvSetupMenu.SelectedNode;
                // Acts only when a licence node is selected.
                if (node == null || !(node.Tag is galrarix.Types.Product.Licence)) return;
                openFileDialog.Filter = "License (*.xml;*.lic)|*.xml;*.lic|*.*|*.*";
                if (openFileDialog.ShowDialog(this) != DialogResult.OK) return;
                // A file that cannot be read as a licence throws and is reported by the catch
                // below.
                var fileLicence = (galrarix.Schema.Product.Licence)Lib.Serialize.XmlFileRead(openFileDialog.FileName, typeof(galrarix.Schema.Product.Licence));
                var licence = new galrarix.Types.Product.Licence();
                fileLicence.Transfer(licence);
                // A failed save warns the user, yet the restart flag is still set and the page
                // reloaded.
                if (!_gateway.server.siteSetup.LicenseSet(_userSessionID, _serviceCode, licence, ""))
                    MessageBox.Show(LanguageTextGet("DataSaveFailed"), LanguageTextGet("LicenseFileImport"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Read in FormClosing, where it decides whether a service restart is offered.
                _serviceRestartRequired = true;
                // Reloads the selected node's licence from the service, so the page shows the key
                // check result.
                DisplayLicence((galrarix.Types.Product.Licence)node.Tag);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        // ========================================================================================
        //USERS AND GROUPS
        // ========================================================================================

        private void contextMenuTree_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Items are rebuilt on every opening from the selected node, not from the node under
            // the mouse.
            contextMenuTree.Items.Clear();
            TreeNode node = tvSetupMenu.SelectedNode;
            // A folder gives its own name and a child its parent's; a user under Users gives
            // "_users".
            string area = node == null ? "" : (node.Parent == null ? node.Name : node.Parent.Name);
            // Cancelling stops the menu opening when settings are barred or the node is outside
            // Users and Groups.
            if (!_siteSetupSettingsAllowed || (area != "_users" && area != "_groups")) { e.Cancel = true; return; }
            // Item names join the area and action, as "_usersNew", to match the cases in
            // ItemClicked.
            contextMenuTree.Items.Add(LanguageTextGet("ItemNew")).Name = area + "New";
            // Folders get only New; copy, for users, and delete need an item node, whose Guid tag
            // they use.
            if (node.Parent != null)
            {
                if (area == "_users") contextMenuTree.Items.Add(LanguageTextGet("ItemCopy")).Name = "_usersClone";
                contextMenuTree.Items.Add(LanguageTextGet("Delete")).Name = area + "Delete";
            }
        }

        private void contextMenuTree_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // Closed first so the menu is not left open behind the prompt and message boxes.
                contextMenuTree.Close();
                TreeNode node = tvSetupMenu.SelectedNode;
                string code = "";
                bool notPossible = false;
                switch (e.ClickedItem.Name)
                {
                    case "_usersNew":
                        // A cancelled prompt or a blank name ends the action without a call to the
                        // service.
                        if (!new InputPrompt(_localization).Display(LanguageTextGet("UserNew"), LanguageTextGet("UserName"), ref code) || code.Trim().Length == 0) return;
                        // A code the service already knows is refused before anything is added.
                        if (_gateway.server.siteSetup.UserAlreadyExists(_userSessionID, _serviceCode, code.Trim())) { MessageBox.Show(LanguageTextGet("ItemAlreadyExists", code), Text); return; }
                        var user = new galrarix.Types.User.Item(code.Trim(), "", Guid.Empty, false);
                        _gateway.server.siteSetup.UserAdd(_userSessionID, _serviceCode, user);
                        // Rebuilds the tree and selects the new user by the ID it holds after
                        // UserAdd.
                        DisplayTreeMenuAll(user.ID);
                        break;
                    case "_usersClone":
                        // The copy is selected only when the service returns its ID; a failed copy
                        // changes nothing here.
                        if (_gateway.server.siteSetup.UserClone(_userSessionID, _serviceCode, (Guid)node.Tag, out Guid cloneID)) DisplayTreeMenuAll(cloneID);
                        break;
                    case "_usersDelete":
                        if (MessageBox.Show(LanguageTextGet("DataDeleteConfirm", node.Text), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                        // The service sets notPossible when it refuses the delete.
                        _gateway.server.siteSetup.UserDelete(_userSessionID, _serviceCode, (Guid)node.Tag, out notPossible);
                        break;
                    case "_groupsNew":
                        if (!new InputPrompt(_localization).Display(LanguageTextGet("UserGroupNew"), LanguageTextGet("Code"), ref code) || code.Trim().Length == 0) return;
                        if (_gateway.server.siteSetup.UserGroupAlreadyExists(_userSessionID, _serviceCode, code.Trim())) { MessageBox.Show(LanguageTextGet("ItemAlreadyExists", code), Text); return; }
                        var group = new galrarix.Types.UserGroup.Item();
                        // The ID is made here so the rebuilt tree can select the new group.
                        group.ID = Guid.NewGuid();
                        group.code = code.Trim();
                        _gateway.server.siteSetup.UserGroupAdd(_userSessionID, _serviceCode, group);
                        DisplayTreeMenuAll(group.ID);
                        break;
                    case "_groupsDelete":
                        if (MessageBox.Show(LanguageTextGet("DataDeleteConfirm", node.Text), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                        _gateway.server.siteSetup.UserGroupDelete(_userSessionID, _serviceCode, (Guid)node.Tag, out notPossible);
                        break;
                }
                // Reached after either delete case; the other cases leave notPossible false.
                if (notPossible) MessageBox.Show(LanguageTextGet("DeleteNotPossible"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Every delete rebuilds the tree and selects the first node, even when it was
                // refused; new and copy already rebuilt inside their cases.
                if (e.ClickedItem.Name.EndsWith("Delete")) DisplayTreeMenuAll(Guid.Empty);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckAllowGroupEditOnUsers_CheckedChanged(object sender, EventArgs e)
        {
            // Only stored here; the next opened user page reads it.
            _allowUserGroupEdit = ckAllowGroupEditOnUsers.Checked;
        }

        // ========================================================================================
        //FIND, BUTTONS, CLOSE
        // ========================================================================================

        private void txFind_TextChanged(object sender, EventArgs e)
        {
            // Set while btFindClose clears the text, so that clearing does not run a search.
            if (_findDisplayMode) return;
            bool finding = txFind.Text.Trim().Length > 0;
            // FindExecute fills tvFind from the main tree; tvFind_DoubleClick relies on each
            // result's Tag being a main-tree node.
            if (finding) Library.TreeView.FindExecute(tvSetupMenu, tvFind, txFind.Text, true);
            // Blank or spaces-only text hides the results and shows the main tree again.
            tvFind.Visible = btFindClose.Visible = finding;
            tvSetupMenu.Visible = !finding;
            if (finding) tvFind.BringToFront();
        }

        private void btFindClose_Click(object sender, EventArgs e)
        {
            // The flag brackets the clear so TextChanged returns at once; visibility is then reset
            // here instead.
            _findDisplayMode = true;
            txFind.Text = "";
            _findDisplayMode = false;
            tvFind.Visible = btFindClose.Visible = false;
            tvSetupMenu.Visible = true;
        }

        private void tvFind_DoubleClick(object sender, EventArgs e)
        {
            // Only a result whose Tag is a main-tree node can be opened.
            if (tvFind.SelectedNode == null || !(tvFind.SelectedNode.Tag is TreeNode found)) return;
            // Find mode is closed first so the main tree is visible when its node is selected,
            // which opens that node's page.
            btFindClose_Click(sender, e);
            tvSetupMenu.SelectedNode = found;
            found.EnsureVisible();
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            // Help errors are swallowed, so a failed launch shows nothing.
            try { Lib.Help.Execute(Lib.Help.Category.SiteSetup); } catch { }
        }

        private void btAbout_Click(object sender, EventArgs e)
        {
            new ApplicationAbout(_core, _localization).ShowDialog(this);
        }

        private void btLicenseCheck_Click(object sender, EventArgs e)
        {
            new Misc.LicenseCheck(_gateway, _licenceSite, _userSessionID, _localization).ShowDialog(this);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // The current page is saved before closing; a save error is logged and the window
            // still closes.
            try { PageSave(); }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>The service leaves configure mode; a licence change offers the restart it needs.</summary>
        private void SiteSetup_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Configure mode is only left in gateway mode.
                if (_gatewayMode) _gateway.server.siteSetup.ConfigureModeSet(_userSessionID, _serviceCode, false);
                // A restart is offered only after a licence import in this session, and only when
                // the user agrees.
                if (_serviceRestartRequired && MessageBox.Show(LanguageTextGet("ServiceRestart") + "?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // A failed restart shows the service's error message but does not stop the
                    // window closing.
                    if (!_gateway.server.ServiceRestart(_userSessionID, _serviceCode, false, out string errorMessage)) MessageBox.Show(errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
