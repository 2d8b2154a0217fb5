/*
 * Exposes an include file in the grid as rows of getter and setter lambdas on the item. ID,
 * category and last-modified time are shown without setters, the code is groomed, file name and
 * directory are trimmed, and the tier location is edited as its enum. NodeSet passes the tree node
 * to the item so it can update itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of an include file: ID, code, category, description, file name, directory, tier, comments, enabled and visibility.
    /// </summary>
    public class IncludeFileItem : Rows
    {
        private galrarix.Schema.IncludeFile.Item _item;

        public IncludeFileItem(galrarix.Schema.IncludeFile.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            Row("Attributes", "Code", typeof(string), "Unique short code of the file", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            // Typed by the value's runtime type; with no setter the kind of file stays as loaded.
            Row("Attributes", "Category", _item.category.GetType(), "Kind of file", () => _item.category, null);
            RowDescription("Attributes", "Description", "Description", _item.parent, () => _item.description, d => _item.description = d);
            Row("Attributes", "FileName", typeof(string), "File name", () => _item.fileName, v => _item.fileName = v.ToString().Trim());
            Row("Attributes", "Directory", typeof(string), "Folder of the file", () => _item.directory, v => _item.directory = v.ToString().Trim());
            // No setter, so the time is only shown and follows whatever the item holds.
            Row("Attributes", "LastModified", typeof(DateTime), "Last change of the file", () => _item.lastModified, null);
            Row("Attributes", "Comments", typeof(string), "Comments", () => _item.comment, v => _item.comment = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            // An enum row typed by the current value, cast back to TierLocation on edit.
            Row("Behaviour", "TierLocation", _item.tierLocation.GetType(), "Where the file is used", () => _item.tierLocation, v => _item.tierLocation = (galrarix.Schema.IncludeFile.TierLocation)v);
            Row("Behaviour", "Enabled", typeof(bool), "A disabled file is not used.", () => _item.enabled, v => _item.enabled = (bool)v);
            Row("Behaviour", "Visible", typeof(bool), "A hidden file is not listed.", () => _item.visible, v => _item.visible = (bool)v);
        }

        /// <summary>
        /// Hands the tree node to the item's TreeNodeSet.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
