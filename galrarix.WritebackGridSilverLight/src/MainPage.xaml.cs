/*
 * Loads a table of rows from a data service into a paged DataGrid, lets the user find, filter,
 * group, export and drill through, and writes edited rows back one at a time. layoutRoot_Loaded
 * reads the init parameters and starts the data request, by POST through DataPost when the query
 * text is long and by WebClient GET otherwise. DownloadStringCallback decodes the reply and builds
 * QueryDataList, DataGridLibrary and DataGridViewModel, then binds the pager and grid to the view
 * model's PagedCollectionView. The right-click menu routes to the handlers below. Find, filter,
 * add and delete all replace that view and rebind the pager and grid. Once the first load
 * completes, a timer pings the service every ten minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Data;
using System.Reflection;
using System.Windows.Browser;
using System.Collections.ObjectModel;
using System.Windows.Resources;
using System.Windows.Threading;

namespace galrarix.WritebackGridSilverLight
{
    public partial class MainPage : UserControl
    {
        #region CLASS VARIABLES

        /// <summary>
        /// Startup key/value settings, stored once by the constructor and read everywhere through
        /// Library.GetParamString and GetParamInt for URLs, captions, icons, page size, colours and
        /// menu content.
        /// </summary>
        private IDictionary<string, string> _initParameters;
        /// <summary>
        /// Ordinals of the grouped columns, each in brackets and in the order added, so grouping
        /// column 2 and then column 0 gives "[2][0]". The brackets keep Contains exact: "[1]" does
        /// not match inside "[12]". It is emptied on every data load and by Group Clear.
        /// </summary>
        public string _groupsInPlay = "";
        /// <summary>
        /// Drill-through URL that still holds the "{_id}" token, set only when a long URL is
        /// registered on the server first; UrlRegisterDrillThroughCallback replaces the token with
        /// the returned id.
        /// </summary>
        public string _drillThroughUrlRegisterAction = "";
        /// <summary>
        /// The loaded data model, null until DownloadStringCallback builds it; the heartbeat tests
        /// it for null before reading its session fields.
        /// </summary>
        public QueryDataList _queryList = null;
        /// <summary>
        /// Rebuilt from scratch on every right-click; each menu handler sets IsOpen to false before
        /// it acts.
        /// </summary>
        public ContextMenu contextMenuActions = null;
        /// <summary>
        /// Top margin of the grid captured at load; ShowPageNavagation puts it back after hiding
        /// navigation has set the margin to zero.
        /// </summary>
        public double _navationMarginTop = 0;
        /// <summary>
        /// Created on each data load around _queryList and dgDetail; every DataGridViewModel on
        /// this page is built from it.
        /// </summary>
        public DataGridLibrary _dataGridLibrary = null;
        /// <summary>
        /// Set once the load sequence has run, so a repeated Loaded event does not send a second
        /// data request or start a second timer.
        /// </summary>
        public bool alreadyLoaded = false;
        public DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Set at the end of DownloadStringCallback on both the success and the service-error path;
        /// the heartbeat does nothing until then.
        /// </summary>
        public bool completedFirstCallback = false;
        /// <summary>
        /// Its completed event is wired to UserSessionHeartBeatCallBack at load, while each
        /// heartbeat tick sends its request through a new WebClient.
        /// </summary>
        WebClient _dispatcherTimerRest = new WebClient();


        /// <summary>
        /// True while the context menu is being built; the CommitEdit done during that build can
        /// raise RowEditEnded, and this flag stops that handler from starting RowSaveAll.
        /// </summary>
        private bool _rightClickMenuActive = false;
        /// <summary>
        /// Values taken by Copy Row, with identity columns set to null; while it is non-null the
        /// menu offers Paste Row, which seeds a new row from it.
        /// </summary>
        private QueryDataRowItem _copyRow = null;
        /// <summary>
        /// The most recent post; DownloadStringCallback and UrlRegisterDrillThroughCallback read
        /// responseTxt from it when their event args are null, so that reply belongs to whichever
        /// post was assigned here last.
        /// </summary>
        private DataPost _dataPost = new DataPost();
        /// <summary>
        /// Index in _queryList.rows of the row just added by btAddRow_Click, or -1;
        /// dgDetail_RowEditEnded uses it to skip the auto-save for a new row when no row is
        /// selected.
        /// </summary>
        private int _newRowIndex = -1;

        #endregion CLASS VARIABLES

        #region INITIAL LOAD

        // EXECUTES ON STARTUP TO READ THE REQUIRED STARTUP PARAMETERS

        public MainPage(IDictionary<string, string> initParameters)
        {
            // Creates the XAML-declared controls (dgDetail, dataPager1, the buttons and labels),
            // which every other member here refers to.
            InitializeComponent();

            // Only stores the parameters; the data request, captions and timer wait for
            // layoutRoot_Loaded, when the controls are in the tree.
            _initParameters = initParameters;
        }

        // EXECUTES WHEN THE OBJECT IS FINALLY LOADED - LOAD UP EVERYTHING

        private void layoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loaded can be raised more than once for the same control, and only the first
                // pass may start the request and the timer.
                if (alreadyLoaded) { return; }

                #region READ DATA SOURCE

                // The data service URL comes from the UrlDataSource parameter; when it is missing
                // or empty a fixed internal URL is used instead.
                string urlDataSource = Library.GetParamString(_initParameters, "UrlDataSource", "");

                if (urlDataSource.Length == 0)
                {
                    // FORCE INTERNAL READ
                    urlDataSource = "http://localhost/mdService1Rest/DataSource/?query=_Writeback&productcode=SLPlanner&tablecode=SecPeriod";
                }

                // Makes sure the appended parameters join with a separator, so "...?query=x"
                // becomes "...?query=x&dfmt=bzip2&dtotals=0&saltHash=...".
                if (!urlDataSource.EndsWith("&")) { urlDataSource += "&"; }
                // Asks for the bzip2 format without totals, and adds saltHash built from the
                // current day, hour, minute and second, such as "15093012", so the request URL
                // changes from one second to the next.
                urlDataSource += "dfmt=bzip2&dtotals=0&saltHash=" + String.Format("{0:ddHHmmss}", DateTime.Now);


                // recode post
                urlDataSource = urlDataSource.Replace("/TableSilverlight/", "/DataSource/").Replace("/TableSilverlight?", "/DataSourcePost?");

                // Finds where the parameters start: the first "?", or the first "&" when there is
                // no "?" (IndexOf gives -1) or it sits at position 0.
                int runPos = urlDataSource.IndexOf("?");
                if (runPos <= 0) { runPos = urlDataSource.IndexOf("&"); }
                // MidZ is given runPos + 1 and the whole length to take the parameter text after
                // the separator; for "/DataSource/?query=a&b=1" that is "query=a&b=1".
                string postPayload = Library.MidZ(urlDataSource, runPos + 1, urlDataSource.Length);

                // Parameter text longer than 20 characters is sent as a POST body; shorter text
                // stays in the URL of a plain GET.
                if (postPayload.Length > 20)
                {
                    // Points the request at the POST endpoint, so ".../DataSource/?..." becomes
                    // ".../DataSourcePost/?...".
                    string urlNew = urlDataSource.Replace("/DataSource/", "/DataSourcePost/").Replace("/DataSource?", "/DataSourcePost?");
                    _dataPost = new DataPost();
                    // The POST reply goes to the same callback as the GET; the callback treats
                    // null event args as coming from this DataPost and reads its responseTxt.
                    _dataPost.CompletedString += new DownloadStringCompletedEventHandler(DownloadStringCallback);
                    _dataPost.BeginRequest(urlNew, postPayload);
                }
                else
                {
                    // GET path: the WebClient hands DownloadStringCallback a
                    // DownloadStringCompletedEventArgs that carries either Result or Error.
                    WebClient rest = new WebClient();
                    rest.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DownloadStringCallback);
                    rest.DownloadStringAsync(new Uri(urlDataSource));
                }


                #endregion READ DATA SOURCE


                // REMEMBER WHERE NAVIGATION IS
                _navationMarginTop = dgDetail.Margin.Top;
                // Set only after the request has been started, so an exception above skips it and
                // a later Loaded event tries the whole sequence again.
                alreadyLoaded = true;

                // SAVE CAPTIONS
                lbFind.Content = Library.GetParamString(_initParameters, "CaptionFind", "Find");
                // Caption parameters replace the English defaults on the visible labels and
                // buttons; the menu captions are read again each time the menu is built.
                lbPleaseWait.Content = Library.GetParamString(_initParameters, "CaptionPleaseWait", "Please Wait ...");
                btSave.Content = Library.GetParamString(_initParameters, "CaptionSave", "Save");
                btDeleteRow.Content = Library.GetParamString(_initParameters, "CaptionDelete", "Delete");
                btAddRow.Content = Library.GetParamString(_initParameters, "CaptionAdd", "Add");


                // RESET LANGUAGE
                string userLanguage = Library.GetParamString(_initParameters, "Language", "");
                // An empty Language parameter, or any code starting "en", leaves the page's
                // default language unchanged.
                if (userLanguage.Length > 0)
                {
                    if (userLanguage.StartsWith("en") == false)
                    {
                        try
                        {
                            // GetLanguage parses the language tag; an exception from an
                            // unrecognised tag is swallowed, so the page keeps its default
                            // language.
                            System.Windows.Markup.XmlLanguage lang = System.Windows.Markup.XmlLanguage.GetLanguage(userLanguage);
                            // Both the page and the pager get the language, so the values they
                            // display are formatted for that culture.
                            base.Language = lang;
                            dataPager1.Language = lang;
                        }
                        catch { ; }
                    }
                }

                #region HEART BEAT SETUP

                try
                {
                    // The timer runs on the UI dispatcher, so UserSessionHeartBeat can touch page
                    // fields directly.
                    _dispatcherTimer = new DispatcherTimer();
                    _dispatcherTimer.Tick += new EventHandler(UserSessionHeartBeat);
                    // TimeSpan(days, hours, minutes, seconds, milliseconds): ten minutes between
                    // ticks.
                    _dispatcherTimer.Interval = new TimeSpan(0, 0, 10, 0, 0); // 10 minutes
                    _dispatcherTimerRest.DownloadStringCompleted += new DownloadStringCompletedEventHandler(UserSessionHeartBeatCallBack);
                    _dispatcherTimer.Start();
                    GC.KeepAlive(_dispatcherTimer);
                }
                catch { ; }

                #endregion HEART BEAT SETUP





            }
            catch (Exception ex)
            {
                // On a load exception the please-wait label stays visible behind the error box.
                // The message shows the type name, the method name and the exception text, the
                // same pattern every handler here uses.
                lbPleaseWait.Visibility = System.Windows.Visibility.Visible;
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }


        #endregion INITIAL LOAD

        #region HEART BEAT CHECK

        /// <summary>
        /// Tick handler that tells the service the user session is still in use.
        /// </summary>
        public void UserSessionHeartBeat(object o, EventArgs sender)
        {
            // THIS CALLBACK GETS FIRED EVERY 10 MINUTES TO INDICATE TO SERVICE THAT SESSION IS STILL ACTIVE

            try
            {
                // No ping before the first data reply, because the session ID and base URL come
                // from the loaded data.
                if (completedFirstCallback == false) { return; }

                if (_queryList == null) { return; }
                // Without a session ID there is nothing to keep alive, so the timer keeps ticking
                // and nothing is sent.
                if (_queryList.sessionID.Length == 0) { return; }

                // The timer is stopped while the request is out and restarted by the callback, so
                // only one ping is in flight and the next one counts from the reply.
                _dispatcherTimer.Stop();

                // Builds base + "UserSessionCheck?usid=S1&resultFormat=simple", plus
                // "&language=xx" when the loaded data carries a language.
                string dispatcherUrl = _queryList.baseUrl + "UserSessionCheck?usid=" + _queryList.sessionID  ;
                dispatcherUrl += "&resultFormat=simple";
                if (_queryList.language.Length > 0) { dispatcherUrl += "&language=" + _queryList.language; }

                WebClient rest = new WebClient();
                rest.DownloadStringCompleted += new DownloadStringCompletedEventHandler(UserSessionHeartBeatCallBack);
                rest.DownloadStringAsync(new Uri(dispatcherUrl));
            }
            catch { ; }
        }

        /// <summary>
        /// Completion handler for the session ping; the reply content plays no part in what happens
        /// next.
        /// </summary>
        private void UserSessionHeartBeatCallBack(Object sender, DownloadStringCompletedEventArgs e)
        {
            // HEART BEAT WE DONT CARE

            try
            {
                // The timer is restarted before the result is checked, so a failed or cancelled
                // ping does not end the heartbeat.
                _dispatcherTimer.Start();
                if (e != null)
                {
                    if (!e.Cancelled && e.Error == null)
                    {
                        string str = e.Result;
                    }
                }
            }
            catch { ; }
        }

        #endregion HEART BEAT CHECK


        #region SHOW RIGHT CLICK MENU

        /// <summary>
        /// Left-click on the dedicated ellipsis button that opens the same context menu as a
        /// right-click.
        /// </summary>
        private void showMenuMobile_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // SILVERLIGHT CURRENTLY DOES NOT SUPPORT TOUCH - PROVIDE MENU VIA DEDICATED "TOUCH" ELLIPSIS BUTTON

            try
            {
                // Passes the button's mouse args on, so the menu opens at the tap point and the
                // row under it is selected.
                dgDetail_MouseRightButtonUp(sender, e);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Right-button-down handler on the grid.
        /// </summary>
        private void dgDetail_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // SILVERLIGHT RIGHT CLICK - CURRENTLY FAILES

            try
            {
                if (e == null) { return; }

                // In Silverlight the grid gets MouseRightButtonUp only if MouseRightButtonDown was
                // handled, and handling it also suppresses the plugin's own menu.
                e.Handled = true;  // disable default IE menu
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }

        }

        /// <summary>
        /// Builds the context menu from the current permissions, selection, copy buffer, init
        /// parameters and column state, then opens it at the pointer.
        /// </summary>
        private void dgDetail_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Raised before CommitEdit so that RowEditEnded, fired by the commit, skips the
            // auto-save; the finally block clears it again.
            _rightClickMenuActive = true;
            // Commits the edit in progress, keeping the typed values, and then cancels any edit
            // state left over before the menu takes focus.
            dgDetail.CommitEdit();
            dgDetail.CancelEdit();
            // Each right-click starts from an empty menu, so items always reflect the current
            // state.
            contextMenuActions = new ContextMenu();
            contextMenuActions.Name = "gridMenu";
            // Names the section being built; the outer catch appends it to the error text to show
            // where the build failed.
            string methodDone = "";



            try
            {
                if (dgDetail.Columns == null) { return; }
                // A grid without columns gets no menu; the return still runs the finally block, so
                // _rightClickMenuActive is cleared.
                if (dgDetail.Columns.Count == 0) { return; }

                SuperMenuItem mainMenu;
                SuperMenuItem subMenu;

                #region Heading - full row save etc


                methodDone = "Update Menu";

                // SAVE - HAD UNSAVED DATA


                if (_queryList.saveRequired == true && btSave.IsEnabled == true)
                {
                    // Save appears only when there are unsaved changes and the Save button is
                    // enabled; clicking it runs btSave_Click and so RowSaveAll.
                    mainMenu = new SuperMenuItem();
                    mainMenu.Header = Library.GetParamString(_initParameters, "CaptionSave", "Save");
                    mainMenu.CommandParameter = "";
                    mainMenu.Icon = Library.GetIcon(_initParameters, "Window_New");
                    mainMenu.Click += new RoutedEventHandler(btSave_Click);
                    contextMenuActions.Items.Add(mainMenu);
                }

                // INSERT/COPY/PASTE ETC



                if (btAddRow.IsEnabled == true)
                {

                    // btAddRow.IsEnabled mirrors allowInsert after each load, so the add, paste
                    // and copy items appear only when inserts are allowed.
                    mainMenu = new SuperMenuItem();
                    mainMenu.Header = Library.GetParamString(_initParameters, "CaptionAddRow", "Add Row");
                    mainMenu.CommandParameter = "";
                    mainMenu.Icon = Library.GetIcon(_initParameters, "New");
                    mainMenu.Click += new RoutedEventHandler(btAddRow_Click);
                    contextMenuActions.Items.Add(mainMenu);


                    // DISPLAY IF INSERT/COPY MODE HAS SAVED DUMMY ROW
                    if (_copyRow != null)
                    {
                        // Paste Row appears only after a Copy Row; PasteRow_Click calls
                        // btAddRow_Click with the string "Paste" as sender.
                        mainMenu = new SuperMenuItem();
                        mainMenu.Header = Library.GetParamString(_initParameters, "CaptionPasteRow", "Paste Row");
                        mainMenu.CommandParameter = "";
                        mainMenu.Icon = Library.GetIcon(_initParameters, "");  // not used yet
                        mainMenu.Click += new RoutedEventHandler(PasteRow_Click);
                        contextMenuActions.Items.Add(mainMenu);
                    }


                    // DISPLAY IF APPROPRIATE - EG ROW SELECTED
                    if (dgDetail.SelectedItem != null)
                    {
                        // Copy Row needs a selected item that is a QueryDataRowItem; group headers
                        // and other items get no copy entry.
                        QueryDataRowItem row = dgDetail.SelectedItem as QueryDataRowItem;
                        if (row != null)
                        {
                            mainMenu = new SuperMenuItem();
                            mainMenu.Header = Library.GetParamString(_initParameters, "CaptionCopyRow", "Copy Row");
                            mainMenu.CommandParameter = "";
                            mainMenu.Icon = Library.GetIcon(_initParameters, "");  // not used yet
                            mainMenu.Click += new RoutedEventHandler(CopyRow_Click);
                            contextMenuActions.Items.Add(mainMenu);
                        }
                    }
                }

                if (btDeleteRow.IsEnabled == true)
                {
                    // Delete Row appears whenever the Delete button is enabled, which follows
                    // allowDelete after each load.
                    mainMenu = new SuperMenuItem();
                    mainMenu.Header = Library.GetParamString(_initParameters, "CaptionDeleteRow", "Delete Row");
                    mainMenu.CommandParameter = "";
                    mainMenu.Icon = Library.GetIcon(_initParameters, "Delete");
                    mainMenu.Click += new RoutedEventHandler(btDeleteRow_Click);
                    contextMenuActions.Items.Add(mainMenu);
                }



                #endregion Heading - full row save etc



                // This separator is added even when none of the row items above were added.
                contextMenuActions.Items.Add(new Separator());





                #region Drill Through Url Menu



                // Drill-through entries come from the parameters DrillUrl1..DrillUrlN,
                // DrillTitle1..N and DrillType1..N, where N is DrillCount.
                int drillCount = Library.GetParamInt(_initParameters, "DrillCount", 0);
                if (drillCount > 0)
                {
                    methodDone = "drillM";
                    try
                    {
                        string drillUrlFixed;                        
                        string drillTitle;
                        for (int p = 1; p <= drillCount; p++)
                        {
                            drillUrlFixed = Library.GetParamString(_initParameters, "DrillUrl" + p.ToString(), "");
                            // An empty URL skips only that slot: with DrillCount 3 and DrillUrl2
                            // empty, items 1 and 3 appear.
                            if (drillUrlFixed.Length == 0) { continue; }

                            drillTitle = Library.GetParamString(_initParameters, "DrillTitle" + p.ToString(), "");

                            mainMenu = new SuperMenuItem();
                            mainMenu.Header = drillTitle;
                            // The item carries its URL template, which DrillThrough_Click fills
                            // from the selected row.
                            mainMenu.CommandParameter = drillUrlFixed;
                            mainMenu.Icon = Library.GetIcon(_initParameters, "DrillThrough");
                            // For DrillType "Query" in slot 2 the name is "TypeIsQuery_2";
                            // DrillThrough_Click looks for "Query" in it to choose between
                            // appending &outfN parameters and replacing {%_fN} placeholders.
                            mainMenu.Name = "TypeIs" + Library.GetParamString(_initParameters, "DrillType" + p.ToString(), "") + "_" + p.ToString();
                            mainMenu.Click += new RoutedEventHandler(DrillThrough_Click);
                            contextMenuActions.Items.Add(mainMenu);
                        }

                        // A failure while building the drill entries is reported, and the rest of
                        // the menu is still built.
                        contextMenuActions.Items.Add(new Separator());
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + ".DrillThroughMenu"
                            + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
                    }
                }


                #endregion Drill Through Url Menu




                #region Group Menu

                if (_queryList != null)
                {
                    // Group, Filter and Save As are offered only when the loaded data has columns.
                    if (_queryList.columns.Count > 0)
                    {
                        methodDone = "Group By";

                        // NEW LOGIC WOULD ADD NEW GROUPING TO EXISTING GROUPING
                        // DONT REALLY NEED THE SUBMENU ANYMORE

                        mainMenu = new SuperMenuItem();
                        // The Group entry has no click handler of its own; only its sub-items act.
                        mainMenu.Header = Library.GetParamString(_initParameters, "CaptionGroup", "Group");
                        mainMenu.Icon = Library.GetIcon(_initParameters, "LookupHierarchy");
                        contextMenuActions.Items.Add(mainMenu);

                        // Clear, Collapse All and Expand All appear only while some grouping is
                        // active.
                        if (_groupsInPlay.Length > 0)
                        {
                            subMenu = new SuperMenuItem();
                            subMenu.Header = Library.GetParamString(_initParameters, "CaptionClear", "Clear");
                            subMenu.Icon = Library.GetIcon(_initParameters, "Delete");
                            subMenu.Click += new RoutedEventHandler(GroupByClear_Click);
                            mainMenu.Items.Add(subMenu);

                            subMenu = new SuperMenuItem();
                            subMenu.Header = Library.GetParamString(_initParameters, "CaptionCollapseAll", "Collapse All");
                            subMenu.Icon = Library.GetIcon(_initParameters, "Navigate_Up");
                            subMenu.Click += new RoutedEventHandler(GroupByCollapseAll_Click);
                            mainMenu.Items.Add(subMenu);

                            subMenu = new SuperMenuItem();
                            subMenu.Header = Library.GetParamString(_initParameters, "CaptionExpandAll", "Expand All");
                            subMenu.Icon = Library.GetIcon(_initParameters, "Navigate_Down");
                            subMenu.Click += new RoutedEventHandler(GroupByExpandAll_Click);
                            mainMenu.Items.Add(subMenu);


                            mainMenu.Items.Add(new Separator());
                        }

                        // colNum counts the columns in order, so each sub-item's name carries its
                        // ordinal, such as "GroupColumn3", which GroupByAdd_Click parses back.
                        int colNum = -1;
                        if (mainMenu != null)
                        {
                            foreach (var column in _queryList.columns)
                            {
                                colNum++;
                                // Columns that are already grouped are left out, so the same
                                // column cannot be added as a second grouping level.
                                if (!_groupsInPlay.Contains("[" + colNum.ToString() + "]"))
                                {
                                    subMenu = new SuperMenuItem();
                                    subMenu.Header = column.caption;
                                    subMenu.Name = "GroupColumn" + colNum.ToString();
                                    subMenu.Click += new RoutedEventHandler(GroupByAdd_Click);
                                    mainMenu.Items.Add(subMenu);
                                }
                            }
                        }




                    }
                }


                #endregion Group Menu



                #region Column Filter Menu

                if (_queryList != null)
                {
                    if (_queryList.columns.Count > 0)
                    {
                        methodDone = "Filter Col";

                        // CLEAR

                        mainMenu = new SuperMenuItem();
                        mainMenu.Header = Library.GetParamString(_initParameters, "CaptionFilter", "Filter");
                        mainMenu.Icon = Library.GetIcon(_initParameters, "Filter");
                        contextMenuActions.Items.Add(mainMenu);


                        // A single Clear item is added if any column has filter values; the break
                        // stops after the first such column.
                        foreach (QueryDataColumnItem column in _queryList.columns)
                        {
                            if (column.filtedValues != null)
                            {
                                if (column.filtedValues.Count > 0)
                                {
                                    subMenu = new SuperMenuItem();
                                    subMenu.Header = Library.GetParamString(_initParameters, "CaptionClear", "Clear");
                                    subMenu.Icon = Library.GetIcon(_initParameters, "Delete");
                                    subMenu.Click += new RoutedEventHandler(FilterColumnMenuClear_Click);
                                    mainMenu.Items.Add(subMenu);

                                    break;  // ONLY WANT ONCE
                                }
                            }
                        }


                        int colNum = -1;
                        // Every column gets a filter entry named "FilterColumn<ordinal>"; columns
                        // whose filter list is not empty also show the filter icon.
                        foreach (QueryDataColumnItem column in _queryList.columns)
                        {
                            colNum++;
                            subMenu = new SuperMenuItem();
                            subMenu.Header = column.caption;
                            subMenu.Name = "FilterColumn" + colNum.ToString();
                            if (column.filtedValues != null)
                            {
                                if (column.filtedValues.Count > 0)
                                {
                                    subMenu.Icon = Library.GetIcon(_initParameters, "Filter");
                                }
                            }
                            subMenu.Click += new RoutedEventHandler(FilterColumnMenu_Click);
                            mainMenu.Items.Add(subMenu);
                        }

                        contextMenuActions.Items.Add(new Separator());

                    }
                }


                #endregion Column Filter Menu





                #region Save/Export

                if (_queryList != null)
                {
                    if (_queryList.columns.Count > 0)
                    {
                        methodDone = "Save";

                        // Save As holds one sub-item per export URL parameter that is not empty;
                        // each opens that URL in a new window through SaveAs_Click.
                        mainMenu = new SuperMenuItem();
                        mainMenu.Header = Library.GetParamString(_initParameters, "CaptionSaveAs", "Save As");
                        mainMenu.Icon = Library.GetIcon(_initParameters, "Save");
                        contextMenuActions.Items.Add(mainMenu);



                        // Each export parameter is read twice, once to test that it is not empty
                        // and once to store it as the CommandParameter.
                        if (Library.GetParamString(_initParameters, "ExportAsCsvUrl", "").Length > 0)
                        {
                            subMenu = new SuperMenuItem();
                            subMenu.Header = "CSV";
                            subMenu.Icon = Library.GetIcon(_initParameters, "Excel");
                            subMenu.CommandParameter = Library.GetParamString(_initParameters, "ExportAsCsvUrl", "");
                            subMenu.Click += new RoutedEventHandler(SaveAs_Click);
                            mainMenu.Items.Add(subMenu);
                        }

                        if (Library.GetParamString(_initParameters, "ExportAsWordUrl", "").Length > 0)
                        {
                            subMenu = new SuperMenuItem();
                            subMenu.Header = "Word";
                            subMenu.Icon = Library.GetIcon(_initParameters, "");
                            subMenu.CommandParameter = Library.GetParamString(_initParameters, "ExportAsWordUrl", "");
                            subMenu.Click += new RoutedEventHandler(SaveAs_Click);
                            mainMenu.Items.Add(subMenu);
                        }

                        if (Library.GetParamString(_initParameters, "ExportAsHtmlUrl", "").Length > 0)
                        {
                            subMenu = new SuperMenuItem();
                            subMenu.Header = "HTML";
                            subMenu.CommandParameter = Library.GetParamString(_initParameters, "ExportAsHtmlUrl", "");
                            subMenu.Click += new RoutedEventHandler(SaveAs_Click);
                            mainMenu.Items.Add(subMenu);
                        }

                        if (Library.GetParamString(_initParameters, "ExportAsPdfUrl", "").Length > 0)
                        {
                            subMenu = new SuperMenuItem();
                            subMenu.Header = "PDF";
                            subMenu.CommandParameter = Library.GetParamString(_initParameters, "ExportAsPdfUrl", "");
                            subMenu.Click += new RoutedEventHandler(SaveAs_Click);
                            mainMenu.Items.Add(subMenu);
                        }

                        if (Library.GetParamString(_initParameters, "ExportAsXmlUrl", "").Length > 0)
                        {
                            subMenu = new SuperMenuItem();
                            subMenu.Header = "XML";
                            subMenu.CommandParameter = Library.GetParamString(_initParameters, "ExportAsXmlUrl", "");
                            subMenu.Click += new RoutedEventHandler(SaveAs_Click);
                            mainMenu.Items.Add(subMenu);
                        }


                        if (Library.GetParamString(_initParameters, "MenuPrintUrl", "").Length > 0)
                        {
                            // Print is a top-level item rather than a Save As entry, and it goes
                            // through LaunchUrl_Click, which also refuses a URL that starts with
                            // "&".
                            methodDone = "Print";
                            mainMenu = new SuperMenuItem();
                            mainMenu.Header = Library.GetParamString(_initParameters, "CaptionPrint", "Print");
                            mainMenu.Icon = Library.GetIcon(_initParameters, "Printer");
                            mainMenu.CommandParameter = Library.GetParamString(_initParameters, "MenuPrintUrl", "");
                            mainMenu.Click += new RoutedEventHandler(LaunchUrl_Click);
                            contextMenuActions.Items.Add(mainMenu);
                        }



                    }
                }

                #endregion Save/Export






                #region Options

                // The Options menu is added on every right-click, even when no data has loaded.
                methodDone = "Options";

                mainMenu = new SuperMenuItem();
                mainMenu.Header = Library.GetParamString(_initParameters, "CaptionOptions", "Options");
                mainMenu.Icon = Library.GetIcon(_initParameters, "Attributes");
                contextMenuActions.Items.Add(mainMenu);

                // SHOW HIDE PAGE NAVIATION
                subMenu = new SuperMenuItem();
                // The caption follows the current state: navigation hidden gives the Show caption,
                // visible gives the Hide caption.
                if (stackPanelPaging.Visibility == Visibility.Collapsed)
                {
                    subMenu.Header = Library.GetParamString(_initParameters, "CaptionNavigationShow", "Show Page Naviation");
                }
                else
                {
                    subMenu.Header = Library.GetParamString(_initParameters, "CaptionNavigationHide", "Hide Page Naviation");
                }
                subMenu.Click += new RoutedEventHandler(ShowHidePageNavagtion_Click);
                mainMenu.Items.Add(subMenu);


                // SHOW FIND
                subMenu = new SuperMenuItem();
                // Find visibility is judged from lbFind alone; ShowHideFind_Click switches lbFind,
                // txFind and btFindClear together.
                if (lbFind.Visibility == Visibility.Collapsed)
                {
                    subMenu.Header = Library.GetParamString(_initParameters, "CaptionFindShow", "Show Find");
                }
                else
                {
                    subMenu.Header = Library.GetParamString(_initParameters, "CaptionFindHide", "Hide Find");
                }
                subMenu.Click += new RoutedEventHandler(ShowHideFind_Click);
                mainMenu.Items.Add(subMenu);



                #endregion Options



                // Positioning and row selection are best effort; any exception is swallowed so the
                // menu still opens.
                try
                {
                    methodDone = "GetPosition";
                    // GetPosition(null) gives coordinates relative to the plugin root, which suits
                    // both the menu offsets and FindElementsInHostCoordinates.
                    Point pt = e.GetPosition(null);
                    this.contextMenuActions.HorizontalOffset = pt.X;
                    this.contextMenuActions.VerticalOffset = pt.Y;

                    int rowIndex = 0;
                    int columnIndex = 0;
                    object dataContext;
                    GetGridRowColumnIndex(pt, dgDetail, out rowIndex, out columnIndex, out dataContext);
                    // Selects the row under the pointer so Copy, Delete and drill-through act on
                    // it; a miss leaves rowIndex at -1 and the selection unchanged.
                    if (rowIndex >= 0)
                    {
                        dgDetail.SelectedIndex = rowIndex;
                    }
                }
                catch { ; }






                methodDone = "ShowMenu";
                // Opening the menu is the last step, after the items and the offsets are set.
                this.contextMenuActions.IsOpen = true;
            }
            catch (Exception ex)
            {
                // Reports which section failed, then still tries to open the menu with whatever
                // items were added before the failure.
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "." + methodDone
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
                try
                {
                    this.contextMenuActions.IsOpen = true;
                }
                catch { ; }
            }
            finally
            {
                // Runs on every exit path, including the early return when there are no columns.
                _rightClickMenuActive = false;
            }
        }

        #endregion SHOW RIGHT CLICK MENU

        #region DOWNLOAD COMPLETE



        /// <summary>
        /// Completion handler for the data request, from WebClient with real args or from DataPost
        /// with null args; it builds the grid or reports the error.
        /// </summary>
        private void DownloadStringCallback(Object sender, DownloadStringCompletedEventArgs e)
        {
            // A wait cursor and an empty menu for the rebuild; groups are forgotten because the
            // new view starts without any.
            this.Cursor = Cursors.Wait;
            dgDetail.Cursor = Cursors.Wait;
            contextMenuActions = new ContextMenu();
            _groupsInPlay = "";



            // Selection is turned off while the grid is rebuilt and set back to Single once the
            // settings are applied.
            dgDetail.SelectionMode = DataGridSelectionMode.None;
            lbStats.Content = "";

            // NO ERRORS RECEIVED
            if (e == null || (!e.Cancelled && e.Error == null))
            {
                // TURN OFF FILTER MESSAGE
                lbPleaseWait.Visibility = System.Windows.Visibility.Collapsed;


                #region SETUP INITIAL UI SETTINGS EG INITIAL PAGE SIZE


                // Rows per page, 25 unless SettingsPageSize says otherwise; applied to the pager
                // after the model is built.
                int pageSize = Library.GetParamInt(_initParameters, "SettingsPageSize", 25);

                string setval = Library.GetParamString(_initParameters, "SettingsFontSize", "");
                if (setval.Length > 0)
                {
                    try
                    {
                        dgDetail.FontSize = Convert.ToDouble(setval);
                    }
                    catch { ; }
                }

                setval = Library.GetParamString(_initParameters, "SettingsBackcolor", "");
                if (setval.Length > 0)
                {
                    // "Default" in any letter case keeps the XAML colours; any other value goes
                    // through Library.GetColours, and its border colour fills the root, the grid
                    // and the paging panel.
                    if (setval.Equals("Default", StringComparison.OrdinalIgnoreCase) == false)
                    {
                        string styleBorder = "";
                        string styleDataRow = "";
                        Library.GetColours(setval, out styleBorder, out styleDataRow);

                        layoutRoot.Background = Library.ValColorBrush(styleBorder);
                        dgDetail.Background = layoutRoot.Background;
                        stackPanelPaging.Background = layoutRoot.Background;

                        // SettingsForecolor is read only inside this branch, so it takes effect
                        // only when a non-default back colour is also given.
                        setval = Library.GetParamString(_initParameters, "SettingsForecolor", "");
                        if (setval.Length > 0)
                        {
                            dgDetail.Foreground = Library.ValColorBrush(setval);
                        }
                    }
                }

                setval = Library.GetParamString(_initParameters, "KeyBehaviour", "");
                if (setval.Equals("Block", StringComparison.OrdinalIgnoreCase))
                {
                    // A static flag on Library; this code only ever sets it to true, so it stays
                    // set for later loads in the same session.
                    Library._keyBlockModeCancel = true;
                }





                dgDetail.SelectionMode = DataGridSelectionMode.Single;



                // The list is rebuilt on each load from fixed choices.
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

                if (pageSize != 25)
                {
                    // A page size outside the usual default is appended so SelectedItem can match
                    // it; SettingsPageSize 60 adds "60" at the end.
                    cbPageSize.Items.Add(pageSize.ToString());
                }

                // Selection is matched by string, as the items are strings.
                cbPageSize.SelectedItem = pageSize.ToString();
                // Subscribed after SelectedItem is set, so the initial selection does not run
                // cbPageSize_SelectionChanged.
                cbPageSize.SelectionChanged += new SelectionChangedEventHandler(cbPageSize_SelectionChanged);


                #endregion SETUP INITIAL UI SETTINGS EG INITIAL PAGE SIZE



                #region BUILD GRID

                // get data

                string dataResult = "";
                if (e != null)
                {
                    // Real args mean the WebClient GET; null args mean the DataPost path, whose
                    // reply is held in _dataPost.responseTxt.
                    dataResult = e.Result;
                }
                else
                {
                    dataResult = _dataPost.responseTxt;
                }


                // bzip2 compressed

                try
                {
                    // The bzip2 reply arrives base64 encoded; when the text is not valid base64,
                    // as with an HTML error page, the catch keeps the raw text.
                    byte[] decode = Convert.FromBase64String(dataResult);
                    string dataResultUnZipped = Library.DecompressMemoryBZip2(decode);
                    dataResult = dataResultUnZipped;
                }
                catch { }


                // An HTML reply means the service returned a sign-in or error page instead of
                // data; the grid is left as it was.
                if (dataResult.StartsWith("<html") || dataResult.StartsWith("<!"))
                {
                    this.Cursor = Cursors.Arrow;
                    dgDetail.Cursor = Cursors.Arrow;
                    string message2 = "";
                    // The sign-in page is recognised by that function text, and the browser is
                    // sent to UserLogon on the same host with the current page as the redirect.
                    if (dataResult.Contains("function SignInWithToken(passUserToken)"))
                    {
                        string uriStr = (HtmlPage.Document.DocumentUri).ToString();
                        string uriPath = (HtmlPage.Document.DocumentUri.AbsolutePath).ToString();
                        string uri = uriStr.Replace(uriPath, "");
                        string url = uri + "/UserLogon/?redirect=" + HttpUtility.UrlEncode(uriStr);
                        HtmlPage.Window.Navigate(new Uri(url));
                        return;
                    }
                    else if (dataResult.Contains("<h4>"))
                    {
                        string find3, find3s;
                        // The text inside the first <h4> block becomes the message; without one,
                        // up to the first 1000 characters of the page are shown.
                        if (Library.FindBlock("<h4>", "</h4>", ref dataResult, out find3s, out find3))
                        {
                            message2 = Library.ErrorMessageDecode(find3.Trim());
                        }
                        else
                        {
                            message2 = Library.MidZ(dataResult, 0, 1000);
                        }
                    }

                    System.Windows.MessageBox.Show("Failed to read data from Service due to an error\r\n\r\n" + message2,
                        "Error", MessageBoxButton.OK);
                    // This early return skips the end of the method, so completedFirstCallback
                    // stays false and the heartbeat does not start; the cursors were already reset
                    // above.
                    return;
                }


                // An empty string is an empty sequence, which clears the old rows before the new
                // model is built.
                dgDetail.ItemsSource = "";

                _queryList = new QueryDataList(dgDetail, _initParameters);
                // QueryDataList parses the decoded text into columns, rows, permissions and
                // session details.
                _queryList.LoadData(dataResult);


                _dataGridLibrary = new DataGridLibrary(_queryList, dgDetail);
                // These flags configure the DataGridLibrary before Display builds the grid
                // columns.
                _dataGridLibrary.displayLoading = true;
                _dataGridLibrary.displayCustomFormattingPresent = false;

                // The view model copies the rows into its own collection and wraps them in a
                // PagedCollectionView; the PropertyChanged subscription lets later find and filter
                // results rebind the grid.
                DataGridViewModel dgvm = new DataGridViewModel(_dataGridLibrary);
                dgvm.PropertyChanged += dgvm_PropertyChanged;
                // DataContext makes the view model available to the XAML bindings on the page.
                layoutRoot.DataContext = dgvm;

                // The pager gets its size and source before Display and before the grid is given
                // the same view, so both page through one shared collection.
                dataPager1.PageSize = pageSize;
                dataPager1.DisplayMode = PagerDisplayMode.FirstLastPreviousNext;
                dataPager1.Source = dgvm.queryDataCollectView;
                _dataGridLibrary.Display();

                dgDetail.ItemsSource = dgvm.queryDataCollectView;


                // sometimes user has specified inset/delete options
                if (_queryList.allowUpdate == true)
                {
                    // Save is shown or hidden by allowUpdate; whether it is enabled is driven
                    // separately by saveRequired.
                    btSave.Visibility = Visibility.Visible;
                }
                else
                {
                    btSave.Visibility = Visibility.Collapsed;
                }


                // Add and Delete get both visibility and IsEnabled from the permissions, and the
                // context menu reads IsEnabled.
                if (_queryList.allowInsert == true)
                {
                    btAddRow.Visibility = Visibility.Visible;
                    btAddRow.IsEnabled = true;
                }
                else
                {
                    btAddRow.Visibility = Visibility.Collapsed;
                    btAddRow.IsEnabled = false;
                }

                if (_queryList.allowDelete == true)
                {
                    btDeleteRow.Visibility = Visibility.Visible;
                    btDeleteRow.IsEnabled = true;
                }
                else
                {
                    btDeleteRow.Visibility = Visibility.Collapsed;
                    btDeleteRow.IsEnabled = false;
                }


                #endregion BUILD GRID
            }
            else
            {
                // Service failure path: the please-wait label stays up and the grid is left
                // unbuilt.
                lbPleaseWait.Visibility = System.Windows.Visibility.Visible;
                this.Cursor = Cursors.Arrow;
                dgDetail.Cursor = Cursors.Arrow;

                string message = "";

                // The inner exception's message is preferred when present; a message containing
                // "Security" gets a hint about cross-domain policy appended.
                if (e.Error != null)
                {
                    if (e.Error != null) { message = e.Error.Message; }
                    if (e.Error.InnerException != null)
                    {
                        if (e.Error.InnerException.Message != null) { message = e.Error.InnerException.Message; }
                    }
                    if (message.Contains("Security")) { message += "\r\nCheck that cross domain policy is setup on IIS as permissions seems to be the issue"; }
                }

                System.Windows.MessageBox.Show("Failed to read data from Service.\r\nThe Service may not be responding or the connection has been lost\r\n\r\n" + message,
                    "Error", MessageBoxButton.OK);

            }


            // Marked on both the success and the service-error path, so the heartbeat can begin;
            // the HTML-reply path returned earlier.
            completedFirstCallback = true;

            lbPleaseWait.Visibility = System.Windows.Visibility.Collapsed;
            this.Cursor = Cursors.Arrow;
            dgDetail.Cursor = Cursors.Arrow;
        }

        #endregion GRID HAS BEEN BUILT

        #region COLUMN FILTERS

        /// <summary>
        /// Clears every column filter, reapplies filtering so all rows come back, and refreshes
        /// each column's filter icon.
        /// </summary>
        private void FilterColumnMenuClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                // Acts only for clicks from a menu item.
                if (!(sender is System.Windows.Controls.MenuItem)) { return; }

                foreach (QueryDataColumnItem column in _queryList.columns)
                {
                    // A new empty list, not null, so FilterDataByColumnFilters skips the column
                    // through its Count check.
                    column.filtedValues = new List<object>();
                }




                DataGridViewModel dgvm = layoutRoot.DataContext as DataGridViewModel;
                if (dgvm == null)
                {
                    return;
                }

                // Rebuilding the view raises queryDataCollectView, and dgvm_PropertyChanged then
                // rebinds the pager and grid.
                dgvm.FilterDataByColumnFilters();

                foreach (QueryDataColumnItem column in _queryList.columns)
                {
                    // Raises filterIcon on every column, so header icons bound to it update after
                    // the clear.
                    column.NotifyPropertyChanged("filterIcon");
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Menu entry for one column's filter; it opens the same dialog as the header filter icon.
        /// </summary>
        private void FilterColumnMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if (!(sender is System.Windows.Controls.MenuItem)) { return; }


                System.Windows.Controls.MenuItem item = sender as System.Windows.Controls.MenuItem;


                // The ordinal comes from the item name, so "FilterColumn4" gives 4.
                int colNum = Library.ValInt(item.Name.Replace("FilterColumn", ""));
                // The ordinal goes in as an int sender with null mouse args, so
                // FilterColumns_Click places the dialog at the grid's top left.
                FilterColumns_Click(colNum, null);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Opens the filter dialog for one column next to the click point, kept inside the
        /// right-hand limit set by farRightObject.
        /// </summary>
        private void FilterColumns_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                int colNum = 0;

                DataGridViewModel dgvm = layoutRoot.DataContext as DataGridViewModel;
                if (dgvm == null)
                {
                    return;
                }

                // The sender is either an int ordinal from the menu or the header Image, whose Tag
                // holds the ordinal.
                if (sender is int) { colNum = Convert.ToInt32(sender); }
                else
                {
                    Image elem = sender as Image;
                    if (elem == null) { return; }
                    colNum = Convert.ToInt32(elem.Tag);
                }

                childFilterColumn cFilterColumn = new childFilterColumn(colNum, _queryList, dgvm);

                cFilterColumn.HorizontalAlignment = HorizontalAlignment.Left;
                cFilterColumn.VerticalAlignment = VerticalAlignment.Top;

                Point pt = new Point();
                if (e != null)
                {
                    // STICK NEW FORM NEXT TO MOUSE CLICK
                    pt = e.GetPosition(dgDetail);
                }
                else
                {
                    // STICK NEW FORM ON TOP LEFT OF GRID

                    pt.X = 7;
                    pt.Y = 7;
                }

                // Transforming the page origin into grid coordinates gives the grid's offset
                // within the page, taken as an absolute value; farRightObject gives the right-hand
                // limit the same way.
                GeneralTransform tt = this.TransformToVisual(dgDetail);
                Point offset = tt.Transform(new Point(0, 0));

                GeneralTransform tt2 = this.TransformToVisual(farRightObject);
                Point offset2 = tt2.Transform(new Point(0, 0));

                // A click at X 400 inside a grid offset by 10 gives 410; with a dialog width of
                // 250 and the right limit at 600, 660 passes the limit, so the left edge becomes
                // 350. Values at or below zero become 1.
                int leftPosition = Convert.ToInt32(pt.X + Math.Abs(offset.X));
                if ((leftPosition + cFilterColumn.Width) >= Math.Abs(offset2.X))
                {
                    leftPosition = Convert.ToInt32(Math.Abs(offset2.X) - cFilterColumn.Width);
                }
                if (leftPosition <= 0) { leftPosition = 1; }



                // The top edge is the click Y plus the grid's vertical offset, or 7 plus that
                // offset when opened from the menu.
                cFilterColumn.Margin = new Thickness(leftPosition, Convert.ToInt32(pt.Y + Math.Abs(offset.Y)), 0, 0);
                cFilterColumn.Show();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// A find or filter replaces the view model's view, so the pager and grid are pointed at
        /// the new one.
        /// </summary>
        private void dgvm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DataGridViewModel dgvm = sender as DataGridViewModel;
            // Only a new view matters here; CurrentSortInEffect changes are ignored.
            if (dgvm == null || e.PropertyName != "queryDataCollectView") { return; }

            dataPager1.PageIndex = 0;  // make sure existing data pages wont crash
            dataPager1.Source = dgvm.queryDataCollectView;
            dgDetail.ItemsSource = dgvm.queryDataCollectView;
        }
        #endregion COLUMN FILTERS

        #region GROUP BY

        /// <summary>
        /// Removes every grouping level and forgets the recorded ordinals so all columns return to
        /// the Group menu.
        /// </summary>
        private void GroupByClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                // The pager's Source is the same PagedCollectionView the grid shows, so clearing
                // its GroupDescriptions ungroups the grid.
                _groupsInPlay = "";
                ((System.Windows.Data.PagedCollectionView)dataPager1.Source).GroupDescriptions.Clear();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        private void GroupByCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;

                // Only the top-level groups are walked; passing true to CollapseRowGroup also
                // collapses their nested subgroups.
                PagedCollectionView cv = (PagedCollectionView)dataPager1.Source;

                foreach (CollectionViewGroup cg in cv.Groups)
                {
                    dgDetail.CollapseRowGroup(cg, true);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        private void GroupByExpandAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                // Expands the top-level groups and, through the true argument, all their
                // subgroups.
                PagedCollectionView cv = (PagedCollectionView)dataPager1.Source;
                foreach (CollectionViewGroup cg in cv.Groups)
                {
                    dgDetail.ExpandRowGroup(cg, true);
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Adds the chosen column as a new grouping level beneath any existing ones.
        /// </summary>
        private void GroupByAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if (!(sender is System.Windows.Controls.MenuItem)) { return; }

                System.Windows.Controls.MenuItem item = sender as System.Windows.Controls.MenuItem;

                // GROUPS ARE RECORDED AS ORDINALS



                int colNum = Library.ValInt(item.Name.Replace("GroupColumn", ""));
                // Groups on the indexer path "value[n]"; the column's converter turns each row's
                // value into the group name the header shows.
                PropertyGroupDescription thisGroup = new PropertyGroupDescription("value[" + colNum.ToString() + "]", new DataGridConverterGeneric(_queryList.columns[colNum]));

                // Recording the ordinal removes this column from the Group menu the next time it
                // is built.
                _groupsInPlay = _groupsInPlay + "[" + colNum.ToString() + "]";
                ((System.Windows.Data.PagedCollectionView)dataPager1.Source).GroupDescriptions.Add(thisGroup);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }

        }

        #endregion GROUP BY

        #region CONTEXT MENU OPTIONS

        /// <summary>
        /// Opens the item's URL in a new browser window.
        /// </summary>
        private void LaunchUrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;

                if (sender == null) { return; }

                System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
                if (menuItem == null) { return; }

                if (menuItem.CommandParameter == null) { return; }
                if (menuItem.CommandParameter.ToString().Length <= 0) { return; }
                // A null, empty or "&"-prefixed parameter opens nothing.
                if (menuItem.CommandParameter.ToString().StartsWith("&")) { return; }

                HtmlPage.Window.Navigate(new Uri(menuItem.CommandParameter.ToString()), "_blank");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Shows or hides the find label, box and clear button together.
        /// </summary>
        private void ShowHideFind_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;
                if (sender == null) { return; }

                System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
                if (menuItem == null) { return; }

                if (lbFind.Visibility == Visibility.Collapsed)
                {
                    lbFind.Visibility = Visibility.Visible;
                    txFind.Visibility = Visibility.Visible;
                    btFindClear.Visibility = Visibility.Visible;

                    // Showing find also makes page navigation visible and restores the grid
                    // margin.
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
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Shows the paging panel and puts the grid back at the top margin recorded at load.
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
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Toggles the paging panel; hiding it sets the grid margin to zero so the grid moves up
        /// into the freed space.
        /// </summary>
        private void ShowHidePageNavagtion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;

                if (sender == null) { return; }

                System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
                if (menuItem == null) { return; }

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
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Opens the export URL in a new window; unlike LaunchUrl_Click it does not check for a
        /// leading "&amp;".
        /// </summary>
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                contextMenuActions.IsOpen = false;

                if (sender == null) { return; }

                System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
                if (menuItem == null) { return; }

                if (menuItem.CommandParameter == null) { return; }
                if (menuItem.CommandParameter.ToString().Length == 0) { return; }

                HtmlPage.Window.Navigate(new Uri(menuItem.CommandParameter.ToString()), "_blank");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }



        #endregion CONTEXT MENU OPTIONS

        #region ROWCHANGED

        /// <summary>
        /// Saves the selected row, if it is a data row, as an update.
        /// </summary>
        private void RowUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Clears the new-row marker, so the next RowEditEnded does not treat a row as
                // freshly added.
                _newRowIndex = -1;
                if (contextMenuActions != null) { this.contextMenuActions.IsOpen = false; }

                if (dgDetail.SelectedItem == null) { return; }

                if ((dgDetail.SelectedItem is QueryDataRowItem) == false) { return; }

                QueryDataRowItem row = dgDetail.SelectedItem as QueryDataRowItem;
                RowUpdate(row, false);

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Sends one row to the service as a form post, to EntryFormDelete/ in delete mode and to
        /// EntryFormPost/ otherwise; UpdateRowHandleResponse handles the reply.
        /// </summary>
        private void RowUpdate(QueryDataRowItem row, bool deleteMode)
        {
            try
            {
                string URL = "";


                // Nothing is sent while a filter lookup is active.
                if (_queryList.filterLookupActive) { return; }

                if (deleteMode)
                {
                    // The delete permission check does not apply to new rows, which the user added
                    // in this session.
                    if ((_queryList.allowDelete == false) && (row.isNewRow == false))
                    {
                        System.Windows.MessageBox.Show("You do not have Delete permissions", "Permissions", MessageBoxButton.OK);
                        return;
                    }

                    // A new row that was never committed has no server record, so nothing is sent;
                    // btDeleteRow_Click removes such rows locally instead.
                    if ((row.isNewRow == true) && (row.hasBeenCommited == false))
                    {
                        return;
                    }

                    // Tells UpdateRowHandleResponse to remove the row from the grid once the
                    // server confirms the delete.
                    row.deleteThis = true;

                    URL = Library.GetBaseUrl(_initParameters) + "EntryFormDelete/";

                }
                else
                {
                    row.deleteThis = false;

                    // Setting the refused row back to Unchanged keeps RowSaveAll from picking it
                    // up again.
                    if ((_queryList.allowUpdate == false) && (row.isNewRow == false))
                    {
                        System.Windows.MessageBox.Show("You do not have Update permissions", "Permissions", MessageBoxButton.OK);

                        // IF DONT HAVE UPDATE ABILITY DONT WANT SAVE BUTTON TO STAY ON
                        row.status = QueryDataRowItem.RowStatus.Unchanged;

                        return;
                    }

                    URL = Library.GetBaseUrl(_initParameters) + "EntryFormPost/";
                }


                // NOTE: THIS WILL LOOSE THE DATATYPING BUT IS THE HTML POST METHOD SUPPORTED BY MORE BROWSERS

                string payload = "productcode=" + _queryList.productCode;

                // The payload reads "productcode=P&supercode=S&tablecode=T&usid=U" followed by one
                // "&field=value" pair per column; supercode is added only when a super field value
                // exists.
                if (_queryList.superFieldValue.Length > 0)
                {
                    payload += "&supercode=" + HttpUtility.UrlEncode(_queryList.superFieldValue);
                }

                payload += "&tablecode=" + _queryList.tableCode;
                if (_queryList.sessionID.Length > 0)
                {
                    // The session ID goes into the body only when the URL does not already contain
                    // it.
                    if (URL.Contains(_queryList.sessionID) == false)
                    {
                        payload += "&usid=" + _queryList.sessionID;
                    }
                }


                // Fields follow column order under each column's writebackFieldCode; a blank date
                // is sent as the marker "<null>", binary columns are left out, and every value is
                // URL-encoded.
                for (int p = 0; p < _queryList.columns.Count; p++)
                {
                    string val = Library.FormatObject(row.value[p]);
                    if (val.Trim().Length == 0)
                    {
                        if (_queryList.columns[p].dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Date)
                        {
                            val = "<null>";
                        }
                    }

                    if (_queryList.columns[p].dataTypeBase != QueryDataColumnItem.CalDataTypeBase.Binary)
                    {
                        payload += "&" + _queryList.columns[p].writebackFieldCode + "=" + HttpUtility.UrlEncode(val);
                    }
                }

                // Marked Unchanged before the reply arrives; UpdateRowHandleResponse sets it back
                // to Changed if field errors come back.
                row.status = QueryDataRowItem.RowStatus.Unchanged;
                // A new DataPost for each request carries its own row, so replies to several
                // concurrent posts from RowSaveAll each update the right row.
                _dataPost = new DataPost();
                _dataPost.Completed += new EventHandler(UpdateRowHandleResponse);
                _dataPost.BeginRequest(URL, payload, row);

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);

            }
        }

        /// <summary>
        /// Reads the service reply for one row post by searching the text for known fragments, then
        /// marks the row saved or attaches its errors.
        /// </summary>
        public void UpdateRowHandleResponse(Object sender, EventArgs args)
        {
            try
            {
                DataPost dp = sender as DataPost;

                string stringXML = dp.responseTxt;

                string isHelper;
                string blockValue;

                // Errors from any earlier attempt are cleared before this reply is applied.
                dp.row.ErrorClearAll();

                // An empty errorMessage value in the reply means the post succeeded.
                if (stringXML.Contains(",errorMessage:\"\""))
                {
                    dp.row.hasBeenCommited = true;
                    // A confirmed delete removes the row locally and rebuilds the view.
                    if (dp.row.deleteThis) { DeleteRowInCollectionAndRedisplay(dp.row); }


                    // For a saved new row in an insert-enabled table, the number after "recordId:"
                    // is put into the first identity column; a reply fragment ",recordId:57,"
                    // gives 57.
                    if (stringXML.Contains(",recordId:") && dp.row.parent.allowInsert && dp.row.isNewRow)
                    {
                        if (Library.FindBlock("recordId:", ",", ref stringXML, out isHelper, out blockValue))
                        {
                            int newId = Library.ValInt(blockValue.Replace("/r", "").Replace("/n", "").Trim());
                            if (newId >= 0)
                            {
                                // USERS OFTEN FIND THAT RETURNED DATAGRID IS MISSING IDENTITY - MAY AS WELL ADD HERE
                                for (int p = 0; p < dp.row.parent.columns.Count; p++)
                                {
                                    if (dp.row.parent.columns[p].isIdentity)
                                    {
                                        // An identity value that is already set, meaning not null
                                        // and ValInt of at least 0, is kept and the returned id is
                                        // not used.
                                        if (dp.row.value[p] != null && Library.ValInt(dp.row.value[p]) >= 0)
                                        {
                                            break; // THEY ALREADY PROVIDED IDENTITY
                                        }

                                        dp.row.value[p] = newId;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The success path returns here, before error parsing and before the Save
                    // button and grid are refreshed.
                    return;  // ALREADY SAVED
                }


                // REPORT ERROR IF REFLECTED

                int errorsFound = 0;
                // Reads up to 101 "{ field: ... }" blocks. Each block marks the row Changed and
                // sets saveRequired, and the text FindBlock returns in isHelper is removed, so the
                // next search finds the next block.
                for (int p = 0; p <= 100; p++)
                {
                    if (Library.FindBlock("{ field: ", " }", ref stringXML, out isHelper, out blockValue) == false)
                    {
                        break;
                    }

                    errorsFound++;
                    dp.row.status = QueryDataRowItem.RowStatus.Changed;
                    _queryList.saveRequired = true;


                    stringXML = stringXML.Replace(isHelper, "");
                    blockValue = blockValue.Trim();

                    // The key is taken from before the first comma, without quotes, and the
                    // message from two characters past the first colon, without a trailing quote;
                    // a block `"ipf3",msg:"Too long"` gives key ipf3 and message Too long.
                    int find = blockValue.IndexOf(",");
                    if (find > 0)
                    {
                        string key = Library.MidZ(blockValue, 0, find - 1).Replace("\"", "").Trim();
                        find = blockValue.IndexOf(":");

                        if (find > 0)
                        {
                            string desc = Library.MidZ(blockValue, find + 2, blockValue.Length).Trim();
                            if (desc.EndsWith("\""))
                            {
                                desc = Library.MidZ(desc, 0, desc.Length - 1).Trim();
                            }

                            desc = Library.ErrorMessageDecode(desc);

                            // The key "_" marks an error for the whole row and is shown on ordinal
                            // 0.
                            if (key.Equals("_"))
                            {
                                key = "ipf0";
                            }

                            int ordinal = 0;
                            try
                            {
                                // "ipf3" gives ordinal 3; errors on hidden columns are moved to
                                // the first visible column so the user can see them.
                                int.TryParse(key.Replace("ipf", ""), out ordinal);
                                if (ordinal >= 0 && ordinal < _queryList.columns.Count)
                                {
                                    if (_queryList.columns[ordinal].isHidden == true)
                                    {
                                        // THE REMOTE ORDINAL COULD HAVE CHANGE IF USERS WERE HIDING COLUMNS
                                        key = "ipf" + FindFirstVisibleColumn().ToString();
                                    }
                                }
                            }
                            catch { ; }

                            dp.row.ErrorAdd(key, desc);
                        }
                    }
                }


                // RETURNED MESSAGE
                string stringMessage;
                // A general errorMessage is shown only when no field errors were found, and it
                // goes on the first visible column.
                if (errorsFound == 0 && Library.FindBlock("errorMessage:\"", "\"", ref stringXML, out isHelper, out stringMessage))
                {
                    stringMessage = Library.ErrorMessageDecode(stringMessage);
                    string useThisField = "ipf" + FindFirstVisibleColumn().ToString();
                    dp.row.ErrorAdd(useThisField, stringMessage);
                }

                // Save stays enabled while any field error has set saveRequired again.
                btSave.IsEnabled = _queryList.saveRequired;

                try
                {
                    // Reselecting the row and refreshing shows the errors just attached.
                    dgDetail.SelectedItem = dp.row;
                    _dataGridLibrary.RowRefresh();
                }
                catch { ; }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Returns the ordinal of the first column that is not hidden, or 0 when every column is
        /// hidden or there are none.
        /// </summary>
        private int FindFirstVisibleColumn()
        {
            for (int p = 0; p < _queryList.columns.Count; p++)
            {
                if (_queryList.columns[p].isHidden == false)
                {
                    return p;
                }
            }
            return 0;
        }

        /// <summary>
        /// Handles the reply to a URL registration: the reply body is the id, which is encoded into
        /// the "{_id}" token before the URL opens in a new window.
        /// </summary>
        private void UrlRegisterDrillThroughCallback(Object sender, DownloadStringCompletedEventArgs e)
        {
            string id = "";

            if (e != null)
            {
                id = e.Result;
            }
            else
            {
                // Null args mean the reply came through _dataPost, the post DrillThrough_Click
                // sent to UrlRegisterPost.
                id = _dataPost.responseTxt;
            }

            string url = _drillThroughUrlRegisterAction.Replace("{_id}", HttpUtility.UrlEncode(id));

            // A USID init parameter, when present, is appended as the session.
            string extraParam = Library.GetParamString(_initParameters, "USID", "");
            if (extraParam.Length > 0)
            {
                url += "&usid=" + extraParam;
            }

            HtmlPage.Window.Navigate(new Uri(url), "_blank");
        }

        /// <summary>
        /// Fills the drill URL template from the selected row and opens it, first registering very
        /// long REST URLs on the server.
        /// </summary>
        private void DrillThrough_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (contextMenuActions == null) { return; }
                contextMenuActions.IsOpen = false;
                if (sender == null) { return; }

                System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
                if (menuItem == null) { return; }

                // The item's CommandParameter is the URL template taken from DrillUrlN.
                string url = menuItem.CommandParameter.ToString();
                if (url.Length == 0) { return; }

                if (!(dgDetail.SelectedItem is QueryDataRowItem)) { return; }



                // Cleared on each click so a later registration reply cannot use an old template.
                _drillThroughUrlRegisterAction = "";  // based on POST or URL, we may need to get ANOTHER url first

                QueryDataRowItem row = dgDetail.SelectedItem as QueryDataRowItem;
                if (row == null)
                {
                    return;
                }

                // Totals and subtotals are marked by a category starting "{T:" or "{S:" and carry
                // no single record to drill into.
                if (row.category.StartsWith("{T:") || row.category.StartsWith("{S:"))
                {
                    System.Windows.MessageBox.Show("Sorry, but you cannot Drilldown on Total or Subtotal rows", "Drilldown", MessageBoxButton.OK);
                    return;
                }


                // Column numbers in the URL are 1-based: column 0's value "ABC" becomes
                // "&outf1=ABC" for Query-type items, or replaces "{%_f1}" in the template
                // otherwise. Binary columns are skipped.
                for (int p = 0; p < _queryList.columns.Count; p++)
                {
                    string val = Library.FormatObject(row.value[p]);
                    if (_queryList.columns[p].dataTypeBase != QueryDataColumnItem.CalDataTypeBase.Binary)
                    {
                        string XML = val.Replace("\n", "").Replace("\r", "").Replace(" ", "");
                        // A value is used when, with spaces and line breaks removed, it is 20
                        // characters or shorter or does not both start with "<" and end with ">";
                        // longer markup is skipped.
                        if (XML.Length <= 20 || !XML.Trim().StartsWith("<") || !XML.Trim().EndsWith(">"))
                        {
                            if (menuItem.Name.Contains("Query"))
                            {
                                url += "&outf" + (p + 1).ToString() + "=" + HttpUtility.UrlEncode(val);
                            }
                            else
                            {
                                url = url.Replace("{%_f" + (p + 1).ToString() + "}", HttpUtility.UrlEncode(val));
                            }
                        }
                    }
                }


                // REST URLs longer than 2040 characters that carry query, urlRegId or rtype
                // parameters are registered on the server, and a short URL is opened instead.
                if (url.Length > 2040 && url.Contains("Rest/"))
                {
                    // IF USING REST PARAMETERS CAN NEXCEED MAX URL LENGTH - SO EXTRACT THEM & PUT INTO A VARIABLE ON THE REST SERVER
                    if (url.Contains("query=") || url.Contains("urlRegId=") || url.Contains("rtype="))
                    {
                        // Splits at "?", or at an earlier "&": ".../Rest/X?query=a&outf1=b" posts
                        // "query=a&outf1=b" and keeps ".../Rest/X?urlRegId={_id}" as the template.
                        int pos1 = url.IndexOf("?");
                        int pos2 = url.IndexOf("&");
                        int newPos = pos1;
                        if (pos2 > 0 && pos2 < pos1) { newPos = pos2; }  // set it as close to the ? part as possible

                        string postPayload = Library.MidZ(url, newPos + 1, url.Length);
                        _drillThroughUrlRegisterAction = Library.MidZ(url, 0, newPos + 1) + "urlRegId={_id}";

                        // The parameters are posted to UrlRegisterPost;
                        // UrlRegisterDrillThroughCallback receives the id and opens the final URL.
                        string urlRegisterPost = Library.GetBaseUrl(_initParameters) + "UrlRegisterPost";

                        _dataPost = new DataPost();
                        _dataPost.CompletedString += new DownloadStringCompletedEventHandler(UrlRegisterDrillThroughCallback);
                        _dataPost.BeginRequest(urlRegisterPost, postPayload);

                        return;  // we are send to post procedure to capture unique number and fire another url
                    }
                }

                // URLs within the limit open directly in a new window.
                HtmlPage.Window.Navigate(new Uri(url), "_blank");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Row preparation is handled by DataGridLibrary.
        /// </summary>
        private void dgDetail_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            _dataGridLibrary.LoadingRow(sender, e);
        }

        private void dgDetail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                // Keeps the Save button in step with saveRequired as the selection moves.
                btSave.IsEnabled = _queryList.saveRequired;
            }
            catch { ; }
        }

        /// <summary>
        /// When an edited row is committed, all pending changes are saved, except while the menu is
        /// being built or a filter lookup is active.
        /// </summary>
        private void dgDetail_RowEditEnded(object sender, DataGridRowEditEndedEventArgs e)
        {
            try
            {
                btSave.IsEnabled = _queryList.saveRequired;
                if (_queryList.saveRequired == true && _rightClickMenuActive == false && _queryList.filterLookupActive == false)
                {
                    // A just-added row with nothing selected is not saved on this edit end; the
                    // marker is cleared either way.
                    if (_newRowIndex >= 0)
                    {
                        _newRowIndex = -1;

                        if (dgDetail.SelectedItem == null)
                        {
                            return;
                        }
                    }

                    // Saves every changed row, not only the one whose edit just ended.
                    RowSaveAll();
                }

                _newRowIndex = -1;

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        private void dgDetail_CellEditEnded(object sender, DataGridCellEditEndedEventArgs e)
        {
            try
            {
                // Refreshes the Save button's enabled state after each cell edit.
                btSave.IsEnabled = _queryList.saveRequired;
            }
            catch { ; }
        }

        /// <summary>
        /// On a left click, opens a link held in the clicked cell and shows sum, average and count
        /// when several rows are selected on a numeric column.
        /// </summary>
        private void dgDetail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Selection goes back to Single, since DownloadStringCallback turns it off while
                // rebuilding.
                dgDetail.SelectionMode = DataGridSelectionMode.Single;
                if (dgDetail.SelectedItem == null)
                {
                    return;
                }
                if (!(dgDetail.SelectedItem is QueryDataRowItem))
                {
                    return;
                }

                QueryDataRowItem row = dgDetail.SelectedItem as QueryDataRowItem;
                if (row == null)
                {
                    return;
                }

                if (dgDetail.CurrentColumn == null) { return; }

                // DisplayIndex is used directly as the index into row.value and the column list.
                int pos = dgDetail.CurrentColumn.DisplayIndex;
                if (row.value[pos] == null)
                {
                    return;
                }

                bool test = false;
                // A cell counts as a link when its column type is URL, when its value starts
                // "http" (except Icon columns), or when its value starts "_Link=".
                if (row.parent.columns[pos].dataType == QueryDataColumnItem.CalDataType.URL)
                {
                    test = true;
                }


                if (row.value[pos] != null)
                {
                    if (row.value[pos].ToString().ToLower().StartsWith("http") && row.parent.columns[pos].dataType != QueryDataColumnItem.CalDataType.Icon)
                    {
                        test = true;
                    }
                    if (row.value[pos].ToString().StartsWith("_Link="))
                    {
                        test = true;
                    }
                }


                if (test)
                {
                    string url = row.value[pos].ToString();
                    if (url.StartsWith("_Link="))
                    {
                        // For "_Link=" values the URL is taken from that section by
                        // SectionValueGet.
                        url = Library.SectionValueGet(url, "_Link=");
                    }

                    if (url.Trim().Length == 0)
                        return;   // the html table model may send us null sometimes

                    try
                    {
                        // Only values starting "http" are opened, in a new window; a failed
                        // navigation is ignored.
                        if (url.ToLower().StartsWith("http"))
                        {
                            HtmlPage.Window.Navigate(new Uri(url), "_blank");
                        }
                    }
                    catch { ; }
                }

                // Stats are cleared on every click and shown again only when the conditions below
                // hold.
                lbStats.Content = "";
                lbStats.Visibility = Visibility.Collapsed;
                // TOTALS
                if (dgDetail.SelectedItems != null && dgDetail.SelectedItems.Count > 1 &&
                row.parent.columns[pos].dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Number)
                {
                    // Selected values 10, 20 and null give count 3, sum 30 and average 10: every
                    // data row is counted, but null and unconvertible values add nothing to the
                    // sum.
                    decimal rowCount = 0;
                    decimal total = 0;
                    foreach (object rowObj in dgDetail.SelectedItems)
                    {
                        if (rowObj is QueryDataRowItem)
                        {
                            row = rowObj as QueryDataRowItem;
                            rowCount += 1;
                            if (row.value[pos] != null)
                            {
                                try
                                {
                                    total += Convert.ToDecimal(row.value[pos]);
                                }
                                catch { ; }
                            }
                        }
                    }
                    
                    // At least two data rows must be selected before stats are shown.
                    if(rowCount >= 2)
                    {
                        // The column's converter formats the sum and the average the same way as
                        // the column's cells.
                        DataGridConverterGeneric conv = new DataGridConverterGeneric(row.parent.columns[pos]);

                        lbStats.Content = "Sum " + conv.Convert(total, null, null, null) + " Average " + conv.Convert((total / rowCount), null, null, null) + " Count " + rowCount.ToString();
                        // Page navigation is made visible along with the stats label.
                        ShowPageNavagation();
                        lbStats.Visibility = Visibility.Visible;
                    }
                }
            }
            catch { ; }
        }

        private void dgDetail_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // Keeps the Save button in step, then passes the event to DataGridLibrary.
                btSave.IsEnabled = _queryList.saveRequired;
                _dataGridLibrary.CurrentCellChanged(sender, e);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Applies the chosen page size to the pager.
        /// </summary>
        private void cbPageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbPageSize == null) { return; }
                if (cbPageSize.SelectedItem == null) { return; }




                // Discards any edit still open, leaving no pending edit when the page size
                // changes.
                dgDetail.CancelEdit();
                dgDetail.BeginEdit();
                dgDetail.CancelEdit();



                // The items are strings, so ValInt turns the selection into the page size.
                dataPager1.PageSize = Library.ValInt(cbPageSize.SelectedItem.ToString());

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        #endregion ROWCHANGED

        #region FIND/SAVE/ADDROW/DELROW

        /// <summary>
        /// Filters the grid by the find text each time it changes; an empty box restores all rows.
        /// </summary>
        private void txFind_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_queryList == null) { return; }
                // Nothing to search before data has loaded or when there are no rows.
                if (_queryList.rows.Count == 0) { return; }

                this.Cursor = Cursors.Wait;
                dgDetail.Cursor = Cursors.Wait;
                txFind.Cursor = Cursors.Wait;

                // The key is trimmed and lower-cased; the view model lower-cases it as well.
                string keyValue = (sender as TextBox).Text.Trim().ToLower();

                DataGridViewModel dgvm = layoutRoot.DataContext as DataGridViewModel;
                if (dgvm == null)
                {
                    return;
                }

                // The new view is announced through PropertyChanged, and dgvm_PropertyChanged
                // rebinds the grid to it.
                dgvm.FilterDataBySearchKey(keyValue);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                // The view refuses changes during an AddNew, so changing find text while a row is
                // being added shows a specific message.
                if (ex.Message.Contains("is not allowed during an AddNew"))
                {
                    System.Windows.MessageBox.Show("Sorry, but the Find critera cannot be changed in the middle of adding or editing row data",
                        "Find", MessageBoxButton.OK);
                }
                else
                {

                    System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                        + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
                }
            }
            finally
            {
                // The cursors are reset on every exit path.
                this.Cursor = Cursors.Arrow;
                dgDetail.Cursor = Cursors.Arrow;
                txFind.Cursor = Cursors.Arrow;
            }

        }

        private void btFindClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txFind.Text = "";  // WILL CAUSE THE FIND_TEXT_CHANGED EVENT TO FIRE
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            // The Save button and the menu's Save item both run the full save.
            RowSaveAll();
        }

        /// <summary>
        /// Posts every changed row. saveRequired is cleared first and set again only if a reply
        /// brings back field errors.
        /// </summary>
        private void RowSaveAll()
        {
            try
            {
                _newRowIndex = -1;
                _queryList.saveRequired = false;
                btSave.IsEnabled = false;

                this.Cursor = Cursors.Wait;


                bool permissionMessageSent = false;


                for (int r = 0; r < _queryList.rows.Count; r++)
                {
                    QueryDataRowItem row = _queryList.rows[r];

                    if (row.status != QueryDataRowItem.RowStatus.Unchanged)
                    {
                        // A changed existing row cannot be saved without update permission, so it
                        // is reset to Unchanged and skipped.
                        if (_queryList.allowUpdate == false && row.isNewRow == false)
                        {
                            row.status = QueryDataRowItem.RowStatus.Unchanged;
                        }

                        // The permission message appears once per save run, however many rows are
                        // refused.
                        if (_queryList.allowUpdate == false && row.isNewRow == false && permissionMessageSent == false)
                        {
                            permissionMessageSent = true;
                            System.Windows.MessageBox.Show("You do not have Update permissions", "Permissions", MessageBoxButton.OK);
                        }

                        // Only rows whose status is Changed are posted; each post runs on its own,
                        // and replies arrive later through UpdateRowHandleResponse.
                        if (row.status == QueryDataRowItem.RowStatus.Changed)
                        {
                            dgDetail.SelectedItem = row;
                            RowUpdate(row, false);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                dgDetail.Cursor = Cursors.Arrow;
                txFind.Cursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Adds a blank or pasted row at the end of the data, rebuilds the view, moves to the last
        /// page and selects the row.
        /// </summary>
        private void btAddRow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_queryList.allowInsert == false)
                {
                    System.Windows.MessageBox.Show("You do not have Insert permissions", "Permissions", MessageBoxButton.OK);
                    return;
                }

                try
                {
                    // Any edit in progress is committed before the new row is added; a failed
                    // commit is ignored.
                    dgDetail.CommitEdit();
                }
                catch { ; }


                // ResetValues gives the new row its starting values before any paste.
                QueryDataRowItem testRow = new QueryDataRowItem(_queryList);
                testRow.ResetValues();


                if (_copyRow != null)
                {
                    // Copied values are used only when the sender is the string "Paste" from
                    // PasteRow_Click; the Add button and the menu Add item give a blank row even
                    // if a copy exists.
                    if (sender != null && sender is string && sender.ToString().Equals("Paste"))
                    {
                        try
                        {
                            // Values are copied by position; if the copy holds more values than
                            // the new row, the index error is caught and the extra values are
                            // dropped.
                            for (int p = 0; p < _copyRow.value.Length; p++)
                            {
                                testRow.value[p] = _copyRow.value[p];
                            }
                        }
                        catch { ; }
                    }
                }




                _queryList.rows.Add(testRow);
                // Recording the index lets the next RowEditEnded skip saving this row while
                // nothing is selected.
                _newRowIndex = _queryList.rows.IndexOf(testRow);


                // The view model copies the rows when it is built, so a new one is needed for the
                // added row to show; any find or filter in effect is dropped.
                DataGridViewModel dgvm = new DataGridViewModel(_dataGridLibrary);
                dgvm.PropertyChanged += dgvm_PropertyChanged;
                layoutRoot.DataContext = dgvm;
                dataPager1.Source = dgvm.queryDataCollectView;

                dataPager1.PageIndex = 0;  // make sure existing data pages wont crash
                dgDetail.ItemsSource = dgvm.queryDataCollectView;
                // Moves to the last page, so with 26 rows and 25 per page PageCount is 2 and
                // PageIndex becomes 1.
                dataPager1.PageIndex = dataPager1.PageCount - 1;  // try to make sure new record is visible

                dgDetail.SelectedItem = testRow;  // try to make its active


            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Pastes by running the add path with the "Paste" marker as sender.
        /// </summary>
        private void PasteRow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btAddRow_Click("Paste", e);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Stores the selected row's values for a later paste.
        /// </summary>
        private void CopyRow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgDetail.SelectedItem == null)
                {
                    return;
                }

                QueryDataRowItem row = dgDetail.SelectedItem as QueryDataRowItem;
                if (row == null) { return; }


                // Only the values array is filled; the copy is not tied to the row it came from.
                _copyRow = new QueryDataRowItem();
                _copyRow.value = new object[row.value.Length];

                // IF THEY ARE IN INSERT MODE, THEY CAN "COPY" ROW DATA TO USE THEM TO SET DEFAULT VALUES
                for (int p = 0; p < row.value.Length; p++)
                {
                    // Identity columns are copied as null, so a pasted row does not reuse the
                    // source row's identity.
                    if (row.parent.columns[p].isIdentity == true)
                    {
                        _copyRow.value[p] = null;
                    }
                    else
                    {
                        _copyRow.value[p] = row.value[p];
                    }
                }

            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Removes an unsaved new row locally; any other row is deleted on the server after
        /// confirmation, and it leaves the grid only once the server confirms.
        /// </summary>
        private void btDeleteRow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _newRowIndex = -1;
                if (dgDetail.SelectedItem == null)
                {
                    return;
                }

                QueryDataRowItem row = dgDetail.SelectedItem as QueryDataRowItem;
                if (row == null)
                {
                    return;
                }

                if ((_queryList.allowDelete == false) && (row.isNewRow == false))
                {
                    System.Windows.MessageBox.Show("You do not have Delete permissions", "Permissions", MessageBoxButton.OK);
                    return;
                }

                int rowOrdinal = _queryList.rows.IndexOf(row);

                // A new row that was never committed has no server record, so it is removed
                // locally without asking.
                if ((row.isNewRow == true) && (row.hasBeenCommited == false))
                {
                    // DO NOT HAVE TO TELL SERVER TO DELETE A ROW THAT IS NEW AND HAS NOT BEEN SAVED
                    DeleteRowInCollectionAndRedisplay(row);
                    return;
                }

                if (System.Windows.MessageBox.Show("Delete this record?", "Delete", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {

                    // Delete mode marks the row, and UpdateRowHandleResponse removes it from the
                    // grid after a successful reply.
                    RowUpdate(row, true);
                }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                System.Windows.MessageBox.Show(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
                    + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Removes a row from the data, rebuilds the view, and selects the row that moved into its
        /// position.
        /// </summary>
        private void DeleteRowInCollectionAndRedisplay(QueryDataRowItem deleteRow)
        {
            int rowOrdinal = _queryList.rows.IndexOf(deleteRow);
            // The delete flag is cleared, since the row is leaving the data.
            deleteRow.deleteThis = false;
            _queryList.rows.Remove(deleteRow);

            dgDetail.SelectedItem = deleteRow;
            // As in btAddRow_Click, the view model copies the rows, so a new one is needed after
            // the removal.
            DataGridViewModel dgvm = new DataGridViewModel(_dataGridLibrary);
            dgvm.PropertyChanged += dgvm_PropertyChanged;
            layoutRoot.DataContext = dgvm;

            dataPager1.PageIndex = 0;  // make sure existing data pages wont crash
            dataPager1.Source = dgvm.queryDataCollectView;
            dgDetail.ItemsSource = dgvm.queryDataCollectView;

            // A row that was not in the list leaves only the rebuilt view, with nothing
            // reselected.
            if (rowOrdinal < 0) { return; }

            // Deleting the first row selects the new first row, if any rows remain, on the first
            // page.
            if (rowOrdinal == 0)
            {
                // ALWAYS AT START
                if (_queryList.rows.Count >= 1)
                {
                    dgDetail.SelectedItem = _queryList.rows[0];
                }
                dataPager1.PageIndex = 0;
                return;
            }

            // Deleting the last row moves the target back to the row that is now last.
            if (rowOrdinal > _queryList.rows.Count - 1)
            {
                // ALWAYS AT END
                rowOrdinal = _queryList.rows.Count - 1;
            }


            // Counts rows into pages up to the target: with 25 per page and target 30, the count
            // rolls to page 1 at index 25 and stops at index 31, giving page index 1, which holds
            // rows 25 to 49.
            int pageNum = 0;
            int pageRow = 0;
            for (int p = 0; p < _queryList.rows.Count; p++)
            {
                pageRow++;
                if (pageRow > dataPager1.PageSize)
                {
                    pageRow = 1;
                    pageNum++;
                }

                if (p > rowOrdinal)
                {
                    break;
                }
            }

            // SOMEHTING WIERD IS GOING ON - LAST ROW ON PAGE CRASHES WHEN WE SHOW THE NEW DATASOURCE
            // SO GO EARLIER PAGE

            try
            {
                // Shows that page and selects the row now at the deleted row's position; failures
                // here are ignored.
                dataPager1.PageIndex = pageNum;
                dgDetail.SelectedItem = _queryList.rows[rowOrdinal];
            }
            catch { ; }
        }
        #endregion FIND/SAVE

        #region MISC



        /// <summary>
        /// Walks up the logical Parent chain to the nearest ancestor whose type equals the given
        /// type exactly, with subclasses not matching; returns null at the top.
        /// </summary>
        private System.Windows.FrameworkElement GetParent(System.Windows.FrameworkElement child, Type type)
        {
            System.Windows.DependencyObject parent = child.Parent;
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

        #endregion MISC

        #region WPF row/column ordinals



        /// <summary>
        /// Gets the grid row and column index based on mouse location.
        /// </summary>
        private void GetGridRowColumnIndex(Point pt, DataGrid grid, out int rowIndex, out int colIndex, out object dataContext)
        {
            // All outputs start at -1 or null, which is what callers get when the point hits no
            // cell.
            rowIndex = -1;
            colIndex = -1;
            dataContext = null;

            // The point must be in host coordinates, which is why the menu passes
            // GetPosition(null).
            IEnumerable<UIElement> elements = VisualTreeHelper.FindElementsInHostCoordinates(pt, grid);
            if (elements == null || elements.Count() == 0)
            {
                return;
            }

            IEnumerable<DataGridRow> dataRows = elements.Where(gridRow => gridRow is DataGridRow).Select(gridRow => gridRow as DataGridRow);
            IEnumerable<DataGridCell> cells = elements.Where(gridCell => gridCell is DataGridCell).Select(gridCell => gridCell as DataGridCell);

            // The first hit cell in the list is taken as the clicked cell.
            List<DataGridCell> clickCellValue = cells.ToList<DataGridCell>();
            if (clickCellValue.Count == 0)
            {
                return;
            }

            //Loop for the general case where user may have clicked on template field containing child controls other than the cell itself
            foreach (DataGridRow dataRow in dataRows)
            {
                // For each hit row, the column is found by taking each column's content in that
                // row up to its DataGridCell and comparing it by reference with the hit cell; if
                // several rows are hit, the last one wins.
                dataContext = dataRow.DataContext;
                rowIndex = dataRow.GetIndex();
                //get column index
                foreach (DataGridColumn column in grid.Columns)
                {
                    var cellContent = column.GetCellContent(dataRow);
                    System.Windows.FrameworkElement gridCell = GetParent(cellContent, typeof(DataGridCell));
                    if (gridCell != null)
                    {
                        DataGridCell cell = (DataGridCell)gridCell;
                        if (object.ReferenceEquals(cell, clickCellValue[0]))
                        {
                            colIndex = column.DisplayIndex; //This is the indexer you are interested in
                        }
                    }
                }
            }
        }

        #endregion WPF row/column ordinals

    }

    #region for DataGridViewModel

    //VIEWMODEL FOR THE DATAGRID 
    public class DataGridViewModel : INotifyPropertyChanged
    {
        #region CLASS VARIABLES

        /// <summary>
        /// The data model whose rows this view model copies.
        /// </summary>
        QueryDataList _queryList;

        /// <summary>
        /// Snapshot of the rows taken by LoadData; find and column filtering always start from it,
        /// so the two are not combined.
        /// </summary>
        public ObservableCollection<QueryDataRowItem> queryDataCollection
        {
            get;
            set;
        }

        private PagedCollectionView _queryDataCollectView;
        /// <summary>
        /// Every assignment raises PropertyChanged, even for the same view, and MainPage rebinds
        /// the pager and grid on it.
        /// </summary>
        public PagedCollectionView queryDataCollectView
        {
            get
            {
                return _queryDataCollectView;
            }
            set
            {
                _queryDataCollectView = value;
                onPropertyChanged("queryDataCollectView");
            }
        }

        //KEEP TRACK OF ANY EXISTING SORTCOLUMN IF USE INITIALIZES A GRID CLEAR
        private static SortDescription _currentSortInEffect = new SortDescription();
        /// <summary>
        /// The backing field is static, so the value is shared by every instance and survives the
        /// view model being rebuilt; setting it raises PropertyChanged.
        /// </summary>
        public SortDescription CurrentSortInEffect
        {
            get
            {
                return _currentSortInEffect;
            }
            set
            {
                _currentSortInEffect = value;
                onPropertyChanged("CurrentSortInEffect");
            }
        }

        DataGridLibrary _dataGridLibrary;

        #endregion CLASS VARIABLES

        #region DATASOURCECONSTRUCTOR
        /// <summary>
        /// Loading happens in the constructor, so a new instance already holds a fresh snapshot and
        /// view.
        /// </summary>
        public DataGridViewModel(DataGridLibrary dgl)
        {
            _queryList = dgl.queryList;
            _dataGridLibrary = dgl;

            LoadData();
        }
        #endregion DATASOURCECONSTRUCTOR



        #region FILTERING LOGIC




        //Filter types
        public enum FilterType
        {
            none,
            known,
            dt,
            date,
            number,
            notNullTest,
            multiSelect
        }


        /// <summary>
        /// Builds one expression per column whose filter list is not empty, then keeps only rows
        /// that match none of them: a match hides the row.
        /// </summary>
        public void FilterDataByColumnFilters()
        {
            // EACH COLUMN CAN HAVE X NUMBER OF KEY/VALUE PAIRS

            QueryDataRowItem queryData = null;
            SearchCondition filterModel = new SearchCondition();
            filterModel.Expressions = new List<FilterExpression>();

            for (int m = 0; m < _queryList.columns.Count; m++)
            {
                if (_queryList.columns[m].filtedValues != null)
                {
                    if (_queryList.columns[m].filtedValues.Count > 0)
                    {
                        QueryDataColumnItem column = _queryList.columns[m];
                        filterModel.Expressions.Add(new FilterExpression {
                            PropertyName = "value[" + m.ToString() + "]", 
                            MultiSelectKeys=column.filtedValues 
                        });
                    }
                }            
            }


            // The result is built from the full snapshot, not from the view currently shown.
            ObservableCollection<QueryDataRowItem> queryDataCollectionFiltered = new ObservableCollection<QueryDataRowItem>();

            //LOOP THROUGH ALL THE ROWS
            foreach (QueryDataRowItem data in queryDataCollection)
            {
                queryData = data as QueryDataRowItem;
                bool keepRow = true;

                foreach (var expressionItem in filterModel.Expressions)
                {
                    try
                    {
                        // LOOP THROUGH EACH FILTER FOR EACH ROW
                        int ordinalMatch = -1;
                        bool matched = false;
                        if (expressionItem.PropertyName.StartsWith("value["))
                        {
                            // The ordinal comes from the property path, so "value[3]" reads the
                            // row's fourth value.
                            int propertyPos = Library.ValInt(expressionItem.PropertyName.Replace("value[", "").Replace("]", ""));
                            object valObj = queryData.value[propertyPos];
                            string propValue = Library.FormatObject(valObj);

                            // The operator is the first key, or the second when there are two or
                            // more, with the text after QueryDataColumnItem.cSep2 kept when that
                            // separator is found past position 0.
                            string op = Library.SuperTrim(expressionItem.MultiSelectKeys[0].ToString());
                            if (expressionItem.MultiSelectKeys.Count > 1)
                            {
                                op = Library.SuperTrim(expressionItem.MultiSelectKeys[1].ToString());
                            }

                            //<Tab>=
                            //<Tab><=
                            //<Tab>>=
                            //<Tab>



                            int tabPos = op.IndexOf(QueryDataColumnItem.cSep2);
                            if (tabPos > 0)
                            {
                                op = Library.MidZ(op, tabPos + 1, op.Length);
                            }

                            // "=" hides rows whose formatted value equals the first key, ignoring
                            // case.
                            if (op.StartsWith("="))
                            {
                                if (expressionItem.MultiSelectKeys[0].ToString().Equals(propValue, StringComparison.OrdinalIgnoreCase))
                                {
                                    matched = true;
                                    ordinalMatch = 1;
                                }
                            }
                            else if (op.StartsWith(">"))
                            {
                                // An operator starting ">" hides every row that is not equal to
                                // the first key, so only that value stays visible.
                                if (expressionItem.MultiSelectKeys[0].ToString().Equals(propValue, StringComparison.OrdinalIgnoreCase) == false)
                                {
                                    matched = true;
                                }
                                else
                                {
                                    ordinalMatch = 1;
                                }
                            }
                            else if (op.StartsWith("Time"))
                            {
                                // "Time" hides rows whose value is numerically at or below the
                                // first key; if either side is not a number, equal text hides the
                                // row instead.
                                try
                                {
                                    decimal decExpression = Convert.ToDecimal(expressionItem.MultiSelectKeys[0].ToString());
                                    decimal decPropValue = Convert.ToDecimal(propValue);

                                    if (decPropValue <= decExpression)
                                    {
                                        matched = true;
                                        ordinalMatch = 1;
                                    }
                                    else
                                    {
                                        if (decExpression == 1) decExpression = 0;
                                        if (decPropValue > decExpression)
                                        {
                                            ordinalMatch = 3;
                                        }
                                    }
                                }
                                catch
                                {
                                    if (expressionItem.MultiSelectKeys[0].ToString().Equals(propValue, StringComparison.OrdinalIgnoreCase))
                                    {
                                        matched = true;
                                        ordinalMatch = 1;
                                    }
                                }
                            }
                            else if (op.StartsWith("<"))
                            {
                                try
                                {
                                    // "<" hides rows whose value is numerically at or below the
                                    // first key, with the same text fallback.
                                    decimal decExpression = Convert.ToDecimal(expressionItem.MultiSelectKeys[0].ToString());
                                    decimal decPropValue = Convert.ToDecimal(propValue);

                                    if (decPropValue <= decExpression)
                                    {
                                        matched = true;
                                        ordinalMatch = 1;
                                    }
                                    else
                                    {
                                        if (decExpression == 1) decExpression = 0;
                                        if (decPropValue > decExpression)
                                        {
                                            ordinalMatch = 2;
                                        }
                                    }
                                }
                                catch
                                {
                                    if (expressionItem.MultiSelectKeys[0].ToString().Equals(propValue, StringComparison.OrdinalIgnoreCase))
                                    {
                                        matched = true;
                                        ordinalMatch = 1;
                                    }
                                }
                            }
                            else
                            {
                                // Any other operator hides rows whose value equals the first key.
                                if (expressionItem.MultiSelectKeys[0].ToString().Equals(propValue, StringComparison.OrdinalIgnoreCase))
                                {
                                    matched = true;
                                    ordinalMatch = 1;
                                }
                            }
                        }

                        if (matched == true)
                        {
                            // One matching expression is enough to hide the row.
                            keepRow = false;
                        }
                    }
                    catch (Exception) { keepRow = false; }
                }

                if (keepRow)
                {
                    queryDataCollectionFiltered.Add(queryData);
                }
            }

            // Assigning the new view raises PropertyChanged, which rebinds the pager and the grid.
            queryDataCollectView = new PagedCollectionView(queryDataCollectionFiltered);

        }


        #endregion FILTERING LOGIC



        #region FIND TEXT LOGIC


        public object FindTypeFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Replaces the view with the rows whose isEqualFind accepts the lower-cased key, copied
        /// into a new collection; column filters are not applied on top.
        /// </summary>
        public void FilterDataBySearchKey(string findMe)
        {
            // Empty text restores the full snapshot and skips the query.
            if (findMe.Length == 0)
            {
                queryDataCollectView = new PagedCollectionView(queryDataCollection);
                return;
            }



            //make sure it is lower cased
            findMe = findMe.ToLower();

            //setup the query
            var whatWeWant = from Aerospace in queryDataCollection
                             where Aerospace.isEqualFind(findMe)
                             select Aerospace;

            //we will use a pre made observable collection defined in our viewmodel but kept empty
            //and fill it with our query
            ObservableCollection<QueryDataRowItem> queryDataCollectionTemp = new ObservableCollection<QueryDataRowItem>();

            //fill queryDataCollectionTemp with our query, using LINQ .Concat for concatenation
            queryDataCollectionTemp = new ObservableCollection<QueryDataRowItem>(
                queryDataCollectionTemp.Concat(whatWeWant));

            //set our public QueryableCollectionView
            //(which is already hooked to our XAML DataGrid) equal to our temp collection
            queryDataCollectView = new PagedCollectionView(queryDataCollectionTemp);
        }



        #endregion FIND TEXT LOGIC


        #region DATA GRID

        /// <summary>
        /// loads data into the datagrid and set up INotifyPropertyChanged in case we want to sort an individual column
        /// </summary>
        public void LoadData()
        {
            // Copies the model's rows; rows added to or removed from _queryList.rows later need a
            // new view model to appear.
            queryDataCollection = new ObservableCollection<QueryDataRowItem>(_queryList.rows);

            foreach (var val in queryDataCollection)
            {
                // Each row's change notification goes to val_PropertyChanged, which adds a sort on
                // the changed property.
                val.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(val_PropertyChanged);
            }


            // Assigning the view raises PropertyChanged; during construction nothing is subscribed
            // yet.
            queryDataCollectView = new PagedCollectionView(queryDataCollection);
        }

        /// <summary>
        ///Single column sorting.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        void val_PropertyChanged(object s, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each notification appends another ascending sort description named after the changed
            // property, and the view re-sorts.
            queryDataCollectView.SortDescriptions.Add(new SortDescription { Direction = ListSortDirection.Ascending, PropertyName = e.PropertyName });
        }




        #endregion DATA GRID



        #region INPC
        private void onPropertyChanged(string prop)
        {
            // Raises the event only when something is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        //IMPLEMENT INPC FOR GREEN LIGHT TO BIND TO VIEWMODEL ACROSS TO VIEW
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INPC

    }

    #endregion for DataGridViewModel
}
