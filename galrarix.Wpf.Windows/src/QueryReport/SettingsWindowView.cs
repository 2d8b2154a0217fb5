/*
 * Lists a grid view choice and applies it. ToString shows the name with underscores as spaces, so
 * Card_3D reads "Card 3D". Set gives the grid a new Xceed view instance of the matching kind.
 */
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;

namespace galrarix.Wpf.Windows.QueryReport
{
public class SettingsWindowView {
    public ReportDetailsSettings.View view;

    public SettingsWindowView( ReportDetailsSettings.View view ) { this.view = view; }

    public override string ToString() { return view.ToString().Replace( "_", " " ); }

    public void Set( DataGridControl dgx )
    {
        switch( this.view )
        {
            case ReportDetailsSettings.View.Table : { dgx.View = new TableView(); break; }
            case ReportDetailsSettings.View.Card : { dgx.View = new CardView(); break; }
            case ReportDetailsSettings.View.Card_Compact : { dgx.View = new CompactCardView(); break; }
            case ReportDetailsSettings.View.Card_3D : { dgx.View = new CardflowView3D(); break; }
            // Values outside the named cases fall back to the table view.
            default : { dgx.View = new TableView(); break; }
        }
    }
}
}
