/*
 * Narrows, displays and acts on the current search result list in the studio search window. A
 * subset find keeps only new matches that relate to items already listed. The list is drawn into
 * the preview grid with each row tagged with its search item. Double-clicking a row opens that
 * item's object in a content tab and in the property grid, and deleting a row removes the item
 * from the list so grid and list stay in step. Checkbox handlers keep each "All" option exclusive
 * of its specific options, the load handler fills the find and replace combos with preset entries,
 * and a menu action clones a copied field into every table behind the listed fields.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using galrarix.Types;

using galrarix.Library;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Studio Interface:  List of searches
    /// </summary>
    public partial class StudioSearch : Form
    {
        /// <summary>
        /// Narrows the current list: runs a new find with the text in txFindWhat, keeps only found
        /// items that relate to an item already in _list, and replaces _list with what is left. For
        /// example, if _list holds Table A and the find returns Field x of A and Field y of table
        /// B, only Field x survives.
        /// </summary>
        private void btFindSub_Click(object sender, EventArgs e)
        {
            try
            {
                // With no list to narrow, the button is disabled and nothing runs.
                if (_list == null)
                {
                    btFindSub.Enabled = false;
                    return;
                }

                // An empty list likewise disables the button, since there is nothing to narrow.
                if (_list.items.Count <= 0)
                {
                    btFindSub.Enabled = false;
                    return;
                }

                Cursor = Cursors.WaitCursor;

                // Holds the list shown before the find, because the matching below compares every
                // found item against it and _list is only replaced at the end.
                var _previous = _list;

                _searchValue = txFindWhat.Text;

                TransferSearchValues();

                Schema.Search.List _result = _search.ExecuteFind();

                // A null result and an empty result are treated alike, and this first exit leaves
                // _list and the grid as they were.
                bool _noItems = false;

                if (_result == null)
                {
                    _noItems = true;
                }
                else if (_result.items.Count == 0)
                {
                    _noItems = true;
                }

                if (_noItems)
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("No items found", "Search Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                //check to see if we find values that also exist in current list
                foreach(Schema.Search.Item _foundItem in _result.items)
                {
                    var _foundInPrevious = false;  //flag to show if a found item exists in the previous items list

                    // Each found item is compared with every previous item, and the first match
                    // ends the inner loop.
                    foreach(Schema.Search.Item _previousItem in _previous.items)
                    {
                        //the same object in both lists counts as found
                        if (_foundItem.parent != _previousItem.parent)
                        {
                            //Fields Same Category
                            if (_previousItem.fieldID.ToString().StartsWith("Field") && _foundItem.fieldID.ToString().StartsWith("Field"))
                            {
                                // Both entries are field entries here, so their parents are read
                                // as Field.Item; a field in a different category never matches,
                                // even with the same ID.
                                var _sourceField = _foundItem.parent as Schema.Field.Item;
                                var _previousField = _previousItem.parent as Schema.Field.Item;
                                if (_sourceField.category != _previousField.category)
                                {
                                    continue;
                                }

                                // Distinct parent objects that share an ID count as the same
                                // field.
                                if (_sourceField.ID.Equals(_previousField.ID))
                                {
                                    //the same field exists in the original list and the found list
                                    _foundInPrevious = true;
                                    break;
                                }
                            }
                            //Field object belongs to the table listed in the previous list
                            else if (_previousItem.fieldID.ToString().StartsWith("Table") && _foundItem.fieldID.ToString().StartsWith("Field"))
                            {
                                // A previous Table entry covers every field of that table: a found
                                // field matches when its parent table's ID equals the table's ID,
                                // and both casts are checked for null first.
                                var _sourceTable = _previousItem.parent as Schema.Table.Item;
                                var _foundField = _foundItem.parent as Schema.Field.Item;
                                //the current list has the Table but the new list has a field from the table
                                if (_sourceTable != null && _foundField != null && _foundField.parent.ID == _sourceTable.ID)
                                {
                                    _foundInPrevious = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // The same parent object in both lists is the quickest match and needs
                            // no type checks.
                            _foundInPrevious = true;
                            break;
                        }
                    }

                    // Unmatched items are only marked here, by clearing item and setting ID to
                    // Guid.Empty, so the collection is not changed while the foreach is
                    // enumerating it; the loop below removes them.
                    if(_foundInPrevious==false)
                    {
                        _foundItem.item = null; //this clears the Find dialog to refresh the item
                        _foundItem.ID = Guid.Empty; //this marks items that were not found in the current list
                    }
                }

                // Walks backwards so RemoveAt does not shift items still to be visited; removing
                // index 2 of 4 leaves indices 0 and 1 in place for the next steps. The test is the
                // same pair of values set on unmatched items above.
                for(var i = _result.items.Count - 1; i >= 0; i--)
                {
                    if(_result.items[i].item == null && _result.items[i].ID.Equals(Guid.Empty))
                    {
                        _result.items.RemoveAt(i);
                    }
                }                

                // Checks again after filtering; this message tells the user the find had hits but
                // none related to the current list, and _list is kept unchanged.
                if (_result == null)
                {
                    _noItems = true;
                }
                else if (_result.items.Count == 0)
                {
                    _noItems = true;
                }

                if (_noItems)
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("No items found in Subset Find", "Search Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }


                // Only now does the narrowed result become the current list, and the grid is
                // rebuilt from it.
                _list = _result;

                PreviewGridClear();
                PreviewDisplay();
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                // Restores the cursor on failure, since the wait cursor was set before the work
                // began.
                Cursor = Cursors.Default;
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Removes every row while keeping the grid's columns.
        /// </summary>
        public void PreviewGridClear()
        {
            gridPreview.Rows.Clear();
        }


        /// <summary>
        /// Rebuilds the preview grid from _list with one row per search item, returning true on
        /// success or false after reporting an exception. The grid is hidden while rows are added,
        /// and the finally block shows it again on every exit.
        /// </summary>
        public bool PreviewDisplay()
        {
            try
            {
                gridPreview.Visible = false;
                gridPreview.Visible = false;
                gridPreview.AllowUserToResizeColumns = true;
                gridPreview.AllowUserToOrderColumns = true;
                gridPreview.Rows.Clear();
                // Row headers hold a running number, so their width is fixed, and whole rows are
                // selected, which is what the double-click handler reads through SelectedRows.
                gridPreview.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
                gridPreview.RowHeadersWidth = 60;
                gridPreview.ShowEditingIcon = false;
                gridPreview.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                gridPreview.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;

                DataGridViewTextBoxCell cellData;

                DataGridViewImageCell cellImage;

                // Row headers carry a 1-based running number, so the third item gets "3"; the text
                // is set once, so after a column sort the numbers move with their rows.
                var _rowCount = 1;
                foreach (var _item in _list.items)
                {
                    DataGridViewRow newrow = new DataGridViewRow();
                    newrow.HeaderCell.Value = _rowCount.ToString();
                    _rowCount++;

                    cellImage = new DataGridViewImageCell();
                    // The icon cell stays empty when the item has no icon key; otherwise the image
                    // is looked up in imageList1 by that key.
                    if (_item.parentIconKey.Length > 0)
                    {
                        cellImage.Value = imageList1.Images[_item.parentIconKey];
                    }
                    newrow.Cells.Add(cellImage);

                    // Cells are added in grid column order: icon, item description, parent
                    // description, contents. The double-click handler relies on the contents cell
                    // being at index 3.
                    cellData = new DataGridViewTextBoxCell();
                    cellData.Value = _item.itemDescription;
                    newrow.Cells.Add(cellData);

                    cellData = new DataGridViewTextBoxCell();
                    cellData.Value = _item.parentDescription;
                    newrow.Cells.Add(cellData);

                    cellData = new DataGridViewTextBoxCell();
                    cellData.Value = _item.contents;
                    // The tooltip shows the item's text only when there is an item and _comparePi
                    // is null.
                    if (_item.item != null && _comparePi==null)
                    {
                        cellData.ToolTipText = _item.item.ToString();
                    }
                    newrow.Cells.Add(cellData);

                    // The search item is kept in the row's Tag, where the double-click and
                    // row-delete handlers read it back.
                    newrow.Tag = _item;

                    gridPreview.Rows.Add(newrow);
                }


                gridPreview.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                // The grid is shown and the cursor restored before the error is reported, and
                // false tells the caller the rebuild did not finish.
                gridPreview.Visible = true;
                Cursor = Cursors.Default;
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                gridPreview.Visible = true;
            }

        }

        /// <summary>
        /// Opens the object behind the selected row. Dictionary entries go to their own editor;
        /// other schema objects get a content tab in the studio library and are then shown in the
        /// property grid.
        /// </summary>
        private void gridPreview_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                DataGridViewRow _selectedRow = null;
                Schema.Search.Item _searchItem = null;
                object _object;
                TreeNode _node;

                // Takes the first selected row that carries a search item and passes over rows
                // with no Tag; if none has one, nothing happens.
                for (var i = 0; i < gridPreview.SelectedRows.Count; i++)
                {
                    if (gridPreview.SelectedRows[i].Tag != null)
                    {
                        _searchItem = (Schema.Search.Item)gridPreview.SelectedRows[i].Tag;
                        _selectedRow = gridPreview.SelectedRows[i];
                        break;
                    }
                }

                if (_searchItem == null)
                {
                    return;
                }

                // The row's parent object decides what is opened, and a search item with no parent
                // does nothing.
                _object = _searchItem.parent;

                if (_object == null)
                {
                    return;
                }

                _node = null;

                //dictionary entries are edited in their own window
                if (_searchItem.editType == Schema.Search.Main.EditType.Dictionary || _searchItem.parent is Schema.Dictionary.Item)
                {
                    // Builds a description pointing at the dictionary entry's ID and opens the
                    // dictionary window on it for the current product, then refreshes the contents
                    // cell tooltip from the item's text. This path returns before the property
                    // grid is shown.
                    var _dictionaryWin = new Lookup.Dictionary();
                    var _dictionaryItem = (Schema.Dictionary.Item)_searchItem.parent;
                    var _description = new Schema.Description();
                    _description.dictionaryID = _dictionaryItem.ID;
                    var _detailsEdit = new Schema.Dictionary.DetailsEdit(_productItem, _description);
                    _dictionaryWin.Display("", _detailsEdit, false);
                    _selectedRow.Cells[3].ToolTipText = _searchItem.item.ToString();
                    return;
                }

                // A folder holds no table reference here, so each table's field hierarchy is
                // searched for the folder ID, and the first table that holds it is opened at that
                // folder. If no table holds it, no tab is created, but the folder still goes to
                // the property grid.
                if (_object is Schema.Folder.Item)
                {
                    var _folder = _object as Schema.Folder.Item;
                    Schema.Table.Item _folderTable = null;

                    if (_folder != null)
                    {
                        Schema.Hierarchy.Node _foundNode;
                        Schema.Hierarchy.Node _parentNode;

                        //find the table that holds the folder
                        foreach (Schema.Table.Item _table in _productItem.table.items)
                        {
                            if (_table.field.hierarchy.FindAnyObjectID(_folder.ID, out _foundNode, out _parentNode))
                            {
                                _folderTable = _table;
                                break;
                            }
                        }

                        if (_folderTable != null)
                        {
                            _mainWin._studioLibrary.ContentTabCreate(_folderTable, _folder.ID);
                        }
                    }
                }
                else if (_object is Schema.Field.Item)
                {
                    // Fields, processes and solutions open their parent's tab positioned at their
                    // own ID, while tables and modules open a tab of their own.
                    var _field = _object as Schema.Field.Item;
                    if (_field != null)
                    {
                        _mainWin._studioLibrary.ContentTabCreate(_field.parent, _field.ID);
                    }
                }
                else if (_object is Schema.Table.Item)
                {
                    var _table = _object as Schema.Table.Item;
                    if (_table != null)
                    {
                        _mainWin._studioLibrary.ContentTabCreate(_table);
                    }
                }
                else if (_object is Schema.Process.Item)
                {
                    var _process = _object as Schema.Process.Item;
                    if (_process != null)
                    {
                        _mainWin._studioLibrary.ContentTabCreate(_process.parent, _process.ID);
                    }
                }
                else if (_object is Schema.Process.Module)
                {
                    var _module = _object as Schema.Process.Module;
                    if (_module != null)
                    {
                        _mainWin._studioLibrary.ContentTabCreate(_module);
                    }
                }
                else if (_object is Schema.Solution.Item)
                {
                    var _solution = _object as Schema.Solution.Item;
                    if (_solution != null)
                    {
                        _mainWin._studioLibrary.ContentTabCreate(_solution.parent, _solution.ID);
                    }
                }

                // Every non-dictionary path ends here, including objects that matched no branch.
                // No tree node is looked up, so _node is passed as null.
                _mainWin.propertySettings.Show(UserControls.PropertyGrid.Category.Auto, ref _object, _node);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckReplaceWith_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Replace All can only be used while the replace option is ticked.
                btReplaceAll.Enabled = ckReplaceWith.Checked;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Keeps "All" exclusive of the specific groups: ticking All clears them, and ticking a
        /// specific group clears All. Clearing a box raises its own CheckedChanged, but each
        /// handler acts only when its box becomes checked, so the changes do not chain back.
        /// </summary>
        private void ckGroupAll_CheckedChanged(object sender, EventArgs e)
        {
            if (ckGroupAll.Checked)
            {
                ckGroupTablesAndViews.Checked = false;
                ckGroupFields.Checked = false;
                ckGroupJoins.Checked = false;
                ckGroupLookups.Checked = false;
                ckGroupDictionary.Checked = false;
                ckGroupProcesses.Checked = false;
                ckGroupSolutions.Checked = false;
            }
        }

        /// <summary>
        /// Ticking Tables and Views clears All and also clears the separate SQL table and SQL view
        /// boxes.
        /// </summary>
        private void ckGroupTables_CheckedChanged(object sender, EventArgs e)
        {
            if (ckGroupTablesAndViews.Checked)
            {
                ckGroupAll.Checked = false;
                ckGroupSqlTables.Checked = false;
                ckGroupSqlViews.Checked = false;
            }
        }

        private void ckGroupFields_CheckedChanged(object sender, EventArgs e)
        {
            if (ckGroupFields.Checked)
            {
                ckGroupAll.Checked = false;
            }
        }

        private void ckGroupLookups_CheckedChanged(object sender, EventArgs e)
        {
            if (ckGroupLookups.Checked)
            {
                ckGroupAll.Checked = false;
            }
        }

        private void ckGroupProcesses_CheckedChanged(object sender, EventArgs e)
        {
            if (ckGroupProcesses.Checked)
            {
                ckGroupAll.Checked = false;
            }
        }

        private void ckGroupSolutions_CheckedChanged(object sender, EventArgs e)
        {
            if (ckGroupSolutions.Checked)
            {
                ckGroupAll.Checked = false;
            }

        }

        private void ckGroupDictionary_CheckedChanged(object sender, EventArgs e)
        {
            if (ckGroupDictionary.Checked)
            {
                ckGroupAll.Checked = false;
            }
        }

        /// <summary>
        /// The property filters follow the same rule: ticking All clears each specific property box
        /// listed here, and each handler below clears All when its own box is ticked.
        /// </summary>
        private void ckPropertiesAll_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesAll.Checked)
            {
                ckPropertiesSql.Checked = false;
                ckPropertiesScript.Checked = false;
                ckPropertiesOther.Checked = false;
                ckPropertiesGUID.Checked = false;
                ckPropertiesDescriptions.Checked = false;
                ckPropertiesComments.Checked = false;
                ckPropertiesCodes.Checked = false;
                ckPropertiesDataTypes.Checked = false;
                ckPropertiesDataTypeSql.Checked = false;
                ckPropertiesDataTypeSqlOriginal.Checked = false;
                ckPropertiesHideCondition.Checked = false;
                ckPropertiesFieldValidation.Checked = false;
                ckPropertiesFilterDefaults.Checked = false;
                ckPropertiesDynamicChanges.Checked = false;
            }
        }

        private void ckPropertiesSql_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesSql.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesScript_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesScript.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesCodes_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesCodes.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesGUID_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesGUID.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesHideCondition_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesHideCondition.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesDynamicChanges_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesDynamicChanges.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesFieldValidation_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesFieldValidation.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesFilterDefaults_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesFilterDefaults.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesDescriptions_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesDescriptions.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesComments_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesComments.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesDataTypes_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesDataTypes.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        private void ckPropertiesOther_CheckedChanged(object sender, EventArgs e)
        {
            if (ckPropertiesOther.Checked)
            {
                ckPropertiesAll.Checked = false;
            }
        }

        /// <summary>
        /// Keeps _list in step with the grid: when the user deletes a row, the item with the same
        /// ID is removed from the list, so a later PreviewDisplay or subset find works on what is
        /// still shown. Rows without a Tag are ignored.
        /// </summary>
        private void gridPreview_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.Tag == null)
                {
                    return;
                }

                var _id = ((Schema.Search.Item)e.Row.Tag).ID;

                _list.Remove(_id);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Sorts the preview rows by the clicked column and switches that column to programmatic
        /// sorting, so the glyph is set here. Clicking the column that is already ascending sorts
        /// it descending, and any other click sorts ascending; clicking one column three times
        /// gives ascending, descending, then ascending again.
        /// </summary>
        private void gridPreview_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                DataGridViewColumn newColumn = gridPreview.Columns[e.ColumnIndex];
                newColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                DataGridViewColumn oldColumn = gridPreview.SortedColumn;
                ListSortDirection direction;

                // If oldColumn is null, then the DataGridView is not sorted.
                if (oldColumn != null)
                {
                    // Sort the same column again, reversing the SortOrder.
                    if (oldColumn == newColumn && gridPreview.SortOrder == SortOrder.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        // Sort a new column and remove the old SortGlyph.
                        direction = ListSortDirection.Ascending;
                        // Clears the old column's glyph; when the old column is the clicked one,
                        // the glyph is set again just below.
                        oldColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                }
                else
                {
                    direction = ListSortDirection.Ascending;
                }

                // Sort the selected column
                gridPreview.Sort(newColumn, direction);
                newColumn.HeaderCell.SortGlyphDirection = direction == ListSortDirection.Ascending ?
                    SortOrder.Ascending : SortOrder.Descending;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Sets the window icon and fills both combos with preset entries the user can pick instead
        /// of typing. Any exception is ignored, so the form still opens.
        /// </summary>
        private void StudioSearch_Load(object sender, EventArgs e)
        {
            try
            {
                this.Icon = galrarix.Library.Icons.GetIcon("Find");

                this.txFindWhat.Items.Add("_Field_IsUnique");
                this.txFindWhat.Items.Add("_Field_IsUniqueSingleColumn");
                this.txFindWhat.Items.Add("_Field_IsUniqueButHasAutoLookup");
                this.txFindWhat.Items.Add("_Field_IsIdentity");
                this.txFindWhat.Items.Add("_Field_IsNullable");
                this.txFindWhat.Items.Add("_Field_LengthGreaterEqual:123");
                this.txFindWhat.Items.Add("_Field_LengthEqual:12");
                this.txFindWhat.Items.Add("_Field_MoveUniqueFieldsToTop");
                this.txFindWhat.Items.Add("_Field_MoveDescriptionToTop");
                this.txFindWhat.Items.Add("_Field_MoveJoinsNextToTheirFields");
                this.txFindWhat.Items.Add("_Field_UniqueNotSet");
                this.txFindWhat.Items.Add("_Field_UniquePresent");
                this.txFindWhat.Items.Add("_Field_UniqueSetToMandatory");
                this.txFindWhat.Items.Add("_Field_UniqueSetLookupWithDescription");
                this.txFindWhat.Items.Add("_Field_DescriptionsFindDuplicate");
                this.txFindWhat.Items.Add("_Field_DescriptionsTrim");
                this.txFindWhat.Items.Add("_Field_DescriptionsCamelCaseSet");
                this.txFindWhat.Items.Add("_Field_CodeToSQLFieldNameSet");
                this.txFindWhat.Items.Add("_Field_IsLowerOfMixedCase");
                this.txFindWhat.Items.Add("_Field_IsLowerOfMixedCaseNoCalcs");
                this.txFindWhat.Items.Add("_Field_IsLowerOfMixedCaseJoins");
                this.txFindWhat.Items.Add("_Field_IsBooleanYesNoCandidate");
                this.txFindWhat.Items.Add("_Field_LookupDefaultTopRowsSet:1000");
                this.txFindWhat.Items.Add("_Field_ValueListSetIgnoreUnknownValues");
                this.txFindWhat.Items.Add("_Field_ValueListSetDefaultToDescription");
                this.txFindWhat.Items.Add("_Field_SysInstanceAdd");
                this.txFindWhat.Items.Add("_Field_DuplicateCodes");
                this.txFindWhat.Items.Add("_Field_DuplicateSQL");
                this.txFindWhat.Items.Add("_Table_RecursiveJoins");
                this.txFindWhat.Items.Add("_Table_CodeFindJoins:XXXX");
                this.txFindWhat.Items.Add("_Table_WriteBackReset");
                this.txFindWhat.Items.Add("_Table_DescriptionsFindDuplicate");
                this.txFindWhat.Items.Add("_Table_DescriptionsCamelCaseSet");
                this.txFindWhat.Items.Add("_Table_SetCodeToSQLTableName");
                this.txFindWhat.Items.Add("_Table_DescriptionsTrim");
                this.txFindWhat.Items.Add("_Table_ShowDependantsCount");
                this.txFindWhat.Items.Add("_Table_ShowDependantsList");
                this.txFindWhat.Items.Add("_Processes_RemoveDisabled");
                this.txFindWhat.Items.Add("_Resolve_DictionaryKeyTags");
                this.txFindWhat.Items.Add("_Resolve_ValueLists");
                this.txFindWhat.Items.Add("_Join_UniqueColumnsBasedOnTableName");
                this.txFindWhat.Items.Add("_SQL_SquareBrackets");

                // The replace combo gets its own, shorter set of presets.
                this.txReplaceWith.Items.Add("_Field_MoveToFolder:FolderName");
                this.txReplaceWith.Items.Add("_Field_SetAutoDescriptions");
                this.txReplaceWith.Items.Add("_Field_SetToUpperCase");
                this.txReplaceWith.Items.Add("_Field_SetToUpperCaseJoins");
                this.txReplaceWith.Items.Add("_SQL_SquareBracketsConvertToDoubleQuote");


            }
            catch { }
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the studio help at the studiosearch topic.
                galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Studio, "studiosearch");
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Adds a clone of the field copied in the main window to every table that owns a Field or
        /// Join in the current list. Each table gets at most one clone, and the number of tables
        /// changed is reported at the end.
        /// </summary>
        private void addFieldToAllTableContainingTheseFieldsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null)
                {
                    return;
                }

                if (_list.items.Count == 0)
                {
                    return;
                }

                // The copied field is read from the main window each time. Only a copy in the
                // plain Field category is accepted, and anything else ends the action without a
                // message.
                _fieldCopy = _mainWin._fieldCopy;

                if (_fieldCopy == null)
                {
                    return;
                }

                if (_fieldCopy.category != Schema.Field.Category.Field)
                {
                    return;
                }

                var _proceed = MessageBox.Show("Add the Field details that were copied to the clipboard to every Table where these Fields or Joins exist in the List?", "Add Field to Tables", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Only Yes continues; No and Cancel both leave every table unchanged.
                if (_proceed != DialogResult.Yes)
                {
                    return;
                }

                // Yes makes a table that already has the copy's code be skipped; No lets that
                // table receive the clone under a changed code.
                var _skipIfFieldExists = MessageBox.Show("If the Field already exists in the Table do you want to skip that Table?", "Add Field to Tables", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

                // The answer is applied when the clone is placed in the table's field hierarchy.
                var _whereBefore = MessageBox.Show("Do you want to insert the Field before the other Field or Joins in the List?", "Insert Field Before other Fields", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

                // Collects the IDs of tables already given a clone, each wrapped in brackets, so
                // that a table reached through several listed fields gets only one clone.
                var _destinationHistoryStringOfAddedFields = "";

                // Yes makes each clone look up its values from the copied field in its original
                // table.
                var _copyLookup = MessageBox.Show("Do you want to Inherit the Lookup from Field in it's orginal Table?", "Field Lookup", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

                var _counter = 0;

                foreach (Schema.Search.Item item in _list.items)
                {
                    if (item.parent is Schema.Field.Item)
                    {
                        var _field = item.parent as Schema.Field.Item;
                        if (_field == null)
                        {
                            continue;
                        }

                        // Plain fields and joins in the list both mark their table as a
                        // destination.
                        if (_field.category != Schema.Field.Category.Field
                            && _field.category != Schema.Field.Category.Join)
                        {
                            continue;
                        }

                        var _table = _field.parent;

                        if (_table == null)
                        {
                            continue;
                        }

                        var _exactMatch = false;
                        var _codeMatch = false;

                        // Scans only the Field-category entries of the destination table. The same
                        // ID means the copy is already there, so the table is skipped. The same
                        // code, ignoring case, skips the table when the user asked for that;
                        // otherwise it only flags that the clone needs a new code.
                        foreach (Schema.Field.Item _fld in _table.field.items)
                        {
                            if (_fld.category != Schema.Field.Category.Field)
                            {
                                continue;
                            }

                            if (_fieldCopy.ID.Equals(_fld.ID))
                            {
                                _exactMatch = true;
                            }

                            if (_fieldCopy.code.Equals(_fld.code, StringComparison.OrdinalIgnoreCase))
                            {
                                if (_skipIfFieldExists)
                                {
                                    _exactMatch = true;
                                }
                                _codeMatch = true;
                            }
                        }

                        if (_exactMatch)
                        {
                            continue;
                        }

                        if (_destinationHistoryStringOfAddedFields.Contains("[" + _table.ID.ToString() + "]"))
                        {
                            continue;
                        }

                        // Counts tables that receive a clone, not items in the list.
                        _counter++;

                        var _newField = _fieldCopy.Clone(true);

                        // When the code is already taken, the clone gets "2" appended, so code
                        // "Status" becomes "Status2".
                        if (_codeMatch)
                        {
                            _newField.code += "2";
                        }

                        // Inheriting the lookup gives the clone a fresh link list that points at
                        // the copied field's own table and field.
                        if (_copyLookup)
                        {
                            _newField.lookup.linkList = new Schema.Field.ItemLookupLinkList();
                            _newField.lookup.linkList.Clear();
                            _newField.lookup.category = Schema.Field.ItemLookupCategory.Lookup;
                            _newField.lookup.linkID = _fieldCopy.parent.ID;
                            _newField.lookup.link2ID = _fieldCopy.ID;
                        }


                        // A clone tied to a join still holds the join ID from the source table.
                        // The source join is found by that ID, and the clone is re-pointed to the
                        // join in the destination table that has the same link; if none matches,
                        // the clone keeps the source join ID.
                        if (!_newField.linkID.Equals(Guid.Empty))
                        {
                            Schema.Field.Item _destinationJoin = null;

                            foreach (Schema.Field.Item joins in _fieldCopy.parent.field.items)
                            {
                                if (joins.ID.Equals(_fieldCopy.linkID))
                                {
                                    _destinationJoin = joins;
                                    break;
                                }
                            }

                            if (_destinationJoin != null)
                            {
                                foreach (Schema.Field.Item join in _table.field.items)
                                {
                                    if (join.category == Schema.Field.Category.Join && join.linkID.Equals(_destinationJoin.linkID))
                                    {
                                        _newField.linkID = join.ID;
                                        break;
                                    }
                                }
                            }
                        }

                        // The clone is owned by the destination table and added to its field list,
                        // and then the table's ID is recorded as handled.
                        _newField.parent = _table;

                        _table.field.Add(_newField);

                        _destinationHistoryStringOfAddedFields += "[" + _table.ID.ToString() + "]";

                        Schema.Hierarchy.Node _foundNode;
                        Schema.Hierarchy.Node _parent;

                        // Places the clone beside the listed field's node, passing the negation of
                        // the user's answer to the before question as the third argument. If that
                        // node is not found, the field stays in the table's list with no hierarchy
                        // node, and the table is not synced.
                        if (_table.field.hierarchy.FindAnyObjectID(_field.ID, out _foundNode, out _parent))
                        {

                            Schema.Hierarchy.Node _fieldNode = new Schema.Hierarchy.Node(_newField, _table);

                            _table.field.hierarchy.Insert(_foundNode.ID, _fieldNode, !_whereBefore);

                            _table.Sync(_table.parent);
                        }
                    }
                }

                // Zero means every candidate table was skipped or already handled. The lists on
                // screen are not refreshed here, so the message asks the user to refresh them.
                if (_counter == 0)
                {
                    MessageBox.Show("No Field locations were found", "Add Field", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(_counter.ToString() + " Field locations were found.  Please refresh all lists and Table contents to reflect the changes", "Fields Added", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
