/*
 * Downloads a query result from a configured data-source URL, tries to decompress it, loads it
 * into a QueryDataList and shows it in a paged DataGrid through DataGridLibrary and
 * DataGridViewModel. layoutRoot_Loaded starts that download once and starts a ten-minute session
 * timer. DownloadStringCallback then builds the grid, the pager and any starting grouping, and
 * sets completedFirstCallback, which the timer handler waits for. Every right-click builds
 * contextMenuActions again from the init parameters and the current _queryList. The click handlers
 * read back what each menu item carries in its Name or CommandParameter, such as a column number
 * or a URL. _groupsInPlay records grouped columns as "[n]" tokens so the menu can leave out
 * columns that are already grouped.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Browser;
using System.Net;
using System.Windows.Input;
using System.Windows.Markup;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Threading;
using System.Windows.Printing;

namespace galrarix.TableSilverLight
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Settings passed in by the host page: captions, URLs, colours and feature switches, read
        /// through Library.GetParamString and GetParamInt. When UrlDataSource is empty,
        /// layoutRoot_Loaded adds default entries to this dictionary, so it must accept Add.
        /// </summary>
        private IDictionary<string, string> _initParameters;
        /// <summary>
        /// One "[n]" token per grouped column index, in the order the groups were added; grouping
        /// columns 0 and 3 gives "[0][3]". It is emptied when new data arrives and when groups are
        /// cleared.
        /// </summary>
        public String _groupsInPlay = "";
        /// <summary>
        /// Parsed query result. It is null until the first successful download, and most menu
        /// sections and handlers check for that.
        /// </summary>
        public QueryDataList _queryList;
        /// <summary>
        /// Built again on every right-click and replaced by an empty menu when data loads. The
        /// show/hide handlers treat null as the startup call from layoutRoot_Loaded, made before
        /// any menu exists.
        /// </summary>
        public ContextMenu contextMenuActions;
        /// <summary>
        /// Top margin of the grid as laid out in XAML. ShowPageNavagation restores it after the
        /// pager row has been hidden and the margin set to zero.
        /// </summary>
        public double _navationMarginTop;
        public DataGridLibrary _dataGridLibrary;

        /// <summary>
        /// Posts long drill-through query strings for registration. When
        /// UrlRegisterDrillThroughCallback gets no event args, it reads the reply from responseTxt.
        /// </summary>
        public DataPost _dataPost = new DataPost();
        /// <summary>
        /// Drill-through URL that holds a "{_id}" placeholder. The registration callback replaces
        /// it with the id returned by the server.
        /// </summary>
        public string _drillThroughUrlRegisterAction = "";
        /// <summary>
        /// Set once the first Loaded pass has started the download, so a second Loaded event does
        /// nothing.
        /// </summary>
        public bool alreadyLoaded;
        /// <summary>
        /// Session heartbeat timer, started in layoutRoot_Loaded and restarted after each check
        /// completes.
        /// </summary>
        public DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Set at the end of DownloadStringCallback. The heartbeat stays silent until the data
        /// callback has run.
        /// </summary>
        public bool completedFirstCallback;

        /// <summary>
        /// True while PrintGrid has a job running. It is reset by EndPrint or when printing throws.
        /// </summary>
        private bool _printingActive;
        /// <summary>
        /// Set by the Abort button and read on the next PrintPage event to stop after the current
        /// page.
        /// </summary>
        private bool _printAbort;


        public MainPage(IDictionary<string, string> initParameters)
        {
            // The named elements used below, such as dgDetail, dataPager1 and spPrinting, exist
            // only after this call.
            InitializeComponent();

            _initParameters = initParameters;

            // The printing status panel stays hidden until PrintGrid shows it.
            spPrinting.Visibility = Visibility.Collapsed;
        }

        private void layoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loaded can fire again, for example if the control is placed back into the visual
                // tree. The flag ensures only one download and one timer are started.
                if (alreadyLoaded) { return; }

                // The completion handler is attached before the download starts, so the result
                // cannot arrive unobserved.
                WebClient webClient = new WebClient();
                webClient.DownloadStringCompleted += DownloadStringCallback;

                // When no UrlDataSource is given, a default URL plus drill-through and row-colour
                // settings are put into _initParameters. Dictionary.Add throws if any of these
                // keys is already present, and the outer catch reports that.
                string url = Library.GetParamString(_initParameters, "UrlDataSource", "");
                if (url.Length == 0)
                {
                    url = "http://localhost/mdService1Rest/DataSource/?query=ADVW.Menu&dfmt=BZip2&showFind=1";
                    _initParameters.Add("DrillCount", "1");
                    _initParameters.Add("DrillUrl1", "http://localhost/mdService1Rest/Report/?query=FormatColors");
                    _initParameters.Add("DrillTitle1", "Test Drill");
                    _initParameters.Add("SettingsHeaderRowBackcolor", "DarkBlue");
                    _initParameters.Add("SettingsHeaderRowForecolor", "#FFFFFF");
                    _initParameters.Add("SettingsTotalRowBackcolor", "DarkBrown");
                    _initParameters.Add("SettingsTotalRowForecolor", "#FFFFFF");
                    _initParameters.Add("SettingsSubTotalRowBackcolor1", "DarkRed");
                    _initParameters.Add("SettingsSubTotalRowForecolor1", "#FFFFFF");
                    _initParameters.Add("SettingsSubTotalRowBackcolor2", "Orange");
                    _initParameters.Add("SettingsSubTotalRowForecolor2", "");
                    _initParameters.Add("SettingsShowFind", "0");
                }
                else { url += "&dfmt=BZip2"; }
                // A configured URL gets "&dfmt=BZip2" appended to ask for the compressed format
                // that DownloadStringCallback tries to decode. The call is asynchronous, so the
                // rest of this method runs before any data arrives.
                webClient.DownloadStringAsync(new Uri(url));

                // The margin is captured before anything can collapse the pager and zero it.
                _navationMarginTop = dgDetail.Margin.Top;

                alreadyLoaded = true;

                lbFind.Content = Library.GetParamString(_initParameters, "CaptionFind", "Find");
                lbPleaseWait.Content = Library.GetParamString(_initParameters, "CaptionPleaseWait", "Please Wait ...");

                string languageNow = Library.GetParamString(_initParameters, "Language", "");
                XmlLanguage language;
                // An empty setting or any tag starting with "en" keeps the default language. A tag
                // that XmlLanguage rejects is ignored by the empty catch.
                if (languageNow.Length > 0 && (!languageNow.StartsWith("en")))
                {
                    try
                    {
                        language = XmlLanguage.GetLanguage(languageNow);
                        this.Language = language;
                        dataPager1.Language = language;
                    }
                    catch { }
                }

                try
                {
                    // Called with a null sender while contextMenuActions is still null.
                    // ShowHideFind_Click then takes its startup branch, which shows the find
                    // controls and the pager.
                    if (Library.GetParamString(_initParameters, "SettingsShowFind", "0").Equals("1", StringComparison.OrdinalIgnoreCase))
                    {
                        ShowHideFind_Click(null, null);
                    }
                }
                catch { }

                try
                {
                    // Ticks every ten minutes. UserSessionHeartBeat returns until data has loaded
                    // and a session id exists.
                    _dispatcherTimer = new DispatcherTimer();
                    _dispatcherTimer.Tick += new EventHandler(UserSessionHeartBeat);
                    _dispatcherTimer.Interval = new TimeSpan(0, 0, 10, 0, 0); //10 Minutes
                    _dispatcherTimer.Start();
                    GC.KeepAlive(_dispatcherTimer);
                }
                catch { }
            }
            catch (Exception ex)
            {
                // Error text is the full class name, the method name and the exception message.
                // Hiding the wait label stops a stuck "Please Wait" after a failed start.
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
                lbPleaseWait.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Timer tick handler that checks the user session on the server. It returns quietly until
        /// the first data callback has run and _queryList carries a non-empty sessionID.
        /// </summary>
        public void UserSessionHeartBeat(object o, EventArgs sender)
        {
            try
            {
                if (completedFirstCallback == false) { return; }
                if (_queryList == null) { return; }
                if (_queryList.sessionID.Length == 0) { return; }
                // The timer is stopped while a check is in flight, so ticks cannot overlap.
                // UserSessionHeartBeatCallBack starts it again in its finally block.
                _dispatcherTimer.Stop();

                // With sessionID "abc" and language "fr", the URL ends in
                // "UserSessionCheck?usid=abc&resultFormat=simple&language=fr". The language part
                // is left out when language is empty.
                String url = _queryList.baseUrl +
                    "UserSessionCheck?usid=" + _queryList.sessionID + "&resultFormat=simple";

                if (_queryList.language.Length > 0) { url = url + "&language=" + _queryList.language; }

                WebClient wb = new WebClient();
                wb.DownloadStringCompleted += UserSessionHeartBeatCallBack;
                wb.DownloadStringAsync(new Uri(url));
            }
            catch { }
        }
        /// <summary>
        /// Completion handler for the session check. The finally block restarts the timer whatever
        /// the outcome, including errors and cancellation, so the heartbeat keeps running.
        /// </summary>
        private void UserSessionHeartBeatCallBack(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                if (e == null || (e.Cancelled == false && e.Error == null))
                {
                    if (e != null)
                    {
                        String result = e.Result;
                    }
                }
            }
            catch { }
            finally { _dispatcherTimer.Start(); }
        }

        /// <summary>
        /// A left-button tap on the mobile menu button opens the same context menu as a
        /// right-click. Its own mouse args are passed on, so the menu opens where the tap happened.
        /// </summary>
        private void showMenuMobile_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                dgDetail_MouseRightButtonUp(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }

        }

        /// <summary>
        /// Marking right-button-down as handled stops Silverlight from showing its built-in
        /// right-click menu. It also lets dgDetail_MouseRightButtonUp receive the matching up
        /// event.
        /// </summary>
        private void dgDetail_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null) { return; }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Builds and opens the context menu from scratch on every right-click. The sections come
        /// in order: drill-through, group, filter, pivot, chart, save as, print, then options.
        /// Every section except options needs loaded columns. activity names the section being
        /// built, so an error message shows where it failed.
        /// </summary>
        private void dgDetail_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            contextMenuActions = new ContextMenu();
            contextMenuActions.Name = "gridMenu";
            String activity = "";
            try
            {
                SuperMenuItem menuItemDrill = null;
                SuperMenuItem menuItemGroup = null;
                SuperMenuItem menuItemRoot;

                //DrillThrough
                int tempDrillCount = Library.GetParamInt(_initParameters, "DrillCount", 0);
                // Drill items appear only when DrillCount is positive and a data row is selected.
                // Rows whose category starts with "{T:", "{S:" or "{H:" get no drill items;
                // DrillThrough_Click refuses them as total or subtotal rows.
                if (tempDrillCount > 0 && ((dgDetail.SelectedItem as QueryDataRowItem) != null))
                {
                    activity = "drillM";
                    try
                    {
                        QueryDataRowItem drow = dgDetail.SelectedItem as QueryDataRowItem;
                        if (drow != null &&
                            drow.category.StartsWith("{T:") == false &&
                            drow.category.StartsWith("{S:") == false &&
                            drow.category.StartsWith("{H:") == false)
                        {
                            for (int d = 1; d <= tempDrillCount; d++)
                            {
                                // Reads the numbered keys DrillUrl1 to DrillUrlN, with N =
                                // DrillCount, and skips entries that have no URL. Each item
                                // carries its URL in CommandParameter for DrillThrough_Click.
                                String url = Library.GetParamString(_initParameters, "DrillUrl" + d.ToString(), "");
                                if (url.Length == 0) { continue; }
                                String title = Library.GetParamString(_initParameters, "DrillTitle" + d.ToString(), "");
                                menuItemDrill = new SuperMenuItem();
                                menuItemDrill.Header = title;
                                menuItemDrill.CommandParameter = url;
                                menuItemDrill.Icon = Library.GetIcon(_initParameters, "DrillThrough");
                                // The Name holds the drill type and index; DrillType2 = "Query"
                                // gives "TypeIsQuery_2". DrillThrough_Click looks for "Query" in
                                // the name to decide how column values are put into the URL.
                                menuItemDrill.Name = "TypeIs" + Library.GetParamString(_initParameters, "DrillType" + d.ToString(), "");
                                menuItemDrill.Name = menuItemDrill.Name + "_" + d.ToString();
                                menuItemDrill.Click += new RoutedEventHandler(DrillThrough_Click);
                                contextMenuActions.Items.Add(menuItemDrill);
                            }
                            // The separator is added once the loop ends, even if every drill URL
                            // was empty and no drill item was added.
                            contextMenuActions.Items.Add(new Separator());
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name +
                        ".DrillThroughMenu\r\n" + ex.Message, "Error", MessageBoxButton.OK);
                    }
                }

                // Group submenu. Clear, Collapse All and Expand All appear only while some
                // grouping is active, followed by one entry per column that is not yet grouped.
                if (_queryList != null && _queryList.columns.Count > 0)
                {
                    activity = "Group By";
                    ContextMenu gridMenu = new ContextMenu();

                    menuItemRoot = new SuperMenuItem();
                    menuItemRoot.Header = Library.GetParamString(_initParameters, "CaptionGroup", "Group");
                    menuItemRoot.Icon = Library.GetIcon(_initParameters, "LookupHierarchy");
                    contextMenuActions.Items.Add(menuItemRoot);

                    if (_groupsInPlay.Length > 0)
                    {
                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionClear", "Clear");
                        menuItemGroup.Icon = Library.GetIcon(_initParameters, "Delete");
                        menuItemGroup.Click += new RoutedEventHandler(GroupByClear_Click);
                        menuItemRoot.Items.Add(menuItemGroup);

                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionCollapseAll", "Collapse All");
                        menuItemGroup.Icon = Library.GetIcon(_initParameters, "Navigate_Up");
                        menuItemGroup.Click += new RoutedEventHandler(GroupByCollapseAll_Click);
                        menuItemRoot.Items.Add(menuItemGroup);


                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionExpandAll", "Expand All");
                        menuItemGroup.Icon = Library.GetIcon(_initParameters, "Navigate_Down");
                        menuItemGroup.Click += new RoutedEventHandler(GroupByExpandAll_Click);
                        menuItemRoot.Items.Add(menuItemGroup);

                        menuItemRoot.Items.Add(new Separator());
                    }

                    // c is the column index. The square brackets keep "[1]" from matching inside
                    // "[11]"; with _groupsInPlay = "[0][2]", columns 0 and 2 are left out of the
                    // list.
                    int c = -1;
                    foreach (QueryDataColumnItem col in _queryList.columns)
                    {
                        c += 1;
                        if (_groupsInPlay.Contains("[" + c.ToString() + "]")) { continue; }

                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = col.caption;
                        // GroupByAdd_Click strips "GroupColumn" from this name to get the column
                        // index back.
                        menuItemGroup.Name = "GroupColumn" + c.ToString();
                        menuItemGroup.Click += new RoutedEventHandler(GroupByAdd_Click);

                        menuItemRoot.Items.Add(menuItemGroup);
                    }
                }
                /////////////////////////////////////
                //FilterColumns

                if (_queryList != null && _queryList.columns.Count > 0)
                {

                    activity = "Filter Col";
                    ContextMenu gridMenu = new ContextMenu();

                    SuperMenuItem menuItemRoot1 = new SuperMenuItem();
                    menuItemRoot1.Header = Library.GetParamString(_initParameters, "CaptionFilter", "Filter");
                    menuItemRoot1.Icon = Library.GetIcon(_initParameters, "Filter");
                    contextMenuActions.Items.Add(menuItemRoot1);


                    // Adds a single Clear item if any column has filter values; the break stops
                    // after the first filtered column is found.
                    foreach (QueryDataColumnItem colu in _queryList.columns)
                    {
                        if (colu.filtedValues != null && colu.filtedValues.Count > 0)
                        {
                            menuItemGroup = new SuperMenuItem();
                            menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionClear", "Clear");
                            menuItemGroup.Icon = Library.GetIcon(_initParameters, "Delete");
                            menuItemGroup.Click += new RoutedEventHandler(FilterColumnMenuClear_Click);
                            menuItemRoot1.Items.Add(menuItemGroup);
                            break;
                        }
                    }

                    // The "FilterColumn" + index name is parsed by FilterColumnMenu_Click. Columns
                    // that already have filter values get the filter icon.
                    int c = -1;
                    foreach (QueryDataColumnItem col in _queryList.columns)
                    {
                        c++;
                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = col.caption;
                        menuItemGroup.Name = "FilterColumn" + c.ToString();

                        if (col.filtedValues != null && col.filtedValues.Count > 0)
                        {
                            menuItemGroup.Icon = Library.GetIcon(_initParameters, "Filter");
                        }

                        menuItemGroup.Click += new RoutedEventHandler(FilterColumnMenu_Click);

                        menuItemRoot1.Items.Add(menuItemGroup);
                    }
                    contextMenuActions.Items.Add(new Separator());
                }

                //////////////////
                if (_queryList != null && _queryList.columns.Count > 0 &&
                        Library.GetParamString(_initParameters, "PivotEnabled", "True").Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    // Pivot is on unless PivotEnabled is set to something other than "true" in any
                    // letter case. With an empty PivotUrl the item still appears, and
                    // LaunchUrl_Click ignores the click.
                    SuperMenuItem menuItem;
                    activity = "Pivot";
                    menuItem = new SuperMenuItem();
                    menuItem.Header = Library.GetParamString(_initParameters, "CaptionPivot", "Pivot");
                    menuItem.CommandParameter = Library.GetParamString(_initParameters, "PivotUrl", ""); ;
                    menuItem.Icon = Library.GetIcon(_initParameters, "Pivot");
                    menuItem.Click += new RoutedEventHandler(LaunchUrl_Click);
                    contextMenuActions.Items.Add(menuItem);
                }

                if (_queryList != null && _queryList.columns.Count > 0 &&
                    Library.GetParamString(_initParameters, "ChartEnabled", "True").Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    // Each chart item's URL is ChartUrl plus a "&ctype=" value. If ChartUrl is
                    // empty, the parameter starts with "&" and LaunchUrl_Click returns without
                    // navigating.
                    activity = "Chart";
                    ContextMenu gridMenu = new ContextMenu();

                    SuperMenuItem menuItemRoot1 = new SuperMenuItem();
                    menuItemRoot1.Header = Library.GetParamString(_initParameters, "CaptionChart", "Chart");
                    menuItemRoot1.Icon = Library.GetIcon(_initParameters, "Chart");
                    contextMenuActions.Items.Add(menuItemRoot1);

                    menuItemGroup = new SuperMenuItem();
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionChartBar", "Bar");
                    menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ChartUrl", "") + "&ctype=bar";
                    menuItemGroup.Click += new RoutedEventHandler(LaunchUrl_Click);
                    menuItemRoot1.Items.Add(menuItemGroup);

                    menuItemGroup = new SuperMenuItem();
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionChartPie", "Pie");
                    menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ChartUrl", "") + "&ctype=pie";
                    menuItemGroup.Click += new RoutedEventHandler(LaunchUrl_Click);
                    menuItemRoot1.Items.Add(menuItemGroup);

                    menuItemGroup = new SuperMenuItem();
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionChartLine", "Line");
                    menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ChartUrl", "") + "&ctype=line";
                    menuItemGroup.Click += new RoutedEventHandler(LaunchUrl_Click);
                    menuItemRoot1.Items.Add(menuItemGroup);

                    menuItemGroup = new SuperMenuItem();
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionChartStacked", "Stacked");
                    menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ChartUrl", "") + "&ctype=stacked";
                    menuItemGroup.Click += new RoutedEventHandler(LaunchUrl_Click);
                    menuItemRoot1.Items.Add(menuItemGroup);

                    menuItemGroup = new SuperMenuItem();
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionChartArea", "Area");
                    menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ChartUrl", "") + "&ctype=area";
                    menuItemGroup.Click += new RoutedEventHandler(LaunchUrl_Click);
                    menuItemRoot1.Items.Add(menuItemGroup);

                    // Timeline and Motion are offered only when at least one column has the Date
                    // base type.
                    bool hasDateColum = false;
                    foreach (QueryDataColumnItem col in _queryList.columns)
                    {
                        if (col.dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Date) { hasDateColum = true; }
                    }
                    if (hasDateColum)
                    {
                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = "Timeline";
                        menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ChartUrl", "") + "&ctype=timeline";
                        menuItemGroup.Click += new RoutedEventHandler(LaunchUrl_Click);
                        menuItemRoot1.Items.Add(menuItemGroup);

                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = "Motion";
                        menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ChartUrl", "") + "&ctype=motion";
                        menuItemGroup.Click += new RoutedEventHandler(LaunchUrl_Click);
                        menuItemRoot1.Items.Add(menuItemGroup);
                    }
                }


                /////////////////////////////////////

                if (_queryList != null && _queryList.columns.Count > 0)
                {
                    // The Save As root is always added when columns exist. Each format beneath it
                    // appears only when its export URL is configured, so the submenu can be empty.
                    activity = "Save";
                    ContextMenu gridMenu = new ContextMenu();

                    SuperMenuItem menuItemRoot1 = new SuperMenuItem();
                    menuItemRoot1.Header = Library.GetParamString(_initParameters, "CaptionSaveAs", "Save As");
                    menuItemRoot1.Icon = Library.GetIcon(_initParameters, "Save");
                    contextMenuActions.Items.Add(menuItemRoot1);

                    //CSV
                    if (Library.GetParamString(_initParameters, "ExportAsCsvUrl", "").Length > 0)
                    {
                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = "CSV";
                        menuItemGroup.Icon = Library.GetIcon(_initParameters, "Excel");
                        menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ExportAsCsvUrl", "");
                        menuItemGroup.Click += new RoutedEventHandler(SaveAs_Click);
                        menuItemRoot1.Items.Add(menuItemGroup);
                    }

                    //Word
                    if (Library.GetParamString(_initParameters, "ExportAsWordUrl", "").Length > 0)
                    {
                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = "Word";
                        menuItemGroup.Icon = Library.GetIcon(_initParameters, "");

                        menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ExportAsWordUrl", "");
                        menuItemGroup.Click += new RoutedEventHandler(SaveAs_Click);
                        menuItemRoot1.Items.Add(menuItemGroup);
                    }

                    //HTML
                    if (Library.GetParamString(_initParameters, "ExportAsHtmlUrl", "").Length > 0)
                    {
                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = "HTML";
                        menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ExportAsHtmlUrl", "");
                        menuItemGroup.Click += new RoutedEventHandler(SaveAs_Click);
                        menuItemRoot1.Items.Add(menuItemGroup);
                    }

                    //PDF
                    if (Library.GetParamString(_initParameters, "ExportAsPdfUrl", "").Length > 0)
                    {
                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = "PDF";
                        menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ExportAsPdfUrl", "");
                        menuItemGroup.Click += new RoutedEventHandler(SaveAs_Click);
                        menuItemRoot1.Items.Add(menuItemGroup);
                    }

                    //XML
                    if (Library.GetParamString(_initParameters, "ExportAsXmlUrl", "").Length > 0)
                    {
                        menuItemGroup = new SuperMenuItem();
                        menuItemGroup.Header = "XML";
                        menuItemGroup.CommandParameter = Library.GetParamString(_initParameters, "ExportAsXmlUrl", "");
                        menuItemGroup.Click += new RoutedEventHandler(SaveAs_Click);
                        menuItemRoot1.Items.Add(menuItemGroup);
                    }

                }


                //////////////////

                if (_queryList != null && _queryList.columns.Count > 0 &&
                    Library.GetParamString(_initParameters, "MenuPrintUrl", "").Length > 0)
                {
                    // Print opens MenuPrintUrl in a new window through LaunchUrl_Click. This item
                    // does not call PrintGrid.
                    SuperMenuItem menuItem;
                    activity = "Print";
                    menuItem = new SuperMenuItem();
                    menuItem.Header = Library.GetParamString(_initParameters, "CaptionPrint", "Print");
                    menuItem.Icon = Library.GetIcon(_initParameters, "Printer");
                    menuItem.CommandParameter = Library.GetParamString(_initParameters, "MenuPrintUrl", ""); ;
                    menuItem.Click += new RoutedEventHandler(LaunchUrl_Click);
                    contextMenuActions.Items.Add(menuItem);
                }

                // Options is added whether or not data has loaded, so show/hide and Get Link are
                // always reachable.
                activity = "Options";
                menuItemRoot = new SuperMenuItem();
                menuItemRoot.Header = Library.GetParamString(_initParameters, "CaptionOptions", "Options");
                menuItemRoot.Icon = Library.GetIcon(_initParameters, "Attributes");
                contextMenuActions.Items.Add(menuItemRoot);

                menuItemGroup = new SuperMenuItem();
                // The caption follows the current visibility, so the same item works as a toggle
                // in ShowHidePageNavagtion_Click.
                if (stackPanelPaging.Visibility == Visibility.Collapsed)
                {
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionNavigationShow", "Show Page Naviation");
                }
                else
                {
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionNavigationHide", "Hide Page Naviation");
                }
                menuItemGroup.Click += new RoutedEventHandler(ShowHidePageNavagtion_Click);
                menuItemRoot.Items.Add(menuItemGroup);

                menuItemGroup = new SuperMenuItem();
                // As with navigation, the Find caption depends on whether lbFind is currently
                // collapsed.
                if (lbFind.Visibility == Visibility.Collapsed)
                {
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionFindShow", "Show Find");
                }
                else
                {
                    menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionFindHide", "Hide Find");
                }
                menuItemGroup.Click += new RoutedEventHandler(ShowHideFind_Click);
                menuItemRoot.Items.Add(menuItemGroup);

                menuItemGroup = new SuperMenuItem();
                menuItemGroup.Header = Library.GetParamString(_initParameters, "CaptionGetLink", "Get Link");
                menuItemGroup.Click += new RoutedEventHandler(GetLink_Click);
                menuItemRoot.Items.Add(menuItemGroup);

                try
                {
                    activity = "GetPosition";
                    // The menu is placed at the pointer in root coordinates. The row under the
                    // pointer becomes selected, so a later drill-through acts on that row.
                    Point p = e.GetPosition(null);
                    contextMenuActions.HorizontalOffset = p.X;
                    contextMenuActions.VerticalOffset = p.Y;

                    int rowIndex;
                    int columnIndex;
                    object dataContext;
                    GetGridRowColumnIndex(p, dgDetail, out rowIndex, out columnIndex, out dataContext);
                    if (rowIndex >= 0) { dgDetail.SelectedIndex = rowIndex; }
                }
                catch { }

                activity = "ShowMenu";
                contextMenuActions.IsOpen = true;
            }
            catch (Exception ex)
            {
                // After reporting an error, the menu is still opened with whatever items were
                // built before the failure.
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "." + activity + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK); try { contextMenuActions.IsOpen = true; }
                catch { }
            }
        }
        /// <summary>
        /// Hit-tests pt against the grid and returns the index and data context of the row there,
        /// and the DisplayIndex of the column whose cell is the first cell hit. All outputs stay
        /// -1, -1 and null when nothing or no cell is under the point; if several rows are hit, the
        /// last one wins.
        /// </summary>
        private void GetGridRowColumnIndex(Point pt, DataGrid grid, out int rowIndex,
                                            out int colIndex, out
                        object dataContext)
        {
            rowIndex = -1;
            colIndex = -1;
            dataContext = null;

            // FindElementsInHostCoordinates returns every element under the point, so the rows and
            // cells are filtered out of that set by type.
            var elements = VisualTreeHelper.FindElementsInHostCoordinates
                                            (pt, grid);
            if (elements == null || elements.Count() == 0) { return; }

            IEnumerable<DataGridRow> rows = from gridRow in elements
                                            where gridRow is DataGridRow
                                            select gridRow as DataGridRow;
            IEnumerable<DataGridCell> cells = from gridCell in elements
                                              where gridCell is DataGridCell
                                              select gridCell as DataGridCell;

            List<DataGridCell> cellList = cells.ToList();
            if (cellList.Count == 0) { return; }

            foreach (DataGridRow row in rows)
            {
                dataContext = row.DataContext;
                rowIndex = row.GetIndex();

                // Each column's cell content for this row is walked up to its DataGridCell and
                // compared by reference with the first hit cell.
                foreach (DataGridColumn column in grid.Columns)
                {
                    FrameworkElement cellContent = column.GetCellContent(row);
                    FrameworkElement parentCellContainer =
                        GetParent(cellContent, typeof(DataGridCell));
                    if (parentCellContainer != null)
                    {
                        DataGridCell cell =
                            (DataGridCell)parentCellContainer;
                        if (Object.ReferenceEquals(cell, cellList[0]))
                        {
                            colIndex = column.DisplayIndex;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Climbs the logical Parent chain until an element whose runtime type equals the given
        /// type, and returns null at the top. The match is exact, so a subclass of the type does
        /// not count.
        /// </summary>
        private FrameworkElement GetParent(FrameworkElement child,
                                            Type type)
        {
            DependencyObject parent = child.Parent;
            if (parent != null)
            {
                if (parent.GetType() == type)
                {
                    return parent as FrameworkElement;
                }

                return GetParent(parent as FrameworkElement, type);
            }

            return null;
        }


        /// <summary>
        /// Runs after a long drill-through query string has been posted for registration. The
        /// returned id comes from e.Result, or from _dataPost.responseTxt when no event args are
        /// passed. It is URL-encoded into the "{_id}" slot, "&amp;usid=" is added when USID is set,
        /// and the URL opens in a new window.
        /// </summary>
        private void UrlRegisterDrillThroughCallback(object sender, DownloadStringCompletedEventArgs e)
        {
            String remaining = "";
            if (e != null) { remaining = e.Result; }
            else { remaining = _dataPost.responseTxt; }

            String newUrl = _drillThroughUrlRegisterAction.Replace("{_id}", HttpUtility.UrlEncode(remaining));
            String usid = Library.GetParamString(_initParameters, "USID", "");
            if (usid.Length > 0) { newUrl = newUrl + "&usid=" + usid; }

            HtmlPage.Window.Navigate(new Uri(newUrl), "_blank");
            return;
        }

        /// <summary>
        /// Completion handler for the main data download; it also runs for failed downloads. On
        /// success it applies colours, page sizes, the parsed data, the pager and any starting
        /// grouping. A returned HTML page leads either to the logon redirect or to an error
        /// message. Every path ends with the cursors reset.
        /// </summary>
        private void DownloadStringCallback(object sender, DownloadStringCompletedEventArgs e)
        {
            // State is reset before the result is looked at: wait cursors, an empty menu, no
            // groups, single selection and no stats text.
            this.Cursor = Cursors.Wait;
            dgDetail.Cursor = Cursors.Wait;
            contextMenuActions = new ContextMenu();
            _groupsInPlay = "";
            dgDetail.SelectionMode = DataGridSelectionMode.Single;

            lbStats.Content = "";

            if (e != null && e.Cancelled == false && e.Error == null)
            {
                lbPleaseWait.Visibility = Visibility.Collapsed;
                // A page size of 25 is used when SettingsPageSize is absent.
                int pageSize = Library.GetParamInt(_initParameters, "SettingsPageSize", 25);
                String fontSize = Library.GetParamString(_initParameters, "SettingsFontSize", "");
                if (fontSize.Length > 0)
                {
                    // A font size that does not convert to double is ignored and the grid keeps
                    // its font size.
                    try { dgDetail.FontSize = Convert.ToDouble(fontSize); }
                    catch { }
                }


                String backColor = Library.GetParamString(_initParameters, "SettingsBackcolor", "");
                String foreColor;
                // An empty colour or "Default" keeps the XAML colours. Otherwise the resolved
                // background applies to the root, the grid and the paging bar, and
                // SettingsForecolor, if set, colours the grid text.
                if (backColor.Length > 0 && (backColor.Equals("Default", StringComparison.OrdinalIgnoreCase) == false))
                {
                    Library.GetColours(backColor, out backColor, out foreColor);

                    layoutRoot.Background = Library.ValColorBrush(backColor);
                    dgDetail.Background = layoutRoot.Background;
                    stackPanelPaging.Background = layoutRoot.Background;

                    backColor = Library.GetParamString(_initParameters, "SettingsForecolor", "");
                    if (backColor.Length > 0) { dgDetail.Foreground = Library.ValColorBrush(backColor); }
                }

                dgDetail.SelectionMode = DataGridSelectionMode.Extended;
                // A fixed list of page sizes. A configured size other than 25 is added at the end;
                // 60 adds "60", while 50, already in the list, appears a second time.
                cbPageSize.Items.Clear();
                cbPageSize.Items.Add("5");
                cbPageSize.Items.Add("10");
                cbPageSize.Items.Add("15");
                cbPageSize.Items.Add("20");
                cbPageSize.Items.Add("25");
                cbPageSize.Items.Add("30");
                cbPageSize.Items.Add("40");
                cbPageSize.Items.Add("50");
                cbPageSize.Items.Add("75");
                cbPageSize.Items.Add("100");
                cbPageSize.Items.Add("150");
                cbPageSize.Items.Add("300");
                cbPageSize.Items.Add("500");
                cbPageSize.Items.Add("1000");
                cbPageSize.Items.Add("2000");
                cbPageSize.Items.Add("10000");
                cbPageSize.Items.Add("90000");
                if (pageSize != 25) { cbPageSize.Items.Add(pageSize.ToString()); }
                cbPageSize.SelectedItem = pageSize.ToString();
                // The handler is attached after the starting size is selected, so that first
                // selection does not call it.
                cbPageSize.SelectionChanged += new SelectionChangedEventHandler(cbPageSize_SelectionChanged);

                String result = e.Result;
                try
                {
                    // The body is taken as Base64 of BZip2 data. If either step throws, the raw
                    // text is used as it is, such as an HTML error page.
                    result = Library.DecompressMemoryBZip2(System.Convert.FromBase64String(result));
                }
                catch { }

                // A response that starts like HTML is treated as an error page or a logon page
                // rather than as data.
                if (result.StartsWith("<html") || result.StartsWith("<!"))
                {
                    this.Cursor = Cursors.Arrow;
                    dgDetail.Cursor = Cursors.Arrow;

                    String error = "";

                    //SSO
                    if (result.Contains("function SignInWithToken(passUserToken)"))
                    {
                        String documentUri = HtmlPage.Document.DocumentUri.ToString();
                        String documentUriAbsolute = HtmlPage.Document.DocumentUri.AbsolutePath.ToString();
                        String url1 = documentUri.Replace(documentUriAbsolute, "");
                        String url2 = url1 + "/UserLogon/?redirect=" + HttpUtility.UrlEncode(documentUri);
                        HtmlPage.Window.Navigate(new Uri(url2));
                        return;
                    }

                    //H4
                    String found, sitem1;
                    // The text inside the first h4 block, passed through
                    // Library.ErrorMessageDecode, becomes the detail shown in the error box.
                    if (result.Contains("<h4>") && Library.FindBlock("<h4>", "</h4>", ref result, out found, out sitem1))
                    {
                        error = Library.ErrorMessageDecode(sitem1.Trim());
                    }
                    //failed

                    MessageBox.Show("Failed to read data from Service due to an error\r\n\r\n" +
                        error, "Error", MessageBoxButton.OK);
                    return;
                }

                // ItemsSource is cleared before the new QueryDataList is built from the settings
                // and the downloaded text.
                dgDetail.ItemsSource = "";
                _queryList = new QueryDataList(_initParameters);
                _queryList.LoadData(result);

                // DataGridLibrary links the data to the grid. The view model's
                // queryDataCollectView is the single view that the pager and the grid share, so
                // paging, grouping and filtering all act on it.
                _dataGridLibrary = new DataGridLibrary(_queryList, dgDetail);
                _dataGridLibrary.displayLoading = true;
                _dataGridLibrary.displayCustomFormattingPresent = false;

                DataGridViewModel viewModel = new DataGridViewModel(_dataGridLibrary);
                layoutRoot.DataContext = viewModel;


                // When every row fits on one page, the paging bar is hidden and the grid moves up
                // to fill the space.
                if (pageSize > _queryList.rows.Count)
                {
                    stackPanelPaging.Visibility = Visibility.Collapsed;
                    dgDetail.Margin = new Thickness(0, 0, 0, 0);
                }
                dataPager1.PageSize = pageSize;
                dataPager1.DisplayMode = PagerDisplayMode.FirstLastPreviousNext;
                dataPager1.Source = viewModel.queryDataCollectView;

                // Display runs before ItemsSource is set to the shared view.
                _dataGridLibrary.Display();
                dgDetail.ItemsSource = viewModel.queryDataCollectView;

                // SettingsGroupUpTo = 2 groups by value[0] and then value[1] and leaves
                // _groupsInPlay as "[0][1]". A nonzero SettingsGroupCollapse sets
                // _collapseAllRequired. If the count is larger than the number of columns,
                // indexing throws and the empty catch keeps the groups already added.
                int iGroupUpTo = Library.GetParamInt(_initParameters, "SettingsGroupUpTo", 0);
                if (iGroupUpTo > 0)
                {
                    try
                    {
                        if (Library.GetParamInt(_initParameters, "SettingsGroupCollapse", 0) == 0)
                        { _dataGridLibrary._collapseAllRequired = false; }
                        else { _dataGridLibrary._collapseAllRequired = true; }

                        for (int g = 0; g < iGroupUpTo; g++)
                        {
                            // The path "value[g]" indexes the row's value list. The per-column
                            // converter formats the group header values.
                            PropertyGroupDescription groupDescription = new PropertyGroupDescription("value[" + g.ToString() + "]",
                                new DataGridConverterGeneric(_queryList.columns[g]));

                            _groupsInPlay = _groupsInPlay + "[" + g.ToString() + "]";

                            ((PagedCollectionView)dataPager1.Source).GroupDescriptions.Add(groupDescription);
                        }
                    }
                    catch { }
                }
            }
            else
            {
                // Failure path. The inner exception's message is used when there is one, and a
                // message that mentions "Security" gets a note about cross-domain policy.
                lbPleaseWait.Visibility = Visibility.Collapsed;
                this.Cursor = Cursors.Arrow;
                dgDetail.Cursor = Cursors.Arrow;
                String firstMessage = "";
                if (e.Error != null)
                {
                    if (e.Error != null) { firstMessage = e.Error.Message; }
                    if (e.Error.InnerException != null && e.Error.InnerException.Message != null) { firstMessage = e.Error.InnerException.Message; }
                    if (firstMessage.Contains("Security"))
                    {
                        firstMessage = firstMessage + "\r\nCheck that cross domain policy is setup on IIS as permissions seems to be the issue";
                    }
                }

                MessageBox.Show("Failed to read data from Service.\r\nThe Service may not be responding or the connection has been lost\r\n\r\n" +
                    firstMessage, "Error", MessageBoxButton.OK);
            }

            // The HTML-page branch returns before this point, so there completedFirstCallback
            // stays false and the heartbeat never sends a check.
            this.completedFirstCallback = true;
            this.Cursor = Cursors.Arrow;
            dgDetail.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Empties every column's filter list, has the view model apply the now-empty filters, and
        /// raises "filterIcon" on each column so header icons update.
        /// </summary>
        private void FilterColumnMenuClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if ((sender is MenuItem) == false) { return; }

                foreach (QueryDataColumnItem col in _queryList.columns)
                {
                    col.filtedValues = new List<Object>();
                }

                DataGridViewModel viewModel = layoutRoot.DataContext as DataGridViewModel;
                if (viewModel == null) { return; }
                viewModel.FilterDataByColumnFilters();

                foreach (QueryDataColumnItem col in _queryList.columns)
                {
                    col.NotifyPropertyChanged("filterIcon");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }

        }
        /// <summary>
        /// Gets the column index back from the "FilterColumn" + index name and passes it as an int
        /// sender with null mouse args. FilterColumns_Click then places the popup at a fixed point.
        /// </summary>
        private void FilterColumnMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if ((sender is MenuItem) == false) { return; }
                MenuItem m = sender as MenuItem;
                int columnNo = Library.ValInt(m.Name.Replace("FilterColumn", ""));
                FilterColumns_Click(columnNo, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Opens the childFilterColumn popup for one column. The column comes from an int sender or
        /// from the Tag of the header Image that was clicked.
        /// </summary>
        private void FilterColumns_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                int colNo = 0;

                DataGridViewModel viewModel = layoutRoot.DataContext as DataGridViewModel;
                if (viewModel == null) { return; }

                if (sender is int) { colNo = Convert.ToInt32(sender); }
                else
                {
                    Image image1 = sender as Image;
                    if (image1 == null) { return; }
                    colNo = Convert.ToInt32(image1.Tag);
                }


                childFilterColumn cfc = new childFilterColumn(colNo, _queryList, viewModel);
                cfc.HorizontalAlignment = HorizontalAlignment.Left;
                cfc.VerticalAlignment = VerticalAlignment.Top;

                // Without mouse args the popup is placed at (7, 7) inside the grid.
                Point p = new Point();
                if (e != null)
                {
                    p = e.GetPosition(dgDetail);
                }
                else
                {
                    p.X = 7; p.Y = 7;
                }
                // The grid's offset from this page is added to the pointer, since the popup's
                // margin is measured from the page.
                GeneralTransform gt = this.TransformToVisual(dgDetail);
                Point offset = gt.Transform(new Point(0, 0));

                Point offset1 = this.TransformToVisual(farRightObject).Transform(new Point(0, 0));

                // Clamped to the right edge of farRightObject. With pointer X 700, grid offset 10,
                // popup width 200 and that edge at 800, 710 + 200 >= 800 gives a margin of 600; a
                // result of 0 or less becomes 1.
                int xMargin = Convert.ToInt32(p.X + Math.Abs(offset.X));
                if (xMargin + cfc.Width >= Math.Abs(offset1.X))
                {
                    xMargin = Convert.ToInt32(Math.Abs(offset1.X) - cfc.Width);
                }
                if (xMargin <= 0) { xMargin = 1; }
                cfc.Margin = new Thickness(xMargin,
                Convert.ToInt32(p.Y + Math.Abs(offset.Y)), 0, 0);

                cfc.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Removes every group level from the shared view and empties _groupsInPlay, so the Group
        /// menu lists all columns again.
        /// </summary>
        private void GroupByClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;

                _groupsInPlay = "";
                ((PagedCollectionView)dataPager1.Source).GroupDescriptions.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Collapses each top-level group; the second argument true also collapses its subgroups.
        /// </summary>
        private void GroupByCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;

                PagedCollectionView pagedCollectionView = (PagedCollectionView)dataPager1.Source;
                foreach (CollectionViewGroup group in pagedCollectionView.Groups)
                { dgDetail.CollapseRowGroup(group, true); }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Expands each top-level group together with its subgroups, as Collapse All does the other
        /// way.
        /// </summary>
        private void GroupByExpandAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;

                PagedCollectionView pagedCollectionView = (PagedCollectionView)dataPager1.Source;
                foreach (CollectionViewGroup group in pagedCollectionView.Groups)
                { dgDetail.ExpandRowGroup(group, true); }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Adds the chosen column as the next, innermost group level. Its "[n]" token is recorded
        /// so the Group menu leaves the column out from then on.
        /// </summary>
        private void GroupByAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if ((sender is MenuItem) == false) { return; }

                MenuItem m = sender as MenuItem;
                int columnNo = Library.ValInt(m.Name.Replace("GroupColumn", ""));
                PropertyGroupDescription groupDescription = new PropertyGroupDescription("value[" + columnNo.ToString() + "]",
                    new DataGridConverterGeneric(_queryList.columns[columnNo]));
                _groupsInPlay = _groupsInPlay + "[" + columnNo.ToString() + "]";
                ((PagedCollectionView)dataPager1.Source).GroupDescriptions.Add(groupDescription);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }

        }
        /// <summary>
        /// Prints the grid one pager page at a time, starting from page 0, and returns the pager to
        /// the saved page when done. Only a MenuItem sender starts a job.
        /// </summary>
        private void PrintGrid(object sender, RoutedEventArgs e)
        {
            PrintDocument pd = new PrintDocument();

            try
            {
                _printAbort = false;
                contextMenuActions.IsOpen = false;
                if (sender == null) { return; }
                MenuItem m = sender as MenuItem;
                if (m == null) { return; }

                _printingActive = true;

                int savePageIndex = dataPager1.PageIndex;
                dataPager1.PageIndex = 0;
                bool firstPage = true;

                btPrintAbort.Content = "Abort";
                spPrinting.Visibility = Visibility.Visible;

                // Every page after the first moves the pager on by one before layoutRoot is
                // printed. With PageCount 3, pages 0, 1 and 2 print, with HasMorePages true, true,
                // false.
                pd.PrintPage += (p, args) =>
                {
                    dgDetail.Padding = new Thickness(20, 0, 20, 0);
                    if (firstPage == false) { dataPager1.PageIndex = dataPager1.PageIndex + 1; }
                    lbPrintingStatus.Content = "Printing Page " + (dataPager1.PageIndex + 1).ToString()
                        + " of " + dataPager1.PageCount.ToString();
                    firstPage = false;

                    args.PageVisual = layoutRoot;
                    args.HasMorePages = dataPager1.PageIndex < dataPager1.PageCount - 1;
                    // An abort requested from btPrintAbort ends the job after the page being
                    // printed now.
                    if (_printAbort)
                    {
                        args.HasMorePages = false;
                        lbPrintingStatus.Content = "Aborting at page " +
                            (dataPager1.PageIndex + 1).ToString();
                    }

                    //Forces a refresh of the status text
                    spPrinting.Visibility = Visibility.Collapsed;
                    spPrinting.Visibility = Visibility.Visible;
                };

                // Runs once the job ends, whether it finished or was aborted. It resets the
                // padding, page index, panel and flags.
                pd.EndPrint += (p, args) =>
                {
                    if (_printAbort == false)
                    {
                        lbPrintingStatus.Content = "Complete";
                    }
                    dgDetail.Padding = new Thickness(0, 0, 0, 0);
                    dataPager1.PageIndex = savePageIndex;
                    spPrinting.Visibility = Visibility.Collapsed;
                    _printingActive = false;
                    _printAbort = false;
                };

                pd.Print("Current Server Details");
            }
            catch (Exception ex)
            {
                dgDetail.Padding = new Thickness(0, 0, 0, 0);
                _printingActive = false;
                _printAbort = false;
                spPrinting.Visibility = Visibility.Collapsed;
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Opens the item's CommandParameter in a new window. An empty value, or one starting with
        /// "&amp;" as a chart URL does when ChartUrl is empty, is ignored.
        /// </summary>
        private void LaunchUrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if (sender == null) { return; }
                MenuItem m = sender as MenuItem;
                if (m == null) { return; }
                if (m.CommandParameter == null) { return; }
                if (m.CommandParameter.ToString().Length <= 0) { return; }

                if (m.CommandParameter.ToString().StartsWith("&") == true) { return; }
                HtmlPage.Window.Navigate(new Uri(m.CommandParameter.ToString()), "_blank");
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Copies the ReportUrl setting to the clipboard and shows it with ReportTitle as caption.
        /// If SetText throws, the message box still appears.
        /// </summary>
        private void GetLink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if (sender == null) { return; }
                MenuItem m = sender as MenuItem;
                if (m == null) { return; }


                String itemValue = Library.GetParamString(_initParameters, "ReportUrl", "");
                String itemTitle = Library.GetParamString(_initParameters, "ReportTitle", "");
                try { Clipboard.SetText(itemValue); }
                catch { }
                MessageBox.Show(itemValue, itemTitle, MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Shows or hides the find label, box and clear button. Showing them also shows the pager
        /// row where they sit.
        /// </summary>
        private void ShowHideFind_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // No menu exists yet only when called at startup from layoutRoot_Loaded. That call
                // always shows the find controls and does not toggle.
                if (contextMenuActions == null)
                {
                    lbFind.Visibility = Visibility.Visible;
                    txFind.Visibility = Visibility.Visible;
                    btFindClear.Visibility = Visibility.Visible;
                    ShowPageNavagation();
                    return;
                }

                contextMenuActions.IsOpen = false;
                if (sender == null) { return; }
                MenuItem m = sender as MenuItem;
                if (m == null) { return; }

                if (lbFind.Visibility == Visibility.Collapsed)
                {
                    lbFind.Visibility = Visibility.Visible;
                    txFind.Visibility = Visibility.Visible;
                    btFindClear.Visibility = Visibility.Visible;
                    ShowPageNavagation();
                }
                else
                {
                    lbFind.Visibility = Visibility.Collapsed;
                    txFind.Visibility = Visibility.Collapsed;
                    btFindClear.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }

        }
        /// <summary>
        /// Shows the paging bar and moves the grid back down to its original top margin.
        /// </summary>
        private void ShowPageNavagation()
        {
            try
            {
                stackPanelPaging.Visibility = Visibility.Visible;
                dgDetail.Margin = new Thickness(0, _navationMarginTop, 0, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Toggles the paging bar. With no menu yet it only shows it, as ShowHideFind_Click does at
        /// startup.
        /// </summary>
        private void ShowHidePageNavagtion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (contextMenuActions == null) { ShowPageNavagation(); return; }

                contextMenuActions.IsOpen = false;
                if (sender == null) { return; }
                MenuItem m = sender as MenuItem;
                if (m == null) { return; }

                if (stackPanelPaging.Visibility == Visibility.Collapsed)
                {
                    ShowPageNavagation();
                }
                else
                {
                    stackPanelPaging.Visibility = Visibility.Collapsed;
                    dgDetail.Margin = new Thickness(0, 0, 0, 0);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Opens the export URL stored on the item in a new window. No column or row data is added
        /// to it.
        /// </summary>
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if (sender == null) { return; }
                MenuItem m = sender as MenuItem;
                if (m == null) { return; }
                if (m.CommandParameter == null) { return; }
                if (m.CommandParameter.ToString().Length == 0) { return; }

                HtmlPage.Window.Navigate(new Uri(m.CommandParameter.ToString()), "_blank");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Builds the drill-through URL from the selected row and opens it. Total and subtotal rows
        /// are refused. Very long URLs are first registered through UrlRegisterPost.
        /// </summary>
        private void DrillThrough_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (contextMenuActions == null) { return; }
                contextMenuActions.IsOpen = false;

                if (sender == null) { return; }
                MenuItem m = sender as MenuItem;
                if (m == null) { return; }

                // m.CommandParameter is set for every item built in the drill loop; a zero-length
                // URL stops here.
                String url = m.CommandParameter.ToString();
                if (url.Length == 0) { return; }

                if ((dgDetail.SelectedItem as QueryDataRowItem) == null) { return; }

                _drillThroughUrlRegisterAction = "";

                QueryDataRowItem row = dgDetail.SelectedItem as QueryDataRowItem;
                if (row == null) { return; }
                if (row.category.StartsWith("{T:") ||
                    row.category.StartsWith("{S:") ||
                    row.category.StartsWith("{H:"))
                {
                    MessageBox.Show("Sorry, but you cannot Drilldown on Total or Subtotal Rows", "Drilldown",
                        MessageBoxButton.OK);
                    return;
                }

                // Columns are numbered from 1 in the URL. Names containing "Query" get
                // "&outfN=value" appended; otherwise "{%_fN}" is replaced, so column 0 with "A B"
                // fills "{%_f1}" with the URL-encoded text.
                for (int c = 0; c < _queryList.columns.Count; c++)
                {
                    String val = Library.FormatObject(row.value[c]);

                    if (_queryList.columns[c].dataTypeBase != QueryDataColumnItem.CalDataTypeBase.Binary)
                    {
                        // Binary columns are skipped. A value is also skipped when, with spaces
                        // and line breaks removed, it is over 20 characters long and starts with
                        // "<" and ends with ">".
                        String temp = val.Replace("\n", "").Replace("\r", "").Replace(" ", "");
                        if (temp.Length <= 20 || (temp.Trim().StartsWith("<") == false) || (temp.Trim().EndsWith(">") == false))
                        {
                            if (m.Name.Contains("Query"))
                            {
                                url = url + "&outf" + (c + 1).ToString() + "=" + HttpUtility.UrlEncode(val);
                            }
                            else
                            {
                                url = url.Replace("{%_f" + (c + 1).ToString() + "}", HttpUtility.UrlEncode(val));
                            }
                        }
                    }
                }

                //Register Report
                if (url.Length > 2040 && url.Contains("Rest/"))
                {
                    // Past 2040 characters, a "Rest/" URL carrying query=, urlRegId= or rtype= is
                    // registered, not opened. tempS is the first "?", or an earlier "&" at a
                    // position above 0. The part after it is posted, and the rest becomes the
                    // "urlRegId={_id}" URL.
                    if (url.Contains("query=") || (url.Contains("urlRegId=")) || (url.Contains("rtype=")))
                    {
                        int tempS = url.IndexOf("?");
                        int tempS1 = url.IndexOf("&");
                        if (tempS1 > 0 && tempS1 < tempS) { tempS = tempS1; }
                        string remaining = Library.MidZ(url, tempS + 1, url.Length);
                        _drillThroughUrlRegisterAction = Library.MidZ(url, 0, tempS + 1) + "urlRegId={_id}";

                        String urlFileLoad = Library.GetBaseUrl(_initParameters) + "UrlRegisterPost";

                        // The reply goes to UrlRegisterDrillThroughCallback, which opens the
                        // window later, so this method returns without navigating.
                        _dataPost = new DataPost();
                        _dataPost.CompletedString += new DownloadStringCompletedEventHandler(UrlRegisterDrillThroughCallback);
                        _dataPost.BeginRequest(urlFileLoad, remaining);
                        return;
                    }
                }

                HtmlPage.Window.Navigate(new Uri(url), "_blank");
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }

        }
        /// <summary>
        /// Row styling is left to DataGridLibrary, which holds the formatting rules for the loaded
        /// data.
        /// </summary>
        private void dgDetail_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            _dataGridLibrary.LoadingRow(sender, e);
        }
        /// <summary>
        /// Handles a left click on the grid: follows a link in the clicked cell, and shows sum,
        /// average and count of a numeric column when several rows are selected. All errors are
        /// swallowed.
        /// </summary>
        private void dgDetail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Each click leaves the grid in single selection mode.
                dgDetail.SelectionMode = DataGridSelectionMode.Single;

                QueryDataRowItem item = dgDetail.SelectedItem as QueryDataRowItem;
                if (item == null) { return; }
                if (dgDetail.CurrentColumn == null) { return; }
                int columnNo = dgDetail.Columns.IndexOf(dgDetail.CurrentColumn);
                if (item.value[columnNo] == null) { return; }

                bool action = false;
                // A cell counts as a link if its column type is URL, if its value starts with
                // "http" in any case outside an Icon column, or if the value starts with "_Link=".
                if (item.parent.columns[columnNo].dataType == QueryDataColumnItem.CalDataType.URL) { action = true; }
                else if (item.value[columnNo] != null)
                {
                    if (item.value[columnNo].ToString().ToLower().StartsWith("http") &&
                        (item.parent.columns[columnNo].dataType != QueryDataColumnItem.CalDataType.Icon))
                    { action = true; }
                    else if (item.value[columnNo].ToString().StartsWith("_Link="))
                    { action = true; }
                }

                if (action)
                {
                    String itemValue = item.value[columnNo].ToString();
                    if (itemValue.StartsWith("_Link="))
                    {
                        // A "_Link=" value is cut down with SectionValueGet. Only a result
                        // starting with "http" is opened.
                        itemValue = Library.SectionValueGet(itemValue, "_Link=");
                    }
                    if (itemValue.Trim().Length == 0) { return; }
                    try
                    {
                        if (itemValue.ToLower().StartsWith("http"))
                        {
                            HtmlPage.Window.Navigate(new Uri(itemValue), "_blank");
                        }

                        // After a link click, the current column moves to the first column that is
                        // not of URL type.
                        for (int c = 0; c < dgDetail.Columns.Count; c++)
                        {
                            if (item.parent.columns[c].dataType != QueryDataColumnItem.CalDataType.URL)
                            {
                                dgDetail.CurrentColumn = dgDetail.Columns[c];
                                break;
                            }
                        }
                    }
                    catch { }
                }

                lbStats.Content = "";
                lbStats.Visibility = Visibility.Collapsed;

                // Stats need more than one selected row and a Number column. Rows with a null
                // value still add to the count; 10, null and 20 give Sum 30, Count 3 and Average
                // 10.
                if (dgDetail.SelectedItems != null && dgDetail.SelectedItems.Count > 1 &&
                    item.parent.columns[columnNo].dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Number)
                {
                    decimal tick = 0;
                    decimal sumColumn = 0;
                    foreach (var itemi in dgDetail.SelectedItems)
                    {
                        if (itemi is QueryDataRowItem)
                        {
                            item = itemi as QueryDataRowItem;
                            tick++;

                            if (item.value[columnNo] != null)
                            {
                                try { sumColumn = sumColumn + Convert.ToDecimal(item.value[columnNo]); }
                                catch { }
                            }
                        }

                    }
                    if (tick >= 2)
                    {
                        // The column's converter formats the sum and average as the column's own
                        // cells are formatted.
                        DataGridConverterGeneric dgcg = new DataGridConverterGeneric(item.parent.columns[columnNo]);;
                        lbStats.Content = "Sum " + dgcg.Convert(sumColumn, null, null, null) +
                            " Average " + dgcg.Convert((sumColumn / tick), null, null, null) +
                            " Count " + tick.ToString();

                        // Stats sit in the paging bar, so the bar is shown first.
                        ShowPageNavagation();
                        lbStats.Visibility = Visibility.Visible;
                    }
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// Current-cell changes are handled by DataGridLibrary.
        /// </summary>
        private void dgDetail_CurrentCellChanged(object sender, EventArgs e)
        {
            _dataGridLibrary.CurrentCellChanged(sender, e);
        }

        /// <summary>
        /// The pager takes the chosen size, parsed from the selected string.
        /// </summary>
        private void cbPageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbPageSize == null) { return; }
                if (cbPageSize.SelectedItem == null) { return; }

                dataPager1.PageSize = Library.ValInt(cbPageSize.SelectedItem.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Filters rows by the trimmed, lower-cased text in the find box, through the view model.
        /// With no data it returns before the cursors change; the finally block resets all three
        /// cursors on every other path.
        /// </summary>
        private void txFind_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_queryList == null) { return; }
                if (_queryList.rows.Count == 0) { return; }

                this.Cursor = Cursors.Wait;
                dgDetail.Cursor = Cursors.Wait;
                txFind.Cursor = Cursors.Wait;
                String findKey = (sender as TextBox).Text.Trim().ToLower();

                DataGridViewModel viewModel = layoutRoot.DataContext as DataGridViewModel;
                if (viewModel == null) { return; }
                viewModel.FilterDataBySearchKey(findKey);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                MessageBox.Show(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" +
                    ex.Message, "Error", MessageBoxButton.OK);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                dgDetail.Cursor = Cursors.Arrow;
                txFind.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Setting the text raises TextChanged, so clearing the box also clears the search filter
        /// through txFind_TextChanged.
        /// </summary>
        private void btFindClear_Click(object sender, RoutedEventArgs e)
        {
            txFind.Text = "";
        }

        /// <summary>
        /// Only raises the flag. The running print job checks it on its next PrintPage event.
        /// </summary>
        private void btPrintAbort_Click(object sender, RoutedEventArgs e)
        {
            _printAbort = true;
            btPrintAbort.Content = "Aborting";
        }
    }
}
