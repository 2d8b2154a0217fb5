/*
 * Drives a browser-hosted menu page from the launch query text that App.OnStartup stores in
 * Environment.parameters. On load, Prepare parses that text into _url, connects _gateway to the
 * service through StartUp and opens a session through Logon. Page_Loaded then builds a starting
 * query from URL defaults, a file, or published queries, and opens the screen that _url.category
 * selects. _gateway, _url and _userSessionID are shared by every method, so Prepare must succeed
 * before any query, publish or report call uses them. ResolveValues is handed to the query builder
 * as a callback that rewrites filter values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Reflection;
using galrarix.Types.Query.Resolver;
using galrarix.Library;
using galrarix.Gateway;
using galrarix.Debug;
using galrarix.Server;
using galrarix.Schema;
using galrarix.Types;
using galrarix.Client;
using galrarix.Engine.Library;
using galrarix.Query.Command;
using galrarix.Wpf.Windows;
using Md = galrarix.Wpf.Windows;
using Core = galrarix.Library.Core;
using Misc = galrarix.Library.Misc;
using Strings = galrarix.Library.Strings;
using Serialize = galrarix.Library.Serialize;
using Settings = galrarix.Client.Settings;


namespace galrarix.Wpf.Applications
{
    public partial class PageMenu : System.Windows.Controls.Page
    {
        /// <summary>
        /// Service gateway used for every server, query and settings call; Prepare and StartUp each
        /// replace it with a fresh instance.
        /// </summary>
        public Main _gateway = new Main();
        /// <summary>
        /// Parsed launch arguments; Prepare rebuilds it from Environment.parameters, so its values
        /// are defaults until Prepare runs.
        /// </summary>
        public galrarix.Engine.Library.Url _url = new galrarix.Engine.Library.Url();
        /// <summary>
        /// Session handle that the logon paths fill as an out argument; Prepare resets it to
        /// Guid.Empty and every gateway query call passes it.
        /// </summary>
        public System.Guid _userSessionID;

        public PageMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rewrites resolveThisValue in place and returns true if any rule changed it. External
        /// reference blocks come first, then test blocks, then a rule that depends on the sender's
        /// category. An empty value returns false at once.
        /// </summary>
        public bool ResolveValues(galrarix.Types.Query.Resolver.Sender sender, ref string resolveThisValue)
        {
            if (resolveThisValue.Length == 0)
                return false;
            bool resolved = false;

            // Runs only when the URL defines a reference prefix and the value contains it.
            if (_url.qbExternalRefPrefix.Length > 0 && resolveThisValue.Contains(_url.qbExternalRefPrefix))
            {
                // ref Prefix (ex:$) with drop down support
                for (int i = 0; i < 200; i++)
                {
                    string ref1;
                    string ref2 = "";
                    // FindBlock returning false means no block is left, which ends the loop.
                    if (!Strings.FindBlock(_url.qbExternalRefPrefix, _url.qbExternalRefSuffix, ref resolveThisValue, out ref1, out ref2))
                        break;
                    // Drop-down entries are separated by '^' and read as name=value. An entry
                    // whose name matches ref1 (ignoring case) makes ref2 the entry with "name="
                    // removed, so "Region=North" gives "North". If no entry matches, ref2 keeps
                    // what FindBlock returned.
                    char[] splitter = { '^' };
                    foreach(string str in _url.qbExternalRefDropDown.Split(splitter))
                    {
                        if (str.Length == 0)
                            continue;
                        string str2 = str.Trim();
                        if (str2.IndexOf("=") > 0)
                            str2 = Strings.MidZ(str2, 0, str2.IndexOf("=")).Trim();
                        if (str2.Equals(ref1, StringComparison.OrdinalIgnoreCase))
                            ref2 = str.Replace(str2 + "=", "");
                    }
                    // Every occurrence of ref1 is replaced, not only the block found on this pass.
                    resolveThisValue = resolveThisValue.Replace(ref1, ref2);
                    resolved = true;
                }
            }


            // Test blocks use the same FindBlock replacement with fixed delimiters, again capped
            // at 200 passes.
            if (resolveThisValue.Contains("{=Test_"))
            {
                // {=Test_ and }
                for (int i = 0; i < 200; i++)
                {
                    string ref1, ref2;
                    if (!galrarix.Library.Strings.FindBlock("{=Test_", "}", ref resolveThisValue, out ref1, out ref2))
                        break;
                    resolveThisValue = resolveThisValue.Replace(ref1, ref2);
                    resolved = true;
                }
            }

            // Only default values of a published query get a category rule. The other listed
            // categories return whatever the earlier rules produced.
            switch (sender.category)
            {
                case galrarix.Types.Query.Resolver.Sender.Category.publishQueryDefault:
                    if (resolveThisValue.StartsWith("=Test_"))
                    {
                        // Strips the leading "=Test_" so the remainder becomes the value.
                        resolveThisValue = Strings.MidZ(resolveThisValue, "=Test_".Length, resolveThisValue.Length);
                        resolved = true;
                    }
                    break;
                case galrarix.Types.Query.Resolver.Sender.Category.publishQueryParent:
                case galrarix.Types.Query.Resolver.Sender.Category.publishQueryFilter:
                case galrarix.Types.Query.Resolver.Sender.Category.publishQuerySandboxSQL:
                    break;
            }
            return resolved;
        }

        /// <summary>
        /// Runs once the page has loaded. Prepare must succeed first; the page then builds a query
        /// item and opens the screen for _url.category. Any exception is reported through
        /// Log.ShowError and not rethrown.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                btDrilldownTest.Visibility = Visibility.Hidden;
                galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item();
                galrarix.Query.Publish.Item queryItemPublished = null;
                galrarix.Query.Command.Item queryItemClone;
                galrarix.Query.Command.Item queryItemSave = null;

                // If connection or logon fails, both test controls are hidden and nothing else
                // runs.
                if (!Prepare())
                {
                    btDrilldownTest.Visibility = Visibility.Hidden;
                    stTest.Visibility = Visibility.Hidden;
                    return;
                }
                if (_url.qbExternalDefProduct.Length > 0)
                {
                    queryItem.productCode = _url.qbExternalDefProduct;
                }
                if (_url.qbExternalDefTable.Length > 0)
                {
                    queryItem.tableCode = _url.qbExternalDefTable;
                }
                // The mode is picked by lower-cased prefix. For example "Summary" matches "sum"
                // and gives QueryMode.summary. The prefixes do not overlap, so at most one
                // assignment happens, and an unmatched text keeps the item's default mode.
                if (_url.qbExternalDefQMode.Length > 0)
                {
                    if (_url.qbExternalDefQMode.ToLower().StartsWith("aggr"))
                        queryItem.mode = galrarix.Query.Command.QueryMode.aggregate;
                    if (_url.qbExternalDefQMode.ToLower().StartsWith("sum"))
                        queryItem.mode = galrarix.Query.Command.QueryMode.summary;
                    if (_url.qbExternalDefQMode.ToLower().StartsWith("det"))
                        queryItem.mode = galrarix.Query.Command.QueryMode.detail;
                    if (_url.qbExternalDefQMode.ToLower().StartsWith("ref"))
                        queryItem.mode = galrarix.Query.Command.QueryMode.summaryReferesh;
                }
                // Snapshot of the URL-built defaults. Every failure below restores the query from
                // this snapshot so the screen still gets a usable item.
                queryItemClone = queryItem.Clone();

                // A file location takes precedence over a published query code; only one of the
                // two is loaded.
                if (_url.fileLocation.Length > 0)
                {
                    try
                    {
                        string fileLocation = _url.fileLocation;
                        // A location that arrives still percent-encoded (an encoded http or https
                        // prefix) is decoded once before reading.
                        if (fileLocation.ToLower().StartsWith("http%3a%2f%2f") || fileLocation.ToLower().StartsWith("https%3a%2f%2f"))
                            fileLocation = System.Web.HttpUtility.UrlDecode(fileLocation);
                        queryItem = queryItem.SerializeFileRead(fileLocation);
                    }
                    catch (Exception ex)
                    {
                        // On a failed read the message is shown and queryItem keeps the URL
                        // defaults.
                        MessageBox.Show("Failed to load " + _url.fileLocation + "\r\n" + ex.Message, "Error on Open", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else if (_url.publishedQueryCode.Length > 0)
                {
                    string queryPublishCode = _url.publishedQueryCode;
                    string category = "";
                    // "Category.Code" is split at the first dot, so "Sales.Monthly" gives category
                    // "Sales" and code "Monthly". A code with no dot, or with the dot first, is
                    // looked up whole with an empty category.
                    int i = queryPublishCode.IndexOf(".");
                    if (i > 0)
                    {
                        category = Strings.MidZ(queryPublishCode, 0, i);
                        queryPublishCode = Strings.MidZ(queryPublishCode, i + 1, queryPublishCode.Length);
                    }
                    if (!_gateway.query.PublishFind(_userSessionID, "", category, queryPublishCode, out queryItemPublished))
                    {
                        MessageBox.Show("Did not find or failed to load published report " + _url.publishedQueryCode, "Error on Open", MessageBoxButton.OK, MessageBoxImage.Warning);
                        queryItem = queryItemClone.Clone();
                    }
                    else
                    {
                        queryItem = queryItemPublished.queryItem;
                        // The published query becomes the fallback. This assigns the same
                        // reference, and later fallbacks take a Clone of it.
                        queryItemClone = queryItem;
                    }
                }
                // Load path: both a publish code and a record id are required. The named published
                // query is run with the id, and its first result cell holds the serialized query
                // to open.
                if (_url.qbExternalQueryPublishLoad.Length > 0 && _url.qbExternalQueryId.Length > 0)
                {
                    string queryPublishCode = _url.qbExternalQueryPublishLoad;
                    string category = "";
                    int i = queryPublishCode.IndexOf(".");
                    if (i > 0)
                    {
                        category = Strings.MidZ(queryPublishCode, 0, i);
                        queryPublishCode = Strings.MidZ(queryPublishCode, i + 1, queryPublishCode.Length);
                    }
                    if (!_gateway.query.PublishFind(_userSessionID, "", category, queryPublishCode, out queryItemPublished))
                    {
                        queryItem = queryItemClone.Clone();
                        // queryItemSave is checked before use and, when set, replaces the restored
                        // snapshot.
                        if (queryItemSave != null)
                            queryItem = queryItemSave;
                        MessageBox.Show("Did not find Load published report " + _url.qbExternalQueryPublishLoad, "Error on Open", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        queryItem = queryItemPublished.queryItem;
                        // Every value of any filter named "id" (ignoring case) is set to the URL
                        // record id before execution.
                        foreach (galrarix.Query.Command.FilterItem filterItem in queryItem.filter.items)
                        {
                            if (filterItem.name.Equals("id", StringComparison.OrdinalIgnoreCase))
                                foreach (galrarix.Query.Command.FilterValue filterValue in filterItem.items)
                                    filterValue.value = _url.qbExternalQueryId;
                        }
                        galrarix.Query.Data.Results results;
                        if (!_gateway.query.Execute(_userSessionID, queryItem, true, out results))
                        {
                            MessageBox.Show("Loading Publish report " + _url.qbExternalQueryPublishLoad + " failed on execute ID:" + _url.qbExternalQueryId + "\r\n" + queryItem.status.message, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                            queryItem = queryItemClone.Clone();
                        }
                        else
                        {
                            string buffer = "";
                            try
                            {
                                // No rows, a null first cell, or an all-blank text all count as
                                // "no saved query" and restore the snapshot instead of failing.
                                if (results.row.items.Count == 0)
                                    queryItem = queryItemClone.Clone();
                                else if (results.row.items[0].cell[0].value == null)
                                    queryItem = queryItemClone.Clone();
                                else
                                {
                                    buffer = results.row.items[0].cell[0].value.ToString();
                                    if (buffer.Trim().Length == 0)
                                        queryItem = queryItemClone.Clone();
                                    else
                                        queryItem = queryItem.SerializeStringRead(buffer);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The raw cell text is included in the message, so a malformed
                                // buffer can be inspected.
                                MessageBox.Show("Loading Publish report " + _url.qbExternalQueryPublishLoad + " failed on getting query from result set.\r\n" + ex.Message + "\r\n" + buffer, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                                queryItem = queryItemClone.Clone();
                            }
                        }
                    }
                }
                // Chooses the screen from the URL category. The unknown and default categories
                // leave only the menu page.
                switch (_url.category)
                {
                    case Url.Category.query_Special:
                        // The builder gets ResolveValues as its value callback, with the URL
                        // reference prefix passed as delimiters.
                        galrarix.Windows.UserControls.QueryDefineAdditionalModes qbw = new galrarix.Windows.UserControls.QueryDefineAdditionalModes(new galrarix.Types.Query.Resolver.Delegate(new galrarix.Types.Query.Resolver.Delegate.ValueDelegate(ResolveValues), _url.qbExternalRefPrefix, "", _url.qbExternalRefPrefix));
                        qbw.showOnlyCloseButton = false;
                        if (_url.qbExternalTitle.Length > 0)
                            qbw.title = _url.qbExternalTitle;
                        if (_url.qbExternalRefDropDown.Length > 0)
                        {
                            char[] splitter = { '^' };
                            // Only entry names (text before '=') are offered in the builder's
                            // filter drop-down; ResolveValues maps them back to their values.
                            foreach (string str in _url.qbExternalRefDropDown.Split(splitter))
                            {
                                if (str.Length == 0)
                                    continue;
                                string str2 = str.Trim();
                                if (str2.IndexOf("=") > 0)
                                    str2 = Strings.MidZ(str2, 0, str2.IndexOf("="));
                                qbw.filterDropDown.Add(str2.Trim());
                            }
                        }
                        qbw.defaultQueryMode = queryItem.mode;
                        var queryBuilder = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, queryItem, qbw);
                        // With a write target the builder opens modally so its result can be
                        // saved; otherwise it opens modelessly and nothing is written back.
                        if (_url.qbExternalQueryPublishWrite.Length > 0)
                        {
                            if (queryBuilder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // The edited query is turned into text with ToString on a clone;
                                // this text is what the load path above later reads back from the
                                // first result cell.
                                var buffer = queryBuilder._queryItem.Clone().ToString();
                                string queryPublishCode = _url.qbExternalQueryPublishWrite;
                                string category = "";
                                // The write code uses the same split at the first dot into
                                // category and code.
                                int i = queryPublishCode.IndexOf(".");
                                if (i > 0)
                                {
                                    category = Strings.MidZ(queryPublishCode, 0, i);
                                    queryPublishCode = Strings.MidZ(queryPublishCode, i + 1, queryPublishCode.Length);
                                }
                                if (!_gateway.query.PublishFind(_userSessionID, "", category, queryPublishCode, out queryItemPublished))
                                {
                                    MessageBox.Show("Did not find Write published report " + _url.qbExternalQueryPublishWrite, "Error on Update", MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                                else
                                {
                                    queryItem = queryItemPublished.queryItem;
                                    // The write query receives the record id through "id" filters
                                    // and the query text through "buffer" filters; other filters
                                    // keep their published values.
                                    foreach (galrarix.Query.Command.FilterItem filterItem in queryItem.filter.items)
                                    {
                                        if (filterItem.name.Equals("id", StringComparison.OrdinalIgnoreCase))
                                            foreach (galrarix.Query.Command.FilterValue filterValue in filterItem.items)
                                                filterValue.value = _url.qbExternalQueryId;
                                        if (filterItem.name.Equals("buffer", StringComparison.OrdinalIgnoreCase))
                                            foreach (galrarix.Query.Command.FilterValue filterValue in filterItem.items)
                                                filterValue.value = buffer;

                                    }
                                    galrarix.Query.Data.Results results;
                                    // Only a failed execute is reported; the results are not read.
                                    if (!_gateway.query.Execute(_userSessionID, queryItem, true, out results))
                                        MessageBox.Show("Writing Publish report " + _url.qbExternalQueryPublishWrite + " failed on execute id: " + _url.qbExternalQueryId + "\r\n" + queryItem.status.message, "Error on Update", MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                            }
                        }
                        else
                        {
                            queryBuilder.Show();
                            queryBuilder.BringToFront();
                        }
                        break;
                    case Url.Category.publish_Special:
                        var queryPublish = new galrarix.Windows.Lookup.QueryPublish(_gateway, _userSessionID, queryItem);
                        queryPublish.Show();
                        queryPublish.BringToFront();
                        break;
                    case Url.Category.applicationStat:
                        // Shows the report page in the frame and loads it either from the
                        // published query or from the serialized launch parameters. A successful
                        // load hides the drill-down test button.
                        Md.QueryReport.MainPage userControl5 = QueryReportMainPageDisplay();
                        if (_url.publishedQueryCode.Length > 0)
                        {
                            // queryItemPublished holds the result of the last PublishFind above;
                            // with a load target it is the load query, not the one named by
                            // publishedQueryCode.
                            if (userControl5.userControl.PackLoadFrom(Md.QueryReport.MainUserControl.PackSourceCategory.urlQueryPublish, Environment.parameters, queryItemPublished))
                                btDrilldownTest.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            if (userControl5.userControl.PackLoadFrom(Md.QueryReport.MainUserControl.PackSourceCategory.urlSerialized, Environment.parameters))
                                btDrilldownTest.Visibility = Visibility.Hidden;
                        }
                        break;
                    case Url.Category.drillLinkDefault:
                        var window = new galrarix.Wpf.Windows.QueryReport.MainWindow();
                        stTest.Visibility = Visibility.Hidden;
                        Md.QueryReport.MainPage userControl = QueryReportMainPageDisplay();
                        galrarix.Query.Command.Objects.DrillLinkDetails drillLinkDetails;
                        drillLinkDetails = new galrarix.Query.Command.Objects.DrillLinkDetails();
                        // Drill-link arguments are read from the parameter buffer; without a query
                        // hash the page stays empty.
                        drillLinkDetails.ResolveArguments(_url.parameterBuffer);
                        if (drillLinkDetails.queryHash.Length > 0)
                        {
                            // Only the file-name part of the hash file name is sent in the
                            // resource request, so any directory part is dropped.
                            galrarix.Schema.Resource.ResourceRequest resourceRequest2 = new galrarix.Schema.Resource.ResourceRequest(galrarix.Schema.Resource.Category.drillLink, System.IO.Path.GetFileName(drillLinkDetails.queryHashFileName));
                            galrarix.Schema.Resource.Item resourceItem2 = _gateway.server.resources.FileGet(_url.serviceURL, resourceRequest2);
                            if (resourceItem2.result.status != galrarix.Schema.Resource.Status.success)
                            {
                                System.Windows.MessageBox.Show(resourceItem2.result.message, "Broken Link", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                                // A missing or failed drill-link resource stops loading after the
                                // message; the empty report page stays shown.
                                return;
                            }
                            // The resource buffer holds the seed query as XML, deserialized into a
                            // query item.
                            drillLinkDetails.seedQueryItem = (galrarix.Query.Command.Item)galrarix.Library.Serialize.XmlFileRead(resourceItem2.result.buffer, typeof(galrarix.Query.Command.Item));
                            drillLinkDetails.AdjustSeedQuery(true);
                            // Pending window messages are pumped before the report control is
                            // initialized in summary mode.
                            System.Windows.Forms.Application.DoEvents();
                            userControl.userControl.Initialize(_gateway, _userSessionID, drillLinkDetails.seedQueryItem, galrarix.Query.Command.QueryMode.summary);
                        }
                        break;
                    case Url.Category.queryReportLegacy:
                    case Url.Category.queryReportUrlEncoded:
                        stTest.Visibility = Visibility.Hidden;
                        Md.QueryReport.MainPage userControlQR = QueryReportMainPageDisplay();
                        // Both legacy and URL-encoded links hand the raw parameter buffer to the
                        // report control as URL-encoded input.
                        userControlQR.userControl.PackLoadFrom(Md.QueryReport.MainUserControl.PackSourceCategory.urlUrlEncoded, _url.parameterBuffer);
                        break;
                    case Url.Category.unknown:
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }
        /// <summary>
        /// Stretches the drill-down test button to the main window's current width.
        /// </summary>
        private void btLogon_Click(object sender, RoutedEventArgs e)
        {
            double h = Application.Current.MainWindow.ActualHeight;
            double w = Application.Current.MainWindow.ActualWidth;
            btDrilldownTest.Width = w;
        }
        /// <summary>
        /// Creates a report page, shows it in frDisplay and returns it so the caller can load data
        /// into it. Each call replaces the frame's previous content.
        /// </summary>
        private Md.QueryReport.MainPage QueryReportMainPageDisplay()
        {
            // A collapsed ForceLoading window is shown and closed at once, before the report page
            // is created.
            ForceLoading loading = new ForceLoading();
            loading.Visibility = Visibility.Collapsed;
            loading.Show();
            loading.Close();
            Md.QueryReport.MainPage userControl1 = new Md.QueryReport.MainPage(_gateway, _userSessionID);

            // Width and height are bound to frDisplay's actual size, so the page follows the frame
            // when it is resized.
            System.Windows.Data.Binding widthBind = new System.Windows.Data.Binding("ActualWidth");
            widthBind.ElementName = "frDisplay";
            userControl1.SetBinding(System.Windows.FrameworkElement.WidthProperty, widthBind);

            System.Windows.Data.Binding heightBind = new System.Windows.Data.Binding("ActualHeight");
            heightBind.ElementName = "frDisplay";
            userControl1.SetBinding(System.Windows.FrameworkElement.HeightProperty, heightBind);

            this.frDisplay.Content = userControl1;
            // Messages are pumped around the frame refresh so the new content is processed before
            // the caller starts loading into it.
            System.Windows.Forms.Application.DoEvents();
            this.frDisplay.Refresh();
            System.Windows.Forms.Application.DoEvents();
            return userControl1;
        }

        /// <summary>
        /// Loads the report page from the serialized launch parameters, as the applicationStat case
        /// does without a publish code.
        /// </summary>
        private void btDrilldownTest_Click(object sender, RoutedEventArgs e)
        {
            galrarix.Wpf.Windows.QueryReport.MainPage userControl = QueryReportMainPageDisplay();
            if (userControl.userControl.PackLoadFrom(Md.QueryReport.MainUserControl.PackSourceCategory.urlSerialized, Environment.parameters))
                btDrilldownTest.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Opens the query builder on an empty query with the current session; errors are logged,
        /// not rethrown.
        /// </summary>
        private void btQueryBuilder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item();
                var queryBuilder = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, queryItem);
                queryBuilder.Show();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Opens the publish lookup on an empty query with the current session.
        /// </summary>
        private void btPublisher_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item();
                var queryPublish = new galrarix.Windows.Lookup.QueryPublish(_gateway, _userSessionID, queryItem);
                queryPublish.Show();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Same loading path as the drill-down test button, wrapped in error reporting.
        /// </summary>
        private void btExplorer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                galrarix.Wpf.Windows.QueryReport.MainPage userControl = QueryReportMainPageDisplay();
                if (userControl.userControl.PackLoadFrom(Md.QueryReport.MainUserControl.PackSourceCategory.urlSerialized, Environment.parameters))
                    btDrilldownTest.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Tries to turn the URL usid into a session by asking the REST service whether it is
        /// valid. Returns false if the usid or service address is missing, the reply is not valid,
        /// session creation fails, or anything throws.
        /// </summary>
        private bool PrepareValidateRestUsid()
        {
            try
            {
                if (_url.usid.Length == 0)
                    return false;
                if (_url.restServiceURL.Length == 0)
                    return false;

                string urlCheck = _url.restServiceURL;
                // Adds a trailing slash if needed so the UserSessionCheck path joins correctly.
                if (!urlCheck.EndsWith("/"))
                    urlCheck += "/";
                urlCheck += "UserSessionCheck?usid=" + _url.usid + "&resultFormat=full";
                string error = Misc.WebPageGet(urlCheck, "");

                // The reply counts as valid only when it starts with "valid,". The text after the
                // first comma (up to 1000 characters) becomes the input for the user token that
                // opens the session.
                if (error.StartsWith("valid,"))
                {
                    string key = galrarix.Server.User.List.UserTokenCreate(galrarix.Library.Strings.MidZ(error, error.IndexOf(",") + 1, 1000), "", "!!!", 2000);
                    if (_gateway.server.user.SessionCreate(key, "", "", 0, out _userSessionID))
                        return true;
                }
                return false;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resets the gateway, URL and session, parses Environment.parameters and publishes the
        /// service addresses to the client settings. It then connects through StartUp and logs on
        /// through Logon. Returns true only when every step succeeds; declining any prompt, a
        /// failed connection or a failed logon returns false.
        /// </summary>
        public bool Prepare()
        {
            try
            {
                _gateway = new Main();
                _url = new Url();
                _userSessionID = System.Guid.Empty;
                _url.ResolveArguments(Environment.parameters);

                Settings.EnvironmentService.applicationServiceURL = Environment.applicationServiceURL;
                Settings.EnvironmentService.serviceURL = _url.serviceURL;
                Settings.EnvironmentService.serviceURLpasswordHash = _url.serviceURLpasswordHash;
                // In the sandbox, with no service address in the URL, the user is offered a
                // connection dialog seeded with the last address saved in user settings.
                if (Core.environment.IsSandBox() && _url.serviceURL.Length == 0)
                {
                    string lastServiceURL = "";
                    try
                    {

                        // A lookup failure is ignored, and an empty result falls back to the
                        // built-in default address.
                        _gateway.client.settings.user.Find("App.Xbap", "LastServiceURL", out lastServiceURL, "http://ServiceName/mdService1Api");
                        if (lastServiceURL.Length == 0)
                            lastServiceURL = "http://ServiceName/mdService1Api";
                    }
                    catch
                    { }
                    // Any answer other than Yes, including Cancel, ends Prepare with false.
                    if (System.Windows.MessageBox.Show("No Service Connection details were found.\r\nWould you like to enter the Service Connection Details?", "Service Details Required", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question) != System.Windows.MessageBoxResult.Yes)
                        return false;
                    Settings.RemoteServers.Item connection = new Settings.RemoteServers.Item();
                    connection.channel.urlParse(lastServiceURL);
                    connection.DirectConnectionModeSet(true);
                    var fServiceConnect = new galrarix.Windows.ServiceConnect(connection);
                    if (fServiceConnect.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return false;
                    // An empty address after the dialog is treated as a cancel.
                    lastServiceURL = connection.channel.url("Api");
                    if (lastServiceURL.Trim().Length == 0)
                        return false;
                    _url.serviceURL = lastServiceURL;
                    // The password hash comes from the connection dialog's channel and replaces
                    // the one from the URL.
                    _url.serviceURLpasswordHash = connection.channel.HashP("HASH_SALT_PLACEHOLDER");
                }
                if (!StartUp(true, _url.serviceURL, _url.serviceURLpasswordHash))
                    return false;

                // Saving the address for the next sandbox start is best effort; a failure here
                // does not stop logon.
                try
                {
                    if (_url.serviceURL.Length > 0)
                        _gateway.client.settings.user.Update("App.Xbap", "LastServiceURL", _url.serviceURL);
                }
                catch
                { }


                if (Logon())
                    return true;
                return false;



            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Replaces _gateway with a fresh instance and starts it against the given service. On
        /// failure it shows the startup error and returns false.
        /// </summary>
        public bool StartUp(bool showClientSetup, string serviceConnectString, string servicePassword)
        {
            try
            {
                _gateway = new Main();
                string error;
                if (!_gateway.server.Startup(true, serviceConnectString, servicePassword, out error))
                {
                    // An empty connect string reports the startup error. Outside the sandbox, when
                    // showClientSetup is true, it also opens client setup as a modal dialog. A
                    // non-empty string reports the failed address with the error.
                    if (serviceConnectString.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show(error, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        if (showClientSetup && !galrarix.Library.Core.environment.IsSandBox())
                        {
                            var cs = new galrarix.Windows.ClientSetup(_gateway.coreLocal, false);
                            cs.ShowDialog();
                        }
                        return false;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Service connection failed\r\n" + serviceConnectString + "\r\n\r\n" + error, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the gateway's shutdown result; an exception is logged and gives false.
        /// </summary>
        public bool Shutdown()
        {
            try
            {
                return _gateway.server.Shutdown();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Guest-mode logon; equivalent to Logon(false).
        /// </summary>
        public bool Logon()
        {
            return Logon(false);
        }

        /// <summary>
        /// Opens a session into _userSessionID. A drill link carrying a "/U=UT=" account is tried
        /// first, then a REST usid, then the logon dialog. _url.stage records which branch ran so
        /// the error message names it.
        /// </summary>
        public bool Logon(bool adminMode)
        {
            _url.stage = "Logon";
            try
            {
                var logon = new galrarix.Windows.UserLogon(_gateway);

                if (
                    (_url.category == Url.Category.drillLinkDefault)
                    && _url.parameterBuffer.Contains("/U=UT=")
                    )
                {
                    _url.stage += ",Token";
                    // The account text starts after the last "/U=" (so it begins with "UT=") and
                    // is cut before the following "/Q=" or, failing that, the next slash.
                    string accountName = galrarix.Library.Strings.MidZ(_url.parameterBuffer, _url.parameterBuffer.LastIndexOf("/U=") + 3, 1000);
                    int j = accountName.IndexOf("/Q=");
                    if (j > 0)
                        accountName = Strings.MidZ(accountName, 0, j - 1).Trim();
                    else
                    {
                        j = accountName.IndexOf("/");
                        if (j > 0)
                            accountName = Strings.MidZ(accountName, 0, j - 1).Trim();
                    }
                    if (adminMode)
                        return logon.Display("", "admin", adminMode, out _userSessionID);

                    // The drill-link account is validated and given a session with an empty
                    // password. If either step fails, the guest logon dialog is shown instead.
                    if (!_gateway.server.user.ValidateUser(accountName, ""))
                        return logon.Display("", "guest", adminMode, out _userSessionID);

                    if (!_gateway.server.user.SessionCreate(accountName, "", "", 0, out _userSessionID))
                        return logon.Display("", "guest", adminMode, out _userSessionID);
                    return true;
                }
                if (_url.usid.Length > 0)
                    _url.stage += ",Usid:" + _url.usid;
                else
                    _url.stage += ",Display";

                // Without a drill-link token, a valid REST usid skips the dialog entirely.
                if (PrepareValidateRestUsid())
                    return true;
                if (adminMode)
                    return logon.Display("", "admin", adminMode, out _userSessionID);
                return logon.Display("", "guest", adminMode, out _userSessionID);

            }
            catch (Exception ex)
            {
                // The stage text is logged with the error so the failing branch can be identified.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Stage:" + _url.stage + "\r\n" + ex.Message);
                return false;
            }
        }
    }
}
