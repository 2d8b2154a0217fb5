/*
 * Adapts one process item to a property grid. The constructor fills a Bag with Specs for ID, Code,
 * Description, Comments and Enabled, and wires the Bag's GetValue and SetValue events to _GetValue
 * and _SetValue. The grid then reads and writes the item only through those handlers, which switch
 * on the property name, so every Spec name has to match a Key constant. After any write, each tree
 * node in the supplied list is refreshed from the item, so tree labels follow edits. Failures in
 * any step are logged and swallowed rather than thrown.
 */
using System;
using System.Collections.Generic;
using galrarix.Types;
using galrarix.Windows.Property.Grid;
using System.Windows.Forms;
using galrarix.Schema.Process;
using System.ComponentModel;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Holds no values of its own: the grid sees _bag, and every value is fetched from or stored on
    /// _processItem by the two handlers.
    /// </summary>
    public class ProcessItem
    {
        /// <summary>
        /// The object a property grid binds to; its Specs are added once in the constructor, and
        /// its values come from the event handlers rather than being kept in the Bag.
        /// </summary>
        public Bag _bag;
        public galrarix.Schema.Process.Item _processItem;

        /// <summary>
        /// Narrowed language choice used for Category when the parent reports scripting-only, so
        /// the value handed out is of this type instead of the full Category enum.
        /// </summary>
        private enum ScriptOnly
        {
            VBasic,
            CSharp
        }

        /// <summary>
        /// Tree nodes to re-render after every write; may be null, in which case no refresh
        /// happens.
        /// </summary>
        private List<TreeNode> _treeNodeUpdateList;
        /// <summary>
        /// Each Key constant is both a Spec display name and a switch label in the handlers;
        /// renaming one side only makes that property read and write nothing.
        /// </summary>
        private const string KeyID = "ID";
        private const string KeyCategory = "Category";
        private const string KeyCode = "Code";
        private const string KeyDescription = "Description";
        private const string KeyComments = "Comments";
        private const string KeyEnabled = "Enabled";

        public ProcessItem(galrarix.Schema.Process.Item processItem, List<TreeNode> treeNodeUpdateList)
        {
            try
            {
                String Group = "";

                _treeNodeUpdateList = treeNodeUpdateList;
                _bag = new galrarix.Windows.Property.Grid.Bag();
                _processItem = processItem;

                // Handlers are attached before any Spec is added; the Bag raises them for reads
                // and writes of its properties.
                _bag.GetValue += (new galrarix.Windows.Property.Grid.SpecEventHandler(_GetValue));
                _bag.SetValue += (new galrarix.Windows.Property.Grid.SpecEventHandler(_SetValue));

                Group = "Attributes";

                Spec spec = new galrarix.Windows.Property.Grid.Spec(KeyID, typeof(System.Guid), Group, "This ID helps the system uniquely identify this object and should never be changed.");
                // ReadOnly keeps ID from being edited in the grid, though _SetValue still accepts
                // a KeyID value if one arrives.
                spec.Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
                _bag.Properties.Add(spec);

                // The Code help text is chosen from the category at construction time and is not
                // rebuilt if the category changes later.
                string codeDesc = "Unique short code to identify the Process Item.";

                // For CSharp the extra guidance is appended to the base text; for the two SQL
                // categories below the text is replaced outright, because there the code names a
                // state value.
                if (_processItem.category == galrarix.Schema.Process.Item.Category.CSharp)
                {
                    codeDesc += " Note if ASYNC logic is required append _Async to the code. If the Process is bound to Writeback Pre-Process you can speed up execution by appending SuppressLoadValues to the Code to suppress the loading of data which may not be used by the JavaScript if any";
                }
                else if (_processItem.category == galrarix.Schema.Process.Item.Category.SqlStateValues)
                {
                    // The leading '!' described here is the marker that _SetValue treats specially
                    // when storing Code.
                    codeDesc = "Code will be the name of the State Value when referencing it.\r\nIf the code is MyCompany then the state value will be {=MyCompany}\r\nTo update existing values place a '!' on the front of the code e.g. !MyCompany";
                }
                else if (_processItem.category == galrarix.Schema.Process.Item.Category.SqlCommand)
                {
                    codeDesc = "Enter a unique code.  For the contents the first column of the SQL results will be the State Value name. If you want to update existing values instead of creating, place a '!' on the front e.g. select '!StateValueName',1 as \"Index\",'ABC' as \"Desc\"";
                }

                spec = new galrarix.Windows.Property.Grid.Spec(KeyCode, typeof(String), Group, codeDesc);
                _bag.Properties.Add(spec);

                _bag.Properties.Add(new galrarix.Windows.Property.Grid.Spec(KeyDescription, typeof(String), Group, KeyDescription));
                // Comments gets a TypeEditorText editor type, unlike the plain-string Description.
                _bag.Properties.Add(new galrarix.Windows.Property.Grid.Spec(KeyComments, typeof(String), Group, KeyComments, null, typeof(galrarix.Windows.Property.Grid.TypeEditorText), ""));
                _bag.Properties.Add(new galrarix.Windows.Property.Grid.Spec(KeyEnabled, typeof(Boolean), Group, "When a process item is disabled, it will not be compiled or executed"));
            }
            catch (Exception e)
            {
                // A failure here leaves the object alive with a partly filled Bag; later reads and
                // writes still go through the handlers.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Answers a grid read by copying the matching _processItem field into e.Value; a name that
        /// matches no case leaves e.Value untouched.
        /// </summary>
        private void _GetValue(object sender, SpecEventArgs e)
        {
            try
            {
                switch (e.Property.Name)
                {
                    case KeyID: 
                        e.Value = _processItem.ID;
                        break;
                    case KeyCategory:
                        // Under a scripting-only parent the category is shown as a ScriptOnly
                        // value so only the two languages can be picked.
                        if (_processItem.parent.IsScriptingOnly())
                        {
                            switch (_processItem.category)
                            {
                                case galrarix.Schema.Process.Item.Category.VBasic:
                                    {
                                        e.Value = ScriptOnly.VBasic;
                                    }
                                    break;
                                case galrarix.Schema.Process.Item.Category.CSharp:
                                    {
                                        e.Value = ScriptOnly.CSharp;
                                    }
                                    break;
                                // Any other category under a scripting-only parent is coerced on
                                // read: both the shown value and the stored category become the
                                // grandparent's default language, so this read changes the model.
                                // Example: a SqlCommand item with default VBasic reads as VBasic
                                // and is stored as VBasic; any non-VBasic default gives CSharp.
                                default:
                                    if (_processItem.parent.parent.scripting.defaultLanguage == galrarix.Types.Scripting.Language.VBasic)
                                    {
                                        e.Value = ScriptOnly.VBasic;
                                        _processItem.category = galrarix.Schema.Process.Item.Category.VBasic;
                                    }
                                    else
                                    {
                                        e.Value = ScriptOnly.CSharp;
                                        _processItem.category = galrarix.Schema.Process.Item.Category.CSharp;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Outside scripting-only mode the stored Category is shown unchanged.
                            e.Value = _processItem.category;
                        }
                        break;
                    case KeyCode:
                        e.Value = _processItem.code;
                        break;
                    case KeyDescription:
                        e.Value = _processItem.description;
                        break;
                    case KeyComments:
                        e.Value = _processItem.comment;
                        break;
                    case KeyEnabled:
                        e.Value = _processItem.enabled;
                        break;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Applies a grid write to _processItem by property name, then refreshes the listed tree
        /// nodes; any exception, including a failed cast of e.Value, is logged and skips the
        /// refresh.
        /// </summary>
        private void _SetValue(object sender, SpecEventArgs e)
        {
            try
            {
                switch (e.Property.Name)
                {
                    case KeyID:
                        _processItem.ID = ((Guid)e.Value);
                        break;
                    case KeyCategory:
                        if (_processItem.parent.IsScriptingOnly())
                        {
                            // The value coming back here is a ScriptOnly, mapped back onto
                            // Category; an unexpected value falls back to CSharp.
                            switch ((ScriptOnly)e.Value)
                            {
                                case ScriptOnly.VBasic:
                                    _processItem.category = galrarix.Schema.Process.Item.Category.VBasic;
                                    break;
                                case ScriptOnly.CSharp:
                                    _processItem.category = galrarix.Schema.Process.Item.Category.CSharp;
                                    break;
                                default:
                                    _processItem.category = galrarix.Schema.Process.Item.Category.CSharp;
                                    break;
                            }
                        }
                        else
                        {
                            // Here e.Value must already be a Category, or the cast throws and the
                            // write is only logged.
                            _processItem.category = (galrarix.Schema.Process.Item.Category)e.Value;
                        }
                        break;
                    case KeyCode:
                        // The value is trimmed before the '!' test, so ' !Name' counts as the
                        // update marker; the '!' is then written explicitly ahead of the groomed
                        // text rather than left to CodeGroomForInvalidChars.
                        if (e.Value.ToString().Trim().StartsWith("!"))
                        {
                            _processItem.code = "!" + galrarix.Library.Strings.CodeGroomForInvalidChars(e.Value.ToString().Trim());
                        }
                        else
                        {
                            _processItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(e.Value.ToString().Trim());
                        }
                        break;
                    case KeyDescription:
                        // Description and Comments are stored trimmed; a null value throws on Trim
                        // and the write is only logged.
                        _processItem.description = ((String)e.Value).Trim();
                        break;
                    case KeyComments:
                        _processItem.comment = ((String)e.Value).Trim();
                        break;
                    case KeyEnabled:
                        _processItem.enabled = ((Boolean)e.Value);
                        break;
                }

                // Runs after every successful write, whichever property changed, re-rendering each
                // listed node from the item via TreeNodeSet.
                if (_treeNodeUpdateList != null)
                {
                    for (int i = 0; i < _treeNodeUpdateList.Count; i++)
                    {
                        TreeNode treeNode = _treeNodeUpdateList[i];

                        _processItem.TreeNodeSet(treeNode);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported with the class and method name and not rethrown, so the grid
                // keeps running.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

    }
}
