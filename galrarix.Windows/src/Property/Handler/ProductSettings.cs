using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a product's settings for a user, a group or the site: the settings record shown (user's, else group's, else the other), its sub code, state, permissions and other attributes.
    /// </summary>
    public class ProductSettings : Rows
    {
        private galrarix.Server.ProductSettings.Item _item;

        public ProductSettings(galrarix.Server.ProductSettings.DetailsEdit item, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
            : base(treeNodeUpdateList)
        {
            _item = item.user ?? item.group ?? item.other;
            Row("Attributes", "Category", _item.category.GetType(), "Whose settings these are", () => _item.category, null);
            Row("Attributes", "UserName", typeof(string), "User or group the settings belong to", () => _item.userName, null);
            Row("Attributes", "CodeSub", typeof(string), "Sub code of the product", () => _item.codeSub, v => _item.codeSub = v.ToString().Trim());
            Row("Access", "AccessGranted", typeof(bool), "The product may be opened.", () => _item.accessGranted, v => _item.accessGranted = (bool)v);
            Row("Access", "Disabled", typeof(bool), "The settings are not applied.", () => _item.disabled, v => _item.disabled = (bool)v);
            Row("Access", "AppPermissions", typeof(string), "Application permissions", () => _item.appPermissionsRaw, v => _item.appPermissionsRaw = v.ToString().Trim());
            Row("Access", "OtherAttributes", typeof(string), "Other attributes", () => _item.otherAttributes, v => _item.otherAttributes = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
        }
    }
}
