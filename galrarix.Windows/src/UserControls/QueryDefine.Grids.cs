using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
    /// <summary>
    /// Main part of the query builder control: its state, start and the filter and output grids. Each grid row
    /// carries its query item in the row's Tag (a FilterRowTag for filters, the OutputItem for outputs); the
    /// filter grid's Value1/Value2 cells hold the values typed or picked for it.
    /// </summary>
    public partial class QueryDefine : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Tag of a filter grid row: what kind of filter it is and the filter itself.
        /// </summary>
        private class FilterRowTag
        {
            public FilterCategory category;
            public galrarix.Query.Command.FilterItem filterItem;

            public FilterRowTag(FilterCategory category, galrarix.Query.Command.FilterItem filterItem)
            {
                this.category = category;
                this.filterItem = filterItem;
            }
        }

        #region Fields

        public galrarix.Query.Command.Item _queryItem;
        public bool _drilldownOutputsMode;
        public bool _filtersOnlyMode;
        public bool _filtersOnlyModeViewer;
        public bool fixedDescriptionsMode;
        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        private Localization _localization;
        private QueryDefineAdditionalModes _modes = new QueryDefineAdditionalModes();
        private galrarix.Schema.GeneralList.List _resolveList = new galrarix.Schema.GeneralList.List();
        private string _favoritesList = "";
        private TreeNode _favNode;
        private object _dropNode;
        private string _securityRolesCodePath = "";
        private bool _queryBuilderToProductAccess = true;
        private bool _tableCodesHidden;
        private bool _fieldCodesShow;
        private bool _useAbbreviatedDesc;
        private bool _useFullDescriptionAsName;

        #endregion Fields

        #region Constructors

        public QueryDefine()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Start

        public void DisplayStart(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem)
        {
            DisplayStart(gateway, userSessionID, queryItem, _modes, _localization);
        }

        public void DisplayStart(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem, QueryDefineAdditionalModes modes, Localization localization)
        {
            _localization = localization ?? _localization ?? new Localization(gateway.server.languages.LocalizationCreate());
            _DisplayStart(gateway, userSessionID, queryItem, modes ?? new QueryDefineAdditionalModes(), gridFilter, gridOutput);
        }

        /// <summary>
        /// Validates the query for the editor (types and table details), builds the selection tree from its
        /// table and fills the filter and output grids from its items. Without a query (or its product) the tree
        /// offers the user's products and their tables instead.
        /// </summary>
        private void _DisplayStart(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem, QueryDefineAdditionalModes modes, DataGridView filterGrid, DataGridView outputGrid)
        {
            try
            {
                _gateway = gateway;
                _userSessionID = userSessionID;
                _modes = modes;
                if (_localization == null) _localization = new Localization(gateway.server.languages.LocalizationCreate());
                if (queryItem == null || queryItem.productCode.Length == 0)
                {
                    SelectionTreeDisplayProducts();
                    return;
                }

                galrarix.Query.Command.Item item = queryItem.Clone();
                // Validated up to its filters (as the editor: blank values pass), so each filter gets its details too.
                if (!_gateway.query.Validate(_userSessionID, ref item, galrarix.Query.ValidLevel.FiltersAll, galrarix.Query.ValidDetails.SetTypeDetails, true))
                {
                    MessageBox.Show(item.status.message, LanguageTextGet("QueryBuilder"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                // The filters stay as loaded, with those details (the validation adjusts them: a blank Equal becomes All).
                for (int i = 0; i < queryItem.filter.items.Count; i++)
                {
                    object details = item.filter.items[i].details;
                    item.filter.items[i] = queryItem.filter.items[i].Clone(false);
                    item.filter.items[i].details = details;
                }
                _queryItem = item;
                _favoritesList = "";
                _favNode = null;

                filterGrid.Rows.Clear();
                foreach (galrarix.Query.Command.FilterItem filterItem in _queryItem.filter.items)
                {
                    string value1 = filterItem.items.Count > 0 ? filterItem.items[0].value : "";
                    string value2 = filterItem.items.Count > 1 ? filterItem.items[1].value : "";
                    _FilterRowAdd(filterGrid, FilterCategory.CustomField, filterItem, galrarix.Query.Library.Filter.GetDescription(filterItem, false), value1, value2);
                }
                outputGrid.Rows.Clear();
                foreach (galrarix.Query.Command.OutputItem outputItem in _queryItem.output.items)
                {
                    _OutputRowAdd(outputGrid, outputItem, galrarix.Query.Library.Output.GetDescription(_queryItem, outputItem));
                }

                if (_queryItem.details is galrarix.Query.Editor.MainDetails)
                {
                    SelectionTreeDisplayTableRootNodes();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public bool QueryItemGet(out galrarix.Query.Command.Item queryItem)
        {
            return QueryItemGet(out queryItem, false, false, false);
        }

        public bool QueryItemGet(out galrarix.Query.Command.Item queryItem, bool resolvedFilterValues, bool resolveOutputValues)
        {
            return QueryItemGet(out queryItem, resolvedFilterValues, resolveOutputValues, false);
        }

        private void QueryDefine_Load(object sender, EventArgs e)
        {
            try
            {
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                if (_filtersOnlyMode) splitContainerMain.Panel1Collapsed = true;
                splitContainer1.Panel2Collapsed = _filtersOnlyMode;
                gridFilter.ReadOnly = _filtersOnlyModeViewer;
                if (_localization != null) tsSelection.Text = LanguageTextGet("Selection");
                foreach (string command in new[] { "QueryOpenFile", "QueryOpenClipboard", "QueryOpenPublisher", "QuerySaveFile", "QuerySaveClipboard" })
                {
                    tsQuery.DropDownItems.Add(LanguageTextGet(command), null, ContextSubMenu_ItemClicked).Name = command;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The selection side hidden by a host leaves the whole width to the filters and outputs.
        /// </summary>
        private void splitContainer2_VisibleChanged(object sender, EventArgs e)
        {
            // Only a change made while the control is shown counts; hiding the whole window also hides it.
            if (splitContainerMain.Visible && !splitContainerMain.Panel1Collapsed) splitContainerMain.Panel1Collapsed = !splitContainer2.Visible;
        }

        private void QueryDefine_Resize(object sender, EventArgs e)
        {
            gridOutput.Columns[(int)OutputColumn.Attributes].Width = Math.Max(60, gridOutput.ClientSize.Width - gridOutput.Columns[(int)OutputColumn.Image].Width - gridOutput.Columns[(int)OutputColumn.Description].Width - gridOutput.Columns[(int)OutputColumn.Lookup].Width - 4);
        }

        #endregion Start

        #region Text and values

        private string LanguageTextGet(string dictCode)
        {
            if (_localization == null) return dictCode;
            return _localization.GetText(dictCode);
        }

        /// <summary>
        /// Hands a value to the host's resolver delegate (tags such as {%Name}); the value is left as it is
        /// when there is no resolver or it declines.
        /// </summary>
        private void ResolveValue(galrarix.Types.Query.Resolver.Sender sender, ref string value)
        {
            if (!_modes.resolverPresent) return;
            string resolved = value;
            if (_modes.resolverDelegate.valueDelegate(sender, ref resolved))
            {
                value = resolved;
            }
        }

        #endregion Text and values

        #region Filter grid

        private void _FilterRowAdd(DataGridView grid, FilterCategory category, galrarix.Query.Command.FilterItem filterItem, string description, string value1, string value2)
        {
            int index = grid.Rows.Add();
            DataGridViewRow row = grid.Rows[index];
            row.Tag = new FilterRowTag(category, filterItem);
            row.Cells[(int)FilterColumn.Image].Value = imageListMain.Images.ContainsKey("Filter") ? imageListMain.Images["Filter"] : new Bitmap(1, 1);
            row.Cells[(int)FilterColumn.Description].Value = description;
            row.Cells[(int)FilterColumn.Lookup].Value = filterItem.op.ToString();
            row.Cells[(int)FilterColumn.Value1].Value = value1;
            row.Cells[(int)FilterColumn.Value2].Value = value2;
        }

        /// <summary>
        /// The filter of a row and its kind; a row without a filter tag is Others.
        /// </summary>
        private FilterCategory FilterTagGet(DataGridView grid, int rowIndex, out galrarix.Query.Command.FilterItem filterItem)
        {
            filterItem = null;
            FilterRowTag tag = grid.Rows[rowIndex].Tag as FilterRowTag;
            if (tag == null) return FilterCategory.Others;
            filterItem = tag.filterItem;
            return tag.category;
        }

        /// <summary>
        /// The two values shown for a filter row (from and to).
        /// </summary>
        private void FilterDisplayValueGet(DataGridView grid, int rowIndex, out string value1, out string value2)
        {
            value1 = galrarix.Library.Strings.FormatObject(grid.Rows[rowIndex].Cells[(int)FilterColumn.Value1].Value);
            value2 = galrarix.Library.Strings.FormatObject(grid.Rows[rowIndex].Cells[(int)FilterColumn.Value2].Value);
        }

        /// <summary>
        /// A field can be filtered once; folders and joins cannot be filtered.
        /// </summary>
        private bool FilterAddCheck(SelectionItem selectionItem, bool showMessage)
        {
            if (selectionItem == null || selectionItem.field == null || selectionItem.field.category == galrarix.Schema.Field.Category.Join) return false;
            for (int i = 0; i < gridFilter.RowCount; i++)
            {
                galrarix.Query.Command.FilterItem filterItem;
                FilterTagGet(gridFilter, i, out filterItem);
                if (filterItem != null && filterItem.codePath.Equals(selectionItem.CodePath))
                {
                    if (showMessage) MessageBox.Show(LanguageTextGet("FilterExists"), selectionItem.field.description, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a filter on the selected field and returns its row.
        /// </summary>
        private int FilterAddItem(DataGridView grid, FilterCategory category, SelectionItem selectionItem)
        {
            galrarix.Query.Command.FilterItem filterItem = new galrarix.Query.Command.FilterItem(selectionItem.CodePath, galrarix.Query.Command.FilterOperator.Equal, "");
            filterItem._dataType = selectionItem.field.dataType;
            // The engine's validation of a query on a copy of this filter gives it its details, as a loaded filter gets them.
            galrarix.Query.Command.Item item = new galrarix.Query.Command.Item(_queryItem.mode, _queryItem.serviceCode, _queryItem.productCode, _queryItem.tableCode);
            item.filter.Add(filterItem.Clone(false));
            _gateway.query.Validate(_userSessionID, ref item, galrarix.Query.ValidLevel.FiltersAll, galrarix.Query.ValidDetails.SetTypeDetails, true);
            filterItem.details = item.filter.items[0].details;
            string description = selectionItem.treeNode != null ? selectionItem.treeNode.Text : selectionItem.field.description;
            filterItem.name = description;
            if (category == FilterCategory.Normal) category = FilterCategory.CustomField;
            _FilterRowAdd(grid, category, filterItem, description, "", "");
            return grid.RowCount - 1;
        }

        private void FilterDeleteItem(DataGridView grid, int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= grid.RowCount) return;
            grid.Rows.RemoveAt(rowIndex);
        }

        private void gridFilter_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.RowIndex < 0 || _filtersOnlyModeViewer) return;
            ContextMenuStrip contextMenu = _GridContextMenu();
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FilterOptions", LanguageTextGet("Attributes"), "Attribute", e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FilterDelete", LanguageTextGet("Delete"), "Delete", e.RowIndex);
            contextMenu.Show(gridFilter, gridFilter.PointToClient(Cursor.Position));
        }

        private void FilterLookupAttributes(DataGridView filterGrid, DataGridView outputGrid, System.Windows.Forms.TreeView tree, int rowIndex)
        {
            galrarix.Query.Command.FilterItem filterItem;
            FilterTagGet(filterGrid, rowIndex, out filterItem);
            if (filterItem == null) return;
            galrarix.Query.Command.Item queryItem;
            QueryItemGet(out queryItem);
            galrarix.Query.Command.Item queryItemResolved;
            QueryItemGet(out queryItemResolved, true, true);
            galrarix.Windows.Query.FilterAttributes attributes = new galrarix.Windows.Query.FilterAttributes();
            if (attributes.Display(_userSessionID, _gateway, queryItem, queryItemResolved, filterItem, _modes, this, _localization) == DialogResult.OK)
            {
                filterGrid.Rows[rowIndex].Cells[(int)FilterColumn.Lookup].Value = filterItem.op.ToString();
                // The query is built from the row's values, so they show what the window stored.
                filterGrid.Rows[rowIndex].Cells[(int)FilterColumn.Value1].Value = filterItem.items.Count > 0 ? filterItem.items[0].value : "";
                filterGrid.Rows[rowIndex].Cells[(int)FilterColumn.Value2].Value = filterItem.items.Count > 1 ? filterItem.items[1].value : "";
            }
        }

        #endregion Filter grid

        #region Output grid

        private void _OutputRowAdd(DataGridView grid, galrarix.Query.Command.OutputItem outputItem, string description)
        {
            int index = grid.Rows.Add();
            DataGridViewRow row = grid.Rows[index];
            row.Tag = outputItem;
            string imageKey = galrarix.Query.Library.Output.GetImageKey(outputItem);
            row.Cells[(int)OutputColumn.Image].Value = imageListMain.Images.ContainsKey(imageKey) ? imageListMain.Images[imageKey] : new Bitmap(1, 1);
            row.Cells[(int)OutputColumn.Description].Value = outputItem.attributes.caption.Length > 0 ? outputItem.attributes.caption : description;
            row.Cells[(int)OutputColumn.Lookup].Value = outputItem.function == galrarix.Query.Command.OutputFunction.None ? "" : outputItem.function.ToString();
            row.Cells[(int)OutputColumn.Attributes].Value = outputItem.hidden ? LanguageTextGet("Hidden") : "";
        }

        private galrarix.Query.Command.OutputItem OutputTagGet(DataGridView grid, int rowIndex)
        {
            return grid.Rows[rowIndex].Tag as galrarix.Query.Command.OutputItem;
        }

        private bool OutputAddCheck(SelectionItem selectionItem)
        {
            return OutputAddCheck(selectionItem, false);
        }

        /// <summary>
        /// Folders and joins are no outputs; a field may be output more than once (each with its own function).
        /// </summary>
        private bool OutputAddCheck(SelectionItem selectionItem, bool showMessage)
        {
            if (selectionItem == null || selectionItem.field == null) return false;
            if (selectionItem.field.category == galrarix.Schema.Field.Category.Join)
            {
                if (showMessage) MessageBox.Show(LanguageTextGet("DataModelJoin"), selectionItem.field.description, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        private void OutputAddItem(DataGridView grid, SelectionItem selectionItem)
        {
            galrarix.Query.Command.OutputItem outputItem = new galrarix.Query.Command.OutputItem(selectionItem.CodePath);
            outputItem.dataType = selectionItem.field.dataType;
            string description = selectionItem.treeNode != null ? selectionItem.treeNode.Text : selectionItem.field.description;
            _OutputRowAdd(grid, outputItem, description);
        }

        /// <summary>
        /// Adds an expression, sub-query or drill-link output after the row and opens its attributes.
        /// </summary>
        private void OutputAddItem(DataGridView grid, OutputCategory category, int rowIndex)
        {
            galrarix.Query.Command.OutputItem outputItem = new galrarix.Query.Command.OutputItem();
            galrarix.Windows.Query.OutputAttribtes.Category attributesCategory = galrarix.Windows.Query.OutputAttribtes.Category.Query;
            switch (category)
            {
                case OutputCategory.Expression:
                    outputItem.function = galrarix.Query.Command.OutputFunction.Expression;
                    attributesCategory = galrarix.Windows.Query.OutputAttribtes.Category.ExpressionList;
                    break;
                case OutputCategory.SubQuery:
                    outputItem.function = galrarix.Query.Command.OutputFunction.SubQuery;
                    break;
                case OutputCategory.DrillLink:
                    outputItem.function = galrarix.Query.Command.OutputFunction.DrillLink;
                    break;
            }
            _OutputRowAdd(grid, outputItem, LanguageTextGet(category.ToString()));
            if (!OutputLookupAttributes(attributesCategory, grid, grid.RowCount - 1))
            {
                grid.Rows.RemoveAt(grid.RowCount - 1);
            }
        }

        private bool OutputLookupAttributes(galrarix.Windows.Query.OutputAttribtes.Category category, DataGridView grid, int rowIndex)
        {
            galrarix.Query.Command.OutputItem outputItem = OutputTagGet(grid, rowIndex);
            if (outputItem == null) return false;
            galrarix.Query.Command.Item queryItem;
            QueryItemGet(out queryItem);
            galrarix.Windows.Query.OutputAttribtes attributes = new galrarix.Windows.Query.OutputAttribtes();
            if (attributes.Display(_userSessionID, _gateway, _localization, _modes, category, queryItem, outputItem, this) != DialogResult.OK) return false;
            grid.Rows[rowIndex].Cells[(int)OutputColumn.Description].Value = galrarix.Query.Library.Output.GetDescription(queryItem, outputItem);
            return true;
        }

        private void OutputDeleteItem(DataGridView grid, int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= grid.RowCount) return;
            grid.Rows.RemoveAt(rowIndex);
        }

        private void OutputClear(DataGridView grid)
        {
            grid.Rows.Clear();
        }

        private void OutputCloneItem(DataGridView grid, int rowIndex)
        {
            galrarix.Query.Command.OutputItem outputItem = OutputTagGet(grid, rowIndex);
            if (outputItem == null) return;
            _OutputRowAdd(grid, outputItem.Clone(true), galrarix.Library.Strings.FormatObject(grid.Rows[rowIndex].Cells[(int)OutputColumn.Description].Value));
        }

        private void OutputMoveUp(DataGridView grid, DataGridView filterGrid, int rowIndex)
        {
            _OutputMove(grid, rowIndex, rowIndex - 1);
        }

        private void OutputMoveDown(DataGridView grid, DataGridView filterGrid, int rowIndex)
        {
            _OutputMove(grid, rowIndex, rowIndex + 1);
        }

        private void _OutputMove(DataGridView grid, int from, int to)
        {
            if (from < 0 || to < 0 || from >= grid.RowCount || to >= grid.RowCount) return;
            DataGridViewRow row = grid.Rows[from];
            grid.Rows.RemoveAt(from);
            grid.Rows.Insert(to, row);
            grid.ClearSelection();
            row.Selected = true;
        }

        private void OutputHideShow(DataGridView grid, int rowIndex, bool hide)
        {
            galrarix.Query.Command.OutputItem outputItem = OutputTagGet(grid, rowIndex);
            if (outputItem == null) return;
            outputItem.hidden = hide;
            grid.Rows[rowIndex].Cells[(int)OutputColumn.Attributes].Value = hide ? LanguageTextGet("Hidden") : "";
        }

        private void gridOutput_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
            ContextMenuStrip contextMenu = _GridContextMenu();
            galrarix.Query.Command.OutputItem outputItem = OutputTagGet(gridOutput, e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputAttributes", LanguageTextGet("Attributes"), "Attribute", e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, outputItem != null && outputItem.hidden ? "OutputShow" : "OutputHide", LanguageTextGet(outputItem != null && outputItem.hidden ? "Show" : "Hide"), "Attribute", e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputExpression", LanguageTextGet("QueryExpressionAdd"), "Expression", e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputClone", LanguageTextGet("ItemClone"), "Copy", e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputMoveUp", LanguageTextGet("ItemMoveUp"), "Navigate_Up", e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputMoveDown", LanguageTextGet("ItemMoveDown"), "Navigate_Down", e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputDelete", LanguageTextGet("Delete"), "Delete", e.RowIndex);
            galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "OutputDeleteAll", LanguageTextGet("DeleteAll"), "Delete", e.RowIndex);
            contextMenu.Show(gridOutput, gridOutput.PointToClient(Cursor.Position));
        }

        #endregion Output grid

        #region Menus and find

        private ContextMenuStrip _GridContextMenu()
        {
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            contextMenu.ImageList = imageListMain;
            contextMenu.ItemClicked += ContextMenu_ItemClicked;
            return contextMenu;
        }

        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Name.Length == 0) return;
            ((ToolStrip)sender).Hide();
            ContextMenuExecute(e.ClickedItem.Name, e.ClickedItem.Tag);
        }

        private void ContextSubMenu_ItemClicked(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            ContextMenuExecute(item.Name, item.Tag);
        }

        private void btSelectionFind_Click(object sender, EventArgs e)
        {
            if (txSelectionFind.Text.Trim().Length == 0) return;
            galrarix.Windows.Library.TreeView.FindExecute(tvSelection, tvSelectionFindResults, txSelectionFind.Text.Trim(), true);
            btSelectionFindClose.Visible = true;
        }

        private void btSelectionFindClose_Click(object sender, EventArgs e)
        {
            tvSelectionFindResults.Visible = false;
            tvSelectionFindResults.Nodes.Clear();
            btSelectionFindClose.Visible = false;
        }

        private void txSelectionFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) btSelectionFind_Click(sender, e);
            if (e.KeyCode == Keys.Escape) btSelectionFindClose_Click(sender, e);
        }

        /// <summary>
        /// A found entry stands for its node in the selection tree: double-click adds that field as an output.
        /// </summary>
        private void tvSelectionFindResults_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode source = e.Node.Tag as TreeNode;
            if (source == null) return;
            SelectionItem selection = source.Tag as SelectionItem;
            if (selection != null && OutputAddCheck(selection)) OutputAddItem(gridOutput, selection);
        }

        private void OutputAddAllFindMode(System.Windows.Forms.TreeView findTree)
        {
            foreach (TreeNode node in findTree.Nodes)
            {
                TreeNode source = node.Tag as TreeNode;
                SelectionItem selection = source == null ? null : source.Tag as SelectionItem;
                if (selection != null && OutputAddCheck(selection)) OutputAddItem(gridOutput, selection);
            }
        }

        private void btQueryCascade_Click(object sender, EventArgs e)
        {
            ContextMenuExecute("QueryCascade", null);
        }

        #endregion Menus and find
    }
}
