/*
 * Lists a service's visible Sellarenlised Query databases and lets the user add, open or delete
 * them through gateway calls. Adding and opening both go through ItemEdit, which leads into a
 * modal TableLookup dialog. That dialog inherits this window's select mode and _openFile. A caller
 * wanting a table sets _selectTableMode first and reads _selectTableUniqueCode once this window
 * closes with OK.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Windows.SellarenlisedQuery
{
    /// <summary>
    /// The service's Sellarenlised Query databases. New creates one, Edit opens its tables in TableLookup;
    /// in table-select mode the table chosen there is handed back in _selectTableUniqueCode.
    /// </summary>
    public class Database : galrarix.Windows.Lookup.ListWindow
    {
        public bool _selectTableMode = false;
        public string _selectTableUniqueCode = "";
        /// <summary>
        /// Not used here; passed on to every TableLookup opened.
        /// </summary>
        private galrarix.Query.Command.Item _seedQueryItem;

        public Database(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Query.Command.Item seedQueryItem)
            : base(gateway, userSessionID, serviceCode)
        {
            _seedQueryItem = seedQueryItem;
            _localization = new Localization(gateway.server.languages.LocalizationCreate());
        }

        protected override string TitleCode { get { return "SellarenlisedQuery"; } }
        protected override string IconKey { get { return "Processes"; } }

        protected override bool ItemsDisplay(out string errorMessage)
        {
            galrarix.SellarenlisedQuery.Database.List dbList;
            if (!_gateway.sellarenlisedQuery.DatabaseListGet(_userSessionID, _serviceCode, out dbList, out errorMessage)) return false;
            foreach (galrarix.SellarenlisedQuery.Database.Item item in dbList.items)
            {
                // Hidden databases get no row, so they cannot be opened or deleted from this list.
                if (item.visible) RowAdd(item, item.code, item.title, item.description);
            }
            return true;
        }

        protected override bool ItemEdit(object item)
        {
            galrarix.SellarenlisedQuery.Database.Item dbItem = item as galrarix.SellarenlisedQuery.Database.Item;
            string errorMessage;
            // Anything that is not a database item, including null, is treated as a request to
            // create a new database.
            if (dbItem == null)
            {
                // The input is trimmed, so an empty or whitespace-only code cancels creation.
                string code = Microsoft.VisualBasic.Interaction.InputBox(_localization.GetText("Code"), this.Text, "").Trim();
                if (code.Length == 0) return false;
                dbItem = new galrarix.SellarenlisedQuery.Database.Item();
                dbItem.code = code;
                dbItem.title = code;
                dbItem.isNew = true;
                // If creation fails, a warning is shown and no table dialog opens.
                if (!_gateway.sellarenlisedQuery.DatabaseCreate(_userSessionID, _serviceCode, dbItem, out errorMessage))
                {
                    MessageBox.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            using (TableLookup tables = new TableLookup(_gateway, _userSessionID, dbItem.ID, _serviceCode, _seedQueryItem, _localization))
            {
                tables._selectTableMode = _selectTableMode;
                tables._openFile = _openFile;
                // Closing the dialog with OK but no chosen table leaves this window open.
                if (tables.ShowDialog(this) == DialogResult.OK && _selectTableMode && tables._selectTableUniqueCode.Length > 0)
                {
                    _selectTableUniqueCode = tables._selectTableUniqueCode;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            // Returns true even when the table dialog is cancelled.
            return true;
        }

        protected override bool ItemDelete(object item, out string errorMessage)
        {
            // A direct cast, so a non-database item throws here rather than being handled as new.
            galrarix.SellarenlisedQuery.Database.Item dbItem = (galrarix.SellarenlisedQuery.Database.Item)item;
            return _gateway.sellarenlisedQuery.DatabaseDelete(_userSessionID, _serviceCode, dbItem.ID, dbItem.code, out errorMessage);
        }
    }
}
