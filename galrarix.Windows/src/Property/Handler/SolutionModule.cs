/*
 * Exposes one solution module as property-grid rows whose getters and setters read and write the
 * wrapped module directly. The product item, two parent levels up, gives context for editing the
 * descriptions. ID and Category are shown without setters, and NodeSet lets the module update its
 * own tree node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a solution module: ID, category, code, descriptions, comments and enabled.
    /// </summary>
    public class SolutionModule : Rows
    {
        private galrarix.Schema.Solution.Module _item;

        public SolutionModule(galrarix.Schema.Solution.Module item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // Two levels up, not three as for a solution item; it is null when the module has no
            // parent.
            galrarix.Schema.Product.Item productItem = item.parent != null ? item.parent.parent : null;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            // The row type comes from the category value's runtime type, and no setter is passed,
            // so the category is shown but not written back.
            Row("Attributes", "Category", _item.category.GetType(), "Kind of module", () => _item.category, null);
            // Trimmed, then groomed for invalid characters before it is stored.
            Row("Attributes", "Code", typeof(string), "Unique short code of the module", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            RowDescription("Attributes", "Description", "Description", productItem, () => _item.description, d => _item.description = d);
            RowDescription("Attributes", "DescriptionExtended", "Longer description", productItem, () => _item.descriptionExt, d => _item.descriptionExt = d);
            Row("Attributes", "Comments", typeof(string), "Comments", () => _item.comment, v => _item.comment = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            Row("Behaviour", "Enabled", typeof(bool), "A disabled module is not offered.", () => _item.enabled, v => _item.enabled = (bool)v);
        }

        /// <summary>
        /// Lets the module repaint its tree node through its own TreeNodeSet.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
