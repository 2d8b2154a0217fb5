/*
 * Holds the publish settings of one query tool as a serializable Item. Its public fields and
 * nested settings objects form the XML that galrarix.Library.Serialize reads and writes from a
 * file, an http(s) URL or a string, and Clone is a write-then-read round trip through that XML.
 * Static helpers turn colour names into HTML background and foreground pairs and parse a
 * dash-separated style theme string. StylesSet drives the theme path: it normalizes the theme with
 * StyleTemplateResolve, sets base, border, font and size options on the Item's report, table,
 * chart and layout objects, and passes the colour family to StylesSetColor, which overwrites most
 * of the table and report colours chosen before it. FastModeClearUnusedObjects drops large buffers
 * and sub-objects, while RepairObjects re-creates a few nested objects when they are null.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using galrarix.Library;
using Newtonsoft.Json;
using System.Drawing;

namespace galrarix.Query.Publish
{
    /// <summary>
    /// Publish tool properties.  this is stored in a file {ToolName}.publish.xml where {ToolName} is the unique report name.
    /// At mimimum a new tool will have <ToolName>.publish.xml and <ToolName>.query.xml files created.
    /// <title>, <description>, <code>, <group>, (and ) are initially populated by the code: included in the query.xml file (such as r:Info Report)
    /// Typically the file will be hand edited to include many additional options and the query.xml file
    /// will contain just code to read tables and views. Also, specialized querys such as r:Clone Database
    /// Excact with filters will be included in the .query.xml file and be called.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishItem")]
    public class Item : System.IComparable<Item>
    {
        /// <summary>
        /// Every new Item, including one built by the parameterless constructor, gets a fresh GUID
        /// here. The field is marked as an XML attribute, so it is part of the saved form.
        /// </summary>
        [XmlAttribute]
        public System.Guid         ID                         = System.Guid.NewGuid();
        [XmlAttribute]
        public Category category;
        /// <summary>
        /// group and code together identify the tool: codeUnique joins them and CompareTo sorts on
        /// them. Both start as empty strings rather than null, which the Length checks in
        /// codeUnique rely on.
        /// </summary>
        [XmlAttribute]
        public string              group                      = "";
        [XmlAttribute]
        public string              code                       = "";
        [XmlAttribute]
        /// <summary>
        /// The tool title. This is defined in the code: section in query.xml.  The typical value will be r:Report Name.
        /// Normally <title> will be manually updated to a user freindly description,
        /// for example Pharamacy: Daily Sales Results
        /// </summary>
        public string              title                      = "";
        [XmlAttribute]
        /// <summary>
        /// Typically you can not see the file .publish.xml, instead once the tool is tested and
        /// provided to users, the startup and other options can be set.  Return to this tool
        /// and update this option. Then useres can see this tool in the Query tool.
        /// </summary>
        public bool                enabled                    = true;
        public bool stats;
        /// <summary>
        /// The users see the title: item, and can decide whether to see greater detail in the
        /// description: setting.  This is typically manually entered by the tool author.
        /// </summary>
        public string              description                = "";
        public bool menuOptions = true;
        public float zoom = 1.0f;
        /// <summary>
        /// The tool is published as an .ashx based file and is also a physical file {ToolName}.aspx.
        /// When the file is for the first time called there are prepared caches, and mnay library
        /// and script tags that are not actually used, but all the users have these in memory.
        /// To publish a very small footprint {ToolName}.aspx file, move the script makes tot he report
        /// into the annotations section of the .publish.xml
        /// </summary>
        public string annotations = "";
        /// <summary>
        /// customHtml, customHtmlHeader, customHtmlFooter and customHtmlStyle are emptied by
        /// FastModeClearUnusedObjects; customHtmlColors and customHtmlTheme are left alone.
        /// </summary>
        public string customHtml = "";
        /// <summary>
        /// Not serialized; it is computed on each read. For example, group 'Sales' and code 'Daily'
        /// give 'Sales.Daily', and an empty group gives just 'Daily'. Only the empty string is
        /// tested, so a null group throws here.
        /// </summary>
        [XmlIgnore]
        public string codeUnique
        {
            get
            {
                if (this.group.Length == 0)
                    return this.code;
                else
                    return this.group + "." + this.code;
            }
        }

        /// <summary>
        /// The nested settings objects start non-null. StylesSet and StylesSetColor write straight
        /// into report and table without a null check, while chart, layout and several others are
        /// checked first in some methods.
        /// </summary>
        public Security security = new Security();
        public Cache cache = new Cache();

        public Report report = new Report();

        public Table table = new Table();

        public Chart chart = new Chart();

        public Pivot pivot = new Pivot();

        public Feed feed = new Feed();

        public Layout layout = new Layout();

        public galrarix.Schema.Version version = new galrarix.Schema.Version();

        /// <summary>
        /// titleReportFormat and descReportFormat receive the fore colour chosen by the -tc theme
        /// option, and titleReportFormat also receives the -st font size.
        /// </summary>
        public FormatText titleReportFormat = new FormatText();
        public string titleReport = "";
        public string author = "";
        public string email = "";
        public string metaCat = "";
        public string metaRef = "";
        public string metaOther = "";
        public string link = "";
        public FormatText descReportFormat = new FormatText();
        public string history = "";
        /// <summary>
        /// The query tool itself uses this file report.query.xml (where report is the the report name) and the
        /// first time it is called, it creates two new files
        /// {Reportname}.publish.xml and {Reportname}.query.xml.
        /// </summary>
        public string fileNameDefault = "";

        /// <summary>
        /// ?rs=SilverLight -or- ?rs-Silverlight on the hyperlink URL will cause
        /// the report to run in SilverLight mode even when Excel or your browser supports a better
        /// thick client 32/64 bit option.  ?rs atually tells the HTML to download SilverLight model
        /// If SilverLight in this report that is additional functionality, for example the DAILY Refresh tool
        /// users must add ?rs to the URL to see refresh options.
        /// This object stores the SilverLight {fileName}.xap as a base-64 text string so that the
        /// Query Editor can export both files as one file.
        /// When the silverLight is set to productionMode then the {fileName}.xap is used by the
        /// report instead of the base-64, this provides a nice way to rapidly develop a SilverLight
        /// object in a query tool editor, then export to file .XAP, and then update the server.
        /// </summary>
        public SilverLight silverLight = new SilverLight();

        /// <summary>
        /// Excel Report code either files on disk and loaded or base-64 stored in this
        /// section will be loaded into the BROWSER to have the clients open the report
        /// in Excel when {Reportname}.aspx?rs=Bl (Browser Launch) is called. (The aspx is provided
        /// on first refresh, giving the user a single URL to bookmark, which through code
        /// re-read to and loads the latest query, excel, promptscreen, etc as you ammend and test
        /// the report).
        /// </summary>
        public Excel      excel     = new Excel();

        public PageDesigner pageDesigner = new PageDesigner();

        /// <summary>
        /// In query.xml you can add a <include>filename.js</include> element, and it is base-64 encoded here
        /// </summary>
        public ResourceList resources = new ResourceList();

        /// <summary>
        /// StylesSet copies an fn code from a theme into customFont only while this is empty, so a
        /// font that is already set is kept.
        /// </summary>
        public string customHtmlStyle = "";
        public string customHtmlHeader = "";
        public string customHtmlFooter = "";
        public string customHtmlColors = "";
        public string customFont = "";
        public string customHtmlTheme = "";

        /// <summary>
        /// optional: parameters appended by the user for example &bookmark=Welcome
        /// when včewing the .aspx style url. the title bar along with prompt options
        /// will show Welcome.
        /// </summary>
        public string urlParameters = "";

        /// <summary>
        /// These flags pair by name with the customHtml text fields; nothing in this class reads
        /// them.
        /// </summary>
        public bool customHtmlEnabled;
        public bool customHtmlStyleEnabled;
        public bool customHtmlHeaderEnabled;
        public bool customHtmlFooterEnabled;
        public bool customHtmlColorsEnabled;
        public bool customHtmlThemeEnabled;

        /// <summary>
        /// the Publish item is part of the OPTIONS dialog while this item is one of the reports being Rendered
        /// </summary>
        public Command.Item queryItem;

        /// <summary>
        /// Drops data an Item does not need once it is only rendered. The attached queryItem loses
        /// its filter, output, status, options, union, drill and cascade parts. The excel,
        /// pageDesigner and silverLight buffers, security restrictItems and four customHtml texts
        /// are emptied. resources is set to null, and neither this method nor RepairObjects
        /// re-creates it, so code running after this call must allow for a null resources list.
        /// </summary>
        public void FastModeClearUnusedObjects()
        {
            // Every step sits inside one try with an empty catch. An exception therefore stops all
            // remaining steps silently and leaves the Item partly trimmed.
            try
            {
                if (queryItem != null)
                {
                    queryItem.filter = null;
                    queryItem.output = null;
                    queryItem.status = null;
                    queryItem.options = null;
                    queryItem.union = null;
                    queryItem.drill = null;
                    queryItem.cascade = null;
                }
                if (this.excel != null)
                {
                    if (this.excel.buffer != null)
                        this.excel.buffer = null;
                }
                if (this.pageDesigner != null)
                {
                    if (this.pageDesigner.buffer != null)
                        this.pageDesigner.buffer = null;
                }
                if (this.pivot != null)
                {
                    // Pivot items are cleared only when there are two or more, so a single pivot
                    // item survives the trim.
                    if (this.pivot.items.Count > 1)
                        this.pivot.items.Clear();
                }
                if (this.silverLight != null)
                {
                    if (this.silverLight.buffer != null)
                        this.silverLight.buffer = null;
                }
                if (this.security != null)
                {
                    if (this.security.restrictItems.Count > 0)
                        this.security.restrictItems.Clear();
                }
                if (customHtml.Length > 0)
                {
                    customHtml = "";
                }
                if (customHtmlHeader.Length > 0)
                {
                    customHtmlHeader = "";
                }
                if (customHtmlFooter.Length > 0)
                {
                    customHtmlFooter = "";
                }
                if (customHtmlStyle.Length > 0)
                {
                    customHtmlStyle = "";
                }
                // Assigned without a null test because setting a field to null cannot fail.
                this.resources = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a ReportStyle to the Color enum member with the same name, ignoring case. For
        /// example, ReportStyle.DarkGrey gives Color.DarkGrey, and a style with no same-named
        /// colour gives Color.Default.
        /// </summary>
        public Color ConvertReportStyleToColor(ReportStyle reportStyle)
        {
            string style = reportStyle.ToString();
            foreach (Color value in Enum.GetValues(typeof(Color)))
            {
                if (style.Equals(value.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return value;
                }
            }
            return Color.Default;
        }

        /// <summary>
        /// Create Empty Objects
        /// </summary>
        public void RepairObjects()
        {
            // Re-creates pageDesigner, descReportFormat, chart, chart.bands and excel when they
            // are null, and turns a null bookmark into an empty string. Each parent object is
            // created before its member is tested (pageDesigner before bookmark, chart before
            // bands); otherwise the member test would throw, and the empty catch would skip every
            // later repair. resources and the other nested objects are left as they are.
            try
            {
                if (this.pageDesigner == null)
                {
                    this.pageDesigner = new PageDesigner();
                }
                if (this.pageDesigner.bookmark == null)
                {
                    this.pageDesigner.bookmark = "";
                }
                if (this.descReportFormat == null)
                {
                    this.descReportFormat = new FormatText();
                }
                if (this.chart == null)
                {
                    this.chart = new Chart();
                }
                if (this.chart.bands == null)
                {
                    this.chart.bands = new ChartBands();
                }
                if (this.excel == null)
                {
                    this.excel = new Excel();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Leaves every field at its initializer value: a new ID, empty strings, default flags and
        /// fresh nested objects.
        /// </summary>
        public Item()
        {
        }

        public Item(Category category, string group, string code, string title, string description)
        {
            this.category = category;
            this.group = @group;
            this.code = @code;
            this.title = title;
            this.description = description;
        }

        /// <summary>
        /// Read the file {ToolName}.publish.xml
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public Item SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                xmlDocument.Load(filename);
                // Get the XML content
                string linqSQL = xmlDocument.InnerXml;
                return SerializeStringRead(linqSQL);

            }
            else
            {
                return (Item)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());
            }
        }
        /// <summary>
        /// Read the XML buffer .publish.xml
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public Item SerializeStringRead(string buffer)
        {
            // An empty buffer yields a default Item instead of a parse error, and a null buffer
            // throws on the Length check.
            if (buffer.Length == 0)
                return new Item();
            else
                return (Item) galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
            
        }

        /// <summary>
        /// Save the .publish.xml option tow file
        /// </summary>
        /// <param name="filename"></param>
        public void SerializeFileWrite(string filename)
        {
            // Writes this instance with its nested objects in the form that SerializeFileRead
            // reads back.
            galrarix.Library.Serialize.XmlFileWrite(filename, this);
        }

        /// <summary>
        /// Save the .publish.xml options to a buffer - so that Clone will create a copy easily.
        /// </summary>
        /// <returns></returns>
        public string SerializeStringWrite()
        {
            // Produces the string that Clone feeds straight back into SerializeStringRead.
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }
        /// <summary>
        /// Create deep copy of this object
        /// </summary>
        /// <returns></returns>
        public Item Clone()
        {
            // The copy comes from writing this Item to XML and reading it back. It therefore
            // shares no nested objects with the original and holds only what the XML form carries.
            string buffer = this.SerializeStringWrite();
            return this.SerializeStringRead(buffer);
        }

        /// <summary>
        /// Sorts by group, then code. group is padded with 15 spaces and a 15-character slice is
        /// taken from position 0, which puts the dot at the same column in every key. For example,
        /// group 'HR' and code 'Pay' give 'HR', 13 spaces, then '.Pay'. Only the first 15
        /// characters of a longer group count. string.CompareTo is culture-sensitive, and other
        /// must not be null.
        /// </summary>
        public int CompareTo(Item other)
        {
            string leftId = galrarix.Library.Strings.MidZ(group + "               ", 0, 15) + "." + code;
            string rightId = galrarix.Library.Strings.MidZ(other.group + "               ", 0, 15) + "." + other.code;
            return leftId.CompareTo(rightId);
        }

        /// <summary>
        /// Obtain the override HTML colour for a colour enum name from a buffer,
        /// for example [Green=#AFE4A0]
        /// </summary>
        /// <param name="colorEnumName"></param>
        /// <param name="overrideBuffer"></param>
        /// <returns></returns>
        public static string GetColourOverride(string colorEnumName, string overrideBuffer, bool enabled)
        {
            // The name comes back unchanged when the buffer is null or empty, when overrides are
            // disabled, or when the name is not a Color enum member (ignoring case).
            if (overrideBuffer == null || overrideBuffer.Length == 0)
                return colorEnumName;

            if (!enabled)
                return colorEnumName;

            System.Array colors = Enum.GetValues(typeof(Color));
            bool colorFound = false;
            foreach (Color colorValue in colors)
            {
                if (colorValue.ToString().Equals(colorEnumName, StringComparison.OrdinalIgnoreCase))
                {
                    colorFound = true;
                    break;
                }
            }
            if (!colorFound)
                return colorEnumName;

            // An exact-case match is tried first. For 'Green' in '[Red=#F00][Green=#AFE4A0]', up
            // to 100 characters are taken from '[Green=', the text is cut at the first ']', and
            // the prefix is stripped, returning '#AFE4A0'.
            if (overrideBuffer.Contains("[" + colorEnumName + "="))
            {
                string newColor = galrarix.Library.Strings.MidZ(overrideBuffer, overrideBuffer.IndexOf("[" + colorEnumName + "="), 100);
                newColor = galrarix.Library.Strings.MidZ(newColor, 0, newColor.IndexOf("]")).Replace("[" + colorEnumName + "=", "");
                return newColor;

            }
            // When only a case-insensitive match exists, the value is cut from a lowercased copy
            // of the buffer. So '[green=#AFE4A0]' searched for 'Green' yields '#afe4a0' in lower
            // case.
            if (overrideBuffer.ToLower().Contains("[" + colorEnumName.ToLower() + "="))
            {
                string newColor = galrarix.Library.Strings.MidZ(overrideBuffer.ToLower(), overrideBuffer.ToLower().IndexOf("[" + colorEnumName.ToLower() + "="), 100);
                newColor = galrarix.Library.Strings.MidZ(newColor, 0, newColor.IndexOf("]")).Replace("[" + colorEnumName.ToLower() + "=", "");
                return newColor;
            }

            // A known colour name that has no entry in the buffer comes back as given.
            return colorEnumName;
        }

        /// <summary>
        /// Perceived brightness from 0 to 255: the square root of the squared R, G and B weighted
        /// .241, .691 and .068, truncated to int. The weights sum to 1, so white gives 255. For
        /// example, #CBE3FF gives about 223, #336699 about 97 and #000080 about 33. GetColours
        /// treats anything under 120 as dark.
        /// </summary>
        public static int GetBrightness(System.Drawing.Color c)
        {
            return (int)Math.Sqrt(
                c.R * c.R * .241 +
                c.G * c.G * .691 +
                c.B * c.B * .068);
        }
        /// <summary>
        /// Case-insensitive lookup in the Color enum. An unknown name gives Color.Default, and a
        /// null name throws.
        /// </summary>
        public static Color GetColorEnumName(string name)
        {
            foreach (Color cc in Enum.GetValues(typeof(Color)))
            {
                if (name.Equals(cc.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return cc;
                }
            }
            return Color.Default;
        }

        /// <summary>
        /// Same lookup for ReportStyle. StylesSetColor relies on the fallback: a Color name with no
        /// same-named ReportStyle becomes ReportStyle.Default.
        /// </summary>
        public static ReportStyle GetColorStyleEnumName(string name)
        {
            foreach (ReportStyle cc in Enum.GetValues(typeof(ReportStyle)))
            {
                if (name.Equals(cc.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return cc;
                }
            }
            return ReportStyle.Default;
        }

        /// <summary>
        /// Report Color or Color Enum name
        /// </summary>
        /// <param name="colorValueOrEnumName"></param>
        /// <returns></returns>
        public static void GetColours(string colorValueOrEnumName, out string backColor, out string foreColor)
        {
            // Gives the table shades, exactly as the four-argument overload does with chartMode
            // false.
            GetColours(colorValueOrEnumName, false, out backColor, out foreColor);
        }

        /// <summary>
        /// Resolves a colour to an HTML background and a foreground, where an empty foreground
        /// means none was chosen. Three kinds of input are handled in turn: a '#' hex value, a
        /// Color enum name, and any other name ColorTranslator understands. Anything else leaves
        /// both outputs empty. Both outputs are cleared first, so every early return still leaves
        /// them assigned.
        /// </summary>
        public static void GetColours(string colorValueOrEnumName, bool chartMode, out string backColor, out string foreColor)
        {

            backColor = "";
            foreColor = "";

            if (colorValueOrEnumName.Equals("darkgray", StringComparison.OrdinalIgnoreCase))
            {   // resolve "darkgray" to the enum spelling
                colorValueOrEnumName = "darkgrey";
            }
            if (colorValueOrEnumName.Equals("gray", StringComparison.OrdinalIgnoreCase))
            {   // resolve "gray" to the enum spelling
                colorValueOrEnumName = "grey";
            }


            // A hex value is returned unchanged as the background. The foreground is white for
            // exactly '#000000' or for any colour that GetBrightness rates below 120, so '#336699'
            // at about 97 gets white text. A hex string that ColorTranslator cannot parse leaves
            // the foreground empty, because the exception is swallowed.
            if (colorValueOrEnumName.StartsWith("#"))
            {
                backColor = colorValueOrEnumName;
                foreColor = "";
                if (backColor.Equals("#000000"))
                {
                    foreColor = "#FFFFFF";
                }
                else
                {
                    try
                    {
                        int brightness = GetBrightness(ColorTranslator.FromHtml(backColor));
                        if (brightness < 120)
                        {
                            foreColor = "#FFFFFF";
                        }
                    }
                    catch
                    {
                    }
                }
                return;
            }

            // The enum lookup ignores case. A match goes to the switch below; anything else goes
            // to ColorTranslator.
            bool colorFound = false;
            System.Array colors = Enum.GetValues(typeof(Color));
            Color enumColor = Color.Default;
            foreach (Color colorValue in colors)
            {
                if (colorValue.ToString().Equals(colorValueOrEnumName, StringComparison.OrdinalIgnoreCase))
                {
                    enumColor = colorValue;
                    colorFound = true;
                    break;
                }
            }

            // A name that ColorTranslator knows, for example 'darkcyan', becomes the background in
            // ToHtml form. The foreground is white when the colour's ToString text contains 'dark'
            // or 'black', which holds here for 'Color [DarkCyan]'. An unknown name makes FromHtml
            // throw, and both outputs stay empty.
            if (!colorFound)
            {
                try
                {
                    System.Drawing.Color systemColor = System.Drawing.ColorTranslator.FromHtml(colorValueOrEnumName);
                    backColor = System.Drawing.ColorTranslator.ToHtml(systemColor);
                    if (systemColor.ToString().ToLower().Contains("dark") || systemColor.ToString().ToLower().Contains("black"))
                    {
                        foreColor = "#FFFFFF";
                    }
                    else
                    {
                        foreColor = "";
                    }
                }
                catch
                {
                }
                return;
            }
            // Light colours have a soft table shade and a stronger chart shade and leave the
            // foreground empty. Black and White set an explicit foreground in both modes. The Dark
            // members ignore chartMode, and all of them except DarkYellow set white text.
            // Color.Default and any member not listed here leave both outputs empty.
            switch (enumColor)
            {
                case Color.Red:
                    if (chartMode)
                        backColor = "#DD2222";
                    else
                        backColor = "#F8DADA";
                    break;

                case Color.Blue:
                    if (chartMode)
                        backColor = "#336699";
                    else
                        backColor = "#CBE3FF";
                    break;

                case Color.Sky:
                    if (chartMode)
                        backColor = "#33FFFF";
                    else
                        backColor = "#B5F5F5";
                    break;

                case Color.Green:
                    if (chartMode)
                        backColor = "#33FF33";
                    else
                        backColor = "#D5E9D5";
                    break;

                case Color.Yellow:
                    if (chartMode)
                        backColor = "#FFFF33";
                    else
                        backColor = "#FFF6B0";
                    break;

                case Color.Orange:
                    if (chartMode)
                        backColor = "#FF9900";
                    else
                        backColor = "#FFDDC8";
                    break;

                case Color.Brown:
                    if (chartMode)
                        backColor = "#CC9966";
                    else
                        backColor = "#EBDDE2";
                    break;

                case Color.Purple:
                    if (chartMode)
                        backColor = "#CC99FF";
                    else
                        backColor = "#D9C1E1";
                    break;

                case Color.Black:
                    if (chartMode)
                    {
                        backColor = "#330033";
                        foreColor = "#FFFFFF";
                    }
                    else
                    {
                        backColor = "#000000";
                        foreColor = "#FFFFFF";
                    }
                    break;

                case Color.Grey:
                    if (chartMode)
                        backColor = "#CC6699";
                    else
                        backColor = "#F0F0F0";
                    break;

                case Color.White:
                    if (chartMode)
                    {
                        backColor = "#009999";
                        foreColor = "#000000";
                    }
                    else
                    {
                        backColor = "#FFFFFF";
                        foreColor = "#000000";
                    }
                    break;

                case Color.DarkRed:
                    backColor = "#AC1525";
                    foreColor = "#FFFFFF";
                    break;

                case Color.DarkBlue:
                    backColor = "#003077";
                    foreColor = "#FFFFFF";
                    break;

                case Color.DarkGreen:
                    backColor = "#008055";
                    foreColor = "#FFFFFF";
                    break;

                case Color.DarkYellow:
                    backColor = "#EAC117";
                    break;

                case Color.DarkOrange:
                    backColor = "#E56717";
                    foreColor = "#FFFFFF";
                    break;

                case Color.DarkBrown:
                    backColor = "#663300";
                    foreColor = "#FFFFFF";
                    break;

                case Color.DarkPurple:
                    backColor = "#563D7C";
                    foreColor = "#FFFFFF";
                    break;

                case Color.DarkGrey:
                    backColor = "#424242";
                    foreColor = "#FFFFFF";
                    break;
            }
        }

        /// <summary>
        /// at the start of processing resolve "tmp1" and others then the ReportStyleExtension
        /// will be able to find the style in the "-styletheme-" export XML.
        /// </summary>
        /// <param name="styleTheme"></param>
        /// <returns></returns>
        public static string StyleTemplateResolve(string styleTheme)
        {
            if (styleTheme.Length == 0)
                return "";

            // Trims, lowercases, spells gray as grey and wraps the theme as '-...-', so each token
            // can be matched with its surrounding dashes. Null input throws at the Length check
            // above.
            styleTheme = "-" + styleTheme.Trim().ToLower().Replace("gray", "grey") + "-";

            // The tmpN shorthands expand into full token lists. For example, 'Tmp1' becomes
            // '-tmp1-', then '--white-flat-tile2-', and finally '-white-flat-tile2-' once the
            // double dash collapses.
            if (styleTheme.Contains("tmp"))
            {

                styleTheme = styleTheme.Replace("tmp1-", "-white-flat-tile2-");
                styleTheme = styleTheme.Replace("tmp2-", "-white-flat-solid7-tile2-");
                styleTheme = styleTheme.Replace("tmp3-", "-white-flat-solid-prompt4-tile3");
                styleTheme = styleTheme.Replace("tmp4-", "-white-flat-prompt-tile2-");


                // reformat remove duplicate "-"s
                styleTheme = styleTheme.Replace("--", "-");
            }

            // Also collapses double dashes in themes without a template, so a hand-typed
            // 'blue--flat' becomes '-blue-flat-'.
            if (styleTheme.Contains("--"))
            {
                styleTheme = styleTheme.Replace("--", "-");
            }

            return styleTheme;
        }

        /// <summary>
        /// Applies a theme string to pi and returns the normalized theme without its outer dashes,
        /// for example 'Blue-Solid' returns 'blue-solid'. Blank input returns '' and 'custom'
        /// returns 'custom', and in both cases pi is untouched. Tokens match as plain substrings,
        /// so the order of the tests decides which of several overlapping tokens wins.
        /// overridePromptTitleColor must not be null, because StylesSetColor reads its Length.
        /// </summary>
        public static string StylesSet(Item pi, string styleTheme, ref string overrideBackgroundColor, ref string overridePromptTitleColor)
        {
            if (styleTheme.Trim().Length == 0)
                return "";

            if (styleTheme.Equals("custom", StringComparison.OrdinalIgnoreCase))
                return "custom";

            styleTheme = StyleTemplateResolve(styleTheme);

            // The dark1 to dark4 presets set the report and table colours, and any other theme
            // resets them to Default. When a colour word also matches below, StylesSetColor
            // overwrites every one of these values, so a preset takes full effect only in a theme
            // without a colour word. The 'dark' inside these tokens also sends StylesSetColor down
            // its dark branches.
            if (  styleTheme.Contains("dark1"))
            {
                pi.report.backcolor = Color.Grey;
                pi.table.style = ReportStyle.Grey;
                pi.table.style2 = ReportStyle.Black;
                pi.table.headerRowBackcolor = Color.DarkGrey;
                pi.table.backcolor = Color.Grey;
                pi.table.totalRowBackcolor = Color.DarkGrey;
            }
            else if (   styleTheme.Contains("dark2"))
            {
                pi.report.backcolor = Color.DarkGrey;
                pi.table.style = ReportStyle.DarkGrey;
                pi.table.style2 = ReportStyle.Black;
                pi.table.headerRowBackcolor = Color.Black;
                pi.table.backcolor = Color.DarkGrey;
                pi.table.totalRowBackcolor = Color.Black;
            }
            else if ( styleTheme.Contains("dark3"))
            {
                pi.report.backcolor = Color.Black;
                pi.table.style = ReportStyle.DarkGrey;
                pi.table.style2 = ReportStyle.Black;
                pi.table.headerRowBackcolor = Color.Black;
                pi.table.backcolor = Color.Black;
                pi.table.totalRowBackcolor = Color.Black;
            }
            else if ( styleTheme.Contains("dark4"))
            {
                pi.report.backcolor = Color.DarkGrey;
                pi.table.style = ReportStyle.DarkGrey;
                pi.table.style2 = ReportStyle.Grey;
                pi.table.headerRowBackcolor = Color.DarkGrey;
                pi.table.backcolor = Color.DarkGrey;
                pi.table.totalRowBackcolor = Color.DarkGrey;
            }
            else
            {
                pi.report.backcolor = Color.Default;
                pi.table.style = ReportStyle.Default;
                pi.table.style2 = ReportStyle.Default;
                pi.table.headerRowBackcolor = Color.Default;
                pi.table.backcolor = Color.Default;
                pi.table.totalRowBackcolor = Color.Default;
            }

            // 'pad' removes padding from both the table and the prompt area. Nothing here sets
            // these flags back to false.
            if ( styleTheme.Contains("pad"))
            {
                pi.table.removePadding = true;
                pi.report.promptRemovePadding = true;
            }
            /////
            if ( styleTheme.Contains("white"))
            {
                // The first colour word found wins, tested in this fixed order, and it names the
                // light and dark enum pair that StylesSetColor uses. White is tested first, so
                // '-white-blue-' is treated as white.
                StylesSetColor(pi, styleTheme, Color.White, Color.Grey, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("black"))
            {
                StylesSetColor(pi, styleTheme, Color.Black, Color.DarkGrey, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("grey"))
            {
                StylesSetColor(pi, styleTheme, Color.Grey, Color.DarkGrey, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("red"))
            {
                StylesSetColor(pi, styleTheme, Color.Red, Color.DarkRed, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("sky"))
            {
                StylesSetColor(pi, styleTheme, Color.Sky, Color.Blue, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("blue"))
            {
                StylesSetColor(pi, styleTheme, Color.Blue, Color.DarkBlue, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("yellow"))
            {
                StylesSetColor(pi, styleTheme, Color.Yellow, Color.DarkYellow, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("brown"))
            {
                StylesSetColor(pi, styleTheme, Color.Brown, Color.DarkBrown, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("green"))
            {
                StylesSetColor(pi, styleTheme, Color.Green, Color.DarkGreen, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("purple"))
            {
                StylesSetColor(pi, styleTheme, Color.Purple, Color.DarkPurple, ref overridePromptTitleColor);
            }
            else if ( styleTheme.Contains("orange"))
            {
                StylesSetColor(pi, styleTheme, Color.Orange, Color.DarkOrange, ref overridePromptTitleColor);
            }


            // The numbered variants are tested before bare 'flat' because 'flat' is a substring of
            // each of them. flat3, flat4 and flat5 leave the column header border as it was.
            if ( styleTheme.Contains("flat2"))
            {
                pi.table.showTableColumnBorder = false;
                pi.table.showTableColHeaderBorder = false;
                pi.table.showTableBorder = true;
                pi.chart.colorsFlat = true;
            }
            else if ( styleTheme.Contains("flat3"))
            {
                pi.table.showTableColumnBorder = false;
                pi.table.showTableBorder = true;
                pi.chart.colorsFlat = true;
            }
            else if ( styleTheme.Contains("flat4"))
            {
                pi.table.showTableColumnBorder = false;
                pi.table.showTableBorder = false;
                pi.chart.colorsFlat = true;
            }

            else if ( styleTheme.Contains("flat5"))
            {
                pi.table.showTableColumnBorder = true;
                pi.table.showTableBorder = false;
                pi.chart.colorsFlat = true;
            }

            else if ( styleTheme.Contains("flat"))
            {
                // FLAT removes ALL borders and ALL fought within the charts.
                pi.table.showTableColumnBorder = false;
                pi.table.showTableColHeaderBorder = false;
                pi.table.showTableBorder = false;
                pi.chart.colorsFlat = true;
            }
            // 'borders' runs after the flat options and turns all three table borders back on, so
            // 'flat-borders' keeps only the flat chart colours.
            if ( styleTheme.Contains("borders"))
            {
                pi.table.showTableColumnBorder = true;
                pi.table.showTableColHeaderBorder = true;
                pi.table.showTableBorder = true;
            }

            // An fn token is copied only while customFont is empty. The text that FindBlock
            // returns between 'fn' and the next dash is prefixed with 'fn' again, so
            // '-white-fn07-' stores 'fn07', which ThemeFontGet maps to Verdana.
            if ( styleTheme.Contains("fn") && pi.customFont.Length == 0)
            {
                string foundChop, foundBetween;
                string inputB = styleTheme + "-";
                if (galrarix.Library.Strings.FindBlock("fn", "-", ref inputB, out foundChop, out foundBetween))
                {
                    pi.customFont = "fn" + foundBetween;
                }
            }

            string backColor, foreColor;

            // The chart background follows the table background chosen above. A non-default
            // background gets white legend, category and data labels when its enum name contains
            // Dark or Black, and black labels otherwise. Color.Default leaves the label colours as
            // they were.
            if (pi.chart != null)
            {
                pi.chart.backColor = pi.table.backcolor;
                GetColours(pi.chart.backColor.ToString(), false, out backColor, out foreColor);
                if (pi.chart.backColor != Color.Default)
                {
                    // Best guess at contrasting colors
                    if (pi.chart.backColor.ToString().Contains("Dark") || pi.chart.backColor.ToString().Contains("Black"))
                    {
                        pi.chart.legendFontColor = Color.White;
                        pi.chart.categoryLabelColor = Color.White;
                        pi.chart.dataLabelColor = Color.White;
                    }
                    else
                    {
                        pi.chart.legendFontColor = Color.Black;
                        pi.chart.categoryLabelColor = Color.Black;
                        pi.chart.dataLabelColor = Color.Black;
                    }
                }
            }


            // The layout takes the table background, and its title format takes the light
            // (non-chart) back and fore pair that GetColours gives for that enum name. Any
            // exception while setting the title format, such as a null titleFormat, is swallowed.
            if (pi.layout != null)
            {
                pi.layout.backcolor = pi.table.backcolor;
                GetColours(pi.layout.backcolor.ToString(), false, out backColor, out foreColor);
                if (pi.table.style == ReportStyle.Default)
                {
                    pi.layout.backcolor = pi.table.backcolor;
                    try
                    {
                        pi.layout.titleFormat.backColor = backColor;
                        pi.layout.titleFormat.foreColor = foreColor;
                    }
                    catch { }
                }
                else
                {
                    pi.layout.backcolor = pi.table.backcolor;
                    try
                    {
                        pi.layout.titleFormat.backColor = backColor;
                        pi.layout.titleFormat.foreColor = foreColor;
                    }
                    catch { }
                }
            }


            // Size options are read from a copy wrapped in extra dashes: -st sets the title font
            // size, -sp the report font size and -sc the table font size. Numbers below 5 are
            // ignored, so '-blue-st18-' sets a title size of 18 and '-st3-' changes nothing.
            // inputA is passed by ref, so each FindBlock call may change the text that later
            // searches see.
            string inputA = "-" + styleTheme + "-";
            string chop, between;
            if (inputA.Contains("-st") || inputA.Contains("-sp") || inputA.Contains("-sc") || inputA.Contains("-se"))
            {
                if (galrarix.Library.Strings.FindBlock("-st", "-", ref inputA, out between, out chop))
                {
                    if (galrarix.Library.Data.ValInt(chop) >= 5)
                    {
                        pi.titleReportFormat.fontSize = galrarix.Library.Data.ValInt(chop);
                    }
                }
                if (galrarix.Library.Strings.FindBlock("-sp", "-", ref inputA, out between, out chop))
                {
                    if (galrarix.Library.Data.ValInt(chop) >= 5)
                    {
                        pi.report.fontSize = galrarix.Library.Data.ValInt(chop);
                    }
                }
                if (galrarix.Library.Strings.FindBlock("-sc", "-", ref inputA, out between, out chop))
                {
                    if (galrarix.Library.Data.ValInt(chop) >= 5)
                    {
                        pi.table.fontSize = galrarix.Library.Data.ValInt(chop);
                    }
                }
            }
            // Add support for setting custom font colour based on a numeric code
            if (inputA.Contains("-tc"))
            {
                string colorNumber;
                if (galrarix.Library.Strings.FindBlock("-tc", "-", ref inputA, out between, out colorNumber))
                {
                    // -tcN picks the Color value at position N in Enum.GetValues order (ascending
                    // underlying value), counting from 0, and N must be at least 1. The light
                    // background that GetColours gives for it becomes the fore colour of both the
                    // title and the description. A position past the last value, or a colour with
                    // no background in GetColours, changes nothing.
                    int pos = galrarix.Library.Data.ValInt(colorNumber);
                    if (pos > 0)
                    {
                        System.Array colors = Enum.GetValues(typeof(Color));
                        int colorPos = 0;
                        foreach (Color colorValue in colors)
                        {
                            if (colorPos == pos)
                            {
                                GetColours(colorValue.ToString(), false, out backColor, out foreColor);
                                if (backColor.Length > 0)
                                {
                                    pi.titleReportFormat.foreColor = backColor;
                                    pi.descReportFormat.foreColor = backColor;
                                }
                                break;
                            }
                            colorPos++;
                        }
                    }
                }
            }
            // Strips one leading and one trailing dash so the returned theme reads like the input,
            // for example '-blue-solid-' returns 'blue-solid'.
            if (styleTheme.StartsWith("-"))
            {
                styleTheme = galrarix.Library.Strings.ReplaceFirst(styleTheme, "-", "");
            }
            if (styleTheme.EndsWith("-"))
            {
                styleTheme = galrarix.Library.Strings.ReplaceLast(styleTheme, "-", "");
            }
            return styleTheme;
        }

        /// <summary>
        /// Applies one colour family to pi, with colorBase as the light member and colorBaseDark as
        /// the dark one; ReportStyle values come from matching names. It always sets table.style,
        /// style2, the header and total row colours, the table and chart backgrounds, the report
        /// background and the layout background. Example: tmp2 expands to
        /// '-white-flat-solid7-tile2-', and with White/Grey this gives Grey header and total rows,
        /// style Grey, style2 White, a White table and chart, a Default report background and a
        /// White layout.
        /// </summary>
        public static void StylesSetColor(Item pi, string styleTheme, Color colorBase, Color colorBaseDark, ref string overridePromptTitleColor)
        {
            Color cHigh = GetColorEnumName(colorBase.ToString());
            Color cLow = GetColorEnumName(colorBaseDark.ToString());
            ReportStyle cHighStyle = GetColorStyleEnumName(colorBase.ToString());
            ReportStyle cLowStyle = GetColorStyleEnumName(colorBaseDark.ToString());
            // Resolved again in case a caller passes a raw tmp shorthand, because only the
            // expanded tokens match the tests below.
            if (styleTheme.Contains("tmp"))
            {
                styleTheme = StyleTemplateResolve(styleTheme);
            }
            // 'invert' swaps light and dark for every later step. For example, a non-dark blue
            // theme with invert uses the DarkBlue style for the body and Blue for the header and
            // total rows.
            if (styleTheme.Contains("invert"))
            {
                Color temp = cHigh;
                cHigh = cLow;
                cLow = temp;
                ReportStyle tempReport = cHighStyle;
                cHighStyle = cLowStyle;
                cLowStyle = tempReport;
            }
            // Only an empty value is filled, with the lowercased dark name ('darkblue' for blue).
            // A black base or any prompt option below replaces the value regardless.
            if (overridePromptTitleColor.Length == 0)
            {
                overridePromptTitleColor = cLow.ToString().ToLower();
            }
            // 'dark' anywhere in the theme, including dark1 to dark4, selects the dark table
            // styles. Otherwise the alternate row style is White.
            if (styleTheme.Contains("dark"))
            {
                pi.table.style = cHighStyle; // Light Style
                pi.table.style2 = cLowStyle;
            }
            else
            {
                pi.table.style2 = ReportStyle.White;
                pi.table.style = cHighStyle;
            }
            pi.table.headerRowBackcolor = cLow;
            pi.table.totalRowBackcolor = cLow;

            // A black base forces black rows, DarkGrey styles, a black title and a 'black' prompt
            // title colour, before the solid options may change the table again.
            if (colorBase == Color.Black)
            {
                pi.table.headerRowBackcolor = Color.Black;
                pi.table.totalRowBackcolor = Color.Black;
                pi.table.style = ReportStyle.DarkGrey;
                pi.table.style2 = ReportStyle.DarkGrey;
                pi.report.backcolorTitle = Color.Black;
                overridePromptTitleColor = "black";
            }


            // solid2 to solid7 are tested before bare 'solid' because 'solid' is a substring of
            // each. Several of them handle a White base before the dark test, so a white theme
            // ignores 'dark' there.
            if (styleTheme.Contains("solid2"))
            {
                if (colorBase == Color.White)
                {
                    pi.table.headerRowBackcolor = Color.White;
                    pi.table.totalRowBackcolor = Color.White;
                    pi.table.style = ReportStyle.Grey;
                    pi.table.style2 = ReportStyle.Grey;
                }
                else if (styleTheme.Contains("dark"))
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = cHighStyle;
                    pi.table.style2 = cHighStyle;
                }
                else
                {
                    pi.table.headerRowBackcolor = cHigh;
                    pi.table.totalRowBackcolor = cHigh;
                    pi.table.style = cLowStyle;
                    pi.table.style2 = cLowStyle;
                }
            }
            else if (styleTheme.Contains("solid3"))
            {
                if (styleTheme.Contains("dark"))
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = ReportStyle.Grey;
                    pi.table.style2 = ReportStyle.Grey;
                }
                else
                {
                    pi.table.headerRowBackcolor = cHigh;
                    pi.table.totalRowBackcolor = cHigh;
                    pi.table.style = cHighStyle;
                    pi.table.style2 = cHighStyle;
                }
            }
            else if (styleTheme.Contains("solid4"))
            {
                if (styleTheme.Contains("dark"))
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = ReportStyle.DarkGrey;
                    pi.table.style2 = ReportStyle.DarkGrey;
                }
                else
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = cLowStyle;
                    pi.table.style2 = cLowStyle;
                }
            }
            else if (styleTheme.Contains("solid5"))
            {
                if (colorBase == Color.White)
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = ReportStyle.DarkGrey;
                    pi.table.style2 = ReportStyle.DarkGrey;
                }
                else if (styleTheme.Contains("dark"))
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = ReportStyle.Black;
                    pi.table.style2 = ReportStyle.Black;
                }
                else
                {
                    pi.table.headerRowBackcolor = cHigh;
                    pi.table.totalRowBackcolor = cHigh;
                    pi.table.style = ReportStyle.White;
                    pi.table.style2 = ReportStyle.White;
                }
            }
            else if (styleTheme.Contains("solid6"))
            {
                if (colorBase == Color.White)
                {
                    pi.table.headerRowBackcolor = Color.DarkGrey;
                    pi.table.totalRowBackcolor = Color.DarkGrey;
                    pi.table.style = ReportStyle.White;
                    pi.table.style2 = ReportStyle.White;
                }
                else if (styleTheme.Contains("dark"))
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = ReportStyle.DarkGrey;
                    pi.table.style2 = cLowStyle;
                }
                else
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = ReportStyle.White;
                    pi.table.style2 = ReportStyle.White;
                }
            }
            else if (styleTheme.Contains("solid7"))
            {
                if (styleTheme.Contains("dark"))
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = cHighStyle;
                    pi.table.style2 = cLowStyle;
                }
                else
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style2 = cHighStyle;
                    pi.table.style = cLowStyle;
                }
            }
            else if (styleTheme.Contains("solid"))
            {
                if (colorBase == Color.White)
                {
                    pi.table.headerRowBackcolor = Color.DarkGrey;
                    pi.table.totalRowBackcolor = Color.DarkGrey;
                    pi.table.style = ReportStyle.White;
                    pi.table.style2 = ReportStyle.Grey;
                }
                else if (colorBase == Color.Black)
                {
                    pi.table.headerRowBackcolor = Color.Black;
                    pi.table.totalRowBackcolor = Color.Black;
                    pi.table.style = ReportStyle.DarkGrey;
                    pi.table.style2 = ReportStyle.DarkGrey;
                }
                else if (styleTheme.Contains("dark"))
                {
                    // Default solid (DARK)
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = ReportStyle.Grey;
                    pi.table.style2 = ReportStyle.DarkGrey;
                }
                else
                {
                    pi.table.headerRowBackcolor = cLow;
                    pi.table.totalRowBackcolor = cLow;
                    pi.table.style = ReportStyle.White;
                    pi.table.style2 = ReportStyle.Grey;
                }
            }
            // Table background: bg2 to bg6 pick the dark member or a fixed colour, bare 'bg' uses
            // the light member, and no bg token gives White. The numbered forms come first because
            // 'bg' is a substring of each.
            if (styleTheme.Contains("bg2"))
            {
                // Dimmer table background
                pi.table.backcolor = cLow;
            }
            else if (styleTheme.Contains("bg3"))
            {
                // Table background - background is white
                pi.table.backcolor = Color.White;
            }
            else if (styleTheme.Contains("bg4"))
            {
                // Table background - background is Grey
                pi.table.backcolor = Color.Grey;
            }
            else if (styleTheme.Contains("bg5"))
            {
                // Table background - background is DarkGrey
                pi.table.backcolor = Color.DarkGrey;
            }
            else if (styleTheme.Contains("bg6"))
            {
                // Table background - background is Black
                pi.table.backcolor = Color.Black;
            }
            else if (styleTheme.Contains("bg"))
            {
                // Table background - background matches backgrodun colot
                pi.table.backcolor = cHigh; // Color Normal colours BLUE, RED etc.
            }
            else
            {
                pi.table.backcolor = Color.White;
            }

            // The chart background always follows the table background set just above.
            pi.chart.backColor = pi.table.backcolor;

            // The prompt options colour the title bar and the report background, and each one also
            // overwrites overridePromptTitleColor with the lowercased enum name. Bare 'prompt'
            // uses the dark member for the title and the light member for the background.
            if (styleTheme.Contains("prompt"))
            {
                if (styleTheme.Contains("prompt2"))
                {
                    pi.report.backcolorTitle = cLow;
                    overridePromptTitleColor = cLow.ToString().ToLower();
                    pi.report.backcolor = cLow;
                }
                else if (styleTheme.Contains("prompt3"))
                {   // Blue instead of DarkBlue
                    pi.report.backcolorTitle = cHigh;
                    overridePromptTitleColor = cHigh.ToString().ToLower();
                    pi.report.backcolor = cHigh;
                }
                else if (styleTheme.Contains("prompt4"))
                {
                    pi.report.backcolorTitle = cLow;
                    overridePromptTitleColor = cLow.ToString().ToLower();
                    pi.report.backcolor = Color.White;
                }
                else if (styleTheme.Contains("prompt5"))
                {
                    pi.report.backcolorTitle = cHigh;
                    overridePromptTitleColor = cHigh.ToString().ToLower();
                    pi.report.backcolor = Color.White;
                }

                else if (styleTheme.Contains("prompt6"))
                {
                    pi.report.backcolorTitle = cHigh;
                    overridePromptTitleColor = cHigh.ToString().ToLower();
                    pi.report.backcolor = cLow;
                }
                else
                {
                    pi.report.backcolorTitle = cLow;
                    overridePromptTitleColor = cLow.ToString().ToLower();
                    pi.report.backcolor = cHigh;
                }
            }
            else
            {
                // With no prompt token the report background returns to Default, which also
                // replaces any value set by a dark preset in StylesSet.
                pi.report.backcolor = Color.Default;
            }
            // With the table on the Default style the layout takes the darker colour; with its own style
            // the layout takes the table background.
            if (pi.layout != null)
            {
                if (pi.table.style == ReportStyle.Default)
                {
                    pi.layout.backcolor = cLow;
                }
                else
                {
                    pi.layout.backcolor = pi.table.backcolor;
                }
            }
        }

        /// <summary>
        /// Resolves a font code to a font name and returns true only when a code is found. Null or
        /// empty input gives false and an empty name. Input with no leading 'fn' and no '-fn' is
        /// taken as a font name itself and returned in fontName, still with false.
        /// </summary>
        public static bool ThemeFontGet(string fontCodeOrName, out string fontName)
        {
            fontName = "";
            if (string.IsNullOrEmpty(fontCodeOrName))
            {
                return false;
            }
            if (!fontCodeOrName.StartsWith("fn") && !fontCodeOrName.Contains("-fn"))
            {
                fontName = fontCodeOrName;
                return false;
            }
            // Each font's position in this array is its code, 'fn' plus a two-digit index from 00
            // to 29. Inserting or reordering names changes what saved fn codes resolve to.
            string[] fonts  = new string[] { "Arial", "Sans-Serif", "Serif", "System-ui", "Helvetica", "Calibri", "Clean", "Verdana", "Georgia", "Tahoma", "Arial Black", "Times New Roman", "Times", "Courier New", "Courier", "Monospacev", "Impact", "Comic Sans MS", "Cursive", "Fantasy", "Montserrat", "Noto Sans JP", "Noto Serif JP", "Lora", "Concert One", "Kosugi Maru", "Oswald", "Roboto", "Slabo", "Phetsarath" };
            bool found = false;
            // An exact code matches ignoring case, so 'FN02' gives Serif. 'fn2' without the
            // leading zero matches nothing.
            for (int a=0;a < fonts.Length;a++)
            {
                if (fontCodeOrName.Equals("fn" + a.ToString("00"), StringComparison.OrdinalIgnoreCase))
                {
                    fontName = fonts[a];
                    found = true;
                    break;
                }
            }
            // Otherwise a full theme string is searched, case-sensitively, and the lowest index
            // whose '-fnNN' appears wins; for example '-white-fn07-' gives Verdana. A value that
            // starts with fn but matches no index returns false with an empty name.
            if (!found)
            {
                // for the new "-theme-" support.
                for (int a = 0; a < fonts.Length; a++)
                {
                    if (fontCodeOrName.Contains("-fn" + a.ToString("00")))
                    {
                        fontName = fonts[a];
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

    }
}
