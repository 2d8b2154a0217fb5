/*
 * Edits a product's table restriction string, held in the public _tableList. Shown calls Display
 * once; Display sets the caption, the scope controls, the starting super field value and the
 * icons, then calls BufferSectionDisplay. BufferSectionDisplay uses BufferSectionCurrentGet to
 * read the selected scope's section and sets the mode controls from its tags, with _displayActive
 * raised so their handlers skip BufferSectionUpdate. Table lookups, option changes, reset and
 * paste go through BufferSectionUpdate, which cuts that scope's section out of _tableList and
 * appends a rebuilt one. In Core mode, Startup builds a local gateway on first use and Dispose
 * shuts it down. Export and import use TableAccessItem files, copy and paste use its encoded text,
 * and both refuse data whose product code differs from this product's.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Debug;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using galrarix.Schema;
using galrarix.Query.Data;
using galrarix.Windows.Lookup;
using galrarix.Server;
using galrarix.Types;
using galrarix.Gateway;
using galrarix.Windows.Library;
using System.Linq;

namespace galrarix.Windows.Security
{
    /// <summary>
    /// Admin dialog that edits _tableList, the table restriction string for one product. It works
    /// either through a supplied gateway, or from Core through a local gateway that Startup starts
    /// when first needed.
    /// </summary>
    public class TablesRestrictAccess : System.Windows.Forms.Form
    {

        /// <summary>
        /// Without scoping this holds one section. With an active super field it is a run of blocks
        /// "&lt;Super_value&gt;section&lt;/Super&gt;", where the default scope uses the value
        /// "DEFAULTS". A section is its option tags followed by the table list, e.g.
        /// "&lt;Super_DEFAULTS&gt;[_RestrictWithLock][_ApplySuper],DUMMYTABLE,&lt;/Super&gt;".
        /// </summary>
        public string _tableList = "";
        /// <summary>
        /// Read only by Startup in Core mode, to look up the admin session before a gateway session
        /// is opened.
        /// </summary>
        Core _core = null;
        /// <summary>
        /// Core-mode product; set only by the Core constructor. Members that branch on _gatewayMode
        /// read this or _productItemGateway, never both.
        /// </summary>
        Schema.Product.Item _productItem = null;
        /// <summary>
        /// Gateway-mode product; set only by the gateway constructor, where its superField exposes
        /// field rather than item.
        /// </summary>
        Types.Product.Item _productItemGateway = null;
        /// <summary>
        /// Admin session in Core. _userSessionID is the gateway session, passed in for gateway mode
        /// or created by Startup.
        /// </summary>
        Guid _coreUserSessionID = new Guid();
        /// <summary>
        /// Startup overwrites this through the out argument of SessionCreate, so in Core mode it
        /// holds the empty Guid until the first successful Startup.
        /// </summary>
        Guid _userSessionID = new Guid();
        string _serviceCode = "";
        /// <summary>
        /// In Core mode Startup creates this, resets it to null after any failed step so the next
        /// call tries again, and Dispose shuts it down.
        /// </summary>
        galrarix.Gateway.Main _gateway = null;
        /// <summary>
        /// Set to true only by the gateway constructor; it decides which product item, field code
        /// and description call each member uses.
        /// </summary>
        bool _gatewayMode = false;
        /// <summary>
        /// Supplied by both parameterised constructors and used for dialog texts and form
        /// translation; the parameterless constructor leaves it null.
        /// </summary>
        Localization _localization = null;
        /// <summary>
        /// True while BufferSectionDisplay sets controls, so their CheckedChanged handlers do not
        /// write back into _tableList.
        /// </summary>
        bool _displayActive = false;
        /// <summary>
        /// Set on the first Shown event so that Display and translation run once per form instance.
        /// </summary>
        bool _shownDone = false;

        /// <summary>
        /// Owns the two image lists and the tool tip, which Dispose releases through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gpDetails;
        private System.Windows.Forms.PictureBox pcIcon;
        /// <summary>
        /// Shown by Startup with the gateway startup message, the session error text, or an
        /// exception message.
        /// </summary>
        private System.Windows.Forms.Label lbError;
        private System.Windows.Forms.Label lbHint;
        private System.Windows.Forms.Button btSuperFieldLookup;
        private System.Windows.Forms.Button btTableLookup;
        /// <summary>
        /// Its text is the key of the selected scope's block, as in "&lt;Super_" + value + "&gt;",
        /// and the filter value for super field and table queries.
        /// </summary>
        private System.Windows.Forms.TextBox txSuperFieldValue;
        private System.Windows.Forms.Label lbSuperField;
        private System.Windows.Forms.ImageList imageListProduct;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.Button btCancell;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btExport;
        private System.Windows.Forms.Button btImport;
        private System.Windows.Forms.GroupBox gpSecurityMode;
        /// <summary>
        /// The three mode buttons each map to one tag: Lock to [_RestrictWithLock],
        /// RestrictWithHide to [_RestrictWithHide], Hide to [_Hide].
        /// </summary>
        private System.Windows.Forms.RadioButton opModeRestrictWithHide;
        private System.Windows.Forms.RadioButton opModeRestrictWithLock;
        private System.Windows.Forms.RadioButton opModeHide;
        private System.Windows.Forms.Button btReset;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.GroupBox gpScope;
        /// <summary>
        /// With this checked, sections are keyed by txSuperFieldValue; with opScopeDefault checked
        /// they are keyed by DEFAULTS.
        /// </summary>
        private System.Windows.Forms.RadioButton opScopeSuperField;
        private System.Windows.Forms.RadioButton opScopeDefault;
        private System.Windows.Forms.Button btPaste;
        private System.Windows.Forms.Button btCopy;
        private System.Windows.Forms.Button btResultAll;
        /// <summary>
        /// Maps to the [_ApplySuper] tag. It is shown only while the scope controls are visible.
        /// </summary>
        private System.Windows.Forms.CheckBox ckProductLevel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btHelp;

        /// <summary>
        /// Sets up the controls only and leaves every product, session, gateway and localization
        /// field at its default.
        /// </summary>
        public TablesRestrictAccess()
		{
			InitializeComponent();
            
        }

        /// <summary>
        /// Gateway mode: the gateway and its session are supplied, so Startup never builds one.
        /// </summary>
        public TablesRestrictAccess(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Types.Product.Item productItemGateway, Localization localization, string tableList)
        {
            InitializeComponent();

            try
            {
                _gateway = gateway;
                _productItemGateway = productItemGateway;
                _userSessionID = userSessionID;
                _serviceCode = serviceCode;
                _tableList = tableList;
                // Since _gateway is already set here, Startup returns true at once in this mode
                // and never creates or shuts down a gateway, provided a gateway was passed.
                _gatewayMode = true;
                _localization = localization;
            }
            catch (Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Core mode: the gateway session is created later by Startup from the Core admin session.
        /// </summary>
        public TablesRestrictAccess(Core core, Guid userSessionID, Schema.Product.Item productItem, Localization localization, string tableList)
        {
            InitializeComponent();

            try
            {
                // _gateway stays null in this mode until Startup creates it from this Core and the
                // admin session below.
                _core = core;
                _productItem = productItem;
                _coreUserSessionID = userSessionID;
                _tableList = tableList;
                _localization = localization;
            }
            catch (Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        #region Super Field Support

        /// <summary>
        /// The text box always ends disabled, so a super field value can only be set through
        /// btSuperFieldLookup.
        /// </summary>
        public void SuperFieldObjectsEnable(bool value)
        {
            // The enabled flags of the button and label follow value; the text box is set to value
            // first and then forced off below.
            btSuperFieldLookup.Enabled = value;
            txSuperFieldValue.Enabled = value;
            lbSuperField.Enabled = value;

            txSuperFieldValue.Enabled = false;
            btSuperFieldLookup.Enabled = value;
            
        }

        #endregion

        #region Display

        /// <summary>
        /// Display all the data
        /// </summary>
        public void Display()
        {
			// Called from Shown and again after an import. It resets the scope to Default whenever
			// the product has an active super field, so any earlier scope choice is lost.
			try
			{

                // Scope controls stay hidden unless the product has an active super field.
                // BufferSectionCurrentGet and BufferSectionUpdate key off gpScope.Enabled.
                gpScope.Visible = false;
                gpScope.Enabled = false;

                // The two branches mirror each other. Gateway mode reads superField.field and
                // plain descriptions, while Core mode reads superField.item and calls getText().
                if (_gatewayMode)
                {
                    // The group box caption names the product being edited.
                    gpDetails.Text = _productItemGateway.descriptionUnique;

                    #region Apply Scoping if setup
                    if (_productItemGateway.superField.active)
                    {
                        gpScope.Enabled = true;
                        gpScope.Visible = true;
                        // Setting Checked raises the scope handlers only if Default was not
                        // already checked. Those handlers call BufferSectionDisplay, which runs
                        // again at the end of Display in any case.
                        opScopeDefault.Checked = true;
                        lbSuperField.Text = _productItemGateway.superField.field.description;
                        // The lookup button stays disabled while the Default scope is chosen;
                        // opScopeSuperField_CheckedChanged enables it.
                        SuperFieldObjectsEnable(false);

                        // Get the DEFAULT SUPER KEY vALUE
                        global::galrarix.Query.Command.Item queryCmd = new global::galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Lookup, _productItemGateway.codeUnique, "");
                        // The filter uses whatever the text box holds, which is empty on first
                        // display.
                        queryCmd.filter.Add(new global::galrarix.Query.Command.FilterItem(_productItemGateway.superField.field.code, global::galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
                        global::galrarix.Query.Command.Item queryCmdResult;
                        global::galrarix.Query.Data.Results queryData;
                        // If Execute returns false, the text box and btTableLookup keep their
                        // current state and Display goes on to the images.
                        if (_gateway.query.lookup.Execute(_userSessionID, queryCmd, 0, out queryCmdResult, out queryData))
                        {
                            try
                            {
                                // Missing results or rows leave the text box unchanged. Any
                                // exception while reading the cells is swallowed by the empty
                                // catch below.
                                if (queryData != null && queryData.row != null)
                                {
                                    if (queryData.row.items.Count > 0)
                                    {
                                        // Rows whose first cell starts with "#[" are skipped. When
                                        // several rows qualify, the last one wins.
                                        foreach (RowItem rowItem in queryData.row.items)
                                        {
                                            // Only the first cell of each row is read, and its
                                            // formatted text becomes the super field value.
                                            if (!Strings.FormatObject(rowItem.cell[0].value).StartsWith("#["))
                                            {
                                                txSuperFieldValue.Text = Strings.FormatObject(rowItem.cell[0].value);
                                                // BufferSectionDisplay at the end of Display enables
                                                // this button whatever happens here.
                                                btTableLookup.Enabled = true;
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // Without a super field there is a single unscoped section, so tables can
                        // be chosen at once.
                        btTableLookup.Enabled = true;
                    }
                    #endregion
                }
                else
                {
                    // Core-mode caption, taken from the schema product item.
                    gpDetails.Text = _productItem.descriptionUnique;

                    #region Apply Scoping if setup
                    if (_productItem.superField.active)
                    {
                        gpScope.Enabled = true;
                        gpScope.Visible = true;
                        opScopeDefault.Checked = true;
                        // Core descriptions are localized objects, so getText() supplies the label
                        // text.
                        lbSuperField.Text = _productItem.superField.item.description.getText();
                        SuperFieldObjectsEnable(false);

                        // Get the DEFAULT SUPER KEY vALUE
                        global::galrarix.Query.Command.Item queryCmd = new global::galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Lookup, _productItem.codeUnique, "");
                        queryCmd.filter.Add(new global::galrarix.Query.Command.FilterItem(_productItem.superField.item.code, global::galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
                        global::galrarix.Query.Command.Item queryCmdResult;
                        global::galrarix.Query.Data.Results queryData;
                        // In Core mode _gateway is null until Startup creates it, so the query
                        // needs this first.
                        if (Startup())
                        {
                            if (_gateway.query.lookup.Execute(_userSessionID, queryCmd, 0, out queryCmdResult, out queryData))
                            {
                                try
                                {
                                    if (queryData != null && queryData.row != null)
                                    {
                                        if (queryData.row.items.Count > 0)
                                        {
                                            foreach (RowItem rowItem in queryData.row.items)
                                            {
                                                if (!Strings.FormatObject(rowItem.cell[0].value).StartsWith("#["))
                                                {
                                                    txSuperFieldValue.Text = Strings.FormatObject(rowItem.cell[0].value);
                                                    btTableLookup.Enabled = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    else
                    {
                        btTableLookup.Enabled = true;
                    }
                    #endregion
                }

                #region Form Images

                // Image failures are swallowed, so a missing icon never stops BufferSectionDisplay
                // from running.
                try
                {
                    // MAIN
                    galrarix.Windows.Library.ImageList.Load(this.imageListMain);
                    // The keys "Table" and "Delete" must exist in the list that ImageList.Load
                    // fills, or these buttons show no image.
                    btTableLookup.ImageList = this.imageListMain;
                    btTableLookup.ImageAlign = ContentAlignment.MiddleLeft;
                    btTableLookup.ImageKey = "Table";

                    btReset.ImageList = this.imageListMain;
                    btReset.ImageAlign = ContentAlignment.MiddleLeft;
                    btReset.ImageKey = "Delete";

                    // PRODUCT
                    this.imageListProduct.Images.Clear();
                    // The designer sets this list to 16x16 at 24-bit depth; the branding icon is
                    // held at 32x32 and 32-bit depth instead.
                    this.imageListProduct.ImageSize = new Size(32, 32);
                    this.imageListProduct.ColorDepth = ColorDepth.Depth32Bit;
                    if (_gatewayMode)
                    {
                        // The branding icon is stored under the key "_branding" and read back by
                        // index below.
                        this.imageListProduct.Images.Add("_branding", _productItemGateway.branding.icon);
                    }
                    else
                    {
                        this.imageListProduct.Images.Add("_branding", _productItem.branding.icon);
                    }
                    // Index 0 is the branding icon, the only image left after Clear.
                    this.pcIcon.Image = this.imageListProduct.Images[0];
                    // AutoSize lets the picture box take the icon's 32x32 size instead of its
                    // 45x39 designer size.
                    this.pcIcon.SizeMode = PictureBoxSizeMode.AutoSize;
                }
                catch { }
                #endregion

                // Runs last, so the mode controls reflect _tableList for the scope just set.
                BufferSectionDisplay();
			}
			catch(Exception error)
			{
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);		
			}
		}

        /// <summary>
        /// Remove the special tags from a Buffer Section
        /// </summary>
        /// <returns></returns>
        private string BufferSectionSpecialTagsRemove(string sectionBuffer, string superFieldValue)
        {
            // Strips the option tags and only the block markers for superFieldValue. For example,
            // "<Super_A>[_Hide],T1,</Super>" with "A" gives ",T1,".
            return sectionBuffer.Replace("[_ApplySuper]", "").Replace("[_RestrictWithLock]", "").Replace("[_RestrictWithHide]", "").Replace("[_Hide]", "").Replace("<Super_" + superFieldValue + ">", "").Replace("</Super>", "").Trim();
        }

        /// <summary>
        /// Display the current Buffer Section
        /// </summary>
        private void BufferSectionDisplay()
        {
            // Raised before any control is touched and cleared in finally, so the mode and
            // product-level handlers see it for every change made here.
            _displayActive = true;
            
            try
            {
                // Get the current Buffer Section lisdt
                string currentBufferSectionList = BufferSectionCurrentGet(true);

                // Setup options as default
                opModeRestrictWithLock.Checked = true;
                // Reset and Copy depend on the raw section with its tags, so a section holding
                // only tags still enables them.
                btReset.Enabled = (currentBufferSectionList.Length > 0);
                btCopy.Enabled = (currentBufferSectionList.Length > 0);
                btTableLookup.Enabled = true;

                // Setup Apply at top level
                if (txSuperFieldValue.Visible)
                {
                    // Reached only while gpScope is shown, since Visible reports false while a
                    // parent is hidden.
                    ckProductLevel.Visible = true;
                    if (opScopeDefault.Checked)
                    {
                        // The Default scope shows the super field's label text, while a specific
                        // scope shows the chosen value, e.g. "(A)" for value A.
                        ckProductLevel.Text = _localization.GetText("TabelSecApplyToTop") + "  (" + lbSuperField.Text + ")";
                    }
                    else
                    {
                        ckProductLevel.Text = _localization.GetText("TabelSecApplyToTop") + "  (" + txSuperFieldValue.Text + ")";
                    }
                }
                else
                {
                    // Unchecking raises ckProductLevel_CheckedChanged, which re-enables
                    // btTableLookup and then returns early because _displayActive is set.
                    ckProductLevel.Checked = false;
                    ckProductLevel.Visible = false;
                }

                // Lock, set above, stays when the section has no mode tag. Tags are tested in
                // order, so a section holding several shows the first of Lock, RestrictWithHide,
                // Hide.
                if (currentBufferSectionList.Length > 0)
                {
                    // The checkbox follows the tag in both directions, so a section without
                    // [_ApplySuper] always shows it unchecked.
                    if (currentBufferSectionList.Contains("[_ApplySuper]"))
                    {
                        ckProductLevel.Checked = true;
                    }
                    else
                    {
                        ckProductLevel.Checked = false;
                    }

                    if (currentBufferSectionList.Contains("[_RestrictWithLock]"))
                    {
                        opModeRestrictWithLock.Checked = true;
                    }
                    else if (currentBufferSectionList.Contains("[_RestrictWithHide]"))
                    {
                        opModeRestrictWithHide.Checked = true;
                    }
                    else if (currentBufferSectionList.Contains("[_Hide]"))
                    {
                        opModeHide.Checked = true;
                    }                        
                }
            }

            catch(Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
            finally
            {
                // Cleared in finally, so a failure inside still leaves later user changes writing
                // to _tableList.
                _displayActive = false;
            }
        }

        /// <summary>
        /// Reads the selected scope's section. With _tableList
        /// "&lt;Super_DEFAULTS&gt;[_Hide],T1,&lt;/Super&gt;&lt;Super_A&gt;[_RestrictWithLock],T2,&lt;/Super&gt;"
        /// and the Default scope, the section is "[_Hide],T1,"; with includeOptions false the
        /// result is ",T1,".
        /// </summary>
        private string BufferSectionCurrentGet(bool  includeOptions)
        {
            // Stays empty when scoping is off, so the strip below removes "<Super_>" and
            // "</Super>" from the whole list.
            string currentSuperFieldValue = "";
            string bufferSection;
            string bufferOption;
            string currentBufferSectionList = "";

            // An "Apply only to" scope with an empty value looks for "<Super_>". A missing block
            // gives "".
            if (gpScope.Enabled)
            {
                // Trimmed, so surrounding spaces in the text box do not change the block key.
                if (opScopeSuperField.Checked)
                {
                    currentSuperFieldValue = txSuperFieldValue.Text.Trim();
                }
                else
                {
                    currentSuperFieldValue = "DEFAULTS";
                }
                // Here the second out value is the section contents. BufferSectionUpdate relies on
                // the same positions under swapped local names.
                if (Strings.FindBlock("<Super_" + currentSuperFieldValue + ">", "</Super>", ref _tableList, out bufferOption, out bufferSection))
                {
                    // Trimmed so that a section of whitespace counts as empty, which disables
                    // Reset and Copy.
                    currentBufferSectionList = bufferSection.Trim();
                }
            }
            else
            {
                // Without scoping the whole list is the one section.
                currentBufferSectionList = _tableList;
            }

            // Without options the result is a bare table list, the form used to preselect tables
            // in the lookup.
            if (!includeOptions)
            {
                currentBufferSectionList = BufferSectionSpecialTagsRemove(currentBufferSectionList, currentSuperFieldValue);
            }
            
            return currentBufferSectionList;
        }

        /// <summary>
        /// Rewrites the current scope's section from updatedTableSelectionList and the option
        /// controls. The old block is cut out and the new one appended, so the edited block moves
        /// to the end. Empty input reuses the section's current list, which is why handlers pass ""
        /// to reapply options. "!RESET" deletes the section.
        /// </summary>
        private string BufferSectionUpdate(string updatedTableSelectionList)
        {
            // Called with a table list from the lookup or a paste, with "" from the option
            // handlers, or with "!RESET". It returns the rebuilt section, which no caller uses.
            string currentSuperFieldValue = "";            
            string bufferSection;
            string bufferOption;
            bool isSuperField = false;
            string bufferSectionNew = "";
            
            // The scope test must match BufferSectionCurrentGet, so both read and write use the
            // same block key.
            if (gpScope.Enabled)
            {
                if (opScopeSuperField.Checked)
                {
                    currentSuperFieldValue = txSuperFieldValue.Text.Trim();
                }
                else
                {
                    currentSuperFieldValue = "DEFAULTS";
                }

                if (_tableList.Length > 0)
                {
                    // A list saved without scoping becomes the DEFAULTS block once scoping is on.
                    if (!_tableList.Contains("<Super_"))
                    {
                        // For example "[_Hide],T1," becomes "<Super_DEFAULTS>[_Hide],T1,</Super>"
                        // before the search for the current block.
                        _tableList = "<Super_DEFAULTS>" + _tableList + "</Super>";
                    }
                }

                // True for "DEFAULTS" as well; false only for an empty value.
                isSuperField = (currentSuperFieldValue.Length > 0);
                // The first out value is cut from _tableList, and the second is kept as the
                // previous section.
                if (Strings.FindBlock("<Super_" + currentSuperFieldValue + ">", "</Super>", ref _tableList, out bufferSection, out bufferOption))
                {
                    // String.Replace removes every occurrence of the found text, not just the
                    // first.
                    _tableList = _tableList.Replace(bufferSection, "").Trim();
                    // An empty selection keeps the previous tables, so clearing needs Reset.
                    if (updatedTableSelectionList.Length == 0)
                    {
                        updatedTableSelectionList = bufferOption;
                    }                        
                }

            }
            else
            {
                // Unscoped, the whole list is the section, so an empty input keeps it and the tags
                // are rebuilt below.
                if (updatedTableSelectionList.Length == 0)
                {
                    updatedTableSelectionList = _tableList;
                }                    
            }

            // Checked after the empty-input substitution, so a reset needs this exact marker; an
            // empty string never resets.
            if (updatedTableSelectionList.Equals("!RESET"))
            {
                // With scoping the block was already cut above, so returning here leaves it
                // removed.
                if (!gpScope.Enabled)
                {
                    // Unscoped, the single section is the whole list, so clearing the field is the
                    // reset.
                    _tableList = "";
                }
                return "";
            }

            // Old tags are stripped here and rebuilt from the current controls. An empty list
            // without product level adds nothing, so the section disappears.
            bufferSectionNew = BufferSectionSpecialTagsRemove(updatedTableSelectionList, currentSuperFieldValue);
            
            // Define options
            if (bufferSectionNew.Length > 0 || ckProductLevel.Checked)
            {
                // Trace with value A, Lock mode, product level checked and no tables:
                // ",DUMMYTABLE," becomes "[_ApplySuper],DUMMYTABLE,", then
                // "[_RestrictWithLock][_ApplySuper],DUMMYTABLE,", and finally "<Super_A>…</Super>"
                // appended to _tableList.
                if (ckProductLevel.Checked)
                {
                    if (bufferSectionNew.Length == 0)
                    {
                        // This placeholder keeps a product-level section with no tables from being
                        // empty.
                        bufferSectionNew = ",DUMMYTABLE,";
                    }
                    bufferSectionNew = "[_ApplySuper]" + bufferSectionNew;
                }

                // Prepended after [_ApplySuper], so the mode tag comes first.
                if (opModeRestrictWithLock.Checked)
                {
                    bufferSectionNew = "[_RestrictWithLock]" + bufferSectionNew;
                }
                else if (opModeRestrictWithHide.Checked)
                {
                    bufferSectionNew = "[_RestrictWithHide]" + bufferSectionNew;
                }
                else if (opModeHide.Checked)
                {
                    bufferSectionNew = "[_Hide]" + bufferSectionNew;
                }

                // Append to master list
                if (isSuperField)
                {
                    // Appending after the cut means the block edited last always ends up at the
                    // end of _tableList.
                    bufferSectionNew = "<Super_" + currentSuperFieldValue + ">" + bufferSectionNew + "</Super>";
                    _tableList = _tableList + bufferSectionNew;
                }
                else if (gpScope.Enabled)
                {
                    // Reached with scoping on and an empty super field value, so the section is
                    // stored under DEFAULTS.
                    bufferSectionNew = "<Super_DEFAULTS>" + bufferSectionNew + "</Super>";
                    _tableList = _tableList + bufferSectionNew;
                }
                else
                {
                    // Unscoped, the rebuilt section replaces the whole list; an empty result
                    // leaves _tableList as it was, since this branch is skipped.
                    _tableList = bufferSectionNew;
                }
            }

            // Includes the block markers when scoped; callers ignore the result.
            return bufferSectionNew;
        }
        #endregion

        /// <summary>
        /// Returns true at once when a gateway exists, which is always the case in gateway mode.
        /// Otherwise it starts a local-only gateway, checks the Core admin session and opens a
        /// gateway session into _userSessionID. Failures are shown in lbError.
        /// </summary>
        private bool Startup()
        {
            // Every caller that needs _gateway in Core mode calls this first and stops when it
            // returns false.
            try
            {
                // In gateway mode, or after an earlier successful call, nothing is started again.
                if (_gateway != null)
                {
                    return true;
                }
                else
                {
                    // Config Gateway
                    _gateway = new Gateway.Main();
                    // The wait cursor and the disabled lookup button are undone in finally on
                    // every path.
                    this.Cursor = Cursors.WaitCursor;
                    this.btTableLookup.Enabled = false;
                    // Repaints the wait cursor and the disabled button before the blocking
                    // startup.
                    Application.DoEvents();

                    // Set before server Startup, so the local gateway only accepts local
                    // connections.
                    _gateway.server._localConnectionsOnly = true;
                    string errorMsg;
                    if (!_gateway.server.Startup(false, out errorMsg))
                    {
                        this.lbError.Visible = true;
                        this.lbError.Text = errorMsg;
                        // Cleared on failure so that the next button click runs the whole startup
                        // again.
                        _gateway = null;
                        return false;
                    }

                    // Check token
                    Server.UserSession.Item userSessionResult;
                    // The Core admin session must still exist, since the gateway session is built
                    // from it.
                    if (!_core.server.userSession.FindID(this._coreUserSessionID, out userSessionResult))
                    {
                        // The started server is shut down before the reference is dropped, so a
                        // failed check leaves no running gateway.
                        _gateway.server.Shutdown();
                        _gateway = null;
                        this.lbError.Visible = true;
                        this.lbError.Text = "Admin Session is now invalid!";
                        return false;
                    }

                    // The token for the gateway login is derived from the Core session found
                    // above.
                    string clientToken = galrarix.Server.User.List.UserTokenCreate(userSessionResult, 1000);
                    // On success the out argument replaces _userSessionID, which all later queries
                    // use.
                    if (!_gateway.server.user.SessionCreate(clientToken, null, 0, out _userSessionID))
                    {
                        _gateway.server.Shutdown();
                        _gateway = null;
                        this.lbError.Visible = true;
                        this.lbError.Text = "Admin Session is now invalid!";
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception error)
            {
                // Also reset in finally; the exception text is shown in lbError as well as logged.
                this.Cursor = Cursors.Default;
                this.lbError.Visible = true;
                this.lbError.Text = error.Message;
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
                return false;
            }
            finally
            {
                // Runs on every path, including the early return for an existing gateway, so
                // btTableLookup ends enabled.
                this.Cursor = Cursors.Default;
                // This finally runs after every return above, so Startup always ends with the
                // lookup button enabled, even when it fails.
                this.btTableLookup.Enabled = true;
                Application.DoEvents();
            }
        }

        #region Events

        /// <summary>
        /// Opens a lookup for the super field and, on success, switches the display to the chosen
        /// value's section.
        /// </summary>
        private void btSuperFieldLookup_Click(object sender, EventArgs e)
        {
            try
            {
                // Do Lookup
                global::galrarix.Query.Command.Item queryCmd = null;
                if (_gatewayMode)
                {
                    queryCmd = new global::galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Lookup, _productItemGateway.codeUnique, "");
                    queryCmd.filter.Add(new global::galrarix.Query.Command.FilterItem(_productItemGateway.superField.field.code, global::galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
                }
                else
                {
                    // Core mode needs a gateway before the lookup form can query.
                    if (!Startup())
                    {
                        return;
                    }

                    queryCmd = new global::galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Lookup, _productItem.codeUnique, "");
                    queryCmd.filter.Add(new global::galrarix.Query.Command.FilterItem(_productItem.superField.item.code, global::galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
                }

                // The lookup runs through _gateway, so in Core mode it depends on the Startup call
                // above.
                DynamicList form = new galrarix.Windows.Lookup.DynamicList(_gateway);
                form.showALL = false;
                // When Display returns false, the text box and _tableList are left unchanged.
                if (!form.Display(_userSessionID, queryCmd, 0))
                {
                    return;
                }
                else
                {
                    // The chosen value is read from the first filter item of queryCmd.
                    txSuperFieldValue.Text = queryCmd.filter.items[0].items[0].value;
                    // The text is set first, so any CheckedChanged raised here rewrites the new
                    // value's section.
                    this.ckProductLevel.Checked = false;
                    // Shows the tags stored for the new value, or Lock with nothing checked when
                    // that value has no block yet.
                    BufferSectionDisplay();
                }
            }
            catch (Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Lets the user pick tables for the selected scope and stores them through
        /// BufferSectionUpdate.
        /// </summary>
        private void btTableLookup_Click(object sender, EventArgs e)
        {
            try
            {
                // Do TABLE Lookup
                global::galrarix.Query.Command.Item queryCmd = null;
                // Detail mode is used here, while the super field lookups use Lookup mode.
                if (_gatewayMode)
                {
                    // [1] System Product Dictionary Tables
                    queryCmd = new global::galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Detail, _productItemGateway.codeUnique, "");
                    // The table query filters on the super field value only when scoping is on.
                    if (txSuperFieldValue.Visible)
                    {
                        queryCmd.filter.Add(new global::galrarix.Query.Command.FilterItem(_productItemGateway.superField.field.code, global::galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
                    }                    
                }
                else
                {
                    // [1] System Product Dictionary Tables
                    if (!Startup())
                    {
                        return;
                    }

                    queryCmd = new global::galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Detail, _productItem.codeUnique, "");
                    if (txSuperFieldValue.Visible)
                    {
                        queryCmd.filter.Add(new global::galrarix.Query.Command.FilterItem(_productItem.superField.item.code, global::galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
                    }
                }

                // The table lookup gets the same gateway session as every other query on this
                // form.
                Lookup.Table form = new Lookup.Table(_gateway, _userSessionID, queryCmd);
                // Multiple selection is needed because one section holds a comma-separated list of
                // tables.
                form._allowMultipleSelect = true;
                // Preselects the current section's tables, without tags.
                form._allowMultipleSelectList = BufferSectionCurrentGet(false);
                // The title names the scope being edited, e.g. "Select Tables - A" for super value
                // A.
                if (gpScope.Enabled)
                {                    
                    if (opScopeDefault.Checked)
                    {
                        form.Text = "Select Tables - Default Settings";
                    }
                    else
                    {
                        form.Text = "Select Tables - " + txSuperFieldValue.Text;
                    }
                }

                // Only an OK result changes _tableList; cancelling the table lookup leaves
                // everything as it was.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // An empty selection keeps the previous list; see BufferSectionUpdate.
                    BufferSectionUpdate(form._allowMultipleSelectList);
                    // Both buttons follow the returned selection, not the section stored after the
                    // update.
                    btReset.Enabled = (form._allowMultipleSelectList.Length > 0);
                    btCopy.Enabled = (form._allowMultipleSelectList.Length > 0);
                }
            }
            catch (Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        #endregion

        #region  OK & Cancel

        /// <summary>
        /// The caller reads the public _tableList after an OK result; this form saves nothing
        /// itself.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// _tableList is not restored here, so the edits made so far stay in the field after
        /// Cancel.
        /// </summary>
        private void btCancell_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        #endregion

        /// <summary>
        /// A failure to load the icon is ignored, leaving the default form icon.
        /// </summary>
        private void TablesRestrictAccess_Load(object sender, EventArgs e)
        {
            try
            {
                this.Icon = galrarix.Library.Icons.GetIcon("Table");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs after the form first becomes visible, so the controls exist when Display sets them.
        /// </summary>
        private void TablesRestrictAccess_Shown(object sender, EventArgs e)
        {
            // Display runs only once from Shown, even if Shown is raised again.
            if (_shownDone)
            {
                return;
            }

            // Set before the work, so a failing Display is not attempted again on a later Shown.
            _shownDone = true;
			try
			{
                try
                {
                    // Translation failures are ignored so that Display still runs.
                    _localization.TranslateWinForm(this, toolTip1);
                }
                catch
                {
                }

                // Any exception that Display lets through is swallowed by the empty catch below.
                Display();
            }
            catch
            {
			}
        }

        /// <summary>
        /// Wired by the designer with an empty body, so typing in the box does not update
        /// _tableList.
        /// </summary>
        private void txSuperFieldValue_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Wired by the designer with an empty body.
        /// </summary>
        private void gpDetails_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clears only the section of the selected scope, after a confirmation.
        /// </summary>
        private void btReset_Click(object sender, EventArgs e)
        {            
            // The dialog caption becomes "Reset  Defaults" with two spaces for the Default scope,
            // or "Reset A" for super value A.
            string message = "Reset ";
            if (gpScope.Enabled)
            {
                if (opScopeDefault.Checked)
                {
                    message = message + " Defaults";
                }
                else
                {
                    message = message + txSuperFieldValue.Text;
                }
            }
            // Only Yes resets; No and Cancel leave everything as is.
            if (MessageBox.Show("Reset and clear all the selected Tables?", message , MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Unchecking also re-enables btTableLookup through ckProductLevel_CheckedChanged.
                // This path does not call BufferSectionDisplay.
                this.ckProductLevel.Checked = false;
                // Scoped, this cuts only the current block; unscoped, it empties _tableList.
                BufferSectionUpdate("!RESET");
                // Nothing is left to reset or copy, so both buttons are disabled until tables are
                // chosen again.
                this.btReset.Enabled = false;
                this.btCopy.Enabled = false;
            }
        }

        /// <summary>
        /// Clears every scope at once after a localized confirmation.
        /// </summary>
        private void btResultAll_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(_localization.GetText("ResetAll") + "?", _localization.GetText("ResetAll"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Drops every scope's section, not only the current one.
                _tableList = "";
                // With the list empty, the display shows Lock, product level unchecked, and Reset
                // and Copy disabled.
                BufferSectionDisplay();
            }
        }

        /// <summary>
        /// Writes the whole _tableList with this product's code and description to a file chosen by
        /// the user.
        /// </summary>
        private void btExport_Click(object sender, EventArgs e)
        {
            string file = "";
            try
            {
                saveFileDialog1.Title = _localization.GetText("DataExport");
                if (_gatewayMode)
                {
                    // Suggested name for product code X is "TableAccess_X.acct", the extension the
                    // import filter looks for.
                    saveFileDialog1.FileName = "TableAccess_" + _productItemGateway.code + ".acct";
                    if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    file = saveFileDialog1.FileName;
                    TableAccessItem item = new TableAccessItem(_productItemGateway.code, _productItemGateway.description);
                    item.superFieldValue = txSuperFieldValue.Text;
                    // Exports the whole _tableList with all scopes. The super field value is
                    // stored, but import does not use it.
                    item.tableList = _tableList;
                    // Failures inside SerializeFileWrite are logged there and do not reach the
                    // catch below.
                    item.SerializeFileWrite(file);
                }
                else
                {
                    saveFileDialog1.FileName = "TableAccess_" + _productItem.code + ".acct";
                    if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    file = saveFileDialog1.FileName;
                    // Core mode stores the localized description text in the file.
                    TableAccessItem item = new TableAccessItem(_productItem.code, _productItem.description.getText());
                    item.superFieldValue = txSuperFieldValue.Text;
                    item.tableList = _tableList;
                    item.SerializeFileWrite(file);
                }
            }
            catch(Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Loads a file written by Export into _tableList after checking that it belongs to this
        /// product.
        /// </summary>
        private void btImport_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog1.Title = _localization.GetText("DataImport");
                // Both checks make the dialog reject a missing path or file before this code reads
                // it.
                openFileDialog1.CheckFileExists = true;
                openFileDialog1.CheckPathExists = true;
                openFileDialog1.Filter = "Table Access File|*.acct|All Files|*.*";
                // Starts in the user's Personal (Documents) folder, with the same suggested name
                // that Export uses.
                openFileDialog1.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                if (_gatewayMode)
                {
                    openFileDialog1.FileName = "TableAccess_" + _productItemGateway.code + ".acct";
                }
                else
                {
                    openFileDialog1.FileName = "TableAccess_" + _productItem.code + ".acct";
                }

                // Cancelling the dialog returns without touching _tableList.
                if (openFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                
                string file = openFileDialog1.FileName;

                try
                {
                    // Only the instance method is needed; the item read from the file is a
                    // different object.
                    TableAccessItem item = new TableAccessItem();
                    // SerializeFileRead logs its own errors. A failed read returns an item with
                    // null productCode, which makes the Equals below throw into the catch that
                    // reports the file.
                    item = item.SerializeFileRead(file);

                    if (_gatewayMode)
                    {
                        // Product codes are compared case-insensitively, and the refusal names the
                        // file's product.
                        if (!item.productCode.Equals(_productItemGateway.code, StringComparison.OrdinalIgnoreCase))
                        {
                            MessageBox.Show("Sorry, but this import file was created for another Product " + item.productCode + " / " + item.productDescription, "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else
                    {
                        if (!item.productCode.Equals(_productItem.code, StringComparison.OrdinalIgnoreCase))
                        {
                            MessageBox.Show("Sorry, but this import file was created for another Product " + item.productCode + " / " + item.productDescription, "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }

                    // Replaces every scope. Display then sets the scope back to Default.
                    this._tableList = item.tableList;
                    // Display refreshes the caption, the scope and the mode controls from the
                    // imported list.
                    Display();
                    // Shown only after the product check passed and the list was replaced.
                    MessageBox.Show(_localization.GetText("TaskCompleted"), _localization.GetText("DataImport"));
                }
                catch (Exception error)
                {
                    // Any failure after the file was chosen, including a null product code, is
                    // reported with the file path.
                    MessageBox.Show("Failed to open file\r\n\r\n" + file + "\r\n\r\n" + error.Message, "Invalid File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception error)
            {
                // Failures in preparing or showing the open dialog are logged rather than shown.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Enables the super field lookup only while Default is not checked, then shows the section
        /// of the new scope.
        /// </summary>
        private void opScopeDefault_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Both scope buttons raise CheckedChanged on a switch, so the display is refreshed
                // twice.
                SuperFieldObjectsEnable(!opScopeDefault.Checked);
                BufferSectionDisplay();
            }
            catch (Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        private void opScopeSuperField_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Mirrors opScopeDefault_CheckedChanged; the two enable calls end in the same
                // state.
                SuperFieldObjectsEnable(opScopeSuperField.Checked);
                BufferSectionDisplay();
            }
            catch (Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Outside display this rewrites the current section with or without [_ApplySuper], keeping
        /// its tables.
        /// </summary>
        private void ckProductLevel_CheckedChanged(object sender, EventArgs e)
        {
            // Product level applies without a table choice, so the lookup is disabled. This runs
            // even during display.
            btTableLookup.Enabled = !ckProductLevel.Checked;
            if (_displayActive)
            {
                return;
            }
            // Passing "" reuses the current tables, so only the tags change, and an empty section
            // checked here gets ",DUMMYTABLE,".
            this.BufferSectionUpdate("");
        }

        /// <summary>
        /// Changing mode raises CheckedChanged on both the cleared button and the newly set one.
        /// Each BufferSectionUpdate cuts and re-adds the whole section, so the last run decides.
        /// </summary>
        private void opModeRestrictWithLock_CheckedChanged(object sender, EventArgs e)
        {
            // Outside display, the current section is rewritten with the new mode tag and its
            // tables kept.
            if (_displayActive)
            {
                return;
            }

            this.BufferSectionUpdate("");
        }

        /// <summary>
        /// Same as the Lock handler, for the [_RestrictWithHide] tag.
        /// </summary>
        private void opModeRestrictWithHide_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayActive)
            {
                return;
            }
            this.BufferSectionUpdate("");
        }

        /// <summary>
        /// Same as the Lock handler, for the [_Hide] tag.
        /// </summary>
        private void opModeHide_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayActive)
            {
                return;
            }

            this.BufferSectionUpdate("");
        }

        /// <summary>
        /// Puts the selected scope's section on the clipboard as encrypted text tagged with this
        /// product's code.
        /// </summary>
        private void btCopy_Click(object sender, EventArgs e)
        {
            try
            {
                TableAccessItem item = null;
                if (_gatewayMode)
                {
                    item = new TableAccessItem(_productItemGateway.code, _productItemGateway.description);
                }
                else
                {
                    item = new TableAccessItem(this._productItem.code, _productItem.description.getText());
                }
                // The value is stored with the data, but paste does not use it.
                item.superFieldValue = txSuperFieldValue.Text;
                // Copies only the current scope's section with its tags, without block markers.
                item.tableList = BufferSectionCurrentGet(true);
                // On failure SerializeStringWrite returns an empty string, and that is what is
                // passed on.
                galrarix.Library.Misc.ClipBoard(item.SerializeStringWrite());
            } 
            catch (Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Applies a copied section to the scope selected now, after checking the product code.
        /// </summary>
        private void btPaste_Click(object sender, EventArgs e)
        {
            try
            {
                TableAccessItem item = new TableAccessItem();
                // Text that already holds "[_" skips both retries below.
                string clipwords = Clipboard.GetText();
                
                // When the text holds "]" but no "[_", Unicode text and then plain text are tried
                // instead.
                if (!clipwords.Contains("[_") && clipwords.Contains("]"))
                {
                    clipwords = Clipboard.GetText(TextDataFormat.UnicodeText);
                }
                if (!clipwords.Contains("[_") && clipwords.Contains("]"))
                {
                    clipwords = Clipboard.GetText(TextDataFormat.Text);
                }

                try
                {
                    // SerializeStringRead logs and absorbs its own errors, returning an item with
                    // null fields.
                    item = item.SerializeStringRead(clipwords);
                }
                catch
                {
                    // Reached only if SerializeStringRead itself throws; its own failures are
                    // logged inside and return an unfilled item.
                    MessageBox.Show("Invalid clipboard data", "Paste", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                
                // The code is compared case-insensitively, so "abc" and "ABC" match.
                string productCode = _gatewayMode ? _productItemGateway.code : _productItem.code;
                // A null productCode from unreadable data throws into the outer catch.
                if (!item.productCode.Equals(productCode, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("Sorry, but this data is for another Product " + item.productCode + " / " + item.productDescription, "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Applies the data to the scope selected now, not to the copied superFieldValue.
                // The pasted tags are stripped, and [_ApplySuper] follows ckProductLevel.
                BufferSectionUpdate(item.tableList);
                // _displayActive is false here, so each Checked change below rewrites the section
                // with that mode. The pasted mode is the one left in place.
                opModeRestrictWithLock.Checked = true;
                // Trace: pasting "[_Hide],T1," while Lock is set stores it with Lock first;
                // checking Hide then raises both mode handlers, and the last rewrite leaves
                // "[_Hide],T1," in the block.
                if (item.tableList.Contains("[_RestrictWithLock]"))
                {
                    opModeRestrictWithLock.Checked = true;
                }
                else if (item.tableList.Contains("[_RestrictWithHide]"))
                {
                    opModeRestrictWithHide.Checked = true;
                }
                else if (item.tableList.Contains("[_Hide]"))
                {
                    opModeHide.Checked = true;
                }                
                // Brings the mode, product level and button states in line with the pasted
                // section.
                BufferSectionDisplay();

                // This confirmation shows even when the pasted list was empty and nothing changed.
                MessageBox.Show("Pasted data", "Paste", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Opens the help topic for table access setup.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.SiteSetupTableAccess);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Managed resources are released only when disposing is true; the base call runs in
			// both cases.
			if ( disposing )
			{
				// Only a gateway this form created is shut down; a gateway supplied in gateway
				// mode stays with the caller.
				if (!_gatewayMode && _gateway != null)
				{
					_gateway.server.Shutdown();
					_gateway = null;
				}
				// Releases the image lists and tool tip held by the container.
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base form then releases its own handle and controls.
			base.Dispose( disposing );
		}

        /// <summary>
        /// Each radio button's Checked is set before its CheckedChanged handler is attached, so no
        /// section handler runs while the form is built. ckProductLevel starts hidden and
        /// btSuperFieldLookup starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TablesRestrictAccess));
            this.gpDetails = new System.Windows.Forms.GroupBox();
            this.btPaste = new System.Windows.Forms.Button();
            this.btCopy = new System.Windows.Forms.Button();
            this.gpScope = new System.Windows.Forms.GroupBox();
            this.opScopeSuperField = new System.Windows.Forms.RadioButton();
            this.opScopeDefault = new System.Windows.Forms.RadioButton();
            this.txSuperFieldValue = new System.Windows.Forms.TextBox();
            this.lbSuperField = new System.Windows.Forms.Label();
            this.btSuperFieldLookup = new System.Windows.Forms.Button();
            this.btReset = new System.Windows.Forms.Button();
            this.gpSecurityMode = new System.Windows.Forms.GroupBox();
            this.ckProductLevel = new System.Windows.Forms.CheckBox();
            this.opModeHide = new System.Windows.Forms.RadioButton();
            this.opModeRestrictWithHide = new System.Windows.Forms.RadioButton();
            this.opModeRestrictWithLock = new System.Windows.Forms.RadioButton();
            this.pcIcon = new System.Windows.Forms.PictureBox();
            this.lbError = new System.Windows.Forms.Label();
            this.lbHint = new System.Windows.Forms.Label();
            this.btTableLookup = new System.Windows.Forms.Button();
            this.imageListProduct = new System.Windows.Forms.ImageList(this.components);
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btCancell = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.btImport = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btResultAll = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btHelp = new System.Windows.Forms.Button();
            this.gpDetails.SuspendLayout();
            this.gpScope.SuspendLayout();
            this.gpSecurityMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "DataModelProduct";
            this.gpDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpDetails.Controls.Add(this.btPaste);
            this.gpDetails.Controls.Add(this.btCopy);
            this.gpDetails.Controls.Add(this.gpScope);
            this.gpDetails.Controls.Add(this.btReset);
            this.gpDetails.Controls.Add(this.gpSecurityMode);
            this.gpDetails.Controls.Add(this.pcIcon);
            this.gpDetails.Controls.Add(this.lbError);
            this.gpDetails.Controls.Add(this.lbHint);
            this.gpDetails.Controls.Add(this.btTableLookup);
            this.gpDetails.Location = new System.Drawing.Point(12, 12);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Size = new System.Drawing.Size(872, 453);
            this.gpDetails.TabIndex = 1;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Product Name";
            this.gpDetails.Enter += new System.EventHandler(this.gpDetails_Enter);
            // 
            // btPaste
            // 
            this.btPaste.AccessibleDescription = "DataPaste";
            this.btPaste.Location = new System.Drawing.Point(25, 387);
            this.btPaste.Name = "btPaste";
            this.btPaste.Size = new System.Drawing.Size(203, 29);
            this.btPaste.TabIndex = 29;
            this.btPaste.Text = "&Paste";
            this.btPaste.UseVisualStyleBackColor = true;
            this.btPaste.Click += new System.EventHandler(this.btPaste_Click);
            // 
            // btCopy
            // 
            this.btCopy.AccessibleDescription = "ClipboardCopyTo";
            this.btCopy.Location = new System.Drawing.Point(25, 352);
            this.btCopy.Name = "btCopy";
            this.btCopy.Size = new System.Drawing.Size(203, 29);
            this.btCopy.TabIndex = 28;
            this.btCopy.Text = "Cop&y to Clipboard";
            this.btCopy.UseVisualStyleBackColor = true;
            this.btCopy.Click += new System.EventHandler(this.btCopy_Click);
            // 
            // gpScope
            // 
            this.gpScope.AccessibleDescription = "DataScope";
            this.gpScope.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpScope.Controls.Add(this.opScopeSuperField);
            this.gpScope.Controls.Add(this.opScopeDefault);
            this.gpScope.Controls.Add(this.txSuperFieldValue);
            this.gpScope.Controls.Add(this.lbSuperField);
            this.gpScope.Controls.Add(this.btSuperFieldLookup);
            this.gpScope.Location = new System.Drawing.Point(25, 170);
            this.gpScope.Name = "gpScope";
            this.gpScope.Size = new System.Drawing.Size(828, 90);
            this.gpScope.TabIndex = 27;
            this.gpScope.TabStop = false;
            this.gpScope.Text = "Scope";
            // 
            // opScopeSuperField
            // 
            this.opScopeSuperField.AccessibleDescription = "DataApplyOnlyTo";
            this.opScopeSuperField.AutoSize = true;
            this.opScopeSuperField.Location = new System.Drawing.Point(28, 48);
            this.opScopeSuperField.Name = "opScopeSuperField";
            this.opScopeSuperField.Size = new System.Drawing.Size(85, 17);
            this.opScopeSuperField.TabIndex = 23;
            this.opScopeSuperField.Text = "Apply only to";
            this.opScopeSuperField.UseVisualStyleBackColor = true;
            this.opScopeSuperField.CheckedChanged += new System.EventHandler(this.opScopeSuperField_CheckedChanged);
            // 
            // opScopeDefault
            // 
            this.opScopeDefault.AccessibleDescription = "Default";
            this.opScopeDefault.AutoSize = true;
            this.opScopeDefault.Checked = true;
            this.opScopeDefault.Location = new System.Drawing.Point(28, 21);
            this.opScopeDefault.Name = "opScopeDefault";
            this.opScopeDefault.Size = new System.Drawing.Size(59, 17);
            this.opScopeDefault.TabIndex = 22;
            this.opScopeDefault.TabStop = true;
            this.opScopeDefault.Text = "Default";
            this.opScopeDefault.UseVisualStyleBackColor = true;
            this.opScopeDefault.CheckedChanged += new System.EventHandler(this.opScopeDefault_CheckedChanged);
            // 
            // txSuperFieldValue
            // 
            this.txSuperFieldValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txSuperFieldValue.Location = new System.Drawing.Point(157, 64);
            this.txSuperFieldValue.Name = "txSuperFieldValue";
            this.txSuperFieldValue.Size = new System.Drawing.Size(285, 20);
            this.txSuperFieldValue.TabIndex = 1;
            this.txSuperFieldValue.TextChanged += new System.EventHandler(this.txSuperFieldValue_TextChanged);
            // 
            // lbSuperField
            // 
            this.lbSuperField.AccessibleDescription = "ProductSuperField";
            this.lbSuperField.AutoSize = true;
            this.lbSuperField.Location = new System.Drawing.Point(154, 48);
            this.lbSuperField.Name = "lbSuperField";
            this.lbSuperField.Size = new System.Drawing.Size(60, 13);
            this.lbSuperField.TabIndex = 0;
            this.lbSuperField.Text = "Super Field";
            // 
            // btSuperFieldLookup
            // 
            this.btSuperFieldLookup.Enabled = false;
            this.btSuperFieldLookup.Location = new System.Drawing.Point(448, 63);
            this.btSuperFieldLookup.Name = "btSuperFieldLookup";
            this.btSuperFieldLookup.Size = new System.Drawing.Size(23, 20);
            this.btSuperFieldLookup.TabIndex = 21;
            this.btSuperFieldLookup.Text = "...";
            this.btSuperFieldLookup.UseVisualStyleBackColor = true;
            this.btSuperFieldLookup.Click += new System.EventHandler(this.btSuperFieldLookup_Click);
            // 
            // btReset
            // 
            this.btReset.AccessibleDescription = "Reset";
            this.btReset.Location = new System.Drawing.Point(25, 316);
            this.btReset.Name = "btReset";
            this.btReset.Size = new System.Drawing.Size(203, 29);
            this.btReset.TabIndex = 26;
            this.btReset.Text = "Reset";
            this.btReset.UseVisualStyleBackColor = true;
            this.btReset.Click += new System.EventHandler(this.btReset_Click);
            // 
            // gpSecurityMode
            // 
            this.gpSecurityMode.AccessibleDescription = "Options";
            this.gpSecurityMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpSecurityMode.Controls.Add(this.ckProductLevel);
            this.gpSecurityMode.Controls.Add(this.opModeHide);
            this.gpSecurityMode.Controls.Add(this.opModeRestrictWithHide);
            this.gpSecurityMode.Controls.Add(this.opModeRestrictWithLock);
            this.gpSecurityMode.Location = new System.Drawing.Point(246, 283);
            this.gpSecurityMode.Name = "gpSecurityMode";
            this.gpSecurityMode.Size = new System.Drawing.Size(609, 131);
            this.gpSecurityMode.TabIndex = 25;
            this.gpSecurityMode.TabStop = false;
            this.gpSecurityMode.Text = "Options";
            // 
            // ckProductLevel
            // 
            this.ckProductLevel.AccessibleDescription = "TabelSecApplyToTop";
            this.ckProductLevel.AutoSize = true;
            this.ckProductLevel.Location = new System.Drawing.Point(18, 22);
            this.ckProductLevel.Name = "ckProductLevel";
            this.ckProductLevel.Size = new System.Drawing.Size(223, 17);
            this.ckProductLevel.TabIndex = 3;
            this.ckProductLevel.Text = "Apply at top level instead of at Table level";
            this.toolTip1.SetToolTip(this.ckProductLevel, "If this is ticked then the Access Mode is applied not to the Tables but a level h" +
        "igher.\r\nThis is useful when certain Companies or Business Units need to be hidd" +
        "en or access denied. ");
            this.ckProductLevel.UseVisualStyleBackColor = true;
            this.ckProductLevel.Visible = false;
            this.ckProductLevel.CheckedChanged += new System.EventHandler(this.ckProductLevel_CheckedChanged);
            // 
            // opModeHide
            // 
            this.opModeHide.AccessibleDescription = "TableSecDataAllowHideTable";
            this.opModeHide.AutoSize = true;
            this.opModeHide.Location = new System.Drawing.Point(32, 97);
            this.opModeHide.Name = "opModeHide";
            this.opModeHide.Size = new System.Drawing.Size(315, 17);
            this.opModeHide.TabIndex = 2;
            this.opModeHide.Text = "Allow access to data but hide the Tables in the Table Lookup";
            this.opModeHide.UseVisualStyleBackColor = true;
            this.opModeHide.CheckedChanged += new System.EventHandler(this.opModeHide_CheckedChanged);
            // 
            // opModeRestrictWithHide
            // 
            this.opModeRestrictWithHide.AccessibleDescription = "TableSecDataRestrictHide";
            this.opModeRestrictWithHide.AutoSize = true;
            this.opModeRestrictWithHide.Location = new System.Drawing.Point(32, 71);
            this.opModeRestrictWithHide.Name = "opModeRestrictWithHide";
            this.opModeRestrictWithHide.Size = new System.Drawing.Size(329, 17);
            this.opModeRestrictWithHide.TabIndex = 1;
            this.opModeRestrictWithHide.Text = "Restrict access to data and hide the Tables in the Table Lookup";
            this.opModeRestrictWithHide.UseVisualStyleBackColor = true;
            this.opModeRestrictWithHide.CheckedChanged += new System.EventHandler(this.opModeRestrictWithHide_CheckedChanged);
            // 
            // opModeRestrictWithLock
            // 
            this.opModeRestrictWithLock.AccessibleDescription = "TableSecDataRestrictShowLocks";
            this.opModeRestrictWithLock.AutoSize = true;
            this.opModeRestrictWithLock.Checked = true;
            this.opModeRestrictWithLock.Location = new System.Drawing.Point(32, 45);
            this.opModeRestrictWithLock.Name = "opModeRestrictWithLock";
            this.opModeRestrictWithLock.Size = new System.Drawing.Size(438, 17);
            this.opModeRestrictWithLock.TabIndex = 0;
            this.opModeRestrictWithLock.TabStop = true;
            this.opModeRestrictWithLock.Text = "Restrict access to data and show Lock Icons alongside the Tables in the Table Look" +
    "up";
            this.opModeRestrictWithLock.UseVisualStyleBackColor = true;
            this.opModeRestrictWithLock.CheckedChanged += new System.EventHandler(this.opModeRestrictWithLock_CheckedChanged);
            // 
            // pcIcon
            // 
            this.pcIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcIcon.Location = new System.Drawing.Point(810, 28);
            this.pcIcon.Name = "pcIcon";
            this.pcIcon.Size = new System.Drawing.Size(45, 39);
            this.pcIcon.TabIndex = 24;
            this.pcIcon.TabStop = false;
            // 
            // lbError
            // 
            this.lbError.AutoSize = true;
            this.lbError.ForeColor = System.Drawing.Color.Maroon;
            this.lbError.Location = new System.Drawing.Point(210, 417);
            this.lbError.Name = "lbError";
            this.lbError.Size = new System.Drawing.Size(29, 13);
            this.lbError.TabIndex = 23;
            this.lbError.Text = "Error";
            this.lbError.Visible = false;
            // 
            // lbHint
            // 
            this.lbHint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbHint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lbHint.Location = new System.Drawing.Point(22, 28);
            this.lbHint.Name = "lbHint";
            this.lbHint.Size = new System.Drawing.Size(628, 128);
            this.lbHint.TabIndex = 22;
            this.lbHint.Text = resources.GetString("lbHint.Text");
            // 
            // btTableLookup
            // 
            this.btTableLookup.AccessibleDescription = "TablesSelect";
            this.btTableLookup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btTableLookup.Location = new System.Drawing.Point(25, 283);
            this.btTableLookup.Name = "btTableLookup";
            this.btTableLookup.Size = new System.Drawing.Size(203, 27);
            this.btTableLookup.TabIndex = 17;
            this.btTableLookup.Text = "Select Tables";
            this.btTableLookup.UseVisualStyleBackColor = true;
            this.btTableLookup.Click += new System.EventHandler(this.btTableLookup_Click);
            // 
            // imageListProduct
            // 
            this.imageListProduct.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListProduct.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListProduct.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btCancell
            // 
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(779, 473);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(105, 27);
            this.btCancell.TabIndex = 8;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(669, 473);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(104, 27);
            this.btOK.TabIndex = 7;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btExport
            // 
            this.btExport.AccessibleDescription = "DataExport";
            this.btExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btExport.Location = new System.Drawing.Point(129, 473);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(101, 27);
            this.btExport.TabIndex = 9;
            this.btExport.Text = "&Export";
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // btImport
            // 
            this.btImport.AccessibleDescription = "DataImport";
            this.btImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btImport.Location = new System.Drawing.Point(236, 473);
            this.btImport.Name = "btImport";
            this.btImport.Size = new System.Drawing.Size(104, 27);
            this.btImport.TabIndex = 10;
            this.btImport.Text = "&Import";
            this.btImport.UseVisualStyleBackColor = true;
            this.btImport.Click += new System.EventHandler(this.btImport_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // btResultAll
            // 
            this.btResultAll.AccessibleDescription = "ResetAll";
            this.btResultAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btResultAll.Location = new System.Drawing.Point(373, 473);
            this.btResultAll.Name = "btResultAll";
            this.btResultAll.Size = new System.Drawing.Size(152, 27);
            this.btResultAll.TabIndex = 11;
            this.btResultAll.Text = "&Reset All";
            this.btResultAll.UseVisualStyleBackColor = true;
            this.btResultAll.Click += new System.EventHandler(this.btResultAll_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(12, 473);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(88, 27);
            this.btHelp.TabIndex = 26;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // TablesRestrictAccess
            // 
            this.AccessibleDescription = "UserAllowTablesRestrictAccessOrHide";
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(896, 502);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btResultAll);
            this.Controls.Add(this.btImport);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.btCancell);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.gpDetails);
            this.Name = "TablesRestrictAccess";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Restrict Access To Tables";
            this.Load += new System.EventHandler(this.TablesRestrictAccess_Load);
            this.Shown += new System.EventHandler(this.TablesRestrictAccess_Shown);
            this.gpDetails.ResumeLayout(false);
            this.gpDetails.PerformLayout();
            this.gpScope.ResumeLayout(false);
            this.gpScope.PerformLayout();
            this.gpSecurityMode.ResumeLayout(false);
            this.gpSecurityMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        
    }
}
