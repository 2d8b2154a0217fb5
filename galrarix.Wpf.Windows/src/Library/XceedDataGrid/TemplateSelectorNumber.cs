/*
 * Formats numeric cells right-aligned, using a format mask chosen by category. It can optionally
 * use es-ES separators and show negative values in red.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;

using galrarix.Library;

namespace galrarix.Wpf.Windows.Library.XceedDataGrid
{
public class TemplateSelectorNumber : DataTemplateSelector
{
    public enum Category : int { NumCurrency, NumDecimal, NumInteger, NumPercent };

    public bool showNegAsRed = false;
    public bool numberSepDecReversed = false;
    public string formatMask = "{0:g}";

    public TemplateSelectorNumber() { }

    /// <summary>
    /// The masks for 12345.5 in an en-US culture: NumCurrency "{0:N2}" gives "12,345.50",
    /// NumDecimal gives the same, and NumInteger gives "12,346". NumPercent applied to 0.125 gives
    /// "12.5%". Other integers cast to the enum fall to "{0:g}".
    /// </summary>
    public TemplateSelectorNumber( TemplateSelectorNumber.Category category )
    {
        switch( category )
        {
            case Category.NumCurrency : { this.formatMask = "{0:N2}"; break; }
            case Category.NumDecimal : { this.formatMask = "{0:#,##0.00}"; break; }
            case Category.NumInteger : { this.formatMask = "{0:#,##0}"; break; }
            case Category.NumPercent : { this.formatMask = "{0:0.0%}"; break; }
            default : { this.formatMask = "{0:g}"; break; }
        }
    }

    public override DataTemplate SelectTemplate( object item, DependencyObject container )
    {
        DataTemplate dataTemplate = new DataTemplate();
        FrameworkElementFactory factory = new FrameworkElementFactory( typeof( TextBlock ) );

        if( item != null )
        {
            // With es-ES the separators swap, so 12345.5 under "{0:N2}" shows "12.345,50".
            if( this.numberSepDecReversed ) { factory.SetValue( TextBlock.TextProperty, string.Format( new CultureInfo("es-ES"), this.formatMask, item ) ); }
            else { factory.SetValue( TextBlock.TextProperty, string.Format( CultureInfo.CurrentCulture, this.formatMask, item ) ); }

            // ValDecimal decides negativity apart from the formatting, so red applies only when it
            // returns a value below zero.
            if( this.showNegAsRed && galrarix.Library.Data.ValDecimal( item ) < 0 ) { factory.SetValue( TextBlock.ForegroundProperty, Brushes.Red ); }
        }
        else {
            factory.SetValue( TextBlock.TextProperty, "" );
        }

        factory.SetValue( FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right );

        dataTemplate.VisualTree = factory;
        dataTemplate.Seal();
        return dataTemplate;
    }
}
}
