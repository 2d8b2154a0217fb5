using System;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// The service's designed forms, each opened in the Windows.FormDesigner editor.
    /// </summary>
    public class FormDesigner : ListWindow
    {
        private galrarix.FormDesigner.List _list;

        public FormDesigner(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Localization localization)
            : base(gateway, userSessionID, serviceCode)
        {
            _localization = localization ?? new Localization(gateway.server.languages.LocalizationCreate());
            this.Shown += new EventHandler(this.FormDesigner_Shown);
        }

        protected override string TitleCode { get { return "FormDesigner"; } }
        protected override string IconKey { get { return "FormDesigner"; } }

        /// <summary>A form (.fds) or form list (.fdslist) named by _openFile opens in the editor as a new form, each in turn.</summary>
        private void FormDesigner_Shown(object sender, EventArgs e)
        {
            if (_openFile.Length == 0) return;
            galrarix.FormDesigner.List forms = new galrarix.FormDesigner.List();
            if (_openFile.EndsWith(".fdslist", StringComparison.OrdinalIgnoreCase)) forms = forms.SerializeFileRead(_openFile);
            else forms.Add(new galrarix.FormDesigner.FormItem().SerializeFileRead(_openFile));
            _openFile = "";
            bool saved = false;
            foreach (galrarix.FormDesigner.FormItem formItem in forms.items) saved |= FormEdit(formItem, true);
            if (saved) Display();
        }

        protected override bool ItemsDisplay(out string errorMessage)
        {
            if (!_gateway.formDesigner.ListGet(_userSessionID, _serviceCode, false, false, false, out _list, out errorMessage)) return false;
            foreach (galrarix.FormDesigner.FormItem item in _list.items)
            {
                RowAdd(item, item.code, item.title, item.description);
            }
            return true;
        }

        protected override bool ItemEdit(object item)
        {
            galrarix.FormDesigner.FormItem formItem = item as galrarix.FormDesigner.FormItem;
            bool newMode = formItem == null;
            if (newMode)
            {
                formItem = new galrarix.FormDesigner.FormItem();
            }
            else
            {
                galrarix.FormDesigner.FormItem fullItem;
                if (_gateway.formDesigner.Find(_userSessionID, _serviceCode, formItem.id, true, false, false, out fullItem) && fullItem != null) formItem = fullItem;
            }
            return FormEdit(formItem, newMode);
        }

        private bool FormEdit(galrarix.FormDesigner.FormItem formItem, bool newMode)
        {
            using (galrarix.Windows.FormDesigner editor = new galrarix.Windows.FormDesigner(_gateway, _userSessionID, _serviceCode, formItem, _list, null, newMode))
            {
                return editor.ShowDialog(this) == DialogResult.OK;
            }
        }

        protected override bool ItemDelete(object item, out string errorMessage)
        {
            return _gateway.formDesigner.Delete(_userSessionID, _serviceCode, ((galrarix.FormDesigner.FormItem)item).id, out errorMessage);
        }
    }
}
