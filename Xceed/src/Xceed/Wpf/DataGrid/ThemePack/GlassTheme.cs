/*
 * A theme with no members of its own, whose TargetView attributes mark it for table, card and
 * compact card views.
 */
using System.Windows;

using Xceed.Wpf.DataGrid.Views;

namespace Xceed.Wpf.DataGrid.ThemePack
{
  [TargetView( typeof( TableView ) )]
  [TargetView( typeof( CardView ) )]
  [TargetView( typeof( CompactCardView ) )]
  public class GlassTheme : Theme
  {
    #region Constructors
    public GlassTheme()
      : base()
    { }
    #endregion
  }
}
