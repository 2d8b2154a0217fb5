/*
 * Adds items to a ContextMenu or to a parent MenuItem. The four overloads share one body pattern,
 * and the shorter ones pass a null click handler. A header of "--" adds a Separator and returns
 * null, so callers must check the result before using it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace galrarix.Wpf.Windows.Library
{
public class Menu {
    public static MenuItem ItemCreate( ContextMenu mn, string name, string header, string iconName )
    {
        //  -----------------------------------------------------
        //  create menu item for caller's context menu

        return Menu.ItemCreate( mn, name, header, iconName, null );
    }

    /// <summary>
    /// name must be a valid WPF element name, since setting FrameworkElement.Name throws
    /// ArgumentException otherwise. A null header or iconName throws NullReferenceException.
    /// </summary>
    public static MenuItem ItemCreate( ContextMenu mn, string name, string header, string iconName, RoutedEventHandler delegateName )
    {
        //  ------------------------------------------------------
        //  create menu item for caller's context menu

        if( header.Equals("--") ) { Separator separator = new Separator(); mn.Items.Add( separator ); return null; }

        MenuItem menuItem = new MenuItem();
        menuItem.Name = name;
        menuItem.Header = header;
        menuItem.Foreground = Brushes.Black;
        
	    // An empty iconName gives an item with no icon. Otherwise the icon is decoded afresh
	    // through Icon.GetIcon on every call and shown at 16 by 16.
	    if( iconName.Length > 0 ) { Image image = new Image(); image.Height = 16; image.Width = 16; image.Source = galrarix.Wpf.Windows.Library.Icon.GetIcon( iconName ); menuItem.Icon = image; }
	    if( delegateName != null ) { menuItem.Click += delegateName; }
        mn.Items.Add( menuItem );
        return menuItem;
    }

    public static MenuItem ItemCreate( MenuItem mn, string name, string header, string iconName )
    {
        //  -----------------------------------------------------
        //  create menu item for caller's context menu

        return galrarix.Wpf.Windows.Library.Menu.ItemCreate( mn, name, header, iconName, null );
    }

    /// <summary>
    /// Takes the same steps as the ContextMenu overload, but the item or separator goes into the
    /// parent item's submenu.
    /// </summary>
    public static MenuItem ItemCreate( MenuItem mn, string name, string header, string iconName, RoutedEventHandler delegateName )
    {
        //  ------------------------------------------------------
        //  create menu item for caller's context menu

        if( header.Equals("--") ) { Separator separator = new Separator(); mn.Items.Add( separator ); return null; }

        MenuItem menuItem = new MenuItem();
        menuItem.Name = name;
        menuItem.Header = header;
        menuItem.Foreground = Brushes.Black;
        
	    if( iconName.Length > 0 ) { Image image = new Image(); image.Height = 16; image.Width = 16; image.Source = galrarix.Wpf.Windows.Library.Icon.GetIcon( iconName ); menuItem.Icon = image; }
	    if( delegateName != null ) { menuItem.Click += delegateName; }
        mn.Items.Add( menuItem );
        return menuItem;
    }
}
}
