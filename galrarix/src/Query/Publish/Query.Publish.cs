/*
 * Holds the publishing settings of a query as plain objects that XmlSerializer can write and read:
 * chart display options, feed column mappings, result caching and access security. Chart packs its
 * map layer options into one tagged string, which MapAttrSet writes and MapAttrGet reads back one
 * value at a time. Chart also translates between the ChartType enum, free-text chart names and
 * canonical chart codes. Feed and Security each own a list of child items that serializes as
 * repeated elements. Cache decides from a last-extraction time whether results must be rebuilt.
 * Security stores two secrets encrypted with keys derived from its own ID, so that ID must be
 * settled before either secret is written or read.
 */
using System;
using galrarix.Library;

namespace galrarix.Query.Publish
{
        /// <summary>
        /// Chart settings for a published query, kept entirely in public fields so XmlSerializer
        /// writes each one under the type name QueryPublishChart. Fields are written as child
        /// elements unless marked XmlAttribute. Numeric fields start at zero and most show flags
        /// start at true, so a freshly constructed chart has every part switched on.
        /// </summary>
        [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishChart")]
        [System.Serializable()]
        public class Chart
        {
                public bool showCurrencySymbol = false;
                public bool showAxisDataShowValues = false; // show popup values on the data axis (hover effect)
                public int width = 0;
                public int height = 0;
                public bool colorsFlat = false;
                public bool customColorsEnabled = false;
                public int categoryTitleSize = 0;
                public Color categoryTitleColor;
                public int categoryLabelSize = 0;
                public Color categoryLabelColor;

                public int marginTop = 0;
                public int marginBottom = 0;
                public int marginLeft = 0;
                public int marginRight = 0;

                public int dataTitleSize = 0;
                public Color dataTitleColor;

                public int dataLabelSize = 0;
                public Color dataLabelColor;

                public int dataValueSize = 0;
                public Color dataValueColor;

                public int scaleDecPlaces = 0;

                public int dataWidth = 0;
                public int lineThick = 0;
                
                public int refreshSeconds = 0;

                public bool dataScaleOnMinValue = false;

                public ChartDataColors dataColours = ChartDataColors.Default;
                public Color backColor;

                /// <summary>
                /// The coarse chart kind; ChartTypeConvertToCode consults it only when chartTypeExt
                /// is empty or names no chart it recognises.
                /// </summary>
                public ChartType chartType;
                public ChartLegendPosition legendPosition;
                public int legendFontSize = 0;
                public Color legendFontColor;

                public double addZoom = 0d;

                /// <summary>
                /// The only Chart field marked XmlAttribute, so enable is written on the chart
                /// element itself while every other field becomes a child element.
                /// </summary>
                [System.Xml.Serialization.XmlAttribute]
                public bool enable = true;
                /// <summary>
                /// Defaults to 2000 rows here, while Feed.rowLimit defaults to 500; the two limits
                /// are set independently.
                /// </summary>
                public int rowLimit = 2000;
                public bool showPrompts = true;
                public bool showTitle = true;
                public bool showDescription = true;
                public bool showLegend = true;
                public bool showCategoryTitle = true;
                public bool showCategoryAxis = true;
                public bool showDataTitle = true;
                public bool showDataAxis = true;
                public bool showAxisCatGridLines = true;
                public bool showAxisDataGridLines = true;
                public string showLabels = ""; // "cat,data,...
                public string customColors = "";
                public string categoryTitleOverride = "";
                /// <summary>
                /// Both title rotations default to -90, with dataTitleRotation set the same way
                /// below.
                /// </summary>
                public int categoryTitleRotation = -90;
                public bool marginAuto = true;
                public string dataTitleOverride = "";
                public int dataTitleRotation = -90;
                public string dataStyle = "";
                public string dataCurrencySymbol = "$";
                /// <summary>
                /// Free-text chart name. ChartTypeConvertToCode trims and lowercases it, and when
                /// it matches a known name it overrides chartType.
                /// </summary>
                public string chartTypeExt = "";
                public ChartBands bands = new ChartBands();
                public string addApiKey = "";
                public string addCentre = "";
                /// <summary>
                /// Concatenation of "&lt;Name:[value]/&gt;" blocks built only by MapAttrSet; an
                /// empty string means no map options, and MapAttrGet then returns "" for every
                /// category.
                /// </summary>
                public string addMapAttr = "";
                /// <summary>
                /// XmlSerializer needs this public parameterless constructor to rebuild a Chart;
                /// all defaults come from the field initialisers above.
                /// </summary>
                public Chart()
                {

                }

                public void MapAttrSet(string urlKml1, string urlKml2, string urlGeoJson1, string urlGeoJson2, string heatMapColor, string radius, string opacity, decimal labelFontSize, decimal labelOffsetX, decimal labelOffsetY, string featureType)
                {
                        // Cleared first so that a second call replaces the earlier options instead
                        // of appending to them.
                        addMapAttr = "";

                        // A URL is kept only if it is non-blank and begins with "http" or "/",
                        // which admits absolute web addresses and site-relative paths. Anything
                        // else, such as "files/a.kml", is dropped without an error. The same rule
                        // is repeated for the other three URLs.
                        if (urlKml1.Trim().Length > 0)
                        {
                                if (urlKml1.StartsWith("http") || urlKml1.StartsWith("/"))
                                {
                                        addMapAttr = addMapAttr + "<UrlKml1:[" + urlKml1.Trim() + "]/>";
                                }
                        }
                        if (urlKml2.Trim().Length > 0)
                        {
                                if (urlKml2.StartsWith("http") || urlKml2.StartsWith("/"))
                                {
                                        addMapAttr = addMapAttr + "<UrlKml2:[" + urlKml2.Trim() + "]/>";
                                }
                        }
                        if (urlGeoJson1.Trim().Length > 0)
                        {
                                if (urlGeoJson1.StartsWith("http") || urlGeoJson1.StartsWith("/"))
                                {
                                        addMapAttr = addMapAttr + "<UrlGeoJson1:[" + urlGeoJson1.Trim() + "]/>";
                                }
                        }
                        if (urlGeoJson2.Trim().Length > 0)
                        {
                                if (urlGeoJson2.StartsWith("http") || urlGeoJson2.StartsWith("/"))
                                {
                                        addMapAttr = addMapAttr + "<UrlGeoJson2:[" + urlGeoJson2.Trim() + "]/>";
                                }
                        }

                        // The colour is trimmed and stored as given, with no check on its format.
                        if (heatMapColor.Trim().Length > 0)
                        {
                                addMapAttr = addMapAttr + "<HeatMapColor:[" + heatMapColor.Trim() + "]/>";
                        }
                        // The radius is kept only when it parses to a value above 0 and no more
                        // than 300. "50" is stored as HeatMapRadius, while "0" and "350" add
                        // nothing, so MapAttrGet("HeatMapRadius") returns "" for them. The stored
                        // text is the parsed number re-formatted by FormatObject, not the caller's
                        // original string.
                        if ((radius.Trim().Length > 0 && galrarix.Library.Data.ValDouble(radius) > 0d && galrarix.Library.Data.ValDouble(radius) <= 300d))
                        {
                                addMapAttr = addMapAttr + "<HeatMapRadius:[" + galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDouble(radius)) + "]/>";
                        }
                        // Opacity must fall in the range above 0 up to 1 inclusive: "0.75" is kept
                        // and "1.5" is dropped.
                        if ((opacity.Trim().Length > 0 && galrarix.Library.Data.ValDouble(opacity) > 0d && galrarix.Library.Data.ValDouble(opacity) <= 1d))
                        {
                                addMapAttr = addMapAttr + "<HeatMapOpacity:[" + galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDouble(opacity)) + "]/>";
                        }
                        // Sizes of 3 or less are omitted. decimal.ToString uses the current
                        // culture, so 12.5 may be stored with a comma as the decimal separator
                        // under some cultures.
                        if (labelFontSize > 3)
                        {
                                addMapAttr = addMapAttr + "<LabelFontSize:[" + labelFontSize.ToString() + "]/>";
                        }
                        // A zero offset writes no block, so a reader gets "" from MapAttrGet for
                        // both a zero offset and an unset one.
                        if (labelOffsetX != 0)
                        {
                                addMapAttr = addMapAttr + "<LabelOffsetX:[" + labelOffsetX.ToString() + "]/>";
                        }
                        if (labelOffsetY != 0)
                        {
                                addMapAttr = addMapAttr + "<LabelOffsetY:[" + labelOffsetY.ToString() + "]/>";
                        }
                        // Stored under the tag FeatureTypeHide, so readers must ask MapAttrGet for
                        // "FeatureTypeHide", not "FeatureType".
                        if (featureType.Trim().Length > 0)
                        {
                                addMapAttr = addMapAttr + "<FeatureTypeHide:[" + featureType.Trim() + "]/>";
                        }
                }

