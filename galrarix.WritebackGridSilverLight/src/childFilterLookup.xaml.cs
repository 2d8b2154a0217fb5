/*
 * Implements a lookup dialog that lets the user pick a value for one cell of a parent grid row.
 * When the window loads, it either reuses a lookup list already cached on the column or fetches
 * lookup data from the column's data source. The fetch is a GET, or a POST when the parameter
 * string is long, and the response text is loaded into a QueryDataList shown in dgDetail through a
 * DataGridViewModel. The flags _displayingData and _selectCurrentValueMode are shared by the
 * handlers. They separate the selection change the code makes itself, to highlight the row
 * matching the cell's current value, from a real user pick. A user pick, like either OK button,
 * writes the chosen row's first or second value back into the parent row and closes the window.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ServiceModel.DomainServices.Client.ApplicationServices;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Linq.Expressions;
using System.Windows.Controls.Primitives;
using System.Windows.Browser;

namespace galrarix.WritebackGridSilverLight
{
    public partial class childFilterLookup : ChildWindow
    {
        #region Properties

        /// <summary>
        /// Request helper for the POST path; it is replaced for each long request, and
        /// DownloadStringCallback reads responseTxt from it when called with a null argument.
        /// </summary>
        private DataPost _dataPost = new DataPost();
        /// <summary>
        /// Lookup rows currently bound to dgDetail, either the column's cached list or one built
        /// from a fresh response.
        /// </summary>
        private galrarix.WritebackGridSilverLight.QueryDataList _queryList;
        private galrarix.WritebackGridSilverLight.QueryDataValueItem _valueItem;
        private galrarix.WritebackGridSilverLight.QueryDataColumnItem _columnItem;
        public galrarix.WritebackGridSilverLight.DataGridLibrary _dataGridLibrary;
        /// <summary>
        /// Value of the edited cell when the dialog opened, matched against lookup rows to
        /// preselect one.
        /// </summary>
        public Object _currentValue;
        /// <summary>
        /// When set, OKButton_Click returns the row's second value instead of its first.
        /// </summary>
        private bool _useColumnTwoForValues;
        /// <summary>
        /// Set by btRefresh_Click so the callback knows the response came from a Find request.
        /// </summary>
        private bool _isFindQuery;
        /// <summary>
        /// True while freshly shown data is awaiting its first selection change, so that change is
        /// used to preselect the current value rather than taken as a user pick.
        /// </summary>
        private bool _displayingData;
        /// <summary>
        /// Guards against re-entry: setting dgDetail.SelectedItem inside the selection handler
        /// raises SelectionChanged again, and this flag makes that nested call return at once.
        /// </summary>
        private bool _selectCurrentValueMode;
        #endregion

        #region Start, Unload
        /// <summary>
        /// Resolves the column definition from the row's parent by colIndex and copies the cell's
        /// current value; no data is loaded until the Loaded event calls LoadDataSet.
        /// </summary>
        public childFilterLookup(QueryDataValueItem valueItem)
        {
            InitializeComponent();
            _valueItem = valueItem;
            this._columnItem = this._valueItem.row.parent.columns[this._valueItem.colIndex];
            _currentValue = valueItem.row.value[this._valueItem.colIndex];
        }

        public void LoadDataSet()
        {
            try
            {
                bool dataloaded = false;
                this.Title = _columnItem.caption;

                if (_columnItem.parent != null)
                {
                    // Captions come from the parent's init parameters, falling back to the English
                    // defaults given here.
                    lbFind.Content = Library.GetParamString(_columnItem.parent.initParameters, "CaptionFind", "Find");
                    btRefresh.Content = Library.GetParamString(_columnItem.parent.initParameters, "CaptionRefresh", "Refresh");
                    btOK2.Content = Library.GetParamString(_columnItem.parent.initParameters, "CaptionOK", "OK");
                    
                    OKButton.Content = Library.GetParamString(_columnItem.parent.initParameters, "CaptionOK", "OK");
                    CancelButton.Content = Library.GetParamString(_columnItem.parent.initParameters, "CaptionCancel", "Cancel");
                    label1.Content = Library.GetParamString(_columnItem.parent.initParameters, "CaptionSearch", "Search");
                }

                // A non-empty valueList means a fixed list, so the Find controls are hidden. An
                // empty current value then switches results to column two.
                if (_columnItem.valueList.Length > 0)
                {
                    btRefresh.Visibility = System.Windows.Visibility.Collapsed;
                    txFind.Visibility = System.Windows.Visibility.Collapsed;
                    lbFind.Visibility = System.Windows.Visibility.Collapsed;
                    if (Library.FormatObject(_currentValue).Length == 0)
                    {
                        _useColumnTwoForValues = true;
                    }
                }
                else
                {
                    btRefresh.Visibility = System.Windows.Visibility.Visible;
                    txFind.Visibility = System.Windows.Visibility.Visible;
                    lbFind.Visibility = System.Windows.Visibility.Visible;
                    // For a queried list, the Find box is prefilled with the current value so a
                    // refresh searches for it.
                    txFind.Text = Library.FormatObject(_currentValue);
                }

                // A cached list with rows is shown directly with no network request; dataloaded
                // then skips the fetch below.
                if (_columnItem.lookupQueryList != null && _columnItem.lookupQueryList.rows.Count > 0)
                {
                    _queryList = _columnItem.lookupQueryList;
                    _queryList.dg = dgDetail;
                    // Marks the next selection change as the programmatic preselection of the
                    // current value.
                    _displayingData = true;
                    try
                    {
                        _dataGridLibrary = new galrarix.WritebackGridSilverLight.DataGridLibrary(_queryList, dgDetail);
                        if (_columnItem.lookupQueryList == null)
                        {
                            _columnItem.lookupQueryList = _queryList;
                        }
                        _dataGridLibrary.displayLoading = true;
                        _dataGridLibrary.displayCustomFormattingPresent = false;
                        galrarix.WritebackGridSilverLight.DataGridViewModel _dataGridViewModel = new galrarix.WritebackGridSilverLight.DataGridViewModel(_dataGridLibrary);
                        _dataGridLibrary.Display(true);
                        dgDetail.ItemsSource = _dataGridViewModel.queryDataCollectView;
                        dgDetail.Tag = _dataGridViewModel;

                        dataloaded = true;
                        this.Cursor = Cursors.Arrow;

                    }
                    catch (Exception exd)
                    {
                        _displayingData = false;
                        this.Cursor = Cursors.Arrow;
                        MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + exd.Message, "Error", MessageBoxButton.OK);
                    }
                }

                if (!dataloaded)
                {
                    // Session and language are appended only when the parent supplies non-empty
                    // values and the URL does not already carry that parameter in either ?name= or
                    // &name= form.
                    string Url = _columnItem.lookupDataSource;
                    if (_columnItem.parent != null)
                    {
                        if (!Url.Contains("?usid=") && !Url.Contains("&usid=") && _columnItem.parent.sessionID.Length > 0)
                        {
                            Url += "&usid=" + _columnItem.parent.sessionID;
                        }
                        if (!Url.Contains("?language=") && !Url.Contains("&language=") && _columnItem.parent.language.Length > 0)
                        {
                            Url += "&language=" + _columnItem.parent.language;
                        }
                    }
                    this.Cursor = Cursors.Wait;

                    //Avoid IE caching
                    if (!Url.EndsWith("&"))
                    {
                        Url += "&";
                    }
                    // The salt is eight digits of day, hour, minute and second, so only requests
                    // made within the same second share a URL.
                    Url = Url + "saltHash=" + String.Format("{0:ddHHmmss}", System.DateTime.Now);

                    //Need to find ? or & after Url but allowing for storedProcedures with Url input parameters
                    int p = Url.IndexOf("?");
                    // A '?' at position 0 or absent falls back to the first '&', and the text
                    // after that character becomes the parameter string.
                    if (p <= 0)
                    {
                        p = Url.IndexOf("&");
                    }
                    string urlParms = Library.MidZ(Url, p + 1, Url.Length);
                    urlParms = FilterDriverValuesAdd(urlParms);

                    // Parameter strings longer than 20 characters are posted to the DataSourcePost
                    // endpoint, built from the part of the URL before '?'. Shorter ones go as a
                    // plain GET of the full URL. Both paths end in DownloadStringCallback.
                    if (urlParms.Length > 20)
                    {
                        string UrlPost = Url.Split('?')[0].Replace("/DataSource/", "/DataSourcePost/").Replace("/DataSource?", "/DataSourcePost?");
                        _dataPost = new DataPost();
                        _dataPost.CompletedString += new DownloadStringCompletedEventHandler(DownloadStringCallback);
                        _dataPost.BeginRequest(UrlPost, urlParms);
                    }
                    else
                    {
                        WebClient wc = new WebClient();
                        wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DownloadStringCallback);
                        wc.DownloadStringAsync(new Uri(Url, UriKind.RelativeOrAbsolute));
                    }
                }
            }
            catch (Exception exLoad)
            {
                this.Cursor = Cursors.Arrow;
                MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + exLoad.Message, "Error", MessageBoxButton.OK);
            }


        }
        /// <summary>
        /// Handles completion of both the WebClient GET and the DataPost POST, turning the response
        /// text into the grid's data or an error message.
        /// </summary>
        private void DownloadStringCallback(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                _displayingData = true;

                // A null argument counts as success, with the text read from _dataPost; otherwise
                // the request must be neither cancelled nor failed.
                if (e == null || !e.Cancelled && e.Error == null)
                {
                    String tmp = "";
                    if (e != null)
                    {
                        tmp = e.Result;
                    }
                    else
                    {
                        tmp = _dataPost.responseTxt;
                    }
                    try
                    {
                        // Responses may be Base64-encoded BZip2; if decoding throws, tmp keeps the
                        // raw text and is parsed as-is.
                        tmp = Library.DecompressMemoryBZip2(Convert.FromBase64String(tmp));
                    }
                    catch
                    {
                        //ignore error if variable data is not BZip2 compressed
                    }

                    // An HTML response means the service returned a page instead of data.
                    if (tmp.StartsWith("<html") || tmp.StartsWith("<!"))
                    {
                        this.Cursor = Cursors.Arrow;
                        string errorMessage = "";
                        // A page containing the sign-in script sends the browser to /UserLogon/
                        // under the application root. The root is the document URI with its path
                        // removed, and the current page URI is URL-encoded as the redirect target.
                        if (tmp.Contains("function SignInWithToken(passUserToken)"))
                        {
                            String briefcaseUrl = HtmlPage.Document.DocumentUri.ToString();
                            String pageUrl = HtmlPage.Document.DocumentUri.AbsolutePath.ToString();
                            String applicationRootUrl = briefcaseUrl.Replace(pageUrl, "");
                            String briefcaseRedirectUrl = applicationRootUrl + "/UserLogon/?redirect=" + System.Windows.Browser.HttpUtility.UrlEncode(briefcaseUrl);
                            HtmlPage.Window.Navigate(new Uri(briefcaseRedirectUrl));
                            return;
                        }
                        else
                        {
                            string block, logonError;
                            if (tmp.Contains("<h4>"))
                            {
                                // Only the text of the first h4 block is decoded and shown as the
                                // error detail; without one the message has no detail.
                                if (Library.FindBlock("<h4>", "</h4>", ref tmp, out logonError, out block))
                                {
                                    errorMessage = Library.ErrorMessageDecode(block.Trim());
                                }
                            }

                            MessageBox.Show("Failed to read data from Service due to an error\r\n" + "\r\n" + errorMessage, "Error", MessageBoxButton.OK);
                            return;
                        }
                    }

                    _queryList = new QueryDataList(dgDetail, null);
                    _queryList.LoadData(tmp);
                    _dataGridLibrary = new galrarix.WritebackGridSilverLight.DataGridLibrary(_queryList, dgDetail);
                    // && binds before ||, so the new list is cached on the column when none is
                    // cached yet, or when a Find ran with an empty search box. A filtered Find
                    // result therefore never replaces the cached full list.
                    if (_columnItem.lookupQueryList == null || _isFindQuery && txFind.Text.Trim().Length == 0)
                    {
                        _columnItem.lookupQueryList = _queryList;
                        _isFindQuery = false;
                    }
                    _dataGridLibrary.displayLoading = true;
                    _dataGridLibrary.displayCustomFormattingPresent = false;
                    galrarix.WritebackGridSilverLight.DataGridViewModel _dataGridViewModel = new galrarix.WritebackGridSilverLight.DataGridViewModel(_dataGridLibrary);
                    _dataGridLibrary.Display(true);
                    dgDetail.ItemsSource = _dataGridViewModel.queryDataCollectView;
                    dgDetail.Tag = _dataGridViewModel;

                }
                else
                {
                    _isFindQuery = false;
                    this.Cursor = Cursors.Arrow;
                    String err = "";
                    // An uncompleted request may be cancelled with no Error, in which case the
                    // message carries no detail.
                    if (e.Error != null)
                    {
                        err = e.Error.Message;
                    }
                    MessageBox.Show("Failed to read lookup data from Service.\r\nThe Service may not be responding or the connection has been lost" + "\r\n" + err, "Error", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                _isFindQuery = false;
                this.Cursor = Cursors.Arrow;
                MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                _isFindQuery = false;
            }
        }

        #endregion

        #region Methods
        private void dgDetail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Arrow;
                if (_selectCurrentValueMode)
                {
                    return;
                }

                if (dgDetail.SelectedItem != null)
                {
                    // While _displayingData is true, the selection is the grid's own after
                    // binding, not the user's, so the code looks for the row matching
                    // _currentValue.
                    if (_displayingData)//Called to set selected row from _valueList
                    {
                        QueryDataRowItem rowSelected = null;
                        //Find ususal Lookup items
                        if (!_selectCurrentValueMode)
                        {
                            _selectCurrentValueMode = true;
                            // A row matches if column one is null and the current value is null,
                            // equals it, or equals it as a case-insensitive string. For fixed
                            // lists with two or more columns, a case-insensitive string match on
                            // column two also counts and makes later results use column two. The
                            // first match wins.
                            foreach (QueryDataRowItem rowItem in _queryList.rows)
                            {
                                if (rowItem.value[0] == null)
                                {
                                    if (_currentValue != null)
                                    {
                                        continue;
                                    }
                                    rowSelected = rowItem;
                                    break;
                                }
                                else if (rowItem.value[0].Equals(_currentValue))
                                {
                                    rowSelected = rowItem;
                                    break;
                                }
                                else if (rowItem.value[0] is String && _currentValue is String &&
                                        rowItem.value[0].ToString().Equals(_currentValue.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    rowSelected = rowItem;
                                    break;
                                }
                                else if (_columnItem.valueList.Length > 0 && _queryList.columns.Count > 1 && rowItem.value[1] != null && rowItem.value[1] is String && _currentValue is String &&
                                    rowItem.value[1].ToString().Equals(_currentValue.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    _useColumnTwoForValues = true;
                                    rowSelected = rowItem;
                                    break;
                                }
                            }
                            if (rowSelected != null)
                            {
                                dgDetail.SelectedItem = rowSelected;
                                try
                                {
                                    // Scrolls to the last row before the selected one; if that
                                    // throws, it tries first row then last, and any failure there
                                    // is ignored.
                                    int lastRow = _queryList.rows.Count - 1;
                                    this.dgDetail.UpdateLayout();
                                    dgDetail.ScrollIntoView(_queryList.rows[lastRow], dgDetail.Columns[0]);
                                }
                                catch
                                {
                                    try
                                    {
                                        int lastRow = _queryList.rows.Count - 1;
                                        this.dgDetail.UpdateLayout();
                                        dgDetail.ScrollIntoView(_queryList.rows[0], dgDetail.Columns[0]);
                                        this.dgDetail.UpdateLayout();
                                        dgDetail.ScrollIntoView(_queryList.rows[lastRow], dgDetail.Columns[0]);
                                    }
                                    catch
                                    { 
                                    }
                                }
                                try
                                {
                                    this.dgDetail.UpdateLayout();
                                    dgDetail.ScrollIntoView(rowSelected, dgDetail.Columns[0]);
                                }
                                catch
                                {
                                }

                            }
                            _selectCurrentValueMode = false;
                        }
                        // Cleared whether or not a match was found, so the next selection change
                        // is treated as a user pick.
                        _displayingData = false;
                    }
                    else //User Selected row to return
                    {
                        // Any later selection commits immediately, as if OK were pressed.
                        OKButton_Click(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                _selectCurrentValueMode = false;
                _displayingData = false;
                MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Rows in the grid are QueryDataRowItem objects; anything else counts as no selection.
            QueryDataRowItem rowSelected = dgDetail.SelectedItem as QueryDataRowItem;
            if (rowSelected == null)
            {
                MessageBox.Show("At least one item must be selected", "Invalid Selection", MessageBoxButton.OK);
                return;
            }
            //Put selected values into Parent row
            if (_useColumnTwoForValues && rowSelected.value.Length > 1)
            {
                // The value is written through the row's indexer under "v" plus the column index,
                // e.g. "v3" for colIndex 3.
                _valueItem.row["v" + _valueItem.colIndex] = rowSelected.value[1];
            }
            else
            {
                _valueItem.row["v" + _valueItem.colIndex] = rowSelected.value[0];
            }
            // The parent grid is taken through cancel, begin and cancel edit, leaving it out of
            // edit mode after the value change.
            _valueItem.row.parent.dg.CancelEdit();
            _valueItem.row.parent.dg.BeginEdit();
            _valueItem.row.parent.dg.CancelEdit();
            // Setting DialogResult closes the ChildWindow and reports acceptance to the opener.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private void fmFilterLookup_Loaded(object sender, RoutedEventArgs e)
        {
            LoadDataSet();
        }

        /// <summary>
        /// Filters the shown rows by the trimmed, lower-cased search text through the view model
        /// stored in dgDetail.Tag. It does nothing when no list, no rows or no view model is
        /// present.
        /// </summary>
        private void txSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_queryList == null)
                {
                    return;
                }
                else if (_queryList.rows.Count == 0)
                {
                    return;
                }

                this.Cursor = Cursors.Wait;
                dgDetail.Cursor = Cursors.Wait;
                txSearch.Cursor = Cursors.Wait;

                string searchText = txSearch.Text.Trim().ToLower();
                

                galrarix.WritebackGridSilverLight.DataGridViewModel _dataGridViewModel = dgDetail.Tag as galrarix.WritebackGridSilverLight.DataGridViewModel;
                if (_dataGridViewModel == null)
                {
                    return;
                }
                // Rebinding raises a selection change, which is again used to preselect the
                // current value instead of closing the dialog.
                _displayingData = true;
                _dataGridViewModel.FilterDataBySearchKey(searchText);
                dgDetail.ItemsSource = _dataGridViewModel.queryDataCollectView;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                dgDetail.Cursor = Cursors.Arrow;
                txSearch.Cursor = Cursors.Arrow;
            }
        }

        private void btSearchClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the text raises TextChanged, which reapplies an empty filter.
            txSearch.Text = "";
        }

        private void fmFilterColumns_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tells the parent that no lookup is open any more.
                _columnItem.parent.filterLookupActive = false;

                if (_columnItem.lookupQueryList != null)
                {
                    // The cached list outlives this window, so its grid binding is cleared here.
                    _columnItem.lookupQueryList.dg.ItemsSource = null;
                    _columnItem.lookupQueryList.dg = null;//Break circular linking
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + exc.Message, "Error", MessageBoxButton.OK);
            }
        }

        #endregion

        /// <summary>
        /// Returns the parameter string unchanged, showing it in a message box when it contains
        /// "[%_".
        /// </summary>
        private string FilterDriverValuesAdd(string urlParms)
        {

            if (urlParms.Contains("[%_"))
            {
                MessageBox.Show(urlParms);
            }

            return urlParms;
        }

        private void btRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Re-queries the data source with the URL-encoded Find text as lookupvalue. Unlike
                // LoadDataSet, no session, language or salt parameters are appended here.
                string find = System.Windows.Browser.HttpUtility.UrlEncode(txFind.Text);

                String Url = _columnItem.lookupDataSource + "&lookupvalue=" + find;

                this.Cursor = Cursors.Wait;

                // Must be set before the request so the callback can decide whether the result may
                // be cached on the column.
                _isFindQuery = true;

                //Need to find ? or & after Url but allowing for storedProcedures with Url input parameters
                int p = Url.IndexOf("?");
                if (p <= 0)
                {
                    p = Url.IndexOf("&");
                }
                string urlParms = Library.MidZ(Url, p + 1, Url.Length);
                urlParms = FilterDriverValuesAdd(urlParms);

                // Same GET-or-POST choice as in LoadDataSet, with the same 20-character threshold
                // and the same callback.
                if (urlParms.Length > 20)
                {
                    String UrlPost = Url.Split('?')[0].Replace("/DataSource/", "/DataSourcePost/").Replace("/DataSource?", "/DataSourcePost?");
                    _dataPost = new DataPost();
                    _dataPost.CompletedString += new DownloadStringCompletedEventHandler(DownloadStringCallback);
                    _dataPost.BeginRequest(UrlPost, urlParms);
                }
                else
                {
                    WebClient wc = new WebClient();
                    wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DownloadStringCallback);
                    wc.DownloadStringAsync(new Uri(Url, UriKind.RelativeOrAbsolute));
                }
            }
            catch (Exception exLoad)
            {
                MessageBox.Show(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + exLoad.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// The second OK button shares the commit logic, including the check that a row is
        /// selected.
        /// </summary>
        private void btOK2_Click(object sender, RoutedEventArgs e)
        {
            OKButton_Click(null, null);
        }



    }
}
