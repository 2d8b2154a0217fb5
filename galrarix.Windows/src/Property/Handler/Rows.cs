using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using galrarix.Windows.Property.Grid;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Grid adapter whose rows each read and write one member of the object shown (a row without a
    /// writer is read-only). After an edit the bag is marked for saving and the object's tree nodes are
    /// refreshed through NodeSet.
    /// </summary>
    public abstract class Rows
    {
        public Bag _bag = new Bag();
        protected List<TreeNode> _treeNodeUpdateList;
        private Dictionary<string, Func<object>> _getters = new Dictionary<string, Func<object>>();
        private Dictionary<string, Action<object>> _setters = new Dictionary<string, Action<object>>();

        protected Rows(List<TreeNode> treeNodeUpdateList)
        {
            _treeNodeUpdateList = treeNodeUpdateList;
            _bag.GetValue += new SpecEventHandler(_GetValue);
            _bag.SetValue += new SpecEventHandler(_SetValue);
        }

        protected void Row(string group, string key, Type type, string description, Func<object> get, Action<object> set)
        {
            Row(group, key, type, description, get, set, null);
        }

        protected void Row(string group, string key, Type type, string description, Func<object> get, Action<object> set, Type editorType)
        {
            Spec spec = new Spec(key, type, group, description, null, editorType, "");
            if (set == null) spec.Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
            _bag.Properties.Add(spec);
            _getters[key] = get;
            if (set != null) _setters[key] = set;
        }

        /// <summary>
        /// A description (free text or a dictionary entry of the product), edited in the description editor.
        /// </summary>
        protected void RowDescription(string group, string key, string help, galrarix.Schema.Product.Item productItem, Func<galrarix.Schema.Description> get, Action<galrarix.Schema.Description> set)
        {
            Row(group, key, typeof(galrarix.Schema.Dictionary.DetailsEdit), help,
                () => new galrarix.Schema.Dictionary.DetailsEdit(productItem, get()),
                set == null ? (Action<object>)null : v => set(((galrarix.Schema.Dictionary.DetailsEdit)v).description),
                typeof(TypeEditorDescripton));
        }

        /// <summary>The object's tree node shows its new state.</summary>
        protected virtual void NodeSet(TreeNode node) { }

        private void _GetValue(object sender, SpecEventArgs e)
        {
            try
            {
                e.Value = _getters[e.Property.Name]();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void _SetValue(object sender, SpecEventArgs e)
        {
            try
            {
                Action<object> set;
                if (!_setters.TryGetValue(e.Property.Name, out set)) return;
                set(e.Value);
                _bag.saveRequired = true;
                if (_treeNodeUpdateList == null) return;
                foreach (TreeNode node in _treeNodeUpdateList) NodeSet(node);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
