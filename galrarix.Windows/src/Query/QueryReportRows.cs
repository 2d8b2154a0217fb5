/*
 * Edits one report-rows layout in a modal Windows Forms window, with header fields on one tab and
 * numbered rows on another, shown as a ListView above a detail panel. The constructor only stores
 * the gateway, session and layout. Load sets icons and translations, and the first Shown event
 * fills every control through DisplayAll. Selecting a list item makes its RowItem the current row,
 * and each change handler writes into that object and refreshes the matching cell through
 * DisplayItemRefresh, guarded by _displayRow while code fills the controls. Most side buttons
 * change _headerItem.rows and then call DisplayAllRows, which sorts and rebuilds the list.
 * SaveData checks numbers and names, commits through the gateway and handles a change of code by
 * deleting the old entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using galrarix.Library;
using galrarix.Windows.Library;
using galrarix.Windows.Lookup;
using galrarix.Query.Command;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Modal editor for one report-rows layout: a header tab and a list of numbered rows edited in
    /// place in _headerItem.rows. Nothing reaches the server until Apply or OK runs SaveData.
    /// </summary>
    public class QueryReportRows : Form
    {
        /// <summary>
        /// Gateway used for localization, the user and admin checks, and the ReportRows commit and
        /// delete calls.
        /// </summary>
        public Gateway.Main _gateway;
        /// <summary>
        /// Session passed to every gateway call that checks the current user or writes the layout.
        /// </summary>
        public Guid _userSessionID;
        /// <summary>
        /// True for a layout not yet saved. SaveData never deletes an old code in this mode,
        /// whatever the header code becomes.
        /// </summary>
        public bool _newMode;
        /// <summary>
        /// Null until the Load handler creates it. Both LanguageTextGet overloads check for null,
        /// but DisplayVersion calls GetText on it directly.
        /// </summary>
        Localization _localization;
        /// <summary>
        /// The constructor replaces this default with the layout passed in. Header fields, rows and
        /// the lock are all edited on it and sent whole by SaveData.
        /// </summary>
        public galrarix.Query.ReportRows.HeaderItem _headerItem = new galrarix.Query.ReportRows.HeaderItem();

        /// <summary>
        /// Passed unchanged to ReportRowsCommit and ReportRowsDelete, alongside the session.
        /// </summary>
        public string _serviceCode = "";
        /// <summary>
        /// Code the layout was loaded under. SaveData compares it with the edited code to tell a
        /// rename from a plain update, and resets it after each successful commit so a later Apply
        /// does not delete again.
        /// </summary>
        string _orginalCode = "";
        /// <summary>
        /// Set while DisplayAll fills the controls. It is never cleared.
        /// </summary>
        bool _displayMode;
        /// <summary>
        /// Guard against re-entering DisplayAllRows, which rebuilds the list and would otherwise be
        /// run again by selection events raised during the rebuild.
        /// </summary>
        bool _displayAll;
        /// <summary>
        /// Set on the first Shown event, so DisplayAll does not run again if Shown is raised later.
        /// </summary>
        bool _shownDone;
        /// <summary>
        /// Row currently shown in the detail panel. Edits write straight into this object, which is
        /// the same instance held in _headerItem.rows.
        /// </summary>
        galrarix.Query.ReportRows.RowItem _rowItem;
        /// <summary>
        /// List item for _rowItem. Change handlers use it to refresh the visible cells without
        /// rebuilding the whole list.
        /// </summary>
        ListViewItem _rowViewItem;
        /// <summary>
        /// True while the detail controls are filled from code. Every change handler returns early
        /// so that filling a row is not written back as a user edit.
        /// </summary>
        bool _displayRow;

        /// <summary>
        /// Filled in Load. It is written into the reverse-sign and disabled list cells when the
        /// flag is set, and an empty cell means the flag is off.
        /// </summary>
        string _confirmYes = "";
        string _confirmNo = "";

        /// <summary>
        /// Last search text. It is passed by reference to the find prompt, so the prompt opens with
        /// it and can change it, and Find Next reuses it.
        /// </summary>
        string _findValue = "";
        /// <summary>
        /// Position of the first matching row from the last FindAndReplace, or -1 when nothing
        /// matched.
        /// </summary>
        int _findIndex = -1;
        /// <summary>
        /// Line number of the first matching row from the last FindAndReplace. Used to select that
        /// row after a search.
        /// </summary>
        int _findLineNo = -1;
        /// <summary>
        /// Last replacement text. The find-and-replace prompt opens with it, and it is updated from
        /// the prompt's result.
        /// </summary>
        string _findReplaceWith = "";

        /// <summary>
        /// Designer container that owns the image list and tool tip, so that Dispose releases them.
        /// </summary>
        private IContainer components = null;
        private TabControl tcMain;
        private TabPage tabHeader;
        private TabPage tabRows;
        private Button btApply;
        private Button btHelp;
        private Button btSave;
        private Button btCancel;
        private System.Windows.Forms.ImageList imageListMain;
        private ToolTip toolTip1;
        public OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog1;
        private GroupBox gpHeaderDetails;
        private TextBox txHeaderAuthor;
        private Label label2;
        private TextBox txHeaderComments;
        private Label label1;
        private TextBox txHeaderDescription;
        private Label lbHeaderDescription;
        private TextBox txHeaderCode;
        private Label lbHeaderCode;
        private GroupBox gpVersion;
        private TextBox txVersionMajor;
        private TextBox txVersionMinor;
        private TextBox txVersionRev;
        private Label lbVersion;
        private Label label4;
        private Label label5;
        private Label label6;
        private TextBox txLineNo;
        private Label lbLineNo;
        /// <summary>
        /// Row list. Each item's Tag holds its RowItem, and its columns are rebuilt on every
        /// DisplayAllRows.
        /// </summary>
        private ListView lvRows;
        private GroupBox gpLineDetails;
        private TextBox txLineName;
        private Label lbLineName;
        private ComboBox cbCategory;
        private Label lbLineCategory;
        private TextBox txDescription;
        private Label lbDescription;
        private TextBox txFormula;
        private Label lbFormula;
        private CheckBox ckReverseSign;
        private CheckBox ckDisabled;
        private Label lbFilterCrieriaA;
        private TextBox txFilterCriteriaB;
        private Label lbFilterCrieriaB;
        private TextBox txFilterCriteriaA;
        private TextBox txFilterCriteriaC;
        private Label lbFilterCrieriaC;
        private GroupBox gpAmount;
        private Label label13;
        private ComboBox cbBackgroundColourAmt;
        private Label label14;
        private ComboBox cbLineAmt;
        private GroupBox groupBox3;
        private ComboBox cbFontSizeAmt;
        private Label label15;
        private ComboBox cbFontColourAmt;
        private Label label16;
        private CheckBox ckFontItalicAmt;
        private CheckBox ckFontBoldAmt;
        private GroupBox gpDescription;
        private ComboBox cbExpand;
        private Label label11;
        private Label label7;
        private ComboBox cbBackgroundColour;
        private Label label3;
        private ComboBox cbLine;
        private GroupBox groupBox2;
        private ComboBox cbFontSize;
        private Label label9;
        private ComboBox cbFontColour;
        private Label label8;
        private CheckBox ckFontItalic;
        private CheckBox ckFontBold;
        private Button btSideRenumber;
        private Button btSideRefresh;
        private Button btSideDelete;
        private Button btSideNew;
        private Button btSideInsert;
        private Button btSideCopy;
        private Label lbOther;
        private CheckBox ckOwnerLock;
        private Button btSideMoveUp;
        private Button btSideMoveDown;
        private GroupBox gpOther;
        private Label lbInterval;
        /// <summary>
        /// Interval between generated line numbers. The designer limits it to 2 through 1000 in
        /// steps of 10, with a default of 20.
        /// </summary>
        private NumericUpDown spLineInterval;
        private ComboBox txOther2;
        private Button btFormulaLookup;
        private Button btSideSearchFindReplace;
        private Button btSideSearchFind;
        private Button btSideSearchFindNext;
        /// <summary>
        /// Editable combo of amount formats. Its text is hex-encoded into the AFMT_ token of the
        /// amount style by SetStyleAmount.
        /// </summary>
        private ComboBox cbAmtOverrideFormat;
        private Label label10;
        private TextBox txFilterCriteriaF;
        private Label lbFilterCrieriaF;
        private TextBox txFilterCriteriaD;
        private Label lbFilterCrieriaD;
        private TextBox txFilterCriteriaE;
        private Label lbFilterCrieriaE;
        private TextBox txFilterCriteriaH;
        private Label lbFilterCrieriaH;
        private TextBox txFilterCriteriaG;
        private Label lbFilterCrieriaG;

        /// <summary>
        /// Parameterless constructor. It leaves _gateway null and _headerItem as an empty default.
        /// </summary>
        public QueryReportRows()
        {
            this.InitializeComponent();
        }
       

        /// <summary>
        /// Main constructor. For an existing layout, the loaded code is remembered so a later
        /// rename can delete the old entry. Controls are filled later, in the Shown handler.
        /// </summary>
        public QueryReportRows(Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Query.ReportRows.HeaderItem headerItem, bool newMode)
        {
            this.InitializeComponent();
            Application.EnableVisualStyles();

            _gateway = gateway;
            _userSessionID = userSessionID;
            _headerItem = headerItem;
            _serviceCode = serviceCode;
            _newMode = newMode;
            if( _newMode == false)
            {
                // For a new layout this stays empty, and _newMode alone keeps SaveData from
                // deleting anything.
                _orginalCode = _headerItem.code;
            }
        }

        /// <summary>
        /// Sets up icons and translations. Row data is not displayed here; that waits for
        /// ReportRows_Shown so DPI fixes are applied first.
        /// </summary>
        private void QueryReportRows_Load(object sender, EventArgs e)
        {
            try
            {
                // Loads the shared icons into this form's image list. Every ImageKey set below on
                // tabs, buttons and list items names an entry in that list.
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                tcMain.ImageList = imageListMain;
                // Tabs are looked up by their designer names. If a name is not found, the lookup
                // returns null and the catch below reports the error.
                tcMain.TabPages["tabHeader"].ImageKey = "Attribute";
                tcMain.TabPages["tabRows"].ImageKey = "Row";

                btCancel.ImageList = imageListMain;
                // Cancel shows its icon to the right of its text.
                btCancel.ImageAlign = ContentAlignment.MiddleRight;
                btCancel.ImageKey = "Delete";

                // TRANSLATE WINFORM
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                // Creates _localization. Until this runs, LanguageTextGet returns its keys
                // untranslated.
                _localization.TranslateWinForm(this, toolTip1);

                // Set after TranslateWinForm, so these texts are the ones the tabs keep.
                tcMain.TabPages["tabHeader"].Text = LanguageTextGet("Header");
                tcMain.TabPages["tabRows"].Text = LanguageTextGet("RowsData");

                // Read once here. DisplayAllRows and the check-box handlers reuse the yes text for
                // every flagged cell.
                _confirmYes = LanguageTextGet("ConfirmYes");
                _confirmNo = LanguageTextGet("ConfirmNo");
                
                // The side buttons have no text in the designer, so these icons are their only
                // visible label.
                btSideNew.ImageList = imageListMain;
                btSideNew.ImageKey = "New";

                btSideInsert.ImageList = imageListMain;
                btSideInsert.ImageKey = "Navigate_Left";

                btSideCopy.ImageList = imageListMain;
                btSideCopy.ImageKey = "Copy";

                btSideMoveUp.ImageList = imageListMain;
                btSideMoveUp.ImageKey = "Navigate_Up";

                btSideMoveDown.ImageList = imageListMain;
                btSideMoveDown.ImageKey = "Navigate_Down";

                btSideDelete.ImageList = imageListMain;
                btSideDelete.ImageKey = "Delete";

                btSideRefresh.ImageList = imageListMain;
                btSideRefresh.ImageKey = "Refresh";

                btSideRenumber.ImageList = imageListMain;
                btSideRenumber.ImageKey = "Field_Number";

                btSideSearchFind.ImageList = imageListMain;
                btSideSearchFind.ImageKey = "Find";

                btSideSearchFindNext.ImageList = imageListMain;
                btSideSearchFindNext.ImageKey = "FindNext";

                btSideSearchFindReplace.ImageList = imageListMain;
                btSideSearchFindReplace.ImageKey = "Replace";

            }
            catch (Exception err)
            {
                // A failure above skips the rest of this block and is reported with class and
                // method name. The icon block below still runs.
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

            //ICON
            try
            {
                // A missing icon is not an error worth reporting, so failures are ignored.
                Icon = galrarix.Library.Icons.GetIcon("Row");
            }
            catch
            {
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Tab index 0 is the header tab and gets its own help topic. Any failure falls back to the
        /// general query help.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // The topic depends only on the selected tab. The catch covers Help.Execute
                // throwing for the specific topic.
                if (tcMain.SelectedIndex == 0)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.ReportRows, "ReportRowsHeader");
                }
                else
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.ReportRows, "ReportRowsDetails");
                }
            }
            catch
            {
                galrarix.Library.Help.Execute(galrarix.Library.Help.Category.ReportRows, "");
            }
        }

        /// <summary>
        /// Used for captions, column headers and messages throughout the form, so any text produced
        /// before Load finishes shows as its raw key.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                return text;
            }
            return _localization.GetText(text);
        }

        /// <summary>
        /// Without localization the key and parameter are joined by one space, e.g. ("FindMatches",
        /// "3") gives "FindMatches 3". An empty parameter gives the key alone, because the lone
        /// space is trimmed away.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                return text + (" " + p1).TrimStart();
            }
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Fills every control from _headerItem once, when the form is first shown. It also
        /// enforces the owner lock on the buttons.
        /// </summary>
        private void DisplayAll()
        {
            try
            {
                _displayMode = true;

                // Header text boxes are filled from the layout unchanged. SaveData trims each one
                // when copying it back.
                txHeaderCode.Text = _headerItem.code;
                txHeaderDescription.Text = _headerItem.description;
                txHeaderComments.Text = _headerItem.comments;
                txHeaderAuthor.Text = _headerItem.author;
                // Zero or negative means no interval was stored. 20 is the default, and SaveData
                // writes 20 back as 0. A stored value outside the spinner's 2 to 1000 range throws
                // on assignment; that is swallowed and the designer value is kept.
                if (_headerItem.lineInterval > 0)
                {
                    try
                    {
                        spLineInterval.Value = _headerItem.lineInterval;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    spLineInterval.Value = 20;
                }

                // Assigning the code above already raised txHeaderCode_TextChanged with the same
                // title, and the title is set again here directly.
                this.Text = this.LanguageTextGet("ReportRows") + " - " + _headerItem.code;
                // Fills the version boxes and the last-modified label from the layout.
                DisplayVersion();

                // Rows are listed before the combo items below are filled. Nothing is selected
                // yet, so DisplayRowDetails does not run against empty combos.
                DisplayAllRows(0);

                // Each combo is cleared before it is filled, so the entries added below, starting
                // with the empty one, make up the whole list.
                cbCategory.Items.Clear();
                // Index 0 is always the empty entry. DisplayRowDetails treats index 0 as "no
                // match" and only scans indexes from 1 upward.
                cbCategory.Items.Add("");
                // These entries are also the stored category values. The category handler writes
                // the combo text upper-cased, and DisplayIconStyle colours rows by their prefixes.
                cbCategory.Items.Add("BLANK");
                cbCategory.Items.Add("HEADER");
                cbCategory.Items.Add("TEXT");
                cbCategory.Items.Add("TOTAL");
                cbCategory.Items.Add("SUBTOTAL");
                cbCategory.Items.Add("EXPAND");
                cbCategory.Items.Add("HIDE");
                cbCategory.Items.Add("HIDDEN");

                // The leading comma makes the first item empty, for "no colour".
                // SetStyleDescription and SetStyleAmount skip empty text.
                string[] colourDescription = ",BLACK,WHITE,RED,BLUE,GREEN,CYAN,GREY,PINK,PURPLE,ORANGE,YELLOW,BROWN,DARKRED,DARKBLUE,DARKGREEN,DARKCYAN,DARKGREY,DARKPURPLE,DARKORANGE,DARKYELLOW,DARKBROWN,LIGHTRED,LIGHTBLUE,LIGHTGREEN,LIGHTCYAN,LIGHTGREY,LIGHTPURPLE,LIGHTORANGE,LIGHTYELLOW,LIGHTBROWN".Split(new char[] { ',' });
                // All four colour combos get the same list in the same order, so a given index
                // means the same colour in each.
                cbBackgroundColour.Items.Clear();
                cbFontColour.Items.Clear();
                cbBackgroundColourAmt.Items.Clear();
                cbFontColourAmt.Items.Clear();
                // Every colour combo receives the empty first entry, which DisplayRowDetails
                // selects as index 0 when no colour matches.
                foreach (string colour in colourDescription)
                {
                    cbBackgroundColour.Items.Add(colour);
                    cbFontColour.Items.Add(colour);
                    cbBackgroundColourAmt.Items.Add(colour);
                    cbFontColourAmt.Items.Add(colour);
                }

                // Entries serve as display text and as the tokens SetStyleDescription writes, so
                // renaming one changes what is stored in new styles.
                string[] expandDescription = ",EXPAND,EXPAND_UP,EXPAND_DOWN,EXPAND_STOP,COLLAPSE,COLLAPSE_UP,COLLAPSE_DOWN,COLLAPSE_STOP".Split(new char[] { ',' });
                cbExpand.Items.Clear();
                foreach (string option in expandDescription)
                {
                    cbExpand.Items.Add(option);
                }

                // The same line tokens are written back, upper-cased, by SetStyleDescription and
                // SetStyleAmount.
                string[] lineDescription = ",LINE,LINE1,LINE2,LINE_T1,LINE_T2,LINE_B1,LINE_B2,LINE_TB1,LINE_TB2".Split(new char[] { ',' });
                cbLine.Items.Clear();
                cbLineAmt.Items.Clear();
                foreach (string option in lineDescription)
                {
                    cbLine.Items.Add(option);
                    cbLineAmt.Items.Add(option);
                }

                // The items are upper-cased here, while DisplayRowDetails lower-cases each item
                // before matching it against lower-cased style text.
                string[] fontSizeDescription = ",small,x-small,xx-small,medium,large,x-large,xx-large,xxx-large".ToUpper().Split(new char[] { ',' });
                // Sizes are written into styles in this upper-case form, for example X-LARGE, and
                // read back in lower case.
                cbFontSize.Items.Clear();
                cbFontSizeAmt.Items.Clear();
                foreach (string option in fontSizeDescription)
                {
                    cbFontSize.Items.Add(option);
                    cbFontSizeAmt.Items.Add(option);
                }

                // A locked layout stays read-only unless the current user is an administrator or
                // the code matches the lock owner, compared case-insensitively. Editing is still
                // allowed on screen; only Apply and OK are disabled.
                if (!string.IsNullOrEmpty(_headerItem.ownerLocked))
                {
                    if (!_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID) && _headerItem.ownerLocked.Equals(_gateway.server.user.GetCurrentUserCode(_userSessionID), StringComparison.OrdinalIgnoreCase) == false)
                    {
                        // The message title shows the owner code, so the user can see whose lock
                        // applies.
                        MessageBox.Show(LanguageTextGet("SecurityItemEditByOwnerOrAdminOnly"), LanguageTextGet("SecurityPermissions") + ": " + _headerItem.ownerLocked, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        btApply.Enabled = false;
                        btSave.Enabled = false;
                    }

                    // Reflects the existing lock. It is ticked even when the current user is not
                    // the owner.
                    ckOwnerLock.Checked = true;
                }


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Rebuilds the whole list from _headerItem.rows, sorted first. After the rebuild, it
        /// selects the first row whose line number is at least currentLineNo. Passing 0 or less
        /// selects nothing.
        /// </summary>
        private void DisplayAllRows(int currentLineNo)
        {
            // A nested call returns here without rebuilding, and the selection it asked for is not
            // applied.
            if (_displayAll)
            {
                return;
            }

            try
            {
                // Set before any list change that could raise selection events. It is cleared on
                // both the normal path and the error path below.
                _displayAll = true;

                // Filter labels are set on every rebuild. This replaces the designer text with the
                // translated key followed by the letter.
                this.lbFilterCrieriaA.Text = this.LanguageTextGet("FilterCriteria") + " A";
                this.lbFilterCrieriaB.Text = this.LanguageTextGet("FilterCriteria") + " B";
                this.lbFilterCrieriaC.Text = this.LanguageTextGet("FilterCriteria") + " C";
                this.lbFilterCrieriaD.Text = this.LanguageTextGet("FilterCriteria") + " D";
                this.lbFilterCrieriaE.Text = this.LanguageTextGet("FilterCriteria") + " E";
                this.lbFilterCrieriaF.Text = this.LanguageTextGet("FilterCriteria") + " F";
                this.lbFilterCrieriaG.Text = this.LanguageTextGet("FilterCriteria") + " G";
                this.lbFilterCrieriaH.Text = this.LanguageTextGet("FilterCriteria") + " H";


                // Single selection only. The detail panel and every side button work on the one
                // _rowItem.
                lvRows.MultiSelect = false;
                lvRows.FullRowSelect = true;
                lvRows.HideSelection = false;
                // Columns are recreated on every rebuild. Their keys are how DisplayItemRefresh
                // finds a cell, so a key renamed here must also change in the handlers that pass
                // it.
                lvRows.Columns.Clear();
                // Column order must match the order in which sub-items are added below, because a
                // cell is found by the index of its key.
                lvRows.Columns.Add("lineNo", this.LanguageTextGet("ReportLineNo"), 55);
                lvRows.Columns.Add("description", this.LanguageTextGet("Description"), 220);
                lvRows.Columns.Add("lineCategory", this.LanguageTextGet("ReportLineCategory"), 70);
                lvRows.Columns.Add("lineName", this.LanguageTextGet("ReportLineName"), 70);
                lvRows.Columns.Add("formula", this.LanguageTextGet("Formula"), 100);
                lvRows.Columns.Add("filterCriteriaA", this.LanguageTextGet("FilterCriteria") + " A", 180);
                lvRows.Columns.Add("filterCriteriaB", this.LanguageTextGet("FilterCriteria") + " B", 100);
                lvRows.Columns.Add("filterCriteriaC", this.LanguageTextGet("FilterCriteria") + " C", 100);
                lvRows.Columns.Add("filterCriteriaD", this.LanguageTextGet("FilterCriteria") + " D", 70);
                lvRows.Columns.Add("filterCriteriaE", this.LanguageTextGet("FilterCriteria") + " E", 70);
                lvRows.Columns.Add("filterCriteriaF", this.LanguageTextGet("FilterCriteria") + " F", 70);
                lvRows.Columns.Add("filterCriteriaG", this.LanguageTextGet("FilterCriteria") + " G", 70);
                lvRows.Columns.Add("filterCriteriaH", this.LanguageTextGet("FilterCriteria") + " H", 70);
                lvRows.Columns.Add("reverseSign", this.LanguageTextGet("NumberReverseSign"), 70);
                lvRows.Columns.Add("styleDescription", this.LanguageTextGet("StyleDescription"), 250);
                lvRows.Columns.Add("styleAmounts", this.LanguageTextGet("StyleAmounts"), 250);
                lvRows.Columns.Add("disabled", this.LanguageTextGet("Disabled"), 60);
                lvRows.Columns.Add("other", this.LanguageTextGet("Other"), 100);
                // Widths above are for the design DPI and are rescaled here, after the columns are
                // created.
                DpiScaling.ResizeListViewColumns(this,lvRows);

                lvRows.Items.Clear();
                ListViewItem currentSelection = null;

                // Sorting here is the only place the list order is restored. Copy, insert, move,
                // renumber and the formula lookup all scan rows in list order and rely on that
                // order being by line number.
                _headerItem.rows.Sort();
                // Each row becomes one list item, and its sub-items follow the column order set
                // above.
                foreach (galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
                {
                    ListViewItem item = lvRows.Items.Add(row.lineNo.ToString());
                    item.SubItems.Add(row.description);
                    item.SubItems.Add(row.lineCategory);
                    item.SubItems.Add(row.lineName);

                    item.SubItems.Add(row.lineFormula);

                    item.SubItems.Add(row.filterCriteriaA);
                    item.SubItems.Add(row.filterCriteriaB);
                    item.SubItems.Add(row.filterCriteriaC);
                    item.SubItems.Add(row.filterCriteriaD);
                    item.SubItems.Add(row.filterCriteriaE);
                    item.SubItems.Add(row.filterCriteriaF);
                    item.SubItems.Add(row.filterCriteriaG);
                    item.SubItems.Add(row.filterCriteriaH);

                    // Flags show the localized yes text or an empty cell, which is what the
                    // check-box handlers write when the flag changes.
                    if (row.reverseSign)
                    {
                        item.SubItems.Add(_confirmYes);
                    }
                    else
                    {
                        item.SubItems.Add("");
                    }

                    item.SubItems.Add(row.styleDescription);
                    // A local variable. The ref call and the replacements below change only the
                    // displayed text, and row.styleAmounts keeps its encoded block.
                    string style = row.styleAmounts;
                    string escStyle;
                    string theHex;
                    // Style text stores an amount format as AFMT_<hex>_. For display, the encoded
                    // block is removed and the decoded format is appended, e.g. "BOLD,AFMT_<hex>_"
                    // shows as "BOLD, <format>".
                    if (style.Contains("AFMT_"))
                    {
                        // When FindBlock reports failure, the stored style text is shown
                        // unchanged.
                        if(Strings.FindBlock("AFMT_", "_", ref style, out escStyle, out theHex))
                        {
                            style = style.Replace(escStyle, "");
                            style = style + " " + galrarix.Library.Data.HexToString(theHex);
                            // Trim matters when the format was the only token: the leading space
                            // before the decoded format is dropped.
                            style = style.Trim();
                        }
                    }
                    item.SubItems.Add(style);

                    if (row.disable)
                    {
                        item.SubItems.Add(_confirmYes);
                    }
                    else
                    {
                        item.SubItems.Add("");
                    }

                    item.SubItems.Add(row.other);

                    // The row object travels with the list item so selection can find it again
                    // without matching on line numbers.
                    item.Tag = row;
                    // Colours follow the stored category. A category not in upper case matches no
                    // prefix and keeps the plain black on white.
                    DisplayIconStyle(item, row.lineCategory, row.disable);

                    // Takes the first row at or after the requested number. A number that no
                    // longer exists, such as a deleted line, therefore selects the row that
                    // follows it.
                    if (currentLineNo > 0 && row.lineNo >= currentLineNo && currentSelection == null)
                    {
                        // Only the first qualifying item is kept. Later rows with higher numbers
                        // do not replace it.
                        currentSelection = item;
                    }
                }

                if (currentSelection != null)
                {
                    // Clearing first keeps a single selection. Setting Selected raises
                    // ItemSelectionChanged, which loads the row into the detail panel.
                    lvRows.SelectedItems.Clear();
                    // Scrolls the chosen item into view before selecting it, so it is visible in a
                    // long list.
                    currentSelection.EnsureVisible();
                    currentSelection.Selected = true;
                }


                _displayAll = false;
            }
            catch (Exception err)
            {
                // Cleared on the error path too. Otherwise one exception would block every later
                // rebuild.
                _displayAll = false;
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Colours and icons one list item by its category. Colours are reset first, so a changed
        /// category leaves nothing from the old one behind.
        /// </summary>
        private void DisplayIconStyle(ListViewItem i, string lineCategory, bool isDisabled)
        {
            i.ImageKey = "";
            i.ForeColor = Color.Black;
            i.BackColor = Color.White;

            // These are prefix tests, so a category such as TOTAL2 gets the TOTAL styling and
            // HEADER matches through HEAD.
            if (lineCategory.StartsWith("TOTAL") == true)
            {
                i.ImageKey = "QueryModeAggregation";
                i.BackColor = Color.LightBlue;
            }
            else if (lineCategory.StartsWith("SUBTOTAL") == true)
            {
                i.ImageKey = "QueryModeAggregation";
                i.BackColor = Color.Lavender;
            }
            else if(lineCategory.StartsWith("EXPAND") == true)
            {
                i.ImageKey = "LookupHierarchy";
            }
            else if (lineCategory.StartsWith("HEAD") == true)
            {
                i.ImageKey = "Field_Text";
                i.BackColor = Color.LightGreen;
            }
            else if (lineCategory.StartsWith("TEXT") == true)
            {
                i.ImageKey = "Field_Text";
                i.BackColor = Color.AntiqueWhite;
            }
            else if (lineCategory.StartsWith("BLANK") == true)
            {
                i.BackColor = Color.GhostWhite;
            }
            else if (lineCategory.StartsWith("HIDDEN") == true)
            {
                i.BackColor = Color.Black;
                i.ForeColor = Color.White;
                i.ImageKey = "Wrench";
            }
            else if (lineCategory.StartsWith("HIDE") == true)
            {
                i.ImageKey = "Wrench";
                i.BackColor = Color.DarkGray;
                i.ForeColor = Color.White;
            }

            // Disabled rows always show red with the delete icon, whatever their category.
            if(isDisabled == true)
            {
                i.ForeColor = Color.Red;
                i.ImageKey = "Delete";
            }
        }

        private void DisplayVersion()
        {
            try
            {
                // The label is rebuilt on each call, so SaveData can call this again to show the
                // new modified time.
                lbVersion.Text = "";
                // Version boxes stay untouched when all three parts are zero, which is treated as
                // "no version yet".
                if (_headerItem.version.major > 0 ||
                    _headerItem.version.minor > 0 ||
                    _headerItem.version.build > 0)
                {
                    txVersionMajor.Text = _headerItem.version.major.ToString();
                    txVersionMinor.Text = _headerItem.version.minor.ToString();
                    txVersionRev.Text = _headerItem.version.build.ToString();

                    lbVersion.Text = _headerItem.version.ToString(false);
                }

                // A year of 1901 or earlier is taken as never modified. The stored time is UTC
                // (see SaveData) and is shown in local time.
                if (_headerItem.version.lastModified.Year > 1901)
                {
                    // Calls _localization directly rather than through LanguageTextGet, so it
                    // depends on Load having created it. Otherwise the catch below reports the
                    // error.
                    lbVersion.Text += " " + _localization.GetText("LastModified") + ": " + _headerItem.version.lastModified.ToLocalTime().ToString();
                }
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }
        
        /// <summary>
        /// Runs DisplayAll only on the first Shown event, after the window has its final DPI size.
        /// </summary>
        private void ReportRows_Shown(object sender, EventArgs e)
        {
            try
            {
                if (_shownDone)
                {
                    return;
                }

                // Set before the work below, so a failing first display is not retried on a later
                // Shown.
                _shownDone = true;
                // HACK TO FORCE WINDOW TO THE FOREGROUND (Only do if opened as main program)
                if (App.ID == App.AppID.SiteSetup )
                {
                    // Toggling TopMost with a message pump in between brings the window to the
                    // front. This is done only when this is the main application.
                    this.TopMost = true;
                    Application.DoEvents();
                    this.TopMost = false;
                }

                // FIX FOR DPI SCALING ON WINDOWS
                DpiScaling.WindowsDPIScaleFix(this, this.btCancel, this.tcMain);


                // DISPLAY ALL RECORDS
                DisplayAll();
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
            
        }


        /// <summary>
        /// Blanks the row detail fields without triggering their change handlers. The style combos
        /// and check boxes are not reset here.
        /// </summary>
        public void DisplayRowDetailsClear()
        {
            try
            {
                // Raised for the whole clear, so every change handler returns early. The finally
                // block always lowers it.
                _displayRow = true;
                txLineNo.Text = "";
                txLineName.Text = "";
                txDescription.Text = "";
                txFormula.Text = "";
                cbCategory.Text = "";
                txFormula.Text = "";
                txFilterCriteriaA.Text = "";
                txFilterCriteriaB.Text = "";
                txFilterCriteriaC.Text = "";
                txFilterCriteriaD.Text = "";
                txFilterCriteriaE.Text = "";
                txFilterCriteriaF.Text = "";
                txFilterCriteriaG.Text = "";
                txFilterCriteriaH.Text = "";
                txOther2.Text = "";
                // The Other suggestions are rebuilt from all rows on each display, so the old list
                // is emptied here.
                txOther2.Items.Clear();
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
            finally
            {
                _displayRow = false;
            }
        }


        /// <summary>
        /// Copies _rowItem into the detail controls. Style text is parsed back into the style
        /// controls.
        /// </summary>
        public void DisplayRowDetails()
        {
            try
            {
                DisplayRowDetailsClear();
                // Must be set again, because DisplayRowDetailsClear resets it in its finally
                // block. Without it, every assignment below would write back into the row and
                // re-apply the style strings.
                _displayRow = true;

                // With no current row, the fields stay blank and the finally block still lowers
                // _displayRow.
                if (_rowItem == null)
                {
                    return;
                }

                txLineNo.Text = _rowItem.lineNo.ToString();
                txLineName.Text = _rowItem.lineName;
                txDescription.Text = _rowItem.description;

                
                txFormula.Text = _rowItem.lineFormula;

                cbCategory.Text = _rowItem.lineCategory;
                // Starts at the empty entry, so a blank category shows nothing unless the loop
                // below finds a match.
                cbCategory.SelectedIndex = 0;
                if( _rowItem.lineCategory.Trim().Length > 0 )
                {
                    bool isFound = false;
                    // Matching ignores spaces and case, e.g. "Sub Total" selects SUBTOTAL. The
                    // loop runs downward and stops at 1, so index 0, the empty entry, is only the
                    // fallback.
                    for( int i = cbCategory.Items.Count - 1; i >= 1; i-- )
                    {
                        string pattern = cbCategory.Items[i].ToString().Trim().ToLower();
                        if (_rowItem.lineCategory.Replace(" ", "").ToLower().Equals(pattern  ) )
                        {
                            cbCategory.SelectedIndex = i;
                            isFound = true;
                            break;
                        }
                    }
                    // A category outside the standard list is added to the combo, so its value is
                    // shown and kept rather than replaced by the empty entry.
                    if(!isFound )
                    {
                        try
                        {
                            // The added entry stays in the combo for later rows too, because
                            // DisplayRowDetailsClear does not remove combo items.
                            cbCategory.Items.Add(_rowItem.lineCategory);
                            cbCategory.SelectedIndex = cbCategory.Items.Count - 1;
                        }
                        catch
                        {

                        }
                    }
                }

                txFormula.Text = _rowItem.lineFormula;


                txFilterCriteriaA.Text = _rowItem.filterCriteriaA;
                txFilterCriteriaB.Text = _rowItem.filterCriteriaB;
                txFilterCriteriaC.Text = _rowItem.filterCriteriaC;
                txFilterCriteriaD.Text = _rowItem.filterCriteriaD;
                txFilterCriteriaE.Text = _rowItem.filterCriteriaE;
                txFilterCriteriaF.Text = _rowItem.filterCriteriaF;
                txFilterCriteriaG.Text = _rowItem.filterCriteriaG;
                txFilterCriteriaH.Text = _rowItem.filterCriteriaH;

                txOther2.Text = _rowItem.other;

                try
                {
                    // Fills the Other drop-down with each distinct non-empty Other value used in
                    // the layout. Values are bracketed in a running string to detect ones already
                    // added.
                    string rows = "";
                    foreach (galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
                    {
                        if (row.other.Trim().Length == 0)
                        {
                            continue;
                        }

                        // For example, Other values A, B, A give the items A and B. The brackets
                        // stop "[A]" from matching inside "[AB]".
                        if (!rows.Contains("[" + row.other + "]"))
                        {
                            txOther2.Items.Add(row.other);
                            rows += "[" + row.other + "]";
                        }

                    }

                }
                catch
                {
                }

                // Check boxes are set while _displayRow is raised, so their handlers and the
                // SetStyle methods return without writing.
                ckDisabled.Checked = _rowItem.disable;
                ckReverseSign.Checked = _rowItem.reverseSign;

                ckFontBold.Checked = false;
                // Style strings are matched as substrings after removing spaces and lower-casing.
                // Any token containing "bold" therefore ticks the box.
                if (_rowItem.styleDescription.Replace(" ", "").ToLower().Contains("bold"))
                {
                    ckFontBold.Checked = true;
                }

                // Amount flags are read from styleAmounts the same way, so the description and
                // amount controls are set independently.
                ckFontBoldAmt.Checked = false;
                if (_rowItem.styleAmounts.Replace(" ", "").ToLower().Contains("bold"))
                {
                    ckFontBoldAmt.Checked = true;
                }

                ckFontItalic.Checked = false;
                if (_rowItem.styleDescription.Replace(" ", "").ToLower().Contains("italic"))
                {
                    ckFontItalic.Checked = true;
                }

                ckFontItalicAmt.Checked = false;
                if (_rowItem.styleAmounts.Replace(" ", "").ToLower().Contains("italic"))
                {
                    ckFontItalicAmt.Checked = true;
                }

                // Both size combos have their text blanked before their index is set, so an
                // unmatched style shows the empty entry.
                cbFontSize.Text = "";
                cbFontSizeAmt.Text = "";
                cbFontSize.SelectedIndex = 0;
                // Items are scanned from the end of the list. Longer names placed later are tested
                // before shorter ones they contain, e.g. XXX-LARGE before LARGE, and LINE_TB2
                // before LINE.
                for (int i = cbFontSize.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbFontSize.Items[i].ToString().Trim().ToLower();
                    if (_rowItem.styleDescription.Replace(" ", "").ToLower().Contains(pattern))
                    {
                        cbFontSize.SelectedIndex = i;
                        break;
                    }
                }

                cbFontSizeAmt.SelectedIndex = 0;
                for (int i = cbFontSizeAmt.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbFontSizeAmt.Items[i].ToString().Trim().ToLower();
                    if (_rowItem.styleAmounts.Replace(" ", "").ToLower().Contains(pattern))
                    {
                        cbFontSizeAmt.SelectedIndex = i;
                        break;
                    }
                }

                cbLine.Text = "";
                cbLineAmt.Text = "";
                cbLine.SelectedIndex = 0;
                for (int i = cbLine.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbLine.Items[i].ToString().Trim().ToLower();
                    if (_rowItem.styleDescription.Replace(" ", "").ToLower().Contains(pattern))
                    {
                        cbLine.SelectedIndex = i;
                        break;
                    }
                }

                cbLineAmt.SelectedIndex = 0;
                for (int i = cbLineAmt.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbLineAmt.Items[i].ToString().Trim().ToLower();
                    if (_rowItem.styleAmounts.Replace(" ", "").ToLower().Contains(pattern))
                    {
                        cbLineAmt.SelectedIndex = i;
                        break;
                    }
                }

                // There is only one expand combo, shared by the description and the amount style.
                cbExpand.Text = "";
                cbExpand.SelectedIndex = 0;
                for (int i = cbExpand.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbExpand.Items[i].ToString().Trim().ToLower();
                    if (_rowItem.styleDescription.Replace(" ", "").ToLower().Contains(pattern))
                    {
                        cbExpand.SelectedIndex = i;
                        break;
                    }
                }

                // The expand option belongs to the description style. The amount style is only
                // consulted when the description has none.
                if (cbExpand.SelectedIndex == 0)
                {
                    for (int i = cbExpand.Items.Count - 1; i >= 1; i--)
                    {
                        string pattern = cbExpand.Items[i].ToString().Trim().ToLower();
                        if (_rowItem.styleAmounts.Replace(" ", "").ToLower().Contains(pattern))
                        {
                            cbExpand.SelectedIndex = i;
                            break;
                        }
                    }
                }

                cbBackgroundColour.Text = "";
                cbBackgroundColourAmt.Text = "";
                cbBackgroundColour.SelectedIndex = 0;
                for (int i = cbBackgroundColour.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbBackgroundColour.Items[i].ToString().Trim().ToLower();
                    // Colours are prefixed back_ and font_ in the stored text. This keeps a
                    // background and a font colour on the same line from matching each other's
                    // combo.
                    if (_rowItem.styleDescription.Replace(" ", "").ToLower().Contains("back_" + pattern))
                    {
                        cbBackgroundColour.SelectedIndex = i;
                        break;
                    }
                }

                cbBackgroundColourAmt.SelectedIndex = 0;
                for (int i = cbBackgroundColourAmt.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbBackgroundColourAmt.Items[i].ToString().Trim().ToLower();
                    if (_rowItem.styleAmounts.Replace(" ", "").ToLower().Contains("back_" + pattern))
                    {
                        cbBackgroundColourAmt.SelectedIndex = i;
                        break;
                    }
                }

                // Font colours use the font_ prefix. For example, "BOLD,FONT_RED,BACK_BLUE"
                // selects RED here and BLUE in the background combo.
                cbFontColour.Text = "";
                cbFontColourAmt.Text = "";
                cbFontColour.SelectedIndex = 0;
                for (int i = cbFontColour.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbFontColour.Items[i].ToString().Trim().ToLower();
                    if (_rowItem.styleDescription.Replace(" ", "").ToLower().Contains("font_" + pattern))
                    {
                        cbFontColour.SelectedIndex = i;
                        break;
                    }
                }

                cbFontColourAmt.SelectedIndex = 0;
                for (int i = cbFontColourAmt.Items.Count - 1; i >= 1; i--)
                {
                    string pattern = cbFontColourAmt.Items[i].ToString().Trim().ToLower();
                    if (_rowItem.styleAmounts.Replace(" ", "").ToLower().Contains("font_" + pattern))
                    {
                        cbFontColourAmt.SelectedIndex = i;
                        break;
                    }
                }

                // The override format is shown decoded in its own combo, separately from the other
                // amount-style controls.
                cbAmtOverrideFormat.SelectedIndex = 0;
                cbAmtOverrideFormat.Text = "";
                //  AFMT_5554532F3020202020202F20202020202020202F2020202020202020_

                string escStyle;
                string theHex;
                if (_rowItem.styleAmounts.Contains("AFMT_"))
                {
                    // Only the decoded format is shown. The remaining tokens of styleAmounts are
                    // read by the loops above.
                    if (Strings.FindBlock("AFMT_", "_", ref _rowItem.styleAmounts, out escStyle, out theHex))
                    {
                        // Setting the text raises cbAmtOverrideFormat_TextChanged, but
                        // SetStyleAmount returns at once because _displayRow is still raised.
                        cbAmtOverrideFormat.Text = galrarix.Library.Data.HexToString(theHex);
                    }
                }



            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
            finally
            {
                // Always lowered, so a failure while filling does not leave every change handler
                // switched off.
                _displayRow = false;
            }
        }

        /// <summary>
        /// Also fires for the item being deselected. Checking SelectedItems rather than the event
        /// item clears the panel only when nothing remains selected.
        /// </summary>
        private void lvRows_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // Processes pending window messages before the selection is read, so other
                // handlers can run during this call.
                Application.DoEvents();
                // Both are cleared first. On deselection every change handler then sees null and
                // ignores input.
                _rowItem = null;
                _rowViewItem = null;
                if (lvRows.SelectedItems.Count >= 1)
                {
                    // The Tag set in DisplayAllRows is the RowItem itself, so edits reach
                    // _headerItem.rows with no copying back.
                    _rowItem = lvRows.SelectedItems[0].Tag as galrarix.Query.ReportRows.RowItem;
                    _rowViewItem = lvRows.SelectedItems[0];
                    DisplayRowDetails();
                }
                else
                {
                    DisplayRowDetailsClear();
                }
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        
        /// <summary>
        /// Updates one cell of the selected list item, located by column key. key must be one of
        /// the column names added in DisplayAllRows. Category and disabled changes also recolour
        /// the item.
        /// </summary>
        private void DisplayItemRefresh( string key, string value)
        {

            string escStyle;
            string theHex;
            // Only the amount-style column gets AFMT_ decoding, which matches what DisplayAllRows
            // shows in it.
            if (key.Equals("styleAmounts") && value.Contains("AFMT_"))
            {
                if (Strings.FindBlock("AFMT_", "_", ref value, out escStyle, out theHex))
                {
                    value = value.Replace(escStyle, "");
                    value = value + " " + galrarix.Library.Data.HexToString(theHex);
                    value = value.Trim();
                }
            }

            // IndexOfKey returns -1 for an unknown key, so an unknown key makes the SubItems
            // indexer throw and the calling handler's catch reports it.
            _rowViewItem.SubItems[lvRows.Columns.IndexOfKey(key)].Text = value;

            if (key.Equals("disabled") == true)
            {
                // A non-empty value means disabled. Re-enabling restores the colours from the
                // category shown in the combo.
                if (value.Length > 0)
                {
                    // Passing no category gives a white background, red text and the Delete icon.
                    DisplayIconStyle(_rowViewItem, "", true);
                }
                else
                {
                    // Uses the combo's current text, which the category handler keeps equal to the
                    // row's category.
                    DisplayIconStyle(_rowViewItem, cbCategory.Text, false);
                }
            }

            if (key.Equals("lineCategory") == true)
            {
                DisplayIconStyle(_rowViewItem, value, false);
            }
        }


        /// <summary>
        /// The new number is written to the row at once, but the list is not re-sorted until the
        /// next DisplayAllRows. Text that ValInt cannot read becomes whatever ValInt returns for
        /// it.
        /// </summary>
        private void txLineNo_TextChanged(object sender, EventArgs e)
        {
            // Every row edit handler opens with this pair of guards: ignore fills done by code,
            // and ignore input when no row is selected.
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                // The cell below is refreshed from the converted number, not from the typed text.
                _rowItem.lineNo = galrarix.Library.Data.ValInt(txLineNo.Text.Trim());

                DisplayItemRefresh("lineNo", _rowItem.lineNo.ToString());


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void txLineName_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                // Stored untrimmed. SaveData's duplicate check compares names case-insensitively,
                // but any spaces are kept.
                _rowItem.lineName = txLineName.Text;
                DisplayItemRefresh("lineName", _rowItem.lineName);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void txDescription_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                // Stored exactly as typed, without trimming.
                _rowItem.description = txDescription.Text;
                DisplayItemRefresh("description", _rowItem.description);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }


        }

        private void ckDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                // Reset and then set from the box, so the row flag always matches the check state.
                _rowItem.disable = false;
                string show = "";    
                if(ckDisabled.Checked)
                {
                    _rowItem.disable = true;
                    show = _confirmYes;
                }

                // An empty value tells DisplayItemRefresh that the row is enabled again.
                DisplayItemRefresh("disabled", show );


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void cbCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                // Categories are stored upper-case and trimmed. DisplayIconStyle compares against
                // upper-case prefixes.
                _rowItem.lineCategory = cbCategory.Text.ToUpper().Trim();
                DisplayItemRefresh("lineCategory", _rowItem.lineCategory);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void txFormula_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                // Trimmed on every change, so spaces typed at the end stay visible in the box but
                // are not kept in the row.
                _rowItem.lineFormula = txFormula.Text.Trim();

                DisplayItemRefresh("formula", _rowItem.lineFormula);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void ckReverseSign_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                _rowItem.reverseSign = false;
                string show = "";
                if (ckReverseSign.Checked)
                {
                    _rowItem.reverseSign = true;
                    show = _confirmYes;
                }

                DisplayItemRefresh("reverseSign", show);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void txFilterCriteriaA_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                // Filter criteria A to H all follow this pattern: stored untrimmed and shown in
                // their own column.
                _rowItem.filterCriteriaA = txFilterCriteriaA.Text;
                DisplayItemRefresh("filterCriteriaA", _rowItem.filterCriteriaA);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void txFilterCriteriaB_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                _rowItem.filterCriteriaB = txFilterCriteriaB.Text;
                DisplayItemRefresh("filterCriteriaB", _rowItem.filterCriteriaB);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void txFilterCriteriaC_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                _rowItem.filterCriteriaC = txFilterCriteriaC.Text;
                DisplayItemRefresh("filterCriteriaC", _rowItem.filterCriteriaC);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void txHeaderCode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Only the window title follows this box. _headerItem.code changes when SaveData
                // runs.
                this.Text = this.LanguageTextGet("ReportRows") + " - " + txHeaderCode.Text;

            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Rebuilds styleDescription as a comma list from the controls, in a fixed order: BOLD,
        /// ITALIC, FONT_x, size, line, BACK_x, expand. Example: bold with a red font gives
        /// "BOLD,FONT_RED".
        /// </summary>
        private void SetStyleDescription()
        {
            try
            {
                // Returns while code fills a row. Otherwise each combo and check-box change during
                // DisplayRowDetails would rebuild the style from controls that are only partly
                // filled.
                if (_displayRow == true)
                {
                    return;
                }

                if (_rowItem == null)
                {
                    return;
                }

                // Cleared first, so an exception while building leaves an empty style rather than
                // a half-built one.
                _rowItem.styleDescription = "";

                string styleDsp = "";
                // For example, bold, LINE2 and a blue background give ",BOLD,LINE2,BACK_BLUE",
                // which becomes "BOLD,LINE2,BACK_BLUE" once the first comma is removed below.
                if (ckFontBold.Checked)
                {
                    styleDsp += ",BOLD";
                }

                if (ckFontItalic.Checked)
                {
                    styleDsp += ",ITALIC";
                }

                if (cbFontColour.Text.Length > 0)
                {
                    // Colours carry FONT_ and BACK_ prefixes because DisplayRowDetails searches
                    // for font_ and back_ when reading them back.
                    styleDsp += ",FONT_" + cbFontColour.Text.ToUpper();
                }

                // Size, line and expand tokens have no prefix. No colour name contains any of
                // them, so the substring scans in DisplayRowDetails do not mistake a colour for
                // one of these.
                if (cbFontSize.Text.Length > 0)
                {
                    styleDsp += "," + cbFontSize.Text.ToUpper();
                }


                if (cbLine.Text.Length > 0)
                {
                    styleDsp += "," + cbLine.Text.ToUpper();
                }

                if (cbBackgroundColour.Text.Length > 0)
                {
                    styleDsp += ",BACK_" + cbBackgroundColour.Text.ToUpper();
                }

                if (cbExpand.Text.Length > 0)
                {
                    styleDsp += "," + cbExpand.Text.ToUpper();
                }


                // Each token is added with a leading comma. Only the first one is stripped here.
                if (styleDsp.StartsWith(","))
                {
                    styleDsp = styleDsp.MidZ(1, styleDsp.Length);
                }

                _rowItem.styleDescription = styleDsp;

                // The list cell is refreshed from the new string at once.
                DisplayItemRefresh("styleDescription", _rowItem.styleDescription);



            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }


        /// <summary>
        /// Same as SetStyleDescription, for amounts, plus an optional AFMT_ format token.
        /// </summary>
        private void SetStyleAmount()
        {
            try
            {
                if (_displayRow == true)
                {
                    return;
                }

                if (_rowItem == null)
                {
                    return;
                }
                
                _rowItem.styleAmounts = "";

                string styleAmt = "";
                if (ckFontBoldAmt.Checked)
                {
                    styleAmt += ",BOLD";
                }

                if (ckFontItalicAmt.Checked)
                {
                    styleAmt += ",ITALIC";
                }

                if (cbFontColourAmt.Text.Length > 0)
                {
                    styleAmt += ",FONT_" + cbFontColourAmt.Text.ToUpper();
                }

                if (cbFontSizeAmt.Text.Length > 0)
                {
                    styleAmt += "," + cbFontSizeAmt.Text.ToUpper();
                }


                if (cbLineAmt.Text.Length > 0)
                {
                    styleAmt += "," + cbLineAmt.Text.ToUpper();
                }

                if (cbBackgroundColourAmt.Text.Length > 0)
                {
                    styleAmt += ",BACK_" + cbBackgroundColourAmt.Text.ToUpper();
                }

                // RemoveComments is applied to the text before encoding. If nothing is left after
                // trimming, no AFMT_ token is written.
                if (cbAmtOverrideFormat.Text.Trim().Length > 0)
                {
                    string tx = galrarix.Library.Strings.RemoveComments(cbAmtOverrideFormat.Text).Trim();
                    if (tx.Length > 0)
                    {
                        // The encoded block holds only hex digits, so commas or words inside a
                        // format cannot match the substring scans in DisplayRowDetails.
                        styleAmt += ",AFMT_" + galrarix.Library.Data.StringToHex(tx) + "_";
                    }
                }

                if (styleAmt.StartsWith(","))
                {
                    styleAmt = styleAmt.MidZ(1, styleAmt.Length);
                }

                _rowItem.styleAmounts = styleAmt;

                DisplayItemRefresh("styleAmounts", _rowItem.styleAmounts);



            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }


        /// <summary>
        /// Each style control handler rebuilds the whole description style. None of them edits a
        /// single token.
        /// </summary>
        private void ckFontBold_CheckedChanged(object sender, EventArgs e)
        {
            SetStyleDescription();
        }

        private void ckFontItalic_CheckedChanged(object sender, EventArgs e)
        {
            SetStyleDescription();
        }

        private void cbFontColour_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleDescription();
        }

        private void cbFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleDescription();
        }

        private void cbLine_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleDescription();
        }

        private void cbBackgroundColour_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleDescription();

        }

        private void cbExpand_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleDescription();
        }
        
        /// <summary>
        /// The amount-style handlers likewise rebuild the whole amount style.
        /// </summary>
        private void ckFontBoldAmt_CheckedChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }

        private void ckFontItalicAmt_CheckedChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }

        private void cbFontColourAmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }

        private void cbFontSizeAmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }

        private void cbLineAmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }

        private void cbBackgroundColourAmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }

        private void cbExpandAmt_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }



        /// <summary>
        /// Validates the rows and copies header fields into _headerItem. It then commits through
        /// the gateway, closing the form unless applyMode is set. Any failed check returns before
        /// anything is sent.
        /// </summary>
        private void SaveData(bool applyMode)
        {

            try
            {
                // A missing list is replaced with an empty one, so the checks and the commit below
                // always have a list.
                if (_headerItem.rows == null)
                {
                    _headerItem.rows = new List<galrarix.Query.ReportRows.RowItem>();
                }

                // The code is required. The message names the field using the code label's current
                // text.
                if (txHeaderCode.Text.Trim().Length == 0)
                {
                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", lbHeaderCode.Text), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }


                // Seen values are kept as "[value]" tokens in a string. The brackets stop 100 from
                // matching inside 1000. Each duplicate is listed once per extra occurrence.
                string chkRows = "";
                string chkNames = "";
                string dupRows = "";
                string dupNames = "";
                foreach(galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
                {
                    // The first number that is not positive stops the save before duplicates are
                    // examined.
                    if( row.lineNo <= 0 )
                    {
                        MessageBox.Show("Line numbers must be greater than zero", LanguageTextGet("RenumberSeq"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // For example, rows 1000, 1020 and 1000 build chkRows "[1000][1020]", and
                    // dupRows becomes "1000".
                    if( chkRows.Contains("[" + row.lineNo.ToString()+ "]"))
                    {
                        if (dupRows.Length > 0)
                        {
                            dupRows += ",";
                        }
                        dupRows += row.lineNo.ToString();
                    }
                    chkRows += "[" + row.lineNo.ToString() + "]";

                    // Names are unique case-insensitively. Empty names are allowed any number of
                    // times.
                    if (row.lineName.Length > 0)
                    {
                        if (chkNames.Contains("[" + row.lineName.ToString().ToLower() + "]"))
                        {
                            if (dupNames.Length > 0)
                            {
                                dupNames += ",";
                            }
                            // Listed as typed, although matching is done in lower case.
                            dupNames += row.lineName;
                        }
                        chkNames += "[" + row.lineName.ToLower() + "]";

                    }

                }

                // Number duplicates are reported before name duplicates, and only one list is
                // shown per attempt.
                if( dupRows.Length > 0 )
                {
                    MessageBox.Show("There are some duplicate Line Numbers.\r\nPlease renumber them so that they are unique.\r\n\r\n" + dupRows, LanguageTextGet("RenumberSeq"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if(dupNames.Length  > 0 )
                {
                    MessageBox.Show("There are some duplicate Line Names.\r\nPlease rename them so that they are unique.\r\n\r\n" + dupNames, LanguageTextGet("ReportLineName"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Header fields are copied only after every row check passes, so a rejected save
                // leaves the header values in _headerItem unchanged.
                _headerItem.code = txHeaderCode.Text.Trim();
                _headerItem.description = txHeaderDescription.Text.Trim();
                _headerItem.comments = txHeaderComments.Text.Trim();
                _headerItem.author = txHeaderAuthor.Text.Trim();

                // Version parts are converted from the text boxes with ValInt. The designer limits
                // each box to four characters.
                _headerItem.version.major = galrarix.Library.Data.ValInt(txVersionMajor.Text);
                _headerItem.version.minor = galrarix.Library.Data.ValInt(txVersionMinor.Text);
                _headerItem.version.build = galrarix.Library.Data.ValInt(txVersionRev.Text);
                // The timestamp is set even if the commit below then fails.
                _headerItem.version.lastModified = DateTime.UtcNow;


                // Zero is stored unless the spinner is between 2 and 1000. DisplayAll shows a
                // stored zero as 20.
                _headerItem.lineInterval = 0;
                // FIELD CAN BE 10,20,30 ETC INTERVALS BETWEEN LINES SO WHEN NEW LINE IS INSERTED THERE IS NO NEED TO RENUMBER ALL
                if (spLineInterval.Value >= 2 && spLineInterval.Value <= (decimal)1000)
                {
                    _headerItem.lineInterval = (int)spLineInterval.Value;
                    if( _headerItem.lineInterval == 20 )
                    {
                        _headerItem.lineInterval = 0; // 20 is assumed as default so no need to store
                    }
                }

                string error;
                // A renamed layout is committed under its new code, and the old code is deleted once
                // the commit succeeds; a change of letter case alone is deleted first, since a
                // database that ignores case would then delete the new entry. If that delete fails,
                // the user is told and the save still goes ahead, so both codes can exist afterwards.
                bool deleteOriginal = _newMode == false && _headerItem.code.Equals(_orginalCode) == false;
                // For example, an original "Sales" edited to "SALES" takes this branch, while
                // "Sales" edited to "Costs" waits for the delete after the commit.
                if (deleteOriginal && _headerItem.code.Equals(_orginalCode, StringComparison.OrdinalIgnoreCase))
                {
                    deleteOriginal = false;

                    if (_gateway.query.ReportRowsDelete(_userSessionID, _serviceCode, _orginalCode, out error) == false)
                    {
                        MessageBox.Show("Failed to delete old Report Row code\r\nWill add new code\r\n" + error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // The lock is always rewritten, so ticking the box makes whoever saves the owner,
                // and clearing it removes any lock.
                _headerItem.ownerLocked = "";
                if (ckOwnerLock.Checked)
                {
                    _headerItem.ownerLocked = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                }
    
                // On a failed commit the form stays open and _orginalCode is not updated, so a
                // retry repeats the rename handling.
                if (_gateway.query.ReportRowsCommit(_userSessionID, _serviceCode, _headerItem, out error) == false)
                {
                    MessageBox.Show("Failed to update Report Row \r\n\r\n" + error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // This delete runs only after the commit has succeeded.
                if (deleteOriginal && _gateway.query.ReportRowsDelete(_userSessionID, _serviceCode, _orginalCode, out error) == false)
                {
                    MessageBox.Show("Failed to delete old Report Row code\r\nWill add new code\r\n" + error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }


                // After the first successful save, later Apply clicks treat the current code as
                // the original.
                _orginalCode = _headerItem.code;

                // Refreshes the version label, so the new modified time appears when Apply keeps
                // the form open.
                DisplayVersion();
                if (applyMode == false)
                {
                    // Closing with OK lets the caller tell a saved layout from a cancelled one.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void btApply_Click(object sender, EventArgs e)
        {
            SaveData(true);
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            try
            {
                SaveData(false);
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Appends a row after the highest line number. An empty layout starts at 1000; otherwise
        /// the interval is added, e.g. highest 1040 with interval 20 gives 1060.
        /// </summary>
        private void btSideNew_Click(object sender, EventArgs e)
        {
            try
            {
                // Find max number and add the line interval
                int lineNo = 0;
                // Scans every row for the maximum, so the list order does not matter here.
                foreach (galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
                {
                    if (row.lineNo > lineNo)
                    {
                        lineNo = row.lineNo;
                    }
                }
                if (lineNo <= 0)
                {
                    lineNo = 1000;
                }
                else
                {
                    lineNo = lineNo + LineIntervalGet();
                }

                // The new row becomes _rowItem. DisplayAllRows then selects it by number, and the
                // selection handler sets _rowItem to the same object again.
                _rowItem = new galrarix.Query.ReportRows.RowItem();
                _rowItem.lineNo = lineNo;
                _headerItem.rows.Add(_rowItem);

                DisplayAllRows(lineNo);
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Duplicates the selected row into the gap before the next line number, at the midpoint.
        /// Example: 1000 and next 1020 gives 1010. With no selection or on the last row, a blank
        /// row is appended instead.
        /// </summary>
        private void btSideCopy_Click(object sender, EventArgs e)
        {
            try
            {
                int currentLineNo = 0;
                int newLineNo = 0;
                if (_rowItem != null)
                {
                    currentLineNo = _rowItem.lineNo;
                }

                if (currentLineNo == 0)
                {
                    btSideNew_Click(null, null);
                    return;
                }

                int nextLineNo = currentLineNo;
                // Takes the first row in list order with a larger number. This is the next line
                // only because the list is sorted by line number.
                foreach (galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
                {
                    if (row.lineNo > nextLineNo)
                    {
                        nextLineNo = row.lineNo;
                        break;
                    }
                }

                if (currentLineNo <= 0 || currentLineNo == nextLineNo)
                {
                    btSideNew_Click(null, null);
                    return;
                }

                // Integer division halves the gap, for example 1000 and next 1021 give 1000 + 10 =
                // 1010.
                newLineNo = currentLineNo + (nextLineNo - currentLineNo) / 2;
                // No free number between the two lines, e.g. 1000 and 1001. The user may renumber;
                // either way nothing is added on this click.
                if (nextLineNo == currentLineNo + 1 || newLineNo >= nextLineNo || newLineNo == currentLineNo)
                {
                    if (MessageBox.Show("Do you want to renumber the line number sequence to make room?", LanguageTextGet("RenumberSeq"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        btSideRenumber_Click(null, null);
                    }
                    return;
                }

                galrarix.Query.ReportRows.RowItem newRowItem = null;
                if (_rowItem != null)
                {
                    // The clone then receives the new number below, and the selected row keeps its
                    // own.
                    newRowItem = _rowItem.Clone();
                }
                else
                {
                    newRowItem = new galrarix.Query.ReportRows.RowItem();
                }
                newRowItem.lineNo = newLineNo;
                _headerItem.rows.Add(newRowItem);

                // Selects the new row, so a following copy or insert starts from it.
                DisplayAllRows(newLineNo);
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }
        
        /// <summary>
        /// Same gap search as copy, but the new row is blank and becomes the current row.
        /// </summary>
        private void btSideInsert_Click(object sender, EventArgs e)
        {
            try
            {
                int currentLineNo = 0;
                int newLineNo = 0;
                if (_rowItem != null)
                {
                    currentLineNo = _rowItem.lineNo;
                }

                if (currentLineNo == 0)
                {
                    btSideNew_Click(null, null);
                    return;
                }

                int nextLineNo = currentLineNo;
                foreach (galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
                {
                    if (row.lineNo > nextLineNo)
                    {
                        nextLineNo = row.lineNo;
                        break;
                    }
                }

                if( currentLineNo <= 0 || currentLineNo == nextLineNo )
                {
                    btSideNew_Click(null, null);
                    return;
                }

                // For example, 1000 with next 1040 gives the blank row 1020.
                newLineNo = currentLineNo + (nextLineNo - currentLineNo) / 2;
                if( nextLineNo == currentLineNo + 1 || newLineNo >= nextLineNo || newLineNo == currentLineNo )
                {
                    if (MessageBox.Show("Do you want to renumber the line number sequence to make room?", LanguageTextGet("RenumberSeq"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        btSideRenumber_Click(null, null);
                    }
                    return;
                }

                _rowItem = new galrarix.Query.ReportRows.RowItem();
                _rowItem.lineNo = newLineNo;
                _headerItem.rows.Add(_rowItem);
                DisplayAllRows(newLineNo);
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        /// <summary>
        /// Removes the selected row after confirmation. Formulas that refer to its number or name
        /// are left as they are.
        /// </summary>
        private void btSideDelete_Click(object sender, EventArgs e)
        {

            try
            {
                if (lvRows.Items.Count <= 0)
                {
                    return;
                }

                if (_rowItem == null)
                {
                    return;
                }

                if (MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", _rowItem.lineNo.ToString()), _rowItem.description, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                _headerItem.rows.Remove(_rowItem);

                // _rowItem still points to the removed row. Its number selects the row that
                // followed it.
                int lineNo = 0;
                if (_rowItem != null)
                {
                    lineNo = _rowItem.lineNo;
                }
                DisplayAllRows(lineNo);

            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void btSideRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // Sorts and redraws, keeping the selection on the current row's number. A typed
                // line number change moves into order this way.
                int lineNo = 0;
                if (_rowItem != null)
                {
                    lineNo = _rowItem.lineNo;
                }
                DisplayAllRows(lineNo);
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        /// <summary>
        /// Falls back to 20 if the spinner reports less than 2.
        /// </summary>
        public int LineIntervalGet()
        {
            // The designer minimum is 2, so the fallback to 20 is reached only if that limit
            // changes.
            if( spLineInterval.Value >= 2 )
            {
                return (int)spLineInterval.Value;
            }
            return 20;
        }

        /// <summary>
        /// Renumbers every row from 1000 in steps of the interval, in list order. References to old
        /// numbers in formulas are rewritten to the new ones. Example with interval 20: rows 1000,
        /// 1005, 1050 become 1000, 1020, 1040.
        /// </summary>
        private void btSideRenumber_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show(LanguageTextGet("RenumberSeqConfirm"), LanguageTextGet("RenumberSeq"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                // Renumber
                Schema.GeneralList.List fromList = new Schema.GeneralList.List(); 
                // fromList pairs each row's old number, in index, with its new number, in tag.
                // rows holds only the rows that have a formula.
                Schema.GeneralList.List rows = new Schema.GeneralList.List();
                int lineNo = 1000; 
                // New numbers follow the current list order. A line number typed but not yet
                // refreshed is renumbered at its old position in the list.
                foreach (galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
                {
                    Schema.GeneralList.Item item = new Schema.GeneralList.Item();
                    item.index = row.lineNo;
                    row.lineNo = lineNo;
                    item.tag = lineNo;
                    lineNo = lineNo + LineIntervalGet();
                    fromList.Add(item);

                    if (row.lineFormula.Trim().Length > 0)
                    {
                        // The description field of each entry holds a working copy of the formula.
                        // The row itself is kept in tag so its real formula can be rewritten.
                        rows.Add(new Schema.GeneralList.Item(row.lineFormula.Trim(), row.lineFormula.Trim(), row));
                    }

                }

                foreach (Schema.GeneralList.Item row in rows.items)
                {
                    // Old numbers are tried from the last row back. Each found number is blanked
                    // to "##" in the working copy, so a number written by an earlier replacement
                    // is not itself matched as an old number. Matching is by substring.
                    for (int i = fromList.items.Count - 1; i >= 0; i--)
                    {
                        // Traced with interval 20: rows 1000, 1005, 1050 become 1000, 1020, 1040.
                        // A formula "1005+1050" has 1050 replaced first, then 1005, giving
                        // "1020+1040".
                        string from = fromList.items[i].index.ToString();
                        if (row.description.Contains(from))
                        {
                            row.description = row.description.Replace(from, "##");
                            galrarix.Query.ReportRows.RowItem item = row.tag as galrarix.Query.ReportRows.RowItem;
                            int to = (int)fromList.items[i].tag;
                            item.lineFormula = item.lineFormula.Replace(from, to.ToString());
                        }
                    }
                }

                int currentLineNo = 0;
                if (_rowItem != null)
                {
                    currentLineNo = _rowItem.lineNo;
                }
                // _rowItem already has its new number, so the same row stays selected.
                DisplayAllRows(currentLineNo);
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void lvRows_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        /// <summary>
        /// Delete removes the row. Insert and End both insert a row after the selected one.
        /// </summary>
        private void lvRows_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btSideDelete_Click(null, null);
                }
                else if (e.KeyCode == Keys.Insert)
                {
                    btSideInsert_Click(null, null);
                }
                else if (e.KeyCode == Keys.End)
                {
                    btSideInsert_Click(null, null);
                }
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        /// <summary>
        /// Swaps the selected row with the one before it. Both line numbers are exchanged, and each
        /// row's own formula has the other's number substituted. Formulas in other rows are not
        /// changed.
        /// </summary>
        private void btSideMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                if (_rowItem == null)
                {
                    return;
                }

                int lineNo = _rowItem.lineNo;
                // A line number of zero is treated as no line, and nothing moves.
                if (lineNo == 0)
                {
                    return;
                }

                int lastLineNo = lineNo;

                // Scans from the end, so the first row found below the current number is the
                // nearest one before it in the sorted list.
                for (int i = _headerItem.rows.Count - 1; i >= 0; i--)
                {
                    if (_headerItem.rows[i].lineNo < lineNo)
                    {
                        lastLineNo = _headerItem.rows[i].lineNo;

                        galrarix.Query.ReportRows.RowItem fromRec = _headerItem.rows[i];
                        // For example, selected 1040 with previous 1020: the previous row becomes
                        // 1040 and "1020" in its formula becomes "1040", while the selected row
                        // becomes 1020 with the reverse substitution.
                        fromRec.lineNo = lineNo;
                        fromRec.lineFormula = fromRec.lineFormula.Replace(lastLineNo.ToString(), lineNo.ToString());

                        _rowItem.lineNo = lastLineNo;
                        _rowItem.lineFormula = _rowItem.lineFormula.Replace(lineNo.ToString(), lastLineNo.ToString());

                        // Places the selected row at the earlier position and removes its old
                        // entry, two places down after the insert. This assumes it sat directly
                        // after row i.
                        _headerItem.rows.Insert(i, _rowItem);
                        _headerItem.rows.RemoveAt(i + 2);
                        break;
                    }
                }
                // Reselects the moved row by its new, lower number.
                DisplayAllRows(lastLineNo);
            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Swaps the selected row with the next one: numbers are exchanged and each row's formula
        /// is adjusted as in move up. The list entries stay where they are; the new order appears
        /// when DisplayAllRows sorts.
        /// </summary>
        private void btSideMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (_rowItem == null)
                {
                    return;
                }

                int lineNo = _rowItem.lineNo;
                int lastLineNo = lineNo;

                galrarix.Query.ReportRows.RowItem fromRec = null;
                for (int i = 0; i < _headerItem.rows.Count; i++)
                {
                    // Forward scan, so the first larger number in list order is taken as the next
                    // line.
                    if (_headerItem.rows[i].lineNo > lineNo)
                    {
                        lastLineNo = _headerItem.rows[i].lineNo;

                        fromRec = _headerItem.rows[i];
                        fromRec.lineNo = lineNo;
                        fromRec.lineFormula = fromRec.lineFormula.Replace(lastLineNo.ToString(), lineNo.ToString());

                        _rowItem.lineNo = lastLineNo;
                        _rowItem.lineFormula = _rowItem.lineFormula.Replace(lineNo.ToString(), lastLineNo.ToString());

                        _headerItem.rows.Insert(i, fromRec);
                        _headerItem.rows.RemoveAt(i + 1);

                        break;
                    }
                }

                DisplayAllRows(lastLineNo);

            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void txOther2_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void txOther2_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                // Stored as typed. Picking an existing value from the drop-down changes the text
                // and reaches this handler too.
                _rowItem.other = txOther2.Text;
                DisplayItemRefresh("other", _rowItem.other);

            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Opens the formula builder for the selected row. Only names of rows up to this row's line
        /// number are offered, so a formula is built from lines that come before it.
        /// </summary>
        private void btFormulaLookup_Click(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {

                string fromValue = txFormula.Text;
                ExpressionFunctions formulaHelp = new ExpressionFunctions(lbFormula.Text, fromValue, (galrarix.Query.Command.Item)null, (OutputItem)null);
                formulaHelp._reportingRowsMode = true;


                // ONLY PASS BACK LINE NAMES THAT HAVE BEEN SET SO FAR
                string __reportingRowsLineNames = "";
                foreach (galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
                {
                    if (row.lineName.Length == 0)
                    {
                        continue;
                    }
                    // Stops at the first later row, which relies on the list being sorted by line
                    // number.
                    if (row.lineNo > _rowItem.lineNo)
                    {
                        break;
                    }
                    // Names are tab-separated with a trailing tab, for example "SALES\tCOSTS\t".
                    // The current row's own name is included, because only larger numbers stop the
                    // loop.
                    __reportingRowsLineNames += row.lineName + "\t";
                }
                formulaHelp._reportingRowsLineNames = __reportingRowsLineNames;


                if (formulaHelp.ShowDialog() == DialogResult.OK)
                {
                    // Writing the text raises txFormula_TextChanged, which stores the trimmed
                    // result in the row.
                    txFormula.Text = formulaHelp._result;
                }


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        /// <summary>
        /// Returns 1 if the field contains find, whatever the number of occurrences, and replaces
        /// every occurrence when doReplace is set. Empty fields and fields already equal to
        /// replaceWith count as no match.
        /// </summary>
        private int FindAndRepExe(ref string value, string find, bool doReplace, string replaceWith)
        {
            if (value == null || value.Length == 0)
            {
                return 0;
            }
            // For example, replacing "A" with "AB" skips a field that already equals "AB".
            if (value.Equals(replaceWith))
            {
                return 0;
            }

            // Contains and Replace are ordinal and case-sensitive, so "sales" does not match
            // "SALES".
            if (value.Contains(find))
            {
                if (doReplace)
                {
                    // The field is written back through the ref parameter, which changes the row
                    // itself.
                    value = value.Replace(find, replaceWith);
                }
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Searches the text fields of each row in list order, starting after startAtLine. With
        /// replaceSingle, the row at startAtLine is included. Stops at the first matching row
        /// unless replaceAll is set. Returns the number of matching fields, not occurrences.
        /// </summary>
        private int FindAndReplace(int startAtLine, string find, string replaceWith, bool findNext, bool replaceSingle, bool replaceAll)
        {
            int matchCnt = 0;
            _findIndex = -1;
            _findLineNo = -1;

            // An empty search returns zero, with both find positions left at -1.
            if (find.Length == 0)
            {
                return 0;
            }

            int index = -1;
            bool doReplace = replaceSingle || replaceAll;

            // Rows are walked in list order. Callers select the result by _findLineNo, not by the
            // index.
            foreach (galrarix.Query.ReportRows.RowItem row in _headerItem.rows)
            {
                index++;
                // For example, with startAtLine 1020, Find Next skips 1000 and 1020, while a
                // single replace skips only 1000.
                if (startAtLine > 0)
                {
                    if (replaceSingle)
                    {
                        if (row.lineNo < startAtLine)
                            continue;
                    }
                    // startAtLine 0 searches every row. Otherwise rows up to that number are
                    // skipped, so find-next moves past the selected row.
                    else if (row.lineNo <= startAtLine)
                        continue;
                }

                // Each field counts at most 1, so "SALES" in both the description and the formula
                // of one row counts 2.
                matchCnt += this.FindAndRepExe(ref row.description, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.lineName, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.lineFormula, find, doReplace, replaceWith);

                matchCnt += this.FindAndRepExe(ref row.filterCriteriaA, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.filterCriteriaB, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.filterCriteriaC, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.filterCriteriaD, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.filterCriteriaE, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.filterCriteriaF, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.filterCriteriaG, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.filterCriteriaH, find, doReplace, replaceWith);

                matchCnt += this.FindAndRepExe(ref row.other, find, doReplace, replaceWith);

                // Style strings are searched as stored, so an encoded AFMT_ block is searched in
                // its hex form.
                matchCnt += this.FindAndRepExe(ref row.styleAmounts, find, doReplace, replaceWith);
                matchCnt += this.FindAndRepExe(ref row.styleDescription, find, doReplace, replaceWith);
           
                // matchCnt is cumulative, so after the first match every later row also passes
                // this test. The _findLineNo check keeps the first matching row.
                if (matchCnt > 0)
                {
                    if (_findLineNo == -1)
                    {
                        _findLineNo = row.lineNo;
                        _findIndex = index;

                        if (replaceAll == false)
                        {
                            break;
                        }
                    }

                }
            }

            return matchCnt;

        }

        private void btSideSearchFind_Click(object sender, EventArgs e)
        {

            try
            {
                InputPrompt inputPrompt = new InputPrompt(_localization);
                inputPrompt._searchReplaceMode = false;

                if (inputPrompt.Display(LanguageTextGet("Search"), LanguageTextGet("Find"), ref _findValue, false))
                {
                    // Starts from 0, so Find always searches from the first row.
                    int matchCnt = FindAndReplace(0, _findValue, "", false, false, false);
                    if (matchCnt > 0)
                    {
                        // Rebuilds the list and selects the first matching row by its number.
                        DisplayAllRows(_findLineNo);
                    }
                    else
                    {
                        MessageBox.Show(LanguageTextGet("FindNoMatches"), _findValue, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void btSideSearchFindNext_Click(object sender, EventArgs e)
        {
            try
            {
                // With no previous search or no valid selection, the user is prompted first, then
                // the search continues from the selection.
                if (_findValue.Length == 0 || _rowItem == null || _rowItem.lineNo <= 0)
                {
                    // That handler has already searched from the top and selected the first match,
                    // so the search below continues after it.
                    btSideSearchFind_Click(null, null);
                }

                int startAtLine = 0;
                if (_rowItem != null)
                {
                    startAtLine = _rowItem.lineNo;
                }

                int matchCnt = FindAndReplace(startAtLine, _findValue, "", false, false, false);
                if (matchCnt > 0)
                {
                    DisplayAllRows(_findLineNo);
                }
                else
                {
                    // The search does not wrap round. After the last match it reports no matches.
                    MessageBox.Show(LanguageTextGet("FindNoMatches"), _findValue, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void btSideSearchFindReplace_Click(object sender, EventArgs e)
        {

            try
            {
                InputPrompt inputPrompt = new InputPrompt(_localization);
                inputPrompt._searchReplaceMode = false;

                // Opens with the last search and replacement texts. When it returns true, the
                // prompt's fields are copied back below.
                if (inputPrompt.DisplayFindReplace(LanguageTextGet("SearchAndReplace"), _findValue, _findReplaceWith, false, _localization))
                {
                    _findValue = inputPrompt._search;
                    bool replaceAll = inputPrompt._replaceAll;
                    _findReplaceWith = inputPrompt._replaceWith;

                    int startAtLine = 0;
                    if (_rowItem != null)
                    {
                        startAtLine = _rowItem.lineNo;
                    }

                    // Replace-all always covers every row. A single replace covers the selected
                    // row and the rows after it.
                    if (replaceAll)
                    {
                        startAtLine = 0;
                    }
                    // replaceSingle is true in both cases, which includes the starting row and
                    // switches replacing on.
                    int matchCnt = FindAndReplace(startAtLine, _findValue, _findReplaceWith, false, true, replaceAll);
                    if (matchCnt > 0)
                    {

                        DisplayAllRows(_findLineNo);

                        // The count shown is the number of matching fields returned by
                        // FindAndReplace, not the number of replaced occurrences.
                        MessageBox.Show(LanguageTextGet("FindMatches", matchCnt.ToString()) + "\r\n\r\n" + _findValue + " => " + _findReplaceWith, LanguageTextGet("SearchAndReplace"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(LanguageTextGet("FindNoMatches"), _findValue, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        /// <summary>
        /// Typed and picked formats both rebuild the amount style.
        /// </summary>
        private void cbAmtOverrideFormat_TextChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }

        private void cbAmtOverrideFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetStyleAmount();
        }





        private void txFilterCriteriaD_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                _rowItem.filterCriteriaD = txFilterCriteriaD.Text;
                DisplayItemRefresh("filterCriteriaD", _rowItem.filterCriteriaD);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void txFilterCriteriaE_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                _rowItem.filterCriteriaE = txFilterCriteriaE.Text;
                DisplayItemRefresh("filterCriteriaE", _rowItem.filterCriteriaE);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void txFilterCriteriaF_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                _rowItem.filterCriteriaF = txFilterCriteriaF.Text;
                DisplayItemRefresh("filterCriteriaF", _rowItem.filterCriteriaF);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }

        }

        private void gpLineDetails_Enter(object sender, EventArgs e)
        {
        }

        private void txFilterCriteriaG_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                _rowItem.filterCriteriaG = txFilterCriteriaG.Text;
                DisplayItemRefresh("filterCriteriaG", _rowItem.filterCriteriaG);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void txFilterCriteriaH_TextChanged(object sender, EventArgs e)
        {
            if (_displayRow == true)
            {
                return;
            }

            if (_rowViewItem == null)
            {
                return;
            }

            try
            {
                _rowItem.filterCriteriaH = txFilterCriteriaH.Text;
                DisplayItemRefresh("filterCriteriaH", _rowItem.filterCriteriaH);


            }
            catch (Exception err)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns the image list and tool tip, before the base
        /// form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, wires the event handlers used above, and sets the interval
        /// spinner to a range of 2 to 1000 with a default of 20.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QueryReportRows));
            this.tcMain = new TabControl();
            this.tabHeader = new TabPage();
            this.gpOther = new GroupBox();
            this.lbInterval = new Label();
            this.spLineInterval = new NumericUpDown();
            this.gpVersion = new GroupBox();
            this.txVersionMajor = new TextBox();
            this.txVersionMinor = new TextBox();
            this.txVersionRev = new TextBox();
            this.lbVersion = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.gpHeaderDetails = new GroupBox();
            this.ckOwnerLock = new CheckBox();
            this.txHeaderAuthor = new TextBox();
            this.label2 = new Label();
            this.txHeaderComments = new TextBox();
            this.label1 = new Label();
            this.txHeaderDescription = new TextBox();
            this.lbHeaderDescription = new Label();
            this.txHeaderCode = new TextBox();
            this.lbHeaderCode = new Label();
            this.tabRows = new TabPage();
            this.btSideSearchFindNext = new Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btSideSearchFindReplace = new Button();
            this.btSideSearchFind = new Button();
            this.btSideMoveUp = new Button();
            this.btSideMoveDown = new Button();
            this.btSideCopy = new Button();
            this.btSideInsert = new Button();
            this.btSideRenumber = new Button();
            this.btSideRefresh = new Button();
            this.btSideDelete = new Button();
            this.btSideNew = new Button();
            this.lvRows = new ListView();
            this.gpLineDetails = new GroupBox();
            this.txFilterCriteriaH = new TextBox();
            this.lbFilterCrieriaH = new Label();
            this.txFilterCriteriaG = new TextBox();
            this.lbFilterCrieriaG = new Label();
            this.txFilterCriteriaF = new TextBox();
            this.lbFilterCrieriaF = new Label();
            this.txFilterCriteriaD = new TextBox();
            this.lbFilterCrieriaD = new Label();
            this.txFilterCriteriaE = new TextBox();
            this.lbFilterCrieriaE = new Label();
            this.txDescription = new TextBox();
            this.txFormula = new TextBox();
            this.btFormulaLookup = new Button();
            this.txOther2 = new ComboBox();
            this.lbOther = new Label();
            this.gpAmount = new GroupBox();
            this.cbAmtOverrideFormat = new ComboBox();
            this.label10 = new Label();
            this.label13 = new Label();
            this.cbBackgroundColourAmt = new ComboBox();
            this.label14 = new Label();
            this.cbLineAmt = new ComboBox();
            this.groupBox3 = new GroupBox();
            this.cbFontSizeAmt = new ComboBox();
            this.label15 = new Label();
            this.cbFontColourAmt = new ComboBox();
            this.label16 = new Label();
            this.ckFontItalicAmt = new CheckBox();
            this.ckFontBoldAmt = new CheckBox();
            this.gpDescription = new GroupBox();
            this.cbExpand = new ComboBox();
            this.label11 = new Label();
            this.label7 = new Label();
            this.cbBackgroundColour = new ComboBox();
            this.label3 = new Label();
            this.cbLine = new ComboBox();
            this.groupBox2 = new GroupBox();
            this.cbFontSize = new ComboBox();
            this.label9 = new Label();
            this.cbFontColour = new ComboBox();
            this.label8 = new Label();
            this.ckFontItalic = new CheckBox();
            this.ckFontBold = new CheckBox();
            this.txFilterCriteriaC = new TextBox();
            this.lbFilterCrieriaC = new Label();
            this.txFilterCriteriaB = new TextBox();
            this.lbFilterCrieriaB = new Label();
            this.txFilterCriteriaA = new TextBox();
            this.lbFilterCrieriaA = new Label();
            this.ckReverseSign = new CheckBox();
            this.ckDisabled = new CheckBox();
            this.lbFormula = new Label();
            this.txLineName = new TextBox();
            this.lbLineName = new Label();
            this.cbCategory = new ComboBox();
            this.lbLineCategory = new Label();
            this.lbDescription = new Label();
            this.txLineNo = new TextBox();
            this.lbLineNo = new Label();
            this.btApply = new Button();
            this.btHelp = new Button();
            this.btSave = new Button();
            this.btCancel = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog1 = new SaveFileDialog();
            this.tcMain.SuspendLayout();
            this.tabHeader.SuspendLayout();
            this.gpOther.SuspendLayout();
            ((ISupportInitialize)(this.spLineInterval)).BeginInit();
            this.gpVersion.SuspendLayout();
            this.gpHeaderDetails.SuspendLayout();
            this.tabRows.SuspendLayout();
            this.gpLineDetails.SuspendLayout();
            this.gpAmount.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.gpDescription.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tcMain.Controls.Add(this.tabHeader);
            this.tcMain.Controls.Add(this.tabRows);
            this.tcMain.Location = new Point(5, 5);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new Size(1007, 762);
            this.tcMain.TabIndex = 0;
            // 
            // tabHeader
            // 
            this.tabHeader.Controls.Add(this.gpOther);
            this.tabHeader.Controls.Add(this.gpVersion);
            this.tabHeader.Controls.Add(this.gpHeaderDetails);
            this.tabHeader.Location = new Point(4, 25);
            this.tabHeader.Name = "tabHeader";
            this.tabHeader.Padding = new Padding(3);
            this.tabHeader.Size = new Size(999, 733);
            this.tabHeader.TabIndex = 0;
            this.tabHeader.Text = "Header";
            this.tabHeader.UseVisualStyleBackColor = true;
            // 
            // gpOther
            // 
            this.gpOther.AccessibleDescription = "Other";
            this.gpOther.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gpOther.Controls.Add(this.lbInterval);
            this.gpOther.Controls.Add(this.spLineInterval);
            this.gpOther.Location = new Point(7, 437);
            this.gpOther.Name = "gpOther";
            this.gpOther.Size = new Size(977, 132);
            this.gpOther.TabIndex = 27;
            this.gpOther.TabStop = false;
            this.gpOther.Text = "Other";
            // 
            // lbInterval
            // 
            this.lbInterval.AccessibleDescription = "IntervalLine";
            this.lbInterval.AutoSize = true;
            this.lbInterval.Location = new Point(17, 47);
            this.lbInterval.Name = "lbInterval";
            this.lbInterval.Size = new Size(85, 17);
            this.lbInterval.TabIndex = 27;
            this.lbInterval.Text = "Line Interval";
            // 
            // spLineInterval
            // 
            this.spLineInterval.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            this.spLineInterval.Location = new Point(20, 67);
            this.spLineInterval.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.spLineInterval.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.spLineInterval.Name = "spLineInterval";
            this.spLineInterval.Size = new Size(150, 22);
            this.spLineInterval.TabIndex = 26;
            this.spLineInterval.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // gpVersion
            // 
            this.gpVersion.AccessibleDescription = "Version";
            this.gpVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gpVersion.Controls.Add(this.txVersionMajor);
            this.gpVersion.Controls.Add(this.txVersionMinor);
            this.gpVersion.Controls.Add(this.txVersionRev);
            this.gpVersion.Controls.Add(this.lbVersion);
            this.gpVersion.Controls.Add(this.label4);
            this.gpVersion.Controls.Add(this.label5);
            this.gpVersion.Controls.Add(this.label6);
            this.gpVersion.Location = new Point(7, 635);
            this.gpVersion.Name = "gpVersion";
            this.gpVersion.Size = new Size(977, 87);
            this.gpVersion.TabIndex = 25;
            this.gpVersion.TabStop = false;
            this.gpVersion.Text = "Version";
            // 
            // txVersionMajor
            // 
            this.txVersionMajor.Location = new Point(22, 50);
            this.txVersionMajor.MaxLength = 4;
            this.txVersionMajor.Name = "txVersionMajor";
            this.txVersionMajor.Size = new Size(56, 22);
            this.txVersionMajor.TabIndex = 11;
            // 
            // txVersionMinor
            // 
            this.txVersionMinor.Location = new Point(107, 50);
            this.txVersionMinor.MaxLength = 4;
            this.txVersionMinor.Name = "txVersionMinor";
            this.txVersionMinor.Size = new Size(56, 22);
            this.txVersionMinor.TabIndex = 12;
            // 
            // txVersionRev
            // 
            this.txVersionRev.Location = new Point(190, 50);
            this.txVersionRev.MaxLength = 4;
            this.txVersionRev.Name = "txVersionRev";
            this.txVersionRev.Size = new Size(56, 22);
            this.txVersionRev.TabIndex = 14;
            // 
            // lbVersion
            // 
            this.lbVersion.AutoSize = true;
            this.lbVersion.ForeColor = Color.Navy;
            this.lbVersion.Location = new Point(283, 55);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Size = new Size(26, 17);
            this.lbVersion.TabIndex = 17;
            this.lbVersion.Text = "xxx";
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "VersionRevision";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(187, 30);
            this.label4.Name = "label4";
            this.label4.Size = new Size(62, 17);
            this.label4.TabIndex = 16;
            this.label4.Text = "Revision";
            // 
            // label5
            // 
            this.label5.AccessibleDescription = "VersionMinor";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(103, 30);
            this.label5.Name = "label5";
            this.label5.Size = new Size(43, 17);
            this.label5.TabIndex = 15;
            this.label5.Text = "Minor";
            // 
            // label6
            // 
            this.label6.AccessibleDescription = "VersionMajor";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(22, 30);
            this.label6.Name = "label6";
            this.label6.Size = new Size(43, 17);
            this.label6.TabIndex = 13;
            this.label6.Text = "Major";
            // 
            // gpHeaderDetails
            // 
            this.gpHeaderDetails.AccessibleDescription = "Details";
            this.gpHeaderDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gpHeaderDetails.Controls.Add(this.ckOwnerLock);
            this.gpHeaderDetails.Controls.Add(this.txHeaderAuthor);
            this.gpHeaderDetails.Controls.Add(this.label2);
            this.gpHeaderDetails.Controls.Add(this.txHeaderComments);
            this.gpHeaderDetails.Controls.Add(this.label1);
            this.gpHeaderDetails.Controls.Add(this.txHeaderDescription);
            this.gpHeaderDetails.Controls.Add(this.lbHeaderDescription);
            this.gpHeaderDetails.Controls.Add(this.txHeaderCode);
            this.gpHeaderDetails.Controls.Add(this.lbHeaderCode);
            this.gpHeaderDetails.Location = new Point(7, 18);
            this.gpHeaderDetails.Name = "gpHeaderDetails";
            this.gpHeaderDetails.Size = new Size(977, 412);
            this.gpHeaderDetails.TabIndex = 0;
            this.gpHeaderDetails.TabStop = false;
            this.gpHeaderDetails.Text = "Details";
            // 
            // ckOwnerLock
            // 
            this.ckOwnerLock.AccessibleDescription = "SecurityRestrictToThisAccOrAdmin";
            this.ckOwnerLock.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ckOwnerLock.AutoSize = true;
            this.ckOwnerLock.Location = new Point(404, 370);
            this.ckOwnerLock.Name = "ckOwnerLock";
            this.ckOwnerLock.Size = new Size(379, 21);
            this.ckOwnerLock.TabIndex = 25;
            this.ckOwnerLock.Text = "Restrict editing to this User Account or an Administrator";
            this.ckOwnerLock.UseVisualStyleBackColor = true;
            // 
            // txHeaderAuthor
            // 
            this.txHeaderAuthor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txHeaderAuthor.Location = new Point(20, 367);
            this.txHeaderAuthor.Name = "txHeaderAuthor";
            this.txHeaderAuthor.Size = new Size(369, 22);
            this.txHeaderAuthor.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "Author";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 347);
            this.label2.Name = "label2";
            this.label2.Size = new Size(50, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Author";
            // 
            // txHeaderComments
            // 
            this.txHeaderComments.AccessibleDescription = "Comments";
            this.txHeaderComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txHeaderComments.Location = new Point(20, 192);
            this.txHeaderComments.Multiline = true;
            this.txHeaderComments.Name = "txHeaderComments";
            this.txHeaderComments.Size = new Size(937, 131);
            this.txHeaderComments.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Comments";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 170);
            this.label1.Name = "label1";
            this.label1.Size = new Size(74, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "Comments";
            // 
            // txHeaderDescription
            // 
            this.txHeaderDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txHeaderDescription.Location = new Point(20, 122);
            this.txHeaderDescription.Name = "txHeaderDescription";
            this.txHeaderDescription.Size = new Size(937, 22);
            this.txHeaderDescription.TabIndex = 3;
            // 
            // lbHeaderDescription
            // 
            this.lbHeaderDescription.AccessibleDescription = "Description";
            this.lbHeaderDescription.AutoSize = true;
            this.lbHeaderDescription.Location = new Point(20, 100);
            this.lbHeaderDescription.Name = "lbHeaderDescription";
            this.lbHeaderDescription.Size = new Size(79, 17);
            this.lbHeaderDescription.TabIndex = 2;
            this.lbHeaderDescription.Text = "Description";
            // 
            // txHeaderCode
            // 
            this.txHeaderCode.Location = new Point(20, 63);
            this.txHeaderCode.MaxLength = 50;
            this.txHeaderCode.Name = "txHeaderCode";
            this.txHeaderCode.Size = new Size(216, 22);
            this.txHeaderCode.TabIndex = 1;
            this.txHeaderCode.TextChanged += new EventHandler(this.txHeaderCode_TextChanged);
            // 
            // lbHeaderCode
            // 
            this.lbHeaderCode.AccessibleDescription = "Code|AppModuleReportingRowsHint";
            this.lbHeaderCode.AutoSize = true;
            this.lbHeaderCode.Location = new Point(20, 42);
            this.lbHeaderCode.Name = "lbHeaderCode";
            this.lbHeaderCode.Size = new Size(41, 17);
            this.lbHeaderCode.TabIndex = 0;
            this.lbHeaderCode.Text = "Code";
            // 
            // tabRows
            // 
            this.tabRows.Controls.Add(this.btSideSearchFindNext);
            this.tabRows.Controls.Add(this.btSideSearchFindReplace);
            this.tabRows.Controls.Add(this.btSideSearchFind);
            this.tabRows.Controls.Add(this.btSideMoveUp);
            this.tabRows.Controls.Add(this.btSideMoveDown);
            this.tabRows.Controls.Add(this.btSideCopy);
            this.tabRows.Controls.Add(this.btSideInsert);
            this.tabRows.Controls.Add(this.btSideRenumber);
            this.tabRows.Controls.Add(this.btSideRefresh);
            this.tabRows.Controls.Add(this.btSideDelete);
            this.tabRows.Controls.Add(this.btSideNew);
            this.tabRows.Controls.Add(this.lvRows);
            this.tabRows.Controls.Add(this.gpLineDetails);
            this.tabRows.Location = new Point(4, 25);
            this.tabRows.Name = "tabRows";
            this.tabRows.Padding = new Padding(3);
            this.tabRows.Size = new Size(999, 733);
            this.tabRows.TabIndex = 1;
            this.tabRows.Text = "Rows";
            this.tabRows.UseVisualStyleBackColor = true;
            // 
            // btSideSearchFindNext
            // 
            this.btSideSearchFindNext.AccessibleDescription = "|FindNext";
            this.btSideSearchFindNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideSearchFindNext.BackgroundImageLayout = ImageLayout.Center;
            this.btSideSearchFindNext.ImageList = this.imageListMain;
            this.btSideSearchFindNext.Location = new Point(963, 117);
            this.btSideSearchFindNext.Margin = new Padding(3, 2, 3, 2);
            this.btSideSearchFindNext.Name = "btSideSearchFindNext";
            this.btSideSearchFindNext.Size = new Size(30, 33);
            this.btSideSearchFindNext.TabIndex = 42;
            this.btSideSearchFindNext.UseVisualStyleBackColor = true;
            this.btSideSearchFindNext.Click += new EventHandler(this.btSideSearchFindNext_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new Size(16, 16);
            this.imageListMain.TransparentColor = Color.Transparent;
            // 
            // btSideSearchFindReplace
            // 
            this.btSideSearchFindReplace.AccessibleDescription = "|SearchAndReplace";
            this.btSideSearchFindReplace.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideSearchFindReplace.BackgroundImageLayout = ImageLayout.Center;
            this.btSideSearchFindReplace.ImageList = this.imageListMain;
            this.btSideSearchFindReplace.Location = new Point(963, 152);
            this.btSideSearchFindReplace.Margin = new Padding(3, 2, 3, 2);
            this.btSideSearchFindReplace.Name = "btSideSearchFindReplace";
            this.btSideSearchFindReplace.Size = new Size(30, 33);
            this.btSideSearchFindReplace.TabIndex = 41;
            this.btSideSearchFindReplace.UseVisualStyleBackColor = true;
            this.btSideSearchFindReplace.Click += new EventHandler(this.btSideSearchFindReplace_Click);
            // 
            // btSideSearchFind
            // 
            this.btSideSearchFind.AccessibleDescription = "|Find";
            this.btSideSearchFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideSearchFind.BackgroundImageLayout = ImageLayout.Center;
            this.btSideSearchFind.ImageList = this.imageListMain;
            this.btSideSearchFind.Location = new Point(963, 80);
            this.btSideSearchFind.Margin = new Padding(3, 2, 3, 2);
            this.btSideSearchFind.Name = "btSideSearchFind";
            this.btSideSearchFind.Size = new Size(30, 33);
            this.btSideSearchFind.TabIndex = 40;
            this.btSideSearchFind.UseVisualStyleBackColor = true;
            this.btSideSearchFind.Click += new EventHandler(this.btSideSearchFind_Click);
            // 
            // btSideMoveUp
            // 
            this.btSideMoveUp.AccessibleDescription = "|ItemMoveUp";
            this.btSideMoveUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideMoveUp.BackgroundImageLayout = ImageLayout.Center;
            this.btSideMoveUp.ImageList = this.imageListMain;
            this.btSideMoveUp.Location = new Point(925, 152);
            this.btSideMoveUp.Margin = new Padding(3, 2, 3, 2);
            this.btSideMoveUp.Name = "btSideMoveUp";
            this.btSideMoveUp.Size = new Size(30, 33);
            this.btSideMoveUp.TabIndex = 39;
            this.btSideMoveUp.UseVisualStyleBackColor = true;
            this.btSideMoveUp.Click += new EventHandler(this.btSideMoveUp_Click);
            // 
            // btSideMoveDown
            // 
            this.btSideMoveDown.AccessibleDescription = "|ItemMoveDown";
            this.btSideMoveDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideMoveDown.BackgroundImageLayout = ImageLayout.Center;
            this.btSideMoveDown.ImageList = this.imageListMain;
            this.btSideMoveDown.Location = new Point(925, 188);
            this.btSideMoveDown.Margin = new Padding(3, 2, 3, 2);
            this.btSideMoveDown.Name = "btSideMoveDown";
            this.btSideMoveDown.Size = new Size(30, 33);
            this.btSideMoveDown.TabIndex = 38;
            this.btSideMoveDown.UseVisualStyleBackColor = true;
            this.btSideMoveDown.Click += new EventHandler(this.btSideMoveDown_Click);
            // 
            // btSideCopy
            // 
            this.btSideCopy.AccessibleDescription = "|RowDataCopy";
            this.btSideCopy.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideCopy.BackgroundImageLayout = ImageLayout.Center;
            this.btSideCopy.ImageList = this.imageListMain;
            this.btSideCopy.Location = new Point(925, 80);
            this.btSideCopy.Margin = new Padding(3, 2, 3, 2);
            this.btSideCopy.Name = "btSideCopy";
            this.btSideCopy.Size = new Size(30, 33);
            this.btSideCopy.TabIndex = 37;
            this.btSideCopy.UseVisualStyleBackColor = true;
            this.btSideCopy.Click += new EventHandler(this.btSideCopy_Click);
            // 
            // btSideInsert
            // 
            this.btSideInsert.AccessibleDescription = "|DataInsert";
            this.btSideInsert.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideInsert.BackgroundImageLayout = ImageLayout.Center;
            this.btSideInsert.ImageList = this.imageListMain;
            this.btSideInsert.Location = new Point(925, 43);
            this.btSideInsert.Margin = new Padding(3, 2, 3, 2);
            this.btSideInsert.Name = "btSideInsert";
            this.btSideInsert.Size = new Size(30, 33);
            this.btSideInsert.TabIndex = 36;
            this.btSideInsert.UseVisualStyleBackColor = true;
            this.btSideInsert.Click += new EventHandler(this.btSideInsert_Click);
            // 
            // btSideRenumber
            // 
            this.btSideRenumber.AccessibleDescription = "|RenumberSeq";
            this.btSideRenumber.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideRenumber.BackgroundImageLayout = ImageLayout.Center;
            this.btSideRenumber.ImageList = this.imageListMain;
            this.btSideRenumber.Location = new Point(963, 43);
            this.btSideRenumber.Margin = new Padding(3, 2, 3, 2);
            this.btSideRenumber.Name = "btSideRenumber";
            this.btSideRenumber.Size = new Size(30, 33);
            this.btSideRenumber.TabIndex = 35;
            this.btSideRenumber.UseVisualStyleBackColor = true;
            this.btSideRenumber.Click += new EventHandler(this.btSideRenumber_Click);
            // 
            // btSideRefresh
            // 
            this.btSideRefresh.AccessibleDescription = "|RefreshDisplay";
            this.btSideRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideRefresh.BackgroundImageLayout = ImageLayout.Center;
            this.btSideRefresh.ImageList = this.imageListMain;
            this.btSideRefresh.Location = new Point(963, 7);
            this.btSideRefresh.Margin = new Padding(3, 2, 3, 2);
            this.btSideRefresh.Name = "btSideRefresh";
            this.btSideRefresh.Size = new Size(30, 33);
            this.btSideRefresh.TabIndex = 34;
            this.btSideRefresh.UseVisualStyleBackColor = true;
            this.btSideRefresh.Click += new EventHandler(this.btSideRefresh_Click);
            // 
            // btSideDelete
            // 
            this.btSideDelete.AccessibleDescription = "|Delete";
            this.btSideDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideDelete.BackgroundImageLayout = ImageLayout.Center;
            this.btSideDelete.ImageList = this.imageListMain;
            this.btSideDelete.Location = new Point(925, 117);
            this.btSideDelete.Margin = new Padding(3, 2, 3, 2);
            this.btSideDelete.Name = "btSideDelete";
            this.btSideDelete.Size = new Size(30, 33);
            this.btSideDelete.TabIndex = 33;
            this.btSideDelete.UseVisualStyleBackColor = true;
            this.btSideDelete.Click += new EventHandler(this.btSideDelete_Click);
            // 
            // btSideNew
            // 
            this.btSideNew.AccessibleDescription = "|ItemNew";
            this.btSideNew.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btSideNew.BackgroundImageLayout = ImageLayout.Center;
            this.btSideNew.ImageList = this.imageListMain;
            this.btSideNew.Location = new Point(925, 7);
            this.btSideNew.Margin = new Padding(3, 2, 3, 2);
            this.btSideNew.Name = "btSideNew";
            this.btSideNew.Size = new Size(30, 33);
            this.btSideNew.TabIndex = 32;
            this.btSideNew.UseVisualStyleBackColor = true;
            this.btSideNew.Click += new EventHandler(this.btSideNew_Click);
            // 
            // lvRows
            // 
            this.lvRows.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvRows.Location = new Point(0, 7);
            this.lvRows.Name = "lvRows";
            this.lvRows.Size = new Size(919, 254);
            this.lvRows.SmallImageList = this.imageListMain;
            this.lvRows.TabIndex = 0;
            this.lvRows.UseCompatibleStateImageBehavior = false;
            this.lvRows.View = View.Details;
            this.lvRows.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lvRows_ItemSelectionChanged);
            this.lvRows.KeyDown += new KeyEventHandler(this.lvRows_KeyDown);
            this.lvRows.KeyPress += new KeyPressEventHandler(this.lvRows_KeyPress);
            // 
            // gpLineDetails
            // 
            this.gpLineDetails.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gpLineDetails.Controls.Add(this.txFilterCriteriaH);
            this.gpLineDetails.Controls.Add(this.lbFilterCrieriaH);
            this.gpLineDetails.Controls.Add(this.txFilterCriteriaG);
            this.gpLineDetails.Controls.Add(this.lbFilterCrieriaG);
            this.gpLineDetails.Controls.Add(this.txFilterCriteriaF);
            this.gpLineDetails.Controls.Add(this.lbFilterCrieriaF);
            this.gpLineDetails.Controls.Add(this.txFilterCriteriaD);
            this.gpLineDetails.Controls.Add(this.lbFilterCrieriaD);
            this.gpLineDetails.Controls.Add(this.txFilterCriteriaE);
            this.gpLineDetails.Controls.Add(this.lbFilterCrieriaE);
            this.gpLineDetails.Controls.Add(this.txDescription);
            this.gpLineDetails.Controls.Add(this.txFormula);
            this.gpLineDetails.Controls.Add(this.btFormulaLookup);
            this.gpLineDetails.Controls.Add(this.txOther2);
            this.gpLineDetails.Controls.Add(this.lbOther);
            this.gpLineDetails.Controls.Add(this.gpAmount);
            this.gpLineDetails.Controls.Add(this.gpDescription);
            this.gpLineDetails.Controls.Add(this.txFilterCriteriaC);
            this.gpLineDetails.Controls.Add(this.lbFilterCrieriaC);
            this.gpLineDetails.Controls.Add(this.txFilterCriteriaB);
            this.gpLineDetails.Controls.Add(this.lbFilterCrieriaB);
            this.gpLineDetails.Controls.Add(this.txFilterCriteriaA);
            this.gpLineDetails.Controls.Add(this.lbFilterCrieriaA);
            this.gpLineDetails.Controls.Add(this.ckReverseSign);
            this.gpLineDetails.Controls.Add(this.ckDisabled);
            this.gpLineDetails.Controls.Add(this.lbFormula);
            this.gpLineDetails.Controls.Add(this.txLineName);
            this.gpLineDetails.Controls.Add(this.lbLineName);
            this.gpLineDetails.Controls.Add(this.cbCategory);
            this.gpLineDetails.Controls.Add(this.lbLineCategory);
            this.gpLineDetails.Controls.Add(this.lbDescription);
            this.gpLineDetails.Controls.Add(this.txLineNo);
            this.gpLineDetails.Controls.Add(this.lbLineNo);
            this.gpLineDetails.Location = new Point(-5, 267);
            this.gpLineDetails.Name = "gpLineDetails";
            this.gpLineDetails.Size = new Size(997, 463);
            this.gpLineDetails.TabIndex = 4;
            this.gpLineDetails.TabStop = false;
            this.gpLineDetails.Enter += new EventHandler(this.gpLineDetails_Enter);
            // 
            // txFilterCriteriaH
            // 
            this.txFilterCriteriaH.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txFilterCriteriaH.Location = new Point(426, 228);
            this.txFilterCriteriaH.Name = "txFilterCriteriaH";
            this.txFilterCriteriaH.Size = new Size(272, 22);
            this.txFilterCriteriaH.TabIndex = 51;
            this.txFilterCriteriaH.TextChanged += new EventHandler(this.txFilterCriteriaH_TextChanged);
            // 
            // lbFilterCrieriaH
            // 
            this.lbFilterCrieriaH.AccessibleDescription = "FilterCriteria";
            this.lbFilterCrieriaH.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbFilterCrieriaH.AutoSize = true;
            this.lbFilterCrieriaH.Location = new Point(423, 207);
            this.lbFilterCrieriaH.Name = "lbFilterCrieriaH";
            this.lbFilterCrieriaH.Size = new Size(102, 17);
            this.lbFilterCrieriaH.TabIndex = 50;
            this.lbFilterCrieriaH.Text = "Filter Criteria H";
            // 
            // txFilterCriteriaG
            // 
            this.txFilterCriteriaG.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txFilterCriteriaG.Location = new Point(23, 228);
            this.txFilterCriteriaG.Name = "txFilterCriteriaG";
            this.txFilterCriteriaG.Size = new Size(388, 22);
            this.txFilterCriteriaG.TabIndex = 49;
            this.txFilterCriteriaG.TextChanged += new EventHandler(this.txFilterCriteriaG_TextChanged);
            // 
            // lbFilterCrieriaG
            // 
            this.lbFilterCrieriaG.AccessibleDescription = "FilterCriteria";
            this.lbFilterCrieriaG.AutoSize = true;
            this.lbFilterCrieriaG.Location = new Point(23, 207);
            this.lbFilterCrieriaG.Name = "lbFilterCrieriaG";
            this.lbFilterCrieriaG.Size = new Size(103, 17);
            this.lbFilterCrieriaG.TabIndex = 48;
            this.lbFilterCrieriaG.Text = "Filter Criteria G";
            // 
            // txFilterCriteriaF
            // 
            this.txFilterCriteriaF.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txFilterCriteriaF.Location = new Point(713, 181);
            this.txFilterCriteriaF.Name = "txFilterCriteriaF";
            this.txFilterCriteriaF.Size = new Size(270, 22);
            this.txFilterCriteriaF.TabIndex = 47;
            this.txFilterCriteriaF.TextChanged += new EventHandler(this.txFilterCriteriaF_TextChanged);
            // 
            // lbFilterCrieriaF
            // 
            this.lbFilterCrieriaF.AccessibleDescription = "FilterCriteria";
            this.lbFilterCrieriaF.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbFilterCrieriaF.AutoSize = true;
            this.lbFilterCrieriaF.Location = new Point(710, 160);
            this.lbFilterCrieriaF.Name = "lbFilterCrieriaF";
            this.lbFilterCrieriaF.Size = new Size(100, 17);
            this.lbFilterCrieriaF.TabIndex = 46;
            this.lbFilterCrieriaF.Text = "Filter Criteria F";
            // 
            // txFilterCriteriaD
            // 
            this.txFilterCriteriaD.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txFilterCriteriaD.Location = new Point(23, 181);
            this.txFilterCriteriaD.Name = "txFilterCriteriaD";
            this.txFilterCriteriaD.Size = new Size(388, 22);
            this.txFilterCriteriaD.TabIndex = 45;
            this.txFilterCriteriaD.TextChanged += new EventHandler(this.txFilterCriteriaD_TextChanged);
            // 
            // lbFilterCrieriaD
            // 
            this.lbFilterCrieriaD.AccessibleDescription = "FilterCriteria";
            this.lbFilterCrieriaD.AutoSize = true;
            this.lbFilterCrieriaD.Location = new Point(23, 160);
            this.lbFilterCrieriaD.Name = "lbFilterCrieriaD";
            this.lbFilterCrieriaD.Size = new Size(102, 17);
            this.lbFilterCrieriaD.TabIndex = 44;
            this.lbFilterCrieriaD.Text = "Filter Criteria D";
            // 
            // txFilterCriteriaE
            // 
            this.txFilterCriteriaE.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txFilterCriteriaE.Location = new Point(426, 181);
            this.txFilterCriteriaE.Name = "txFilterCriteriaE";
            this.txFilterCriteriaE.Size = new Size(272, 22);
            this.txFilterCriteriaE.TabIndex = 43;
            this.txFilterCriteriaE.TextChanged += new EventHandler(this.txFilterCriteriaE_TextChanged);
            // 
            // lbFilterCrieriaE
            // 
            this.lbFilterCrieriaE.AccessibleDescription = "FilterCriteria";
            this.lbFilterCrieriaE.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbFilterCrieriaE.AutoSize = true;
            this.lbFilterCrieriaE.Location = new Point(423, 160);
            this.lbFilterCrieriaE.Name = "lbFilterCrieriaE";
            this.lbFilterCrieriaE.Size = new Size(101, 17);
            this.lbFilterCrieriaE.TabIndex = 42;
            this.lbFilterCrieriaE.Text = "Filter Criteria E";
            // 
            // txDescription
            // 
            this.txDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txDescription.Location = new Point(257, 32);
            this.txDescription.Name = "txDescription";
            this.txDescription.Size = new Size(587, 22);
            this.txDescription.TabIndex = 5;
            this.txDescription.TextChanged += new EventHandler(this.txDescription_TextChanged);
            // 
            // txFormula
            // 
            this.txFormula.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txFormula.Location = new Point(257, 85);
            this.txFormula.Name = "txFormula";
            this.txFormula.Size = new Size(549, 22);
            this.txFormula.TabIndex = 11;
            this.txFormula.TextChanged += new EventHandler(this.txFormula_TextChanged);
            // 
            // btFormulaLookup
            // 
            this.btFormulaLookup.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btFormulaLookup.Location = new Point(815, 85);
            this.btFormulaLookup.Name = "btFormulaLookup";
            this.btFormulaLookup.Size = new Size(32, 27);
            this.btFormulaLookup.TabIndex = 41;
            this.btFormulaLookup.Text = "...";
            this.btFormulaLookup.UseVisualStyleBackColor = true;
            this.btFormulaLookup.Click += new EventHandler(this.btFormulaLookup_Click);
            // 
            // txOther2
            // 
            this.txOther2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txOther2.FormattingEnabled = true;
            this.txOther2.Location = new Point(713, 228);
            this.txOther2.Name = "txOther2";
            this.txOther2.Size = new Size(270, 24);
            this.txOther2.TabIndex = 24;
            this.txOther2.SelectedIndexChanged += new EventHandler(this.txOther2_SelectedIndexChanged);
            this.txOther2.TextChanged += new EventHandler(this.txOther2_TextChanged);
            // 
            // lbOther
            // 
            this.lbOther.AccessibleDescription = "Other";
            this.lbOther.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbOther.AutoSize = true;
            this.lbOther.Location = new Point(709, 207);
            this.lbOther.Name = "lbOther";
            this.lbOther.Size = new Size(44, 17);
            this.lbOther.TabIndex = 22;
            this.lbOther.Text = "Other";
            // 
            // gpAmount
            // 
            this.gpAmount.AccessibleDescription = "StyleAmounts";
            this.gpAmount.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.gpAmount.BackColor = Color.FromArgb(192, 255, 255);
            this.gpAmount.Controls.Add(this.cbAmtOverrideFormat);
            this.gpAmount.Controls.Add(this.label10);
            this.gpAmount.Controls.Add(this.label13);
            this.gpAmount.Controls.Add(this.cbBackgroundColourAmt);
            this.gpAmount.Controls.Add(this.label14);
            this.gpAmount.Controls.Add(this.cbLineAmt);
            this.gpAmount.Controls.Add(this.groupBox3);
            this.gpAmount.Location = new Point(508, 258);
            this.gpAmount.Name = "gpAmount";
            this.gpAmount.Size = new Size(494, 197);
            this.gpAmount.TabIndex = 21;
            this.gpAmount.TabStop = false;
            this.gpAmount.Text = "Style Amounts";
            // 
            // cbAmtOverrideFormat
            // 
            this.cbAmtOverrideFormat.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cbAmtOverrideFormat.FormattingEnabled = true;
            this.cbAmtOverrideFormat.Items.AddRange(new object[] {
            "",
            "P0            /* 0.853 => 85%*/",
            "P1            /* 0.853 => 85.3%*/",
            "P2            /* 0.853 => 85.30%*/",
            "N0          /* 1234.56 => 1,234 */",
            "N2          /* 1234.56 => 1,234.56 */",
            "#,##0       /* 1234.56 => 1,234 */",
            "#,##0.0       /* 1234.56 => 1,234.5 */",
            "#,##0.00  /* 1234.56 => 1,234.56 */",
            "$#,##0.00  /* 1234.56 => $1,234.56 */",
            "USD #,##0.00  /* 1234.56 => USD 1,234.56 */",
            "(#,##0);#,##0   /*1234.56 => 1,234 | -1234.56 => (1,234) */",
            "D #,##0;C #,##0   /*1234.56 => C 1,234 | -1234.56 => D 1,234 */"});
            this.cbAmtOverrideFormat.Location = new Point(223, 150);
            this.cbAmtOverrideFormat.Name = "cbAmtOverrideFormat";
            this.cbAmtOverrideFormat.Size = new Size(222, 24);
            this.cbAmtOverrideFormat.TabIndex = 25;
            this.cbAmtOverrideFormat.SelectedIndexChanged += new EventHandler(this.cbAmtOverrideFormat_SelectedIndexChanged);
            this.cbAmtOverrideFormat.TextChanged += new EventHandler(this.cbAmtOverrideFormat_TextChanged);
            // 
            // label10
            // 
            this.label10.AccessibleDescription = "FormatOverrideDefault";
            this.label10.AutoSize = true;
            this.label10.Location = new Point(223, 130);
            this.label10.Name = "label10";
            this.label10.Size = new Size(160, 17);
            this.label10.TabIndex = 10;
            this.label10.Text = "Override Default Format";
            // 
            // label13
            // 
            this.label13.AccessibleDescription = "ColourBackground";
            this.label13.AutoSize = true;
            this.label13.Location = new Point(223, 71);
            this.label13.Name = "label13";
            this.label13.Size = new Size(129, 17);
            this.label13.TabIndex = 9;
            this.label13.Text = "Background Colour";
            // 
            // cbBackgroundColourAmt
            // 
            this.cbBackgroundColourAmt.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbBackgroundColourAmt.FormattingEnabled = true;
            this.cbBackgroundColourAmt.Location = new Point(223, 91);
            this.cbBackgroundColourAmt.Name = "cbBackgroundColourAmt";
            this.cbBackgroundColourAmt.Size = new Size(222, 24);
            this.cbBackgroundColourAmt.TabIndex = 8;
            this.cbBackgroundColourAmt.SelectedIndexChanged += new EventHandler(this.cbBackgroundColourAmt_SelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.AccessibleDescription = "LineBorder";
            this.label14.AutoSize = true;
            this.label14.Location = new Point(223, 22);
            this.label14.Name = "label14";
            this.label14.Size = new Size(82, 17);
            this.label14.TabIndex = 7;
            this.label14.Text = "Line Border";
            // 
            // cbLineAmt
            // 
            this.cbLineAmt.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbLineAmt.FormattingEnabled = true;
            this.cbLineAmt.Location = new Point(223, 42);
            this.cbLineAmt.Name = "cbLineAmt";
            this.cbLineAmt.Size = new Size(222, 24);
            this.cbLineAmt.TabIndex = 2;
            this.cbLineAmt.SelectedIndexChanged += new EventHandler(this.cbLineAmt_SelectedIndexChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = "Font";
            this.groupBox3.Controls.Add(this.cbFontSizeAmt);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this.cbFontColourAmt);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.ckFontItalicAmt);
            this.groupBox3.Controls.Add(this.ckFontBoldAmt);
            this.groupBox3.Location = new Point(7, 23);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(208, 165);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Font";
            // 
            // cbFontSizeAmt
            // 
            this.cbFontSizeAmt.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFontSizeAmt.FormattingEnabled = true;
            this.cbFontSizeAmt.Location = new Point(7, 127);
            this.cbFontSizeAmt.Name = "cbFontSizeAmt";
            this.cbFontSizeAmt.Size = new Size(192, 24);
            this.cbFontSizeAmt.TabIndex = 13;
            this.cbFontSizeAmt.SelectedIndexChanged += new EventHandler(this.cbFontSizeAmt_SelectedIndexChanged);
            // 
            // label15
            // 
            this.label15.AccessibleDescription = "SizeDisplay";
            this.label15.AutoSize = true;
            this.label15.Location = new Point(7, 107);
            this.label15.Name = "label15";
            this.label15.Size = new Size(35, 17);
            this.label15.TabIndex = 12;
            this.label15.Text = "Size";
            // 
            // cbFontColourAmt
            // 
            this.cbFontColourAmt.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFontColourAmt.FormattingEnabled = true;
            this.cbFontColourAmt.Location = new Point(7, 77);
            this.cbFontColourAmt.Name = "cbFontColourAmt";
            this.cbFontColourAmt.Size = new Size(192, 24);
            this.cbFontColourAmt.TabIndex = 11;
            this.cbFontColourAmt.SelectedIndexChanged += new EventHandler(this.cbFontColourAmt_SelectedIndexChanged);
            // 
            // label16
            // 
            this.label16.AccessibleDescription = "Colour";
            this.label16.AutoSize = true;
            this.label16.Location = new Point(3, 57);
            this.label16.Name = "label16";
            this.label16.Size = new Size(49, 17);
            this.label16.TabIndex = 10;
            this.label16.Text = "Colour";
            // 
            // ckFontItalicAmt
            // 
            this.ckFontItalicAmt.AccessibleDescription = "FontItalic";
            this.ckFontItalicAmt.AutoSize = true;
            this.ckFontItalicAmt.Location = new Point(87, 23);
            this.ckFontItalicAmt.Name = "ckFontItalicAmt";
            this.ckFontItalicAmt.Size = new Size(58, 21);
            this.ckFontItalicAmt.TabIndex = 1;
            this.ckFontItalicAmt.Text = "Italic";
            this.ckFontItalicAmt.UseVisualStyleBackColor = true;
            this.ckFontItalicAmt.CheckedChanged += new EventHandler(this.ckFontItalicAmt_CheckedChanged);
            // 
            // ckFontBoldAmt
            // 
            this.ckFontBoldAmt.AccessibleDescription = "FontBold";
            this.ckFontBoldAmt.AutoSize = true;
            this.ckFontBoldAmt.Location = new Point(7, 23);
            this.ckFontBoldAmt.Name = "ckFontBoldAmt";
            this.ckFontBoldAmt.Size = new Size(58, 21);
            this.ckFontBoldAmt.TabIndex = 0;
            this.ckFontBoldAmt.Text = "Bold";
            this.ckFontBoldAmt.UseVisualStyleBackColor = true;
            this.ckFontBoldAmt.CheckedChanged += new EventHandler(this.ckFontBoldAmt_CheckedChanged);
            // 
            // gpDescription
            // 
            this.gpDescription.AccessibleDescription = "StyleDescription";
            this.gpDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gpDescription.BackColor = Color.FromArgb(255, 255, 192);
            this.gpDescription.Controls.Add(this.cbExpand);
            this.gpDescription.Controls.Add(this.label11);
            this.gpDescription.Controls.Add(this.label7);
            this.gpDescription.Controls.Add(this.cbBackgroundColour);
            this.gpDescription.Controls.Add(this.label3);
            this.gpDescription.Controls.Add(this.cbLine);
            this.gpDescription.Controls.Add(this.groupBox2);
            this.gpDescription.Location = new Point(22, 258);
            this.gpDescription.Name = "gpDescription";
            this.gpDescription.Size = new Size(469, 197);
            this.gpDescription.TabIndex = 20;
            this.gpDescription.TabStop = false;
            this.gpDescription.Text = "Style Description";
            // 
            // cbExpand
            // 
            this.cbExpand.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbExpand.FormattingEnabled = true;
            this.cbExpand.Location = new Point(223, 150);
            this.cbExpand.Name = "cbExpand";
            this.cbExpand.Size = new Size(222, 24);
            this.cbExpand.TabIndex = 11;
            this.toolTip1.SetToolTip(this.cbExpand, "Create Expand and Collapse buttons and the ranges they affect.");
            this.cbExpand.SelectedIndexChanged += new EventHandler(this.cbExpand_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.AccessibleDescription = "DisplayTreeExpand";
            this.label11.AutoSize = true;
            this.label11.Location = new Point(223, 130);
            this.label11.Name = "label11";
            this.label11.Size = new Size(55, 17);
            this.label11.TabIndex = 10;
            this.label11.Text = "Expand";
            // 
            // label7
            // 
            this.label7.AccessibleDescription = "ColourBackground";
            this.label7.AutoSize = true;
            this.label7.Location = new Point(221, 71);
            this.label7.Name = "label7";
            this.label7.Size = new Size(129, 17);
            this.label7.TabIndex = 9;
            this.label7.Text = "Background Colour";
            // 
            // cbBackgroundColour
            // 
            this.cbBackgroundColour.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbBackgroundColour.FormattingEnabled = true;
            this.cbBackgroundColour.Location = new Point(221, 91);
            this.cbBackgroundColour.Name = "cbBackgroundColour";
            this.cbBackgroundColour.Size = new Size(222, 24);
            this.cbBackgroundColour.TabIndex = 8;
            this.cbBackgroundColour.SelectedIndexChanged += new EventHandler(this.cbBackgroundColour_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AccessibleDescription = "LineBorder";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(223, 22);
            this.label3.Name = "label3";
            this.label3.Size = new Size(82, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "Line Border";
            // 
            // cbLine
            // 
            this.cbLine.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbLine.FormattingEnabled = true;
            this.cbLine.Location = new Point(223, 42);
            this.cbLine.Name = "cbLine";
            this.cbLine.Size = new Size(222, 24);
            this.cbLine.TabIndex = 2;
            this.cbLine.SelectedIndexChanged += new EventHandler(this.cbLine_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = "Font";
            this.groupBox2.Controls.Add(this.cbFontSize);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.cbFontColour);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.ckFontItalic);
            this.groupBox2.Controls.Add(this.ckFontBold);
            this.groupBox2.Location = new Point(7, 23);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(208, 165);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Font";
            // 
            // cbFontSize
            // 
            this.cbFontSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFontSize.FormattingEnabled = true;
            this.cbFontSize.Location = new Point(7, 127);
            this.cbFontSize.Name = "cbFontSize";
            this.cbFontSize.Size = new Size(192, 24);
            this.cbFontSize.TabIndex = 13;
            this.cbFontSize.SelectedIndexChanged += new EventHandler(this.cbFontSize_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AccessibleDescription = "SizeDisplay";
            this.label9.AutoSize = true;
            this.label9.Location = new Point(7, 107);
            this.label9.Name = "label9";
            this.label9.Size = new Size(35, 17);
            this.label9.TabIndex = 12;
            this.label9.Text = "Size";
            // 
            // cbFontColour
            // 
            this.cbFontColour.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFontColour.FormattingEnabled = true;
            this.cbFontColour.Location = new Point(7, 77);
            this.cbFontColour.Name = "cbFontColour";
            this.cbFontColour.Size = new Size(192, 24);
            this.cbFontColour.TabIndex = 11;
            this.cbFontColour.SelectedIndexChanged += new EventHandler(this.cbFontColour_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AccessibleDescription = "Colour";
            this.label8.AutoSize = true;
            this.label8.Location = new Point(3, 57);
            this.label8.Name = "label8";
            this.label8.Size = new Size(49, 17);
            this.label8.TabIndex = 10;
            this.label8.Text = "Colour";
            // 
            // ckFontItalic
            // 
            this.ckFontItalic.AccessibleDescription = "FontItalic";
            this.ckFontItalic.AutoSize = true;
            this.ckFontItalic.Location = new Point(87, 23);
            this.ckFontItalic.Name = "ckFontItalic";
            this.ckFontItalic.Size = new Size(58, 21);
            this.ckFontItalic.TabIndex = 1;
            this.ckFontItalic.Text = "Italic";
            this.ckFontItalic.UseVisualStyleBackColor = true;
            this.ckFontItalic.CheckedChanged += new EventHandler(this.ckFontItalic_CheckedChanged);
            // 
            // ckFontBold
            // 
            this.ckFontBold.AccessibleDescription = "FontBold";
            this.ckFontBold.AutoSize = true;
            this.ckFontBold.Location = new Point(7, 23);
            this.ckFontBold.Name = "ckFontBold";
            this.ckFontBold.Size = new Size(58, 21);
            this.ckFontBold.TabIndex = 0;
            this.ckFontBold.Text = "Bold";
            this.ckFontBold.UseVisualStyleBackColor = true;
            this.ckFontBold.CheckedChanged += new EventHandler(this.ckFontBold_CheckedChanged);
            // 
            // txFilterCriteriaC
            // 
            this.txFilterCriteriaC.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txFilterCriteriaC.Location = new Point(712, 134);
            this.txFilterCriteriaC.Name = "txFilterCriteriaC";
            this.txFilterCriteriaC.Size = new Size(270, 22);
            this.txFilterCriteriaC.TabIndex = 19;
            this.txFilterCriteriaC.TextChanged += new EventHandler(this.txFilterCriteriaC_TextChanged);
            // 
            // lbFilterCrieriaC
            // 
            this.lbFilterCrieriaC.AccessibleDescription = "FilterCriteria";
            this.lbFilterCrieriaC.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbFilterCrieriaC.AutoSize = true;
            this.lbFilterCrieriaC.Location = new Point(710, 113);
            this.lbFilterCrieriaC.Name = "lbFilterCrieriaC";
            this.lbFilterCrieriaC.Size = new Size(101, 17);
            this.lbFilterCrieriaC.TabIndex = 18;
            this.lbFilterCrieriaC.Text = "Filter Criteria C";
            // 
            // txFilterCriteriaB
            // 
            this.txFilterCriteriaB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txFilterCriteriaB.Location = new Point(427, 134);
            this.txFilterCriteriaB.Name = "txFilterCriteriaB";
            this.txFilterCriteriaB.Size = new Size(270, 22);
            this.txFilterCriteriaB.TabIndex = 17;
            this.txFilterCriteriaB.TextChanged += new EventHandler(this.txFilterCriteriaB_TextChanged);
            // 
            // lbFilterCrieriaB
            // 
            this.lbFilterCrieriaB.AccessibleDescription = "FilterCriteria";
            this.lbFilterCrieriaB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbFilterCrieriaB.AutoSize = true;
            this.lbFilterCrieriaB.Location = new Point(425, 113);
            this.lbFilterCrieriaB.Name = "lbFilterCrieriaB";
            this.lbFilterCrieriaB.Size = new Size(101, 17);
            this.lbFilterCrieriaB.TabIndex = 16;
            this.lbFilterCrieriaB.Text = "Filter Criteria B";
            // 
            // txFilterCriteriaA
            // 
            this.txFilterCriteriaA.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txFilterCriteriaA.Location = new Point(23, 134);
            this.txFilterCriteriaA.Name = "txFilterCriteriaA";
            this.txFilterCriteriaA.Size = new Size(389, 22);
            this.txFilterCriteriaA.TabIndex = 15;
            this.txFilterCriteriaA.TextChanged += new EventHandler(this.txFilterCriteriaA_TextChanged);
            // 
            // lbFilterCrieriaA
            // 
            this.lbFilterCrieriaA.AccessibleDescription = "FilterCriteria";
            this.lbFilterCrieriaA.AutoSize = true;
            this.lbFilterCrieriaA.Location = new Point(23, 113);
            this.lbFilterCrieriaA.Name = "lbFilterCrieriaA";
            this.lbFilterCrieriaA.Size = new Size(101, 17);
            this.lbFilterCrieriaA.TabIndex = 14;
            this.lbFilterCrieriaA.Text = "Filter Criteria A";
            this.toolTip1.SetToolTip(this.lbFilterCrieriaA, resources.GetString("lbFilterCrieriaA.ToolTip"));
            // 
            // ckReverseSign
            // 
            this.ckReverseSign.AccessibleDescription = "NumberReverseSign";
            this.ckReverseSign.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ckReverseSign.AutoSize = true;
            this.ckReverseSign.Location = new Point(851, 87);
            this.ckReverseSign.Name = "ckReverseSign";
            this.ckReverseSign.Size = new Size(115, 21);
            this.ckReverseSign.TabIndex = 13;
            this.ckReverseSign.Text = "Reverse Sign";
            this.ckReverseSign.UseVisualStyleBackColor = true;
            this.ckReverseSign.CheckedChanged += new EventHandler(this.ckReverseSign_CheckedChanged);
            // 
            // ckDisabled
            // 
            this.ckDisabled.AccessibleDescription = "Disabled";
            this.ckDisabled.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ckDisabled.AutoSize = true;
            this.ckDisabled.Location = new Point(851, 35);
            this.ckDisabled.Name = "ckDisabled";
            this.ckDisabled.Size = new Size(85, 21);
            this.ckDisabled.TabIndex = 12;
            this.ckDisabled.Text = "Disabled";
            this.ckDisabled.UseVisualStyleBackColor = true;
            this.ckDisabled.CheckedChanged += new EventHandler(this.ckDisabled_CheckedChanged);
            // 
            // lbFormula
            // 
            this.lbFormula.AccessibleDescription = "Formula";
            this.lbFormula.AutoSize = true;
            this.lbFormula.Location = new Point(252, 63);
            this.lbFormula.Name = "lbFormula";
            this.lbFormula.Size = new Size(59, 17);
            this.lbFormula.TabIndex = 10;
            this.lbFormula.Text = "Formula";
            this.toolTip1.SetToolTip(this.lbFormula, resources.GetString("lbFormula.ToolTip"));
            // 
            // txLineName
            // 
            this.txLineName.Location = new Point(117, 32);
            this.txLineName.MaxLength = 50;
            this.txLineName.Name = "txLineName";
            this.txLineName.Size = new Size(132, 22);
            this.txLineName.TabIndex = 9;
            this.txLineName.TextChanged += new EventHandler(this.txLineName_TextChanged);
            // 
            // lbLineName
            // 
            this.lbLineName.AccessibleDescription = "ReportLineName";
            this.lbLineName.AutoSize = true;
            this.lbLineName.Location = new Point(112, 12);
            this.lbLineName.Name = "lbLineName";
            this.lbLineName.Size = new Size(76, 17);
            this.lbLineName.TabIndex = 8;
            this.lbLineName.Text = "Line Name";
            this.toolTip1.SetToolTip(this.lbLineName, "Use Line Names instead of Line Numbers in Formulas to make them easier to understand.\r\n\r\ne.g  SALES   or COSTS or EXPENSES\r\n");
            // 
            // cbCategory
            // 
            this.cbCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCategory.FormattingEnabled = true;
            this.cbCategory.Location = new Point(22, 85);
            this.cbCategory.Name = "cbCategory";
            this.cbCategory.Size = new Size(227, 24);
            this.cbCategory.TabIndex = 7;
            this.cbCategory.SelectedIndexChanged += new EventHandler(this.cbCategory_SelectedIndexChanged);
            // 
            // lbLineCategory
            // 
            this.lbLineCategory.AccessibleDescription = "ReportLineCategory";
            this.lbLineCategory.AutoSize = true;
            this.lbLineCategory.Location = new Point(20, 63);
            this.lbLineCategory.Name = "lbLineCategory";
            this.lbLineCategory.Size = new Size(96, 17);
            this.lbLineCategory.TabIndex = 6;
            this.lbLineCategory.Text = "Line Category";
            this.toolTip1.SetToolTip(this.lbLineCategory, resources.GetString("lbLineCategory.ToolTip"));
            // 
            // lbDescription
            // 
            this.lbDescription.AccessibleDescription = "Description";
            this.lbDescription.AutoSize = true;
            this.lbDescription.Location = new Point(253, 12);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new Size(79, 17);
            this.lbDescription.TabIndex = 4;
            this.lbDescription.Text = "Description";
            this.toolTip1.SetToolTip(this.lbDescription, resources.GetString("lbDescription.ToolTip"));
            // 
            // txLineNo
            // 
            this.txLineNo.Location = new Point(22, 32);
            this.txLineNo.Name = "txLineNo";
            this.txLineNo.Size = new Size(86, 22);
            this.txLineNo.TabIndex = 3;
            this.txLineNo.TextChanged += new EventHandler(this.txLineNo_TextChanged);
            // 
            // lbLineNo
            // 
            this.lbLineNo.AccessibleDescription = "ReportLineNo";
            this.lbLineNo.AutoSize = true;
            this.lbLineNo.Location = new Point(22, 12);
            this.lbLineNo.Name = "lbLineNo";
            this.lbLineNo.Size = new Size(61, 17);
            this.lbLineNo.TabIndex = 2;
            this.lbLineNo.Text = "Line No,";
            this.toolTip1.SetToolTip(this.lbLineNo, "The report will be displayed in the order of the Line Number.\r\nFormulas can reference Line Numbers to do calculations. \r\nNumbers can be auto-adjusted by using the Renumber button.\r\n");
            // 
            // btApply
            // 
            this.btApply.AccessibleDescription = "ButtonApply";
            this.btApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btApply.Location = new Point(592, 770);
            this.btApply.Name = "btApply";
            this.btApply.Size = new Size(130, 33);
            this.btApply.TabIndex = 28;
            this.btApply.Text = "&Apply";
            this.btApply.UseVisualStyleBackColor = true;
            this.btApply.Click += new EventHandler(this.btApply_Click);
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btHelp.Location = new Point(7, 770);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new Size(107, 33);
            this.btHelp.TabIndex = 27;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new EventHandler(this.btHelp_Click);
            // 
            // btSave
            // 
            this.btSave.AccessibleDescription = "ButtonOK";
            this.btSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btSave.Location = new Point(728, 770);
            this.btSave.Name = "btSave";
            this.btSave.Size = new Size(122, 33);
            this.btSave.TabIndex = 26;
            this.btSave.Text = "&OK";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new EventHandler(this.btSave_Click);
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.Location = new Point(880, 770);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(127, 33);
            this.btCancel.TabIndex = 25;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // QueryReportRows
            // 
            this.AccessibleDescription = "ReportRows";
            this.AutoScaleDimensions = new SizeF(120F, 120F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(1010, 807);
            this.Controls.Add(this.btApply);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.tcMain);
            this.Name = "QueryReportRows";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Report Rows";
            this.Load += new EventHandler(this.QueryReportRows_Load);
            this.Shown += new EventHandler(this.ReportRows_Shown);
            this.tcMain.ResumeLayout(false);
            this.tabHeader.ResumeLayout(false);
            this.gpOther.ResumeLayout(false);
            this.gpOther.PerformLayout();
            ((ISupportInitialize)(this.spLineInterval)).EndInit();
            this.gpVersion.ResumeLayout(false);
            this.gpVersion.PerformLayout();
            this.gpHeaderDetails.ResumeLayout(false);
            this.gpHeaderDetails.PerformLayout();
            this.tabRows.ResumeLayout(false);
            this.gpLineDetails.ResumeLayout(false);
            this.gpLineDetails.PerformLayout();
            this.gpAmount.ResumeLayout(false);
            this.gpAmount.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.gpDescription.ResumeLayout(false);
            this.gpDescription.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
