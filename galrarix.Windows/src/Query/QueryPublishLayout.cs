/*
 * A modal Windows Forms dialog edits the layout of one publish item. It covers the style, tab
 * orientation, title format, column count and tab sizes, plus an ordered list of layout items,
 * each with its own source, size, zoom, arguments and security. The constructor works on a clone
 * of the layout, and Shown loads it into the controls through Display while _displayMode is set.
 * Selecting a row makes its LayoutItem the _editLayoutItem and loads it through DisplayDetails
 * while _displayItemDetails is set. Detail handlers then write user changes into that item and
 * redraw its row and the Dashboard preview through SetDetailsRow. OK validates the rows, rebuilds
 * the items in row order and hands the layout back.
 */
using galrarix.Library;
using System;
using System.Drawing;
using System.Windows.Forms;
using galrarix.Query.Library;
using System.Drawing.Drawing2D;
using galrarix.Windows.Library;
using galrarix.Query.Publish;
using galrarix.Debug;
using System.Reflection;
using galrarix.Windows.Lookup;
using galrarix.Query.Command;
using galrarix.Query;
using galrarix.Windows.Security;

namespace galrarix.Windows.Query
{
    public partial class QueryPublishLayout : Form
    {
        /// <summary>
        /// Load uses the gateway to create localization. The report and dashboard-page lookups use
        /// it for query validation and the generic lookup window, and it is passed to the security
        /// dialog. With the parameterless constructor it stays null, and Load then creates no
        /// localization.
        /// </summary>
        public Gateway.Main _gateway = null;
        /// <summary>
        /// Session identifier passed to query validation, to the generic lookup window and to the
        /// security restriction dialog.
        /// </summary>
        public Guid _userSessionID = new Guid();
        /// <summary>
        /// Service code set on the report lookup query and passed to the security dialog. The
        /// dashboard-page lookup does not set it.
        /// </summary>
        public string _serviceCode = "";

        /// <summary>
        /// Layout under edit. Top-level controls write into it as they change, outside display
        /// mode: style, orientation, title, alignment, column count and title format. OK copies the
        /// remaining control values, the tab colour, font size and height, before assigning it to
        /// _publishItem.layout.
        /// </summary>
        public galrarix.Query.Publish.Layout _layout = null;
        /// <summary>
        /// Item shown in the details group. It is the same object as the selected row's Tag, so
        /// detail edits change the item that the row carries. OK and DisplayPreview later collect
        /// it from that Tag.
        /// </summary>
        public galrarix.Query.Publish.LayoutItem _editLayoutItem = null;
        /// <summary>
        /// Publish item whose layout is edited. Its codeUnique appears in the window title and
        /// becomes the source of new items. Its title becomes the title of new tab items, and its
        /// queryItem feeds the data reference lookups.
        /// </summary>
        public galrarix.Query.Publish.Item _publishItem = new galrarix.Query.Publish.Item();

        /// <summary>
        /// Stays null until Load creates it from the gateway. The text helpers fall back to the key
        /// while it is null, and the reference and security dialogs receive it as it stands.
        /// </summary>
        private Localization _localization = null;
        /// <summary>
        /// While true, Display is loading the layout into the controls. The change handlers then
        /// leave _layout alone, and DisplayPreview does not rebuild _layout.items from the list
        /// view. Without this flag, the SetDetailsRow calls made while rows are added would replace
        /// _layout.items with the half-filled list while Display is still enumerating it.
        /// </summary>
        bool _displayMode = false;
        /// <summary>
        /// While true, DisplayDetails or DisplayClear is loading controls from _editLayoutItem, and
        /// the detail handlers must not write those values back into the item.
        /// </summary>
        bool _displayItemDetails = false;

        /// <summary>
        /// Only builds the controls. Gateway, session, service code, layout and publish item keep
        /// their field initializers.
        /// </summary>
        public QueryPublishLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the context used later: the gateway and session for lookups and security, the
        /// service code for report lookups, and the publish item that OK writes the layout back to.
        /// </summary>
        public QueryPublishLayout(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Query.Publish.Item publishItem)
        {
            InitializeComponent();
            _gateway = gateway;
            _serviceCode = serviceCode;
            _userSessionID = userSessionID;
            _publishItem = publishItem;
            // The dialog edits a clone. _publishItem.layout is replaced only when OK passes
            // validation, so Cancel or closing the window leaves the original layout untouched.
            _layout = publishItem.layout.Clone();
        }

