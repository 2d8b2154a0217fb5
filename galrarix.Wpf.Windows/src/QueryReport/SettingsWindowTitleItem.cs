/*
 * Wraps a title item so that a list shows its position name with underscores turned into spaces.
 */
namespace galrarix.Wpf.Windows.QueryReport
{
public class SettingsWindowTitleItem {
    public ReportDetailsTitleItem title = new ReportDetailsTitleItem();

    public SettingsWindowTitleItem( ReportDetailsTitleItem title ) { this.title = title; }

    public override string ToString() { return title.position.ToString().Replace( "_", " " ); }
}
}
