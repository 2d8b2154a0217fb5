/*
 * Exposes one schema property item as grid rows, each grouped under Attributes, Behaviour, Value
 * or Validation and bound to that item through a getter and setter lambda. The tree-node update
 * list is handed to the Rows base, and NodeSet passes a tree node on to the item itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a product property: ID, code, data type, group, description, comments, visibility, protection, encryption, value and default value, and its validation.
    /// </summary>
    public class PropertyItem : Rows
    {
        /// <summary>
        /// Every row lambda reads and writes this field, so it is assigned before any row is built.
        /// </summary>
        private galrarix.Schema.Property.Item _item;

        public PropertyItem(galrarix.Schema.Property.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            _item = item;
            // The product item is the property's grandparent, and it is null when the property has
            // no parent; the description rows receive it.
            galrarix.Schema.Product.Item productItem = item.parent != null ? item.parent.parent : null;
            // The ID row is the only one given null instead of a setter.
            Row("Attributes", "ID", typeof(Guid), "This ID helps the system uniquely identify this object and should never be changed.", () => _item.ID, null);
            // The edited value is turned into a string and trimmed, then passed to
            // CodeGroomForInvalidChars before it is stored.
            Row("Attributes", "Code", typeof(string), "Unique short code of the property", () => _item.code, v => _item.code = galrarix.Library.Strings.CodeGroomForInvalidChars(v.ToString().Trim()));
            // The row type comes from the runtime type of the current data type value, and the
            // same applies to ValidationCategory.
            Row("Attributes", "DataType", _item.dataType.GetType(), "Data type of the value", () => _item.dataType, v => _item.dataType = (galrarix.Schema.Property.DataType)v);
            RowDescription("Attributes", "Group", "Group the property is listed under", productItem, () => _item.group, d => _item.group = d);
            RowDescription("Attributes", "Description", "Description", productItem, () => _item.description, d => _item.description = d);
            RowDescription("Attributes", "Comments", "Comments", productItem, () => _item.comment, d => _item.comment = d);
            Row("Behaviour", "Visible", typeof(bool), "A hidden property is not listed.", () => _item.visible, v => _item.visible = (bool)v);
            Row("Behaviour", "Protect", typeof(bool), "The value is shown masked.", () => _item.protect, v => _item.protect = (bool)v);
            Row("Behaviour", "Encrypt", typeof(bool), "The value is stored encrypted.", () => _item.encrypt, v => _item.encrypt = (bool)v);
            // The value is shown through FormatObject, but the edited object is stored in valueRaw
            // exactly as it arrives.
            Row("Value", "Value", typeof(string), "Value", () => galrarix.Library.Strings.FormatObject(_item.valueRaw), v => _item.valueRaw = v);
            Row("Value", "DefaultValue", typeof(string), "Value used when none is set", () => galrarix.Library.Strings.FormatObject(_item.valueRawDefault), v => _item.valueRawDefault = v);
            Row("Validation", "ValidationCategory", _item.validationCategory.GetType(), "How the value is checked", () => _item.validationCategory, v => _item.validationCategory = (galrarix.Schema.Property.ValidationCategory)v);
            Row("Validation", "ValidationExpression", typeof(string), "Expression the value must meet", () => _item.validationExpression, v => _item.validationExpression = v.ToString());
            RowDescription("Validation", "ValidationErrorMessage", "Message shown when the check fails", productItem, () => _item.validationErrorMessage, d => _item.validationErrorMessage = d);
        }

        /// <summary>
        /// The item applies its own state to the given node.
        /// </summary>
        protected override void NodeSet(TreeNode node)
        {
            _item.TreeNodeSet(node);
        }
    }
}
