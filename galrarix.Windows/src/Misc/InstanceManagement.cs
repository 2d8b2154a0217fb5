/*
 * Edits the server instance list of the machine in a grid. Load fills _instances and adds one row
 * per item, keeping the item itself in the row's Tag. New and Delete change the list and the grid
 * together. Edits to code, description and enabled stay in the grid cells until OK copies every
 * row back into its item and calls UpdateAll. Cancel closes without copying cells or calling
 * UpdateAll, but _instances.Delete has already run for every instance deleted meanwhile.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Misc
{
    /// <summary>
    /// Instance management: the instances of this machine (galrarix.Server.Instance.List) with their code,
    /// description and enabled state. New adds an instance with a unique code and IdNo, Delete removes one
    /// with its folders, OK saves the list and updates every instance.
    /// </summary>
    public class InstanceManagement : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// The list is the only store of items; rows reach their items through Tag.
        /// </summary>
        private galrarix.Server.Instance.List _instances = new galrarix.Server.Instance.List();

        private DataGridView gridInstance;
        private Panel pnBottom;
        private Button btNew;
        private Button btDelete;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public InstanceManagement()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.gridInstance = new DataGridView();
            this.pnBottom = new Panel();
            this.btNew = new Button();
            this.btDelete = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridInstance)).BeginInit();
            this.pnBottom.SuspendLayout();
            this.SuspendLayout();

            this.gridInstance.Dock = DockStyle.Fill;
            this.gridInstance.AllowUserToAddRows = false;
            this.gridInstance.AllowUserToDeleteRows = false;
            this.gridInstance.RowHeadersVisible = false;
            this.gridInstance.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gridInstance.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.gridInstance.Columns.Add("IdNo", "Id");
            this.gridInstance.Columns.Add("Code", "Code");
            this.gridInstance.Columns.Add("Description", "Description");
            this.gridInstance.Columns.Add(new DataGridViewCheckBoxColumn() { Name = "Enabled", HeaderText = "Enabled" });
            this.gridInstance.Columns[0].ReadOnly = true;

            this.btNew.Text = "New";
            this.btNew.Location = new Point(8, 8);
            this.btNew.Click += new EventHandler(this.btNew_Click);
            this.btDelete.Text = "Delete";
            this.btDelete.Location = new Point(89, 8);
            this.btDelete.Click += new EventHandler(this.btDelete_Click);
            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(352, 8);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(433, 8);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Size = new Size(520, 40);
            this.pnBottom.Controls.Add(this.btNew);
            this.pnBottom.Controls.Add(this.btDelete);
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(520, 300);
            this.Controls.Add(this.gridInstance);
            this.Controls.Add(this.pnBottom);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Instance Management";
            this.Load += new EventHandler(this.InstanceManagement_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridInstance)).EndInit();
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void InstanceManagement_Load(object sender, EventArgs e)
        {
            try
            {
                _instances.Load();
                gridInstance.Rows.Clear();
                foreach (galrarix.Server.Instance.Item item in _instances.items) RowAdd(item);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void RowAdd(galrarix.Server.Instance.Item item)
        {
            // The cell order must match the column order IdNo, Code, Description, Enabled, because
            // btOK_Click reads cells 1 to 3 by index.
            int row = gridInstance.Rows.Add(item.IdNo, item.code, item.description, item.enabled);
            // The Tag links the row back to its item for Delete and OK.
            gridInstance.Rows[row].Tag = item;
        }

        private void btNew_Click(object sender, EventArgs e)
        {
            // The new item goes into the list and the grid at once but is saved only when OK calls
            // UpdateAll.
            galrarix.Server.Instance.Item item = _instances.NewItem();
            _instances.items.Add(item);
            RowAdd(item);
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            // Only the first selected row is used. FullRowSelect makes a selected cell select its
            // row.
            if (gridInstance.SelectedRows.Count == 0) return;
            DataGridViewRow row = gridInstance.SelectedRows[0];
            galrarix.Server.Instance.Item item = (galrarix.Server.Instance.Item)row.Tag;
            // Answering No leaves the list and the grid unchanged.
            if (MessageBox.Show("Delete instance " + item.code + " and its folders?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            try
            {
                _instances.Delete(item);
                // The row is removed only after Delete returns; if Delete throws, the row stays.
                gridInstance.Rows.Remove(row);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a cell still being edited, so its typed value is read below.
                gridInstance.EndEdit();
                foreach (DataGridViewRow row in gridInstance.Rows)
                {
                    galrarix.Server.Instance.Item item = (galrarix.Server.Instance.Item)row.Tag;
                    // An empty cell becomes an empty string. The code is trimmed, the description
                    // is not.
                    item.code = (row.Cells[1].Value ?? "").ToString().Trim();
                    item.description = (row.Cells[2].Value ?? "").ToString();
                    // A checkbox cell never ticked can hold null rather than a bool, which counts
                    // as false here.
                    item.enabled = row.Cells[3].Value is bool && (bool)row.Cells[3].Value;
                }
                _instances.UpdateAll();
                // The form closes with OK only if UpdateAll did not throw. On an error it stays
                // open, with the items already changed in memory.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion Methods
    }
}
