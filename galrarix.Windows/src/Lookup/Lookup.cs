/*
 * Three modal Windows Forms dialogs that each take caller objects, show them for choosing or
 * editing, and write the outcome back. UserGroups lists user groups from one of two sources chosen
 * by its constructor: a gateway server call or a list loaded from a core. On OK it stores the
 * chosen item in the caller's details object. XmlDisplay reindents and unescapes an XML string,
 * shows it in an editor control and returns the edited text through a ref parameter.
 * ProcessModules builds a tree of a product's server-side process modules and, on OK or Remove,
 * changes the process event object it was given. Each dialog keeps caller data in fields that its
 * Load or Shown handler reads, so that data must be set before the form is shown.
 */
using galrarix.Library;
using galrarix.Windows.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Picker whose source depends on the constructor. The local constructors read groups from the
    /// core held by the details object. The gateway constructor asks the gateway server instead.
    /// </summary>
    public class UserGroups : Form
    {
        private Server.UserGroup.DetailsEdit _userGroupDetails;
        private galrarix.Localization _localization;

        /// <summary>
        /// This is set only by the gateway constructor. It decides which list Load builds and which
        /// details field, itemGateway or item, is read for preselection and written on OK.
        /// </summary>
        private bool _gatewayMode;
        private Gateway.Main _gateway;

        private System.ComponentModel.IContainer components = null;
        private Button btCancell;
        private Button btOK;
        private System.Windows.Forms.ImageList imageListMain;
        private ListView lvItems;

        public UserGroups()
        {
            InitializeComponent();
        }

        public UserGroups(Core core, galrarix.Localization localization)
        {
            InitializeComponent();

            _localization = localization;
        }

        public UserGroups(Gateway.Main gateway, galrarix.Localization localization)
        {
            InitializeComponent();

            _localization = localization;
            _gateway = gateway;

            _gatewayMode = true;
        }

        /// <summary>
        /// An empty title keeps the designer caption. The details are stored before ShowDialog
        /// because the Load handler reads them. The chosen group comes back inside
        /// userGroupDetails, not in the return value. The method returns true only when the dialog
        /// ends with OK; exceptions are logged and give false.
        /// </summary>
        public bool Display(string title, Server.UserGroup.DetailsEdit userGroupDetails)
        {
            try
            {
                if (title.Length > 0) this.Text = title;

                _userGroupDetails = userGroupDetails;

                if (base.ShowDialog() == DialogResult.OK)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// With no localization object the key is returned unchanged, so column headers fall back
        /// to "Code" and "Description".
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;

            return _localization.GetText(text);
        }

        private void UserGroups_Load(object sender, EventArgs e)
        {
            try
            {
                // Failures loading the icon or translating the form are swallowed here, so the
                // list is still filled.
                try
                {
                    Icon = galrarix.Library.Icons.GetIcon("UserGroup");

                    if (_localization != null) _localization.TranslateWinForm(this, null);
                }
                catch { }

                lvItems.Clear();
                lvItems.View = System.Windows.Forms.View.Details;
                lvItems.FullRowSelect = true;
                lvItems.HideSelection = false;
                lvItems.Sorting = System.Windows.Forms.SortOrder.None;

                lvItems.Columns.Clear();
                lvItems.Columns.Add(LanguageTextGet("Code"), 150);
                lvItems.Columns.Add(LanguageTextGet("Description"), 1000);

                // The fixed widths of 150 and 1000 are handed to the DPI helper with the list view
                // after the columns exist.
                DpiScaling.ResizeListViewColumns(this, lvItems);

                if (_gatewayMode)
                {
                    // GetList reports success as a bool. When it returns false the list stays
                    // empty and no message is shown.
                    if (_gateway.server.userGroups.GetList(_userGroupDetails.userSessionID, _userGroupDetails.serviceCode, out Types.UserGroup.List _list))
                    {
                        foreach (Types.UserGroup.Item item in _list.items)
                        {
                            string code = item.code;

                            // Gateway items carry their category as text, so it is compared
                            // case-insensitively with the enum name. A Normal group with code
                            // "ADMIN" is listed as "<ADMIN>".
                            if (item.category.Equals(Server.UserGroup.Category.Normal.ToString(), StringComparison.OrdinalIgnoreCase)) code = $"<{item.code}>";

                            ListViewItem lvItem = lvItems.Items.Add(code);

                            if (item.category.Equals(Server.UserGroup.Category.Normal.ToString(), StringComparison.OrdinalIgnoreCase)) lvItem.ForeColor = Color.Blue;

                            // This runs after the blue colour, so a disabled Normal group ends up
                            // red.
                            if (item.disabled == true) lvItem.ForeColor = System.Drawing.Color.Red;
                            // The Tag keeps the source item so OK can cast it back. In gateway
                            // mode it is a Types item; in local mode it is a Server item.
                            lvItem.Tag = item;

                            lvItem.SubItems.Add(item.description);

                            // This preselects the row whose ID matches the group already chosen,
                            // so OK works without a click.
                            if (item.ID.Equals(_userGroupDetails.itemGateway.ID)) lvItem.Selected = true;
                        }
                    }
                }
                else
                {
                    // In local mode the list is built from the core carried by the details object,
                    // then loaded.
                    Server.UserGroup.List list = new Server.UserGroup.List(_userGroupDetails.core);
                    list.Load();

                    foreach (Server.UserGroup.Item item in list.items)
                    {
                        string code = item.code;

                        if (item.category == Server.UserGroup.Category.Normal) code = $"<{item.code}>";

                        ListViewItem lvItem = lvItems.Items.Add(code);

                        if (item.category == Server.UserGroup.Category.Normal) lvItem.ForeColor = Color.Blue;

                        if (item.disabled == true) lvItem.ForeColor = System.Drawing.Color.Red;
                        lvItem.Tag = item;

                        lvItem.SubItems.Add(item.description);

                        if (item.ID.Equals(_userGroupDetails.item.ID)) lvItem.Selected = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The OK button's designer DialogResult has already set the form to OK before this
                // handler runs. Resetting it to Cancel means every early return below closes the
                // dialog with Cancel, so Display returns false.
                DialogResult = DialogResult.Cancel;

                if (lvItems.SelectedItems.Count <= 0) return;

                if (_gatewayMode)
                {
                    _userGroupDetails.itemGateway = (Types.UserGroup.Item)lvItems.SelectedItems[0].Tag;
                }
                else
                {
                    _userGroupDetails.item = (Server.UserGroup.Item)lvItems.SelectedItems[0].Tag;

                    Server.UserGroup.List list = new Server.UserGroup.List(_userGroupDetails.core);
                    // The ID is copied first because the out argument below replaces
                    // _userGroupDetails.item.
                    Guid itemID = _userGroupDetails.item.ID;
                    // The summary row is reloaded with full details by ID. If the group no longer
                    // exists, a message is shown and the result stays Cancel.
                    if (!list.GetFullDetails(itemID, out _userGroupDetails.item))
                    {
                        System.Windows.Forms.MessageBox.Show("This group has now been delete.", _localization.GetText("ItemNotFound"));
                        return;
                    }
                }

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The OK logic is reused, so whether the dialog reports OK or Cancel is decided inside
        /// btOK_Click.
        /// </summary>
        private void lvItems_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (lvItems.SelectedItems.Count <= 0) return;

                btOK_Click(sender, e);

                Close();
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void UserGroups_Shown(object sender, EventArgs e)
        {
            // This runs on Shown, after the form and its controls have their final sizes.
            DpiScaling.WindowsDPIScaleFix(this, btOK, lvItems);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btCancell = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.lvItems = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // btCancell
            // 
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(468, 549);
            this.btCancell.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(142, 43);
            this.btCancell.TabIndex = 4;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(320, 549);
            this.btOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(140, 43);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // lvItems
            // 
            this.lvItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvItems.HideSelection = false;
            this.lvItems.Location = new System.Drawing.Point(18, 18);
            this.lvItems.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lvItems.Name = "lvItems";
            this.lvItems.Size = new System.Drawing.Size(590, 519);
            this.lvItems.TabIndex = 5;
            this.lvItems.UseCompatibleStateImageBehavior = false;
            this.lvItems.DoubleClick += new System.EventHandler(this.lvItems_DoubleClick);
            // 
            // UserGroups
            // 
            this.AcceptButton = this.btOK;
            this.AccessibleDescription = "UserGroups";
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancell;
            this.ClientSize = new System.Drawing.Size(628, 595);
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.btCancell);
            this.Controls.Add(this.btOK);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "UserGroups";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "User Groups";
            this.Load += new System.EventHandler(this.UserGroups_Load);
            this.Shown += new System.EventHandler(this.UserGroups_Shown);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// A single-button viewer and editor for XML text. There is no cancel button, so closing the
    /// window any other way makes Display return false.
    /// </summary>
    public class XmlDisplay : Form
    {
        private System.ComponentModel.IContainer components = null;
        private galrarix.Windows.UserControls.EditExpression editXML;
        private Button btOK;
        /// <summary>
        /// This carries the text from Display to the Load handler, and from the OK handler back to
        /// Display.
        /// </summary>
        private string _buffer = "";

        public XmlDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Because buffer is passed by ref and is rewritten before the dialog opens, the caller's
        /// string holds the reformatted, unescaped text even when false is returned.
        /// </summary>
        public bool Display(string title, ref string buffer)
        {
            new galrarix.Windows.Property.Grid.TypeEditorExpressionParms(buffer);

            if (title.Length > 0) Text = title;

            try
            {
                using (System.IO.StringReader xmlReader = new System.IO.StringReader(buffer))
                {
                    XmlDocument xml = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while parsing.
                    xml.XmlResolver = null;
                    xml.PreserveWhitespace = true;
                    xml.Load(xmlReader);
                    xmlReader.Close();

                    System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                    XmlTextWriter xw = new XmlTextWriter(stringWriter);
                    // Indented formatting writes each element on its own line, replacing the
                    // single-line layout of the input.
                    xw.Formatting = Formatting.Indented;

                    xml.WriteTo(xw);

                    buffer = stringWriter.ToString();
                }
            }
            catch { }

            // Input that fails to parse skips the formatting above and still reaches this step.
            // Entities become literal characters, so the text may no longer parse as XML. Because
            // &amp; is replaced last and only once, "&amp;lt;" shows as "&lt;", not "<".
            buffer = buffer.Replace("&lt;", "<")
                                    .Replace("&gt;", ">")
                                    .Replace("&amp;", "&")
                                    .Replace("&apos;", "'")
                                    .Replace("&quot;", "\"");

            // Comments touching a tag are moved onto their own lines. For example,
            // "<a/><!--x--><b/>" becomes "<a/>\n<!--x-->\n<b/>".
            buffer = buffer.Replace("><!--", ">\n<!--");
            buffer = buffer.Replace("--><", "-->\n<");

            _buffer = buffer;

            if (ShowDialog() == DialogResult.OK)
            {
                buffer = _buffer;

                return true;
            }

            return false;
        }

        /// <summary>
        /// The button has no designer DialogResult, so OK is set here. It is set after Close, but
        /// the modal loop ends only after this handler returns, so ShowDialog still reports OK.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            _buffer = editXML.buffer;
            Close();

            DialogResult = DialogResult.OK;
        }

        private void XmlDisplay_Load(object sender, EventArgs e)
        {
            // This runs after Display has filled _buffer, so the editor opens with the prepared
            // text.
            editXML.xmlMode = true;
            editXML.buffer = _buffer;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XmlDisplay));
            this.btOK = new System.Windows.Forms.Button();
            this.editXML = new galrarix.Windows.UserControls.EditExpression();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(586, 490);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(91, 23);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // editXML
            // 
            this.editXML.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editXML.buffer = "";
            this.editXML.Font = new System.Drawing.Font("Courier New", 9F);
            this.editXML.Location = new System.Drawing.Point(5, 3);
            this.editXML.Name = "editXML";
            this.editXML.Size = new System.Drawing.Size(672, 481);
            this.editXML.TabIndex = 0;
            // 
            // XmlDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(682, 516);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.editXML);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "XmlDisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Xml Display";
            this.Load += new System.EventHandler(this.XmlDisplay_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// A tree picker that links a process event to one server-side module of a product. The
    /// caller's event object is changed in place, and Result returns that same object.
    /// </summary>
    public class ProcessModules : Form
    {
        public Schema.Product.Item _productItem;
        public galrarix.Schema.Process.List processList;
        /// <summary>
        /// This is the caller's object, not a copy. OK and Remove set its ID and module directly,
        /// and Cancel leaves them as they were.
        /// </summary>
        public Schema.Process.Event _processEvent = new Schema.Process.Event();
        /// <summary>
        /// This holds the module that OK will link. It is set by a node click or by the
        /// preselection in DisplayStart.
        /// </summary>
        public Schema.Process.Module _processModuleSelected = new Schema.Process.Module();

        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.TreeView tvProcesses;
        private Button btCancel;
        private Button btOK;
        private System.Windows.Forms.ImageList imageListMain;
        private Button btRemove;

        /// <summary>
        /// Only the product item that owns the list is kept; the tree is built from that product's
        /// server-side modules.
        /// </summary>
        public ProcessModules(galrarix.Schema.Process.List processList, Schema.Process.Event processEvent)
        {
            InitializeComponent();

            _productItem = processList.parent;
            _processEvent = processEvent;
        }

        public Schema.Process.Event Result
        {
            get { return _processEvent; }
        }

        private void ProcessEvents_Shown(object sender, EventArgs e)
        {
            try
            {
                // The image list is filled before the tree is built, because the folder icons and
                // the Remove button refer to its keys.
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                DisplayStart();
                btRemove.ImageList = imageListMain;
                btRemove.ImageKey = "Delete";
                btRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void DisplayStart()
        {
            try
            {
                // The Remove Link button is offered only when the event is already active.
                btRemove.Visible = _processEvent.Active();
                
                tvProcesses.Nodes.Clear();

                tvProcesses.ImageList = imageListMain;
                tvProcesses.AllowDrop = false;

                // There are two fixed root folders: system modules go under "_system" and all
                // others under "_custom".
                System.Windows.Forms.TreeNode t = tvProcesses.Nodes.Add("System Events");
                t.Name = "_system";

                galrarix.Windows.Library.TreeView.NodeIconSet(t, "FolderOpen");

                System.Windows.Forms.TreeNode c = tvProcesses.Nodes.Add("Custom Events");
                c.Name = "_custom";

                galrarix.Windows.Library.TreeView.NodeIconSet(c, "FolderOpen");

                System.Windows.Forms.TreeNode nodeNew = null;

                // This sorts the product's own module list in place, so the new order stays after
                // the dialog closes.
                _productItem.processServerSide.modules.Sort();

                for (int i = 0; i < _productItem.processServerSide.modules.Count; i++)
                {
                    galrarix.Schema.Process.Module item = _productItem.processServerSide.modules[i];

                    if (item.IsSystem())
                    {
                        nodeNew = t.Nodes.Add("");
                    }
                    else
                    {
                        nodeNew = c.Nodes.Add("");
                    }
                    // Node names are module IDs, which lets the check below find the module that
                    // is already linked.
                    nodeNew.Name = item.ID.ToString();

                    item.TreeNodeSet(nodeNew);

                    // When the active event's ID matches a module node, that node is selected and
                    // its module is preloaded. Pressing OK without clicking then keeps the
                    // existing link.
                    if (_processEvent.Active() && !_processEvent.ID.Equals(Guid.Empty) && nodeNew.Name.Equals(_processEvent.ID.ToString()))
                    {
                        nodeNew.EnsureVisible();
                        nodeNew.Expand();
                        tvProcesses.SelectedNode = nodeNew;
                        _processModuleSelected = _processEvent.module;
                    }
                }

                t.ExpandAll();
                c.ExpandAll();

                if (tvProcesses.SelectedNode != null) tvProcesses.SelectedNode.EnsureVisible();
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void tvProcesses_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                System.Windows.Forms.TreeView tv = (System.Windows.Forms.TreeView)sender;

                // The clicked node is made the selected one right away, so the tree shows it as
                // selected while its Tag is read below.
                tv.SelectedNode = null;
                tv.SelectedNode = e.Node;

                // Only nodes whose Tag is a module enable OK. The two folder roots get no Tag
                // here, so clicking one disables OK and clears the selection.
                if (e.Node.Tag is Schema.Process.Module)
                {
                    _processModuleSelected = (Schema.Process.Module)e.Node.Tag;
                    btOK.Enabled = true;
                }
                else
                {
                    btOK.Enabled = false;
                    _processModuleSelected = null;
                }

                Application.DoEvents();
            }
            catch (System.Exception ex)
            {

                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // With an empty ID the event is left unchanged. The form still closes, because the
                // button's designer DialogResult is OK.
                if (_processModuleSelected.ID.Equals(Guid.Empty)) return;

                // The module is looked up again by ID in the product's process list and written
                // straight into the event. If it is not found, the miss is logged and the event is
                // unlinked.
                if (!_productItem.processServerSide.FindID(_processModuleSelected.ID, out _processEvent.module))
                {
                    Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "module id not found!! " + _processModuleSelected.ID.ToString());

                    _processEvent.ID = Guid.Empty;
                    _processEvent.module = null;
                }
                else
                {
                    _processEvent.ID = _processEvent.module.ID;
                }
                
                Close();
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            try
            {
                // This unlinks the event. The button has no DialogResult, so ShowDialog reports
                // Cancel; callers must check Result to see the removal.
                _processEvent.ID = Guid.Empty;
                _processEvent.module = null;

                Close();
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessModules));
            this.tvProcesses = new System.Windows.Forms.TreeView();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btRemove = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tvProcesses
            // 
            this.tvProcesses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvProcesses.Location = new System.Drawing.Point(0, 0);
            this.tvProcesses.Name = "tvProcesses";
            this.tvProcesses.Size = new System.Drawing.Size(488, 397);
            this.tvProcesses.TabIndex = 3;
            this.tvProcesses.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvProcesses_NodeMouseClick);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(362, 406);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(126, 26);
            this.btCancel.TabIndex = 5;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(230, 406);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(126, 26);
            this.btOK.TabIndex = 4;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btRemove
            // 
            this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btRemove.Location = new System.Drawing.Point(12, 406);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(124, 26);
            this.btRemove.TabIndex = 7;
            this.btRemove.Text = "&Remove Link";
            this.btRemove.UseVisualStyleBackColor = true;
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // ProcessModules
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(489, 438);
            this.Controls.Add(this.btRemove);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.tvProcesses);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ProcessModules";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Process Modules";
            this.Shown += new System.EventHandler(this.ProcessEvents_Shown);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
