/*
 * Turns a generic property list into property-grid entries. The constructor makes one Spec per
 * list item, named by the item's localized description, typed from the item's data type, and wires
 * the Bag's read and write events. Both handlers find the backing item again by matching the Spec
 * name against each item's groomed description, so that text acts as the key. When the list's tag
 * is a connection template item an Enable entry is added as well; writing it decides which
 * connection in the parent collection is enabled and refreshes connection tree nodes.
 * LanguageGroomName maps a fixed set of connection field names to localized text when a
 * Localization is given.
 */
using System;
using System.Collections.Generic;
using galrarix.Schema.Property;
using galrarix.Windows.Property.Grid;
using System.Windows.Forms;
using System.ComponentModel;
using galrarix.Types;

namespace galrarix.Windows.Property.Handler
{
    public class PropertyList
    {
        public Bag _bag;
        public galrarix.Schema.Property.List _propertyList;

        private List<TreeNode> _treeNodeUpdateList;
        /// <summary>
        /// May be null; then every name and label stays in its stored text.
        /// </summary>
        private galrarix.Localization _localization;
        /// <summary>
        /// Set by the constructor when a protected item's value carries the showme prefix; it
        /// switches on prefix stripping in _GetValue.
        /// </summary>
        private bool _showMePresent = false;

        /// <summary>
        /// Display name of the Enable Spec, possibly localized in the constructor; both handlers
        /// compare against it, so it must hold the same text the Spec was built with.
        /// </summary>
        private String PropNameEnable = "Enable";

        public PropertyList(galrarix.Schema.Property.List propertyList, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
        {
            try
            {
                String Group = "";

                _bag = new galrarix.Windows.Property.Grid.Bag();
                _propertyList = propertyList;
                _treeNodeUpdateList = treeNodeUpdateList;
                _localization = localization;
                // Localized word for Password, used below as one more trigger for masking String
                // items.
                string passwordText = _localization != null ? _localization.GetText("Password") : "Password";

                _bag.GetValue += (new galrarix.Windows.Property.Grid.SpecEventHandler(_GetValue));
                _bag.SetValue += (new galrarix.Windows.Property.Grid.SpecEventHandler(_SetValue));

                galrarix.Windows.Property.Grid.Spec spec;

                // Title grooming and the Enable entry only happen when a tag is present, and the
                // Enable entry only for a connection template item.
                if (propertyList.tag != null)
                {
                    propertyList.propertyGridTitle = LanguageGroomName(propertyList.propertyGridTitle);

                    if (propertyList.tag is galrarix.Connection.Template.Item)
                    {
                        if (_localization != null)
                        {
                            PropNameEnable = _localization.GetText("Enable");
                            // The leading spaces in the group name sort this group ahead of
                            // letter-named groups when categories are ordered alphabetically.
                            spec = new galrarix.Windows.Property.Grid.Spec(PropNameEnable, typeof(Boolean), "  " + _localization.GetText("Connection"), _localization.GetText("ConnectionEnableOrDisable"));
                        }
                        else
                        {
                            PropNameEnable = "Enable";
                            spec = new galrarix.Windows.Property.Grid.Spec(PropNameEnable, typeof(Boolean), "  Connection", "Enable or disable the connection");
                        }

                        _bag.Properties.Add(spec);
                    }
                }

                // Group starts as the list's grid group and carries forward: an item with empty
                // group text goes into the group of the nearest earlier item that set one.
                // Example: group texts 'Server', '', 'Advanced' give Server, Server, Advanced, the
                // last shown as the SettingsAdvanced text when a Localization exists.
                Group = propertyList.propertyGridGroup;

                for (int k = 0; k < propertyList.items.Count; k++)
                {
                    Item item = propertyList.items[k];

                    if (item.group.xntext.Length > 0)
                    {
                        Group = LanguageGroomName(item.group.xntext);
                    }

                    // The groomed description becomes the Spec name; if two items groom to the
                    // same text, _Find only ever resolves the first of them.
                    String Description = LanguageGroomName(item.description.getText());
                    String Comment = item.comment.getText();

                    // The CLR type picked here must match the cast used for the same data type in
                    // _SetValue.
                    switch (item.dataType)
                    {
                        case DataType.Integer:
                                spec = new galrarix.Windows.Property.Grid.Spec(Description, typeof(int), Group, Comment);
                            break;
                        case DataType.Decimal:
                                spec = new galrarix.Windows.Property.Grid.Spec(Description, typeof(decimal), Group, Comment);
                            break;
                        case DataType.Boolean:
                                spec = new galrarix.Windows.Property.Grid.Spec(Description, typeof(Boolean), Group, Comment);
                            break;
                        case DataType.Date:
                        case DataType.DateTime:
                                spec = new galrarix.Windows.Property.Grid.Spec(Description,typeof(DateTime),Group,Comment);
                            break;
                        case DataType.MsSqlServerName:
                                // MsSqlServerName is the only type given the SQL Server editor;
                                // ServerName and DataSourceName below stay plain strings.
                                spec = new galrarix.Windows.Property.Grid.Spec(Description, typeof(string), Group, Comment, null, typeof(galrarix.Windows.Property.Grid.TypeEditorSqlServer), "");
                            break;
                        case DataType.String:
                                // A String item is masked and given the password editor when its
                                // code or description contains secret, password or pwd in any
                                // case, or the description contains the localized Password word.
                                // Example: code 'DbPwd' matches on 'pwd'.
                                if (
                                    item.code.ToLower().Contains("secret") || 
                                    item.code.ToLower().Contains("password") ||
                                    item.code.ToLower().Contains("pwd") ||
                                    Description.ToLower().Contains("secret") ||
                                    Description.ToLower().Contains("pwd") || 
                                    Description.ToLower().Contains("password") ||
                                    Description.ToLower().Contains(passwordText.ToLower())
                                )
                                {
                                    spec = new galrarix.Windows.Property.Grid.Spec(Description, typeof(string), Group, Comment, null, typeof(galrarix.Windows.Property.Grid.TypeEditorPassword), "");
                                    spec.Attributes = new Attribute[] { PasswordPropertyTextAttribute.Yes };
                                }
                                else
                                {
                                    spec = new galrarix.Windows.Property.Grid.Spec(Description, typeof(string), Group, Comment);
                                }
                            break;
                        case DataType.ServerName:
                        case DataType.DataSourceName:
                                spec = new galrarix.Windows.Property.Grid.Spec(Description, typeof(string), Group, Comment);
                            break;
                        default:
                                spec = new galrarix.Windows.Property.Grid.Spec(Description, typeof(string), Group, Comment);
                            break;
                    }

                    // Protected items get masking whatever their type, except when the value text
                    // begins with 'showme' plus the current day of the month (on the 7th,
                    // 'showme7'); then the field is shown unmasked. Either way this replaces any
                    // attributes set above.
                    if (item.protect == true)
                    {
                        if (galrarix.Library.Strings.FormatObject(item.value).StartsWith("showme" + DateTime.Now.Day.ToString()))
                        {
                            _showMePresent = true;
                            spec.Attributes = new Attribute[] { PasswordPropertyTextAttribute.No };
                        }
                        else
                        {
                            spec.Attributes = new Attribute[] { PasswordPropertyTextAttribute.Yes };
                        }
                    }

                    // Specs are added in list order, so the grid order follows the items.
                    _bag.Properties.Add(spec);
                }
            }
            catch (Exception e)
            {
                 // A failure stops the loop, leaving only the Specs built so far; it is logged,
                 // not thrown.
                 galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,e.Message);
            }
        }

