/*
 * A settings window edits one report page's display options and applies each change to the live
 * page and its data grid as the user makes it. The constructor keeps references to the tab
 * control, the report page, the page's grid and an optional localizer. Window_Loaded fills every
 * combo box and check box from the page's settings objects while _displayMode is set. Once
 * _displayMode is cleared, each control's handler writes its value back into those settings and,
 * for most of them, re-applies the grid appearance. Title editing goes through txTitle: its font,
 * colours and text are copied into the selected title item, and the page's title is refreshed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace galrarix.Wpf.Windows.QueryReport
{
    public partial class SettingsWindow : Window
    {
        /// <summary>
        /// Report page whose details.settings, details.title and queryItem objects are read at load
        /// and then changed in place by the handlers.
        /// </summary>
        public ReportPage _reportPage;

        /// <summary>
        /// Set for the whole of Window_Loaded so the change events raised while the controls are
        /// filled return early and write nothing back; it is cleared in a finally block, so it is
        /// cleared even if loading fails.
        /// </summary>
        bool _displayMode;

        public galrarix.Wpf.Windows.TabControl.TabControl _tabControl;
        /// <summary>
        /// Grid of the report page, taken once in the constructor; the appearance handlers pass it
        /// to each wrapper's Set.
        /// </summary>
        public Xceed.Wpf.DataGrid.DataGridControl _dgx;

        galrarix.Windows.Localization _localization;

        /// <summary>
        /// reportPage must not be null, because its grid is read here; localization may be null,
        /// and then the localization keys are shown as they are.
        /// </summary>
        public SettingsWindow(galrarix.Wpf.Windows.TabControl.TabControl tabControl, ReportPage reportPage, galrarix.Windows.Localization localization)
        {
            InitializeComponent();

            _tabControl = tabControl;
            _reportPage = reportPage;
            _dgx = reportPage.dgx;
            _localization = localization;
        }

        /// <summary>
        /// Returns the localized text for a key, or the key itself when no localizer was given.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        /// <summary>
        /// Without a localizer, p1 is added after a space, and TrimStart drops that space when p1
        /// is empty or null: ("Title", "2") gives "Title 2", and ("Title", "") gives "Title".
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null) return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Fills every control from the current settings in a fixed order, then the split-filter
        /// list; any exception is logged, and the controls after the failing step stay unfilled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Must be set before any SelectedItem or IsChecked assignment below, because those
                // raise the handlers that would otherwise push values back into the settings.
                _displayMode = true;

                txTabTitle.Text = _reportPage.tabHeader;

                // One entry for each TabDocking value; an entry is selected only when its enum
                // name matches the tab control's current Dock placement, ignoring case.
                foreach (var tabPosition in Enum.GetValues(typeof(ReportDetailsPack.TabDocking)))
                {
                    SettingsWindowTabDock _tabPosition = new SettingsWindowTabDock((ReportDetailsPack.TabDocking)tabPosition);
                    cbTabPosition.Items.Add(_tabPosition);
                    // Matching is by name, so a TabDocking value with no Dock member of the same
                    // name is listed but can never be preselected.
                    if (tabPosition.ToString().Equals(((System.Windows.Controls.TabControl)_tabControl).TabStripPlacement.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        cbTabPosition.SelectedItem = _tabPosition;
                    }
                }

                // The theme wrappers receive the same settings object the check boxes later
                // change, so calling Set on the selected theme again picks up those flags.
                foreach (var theme in Enum.GetValues(typeof(ReportDetailsSettings.Theme)))
                {
                    SettingsWindowTheme _theme = new SettingsWindowTheme(_reportPage.details.settings, (ReportDetailsSettings.Theme)theme);
                    cbAppearanceTheme.Items.Add(_theme);
                    if ((ReportDetailsSettings.Theme)theme == _reportPage.details.settings.theme)
                    {
                        cbAppearanceTheme.SelectedItem = _theme;
                    }
                }

                foreach (var view in Enum.GetValues(typeof(ReportDetailsSettings.View)))
                {
                    SettingsWindowView _view = new SettingsWindowView((ReportDetailsSettings.View)view);
                    cbAppearanceView.Items.Add(_view);
                    if ((ReportDetailsSettings.View)view == _reportPage.details.settings.view)
                    {
                        cbAppearanceView.SelectedItem = _view;
                    }
                }

                // These assignments raise no Click events, so the check-box handlers do not run
                // during load.
                ckGroupingShow.IsChecked = _reportPage.details.settings.showGroupings;
                ckAlternatingRows.IsChecked = _reportPage.details.settings.alternatingRows;
                ckColumnFilteringShow.IsChecked = _reportPage.details.settings.allowColumnFiltering;

                // Creates the columns list when it is missing; ckColumnAutoResize_Click relies on
                // it existing and does not check it again.
                if (_reportPage.details.settings.columns == null) _reportPage.details.settings.columns = new ReportDetailsSettingsColumnList();
                ckColumnAutoResize.IsChecked = _reportPage.details.settings.columns.mode == ReportDetailsSettingsColumnList.ColumnResizeMode.Auto;

                // Defaults are created only when the title has no items at all; an existing list,
                // even one with blank texts, is kept as it is.
                if (_reportPage.details.title.items.Count == 0) _reportPage.details.title.CreateDefaultsIfRequired();
                SettingsWindowTitleItem _firstItem = null;
                cbTitlePosition.Items.Clear();
                foreach (var item in _reportPage.details.title.items)
                {
                    SettingsWindowTitleItem _title = new SettingsWindowTitleItem(item);
                    if (_firstItem == null) _firstItem = _title;
                    cbTitlePosition.Items.Add(_title);
                    // The first item whose text is not blank after trimming is preselected; for
                    // example, items with texts "", "Sales", "Q1" select "Sales". Each selection
                    // raises cbTitlePosition_SelectionChanged, which loads that item into txTitle.
                    if (item.text.Trim().Length > 0)
                    {
                        if (cbTitlePosition.SelectedItem == null) cbTitlePosition.SelectedItem = _title;
                    }
                }
                // When every text is blank, the first item is used instead; if the list is still
                // empty, nothing is selected.
                if (cbTitlePosition.SelectedItem == null) cbTitlePosition.SelectedItem = _firstItem;

                // Captions are set after the data controls, so an exception above leaves the
                // design-time captions in place.
                Title = LanguageTextGet("DataSettings");
                gpTabs.Header = LanguageTextGet("ReportTabs");
                grAppearance.Header = LanguageTextGet("ReportAppearance");
                groupBox1.Header = LanguageTextGet("Title");
                gpOptions.Header = LanguageTextGet("Options");

                tabGeneral.Header = LanguageTextGet("GeneralInformation");
                tabAdvanced.Header = LanguageTextGet("SettingsAdvanced");
                lbExtractDataOption.Content = LanguageTextGet("ReportExtractMode");
                label1.Content = LanguageTextGet("SplitCreateBasedOnFilter");
                lbTabPosition.Content = LanguageTextGet("ItemPosition");
                lbTabTitle.Content = LanguageTextGet("Title");
                lbTitlePosition.Content = LanguageTextGet("ItemPosition");
                lbReferenceTags.Content = LanguageTextGet("DataReferences");
                btClose.Content = LanguageTextGet("ButtonClose");
                btHelp.Content = LanguageTextGet("ButtonHelp");
                lbAppearanceView.Content = LanguageTextGet("ReportAppearanceView");
                lbAppearanceTheme.Content = LanguageTextGet("ReportAppearanceTheme");
                btTitleFont.Content = LanguageTextGet("Font");
                btTitleBackColor.Content = LanguageTextGet("ColourBackground");
                ckGroupingShow.Content = LanguageTextGet("OutputGroupingShow");
                ckAlternatingRows.Content = LanguageTextGet("TableAlternatingRows");
                ckColumnFilteringShow.Content = LanguageTextGet("TableColumnFilteringShow");
                ckColumnAutoResize.Content = LanguageTextGet("TableColumnAutoResize");

                // Entry 0 has an empty tag and acts as the "select one" prompt;
                // cbReference_SelectionChanged ignores empty tags and returns to this entry after
                // each insertion.
                cbReference.Items.Clear();
                cbReference.Items.Add(new SettingsReferenceItem("", "(" + LanguageTextGet("ItemSelectAn") + ")"));
                cbReference.Items.Add(new SettingsReferenceItem("{*User}", LanguageTextGet("UserName")));
                cbReference.Items.Add(new SettingsReferenceItem("{*UserDesc}", LanguageTextGet("UserDescription")));
                cbReference.Items.Add(new SettingsReferenceItem("{*UserEmail}", LanguageTextGet("Email")));
                cbReference.Items.Add(new SettingsReferenceItem("{*Date}", LanguageTextGet("Date")));
                cbReference.Items.Add(new SettingsReferenceItem("{*DateTime}", LanguageTextGet("DateTime")));
                cbReference.Items.Add(new SettingsReferenceItem("{*Date[yyyy-MM-dd]}", LanguageTextGet("Date") + " - " + LanguageTextGet("FormatCustom")));
                cbReference.Items.Add(new SettingsReferenceItem("{*Date[yy]}", LanguageTextGet("Year")));
                cbReference.Items.Add(new SettingsReferenceItem("{*Date[MMM]}", LanguageTextGet("Month")));
                cbReference.Items.Add(new SettingsReferenceItem("{*Date[dd]}", LanguageTextGet("Day")));
                cbReference.Items.Add(new SettingsReferenceItem("{*Time}", LanguageTextGet("Time")));
                cbReference.Items.Add(new SettingsReferenceItem("{*Time[HH:mm:ss]}", LanguageTextGet("Time") + " - " + LanguageTextGet("FormatCustom")));

                // Numbered filter slots run from 1 to the filter count, with at least one slot
                // even when there are no filters.
                int _filterCount = _reportPage.queryItem.filter.items.Count;
                if (_filterCount <= 0) _filterCount = 1;

                // Each named filter gets "from" and "to" tags that refer to it by name, in the
                // form {*Filter[@name]} and {*Filter[@name]2}.
                for (int i = 0; i < _reportPage.queryItem.filter.items.Count; i++)
                {
                    if (_reportPage.queryItem.filter.items[i].name.Length > 0)
                    {
                        cbReference.Items.Add(new SettingsReferenceItem("{*Filter[@" + _reportPage.queryItem.filter.items[i].name + "]}", "Filter[@" + _reportPage.queryItem.filter.items[i].name + "] " + LanguageTextGet("FilterValuesFrom")));
                        cbReference.Items.Add(new SettingsReferenceItem("{*Filter[@" + _reportPage.queryItem.filter.items[i].name + "]2}", "Filter[@" + _reportPage.queryItem.filter.items[i].name + "2] " + LanguageTextGet("FilterValuesTo")));
                    }
                }
                // A numbered slot is skipped when the filter at that position has a name, because
                // it is already listed by name. For example, with filters named "Region", "" and
                // "Year", only Filter[2] gets numbered tags; with no filters, Filter[1] is still
                // listed.
                for (int i = 1; i <= _filterCount; i++)
                {
                    if ((i - 1) < _reportPage.queryItem.filter.items.Count && _reportPage.queryItem.filter.items[i - 1].name.Length > 0)
                        continue;

                    cbReference.Items.Add(new SettingsReferenceItem("{*Filter[" + i.ToString() + "]}", "Filter[" + i.ToString() + "] " + LanguageTextGet("DataValues")));
                    cbReference.Items.Add(new SettingsReferenceItem("{*Filter[" + i.ToString() + "].Value[1]}", "Filter[" + i.ToString() + "] " + LanguageTextGet("FilterValuesFrom")));
                    cbReference.Items.Add(new SettingsReferenceItem("{*Filter[" + i.ToString() + "].Value[2]}", "Filter[" + i.ToString() + "] " + LanguageTextGet("FilterValuesTo")));
                }

                // Selecting index 0 here, while _displayMode is set, shows the prompt without
                // inserting anything; the items added after it are appended below the prompt.
                cbReference.SelectedIndex = 0;

                cbReference.Items.Add(new SettingsReferenceItem("{*Company.Name}", "Company Name"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.Email}", "Company Email"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.Phone}", "Company Phone"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.Fax}", "Company Fax"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.WebSite}", "Company Web Site"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.Address1}", "Company Address 1"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.Address2}", "Company Address 2"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.City}", "Company City"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.State}", "Company State"));
                cbReference.Items.Add(new SettingsReferenceItem("{*Company.Country}", "Company Country"));

                // Each extract mode is shown by its enum name, and the mode stored in the settings
                // is preselected.
                var _values = Enum.GetValues(typeof(ReportDetailsSettings.ExtractMode));
                cbExtractMode.Items.Clear();
                foreach (var mode in _values)
                {
                    SettingsExtractMode _extractMode = new SettingsExtractMode((ReportDetailsSettings.ExtractMode)mode, ((ReportDetailsSettings.ExtractMode)mode).ToString());
                    cbExtractMode.Items.Add(_extractMode);
                    if ((ReportDetailsSettings.ExtractMode)mode == _reportPage.details.settings.extractMode)
                    {
                        cbExtractMode.SelectedItem = _extractMode;
                    }
                }

                // Runs while _displayMode is still set, so filling the split list does not
                // overwrite splitOnFilterName.
                DisplaySplitFilter();
            }
            catch (Exception ex)
            {
                // Errors are reported with the type and method name and then swallowed; the window
                // stays open, partly filled.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // Always cleared, so the handlers work after load even when loading failed.
                _displayMode = false;
            }
        }

        private void DisplaySplitFilter()
        {
            try
            {
                cbSplitOnFilter.Items.Clear();
                cbSplitOnFilter.Items.Add("<none>");

                if (_reportPage.queryItem != null)
                {
                    foreach (var item in _reportPage.queryItem.filter.items)
                    {
                        if (item.name.Length == 0)
                            continue;

                        cbSplitOnFilter.Items.Add(item.name);
                    }
                    cbSplitOnFilter.SelectedItem = cbSplitOnFilter.Items[0];

                    if (_reportPage.details.settings.splitOnFilterName.Length > 0)
                    {
                        foreach (var item in cbSplitOnFilter.Items)
                        {
                            if (item.ToString().Equals(_reportPage.details.settings.splitOnFilterName, StringComparison.OrdinalIgnoreCase))
                            {
                                cbSplitOnFilter.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Maps the chosen TabDocking to the matching Dock on the WPF tab control; a value with no
        /// case below leaves the placement unchanged.
        /// </summary>
        private void cbTabPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_displayMode) return;

                // The SelectedItem cast throws if nothing is selected, and the exception is then
                // logged by the catch.
                switch (((SettingsWindowTabDock)cbTabPosition.SelectedItem).dock)
                {
                    case ReportDetailsPack.TabDocking.Top: ((System.Windows.Controls.TabControl)_tabControl).TabStripPlacement = System.Windows.Controls.Dock.Top; break;
                    case ReportDetailsPack.TabDocking.Left: ((System.Windows.Controls.TabControl)_tabControl).TabStripPlacement = System.Windows.Controls.Dock.Left; break;
                    case ReportDetailsPack.TabDocking.Right: ((System.Windows.Controls.TabControl)_tabControl).TabStripPlacement = System.Windows.Controls.Dock.Right; break;
                    case ReportDetailsPack.TabDocking.Bottom: ((System.Windows.Controls.TabControl)_tabControl).TabStripPlacement = System.Windows.Controls.Dock.Bottom; break;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The tab header on the report page is updated on every keystroke, with no trimming, so an
        /// empty header is allowed.
        /// </summary>
        private void txTabTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_displayMode) return;

                _reportPage.tabHeader = txTabTitle.Text;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the chosen theme in the settings first, then applies it to the grid through the
        /// wrapper's Set.
        /// </summary>
        private void cbAppearanceTheme_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_displayMode) return;

                _reportPage.details.settings.theme = ((SettingsWindowTheme)cbAppearanceTheme.SelectedItem).theme;

                ((SettingsWindowTheme)cbAppearanceTheme.SelectedItem).Set(_dgx);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// After a view change, the view is applied first and the theme's Set then runs again, so
        /// the theme settings end up applied after the new view.
        /// </summary>
        private void cbAppearanceView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_displayMode) return;

                _reportPage.details.settings.view = ((SettingsWindowView)cbAppearanceView.SelectedItem).view;

                ((SettingsWindowView)cbAppearanceView.SelectedItem).Set(_dgx);
                ((SettingsWindowTheme)cbAppearanceTheme.SelectedItem).Set(_dgx);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// This handler does not check _displayMode, so txTitle is filled during load too. After
        /// load, a selection whose text differs from the current one raises txTitle_TextChanged,
        /// which writes the loaded values back and refreshes the title.
        /// </summary>
        private void cbTitlePosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Copies font size, family, weight, style and both colours into txTitle, so that
                // txTitle holds the editing state that txTitle_TextChanged and the two dialogs
                // read.
                SettingsWindowTitleItem _titleItem = (SettingsWindowTitleItem)cbTitlePosition.SelectedItem;
                txTitle.FontSize = _titleItem.title.font.size;
                txTitle.FontFamily = new FontFamily(_titleItem.title.font.name);
                txTitle.FontWeight = _titleItem.title.font.bold ? FontWeights.Bold : FontWeights.Normal;
                txTitle.FontStyle = _titleItem.title.font.italic ? FontStyles.Italic : FontStyles.Normal;
                // The colour objects supply ready-made brushes here; the write-back path reads
                // them again as SolidColorBrush.
                txTitle.Foreground = _titleItem.title.font.foreGround.colorBrush;
                txTitle.Background = _titleItem.title.font.backGround.colorBrush;

                txTitle.Text = _titleItem.title.text;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Saves every property of txTitle into the selected title item. It runs on typing and is
        /// also called directly, with null arguments, after the font and colour dialogs, because
        /// property changes alone raise no TextChanged.
        /// </summary>
        private void txTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_displayMode) return;

                // Text, family name, size, weight and style are all written back, even when only
                // one of them changed.
                SettingsWindowTitleItem _titleItem = (SettingsWindowTitleItem)cbTitlePosition.SelectedItem;
                _titleItem.title.text = txTitle.Text;
                _titleItem.title.font.name = txTitle.FontFamily.Source;
                _titleItem.title.font.size = (float)txTitle.FontSize;
                _titleItem.title.font.bold = txTitle.FontWeight == FontWeights.Bold;
                _titleItem.title.font.italic = txTitle.FontStyle == FontStyles.Italic;
                // The brushes are cast to SolidColorBrush; any other brush type throws, and the
                // exception goes to the catch, after the text and font fields above have already
                // been saved.
                _titleItem.title.font.foreGround.color = ((SolidColorBrush)txTitle.Foreground).Color;
                _titleItem.title.font.backGround.color = ((SolidColorBrush)txTitle.Background).Color;

                // Every title item whose position name starts with the part of the selected
                // position returned by Strings.MidZ(..., 0, 3) gets the same backGround value, so
                // those positions share one background colour.
                foreach (var item in _reportPage.details.title.items)
                {
                    if (item.position.ToString().StartsWith(galrarix.Library.Strings.MidZ(_titleItem.title.position.ToString(), 0, 3)))
                    {
                        item.font.backGround = _titleItem.title.font.backGround;
                    }
                }

                // Redraws the changed title on the report page; the second argument is passed as
                // true.
                _reportPage.TitleRefresh(_titleItem.title, true);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Settings are written as each control changes, so closing has nothing left to apply.
        /// </summary>
        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens a Windows Forms font dialog filled from txTitle, and copies the chosen font and
        /// colour back as WPF values.
        /// </summary>
        private void btTitleFont_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FontDialog _fontDialog = new System.Windows.Forms.FontDialog();
                _fontDialog.ShowColor = true;
                // Bold and italic are combined into one Drawing style; for example, bold plus
                // italic gives Bold | Italic.
                System.Drawing.FontStyle _style = System.Drawing.FontStyle.Regular;
                if (txTitle.FontWeight == FontWeights.Bold) _style = System.Drawing.FontStyle.Bold;
                if (txTitle.FontStyle == FontStyles.Italic) _style |= System.Drawing.FontStyle.Italic;
                // The font is built with point units and character set 0. If that throws, the
                // dialog is reset and a font built from family and size only is tried; if that
                // also throws, a fixed fallback family is used.
                try { _fontDialog.Font = new System.Drawing.Font(txTitle.FontFamily.Source, (float)txTitle.FontSize, _style, System.Drawing.GraphicsUnit.Point, 0); }
                catch
                {
                    try
                    {
                        _fontDialog.Reset();
                        _fontDialog.Font = new System.Drawing.Font(txTitle.FontFamily.Source, (float)txTitle.FontSize);
                    }
                    catch { _fontDialog.Font = new System.Drawing.Font("Microsoft Sans Serif", (float)txTitle.FontSize); }
                }
                // Only the RGB parts are converted, so any alpha on the text colour is lost and
                // the chosen colour comes back fully opaque.
                Color _foreColor = ((SolidColorBrush)txTitle.Foreground).Color;
                _fontDialog.Color = System.Drawing.Color.FromArgb(_foreColor.R, _foreColor.G, _foreColor.B);

                if (_fontDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Weight and style are set only as Bold or Normal and as Italic or Normal, so
                    // other weights or styles are replaced. The size is copied as the dialog
                    // reports it.
                    txTitle.Foreground = new SolidColorBrush(Color.FromRgb(_fontDialog.Color.R, _fontDialog.Color.G, _fontDialog.Color.B)); ;
                    if (_fontDialog.Font.Bold)
                    {
                        txTitle.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        txTitle.FontWeight = FontWeights.Normal;
                    }
                    if (_fontDialog.Font.Italic)
                    {
                        txTitle.FontStyle = FontStyles.Italic;
                    }
                    else
                    {
                        txTitle.FontStyle = FontStyles.Normal;
                    }
                    txTitle.FontFamily = new FontFamily(_fontDialog.Font.Name);
                    txTitle.FontSize = _fontDialog.Font.Size;

                    // Saves the new font into the title item and refreshes the page, since these
                    // property changes raise no TextChanged.
                    txTitle_TextChanged(null, null);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the full colour picker starting from the current title background and applies the
        /// choice as an opaque solid brush.
        /// </summary>
        private void btTitleBackColor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.ColorDialog _colorDialog = new System.Windows.Forms.ColorDialog();
                _colorDialog.FullOpen = true;
                Color _backColor = ((SolidColorBrush)txTitle.Background).Color;
                // Alpha is not carried over in either direction; only R, G and B pass between the
                // two colour types.
                _colorDialog.Color = System.Drawing.Color.FromArgb(_backColor.R, _backColor.G, _backColor.B);

                if (_colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Saved the same way as a font change, through a direct call to
                    // txTitle_TextChanged.
                    txTitle.Background = new SolidColorBrush(Color.FromRgb(_colorDialog.Color.R, _colorDialog.Color.G, _colorDialog.Color.B)); ;
                    txTitle_TextChanged(null, null);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Inserts the chosen reference tag into the title at the caret, replacing any selected
        /// text.
        /// </summary>
        private void cbReference_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_displayMode) return;

            try
            {
                // The prompt entry has an empty tag, so selecting it does nothing. Resetting to it
                // below raises this handler again, and that call stops at this check.
                string _tag = ((SettingsReferenceItem)cbReference.SelectedItem).tag;
                if (_tag.Length == 0) return;

                // Assigning SelectedText raises TextChanged, which saves the new title text and
                // refreshes the page.
                txTitle.SelectedText = _tag;
                // Returning to the prompt lets the same tag be chosen again straight away, since
                // choosing the already-selected entry would raise no SelectionChanged.
                cbReference.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the flag, then runs the selected theme's Set on the grid again; that wrapper was
        /// built with this settings object.
        /// </summary>
        private void ckAlternatingRows_Click(object sender, RoutedEventArgs e)
        {
            if (_displayMode) return;

            try
            {
                // IsChecked is cast directly, so a null (indeterminate) value throws into the
                // catch.
                _reportPage.details.settings.alternatingRows = (bool)ckAlternatingRows.IsChecked;
                ((SettingsWindowTheme)cbAppearanceTheme.SelectedItem).Set(_dgx);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Switches the column resize mode between Auto and Manual, then saves the column settings
        /// from the page's grid.
        /// </summary>
        private void ckColumnAutoResize_Click(object sender, RoutedEventArgs e)
        {
            if (_displayMode) return;

            try
            {
                // Checked means Auto and unchecked means Manual; no other mode can be chosen here.
                if ((bool)ckColumnAutoResize.IsChecked)
                {
                    _reportPage.details.settings.columns.mode = ReportDetailsSettingsColumnList.ColumnResizeMode.Auto;
                }
                else
                {
                    _reportPage.details.settings.columns.mode = ReportDetailsSettingsColumnList.ColumnResizeMode.Manual;
                }

                // The columns list exists because Window_Loaded creates it when it is null.
                _reportPage.details.settings.columns.SaveSettings(_reportPage.dgx);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as alternating rows: store the flag, then apply the theme to the grid
        /// again.
        /// </summary>
        private void ckGroupingShow_Click(object sender, RoutedEventArgs e)
        {
            if (_displayMode) return;

            try
            {
                _reportPage.details.settings.showGroupings = (bool)ckGroupingShow.IsChecked;
                ((SettingsWindowTheme)cbAppearanceTheme.SelectedItem).Set(_dgx);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores whether column filtering is allowed, then applies the theme to the grid again so
        /// the flag reaches the grid.
        /// </summary>
        private void ckColumnFilteringShow_Click(object sender, RoutedEventArgs e)
        {
            if (_displayMode) return;

            try
            {
                _reportPage.details.settings.allowColumnFiltering = (bool)ckColumnFilteringShow.IsChecked;
                ((SettingsWindowTheme)cbAppearanceTheme.SelectedItem).Set(_dgx);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Stores the chosen extract mode. Nothing is applied to the grid here.
        /// </summary>
        private void cbExtractMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_displayMode) return;

            try
            {
                // The 'as' cast returns null when nothing is selected, and the handler then leaves
                // the setting unchanged.
                SettingsExtractMode _extractMode = cbExtractMode.SelectedItem as SettingsExtractMode;
                if (_extractMode == null) return;

                _reportPage.details.settings.extractMode = _extractMode.extractMode;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckColumnFilteringShow_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckAlternatingRows_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens help in the main category under the "ExplorerSettings" key.
        /// </summary>
        private void btHelp_Click(object sender, RoutedEventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Main, "ExplorerSettings");
        }

        private void cbSplitOnFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_displayMode) return;
            if (_reportPage.queryItem == null) return;

            try
            {
                _reportPage.details.settings.splitOnFilterName = "";
                try
                {
                    _reportPage.details.settings.splitOnFilterName = cbSplitOnFilter.SelectedItem.ToString().Replace("<none>", "");
                }
                catch { _reportPage.details.settings.splitOnFilterName = ""; }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
