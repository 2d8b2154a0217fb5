/*
 * Exposes a folder of the data model in the grid as getter and setter rows. The editMode flag
 * decides whether code and description are writable; comments, visibility, suppress condition and
 * lock stay editable either way. The suppress condition opens the expression editor with the
 * folder's parent as context.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a data model folder: ID, code, description, comments, visibility, suppress condition and lock.
    /// </summary>
    public class Folder : Rows
    {
        private galrarix.Schema.Folder.Item _item;

        /// <summary>
        /// With editMode false, the code and description rows receive a null setter, so those two
        /// cannot be written back.
        /// </summary>
        public Folder(galrarix.Schema.Folder.Item item, bool editMode, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            // The cast on null gives the conditional a type both branches share; without it the
            // lambda and null could not be combined.
            Row("Attributes", "Code", typeof(string), "Unique short code of the folder", () => _item.code, editMode ? v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()) : (Action<object>)null);
            RowDescription("Attributes", "Description", "Description", _item.parent, () => _item.description, editMode ? d => _item.description = d : (Action<galrarix.Schema.Description>)null);
            Row("Attributes", "Comments", typeof(string), "Comments", () => _item.comment, v => _item.comment = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            Row("Behaviour", "Visible", typeof(bool), "A hidden folder is not shown to users.", () => _item.visible, v => _item.visible = (bool)v);
            // The expression editor gets the current condition, the parent and true, built anew on
            // each read.
            Row("Behaviour", "SuppressCondition", typeof(galrarix.Windows.Property.Grid.TypeEditorExpressionParms), "Expression that hides the folder when true", () => new galrarix.Windows.Property.Grid.TypeEditorExpressionParms(_item.suppressCondition, _item.parent, true), v => _item.suppressCondition = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorExpression));
            Row("Behaviour", "Locked", typeof(bool), "A locked folder cannot be changed.", () => _item.locked, v => _item.locked = (bool)v);
        }

        /// <summary>
        /// Lets the folder update its tree node through TreeNodeSet.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
