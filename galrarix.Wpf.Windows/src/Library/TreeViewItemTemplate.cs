/*
 * Builds tree view items that show a 16 by 16 icon beside a text. GetTemplate returns a data
 * template that binds an Image and a TextBlock to the bound object's icon and description.
 * TreeViewWithIcons instead builds its header directly and resolves its icon by key from an
 * ImageListItem list through ImageList.Find.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace galrarix.Wpf.Windows.Library
{
public class TreeViewItemTemplate {
    /// <summary>
    /// The bindings need public properties named icon and description on the data object, because
    /// WPF binding paths resolve properties, not fields.
    /// </summary>
    public static DataTemplate GetTemplate()
    {
        //  ----------------------------------------
        //  create passive formattedtext template

        FrameworkElementFactory stackPanel = new FrameworkElementFactory( typeof( StackPanel ) );
        stackPanel.SetValue( StackPanel.OrientationProperty, Orientation.Horizontal );

        FrameworkElementFactory image = new FrameworkElementFactory( typeof( Image ) );
        image.Name = "imageBox";
        image.SetValue( Image.SourceProperty, new System.Windows.Data.Binding( "icon" ) );
        image.SetValue( FrameworkElement.WidthProperty, 16.0 );            
        image.SetValue( FrameworkElement.HeightProperty, 16.0 );

        FrameworkElementFactory text = new FrameworkElementFactory( typeof( TextBlock ) );
        text.Name = "txOutputValue1";
        text.SetBinding( TextBlock.TextProperty, new System.Windows.Data.Binding( "description" ) );
        
        stackPanel.AppendChild(image);
        stackPanel.AppendChild(text);

        DataTemplate template = new DataTemplate() { VisualTree = stackPanel };
        return template;
    }
}

public class TreeViewWithIcons : TreeViewItem
{
    public TextBlock textBlock;    
    public Image icon;
    public ImageListItem imageItem;
    public List<ImageListItem> imageList;
    private string _iconKey = "";

    public TreeViewWithIcons( string header, string iconKey, object tag, List<ImageListItem> imageList )
    {
        this.Tag = tag;

	    StackPanel stackPanel = new StackPanel();
	    stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

        // imageList must be assigned before iconKey below, because the iconKey setter looks the
        // key up in it. icon must also exist first, since the setter writes its Source.
        this.imageList = imageList;
        this.Header = stackPanel;

        this.icon = new Image();
        this.icon.Width = 16;
        this.icon.Height = 16;
        this.icon.VerticalAlignment = VerticalAlignment.Center;
        this.icon.Margin = new Thickness( 0, 0, 4, 0 );
        this.iconKey = iconKey;
        stackPanel.Children.Add( icon );

        this.textBlock = new TextBlock();
        this.textBlock.VerticalAlignment = VerticalAlignment.Center;
        this.textBlock.Text = header;
        stackPanel.Children.Add( this.textBlock );
    }

    public string iconKey
    {
        get { return _iconKey; }

        // With a non-empty key and a list set, imageItem becomes the found item. If the key is not
        // found, imageItem becomes null but the icon keeps its previous image. An empty key or a
        // missing list clears both, and a null value throws on Length.
        set
        {
            _iconKey = value;
            if( _iconKey.Length > 0 && imageList != null )
            {
                this.imageItem = galrarix.Wpf.Windows.Library.ImageList.Find( _iconKey, imageList );
                if( imageItem != null ) { this.icon.Source = imageItem.image; }
            }
            else {
                this.imageItem = null;
                this.icon.Source = null;
            }
        }
    }

    public string HeaderText { get { return this.textBlock.Text; } set { this.textBlock.Text = value; } }
}
}
