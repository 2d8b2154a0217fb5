/*
 * Edits the table-folder hierarchy of one database item in place. The constructor makes sure the
 * hierarchy exists and adds a top-level node for every visible table not yet in it. Each button or
 * drop then changes _mqDbItem.tableFolders directly and calls DisplayTree to rebuild the whole
 * TreeView from it. Tree nodes carry their Hierarchy.Node in Tag, so selection and dragging work
 * on the model rather than on tree positions. Nothing in this form reverts those changes on
 * Cancel; OK and Cancel only set DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.SellarenlisedQuery
{
    /// <summary>
    /// The table folders of a Sellarenlised Query database (its tableFolders hierarchy): new, rename and
    /// delete folders, move folders and tables up and down, drag a table or folder into a folder. Tables
    /// in no folder are listed at the top level. OK leaves the hierarchy in the database item handed in.
    /// </summary>
    public class Folders : Form
    {
        /// <summary>
        /// The caller's own item; the constructor and every edit change its tableFolders.
        /// </summary>
        private readonly galrarix.SellarenlisedQuery.Database.Item _mqDbItem;
        private readonly Localization _localization;
        private TreeView tvFolders;
        private Button btNew;
        private Button btRename;
        private Button btDelete;
        private Button btMoveUp;
        private Button btMoveDown;
        private Button btOK;
        private Button btCancel;
        private ImageList imageListMain;

        public Folders(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.SellarenlisedQuery.Database.Item mqDbItem, string serviceCode, Localization localization)
        {
            _mqDbItem = mqDbItem;
            _localization = localization;
            InitializeComponent();
            // A null hierarchy is replaced first, so the calls below and later edits never meet
            // null.
            if (_mqDbItem.tableFolders == null) _mqDbItem.tableFolders = new galrarix.Schema.Hierarchy.List();
            foreach (galrarix.SellarenlisedQuery.Table.Item table in _mqDbItem.tables.items)
            {
                // Only visible tables are added, and only when their table ID is not found
                // anywhere in the tree yet. A hidden table already placed in a folder is still
                // listed, because TableTitleGet does not check visibility.
                if (table.visible && !_mqDbItem.tableFolders.FindAnyObjectID(table.dataModel.tableItem.ID)) _mqDbItem.tableFolders.Add(new galrarix.Schema.Hierarchy.Node(table.dataModel.tableItem));
            }
            Text = LanguageTextGet("FolderTables") + " - " + _mqDbItem.code;
            // Guid.Empty matches no node here, so nothing starts selected.
            DisplayTree(Guid.Empty);
        }

        private void InitializeComponent()
        {
            this.tvFolders = new TreeView();
            this.btNew = new Button();
            this.btRename = new Button();
            this.btDelete = new Button();
            this.btMoveUp = new Button();
            this.btMoveDown = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.imageListMain = new ImageList();
            this.SuspendLayout();
            galrarix.Windows.Library.ImageList.Load(this.imageListMain);
            // 
            // tvFolders
            // 
            this.tvFolders.AllowDrop = true;
            this.tvFolders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tvFolders.HideSelection = false;
            this.tvFolders.ImageList = this.imageListMain;
            this.tvFolders.Location = new Point(8, 8);
            this.tvFolders.Name = "tvFolders";
            this.tvFolders.Size = new Size(420, 440);
            this.tvFolders.ItemDrag += new ItemDragEventHandler(this.tvFolders_ItemDrag);
            this.tvFolders.DragEnter += new DragEventHandler(this.tvFolders_DragEnter);
            this.tvFolders.DragDrop += new DragEventHandler(this.tvFolders_DragDrop);
            // 
            // side buttons
            // 
            SideButton(this.btNew, "btNew", "FolderNew", "New", 8, new EventHandler(this.btNew_Click));
            SideButton(this.btRename, "btRename", "Rename", "Edit", 44, new EventHandler(this.btRename_Click));
            SideButton(this.btDelete, "btDelete", "Delete", "Delete", 80, new EventHandler(this.btDelete_Click));
            SideButton(this.btMoveUp, "btMoveUp", "MoveUp", "Navigate_Up", 128, new EventHandler(this.btMoveUp_Click));
            SideButton(this.btMoveDown, "btMoveDown", "MoveDown", "Navigate_Down", 164, new EventHandler(this.btMoveDown_Click));
            // 
            // btOK, btCancel
            // 
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new Point(282, 456);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(80, 28);
            this.btOK.Text = "OK";
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(368, 456);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(80, 28);
            this.btCancel.Text = "Cancel";
            // 
            // Folders
            // 
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(470, 492);
            this.Controls.AddRange(new Control[] { this.tvFolders, this.btNew, this.btRename, this.btDelete, this.btMoveUp, this.btMoveDown, this.btOK, this.btCancel });
            this.MinimizeBox = false;
            this.Name = "Folders";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        private void SideButton(Button button, string name, string tip, string imageKey, int top, EventHandler click)
        {
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.ImageList = imageListMain;
            button.ImageKey = imageKey;
            button.Location = new Point(434, top);
            button.Name = name;
            button.Size = new Size(30, 32);
            // The tip text goes to AccessibleDescription as given, without localization.
            button.AccessibleDescription = tip;
            button.Click += click;
        }

        private string LanguageTextGet(string text)
        {
            return _localization == null ? text : _localization.GetText(text);
        }

        private string TableTitleGet(Guid tableID)
        {
            // Returns the title, or the code when the title is empty; returns null when the ID
            // matches no table, which DisplayNodes uses to drop that node.
            foreach (galrarix.SellarenlisedQuery.Table.Item table in _mqDbItem.tables.items)
                if (table.dataModel.tableItem.ID.Equals(tableID)) return table.title.Length > 0 ? table.title : table.code;
            return null;
        }

        private void DisplayTree(Guid selectID)
        {
            // Every edit rebuilds the tree from scratch; Begin/EndUpdate stop a repaint per added
            // node.
            tvFolders.BeginUpdate();
            tvFolders.Nodes.Clear();
            // The old TreeNodes are discarded, so selectID is how an edit's node is selected again
            // after the rebuild.
            DisplayNodes(tvFolders.Nodes, _mqDbItem.tableFolders.nodes, selectID);
            tvFolders.ExpandAll();
            tvFolders.EndUpdate();
        }

        private void DisplayNodes(TreeNodeCollection target, System.Collections.Generic.List<galrarix.Schema.Hierarchy.Node> nodes, Guid selectID)
        {
            foreach (galrarix.Schema.Hierarchy.Node node in nodes)
            {
                TreeNode treeNode;
                if (node.category == galrarix.Schema.Hierarchy.Category.Folder)
                {
                    // Folders show their description, or their code when the description is empty;
                    // the node ID string is the TreeNode key.
                    treeNode = target.Add(node.ID.ToString(), node.folder.description.xntext.Length > 0 ? node.folder.description.xntext : node.folder.code, "Folder", "Folder");
                }
                else if (node.category == galrarix.Schema.Hierarchy.Category.Table)
                {
                    string title = TableTitleGet(node.table.ID);
                    // A table node whose table is missing is skipped together with everything
                    // under it.
                    if (title == null) continue;
                    treeNode = target.Add(node.ID.ToString(), title, "Table", "Table");
                }
                else continue;
                treeNode.Tag = node;
                if (node.ID.Equals(selectID)) tvFolders.SelectedNode = treeNode;
                // Children are added under the TreeNode just made, so the tree mirrors the
                // hierarchy at any depth.
                DisplayNodes(treeNode.Nodes, node.nodes, selectID);
            }
        }

        private galrarix.Schema.Hierarchy.Node SelectedNode()
        {
            return tvFolders.SelectedNode == null ? null : tvFolders.SelectedNode.Tag as galrarix.Schema.Hierarchy.Node;
        }

        private void btNew_Click(object sender, EventArgs e)
        {
            string name = "";
            // Display returns false when the prompt is cancelled; a blank name is also ignored.
            if (!new InputPrompt(_localization).Display(LanguageTextGet("FolderNew"), LanguageTextGet("Description"), ref name) || name.Trim().Length == 0) return;
            // The trimmed name is the description, and the code is derived from it by
            // CodeGroomForInvalidChars.
            var folderNode = new galrarix.Schema.Hierarchy.Node(new galrarix.Schema.Folder.Item(null, galrarix.Library.Strings.CodeGroomForInvalidChars(name.Trim()), name.Trim()));
            galrarix.Schema.Hierarchy.Node selected = SelectedNode();
            // The new folder goes inside a selected folder; with a table or nothing selected it
            // goes to the top level.
            if (selected != null && selected.category == galrarix.Schema.Hierarchy.Category.Folder) selected.Add(folderNode);
            else _mqDbItem.tableFolders.Add(folderNode);
            DisplayTree(folderNode.ID);
        }

        private void btRename_Click(object sender, EventArgs e)
        {
            galrarix.Schema.Hierarchy.Node selected = SelectedNode();
            if (selected == null || selected.category != galrarix.Schema.Hierarchy.Category.Folder) return;
            // The prompt starts with the shown text, which is the code when the description is
            // empty. Only the description changes; the code stays.
            string name = tvFolders.SelectedNode.Text;
            if (!new InputPrompt(_localization).Display(LanguageTextGet("Rename"), LanguageTextGet("Description"), ref name) || name.Trim().Length == 0) return;
            selected.folder.description.xntext = name.Trim();
            DisplayTree(selected.ID);
        }

        /// <summary>A deleted folder's contents move up to where the folder stood.</summary>
        private void btDelete_Click(object sender, EventArgs e)
        {
            galrarix.Schema.Hierarchy.Node selected = SelectedNode();
            if (selected == null || selected.category != galrarix.Schema.Hierarchy.Category.Folder) return;
            if (MessageBox.Show(LanguageTextGet("DataDeleteConfirm") + "\r\n" + tvFolders.SelectedNode.Text, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // ToArray takes a snapshot because each Move changes selected.nodes while the loop
            // runs.
            foreach (galrarix.Schema.Hierarchy.Node child in selected.nodes.ToArray()) _mqDbItem.tableFolders.Move(child.ID, selected.ID, false, false);
            // FindID gives the folder's parent; a null parent means the folder sits at the top
            // level.
            _mqDbItem.tableFolders.FindID(selected.ID, out galrarix.Schema.Hierarchy.Node node, out galrarix.Schema.Hierarchy.Node parent);
            if (parent != null) parent.Remove(selected); else _mqDbItem.tableFolders.Remove(selected);
            DisplayTree(Guid.Empty);
        }

        private void btMoveUp_Click(object sender, EventArgs e)
        {
            galrarix.Schema.Hierarchy.Node selected = SelectedNode();
            // When MoveUp returns false nothing changed, so the tree is not rebuilt.
            if (selected != null && _mqDbItem.tableFolders.MoveUp(selected.ID)) DisplayTree(selected.ID);
        }

        private void btMoveDown_Click(object sender, EventArgs e)
        {
            galrarix.Schema.Hierarchy.Node selected = SelectedNode();
            // When MoveDown returns false nothing changed, so the tree is not rebuilt.
            if (selected != null && _mqDbItem.tableFolders.MoveDown(selected.ID)) DisplayTree(selected.ID);
        }

        private void tvFolders_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The dragged TreeNode itself is the drag data, read back by type in
            // tvFolders_DragDrop.
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void tvFolders_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over the tree is accepted; checks happen only on drop.
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>Dropped on a folder the node goes into it, on a table it goes after that table.</summary>
        private void tvFolders_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode dragged = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            // The drop point comes in screen coordinates and is converted to the tree's; a drop on
            // empty space gives a null target and nothing happens.
            TreeNode target = tvFolders.GetNodeAt(tvFolders.PointToClient(new Point(e.X, e.Y)));
            if (dragged == null || target == null || dragged == target) return;
            var moveNode = (galrarix.Schema.Hierarchy.Node)dragged.Tag;
            var toNode = (galrarix.Schema.Hierarchy.Node)target.Tag;
            bool intoFolder = toNode.category == galrarix.Schema.Hierarchy.Category.Folder;
            // The tree is rebuilt, with the moved node selected, only when Move reports a change.
            if (_mqDbItem.tableFolders.Move(moveNode.ID, toNode.ID, true, intoFolder)) DisplayTree(moveNode.ID);
        }
    }
}
