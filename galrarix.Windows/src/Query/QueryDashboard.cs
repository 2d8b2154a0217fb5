/*
 * Edits one dashboard page record and its tiles in a tabbed Windows form. The constructor takes
 * the gateway, session, page object, known group names and a new-page flag. Load then sets icons,
 * translates the form and fills the combo boxes and list columns in fixed orders that the display
 * code's index mappings rely on. Shown runs once, applies the DPI fix and calls DisplayAll, which
 * copies page fields into controls and then calls DisplayTileAll to list every tile, with the tile
 * object itself as each row's Tag. DisplayTileDetails fills the detail panel from _tileItem, and
 * the TileLocation helpers scan the listed tiles to place a new one below the lowest. Each display
 * method reports exceptions through Log.ShowError instead of letting them propagate.
 */
#region Using Directives

using galrarix.Gateway;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Windows.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

#endregion

namespace galrarix.Windows.Query
{
    public partial class QueryDashboard : Form
    {
        #region Variables

        public galrarix.Gateway.Main _gateway;
        public Guid _userSessionID;
        /// <summary>
        /// Starts as an empty page so the field is never null, but the full constructor replaces it
        /// with the caller's object, so edits made through this form go to that same instance.
        /// </summary>
        public galrarix.Schema.Dash.PageItem _pageItem = new galrarix.Schema.Dash.PageItem();
        public string _serviceCode = "";
        /// <summary>
        /// When true, the constructor skips capturing the original code and group, and DisplayAll
        /// disables the View button.
        /// </summary>
        public bool _newMode = false;

        private Localization _localization;
        private List<string> _groups = new List<string> { };
        /// <summary>
        /// Raised for the whole of DisplayTileDetails while it fills the tile controls, and cleared
        /// in its finally block, so it is false again even after an exception.
        /// </summary>
        private bool _displayRow = false;
        private bool _clearRow = false;
        /// <summary>
        /// Hold the page's unique code, code and group as they were when the form opened in edit
        /// mode. In new mode they stay empty.
        /// </summary>
        private string _orginalCodeUnique = "";
        private string _orginalCode = "";
        private string _orginalGroup = "";
        /// <summary>
        /// Built in Load. Its positions match the items of cbPageTileContentColors one for one, so
        /// DisplayAll can turn a stored style colour into a combo index.
        /// </summary>
        private string[] _colorList;

