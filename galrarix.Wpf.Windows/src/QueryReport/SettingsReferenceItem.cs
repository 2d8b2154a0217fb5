/*
 * Pairs a tag with a caption; ToString returns the caption, so list controls show it.
 */
namespace galrarix.Wpf.Windows.QueryReport
{
public class SettingsReferenceItem {
    public string tag = "";
    public string description = "";

    public SettingsReferenceItem( string tag, string description ) { this.tag = tag; this.description = description; }

    public override string ToString() { return this.description; }
}
}
