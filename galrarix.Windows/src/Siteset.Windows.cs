/*
 * A Windows Forms site-setup window that runs either directly on a local Core or through a gateway
 * to a chosen service. Either constructor sets up the core, gateway, session and localization. The
 * Shown handler then does the rest in order: it lays out controls, loads product icons, sets the
 * title and permission flags, builds the tree menu, offers once per Windows account to add that
 * account, and, when a file path was supplied, checks it as a license file and selects the
 * matching licence node. _displayMode stays true for the whole Shown run and is reset in its
 * finally block.
 */
using System;
using System.Windows.Forms;
using Lib = galrarix.Library;

namespace galrarix.Windows
{

    public partial class SiteSetup : Form
    {
        #region Property

        public Core _core;
        public galrarix.Gateway.Main _gateway;
        /// <summary>
        /// Picks the branch in Shown: in gateway mode the title, access rights, protected users and
        /// settings come from the gateway for _serviceCode, otherwise they come from _core.
        /// </summary>
        public Boolean _gatewayMode = false;
        public Guid _userSessionID;
        public galrarix.Schema.Product.Item _syncUserProductItem;

        /// <summary>
        /// Passed to every gateway call; it stays empty when the local-core constructor is used.
        /// </summary>
        public string _serviceCode = "";

        string _tableExpandState = "";

        public galrarix.Types.SiteSetup.UserSyncProductItem _syncUser = new galrarix.Types.SiteSetup.UserSyncProductItem();

        public Localization _localization;
        public string _languageCode = "";
        public galrarix.Types.Product.List _products;
        public galrarix.Types.Product.List _productTypeList;
        public galrarix.Schema.Product.Licence _licenceSite = new galrarix.Schema.Product.Licence();
        public galrarix.Types.Product.Licence _licenceSiteGateway = new galrarix.Types.Product.Licence();
        public bool _serviceRestartRequired = false;
        public bool _licenseNamedUserAllocationCheck = false;
        public bool _licenseNamedUserAllocationShow = false;
        /// <summary>
        /// Path of a license file to check in Shown; it is cleared after the attempt so the import
        /// runs only once.
        /// </summary>
        public string _openFile = "";
        public bool _siteSetupSettingsAllowed = true;
        /// <summary>
        /// When not empty, stored wrapped in semicolons, so "a;b" becomes ";a;b;" and every entry,
        /// first and last included, has a semicolon on both sides.
        /// </summary>
        public string _siteSetupProtectUserList = "";
        public string _displayHighlight = "";
        /// <summary>
        /// Read from the setting System.Settings.SiteSetup.UserGroupEdit (default "Yes"), falls
        /// back to true on any read failure, and is shown in ckAllowGroupEditOnUsers.
        /// </summary>
        public bool _allowUserGroupEdit = true;

        private galrarix.Types.UserGroup.List _userGroupList;
        /// <summary>
        /// Set to true while Shown fills the controls and reset to false when it ends, even after
        /// an error.
        /// </summary>
        private bool _displayMode;
        private bool _displayTreeAllActive;
        private bool _findDisplayMode;

        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer1;
        private TreeView tvSetupMenu;
        private Button btOK;
        private UserControls.PropertyGrid propertySettings;
        private ImageList imageListMain;
        private Button btHelp;
        private Button btLicenseCheck;
        private Button btAbout;
        private Button btFindClose;
        private Label LbFind;
        private TextBox txFind;
        private TreeView tvFind;
        private SaveFileDialog saveFileDialog1;
        public OpenFileDialog openFileDialog;
        private CheckBox ckAllowGroupEditOnUsers;
        private ToolTip toolTip1;

        #endregion

        #region Constructors

