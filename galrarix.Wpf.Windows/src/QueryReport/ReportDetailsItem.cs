/*
 * Describes one report tab: its query item, grid settings and titles, held as XML-serializable
 * fields, while the parent link and run-time fields are marked XmlIgnore and left out of the XML.
 * Sync points the settings and title back at this item, and Clone copies the item through an XML
 * round trip.
 */
namespace galrarix.Wpf.Windows.QueryReport;

using System;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "QueryReport.Details", TypeName = "Item")]
public class ReportDetailsItem
{
    [XmlAttribute] public string tabHeader = "";

    [XmlIgnore] public ReportDetailsItem? parent;
    public galrarix.Query.Command.Item queryItem = new();
    public ReportDetailsSettings settings = new();
    public ReportDetailsTitleList title = new();
    [XmlIgnore] public Guid userSessionID = new();
    [XmlIgnore] public galrarix.Query.Data.Results? rs;
    /// <summary>
    /// A fresh id comes from each construction, so a cloned or deserialized copy gets its own id
    /// rather than the source's.
    /// </summary>
    [XmlIgnore] public Guid id = Guid.NewGuid();

    public ReportDetailsItem() { }

    public ReportDetailsItem(Guid userSessionID, galrarix.Query.Command.Item queryItem, ReportDetailsItem parent)
    {
        this.userSessionID = userSessionID;
        this.queryItem = queryItem;
        this.parent = parent;
        this.Sync();
    }

    public void Sync()
    {
        this.settings.parent = this;
        this.title.parent = this;
    }

    public ReportDetailsItem Clone()
    {
        var buffer = this.SerializeStringWrite();
        return this.SerializeStringRead(buffer);
    }

    public ReportDetailsItem SerializeStringRead(string buffer) =>
        (ReportDetailsItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());

    public string SerializeStringWrite() => galrarix.Library.Serialize.XmlStringWrite(this);
}