        /// <summary>
        /// Returns the localized text for a key, or the key itself when no localization exists. For
        /// example, "Error" comes back as "Error" when the dialog was opened without a gateway.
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
        /// Two-argument form for messages that name a field, such as the blank-value warnings in
        /// OK. With localization, both the key and the argument go to GetText.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                // Without localization the key and the argument are joined with no space. For
                // example, ("DataValueCannotBeLeftBlank", "ReportCode") gives
                // "DataValueCannotBeLeftBlankReportCode". A null p1 adds nothing.
                return text + (" " + p1).TrimStart();
            }
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Opens the help topic for this dialog. No layout state is read or changed.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryPublishLayout, "publisherlayout");
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Copies the top-level controls into _layout, then checks the rows in list order and stops
        /// at the first failure. The tab colour, font size and height are stored, the layout
        /// assigned to the publish item and the dialog closed with OK only when all rows pass and
        /// at least one item exists. Any exception is logged, and the dialog stays open.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The style is read before the row loop because the Tabs title check inside that
                // loop tests _layout.style, not the combo.
                _layout.style = (galrarix.Query.Publish.Layout.Style)cbStyle.SelectedItem;
                _layout.orientation = (galrarix.Query.Publish.Layout.Orientation)cbTabOrientation.SelectedItem;
                _layout.title = txTitle.Text.TrimEnd();
                // The spinner's decimal value is converted to an integer. A result below 1 is
                // raised to 1, so the stored layout has at least one column.
                _layout.columnCount = Data.ValInt(spColumns.Value);
                if (_layout.columnCount < 1)
                {
                    _layout.columnCount = 1;
                }

                // Items are rebuilt from the rows in list-view order, so row order becomes output
                // order. Rows whose Tag is not a LayoutItem are dropped.
                _layout.items.Clear();
                foreach (ListViewItem row in lvLayoutItems.Items)
                {
                    galrarix.Query.Publish.LayoutItem item = row.Tag as galrarix.Query.Publish.LayoutItem;
                    if (item == null) { continue; }

                    // A source made only of spaces counts as blank. The warning names the field by
                    // source type, so a report row asks for the report code and an entry-form row
                    // asks for the entry-form code.
                    if (item.source.Trim().Length == 0)
                    {
                        switch (item.sourceType)
                        {
                            case LayoutItem.SourceType.Report:
                                MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", LanguageTextGet("ReportCode")), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                break;
                            case LayoutItem.SourceType.EntryForm:
                                MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", LanguageTextGet("EntryFormCode")), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                break;
                            case LayoutItem.SourceType.Other:
                                // Dashboard pages are stored with SourceType HypeLink and told
                                // apart from plain links through SourceTypeGet.
                                if (item.SourceTypeGet().Equals("DashPage", StringComparison.OrdinalIgnoreCase))
                                {
                                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", "Dashboard Page"), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                                else
                                {
                                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", LanguageTextGet("UrlLink")), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                                break;
                        }

                        // The first failing row is selected so its details open for correction,
                        // and the dialog stays open. _layout.items then holds only the rows
                        // checked so far; the next OK rebuilds it.
                        row.Selected = true;
                        return;
                    }
                    // A title is required only in Tabs style; dashboard items may leave it blank.
                    if (_layout.style == galrarix.Query.Publish.Layout.Style.Tab && item.title.Trim().Length == 0)
                    {
                        MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", LanguageTextGet("TabTitle")), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        row.Selected = true;
                        return;
                    }

                    _layout.items.Add(item);
                }

                // Reached only when every row passed. An empty list, or one whose rows all lack a
                // LayoutItem Tag, is refused with a warning, and the dialog stays open for more
                // items.
                if (_layout.items.Count < 1)
                {
                    MessageBox.Show(LanguageTextGet("QueryBuiderAddSomeOutputs"), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                _layout.backcolor = galrarix.Query.Publish.Color.Default;
                // SelectedItem is null when nothing is chosen, and unboxing null throws, so the
                // colour falls back to Blank.
                try
                {
                    _layout.backcolor = (galrarix.Query.Publish.Color)cbTabBackgroundColor.SelectedItem;
                }
                catch
                {
                    _layout.backcolor = galrarix.Query.Publish.Color.Default;
                }

                // 0 stores "use the default font size".
                _layout.fontSize = 0;
                // The checkbox means "use the default size", so the spinner is read only when the
                // box is cleared. For example, clearing it with the spinner at 14 stores 14.
                if (!ckTabFontSize.Checked)
                {
                    _layout.fontSize = Data.ValInt(spTabFontSize.Value);
                }
                // 0 stores automatic height.
                _layout.height = 0;
                // The tab height follows the same rule. With Auto ticked the height keeps 0, and
                // clearing Auto with the spinner at 600 stores 600.
                if (!ckTabSizeHeightAuto.Checked)
                {
                    _layout.height = Data.ValInt(spTabSizeHeight.Value);
                }
                
                // The publish item receives the edited layout here, just before the dialog closes
                // with DialogResult OK for the caller to test.
                _publishItem.layout = _layout;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // Errors are shown with the class and method name. The dialog remains open, so the
                // user can correct the values and press OK again.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Prepares the images and localization before the form appears. Loading the layout itself
        /// waits for Shown, so the DPI adjustment and the translated texts are in place first.
        /// </summary>
        private void QueryPublishLayout_Load(object sender, EventArgs e)
        {
            
            try
            {
                // Fills the image list that the menu keys below and the row icons chosen in
                // SetDetailsRow look up by key.
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                cmAdd.ImageList = imageListMain;
                cmAdd.ImageKey = "New";

                cmDelete.ImageList = imageListMain;
                cmDelete.ImageKey = "Delete";

                cmMoveUp.ImageList = imageListMain;
                cmMoveUp.ImageKey = "Navigate_Up";

                cmMoveDown.ImageList = imageListMain;
                cmMoveDown.ImageKey = "Navigate_Down";

                // Both list view image lists point at the same set, so the row icons resolve
                // whichever view the list uses.
                lvLayoutItems.SmallImageList = imageListMain;
                lvLayoutItems.LargeImageList = imageListMain;

                if (_gateway != null)
                {
                    // Without a gateway no localization is created, and LanguageTextGet returns
                    // its keys unchanged.
                    _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                    // Created here in Load, before Shown runs Display, so the captions, column
                    // headers and row texts that Display builds come out localized.
                    _localization.TranslateWinForm(this, this.toolTip1);
                }

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            //
            // Set the program icon
            //
            try
            {
                // Kept in its own try so that a missing icon logs no error. The icon is then left
                // as it was.
                this.Icon = galrarix.Library.Icons.GetIcon("Global");
            }
            catch
            {}
        }

        /// <summary>
        /// Shown runs after Load, so the localization and image lists are ready when the layout is
        /// loaded into the controls.
        /// </summary>
        private void QueryPublishLayout_Shown(object sender, EventArgs e)
        {
            try
            {
                // Loading runs on Shown, after the DPI fix. Errors from either step are swallowed
                // here.
                DpiScaling.WindowsDPIScaleFix(this, btCancel, gpDetails);
                Display();
            }
            catch
            {}
        }

        /// <summary>
        /// Shows the preview only in Dashboard style and redraws it from the list rows. It then
        /// shows the tab colour, font size, height and tab-title lookup controls only in Tabs
        /// style. It runs after most edits through SetDetailsRow and after style or column changes.
        /// </summary>
        private void DisplayPreview()
        {
            try
            {
                pcPreview.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard;
                if (_layout.style == galrarix.Query.Publish.Layout.Style.Dashboard)
                {
                    if (!_displayMode)
                    {
                        // The list view is the working copy of the items. Rebuilding here keeps
                        // the preview in step with rows that were added, removed or reordered. It
                        // is skipped in display mode, where _layout.items is the source being
                        // loaded.
                        _layout.items.Clear();
                        foreach (ListViewItem row in lvLayoutItems.Items)
                        {
                            galrarix.Query.Publish.LayoutItem item = row.Tag as galrarix.Query.Publish.LayoutItem;
                            if (item == null) { continue; }

                            _layout.items.Add(item);
                        }
                    }

                    // DisplayPreviewGetImage recalculates the span data from _layout.items, so the
                    // picture follows the items that were just rebuilt from the rows.
                    pcPreview.Image = DisplayPreviewGetImage();
                }

                lbTabBackColor.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Tab;
                cbTabBackgroundColor.Visible = lbTabBackColor.Visible;
                ckTabFontSize.Visible = lbTabBackColor.Visible;
                spTabFontSize.Visible = lbTabBackColor.Visible;
                spTabSizeHeight.Visible = lbTabBackColor.Visible;
                ckTabSizeHeightAuto.Visible = lbTabBackColor.Visible;
                btTabTitleLookup.Visible = lbTabBackColor.Visible;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Draws a 400 by 500 sketch of the dashboard, with one horizontal band per span group,
        /// split into equal numbered boxes. The span grouping comes from _layout.CalSpanFactor, so
        /// the sketch follows _layout.items as they stand. The white background is made transparent
        /// before the bitmap is returned to DisplayPreview.
        /// </summary>
        public System.Drawing.Bitmap DisplayPreviewGetImage()
        {
            int width = 400;
            int height = 500;

            // CalSpanFactor fills spanGroupCount and each item's spanGroup and spanFactor, which
            // the drawing below reads.
            _layout.CalSpanFactor();

            Bitmap bmp = new System.Drawing.Bitmap(width, height);
            Graphics g = Graphics.FromImage(bmp);
            g = Graphics.FromImage(bmp);
            g.Clear(System.Drawing.Color.White);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // With no items, an empty transparent image is returned before the per-group division.
            if (_layout.items.Count == 0)
            {
                g.Flush();
                bmp.MakeTransparent(System.Drawing.Color.White);
                return bmp;
            }

            // Each span group is one horizontal band of equal height. For example, 4 groups give
            // 500 / 4 = 125 px bands.
            int rowHeight = height / _layout.spanGroupCount;
            // Box numbers use 30-point Arial and sit at the box's left edge with their bottom on
            // the band's bottom. For example, the second 125 px band starts at 125, so its text
            // top is 250 minus the font's line height.
            Font f = new System.Drawing.Font("Arial", 30, FontStyle.Regular, GraphicsUnit.Point);

            int itemNumber = 0;
            // Bands are drawn in group order from 0 to spanGroupCount - 1. A band whose group
            // matches no item is left blank but still takes its rowHeight.
            for (int r = 0; r <_layout.spanGroupCount; r++)
            {
                int top = r * rowHeight;
                foreach (galrarix.Query.Publish.LayoutItem item in _layout.items)
                {
                    // Only the first item whose spanGroup matches is drawn for each band; the
                    // break below skips the rest.
                    if (item.spanGroup == r)
                    {
                        // Integer division. For example, spanFactor 3 gives 133 px boxes and
                        // leaves 1 px unused at the right.
                        int colWidth = width / item.spanFactor;

                        int left = 0;
                        for (int c = 1; c <= item.spanFactor; c++)
                        {
                            // Boxes are laid side by side from x = 0, each one colWidth to the
                            // right of the last. With spanFactor 2, the boxes start at 0 and 200.
                            Rectangle rect = new Rectangle(left, top, colWidth, rowHeight);
                            Pen blackPen = new Pen(System.Drawing.Color.Blue, 3);
                            g.DrawRectangle(blackPen, rect);
                            // Numbers count boxes across the whole image, not items, so an item
                            // spanning 3 boxes uses three numbers.
                            ++itemNumber;
                            g.DrawString(itemNumber.ToString(), f, new SolidBrush(System.Drawing.Color.Black), left, top + rowHeight - f.Height);
                            left = left + colWidth;
                        }
                        break;
                    }
                }
            }
            g.Flush();
            // The white background is made transparent so the preview shows on the control's own
            // background.
            bmp.MakeTransparent(System.Drawing.Color.White);

            return bmp;
        }

        /// <summary>
        /// Loads _layout into the top-level controls and builds one list row per item. _displayMode
        /// stays set throughout, so the change events raised while combos and spinners are filled
        /// do not write back into the layout or rebuild its items. Each combo is filled from its
        /// enum values and selected by name, with a default when no name matches.
        /// </summary>
        private void Display()
        {
            try
            {
                _displayMode = true;

                // The window caption joins the localized heading and the publish item's code. For
                // example, the code SALES gives "PublisherLayout: SALES" without localization.
                this.Text = LanguageTextGet("PublisherLayout") + ": " + _publishItem.codeUnique;
                // The details stay disabled and the item-specific checkboxes hidden until a row is
                // selected. DisplayDetails then enables the group and shows the checkboxes that
                // fit the style.
                gpDetails.Enabled = false;

                ckDetailDisplayOnSubmit.Visible = false;
                ckDetailUseRowSelectToRefresh.Visible= false;
                lbTabTitle.Visible = false;
                txDetailTabTitle.Visible = false;
                ckDetailSpanColumns.Visible = false;
                ckDetailsPromptingOnly.Visible = false;

                txTitle.Text = _layout.title;
                // The tooltip lists the stored font only when a font name exists.
                // cmtTitleFormat_Click rewrites it after a new choice.
                if (_layout.titleFormat.fontName.Length > 0)
                {
                    toolTip1.SetToolTip(cmtTitleFormat, LanguageTextGet("Font") + ":" + _layout.titleFormat.fontName + " " + LanguageTextGet("SizeDisplay") + ":" + _layout.titleFormat.fontSize);
                }
                
                //Display DashboardStyles
                Array styles = Enum.GetValues(typeof(Layout.Style));
                cbStyle.Items.Clear();
                foreach (Layout.Style itm in styles)
                {
                    cbStyle.Items.Add(itm);
                }

                // The default is set first, then overwritten by the enum member whose name matches
                // the stored value, ignoring case. A stored value with no matching member keeps
                // Dashboard. The same pattern follows for orientation, alignment and colour.
                cbStyle.SelectedItem = galrarix.Query.Publish.Layout.Style.Dashboard;
                foreach (Layout.Style itm in styles)
                {
                    if (itm.ToString().Equals(_layout.style.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        cbStyle.SelectedItem = itm;
                    }
                }

                // Called directly to set the visibility of style-dependent controls. With the
                // display flag set, it does not write to _layout.
                cbStyle_SelectedIndexChanged(null, null);

                Array orientations = Enum.GetValues(typeof(Layout.Orientation));
                cbTabOrientation.Items.Clear();
                foreach (Layout.Orientation itm in orientations)
                {
                    cbTabOrientation.Items.Add(itm);
                }

                cbTabOrientation.SelectedItem = galrarix.Query.Publish.Layout.Orientation.Top;
                foreach (Layout.Orientation itm in orientations)
                {
                    if (itm.ToString().Equals(_layout.orientation.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        cbTabOrientation.SelectedItem = itm;
                    }
                }

                cbTabOrientation_SelectedIndexChanged(null, null);

                Array aligns = Enum.GetValues(typeof(galrarix.Query.Publish.FormatText.Alignment));
                cbTitleAlign.Items.Clear();
                foreach (galrarix.Query.Publish.FormatText.Alignment itm in aligns)
                {
                    cbTitleAlign.Items.Add(itm);
                }

                cbTitleAlign.SelectedItem = galrarix.Query.Publish.FormatText.Alignment.Left;
                foreach (galrarix.Query.Publish.FormatText.Alignment itm in aligns)
                {
                    if (itm.ToString().Equals(_layout.titleFormat.align.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        cbTitleAlign.SelectedItem = itm;
                    }
                }

                cbTitleAlign_SelectedIndexChanged(null, null);

                try
                {
                    // Setting Value outside the spinner's 1–50 range throws, and the spinner keeps
                    // its previous value.
                    spColumns.Value = _layout.columnCount;
                }
                catch
                {
                }

                // Replaces the designer's placeholder row and headers with two localized columns.
                lvLayoutItems.Items.Clear();
                lvLayoutItems.Columns.Clear();
                lvLayoutItems.Columns.Add(LanguageTextGet("ReportCode"), 250);
                lvLayoutItems.Columns.Add(LanguageTextGet("DetailsInformation"), 400);

                // Adjusts the list columns for the screen scaling after the fixed widths of 250
                // and 400 are set.
                DpiScaling.ResizeListViewColumns(this, lvLayoutItems);
                
                // Rows are added in _layout.items order, so the list starts in the stored output
                // order. Each SetDetailsRow call redraws the preview, which in display mode uses
                // _layout.items unchanged.
                foreach (galrarix.Query.Publish.LayoutItem item in _layout.items)
                {
                    ListViewItem row = new ListViewItem();
                    SetDetailsRow(row, item);
                    lvLayoutItems.Items.Add(row);
                }

                Array colors = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
                cbTabBackgroundColor.Items.Clear();
                foreach (galrarix.Query.Publish.Color itm in colors)
                {
                    cbTabBackgroundColor.Items.Add(itm);
                }

                cbTabBackgroundColor.SelectedItem = galrarix.Query.Publish.Color.Default;
                foreach (galrarix.Query.Publish.Color itm in colors)
                {
                    if (itm.ToString().Equals(_layout.backcolor.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        cbTabBackgroundColor.SelectedItem = itm;
                    }
                }

                // 5 is the spinner's minimum. A stored size below it, including 0, means the
                // default size; it is shown as 12 with the box ticked.
                if (_layout.fontSize >= 5)
                {
                    ckTabFontSize.Checked = false;
                    spTabFontSize.Enabled = true;
                    try
                    {
                        // A size above the spinner's maximum throws. The empty catch then leaves
                        // the spinner value unchanged while the box stays cleared.
                        spTabFontSize.Value = (decimal)_layout.fontSize;
                    }
                    catch
                    {}
                }
                else
                {
                    ckTabFontSize.Checked = true;
                    spTabFontSize.Enabled = false;
                    spTabFontSize.Value = 12;
                }

                // A positive stored height is shown with Auto cleared. A height of 0 or less means
                // automatic.
                if (_layout.height > 0)
                {
                    ckTabSizeHeightAuto.Checked = false;
                    try
                    {
                        spTabSizeHeight.Value = (decimal)_layout.height;
                    }
                    catch
                    {}
                }
                else
                {
                    ckTabSizeHeightAuto.Checked = true;
                    // 810 is only what the spinner shows while Auto is ticked. _layout.height
                    // stays 0 unless OK is pressed with Auto cleared.
                    spTabSizeHeight.Value = 810;
                }

                // Draws the preview once more from the loaded items. The finally below then clears
                // the display flag, so later user changes reach _layout.
                DisplayPreview();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // Reset in finally so that an error while loading does not leave every handler
                // suppressed.
                _displayMode = false;
            }
        }

        /// <summary>
        /// Refreshes one list row from its LayoutItem: the second-column details, the Tag, the
        /// first-column text, the icon and the security suffix, and then redraws the preview.
        /// Detail handlers pass the selected row and _editLayoutItem after each edit, and Display
        /// and cmAdd pass new rows.
        /// </summary>
        private void SetDetailsRow(ListViewItem row, galrarix.Query.Publish.LayoutItem item)
        {
            row.SubItems.Clear();
            // The details text becomes the second column; row.Text set below fills the first.
            row.SubItems.Add(GetDetailsText(item));
            // OK and DisplayPreview read items back through the Tag, so every row must carry its
            // LayoutItem.
            row.Tag = item;

            switch (item.sourceType)
            {
                case galrarix.Query.Publish.LayoutItem.SourceType.Report:
                    // A report row shows its code, with an icon chosen from the report type.
                    row.Text = item.source;
                    switch(item.reportType)
                    {
                        case galrarix.Query.Publish.LayoutItem.ReportType.Default:
                            row.ImageKey = "Document2";
                            // A Default report whose type text starts with "Page", ignoring case,
                            // gets the window icon instead of the document icon.
                            if(item.ReportTypeGet(true).StartsWith("Page", StringComparison.OrdinalIgnoreCase))
                            {
                                row.ImageKey = "Window_Edit";
                            }
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Table:
                            row.ImageKey = "Table";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Chart:
                            row.ImageKey = "Chart";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Pivot:
                            row.ImageKey = "Pivot";
                            break;
                        // RSS and Atom feeds share one icon. A report type not listed here leaves
                        // the row's icon as it was.
                        case galrarix.Query.Publish.LayoutItem.ReportType.Rss:
                            row.ImageKey = "Feeds";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.Atom:
                            row.ImageKey = "Feeds";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.TableBasic:
                            row.ImageKey = "Tables";
                            break;
                        case galrarix.Query.Publish.LayoutItem.ReportType.SilverLight:
                            row.ImageKey = "Form_Blue";
                            break;
                    }
                    
                    break;
                case galrarix.Query.Publish.LayoutItem.SourceType.EntryForm:
                    // An entry-form row shows its code with the writeback-table icon.
                    row.Text = item.source;
                    row.ImageKey = "TableWriteback";
                    break;
                case galrarix.Query.Publish.LayoutItem.SourceType.Other:
                    // A dashboard page row shows its source; a plain link row shows its title.
                    if (item.SourceTypeGet().Equals("DashPage", StringComparison.OrdinalIgnoreCase))
                    {
                        row.Text = item.source;
                        row.ImageKey = "Window_Dialog";
                    }
                    else
                    {
                        row.Text = item.title;
                        row.ImageKey = "Attribute";
                    }
                    break;
            }
            // The button colour follows the last row refreshed, which is normally the selected
            // one.
            btSecurity.BackColor = btOK.BackColor;
            // A non-empty security string adds the localized suffix. For example, the code SALES
            // becomes "SALES (Security)" without localization.
            if (item.security.Length > 0)
            {
                row.Text = row.Text + " (" + LanguageTextGet("Security") + ")";
                btSecurity.BackColor = System.Drawing.Color.LightGreen;
            }
            // Every row refresh also redraws the preview.
            DisplayPreview();
        }

        /// <summary>
        /// Builds the second-column summary for one item. It starts with a head that depends on the
        /// source type, then appends scroll bars, width, height, zoom and URL arguments, each
        /// joined with " / ". The head depends on _layout.style as it stands when the row is
        /// refreshed.
        /// </summary>
        private string GetDetailsText(galrarix.Query.Publish.LayoutItem item)
        {
            string text = "";

            switch (item.sourceType)
            {
                case galrarix.Query.Publish.LayoutItem.SourceType.Report:
                    // In Tabs style, a report titled Sales reads as its report type text followed
                    // by " / Sales". In Dashboard style the set flags follow instead, for example
                    // " / SubmitDataRequest / PromptingOnly" without localization.
                    text = item.ReportTypeGet(true);
                    if (_layout.style == galrarix.Query.Publish.Layout.Style.Tab)
                    {
                        text += " / " + item.title;
                    }
                    else
                    {
                        // Display
                        if (item.onSubmit)
                        {
                            text += " / " + LanguageTextGet("SubmitDataRequest");
                        }
                        if (item.promptOnly)
                        {
                            text += " / " + LanguageTextGet("PromptingOnly");
                        }
                        if (item.rowSelect)
                        {
                            // Row selection adds its level. For example, level 2 appends " /
                            // TableRowSelectionShow: 2" without localization.
                            text += " / " + LanguageTextGet("TableRowSelectionShow") + ": " + item.rowSelectLevel.ToString();
                        }
                        if (item.spanColumns)
                        {
                            text += " / " + LanguageTextGet("ColumnsSpanDisplay");
                        }
                    }
                    break;
                case galrarix.Query.Publish.LayoutItem.SourceType.EntryForm:
                    text += item.source;
                    break;
                case galrarix.Query.Publish.LayoutItem.SourceType.Other:
                    if (item.SourceTypeGet().Equals("DashPage", StringComparison.OrdinalIgnoreCase))
                    {
                        // For a dashboard page the report type starts the text; in Tabs style it
                        // is replaced by the title.
                        text += item.reportType;
                        if (_layout.style == galrarix.Query.Publish.Layout.Style.Tab)
                        {
                            text = item.title;
                        }
                        else
                        {
                            // Display
                            if (item.onSubmit)
                            {
                                text += " / " + LanguageTextGet("SubmitDataRequest");
                            }
                            if (item.spanColumns)
                            {
                                text += " " + LanguageTextGet("ColumnsSpanDisplay");
                            }
                        }
                    }
                    else
                    {
                        // For a plain link the summary shows the source, while SetDetailsRow puts
                        // the title in the first column.
                        text = item.source;
                    }
                    break;
            }

            // Scroll bars, size, zoom and arguments are appended for every source type, after the
            // head built above.
            if (item.showScrollBars)
            {
                text += " / " + LanguageTextGet("ScrollBarsShow");
            }

            //Size
            if (item.width > 0)
            {
                // Width is encoded by sign: positive is pixels, negative is a percentage and 0 is
                // automatic. For example, -50 reads "50%".
                text += " / " + LanguageTextGet("SizeWidth") + " " + item.width.ToString() + "px";
            }
            else
            {
                if (item.width < 0)
                {
                    text += " / " + LanguageTextGet("SizeWidth") + " " + Math.Abs(item.width).ToString() + "%";
                }
            }
            if (item.height > 0)
            {
                text += " / " + LanguageTextGet("SizeHeight") + " " + item.height.ToString() + "px";
            }
            else
            {
                if (item.height < 0)
                {
                    text += " / " + LanguageTextGet("SizeHeight") + " " + item.height.ToString() + "%";
                }
            }

            // Zoom of 1 or below 0 means no zoom and is not listed.
            if (item.zoom>0 && item.zoom != 1)
            {
                // For example, a zoom of 1.5 appends " / Zoom 1.5" without localization.
                text += " / " + LanguageTextGet("Zoom") + " " + item.zoom.ToString();
            }

            //Additional Parameters
            if (item.args.Trim().Length > 0)
            {
                text += " / " + LanguageTextGet("UrlParameters") + " " + item.args;
            }

            return text;
        }

        private void lvPivotDefaults_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // This fires on deselection too. SelectedItems is read, so the event for the row
                // losing selection leaves the details as they are. MultiSelect is off, so index 0
                // is the only selection.
                if (lvLayoutItems.SelectedItems.Count < 1) { return; }
                galrarix.Query.Publish.LayoutItem item = lvLayoutItems.SelectedItems[0].Tag as galrarix.Query.Publish.LayoutItem;
                if (item == null) { return; }

                // Edits made through the details now go to this object, which is the row's own
                // Tag.
                _editLayoutItem = item;
                DisplayDetails();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Loads _editLayoutItem into the details group and shows the controls that suit the style,
        /// all under _displayItemDetails so the detail handlers write nothing back. It rebuilds the
        /// source-type and media-type combos for the item, derives the prompt checkboxes from its
        /// arguments and picks the width option from the sign of its width. It then enables the
        /// group and redraws the preview.
        /// </summary>
        private void DisplayDetails()
        {
            try
            {
                // Set before the null check so the finally always has a matching reset.
                _displayItemDetails = true;
                if (_editLayoutItem == null) { return; }

                // Runs once before the combo is refilled so labels and lookup visibility match the
                // item. With the flag set, it does not write the source type.
                cbDetailSourceType_SelectedIndexChanged(null, null);
                // These assignments raise TextChanged, whose handlers return at once because the
                // flag is set.
                txDetailSource.Text = _editLayoutItem.source;
                txDetailTabTitle.Text = _editLayoutItem.title;
                txDetailsAdditionParams.Text = _editLayoutItem.args;
                btSecurity.BackColor = btOK.BackColor;
                if (_editLayoutItem.security.Length > 0)
                {
                    btSecurity.BackColor = System.Drawing.Color.LightGreen;
                }

                Array sourceTypes = Enum.GetValues(typeof(galrarix.Query.Publish.LayoutItem.SourceType));
                cbDetailSourceType.Items.Clear();
                foreach (galrarix.Query.Publish.LayoutItem.SourceType itm in sourceTypes)
                {
                    if(itm == galrarix.Query.Publish.LayoutItem.SourceType.Other)
                    {
                        // "DashPage" is inserted as a string just before HypeLink, so the combo
                        // mixes strings and enum values. The handler therefore passes
                        // SelectedItem.ToString() to SourceTypeSet.
                        cbDetailSourceType.Items.Add("DashPage");
                    }
                    cbDetailSourceType.Items.Add(itm);
                }

                // Report is selected first, as the fallback for a source type that the switch does
                // not handle.
                cbDetailSourceType.SelectedItem = galrarix.Query.Publish.LayoutItem.SourceType.Report;
                switch (_editLayoutItem.sourceType)
                {
                    case galrarix.Query.Publish.LayoutItem.SourceType.Report:
                        cbDetailSourceType.SelectedItem = galrarix.Query.Publish.LayoutItem.SourceType.Report;
                        break;
                    case galrarix.Query.Publish.LayoutItem.SourceType.EntryForm:
                        cbDetailSourceType.SelectedItem = galrarix.Query.Publish.LayoutItem.SourceType.EntryForm;
                        break;
                    case galrarix.Query.Publish.LayoutItem.SourceType.Other:
                        if (_editLayoutItem.SourceTypeGet().Equals("DashPage", StringComparison.OrdinalIgnoreCase))
                        {
                            cbDetailSourceType.SelectedItem = "DashPage";
                        }
                        else
                        {
                            cbDetailSourceType.SelectedItem = galrarix.Query.Publish.LayoutItem.SourceType.Other;
                        }
                        break;
                }

                // Runs a second time now that the combo shows the item's type. With the flag set,
                // it only relabels the source field and sets the lookup and media-type visibility.
                cbDetailSourceType_SelectedIndexChanged(null, null);

                cbDetailMediaType.Items.Clear();
                foreach (string type in _editLayoutItem.ReportTypeListGet())
                {
                    cbDetailMediaType.Items.Add(type);
                }

                // Media types are the strings from ReportTypeListGet, and selection uses the same
                // string form.
                cbDetailMediaType.SelectedItem = _editLayoutItem.ReportTypeGet(true);
                cbDetailMediaType_SelectedIndexChanged(null, null);

                // The tab title field is shown only in Tabs style, where OK requires a title for
                // every item.
                lbTabTitle.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Tab;
                txDetailTabTitle.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Tab;

                // Span Columns only matters on a dashboard with more than one column.
                ckDetailSpanColumns.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard && _layout.columnCount > 1 ;
                ckDetailSpanColumns.Checked = _editLayoutItem.spanColumns;

                ckDetailsPromptingOnly.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard;
                ckDetailsPromptingOnly.Checked = _editLayoutItem.promptOnly;

                ckDetailDisplayOnSubmit.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard;
                ckDetailUseRowSelectToRefresh.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard;

                ckDetailDisplayOnSubmit.Checked = _editLayoutItem.onSubmit;
                ckDetailUseRowSelectToRefresh.Checked = _editLayoutItem.rowSelect;
                spDetailUseRowSelectToRefreshLevel.Value = _editLayoutItem.rowSelectLevel;
                // The level spinner is usable only while row selection is ticked, matching what
                // ckDetailUseRowSelectToRefresh_CheckedChanged does on a user change.
                spDetailUseRowSelectToRefreshLevel.Enabled = ckDetailUseRowSelectToRefresh.Checked;

                // The group is enabled only after its controls hold the item's values, so the user
                // never edits a half-loaded item.
                gpDetails.Enabled = true;

                ckPromptHide.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard;
                ckPromptHide.Checked = false;
                // Both prompt checkboxes are derived from the argument string, case-insensitively,
                // with value 1 or Y.
                if (_editLayoutItem.args.ToLower().Contains("promptSuppress=1".ToLower()) ||
                    _editLayoutItem.args.ToLower().Contains("promptSuppress=Y".ToLower()))
                {
                    ckPromptHide.Checked = true;
                }

                ckPromptingSubmitByDefault.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard; 
                ckPromptingSubmitByDefault.Checked = false;
                if (_editLayoutItem.args.ToLower().Contains("promptSubmitByDefault=1".ToLower()) ||
                    _editLayoutItem.args.ToLower().Contains("promptSubmitByDefault=Y".ToLower()))
                {
                    ckPromptingSubmitByDefault.Checked = true;
                }

                ckDetailShowScrollBar.Checked = _editLayoutItem.showScrollBars;
                // Both width spinners and the zoom controls are reset here, so the option chosen
                // below decides which spinner ends up enabled.
                spDetailSizeWidthPixel.Enabled = false;
                spDetailSizeWidthPercentage.Enabled = false;
                ckDetailZoomAll.Checked = false;
                spDetailZoomAll.Enabled = false;
                // Reset before loading so an item without zoom shows 1 rather than the previous
                // item's value.
                spDetailZoomAll.Value = 1;

                if (_editLayoutItem.zoom > 0 && _editLayoutItem.zoom != 1)
                {
                    ckDetailZoomAll.Checked = true;
                    spDetailZoomAll.Enabled = true;
                    // The spinner accepts 0.3 to 5; setting a value outside that range throws.
                    spDetailZoomAll.Value = Data.ValDecimal(_editLayoutItem.zoom);
                }

                if (_editLayoutItem.width < 0)
                {
                    opWidthAsPercentage.Checked = true;
                    spDetailSizeWidthPercentage.Enabled = true;
                    try
                    {
                        int percenty = Math.Abs(_editLayoutItem.width);
                        // Only 1–100 is loaded into the percentage spinner. Other values leave the
                        // spinner as it was, though the percentage option is still chosen.
                        if (percenty >= 1 && percenty <= 100)
                        {
                            spDetailSizeWidthPercentage.Value = percenty;
                        }
                    }
                    catch
                    {}
                }
                else
                {
                    // A positive width selects the pixel option. A value the spinner cannot hold
                    // throws and leaves the spinner as it was, while the option is still chosen.
                    if (_editLayoutItem.width > 0)
                    {
                        opWidthInPixels.Checked = true;
                        spDetailSizeWidthPixel.Enabled = true;
                        try
                        {
                            spDetailSizeWidthPixel.Value = _editLayoutItem.width;
                        }
                        catch
                        {}
                    }
                    else
                    {
                        opWidthAuto.Checked = true;
                    }
                }

                // A height of 0 or less ticks Auto and disables the spinner. A positive height
                // clears Auto and enables it.
                ckDetailSizeHeightAuto.Checked = !(_editLayoutItem.height > 0);
                spDetailSizeHeight.Enabled = !ckDetailSizeHeightAuto.Checked;
                try 
                {
                    if (_editLayoutItem.height <= 0)
                    {
                        // 380 is only a starting height shown while Auto is ticked; it is stored
                        // only when Auto is cleared.
                        spDetailSizeHeight.Value = 380;
                    }
                    else
                    {
                        spDetailSizeHeight.Value = _editLayoutItem.height;
                    }
                }
                catch
                {}

                // Outside display mode this also rebuilds _layout.items from the rows when the
                // style is Dashboard.
                DisplayPreview();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayItemDetails = false;
            }
        }

        /// <summary>
        /// Empties the detail fields and disables the group after a row is deleted. It runs under
        /// _displayItemDetails, so the cleared values reach no item.
        /// </summary>
        private void DisplayClear()
        {
            try
            {
                // Called after a delete. With the flag set, clearing the controls writes into no
                // item.
                _displayItemDetails = true;
                gpDetails.Enabled = false;
                txDetailSource.Text = "";
                txDetailTabTitle.Text = "";
                ckDetailSpanColumns.Checked = false;
                ckDetailsPromptingOnly.Checked = false;
                txDetailTabTitle.Text = "";
                cbDetailMediaType.Items.Clear();

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayItemDetails = false;
            }
        }

        /// <summary>
        /// Appends a new report item at the end of the list and selects it, so its details open for
        /// editing at once.
        /// </summary>
        private void cmAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // A new item starts as a raw report pointing at this publish item's own code.
                galrarix.Query.Publish.LayoutItem item = new galrarix.Query.Publish.LayoutItem(galrarix.Query.Publish.LayoutItem.SourceType.Report,
                    galrarix.Query.Publish.LayoutItem.ReportType.Default,
                    _publishItem.codeUnique);

                ListViewItem row = new ListViewItem();
                if (lvLayoutItems.Items.Count == 0)
                {
                    // The first item spans all columns by default.
                    item.spanColumns = true;
                }
                if (_layout.style == galrarix.Query.Publish.Layout.Style.Tab)
                {
                    item.title = _publishItem.title;
                    // Tabs style requires a title at OK, so an empty one gets placeholder text.
                    if (item.title.Length == 0)
                    {
                        item.title = "Tab title goes here";
                    }
                }
                // The row is filled before it is added, so its own preview redraw does not include
                // it yet. Selecting it below runs DisplayDetails, whose DisplayPreview call does
                // include it.
                SetDetailsRow(row, item);
                lvLayoutItems.Items.Add(row);
                // Selecting raises ItemSelectionChanged, which loads the new item into the
                // details.
                row.Selected = true;

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Removes the selected row, and with it the row's item, from the list. _layout.items loses
        /// the item when DisplayPreview or OK next rebuilds it from the rows.
        /// </summary>
        private void cmDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvLayoutItems.SelectedItems.Count < 1)
                {
                    return;
                }

                object item = lvLayoutItems.SelectedItems[0].Tag;

                int itemIndex = lvLayoutItems.SelectedItems[0].Index;

                lvLayoutItems.Items.RemoveAt(itemIndex);
                DisplayClear();

                // After a delete the last row is selected, not the neighbour of the removed one.
                if (lvLayoutItems.Items.Count >= 1) lvLayoutItems.Items[lvLayoutItems.Items.Count - 1].Selected = true;

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Moves the selected row one place up. Nothing happens when there are fewer than two rows,
        /// no row is selected, or the first row is selected.
        /// </summary>
        private void cmMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvLayoutItems.Items.Count <= 1)
                {
                    return;
                }

                if (lvLayoutItems.SelectedItems.Count < 1)
                {
                    return;
                }

                ListViewItem currentRow = lvLayoutItems.SelectedItems[0];

                int index = currentRow.Index;
                if (index == 0) { return; }

                // Remove then Insert one place earlier moves the row up. _layout.items follows
                // this order when OK rebuilds it.
                lvLayoutItems.Items.Remove(currentRow);
                lvLayoutItems.Items.Insert(index - 1, currentRow);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Moves the selected row one place down, for example from index 2 to 3. Nothing happens
        /// when there are fewer than two rows, no row is selected, or the last row is selected.
        /// </summary>
        private void cmMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvLayoutItems.Items.Count <= 1)
                {
                    return;
                }

                if (lvLayoutItems.SelectedItems.Count < 1)
                {
                    return;
                }

                if (lvLayoutItems.SelectedItems[0].Index == lvLayoutItems.Items.Count - 1)
                {
                    return;
                }

                ListViewItem row = lvLayoutItems.SelectedItems[0];

                int index = row.Index;
                lvLayoutItems.Items.Remove(row);
                // Inserting at the old index plus one places the row after the row that used to
                // follow it.
                lvLayoutItems.Items.Insert(index + 1, row);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txDetailSource_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Shared pattern for detail fields: ignore changes made while loading details or
                // with no row selected, store the value on the edited item, then refresh the row
                // text and preview.
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }
                // The stored source is trimmed while the text box keeps what was typed. For
                // example, " ABC " stores "ABC".
                _editLayoutItem.source = txDetailSource.Text.Trim();
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txDetailTabTitle_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }
                // The tab title is stored trimmed in the same way. OK then rejects a title that is
                // blank in Tabs style.
                _editLayoutItem.title = txDetailTabTitle.Text.Trim();
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// Stores the chosen media type through ReportTypeSet, passing the combo string as
        /// ReportTypeListGet listed it.
        /// </summary>
        private void cbDetailMediaType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }
                _editLayoutItem.ReportTypeSet(cbDetailMediaType.SelectedItem.ToString());
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores Span Columns on the item. For reports and dashboard pages in Dashboard style, the
        /// summary then shows ColumnsSpanDisplay.
        /// </summary>
        private void ckDetailSpanColumns_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }
                _editLayoutItem.spanColumns = ckDetailSpanColumns.Checked;
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores Display On Submit on the item. For reports and dashboard pages in Dashboard
        /// style, the summary then gains the SubmitDataRequest text.
        /// </summary>
        private void ckDetailDisplayOnSubmit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }
                _editLayoutItem.onSubmit = ckDetailDisplayOnSubmit.Checked;
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the whole argument string, trimmed. The prompt checkboxes rewrite this text box,
        /// and this handler then stores their result on the item.
        /// </summary>
        private void txDetailsAdditionParams_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }
                _editLayoutItem.args = txDetailsAdditionParams.Text.Trim();
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Applies a style change to _layout, then sets which top-level controls the style shows
        /// and reloads the details for the selected item. When Display calls it in display mode,
        /// only the visibility part runs.
        /// </summary>
        private void cbStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Display calls this with the display flag set only to update visibility; only a
                // user change writes the style.
                if (!_displayMode)
                {
                    _layout.style = (galrarix.Query.Publish.Layout.Style)cbStyle.SelectedItem;
                    DisplayPreview();
                }

                // The column count and row-select level controls are shown only in Dashboard
                // style, and the orientation controls only in Tabs style.
                spColumns.Enabled = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard;
                lbColumns.Enabled = _layout.style == galrarix.Query.Publish.Layout.Style.Dashboard;
                spColumns.Visible = spColumns.Enabled;
                lbColumns.Visible = lbColumns.Enabled;
                spDetailUseRowSelectToRefreshLevel.Visible = spColumns.Enabled;
                lbDetailUseRowSelectToRefreshLevel.Visible = spColumns.Enabled;

                lbTabOrientation.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Tab;
                cbTabOrientation.Visible = _layout.style == galrarix.Query.Publish.Layout.Style.Tab;

                if (lvLayoutItems.SelectedItems.Count > 0 && _editLayoutItem != null)
                {
                    // Reloaded because which detail controls are shown depends on the style.
                    DisplayDetails();
                }

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Writes the chosen tab orientation into _layout and redraws the preview. Display's call
        /// in display mode writes nothing.
        /// </summary>
        private void cbTabOrientation_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_displayMode)
                {
                    _layout.orientation = (galrarix.Query.Publish.Layout.Orientation)cbTabOrientation.SelectedItem;
                    DisplayPreview();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Fills the source field from a lookup that suits the item's source type. Reports get a
        /// publisher code, dashboard pages get a dashboard page code, and plain links get custom
        /// HTML inserted at the caret.
        /// </summary>
        private void btCodeLookup_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Query.Command.Item queryItem;

                switch (_editLayoutItem.sourceType)
                {
                    case galrarix.Query.Publish.LayoutItem.SourceType.Report:
                        queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "System", "Publisher");
                        queryItem.serviceCode = _serviceCode;
                        // Identity query on System/Publisher filtered by /UniqueCode equal to the
                        // typed code. The chosen code comes back as the table name. Writing it to
                        // the text box raises TextChanged, which stores it on the item.
                        queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.Equal));
                        queryItem.filter.items[0].items.Add(new galrarix.Query.Command.FilterValue(txDetailSource.Text.Trim()));
                        // The query is passed by reference to Validate at Resolve level, and the
                        // resolved item is what the lookup window then displays.
                        _gateway.query.Validate(_userSessionID, ref queryItem, galrarix.Query.ValidLevel.Resolve, galrarix.Query.ValidDetails.None);
                        galrarix.Windows.Lookup.Generic lk = new galrarix.Windows.Lookup.Generic(_gateway);
                        // The source is replaced only when Display returns true. The chosen value
                        // is then read back from the first filter item.
                        if (lk.Display(_userSessionID, queryItem, 0, galrarix.Windows.Lookup.Generic.DisplayMode.Auto))
                        {
                            string tableName;
                            string fieldName;
                            string fieldValue;
                            string productCode;
                            galrarix.Query.Library.Filter.GetDisplayWindowValues(queryItem.filter.items[0], queryItem.mode, out tableName, out fieldName, out fieldValue, out productCode);
                            txDetailSource.Text = tableName;
                        }
                        break;
                    case galrarix.Query.Publish.LayoutItem.SourceType.Other:
                        if (_editLayoutItem.SourceTypeGet().Equals("DashPage", StringComparison.OrdinalIgnoreCase))
                        {
                            // Same lookup against System/DashPage, but without a service code.
                            queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "System", "DashPage");
                            queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.Equal));
                            queryItem.filter.items[0].items.Add(new galrarix.Query.Command.FilterValue(txDetailSource.Text.Trim()));
                            _gateway.query.Validate(_userSessionID, ref queryItem, galrarix.Query.ValidLevel.Resolve, galrarix.Query.ValidDetails.None);
                            galrarix.Windows.Lookup.Generic lk2 = new galrarix.Windows.Lookup.Generic(_gateway);
                            if (lk2.Display(_userSessionID, queryItem, 0, galrarix.Windows.Lookup.Generic.DisplayMode.Auto))
                            {
                                string tableName;
                                string fieldName;
                                string fieldValue;
                                string productCode;
                                galrarix.Query.Library.Filter.GetDisplayWindowValues(queryItem.filter.items[0], queryItem.mode, out tableName, out fieldName, out fieldValue, out productCode);
                                txDetailSource.Text = tableName;
                            }
                        }
                        else
                        {
                            // Plain links use the custom HTML reference list, with the window
                            // caption as its title.
                            Lookup.Reference d3 = new Lookup.Reference(this.Text, Lookup.Reference.Category.CustomHtml, _localization);
                            if (d3.ShowDialog() == DialogResult.OK)
                            {
                                // Inserts at the caret, replacing any selection, then puts the
                                // caret after the inserted text. For example, caret 5 and an
                                // 8-character result leave the caret at 13.
                                int p = txDetailSource.SelectionStart;
                                txDetailSource.SelectedText = d3.result;
                                txDetailSource.SelectionStart = p + d3.result.Length;
                                txDetailSource.SelectionLength = 0;
                            }
                            d3 = null;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayItemDetails = false;
            }
        }


        /// <summary>
        /// Writes the column count to _layout as the spinner changes, redraws the preview and
        /// reloads the details. Display's own spinner update is ignored through the display flag.
        /// </summary>
        private void spColumns_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode) { return; }

                _layout.columnCount = Data.ValInt(spColumns.Value);

                DisplayPreview();


                if (lvLayoutItems.SelectedItems.Count > 0 && _editLayoutItem != null)
                {
                    // Span Columns visibility depends on the column count, so the details are
                    // reloaded.
                    DisplayDetails();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the pixel spinner as a positive width, which is the pixel form of the sign rule
        /// that GetDetailsText reads.
        /// </summary>
        private void spDetailSizeWidth_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails) { return; }

                _editLayoutItem.width = Data.ValInt(spDetailSizeWidthPixel.Value);
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }



        /// <summary>
        /// Sets the item's height from the Auto checkbox. For example, clearing Auto with the
        /// spinner at 380 stores 380, and ticking it again stores 0.
        /// </summary>
        private void ckDetailSizeHeightAuto_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails) { return; }

                // Unticking Auto stores the spinner value at once; ticking it stores 0 for
                // automatic.
                if (ckDetailSizeHeightAuto.Checked == false)
                {
                    _editLayoutItem.height = Data.ValInt(spDetailSizeHeight.Value);
                    spDetailSizeHeight.Enabled = true;
                }
                else
                {
                    spDetailSizeHeight.Enabled = false;
                    _editLayoutItem.height = 0;
                }
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the spinner as a positive pixel height and refreshes the row summary.
        /// </summary>
        private void spDetailSizeHeight_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails) { return; }

                _editLayoutItem.height = Data.ValInt(spDetailSizeHeight.Value);
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the scroll-bar flag. When it is set, the summary gains the ScrollBarsShow text.
        /// </summary>
        private void ckDetailShowScrollBar_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails) { return; }

                _editLayoutItem.showScrollBars = ckDetailShowScrollBar.Checked;
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }



        /// <summary>
        /// Sets the source label, lookup button and media-type visibility for _editLayoutItem's
        /// source type. DisplayDetails calls it with the flag set, for the visibility only. A user
        /// choice also writes the type into the item and refreshes the row.
        /// </summary>
        private void cbDetailSourceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Media type is shown only for reports; every other branch hides it.
                cbDetailMediaType.Visible = true;
                lbDetailMediaType.Visible = true;

                if (!_displayItemDetails)
                {
                    // Only a user choice writes the source type, passed as text: either the
                    // "DashPage" string or an enum name.
                    _editLayoutItem.SourceTypeSet(cbDetailSourceType.SelectedItem.ToString());
                }

                // The switch reads the type back from the item, so after SourceTypeSet the labels
                // follow the stored type rather than the combo text.
                switch (_editLayoutItem.sourceType)
                {
                    case galrarix.Query.Publish.LayoutItem.SourceType.Report:
                        lbDetailSource.Text = LanguageTextGet("ReportCode");
                        btDetailSourceLookup.Visible = true;
                        break;
                    case galrarix.Query.Publish.LayoutItem.SourceType.EntryForm:
                        lbDetailSource.Text = LanguageTextGet("EntryFormCode");
                        btDetailSourceLookup.Visible = true;
                        cbDetailMediaType.Visible = false;
                        lbDetailMediaType.Visible = false;
                        break;
                    case galrarix.Query.Publish.LayoutItem.SourceType.Other:
                        if (_editLayoutItem.SourceTypeGet().Equals("DashPage", StringComparison.OrdinalIgnoreCase))
                        {
                            lbDetailSource.Text = "Dashboard Page";
                            btDetailSourceLookup.Visible = true;
                            cbDetailMediaType.Visible = false;
                            lbDetailMediaType.Visible = false;
                        }
                        else
                        {
                            lbDetailSource.Text = LanguageTextGet("UrlLink");
                            btDetailSourceLookup.Visible = true;
                            cbDetailMediaType.Visible = false;
                            lbDetailMediaType.Visible = false;
                        }
                        break;
                }

                if (!_displayItemDetails)
                {
                    // The row is refreshed only for a user change, not while details are loading.
                    SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Inserts a chosen data reference into the layout title at the caret. txTitle_TextChanged
        /// then stores the new title in _layout.
        /// </summary>
        private void btTitleLookup_Click(object sender, EventArgs e)
        {
            try
            {
                Lookup.Reference d = new Lookup.Reference(LanguageTextGet("DataReferences"), _publishItem.queryItem, _localization);
                d._category = Lookup.Reference.Category.TitleExtended;
                if (d.ShowDialog() == DialogResult.OK)
                {
                    int p = txTitle.SelectionStart;
                    txTitle.SelectedText = d.result;
                    txTitle.SelectionStart = p + d.result.Length;
                    txTitle.SelectionLength = 0;
                }
                d = null;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the title as typed, minus trailing spaces. OK stores it again in the same form.
        /// </summary>
        private void txTitle_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode) { return; }
                _layout.title = txTitle.Text.TrimEnd();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens a font dialog on the stored title font and colour, and stores the chosen name,
        /// size and colour in _layout.titleFormat. Cancelling the dialog leaves the format
        /// unchanged.
        /// </summary>
        private void cmtTitleFormat_Click(object sender, EventArgs e)
        {
            try
            {
                string family = _layout.titleFormat.fontName;
                if (family.Length == 0)
                {
                    family = "Arial";
                }
                float size = _layout.titleFormat.fontSize;
                // With no stored format the dialog opens on Arial 20; sizes of 3 or less count as
                // unset.
                if (size <= 3f)
                {
                    size = 20;
                }

                System.Drawing.Color color = System.Drawing.Color.Black;
                if (_layout.titleFormat.foreColor.Length > 0)
                {
                    try
                    {
                        // A colour text that FromHtml cannot parse leaves the dialog colour black.
                        color = System.Drawing.ColorTranslator.FromHtml(_layout.titleFormat.foreColor);
                    }
                    catch { }
                }
                Font font = new Font(family, size);
                fontDialog1.Color = color;
                fontDialog1.Font = font;
                fontDialog1.ShowColor = true;
                if (fontDialog1.ShowDialog() != DialogResult.OK) { return; }

                _layout.titleFormat.fontName = fontDialog1.Font.Name;
                _layout.titleFormat.fontSize = fontDialog1.Font.Size;
                // Sizes below 3 or from 20 to 20.9 are stored as 0, the default. For example,
                // choosing 20 stores 0, which reopens as 20.
                if (_layout.titleFormat.fontSize < 3 || (_layout.titleFormat.fontSize >= 20 && _layout.titleFormat.fontSize <= 20.9))
                {
                    _layout.titleFormat.fontSize = 0;
                }

                try
                {
                    // The colour is stored as HTML text: a known colour name or #RRGGBB.
                    _layout.titleFormat.foreColor = System.Drawing.ColorTranslator.ToHtml(fontDialog1.Color);
                }
                catch{}

                // The tooltip shows the stored size, so a size stored as 0 reads as 0.
                toolTip1.SetToolTip(cmtTitleFormat, LanguageTextGet("Font") + ":" + _layout.titleFormat.fontName + " " + LanguageTextGet("SizeDisplay") + ":" + _layout.titleFormat.fontSize);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Writes the alignment into _layout.titleFormat, except while Display is loading it.
        /// </summary>
        private void cbTitleAlign_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_displayMode) { _layout.titleFormat.align = (galrarix.Query.Publish.FormatText.Alignment)cbTitleAlign.SelectedItem; }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void lbTitleAlignment_Click(object sender, EventArgs e)
        {
        }

        private void gpGeneral_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only enables or disables the font-size spinner. OK writes _layout.fontSize from this
        /// checkbox and the spinner.
        /// </summary>
        private void ckTabFontSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spTabFontSize.Enabled = !ckTabFontSize.Checked;
                if (ckTabFontSize.Checked == false)
                {
                    if (spTabFontSize.Value < 5)
                    {
                        spTabFontSize.Value = 12;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Only enables or disables the height spinner. OK reads this checkbox and the spinner to
        /// set _layout.height.
        /// </summary>
        private void ckTabSizeHeightAuto_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spTabSizeHeight.Enabled = !ckTabSizeHeightAuto.Checked;
                if (ckTabSizeHeightAuto.Checked == false)
                {
                    // The spinner's minimum is 0, so a zero height is replaced by 810 when Auto is
                    // cleared.
                    if (spTabSizeHeight.Value == 0)
                    {
                        spTabSizeHeight.Value = 810;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }



        /// <summary>
        /// Stores row select on the item and enables the level spinner to match.
        /// </summary>
        private void ckDetailUseRowSelectToRefresh_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }

                _editLayoutItem.rowSelect = ckDetailUseRowSelectToRefresh.Checked;
                spDetailUseRowSelectToRefreshLevel.Enabled = ckDetailUseRowSelectToRefresh.Checked;

                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the level as an integer. While row select is on, the summary shows it after
        /// TableRowSelectionShow.
        /// </summary>
        private void spDetailUseRowSelectToRefreshLevel_ValueChanged_1(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }

                _editLayoutItem.rowSelectLevel = Data.ValInt(spDetailUseRowSelectToRefreshLevel.Value);
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores prompting-only on the item. The summary shows it for reports in Dashboard style.
        /// </summary>
        private void ckDetailsPromptingOnly_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }

                _editLayoutItem.promptOnly = ckDetailsPromptingOnly.Checked;
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Spinner enablement is set before the guard, so it also follows the option while
        /// DisplayDetails loads an item. Only a user change stores a width of 0, which means
        /// automatic.
        /// </summary>
        private void opWidthAuto_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spDetailSizeWidthPercentage.Enabled = false;
                spDetailSizeWidthPixel.Enabled = false;

                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }
                
                _editLayoutItem.width = 0;
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch 
            {}
        }

        /// <summary>
        /// Enables the pixel spinner and stores its value as the width, through the pixel spinner
        /// handler.
        /// </summary>
        private void opWidthInPixels_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spDetailSizeWidthPercentage.Enabled = false;
                spDetailSizeWidthPixel.Enabled = true;

                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }

                // Reuses the spinner handler so the pixel value is stored as soon as the option is
                // picked.
                spDetailSizeWidth_ValueChanged(null, null);

                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch
            {}
        }

        /// <summary>
        /// Enables the percentage spinner and stores its value as a negative width.
        /// </summary>
        private void opWidthAsPercentage_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spDetailSizeWidthPercentage.Enabled = true;
                spDetailSizeWidthPixel.Enabled = false;

                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }

                // Reuses the spinner handler so the percentage is stored as soon as the option is
                // picked.
                spDetailSizeWidthPercentage_ValueChanged(null, null);
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch
            {}
        }

        private void spDetailSizeWidthPercentage_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails) { return; }

                // A percentage is stored as a negative width. For example, 75% becomes -75.
                _editLayoutItem.width = -Data.ValInt(spDetailSizeWidthPercentage.Value);
                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Adds or removes promptSuppress in the URL arguments text. For example,
        /// "a=1&amp;promptSuppress=Y" with the box cleared becomes "a=1", and "a=1" with the box
        /// ticked becomes "a=1&amp;promptSuppress=1".
        /// </summary>
        private void ckPromptHide_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails) { return; }

                string txtArgs = txDetailsAdditionParams.Text;
                // Existing promptSuppress parameters in the listed spellings with a leading & are
                // removed, then "&promptSuppress=1" is appended when ticked. Other spellings, or
                // one at the very start without &, stay in place.
                if (txtArgs.ToLower().Contains("promptSuppress".ToLower()))
                {
                    txtArgs = txtArgs.Replace("&promptSuppress=1", "")
                        .Replace("&promptsuppress=1", "")
                        .Replace("&promptSuppress=0", "")
                        .Replace("&promptSuppress=Y", "")
                        .Replace("&promptSuppress=y", "")
                        .Replace("&promptSuppress=N", "")
                        .Replace("&promptSuppress=n","");
                }

                if (ckPromptHide.Checked)
                {
                    txtArgs += "&promptSuppress=1";
                }

                // Text is written only when it changed. The resulting TextChanged stores the
                // arguments on the item and refreshes the row.
                if (!txtArgs.Equals(txDetailsAdditionParams.Text))
                {
                    txDetailsAdditionParams.Text = txtArgs;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Edits promptSubmitByDefault the same way. For example, "x=2" becomes
        /// "x=2&amp;promptSubmitByDefault=1" when the box is ticked, and clearing the box turns it
        /// back into "x=2".
        /// </summary>
        private void ckPromptingSubmitByDefault_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails) { return; }

                string txtArgs = txDetailsAdditionParams.Text;
                // Same rule as for promptSuppress: listed spellings with a leading & are removed,
                // then "&promptSubmitByDefault=1" is appended when ticked.
                if (txtArgs.ToLower().Contains("promptSubmitByDefault".ToLower()))
                {
                    txtArgs = txtArgs.Replace("&promptSubmitByDefault=1", "")
                        .Replace("&promptSubmitByDefault=1", "")
                        .Replace("&promptSubmitByDefault=0", "")
                        .Replace("&promptSubmitByDefault=Y", "")
                        .Replace("&promptSubmitByDefault=y", "")
                        .Replace("&promptSubmitByDefault=N", "")
                        .Replace("&promptSubmitByDefault=n", "");
                }

                if (ckPromptingSubmitByDefault.Checked)
                {
                    txtArgs += "&promptSubmitByDefault=1";
                }

                if (!txtArgs.Equals(txDetailsAdditionParams.Text))
                {
                    txDetailsAdditionParams.Text = txtArgs;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Inserts a data reference into the tab title at the caret. txDetailTabTitle_TextChanged
        /// then stores it on the item while a row is selected.
        /// </summary>
        private void btTabTitleLookup_Click(object sender, EventArgs e)
        {
            try
            {
                Lookup.Reference d = new Lookup.Reference(LanguageTextGet("DataReferences"), _publishItem.queryItem, _localization);
                d._category = Lookup.Reference.Category.TitleExtended;
                if (d.ShowDialog() == DialogResult.OK)
                {
                    int p = txDetailTabTitle.SelectionStart;
                    txDetailTabTitle.SelectedText = d.result;
                    txDetailTabTitle.SelectionStart = p + d.result.Length;
                    txDetailTabTitle.SelectionLength = 0;
                }
                d = null;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Inserts a data reference into the URL arguments at the caret. The arguments handler then
        /// stores the whole text on the item.
        /// </summary>
        private void btUrlParamLookup_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Windows.Lookup.Reference d = new galrarix.Windows.Lookup.Reference(LanguageTextGet("DataReferences"), _publishItem.queryItem, _localization);
                d._category = galrarix.Windows.Lookup.Reference.Category.TitleExtended;
                if (d.ShowDialog() == DialogResult.OK)
                {
                    int p = txDetailsAdditionParams.SelectionStart;
                    txDetailsAdditionParams.SelectedText = d.result;
                    txDetailsAdditionParams.SelectionStart = p + d.result.Length;
                    txDetailsAdditionParams.SelectionLength = 0;
                }
                d = null;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the user restriction dialog on the item's current security string. On OK it stores
        /// the list the dialog returns and refreshes the row's suffix and button colour.
        /// </summary>
        private void btSecurity_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvLayoutItems.SelectedItems.Count < 1 || _editLayoutItem == null) { return; }

                string secLevel = _editLayoutItem.security;
                galrarix.Windows.Security.SecurityRestrictUsers lk = new galrarix.Windows.Security.SecurityRestrictUsers(_gateway, _userSessionID, _serviceCode, secLevel, _localization, false);
                if (lk.ShowDialog() == DialogResult.OK)
                {
                    // A non-empty security list adds the Security suffix to the row and turns the
                    // button green.
                    _editLayoutItem.security = lk._secureList;
                    SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Ticking or clearing the zoom box recalculates the item's zoom through
        /// spDetailZoomAll_ValueChanged, which stores 1 when the box is cleared.
        /// </summary>
        private void ckDetailZoomAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Disabled first; the zoom handler re-enables it when the box is ticked.
                spDetailZoomAll.Enabled = false;

                if (_displayItemDetails || lvLayoutItems.SelectedItems.Count < 1) { return; }

                spDetailZoomAll_ValueChanged(null, null);

                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch
            { }
        }

        /// <summary>
        /// Sets the zoom from the checkbox and spinner and refreshes the row. For example, ticked
        /// at 2 it stores 2. Cleared, it stores 1, which the summary omits.
        /// </summary>
        private void spDetailZoomAll_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayItemDetails) { return; }

                // 1 means no zoom. Values at or below 0.3 fall back to 1, so the spinner's minimum
                // 0.3 stores 1, while 0.4 stores 0.4.
                _editLayoutItem.zoom = 1;
                if(ckDetailZoomAll.Checked)
                {
                    spDetailZoomAll.Enabled = true;
                    _editLayoutItem.zoom = Data.ValFloat(spDetailZoomAll.Value);
                    if (_editLayoutItem.zoom <= .3)
                    {
                        _editLayoutItem.zoom = 1;
                    }
                }
                else
                {
                    spDetailZoomAll.Enabled = false;
                }

                SetDetailsRow(lvLayoutItems.SelectedItems[0], _editLayoutItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
