/*
 * Maps a connection template onto grid rows: attributes and provider details first, then one row
 * for each of the template's properties. Each row wraps getter and setter lambdas on the template;
 * SQL text travels through a TypeEditorSqlParms wrapper, and multi-line text uses the text editor.
 * Property rows take their type from the property itself, and protected ones are masked. Changing
 * any property value empties the stored connection string so it is built again from the new
 * values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a connection template: ID, code, description, enabled, platform, provider, connection string template, test SQL and comments, and the values of its properties.
    /// </summary>
    public class ConnectionTemplate : Rows
    {
        private galrarix.Connection.Template.Item _item;

        public ConnectionTemplate(galrarix.Connection.Template.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // Given no setter, so the ID is shown but never written back from the grid.
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            // The code is trimmed and then passed through CodeGroomForInvalidChars before it is
            // stored, so the saved code can differ from what was typed.
            Row("Attributes", "Code", typeof(string), "Unique short code of the connection", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            RowDescription("Attributes", "Description", "Description", null, () => _item.description, d => _item.description = d);
            Row("Attributes", "Enabled", typeof(bool), "Only enabled templates are offered.", () => _item.enabled, v => _item.enabled = (bool)v);
            Row("Attributes", "Comments", typeof(string), "Comments", () => _item.comment, v => _item.comment = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            // The row's type is taken from the current value's runtime type, so the grid offers
            // that enum's values; the setter casts the choice back to Platform.
            Row("Provider", "Platform", _item.platform.GetType(), "Database platform", () => _item.platform, v => _item.platform = (galrarix.Connection.Platform)v);
            Row("Provider", "ProviderName", typeof(string), "Data provider", () => _item.providerName, v => _item.providerName = v.ToString().Trim());
            Row("Provider", "ProviderDLL", typeof(string), "Assembly of the data provider", () => _item.providerDLL, v => _item.providerDLL = v.ToString().Trim());
            Row("Provider", "ProviderObjectName", typeof(string), "Connection class of the data provider", () => _item.providerObjectName, v => _item.providerObjectName = v.ToString().Trim());
            Row("Provider", "Pooling", typeof(bool), "Connections are pooled.", () => _item.providerPooling, v => _item.providerPooling = (bool)v);
            Row("Connection", "ConnectionStringTemplate", typeof(string), "Connection string with the template's property tags", () => _item.connectionStringTemplate, v => _item.connectionStringTemplate = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            // The getter wraps the stored SQL in a new TypeEditorSqlParms on every read for the
            // SQL editor; the setter keeps only its sqlCommand text.
            Row("Connection", "TestConnectionSql", typeof(galrarix.Windows.Property.Grid.TypeEditorSqlParms), "SQL run to test the connection", () => new galrarix.Windows.Property.Grid.TypeEditorSqlParms(_item.testConnectionSql), v => _item.testConnectionSql = ((galrarix.Windows.Property.Grid.TypeEditorSqlParms)v).sqlCommand, typeof(galrarix.Windows.Property.Grid.TypeEditorSql));
            // The template's property values (server, database, user, password ...) that its connection string is
            // made from; an edit clears the string built before, so the next GetConnectionString uses it.
            foreach (galrarix.Schema.Property.Item property in _item.property.items)
            {
                // A local copy per iteration, so each pair of lambdas below is bound to its own
                // property.
                galrarix.Schema.Property.Item p = property;
                // The row type comes from GetDotNetDataType and the label joins the grid
                // description and the comment with ": "; protected values get the password editor.
                Row("Values", p.code, p.GetDotNetDataType(), p.descriptionPropertyGrid + ": " + p.comment.getText(), () => p.value, v => { p.value = v; _item.connectionString = ""; }, p.protect ? typeof(galrarix.Windows.Property.Grid.TypeEditorPassword) : null);
                // Relies on Row having just appended this property's row as the last entry; its
                // attributes are replaced by PasswordPropertyText Yes so the grid masks the value.
                if (p.protect) _bag.Properties[_bag.Properties.Count - 1].Attributes = new Attribute[] { System.ComponentModel.PasswordPropertyTextAttribute.Yes };
            }
        }
    }
}
