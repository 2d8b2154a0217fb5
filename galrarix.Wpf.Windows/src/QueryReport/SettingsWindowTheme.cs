/*
 * Pairs a settings object with a theme for a picker. ToString shows the theme name with
 * underscores as spaces, and Set hands the grid to the settings object's Set.
 */
using Xceed.Wpf.DataGrid;

namespace galrarix.Wpf.Windows.QueryReport
{
public class SettingsWindowTheme {
    public ReportDetailsSettings settings;
    public ReportDetailsSettings.Theme theme;

    public SettingsWindowTheme( ReportDetailsSettings settings, ReportDetailsSettings.Theme theme ) { this.settings = settings; this.theme = theme; }

    public override string ToString() { return theme.ToString().Replace( "_", " " ); }

    public void Set( DataGridControl dgx ) { settings.Set( dgx ); }
}
}
