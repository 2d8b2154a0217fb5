using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Pick-list window over Lookup.Items. CheckList ticks any number of entries (each ticked entry comes back
    /// with selected = true); None picks one (_currentItem / _currentCode); DisplayOnly only shows the list;
    /// MsSqlServers lists the SQL Servers the network announces.
    /// </summary>
    public class List : System.Windows.Forms.Form
    {
        public enum Mode
        {
            None,
            CheckList,
            DisplayOnly,
            MsSqlServers
        }

        #region Fields

        public List<Item> _list;
        public Item _currentItem;
        public string _currentCode = "";
        public bool _hideCopy;
        public bool _hideSelectAll;
        public bool _hideFind;
        public bool _singleSelect;
        private Mode _mode;
        private Localization _localization;

        private ListView lvItems;
        private ImageList imageListMain;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;
        private Button btSelectAll;
        private Button btCopy;
        private TextBox txFind;

        #endregion Fields

        #region Constructors

        public List(string title, List<Item> items, Item currentItem, Mode mode, Localization localization)
        {
            InitializeComponent();
            this.Text = title;
            _list = items ?? new List<Item>();
            _currentItem = currentItem;
            if (currentItem != null) _currentCode = currentItem.code;
            _mode = mode;
            _localization = localization;
        }

        /// <summary>
        /// A single pick (Mode.None).
        /// </summary>
        public List(string title, List<Item> items, Item currentItem, Localization localization)
            : this(title, items, currentItem, Mode.None, localization)
        {
        }

        /// <summary>
        /// MsSqlServers: the list is filled with the servers found, the current one (a server name) preselected.
        /// </summary>
        public List(string title, Mode mode, string current)
            : this(title, new List<Item>(), null, mode, null)
        {
            _currentCode = current ?? "";
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.lvItems = new ListView();
            this.imageListMain = new ImageList();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.btSelectAll = new Button();
            this.btCopy = new Button();
            this.txFind = new TextBox();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(588, 40);
            this.SuspendLayout();

            this.lvItems.Dock = DockStyle.Fill;
            this.lvItems.View = View.Details;
            this.lvItems.FullRowSelect = true;
            this.lvItems.HideSelection = false;
            this.lvItems.MultiSelect = false;
            this.lvItems.HeaderStyle = ColumnHeaderStyle.None;
            this.lvItems.Columns.Add("", 560);
            this.lvItems.SmallImageList = this.imageListMain;
            this.lvItems.DoubleClick += new EventHandler(this.lvItems_DoubleClick);
            this.lvItems.ItemChecked += new ItemCheckedEventHandler(this.lvItems_ItemChecked);

            this.txFind.Dock = DockStyle.Top;
            this.txFind.TextChanged += new EventHandler(this.txFind_TextChanged);

            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(424, 8);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(504, 8);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btSelectAll.Text = "Select All";
            this.btSelectAll.Location = new Point(8, 8);
            this.btSelectAll.Click += new EventHandler(this.btSelectAll_Click);
            this.btCopy.Text = "Copy";
            this.btCopy.Location = new Point(88, 8);
            this.btCopy.Click += new EventHandler(this.btCopy_Click);

            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);
            this.pnBottom.Controls.Add(this.btSelectAll);
            this.pnBottom.Controls.Add(this.btCopy);

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(588, 420);
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.txFind);
            this.Controls.Add(this.pnBottom);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.Load += new EventHandler(this.List_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void List_Load(object sender, EventArgs e)
        {
            try
            {
                if (_localization != null)
                {
                    btOK.Text = _localization.GetText("OK");
                    btCancel.Text = _localization.GetText("Cancel");
                    btSelectAll.Text = _localization.GetText("SelectAll");
                    btCopy.Text = _localization.GetText("DataCopy");
                }
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                if (_mode == Mode.MsSqlServers) ListSqlServers();
                lvItems.CheckBoxes = _mode == Mode.CheckList;
                btSelectAll.Visible = _mode == Mode.CheckList && !_hideSelectAll;
                btCopy.Visible = !_hideCopy;
                txFind.Visible = !_hideFind;
                btOK.Visible = _mode != Mode.DisplayOnly;
                if (_mode == Mode.DisplayOnly) btCancel.Text = btOK.Text;
                DisplayItems("");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ListSqlServers()
        {
            DataTable servers = System.Data.Sql.SqlDataSourceEnumerator.Instance.GetDataSources();
            foreach (DataRow row in servers.Rows)
            {
                string name = row["ServerName"].ToString();
                if (row["InstanceName"] != DBNull.Value && row["InstanceName"].ToString().Length > 0)
                    name += "\\" + row["InstanceName"];
                Item item = new Item(name, name, "Database", name);
                _list.Add(item);
                if (name.Equals(_currentCode, StringComparison.OrdinalIgnoreCase)) _currentItem = item;
            }
        }

        /// <summary>
        /// Shows the entries whose text holds find (all when empty), keeping the ticks and the current entry.
        /// </summary>
        private void DisplayItems(string find)
        {
            lvItems.BeginUpdate();
            lvItems.Items.Clear();
            foreach (Item item in _list)
            {
                if (find.Length > 0 && item.description.IndexOf(find, StringComparison.OrdinalIgnoreCase) < 0) continue;
                ListViewItem row = new ListViewItem(item.description, item.iconKey);
                row.Tag = item;
                row.Checked = item.selected;
                lvItems.Items.Add(row);
                if (item == _currentItem || (_currentCode.Length > 0 && item.code == _currentCode))
                {
                    row.Selected = true;
                    row.EnsureVisible();
                }
            }
            lvItems.EndUpdate();
        }

        private void txFind_TextChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem row in lvItems.Items) ((Item)row.Tag).selected = row.Checked;
            DisplayItems(txFind.Text.Trim());
        }

        private void btSelectAll_Click(object sender, EventArgs e)
        {
            bool check = false;
            foreach (ListViewItem row in lvItems.Items) if (!row.Checked) check = true;
            foreach (ListViewItem row in lvItems.Items) row.Checked = check;
        }

        private void btCopy_Click(object sender, EventArgs e)
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            foreach (ListViewItem row in lvItems.Items) text.AppendLine(row.Text);
            if (text.Length > 0) Clipboard.SetText(text.ToString());
        }

        /// <summary>
        /// _singleSelect: ticking an entry unticks the others.
        /// </summary>
        private void lvItems_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!_singleSelect || !e.Item.Checked) return;
            foreach (ListViewItem row in lvItems.Items)
            {
                if (row != e.Item && row.Checked) row.Checked = false;
            }
        }

        private void lvItems_DoubleClick(object sender, EventArgs e)
        {
            if (_mode == Mode.None || _mode == Mode.MsSqlServers) btOK_Click(sender, e);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (_mode == Mode.CheckList)
            {
                foreach (ListViewItem row in lvItems.Items) ((Item)row.Tag).selected = row.Checked;
            }
            else
            {
                if (lvItems.SelectedItems.Count == 0) return;
                _currentItem = (Item)lvItems.SelectedItems[0].Tag;
                _currentItem.selected = true;
                _currentCode = _currentItem.code;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion Methods
    }
}