        private bool _previewTitleAdjust = false;
        /// <summary>
        /// The tile whose values DisplayTileDetails shows. It must be set before that method runs,
        /// or the first access to it throws and the error is only logged.
        /// </summary>
        private galrarix.Schema.Dash.TileItem _tileItem;
        private ListViewItem _tileViewItem;
        private int _drawMaxX = 0;
        private int _drawMaxY = 0;
        private List<galrarix.Schema.Dash.TileItem> _drawTiles = new List<galrarix.Schema.Dash.TileItem> { };
        private double _drawScale = 1.0;
        private bool _drawTileAdjustMode = false;
        private int _drawMoveOffsetX = 0;
        private int _drawMoveOffsetY = 0;
        private Guid _drawHoverID = Guid.Empty;
        private DrawAction _drawAction;
        /// <summary>
        /// Makes the Shown handler's body run only once, even if Shown is raised again.
        /// </summary>
        private bool _shownDone = false;
        private bool _wasMaximized = false;
        private string _urlBase = "";

        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.GroupBox gpPageResize;
        private System.Windows.Forms.Label lbPageZoom;
        private System.Windows.Forms.NumericUpDown spPageZoom;
        private System.Windows.Forms.GroupBox gpVersion;
        private System.Windows.Forms.TextBox txVersionMajor;
        private System.Windows.Forms.TextBox txVersionMinor;
        private System.Windows.Forms.TextBox txVersionRev;
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox gpHeaderDetails;
        private System.Windows.Forms.CheckBox ckPageOwnerLock;
        private System.Windows.Forms.TextBox txPageAuthor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txPageComments;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txPageDescription;
        private System.Windows.Forms.Label lbHeaderDescription;
        private System.Windows.Forms.TextBox txPageCode;
        private System.Windows.Forms.Label lbPageCode;
        private System.Windows.Forms.TabPage tabTiles;
        private System.Windows.Forms.Button btSideMoveUp;
        private System.Windows.Forms.Button btSideMoveDown;
        private System.Windows.Forms.Button btSideRefresh;
        private System.Windows.Forms.Button btSideDelete;
        private System.Windows.Forms.Button btSideNew;
        private System.Windows.Forms.ListView lvRows;
        private System.Windows.Forms.GroupBox gpLineDetails;
        private System.Windows.Forms.TextBox txRowDescription;
        private System.Windows.Forms.TextBox txRowTitle;
        private System.Windows.Forms.Label lbRowTitle;
        private System.Windows.Forms.Label lbDescription;
        private System.Windows.Forms.Button btApply;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btSave;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ComboBox cbPageGroup;
        private System.Windows.Forms.Label lbGroup;
        private System.Windows.Forms.TextBox txPageTitle;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lbModifiedBy;
        private System.Windows.Forms.CheckBox ckPageEnabled;
        private System.Windows.Forms.TextBox txPageEmail;
        private System.Windows.Forms.Label lbEmail;
        private System.Windows.Forms.PictureBox pcPreview;
        private System.Windows.Forms.GroupBox gpPageStyling;
        private System.Windows.Forms.GroupBox gpPageColourBackground;
        private System.Windows.Forms.Label lbPageBackgroundPage;
        private System.Windows.Forms.Button btPageBackgroundPage;
        private System.Windows.Forms.Label lbPageBackgroundTiles;
        private System.Windows.Forms.Button btPageBackgroundTiles;
        private System.Windows.Forms.GroupBox gpPageSpacing;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.NumericUpDown spPageSpacingTop;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.NumericUpDown spPageSpacingLeft;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.NumericUpDown spPageSpacingHorz;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.NumericUpDown spPageSpacingVert;
        private System.Windows.Forms.CheckBox ckPageResponsiveDesign;
        private System.Windows.Forms.GroupBox gpPagePack;
        private System.Windows.Forms.CheckBox ckPagePackHorz;
        private System.Windows.Forms.CheckBox ckPagePackVert;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.CheckBox ckPageBackgroundTiles;
        private System.Windows.Forms.CheckBox ckPageBackgroundPage;
        private System.Windows.Forms.ComboBox cbPageBorders;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox txPageImageUrl;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.GroupBox gpPageTileContent;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.ComboBox cbPageTileContentBorders;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.ComboBox cbPageTileContentColors;
        private System.Windows.Forms.Label lbRefreshHint;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button btView;
        private System.Windows.Forms.TextBox txRowCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txRowContentExpandedUrl;
        private System.Windows.Forms.TextBox txRowContentUrl;
        private System.Windows.Forms.Label lbRowContentUrl;
        private System.Windows.Forms.Label lbRowExpandedContentUrl;
        private System.Windows.Forms.GroupBox gpRowTitle;
        private System.Windows.Forms.CheckBox ckRowDescriptionHide;
        private System.Windows.Forms.CheckBox ckRowTitleHide;
        private System.Windows.Forms.NumericUpDown spRowTitleHeight;
        private System.Windows.Forms.CheckBox ckRowTitleFontBold;
        private System.Windows.Forms.Label lbRowTitleFontColor;
        private System.Windows.Forms.Button btRowTitleFontColor;
        private System.Windows.Forms.Label lbRowTitleBackColor;
        private System.Windows.Forms.Button btRowTitleBackColor;
        private System.Windows.Forms.TextBox txRowContentTooltip;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox gpRowOptions;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox cbRowBorders;
        private System.Windows.Forms.Label lbRowRowSelectorLevel;
        private System.Windows.Forms.NumericUpDown spRowRowSelectorLevel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown spRowZoom;
        private System.Windows.Forms.CheckBox ckRowAlwaysOnTop;
        private System.Windows.Forms.CheckBox ckRowScrollBarsShow;
        private System.Windows.Forms.CheckBox ckRowAutoFit;
        private System.Windows.Forms.CheckBox ckRowTitleFontColor;
        private System.Windows.Forms.CheckBox ckRowTitleBackColor;
        private System.Windows.Forms.GroupBox gpRowLocation;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown spRowLocationHeight;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown spRowLocationWidth;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown spRowLocationTop;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown spRowLocationLeft;
        private System.Windows.Forms.CheckBox ckRowTileBackColor;
        private System.Windows.Forms.Label lbRowTileBackColor;
        private System.Windows.Forms.Button btRowTileBackColor;
        private System.Windows.Forms.CheckBox ckRowTitleHeight;
        private System.Windows.Forms.TextBox txRowTitleFontColor;
        private System.Windows.Forms.TextBox txRowTitleBackColor;
        private System.Windows.Forms.TextBox txPageBackgroundTiles;
        private System.Windows.Forms.TextBox txPageBackgroundPage;
        private System.Windows.Forms.TextBox txRowTileBackColor;
        private System.Windows.Forms.TabPage tabLinks;
        private System.Windows.Forms.Button btRowContentCustomHtml;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.PictureBox pcReportQR;
        private System.Windows.Forms.TextBox txReportLink;
        private System.Windows.Forms.Button btReportLink;
        private System.Windows.Forms.Label lbReportLink;
        private System.Windows.Forms.TextBox txReportLinkLocked;
        private System.Windows.Forms.Button btReportLinkLocked;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Button btRowContentExpandedUrl;
        private System.Windows.Forms.Button btRowContentUrl;
        private System.Windows.Forms.Button btRowContentExpandedUrlMedia;
        private System.Windows.Forms.Button btRowContentUrlMedia;
        private System.Windows.Forms.Button btPreviewAlign;
        private System.Windows.Forms.Button btSideSort;
        private System.Windows.Forms.Button btRowPreviewAlign;
        private System.Windows.Forms.CheckBox ckPreviewSnapToGrid;
        private System.Windows.Forms.Button btRowPreviewPack;
        private System.Windows.Forms.Button btPreviewPack;
        private System.Windows.Forms.CheckBox ckPageRequiresLogon;
        private System.Windows.Forms.CheckBox ckRowHeaderFreeze;

