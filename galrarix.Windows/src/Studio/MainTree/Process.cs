/*
 * Builds, dispatches and carries out the commands of the main tree's context menu, and rebuilds
 * the process module view of that tree. ContextMenuTreeNodeOpen creates or reuses the tree's
 * ContextMenuStrip and hands it to a builder chosen by _category. A click then reaches
 * ContextMenuMainTreeExecute with the item's Name as a command code, and the command is resolved
 * against the selected node's Name, Text and Tag. Most commands change the product in
 * _mainWin._productItem and then rebuild the tree, which finds the affected node again by its ID
 * key. Most methods catch exceptions and report them through the debug log rather than letting
 * them reach the UI loop.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using galrarix.Library;

namespace galrarix.Windows.Studio.MainTree
{
    public partial class Process
    {

        /// <summary>
        /// Deletes a folder node and everything under it, looked up by its hierarchy ID string in
        /// whichever hierarchy _category selects. For include files, each collected file's internal
        /// folder on disk is removed before the hierarchy is touched. Categories other than Table
        /// and IncludeFiles reach the default branch and change nothing.
        /// </summary>
        private void FolderDelete(string hID)
        {

            try
            {

                // Lets pending window messages be processed before the lookup and the confirmation
                // dialog run.
                Application.DoEvents();

                Schema.Hierarchy.Node selectedNode;
                Schema.Hierarchy.Node parentNode;

                switch (_category)
                {

                    #region Table

                    case Category.Table:

                        // FindID fills both the folder node and its parent, and a null parent
                        // marks a top-level folder. An ID that is not in the hierarchy ends the
                        // command without a message.
                        if (!_mainWin._productItem.table.hierarchy.FindID(hID, out selectedNode, out parentNode))
                        {
                            return;
                        }

                        // When this check returns true, the command stops before anything is asked
                        // or removed.
                        if (this.ExtensionSoFunctionIsNotAllowed(selectedNode.isExtension))
                        {
                            return;
                        }

                        // Only Yes goes ahead. No, Cancel and closing the box all leave the folder
                        // in place.
                        if (MessageBox.Show("Delete folder and all it's children?", selectedNode.folder.description.getText(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            return;
                        }

                        _mainWin._productItem.table.hierarchy.RemoveAllObjectsWith(selectedNode.ID);

                        // The rebuilt tree is anchored on the parent of the removed folder. When
                        // the removed folder was at the top level, the rebuild uses the
                        // parameterless overload instead.
                        if (parentNode == null)
                        {
                            TableDisplayNodes();
                        }
                        else
                        {
                            TableDisplayNodes(parentNode.ID);
                        }

                        break;

                    #endregion

                    #region Include Files

                    case Category.IncludeFiles:

                        if (!_mainWin._productItem.includeFiles.hierarchy.FindID(hID, out selectedNode, out parentNode))
                        {
                            return;
                        }

                        // Folders whose code is a system category cannot be deleted as a whole.
                        // The user is told this and nothing changes, though their children can
                        // still be deleted one by one.
                        if (galrarix.Schema.IncludeFile.Item.IsSystemCategory(selectedNode.folder.code))
                        {
                            MessageBox.Show("This system folder can not be deleted, but you can delete it's children.", selectedNode.folder.description.getText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }

                        if (this.ExtensionSoFunctionIsNotAllowed(selectedNode.isExtension))
                        {
                            return;
                        }

                        if (MessageBox.Show("Delete Folder and all it's children?", selectedNode.folder.description.getText(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            return;
                        }

                        // The list is filled through the ref parameter by a recursive walk that
                        // starts at the selected folder. It collects the include file items whose
                        // storage must be cleaned up.
                        List<Schema.IncludeFile.Item> fileCollection = new List<Schema.IncludeFile.Item>();
                        _mainWin._productItem.includeFiles.GetFileByCategoryRecursive(ref fileCollection, selectedNode, Schema.IncludeFile.FolderCategory.None, false, false, Schema.IncludeFile.TierLocation.ServerSide);

                        if (fileCollection != null)
                        {

                            foreach (Schema.IncludeFile.Item item in fileCollection)
                            {


                                // Each item maps to its own internal folder, which is then deleted
                                // together with all of its contents.
                                string fileFolder = _mainWin._productItem.includeFiles.GetInternalFileFolder(item);

                                // A failed delete logs the folder path and ends the whole command.
                                // Folders deleted before the failure stay deleted, while the
                                // hierarchy still holds the folder node and its children.
                                try
                                {
                                    Directory.Delete(fileFolder, true);
                                }
                                catch (Exception ex)
                                {
                                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n\r\n" + fileFolder);
                                    return;
                                }

                            }

                        }

                        // This point is reached only after every collected file folder was deleted
                        // without an exception.
                        _mainWin._productItem.includeFiles.hierarchy.RemoveAllObjectsWith(selectedNode.ID);

                        if (parentNode == null)
                        {
                            IncludeFilesDisplayNodes();
                        }
                        else
                        {
                            IncludeFilesDisplayNodes(parentNode.ID);
                        }

                        break;

                    #endregion

                    #region Others

                    // Folder deletion is only defined for the table and include file hierarchies.
                    default:
                        break;

                    #endregion

                }//End Switch

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }



        /// <summary>
        /// Each menu item's Name is its command code. Passing a null tag makes the dispatcher fall
        /// back to the Tag of the tree's selected node.
        /// </summary>
        private void ContextMenuMainTree_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

            try
            {

                string key = e.ClickedItem.Name;
                this.ContextMenuMainTreeExecute(key, null);

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }



        /// <summary>
        /// Runs the command named by menuCode against the tree's current selection. Node keys, node
        /// text and the tag object are taken from the selected node unless the caller supplies a
        /// tag. Exceptions raised by any command, including failed casts of tag, are reported by
        /// the catch at the end.
        /// </summary>
        public void ContextMenuMainTreeExecute(string menuCode, object tag)
        {

            try
            {

                string key = "";
                string text = "";

                // With no selection, key and text stay empty strings and tag stays whatever the
                // caller passed. Commands that need a node then receive these empty values.
                if (_mainWin.tvMainTree.SelectedNode != null)
                {
                    key = _mainWin.tvMainTree.SelectedNode.Name;
                    text = _mainWin.tvMainTree.SelectedNode.Text;
                    if (tag == null) { tag = _mainWin.tvMainTree.SelectedNode.Tag; }
                }

                // The menu is closed before any command runs, because many commands go on to open
                // message boxes or dialogs.
                _mainWin.tvMainTree.ContextMenuStrip.Close();

                switch (menuCode)
                {

                    // Refresh rebuilds the current category's tree with no key to reselect.
                    case "Refresh": { this.DisplayGeneric(); break; }

                    #region Table

                    case "TableEdit": { _mainWin._studioLibrary.ContentTabCreate(tag); break; }
                    case "TableAdd": { this.TableAdd(); break; }
                    case "TableExport": { this.TableExport(_mainWin.tvMainTree.SelectedNode); break; }
                    case "TableImport": { this.TableImport(); break; }
                    case "TableCopy": { this.TableCopy(_mainWin.tvMainTree.SelectedNode); break; }
                    case "TablePaste": { this.TablePaste(_mainWin.tvMainTree.SelectedNode); break; }
                    case "TableShowRelated": { this.TableRelatedShow(key); break; }
                    case "TableAddDisplay": { this.TableAddDisplay(key); break; }

                    case "TableRemoveDuplicateFromFolder": { this.TableRemoveDuplicateFromFolder(_mainWin.tvMainTree.SelectedNode); break; }
                    case "TableDeleteFromFolder": { this.TableDeleteFromFolder(_mainWin.tvMainTree.SelectedNode); break; }
                    case "TableDeleteSelectedFromFolder": { this.TableDeleteFromFolderSelected(_mainWin.tvMainTree.SelectedNode); break; }
                    case "TableAndFolderSort": { this.TableAddFolderSort(_mainWin.tvMainTree.SelectedNode); break; }

                    case "TableMoveExistingToDisplay": { this.TableAddExistingToDisplay(key, true); break; }
                    case "TableAddExistingToDisplay": { this.TableAddExistingToDisplay(key, false); break; }

                    case "TableDeleteDisplay": { this.TableDeleteDisplay(key); break; }
                    // The type check guards the cast. A tag of any other type makes the command do
                    // nothing.
                    case "TableDelete": { if (tag is galrarix.Schema.Table.Item) { this.TableDelete((galrarix.Schema.Table.Item)tag, key); } break; }
                    case "TableDeleteSelected": { this.TableDeleteSelected(); break; }
                    case "TableDeleteFindSelected": { this.TableDeleteFindSelected(); break; }

                    #endregion

                    #region Category Generic

                    case "FolderAdd": { this.FolderAdd(key); break; }
                    case "FolderDelete": { this.FolderDelete(key); break; }
                    case "FolderDeleteAll": { this.FolderDeleteAll(); break; }

                    // This command always works on the table hierarchy, whatever _category holds.
                    // It casts tag without a check, so a tag that is not a hierarchy node raises
                    // an exception that the outer catch reports.
                    case "NodeDelete": { _mainWin._productItem.table.hierarchy.RemoveAllObjectsWith(((galrarix.Schema.Hierarchy.Node)tag).ID); this.TableDisplayNodes(key); break; }
                    // Each of the four move commands picks a hierarchy from _category, moves the
                    // node whose Name is key, and redisplays with that key. In categories other
                    // than Table and IncludeFiles they do nothing. Their codes match the items
                    // that ContextMenuTreeAddMoveUpDown adds.
                    case "NodeMoveUp": { switch (_category) { default: break; case Category.Table: _mainWin._productItem.table.hierarchy.MoveUp(key); this.DisplayGeneric(key); break; case Category.IncludeFiles: _mainWin._productItem.includeFiles.hierarchy.MoveUp(key); this.DisplayGeneric(key); break; } break; }
                    case "NodeMoveTop": { switch (_category) { default: break; case Category.Table: _mainWin._productItem.table.hierarchy.MoveTop(key); this.DisplayGeneric(key); break; case Category.IncludeFiles: _mainWin._productItem.includeFiles.hierarchy.MoveTop(key); this.DisplayGeneric(key); break; } break; }
                    case "NodeMoveDown": { switch (_category) { default: break; case Category.Table: _mainWin._productItem.table.hierarchy.MoveDown(key); this.DisplayGeneric(key); break; case Category.IncludeFiles: _mainWin._productItem.includeFiles.hierarchy.MoveDown(key); this.DisplayGeneric(key); break; } break; }
                    case "NodeMoveBottom": { switch (_category) { default: break; case Category.Table: _mainWin._productItem.table.hierarchy.MoveBottom(key); this.DisplayGeneric(key); break; case Category.IncludeFiles: _mainWin._productItem.includeFiles.hierarchy.MoveBottom(key); this.DisplayGeneric(key); break; } break; }

                    #endregion

                    #region Process

                    case "ProcessModuleEdit": { _mainWin._studioLibrary.ContentTabCreate(tag); break; }
                    case "ProcessModuleAdd": { this.ProcessModuleAdd(false); break; }
                    case "ProcessModuleClientSideAdd": { this.ProcessModuleAdd(true); break; }
                    case "ProcessModuleDelete": { if (tag is galrarix.Schema.Process.Module) { this.ProcessModuleDelete((galrarix.Schema.Process.Module)tag); } break; }

                    #endregion

                    #region Solution

                    case "SolutionModuleEdit": { _mainWin._studioLibrary.ContentTabCreate(tag); break; }
                    case "SolutionModuleAdd": { this.SolutionModuleAdd(); break; }
                    case "SolutionModuleClientSideAdd": { this.SolutionModuleAdd(); break; }
                    case "SolutionModuleDelete": { if (tag is galrarix.Schema.Solution.Module) { this.SolutionModuleDelete((galrarix.Schema.Solution.Module)tag); } break; }

                    #endregion

                    #region Include Files

                    case "IncludeFilesAdd": { this.IncludeFilesAdd(key); break; }

                    // Each pair passes IncludeFilesAdd a file extension and a display label. The
                    // List variants pass the export-file extension of the same kind of content.
                    case "PublisherAdd": { IncludeFilesAdd(key, "pbq", "Publisher"); break; }
                    case "PublisherListAdd": { IncludeFilesAdd(key, "pbqlist", "Publisher Export File"); break; }

                    case "PublisherDashPageAdd": { IncludeFilesAdd(key, "xml", "Dashboard Page"); break; }
                    case "PublisherDashPageListAdd": { IncludeFilesAdd(key, "dbplist", "Dashboard Page Export File"); break; }

                    case "SchedulerAdd": { IncludeFilesAdd(key, "task", "Scheduler"); break; }
                    case "SchedulerListAdd": { IncludeFilesAdd(key, "tasklist", "Scheduler Task Export File"); break; }

                    case "ReportingRowsAdd": { IncludeFilesAdd(key, "rpr", "Reporting Rows"); break; }
                    case "ReportingRowsListAdd": { IncludeFilesAdd(key, "rprlist", "Reporting Rows Export File"); break; }

                    case "FormDesignerAdd": { IncludeFilesAdd(key, "fds", "Form Designer"); break; }
                    case "FormDesignerListAdd": { IncludeFilesAdd(key, "fdslist", "Form Designer Export File"); break; }

                    // The update commands cast tag straight to an include file item. Any other tag
                    // type throws an InvalidCastException, which the catch below shows as an
                    // error.
                    case "PublisherUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "pbq", "Publisher"); break; }
                    case "PublisherDashPageUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "xml", "Dashboard Page"); break; }
                    case "ReportingRowsUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "rpr", "Reporting rows"); break; }
                    case "FormDesignerUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "fds", "Form Designer"); break; }
                    case "SchedulerUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "task", "Scheduler Task"); break; }


                    case "PublisherListUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "pbqlist", "Publisher List"); break; }
                    case "PublisherDashPageListUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "dbplist", "Dashboard Page"); break; }
                    case "SchedulerListUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "tasklist", "Scheduler Task List"); break; }
                    case "ReportingRowsListUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "rprlist", "Reporting Rows List"); break; }
                    case "FormDesignerListUpdate": { JalranexExportFileContentUpdate(key, _mainWin.tvMainTree.SelectedNode, (galrarix.Schema.IncludeFile.Item)tag, "fdslist", "Form Designer List"); break; }


                    case "IncludeBrowserContentFolderAdd": { this.IncludeBrowserContentFolderAdd(key); break; }
                    // Shows an example REST address built from the product code and the include
                    // item's code. When the tag is not an include item, nothing is shown.
                    case "IncludeBrowserGetLink":
                        {
                            galrarix.Schema.IncludeFile.Item includeItem = tag as galrarix.Schema.IncludeFile.Item;
                            if (includeItem == null) { break; }
                            MessageBox.Show("REST Service URL example:\r\n\r\nhttp://localhost/mdService1Rest/Content/?product=" + _mainWin._productItem.code + "&file=" + includeItem.code + "/yourfile.html", "Link", MessageBoxButtons.OK);
                            break;
                        }

                    case "IncludeBrowserContentFolderOpen": { this.IncludeFilesEdit(key); break; }
                    case "IncludeBrowserContentFolderExport": { this.IncludeBrowserContentFolderAddExport(key); break; }
                    case "IncludeVisualStudioProjectAdd": { this.IncludeVisualStudioProjectAdd(key); break; }
                    case "IncludeVisualStudioProjectExport": { this.IncludeVisualStudioProjectExport(key); break; }

                    case "IncludeFilesEdit": { this.IncludeFilesEdit(key); break; }
                    // A sub-file node sits under its folder node. The folder key is therefore the
                    // parent's Name, and the selected node's own Text is passed as the second
                    // argument.
                    case "IncludeFilesEditSubFile":
                        {
                            string folderKey = _mainWin.tvMainTree.SelectedNode.Parent.Name;
                            this.IncludeFilesEdit(folderKey, text);
                            break;
                        }

                    case "IncludeFilesImport": { this.IncludeFilesImport(key); break; }
                    case "IncludeFilesExport": { this.IncludeFilesExport(key); break; }
                    case "IncludeComponentLibraryAdd": { this.IncludeComponentLibraryAdd(key); break; }
                    case "IncludeDatabaseAdd": { this.IncludeDatabaseAdd(key); break; }
                    case "IncludeFilesDelete": { this.IncludeFilesDelete(key); break; }

                    #endregion

                    #region Product Connection Template


                    // Works on a template node and also on a child of one. When the tag is not a
                    // template, the parent node's Tag is tried instead, and a node with no parent
                    // ends the command.
                    case "ProductConnectionTemplatePropertyAdd":
                        {

                            if (tag is galrarix.Connection.Template.Item) { ProductConnectionTemplatePropertyAdd((galrarix.Connection.Template.Item)tag); break; }

                            if (_mainWin.tvMainTree.SelectedNode.Parent == null) { break; }

                            tag = _mainWin.tvMainTree.SelectedNode.Parent.Tag;

                            if (tag is galrarix.Connection.Template.Item) { ProductConnectionTemplatePropertyAdd((galrarix.Connection.Template.Item)tag); }
                            break;
                        }
                    case "ProductConnectionTemplatePropertyDelete": { if (tag is galrarix.Schema.Property.Item) { ProductConnectionTemplatePropertyDelete((galrarix.Schema.Property.Item)tag); } break; }
                    // Moves the item one place up within its parent's items list, for either a
                    // property or a connection template. For example, in [A,B,C] with B at index
                    // 1, RemoveAt(1) gives [A,C] and Insert(0) gives [B,A,C].
                    case "ProductConnectionTemplatePropertyMoveUp":
                        {

                            if (tag is galrarix.Schema.Property.Item)
                            {

                                Schema.Property.Item item = tag as galrarix.Schema.Property.Item;
                                if (item.parent == null) { break; }

                                int idx = item.parent.items.IndexOf(item);
                                // An index of 0 means the item is already first, and -1 means its
                                // parent's list does not hold it. Both cases leave the list
                                // unchanged.
                                if (idx <= 0) { break; }

                                item.parent.items.RemoveAt(idx);
                                item.parent.items.Insert(idx - 1, item);
                                this.DisplayGeneric();

                            }
                            else if (tag is Connection.Template.Item)
                            {

                                Connection.Template.Item item = tag as galrarix.Connection.Template.Item;
                                if (item.parent == null) { break; }

                                int idx = item.parent.items.IndexOf(item);
                                if (idx <= 0) { break; }

                                item.parent.items.RemoveAt(idx);
                                item.parent.items.Insert(idx - 1, item);
                                this.DisplayGeneric();

                            }

                            break; 
                        }
                    // Moves the item one place down within its parent's items list. For example,
                    // in [A,B,C] with B at index 1 and Count 3, 1 < 2 passes the check.
                    // RemoveAt(1) gives [A,C] and Insert(2) appends, giving [A,C,B].
                    case "ProductConnectionTemplatePropertyMoveDown":
                        {

                            if (tag is galrarix.Schema.Property.Item)
                            {

                                Schema.Property.Item item = tag as galrarix.Schema.Property.Item;
                                if (item.parent == null) { break; }

                                int idx = item.parent.items.IndexOf(item);
                                // Stops for an item not found (-1) or already last (Count - 1).
                                // After the RemoveAt, idx + 1 is at most the new Count, so the
                                // Insert stays in range.
                                if (idx < 0 || idx >= item.parent.items.Count - 1) { break; }

                                item.parent.items.RemoveAt(idx);
                                item.parent.items.Insert(idx + 1, item);
                                this.DisplayGeneric();

                            }
                            else if (tag is Connection.Template.Item)
                            {

                                Connection.Template.Item item = tag as galrarix.Connection.Template.Item;
                                if (item.parent == null) { break; }

                                int idx = item.parent.items.IndexOf(item);
                                if (idx < 0 || idx >= item.parent.items.Count - 1) { break; }

                                item.parent.items.RemoveAt(idx);
                                item.parent.items.Insert(idx + 1, item);
                                this.DisplayGeneric();
                            }

                            break;
                        }

                    case "ProductConnectionTemplateAdd": { this.ProductConnectionTemplateAdd(); break; }
                    case "ProductConnectionTemplateAdd2": { this.ProductConnectionTemplateAdd2(); break; }
                    case "ProductConnectionTemplateDelete": { if (tag is galrarix.Connection.Template.Item) { this.ProductConnectionTemplateDelete((galrarix.Connection.Template.Item)tag); } break; }

                    #endregion

                    #region Product Settings Property

                    case "ProductPropertySettingsGlobalAdd": { ProductPropertySettingsAdd(_mainWin._productItem.properties.global, "G"); break; }

                    // The global and user codes share one body because it works on
                    // item.parent.items, which is whichever list holds the clicked property.
                    case "ProductPropertySettingsGlobalMoveUp":
                    case "ProductPropertySettingsUserMoveUp":
                        {

                            if (!(tag is galrarix.Schema.Property.Item)) { break; }
                            Schema.Property.Item item = tag as galrarix.Schema.Property.Item;

                            if (item.parent == null) { break; }

                            int idx = item.parent.items.IndexOf(item);
                            // Index 0 (already first) and -1 (not in its parent's list) both leave
                            // the order unchanged.
                            if (idx <= 0) { break; }

                            item.parent.items.RemoveAt(idx);
                            item.parent.items.Insert(idx - 1, item);
                            this.DisplayGeneric();

                            break;
                        }

                    case "ProductPropertySettingsGlobalMoveDown":
                    case "ProductPropertySettingsUserMoveDown":
                        {

                            if (!(tag is galrarix.Schema.Property.Item)) { break; }
                            Schema.Property.Item item = tag as galrarix.Schema.Property.Item;

                            if (item.parent == null) { break; }

                            int idx = item.parent.items.IndexOf(item);
                            // Stops when the item is missing or already at the last index, Count -
                            // 1.
                            if (idx < 0 || idx >= item.parent.items.Count - 1) { break; }

                            item.parent.items.RemoveAt(idx);
                            item.parent.items.Insert(idx + 1, item);
                            this.DisplayGeneric();

                            break;
                        }

                    // Mirrors the global add but passes the user property list with its own code
                    // letter.
                    case "ProductPropertySettingsUserAdd": { ProductPropertySettingsAdd(_mainWin._productItem.properties.user, "U"); break; }
                    // Each delete is given the list to remove from explicitly, global or user,
                    // alongside the property taken from the tag.
                    case "ProductPropertySettingsGlobalDelete": { if (tag is Schema.Property.Item) { ProductPropertySettingsDelete(_mainWin._productItem.properties.global, (Schema.Property.Item)tag); } break; }
                    case "ProductPropertySettingsUserDelete": { if (tag is Schema.Property.Item) { ProductPropertySettingsDelete(_mainWin._productItem.properties.user, (Schema.Property.Item)tag); } break; }


                    #endregion

                    default: { break; }

                }//End Switch

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }



        /// <summary>
        /// Convenience overload that adds only the up and down entries, without top and bottom.
        /// </summary>
        private void ContextMenuTreeAddMoveUpDown(ref System.Windows.Forms.ContextMenuStrip mn, TreeNode currentNode)
        {
            this.ContextMenuTreeAddMoveUpDown(ref mn, currentNode, false);
        }

        /// <summary>
        /// Appends the node move entries to a menu that the category builders are filling. The
        /// names given here are the command codes that ContextMenuMainTreeExecute switches on
        /// through the ItemClicked handler.
        /// </summary>
        private void ContextMenuTreeAddMoveUpDown(ref System.Windows.Forms.ContextMenuStrip mn, TreeNode currentNode, bool showTopBotton)
        {

            // Display group root nodes get no move entries at all.
            if (!this.NodeIsDisplayGroupRoot(currentNode))
            {

                galrarix.Windows.Library.Menu.ItemAdd(mn, "", "--");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "NodeMoveUp", "Move &up", "Navigate_Up");
                galrarix.Windows.Library.Menu.ItemAdd(mn, "NodeMoveDown", "Move &down", "Navigate_Down");

                // Top and bottom entries appear only when the caller asks for them with
                // showTopBotton.
                if (showTopBotton) { galrarix.Windows.Library.Menu.ItemAdd(mn, "NodeMoveTop", "Move to top", "Navigate_Top"); }
                if (showTopBotton) { galrarix.Windows.Library.Menu.ItemAdd(mn, "NodeMoveBottom", "Move to bottom", "Navigate_Bottom"); }

            }

        }


        /// <summary>
        /// Prepares the context menu for currentNode and returns the category builder's result. The
        /// same ContextMenuStrip instance is reused across openings, and only its items are rebuilt
        /// each time.
        /// </summary>
        public bool ContextMenuTreeNodeOpen(TreeView treeView, TreeNode currentNode)
        {

            try
            {

                ContextMenuStrip mn = treeView.ContextMenuStrip;

                // The strip is created only once per tree view. Because of this, the ItemClicked
                // handler is attached exactly once and clicks are not dispatched twice.
                if (mn == null)
                {
                    mn = new ContextMenuStrip();
                    mn.ItemClicked += this.ContextMenuMainTree_ItemClicked;
                    treeView.ContextMenuStrip = mn;
                    mn.ImageList = _mainWin.imageListMain;
                }

                // Items from the previous opening are cleared, so an empty menu is left when no
                // builder runs.
                mn.Items.Clear();

                // Scaling is applied before the null check, so the strip is resized even when no
                // node is under the cursor.
                DpiScaling.ResizeMenu(_mainWin, mn);

                // Returns false when there is no node, and again below when _category has no menu
                // builder.
                if (currentNode == null) { return false; }

                switch (_category)
                {

                    case Category.Product: { return this.ProductContextMenu(treeView, currentNode, ref mn); }
                    case Category.Table: { return this.TableContextMenu(treeView, currentNode, ref mn); }
                    case Category.Process: { return this.ProcessContextMenu(treeView, currentNode, ref mn); }
                    case Category.Solution: { return this.SolutionContextMenu(treeView, currentNode, ref mn); }
                    case Category.IncludeFiles: { return this.IncludeFilesContextMenu(treeView, currentNode, ref mn); }
                    default: { break; }

                }

                return false;

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }

        }



        /// <summary>
        /// Guid.Empty asks for a rebuild with no node to select.
        /// </summary>
        public void ProcessDisplayNodes()
        {
            this.ProcessDisplayNodes(Guid.Empty);
        }

        /// <summary>
        /// Rebuilds the tree as two roots, server side and client side, each holding its process
        /// modules as nodes keyed by module ID. When hID matches a module, that node is expanded,
        /// scrolled into view and selected.
        /// </summary>
        public void ProcessDisplayNodes(Guid hID)
        {

            try
            {

                // The tree is emptied first, so a missing product leaves an empty tree rather than
                // stale nodes.
                _mainWin.tvMainTree.Nodes.Clear();
                _mainWin.tvMainTree.ImageList = _mainWin.imageListMain;

                if (_mainWin._productItem == null) { return; }

                #region Server Side

                // Each root's Tag holds its process collection, so commands on a root node can
                // reach the whole collection.
                TreeNode nodeRoot = _mainWin.tvMainTree.Nodes.Add("Server Side");
                nodeRoot.Name = "_serverSide";
                nodeRoot.Tag = _mainWin._productItem.processServerSide;

                galrarix.Windows.Library.TreeView.NodeIconSet(nodeRoot, "FolderOpen");

                TreeNode nodeSystem = nodeRoot.Nodes.Add("System Events");
                nodeSystem.Name = "_system";
                galrarix.Windows.Library.TreeView.NodeIconSet(nodeSystem, "FolderOpen");

                TreeNode nodeCustom = nodeRoot.Nodes.Add("Custom Events");
                nodeCustom.Name = "_custom";
                galrarix.Windows.Library.TreeView.NodeIconSet(nodeCustom, "FolderOpen");

                TreeNode node = null;

                // Only the server side modules are sorted before display. Client side modules keep
                // their stored order.
                _mainWin._productItem.processServerSide.modules.Sort();


                for (int i = 0; i < _mainWin._productItem.processServerSide.modules.Count; i++)
                {

                    galrarix.Schema.Process.Module item = _mainWin._productItem.processServerSide.modules[i];

                    // Server modules are split by IsSystem into the System Events and Custom
                    // Events groups.
                    if (item.IsSystem())
                    {
                        node = nodeSystem.Nodes.Add("");
                    }
                    else
                    {
                        node = nodeCustom.Nodes.Add("");
                    }

                    // The node Name is the module ID as a string. That is the key compared with
                    // hID here and passed as key to the menu commands.
                    node.Name = item.ID.ToString();
                    item.TreeNodeSet(node);

                    if (hID != Guid.Empty && node.Name.Equals(hID.ToString()))
                    {
                        node.EnsureVisible();
                        node.Expand();
                        _mainWin.tvMainTree.SelectedNode = node;
                    }

                }

                // With no saved expand state, the whole server side branch is expanded. A saved
                // state is instead applied after both roots are built.
                if (_processExpandState.Length == 0)
                {
                    nodeRoot.ExpandAll();
                    nodeSystem.ExpandAll();
                    nodeCustom.ExpandAll();
                }

                #endregion

                #region Client Side

                nodeRoot = _mainWin.tvMainTree.Nodes.Add("Client Side");
                nodeRoot.Name = "_clientSide";
                nodeRoot.Tag = _mainWin._productItem.processClientSide;

                galrarix.Windows.Library.TreeView.NodeIconSet(nodeRoot, "FolderOpen");

                for (int i = 0; i < _mainWin._productItem.processClientSide.modules.Count; i++)
                {

                    galrarix.Schema.Process.Module item = _mainWin._productItem.processClientSide.modules[i];
                    node = nodeRoot.Nodes.Add("");

                    node.Name = item.ID.ToString();
                    item.TreeNodeSet(node);

                    if (hID != Guid.Empty && node.Name.Equals(hID.ToString()))
                    {
                        node.EnsureVisible();
                        node.Expand();
                        _mainWin.tvMainTree.SelectedNode = node;
                    }

                }
                #endregion

                // Restoring the saved state can collapse branches, so the selection is scrolled
                // into view again afterwards.
                galrarix.Windows.Library.TreeView.ExpandStateRestore(_mainWin.tvMainTree, _processExpandState);

                if (_mainWin.tvMainTree.SelectedNode != null)
                {
                    _mainWin.tvMainTree.SelectedNode.EnsureVisible();
                }

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }


        /// <summary>
        /// Creates a blank module on the client or server side and marks it as an extension when
        /// the product itself is one. It then adds the module and rebuilds the tree with the new
        /// module selected.
        /// </summary>
        private void ProcessModuleAdd(bool clientSide)
        {

            try
            {

                galrarix.Schema.Process.Module item = null;

                if (clientSide)
                {
                    item = _mainWin._productItem.processClientSide.CreateBlankTemplate();
                    item.isExtension = _mainWin._productItem.IsExtension();
                    _mainWin._productItem.processClientSide.Add(item);
                    this.ProcessDisplayNodes(item.ID);
                    _mainWin._studioMainTree.MainTree_MouseDoubleClick(_mainWin.tvMainTree, null);
                }
                else
                {
                    item = _mainWin._productItem.processServerSide.CreateBlankTemplate();
                    item.isExtension = _mainWin._productItem.IsExtension();
                    _mainWin._productItem.processServerSide.Add(item);
                }

                // Rebuilding with the new ID selects the new module's node. The tree's
                // double-click handler is then called directly, with null event args, to act on
                // that selection.
                this.ProcessDisplayNodes(item.ID);
                _mainWin._studioMainTree.MainTree_MouseDoubleClick(_mainWin.tvMainTree, null);

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Removes a process module from the collection that matches its tier, after the extension
        /// check and a Yes confirmation.
        /// </summary>
        private void ProcessModuleDelete(galrarix.Schema.Process.Module processModule)
        {

            try
            {

                if (this.ExtensionSoFunctionIsNotAllowed(processModule.isExtension)) { return; }

                // Only Yes continues. No, Cancel and closing the dialog all keep the module.
                if (MessageBox.Show("Delete process module and all it dependencies?", processModule.code, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                // Closes every content tab whose Tag is any process module, not only the one being
                // deleted. The loop runs backwards because RemoveAt shifts the indexes of later
                // tabs.
                for (int i = _mainWin.tbContentList.TabCount - 1; i >= 0; i--)
                {
                    if (_mainWin.tbContentList.TabPages[i].Tag is galrarix.Schema.Process.Module)
                    {
                        _mainWin.tbContentList.TabPages.RemoveAt(i);
                    }
                }


                // A ClientSide tier removes from the client collection. Every other tier value
                // removes from the server collection.
                if (processModule.tier == galrarix.Schema.Process.Tier.ClientSide)
                {
                    _mainWin._productItem.processClientSide.modules.Remove(processModule);
                }
                else
                {
                    _mainWin._productItem.processServerSide.modules.Remove(processModule);
                }

                // Rebuilds with no selection, since the deleted module's node no longer exists.
                this.ProcessDisplayNodes();

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

    }
}