        /// <summary>
        /// Returns localized text for known connection field names and the name unchanged
        /// otherwise. Matching ignores case and, except for the two full SQL Server captions, all
        /// spaces, so 'Server Name' and 'SERVERNAME' both map to ServerName. ConnectTimeout and
        /// ConnectionTimeout share one key, Encrypt maps to DataEncrypt2 and InitialCatalog to
        /// DatabaseInitialCatalog.
        /// </summary>
        private String LanguageGroomName(string name)
        {
            // Without a Localization every name comes back as is, so the constructor and _Find
            // still agree on Spec names.
            if (_localization == null)
            {
                return name;
            }
            else if (name.Replace(" ", "").Equals("ServerName", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("ServerName");
            }
            else if (name.Replace(" ", "").Equals("ServiceName", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("ServiceName");
            }
            else if (name.Replace(" ","").Equals("Database", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("Database");
            }
            else if (name.Replace(" ", "").Equals("InitialCatalog", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("DatabaseInitialCatalog");
            }
            else if (name.Replace(" ", "").Equals("ConnectionTimeout", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("ConnectionTimeout");
            }
            else if (name.Replace(" ", "").Equals("ConnectTimeout", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("ConnectionTimeout");
            }
            else if (name.Replace(" ", "").Equals("ConnectionLifetime", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("ConnectionLifetime");
            }
            else if (name.Replace(" ", "").Equals("Encrypt", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("DataEncrypt2");
            }
            else if (name.Replace(" ", "").Equals("UserName", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("UserName");
            }
            else if (name.Replace(" ", "").Equals("Password", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("Password");
            }
            else if (name.Replace(" ","").Equals("Advanced", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("SettingsAdvanced");
            }
            else if (name.Equals("Microsoft SQL Server (Windows Authentication)", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("ConnectionMsSqlWinAuth");
            }
            else if (name.Equals("Microsoft SQL Server (Database Server Authentication)", System.StringComparison.OrdinalIgnoreCase))
            {
                return _localization.GetText("ConnectionMsSqlDatabaseAuth");
            }
            else
            {
                return name;
            }
        }

        /// <summary>
        /// Linear scan that re-grooms each description exactly as the constructor did, so it
        /// matches the Spec name; returns null when nothing matches.
        /// </summary>
        private Item _Find(String name)
        {
            for (int i = 0; i < _propertyList.items.Count; i++)
            {
                Item item = _propertyList.items[i];

                if (name.Equals(LanguageGroomName(item.description.getText())))
                {
                    return(item);
                }
            }

            return (null);
        }

        private void _GetValue(object sender, SpecEventArgs e)
        {
            try
            {
                // Enable is checked first because it has no backing item in the list.
                if (_propertyList.tag != null && _propertyList.tag is galrarix.Connection.Template.Item)
                {
                    if (e.Property.Name.Equals(PropNameEnable))
                    {
                        e.Value = ((galrarix.Connection.Template.Item)_propertyList.tag).enabled;
                        return;
                    }
                }

                Item item = _Find(e.Property.Name);

                if (item != null)
                {
                    // Stripping only runs if the constructor saw the prefix. Replace removes every
                    // 'showme'+day occurrence and writes the result back into the item, so after
                    // the first read the prefix is gone from the stored value too.
                    if (_showMePresent == true)
                    {
                        if (galrarix.Library.Strings.FormatObject(item.value).StartsWith("showme" + DateTime.Now.Day.ToString()))
                        {
                            item.value = item.value.ToString().Replace("showme" + DateTime.Now.Day.ToString(), "");
                        }
                    }

                    // The stored value is handed out as is; an unmatched name leaves e.Value
                    // untouched.
                    e.Value = item.value;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,ex.Message);
            }
        }

        /// <summary>
        /// Writes a grid edit back to the list: the Enable entry goes to the connection collection,
        /// every other name to the item found by _Find.
        /// </summary>
        private void _SetValue(object sender, SpecEventArgs e)
        {
            try
            {
                if (_propertyList.tag != null && _propertyList.tag is galrarix.Connection.Template.Item)
                {
                    if (e.Property.Name.Equals(PropNameEnable))
                    {
                        // Enabling is exclusive within the parent's items: all of them, this one
                        // included, are cleared first, so at most one ends up enabled.
                        galrarix.Connection.Template.Item connectionItem = (galrarix.Connection.Template.Item)_propertyList.tag;

                        //Disable all enabled connections
                        for (int j = 0; j < connectionItem.parent.items.Count; j++)
                        {
                            connectionItem.parent.items[j].enabled = false;
                        }

                        // Switching on simply enables this connection after the clear-down.
                        if ((bool)e.Value)
                        {   
                            connectionItem.enabled = true;
                        }
                        else
                        {
                            //If we find another visible connection, enable it
                            for (int j = 0; j < connectionItem.parent.items.Count; j++)
                            {
                                // Switching off hands enabled to the first other visible sibling
                                // in list order; if none is visible, no connection stays enabled.
                                if (!connectionItem.parent.items[j].ID.Equals(connectionItem.ID))
                                {
                                    if (connectionItem.parent.items[j].visible == true)
                                    {
                                        connectionItem.parent.items[j].enabled = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Only nodes tagged with a connection template item are refreshed, passing
                        // true as TreeNodeSet's second argument; other nodes in the list are
                        // skipped.
                        if (_treeNodeUpdateList != null)
                        {
                            for (int i = 0; i < _treeNodeUpdateList.Count; i++)
                            {
                                TreeNode treeNode = _treeNodeUpdateList[i];

                                if (treeNode.Tag != null && treeNode.Tag is galrarix.Connection.Template.Item)
                                {
                                    ((galrarix.Connection.Template.Item)treeNode.Tag).TreeNodeSet(treeNode,true);
                                }
                            }
                        }

                        // Returning here skips the item lookup, since no list item is named
                        // Enable.
                        return;
                    }
                }


                // If no item matches the name, item is null, the switch throws, and the write is
                // logged and dropped.
                Item item = _Find(e.Property.Name);

                // e.Value is cast to the type the constructor chose for the same data type; Date
                // and DateTime both store a DateTime, and all string-like types store a string.
                // Unlike the Enable path, these writes refresh no tree nodes.
                switch (item.dataType)
                {
                    case DataType.Integer:
                        item.value = ((int)e.Value);
                        break;
                    case DataType.Decimal:
                        item.value = ((decimal)e.Value);
                        break;
                    case DataType.Boolean:
                        item.value = ((bool)e.Value);
                        break;
                    case DataType.Date:
                    case DataType.DateTime:
                        item.value = (DateTime)e.Value;
                        break;
                    case DataType.String:
                    case DataType.ServerName:
                    case DataType.DataSourceName:
                    case DataType.MsSqlServerName:
                        item.value = ((String)e.Value);
                        break;
                    default:
                        item.value = ((String)e.Value);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors, including cast failures, are logged with the method name and not
                // rethrown.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,ex.Message);
            }
        }
    }
}
