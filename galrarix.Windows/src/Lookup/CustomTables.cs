/*
 * Lists a service's custom tables and edits them through a dialog of labelled text boxes that is
 * built on each call. ListWindow drives the flow: it calls ItemsDisplay to fill the list, calls
 * ItemEdit or ItemDelete from its buttons, and refreshes after each success. _ItemEdit handles
 * both modes. For a new table it asks the server to create the base table and then commits the
 * record; for an existing one it may first delete the old record and then commit the changed one.
 * Every successful commit is followed by a runtime table update. When _openFile is set before the
 * window is shown, the saved item opens straight into the new-table editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// The service's custom tables (tables added to a product at run time): New builds the table from a
    /// product, code, description and SQL command, Edit changes its description, comments, load order and
    /// enabled state, Delete removes it. _openFile names a custom table saved as XML, opened as a new one.
    /// </summary>
    public class CustomTables : ListWindow
    {
        public CustomTables(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode)
            : base(gateway, userSessionID, serviceCode)
        {
            // Shown fires after Load, so the list is already filled by the time a file from
            // _openFile is opened.
            this.Shown += new EventHandler(this.CustomTables_Shown);
        }

        protected override string TitleCode { get { return "CustomTables"; } }
        protected override string IconKey { get { return "Table"; } }

        private void CustomTables_Shown(object sender, EventArgs e)
        {
            // _openFile must not be null; an empty name means there is no file to open.
            if (_openFile.Length == 0) return;
            galrarix.Schema.CustomTable.Item item = (galrarix.Schema.CustomTable.Item)galrarix.Library.Serialize.XmlFileRead(_openFile, typeof(galrarix.Schema.CustomTable.Item));
            // Cleared once the file is read, so that file is opened at most once.
            _openFile = "";
            // An item read from a file is always edited as new, so its product, code and SQL go
            // through CreateBase; the list is refreshed only if the edit succeeds.
            if (item != null && _ItemEdit(item, true)) Display();
        }

        protected override bool ItemsDisplay(out string errorMessage)
        {
            galrarix.Schema.CustomTable.List list;
            if (!_gateway.schema.customTable.ListGet(_userSessionID, _serviceCode, out list, out errorMessage)) return false;
            foreach (galrarix.Schema.CustomTable.Item item in list.items)
            {
                // The code column holds productCode.code, for example Sales.Orders;
                // ListWindow.Groups takes the part before the first dot as the group.
                RowAdd(item, item.productCode + "." + item.code, item.tableItem.description.getText(), item.comments);
            }
            return true;
        }

        protected override bool ItemEdit(object item)
        {
            // A null item comes from the New button and opens the five new-table fields; an
            // existing row opens only the four editable ones.
            if (item == null) return _ItemEdit(new galrarix.Schema.CustomTable.Item(), true);
            return _ItemEdit((galrarix.Schema.CustomTable.Item)item, false);
        }

        private bool _ItemEdit(galrarix.Schema.CustomTable.Item item, bool newMode)
        {
            // labels and values are parallel arrays, and the indexes read after FieldsEdit depend
            // on this order in each mode.
            string[] labels = newMode
                ? new string[] { "Product", "Code", "Description", "SqlCommand", "Comments" }
                : new string[] { "Description", "Comments", "DependencyOrder", "Enabled" };
            // The pattern strips one pair of wrapping parentheses that sit on their own lines
            // around the stored SQL, so "(", newline, "SELECT 1", newline, ")" shows as SELECT 1;
            // unwrapped SQL is shown as it is.
            string[] values = newMode
                ? new string[] { item.productCode, item.code, item.tableItem.description.getText(), System.Text.RegularExpressions.Regex.Replace(item.tableItem.sql.name, @"^\(\r?\n([\s\S]*)\r?\n\)$", "$1"), item.comments }
                : new string[] { item.tableItem.description.getText(), item.comments, item.dependencyOrder.ToString(), item.enabled.ToString() };
            // FieldsEdit writes the edited texts back into values; if the dialog is cancelled,
            // nothing is saved and the method returns false.
            if (!FieldsEdit(labels, values)) return false;

            string errorMessage;
            if (newMode)
            {
                galrarix.Schema.CustomTable.CreateTableItem parms = new galrarix.Schema.CustomTable.CreateTableItem();
                parms.productCode = values[0].Trim();
                // The code is trimmed and passed through CodeGroomForInvalidChars, the product
                // code is only trimmed, and the description and SQL are kept verbatim.
                parms.tableCode = galrarix.Library.Strings.CodeGroomForInvalidChars(values[1].Trim());
                parms.tableDescription = values[2];
                parms.sqlCmd = values[3];
                galrarix.Schema.Table.Item tableItem;
                if (!_gateway.schema.customTable.CreateBase(_userSessionID, _serviceCode, parms, out tableItem, out errorMessage))
                {
                    MessageBox.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // tableCode goes into both of the first two constructor arguments; the table
                // returned by CreateBase, when there is one, replaces tableItem so the committed
                // record carries it.
                galrarix.Schema.CustomTable.Item newItem = new galrarix.Schema.CustomTable.Item(parms.tableCode, parms.tableCode, parms.tableDescription, parms.productCode, values[4]);
                if (tableItem != null) newItem.tableItem = tableItem;
                item = newItem;
            }
            else
            {
                // The record's key holds the dependency order: a new order is stored under a new key, so the old one goes.
                if (galrarix.Library.Data.ValInt(values[2]) != item.dependencyOrder && !ItemDelete(item, out errorMessage))
                {
                    MessageBox.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // The fields change only after any delete has succeeded, so a failed delete leaves
                // the in-memory item as it was.
                item.tableItem.description.xntext = values[0];
                item.comments = values[1];
                // ValInt parses the same text that decided the delete above, so the stored order
                // matches the new key.
                item.dependencyOrder = galrarix.Library.Data.ValInt(values[2]);
                item.enabled = galrarix.Library.Data.ValBool(values[3]);
            }
            // Commit saves both new and edited items; on failure the message is shown and the list
            // is not refreshed.
            if (!_gateway.schema.customTable.Commit(_userSessionID, _serviceCode, item, out errorMessage))
            {
                MessageBox.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            // Runs after every successful commit, for new and edited tables alike.
            _gateway.schema.customTable.RuntimeTableUpdate(_userSessionID, _serviceCode, item, false, out errorMessage);
            return true;
        }

        protected override bool ItemDelete(object item, out string errorMessage)
        {
            // Besides the list's Delete button, _ItemEdit also calls this when the dependency
            // order changes.
            return _gateway.schema.customTable.Delete(_userSessionID, _serviceCode, (galrarix.Schema.CustomTable.Item)item, out errorMessage);
        }

        /// <summary>
        /// One labelled text box a value; true (values changed in place) on OK.
        /// </summary>
        private bool FieldsEdit(string[] labels, string[] values)
        {
            // The form is disposed by using, and its text boxes are read back before that happens.
            using (Form form = new Form())
            {
                TableLayoutPanel table = new TableLayoutPanel();
                table.Dock = DockStyle.Fill;
                table.ColumnCount = 2;
                // Labels get a fixed 130-pixel column, and the text boxes take the rest of the
                // width.
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                TextBox[] boxes = new TextBox[labels.Length];
                for (int i = 0; i < labels.Length; i++)
                {
                    table.Controls.Add(new Label { Text = _localization.GetText(labels[i]), AutoSize = true }, 0, i);
                    // Only the SqlCommand field is multiline and 120 pixels high; the other fields
                    // are single lines.
                    boxes[i] = new TextBox { Text = values[i], Dock = DockStyle.Fill, Multiline = labels[i] == "SqlCommand", Height = labels[i] == "SqlCommand" ? 120 : 22 };
                    table.Controls.Add(boxes[i], 1, i);
                }
                Button btOK = new Button { Text = _localization.GetText("OK"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                // The Fill table is added before the bottom-docked button, so the button is docked
                // first and the table fills the space that remains.
                form.Controls.Add(table);
                form.Controls.Add(btOK);
                form.AcceptButton = btOK;
                // The height grows by 30 per field, plus 100 when SqlCommand is present: five
                // new-table fields give 60 + 150 + 100 = 310, and four edit fields give 60 + 120 =
                // 180.
                form.ClientSize = new Size(480, 60 + labels.Length * 30 + (Array.IndexOf(labels, "SqlCommand") >= 0 ? 100 : 0));
                form.StartPosition = FormStartPosition.CenterParent;
                form.Text = this.Text;
                // Closing the dialog any way other than OK leaves values untouched.
                if (form.ShowDialog(this) != DialogResult.OK) return false;
                for (int i = 0; i < labels.Length; i++) values[i] = boxes[i].Text;
                return true;
            }
        }
    }
}
