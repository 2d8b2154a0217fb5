/*
 * Persists the builder's display options in the user's "QueryBuilder" settings, fills and searches
 * the selection tree, reads and writes queries as text, and carries out the row actions of the
 * filter and output grids. The grid helpers add a row at the end through _FilterRowAdd or
 * _OutputRowAdd and treat the grid's last row as the one just added, moving it to the requested
 * index afterwards. Each row action first fetches the query item kept with the row through
 * FilterTagGet or OutputTagGet and returns quietly when there is none. It then changes that item
 * in place and updates only the displayed cell it affects.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
    public partial class QueryDefine : System.Windows.Forms.UserControl
    {
        #region User options

        /// <summary>
        /// save: stores the description options for the user; otherwise reads them back.
        /// </summary>
        private void UserOptions(bool save)
        {
            // When saving, the current fields are written. When reading, a field is overwritten
            // only when Find reports the setting exists, so an absent setting leaves the field's
            // current value as the default.
            if (save)
            {
                _gateway.client.settings.user.Update("QueryBuilder", "UseFullDescriptionAsName", _useFullDescriptionAsName);
                _gateway.client.settings.user.Update("QueryBuilder", "UseAbbreviatedDesc", _useAbbreviatedDesc);
                return;
            }
            object value;
            if (_gateway.client.settings.user.Find("QueryBuilder", "UseFullDescriptionAsName", out value, false)) _useFullDescriptionAsName = galrarix.Library.Data.ValBool(value);
            if (_gateway.client.settings.user.Find("QueryBuilder", "UseAbbreviatedDesc", out value, false)) _useAbbreviatedDesc = galrarix.Library.Data.ValBool(value);
        }

        /// <summary>
        /// Same save-or-read pattern for one key, so the table-codes option can be saved or loaded
        /// without touching the description options.
        /// </summary>
        private void UserOptionsTableCodesHidden(bool save)
        {
            if (save)
            {
                _gateway.client.settings.user.Update("QueryBuilder", "TableCodesHidden", _tableCodesHidden);
                return;
            }
            object value;
            if (_gateway.client.settings.user.Find("QueryBuilder", "TableCodesHidden", out value, false)) _tableCodesHidden = galrarix.Library.Data.ValBool(value);
        }

        #endregion User options

        #region Selection tree

        /// <summary>
        /// Selects, among the loaded nodes of the selection tree, the field with this code path.
        /// </summary>
        private bool SelectionLocateCodePath(string codePath, bool select, string action)
        {
            // Returns false when no node in the tree carries this code path; nodes not yet added
            // to the tree are never searched.
            TreeNode node = _SelectionFind(tvSelection.Nodes, codePath);
            if (node == null) return false;
            if (select)
            {
                // With select false the call only tests whether the field is present and leaves
                // the selection and focus alone.
                tvSelection.SelectedNode = node;
                node.EnsureVisible();
                tvSelection.Focus();
            }
            return true;
        }

        /// <summary>
        /// Depth-first, pre-order search comparing CodePath case-insensitively. Nodes whose Tag is
        /// not a SelectionItem are searched through but never matched, and with duplicate paths the
        /// first in tree order wins. codePath must not be null, because Equals is called on it.
        /// </summary>
        private TreeNode _SelectionFind(TreeNodeCollection nodes, string codePath)
        {
            foreach (TreeNode node in nodes)
            {
                SelectionItem selection = node.Tag as SelectionItem;
                if (selection != null && codePath.Equals(selection.CodePath, StringComparison.OrdinalIgnoreCase)) return node;
                TreeNode found = _SelectionFind(node.Nodes, codePath);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// The user's products with their tables, for a builder opened without a query: a table picked in the tree
        /// (double-click) starts a new query on it, and the tree then shows that table's fields.
        /// </summary>
        private void SelectionTreeDisplayProducts()
        {
            // The image list must be in place before nodes are added, so the "Product",
            // "FolderClosed" and "Table" keys resolve to icons.
            tvSelection.Nodes.Clear();
            tvSelection.ImageList = imageListMain;
            galrarix.Types.Service.List serviceList;
            // If the product list cannot be fetched, the tree is left empty.
            if (!_gateway.schema.product.GetList(_userSessionID, out serviceList, true)) return;
            foreach (galrarix.Types.Service.Item serviceItem in serviceList.items)
            {
                foreach (galrarix.Types.Product.Item productItem in serviceItem.product.items)
                {
                    galrarix.Types.Table.Hierarchy tableHierarchy;
                    // A product without access, or whose table hierarchy cannot be loaded, gets no
                    // node at all.
                    if (!productItem.accessGranted || !_gateway.schema.table.GetHierarchy(_userSessionID, productItem.serviceCode, productItem.codeUnique, out tableHierarchy)) continue;
                    TreeNode productNode = tvSelection.Nodes.Add(productItem.codeUnique, productItem.description, "Product", "Product");
                    _SelectionTablesAdd(productNode.Nodes, tableHierarchy.nodes, productItem);
                }
            }
        }

        /// <summary>
        /// Recursive. A hidden or access-denied node is skipped together with its whole subtree,
        /// because recursion only continues below nodes that were added.
        /// </summary>
        private void _SelectionTablesAdd(TreeNodeCollection nodes, System.Collections.Generic.List<galrarix.Types.Table.HierarchyNode> hierarchyNodes, galrarix.Types.Product.Item productItem)
        {
            foreach (galrarix.Types.Table.HierarchyNode item in hierarchyNodes)
            {
                if (!item.visible || item.accessDenied) continue;
                // An explicit icon key wins; otherwise folders show "FolderClosed" and everything
                // else shows "Table". iconKey must not be null.
                string iconKey = item.iconKey.Length > 0 ? item.iconKey : (item.category == galrarix.Types.Table.HierarchyCategory.Folder ? "FolderClosed" : "Table");
                TreeNode node = nodes.Add(item.code, item.description, iconKey, iconKey);
                if (item.category == galrarix.Types.Table.HierarchyCategory.Table)
                {
                    // Only table nodes get a Tag: a new query item on that table, whose mode falls
                    // back to Detail when the default mode is None. Folder nodes stay untagged.
                    node.Tag = new galrarix.Query.Command.Item(_modes.defaultQueryMode == galrarix.Query.QueryMode.None ? galrarix.Query.QueryMode.Detail : _modes.defaultQueryMode, productItem.serviceCode, productItem.codeUnique, item.code);
                }
                _SelectionTablesAdd(node.Nodes, item.nodes, productItem);
            }
        }

        #endregion Selection tree

        #region Query file

        /// <summary>
        /// Opens a query saved as text (from a file, or from the clipboard) in the builder.
        /// </summary>
        private void QueryOpenFile(bool fromClipboard)
        {
            string buffer = "";
            if (fromClipboard)
            {
                buffer = Clipboard.GetText();
            }
            else
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = "Query (*.qry;*.xml)|*.qry;*.xml|All (*.*)|*.*";
                    // Cancelling the dialog returns with the builder unchanged.
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    buffer = System.IO.File.ReadAllText(dialog.FileName);
                }
            }
            // Empty or whitespace-only text is ignored instead of being parsed.
            if (buffer.Trim().Length == 0) return;
            galrarix.Query.Command.Item openQueryItem = new galrarix.Query.Command.Item().SerializeStringRead(buffer, false, false);
            // QueryOpenItemCheck takes the item by ref and can set it to null to reject it.
            // Otherwise the display restarts with the opened query, reusing the current gateway,
            // session, modes and grids.
            QueryOpenItemCheck(ref openQueryItem);
            if (openQueryItem == null) return;
            _DisplayStart(_gateway, _userSessionID, openQueryItem, _modes, gridFilter, gridOutput);
        }

        /// <summary>
        /// Saves the query as text, to a file or to the clipboard.
        /// </summary>
        private void QuerySaveFile(bool toClipboard)
        {
            galrarix.Query.Command.Item queryItem;
            // When QueryItemGet fails there is no query to save, and neither the clipboard nor a
            // file is touched.
            if (!QueryItemGet(out queryItem)) return;
            string buffer = queryItem.SerializeStringWrite();
            if (toClipboard)
            {
                // The clipboard path returns here, so no dialog is shown.
                Clipboard.SetText(buffer);
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                // Saving offers only .qry, while opening also accepts .xml.
                dialog.Filter = "Query (*.qry)|*.qry|All (*.*)|*.*";
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // WriteAllText replaces any existing file of that name.
                System.IO.File.WriteAllText(dialog.FileName, buffer);
            }
        }

        #endregion Query file

        #region System filters

        /// <summary>
        /// Puts a system filter (key "__sysTopNo", "__sysFldYear", ...) in the filter grid at the row the menu was
        /// opened on (or at the end): single-value for the switches, with the date part function for the date
        /// part filters, as the web query builder adds them.
        /// </summary>
        private void FilterLookupTableParam(DataGridView filterGrid, DataGridView outputGrid, System.Windows.Forms.TreeView tree, int rowIndex, string key)
        {
            // The code path is "/" followed by the key, e.g. "/__sysTopNo", and the operator is
            // Equal.
            galrarix.Query.Command.FilterItem filterItem = new galrarix.Query.Command.FilterItem("/" + key, galrarix.Query.Command.FilterOperator.Equal);
            switch (key)
            {
                // The switch keys become single-value filters whose name doubles as the language
                // key for their description. The date and time keys get a calc function instead. A
                // key not listed gets neither.
                case "__sysTopNo": filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single; filterItem.name = "Top"; break;
                case "__sysSupZeroRows": filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single; filterItem.name = "SupZeroRows"; break;
                case "__sysSecRolesApply": filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single; filterItem.name = "SecurityRoles"; break;
                case "__sysSupRepCols": filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single; filterItem.name = "SupRepCols"; break;
                case "__sysFldTableRedirect": filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single; filterItem.name = "TableRedirect"; break;
                case "__sysFldPublisherRedirect": filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single; filterItem.name = "PublisherRedirect"; break;
                case "__sysFldService": filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Single; filterItem.name = "ServiceCode"; break;
                case "__sysFldYear": filterItem.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateYear); break;
                case "__sysFldYearMonth": filterItem.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateYearMonth); break;
                case "__sysFldMonth": filterItem.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateMonth); break;
                case "__sysFldDayOfMonth": filterItem.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateDay); break;
                case "__sysFldWeekday": filterItem.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.DateWeekDay); break;
                case "__sysFldTime": filterItem.attributes.SetCalFunction(galrarix.Query.Command.FilterCalcFunc.TimePart); break;
            }
            // A single-value filter gets one empty value; any other gets two, e.g. "__sysTopNo"
            // gets one, and a date-part key gets two unless its behaviour is Single.
            filterItem.items.Add(new galrarix.Query.Command.FilterValue(""));
            if (filterItem.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Single)
            {
                filterItem.items.Add(new galrarix.Query.Command.FilterValue(""));
            }
            // Without a name, the raw key is shown as the description.
            string description = filterItem.name.Length > 0 ? LanguageTextGet(filterItem.name) : key;
            _FilterRowAdd(filterGrid, FilterCategory.CustomCalculation, filterItem, description, "", "");
            // Example: after the add the grid has 6 rows and the new row is at index 5; rowIndex 2
            // moves it to 2, shifting the old rows 2 to 4 down by one. rowIndex -1 or 5 leaves it
            // at the end.
            if (rowIndex >= 0 && rowIndex < filterGrid.RowCount - 1)
            {
                DataGridViewRow row = filterGrid.Rows[filterGrid.RowCount - 1];
                filterGrid.Rows.Remove(row);
                filterGrid.Rows.Insert(rowIndex, row);
            }
        }

        #endregion System filters

        #region Add all and hide

        /// <summary>
        /// Adds every field under the selected folder (its loaded child nodes) that is not an output yet.
        /// </summary>
        private void OutputAddAll(SelectionItem selectionItem)
        {
            // Nothing is added without a selected item that has a tree node.
            if (selectionItem == null || selectionItem.treeNode == null) return;
            // Only the node's direct children are considered, not deeper descendants.
            foreach (TreeNode node in selectionItem.treeNode.Nodes)
            {
                SelectionItem child = node.Tag as SelectionItem;
                // Children that are not SelectionItems, or that OutputAddCheck refuses, are
                // skipped.
                if (child == null || !OutputAddCheck(child, false)) continue;
                bool alreadyHave = false;
                // Linear scan of the output grid comparing code paths with String.Equals, which is
                // ordinal and case-sensitive, so each field is added at most once.
                for (int j = 0; j < gridOutput.RowCount; j++)
                {
                    if (OutputTagGet(gridOutput, j).codePath.Equals(child.CodePath)) { alreadyHave = true; break; }
                }
                if (!alreadyHave) OutputAddItem(gridOutput, child);
            }
        }

        /// <summary>
        /// A hidden filter still applies but is not offered to the report's user.
        /// </summary>
        private void FilterHideShow(DataGridView filterGrid, DataGridView outputGrid, System.Windows.Forms.TreeView tree, int rowIndex, bool hide)
        {
            galrarix.Query.Command.FilterItem filterItem;
            FilterTagGet(filterGrid, rowIndex, out filterItem);
            if (filterItem == null) return;
            // Showing resets the behaviour only when it is currently Hide, so a Single filter that
            // was never hidden keeps Single. Hiding a Single filter replaces it with Hide, and
            // showing it again yields None.
            if (hide) filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Hide;
            else if (filterItem.attributes.behaviour == galrarix.Query.Command.FilterBehaviour.Hide) filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.None;
            // Gray text marks a hidden row. The colour is set from the hide flag even when the
            // behaviour did not change.
            filterGrid.Rows[rowIndex].DefaultCellStyle.ForeColor = hide ? System.Drawing.Color.Gray : System.Drawing.SystemColors.ControlText;
        }

        #endregion Add all and hide

        #region Rename

        /// <summary>
        /// description: the filter's description, otherwise its name.
        /// </summary>
        private void FilterRename(DataGridView filterGrid, DataGridView outputGrid, System.Windows.Forms.TreeView tree, int rowIndex, bool description)
        {
            galrarix.Query.Command.FilterItem filterItem;
            FilterTagGet(filterGrid, rowIndex, out filterItem);
            if (filterItem == null) return;
            // The prompt starts with the current value and shows the row's displayed description
            // as context.
            string value = description ? filterItem.attributes.description : filterItem.name;
            InputPrompt prompt = new InputPrompt(_localization);
            // A cancelled prompt leaves the filter unchanged.
            if (!prompt.Display(LanguageTextGet(description ? "ItemRename2" : "Name"), galrarix.Library.Strings.FormatObject(filterGrid.Rows[rowIndex].Cells[(int)FilterColumn.Description].Value), ref value, false)) return;
            if (description) filterItem.attributes.description = value; else filterItem.name = value;
            // An empty value clears the stored name or description, but the cell keeps its old
            // text.
            if (value.Length > 0) filterGrid.Rows[rowIndex].Cells[(int)FilterColumn.Description].Value = value;
        }

        /// <summary>
        /// name: the output's name, otherwise its caption.
        /// </summary>
        private void OutputRename(DataGridView grid, int rowIndex, bool name)
        {
            galrarix.Query.Command.OutputItem outputItem = OutputTagGet(grid, rowIndex);
            if (outputItem == null) return;
            // The prompt starts with the output's current name or caption.
            string value = name ? outputItem.name : outputItem.attributes.caption;
            InputPrompt prompt = new InputPrompt(_localization);
            // A cancelled prompt leaves the output unchanged.
            if (!prompt.Display(LanguageTextGet(name ? "Name" : "ItemRename2"), galrarix.Library.Strings.FormatObject(grid.Rows[rowIndex].Cells[(int)OutputColumn.Description].Value), ref value, false)) return;
            if (name) outputItem.name = value; else outputItem.attributes.caption = value;
            // Only a non-empty caption changes the displayed description; renaming the name never
            // touches the grid.
            if (!name && value.Length > 0) grid.Rows[rowIndex].Cells[(int)OutputColumn.Description].Value = value;
        }

        #endregion Rename

        #region Output row actions

        /// <summary>
        /// Adds an output row for the item and moves it to rowIndex (or leaves it at the end);
        /// returns the row index it stands at.
        /// </summary>
        private int OutputAddItem(DataGridView grid, galrarix.Query.Command.OutputItem outputItem, int rowIndex)
        {
            // The description is worked out against the current _queryItem.
            _OutputRowAdd(grid, outputItem, galrarix.Query.Library.Output.GetDescription(_queryItem, outputItem));
            int last = grid.RowCount - 1;
            // Example: after the add the grid has 4 rows, so last is 3. rowIndex 1 moves the row
            // to 1 and returns 1, while rowIndex -1, 3 or 7 leaves it at 3 and returns 3.
            if (rowIndex < 0 || rowIndex >= last) return last;
            DataGridViewRow row = grid.Rows[last];
            grid.Rows.Remove(row);
            grid.Rows.Insert(rowIndex, row);
            return rowIndex;
        }

        /// <summary>
        /// Obscures the output's values (the obscured format flag) or shows them again.
        /// </summary>
        private void OutputObscure(DataGridView grid, int rowIndex, bool obscure)
        {
            galrarix.Query.Command.OutputItem outputItem = OutputTagGet(grid, rowIndex);
            if (outputItem == null) return;
            outputItem.IsObscured(obscure);
            // Hidden takes precedence over Obscured in the attributes cell; an output that is
            // neither shows an empty cell.
            grid.Rows[rowIndex].Cells[(int)OutputColumn.Attributes].Value = outputItem.hidden ? LanguageTextGet("Hidden") : obscure ? LanguageTextGet("Obscured") : "";
        }

        /// <summary>
        /// A value-list column shows its code ("Code") or its description ("Desc"); the marker
        /// is the calc value ValueListCode / ValueListDesc that SetCalFunction(None) keeps.
        /// </summary>
        private void OutputValueListSet(DataGridView grid, int rowIndex, string mode)
        {
            galrarix.Query.Command.OutputItem outputItem = OutputTagGet(grid, rowIndex);
            if (outputItem == null) return;
            // For example, mode "Code" stores "ValueListCode". Any other string is appended as it
            // is, and the grid display is not refreshed here.
            outputItem.attributes.calc = "ValueList" + mode;
        }

        #endregion Output row actions
    }
}
