/*
 * Holds a set of report tabs plus their docking side and description, and saves or loads them as
 * XML from a file path or an http(s) URL. Loading builds a new pack, copies its fields into this
 * instance and calls Sync, so each item's settings and titles point back at their item.
 */
namespace galrarix.Wpf.Windows.QueryReport;

using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "QueryReport.Details", TypeName = "Pack")]
public class ReportDetailsPack
{
    public enum TabDocking
    {
        Top,
        Left,
        Right,
        Bottom
    }

    [XmlAttribute] public TabDocking tabDocking = TabDocking.Top;

    [XmlAttribute] public string description = "";

    [XmlElement("ReportItem")] public List<ReportDetailsItem> items = new();

    public ReportDetailsPack() { }

    public void SerializeFileWrite(string fileName)
    {
        galrarix.Library.Serialize.XmlFileWrite(fileName, this);
    }

    public void SerializeFileRead(string fileName)
    {
        if (fileName.ToLower().StartsWith("http://") || fileName.ToLower().StartsWith("https://"))
        {
            this.SerializeUrlRead(fileName);
            return;
        }

        var o = (ReportDetailsPack)galrarix.Library.Serialize.XmlFileRead(fileName, this.GetType());
        this.description = o.description;
        this.tabDocking = o.tabDocking;
        this.items = o.items;
        this.Sync();
    }

    public void SerializeUrlRead(string url)
    {
        XmlDocument doc = new();
        // DTDs are refused, so a document carrying a DOCTYPE fails to load instead of being
        // expanded.
        XmlReaderSettings readerSettings = new() { DtdProcessing = DtdProcessing.Prohibit };
        using (var reader = XmlReader.Create(url, readerSettings))
        {
            doc.Load(reader);
        }

        var o = (ReportDetailsPack)galrarix.Library.Serialize.XmlStringRead(doc.InnerXml, this.GetType());
        this.description = o.description;
        this.tabDocking = o.tabDocking;
        this.items = o.items;
        this.Sync();
    }

    public void Sync()
    {
        for (var i = 0; i < this.items.Count; i++)
        {
            this.items[i].Sync();
        }
    }

    /// <summary>
    /// Fields marked XmlIgnore are not carried over, and the copy's item links stay unset until
    /// Sync runs.
    /// </summary>
    public ReportDetailsPack Clone() =>
        (ReportDetailsPack)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Serialize.XmlStringWrite(this),
            this.GetType());
}
