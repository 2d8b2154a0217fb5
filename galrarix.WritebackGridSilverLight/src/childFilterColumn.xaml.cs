/*
 * Runs a dialog that lets the user choose which distinct values of one grid column stay visible.
 * When the window loads, Display first gathers and sorts the column's distinct values from the
 * non-total rows, then builds a checkbox item for each one. A value is left unchecked when it is
 * already in the column's filtedValues. The search box and the select and deselect buttons only
 * change which items are shown and their checked states. OK writes the unchecked values back to
 * the column as its new filtedValues and asks the grid view model to refilter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace galrarix.WritebackGridSilverLight
{
  public partial class childFilterColumn : ChildWindow
  {
    /// <summary>
    /// Distinct raw values of the column, sorted; DisplayCurrentList reads it, so
    /// UniqueValuesGetFullList must run first.
    /// </summary>
    private List<object> uniqueList = new List<object>();
    /// <summary>
    /// Checkbox items built from uniqueList; the search results hold these same objects, so ticking
    /// an item in a filtered view also changes it here.
    /// </summary>
    private ObservableCollection<ChildFilteredColumnUniqueItem> uniqueDisplayList = new ObservableCollection<ChildFilteredColumnUniqueItem>();

    /// <summary>
    /// Indexes both queryList.columns and each row's value array.
    /// </summary>
    private int columnIndex;
    public QueryDataList queryList;
    public DataGridViewModel gridView;

    public childFilterColumn( int columnIndex, QueryDataList queryList, DataGridViewModel gridView )
    {
      InitializeComponent();

      this.columnIndex = columnIndex;
      this.queryList = queryList;
      this.gridView = gridView;
    }

    public void UniqueValuesGetFullList()
    {
      try
      {
        this.lvUniqueValues.Items.Clear();

        // fetch items from queryList

        List<object> tempList = new List<object>();

        // Total rows are skipped so their aggregate values never show up as filter choices.
        foreach ( QueryDataRowItem r in queryList.rows )
        {
          if (r.IsTotalRow())
            continue;

          tempList.Add( r.value[ columnIndex ] );
        }

        uniqueList = tempList.Distinct().ToList();
        try
        {
          if ( this.uniqueList.Count > 0 )
          {
            // Nulls sort first, then values compare through IComparable; for 3, null and 1 the
            // order is null, 1, 3.
            this.uniqueList.Sort( ( a, b ) =>
            {
              if ( a == null )
                return b == null ? 0 : -1;

              if ( b == null )
                return 1;

              try
              {
                // Mixed types such as an int against a string make CompareTo throw, so the caught
                // exception falls through to comparing the two ToString results.
                return ( (IComparable)a ).CompareTo( b );
              }
              catch
              {
              }

              return a.ToString().CompareTo( b.ToString() );
            } );
          }
        }
        catch
        {
        }
      }
      catch ( Exception ex )
      {
        Cursor = Cursors.Arrow;
        MessageBox.Show( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK );
      }
    }

    public void DisplayCurrentList()
    {
      try
      {
        QueryDataColumnItem column = queryList.columns[ columnIndex ];

        Title = "Filter " + column.caption;
        if ( column.parent != null )
        {
          // With a parent, every caption comes from its initParameters, and the given default is
          // used when a key is absent.
          Title = Library.GetParamString( column.parent.initParameters, "CaptionFilter", "Filter" ) + " " + column.caption;
          label1.Content = Library.GetParamString( column.parent.initParameters, "CaptionSearch", "Search" ); 
          btOK2.Content = Library.GetParamString( column.parent.initParameters, "CaptionOK", "OK" );
          OKButton.Content = Library.GetParamString( column.parent.initParameters, "CaptionOK", "OK" );
          CancelButton.Content = Library.GetParamString( column.parent.initParameters, "CaptionCancel", "Cancel" );
          btDeSelect.Content = Library.GetParamString( column.parent.initParameters, "CaptionDeselectAll", "Deselect All" );
          btSelect.Content = Library.GetParamString( column.parent.initParameters, "CaptionSelectAll", "Select All" );
        }

        bool found = false;
        DataGridConverterGeneric conv = new DataGridConverterGeneric( column );
        // An item starts checked and is unchecked only if some filtered value equals it by
        // object.Equals, which matches boxed numbers by value.
        foreach(object o in this.uniqueList)
        {
          found = true;
          foreach(object v in column.filtedValues)
          {
            if( object.Equals( v, o ) )
            {
              found = false;
              break;
            }
          }
          if ( o == null )
          {
            this.uniqueDisplayList.Add( new ChildFilteredColumnUniqueItem( found, o, conv ) );
          }
          else
          {
            this.uniqueDisplayList.Add( new ChildFilteredColumnUniqueItem( found, o, conv ) );
          }
        }
        this.lvUniqueValues.ItemsSource = this.uniqueDisplayList;
      }
      catch ( Exception ex )
      {
        MessageBox.Show( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK );
      }
    }

    public void Display()
    {
      try
      {
        // The order matters because DisplayCurrentList builds its items from the list filled here.
        UniqueValuesGetFullList();
        DisplayCurrentList();
      }
      catch ( Exception ex )
      {
        MessageBox.Show( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK );
      }
    }

    private void OKButton_Click( object sender, RoutedEventArgs e )
    {
      try
      {
        int cnt = 0;
        // The count runs over the full list rather than the search view, so items hidden by a
        // search still count.
        foreach ( var s in uniqueDisplayList )
        {
          if ( !s.state )
            cnt++;
        }

        // When every value is unchecked, the column would show no rows, so the dialog refuses and
        // stays open.
        if ( cnt == uniqueDisplayList.Count )
        {
          MessageBox.Show( "At least one item must be selected", "Invalid Selection", MessageBoxButton.OK );
          return;
        }

        QueryDataColumnItem column = queryList.columns[ columnIndex ];

        // filtedValues holds the excluded values, that is the unchecked ones, and a new list
        // replaces the old one.
        column.filtedValues = new List<object>();

        foreach ( var s in uniqueDisplayList )
        {
          if ( !s.state )
            column.filtedValues.Add( s.value );
        }

        gridView.FilterDataByColumnFilters();
        // The notification comes after refiltering so the header's filter icon reflects the new
        // filtedValues.
        column.NotifyPropertyChanged( "filterIcon" );

        // Setting DialogResult closes the ChildWindow.
        DialogResult = true;
      }
      catch ( Exception ex )
      {
        Cursor = Cursors.Arrow;
        MessageBox.Show( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK );
      }
    }
    private void CancelButton_Click( object sender, RoutedEventArgs e )
    {
      DialogResult = false;
    }

    private void fmFilterColumns_Loaded( object sender, RoutedEventArgs e )
    {
      Display();
    }

    private void btSelect_Click( object sender, RoutedEventArgs e )
    {
      try
      {
        ObservableCollection<ChildFilteredColumnUniqueItem> src = lvUniqueValues.ItemsSource as ObservableCollection<ChildFilteredColumnUniqueItem>;

        if ( src == null )
          return;

        // Only the items currently shown, which may be a search subset, are changed.
        foreach ( var s in src )
        {
          s.state = true;
        }

        // Clearing and reassigning ItemsSource makes the list rebuild its rows so the new states
        // appear.
        lvUniqueValues.ItemsSource = null;
        lvUniqueValues.ItemsSource = src;
      }
      catch ( Exception ex )
      {
        MessageBox.Show( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK );
      }
    }

    private void btDeSelect_Click( object sender, RoutedEventArgs e )
    {
      ObservableCollection<ChildFilteredColumnUniqueItem> src = lvUniqueValues.ItemsSource as ObservableCollection<ChildFilteredColumnUniqueItem>;

      if ( src == null )
        return;

      foreach ( var s in src )
      {
        s.state = false;
      }

      lvUniqueValues.ItemsSource = null;
      lvUniqueValues.ItemsSource = src;
    }

    private void txSearch_TextChanged( object sender, TextChangedEventArgs e )
    {
      try
      {
        var Rs = new ObservableCollection<ChildFilteredColumnUniqueItem>();

        string findWhat = txSearch.Text;

        if ( findWhat.Length == 0 )
        {
          lvUniqueValues.ItemsSource = null;
          lvUniqueValues.ItemsSource = this.uniqueDisplayList;
        }
        else
        {
          foreach ( var s in uniqueDisplayList )
          {
            // The match is a case-sensitive substring test on the displayed caption.
            if ( s.caption.Contains( findWhat ) )
              Rs.Add( s );
          }
          lvUniqueValues.ItemsSource = null;
          lvUniqueValues.ItemsSource = Rs;
        }
      }
      catch ( Exception ex )
      {
        MessageBox.Show( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK );
      }
    }

    private void btSearchClear_Click( object sender, RoutedEventArgs e )
    {
      // Setting Text raises TextChanged, which restores the full list.
      txSearch.Text = "";
    }

    private void btOK2_Click( object sender, RoutedEventArgs e )
    {
      OKButton_Click( sender, e );
    }
  }
}
