/*
 * Wraps a tab docking value so that a list shows its enum name through ToString.
 */
namespace galrarix.Wpf.Windows.QueryReport
{
public class SettingsWindowTabDock {
    public ReportDetailsPack.TabDocking dock;

    public SettingsWindowTabDock( ReportDetailsPack.TabDocking dock ) { this.dock = dock; }

    public override string ToString() { return this.dock.ToString(); }
}
}
