/*
 * Shows a dialog describing one query field: its descriptions and code path, the table it belongs
 * to, its SQL names and join SQL, and the security roles that cover it. The constructor only
 * stores the gateway, session, query and field; the Load handler sets the icon and then calls
 * Display, which localizes the form and fills both tabs. SQL text is replaced by an access-denied
 * note when the product permission check fails. The two security-role buttons work on whatever
 * Display put into the role code path box.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Debug;
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Query;
using galrarix.Schema;

// ReSharper disable InconsistentNaming
namespace galrarix.Windows.Query
{
    public partial class FieldInfo
    {
        private galrarix.Types.Field.Item   _fieldTypeItem;
        private Gateway.Main          _gateway;
        private Guid                  _userSessionID;
        private galrarix.Query.Command.Item _queryItem;
        /// <summary>
        /// Stays null until Display builds it from the gateway, so the LanguageTextGet overloads
        /// return the raw text key when there is no gateway.
        /// </summary>
        private Localization          _localization = null;

        /// <summary>
        /// Nothing is validated here; a null query or field item only surfaces in Display, where
        /// the outer catch logs it.
        /// </summary>
        public FieldInfo(Gateway.Main           gateway,
                         Guid                   userSessionID,
                         galrarix.Query.Command.Item  queryItem,
                         galrarix.Types.Field.Item    fieldTypeItem)
        {
            InitializeComponent();

            _gateway       = gateway;
            _userSessionID = userSessionID;
            _queryItem     = queryItem;
            _fieldTypeItem = fieldTypeItem;
        }

        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        private string LanguageTextGet(string text, string p1)
        {
            // Fallback join: "Denied" with p1 "x" gives "Denied x", while an empty or null p1
            // trims to nothing and leaves just "Denied".
            if (_localization == null) return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void QueryFieldInfo_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing icon must not stop the form from opening, so the error is dropped.
                Icon = Icons.GetIcon("Information");
            }
            catch
            {
            }
            Display();
        }

        private void Display()
        {
            try
            {
                if (_gateway != null)
                {
                    // translate form relevant information - default using text as column key
                    _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                    // execute localization
                    _localization.TranslateWinForm(this, null);
                }

                galrarix.Types.Table.Item table;
                // The table lookups below rewrite tableCode and output on this clone rather than
                // on _queryItem, which is still passed to GetTechInfo and the roles dialog.
                var localQueryItem = _queryItem.Clone();

                // inform fieldPath
                txFieldCodePath.Text = _fieldTypeItem.codePath;

                //inform description
                txFieldDescription.Text    = _fieldTypeItem.description;
                txFieldDescriptionExt.Text = Strings.GroomCrLfForTextBox(_fieldTypeItem.descriptionExt);

                // field view security
                var viewSecurityAccess = true;
                // Access stays true unless the product lookup succeeds and Permissions(23) returns
                // false; a failed or throwing lookup leaves the SQL visible.
                try
                {
                    if (_gateway.schema.product.GetItem(_userSessionID, _queryItem.serviceCode, _queryItem.productCode, out var item))
                    {
                        viewSecurityAccess = item.Permissions(23);
                    }
                }
                catch {}

                // Stays empty for any category other than Field and Join, which skips the table
                // description block below.
                string tableCode = "";
                switch (_fieldTypeItem.category)
                {
                    case Schema.Field.Category.Field:
                        tableCode  = _fieldTypeItem.tableCode;
                        grField.Text = LanguageTextGet("DataModelField");
                        if (_fieldTypeItem.behaviour.other.Contains("[CusF]")) grField.Text = LanguageTextGet("DataModelCustomField");
                        break;

                    case Schema.Field.Category.Join:
                        grField.Text = LanguageTextGet("DataModelJoin");
                        if (_fieldTypeItem.behaviour.other.Contains("[CusF]")) grField.Text = LanguageTextGet("DataModelCustomJoin");

                        // For a join, the table code is taken from the code path: with MidZ used
                        // as start and length, "A/B/Cust*2" becomes "Cust*2" after the last slash
                        // and then "Cust" before the last star. With no slash, ipoint + 1 is 0 and
                        // the whole path is kept; a star at index 0 is not cut.
                        tableCode = _fieldTypeItem.codePath;
                        int ipoint  = tableCode.LastIndexOf("/");
                        tableCode = Strings.MidZ(tableCode, ipoint + 1, 1000);

                        ipoint = tableCode.LastIndexOf("*");
                        if (ipoint > 0)
                        {
                            tableCode = Strings.MidZ(tableCode, 0, ipoint);
                        }
                        break;
                }

                // Remains Guid.Empty if the table lookup fails, and GetTechInfo is still called
                // with it.
                Guid tableID = Guid.Empty;
                if (tableCode.Length > 0)
                {
                    txTableCode.Text = tableCode;
                    localQueryItem.tableCode = tableCode;
                    localQueryItem.output.Clear();


                    //inform table description
                    if (_gateway.schema.table.GetItem(_userSessionID, localQueryItem, out table))
                    {
                        txTableDescription.Text    = table.description;
                        txTableDescriptionExt.Text = Strings.GroomCrLfForTextBox(table.descriptionExt);
                    }
                }

                // Technichal
                try
                {
                    // The technical lookup uses the field's own tableCode, not the join-derived
                    // code shown on the Details tab.
                    localQueryItem.tableCode = _fieldTypeItem.tableCode;
                    localQueryItem.output.Clear();
                    if (_gateway.schema.table.GetItem(_userSessionID, localQueryItem, out table))
                    {
                        tableID = table.ID;
                    }

                    galrarix.Types.Field.ItemTechInfo info;
                    // On a false return the SQL boxes keep their designer text and group
                    // visibility is left as designed.
                    if (_gateway.schema.table.field.GetTechInfo(_userSessionID,
                                                                _queryItem,
                                                                tableID, 
                                                                _fieldTypeItem.ID,
                                                                out info))
                    {
                        // field and table display
                        grFieldTech.Visible = _fieldTypeItem.category != Schema.Field.Category.Join;

                        // join display
                        grJoinTech.Visible  = info.joinSql.Length > 0;

                        // view security
                        if (viewSecurityAccess)
                        {
                            txFieldSqlName.Text = Strings.GroomCrLfForTextBox(info.fieldSqlName);
                            txTableSqlName.Text = Strings.GroomCrLfForTextBox(info.tableSqlName);
                            txJoinSql.Text = Strings.GroomCrLfForTextBox(info.joinSql);
                        }
                        else
                        {
                            // All three SQL boxes get the same localized denial text and a salmon
                            // background.
                            txFieldSqlName.Text = LanguageTextGet("SecurityAccessDenied");
                            txFieldSqlName.BackColor = Color.LightSalmon;

                            txTableSqlName.Text      = txFieldSqlName.Text;
                            txTableSqlName.BackColor = Color.LightSalmon;

                            txJoinSql.Text           = txFieldSqlName.Text;
                            txJoinSql.BackColor      = Color.LightSalmon;
                        }
                    }

                    // security roles
                    if (info != null && info.securityRolesCodePaths.Length > 0)
                    {
                        txSecurityRoleCodePath.Text = info.securityRolesCodePaths;
                        gpSecurityRoles.Visible     = true;
                    }
                    else
                    {
                        // This branch also runs when GetTechInfo returned false, so it depends on
                        // whatever info holds then. Any exception in this block is swallowed
                        // without logging, leaving the Details tab as filled.
                        gpSecurityRoles.Visible     = false;
                    }
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                // Failures outside the technical block are reported with this class and method
                // name.
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btSecurityRolesEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The roles dialog opens modally, preselected with the trimmed code path; errors
                // from it are ignored.
                var querySecurity = new QuerySecurityRoles(_userSessionID,
                                                           _queryItem.serviceCode,
                                                           _gateway,
                                                           _localization)
                                    {
                                        _defaultCodePath = txSecurityRoleCodePath.Text.Trim()
                                    };
                querySecurity.ShowDialog();
            }
            catch
            {
            }
        }

        private void btSecurityRolesCopyToClipboard_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Misc.ClipBoard(txSecurityRoleCodePath.Text.Trim());
                // The green back colour shows the copy succeeded; nothing in this form resets it.
                btSecurityRolesCopyToClipboard.BackColor = Color.LightGreen;
            }
            catch
            {
            }
        }
    }
}
