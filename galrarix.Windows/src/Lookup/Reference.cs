/*
 * Shows a modal picker of placeholder tokens and HTML snippets in a tree, and hands the one the
 * user picks back to the caller. Each leaf node carries its exact insert text in Tag, while its
 * Text is only a caption. The constructors store the title, category, optional query item and
 * optional localization. On Load the form prepares the icon, title, images and translation, then
 * Display fills the tree; the category and the query item's filter and output lists decide which
 * groups appear. OK or a double-click on a tagged node copies that Tag into result and sets
 * DialogResult to OK; the caller reads result after the dialog closes.
 */
using galrarix.Windows.Library;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Dialog form whose public fields are set by the constructors before showing, plus result,
    /// which is read after the form closes.
    /// </summary>
    public class Reference : System.Windows.Forms.Form
    {
        /// <summary>Query Item</summary>
        public galrarix.Query.Command.Item _queryItem;

        /// <summary>
        /// Designer container that owns imageListMain; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        /// <summary>
        /// Holds group nodes with no Tag and leaf nodes whose Tag is the text returned in result.
        /// </summary>
        private System.Windows.Forms.TreeView tvReferences;
        private System.Windows.Forms.ImageList imageListMain;

        /// <summary>Display title</summary>
        public string _title = "";
        /// <summary>
        /// When null, every caption falls back to the built-in English default passed to
        /// LanguageTextDefaultGet and no form translation runs.
        /// </summary>
        private Localization _localization;

        /// <summary>Form results</summary>
        public string result = "";

        /// <summary>
        /// Display compares only against TitleBasic and TitleExtended. Every value other than
        /// TitleBasic, including None, CustomHtml and both ReportingRows values, adds the Company
        /// Details group; only TitleExtended adds the leading Publisher group.
        /// </summary>
        public enum Category
        {
            None,

            TitleBasic,

            TitleExtended,

            CustomHtml,

            ReportingRowsFormula,

            ReportingRowsDescription
        }

        /// <summary>
        /// Defaults to TitleBasic, which the constructor without a category parameter keeps, so
        /// that form shows no Company Details group.
        /// </summary>
        public Reference.Category _category = Reference.Category.TitleBasic;

        /// <summary>
        /// InitializeComponent runs first so the controls exist before any field is used; no
        /// localization is stored, so captions use the English defaults.
        /// </summary>
        public Reference(string title, Reference.Category category)
        {
            this.InitializeComponent();
            _title = title;
            _category = category;

        }//END

        public Reference(string title, Reference.Category category, Localization localization)
        {
            this.InitializeComponent();
            _title = title;
            _category = category;
            _localization = localization;
        }//END


        /// <summary>
        /// Most complete constructor: the category picks the optional groups and the query item
        /// adds the filter, print, data and row groups.
        /// </summary>
        public Reference(string title, Reference.Category category, galrarix.Query.Command.Item queryItem, Localization localization)
        {
            this.InitializeComponent();
            _title = title;
            _category = category;
            _queryItem = queryItem;
            _localization = localization;

        }//END

        /// <summary>
        /// The category keeps its TitleBasic default here, so only the query item changes which
        /// groups appear.
        /// </summary>
        public Reference(string title, galrarix.Query.Command.Item queryItem, Localization localization)
        {
            this.InitializeComponent();
            _title = title;
            _queryItem = queryItem;
            _localization = localization;

        }//END

        /// <summary>
        /// Returns the key unchanged when no localization is set; otherwise the localization lookup
        /// decides the text.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                return text;
            }
            return _localization.GetText(text);
        }//END

        /// <summary>
        /// Without localization, TrimStart with an empty char array strips leading white space, so
        /// the added space is removed: ("Row", "5") gives "Row5", and a null p1 gives just "Row".
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                return text + (" " + p1).TrimStart(new char[0]);
            }
            return _localization.GetText(text, p1);
        }//END

        /// <summary>
        /// Without localization the English default wins, and the key is returned only when that
        /// default is empty: ("UserDetails", "User Details") gives "User Details", ("Code", "")
        /// gives "Code". With localization the default is ignored and only the key is looked up.
        /// </summary>
        private string LanguageTextDefaultGet(string text, string defaultValue)
        {
            if (_localization == null)
            {
                if (defaultValue.Length == 0)
                {
                    return text;
                }
                else
                {
                    return defaultValue;
                }
            }
            return _localization.GetText(text);
        }//END

        /// <summary>
        /// Order matters: the title, image list and translation are set up before Display adds
        /// nodes, and any failure is reported through the error log instead of stopping the form.
        /// </summary>
        private void LookupReference_Load(System.Object sender, System.EventArgs e)
        {
            try
            {

                // A failure while loading the icon is swallowed, so a missing icon never prevents
                // the tree from being built.
                try
                {
                    this.Icon = galrarix.Library.Icons.GetIcon("Attribute");
                }
                catch
                {

                }

                if (_title.Length > 0)
                {
                    this.Text = _title;
                }

                // The shared image list is filled here and assigned to the tree again, so the
                // icons set by NodeAdd can resolve against it.
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                tvReferences.ImageList = imageListMain;

                // Clearing first means the tree only ever holds the nodes that Display adds.
                tvReferences.Nodes.Clear();
                if (_localization != null)
                {
                    // Runs before Display, so the tree captions are not part of this call; they
                    // get their text from LanguageTextDefaultGet as each node is added.
                    _localization.TranslateWinForm(this, null);
                }

                Display();

            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
            }
        }//EMD

        /// <summary>
        /// Only nodes made here receive a Tag; group nodes are added directly through Nodes.Add
        /// with no Tag, so OK and double-click ignore them. The returned node lets a caller nest
        /// more entries under it.
        /// </summary>
        public System.Windows.Forms.TreeNode NodeAdd(System.Windows.Forms.TreeNode parentNode, string syntax, string caption)
        {
            System.Windows.Forms.TreeNode node = parentNode.Nodes.Add(caption);
            node.Tag = syntax;
            galrarix.Windows.Library.TreeView.NodeIconSet(node, "Attribute");
            return node;
        }//END

        /// <summary>
        /// Builds every group in a fixed order, reusing parentNode for each new top-level group and
        /// columnNode for the nested per-filter or per-column groups. Group captions go through
        /// LanguageTextDefaultGet, while many leaf captions are fixed English text.
        /// </summary>
        private void Display()
        {
            try
            {
                System.Windows.Forms.TreeNode parentNode = null;
                System.Windows.Forms.TreeNode columnNode = null;

                // The Publisher version and author group comes first, and only for TitleExtended.
                if (_category == Category.TitleExtended)
                {
                    parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Publisher", "Publisher"));
                    NodeAdd(parentNode, "{*Publisher.Version}", LanguageTextDefaultGet("Publisher", "Version"));
                    NodeAdd(parentNode, "{*Publisher.Modified.Date}", LanguageTextDefaultGet("LastModified", "Last Modified") + " - " + LanguageTextDefaultGet("Date", "Date"));
                    NodeAdd(parentNode, "{*Publisher.Modified.Time}", LanguageTextDefaultGet("LastModified", "Last Modified") + " - " + LanguageTextDefaultGet("Time", "Time"));
                    NodeAdd(parentNode, "{*Publisher.Author}", LanguageTextDefaultGet("Author", "Author"));
                    NodeAdd(parentNode, "{*Publisher.Email}", LanguageTextDefaultGet("Email", "Email"));
                    NodeAdd(parentNode, "{*Publisher.Code}", LanguageTextDefaultGet("Code", "Code"));
                    NodeAdd(parentNode, "{*Publisher.Group}", LanguageTextDefaultGet("Group", "Group"));
                }//IF

                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("UserDetails", "User Details"));
                NodeAdd(parentNode, "{*User}", LanguageTextDefaultGet("User", "User"));
                NodeAdd(parentNode, "{*User.Desc}", LanguageTextDefaultGet("UserDescription", "User Description"));
                NodeAdd(parentNode, "{*User.Email}", LanguageTextDefaultGet("Email", "Email"));
                NodeAdd(parentNode, "{*User.Code}", LanguageTextDefaultGet("UserAccount", "User Account"));
                NodeAdd(parentNode, "{*User.Is.Admin}", LanguageTextDefaultGet("AdminRights", "Admin Rights"));
                NodeAdd(parentNode, "{*User.Language}", LanguageTextDefaultGet("LanguageCode", "Language Code"));

                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("DateTime", "Date Time"));
                NodeAdd(parentNode, "{*Date}", LanguageTextDefaultGet("Date", "Date"));
                NodeAdd(parentNode, "{*DateTime}", LanguageTextDefaultGet("DateTime", "Date Time"));
                NodeAdd(parentNode, "{*DateTimeUtc}", LanguageTextDefaultGet("DateTime", "Date Time") + " UTC");
                NodeAdd(parentNode, "{*DateTimeStamp}", LanguageTextDefaultGet("DateTime", "Date Time Stamp") + " yyyyMMddhhMMss");
                NodeAdd(parentNode, "{*DateTimeUtcStamp}", LanguageTextDefaultGet("DateTime", "Date Time Stamp") + " UTC yyyyMMddhhMMss");
                // The text inside the square brackets is part of the inserted token, so the user
                // can edit the format after inserting it.
                NodeAdd(parentNode, "{*Date[yyyy-MM-dd]}", LanguageTextDefaultGet("Date", "Date") + " - " + LanguageTextDefaultGet("FormatCustom", "Custom Format"));
                NodeAdd(parentNode, "{*Date[yy]}", LanguageTextDefaultGet("Year", "Year"));
                NodeAdd(parentNode, "{*Date[MMM]}", LanguageTextDefaultGet("Month", "Month"));
                NodeAdd(parentNode, "{*Date[dd]}", LanguageTextDefaultGet("Day", "Day"));
                NodeAdd(parentNode, "{*Time}", LanguageTextDefaultGet("Time", "Time"));
                NodeAdd(parentNode, "{*Time[HH:mm:ss]}", LanguageTextDefaultGet("Time", "Time") + " - " + LanguageTextDefaultGet("FormatCustom", "Custom Format"));

                // The filter group needs both a query item and its filter object; without them
                // neither the named nor the positional filter entries appear.
                if (_queryItem != null && _queryItem.filter != null)
                {

                    parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Filters", "Query Filters"));

                    int i = 0;
                    // maxFilters drives the positional loop below; raising a zero count to 1
                    // ensures an empty filter list still offers the Filter[1] entries.
                    int maxFilters = _queryItem.filter.items.Count;
                    if (maxFilters <= 0)
                    {
                        maxFilters = 1;
                    }//IF

                    for (i = 0; i < _queryItem.filter.items.Count; i++)
                    {
                        // Filters with an empty name get no "@" sub-group here; the positional
                        // loop below covers their slots instead.
                        if (_queryItem.filter.items[i].name.Length > 0)
                        {

                            // The "@name" node has no Tag, so it only groups the variants below.
                            // For a filter named Status, the from-value leaf inserts
                            // "{*Filter[@Status]1}" and the to-value leaf inserts
                            // "{*Filter[@Status]2}".
                            columnNode = parentNode.Nodes.Add("@" + _queryItem.filter.items[i].name);

                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]}", "From..To Values  {*Filter[@" + _queryItem.filter.items[i].name + "]}");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "][ShowAll]}", "From..To Values [ShowAll] {*Filter[@" + _queryItem.filter.items[i].name + "][ShowAll]}");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "][HideAll]}", "From..To Values [HideAll] {*Filter[@" + _queryItem.filter.items[i].name + "][HideAll]}");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1}", LanguageTextDefaultGet("FilterValueFrom", "From Value") + "  {*Filter[@" + _queryItem.filter.items[i].name + "]1} ");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]2}", LanguageTextDefaultGet("FilterValueTo", "To Value") + "   {*Filter[@" + _queryItem.filter.items[i].name + "]2} ");


                            // formatText is a caption prefix reused in turn for the date, number
                            // and text format families, then replaced for the encoding and
                            // decoding lists.
                            string formatText = LanguageTextDefaultGet("FormatCustom", "Custom Format") + " - " +
                                LanguageTextDefaultGet("Dates", "Dates") + " / ";

                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=dd-MMM-yyyy[ShowAll][Caption=MyCaption ][Label= to ]}", formatText + "From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=dd-MMM-yyyy[HideAll][Caption=MyCaption ][Label= to ]}", formatText + "From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=dd-MMM-yyyy[HideAll][CaptionBold=MyCaption ][Label= to ]}", formatText + "(Bold) From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=dd-MMM-yyyy}", formatText + LanguageTextDefaultGet("FilterValueFrom", "From Value"));
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]2_format=dd-MMM-yyyy}", formatText + LanguageTextDefaultGet("FilterValueTo", "To Value"));

                            formatText = LanguageTextDefaultGet("FormatCustom", "Custom Format") + " - " +
                                LanguageTextDefaultGet("Numbers", "Numbers") + " / ";
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=#,##0[ShowAll][Caption=MyCaption ][Label= to ]}", formatText + "From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=#,##0[HideAll][Caption=MyCaption ][Label= to ]}", formatText + "From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=#,##0[HideAll][CaptionBold=MyCaption ][Label= to ]}", formatText + "(Bold) From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=#,##0}", formatText + LanguageTextDefaultGet("FilterValueFrom", "From Value"));
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]2_format=#,##0}", formatText + LanguageTextDefaultGet("FilterValueTo", "To Value"));

                            formatText = LanguageTextDefaultGet("FormatCustom", "Custom Format") + " - " +
                                LanguageTextDefaultGet("Text", "Text") + " / ";
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=@[ShowAll][Caption=MyCaption ][Label= to ]}", formatText + "From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=@[HideAll][Caption=MyCaption ][Label= to ]}", formatText + "From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]_format=@[HideAll][CaptionBold=MyCaption ][Label= to ]}", formatText + "(Bold) From..To Values");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=@}", formatText + LanguageTextDefaultGet("FilterValueFrom", "From Value"));
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]2_format=@}", formatText + LanguageTextDefaultGet("FilterValueTo", "To Value"));

                            formatText = LanguageTextDefaultGet("DataEncoding", "Encoding") + " / ";
                            // The encoding and decoding variants are only offered on the from
                            // value (suffix 1), not on the to value.
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=EncodeURL}", formatText + "URL");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=EncodeHTML}", formatText + "HTML");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=EncodeJS}", formatText + "Javascript Single Quotes");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=EncodeBase64}", formatText + "Base64");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=EncodeHEX}", formatText + "HEX");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=EncodeTripleDES:password}", formatText + "TripleDES");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=EncodeSHA1}", formatText + "SHA 1");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=EncodeSHA256}", formatText + "SHA 256");

                            formatText = LanguageTextDefaultGet("DataDecoding", "Decoding") + " / ";
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=DecodeURL}", formatText + "URL");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=DecodeHTML}", formatText + "HTML");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=DecodeJS}", formatText + "Javascript Single Quotes");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=DecodeBase64}", formatText + "Base64");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=DecodeHEX}", formatText + "HEX");
                            NodeAdd(columnNode, "{*Filter[@" + _queryItem.filter.items[i].name + "]1_format=DecodeTripleDES:password}", formatText + "TripleDES");

                        }//IF
                    }//NEXT

                    // Indexes are 1-based in the token and 0-based in the list. With names "" and
                    // "Region", j=1 hits the unnamed item and adds the Filter[1] entries, while
                    // Region only appears as its "@Region" group. With an empty list, maxFilters
                    // is 1 and j-1 >= Count, so only Filter[1] is added.
                    for (int j = 1; j <= maxFilters; j++)
                    {
                        if ((j - 1 >= _queryItem.filter.items.Count) || (_queryItem.filter.items[j - 1].name.Length <= 0))
                        {
                            NodeAdd(parentNode, "{*Filter[" + j.ToString() + "]}", "Filter[" + j.ToString() + "] " + LanguageTextDefaultGet("DataValues", "Values"));
                            NodeAdd(parentNode, "{*Filter[" + j.ToString() + "].Value[1]}", "Filter[" + j.ToString() + "] " + LanguageTextDefaultGet("FilterValueFrom", "From Value"));
                            NodeAdd(parentNode, "{*Filter[" + j.ToString() + "].Value[2]}", "Filter[" + j.ToString() + "] " + LanguageTextDefaultGet("FilterValueTo", "To Value"));
                        }//IF
                    }//NEXT
                }//IF

                // Company contact tokens appear for every category except TitleBasic.
                if (_category != Category.TitleBasic)
                {

                    parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("CompanyDetails", "Company Details"));
                    NodeAdd(parentNode, "{*Company.Name}", "Name");
                    NodeAdd(parentNode, "{*Company.Email}", "Email");
                    NodeAdd(parentNode, "{*Company.Phone}", "Phone");
                    NodeAdd(parentNode, "{*Company.Fax}", "Fax");
                    NodeAdd(parentNode, "{*Company.WebSite}", "Web Site");
                    NodeAdd(parentNode, "{*Company.Address1}", "Address 1");
                    NodeAdd(parentNode, "{*Company.Address2}", "Address 2");
                    NodeAdd(parentNode, "{*Company.City}", "City");
                    NodeAdd(parentNode, "{*Company.State}", "State");
                    NodeAdd(parentNode, "{*Company.Country}", "Country");
                }//IF


                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("DataModelProductInfo", "Product Information"));
                // These tags contain the literal CodeGoesHere text, so the inserted token keeps it
                // until the user replaces it.
                NodeAdd(parentNode, "{*Product.Description.CodeGoesHere}", "Product Description");
                NodeAdd(parentNode, "{*Product.ID.CodeGoesHere}", "Product Unique ID");
                NodeAdd(parentNode, "{*Product.Author.CodeGoesHere}", "Product Author");
                NodeAdd(parentNode, "{*Product.Company.CodeGoesHere}", "Product Company");
                NodeAdd(parentNode, "{*Product.Copyright.CodeGoesHere}", "Product Copyright");
                NodeAdd(parentNode, "{*Product.URL.CodeGoesHere}", "Product URL");
                NodeAdd(parentNode, "{*Product.Comments.CodeGoesHere}", "Product Comments");
                NodeAdd(parentNode, "{*Product.History.CodeGoesHere}", "Product History");
                NodeAdd(parentNode, "{*Product.Version.CodeGoesHere}", "Product Version");
                NodeAdd(parentNode, "{*Product.VersionMajor.CodeGoesHere}", "Product Version - Major");
                NodeAdd(parentNode, "{*Product.VersionMinor.CodeGoesHere}", "Product Version - Minor");
                NodeAdd(parentNode, "{*Product.VersionBuild.CodeGoesHere}", "Product Version - Build");
                NodeAdd(parentNode, "{*Product.VersionRevision.CodeGoesHere}", "Product Version - Revision");
                NodeAdd(parentNode, "{*Product.LastModified.CodeGoesHere}", "Product Last Modified Date");


                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("SystemProperties", "System Properties"));
                NodeAdd(parentNode, "{*Global.Value.CodeGoesHere}", "Get a Global System Property Value of the specified code");
                // The double square brackets and the pipe are part of the inserted text, showing
                // where the two parameters go.
                NodeAdd(parentNode, "{*Global.Value.Code[[param1|param2]]}", "Get a Global System Property Value of the specified code and pass parameters into it where %%1 is the 1st and %%2 is the 2nd parameter");


                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Application", "Application"));
                NodeAdd(parentNode, "{*Application.Instance.Code}", "Get the Service Instance Code");
                NodeAdd(parentNode, "{*Application.Instance.Description}", "Get the Service Instance Description");
                NodeAdd(parentNode, "{*Application.Instance.ID}", "Get the Service Instance ID");
                // These tokens start with "{_" rather than "{*", and are inserted exactly as
                // written.
                NodeAdd(parentNode, "{_Application.Version}", "Application Version");
                NodeAdd(parentNode, "{_Application.Version.Major}", "Application Version Major");
                NodeAdd(parentNode, "{_Application.Version.Minor}", "Application Version Minor");
                NodeAdd(parentNode, "{_Application.Version.Build}", "Application Version Build");
                NodeAdd(parentNode, "{_Application.Version.Revision}", "Application Version Revision");
                NodeAdd(parentNode, "{_Application.Datamodel.Present.ProductCodeGoesHere}", "Application DataModel Present Check");

                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Publisher", "Publisher"));
                NodeAdd(parentNode, "{*Publisher.Menu.Title}", "Menu Title");
                NodeAdd(parentNode, "{*Publisher.Report.Title}", "Report Title");
                NodeAdd(parentNode, "{*Publisher.Report.Description}", "Report Description");
                NodeAdd(parentNode, "{*Publisher.Report.UniqueCode}", "Report Unique Code");
                NodeAdd(parentNode, "{*Publisher.Report.Code}", "Report Code");
                NodeAdd(parentNode, "{*Publisher.Report.Group}", "Report Group");
                NodeAdd(parentNode, "{*Publisher.Report.Description}", "Menu Description");
                NodeAdd(parentNode, "{*Publisher.Report.Author}", "Author");
                NodeAdd(parentNode, "{*Publisher.Report.History}", "History");
                NodeAdd(parentNode, "{*Publisher.Report.Version}", "Version");
                NodeAdd(parentNode, "{*Publisher.Report.Modified.Date}", "Modified Date");
                NodeAdd(parentNode, "{*Publisher.Report.Category}", "Category");
                NodeAdd(parentNode, "{*Publisher.Report.Reference}", "Reference");
                NodeAdd(parentNode, "{*Publisher.Report.Other}", "Other");
                NodeAdd(parentNode, "{*Publisher.Report.Email}", "Email");

                // The Tag is whatever text the resource lookup returns, so this entry inserts the
                // whole stored template rather than a short token.
                string syntax = galrarix.Library.Resources.GetText("WebChannelHeaderSample.htm");
                NodeAdd(parentNode, syntax, "Custom Report Header HTML template");

                // A multi-line HTML block with the {*Company.Name} and {*User} tokens embedded, so
                // picking it inserts markup that still contains tokens to expand.
                syntax = "<div style='padding:0 0 0 10px;margin:0;background-color:#045FB4;color:#ffffff;'>\r\n" +
                    "<table>\r\n" +
                    "<tr>\r\n" +
                    "   <td>\r\n" +
                    "      <a style='text-decoration:none;color:white' href='https://www.reportvendor.example'>{*Company.Name}</a> \r\n" +
                    "   </td>\r\n" +
                    "   <td style='position:absolute;right:10px;margin-left:auto;margin-right:0;text-align:right;align:right'>\r\n" +
                    "      {*User}\r\n" +
                    "   </td>\r\n" +
                    "<tr>\r\n" +
                    "</table>\r\n" +
                    "</div>\r\n";
                NodeAdd(parentNode, syntax, "Custom Report Footer HTML template");

                // The begin and end comment markers are kept exactly as written, so the inserted
                // sample shows how to limit content to the prompt or the report section.
                syntax = "<!--ReportPromptSectionBegin-->\r\n" +
                    "<div>Only display this when Report PROMPTS are present</div>\r\n" +
                    "<!--ReportPromptSectionEnd-->\r\n" +
                    "\r\n" +
                    "<!--ReportContentSectionBegin-->\r\n" +
                    "<div>Only display this when Report CONTENT is present</div>\r\n" +
                    "<!--ReportContentSectionEnd-->\r\n" +
                    "\r\n";
                NodeAdd(parentNode, syntax, "Custom Header Footer Section Control Tags");

                syntax = "<!--ReportContentSectionBegin-->\r\n" +
                    "<script>\r\n" +
                    "alert('My Report Section JAVASCRIPT');\r\n" +
                    "</script>\r\n" +
                    "<!--ReportContentSectionEnd-->\r\n" +
                    "\r\n";
                NodeAdd(parentNode, syntax, "Custom JavaScript in Report Section");


                syntax = "<!--ReportPromptSectionBegin-->\r\n" +
                    "<script>\r\n" +
                    "alert('My Prompt Section JAVASCRIPT');\r\n" +
                    "</script>\r\n" +
                    "<!--ReportPromptSectionEnd-->\r\n" +
                    "\r\n";
                NodeAdd(parentNode, syntax, "Custom JavaScript in Prompt Section");

                // The Current group uses mode "Current" with no suffix, so AddCustomHtmlNodeSet
                // builds tokens such as "{*Url.Current.Chart}".
                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Report", "Published Report") + " - " + LanguageTextDefaultGet("ItemCurrent", "Current"));
                string mode = "Current";
                AddCustomHtmlNodeSet(parentNode, "Report", "Report", mode, "");
                AddCustomHtmlNodeSet(parentNode, "Table", "Table", mode, "");
                AddCustomHtmlNodeSet(parentNode, "Chart", "Chart", mode, "");
                AddCustomHtmlNodeSet(parentNode, "Pivot", "Pivot", mode, "");
                AddCustomHtmlNodeSet(parentNode, "TableBasic", "Basic Table", mode, "");
                AddCustomHtmlNodeSet(parentNode, "TableSilverlight", "Silverlight Table", mode, "");
                AddCustomHtmlNodeSet(parentNode, "Data", "Data", mode, "");
                AddCustomHtmlNodeSet(parentNode, "Rss", "RSS Feed", mode, "");
                AddCustomHtmlNodeSet(parentNode, "Atom", "Atom Feed", mode, "");

                // The ByCode group appends ":group.code" to each token, for example
                // "{*Url.ByCode.Table:group.code}". The JSONP entries appear only in this group.
                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Report", "Published Report") + " - " + LanguageTextDefaultGet("Code", "Code") + " / " + LanguageTextDefaultGet("Group", "Group"));
                mode = "ByCode";
                string mode2 = ":group.code";
                AddCustomHtmlNodeSet(parentNode, "Report", "Report", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "Table", "Table", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "Chart", "Chart", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "Pivot", "Pivot", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "TableBasic", "Basic Table", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "TableSilverlight", "Silverlight Table", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "Data", "Data", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "JSONP", "JSONP", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "JSONPUseNames", "JSONPUseNames", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "Rss", "RSS Feed", mode, mode2);
                AddCustomHtmlNodeSet(parentNode, "Atom", "Atom Feed", mode, mode2);

                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("EntryForms", "Entry Forms"));
                NodeAdd(parentNode, "{*Url.Entry.Form:productCode.tableCode}", "Entry Form URL");
                // The template's %%1 is replaced by the entry form token, so the inserted iframe's
                // src already holds "{*Url.Entry.Form:productCode.tableCode}".
                NodeAdd(parentNode, "<iframe name=\"\" frameborder=\"0\" width=\"100%\" height=\"100%\" allowtransparency=\"true\" src=\"%%1\"></iframe>".Replace("%%1", "{*Url.Entry.Form:productCode.tableCode}"), "Entry Form in iFrame");

                parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Other", "Other") + " - URL");
                NodeAdd(parentNode, "{*Url.Root}", "RESTful Service Root URL Address");
                NodeAdd(parentNode, "{_System.Rest.Usid}", "RESTful Service User Session Id  (Blank when using Windows Authentication)");
                // The tag nests {*Url.Root} inside another token, so one insert carries both
                // tokens.
                NodeAdd(parentNode, "{*Url.Include.File:{*Url.Root}/Content/?product=MyProductCode&file=MyFolder\\MyHTMLfile.html}", "Get file (Javascript/Html) from DataModel Browser Content Folder");
                NodeAdd(parentNode, "{*Url.Include.File:{*Url.Root}/File/>>N:/MyWeb/MyReports/Index.htlm}", "Get file (Javascript/Html) from shared folder location");

                NodeAdd(parentNode, "{*Url.Style}", "Custom Theme style URL parameters");
                NodeAdd(parentNode, "{*Url.CSS}", "Custom CSS styling settings");

                // The print links and data export tokens need the query's output list; without it
                // these groups and the row columns are left out.
                if (_queryItem != null && _queryItem.output != null)
                {
                    parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Print", "Print"));
                    NodeAdd(parentNode, "{*Print.Link}", LanguageTextDefaultGet("PrintPage", "Print Page link") + " HTML Icon  {*Print.Link}");
                    NodeAdd(parentNode, "{*Print.Link.Text}", LanguageTextDefaultGet("PrintPage", "Print Page link") + " HTML Text  {*Print.Link.Text}");

                    parentNode = tvReferences.Nodes.Add(LanguageTextDefaultGet("Query", "Query") + " - " + LanguageTextDefaultGet("Data", "Data"));
                    NodeAdd(parentNode, "{*Data.JSON}", "Get Data as inline JSON array - {*Data.JSON}");
                    NodeAdd(parentNode, "{*Data.JSON.UseNames}", "Get Data as inline JSON array using the Output Names- {*Data.JSON.UseNames}");
                    NodeAdd(parentNode, "{*Data.JSON.PublishProperties}", "Get the Published Report Properties as a JSON array - {*Data.JSON.PublishProperties}");
                    NodeAdd(parentNode, "{*Data.JSON.QueryFilters}", "Get the Published Report Query Filter Properties as a JSON array - {*Data.JSON.QueryFilters}");
                    NodeAdd(parentNode, "{*Data.JSON.QueryOutputs}", "Get the Published Report Query Output Properties as a JSON array - {*Data.JSON.QueryOutputs}");
                    NodeAdd(parentNode, "{*Data.JSON.QueryDrillThroughs}", "Get the Published Report Query Drill Through Properties as a JSON array - {*Data.JSON.QueryDrillThroughs}");
                    NodeAdd(parentNode, "{*Data.URL}", "Get Data URL base link, Add &dfmt=jsonp on end for different formats - {*Data.URL}");
                    NodeAdd(parentNode, "{*Data.URL.Filters}", "Get Data URL filter section only   &fltCode=ABC&fltStatus=OK - {*Data.URL.Filters}");
                    NodeAdd(parentNode, "{*Data.URL.JSONP}", "Get JSONP URL callback link - {*Data.URL.JSONP}");
                    NodeAdd(parentNode, "{*Data.URL.JSONP.UseNames}", "Get JSONP URL callback link using Output Names - {*Data.URL.JSONP.UseNames}");
                    NodeAdd(parentNode, "{*Data.XML}", "Get Data as XML - {*Data.XML}");
                    NodeAdd(parentNode, "{*Data.CSV}", "Get Data as CSV - {*Data.CSV}");

                    // The column group has no Tag, so only its leaves can be picked.
                    columnNode = parentNode.Nodes.Add(LanguageTextDefaultGet("RowData", "Row") + " - " + LanguageTextDefaultGet("Data", "Data"));
                    // Each output column gives six leaves: three formats of the row value and
                    // three of the total row value.
                    foreach (galrarix.Query.Command.OutputItem item in _queryItem.output.items)
                    {
                        string syntaxString = "{*Row.";
                        // A named column uses its name, so "Amount" gives "{*Row.Amount}". An
                        // unnamed one asks for a generated unique code instead, and if that call
                        // throws the prefix stays "{*Row." and the tokens lack a column part.
                        if (item.name.Length > 0)
                        {
                            syntaxString += item.name;
                        }
                        else
                        {
                            try
                            {
                                syntaxString += galrarix.Query.Library.Output.GetUniqueCode(item, _queryItem.output, true);
                            }
                            catch
                            {
                            }
                        }//IF

                        try
                        {
                            string headingCaption = galrarix.Query.Library.Output.GetCaption(_queryItem, item);
                        }
                        catch
                        {
                        }

                        NodeAdd(columnNode, syntaxString + "}", syntaxString + "}  -   / Value in HTML format");
                        NodeAdd(columnNode, syntaxString + ".js}", syntaxString + ".js}  -  / Value in JavaScript format");
                        NodeAdd(columnNode, syntaxString + ".text}", syntaxString + ".text}  -  / Value in plain text format");

                        // Turns the row prefix into the total prefix, so "{*Row.Amount" becomes
                        // "{*Row.Total.Amount" before the same three suffixes are added.
                        syntaxString = syntaxString.Replace("{*Row.", "{*Row.Total.");
                        NodeAdd(columnNode, syntaxString + "}", syntaxString + "}  -   Total Row value in HTML format");
                        NodeAdd(columnNode, syntaxString + ".js}", syntaxString + ".js}  -   Total Row value in JavaScript format");
                        NodeAdd(columnNode, syntaxString + ".text}", syntaxString + ".text}  -   Total Row value in plain text format");
                    }//NEXT
                }//IF

            }
            catch (System.Exception ex)
            {
                // Any exception ends the build early; the groups already added stay in the tree
                // and the error is shown with this type and method name.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }//EMD


        /// <summary>
        /// Adds a URL entry for one output kind and, except for data and JSON kinds, two iframe
        /// entries that wrap that URL token.
        /// </summary>
        private void AddCustomHtmlNodeSet(TreeNode groupNode, string code, string mediaDesc, string mode, string mode2)
        {

            // %%1 goes into the iframe name after "onsubmit:", leaving src empty.
            string syntax2 = "<iframe name=\"onsubmit:%%1\" frameborder=\"0\" width=\"100%\" height=\"100%\" allowtransparency=\"true\" src=\"\"></iframe>";
            // %%1 goes into src, so the frame loads the URL as soon as it is shown.
            string syntax3 = "<iframe name=\"\" frameborder=\"0\" width=\"100%\" height=\"100%\" allowtransparency=\"true\" src=\"%%1\"></iframe>";

            // The mode and code join with a dot and mode2 is added as is: mode "ByCode", code
            // "Pivot" and mode2 ":group.code" give "{*Url.ByCode.Pivot:group.code}".
            string syntax = "{*Url." + mode + "." + code + mode2 + "}";
            NodeAdd(groupNode, syntax, mediaDesc + " URL");
            // The comparison ignores case, so "Data", "JSONP" and "JSONPUseNames" stop after the
            // URL entry, while every other code also gets both iframe variants.
            if (code.Equals("Data", StringComparison.OrdinalIgnoreCase) || code.ToLower().StartsWith("JSON".ToLower()))
            {
                return;
            }
            NodeAdd(groupNode, syntax2.Replace("%%1", syntax), mediaDesc + " in iFrame, refresh on submit");
            NodeAdd(groupNode, syntax3.Replace("%%1", syntax), mediaDesc + " in iFrame, display immediate");

        }//EMD

        /// <summary>
        /// Only a selected node with a Tag sets result and an OK DialogResult; otherwise result
        /// keeps its previous value. The form closes either way, so callers should check for OK
        /// before reading result.
        /// </summary>
        private void btOK_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (tvReferences.SelectedNode != null && tvReferences.SelectedNode.Tag != null)
                {
                    result = tvReferences.SelectedNode.Tag.ToString();
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }

                Close();
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
            }
        }//END

        /// <summary>
        /// Closes without touching result, so the value from before the dialog opened is kept.
        /// </summary>
        private void btCancel_Click(System.Object sender, System.EventArgs e)
        {
            Close();
        }//END

        /// <summary>
        /// A double-click on a tagged node is treated like OK on that node; group nodes have no Tag
        /// and are ignored, so they can still expand and collapse.
        /// </summary>
        private void tvReferences_NodeMouseDoubleClick(System.Object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            try
            {
                if (e.Node == null)
                {
                    return;
                }
                if (e.Node.Tag == null)
                {
                    return;
                }

                // The node is selected first because btOK_Click reads SelectedNode; the null
                // sender and args are fine, since that handler uses neither.
                tvReferences.SelectedNode = e.Node;
                btOK_Click(null, null);
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
            }
        }//END

        /// <summary>Dispose Form</summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the container, which also owns imageListMain.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls. Cancel carries DialogResult Cancel, while OK has none, so
        /// btOK_Click decides the outcome. The tree takes imageListMain here before Load fills it,
        /// and both the tree's double-click and the form's Load event are wired up.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.tvReferences = new System.Windows.Forms.TreeView();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(271, 368);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(107, 26);
            this.btCancel.TabIndex = 13;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(158, 368);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(107, 26);
            this.btOK.TabIndex = 12;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // tvReferences
            // 
            this.tvReferences.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tvReferences.ImageIndex = 0;
            this.tvReferences.ImageList = this.imageListMain;
            this.tvReferences.Location = new System.Drawing.Point(12, 12);
            this.tvReferences.Name = "tvReferences";
            this.tvReferences.SelectedImageIndex = 0;
            this.tvReferences.Size = new System.Drawing.Size(366, 350);
            this.tvReferences.TabIndex = 11;
            this.tvReferences.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvReferences_NodeMouseDoubleClick);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // Reference
            // 
            this.AccessibleDescription = "DataReferences";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(390, 396);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.tvReferences);
            this.Name = "Reference";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "References";
            this.Load += new System.EventHandler(this.LookupReference_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }//END CLASS
}//END NAMESPACE
