/*
 * Exposes a data model product's editable details in the grid as getter and setter rows. Both
 * codes are trimmed and groomed, the description row gets the product itself as context, the
 * version is shown as text without a setter, and the history uses the multi-line text editor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a data model product: ID, code, sub code, descriptions, version, extension and history.
    /// </summary>
    public class ProductDetails : Rows
    {
        private galrarix.Schema.Product.Item _item;

        public ProductDetails(galrarix.Schema.Product.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            Row("Attributes", "Code", typeof(string), "Unique short code of the product", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            // Groomed like Code, so both codes follow the same character rules.
            Row("Attributes", "CodeSub", typeof(string), "Sub code, for several copies of one product", () => _item.codeSub, v => _item.codeSub = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            // The product passes itself as the description's context.
            RowDescription("Attributes", "Description", "Description", _item, () => _item.description, d => _item.description = d);
            // Shown through ToString with no setter, so the version is not changed here.
            Row("Attributes", "Version", typeof(string), "Version of the data model", () => _item.version.ToString(), null);
            Row("Attributes", "ExtensionToProduct", typeof(string), "Code of the product this one extends", () => _item.extensionToProduct, v => _item.extensionToProduct = v.ToString().Trim());
            Row("Attributes", "History", typeof(string), "Change history", () => _item.history, v => _item.history = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
        }
    }
}
