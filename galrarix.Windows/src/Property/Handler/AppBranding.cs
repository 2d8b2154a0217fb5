/*
 * Shows the application's branding settings in the property grid by registering one row per
 * setting with the base class. Each row pairs a getter lambda with a setter lambda on the held
 * branding object. Rows are grouped into Branding, Contact and Logon; names and descriptions are
 * stored as typed, web and e-mail addresses are trimmed, and the five logon flags live under the
 * item's options. Edits change the item in memory, and the save handler assigned last writes the
 * whole item out and clears the pending-save flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of the application's branding: names, company, copyright, description, web address and e-mail addresses, and the logon window options; saved when the grid is left after an edit.
    /// </summary>
    public class AppBranding : Rows
    {
        /// <summary>
        /// The settings object that every row's lambdas read and write; it is the instance passed
        /// in, so edits land on the caller's object.
        /// </summary>
        private galrarix.Client.Settings.App.Branding _item;

        public AppBranding(galrarix.Client.Settings.App.Branding item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Branding", "Name", typeof(string), "Application name", () => _item.name, v => _item.name = v.ToString());
            Row("Branding", "NameLong", typeof(string), "Full application name", () => _item.nameLong, v => _item.nameLong = v.ToString());
            Row("Branding", "Company", typeof(string), "Company", () => _item.company, v => _item.company = v.ToString());
            Row("Branding", "Copyright", typeof(string), "Copyright", () => _item.copyright, v => _item.copyright = v.ToString());
            Row("Branding", "Description", typeof(string), "Description", () => _item.description, v => _item.description = v.ToString());
            // Addresses are trimmed so stray spaces typed in the grid are not stored; the name and
            // description rows above keep the text exactly as entered.
            Row("Branding", "Url", typeof(string), "Web address", () => _item.url, v => _item.url = v.ToString().Trim());
            Row("Contact", "Email", typeof(string), "E-mail address", () => _item.email, v => _item.email = v.ToString().Trim());
            Row("Contact", "Support", typeof(string), "Customer support e-mail address", () => _item.support, v => _item.support = v.ToString().Trim());
            Row("Contact", "Contact", typeof(string), "Sales and business e-mail address", () => _item.contact, v => _item.contact = v.ToString().Trim());
            // The setter casts the grid value straight to bool, which relies on the row being
            // declared with typeof(bool).
            Row("Logon", "ShowIcon", typeof(bool), "The logon window shows the icon.", () => _item.options.showOnLogonIcon, v => _item.options.showOnLogonIcon = (bool)v);
            Row("Logon", "ShowCopyright", typeof(bool), "The logon window shows the copyright.", () => _item.options.showOnLogonCopyRight, v => _item.options.showOnLogonCopyRight = (bool)v);
            Row("Logon", "ShowProductName", typeof(bool), "The logon window shows the product name.", () => _item.options.showOnLogonProductName, v => _item.options.showOnLogonProductName = (bool)v);
            Row("Logon", "ShowCompany", typeof(bool), "The logon window shows the company.", () => _item.options.showOnLogonCompany, v => _item.options.showOnLogonCompany = (bool)v);
            Row("Logon", "ShowVersion", typeof(bool), "The logon window shows the version.", () => _item.options.showOnLogonVersion, v => _item.options.showOnLogonVersion = (bool)v);
            // Assigned after the rows, using the _bag set up by the base constructor;
            // SerializeWrite writes all fields at once, then saveRequired is reset so the same
            // edits are not written again.
            _bag.SaveValues = (sender, e) => { _item.SerializeWrite(); _bag.saveRequired = false; };
        }
    }
}
