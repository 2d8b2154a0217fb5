/*
 * Renders a cell value of the form "_icon:key" as a 16 by 16 image from the standard icon set, and
 * shows any other value as text.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace galrarix.Wpf.Windows.Library.XceedDataGrid
{
public class TemplateSelectorIcon : DataTemplateSelector
{
    /// <summary>
    /// Holds the item found by the most recent icon lookup and is overwritten on each call.
    /// </summary>
    public ImageListItem _imageItem;
    public List<ImageListItem> _imageList;
    
    /// <summary>
    /// Each selector instance builds its own standard set, decoding every icon once at
    /// construction.
    /// </summary>
    public TemplateSelectorIcon() { _imageList = galrarix.Wpf.Windows.Library.ImageList.GetStandardSet(); }

    public override DataTemplate SelectTemplate( object item, DependencyObject container )
    {
        DataTemplate dataTemplate = new DataTemplate();

        // A null item returns an empty template that has no visual tree and is never sealed.
        if( item != null )
        {
            try
            {
                string s = item.ToString();
                if( s.StartsWith("_icon:") )
                {
                    // Replace removes every occurrence of the prefix, not only the leading one,
                    // before GroomWhiteSpace processes the key.
                    string iconKey = galrarix.Library.Strings.GroomWhiteSpace( s.Replace( "_icon:","" ) );
                    FrameworkElementFactory factory2 = new FrameworkElementFactory( typeof( Image ) );

                    this._imageItem = galrarix.Wpf.Windows.Library.ImageList.Find( iconKey, _imageList );
                    // For an unknown key the Image gets no source or size, so the cell shows
                    // nothing.
                    if( this._imageItem != null )
                    {
                        factory2.SetValue( FrameworkElement.WidthProperty, 16.0 );
                        factory2.SetValue( FrameworkElement.HeightProperty, 16.0 );
                        factory2.SetValue( System.Windows.Controls.Image.SourceProperty, _imageItem.image );
                    }

                    dataTemplate.VisualTree = factory2;
                    dataTemplate.Seal();
                    return dataTemplate;
                }

                FrameworkElementFactory factory = new FrameworkElementFactory( typeof( TextBlock ) );
                factory.SetValue( TextBlock.TextProperty, item.ToString() );

                dataTemplate.VisualTree = factory;
                dataTemplate.Seal();
            }
            catch
            {
                FrameworkElementFactory factory = new FrameworkElementFactory( typeof( TextBlock ) );
                factory.SetValue( TextBlock.TextProperty, galrarix.Library.Strings.FormatObjectDate( item, true, false ) );
            
                dataTemplate.VisualTree = factory;
                dataTemplate.Seal();
            }
        }
        else { return dataTemplate; }

        return dataTemplate;
    }
}
}
