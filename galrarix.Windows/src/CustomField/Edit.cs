/*
 * Dialog for creating, editing, deleting, exporting and importing one custom field or custom join
 * on a table of a product's data model, working through the gateway's schema and user services.
 * The constructor stores the session, codes, item and insert-after position, and Edit_Shown runs
 * once to set up localization and call Dispaly. Dispaly loads the product image (cached by service
 * and product), resolves the table, then either fills in defaults for a new item or reloads an
 * existing one from the server, and binds the field to the property grid. Save validates the item
 * and commits it. Single-item import replaces the current item and calls Dispaly in refresh mode,
 * which reuses the product image that is already loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace galrarix.Windows.CustomField
{
    /// <summary>
    /// Works as a modal editor: Save, Delete and a full import set DialogResult to OK before
    /// closing, so the caller can tell that the data model changed.
    /// </summary>
    public class Edit : Form
    {
        /// <summary>
        /// Every server call goes through this gateway. It stays null only with the parameterless
        /// constructor.
        /// </summary>
        public Gateway.Main _gateway = null;
        /// <summary>
        /// The item being edited. Dispaly, save and import may replace this reference with a server
        /// copy or an imported item, so other code must not hold on to the old instance.
        /// </summary>
        private Schema.CustomField.Item _customFieldItem;
        private Guid _userSessionID;
        /// <summary>
        /// The insert-after ID and code come from the caller. For a new item they are copied into
        /// the item, and the ID is also used to look up the hierarchy node.
        /// </summary>
        private Guid _insertAfterID;
        private string _serviceCode = "";
        private string _productCode = "";
        private string _tableCode = "";
        private string _insertAfterCode = "";
        private Schema.Product.Item _productItem;
        /// <summary>
        /// True when the dialog creates an item. It hides Delete, skips permission checks and makes
        /// Dispaly fill in defaults instead of reloading from the server.
        /// </summary>
        public bool _newMode = false;
        private Localization _localization;

        /// <summary>
        /// Cache for ProductImageGet. The model is reused only while _lastProductDataModelHash
        /// still equals "service.product" for the current request.
        /// </summary>
        private Schema.Product.Item _lastProductDataModel = null;
        private string _lastProductDataModelHash = "";
        /// <summary>
        /// Guards Edit_Shown so the DPI fix, localization and first display happen only once, even
        /// if Shown fires again.
        /// </summary>
        private bool _shownDone = false;

        private IContainer components;

        /// <summary>
        /// With this constructor _gateway stays null, so Edit_Shown creates no Localization and
        /// LanguageTextGet returns keys unchanged.
        /// </summary>
        public Edit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores its arguments. Nothing is loaded until the form is shown, so the caller must
        /// show the form for the item to be displayed or saved.
        /// </summary>
        public Edit(
            Gateway.Main gateway,
            Guid userSessionID,
            string serviceCode,
            string productCode,
            string tableCode,
            Schema.CustomField.Item customFieldItem,
            string insertAfterCode,
            Guid insertAfterID,
            bool isNew)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode;
            _productCode = productCode;
            _tableCode = tableCode;
            _insertAfterCode = insertAfterCode;
            _insertAfterID = insertAfterID;
            _customFieldItem = customFieldItem;
            _newMode = isNew;
        }

        /// <summary>
        /// Returns the key itself when no Localization exists, so captions stay readable before
        /// Edit_Shown has run or when there is no gateway.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null) { return text; }
            return _localization.GetText(text);
        }
        /// <summary>
        /// The fallback joins the key and parameter with no space, because TrimStart removes the
        /// space it adds: "Msg" and "abc" give "Msgabc". A null p1 gives " ", which trims to "", so
        /// the result is just the key.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                return text + (" " + p1).TrimStart();
            }
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Returns true with productItem set on success. On failure it reports the error itself and
        /// returns false, and Dispaly turns that false into an exception.
        /// </summary>
        private bool ProductImageGet(string serviceCode, string productCode, out Schema.Product.Item productItem)
        {
            productItem = null;
            try
            {
                //Check for a cached version so we don't keep loading it
                if (_lastProductDataModelHash.Equals(_serviceCode + "." + productCode) && _lastProductDataModel != null)
                {
                    // A cache hit skips the wait panel and the server round trip. The finally
                    // block still runs and resets the cursor and panel.
                    productItem = _lastProductDataModel;
                    return true;
                }

                string ret = "";

                //Open the Product
                //wait pop
                gpPleaseWait.Visible = true;
                this.Cursor = Cursors.WaitCursor;
                // DoEvents lets the wait panel and cursor paint before the blocking server call.
                Application.DoEvents();

                // Status.None is treated as success. Any other status goes into the error path,
                // with the server's text in ret.
                if (_gateway.schema.customTable.ProductImageGet(_userSessionID, _serviceCode, productCode, out productItem, out ret) != Schema.CustomTable.Status.None)
                {
                    this.Cursor = Cursors.Default;
                    gpPleaseWait.Visible = false;

                    // Gives an empty failure message some text, so the check below still shows a
                    // box and returns false.
                    if (ret.Length == 0) { ret = "Some error"; }

                    // An out-of-memory report from the service gets exactly one retry. If the
                    // retry also reports it, an explanation is appended. If the retry succeeds,
                    // ret is empty and control falls through to caching the result.
                    if (ret.ToLower().Contains("System.OutOfMemoryException".ToLower()))
                    {
                        ret = "";
                        if (_gateway.schema.customTable.ProductImageGet(_userSessionID, _serviceCode, productCode, out productItem, out ret) != Schema.CustomTable.Status.None)
                        {
                            if (ret.ToLower().Contains("System.OutOfMemoryException".ToLower()))
                            {
                                ret += "\r\n\r\n" + "Sorry, but the Service Instance ran out of memory.\r\nIf the Service is restarted you will be able to use Custom Fields and Joins again.";
                            }
                        }
                    }

                    // Only a non-empty message counts as failure here. An empty ret after the
                    // retry continues to the caching lines below.
                    if (ret.Length > 0)
                    {
                        MessageBox.Show(ret, "Product Error " + productCode, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

                // The key is built from the _serviceCode field rather than the serviceCode
                // parameter, matching the check at the top of this method.
                _lastProductDataModel = productItem;
                _lastProductDataModelHash = _serviceCode + "." + productCode;
                return true;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                gpPleaseWait.Visible = false;
                // Errors are logged through the debug log and reported as false, so Dispaly stops
                // with its own "failed to load Product Image" error.
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                // Runs on every exit, including the cache hit and the error returns, so the form
                // never stays in the wait state.
                gpPleaseWait.Visible = false;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs once per form instance because of _shownDone. Localization must exist before
        /// Dispaly, because Dispaly builds the window caption through LanguageTextGet.
        /// </summary>
        private void Edit_Shown(object sender, EventArgs e)
        {
            if (_shownDone) return;
            _shownDone = true;

            // DPI scaling is adjusted before the form is translated and filled.
            galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btCancell, null);

            //Make sure we have a Localization object.  If everything is good on the Gateway then we shall.
            if (_gateway != null)
            {
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                _localization.TranslateWinForm(this);
            }

            // false means a full load: fetch the product image and, for new items, fill in
            // defaults.
            Dispaly(false);
        }

        /// <summary>
        /// refreshMode is true only after a single-item import. In that case the cached
        /// _productItem is reused, the table comes from the item's own tableCode, new-item defaults
        /// are skipped, and an existing item is not reloaded from the server. Any exception is
        /// logged and disables Save, so a half-loaded item cannot be committed.
        /// </summary>
        private void Dispaly(bool refreshMode)
        {
            try
            {
                //Icons
                Icon = galrarix.Library.Icons.GetIcon("Field");

                //Do we have all the info we need.
                if (!refreshMode && !ProductImageGet(_serviceCode, _productCode, out _productItem))
                {
                    // Thrown into the catch below, which logs the error and disables Save.
                    throw new Exception("Custom Field, failed to load Product Image " + _productCode);
                }

                //Find the product and tables.
                if (!_productItem.table.FindCode(refreshMode ? _customFieldItem.tableCode : _tableCode, true, out _customFieldItem.tableItem))
                {
                    throw new Exception("Custom Field, cannot find Table Code " + _tableCode);
                }
                // Links the field to its table so later lookups and Sync calls can walk up through
                // parent to the product.
                _customFieldItem.fieldItem.parent = _customFieldItem.tableItem;

                //New or existing items need to be treated differently.
                //New items need to be defaulted.
                if (_newMode == true)
                {
                    //New.
                    btDelete.Visible = false;

                    // Defaults are applied only on the first display. An imported item in refresh
                    // mode keeps its own values.
                    if (!refreshMode)
                    {
                        _customFieldItem.fieldItem.behaviour.allowWriteBack = false;

                        //Set the author.
                        _customFieldItem.author = _gateway.server.user.GetCurrentUserDescription(_userSessionID, true);
                        // Falls back to the user code when the server gives no description for the
                        // current user.
                        if (string.IsNullOrEmpty(_customFieldItem.author))
                        {
                            _customFieldItem.author = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                        }

                        //Setup the CustomField Item.
                        if (_customFieldItem.fieldItem.category == Schema.Field.Category.Join)
                        {
                            // New joins get a template description built from the joined table. It
                            // is not the placeholder that Save rejects.
                            _customFieldItem.fieldItem.description.xntext = "{_Join.Table.Description}";
                            Text = LanguageTextGet("DataModelCustomJoin") + " - " + LanguageTextGet("ItemAdd");
                        }
                        else
                        {
                            Text = LanguageTextGet("DataModelCustomField") + " - " + LanguageTextGet("ItemAdd");
                            _customFieldItem.fieldItem.category = Schema.Field.Category.Field;
                            // Save refuses any description containing this placeholder text, so
                            // the user must replace it.
                            _customFieldItem.fieldItem.description.xntext = "New Custom Field";


                            //Set a meaningful default name
                            _customFieldItem.fieldItem.sql.name = "{_Table.Alias}.MyColumnName";

                            //Find one that is not used.
                            for (int i = 1; i < 200; i++)
                            {
                                _customFieldItem.fieldItem.code = "a" + i.ToString();
                                if (!_customFieldItem.tableItem.field.FindCode("CusF_" + _customFieldItem.fieldItem.code)) { break; }
                            }
                        }

                        _customFieldItem.insertAfterFieldCode = _insertAfterCode;
                        _customFieldItem.insertAfterFieldID = _insertAfterID;

                        //Find the hierarchy to insert after
                        if (_customFieldItem.tableItem.field.hierarchy.FindID(_insertAfterID, out Schema.Hierarchy.Node node, out Schema.Hierarchy.Node parent))
                        {
                            _customFieldItem.insertAfterHierarchyID = node.ID;
                        }
                        else
                        {
                            if (_customFieldItem.tableItem.field.hierarchy.FindCode(_insertAfterCode, out node, out parent))
                            {
                                _customFieldItem.insertAfterHierarchyID = node.ID;
                            }
                        }
                    }
                }
                else
                {
                    //Edit.  This requires we find the Edit item as it is may have changed.
                    btDelete.Visible = true;

                    //Find the current table item as it may have changed
                    bool tableItemChanged = refreshMode;
                    // Only on a full load: fetch the server's current custom fields for this
                    // product and table, and match by field ID to pick up changes saved elsewhere.
                    if (!refreshMode && _gateway.schema.customTable.ListGetFields(_userSessionID, _serviceCode, _customFieldItem.productCode, _customFieldItem.tableCode, out Schema.CustomField.List fieldList, out string _) == true)
                    {
                        foreach (Schema.CustomField.Item item in fieldList.items)
                        {
                            if (item.fieldItem.ID.Equals(_customFieldItem.fieldItem.ID))
                            {
                                // Marks the item as already refreshed, so the local field lookup
                                // below is skipped.
                                tableItemChanged = true;
                                // The server copy replaces the item, but productCode and the
                                // resolved parent table are carried over from the old item and
                                // then synced. The table is synced against the product, and the
                                // descriptions against the parent of the product.
                                string productCode = _customFieldItem.productCode;
                                Schema.Table.Item parentTable = _customFieldItem.fieldItem.parent;
                                _customFieldItem = item;
                                _customFieldItem.productCode = productCode;
                                _customFieldItem.fieldItem.parent = parentTable;
                                _customFieldItem.tableItem = parentTable;

                                _customFieldItem.tableItem.Sync(parentTable.parent);
                                _customFieldItem.tableItem.field.hierarchy.SyncTableFields(parentTable);
                                _customFieldItem.fieldItem.description.Sync(parentTable.parent.parent);
                                _customFieldItem.fieldItem.descriptionExt.Sync(parentTable.parent.parent);
                                break;
                            }
                        }
                    }

                    //Find the current Field.  This may have not changed so query can fail and we don't want to worry.
                    if (_customFieldItem.fieldItem.category == Schema.Field.Category.Field)
                    {
                        this.Text = LanguageTextGet("DataModelCustomField") + " - " + LanguageTextGet("Edit");
                        // Reached when the server had no match or the call failed. The field is
                        // then taken from the product image, by ID and then by code, and copied.
                        if (!tableItemChanged)
                        {
                            //Find the field
                            if (!_customFieldItem.tableItem.field.FindID(_customFieldItem.fieldItem.ID, out Schema.Field.Item item)
                            && !_customFieldItem.tableItem.field.FindCode(_customFieldItem.fieldItem.code, out item))
                            {
                                throw new Exception("Custom Field, cannot find Field Code " + _customFieldItem.fieldItem.code);
                            }

                            // A clone is edited so the product image stays unchanged until Save.
                            // Removing "CusF_" turns "CusF_a3" back into the editable code "a3",
                            // the same form the new-item code uses.
                            _customFieldItem.fieldItem = item.Clone(false);
                            _customFieldItem.fieldItem.code = item.code.Replace("CusF_", "");
                        }
                    }
                    else
                    {
                        this.Text = LanguageTextGet("DataModelCustomJoin") + " - " + LanguageTextGet("Edit");
                        // Joins are looked up by ID only. There is no fallback to the code as
                        // there is for fields.
                        if (!tableItemChanged)
                        {
                            //Find the join
                            if (!_customFieldItem.tableItem.field.FindID(_customFieldItem.fieldItem.ID, out Schema.Field.Item item))
                            {
                                throw new Exception("Custom Join, cannot find Join ID " + _customFieldItem.fieldItem.ID.ToString());
                            }

                            _customFieldItem.fieldItem = item.Clone(false);
                            _customFieldItem.fieldItem.code = item.code.Replace("CusF_", "");
                        }
                    }
                }

                //Common display stuff for custom fields and joins.
                txAuthor.Text = _customFieldItem.author;
                ckEnable.Checked = _customFieldItem.enabled;
                ckOwnerLock.Checked = _customFieldItem.security.ownerLocked;

                //Set version display
                DisplayVersion();

                //Show properties
                object propertyObject = _customFieldItem.fieldItem;
                TreeNode newNode = new TreeNode();
                propertySettings.Show(UserControls.PropertyGrid.Category.Auto, ref propertyObject, newNode);
                // True when the item is owner-locked to another account and the current user is
                // not an admin. CheckEditPermissions is called with false so no message box
                // appears while the form loads.
                bool userOwnerPerms = !CheckEditPermissions(false);
                // The Save button stays enabled. btSave_Click checks permissions again and shows
                // the lock message.
                gpDetails.Enabled = !userOwnerPerms; //They are just used to display an owner lock.
                gpVersion.Enabled = !userOwnerPerms; //They are just used to display an owner lock.

                if (userOwnerPerms)
                {
                    this.Text = this.Text + " " + LanguageTextGet("LockedByOwnerMessage");
                    btDelete.Enabled = false;
                    btImport.Enabled = false;
                    propertySettings.Enabled = false;
                }
                else
                {
                    // For users who may edit, the current user code is stored as the lock owner in
                    // memory. Save sets it again before committing.
                    _customFieldItem.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                btSave.Enabled = false;
            }

        }

        /// <summary>
        /// Fills the version boxes and summary label from the item's version. Errors are logged and
        /// leave the label partly filled.
        /// </summary>
        private void DisplayVersion()
        {
            try
            {
                //Update the version display
                lbVersion.Text = "";
                // The boxes are filled only when some part of the version is non-zero. A 0.0.0
                // version leaves them as they are, so Save parses whatever they contain.
                if (_customFieldItem.version.major > 0 || _customFieldItem.version.minor > 0 || _customFieldItem.version.build > 0)
                {
                    //The versions text boxes.
                    txVersionMajor.Text = _customFieldItem.version.major.ToString();
                    txVersionMinor.Text = _customFieldItem.version.minor.ToString();
                    txVersionRev.Text = _customFieldItem.version.build.ToString();

                    lbVersion.Text = _customFieldItem.version.ToString(false);
                }

                //Last Modified = 1900-01-01 00:00:00
                if (_customFieldItem.version.lastModified.Year > 1901)
                {
                    lbVersion.Text = lbVersion.Text + "  " + LanguageTextGet("LastModified") + ": " + _customFieldItem.version.lastModified.ToString();
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks run in order and each failure returns without committing, so the user fixes one
        /// problem at a time. Only a successful CommitField sets DialogResult to OK and closes the
        /// form.
        /// </summary>
        private void btSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CheckEditPermissions(true)) return;

                //Bare minor check.
                if (_customFieldItem.fieldItem.description.xntext.ToLower().Contains("New Custom Field".ToLower()))
                {
                    MessageBox.Show("Please set the Field Description ", _customFieldItem.fieldItem.description.xntext, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The code is cleaned before it is checked for emptiness, so a code made only of
                // invalid characters is treated as empty.
                _customFieldItem.fieldItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(_customFieldItem.fieldItem.code);

                //Specific field and join checks
                if (_customFieldItem.fieldItem.category == Schema.Field.Category.Field)
                {
                    if (_customFieldItem.fieldItem.code.Trim().Length == 0)
                    {
                        MessageBox.Show("Please set the Field Code ", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (_customFieldItem.fieldItem.sql.name.Trim().Length == 0
					|| _customFieldItem.fieldItem.sql.name.Equals("{_Table.Alias}.MyColumnName", StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show("Please set the SQL Column Name ", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Requires at least one "{_" placeholder, such as {_Table.Alias}, in the SQL
                    // name.
                    if (!_customFieldItem.fieldItem.sql.name.Contains("{_"))
                    {
                        MessageBox.Show("Please use the Table alias logic on the SQL Column Name\r\n" +
                            "e.g. {_Table.Alias}.MyColumnName", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (_customFieldItem.fieldItem.sql.dataType == Schema.Field.SqlDataType.None)
                    {
                        MessageBox.Show("Please set the SQL Data Type to Char, Date or Decimal etc", LanguageTextGet("Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // When the calculated data type is unset, a Yes derives it from the SQL type
                    // and description and shows the grid again. Every answer then returns, so the
                    // user reviews the result and presses OK again.
                    if (_customFieldItem.fieldItem.dataType == Schema.Field.CalDataType.None)
                    {
                        if (MessageBox.Show("The Data Type has not been set to you want to auto set it?", LanguageTextGet("Error"),
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            _customFieldItem.fieldItem.dataType = _customFieldItem.fieldItem.GetDataTypeBasedOnSqlEnumDataType(ref _customFieldItem.fieldItem.sql.dataType,
							_customFieldItem.fieldItem.sql.orginal.dataType, _customFieldItem.fieldItem.description.getText());
                            if(_customFieldItem.fieldItem.dataType == Schema.Field.CalDataType.None)
                            {
                                _customFieldItem.fieldItem.dataType = Schema.Field.CalDataType.None;
                            }

                            object propertyObject = _customFieldItem.fieldItem;
                            TreeNode newNode = new TreeNode();
                            propertySettings.Show(UserControls.PropertyGrid.Category.Auto, ref propertyObject, newNode);
                        }
                        return;
                    }

                    //Check Datatype + SqlDatatype.
                    switch (galrarix.Library.Types.GetDataTypeBase(_customFieldItem.fieldItem.dataType))
                    {
                        case Schema.Field.CalDataTypeBase.Date:
                        case Schema.Field.CalDataTypeBase.Time:
                        case Schema.Field.CalDataTypeBase.None:
                            //Acceptable.
                            break;
                        case Schema.Field.CalDataTypeBase.String:
                            if (_customFieldItem.fieldItem.sql.dataType != Schema.Field.SqlDataType.DateTime
                            && _customFieldItem.fieldItem.sql.dataType != Schema.Field.SqlDataType.Integer
                            && _customFieldItem.fieldItem.sql.dataType != Schema.Field.SqlDataType.Decimal)
                            {
                                //Acceptable.
                                break;
                            }

                            //Try to catch an error.
                            if (MessageBox.Show("Check the Data Type and SQL Data Type because one is String (Text) while the other is numeric\r\n" +
                        "Do you want to continue?", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                            break;
                        case Schema.Field.CalDataTypeBase.Number:
                            if (_customFieldItem.fieldItem.sql.dataType != Schema.Field.SqlDataType.Char
                           && _customFieldItem.fieldItem.sql.dataType != Schema.Field.SqlDataType.Text)
                            {
                                //Acceptable.
                                break;
                            }

                            //Try to catch an error.
                            if (MessageBox.Show("Check the Data Type and SQL Data Type because one is char/text while the other is numeric\r\n" +
                        "Do you want to continue?", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }
                            break;
                        default:
                            //do nothing
                            break;
                    }
                }
                else
                {
                    // Template shown in the join error messages, using the join and table alias
                    // placeholders that the check below requires.
                    string example = "e.g. LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} \r\n" +
                                     "ON {_Join.Alias}.CODE = {_Table.Alias}.CODE";

                    if (_customFieldItem.fieldItem.linkID.Equals(Guid.Empty))
                    {
                        MessageBox.Show("Please set the Join to Table", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (_customFieldItem.fieldItem.sql.join.Trim().Length == 0)
                    {
                        MessageBox.Show("Please set SQL Join\r\n\r\n" + example, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (!_customFieldItem.fieldItem.sql.join.Contains("{_"))
                    {
                        MessageBox.Show("Please use the Join and Table alias logic in the SQL Join\r\n\r\n" +
						example, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // An invisible item could not be found again, so visibility is forced back on. The
                // save still stops, so the user sees the change before saving again.
                if (!_customFieldItem.fieldItem.visible)
                {
                    MessageBox.Show("Items can not be set to not visible because it would make it impossible to find " +
					"and edit/delete them later", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _customFieldItem.fieldItem.visible = true;
                    return;
                }

                //Common checks for custom fields and joins.
                _customFieldItem.enabled = ckEnable.Checked;
                _customFieldItem.author = txAuthor.Text.Trim();
                // The committed item records the current user as lock owner, so the next
                // owner-lock check compares against whoever saved last.
                _customFieldItem.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                _customFieldItem.security.ownerLocked = ckOwnerLock.Checked;

                // Version parts come from the text boxes, which allow at most four characters
                // each. The time stamp is local time at the moment of saving.
                _customFieldItem.version.major = galrarix.Library.Data.ValInt(txVersionMajor.Text);
                _customFieldItem.version.minor = galrarix.Library.Data.ValInt(txVersionMinor.Text);
                _customFieldItem.version.build = galrarix.Library.Data.ValInt(txVersionRev.Text);
                _customFieldItem.version.lastModified = DateTime.Now;

                //Save it
                if (!_gateway.schema.customTable.CommitField(_userSessionID, _serviceCode, _customFieldItem, out string ret))
                {
                    MessageBox.Show("Failed to Commit Changes\r\n" + ret, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the custom field or custom join help topic, depending on the item's category.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            try
            {
                if (_customFieldItem.fieldItem.category == Schema.Field.Category.Field)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.CustomField);
                }
                else
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.CustomJoin);
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btHistory_Click(object sender, EventArgs e)
        {
            try
            {
                // History is edited only in memory. It reaches the server only when Save commits
                // the item.
                Windows.Misc.EditText editText = new Windows.Misc.EditText(LanguageTextGet("History"), _customFieldItem.history, _localization);

                if (editText.ShowDialog() == DialogResult.OK)
                {
                    _customFieldItem.history = editText.GetBuffer();
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns true in new mode, for unlocked items, for admins, and for the lock owner (user
        /// codes compared ignoring case). Otherwise it returns false, showing the lock message if
        /// showMessage is true. An exception is logged and also returns true.
        /// </summary>
        private bool CheckEditPermissions(bool showMessage)
        {
            try
            {
                if (_newMode == true) return true;
                if (_customFieldItem.security.ownerLocked == true)
                {
                    bool isAdmin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);
                    if (isAdmin == true) return true;

                    //If the owner then fall back on the normal user permissions as we cannot delete an item we did not create.
                    if (!_gateway.server.user.GetCurrentUserCode(_userSessionID).Equals(_customFieldItem.security.userName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (showMessage)
                        {
                            MessageBox.Show(LanguageTextGet("LockedByOwnerMessageDetails", _customFieldItem.security.userName),
								LanguageTextGet("SecurityPermissions"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Deleting needs an existing item, edit permission and an explicit Yes. No or Cancel
        /// leaves the item unchanged.
        /// </summary>
        private void btDelete_Click(object sender, EventArgs e)
        {
            if (_newMode) return;

            //Check user permissions.
            if (!CheckEditPermissions(true)) return;

            try
            {
                if (MessageBox.Show(LanguageTextGet("ItemDeleteWillBreakExistingReports") + "\r\n\r\n" +
				LanguageTextGet("DeleteItemConfirm"), LanguageTextGet("Delete"),
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }

                //Delete it
                if (!_gateway.schema.customTable.DeleteField(_userSessionID, _serviceCode, _customFieldItem, out string ret))
                {
                    MessageBox.Show("Failed to Delete Field\r\n" + ret, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Loads the shared icons and assigns button images. Any failure is ignored so the dialog
        /// still opens without them.
        /// </summary>
        private void Edit_Load(object sender, EventArgs e)
        {
            try
            {
                Library.ImageList.Load(imageListMain);
                btDelete.ImageList = imageListMain;
                btDelete.ImageKey = "Delete";
                btExport.ImageList = imageListMain;
                btExport.ImageKey = "Export";
                btImport.ImageList = imageListMain;
                btImport.ImageKey = "Import";
            }
            catch { }
        }

        /// <summary>
        /// Yes exports every custom item of the product to a .listcusf file, using the product code
        /// and an empty table code. No exports only this item to a .cusf file. Cancel, or
        /// cancelling the file dialog, writes nothing.
        /// </summary>
        private void btExport_Click(object sender, EventArgs e)
        {
            string flnm = "";
            try
            {
                DialogResult dialogResult = MessageBox.Show("Do you want to export ALL current items for this Product?\r\n\r\nIf you answer NO then just this item will be exported.",
				LanguageTextGet("DataExport"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (dialogResult == DialogResult.Yes)
                {
                    //Get the all the custom fields.
                    saveFileDialog1.Title = "Export All Items for Product: " + _customFieldItem.productCode;
                    saveFileDialog1.FileName = _customFieldItem.productCode + ".listcusf";
                    if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;
                    flnm = saveFileDialog1.FileName;

                    //Get
                    if (!_gateway.schema.customTable.ListGetFields(_userSessionID,
                        _serviceCode, _productCode, "", out Schema.CustomField.List list,
                        out string ret))
                    {
                        MessageBox.Show(ret, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    //Write it.
                    list.SerializeFileWrite(flnm);
                    // The exported count is reported after the whole list has been written.
                    MessageBox.Show(LanguageTextGet("DataExportNumberItems", list.items.Count.ToString()), LanguageTextGet("DataExport"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (dialogResult == DialogResult.No)
                {
                    //Just this item
                    saveFileDialog1.Title = "Export Current Item";
                    saveFileDialog1.FileName = _customFieldItem.codeUnique + ".cusf";
                    if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;
                    flnm = saveFileDialog1.FileName;

                    //Write it.
                    _customFieldItem.SerializeFileWrite(flnm);
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Yes replaces or merges the whole product's items from a .listcusf file and needs an
        /// admin account. No loads one .cusf item into this dialog without saving it.
        /// </summary>
        private void btImport_Click(object sender, EventArgs e)
        {
            string flnm = "";
            string ret = "";

            try
            {
                DialogResult dialogResult = MessageBox.Show("Do you want to import ALL items for this Product?\r\n\r\nIf you answer NO then just this item will be imported.",
				LanguageTextGet("DataImport"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (dialogResult == DialogResult.Yes)
                {
                    //Check for Admin account.
                    if (!_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID))
                    {
                        MessageBox.Show("Sorry but you need an admin account to import all items for a Product.\r\nSee Site Setup", LanguageTextGet("DataImport"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    openFileDialog.Title = "Import All Items for Product: " + _customFieldItem.productCode;
                    openFileDialog.FileName = _customFieldItem.productCode + ".listcusf";
                    openFileDialog.CheckFileExists = true;
                    openFileDialog.CheckPathExists = true;
                    openFileDialog.Filter = "Custom Field and Join for Product (*.listcusf)|*.listcusf|All files (*.*)|*.*";

                    if (openFileDialog.ShowDialog() != DialogResult.OK) return;
                    flnm = openFileDialog.FileName;

                    Schema.CustomField.List listFile = new Schema.CustomField.List();
                    listFile = listFile.SerializeFileRead(flnm);

                    //Is there any data in it
                    if (listFile.items.Count > 0)
                    {
                        if (!listFile.items[0].productCode.Equals(_productCode))
                        {
                            MessageBox.Show("This import file is for another Product " + listFile.items[0].productCode);
                            return;
                        }
                    }

                    //Should we first delete exisitng ones
                    DialogResult dialogResult2 = MessageBox.Show("Do you want to delete all current items before importing?",
					LanguageTextGet("DataImport"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    // Yes deletes every current item first, ignoring individual delete failures.
                    // No keeps them and adds the imported ones. Cancel, or any other answer, stops
                    // before anything is committed.
                    switch (dialogResult2)
                    {
                        case DialogResult.Yes:
                            if (!_gateway.schema.customTable.ListGetFields(_userSessionID, _serviceCode, _productCode, "", out Schema.CustomField.List listItems, out ret))
                            {
                                MessageBox.Show(ret, "Error on Delete", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            foreach (Schema.CustomField.Item item in listItems.items)
                            {
                                _gateway.schema.customTable.DeleteField(_userSessionID, _serviceCode, item, out ret);
                            }
                            break;
                        default:
                            return;
                        case DialogResult.No:
                            break;
                    }

                    //Now import.
                    foreach (Schema.CustomField.Item item in listFile.items)
                    {
                        if (!_gateway.schema.customTable.CommitField(_userSessionID, _serviceCode, item, out ret))
                        {
                            MessageBox.Show("Error on importing Field " + item.codeUnique + "\r\n\r\n" + ret, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    //Thats the work done.
                    MessageBox.Show(LanguageTextGet("DataImportItemNumber", listFile.items.Count.ToString()) + "\r\n\r\n", LanguageTextGet("DataImport"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The form closes with OK, so the caller reloads rather than keeping the stale
                    // item shown here.
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else if (dialogResult == DialogResult.No)
                {
                    //Just this item
                    openFileDialog.Title = "Import Current Item";
                    openFileDialog.FileName = _customFieldItem.codeUnique + ".cusf";
                    openFileDialog.CheckFileExists = true;
                    openFileDialog.CheckPathExists = true;
                    openFileDialog.Filter = "Custom Field and Join Item (*.cusf)|*.cusf|All files (*.*)|*.*";

                    if (openFileDialog.ShowDialog() != DialogResult.OK) return;
                    flnm = openFileDialog.FileName;

                    //Deal with the item once read.
                    Schema.CustomField.Item item = new Schema.CustomField.Item();
                    // The read item becomes the working copy with the current user as lock owner.
                    // It is not saved until the user presses OK.
                    item = item.SerializeFileRead(flnm);

                    item.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                    //Check product code, cannot import wrong Product item.
                    if (!item.productCode.Equals(_customFieldItem.productCode))
                    {
                        MessageBox.Show("This import file is for another Product " + item.productCode);
                        return;
                    }

                    //Check if we should ask for permission to continue
                    if (!item.tableCode.Equals(_customFieldItem.tableCode))
                    {
                        if (MessageBox.Show("This import is for another Table " + item.tableCode + "\r\nDo you still want to import it?", "Import", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            return;
                        }
                        //user wants to change - we have enough, but we need to fill in the Parent Table item
                        _customFieldItem = item;
                        _productItem.table.FindCode(_customFieldItem.tableCode, out _customFieldItem.fieldItem.parent);
                        _customFieldItem.tableItem = _customFieldItem.fieldItem.parent;
                    }
                    else
                    {
                        //ID will prob end up different to be new item UNLESS switching version of the same field
                        if (!_newMode)
                        {
                            if (!item.fieldItem.ID.Equals(_customFieldItem.fieldItem.ID))
                            {
                                if (MessageBox.Show("This import item details have a different id to the one currently selected." + item.tableCode + "\r\nDo you still want to import it?",
                                "Import", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                //Set the insertAfter back
                                item.insertAfterFieldID = _customFieldItem.insertAfterFieldID;
                                item.insertAfterFieldCode = _customFieldItem.insertAfterFieldCode;
                                item.insertAfterHierarchyID = _customFieldItem.insertAfterHierarchyID;
                            }
                        }
                        else
                        {
                            //Set the insertAfter back
                            item.insertAfterFieldID = _customFieldItem.insertAfterFieldID;
                            item.insertAfterFieldCode = _customFieldItem.insertAfterFieldCode;
                            item.insertAfterHierarchyID = _customFieldItem.insertAfterHierarchyID;
                        }

                        _customFieldItem = item;
                        _productItem.table.FindCode(_customFieldItem.tableCode, out _customFieldItem.fieldItem.parent);
                        _customFieldItem.tableItem = _customFieldItem.fieldItem.parent;
                        // Descriptions are synced against the parent of the product, as when
                        // loading from the server.
                        _customFieldItem.fieldItem.description.Sync(_customFieldItem.tableItem.parent.parent);
                        _customFieldItem.fieldItem.descriptionExt.Sync(_customFieldItem.tableItem.parent.parent);
                    }

                    // In edit mode Dispaly(true) replaces this caption with the Edit caption. In
                    // new mode the refresh sets no caption, so "Imported Item" stays.
                    Text = "Imported Item";

                    //Refresh the display
                    Dispaly(true);
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Releases the designer's component container, which holds the image list, then lets the
        /// base form dispose of its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            gpVersion = new GroupBox();
            btHistory = new Button();
            lbVersion = new Label();
            txVersionRev = new TextBox();
            label4 = new Label();
            txVersionMinor = new TextBox();
            label5 = new Label();
            txVersionMajor = new TextBox();
            label6 = new Label();
            gpDetails = new GroupBox();
            ckEnable = new CheckBox();
            txAuthor = new TextBox();
            ckOwnerLock = new CheckBox();
            lbAuthor = new Label();
            btSave = new Button();
            btHelp = new Button();
            btCancell = new Button();
            imageListMain = new ImageList(components);
            btDelete = new Button();
            gpPleaseWait = new GroupBox();
            lbPleaseWait = new Label();
            btExport = new Button();
            btImport = new Button();
            openFileDialog = new OpenFileDialog();
            saveFileDialog1 = new SaveFileDialog();
            propertySettings = new UserControls.PropertyGrid();
            gpVersion.SuspendLayout();
            gpDetails.SuspendLayout();
            gpPleaseWait.SuspendLayout();
            SuspendLayout();
            //
            // gpVersion
            //
            gpVersion.AccessibleDescription = "Version";
            gpVersion.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gpVersion.Controls.Add(btHistory);
            gpVersion.Controls.Add(lbVersion);
            gpVersion.Controls.Add(txVersionRev);
            gpVersion.Controls.Add(label4);
            gpVersion.Controls.Add(txVersionMinor);
            gpVersion.Controls.Add(label5);
            gpVersion.Controls.Add(txVersionMajor);
            gpVersion.Controls.Add(label6);
            gpVersion.Location = new System.Drawing.Point(18, 131);
            gpVersion.Margin = new Padding(4);
            gpVersion.Name = "gpVersion";
            gpVersion.Padding = new Padding(4);
            gpVersion.Size = new System.Drawing.Size(1148, 94);
            gpVersion.TabIndex = 28;
            gpVersion.TabStop = false;
            gpVersion.Text = "Version";
            //
            // btHistory
            //
            btHistory.AccessibleDescription = "History";
            btHistory.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btHistory.Location = new System.Drawing.Point(990, 44);
            btHistory.Margin = new Padding(4);
            btHistory.Name = "btHistory";
            btHistory.Size = new System.Drawing.Size(123, 34);
            btHistory.TabIndex = 18;
            btHistory.Text = "History";
            btHistory.UseVisualStyleBackColor = true;
            btHistory.Click += btHistory_Click;
            //
            // lbVersion
            //
            lbVersion.AutoSize = true;
            lbVersion.ForeColor = System.Drawing.Color.Navy;
            lbVersion.Location = new System.Drawing.Point(339, 58);
            lbVersion.Margin = new Padding(4, 0, 4, 0);
            lbVersion.Name = "lbVersion";
            lbVersion.Size = new System.Drawing.Size(30, 20);
            lbVersion.TabIndex = 17;
            lbVersion.Text = "xxx";
            //
            // txVersionRev
            //
            txVersionRev.Location = new System.Drawing.Point(226, 52);
            txVersionRev.Margin = new Padding(4);
            txVersionRev.MaxLength = 4;
            txVersionRev.Name = "txVersionRev";
            txVersionRev.Size = new System.Drawing.Size(66, 26);
            txVersionRev.TabIndex = 14;
            //
            // label4
            //
            label4.AccessibleDescription = "VersionRevision";
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(222, 28);
            label4.Margin = new Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(69, 20);
            label4.TabIndex = 16;
            label4.Text = "Revision";
            //
            // txVersionMinor
            //
            txVersionMinor.Location = new System.Drawing.Point(128, 52);
            txVersionMinor.Margin = new Padding(4);
            txVersionMinor.MaxLength = 4;
            txVersionMinor.Name = "txVersionMinor";
            txVersionMinor.Size = new System.Drawing.Size(67, 26);
            txVersionMinor.TabIndex = 12;
            //
            // label5
            //
            label5.AccessibleDescription = "VersionMinor";
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(123, 28);
            label5.Margin = new Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(48, 20);
            label5.TabIndex = 15;
            label5.Text = "Minor";
            //
            // txVersionMajor
            //
            txVersionMajor.Location = new System.Drawing.Point(24, 52);
            txVersionMajor.Margin = new Padding(4);
            txVersionMajor.MaxLength = 4;
            txVersionMajor.Name = "txVersionMajor";
            txVersionMajor.Size = new System.Drawing.Size(67, 26);
            txVersionMajor.TabIndex = 11;
            //
            // label6
            //
            label6.AccessibleDescription = "VersionMajor";
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(24, 28);
            label6.Margin = new Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(48, 20);
            label6.TabIndex = 13;
            label6.Text = "Major";
            //
            // gpDetails
            //
            gpDetails.AccessibleDescription = "DetailsInformation";
            gpDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gpDetails.Controls.Add(ckEnable);
            gpDetails.Controls.Add(txAuthor);
            gpDetails.Controls.Add(ckOwnerLock);
            gpDetails.Controls.Add(lbAuthor);
            gpDetails.Location = new System.Drawing.Point(18, 13);
            gpDetails.Margin = new Padding(4);
            gpDetails.Name = "gpDetails";
            gpDetails.Padding = new Padding(4);
            gpDetails.Size = new System.Drawing.Size(1148, 110);
            gpDetails.TabIndex = 29;
            gpDetails.TabStop = false;
            gpDetails.Text = "Details";
            //
            // ckEnable
            //
            ckEnable.AccessibleDescription = "Enable";
            ckEnable.AutoSize = true;
            ckEnable.Location = new System.Drawing.Point(24, 27);
            ckEnable.Margin = new Padding(4);
            ckEnable.Name = "ckEnable";
            ckEnable.Size = new System.Drawing.Size(85, 24);
            ckEnable.TabIndex = 26;
            ckEnable.Text = "Enable";
            ckEnable.UseVisualStyleBackColor = true;
            ckEnable.Visible = false;
            //
            // txAuthor
            //
            txAuthor.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            txAuthor.Location = new System.Drawing.Point(640, 57);
            txAuthor.Margin = new Padding(4);
            txAuthor.MaxLength = 100;
            txAuthor.Name = "txAuthor";
            txAuthor.Size = new System.Drawing.Size(470, 26);
            txAuthor.TabIndex = 14;
            //
            // ckOwnerLock
            //
            ckOwnerLock.AccessibleDescription = "SecurityRestrictToThisAccOrAdmin";
            ckOwnerLock.AutoSize = true;
            ckOwnerLock.Location = new System.Drawing.Point(24, 62);
            ckOwnerLock.Margin = new Padding(4);
            ckOwnerLock.Name = "ckOwnerLock";
            ckOwnerLock.Size = new System.Drawing.Size(427, 24);
            ckOwnerLock.TabIndex = 25;
            ckOwnerLock.Text = "Restrict editing to this User Account or an Administrator";
            ckOwnerLock.UseVisualStyleBackColor = true;
            //
            // lbAuthor
            //
            lbAuthor.AccessibleDescription = "Author";
            lbAuthor.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lbAuthor.AutoSize = true;
            lbAuthor.Location = new System.Drawing.Point(640, 33);
            lbAuthor.Margin = new Padding(4, 0, 4, 0);
            lbAuthor.Name = "lbAuthor";
            lbAuthor.Size = new System.Drawing.Size(57, 20);
            lbAuthor.TabIndex = 15;
            lbAuthor.Text = "Author";
            //
            // btSave
            //
            btSave.AccessibleDescription = "ButtonOK";
            btSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btSave.Location = new System.Drawing.Point(868, 831);
            btSave.Margin = new Padding(4);
            btSave.Name = "btSave";
            btSave.Size = new System.Drawing.Size(135, 40);
            btSave.TabIndex = 33;
            btSave.Text = "&OK";
            btSave.UseVisualStyleBackColor = true;
            btSave.Click += btSave_Click;
            //
            // btHelp
            //
            btHelp.AccessibleDescription = "ButtonHelp";
            btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btHelp.Location = new System.Drawing.Point(18, 830);
            btHelp.Margin = new Padding(4);
            btHelp.Name = "btHelp";
            btHelp.Size = new System.Drawing.Size(118, 42);
            btHelp.TabIndex = 32;
            btHelp.Text = "&Help";
            btHelp.UseVisualStyleBackColor = true;
            btHelp.Click += btHelp_Click;
            //
            // btCancell
            //
            btCancell.AccessibleDescription = "ButtonCancel";
            btCancell.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancell.DialogResult = DialogResult.Cancel;
            btCancell.Location = new System.Drawing.Point(1026, 830);
            btCancell.Margin = new Padding(4);
            btCancell.Name = "btCancell";
            btCancell.Size = new System.Drawing.Size(132, 42);
            btCancell.TabIndex = 31;
            btCancell.Text = "&Cancel";
            btCancell.UseVisualStyleBackColor = true;
            btCancell.Click += btCancell_Click;
            //
            // imageListMain
            //
            imageListMain.ColorDepth = ColorDepth.Depth32Bit;
            imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            //
            // btDelete
            //
            btDelete.AccessibleDescription = "Delete";
            btDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btDelete.ImageAlign = ContentAlignment.MiddleRight;
            btDelete.Location = new System.Drawing.Point(682, 831);
            btDelete.Margin = new Padding(4);
            btDelete.Name = "btDelete";
            btDelete.Size = new System.Drawing.Size(135, 40);
            btDelete.TabIndex = 34;
            btDelete.Text = "&Delete";
            btDelete.UseVisualStyleBackColor = true;
            btDelete.Click += btDelete_Click;
            //
            // gpPleaseWait
            //
            gpPleaseWait.Controls.Add(lbPleaseWait);
            gpPleaseWait.Location = new System.Drawing.Point(68, 315);
            gpPleaseWait.Margin = new Padding(4);
            gpPleaseWait.Name = "gpPleaseWait";
            gpPleaseWait.Padding = new Padding(4);
            gpPleaseWait.Size = new System.Drawing.Size(525, 62);
            gpPleaseWait.TabIndex = 35;
            gpPleaseWait.TabStop = false;
            gpPleaseWait.Visible = false;
            //
            // lbPleaseWait
            //
            lbPleaseWait.AccessibleDescription = "WaitPleaseDotDot";
            lbPleaseWait.AutoSize = true;
            lbPleaseWait.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lbPleaseWait.ForeColor = System.Drawing.Color.Navy;
            lbPleaseWait.Location = new System.Drawing.Point(42, 24);
            lbPleaseWait.Margin = new Padding(4, 0, 4, 0);
            lbPleaseWait.Name = "lbPleaseWait";
            lbPleaseWait.Size = new System.Drawing.Size(329, 25);
            lbPleaseWait.TabIndex = 0;
            lbPleaseWait.Text = "Please wait...  loading Product image";
            //
            // btExport
            //
            btExport.AccessibleDescription = "DataExport";
            btExport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btExport.ImageAlign = ContentAlignment.MiddleRight;
            btExport.Location = new System.Drawing.Point(146, 831);
            btExport.Margin = new Padding(4);
            btExport.Name = "btExport";
            btExport.Size = new System.Drawing.Size(166, 40);
            btExport.TabIndex = 36;
            btExport.Text = "&Export";
            btExport.UseVisualStyleBackColor = true;
            btExport.Click += btExport_Click;
            //
            // btImport
            //
            btImport.AccessibleDescription = "DataImport";
            btImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btImport.ImageAlign = ContentAlignment.MiddleRight;
            btImport.Location = new System.Drawing.Point(324, 831);
            btImport.Margin = new Padding(4);
            btImport.Name = "btImport";
            btImport.Size = new System.Drawing.Size(166, 40);
            btImport.TabIndex = 37;
            btImport.Text = "&Import";
            btImport.UseVisualStyleBackColor = true;
            btImport.Click += btImport_Click;
            //
            // openFileDialog
            //
            openFileDialog.FileName = "openFileDialog";
            //
            // propertySettings
            //
            propertySettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertySettings.ImageList = null;
            propertySettings.Location = new System.Drawing.Point(18, 240);
            propertySettings.Margin = new Padding(6);
            propertySettings.Name = "propertySettings";
            propertySettings.Size = new System.Drawing.Size(1148, 581);
            propertySettings.TabIndex = 30;
            //
            // Edit
            //
            AccessibleDescription = "DataModelFieldCustom";
            AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(1176, 875);
            Controls.Add(btImport);
            Controls.Add(btExport);
            Controls.Add(btDelete);
            Controls.Add(btSave);
            Controls.Add(btHelp);
            Controls.Add(btCancell);
            Controls.Add(gpPleaseWait);
            Controls.Add(propertySettings);
            Controls.Add(gpDetails);
            Controls.Add(gpVersion);
            Margin = new Padding(4);
            Name = "Edit";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Custom Field";
            Load += Edit_Load;
            Shown += Edit_Shown;
            gpVersion.ResumeLayout(false);
            gpVersion.PerformLayout();
            gpDetails.ResumeLayout(false);
            gpDetails.PerformLayout();
            gpPleaseWait.ResumeLayout(false);
            gpPleaseWait.PerformLayout();
            ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
        /// <summary>
        /// Version controls. They are disabled together with the details group when the item is
        /// locked to another owner.
        /// </summary>
        private GroupBox gpVersion;
        private Button btHistory;
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.TextBox txVersionRev;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txVersionMinor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txVersionMajor;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox gpDetails;
        private System.Windows.Forms.TextBox txAuthor;
        private System.Windows.Forms.CheckBox ckOwnerLock;
        private System.Windows.Forms.Label lbAuthor;
        public UserControls.PropertyGrid propertySettings;
        private Button btSave;
        private Button btHelp;
        private Button btCancell;
        private ImageList imageListMain;
        private CheckBox ckEnable;
        private Button btDelete;
        /// <summary>
        /// Panel shown only while ProductImageGet waits for the server.
        /// </summary>
        private GroupBox gpPleaseWait;
        private Label lbPleaseWait;
        private Button btExport;
        private Button btImport;
        /// <summary>
        /// This dialog is shared by both import paths, and each path sets its own title, file name
        /// and filter before showing it.
        /// </summary>
        public OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog1;
    }
}