        /// <summary>
        /// Local-core constructor: _gatewayMode stays false and _serviceCode stays empty.
        /// </summary>
        public SiteSetup(Core core, Guid userSessionID)
        {
            try
            {
                InitializeComponent();
                Application.EnableVisualStyles();
                _core = core;
                // A gateway is still built around the local core and its local side is marked
                // active, because Shown makes its product, site-setup and user-add calls through
                // _gateway in both modes.
                _gateway = new galrarix.Gateway.Main();

                _gateway.coreLocal = core;
                _gateway.localIsActive = true;
                _userSessionID = userSessionID;

                galrarix.Server.UserSession.Item userSessionItem;
                // If the session is found, it is switched into site-setup mode and supplies the
                // language. Otherwise _languageCode stays empty and the localization is built with
                // an empty code.
                if (_core.server.userSession.FindID(_userSessionID, out userSessionItem))
                {
                    userSessionItem.siteSetupMode = true;
                    _languageCode = userSessionItem.language.code;
                }
                if (_localization == null) { _localization = new Localization(_core, _languageCode, true); }
            }
            catch (Exception ex)
            {
                // Any failure is logged with the type and method name, and the form is left with
                // only the fields set before the failure.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Gateway constructor: _core is taken from gateway.coreLocal and may be null if the
        /// gateway has no local core.
        /// </summary>
        public SiteSetup(galrarix.Gateway.Main gateway, Boolean gatewayMode, Guid userSessionID, string serviceCode, Localization localization,string openFile)
        {
            try
            {
                InitializeComponent();
                Application.EnableVisualStyles();

                _gatewayMode = gatewayMode;
                _core = gateway.coreLocal; //Need only to use LanguageText();
                _gateway = gateway;
                _userSessionID = userSessionID;
                _serviceCode = serviceCode;

                //Default
                _languageCode = _gateway.server.user.GetCurrentUserLanguageCode(_userSessionID);
                _openFile = openFile;
                
                if (localization==null)
                { 
                    // With no localization from the caller, one is built from the server's own
                    // localization data.
                    _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                }
                else
                { 
                    _localization = localization;
                }

                // Tells the server that this session is now configuring the given service.
                _gateway.server.siteSetup.ConfigureModeSet(_userSessionID, serviceCode,true);
                

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion

        #region Methods

        private void SiteSetup_Shown(object sender, EventArgs e)
        {
            try
            {
                // Marks the form as being filled for the whole method; the finally block resets
                // it.
                _displayMode = true;

                try
                {
                    // Cosmetic setup; a failure here is ignored so the rest of the form still
                    // loads.
                    Lib.DpiScaling.GetDPI(this);
                    this.Icon = Lib.Icons.GetIcon("SiteSetup");
                    this.Text += App.instance.GetTitle();
                }
                catch { }

                //Images
                Library.ImageList.Load(this.imageListMain); //--> ImageList
                // The shared image list is loaded first, so the tree and the grid can both resolve
                // "_Product" keys added below.
                tvSetupMenu.ImageList = this.imageListMain;
                propertySettings.ImageList = this.imageListMain;

                
                galrarix.Types.Service.List services;
                //Layout

                try
                {
                    //Table
                    propertySettings.Dock = DockStyle.Fill;
                    // Docking to Fill and then undocking gives the grid the full area less 3
                    // pixels. Anchoring it to all four sides afterwards makes it resize with the
                    // form.
                    propertySettings.Width = propertySettings.Width - 3;
                    propertySettings.Dock = DockStyle.None;
                    propertySettings.Anchor = AnchorStyles.None;
                    propertySettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    // Leaves a strip for the button row of btOK.Height plus a 2-pixel gap above
                    // and below; for example, a 600-pixel client area with 23-pixel buttons gives
                    // 573.
                    propertySettings.Height = this.ClientSize.Height - (btOK.Height + 2 + 2);

                    //btOK
                    btOK.Top = propertySettings.Height + 2;
                    // Right-aligns OK 5 pixels inside the grid's right edge; License Check then
                    // sits 5 pixels to its left.
                    btOK.Left = propertySettings.Width - btOK.Width - 5;
                    btOK.BringToFront();

                    btLicenseCheck.Top = btOK.Top;
                    btLicenseCheck.Left = btOK.Left - btLicenseCheck.Width - 5;
                    btLicenseCheck.BringToFront();

                    //btHelp
                    btHelp.Top = btOK.Top;
                    // Help is pinned to the left end of the button row, and About is placed
                    // relative to it.
                    btHelp.Left = 3;
                    btHelp.BringToFront();

                    btAbout.Top = btOK.Top;
                    btAbout.Left = btHelp.Left + btAbout.Width + 5;
                    btAbout.BringToFront();

                    //Tree
                    tvSetupMenu.Dock = DockStyle.Fill;
                    tvSetupMenu.Dock = DockStyle.None;
                    tvSetupMenu.Anchor = AnchorStyles.None;
                    // The tree is sized to the splitter's left panel less 3 pixels, then anchored
                    // so it follows later resizes.
                    tvSetupMenu.Width = splitContainer1.SplitterDistance - 3;
                    tvSetupMenu.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    tvSetupMenu.Height = propertySettings.Height;

                    //Find
                    LbFind.Top = btOK.Top;
                    // The find controls share the button row and are raised above controls that
                    // may overlap them.
                    LbFind.BringToFront();
                    txFind.Top = btOK.Top;
                    txFind.BringToFront();
                    btFindClose.Top = btOK.Top;
                    btFindClose.BringToFront();

                    // The group-edit checkbox shares the same row top as the buttons.
                    ckAllowGroupEditOnUsers.Top = btOK.Top;

                }
                catch { }

                //Fill products First
                _gateway.schema.product.GetList(_userSessionID, out services, true);
                // Only the first service is used. Its product list becomes _products, and each
                // product icon is added under "_Product" + codeUnique. A failure on one icon is
                // ignored so the rest still load. If there are no services, _products stays null.
                foreach(Types.Service.Item item in services.items)
                {
                    _products = item.product;
                    foreach (Types.Product.Item product in item.product.items)
                    {
                        try { imageListMain.Images.Add("_Product" + product.codeUnique, product.branding.icon); } catch { }
                    }
                    break; //First one only...
                }

                //Text
                if (_localization!=null)
                {
                    // Translates the form's controls and tooltips before the title is set below.
                    _localization.TranslateWinForm(this, toolTip1);
                }

                string title;
                // The gateway target decides the title. -1 shows the local connection text and -99
                // shows a service error. Any other value indexes coreRemote.items, so target 0
                // gives "SiteSetup / " plus that core's code and description.
                if (_gatewayMode)
                {
                    int _target = 0;

                    try
                    {
                        _target = _gateway.getTarget(_serviceCode);
                        if (_target == -1) //Local
                        {
                            this.Text = _localization.GetText("SiteSetup") + " / " + _localization.GetText("ConnectionLocal");
                        }
                        else
                        if (_target == -99) //Service error
                        {
                            this.Text = _localization.GetText("SiteSetup") + " /  Service Error";
                        }
                        else
                        {
                            this.Text = _localization.GetText("SiteSetup") + " / " + _gateway.coreRemote.items[_target].code + " - " + _gateway.coreRemote.items[_target].description;
                            
                        }


                    }
                    catch { }

                    try
                    {
                        // Settings stay allowed unless the server explicitly refuses them for this
                        // session and service. If any call throws, the defaults are kept.
                        if (!_gateway.server.siteSetup.UserAccessSettingsAllow(_userSessionID, _serviceCode))
                        {
                            _siteSetupSettingsAllowed = false;
                        }
                        _siteSetupProtectUserList = _gateway.server.siteSetup.ProtectUserList(_userSessionID, _serviceCode);
                        if (_siteSetupProtectUserList.Length>0)
                        { 
                            _siteSetupProtectUserList = ";" + _siteSetupProtectUserList + ";";
                        }
                    }
                    catch { }



                    //Read settings:
                    try
                    {
                        // The server resolves the setting for this session and service, defaulting
                        // to "Yes" when it is not set.
                        _allowUserGroupEdit = Lib.Data.IsYes(_gateway.server.settings.Find(_userSessionID, _serviceCode,"", "System.Settings.SiteSetup.UserGroupEdit", "Yes"));
                    }
                    catch {
                        _allowUserGroupEdit = true;
                    }
                }
                else
                {
                    //Display
                    title = App.instance.GetTitle();
                    // The title is replaced only when the application supplies a non-empty title.
                    if (title.Length > 0)
                    this.Text = _localization.GetText("SiteSetup") + title;

                    try
                    {
                        _allowUserGroupEdit = Lib.Data.IsYes(_core.server.settings.Find("System.Settings.SiteSetup.UserGroupEdit", "Yes"));
                    }
                    catch
                    {
                        _allowUserGroupEdit = true;
                    }
                    
                    
                }



                // Shows the flag resolved above for the mode in use.
                ckAllowGroupEditOnUsers.Checked = _allowUserGroupEdit;



                //Tree Menu
                DisplayTreeMenuAll();


                //Add Setup PC User: -->

                try
                {
                    String dUsername = Environment.UserDomainName + @"\" + Environment.UserName;

                    Object dResult = "";
                    bool dFound = false; 

                    // The registry value name is built from the account with invalid characters
                    // groomed out, so each Windows account gets its own marker.
                    String dSettingString = "SiteSetup_Add_" + Lib.Strings.CodeGroomForInvalidChars(dUsername);

                    try
                    {
                        // The marker lives under
                        // HKEY_CURRENT_USER\Software\<projectName>\UserSettings. A lookup failure
                        // counts as not found.
                        String dFolder = @"Software\" + Core.environment.projectName + "\\UserSettings";

                        if (Lib.WinRegistry.RegFind(Lib.WinRegistry.RegCatetory.HKEY_CURRENT_USER, dFolder, dSettingString, out dResult, ""))
                        {
                            dFound = true;
                        }
                    }
                    catch { }


                    // The prompt appears only when no marker exists and the account is not already
                    // a site-setup user. The marker is written whether the answer is Yes or No, so
                    // each account is asked at most once.
                    if  (
                        (!dFound)
                        &&
                        (!_gateway.server.siteSetup.UserAlreadyExists(_userSessionID, _serviceCode, dUsername))
                        )
                        {
                        if (MessageBox.Show(LanguageTextGet("UserAddCurrentAsAdmin"), dUsername, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {

                            galrarix.Types.User.Item userItem = new Types.User.Item(dUsername, "", Guid.Empty, true);
                            _gateway.server.siteSetup.UserAdd(_userSessionID, _serviceCode, userItem);
                            // Rebuilds the tree, passing the new user's ID.
                            DisplayTreeMenuAll(userItem.ID);
                        }

                        //Save registry so that we only do this once:
                        dResult = "Done";

                        //Create if needed
                        String RootFolder = "Software";
                        // Each call creates one subkey under its parent, so Software\<projectName>
                        // and then UserSettings are created step by step before the value is
                        // committed.
                        Lib.WinRegistry.RegFolderCreate(Lib.WinRegistry.RegCatetory.HKEY_CURRENT_USER, RootFolder, Core.environment.projectName);
                        RootFolder = RootFolder + @"\" + Core.environment.projectName;

                        Lib.WinRegistry.RegFolderCreate(Lib.WinRegistry.RegCatetory.HKEY_CURRENT_USER, RootFolder, "UserSettings");
                        RootFolder = RootFolder + "\\UserSettings";


                        // Stores "Done" as the marker value; only the value's presence is checked
                        // above.
                        Lib.WinRegistry.RegCommit(Lib.WinRegistry.RegCatetory.HKEY_CURRENT_USER, RootFolder, dSettingString, dResult);
                    }

                }
                catch { }
                //<-- Add Setup PC User


                //Import License: 
                try
                {


                    if (_openFile.Length>0)
                    {
                       // Reads the whole file; any read or parse error is swallowed by the
                       // surrounding catch and the import is skipped.
                       String xml = System.IO.File.ReadAllText(_openFile);
                        // A plain text check: the file must contain an XML declaration, opening
                        // and closing ProductLicence tags and a closing productCode tag.
                        if (
                            (xml.Contains("<?xml"))
                            &&
                            (xml.Contains("<ProductLicence>")) 
                            &&
                            (xml.Contains("</ProductLicence>"))
                            &&
                            (xml.Contains("</productCode>"))
                            )
                        {
                            // Switching TopMost on, processing messages and switching it off
                            // brings the window to the front when it was opened for a file.
                            this.TopMost = true;
                            Application.DoEvents();
                            this.TopMost = false;



                            // APP and System licences map to the first and second child of the
                            // "_licences" node. Any other code is looked up by node image key.
                            if (xml.Contains("<productCode>APP</productCode>")) {
                                TreeNode[] nodes = tvSetupMenu.Nodes.Find("_licences", false);
                                tvSetupMenu.SelectedNode = nodes[0].Nodes[0];

                            }
                            else
                            if (xml.Contains("<productCode>System</productCode>"))
                            {
                                TreeNode[] nodes = tvSetupMenu.Nodes.Find("_licences", false);
                                tvSetupMenu.SelectedNode = nodes[0].Nodes[1];
                            }
                            else
                            {
                                String productTextFull ="";
                                String productCode;
                                // The productTextFull value found between the productCode tags is
                                // matched against each licence node's SelectedImageKey using the
                                // "_Product" prefix given to icons above.
                                if (Lib.Strings.FindBlock("<productCode>", "</productCode>", ref xml, out productCode,out productTextFull))    
                                { 
                                    TreeNode[] nodes = tvSetupMenu.Nodes.Find("_licences", false);
                                    bool found = false;
                                    for (int i=0;i<nodes[0].Nodes.Count;i++)
                                    {
                                        if (nodes[0].Nodes[i].SelectedImageKey.Equals("_Product" + productTextFull))
                                        {
                                            found = true;
                                            tvSetupMenu.SelectedNode = nodes[0].Nodes[i];
                                            break;
                                        }
                                    }
                                    // No licence node carries that product's key, so the user is
                                    // warned together with the file path.
                                    if (!found)
                                    {
                                        MessageBox.Show(
                                        "Can not find the Product  " + productTextFull + " this license targets.\r\nThis may be because it's not installed or your using Application licenses instead." + "\r\n\r\n" + _openFile, 
                                        LanguageTextGet("LicenseFileImport"), 
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The file failed the content check above.
                            MessageBox.Show( "Invalid license file" + "\r\n\r\n" +  _openFile , LanguageTextGet("LicenseFileImport"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            
                        }

                    }

                }
                catch {
                    
                }


                // Cleared whether or not the import succeeded, so it is not attempted again.
                _openFile = "";



                _displayMode = false;



            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayMode = false;
            }
        }

        /// <summary>
        /// Without a localization the key itself is returned as the text.
        /// </summary>
        private string LanguageTextGet(String text)
        {
            if (_localization==null)
            {
                return text;
            }
            else
            {
                return _localization.GetText(text);
            }
        }

        private string LanguageTextGet(String text, string p1)
        {
            if (_localization == null)
            {
                // The fallback appends p1 after one space. TrimStart drops that space when p1 is
                // empty, so ("Key","5") gives "Key 5" and ("Key","") gives "Key".
                return text + (" " + p1).TrimStart();
            }
            else
            {
                return _localization.GetText(text,p1);
            }
        }

        public string ProductDescriptionLocal(String code, String description)
        {
            // Only the product whose code is "System", in any letter case, is localized. Every
            // case-sensitive "System" in its description is replaced, so "System Licence" becomes
            // the translated word followed by " Licence".
            if (
                (code.Equals("System", StringComparison.OrdinalIgnoreCase))
                && (_localization != null)
                )
            {
                return description = description.Replace("System", this._localization.GetText("System"));
            }
            else
            {
                return description;
            }


        }

        /// <summary>
        /// Builds the tree menu by calling the Guid overload with Guid.Empty.
        /// </summary>
        public void DisplayTreeMenuAll()
        {
            DisplayTreeMenuAll(Guid.Empty);
        }


#endregion
    }
}