        #endregion


        #region Constructor

        /// <summary>
        /// Builds the controls only. Gateway, session and page keep their field defaults.
        /// </summary>
        public QueryDashboard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the caller's objects as given; groups and pageItem are kept as references, not
        /// copied. Nothing is displayed yet: that happens in Shown, after Load has built the
        /// localization and combo items.
        /// </summary>
        public QueryDashboard(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Schema.Dash.PageItem pageItem, List<string> groups, bool newMode)
        {
            InitializeComponent();
            Application.EnableVisualStyles();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _pageItem = pageItem;
            _serviceCode = serviceCode;
            _newMode = newMode;
            _groups = groups;
            // Only an existing page has meaningful identifiers to remember, so the originals are
            // captured here before any edits can change _pageItem.
            if (!_newMode)
            {
                _orginalCodeUnique = _pageItem.codeUnique;
                _orginalCode = _pageItem.code;
                _orginalGroup = _pageItem.group;
            }
        }

        private void QueryDashboard_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The image keys assigned below refer to images this call puts into imageListMain,
                // so it has to run first.
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                
                tcMain.ImageList = imageListMain;
                tcMain.TabPages["tabGeneral"].ImageKey = "Attribute";
                tcMain.TabPages["tabTiles"].ImageKey = "Window_Sidebar";
                tcMain.TabPages["tabLinks"].ImageKey = "Link";

                btCancel.ImageList = imageListMain;
                btCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
                btCancel.ImageKey = "Delete";
                btSideNew.ImageList = imageListMain;
                btSideNew.ImageKey = "New";
                btSideMoveUp.ImageList = imageListMain;
                btSideMoveUp.ImageKey = "Navigate_Up";
                btSideMoveDown.ImageList = imageListMain;
                btSideMoveDown.ImageKey = "Navigate_Down";
                btSideDelete.ImageList = imageListMain;
                btSideDelete.ImageKey = "Delete";
                btSideRefresh.ImageList = imageListMain;
                btSideRefresh.ImageKey = "Refresh";
                btSideSort.ImageList = imageListMain;
                btSideSort.ImageKey = "SortAscending";

                // Once this is set, LanguageTextGet returns translated text. Before this line it
                // returns the keys unchanged.
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                _localization.TranslateWinForm(this, toolTip1);

                // The order of these six entries is fixed: DisplayAll maps the stored border names
                // Default, Shadow, Thin, Medium, Thick and None to indexes 0 to 5. Medium shows as
                // the RateMedium caption and None as FunctionNone.
                cbPageBorders.Items.Clear();
                cbPageBorders.Items.Add(LanguageTextGet("Default"));
                cbPageBorders.Items.Add(LanguageTextGet("Shadow"));
                cbPageBorders.Items.Add(LanguageTextGet("Thin"));
                cbPageBorders.Items.Add(LanguageTextGet("RateMedium"));
                cbPageBorders.Items.Add(LanguageTextGet("Thick"));
                cbPageBorders.Items.Add(LanguageTextGet("FunctionNone"));

