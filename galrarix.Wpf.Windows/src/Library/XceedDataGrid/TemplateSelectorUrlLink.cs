/*
 * Shows link-like cell values as text. An HTML anchor appears as its inner text in blue, and a
 * value containing "galrarix.Wpf.Applications." shows just "Drill". Other values go through
 * Strings.FormatObjectDate and turn blue when they start with http or file in any case. Exceptions
 * fall back to FormatObjectDate, and a null item gets empty text.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace galrarix.Wpf.Windows.Library.XceedDataGrid
{
public class TemplateSelectorUrlLink : DataTemplateSelector
{
    public TemplateSelectorUrlLink() { }

    public override DataTemplate SelectTemplate( object item, DependencyObject container )
    {
        DataTemplate dataTemplate = new DataTemplate();
        FrameworkElementFactory factory = new FrameworkElementFactory( typeof( TextBlock ) );

        if( item != null )
        {
            try
            {
                string s = item.ToString();

                // handle html href link
                // show just cell text not full href string

                if( s.StartsWith( "<" ) && s.ToLower().Contains( "</a>" ) )
                {
                    // Entry needs only a leading "<" and a closing tag in either case. The search
                    // tries the lower-case tag, then the upper-case one, and rest is shown as the
                    // cell text.
                    string block, rest;
                    if( !galrarix.Library.Strings.FindBlock( ">", "</a>", ref s, out block, out rest ) )
                    {
                        galrarix.Library.Strings.FindBlock( ">", "</A>", ref s, out block, out rest );
                    }

                    factory.SetValue( TextBlock.TextProperty, rest );
                    factory.SetValue( TextBlock.ForegroundProperty, Brushes.Blue );
                    dataTemplate.VisualTree = factory;
                    dataTemplate.Seal();
                    return dataTemplate;
                }

                //  if its a drill or url link  

                if( s.Contains( "galrarix.Wpf.Applications." ) )
                {
                    factory.SetValue( TextBlock.TextProperty, "Drill" );
                }
                else {
                    factory.SetValue( TextBlock.TextProperty, galrarix.Library.Strings.FormatObjectDate( item, true, false ) );
                }

                // The lower-case comparison means "HTTP" and "File" prefixes also turn blue. The
                // colour does not depend on which text branch ran above, so a drill value starting
                // with http is blue too.
                if( s.ToLower().StartsWith( "http" ) )
                {
                    factory.SetValue( TextBlock.ForegroundProperty, Brushes.Blue );
                }

                if( s.ToLower().StartsWith( "file" ) )
                {
                    factory.SetValue( TextBlock.ForegroundProperty, Brushes.Blue );
                }

                dataTemplate.VisualTree = factory;
                dataTemplate.Seal();
            }
            catch
            {
                factory.SetValue( TextBlock.TextProperty, galrarix.Library.Strings.FormatObjectDate( item, true, false ) );
                dataTemplate.VisualTree = factory;
                dataTemplate.Seal();
            }
        
        }
        else {
            factory.SetValue( TextBlock.TextProperty, "" );
            dataTemplate.VisualTree = factory;
            dataTemplate.Seal();
        }

        return dataTemplate;
    }
}
}
