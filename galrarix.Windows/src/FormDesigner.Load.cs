/*
 * Sets up the form designer window and the helpers its editors use. The constructor takes the form
 * definition, list and security group copy it is given, and records the original ids. Load sets
 * tab and button images and translated captions. Shown does its work only on the first call: it
 * checks the user's rights, takes a snapshot of the unique fields, calls DisplayAll and disables
 * the editing buttons when access is denied. LanguageTextGet is the translation path for every
 * caption here, and it returns the raw key until a localization object exists. The other methods
 * open context help for the current tab and let the user pick a {*...} reference expression, which
 * is handed back through a ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using App = galrarix.App;
using galrarix.Library;
using System.Windows.Forms;
using galrarix.Windows.Library;
using System.Diagnostics;

namespace galrarix.Windows
{
    public partial class FormDesigner : Form
    {
        /// <summary>
        /// Service code passed to the gateway on every schema and settings call.
        /// SecurityCheckAccess also compares it with _accessDeniedServiceCode to decide whether to
        /// fetch the product item again.
        /// </summary>
        public string _serviceCode = "";
        /// <summary>
        /// Form definition being edited. The constructor replaces this default instance with the
        /// caller's item, so edits made here change the object the caller holds.
        /// </summary>
        public galrarix.FormDesigner.FormItem _formItem = new galrarix.FormDesigner.FormItem();
        /// <summary>
        /// Id of the form as it was loaded. It stays empty when the designer opens in new mode,
        /// because then there is no stored form yet.
        /// </summary>
        private string _idOriginal = "";
        /// <summary>
        /// Translated confirmation words, filled during Load so that later prompts do not look them
        /// up again.
        /// </summary>
        private string _confirmYes = "";
        private string _confirmNo = "";
        /// <summary>
        /// Code of the signed-in user, read once during Load from the session.
        /// </summary>
        private string _userCode = "";
        /// <summary>
        /// Comma-separated ids of the unique fields, captured in Shown before DisplayAll runs, so
        /// it reflects the definition as it was loaded.
        /// </summary>
        private string _uniqueFieldListOriginal = "";
        /// <summary>
        /// Service code for which _userPermissionsSystemProductTypeItem was last fetched. It acts
        /// as the cache key for that item.
        /// </summary>
        private string _accessDeniedServiceCode = "";
        private Boolean _displayMode = true;
        public FormDesigner()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Main entry point. It takes the gateway session, the form to edit and its context.
        /// newMode is true when the form has not been saved yet.
        /// </summary>
        public FormDesigner(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.FormDesigner.FormItem formItem, galrarix.FormDesigner.List list, galrarix.FormDesigner.SecurityGroupItem securityGroupCopy, Boolean newMode)
        {
            InitializeComponent();
            // Turns on visual styles for the application before the form is shown.
            Application.EnableVisualStyles();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _formItem = formItem;
            // Copies the current id into idOriginal on the form and on each field. The id as
            // loaded is kept there even if the user later edits the id.
            _formItem.idOriginal = formItem.id;
            foreach (galrarix.FormDesigner.FieldItem fieldItem in _formItem.fields)
            {
                fieldItem.idOriginal = fieldItem.id;
            }
            _serviceCode = serviceCode;
            _newMode = newMode;
            _list = list;
            _securityGroupCopy = securityGroupCopy;
            // An existing form remembers its loaded id here. In new mode _idOriginal is left as an
            // empty string.
            if (!_newMode)
            {
                _idOriginal = _formItem.id;
            }
        }
        /// <summary>
        /// Sets _accessDenied for the current user and service. The System product item is fetched
        /// again only when nothing is cached or when the service code has changed. For example,
        /// after a fetch for service "A", a later call for "A" reuses the cached item, while a call
        /// for "B" fetches a new one.
        /// </summary>
        private void SecurityCheckAccess()
        {
            try
            {
                // Reset first, so that a repeat call starts from an allowed state.
                _accessDenied = false;
                //product check                
                if (_userPermissionsSystemProductTypeItem == null || !_accessDeniedServiceCode.Equals(_serviceCode))
                {
                    if (!_gateway.schema.product.GetItem(_userSessionID, _serviceCode, "System", out _userPermissionsSystemProductTypeItem))
                    {
                        return;
                    }
                    // The cache key is updated only after a successful fetch, so a failed fetch is
                    // retried on the next call.
                    _accessDeniedServiceCode = _serviceCode;
                }
                if (_userPermissionsSystemProductTypeItem == null)
                {
                    return;
                }
                // Access is refused only when the product item lacks permission 41 and the user is
                // not an admin. This is why Shown must set _isAdmin before it calls this method.
                if (!_userPermissionsSystemProductTypeItem.Permissions(41) && !_isAdmin)
                {
                    _accessDenied = true;
                }               
            } catch {}
        }
        /// <summary>
        /// Runs before the window is first painted. It wires images and translated text, but loads
        /// no form data; that happens in Shown.
        /// </summary>
        private void FormDesigner_Load(object sender, EventArgs e)
        {
            try
            {
                // Fills the shared image list first, because every ImageKey set below looks up a
                // key in it.
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                //tabs
                tcMain.ImageList = imageListMain;
                tcMain.TabPages["tabForm"].ImageKey = "Attribute";
                tcMain.TabPages["tabFields"].ImageKey = "Row";
                tcMain.TabPages["tabSecurity"].ImageKey = "Lock";
                tcMain.TabPages["tabSchedule"].ImageKey = "Clock";
                tcMain.TabPages["tabWorkflow"].ImageKey = "Worker";
                tcMain.TabPages["tabStyle"].ImageKey = "Document2";
                tcMain.TabPages["tabAdmin"].ImageKey = "Window_Gear";
                tcMain.TabPages["tabOther"].ImageKey = "Attribute";
                btCancel.ImageList = imageListMain;
                btCancel.ImageAlign = ContentAlignment.MiddleRight;
                btCancel.ImageKey = "Delete";


                // The localization object is created here. Any LanguageTextGet call made before
                // this line returns the untranslated key.
                _localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                // Translates the designer's own captions and tooltips in place. The number
                // suffixes further down are appended afterwards, so they follow the translated
                // text.
                _localization.TranslateWinForm(this, toolTip1);

                tcMain.TabPages["tabForm"].Text = LanguageTextGet("FormDocument");
                tcMain.TabPages["tabFields"].Text = LanguageTextGet("DataModelFields2");
                tcMain.TabPages["tabSecurity"].Text = LanguageTextGet("Security");
                tcMain.TabPages["tabSchedule"].Text = LanguageTextGet("Schedule");
                tcMain.TabPages["tabWorkflow"].Text = LanguageTextGet("Workflow");
                tcMain.TabPages["tabStyle"].Text = LanguageTextGet("Styling");
                tcMain.TabPages["tabAdmin"].Text = LanguageTextGet("Administration");
                tcMain.TabPages["tabOther"].Text = LanguageTextGet("Other");

                //translate controls
                gpFormCustomReport1.Text +=                 " 1";
                gpFormCustomReport2.Text +=                 " 2";
                gpFormCustomReport3.Text +=                 " 3";
                lbFormReference.Text +=                     " 1";
                lbFormReference2.Text +=                    " 2";
                
                _confirmYes = LanguageTextGet("ConfirmYes");
                _confirmNo = LanguageTextGet("ConfirmNo");
                // Fetched once per open of the designer rather than on each use.
                _userCode = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                //align
                cbFormTitleAlign.Items.Clear();
                cbFormTitleAlign.Items.Add(LanguageTextGet("Default"));
                cbFormTitleAlign.Items.Add(LanguageTextGet("AlignmentCentre"));
                cbFormTitleAlign.Items.Add(LanguageTextGet("AlignmentLeft"));
                cbFormTitleAlign.Items.Add(LanguageTextGet("AlignmentRight"));
                
                //captions
                lbFieldReference.Text = LanguageTextGet("DataReference") + " 1";
                lbFieldReference2.Text = LanguageTextGet("DataReference") + " 2";

                //side buttons
                btSideNew.ImageList = imageListMain;
                btSideNew.ImageKey = "New";
                btSideCopy.ImageList = imageListMain;
                btSideCopy.ImageKey = "Copy";
                btSideJoinAdd.ImageList = imageListMain;
                btSideJoinAdd.ImageKey = "Join";
                btSideMoveUp.ImageList = imageListMain;
                btSideMoveUp.ImageKey = "Navigate_Up";
                btSideMoveDown.ImageList = imageListMain;
                btSideMoveDown.ImageKey = "Navigate_Down";
                btSideDelete.ImageList = imageListMain;
                btSideDelete.ImageKey = "Delete";
                btSideRefresh.ImageList = imageListMain;
                btSideRefresh.ImageKey = "Refresh";

                btSecurityRestrictAdd.ImageList = imageListMain;
                btSecurityRestrictAdd.ImageKey = "ArrowRightBlue";
                btSecurityRestrictRemove.ImageList = imageListMain;
                btSecurityRestrictRemove.ImageKey = "ArrowLeftBlue";
                btSecurityRestrictClearAll.ImageList = imageListMain;
                btSecurityRestrictClearAll.ImageKey = "Delete";
                tvSecurityList.ImageList = imageListMain;
                lvSecurityRestrict.SmallImageList = imageListMain;
                lvSecurityRestrict.LargeImageList = imageListMain;

                //refersh
                lbRefreshHint.Text = LanguageTextGet("ChangesSecondsToUpdate", "30");

                ckFormWorkflowShowAttrRef1.Text = LanguageTextGet("DataReference") + " 1";
                ckFormWorkflowShowAttrRef2.Text = LanguageTextGet("DataReference") + " 2";


            }
            catch (System.Exception ex)
            {
                // A failure in the block above stops the rest of the setup, but the window still
                // opens. The icon is set in its own try, so it is still attempted after an error
                // here.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            try
            {
                // A missing icon is ignored and leaves the default window icon.
                Icon = galrarix.Library.Icons.GetIcon("FormDesigner");
            }
            catch {}
        }
        /// <summary>
        /// Shown can be raised more than once, so _shownDone makes the heavy setup run only on the
        /// first call.
        /// </summary>
        private void FormDesigner_Shown(object sender, EventArgs e)
        {
            try
            {
                if (_shownDone)
                {
                    return;
                }
                _shownDone = true;

                // Must come before SecurityCheckAccess, which reads _isAdmin.
                _isAdmin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);
                SecurityCheckAccess();

                // When running inside Explorer, the window is set topmost and then released again.
                // This raises it above other windows once without keeping it pinned on top.
                if (App.ID == App.AppID.Explorer)
                {
                    this.TopMost = true;
                    Application.DoEvents();
                    this.TopMost = false;
                }

                galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btCancel, tcMain);

                // Snapshot taken before DisplayAll, so it holds the unique fields as loaded,
                // before any edits.
                _uniqueFieldListOriginal = UniqueFieldListGet();

                DisplayAll();

                //access
                if (_accessDenied)
                {
                    btApply.Enabled = false;
                    btSideDelete.Enabled = false;
                    btSideNew.Enabled = false;
                    btSideCopy.Enabled = false;
                    btDeleteDataConditional.Enabled = false;
                    btCleardownAllData.Enabled = false;
                }
                else
                {
                    lbAccessDenied.Visible = false;
                }

            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }
        private void btCancel_Click(object sender, EventArgs e)
        {

            DialogResult = DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// Opens the help topic that matches the selected tab index, 0 to 7. Any other index, or an
        /// exception, opens help with an empty topic.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            try
            {
                if (tcMain.SelectedIndex == 0)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "FormDesigner");
                }
                else if (tcMain.SelectedIndex == 1)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "FormDesignerFields");
                }
                else if (tcMain.SelectedIndex == 2)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "FormDesignerStyle");
                }
                else if (tcMain.SelectedIndex == 3)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "FormDesignerScheduler");
                }
                else if (tcMain.SelectedIndex == 4)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "FormDesignerWorkflow");
                }
                else if (tcMain.SelectedIndex == 5)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "FormDesignerSecurity");
                }
                else if (tcMain.SelectedIndex == 6)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "FormDesignerAdmin");
                }
                else if (tcMain.SelectedIndex == 7)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "FormDesignerOther");
                }
                else
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "");
                }
            }
            catch
            {
                galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "");
            }
        }
        /// <summary>
        /// Builds a comma-separated list of the ids of fields that are enabled, marked unique and
        /// not active arrays. For example, with fields A (enabled, unique), B (disabled, unique)
        /// and C (enabled, unique, array active), the result is "A"; adding D (enabled, unique)
        /// gives "A, D". With no matching fields the result is "".
        /// </summary>
        private string UniqueFieldListGet()
        {
            string ret = "";
            foreach (galrarix.FormDesigner.FieldItem item in _formItem.fields)
            {
                //unique check
                if (item.enabled == true)
                {
                    if (item.attr.isUnique && !item.ArrayActive())
                    {
                        // The separator goes in only between entries, so there is no leading or
                        // trailing comma.
                        if (ret.Length > 0)
                        {
                            ret += ", ";
                        }
                        ret +=  item.id;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Looks up the translated text for a key. When no localization object exists yet, it
        /// returns the key itself.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                return text;
            }
            return _localization.GetText(text);
        }
        /// <summary>
        /// Without localization, the fallback returns the key with the parameter appended.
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
        /// Same fallback with two parameters, which are appended after the key joined by ", ".
        /// </summary>
        private string LanguageTextGet(string text, string p1, string p2)
        {
            if (_localization == null)
            {
                return text + (" " + p1 + ", " + p2).TrimStart();
            }
            return _localization.GetText(text, p1, p2);
        }
        /// <summary>
        /// Adds one entry to the picker list: the expression token to insert, plus the text shown
        /// to the user.
        /// </summary>
        public void LookupRefAdd(Schema.GeneralList.List customList, string returnVal, string display)
        {
            customList.Add(new Schema.GeneralList.Item(returnVal, display, null));
        }
        /// <summary>
        /// Adds the date token itself and 16 derived tokens, 17 entries in all. Each derived token
        /// is made by removing every "}" and appending ".Part}". For example,
        /// "{*Form.Table.LastModified}" becomes "{*Form.Table.LastModified.Year}". This assumes
        /// returnVal holds only its one closing brace, at the end.
        /// </summary>
        public void LookupRefDateAdd(Schema.GeneralList.List customList, string returnVal, string display)
        {
            LookupRefAdd(customList, returnVal, display);
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Stamp}", display + " / Stamp yyyy-mm-dd hh:mm:ss");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Year}", display + " / Year yyyy e.g 2022");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Month}", display + " / Month 5");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".MonthPad}", display + " / Month 05");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".MonthName}", display + " / Month Short Name (Jun)");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".MonthName2}", display + " / Month Long Name (June)");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Day}", display + " / Day 9");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".DayPad}", display + " / Day 09");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Weekday}", display + " / Weekday number 0..6");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".WeekdayName}", display + " / Weekday Short Name Mon");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".WeekdayName2}", display + " / Weekday Long Name Monday");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Time}", display + " / Time hh:mm");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".TimeSec}", display + " / Time hh:mm:ss");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Hour}", display + " / Hour hh");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Minutes}", display + " / Minutes mm");
            LookupRefAdd(customList, returnVal.Replace("}", "") + ".Seconds}", display + " / Seconds ss");
        }
        /// <summary>
        /// Shows the expression picker with form, field and system reference tokens. It returns
        /// true and overwrites value only when the user confirms; on cancel or on error it returns
        /// false and leaves value unchanged.
        /// </summary>
        public Boolean ReferenceValueLookup(Boolean showFields, ref string value)
        {
            //expression value - standard form properties and fields (values and properties) 
            try
            {
                

                // Shows the wait cursor while the list is built. DoEvents lets the cursor change
                // paint before the work starts.
                Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                string funcList = LanguageTextGet("DataReferences");
                Schema.GeneralList.List customList = new Schema.GeneralList.List();
                LookupRefAdd(customList, "{*Form.Table.RowID}", "Table - Row ID");
                LookupRefAdd(customList, "{*Form.Table.ID}", "Table - ID");
                LookupRefAdd(customList, "{*Form.Table.Code}", "Table - Code");
                LookupRefAdd(customList, "{*Form.Table.Group}", "Table - Group");
                LookupRefAdd(customList, "{*Form.Table.Category}", "Table - Category");
                LookupRefAdd(customList, "{*Form.Table.Title}", "Table - Title");
                LookupRefAdd(customList, "{*Form.Table.Description}", "Table - Description");
                LookupRefAdd(customList, "{*Form.Table.Comments}", "Table - Comments");
                LookupRefAdd(customList, "{*Form.Table.Author}", "Table - Author");
                LookupRefAdd(customList, "{*Form.Table.Reference1}", "Table - Reference1");
                LookupRefAdd(customList, "{*Form.Table.Reference2}", "Table - Reference2");
                LookupRefAdd(customList, "{*Form.Table.Version}", "Table - Version");
                LookupRefDateAdd(customList, "{*Form.Table.LastModified}", "Table - Last Modified");
                LookupRefDateAdd(customList, "{*Form.Table.CreatedDate}", "Table - Created Date");
                LookupRefAdd(customList, "{*Form.Table.History}", "Table - history");
                LookupRefAdd(customList, "{*Form.Table.UrlRedirect}", "Table - URL Redirect");
                LookupRefAdd(customList, "{*Form.Table.UrlLink}", "Table - URL Link");
                LookupRefAdd(customList, "{*Form.Table.UrlLinkCaption}", "Table - URL Link Caption");
                LookupRefDateAdd(customList, "{*Form.Table.ExpiresOn}", "Table - Expires On");
                // Field-level tokens are offered only when the caller edits something that belongs
                // to a field. Table tokens and the cross-form and dictionary tokens below are
                // always present.
                if (showFields)
                {
                    LookupRefAdd(customList, "{*Form.Field.RowID}", "Field - Row ID");
                    LookupRefAdd(customList, "{*Form.Field.ID}", "Field - ID");
                    LookupRefAdd(customList, "{*Form.Field.ParendID}", "Field - Parent ID  (Used in Arrays)");
                    LookupRefAdd(customList, "{*Form.Field.Code}", "Field - Code");
                    LookupRefAdd(customList, "{*Form.Field.Collection}", "Field - Collection");
                    LookupRefAdd(customList, "{*Form.Field.Caption}", "Field - Caption");
                    LookupRefAdd(customList, "{*Form.Field.WritebackCaption}", "Field - Writeback Caption");
                    LookupRefAdd(customList, "{*Form.Field.Header}", "Field - Header");
                    LookupRefAdd(customList, "{*Form.Field.Comments}", "Field - Comments");
                    LookupRefAdd(customList, "{*Form.Field.Reference1}", "Field - Reference1");
                    LookupRefAdd(customList, "{*Form.Field.Reference2}", "Field - Reference2");
                    LookupRefAdd(customList, "{*Form.Field.DataType}", "Field - Data Type");
                    LookupRefAdd(customList, "{*Form.Field.Length}", "Field - Max Length");
                    LookupRefAdd(customList, "{*Form.Field.Unique}", "Field - Is Unique");
                    LookupRefAdd(customList, "{*Form.Field.Mandatory}", "Field - Is Mandatory");
                    LookupRefAdd(customList, "{*Form.Field.Nullable}", "Field - Is Nullable");
                    LookupRefAdd(customList, "{*Form.Field.Format}", "Field - Format");
                    LookupRefAdd(customList, "{*Form.Field.Placeholder}", "Field - Placeholder");
                    LookupRefAdd(customList, "{*Form.Field.FormTab}", "Field - Form Tab");
                    LookupRefAdd(customList, "{*Form.Field.FormFrame}", "Field - Form Frame");
                    LookupRefAdd(customList, "{*Form.Field.Array.List}", "Field - Array List");
                    LookupRefAdd(customList, "{*Form.Field.Array.Code}", "Field - Array Item Code");
                    LookupRefAdd(customList, "{*Form.Field.Array.WritebackCaption}", "Field - Array Item Writeback Caption");
                    LookupRefAdd(customList, "{*Form.Field.Array.Value}", "Field - Array Item Value");
                    LookupRefAdd(customList, "{*Form.Field.Lookup.ValueList}", "Field - Lookup Value List");
                }
                LookupRefAdd(customList, "{*Form.Record.<TableIdOrCode>:<FieldIdOrCode>:<UniqueValue>}", "Cross Form Data Reference - Table,Field and Unique row Code (returns value or target field)");
                LookupRefAdd(customList, "{_Dictionary.Inline|en=English text|ja=日本語テキスト|es=texto en español|fr=texto francés|default=Default text}", "Inline Dictionary translations based on user language");

                //system
                try
                {
                    // Offers a System.Prop token for each global setting that has a non-empty
                    // value. If fetching the settings fails, the list still opens, just without
                    // system entries.
                    foreach (galrarix.Server.Settings.Item item in _gateway.server.settings.GlobalValueList(_userSessionID, _serviceCode).items)
                    {
                        if (item.value != null)
                        {
                            if (item.value.ToString().Length > 0)
                            {
                                LookupRefAdd(customList, "{*System.Prop." + item.code + "}", "System Property - " + item.code);
                            }
                        }
                    }
                }
                catch { }

                // The cursor is restored before the modal dialog opens, so the dialog does not
                // show a wait cursor.
                Cursor = Cursors.Default;
                Application.DoEvents();

                // Null command and output items are passed, so the picker is not tied to a query.
                // Designer mode and the custom list are set before the dialog is shown.
                galrarix.Windows.Lookup.ExpressionFunctions form = new galrarix.Windows.Lookup.ExpressionFunctions(funcList, value, (galrarix.Query.Command.Item)null, (galrarix.Query.Command.OutputItem)null, _localization);
                form._customList = customList;
                form._formDesignerMode = true;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Only a confirmed choice replaces the caller's value.
                    value = form._result;
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
    }
}
