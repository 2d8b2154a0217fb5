/*
 * Builds a table whose SQL name is the user's SELECT in brackets. That query is run on
 * _connDetails, wrapped so it returns no rows, and one field is made for each column the reader
 * reports. The table joins the product only after the query has run; a failing query shows its
 * message and adds nothing.
 */
#nullable disable
using System;
using System.Data;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Creates a virtual table: a table whose SQL is a sub-query "( SELECT ... )". Its fields are the columns the
    /// query returns on the product's connection.
    /// </summary>
    public class TableVirtual : Form
    {
        private readonly galrarix.Core _core;
        private readonly galrarix.Schema.Product.Item _productItem;
        private readonly galrarix.Connection.ItemDetails _connDetails;
        private TextBox txCode;
        private TextBox txDescription;
        private TextBox txSql;
        private Button btOK;
        private Button btCancel;

        public TableVirtual(galrarix.Core core, galrarix.Schema.Product.Item productItem, galrarix.Connection.ItemDetails connDetails)
        {
            _core = core;
            _productItem = productItem;
            _connDetails = connDetails;
            InitializeComponent();
            // The code box starts from the code of a blank template table.
            txCode.Text = productItem.table.CreateBlankTemplate().code;
        }

        private void InitializeComponent()
        {
            this.txCode = new TextBox();
            this.txDescription = new TextBox();
            this.txSql = new TextBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            TableLayoutPanel layout = new TableLayoutPanel();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            layout.Dock = DockStyle.Top;
            layout.Height = 64;
            layout.ColumnCount = 2;
            layout.Controls.Add(new Label { Text = "Code", AutoSize = true }, 0, 0);
            layout.Controls.Add(this.txCode, 1, 0);
            layout.Controls.Add(new Label { Text = "Description", AutoSize = true }, 0, 1);
            layout.Controls.Add(this.txDescription, 1, 1);
            this.txCode.Dock = DockStyle.Fill;
            this.txDescription.Dock = DockStyle.Fill;
            this.txSql.Dock = DockStyle.Fill;
            this.txSql.Multiline = true;
            this.txSql.ScrollBars = ScrollBars.Both;
            this.txSql.Text = "SELECT ";
            this.btOK.Text = "&OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.Add(this.btCancel);
            buttons.Controls.Add(this.btOK);
            this.Controls.Add(this.txSql);
            this.Controls.Add(layout);
            this.Controls.Add(buttons);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(640, 380);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Virtual Table";
        }

        /// <summary>Reads the query's columns (no rows) and adds the table with one field a column.</summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            // The code is groomed before the duplicate check, so the check and the new table use
            // the same code.
            string code = galrarix.Library.Strings.CodeGroomForInvalidChars(txCode.Text.Trim());
            string select = txSql.Text.Trim();
            if (code.Length == 0 || _productItem.table.FindCode(code)) { MessageBox.Show("Enter a code that no table uses.", this.Text); return; }
            // Only the SELECT prefix is checked here; the query itself is tested below.
            if (!select.StartsWith("SELECT", StringComparison.OrdinalIgnoreCase)) { MessageBox.Show("Enter a SELECT statement.", this.Text); return; }

            // An empty description falls back to the code.
            galrarix.Schema.Table.Item table = new galrarix.Schema.Table.Item(code, txDescription.Text.Trim().Length > 0 ? txDescription.Text.Trim() : code, galrarix.Schema.Table.Category.Table, _productItem.table);
            table.sql.name = "(" + select + ")";
            table.isExtension = _productItem.IsExtension();

            galrarix.Connection.ItemInstance instance = null;
            IDataReader reader = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                instance = _connDetails.CreateInstance();
                // Wrapped as SELECT * FROM (query) v WHERE 1=0, the query returns no rows, yet the
                // reader still reports its columns' names and types.
                reader = galrarix.Access.DataReaderOpen(instance, "SELECT * FROM (" + select + ") v WHERE 1=0");
                string[] abbs = galrarix.Library.Strings.AbbrevationsGet();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    galrarix.Schema.Field.Item field = new galrarix.Schema.Field.Item();
                    field.category = galrarix.Schema.Field.Category.Field;
                    field.sql.name = reader.GetName(i);
                    field.sql.orginal.name = field.sql.name;
                    field.sql.orginal.dataType = reader.GetDataTypeName(i);
                    // Ordinals count from 1.
                    field.sql.orginal.ordinal = (short)(i + 1);
                    field.code = galrarix.Library.Strings.CodeGroomForInvalidChars(field.sql.name);
                    field.description.xntext = galrarix.Library.Strings.TranformObjectNameIntoDescription(field.sql.name, abbs);
                    // The SQL type comes from the database's type name, then the field's data type
                    // from that; the ref lets the second call change the SQL type.
                    field.sql.dataType = field.sql.GetDataTypeBasedOnSqlDataType(field.sql.orginal.dataType);
                    field.dataType = field.GetDataTypeBasedOnSqlEnumDataType(ref field.sql.dataType, field.sql.orginal.dataType, field.description.xntext);
                    table.field.Add(field);
                    table.field.hierarchy.Add(field, table);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("The query failed:\r\n" + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Returning leaves the dialog open, and the half-built table is never added.
                return;
            }
            finally
            {
                // The reader is closed only when an instance was created.
                if (instance != null) galrarix.Access.DataReaderClose(instance, reader);
                Cursor.Current = Cursors.Default;
            }

            _productItem.table.Add(table);
            // The hierarchy entry takes the table's extension flag.
            _productItem.table.hierarchy.Add(table).isExtension = table.isExtension;
            this.DialogResult = DialogResult.OK;
        }
    }
}
