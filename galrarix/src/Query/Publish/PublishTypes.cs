/*
 * Defines the XML-serializable settings that describe how a query is published as pivot, table,
 * chart-band and multi-item layout output. A Layout owns a list of LayoutItem panels and a
 * FormatText for its title. CalSpanFactor fills each item's unsaved spanFactor and spanGroup from
 * the saved fields, so it has to run again after items, spanColumns or columnCount change.
 * LayoutItem maps source and report types to and from display strings, and keeps names the enums
 * lack in extension fields. Layout and ChartBands copy themselves by writing to an XML string and
 * reading it back.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;

namespace galrarix.Query.Publish
{
    /// <summary>
    /// Pivot output settings; only enable is written as an XML attribute, and the other public
    /// fields become child elements.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishPivot")]
    public class Pivot
    {
        [XmlAttribute]
        public bool enable = true;
        public bool clearRepeating;
        public bool showTitle = true;
        public bool showDescription = true;
        public bool showPrompts = true;
        public bool showOptions = true;
        public bool showNavigation = true;

        public int pageRows = 20;
        public int pageCols = 10;
        public bool showTotalColumns = true;
        public bool showTotalRow = true;
        public int showSubTotalLevel = 99;

        /// <summary>
        /// Each map item is written as a repeated PublishPivotMapItem element directly under the
        /// pivot, with no wrapping list element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("PublishPivotMapItem")]
        public List<PivotMapItem> items = new List<PivotMapItem>();
    }

    /// <summary>
    /// One panel of a Layout: source names what is shown, sourceType what kind of thing it is, and
    /// reportType how it is rendered.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishLayoutItem")]
    public class LayoutItem
    {
        /// <summary>
        /// The member names are the stored and displayed strings, because the get, set and list
        /// methods below all work on ToString() of these names. Default is 0, so an unset field
        /// reads as Default.
        /// </summary>
        public enum ReportType
        {
            Default = 0,
            Table,
            Chart,
            Pivot,
            Rss,
            Atom,
            TableBasic,
            TableCustom,
            SilverLight,
            Excel,
        };

        public enum SourceType
        {
            Report,
            EntryForm,
            Other,
        };

        /// <summary>
        /// No initializer, so a new item starts as Report, the enum's zero member.
        /// </summary>
        [XmlAttribute]
        public SourceType sourceType;

        [XmlAttribute]
        public ReportType reportType = ReportType.Default;

        [XmlAttribute]
        public string source = "";

        [XmlAttribute]
        public float zoom = 1.0f;

        [XmlAttribute]
        public bool refreshOnSubmit;

        [XmlAttribute]
        public bool spanColumns;

        [XmlAttribute]
        public bool onSubmit = false;

        [XmlAttribute]
        public int width;

        [XmlAttribute]
        public int height;

        [XmlAttribute]
        public bool showScrollBars;

        public bool promptOnly;
        public bool rowSelect;

        public string title = "";
        public string args = "";
        /// <summary>
        /// Holds DashPage or Page when sourceType is Other; reportTypeExt holds report type names
        /// that have no ReportType member.
        /// </summary>
        public string sourceTypeExtension = "";
        public string reportTypeExt = "";
        public int rowSelectLevel = 1;
        public string security = "";

        /// <summary>
        /// Computed by Layout.CalSpanFactor and excluded from XML, so a freshly read item has 1 and
        /// 0 until that method runs.
        /// </summary>
        [XmlIgnore]
        public int spanFactor = 1;

        [XmlIgnore]
        public int spanGroup = 0;

        public LayoutItem()
        {
        }

        public LayoutItem(SourceType sourceType, ReportType reportType, string source)
        {
            this.sourceType = sourceType;
            this.reportType = reportType;
            this.source = source;
        }

        /// <summary>
        /// Matches the value against the known names, ignoring spaces and case, so "entry form"
        /// sets EntryForm. The extension is cleared first, so a value that matches nothing leaves
        /// sourceType unchanged but drops any earlier DashPage or Page.
        /// </summary>
        public void SourceTypeSet(string value)
        {
            sourceTypeExtension = "";
            if (value.Replace(" ", "").Equals(SourceType.Report.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                this.sourceType = SourceType.Report;
                return;
            }
            if (value.Replace(" ", "").Equals(SourceType.EntryForm.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                this.sourceType = SourceType.EntryForm;
                return;
            }
            if (value.Replace(" ", "").Equals(SourceType.Other.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                this.sourceType = SourceType.Other;
                return;
            }
            // DashPage and Page have no enum member, so they are kept as Other plus an extension,
            // which SourceTypeGet returns in place of "Other".
            if (value.Replace(" ", "").Equals("DashPage", StringComparison.OrdinalIgnoreCase))
            {
                this.sourceType = SourceType.Other;
                this.sourceTypeExtension = "DashPage";
                return;
            }
            if (value.Replace(" ", "").Equals("Page", StringComparison.OrdinalIgnoreCase))
            {
                this.sourceType = SourceType.Other;
                this.sourceTypeExtension = "Page";
                return;
            }
        }

        /// <summary>
        /// Inverse of SourceTypeSet: "dash page" set earlier comes back as "DashPage", and plain
        /// Other with no extension comes back as "Other".
        /// </summary>
        public string SourceTypeGet()
        {
            switch (sourceType)
            {
                case SourceType.Report:
                    return SourceType.Report.ToString();
                case SourceType.EntryForm:
                    return SourceType.EntryForm.ToString();
                case SourceType.Other:
                    if (this.sourceTypeExtension.Length > 0)
                        return this.sourceTypeExtension;
                    return SourceType.Other.ToString();
            }
            // Reached only for integer values cast to SourceType that match no member.
            return SourceType.Other.ToString();
        }

        /// <summary>
        /// A non-empty reportTypeExt takes precedence over the enum name. In caption mode a space
        /// is added after Page, Table and Menu, then doubled spaces are collapsed and the ends
        /// trimmed. For example, TableBasic gives "Table Basic", PageHTML gives "Page HTML", and
        /// Table gives "Table " trimmed to "Table".
        /// </summary>
        public string ReportTypeGet(bool captionMode)
        {
			string result = reportType.ToString();
            if (this.reportTypeExt != null && this.reportTypeExt.Length > 0)
                result = this.reportTypeExt;
            if ( captionMode )
            {
                result = result.Replace("Page", "Page ").Replace("Table", "Table ").Replace("Menu", "Menu ").Replace("  ", " ").Trim();
            }
			return result;
        }

        /// <summary>
        /// Resets both fields, then compares each enum name in lower case with the value stripped
        /// of spaces, so "Table Basic" sets TableBasic. The loop variable shadows the field, which
        /// is why the assignment goes through this. A name with no match, such as "Table Grid",
        /// leaves reportType at Default and stores "TableGrid" in reportTypeExt.
        /// </summary>
        public void ReportTypeSet(string value)
        {
            reportType = ReportType.Default;
			reportTypeExt = "";
            foreach (ReportType reportType in Enum.GetValues(typeof(ReportType)))
            {
                if (reportType.ToString().ToLower().Equals(value.Replace(" ", "").ToLower()))
                {
                    this.reportType = reportType;
                    return;
                }
            }
			this.reportTypeExt = value.Replace(" ", "").Trim();
        }

		/// <summary>
		/// Builds the selectable captions: every enum name, spaced after Page and Table, followed
		/// by fixed names that ReportTypeSet will store in reportTypeExt.
		/// </summary>
		public List<string> ReportTypeListGet()
		{
            Array values = Enum.GetValues(typeof(ReportType));
            List<string> buffer = new List<string>();
            foreach (ReportType reportType in values)
            {
                string item = reportType.ToString();
                item = item.Replace("Page", "Page ").Replace("Table", "Table ").Replace("  ", " ").Trim();
                buffer.Add(item);
            }
            buffer.Add("Table Grid");
            buffer.Add("Page PDF");
            buffer.Add("Page HTML");

			buffer.Add("Menu Horizontal");
			buffer.Add("Menu Vertical");
			buffer.Add("Menu Tree");
			buffer.Add("Menu Panel");
			buffer.Add("Menu Scroll View");
            return buffer;
		}
    }

    /// <summary>
    /// Text styling; colors and font are kept as strings, and alignment defaults to Center.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishFormatText")]
    public class FormatText
    {
        public enum Alignment
        {
            Left,
            Center,
            Right
        };

        [XmlAttribute]
        public float fontSize;

        [XmlAttribute]
        public string fontName = "";

        [XmlAttribute]
        public string foreColor = "";

        [XmlAttribute]
        public string backColor = "";

        [XmlAttribute]
        public Alignment align = Alignment.Center;
    }

    [Serializable]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishLayout")]
    public class Layout
    {
        public enum Orientation
        {
            Top,
            Left,
            Right,
            Bottom
        };

        public enum Style
        {
            Tab,
            Dashboard
        };

        [XmlAttribute]
        public bool enable;

        [XmlAttribute]
        public Orientation orientation;

        /// <summary>
        /// Only the Dashboard style groups items into rows in CalSpanFactor; Tab leaves items
        /// untouched.
        /// </summary>
        [XmlAttribute]
        public Style style = Style.Dashboard;

        /// <summary>
        /// Largest number of non-spanning items that CalSpanFactor puts in one group.
        /// </summary>
        [XmlAttribute]
        public int columnCount = 1;

        [XmlAttribute]
        public string title = "";

        public FormatText titleFormat = new FormatText();

        public string splitOnFilterName = "";

        public bool splitBasedOnLookup = false;

        /// <summary>
        /// An empty System.Drawing.Color until one is assigned.
        /// </summary>
        public Color backcolor = new Color();

        public int fontSize = 0;

        public int height = 0;

        [XmlElement("PublishLayoutItem")]
        public List<LayoutItem> items = new List<LayoutItem>();

        /// <summary>
        /// Number of groups found by the last CalSpanFactor call, which is 0 for the Tab style.
        /// </summary>
        [XmlIgnore]
        public int spanGroupCount = 0;

        /// <summary>
        /// Copies by writing this layout to an XML string and reading it back, so the copy holds
        /// whatever that string carries.
        /// </summary>
        public Layout Clone()
        {
            string buffer = galrarix.Library.Serialize.XmlStringWrite(this);
            return (Layout)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        /// <summary>
        /// Walks the items in order. An item with spanColumns gets a group of its own with factor
        /// 1. Otherwise the run of consecutive non-spanning items starting there, capped at
        /// columnCount, forms one group, and every item in it gets the run length as spanFactor.
        /// Example with columnCount 2 and items A, B, C (spanning), D: A and B go to group 0 with
        /// factor 2, C to group 1 with factor 1, D to group 2 with factor 1, and spanGroupCount is
        /// 3.
        /// </summary>
        public void CalSpanFactor()
        {
            int spanGroup = 0;
            if (style == Layout.Style.Dashboard)
            {
                int span = -1;
                for (int i = 0; i < items.Count; i++)
                {
                    span++;
                    items[i].spanFactor = 1;
                    items[i].spanGroup = spanGroup;
                    if (items[i].spanColumns)
                    {
                        spanGroup++;
                    }
                    else
                    {
                        int spanFactor = 0;
                        int last = 0;
                        // Stops before a spanning item, which is not included, or once the run
                        // reaches columnCount. When columnCount is 0 or less, every run stops
                        // after one item.
                        for (int j = i; j < items.Count; j++)
                        {
                            if (items[j].spanColumns)
                            {
                                break;
                            }
                            spanFactor++;
                            if (spanFactor >= this.columnCount)
                            {
                                last = j;
                                break;
                            }
                            last = j;
                        }
                        for (int j = i; j <= last; j++)
                        {
                            items[j].spanFactor = spanFactor;
                            items[j].spanGroup = spanGroup;
                        }
                        // Jumps to the run's last item so that the outer i++ resumes after the
                        // group.
                        i = last;
                        spanGroup++;
                    }
                }
            }
            this.spanGroupCount = spanGroup;
        }
    }

    [Serializable]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishTable")]
    public class Table
    {
        [XmlAttribute]
        public bool enable = true;
        public int marginWidth = -1;

        public bool showTitle = true;
        public bool showPrompts = true;
        public bool showDescription = true;

        public bool showHeaderRow = true;
        public bool showTableBorder = true;
        public bool showTableColumnBorder = true;
        public bool showTableColHeaderBorder = true;
        public bool showTotalRow = true;
        public bool showTableRowSelect = true;
        public string showTotalCaption = "Total:";
        public bool freezeHeaderRow = false;
        public int alternatingRow = 1;
        public int width = 0;
        public int height = 0;
        public bool scrollHorz = false;
        public bool scrollVert = false;
        public int fontSize = 0;
        public FormatText.Alignment alignContent = FormatText.Alignment.Left;
        public int rowLimit = 50000;
		public int pageSize = 20;
		public bool removePadding = false;
		public int refreshSeconds = 0;
		public string detailsSubReport = "";

        public ReportStyle style;
        public ReportStyle style2;
        public Color backcolor;
        public Color totalRowBackcolor;
        public Color headerRowBackcolor;
        public Color subTotRowBc1;
        public Color subTotRowBc2;
        public Color subTotRowBc3;
        public Color subTotRowBc4;
        public Color subTotRowBc5;

		/// <summary>
		/// Returns the caption unchanged when there is no translation, the caption already holds
		/// the {_DictJsTableTotal} placeholder, or no language code is given. Only default-style
		/// captions are replaced. "Total:" or an empty caption becomes the translation plus ":",
		/// other casings of "Total:" such as "TOTAL:" become the upper-cased translation plus ":",
		/// and "Total" without a colon maps the same way without it. Any custom caption is kept.
		/// </summary>
		public string ShowTotalCaptionTranslate(string languageCode, string transDefaultTotal)
		{
			string result = showTotalCaption;

			if (transDefaultTotal.Length == 0)
				return result;

			if (result.Contains("{_DictJsTableTotal}"))
				return result;

			if( languageCode.Length > 0 )
				{
				if (this.showTotalCaption.Equals("Total:") || this.showTotalCaption.Length == 0)
					result = transDefaultTotal + ":";
				else if (this.showTotalCaption.Equals("Total:", StringComparison.OrdinalIgnoreCase))
					result = transDefaultTotal.ToUpper() + ":";
				else if (this.showTotalCaption.Equals("Total"))
					result = transDefaultTotal;
				else if (this.showTotalCaption.Equals("Total", StringComparison.OrdinalIgnoreCase))
					result = transDefaultTotal.ToUpper();
				}
			return result;
		}

        /// <summary>
        /// Without a frozen header row this only chooses the caller's height if it is positive,
        /// else the stored height, and changes nothing. With a frozen header it forces vertical
        /// scrolling and saves the chosen height into height. When neither height is positive, the
        /// height follows pageSize: 20000 for a grid with no page size, 800 for none, 300 up to 5,
        /// 600 up to 10, 900 from 25, and 800 otherwise (e.g. 20).
        /// </summary>
        public int HeightAdjusted(int tableHeight, bool isTableGrid)
        {
            if (!this.freezeHeaderRow)
            {
                if( tableHeight <= 0 )
                    return this.height;
                return tableHeight;
            }

            if( tableHeight <= 0 )
                tableHeight = height;
            scrollVert = true;
            if( tableHeight <= 0 )
            {
                tableHeight = 800;                
                int adjustPageSize = pageSize;
                if (adjustPageSize <= 0 && isTableGrid )
                    tableHeight = 20000;
                else if( adjustPageSize <= 0 )
                    tableHeight = 800;
                else if (adjustPageSize <= 5)
                    tableHeight = 300;
                else if (adjustPageSize <= 10)
                    tableHeight = 600;
                else if (adjustPageSize >= 25)
                    tableHeight = 900;
                this.height = tableHeight;
                return tableHeight;
            }
            height = tableHeight;
            return tableHeight;
        }
    }

    /// <summary>
    /// A colored value range from min to max, drawn at opacity 0.5 unless set otherwise.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishChartBandItem")]
    public class ChartBandItem
    {
        public Color color;
        public double min;
        public double max;
        public double opacity = 0.5;

        public ChartBandItem()
        { }

        public ChartBandItem(Color color, double min, double max)
        {
            this.color = color;
            this.max = max;
            this.min = min;
        }
    }

    [Serializable]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishChartBands")]
    public class ChartBands
    {

        public List<ChartBandItem> items = new List<ChartBandItem>();

        /// <summary>
        /// Drops bands whose min and max are both 0. The loop runs backwards so RemoveAt does not
        /// shift items not yet checked.
        /// </summary>
        public void CleanList()
        {
            try
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].max == 0 && items[i].min == 0)
                    { items.RemoveAt(i); }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns a new instance and leaves this one unchanged; an empty string yields an empty
        /// band list.
        /// </summary>
        public ChartBands SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new ChartBands();
            return (ChartBands)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Copies through the same XML string round trip that SerializeStringWrite and
        /// SerializeStringRead use.
        /// </summary>
        public ChartBands Clone()
        {
            string buffer = this.SerializeStringWrite();
            return SerializeStringRead(buffer);
        }
    }
}
