/*
 * Gives a grid cell a TextBlock showing the item formatted with a composite format mask in the
 * current culture. If string.Format throws, for instance on a malformed mask, the text comes from
 * Strings.FormatObjectDate instead, and a null item gets empty text. Each call builds and seals a
 * new template that holds the text as a fixed value rather than a binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

using galrarix.Library;

namespace galrarix.Wpf.Windows.Library.XceedDataGrid
{
public class TemplateSelectorDate : DataTemplateSelector
{
    public string formatMask = "{0:yyyy-MM-dd}";

    public TemplateSelectorDate() { }

    public TemplateSelectorDate( string formatMask ) { this.formatMask = formatMask; }

    public override DataTemplate SelectTemplate( object item, DependencyObject container )
    {
        DataTemplate dataTemplate = new DataTemplate();
        FrameworkElementFactory factory = new FrameworkElementFactory( typeof( TextBlock ) );

        if( item != null )
        {
            try { factory.SetValue( TextBlock.TextProperty, string.Format( CultureInfo.CurrentCulture, this.formatMask, item ) ); }
            catch { factory.SetValue(TextBlock.TextProperty, Strings.FormatObjectDate( item, true, false ) ); }
        }
        else {
            factory.SetValue( TextBlock.TextProperty, "" );
        }

        dataTemplate.VisualTree = factory;
        dataTemplate.Seal();
        return dataTemplate;
    }
}
}