                /// <summary>
                /// Reads one value back from addMapAttr by its tag name, as written by MapAttrSet,
                /// for example "HeatMapRadius" or "UrlGeoJson2". It returns "" when the field is
                /// empty or when FindBlock reports no match for the tag.
                /// </summary>
                public string MapAttrGet(string category)
                {
                        if ((addMapAttr == null || addMapAttr.Length == 0))
                                return "";
                        // The search markers are built the same way MapAttrSet builds its blocks:
                        // "<" + category + ":[" before the value and "]/>" after it. The position
                        // output i is not used, and only the extracted value is returned.
                        if ((galrarix.Library.Strings.FindBlock("<" + category + ":[", "]/>", ref addMapAttr, out var i, out var val)))
                        {
                                return val;
                        }
                        return "";

                }

                /// <summary>
                /// Turns a chart choice into a canonical chart code. A recognised chartTypeExt
                /// always wins, and many spellings collapse to one code; only when nothing matches
                /// is the enum used, and the final fallback is "column". For example,
                /// (ChartType.Bar, "  Pie-Half ") gives "pie-half", and (ChartType.Pie, "") gives
                /// "pie". chartTypeExt must be non-null.
                /// </summary>
                public string ChartTypeConvertToCode(ChartType chartType, string chartTypeExt)
                {
                        // Only trimming and lowercasing happen here; inner spaces are kept, unlike
                        // ChartTypeConvertFromCode. So "pie half" matches nothing in this list and
                        // falls through to the enum switch.
                        chartTypeExt = chartTypeExt.Trim().ToLower();
                        if (chartTypeExt.Equals("bubble")) return "bubble";
                        if (chartTypeExt.Equals("scatter")) return "scatter";
                        if (chartTypeExt.Equals("scatter-line")) return "scatter-line";
                        if (chartTypeExt.Equals("scatterline")) return "scatter-line";
                        if (chartTypeExt.Equals("column")) return "column";
                        if (chartTypeExt.Equals("column-stacked")) return "column-stacked";
                        if (chartTypeExt.Equals("columnstacked")) return "column-stacked";
                        // "bar" becomes "column" here, whereas ChartTypeConvertFromCode turns
                        // "bar" into "barhorz", so the two methods do not give the same code for
                        // this name.
                        if (chartTypeExt.Equals("bar")) return "column";
                        if (chartTypeExt.Equals("bar2")) return "column2";
                        if (chartTypeExt.Equals("column2")) return "column2";
                        // All of these "2" stacked spellings become "barhorz2-stacked".
                        // ChartTypeConvertFromCode instead returns "column2-stacked" for
                        // "column2-stacked".
                        if (chartTypeExt.Equals("column2-stacked")) return "barhorz2-stacked";
                        if (chartTypeExt.Equals("column-stacked2")) return "barhorz2-stacked";
                        if (chartTypeExt.Equals("columnstacked2")) return "barhorz2-stacked";
                        if (chartTypeExt.Equals("stacked")) return "barhorz-stacked";
                        if (chartTypeExt.Equals("bar-stacked")) return "barhorz-stacked";
                        if (chartTypeExt.Equals("barhorz-stacked")) return "barhorz-stacked";
                        if (chartTypeExt.Equals("barhorz")) return "barhorz";

                        if (chartTypeExt.Equals("stacked2")) return "barhorz2-stacked";
                        if (chartTypeExt.Equals("bar2stacked")) return "barhorz2-stacked";
                        if (chartTypeExt.Equals("bar2-stacked")) return "barhorz2-stacked";
                        if (chartTypeExt.Equals("barstacked2")) return "barhorz2-stacked";
                        if (chartTypeExt.Equals("bar-stacked2")) return "barhorz2-stacked";
                        if (chartTypeExt.Equals("barhorz2-stacked")) return "barhorz2-stacked";

                        if (chartTypeExt.Equals("pie")) return "pie";
                        if (chartTypeExt.Equals("pie-half")) return "pie-half";
                        if (chartTypeExt.Equals("piehalf")) return "pie-half";
                        if (chartTypeExt.Equals("pie2")) return "pie2";
                        if (chartTypeExt.Equals("donut")) return "donut";
                        if (chartTypeExt.Equals("donut-half")) return "donut-half";
                        if (chartTypeExt.Equals("donuthalf")) return "donut-half";
                        if (chartTypeExt.Equals("area")) return "area";
                        if (chartTypeExt.Equals("area-stacked")) return "area-stacked";
                        if (chartTypeExt.Equals("areastacked")) return "area-stacked";
                        if (chartTypeExt.Equals("area2")) return "area2";
                        if (chartTypeExt.Equals("polar")) return "polar";
                        if (chartTypeExt.Equals("polarline")) return "polar-line";
                        if (chartTypeExt.Equals("polar-line")) return "polar-line";
                        if (chartTypeExt.Equals("polararea")) return "polar-area";
                        if (chartTypeExt.Equals("polar-area")) return "polar-area";
                        if (chartTypeExt.Equals("column-range")) return "column-range";
                        if (chartTypeExt.Equals("columnrange")) return "column-range";
                        if (chartTypeExt.Equals("waterfall")) return "waterfall";
                        if (chartTypeExt.Equals("waterfall-horz")) return "waterfall-horz";
                        if (chartTypeExt.Equals("waterfallhorz")) return "waterfall-horz";
                        if (chartTypeExt.Equals("waterfallhorizontal")) return "waterfall-horz";
                        if (chartTypeExt.Equals("horizontalwaterfall")) return "waterfall-horz";
                        if (chartTypeExt.Equals("funnel")) return "funnel";
                        if (chartTypeExt.Equals("radar")) return "radar";
                        // Every radar line spelling becomes "radar" here, while
                        // ChartTypeConvertFromCode returns "radar-line" for the same names.
                        if (chartTypeExt.Equals("radarline")) return "radar";
                        if (chartTypeExt.Equals("radar-line")) return "radar";
                        if (chartTypeExt.Equals("radararea")) return "radar-area";
                        if (chartTypeExt.Equals("radar-area")) return "radar-area";
                        if (chartTypeExt.Equals("line")) return "line";
                        if (chartTypeExt.Equals("line-stacked")) return "line-stacked";
                        if (chartTypeExt.Equals("linestacked")) return "line-stacked";
                        if (chartTypeExt.Equals("line2")) return "line2";
                        if (chartTypeExt.Equals("motion")) return "motion";
                        if (chartTypeExt.Equals("timeline")) return "timeline";
                        if (chartTypeExt.Equals("calendar")) return "calendar";
                        if (chartTypeExt.Equals("dateline")) return "dateline";
                        if (chartTypeExt.Equals("gantt")) return "gantt";
                        if (chartTypeExt.Equals("treemap")) return "treemap";
                        if (chartTypeExt.Equals("treemap2")) return "treemap2";

                        // Order matters: the exact map names are tested first, and only then does
                        // any other text starting with "map" fall to "layermap-road" at the
                        // StartsWith test. Moving that test above them would send "map-terrain"
                        // there too. "heatmap…" and "layermap…" do not begin with "map", so they
                        // pass through to their own blocks below.
                        if (chartTypeExt.Equals("mapnormal")) return "map-normal";
                        if (chartTypeExt.Equals("map-normal")) return "map-normal";
                        if (chartTypeExt.Equals("mapterrain")) return "map-terrain";
                        if (chartTypeExt.Equals("map-terrain")) return "map-terrain";
                        if (chartTypeExt.Equals("mapsatellite")) return "map-satellite";
                        if (chartTypeExt.Equals("map-satellite")) return "map-satellite";
                        if (chartTypeExt.Equals("maphybrid")) return "map-hybrid";
                        if (chartTypeExt.Equals("map-hybrid")) return "map-hybrid";
                        if (chartTypeExt.StartsWith("map")) return "layermap-road";
                        if (chartTypeExt.Equals("heatmaproad")) return "heatmap-road";
                        if (chartTypeExt.Equals("heatmap-road")) return "heatmap-road";
                        if (chartTypeExt.Equals("heatmapnormal")) return "heatmap-road";
                        if (chartTypeExt.Equals("heatmap-normal")) return "heatmap-road";
                        if (chartTypeExt.Equals("heatmapterrain")) return "heatmap-terrain";
                        if (chartTypeExt.Equals("heatmap-terrain")) return "heatmap-terrain";
                        if (chartTypeExt.Equals("heatmapsatellite")) return "heatmap-satellite";
                        if (chartTypeExt.Equals("heatmap-satellite")) return "heatmap-satellite";
                        if (chartTypeExt.Equals("heatmaphybrid")) return "heatmap-hybrid";
                        if (chartTypeExt.Equals("heatmap-hybrid")) return "heatmap-hybrid";
                        // Catch-all for unrecognised heatmap names, such as "heatmapdark", placed
                        // after the exact heatmap names so it does not swallow them.
                        if (chartTypeExt.StartsWith("heatmap")) return "heatmap-road";
                        if (chartTypeExt.Equals("layermaproad")) return "layermap-road";
                        if (chartTypeExt.Equals("layermap-road")) return "layermap-road";
                        if (chartTypeExt.Equals("layermapnormal")) return "layermap-road";
                        if (chartTypeExt.Equals("layermap-normal")) return "layermap-road";
                        if (chartTypeExt.Equals("layermapterrain")) return "layermap-terrain";
                        if (chartTypeExt.Equals("layermap-terrain")) return "layermap-terrain";
                        if (chartTypeExt.Equals("layermapsatellite")) return "layermap-satellite";
                        if (chartTypeExt.Equals("layermap-satellite")) return "layermap-satellite";
                        if (chartTypeExt.Equals("layermaphybrid")) return "layermap-hybrid";
                        if (chartTypeExt.Equals("layermap-hybrid")) return "layermap-hybrid";
                        // Catch-all for any other name beginning with "layermap", placed after the
                        // exact layer map names for the same reason.
                        if (chartTypeExt.StartsWith("layermap")) return "layermap-road";
                        if (chartTypeExt.Equals("candlestick")) return "candlestick";

                        // Reached only when chartTypeExt is empty or unrecognised. For example,
                        // ("donutx", ChartType.Line) gives "line".
                        switch (chartType)
                        {
                                case ChartType.Bar:
                                        return "column";
                                case ChartType.Line:
                                        return ("line");
                                case ChartType.Area:
                                        return ("area");
                                case ChartType.Pie:
                                        return ("pie");
                                case ChartType.Stacked:
                                        return ("barhorz-stacked");
                                case ChartType.Motion:
                                        return ("motion");
                                case ChartType.TimeLine:
                                        return ("timeline");
                                case ChartType.TreeMap:
                                        return ("treemap");
                        }

                        // Any enum value without a case above also yields "column".
                        return "column";
                }

