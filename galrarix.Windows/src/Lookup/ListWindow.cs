/*
 * Base form for a service's item lists: it builds the list and the button bar, localizes them on
 * Load, and routes New, Edit, Delete and Refresh to abstract members that a subclass implements.
 * Display clears the list and calls ItemsDisplay, which adds rows through RowAdd with the item in
 * Tag. Edit and Delete hand that Tag back to ItemEdit and ItemDelete. Every successful edit or
 * delete refreshes the whole list. _localization is set only on Load, so subclasses can use it
 * only from then on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Plain list window of a service's items (publisher reports, dashboard pages, report rows): New, Edit,
    /// Delete and Refresh over a list; each window fills the list and opens its item editor.
    /// </summary>
    public abstract class ListWindow : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Set by the caller before showing the window and read by subclasses; it must stay
        /// non-null because its Length is tested.
        /// </summary>
        public string _openFile = "";
        protected galrarix.Gateway.Main _gateway;
        protected Guid _userSessionID;
        protected string _serviceCode = "";
        protected Localization _localization;

        protected ListView lvItems;
        private ImageList imageListMain;
        private Panel pnBottom;
        private Button btNew;
        private Button btEdit;
        private Button btDelete;
        private Button btRefresh;
        private Button btClose;

        #endregion Fields

        #region Constructors

        protected ListWindow(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            // A null service code is stored as an empty string.
            _serviceCode = serviceCode ?? "";
        }

        #endregion Constructors

        #region Methods

        /// <summary>Fills the list (rows carry their item in Tag); returns false with a message on failure.</summary>
        protected abstract bool ItemsDisplay(out string errorMessage);
        /// <summary>Opens the item editor on item, or on a new item when item is null; true when something was saved.</summary>
        protected abstract bool ItemEdit(object item);
        /// <summary>
        /// Returns false with a message; the Delete button shows that message and leaves the list
        /// as it was.
        /// </summary>
        protected abstract bool ItemDelete(object item, out string errorMessage);
        /// <summary>
        /// TitleCode is a localization key for the window title; IconKey names the image used for
        /// every row and for the window icon.
        /// </summary>
        protected abstract string TitleCode { get; }
        protected abstract string IconKey { get; }

        protected void RowAdd(object item, string code, string title, string description)
        {
            // The code becomes the row's Text, the first column, which Groups reads and the delete
            // prompt uses as its caption.
            ListViewItem row = lvItems.Items.Add(code, IconKey);
            row.SubItems.Add(title);
            row.SubItems.Add(description);
            row.Tag = item;
        }

        /// <summary>
        /// Collects the distinct text before the first dot of each code, in the order met:
        /// Sales.Orders and Sales.Items give one group, Sales; codes without a dot add no group.
        /// </summary>
        protected List<string> Groups()
        {
            List<string> groups = new List<string>();
            foreach (ListViewItem row in lvItems.Items)
            {
                string group = row.Text.Contains(".") ? row.Text.Substring(0, row.Text.IndexOf('.')) : "";
                if (group.Length > 0 && !groups.Contains(group)) groups.Add(group);
            }
            return groups;
        }

        /// <summary>
        /// The four left buttons are placed in a loop at x = 8 + i × 80, that is 8, 88, 168 and
        /// 248; lvItems is added before pnBottom so the panel docks first.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvItems = new ListView();
            this.imageListMain = new ImageList();
            this.pnBottom = new Panel();
            this.btNew = new Button();
            this.btEdit = new Button();
            this.btDelete = new Button();
            this.btRefresh = new Button();
            this.btClose = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(732, 40);
            this.SuspendLayout();

            this.lvItems.Dock = DockStyle.Fill;
            this.lvItems.Name = "lvItems";
            this.lvItems.View = View.Details;
            this.lvItems.FullRowSelect = true;
            this.lvItems.HideSelection = false;
            this.lvItems.MultiSelect = false;
            this.lvItems.Columns.Add("Code", 200);
            this.lvItems.Columns.Add("Title", 220);
            this.lvItems.Columns.Add("Description", 300);
            this.lvItems.SmallImageList = this.imageListMain;
            this.lvItems.DoubleClick += new EventHandler(this.btEdit_Click);

            Button[] buttons = { btNew, btEdit, btDelete, btRefresh };
            string[] texts = { "New", "Edit", "Delete", "Refresh" };
            string[] names = { "btNew", "btEdit", "btDelete", "btRefresh" };
            EventHandler[] handlers = { btNew_Click, btEdit_Click, btDelete_Click, btRefresh_Click };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Text = texts[i];
                buttons[i].Name = names[i];
                buttons[i].Location = new Point(8 + i * 80, 8);
                buttons[i].Click += handlers[i];
                this.pnBottom.Controls.Add(buttons[i]);
            }
            this.btClose.Text = "Close";
            this.btClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btClose.Location = new Point(648, 8);
            this.btClose.DialogResult = DialogResult.Cancel;
            this.pnBottom.Controls.Add(this.btClose);
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;

            this.CancelButton = this.btClose;
            this.ClientSize = new Size(732, 460);
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.pnBottom);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.ListWindow_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void ListWindow_Load(object sender, EventArgs e)
        {
            try
            {
                // Localization, images and texts are set up before Display, so the rows find their
                // icon key in imageListMain.
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                this.Icon = galrarix.Library.Icons.GetIcon(IconKey);
                this.Text = _localization.GetText(TitleCode);
                btNew.Text = _localization.GetText("ItemNew");
                btEdit.Text = _localization.GetText("Edit");
                btDelete.Text = _localization.GetText("Delete");
                btRefresh.Text = _localization.GetText("RefreshDisplay");
                btClose.Text = _localization.GetText("Close");
                Display();
            }
            catch (Exception ex)
            {
                // A failure anywhere in this method is logged and leaves the window open with
                // whatever was already set up.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        protected void Display()
        {
            // EndUpdate runs before any message box is shown, so the list repaints even when
            // ItemsDisplay fails partway.
            lvItems.BeginUpdate();
            lvItems.Items.Clear();
            string errorMessage;
            bool ok = ItemsDisplay(out errorMessage);
            lvItems.EndUpdate();
            if (!ok) MessageBox.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void btNew_Click(object sender, EventArgs e)
        {
            // ItemEdit(null) asks the subclass for a new item.
            if (ItemEdit(null)) Display();
        }

        private void btEdit_Click(object sender, EventArgs e)
        {
            if (lvItems.SelectedItems.Count == 0) return;
            if (ItemEdit(lvItems.SelectedItems[0].Tag)) Display();
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            if (lvItems.SelectedItems.Count == 0) return;
            ListViewItem row = lvItems.SelectedItems[0];
            // Nothing is deleted unless the user answers Yes.
            if (MessageBox.Show(_localization.GetText("DeleteItemAreYouSureConfirm"), row.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            string errorMessage;
            if (!ItemDelete(row.Tag, out errorMessage))
            {
                MessageBox.Show(errorMessage, row.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            Display();
        }

        private void btRefresh_Click(object sender, EventArgs e)
        {
            Display();
        }

        #endregion Methods
    }
}
