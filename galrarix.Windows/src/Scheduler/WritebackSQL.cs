/*
 * A Windows Forms dialog edits the write-back settings kept in one scheduler task action's
 * parameter list. These settings are the SQL statement, an optional batch separator, the chosen
 * connection with its properties, and a column mapping. Load sets up images, translation and the
 * title, then Display fills the controls from the saved parameters and builds the connection list
 * from the gateway's products followed by the standard templates. Each edit handler writes
 * straight back into that same parameter list, so Display sets _displayMode to keep the combo's
 * selection handler from blanking the saved connection while it reselects it. The property grid is
 * filled by the combo handler and copied back into "_SqlProp_" parameters when focus leaves it.
 * Helper forms supply statement text, a saved mapping or a clipboard reference.
 */
using galrarix.Types;
using galrarix.Windows.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace galrarix.Windows.Scheduler
{
    /// <summary>
    /// Dialog that edits the write-back SQL settings of one task action. Every change is stored
    /// directly in the action's parameters as the user makes it.
    /// </summary>
    public class WritebackSQL : System.Windows.Forms.Form
    {
        /// <summary>
        /// Supplies the product and table codes used in the title and by the reference mapping. The
        /// title code checks it for null before use.
        /// </summary>
        public galrarix.Query.Command.Item _queryItem = null;
        /// <summary>
        /// When null, the two text helpers show keys instead of translations. The combo handler
        /// also reads this object's inner _localization field when it shows the property grid.
        /// </summary>
        private Localization _localization = null;
        /// <summary>
        /// Holds every value this dialog edits. Handlers write into its parameters at once, so the
        /// caller's item already holds the changes when the dialog closes.
        /// </summary>
        private galrarix.Types.Scheduler.TaskActionItem _taskActionItem = null;
        /// <summary>
        /// Source of the product list, the SQL allow-list, the write-back column list and the
        /// current user's details.
        /// </summary>
        private galrarix.Gateway.Main _gateway = null;
        /// <summary>
        /// Passed with every gateway call and to the authentication form.
        /// </summary>
        private Guid _userSessionID;
        /// <summary>
        /// Raw task parameter text, one "name=value" per line. It is parsed only to build the
        /// placeholder lookup list.
        /// </summary>
        private string _taskParameters = "";
        /// <summary>
        /// True only while Display runs; read by cbActionSQLType_SelectedIndexChanged.
        /// </summary>
        private bool _displayMode = false;
        /// <summary>
        /// A prefix removed from picked SQL file paths. An empty value turns that shortening off.
        /// </summary>
        private string _folderDefault = "";
        /// <summary>
        /// Passed with the session to the product calls and to the authentication form.
        /// </summary>
        private string _serviceCode = "";
        /// <summary>
        /// Held as object because the property grid takes it by ref.
        /// </summary>
        object _connProp = null;
        /// <summary>
        /// Handed to the authentication form together with the session and user details.
        /// </summary>
        public string _uniqueCode = "";

        /// <summary>
        /// Owns the image list and tooltip created with it, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btReference;
        /// <summary>
        /// One dialog instance is reused for every pick, so its title and filter are set again each
        /// time before it is shown.
        /// </summary>
        public System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.Button btActionSQLPopoutEdit;
        private System.Windows.Forms.Button btActionSQLLookupFile;
        /// <summary>
        /// Its text is stored as typed. An empty stored value is how Display recognises batching as
        /// off.
        /// </summary>
        private System.Windows.Forms.TextBox txActionSQLBatchSep;
        private System.Windows.Forms.CheckBox ckActionSQLBatchEnabled;
        private System.Windows.Forms.Label label77;
        /// <summary>
        /// Items are plain text: product entries read "[CODE] - description" and standard entries
        /// read "code - description". The selection handler recognises the connection only from
        /// this text.
        /// </summary>
        private System.Windows.Forms.ComboBox cbActionSQLType;
        private System.Windows.Forms.Button btActionSQLLookup;
        /// <summary>
        /// Multiline and accepts tabs. Every change is saved through txActionSQL_TextChanged.
        /// </summary>
        private System.Windows.Forms.TextBox txActionSQL;
        private System.Windows.Forms.Label label76;
        /// <summary>
        /// Enabled only while a standard template is selected. Its edits are saved when it loses
        /// focus.
        /// </summary>
        private galrarix.Windows.UserControls.PropertyGrid prActionConnection;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btActionSQLAuthentication;

        /// <summary>
        /// Designer constructor. The task action item stays null, and the errors that causes while
        /// loading are swallowed by the load handler's catch.
        /// </summary>
        public WritebackSQL()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only stores its arguments; nothing is read until Load. The task item and gateway passed
        /// here are the ones every handler later writes to and calls.
        /// </summary>
        public WritebackSQL(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, string uniqueCode, galrarix.Types.Scheduler.TaskActionItem taskActionItem, galrarix.Query.Command.Item queryItem, string taskParameters, string folderDefault, Localization localization)
        {
            // Builds the controls before the fields are set. Each designer handler is attached
            // after its control's starting values, so none of them fires during construction.
            InitializeComponent();
            _localization = localization;
            _taskActionItem = taskActionItem;
            _queryItem = queryItem;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode;
            _gateway = gateway;
            _taskParameters = taskParameters;
            _folderDefault = folderDefault;
            _uniqueCode = uniqueCode;
        }
        /// <summary>
        /// With no localization, LanguageTextDefaultGet("Title", "") returns "Title" and
        /// LanguageTextDefaultGet("Title", "My Title") returns "My Title". With localization, both
        /// calls return GetText("Title").
        /// </summary>
        private string LanguageTextDefaultGet(string text, string defaultValue)
        {
            // With no localization, the default is used, or the key itself when the default is
            // empty. With localization, the default is ignored.
            if (_localization == null)
            {
                if (defaultValue.Length == 0)
                {
                    return (text);
                }
                return (defaultValue);
            }
            return (_localization.GetText(text));
        }
        /// <summary>
        /// For example, with no localization LanguageTextGet("ProductCode") returns "!ProductCode".
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                // Without localization, the key is shown with a leading "!" so untranslated text
                // is visible.
                return ("!" + text);
            }
            return (_localization.GetText(text));
        }
        /// <summary>
        /// Runs when the form first loads, and prepares images, translation and the title before
        /// Display fills the controls. The outer catch hides any failure in these steps without a
        /// message.
        /// </summary>
        private void WritebackSQL_Load(object sender, EventArgs e)
        {
            try
            {
                // The shared images must be loaded before the image keys below can resolve to
                // pictures.
                Library.ImageList.Load(imageListMain);
                btReference.ImageList = imageListMain;
                btReference.ImageKey = "Column";
                btReference.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

                btActionSQLLookupFile.ImageList = imageListMain;
                btActionSQLLookupFile.ImageKey = "FolderOpen";
                // Clearing the designer's "..." text leaves only the folder image on the button.
                btActionSQLLookupFile.Text = "";

                if (_localization != null)
                {
                    // The title is extended after this call, so the product and table text is
                    // appended to whatever title the translation sets.
                    _localization.TranslateWinForm(this, null);
                }
                // A missing icon is not fatal; the form keeps its default icon.
                try
                {
                    this.Icon = galrarix.Library.Icons.GetIcon("SQL");
                }
                catch
                {
                }

                // The table code is added to the title only when a product code is also present.
                if ((_queryItem != null) && (_queryItem.productCode.Length) > 0)
                {
                    // For example, a title of "Writeback" with product "SALES" and no localization
                    // becomes "Writeback !ProductCode: SALES".
                    this.Text = this.Text + " " + LanguageTextGet("ProductCode") + ": " + _queryItem.productCode;
                    if (_queryItem.tableCode.Length > 0)
                    {
                        this.Text = this.Text + " " + LanguageTextGet("TableCode") + ": " + _queryItem.tableCode;
                    }
                }

                // Called last, once the images and title are in place. From here on every control
                // shows the saved parameters.
                Display();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds every control from the task action's parameters. The combo is cleared first, so
        /// calling Display again refreshes it without duplicate entries. The selection passes run
        /// in order: products, then standard templates, then two further passes that run only while
        /// nothing has been selected.
        /// </summary>
        public void Display()
        {
            try
            {
                // Selecting a combo entry below raises SelectedIndexChanged. While this flag is
                // set, that handler does not clear the saved connection code, description and
                // template before it recognises the entry.
                _displayMode = true;

                // Assigning the text raises txActionSQL_TextChanged, which writes the statement
                // back with tabs turned into spaces. A saved statement containing tabs is
                // therefore rewritten just by opening the dialog.
                txActionSQL.Text = _taskActionItem.parameters.FindValue("_WritebackSqlStatement", "");

                // The property grid stays disabled unless a standard connection is selected.
                // Product connections have no editable properties.
                this.prActionConnection.Enabled = false;
                if (_taskActionItem.parameters.FindValue("_WritebackSqlBatchSep", "").Length > 0)
                {
                    // The separator text is set before Checked, so the CheckedChanged handler that
                    // fires next stores the saved separator and not the designer's "GO".
                    txActionSQLBatchSep.Text = _taskActionItem.parameters.FindValue("_WritebackSqlBatchSep", "");
                    ckActionSQLBatchEnabled.Checked = true;
                    txActionSQLBatchSep.Enabled = true;
                }
                else
                {
                    // The separator box keeps its designer text in this branch. For example, with
                    // nothing saved it shows a disabled "GO", and checking the box later stores
                    // "GO".
                    ckActionSQLBatchEnabled.Checked = false;
                    txActionSQLBatchSep.Enabled = false;
                }


                cbActionSQLType.Items.Clear();

                // The combo handler builds its own fresh list the same way. Both lists must give
                // the same codes and descriptions, because the handler recognises entries only by
                // their text.
                galrarix.Connection.Template.List list = new galrarix.Connection.Template.List();
                list.CreateStandardDefaults();
                // All three saved values are read once, before any selection below can make the
                // handler overwrite them.
                string selectedConnCode = _taskActionItem.parameters.FindValue("_WritebackSqlConnCode", "");
                string selectedConnDescription = _taskActionItem.parameters.FindValue("_WritebackSqlConnDescription", "");
                string selectedConnTemplate = _taskActionItem.parameters.FindValue("_WritebackSqlConnTemplate", "");

                // Set by whichever pass selects an entry. Each later pass runs only while it is
                // still false.
                bool foundCurrentSetting = false;
                // If the product list cannot be fetched, the error is ignored and only the
                // standard connections are offered.
                try
                {
                    // The allow-list is a comma-separated list of product codes; it is matched
                    // below.
                    string userAllowProductDrillSql = _gateway.server.scheduler.UserAllowSqlAccessToProductList(this._userSessionID, this._serviceCode);
                    galrarix.Types.Product.List productList = null;
                    // On a false return, the product pass is skipped and the combo begins with the
                    // standard templates.
                    if (this._gateway.schema.product.GetList(this._userSessionID, this._serviceCode, out productList, true) == true)
                    {
                        foreach (galrarix.Types.Product.Item item in productList.items)
                        {
                            // An empty allow-list means every product is offered. Otherwise both
                            // the list and the code are wrapped in commas, so only whole entries
                            // match: "ab" is not found in ",abc,x,", but "abc" is.
                            if ((userAllowProductDrillSql.Length == 0) || (("," + userAllowProductDrillSql.ToLower() + ",").Contains("," + item.code.ToLower() + ",")))
                            {
                                // For example, code "SALES" with description "Sales data" is shown
                                // as "[SALES] - Sales data".
                                cbActionSQLType.Items.Add("[" + item.code + "] - " + item.description);

                                // Product entries are saved as the whole "[CODE] - description"
                                // text, so a prefix match on "[CODE]" still finds the entry after
                                // its description has changed.
                                if (selectedConnCode.StartsWith("[" + item.code + "]", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Items.Count - 1 is the entry just added. Selecting it raises
                                    // the combo handler, which saves the current combo text as the
                                    // connection code, so a changed description is picked up.
                                    cbActionSQLType.SelectedIndex = cbActionSQLType.Items.Count - 1;
                                    // Product connections carry no editable properties, so the
                                    // grid stays off for them.
                                    this.prActionConnection.Enabled = false;
                                    foundCurrentSetting = true;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                // Standard templates are appended after all product entries, so their combo
                // indexes are offset by the number of products added.
                foreach (galrarix.Connection.Template.Item item in list.items)
                {
                    // Standard templates that use Trusted_Connection are never offered here. The
                    // test ignores case.
                    if (!item.connectionStringTemplate.ToLower().Contains("Trusted_Connection=".ToLower()))
                    {
                        cbActionSQLType.Items.Add(item.code + " - " + item.description);

                        // A standard entry is reselected only when both the saved code and the
                        // saved template text match. A product entry matched earlier is overridden
                        // here if both also match.
                        if ((selectedConnCode.Equals(item.code, StringComparison.OrdinalIgnoreCase)) && (selectedConnTemplate.Equals(item.connectionStringTemplate, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Selecting the entry raises the combo handler, which matches the same
                            // text, enables the grid and loads the saved "_SqlProp_" values into
                            // it.
                            cbActionSQLType.SelectedIndex = cbActionSQLType.Items.Count - 1;
                            this.prActionConnection.Enabled = true;
                            foundCurrentSetting = true;
                        }
                    }
                }

                // Runs only when neither the product pass nor the standard pass selected an entry.
                if (foundCurrentSetting == false)
                {
                    int foundIndex = 0;
                    foreach (galrarix.Connection.Template.Item item in list.items)
                    {
                        if ((selectedConnCode.Equals(selectedConnCode, StringComparison.OrdinalIgnoreCase)) && (selectedConnDescription.Equals(item.description.xntext, StringComparison.OrdinalIgnoreCase)))
                        {
                            // SelectedIndex throws when the index lies outside the combo's items.
                            // The catch then only ends the loop.
                            try
                            {
                                cbActionSQLType.SelectedIndex = foundIndex;
                                this.prActionConnection.Enabled = true;
                                foundCurrentSetting = true;
                                break;
                            }
                            catch
                            {
                                break;
                            }
                        }
                        foundIndex = foundIndex + 1;
                    }
                }

                if (foundCurrentSetting == false)
                {
                    int foundIndex = 0;
                    foreach (galrarix.Connection.Template.Item item in list.items)
                    {
                        if ((selectedConnCode.Equals(selectedConnCode, StringComparison.OrdinalIgnoreCase)))
                        {
                            try
                            {
                                cbActionSQLType.SelectedIndex = foundIndex;
                                this.prActionConnection.Enabled = true;
                                foundCurrentSetting = true;
                                break;
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The message names this class and method. Execution then continues to the
                // _displayMode reset below.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
            // Reset outside the try so that an error while loading cannot leave later user
            // selections unable to clear the saved connection.
            _displayMode = false;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Every edit is already written into the task action item as it happens, so closing
            // always reports OK. There is no cancel that undoes changes.
            this.DialogResult = DialogResult.OK;
            // Closing after setting DialogResult returns OK to a caller that used ShowDialog.
            this.Close();
        }
        /// <summary>
        /// Opens the column mapping editor for the query's table, with the saved mapping first
        /// aligned to the table's current columns. The edited mapping is saved back only when that
        /// editor returns OK.
        /// </summary>
        private void btReference_Click(object sender, EventArgs e)
        {
            try
            {
                // Mapping needs both a product and a table. Without either, the button does
                // nothing and gives no message.
                if ((_queryItem.productCode.Length == 0) || (_queryItem.tableCode.Length == 0))
                {
                    return;
                }

                galrarix.Types.Writeback.DisplayList writebackList = null;
                // A false return ends the handler without a message and leaves the saved mapping
                // untouched.
                if (_gateway.writeback.GetDisplayList(_userSessionID, _queryItem, out writebackList) == false)
                {
                    return;
                }
                galrarix.Types.Scheduler.TaskWritebackMapList taskMapList = new galrarix.Types.Scheduler.TaskWritebackMapList();
                try
                {
                    // An unreadable or missing saved mapping falls back to an empty list instead
                    // of failing the dialog.
                    taskMapList = taskMapList.SerializeStringRead(_taskActionItem.parameters.FindValue("_WritebackMapping", ""));
                }
                catch
                {
                    taskMapList = new galrarix.Types.Scheduler.TaskWritebackMapList();
                }
                // Aligns the saved mapping with the columns currently reported for this table
                // before it is shown.
                taskMapList.Sync(writebackList);

                // When this form returns anything other than OK, the edits it made to taskMapList
                // go out of scope with the local list and nothing is saved.
                WritebackMapping frmMapping = new WritebackMapping(_gateway, _userSessionID, _taskActionItem, _queryItem, writebackList, _queryItem.tableCode, taskMapList);
                if (frmMapping.ShowDialog() == DialogResult.OK)
                {
                    // Serialised from the same list instance handed to the mapping form, and only
                    // saved when that form returns OK.
                    string serialized = taskMapList.SerializeStringWrite();
                    _taskActionItem.parameters.ValueSet("_WritebackMapping", serialized);
                }
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }
        /// <summary>
        /// Edits the statement in a larger editor with its reference button turned on. On OK, the
        /// edited text replaces the whole text box contents.
        /// </summary>
        private void btActionSQLPopoutEdit_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Windows.Studio.EditSql editForm = new galrarix.Windows.Studio.EditSql(_localization);
                editForm._showReferenceButton = true;

                // Line breaks are groomed before the text is handed over, with the same
                // GroomCrLfForTextBox applied on the way back.
                galrarix.Windows.Property.Grid.TypeEditorSqlParms sqlParms = new galrarix.Windows.Property.Grid.TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(txActionSQL.Text));
                // Display returns true only when the user accepts. The title joins the translated
                // "EditPopOut" text with this action's code.
                if (editForm.Display(LanguageTextGet("EditPopOut") + ": " + _taskActionItem.code, Windows.UserControls.EditSql.Category.Sql, sqlParms))
                {
                    // A result of only whitespace clears the statement completely rather than
                    // keeping blank lines.
                    if (sqlParms.sqlCommand.Trim().Length == 0)
                    {
                        txActionSQL.Text = "";
                    }
                    else
                    {
                        // Assigning the text raises txActionSQL_TextChanged, which saves the
                        // statement. Its own tab replacement then finds no tabs left.
                        txActionSQL.Text = galrarix.Library.Strings.GroomCrLfForTextBox(sqlParms.sqlCommand).Replace("\t", "       ");
                    }
                }
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }
        /// <summary>
        /// Saves the selected connection into the task parameters and shows its properties in the
        /// grid. A product entry stores only its text. A standard entry stores its code,
        /// description and template, then copies the saved "_SqlProp_" values into that template's
        /// properties before the grid shows them.
        /// </summary>
        private void cbActionSQLType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // This defaults to a SQL Server template, so the grid always receives a property
                // list, even for a product entry or an unmatched text.
                galrarix.Connection.Template.Item selectedItem = new galrarix.Connection.Template.Item(galrarix.Connection.Platform.MsSQL, false);
                // A new list on each call gives the grid fresh property objects, whose values come
                // only from the parameters copied in below.
                galrarix.Connection.Template.List list = new galrarix.Connection.Template.List();
                list.CreateStandardDefaults();
                // The three connection values are cleared only on a user change, so reselecting
                // during Display never blanks them first. Each branch below then writes them
                // again.
                if (_displayMode == false)
                {
                    _taskActionItem.parameters.ValueSet("_WritebackSqlConnCode", "");
                    _taskActionItem.parameters.ValueSet("_WritebackSqlConnDescription", "");
                    _taskActionItem.parameters.ValueSet("_WritebackSqlConnTemplate", "");
                }
                // Stays disabled unless a standard template is matched below.
                this.prActionConnection.Enabled = false;

                bool foundType = false;
                // A leading "[" marks a product entry. The trimmed combo text is stored as the
                // code, with no description or template, and the grid stays disabled.
                if (cbActionSQLType.Text.StartsWith("["))
                {
                    // For example, "[SALES] - Sales data" is saved whole as the code, and Display
                    // later finds it again with StartsWith("[SALES]").
                    _taskActionItem.parameters.ValueSet("_WritebackSqlConnCode", cbActionSQLType.Text.Trim());
                    _taskActionItem.parameters.ValueSet("_WritebackSqlConnDescription", "");
                    _taskActionItem.parameters.ValueSet("_WritebackSqlConnTemplate", "");
                    this.prActionConnection.Enabled = false;
                    foundType = true;
                }
                else
                {
                    // This loop has no break, so every template whose text matches writes the
                    // parameters, and selectedItem ends as the last match.
                    foreach (galrarix.Connection.Template.Item item in list.items)
                    {
                        // The exact text match uses the same "code - description" form the combo
                        // items were built with in Display.
                        if (cbActionSQLType.Text.ToString().Equals(item.code + " - " + item.description, StringComparison.OrdinalIgnoreCase))
                        {
                            foundType = true;
                            _taskActionItem.parameters.ValueSet("_WritebackSqlConnCode", item.code);
                            _taskActionItem.parameters.ValueSet("_WritebackSqlConnDescription", item.description.xntext);
                            _taskActionItem.parameters.ValueSet("_WritebackSqlConnTemplate", item.connectionStringTemplate);
                            this.prActionConnection.Enabled = true;
                            selectedItem = item;

                            // This reloads saved values into the fresh template properties. A
                            // parameter's "other" field holds the property code (written in
                            // prActionConnection_Leave), and the text is converted to the
                            // property's data type. Only the first property with a matching code
                            // gets the value.
                            foreach (galrarix.Types.Scheduler.TaskParametersItem paramItem in _taskActionItem.parameters.items)
                            {
                                foreach (galrarix.Schema.Property.Item propItem in item.property.items)
                                {
                                    if (paramItem.other.Equals(propItem.code, StringComparison.OrdinalIgnoreCase) == true)
                                    {
                                        if (propItem.dataType == galrarix.Schema.Property.DataType.Boolean)
                                        {
                                            propItem.value = galrarix.Library.Data.IsYes(paramItem.value);
                                        }
                                        else if (propItem.dataType == galrarix.Schema.Property.DataType.Integer)
                                        {
                                            propItem.value = galrarix.Library.Data.ValInt(paramItem.value);
                                        }
                                        else if (propItem.dataType == galrarix.Schema.Property.DataType.Decimal)
                                        {
                                            propItem.value = galrarix.Library.Data.ValDecimal(paramItem.value);
                                        }
                                        else if (propItem.dataType == galrarix.Schema.Property.DataType.Date)
                                        {
                                            propItem.value = galrarix.Library.Data.ValDate(paramItem.value);
                                        }
                                        else if (propItem.dataType == galrarix.Schema.Property.DataType.DateTime)
                                        {
                                            propItem.value = galrarix.Library.Data.ValDateTime(paramItem.value);
                                        }
                                        else
                                        {
                                            propItem.value = galrarix.Library.Strings.FormatObject(paramItem.value);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (foundType == false)
                {
                    foreach (galrarix.Connection.Template.Item item in list.items)
                    {
                        // Second pass: when the description part no longer matches exactly, the
                        // "code - " prefix alone is enough, and the first matching template wins.
                        if (cbActionSQLType.Text.ToString().StartsWith(item.code + " - ", StringComparison.OrdinalIgnoreCase))
                        {
                            foundType = true;
                            _taskActionItem.parameters.ValueSet("_WritebackSqlConnCode", item.code);
                            _taskActionItem.parameters.ValueSet("_WritebackSqlConnDescription", item.description.xntext);
                            _taskActionItem.parameters.ValueSet("_WritebackSqlConnTemplate", item.connectionStringTemplate);
                            this.prActionConnection.Enabled = true;
                            selectedItem = item;

                            foreach (galrarix.Types.Scheduler.TaskParametersItem paramItem in _taskActionItem.parameters.items)
                            {
                                foreach (galrarix.Schema.Property.Item propItem in item.property.items)
                                {
                                    if (paramItem.other.Equals(propItem.code, StringComparison.OrdinalIgnoreCase) == true)
                                    {
                                        if (propItem.dataType == galrarix.Schema.Property.DataType.Boolean)
                                        {
                                            propItem.value = galrarix.Library.Data.IsYes(paramItem.value);
                                        }
                                        else if (propItem.dataType == galrarix.Schema.Property.DataType.Integer)
                                        {
                                            propItem.value = galrarix.Library.Data.ValInt(paramItem.value);
                                        }
                                        else if (propItem.dataType == galrarix.Schema.Property.DataType.Decimal)
                                        {
                                            propItem.value = galrarix.Library.Data.ValDecimal(paramItem.value);
                                        }
                                        else if (propItem.dataType == galrarix.Schema.Property.DataType.Date)
                                        {
                                            propItem.value = galrarix.Library.Data.ValDate(paramItem.value);
                                        }
                                        else if (propItem.dataType == galrarix.Schema.Property.DataType.DateTime)
                                        {
                                            propItem.value = galrarix.Library.Data.ValDateTime(paramItem.value);
                                        }
                                        else
                                        {
                                            propItem.value = galrarix.Library.Strings.FormatObject(paramItem.value);
                                        }
                                        break;
                                    }
                                }
                            }
                            // Stops at the first prefix match, unlike the exact-text loop above.
                            break;
                        }
                    }
                }

                // A new empty node is passed to Show on every call.
                TreeNode localTreeNode = new TreeNode();
                // For a product entry or unmatched text, this is the property list of the default
                // template created at the start of this handler. The grid then shows those
                // properties while disabled.
                this._connProp = selectedItem.property;
                // _connProp is passed by ref and kept as the object that prActionConnection_Leave
                // later reads back.
                this.prActionConnection.Show(galrarix.Windows.UserControls.PropertyGrid.Category.PropertyList, ref _connProp, localTreeNode, _localization._localization);
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }
        /// <summary>
        /// Enables the separator box to follow the check box, then stores either the box's text or
        /// an empty separator.
        /// </summary>
        private void ckActionSQLBatchEnabled_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                txActionSQLBatchSep.Enabled = ckActionSQLBatchEnabled.Checked;
                if (ckActionSQLBatchEnabled.Checked == true)
                {
                    // Stores whatever the box holds at that moment. For example, if no separator
                    // was ever saved, this stores the designer default "GO".
                    _taskActionItem.parameters.ValueSet("_WritebackSqlBatchSep", txActionSQLBatchSep.Text);
                }
                else
                {
                    // An empty separator is how Display recognises batching as off, so unchecking
                    // stores "" rather than the box's text.
                    _taskActionItem.parameters.ValueSet("_WritebackSqlBatchSep", "");
                }
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }
        /// <summary>
        /// Saves on every change. Clearing the box while batching is checked stores "", which
        /// Display reads as batching off the next time it runs.
        /// </summary>
        private void txActionSQLBatchSep_TextChanged(object sender, EventArgs e)
        {
            try
            {
                _taskActionItem.parameters.ValueSet("_WritebackSqlBatchSep", txActionSQLBatchSep.Text);
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }
        /// <summary>
        /// Runs for changes made by code as well as typing, including those from Display, the
        /// pop-out editor, the lookup and the file insert. Each of these paths therefore ends in
        /// this save.
        /// </summary>
        private void txActionSQL_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Tabs are stored as seven spaces. For example, "\tSELECT 1" is saved as seven
                // spaces followed by "SELECT 1". The pop-out editor applies the same replacement,
                // so both paths store the same text.
                string text = this.txActionSQL.Text.Replace("\t", "       ");
                this._taskActionItem.parameters.ValueSet("_WritebackSqlStatement", text);
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }
        /// <summary>
        /// Works on a copy of the text. The text box changes only when the lookup returns true.
        /// </summary>
        private void btActionSQLLookup_Click(object sender, EventArgs e)
        {
            string refresh = txActionSQL.Text;
            if (ReferenceValueLookup(ref refresh) == true)
            {
                txActionSQL.Text = refresh;
            }
        }

        /// <summary>
        /// Offers task placeholders in the expression lookup, which opens with value as its
        /// starting text. Parameter names from _taskParameters come first, followed by a fixed set
        /// of task, folder and file placeholders.
        /// </summary>
        private bool ReferenceValueLookup(ref string value)
        {
            try
            {
                string screenTitle = LanguageTextGet("LookupParameters");

                galrarix.Schema.GeneralList.List customList = new galrarix.Schema.GeneralList.List();
                if (galrarix.Library.Strings.GroomWhiteSpace(_taskParameters.Trim()) != "")
                {
                    // Task parameters are one "name=value" per line. Blank lines and _Expression(
                    // lines are skipped, and p > 0 requires a non-empty name. For example,
                    // "Region=North" offers "{_Task.Param.Region}".
                    string[] parmLines = galrarix.Library.Strings.GroomCrLfForTextBox(_taskParameters).Replace("\r\n", "\n").Split(new char[] { '\n' });
                    foreach (string parm in parmLines)
                    {
                        if (parm.Trim().Length == 0)
                        {
                            continue;
                        }
                        if (parm.Trim().StartsWith("_Expression(") == true)
                        {
                            continue;
                        }
                        // IndexOf finds the first "=", so in "A=B=C" the name part ends before the
                        // first "=".
                        int p = parm.IndexOf("=");
                        if (p > 0)
                        {
                            string leftSide = galrarix.Library.Strings.MidZ(parm, 0, p);
                            string rightSide = galrarix.Library.Strings.MidZ(parm, p + 1, parm.Length);
                            LookupRefAdd(customList, "{_Task.Param." + leftSide + "}", "Task Parameter {_Task.Param." + leftSide + "}");
                        }
                    }
                }
                // These fixed placeholders are added after any parameter entries, in this order,
                // whatever parameters exist.
                LookupRefAdd(customList, "{_Task.Code}", "Task Code {_Task.Code}");
                LookupRefAdd(customList, "{_Task.Group}", "Task Group {_Task.Group}");
                LookupRefAdd(customList, "{_Task.Code.Unique}", "Task Unique Code {_Task.Code.Unique}");
                LookupRefAdd(customList, "{_Task.ID}", "Task ID {_Task.ID}");
                LookupRefAdd(customList, "{_Task.Comments}", "Task Comments {_Task.Comments}");
                LookupRefAdd(customList, "{_Task.Author}", "Task Author {_Task.Author}");
                LookupRefAdd(customList, "{_Task.ManualExecute}", "Task was manually executed True/False {_Task.ManualExecute}");
                LookupRefAdd(customList, "{_Task.Action.Code}", "Task Current Action Code {_Task.Action.Code}");
                LookupRefAdd(customList, "{_Task.Action.ID}", "Task Current Action GUID {_Task.Action.ID}");
                LookupRefAdd(customList, "{_Task.Action.Description}", "Task Current Action Description {_Task.Action.Description}");
                LookupRefAdd(customList, "{_Task.Action.Target.Code}", "Task Current Action Target Code {_Task.Action.Target.Code}");
                LookupRefAdd(customList, "{_Task.Action.Task.On.Error.Message}", "Task Previous Action Error Message {_Task.Action.Task.On.Error.Message}");
                LookupRefAdd(customList, "{_Task.On.Error.Message}", "Task On Error, used to get the error message of the failed Task inside the On Error task {_Task.On.Error.Message}");
                LookupRefAdd(customList, "{_Task.On.Error.Task.Code.Unique}", "Task On Error, used to get the failed task's unique code inside the On Error task  {_Task.On.Error.Task.Code.Unique}");
                LookupRefAdd(customList, "{_Task.Folder}", "Task Default Folder {_Task.Folder}");
                LookupRefAdd(customList, "{_Folder.Server}", "Server Side folder that tasks have access to. Returns temp folder if not set {_Folder.Server}");
                LookupRefAdd(customList, "{_Folder.Temp}", "Temporary Folder used for work files {_Folder.Temp}");
                LookupRefAdd(customList, "{_File.Temp}", "Temporary file name used for work files (Delete when finished) {_File.Temp}");

                // The lookup opens with the current statement, and on OK its result replaces the
                // whole text, not just a selection.
                Lookup.ExpressionFunctions preWorkstepLookup = new Lookup.ExpressionFunctions(screenTitle, value, (galrarix.Query.Command.Item)null, (galrarix.Query.Command.OutputItem)null, _localization);
                preWorkstepLookup._customList = customList;
                preWorkstepLookup._expressionWrapperSuppress = true;

                if (preWorkstepLookup.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return (false);
                }
                // Only reached on OK. On cancel or error, value is left as the caller passed it.
                value = preWorkstepLookup._result;
                return (true);
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                // An error is reported and then treated like a cancel, so the caller leaves the
                // text box unchanged.
                return (false);
            }
        }
        /// <summary>
        /// The value is what gets inserted into the statement; the display text is what the lookup
        /// list shows.
        /// </summary>
        public void LookupRefAdd(galrarix.Schema.GeneralList.List customList, string returnVal, string display)
        {
            customList.Add(new galrarix.Schema.GeneralList.Item(returnVal, display, null));
        }
        private void btActionSQLLookupFile_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("SQLstatement");
                // The SQL filter is listed first, so it is the one shown when the dialog opens.
                openFileDialog.Filter = "SQL (*.sql)|*.sql|Text txt (*.txt)|*.txt|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // A path under the default folder is shortened by
                // FilterPathAdjustForFolderDefault, and an empty result ends the handler.
                string path = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
                if (path.Length == 0)
                {
                    return;
                }

                txActionSQL.SelectedText = "<file=" + path + ">";
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }
        /// <summary>
        /// Returns "" for a null or blank path, which callers treat as "insert nothing". Otherwise
        /// it returns the path trimmed, and shortened when it lies under the default folder.
        /// </summary>
        private string FilterPathAdjustForFolderDefault(string path)
        {
            // The null check comes first so that Trim is never called on null.
            if ((path == null) || path.Trim().Length == 0)
            {
                return ("");
            }
            path = path.Trim();

            // With an empty default folder, the trimmed path is returned unchanged.
            string folder = _folderDefault;
            if (folder.Length > 0)
            {
                // A trailing backslash is appended so that a folder "C:\Data" does not also claim
                // paths in "C:\Data2".
                if (folder.EndsWith("\\") == false)
                {
                    folder += "\\";
                }
                // The prefix test ignores case, as Windows paths do.
                if (path.ToLower().StartsWith(folder.ToLower()))
                {
                    // The start offset is one less than the folder length, and that length
                    // includes the backslash appended above.
                    path = galrarix.Library.Strings.MidZ(path, folder.Length - 1, 1000);
                    path = path.Trim();
                }
            }
            return (path);
        }
        /// <summary>
        /// Copies the grid's property values into "_SqlProp_" parameters. It runs only when focus
        /// leaves the grid, so grid edits reach the task item only once the user moves out of it.
        /// </summary>
        private void prActionConnection_Leave(object sender, EventArgs e)
        {
            try
            {
                // Stays null until the combo handler has shown a property list.
                if (_connProp == null)
                {
                    return;
                }
                // Every "_SqlProp_" parameter is removed before the check below, so a non-list
                // value leaves none behind. Rebuilding from scratch drops properties that no
                // longer exist.
                _taskActionItem.parameters.ClearPrefix("_SqlProp_");
                if ((_connProp as galrarix.Schema.Property.List) == null)
                {
                    return;
                }
                foreach (galrarix.Schema.Property.Item prop in ((galrarix.Schema.Property.List)_connProp).items)
                {
                    // For example, a property with code "Server" is saved under the parameter name
                    // "_SqlProp_Server", with its value formatted as text.
                    galrarix.Types.Scheduler.TaskParametersItem parmItem = new galrarix.Types.Scheduler.TaskParametersItem("_SqlProp_" + prop.code, galrarix.Library.Strings.FormatObject(prop.value));
                    // The encrypt flag is carried over, so secret properties such as passwords
                    // stay marked for encryption in the task parameters.
                    if (prop.encrypt == true)
                    {
                        parmItem.encrypt = true;
                    }
                    // Storing the property code in "other" is what lets
                    // cbActionSQLType_SelectedIndexChanged restore this value later.
                    parmItem.other = prop.code;
                    // Added straight to items instead of through ValueSet. The ClearPrefix call
                    // above is what keeps repeated Leave events from duplicating entries.
                    _taskActionItem.parameters.items.Add(parmItem);
                }
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }
        /// <summary>
        /// Lets the user create a shared authentication reference, limited to Basic or Windows
        /// sign-in, and hands it over through the clipboard.
        /// </summary>
        private void btActionSQLAuthentication_Click(object sender, EventArgs e)
        {
            try
            {
                // The user code and admin flag are fetched from the server on each click and
                // passed to the authentication form.
                string userCode = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                bool isAdmin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);
                // Passed empty, so the form is given no existing token to start from.
                string token = "";
                galrarix.Windows.Security.WebHeaderAuthentication authentication = new galrarix.Windows.Security.WebHeaderAuthentication(_userSessionID, _gateway, _serviceCode, token, userCode, _uniqueCode, isAdmin, _localization);
                // Only Basic and Windows sign-in types may be chosen for a write-back connection.
                authentication._restrictTo = "Basic,Windows";
                if (authentication.ShowDialog() == DialogResult.OK)
                {
                    // The reference is copied to the clipboard with an "AuthRef:" prefix and shown
                    // to the user. It is not written into the task parameters here; the user
                    // pastes it where it is needed.
                    token = "AuthRef:" + authentication._resultToken;
                    galrarix.Library.Misc.ClipBoard(token);
                    System.Windows.Forms.MessageBox.Show(LanguageTextGet("Clipboard") + "\r\n" + token, LanguageTextGet("SecurityAuthenticationSharedNames"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
            }
            catch (Exception exception)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// Disposing the container also disposes the image list and tooltip that were created with
        /// it in InitializeComponent.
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
        /// Builds the layout and attaches each handler after its control's starting values are set,
        /// so values such as the separator's "GO" raise no event. The form scales by DPI from a
        /// 120-dpi design base and opens centred on its parent.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WritebackSQL));
            this.btOK = new System.Windows.Forms.Button();
            this.btReference = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btActionSQLPopoutEdit = new System.Windows.Forms.Button();
            this.btActionSQLLookupFile = new System.Windows.Forms.Button();
            this.txActionSQLBatchSep = new System.Windows.Forms.TextBox();
            this.ckActionSQLBatchEnabled = new System.Windows.Forms.CheckBox();
            this.label77 = new System.Windows.Forms.Label();
            this.cbActionSQLType = new System.Windows.Forms.ComboBox();
            this.btActionSQLLookup = new System.Windows.Forms.Button();
            this.txActionSQL = new System.Windows.Forms.TextBox();
            this.label76 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.prActionConnection = new galrarix.Windows.UserControls.PropertyGrid();
            this.btActionSQLAuthentication = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonClose";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(839, 474);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(117, 32);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "&Close";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btReference
            // 
            this.btReference.AccessibleDescription = "DataReferences";
            this.btReference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btReference.Location = new System.Drawing.Point(15, 474);
            this.btReference.Name = "btReference";
            this.btReference.Size = new System.Drawing.Size(140, 32);
            this.btReference.TabIndex = 5;
            this.btReference.Text = "&Reference";
            this.btReference.UseVisualStyleBackColor = true;
            this.btReference.Click += new System.EventHandler(this.btReference_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btActionSQLPopoutEdit
            // 
            this.btActionSQLPopoutEdit.AccessibleDescription = "EditPopOut";
            this.btActionSQLPopoutEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionSQLPopoutEdit.Location = new System.Drawing.Point(761, 48);
            this.btActionSQLPopoutEdit.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btActionSQLPopoutEdit.Name = "btActionSQLPopoutEdit";
            this.btActionSQLPopoutEdit.Size = new System.Drawing.Size(164, 27);
            this.btActionSQLPopoutEdit.TabIndex = 169;
            this.btActionSQLPopoutEdit.Text = "Pop Out Edit";
            this.btActionSQLPopoutEdit.UseVisualStyleBackColor = true;
            this.btActionSQLPopoutEdit.Click += new System.EventHandler(this.btActionSQLPopoutEdit_Click);
            // 
            // btActionSQLLookupFile
            // 
            this.btActionSQLLookupFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionSQLLookupFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionSQLLookupFile.Location = new System.Drawing.Point(930, 116);
            this.btActionSQLLookupFile.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btActionSQLLookupFile.Name = "btActionSQLLookupFile";
            this.btActionSQLLookupFile.Size = new System.Drawing.Size(36, 25);
            this.btActionSQLLookupFile.TabIndex = 168;
            this.btActionSQLLookupFile.Text = "...";
            this.btActionSQLLookupFile.UseVisualStyleBackColor = true;
            this.btActionSQLLookupFile.Click += new System.EventHandler(this.btActionSQLLookupFile_Click);
            // 
            // txActionSQLBatchSep
            // 
            this.txActionSQLBatchSep.Location = new System.Drawing.Point(602, 26);
            this.txActionSQLBatchSep.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txActionSQLBatchSep.Name = "txActionSQLBatchSep";
            this.txActionSQLBatchSep.Size = new System.Drawing.Size(99, 22);
            this.txActionSQLBatchSep.TabIndex = 167;
            this.txActionSQLBatchSep.Text = "GO";
            this.txActionSQLBatchSep.TextChanged += new System.EventHandler(this.txActionSQLBatchSep_TextChanged);
            // 
            // ckActionSQLBatchEnabled
            // 
            this.ckActionSQLBatchEnabled.AccessibleDescription = "BatchProcess";
            this.ckActionSQLBatchEnabled.AutoSize = true;
            this.ckActionSQLBatchEnabled.Location = new System.Drawing.Point(458, 26);
            this.ckActionSQLBatchEnabled.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckActionSQLBatchEnabled.Name = "ckActionSQLBatchEnabled";
            this.ckActionSQLBatchEnabled.Size = new System.Drawing.Size(66, 21);
            this.ckActionSQLBatchEnabled.TabIndex = 166;
            this.ckActionSQLBatchEnabled.Text = "Batch";
            this.toolTip1.SetToolTip(this.ckActionSQLBatchEnabled, "Separate multiple SQL statement with the specified keyword for example GO\r\nIn this way you can prepare the data leading up to the last SQL statement which needs to return a record set.\r\n\r\n");
            this.ckActionSQLBatchEnabled.UseVisualStyleBackColor = true;
            this.ckActionSQLBatchEnabled.CheckedChanged += new System.EventHandler(this.ckActionSQLBatchEnabled_CheckedChanged);
            // 
            // label77
            // 
            this.label77.AccessibleDescription = "SQLstatement";
            this.label77.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label77.AutoSize = true;
            this.label77.Location = new System.Drawing.Point(454, 59);
            this.label77.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label77.Name = "label77";
            this.label77.Size = new System.Drawing.Size(104, 17);
            this.label77.TabIndex = 164;
            this.label77.Text = "SQL Statement";
            this.toolTip1.SetToolTip(this.label77, resources.GetString("label77.ToolTip"));
            // 
            // cbActionSQLType
            // 
            this.cbActionSQLType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbActionSQLType.FormattingEnabled = true;
            this.cbActionSQLType.Location = new System.Drawing.Point(15, 26);
            this.cbActionSQLType.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cbActionSQLType.Name = "cbActionSQLType";
            this.cbActionSQLType.Size = new System.Drawing.Size(425, 24);
            this.cbActionSQLType.TabIndex = 163;
            this.cbActionSQLType.SelectedIndexChanged += new System.EventHandler(this.cbActionSQLType_SelectedIndexChanged);
            // 
            // btActionSQLLookup
            // 
            this.btActionSQLLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionSQLLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionSQLLookup.Location = new System.Drawing.Point(930, 82);
            this.btActionSQLLookup.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btActionSQLLookup.Name = "btActionSQLLookup";
            this.btActionSQLLookup.Size = new System.Drawing.Size(36, 26);
            this.btActionSQLLookup.TabIndex = 162;
            this.btActionSQLLookup.Text = "...";
            this.btActionSQLLookup.UseVisualStyleBackColor = true;
            this.btActionSQLLookup.Click += new System.EventHandler(this.btActionSQLLookup_Click);
            // 
            // txActionSQL
            // 
            this.txActionSQL.AcceptsReturn = true;
            this.txActionSQL.AcceptsTab = true;
            this.txActionSQL.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionSQL.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txActionSQL.Location = new System.Drawing.Point(458, 82);
            this.txActionSQL.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txActionSQL.Multiline = true;
            this.txActionSQL.Name = "txActionSQL";
            this.txActionSQL.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txActionSQL.Size = new System.Drawing.Size(464, 384);
            this.txActionSQL.TabIndex = 161;
            this.txActionSQL.TextChanged += new System.EventHandler(this.txActionSQL_TextChanged);
            // 
            // label76
            // 
            this.label76.AccessibleDescription = "Connection";
            this.label76.AutoSize = true;
            this.label76.Location = new System.Drawing.Point(12, 6);
            this.label76.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label76.Name = "label76";
            this.label76.Size = new System.Drawing.Size(79, 17);
            this.label76.TabIndex = 160;
            this.label76.Text = "Connection";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 50000;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            // 
            // prActionConnection
            // 
            this.prActionConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.prActionConnection.ImageList = null;
            this.prActionConnection.Location = new System.Drawing.Point(12, 61);
            this.prActionConnection.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.prActionConnection.Name = "prActionConnection";
            this.prActionConnection.Size = new System.Drawing.Size(427, 405);
            this.prActionConnection.TabIndex = 165;
            this.prActionConnection.TabStop = false;
            this.prActionConnection.Leave += new System.EventHandler(this.prActionConnection_Leave);
            // 
            // btActionSQLAuthentication
            // 
            this.btActionSQLAuthentication.AccessibleDescription = "SecurityAuthentication";
            this.btActionSQLAuthentication.Location = new System.Drawing.Point(761, 14);
            this.btActionSQLAuthentication.Name = "btActionSQLAuthentication";
            this.btActionSQLAuthentication.Size = new System.Drawing.Size(164, 27);
            this.btActionSQLAuthentication.TabIndex = 170;
            this.btActionSQLAuthentication.Text = "Authentication";
            this.toolTip1.SetToolTip(this.btActionSQLAuthentication, resources.GetString("btActionSQLAuthentication.ToolTip"));
            this.btActionSQLAuthentication.UseVisualStyleBackColor = true;
            this.btActionSQLAuthentication.Click += new System.EventHandler(this.btActionSQLAuthentication_Click);
            // 
            // WritebackSQL
            // 
            this.AccessibleDescription = "Writeback";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(976, 512);
            this.Controls.Add(this.btActionSQLAuthentication);
            this.Controls.Add(this.btActionSQLPopoutEdit);
            this.Controls.Add(this.btActionSQLLookupFile);
            this.Controls.Add(this.txActionSQLBatchSep);
            this.Controls.Add(this.ckActionSQLBatchEnabled);
            this.Controls.Add(this.label77);
            this.Controls.Add(this.cbActionSQLType);
            this.Controls.Add(this.btActionSQLLookup);
            this.Controls.Add(this.txActionSQL);
            this.Controls.Add(this.label76);
            this.Controls.Add(this.prActionConnection);
            this.Controls.Add(this.btReference);
            this.Controls.Add(this.btOK);
            this.Name = "WritebackSQL";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Writeback";
            this.Load += new System.EventHandler(this.WritebackSQL_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
