/*
 * Holds a list of split items that can be serialized to XML in the Schema.Query namespace and
 * converted to and from a report details pack. ReportPackImport replaces the items with one per
 * pack entry and keeps a reference to each source pack item. ReportPackExport builds a new pack
 * from the items and reuses those references where they are present. Fields marked XmlIgnore, such
 * as the extraction flags, results and pack link, exist only at run time and are lost after a
 * serialize round trip.
 */
using galrarix.Library;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Types;
using galrarix.Query.Data;


namespace galrarix.Query.Split
{
    /// <summary>
    /// Split Item
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "SplitItem", Namespace = "Schema.Query")]
    public class Item
    {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        [XmlAttribute]
        public string value = "";

        [XmlAttribute]
        public string description = "";

        [XmlAttribute]
        public string tabHeader = "";

        [XmlAttribute]
        public string header = "";

        /// <summary>
        /// This field has neither XmlAttribute nor XmlIgnore, so it is serialized as a child
        /// element.
        /// </summary>
        public Query.Command.Item queryItem;

        [XmlIgnore]
        public bool manualExtract = false;

        [XmlIgnore]
        public bool extracted = false;

        [XmlIgnore]
        public Query.Data.Results ds;

        /// <summary>
        /// ReportPackImport sets this field. When it is present, ReportPackExport updates and
        /// returns this same object instead of a new one.
        /// </summary>
        [XmlIgnore]
        public Types.QueryReport.ReportDetailsItem reportPackItem;

        public Item()
        {
        }
    }

    /// <summary>
    /// Split List
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "SplitList", Namespace = "Schema.Query")]
    public class List
    {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        [XmlAttribute]
        public string title = "";

        [XmlAttribute]
        public string splitOnFilterName = "";

        [XmlAttribute]
        public int splitOnFilterIndex = -1;

        [XmlAttribute]
        public string splitOnFilterTitle = "";

        [XmlElement("SplitItem")]
        public List<Item> items = new List<Item>();

        /// <summary>
        /// These public fields carry no attributes, so XmlSerializer writes them as child elements.
        /// </summary>
        public string errorMessage = "";
        public string options = "";

        public Query.Command.Item parentQueryItem;
        public Query.Command.Item splitQueryItem;

        /// <summary>
        /// Gives positional access to items, and an out-of-range index throws as it does on
        /// List&lt;T&gt;. XmlIgnore keeps the indexer out of serialization.
        /// </summary>
        [XmlIgnore]
        public Query.Split.Item this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void ReportPackImport(Types.QueryReport.ReportDetailsPack reportPack)
        {
            // Existing items are discarded, so an import replaces the list rather than merging
            // into it.
            items.Clear();

            int i = 0;
            foreach (Types.QueryReport.ReportDetailsItem packItem in reportPack.items)
            {
                i += 1;
                Query.Split.Item item = new Item();
                item.tabHeader = packItem.tabHeader;
                item.value = packItem.tabHeader;
                item.manualExtract = packItem.settings.extractMode == Types.QueryReport.ReportDetailsSettings.ExtractMode.Manual;
                // The value mirrors the tab header. If the header is null or empty, the 1-based
                // position is used instead, so the third entry with no header becomes R3.
                if (string.IsNullOrEmpty(item.value)) { item.value = "R" + i; }
                item.queryItem = packItem.queryItem;
                item.reportPackItem = packItem;
                items.Add(item);
            }
        }

        public Types.QueryReport.ReportDetailsPack ReportPackExport()
        {
            Types.QueryReport.ReportDetailsPack reportPack = new Types.QueryReport.ReportDetailsPack();
            // The title maps to the pack description, but ReportPackImport does not read it back
            // into title.
            reportPack.description = title;

            foreach (Query.Split.Item item in items)
            {
                Types.QueryReport.ReportDetailsItem packItem = new Types.QueryReport.ReportDetailsItem();

                // Reusing the imported object keeps its other properties, but the original pack
                // item is modified in place.
                if (!(item.reportPackItem == null))
                {
                    packItem = item.reportPackItem;
                }

                packItem.tabHeader = item.tabHeader;
                // The mode defaults to Auto and switches to Manual only when manualExtract is set,
                // so it always mirrors the flag.
                packItem.settings.extractMode = Types.QueryReport.ReportDetailsSettings.ExtractMode.Auto;
                if (item.manualExtract)
                {
                    packItem.settings.extractMode = Types.QueryReport.ReportDetailsSettings.ExtractMode.Manual;
                }

                // The query is cloned so the pack does not share it with this item. Every item
                // therefore needs a non-null queryItem at this point.
                packItem.queryItem = item.queryItem.Clone();
                reportPack.items.Add(packItem);
            }

            return reportPack;
        }
    }
}
