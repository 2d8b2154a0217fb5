/*
 * Pairs an extract mode with its caption; ToString returns the caption, so list controls display
 * it.
 */
namespace galrarix.Wpf.Windows.QueryReport
{
public class SettingsExtractMode
{
    public ReportDetailsSettings.ExtractMode extractMode;
    public string description = "";

    public SettingsExtractMode( ReportDetailsSettings.ExtractMode extractMode, string description ) { this.extractMode = extractMode; this.description = description; }

    public override string ToString() { return this.description; }
}
}
