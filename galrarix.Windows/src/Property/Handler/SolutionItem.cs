/*
 * Exposes one solution item as rows of the property grid, grouped under Attributes and Behaviour.
 * Each row pairs a getter and a setter that read and write the wrapped item directly, so grid
 * edits change the item at once. Descriptions and the suppress condition are edited against the
 * product item found three parent levels up. NodeSet hands a tree node to the item so the item can
 * update its own node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a solution item: ID, code, descriptions, comments, host environment, URL address, icon, enabled, visibility and suppress condition.
    /// </summary>
    public class SolutionItem : Rows
    {
        private galrarix.Schema.Solution.Item _item;

        public SolutionItem(galrarix.Schema.Solution.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // Walks parent, then its parent, then one more level; it stays null when either of the
            // first two links is missing, and the descriptions and suppress condition then get a
            // null product item.
            galrarix.Schema.Product.Item productItem = item.parent != null && item.parent.parent != null ? item.parent.parent.parent : null;
            // No setter is passed, so the grid has nothing to write the ID back through.
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            // The typed code is trimmed and then groomed by CodeGroomForInvalidChars before it is
            // stored, so what is saved can differ from what was typed.
            Row("Attributes", "Code", typeof(string), "Unique short code of the item", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            RowDescription("Attributes", "Description", "Description", productItem, () => _item.description, d => _item.description = d);
            RowDescription("Attributes", "DescriptionExtended", "Longer description", productItem, () => _item.descriptionExt, d => _item.descriptionExt = d);
            Row("Attributes", "Comments", typeof(string), "Comments", () => _item.comment, v => _item.comment = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            // The row type is the runtime type of the current value, so the grid offers that
            // enum's values; the setter casts back to HostEnvironment.
            Row("Behaviour", "HostEnvironment", _item.hostEnvironment.GetType(), "Where the item runs", () => _item.hostEnvironment, v => _item.hostEnvironment = (galrarix.Schema.Solution.HostEnvironment)v);
            Row("Behaviour", "UrlAddress", typeof(string), "Address the item opens", () => _item.UrlAddress, v => _item.UrlAddress = v.ToString().Trim());
            Row("Behaviour", "CustomIcon", _item.customIcon.GetType(), "Icon of the item", () => _item.customIcon, v => _item.customIcon = (galrarix.Schema.Solution.Item.CustomIcon)v);
            Row("Behaviour", "Enabled", typeof(bool), "A disabled item is not offered.", () => _item.enabled, v => _item.enabled = (bool)v);
            Row("Behaviour", "Visible", typeof(bool), "A hidden item is not shown.", () => _item.visible, v => _item.visible = (bool)v);
            // The getter wraps the stored expression text in a fresh TypeEditorExpressionParms on
            // every read, with the product item for context; the setter keeps only the string form
            // of the edited value.
            Row("Behaviour", "SuppressCondition", typeof(galrarix.Windows.Property.Grid.TypeEditorExpressionParms), "Expression that hides the item when true", () => new galrarix.Windows.Property.Grid.TypeEditorExpressionParms(_item.suppressCondition, productItem, true), v => _item.suppressCondition = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorExpression));
        }

        /// <summary>
        /// Passes the node to the item's own TreeNodeSet, which redraws the node from the item's
        /// current values.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