                // Index 0 is the translated word for Default. The rest are style colour names
                // stored on the page as they are, so a page whose styleColor is "dark-blue"
                // selects position 14.
                _colorList = new string[]{ LanguageTextGet("Default"), "grey", "white", "black", "blue", "sky", "green", "yellow", "red", "orange", "brown", "purple", "dark-white", "dark-grey", "dark-blue", "dark-sky", "dark-green", "dark-yellow", "dark-red", "dark-orange"
                    , "dark-brown", "dark-purple", "solid-grey", "solid-white", "solid-black", "solid-blue", "solid-sky", "solid-green", "solid-yellow", "solid-red", "solid-orange", "solid-brown", "solid-purple", "solid-dark-grey", "solid-dark-blue", "solid-dark-sky", "solid-dark-green", "solid-dark-yellow"
                    , "solid-dark-red", "solid-dark-orange", "solid-dark-brown", "solid-dark-purple", "solid2-grey", "solid2-white", "solid2-black", "solid2-blue", "solid2-sky", "solid2-green", "solid2-yellow", "solid2-red", "solid2-orange", "solid2-brown", "solid2-purple", "solid2-dark-grey"
                    , "solid2-dark-blue", "solid2-dark-sky", "solid2-dark-green", "solid2-dark-yellow", "solid2-dark-red", "solid2-dark-orange", "solid2-dark-brown", "solid2-dark-purple" };
                cbPageTileContentColors.Items.Clear();
                foreach (string srt in _colorList) cbPageTileContentColors.Items.Add(srt);

                // Index order matches DisplayAll's styleAttr mapping: flat is 1, flat1 is 2, flat2
                // is 3 and borders is 4. Any other value, including an empty one, stays at 0.
                cbPageTileContentBorders.Items.Clear();
                cbPageTileContentBorders.Items.Add(LanguageTextGet("Default"));
                cbPageTileContentBorders.Items.Add(LanguageTextGet("Flat"));
                cbPageTileContentBorders.Items.Add(LanguageTextGet("Flat") + " 1");
                cbPageTileContentBorders.Items.Add(LanguageTextGet("Flat") + " 2");
                cbPageTileContentBorders.Items.Add(LanguageTextGet("TableBorders"));

                // Four columns in the order DisplayTileRow fills them: a short ID, code, title and
                // content URL.
                lvRows.Columns.Clear();
                lvRows.Columns.Add(LanguageTextGet("Id"), 45);
                lvRows.Columns.Add(LanguageTextGet("Code"), 80);
                lvRows.Columns.Add(LanguageTextGet("Title"), 220);
                lvRows.Columns.Add(LanguageTextGet("Content"), 400);

