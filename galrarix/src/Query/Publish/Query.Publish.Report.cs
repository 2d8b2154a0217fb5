/*
 * Holds how a published query is shown by default: prompt layout flags, colours and the default
 * view. The view is spread over two fields: defaultType for the enum views, and defaultTypeExt for
 * extended views such as page outputs, table grid, menus, filter panes and spreadsheet. A
 * non-empty defaultTypeExt wins over defaultType when reading. DefaultTypeSet turns a caption or
 * code into those two fields, DefaultTypeGetCurrent turns them back into a caption, and
 * DefaultTypeGetList supplies the captions to choose from. PivotMapItem pairs a pivot area with a
 * code path.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
    [Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishReportDefault")]
    public class Report
    {
        /// <summary>
        /// Base views. TableBasic, Rss, Atom and SilverLight are left out of the enum loop in
        /// DefaultTypeGetList and added there as fixed captions instead.
        /// </summary>
        public enum DefaultType
        {
            Table,
            Chart,
            Pivot,
            Rss,
            Atom,
            TableBasic,
            SilverLight
        }
        //
        [XmlAttribute()]
        public bool enable = true;
        public bool showPrompts = true;
        public bool showPromptTitle = true;
        public bool promptRemovePadding = false;
        public int promptFilterOptions = 0;
        public string promptBehaviour = "";
        public int promptWidth = 0;
        public bool promptMultiLine = true;
        public int promptItemsPerRow = 2;
        public string promptToLabel = "";
        public bool promptOnly = false;
        public bool submitByDefault = false;
        /// <summary>
        /// Read only when defaultTypeExt is empty; DefaultTypeSet resets it to Table whenever it
        /// stores an extended view.
        /// </summary>
        public DefaultType defaultType = DefaultType.Table;
        /// <summary>
        /// Empty means the enum view applies; otherwise holds a code such as "MenuTabTop", or any
        /// trimmed text that DefaultTypeSet did not recognize.
        /// </summary>
        public string defaultTypeExt = "";
        public bool useWin = false;
        public bool hidePromptOnSubmit = false;
        public string icons = "";
        public Scrolling promptScrolling;
        public Color backcolor;
        public Color backcolorTitle;
        public int fontSize;


        public Report()
        { }

        /// <summary>
        /// Builds a display caption. captionMode only changes TableBasic to "Table Basic" and Rss
        /// to "RSS Feed", and those two answers are returned before defaultTypeExt is looked at.
        /// Otherwise a known extended code maps to its caption and an unknown one is returned as
        /// stored. With no extended code, the enum name is returned, for example "Pivot", or
        /// "TableBasic" when captionMode is false.
        /// </summary>
        public string DefaultTypeGetCurrent(bool captionMode)
        {
            string ret = this.defaultType.ToString();
            if (captionMode)
            {
                if (this.defaultType == DefaultType.TableBasic)
                    return "Table Basic";
                if (this.defaultType == DefaultType.Rss)
                    return "RSS Feed";
            }
            //
            if (this.defaultTypeExt.Length != 0)
            {
                if (this.defaultTypeExt.Equals("PagePdf", StringComparison.OrdinalIgnoreCase))
                    return "Page PDF";
                if (this.defaultTypeExt.Equals("PageHtml", StringComparison.OrdinalIgnoreCase))
                    return "Page HTML";
                if (this.defaultTypeExt.Equals("Page", StringComparison.OrdinalIgnoreCase))
                    return "Page";
                if (this.defaultTypeExt.Equals("PageWord", StringComparison.OrdinalIgnoreCase))
                    return "Page Word";
                if (this.defaultTypeExt.Equals("PageExcel", StringComparison.OrdinalIgnoreCase))
                    return "Page Excel";
                if (this.defaultTypeExt.Equals("PageImage", StringComparison.OrdinalIgnoreCase))
                    return "Page Image";
                // Both the short and the long grid code give the same caption.
                if (this.defaultTypeExt.Equals("Grid", StringComparison.OrdinalIgnoreCase) 
                    || this.defaultTypeExt.Equals("TableGrid", StringComparison.OrdinalIgnoreCase))
                    return "Table Grid";
                if (this.defaultTypeExt.Equals("MenuTree", StringComparison.OrdinalIgnoreCase))
                    return "Menu Tree";
                if (this.defaultTypeExt.Equals("MenuTreeSlide", StringComparison.OrdinalIgnoreCase))
                    return "Menu Tree Slide";
                if (this.defaultTypeExt.Equals("MenuHorizontal", StringComparison.OrdinalIgnoreCase))
                    return "Menu Horizontal";
                if (this.defaultTypeExt.Equals("MenuHorizontalSlide", StringComparison.OrdinalIgnoreCase))
                    return "Menu Horizontal Slide";
                if (this.defaultTypeExt.Equals("MenuVertical", StringComparison.OrdinalIgnoreCase))
                    return "Menu Vertical";
                if (this.defaultTypeExt.Equals("MenuVerticalSlide", StringComparison.OrdinalIgnoreCase))
                    return "Menu Vertical Slide";
                if (this.defaultTypeExt.Equals("MenuPanel", StringComparison.OrdinalIgnoreCase))
                    return "Menu Panel";
                if (this.defaultTypeExt.Equals("MenuPanelSlide", StringComparison.OrdinalIgnoreCase))
                    return "Menu Panel Slide";
                if (this.defaultTypeExt.Equals("MenuScrollView", StringComparison.OrdinalIgnoreCase))
                    return "Menu Scroll View";
                // Tab captions use "Tabs" while codes use "Tab": "MenuTabTop" gives "Menu Tabs
                // Top", which DefaultTypeSet turns back into "MenuTabTop".
                if (this.defaultTypeExt.Equals("MenuTabTop", StringComparison.OrdinalIgnoreCase))
                    return "Menu Tabs Top";
                if (this.defaultTypeExt.Equals("MenuTabLeft", StringComparison.OrdinalIgnoreCase))
                    return "Menu Tabs Left";
                if (this.defaultTypeExt.Equals("MenuTabBottom", StringComparison.OrdinalIgnoreCase))
                    return "Menu Tabs Bottom";
                if (this.defaultTypeExt.Equals("MenuTabRight", StringComparison.OrdinalIgnoreCase))
                    return "Menu Tabs Right";
                // The plain "FilterPane" code is captioned as the left pane.
                if (this.defaultTypeExt.Equals("FilterPane", StringComparison.OrdinalIgnoreCase))
                    return "Filter Pane Left";
                if (this.defaultTypeExt.Equals("FilterPaneRight", StringComparison.OrdinalIgnoreCase))
                    return "Filter Pane Right";
                // The "Excel" code is shown as "Spreadsheet"; DefaultTypeSet accepts either word.
                if (this.defaultTypeExt.Equals("Excel", StringComparison.OrdinalIgnoreCase))
                    return "Spreadsheet";
                return this.defaultTypeExt;
            }
            return ret;
        }

        /// <summary>
        /// Tests the extended code only, without regard to case; defaultType is not consulted. The
        /// same holds for every DefaultTypeIs predicate below.
        /// </summary>
        public bool DefaultTypeIsExcel()
        {
            if (this.defaultTypeExt.Equals("Excel", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsPage()
        {
            if (this.defaultTypeExt.Equals("Page", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsPageHtml()
        {
            if (this.defaultTypeExt.Equals("PageHtml", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsPagePdf()
        {
            if (this.defaultTypeExt.Equals("PagePdf", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsPageWord()
        {
            if (this.defaultTypeExt.Equals("PageWord", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsPageExcel()
        {
            if (this.defaultTypeExt.Equals("PageExcel", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsPageImage()
        {
            if (this.defaultTypeExt.Equals("PageImage", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// Accepts "Grid" as well as the "TableGrid" code that DefaultTypeSet stores.
        /// </summary>
        public bool DefaultTypeIsTableGrid()
        {
            if (this.defaultTypeExt.Equals("TableGrid", StringComparison.OrdinalIgnoreCase)
                || this.defaultTypeExt.Equals("Grid", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// A prefix test, so both "FilterPane" and "FilterPaneRight" pass; detectIsRight narrows it
        /// to the right pane. When a query is given, its visible, non-obscured output columns must
        /// include names or captions starting with "header", "caption" and "filter", ignoring case.
        /// Example: HeaderText, CaptionText and FilterKey give true, while dropping FilterKey gives
        /// false. Without a query, or if the scan throws, the result is true.
        /// </summary>
        public bool DefaultTypeIsFilterPane(Query.Command.Item detectCustomDatasetInQuery = null, bool detectIsRight = false)
        {
            if (!this.defaultTypeExt.StartsWith("FilterPane", StringComparison.OrdinalIgnoreCase))
                return false;
            if (detectIsRight)
            {
                if (!this.defaultTypeExt.StartsWith("FilterPaneRight", StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            // Query
            try
            {
                if (detectCustomDatasetInQuery != null)
                {
                    bool header = false;
                    bool caption = false;
                    bool filter = false;
                    foreach (galrarix.Query.Command.OutputItem i in detectCustomDatasetInQuery.output.items)
                    {
                        if (!i.hidden && !i.IsObscured())
                        {
                            string name = i.name.ToLower();
                            string caption2 = name;
                            // A non-empty caption is checked alongside the column name, so either
                            // one can carry the prefix.
                            if (i.attributes != null && i.attributes.caption.Length > 0)
                                caption2 = i.attributes.caption.ToLower().Trim();
                            if (name.StartsWith("header") || caption2.StartsWith("header"))
                                header = true;
                            if (name.StartsWith("caption") || caption2.StartsWith("caption"))
                                caption = true;
                            if (name.StartsWith("filter") || caption2.StartsWith("filter"))
                                filter = true;
                        }
                    }
                    return (header && caption && filter);
                }
            }
            catch
            {
            }
            // Return True ...
            return true;
        }

        /// <summary>
        /// A prefix test covering all four tab positions.
        /// </summary>
        public bool DefaultTypeIsMenuTab()
        {
            if (this.defaultTypeExt.StartsWith("MenuTab", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuTabTop()
        {
            if (this.defaultTypeExt.Equals("MenuTabTop", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuTabBottom()
        {
            if (this.defaultTypeExt.Equals("MenuTabBottom", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuTabLeft()
        {
            if (this.defaultTypeExt.Equals("MenuTabLeft", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuTabRight()
        {
            if (this.defaultTypeExt.Equals("MenuTabRight", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuTree()
        {
            if (this.defaultTypeExt.Equals("MenuTree", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuTreeSlide()
        {
            if (this.defaultTypeExt.Equals("MenuTreeSlide", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuHorizontal()
        {
            if (this.defaultTypeExt.Equals("MenuHorizontal", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuHorizontalSlide()
        {
            if (this.defaultTypeExt.Equals("MenuHorizontalSlide", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuVertical()
        {
            if (this.defaultTypeExt.Equals("MenuVertical", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuVerticalSlide()
        {
            if (this.defaultTypeExt.Equals("MenuVerticalSlide", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuPanel()
        {
            if (this.defaultTypeExt.Equals("MenuPanel", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuPanelSlide()
        {
            if (this.defaultTypeExt.Equals("MenuPanelSlide", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public bool DefaultTypeIsMenuScrollView()
        {
            if (this.defaultTypeExt.Equals("MenuScrollView", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// Lists captions in a fixed order: the enum views Table, Chart and Pivot, with "Table
        /// Grid" and "Table Basic" placed right after Table, then the extended captions, and "RSS
        /// Feed", "Atom" and "SilverLight" last. Each entry is accepted by DefaultTypeSet.
        /// </summary>
        public List<string> DefaultTypeGetList(bool captionMode)
        {
            Array ev = Enum.GetValues(typeof(DefaultType));
            List<string> ret = new List<string>();
            foreach (DefaultType v in ev)
            {
                string i = v.ToString();
                // These four are skipped here because they are added as captions later in the
                // list.
                if (v != DefaultType.TableBasic && v != DefaultType.Rss && v != DefaultType.Atom && v != DefaultType.SilverLight)
                {
                    ret.Add(i);
                    if ((int)v == (int)DefaultType.Table)
                    {
                        ret.Add("Table Grid");
                        ret.Add("Table Basic");
                    }
                }
            }
            ret.Add("Page HTML");
            ret.Add("Page PDF");
            ret.Add("Spreadsheet");
            ret.Add("Filter Pane Left");
            ret.Add("Filter Pane Right");
            ret.Add("Menu Tree");
            ret.Add("Menu Tree Slide");
            ret.Add("Menu Horizontal");
            ret.Add("Menu Horizontal Slide");
            ret.Add("Menu Vertical");
            ret.Add("Menu Vertical Slide");
            ret.Add("Menu Panel");
            ret.Add("Menu Panel Slide");
            ret.Add("Menu Scroll View");
            ret.Add("Menu Tabs Top");
            ret.Add("Menu Tabs Left");
            ret.Add("Menu Tabs Right");
            ret.Add("Menu Tabs Bottom");
            ret.Add("RSS Feed");
            ret.Add("Atom");
            ret.Add(DefaultType.SilverLight.ToString());
            return ret;
        }

        /// <summary>
        /// Parses a caption or code into defaultType and defaultTypeExt. Both are reset first, so
        /// each call fully replaces the earlier choice, and an extended view always leaves
        /// defaultType as Table. Matching runs in order: the two special captions, then enum names
        /// ignoring case, then extended names with spaces removed and lowercased, and finally any
        /// other text, which is stored trimmed as its own extended code.
        /// </summary>
        public void DefaultTypeSet(string value)
        {
            this.defaultType = DefaultType.Table;
            this.defaultTypeExt = "";
            Array ev = Enum.GetValues(typeof(DefaultType));
            if (value.Equals("RSS Feed", StringComparison.OrdinalIgnoreCase))
            {
                this.defaultType = DefaultType.Rss;
                return;
            }
            if (value.Equals("Table Basic", StringComparison.OrdinalIgnoreCase))
            {
                this.defaultType = DefaultType.TableBasic;
                return;
            }
            // Enum names match ignoring case: "pivot" gives Pivot and "SilverLight" gives
            // SilverLight, both with an empty extended code.
            foreach (var v in ev)
            {
                if (v.ToString().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    this.defaultType = (DefaultType) v;
                    return;
                }
            }
            // Extended
            string value2 = value.Replace(" ", "").ToLower();
            // Example: "Page HTML" becomes "pagehtml" and stores "PageHtml".
            if (value2.Equals("pagehtml"))
            {
                this.defaultTypeExt = "PageHtml";
                return;
            }
            if (value2.Equals("pagepdf"))
            {
                this.defaultTypeExt = "PagePdf";
                return;
            }
            if (value2.Equals("pageexcel"))
            {
                this.defaultTypeExt = "PageExcel";
                return;
            }
            if (value2.Equals("pageword"))
            {
                this.defaultTypeExt = "PageWord";
                return;
            }
            if (value2.Equals("pageimage"))
            {
                this.defaultTypeExt = "PageImage";
                return;
            }
            if (value2.Equals("grid") || value2.Equals("tablegrid"))
            {
                this.defaultTypeExt = "TableGrid";
                return;
            }
            if (value2.Equals("menutree"))
            {
                this.defaultTypeExt = "MenuTree";
                return;
            }
            if (value2.Equals("menutreeslide"))
            {
                this.defaultTypeExt = "MenuTreeSlide";
                return;
            }
            if (value2.Equals("menuhorizontal"))
            {
                this.defaultTypeExt = "MenuHorizontal";
                return;
            }
            if (value2.Equals("menuhorizontalslide"))
            {
                this.defaultTypeExt = "MenuHorizontalSlide";
                return;
            }
            if (value2.Equals("menuvertical"))
            {
                this.defaultTypeExt = "MenuVertical";
                return;
            }
            if (value2.Equals("menuverticalslide"))
            {
                this.defaultTypeExt = "MenuVerticalSlide";
                return;
            }
            if (value2.Equals("menupanel"))
            {
                this.defaultTypeExt = "MenuPanel";
                return;
            }
            if (value2.Equals("menupanelslide"))
            {
                this.defaultTypeExt = "MenuPanelSlide";
                return;
            }
            if (value2.Equals("menuscrollview"))
            {
                this.defaultTypeExt = "MenuScrollView";
                return;
            }
            if (value2.Equals("filterpane") || value2.Equals("filterpaneleft"))
            {
                this.defaultTypeExt = "FilterPane";
                return;
            }
            if (value2.Equals("filterpaneright"))
            {
                this.defaultTypeExt = "FilterPaneRight";
                return;
            }
            // Tab captions use the plural "tabs". A code such as "MenuTabLeft" becomes
            // "menutableft", matches none of these, and is kept by the final fallback as
            // "MenuTabLeft".
            if (value2.Equals("menutabstop"))
            {
                this.defaultTypeExt = "MenuTabTop";
                return;
            }
            if (value2.Equals("menutabsbottom"))
            {
                this.defaultTypeExt = "MenuTabBottom";
                return;
            }
            if (value2.Equals("menutabsleft"))
            {
                this.defaultTypeExt = "MenuTabLeft";
                return;
            }
            if (value2.Equals("menutabsright"))
            {
                this.defaultTypeExt = "MenuTabRight";
                return;
            }
            if (value2.Equals("excel") || value2.Equals("spreadsheet"))
            {
                this.defaultTypeExt = "Excel";
                return;
            }
            // Unrecognized text is kept trimmed as the extended code; "Page", for instance, lands
            // here and is what DefaultTypeIsPage looks for.
            this.defaultTypeExt = value.Trim();
        }

    }

    /// <summary>
    /// Assigns a code path to one pivot area: slicer, columns, rows or measure.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishPivotMapItem")]
    public class PivotMapItem
    {
        public enum PivotMapCat
        {
            Slicer, Columns, Rows, Measure
        }
        //
        public PivotMapCat category;
        public string codePath = "";


        /// <summary>
        /// XmlSerializer requires a public parameterless constructor; the other constructor sets
        /// both fields at once.
        /// </summary>
        public PivotMapItem()
        {
        }

        public PivotMapItem(PivotMapCat category, string codePath)
        {
            this.category = category;
            this.codePath = codePath;
        }
    }
}
