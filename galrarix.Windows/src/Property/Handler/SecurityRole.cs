/*
 * Exposes a security role in the grid as getter and setter rows bound to the role passed in.
 * Group, code and category are trimmed, the restriction paths and values use the multi-line text
 * editor, and three flags under Security set whom the role reaches and when it applies.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter of a security role: its code, the fields it restricts ([product,table,field] a line), the values
    /// they are restricted to, and whom it applies to besides its users and groups (everyone as a default role, not
    /// administrators when they are excluded).
    /// </summary>
    public class SecurityRole : Rows
    {
        /// <summary>
        /// No field holds the role; each lambda captures the item parameter, so edits go straight
        /// to that object.
        /// </summary>
        public SecurityRole(galrarix.Query.SecurityRole.Item item, List<TreeNode> treeNodeUpdateList)
            : base(treeNodeUpdateList)
        {
            // The full code is group.code, as the row text says, so both parts are trimmed to keep
            // spaces out of it.
            Row("Attributes", "Group", typeof(string), "Group of the role (its code is group.code)", () => item.group, v => item.group = v.ToString().Trim());
            Row("Attributes", "Code", typeof(string), "Role code", () => item.code, v => item.code = v.ToString().Trim());
            Row("Attributes", "Description", typeof(string), "Description", () => item.description, v => item.description = v.ToString());
            Row("Attributes", "Category", typeof(string), "Category (query options can pick roles by category)", () => item.category, v => item.category = v.ToString().Trim());
            Row("Attributes", "Enabled", typeof(bool), "The role is applied.", () => item.enabled, v => item.enabled = (bool)v);
            Row("Attributes", "Comments", typeof(string), "Comments", () => item.comments, v => item.comments = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            // One [product,table,field] path per line, edited in the multi-line text editor and
            // stored as entered.
            Row("Restriction", "CodePaths", typeof(string), "Fields restricted, one [product,table,field] a line", () => item.codePaths, v => item.codePaths = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            // Stored untrimmed, as comma-separated values such as North,East.
            Row("Restriction", "Mapping", typeof(string), "Values the fields are restricted to, e.g. North,East", () => item.mapping, v => item.mapping = v.ToString(), typeof(galrarix.Windows.Property.Grid.TypeEditorText));
            // These three flags are stored on item.security, not on the role itself.
            Row("Security", "Default", typeof(bool), "The role applies to every user that no other role restricts.", () => item.security.isDefault, v => item.security.isDefault = (bool)v);
            Row("Security", "AdminExclude", typeof(bool), "Administrators are not restricted.", () => item.security.adminExclude, v => item.security.adminExclude = (bool)v);
            Row("Security", "ApplyBasedOnFilter", typeof(bool), "Applied only when the query's options ask for it.", () => item.security.applyBasedOnFilter, v => item.security.applyBasedOnFilter = (bool)v);
        }
    }
}
