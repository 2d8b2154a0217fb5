/*
 * Binds one process module to a property grid in the same way ProcessItem binds an item. The
 * constructor fills a Bag with ID, Code, Description, Comments and Enabled Specs and wires the
 * Bag's GetValue and SetValue events to _GetValue and _SetValue. Reads copy module fields into the
 * event value; writes trim or groom the input, store it on _processModule, then refresh every node
 * in the tree-node list. A module for which IsSystem() is true gets a read-only Code.
 */
using System;
using System.Collections.Generic;
using galrarix.Schema.Process;
using galrarix.Windows.Property.Grid;
using System.Windows.Forms;
using System.ComponentModel;

namespace galrarix.Windows.Property.Handler
{
    public class ProcessModule
    {
        public Bag _bag;
        public galrarix.Schema.Process.Module _processModule;

        /// <summary>
        /// Nodes re-rendered after each write; null means no refresh.
        /// </summary>
        private List<TreeNode> _treeNodeUpdateList;
        /// <summary>
        /// These constants are both the grid display names and the handler switch labels, so the
        /// two must stay identical.
        /// </summary>
        private const string KeyID = "ID";
        private const string KeyCode = "Code";
        private const string KeyDescription = "Description";
        private const string KeyComments = "Comments";
        private const string KeyEnabled = "Enabled";

        public ProcessModule(galrarix.Schema.Process.Module processModule, List<TreeNode> treeNodeUpdateList)
        {
            try
            {
                String Group = "";

                _treeNodeUpdateList = treeNodeUpdateList;
                _bag = new galrarix.Windows.Property.Grid.Bag();
                _processModule = processModule;

                _bag.GetValue += (new galrarix.Windows.Property.Grid.SpecEventHandler(_GetValue));
                _bag.SetValue += (new galrarix.Windows.Property.Grid.SpecEventHandler(_SetValue));

                Group = "Attributes";

                // ReadOnly keeps ID uneditable in the grid, though _SetValue would still store one
                // if given.
                Spec spec = new galrarix.Windows.Property.Grid.Spec(KeyID, typeof(System.Guid), Group, "This ID helps the system uniquely identify this object and should never be changed.");
                spec.Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
                _bag.Properties.Add(spec);

                spec = new galrarix.Windows.Property.Grid.Spec(KeyCode, typeof(String), Group, "Unique short code to identify the process");

                // The read-only flag on Code is decided once, when the Bag is built.
                if (processModule.IsSystem())
                {
                    // Assigning here replaces the Spec's attribute array; Code has no other
                    // attributes to lose.
                    spec.Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
                }

                _bag.Properties.Add(spec);


                _bag.Properties.Add(new galrarix.Windows.Property.Grid.Spec(KeyDescription, typeof(String), Group, KeyDescription));
                _bag.Properties.Add(new galrarix.Windows.Property.Grid.Spec(KeyComments, typeof(String), Group, KeyComments, null, typeof(galrarix.Windows.Property.Grid.TypeEditorText), ""));
                // Enabled is a plain Boolean shown with the default editor.
                _bag.Properties.Add(new galrarix.Windows.Property.Grid.Spec(KeyEnabled, typeof(Boolean), Group, "When a process module is disabled, none of it's sub processes will be compiled or executed."));
            }
            catch (Exception e)
            {
                // A failure leaves a partly filled Bag; the error is logged, not thrown.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Copies the matching module field into e.Value; unknown names leave e.Value untouched.
        /// </summary>
        private void _GetValue(object sender, SpecEventArgs e)
        {
            try
            {
                switch (e.Property.Name)
                {
                    case KeyID: 
                        e.Value = _processModule.ID;
                        break;
                    case KeyCode:
                        e.Value = _processModule.code;
                        break;
                    case KeyDescription:
                        e.Value = _processModule.description;
                        break;
                    case KeyComments:
                        e.Value = _processModule.comment;
                        break;
                    case KeyEnabled:
                        e.Value = _processModule.enabled;
                        break;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores a grid edit on _processModule and then refreshes the tree nodes; a failed cast or
        /// null Trim is logged and skips the refresh.
        /// </summary>
        private void _SetValue(object sender, SpecEventArgs e)
        {
            try
            {
                switch (e.Property.Name)
                {
                    case KeyID:
                        _processModule.ID = ((Guid)e.Value);
                        break;
                    case KeyCode:
                        // Code is trimmed then groomed; unlike ProcessItem there is no special
                        // handling of a leading '!'.
                        _processModule.code = galrarix.Library.Strings.CodeGroomForInvalidChars(e.Value.ToString().Trim());
                        break;
                    case KeyDescription:
                        // Description and Comments are stored trimmed; a null value throws on
                        // Trim.
                        _processModule.description = ((String)e.Value).Trim();
                        break;
                    case KeyComments:
                        _processModule.comment = ((String)e.Value).Trim();
                        break;
                    case KeyEnabled:
                        _processModule.enabled = ((Boolean)e.Value);
                        break;
                }

                // Runs after any successful write, re-rendering each listed node from the module
                // via TreeNodeSet.
                if (_treeNodeUpdateList != null)
                {
                    for (int i = 0; i < _treeNodeUpdateList.Count; i++)
                    {
                        TreeNode treeNode = _treeNodeUpdateList[i];

                        _processModule.TreeNodeSet(treeNode);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

    }
}
