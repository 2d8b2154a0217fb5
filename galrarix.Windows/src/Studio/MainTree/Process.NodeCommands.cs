/*
 * Carries out the Studio tree's menu commands against the loaded product. Each command changes the
 * product model (the table list, include files, solution modules, connection templates, property
 * lists, and the hierarchy lists that place those objects in folders) and then rebuilds the tree
 * from that model, reselecting a node by ID through _NodeSelect. A tree node maps back to the
 * model through its Name, which holds a hierarchy node ID, or through its Tag, which holds the
 * object itself. _FolderNodeGet turns a clicked node into the folder that new objects go into, and
 * _HierarchyAddTo stamps extension ownership on each new node. Changes to existing objects first
 * pass ExtensionSoFunctionIsNotAllowed.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace galrarix.Windows.Studio.MainTree
{
    /// <summary>
    /// The commands of the Studio tree's context menus: tables and their folders, include files, solution modules,
    /// connection templates and product settings; and the trees of the include-file and solution categories.
    /// Tree nodes are named after their hierarchy node (or object) ID; category roots are named "_...".
    /// </summary>
    public partial class Process
    {
        #region Shared

        /// <summary>An extension product may change only its own objects: for a base-product object it says so and answers true.</summary>
        public bool ExtensionSoFunctionIsNotAllowed(bool isExtension)
        {
            // The change is allowed when no product is loaded, when the product is not an
            // extension, or when the object itself belongs to the extension. Only a base-product
            // object seen from an extension is refused.
            if (_mainWin._productItem == null || !_mainWin._productItem.IsExtension() || isExtension) return false;
            MessageBox.Show("This object belongs to the base product and can not be changed from an extension.", "Extension", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return true;
        }

        /// <summary>Category roots and group nodes (named "_...") are not moved.</summary>
        public bool NodeIsDisplayGroupRoot(TreeNode node)
        {
            // A null node counts as a root too, so an empty selection is never treated as movable.
            return node == null || node.Name.StartsWith("_");
        }

        /// <summary>Adds the hierarchy node hn (folders, tables and include files, with their children) under nodes.</summary>
        private TreeNode _HierarchyNodeAdd(TreeNodeCollection nodes, Schema.Hierarchy.Node hn)
        {
            TreeNode tn = new TreeNode();
            switch (hn.category)
            {
                case Schema.Hierarchy.Category.Folder: hn.folder.TreeNodeSet(tn); break;
                // A table node whose object is missing yields null, and its whole subtree is
                // skipped. Table and include-file nodes put their item in Tag here, which the
                // context menus and _NodeFindByObjectID test.
                case Schema.Hierarchy.Category.Table: if (hn.table == null || hn.table.item == null) return null; hn.table.item.TreeNodeSet(tn, true); tn.Tag = hn.table.item; break;
                case Schema.Hierarchy.Category.IncludeFile: if (hn.includeFile == null || hn.includeFile.item == null) return null; hn.includeFile.item.TreeNodeSet(tn); tn.Tag = hn.includeFile.item; break;
                case Schema.Hierarchy.Category.Solution: if (hn.solution == null || hn.solution.item == null) return null; hn.solution.item.TreeNodeSet(tn); break;
                // Any other category adds no tree node and answers null.
                default: return null;
            }
            // Name holds the hierarchy node's ID, so Nodes.Find and _FolderNodeGet can map a tree
            // node back to its hierarchy node.
            tn.Name = hn.ID.ToString();
            if (hn.isExtension) galrarix.Library.Misc.ExtensionNodeSet(tn);
            nodes.Add(tn);
            // Recurses into the children. A child that answers null is dropped without stopping
            // its siblings.
            foreach (Schema.Hierarchy.Node child in hn.nodes) _HierarchyNodeAdd(tn.Nodes, child);
            return tn;
        }

        /// <summary>Selects the node named selectID, or the node whose object has that ID.</summary>
        private void _NodeSelect(string selectID)
        {
            // An empty id or Guid.Empty means there is nothing to select, and the current
            // selection is left as it is.
            if (string.IsNullOrEmpty(selectID) || selectID == Guid.Empty.ToString()) return;
            TreeNode[] found = _mainWin.tvMainTree.Nodes.Find(selectID, true);
            // The node is looked up first by Name across the whole tree, which matches hierarchy
            // node IDs. Failing that, it is looked up by the ID field of a node's Tag object, so
            // callers may pass either kind of ID.
            TreeNode node = found.Length > 0 ? found[0] : _NodeFindByObjectID(_mainWin.tvMainTree.Nodes, selectID);
            if (node == null) return;
            _mainWin.tvMainTree.SelectedNode = node;
            // EnsureVisible expands collapsed parents and scrolls, so the selected node is on
            // screen.
            node.EnsureVisible();
        }

        private TreeNode _NodeFindByObjectID(TreeNodeCollection nodes, string id)
        {
            foreach (TreeNode node in nodes)
            {
                // Reflection reads a public field named ID from whatever object sits in Tag. Tags
                // without such a field, such as the Category value on a root, are passed over.
                object idValue = node.Tag == null ? null : node.Tag.GetType().GetField("ID") == null ? null : node.Tag.GetType().GetField("ID").GetValue(node.Tag);
                // The comparison is made as text, so a Guid ID matches the ToString form that
                // callers pass in.
                if (idValue != null && idValue.ToString() == id) return node;
                // The search is depth first: a node is tested before its children, and the first
                // match anywhere wins.
                TreeNode found = _NodeFindByObjectID(node.Nodes, id);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The hierarchy node of a tree node, and the folder node new objects go into (the node itself or its parent).</summary>
        private Schema.Hierarchy.Node _FolderNodeGet(Schema.Hierarchy.List hierarchy, string key)
        {
            Schema.Hierarchy.Node node, parent;
            // A key that is not in the hierarchy answers null, which the callers treat as the top
            // level.
            if (!hierarchy.FindID(key, out node, out parent)) return null;
            // For a table or include-file node, the node's parent folder is used, and that parent
            // is null at the top level. For example, pasting on a table inside folder F puts the
            // copy in F.
            return node.category == Schema.Hierarchy.Category.Folder ? node : parent;
        }

        private void _HierarchyAddTo(Schema.Hierarchy.List hierarchy, Schema.Hierarchy.Node folder, Schema.Hierarchy.Node node)
        {
            // Ownership is stamped before insertion so later extension checks can tell whose node
            // it is. This reads _productItem directly, so a product must be loaded.
            node.isExtension = _mainWin._productItem.IsExtension();
            // A null folder means the top level of the hierarchy.
            if (folder == null) hierarchy.Add(node); else folder.Add(node);
        }

        /// <summary>A checked list of items to pick from; null when cancelled.</summary>
        private List<T> _Pick<T>(string title, List<T> items, Func<T, string> text)
        {
            using (Form form = new Form())
            {
                // CheckOnClick lets one click toggle an item's check, instead of one click to
                // select and another to check.
                CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                // List positions mirror the items list, so each checked index maps straight back
                // to its object.
                foreach (T item in items) list.Items.Add(text(item));
                Button ok = new Button { Text = "&OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = title;
                form.ClientSize = new System.Drawing.Size(400, 420);
                form.StartPosition = FormStartPosition.CenterParent;
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                // Closing the window answers null. OK with nothing checked answers an empty list,
                // and the callers treat the two alike.
                if (form.ShowDialog(_mainWin) != DialogResult.OK) return null;
                List<T> picked = new List<T>();
                foreach (int i in list.CheckedIndices) picked.Add(items[i]);
                return picked;
            }
        }

        #endregion

        #region Folders

        public void FolderAdd(string key)
        {
            // The folder goes into the include-file hierarchy only while that view is showing.
            // Every other view adds it to the table hierarchy.
            Schema.Hierarchy.List hierarchy = _category == Category.IncludeFiles ? _mainWin._productItem.includeFiles.hierarchy : _mainWin._productItem.table.hierarchy;
            string description = "New Folder";
            // Cancel or a name that is blank after trimming adds nothing.
            if (!new galrarix.Windows.InputPrompt().Display("Folder", "Folder name", ref description) || description.Trim().Length == 0) return;
            // The code is "F" followed by the first 8 hex digits of a new GUID, and the "N" format
            // has no hyphens, so the code is 9 characters long.
            Schema.Folder.Item folder = new Schema.Folder.Item(_mainWin._productItem, "F" + Guid.NewGuid().ToString("N").Substring(0, 8), description.Trim());
            Schema.Hierarchy.Node node = new Schema.Hierarchy.Node(folder);
            _HierarchyAddTo(hierarchy, _FolderNodeGet(hierarchy, key), node);
            // Passes the new hierarchy node's ID, so the rebuilt tree can select the new folder.
            DisplayGeneric(node.ID.ToString());
        }

        /// <summary>Removes every table folder, leaving the tables at the top of the tree.</summary>
        public void FolderDeleteAll()
        {
            if (MessageBox.Show("Remove all folders? The tables stay.", "Folders", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
            Schema.Hierarchy.List hierarchy = _mainWin._productItem.table.hierarchy;
            List<Schema.Hierarchy.Node> tables = new List<Schema.Hierarchy.Node>();
            // GetFlatList gathers table nodes at any depth. Clearing their children first means no
            // folder survives hidden below a table.
            foreach (Schema.Hierarchy.Node node in hierarchy.GetFlatList(Schema.Hierarchy.Category.Table)) { node.nodes.Clear(); tables.Add(node); }
            // Clearing the top level discards every folder node. The saved table nodes are
            // re-added flat, so a table that was shown in two folders now appears twice.
            hierarchy.nodes.Clear();
            foreach (Schema.Hierarchy.Node node in tables) hierarchy.Add(node);
            TableDisplayNodes();
        }

        #endregion

        #region Tables

        private void _TableAdd(Schema.Hierarchy.Node folder)
        {
            // CreateBlankTemplate may answer null, in which case nothing is added.
            Schema.Table.Item item = _mainWin._productItem.table.CreateBlankTemplate();
            if (item == null) return;
            item.isExtension = _mainWin._productItem.IsExtension();
            // The table is added to the product's table list first, then placed in the hierarchy.
            // A table that is in the list but not in the hierarchy has no tree node.
            _mainWin._productItem.table.Add(item);
            Schema.Hierarchy.Node node = new Schema.Hierarchy.Node(item);
            _HierarchyAddTo(_mainWin._productItem.table.hierarchy, folder, node);
            // Rebuilds the table tree with the new node selected, then opens the table's content
            // tab.
            TableDisplayNodes(node.ID.ToString());
            _mainWin._studioLibrary.ContentTabCreate(item);
        }

        /// <summary>
        /// TableAdd puts the table at the top level. TableAddDisplay puts it in the clicked folder,
        /// or in the folder that holds a clicked table.
        /// </summary>
        public void TableAdd() { _TableAdd(null); }

        public void TableAddDisplay(string key) { _TableAdd(_FolderNodeGet(_mainWin._productItem.table.hierarchy, key)); }

        /// <summary>Writes the tables of the node (a table, or every table of a folder) to a folder as code.xml files.</summary>
        public void TableExport(TreeNode node)
        {
            // The list is empty for a null node or a folder with no tables, and then no folder
            // dialog opens.
            List<Schema.Table.Item> tables = _TablesOfNode(node);
            if (tables.Count == 0) return;
            _mainWin.folderBrowserDialog.Description = "Export tables to";
            if (_mainWin.folderBrowserDialog.ShowDialog() != DialogResult.OK) return;
            // A Clone(false) of each table is written into the chosen folder, rather than the item
            // held by the product.
            foreach (Schema.Table.Item item in tables) item.Clone(false).SerializeWrite(_mainWin.folderBrowserDialog.SelectedPath);
        }

        /// <summary>Reads exported table files into the product; a code in use gets a new one.</summary>
        public void TableImport()
        {
            _mainWin.openFileDialog.Filter = "Table (*.xml)|*.xml";
            _mainWin.openFileDialog.Multiselect = true;
            if (_mainWin.openFileDialog.ShowDialog() != DialogResult.OK) return;
            // Remembers the last table read so the rebuilt tree selects it. If no file loads,
            // Guid.Empty selects nothing.
            Guid last = Guid.Empty;
            foreach (string file in _mainWin.openFileDialog.FileNames)
            {
                Schema.Table.Item item = new Schema.Table.Item().SerializeRead(file);
                // A file that does not read as a table is skipped without a message.
                if (item == null) continue;
                // Clone(true) is the same copy that TablePaste makes of a copied table.
                item = item.Clone(true);
                // When the code is already in use, the code of a fresh blank template is borrowed;
                // only that code is used, and the template itself is not added.
                if (_mainWin._productItem.table.FindCode(item.code)) item.code = _mainWin._productItem.table.CreateBlankTemplate().code;
                _TableInsert(item, null);
                last = item.ID;
            }
            // Sync runs once after all files are in, not once per table.
            _mainWin._productItem.table.Sync(_mainWin._productItem, true);
            TableDisplayNodes(last);
        }

        private void _TableInsert(Schema.Table.Item item, Schema.Hierarchy.Node folder)
        {
            item.isExtension = _mainWin._productItem.IsExtension();
            _mainWin._productItem.table.Add(item);
            _HierarchyAddTo(_mainWin._productItem.table.hierarchy, folder, new Schema.Hierarchy.Node(item));
        }

        public void TableCopy(TreeNode node)
        {
            // Stores only a reference. The clone is made in TablePaste, so a paste reflects the
            // source table as it is at that moment.
            if (node != null && node.Tag is Schema.Table.Item) _mainWin._tableCopy = (Schema.Table.Item)node.Tag;
        }

        /// <summary>Adds a copy (new IDs and code) of the copied table into the node's folder.</summary>
        public void TablePaste(TreeNode node)
        {
            // Nothing copied yet, or no target node, means nothing is pasted.
            if (_mainWin._tableCopy == null || node == null) return;
            Schema.Table.Item item = _mainWin._tableCopy.Clone(true);
            // Unlike TableImport, the copy always gets a new code, even when its code does not
            // clash.
            item.code = _mainWin._productItem.table.CreateBlankTemplate().code;
            // node.Name is a hierarchy node ID. On a table node the copy lands beside it, on a
            // folder node inside it, and an unknown name such as a root's puts it at the top
            // level.
            _TableInsert(item, _FolderNodeGet(_mainWin._productItem.table.hierarchy, node.Name));
            _mainWin._productItem.table.Sync(_mainWin._productItem, true);
            TableDisplayNodes(item.ID);
        }

        /// <summary>Lists, in the find results, the tables the table joins to and the tables that join to it.</summary>
        public void TableRelatedShow(string key)
        {
            Schema.Hierarchy.Node node, parent;
            // Only a table node qualifies. Folders and unknown keys end here.
            if (!_mainWin._productItem.table.hierarchy.FindID(key, out node, out parent) || node.table == null) return;
            Schema.Table.Item table = node.table.item;
            // The find results are replaced, not appended to.
            _mainWin.tvFind.Nodes.Clear();
            foreach (Schema.Table.Item other in _mainWin._productItem.table.items)
            {
                bool related = false;
                // One direction of relation: any Join field in the other table whose linkID is
                // this table's ID. This also catches the table itself when it joins to itself.
                foreach (Schema.Field.Item fi in other.field.items) if (fi.category == Schema.Field.Category.Join && fi.linkID == table.ID) related = true;
                // The other direction: this table's Join fields that point at the other table. It
                // is skipped for the table itself, so a self-join is counted once.
                if (other != table) foreach (Schema.Field.Item fi in table.field.items) if (fi.category == Schema.Field.Category.Join && fi.linkID == other.ID) related = true;
                if (!related) continue;
                TreeNode found = _mainWin.tvFind.Nodes.Add(other.code);
                // Tag holds the main-tree node rather than the table. TableDeleteFindSelected
                // reads the table back from that node's Tag, and a table with no tree node gets a
                // null Tag.
                found.Tag = _NodeFindByObjectID(_mainWin.tvMainTree.Nodes, other.ID.ToString());
                galrarix.Windows.Library.TreeView.NodeIconSet(found, "Table");
            }
            _mainWin.FindShow();
        }

        /// <summary>Removes the second and later nodes of the same table within the node's folder.</summary>
        public void TableRemoveDuplicateFromFolder(TreeNode node)
        {
            // For a table node this is the folder that holds it. Null means the top level.
            Schema.Hierarchy.Node folder = node == null ? null : _FolderNodeGet(_mainWin._productItem.table.hierarchy, node.Name);
            List<Schema.Hierarchy.Node> nodes = folder == null ? _mainWin._productItem.table.hierarchy.nodes : folder.nodes;
            HashSet<Guid> seen = new HashSet<Guid>();
            // Only this one level is scanned; tables in subfolders are not compared.
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].category != Schema.Hierarchy.Category.Table) continue;
                // HashSet.Add answers false for a table already seen, so tables A, B, A become A,
                // B. The i-- keeps the index on the item that slides into the removed slot.
                if (!seen.Add(nodes[i].table.ID)) nodes.RemoveAt(i--);
            }
            // Reselects the clicked node, or nothing when no node was given.
            TableDisplayNodes(node == null ? "" : node.Name);
        }

        /// <summary>Deletes from the product every table in the folder.</summary>
        public void TableDeleteFromFolder(TreeNode node)
        {
            // Tables in subfolders are counted too, each once.
            List<Schema.Table.Item> tables = _TablesOfNode(node);
            if (tables.Count == 0) return;
            // The confirmed tables are deleted from the whole product, so their nodes in other
            // folders go as well.
            if (MessageBox.Show("Delete the " + tables.Count + " tables in this folder?", node.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
            _TablesDelete(tables);
        }

        /// <summary>Deletes from the product the tables of the folder that are picked.</summary>
        public void TableDeleteFromFolderSelected(TreeNode node)
        {
            // The candidates are the tables under the node, at any depth, each shown as its code
            // and description.
            List<Schema.Table.Item> tables = _Pick("Delete tables", _TablesOfNode(node), t => t.code + " " + t.description.getText());
            if (tables != null && tables.Count > 0) _TablesDelete(tables);
        }

        /// <summary>Sorts the folder's (or the top level's) folders and tables by description.</summary>
        public void TableAddFolderSort(TreeNode node)
        {
            // Only the one level is sorted; subfolders keep their order. The order is that of the
            // hierarchy node's own comparison.
            Schema.Hierarchy.Node folder = node == null ? null : _FolderNodeGet(_mainWin._productItem.table.hierarchy, node.Name);
            (folder == null ? _mainWin._productItem.table.hierarchy.nodes : folder.nodes).Sort();
            TableDisplayNodes(node == null ? "" : node.Name);
        }

        /// <summary>Puts picked tables not shown in the folder into it; with move, their other nodes go.</summary>
        public void TableAddExistingToDisplay(string key, bool move)
        {
            Schema.Hierarchy.List hierarchy = _mainWin._productItem.table.hierarchy;
            Schema.Hierarchy.Node folder = _FolderNodeGet(hierarchy, key);
            // Every table of the product is offered. Picking one that is already in the folder
            // adds a second node there.
            List<Schema.Table.Item> tables = _Pick(move ? "Move tables to folder" : "Add tables to folder", _mainWin._productItem.table.items, t => t.code + " " + t.description.getText());
            if (tables == null) return;
            foreach (Schema.Table.Item item in tables)
            {
                // A move first removes every node of the table anywhere, so the table ends up only
                // in this folder.
                if (move) hierarchy.RemoveAllObjectsWith(item.ID);
                _HierarchyAddTo(hierarchy, folder, new Schema.Hierarchy.Node(item));
            }
            // Reselects the clicked node by its key.
            TableDisplayNodes(key);
        }

        /// <summary>Takes the table's node out of the tree; the table stays in the product.</summary>
        public void TableDeleteDisplay(string key)
        {
            Schema.Hierarchy.Node node, parent;
            if (!_mainWin._productItem.table.hierarchy.FindID(key, out node, out parent)) return;
            // The extension check uses the hierarchy node's own flag, not the table's.
            if (ExtensionSoFunctionIsNotAllowed(node.isExtension)) return;
            // Only this node goes; the table stays in the product and in any other folders. If
            // this was its only node, the table no longer shows in the tree.
            if (parent == null) _mainWin._productItem.table.hierarchy.Remove(node); else parent.Remove(node);
            // Selects the former parent folder, or nothing at the top level.
            TableDisplayNodes(parent == null ? "" : parent.ID.ToString());
        }

        public void TableDelete(Schema.Table.Item item, string key)
        {
            if (ExtensionSoFunctionIsNotAllowed(item.isExtension)) return;
            if (MessageBox.Show("Delete table " + item.code + "?", item.description.getText(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // The deletion works from the item, so every node of the table in every folder goes.
            _TablesDelete(new List<Schema.Table.Item> { item });
        }

        public void TableDeleteSelected()
        {
            // Every table in the product is offered, not just those in one folder.
            List<Schema.Table.Item> tables = _Pick("Delete tables", _mainWin._productItem.table.items, t => t.code + " " + t.description.getText());
            if (tables != null && tables.Count > 0) _TablesDelete(tables);
        }

        /// <summary>Deletes the tables listed in the find results.</summary>
        public void TableDeleteFindSelected()
        {
            List<Schema.Table.Item> tables = new List<Schema.Table.Item>();
            foreach (TreeNode found in _mainWin.tvFind.Nodes)
            {
                // Find nodes carry the main-tree node in Tag, as TableRelatedShow sets them, and
                // the table is that node's Tag. A table listed twice is collected once.
                TreeNode source = found.Tag as TreeNode;
                if (source != null && source.Tag is Schema.Table.Item && !tables.Contains((Schema.Table.Item)source.Tag)) tables.Add((Schema.Table.Item)source.Tag);
            }
            if (tables.Count == 0) return;
            if (MessageBox.Show("Delete the " + tables.Count + " tables found?", "Delete", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
            _TablesDelete(tables);
            // Closes the find pane afterwards, since its entries referred to the tables just
            // deleted.
            _mainWin.tsFindClose_Click(null, null);
        }

        private void _TablesDelete(List<Schema.Table.Item> tables)
        {
            foreach (Schema.Table.Item item in tables)
            {
                // From an extension, base-product tables are skipped without a message, and the
                // rest of the list is still deleted.
                if (_mainWin._productItem.IsExtension() && !item.isExtension) continue;
                // Walks the tabs backwards so RemoveAt does not shift tabs not yet checked. Every
                // tab showing this table is closed.
                for (int i = _mainWin.tbContentList.TabCount - 1; i >= 0; i--) if (_mainWin.tbContentList.TabPages[i].Tag == item) _mainWin.tbContentList.TabPages.RemoveAt(i);
                // The table's hierarchy nodes are removed by ID from every folder before the item
                // leaves the table list.
                _mainWin._productItem.table.hierarchy.RemoveAllObjectsWith(item.ID);
                _mainWin._productItem.table.Remove(item);
            }
            // The tree is rebuilt once, after all deletions.
            TableDisplayNodes();
        }

        /// <summary>The table of a table node, or the tables under a folder node at any depth.</summary>
        private List<Schema.Table.Item> _TablesOfNode(TreeNode node)
        {
            List<Schema.Table.Item> tables = new List<Schema.Table.Item>();
            // A null node gives an empty list.
            if (node == null) return tables;
            // A table node answers only itself, without looking at its children.
            if (node.Tag is Schema.Table.Item) { tables.Add((Schema.Table.Item)node.Tag); return tables; }
            // Folders are searched recursively. Contains keeps a table found in two subfolders
            // only once.
            foreach (TreeNode child in node.Nodes) foreach (Schema.Table.Item t in _TablesOfNode(child)) if (!tables.Contains(t)) tables.Add(t);
            return tables;
        }

        #endregion

        #region Solution

        public void SolutionDisplayNodes(Guid hID)
        {
            // The view category is switched before the tree is cleared, so FolderAdd and later
            // commands know which tree is showing.
            _category = Category.Solution;
            _mainWin.tvMainTree.Nodes.Clear();
            // With no product loaded, the tree stays empty.
            if (_mainWin._productItem == null) return;
            TreeNode root = _mainWin.tvMainTree.Nodes.Add("Solution Modules");
            // A name starting with "_" marks the root as a display root, so it is not moved or
            // offered for folder deletion.
            root.Name = "_solution";
            // The root's Tag is a Category value, which _NodeFindByObjectID passes over.
            root.Tag = Category.Product;
            galrarix.Windows.Library.TreeView.NodeIconSet(root, "FolderOpen");
            foreach (Schema.Solution.Module module in _mainWin._productItem.solution.modules)
            {
                TreeNode node = root.Nodes.Add("");
                module.TreeNodeSet(node);
                // Module nodes are named by module ID, so a new module can be selected by its ID
                // through Nodes.Find.
                node.Name = module.ID.ToString();
                // Each module has its own hierarchy of folders and objects, shown under the
                // module's node.
                foreach (Schema.Hierarchy.Node hn in module.hierarchy.nodes) _HierarchyNodeAdd(node.Nodes, hn);
            }
            root.Expand();
            _NodeSelect(hID.ToString());
        }

        public void SolutionModuleAdd()
        {
            Schema.Solution.Module module = _mainWin._productItem.solution.CreateBlankTemplate();
            // CreateBlankTemplate may answer null, in which case nothing is added.
            if (module == null) return;
            module.isExtension = _mainWin._productItem.IsExtension();
            _mainWin._productItem.solution.Add(module);
            // Rebuilds the tree and selects the new module before opening its content tab.
            SolutionDisplayNodes(module.ID);
            _mainWin._studioLibrary.ContentTabCreate(module);
        }

        public void SolutionModuleDelete(Schema.Solution.Module module)
        {
            if (ExtensionSoFunctionIsNotAllowed(module.isExtension)) return;
            if (MessageBox.Show("Delete solution module " + module.code + "?", module.code, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Closes every tab showing the module, going backwards so the indices stay valid.
            for (int i = _mainWin.tbContentList.TabCount - 1; i >= 0; i--) if (_mainWin.tbContentList.TabPages[i].Tag == module) _mainWin.tbContentList.TabPages.RemoveAt(i);
            _mainWin._productItem.solution.modules.Remove(module);
            // Rebuilds the tree with nothing selected.
            SolutionDisplayNodes(Guid.Empty);
        }

        #endregion

        #region Include Files

        /// <summary>
        /// Rebuilds the include-file tree with nothing selected.
        /// </summary>
        public void IncludeFilesDisplayNodes() { IncludeFilesDisplayNodes(Guid.Empty); }

        public void IncludeFilesDisplayNodes(Guid hID)
        {
            _category = Category.IncludeFiles;
            _mainWin.tvMainTree.Nodes.Clear();
            if (_mainWin._productItem == null) return;
            // CreateDefaults runs on every rebuild, before the hierarchy is read.
            _mainWin._productItem.includeFiles.CreateDefaults();
            // Top-level hierarchy nodes go straight into the tree, with no root node of their own.
            foreach (Schema.Hierarchy.Node hn in _mainWin._productItem.includeFiles.hierarchy.nodes) _HierarchyNodeAdd(_mainWin.tvMainTree.Nodes, hn);
            _NodeSelect(hID.ToString());
        }

        private Schema.IncludeFile.Item _IncludeItemGet(string key)
        {
            Schema.Hierarchy.Node node, parent;
            // Null when the key is not found, or when it names a folder rather than an include
            // file.
            if (!_mainWin._productItem.includeFiles.hierarchy.FindID(key, out node, out parent) || node.includeFile == null) return null;
            return node.includeFile.item;
        }

        /// <summary>The path of an include file: its external file while it is there, else the product's own copy.</summary>
        private string _IncludePathGet(Schema.IncludeFile.Item item)
        {
            // For a folder include fileName is empty (see _IncludeAdd), so external is the folder
            // path itself.
            string external = item.DirectoryGet() + item.fileName;
            // When neither a file nor a folder exists at the external path, the product's internal
            // copy is used instead.
            return File.Exists(external) || Directory.Exists(external) ? external : _mainWin._productItem.includeFiles.GetInternalFilePath(item);
        }

        /// <summary>Adds an include file (or folder, when path is a folder) of the category into the folder of key.</summary>
        private Schema.IncludeFile.Item _IncludeAdd(string key, string path, Schema.IncludeFile.Category category)
        {
            // Directory.Exists decides the kind: any path that is not an existing folder is
            // handled as a file.
            bool isFolder = Directory.Exists(path);
            string name = isFolder ? new DirectoryInfo(path).Name : Path.GetFileName(path);
            // The name serves as both the code and the description.
            Schema.IncludeFile.Item item = new Schema.IncludeFile.Item(_mainWin._productItem, name, name);
            item.category = category;
            item.parent = _mainWin._productItem;
            // A folder include stores the folder itself as its directory with an empty fileName. A
            // file include stores its directory and its name.
            item.DirectorySet(isFolder ? path : Path.GetDirectoryName(path));
            item.fileName = isFolder ? "" : name;
            // The last write time is recorded at the moment of adding.
            item.lastModified = isFolder ? Directory.GetLastWriteTime(path) : File.GetLastWriteTime(path);
            Schema.Hierarchy.Node node = new Schema.Hierarchy.Node(item);
            _HierarchyAddTo(_mainWin._productItem.includeFiles.hierarchy, _FolderNodeGet(_mainWin._productItem.includeFiles.hierarchy, key), node);
            // Each added file rebuilds the tree, so adding n files rebuilds it n times, and the
            // last file ends up selected.
            IncludeFilesDisplayNodes(node.ID);
            return item;
        }

        private bool _FileChoose(string filter)
        {
            _mainWin.openFileDialog.Filter = filter;
            // Multiselect stays set on the shared dialog until another caller resets it, as
            // JalranexExportFileContentUpdate does.
            _mainWin.openFileDialog.Multiselect = true;
            return _mainWin.openFileDialog.ShowDialog() == DialogResult.OK;
        }

        public void IncludeFilesAdd(string key)
        {
            if (!_FileChoose("All files (*.*)|*.*")) return;
            // Every chosen file goes in with the plain File category.
            foreach (string file in _mainWin.openFileDialog.FileNames) _IncludeAdd(key, file, Schema.IncludeFile.Category.File);
        }

        /// <summary>Adds export files of one kind (extension ext, named label) of this product's windows.</summary>
        public void IncludeFilesAdd(string key, string ext, string label)
        {
            if (!_FileChoose(label + " (*." + ext + ")|*." + ext)) return;
            // ext and label only shape the dialog's filter. The chosen files are stored with
            // category Other.
            foreach (string file in _mainWin.openFileDialog.FileNames) _IncludeAdd(key, file, Schema.IncludeFile.Category.Other);
        }

        /// <summary>Points an export-file include at a newer file of the same kind and takes its content in.</summary>
        public void JalranexExportFileContentUpdate(string key, TreeNode node, Schema.IncludeFile.Item item, string ext, string label)
        {
            // A null item does nothing.
            if (item == null) return;
            _mainWin.openFileDialog.Filter = label + " (*." + ext + ")|*." + ext;
            // Only one file may be picked, since it replaces the include's single file.
            _mainWin.openFileDialog.Multiselect = false;
            if (_mainWin.openFileDialog.ShowDialog() != DialogResult.OK) return;
            string file = _mainWin.openFileDialog.FileName;
            // The include is repointed at the new file before its content is imported.
            item.DirectorySet(Path.GetDirectoryName(file));
            item.fileName = Path.GetFileName(file);
            item.lastModified = File.GetLastWriteTime(file);
            _mainWin._productItem.includeFiles.ImportExternalFile(item, _mainWin._productItem.includeFiles.folderMetaDataPublish);
            // Only the given tree node is refreshed; the tree is not rebuilt.
            if (node != null) item.TreeNodeSet(node);
        }

        public void IncludeBrowserContentFolderAdd(string key)
        {
            _mainWin.folderBrowserDialog.Description = "Browser content folder";
            if (_mainWin.folderBrowserDialog.ShowDialog() != DialogResult.OK) return;
            // The chosen folder's path is stored with category BrowserContentFolder.
            _IncludeAdd(key, _mainWin.folderBrowserDialog.SelectedPath, Schema.IncludeFile.Category.BrowserContentFolder);
        }

        /// <summary>Copies the include (a folder or a file) to a folder chosen.</summary>
        public void IncludeBrowserContentFolderAddExport(string key)
        {
            Schema.IncludeFile.Item item = _IncludeItemGet(key);
            if (item == null) return;
            _mainWin.folderBrowserDialog.Description = "Export to";
            if (_mainWin.folderBrowserDialog.ShowDialog() != DialogResult.OK) return;
            // The export reads from the external location when it exists, otherwise from the
            // internal copy.
            string source = _IncludePathGet(item);
            // A file keeps its name. A folder include, whose fileName is empty, is written under
            // its code.
            string target = Path.Combine(_mainWin.folderBrowserDialog.SelectedPath, item.fileName.Length > 0 ? item.fileName : item.code);
            // A single file is copied over any existing file at the target.
            if (File.Exists(source)) { File.Copy(source, target, true); return; }
            // Otherwise the source is taken as a folder, and every file under it is copied with
            // its relative path kept. For example, src\sub\x.txt goes to target\sub\x.txt.
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // Substring drops the source prefix, and TrimStart strips the leading separator so
                // that Path.Combine does not treat the rest as a rooted path.
                string to = Path.Combine(target, file.Substring(source.Length).TrimStart('\\', '/'));
                // Missing subfolders are created first, because File.Copy does not create them.
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
        }

        public void IncludeVisualStudioProjectAdd(string key)
        {
            if (!_FileChoose("Visual Studio project (*.csproj;*.vbproj)|*.csproj;*.vbproj")) return;
            // The extension decides the category: .vbproj, in any letter case, is Visual Basic,
            // and everything else is C#.
            foreach (string file in _mainWin.openFileDialog.FileNames)
                _IncludeAdd(key, file, file.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase) ? Schema.IncludeFile.Category.VBasicProject : Schema.IncludeFile.Category.CSharpProject);
        }

        /// <summary>Copies the project's folder to a folder chosen.</summary>
        public void IncludeVisualStudioProjectExport(string key)
        {
            // Uses the same export as content folders: an existing file is copied alone, and a
            // folder is copied with all its files.
            IncludeBrowserContentFolderAddExport(key);
        }

        public void IncludeComponentLibraryAdd(string key)
        {
            if (!_FileChoose("Component library (*.dll)|*.dll")) return;
            // Every chosen .dll is stored with category LibraryDll.
            foreach (string file in _mainWin.openFileDialog.FileNames) _IncludeAdd(key, file, Schema.IncludeFile.Category.LibraryDll);
        }

        public void IncludeDatabaseAdd(string key)
        {
            if (!_FileChoose("Database (*.mdf;*.xlsx;*.xls;*.accdb;*.mdb)|*.mdf;*.xlsx;*.xls;*.accdb;*.mdb")) return;
            foreach (string file in _mainWin.openFileDialog.FileNames)
            {
                // The lower-cased extension picks the category: .mdf is MDF, anything starting
                // with .xls (.xls or .xlsx) is Excel, and the rest (.accdb or .mdb) is Access.
                string ext = Path.GetExtension(file).ToLowerInvariant();
                _IncludeAdd(key, file, ext == ".mdf" ? Schema.IncludeFile.Category.DatabaseMDF : ext.StartsWith(".xls") ? Schema.IncludeFile.Category.DatabaseExcel : Schema.IncludeFile.Category.DatabaseAccess);
            }
        }

        /// <summary>Opens the include: a folder in the file browser, any other file through the program that opens its kind.</summary>
        public void IncludeFilesEdit(string key) { IncludeFilesEdit(key, ""); }

        public void IncludeFilesEdit(string key, string subFile)
        {
            Schema.IncludeFile.Item item = _IncludeItemGet(key);
            if (item == null) return;
            string path = _IncludePathGet(item);
            // A sub-file is looked up inside the include's folder, or beside the include's file.
            if (subFile.Length > 0) path = Path.Combine(Directory.Exists(path) ? path : Path.GetDirectoryName(path), subFile);
            System.Diagnostics.Process.Start(path);
        }

        /// <summary>Takes the external file's current content into the product's own copy.</summary>
        public void IncludeFilesImport(string key)
        {
            Schema.IncludeFile.Item item = _IncludeItemGet(key);
            if (item == null) return;
            // The tree is rebuilt only when the import answers true. item.ID is an object ID, not
            // a node name, so _NodeSelect finds the node through its Tag.
            if (_mainWin._productItem.includeFiles.ImportExternalFile(item, _mainWin._productItem.includeFiles.folderMetaDataPublish)) IncludeFilesDisplayNodes(item.ID);
        }

        /// <summary>Saves the include's file under a name chosen.</summary>
        public void IncludeFilesExport(string key)
        {
            Schema.IncludeFile.Item item = _IncludeItemGet(key);
            if (item == null) return;
            string source = _IncludePathGet(item);
            // Anything that is not an existing file, such as a folder include, goes through the
            // folder export instead.
            if (!File.Exists(source)) { IncludeBrowserContentFolderAddExport(key); return; }
            // The stored file name is suggested, and the copy overwrites any file at the chosen
            // path.
            _mainWin.saveFileDialog.FileName = item.fileName;
            if (_mainWin.saveFileDialog.ShowDialog() != DialogResult.OK) return;
            File.Copy(source, _mainWin.saveFileDialog.FileName, true);
        }

        public void IncludeFilesDelete(string key)
        {
            Schema.Hierarchy.Node node, parent;
            // Only include-file nodes go on; folders are not deleted here.
            if (!_mainWin._productItem.includeFiles.hierarchy.FindID(key, out node, out parent) || node.includeFile == null) return;
            if (ExtensionSoFunctionIsNotAllowed(node.isExtension)) return;
            if (MessageBox.Show("Delete include file " + node.includeFile.item.code + "?", "Include Files", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // The product's internal copy is deleted before the nodes are removed. The external
            // file is left alone.
            _mainWin._productItem.includeFiles.DeleteInternalFile(node.includeFile.item);
            // Every hierarchy node holding this include is removed, not just the clicked one.
            _mainWin._productItem.includeFiles.hierarchy.RemoveAllObjectsWith(node.includeFile.item.ID);
            // Selects the former parent folder, or nothing at the top level.
            IncludeFilesDisplayNodes(parent == null ? Guid.Empty : parent.ID);
        }

        #endregion

        #region Product connection templates and settings

        public void ProductConnectionTemplateAdd()
        {
            galrarix.Connection.Template.Item item = new galrarix.Connection.Template.Item();
            // The unique code is taken before Add, so it does not clash with any template already
            // in the list.
            item.code = _mainWin._productItem.connectionTemplate.CreateUniqueCode();
            item.description.xntext = "New connection " + item.code;
            _mainWin._productItem.connectionTemplate.Add(item);
            ProductDisplayNodes();
            // The template is selected by its object ID through the Tag lookup.
            _NodeSelect(item.ID.ToString());
        }

        /// <summary>Adds a copy of the selected (or primary) connection template.</summary>
        public void ProductConnectionTemplateAdd2()
        {
            galrarix.Connection.Template.List list = _mainWin._productItem.connectionTemplate;
            TreeNode selected = _mainWin.tvMainTree.SelectedNode;
            // The source is the selected template when a template node is selected, otherwise the
            // primary one. IndexOf answers -1 for a template that is not in the list.
            int index = selected != null && selected.Tag is galrarix.Connection.Template.Item ? list.items.IndexOf((galrarix.Connection.Template.Item)selected.Tag) : list.GetPrimaryConnectionIndex();
            // With no source (an index below 0), this falls back to adding a blank template.
            if (index < 0) { ProductConnectionTemplateAdd(); return; }
            galrarix.Connection.Template.Item item = list.Clone(index);
            // The clone gets a fresh ID and a unique code, so it can be told apart from its source
            // and selected.
            item.ID = Guid.NewGuid();
            item.code = list.CreateUniqueCode();
            list.Add(item);
            list.Sync(_mainWin._productItem);
            ProductDisplayNodes();
            _NodeSelect(item.ID.ToString());
        }

        public void ProductConnectionTemplateDelete(galrarix.Connection.Template.Item item)
        {
            if (MessageBox.Show("Delete connection template " + item.code + "?", item.description.getText(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
            _mainWin._productItem.connectionTemplate.Remove(item);
            ProductDisplayNodes();
        }

        private void ProductConnectionTemplatePropertyAdd(galrarix.Connection.Template.Item template)
        {
            // Template properties get codes with the prefix "P", unique within the template's own
            // property list.
            ProductPropertySettingsAdd(template.property, "P");
        }

        private void ProductConnectionTemplatePropertyDelete(Schema.Property.Item item)
        {
            // A property with no parent list is ignored.
            if (item.parent != null) ProductPropertySettingsDelete(item.parent, item);
        }

        private void ProductPropertySettingsAdd(Schema.Property.List list, string prefix)
        {
            // The code comes from CreateUniqueCode with the given prefix, and the description is
            // "New setting". Whether the setting belongs to an extension is stamped from the
            // product.
            Schema.Property.Item item = new Schema.Property.Item(list.CreateUniqueCode(prefix), "New setting", "", "");
            item.isExtension = _mainWin._productItem.IsExtension();
            list.Add(item);
            ProductDisplayNodes();
            _NodeSelect(item.ID.ToString());
        }

        private void ProductPropertySettingsDelete(Schema.Property.List list, Schema.Property.Item item)
        {
            if (ExtensionSoFunctionIsNotAllowed(item.isExtension)) return;
            // Deletion happens only on Yes; No and Cancel both leave the setting.
            if (MessageBox.Show("Delete setting " + item.code + "?", item.code, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
            list.Remove(item);
            ProductDisplayNodes();
        }

        #endregion

        #region Context menus

        public bool ProductContextMenu(TreeView treeView, TreeNode node, ref ContextMenuStrip mn)
        {
            object tag = node.Tag;
            // The items depend on the node: the connection-templates root, a template, a property
            // under a template, or a settings root or setting.
            if (node.Name == "_connectionTemplates") { galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplateAdd", "Add connection", "Add"); }
            else if (tag is galrarix.Connection.Template.Item)
            {
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplateAdd2", "Add copy of connection", "Copy");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplatePropertyAdd", "Add property", "Add");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplateDelete", "Delete connection", "Delete");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "", "--");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplatePropertyMoveUp", "Move &up", "Navigate_Up");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplatePropertyMoveDown", "Move &down", "Navigate_Down");
            }
            else if (tag is Schema.Property.Item && node.Parent != null && node.Parent.Tag is galrarix.Connection.Template.Item)
            {
                // A property counts as a template property only when its parent node's Tag is a
                // template. This test comes before the settings case below, which would otherwise
                // take it.
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplatePropertyAdd", "Add property", "Add");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplatePropertyDelete", "Delete property", "Delete");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "", "--");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplatePropertyMoveUp", "Move &up", "Navigate_Up");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductConnectionTemplatePropertyMoveDown", "Move &down", "Navigate_Down");
            }
            else if (node.Name == "_settingsGlobal" || node.Name == "_settingsUser" || tag is Schema.Property.Item)
            {
                // The scope is User for the _settingsUser root or its direct children, and Global
                // otherwise. For example, a setting under _settingsUser yields
                // ProductPropertySettingsUserAdd.
                string scope = (node.Name == "_settingsUser" || (node.Parent != null && node.Parent.Name == "_settingsUser")) ? "User" : "Global";
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductPropertySettings" + scope + "Add", "Add setting", "Add");
                if (tag is Schema.Property.Item)
                {
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductPropertySettings" + scope + "Delete", "Delete setting", "Delete");
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "", "--");
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductPropertySettings" + scope + "MoveUp", "Move &up", "Navigate_Up");
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "ProductPropertySettings" + scope + "MoveDown", "Move &down", "Navigate_Down");
                }
            }
            // Refresh is added to every product menu, and the builder always answers true.
            galrarix.Windows.Library.Menu.ItemAdd(mn, "Refresh", "Refresh", "Refresh");
            return true;
        }

        public bool TableContextMenu(TreeView treeView, TreeNode node, ref ContextMenuStrip mn)
        {
            // Table nodes are recognised by their Tag. Every other node, roots included, gets the
            // folder menu.
            if (node.Tag is Schema.Table.Item)
            {
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableEdit", "Edit table", "Edit");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableAddDisplay", "Add table", "Add");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableCopy", "Copy table", "Copy");
                // Paste appears only after a table has been copied.
                if (_mainWin._tableCopy != null) galrarix.Windows.Library.Menu.ItemAdd(mn, "TablePaste", "Paste table", "Paste");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableShowRelated", "Show related tables", "Table");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableExport", "Export table", "Export");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "", "--");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableDeleteDisplay", "Remove from folder", "Delete");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableDelete", "Delete table", "Delete");
            }
            else
            {
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableAddDisplay", "Add table", "Add");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableAddExistingToDisplay", "Add existing tables", "Add");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableMoveExistingToDisplay", "Move existing tables here", "Add");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "FolderAdd", "Add folder", "FolderClosed");
                if (_mainWin._tableCopy != null) galrarix.Windows.Library.Menu.ItemAdd(mn, "TablePaste", "Paste table", "Paste");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableImport", "Import tables", "Import");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableExport", "Export tables", "Export");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableAndFolderSort", "Sort", "Sort");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableRemoveDuplicateFromFolder", "Remove duplicates", "Delete");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "", "--");
                // Roots, whose names start with "_", are not offered for folder deletion.
                if (!NodeIsDisplayGroupRoot(node)) galrarix.Windows.Library.Menu.ItemAdd(mn, "FolderDelete", "Delete folder", "Delete");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableDeleteFromFolder", "Delete tables in folder", "Delete");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableDeleteSelectedFromFolder", "Delete selected tables in folder", "Delete");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "TableDeleteSelected", "Delete selected tables", "Delete");
                // Offered only while the find pane holds results.
                if (_mainWin.tvFind.Nodes.Count > 0) galrarix.Windows.Library.Menu.ItemAdd(mn, "TableDeleteFindSelected", "Delete tables found", "Delete");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "FolderDeleteAll", "Remove all folders", "Delete");
            }
            // Move up and move down are appended to both the table and the folder menus.
            ContextMenuTreeAddMoveUpDown(ref mn, node, true);
            return true;
        }

        public bool ProcessContextMenu(TreeView treeView, TreeNode node, ref ContextMenuStrip mn)
        {
            if (node.Tag is Schema.Process.Module)
            {
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProcessModuleEdit", "Edit module", "Edit");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "ProcessModuleDelete", "Delete module", "Delete");
            }
            // The two add items appear on every process node, module or not.
            galrarix.Windows.Library.Menu.ItemAdd(mn, "ProcessModuleAdd", "Add server-side module", "Add");
            galrarix.Windows.Library.Menu.ItemAdd(mn, "ProcessModuleClientSideAdd", "Add client-side module", "Add");
            return true;
        }

        public bool SolutionContextMenu(TreeView treeView, TreeNode node, ref ContextMenuStrip mn)
        {
            if (node.Tag is Schema.Solution.Module)
            {
                galrarix.Windows.Library.Menu.ItemAdd(mn, "SolutionModuleEdit", "Edit module", "Edit");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "SolutionModuleDelete", "Delete module", "Delete");
            }
            galrarix.Windows.Library.Menu.ItemAdd(mn, "SolutionModuleAdd", "Add module", "Add");
            return true;
        }

        public bool IncludeFilesContextMenu(TreeView treeView, TreeNode node, ref ContextMenuStrip mn)
        {
            // Any node not tagged with an include file gets the folder menu.
            Schema.IncludeFile.Item item = node.Tag as Schema.IncludeFile.Item;
            if (item == null)
            {
                galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeFilesAdd", "Add files", "Add");
                // System folders are recognised by their Folder code and add their own add
                // command. Other folders and untagged nodes get only the common items.
                switch (node.Tag is Schema.Folder.Item ? ((Schema.Folder.Item)node.Tag).code : "")
                {
                    case "System_VisualStudio": galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeVisualStudioProjectAdd", "Add Visual Studio project", "Add"); break;
                    case "System_ComponentLibrary": galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeComponentLibraryAdd", "Add component library", "Add"); break;
                    case "System_Database": galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeDatabaseAdd", "Add database", "Add"); break;
                    case "System_BrowserContent": galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeBrowserContentFolderAdd", "Add content folder", "Add"); break;
                    case "System_Publisher":
                        // Each of the five kinds gets an Add item and a list Add item, named kind
                        // + "Add" and kind + "ListAdd", for example SchedulerListAdd.
                        foreach (string kind in new[] { "Publisher", "PublisherDashPage", "Scheduler", "ReportingRows", "FormDesigner" })
                        {
                            galrarix.Windows.Library.Menu.ItemAdd(mn, kind + "Add", "Add " + kind, "Add");
                            galrarix.Windows.Library.Menu.ItemAdd(mn, kind + "ListAdd", "Add " + kind + " list", "Add");
                        }
                        break;
                }
                galrarix.Windows.Library.Menu.ItemAdd(mn, "FolderAdd", "Add folder", "FolderClosed");
                if (!NodeIsDisplayGroupRoot(node)) galrarix.Windows.Library.Menu.ItemAdd(mn, "FolderDelete", "Delete folder", "Delete");
            }
            else
            {
                // Browser content folders get folder commands instead of Open.
                if (item.category == Schema.IncludeFile.Category.BrowserContentFolder)
                {
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeBrowserContentFolderOpen", "Open folder", "FolderOpen");
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeBrowserGetLink", "Link", "Link");
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeBrowserContentFolderExport", "Export folder", "Export");
                }
                else if (item.category == Schema.IncludeFile.Category.CSharpProject || item.category == Schema.IncludeFile.Category.VBasicProject)
                {
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeFilesEdit", "Open", "Edit");
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeVisualStudioProjectExport", "Export project", "Export");
                }
                else
                {
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeFilesEdit", "Open", "Edit");
                    // The lower-cased extension without its dot picks the update command; for
                    // example, report.rpr gives ReportingRowsUpdate. An unlisted extension adds no
                    // update item.
                    string ext = Path.GetExtension(item.fileName).TrimStart('.').ToLowerInvariant();
                    string update = ext == "pbq" ? "PublisherUpdate" : ext == "xml" ? "PublisherDashPageUpdate" : ext == "rpr" ? "ReportingRowsUpdate" : ext == "fds" ? "FormDesignerUpdate" : ext == "task" ? "SchedulerUpdate"
                                  : ext == "pbqlist" ? "PublisherListUpdate" : ext == "dbplist" ? "PublisherDashPageListUpdate" : ext == "tasklist" ? "SchedulerListUpdate" : ext == "rprlist" ? "ReportingRowsListUpdate" : ext == "fdslist" ? "FormDesignerListUpdate" : "";
                    if (update.Length > 0) galrarix.Windows.Library.Menu.ItemAdd(mn, update, "Update from file", "Refresh");
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeFilesImport", "Read file again", "Import");
                    galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeFilesExport", "Save file as", "Export");
                }
                // Delete is offered for every kind of include.
                galrarix.Windows.Library.Menu.ItemAdd(mn, "IncludeFilesDelete", "Delete", "Delete");
            }
            // Move up and move down are appended for folders and includes alike.
            ContextMenuTreeAddMoveUpDown(ref mn, node, true);
            return true;
        }

        #endregion
    }
}
