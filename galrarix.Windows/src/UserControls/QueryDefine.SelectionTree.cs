/*
 * Builds and drives the selection tree from which the user picks fields for a query.
 * SelectionTreeDisplayTableRootNodes gets the root field hierarchy from the gateway's schema
 * service and fills tvSelection, and SelectionTreeDisplaySubNodes recurses through nested
 * hierarchy nodes. Join fields get a placeholder child named "_dummy", so expanding them runs
 * tvSelection_AfterExpand, which calls SelectionTreeDisplayTableChildNodes to fetch and fill the
 * joined table only on demand. Each node's Tag holds a SelectionItem (field, code path, tree
 * node), which the context menu, double-click, drag and favorites code all read. A Favorites node
 * is rebuilt from a user setting of "<codepath>" entries and inserted at the top of the tree.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Windows.Library;

namespace galrarix.Windows.UserControls
{
    public partial class QueryDefine : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Opens the modal FieldInfo dialog for one field, together with the query item that
        /// QueryItemGet returns. A null field returns before any query item is built or any dialog
        /// is created.
        /// </summary>
        private void DisplayFieldInfo(galrarix.Types.Field.Item fieldTypeItem)
        {
            try
            {
                // Ensure we have a valid fieldType Object
                if (fieldTypeItem is null) { return; }

                galrarix.Query.Command.Item queryItem;

                // The one-argument form of QueryItemGet is used here, unlike the two-flag call the
                // context menu makes.
                QueryItemGet(out queryItem);

                galrarix.Windows.Query.FieldInfo fieldInfoForm = new galrarix.Windows.Query.FieldInfo(_gateway, _userSessionID, queryItem, fieldTypeItem);
                // ShowDialog blocks until the dialog closes, and its result is not read, so
                // nothing in this control changes as a direct result of the dialog.
                fieldInfoForm.ShowDialog();
            }
            catch (Exception ex)
            {
                // The same reporting pattern appears in every handler in this file: the message
                // names the failing method as the type's full name plus the method name found
                // through reflection, and the exception goes no further.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #region        -     SELECTION TREE METHODS
        /// <summary>
        /// Resets a tree view to an empty, droppable state with root lines, and hides the find
        /// button, label and text box.
        /// </summary>
        public void SelectionTreeClear(System.Windows.Forms.TreeView treeView)
        {
            try
            {
                treeView.Nodes.Clear();
                treeView.AllowDrop = true;
                treeView.ShowRootLines = true;
                btSelectionFind.Visible = false;
                lbSelectionFind.Visible = false;
                txSelectionFind.Visible = false;
                // Reuses the find-close click handler with null sender and arguments, so that
                // handler must not read either of them.
                btSelectionFindClose_Click(null, null);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the context menu for a node and, when the node's Tag is a SelectionItem, shows
        /// it either under the toolbar button (isDropDown) or for a right-click. Returns true only
        /// after showing that menu. A null node, a null Tag, no product access, or a Tag of any
        /// other type returns false.
        /// </summary>
        public bool SelectionTreeContextMenu(System.Windows.Forms.TreeView treeView, System.Windows.Forms.TreeNode currentNode, bool isDropDown)
        {
            try
            {
                System.Windows.Forms.ContextMenuStrip contextMenu = null;
                if (isDropDown)
                {
                    // In drop-down mode the menu is taken from tsSelectionMenu. If that is null, a
                    // new menu is created and attached to the tree view, not to tsSelectionMenu.
                    contextMenu = tsSelectionMenu.ContextMenuStrip;
                    if (contextMenu == null)
                    {
                        contextMenu = new System.Windows.Forms.ContextMenuStrip();
                        // The ItemClicked handler is subscribed only when a menu instance is
                        // created, so a reused menu does not get a second subscription.
                        contextMenu.ItemClicked += ContextMenu_ItemClicked;
                        treeView.ContextMenuStrip = contextMenu;
                    }
                }
                else
                {
                    contextMenu = treeView.ContextMenuStrip;
                    if (contextMenu == null)
                    {
                        contextMenu = new System.Windows.Forms.ContextMenuStrip();
                        contextMenu.ItemClicked += ContextMenu_ItemClicked;
                        treeView.ContextMenuStrip = contextMenu;
                    }
                }

                // Make the menu bigger if in high DPI environment
                galrarix.Library.DpiScaling.ResizeMenu(this, contextMenu);

                // Items are cleared before the early returns, so a node without a usable Tag
                // leaves an empty menu rather than entries from the previous node.
                contextMenu.Items.Clear();
                contextMenu.ImageList = this.imageListMain;

                if (currentNode == null) { return false; };
                if (currentNode.Tag == null) { return false; };
                // Without product access the menu stays empty and false is returned, even for a
                // valid field node.
                if (!_queryBuilderToProductAccess) { return false; }

                // GET LANGUAGE ON AND OFF TEXT
                string langOff = LanguageTextGet("StateOff");
                string langOn = LanguageTextGet("StateOn");

                // Any failure while building the query item is swallowed here, so this check can
                // never stop the rest of the menu from being built.
                try
                {
                    // Configure Web page table
                    galrarix.Query.Command.Item queryItem;

                    QueryItemGet(out queryItem, false, false);

                    if (queryItem != null)
                    {
                        if (queryItem.productCode.Equals("System") && queryItem.tableCode.Equals("WebPageTable") && queryItem.filter.items.Count > 0)
                        {
                            // Left out with its command (the snapshot window is not in the repository): galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "QueryWebTableSnapshotConfig", _localization.GetText("ConfigurationSnapshot"), "Window_Preferences");
                        }
                    }
                }
                catch { };

                // Find results clear
                if (this.tvSelectionFindResults.Visible)
                {
                    // Shown only while the find results tree is visible, followed by an entry
                    // named "" with the text "--".
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FindClear", _localization.GetText("FindResultsClear"));
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                }

                // Output all
                if (currentNode.Name.Equals("_favorites"))
                {
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputAddAll", _localization.GetText("OutputAll"), "Navigate_Right2", "_favorites");
                }

                if (currentNode.Tag is SelectionItem)
                {
                    SelectionItem selection = (SelectionItem)currentNode.Tag;
                    // A null field marks a folder node (folders are tagged with
                    // SelectionItem(null, ...)), which goes to the reduced menu in the else
                    // branch.
                    if (!(selection.field is null))
                    {
                        // Only plain fields get filter, output and favorites entries. Joins get
                        // output-all below.
                        if (selection.field.category == galrarix.Schema.Field.Category.Field)
                        {
                            // Suppress in the field's filter behaviour removes the filter entry.
                            // Every other restriction value still offers it.
                            if (selection.field.behaviour.filter.restrict != galrarix.Schema.Field.FilterRestrictions.Suppress)
                            {
                                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FilterAdd", _localization.GetText("Filter"), "Filter", selection);
                            }
                            // Output and output-all depend on the same output restriction, so they
                            // always appear or disappear together.
                            if (selection.field.behaviour.output.restrict != galrarix.Schema.Field.OutputRestrictions.Suppress)
                            {
                                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputAdd", _localization.GetText("Output"), "Navigate_Right", selection);
                            };
                            if (selection.field.behaviour.output.restrict != galrarix.Schema.Field.OutputRestrictions.Suppress)
                            {
                                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputAddAll", _localization.GetText("OutputAll"), "Navigate_Right2", selection);
                            };

                            // Offers FavoritesAdd when the "<path>" form is not yet in the list
                            // and the path has at most two slashes. The slash count is the length
                            // lost by removing "/": "A/B/C" is 5 long and "ABC" is 3, giving 2, so
                            // it is offered. "A/B/C/D" gives 3, so it is not.
                            if (!_favoritesList.Contains("<" + selection.CodePath + ">") && selection.CodePath.Length - selection.CodePath.Replace("/", "").Length <= 2)
                            {
                                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FavoritesAdd", LanguageTextGet("FavoritesAdd"), "FolderOpen", selection);
                            }
                            // _favNode is set to null when the rebuilt Favorites node has no
                            // children, which hides Remove for that state.
                            if (_favNode != null && _favoritesList.Contains("<" + selection.CodePath + ">"))
                            {
                                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FavoritesRemove", LanguageTextGet("FavoritesRemove"), "Delete", selection);
                            }
                        }
                        // A join offers only output-all among the output actions, because it has
                        // no value of its own to output.
                        if (selection.field.category == galrarix.Schema.Field.Category.Join)
                        {
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputAddAll", _localization.GetText("OutputAll"), "Navigate_Right2", selection);
                        };

                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldInfo", _localization.GetText("Information"), "Information", selection);
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "SelectCollapse", _localization.GetText("DisplayTreeCollapse"), "", selection);

                        // The label is visible only while a find is open, so Find is offered only
                        // when no find is in progress.
                        if (!this.lbSelectionFind.Visible)
                        {
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FindStart", _localization.GetText("Find"), "Find");
                        }

                        // The four option toggles show their current state by appending the
                        // localized on or off text, for example "…: " followed by the StateOn text
                        // when _useFullDescriptionAsName is true.
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "NameBasedOnFullDescription", _localization.GetText("NameBasedOnFullDescription") + ": " + (_useFullDescriptionAsName ? langOn : langOff), "Attribute");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "AbbreviatedDesc", _localization.GetText("AbbreviatedDesc") + ": " + (_useAbbreviatedDesc ? langOn : langOff), "Attribute");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "TableCodesHide", _localization.GetText("TableCodesHide") + ": " + (_tableCodesHidden ? langOn : langOff), "Attribute");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldCodesShow", _localization.GetText("FieldCodeShow") + ": " + (_fieldCodesShow ? langOn : langOff), "Attribute");

                        // CUSTOM SUB MENU
                        ToolStripMenuItem menuCustoms = new ToolStripMenuItem(_localization.GetText("Customize"));
                        menuCustoms.ImageKey = "Window_New";
                        contextMenu.Items.Add(menuCustoms);

                        // Edit is offered only for fields marked "[CusF]" in behaviour.other, the
                        // same marker that paints tree nodes dark blue.
                        if (selection.field.behaviour.other.Contains("[CusF]"))
                        {
                            ToolStripItem customFieldEdit = menuCustoms.DropDownItems.Add(_localization.GetText("Edit"), imageListMain.Images["Window_Edit"], new EventHandler(ContextSubMenu_ItemClicked));
                            customFieldEdit.Name = "SelectCustomFieldEdit";
                            customFieldEdit.Tag = selection;
                        }

                        // The field-add and join-add entries carry the selection in their Tag so
                        // the submenu handler knows where to add.
                        ToolStripItem customFieldAdd = menuCustoms.DropDownItems.Add(_localization.GetText("DataModelFieldAdd"), imageListMain.Images["Field"], new EventHandler(ContextSubMenu_ItemClicked));
                        customFieldAdd.Name = "SelectCustomFieldAdd";
                        customFieldAdd.Tag = selection;

                        ToolStripItem customJoinAdd = menuCustoms.DropDownItems.Add(_localization.GetText("DataModelJoinAdd"), imageListMain.Images["Join"], new EventHandler(ContextSubMenu_ItemClicked));
                        customJoinAdd.Name = "SelectCustomJoinAdd";
                        customJoinAdd.Tag = selection;

                        // Security role entries are left out in drill-down outputs mode.
                        if (!_drilldownOutputsMode)
                        {
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "SecurityRoles", _localization.GetText("SecurityRoles") + " - " + _localization.GetText("Edit"), "Audit", selection);
                            try
                            {
                                // Create is offered only when the node's image key is not "Audit".
                                // The surrounding try keeps a failure here from stopping the menu
                                // from being shown.
                                if (!currentNode.ImageKey.Equals("Audit"))
                                {
                                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "SecurityRolesCreate", _localization.GetText("SecurityRoles") + " - " + _localization.GetText("ItemCreate"), "Audit", selection);
                                }
                            }
                            catch { };
                        }

                        if (isDropDown)
                        {
                            // The drop-down menu opens at (2, 21) relative to the toolbar control,
                            // converted to screen coordinates, just below the button.
                            contextMenu.Show(tsSelectionMenu.PointToScreen(new Point(2, 21)));
                        }
                        else
                        {
                            contextMenu.Show();
                        }
                    }
                    else
                    {
                        // Folder nodes get only output-all, information and, when no find is open,
                        // Find.
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputAddAll", _localization.GetText("OutputAll"), "Navigate_Right2", selection);

                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldInfo", _localization.GetText("Information"), "Information", selection);

                        if (!this.lbSelectionFind.Visible)
                        {
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FindStart", _localization.GetText("Find"), "Find");
                        }

                        if (isDropDown)
                        {
                            contextMenu.Show(tsSelectionMenu.PointToScreen(new Point(2, 21)));
                        }
                        else
                        {
                            contextMenu.Show();
                        }
                    }
                    // Reached only after one of the two branches has shown the menu.
                    return true;

                }

                // Reached when the Tag is not a SelectionItem, for example the Favorites root with
                // its string Tag.
                return false;

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the whole selection tree for the current query. It refreshes _queryItem,
        /// prepares cascade data from the parent query, gets the root hierarchy, fills the tree and
        /// adds the favorites. The find button is made visible at the end. If the hierarchy call
        /// fails, the method returns before the tree is touched.
        /// </summary>
        public void SelectionTreeDisplayTableRootNodes()
        {
            try
            {
                TreeNode nodeParentNode = null;
                TreeNode nodeField = null;
                SelectionItem itemField;
                string sFilter = "";

                UserOptionsTableCodesHidden(false);

                galrarix.Query.Editor.MainDetails details = (galrarix.Query.Editor.MainDetails)_queryItem.details;

                galrarix.Types.Field.Hierarchy fieldHierarchy;
                galrarix.Query.Command.Item queryItem;
                
                this.QueryItemGet(out queryItem);
                // _queryItem is replaced here. GetHierarchy, the favorites settings key and the
                // mandatory-filter check below all read this refreshed item.
                _queryItem = queryItem;

                // Cascade query: validate the parent query and hand its outputs on
                if (_modes.isCascadeQuery)
                {
                    // The parent query is cloned because Validate takes it by ref. Validating the
                    // clone leaves _modes.parentQueryItem as it was.
                    galrarix.Query.Command.Item parentQueryItem = _modes.parentQueryItem.Clone();
                    _gateway.query.Validate(_userSessionID, ref parentQueryItem, galrarix.Query.ValidLevel.All);

                    foreach (galrarix.Query.Command.OutputItem outputItem in parentQueryItem.output.items)
                    {
                        // Each parent output gets its data type recomputed, and attributes.caption
                        // is set to an image key rather than a caption text.
                        outputItem.dataType = galrarix.Query.Library.Output.GetDataType(outputItem);
                        outputItem.attributes.caption = galrarix.Query.Library.Output.GetImageKey(outputItem);

                        if (outputItem.function == galrarix.Query.Command.OutputFunction.Expression || outputItem.function == galrarix.Query.Command.OutputFunction.Expression)
                        {
                            // For expression outputs the image key comes from the base data type.
                            // For example, Number with Percentage gives "Field_Percent", Number
                            // with Boolean gives "Field_YesNo", and Date with DateTime gives
                            // "Field_DateTime". A base type that is not listed keeps the key from
                            // GetImageKey.
                            switch (galrarix.Library.Types.GetDataTypeBase(outputItem.dataType))
                            {
                                case galrarix.Schema.Field.CalDataTypeBase.String:
                                    if (outputItem.dataType == galrarix.Schema.Field.CalDataType.Period)
                                    {
                                        outputItem.attributes.caption = "Field_Period";
                                    }
                                    else
                                    {
                                        outputItem.attributes.caption = "Field_String";
                                    }
                                    break;
                                case galrarix.Schema.Field.CalDataTypeBase.Number:
                                    if (outputItem.dataType == galrarix.Schema.Field.CalDataType.Percentage)
                                    {
                                        outputItem.attributes.caption = "Field_Percent";
                                    }
                                    else if (outputItem.dataType == galrarix.Schema.Field.CalDataType.Boolean)
                                    {
                                        outputItem.attributes.caption = "Field_YesNo";
                                    }
                                    else
                                    {
                                        outputItem.attributes.caption = "Field_Number";
                                    }
                                    break;
                                case galrarix.Schema.Field.CalDataTypeBase.Date:
                                    if (outputItem.dataType == galrarix.Schema.Field.CalDataType.DateTime || outputItem.dataType == galrarix.Schema.Field.CalDataType.DateTime)
                                    {
                                        outputItem.attributes.caption = "Field_DateTime";
                                    }
                                    else
                                    {
                                        outputItem.attributes.caption = "Field_Date";
                                    }
                                    break;
                                case galrarix.Schema.Field.CalDataTypeBase.Time:
                                    outputItem.attributes.caption = "Field_Time";
                                    break;
                            }
                        }
                    }

                    // The prepared parent query is attached to _queryItem before GetHierarchy
                    // reads _queryItem below.
                    _queryItem.OptionsQueryCascadeSet(parentQueryItem);
                }

                // Get Final Field Types
                if (!_gateway.schema.table.field.GetHierarchy(_userSessionID, _queryItem, out fieldHierarchy, false, true))
                {
                    // Error
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Get field root hierarchy list failed!\r\nPlease check the filter values are valid.");
                    // Returning here, before Nodes.Clear, leaves the previously built tree on
                    // screen.
                    return;
                }

                // Initialize

                tvSelection.Nodes.Clear();
                // BeginUpdate suppresses redraws while nodes are added. Both the normal end and
                // the catch block call EndUpdate.
                tvSelection.BeginUpdate();
                tvSelection.ImageList = imageListMain;
                tvSelection.ShowNodeToolTips = true;
                tvSelection.HideSelection = true;

                // A new Favorites node is created on every rebuild but is added to the tree only
                // if at least one favorite is found. Its Name "_favorites" is what the context
                // menu tests for.
                _favNode = new TreeNode(LanguageTextGet("Favorites"));
                _favNode.Name = "_favorites";
                _favNode.Tag = "_favorites";

                // In drill-down outputs mode, the first filter row of category SuperField becomes
                // a top-level node, and the loop stops after that row.
                if (_drilldownOutputsMode)
                {
                    // Drill down Parent
                    try
                    {
                        for (int i = 0; i < gridFilter.RowCount; i++)
                        {
                            galrarix.Query.Command.FilterItem filterItem;

                            if (FilterTagGet(gridFilter, i, out filterItem) == FilterCategory.SuperField)
                            {
                                itemField = null;

                                // nodeParentNode is still null here, so the SelectionItem built
                                // for the drill-down node gets a null tree node.
                                if (filterItem.details is galrarix.Query.Editor.ItemDetails details2)
                                {
                                    itemField = new SelectionItem(details2.field, filterItem.codePath, nodeParentNode);
                                }
                                else if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails objectDetails)
                                {
                                    galrarix.Types.Field.Item fieldType;
                                    // Object details hold a different field type, which Transfer
                                    // converts to a Types.Field.Item before it is wrapped.
                                    objectDetails.field.Transfer(null, out fieldType, true);
                                    itemField = new SelectionItem(fieldType, filterItem.codePath, nodeParentNode);
                                }

                                nodeParentNode = tvSelection.Nodes.Add(galrarix.Query.Library.Filter.GetDescription(filterItem));
                                // The drill-down node takes its icon from the field, so it needs
                                // itemField to have been set by one of the two branches above.
                                galrarix.Windows.Library.TreeView.NodeIconSet(nodeParentNode, itemField.field.iconKey);

                                nodeParentNode.Tag = itemField;
                                break;
                            }
                        }
                    }
                    catch { }
                }

                // Only the top level of the hierarchy is handled in this loop. Nested nodes are
                // handled by SelectionTreeDisplaySubNodes.
                foreach (galrarix.Types.Field.HierarchyNode fieldHierarchyNode in fieldHierarchy.nodes)
                {
                    nodeField = null;
                    switch (fieldHierarchyNode.category)
                    {
                        case galrarix.Types.Field.HierarchyCategory.Folder:
                            // Hidden folders and folders with no child nodes are skipped. At the
                            // root a folder's SelectionItem has a null field and an empty code
                            // path.
                            if (!fieldHierarchyNode.visible || fieldHierarchyNode.nodes.Count == 0) { continue; }
                            nodeField = tvSelection.Nodes.Add(fieldHierarchyNode.description);
                            galrarix.Windows.Library.TreeView.NodeIconSet(nodeField, fieldHierarchyNode.iconKey);
                            nodeField.Tag = new SelectionItem(null, sFilter, nodeField);
                            break;
                        case galrarix.Types.Field.HierarchyCategory.Field:
                            if (!fieldHierarchyNode.visible) { continue; }

                            try
                            {
                                // Leaves out a plain field whose output is suppressed, whose
                                // filter restriction is None, and whose filter is mandatory for
                                // the query's mode. If the check fails, the try lets the field
                                // through.
                                if (fieldHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Field)
                                {
                                    if (fieldHierarchyNode.fieldItem.behaviour.output.restrict == galrarix.Schema.Field.OutputRestrictions.Suppress)
                                    {
                                        if (fieldHierarchyNode.fieldItem.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None || fieldHierarchyNode.fieldItem.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None)
                                        {
                                            if (fieldHierarchyNode.fieldItem.behaviour.filter.IsMandatory(_queryItem.mode) == true)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                            catch { };

                            nodeField = tvSelection.Nodes.Add(fieldHierarchyNode.description);
                            // With field codes shown, the text becomes code plus description. Code
                            // "CUST" and description "Customer" give "CUST - Customer". Icons
                            // starting with "Folder" or "Join" get no prefix.
                            if (_fieldCodesShow == true && !fieldHierarchyNode.iconKey.StartsWith("Folder") && !fieldHierarchyNode.iconKey.StartsWith("Join"))
                            {
                                nodeField.Text = fieldHierarchyNode.code + " - " + nodeField.Text; ;
                            }
                            galrarix.Windows.Library.TreeView.NodeIconSet(nodeField, fieldHierarchyNode.iconKey);
                            // Joins are always drawn with the closed-folder icon, replacing the
                            // icon set from the hierarchy.
                            if (fieldHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Join)
                            {
                                galrarix.Windows.Library.TreeView.NodeIconSet(nodeField, "FolderClosed");
                            }
                            if (fieldHierarchyNode.fieldItem.descriptionExt.Length > 0)
                            {
                                nodeField.ToolTipText = fieldHierarchyNode.fieldItem.descriptionExt;
                            }
                            itemField = new SelectionItem(fieldHierarchyNode.fieldItem, fieldHierarchyNode.codePath, nodeField);
                            nodeField.Tag = itemField;                            
                            // The "_dummy" placeholder, with text "..", makes a join expandable
                            // before its contents are fetched. tvSelection_AfterExpand looks for
                            // this Name.
                            if (fieldHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Join)
                            {
                                nodeField.Nodes.Add("_dummy", "..");
                            }

                            if (!(fieldHierarchyNode.fieldItem.behaviour is null))
                            {
                                // "[CusF]" in behaviour.other marks the field as custom, shown in
                                // dark blue.
                                if (fieldHierarchyNode.fieldItem.behaviour.other.Length > 0 && fieldHierarchyNode.fieldItem.behaviour.other.Contains("[CusF]"))
                                {
                                    nodeField.ForeColor = System.Drawing.Color.DarkBlue;
                                }
                            }
                            break;
                    }

                    if (nodeField != null)
                    {
                        // Nested nodes already returned in this hierarchy are built at once. Join
                        // contents are built lazily instead.
                        if (fieldHierarchyNode.nodes.Count > 0)
                        {
                            SelectionTreeDisplaySubNodes(nodeField, fieldHierarchyNode);
                        }
                    }
                }

                // Add the favorites
                try
                {
                    // Favorites are stored per product and table under "QueryFavoritesFields" as
                    // one string of "<codepath>" entries.
                    _gateway.client.settings.user.Find("QueryFavoritesFields", _queryItem.productCode + ":" + _queryItem.tableCode, out _favoritesList, "");
                    if (_favoritesList.Length > 0 && _queryItem.tableCode.Length > 0)
                    {
                        // Splitting "<A/B><C>" on '>' gives "<A/B", "<C" and "". Removing '<' then
                        // gives "A/B", "C" and "".
                        string[] codes = _favoritesList.Split('>');

                        foreach (string code1 in codes)
                        {
                            string code = code1.Replace("<", "").Trim();
                            // The test is on the raw piece, so the empty piece after the last '>'
                            // is skipped.
                            if (code1.Length > 0)
                            {
                                bool HasSlash = false;
                                // HasSlash is true only when the last '/' is at index 2 or later.
                                // "AB/C" gives 2, so it is true. "A/B" gives 1, so it is false.
                                if (code.LastIndexOf("/") > 1)
                                {
                                    HasSlash = true;
                                }

                                // Only top-level nodes are scanned. A nested favorite is searched
                                // for one level down, under the top-level node whose path prefixes
                                // it.
                                foreach (TreeNode nodeF in tvSelection.Nodes)
                                {
                                    itemField = nodeF.Tag as SelectionItem;
                                    if (itemField != null)
                                    {
                                        // Try for root level
                                        if (itemField.CodePath.Equals(code))
                                        {
                                            TreeNode nodeF1 = _favNode.Nodes.Add(nodeF.Text);
                                            // The favorite copy shares the same SelectionItem
                                            // object as the original node, so menu actions on
                                            // either node act on the same item.
                                            nodeF1.Tag = nodeF.Tag;
                                            nodeF1.ForeColor = nodeF.ForeColor;
                                            nodeF1.ToolTipText = nodeF.ToolTipText;
                                            nodeF1.ImageKey = nodeF.ImageKey;
                                            nodeF1.StateImageKey = nodeF.StateImageKey;
                                            nodeF1.SelectedImageKey = nodeF.SelectedImageKey;
                                            break;
                                        }
                                        else
                                        {
                                            if (HasSlash)
                                            {
                                                // Move down for underlying field. Note this is only one, two level deep.
                                                bool FoundNode = false;
                                                if (nodeF.Nodes.Count > 0)
                                                {
                                                    // Try to expand node to get objects within it
                                                    if (nodeF.Nodes[0].Name != null)
                                                    {
                                                        // The "_dummy" child shows that the join has not
                                                        // been loaded yet.
                                                        if (nodeF.Nodes[0].Name.Equals("_dummy"))
                                                        {
                                                            if (nodeF.Nodes[0].Parent != null)
                                                            {

                                                                itemField = nodeF.Nodes[0].Parent.Tag as SelectionItem;
                                                                if (itemField == null)
                                                                {
                                                                    // continue moves on to the next top-level node.
                                                                    continue;
                                                                }

                                                                // The join is loaded only when the favorite's path
                                                                // starts with the join's path plus "/".
                                                                if (code.StartsWith(itemField.CodePath + "/"))
                                                                {
                                                                    // Expand node
                                                                    TreeViewEventArgs nodes = new TreeViewEventArgs(nodeF);
                                                                    // The expand handler is called directly with
                                                                    // synthetic arguments. It replaces the placeholder
                                                                    // with the join's real children, and that step also
                                                                    // selects the join node and scrolls it into view.
                                                                    this.tvSelection_AfterExpand(tvSelection, nodes);
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // Look for field within node
                                                    itemField = nodeF.Nodes[0].Parent.Tag as SelectionItem;
                                                    if (itemField != null)
                                                    {
                                                        if (code.StartsWith(itemField.CodePath + "/"))
                                                        {
                                                            // Only direct children are compared, so a favorite
                                                            // can be found at most one level below a top-level
                                                            // node.
                                                            foreach (TreeNode nodeF2 in nodeF.Nodes)
                                                            {
                                                                itemField = nodeF2.Tag as SelectionItem;
                                                                if (itemField != null)
                                                                {
                                                                    if (itemField.CodePath.Equals(code))
                                                                    {
                                                                        string FieldName = nodeF2.Text;
                                                                        if (nodeF2.Parent != null)
                                                                        {
                                                                            if (nodeF2.Parent.Text.Length > 0)
                                                                            {
                                                                                if (nodeF2.Parent.Text.Contains("\\"))
                                                                                {
                                                                                    // When the parent's text contains a backslash, the
                                                                                    // label gets a prefix. The prefix is the parent text
                                                                                    // that MidZ returns from 0 up to the first
                                                                                    // backslash, trimmed and wrapped in backslashes.
                                                                                    FieldName = "\\" + galrarix.Library.Strings.MidZ(nodeF2.Parent.Text, 0, nodeF2.Parent.Text.IndexOf("\\")).Trim() + "\\" + FieldName;
                                                                                }
                                                                            }
                                                                        }

                                                                        TreeNode nodeF3 = _favNode.Nodes.Add(FieldName);
                                                                        nodeF3.Tag = nodeF2.Tag;
                                                                        nodeF3.ForeColor = nodeF2.ForeColor;
                                                                        nodeF3.ToolTipText = nodeF2.ToolTipText;
                                                                        nodeF3.ImageKey = nodeF2.ImageKey;
                                                                        nodeF3.StateImageKey = nodeF2.StateImageKey;
                                                                        nodeF3.SelectedImageKey = nodeF2.SelectedImageKey;
                                                                        FoundNode = true;

                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // Once the favorite is placed, the scan of the
                                                        // remaining top-level nodes stops for this code.
                                                        if (FoundNode)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // If there are not favorites remove it. 
                    if (_favNode != null)
                    {
                        // An empty Favorites node sets _favNode to null, which the context menu
                        // uses to hide FavoritesRemove.
                        if (_favNode.Nodes.Count == 0)
                        {
                            _favNode = null;
                        }
                        else
                        {
                            // A non-empty Favorites node is inserted at index 0 and fully
                            // expanded.
                            tvSelection.Nodes.Insert(0, _favNode);
                            _favNode.ExpandAll();
                        }
                    }
                }
                catch { }

                // The normal path ends the update batch, then shows the find button with the close
                // button, label and text box hidden.
                tvSelection.EndUpdate();

                btSelectionFind.Visible = true;
                btSelectionFindClose.Visible = false;
                lbSelectionFind.Visible = false;
                txSelectionFind.Visible = false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                // EndUpdate here balances the BeginUpdate above if an exception escaped after it.
                tvSelection.EndUpdate();
            }
        }

        /// <summary>
        /// Loads a join node's contents on demand by getting the hierarchy under the join field,
        /// then replaces the node's children with the result.
        /// </summary>
        public void SelectionTreeDisplayTableChildNodes(TreeNode treeParentNode)
        {
            try
            {
                TreeNode node = null;
                SelectionItem itemField;
                string sFilter = "";

                if (treeParentNode.Tag == null) { return; }
                // A Tag that is not a SelectionItem makes this cast throw, which the outer catch
                // reports.
                SelectionItem selection = (SelectionItem)treeParentNode.Tag;
                if (selection.field is null) { return; }
                // Only joins have contents to load. Plain fields and folders return unchanged.
                if (selection.field.category != galrarix.Schema.Field.Category.Join) { return; }

                galrarix.Query.Command.Item queryItem;
                galrarix.Types.Field.Hierarchy fieldHierarchy;
                galrarix.Query.Editor.MainDetails details = (galrarix.Query.Editor.MainDetails)_queryItem.details;
                QueryItemGet(out queryItem);

                // Get Final Field Types
                if (!_gateway.schema.table.field.GetHierarchy(details.userSessionID, queryItem, out fieldHierarchy, false, true, selection.field))
                {
                    // Error
                    treeParentNode.Collapse();
                    // When the hierarchy call fails, the node is collapsed. If the query status is
                    // an error, the user is told to correct the filter values and the method
                    // returns. Otherwise the node is painted red and the failure is logged with
                    // _queryItem's status message.
                    if (queryItem.status.category == galrarix.Query.Status.Category.Error)
                    {
                        System.Windows.Forms.MessageBox.Show("Please correct the filters values before trying open this node.\r\n\r\n" + queryItem.status.message, LanguageTextGet("FilterValueInvalid"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return;
                    }
                    else
                    {
                        treeParentNode.ForeColor = System.Drawing.Color.Red;
                    }
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "The link to the Table is broken so it's details can not be displayed\r\n" + _queryItem.status.message);
                    return;
                }

                // Re-populate the new child node with the field information

                treeParentNode.Nodes.Clear();
                
                // Folders inside the join inherit the join's code path as their SelectionItem
                // path.
                sFilter = selection.CodePath;

                foreach (galrarix.Types.Field.HierarchyNode fieldHierarchyNode in fieldHierarchy.nodes)
                {
                    node = null;
                    switch (fieldHierarchyNode.category)
                    {
                        case galrarix.Types.Field.HierarchyCategory.Folder:
                            if (!fieldHierarchyNode.visible || fieldHierarchyNode.nodes.Count == 0) { continue; }
                            node = treeParentNode.Nodes.Add(fieldHierarchyNode.description);
                            galrarix.Windows.Library.TreeView.NodeIconSet(node, fieldHierarchyNode.iconKey);
                            node.Tag = new SelectionItem(null, sFilter, node);
                            break;
                        case galrarix.Types.Field.HierarchyCategory.Field:
                            if (!fieldHierarchyNode.visible) { continue; }
                            node = treeParentNode.Nodes.Add(fieldHierarchyNode.description);

                            // The code prefix follows the same rule as at the root, for example
                            // "CUST - Customer".
                            if (this._fieldCodesShow == true && !fieldHierarchyNode.iconKey.StartsWith("Folder") && !fieldHierarchyNode.iconKey.StartsWith("Join"))
                            {
                                node.Text = fieldHierarchyNode.code + " - " + node.Text; ;
                            }

                            galrarix.Windows.Library.TreeView.NodeIconSet(node, fieldHierarchyNode.iconKey);
                            if (fieldHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Join)
                            {
                                galrarix.Windows.Library.TreeView.NodeIconSet(node, "FolderClosed");
                            }
                            if (fieldHierarchyNode.fieldItem.descriptionExt.Length > 0)
                            {
                                node.ToolTipText = fieldHierarchyNode.fieldItem.descriptionExt;
                            }
                            itemField = new SelectionItem(fieldHierarchyNode.fieldItem, fieldHierarchyNode.codePath, node);
                            node.Tag = itemField;                            
                            // Nested joins get their own placeholder, so loading continues one
                            // level per expansion.
                            if (fieldHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Join)
                            {
                                node.Nodes.Add("_dummy", "..");
                            }

                            if (!(fieldHierarchyNode.fieldItem.behaviour is null))
                            {
                                if (fieldHierarchyNode.fieldItem.behaviour.other.Length > 0 && fieldHierarchyNode.fieldItem.behaviour.other.Contains("[CusF]"))
                                {
                                    node.ForeColor = System.Drawing.Color.DarkBlue;
                                }
                            }
                            break;

                    }

                    if (node != null)
                    {
                        if (fieldHierarchyNode.nodes.Count > 0)
                        {
                            // Nested hierarchy nodes returned by this call are built at once
                            // through the recursive sub-node builder.
                            SelectionTreeDisplaySubNodes(node, fieldHierarchyNode);
                        }
                    }
                }

                // After filling, the join node is scrolled into view and selected. This also
                // happens when the call comes from the favorites rebuild.
                treeParentNode.EnsureVisible();
                tvSelection.SelectedNode = treeParentNode;

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Adds a hierarchy node's children under a tree node, calling itself for each child that
        /// has children. Recursion depth follows the hierarchy depth.
        /// </summary>
        public void SelectionTreeDisplaySubNodes(TreeNode treeParentNode, galrarix.Types.Field.HierarchyNode parentNode)
        {
            try
            {
                TreeNode node = null;
                SelectionItem itemField;
                string sFilter = "";

                // Folders below take the code path of the parent's SelectionItem. A parent with no
                // SelectionItem gives them "".
                if (treeParentNode.Tag is SelectionItem)
                {
                    itemField = (SelectionItem)treeParentNode.Tag;
                    sFilter = itemField.CodePath;
                }

                foreach (galrarix.Types.Field.HierarchyNode fieldHierarchyNode in parentNode.nodes)
                {
                    node = null;
                    switch (fieldHierarchyNode.category)
                    {
                        case galrarix.Types.Field.HierarchyCategory.Folder:
                            if (!fieldHierarchyNode.visible || fieldHierarchyNode.nodes.Count == 0) { continue; }
                            node = treeParentNode.Nodes.Add(fieldHierarchyNode.description);
                            galrarix.Windows.Library.TreeView.NodeIconSet(node, fieldHierarchyNode.iconKey);
                            node.Tag = new SelectionItem(null, sFilter, node);
                            break;
                        case galrarix.Types.Field.HierarchyCategory.Field:
                            if (!fieldHierarchyNode.visible) { continue; }
                            node = treeParentNode.Nodes.Add(fieldHierarchyNode.description);

                            if (this._fieldCodesShow == true && !fieldHierarchyNode.iconKey.StartsWith("Folder") && !fieldHierarchyNode.iconKey.StartsWith("Join"))
                            {

                                node.Text = fieldHierarchyNode.code + " - " + node.Text;
                            }

                            galrarix.Windows.Library.TreeView.NodeIconSet(node, fieldHierarchyNode.iconKey);
                            if (fieldHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Join)
                            {
                                galrarix.Windows.Library.TreeView.NodeIconSet(node, "FolderClosed");
                            }
                            if (fieldHierarchyNode.fieldItem.descriptionExt.Length > 0)
                            {
                                node.ToolTipText = fieldHierarchyNode.fieldItem.descriptionExt;
                            }
                            itemField = new SelectionItem(fieldHierarchyNode.fieldItem, fieldHierarchyNode.codePath, node);
                            node.Tag = itemField;
                            if (fieldHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Join)
                            {
                                node.Nodes.Add("_dummy", "..");
                            }

                            // Here a failure in the "[CusF]" check is ignored and the node stays
                            // in the default colour. The root and join builders have no such
                            // guard.
                            try
                            {
                                if (!(fieldHierarchyNode.fieldItem.behaviour is null))
                                {
                                    if (fieldHierarchyNode.fieldItem.behaviour.other.Length > 0 && fieldHierarchyNode.fieldItem.behaviour.other.Contains("[CusF]"))
                                    {
                                        node.ForeColor = System.Drawing.Color.DarkBlue;
                                    }
                                }
                            }
                            catch { };

                            break;
                    }

                    if (node != null)
                    {
                        if (fieldHierarchyNode.nodes.Count > 0)
                        {
                            SelectionTreeDisplaySubNodes(node, fieldHierarchyNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        /// <summary>
        /// Loads a join's contents the first time it is expanded, then passes the event to the
        /// shared library handler.
        /// </summary>
        private void tvSelection_AfterExpand(object sender, TreeViewEventArgs e)
        {
            try
            {

                if (e.Node.Nodes.Count > 0)
                {
                    // Only the placeholder triggers a load. A join that is already loaded keeps
                    // its children on later expansions.
                    if (e.Node.Nodes[0].Name.Equals("_dummy"))
                    {
                        this.SelectionTreeDisplayTableChildNodes(e.Node);
                    }

                    galrarix.Windows.Library.TreeView._AfterExpand(sender, e);
                }

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Passes collapse events to the shared library handler.
        /// </summary>
        private void tvSelection_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            try
            {
                galrarix.Windows.Library.TreeView._AfterCollapse(sender, e);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Toolbar button press: clears the button's drop-down, then builds the context menu in
        /// drop-down mode for the selected node.
        /// </summary>
        private void tsSelection_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                tsSelection.DropDownItems.Clear();
                tsSelectionMenu.ImageList = this.imageListMain;
                // DoEvents lets pending window messages run before the menu is built.
                Application.DoEvents();
                tsSelectionMenu.ContextMenu = null;
                tsSelection.HideDropDown();
                // An empty tree gets no menu.
                if (tvSelection.Nodes.Count == 0) { return; }
                TreeNode currentNode = tvSelection.SelectedNode;
                if (currentNode == null)
                {
                    // With no selection, the first root node is selected so the menu always has a
                    // node.
                    tvSelection.SelectedNode = tvSelection.Nodes[0];
                    currentNode = tvSelection.SelectedNode;
                }

                SelectionTreeContextMenu(tvSelection, currentNode, true);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Right-click selects the clicked node before the menu is built, so the menu reflects that
        /// node. Left-click goes through null so AfterSelect is raised again even for a node that
        /// is already selected.
        /// </summary>
        public void tvSelection_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                System.Windows.Forms.TreeView treeView = (System.Windows.Forms.TreeView)sender;
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    TreeNode currentNode = e.Node;
                    treeView.SelectedNode = currentNode;
                    Application.DoEvents();

                    SelectionTreeContextMenu(treeView, currentNode, false);
                }
                else
                {

                    treeView.SelectedNode = null;
                    treeView.SelectedNode = e.Node;
                    
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Double-click adds a plain field to the output grid when OutputAddCheck allows it.
        /// Folders and joins do nothing.
        /// </summary>
        private void tvSelection_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {

                if (this.tvSelection.SelectedNode == null)
                {
                    return;
                }

                // A table of the products tree (builder opened without a query) starts a new query on it.
                if (this.tvSelection.SelectedNode.Tag is galrarix.Query.Command.Item)
                {
                    _DisplayStart(_gateway, _userSessionID, (galrarix.Query.Command.Item)tvSelection.SelectedNode.Tag, _modes, gridFilter, gridOutput);
                    return;
                }

                if (this.tvSelection.SelectedNode.Tag is SelectionItem)
                {
                    SelectionItem selection = (SelectionItem)tvSelection.SelectedNode.Tag;
                    if (selection.field is null)
                    {
                        return;
                    }

                    if (selection.field.category == galrarix.Schema.Field.Category.Join)
                    {
                        return;
                    }

                    if (this.OutputAddCheck(selection))
                    {
                        OutputAddItem(gridOutput, selection);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// While find results are shown, the selected node is moved to the top of the tree's view
        /// and then made visible again once pending messages have run.
        /// </summary>
        private void tvSelection_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (this.tvSelectionFindResults.Visible)
                {
                    tvSelection.SelectedNode = e.Node;
                    tvSelection.SelectedNode.EnsureVisible();
                    try
                    {
                        // The inner try ignores any failure when setting TopNode, so the selection
                        // itself still stands.
                        tvSelection.TopNode = tvSelection.SelectedNode;
                        Application.DoEvents();
                        tvSelection.SelectedNode.EnsureVisible();
                    }
                    catch { };
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Starts dragging a plain field so it can be dropped elsewhere. Folders, joins and nodes
        /// without a SelectionItem cannot be dragged.
        /// </summary>
        private void tvSelection_ItemDrag(object sender, ItemDragEventArgs e)
        {
            try
            {
                System.Windows.Forms.TreeNode selectedNode = (System.Windows.Forms.TreeNode)e.Item;
                if (selectedNode.Tag == null) { return; }

                if (!(selectedNode.Tag is SelectionItem)) { return; }

                SelectionItem selection = (SelectionItem)selectedNode.Tag;
                if (selection.field is null) { return; }
                if (selection.field.category != galrarix.Schema.Field.Category.Field)
                {
                    return;
                }

                // _dropNode keeps the dragged SelectionItem so the drop target can read the field,
                // not only the tree node passed to DoDragDrop.
                _dropNode = selectedNode.Tag;

                tvSelection.SelectedNode = selectedNode;
                // DoDragDrop blocks until the drag ends and offers only the Move effect.
                tvSelection.DoDragDrop(e.Item, System.Windows.Forms.DragDropEffects.Move);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
