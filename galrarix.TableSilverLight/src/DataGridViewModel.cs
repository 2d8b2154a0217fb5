/*
 * Wraps the provider details from a DataGridLibrary in a PagedCollectionView for a grid, and
 * changes that view's grouping and filter predicate on request. There are two filter modes. The
 * text search shows rows with any cell containing the search key. The column filter hides rows
 * whose cell equals a value listed in that column's filtedValues. Both predicates read shared
 * state when the view evaluates them, so searchKey is set before the predicate is installed.
 * ChildFilteredColumnUniqueItem pairs one column value with a checked state and a caption made by
 * a converter.
 */
namespace galrarix.TableSilverLight
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;


    public class DataGridViewModel : INotifyPropertyChanged
    {



        private string searchKey;

        private PagedCollectionView _queryDataCollectView;
        public PagedCollectionView queryDataCollectView
        {
            get { return _queryDataCollectView; }
            set { _queryDataCollectView = value; }
        }


        public DataGridViewModel(DataGridLibrary dataGridLibrary)
        {
            // Sort descriptions are cleared so rows start in the order GetProvidersDetails returns
            // them.
            _queryDataCollectView = new PagedCollectionView(dataGridLibrary.GetProvidersDetails());
            _queryDataCollectView.SortDescriptions.Clear();
        }



        public void GroupDataByColumnName(string groupName)
        {

            // Clearing first keeps a single grouping level; without it each call would nest
            // another group under the previous ones.
            queryDataCollectView.GroupDescriptions.Clear();
            queryDataCollectView.GroupDescriptions.Add(new PropertyGroupDescription(groupName));

        }




        public void FilterDataBySearchKey(string searchKey)
        {
            // Stored before the predicate is assigned because FilterRecords reads this field for
            // every row it tests.
            this.searchKey = searchKey;
            queryDataCollectView.Filter = null;
            queryDataCollectView.Filter = new Predicate<object>(FilterRecords);
        }


        public void FilterDataByColumnFilters()
        {
            // Clears the text-search key; the column filter below does not read it.
            searchKey = "";
            queryDataCollectView.Filter = null;
            queryDataCollectView.Filter = new Predicate<object>(FilterRecordsByColumnFilters);
        }

        /// <summary>
        /// Hides a row when, in any column with filter values, the cell equals one of them. A null
        /// cell is hidden only if null is listed. For example, with filtedValues {"A"} on column 0,
        /// a row with "A" is hidden and a row with "B" stays.
        /// </summary>
        private bool FilterRecordsByColumnFilters(object obj)
        {

            QueryDataRowItem item = obj as QueryDataRowItem;
            if (item == null)
            {
                return true;
            }
            bool hasValues = false;


            // Cell i of item.value is matched to column i, so both must have the same order and
            // length.
            for (int i = 0; i < item.parent.columns.Count; i++)
            {
                if (item.parent.columns[i].filtedValues.Count > 0)
                {
                    hasValues = true;
                    foreach (object value in item.parent.columns[i].filtedValues)
                    {
                        if (item.value[i]==null)
                        {
                            if (value==null)
                            {
                                return false;                                    
                            }
                            continue;
                        }
                        if (item.value[i].Equals(value))
                        {
                            return false;
                        }
                    }
                }
            }


            // Once any column has filter values, total rows are hidden even if none of their cells
            // matched.
            if (hasValues && item.IsTotalRow())
            {
                return false;
            }

            return true;

        }






        /// <summary>
        /// Shows a row when any cell contains searchKey, ignoring case. Null cells match only the
        /// literal key "&lt;null&gt;", and URL columns are never searched. An empty key matches any
        /// row that has a non-null, non-URL cell, because IndexOf of "" returns 0.
        /// </summary>
        private bool FilterRecords(object obj)
        {
            QueryDataRowItem item = obj as QueryDataRowItem;
            if (item == null)
            {
                return true;
            }

            try
            {
                for (Int32 i = 0; i < item.value.Length; i++)
                {
                    object value = item.value[i];
                    if (value == null)
                    {
                        if (searchKey.Equals("<null>"))
                        {
                            return true;
                        }

                        continue;
                    }

                    if (item.parent.columns[i].dataType == QueryDataColumnItem.CalDataType.URL)
                    {
                        continue;
                    }

                    // With a format, the formatted text is searched, so "{0:N1}" on 1234.5 can
                    // match "1,234" where the raw "1234.5" would not.
                    if (item.parent.columns[i].format.Length > 0)
                    {
                        try
                        {
                            if (String.Format(item.parent.columns[i].format, value).IndexOf(this.searchKey, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                return true;
                            }
                            // The formatted text did not match, so the raw ToString check is
                            // skipped for this cell. It is used only if the format throws.
                            continue;
                        }
                        catch
                        {

                        }

                    }

                    if (value.ToString().IndexOf(this.searchKey, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }

                }



                return false;
            }
            catch
            {
                // Any other failure, such as a null searchKey, keeps the row visible instead of
                // hiding it.
                return true;
            }

        }








        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }







    }


    public class ChildFilteredColumnUniqueItem : INotifyPropertyChanged
    {

        public bool _state;
        public object value;
        public DataGridConverterGeneric converter;
        public ChildFilteredColumnUniqueItem(bool show, object value, DataGridConverterGeneric converter)
        {
            this._state = show;
            this.value = value;
            this.converter = converter;
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }


        /// <summary>
        /// The caption is recomputed on each read by passing the value to the converter with null
        /// type, parameter and culture. Assignments to it are ignored.
        /// </summary>
        public string caption
        {
            get
            {
                return converter.Convert(this.value, null, null, null).ToString();
            }
            set { }
        }


        public bool state
        {
            get
            {
                return this._state;
            }
            set
            {
                // Notifies only on a real change, so setting the same state again raises no event.
                if (value != this._state)
                {
                    this._state = value;
                    this.Notify("state");
                }
            }
        }






    }




}