                /// <summary>
                /// Parses a free-text chart name into its canonical code and also reports the
                /// matching ChartType through the out parameter. Unlike ChartTypeConvertToCode, an
                /// unrecognised name is not replaced by a default: the normalised text itself is
                /// returned, and chartType is ChartType.Bar. code must be non-null.
                /// </summary>
                public string ChartTypeConvertFromCode(string code, out ChartType chartType)
                {

                        // All spaces are removed as well as trimming and lowercasing, so "Pie
                        // Half" becomes "piehalf" and then returns "pie-half" with ChartType.Pie.
                        code = code.Trim().ToLower().Replace(" ", "");

                        // Assigned first so the out parameter is set on every path. Branches that
                        // return without assigning it, such as bubble, scatter and column,
                        // therefore report ChartType.Bar.
                        chartType = ChartType.Bar;

                        if (code.Equals("bubble")) return "bubble";
                        if (code.Equals("scatter")) return "scatter";
                        if (code.Equals("scatter-line")) return "scatter-line";
                        if (code.Equals("scatterline")) return "scatter-line";
                        if (code.Equals("column")) return "column";
                        if (code.Equals("column2")) return "column2";
                        if (code.Equals("column-2")) return "column2";
                        if (code.Equals("column-stacked")) return "column-stacked";
                        if (code.Equals("columnstacked")) return "column-stacked";
                        if (code.Equals("column2-stacked")) return "column2-stacked";
                        if (code.Equals("column2stacked")) return "column2-stacked";
                        // "bar" returns "barhorz" but keeps ChartType.Bar, while "barhorz" itself,
                        // further down, reports ChartType.Stacked.
                        if (code.Equals("bar")) return "barhorz";
                        if (code.Equals("bar2")) return "column2";
                        if (code.Equals("bar-2")) return "column2";
                        if (code.Equals("stacked"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz-stacked");
                        }

                        if (code.Equals("stacked2"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz2-stacked");
                        }
                        if (code.Equals("barhorz2-stacked"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz2-stacked");
                        }
                        if (code.Equals("barhorz2stacked"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz2-stacked");
                        }
                        if (code.Equals("bar2stacked"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz2-stacked");
                        }

                        if (code.Equals("bar-stacked"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz-stacked");
                        }
                        if (code.Equals("barhorz-stacked"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz-stacked");
                        }
                        if (code.Equals("barhorzstacked"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz-stacked");
                        }
                        if (code.Equals("barhorz"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz");
                        }
                        if (code.Equals("barstacked"))
                        {
                                chartType = ChartType.Stacked;
                                return ("barhorz-stacked");
                        }

                        if (code.Equals("pie"))
                        {
                                chartType = ChartType.Pie;
                                return ("pie");
                        }
                        if (code.Equals("pie-half"))
                        {
                                chartType = ChartType.Pie;
                                return ("pie-half");
                        }
                        if (code.Equals("piehalf"))
                        {
                                chartType = ChartType.Pie;
                                return ("pie-half");
                        }
                        if (code.Equals("pie2"))
                        {
                                chartType = ChartType.Pie;
                                return ("pie2");
                        }

                        if (code.Equals("donut"))
                        {
                                chartType = ChartType.Pie;
                                return ("donut");
                        }
                        if (code.Equals("donut-half"))
                        {
                                chartType = ChartType.Pie;
                                return ("donut-half");
                        }
                        if (code.Equals("donuthalf"))
                        {
                                chartType = ChartType.Pie;
                                return ("donut-half");
                        }

                        if (code.Equals("area"))
                        {
                                chartType = ChartType.Area;
                                return ("area");
                        }
                        if (code.Equals("area-stacked"))
                        {
                                chartType = ChartType.Area;
                                return ("area-stacked");
                        }
                        if (code.Equals("areastacked"))
                        {
                                chartType = ChartType.Area;
                                return ("area-stacked");
                        }
                        if (code.Equals("area2"))
                        {
                                chartType = ChartType.Area;
                                return ("area2");
                        }

                        if (code.Equals("line"))
                        {
                                chartType = ChartType.Line;
                                return ("line");
                        }
                        if (code.Equals("line-stacked"))
                        {
                                chartType = ChartType.Line;
                                return ("line-stacked");
                        }
                        if (code.Equals("linestacked"))
                        {
                                chartType = ChartType.Line;
                                return ("line-stacked");
                        }
                        if (code.Equals("line2"))
                        {
                                chartType = ChartType.Line;
                                return ("line2");
                        }


                        // Polar and radar variants all report ChartType.Line, since the enum has
                        // no value of their own.
                        if (code.Equals("polar"))
                        {
                                chartType = ChartType.Line;
                                return ("polar");
                        }
                        if (code.Equals("polar-line"))
                        {
                                chartType = ChartType.Line;
                                return ("polar-line");
                        }
                        if (code.Equals("polarline"))
                        {
                                chartType = ChartType.Line;
                                return ("polar-line");
                        }
                        if (code.Equals("polar-area"))
                        {
                                chartType = ChartType.Line;
                                return ("polar-area");
                        }
                        if (code.Equals("polararea"))
                        {
                                chartType = ChartType.Line;
                                return ("polar-area");
                        }


                        if (code.Equals("funnel"))
                        {
                                chartType = ChartType.Bar;
                                return ("funnel");
                        }

                        if (code.Equals("column-range"))
                        {
                                chartType = ChartType.Bar;
                                return ("column-range");
                        }
                        if (code.Equals("columnrange"))
                        {
                                chartType = ChartType.Bar;
                                return ("column-range");
                        }

                        if (code.Equals("waterfall"))
                        {
                                chartType = ChartType.Bar;
                                return ("waterfall");
                        }
                        // Horizontal waterfall spellings report ChartType.Stacked, while plain
                        // "waterfall" above reports ChartType.Bar.
                        if (code.Equals("waterfall-horz"))
                        {
                                chartType = ChartType.Stacked;
                                return ("waterfall-horz");
                        }
                        if (code.Equals("waterfallhorz"))
                        {
                                chartType = ChartType.Stacked;
                                return ("waterfall-horz");
                        }
                        if (code.Equals("horizontalwaterfall"))
                        {
                                chartType = ChartType.Stacked;
                                return ("waterfall-horz");
                        }

                        // Plain "radar" is widened to "radar-line" so that all radar line
                        // spellings share one code.
                        if (code.Equals("radar"))
                        {
                                chartType = ChartType.Line;
                                return ("radar-line");
                        }
                        if (code.Equals("radar-line"))
                        {
                                chartType = ChartType.Line;
                                return ("radar-line");
                        }
                        if (code.Equals("radarline"))
                        {
                                chartType = ChartType.Line;
                                return ("radar-line");
                        }
                        if (code.Equals("radar-area"))
                        {
                                chartType = ChartType.Line;
                                return ("radar-area");
                        }
                        if (code.Equals("radararea"))
                        {
                                chartType = ChartType.Line;
                                return ("radar-area");
                        }

                        if (code.Equals("motion"))
                        {
                                chartType = ChartType.Motion;
                                return ("motion");
                        }
                        if (code.Equals("timeline"))
                        {
                                chartType = ChartType.TimeLine;
                                return ("timeline");
                        }
                        if (code.Equals("calendar"))
                        {
                                chartType = ChartType.Bar;
                                return ("calendar");
                        }
                        if (code.Equals("dateline"))
                        {
                                chartType = ChartType.Bar;
                                return ("dateline");
                        }
                        if (code.Equals("gantt"))
                        {
                                chartType = ChartType.Bar;
                                return ("gantt");
                        }
                        if (code.Equals("treemap"))
                        {
                                chartType = ChartType.TreeMap;
                                return ("treemap");
                        }
                        if (code.Equals("treemap2"))
                        {
                                chartType = ChartType.TreeMap;
                                return ("treemap2");
                        }

                        // Every map, heatmap, layer map and candlestick code reports
                        // ChartType.Bar. As in ChartTypeConvertToCode, the exact names come before
                        // each StartsWith catch-all.
                        if (code.Equals("mapnormal"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-normal");
                        }
                        if (code.Equals("map-normal"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-normal");
                        }
                        if (code.Equals("mapterrain"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-terrain");
                        }
                        if (code.Equals("map-terrain"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-terrain");
                        }
                        if (code.Equals("mapsatellite"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-satellite");
                        }
                        if (code.Equals("map-satellite"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-satellite");
                        }
                        if (code.Equals("maphybrid"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-hybrid");
                        }
                        if (code.Equals("map-hybrid"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-hybrid");
                        }
                        // Other "map"-prefixed text becomes "map-normal" here, whereas
                        // ChartTypeConvertToCode maps the same text to "layermap-road".
                        if (code.StartsWith("map"))
                        {
                                chartType = ChartType.Bar;
                                return ("map-normal");
                        }
                        if (code.Equals("heatmaproad"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-road");
                        }
                        if (code.Equals("heatmap-road"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-road");
                        }
                        if (code.Equals("heatmapnormal"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-road");
                        }
                        if (code.Equals("heatmap-normal"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-road");
                        }
                        if (code.Equals("heatmapterrain"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-terrain");
                        }
                        if (code.Equals("heatmap-terrain"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-terrain");
                        }
                        if (code.Equals("heatmapsatellite"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-satellite");
                        }
                        if (code.Equals("heatmap-satellite"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-satellite");
                        }
                        if (code.Equals("heatmaphybrid"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-hybrid");
                        }
                        if (code.Equals("heatmap-hybrid"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-hybrid");
                        }
                        if (code.StartsWith("heatmap"))
                        {
                                chartType = ChartType.Bar;
                                return ("heatmap-road");
                        }
                        if (code.Equals("layermaproad"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-road");
                        }
                        if (code.Equals("layermap-road"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-road");
                        }
                        if (code.Equals("layermapnormal"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-road");
                        }
                        if (code.Equals("layermap-normal"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-road");
                        }
                        if (code.Equals("layermapterrain"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-terrain");
                        }
                        if (code.Equals("layermap-terrain"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-terrain");
                        }
                        if (code.Equals("layermapsatellite"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-satellite");
                        }
                        if (code.Equals("layermap-satellite"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-satellite");
                        }
                        if (code.Equals("layermaphybrid"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-hybrid");
                        }
                        if (code.Equals("layermap-hybrid"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-hybrid");
                        }
                        if (code.StartsWith("layermap"))
                        {
                                chartType = ChartType.Bar;
                                return ("layermap-road");
                        }
                        if (code.Equals("candlestick"))
                        {
                                chartType = ChartType.Bar;
                                return ("candlestick");
                        }

                        // The normalised input is returned unchanged. For example, "Sun Burst"
                        // comes back as "sunburst" with ChartType.Bar, and nothing signals that
                        // the name was not recognised.
                        return code;
                }

        }

        /// <summary>
        /// One feed mapping: a FeedMapType paired with a codePath string, both written as child
        /// elements. The empty constructor lets XmlSerializer rebuild an item, and the two-argument
        /// one sets both fields at once.
        /// </summary>
        [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishFeedMapItem")]
        [System.Serializable()]
        public class FeedMapItem
        {
                public FeedMapType mapType;
                public string codePath = "";

                public FeedMapItem()
                {
                }
                public FeedMapItem(FeedMapType mapType, string codePath)
                {
                        this.mapType = mapType;
                        this.codePath = codePath;
                }
        }

        /// <summary>
        /// Feed settings: an enable flag and a row limit, both written as attributes, plus an
        /// ordered list of FeedMapItem entries.
        /// </summary>
        [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishFeed")]
        [System.Serializable()]
        public class Feed
        {
                [System.Xml.Serialization.XmlAttribute]
                public bool enable = true;
                [System.Xml.Serialization.XmlAttribute]
                public int rowLimit = 500;

                /// <summary>
                /// With XmlElement on the list, each item is written as a PublishFeedMapItem
                /// element placed directly inside the feed element, with no wrapping list element.
                /// On reading, the items come back in document order.
                /// </summary>
                [System.Xml.Serialization.XmlElement("PublishFeedMapItem")]
                public System.Collections.Generic.List<FeedMapItem> items = new System.Collections.Generic.List<FeedMapItem>();

                /// <summary>
                /// Convenience access that forwards to items. XmlIgnore keeps the serializer from
                /// treating it as data, and an index outside the list raises the List's
                /// ArgumentOutOfRangeException.
                /// </summary>
                [System.Xml.Serialization.XmlIgnore()]
                public FeedMapItem this[int index]
                {
                        get
                        {
                                return items[index];
                        }
                        set
                        {
                                items[index] = value;
                        }
                }
                /// <summary>
                /// Appends at the end with no duplicate check, so adding the same mapping twice
                /// keeps both copies.
                /// </summary>
                public void Add(FeedMapItem PublishFeedMapItem)
                {
                        items.Add(PublishFeedMapItem);
                }
                public Feed()
                {

                }
        }

        /// <summary>
        /// Result caching settings. The four refresh fields form one combined interval added to the
        /// time of the last extraction, and all of them are written as attributes.
        /// </summary>
        [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishCache")]
        [System.Serializable()]
        public class Cache
        {
                [System.Xml.Serialization.XmlAttribute]
                public bool enabled = false;
                [System.Xml.Serialization.XmlAttribute]
                public int refreshDays = 0;
                [System.Xml.Serialization.XmlAttribute]
                public int refreshHours = 0;
                [System.Xml.Serialization.XmlAttribute]
                public int refreshMinutes = 0;
                [System.Xml.Serialization.XmlAttribute]
                public int refreshSeconds = 0;

                [System.Xml.Serialization.XmlAttribute]
                public string securityMode = "";

                public Cache()
                {

                }

                /// <summary>
                /// True when at least one refresh component is positive. All zero, or all zero or
                /// negative, counts as no refresh interval.
                /// </summary>
                public bool RefreshActive()
                {
                        if (refreshDays > 0 || refreshHours > 0 || refreshMinutes > 0 || refreshSeconds > 0) return true;

                        return false;
                }
                /// <summary>
                /// Decides whether cached results are stale by adding the combined interval to the
                /// given extraction time and comparing the result with the current local time.
                /// </summary>
                public bool RefreshRequired(DateTime useThisLastExtracted)
                {
                        // To refresh now, set all refresh times = 0

                        if (!RefreshActive())
                        {
                                return true; // not setup
                        }

                        // DateTime.Now is local time, and DateTime comparison ignores Kind, so
                        // callers should pass a local timestamp; a UTC value would be shifted by
                        // the zone offset.
                        DateTime dn = DateTime.Now;

                        // The components add up, and a negative one shortens the interval once
                        // another is positive. For example, extracted at 09:00 with refreshHours 2
                        // and refreshMinutes -30 gives 10:30. Values that push the time past
                        // DateTime.MaxValue make these Add calls throw
                        // ArgumentOutOfRangeException.
                        useThisLastExtracted = useThisLastExtracted.AddDays(refreshDays);
                        useThisLastExtracted = useThisLastExtracted.AddHours(refreshHours);
                        useThisLastExtracted = useThisLastExtracted.AddMinutes(refreshMinutes);
                        useThisLastExtracted = useThisLastExtracted.AddSeconds(refreshSeconds);

                        // The test is strict: with a 10:30 threshold the result is false at
                        // exactly 10:30 and true one second later.
                        if (dn > useThisLastExtracted) return true;

                        return false;
                }
        }

        /// <summary>
        /// One restriction entry, naming a group by Guid together with its category. The category
        /// is written as an element and its text form catExt as an attribute.
        /// </summary>
        [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishSecurityRestrictItem")]
        [System.Serializable()]
        public class SecurityRestrictItem
        {
                /// <summary>
                /// UserGroup is the only value, so every item's category is UserGroup whichever
                /// constructor is used.
                /// </summary>
                public enum Category
                {
                        UserGroup = 0
                }

                public System.Guid ID;
                public Category category = Category.UserGroup;
                [System.Xml.Serialization.XmlAttribute]
                public string catExt = "";

                /// <summary>
                /// Used by XmlSerializer. Here ID stays Guid.Empty and catExt stays "" until the
                /// stored values are read in.
                /// </summary>
                public SecurityRestrictItem()
                {

                }
                /// <summary>
                /// catExt is always set to "UserGroup" here, whatever category is passed.
                /// </summary>
                public SecurityRestrictItem(Category category, System.Guid ID)
                {
                        this.category = category;
                        this.ID = ID;
                        catExt = "UserGroup";
                }
                /// <summary>
                /// Keeps the caller's catExt text as given but forces category to UserGroup.
                /// </summary>
                public SecurityRestrictItem(string catExt, System.Guid ID)
                {
                        category = Category.UserGroup;
                        this.ID = ID;
                        this.catExt = catExt; // "UserGroup" is the default and canonical category ext
                }
        }

        /// <summary>
        /// Access and listing settings for a published query, plus an ordered list of restriction
        /// items. The two secrets are stored only in encrypted form, in attribute1 and attribute2.
        /// </summary>
        [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishSecurity")]
        [System.Serializable()]
        public class Security
        {
                [System.Xml.Serialization.XmlAttribute]
                public string userName = "";
                [System.Xml.Serialization.XmlAttribute]
                public string userToken = "";
                [System.Xml.Serialization.XmlAttribute]
                public bool ownerLocked = false;
                [System.Xml.Serialization.XmlAttribute]
                public bool showInListings = true;
                [System.Xml.Serialization.XmlAttribute]
                public bool requiresLogon = true;
                [System.Xml.Serialization.XmlAttribute]
                public bool neverExpires = true;
                /// <summary>
                /// Starts at DateTime.MinValue, alongside neverExpires defaulting to true.
                /// </summary>
                [System.Xml.Serialization.XmlAttribute]
                public DateTime expiresOn = DateTime.MinValue;

                [System.Xml.Serialization.XmlAttribute]
                public bool adminOnly = false;

                [System.Xml.Serialization.XmlAttribute]
                public string appAccess = "";
                /// <summary>
                /// Both encrypted secrets depend on this value, so it must be serialized with them
                /// and never regenerated. Each new instance gets a fresh Guid, which XmlSerializer
                /// then overwrites with the stored one.
                /// </summary>
                public System.Guid ID = System.Guid.NewGuid(); // Generate encryption keys

                /// <summary>
                /// attribute1 and attribute2 hold the encrypted text behind accessCode and
                /// twoFactorSecretKey; these fields, not the properties, are what gets serialized.
                /// </summary>
                public string attribute1 = "";
                public string attribute2 = "";
                public string attribute3 = "";

                /// <summary>
                /// Each restriction item is written as a repeated PublishSecurityRestrictItem
                /// element directly inside the security element, in list order.
                /// </summary>
                [System.Xml.Serialization.XmlElement("PublishSecurityRestrictItem")]
                public System.Collections.Generic.List<SecurityRestrictItem> restrictItems = new System.Collections.Generic.List<SecurityRestrictItem>();

                public int twoFASec = 0;

                public bool showInListingOnlyWhenMember = true;

                /// <summary>
                /// Plain-text view of attribute1. Decryption uses a key made from "P" followed by
                /// ID, so this must be read after ID holds its final value.
                /// </summary>
                [System.Xml.Serialization.XmlIgnore()]
                public string accessCode
                {
                        get
                        {
                                try
                                {
                                        // An empty store returns "" without attempting decryption.
                                        if ((attribute1.Length == 0))
                                                return "";
                                        return galrarix.Library.Data.DecryptTripleDES("P" + ID.ToString(), attribute1);
                                }
                                catch
                                {
                                        // Any failure, for example after ID has changed since the
                                        // value was encrypted, returns this non-empty marker
                                        // rather than throwing. A check for "" therefore does not
                                        // detect a failed decryption.
                                        return "!!access code";
                                }
                        }
                        set
                        {
                                // Encrypts with the current ID. Setting this before ID is
                                // replaced, as happens during deserialization, leaves text that no
                                // longer decrypts once ID changes.
                                attribute1 = galrarix.Library.Data.EncryptTripleDES("P" + ID.ToString(), value);
                        }
                }

                /// <summary>
                /// Plain-text view of attribute2. It uses the prefix "P2FA" with the same ID, so
                /// its key differs from the one behind accessCode.
                /// </summary>
                [System.Xml.Serialization.XmlIgnore()]
                public string twoFactorSecretKey
                {
                        get
                        {
                                try
                                {
                                        if ((attribute2.Length == 0))
                                                return "";
                                        return galrarix.Library.Data.DecryptTripleDES("P2FA" + ID.ToString(), attribute2);
                                }
                                catch
                                {
                                        // Here a failure returns "", so a failed decryption looks
                                        // the same as having no key stored.
                                        return "";
                                }
                        }
                        set
                        {
                                attribute2 = galrarix.Library.Data.EncryptTripleDES("P2FA" + ID.ToString(), value);
                        }
                }

                /// <summary>
                /// Parameterless constructor for XmlSerializer; ID and all defaults come from the
                /// field initialisers.
                /// </summary>
                public Security()
                {

                }
        }

}