                // Same six entries and order as the page border list, because DisplayTileDetails
                // uses the same name-to-index mapping for a tile's tileBorderStyle.
                cbRowBorders.Items.Clear();
                cbRowBorders.Items.Add(LanguageTextGet("Default"));
                cbRowBorders.Items.Add(LanguageTextGet("Shadow"));
                cbRowBorders.Items.Add(LanguageTextGet("Thin"));
                cbRowBorders.Items.Add(LanguageTextGet("RateMedium"));
                cbRowBorders.Items.Add(LanguageTextGet("Thick"));
                cbRowBorders.Items.Add(LanguageTextGet("FunctionNone"));

            }
            catch (Exception ex)
            {
                // Any failure above stops the rest of the setup and is only shown and logged. The
                // form still opens.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            // Kept in its own try block so the icon is still attempted when the setup above
            // failed, and so an icon failure passes silently.
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("Document2");
            }
            catch
            {
            }
        }

        private void QueryDashboard_Shown(object sender, EventArgs e)

        {
            try
            {
                // The flag is set before any other work, so a second Shown event returns at once
                // even if this first run throws partway.
                if (_shownDone) return;
                _shownDone = true;
                // For the WebApp host, the window is made top-most, pending messages are processed
                // with DoEvents, and top-most is then turned off. This leaves the window raised
                // above others without keeping it pinned there.
                if (App.ID == App.AppID.WebApp)
                {
                    TopMost = true;
                    Application.DoEvents();
                    TopMost = false;
                }
                // Runs before DisplayAll, so the data is loaded into controls that have already
                // been scaled.
                galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btCancel, tcMain);
                DisplayAll();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

      
        #endregion
        
        #region "Methods"


        /// <summary>
        /// Falls back to the untranslated key while _localization is null, that is, before Load has
        /// created it or when Load failed before that step.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        /// <summary>
        /// Same fallback as the one-argument form. With a localization present, both values are
        /// passed to GetText.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null) return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Places a new tile at the left margin. With no listed tiles it goes to the top margin;
        /// otherwise it goes one vertical gap below the lowest bottom edge. Example: tiles spanning
        /// 10 to 110 and 120 to 170, with gapVert 10, give initTop 180. Width and height are not
        /// touched.
        /// </summary>
        private void TileLocationFreeSpotSet(galrarix.Schema.Dash.TileItem tileItem)
        {
            int maxHeight = TileLocationFindMaxHeight();
            // maxHeight is already 0 when the list is empty, but the empty case uses marginTop
            // without adding a gap.
            if (lvRows.Items.Count == 0)
            {
                tileItem.position.initTop = _pageItem.grid.marginTop;
                tileItem.position.initLeft = _pageItem.grid.marginLeft;
            }
            else
            {
                tileItem.position.initTop = maxHeight + _pageItem.grid.gapVert;
                tileItem.position.initLeft = _pageItem.grid.marginLeft;
            }

        }

        /// <summary>
        /// Returns the largest initTop plus initHeight over the listed rows. Rows whose Tag is not
        /// a TileItem are skipped, and 0 is returned when none qualify. It reads the list view, not
        /// _pageItem.items, so it reflects only what is currently displayed.
        /// </summary>
        private int TileLocationFindMaxHeight()
        {
            int maxHeight = 0;
            foreach (ListViewItem lvi in lvRows.Items)
            {
                galrarix.Schema.Dash.TileItem ti = lvi.Tag as galrarix.Schema.Dash.TileItem;
                if (ti == null) continue;
                if (ti.position.initTop + ti.position.initHeight > maxHeight) maxHeight = ti.position.initTop + ti.position.initHeight;
            }
            return maxHeight;
        }

        /// <summary>
        /// The horizontal counterpart of TileLocationFindMaxHeight: it returns the largest initLeft
        /// plus initWidth, and 0 when no row holds a tile.
        /// </summary>
        private int TileLocationFindMaxWidth()
        {
            int maxWidth = 0;
            foreach (ListViewItem lvi in lvRows.Items)
            {
                galrarix.Schema.Dash.TileItem ti = lvi.Tag as galrarix.Schema.Dash.TileItem;
                if (ti == null) continue;
                if (ti.position.initLeft + ti.position.initWidth > maxWidth) maxWidth = ti.position.initLeft + ti.position.initWidth;
            }
            return maxWidth;
        }
        
        /// <summary>
        /// Copies every page-level value into its control and then rebuilds the tile list. Any
        /// exception stops the remaining fields and is only logged, so a null string field on the
        /// page leaves later controls unfilled.
        /// </summary>
        public void DisplayAll()
        {
            try
            {
                btView.Enabled = !_newMode;

                txPageCode.Text = _pageItem.code;
                // The items are cleared and the group text is set before the known groups are
                // added, so a group missing from _groups still shows as typed text. A null _groups
                // list just leaves the dropdown empty.
                cbPageGroup.Items.Clear();
                cbPageGroup.Text = _pageItem.group;
                if (_groups != null)
                {
                    foreach (string srt in _groups) cbPageGroup.Items.Add(srt);
                }

                ckPageEnabled.Checked = _pageItem.enabled;
                txPageTitle.Text = _pageItem.title;
                txPageDescription.Text = _pageItem.description;
                txPageComments.Text = _pageItem.comments;
                txPageAuthor.Text = _pageItem.author;
                txPageEmail.Text = _pageItem.email;
                DisplayVersion();


                // The checkbox is only ever set true here. A page without a colour leaves the
                // label, text box and checkbox as they were.
                if (_pageItem.backgroundColor!=null && _pageItem.backgroundColor.Length > 0)
                {
                    lbPageBackgroundPage.BackColor = ColorHtmlSet(_pageItem.backgroundColor);
                    // The text box is filled from the colour parsed into the label rather than
                    // from the stored string, so it shows the form that ColorHtmlGet produces.
                    txPageBackgroundPage.Text = ColorHtmlGet(lbPageBackgroundPage.BackColor);
                    ckPageBackgroundPage.Checked = true;
                }
                // Setting Checked to the value it already has raises no CheckedChanged event, so
                // the handler is called directly with null arguments to bring the dependent
                // controls in line either way.
                ckPageBackgroundPage_CheckedChanged(null, null);

                if (_pageItem.tileBackgroundColor != null && _pageItem.tileBackgroundColor.Length > 0)
                {
                    lbPageBackgroundTiles.BackColor = ColorHtmlSet(_pageItem.tileBackgroundColor);
                    txPageBackgroundTiles.Text = ColorHtmlGet(lbPageBackgroundTiles.BackColor);
                    ckPageBackgroundTiles.Checked = true;
                }
                ckPageBackgroundTiles_CheckedChanged(null, null);

                // The stored name is compared without regard to case. An empty or unknown name
                // selects index 0, Default.
                if (_pageItem.winBorderStyle.Length == 0 || _pageItem.winBorderStyle.Equals("Default", StringComparison.OrdinalIgnoreCase)) cbPageBorders.SelectedIndex = 0;
                else if (_pageItem.winBorderStyle.Equals("Shadow", StringComparison.OrdinalIgnoreCase)) cbPageBorders.SelectedIndex = 1;
                else if (_pageItem.winBorderStyle.Equals("Thin", StringComparison.OrdinalIgnoreCase)) cbPageBorders.SelectedIndex = 2;
                else if (_pageItem.winBorderStyle.Equals("Medium", StringComparison.OrdinalIgnoreCase)) cbPageBorders.SelectedIndex = 3;
                else if (_pageItem.winBorderStyle.Equals("Thick", StringComparison.OrdinalIgnoreCase)) cbPageBorders.SelectedIndex = 4;
                else if (_pageItem.winBorderStyle.Equals("None", StringComparison.OrdinalIgnoreCase)) cbPageBorders.SelectedIndex = 5;
                else cbPageBorders.SelectedIndex = 0;

                txPageImageUrl.Text = _pageItem.imageUrl;

                // Index 0 is preselected so that a style colour not in _colorList falls back to
                // Default. The loop keeps the last matching position.
                cbPageTileContentColors.SelectedIndex = 0;
                for (int i = 0; i < _colorList.Length; i++)
                {
                    if (_pageItem.styleColor.Equals(_colorList[i],StringComparison.OrdinalIgnoreCase)) cbPageTileContentColors.SelectedIndex = i;
                }

                cbPageTileContentBorders.SelectedIndex = 0;
                if (_pageItem.styleAttr.Equals("flat", StringComparison.OrdinalIgnoreCase)) cbPageTileContentBorders.SelectedIndex = 1;
                else if (_pageItem.styleAttr.Equals("flat1", StringComparison.OrdinalIgnoreCase)) cbPageTileContentBorders.SelectedIndex = 2;
                else if (_pageItem.styleAttr.Equals("flat2", StringComparison.OrdinalIgnoreCase)) cbPageTileContentBorders.SelectedIndex = 3;
                else if (_pageItem.styleAttr.Equals("borders", StringComparison.OrdinalIgnoreCase)) cbPageTileContentBorders.SelectedIndex = 4;

                ckPagePackVert.Checked = _pageItem.grid.packVert;
                ckPagePackHorz.Checked = _pageItem.grid.packHorz;
                ckPageResponsiveDesign.Checked = _pageItem.grid.responsive;
                // Each spinner assignment has its own swallow block: a value outside the control's
                // Minimum or Maximum throws, leaving that spinner at its previous value without
                // stopping the rest.
                try { spPageZoom.Value = galrarix.Library.Data.ValDecimal(_pageItem.grid.zoom); } catch { }
                try { spPageSpacingVert.Value = galrarix.Library.Data.ValDecimal(_pageItem.grid.gapVert); } catch { }
                try { spPageSpacingHorz.Value = galrarix.Library.Data.ValDecimal(_pageItem.grid.gapHorz); } catch { }
                try { spPageSpacingLeft.Value = galrarix.Library.Data.ValDecimal(_pageItem.grid.marginLeft); } catch { }
                try { spPageSpacingTop.Value = galrarix.Library.Data.ValDecimal(_pageItem.grid.marginTop); } catch { }

                ckPageOwnerLock.Checked = _pageItem.security.ownerLocked;
                ckPageRequiresLogon.Checked = _pageItem.security.requiresLogon;

                // Runs last, after all page fields, and replaces whatever tile rows were listed
                // before.
                DisplayTileAll();
                
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Fills the version boxes and the status labels. The labels are cleared first, so stale
        /// text from an earlier page does not survive.
        /// </summary>
        private void DisplayVersion()
        {
            try
            {
                lbVersion.Text = "";
                lbModifiedBy.Text = "";
                // The non-short-circuit operator evaluates all three parts. Version 0.0.0 counts
                // as no version, in which case the three text boxes keep their earlier contents.
                if (_pageItem.version.major > 0 | _pageItem.version.minor > 0 | _pageItem.version.build > 0)
                {
                    txVersionMajor.Text = _pageItem.version.major.ToString();
                    txVersionMinor.Text = _pageItem.version.minor.ToString();
                    txVersionRev.Text = _pageItem.version.build.ToString();
                    lbVersion.Text = _pageItem.version.ToString(false);
                }
                // Treats dates in 1901 or earlier, such as the default DateTime value, as never
                // modified.
                if (_pageItem.version.lastModified.Year > 1901)
                {
                    // Unlike LanguageTextGet, this uses _localization directly, so it depends on
                    // Load having created it. When it is null, the exception is caught and logged
                    // below.
                    lbVersion.Text += " " + _localization.GetText("LastModified") + ": " + _pageItem.version.lastModified.ToString();
                }
                if (_pageItem.security != null && _pageItem.security.userName.Length > 0)
                {
                    lbModifiedBy.Text = _localization.GetText("DataModifiedBy") + ": " + _pageItem.security.userName;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Each row's Tag holds the same TileItem object found in _pageItem.items, not a copy. Code
        /// that reads a tile back from a row therefore works on the page's own tile.
        /// </summary>
        private void DisplayTileAll()
        {
            try
            {
                lvRows.Items.Clear();
                for (int i = 0; i < _pageItem.items.Count; i++)
                {
                    ListViewItem row = new ListViewItem();
                    // The row is added to the list before its Tag and sub-items are set, so
                    // DisplayTileRow always works on a row that is already displayed.
                    lvRows.Items.Add(row);
                    row.Tag = _pageItem.items[i];
                    DisplayTileRow(row, _pageItem.items[i]);
                }
                DisplayTileDetailsClear();
                // Selects the first row whenever the page has tiles. An empty page leaves the
                // details in the cleared state.
                if (lvRows.Items.Count > 0) lvRows.Items[0].Selected = true; 
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rewrites one row's cells in column order: ID, code, title, content URL. Because it
        /// clears the sub-items first, it can be called again on the same row to refresh it.
        /// </summary>
        private void DisplayTileRow(ListViewItem row, galrarix.Schema.Dash.TileItem item)
        {
            try
            {
                if (item == null) return;
                row.SubItems.Clear();

                // Shows only the first four characters of the ID's string form, upper-cased. An ID
                // whose text starts with 3f2a shows as 3F2A.
                row.Text = item.ID.ToString().Substring(0, 4).ToUpper();
                row.SubItems.Add(item.code);
                ListViewItem.ListViewSubItem title = row.SubItems.Add(item.title);
                if (item.titleAttri.foreColor.Length > 0 || item.titleAttri.backgroundColor.Length > 0)
                {
                    // Per-cell colours only take effect when the item style is not applied to
                    // sub-items. The flag is set back to true otherwise, because a refreshed row
                    // might earlier have had colours.
                    row.UseItemStyleForSubItems = false;
                    if (item.titleAttri.foreColor.Length > 0) title.ForeColor = ColorHtmlSet(item.titleAttri.foreColor);
                    if (item.titleAttri.backgroundColor.Length > 0) title.BackColor = ColorHtmlSet(item.titleAttri.backgroundColor);
                }
                else row.UseItemStyleForSubItems = true;
                row.SubItems.Add(item.content.url);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Fills the tile detail panel from _tileItem, with _displayRow raised throughout. An
        /// exception at any step skips the remaining controls, and the flag is still cleared in
        /// finally.
        /// </summary>
        private void DisplayTileDetails()
        {
            try
            {
                _displayRow = true;
                DisplayTileDetailsClear();
                // The group caption combines the short ID and code, for example 3F2A / sales.
                gpLineDetails.Text = _tileItem.ID.ToString().Substring(0, 4).ToUpper() + " / " + _tileItem.code;
                txRowCode.Text = _tileItem.code;
                txRowTitle.Text = _tileItem.title;
                txRowDescription.Text = _tileItem.description;
                // Each media button is enabled only when its URL is empty or starts with a slash,
                // so a full address such as one beginning with http disables it.
                txRowContentUrl.Text = UrlGroom(_tileItem.content.url); btRowContentUrlMedia.Enabled = (txRowContentUrl.Text.Length == 0 || txRowContentUrl.Text.StartsWith("/"));
                txRowContentExpandedUrl.Text = UrlGroom(_tileItem.content.urlExpanded); btRowContentExpandedUrlMedia.Enabled = (txRowContentExpandedUrl.Text.Length == 0 || txRowContentExpandedUrl.Text.StartsWith("/"));
                txRowContentTooltip.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_tileItem.comments);

                // Like the colour blocks below, this only ever checks its box. A tile without the
                // colour keeps the state the earlier DisplayTileDetailsClear call left.
                if (_tileItem.backgroundColor.Length > 0)
                {
                    lbRowTileBackColor.BackColor = ColorHtmlSet(_tileItem.backgroundColor);
                    txRowTileBackColor.Text = ColorHtmlGet(lbRowTileBackColor.BackColor);
                    ckRowTileBackColor.Checked = true;
                }


                if (_tileItem.titleAttri.backgroundColor.Length > 0)
                {
                    lbRowTitleBackColor.BackColor = ColorHtmlSet(_tileItem.titleAttri.backgroundColor);
                    txRowTitleBackColor.Text = ColorHtmlGet(lbRowTitleBackColor.BackColor);
                    ckRowTitleBackColor.Checked = true;
                }
                if (_tileItem.titleAttri.foreColor.Length > 0)
                {
                    lbRowTitleFontColor.BackColor = ColorHtmlSet(_tileItem.titleAttri.foreColor);
                    txRowTitleFontColor.Text = ColorHtmlGet(lbRowTitleFontColor.BackColor);
                    ckRowTitleFontColor.Checked = true;
                }

                // Pending window messages are processed before the three handlers are called
                // directly, so they run whether or not the Checked values above changed.
                Application.DoEvents();
                ckRowTitleFontColor_CheckedChanged(null, null);
                ckRowTitleBackColor_CheckedChanged(null, null);
                ckRowTileBackColor_CheckedChanged(null, null);

                // A negative height means no title height is set. Otherwise the spinner is set
                // first, and if it throws for being out of range, the line that checks the box is
                // skipped.
                if (_tileItem.titleAttri.height < 0)
                {
                    ckRowTitleHeight.Checked = false;
                }
                else
                {
                    try
                    {
                        spRowTitleHeight.Value = _tileItem.titleAttri.height;
                        ckRowTitleHeight.Checked = true;
                    }
                    catch
                    {
                    }
                }
                ckRowTitleFontBold.Checked = _tileItem.titleAttri.bold;
                ckRowTitleHide.Checked = _tileItem.titleHide;
                ckRowDescriptionHide.Checked = _tileItem.descHide;
                ckRowHeaderFreeze.Checked = _tileItem.headerFreeze;
                ckRowAutoFit.Checked = _tileItem.fitToSize;
                ckRowScrollBarsShow.Checked = _tileItem.showScrollBars;
                ckRowAlwaysOnTop.Checked = _tileItem.onTop;

                // Index 0 is preselected, so an unknown border name that none of the branches
                // below matches still ends on Default.
                cbRowBorders.SelectedIndex = 0;
                if (_tileItem.tileBorderStyle.Length == 0 || _tileItem.tileBorderStyle.Equals("Default", StringComparison.OrdinalIgnoreCase)) cbRowBorders.SelectedIndex = 0;
                else if (_tileItem.tileBorderStyle.Equals("Shadow", StringComparison.OrdinalIgnoreCase)) cbRowBorders.SelectedIndex = 1;
                else if (_tileItem.tileBorderStyle.Equals("Thin", StringComparison.OrdinalIgnoreCase)) cbRowBorders.SelectedIndex = 2;
                else if (_tileItem.tileBorderStyle.Equals("Medium", StringComparison.OrdinalIgnoreCase)) cbRowBorders.SelectedIndex = 3;
                else if (_tileItem.tileBorderStyle.Equals("Thick", StringComparison.OrdinalIgnoreCase)) cbRowBorders.SelectedIndex = 4;
                else if (_tileItem.tileBorderStyle.Equals("None", StringComparison.OrdinalIgnoreCase)) cbRowBorders.SelectedIndex = 5;

                // These two assignments have no local catch. A value outside a spinner's range
                // jumps to the outer catch and leaves the location and custom HTML indicator
                // unfilled.
                spRowRowSelectorLevel.Value = galrarix.Library.Data.ValDecimal(_tileItem.rowSelectLevel);
                spRowZoom.Value = galrarix.Library.Data.ValDecimal(_tileItem.zoom);

                spRowLocationTop.Value = _tileItem.position.initTop;
                spRowLocationLeft.Value = _tileItem.position.initLeft;
                spRowLocationWidth.Value = _tileItem.position.initWidth;
                spRowLocationHeight.Value = _tileItem.position.initHeight;

                // The button turns pale green only when the custom HTML has non-blank content, so
                // whitespace-only HTML counts as empty.
                if (_tileItem.content.html.Trim().Length == 0)
                {
                    btRowContentCustomHtml.BackColor = Color.Transparent;
                }
                else
                {
                    btRowContentCustomHtml.BackColor = Color.PaleGreen;
                }

                // The finally block still runs after this return, so _displayRow is reset on every
                // path out of the method.
                return;

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayRow = false;
            }
        }
        #endregion




    }
}
