/*
 * Shows a cell as plain text after stripping a leading image tag, and colours text that starts
 * with "http:" blue. Any exception on that path falls back to Strings.FormatObjectDate, and a null
 * item gets empty text.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace galrarix.Wpf.Windows.Library.XceedDataGrid
{
public class TemplateSelectorHtml : DataTemplateSelector
{
    public TemplateSelectorHtml() { }

    public override DataTemplate SelectTemplate( object item, DependencyObject container )
    {
        DataTemplate dataTemplate = new DataTemplate();
        FrameworkElementFactory factory = new FrameworkElementFactory( typeof( TextBlock ) );

        if( item != null )
        {
            try
            {
                string s = item.ToString();
                if( s.StartsWith( "<img src=" ) )
                {
                    string block, rest;
                    // Tries a single-quoted attribute first, then double quotes; whatever
                    // FindBlock returns in rest becomes the text shown.
                    if( !galrarix.Library.Strings.FindBlock( "'", "'", ref s, out block, out rest ) )
                    {
                        galrarix.Library.Strings.FindBlock( "\"", "\"", ref s, out block, out rest );
                    }

                    s = rest;
                }

                // The check is case-sensitive and needs the colon, so a value starting with
                // "https:" is not matched, because its fifth character is s. The text set in this
                // branch is replaced by s two lines later, so only the blue colour remains
                // visible.
                if( s.StartsWith( "http:" ) )
                {
                    factory.SetValue( TextBlock.TextProperty, galrarix.Library.Strings.FormatObjectDate( item, true, false ) );
                    factory.SetValue( TextBlock.ForegroundProperty, Brushes.Blue );
                }

                factory.SetValue( TextBlock.TextProperty, s );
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
